using JALDATIX.Standard.Classes;
using MvvmCross.Commands;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Standard.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLAREL.Standard.ViewModels.Entities.Take
{
    /// <summary>
    /// One measured skin area of the face/body measurements: the takes made at that physical
    /// measure point and the one currently shown.
    /// </summary>
    public class FaceBodyMeasurementViewModel : Notifier
    {
        private SkinAnalysisETakeViewModelBase _currentTake;
        private bool _isSelected;
        private string _remark;

        /// <summary>
        /// Raised when the user asks to remove this area.
        /// </summary>
        public event EventHandler DeleteRequest;

        public PhysicalMeasurePoint PhysicalMeasurePoint { get; }

        public List<SkinAnalysisETakeViewModelBase> Takes { get; } = new List<SkinAnalysisETakeViewModelBase>();

        public SkinAnalysisETakeViewModelBase CurrentTake
        {
            get => _currentTake;
            set => SetProperty(ref _currentTake, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public string Remark
        {
            get => _remark;
            set => SetProperty(ref _remark, value);
        }

        public bool AnyAnalysisPopulated => Takes.Any(t => t.AnyMeasurePointPopulated);

        public IMvxCommand DeleteCommand => new MvxCommand(() => DeleteRequest?.Invoke(this, EventArgs.Empty));

        public FaceBodyMeasurementViewModel(PhysicalMeasurePoint physicalMeasurePoint, params SkinAnalysisETakeViewModelBase[] takes)
        {
            PhysicalMeasurePoint = physicalMeasurePoint;
            AddTakes(takes);
        }

        public void AddTakes(IEnumerable<SkinAnalysisETakeViewModelBase> takes)
        {
            Takes.AddRange(takes);
            RaisePropertyChanged(nameof(Takes));
        }

        /// <summary>
        /// Orders the takes by their analysis type.
        /// </summary>
        public void SortTakes()
        {
            Takes.Sort((x, y) => SortOrderHelper.SortSkinTypeAnalysisViewModelsOnType(x).CompareTo(SortOrderHelper.SortSkinTypeAnalysisViewModelsOnType(y)));
            RaisePropertyChanged(nameof(Takes));
        }

        /// <summary>
        /// Gives every take without a measure point this area's point, selects each take's first
        /// point and, if none is shown yet, shows the first take.
        /// </summary>
        public void ReadyTakes()
        {
            foreach (var take in Takes)
            {
                if (take.MeasurePoints.Count == 0)
                {
                    take.AddMeasurePoint(PhysicalMeasurePoint);
                }
                take.ResetToFirstMeasurePoint();
            }
            CurrentTake ??= Takes.FirstOrDefault();
        }

        /// <summary>
        /// Removes the takes that hold no measured value.
        /// </summary>
        public void RemoveEmptyTakes()
        {
            foreach (var take in Takes.Where(t => !t.AnyMeasurePointPopulated).ToList())
            {
                take.IsActive = false;
                Takes.Remove(take);
            }
            if (CurrentTake != null && !Takes.Contains(CurrentTake))
            {
                CurrentTake = Takes.FirstOrDefault();
            }
            RaisePropertyChanged(nameof(Takes));
        }

        public void DeactivateAllTakes()
        {
            foreach (var take in Takes)
            {
                take.IsActive = false;
            }
        }
    }
}
