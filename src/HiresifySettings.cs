/*
 * Holds the user's settings and the saved input list, written to and read back from settings.json
 * in the data folder with DataContractJsonSerializer. WriteSettings first snapshots the given rows
 * into InputList. LoadSettings fills an existing instance, so any code holding that object sees
 * the loaded values.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace WpfApp1
{
    /// <summary>
    /// 設定を C:\ProgramData\Hiresify にJSONで保存するクラス
    /// </summary>
    [DataContract]
    public class HiresifySettings
    {
        public const string DataDir = @"C:\ProgramData\Hiresify";
        private static readonly string SettingsFile = Path.Combine(DataDir, "settings.json");

        [DataMember] public string Outputdir { get; set; } = "";
        [DataMember] public long InputlistNumber { get; set; }
        [DataMember] public List<InputListItemForSetting> InputList { get; set; } = new List<InputListItemForSetting>();
        // -1 = 現在のファイルの処理はまだ1段階も終わっていない
        [DataMember] public int Position { get; set; } = -1;
        [DataMember] public int Blocksize { get; set; } = 4096;
        [DataMember] public int Blocksize2048 { get; set; } = 4096;
        [DataMember] public string Binary { get; set; } = "";
        [DataMember] public string Language { get; set; } = "en";
        /// <summary>
        /// These are flags, and only the value 1 turns on the 32-bit WAV, the 64-bit WAV or moving
        /// the input after conversion.
        /// </summary>
        [DataMember] public int Output32bit { get; set; }
        [DataMember] public int Output64bit { get; set; }
        [DataMember] public int IsMoveInputFile { get; set; }

        public void LoadSettings()
        {
            Directory.CreateDirectory(DataDir);
            if (!File.Exists(SettingsFile))
            {
                // When there is no file, the defaults above stay.
                return;
            }
            HiresifySettings loaded;
            using (var stream = File.OpenRead(SettingsFile))
            {
                loaded = (HiresifySettings)new DataContractJsonSerializer(typeof(HiresifySettings)).ReadObject(stream);
            }
            // Every public property is copied onto this instance. The serializer does not run
            // constructors, so a member absent from the file arrives as its type default rather
            // than its initializer and overwrites the value here.
            foreach (var property in typeof(HiresifySettings).GetProperties())
            {
                property.SetValue(this, property.GetValue(loaded));
            }
        }

        public void WriteSettings(IEnumerable<InputListItem> rows)
        {
            InputList = rows.Select(row => new InputListItemForSetting(row)).ToList();
            Directory.CreateDirectory(DataDir);
            // File.Create replaces any earlier file entirely.
            using (var stream = File.Create(SettingsFile))
            {
                new DataContractJsonSerializer(typeof(HiresifySettings)).WriteObject(stream, this);
            }
        }
    }
}
