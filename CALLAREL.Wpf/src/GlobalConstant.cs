namespace CALLAREL.Wpf
{
    /// <summary>
    /// The pictures of the cameras, as image sources of this assembly.
    /// </summary>
    public static class GlobalConstant
    {
        public const string URI_Image_Visioscope_New = "pack://application:,,,/CALLAREL.Wpf;component/Resources/Images/Devices/visioscope.png";
        public const string URI_Image_Visiopor = "pack://application:,,,/CALLAREL.Wpf;component/Resources/Images/Devices/visiopor.png";
        public const string URI_Image_VisioFaceNew_New = "pack://application:,,,/CALLAREL.Wpf;component/Resources/Images/Devices/visioface.png";
    }
}
