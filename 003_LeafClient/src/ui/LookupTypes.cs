using LeafClient.CalmeTrovc;

namespace LeafClient.ui
{
    /// <summary>
    /// The window LookupForm reports the chosen contact to.
    /// </summary>
    public interface ILookupContainer
    {
        bool OnLookup(Contact contact);
    }

    /// <summary>
    /// The key a look-up searches by.
    /// </summary>
    public enum LookUpType
    {
        UserId,
        FLName,
        Email
    }

    /// <summary>
    /// The page LookupForm shows.
    /// </summary>
    public enum LookUpPage
    {
        None,
        Progress,
        Select,
        Email
    }
}
