/*
 * Lets the user pick a serial port and connect through one ComConnectionManager, then hands that
 * manager to an UpdaterForm. Load fills the port list from the filtered listing, and falls back to
 * every port when that listing throws. A Connect click stores the port and the recovery flag,
 * registers progress, success and failure handlers, and runs ConnectPort on a worker task. The
 * handlers are raised off the UI thread, so each one marshals its work back with Invoke. On
 * success this form hides behind the update screen; on failure it resets through the public
 * returnToMainForm.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace TORRIVAN
{
    /// <summary>
    /// Start screen: picks the serial port, connects to the unit and opens the update screen.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Every Connect click reuses this one manager, and the same instance is passed to the
        /// UpdaterForm. That is why the handlers clear themselves once an attempt ends.
        /// </summary>
        private ComConnectionManager comManager = new ComConnectionManager();

        public MainForm()
        {
            comManager.subscribeToPort(new SerialPort());
            InitializeComponent();
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            List<string> ports;
            // Any exception from the filtered listing, not only a missing WMI, switches to the
            // full list.
            try
            {
                ports = comManager.getAvailableComDevicesFiltered();
            }
            catch (Exception)
            {
                // WMI exists only on Windows; elsewhere every serial port is listed.
                ports = comManager.getAvailableComDevices();
            }
            comboBoxPorts.Items.AddRange(ports.ToArray());
        }

        private void buttonConnect_Click(object sender, EventArgs e)
        {
            // With no port chosen nothing reaches the manager, and the button stays enabled.
            if (comboBoxPorts.SelectedItem == null)
            {
                labelStatus.Text = "Please choose a port first.";
                return;
            }
            // Keeps a second click from starting another ConnectPort on the same manager. Only
            // returnToMainForm enables the button again, so it stays disabled after a success.
            buttonConnect.Enabled = false;
            labelStatus.Text = "connecting...";
            // The checkbox is read only here, so changing it later takes effect on the next
            // Connect.
            comManager.recoveryMode = checkBoxRecoveryMode.Checked;
            comManager.SetPortName(comboBoxPorts.SelectedItem.ToString());

            //not on main thread -> .invoke is necessary
            comManager.AddProgressBarHandler((object senderProgressBar, EventArgs eProgressBar) =>
            {
                // Progress is read when the UI thread runs the delegate, not when the event fired.
                // A value outside the bar's default 0 to 100 range would make the setter throw.
                progressBar.Invoke(new MethodInvoker(delegate { progressBar.Value = comManager.Progress; }));
            });
            // These are added again on every click; both of them call ClearHandlers before doing
            // anything else.
            comManager.AddConnectSuccessfullHandler(ConnectSuccessfullHandler);
            comManager.AddConnectFailedHandler(ConnectFailedHandler);

            // ConnectPort blocks for seconds while it probes the board.
            Task.Run(() => comManager.ConnectPort());
        }

        /// <summary>
        /// Success is raised more than once for one connection, so the first call removes the
        /// handlers before the update screen opens.
        /// </summary>
        private void ConnectSuccessfullHandler(object sender, EventArgs e)
        {
            comManager.ClearHandlers();
            // Invoke is synchronous, so the worker thread waits until the update screen has been
            // created and shown.
            this.Invoke(new MethodInvoker(delegate
            {
                new UpdaterForm(this, comManager).Show();
                this.Hide();
            }));
        }

        private void ConnectFailedHandler(object sender, Exception e)
        {
            comManager.ClearHandlers();
            this.Invoke(new MethodInvoker(delegate
            {
                // returnToMainForm clears labelStatus, so the failure text has to be set after it.
                returnToMainForm();
                labelStatus.Text = "Connection failed, please try again.";
            }));
        }

        public void returnToMainForm()
        {
            progressBar.Value = 0;
            labelStatus.Text = "";
            buttonConnect.Enabled = true;
            this.Show();
        }

        /// <summary>
        /// components is never assigned in this class, so only base.Dispose does any work here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelPort = new System.Windows.Forms.Label();
            this.comboBoxPorts = new System.Windows.Forms.ComboBox();
            this.checkBoxRecoveryMode = new System.Windows.Forms.CheckBox();
            this.buttonConnect = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.labelStatus = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelPort
            // 
            this.labelPort.AutoSize = true;
            this.labelPort.Font = new System.Drawing.Font("Century Gothic", 11F);
            this.labelPort.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(120)))), ((int)(((byte)(138)))));
            this.labelPort.Location = new System.Drawing.Point(12, 23);
            this.labelPort.Name = "labelPort";
            this.labelPort.Size = new System.Drawing.Size(88, 20);
            this.labelPort.TabIndex = 0;
            this.labelPort.Text = "serial port:";
            // 
            // comboBoxPorts
            // 
            this.comboBoxPorts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPorts.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.comboBoxPorts.Font = new System.Drawing.Font("Century Gothic", 11F);
            this.comboBoxPorts.Location = new System.Drawing.Point(124, 20);
            this.comboBoxPorts.Name = "comboBoxPorts";
            this.comboBoxPorts.Size = new System.Drawing.Size(388, 28);
            this.comboBoxPorts.TabIndex = 1;
            // 
            // checkBoxRecoveryMode
            // 
            this.checkBoxRecoveryMode.AutoSize = true;
            this.checkBoxRecoveryMode.Location = new System.Drawing.Point(12, 64);
            this.checkBoxRecoveryMode.Name = "checkBoxRecoveryMode";
            this.checkBoxRecoveryMode.Size = new System.Drawing.Size(96, 17);
            this.checkBoxRecoveryMode.TabIndex = 2;
            this.checkBoxRecoveryMode.Text = "recovery mode";
            this.checkBoxRecoveryMode.UseVisualStyleBackColor = true;
            // 
            // buttonConnect
            // 
            this.buttonConnect.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonConnect.Font = new System.Drawing.Font("Century Gothic", 13F);
            this.buttonConnect.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(120)))), ((int)(((byte)(138)))));
            this.buttonConnect.Location = new System.Drawing.Point(12, 100);
            this.buttonConnect.Name = "buttonConnect";
            this.buttonConnect.Size = new System.Drawing.Size(500, 73);
            this.buttonConnect.TabIndex = 3;
            this.buttonConnect.Text = "Connect";
            this.buttonConnect.UseVisualStyleBackColor = true;
            this.buttonConnect.Click += new System.EventHandler(this.buttonConnect_Click);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 190);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(500, 30);
            this.progressBar.TabIndex = 4;
            // 
            // labelStatus
            // 
            this.labelStatus.AutoSize = true;
            this.labelStatus.Font = new System.Drawing.Font("Century Gothic", 11F);
            this.labelStatus.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(120)))), ((int)(((byte)(138)))));
            this.labelStatus.Location = new System.Drawing.Point(12, 235);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(0, 20);
            this.labelStatus.TabIndex = 5;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(526, 270);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.buttonConnect);
            this.Controls.Add(this.checkBoxRecoveryMode);
            this.Controls.Add(this.comboBoxPorts);
            this.Controls.Add(this.labelPort);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(120)))), ((int)(((byte)(138)))));
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "EUCC Update";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelPort;
        private System.Windows.Forms.ComboBox comboBoxPorts;
        private System.Windows.Forms.CheckBox checkBoxRecoveryMode;
        private System.Windows.Forms.Button buttonConnect;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label labelStatus;
    }
}
