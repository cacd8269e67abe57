/*
 * Finds an RN4020 module among the serial ports and drives it as a BLE central through text
 * commands: it scans, probes and connects to peripherals, and writes four duty-cycle
 * characteristics. Each command is written and then followed by a fixed sleep. Meanwhile
 * rn4020MasterDevice_DataReceived parses replies on the serial port's event thread, sets the
 * shared flags and fills foundDevices. Callers reset a flag, send, wait, then read the flag back,
 * so a result holds only if its reply arrived within the wait. SearchDevices starts a scan plus a
 * timer whose handler filters the found devices and raises searchResults.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Timers;

namespace RgbaColorMixingDesktop
{
    class RgbaBleCommViaRN4020 : WirelessCommWrapper
    {
        /// <summary>
        /// Set by the constructor's port probe and cleared by Close; every command and reply goes
        /// through it.
        /// </summary>
        private SerialPort rn4020MasterDevice = null;
        /// <summary>
        /// Scan results appended by the data handler and cleared at each search, then probed and
        /// pruned when the scan timer fires; Connect looks names up here.
        /// </summary>
        private List<BleDeviceInfo> foundDevices = null;
        /// <summary>
        /// Fires after Constants.SCAN_INTERVAL; its handler stops it first, since a Timer repeats
        /// by default.
        /// </summary>
        private System.Timers.Timer scanTimer = null;
        /// <summary>
        /// True once a port answered the model query with text containing Constants.ModelName.
        /// </summary>
        private bool hasPeripheral = false;
        /// <summary>
        /// True after BleMasterInitialize finishes its command sequence; SearchDevices needs it
        /// together with hasPeripheral.
        /// </summary>
        private bool bleEnabled = false;
        /// <summary>
        /// Written by the data handler on connect and disconnect notices; Connect and Disconnect
        /// read it after their waits.
        /// </summary>
        private bool connectedToRemoteDevice = false;
        /// <summary>
        /// Reset by a caller before its commands and set by the data handler from success, failure
        /// or reboot replies; the latest such reply seen wins.
        /// </summary>
        private bool commandSuccessful = false;
        /// <summary>
        /// Result of one device's service probe in scanTimer_Elapsed: cleared before the device's
        /// services are listed, set by the data handler when a reply names Constants.ServiceUuid.
        /// </summary>
        private bool serviceSupported = false;

        /// <summary>
        /// Raised from the scan timer's thread with the display strings of supported devices, or
        /// with a single Constants.NoDeviceFoundError entry.
        /// </summary>
        public event SearchResult searchResults;
        /// <summary>
        /// Raised from the serial event thread with true on a connect notice and false on a
        /// disconnect notice, including the short connections made while probing services during a
        /// scan.
        /// </summary>
        public event ConnectionStateChanged connectionState;

        public RgbaBleCommViaRN4020()
        {
            // Opens each serial port in turn at Constants.BAUD_RATE, asks for the model and keeps
            // the first port whose reply contains Constants.ModelName; that port is reset into
            // central mode before the data handler is attached. Ports that fail to open are
            // skipped, and ports that stay silent or answer otherwise are closed.
            try
            {
                string[] portNames;
                string readBuffer;

                if (this.foundDevices == null)
                    this.foundDevices = new List<BleDeviceInfo>();
                if (this.scanTimer == null)
                {
                    this.scanTimer = new System.Timers.Timer(Constants.SCAN_INTERVAL);
                    this.scanTimer.Elapsed += new ElapsedEventHandler(scanTimer_Elapsed);
                }

                // Initialize & configure RN4020.
                if (this.rn4020MasterDevice == null)
                {
                    portNames = SerialPort.GetPortNames();
                    if (portNames != null)
                    {
                        // Traverse all serial ports to find RN4020.
                        foreach (string port in portNames)
                        {
                            this.rn4020MasterDevice = new SerialPort(port, Constants.BAUD_RATE);
                            if (this.rn4020MasterDevice != null && !this.rn4020MasterDevice.IsOpen)
                            {
                                try
                                {
                                    this.rn4020MasterDevice.Open();
                                }
                                catch (Exception e) when (e is UnauthorizedAccessException || e is System.IO.IOException)
                                {
                                    // Port busy or inaccessible: try the next one.
                                    this.rn4020MasterDevice = null;
                                    continue;
                                }
                                // Print device info.
                                this.SendCommand(Constants.GetModel);
                                // A second CMD_EXEC_TIME on top of SendCommand's own wait gives
                                // the module time to answer before BytesToRead is checked.
                                Thread.Sleep(Constants.CMD_EXEC_TIME);
                                // No bytes means nothing answered on this port, so it is closed
                                // and the loop moves on.
                                if (this.rn4020MasterDevice.BytesToRead <= 0)
                                {
                                    this.rn4020MasterDevice.Close();
                                    continue;
                                }
                                readBuffer = this.rn4020MasterDevice.ReadExisting();
                                // The reply only has to contain Constants.ModelName somewhere; any
                                // other text rejects the port.
                                if (!string.IsNullOrWhiteSpace(readBuffer) && readBuffer.Contains(Constants.ModelName))
                                {
                                    this.hasPeripheral = true;
                                    // Drops the rest of the model reply so it does not mix with
                                    // the replies to the setup commands.
                                    this.rn4020MasterDevice.DiscardInBuffer();
                                    this.BleMasterInitialize();
                                    // Attached only after setup, so the reset and reboot replies
                                    // are never parsed as scan or state lines.
                                    this.rn4020MasterDevice.DataReceived += new SerialDataReceivedEventHandler(rn4020MasterDevice_DataReceived);
                                    break;
                                }
                                else
                                    this.rn4020MasterDevice.Close();
                            }
                            this.rn4020MasterDevice = null;
                        }
                        // Forces both flags false when no port was kept, which makes SearchDevices
                        // return false without sending anything.
                        if (this.rn4020MasterDevice == null)
                        {
                            this.hasPeripheral = false;
                            this.bleEnabled = false;
                        }
                    }
                    else
                    {
                        this.hasPeripheral = false;
                        this.bleEnabled = false;
                    }
                }
            }
            catch (Exception e)
            {
                this.rn4020MasterDevice.Close();
                throw e;
            }
        }

        /// <summary>
        /// Method to enable RN4020.
        /// </summary>
        private void BleMasterInitialize()
        {
            try
            {
                // Sends factory reset, central role, clear private services and reboot in that
                // order, each with its own wait. It then waits once more for the reboot and
                // discards both buffers. bleEnabled is set only if none of these writes threw.
                this.SendCommand(Constants.FactoryReset);
                this.SendCommand(Constants.CentralDevice);
                this.SendCommand(Constants.ClearPrivateServices);
                this.SendCommand(Constants.RebootRN4020);
                Thread.Sleep(Constants.CMD_EXEC_TIME);
                this.rn4020MasterDevice.DiscardInBuffer();
                this.rn4020MasterDevice.DiscardOutBuffer();
                this.bleEnabled = true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Callback function For Device Search.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event args class.</param>
        private void scanTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                List<string> resultList = new List<string>();

                // Stopped first so the repeating timer does not fire again while the slow
                // per-device probing below runs.
                this.scanTimer.Stop();
                // Ends the scan before foundDevices is walked, since observer lines appended
                // during the foreach would break the enumeration.
                this.rn4020MasterDevice.WriteLine(Constants.StopScan);

                foreach (BleDeviceInfo bd in foundDevices)
                {
                    // Devices whose advertisement already carried Constants.ServiceUuid skip the
                    // probe. Each other device is connected to and asked for its client services,
                    // then tagged ServiceUuid or NotSupportedMsg from the serviceSupported flag
                    // the handler set during the wait. Entries with a blank address are not probed
                    // and keep the service value parsed from their advertisement.
                    if (!string.IsNullOrWhiteSpace(bd.address) && !Constants.ServiceUuid.Equals(bd.service))
                    {
                        this.serviceSupported = false;

                        this.SendCommand(Constants.ConnectToDevice + bd.address);
                        this.SendCommand(Constants.ClientServices);
                        Thread.Sleep(Constants.CMD_EXEC_TIME);
                        if (serviceSupported)
                            bd.service = Constants.ServiceUuid;
                        else
                            bd.service = Constants.NotSupportedMsg;
                        this.SendCommand(Constants.DisconnectFromDevice);
                    }
                }

                // RemoveUnsupportedDevices removes entries whose service is blank or
                // NotSupportedMsg, so only devices tagged as supported remain.
                this.foundDevices.RemoveAll(RemoveUnsupportedDevices);

                foreach (BleDeviceInfo bd in foundDevices)
                {
                    // Shows the name when there is one and otherwise the address; Connect accepts
                    // either string back.
                    if (!string.IsNullOrWhiteSpace(bd.name))
                        resultList.Add(bd.name);
                    else if(!string.IsNullOrWhiteSpace(bd.address))
                        resultList.Add(bd.address);
                }
                // An empty result still yields one entry, Constants.NoDeviceFoundError, so
                // subscribers always receive a non-empty list.
                if(resultList.Count() <= 0)
                    resultList.Add(Constants.NoDeviceFoundError);
                this.searchResults(resultList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Callback action for every data received event of serial port.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event args class.</param>
        private void rn4020MasterDevice_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // Reads one line per event. The branches below are tested in order and only the
                // first match acts, so a line holding both a success marker and the service UUID
                // only sets commandSuccessful.
                string readBuffer = this.rn4020MasterDevice.ReadLine();
                UInt16 parsePos = 0;
                BleDeviceInfo bd;

                if (readBuffer.Contains(Constants.ResponseSuccess))
                {
                    this.commandSuccessful = true;
                }
                else if (readBuffer.Contains(Constants.ResponseFail))
                {
                    this.commandSuccessful = false;
                }
                else if (readBuffer.Contains(Constants.ConnectedToDevice))
                {
                    this.connectedToRemoteDevice = true;
                    this.connectionState(true);
                }
                else if (readBuffer.Contains(Constants.DisconnectedFromDevice))
                {
                    this.connectedToRemoteDevice = false;
                    this.connectionState(false);
                }
                else if (readBuffer.Contains(Constants.RebootResponse) || readBuffer.Contains(Constants.RebootCmdResponse))
                {
                    this.commandSuccessful = true;
                }
                else if (readBuffer.Length >= 17 && readBuffer[12] == ',' && readBuffer.Contains('-'))
                {
                    /** Observer Data Message Format
                     * ADRS,RSSI,DeviceName
                     * 012345678901,-43,DeviceName
                     *              (P:12)  (P:15)
                     **/
                    parsePos = 0;
                    bd = new BleDeviceInfo();
                    bd.address = readBuffer.Substring(0, 12);
                    parsePos = 15;
                    do
                    {
                        if (parsePos >= readBuffer.Length)
                            break;
                        if (readBuffer[parsePos++] == ',')
                            break;
                    } while (true);
                    // Worked example: with "Lamp" at indices 15 to 18 and a comma at 19, the loop
                    // exits with parsePos 20, so the length is 20 - 16 = 4. A comma right at index
                    // 15 gives length 0 and a null name.
                    if ((parsePos - 16) > 0)
                        bd.name = readBuffer.Substring(15, (parsePos - 16));
                    else
                        bd.name = null;
                    // An advertisement that already names the service UUID marks the device as
                    // supported, so the scan timer skips probing it.
                    if (readBuffer.Contains(Constants.ServiceUuid))
                        bd.service = Constants.ServiceUuid;
                    else
                        bd.service = null;
                    // Repeated advertisements for one address are appended as separate entries.
                    this.foundDevices.Add(bd);
                }
                else if (readBuffer.Contains(Constants.ServiceUuid))
                {
                    // Lines naming the service UUID that matched no branch above set the flag that
                    // scanTimer_Elapsed reads after listing a device's services.
                    this.serviceSupported = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// This method gives boolean value if the filter is satisfied
        /// in given Bluetooth Device Information class.
        /// </summary>
        /// <param name="bd">BleDeviceInfo class.</param>
        private static bool RemoveUnsupportedDevices(BleDeviceInfo bd)
        {
            try
            {
                // Returns false, which keeps the entry, only when the service is non-blank and not
                // NotSupportedMsg; a null service means removal.
                if (!string.IsNullOrWhiteSpace(bd.service) &&
                    !bd.service.Equals(Constants.NotSupportedMsg))
                    return false;
                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Method to send basic command to RN4020
        /// </summary>
        /// <param name="command">ASCII command.</param>
        private void SendCommand(string command)
        {
            try
            {
                // Blank commands are ignored. Every sent command is followed by CMD_EXEC_TIME so
                // the data handler can see the reply before the caller checks a flag.
                if (!string.IsNullOrWhiteSpace(command))
                {
                    this.rn4020MasterDevice.WriteLine(command);
                    Thread.Sleep(Constants.CMD_EXEC_TIME);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// This method writes Characteristic with specified value.
        /// </summary>
        /// <param name="command">Command string along with Characteritic ID.</param>
        /// <param name="value">UInt16 data.</param>
        private void WriteCharacteristic(string command, UInt16 value)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(command))
                {
                    // Swaps the two bytes and appends them as four uppercase hex digits: 0x1234
                    // becomes 0x3412 and is sent as "3412", and 0x0001 is sent as "0100".
                    // WRITE_INTERVAL then spaces the writes.
                    byte LSB = (byte)((value >> 8) & 0x00FF);
                    value = (UInt16)(((value << 8) & 0xFF00) | LSB);
                    this.rn4020MasterDevice.WriteLine(command + value.ToString("X4"));
                    Thread.Sleep(Constants.WRITE_INTERVAL);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// This method returns boolean value of BLE module status.
        /// </summary>
        /// <returns>True or False.</returns>
        public bool HasPeripheral()
        {
            return this.hasPeripheral;
        }
        /// <summary>
        /// This method returns boolean value if BLE module is enabled for Master mode
        /// else will return False.
        /// </summary>
        /// <returns>True or False.</returns>
        public bool IsPeripheralEnabled()
        {
            return this.bleEnabled;
        }
        /// <summary>
        /// This method returns boolean value if the Master mode is connected.
        /// </summary>
        /// <returns>True or False.</returns>
        public bool IsConnectedToRemoteDevice()
        {
            return this.connectedToRemoteDevice;
        }
        /// <summary>
        /// This method invokes Search request to RN4020 by sending basic ASII commands.
        /// This method is called when application button is clicked.
        /// </summary>
        /// <returns>True or False.</returns>
        public bool SearchDevices()
        {
            try
            {
                // Clears the flag and the previous results. The return value reflects only a
                // success reply seen during StartScan's wait; the device list arrives later
                // through searchResults.
                this.commandSuccessful = false;
                this.foundDevices.Clear();
                if (this.hasPeripheral && this.bleEnabled)
                {
                    this.SendCommand(Constants.StartScan);
                    // scanTimer_Elapsed ends the scan once SCAN_INTERVAL has passed.
                    this.scanTimer.Start();
                    return this.commandSuccessful;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            // Reached when no module was found or its setup did not complete.
            return false;
        }
        /// <summary>
        /// This method invokes Connect request to RN4020.
        /// This method is called when application double click on the 
        /// device name.
        /// </summary>
        /// <param name="deviceName">BleDeviceInfo class.</param>
        /// <returns>True or False.</returns>
        public bool Connect(string deviceName)
        {
            try
            {
                // When already connected this returns true at once, whatever device is named.
                if (this.connectedToRemoteDevice == true)
                    return true;

                this.commandSuccessful = false;
                this.connectedToRemoteDevice = false;

                // Uses the first entry whose name or address equals deviceName, the strings
                // searchResults handed out. With no match nothing is sent and false is returned.
                foreach (BleDeviceInfo bd_info in foundDevices)
                {
                    if (deviceName.Equals(bd_info.name) || deviceName.Equals(bd_info.address))
                    {
                        this.SendCommand(Constants.ConnectToDevice + bd_info.address);
                        // An extra wait after SendCommand's own gives the connect notice time to
                        // set connectedToRemoteDevice before it is returned.
                        Thread.Sleep(Constants.CMD_EXEC_TIME);
                        break;
                    }
                }
                return this.connectedToRemoteDevice;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// This method invokes Disconnect request to RN4020.
        /// This method is called when application receive ReadCharacteristic Data.
        /// </summary>
        /// <param name="deviceName">BleDeviceInfo class.</param>
        /// <returns>True or False.</returns>
        public bool Disconnect(string deviceName)
        {
            try
            {
                // Not being connected counts as success. Otherwise the result is true only if the
                // handler saw a disconnect notice within the two waits.
                if (!this.connectedToRemoteDevice)
                    return true;

                this.SendCommand(Constants.DisconnectFromDevice);
                Thread.Sleep(Constants.CMD_EXEC_TIME);
                return !this.connectedToRemoteDevice;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #region Transfer_Receive Data Layer
        /// <summary>
        /// This method invokes Data Transfer request to RN4020.
        /// It writes the Duty cycle data of R, G, B & A channels to Remote RN4020 device.
        /// </summary>
        /// <param name="data">RgbaData class.</param>
        /// <returns>True or False.</returns>
        public bool TransmitData(object data)
        {
            try
            {
                // Writes red, green, blue, then amber, each followed by WRITE_INTERVAL. The return
                // value is the last success or failure reply seen during these writes, and false
                // if none came. data must be an RgbaData or the cast throws.
                this.commandSuccessful = false;
                this.WriteCharacteristic(Constants.WriteData + Constants.RedUuid + ',', ((RgbaData)data).redDutyCycle);
                this.WriteCharacteristic(Constants.WriteData + Constants.GreenUuid + ',', ((RgbaData)data).greenDutyCycle);
                this.WriteCharacteristic(Constants.WriteData + Constants.BlueUuid + ',', ((RgbaData)data).blueDutyCycle);
                this.WriteCharacteristic(Constants.WriteData + Constants.AmberUuid + ',', ((RgbaData)data).amberDutyCycle);
                return this.commandSuccessful;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// This method invokes Data Receive request to RN4020.
        /// It is dummy method. And for abstraction purpose only, is kept here.
        /// </summary>
        /// <returns>None.</returns>
        public object ReceiveData()
        {
            return null;
        }
        /// <summary>
        /// This method invokes Close request to RN4020.
        /// </summary>
        public void Close()
        {
            try
            {
                // Sends the disconnect command, drops pending bytes and detaches the handler
                // before closing and disposing the port. Removing a newly built delegate works
                // because delegates compare equal by target and method.
                if (this.rn4020MasterDevice != null)
                {
                    this.rn4020MasterDevice.WriteLine(Constants.DisconnectFromDevice);
                    this.rn4020MasterDevice.DiscardInBuffer();
                    this.rn4020MasterDevice.DiscardOutBuffer();
                    this.rn4020MasterDevice.DataReceived -= new SerialDataReceivedEventHandler(rn4020MasterDevice_DataReceived);
                    this.rn4020MasterDevice.Close();
                    this.rn4020MasterDevice.Dispose();
                }
                if (this.foundDevices != null)
                    this.foundDevices.Clear();
                // The timer is stopped and detached so that no scan callback runs against the
                // cleared list; all three fields are then set to null.
                if (this.scanTimer != null)
                {
                    this.scanTimer.Stop();
                    this.scanTimer.Elapsed -= new ElapsedEventHandler(scanTimer_Elapsed);
                    this.scanTimer.Close();
                    this.scanTimer.Dispose();
                }
                this.scanTimer = null;
                this.foundDevices = null;
                this.rn4020MasterDevice = null;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #endregion
    }
}
