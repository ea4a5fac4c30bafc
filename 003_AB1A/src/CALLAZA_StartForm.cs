/*
 * Provides the process entry point. Main runs an invisible host form, the form's Load handler
 * creates the main add-on object, and the form's message loop keeps the process running.
 */
using System;

using System.Windows.Forms;
using System.Drawing;

using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.MainAddOn;
using MainAddOn = CALLAZA.AB1A;

namespace CALLAZA.AB1A
{
    public class CALLAZA_StartForm : Form
    {
		#region Private variables
		private System.ComponentModel.Container components = null;
        #endregion Private variables

		#region Constructor,Destructor
        public CALLAZA_StartForm()
        {
            InitializeComponent();
        }
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// Zero opacity, a minimized window, no taskbar entry and disabled input keep the host
        /// window hidden from the user.
        /// </summary>
        private void InitializeComponent()
        {
			AccessibleRole = AccessibleRole.None;
			AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			CausesValidation = false;
			ClientSize = new System.Drawing.Size(115, 26);
			ControlBox = false;
			Enabled = false;
			ImeMode = ImeMode.Off;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "CALLAZA_StartForm";
			Opacity = 0;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			WindowState = FormWindowState.Minimized;
			Load += new System.EventHandler(CALLAZA_StartForm_Load);
		}
		#endregion Constructor,Destructor

		#region  Main,CALLAZA_StartForm_Load
		[STAThread]
		static void Main() 
		{
			try
			{
				Application.Run( new CALLAZA_StartForm());
			}
			catch(ObjectDisposedException)
			{
				// a refused start: Application.Exit() closed the start form while it was loading (Mono then runs a disposed form)
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);	
			}
		}

        #endregion Main,CALLAZA_StartForm_Load

        #region CALLAZA_StartForm Load
        /// <summary>
        /// This field keeps the main add-on referenced for as long as the start form lives.
        /// </summary>
        private MainAddOn.CALLAZA_MainAddOn callaza_i_clsMainAddOn;
		
		private void CALLAZA_StartForm_Load(object sender, EventArgs e)
		{
			try
			{
				callaza_i_clsMainAddOn = new MainAddOn.CALLAZA_MainAddOn();
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}
        #endregion CALLAZA_StartForm Load
    }
}
