using System;

namespace NAudio.Utils
{
    /// <summary>
    /// provides methods to convert between decibels and linear values
    /// and vice versa
    /// </summary>
    public class Decibels
    {
        /// <summary>
        /// These are 20 / ln 10 and its inverse, so a linear value of 10 maps to 20 dB and back.
        /// </summary>
        private const double LOG_2_DB = 8.6858896380650365530225783783321;
        private const double DB_2_LOG = 0.11512925464970228420089957273422;

        /// <summary>
        /// converts a linear value to dB
        /// </summary>
        /// <param name="lin">the linear value</param>
        /// <returns>the equivalent value in dB</returns>
        public static double LinearToDecibels(double lin)
        {
            // Zero gives negative infinity and negative input gives NaN.
            return Math.Log(lin) * LOG_2_DB;
        }

        /// <summary>
        /// converts a value in dB to a linear value
        /// </summary>
        /// <param name="dB">the value in dB</param>
        /// <returns>the equivalent linear value</returns>
        public static double DecibelsToLinear(double dB)
        {
            return Math.Exp(dB * DB_2_LOG);
        }
    }
}
