// Stand-in for MvvmCross (core): MvxNotifyPropertyChanged, INotifyPropertyChanged raised on the UI thread.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross.Base;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// PropertyChanged is raised on the main thread: inline when the caller is on it (or no
    /// dispatcher is registered), otherwise through IMvxMainThreadAsyncDispatcher; the returned
    /// task completes once the event has been raised.
    /// </summary>
    public abstract class MvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Stores the value and raises PropertyChanged, only when it differs from the stored one.</summary>
        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value)) return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        public Task RaisePropertyChanged<T>(Expression<Func<T>> property)
            => RaisePropertyChanged(GetPropertyName(property));

        public virtual Task RaisePropertyChanged([CallerMemberName] string whichProperty = "")
            => RaisePropertyChanged(new PropertyChangedEventArgs(whichProperty));

        /// <summary>An empty property name tells bindings that every property changed.</summary>
        public virtual Task RaiseAllPropertiesChanged()
            => RaisePropertyChanged(new PropertyChangedEventArgs(string.Empty));

        public virtual Task RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
            => OnMainThread(() => PropertyChanged?.Invoke(this, changedArgs));

        protected void InvokeOnMainThread(Action action) => OnMainThread(action);

        private static Task OnMainThread(Action action)
        {
            IMvxMainThreadAsyncDispatcher dispatcher = null;
            if (Mvx.IoCProvider?.TryResolve(out dispatcher) != true || dispatcher.IsOnMainThread)
            {
                action();
                return Task.CompletedTask;
            }
            return dispatcher.ExecuteOnMainThreadAsync(action);
        }

        private static string GetPropertyName<T>(Expression<Func<T>> property)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            if (body is MemberExpression member) return member.Member.Name;
            throw new ArgumentException($"'{property}' is not a property access expression", nameof(property));
        }
    }
}
