using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using System;

namespace JALDATIX.ProbeFramework.ViewModel.ProbeWrapper;

/// <summary>
/// Binds the Meibometer wrapper. It is an advanced probe (start, ticks, end), so it has no simple-probe
/// commands; the wrapper's typed measurement event is relayed as is.
/// </summary>
public class MB560WrapperViewModel : ProbeWrapperViewModelBase<MB560Wrapper>
{
	public event EventHandler<MB560MeasurementEventArgs> MeasurementEvent;

	public MB560WrapperViewModel(MB560Wrapper wrapper) : base(wrapper)
	{
	}

	protected override void SubscribeProbeWrapperEvents() => ProbeWrapper.MeasurementEvent += ProbeWrapper_MeasurementEvent;

	protected override void UnsubscribeProbeWrapperEvents() => ProbeWrapper.MeasurementEvent -= ProbeWrapper_MeasurementEvent;

	private void ProbeWrapper_MeasurementEvent(object sender, MB560MeasurementEventArgs e) => MeasurementEvent?.Invoke(this, e);
}
