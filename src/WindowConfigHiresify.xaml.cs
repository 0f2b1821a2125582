/*
 * Dialog that edits a HiresifySettings object. The constructor turns stored values into combo box
 * indexes by their position in three lookup dictionaries and sets the check boxes from 0/1 flags.
 * Selection and check handlers write their values into the object at once, and the language
 * handler also switches the UI culture. The two block sizes are written back only in
 * Window_Closing, which then passes the object to WriteConfig subscribers.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace WpfApp1
{
    /// <summary>
    /// WindowConfigHiresify.xaml の相互作用ロジック
    /// </summary>
    public partial class WindowConfigHiresify : Window
    {
        /// <summary>
        /// The settings being edited; the same object is passed to WriteConfig.
        /// </summary>
        HiresifySettings Config;

        public System.Collections.Generic.Dictionary<string, int> Blocksize_List { get; set; }
        public System.Collections.Generic.Dictionary<string, string> Language_List { get; set; }
        public System.Collections.Generic.Dictionary<string, string> Binary_List { get; set; }

        //! This event occurs when closing window
        public event Action<HiresifySettings> WriteConfig;
        public WindowConfigHiresify(HiresifySettings settings)
        {
            Config = settings;
            int blocksizeSampling = settings.Blocksize;
            int flac_blocksize = settings.Blocksize2048;

            // Keys are display text, and a combo index means a position in this dictionary's
            // enumeration, so the entry order ties indexes to values.
            Blocksize_List = new System.Collections.Generic.Dictionary<string, int>
            {
                { "512",   512},
                { "1024", 1024},
                { "2048", 2048},
                { "4096", 4096},
                { "8192", 8192},
                { "16384", 16384},
                { "32768", 32768}
            };

            Language_List = new System.Collections.Generic.Dictionary<string, string>
            {
                { "English", "en" },
                { "Japanese",   "ja" }
            };

            Binary_List = new System.Collections.Generic.Dictionary<string, string>
            {
                { "Default", ""},
                { "Zen1", "_zen1"},
                { "Zen2",   "_zen2"},
                { "Skylake", "_skylake"},
                { "Skylake-X", "_avx512"}
            };

            InitializeComponent();


            // With the entries as listed, 2048 gives index 2; a value not in the list gives 7, one
            // past the last entry.
            this.ComboBoxBlocksize.SelectedIndex = GetBlockIndex(blocksizeSampling, Blocksize_List);
            this.ComboBoxBlocksize2048.SelectedIndex = GetBlockIndex(flac_blocksize, Blocksize_List);
            this.ComboBoxLanguage.SelectedIndex = GetIndexFromStrings(Config.Language, Language_List);
            this.ComboBoxSelectBinary.SelectedIndex = GetIndexFromStrings(Config.Binary, Binary_List);


            // Any stored value other than 1 leaves the box unchecked.
            if (settings.Output32bit == 1)
            {
                this.CheckOutput32bit.IsChecked = true;
            }
            else
            {
                this.CheckOutput32bit.IsChecked = false;
            }

            if (settings.Output64bit == 1)
            {
                this.CheckOutput64bit.IsChecked = true;
            }
            else
            {
                this.CheckOutput64bit.IsChecked = false;
            }


            if (settings.IsMoveInputFile == 1)
            {
                this.CheckIsMoveInput.IsChecked = true;
            }
            else
            {
                this.CheckIsMoveInput.IsChecked = false;
            }
            // Makes the window's public properties, including the three lists, the source for
            // bindings in its markup.
            this.DataContext = this;


        }

        
        /// <summary>
        /// 64bit floatの配列のメモリサイズを計算します
        /// </summary>
        /// <param name="_blocksize">ブロックサイズ</param>
        /// <param name="fs">512=32kHz, 1024 = 64kHz など整数形で指定</param>
        /// <returns></returns>
        private double CalcMemorySize(int _blocksize, int fs)
        {
            // fs / 512 is integer division, so 512 gives a factor of 1 and 2048 a factor of 4.
            // E.g. block size 1024 at 512 gives 0.032666015625 × 1024 × 1 = 33.45.
            return 0.032666015625 * _blocksize * (fs / 512);
        }

        /// <summary>
        /// Linear search that counts entries until the value matches; it yields Count when nothing
        /// matches.
        /// </summary>
        private int GetBlockIndex(int blocksize, System.Collections.Generic.Dictionary<string, int> list)
        {
            int i = 0;
            foreach (var elm in list)
            {
                if (elm.Value == blocksize)
                {
                    break;
                }
                i++;
            }
            return i;

        }

        /// <summary>
        /// Inverse of GetBlockIndex: walks to the given position and returns that value. An index
        /// outside 0–6, such as -1 when nothing is selected, yields 512.
        /// </summary>
        private int GetBlocksize(int target_index, System.Collections.Generic.Dictionary<string, int> list)
        {
            int i = 0;
            foreach (var elm in list)
            {
                if (i == target_index)
                {
                    return elm.Value;
                }
                i++;
            }
            return 512;
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The block sizes are stored only here, read back from the current selections just
            // before the settings are handed on.
            Config.Blocksize = GetBlocksize(this.ComboBoxBlocksize.SelectedIndex, Blocksize_List);
            Config.Blocksize2048 = GetBlocksize(this.ComboBoxBlocksize2048.SelectedIndex, Blocksize_List);
            WriteConfig(Config);
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            ConfigWindow.Close();
        }

        private void ComboBoxBlocksize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int blocksize = GetBlocksize(this.ComboBoxBlocksize.SelectedIndex, Blocksize_List);
            // The size is appended with default double formatting, e.g. 33.45 followed by MB.
            this.MemsizeTextBlock.Text = Properties.Resources.MemorySize + CalcMemorySize(blocksize, 512).ToString() + "MB";
        }

        private void ComboBoxBlocksize2048_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int blocksize = GetBlocksize(this.ComboBoxBlocksize2048.SelectedIndex, Blocksize_List);
            this.MemsizeTextBlock2048.Text = Properties.Resources.MemorySize + CalcMemorySize(blocksize, 2048).ToString() + "MB";
        }

        /// <summary>
        /// Same search as GetBlockIndex for string values, but a missing value falls back to index
        /// 0. An unknown language code therefore selects English, and an unknown binary suffix
        /// selects Default.
        /// </summary>
        private int GetIndexFromStrings(string src, System.Collections.Generic.Dictionary<string, string> list)
        {
            int i = 0;

            foreach (var e in list)
            {
                if (e.Value == src)
                {
                    break;
                }
                i++;
            }
            if (i >= list.Count)
            {
                i = 0;
            }
            return i;

        }

        private void ComboBoxLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var i = 0;
            // Stays "en" when the selected index matches no entry, such as -1 with nothing
            // selected.
            var str = "en";

            foreach (var pair in Language_List)
            {
                if (i == this.ComboBoxLanguage.SelectedIndex)
                {
                    str = pair.Value;
                    break;
                }
                i++;
            }
            // Applies the culture immediately, then records the code so it is kept in the
            // settings.
            ResourcesService.Current.ChangeCulture(str);
            Config.Language = str;
        }

        private void ComboBoxBinary_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var i = 0;
            // An empty string is also the value of the Default entry, so having no selection and
            // choosing Default store the same thing.
            var str = "";

            foreach (var pair in Binary_List)
            {
                if (i == this.ComboBoxSelectBinary.SelectedIndex)
                {
                    str = pair.Value;
                    break;
                }
                i++;
            }
            Config.Binary = str;
        }


        private void CheckOutput32bit_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            // IsChecked is bool?, so comparing with true maps both false and null (indeterminate)
            // to 0.
            if (CheckOutput32bit.IsChecked == true)
            {
                Config.Output32bit = 1;
            }
            else
            {
                Config.Output32bit = 0;
            }
        }

        private void CheckOutput64bit_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (CheckOutput64bit.IsChecked == true)
            {
                Config.Output64bit = 1;
            }
            else
            {
                Config.Output64bit = 0;
            }
        }

        private void CheckIsMoveInput_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (CheckIsMoveInput.IsChecked == true)
            {
                Config.IsMoveInputFile = 1;
            }
            else
            {
                Config.IsMoveInputFile = 0;
            }
        }
    }
}
