/*
 * A user entity holding an admin flag, a password and a username; ToString returns the username.
 */
using JALDATIX.Application.Domain;

namespace CALLAREL.DataModel.Entities;

public class EUser : Entity, IAggregateRoot, IUser, IEntity<int> {
    public override string ToString() {
        return Username;
    }

    public virtual bool IsAdmin { get; set; }

    public virtual string Password { get; set; }

    public virtual string Username { get; set; }
}
