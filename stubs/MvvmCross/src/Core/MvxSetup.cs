// Stand-in for MvvmCross (core): MvxSetup, the start-up sequence a platform setup derives from.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using MvvmCross.Base;
using MvvmCross.Exceptions;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Core
{
    public enum MvxSetupState
    {
        Uninitialized,
        InitializingPrimary,
        InitializedPrimary,
        InitializingSecondary,
        Initialized,
    }

    /// <summary>
    /// InitializePrimary: the IoC container (Mvx.IoCProvider, which holds itself as
    /// IMvxIoCProvider), ILoggerFactory / ILoggerProvider / a default ILogger,
    /// IMvxMainThreadAsyncDispatcher, IMvxViewsContainer, IMvxNavigationService (constructed at
    /// first use), then InitializeFirstChance. InitializeSecondary: the app (IMvxApplication), the
    /// presenter (IMvxViewPresenter), app.Initialize() (where the app registers its
    /// IMvxAppStart). StartAppAsync then runs the registered app start.
    /// </summary>
    public abstract class MvxSetup
    {
        private static readonly object StaticLock = new object();
        private static Type _setupType;
        private static Assembly[] _setupAssemblies = new Assembly[0];
        private static MvxSetup _instance;
        private readonly object _initializeLock = new object();

        #region Registration of the setup type
        /// <summary>Names the setup class that Instance() creates; assemblies add places to look for views.</summary>
        public static void RegisterSetupType<TMvxSetup>(params Assembly[] assemblies) where TMvxSetup : MvxSetup, new()
        {
            lock (StaticLock)
            {
                _setupType = typeof(TMvxSetup);
                _setupAssemblies = assemblies ?? new Assembly[0];
                _instance = null;
            }
        }

        /// <summary>The one setup object, created from the registered type at the first call.</summary>
        public static MvxSetup Instance()
        {
            lock (StaticLock)
            {
                if (_instance != null) return _instance;
                if (_setupType == null)
                    throw new MvxException("No setup type registered: call RegisterSetupType<TSetup>() first");
                return _instance = (MvxSetup)Activator.CreateInstance(_setupType);
            }
        }

        public static TMvxSetup Instance<TMvxSetup>() where TMvxSetup : MvxSetup => (TMvxSetup)Instance();
        #endregion

        public MvxSetupState State { get; private set; }

        /// <summary>Runs whichever of the two phases has not run yet (once, whatever the thread).</summary>
        public void EnsureInitialized()
        {
            lock (_initializeLock)
            {
                if (State == MvxSetupState.Uninitialized) InitializePrimary();
                if (State == MvxSetupState.InitializedPrimary) InitializeSecondary();
            }
        }

        public virtual void InitializePrimary()
        {
            if (State != MvxSetupState.Uninitialized)
                throw new MvxException($"InitializePrimary called in state {State}");
            State = MvxSetupState.InitializingPrimary;

            var iocProvider = CreateIocProvider();
            iocProvider.RegisterSingleton<MvxSetup>(this);
            InitializeLoggingServices(iocProvider);
            iocProvider.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(CreateMainThreadDispatcher());
            iocProvider.RegisterSingleton<IMvxViewsContainer>(CreateViewsContainer());
            iocProvider.RegisterSingleton<IMvxNavigationService>(() => CreateNavigationService(iocProvider));
            InitializeFirstChance(iocProvider);

            State = MvxSetupState.InitializedPrimary;
        }

        public virtual void InitializeSecondary()
        {
            if (State != MvxSetupState.InitializedPrimary)
                throw new MvxException($"InitializeSecondary called in state {State}");
            State = MvxSetupState.InitializingSecondary;

            var iocProvider = Mvx.IoCProvider;
            var app = CreateApp(iocProvider) ?? throw new MvxException("CreateApp returned no application");
            iocProvider.RegisterSingleton<IMvxApplication>(app);
            var presenter = CreateViewPresenter() ?? throw new MvxException("CreateViewPresenter returned no presenter");
            iocProvider.RegisterSingleton<IMvxViewPresenter>(presenter);
            app.Initialize();

            State = MvxSetupState.Initialized;
        }

        /// <summary>Starts the IMvxAppStart registered by the app, if there is one and it has not started yet.</summary>
        public virtual Task StartAppAsync(object hint = null)
        {
            if (Mvx.IoCProvider != null && Mvx.IoCProvider.TryResolve(out IMvxAppStart appStart) && !appStart.IsStarted)
                return appStart.StartAsync(hint);
            return Task.CompletedTask;
        }

        #region Steps to override
        protected virtual IMvxIoCProvider CreateIocProvider() => MvxIoCProvider.Initialize();

        /// <summary>Used when CreateLogFactory returns null; null for none.</summary>
        protected virtual ILoggerProvider CreateLogProvider() => null;

        /// <summary>Null: loggers come from CreateLogProvider, or discard everything when there is no provider either.</summary>
        protected virtual ILoggerFactory CreateLogFactory() => null;

        protected virtual IMvxMainThreadAsyncDispatcher CreateMainThreadDispatcher() => new MvxMainThreadAsyncDispatcher();

        protected virtual IMvxViewsContainer CreateViewsContainer() => new MvxViewsContainer(GetViewAssemblies());

        protected virtual IMvxNavigationService CreateNavigationService(IMvxIoCProvider iocProvider)
            => iocProvider.IoCConstruct<MvxNavigationService>();

        /// <summary>The assemblies of the setup class and its base classes, plus those given to RegisterSetupType.</summary>
        public virtual IEnumerable<Assembly> GetViewAssemblies()
        {
            var assemblies = new List<Assembly>();
            for (var type = GetType(); type != null && type != typeof(object); type = type.BaseType)
                assemblies.Add(type.Assembly);
            lock (StaticLock) assemblies.AddRange(_setupAssemblies);
            return assemblies.Distinct();
        }

        protected abstract IMvxApplication CreateApp(IMvxIoCProvider iocProvider);

        /// <summary>The platform's presenter, registered as IMvxViewPresenter.</summary>
        protected abstract IMvxViewPresenter CreateViewPresenter();

        /// <summary>Register the application's services here: the container, logging and navigation are ready.</summary>
        protected virtual void InitializeFirstChance(IMvxIoCProvider iocProvider) { }
        #endregion

        private void InitializeLoggingServices(IMvxIoCProvider iocProvider)
        {
            var provider = CreateLogProvider();
            if (provider != null) iocProvider.RegisterSingleton<ILoggerProvider>(provider);

            var factory = CreateLogFactory()
                          ?? (provider != null ? new ProviderLoggerFactory(provider) : (ILoggerFactory)NullLoggerFactory.Instance);
            iocProvider.RegisterSingleton<ILoggerFactory>(factory);
            iocProvider.RegisterSingleton<ILogger>(factory.CreateLogger("Default"));
        }

        /// <summary>A logger factory over one provider.</summary>
        private sealed class ProviderLoggerFactory : ILoggerFactory
        {
            private readonly ILoggerProvider _provider;
            public ProviderLoggerFactory(ILoggerProvider provider) => _provider = provider;
            public ILogger CreateLogger(string categoryName) => _provider.CreateLogger(categoryName);
            public void AddProvider(ILoggerProvider provider) => throw new NotSupportedException("This factory writes to the setup's one provider");
            public void Dispose() => _provider.Dispose();
        }
    }

    public static class MvxSetupExtensions
    {
        /// <summary>Called by the platform application object (e.g. `this.RegisterSetupType&lt;Setup&gt;()`).</summary>
        public static void RegisterSetupType<TMvxSetup>(this object platformApplication, params Assembly[] assemblies)
            where TMvxSetup : MvxSetup, new()
        {
            var all = new List<Assembly> { platformApplication.GetType().Assembly };
            all.AddRange(assemblies ?? new Assembly[0]);
            MvxSetup.RegisterSetupType<TMvxSetup>(all.ToArray());
        }
    }
}
