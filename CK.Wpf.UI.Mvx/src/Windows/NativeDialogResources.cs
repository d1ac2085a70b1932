namespace JALDATIX.Wpf.UI.Mvx.Windows
{
    /// <summary>
    /// Keys of the application resources that style the dialog windows.
    /// </summary>
    public static class NativeDialogResources
    {
        public const string CKMvxWindowDefaultStyleKey = "CKMvxWindowDefaultStyle";
    }
}
