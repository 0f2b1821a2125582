/*
 * xUnit tests that drive the conversion classes against real command-line tools: sox makes test
 * tones, flac builds tagged inputs and metaflac reads sample rates back. They check tag reading,
 * the settings round trip with a suspended row, switching the resource culture, a full conversion
 * with extra outputs, resuming from a saved position, failure on a non-FLAC file, and that a
 * disposed process starts nothing. Progress reports are gathered in a shared list and awaited,
 * since Progress<int> delivers them asynchronously.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace WpfApp1.Tests
{
    // One class, so the tests run one after another: each sets the process-wide current directory.
    public class HiresifyTests
    {
        /// <summary>
        /// These picture bytes are embedded in each test FLAC and compared with the picture taken
        /// from the converted file.
        /// </summary>
        private static readonly byte[] Cover = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC");

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a fresh temporary folder.
        /// </summary>
        private readonly string dir = Directory.CreateTempSubdirectory("hiresify").FullName;
        /// <summary>
        /// Progress callbacks fill this list, and it is locked because they can run on other
        /// threads.
        /// </summary>
        private readonly List<int> positions = new List<int>();

        public HiresifyTests()
        {
            // The program's data folder (C:\ProgramData\Hiresify) is a relative name here: each test gets its own.
            Environment.CurrentDirectory = dir;
        }

        /// <summary>
        /// A nonzero exit fails the test, with the tool's standard error as the message. Standard
        /// error is read to the end before waiting, so a full pipe cannot stall the child.
        /// </summary>
        private static void Run(string file, string arguments)
        {
            using (var process = Process.Start(new ProcessStartInfo(file, arguments) { RedirectStandardError = true }))
            {
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, error);
            }
        }

        private static void MakeWav(string wav, int rate)
        {
            // Makes half a second of a 440 Hz sine, stereo and 16-bit, at the given rate.
            Run("sox", $"-n -r {rate} -c 2 -b 16 \"{wav}\" synth 0.5 sine 440");
        }

        // A CD-quality FLAC with the four tags and a cover picture.
        private string MakeFlac(string name)
        {
            string wav = Path.Combine(dir, name + ".wav");
            string flac = Path.Combine(dir, name + ".flac");
            MakeWav(wav, 44100);
            File.WriteAllBytes(Path.Combine(dir, "cover.png"), Cover);
            // The title holds escaped quotes so tag escaping is exercised through to the output,
            // and the picture comes from cover.png.
            Run("flac", $"-s -T ARTIST=Artist -T \"TITLE=Say \\\"hi\\\"\" -T ALBUM=Album -T TRACKNUMBER=7 " +
                $"--picture=\"{dir}/cover.png\" -o \"{flac}\" \"{wav}\"");
            File.Delete(wav);
            return flac;
        }

        private HiresifyProcess NewProcess(string input, string outdir, long id, HiresifySettings config)
        {
            var progress = new Progress<int>(pos => { lock (positions) { positions.Add(pos); } });
            return new HiresifyProcess(input, outdir, id, "auto", progress, config);
        }

        /// <summary>
        /// Polls up to 50 times at 100 ms, about five seconds, until count positions have arrived.
        /// It returns them sorted because arrival order is not guaranteed, and on timeout it
        /// returns what it has so the caller's assertion fails.
        /// </summary>
        private async Task<int[]> ReportedPositions(int count)
        {
            for (int i = 0; i < 50 && positions.Count < count; i++)
            {
                await Task.Delay(100);
            }
            lock (positions)
            {
                return positions.OrderBy(pos => pos).ToArray();
            }
        }

        /// <summary>
        /// Returns the rate metaflac prints for the file, with the newline trimmed.
        /// </summary>
        private static string SampleRate(string flac)
        {
            using (var process = Process.Start(new ProcessStartInfo("metaflac", $"--show-sample-rate \"{flac}\"") { RedirectStandardOutput = true }))
            {
                return process.StandardOutput.ReadToEnd().Trim();
            }
        }

        [Fact]
        public void AddingAFileReadsItsTagsAsGetFlacTagDataAsks()
        {
            string flac = MakeFlac("song");
            var mt = new ExecMetaFlac();

            Assert.Equal("Artist", mt.Start(flac, "ARTIST"));
            Assert.Equal("Say \"hi\"", mt.Start(flac, "TITLE"));
            Assert.Equal("Album", mt.Start(flac, "ALBUM"));
            // The track number is compared as a number, so a padded value like 07 would still
            // pass.
            Assert.Equal(7, int.Parse(mt.Start(flac, "TRACKNUMBER")));
        }

        [Fact]
        public void SettingsWrittenComeBackWithAProcessingRowSuspended()
        {
            // Every field gets a non-default value, so any member lost in the round trip shows up.
            var config = new HiresifySettings
            {
                Outputdir = dir, InputlistNumber = 2, Position = 5, Blocksize = 1024, Blocksize2048 = 32768,
                Binary = "_zen2", Language = "ja", Output32bit = 1, Output64bit = 1, IsMoveInputFile = 1
            };
            // This row is saved as processing and must load back as suspended.
            var running = new InputListItem(0, "/music/a.flac", "A \"quoted\" title", "Artist", "Album", 1) { Status = "processing" };
            var done = new InputListItem(1, "/music/b.flac", "B", "Artist", "Album", 2) { Status = "finish", Mode = "compressed" };
            config.WriteSettings(new[] { running, done });

            var loaded = new HiresifySettings();
            loaded.LoadSettings();

            Assert.Equal((dir, 2L, 5, 1024, 32768, "_zen2", "ja", 1, 1, 1),
                (loaded.Outputdir, loaded.InputlistNumber, loaded.Position, loaded.Blocksize, loaded.Blocksize2048,
                 loaded.Binary, loaded.Language, loaded.Output32bit, loaded.Output64bit, loaded.IsMoveInputFile));
            var rows = loaded.InputList.Select(row => row.GetInputListItem()).ToList();
            Assert.Equal((0L, "/music/a.flac", "A \"quoted\" title", "Artist", "Album", 1, "suspended", "auto"),
                (rows[0].Id, rows[0].Path, rows[0].Title, rows[0].Artist, rows[0].Album, rows[0].TrackNumber, rows[0].Status, rows[0].Mode));
            Assert.Equal(("finish", "compressed"), (rows[1].Status, rows[1].Mode));
        }

        [Fact]
        public void ChangeCultureSwitchesTheStrings()
        {
            ResourcesService.Current.ChangeCulture("ja");
            Assert.Equal("閉じる", Properties.Resources.Close);
            ResourcesService.Current.ChangeCulture("en");
            Assert.Equal("Close", Properties.Resources.Close);
        }

        [Fact]
        public async Task ConvertingWritesTheHiresFlacWithTagsPictureAndExtraOutputs()
        {
            string input = MakeFlac("song");
            string outdir = Directory.CreateDirectory(Path.Combine(dir, "out")).FullName;
            // With all three flags on, both extra WAVs are written and the input is moved into
            // outdir.
            var config = new HiresifySettings { Output32bit = 1, Output64bit = 1, IsMoveInputFile = 1 };
            var process = NewProcess(input, outdir, 9001, config);

            Assert.Equal(0, await new CancelableTask().Wait(() => process.Start()));

            // All five stages ran and reported.
            Assert.Equal(new[] { 0, 1, 5, 8, 9 }, await ReportedPositions(5));
            string output = Path.Combine(outdir, "song_hires.flac");
            // The engine stand-in doubles the rate on each of its two passes.
            Assert.Equal((4 * 44100).ToString(), SampleRate(output));
            var mt = new ExecMetaFlac();
            Assert.Equal(("Artist", "Say \"hi\"", "Album", "7"),
                (mt.Start(output, "ARTIST"), mt.Start(output, "TITLE"), mt.Start(output, "ALBUM"), mt.Start(output, "TRACKNUMBER")));
            // GetPicture returns a path, and that file's bytes must match Cover.
            Assert.Equal(Cover, File.ReadAllBytes(mt.GetPicture(output)));
            Assert.True(File.Exists(Path.Combine(outdir, "song_32bit.wav")));
            Assert.True(File.Exists(Path.Combine(outdir, "song_64bit.wav")));
            Assert.True(File.Exists(Path.Combine(outdir, "song.flac")));
            // The input was moved, so it is gone from its original place.
            Assert.False(File.Exists(input));
            // The work folder is removed after a complete run.
            Assert.False(Directory.Exists(Path.Combine(HiresifySettings.DataDir, "9001")));
        }

        [Fact]
        public async Task ResumingSkipsTheStepsAlreadyDone()
        {
            string input = MakeFlac("song");
            // A 48000 Hz input.wav is placed in the work folder in advance. With Position 1 the
            // decode is skipped, so an output rate of 4 × 48000 rather than 4 × 44100 proves the
            // prepared file was used.
            string workdir = Directory.CreateDirectory(Path.Combine(HiresifySettings.DataDir, "9002")).FullName;
            MakeWav(Path.Combine(workdir, "input.wav"), 48000);
            var process = NewProcess(input, dir, 9002, new HiresifySettings { Position = 1 });

            Assert.Equal(0, await new CancelableTask().Wait(() => process.Start()));

            // Positions 0 and 1 are skipped without being reported.
            Assert.Equal(new[] { 5, 8, 9 }, await ReportedPositions(3));
            Assert.Equal((4 * 48000).ToString(), SampleRate(Path.Combine(dir, "song_hires.flac")));
        }

        [Fact]
        public async Task AFileThatIsNotFlacFailsWithNoOutput()
        {
            string input = Path.Combine(dir, "song.flac");
            // Text in a .flac file makes the decode stage fail, so the chain stops before
            // producing any output.
            File.WriteAllText(input, "not a flac");
            string outdir = Directory.CreateDirectory(Path.Combine(dir, "out")).FullName;

            Assert.Equal(2, await new CancelableTask().Wait(() => NewProcess(input, outdir, 9003, new HiresifySettings()).Start()));
            // Stage 0 already created the work folder, but nothing reaches outdir.
            Assert.Empty(Directory.GetFileSystemEntries(outdir));
        }

        [Fact]
        public async Task AfterDisposeNoStepRuns()
        {
            var process = NewProcess(MakeFlac("song"), dir, 9004, new HiresifySettings());
            // The process is disposed before Start, so Step refuses stage 0.
            process.Dispose();

            Assert.Equal(2, process.Start());
            // No position is reported, so this waits out the full polling time.
            Assert.Empty(await ReportedPositions(1));
            // Stage 0 never ran, so not even the work folder exists.
            Assert.False(Directory.Exists(Path.Combine(HiresifySettings.DataDir, "9004")));
        }
    }
}
