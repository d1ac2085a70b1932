/*
 * Backs a dialog that edits a minimum and maximum age group. Prepare copies the starting bounds
 * from the parameters object into MinAgeGroup and MaxAgeGroup, and AgeGroups is worked out from
 * them. Accept writes the chosen bounds back into the same parameters object's result fields
 * before closing, while Close closes without writing them.
 */
using MvvmCross.ViewModels;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CALLAREL.DataModel.Definitions.Enums;
using JALDATIX.Standard.Helpers;

namespace CALLAREL.Standard.ViewModels {
    public class AgeGroupRangeDialogViewModel : MvxViewModel<AgeGroupRangeDialogVMParameters> {
        private readonly IMvxNavigationService _navigationService;
        AgeGroupRangeDialogVMParameters _Parameters;
        public AgeGroupRangeDialogVMParameters Parameters {
            get { return _Parameters; }
            set { SetProperty(ref _Parameters, value); }
        }

        private AgeGroup _MinAgeGroup;
        public AgeGroup MinAgeGroup {
            get { return _MinAgeGroup; }
            set {
                SetProperty(ref _MinAgeGroup, value);
                // AgeGroups has no backing field, so bindings only refresh when a bound changes if
                // that change is raised by hand here.
                RaisePropertyChanged(() => AgeGroups);
            }
        }

        private AgeGroup _MaxAgeGroup;
        public AgeGroup MaxAgeGroup {
            get { return _MaxAgeGroup; }
            set {
                SetProperty(ref _MaxAgeGroup, value);
                RaisePropertyChanged(() => AgeGroups);
            }
        }

        public IEnumerable<AgeGroup> AgeGroups {
            // This is recomputed from the current bounds on every read, so it always matches the
            // latest MinAgeGroup and MaxAgeGroup.
            get { return EnumHelper.GetRangeByMinMax(MinAgeGroup, MaxAgeGroup); }
        }

        public AgeGroupRangeDialogViewModel(IMvxNavigationService navigationService) {
            this._navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
        }

        /// <summary>
        /// Prepare must run before Accept, which writes to Parameters, and null parameters throw
        /// when reading MinAgeGroup.
        /// </summary>
        public override void Prepare(AgeGroupRangeDialogVMParameters parameters) {
            this.Parameters = parameters;
            this.MinAgeGroup = Parameters.MinAgeGroup;
            this.MaxAgeGroup = Parameters.MaxAgeGroup;
        }

        public override Task Initialize() {
            return base.Initialize();
        }

        public IMvxCommand CloseCommand {
            get {
                // Each read of this property builds a new command.
                return new MvxCommand(Close);
            }
        }

        public async void Close() {
            await _navigationService.Close(this);
        }

        public IMvxCommand AcceptCommand {
            get {
                return new MvxCommand(Accept);
            }
        }

        public async void Accept() {
            // The result fields are set before awaiting the close, so they hold the chosen range
            // by the time the dialog closes.
            Parameters.ResultMinAgeGroup = this.MinAgeGroup;
            Parameters.ResultMaxAgeGroup = this.MaxAgeGroup;
            await _navigationService.Close(this);
        }

    }
}
