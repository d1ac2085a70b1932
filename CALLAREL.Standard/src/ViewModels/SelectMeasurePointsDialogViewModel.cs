/*
 * Lets a dialog pick measure points from a supplied list and hand the choice back. Prepare wraps
 * each available point in a selection wrapper, subscribes to its change event and sorts the
 * wrappers. Each wrapper change then recomputes the selected list, passes it to
 * MeasurePointSelectionChanged and refreshes SelectedMeasurePoints. Accept copies the current
 * selection into the shared parameters object before closing, while Close leaves it untouched, so
 * callers read the result from the parameters they passed in. Prepare must run before any
 * selection member is used, because those members dereference the wrapper collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using JALDATIX.Standard.Wrapper;
using CALLAREL.DataModel.Definitions.Enums;
using System.Collections.ObjectModel;
using CALLAREL.Standard.Helpers;

namespace CALLAREL.Standard.ViewModels;

public class SelectMeasurePointsDialogViewModel : MvxViewModel<SelectMeasurePointsDialogVMParameters>
{
    readonly IMvxNavigationService _navigationService;
    /// <summary>
    /// While true, selection changes still refresh SelectedMeasurePoints bindings but
    /// MeasurePointSelectionChanged is not raised.
    /// </summary>
    private bool _isSelectionChangeDisabled = false;


    #region Event

    public event EventHandler<IEnumerable<PhysicalMeasurePoint>>? MeasurePointSelectionChanged;

    #endregion

    #region Properties

    public SelectMeasurePointsDialogVMParameters Parameters
    {
        get
        {
            return _parameters;
        }
        set
        {
            SetProperty(ref _parameters, value, nameof(Parameters));
        }
    }
    private SelectMeasurePointsDialogVMParameters _parameters;

    public ObservableCollection<SelectionWrapper<PhysicalMeasurePoint>>? SelectableMeasurePoints
    {
        get
        {
            return _selectableMeasurePoints;
        }
        set
        {
            SetProperty(ref _selectableMeasurePoints, value, nameof(SelectableMeasurePoints));
            // SelectedMeasurePoints is derived from this collection, so replacing the collection
            // must also notify bindings of the derived property.
            RaisePropertyChanged(() => SelectedMeasurePoints);
        }
    }
    private ObservableCollection<SelectionWrapper<PhysicalMeasurePoint>>? _selectableMeasurePoints;

    public IEnumerable<PhysicalMeasurePoint>? SelectedMeasurePoints
    {
        // Recomputed as a new list on every read, so it cannot go stale; reading it before Prepare
        // throws.
        get { return GetCurrentSelectedMeasurePoints(); }
    }

    #endregion

    #region Constructor

    public SelectMeasurePointsDialogViewModel(IMvxNavigationService navigationService)
    {
        _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
    }

    #endregion

    #region LifeTime

    public override void Prepare(SelectMeasurePointsDialogVMParameters parameters)
    {
        Parameters = parameters;

        var sortedSelectionWrappers = new List<SelectionWrapper<PhysicalMeasurePoint>>();
        foreach (var measurePoint in Parameters.AvailableMeasurePoints)
        {
            var currentWrapper = new SelectionWrapper<PhysicalMeasurePoint>(measurePoint);
            // Handlers are attached only here and stay attached until ViewDisappeared removes
            // them.
            currentWrapper.SelectedChanged += OnMeasurePointSelectionChanged;
            sortedSelectionWrappers.Add(currentWrapper);
        }
        // Orders the wrappers by the key SortOrderHelper computes for each wrapped point;
        // List.Sort is not stable, so points with equal keys may end up in any order.
        sortedSelectionWrappers.Sort((x, y) => SortOrderHelper.SortPhysicalMeasurePoints(x.WrappedValue).CompareTo(SortOrderHelper.SortPhysicalMeasurePoints(y.WrappedValue)));
        SelectableMeasurePoints = new ObservableCollection<SelectionWrapper<PhysicalMeasurePoint>>(sortedSelectionWrappers);
    }

    private void OnMeasurePointSelectionChanged(object? sender, EventArgs e)
    {
        var measurePoints = GetCurrentSelectedMeasurePoints();
        RaiseMeasurePointSelectionChanged(measurePoints);
        RaisePropertyChanged(() => SelectedMeasurePoints);
    }

    public override Task Initialize()
    {
        return base.Initialize();
    }

    public override void ViewAppeared()
    {
        base.ViewAppeared();
    }

    public override void ViewDisappeared()
    {
        base.ViewDisappeared();

        // Removes the handlers attached in Prepare, so wrapper changes made afterwards no longer
        // reach this view model or its event.
        if (SelectableMeasurePoints is not null)
        {
            foreach(var wrapper in SelectableMeasurePoints)
            {
                wrapper.SelectedChanged -= OnMeasurePointSelectionChanged;
            }
        }
    }

    public IMvxCommand CloseCommand
    {
        get { return new MvxCommand(Close); }
    }

    public async void Close()
    {
        await _navigationService.Close(this);
    }

    public IMvxCommand AcceptCommand
    {
        get { return new MvxCommand(Accept); }
    }

    public async void Accept()
    {
        // Stores a snapshot list, so later wrapper changes do not alter the result the caller
        // reads.
        Parameters.SelectedMeasurePoints = GetCurrentSelectedMeasurePoints();
        await _navigationService.Close(this);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Selects the measure points and also executes the selection changed handler.
    /// </summary>
    public void SelectMeasurePoints(IEnumerable<PhysicalMeasurePoint> measurePoints)
    {
        foreach (var wrapper in SelectableMeasurePoints!)
        {
            // A wrapper is selected when any element of the argument Equals its wrapped value and
            // cleared otherwise. An empty argument therefore deselects all, and argument points
            // absent from the available list are ignored.
            if (measurePoints.Any(x => x.Equals(wrapper.WrappedValue)))
            {
                wrapper.IsSelected = true;
            }
            else
            {
                wrapper.IsSelected = false;
            }
        }

        RaisePropertyChanged(() => SelectedMeasurePoints);
    }

    private IEnumerable<PhysicalMeasurePoint> GetCurrentSelectedMeasurePoints()
    {
        // Keeps the sorted order of the collection and copies the result into a new list.
        return SelectableMeasurePoints!.Where(x => x.IsSelected).Select(x => x.WrappedValue).ToList();
    }

    private void RaiseMeasurePointSelectionChanged(IEnumerable<PhysicalMeasurePoint> measurePoints)
    {
        if (_isSelectionChangeDisabled)
        {
            return;
        }

        MeasurePointSelectionChanged?.Invoke(this, measurePoints);
    }

    #endregion
}
