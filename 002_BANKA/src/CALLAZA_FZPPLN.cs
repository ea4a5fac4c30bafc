/*
 * Shows payment batches from a database query in a matrix, filtered by values taken from a parent
 * CALLAZA_FVPPLN form. From the selected batch the user can open a detail form, print one of
 * several reports, or reverse the batch in one company transaction. The constructor loads seven
 * SQL templates from the form's XML source, and each is used by filling in its textual
 * placeholders. A single click on the first column stores the batch ID and row in fields. The
 * print and reverse buttons read those fields, and a successful reverse clears them and reloads
 * the matrix. Reports run on a separate STA thread that reads the report name, location and
 * parameters from fields set just before it starts.
 */
using System;
using System.Collections;
using SAPbobsCOM;
using SAPbouiCOM;
using CALLAZA;
using System.Threading;

namespace CALLAZA.BANKA
{
	/// <summary>
	/// Form class for the batch list. The add-on passes the creating form as parent, and the filter
	/// values used in CALLAZA_m_FillMatrix are read from that parent.
	/// </summary>
	public class CALLAZA_FZPPLN : CALLAZA.Base.Form.CALLAZA_Form
	{

	#region [INPUT PARAMETRS]

		/// <summary>
		/// Typed copy of the add-on passed to the constructor; CALLAZA_p_AddOn and
		/// CALLAZA_p_Bussiness reach the add-on through it.
		/// </summary>
		private CALLAZA_AddOn callaza_i_clsAddOn;
		/// <summary>
		/// Set only when the parent is a CALLAZA_FVPPLN. CALLAZA_m_FillMatrix reads its
		/// CALLAZA_p_FormParams without a null check, so the form needs that parent before loading.
		/// </summary>
		private CALLAZA_FVPPLN callaza_i_clsFVPPLN;
		private string callaza_i_sFormName = "CALLAZA_FZPPLN";
		/// <summary>
		/// Shared buffer for message texts; CALLAZA_m_StornoDavky also writes its failure text here
		/// through its out parameter.
		/// </summary>
		private string callaza_i_sErrMsg = string.Empty;
		/// <summary>
		/// Batch value from Col3 of the double-clicked row, set just before the detail form is
		/// created with this form as parent and exposed through CALLAZA_p_Ser.
		/// </summary>
		private string callaza_i_sSer = "";
		/// <summary>
		/// Batch ID from Col3 of the row last clicked in Col0. An empty string means nothing is
		/// selected, and every button checks for that before acting.
		/// </summary>
		private string callaza_i_sID = "";
		/// <summary>
		/// Matrix row that goes with callaza_i_sID; -1 means no selection. The CALLAZA_BTA button
		/// reads Col9 of this row.
		/// </summary>
		private int callaza_i_iRow = -1; 
		/// <summary>
		/// Report name, location and parameter table for the print thread. They are fields because
		/// a ThreadStart delegate takes no arguments, so each button sets them just before starting
		/// the thread.
		/// </summary>
		private string callaza_i_sRptName = "";
		private string callaza_i_sRptLocation = "";

		System.Collections.Hashtable callaza_i_htRptParams = new System.Collections.Hashtable();

		/// <summary>
		/// SQL templates with textual placeholders, loaded by index 1 to 7 in the constructor. The
		/// matrix query is index 1; the other six are update statements run by
		/// CALLAZA_m_StornoDavky.
		/// </summary>
		private string callaza_i_sSelectMatrix = "";
		private string callaza_i_sSelectUpdateDoc = "";
		private string callaza_i_sSelectUpdateBABO1 = "";
		private string callaza_i_sSelectUpdateJDT1 = "";
		private string callaza_i_sSelectUpdatePayment = "";
		private string callaza_i_sSelectUpdateDoc6 = "";
		private string callaza_i_sSelectUpdatePPL = "";
		
	#endregion [INPUT PARAMETRS]

	#region [CONSTRUCTOR DESTRUCTOR PROPERTY]

		/// <summary>
		/// Takes the add-on, the form name and the creating object. Only a parent whose full type
		/// name matches CALLAZA_FVPPLN is kept; any other parent leaves callaza_i_clsFVPPLN null.
		/// </summary>
		public CALLAZA_FZPPLN(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
			: base((CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			callaza_i_clsAddOn = callaza_a_clsAddOn;

			if (((object)callaza_a_ParentObject) != null)
			{
				switch (base.CALLAZA_p_ParentObject.GetType().FullName)
				{
					case "CALLAZA.BANKA.CALLAZA_FVPPLN":
						callaza_i_clsFVPPLN = (CALLAZA_FVPPLN)base.CALLAZA_p_ParentObject;
						break;
				}
			}

			// Index order matters: each number picks a fixed statement from the SQL source file,
			// and the fields below are named after the role each statement plays later.
			callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 1);
			callaza_i_sSelectUpdateDoc = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 2);
			callaza_i_sSelectUpdateBABO1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 3);
			callaza_i_sSelectUpdateJDT1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 4);
			callaza_i_sSelectUpdatePayment = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 5);
			callaza_i_sSelectUpdateDoc6 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 6);
			callaza_i_sSelectUpdatePPL = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 7);
		}

		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get
			{
				return callaza_i_clsAddOn;
			}
		}

		/// <summary>
		/// Business helper taken from the add-on on each read; it runs SQL, fills matrices and
		/// loads SQL templates.
		/// </summary>
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get
			{
				return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
			}
		}

		public string CALLAZA_p_Ser
		{
			get
			{
				return callaza_i_sSer;
			}
		}
		#endregion [CONSTRUCTOR DESTRUCTOR PROPERTY]

		#region [EVENTS USER FORM]

		/// <summary>
		/// Builds the matrix before the base load handler runs.
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent() //NAČTENÍ FORMULÁŘE
		{
			CALLAZA_m_LoadForm();
			base.CALLAZA_m_FormLoadEvent();
		}

	#region [ClIck]

		/// <summary>
		/// Records a selection only for data rows (Row &gt; 0) of CALLAZA_MPLN and only when Col0
		/// is clicked; clicks on other columns leave the earlier selection as it was. Exceptions
		/// are ignored so the base handler always runs and sets BubbleEvent.
		/// </summary>
		protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{

			try
			{
				if (pVal.Row > 0)
				{
					switch (pVal.ItemUID)
					{
						case "CALLAZA_MPLN":
							if (pVal.ColUID == "Col0")
							{
								callaza_i_sID = base.CALLAZA_p_Matrixes["CALLAZA_MPLN"].CALLAZA_m_GetCellValue("Col3", pVal.Row);
								callaza_i_iRow = pVal.Row;
							}
							break;
					}
				}
			}
			catch { }
			base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);

		}
	#endregion [ClIck]

	#region [DOUBLE click]

		/// <summary>
		/// A double-click on any data row of CALLAZA_MPLN opens the detail form for that row,
		/// whatever the Col0 selection is.
		/// </summary>
		protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				if (pVal.Row > 0)
				{
					switch (pVal.ItemUID)
					{
						case "CALLAZA_MPLN":
							CALLAZA_m_DetailDavky(ref pVal);
							break;
					}
				}
			}
			catch { }
			base.CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}
	#endregion [DOUBLE click]

	#region [ITEM PRESSED]
		/// <summary>
		/// Handles the three buttons after the press. CALLAZA_BT and CALLAZA_BTA start a report
		/// thread, and CALLAZA_BS reverses the batch. Each first requires a selection and otherwise
		/// shows message _02.
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				string callaza_l_sCurrType = "";
				Thread PrintThread;
				switch (pVal.ItemUID)
				{
					case "CALLAZA_BT":
						if (callaza_i_sID != "")
						{
							try
							{
								// The currency type decides the report. An empty result shows
								// message _05 and prints nothing.
								callaza_l_sCurrType = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrType(callaza_i_sID);
								if (callaza_l_sCurrType != "")
								{
									try
									{
										callaza_i_sRptName = "";
										callaza_i_sRptLocation = "";
										// A new table is made on each press so parameters from an
										// earlier report are not carried over; the report location
										// stays empty.
										callaza_i_htRptParams = new Hashtable();
										callaza_i_htRptParams.Add("Series", callaza_i_sID);
										callaza_i_htRptParams.Add("Lng", CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);
										// Example: a batch with currency type "G" prints PrikazZ,
										// and any value other than "Z" or "G" prints PrikazT.
										switch (callaza_l_sCurrType)
										{
											case "Z":
											case "G":
												callaza_i_sRptName = "PrikazZ";
												break;
											default:
												callaza_i_sRptName = "PrikazT";
												break;
										}
										PrintThread = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));
										PrintThread.SetApartmentState(ApartmentState.STA); //aby spravne pracoval s  dialogem filebrowser 
										PrintThread.Start();

									}
									catch (System.Exception ex)
									{
										base.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + ex.Message);
									}
								}
								else
								{
									callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_05");
									CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
								}
							}
							catch { }
						}
						else
						{
							callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_02");
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
						}
						break;
					case "CALLAZA_BTA":
						if (callaza_i_sID != "")
						{
							try
							{
								// PlatAvizo prints only when Col9 of the selected row is "Y"; any
								// other value shows message _04.
								if (base.CALLAZA_p_Matrixes["CALLAZA_MPLN"].CALLAZA_m_GetCellValue("Col9", callaza_i_iRow) == "Y")
								{
									callaza_i_sRptName = "PlatAvizo";
									callaza_i_sRptLocation = "";
									callaza_i_htRptParams = new Hashtable();
									callaza_i_htRptParams.Add("Series", callaza_i_sID);
									callaza_i_htRptParams.Add("Lng", CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);
									PrintThread = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));
									PrintThread.SetApartmentState(ApartmentState.STA); //aby spravne pracoval s  dialogem filebrowser 
									PrintThread.Start();
								}
								else
								{
									callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_04");
									CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
								}
							}
							catch (System.Exception ex)
							{
								base.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + ex.Message);
							}
						}
						else
						{
							callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_02");
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
						}
						break;

					case "CALLAZA_BS":
						if (callaza_i_sID != "")
						{
							callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
							// Two-button confirmation; a result of 1 means the first button, the
							// Yes text, was chosen.
							int callaza_l_iResult = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo,"");
							if(callaza_l_iResult==1)
							{
								// On success the out message is replaced by the success text _03;
								// on failure it holds the exception text. Either one is then
								// shown.
								if(CALLAZA_m_StornoDavky(callaza_i_sID,out callaza_i_sErrMsg))
								{
									callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_03");
								}
								CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
							}
						}
						else
						{
							callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_02");
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
						}
						break;


					
				}

			}
			catch { }
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

	#endregion [ITEM PRESSED]

	#endregion [EVENTS USER FORM]

	#region [ METHODS AND FUNCTIONS ]

	#region [LOAD FORM]

		/// <summary>
		/// Turns off all six toolbar icons and fills the matrix without freezing the form.
		/// </summary>
		private void CALLAZA_m_LoadForm()
		{
			try
			{
				base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
				CALLAZA_m_FillMatrix(false);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
	#endregion [LOAD FORM]

		/// <summary>
		/// Builds the matrix query from the parent form's filters and loads it, and enables or
		/// disables the reverse and advice buttons. The bFreeze argument wraps the reload in
		/// Freeze/Update when the form is already shown, as after a reverse.
		/// </summary>
		private void CALLAZA_m_FillMatrix(bool callaza_a_bFreeze)
		{
			try
			{
				string callaza_l_sSqlQuery = callaza_i_sSelectMatrix;
				// An empty filter puts this always-true condition in place of its placeholder, so
				// that filter drops out of the WHERE clause.
				string callaza_l_sParameterAll = "1=1";
				string callaza_l_sValue = "";

				callaza_l_sValue = callaza_i_clsFVPPLN.CALLAZA_p_FormParams["CALLAZA_EOUTF"].ToString();
				if (callaza_l_sValue == "")
				{
					callaza_l_sSqlQuery = callaza_l_sSqlQuery.Replace("callaza_parameter(CALLAZA_OUTF)", callaza_l_sParameterAll);
				}
				else
				{
					// Single quotes are doubled before the value goes into a Unicode literal; for
					// example O'Neil becomes "U_WELRILIO_OutFile"=N'O''Neil'.
					callaza_l_sSqlQuery = callaza_l_sSqlQuery.Replace("callaza_parameter(CALLAZA_OUTF)", "\"U_WELRILIO_OutFile\"=N'" + callaza_l_sValue.Replace("'", "''") + "'");
				}

				callaza_l_sValue = callaza_i_clsFVPPLN.CALLAZA_p_FormParams["CALLAZA_ESER"].ToString();
				if (callaza_l_sValue == "")
				{
					callaza_l_sSqlQuery = callaza_l_sSqlQuery.Replace("callaza_parameter(CALLAZA_SER)", callaza_l_sParameterAll);
				}
				else
				{
					// The series must be an integer. A non-numeric value throws here, and the
					// exception passes out of this method; a valid one is written back in
					// invariant form, e.g. "00125" becomes 125.
					long callaza_l_lSeries = long.Parse(callaza_l_sValue, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
					callaza_l_sSqlQuery = callaza_l_sSqlQuery.Replace("callaza_parameter(CALLAZA_SER)", "\"U_WELRILIO_Series\"=" + callaza_l_lSeries.ToString(System.Globalization.CultureInfo.InvariantCulture));
				}

				callaza_l_sValue = callaza_i_clsFVPPLN.CALLAZA_p_FormParams["CALLAZA_EDAT"].ToString();
				if (callaza_l_sValue == "")
				{
					callaza_l_sSqlQuery = callaza_l_sSqlQuery.Replace("callaza_parameter(CALLAZA_DAT)", callaza_l_sParameterAll);
				}
				else
				{
					// The date text is inserted exactly as the parent form holds it, with quotes
					// doubled and no N prefix.
					callaza_l_sSqlQuery = callaza_l_sSqlQuery.Replace("callaza_parameter(CALLAZA_DAT)", "\"U_WELRILIO_Date\"='" + callaza_l_sValue.Replace("'", "''") + "'");
				}


				callaza_l_sValue = callaza_i_clsFVPPLN.CALLAZA_p_FormParams["CALLAZA_CMET"].ToString();
				if (callaza_l_sValue == "")
				{
					callaza_l_sSqlQuery = callaza_l_sSqlQuery.Replace("callaza_parameter(CALLAZA_MET)", callaza_l_sParameterAll);
				}
				else
				{
					callaza_l_sSqlQuery = callaza_l_sSqlQuery.Replace("callaza_parameter(CALLAZA_MET)", "\"U_WELRILIO_PayMethCod\"=N'" + callaza_l_sValue.Replace("'", "''") + "'");
				}

				// The two flags are read as checked only when their value is exactly "Y".
				bool callaza_l_bUZ = callaza_i_clsFVPPLN.CALLAZA_p_FormParams["CALLAZA_OS"].ToString() == "Y";
				bool callaza_l_bOP = callaza_i_clsFVPPLN.CALLAZA_p_FormParams["CALLAZA_OP"].ToString() == "Y";

				// CALLAZA_OS has priority: when both flags are "Y" the placeholder becomes 9. Only
				// OP gives 8, and neither gives 1.
				if (callaza_l_bUZ)
				{
					callaza_l_sSqlQuery = callaza_l_sSqlQuery.Replace("callaza_parameter(CALLAZA_S)", "9");
				}
				else
				{
					if (callaza_l_bOP)
					{
						callaza_l_sSqlQuery = callaza_l_sSqlQuery.Replace("callaza_parameter(CALLAZA_S)", "8");
					}
					else
					{
						callaza_l_sSqlQuery = callaza_l_sSqlQuery.Replace("callaza_parameter(CALLAZA_S)", "1");
					}
				}

				// Reverse and advice printing are enabled only when neither CALLAZA_OS nor
				// CALLAZA_OP is "Y", the same case in which the status placeholder becomes 1.
				if (callaza_l_bUZ)
				{
					base.CALLAZA_p_Items["CALLAZA_BS"].CALLAZA_p_SboItem.Enabled = false;
				}
				else
				{
					if (callaza_l_bOP)
					{
						base.CALLAZA_p_Items["CALLAZA_BS"].CALLAZA_p_SboItem.Enabled = false;
					}else
					{
						base.CALLAZA_p_Items["CALLAZA_BS"].CALLAZA_p_SboItem.Enabled = true;
					}
				}

				if (callaza_l_bUZ)
				{
					base.CALLAZA_p_Items["CALLAZA_BTA"].CALLAZA_p_SboItem.Enabled = false;
				}
				else
				{
					if (callaza_l_bOP)
					{
						base.CALLAZA_p_Items["CALLAZA_BTA"].CALLAZA_p_SboItem.Enabled = false;
					}
					else
					{
						base.CALLAZA_p_Items["CALLAZA_BTA"].CALLAZA_p_SboItem.Enabled = true;
					}
				}


				if (callaza_a_bFreeze)
				{
					base.CALLAZA_p_SboForm.Freeze(true);
				}

				// The matrix is cleared before being filled from the query, so rows from an
				// earlier load do not stay.
				base.CALLAZA_p_Matrixes["CALLAZA_MPLN"].CALLAZA_p_SboMatrix.Clear();
				CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(base.CALLAZA_p_SboForm, "CALLAZA_MPLN", callaza_l_sSqlQuery);

				base.CALLAZA_p_Matrixes["CALLAZA_MPLN"].CALLAZA_p_SboMatrix.AutoResizeColumns();

				if (callaza_a_bFreeze)
				{
					base.CALLAZA_p_SboForm.Freeze(false);
					base.CALLAZA_p_SboForm.Update();
				}
			}
			catch (System.Exception ex)
			{
				throw ex;
			}

		}

		/// <summary>
		/// The row's Col3 value goes into callaza_i_sSer before the detail form is created, so it
		/// is already set when that form is built with this form as its parent.
		/// </summary>
		private void CALLAZA_m_DetailDavky(ref SAPbouiCOM.ItemEvent pVal)
		{
			try
			{
				callaza_i_sSer = base.CALLAZA_p_Matrixes["CALLAZA_MPLN"].CALLAZA_m_GetCellValue("Col3", pVal.Row);
				
				CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPPLN",this);
			}
			catch (System.Exception ex)
			{
				throw ex;
			}


		}

		/// <summary>
		/// Reverses a batch: every update runs inside one company transaction, and it is committed
		/// only if all of them succeed. Returns true after commit; on any exception it rolls back
		/// and returns false with the exception text in callaza_a_sErrMsg.
		/// </summary>
		private bool CALLAZA_m_StornoDavky(string callaza_a_sSeries,out string callaza_a_sErrMsg)
		{
			bool callaza_l_bIsSetData = false;
			callaza_a_sErrMsg = "";
			try
			{

				base.CALLAZA_p_SboCompany.StartTransaction();
				// Each template is filled by text replacement: parameter0 is the header table,
				// parameter6 the matching line table (only in the Doc6 template), parameter1 the
				// batch series, parameter2 a code. Parameter3 and parameter4 are paired as "1"
				// with ">" or "-1" with "<".
				string callaza_l_sSQL = callaza_i_sSelectUpdateDoc6.Replace("callaza_parameter0","OPCH");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter6", "PCH6");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter1",callaza_a_sSeries);
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter2","FA");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter3","1");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter4",">");
				CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);
				
				
				callaza_l_sSQL = callaza_i_sSelectUpdateDoc.Replace("callaza_parameter0","ODPO");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter1",callaza_a_sSeries);
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter2","ZP");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter3","1");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter4",">");
				CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);
				
				callaza_l_sSQL = callaza_i_sSelectUpdateDoc.Replace("callaza_parameter0","ORPC");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter1",callaza_a_sSeries);
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter2","PC");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter3","-1");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter4","<");
				CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);
				
				
				callaza_l_sSQL = callaza_i_sSelectUpdateDoc6.Replace("callaza_parameter0","OCPI");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter6", "CPI6");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter1",callaza_a_sSeries);
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter2","CU");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter3","1");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter4",">");
				CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);
				
				callaza_l_sSQL = callaza_i_sSelectUpdateDoc6.Replace("callaza_parameter0","ODRF");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter6", "DRF6");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter1",callaza_a_sSeries);
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter2","PF");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter3","1");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter4",">");
				CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);

				// ODRF is updated twice, once through the Doc6 template with code PF and once
				// through the plain document template with code PZ.
				callaza_l_sSQL = callaza_i_sSelectUpdateDoc.Replace("callaza_parameter0","ODRF");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter1",callaza_a_sSeries);
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter2","PZ");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter3","1");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter4",">");
				CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);

				// The journal line template runs twice on JDT1, with codes JE and JX.
				callaza_l_sSQL = callaza_i_sSelectUpdateJDT1.Replace("callaza_parameter0","JDT1");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter1",callaza_a_sSeries);
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter2","JE");
				CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);

				callaza_l_sSQL = callaza_i_sSelectUpdateJDT1.Replace("callaza_parameter0","JDT1");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter1",callaza_a_sSeries);
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter2","JX");
				CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);

				callaza_l_sSQL = callaza_i_sSelectUpdateDoc.Replace("callaza_parameter0", "OINV");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter1",callaza_a_sSeries);
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter2","OF");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter3","-1");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter4","<");
				CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);

				callaza_l_sSQL = callaza_i_sSelectUpdateDoc.Replace("callaza_parameter0","OCSI");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter1",callaza_a_sSeries);
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter2","CS");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter3","-1");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter4","<");
				CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);


				callaza_l_sSQL = callaza_i_sSelectUpdateDoc.Replace("callaza_parameter0","ORIN");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter1",callaza_a_sSeries);
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter2","OD");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter3","1");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter4",">");
				CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);

				callaza_l_sSQL = callaza_i_sSelectUpdatePayment.Replace("callaza_parameter0", "ORCT");
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter1",callaza_a_sSeries);
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter2","DP");
				CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);

				// After the document and journal updates, the batch is updated by series, and then
				// the BABO1 template is run with the current user signature and date.
				callaza_l_sSQL = callaza_i_sSelectUpdatePPL.Replace("callaza_parameter1", callaza_a_sSeries);
				CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);

				callaza_l_sSQL = callaza_i_sSelectUpdateBABO1.Replace("callaza_parameter1", callaza_a_sSeries);
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter2", base.CALLAZA_p_SboCompany.UserSignature.ToString());
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter3", CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false));
				CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);
			
				// The success flag is set only after the commit, so a failure in any update before
				// it returns false.
				base.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_Commit);
				callaza_l_bIsSetData = true;



				// The selection is cleared before reloading, because the old row number may no
				// longer match after the refill.
				callaza_i_sID = "";
				callaza_i_iRow = -1;
				CALLAZA_m_FillMatrix(true);
			}
			catch (System.Exception ex)
			{
				callaza_a_sErrMsg = ex.Message;
				try
				{
					// Rollback is attempted only while a transaction is open, and any error from
					// the rollback itself is ignored so the original message is kept.
					if(base.CALLAZA_p_SboCompany.InTransaction)
					{
						base.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
					}
				}
				catch{}
			}
			return callaza_l_bIsSetData;
		}

		/// <summary>
		/// Runs on the STA thread started by the buttons. It shows the report named by the fields
		/// set before the start. Errors are shown in a message box, and a failure of that box is
		/// ignored so the thread ends quietly.
		/// </summary>
		private void CALLAZA_m_ThreadTlac()
		{
			try
			{
				CALLAZA_ReportView callaza_l_oView = new CALLAZA_ReportView(CALLAZA_p_AddOn);
				callaza_l_oView.CALLAZA_m_ShowReport(callaza_i_sRptName, callaza_i_sRptLocation, callaza_i_htRptParams);

			}
			catch (Exception ex)
			{
				try
				{
					base.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + ex.Message);
				}
				catch { }
			}
		}
		#endregion [ METHODS AND FUNCTIONS ]
	}
}
