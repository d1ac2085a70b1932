/*
 * Code-behind for the customer form dialog that edits the customer's birth date as free text in
 * the current culture's short date pattern. The constructor derives the exact parse pattern and a
 * localized hint from that culture. The Loaded handler picks up the view model and pre-fills the
 * text. The key-up and focus-loss handlers then re-validate the text each time and write the
 * parsed date back to the customer. The check methods use the view model captured in Loaded, so
 * they rely on Loaded having run first.
 */
using JALDATIX.Standard;
using JALDATIX.Wpf.UI.Handy.Mvx.Windows;

using CALLAREL.Localization;
using CALLAREL.Standard.ViewModels;

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CALLAREL.Wpf.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for CustomerFormDialogView.xaml
    /// </summary>
    public partial class CustomerFormDialogView : HandyMvxDialogWindow
    {
        /// <summary>
        /// Assigned only in the Loaded handler; CheckBirthDateFormat writes the customer's birth
        /// date through it.
        /// </summary>
        private CustomerFormDialogViewModel _viewModel = null;

        private string _DateFormatString;
        public string DateFormatString
        {
            get => _DateFormatString;
            set => SetProperty(ref _DateFormatString, value);
        }

        private string _LocalizedDateFormatString;
        public string LocalizedDateFormatString
        {
            get => _LocalizedDateFormatString;
            set => SetProperty(ref _LocalizedDateFormatString, value);
        }

        /// <summary>
        /// Three states: null while the text is blank, true after a successful exact parse, false
        /// otherwise.
        /// </summary>
        private bool? _IsDateFormatValid;
        public bool? IsDateFormatValid
        {
            get => _IsDateFormatValid;
            set => SetProperty(ref _IsDateFormatValid, value);
        }

        private string _FormattedDate;
        public string FormattedDate
        {
            get => _FormattedDate;
            set => SetProperty(ref _FormattedDate, value);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CustomerFormDialogView()
        {
            Loaded += CustomerFormDialogView_Loaded;

            var shortDatePattern = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            // The result is both the exact format for TryParseExact and the format used to
            // pre-fill the text in Loaded.
            var dateFormatString = CKConstants.REGEX_REPLACE_WHITESPACE.Replace(shortDatePattern, "");
            DateFormatString = dateFormatString;
            // The letters are mapped to placeholder digits first, so that one localized letter can
            // never be caught by a later letter replacement; for example, "dd/MM/yyyy" becomes
            // "11/22/3333" and then takes one localized letter per part.
            var digitPattern = dateFormatString.ToUpper()
                .Replace('D', '1')
                .Replace('M', '2')
                .Replace('Y', '3');
            LocalizedDateFormatString = digitPattern
                .Replace('1', UIText.Label_AbbreviationLetterDay[0])
                .Replace('2', UIText.Label_AbbreviationLetterMonth[0])
                .Replace('3', UIText.Label_AbbreviationLetterYear[0]);

            InitializeComponent();
        }

        private void CustomerFormDialogView_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.ViewModel is CustomerFormDialogViewModel viewModel)
            {
                _viewModel = viewModel;
                if (_viewModel.Customer.BirthDate.HasValue)
                {
                    // Uses the same format the parser expects, so the pre-filled text passes
                    // validation unchanged.
                    DatePicker_Birthdate.Text = _viewModel.Customer.BirthDate.Value.ToString(DateFormatString);
                }
            }
        }

        private void DatePicker_Birthdate_KeyUp(object sender, KeyEventArgs e)
        {
            if (sender is TextBox txt and not null)
            {
                CheckBirthDateFormat(txt.Text);
            }
        }

        private void DatePicker_Birthdate_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (sender is TextBox txt and not null)
            {
                CheckBirthDateFormat(txt.Text);
            }
        }

        private void CheckBirthDateFormat(string dateString)
        {
            if (!string.IsNullOrWhiteSpace(dateString))
            {
                // The parse is exact against the stripped culture pattern, so for "dd.MM.yyyy" the
                // text "31.02.1990" fails because no such date exists.
                var valid = DateTime.TryParseExact(dateString, DateFormatString, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime birthDate);
                IsDateFormatValid = valid;
                if (IsDateFormatValid.HasValue)
                {
                    if (IsDateFormatValid == true)
                    {
                        _viewModel.Customer.BirthDate = birthDate;
                        FormattedDate = birthDate.ToLongDateString();
                    }
                    else
                    {
                        // An invalid entry clears the stored date but leaves FormattedDate showing
                        // the last valid date.
                        _viewModel.Customer.BirthDate = null;
                    }
                }
            }
            else
            {
                // Blank text is treated as no birth date rather than as an error, so the validity
                // state returns to null.
                _viewModel.Customer.BirthDate = null;
                IsDateFormatValid = null;
            }
        }
    }
}
