// Stand-in for System.IO.Ports.SerialPort with a Microchip RN4020 BLE dongle on it, and the
// BLE peripherals that dongle sees. It is compiled in place of the real port off Windows only
// (see RgbaColorMixingDesktop.csproj): no machine here has the dongle, and Mono's SerialPort can
// neither open a pseudo-terminal nor ever raise DataReceived. Declared in the program's own
// namespace, it is found before "using System.IO.Ports", so RgbaBleCommViaRN4020.cs is unchanged.
//
// RN4020_PERIPHERALS says what is plugged in. Unset: no dongle, and GetPortNames gives no port.
// Set, even empty: one dongle on one port, seeing the peripherals "ADDRESS,NAME,SERVICE;..."
// (12 hex digits, the advertised name or nothing, the UUID of the service it hosts). One whose
// SERVICE is Constants.ServiceUuid is an RGBA lamp with the red, green, blue and amber
// characteristics. What reaches a lamp is printed to standard output, a line each.
// SERIAL_PORTS_IN_USE names ports, "COM1,COM2", that another program holds: GetPortNames lists
// them before the dongle's, and opening one is refused.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;

namespace RgbaColorMixingDesktop
{
    class SerialPort
    {
        private const string PeripheralsVariable = "RN4020_PERIPHERALS";
        private const string InUseVariable = "SERIAL_PORTS_IN_USE";
        private const string DonglePort = "RN4020-stand-in";
        private const string LineEnd = "\r\n";

        private readonly object sync = new object();
        private readonly List<Peripheral> peripherals = new List<Peripheral>();
        private readonly Queue<KeyValuePair<double, string>> inFlight = new Queue<KeyValuePair<double, string>>();
        private readonly Queue<string> received = new Queue<string>();
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private readonly string portName;
        private double lineFreeAt = 0;
        private int unsignalled = 0;
        private bool isOpen = false;
        private Peripheral connected = null;

        /// <summary>
        /// Raised on a background thread once for each line that arrives.
        /// </summary>
        public event SerialDataReceivedEventHandler DataReceived;

        /// <summary>
        /// Creates the dongle's port and the peripherals it sees.
        /// </summary>
        /// <param name="portName">Port name, as GetPortNames gives it.</param>
        /// <param name="baudRate">Line speed.</param>
        public SerialPort(string portName, int baudRate)
        {
            // The baud rate is ignored: replies are always timed at 115200 baud, whereas the real
            // port runs at the rate it is given.
            this.portName = portName;
            string setting = Environment.GetEnvironmentVariable(PeripheralsVariable) ?? "";
            foreach (string entry in setting.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] fields = entry.Split(',');
                this.peripherals.Add(new Peripheral(fields[0], fields[1], fields[2]));
            }
        }

        /// <summary>
        /// The ports in use, then the port of the dongle unless RN4020_PERIPHERALS is unset.
        /// </summary>
        /// <returns>Port names.</returns>
        public static string[] GetPortNames()
        {
            List<string> names = (Environment.GetEnvironmentVariable(InUseVariable) ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (Environment.GetEnvironmentVariable(PeripheralsVariable) != null)
                names.Add(DonglePort);
            return names.ToArray();
        }

        /// <summary>
        /// True between Open and Close.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return this.isOpen;
            }
        }

        /// <summary>
        /// Number of characters that have arrived and are not read yet.
        /// </summary>
        public int BytesToRead
        {
            get
            {
                lock (this.sync)
                {
                    return this.received.Sum(line => line.Length + LineEnd.Length);
                }
            }
        }

        /// <summary>
        /// Opens the port and starts the line that carries the replies; a port in use is refused.
        /// </summary>
        public void Open()
        {
            // Every name but the dongle's is refused here, not only ports in use; the real class
            // opens any free port that exists.
            if (this.portName != DonglePort)
                throw new UnauthorizedAccessException("Access to the port '" + this.portName + "' is denied.");
            // Opening a port that is already open starts a second delivery thread here; the real
            // class throws InvalidOperationException.
            this.isOpen = true;
            Thread line = new Thread(this.Deliver);
            line.IsBackground = true;
            line.Start();
        }

        /// <summary>
        /// Closes the port; nothing arrives after it.
        /// </summary>
        public void Close()
        {
            lock (this.sync)
            {
                this.isOpen = false;
                this.inFlight.Clear();
                this.received.Clear();
                this.unsignalled = 0;
                Monitor.PulseAll(this.sync);
            }
        }

        /// <summary>
        /// Releases the port.
        /// </summary>
        public void Dispose()
        {
            this.Close();
        }

        /// <summary>
        /// Reads all that has arrived.
        /// </summary>
        /// <returns>The waiting lines with their line ends.</returns>
        public string ReadExisting()
        {
            lock (this.sync)
            {
                StringBuilder text = new StringBuilder();
                while (this.received.Count > 0)
                    text.Append(this.received.Dequeue()).Append(LineEnd);
                this.unsignalled = 0;
                return text.ToString();
            }
        }

        /// <summary>
        /// Reads the next line, waiting for it when none has arrived.
        /// </summary>
        /// <returns>The line without its line end.</returns>
        public string ReadLine()
        {
            lock (this.sync)
            {
                while (this.received.Count == 0)
                {
                    if (!this.isOpen)
                        throw new InvalidOperationException("The port is closed.");
                    Monitor.Wait(this.sync);
                }
                return this.received.Dequeue();
            }
        }

        /// <summary>
        /// Drops the lines that have arrived and are not read.
        /// </summary>
        public void DiscardInBuffer()
        {
            lock (this.sync)
            {
                this.received.Clear();
                this.unsignalled = 0;
            }
        }

        /// <summary>
        /// Nothing waits to be sent: the module takes each command as it is written.
        /// </summary>
        public void DiscardOutBuffer()
        {
        }

        /// <summary>
        /// Sends one command line to the module, which answers it a few milliseconds later.
        /// </summary>
        /// <param name="text">ASCII command.</param>
        public void WriteLine(string text)
        {
            // Writing to a closed port is accepted here, unlike the real class, which throws
            // InvalidOperationException.
            lock (this.sync)
            {
                foreach (string reply in this.Execute(text.Split(',')))
                {
                    // 10 bits a character at 115200 baud.
                    double now = this.clock.Elapsed.TotalMilliseconds;
                    this.lineFreeAt = Math.Max(now, this.lineFreeAt) + (reply.Length + LineEnd.Length) * 10 / 115.2;
                    this.inFlight.Enqueue(new KeyValuePair<double, string>(this.lineFreeAt, reply));
                }
            }
        }

        /// <summary>
        /// Carries out a command as the RN4020 does.
        /// </summary>
        /// <param name="command">The command line split at its commas.</param>
        /// <returns>The module's reply lines.</returns>
        private IEnumerable<string> Execute(string[] command)
        {
            switch (command[0])
            {
                case "GDM":
                    return new[] { "RN4020" };
                case "SF":
                case "SR":
                case "PZ":
                case "X":
                    return new[] { "AOK" };
                case "R":
                    return new[] { "Reboot", "CMD" };
                case "F":
                    return new[] { "AOK" }.Concat(this.peripherals.Select(p => p.Address + ",0," + p.Name + "," + p.Service + ",-4C"));
                case "E":
                    Peripheral target = this.peripherals.FirstOrDefault(p => command.Length == 3 && p.Address == command[2]);
                    if (target == null)
                        break;
                    this.connected = target;
                    Console.WriteLine(target.Name + " connected");
                    return new[] { "AOK", "Connected" };
                case "LC":
                    if (this.connected == null)
                        break;
                    return new[] { this.connected.Service, "END" };
                case "K":
                    if (this.connected == null)
                        return new[] { "AOK" };
                    Console.WriteLine(this.connected.Name + " disconnected");
                    this.connected = null;
                    return new[] { "AOK", "Connection End" };
                case "CUWV":
                    if (this.connected == null || command.Length != 3 || !this.connected.Values.ContainsKey(command[1]))
                        break;
                    // The module sends the value's low byte first.
                    int value = Convert.ToInt32(command[2].Substring(2, 2) + command[2].Substring(0, 2), 16);
                    this.connected.Values[command[1]] = value;
                    Console.WriteLine(this.connected.Name + " " + Peripheral.Colours[command[1]] + "=" + value);
                    return new[] { "AOK" };
            }
            return new[] { "ERR" };
        }

        /// <summary>
        /// Moves each reply onto the input buffer when its time comes, and raises DataReceived once a line.
        /// </summary>
        private void Deliver()
        {
            while (true)
            {
                SerialDataReceivedEventHandler handler = null;
                lock (this.sync)
                {
                    if (!this.isOpen)
                        return;
                    while (this.inFlight.Count > 0 && this.inFlight.Peek().Key <= this.clock.Elapsed.TotalMilliseconds)
                    {
                        this.received.Enqueue(this.inFlight.Dequeue().Value);
                        this.unsignalled++;
                        Monitor.PulseAll(this.sync);
                    }
                    if (this.DataReceived != null && this.unsignalled > 0)
                    {
                        this.unsignalled--;
                        handler = this.DataReceived;
                    }
                }
                // SerialDataReceivedEventArgs has no public constructor; the program reads no argument.
                if (handler != null)
                    handler(this, null);
                else
                    Thread.Sleep(1);
            }
        }

        /// <summary>
        /// A BLE peripheral in range of the dongle.
        /// </summary>
        private class Peripheral
        {
            /// <summary>
            /// The colour each characteristic of an RGBA lamp drives.
            /// </summary>
            public static readonly Dictionary<string, string> Colours = new Dictionary<string, string>
            {
                { Constants.RedUuid, "red" },
                { Constants.GreenUuid, "green" },
                { Constants.BlueUuid, "blue" },
                { Constants.AmberUuid, "amber" },
            };

            public readonly string Address;
            public readonly string Name;
            public readonly string Service;

            /// <summary>
            /// Last value written to each characteristic; a lamp's four, none for other devices.
            /// </summary>
            public readonly Dictionary<string, int> Values = new Dictionary<string, int>();

            public Peripheral(string address, string name, string service)
            {
                this.Address = address;
                this.Name = name;
                this.Service = service;
                if (service == Constants.ServiceUuid)
                    foreach (string uuid in Colours.Keys)
                        this.Values[uuid] = 0;
            }
        }
    }
}
