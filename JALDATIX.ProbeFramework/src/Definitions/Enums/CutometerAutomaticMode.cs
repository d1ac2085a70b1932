namespace JALDATIX
{
    /// <summary>
    /// The four automatic modes of the Cutometer, in the order of the adapter's start modes 1 to 4;
    /// the other names are the same modes as the configuration, the rounds and the air box call them.
    /// </summary>
    public enum CutometerAutomaticMode
    {
        Mode1 = 1,
        Mode2 = 2,
        Mode3 = 3,
        Mode4 = 4,
        NonCross = Mode1,
        NonCrossDeepCut = Mode2,
        Cross = Mode3,
        CrossDeepCut = Mode4,
        Round1 = Mode1,
        Round2 = Mode2,
        Round3 = Mode3,
        Round4 = Mode4,
        M1M3 = Mode1,
        M2M4 = Mode2,
        M1M3_Repeat = Mode3,
        M2M4_Repeat = Mode4,
        CYCLE_MODE_1 = Mode1,
    }
}
