using JALDATIX.Application.Domain;

namespace CALLAREL.DataModel.Entities
{
    /// <summary>
    /// Represents the headless repository of a user login entity.
    /// </summary>
    public interface IUser : IEntity<int>
    {
        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        string Username { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        string Password { get; set; }

        /// <summary>
        /// Gets or sets information whether this user is an admin or not.
        /// </summary>
        bool IsAdmin { get; set; }
    }
}
