/*
 * Holds the skin-type ranges available for one profile interpretation together with the subset
 * chosen from them. The selection is kept in its own list, copied from the input, so replacing the
 * available ranges does not change it. Only SetSelectedRanges raises SelectedRangesChanged; Reset,
 * the preselecting constructor and the random helpers change the selection without notice.
 * Equality looks at Identifier alone. Serialization writes Identifier, Ranges and SelectedRanges
 * under fixed keys and reads them back under the same keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Factories;
using JALDATIX.Standard.Helpers;
using JALDATIX.Standard.Extensions;
using System.Runtime.Serialization;
using System.Text;

namespace CALLAREL.DataModel.Serializables.MeasurementInterpretation
{
    [Serializable]
    public class InterpretationSelection : ISerializable, IEquatable<InterpretationSelection>
    {
        #region Events
        /// <summary>
        /// Marked non-serialized so subscribers are not written with the object; a deserialized
        /// instance starts with no handlers.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler SelectedRangesChanged;
        #endregion

        #region Properties
        public ProfileInterpretation Identifier { get; set; }
        public List<SkinTypeInterpretationRange> Ranges { get; private set; }
        public List<SkinTypeInterpretationRange> SelectedRanges { get; private set; }

        /// <summary>
        /// True if at least one range was selected.
        /// </summary>
        public bool AnyRangeSelected
        {
            get
            {
                return this.SelectedRanges.Any();
            }
        }

        /// <summary>
        /// True if all ranges are selected.
        /// </summary>
        public bool AllRangesSelected
        {
            // Except works as a set difference: Ranges {A, B} with SelectedRanges {A} leaves {B},
            // giving false; an empty Ranges list gives true even when nothing is selected.
            get
            {
                // If there are no unselected ranges left, all ranges are selected
                return !this.Ranges.Except(this.SelectedRanges).Any();
            }
        }
        #endregion

        #region Constructors
        public InterpretationSelection()
        {
            this.Identifier = ProfileInterpretation.Undefined;
            this.Ranges = new List<SkinTypeInterpretationRange>();
            this.SelectedRanges = new List<SkinTypeInterpretationRange>();
        }

        /// <summary>
        /// ranges.ToList makes a private copy, and preselection copies again, so Ranges and
        /// SelectedRanges are never the same list object here.
        /// </summary>
        public InterpretationSelection(ProfileInterpretation identifier, IEnumerable<SkinTypeInterpretationRange> ranges, bool preselect = false)
        {
            this.Identifier = identifier;
            this.Ranges = ranges.ToList();

            if (preselect)
            {
                // Preselect all ranges
                this.SelectedRanges = this.Ranges.ToList();  // Copy not referenced!
            }
            else
            {
                // Reset
                this.SelectedRanges = new List<SkinTypeInterpretationRange>();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Clears all selected ranges.
        /// </summary>
        public void Reset()
        {
            // The null check covers a SelectedRanges that came back null from deserialization; no
            // event is raised.
            this.SelectedRanges?.Clear();
        }

        public void SetRanges(IEnumerable<SkinTypeInterpretationRange> ranges)
        {
            // Only the available ranges change; SelectedRanges is kept and may now hold ranges
            // that are no longer in Ranges.
            this.Ranges = ranges.ToList();
        }

        public void SetSelectedRanges(IEnumerable<SkinTypeInterpretationRange> ranges)
        {
            // The only place that raises SelectedRangesChanged.
            this.SelectedRanges = ranges.ToList();
            this.OnSelectedRangesChanged();
        }

        /// <summary>
        /// Keeps drawing random identifiers until the factory returns a non-null selection, so
        /// identifiers the factory cannot build are skipped; with preselectRandom the factory's
        /// selection is replaced directly, without raising the event.
        /// </summary>
        public static InterpretationSelection Random(bool preselectRandom = false, Random rnd = null)
        {
            if (rnd == null)
            {
                rnd = RandomHelper.WithRandomSeed();
            }

            #region Create Profile from random Identifier

            InterpretationSelection interpretationSelection;
            do
            {
                var selectedInterpretation = EnumHelper.GetRandom<ProfileInterpretation>(rnd);
                interpretationSelection = InterpretationSelectionFactory.CreateFromIdentifier(selectedInterpretation);
            } while ((interpretationSelection == null));

            #endregion

            if (preselectRandom)
            {
                // Preselect some of them
                interpretationSelection.SelectedRanges = interpretationSelection.Ranges.ToRandomRange().ToList();
            }

            return interpretationSelection;
        }

        /// <summary>
        /// Each pass adds one random selection and then removes entries with duplicate identifiers,
        /// repeating until exactly count remain; for count 3, draws A, B, A shrink to A, B, and a
        /// later C completes it. A count of zero or less returns an empty list.
        /// </summary>
        public static IEnumerable<InterpretationSelection> MultipleRandom(int count, bool preselectRandom = false, Random rnd = null)
        {
            /* Make it more random using a new Random instance because the parallel foreach loops within CDiffDetector
             * have way too many occurrances of the same random state values. */

            if (rnd == null)
            {
                rnd = RandomHelper.WithRandomSeed();
            }

            var randomInterpretationSelections = new List<InterpretationSelection>();
            if (count > 0)
            {
                do
                {
                    randomInterpretationSelections.Add(InterpretationSelection.Random(preselectRandom, rnd));
                    // Only allow one decision per profile interpretation
                    randomInterpretationSelections = randomInterpretationSelections.DistinctBy(x => x.Identifier).ToList();
                } while (randomInterpretationSelections.Count != count);
            }
            return randomInterpretationSelections;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            // Result looks like "Identifier (Range1, Range2)", using display-attribute strings;
            // the parentheses are left out when nothing is selected.
            sb.Append(this.Identifier.GetDisplayAttributeStringFromEnum());
            if (this.SelectedRanges != null && this.SelectedRanges.Any())
            {
                sb.Append(" (");
                var selectedRanges = this.SelectedRanges.Select(x => x.GetDisplayAttributeStringFromEnum());
                var combinedString = String.Join(", ", selectedRanges);
                sb.Append(combinedString + ")");
            }
            return sb.ToString();
        }
        #endregion

        #region Event Invocation
        private void OnSelectedRangesChanged()
        {
            this.SelectedRangesChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region Implemented Equality Comparisons
        public bool Equals(InterpretationSelection other)
        {
            // Only Identifier is compared, so two selections for the same interpretation are equal
            // whatever their ranges or choices.
            return this.Identifier == other.Identifier;
        }
        #endregion

        #region Implemented ISerializable Members
        /// <summary>
        /// Reads the three keys written by GetObjectData; the event is not restored.
        /// </summary>
        public InterpretationSelection(SerializationInfo info, StreamingContext context)
        {
            this.Identifier = (ProfileInterpretation)info.GetValue("Identifier", typeof(ProfileInterpretation));
            this.Ranges = (List<SkinTypeInterpretationRange>)info.GetValue("Ranges", typeof(List<SkinTypeInterpretationRange>));
            this.SelectedRanges = (List<SkinTypeInterpretationRange>)info.GetValue("SelectedRanges", typeof(List<SkinTypeInterpretationRange>));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Identifier", this.Identifier, typeof(ProfileInterpretation));
            info.AddValue("Ranges", this.Ranges, typeof(List<SkinTypeInterpretationRange>));
            info.AddValue("SelectedRanges", this.SelectedRanges, typeof(List<SkinTypeInterpretationRange>));
        }
        #endregion
    }
}
