/*
 * Drives the Connect button through three clicks: with no device picked, with the lamp picked, and
 * once more to disconnect. After each click it checks the button text, the connection flag and
 * what the port prints.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace RgbaColorMixingDesktop.Tests
{
    public class ConnectTests
    {
        /// <summary>
        /// Job 3: Connect with no device picked fails; with the lamp picked it connects, and again disconnects.
        /// </summary>
        [Fact]
        public void ConnectConnectsThePickedLampAndAgainDisconnects()
        {
            using (Window window = new Window(Window.Lamp))
            {
                ComboBox list = window.Search();
                Button connect = window.Field<Button>("connectButton");

                // Nothing is selected yet, so the click must fail and leave the button reading
                // Connect.
                window.Raise("connectButton", "OnClick", EventArgs.Empty);
                Assert.Contains("Error: ", window.Messages);
                Assert.Equal(Constants.ConnectValue, connect.Text);
                Assert.False(window.Communication.IsConnectedToRemoteDevice());

                // Index 0 is Kitchen_Lamp, the only device Search listed.
                list.SelectedIndex = 0;
                window.Raise("connectButton", "OnClick", EventArgs.Empty);
                Assert.Equal(Constants.DisconnectValue, connect.Text);
                Assert.True(window.Communication.IsConnectedToRemoteDevice());
                Assert.EndsWith("Kitchen_Lamp connected" + Environment.NewLine, window.Printed);

                // The same button now disconnects. The port prints the disconnect line only while
                // a lamp is connected.
                window.Raise("connectButton", "OnClick", EventArgs.Empty);
                Assert.Equal(Constants.ConnectValue, connect.Text);
                Assert.False(window.Communication.IsConnectedToRemoteDevice());
                Assert.EndsWith("Kitchen_Lamp disconnected" + Environment.NewLine, window.Printed);
            }
        }
    }
}
