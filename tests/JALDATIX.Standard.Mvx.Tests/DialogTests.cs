/*
 * Runs the MvvmCross dialog view models through real navigation, with a presenter that plays the
 * user. UserPresenter calls its User action with the view model as soon as the view is shown, and
 * completes the show only when that view model is closed. Awaiting Navigate therefore waits for
 * the dialog's result, as a modal window would. The constructor builds a fresh IoC container for
 * each test; most tests then set User to the actions of their scenario and read the result off the
 * parameter object or the view model.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using JALDATIX.Standard.Mvx.ViewModels;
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
        /// <summary>
        /// Holds the pending show, so only one dialog is open at a time: each Show replaces it and
        /// Close completes whichever is current; Close before any Show would find it null.
        /// </summary>
        private TaskCompletionSource<bool> closed;

        /// <summary>
        /// Runs synchronously inside Show, before the task is handed back. A User that closes the
        /// dialog completes the show before Navigate sees it, while one that only stores the view
        /// model leaves the dialog open.
        /// </summary>
        public Action<IMvxViewModel> User { get; set; } = vm => { };

        public Task<bool> Show(MvxViewModelRequest request)
        {
            closed = new TaskCompletionSource<bool>();
            User(((MvxViewModelInstanceRequest)request).ViewModelInstance);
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

    public class DialogTests
    {
        private readonly UserPresenter presenter = new UserPresenter();
        private readonly IMvxIoCProvider ioc;
        private readonly IMvxNavigationService navigation;

        public DialogTests()
        {
            // Clearing the singletons first lets Initialize build a new container for this test
            // instead of meeting the one left by a previous test.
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
            // Separate parameter objects keep the two results apart: the first dialog selects "b"
            // and the second is cancelled.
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
            // Not awaited yet: the User above only keeps the view model, so the dialog stays open
            // until Select, and the test relies on the presenter having been given it by the time
            // Navigate returns.
            var shown = navigation.Navigate<FilteredSelectionDialogViewModel, FilteredSelectionDialogVMParameters>(parameters);

            var counted = new TaskCompletionSource<bool>();
            dialog.PropertyChanged += (s, e) =>
            {
                // The count is awaited through PropertyChanged rather than read at once, since
                // "ap" is expected to leave "apple" and "apricot".
                if (e.PropertyName == nameof(dialog.FilteredItemsCount) && dialog.FilteredItemsCount == 2) counted.TrySetResult(true);
            };
            dialog.TextFilter = "ap";
            // WhenAny returns whichever task finished first, and Assert.Same fails when that task
            // is the 10 s delay.
            Assert.Same(counted.Task, await Task.WhenAny(counted.Task, Task.Delay(10000)));
            dialog.Select("apricot");
            await shown;

            Assert.Equal("apricot", parameters.SelectedItem);
        }

        /// <summary>A value whose first ToString waits until it is released, as a slow filter run does.</summary>
        private sealed class SlowName
        {
            private readonly string name;
            private int calls;
            public readonly ManualResetEventSlim Release = new ManualResetEventSlim(false);
            public readonly TaskCompletionSource<bool> Reached = new TaskCompletionSource<bool>();

            public SlowName(string name) { this.name = name; }

            public override string ToString()
            {
                // Interlocked counting lets only the first call block, even when filter runs call
                // it from different threads; later calls return at once.
                if (Interlocked.Increment(ref calls) == 1)
                {
                    Reached.TrySetResult(true);
                    Release.Wait(10000);
                }
                return name;
            }
        }

        [Fact]
        public async Task FilteredMultiSelectionDialog_KeepsTheListOfTheLastFilterTyped()
        {
            var slow = new SlowName("apple");
            var parameters = new FilteredMultiSelectionDialogVMParameters<object>(new object[] { "banana", "bread", slow });
            FilteredMultiSelectionDialogViewModel dialog = null;
            presenter.User = vm => dialog = (FilteredMultiSelectionDialogViewModel)vm;
            var shown = navigation.Navigate<FilteredMultiSelectionDialogViewModel, FilteredMultiSelectionDialogVMParameters>(parameters);
            var all = new TaskCompletionSource<bool>();
            var counted = new TaskCompletionSource<bool>();
            var recounted = new TaskCompletionSource<bool>();
            // A count of 1 means the "ap" result; any other count is either the full list before
            // the release or the late "b" result after it.
            dialog.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName != nameof(dialog.FilteredItemsCount)) return;
                if (dialog.FilteredItemsCount == 1) counted.TrySetResult(true);
                else if (slow.Release.IsSet) recounted.TrySetResult(true);
                else all.TrySetResult(true);
            };
            // If the initial full list of three is not in place yet, wait for it before filtering.
            if (dialog.FilteredItemsCount != 3)
                Assert.Same(all.Task, await Task.WhenAny(all.Task, Task.Delay(10000)));

            // The run for "b" is still going when "ap" is typed and its run finishes first.
            dialog.TextFilter = "b";
            // "b" keeps "banana" and "bread" but has to call ToString on the slow item, which
            // blocks that run here.
            Assert.Same(slow.Reached.Task, await Task.WhenAny(slow.Reached.Task, Task.Delay(10000)));
            dialog.TextFilter = "ap";
            Assert.Same(counted.Task, await Task.WhenAny(counted.Task, Task.Delay(10000)));
            slow.Release.Set();
            // Gives the released "b" run up to 1 s to finish; its outcome is not asserted, only
            // that its two-item result does not replace the list below.
            await Task.WhenAny(recounted.Task, Task.Delay(1000));

            Assert.Equal(1, dialog.FilteredItemsCount);
            // Only the slow "apple" matches "ap", so the list must hold that filter's result even
            // though the "b" run finished later.
            Assert.Same(slow, Assert.Single(dialog.ItemList).WrappedValue);
            dialog.Cancel();
            await shown;
        }

        [Fact]
        public void SetCountDialog_KeepsTheCountWithinItsBounds()
        {
            var item = new SetCountDialogItem(1, 3, 2);

            // Five steps each way go past both ends, and the value is expected to stop at 3 and at
            // 1.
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
                // The text is edited on the parameters the view model holds before Accept, as a
                // bound text box would do.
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
                // Select is called directly on the view model, and the dialog is expected to apply
                // the culture to the current thread as well as return it.
                presenter.User = vm => ((SelectLanguageDialogViewModel)vm).Select(german);

                await navigation.Navigate<SelectLanguageDialogViewModel, SelectLanguageDialogVMParameters>(parameters);

                Assert.Equal(german, parameters.SelectedLanguage);
                Assert.Equal(german, Thread.CurrentThread.CurrentUICulture);
            }
            finally
            {
                // The cultures are restored and the process-wide defaults cleared in finally, so a
                // culture set by the dialog does not carry over into other tests, even when an
                // assertion fails.
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = uiCulture;
                CultureInfo.DefaultThreadCurrentCulture = null;
                CultureInfo.DefaultThreadCurrentUICulture = null;
            }
        }
    }
}
