using System;
using Xunit;

namespace RgbaColorMixingDesktop.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Job 1: the window finds and sets up the dongle; with none, Search says so.
        /// </summary>
        [Fact]
        public void OpeningTheWindowSetsUpTheDongle_WithoutOneSearchSaysNoMaster()
        {
            using (Window window = new Window(Window.Lamp))
            {
                Assert.True(window.Communication.HasPeripheral());
                Assert.True(window.Communication.IsPeripheralEnabled());
            }
            // Passing null means no dongle, so Search reports NoMasterAvailMsg.
            using (Window window = new Window(null))
            {
                window.Raise("searchButton", "OnClick", EventArgs.Empty);
                Assert.Contains("Error: " + Constants.NoMasterAvailMsg + "\r\n", window.Messages);
            }
        }

        /// <summary>
        /// Job 1: a port that another program holds, listed before the dongle's, is passed over.
        /// </summary>
        [Fact]
        public void APortInUseBeforeTheDongle_IsPassedOver()
        {
            // Marks COM1 as held, so opening it fails and the constructor must move on to the next
            // port.
            Environment.SetEnvironmentVariable("SERIAL_PORTS_IN_USE", "COM1");
            Environment.SetEnvironmentVariable(Window.Variable, Window.Lamp);
            try
            {
                RgbaBleCommViaRN4020 communication = new RgbaBleCommViaRN4020();
                Assert.True(communication.HasPeripheral());
                Assert.True(communication.IsPeripheralEnabled());
                communication.Close();
            }
            finally
            {
                // Cleared even when the test fails so later tests see every port free.
                Environment.SetEnvironmentVariable("SERIAL_PORTS_IN_USE", null);
            }
        }
    }
}
