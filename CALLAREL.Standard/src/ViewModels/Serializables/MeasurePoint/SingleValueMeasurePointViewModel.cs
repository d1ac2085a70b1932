namespace CALLAREL.Standard.ViewModels.Serializables.MeasurePoint;

using System.Collections.Generic;
using CALLAREL.DataModel.Serializables.MeasurePoint;

/// <summary>
/// Specialized base class for measure points that aggregate multiple values for the same locus.
/// </summary>
public class SingleValueMeasurePointViewModel : MeasurePointViewModelBase<ISingleValueMeasurePoint>, ISingleValueMeasurePointViewModel
{
    /// <summary>
    /// Value list built by this measure point.
    /// </summary>
    public List<double> Values => MeasurePoint.Values;

    /// <summary>
    /// Initialize a new <see cref="SingleValueMeasurePointViewModel"/> to wrap a <see cref="ISingleValueMeasurePoint"/> instance.
    /// </summary>
    /// <param name="measurePoint">Measure point to wrap.</param>
    public SingleValueMeasurePointViewModel( ISingleValueMeasurePoint measurePoint ) : base( measurePoint )
    {
    }

    /// <inheritdoc />
    public void AppendValue( double value )
    {
        MeasurePoint.AppendValue( value );
        // Values returns the model's own list, so its reference does not change; the notification
        // tells bindings to re-read its contents.
        RaisePropertyChanged( () => Values );
    }

    /// <inheritdoc />
    public void SetValue( double value )
    {
        MeasurePoint.SetValue( value );
        RaisePropertyChanged( () => Values );
    }

    /// <inheritdoc />
    protected override void ValuesCleared()
    {
        // Only the notification is needed here, since the values were already removed from the
        // wrapped model.
        RaisePropertyChanged( () => Values );
    }

    /// <inheritdoc />
    public override void DeleteLastValue()
    {
        MeasurePoint.DeleteLastValue();
        // Raised after the model call so bindings see the list without its last value.
        RaisePropertyChanged( () => Values );
    }
}
