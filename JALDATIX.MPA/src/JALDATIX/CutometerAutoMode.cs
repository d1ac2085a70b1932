namespace JALDATIX
{
    /// <summary>
    /// Byte-backed so each mode fits one byte; the values start at 0x01, so
    /// default(CutometerAutoMode) names no mode.
    /// </summary>
    public enum CutometerAutoMode : byte
    {
        M1_MiddleBottom = 0x01, /// Startmodus 1 - Tubus hängt mittig am untersten Anschlag
        /// <summary>
        /// M2 and M4 share the same description; keep the numeric values fixed even if one is
        /// dropped.
        /// </summary>
        M2_UpDownBottom = 0x02, /// Startmodus 2 - Tubus oben am Kopf - Test startet mit Teststart-Taste - Abschluss an unterstem Anschlag (wie im Normalbetrieb)
        M3_MiddleDown = 0x03,   /// Startmodus 3 - Tubus hängt mittig am untersten Anschlag - Abschluss mittig am untersten Anschlag
        M4_UpBottom = 0x04      /// Startmodus 4 - Tubus oben am Kopf - Test startet mit Teststart-Taste - Abschluss an unterstem Anschlag (wie im Normalbetrieb)
    }
}
