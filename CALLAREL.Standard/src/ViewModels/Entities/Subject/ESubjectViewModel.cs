using JALDATIX.Standard.Classes;
using JALDATIX.Standard.Extensions;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Extensions;
using System;

namespace CALLAREL.Standard.ViewModels.Entities.Subject
{
    /// <summary>
    /// Wraps one ESubject for binding; every property except AgeGroup reads and writes straight
    /// through to the entity and raises its own change notice.
    /// </summary>
    public class ESubjectViewModel : Notifier
    {
        #region db context model

        public ESubject ESubject { get; internal set; }

        #endregion

        #region name

        /// <summary>
        /// viz. <see cref="ESubject.UniqueName"/>
        /// </summary>
        public string UniqueName => ESubject.UniqueName;

        /// <summary>
        /// viz. <see cref="ESubject.FirstName"/>
        /// </summary>
        public string FirstName { get => ESubject.FirstName; set { ESubject.FirstName = value; RaisePropertyChanged(nameof(FirstName)); } }

        /// <summary>
        /// viz. <see cref="ESubject.LastName"/>
        /// </summary>
        public string LastName { get => ESubject.LastName; set { ESubject.LastName = value; RaisePropertyChanged(nameof(LastName)); } }

        #endregion

        #region personal data

        /// <summary>
        /// viz. <see cref="ESubject.BirthDate"/>; also changes <see cref="AgeGroup"/>.
        /// </summary>
        public DateTime? BirthDate { get => ESubject.BirthDate; set { ESubject.BirthDate = value; RaisePropertyChanged(nameof(BirthDate)); RaisePropertyChanged(nameof(AgeGroup)); } }

        /// <summary>
        /// viz. <see cref="ESubject.Gender"/>
        /// </summary>
        public Gender Gender { get => ESubject.Gender; set { ESubject.Gender = value; RaisePropertyChanged(nameof(Gender)); } }

        /// <summary>
        /// viz. <see cref="ESubject.Email"/>
        /// </summary>
        public string Email { get => ESubject.Email; set { ESubject.Email = value; RaisePropertyChanged(nameof(Email)); } }

        /// <summary>
        /// viz. <see cref="ESubject.ProfileImagePath"/>
        /// </summary>
        public string ProfileImagePath { get => ESubject.ProfileImagePath; set { ESubject.ProfileImagePath = value; RaisePropertyChanged(nameof(ProfileImagePath)); } }

        /// <summary>
        /// viz. <see cref="ESubject.IsDataProcessingAccepted"/>
        /// </summary>
        public bool IsDataProcessingAccepted { get => ESubject.IsDataProcessingAccepted; set { ESubject.IsDataProcessingAccepted = value; RaisePropertyChanged(nameof(IsDataProcessingAccepted)); } }

        #endregion

        #region age group

        /// <summary>
        /// Held only in the view model; used when the subject has no birth date (e.g. a guest).
        /// </summary>
        AgeGroup runtime_ageGroup;
        /// <summary>
        /// The age group of the birth date, or the one set here when there is no birth date.
        /// </summary>
        public AgeGroup AgeGroup { get => BirthDate.HasValue ? BirthDate.Value.ToAgeGroup() : runtime_ageGroup; set => SetProperty(ref runtime_ageGroup, value, nameof(AgeGroup)); }

        #endregion

        /// <summary>
        /// Creates a fresh, empty ESubject, e.g. for a guest.
        /// </summary>
        public ESubjectViewModel()
        {
            ESubject = new();
        }

        /// <summary>
        /// Wraps the given entity without copying it.
        /// </summary>
        public ESubjectViewModel(ESubject eSubject)
        {
            ESubject = eSubject;
        }

        /// <summary>
        /// Wraps a deep copy of the entity (same Id and UniqueName), so edits leave this one untouched.
        /// </summary>
        public ESubjectViewModel DeepCopy() => new(ESubject.DeepCopy()) { runtime_ageGroup = runtime_ageGroup };

        /// <summary>
        /// viz. <see cref="ESubject.EqualsByNameAndBirtdate"/>
        /// </summary>
        public bool EqualsByNameAndBirtdate(ESubjectViewModel other) => ESubject.EqualsByNameAndBirtdate(other.ESubject);
    }
}
