// Stand-in for MvvmCross (core): the static Mvx entry point to the IoC container.
using MvvmCross.Base;
using MvvmCross.IoC;

namespace MvvmCross
{
    /// <summary>Static access to the application's IoC container (null until one is created).</summary>
    public static class Mvx
    {
        public static IMvxIoCProvider IoCProvider => MvxSingleton<IMvxIoCProvider>.Instance;
    }
}
