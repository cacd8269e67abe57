using System;
using System.Windows.Forms;
using Xunit;

namespace RgbaColorMixingDesktop.Tests
{
    public class BrightnessTests
    {
        /// <summary>
        /// Job 5: the slider at 50 halves the duty cycles, shows them and writes them to the lamp.
        /// </summary>
        [Fact]
        public void TheSliderScalesShowsAndWritesTheDutyCycles()
        {
            using (Window window = new Window(Window.Lamp))
            {
                window.ConnectFirst();
                window.ClickGraph(143, 225);
                int printed = window.Printed.Length;

                window.Field<TrackBar>("brightnessBar").Value = 50;
                window.Raise("brightnessBar", "OnScroll", EventArgs.Empty);
                // A value of 50 gives 65535 * 50 / 100 = 32767, and each channel halves with the
                // fraction dropped: 17107 becomes 8553.
                Assert.EndsWith("Duty_Cycle = 32767\tR=08553  G=22997  B=01215  A=00000\r\n", window.Messages);
                Assert.Equal(Window.Written(8553, 22997, 1215, 0), window.Printed.Substring(printed));
            }
        }
    }
}
