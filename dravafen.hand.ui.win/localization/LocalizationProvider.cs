/*
 * Supplies the list of selectable UI languages and switches the culture used by the Resources
 * string class. ChangeCulture sets Resources.Culture and then refreshes the ObjectDataProvider
 * stored in the application resources under LocalizationResources, so data bound through it is
 * queried again with the new culture.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Globalization;
using dravafen.hand.ui.win.helpers;
using dravafen.hand.ui.win.Properties;

namespace dravafen.hand.ui.win.localization
{
    public class LocalizationProvider
    {
        /// <summary>
        /// Built during type initialization; each entry pairs a culture name such as de-DE with a
        /// display name and a flag image.
        /// </summary>
        public static Language[] Languages =
            {
                new Language("en-AU", "English (Australia)", ImageHelper.LoadImage("images/flags/en-AU.png")),
                new Language("de-DE", "Deutsch", ImageHelper.LoadImage("images/flags/de-DE.png")),
                new Language("fr-FR", "French", ImageHelper.LoadImage("images/flags/fr-FR.png")),
                new Language("en-GB", "English (Great Britain)", ImageHelper.LoadImage("images/flags/en-GB.png")),
                new Language("en-NZ", "English (New Zealand)", ImageHelper.LoadImage("images/flags/en-NZ.png")),
                new Language("en-US", "English (USA)", ImageHelper.LoadImage("images/flags/en-US.png")),
                new Language("es-ES", "España", ImageHelper.LoadImage("images/flags/es-ES.png")),
                new Language("it-IT", "Italia", ImageHelper.LoadImage("images/flags/it-IT.png")),
                new Language("pt-PT", "Portugal", ImageHelper.LoadImage("images/flags/pt-PT.png")),
            };

        public LocalizationProvider()
        {

        }

        public Resources GetResourceInstance()
        {
            // Returns a new Resources object on each call.
            return new Resources();
        }

        // create a single instance of ObjectDataProvider for Localization
        private static ObjectDataProvider m_provider;
        public static ObjectDataProvider ResourceProvider
        {
            get
            {
                // Looked up lazily and cached; if the lookup gives null, it is tried again on the
                // next get.
                if (m_provider == null)
                    m_provider = (ObjectDataProvider)App.Current.Resources["LocalizationResources"];
                return m_provider;
            }
        }

        public static void ChangeCulture(System.Globalization.CultureInfo culture)
        {
            // The culture must be set before Refresh, or the provider would requery with the old
            // culture.
            Resources.Culture = culture;
            ResourceProvider.Refresh();
        }
    }

    public class Language
    {
        public string Code { get; set; }
        public ImageSource Flag { get; set; }
        public string Name { get; set; }

        public Language(string code, string name, ImageSource flag)
        {
            this.Code = code;
            this.Name = name;
            this.Flag = flag;
        }
    }
}
