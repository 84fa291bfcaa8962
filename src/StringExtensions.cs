/*
 * Fixed-width string helper.
 */
namespace DPSCli
{
    public static class StringExtensions
    {
        /// <summary>
        /// Pads to exactly maxLength. Longer text is cut to maxLength-3 characters plus '...', so
        /// 'abcdefgh' with maxLength 6 gives 'abc...'.
        /// </summary>
        public static string FixLength(this string data, int maxLength)
        {
            if (string.IsNullOrEmpty(data))
                return " ".PadRight(maxLength);

            return (data.Length <= maxLength) ? data.PadRight(maxLength) : data.Substring(0, maxLength - 3) + "...";
        }
    }
}
