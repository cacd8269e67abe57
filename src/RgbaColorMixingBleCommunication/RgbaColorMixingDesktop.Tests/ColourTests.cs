/*
 * Clicks points of the colour graph and checks two things: the message box, and the characteristic
 * writes the port prints. It does this with a connected lamp and with none.
 */
using Xunit;

namespace RgbaColorMixingDesktop.Tests
{
    public class ColourTests
    {
        /// <summary>
        /// Job 4: a click in the RGB or the RGA triangle shows the duty cycles and writes them to the lamp;
        /// one outside both writes nothing.
        /// </summary>
        [Fact]
        public void AClickOnTheGraphShowsAndWritesTheDutyCycles()
        {
            using (Window window = new Window(Window.Lamp))
            {
                window.ConnectFirst();
                // Saves how much output came before, so Substring compares only what this click
                // wrote. Written also fixes the order of the writes: red, green, blue, amber.
                int printed = window.Printed.Length;
                window.ClickGraph(143, 225);
                // The three duty cycles add to 17107 + 45995 + 2431 = 65533, and amber is zero.
                Assert.EndsWith("x=0.314  y=0.359\tR=17107  G=45995  B=02431  A=00000\r\n", window.Messages);
                Assert.Equal(Window.Written(17107, 45995, 2431, 0), window.Printed.Substring(printed));

                printed = window.Printed.Length;
                window.ClickGraph(169, 154);
                Assert.Equal(Window.Written(10775, 28726, 0, 26032), window.Printed.Substring(printed));

                printed = window.Printed.Length;
                window.ClickGraph(20, 20);
                Assert.EndsWith("Error: " + Constants.ValueSelectError + "\r\n", window.Messages);
                // An unchanged length means no write reached the lamp.
                Assert.Equal(printed, window.Printed.Length);
            }
        }

        [Fact]
        public void AClickWithNoLampConnectedShowsTheDutyCyclesAndSaysSo()
        {
            using (Window window = new Window(Window.Lamp))
            {
                window.ClickGraph(143, 225);
                Assert.EndsWith("x=0.314  y=0.359\tR=17107  G=45995  B=02431  A=00000\r\nError: " + Constants.NoDeviceConnected + "\r\n", window.Messages);
                // Empty because no connect ran, so the port printed nothing at all.
                Assert.Equal("", window.Printed);
            }
        }
    }
}
