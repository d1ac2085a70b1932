/*
 * Non-modal base window that takes its style from the application resources and its language from
 * the current thread culture when it is constructed.
 */
using JALDATIX.Wpf.UI.Controls.MetroWindow;
using MvvmCross.Platforms.Wpf.Presenters.Attributes;
using MvvmCross.Platforms.Wpf.Views;
using MvvmCross.ViewModels;
using System.Windows;
using System.Windows.Markup;

namespace JALDATIX.Wpf.UI.Mvx.Windows
{
    [MvxWindowPresentation( Modal = false )]
    public class CKMvxWindow : NotifierMvxMetroWindow
    {
        public CKMvxWindow() : base()
        {
            // The as-cast leaves Style null when the key is absent or maps to something that is
            // not a Style.
            Style = Application.Current.Resources[JALDATIX.WPF.ZExtensions.LANNONORResource.MvxGeneralConfigStyleKey] as Style;

            if (System.Threading.Thread.CurrentThread != null)
            {
                Language = XmlLanguage.GetLanguage(System.Threading.Thread.CurrentThread.CurrentCulture.IetfLanguageTag);
            }
        }

        ~CKMvxWindow()
        {
        }
    }
}
