/*
 * One row of the input list. Identity and tags are fixed at construction, while Status, Mode and
 * Icon are settable and raise PropertyChanged so bound views refresh.
 */
using System.ComponentModel;

namespace WpfApp1
{
    /// <summary>
    /// インプットリストの1行
    /// </summary>
    public class InputListItem : INotifyPropertyChanged
    {
        /// <summary>
        /// A newly added row starts as waiting, in automatic mode, with no icon.
        /// </summary>
        private string status = "wait";
        private string mode = "auto";
        private string icon = "";

        public event PropertyChangedEventHandler PropertyChanged;

        public InputListItem(long id, string path, string title, string artist, string album, int tracknumber)
        {
            Id = id;
            Path = path;
            Title = title;
            Artist = artist;
            Album = album;
            TrackNumber = tracknumber;
        }

        public long Id { get; }
        public string Path { get; }
        public string Title { get; }
        public string Artist { get; }
        public string Album { get; }
        public int TrackNumber { get; }

        public string Status
        {
            get { return status; }
            // The event is raised on every set, even when the value is unchanged.
            set { status = value; OnPropertyChanged(nameof(Status)); }
        }

        public string Mode
        {
            get { return mode; }
            set { mode = value; OnPropertyChanged(nameof(Mode)); }
        }

        /// <summary>
        /// InputListItemForSetting does not copy this property, so a restored row has an empty
        /// icon.
        /// </summary>
        public string Icon
        {
            get { return icon; }
            set { icon = value; OnPropertyChanged(nameof(Icon)); }
        }

        private void OnPropertyChanged(string name)
        {
            // No event is raised when nothing is subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
