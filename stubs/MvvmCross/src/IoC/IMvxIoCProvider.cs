// Stand-in for MvvmCross (core): IMvxIoCProvider, the IoC container's interface.
using System;

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        /// <summary>Returns the registered service; throws MvxIoCResolveException naming the type when there is none.</summary>
        T Resolve<T>() where T : class;

        bool TryResolve<T>(out T resolved) where T : class;

        /// <summary>Registers an existing instance, returned by every Resolve.</summary>
        void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class;
        /// <summary>Registers a factory that runs once, at the first Resolve.</summary>
        void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class;

        /// <summary>Every Resolve constructs a new TType with constructor injection.</summary>
        void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom;

        /// <summary>TType is constructed (with constructor injection) at the first Resolve, then kept.</summary>
        void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface;

        /// <summary>Constructs a concrete type, registered or not, filling its constructor from the container.</summary>
        T IoCConstruct<T>() where T : class;
        object IoCConstruct(Type type);
    }
}
