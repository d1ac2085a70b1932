namespace CALLAREL.Standard.Managers
{
    /// <summary>
    /// Registered as a singleton by the setup; no screen reads users through it yet.
    /// </summary>
    public class UserManager
    {
    }
}
