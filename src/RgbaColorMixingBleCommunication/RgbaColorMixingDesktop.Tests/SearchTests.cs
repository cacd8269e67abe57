/*
 * Runs Search against three peripheral settings: a lamp beside a device with another service,
 * nothing in range, and no dongle while the window opens.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace RgbaColorMixingDesktop.Tests
{
    public class SearchTests
    {
        /// <summary>
        /// Job 2: Search lists the lamp by its name and leaves out the device without the lamp service.
        /// </summary>
        [Fact]
        public void SearchListsTheLampsByName()
        {
            using (Window window = new Window(Window.Lamp + ";" + Window.HeartRate))
            {
                ComboBox list = window.Search();
                Assert.Equal(Constants.DevicesFoundMsg, list.Text);
                Assert.Equal(new[] { "Kitchen_Lamp" }, list.Items.Cast<string>());
            }
        }

        [Fact]
        public void SearchWithNothingInRangeSaysNoDevicesFound()
        {
            // The variable is set but empty, which means a dongle with no peripherals, so the scan
            // must report that no devices were found.
            using (Window window = new Window(""))
            {
                ComboBox list = window.Search();
                Assert.Equal(Constants.NoDeviceFoundError, list.Text);
                Assert.Empty(list.Items);
            }
        }

        [Fact]
        public void SearchOnceTheDongleIsPluggedInListsTheLamp()
        {
            using (Window window = new Window(null))
            {
                // Set after the window opened with no port, so the lamp is found only if Search
                // looks for the dongle again.
                Environment.SetEnvironmentVariable(Window.Variable, Window.Lamp);
                Assert.Equal(new[] { "Kitchen_Lamp" }, window.Search().Items.Cast<string>());
            }
        }
    }
}
