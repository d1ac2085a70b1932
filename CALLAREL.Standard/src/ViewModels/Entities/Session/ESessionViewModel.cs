/*
 * Wraps a session entity for binding. Every property except IsFinalized reads from the wrapped
 * ESession, and when set it writes back and raises a change for that property alone. IsFinalized
 * lives only in this view model, so it starts false on every new view model, even one built for an
 * entity that was finalized before. The default constructor creates a new ESession, and the other
 * constructor wraps an existing one.
 */
using JALDATIX.Standard.Classes;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using System;
using System.Collections.Generic;

namespace CALLAREL.Standard.ViewModels.Entities.Session
{
    public class ESessionViewModel : Notifier
    {
        #region db context model

        public ESession ESession { get; internal set; }

        #endregion

        #region session

        /// <summary>
        /// viz. <see cref="CALLAREL.DataModel.Entities.ETakeNotifyBase.CreationTime"/>
        /// </summary>
        public DateTime CreationTime { get => ESession.CreationTime; set { ESession.CreationTime = value; RaisePropertyChanged(nameof(CreationTime)); } }

        #endregion

        #region customer

        /// <summary>
        /// viz. <see cref="CALLAREL.DataModel.Entities.ESession.Customer"/>
        /// </summary>
        public ESubject Customer { get => ESession.Customer; set { ESession.Customer = value; RaisePropertyChanged(nameof(Customer)); } }

        #endregion

        #region skin concerns

        /// <summary>
        /// viz. <see cref="CALLAREL.DataModel.Entities.ESession.SkinConcerns"/>
        /// </summary>
        public List<SkinConcern> SkinConcerns { get => ESession.SkinConcerns; set { ESession.SkinConcerns = value; RaisePropertyChanged(nameof(SkinConcerns)); } }

        #endregion

        #region operator

        /// <summary>
        /// viz. <see cref="CALLAREL.DataModel.Entities.ESession.OperatorName"/>
        /// </summary>
        public string OperatorName { get => ESession.OperatorName; set { ESession.OperatorName = value; RaisePropertyChanged(nameof(OperatorName)); } }

        #endregion

        #region remark

        /// <summary>
        /// viz. <see cref="CALLAREL.DataModel.Entities.ESession.Remark"/>
        /// </summary>
        public string? Remark { get => ESession.Remark; set { ESession.Remark = value; RaisePropertyChanged(nameof(Remark)); } }

        #endregion

        #region analyzation type

        /// <summary>
        /// viz. <see cref="ESession.AnalysisType"/>
        /// </summary>
        public AnalysisType? AnalysisType { get => ESession.AnalysisType; set { ESession.AnalysisType = value; RaisePropertyChanged(nameof(AnalysisType)); } }

        #endregion

        #region finalized

        /// <summary>
        /// Never written to ESession; this field is its only store.
        /// </summary>
        bool runtime_isFinalized;
        /// <summary>
        /// Get/Set whether it is finalized.
        /// </summary>
        public bool IsFinalized { get => runtime_isFinalized; set => SetProperty(ref runtime_isFinalized, value, nameof(IsFinalized)); }

        #endregion

        /// <summary>
        /// Creates a fresh ESession so the pass-through properties have an entity to read and
        /// write.
        /// </summary>
        public ESessionViewModel()
        {
            ESession = new();
        }

        /// <summary>
        /// Wraps the given entity, so edits through this view model are made on that ESession,
        /// while IsFinalized still starts false.
        /// </summary>
        public ESessionViewModel(ESession eSession)
        {
            ESession = eSession;
        }
    }
}
