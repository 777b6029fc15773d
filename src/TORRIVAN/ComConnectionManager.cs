/*
 * Manages one serial link to a device: it identifies the board by reading its chip signature with
 * ArduinoUploader, first as a NanoR3 and then as an UnoR3PB, and then waits for the device to send
 * a $DATA line whose fields give the firmware version and the travel value. A SerialPort must be
 * handed in through subscribeToPort before Open, Write, SetPortName or ConnectPort are used, since
 * all of them work on that port. Outcomes reach callers through private events that the
 * constructor and the Add...Handler methods fill. The constructor's own handlers keep isConnected
 * in step and forward it to isConnectedEvent. The ComUpdater built in the constructor shares this
 * instance and reuses its port name, signature and LoadFirmwareVersion.
 */
using System;
using System.Collections.Generic;

using System.IO.Ports;


using System.Threading;
using ArduinoUploader;
using ArduinoUploader.Hardware;
using System.Management;
using System.Linq;

namespace TORRIVAN
{
    public class ComConnectionManager
    {
        /// <summary>
        /// Each Add...Handler call also records its handler in the matching list, so ClearHandlers
        /// can remove exactly those handlers and leave the constructor's own handlers attached.
        /// </summary>
        private List<EventHandler> _ConnectSuccessfullList = new List<EventHandler>();
        private event EventHandler ConnectSuccessfull;

        private List<EventHandler<Exception>> _ConnectFailedList = new List<EventHandler<Exception>>();
        private event EventHandler<Exception> ConnectFailed;

        private List<EventHandler> _ProgressBarList = new List<EventHandler>();
        private event EventHandler ProgressBar;
        /// <summary>
        /// ConnectPort sets this to 0, 33 and then 66 before each ProgressBar raise, and handlers
        /// read it from here.
        /// </summary>
        public int Progress = 0;

        private SerialPort serialPort = null;
        private ConnectBoxSettings connectBoxSettings = null;
        private string PortName = string.Empty;
        /// <summary>
        /// Lets repeated Open calls skip SerialPort.Open; Close and SetPortName reset it to false.
        /// </summary>
        private bool isOpen = false;
        private string DeviceSignature = string.Empty;
        private ComUpdater ComUpdater;
        private string deviceVersion = string.Empty;
        /// <summary>
        /// Set from the seventh comma-separated field (index 6) of the last $DATA line.
        /// </summary>
        public string travel = string.Empty;

        private event EventHandler<bool> isConnectedEvent;
        private bool isConnected = false;

        private event EventHandler<ConnectBoxSettings> connectBoxSettingsEvent;

        public bool recoveryMode = false;

        public ComConnectionManager()
        {
            // Runs on every success, whether from a $DATA line or from recovery mode, so
            // isConnected and isConnectedEvent follow each raise.
            EventHandler onConnectSucessfull = (sender, e) =>
            {
                this.isConnected = true;
                if (this.isConnectedEvent != null)
                    this.isConnectedEvent(this, this.isConnected);
            };

            EventHandler<Exception> onConnectFailed = (sender, e) =>
            {
                this.isConnected = false;
                if (this.isConnectedEvent != null)
                    this.isConnectedEvent(this, this.isConnected);
            };

            this.ConnectSuccessfull += onConnectSucessfull;
            this.ConnectFailed += onConnectFailed;

            // Passing this instance lets the updater read the port name and signature and call
            // LoadFirmwareVersion on the same connection.
            this.ComUpdater = new ComUpdater(this);
        }


        public void subscribeToPort(SerialPort serialPort)
        {
            this.serialPort = serialPort;

            // SerialPort raises DataReceived on its own worker thread, so dataReceived and any
            // success handlers it triggers run off the caller's thread.
            serialPort.DataReceived += new SerialDataReceivedEventHandler(dataReceived);
        }

        private void dataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // ReadLine blocks until a newline arrives, so each event handles one line; lines
                // without the $DATA prefix are only printed.
                string data = serialPort.ReadLine();

                Console.WriteLine(data);

                if (data.StartsWith("$DATA"))
                {
                    // The line needs at least nine fields; for example "$DATA,a,b,c,d,e,T,f,V"
                    // gives travel "T" and version "V". A shorter line throws
                    // IndexOutOfRangeException, which is swallowed below, so no success is raised
                    // for it.
                    var split = data.Split(',');
                    this.deviceVersion = split[8];
                    this.travel = split[6];

                    // No null check is needed here because the constructor's handler stays
                    // attached; ClearHandlers never removes it.
                    ConnectSuccessfull(this, EventArgs.Empty);
                }

            }
            catch (System.IO.IOException)
            { }
            catch (InvalidOperationException)
            { }
            catch (IndexOutOfRangeException)
            { }
            catch (NullReferenceException ex)
            {
                // Only a null reference is logged; read errors from a closed or busy port and
                // short $DATA lines are dropped silently by the catches above.
                Console.WriteLine(ex.StackTrace);
                Console.WriteLine("Exception");
            }
        }

        internal List<string> getAvailableComDevices()
        {
            return SerialPort.GetPortNames().ToList();
        }

        internal List<string> getAvailableComDevicesFiltered()
        {
            // WMI returns plug-and-play devices whose caption holds "(COM"; each is printed as
            // caption and device ID before filtering.
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity WHERE Caption like '%(COM%'"))
            {
                List<string> ports = SerialPort.GetPortNames().ToList();
                var usbPorts = searcher
                .Get()
                .Cast<ManagementBaseObject>()
                .Select(p => p["Caption"].ToString() + " -> " + p["DeviceID"].ToString()).ToList();
                usbPorts.ForEach(p => Console.WriteLine(p));

                // A port is kept only if some device caption contains its name in parentheses, as
                // in "(COM10)", and the caption or device ID mentions FTDIBUS or USB.
                return ports.Where(n => usbPorts.Any(s => s.Contains("(" + n + ")") && (s.Contains("FTDIBUS") || s.Contains("USB")))).ToList();
            }
        }

        /// <summary>
        /// If SerialPort.Open throws, the throw skips the assignment below, so isOpen stays false
        /// and the next call tries again.
        /// </summary>
        internal void Open()
        {
            if (!isOpen)
            {
                serialPort.Open();
            }
            isOpen = true;
        }

        internal void Close()
        {
            // Each step has its own catch, so failing to discard buffers, for example on a port
            // that is not open, does not stop the close; isOpen is reset either way.
            try
            {
                serialPort.DiscardInBuffer();
                serialPort.DiscardOutBuffer();

            }
            catch (Exception) { }


            try
            {
                serialPort.Close();
            }
            catch (Exception) { }
            isOpen = false;

        }

        /// <summary>
        /// Opens the port on demand, so callers can write without calling Open first.
        /// </summary>
        internal void Write(string text)
        {
            this.Open();
            serialPort.Write(text);
        }

        internal void SetPortName(string portName)
        {
            // SerialPort refuses a new PortName while open, so the port is closed first; the
            // stored PortName is what ConnectPort hands to the signature probes.
            this.serialPort.Close();
            isOpen = false;
            this.serialPort.PortName = portName;
            PortName = portName;
        }

        internal string GetPortName()
        {
            return this.serialPort.PortName;
        }

        /// <summary>
        /// Runs on the caller's thread and can block for about 22 seconds of probing plus the
        /// firmware wait. Each probe runs on its own thread, is polled once a second up to 11 times
        /// and is then aborted. The second probe, as UnoR3PB, runs only if the first left
        /// DeviceSignature empty.
        /// </summary>
        internal void ConnectPort()
        {
            Boolean runSignatureThread = false;
            DeviceSignature = "";
            Progress = 0;
            try
            {
                Console.WriteLine("check signatures 1...");
                var thread = new Thread(() =>
                {
                    GetDeviceSignature(PortName, ArduinoModel.NanoR3);
                });
                thread.Start();

                runSignatureThread = false;
                // The wait ends once the probe thread has finished or after 11 one-second sleeps;
                // a probe that ends after 3 s stops it at the third check.
                for (int i = 0; i <= 10; i++)
                {
                    Thread.Sleep(1000);
                    Console.WriteLine("sleep");
                    if (!thread.IsAlive)
                    {
                        Console.WriteLine("success or abort 1");

                        break;
                    }
                    if (runSignatureThread)
                        break;
                }
                thread.Abort();
                Console.WriteLine("Länge Key: " + DeviceSignature.Length);

                Progress = 33;
                // ProgressBar is raised without a null check, so a progress handler must be added
                // before ConnectPort; otherwise the exception reaches the catch below and is
                // reported as a failed connection.
                ProgressBar(this, EventArgs.Empty);

                if (DeviceSignature.Length < 1)
                {

                    Console.WriteLine("check signatures 2...");
                    var thread2 = new Thread(() =>
                    {
                                    /* Uno R3 PB */
                        GetDeviceSignature(PortName, ArduinoModel.UnoR3PB);
                    });
                    thread2.Start();

                    runSignatureThread = false;
                    for (int i = 0; i <= 10; i++)
                    {
                        Thread.Sleep(1000);
                        Console.WriteLine("sleep");
                        if (!thread2.IsAlive)
                        {
                            Console.WriteLine("success or abort 2");

                            break;
                        }
                        if (runSignatureThread)
                            break;
                    }
                    thread2.Abort();
                }

                Console.WriteLine("Finish Device Signature with: " + DeviceSignature);

                Progress = 66;
                ProgressBar(this, EventArgs.Empty);
                // Outside recovery mode, success depends on the device sending a $DATA line. In
                // recovery mode, success is raised at once with the version "RecoveryMode",
                // whatever the signature result.
                if (!recoveryMode)
                {
                    LoadFirmwareVersion();
                }
                else
                {
                    Console.WriteLine("Recovery Mode");
                    this.deviceVersion = "RecoveryMode";
                    ConnectSuccessfull(this, EventArgs.Empty);
                }
                Console.WriteLine("end...");



            }
            catch (Exception e)
            {
                // Any exception from the steps above, including the progress raises, reaches
                // callers only through ConnectFailed.
                InvokeConnectFailed(this, e);
            }
        }

        /// <summary>
        /// Waits up to 11 polls of 500 ms, about 5.5 seconds, for a $DATA line to raise
        /// ConnectSuccessfull, and reports failure if none came.
        /// </summary>
        internal void LoadFirmwareVersion()
        {
            Console.WriteLine("Get Firmware Version...");
            Console.WriteLine("open port.");
            this.Open();
            // The observer is attached only for this wait and removed afterwards, so it counts
            // only $DATA lines that arrive within the window.
            ConnectionObserver obs = new ConnectionObserver();
            EventHandler act = obs.Successful;

            ConnectSuccessfull += act;

            for (int i = 0; i <= 10; i++)
            {
                Thread.Sleep(500);
                if (obs.Raised())
                {
                    break;
                }
            }
            ConnectSuccessfull -= act;

            if (obs.WasSuccessful())
            {
                // dataReceived has already raised success for this line.
            } else
            {
                // The exception argument is null here, so ConnectFailed handlers must accept a
                // null exception.
                InvokeConnectFailed(this, null);
            }
        }

        private void InvokeConnectFailed(object sender, Exception e)
        {
            if (ConnectFailed != null)
                ConnectFailed(sender, e);
        }


        /// <summary>
        /// Closes the shared port first so the uploader can open the same COM port itself. Every
        /// exception is swallowed, which leaves DeviceSignature as ConnectPort reset it, empty, and
        /// ConnectPort treats that as no match for this model.
        /// </summary>
        private void GetDeviceSignature(string port, ArduinoModel model)
        {
            try
            {
                Console.WriteLine("close port...");
                this.Close();
                Console.WriteLine("...port closed");
                var options = new ArduinoSketchUploaderOptions
                {
                    FileName = "",
                    PortName = port,
                    ArduinoModel = model,
                };
                var logger = new ArduinoUploaderLogger();
                var uploader = new ArduinoSketchUploader(options, logger);

                Console.WriteLine("get signature...");
                DeviceSignature = uploader.GetDeviceSignature();
                Console.WriteLine("... received signature");
                Console.WriteLine(DeviceSignature);
            }
            catch (UnauthorizedAccessException)
            {

            }
            catch (Exception)
            {

            }

        }

        internal void AddConnectSuccessfullHandler(EventHandler handler)
        {
            this.ConnectSuccessfull += handler;
            this._ConnectSuccessfullList.Add(handler);
        }

        internal void AddConnectFailedHandler(EventHandler<Exception> handler)
        {
            this.ConnectFailed += handler;
            this._ConnectFailedList.Add(handler);
        }

        internal void AddProgressBarHandler(EventHandler handler)
        {
            this.ProgressBar += handler;
            this._ProgressBarList.Add(handler);
        }

        /// <summary>
        /// Only handlers added through the Add...Handler methods are removed; the constructor's
        /// handlers and those on isConnectedEvent and connectBoxSettingsEvent stay attached.
        /// </summary>
        internal void ClearHandlers()
        {
            this._ConnectSuccessfullList.ForEach(handler => this.ConnectSuccessfull -= handler);
            this._ConnectSuccessfullList.Clear();

            this._ConnectFailedList.ForEach(handler => this.ConnectFailed -= handler);
            this._ConnectFailedList.Clear();

            this._ProgressBarList.ForEach(handler => this.ProgressBar -= handler);
            this._ProgressBarList.Clear();
        }

        internal bool GetIsConnected()
        {
            return this.isConnected;
        }

        internal void AddIsConnectedHandler(EventHandler<bool> handler)
        {
            this.isConnectedEvent += handler;
        }

        internal void RemoveIsConnectedHandler(EventHandler<bool> handler)
        {
            this.isConnectedEvent -= handler;
        }

        internal void AddConnectBoxSettingsHandler(EventHandler<ConnectBoxSettings> handler)
        {
            this.connectBoxSettingsEvent += handler;
        }

        internal void RemoveConnectBoxSettingsHandler(EventHandler<ConnectBoxSettings> handler)
        {
            this.connectBoxSettingsEvent -= handler;
        }

        internal string GetDeviceVersion()
        {
            return this.deviceVersion;
        }


        /// <summary>
        /// Empty until a probe in ConnectPort succeeds; ComUpdater reads it to choose the board
        /// model.
        /// </summary>
        internal string GetDeviceSignature()
        {
            return this.DeviceSignature;
        }

        /// <summary>
        /// Flags whether success or failure was seen; LoadFirmwareVersion attaches only Successful,
        /// so Raised becomes true there only after a $DATA line.
        /// </summary>
        private class ConnectionObserver
        {
            private bool _Successful = false;
            private bool _Failed = false;

            public bool WasSuccessful()
            {
                return this._Successful;
            }

            public bool HasFailed()
            {
                return this._Failed;
            }

            public void Successful(object sender, EventArgs e)
            {
                this._Successful = true;
            }

            public void Failed(object sender, EventArgs e)
            {
                this._Failed = true;
            }

            public bool Raised()
            {
                return this._Successful || this._Failed;
            }

            public ConnectionObserver() { }
        }      

        internal ComUpdater GetUpdater()
        {
            return this.ComUpdater;
        }

        internal string Gettravel()
        {
            return this.travel;
        }

        internal ConnectBoxSettings GetConnectBoxSettings()
        {
            return this.connectBoxSettings;
        }
    }


}
