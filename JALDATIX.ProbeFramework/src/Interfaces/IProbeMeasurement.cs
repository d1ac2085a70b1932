/*
 * Contract for one measurement run on a probe. It holds the configuration, the probe wrapper and
 * an indexed, read-only collection of takes, with a current take that the Select... methods move
 * through. Takes change only through FinishCurrentTake and the Remove... methods, and
 * ParametersChanged is declared for change notification.
 */
using System;
using System.Collections.ObjectModel;
using JALDATIX.Standard.Serializables;
using JALDATIX;

namespace JALDATIX.ProbeFramework.Interfaces
{
    public interface IProbeMeasurement : IMeasurementBase
    {
        #region Events

        event EventHandler ParametersChanged;

        #endregion Events

        #region Properties

        IProbeConfiguration MeasurementConfiguration { get; }

        bool HasConfiguration { get; }

        IProbeWrapper ProbeWrapper { get; }

        ReadOnlyCollection<IProbeTake> Takes { get; }

        IProbeTake CurrentTake { get; }

        AmbientCondition? AmbientCondition { get; }

        string ParameterString { get; }

        bool HasTakes { get; }

        #endregion Properties

        #region Methods

        void SelectFirstTake();

        void SelectLastTake();
        void SelectNextTake();

        void SelectPreviousTake();

        void FinishCurrentTake();

        void RemoveCurrentTake();

        void RemoveTake(int index);

        void RemoveAllTakes();

        #endregion Methods
    }
}
