using MvvmCross;
using CALLAREL.DataModel.Entities;

namespace CALLAREL.Standard.ViewModels.Entities.Take
{
    /// <summary>
    /// Typed layer over the non-generic base that pins the e-take to a type derived from ETakeBase.
    /// </summary>
    public abstract class ETakeViewModelBase<TETake>
        : ETakeViewModelBase
        where TETake : ETakeBase
    {
        /// <summary>
        /// Contructor is protected due to abstract class.
        /// </summary>
        /// <param name="eTake">The e-take.</param>
        public new TETake ETake => (TETake)base.ETake;

        protected ETakeViewModelBase(TETake eTake)
            : base(eTake)
        { }
    }
}
