/*
 * One BLE scan result: address, advertised name, and service tag.
 */
namespace RgbaColorMixingDesktop
{
    class BleDeviceInfo
    {
        public string name;
        public string address;
        public string service;
    }
}
