using System.Globalization;

namespace Tool.Utils
{
    public static class StringExtension
    {
        /// <summary>
        /// A reply body as a plain value: null becomes empty, surrounding blanks and quotes go.
        /// </summary>
        public static string AutoCheckString(this string str)
        {
            return (str ?? "").Trim().Trim('"');
        }

        /// <summary>
        /// The number in the text, or 0 when it holds none.
        /// </summary>
        public static double TryParseDouble(this string str)
        {
            double value;
            return double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
        }
    }
}
