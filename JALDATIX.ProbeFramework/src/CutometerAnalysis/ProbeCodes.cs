/*
 * Defines integer constants named by a running index whose values repeat. The values climb from 0
 * to 8, then restart at 10 in many runs of differing length, with a few values outside any run. A
 * value therefore does not identify a single constant. Two constants with equal values cannot both
 * be case labels in one switch, because the compiler rejects duplicate labels.
 */
namespace CutometerAnalysis
{
    internal static class ProbeCodes
    {
        /// <summary>
        /// ProbeCode00 through ProbeCode08 are the only stretch where the value equals the number
        /// in the name.
        /// </summary>
        public const int ProbeCode00 = 0;
        public const int ProbeCode01 = 1;
        public const int ProbeCode02 = 2;
        public const int ProbeCode03 = 3;
        public const int ProbeCode04 = 4;
        public const int ProbeCode05 = 5;
        public const int ProbeCode06 = 6;
        public const int ProbeCode07 = 7;
        public const int ProbeCode08 = 8;
        /// <summary>
        /// The value skips 9 and becomes 10, so from here on the number in the name no longer
        /// matches the value. The value 9 appears only once, at ProbeCode33.
        /// </summary>
        public const int ProbeCode09 = 10;
        public const int ProbeCode10 = 11;
        public const int ProbeCode11 = 12;
        public const int ProbeCode12 = 13;
        public const int ProbeCode13 = 14;
        /// <summary>
        /// Another run starts at 10. Runs begin at ProbeCode09, 14, 16, 17, 22, 29, 34, 39, 41, 48,
        /// 54, 56 and 58, and ProbeCode16 is a run of length one.
        /// </summary>
        public const int ProbeCode14 = 10;
        public const int ProbeCode15 = 11;
        public const int ProbeCode16 = 10;
        public const int ProbeCode17 = 10;
        public const int ProbeCode18 = 11;
        public const int ProbeCode19 = 12;
        public const int ProbeCode20 = 13;
        public const int ProbeCode21 = 14;
        public const int ProbeCode22 = 10;
        public const int ProbeCode23 = 11;
        public const int ProbeCode24 = 12;
        public const int ProbeCode25 = 13;
        public const int ProbeCode26 = 14;
        public const int ProbeCode27 = 15;
        public const int ProbeCode28 = 16;
        public const int ProbeCode29 = 10;
        public const int ProbeCode30 = 11;
        public const int ProbeCode31 = 12;
        public const int ProbeCode32 = 13;
        /// <summary>
        /// ProbeCode33 = 9 sits just before its own run of 10, 11 and 12, and it is the only
        /// constant with the value 9.
        /// </summary>
        public const int ProbeCode33 = 9;
        public const int ProbeCode34 = 10;
        public const int ProbeCode35 = 11;
        public const int ProbeCode36 = 12;
        /// <summary>
        /// The values 26 and 31 stand outside any run. 31 is the largest value in the class.
        /// </summary>
        public const int ProbeCode37 = 26;
        public const int ProbeCode38 = 31;
        public const int ProbeCode39 = 10;
        public const int ProbeCode40 = 11;
        public const int ProbeCode41 = 10;
        public const int ProbeCode42 = 11;
        public const int ProbeCode43 = 12;
        public const int ProbeCode44 = 13;
        public const int ProbeCode45 = 14;
        public const int ProbeCode46 = 15;
        public const int ProbeCode47 = 16;
        public const int ProbeCode48 = 10;
        public const int ProbeCode49 = 11;
        /// <summary>
        /// From ProbeCode48 the values go 10, 11, 14, 20, 25 and then drop to 6. This is the
        /// longest stretch that is not consecutive.
        /// </summary>
        public const int ProbeCode50 = 14;
        public const int ProbeCode51 = 20;
        public const int ProbeCode52 = 25;
        public const int ProbeCode53 = 6;
        public const int ProbeCode54 = 10;
        public const int ProbeCode55 = 11;
        public const int ProbeCode56 = 10;
        public const int ProbeCode57 = 11;
        public const int ProbeCode58 = 10;
        public const int ProbeCode59 = 11;
        public const int ProbeCode60 = 12;
        public const int ProbeCode61 = 13;
        public const int ProbeCode62 = 14;
        public const int ProbeCode63 = 15;
        /// <summary>
        /// The last run, ProbeCode58 to ProbeCode66, is the longest. It climbs from 10 to 18, the
        /// highest value any run reaches.
        /// </summary>
        public const int ProbeCode64 = 16;
        public const int ProbeCode65 = 17;
        public const int ProbeCode66 = 18;
    }
}
