/*
 * Uploads a firmware file to the device on the port held by the shared ComConnectionManager and
 * reports the outcome through its own events. uploadFile starts the upload on a worker thread and,
 * while that thread runs, raises ProgressBar every 400 ms with Progress counting up. uploadSketch
 * picks the board model and uploads, then waits for the device's $DATA line through
 * LoadFirmwareVersion before raising UpdateSuccessfull. Handlers added through the Add...Handler
 * methods are recorded so ClearHandlers can detach them.
 */
using ArduinoUploader;
using ArduinoUploader.Hardware;
using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace TORRIVAN
{
    public class ComUpdater
    {
        private ComConnectionManager comConnectionManager;
        private List<EventHandler> _UpdateSuccessfullList;
        private event EventHandler UpdateSuccessfull;
        private List<EventHandler<Exception>> _UpdateFailedList;
        private event EventHandler<Exception> UpdateFailed;
        private List<EventHandler> _ProgressBarList;
        private event EventHandler ProgressBar;
        public int Progress = 0;

        internal ComUpdater(ComConnectionManager comConnectionManager)
        {
            this.comConnectionManager = comConnectionManager;

            this._UpdateSuccessfullList = new List<EventHandler>();
            this._UpdateFailedList = new List<EventHandler<Exception>>();
            this._ProgressBarList = new List<EventHandler>();
        }

        /// <summary>
        /// Blocks the caller for up to 101 polls of 400 ms, about 40 seconds, then aborts the
        /// worker. Progress is the index of the last poll that still found the worker running; an
        /// upload that ends after 10 s stops it at 23.
        /// </summary>
        internal void uploadFile(string updateFilePath)
        {
            try
            {
                var thread = new System.Threading.Thread(() =>
                {
                    uploadSketch(comConnectionManager.GetPortName(), updateFilePath);
                });
                thread.Start();
                
                for (int i = 0; i <= 100; i++)
                {
                    System.Threading.Thread.Sleep(400);
                    if(!thread.IsAlive)
                        break;
                    
                    Progress = i;                    
                    // No null check: without a progress handler, the exception goes to the catch
                    // below, which raises UpdateFailed and shows a message box.
                    ProgressBar(this, EventArgs.Empty);
                }
                thread.Abort();
            } catch (Exception e)
            {
                // Also raised unchecked, so a failed-update handler must be attached before
                // calling uploadFile.
                UpdateFailed(this, e);
                MessageBox.Show("upload fail1");
            }
            
            Console.WriteLine("End upload section.");
            
        }

        private void uploadSketch(string port, string updateFilePath)
        {
            // NanoR3 is the default, and the one listed signature also maps to NanoR3, so every
            // signature, an empty one included, uploads as NanoR3.
            var arduinoModel = ArduinoModel.NanoR3;
            switch (comConnectionManager.GetDeviceSignature())
            {
                case "1E-95-0F": arduinoModel = ArduinoModel.NanoR3; break;
            }
            var options = new ArduinoSketchUploaderOptions
            {
                FileName = updateFilePath,
                PortName = port,
                ArduinoModel = arduinoModel,
            };
            var uploader = new ArduinoSketchUploader(options);
            try
            {
                uploader.UploadSketch();
                
                // After flashing, waits for the device to report its version. A missing $DATA line
                // raises the manager's ConnectFailed but does not stop UpdateSuccessfull below.
                comConnectionManager.LoadFirmwareVersion();

                
                Console.WriteLine("successful upload.");
                this.UpdateSuccessfull(this, EventArgs.Empty);
            }
            catch (Exception exc)
            {
                // Runs on the worker thread, so handlers for both update events are called off the
                // caller's thread.
                this.UpdateFailed(this, exc);
                Console.WriteLine(exc);
            }
        }

        internal void AddUpdateSuccessfullHandler(EventHandler handler)
        {
            this.UpdateSuccessfull += handler;
            this._UpdateSuccessfullList.Add(handler);
        }

        internal void AddUpdateFailedHandler(EventHandler<Exception> handler)
        {
            this.UpdateFailed += handler;
            this._UpdateFailedList.Add(handler);
        }


        internal void AddProgressBarHandler(EventHandler handler)
        {
            this.ProgressBar += handler;
            this._ProgressBarList.Add(handler);
        }

        internal void ClearHandlers()
        {
            this._UpdateSuccessfullList.ForEach(handler => this.UpdateSuccessfull -= handler);
            this._UpdateSuccessfullList.Clear();

            this._UpdateFailedList.ForEach(handler => this.UpdateFailed -= handler);
            this._UpdateFailedList.Clear();


            this._ProgressBarList.ForEach(handler => this.ProgressBar -= handler);
            this._ProgressBarList.Clear();
        }
    }
}
