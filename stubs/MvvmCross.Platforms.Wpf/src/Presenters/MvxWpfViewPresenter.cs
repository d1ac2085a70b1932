// Stand-in for MvvmCross.Platforms.Wpf: MvxWpfViewPresenter, showing a view model's view as a window or as content.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using MvvmCross.Platforms.Wpf.Presenters.Attributes;
using MvvmCross.Platforms.Wpf.Views;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Wpf.Presenters
{
    /// <summary>Creates the view of the request's view model and gives it the view model.</summary>
    public class MvxWpfViewLoader
    {
        public FrameworkElement CreateView(MvxViewModelRequest request)
        {
            var viewType = Mvx.IoCProvider.Resolve<IMvxViewsContainer>().GetViewType(request.ViewModelType);
            var view = (FrameworkElement)Activator.CreateInstance(viewType);
            if (view is IMvxView mvxView)
            {
                var viewModel = (request as MvxViewModelInstanceRequest)?.ViewModelInstance
                                ?? (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(request.ViewModelType);
                mvxView.ViewModel = viewModel;
                viewModel.ViewCreated();
            }
            return view;
        }
    }

    /// <summary>
    /// A view class without a presentation attribute is shown as a window when it is a Window and
    /// as content otherwise. FrameworkElementsDictionary holds every host (the root control, then
    /// each window shown) with the stack of content views shown in it.
    /// </summary>
    public class MvxWpfViewPresenter : MvxAttributeViewPresenter
    {
        public MvxWpfViewPresenter(ContentControl root)
        {
            if (root != null) FrameworkElementsDictionary.Add(root, new Stack<FrameworkElement>());
        }

        public Dictionary<ContentControl, Stack<FrameworkElement>> FrameworkElementsDictionary { get; } = new Dictionary<ContentControl, Stack<FrameworkElement>>();

        public MvxWpfViewLoader WpfViewLoader { get; } = new MvxWpfViewLoader();

        public override MvxBasePresentationAttribute CreatePresentationAttribute(Type viewModelType, Type viewType)
            => typeof(Window).IsAssignableFrom(viewType) ? new MvxWindowPresentationAttribute() : (MvxBasePresentationAttribute)new MvxContentPresentationAttribute();

        public override void RegisterAttributeTypes()
        {
            AttributeTypesToActionsDictionary.Register<MvxWindowPresentationAttribute>(
                (viewType, attribute, request) => ShowWindow(WpfViewLoader.CreateView(request), attribute, request),
                (viewModel, attribute) => CloseWindow(viewModel));
            AttributeTypesToActionsDictionary.Register<MvxContentPresentationAttribute>(
                (viewType, attribute, request) => ShowContentView(WpfViewLoader.CreateView(request), attribute, request),
                (viewModel, attribute) => CloseContentView(viewModel));
        }

        /// <summary>A view that is no window is put into a new MvxWindow; a modal window's task ends when it is closed.</summary>
        protected virtual Task<bool> ShowWindow(FrameworkElement element, MvxWindowPresentationAttribute attribute, MvxViewModelRequest request)
        {
            var window = element as Window ?? new MvxWindow { Content = element };
            if (window is IMvxWindow mvxWindow) mvxWindow.Identifier = attribute.Identifier ?? element.GetType().Name;
            FrameworkElementsDictionary.Add(window, new Stack<FrameworkElement>());
            if (window != element) FrameworkElementsDictionary[window].Push(element);
            window.Closed += (s, e) => FrameworkElementsDictionary.Remove(window);
            if (attribute.Modal) window.ShowDialog();
            else window.Show();
            return Task.FromResult(true);
        }

        protected virtual Task<bool> ShowContentView(FrameworkElement element, MvxContentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            var host = FrameworkElementsDictionary.Keys.FirstOrDefault(x => (x as IMvxWindow)?.Identifier == attribute.WindowIdentifier)
                       ?? FrameworkElementsDictionary.Keys.Last();
            var stack = FrameworkElementsDictionary[host];
            if (!attribute.StackNavigation && stack.Any()) stack.Pop();
            stack.Push(element);
            host.Content = element;
            return Task.FromResult(true);
        }

        /// <summary>Closes the window that is the view model's view or shows it as its top content.</summary>
        protected virtual Task<bool> CloseWindow(IMvxViewModel toClose)
        {
            var window = FrameworkElementsDictionary.FirstOrDefault(x => x.Key is Window && Shows(x, toClose)).Key as Window;
            if (window == null) return Task.FromResult(false);
            FrameworkElementsDictionary.Remove(window);
            window.Close();
            return Task.FromResult(true);
        }

        /// <summary>Takes the view model's view off the top of its host and shows the one below it again.</summary>
        protected virtual Task<bool> CloseContentView(IMvxViewModel toClose)
        {
            var host = FrameworkElementsDictionary.FirstOrDefault(x => x.Value.Any() && (x.Value.Peek() as IMvxView)?.ViewModel == toClose);
            if (host.Key == null) return Task.FromResult(false);
            host.Value.Pop();
            host.Key.Content = host.Value.Any() ? host.Value.Peek() : null;
            return Task.FromResult(true);
        }

        private static bool Shows(KeyValuePair<ContentControl, Stack<FrameworkElement>> host, IMvxViewModel viewModel)
            => (host.Key as IMvxView)?.ViewModel == viewModel || (host.Value.Any() && (host.Value.Peek() as IMvxView)?.ViewModel == viewModel);
    }
}
