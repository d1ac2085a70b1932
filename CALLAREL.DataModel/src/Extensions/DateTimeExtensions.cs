/*
 * Maps a DateTime to an AgeGroup by taking the integer age from GetAge and sorting it into
 * ten-year bands, with every age up to 19 in the lowest band and 80 or more in the highest.
 * ToAgeGroup and the private IsInAgeGroup hold the same band limits in separate code, so a change
 * to one band has to be made in both for them to agree.
 */
using System;
using JALDATIX.Standard.Extensions;
using CALLAREL.DataModel.Definitions.Enums;

namespace CALLAREL.DataModel.Extensions
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Determines the <see cref="AgeGroup"/> which the given <see cref="DateTime"/> falls in.
        /// </summary>
        public static AgeGroup ToAgeGroup(this DateTime date)
        {
            int age = date.GetAge();
            
            // The checks run in ascending order and return on the first match, so an age of zero
            // or below lands in the under-20 band and anything past 79 falls through to 80-plus;
            // for example, age 35 fails the first two checks and returns AgeGroup30to39.
            if (age <= 19) return AgeGroup.AgeGroupUnder20;
            if (age >= 20 && age <= 29) return AgeGroup.AgeGroup20to29;
            if (age >= 30 && age <= 39) return AgeGroup.AgeGroup30to39;
            if (age >= 40 && age <= 49) return AgeGroup.AgeGroup40to49;
            if (age >= 50 && age <= 59) return AgeGroup.AgeGroup50to59;
            if (age >= 60 && age <= 69) return AgeGroup.AgeGroup60to69;
            if (age >= 70 && age <= 79) return AgeGroup.AgeGroup70to79;
            return AgeGroup.AgeGroup80plus;
        }

        /// <summary>
        /// Determines if given <see cref="DateTime"/> is in <see cref="AgeGroup"/>.
        /// </summary>
        private static bool IsInAgeGroup(this DateTime date, AgeGroup ageGroup)
        {
            int age = date.GetAge();

            // An AgeGroup value outside the listed arms gives false rather than throwing.
            return ageGroup switch
            {
                AgeGroup.AgeGroupUnder20 => age <= 19,
                AgeGroup.AgeGroup20to29 => age >= 20 && age <= 29,
                AgeGroup.AgeGroup30to39 => age >= 30 && age <= 39,
                AgeGroup.AgeGroup40to49 => age >= 40 && age <= 49,
                AgeGroup.AgeGroup50to59 => age >= 50 && age <= 59,
                AgeGroup.AgeGroup60to69 => age >= 60 && age <= 69,
                AgeGroup.AgeGroup70to79 => age >= 70 && age <= 79,
                AgeGroup.AgeGroup80plus => age >= 80,
                _ => false,
            };
        }
    }
}
