/*
 * Base view model for a skin-analysis take that can take readings from an optional probe wrapper
 * and an optional MeasurementTcpClient. ActivateMeasurement subscribes error and measurement
 * handlers according to the wrapper's concrete kind, and DeactivateMeasurement removes the same
 * handlers, so the two calls are meant to be paired. Subclasses implement the three measurement
 * handlers and can pass results on to ProbeMeasurement listeners through OnProbeMeasurement. The
 * start and stop commands drive the wrapper directly. Probe error codes are mapped to localized
 * messages and shown through the resolved notification service.
 */
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using JALDATIX.Standard.Services;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Serializables.MeasurePoint;
using CALLAREL.Localization;
using CALLAREL.Standard.Services;
using CALLAREL.Standard.ViewModels.Serializables.MeasurePoint;
using System;
using System.Windows.Input;

namespace CALLAREL.Standard.ViewModels.Entities.Take;

public abstract class ProbeSkinAnalysisETakeViewModelBase<TSkinAnalysisETake, TMeasurePointViewModel, TMeasurePoint>
    : SkinAnalysisETakeViewModelBase<TSkinAnalysisETake, TMeasurePointViewModel, TMeasurePoint>
    where TSkinAnalysisETake : SkinAnalysisETakeBase<TMeasurePoint>
    where TMeasurePointViewModel : class, IMeasurePointViewModel
    where TMeasurePoint : class, IMeasurePoint
{
    /// <summary>
    /// The points of the facial skin tour (T-zone and U-zone), measured in this order by every
    /// skin type take.
    /// </summary>
    protected static readonly PhysicalMeasurePoint[] FacialSkinTourMeasurePoints = { PhysicalMeasurePoint.Forehead, PhysicalMeasurePoint.Cheeks };

    /// <summary>
    /// Raised only from OnProbeMeasurement, so subclasses decide which readings reach listeners.
    /// </summary>
    public event EventHandler<ProbeMeasurementEventArgsBase> ProbeMeasurement;
    /// <summary>
    /// Null when not supplied; every use checks for null or type first, so a take can exist with no
    /// probe.
    /// </summary>
    public ProbeWrapperBase ProbeWrapper { get; private set; }
    public MeasurementTcpClient MDS3k { get; private set; }

    public ProbeSkinAnalysisETakeViewModelBase(
        TSkinAnalysisETake eTake,
        AgeGroup ageGroup,
        ProbeWrapperBase probeWrapper = null,
        MeasurementTcpClient mds3k = null)
        : base(eTake, ageGroup)
    {
        ProbeWrapper = probeWrapper;
        MDS3k = mds3k;
    }

    #region StartMeasurement

    protected abstract void SimpleProbeWrapper_MeasurementEvent(object sender, SimpleProbeMeasurementEventArgsBase e);
    protected abstract void AdvancedProbeWrapper_MeasurementEvent(object sender, AdvancedProbeMeasurementEventArgsBase e);
    protected abstract void MDS3k_MeasurementReceived(ProbeMeasurementEventArgsBase e);

    /// <summary>
    /// Each call adds handlers again, so activating twice without deactivating in between makes
    /// every event call its handler twice.
    /// </summary>
    protected override void ActivateMeasurement()
    {
        if (ProbeWrapper is not null)
        {
            ProbeWrapper.ErrorEvent += handleProbeError;
        }

        // The else-if picks one measurement handler; a wrapper that is neither simple nor advanced
        // gets only the error handler.
        if (ProbeWrapper is SimpleProbeWrapperBase simpleProbeWrapper)
        {
            simpleProbeWrapper.MeasurementEvent += SimpleProbeWrapper_MeasurementEvent;
        }
        else if (ProbeWrapper is AdvancedProbeWrapperBase advancedProbeWrapper)
        {
            advancedProbeWrapper.MeasurementEvent += AdvancedProbeWrapper_MeasurementEvent;
        }

        if (MDS3k is not null)
        {
            MDS3k.MeasurementReceived += MDS3k_MeasurementReceived;
        }

        // Runs after all subscriptions, so overrides can rely on events already being wired.
        HandleMeasurementActivated();
    }

    protected virtual void HandleMeasurementActivated() { }

    #endregion

    #region StopMeasurement

    /// <summary>
    /// Mirrors ActivateMeasurement step for step; removing a handler that was never added leaves a
    /// C# event unchanged, so calling this first is harmless.
    /// </summary>
    protected override void DeactivateMeasurement()
    {
        if (ProbeWrapper is not null)
        {
            ProbeWrapper.ErrorEvent -= handleProbeError;
        }

        if (ProbeWrapper is SimpleProbeWrapperBase simpleProbeWrapper)
        {
            simpleProbeWrapper.MeasurementEvent -= SimpleProbeWrapper_MeasurementEvent;
        }
        else if (ProbeWrapper is AdvancedProbeWrapperBase advancedProbeWrapper)
        {
            advancedProbeWrapper.MeasurementEvent -= AdvancedProbeWrapper_MeasurementEvent;
        }

        if (MDS3k is not null)
        {
            MDS3k.MeasurementReceived -= MDS3k_MeasurementReceived;
        }

        // Runs after all handlers are removed, so overrides see no further events from these
        // sources.
        HandleMeasurementDeactivated();
    }

    protected virtual void HandleMeasurementDeactivated() { }

    #endregion

    #region Event Handlers

    /// <summary>
    /// For example, MPA580_TooMuchAmbientLight yields the ambient-light text, then
    /// StringEntry101(), then the please-try-again text; CTMini_TooMuchAmbientLight yields the same
    /// message.
    /// </summary>
    private void handleProbeError(object sender, ProbeErrorEventArgsBase e)
    {
        var message = e.ErrorCode switch
        {
            ProbeErrorCode.SM815_Timeout => StatusMessages.Text_ProbeErrorTape,
            ProbeErrorCode.MPA580_TooMuchAmbientLight => StatusMessages.Text_ProbeErrorAmbientLight + StringResources.StringEntry101() + StatusMessages.Text_PleaseTryAgain,
            ProbeErrorCode.CTMini_TooMuchAmbientLight => StatusMessages.Text_ProbeErrorAmbientLight + StringResources.StringEntry101() + StatusMessages.Text_PleaseTryAgain,
            ProbeErrorCode.CM825_PressedTooQuickly => StatusMessages.Text_ProbeErrorHandling + StringResources.StringEntry101() + StatusMessages.Text_PleaseTryAgain,
            _ => null,
        };

        // Error codes outside the switch map to null, and no notification is shown for them.
        if (!String.IsNullOrWhiteSpace(message))
        {
            // Resolved from the MvvmCross container on each error rather than held in a field.
            var notificationService = Mvx.IoCProvider.Resolve<INotificationService>();
            notificationService.ShowNotification(NotificationSeverity.Error, message, 5);
        }
    }

    #endregion

    public ICommand StartMeasurementCommand => new MvxCommand(StartMeasurement);
    /// <summary>
    /// Does nothing when there is no wrapper or it is of neither kind; the TCP client is not
    /// started here.
    /// </summary>
    public void StartMeasurement()
    {
        if (ProbeWrapper is SimpleProbeWrapperBase simpleProbeWrapper)
        {
            simpleProbeWrapper.StartMeasurement();
        }
        else if (ProbeWrapper is AdvancedProbeWrapperBase advancedProbeWrapper)
        {
            advancedProbeWrapper.StartMeasurement();
        }
    }

    public ICommand StopMeasurementCommand => new MvxCommand(StopMeasurement);
    /// <summary>
    /// Same dispatch as StartMeasurement and likewise leaves the TCP client untouched.
    /// </summary>
    public void StopMeasurement()
    {
        if (ProbeWrapper is SimpleProbeWrapperBase simpleProbeWrapper)
        {
            simpleProbeWrapper.StopMeasurement();
        }
        else if (ProbeWrapper is AdvancedProbeWrapperBase advancedProbeWrapper)
        {
            advancedProbeWrapper.StopMeasurement();
        }
    }

    protected void OnProbeMeasurement(ProbeMeasurementEventArgsBase args)
    {
        // The null-conditional call makes this a no-op when nothing is subscribed.
        ProbeMeasurement?.Invoke(this, args);
    }
}
