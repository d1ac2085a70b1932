// Stand-in for MvvmCross (core): MvxSingleton, the one-instance-per-interface base class.
using System;
using System.Collections.Generic;

namespace MvvmCross.Base
{
    /// <summary>Keeps track of every singleton so that they can all be cleared (e.g. between tests).</summary>
    public abstract class MvxSingleton : IDisposable
    {
        private static readonly List<MvxSingleton> All = new List<MvxSingleton>();

        protected MvxSingleton()
        {
            lock (All) All.Add(this);
        }

        public static void ClearAllSingletons()
        {
            MvxSingleton[] singletons;
            lock (All) { singletons = All.ToArray(); All.Clear(); }
            foreach (var singleton in singletons) singleton.Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
        }
    }

    /// <summary>The first instance created becomes <see cref="Instance"/>; creating a second one throws.</summary>
    public abstract class MvxSingleton<TInterface> : MvxSingleton where TInterface : class
    {
        public static TInterface Instance { get; private set; }

        protected MvxSingleton()
        {
            if (Instance != null)
                throw new InvalidOperationException($"A singleton of {typeof(TInterface).FullName} already exists");
            Instance = this as TInterface
                ?? throw new InvalidOperationException($"{GetType().FullName} does not implement {typeof(TInterface).FullName}");
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && ReferenceEquals(Instance, this)) Instance = null;
            base.Dispose(isDisposing);
        }
    }
}
