using CutometerAnalysis;
using JALDATIX.ProbeFramework.Interfaces;
using JALDATIX.ProbeFramework.Serializables.MultiProbeAdapter;
using JALDATIX.Standard.Classes;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JALDATIX.ProbeFramework.ViewModel.MultiProbeAdapter;

/// <summary>
/// View model of a <see cref="SimpleMPAWrapper"/>. Adapter state is read through to the wrapper;
/// the probe view models are rebuilt from the wrapper's probes after every detection.
/// </summary>
public class SimpleMPAWrapperViewModel : Notifier, IMPAWrapperViewModel
{
    private readonly SimpleMPAWrapper wrapper;

    public SimpleMPAWrapperViewModel(SimpleMPAWrapper mpaWrapper)
    {
        wrapper = mpaWrapper;
        ProbeWrapperViewModels = ProbeViewModelFactory.ToViewModels(wrapper.GetProbes());
    }

    public IMPAWrapper MpaWrapper => wrapper;

    public MPA WrappedMpa => wrapper.WrappedMpa;

    public Broadcast Broadcast => wrapper.Broadcast;

    /// <summary>
    /// Replaced (not changed in place) by each detection, which then notifies.
    /// </summary>
    public List<IProbeWrapperViewModel> ProbeWrapperViewModels { get; private set; }

    public bool IsConnected => wrapper.IsConnected;

    public string COMPort => wrapper.COMPort;

    public void Connect()
    {
        wrapper.Connect();
        RaisePropertyChanged(nameof(IsConnected));
    }

    public Task ConnectAsync() => Task.Run(Connect);

    public void Disconnect()
    {
        wrapper.Disconnect();
        RaisePropertyChanged(nameof(IsConnected));
    }

    /// <summary>
    /// Detects every probe (no probe list is passed on). The adapter may close when none is found.
    /// </summary>
    public void DetectProbes()
    {
        wrapper.DetectProbes();
        ProbeWrapperViewModels = ProbeViewModelFactory.ToViewModels(wrapper.GetProbes());
        RaisePropertyChanged(nameof(ProbeWrapperViewModels));
        RaisePropertyChanged(nameof(IsConnected));
    }

    public Task DetectProbesAsync() => Task.Run(DetectProbes);

    public bool StartPolling(uint sebumeterTicks) => wrapper.StartPolling(sebumeterTicks);

    public bool StopPolling() => wrapper.StopPolling();
}
