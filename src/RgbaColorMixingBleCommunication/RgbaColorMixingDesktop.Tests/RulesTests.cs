/*
 * Tests the colour rules and the 3x3 matrix without the window. The rules tests cover which
 * triangle a chromaticity point falls in, the sum of the duty cycles, and brightness scaling; the
 * matrix tests cover inversion.
 */
using Xunit;

namespace RgbaColorMixingDesktop.Tests
{
    public class RgbaCalculationTests
    {
        [Fact]
        public void APointInTheRgbTriangleMixesRedGreenAndBlueToTheFullDutyCycle()
        {
            RgbaCalculation calculation = new RgbaCalculation();
            Assert.True(calculation.CalculateDutyCycle(0.314f, 0.359f));
            RgbaData data = calculation.Data;
            // The range lets the three channels lose up to three counts to rounding below 65535.
            // The window test's 17107 + 45995 + 2431 = 65533 falls inside it.
            Assert.InRange(data.redDutyCycle + data.greenDutyCycle + data.blueDutyCycle, 65532, 65535);
            Assert.Equal(0, data.amberDutyCycle);
        }

        [Fact]
        public void APointInTheRgaTriangleMixesRedGreenAndAmber()
        {
            RgbaCalculation calculation = new RgbaCalculation();
            Assert.True(calculation.CalculateDutyCycle(0.388f, 0.541f));
            RgbaData data = calculation.Data;
            Assert.Equal(0, data.blueDutyCycle);
            Assert.True(data.redDutyCycle > 0 && data.greenDutyCycle > 0 && data.amberDutyCycle > 0);
        }

        [Fact]
        public void APointOutsideBothTrianglesIsRefused()
        {
            // The point (0.05, 0.05) lies in neither triangle, so CalculateDutyCycle must return
            // false.
            Assert.False(new RgbaCalculation().CalculateDutyCycle(0.05f, 0.05f));
        }

        [Fact]
        public void SetMaxDutyCycleScalesWhatWasComputed()
        {
            RgbaCalculation calculation = new RgbaCalculation();
            calculation.CalculateDutyCycle(0.314f, 0.359f);
            int red = calculation.Data.redDutyCycle;
            int green = calculation.Data.greenDutyCycle;
            int blue = calculation.Data.blueDutyCycle;

            // 32767 is 65535 / 2 in integer division. Each channel may round either way, so the
            // check allows one count on either side of half.
            Assert.Equal(32767, calculation.setMaxDutyCycle(50));
            Assert.InRange(calculation.Data.redDutyCycle, red / 2 - 1, red / 2 + 1);
            Assert.InRange(calculation.Data.greenDutyCycle, green / 2 - 1, green / 2 + 1);
            Assert.InRange(calculation.Data.blueDutyCycle, blue / 2 - 1, blue / 2 + 1);
        }
    }

    public class Matrix3x3Tests
    {
        private static Matrix3x3 Of(double m00, double m01, double m02, double m10, double m11, double m12, double m20, double m21, double m22)
        {
            Matrix3x3 m = new Matrix3x3();
            m.M00 = m00; m.M01 = m01; m.M02 = m02;
            m.M10 = m10; m.M11 = m11; m.M12 = m12;
            m.M20 = m20; m.M21 = m21; m.M22 = m22;
            return m;
        }

        [Fact]
        public void TheInverseTimesTheMatrixIsTheIdentity()
        {
            // Its determinant is 4·13 − 7·7 + 2·3 = 9, so an inverse exists. The 9 passed to
            // Assert.Equal is the number of decimal places compared.
            Matrix3x3 m = Of(4, 7, 2, 3, 6, 1, 2, 5, 3);
            Matrix3x3 product = m.Inverse().Multiply(m);
            double[] actual = { product.M00, product.M01, product.M02, product.M10, product.M11, product.M12, product.M20, product.M21, product.M22 };
            double[] identity = { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
            for (int i = 0; i < 9; i++)
                Assert.Equal(identity[i], actual[i], 9);
        }

        [Fact]
        public void ASingularMatrixHasNoInverse()
        {
            // The second row is twice the first, so the determinant is zero and Inverse must
            // return null.
            Assert.Null(Of(1, 2, 3, 2, 4, 6, 1, 1, 1).Inverse());
        }
    }
}
