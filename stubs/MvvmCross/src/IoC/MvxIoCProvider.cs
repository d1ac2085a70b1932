// Stand-in for MvvmCross (core): MvxIoCProvider, the IoC container with constructor injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Microsoft.Extensions.Logging;
using MvvmCross.Base;
using MvvmCross.Exceptions;

namespace MvvmCross.IoC
{
    /// <summary>
    /// Registrations are singletons (an instance or a factory run once) or types constructed per
    /// Resolve. Constructors get their parameters from the container; an ILogger&lt;T&gt; that is
    /// not registered is created from the registered ILoggerFactory.
    /// </summary>
    public class MvxIoCProvider : MvxSingleton<IMvxIoCProvider>, IMvxIoCProvider
    {
        private sealed class Registration
        {
            public Func<object> Factory;   // constructs a value
            public bool IsSingleton;
            public bool Created;
            public object Instance;
        }

        private readonly Dictionary<Type, Registration> _registrations = new Dictionary<Type, Registration>();

        [ThreadStatic] private static HashSet<Type> _typesUnderConstruction;

        /// <summary>Returns the existing container, or creates it (it becomes Mvx.IoCProvider).</summary>
        public static IMvxIoCProvider Initialize() => Instance ?? new MvxIoCProvider();

        protected MvxIoCProvider()
        {
            RegisterSingleton<IMvxIoCProvider>(this);
        }

        #region Registration
        public void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class
            => RegisterSingleton(typeof(TInterface), theObject);

        public void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class
        {
            if (theConstructor == null) throw new ArgumentNullException(nameof(theConstructor));
            Add(typeof(TInterface), new Registration { Factory = () => theConstructor(), IsSingleton = true });
        }

        private void RegisterSingleton(Type interfaceType, object theObject)
        {
            if (interfaceType == null) throw new ArgumentNullException(nameof(interfaceType));
            if (theObject == null) throw new ArgumentNullException(nameof(theObject));
            if (!interfaceType.IsInstanceOfType(theObject))
                throw new MvxIoCResolveException($"{theObject.GetType().FullName} is not a {interfaceType.FullName}");
            Add(interfaceType, new Registration { IsSingleton = true, Created = true, Instance = theObject });
        }

        public void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom
            => RegisterType(typeof(TFrom), typeof(TTo));

        private void RegisterType(Type fromType, Type toType)
        {
            CheckConstructible(fromType, toType);
            Add(fromType, new Registration { Factory = () => IoCConstruct(toType) });
        }

        public void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
        {
            CheckConstructible(typeof(TInterface), typeof(TType));
            Add(typeof(TInterface), new Registration { Factory = () => IoCConstruct(typeof(TType)), IsSingleton = true });
        }

        private void Add(Type type, Registration registration)
        {
            lock (_registrations) _registrations[type] = registration;
        }

        private static void CheckConstructible(Type fromType, Type toType)
        {
            if (fromType == null) throw new ArgumentNullException(nameof(fromType));
            if (toType == null) throw new ArgumentNullException(nameof(toType));
            if (!fromType.IsAssignableFrom(toType) || toType.IsAbstract || toType.IsInterface)
                throw new MvxIoCResolveException($"{toType.FullName} is not a concrete {fromType.FullName}");
        }
        #endregion

        #region Resolution
        public T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        private object Resolve(Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (TryResolve(type, out var resolved)) return resolved;
            throw new MvxIoCResolveException($"Failed to resolve type {type.FullName}: nothing is registered for it");
        }

        public bool TryResolve<T>(out T resolved) where T : class
        {
            var found = TryResolve(typeof(T), out var value);
            resolved = found ? (T)value : null;
            return found;
        }

        /// <summary>False when nothing is registered; a registered factory that throws still throws.</summary>
        public bool TryResolve(Type type, out object resolved)
        {
            Registration registration;
            lock (_registrations) _registrations.TryGetValue(type, out registration);

            if (registration != null)
            {
                resolved = GetValue(registration);
                return true;
            }

            if (IsLoggerType(type) && TryResolve(typeof(ILoggerFactory), out var factory))
            {
                // Logger<T> names its category after T and writes through the factory's loggers.
                resolved = Activator.CreateInstance(typeof(Logger<>).MakeGenericType(type.GetGenericArguments()), factory);
                return true;
            }

            resolved = null;
            return false;
        }

        private static object GetValue(Registration registration)
        {
            if (!registration.IsSingleton) return registration.Factory();
            lock (registration)
            {
                if (!registration.Created)
                {
                    registration.Instance = registration.Factory();
                    registration.Created = true;
                }
                return registration.Instance;
            }
        }

        private static bool IsLoggerType(Type type)
            => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(ILogger<>);
        #endregion

        #region Construction
        public T IoCConstruct<T>() where T : class => (T)IoCConstruct(typeof(T));

        /// <summary>
        /// Uses the public constructor with the most parameters that can all be filled: from the
        /// container, or from the parameter's default value. Exceptions thrown by the constructor
        /// itself reach the caller unwrapped.
        /// </summary>
        public object IoCConstruct(Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
                throw new MvxIoCResolveException($"Failed to construct {type.FullName}: it is not a concrete class");

            var underConstruction = _typesUnderConstruction ?? (_typesUnderConstruction = new HashSet<Type>());
            if (!underConstruction.Add(type))
                throw new MvxIoCResolveException($"Failed to construct {type.FullName}: its constructor depends on itself");
            try
            {
                string firstFailure = null;
                // This stub tries every public constructor, widest first, and falls back to a
                // narrower one when a parameter cannot be filled. MvvmCross itself uses only the
                // constructor with the most parameters and throws when one of its parameters
                // cannot be resolved.
                foreach (var constructor in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
                {
                    if (TryGetArguments(constructor, out var arguments, out var failure))
                        return Invoke(constructor, arguments);
                    firstFailure = firstFailure ?? failure;
                }
                throw new MvxIoCResolveException(firstFailure == null
                    ? $"Failed to construct {type.FullName}: it has no public constructor"
                    : $"Failed to construct {type.FullName}: {firstFailure}");
            }
            finally
            {
                underConstruction.Remove(type);
            }
        }

        private bool TryGetArguments(ConstructorInfo constructor, out object[] arguments, out string failure)
        {
            var parameters = constructor.GetParameters();
            arguments = new object[parameters.Length];
            failure = null;
            for (var i = 0; i < parameters.Length; i++)
            {
                var parameter = parameters[i];
                if (TryResolve(parameter.ParameterType, out var value))
                    arguments[i] = value;
                else if (parameter.HasDefaultValue)
                    arguments[i] = parameter.DefaultValue;
                else
                {
                    failure = $"parameter '{parameter.Name}' of type {parameter.ParameterType.FullName} cannot be resolved";
                    return false;
                }
            }
            return true;
        }

        private static object Invoke(ConstructorInfo constructor, object[] arguments)
        {
            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                // The constructor's own exception reaches the caller unwrapped in this stub.
                // MvvmCross instead wraps the TargetInvocationException in an
                // MvxIoCResolveException.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
        #endregion
    }
}
