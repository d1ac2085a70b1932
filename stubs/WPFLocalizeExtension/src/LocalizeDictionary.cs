// Stand-in for WPFLocalizeExtension: LocalizeDictionary, the culture the localised texts are read in.
using System.Globalization;
using System.Threading;

namespace WPFLocalizeExtension.Engine
{
    public class LocalizeDictionary
    {
        private CultureInfo _culture = Thread.CurrentThread.CurrentUICulture;

        public static LocalizeDictionary Instance { get; } = new LocalizeDictionary();

        /// <summary>Also becomes the current thread's UI culture, which resource lookups follow.</summary>
        public CultureInfo Culture
        {
            get => _culture;
            set
            {
                _culture = value;
                Thread.CurrentThread.CurrentUICulture = value;
            }
        }
    }
}
