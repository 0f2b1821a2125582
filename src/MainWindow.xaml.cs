/*
 * Manages a list of FLAC input items that can come from a file dialog, from drag and drop, or from
 * the saved settings on load, and saves that list with the output folder through HiresifySettings.
 * Start hands off to StartProcess, which runs one waiting or suspended item through a
 * HiresifyProcess wrapped in CancelableTask and then calls itself again until no waiting item
 * remains, an error occurs or the run is cancelled. Progress reports reach ShowProgress, which
 * maps a stage number to a percentage, marks the current item finished and re-enables Start once
 * every item is finished or in error. Other handlers switch tabs, sort the list by column, toggle
 * an item's mode, resize the list and route embedded web view navigations.
 */
using System;
using System.IO;

using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;

using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;


using Microsoft.Win32;
using System.Linq;

using Microsoft.Toolkit.Win32.UI.Controls.Interop.WinRT;
using Microsoft.Toolkit.Wpf.UI.Controls;
namespace WpfApp1 {
/// <summary>
/// MainWindow.xaml の相互作用ロジック
/// </summary>
public partial class MainWindow : Window {
    /// <summary>
    /// Bound to inputListView in Window_Loaded; removals, mode changes, file-dialog additions and
    /// clears are followed by WriteConfig so the saved list matches it.
    /// </summary>
    ObservableCollection<InputListItem> inputlist = new ObservableCollection<InputListItem>();
    /// <summary>
    /// The item StartProcess is running; ShowProgress marks this one finished, so it must be set
    /// before any progress report for it arrives.
    /// </summary>
    InputListItem processing_item;
    HiresifySettings Config;
    /// <summary>
    /// Kept as a field so the cancel path in StartProcess can dispose the instance that was
    /// running.
    /// </summary>
    HiresifyProcess process;
    private readonly BackgroundWorker MyWorker;
    // terminates hiresify process

    CancelableTask CancelableTask { get; } = new CancelableTask();

    public MainWindow () {
        InitializeComponent ();
        MyWorker = new BackgroundWorker ();
        inputListView.AllowDrop = true;
    }

    private void btn_top_Click (object sender, RoutedEventArgs e) {
        Tabs.SelectedIndex = 0;
    }

    private void btn_hiresify_Click (object sender, RoutedEventArgs e) {
        Tabs.SelectedIndex = 1;
    }

    private void btn_benchmark_Click (object sender, RoutedEventArgs e) {
        Tabs.SelectedIndex = 2;
    }
    private void Button_Click (object sender, RoutedEventArgs e) // アウトプットのフォルダを指定
    {
        System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog ();

        dialog.Description = "フォルダーを選択してください。";
        if (dialog.ShowDialog () == System.Windows.Forms.DialogResult.OK) {

            outputPath.Text = dialog.SelectedPath;

        }
    }
    private void AddFileToInputList (string infile) {
        // The id comes from Config.InputlistNumber, which is bumped after each add so ids stay
        // distinct until btnClearList resets it to zero; Config must already be loaded by
        // Window_Loaded.
        inputlist.Add (GetFlacTagData (infile, Config.InputlistNumber));
        Config.InputlistNumber++;
    }
    private void btnInputSelect_Click (object sender, RoutedEventArgs e) // インプットのファイルを指定
    {
        OpenFileDialog dialog = new OpenFileDialog ();
        dialog.Multiselect = true;
        dialog.Filter = "FLAC File (*.flac)|*.flac|All Files (*.*)|*.*";
        if (dialog.ShowDialog () == true) {
            foreach (var infile in dialog.FileNames) {
                AddFileToInputList (infile);
            }
            WriteConfig ();
        }
    }

    // ドロップされた時の処理
    private void inputListView_Drop (object sender, DragEventArgs e) {
        // FileDrop data is an array of full paths; DragEnter only allows drops that carry this
        // format.
        var fileNames = (string[]) e.Data.GetData (DataFormats.FileDrop, false);
        foreach (var fileName in fileNames) {
            // The unanchored, case-insensitive match accepts ".FLAC" as well; each non-matching
            // file shows its own message box while the remaining files are still added.
            if (System.Text.RegularExpressions.Regex.IsMatch (System.IO.Path.GetExtension (fileName), @"\.flac", RegexOptions.IgnoreCase)) {
                AddFileToInputList (fileName);
            } else {
                MessageBox.Show (WpfApp1.Properties.Resources.OnlyFlacFileMessage);
            }
        }
    }
    private InputListItem GetFlacTagData (string path, long _id) {
        var mt = new ExecMetaFlac ();
        // Each tag is fetched by a separate ExecMetaFlac.Start call with the tag name.
        string artist = mt.Start (path, "ARTIST");
        string title = mt.Start (path, "TITLE");
        string album = mt.Start (path, "ALBUM");
        // A value like "3/12" keeps the part before the slash, giving 3; if that part is not a
        // number, TryParse leaves tracknumber at 0.
        int.TryParse (mt.Start (path, "TRACKNUMBER").Split ('/')[0], out int tracknumber);
        return new InputListItem (_id, path, title, artist, album, tracknumber);
    }
    private void Window_Loaded (object sender, RoutedEventArgs e) {
        inputListView.ItemsSource = inputlist;
        // Settings are loaded here rather than in the constructor, so handlers that touch Config
        // rely on the window having loaded; saved entries come back with their stored ids.
        Config = new HiresifySettings ();
        Config.LoadSettings ();
        outputPath.Text = Config.Outputdir;
        foreach (InputListItemForSetting jfile in Config.InputList) {
            inputlist.Add (jfile.GetInputListItem ());
        }
    }
    /// <summary>
    /// The first sort adds a descending sort on the tag and returns; later calls flip the last
    /// direction and replace every description with one on the new tag, so only one column sorts at
    /// a time. Example: clicking Title then Artist gives Title descending, then Artist ascending.
    /// Lists with fewer than two items are left unsorted.
    /// </summary>
    public void SortListView (ListView listView, string tag, bool IsMultiSort) {

        if (listView.Items.Count < 2) { return; }

        var direction = ListSortDirection.Descending;
        if (listView.Items.SortDescriptions.Count == 0) {
            direction = ListSortDirection.Descending;
            listView.Items.SortDescriptions.Add (new SortDescription (tag, direction));
            return;
        }
        if (listView.Items.SortDescriptions.Last ().Direction == ListSortDirection.Descending) {
            direction = ListSortDirection.Ascending;
        } else {
            direction = ListSortDirection.Descending;
        }

        listView.Items.SortDescriptions.Clear ();
        listView.Items.SortDescriptions.Add (new SortDescription (tag, direction));
    }

    private void GridViewColumnHeader_Click (object sender, RoutedEventArgs e) {
        // The header's Tag names the item property to sort by.
        var tag = (sender as GridViewColumnHeader).Tag as string;
        SortListView (inputListView, tag, false);
    }

    private void inputListView_SelectionChanged (object sender, SelectionChangedEventArgs e) {
    }

    private void MenuItem_Click (object sender, RoutedEventArgs e) {
        // リストからアイテムを削除
        var item = (InputListItem) ((MenuItem) sender).DataContext;
        // The item currently being processed cannot be removed.
        if (item.Status == "processing") {
            MessageBox.Show (WpfApp1.Properties.Resources.CannotClearInputFiles);
            return;
        }
        inputlist.Remove (item);
        WriteConfig ();
    }

    private void MenuItem2_Click (object sender, RoutedEventArgs e) {
        InputListItem item_tmp = (InputListItem)((MenuItem) sender).DataContext;
        // The item is looked up by Id; "auto" becomes "compressed" and any other mode becomes
        // "auto".
        var item = inputlist.FirstOrDefault (i => i.Id == item_tmp.Id);
        if (item != null) {
            if (item.Mode == "auto") {
                item.Mode = "compressed";
            } else {
                item.Mode = "auto";
            }
            WriteConfig();
        }
    }

    private void Change_ListViewSize () {
        // Fixed margins are subtracted and each size is floored at 100; for example a tab height
        // of 250 gives 80, which is raised to 100.
        double tabHeight = Tabs.ActualHeight - 170;
        double tabWidth = HiresifyWindow.ActualWidth - 175;
        if (tabHeight < 100) {
            tabHeight = 100;
        }
        if (tabWidth < 100) {
            tabWidth = 100;
        }
        inputListView.Height = tabHeight;
        inputListView.Width = tabWidth;
    }
    private void TabItem_Loaded (object sender, RoutedEventArgs e) {
        Change_ListViewSize ();
    }

    private void Window_SizeChanged (object sender, SizeChangedEventArgs e) {
        Change_ListViewSize ();
    }

    private void BtnHiresifyStart_Click (object sender, RoutedEventArgs e) {
        var outdir = outputPath.Text;
        if (!Directory.Exists (outdir)) {
            MessageBox.Show (WpfApp1.Properties.Resources.SetOutputDirectory);
            return;
        }
        long wait_files = 0;
        foreach(var item in inputlist) {
            // Only "wait" and "suspended" items count as work; finished and errored items are
            // skipped.
            if(item.Status == "wait" || item.Status == "suspended")
            {
                wait_files += 1;
            }
        }
        if (wait_files == 0) {
            MessageBox.Show (WpfApp1.Properties.Resources.AddFiles);
            return;
        }
        // Start stays disabled until ShowProgress sees all items done, an error occurs or Stop is
        // pressed.
        BtnHiresifyStart.IsEnabled = false;
        StartProcess (outdir);
    }

    private void ShowProgress (int pos) {
        // Stage to percent: pos*3, minus 2 above stage 5, plus 7 above stage 8, out of 32. Stage 5
        // gives 15, which is 46%; stage 8 gives 22, which is 68%; stage 9 gives 32, which is 100%
        // and completes the item.
        int quantization = pos * 3;
        if (pos > 5) {
            quantization-=2;
        }
        if (pos > 8) {
            quantization += 7;
        }
        int progressbar = (int)(quantization * 100.00 / 32.00);
        StatusProgress.Value = progressbar;
        // Stored in Config so WriteConfig saves the current stage; it is set to -1 once the item
        // completes.
        Config.Position = pos;
        if (progressbar >= 100) {
            processing_item.Status = "finish";
            processing_item.Icon = "";
            UpdateStatusText ("End:" + processing_item.Path);
            // Counts items that are neither "finish" nor "Error"; when none remain, Start is
            // re-enabled.
            long count_file =inputlist.Count;
            foreach(var item in inputlist) {
                if (item.Status == "finish" || item.Status == "Error") {
                    count_file -= 1;
                }
            }
            if(count_file == 0)
            {
                BtnHiresifyStart.IsEnabled = true;
            }
            Config.Position = -1;
            WriteConfig();
        }
    }
    private void UpdateStatusText (string text) {
        StatusText.Text = text;
    }

    /// <summary>
    /// Each call handles at most one item: it skips items that are not waiting, runs the first
    /// waiting one and breaks. i counts the items passed, including the one run; if the loop
    /// stopped before the end without a cancel, the method calls itself, unawaited, to scan again
    /// from the top. Example: with three items where item 1 is finished and item 2 is waiting, item
    /// 2 runs, i becomes 2, which is not 3, so item 3 is handled by the next call.
    /// </summary>
    private async void StartProcess (string outdir) {
        int i = 0;
        int cancel_flag = 0;
        foreach (var item in inputlist) {
            processing_item = item;
            if (item.Status == "wait" || item.Status == "suspended") {
                // Progress<int> is created on the UI thread, so ShowProgress runs there and can
                // update controls.
                var progress = new Progress<int> (ShowProgress);
                if (item.Status == "wait") {
                    // A "wait" item starts from position -1; a "suspended" item keeps the stored
                    // Config.Position, which HiresifyProcess receives along with Config.
                    Config.Position = -1;
                }
                item.Icon = "➡";
                item.Status = "processing";
                UpdateStatusText ("Start:" + item.Path);
                try {
                    process = new HiresifyProcess (item.Path, outdir, item.Id, item.Mode, progress, Config);

                    // A result of 2 is treated as an error and ends the run;
                    // CancelableTask.Cancel, called by Stop or on close, surfaces here as
                    // OperationCanceledException.
                    var value = await CancelableTask.Wait (() => process.Start ());
                    if (value == 2) {
                        item.Status = "Error";
                        item.Icon = "";
                        UpdateStatusText ("Error: " + item.Path);
                        BtnHiresifyStart.IsEnabled = true;
                        cancel_flag = 1;
                        break;
                    }
                    this.WriteConfig ();
                } catch (OperationCanceledException) {
                    // On cancel the process is disposed and the item marked "suspended" so a later
                    // Start picks it up again.
                    process.Dispose ();
                    item.Status = "suspended";
                    UpdateStatusText ("Suspended: " + item.Path);
                    BtnHiresifyStart.IsEnabled = true;
                    cancel_flag = 1;
                    break;
                }
                i++;
                break;
            }
            i++;
        }
        // i equals the item count only when the last item was the one run or no waiting item was
        // found.
        if (i != inputlist.Count && cancel_flag == 0) {
            StartProcess (outdir);
        }
    }
    private void WriteConfig () {
        // The folder is read from the text box at save time, so a typed path is saved too.
        Config.Outputdir = outputPath.Text;
        Config.WriteSettings (inputlist);
    }
    private void HiresifyWindow_Closed (object sender, EventArgs e) {
        // Any running task is cancelled before the settings are saved.
        this.CancelableTask.Cancel ();
        this.MyWebView.Dispose();
        WriteConfig ();
    }
    private void TestBtn_Click (object sender, RoutedEventArgs e) // テストボタン
    {
        var file = inputlist.First ();
        file.Status = "ahya!";
    }
    private void btnClearList_Click (object sender, RoutedEventArgs e) // リスト内容全消し
    {
        // A disabled Start means a run is in progress, and clearing is refused; the id counter
        // restarts at 0 afterwards.
        if (!BtnHiresifyStart.IsEnabled) {
            MessageBox.Show (WpfApp1.Properties.Resources.CannotClearInputFiles);
            return;
        }
        this.inputlist.Clear ();
        Config.InputlistNumber = 0;
        this.WriteConfig ();
    }

    private void Button_Click_1 (object sender, RoutedEventArgs e) {
        MyWebView.GoBack ();
    }

    private void Button_Click_2 (object sender, RoutedEventArgs e) {
        MyWebView.GoForward ();
    }

    private void BtnHiresifyStop_Click (object sender, RoutedEventArgs e) {
        CancelableTask.Cancel ();
        // Cancel makes the awaited Wait in StartProcess throw, and that path marks the item
        // suspended.
        BtnHiresifyStart.IsEnabled = true;
    }

    private void MyWebView_NavigationStarting (object sender, WebViewControlNavigationStartingEventArgs e) {
        // Pages under this site stay in the view except download.php links; every other address is
        // opened externally and cancelled in the view.
        string pattern = @"^https://upscaler-site.example/";
        // hiresifyのURLの場合はそのまま表示
        if (Regex.IsMatch (e.Uri.ToString (), pattern)) {
            // Downloadのリンクは外部プロセスで開く
            if (Regex.IsMatch (e.Uri.ToString (), @"download.php")) {
                OpenInBrowser (e.Uri);
                e.Cancel = true;
            }
        } else {
            // それ以外は外部プロセスで開く
            OpenInBrowser (e.Uri);
            e.Cancel = true;
        }
    }

    private static void OpenInBrowser (Uri uri) {
        // Only absolute http or https addresses are passed to the shell; others are dropped, while
        // callers still cancel the navigation.
        if (uri != null && uri.IsAbsoluteUri &&
            (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)) {
            System.Diagnostics.Process.Start (uri.AbsoluteUri);
        }
    }

    private void MyWebView_NewWindowRequested (object sender, WebViewControlNewWindowRequestedEventArgs e) {
        // Setting Handled stops the control from opening its own window.
        OpenInBrowser (e.Uri);
        // 新しいウィンドウでInternetExplorerは表示しない。
        e.Handled = true;
    }

    private void Button_Click_3 (object sender, RoutedEventArgs e) {
        MyWebView.Navigate ("https://upscaler-site.example");
    }

    private void MenuQuit_Click (object sender, RoutedEventArgs e) {
        Close ();
    }

    private void MenuAbout_Click (object sender, RoutedEventArgs e) {
        var dialog = new WindowAbout { Owner = Window.GetWindow (this) };
        dialog.ShowDialog ();
    }
    private void Button_Click_4 (object sender, RoutedEventArgs e) {
        MyWebView.Refresh ();
    }

    private void inputListView_DragEnter (object sender, DragEventArgs e) {
        // Only file drops get a drop effect.
        if (e.Data.GetDataPresent (DataFormats.FileDrop)) {
            e.Effects = DragDropEffects.All;
        } else {
            e.Effects = DragDropEffects.None;
        }
    }

    private void MenuConfig_Click (object sender, RoutedEventArgs e) {
        var dialog = new WindowConfigHiresify (Config) { Owner = Window.GetWindow (this) };
        // The dialog hands back settings that replace Config and are saved at once.
        dialog.WriteConfig += value =>
              {
                  Config = value;
                  this.WriteConfig ();
              };
        dialog.ShowDialog ();
    }
}
}
