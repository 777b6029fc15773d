/*
 * Flashes firmware to a connected device and manages the firmware files it uses. It takes a
 * ComConnectionManager from its caller for connection state, device version, signature and an
 * updater object. An UpdateFilesManager supplies the file path for a signature, downloads new
 * files and reports the last download time. An update click closes the connection, attaches
 * progress, success and failure handlers to the updater, then runs the upload on a worker task;
 * the handlers marshal each control change to the UI thread with Invoke and finish by re-enabling
 * buttons. Closing the form removes the connection handler and assembly resolver it added and
 * hands control back to the parent form.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Threading;
using TORRIVAN.Properties;
using System.Drawing;
using System.Management;
using System.Linq;
using System.IO;
using ArduinoUploader;
using System.Threading.Tasks;
using System.Resources;
using Microsoft.Win32;


namespace TORRIVAN
{
    public class UpdaterForm : Form
    {
        /// <summary>
        /// Supplied by the caller and used for connection state, device version and signature, and
        /// the updater; this form closes it before flashing and on Exit.
        /// </summary>
        private ComConnectionManager comManager;
        /// <summary>
        /// Created with the form; the manual file path set by buttonOpenFile_Click and
        /// checkBoxExpertSettings_CheckedChanged is stored here.
        /// </summary>
        private UpdateFilesManager filesManager = new UpdateFilesManager();

        private MainForm parentForm;
        /// <summary>
        /// Kept in a field so the same delegate instance can be removed in returnToMainForm;
        /// removing a freshly written lambda would not match the one added.
        /// </summary>
        private EventHandler<bool> isConnectedHandler;
        /// <summary>
        /// Kept for the same reason; AssemblyResolve is a static AppDomain event and this delegate
        /// captures the form, so the handler must be removed when the form closes.
        /// </summary>
        private ResolveEventHandler resolveHandler;
        public static string appName = "TORRIVAN_Updater";

        public UpdaterForm(MainForm parentForm, ComConnectionManager comManager)
        {
            // Loads dependent assemblies from this assembly's embedded resources when normal
            // probing fails. The first resource whose name ends in "<simple name>.dll" is used; with
            // none, the assembly stays unresolved. returnToMainForm removes it again.
            resolveHandler = delegate (object sender, ResolveEventArgs args)
            {
                string resourceName = new AssemblyName(args.Name).Name + ".dll";
                // EndsWith also matches resource names with a namespace prefix, such as
                // "Resources.Foo.dll"; Array.Find returns the first match or null.
                string resource = Array.Find(this.GetType().Assembly.GetManifestResourceNames(), element => element.EndsWith(resourceName));
                if (resource == null)
                    return null;
                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resource))
                {
                    Byte[] assemblyData = new Byte[stream.Length];
                    stream.Read(assemblyData, 0, assemblyData.Length);
                    return Assembly.Load(assemblyData);
                }
            };
            // Each UpdaterForm instance adds its own handler here and removes it again on close.
            AppDomain.CurrentDomain.AssemblyResolve += resolveHandler;
            this.comManager = comManager;
            this.parentForm = parentForm;

            // Raised by comManager, possibly off the UI thread, so it goes through
            // labelConnected.Invoke; it is attached in the Load handler, once the label has a
            // handle that Invoke needs.
            isConnectedHandler = (object obj, bool isConnected) =>
            {
                labelConnected.Invoke(new MethodInvoker(delegate
                {
                    labelConnected.Visible = isConnected;
                }));
            };


            InitializeComponent();
        }


        /// <summary>
        /// Starts a firmware upload: disables input, closes the device connection, attaches three
        /// handlers to the updater, then runs uploadFile on a pool thread so the UI keeps pumping
        /// messages. Exceptions thrown before the task starts reach the catch below; exceptions
        /// inside the task do not, because it is never awaited.
        /// </summary>
        private void buttonUpdate_Click(object sender, EventArgs e)
        {
            //hide stuff and show status
            try
            {
                textBoxVersion.Visible = false;
                textBoxVersion.Text = "";
                labelFirmware.Visible = false;
                textBoxStatus.Visible = false;
                textBoxStatus.Text = "updating...";
                labelCheck.Visible = false;
                buttonUpdate.Enabled = false;
                buttonUpdateFiles.Enabled = false;
                // Update, download, Exit and Back stay disabled while flashing. ToggleAllButtons in
                // the success or failure handler enables them again.
                buttonExit.Enabled = false;
                buttonBack.Enabled = false;
                progressBar.Value = 0;
                progressBar.Visible = true;
                this.UseWaitCursor = true;

                //close connection to device
                comManager.Close();

                Console.WriteLine("start upload.");
                ComUpdater comUpdater = comManager.GetUpdater();

                //handler to update progressbar
                EventHandler ProgressBarHandler = (object senderProgressBar, EventArgs eProgressBar) =>
                {
                    //not on main thread -> .invoke is necessary
                    progressBar.Invoke(new MethodInvoker(delegate
                    {
                        progressBar.Value = comUpdater.Progress;
                        progressBar.Refresh();
                    }));
                    Console.WriteLine("Progress" + comUpdater.Progress.ToString());
                };

                //handler to update display after successful update
                EventHandler UpdateSuccessfullHandler = (object senderConnect, EventArgs eConnect) =>
                {
                    this.Invoke(new MethodInvoker(delegate { this.UseWaitCursor = false; }));
                    progressBar.Invoke(new MethodInvoker(delegate
                    {
                        progressBar.Visible = false;
                    }));
                    labelCheck.Invoke(new MethodInvoker(delegate
                    {
                        labelCheck.Visible = true;
                    }));
                    textBoxVersion.Invoke(new MethodInvoker(delegate
                    {
                        labelFirmware.Visible = true;
                        textBoxVersion.Visible = true;
                        textBoxVersion.Text = comManager.GetDeviceVersion();
                    }));
                    textBoxStatus.Invoke(new MethodInvoker(delegate
                    {
                        textBoxStatus.Visible = false;
                        textBoxStatus.Text = "";
                    }));
                    ToggleAllButtons();
                    Console.WriteLine("EUCC-update succesful");

                    //show msgBox without blocking pending tasks from executing
                    Task.Run(() => MessageBox.Show("EUCC-update succesful ✔  Please close the program now."));

                    // Removes the handlers attached below, so they run for this upload only.
                    comUpdater.ClearHandlers();
                };

                //handler to update display after failed update
                EventHandler<Exception> UpdateFailedHandler = (object senderConnect, Exception exception) =>
                {


                    if (exception != null)
                    {
                        Console.WriteLine(exception);
                        Console.WriteLine(exception.GetType());
                        Console.WriteLine(exception.Message);
                        // Defaults kept for any type not matched below; for example an
                        // InvalidOperationException shows "Failed to update." with an empty
                        // textBoxText.
                        string messageBoxText = "Failed to update.";
                        string textBoxText = "";

                        // Exact type match. Subclasses such as FileNotFoundException do not enter
                        // the IOException branch. Any unlisted type keeps the general message.
                        if (exception.GetType() == typeof(ArduinoUploader.ArduinoUploaderException))
                        {
                            //wrong com port selected
                            messageBoxText = "Failed to update.";
                            textBoxText = "Failed to update.";
                        }
                        else if (exception.GetType() == typeof(System.IO.IOException))
                        {
                            //can not open selected hex file for update
                            messageBoxText = "No file or corrupt file selected";
                            messageBoxText += "Lost connection to device";
                            textBoxText = "Failed to update.";
                        }
                        else if (exception.GetType() == typeof(System.ArgumentException))
                        {
                            //no file selected
                            messageBoxText = "no file selected to upload";
                            textBoxText = "Failed to update.";
                        }
                        else if (exception.GetType() == typeof(System.UnauthorizedAccessException))
                        {
                            messageBoxText = "No response from EUCC.";
                            textBoxText = "Failed to update.";
                        }

                        // These writes are replaced by the common block below, which sets the
                        // status to "Failed to upload." for every failure, null exception
                        // included.
                        textBoxStatus.Invoke(new MethodInvoker(delegate
                        {
                            textBoxStatus.Visible = true;
                            textBoxStatus.Text = textBoxText;
                        }));
                        textBoxVersion.Invoke(new MethodInvoker(delegate
                        {
                            textBoxVersion.Visible = false;
                            textBoxVersion.Text = "";
                        }));
                        labelFirmware.Invoke(new MethodInvoker(delegate
                        {
                            labelFirmware.Visible = false;
                        }));

                        //show msgBox without blocking pending tasks from executing
                        Task.Run(() => MessageBox.Show(messageBoxText));
                    }

                    //hide stuff
                    this.Invoke(new MethodInvoker(delegate { this.UseWaitCursor = false; }));
                    progressBar.Invoke(new MethodInvoker(delegate
                    {
                        progressBar.Visible = false;
                    }));
                    textBoxVersion.Invoke(new MethodInvoker(delegate
                    {
                        textBoxVersion.Visible = false;
                        textBoxVersion.Text = "";
                    }));
                    labelFirmware.Invoke(new MethodInvoker(delegate
                    {
                        labelFirmware.Visible = false;
                    }));
                    textBoxStatus.Invoke(new MethodInvoker(delegate
                    {
                        textBoxStatus.Visible = true;
                        textBoxStatus.Text = "Failed to upload.";
                    }));
                    ToggleAllButtons();
                    Console.WriteLine("Failed to upload");
                    comUpdater.ClearHandlers();
                };

                //attach handlers for event updates
                comUpdater.AddProgressBarHandler(ProgressBarHandler);
                comUpdater.AddUpdateSuccessfullHandler(UpdateSuccessfullHandler);
                comUpdater.AddUpdateFailedHandler(UpdateFailedHandler);

                //try upload
                string updateFilePath = filesManager.getUpdateFilePath(comManager.GetDeviceSignature());
                // Returns at once; completion is reported only through the handlers attached
                // above.
                Task.Run(() => comUpdater.uploadFile(updateFilePath));
            }
            catch (Exception tryException)
            {
                Console.WriteLine("Unhandled exception");
                Console.WriteLine(tryException);
                this.UseWaitCursor = false;
                progressBar.Visible = false;
                textBoxStatus.Visible = true;
                textBoxStatus.Text = "Failed to update.";
                comManager.GetUpdater().ClearHandlers();
                ToggleAllButtons();
            }
        }
        /// <summary>
        /// Lets the advanced path pick a .hex file; the path goes to filesManager and into
        /// labelSelectedFileName, whose non-empty text ToggleUpdateButton treats as an available
        /// file.
        /// </summary>
        public void buttonOpenFile_Click(object sender, EventArgs e)
        {
            try
            {
                using (OpenFileDialog openFileDialog = new OpenFileDialog())
                {
                    openFileDialog.InitialDirectory = "c:\\";
                    openFileDialog.Filter = "hex files (*.hex)|*.hex";
                    openFileDialog.FilterIndex = 2;
                    openFileDialog.RestoreDirectory = true;

                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        //path of file
                        string path = openFileDialog.FileName;
                        filesManager.setManualSelectedFilePath(path);

                        //file
                        Stream fileStream = openFileDialog.OpenFile();
                        fileStream.Close();

                        labelSelectedFileName.Text = path;
                        labelSelectedFileName.Visible = true;
                        // Rechecks Update now that labelSelectedFileName has text.
                        ToggleAllButtons();
                    }
                }
            }
            catch (Exception outerException)
            {
                Console.WriteLine("Unhandled exception");
                Console.WriteLine(outerException);
            }
        }

        /// <summary>
        /// Runs once the handles exist: fills the connection and version display, sets button
        /// states and shows the last download time, and only then subscribes to connection changes,
        /// whose handler needs the label's handle for Invoke.
        /// </summary>
        private void TORRIVAN_updater_all__Load(object sender, EventArgs e)
        {
            labelConnected.Visible = comManager.GetIsConnected();
            textBoxVersion.Text = comManager.GetDeviceVersion();
            textBoxVersion.Visible = true;
            textBoxStatus.Visible = false;
            textBoxStatus.Text = "";
            labelCheck.Visible = false;
            ToggleAllButtons();

            labelSelectedFileName.Visible = false;
            refreshLastUpdateLabel();

            comManager.AddIsConnectedHandler(isConnectedHandler);

        }

        /// <summary>
        /// Called from worker threads and the UI thread alike, so each change goes through Invoke;
        /// Exit, Back and download are always enabled, while Update is decided by
        /// ToggleUpdateButton.
        /// </summary>
        private void ToggleAllButtons()
        {
            buttonExit.Invoke(new MethodInvoker(delegate { buttonExit.Enabled = true; buttonBack.Enabled = true; }));
            buttonUpdateFiles.Invoke(new MethodInvoker(delegate { buttonUpdateFiles.Enabled = true; }));                   //button always enabled to make new updates available                               
            ToggleUpdateButton();
        }

        /// <summary>
        /// With no signature, Update is enabled; otherwise it is enabled only when connected and a
        /// file is at hand, either a manual pick (non-empty label) or one filesManager has for the
        /// signature. Example: connected, signature known, empty label and no stored file gives a
        /// disabled button and a log line with the signature.
        /// </summary>
        private void ToggleUpdateButton()
        {
            string deviceSignature = comManager.GetDeviceSignature();
            if (deviceSignature == null)
            {
                buttonUpdate.Invoke(new MethodInvoker(delegate { buttonUpdate.Enabled = true; }));
            }
            else
            {
                //check if update file for device exists
                bool fileExists = (labelSelectedFileName.Text.Length > 0);
                // || short-circuits, so the stored-file lookup runs only when no file was picked
                // by hand.
                fileExists = fileExists || filesManager.fileForSignatureExists(deviceSignature);

                if (!fileExists)
                {
                    Console.WriteLine("File for Signature exists: " + filesManager.fileForSignatureExists(deviceSignature).ToString());
                    Console.WriteLine("Signature of board: " + deviceSignature);
                }

                // The non-short-circuit & evaluates both bools; with plain bool operands the
                // result equals that of &&.
                if (comManager.GetIsConnected() & fileExists)
                {
                    buttonUpdate.Invoke(new MethodInvoker(delegate { buttonUpdate.Enabled = true; }));   //enabled
                }
                else
                {
                    buttonUpdate.Invoke(new MethodInvoker(delegate { buttonUpdate.Enabled = false; }));

                }
                // Only reached with a known signature; with none, the new-version fields keep
                // their last state.
                refreshNewVersionLabel();
            }
        }

        /// <summary>
        /// Shows the available version only while Update is enabled; the text is filled from
        /// filesManager in both branches, so it is current when next shown.
        /// </summary>
        private void refreshNewVersionLabel()
        {
            if (buttonUpdate.Enabled)
            {
                labelNewVersion.Invoke(new MethodInvoker(delegate
                {
                    labelNewVersion.Visible = true;
                }));
                textBoxNewVersion.Invoke(new MethodInvoker(delegate
                {
                    textBoxNewVersion.Text = filesManager.getUpdateVersion(comManager.GetDeviceSignature());
                    textBoxNewVersion.Visible = true;
                }));
            }
            else
            {
                labelNewVersion.Invoke(new MethodInvoker(delegate
                {
                    labelNewVersion.Visible = false;
                }));
                textBoxNewVersion.Invoke(new MethodInvoker(delegate
                {
                    textBoxNewVersion.Text = filesManager.getUpdateVersion(comManager.GetDeviceSignature());
                    textBoxNewVersion.Visible = false;
                }));
            }

        }

        private void StripMenuAbout_Click(object sender, EventArgs e)
        {
            MessageBox.Show("TORRIVAN GmbH");
        }

        /// <summary>
        /// Downloads on the UI thread, so the form does not respond until downloadFiles returns;
        /// the wait cursor is cleared after either outcome.
        /// </summary>
        private void UpdateFiles_Click(object sender, EventArgs e)
        {
            try
            {
                this.UseWaitCursor = true;
                try
                {
                    filesManager.downloadFiles();
                    // On success the Update state and last download time are refreshed before the
                    // message; on failure neither changes.
                    ToggleAllButtons();
                    refreshLastUpdateLabel();
                    MessageBox.Show("New firmware downloaded, press -Update- to start update process now.");
                }
                catch (Exception downloadException)
                {
                    MessageBox.Show("Please check your internet conection, unable to download new firmware.");
                    Console.WriteLine(downloadException);
                }
                this.UseWaitCursor = false;
            }
            catch (Exception tryException)
            {
                Console.WriteLine("Unhandled exception");
                Console.WriteLine(tryException);
            }
        }

        /// <summary>
        /// Any exception from lastUpdate hides both last-check controls instead of propagating.
        /// </summary>
        private void refreshLastUpdateLabel()
        {
            try
            {
                System.DateTime lastUpdateTime = filesManager.lastUpdate();
                labelLastUpdate.Visible = true;
                textBoxLastUpdate.Visible = true;
                textBoxLastUpdate.Text = lastUpdateTime.ToString();
            }
            catch (Exception)
            {
                labelLastUpdate.Visible = false;
                textBoxLastUpdate.Visible = false;
            }

        }


        /// <summary>
        /// Unchecking clears the manual path in the label and in filesManager, so
        /// ToggleUpdateButton falls back to the stored file for the signature. Checking only shows
        /// the password box; the open-file button appears after passwort_TextChanged accepts the
        /// text.
        /// </summary>
        private void checkBoxExpertSettings_CheckedChanged(object sender, EventArgs e)
        {
            if (!checkBoxExpertSettings.Checked)
            {
                buttonOpenFile.Visible = false;
                labelSelectedFileName.Text = "";
                labelSelectedFileName.Visible = false;
                filesManager.setManualSelectedFilePath("");
                passwort.Visible = false;

            }
            else
            {
                MessageBox.Show("Please use this function only after prior contact with the manufacturer (info@manufacturer.example). Damage can be caused to the aircraft if the wrong firmware is used. A password is required. Use the button - Download new Firmware - instead. ");
                passwort.Text = "Insert password here";
                passwort.Visible = true;
                passwort.Enabled = true;
            }
            ToggleUpdateButton();
        }

        /// <summary>
        /// Application.Exit also runs in the finally, so it is reached whether Close succeeds or
        /// throws; exceptions other than InvalidOperationException still propagate after it.
        /// </summary>
        private void buttonExit_Click(object sender, EventArgs e)
        {
            try
            {
                comManager.Close();
                Application.Exit();
            }
            catch (InvalidOperationException)
            {
                Application.Exit();
            }
            finally
            {
                Application.Exit();
            }
        }

        /// <summary>
        /// Fires for Back, the window's close box and any other close, so the cleanup lives in
        /// returnToMainForm rather than in buttonBack_Click.
        /// </summary>
        private void UpdaterForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            returnToMainForm();
        }

        /// <summary>
        /// Undoes the subscriptions made in the constructor and in Load, then calls
        /// parentForm.returnToMainForm.
        /// </summary>
        private void returnToMainForm()
        {
            comManager.RemoveIsConnectedHandler(isConnectedHandler);
            AppDomain.CurrentDomain.AssemblyResolve -= resolveHandler;
            parentForm.returnToMainForm();
        }

        /// <summary>
        /// Compares on every keystroke. On a match it shows the open-file button and replaces the
        /// text with a notice, which raises this handler again without matching. Disabling the box
        /// stops further edits until the checkbox is unchecked and checked again.
        /// </summary>
        private void passwort_TextChanged(object sender, EventArgs e)
        {
            if (passwort.Text == "s2022")
            {
                buttonOpenFile.Visible = true;
                passwort.Text = "Password correct";
                passwort.Enabled = false;
            }
        }

        /// <summary>
        /// Clears the prompt on click; this also clears any text already typed.
        /// </summary>
        private void passwort_Click(object sender, EventArgs e)
        {
            passwort.Text = "";
        }

        private void textBoxNewVersion_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Closing raises FormClosed, which returns to the main form.
        /// </summary>
        private void buttonBack_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Disposes the container, which holds timerCheckVersion; base.Dispose disposes the
        /// controls in the Controls collection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, sets their look and position, and wires the events, Load and
        /// FormClosed included. buttonUpdate and progressBar share location and size, so the bar
        /// covers the button while it is visible.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdaterForm));
            this.buttonUpdate = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.labelConnected = new System.Windows.Forms.Label();
            this.buttonExit = new System.Windows.Forms.Button();
            this.textBoxVersion = new System.Windows.Forms.TextBox();
            this.labelCheck = new System.Windows.Forms.Label();
            this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
            this.buttonOpenFile = new System.Windows.Forms.Button();
            this.timerCheckVersion = new System.Windows.Forms.Timer(this.components);
            this.labelSelectedFileName = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.buttonUpdateFiles = new System.Windows.Forms.Button();
            this.labelLastUpdate = new System.Windows.Forms.Label();
            this.textBoxLastUpdate = new System.Windows.Forms.TextBox();
            this.labelNewVersion = new System.Windows.Forms.Label();
            this.textBoxNewVersion = new System.Windows.Forms.TextBox();
            this.labelFirmware = new System.Windows.Forms.Label();
            this.textBoxStatus = new System.Windows.Forms.TextBox();
            this.checkBoxExpertSettings = new System.Windows.Forms.CheckBox();
            this.passwort = new System.Windows.Forms.TextBox();
            this.buttonBack = new System.Windows.Forms.Button();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.StripMenuAbout = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
            this.menuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonUpdate
            // 
            this.buttonUpdate.BackColor = System.Drawing.SystemColors.Control;
            this.buttonUpdate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonUpdate.Font = new System.Drawing.Font("Century Gothic", 13F);
            this.buttonUpdate.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(120)))), ((int)(((byte)(138)))));
            this.buttonUpdate.Location = new System.Drawing.Point(12, 275);
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.Size = new System.Drawing.Size(500, 73);
            this.buttonUpdate.TabIndex = 0;
            this.buttonUpdate.Text = "Update";
            this.buttonUpdate.UseVisualStyleBackColor = false;
            this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
            // 
            // labelConnected
            // 
            this.labelConnected.AutoSize = true;
            this.labelConnected.Font = new System.Drawing.Font("Century Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelConnected.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.labelConnected.Location = new System.Drawing.Point(12, 23);
            this.labelConnected.Name = "labelConnected";
            this.labelConnected.Size = new System.Drawing.Size(98, 21);
            this.labelConnected.TabIndex = 22;
            this.labelConnected.Text = "connected";
            // 
            // buttonExit
            // 
            this.buttonExit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonExit.Font = new System.Drawing.Font("Century Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonExit.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(120)))), ((int)(((byte)(138)))));
            this.buttonExit.Location = new System.Drawing.Point(273, 373);
            this.buttonExit.Margin = new System.Windows.Forms.Padding(4);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new System.Drawing.Size(239, 46);
            this.buttonExit.TabIndex = 26;
            this.buttonExit.Text = "Exit";
            this.buttonExit.UseVisualStyleBackColor = true;
            this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
            // 
            // textBoxVersion
            // 
            this.textBoxVersion.BackColor = System.Drawing.SystemColors.MenuBar;
            this.textBoxVersion.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxVersion.Font = new System.Drawing.Font("Century Gothic", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxVersion.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(120)))), ((int)(((byte)(138)))));
            this.textBoxVersion.Location = new System.Drawing.Point(147, 247);
            this.textBoxVersion.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.textBoxVersion.Name = "textBoxVersion";
            this.textBoxVersion.Size = new System.Drawing.Size(91, 20);
            this.textBoxVersion.TabIndex = 27;
            // 
            // labelCheck
            // 
            this.labelCheck.AutoSize = true;
            this.labelCheck.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCheck.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.labelCheck.Location = new System.Drawing.Point(211, 244);
            this.labelCheck.Name = "labelCheck";
            this.labelCheck.Size = new System.Drawing.Size(40, 25);
            this.labelCheck.TabIndex = 29;
            this.labelCheck.Text = "✔ ";
            // 
            // pictureBoxLogo
            // 
            this.pictureBoxLogo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pictureBoxLogo.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxLogo.Image")));
            this.pictureBoxLogo.Location = new System.Drawing.Point(396, 18);
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            this.pictureBoxLogo.Size = new System.Drawing.Size(116, 63);
            this.pictureBoxLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxLogo.TabIndex = 91;
            this.pictureBoxLogo.TabStop = false;
            // 
            // buttonOpenFile
            // 
            this.buttonOpenFile.BackColor = System.Drawing.SystemColors.Control;
            this.buttonOpenFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonOpenFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.buttonOpenFile.Location = new System.Drawing.Point(168, 52);
            this.buttonOpenFile.Name = "buttonOpenFile";
            this.buttonOpenFile.Size = new System.Drawing.Size(179, 29);
            this.buttonOpenFile.TabIndex = 93;
            this.buttonOpenFile.Text = "choose file to upload";
            this.buttonOpenFile.UseVisualStyleBackColor = false;
            this.buttonOpenFile.Visible = false;
            this.buttonOpenFile.Click += new System.EventHandler(this.buttonOpenFile_Click);
            // 
            // labelSelectedFileName
            // 
            this.labelSelectedFileName.AutoSize = true;
            this.labelSelectedFileName.Location = new System.Drawing.Point(13, 94);
            this.labelSelectedFileName.Name = "labelSelectedFileName";
            this.labelSelectedFileName.Size = new System.Drawing.Size(0, 13);
            this.labelSelectedFileName.TabIndex = 95;
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 275);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(500, 73);
            this.progressBar.TabIndex = 97;
            this.progressBar.Visible = false;
            // 
            // buttonUpdateFiles
            // 
            this.buttonUpdateFiles.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonUpdateFiles.Font = new System.Drawing.Font("Century Gothic", 13F);
            this.buttonUpdateFiles.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(120)))), ((int)(((byte)(138)))));
            this.buttonUpdateFiles.Location = new System.Drawing.Point(12, 126);
            this.buttonUpdateFiles.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.buttonUpdateFiles.Name = "buttonUpdateFiles";
            this.buttonUpdateFiles.Size = new System.Drawing.Size(500, 73);
            this.buttonUpdateFiles.TabIndex = 101;
            this.buttonUpdateFiles.Text = "Download new Firmware";
            this.buttonUpdateFiles.UseVisualStyleBackColor = true;
            this.buttonUpdateFiles.Click += new System.EventHandler(this.UpdateFiles_Click);
            // 
            // labelLastUpdate
            // 
            this.labelLastUpdate.AutoSize = true;
            this.labelLastUpdate.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.labelLastUpdate.Font = new System.Drawing.Font("Century Gothic", 11F);
            this.labelLastUpdate.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(120)))), ((int)(((byte)(138)))));
            this.labelLastUpdate.Location = new System.Drawing.Point(13, 203);
            this.labelLastUpdate.Name = "labelLastUpdate";
            this.labelLastUpdate.Size = new System.Drawing.Size(88, 20);
            this.labelLastUpdate.TabIndex = 105;
            this.labelLastUpdate.Text = "last check:";
            this.labelLastUpdate.Visible = false;
            // 
            // textBoxLastUpdate
            // 
            this.textBoxLastUpdate.BackColor = System.Drawing.SystemColors.MenuBar;
            this.textBoxLastUpdate.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxLastUpdate.Font = new System.Drawing.Font("Century Gothic", 12F);
            this.textBoxLastUpdate.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(120)))), ((int)(((byte)(138)))));
            this.textBoxLastUpdate.Location = new System.Drawing.Point(124, 203);
            this.textBoxLastUpdate.Name = "textBoxLastUpdate";
            this.textBoxLastUpdate.Size = new System.Drawing.Size(179, 20);
            this.textBoxLastUpdate.TabIndex = 104;
            this.textBoxLastUpdate.Visible = false;
            // 
            // labelNewVersion
            // 
            this.labelNewVersion.AutoSize = true;
            this.labelNewVersion.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.labelNewVersion.Font = new System.Drawing.Font("Century Gothic", 11F);
            this.labelNewVersion.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(120)))), ((int)(((byte)(138)))));
            this.labelNewVersion.Location = new System.Drawing.Point(279, 247);
            this.labelNewVersion.Name = "labelNewVersion";
            this.labelNewVersion.Size = new System.Drawing.Size(103, 20);
            this.labelNewVersion.TabIndex = 107;
            this.labelNewVersion.Text = "new version:";
            this.labelNewVersion.Visible = false;
            // 
            // textBoxNewVersion
            // 
            this.textBoxNewVersion.BackColor = System.Drawing.SystemColors.MenuBar;
            this.textBoxNewVersion.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxNewVersion.Font = new System.Drawing.Font("Century Gothic", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxNewVersion.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(120)))), ((int)(((byte)(138)))));
            this.textBoxNewVersion.Location = new System.Drawing.Point(386, 246);
            this.textBoxNewVersion.Name = "textBoxNewVersion";
            this.textBoxNewVersion.Size = new System.Drawing.Size(126, 20);
            this.textBoxNewVersion.TabIndex = 106;
            this.textBoxNewVersion.Visible = false;
            this.textBoxNewVersion.TextChanged += new System.EventHandler(this.textBoxNewVersion_TextChanged);
            // 
            // labelFirmware
            // 
            this.labelFirmware.AutoSize = true;
            this.labelFirmware.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.labelFirmware.Font = new System.Drawing.Font("Century Gothic", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelFirmware.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(120)))), ((int)(((byte)(138)))));
            this.labelFirmware.Location = new System.Drawing.Point(12, 247);
            this.labelFirmware.Name = "labelFirmware";
            this.labelFirmware.Size = new System.Drawing.Size(123, 20);
            this.labelFirmware.TabIndex = 28;
            this.labelFirmware.Text = "current version:";
            // 
            // textBoxStatus
            // 
            this.textBoxStatus.BackColor = System.Drawing.SystemColors.MenuBar;
            this.textBoxStatus.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxStatus.Font = new System.Drawing.Font("Century Gothic", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxStatus.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(120)))), ((int)(((byte)(138)))));
            this.textBoxStatus.Location = new System.Drawing.Point(147, 250);
            this.textBoxStatus.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.textBoxStatus.Name = "textBoxStatus";
            this.textBoxStatus.Size = new System.Drawing.Size(71, 20);
            this.textBoxStatus.TabIndex = 108;
            // 
            // checkBoxExpertSettings
            // 
            this.checkBoxExpertSettings.AutoSize = true;
            this.checkBoxExpertSettings.Location = new System.Drawing.Point(12, 59);
            this.checkBoxExpertSettings.Name = "checkBoxExpertSettings";
            this.checkBoxExpertSettings.Size = new System.Drawing.Size(113, 17);
            this.checkBoxExpertSettings.TabIndex = 121;
            this.checkBoxExpertSettings.Text = "advanced settings";
            this.checkBoxExpertSettings.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxExpertSettings.UseVisualStyleBackColor = true;
            this.checkBoxExpertSettings.CheckedChanged += new System.EventHandler(this.checkBoxExpertSettings_CheckedChanged);
            // 
            // passwort
            // 
            this.passwort.BackColor = System.Drawing.SystemColors.HighlightText;
            this.passwort.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.passwort.Location = new System.Drawing.Point(12, 80);
            this.passwort.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.passwort.Multiline = true;
            this.passwort.Name = "passwort";
            this.passwort.Size = new System.Drawing.Size(125, 19);
            this.passwort.TabIndex = 122;
            this.passwort.Visible = false;
            this.passwort.Click += new System.EventHandler(this.passwort_Click);
            this.passwort.TextChanged += new System.EventHandler(this.passwort_TextChanged);
            // 
            // buttonBack
            // 
            this.buttonBack.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonBack.Font = new System.Drawing.Font("Century Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonBack.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(120)))), ((int)(((byte)(138)))));
            this.buttonBack.Location = new System.Drawing.Point(12, 373);
            this.buttonBack.Margin = new System.Windows.Forms.Padding(4);
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.Size = new System.Drawing.Size(239, 46);
            this.buttonBack.TabIndex = 124;
            this.buttonBack.Text = "Back";
            this.buttonBack.UseVisualStyleBackColor = true;
            this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.StripMenuAbout});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(526, 24);
            this.menuStrip.TabIndex = 125;
            // 
            // StripMenuAbout
            // 
            this.StripMenuAbout.Name = "StripMenuAbout";
            this.StripMenuAbout.Size = new System.Drawing.Size(52, 20);
            this.StripMenuAbout.Text = "About";
            this.StripMenuAbout.Click += new System.EventHandler(this.StripMenuAbout_Click);
            // 
            // UpdaterForm
            // 
            this.AccessibleName = "TORRIVAN";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(526, 438);
            this.Controls.Add(this.buttonBack);
            this.Controls.Add(this.passwort);
            this.Controls.Add(this.checkBoxExpertSettings);
            this.Controls.Add(this.textBoxStatus);
            this.Controls.Add(this.labelNewVersion);
            this.Controls.Add(this.textBoxNewVersion);
            this.Controls.Add(this.labelLastUpdate);
            this.Controls.Add(this.textBoxLastUpdate);
            this.Controls.Add(this.buttonUpdateFiles);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.labelSelectedFileName);
            this.Controls.Add(this.buttonOpenFile);
            this.Controls.Add(this.pictureBoxLogo);
            this.Controls.Add(this.labelCheck);
            this.Controls.Add(this.labelFirmware);
            this.Controls.Add(this.textBoxVersion);
            this.Controls.Add(this.buttonExit);
            this.Controls.Add(this.labelConnected);
            this.Controls.Add(this.buttonUpdate);
            this.Controls.Add(this.menuStrip);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(120)))), ((int)(((byte)(138)))));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip;
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(542, 477);
            this.Name = "UpdaterForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "EUCC Update";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.UpdaterForm_FormClosed);
            this.Load += new System.EventHandler(this.TORRIVAN_updater_all__Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Container for components that need disposal, here the timer; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button buttonUpdate;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Label labelConnected;
        private System.Windows.Forms.Button buttonExit;
        private System.Windows.Forms.TextBox textBoxVersion;
        private System.Windows.Forms.Label labelCheck;
        private System.Windows.Forms.PictureBox pictureBoxLogo;
        private System.Windows.Forms.Button buttonOpenFile;
        private System.Windows.Forms.Timer timerCheckVersion;
        private System.Windows.Forms.Label labelSelectedFileName;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Button buttonUpdateFiles;
        private System.Windows.Forms.Label labelLastUpdate;
        private System.Windows.Forms.TextBox textBoxLastUpdate;
        private System.Windows.Forms.Label labelNewVersion;
        private System.Windows.Forms.TextBox textBoxNewVersion;
        private System.Windows.Forms.Label labelFirmware;
        private System.Windows.Forms.TextBox textBoxStatus;
        private System.Windows.Forms.CheckBox checkBoxExpertSettings;
        private System.Windows.Forms.TextBox passwort;
        private System.Windows.Forms.Button buttonBack;
        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem StripMenuAbout;
    }
}
