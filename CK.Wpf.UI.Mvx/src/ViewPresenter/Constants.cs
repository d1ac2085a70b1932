namespace JALDATIX.Wpf.UI.Mvx.ViewPresenter
{
    /// <summary>
    /// Names the presenter's animations register their transforms under.
    /// </summary>
    internal static class Constants
    {
        internal const string ViewSlideInTranslateTransformName = "ViewSlideInTranslateTransform";
        internal const string ViewSlideOutTranslateTransformName = "ViewSlideOutTranslateTransform";
        internal const string ViewScaleTransformName = "ViewScaleTransform";
    }
}
