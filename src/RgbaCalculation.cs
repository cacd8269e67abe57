using System;
using System.Linq;

namespace RgbaColorMixingDesktop
{
    /// <summary>
    /// Converts a target chromaticity (x, y) into red, green, blue and amber PWM duty cycles. It
    /// uses either the red-green-blue or the red-green-amber triangle.
    /// </summary>
    class RgbaCalculation
    {
        private const int UINT16_MAX = 65535;
        private const int MAX_PERCENT_BRIGHTNESS = 100;
        private Matrix3x3 inputRgbSquareMatrix;
        private Matrix3x3 inputRgaSquareMatrix;
        private float areaRgbTriangle;
        private float areaRgaTriangle;
        /// <summary>
        /// This is the ceiling for every channel. It starts at full PWM scale, and setMaxDutyCycle
        /// rescales it by a brightness percentage.
        /// </summary>
        private int maxDutyCycle = 0;
        private RgbaData data;

        // Calculated & Approximated Values Container.
        private float r, g, b, a;

        /// <summary>
        /// The stored areas truncate to 12740 for RGB (0.1944 * 65535 ≈ 12740.0) and to 983 for RGA
        /// (0.015 * 65535 ≈ 983.02). CheckPointInsideTriangle compares against these integers.
        /// </summary>
        public RgbaCalculation()
        {
            // Max standard range of duty cycle, 65535.
            this.maxDutyCycle = (int)Math.Pow(2, Constants.MAX_PWM_BITS) - 1;
            // Standardized Area, we use RGB triangle, custom defined chromaticity.
            this.areaRgbTriangle = Math.Abs(-0.1944f) * UINT16_MAX;
            // Standardized Area, we use RGA triangle, custom defined chromaticity.
            this.areaRgaTriangle = Math.Abs(0.014999994f) * UINT16_MAX;

            // Pre-calculation of Input RGB square matrix.
            this.inputRgbSquareMatrix = new Matrix3x3();
            // Inverse returns null for a singular matrix. Any edit to these constants must keep
            // the matrix invertible, or every later Multiply call hits a null matrix.
            inputRgbSquareMatrix.M00 = 2.428571443776695;
            inputRgbSquareMatrix.M01 = 0.1315789509801984;
            inputRgbSquareMatrix.M02 = 4;
            inputRgbSquareMatrix.M10 = 1;
            inputRgbSquareMatrix.M11 = 1;
            inputRgbSquareMatrix.M12 = 1;
            inputRgbSquareMatrix.M20 = 0.14285711244660995;
            inputRgbSquareMatrix.M21 = 0.18421053921499428;
            inputRgbSquareMatrix.M22 = 20.00000055879356;
            // Column j has the same layout as the target vector built in CalculateDutyCycle: (x/y,
            // 1, (1 - x - y)/y) for the primary whose output lands in slot j. The inverse maps a
            // target back to per-primary weights.
            inputRgbSquareMatrix = inputRgbSquareMatrix.Inverse();

            // Pre-calculation of Input RGA square matrix.
            this.inputRgaSquareMatrix = new Matrix3x3();
            // Only the third column differs from the RGB matrix, because amber replaces blue in
            // output slot 2.
            inputRgaSquareMatrix.M00 = 2.428571443776695;
            inputRgaSquareMatrix.M01 = 0.1315789509801984;
            inputRgaSquareMatrix.M02 = 0.6551724244241344;
            inputRgaSquareMatrix.M10 = 1;
            inputRgaSquareMatrix.M11 = 1;
            inputRgaSquareMatrix.M12 = 1;
            inputRgaSquareMatrix.M20 = 0.14285711244660995;
            inputRgaSquareMatrix.M21 = 0.18421053921499428;
            inputRgaSquareMatrix.M22 = 0.06896555622182589;
            inputRgaSquareMatrix = inputRgaSquareMatrix.Inverse();

            // Create RGBA data container.
            this.data = new RgbaData();
            this.data.redDutyCycle = 0;
            this.data.greenDutyCycle = 0;
            this.data.blueDutyCycle = 0;
            this.data.amberDutyCycle = 0;
        }
        /// <summary>
        /// Property to return Data class.
        /// </summary>
        public RgbaData Data
        {
            get
            {
                return data;
            }
        }
        /// <summary>
        /// Method to convert duty cycle percentage to max allowed actual data value.
        /// </summary>
        /// <param name="percentDutyCycle">percentage value of duty cycle.</param>
        /// <returns>Actual max value of duty cycle.</returns>
        public int setMaxDutyCycle(int percentDutyCycle)
        {
            try
            {
                // Multiplying before dividing keeps precision. Example: 50 percent of 65535 gives
                // 3276750 / 100 = 32767, while dividing first would give 655 * 50 = 32750.
                maxDutyCycle = percentDutyCycle * ((int)Math.Pow(2, Constants.MAX_PWM_BITS) - 1) / MAX_PERCENT_BRIGHTNESS;
                // Re-applies the fractions saved by the last CalculateDutyCycle to the new ceiling
                // without solving the matrix again. Before any calculation these fractions are
                // zero.
                data.redDutyCycle = (ushort)(r * maxDutyCycle);
                data.greenDutyCycle = (ushort)(g * maxDutyCycle);
                data.blueDutyCycle = (ushort)(b * maxDutyCycle);
                data.amberDutyCycle = (ushort)(a * maxDutyCycle);
                return maxDutyCycle;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Method to calculate RGBA duty cycle with target value and desired areas.
        /// </summary>
        /// <param name="x">x co-ordinate value of target color.</param>
        /// <param name="y">y co-ordinate value of target color.</param>
        /// <returns>True or False.</returns>
        public bool CalculateDutyCycle(float x, float y)
        {
            try
            {
                Vector3 output = null;
                // A result of 0 means the point lies in neither triangle. The switch then matches
                // no case, and the method returns false with Data left unchanged.
                int checkValue = this.CheckPointInsideTriangle(x, y);

                switch (checkValue)
                {
                    case 1: // RGB Triangle.
                        {
                            Vector3 vec = new Vector3();

                            // Builds tristimulus X, Y, Z scaled so that Y = 1: X = x/y and Z = (1
                            // - x - y)/y. Example: (0.3, 0.3) gives (1, 1, 1.333).
                            vec.V0 = x / y;
                            vec.V1 = 1;
                            vec.V2 = (1 - (x + y)) / y;

                            output = inputRgbSquareMatrix.Multiply(vec);

                            // The raw fractions are kept so that setMaxDutyCycle can rescale
                            // without recomputing.
                            r = (float)output.V0;
                            g = (float)output.V1;
                            b = (float)output.V2;
                            // Amber and its stored fraction are both zeroed, so a later rescale
                            // keeps amber off.
                            a = 0;
                            data.redDutyCycle = (ushort)(output.V0 * maxDutyCycle);
                            data.greenDutyCycle = (ushort)(output.V1 * maxDutyCycle);
                            data.blueDutyCycle = (ushort)(output.V2 * maxDutyCycle);
                            data.amberDutyCycle = 0;

                            // Clamps after scaling, since a weight above 1 would exceed the
                            // ceiling.
                            OverflowUnderflowCheck();
                            return true;
                        }
                    case 2: // RGA Triangle.
                        {
                            Vector3 vec = new Vector3();

                            vec.V0 = x / y;
                            vec.V1 = 1;
                            vec.V2 = (1 - (x + y)) / y;

                            output = inputRgaSquareMatrix.Multiply(vec);

                            r = (float)output.V0;
                            g = (float)output.V1;
                            // Blue is off in this triangle; the third output of the matrix drives
                            // amber instead.
                            b = 0;
                            a = (float)output.V2;
                            data.redDutyCycle = (ushort)(output.V0 * maxDutyCycle);
                            data.greenDutyCycle = (ushort)(output.V1 * maxDutyCycle);
                            data.blueDutyCycle = 0;
                            data.amberDutyCycle = (ushort)(output.V2 * maxDutyCycle);

                            OverflowUnderflowCheck();
                            return true;
                        }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return false;
        }
        /// <summary>
        /// Method to check the validity of a point with in traingle.
        /// </summary>
        /// <param name="Px">x co-ordinate value of target color.</param>
        /// <param name="Py">y co-ordinate value of target color.</param>
        /// <returns>Returns value 0(default), 1(RGB), 2(RGA).</returns>
        private byte CheckPointInsideTriangle(float Px, float Py)
        {
            try
            {
                float Area;

                // Returns early only when both coordinates are negative; every other point goes on
                // to the area tests.
                if (Px < 0 && Py < 0)
                    return 0;

                // Check RGB Triangle.
                /*
                // RGB Chromaticity triangle co-ordinates.
                // For different chip vendors, the values are different
                // from following.
                // Cree:
                // red: 0.71v, 0.29v
                // green: 0.20v, 0.70v
                // blue: 0.16v, 0.04v
                // Eve Ultra Series:
                // red: 0.676471, 0.321429
                // green: 0.242647, 0.682143
                // blue: 0.156863, 0.0428571
                */
                // Area of Triangle.
                // https://www.mathsisfun.com/geometry/triangle-area.html
                Area = Math.Abs((Px * 0.48f + Constants.Gx * (Constants.Ry - Py) +
                    Constants.Rx * (Py - Constants.Gy)) / 2.0f);
                // Each term is the shoelace area of the point and two vertices. The three sum to
                // the full triangle area only when the point is inside or on an edge, and exceed
                // it outside.
                Area += Math.Abs((Px * 0.24f + Constants.Rx * (Constants.By - Py) +
                    Constants.Bx * (Py - Constants.Ry)) / 2.0f);
                Area += Math.Abs((Px * -0.72f + Constants.Bx * (Constants.Gy - Py) +
                    Constants.Gx * (Py - Constants.By)) / 2.0f);
                // The sum is scaled by 65535 and truncated to int, so it must land on the same
                // integer as the stored area. For example, 12740.9 still matches 12740.
                Area *= UINT16_MAX;
                // RGB is tested first, so a point inside both triangles is handled as RGB.
                if ((int)Area == (int)this.areaRgbTriangle)
                    return 1;

                // Check RGA Triangle.
                /*
                // RGA Chromaticity triangle co-ordinates.
                // For different chip vendors, the values are different
                // from following.
                // Cree:
                // red: 0.71v, 0.29v
                // green: 0.58v, 0.38v
                // amber: 0.76v, 0.10v
                // Royal Blue Chip:
                // red: 0.63v, 0.35v
                // green: 0.43v, 0.52v
                // amber: 0.65v, 0.32v
                */
                // Area of Triangle.
                // https://www.mathsisfun.com/geometry/triangle-area.html
                Area = Math.Abs((Px * 0.48f + Constants.Gx * (Constants.Ry - Py) +
                    Constants.Rx * (Py - Constants.Gy)) / 2.0f);
                // The first term repeats the red-green edge, which both triangles share.
                Area += Math.Abs((Px * -0.30f + Constants.Rx * (Constants.Ay - Py) +
                    Constants.Ax * (Py - Constants.Ry)) / 2.0f);
                Area += Math.Abs((Px * -0.18f + Constants.Ax * (Constants.Gy - Py) +
                    Constants.Gx * (Py - Constants.Ay)) / 2.0f);
                Area *= UINT16_MAX;
                if ((int)Area == (int)this.areaRgaTriangle)
                    return 2;
                return 0;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Method to maintain the check for overflow and underflow values for data.
        /// </summary>
        private void OverflowUnderflowCheck()
        {
            try
            {
                // The ceiling can sit below full scale after setMaxDutyCycle, so each channel is
                // capped to it.
                if (data.redDutyCycle > maxDutyCycle)
                    data.redDutyCycle = (ushort)(maxDutyCycle);
                else if (data.redDutyCycle < 0)
                    data.redDutyCycle = 0;

                if (data.greenDutyCycle > maxDutyCycle)
                    data.greenDutyCycle = (ushort)(maxDutyCycle);
                else if (data.greenDutyCycle < 0)
                    data.greenDutyCycle = 0;

                if (data.blueDutyCycle > maxDutyCycle)
                    data.blueDutyCycle = (ushort)(maxDutyCycle);
                else if (data.blueDutyCycle < 0)
                    data.blueDutyCycle = 0;

                if (data.amberDutyCycle > maxDutyCycle)
                    data.amberDutyCycle = (ushort)(maxDutyCycle);
                else if (data.amberDutyCycle < 0)
                    data.amberDutyCycle = 0;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
