/*
 * Checks that closing the window ends the lamp connection and closes its serial port, which is
 * read through reflection.
 */
using System;
using System.IO.Ports;
using System.Reflection;
using Xunit;

namespace RgbaColorMixingDesktop.Tests
{
    public class CloseTests
    {
        /// <summary>
        /// Job 6: closing the window disconnects the lamp and closes the port.
        /// </summary>
        [Fact]
        public void ClosingTheWindowDisconnectsAndReleasesThePort()
        {
            using (Window window = new Window(Window.Lamp))
            {
                window.ConnectFirst();
                // Fetched before Close so the test still holds the port the window used. GetValue
                // throws if the window's communication object is not an RgbaBleCommViaRN4020.
                SerialPort port = (SerialPort)typeof(RgbaBleCommViaRN4020)
                    .GetField("rn4020MasterDevice", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window.Communication);

                window.Form.Close();
                Assert.EndsWith("Kitchen_Lamp disconnected" + Environment.NewLine, window.Printed);
                Assert.False(port.IsOpen);
            }
        }
    }
}
