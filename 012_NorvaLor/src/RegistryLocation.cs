/*
 * Defines a four-member enumeration naming the locations that callers can select.
 */
namespace NorvaLor
{
    public enum RegistryLocation
    {
        /// <summary>
        /// Values follow declaration order, User 0 through AutoRun 3, so reordering changes stored
        /// numbers.
        /// </summary>
        User, DefUser, Machine, AutoRun
    }

}
