// Stand-in for MvvmCross (core): MvxViewModel and MvxViewModel<TParameter>.
using System.Threading.Tasks;

namespace MvvmCross.ViewModels
{
    /// <summary>Base view model: property change notification and empty lifecycle hooks to override.</summary>
    public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
    {
        public virtual void Prepare() { }

        public virtual Task Initialize() => Task.CompletedTask;

        public virtual void ViewCreated() { }
        public virtual void ViewAppearing() { }
        public virtual void ViewAppeared() { }
        public virtual void ViewDisappearing() { }
        public virtual void ViewDisappeared() { }
        public virtual void ViewDestroy(bool viewFinishing = true) { }
    }

    /// <summary>A view model that receives a parameter when navigated to.</summary>
    public abstract class MvxViewModel<TParameter> : MvxViewModel, IMvxViewModel<TParameter>
    {
        public abstract void Prepare(TParameter parameter);
    }
}
