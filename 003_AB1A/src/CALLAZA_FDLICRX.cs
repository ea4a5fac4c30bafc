/*
 * Drives a licence-request form: on load it fills client, sender and per-segment licence fields
 * from a list of segment hashtables that the parent CALLAZA_FDLICX form hands over under "WORK",
 * or restores the values saved into the first list entry when the form was last closed. Button
 * presses open the module form (CALLAZA_FDLICMX) or the order form (CALLAZA_FDLICPX), passing data
 * through the two parameter hashtables, or show the EULA PDF. Sending runs on a worker thread that
 * picks an output folder, validates the fields, writes the request as an indented XML file built
 * from a DataSet and, when the SMTP option is checked, mails it. GetSegmentsInfo writes a "LIC"
 * flag back into each shared segment hashtable, and CALLAZA_m_CreateLR_File later copies that flag
 * into the file.
 */
using System;
using System.IO;
using System.Data;
using System.Xml;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Collections;
using CALLAZA.Base.AddOn;
using SAPbobsCOM;
using SAPbouiCOM;
using DataTable = System.Data.DataTable;

namespace CALLAZA.AB1A
{
	/// <summary>
	/// Represents the SAP Business One form.
	/// </summary>
	public class CALLAZA_FDLICRX : CALLAZA.Base.Form.CALLAZA_Form
	{
		/// <summary>
		/// Only set when the parent object is a CALLAZA_FDLICX, taken from that parent's AddOn.
		/// </summary>
		private CALLAZA_MainAddOn callaza_i_clsMainAddOn;
		private CALLAZA_AddOn callaza_i_clsAddOn;

		/// <summary>
		/// Passed with a message key to CALLAZA_Lang to look up this form's localised error and
		/// prompt texts.
		/// </summary>
		private string callaza_i_sFormName = "CALLAZA_FDLICRX";
		private string callaza_i_sErrMsg = string.Empty;

		/// <summary>
		/// Written unchanged into the FileVersion column of the request file.
		/// </summary>
		private string callaza_i_sDFLRVer = "8.80.05.02";

		/// <summary>
		/// False until the first resize event has recorded the baseline sizes in
		/// callaza_i_htResize; from then on resize events lay the items out from those baselines.
		/// </summary>
		private bool callaza_i_bResize = false;
		/// <summary>
		/// Holds the SMTP password as read from CALLAZA_ESMPA when the send button was pressed;
		/// CALLAZA_m_SendLicenceRequest uses this copy, not the field.
		/// </summary>
		private string callaza_i_sPassword = "";

		/// <summary>
		/// Baseline heights and offsets keyed by item and measure, filled once by the first resize
		/// event.
		/// </summary>
		private Hashtable callaza_i_htResize = new Hashtable();

		/// <summary>
		/// The %par% placeholder is replaced in CALLAZA_m_LoadForm with "CZ" or "SK", so the name
		/// is complete only after the form has loaded.
		/// </summary>
		private string callaza_i_sFileLP = @"LicencnaZmluva-EULA%par%.pdf";
		private string callaza_i_sFileOBJ = @"Objednavka%par%.txt";
		/// <summary>
		/// List of segment hashtables from the parent (keys such as INDEX, ANAM, DATE1, DATE2,
		/// TESTOK, CLASS, MODULS, ACOD, AVER, LIC); element 0 also stores this form's saved field
		/// values.
		/// </summary>
		private ArrayList callaza_i_alWork = null;
		/// <summary>
		/// Points to element 0 of callaza_i_alWork; the close handler writes field values into it
		/// and CALLAZA_m_LoadForm restores them when its "FDLICX" flag is true.
		/// </summary>
		private Hashtable callaza_i_htWork0 = null;
		private Hashtable callaza_i_htParamsForFDLICMX = new Hashtable();
		private Hashtable callaza_i_htParamsForFDLICPX = new Hashtable();
		/// <summary>
		/// Scratch reference reused by several loops for the add-on object stored under a segment's
		/// "CLASS" key; it holds whatever segment the last loop touched.
		/// </summary>
		private CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_i_clsSegment = null;
		/// <summary>
		/// Filled at load from the first value returned by the select stored as
		/// callaza_i_sSelectParamA, and written into the StartDate column.
		/// </summary>
		private string callaza_i_sStartDate = "";
		/// <summary>
		/// Set by the HYES check box handler and by the public setter; the send button is enabled
		/// only while it is true.
		/// </summary>
		private bool callaza_i_bAccept = false;
		/// <summary>
		/// Set from outside through CALLAZA_p_TextOBJ; it becomes the TextOBJ column of the file
		/// and the e-mail body.
		/// </summary>
		private string callaza_i_sTextOBJ = "";
		/// <summary>
		/// True while CALLAZA_m_ThreadSetFolder runs; the close handler reads it.
		/// </summary>
		private bool callaza_i_bThread = false;
		/// <summary>
		/// Label UIDs currently coloured as errors; each handler resets them to normal before it
		/// builds a new list.
		/// </summary>
		private ArrayList callaza_i_alHighLight = new ArrayList();

		private CALLAZA_FDLICX callaza_i_clsFDLICX = null;
		/// <summary>
		/// SQL texts read from the form's SQL source file in the constructor; placeholders in them
		/// are replaced before they run.
		/// </summary>
		private string callaza_i_sSelectParamA = "";
		private string callaza_i_sSelectParamS = "";
		/// <summary>
		/// Optional per-segment queries; CALLAZA_m_CreateLR_File runs one only when its text
		/// contains "callaza_parameter" followed by the segment's ACOD.
		/// </summary>
		private string callaza_i_sSelectSpecificInfo1 = "";
		private string callaza_i_sSelectSpecificInfo2 = "";
		private string callaza_i_sSelectSpecificInfo3 = "";
		private string callaza_i_sSelectSpecificInfo4 = "";
		private string callaza_i_sSelectSpecificInfo5 = "";
		private string callaza_i_sSelectSpecificInfo6 = "";

		#region Constructor
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="callaza_a_clsAddOn">Instance of the main AddOn class.</param>
		/// <param name="callaza_a_sFormName">Title of form taken from XML file.</param>
		/// <param name="callaza_a_ParentObject">The form is child of the started class</param>
		public CALLAZA_FDLICRX(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
			: base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			// The type check compares the parent's full type name with the project namespace plus
			// "CALLAZA_FDLICX", so a parent of any other type leaves callaza_i_clsFDLICX and
			// callaza_i_clsMainAddOn null, and CALLAZA_m_LoadForm then cannot read the segment
			// list.
			callaza_i_clsAddOn = callaza_a_clsAddOn;
			if ((callaza_a_ParentObject != null) && (callaza_a_ParentObject.GetType().FullName == callaza_i_clsAddOn.CALLAZA_p_ProjectNamespace + "CALLAZA_FDLICX"))
			{
				this.callaza_i_clsFDLICX = (CALLAZA_FDLICX)callaza_a_ParentObject;
				this.callaza_i_clsMainAddOn = (CALLAZA_MainAddOn)this.callaza_i_clsFDLICX.CALLAZA_p_AddOn.CALLAZA_p_MainAddOn;
			}
			// Selects are read by their index in the XML source: 1 and 2 feed the start date and
			// the licence count, 11 to 16 the specific-info queries.
			callaza_i_sSelectParamA = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 1);
			callaza_i_sSelectParamS = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 2);
			callaza_i_sSelectSpecificInfo1 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 11);
			callaza_i_sSelectSpecificInfo2 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 12);
			callaza_i_sSelectSpecificInfo3 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 13);
			callaza_i_sSelectSpecificInfo4 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 14);
			callaza_i_sSelectSpecificInfo5 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 15);
			callaza_i_sSelectSpecificInfo6 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 16);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets reference to the main AddOn class.
		/// </summary>
		public CALLAZA_MainAddOn CALLAZA_p_MainAddOn
		{
			// Null unless the form was opened from a CALLAZA_FDLICX parent.
			get	{	return this.callaza_i_clsMainAddOn;	}
		}
		/// <summary>
		/// Gets reference to the AddOn class.
		/// </summary>
		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get	{	return this.callaza_i_clsAddOn;	}
		}
		///<summary>
		/// Instance of bussiness rules.
		///</summary>
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			// Resolved through the AddOn on every access rather than cached.
			get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
		}
		/// <summary>
		/// Gets Hashtable of parameters for called form CALLAZA_FDLICMX.
		/// </summary>
		public Hashtable CALLAZA_p_ParamsForFDLICMX
		{
			// Read by CALLAZA_FDLICMX; its "SGWORK" entry is the single segment hashtable chosen
			// by a module button.
			get {	return this.callaza_i_htParamsForFDLICMX;	}
		}
		/// <summary>
		/// Gets Hashtable of parameters for called form CALLAZA_FDLICPX.
		/// </summary>
		public Hashtable CALLAZA_p_ParamsForFDLICPX
		{
			// Read by CALLAZA_FDLICPX; holds the template file path, the client and sender fields,
			// the segment summary list and the LicenciaG flag.
			get {	return this.callaza_i_htParamsForFDLICPX;	}
		}
		/// <summary>
		/// Sets value accept terms.
		/// </summary>
		public bool CALLAZA_p_Accept
		{
			// Lets the order form report acceptance of the terms back to this form.
			set { this.callaza_i_bAccept = value; }
		}
		/// <summary>
		/// Sets text of licence request.
		/// </summary>
		public string CALLAZA_p_TextOBJ
		{
			set { this.callaza_i_sTextOBJ = value; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// The fields must be filled before the base load event runs.
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{
			this.CALLAZA_m_LoadForm();
			base.CALLAZA_m_FormLoadEvent();
		}
		//*********************************************************************************
		//Region: BUBBLE_EVENT
		//*********************************************************************************
		#region BUBBLE_EVENT
		protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Any exception while sizing is ignored so that the base resize handler still runs.
			try
			{
				// The first resize only records baselines; this branch re-lays out items from the
				// second resize on.
				if (this.callaza_i_bResize)
				{
					// Middle
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R2").Left = Convert.ToInt32(this.CALLAZA_p_SboForm.ClientWidth / 2) - Convert.ToInt32(this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R2").Width / 2);
					// Stretches CALLAZA_R2 so its bottom sits one pixel below the bottom of
					// CALLAZA_ES6N.
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R2").Height = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES6N").Top + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES6N").Height + 1 - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R2").Top;

					// Bottom
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R1").Width = this.CALLAZA_p_SboForm.ClientWidth - (2 * 5);
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R1").Height = (int)this.callaza_i_htResize["CALLAZA_R1_H"];
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R3").Width = this.CALLAZA_p_SboForm.ClientWidth - (2 * 5);
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R3").Height = (int)this.callaza_i_htResize["CALLAZA_R3_H"];
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R4").Width = this.CALLAZA_p_SboForm.ClientWidth - (2 * 5);
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R4").Height = (int)this.callaza_i_htResize["CALLAZA_R4_H"];
					// CALLAZA_R5 keeps its recorded distance from the bottom edge, e.g. a baseline
					// of 60 and a new client height of 500 give Top = 440.
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R5").Top = this.CALLAZA_p_SboForm.ClientHeight - (int)this.callaza_i_htResize["CALLAZA_R5_T"];
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R5").Width = this.CALLAZA_p_SboForm.ClientWidth - (2 * 5);
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R5").Height = (int)this.callaza_i_htResize["CALLAZA_R5_H"];
					// CALLAZA_EOD sits on the same row as CALLAZA_LOD, directly to its right, and
					// takes the remaining width less 10.
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EOD").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LOD").Top;
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EOD").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LOD").Left + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LOD").Width;
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EOD").Width = this.CALLAZA_p_SboForm.ClientWidth - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LOD").Width - (2 * 5);
					// CALLAZA_L5 keeps its recorded vertical offset from CALLAZA_R5, and
					// CALLAZA_L51 follows it on the same row.
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_L5").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R5").Top + (int)this.callaza_i_htResize["CALLAZA_L5_T"];
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_L51").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_L5").Top;
				}
				else
				{
					// Hashtable.Add throws on a duplicate key, so these keys are recorded only
					// once; the flag below keeps this branch from running again.
					this.callaza_i_htResize.Add("CALLAZA_R1_H", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R1").Height);
					this.callaza_i_htResize.Add("CALLAZA_R3_H", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R3").Height);
					this.callaza_i_htResize.Add("CALLAZA_R4_H", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R4").Height);
					// Stored as distance from the bottom, e.g. client height 400 and R5 Top 340
					// store 60.
					this.callaza_i_htResize.Add("CALLAZA_R5_T", this.CALLAZA_p_SboForm.ClientHeight - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R5").Top);
					this.callaza_i_htResize.Add("CALLAZA_R5_H", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R5").Height);
					// Stored relative to CALLAZA_R5 so the label moves together with the
					// rectangle.
					this.callaza_i_htResize.Add("CALLAZA_L5_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_L5").Top - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R5").Top);
					this.callaza_i_bResize = true;
				}
			}
			catch {}

			base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				// Remembers the focused item in the base class, skipping UIDs that contain
				// "CALLAZA_M"; an unknown UID throws, and the empty catch ignores it.
				if ((base.CALLAZA_p_Items.Count > 0) && (pVal.ItemUID.IndexOf("CALLAZA_M") < 0))
				{
					base.CALLAZA_p_FocusedItem = base.CALLAZA_p_Items[pVal.ItemUID];
				}
			}
			catch {}

			base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				// All branches share one enable list; it is cleared before each group of items is
				// switched.
				ArrayList alEnableItems = new ArrayList();
				bool bYN			= false;
				bool bDC			= false;
				string sSGWORKDesc	= "";
				bool bContinue		= false;
				string s			= "";
				switch (pVal.ItemUID)
				{
					case "CALLAZA_HSMYN": // a pressed check box changes after this event: its new value is the other one
						// Checking HSMYN enables the SMTP host, port, SSL and credential options;
						// the user, password and domain fields follow the current state of HSMDC.
						bYN = !(bool) CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm,"CALLAZA_HSMYN");
						if (bYN)
						{
							alEnableItems.Clear();
							alEnableItems.Add("CALLAZA_ESMHO");
							alEnableItems.Add("CALLAZA_ESMPO");
							alEnableItems.Add("CALLAZA_HSMSS");
							alEnableItems.Add("CALLAZA_HSMDC");
							base.CALLAZA_m_SwitchItemsEnable(alEnableItems,true);
							bDC = (bool) CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm,"CALLAZA_HSMDC");
							alEnableItems.Clear();
							alEnableItems.Add("CALLAZA_ESMUS");
							alEnableItems.Add("CALLAZA_ESMPA");
							alEnableItems.Add("CALLAZA_ESMDO");
							base.CALLAZA_m_SwitchItemsEnable(alEnableItems,bDC);
						}
						else
						{
							alEnableItems.Clear();
							alEnableItems.Add("CALLAZA_ESMHO");
							alEnableItems.Add("CALLAZA_ESMPO");
							alEnableItems.Add("CALLAZA_HSMSS");
							alEnableItems.Add("CALLAZA_HSMDC");
							alEnableItems.Add("CALLAZA_ESMUS");
							alEnableItems.Add("CALLAZA_ESMPA");
							alEnableItems.Add("CALLAZA_ESMDO");
							base.CALLAZA_m_SwitchItemsEnable(alEnableItems,false);
						}
					break;
					case "CALLAZA_HSMDC":
						// Same inversion as for CALLAZA_HSMYN: the new state of HSMDC decides
						// whether the user, password and domain fields are enabled.
						bDC = !(bool) CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm,"CALLAZA_HSMDC");
						alEnableItems.Clear();
						alEnableItems.Add("CALLAZA_ESMUS");
						alEnableItems.Add("CALLAZA_ESMPA");
						alEnableItems.Add("CALLAZA_ESMDO");
						base.CALLAZA_m_SwitchItemsEnable(alEnableItems,bDC);
					break;

					case "CALLAZA_BS1M":
					case "CALLAZA_BS2M":
					case "CALLAZA_BS3M":
					case "CALLAZA_BS4M":
					case "CALLAZA_BS5M":
					case "CALLAZA_BS6M":
						// Clears error colouring left by an earlier validation before the next
						// action.
						CALLAZA_m_HighlightItems(ref this.callaza_i_alHighLight,"normal");
						// Takes the digit at index 10 of the UID, e.g. "CALLAZA_BS3M" gives "3",
						// which is compared with each segment's INDEX.
						sSGWORKDesc = pVal.ItemUID.Substring(10,1);
						foreach (Hashtable htSegment in this.callaza_i_alWork)
						{
							if (htSegment["INDEX"].ToString() == sSGWORKDesc)
							{
								// Only the first segment whose INDEX matches opens the module
								// form; with no match nothing opens.
								this.callaza_i_htParamsForFDLICMX["SGWORK"] = htSegment;
								this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDLICMX", this, true);
								break;
							}
						}
					break;

					case "CALLAZA_BLP":
						CALLAZA_m_HighlightItems(ref this.callaza_i_alHighLight,"normal");
						// The EULA file name already carries the language suffix set at load.
						this.CALLAZA_m_ShowPDF(this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath + this.callaza_i_sFileLP);
					break;

					case "CALLAZA_BOBJ":
						CALLAZA_m_HighlightItems(ref this.callaza_i_alHighLight,"normal");
						// The order form needs client name, partner, sender name, sender e-mail
						// and sender phone all filled.
						if ((base.CALLAZA_p_Items["CALLAZA_EICON"].CALLAZA_p_ValueConverted != "") && (base.CALLAZA_p_Items["CALLAZA_EPARN"].CALLAZA_p_ValueConverted != "") && (base.CALLAZA_p_Items["CALLAZA_EODO"].CALLAZA_p_ValueConverted != "") && (base.CALLAZA_p_Items["CALLAZA_EEMO"].CALLAZA_p_ValueConverted != "") && (base.CALLAZA_p_Items["CALLAZA_ETELO"].CALLAZA_p_ValueConverted != ""))
						{
							bContinue = true;
							// A non-empty result lists segments, one per line, that have
							// unregistered modules but none requested, or an empty module table;
							// the user must confirm with the first button to go on.
							s = (string)this.CALLAZA_m_ModulCount("REQ");
							if (s != "")
							{
								this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode,this.callaza_i_sFormName,"CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_02");
								this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%",s + "\r\n");
								bContinue = (base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,2,CALLAZA_p_Bussiness.CALLAZA_p_MessageYes,CALLAZA_p_Bussiness.CALLAZA_p_MessageNo,"") == 1);
							}
							if (bContinue)
							{
								this.callaza_i_htParamsForFDLICPX["ClientName"] = base.CALLAZA_p_Items["CALLAZA_EICON"].CALLAZA_p_ValueConverted;
								this.callaza_i_htParamsForFDLICPX["PartnerN"] = base.CALLAZA_p_Items["CALLAZA_EPARN"].CALLAZA_p_ValueConverted;
								this.callaza_i_htParamsForFDLICPX["SenderN"] = base.CALLAZA_p_Items["CALLAZA_EODO"].CALLAZA_p_ValueConverted;
								this.callaza_i_htParamsForFDLICPX["SenderE"] = base.CALLAZA_p_Items["CALLAZA_EEMO"].CALLAZA_p_ValueConverted;
								this.callaza_i_htParamsForFDLICPX["SenderT"] = base.CALLAZA_p_Items["CALLAZA_ETELO"].CALLAZA_p_ValueConverted;
								// Builds the segment summary list and, as a side effect, sets
								// "LicenciaG" and each segment's "LIC" flag.
								this.callaza_i_htParamsForFDLICPX["SGWORK"] = CALLAZA_m_GetSegmentsInfo();
								this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDLICPX", this, true);
							}
						}
						else
						{
							// Each empty edit field maps to its label by swapping the leading E
							// for L, e.g. CALLAZA_EICON to CALLAZA_LICON.
							this.callaza_i_alHighLight.Clear();
							if (base.CALLAZA_p_Items["CALLAZA_EICON"].CALLAZA_p_ValueConverted == "")
							{
								this.callaza_i_alHighLight.Add("CALLAZA_LICON");
							}
							if (base.CALLAZA_p_Items["CALLAZA_EPARN"].CALLAZA_p_ValueConverted == "")
							{
								this.callaza_i_alHighLight.Add("CALLAZA_LPARN");
							}
							if (base.CALLAZA_p_Items["CALLAZA_EODO"].CALLAZA_p_ValueConverted == "")
							{
								this.callaza_i_alHighLight.Add("CALLAZA_LODO");
							}
							if (base.CALLAZA_p_Items["CALLAZA_EEMO"].CALLAZA_p_ValueConverted == "")
							{
								this.callaza_i_alHighLight.Add("CALLAZA_LEMO");
							}
							if (base.CALLAZA_p_Items["CALLAZA_ETELO"].CALLAZA_p_ValueConverted == "")
							{
								this.callaza_i_alHighLight.Add("CALLAZA_LTELO");
							}
							CALLAZA_m_HighlightItems(ref this.callaza_i_alHighLight,"error");
							this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode,this.callaza_i_sFormName,"CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
							base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,1,"","","");
						}
					break;

					case "CALLAZA_HYES": //Acceptation of terms
						// The send button follows the new state of the acceptance check box.
						this.callaza_i_bAccept = !(bool) CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm,"CALLAZA_HYES");
						base.CALLAZA_p_Items["CALLAZA_BDFLR"].CALLAZA_p_SboItem.Enabled = this.callaza_i_bAccept;
					break;

					case "CALLAZA_BDFLR":
						// The password is captured here on the UI thread before the worker thread
						// starts.
						this.callaza_i_sPassword = base.CALLAZA_p_Items["CALLAZA_ESMPA"].CALLAZA_p_ValueConverted;
						CALLAZA_m_HighlightItems(ref this.callaza_i_alHighLight,"normal");
						// Returns at once; the folder choice and the sending run on a separate
						// thread.
						this.CALLAZA_m_SetFolder();
					break;
				}
			}
			catch {}

			base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Any exception below is ignored, so the base close handler always runs.
			BubbleEvent = true;

			try
			{
				// While the send thread runs, BubbleEvent is set to false before the base handler
				// is called.
				if (this.callaza_i_bThread)
				{
					BubbleEvent = false;
				}
				// Sends a Tab key press so focus leaves the current field before the values are
				// read.
				this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.SendKeys("{TAB}");

				// Setting "FDLICX" true makes the next CALLAZA_m_LoadForm restore these values
				// instead of recomputing the defaults.
				this.callaza_i_htWork0["FDLICX"] = true;
				this.callaza_i_htWork0["CALLAZA_EPARN"] = base.CALLAZA_p_Items["CALLAZA_EPARN"].CALLAZA_p_ValueConverted;
				this.callaza_i_htWork0["CALLAZA_ETELF"] = base.CALLAZA_p_Items["CALLAZA_ETELF"].CALLAZA_p_ValueConverted;
				this.callaza_i_htWork0["CALLAZA_EODO"] = base.CALLAZA_p_Items["CALLAZA_EODO"].CALLAZA_p_ValueConverted;
				this.callaza_i_htWork0["CALLAZA_ETELO"] = base.CALLAZA_p_Items["CALLAZA_ETELO"].CALLAZA_p_ValueConverted;
				this.callaza_i_htWork0["CALLAZA_EEMO"] = base.CALLAZA_p_Items["CALLAZA_EEMO"].CALLAZA_p_ValueConverted;
				this.callaza_i_htWork0["CALLAZA_EEMP"] = base.CALLAZA_p_Items["CALLAZA_EEMP"].CALLAZA_p_ValueConverted;
				this.callaza_i_htWork0["CALLAZA_HSMYN"] = base.CALLAZA_p_Items["CALLAZA_HSMYN"].CALLAZA_p_ValueConverted;
				this.callaza_i_htWork0["CALLAZA_ESMHO"] = base.CALLAZA_p_Items["CALLAZA_ESMHO"].CALLAZA_p_ValueConverted;
				// An empty port field is stored as "25"; that is also the value load puts in the
				// port field when SMTP is on.
				if (base.CALLAZA_p_Items["CALLAZA_ESMPO"].CALLAZA_p_ValueConverted == "")
				{
					this.callaza_i_htWork0["CALLAZA_ESMPO"] = "25";
				}
				else
				{
					this.callaza_i_htWork0["CALLAZA_ESMPO"] = base.CALLAZA_p_Items["CALLAZA_ESMPO"].CALLAZA_p_ValueConverted;
				}
				this.callaza_i_htWork0["CALLAZA_HSMSS"] = base.CALLAZA_p_Items["CALLAZA_HSMSS"].CALLAZA_p_ValueConverted;
				this.callaza_i_htWork0["CALLAZA_HSMDC"] = base.CALLAZA_p_Items["CALLAZA_HSMDC"].CALLAZA_p_ValueConverted;
				this.callaza_i_htWork0["CALLAZA_ESMUS"] = base.CALLAZA_p_Items["CALLAZA_ESMUS"].CALLAZA_p_ValueConverted;
				this.callaza_i_htWork0["CALLAZA_ESMPA"] = base.CALLAZA_p_Items["CALLAZA_ESMPA"].CALLAZA_p_ValueConverted;
				this.callaza_i_htWork0["CALLAZA_ESMDO"] = base.CALLAZA_p_Items["CALLAZA_ESMDO"].CALLAZA_p_ValueConverted;
				this.callaza_i_htWork0["CALLAZA_EOD"] = base.CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_ValueConverted;
				// The captured password is stored under "ESMPA", separately from the field value
				// under "CALLAZA_ESMPA", and load restores callaza_i_sPassword from it.
				this.callaza_i_htWork0["ESMPA"] = this.callaza_i_sPassword;
			}
			catch {}

			base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}
		#endregion
		//*********************************************************************************
		//End Region: BUBBLE_EVENT
		//*********************************************************************************

		private void CALLAZA_m_LoadForm()
		{
			try
			{
				// All six toolbar switches are turned off for this form.
				base.CALLAZA_m_SwitchToolBarIcons(false,false,false,false,false,false);

				// Requires the constructor to have found a CALLAZA_FDLICX parent; the list must
				// hold at least one segment because element 0 is read below.
				this.callaza_i_alWork = (ArrayList)this.callaza_i_clsFDLICX.CALLAZA_p_ParamsForFDLICRX["WORK"];

				// Fresh tables replace the ones created with the fields, so every load starts the
				// child forms with default parameters.
				this.callaza_i_htParamsForFDLICPX = new Hashtable();
				this.callaza_i_htParamsForFDLICPX.Add("File","");
				this.callaza_i_htParamsForFDLICPX.Add("ClientName","");
				this.callaza_i_htParamsForFDLICPX.Add("PartnerN","");
				this.callaza_i_htParamsForFDLICPX.Add("SenderN","");
				this.callaza_i_htParamsForFDLICPX.Add("SenderE","");
				this.callaza_i_htParamsForFDLICPX.Add("SenderT","");
				this.callaza_i_htParamsForFDLICPX.Add("SGWORK","");
				this.callaza_i_htParamsForFDLICPX.Add("LicenciaG",false);
				this.callaza_i_htParamsForFDLICPX.Add("ModulsG",false);

				this.callaza_i_htParamsForFDLICMX = new Hashtable();
				this.callaza_i_htParamsForFDLICMX.Add("SGWORK",null);

				string sAdmin = "";
				base.CALLAZA_p_Items["CALLAZA_EAD"].CALLAZA_p_ValueConverted = this.CALLAZA_p_AddOn.CALLAZA_p_AddOnName;
				base.CALLAZA_p_Items["CALLAZA_EVAD"].CALLAZA_p_ValueConverted = this.CALLAZA_p_AddOn.CALLAZA_p_AddOnVersion;
				string sSegmentNr = "";
				// Item UIDs are built from INDEX, e.g. INDEX 2 fills CALLAZA_ES2N, CALLAZA_ES2L1
				// and CALLAZA_ES2L2 and sets CALLAZA_BS2M.
				foreach (Hashtable htSegment in this.callaza_i_alWork)
				{
					sSegmentNr = htSegment["INDEX"].ToString();
					base.CALLAZA_p_Items["CALLAZA_ES" + sSegmentNr + "N"].CALLAZA_p_ValueConverted = htSegment["ANAM"].ToString();
					base.CALLAZA_p_Items["CALLAZA_ES" + sSegmentNr + "L1"].CALLAZA_p_ValueConverted = htSegment["DATE1"].ToString();
					base.CALLAZA_p_Items["CALLAZA_ES" + sSegmentNr + "L2"].CALLAZA_p_ValueConverted = htSegment["DATE2"].ToString();
					// Only segments with TESTOK true get their module button switched, enabled
					// when the segment's add-on has modules; other buttons keep their design
					// state.
					if ((bool)htSegment["TESTOK"])
					{
						this.callaza_i_clsSegment = (CALLAZA.Base.AddOn.CALLAZA_AddOn)htSegment["CLASS"];
						base.CALLAZA_p_Items["CALLAZA_BS" + sSegmentNr + "M"].CALLAZA_p_SboItem.Enabled = (this.callaza_i_clsSegment.CALLAZA_p_Moduls.Count > 0);
					}
				}

				// The client name falls back to CompanyName when PrintingHeader is empty.
				this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PrintingHeader",ref sAdmin);
				if (sAdmin == "")
				{
					this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("CompanyName",ref sAdmin);
				}
				base.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_ValueConverted = this.CALLAZA_p_AddOn.CALLAZA_p_CompanyICO;
				base.CALLAZA_p_Items["CALLAZA_EICON"].CALLAZA_p_ValueConverted = sAdmin;

				this.callaza_i_htWork0 = (Hashtable)this.callaza_i_alWork[0];
				// A true "FDLICX" flag means the form was closed before and saved its values into
				// element 0.
				if ((bool)this.callaza_i_htWork0["FDLICX"])
				{
					// Every key starting with "CALLAZA_" must name an item on this form; other
					// keys such as "FDLICX", "ESMPA", "CLASS" or "INDEX" are skipped.
					foreach (DictionaryEntry de in this.callaza_i_htWork0)
					{
						if (de.Key.ToString().StartsWith("CALLAZA_"))
						{
							base.CALLAZA_p_Items[de.Key.ToString()].CALLAZA_p_ValueConverted = de.Value.ToString();
						}
					}
					this.callaza_i_sPassword = this.callaza_i_htWork0["ESMPA"].ToString();
				}
				else
				{
					// First open: defaults come from the first segment's add-on, the current
					// user's employee record and company data.
					this.callaza_i_clsSegment = (CALLAZA.Base.AddOn.CALLAZA_AddOn)this.callaza_i_htWork0["CLASS"];
					this.callaza_i_clsSegment.CALLAZA_m_GetSboLicence(false,true);
					Hashtable htEmployee = new Hashtable();
					htEmployee.Add("FIRSTNAME","");
					htEmployee.Add("LASTNAME","");
					htEmployee.Add("OFFICETEL","");
					htEmployee.Add("MOBILE","");
					htEmployee.Add("EMAIL","");
					this.CALLAZA_p_Bussiness.CALLAZA_m_GetEmployeeInfo(this.CALLAZA_p_SboCompany.UserSignature,ref htEmployee);
					// The employee record counts as found only when its last name is non-empty;
					// otherwise each value below falls back to user or company data.
					bool bYES = (htEmployee["LASTNAME"].ToString() != "");
					Hashtable htUser = this.CALLAZA_p_Bussiness.CALLAZA_m_GetUserContact(this.CALLAZA_p_SboCompany.UserSignature);

					// Sender name is "first last", or the last name alone when the first name is
					// blank, or otherwise the user name.
					sAdmin = "";
					if (bYES)
					{
						if (htEmployee["FIRSTNAME"].ToString().Trim() == "")
						{
							sAdmin = htEmployee["LASTNAME"].ToString().Trim();
						}
						else
						{
							sAdmin = htEmployee["FIRSTNAME"].ToString().Trim() + " " + htEmployee["LASTNAME"].ToString().Trim();
						}
					}
					if (sAdmin == "")
					{
						this.CALLAZA_p_Bussiness.CALLAZA_m_GetUserName(this.CALLAZA_p_SboCompany.UserSignature,ref sAdmin);
					}
					base.CALLAZA_p_Items["CALLAZA_EODO"].CALLAZA_p_ValueConverted = sAdmin;

					sAdmin = "";
					this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PhoneNumber1",ref sAdmin);
					base.CALLAZA_p_Items["CALLAZA_ETELF"].CALLAZA_p_ValueConverted = sAdmin;

					sAdmin = "";
					// Sender phone tries office phone, then mobile, then the user's mobile number.
					if (bYES)
					{
						if (htEmployee["OFFICETEL"].ToString() != "")
						{
							sAdmin = htEmployee["OFFICETEL"].ToString();
						}
						else
						{
							sAdmin = htEmployee["MOBILE"].ToString();
						}
					}
					if (sAdmin == "")
					{
						sAdmin = htUser["MobilePhoneNumber"].ToString();
					}
					base.CALLAZA_p_Items["CALLAZA_ETELO"].CALLAZA_p_ValueConverted = sAdmin;

					// Sender e-mail tries the employee's e-mail, then the user's e-mail.
					sAdmin = "";
					if (bYES)
					{
						sAdmin = htEmployee["EMAIL"].ToString();
					}
					if (sAdmin == "")
					{
						sAdmin = htUser["eMail"].ToString();
					}
					base.CALLAZA_p_Items["CALLAZA_EEMO"].CALLAZA_p_ValueConverted = sAdmin;

					// The recipient address comes from the U_CALLAZA_SUPE setting.
					base.CALLAZA_p_Items["CALLAZA_EEMP"].CALLAZA_p_ValueConverted = this.CALLAZA_p_Bussiness.CALLAZA_m_GetNastaveniaMain("U_CALLAZA_SUPE");

					bool bYN = (bool) CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm,"CALLAZA_HSMYN");
					bool bDC = false;
					// With SMTP on, the port is preset to "25" and the SSL and credentials boxes
					// are unchecked, so the credential fields end up disabled.
					if (bYN)
					{
						base.CALLAZA_p_Items["CALLAZA_ESMHO"].CALLAZA_p_SboItem.Enabled = true;
						base.CALLAZA_p_Items["CALLAZA_ESMPO"].CALLAZA_p_SboItem.Enabled = true;
						base.CALLAZA_p_Items["CALLAZA_HSMSS"].CALLAZA_p_SboItem.Enabled = true;
						base.CALLAZA_p_Items["CALLAZA_ESMPO"].CALLAZA_p_ValueConverted = "25";
						((SAPbouiCOM.CheckBox)base.CALLAZA_p_Items["CALLAZA_HSMSS"].CALLAZA_p_SboCheckBox).Checked = false;
						base.CALLAZA_p_Items["CALLAZA_HSMDC"].CALLAZA_p_SboItem.Enabled = true;
						((SAPbouiCOM.CheckBox)base.CALLAZA_p_Items["CALLAZA_HSMDC"].CALLAZA_p_SboCheckBox).Checked = false;
						bDC = (bool) CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm,"CALLAZA_HSMDC");
						if (bDC)
						{
							base.CALLAZA_p_Items["CALLAZA_ESMUS"].CALLAZA_p_SboItem.Enabled = true;
							base.CALLAZA_p_Items["CALLAZA_ESMPA"].CALLAZA_p_SboItem.Enabled = true;
							base.CALLAZA_p_Items["CALLAZA_ESMDO"].CALLAZA_p_SboItem.Enabled = true;
						}
						else
						{
							base.CALLAZA_p_Items["CALLAZA_ESMUS"].CALLAZA_p_SboItem.Enabled = false;
							base.CALLAZA_p_Items["CALLAZA_ESMPA"].CALLAZA_p_SboItem.Enabled = false;
							base.CALLAZA_p_Items["CALLAZA_ESMDO"].CALLAZA_p_SboItem.Enabled = false;
						}
					}
					else
					{
						base.CALLAZA_p_Items["CALLAZA_ESMHO"].CALLAZA_p_SboItem.Enabled = false;
						base.CALLAZA_p_Items["CALLAZA_ESMPO"].CALLAZA_p_SboItem.Enabled = false;
						base.CALLAZA_p_Items["CALLAZA_HSMSS"].CALLAZA_p_SboItem.Enabled = false;
						base.CALLAZA_p_Items["CALLAZA_HSMDC"].CALLAZA_p_SboItem.Enabled = false;
						base.CALLAZA_p_Items["CALLAZA_ESMUS"].CALLAZA_p_SboItem.Enabled = false;
						base.CALLAZA_p_Items["CALLAZA_ESMPA"].CALLAZA_p_SboItem.Enabled = false;
						base.CALLAZA_p_Items["CALLAZA_ESMDO"].CALLAZA_p_SboItem.Enabled = false;
						((SAPbouiCOM.CheckBox)base.CALLAZA_p_Items["CALLAZA_HSMDC"].CALLAZA_p_SboCheckBox).Checked = false;
					}
					// An empty folder makes the first send open a folder dialog.
					base.CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_ValueConverted = "";
				}

				// Any language other than "CZ" uses the "SK" files.
				if (this.CALLAZA_p_AddOn.CALLAZA_p_MessagesLng == "CZ")
				{
					this.callaza_i_sFileOBJ = this.callaza_i_sFileOBJ.Replace("%par%","CZ");
					this.callaza_i_sFileLP = this.callaza_i_sFileLP.Replace("%par%","CZ");
				}
				else
				{
					this.callaza_i_sFileOBJ = this.callaza_i_sFileOBJ.Replace("%par%","SK");
					this.callaza_i_sFileLP = this.callaza_i_sFileLP.Replace("%par%","SK");
				}
				// The EULA and order buttons are enabled only when their template files exist; the
				// send button starts enabled exactly when the order button is disabled.
				base.CALLAZA_p_Items["CALLAZA_BLP"].CALLAZA_p_SboItem.Enabled = CALLAZA_m_EnableLP();
				base.CALLAZA_p_Items["CALLAZA_BOBJ"].CALLAZA_p_SboItem.Enabled = CALLAZA_m_EnableOBJ();
				base.CALLAZA_p_Items["CALLAZA_BDFLR"].CALLAZA_p_SboItem.Enabled = !(base.CALLAZA_p_Items["CALLAZA_BOBJ"].CALLAZA_p_SboItem.Enabled);

				this.callaza_i_sStartDate = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(this.callaza_i_sSelectParamA);
			}
			catch (Exception e)
			{
				// Errors are rethrown to the caller of the load event.
				throw e;
			}
		}
		/// <summary>
		/// The parent form argument is not read; the method works on this form's own items.
		/// </summary>
		private void CALLAZA_m_SendLicenceRequest(SAPbouiCOM.Form callaza_a_sParentForm)
		{
			try
			{
				bool bContinue = true;
				string s = "";
				// Sending needs partner, client phone, sender name, sender e-mail, sender phone
				// and recipient; client name is not checked here, unlike the order button.
				if ((base.CALLAZA_p_Items["CALLAZA_EPARN"].CALLAZA_p_ValueConverted != "") && (base.CALLAZA_p_Items["CALLAZA_ETELF"].CALLAZA_p_ValueConverted != "") && (base.CALLAZA_p_Items["CALLAZA_EODO"].CALLAZA_p_ValueConverted != "") && (base.CALLAZA_p_Items["CALLAZA_EEMO"].CALLAZA_p_ValueConverted != "") && (base.CALLAZA_p_Items["CALLAZA_ETELO"].CALLAZA_p_ValueConverted != "") && (base.CALLAZA_p_Items["CALLAZA_EEMP"].CALLAZA_p_ValueConverted != ""))
				{
					bool bYN = (bool) CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm,"CALLAZA_HSMYN");
					if (bYN)
					{
						// With SMTP on, the host is required; without it the host is not checked.
						bContinue = (base.CALLAZA_p_Items["CALLAZA_ESMHO"].CALLAZA_p_ValueConverted != "");
					}

					if (bContinue)
					{
						// The credentials check runs whatever the SMTP state, so a checked HSMDC
						// always needs a user and the captured password.
						bool bDC = (bool) CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm,"CALLAZA_HSMDC");
						if (bDC)
						{
							bContinue = ((base.CALLAZA_p_Items["CALLAZA_ESMUS"].CALLAZA_p_ValueConverted != "") && (this.callaza_i_sPassword != ""));
						}

						if (bContinue)
						{
							// Same module check as the order button, but with its own prompt text.
							s = (string)this.CALLAZA_m_ModulCount("REQ");
							if (s != "")
							{
								this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode,this.callaza_i_sFormName,"CALLAZA_m_SendLicenceRequest_09");
								this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%",s + "\r\n");
								bContinue = (base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,2,CALLAZA_p_Bussiness.CALLAZA_p_MessageYes,CALLAZA_p_Bussiness.CALLAZA_p_MessageNo,"") == 1);
							}

							if (bContinue)
							{
								string sPath = base.CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_ValueConverted;
								// The file name is add-on name, underscore, client ID and ".dflr";
								// sPath ends with a backslash, added by the thread method.
								string sFile = this.CALLAZA_p_AddOn.CALLAZA_p_AddOnName + "_" + base.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_ValueConverted + ".dflr";
								// A false result means the file write failed and its error was
								// already shown; the form then stays open.
								if (this.CALLAZA_m_CreateLR_File(sPath,sFile,base.CALLAZA_p_Items["CALLAZA_EODO"].CALLAZA_p_ValueConverted))
								{
									this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode,this.callaza_i_sFormName,"CALLAZA_m_SendLicenceRequest_03");
									base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + sPath + sFile,1,"","","");
									// Without SMTP the user gets a message naming the recipient,
									// and the request is not mailed.
									if (bYN)
									{
										string sSubject = "SAP-" + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnOwner + "_Licence Request: " + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnName;
										string sMessage = this.callaza_i_sTextOBJ;
										CALLAZA_EmailViaSMTP clsSender = new CALLAZA_EmailViaSMTP();
										clsSender.CALLAZA_p_From = base.CALLAZA_p_Items["CALLAZA_EEMO"].CALLAZA_p_ValueConverted;
										clsSender.CALLAZA_p_To = base.CALLAZA_p_Items["CALLAZA_EEMP"].CALLAZA_p_ValueConverted;
										clsSender.CALLAZA_p_Subject = sSubject;
										clsSender.CALLAZA_p_Body = sMessage;
										clsSender.CALLAZA_p_AttachmentFile = sPath + sFile;
										clsSender.CALLAZA_p_Host = base.CALLAZA_p_Items["CALLAZA_ESMHO"].CALLAZA_p_ValueConverted;
										clsSender.CALLAZA_p_Port = base.CALLAZA_m_ParseInt(base.CALLAZA_p_Items["CALLAZA_ESMPO"].CALLAZA_p_ValueConverted);
										clsSender.CALLAZA_p_EnableSsl = (bool) CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm,"CALLAZA_HSMSS");
										// Default credentials are used only when explicit ones are
										// not requested.
										clsSender.CALLAZA_p_UseDefaultCredentials = (!bDC);
										if (bDC)
										{
											clsSender.CALLAZA_p_User = base.CALLAZA_p_Items["CALLAZA_ESMUS"].CALLAZA_p_ValueConverted;
											clsSender.CALLAZA_p_Password = this.callaza_i_sPassword;
											clsSender.CALLAZA_p_Domain = base.CALLAZA_p_Items["CALLAZA_ESMDO"].CALLAZA_p_ValueConverted;
										}
										// An empty error message after sending means success.
										clsSender.CALLAZA_m_SendEmail(out this.callaza_i_sErrMsg);
										if (this.callaza_i_sErrMsg == "")
										{
											this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode,this.callaza_i_sFormName,"CALLAZA_m_SendLicenceRequest_04");
											base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + base.CALLAZA_p_Items["CALLAZA_EEMP"].CALLAZA_p_ValueConverted,1,"","","");
										}
										else
										{
											// Shows the send error first, then the same text the
											// no-SMTP branch shows.
											base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,1,"","","");
											this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode,this.callaza_i_sFormName,"CALLAZA_m_SendLicenceRequest_06");
											base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + base.CALLAZA_p_Items["CALLAZA_EEMP"].CALLAZA_p_ValueConverted,1,"","","");
										}
									}
									else
									{
										this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode,this.callaza_i_sFormName,"CALLAZA_m_SendLicenceRequest_06");
										base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + base.CALLAZA_p_Items["CALLAZA_EEMP"].CALLAZA_p_ValueConverted,1,"","","");
									}
									((SAPbouiCOM.Form)base.CALLAZA_p_SboForm).Close();
								}
							}
						}
						else
						{
							// Highlights whichever of user and captured password is missing.
							this.callaza_i_alHighLight.Clear();
							if (base.CALLAZA_p_Items["CALLAZA_ESMUS"].CALLAZA_p_ValueConverted == "")
							{
								this.callaza_i_alHighLight.Add("CALLAZA_LSMUS");
							}
							if (this.callaza_i_sPassword == "")
							{
								this.callaza_i_alHighLight.Add("CALLAZA_LSMPA");
							}
							CALLAZA_m_HighlightItems(ref this.callaza_i_alHighLight,"error");
							this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode,this.callaza_i_sFormName,"CALLAZA_m_SendLicenceRequest_08");
							base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,1,"","","");
						}
					}
					else
					{
						this.callaza_i_alHighLight.Clear();
						this.callaza_i_alHighLight.Add("CALLAZA_LSMHO");
						CALLAZA_m_HighlightItems(ref this.callaza_i_alHighLight,"error");
						this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode,this.callaza_i_sFormName,"CALLAZA_m_SendLicenceRequest_07");
						base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,1,"","","");
					}
				}
				else
				{
					this.callaza_i_alHighLight.Clear();
					if (base.CALLAZA_p_Items["CALLAZA_EPARN"].CALLAZA_p_ValueConverted == "")
					{
						this.callaza_i_alHighLight.Add("CALLAZA_LPARN");
					}
					if (base.CALLAZA_p_Items["CALLAZA_ETELF"].CALLAZA_p_ValueConverted == "")
					{
						this.callaza_i_alHighLight.Add("CALLAZA_LTELF");
					}
					if (base.CALLAZA_p_Items["CALLAZA_EODO"].CALLAZA_p_ValueConverted == "")
					{
						this.callaza_i_alHighLight.Add("CALLAZA_LODO");
					}
					if (base.CALLAZA_p_Items["CALLAZA_EEMO"].CALLAZA_p_ValueConverted == "")
					{
						this.callaza_i_alHighLight.Add("CALLAZA_LEMO");
					}
					if (base.CALLAZA_p_Items["CALLAZA_ETELO"].CALLAZA_p_ValueConverted == "")
					{
						this.callaza_i_alHighLight.Add("CALLAZA_LTELO");
					}
					if (base.CALLAZA_p_Items["CALLAZA_EEMP"].CALLAZA_p_ValueConverted == "")
					{
						this.callaza_i_alHighLight.Add("CALLAZA_LEMP");
					}
					CALLAZA_m_HighlightItems(ref this.callaza_i_alHighLight,"error");
					this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode,this.callaza_i_sFormName,"CALLAZA_m_SendLicenceRequest_01");
					base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,1,"","","");
				}
			}
			catch (Exception e)
			{
				// Any exception while sending is shown as a message and not rethrown.
				base.CALLAZA_p_SboApplication.MessageBox(e.Message,1,"","","");
			}
		}
		/// <summary>
		/// Builds the DataSet "LicenceRequest" with tables "row", "segment", "modul" and optional
		/// "specificinfo" tables, writes it as XML to path plus file, and returns true only if all
		/// of that succeeds.
		/// </summary>
		private bool CALLAZA_m_CreateLR_File(string callaza_a_sPath, string callaza_a_sFile, string callaza_a_sUserName)
		{
			bool bCreated = false;

			try

			{
				DataSet dsLicenceRequest = new DataSet("LicenceRequest");

				// Holds exactly one row with the request header.
				DataTable dtLR = new DataTable("row"); //LicenceRequest
				dtLR.Columns.Add("FileVersion",typeof(System.String)); //DFLRVer
				dtLR.Columns.Add("File",typeof(System.String)); //DFLRNF
				dtLR.Columns.Add("Date",typeof(System.String)); //ODATE
				dtLR.Columns.Add("StartDate",typeof(System.String)); //STARTDATE
				dtLR.Columns.Add("AddOnOwner",typeof(System.String)); //AddOnOwner
				dtLR.Columns.Add("AddOnName",typeof(System.String)); //ADD_ON_NAME
				dtLR.Columns.Add("AddOnVersion",typeof(System.String)); //ADD_ON_VERSION
				dtLR.Columns.Add("CLC",typeof(System.String)); //CLC
				dtLR.Columns.Add("LngSpec",typeof(System.String)); //LNGSPEC
				dtLR.Columns.Add("ClientID",typeof(System.String)); //CALLAZA_CLIENTID
				dtLR.Columns.Add("ClientName",typeof(System.String)); //CALLAZA_EICON
				dtLR.Columns.Add("ClientTel",typeof(System.String)); //CALLAZA_ETELF
				dtLR.Columns.Add("InstNr",typeof(System.String)); //CALLAZA_INST_NUMBER
				dtLR.Columns.Add("SystemNr",typeof(System.String)); //CALLAZA_SYS_NUMBER
				dtLR.Columns.Add("HWKey",typeof(System.String)); //CALLAZA_HARD_KEY
				dtLR.Columns.Add("DBVersion",typeof(System.String)); //CALLAZA_HW_VERSION
				dtLR.Columns.Add("PartnerN",typeof(System.String)); //CALLAZA_EPARN
				dtLR.Columns.Add("SenderN",typeof(System.String)); //CALLAZA_EODO
				dtLR.Columns.Add("SenderE",typeof(System.String)); //CALLAZA_EEMO
				dtLR.Columns.Add("SenderT",typeof(System.String)); //CALLAZA_ETELO
				dtLR.Columns.Add("TextOBJ",typeof(System.String)); //CALLAZA_TEXT_OBJ
				dsLicenceRequest.Tables.Add(dtLR);

				// One row per segment with TESTOK true.
				DataTable dtSG = new DataTable("segment"); //Segment
				dtSG.Columns.Add("SegmentName",typeof(System.String)); //CALLAZA_SGNAME
				dtSG.Columns.Add("SegmentVersion",typeof(System.String)); //CALLAZA_SGVERS
				dtSG.Columns.Add("LStart",typeof(System.String)); //CALLAZA_LDATE1
				dtSG.Columns.Add("LStop",typeof(System.String)); //CALLAZA_LDATE2
				dtSG.Columns.Add("Lic",typeof(System.String)); //LIC
				dsLicenceRequest.Tables.Add(dtSG);

				// One row per requested module of those segments.
				DataTable dtML = new DataTable("modul"); //ModulLicences
				dtML.Columns.Add("sgcode",typeof(System.String)); //sgcode
				dtML.Columns.Add("code",typeof(System.String)); //code
				dtML.Columns.Add("subcode",typeof(System.String)); //subcode
				dtML.Columns.Add("free",typeof(System.String)); //free
				dsLicenceRequest.Tables.Add(dtML);


				DataRow drLR = dtLR.NewRow();
				drLR["FileVersion"] = this.callaza_i_sDFLRVer; //DFLRVer
				drLR["File"] = callaza_a_sFile; //DFLRNF
				// Date comes from the business class's SQL-formatted current date, without time as
				// the false argument requests.
				drLR["Date"] = this.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false); //ODATE
				drLR["StartDate"] = this.callaza_i_sStartDate; //STARTDATE
				drLR["AddOnOwner"] = this.CALLAZA_p_AddOn.CALLAZA_p_AddOnOwner; //AddOnOwner
				drLR["AddOnName"] = this.CALLAZA_p_AddOn.CALLAZA_p_AddOnName; //ADD_ON_NAME
				drLR["AddOnVersion"] = this.CALLAZA_p_AddOn.CALLAZA_p_AddOnVersion; //ADD_ON_VERSION
				drLR["CLC"] = this.CALLAZA_p_AddOn.CALLAZA_p_CLCReq; //CLC
				drLR["LngSpec"] = this.CALLAZA_p_AddOn.CALLAZA_p_MessagesLng; //LNGSPEC
				drLR["ClientID"] = base.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_ValueConverted; //CALLAZA_CLIENTID
				drLR["ClientName"] = base.CALLAZA_p_Items["CALLAZA_EICON"].CALLAZA_p_ValueConverted; //CALLAZA_EICON
				drLR["ClientTel"] = base.CALLAZA_p_Items["CALLAZA_ETELF"].CALLAZA_p_ValueConverted; //CALLAZA_ETELF
				drLR["InstNr"] = this.CALLAZA_p_AddOn.CALLAZA_p_SBOInstallationNumber; //CALLAZA_INST_NUMBER
				drLR["SystemNr"] = this.CALLAZA_p_AddOn.CALLAZA_p_SBOSystemNumber; //CALLAZA_SYS_NUMBER
				drLR["HWKey"] = this.CALLAZA_p_AddOn.CALLAZA_p_SBOHardwareKeyNumber; //CALLAZA_HARD_KEY
				// Company and installation identifiers come from the AddOn object.
				drLR["DBVersion"] = this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.Version.ToString(); //CALLAZA_HW_VERSION
				drLR["PartnerN"] = base.CALLAZA_p_Items["CALLAZA_EPARN"].CALLAZA_p_ValueConverted; //CALLAZA_EPARN
				// The sender name is the parameter, passed by the caller from CALLAZA_EODO.
				drLR["SenderN"] = callaza_a_sUserName; //CALLAZA_EODO
				drLR["SenderE"] = base.CALLAZA_p_Items["CALLAZA_EEMO"].CALLAZA_p_ValueConverted; //CALLAZA_EEMO
				drLR["SenderT"] = base.CALLAZA_p_Items["CALLAZA_ETELO"].CALLAZA_p_ValueConverted; //CALLAZA_ETELO
				drLR["TextOBJ"] = this.callaza_i_sTextOBJ; //CALLAZA_TEXT_OBJ
				dtLR.Rows.Add(drLR);

				DataRow drSG;
				DataTable dtML2;
				DataRow drML;
				DataRow[] drwML;
				// Segments whose TESTOK is false add no segment, module or specific-info rows.
				foreach (Hashtable htSegment in this.callaza_i_alWork)
				{
					if ((bool)htSegment["TESTOK"])
					{
						drSG = dtSG.NewRow();
						drSG["SegmentName"] = htSegment["ANAM"]; //CALLAZA_SGNAME
						drSG["SegmentVersion"] = htSegment["AVER"]; //CALLAZA_SGVERS
						drSG["LStart"] = htSegment["DATE1"]; //CALLAZA_LDATE1
						drSG["LStop"] = htSegment["DATE2"]; //CALLAZA_LDATE2
						// "LIC" is the Y/N flag GetSegmentsInfo stored in the segment hashtable.
						drSG["Lic"] = htSegment["LIC"]; //LIC
						dtSG.Rows.Add(drSG);

						dtML2 = (DataTable)htSegment["MODULS"];
						if ((dtML2 != null) && (dtML2.Rows.Count > 0))
						{
							// Only module rows marked CALLAZA_REQ = 'Y' are copied, tagged with
							// the segment's ACOD.
							drwML = dtML2.Select("CALLAZA_REQ='Y'");
							if (drwML.Length > 0)
							{
								foreach(DataRow dr in drwML)
								{
									drML = dtML.NewRow();
									drML["sgcode"] = htSegment["ACOD"]; //sgcode
									drML["code"] = dr["CALLAZA_CODE"]; //code
									drML["subcode"] = dr["CALLAZA_SCODE"]; //subcode
									drML["free"] = dr["CALLAZA_FREE"]; //free
									dtML.Rows.Add(drML);
								}
							}
						}
						
						// Each of the six queries runs only when it contains "callaza_parameter"
						// plus this segment's ACOD, and that placeholder is replaced by the ACOD;
						// when several match, the last one's table is kept.
						DataTable dtSSpecificInfo = null;
						//1
						if ((this.callaza_i_sSelectSpecificInfo1 != "") &&
							(this.callaza_i_sSelectSpecificInfo1.IndexOf("callaza_parameter" + htSegment["ACOD"].ToString()) > -1))
						{
							dtSSpecificInfo = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectSpecificInfo1.Replace("callaza_parameter" + htSegment["ACOD"].ToString(),htSegment["ACOD"].ToString()));
						}

						//2
						if ((this.callaza_i_sSelectSpecificInfo2 != "") &&
							(this.callaza_i_sSelectSpecificInfo2.IndexOf("callaza_parameter" + htSegment["ACOD"].ToString()) > -1))
						{
							dtSSpecificInfo = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectSpecificInfo2.Replace("callaza_parameter" + htSegment["ACOD"].ToString(),htSegment["ACOD"].ToString()));
						}

						//3
						if ((this.callaza_i_sSelectSpecificInfo3 != "") &&
							(this.callaza_i_sSelectSpecificInfo3.IndexOf("callaza_parameter" + htSegment["ACOD"].ToString()) > -1))
						{
							dtSSpecificInfo = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectSpecificInfo3.Replace("callaza_parameter" + htSegment["ACOD"].ToString(),htSegment["ACOD"].ToString()));
						}

						//4
						if ((this.callaza_i_sSelectSpecificInfo4 != "") &&
							(this.callaza_i_sSelectSpecificInfo4.IndexOf("callaza_parameter" + htSegment["ACOD"].ToString()) > -1))
						{
							dtSSpecificInfo = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectSpecificInfo4.Replace("callaza_parameter" + htSegment["ACOD"].ToString(),htSegment["ACOD"].ToString()));
						}

						//5
						if ((this.callaza_i_sSelectSpecificInfo5 != "") &&
							(this.callaza_i_sSelectSpecificInfo5.IndexOf("callaza_parameter" + htSegment["ACOD"].ToString()) > -1))
						{
							dtSSpecificInfo = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectSpecificInfo5.Replace("callaza_parameter" + htSegment["ACOD"].ToString(),htSegment["ACOD"].ToString()));
						}

						//6
						if ((this.callaza_i_sSelectSpecificInfo6 != "") &&
							(this.callaza_i_sSelectSpecificInfo6.IndexOf("callaza_parameter" + htSegment["ACOD"].ToString()) > -1))
						{
							dtSSpecificInfo = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectSpecificInfo6.Replace("callaza_parameter" + htSegment["ACOD"].ToString(),htSegment["ACOD"].ToString()));
						}

						if ((dtSSpecificInfo != null) && (dtSSpecificInfo.Rows.Count > 0))
						{
							// The SGCODE column is dropped because the table name below already
							// carries the segment code.
							if (dtSSpecificInfo.Columns.Contains("SGCODE"))
							{
								dtSSpecificInfo.Columns.Remove("SGCODE");
							}
							// With ACOD "X" the table becomes "specificinfoX"; two segments with
							// the same ACOD would add the same table name twice, which
							// DataTableCollection.Add rejects, so the method would report an error
							// and return false.
							dtSSpecificInfo.TableName = "specificinfo" + htSegment["ACOD"].ToString();
							dsLicenceRequest.Tables.Add(dtSSpecificInfo);
						}
					}
				}

				// Output is indented UTF-8 XML; the using block closes the writer, and with it the
				// file.
				XmlWriterSettings wsSettings = new XmlWriterSettings();
				wsSettings.Indent = true;
				wsSettings.Encoding = Encoding.UTF8;

				using (XmlWriter xw = XmlWriter.Create(callaza_a_sPath + callaza_a_sFile,wsSettings))
				{
					dsLicenceRequest.WriteXml(xw);
				}

				bCreated = true;
			}
			catch (Exception e)
			{
				// Errors are shown to the user and reported through the false result.
				base.CALLAZA_p_SboApplication.MessageBox(e.Message,1,"","","");
			}

			return bCreated;
		}
		/// <summary>
		/// True when the language-specific EULA PDF exists in the templates directory.
		/// </summary>
		private bool CALLAZA_m_EnableLP()
		{
			bool bLP = false;

			string sFile = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath + this.callaza_i_sFileLP;
			bLP = File.Exists(sFile); 

			return bLP;
		}
		/// <summary>
		/// When the order text template exists, its full path is stored under "File" for the order
		/// form and the method returns true.
		/// </summary>
		private bool CALLAZA_m_EnableOBJ()
		{
			bool bOBJ = false;

			string s = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath + this.callaza_i_sFileOBJ;
			if (File.Exists(s))
			{
				this.callaza_i_htParamsForFDLICPX["File"] = s;
				bOBJ = true;
			}

			return bOBJ;
		}
		/// <summary>
		/// Does nothing when the file is missing; the path is quoted so that spaces stay part of
		/// one argument, and a failed start is shown as a message.
		/// </summary>
		private void CALLAZA_m_ShowPDF(string callaza_a_sFilePath)
		{
			if (System.IO.File.Exists(callaza_a_sFilePath))
			{
				try
				{
					Process.Start("AcroRd32.exe","\"" + callaza_a_sFilePath + "\"");
				}
				catch (Exception e)
				{
					base.CALLAZA_p_SboApplication.MessageBox(e.Message,1,"","","");
				}
			}
		}
		/// <summary>
		/// Mode "normal" sets the listed items to -1 and "error" to the error colour value; any
		/// other mode leaves -9, the sentinel that skips colouring; an empty list does nothing.
		/// </summary>
		private void CALLAZA_m_HighlightItems(ref System.Collections.ArrayList callaza_a_alItems, string callaza_a_sMode)
		{
			if (callaza_a_alItems.Count > 0)
			{
				int iColour = -9;
				switch (callaza_a_sMode)
				{
					case "normal":
						iColour = -1;
						break;

					case "error":
						iColour = 8421631;
						break;
				}
				if (iColour > -9)
				{
					foreach (string itemUID in callaza_a_alItems)
					{
						base.CALLAZA_p_Items[itemUID].CALLAZA_p_SboItem.BackColor = iColour;
					}
				}
			}
		}
        /// <summary>
        /// Returns one summary hashtable per segment with TESTOK true (SegmentName, LStop,
        /// Licencia) and sets each segment's "LIC" and the overall "LicenciaG" flag.
        /// </summary>
        private ArrayList CALLAZA_m_GetSegmentsInfo()
		{
			ArrayList alSGWORK = new ArrayList();

			try
			{
				string sDate2 = "";
				string sLicencia = "";
				bool bLicencia = false;
				bool bLicenciaG = false;

                foreach(Hashtable htSGWORK in this.callaza_i_alWork)
				{
					if ((bool)htSGWORK["TESTOK"])
					{
                        this.callaza_i_clsSegment = (CALLAZA.Base.AddOn.CALLAZA_AddOn)htSGWORK["CLASS"];

						Hashtable htRow = new Hashtable();
						htRow.Add("SegmentName",htSGWORK["ANAM"].ToString());
						sDate2 = htSGWORK["DATE2"].ToString();
						// DATE2 must be at least 8 characters in yyyyMMdd order; the result is
						// dd.MM.yyyy, and a shorter value makes Substring throw.
						htRow.Add("LStop",sDate2.Substring(6,2) + "." + sDate2.Substring(4,2) + "." + sDate2.Substring(0,4));
						bLicencia = false;
						// With no rows the count stays "0", which marks the segment as Licencia
						// true.
						string sZero = "0";
						// The count query gets the segment's add-on code and NAS table name in
						// place of its placeholders.
						sLicencia = this.callaza_i_sSelectParamS.Replace("callaza_parameter(SGCODE)",this.callaza_i_clsSegment.CALLAZA_p_AddOnCode);
						sLicencia = sLicencia.Replace("callaza_parameter(NAS)",this.callaza_i_clsSegment.CALLAZA_p_TableNAS);
						DataTable dt = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sLicencia);
						if (dt.Rows.Count > 0)
						{
							sZero = dt.Rows[0]["LicCnt"].ToString();
						}
						// Licencia is true when the LicCnt column reads 0; a non-numeric value
						// makes int.Parse throw, and the catch rethrows it.
						bLicencia = (int.Parse(sZero) == 0);
						htRow.Add("Licencia",bLicencia);
						htSGWORK["LIC"] = bLicencia? "Y": "N";
						// LicenciaG is true if any segment has Licencia true.
						bLicenciaG = (bLicenciaG || bLicencia);
						alSGWORK.Add(htRow);
					}
				}
				this.callaza_i_htParamsForFDLICPX["LicenciaG"] = bLicenciaG;
			}
			catch (Exception e)
			{
				throw e;
			}

			return alSGWORK;
		}

		/// <summary>
		/// Starts the thread which sets the folder for the licence request file.
		/// </summary>
		private void CALLAZA_m_SetFolder()
		{
			// Runs the folder choice and the send on a new thread so the event handler can return
			// at once.
			try
			{
				Thread th = new Thread(new ThreadStart(this.CALLAZA_m_ThreadSetFolder));
				// The thread runs in a single-threaded apartment, which the folder dialog it opens
				// uses.
				th.SetApartmentState(ApartmentState.STA);
				th.Start();
			}
			catch (Exception e)
			{
				throw e;
			}
		}
		/// <summary>
		/// Sets the folder in which the licence request file will be saved and sends the request.
		/// </summary>
		private void CALLAZA_m_ThreadSetFolder()
		{
			try
			{
				// The flag stays true until the finally block below, so the close handler sees the
				// thread running even if an error occurs.
				this.callaza_i_bThread = true;
				this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode,this.callaza_i_sFormName,"CALLAZA_m_ThreadSetFolder_01");
				string sSelectedPath = base.CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_ValueConverted;
				// The dialog opens only when CALLAZA_EOD is empty; a folder saved earlier is
				// reused without asking.
				if (sSelectedPath == "")
				{
					sSelectedPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_m_FolderBrowserDialog(Environment.SpecialFolder.Desktop,this.callaza_i_sErrMsg);
				}
				// An empty result (no folder chosen) ends the thread without sending.
				if (sSelectedPath != "")
				{
					// A trailing backslash is added so the file name can be appended directly,
					// e.g. "Exports" becomes "Exports\".
					if (!sSelectedPath.EndsWith(@"\"))
					{
						sSelectedPath = sSelectedPath + @"\";
					}
					this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm,"CALLAZA_EOD",sSelectedPath);
					base.CALLAZA_m_ModeUpdate();
					this.CALLAZA_m_SendLicenceRequest(base.CALLAZA_p_SboForm);
				}
			}
			catch (Exception e)
			{
				base.CALLAZA_p_SboApplication.MessageBox(e.Message,1,"","","");
			}
			finally
			{
				callaza_i_bThread = false;
			}
		}
		/// <summary>
		/// For each segment with TESTOK true it computes a count: -1 when the add-on has no
		/// modules, 0 when the module table is missing or empty, otherwise a count depending on the
		/// mode; in "REQ" mode it returns a string, in other modes a list.
		/// </summary>
		public object CALLAZA_m_ModulCount(string callaza_a_sMode)
		{
			object objReturn = null;
			
			try
			{
				ArrayList alList = new ArrayList();
				DataTable dtModuls = null;
				string sControlParam = "";
				int iControl = 0;
				bool bControl = false;
				foreach (Hashtable htSegment in this.callaza_i_alWork)
				{
    				if ((bool)htSegment["TESTOK"])
					{
                        this.callaza_i_clsSegment = (CALLAZA.Base.AddOn.CALLAZA_AddOn)htSegment["CLASS"];
						if (this.callaza_i_clsSegment.CALLAZA_p_Moduls.Count > 0)
						{
							dtModuls = (DataTable)htSegment["MODULS"];
							if ((dtModuls != null) && (dtModuls.Rows.Count > 0))
							{
								switch (callaza_a_sMode)
								{
									case "REQ":
										// In "REQ" mode, a segment with no unregistered modules
										// (CALLAZA_REG = 'N') gets -1; otherwise it gets the
										// number of modules marked CALLAZA_REQ = 'Y'.
										iControl = dtModuls.Select("CALLAZA_REG='N'").Length;
										if (iControl > 0)
										{
											iControl = dtModuls.Select("CALLAZA_REQ='Y'").Length;
										}
										else
										{
											iControl = -1;
										}
									break;

									case "REQ_NOT_FREE":
										// "REQ_NOT_FREE" counts requested modules that are not
										// free.
										iControl = dtModuls.Select("CALLAZA_REQ='Y' AND CALLAZA_FREE='N'").Length;
									break;
								}
							}
							else
							{
								iControl = 0;
							}
						}
						else
						{
							iControl = -1;
						}
						// bControl is true if any segment's count is above zero.
						bControl = (bControl || (iControl > 0));
						// Entries read "name;count", e.g. "Segment;0"; the split below takes the
						// name and count back out of this form.
						alList.Add(this.callaza_i_clsSegment.CALLAZA_p_AddOnName + ";" + iControl.ToString());
					}
				}
				// "REQ" returns one line per segment with count 0, each starting with CRLF; an
				// empty string means none needs attention.
				if (callaza_a_sMode == "REQ")
				{
					foreach (string s in alList)
					{
						string[] arrControl = s.Split(';');
						if (arrControl[1] == "0")
						{
							sControlParam = sControlParam + "\r\n" + arrControl[0];
						}
					}
					objReturn = sControlParam;
				}
				else
				{
					// Other modes return the "name;count" strings followed by the bControl boolean
					// as the last element.
					alList.Add(bControl);
					objReturn = alList;
				}
			}
			catch (Exception e)
			{
				throw e;
			}

			return objReturn;
		}
		#endregion
	}
}
