using System.Collections.Generic;
using System.Globalization;

namespace JALDATIX.Standard.Mvx.ViewModels
{
    /// <summary>
    /// Inputs for the SelectLanguageDialogVM
    /// </summary>
    public class SelectLanguageDialogVMParameters
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="languageList">The LanguageList to show</param>
        /// <param name="title">An optional text to show a window title</param>
        public SelectLanguageDialogVMParameters(IEnumerable<CultureInfo> languageList, string title = null)
        {
            // The sequence is kept as given and not enumerated here, so a lazy query runs each
            // time the dialog reads it.
            LanguageList = languageList;
            // Null leaves the window title unset.
            Title = title;
        }

        /// <summary>
        /// The LanguageList to show
        /// </summary>
        public IEnumerable<CultureInfo> LanguageList { get; set; }

        /// <summary>
        /// An optional text to show a window title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// The selected Language this function will return
        /// </summary>
        public CultureInfo SelectedLanguage { get; set; }
    }
}
