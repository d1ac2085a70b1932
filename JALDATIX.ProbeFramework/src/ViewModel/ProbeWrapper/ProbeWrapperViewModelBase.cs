using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeCalibrationEventArgs;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Interfaces;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using JALDATIX.Standard.Classes;
using CutometerAnalysis;
using JALDATIX;
using System;

#pragma warning disable CS8618

namespace JALDATIX.ProbeFramework.ViewModel.ProbeWrapper;

/// <summary>
/// Abstract class that represents a viewmodel for a generic probe wrapper.
/// </summary>
public abstract class ProbeWrapperViewModelBase : Notifier, IProbeWrapperViewModel<ProbeWrapperBase, ProbeErrorEventArgsBase>, IProbeWrapperViewModel
{
    #region Private Variables

    /// <summary>
    /// Set once in the constructor. Every piece of probe state except connection and variant is
    /// read from or written to this wrapper.
    /// </summary>
    private readonly ProbeWrapperBase wrapper;
    private bool connected;
    private string variant;

    #endregion

    #region Events

    ///<inheritdoc cref="ErrorEvent"/>
    public virtual event EventHandler<ProbeErrorEventArgsBase>? ErrorEvent;

    #endregion

    #region Public Properties



    /// <summary>
    /// Gets the wrapped probe.
    /// </summary>
    IProbeWrapper IProbeWrapperViewModel.ProbeWrapper => ProbeWrapper;

    /// <inheritdoc cref="ProbeWrapperBase"/>
    public ProbeWrapperBase ProbeWrapper => wrapper;

    /// <summary>
    /// Selects the icon bytes returned by Icon.
    /// </summary>
    public ProbeModel ProbeModel => wrapper.ProbeModel;

    /// <summary>
    /// Returns the wrapped generic probe.
    /// </summary>
    public virtual Probe? Probe => wrapper.WrappedProbe;

    /// <summary>
    /// Returns the parent MPA.
    /// </summary>
    public virtual MPA? ParentMPA => wrapper.ParentMPA;

    /// <summary>
    /// Returns the Broadcast.
    /// </summary>
    public virtual Broadcast? MpaBroadcast => ParentMPA?.Broadcast;

    /// <summary>
    /// Returns the serial number.
    /// </summary>
    public virtual string? SerialNumber => wrapper.SerialNumber;

    /// <summary>
    /// Returns the last read firmware version.
    /// </summary>
    public virtual string? FirmwareVersion => wrapper.FirmwareVersion;

    /// <summary>
    /// Returns the last read firmware subversion.
    /// </summary>
    public virtual string? FirmwareSubVersion => wrapper.FirmwareSubVersion;

    /// <summary>
    /// Returns the last read firmware full version.
    /// </summary>
    public virtual string? FirmwareFullVersion => wrapper.FirmwareFullVersion;

    /// <inheritdoc cref="IProbeWrapper{TParentMPA, TProbe, TProbeConfiguration, TProbeSample, TProbeCalibrationSample, TProbeCalibration, TProbeBroadcast}.LastCheckCalDate"/>
    public DateTime? LastCheckCalDate
    {
        // Writes go to the wrapper, which holds the value. This view model only raises the change
        // notification afterwards, and the other calibration setters work the same way.
        get => wrapper.LastCheckCalDate;
        set
        {
            wrapper.LastCheckCalDate = value;
            RaisePropertyChanged(nameof(LastCheckCalDate));
        }
    }
    /// <inheritdoc cref="IProbeWrapper{TParentMPA, TProbe, TProbeConfiguration, TProbeSample, TProbeCalibrationSample, TProbeCalibration, TProbeBroadcast}.LastServicingDate"/>
    public DateTime? LastServicingDate => wrapper.LastServicingDate;

    /// <inheritdoc cref="IProbeWrapper{TParentMPA, TProbe, TProbeConfiguration, TProbeSample, TProbeCalibrationSample, TProbeCalibration, TProbeBroadcast}.IsLastCheckCalSuccessful"/>
    public bool IsLastCheckCalSuccessful
    {
        get => wrapper.IsLastCheckCalSuccessful;
        set
        {
            wrapper.IsLastCheckCalSuccessful = value;
            RaisePropertyChanged(nameof(IsLastCheckCalSuccessful));
        }
    }
    /// <inheritdoc cref="IProbeWrapper{TParentMPA, TProbe, TProbeConfiguration, TProbeSample, TProbeCalibrationSample, TProbeCalibration, TProbeBroadcast}.IsFirstCheckCalPerformed"/>
    public bool IsFirstCheckCalPerformed
    {
        get => wrapper.IsFirstCheckCalPerformed;
        set
        {
            wrapper.IsFirstCheckCalPerformed = value;
            RaisePropertyChanged(nameof(IsFirstCheckCalPerformed));
        }
    }

    /// <summary>
    /// Gets a value which indicates whether the probe is connected to the MPA probe or not.
    /// </summary>
    public bool IsConnected
    {
        // Kept in this view model, not in the wrapper, so it is only ever true when something
        // outside sets it.
        get { return connected; }
        set { SetProperty(ref connected, value); }
    }

    /// <summary>
    /// Reads and writes go to the wrapper, and the view is notified after the write.
    /// </summary>
    public ProbeMeasurementMode CurrentMeasurementMode
    {
        get => wrapper.CurrentMeasurementMode;
        set 
        {
            wrapper.CurrentMeasurementMode = value;
            RaisePropertyChanged(nameof(CurrentMeasurementMode));
        }
    }

    /// <summary>
    /// The bytes are looked up again on every read by ProbeModel. Nothing is cached here.
    /// </summary>
    public byte[] Icon => ProbeResourceLoader.GetFirmwareBytes(this.ProbeModel);

    /// <summary>
    /// Returns the probe code name.
    /// </summary>
    public virtual string? CodeName => wrapper.CodeName;

    /// <summary>
    /// Returns or sets the probe variant name.
    /// </summary>
    public virtual string? VariantName
    {
        // Held only by this view model. The wrapper never sees it, and setting it raises no
        // notification.
        get => variant;
        set => variant = value;
    }


    /// <summary>
    /// Returns the probe name.
    /// </summary>
    public virtual string? Name => wrapper.Name;

    /// <summary>
    /// Returns the probe full name.
    /// </summary>
    public virtual string? FullName => wrapper.FullName;

    public String? CustomName
    {
        get => wrapper.CustomName;
        set
        {
            wrapper.CustomName = value;
            RaisePropertyChanged(nameof(CustomName));
        }
    }

    /// <summary>
    /// Reads through to the wrapper's current configuration, so it follows any configuration change
    /// made on the wrapper.
    /// </summary>
    public virtual IProbeConfiguration DefaultMeasurementConfiguration => wrapper.CurrentConfiguration;

    public virtual bool IsMeasuring => wrapper.IsMeasuring;

    /// <summary>
    /// These defaults are meant to be overridden per probe type. The base class offers check
    /// calibration but no calibration and no status information.
    /// </summary>
    public virtual bool IsCheckCalAvailable => true;

    public virtual bool IsCalibrationAvailable => false;

    public virtual bool IsCalibrationCritical => false;

    public virtual bool IsStatusInformationVisible => false;
    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="ProbeWrapperViewModelBase"/> class and
    /// wraps the given probe.
    /// </summary>
    /// <param name="probeWrapper">Probe Wrapper to be wrapped.</param>
    public ProbeWrapperViewModelBase(ProbeWrapperBase probeWrapper)
    {
        wrapper = probeWrapper;
        // IsMeasuring has no backing field here, so this handler is what tells the view that it
        // changed.
        wrapper.IsMeasuringChanged += HandleIsMeasuringChanged;
        SubscribeErrorEvent();
    }
    #endregion

    #region Destructor
    /// <summary>
    /// Detaches from the wrapper's events when this object is finalized. No other code here
    /// unsubscribes.
    /// </summary>
    ~ProbeWrapperViewModelBase() => UnsubscribeErrorEvent();
    #endregion

    #region Private Methods
    private void SubscribeErrorEvent()
    {
        wrapper.ErrorEvent += HandleProbeError;

        // This runs from the base constructor, before any derived constructor body. Overrides must
        // not depend on fields that a derived constructor sets.
        SubscribeProbeWrapperEvents();
    }

    private void UnsubscribeErrorEvent()
    {
        wrapper.ErrorEvent -= HandleProbeError;

        UnsubscribeProbeWrapperEvents();
    }

    private void HandleProbeError(object? sender, IProbeErrorEventArgs e) => OnProbeError(e);

    #endregion

    #region Public Methods
    /// <summary>
    /// Hands on to the wrapped <see cref="ProbeWrapperBase.CreateMeasurement()"/>. The measurement
    /// is not handed back (see <see cref="IProbeWrapperViewModel.CreateMeasurement()"/>).
    /// </summary>
    public void CreateMeasurement() => wrapper.CreateMeasurement();

    /// <inheritdoc cref="CreateMeasurement()"/>
    public void CreateMeasurement(IProbeConfiguration configuration) => wrapper.CreateMeasurement(configuration);
    #endregion

    #region Protected Methods
    /// <summary>
    /// Overrides must detach exactly the handlers they attach, because both are paired through the
    /// subscribe and unsubscribe methods.
    /// </summary>
    protected abstract void SubscribeProbeWrapperEvents();

    protected abstract void UnsubscribeProbeWrapperEvents();

    /// <summary>
    /// Arguments that are not a ProbeErrorEventArgsBase reach subscribers as null.
    /// </summary>
    protected void OnProbeError(IProbeErrorEventArgs args) => ErrorEvent?.Invoke(this, args as ProbeErrorEventArgsBase);

    #endregion

    #region Event Handlers
    private void HandleIsMeasuringChanged(object? sender, EventArgs e) => RaisePropertyChanged(() => IsMeasuring);
    #endregion
}
