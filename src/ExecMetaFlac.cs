/*
 * Wraps the metaflac command-line tool around one reusable Process. Start reads one tag value from
 * a FLAC file's output. GetPicture exports the embedded picture to a fixed temporary file.
 * QuoteArgument builds the quoted arguments both use. Each call sets Arguments, starts, waits and
 * closes the same process, so calls on one instance must not overlap.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Text;
using System.IO;




namespace WpfApp1
{
    public class ExecMetaFlac
    {
        private Process process;


        /// <summary>
        /// metaflac.exeを扱うクラス
        /// </summary>
        public ExecMetaFlac()
        {
            
            process = new Process();
            {
                process.StartInfo.FileName = "metaflac.exe";
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardInput = false;
                process.StartInfo.CreateNoWindow = true;
            }            
        }


        public string Start(string path, string tag)
        {
            process.StartInfo.Arguments = $@"{QuoteArgument(path)} --show-tag={QuoteArgument(tag)}";
            process.Start();
            // Reading all output before WaitForExit keeps the child from blocking on a full output
            // pipe.
            string ret = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            process.Close();
            // Without Multiline, ^ matches only at the very start of the output, so
            // "TITLE=Song\r\n" becomes "Song" once both replacements run.
            Regex reg = new Regex(@"^[^=]*=");
            Regex esc = new Regex(@"[\r\n]");

            string retText = reg.Replace(ret, "");
            retText = esc.Replace(retText, "");

            return retText;
        }
        public string EscapeText(string input)
        {
            Regex esc = new Regex(@"[""]");
            // Each double quote becomes backslash-quote, e.g. say "hi" turns into say \"hi\".
            return esc.Replace(input, "\\\"");
        }

        public string GetPicture(string path)
        {
            string tmpfile = @"C:\ProgramData\Hiresify\jacket.img";
            // Removing the previous export first means a file present afterwards can only come
            // from this run.
            if (File.Exists(tmpfile))
            {
                File.Delete(tmpfile);   // delete temporary file
            }

            process.StartInfo.Arguments = $@"{QuoteArgument(path)} --export-picture-to={tmpfile}";
            process.Start();
            process.WaitForExit();
            process.Close();

            if (!File.Exists(tmpfile))
            {
                // An empty string tells the caller that no picture was exported.
                tmpfile = ""; // failed to get jackete image
            }

            return tmpfile;
        }

        /// <summary>
        /// Quotes by the Windows argument-parsing rules. Backslashes stay literal unless a quote
        /// follows them, so before an embedded quote they are doubled plus one, and at the end they
        /// are doubled ahead of the closing quote. E.g. C:\dir\ becomes "C:\dir\\", a"b becomes
        /// "a\"b", and null gives "".
        /// </summary>
        internal static string QuoteArgument(string value)
        {
            var sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in value ?? "")
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                sb.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                backslashes = 0;
                sb.Append(c);
            }
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }

    }
}
