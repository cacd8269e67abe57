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
            using (Window window = new Window(null))
            {
                window.Raise("searchButton", "OnClick", EventArgs.Empty);
                Assert.Contains("Error: " + Constants.NoMasterAvailMsg + "\r\n", window.Messages);
            }
        }
    }
}
