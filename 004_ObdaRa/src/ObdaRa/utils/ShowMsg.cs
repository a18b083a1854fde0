/*
 * Three-valued flag with Yes, No and None, numbered zero to two.
 */
namespace ObdaRa.Utils
{
    public enum ShowMsg
    {
        Yes,
        No,
        None
    }
}
