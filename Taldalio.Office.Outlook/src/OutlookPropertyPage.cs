using System;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Taldalio.Office.Outlook
{
	using Outlook = Microsoft.Office.Interop.Outlook;

	/// <summary>
	/// Outlook calls this page through COM, so the type must be COM-visible.
	/// </summary>
	[ComVisible(true)]
	public class OutlookPropertyPage : System.Windows.Forms.UserControl, Outlook.PropertyPage
    {
		#region Private fields
		private string _title = string.Empty;
		private string _helpfile = string.Empty;
		private int _helpfilecontext = 0;
		private bool _dirty = false;
		private Outlook.PropertyPageSite _site = null;
		private bool _loaded = false;
		private bool _loading = false;
        #endregion

        /// <summary>
        /// With this constructor, Outlook gets an empty help file name and context 0.
        /// </summary>
        public OutlookPropertyPage()
			: this(string.Empty, string.Empty, 0) {		}

		public OutlookPropertyPage(string title, string helpfile, int helpfilecontext)
		{
			InitializeComponent();
			this._title = title;
			this._helpfile = helpfile;
			this._helpfilecontext = helpfilecontext;
		}

		/// <summary>
		/// Delegate to be used for validating PropertyPage controls
		/// </summary>
		/// <param name="ctrl">Control that needs validation</param>
		/// <param name="value">Control value to be validated</param>
		/// <returns>True if the control is valid, false if it isn't</returns>
		public delegate bool ValidatorDelegate(Control ctrl, string value);

		/// <summary>
		/// Add a new validator that checks the control whenever its text changes
		/// </summary>
		/// <param name="ctrl">Control to validate</param>
		public void AddValidator(Control ctrl, OutlookPropertyPage.ValidatorDelegate validateDelegate, string validateMessage)
		{
			// Leaves 5 pixels between the control and the error icon.
			_errorProvider.SetIconPadding(ctrl, 5);
            // The check runs only when the text changes, so the starting text is not checked until
            // it is edited. If several validators are added to one control, the last one to run
            // sets the shown error.
            ctrl.TextChanged += delegate(object sender, EventArgs e)
            {
                if (sender != null && sender is Control)
                {
                    Control c = sender as Control;
                    if (!validateDelegate(c, c.Text))
                    {
                        _errorProvider.SetError(c, validateMessage);
                        return;
                    }
                    // An empty error clears the icon, which makes CheckError return false.
                    _errorProvider.SetError(c, "");
                }
                return;
            };
		}

		/// <summary>
		/// Send Dirty state
		/// </summary>
		public bool Dirty
		{
			get{ return this._dirty;}
			set
			{
				// Outlook enables Apply through OnStatusChange, so it must not be told about
				// changes that happen while settings load.
				this._dirty = value;
				//notify Outlook if we are done loading
				if(!this._loading)
					this.NotifyStatusChange();
			}
		}

		/// <summary>
        /// Checks specified control for validation errors (registered with AddValidator)
		/// </summary>
        /// <param name="ctrl">Control to check</param>
		/// <returns>True, if a validation error was found</returns>
		public bool CheckError(Control ctrl)
		{
			// This reads the error provider, so it shows the result of the last validator run, not
			// a fresh check.
			return(!string.IsNullOrEmpty (this._errorProvider.GetError(ctrl)));
		}

		/// <summary>
		/// Returns the error message of the control (if set by validator)
		/// </summary>
		/// <param name="ctrl">Control to return error on</param>
		/// <returns>The error, if any</returns>
		public string GetError(Control ctrl)
		{
			return _errorProvider.GetError(ctrl);
		}

		/// <summary>
		/// Forces the page tos Save its settings
		/// </summary>
		public void Apply()
		{
			// The flag is cleared after saving without notifying the site. Overrides of
			// OnSaveSettings do not need to call the base method.
			this.OnSaveSettings();
			this._dirty = false;
		}

		/// <summary>
		/// Get info about help for the page
		/// </summary>
		/// <param name="helpfile">Pass the filename of the help file</param>
		/// <param name="helpcontext">Pass the help context for the page</param>
		public void GetPageInfo(ref string helpfile, ref int helpcontext)
		{
			// Both values are passed back through ref parameters.
			helpfile = this._helpfile;
			helpcontext = this._helpfilecontext;
		}

		#region virtual methods

		/// <summary>
		/// Occurs when the page loads
		/// </summary>
		protected virtual void OnLoadSettings()
		{}

		/// <summary>
		/// Occurs when settings ar boing saved
		/// </summary>
		protected virtual void OnSaveSettings()
		{
			// This clears the flag directly, so no status change is sent.
			this._dirty = false;
		}

		#endregion

		/// <summary>
		/// Notify the site with a new status
		/// </summary>
		protected void NotifyStatusChange()
		{
			if(this.PropertyPageSite != null)
				this.PropertyPageSite.OnStatusChange();
		}
		
		/// <summary>
		/// Handle this, since we don´t want "normla" loadsettings
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			// Settings load only once, even if OnLoad runs again.
			if(!this._loaded)
			{
				// While loading is set, a Dirty change made by control handlers does not notify
				// Outlook.
				this._loading = true;
				this.OnLoadSettings();
				this._loading = false;
				// Change handlers fired by filling the controls may have set the flag, so it is
				// reset once loading ends.
				this._dirty = false;
				this._loaded = true;
			}
		}

		/// <summary>
		/// Returns the property pages sit
		/// </summary>
		protected Outlook.PropertyPageSite PropertyPageSite
		{
			// The site is cached once found. While it is null, the lookup is tried again on each
			// access.
			get
			{
				if(this._site == null)
				{
					try
					{
						// The site is the control's OLE client site, read through the internal
						// IOleObject interface of Windows Forms.
						Assembly asm = Assembly.GetAssembly(typeof(UserControl));
						Type typeUnsafeNativeMethods = asm.GetType("System.Windows.Forms.UnsafeNativeMethods");
						Type typeIOleObject = typeUnsafeNativeMethods.GetNestedType("IOleObject");
						MethodInfo methGetClientSite = typeIOleObject.GetMethod("GetClientSite");
						this._site = (Outlook.PropertyPageSite)methGetClientSite.Invoke(this, null);
					}
					catch(Exception)
					{}
				}
				return (this._site);
			}
		}

		/// <summary>
		/// Helper Function to add a Page to the collection
		/// </summary>
		/// <param name="pages">The collection to add the page to</param>
		/// <param name="page">the page to add to the collection</param>
		public static void AddPage(Outlook.PropertyPages pages, OutlookPropertyPage page)
		{
			// The page is added with an empty title.
			pages.Add(page, string.Empty);
		}

		#region Dispose & Protected stuff
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}
		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		public OutlookPropertyPagePanel _pagePanel;
		private ErrorProvider _errorProvider;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._pagePanel = new Taldalio.Office.Outlook.OutlookPropertyPagePanel();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _pagePanel
			// 
			this._pagePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._pagePanel.Location = new System.Drawing.Point(0, 0);
			this._pagePanel.Name = "_pagePanel";
			this._pagePanel.Size = new System.Drawing.Size(380, 566);
			this._pagePanel.TabIndex = 0;
			// 
			// _errorProvider
			// 
			this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this._errorProvider.ContainerControl = this;
			// 
			// OutlookPropertyPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._pagePanel);
			this.Name = "OutlookPropertyPage";
			this.Size = new System.Drawing.Size(380, 566);
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion
    }
}
