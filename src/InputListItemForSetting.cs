/*
 * Serializable copy of an input list row, stored in the settings file. The constructor copies the
 * eight persisted values from a live row, and GetInputListItem rebuilds a live row from them,
 * leaving Icon at its default.
 */
using System.Runtime.Serialization;

namespace WpfApp1
{
    /// <summary>
    /// 設定ファイルに保存するインプットリストの1行
    /// </summary>
    [DataContract]
    public class InputListItemForSetting
    {
        [DataMember] public long Id { get; set; }
        [DataMember] public string Path { get; set; }
        [DataMember] public string Title { get; set; }
        [DataMember] public string Artist { get; set; }
        [DataMember] public string Album { get; set; }
        [DataMember] public int TrackNumber { get; set; }
        [DataMember] public string Status { get; set; }
        [DataMember] public string Mode { get; set; }

        public InputListItemForSetting(InputListItem item)
        {
            Id = item.Id;
            Path = item.Path;
            Title = item.Title;
            Artist = item.Artist;
            Album = item.Album;
            TrackNumber = item.TrackNumber;
            Status = item.Status;
            Mode = item.Mode;
        }

        public InputListItem GetInputListItem()
        {
            // Status and Mode are set after construction because the row constructor takes only
            // identity and tags.
            var item = new InputListItem(Id, Path, Title, Artist, Album, TrackNumber);
            // 処理中に閉じられた行は中断として戻し、Startで再開できるようにする
            item.Status = Status == "processing" ? "suspended" : Status;
            item.Mode = Mode;
            return item;
        }
    }
}
