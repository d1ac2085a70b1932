using JALDATIX.Application.Domain;
using CALLAREL.DataModel.Definitions.Enums;
using System;

namespace CALLAREL.DataModel.Entities
{

    /// <summary>
    /// Represents the headless repository of a subject entity.
    /// </summary>
    public interface ISubject : IEntity<int>
    {
        /// <summary>
        /// Gets the unique name of this subject.
        /// </summary>
        string UniqueName { get; }

        /// <summary>
        /// Gets the date and time of creation of this subject.
        /// </summary>
        DateTime CreationTime { get; }

        /// <summary>
        /// Gets or sets the user-given code of this subject.
        /// </summary>
        string Code { get; set; }

        /// <summary>
        /// Gets or sets the first name of this subject.
        /// </summary>
        string FirstName { get; set; }

        /// <summary>
        /// Gets or sets the last name of this subject.
        /// </summary>
        string LastName { get; set; }

        /// <summary>
        /// Gets or sets the street name and number of this subject.
        /// </summary>
        string StreetAndNumber { get; set; }

        /// <summary>
        /// Gets or sets the postal code of this subject.
        /// </summary>
        string PostalCode { get; set; }

        /// <summary>
        /// Gets or sets the city of this subject.
        /// </summary>
        string City { get; set; }

        /// <summary>
        /// Gets or sets the country of this subject.
        /// </summary>
        string Country { get; set; }

        /// <summary>
        /// Gets or sets the email address of this subject.
        /// </summary>
        string Email { get; set; }

        /// <summary>
        /// Gets or sets the phone number of this subject.
        /// </summary>
        string PhoneNumber { get; set; }

        /// <summary>
        /// Gets or sets the birth date of this subject.
        /// </summary>
        DateTime? BirthDate { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Gender"/> of this subject.
        /// </summary>
        Gender Gender { get; set; }

        /// <summary>
        /// Gets or sets information whether the subject has agreed on data processing or not.
        /// </summary>
        bool IsDataProcessingAccepted { get; set; }

        /// <summary>
        /// Gets or sets the image path to the profile image of this subject.
        /// </summary>
        string ProfileImagePath { get; set; }
    }
}
