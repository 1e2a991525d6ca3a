/*
 * Rounds a float to a multiple of a step, up, down or to the closest, by dividing by the step,
 * rounding the quotient with Mathf, and scaling back.
 */
using UnityEngine;

namespace TorriVik
{
    public static class FloatExtensions
    {
        public enum ROUNDING
        {
            UP,
            DOWN,
            CLOSEST
        }

        /// <summary>
        /// For 17 with multiple 5, 3.4 gives 15 for CLOSEST and DOWN and 20 for UP; Mathf.Round
        /// sends halves to even, so 12.5 gives 2.5 and returns 10.
        /// </summary>
        public static float ToNearestMultiple(this float f,int multiple, ROUNDING roundTowards = ROUNDING.CLOSEST)
        {
            f = f / multiple;

            switch (roundTowards)
            {
                case ROUNDING.UP:
                    f = Mathf.Ceil(f);
                    break;
                case ROUNDING.DOWN:
                    f = Mathf.Floor(f);
                    break;
                case ROUNDING.CLOSEST:
                    f = Mathf.Round(f);
                    break;
            }

            return (f * multiple);
        }

        public static float ToNearestMultiple(this float f, float multiple, ROUNDING roundTowards = ROUNDING.CLOSEST)
        {
            // Both values become whole hundredths before dividing: 0.37 with multiple 0.05 UP
            // gives 37/5 = 7.4, ceiling 8, then 40/100 = 0.4.
            f = float.Parse((f * 100).ToString("f0"));
            multiple = float.Parse((multiple * 100).ToString("f0"));
            f = f / multiple;


            switch (roundTowards)
            {
                case ROUNDING.UP:
                    f = Mathf.Ceil(f);
                    break;
                case ROUNDING.DOWN:
                    f = Mathf.Floor(f);
                    break;
                case ROUNDING.CLOSEST:
                    f = Mathf.Round(f);
                    break;
            }

            f = (f * multiple);
            return (f / 100);
        }
    }
}
