// Stand-in for MvvmCross (core): IMvxViewsContainer and MvxViewsContainer, finding the view of a view model.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Exceptions;
using MvvmCross.ViewModels;

namespace MvvmCross.Views
{
    public interface IMvxViewsContainer
    {
        void Add(Type viewModelType, Type viewType);
        /// <summary>The view class for a view model type; throws MvxException when there is none.</summary>
        Type GetViewType(Type viewModelType);
    }

    /// <summary>
    /// Views are the concrete IMvxView classes of the given assemblies, and, when a view model's
    /// view is not found there, of every loaded assembly. A view model's view is, in order: the
    /// one added with Add; a view whose base class or interface is generic over that view model
    /// (e.g. SomeWindow&lt;FooViewModel&gt;); the view named like the view model without "Model"
    /// (FooViewModel -> FooView).
    /// </summary>
    public class MvxViewsContainer : IMvxViewsContainer
    {
        private readonly Dictionary<Type, Type> _added = new Dictionary<Type, Type>();
        private readonly Dictionary<Type, Type> _byViewModelArgument = new Dictionary<Type, Type>();
        private readonly Dictionary<string, Type> _byName = new Dictionary<string, Type>();
        private readonly HashSet<Assembly> _scanned = new HashSet<Assembly>();
        private readonly object _lock = new object();

        public MvxViewsContainer(IEnumerable<Assembly> viewAssemblies = null)
        {
            foreach (var assembly in viewAssemblies ?? Enumerable.Empty<Assembly>())
                Scan(assembly);
        }

        public void Add(Type viewModelType, Type viewType)
        {
            lock (_lock) _added[viewModelType] = viewType;
        }

        public Type GetViewType(Type viewModelType)
        {
            if (viewModelType == null) throw new ArgumentNullException(nameof(viewModelType));
            lock (_lock)
            {
                if (TryFind(viewModelType, out var viewType)) return viewType;
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                    Scan(assembly);
                if (TryFind(viewModelType, out viewType)) return viewType;
            }
            throw new MvxException($"No view found for view model {viewModelType.FullName}");
        }

        private bool TryFind(Type viewModelType, out Type viewType)
        {
            if (_added.TryGetValue(viewModelType, out viewType)) return true;
            if (_byViewModelArgument.TryGetValue(viewModelType, out viewType)) return true;
            var name = viewModelType.Name;
            return name.EndsWith("ViewModel", StringComparison.Ordinal)
                   && _byName.TryGetValue(name.Substring(0, name.Length - "Model".Length), out viewType);
        }

        private void Scan(Assembly assembly)
        {
            lock (_lock)
            {
                if (assembly.IsDynamic || !_scanned.Add(assembly) || IsFrameworkAssembly(assembly)) return;

                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }

                foreach (var type in types.Where(IsViewClass))
                {
                    if (!_byName.ContainsKey(type.Name)) _byName[type.Name] = type;
                    foreach (var viewModelType in ViewModelArguments(type))
                        if (!_byViewModelArgument.ContainsKey(viewModelType))
                            _byViewModelArgument[viewModelType] = type;
                }
            }
        }

        private static bool IsViewClass(Type type)
            => type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters && typeof(IMvxView).IsAssignableFrom(type);

        /// <summary>Concrete view model types that a closed generic base class or interface of the view is made over.</summary>
        private static IEnumerable<Type> ViewModelArguments(Type viewType)
        {
            var generics = new List<Type>();
            for (var type = viewType.BaseType; type != null; type = type.BaseType)
                if (type.IsGenericType) generics.Add(type);
            generics.AddRange(viewType.GetInterfaces().Where(i => i.IsGenericType));
            return generics.SelectMany(g => g.GetGenericArguments())
                .Where(a => a.IsClass && !a.IsAbstract && typeof(IMvxViewModel).IsAssignableFrom(a))
                .Distinct();
        }

        private static bool IsFrameworkAssembly(Assembly assembly)
        {
            var name = assembly.GetName().Name;
            return name == "mscorlib" || name == "netstandard" || name == "WindowsBase"
                   || name.StartsWith("System", StringComparison.Ordinal)
                   || name.StartsWith("Microsoft.", StringComparison.Ordinal)
                   || name.StartsWith("Presentation", StringComparison.Ordinal)
                   || name.StartsWith("Mono.", StringComparison.Ordinal);
        }
    }
}
