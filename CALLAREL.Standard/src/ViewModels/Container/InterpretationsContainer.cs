/*
 * Holds the interpretation ranges and takes for one measure point, together with an optional
 * physical measure point and remark, as a notifying object. The constructor copies both sequences
 * into new lists, so the container owns its lists apart from the caller's. Two computed flags
 * summarize the ranges and are evaluated afresh on each read.
 */
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using CALLAREL.Standard.ViewModels.Entities.Take;
using CALLAREL.Standard.ViewModels.Serializables.MeasurementInterpretation;
using System.Collections.Generic;
using System.Linq;

namespace CALLAREL.Standard.ViewModels.Container
{
    public class InterpretationsContainer : JALDATIX.Standard.Classes.Notifier
    {
        #region PhysicalMeasurePoint Property
        PhysicalMeasurePoint _PhysicalMeasurePoint;
        public PhysicalMeasurePoint PhysicalMeasurePoint
        {
            get { return _PhysicalMeasurePoint; }
            internal set { SetProperty(ref _PhysicalMeasurePoint, value); }
        }
        #endregion

        #region Interpretations Property
        List<MeasurementInterpretationRangeViewModel> _Interpretations;
        public List<MeasurementInterpretationRangeViewModel> Interpretations
        {
            get { return _Interpretations; }
            set { SetProperty(ref _Interpretations, value); }
        }
        #endregion

        #region Takes Property
        List<ETakeViewModelBase> _Takes;
        public List<ETakeViewModelBase> Takes
        {
            get { return _Takes; }
            set { SetProperty(ref _Takes, value); }
        }
        #endregion

        #region MeasurePointRemark Property
        string _MeasurePointRemark;
        public string MeasurePointRemark
        {
            get { return _MeasurePointRemark; }
            internal set { SetProperty(ref _MeasurePointRemark, value); }
        }
        #endregion

        /// <summary>
        /// True when no range is strict. An empty list also gives true, since All over no items
        /// returns true. Reading it throws if Interpretations was set to null.
        /// </summary>
        public bool HasNoStrictInterpretations => Interpretations.All(a => !a.IsRangeStrict);

        /// <summary>
        /// Example: three ranges give true, two give false.
        /// </summary>
        public bool HasMoreThan2Interpretations => Interpretations.Count > 2;

        public InterpretationsContainer(
            IEnumerable<MeasurementInterpretationRangeViewModel> interpretations,
            IEnumerable<ETakeViewModelBase> takes,
            PhysicalMeasurePoint physicalMeasurePoint = default(PhysicalMeasurePoint),
            string measurePointRemark = null)
        {
            // Copying into new lists means later changes to the passed sequences do not reach this
            // container. A null argument makes the List constructor throw.
            Interpretations = new List<MeasurementInterpretationRangeViewModel>(interpretations);
            Takes = new List<ETakeViewModelBase>(takes);
            PhysicalMeasurePoint = physicalMeasurePoint;
            MeasurePointRemark = measurePointRemark;
        }
    }
}
