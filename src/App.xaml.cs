/*
 * Makes every WPF element default to the current system culture's language. It then loads the
 * saved settings and switches the resources to their language before the base startup runs.
 */
using System.Windows;
using System.Windows.Markup;

namespace WpfApp1
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // Overriding the metadata default means culture-aware formatting in bindings follows
            // the user's culture instead of the built-in default.
            FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag))
             );
            var settings = new HiresifySettings();
            settings.LoadSettings();
            ResourcesService.Current.ChangeCulture(settings.Language);

            base.OnStartup(e);
        }
    }
}
