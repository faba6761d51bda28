namespace Mai.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// True for null and for "".
        /// </summary>
        public static bool IsNullOrEmpty(this string text)
        {
            return string.IsNullOrEmpty(text);
        }
    }
}
