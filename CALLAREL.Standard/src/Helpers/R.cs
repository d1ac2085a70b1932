namespace CALLAREL.Standard.Helpers
{
    /// <summary>
    /// Texts used by this assembly that have no entry in the localization resources.
    /// </summary>
    public static class R
    {
        public const string TextCannotAcceptWithInterpretationRangeSelected = "The selection cannot be accepted while a selected interpretation has no range selected.";
    }
}
