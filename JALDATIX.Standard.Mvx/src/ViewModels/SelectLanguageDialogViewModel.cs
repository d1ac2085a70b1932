/*
 * Drives a language-picker dialog. Prepare copies the list of cultures and the title from the
 * navigation parameter into bindable properties. SelectCommand applies the chosen culture through
 * CultureHelper, stores it on Parameters and closes the dialog. CloseCommand dismisses the dialog
 * without touching the current culture or SelectedLanguage.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using JALDATIX.Standard.Helpers;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace JALDATIX.Standard.Mvx.ViewModels
{
    public class SelectLanguageDialogViewModel : MvxViewModel<SelectLanguageDialogVMParameters>
    {
        private readonly IMvxNavigationService _navigationService;
        private SelectLanguageDialogVMParameters _parameters;
        private string _title;
        private IEnumerable<CultureInfo> _languageList;

        public SelectLanguageDialogVMParameters Parameters
        {
            get => _parameters;
            set => SetProperty(ref _parameters, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public IEnumerable<CultureInfo> LanguageList
        {
            get => _languageList;
            set => SetProperty(ref _languageList, value);
        }

        public SelectLanguageDialogViewModel(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
        }

        /// <summary>
        /// Requires a non-null parameter, because its LanguageList and Title are read directly and
        /// a null throws here.
        /// </summary>
        public override void Prepare(SelectLanguageDialogVMParameters parameters)
        {
            Parameters = parameters;
            LanguageList = parameters.LanguageList;
            Title = parameters.Title;
        }

        public override Task Initialize()
        {
            return base.Initialize();
        }

        #region Close command

        /// <summary>
        /// Each read builds a fresh MvxCommand, so a view that binds it twice gets two distinct
        /// instances.
        /// </summary>
        public IMvxCommand CloseCommand
        {
            get
            {
                return new MvxCommand(Close);
            }
        }

        public async void Close()
        {
            await _navigationService.Close(this);
        }

        #endregion

        #region Select command

        public IMvxCommand SelectCommand
        {
            get
            {
                return new MvxCommand<object>(Select);
            }
        }

        /// <summary>
        /// Any argument that isn't a CultureInfo, including null, is ignored and the dialog stays
        /// open. The culture is changed before SelectedLanguage is set and before the dialog
        /// closes, so it is already active when the dialog goes away.
        /// </summary>
        public async void Select(object param)
        {
            if (param is CultureInfo cultureInfo)
            {
                CultureHelper.ChangeCulture(cultureInfo);
                Parameters.SelectedLanguage = cultureInfo;
                await _navigationService.Close(this);
            }
        }

        #endregion
    }
}
