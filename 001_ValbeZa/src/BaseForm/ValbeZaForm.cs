/*
 * Holds one open-file, save-file, folder-browser and print dialog, plus a settable string, on a
 * form set up to show nothing. InitializeComponent builds the dialogs once, and the read-only
 * properties return those same objects, so settings a caller puts on a dialog carry over to later
 * callers.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALLAZA.Base.BaseForm
{
	public class ValbeZaForm : System.Windows.Forms.Form
	{
		#region "Properties"

		private System.Windows.Forms.OpenFileDialog callaza_i_OpenFileDialog;
		private System.Windows.Forms.SaveFileDialog callaza_i_SaveFileDialog;
		private System.Windows.Forms.FolderBrowserDialog callaza_i_FolderBrowserDialog;
		private System.Windows.Forms.PrintDialog callaza_i_PrintDialog;
		private System.ComponentModel.Container components;
		/// <summary>
		/// Starts as an empty string rather than null, so the property returns an empty string
		/// until it is set.
		/// </summary>
		private string callaza_i_StringToSave = "";

		public ValbeZaForm()
		{
			InitializeComponent();
		}
    
		// Clean up any resources being used.
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Opacity 0, a 104-by-0 client area, no control box and no taskbar entry give the form no
		/// visible surface.
		/// </summary>
		private void InitializeComponent()
		{
            this.callaza_i_OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.callaza_i_SaveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.callaza_i_FolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.callaza_i_PrintDialog = new System.Windows.Forms.PrintDialog();

            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(104, 0);
            this.ControlBox = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ValbeZaForm";
            this.Opacity = 0;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ValbeZaForm";
            this.TopMost = true;
		}

        public System.Windows.Forms.OpenFileDialog CALLAZA_p_OpenFileDialog
		{
			get
			{
				return this.callaza_i_OpenFileDialog;
			}
		}

		public System.Windows.Forms.SaveFileDialog CALLAZA_p_SaveFileDialog
		{
			get
			{
				return this.callaza_i_SaveFileDialog;
			}
		}
    
		public System.Windows.Forms.FolderBrowserDialog CALLAZA_p_FolderBrowserDialog
		{
			get
			{
				return this.callaza_i_FolderBrowserDialog;
			}
		}
	
		public System.Windows.Forms.PrintDialog CALLAZA_p_PrintDialog
		{
			get
			{
				return this.callaza_i_PrintDialog;
			}
		}
	
		public string CALLAZA_p_StringToSave
		{
			get
			{
				return this.callaza_i_StringToSave;
			}
			set
			{
				this.callaza_i_StringToSave = value;
			}
		}

		#endregion
	}
}
