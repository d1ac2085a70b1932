// Stand-in for MvvmCross (core): IMvxApplication and MvxApplication, the platform-independent app object.
using System.Threading.Tasks;

namespace MvvmCross.ViewModels
{
    public interface IMvxApplication
    {
        /// <summary>Called once by the setup, after the services are registered: register the app start here.</summary>
        void Initialize();

        /// <summary>Awaited by the app start before it navigates to the first view model.</summary>
        Task Startup();
    }

    public class MvxApplication : IMvxApplication
    {
        public virtual void Initialize() { }

        public virtual Task Startup() => Task.CompletedTask;

        /// <summary>Registers TMvxAppStart as IMvxAppStart; it is constructed (with injection) when first resolved.</summary>
        protected void RegisterCustomAppStart<TMvxAppStart>() where TMvxAppStart : class, IMvxAppStart
            => Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxAppStart, TMvxAppStart>();
    }
}
