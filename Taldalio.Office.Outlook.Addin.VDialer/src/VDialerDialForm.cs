/*
 * Shows a contact's phone numbers in a dialog and places a call through a Dialer on a background
 * thread. The constructor fills the combo box from the dialer's contact info. The Call button, or
 * showing the form when wait is false, disables the inputs and starts a worker running Dial. The
 * worker reports status and re-enables the inputs through SetStatus and EnableControls, which pass
 * the work back to the UI thread. With autoClose set and no dialer error, the worker then closes
 * the form.
 */
#region

using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Taldalio.Office.Outlook.Addin.VDialer.Properties;

#endregion

namespace Taldalio.Office.Outlook.Addin.VDialer
{
    public class VDialerDialForm : Form
    {
        #region Status message constants

        private static readonly string _statusReady = Resources.DIALER_STATUS_READY;
        private static readonly string _statusInit = Resources.DIALER_STATUS_INIT;
        private static readonly string _statusDialing = Resources.DIALER_STATUS_DIALING;

        #endregion


        #region Private fields

        private IContainer components;
        private Label _lblStatus;
        private Button _btnClose;
        private Button _btnRedial;
        private Label _lblStatusText;
        private GroupBox grpNumberToDial;
        private Label _lblContactValue;
        private Label _lblNumber;
        private ComboBox _cmbNumber;
        private Label _lblContact;

        /// <summary>
        /// Cleared by OnBtnClose, so code on the worker thread reads it once into a local.
        /// </summary>
        private Dialer _dialer;
        private bool _autoClose;
        private bool _wait;

        #endregion


        #region Constructors

        public VDialerDialForm()
        {
            InitializeComponent();
        }

        public VDialerDialForm(Dialer dialer, bool autoClose, bool wait)
            : this()
        {
            _dialer = dialer;
            _autoClose = autoClose;
            _wait = wait;

            // InitializeComponent has already set Text to "Dial from {0}", so this fills in the
            // configured display number.
            Text = string.Format(Text, VDialerConfiguration.Instance.DisplayNumber);
            SetStatus(_statusReady);

            // Fill in the controls
            _lblContactValue.Text = dialer.ContactInfo.ContactItem.FileAs;
            _cmbNumber.Items.AddRange(dialer.ContactInfo.PhoneNumbers.ToArray());
            // The stored index must lie inside the list just added, or be -1 for no selection. Any
            // other value makes the combo box throw.
            _cmbNumber.SelectedIndex = dialer.ContactInfo.SelectedIndex;
        }

        #endregion


        #region Form event handlers

        /// <summary>
        /// Also reached from the worker through Invoke when autoClose applies.
        /// </summary>
        private void OnBtnClose(object sender, EventArgs e)
        {
            Close();
            Dispose();
            _dialer = null;
        }

        private void SetStatus(string status)
        {
            // Once the form is closed and disposed, late updates from the worker are dropped,
            // also when it closes between this check and the post.
            if (IsDisposed)
                return;

            // On the worker thread this queues itself with BeginInvoke so the worker does not
            // block. The catch ignores a post that fails only because the form was disposed.
            if (InvokeRequired)
            {
                MethodInvoker d = () => SetStatus(status);
                try { BeginInvoke(d); } catch (InvalidOperationException) when (IsDisposed) { }
                return;
            }
            _lblStatusText.Text = status;
        }

        /// <summary>
        /// Follows the same marshal-and-drop pattern as SetStatus.
        /// </summary>
        private void EnableControls(bool enable)
        {
            if (IsDisposed)
                return;

            if (InvokeRequired)
            {
                MethodInvoker d = () => EnableControls(enable);
                try { BeginInvoke(d); } catch (InvalidOperationException) when (IsDisposed) { }
                return;
            }
            _cmbNumber.Enabled = enable;
            _btnRedial.Enabled = enable;
        }

        private void OnBtnCall(object sender, EventArgs e)
        {
            if (_cmbNumber.SelectedItem != null)
            {
                EnableControls(false);
                SetStatus(_statusInit);
                // The index is read here on the UI thread and passed in boxed, so the worker never
                // touches the combo box.
                var dial = new Thread(Dial);
                dial.Start(_cmbNumber.SelectedIndex);
            }
        }

        private void Dial(object o)
        {
            var index = (int) o;
            // Close releases _dialer while the call may still run, so the worker keeps its own reference.
            var dialer = _dialer;
            if (dialer == null)
                return;
            dialer.ContactInfo.SelectedIndex = index;

            SetStatus(string.Format(CultureInfo.CurrentCulture, _statusDialing, dialer.ContactInfo.SelectedItem));
            dialer.InitiateCall();
            // After InitiateCall returns, the dialer's Status becomes the final text, and the
            // inputs are re-enabled so the user can redial.
            SetStatus(dialer.Status);
            EnableControls(true);

            if (_autoClose && !dialer.Error)
            {
                // Closing must run on the UI thread; the user may have closed the form already.
                try { Invoke(new MethodInvoker(() => OnBtnClose(this, null))); } catch (InvalidOperationException) when (IsDisposed) { }
            }
        }

        #endregion

        private void OnFormShown(object sender, EventArgs e)
        {
            // Shown fires after the first display. If no number is selected, OnBtnCall does
            // nothing.
            if (!_wait)
                OnBtnCall(this, null);
        }

        #region Initialization

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Escape triggers OnBtnClose because _btnClose is the CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            _lblStatus = new Label();
            _btnClose = new Button();
            _btnRedial = new Button();
            _lblStatusText = new Label();
            grpNumberToDial = new GroupBox();
            _lblContactValue = new Label();
            _lblNumber = new Label();
            _cmbNumber = new ComboBox();
            _lblContact = new Label();
            grpNumberToDial.SuspendLayout();
            SuspendLayout();
            // 
            // _lblStatus
            // 
            _lblStatus.AutoSize = true;
            _lblStatus.Location = new System.Drawing.Point(12, 110);
            _lblStatus.Name = "_lblStatus";
            _lblStatus.Size = new System.Drawing.Size(40, 13);
            _lblStatus.TabIndex = 1;
            _lblStatus.Text = "Status:";
            // 
            // _btnClose
            // 
            _btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _btnClose.DialogResult = DialogResult.Cancel;
            _btnClose.Location = new System.Drawing.Point(290, 154);
            _btnClose.Name = "_btnClose";
            _btnClose.Size = new System.Drawing.Size(75, 23);
            _btnClose.TabIndex = 2;
            _btnClose.Text = "Close";
            _btnClose.UseVisualStyleBackColor = true;
            _btnClose.Click += OnBtnClose;
            // 
            // _btnRedial
            // 
            _btnRedial.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _btnRedial.Location = new System.Drawing.Point(209, 154);
            _btnRedial.Name = "_btnRedial";
            _btnRedial.Size = new System.Drawing.Size(75, 23);
            _btnRedial.TabIndex = 3;
            _btnRedial.Text = "Call";
            _btnRedial.UseVisualStyleBackColor = true;
            _btnRedial.Click += OnBtnCall;
            // 
            // _lblStatusText
            // 
            _lblStatusText.Location = new System.Drawing.Point(58, 110);
            _lblStatusText.Name = "_lblStatusText";
            _lblStatusText.Size = new System.Drawing.Size(301, 41);
            _lblStatusText.TabIndex = 4;
            // 
            // grpNumberToDial
            // 
            grpNumberToDial.Controls.Add(_lblContactValue);
            grpNumberToDial.Controls.Add(_lblNumber);
            grpNumberToDial.Controls.Add(_cmbNumber);
            grpNumberToDial.Controls.Add(_lblContact);
            grpNumberToDial.Location = new System.Drawing.Point(15, 12);
            grpNumberToDial.Name = "grpNumberToDial";
            grpNumberToDial.Size = new System.Drawing.Size(350, 85);
            grpNumberToDial.TabIndex = 5;
            grpNumberToDial.TabStop = false;
            grpNumberToDial.Text = "Number to dial";
            // 
            // _lblContactValue
            // 
            _lblContactValue.AutoSize = true;
            _lblContactValue.Location = new System.Drawing.Point(76, 28);
            _lblContactValue.Name = "_lblContactValue";
            _lblContactValue.Size = new System.Drawing.Size(0, 13);
            _lblContactValue.TabIndex = 3;
            // 
            // _lblNumber
            // 
            _lblNumber.AutoSize = true;
            _lblNumber.Location = new System.Drawing.Point(6, 52);
            _lblNumber.Name = "_lblNumber";
            _lblNumber.Size = new System.Drawing.Size(47, 13);
            _lblNumber.TabIndex = 2;
            _lblNumber.Text = "Number:";
            // 
            // _cmbNumber
            // 
            _cmbNumber.DropDownStyle = ComboBoxStyle.DropDownList;
            _cmbNumber.FormattingEnabled = true;
            _cmbNumber.Location = new System.Drawing.Point(79, 49);
            _cmbNumber.Name = "_cmbNumber";
            _cmbNumber.Size = new System.Drawing.Size(265, 21);
            _cmbNumber.TabIndex = 1;
            // 
            // _lblContact
            // 
            _lblContact.AutoSize = true;
            _lblContact.Location = new System.Drawing.Point(6, 28);
            _lblContact.Name = "_lblContact";
            _lblContact.Size = new System.Drawing.Size(47, 13);
            _lblContact.TabIndex = 0;
            _lblContact.Text = "Contact:";
            // 
            // VDialerDialForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = _btnClose;
            ClientSize = new System.Drawing.Size(377, 186);
            Controls.Add(grpNumberToDial);
            Controls.Add(_lblStatusText);
            Controls.Add(_btnRedial);
            Controls.Add(_btnClose);
            Controls.Add(_lblStatus);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "VDialerDialForm";
            ShowIcon = false;
            Text = "Dial from {0}";
            Shown += OnFormShown;
            grpNumberToDial.ResumeLayout(false);
            grpNumberToDial.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
