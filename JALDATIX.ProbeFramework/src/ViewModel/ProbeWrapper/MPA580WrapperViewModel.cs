using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using System;

namespace JALDATIX.ProbeFramework.ViewModel.ProbeWrapper;

/// <summary>
/// Binds the Cutometer wrapper. It is an advanced probe (start, ticks, end), so it has no simple-probe
/// commands; the wrapper's typed measurement event is relayed as is.
/// </summary>
public class MPA580WrapperViewModel : ProbeWrapperViewModelBase<MPA580Wrapper>
{
	public event EventHandler<MPA580MeasurementEventArgs> MeasurementEvent;

	public MPA580WrapperViewModel(MPA580Wrapper wrapper) : base(wrapper)
	{
	}

	protected override void SubscribeProbeWrapperEvents() => ProbeWrapper.MeasurementEvent += ProbeWrapper_MeasurementEvent;

	protected override void UnsubscribeProbeWrapperEvents() => ProbeWrapper.MeasurementEvent -= ProbeWrapper_MeasurementEvent;

	private void ProbeWrapper_MeasurementEvent(object sender, MPA580MeasurementEventArgs e) => MeasurementEvent?.Invoke(this, e);
}
