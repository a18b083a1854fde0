namespace RallaLix.Model.utils
{
    public static class StringExtensions
    {
        /// <summary>
        /// StringUtils.IsEmpty as an extension of string.
        /// </summary>
        public static bool IsEmpty(this string str)
        {
            return StringUtils.IsEmpty(str);
        }
    }
}
