/*
 * Carries the inputs for a transfer-profile selection dialog and a place for its outcome: the
 * constructor fills the available interpretation selections and skin concerns, optional
 * preselected subsets and an optional title, while the two Selected properties start out null.
 * Every member is a plain get/set wrapper over a private field, with no copying or validation of
 * the sequences.
 */
using System.Collections.Generic;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;

namespace CALLAREL.Standard.ViewModels
{
    public class TransferProfileSelectionDialogVMParameters
    {
        private IEnumerable<InterpretationSelection> _interpretations;
        private IEnumerable<InterpretationSelection> _preselectedInterpretations;
        private IEnumerable<SkinConcern> _concerns;
        private IEnumerable<SkinConcern> _preselectedConcerns;
        private string _title;
        /// <summary>
        /// The constructor never sets this field or the one below, so both read null until some
        /// caller assigns them.
        /// </summary>
        private IEnumerable<InterpretationSelection> _selectedInterpretations;
        private IEnumerable<SkinConcern> _selectedConcerns;

        public IEnumerable<InterpretationSelection> Interpretations { get => _interpretations; set => _interpretations = value; }
        public IEnumerable<InterpretationSelection> PreselectedInterpretations { get => _preselectedInterpretations; set => _preselectedInterpretations = value; }
        public IEnumerable<SkinConcern> Concerns { get => _concerns; set => _concerns = value; }
        public IEnumerable<SkinConcern> PreselectedConcerns { get => _preselectedConcerns; set => _preselectedConcerns = value; }
        public string Title { get => _title; set => _title = value; }
        public IEnumerable<InterpretationSelection> SelectedInterpretations { get => _selectedInterpretations; set => _selectedInterpretations = value; }
        public IEnumerable<SkinConcern> SelectedConcerns { get => _selectedConcerns; set => _selectedConcerns = value; }

        /// <summary>
        /// Only interpretations and concerns are required; preselections and title default to null,
        /// and a null is stored as given rather than replaced with an empty sequence.
        /// </summary>
        public TransferProfileSelectionDialogVMParameters (
            IEnumerable<InterpretationSelection> interpretations, 
            IEnumerable<SkinConcern> concerns, 
            IEnumerable<InterpretationSelection> preselectedInterpretations = null, 
            IEnumerable<SkinConcern> preselectedConcerns = null,
            string title = null
        ) {
            Interpretations = interpretations;
            Concerns = concerns;
            PreselectedInterpretations = preselectedInterpretations;
            PreselectedConcerns = preselectedConcerns;
            Title = title;
        }
    }
}
