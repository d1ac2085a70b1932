// Stand-in for MvvmCross (core): the binding context a view owns (its data context holder).
using System;
using MvvmCross.Base;

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingContext : IMvxDataConsumer
    {
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    public class MvxBindingContext : IMvxBindingContext
    {
        public object DataContext { get; set; }
    }

    /// <summary>
    /// A set of fluent bindings from the owner view to the TSource view model. The callers only
    /// create sets (their views bind in XAML), so it holds the owner and nothing more.
    /// </summary>
    public class MvxFluentBindingDescriptionSet<TOwningTarget, TSource> where TOwningTarget : class, IMvxBindingContextOwner
    {
        public MvxFluentBindingDescriptionSet(TOwningTarget bindingContextOwner)
        {
            BindingContextOwner = bindingContextOwner ?? throw new ArgumentNullException(nameof(bindingContextOwner));
        }

        public TOwningTarget BindingContextOwner { get; }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        /// <summary>Gives the owner a new binding context (with no data context yet).</summary>
        public static void CreateBindingContext(this IMvxBindingContextOwner view)
            => view.BindingContext = new MvxBindingContext();

        public static MvxFluentBindingDescriptionSet<TTarget, TSource> CreateBindingSet<TTarget, TSource>(this TTarget target)
            where TTarget : class, IMvxBindingContextOwner
            => new MvxFluentBindingDescriptionSet<TTarget, TSource>(target);
    }
}
