namespace JALDATIX.WPF.ZExtensions
{
    /// <summary>
    /// Keys of the application resources that style the windows.
    /// </summary>
    public static class LANNONORResource
    {
        public const string MvxGeneralConfigStyleKey = "MvxGeneralConfigStyle";
    }
}
