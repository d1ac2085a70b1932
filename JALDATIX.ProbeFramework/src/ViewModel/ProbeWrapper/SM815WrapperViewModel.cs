using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using System;

namespace JALDATIX.ProbeFramework.ViewModel.ProbeWrapper;

/// <summary>
/// Binds the Sebumeter wrapper. It is an advanced probe (start, ticks, end), so it has no simple-probe
/// commands; the wrapper's typed measurement event is relayed as is.
/// </summary>
public class SM815WrapperViewModel : ProbeWrapperViewModelBase<SM815Wrapper>
{
	public event EventHandler<SM815MeasurementEventArgs> MeasurementEvent;

	public SM815WrapperViewModel(SM815Wrapper wrapper) : base(wrapper)
	{
	}

	protected override void SubscribeProbeWrapperEvents() => ProbeWrapper.MeasurementEvent += ProbeWrapper_MeasurementEvent;

	protected override void UnsubscribeProbeWrapperEvents() => ProbeWrapper.MeasurementEvent -= ProbeWrapper_MeasurementEvent;

	private void ProbeWrapper_MeasurementEvent(object sender, SM815MeasurementEventArgs e) => MeasurementEvent?.Invoke(this, e);
}
