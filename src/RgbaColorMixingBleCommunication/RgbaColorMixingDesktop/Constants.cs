/*
 * Gathers the values the desktop app shares: a connection-state delegate, x/y pairs on a 0–1 scale
 * for the color chart, the offsets applied to clicks, user-facing message strings, RN4020 command
 * and response strings, 128-bit UUIDs, timing values and the serial baud rate. The view controller
 * reads the offsets and message strings directly.
 */
namespace RgbaColorMixingDesktop{
    /// <summary>
    /// Raised with true once a link is made and false once it ends; the view controller turns true
    /// into "Disconnect" and false into "Connect" on the connect button.
    /// </summary>
    public delegate void ConnectionStateChanged(bool connected);

    public static class Constants{
        /// <summary>
        /// A 16-bit duty cycle tops out at 65535, which is why the view controller formats duty
        /// cycles with five digits ("00000").
        /// </summary>
        public const int MAX_PWM_BITS = 16;

        //Coordinates for triangle
        public const float Rx = 0.68f;
        public const float Ry = 0.28f;
        public const float Bx = 0.16f;
        public const float By = 0.04f;
        public const float Gx = 0.1f;
        public const float Gy = 0.76f;
        public const float Ax = 0.38f;
        public const float Ay = 0.58f;

        //Offsets
        public const float offsetX = 0.09082155f;
        public const float offsetY = 0.065266006f;

        //Respective Strings to show the user
        public const string ConnectValue = "Connect";
        public const string DisconnectValue = "Disconnect";
        public const string ConnectSuccess = " connection passed";
        public const string ConnectError = " connection failed";
        public const string DisconnectSuccess = " disconnection passed";
        public const string DisconnectError = " disconnection failed";
        public const string DeviceSelectionError = "No device is selected";
        public const string SystemError = "System Error. Please close the application and Restart";
        /// <summary>
        /// Matches the combo box's starting text. ListDevices also compares the first found name
        /// against this text to detect a search that found nothing.
        /// </summary>
        public const string NoDeviceFoundError = "No devices found. Click Search...";
        public const string DevicesFoundMsg = "Devices found...";
        /// <summary>
        /// While the device list shows this text and no device is connected, searchButton_Click
        /// returns early, so a second click does not start another scan.
        /// </summary>
        public const string SearchString = "Searching...";
        public const string ValueSelectError = "Please select the values inside triangle limits";
        public const string DutyCycleChange = "Duty_Cycle = ";
        public const string SupportedMsg = "Supported";
        public const string NotSupportedMsg = "Not Supported";
        public const string NoMasterAvailMsg = "No Master BLE device available";
        public const string NoDeviceConnected = "No device is connected";

        //Commands to RN4020
        public const string GetModel = "GDM";
        public const string FactoryReset = "SF,1";
        public const string UserDefinedService = "SS,00000001";
        public const string CentralDevice = "SR,80000000";
        public const string ClearPrivateServices = "PZ";
        public const string CreateService = "PS,";
        public const string CreateCharacteristic = "PC,";
        public const string RebootRN4020 = "R,1";
        public const string ClientServices = "LC";
        public const string StartScan = "F";
        public const string StopScan = "X";
        public const string ConnectToDevice = "E,0,";
        public const string DisconnectFromDevice = "K";
        public const string WriteData = "CUWV,";
        public const string CharacteristicProperties = ",58,02";

        //Responses from RN4020
        public const string ResponseSuccess = "AOK";
        public const string ResponseFail = "ERR";
        public const string ConnectedToDevice = "Connected";
        public const string DisconnectedFromDevice = "Connection End";
        public const string RebootResponse = "Reboot";
        public const string RebootCmdResponse = "CMD";
        public const string WriteValueIdentifier = "WV";

        //Unique identifers of modle, service and characteristics
        public const string ModelName = "RN4020";
        /// <summary>
        /// Each is 32 hex digits, a 128-bit UUID written without dashes.
        /// </summary>
        public const string ServiceUuid = "00112233445566778899AABBCCDDEEFF";
        public const string RedUuid = "012301234567456789AB89ABCDEFCDEF";
        public const string GreenUuid = "012345670123456789ABCDEF89ABCDEF";
        public const string BlueUuid = "ABCDEFABCDEF01234567890123456789";
        public const string AmberUuid = "89AB89ABCDEFCDEF0123012345674567";

        //Time Constants in milliseconds
        public const ushort SCAN_INTERVAL = 10000;
        public const ushort CMD_EXEC_TIME = 500;
        public const ushort WRITE_INTERVAL = 100;
        //Serial Port Constants
        public const int BAUD_RATE = 115200;
    }
}
