using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Each window reads RN4020_PERIPHERALS and captures standard output: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RgbaColorMixingDesktop.Tests
{
    /// <summary>
    /// The program's window, created as Program.Main creates it and shown, against the RN4020
    /// stand-in; its controls are driven through the events that the designer wires.
    /// </summary>
    sealed class Window : IDisposable
    {
        /// <summary>
        /// Each entry is an address, a name and an advertised service; entries are separated by
        /// ';'.
        /// </summary>
        public const string Variable = "RN4020_PERIPHERALS";
        /// <summary>
        /// The lamp advertises ServiceUuid, so a scan keeps it without probing its services.
        /// </summary>
        public const string Lamp = "001EC0A1B2C3,Kitchen_Lamp," + Constants.ServiceUuid;
        public const string HeartRate = "001EC0D4E5F6,HeartRate,180D";

        private readonly StringWriter printed = new StringWriter();
        private readonly TextWriter console = Console.Out;

        public readonly RgbaViewController Form;

        /// <summary>
        /// Opens the window with the peripherals in range; null: no dongle is plugged in.
        /// </summary>
        /// <param name="peripherals">RN4020_PERIPHERALS.</param>
        public Window(string peripherals)
        {
            // Set before the form is created so its start-up sees these peripherals.
            Environment.SetEnvironmentVariable(Variable, peripherals);
            // Captured from the start so Printed holds everything written since.
            Console.SetOut(this.printed);
            this.Form = new RgbaViewController();
            this.Form.Show();
        }

        /// <summary>
        /// What the stand-in printed of what reached the peripherals.
        /// </summary>
        public string Printed
        {
            get
            {
                return this.printed.ToString();
            }
        }

        /// <summary>
        /// The text of the message box.
        /// </summary>
        public string Messages
        {
            get
            {
                return this.Field<TextBox>("userMessages").Text;
            }
        }

        /// <summary>
        /// The communication object the window holds.
        /// </summary>
        public WirelessCommWrapper Communication
        {
            get
            {
                return this.Field<WirelessCommWrapper>("rgbaBleCommunication");
            }
        }

        /// <summary>
        /// A private field of the window, such as one of its controls.
        /// </summary>
        public T Field<T>(string name)
        {
            // A misspelt name makes GetField return null and fails with NullReferenceException.
            return (T)typeof(RgbaViewController).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this.Form);
        }

        /// <summary>
        /// Raises an event of a control as a click or a slide does, e.g. OnClick.
        /// </summary>
        public void Raise(string control, string onEvent, EventArgs e)
        {
            object target = this.Field<object>(control);
            // The On... methods are protected, hence the non-public lookup.
            target.GetType().GetMethod(onEvent, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { e });
            // Back in the message loop, the window takes what arrived meanwhile.
            this.Until(() => false, 300);
        }

        /// <summary>
        /// Clicks the graph at a point of its picture.
        /// </summary>
        public void ClickGraph(int x, int y)
        {
            this.Raise("rgbaGraph", "OnClick", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }

        /// <summary>
        /// The lines the stand-in prints when the four duty cycles reach the lamp.
        /// </summary>
        public static string Written(int red, int green, int blue, int amber)
        {
            return string.Format("Kitchen_Lamp red={0}{4}Kitchen_Lamp green={1}{4}Kitchen_Lamp blue={2}{4}Kitchen_Lamp amber={3}{4}",
                red, green, blue, amber, Environment.NewLine);
        }

        /// <summary>
        /// Runs the window's message loop until the condition holds or the time is up.
        /// </summary>
        /// <returns>Whether the condition holds.</returns>
        public bool Until(Func<bool> condition, int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // Checked once more so a change during the last pump still counts.
            return condition();
        }

        /// <summary>
        /// Clicks Search and waits for the scan (about ten seconds) to end.
        /// </summary>
        /// <returns>The device list.</returns>
        public ComboBox Search()
        {
            ComboBox list = this.Field<ComboBox>("listOfDevices");
            this.Raise("searchButton", "OnClick", EventArgs.Empty);
            // The scan takes about ten seconds. The list text leaves SearchString when results
            // arrive, and the assert fails after 30 seconds.
            Assert.True(this.Until(() => list.Text != Constants.SearchString, 30000));
            return list;
        }

        /// <summary>
        /// Searches, picks the first device found and clicks Connect.
        /// </summary>
        public void ConnectFirst()
        {
            // Index 0 is the first device listed; with Window.Lamp alone, that is Kitchen_Lamp.
            this.Search().SelectedIndex = 0;
            this.Raise("connectButton", "OnClick", EventArgs.Empty);
            Assert.True(this.Communication.IsConnectedToRemoteDevice());
        }

        /// <summary>
        /// Closes the window as its close box does.
        /// </summary>
        public void Dispose()
        {
            // CloseTests closes the form itself, so the form may already be disposed here.
            if (!this.Form.IsDisposed)
                this.Form.Close();
            // Restores the console so later tests do not write into this window's capture.
            Console.SetOut(this.console);
        }
    }
}
