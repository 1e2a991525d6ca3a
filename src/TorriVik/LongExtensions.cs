using System.Globalization;

namespace TorriVik
{
    public static class LongExtensions
    {
        private static readonly string[] SizeUnits = { "B", "KB", "MB", "GB", "TB" };

        /// <summary>
        /// A byte count as a readable size in 1024 steps: 1536 gives "1.5 KB", 1572864 "1.5 MB".
        /// Bytes are shown whole. precise shows two decimals instead of one.
        /// </summary>
        public static string ToPrettySize(this long bytes, bool precise = false)
        {
            double size = bytes;
            int unit = 0;
            while (System.Math.Abs(size) >= 1024 && unit < SizeUnits.Length - 1)
            {
                size /= 1024;
                unit++;
            }
            string format = unit == 0 ? "0" : (precise ? "0.00" : "0.0");
            return size.ToString(format, CultureInfo.InvariantCulture) + " " + SizeUnits[unit];
        }
    }
}
