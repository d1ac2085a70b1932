/*
 * Shows an interpretation selection's ranges as selectable wrappers and keeps the model's selected
 * ranges in step with what the user ticks. The constructor wraps each range once, pre-ticks the
 * wrappers whose range is already selected in the model, and subscribes to their SelectedChanged
 * events. Any toggle rebuilds the selection from every wrapper's IsSelected flag, writes it to the
 * model and announces SelectedRanges.
 */
namespace CALLAREL.Standard.ViewModels.Serializables.MeasurementInterpretation;

using System.Collections.Generic;
using System.Linq;
using JALDATIX.Standard.Wrapper;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;

public class InterpretationSelectionViewModel : JALDATIX.Standard.Classes.Notifier
{
    private readonly InterpretationSelection _model;
    private IEnumerable<SelectionWrapper<SkinTypeInterpretationRange>> _selectableRanges;

    public ProfileInterpretation Identifier => _model.Identifier;

    public IEnumerable<SkinTypeInterpretationRange> Ranges => _model.Ranges;

    public IEnumerable<SelectionWrapper<SkinTypeInterpretationRange>> SelectableRanges
    {
        get
        {
            return _selectableRanges;
        }
        set
        {
            SetProperty( ref _selectableRanges, value );
        }
    }

    public IEnumerable<SkinTypeInterpretationRange> SelectedRanges => _model.SelectedRanges;

    public InterpretationSelectionViewModel( InterpretationSelection model )
    {
        _model = model;

        var selectableRanges = new List<SelectionWrapper<SkinTypeInterpretationRange>>();

        foreach( var range in model.Ranges )
        {
            selectableRanges.Add( new SelectionWrapper<SkinTypeInterpretationRange>( range ) );
        }

        foreach( var range in selectableRanges )
        {
            // When the model has no selected ranges, each wrapper keeps its initial IsSelected
            // value.
            if( SelectedRanges.Any() )
            {
                // A range counts as selected when the == operator matches it against a range in
                // the model's selection.
                range.IsSelected = SelectedRanges.Any( r => r == range.WrappedValue );
            }

            // The handler is attached after the initial marking, so pre-ticking does not write
            // back to the model.
            range.SelectedChanged += ( sender, args ) => OnSelectableRangeSelectedChanged();
        }

        SelectableRanges = selectableRanges;
    }

    private void OnSelectableRangeSelectedChanged()
    {
        var selectedRanges =
            from wrapper in SelectableRanges
            where wrapper.IsSelected
            select wrapper.WrappedValue;

        // The model's selection is replaced as a whole. If three ranges are shown and two are
        // ticked, it ends up with exactly those two.
        _model.SetSelectedRanges( selectedRanges );

        RaisePropertyChanged( () => SelectedRanges );
    }
}
