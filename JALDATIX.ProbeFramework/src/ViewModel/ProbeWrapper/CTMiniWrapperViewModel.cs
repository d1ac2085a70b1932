using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using System;

namespace JALDATIX.ProbeFramework.ViewModel.ProbeWrapper;

/// <summary>
/// Binds the Cutometer Mini wrapper. Like the Cutometer it is an advanced probe (start, ticks, end),
/// so it has no simple-probe commands; the wrapper's typed measurement event is relayed as is.
/// </summary>
public class CTMiniWrapperViewModel : ProbeWrapperViewModelBase<CTMiniWrapper>
{
	public event EventHandler<CTMiniMeasurementEventArgs> MeasurementEvent;

	public CTMiniWrapperViewModel(CTMiniWrapper wrapper) : base(wrapper)
	{
	}

	protected override void SubscribeProbeWrapperEvents() => ProbeWrapper.MeasurementEvent += ProbeWrapper_MeasurementEvent;

	protected override void UnsubscribeProbeWrapperEvents() => ProbeWrapper.MeasurementEvent -= ProbeWrapper_MeasurementEvent;

	private void ProbeWrapper_MeasurementEvent(object sender, CTMiniMeasurementEventArgs e) => MeasurementEvent?.Invoke(this, e);
}
