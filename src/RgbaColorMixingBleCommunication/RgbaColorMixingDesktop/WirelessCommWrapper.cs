/*
 * Defines the contract the form uses for a wireless link: events for search results and connection
 * changes, availability checks, search, connect, disconnect, send, receive and close, mostly
 * reporting success as bool.
 */
using System.Collections.Generic;

namespace RgbaColorMixingDesktop{
    public delegate void SearchResult(List<string> deviceNames);

    internal interface WirelessCommWrapper{
        event SearchResult searchResults;
        event ConnectionStateChanged connectionState;

        bool HasPeripheral();

        bool IsPeripheralEnabled();

        bool IsConnectedToRemoteDevice();
     
        bool SearchDevices();

        bool Connect(string deviceName);

        bool Disconnect(string deviceName);

        bool TransmitData(object data);

        object ReceiveData();

        void Close();
    }
}
