using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JALDATIX.Standard.Mvx.ViewModels;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using MvvmCross.Base;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using Xunit;

namespace JALDATIX.Standard.Mvx.Tests
{
    /// <summary>
    /// Stands in for the WPF presenter: it shows a dialog by letting the user act on it, and the
    /// show ends when the dialog closes, as a modal window does.
    /// </summary>
    internal class UserPresenter : IMvxViewPresenter
    {
        private TaskCompletionSource<bool> closed;

        public Action<IMvxViewModel> User { get; set; } = vm => { };

        public IMvxViewModel Shown { get; private set; }

        public Task<bool> Show(MvxViewModelRequest request)
        {
            Shown = ((MvxViewModelInstanceRequest)request).ViewModelInstance;
            closed = new TaskCompletionSource<bool>();
            User(Shown);
            return closed.Task;
        }

        public Task<bool> Close(IMvxViewModel viewModel)
        {
            closed.TrySetResult(true);
            return Task.FromResult(true);
        }

        public Task<bool> ChangePresentation(MvxPresentationHint hint) => Task.FromResult(true);

        public void AddPresentationHintHandler<THint>(Func<THint, Task<bool>> action) where THint : MvxPresentationHint { }
    }

    public interface IGreeting { }

    public class Greeting : IGreeting { }

    public class GreetingViewModel : MvxViewModel
    {
        public GreetingViewModel(IGreeting greeting, ILogger<GreetingViewModel> logger)
        {
            Greeting = greeting;
            Logger = logger;
        }

        public IGreeting Greeting { get; }
        public ILogger<GreetingViewModel> Logger { get; }
    }

    public class DialogTests
    {
        private readonly UserPresenter presenter = new UserPresenter();
        private readonly IMvxIoCProvider ioc;
        private readonly IMvxNavigationService navigation;

        public DialogTests()
        {
            MvxSingleton.ClearAllSingletons();
            ioc = MvxIoCProvider.Initialize();
            ioc.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(new MvxMainThreadAsyncDispatcher(null));
            ioc.RegisterSingleton<IMvxViewPresenter>(presenter);
            navigation = new MvxNavigationService(ioc);
            ioc.RegisterSingleton(navigation);
        }

        [Fact]
        public async Task SelectionDialog_ReturnsTheChosenItemAndNothingWhenCancelled()
        {
            var items = new List<SelectionDialogItem> { new SelectionDialogItem("a"), new SelectionDialogItem("b") };
            var chosen = new SelectionDialogVMParameters(items, "Pick one");
            presenter.User = vm => ((SelectionDialogViewModel)vm).SelectCommand.Execute("b");
            await navigation.Navigate<SelectionDialogViewModel, SelectionDialogVMParameters>(chosen);

            var cancelled = new SelectionDialogVMParameters(items, "Pick one");
            presenter.User = vm => ((SelectionDialogViewModel)vm).CancelCommand.Execute();
            await navigation.Navigate<SelectionDialogViewModel, SelectionDialogVMParameters>(cancelled);

            Assert.Equal("b", chosen.ReturnValue);
            Assert.Null(cancelled.ReturnValue);
        }

        [Fact]
        public async Task FilteredSelectionDialog_NarrowsItsListAsTheFilterChanges()
        {
            var parameters = new FilteredSelectionDialogVMParameters(new object[] { "apple", "apricot", "banana" });
            FilteredSelectionDialogViewModel dialog = null;
            presenter.User = vm => dialog = (FilteredSelectionDialogViewModel)vm;
            var shown = navigation.Navigate<FilteredSelectionDialogViewModel, FilteredSelectionDialogVMParameters>(parameters);

            dialog.TextFilter = "ap";
            for (int i = 0; i < 100 && dialog.FilteredItemsCount != 2; i++)
                Thread.Sleep(10);
            Assert.Equal(2, dialog.FilteredItemsCount);
            dialog.Select("apricot");
            await shown;

            Assert.Equal("apricot", parameters.SelectedItem);
        }

        [Fact]
        public void SetCountDialog_KeepsTheCountWithinItsBounds()
        {
            var item = new SetCountDialogItem(1, 3, 2);

            for (int i = 0; i < 5; i++)
                item.AddCommand.Execute();
            Assert.Equal(3, item.Value);
            for (int i = 0; i < 5; i++)
                item.SubtractCommand.Execute();
            Assert.Equal(1, item.Value);
        }

        [Fact]
        public async Task TextEditorDialog_ReturnsTheEditedText()
        {
            var parameters = new TextEditorDialogVMParameters("old");
            presenter.User = vm =>
            {
                var editor = (TextEditorDialogViewModel)vm;
                editor.Parameters.Text = "new";
                editor.AcceptCommand.Execute();
            };

            await navigation.Navigate<TextEditorDialogViewModel, TextEditorDialogVMParameters>(parameters);

            Assert.Equal("new", parameters.ResultText);
            Assert.False(parameters.IsCanceled);
        }

        [Fact]
        public async Task LanguageDialog_ReturnsAndAppliesTheChosenCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            var uiCulture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                var german = new CultureInfo("de-DE");
                var parameters = new SelectLanguageDialogVMParameters(new[] { new CultureInfo("en-US"), german });
                presenter.User = vm => ((SelectLanguageDialogViewModel)vm).Select(german);

                await navigation.Navigate<SelectLanguageDialogViewModel, SelectLanguageDialogVMParameters>(parameters);

                Assert.Equal(german, parameters.SelectedLanguage);
                Assert.Equal(german, Thread.CurrentThread.CurrentUICulture);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = uiCulture;
                CultureInfo.DefaultThreadCurrentCulture = null;
                CultureInfo.DefaultThreadCurrentUICulture = null;
            }
        }

        [Fact]
        public async Task Navigation_InjectsServicesAndLoggers_AndReportsAMissingRegistration()
        {
            var missing = await Record.ExceptionAsync(() => navigation.Navigate<GreetingViewModel>());
            Assert.Contains(nameof(IGreeting), missing.Message);

            ioc.RegisterSingleton<ILoggerFactory>(NullLoggerFactory.Instance);
            ioc.RegisterType<IGreeting, Greeting>();
            presenter.User = vm => navigation.Close(vm);
            await navigation.Navigate<GreetingViewModel>();

            var shown = Assert.IsType<GreetingViewModel>(presenter.Shown);
            Assert.IsType<Greeting>(shown.Greeting);
            Assert.NotNull(shown.Logger);
        }
    }
}
