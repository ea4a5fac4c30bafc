/*
 * Runs a form that takes print parameters and shows a report on a background thread. The
 * constructor reads a print code from a CALLAZA_SAPMENU parent, and that code drives loading,
 * validation and printing. On load, the code PoklKniha sets the title and marks both date fields
 * and the account field as mandatory, with today's date as the default date. Pressing item 3 runs
 * the mandatory test, then CALLAZA_m_ValidateItems, then CALLAZA_m_TlacPoklKniha. That method
 * fills the report fields and starts an STA thread. While the thread runs, a flag blocks the form
 * from closing.
 */
using System;
using System.Collections;
using System.Threading;
using SAPbobsCOM;
using SAPbouiCOM;
using CALLAZA.Base.Form;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.DataSupply;
using CrystalDecisions.Windows.Forms;


namespace CALLAZA.BANKA
{
	public class CALLAZA_FTLAC : CALLAZA.Base.Form.CALLAZA_Form
	{
		#region instance variables		
		//
		// instance variables
		//
		CALLAZA.BANKA.CALLAZA_AddOn		callaza_i_clsAddOn;
		/// <summary>
		/// Written by the report thread and read by the close handler on the UI side.
		/// </summary>
		bool					callaza_i_bThread;
		CALLAZA.BANKA.CALLAZA_SAPMENU	callaza_i_clsSAPMENU;
		string					callaza_i_sFormName			= "CALLAZA_FTLAC";
		string					callaza_i_sErrMsg			= string.Empty;
		string					callaza_i_sKodTlace			= "";			//urcuje, jakou inicializaci z klienta je nutné udělat
		string					callaza_i_sRptName			= "";
		string					callaza_i_sRptLocation		= "";
		Hashtable				callaza_i_htRptParams		= new Hashtable();
		#endregion


		#region constructor
		//
		// construktor
		//
		public CALLAZA_FTLAC(CALLAZA.BANKA.CALLAZA_AddOn	callaza_a_clsAddOn,
						 string					callaza_a_sFormName,
						 object					callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{	
			// Kept typed as the banking add-on so CALLAZA_p_Bussiness can reach its business
			// object.
			callaza_i_clsAddOn	= callaza_a_clsAddOn;
			
			// Must run before load, because CALLAZA_m_LoadForm and the validation switch on the
			// print code set here.
			CALLAZA_m_SettingParentObjects();
			CALLAZA_m_SettingFormSelects();
		}
		#endregion


		#region private methods
		//
		// private methods
		//
		private void CALLAZA_m_SettingParentObjects()
		{
			if(base.CALLAZA_p_ParentObject!=null)
			{
				// Any other parent type, or a null parent, leaves the print code empty, so load,
				// validation and printing do nothing for that code.
				if(base.CALLAZA_p_ParentObject.GetType().FullName=="CALLAZA.BANKA.CALLAZA_SAPMENU")
				{
                    callaza_i_clsSAPMENU		= (CALLAZA.BANKA.CALLAZA_SAPMENU)base.CALLAZA_p_ParentObject;
                    callaza_i_sKodTlace			= callaza_i_clsSAPMENU.CALLAZA_p_KodCiselnika;
				}
			}
		}
		private void CALLAZA_m_SettingFormSelects()
		{
		}
		#endregion


		#region public properties
		//
		// public properties
		//
		public	CALLAZA_AddOn 			CALLAZA_p_AddOn
		{
			get	{return callaza_i_clsAddOn;}
		}
		public	CALLAZA.BANKA.CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get	{return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;}
		}
		#endregion


		#region form event functions
		//
		// form event functions
		//
		protected override void CALLAZA_m_FormLoadEvent()
		{
			CALLAZA_m_LoadForm();
			base.CALLAZA_m_FormLoadEvent();
		}
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Item 3 is the OK button. A failed check shows a message box and still passes the
			// event on to the base handler below.
			if(pVal.ItemUID=="3")			//OK
			{
				if(base.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_i_sErrMsg))
				{
					if(CALLAZA_m_ValidateItems(out callaza_i_sErrMsg))
					{
						switch(callaza_i_sKodTlace)
						{
                            case "PoklKniha":
                              CALLAZA_m_TlacPoklKniha();
                                break;
						}
					}
					else
					{
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,1,"","","");
					}
				}
				else
				{
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,1,"","","");
				}
			}
			// Called for every pressed item, so the base class's own handling and its BubbleEvent
			// decision always apply.
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion

		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			// Closing is allowed by default and only vetoed while a report thread is marked
			// running.
			BubbleEvent = true;

			try
			{
				if (callaza_i_bThread)
				{
					// False cancels the close in the SAP UI event model, so the form stays open
					// until the report viewer ends.
					BubbleEvent = false;
				}
			}
			catch { }

			if (BubbleEvent)
			{
				base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}


		#region private functions
	   //
	   // private functions
	   //
	   private void CALLAZA_m_LoadForm()
		{
			// Switches every toolbar icon off, since this form only collects parameters.
			base.CALLAZA_m_SwitchToolBarIcons(false,false,false,false,false,false);
			switch(callaza_i_sKodTlace)
			{
                case "PoklKniha":
                    base.CALLAZA_p_SboForm.Title		= CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_LoadForm_01");
                    base.CALLAZA_p_SboForm.PaneLevel	= 1;
                    // Each mandatory field reports its neighbouring label's caption, so the
                    // missing-field message names the field as the user sees it.
                    base.CALLAZA_p_Items["CALLAZA_EDOD1"].CALLAZA_p_MandatoryErrMsg		= base.CALLAZA_p_Items["CALLAZA_LDOD1"].CALLAZA_p_SboStaticText.Caption;
                    base.CALLAZA_p_Items["CALLAZA_EDOD1"].CALLAZA_p_Mandatory			= true;
                    base.CALLAZA_p_Items["CALLAZA_EDDO1"].CALLAZA_p_MandatoryErrMsg     = base.CALLAZA_p_Items["CALLAZA_LDDO1"].CALLAZA_p_SboStaticText.Caption;
                    base.CALLAZA_p_Items["CALLAZA_EDDO1"].CALLAZA_p_Mandatory			= true;
                    base.CALLAZA_p_Items["CALLAZA_CUC1"].CALLAZA_p_MandatoryErrMsg		= base.CALLAZA_p_Items["CALLAZA_LUC1"].CALLAZA_p_SboStaticText.Caption;
                    base.CALLAZA_p_Items["CALLAZA_CUC1"].CALLAZA_p_Mandatory			= true;
                    // Both dates start at today's date in the SQL format from the business object,
                    // so a range of one day passes validation unchanged.
                    base.CALLAZA_p_Items["CALLAZA_EDOD1"].CALLAZA_p_ValueConverted      = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                    base.CALLAZA_p_Items["CALLAZA_EDDO1"].CALLAZA_p_ValueConverted		= CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                    break;
			}
		}


        private void CALLAZA_m_TlacPoklKniha()
		{
			try
			{
                callaza_i_sRptName = "PokladniKniha88";
                callaza_i_sRptLocation = "";
                // A fresh table per print, because the thread reads these fields after this method
                // returns.
                callaza_i_htRptParams = new Hashtable();
                callaza_i_htRptParams.Add("DatumOd", base.CALLAZA_p_Items["CALLAZA_EDOD1"].CALLAZA_p_ValueConverted);
                callaza_i_htRptParams.Add("DatumDo", base.CALLAZA_p_Items["CALLAZA_EDDO1"].CALLAZA_p_ValueConverted);
                callaza_i_htRptParams.Add("Ucet", base.CALLAZA_p_Items["CALLAZA_CUC1"].CALLAZA_p_ValueConverted);
				
				Thread oThread = new Thread(CALLAZA_m_ThreadTlac);
				// Windows Forms controls need a single-threaded apartment, so the viewer cannot
				// run on a default MTA thread.
				oThread.SetApartmentState(ApartmentState.STA);
				oThread.Start();
			}
			catch (Exception E)
			{
				throw E;
			}
			finally
			{
				// Runs as soon as the thread has started, not when the report closes.
				base.CALLAZA_m_LoadingEnd();
			}
		}

        private void CALLAZA_m_ThreadTlac()
        {
            try
            {
                // Set inside the thread, so close requests are vetoed only from this point until
                // the finally block below.
                callaza_i_bThread = true;
                CALLAZA_ReportView callaza_l_cls = new CALLAZA_ReportView(CALLAZA_p_AddOn);
                callaza_l_cls.CALLAZA_m_ShowReport(callaza_i_sRptName, callaza_i_sRptLocation, callaza_i_htRptParams);
            }
            catch (Exception E)
            {
                // Errors are shown to the user here, because an exception on this thread would not
                // reach the form's event code.
                base.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + E.Message, 1, "", "", "");
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }
			#endregion


		#region private functions
		//
		// private functions
		//
		private bool CALLAZA_m_ValidateItems(out string callaza_a_sErrMsg)
		{
			bool bRet				= true;
			callaza_a_sErrMsg			= "";
			
			switch(callaza_i_sKodTlace)
			{
                case "PoklKniha":
                    // The to-date must not be before the from-date, comparing both converted
                    // values as integers through CALLAZA_m_ParseInt.
                    bRet = (base.CALLAZA_m_ParseInt(base.CALLAZA_p_Items["CALLAZA_EDDO1"].CALLAZA_p_ValueConverted) >= base.CALLAZA_m_ParseInt(base.CALLAZA_p_Items["CALLAZA_EDOD1"].CALLAZA_p_ValueConverted));
                    if (!bRet) { callaza_a_sErrMsg = base.CALLAZA_p_Items["CALLAZA_LDOD1"].CALLAZA_p_SboStaticText.Caption + ": "; }
                    // Checked after the dates and overwrites their label, so when both fail the
                    // message names the account field.
                    if (base.CALLAZA_p_Items["CALLAZA_CUC1"].CALLAZA_p_ValueConverted == "") { bRet = false; callaza_a_sErrMsg = base.CALLAZA_p_Items["CALLAZA_LUC1"].CALLAZA_p_SboStaticText.Caption + ": "; }
                   
                    break;
			}

			// The final text is the localized prefix followed by the failing field's label
			// caption, such as the prefix and then the account label with a colon.
			if(!bRet) {callaza_a_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_ValidateItems_01") + callaza_a_sErrMsg;}
			
			return bRet;
		}

		#endregion
	}
}
