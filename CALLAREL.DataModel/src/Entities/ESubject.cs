/*
 * Aggregate root for a person being analysed: contact fields, birth date, gender, a consent flag,
 * a profile image path, and read-only formatted views of name and address that are left out of
 * JSON. Each formatter treats whitespace-only fields as absent, joins the fields it recognises in
 * a fixed order, and returns null when none are set, so callers must handle null.
 * FullAddressMultiLine builds on the name and address views, and ToString builds on
 * FullNameSingleLine. The constructor takes UniqueName from FileHelper, and ChangeUniqueName can
 * generate a new one later.
 */
using JALDATIX.Application.Domain;
using CALLAREL.DataModel.Definitions.Enums;
using System;
using JALDATIX.Standard.Helpers;
using Newtonsoft.Json;

namespace CALLAREL.DataModel.Entities
{
    public class ESubject : Entity, ISubject, IAggregateRoot
    {
        public virtual DateTime CreationTime { get; protected set; }

        public virtual String UniqueName { get; protected set; }

        public virtual String Code { get; set; }

        public virtual String FirstName { get; set; }

        public virtual String LastName { get; set; }

        public virtual String StreetAndNumber { get; set; }

        public virtual String PostalCode { get; set; }

        public virtual String City { get; set; }

        public virtual String Country { get; set; }

        public virtual String Email { get; set; }

        public virtual String PhoneNumber { get; set; }

        public virtual Nullable<DateTime> BirthDate { get; set; }

        public virtual Gender Gender { get; set; }

        public virtual Boolean IsDataProcessingAccepted { get; set; }

        public virtual String ProfileImagePath { get; set; }

        public virtual String Remark { get; set; }

        [JsonIgnore]
        public virtual String FullNameSingleLine
        {
            get
            {
                // Last name comes first: LastName "Smith" with FirstName "Anna" gives "Smith
                // Anna".
                if (!String.IsNullOrWhiteSpace(LastName) && !String.IsNullOrWhiteSpace(FirstName))
                    return LastName + " " + FirstName;

                else if (!String.IsNullOrWhiteSpace(LastName))
                    return LastName;

                else if (!String.IsNullOrWhiteSpace(FirstName))
                    return FirstName;

                else
                    return null;
            }
        }

        [JsonIgnore]
        public virtual String FullNameMultiLine
        {
            get
            {
                // Same precedence as FullNameSingleLine, but a line break separates the last name
                // from the first name.
                if (!String.IsNullOrWhiteSpace(LastName) && !String.IsNullOrWhiteSpace(FirstName))
                    return LastName + Environment.NewLine + FirstName;

                else if (!String.IsNullOrWhiteSpace(LastName))
                    return LastName;

                else if (!String.IsNullOrWhiteSpace(FirstName))
                    return FirstName;

                else
                    return null;
            }
        }

        [JsonIgnore]
        public virtual String AddressSingleLine
        {
            get
            {
                // Only certain pairs are combined, and branch order decides what is dropped.
                // Street, postal code and city without a country give only "street postal code",
                // with the city left out. Country appears only when all four fields are set or
                // when it is the only field set.
                if (!String.IsNullOrWhiteSpace(StreetAndNumber) && !String.IsNullOrWhiteSpace(PostalCode) && !String.IsNullOrWhiteSpace(City) && !String.IsNullOrWhiteSpace(Country))
                    return StreetAndNumber + " " + PostalCode + ", " + City + " " + Country;

                else if (!String.IsNullOrWhiteSpace(StreetAndNumber) && !String.IsNullOrWhiteSpace(PostalCode))
                    return StreetAndNumber + " " + PostalCode;

                else if (!String.IsNullOrWhiteSpace(StreetAndNumber) && !String.IsNullOrWhiteSpace(City))
                    return StreetAndNumber + " " + City;

                else if (!String.IsNullOrWhiteSpace(PostalCode) && !String.IsNullOrWhiteSpace(City))
                    return PostalCode + ", " + City;

                else if (!String.IsNullOrWhiteSpace(StreetAndNumber))
                    return StreetAndNumber;

                else if (!String.IsNullOrWhiteSpace(PostalCode))
                    return PostalCode;

                else if (!String.IsNullOrWhiteSpace(City))
                    return City;

                else if (!String.IsNullOrWhiteSpace(Country))
                    return Country;

                else
                    return null;
            }
        }

        [JsonIgnore]
        public virtual String AddressMultiLine
        {
            get
            {
                // Street, postal code and city without a country stay together over two lines
                // here. Street and postal code without a city fall through to the street alone.
                // Country again appears only when all four fields are set or when it is the only
                // field.
                if (!String.IsNullOrWhiteSpace(StreetAndNumber) && !String.IsNullOrWhiteSpace(PostalCode) && !String.IsNullOrWhiteSpace(City) && !String.IsNullOrWhiteSpace(Country))
                    return StreetAndNumber + Environment.NewLine + PostalCode + ", " + City + Environment.NewLine + Country;

                else if (!String.IsNullOrWhiteSpace(StreetAndNumber) && !String.IsNullOrWhiteSpace(PostalCode) && !String.IsNullOrWhiteSpace(City))
                    return StreetAndNumber + Environment.NewLine + PostalCode + ", " + City;

                else if (!String.IsNullOrWhiteSpace(StreetAndNumber) && !String.IsNullOrWhiteSpace(City))
                    return StreetAndNumber + Environment.NewLine + City;

                else if (!String.IsNullOrWhiteSpace(PostalCode) && !String.IsNullOrWhiteSpace(City))
                    return PostalCode + ", " + City;

                else if (!String.IsNullOrWhiteSpace(StreetAndNumber))
                    return StreetAndNumber;

                else if (!String.IsNullOrWhiteSpace(PostalCode))
                    return PostalCode;

                else if (!String.IsNullOrWhiteSpace(City))
                    return City;

                else if (!String.IsNullOrWhiteSpace(Country))
                    return Country;

                else
                    return null;
            }
        }

        [JsonIgnore]
        public virtual String FullAddressMultiLine
        {
            get
            {
                // Puts the name on the first line and the address lines after it; when one part is
                // blank, the other is returned alone.
                if (!String.IsNullOrWhiteSpace(FullNameSingleLine) && !String.IsNullOrWhiteSpace(AddressMultiLine))
                    return FullNameSingleLine + Environment.NewLine + AddressMultiLine;

                else if (!String.IsNullOrWhiteSpace(FullNameSingleLine))
                    return FullNameSingleLine;

                else if (!String.IsNullOrWhiteSpace(AddressMultiLine))
                    return AddressMultiLine;

                else
                    return null;
            }
        }

        /// <summary>
        /// Sets CreationTime in UTC, while ESession and ETakeBase use local time.
        /// </summary>
        public ESubject()
        {
            CreationTime = DateTime.UtcNow;
            UniqueName = FileHelper.GetUniquePathsafeShortName();
        }

        /// <summary>
        /// Replaces UniqueName with a new value from the same helper the constructor uses.
        /// </summary>
        public virtual void ChangeUniqueName()
        {
            UniqueName = FileHelper.GetUniquePathsafeShortName();
        }

        public override String ToString()
        {
            // Code "A1" with LastName "Smith" gives "A1 - Smith". Code alone gives "A1". With no
            // code and no names, the base Entity text is returned.
            if (!String.IsNullOrWhiteSpace(Code))
            {
                if (!String.IsNullOrWhiteSpace(FirstName) || !String.IsNullOrWhiteSpace(LastName))
                    return Code + " - " + FullNameSingleLine;
            }

            if (!String.IsNullOrWhiteSpace(FirstName) || !String.IsNullOrWhiteSpace(LastName))
                return FullNameSingleLine;

            else if (!String.IsNullOrWhiteSpace(Code))
                return Code;


            return base.ToString();
        }

        public virtual Boolean EqualsByNameAndBirtdate(ESubject other)
        {
            // Names are compared with ordinal, case-sensitive String.Equals, and birth dates
            // through Nullable.Equals, so two subjects with null birth dates match.
            return String.Equals(FirstName, other.FirstName) && String.Equals(LastName, other.LastName) && BirthDate.Equals(other.BirthDate);
        }
    }
}
