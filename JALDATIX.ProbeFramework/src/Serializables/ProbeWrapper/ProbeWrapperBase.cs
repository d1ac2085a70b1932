/*
 * Wraps an MPA device probe so it can be serialized and observed. The constructor stores the
 * parent MPA and then assigns the probe. Assigning the probe copies its serial number and firmware
 * strings and subscribes to the MPA broadcast, after which the derived Initialize hook runs.
 * Broadcast probe errors are filtered by serial number, mapped to a ProbeErrorCode and raised
 * again as ErrorEvent. Configuration change events are moved across whenever CurrentConfiguration
 * is replaced. Measurements are built through ProbeMeasurementFactory according to
 * CurrentMeasurementMode, and the Try variants turn exceptions into false.
 */
namespace JALDATIX.ProbeFramework.Serializables.ProbeWrapper
{
    using System;

    using JALDATIX.ProbeFramework.Definitions.Enums;
    using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
    using JALDATIX.ProbeFramework.Interfaces;
    using JALDATIX.ProbeFramework.Interfaces.EventArgs;
    using JALDATIX.ProbeFramework.Serializables.ProbeMeasurements;

    using CutometerAnalysis;

    using JALDATIX;

    /// <summary>
    /// Base classe for wrapping the MPA-SDK Probes.
    /// </summary>
    [Serializable]
    public abstract partial class ProbeWrapperBase : IProbeWrapper<ProbeErrorEventArgsBase>
    {
        #region Fields

        /// <summary>
        /// Passed unchanged to ProbeMeasurementFactory by every Create method.
        /// </summary>
        protected ProbeType _probeType;

        /// <summary>
        /// The MPA, the probe and the two events are excluded from serialization, so a deserialized
        /// wrapper has no parent MPA or probe. The configuration, the measuring flag and
        /// auto-property values such as SerialNumber are kept.
        /// </summary>
        [NonSerialized] private MPA _ParentMPA;
        [NonSerialized] private Probe _WrappedProbe;
        private IProbeConfiguration _CurrentConfiguration;
        private bool _IsMeasuring;

        #endregion Fields

        #region Events

        /// <inheritdoc cref="IProbe.ErrorEvent" />
        [field: NonSerialized]
        public virtual event EventHandler<ProbeErrorEventArgsBase> ErrorEvent;

        /// <summary>
        /// Triggered when the <see cref="IsMeasuring"/> flag was changed.
        /// </summary>
        [field: NonSerialized]
        public virtual event EventHandler IsMeasuringChanged;

        #endregion Events

        #region Properties

        public MPA ParentMPA
        {
            get => _ParentMPA;
            private set => _ParentMPA = value;
        }

        public Probe WrappedProbe
        {
            get => _WrappedProbe;
            // Broadcast handlers are detached before the swap and attached again through
            // HandleProbeChanged, so replacing the probe does not add handlers twice.
            private set
            {
                UnsubscribeProbeEventsGeneric();
                _WrappedProbe = value;
                HandleProbeChanged();
            }
        }

        /// <inheritdoc cref="IProbeWrapper.CurrentConfiguration" />
        public virtual IProbeConfiguration CurrentConfiguration
        {
            get => _CurrentConfiguration;
            // Moves the ProbeConfigurationChangedEvent handler from the old configuration to the
            // new one, skipping whichever side is null.
            internal set
            {
                UnsubscribeConfigurationEvents();
                _CurrentConfiguration = value;
                SubscribeConfigurationEvents();
            }
        }

        /// <inheritdoc cref="IProbe.IsMeasuring" />
        public virtual bool IsMeasuring
        {
            get => _IsMeasuring;
            internal set
            {
                // Raises IsMeasuringChanged only when the value differs, so setting true twice
                // notifies once.
                if (value != _IsMeasuring)
                {
                    _IsMeasuring = value;
                    OnIsMeasuringChanged();
                }
            }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// ParentMPA must be set before WrappedProbe because the probe setter reaches MpaBroadcast,
        /// which reads ParentMPA.Broadcast. UpdateSerializableProperties, SubscribeProbeEvents and
        /// Initialize are virtual calls made here, so their overrides run before the derived
        /// constructor body.
        /// </summary>
        public ProbeWrapperBase(Probe probe, ProbeType type, MPA mpa)
        {
            _probeType = type;
            ParentMPA = mpa;
            WrappedProbe = probe;
            InitializeGeneric();
        }

        #endregion Constructor

        #region Private Methods

        private void InitializeGeneric()
        {
            Initialize();
        }

        /// <inheritdoc cref="SubscribeConfigurationEvents" />
        public void SubscribeConfigurationEvents()
        {
            // Removing the handler first keeps at most one attached when this is called
            // repeatedly.
            UnsubscribeConfigurationEvents();

            if (CurrentConfiguration != null)
            {
                CurrentConfiguration.ProbeConfigurationChangedEvent += CurrentConfiguration_ProbeConfigurationChangedEvent;
            }
        }

        /// <inheritdoc cref="UnsubscribeConfigurationEvents" />
        public void UnsubscribeConfigurationEvents()
        {
            if (CurrentConfiguration != null)
            {
                CurrentConfiguration.ProbeConfigurationChangedEvent -= CurrentConfiguration_ProbeConfigurationChangedEvent;
            }
        }

        /// <inheritdoc cref="CurrentConfiguration_ProbeConfigurationChangedEvent(object, IMeasurementConfigurationChangedEventArgs)" />
        protected virtual void CurrentConfiguration_ProbeConfigurationChangedEvent(object sender, IMeasurementConfigurationChangedEventArgs e)
        {
        }

        /// <summary>
        /// Every wrapper receives each probe error on the shared broadcast. Only errors whose probe
        /// serial number matches this wrapper's SerialNumber are handled.
        /// </summary>
        protected virtual void Broadcast_ProbeError(object sender, ProbeErrorEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            var probeErrorEventArgs = e;
            if (probeErrorEventArgs.Probe != null && probeErrorEventArgs.Probe.SerialNumber == SerialNumber)
            {
                // Codes 0 to 8 map to generic errors, for example 5 becomes
                // Generic_DaConverterLow. Any other code, such as 42, is left to the derived
                // GetProbeErrorCode.
                ProbeErrorCode? errorCode = probeErrorEventArgs.Error.ErrorCode switch
                {
                    0 => ProbeErrorCode.Generic_NoProbeDetected,
                    1 => ProbeErrorCode.Generic_Communication,
                    2 => ProbeErrorCode.Generic_I2cError,
                    3 => ProbeErrorCode.Generic_EepromChecksum,
                    4 => ProbeErrorCode.Generic_EepromI2cChecksum,
                    5 => ProbeErrorCode.Generic_DaConverterLow,
                    6 => ProbeErrorCode.Generic_DaConverterHigh,
                    7 => ProbeErrorCode.Generic_DivisionByZero,
                    8 => ProbeErrorCode.Generic_ArithmeticOverflow,
                    _ => (ProbeErrorCode?)null
                };
                errorCode ??= GetProbeErrorCode(probeErrorEventArgs);

                // If neither step yields a code, GetValueOrDefault passes the enum's zero value.
                // The raw numeric code and the message are passed along either way.
                OnProbeError(new ProbeErrorEventArgsBase(errorCode.GetValueOrDefault(), probeErrorEventArgs.Error.ErrorCode, probeErrorEventArgs.Error.ErrorMessage));
            }
        }

        /// <summary>
        /// Attaches the shared error handler plus the derived probe-specific handlers, but only
        /// when the MPA has a broadcast.
        /// </summary>
        private void SubscribeProbeEventsGeneric()
        {
            UnsubscribeProbeEventsGeneric();

            if (MpaBroadcast != null)
            {
                MpaBroadcast.ProbeError += Broadcast_ProbeError;
                SubscribeProbeEvents();
            }
        }

        private void UnsubscribeProbeEventsGeneric()
        {
            if (MpaBroadcast != null)
            {
                MpaBroadcast.ProbeError -= Broadcast_ProbeError;
                UnsubscribeProbeEvents();
            }
        }

        /// <summary>
        /// Requires ParentMPA to be set; reading this with a null ParentMPA throws.
        /// </summary>
        protected Broadcast MpaBroadcast => ParentMPA.Broadcast;

        #endregion Private Methods

        #region Derived

        /// <summary>
        /// Code and display name are looked up from the concrete ProbeModel. FullName joins them
        /// with a space, name first.
        /// </summary>
        public virtual string CodeName => ProbeNames.GetProbeCode(ProbeModel);
        public virtual string Name => ProbeNames.GetProbeName(ProbeModel);
        public virtual string FullName => $"{Name} {CodeName}";
        public virtual string VariantName { get; }
        /// <summary>
        /// Set only from the wrapped probe in HandleProbeChanged. SerialNumber is also the key used
        /// to filter broadcast errors.
        /// </summary>
        public virtual string SerialNumber { get; private set; }
        public virtual string FirmwareVersion { get; private set; }
        public virtual string FirmwareSubVersion { get; private set; }
        public virtual string FirmwareFullVersion { get; private set; }
        public virtual string CustomName { get; set; }
        public virtual DateTime? LastCheckCalDate { get; set; }
        public virtual DateTime? LastServicingDate { get; set; }
        public virtual bool IsLastCheckCalSuccessful { get; set; }
        public virtual bool IsFirstCheckCalPerformed { get; set; }
        public abstract ProbeModel ProbeModel { get; }
        public abstract ProbeMeasurementMode CurrentMeasurementMode { get; set; }

        public abstract void SubscribeProbeEvents();

        public abstract void UnsubscribeProbeEvents();

        protected abstract void Initialize();

        protected abstract void UpdateSerializableProperties();

        public abstract void StartMeasurement();

        public abstract void StopMeasurement();

        /// <summary>
        /// Runs on every probe assignment. It copies the identity strings first, so
        /// UpdateSerializableProperties and the error filter see the new serial number, then reads
        /// the servicing date and subscribes again.
        /// </summary>
        private void HandleProbeChanged()
        {
            SerialNumber = WrappedProbe.SerialNumber;
            FirmwareVersion = WrappedProbe.Version;
            FirmwareSubVersion = WrappedProbe.Subversion;
            FirmwareFullVersion = WrappedProbe.FullVersion;

            UpdateSerializableProperties();
            LastServicingDate = ReadServicingDate();
            SubscribeProbeEventsGeneric();
        }

        /// <summary>
        /// The base returns null, so LastServicingDate is cleared on each probe change unless a
        /// derived class reads a date.
        /// </summary>
        public virtual DateTime? ReadServicingDate()
        {
            return null;
        }

        protected virtual void OnProbeError(ProbeErrorEventArgsBase args)
        {
            ErrorEvent?.Invoke(this, args);
        }

        protected virtual void OnIsMeasuringChanged()
        {
            // Sends null as the event args.
            IsMeasuringChanged?.Invoke(this, null);
        }

        protected abstract ProbeErrorCode? GetProbeErrorCode(ProbeErrorEventArgs e);

        /// <summary>
        /// Chooses single or continuous by CurrentMeasurementMode, and any other mode yields null.
        /// The overload without a configuration uses CurrentConfiguration.
        /// </summary>
        public IProbeMeasurement CreateMeasurement() => CurrentMeasurementMode switch
        {
            ProbeMeasurementMode.Single => CreateSingleMeasurement(),
            ProbeMeasurementMode.Continuous => CreateContinuousMeasurement(),
            _ => null
        };

        public IProbeMeasurement CreateMeasurement(IProbeConfiguration configuration) => CurrentMeasurementMode switch
        {
            ProbeMeasurementMode.Single => CreateSingleMeasurement(configuration),
            ProbeMeasurementMode.Continuous => CreateContinuousMeasurement(configuration),
            _ => null
        };

        public SingleProbeMeasurementBase CreateSingleMeasurement() => ProbeMeasurementFactory.CreateSingleMeasurement(ProbeModel, this, _probeType, CurrentConfiguration);

        public SingleProbeMeasurementBase CreateSingleMeasurement(IProbeConfiguration configuration) => ProbeMeasurementFactory.CreateSingleMeasurement(ProbeModel, this, _probeType, configuration);

        public ContinuousProbeMeasurementBase CreateContinuousMeasurement() => ProbeMeasurementFactory.CreateContinuousMeasurement(ProbeModel, this, _probeType, CurrentConfiguration);

        public ContinuousProbeMeasurementBase CreateContinuousMeasurement(IProbeConfiguration configuration) => ProbeMeasurementFactory.CreateContinuousMeasurement(ProbeModel, this, _probeType, configuration);

        /// <summary>
        /// Returns false both when creation throws, discarding the exception, and when the factory
        /// returns null.
        /// </summary>
        public bool TryCreateSingleMeasurement(out SingleProbeMeasurementBase measurement)
        {
            try
            {
                measurement = CreateSingleMeasurement();
                return measurement != null;
            }
            catch
            {
                measurement = null;
                return false;
            }
        }

        public bool TryCreateSingleMeasurement(IProbeConfiguration configuration, out SingleProbeMeasurementBase measurement)
        {
            try
            {
                measurement = CreateSingleMeasurement(configuration);
                return measurement != null;
            }
            catch
            {
                measurement = null;
                return false;
            }
        }

        /// <summary>
        /// Same contract as TryCreateSingleMeasurement, applied to continuous measurements.
        /// </summary>
        public bool TryCreateContinuousMeasurement(out ContinuousProbeMeasurementBase measurement)
        {
            try
            {
                measurement = CreateContinuousMeasurement();
                return measurement != null;
            }
            catch
            {
                measurement = null;
                return false;
            }
        }

        public bool TryCreateContinuousMeasurement(IProbeConfiguration configuration, out ContinuousProbeMeasurementBase measurement)
        {
            try
            {
                measurement = CreateContinuousMeasurement(configuration);
                return measurement != null;
            }
            catch
            {
                measurement = null;
                return false;
            }
        }

        #endregion Derived
    }
}
