/*
 * Runs the main window: the user searches for BLE devices, picks one, connects, then clicks a
 * color chart or moves a brightness slider. Each click is normalized to the image, shifted by the
 * chart offsets and passed to RgbaCalculation; the resulting duty cycles are printed and, when a
 * device is connected, sent through the WirelessCommWrapper. The communication object reports
 * search results and connection changes through events. ListDevices and ChangeConnectState
 * re-enter themselves on the UI thread via Invoke, so those events can be handled safely. Handlers
 * catch their own exceptions and report them through ShowMessage, and closing the form
 * unsubscribes and closes the link.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;

namespace RgbaColorMixingDesktop
{
    public partial class RgbaViewController : Form
    {
        #region private variables
        /// <summary>
        /// The wrapper object for Wireless Communication
        /// </summary>
        WirelessCommWrapper rgbaBleCommunication;

        /// <summary>
        /// Used to calculate values from CIE Color Space
        /// </summary>
        RgbaCalculation colorProcessor;

        /// <summary>
        /// Holds the user selected device name
        /// </summary>
        string selectedDevice;

        /// <summary>
        /// The Size of the place the picture is shown in the UI
        /// To be used to derive offsets
        /// </summary>
        int imageXSize;
        /// <summary>
        /// Read once in the constructor and used as divisors to turn click pixels into 0–1 values.
        /// </summary>
        int imageYSize;
        #endregion

        #region public methods
        /// <summary>
        /// To create the UI and register for events
        /// </summary>
        public RgbaViewController()
        {
            // Any failure here is shown in a message box, and fields set after the failing line
            // stay null.
            try
            {
                InitializeComponent();
                // The closing handler is attached here rather than in the designer file.
                FormClosing += new FormClosingEventHandler(RgbaViewController_FormClosing);
                colorProcessor = new RgbaCalculation();
                //RN4020 communication used for phase 1
                rgbaBleCommunication = new RgbaBleCommViaRN4020();
                //To register for 'RF search' responses from the remote device
                rgbaBleCommunication.searchResults += new SearchResult(rgbaBleCommunication_searchResults);
                //To register for connect/disconnect response from the remote device
                rgbaBleCommunication.connectionState += new ConnectionStateChanged(rgbaBleCommunication_connectionState);
                // This must follow InitializeComponent, which creates rgbaGraph. With AutoSize the
                // box takes the image's size, so these numbers follow the loaded image.
                imageXSize = rgbaGraph.Size.Width;
                imageYSize = rgbaGraph.Size.Height;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region private methods

        /// <summary>
        /// To change the connect button based on whether or not it is connected
        /// </summary>
        /// <param name="connected"></param>
        void rgbaBleCommunication_connectionState(bool connected)
        {
            // May be raised off the UI thread, so the button text is changed through
            // ChangeConnectState, which marshals the update.
            try
            {
                if (connected)
                    ChangeConnectState(Constants.DisconnectValue);
                else
                    ChangeConnectState(Constants.ConnectValue);
            }
            catch (Exception ex)
            {
                ShowMessage(ex.Message, true);
            }
        }

        void RgbaViewController_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // A new delegate instance still removes the earlier subscription, because
                // delegates compare equal by target and method.
                rgbaBleCommunication.searchResults -= new SearchResult(rgbaBleCommunication_searchResults);
                rgbaBleCommunication.connectionState -= new ConnectionStateChanged(rgbaBleCommunication_connectionState);
                rgbaBleCommunication.Close();
                // Once this is null, a later search click builds a fresh communication object.
                rgbaBleCommunication = null;
                colorProcessor = null;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// To list all the devices seen
        /// </summary>
        /// <param name="deviceNames"></param>
        void rgbaBleCommunication_searchResults(List<string> deviceNames)
        {
            try
            {
                // A null or empty list is ignored, so the combo box keeps whatever text it already
                // shows.
                if(deviceNames != null && deviceNames.Count > 0)
                    ListDevices(deviceNames.ToArray());
            }
            catch (Exception ex)
            {
                ShowMessage(ex.Message, true);
            }
        }

        /// <summary>
        /// Called when 'Search' is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void searchButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Builds a new communication object and hooks its events when there is none, or
                // when the current one reports no peripheral or a disabled one.
                if (rgbaBleCommunication == null || !rgbaBleCommunication.HasPeripheral() || !rgbaBleCommunication.IsPeripheralEnabled())
                {
                    rgbaBleCommunication = new RgbaBleCommViaRN4020();
                    rgbaBleCommunication.searchResults += new SearchResult(rgbaBleCommunication_searchResults);
                    rgbaBleCommunication.connectionState += new ConnectionStateChanged(rgbaBleCommunication_connectionState);
                }
                // The availability check runs again after rebuilding; if the peripheral is still
                // missing or disabled, the user sees NoMasterAvailMsg instead.
                if (rgbaBleCommunication != null && rgbaBleCommunication.HasPeripheral() && rgbaBleCommunication.IsPeripheralEnabled())
                {
                    // A connected device is disconnected before a new scan. When nothing is
                    // connected and a scan is already showing "Searching...", the click does
                    // nothing.
                    if (rgbaBleCommunication.IsConnectedToRemoteDevice())
                        rgbaBleCommunication.Disconnect(selectedDevice);
                    else
                    {
                        if (listOfDevices.Text.Equals(Constants.SearchString))
                            return;
                    }
                    // Old entries are cleared first, because ListDevices adds results to the list
                    // and never replaces them.
                    listOfDevices.Items.Clear();
                    // A true result only means the scan started; device names arrive later through
                    // the searchResults event.
                    bool response = rgbaBleCommunication.SearchDevices();
                    if (response)
                        listOfDevices.Text = Constants.SearchString;
                    else
                        listOfDevices.Text = Constants.NoDeviceFoundError;
                }
                else
                {
                    ShowMessage(Constants.NoMasterAvailMsg, true);
                }
            }
            catch (Exception ex)
            {
                ShowMessage(ex.Message, true);
            }
        }

        /// <summary>
        /// Called when user chooses an option from the drop down list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void listOfDevices_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The chosen name is kept in selectedDevice and later passed to Connect and
                // Disconnect.
                if (sender != null)
                    selectedDevice = ((ComboBox)sender).SelectedItem.ToString();
            }
            catch (Exception ex)
            {
                ShowMessage(ex.Message, true);
            }
        }

        /// <summary>
        /// Called when connect is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void connectButton_Click(object sender, EventArgs e)
        {
            // Unlike the search click, this path does not recreate the communication object or
            // check HasPeripheral first.
            try
            {
                //If peripheral exists and is enabled
                if (rgbaBleCommunication.IsPeripheralEnabled())
                {
                    //If already connected, disconnect
                    if (rgbaBleCommunication.IsConnectedToRemoteDevice())
                    {
                        bool response = rgbaBleCommunication.Disconnect(selectedDevice);
                        if (response)
                        {
                            // The button is set here on success, and the connectionState event may
                            // set the same text again.
                            connectButton.Text = Constants.ConnectValue;
                        }
                    }
                    else//not connected, then connect
                    {
                        bool response = rgbaBleCommunication.Connect(selectedDevice);
                        if (response)
                        {
                            connectButton.Text = Constants.DisconnectValue;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMessage(ex.Message, true);
            }
        }

        /// <summary>
        /// Called when RGBA graph is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void rgbaGraph_Click(object sender, EventArgs e)
        {
            // PictureBox clicks arrive with MouseEventArgs, so the cast yields pixel coordinates
            // inside the image.
            try
            {
                if (colorProcessor != null)
                {
                    //Calculate the x and y coordinates user selected from click
                    float xVal = ((MouseEventArgs)e).X;
                    float yVal = ((MouseEventArgs)e).Y;
                    //normalize it
                    xVal = xVal / imageXSize;
                    // Screen y grows downward, so it is flipped. A click at (176, 195) on a
                    // 353×391 image gives x=0.4986 and y=1−0.4987=0.5013; after the offsets this
                    // becomes x≈0.408 and y≈0.436.
                    yVal = 1.0f - (yVal / imageYSize);
                    //Factor in the offset from the image
                    xVal -= Constants.offsetX;
                    yVal -= Constants.offsetY;

                    //Calculate duty cycle values
                    bool response = colorProcessor.CalculateDutyCycle(xVal, yVal);
                    // A false result means the point was rejected, and the user is asked to pick
                    // inside the triangle.
                    if (response)
                    {
                        RgbaData result = colorProcessor.Data;
                        if (result != null)
                        {
                            ShowMessage("x=" + xVal.ToString("0.000") + "  y=" + yVal.ToString("0.000") + "\t" +
                                "R=" + result.redDutyCycle.ToString("00000") + "  G=" + result.greenDutyCycle.ToString("00000") +
                                "  B=" + result.blueDutyCycle.ToString("00000") + "  A=" + result.amberDutyCycle.ToString("00000"), false);
                        }
                        // Values are always calculated and printed, but they are sent only while a
                        // device is connected.
                        if (rgbaBleCommunication != null && rgbaBleCommunication.IsConnectedToRemoteDevice())
                            rgbaBleCommunication.TransmitData(result);
                        else
                            ShowMessage(Constants.NoDeviceConnected, true);
                    }
                    else
                    {
                        ShowMessage(Constants.ValueSelectError, true);
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMessage(ex.Message, true);
            }
        }

        /// <summary>
        /// Called when brightness bar is slid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void brightnessBar_Scroll(object sender, EventArgs e)
        {
            try
            {
                // The slider runs from 0 to 100. The returned value is printed, and Data is read
                // afterwards so the printed and sent duty cycles reflect the new setting.
                int val = colorProcessor.setMaxDutyCycle(((TrackBar)sender).Value);
                RgbaData result = colorProcessor.Data;
                if (result != null)
                {
                    ShowMessage(Constants.DutyCycleChange + val.ToString("00000") + "\t" +
                        "R=" + result.redDutyCycle.ToString("00000") + "  G=" + result.greenDutyCycle.ToString("00000") +
                        "  B=" + result.blueDutyCycle.ToString("00000") + "  A=" + result.amberDutyCycle.ToString("00000"), false);
                }
                if (rgbaBleCommunication != null && rgbaBleCommunication.IsConnectedToRemoteDevice())
                    rgbaBleCommunication.TransmitData(result);
                else
                    ShowMessage(Constants.NoDeviceConnected, true);
            }
            catch (Exception ex)
            {
                ShowMessage(ex.Message, true);
            }
        }

        /// <summary>
        /// Shows the message to the user
        /// </summary>
        /// <param name="message"></param>
        /// <param name="error"></param>
        void ShowMessage(string message, bool error)
        {
            try
            {
                // Null or blank messages are dropped. Errors get an "Error: " prefix, and every
                // line ends with CRLF in the read-only log box.
                if (!string.IsNullOrWhiteSpace(message))
                {
                    if (error)
                    {
                         userMessages.AppendText("Error: " + message + "\r\n");
                    }
                    else
                    {
                        userMessages.AppendText(message + "\r\n");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// To list devices found while RF serching
        /// </summary>
        /// <param name="deviceNames"></param>
        void ListDevices(string[] deviceNames)
        {
            try
            {
                // When called from a non-UI thread, this synchronously re-runs itself on the UI
                // thread with the same array.
                if (listOfDevices.InvokeRequired)
                {
                    ListDevicesCallback d = new ListDevicesCallback(ListDevices);
                    this.Invoke(d, new object[] { deviceNames });
                }
                else
                {
                    // The caller guarantees at least one entry. A first entry equal to
                    // NoDeviceFoundError means the search found nothing, so no names are added.
                    if (deviceNames[0].Equals(Constants.NoDeviceFoundError))
                        listOfDevices.Text = Constants.NoDeviceFoundError;
                    else
                    {
                        listOfDevices.Text = Constants.DevicesFoundMsg;
                        listOfDevices.Items.AddRange(deviceNames);
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMessage(ex.Message, true);
            }
        }

        /// <summary>
        /// To modify text of connect button from worker thread
        /// </summary>
        /// <param name="strVal"></param>
        void ChangeConnectState(string strVal)
        {
            try
            {
                // Uses the same marshalling pattern as ListDevices; blank text is ignored, so the
                // button never ends up empty.
                if (connectButton.InvokeRequired)
                {
                    ChangeConnectStatusCallback c = new ChangeConnectStatusCallback(ChangeConnectState);
                    this.Invoke(c, new object[] { strVal });
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(strVal))
                        connectButton.Text = strVal;
                }
            }
            catch (Exception ex)
            {
                ShowMessage(ex.Message, true);
            }
        }

        void RgbaViewController_Load(object sender, EventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// These signatures match ChangeConnectState and ListDevices so the methods can be wrapped
        /// and passed to Invoke.
        /// </summary>
        delegate void ChangeConnectStatusCallback(string strVal);

        delegate void ListDevicesCallback(string[] deviceNames);
    }
}
