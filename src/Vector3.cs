/*
 * Holds three double components, each starting at 0.0, read and written through V0, V1 and V2.
 * Matrix3x3.Multiply takes one and returns a new one. RgbaCalculation fills one from chromaticity
 * x and y as x / y, 1 and (1 - x - y) / y before multiplying it by an inverted matrix.
 */
namespace RgbaColorMixingDesktop
{
    public class Vector3
    {
        /// <summary>
        /// First component.
        /// </summary>
        public double V0
        {
            get
            {
                return v0;
            }
            set
            {
                v0 = value;
            }
        }
        /// <summary>
        /// Second component.
        /// </summary>
        public double V1
        {
            get
            {
                return v1;
            }
            set
            {
                v1 = value;
            }
        }
        /// <summary>
        /// Third component.
        /// </summary>
        public double V2
        {
            get
            {
                return v2;
            }
            set
            {
                v2 = value;
            }
        }
        private double v0 = 0.0;
        private double v1 = 0.0;
        private double v2 = 0.0;
    }
}
