/*
 * Converts one audio file in a chain of stages. flac.exe decodes it into a work folder for its id,
 * the hiresify engine oversamples the result twice, and flac.exe encodes the final WAV with the
 * source's tags and picture. Start joins the stages with &&, so the first failure ends the run
 * with 2 and leaves the work folder in place for a later resume. Each stage goes through Step,
 * which skips positions up to Config.Position and reports a position once its stage succeeds. Run
 * and Dispose share a lock on the object, so Dispose can kill the running child and stop later
 * stages.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace WpfApp1
{
    /// <summary>
    /// 1ファイルをデコード、512倍と2048倍のオーバーサンプリング、FLACエンコードの順に処理するクラス。
    /// 各段階が終わるとその位置(0,1,5,8,9)を報告し、Config.Position 以下の段階は飛ばして再開する。
    /// </summary>
    public class HiresifyProcess : IDisposable
    {
        private readonly string path;
        private readonly string outdir;
        private readonly string mode;
        private readonly IProgress<int> progress;
        private readonly HiresifySettings config;
        private readonly string workdir;
        private readonly string name;
        private Process process;
        private bool disposed;

        public HiresifyProcess(string path, string outdir, long id, string mode, IProgress<int> progress, HiresifySettings config)
        {
            this.path = path;
            this.outdir = outdir;
            this.mode = mode;
            this.progress = progress;
            this.config = config;
            // This is the scratch folder for the row id: id 9001 gives
            // C:\ProgramData\Hiresify\9001. It holds input.wav, 512.wav and 2048.wav between
            // stages.
            workdir = Path.Combine(HiresifySettings.DataDir, id.ToString());
            // This base name starts every output file name, so song.flac gives song_hires.flac.
            name = Path.GetFileNameWithoutExtension(path);
        }

        /// <returns>0 = 完了, 2 = 失敗</returns>
        public int Start()
        {
            // With the default Position of -1, no stage is skipped. With 1, stages 0 and 1 are
            // skipped and an existing input.wav is used.
            int done = config.Position;
            string wav = Path.Combine(workdir, "input.wav");
            string wav512 = Path.Combine(workdir, "512.wav");
            string wav2048 = Path.Combine(workdir, "2048.wav");

            // Stage 8 can also write the 32-bit and 64-bit WAVs straight to outdir, each built
            // from 512.wav. A flag other than 1 skips that output, and any failure among these
            // runs fails the whole stage.
            if (Step(0, done, () => { Directory.CreateDirectory(workdir); return true; })
                && Step(1, done, () => Run("flac.exe", $"-d -f -o {ExecMetaFlac.QuoteArgument(wav)} {ExecMetaFlac.QuoteArgument(path)}"))
                && Step(5, done, () => Oversample(wav, wav512, 512, config.Blocksize, 64))
                && Step(8, done, () => Oversample(wav512, wav2048, 2048, config.Blocksize2048, 24)
                    && (config.Output32bit != 1 || Oversample(wav512, Path.Combine(outdir, name + "_32bit.wav"), 2048, config.Blocksize2048, 32))
                    && (config.Output64bit != 1 || Oversample(wav512, Path.Combine(outdir, name + "_64bit.wav"), 2048, config.Blocksize2048, 64)))
                && Step(9, done, () => Encode(wav2048)))
            {
                return 0;
            }
            return 2;
        }

        /// <summary>
        /// Positions already done return true without running or reporting. Otherwise the stage
        /// runs unless the object is disposed, an exception counts as failure, and the position is
        /// reported only on success.
        /// </summary>
        private bool Step(int position, int done, Func<bool> step)
        {
            if (position <= done)
            {
                return true;
            }
            bool ok;
            try
            {
                ok = !disposed && step();
            }
            catch (Exception)
            {
                ok = false;
            }
            if (ok)
            {
                progress.Report(position);
            }
            return ok;
        }

        /// <summary>
        /// The engine name takes the Binary suffix, so "_zen2" gives hiresify_zen2.exe and an empty
        /// suffix gives hiresify.exe. Its arguments are input, output, factor, block size, bit
        /// depth and the row mode.
        /// </summary>
        private bool Oversample(string input, string output, int oversampling, int blocksize, int bits)
        {
            return Run($"hiresify{config.Binary}.exe",
                $"{ExecMetaFlac.QuoteArgument(input)} {ExecMetaFlac.QuoteArgument(output)} {oversampling} {blocksize} {bits} {mode}");
        }

        private bool Encode(string wav)
        {
            var mt = new ExecMetaFlac();
            string options = "";
            // Tag values are read from the source file and escaped before being wrapped in quotes,
            // so quotes inside a title survive the command line.
            foreach (var tag in new[] { "ARTIST", "TITLE", "ALBUM", "TRACKNUMBER" })
            {
                options += $"-T \"{tag}={mt.EscapeText(mt.Start(path, tag))}\" ";
            }
            string picture = mt.GetPicture(path);
            // An empty result means no --picture option is passed.
            if (picture != "")
            {
                options += ExecMetaFlac.QuoteArgument("--picture=" + picture) + " ";
            }
            string output = Path.Combine(outdir, name + "_hires.flac");
            if (!Run("flac.exe", $"-f {options}-o {ExecMetaFlac.QuoteArgument(output)} {ExecMetaFlac.QuoteArgument(wav)}"))
            {
                return false;
            }
            // The input is moved only after the encode succeeded. File.Move throws if outdir
            // already has a file of that name, and Step turns that into failure before the work
            // folder is deleted.
            if (config.IsMoveInputFile == 1)
            {
                File.Move(path, Path.Combine(outdir, Path.GetFileName(path)));
            }
            // The work folder is deleted only here, after a complete run, so a failed run keeps
            // its intermediate files.
            Directory.Delete(workdir, true);
            return true;
        }

        /// <summary>
        /// The child is started under the lock, so Dispose either sets the flag first or finds the
        /// child to kill. The wait happens outside the lock so that Dispose can take it meanwhile.
        /// Success means exit code 0.
        /// </summary>
        private bool Run(string file, string arguments)
        {
            lock (this)
            {
                if (disposed)
                {
                    return false;
                }
                process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, CreateNoWindow = true });
            }
            process.WaitForExit();
            lock (this)
            {
                bool ok = process.ExitCode == 0;
                // Clearing the field under the lock keeps Dispose from touching a process that is
                // already disposed.
                process.Dispose();
                process = null;
                return ok;
            }
        }

        /// <summary>
        /// 実行中のプログラムを止め、以降の段階を始めない
        /// </summary>
        public void Dispose()
        {
            lock (this)
            {
                // From here on, every Step and Run returns false, including the remaining runs of
                // a stage that has several.
                disposed = true;
                if (process != null && !process.HasExited)
                {
                    process.Kill();
                }
            }
        }
    }
}
