using CALLAREL.DataModel.Definitions.Enums;
using System;

namespace CALLAREL.DataModel.Extensions
{
    public static class AgeGroupExtensions
    {
        /// <summary>
        /// Gets a <see cref="DateTime"/> that corresponds to the minimum age of the given <see cref="AgeGroup"/>.
        /// Calculated from current date corresponding to today.
        /// </summary>
        public static DateTime ToDateTime(this AgeGroup ageGroup)
        {
            // Under 20 maps to 18 years back, not 20, so the date given for that group falls at
            // age 18 rather than at the group's lower bound. Example: on 2024-06-15 this gives
            // 2006-06-15.
            DateTime minDateTime = ageGroup switch
            {
                AgeGroup.AgeGroupUnder20 => DateTime.Today.AddYears(-18),
                AgeGroup.AgeGroup20to29 => DateTime.Today.AddYears(-20),
                AgeGroup.AgeGroup30to39 => DateTime.Today.AddYears(-30),
                AgeGroup.AgeGroup40to49 => DateTime.Today.AddYears(-40),
                AgeGroup.AgeGroup50to59 => DateTime.Today.AddYears(-50),
                AgeGroup.AgeGroup60to69 => DateTime.Today.AddYears(-60),
                AgeGroup.AgeGroup70to79 => DateTime.Today.AddYears(-70),
                AgeGroup.AgeGroup80plus => DateTime.Today.AddYears(-80),
                _ => default(DateTime),
            };
            return minDateTime;
        }
    }
}
