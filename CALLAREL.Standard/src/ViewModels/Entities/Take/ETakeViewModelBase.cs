/*
 * Base view model over a take entity, exposing its creation time and remark and raising change
 * notification when the remark is set here.
 */
using JALDATIX.Standard.Classes;
using CALLAREL.DataModel.Entities;
using System;

namespace CALLAREL.Standard.ViewModels.Entities.Take
{
    public abstract class ETakeViewModelBase : Notifier
    {
        #region Definition

        private ETakeBase _myETake;
        public ETakeBase ETake
        {
            get { return _myETake; }
            internal set { _myETake = value; }
        }

        public DateTime CreationTime => ETake.CreationTime;

        public string Remark
        {
            get { return ETake.Remark; }
            set
            {
                // Writes straight to the entity; setting ETake.Remark directly raises no
                // notification.
                ETake.Remark = value;
                RaisePropertyChanged(nameof(Remark));
            }
        }

        #endregion

        protected ETakeViewModelBase(ETakeBase eTake)
        {
            ETake = eTake;
        }
    }
}
