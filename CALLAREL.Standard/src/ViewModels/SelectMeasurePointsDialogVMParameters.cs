/*
 * Holds the inputs for a measure-point selection dialog. The caller must supply the available
 * points, while the preselection, gender and title are optional. The constructor never sets
 * SelectedMeasurePoints.
 */
using System.Collections.Generic;

using JALDATIX.Standard.Mvx;
using MvvmCross.ViewModels;

using CALLAREL.DataModel.Definitions.Enums;
using System.ComponentModel.DataAnnotations;

namespace CALLAREL.Standard.ViewModels
{
    public class SelectMeasurePointsDialogVMParameters
    {
        public IEnumerable<PhysicalMeasurePoint> AvailableMeasurePoints { get; set; }
        public Gender Gender { get; set; }
        public IEnumerable<PhysicalMeasurePoint> PreselectedMeasurePoints { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// The constructor does not assign this, so it stays null until something sets it.
        /// </summary>
        public IEnumerable<PhysicalMeasurePoint> SelectedMeasurePoints { get; set; }

        /// <summary>
        /// Only availableMeasurePoints is required. If the other arguments are omitted,
        /// PreselectedMeasurePoints and Title are null and Gender is Female.
        /// </summary>
        public SelectMeasurePointsDialogVMParameters(IEnumerable<PhysicalMeasurePoint> availableMeasurePoints, IEnumerable<PhysicalMeasurePoint> preselectedMeasurePoints = null, Gender gender = Gender.Female, string title = null)
        {
            this.AvailableMeasurePoints = availableMeasurePoints;
            this.PreselectedMeasurePoints = preselectedMeasurePoints;
            this.Gender = gender;
            this.Title = title;
        }
    }
}
