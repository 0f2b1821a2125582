using System.Globalization;

namespace WpfApp1
{
    /// <summary>
    /// 表示言語を切り替えるクラス
    /// </summary>
    public class ResourcesService
    {
        /// <summary>
        /// This is one shared instance. Setting Resources.Culture changes every later string lookup
        /// in the process.
        /// </summary>
        public static ResourcesService Current { get; } = new ResourcesService();

        /// <param name="name">"en" または "ja"</param>
        public void ChangeCulture(string name)
        {
            // 日本語のリソースは ja-JP のサテライトアセンブリにある
            Properties.Resources.Culture = CultureInfo.GetCultureInfo(name == "ja" ? "ja-JP" : name);
        }
    }
}
