/*
 * Runs a search dialog opened by a caller form, handled here for CALLAZA_FDFAKT, which passes in a
 * hashtable of parameters: the parent form, the key item to fill, the item to click, up to four
 * filter labels and a SELECT template. On load, one filter field is shown for each label supplied.
 * Pressing the search button puts the four filter values into the template and runs it. The first
 * search that returns rows builds the matrix columns from the result's columns before the rows are
 * filled. Double-clicking a row writes its first data column into the parent's key item and clicks
 * the parent's CLICK item, while closing the dialog resets the caller's search flags.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using SAPbobsCOM;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CrystalDecisions.CrystalReports.Engine;

namespace CALLAZA.BANKA {
	public class CALLAZA_FINDR : CALLAZA_Form {
		CALLAZA_AddOn callaza_i_clsAddOn;

		private string callaza_i_sFormName = "CALLAZA_FINDR";
		private string callaza_i_sErrMsg = String.Empty;

		private CALLAZA_Matrix callaza_i_clsMatrix;
		private SAPbouiCOM.Matrix callaza_i_sboMatrix;
		/// <summary>
		/// False until the first search that returns rows has added columns to the matrix; later
		/// searches reuse those columns and only refill the rows.
		/// </summary>
		private bool callaza_i_bMtxOK;

		/// <summary>
		/// Keys read from this table are FORM, KEY, CLICK, SELECT and F1L to F4L. It stays the
		/// empty table created here unless the caller is CALLAZA_FDFAKT.
		/// </summary>
		private System.Collections.Hashtable callaza_i_htParams = new System.Collections.Hashtable();

		/// <summary>
		/// The parent form, the UID of its item that receives the chosen value, and the UID of its
		/// item clicked afterwards, all taken from the parameters on load.
		/// </summary>
		private SAPbouiCOM.Form callaza_i_sboParentForm;
		private string callaza_i_sParentKey = "";
		private string callaza_i_sParentClick = "";

		private CALLAZA_FDFAKT callaza_i_clsFDFAKT;

		public CALLAZA_FINDR(CALLAZA_AddOn callaza_a_clsAddOn,
						 string callaza_a_sFormName,
						 object callaza_a_ParentObject):
						 base(callaza_a_clsAddOn,
						 	  callaza_a_sFormName,
						 	  callaza_a_ParentObject){
			callaza_i_clsAddOn = callaza_a_clsAddOn;

			// Only a CALLAZA_FDFAKT caller supplies parameters and is kept for later flag updates.
			// The Hashtable is a reference type, so this form shares the caller's own table.
			if(CALLAZA_p_CallerForm != null){
				switch (CALLAZA_p_CallerForm.CALLAZA_p_FormName) {
					case "CALLAZA_FDFAKT":
						callaza_i_clsFDFAKT = (CALLAZA_FDFAKT)CALLAZA_p_CallerForm;
						callaza_i_htParams = callaza_i_clsFDFAKT.CALLAZA_p_ParamsFINDR;
						break;
					default:
						break;
				}
			}
		}
		
		public CALLAZA_AddOn CALLAZA_p_AddOn {
			get { return callaza_i_clsAddOn; }
		}

		public CALLAZA_Bussiness CALLAZA_p_Bussiness {
			get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
		}


		/// <summary>
		/// Builds the dialog from the parameters before the base load handling runs.
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent() {
			CALLAZA_m_LoadForm();
			base.CALLAZA_m_FormLoadEvent();
		}
		

		protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal,out bool BubbleEvent) {
			string callaza_l_sItemUID;
			string callaza_l_sValue;

			callaza_l_sItemUID = pVal.ItemUID;
			
			switch (callaza_l_sItemUID) {
				case "CALLAZA_MFIND":
					// Row 0 is the title row, so only data rows are handled. GetLineData copies
					// the clicked row into the user data sources bound to the columns.
					if(pVal.Row > 0){
						callaza_i_sboMatrix.GetLineData(pVal.Row);
						
						// S_CALLAZA_0 is bound to the first data column of the query result, so
						// that column carries the value sent to the parent. It has nothing to read
						// until a search has built the columns.
						callaza_l_sValue = ((UserDataSource)((UserDataSources)((SAPbouiCOM.DataSource)CALLAZA_p_SboForm.DataSources).UserDataSources).Item("S_CALLAZA_0")).ValueEx;
						
						if(callaza_l_sValue != "" && CALLAZA_p_CallerForm != null){
							switch (CALLAZA_p_CallerForm.CALLAZA_p_FormName) {
								case "CALLAZA_FDFAKT":
									// The selected flag is set only while the caller marks the
									// search as activated. Activated is cleared at the same time,
									// so a second double-click leaves the flags unchanged.
									if(callaza_i_clsFDFAKT.CALLAZA_p_FINDRActivated){
										callaza_i_clsFDFAKT.CALLAZA_p_FINDRSelected = true;
										callaza_i_clsFDFAKT.CALLAZA_p_FINDRActivated = false;
									}
									break;
								default:
									break;
							}
							
							// The parent is brought forward and, unless it is already in find
							// mode, menu item 1281 is activated. The parent then receives the
							// value in its KEY item and a regular click on its CLICK item.
							callaza_i_sboParentForm.Select();
						    
						    if(callaza_i_sboParentForm.Mode != BoFormMode.fm_FIND_MODE){
						    	CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("1281");
						    }
						    
						    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_sboParentForm,callaza_i_sParentKey,callaza_l_sValue);
						    callaza_i_sboParentForm.Items.Item(callaza_i_sParentClick).Click(BoCellClickType.ct_Regular);
						    
						}
					}
					break;
				default:
					break;
			}

			// The base handler runs for every item, not only the matrix.
			base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal,out BubbleEvent);
		}

		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal,out bool BubbleEvent) {
			string callaza_l_sItemUID;
			// Records whether this handler froze the form, so the finally block unfreezes it only
			// in that case.
			bool callaza_l_bFrozen = false;

			string callaza_l_sCALLAZA_F1;
			string callaza_l_sCALLAZA_F2;
			string callaza_l_sCALLAZA_F3;
			string callaza_l_sCALLAZA_F4;

			string callaza_l_SQLText;
			System.Data.DataTable callaza_l_oTable;
			
			string callaza_l_sColumnName;
			string callaza_l_sColumnTitle = "";
			string callaza_l_sColumnDataName;
			int callaza_l_iColumn;
			SAPbouiCOM.BoDataType callaza_l_iDataType;
			int callaza_l_iColumnLength;
			bool callaza_l_bColumnRightJustified;

			string[] callaza_l_asColumnTitle = null;
			string[] callaza_l_asColumnType = null;
			
			CALLAZA_ColumnsMtx callaza_l_clsColumns;
			CALLAZA_ColumnMtx callaza_l_clsColumn;
			Columns callaza_l_sboColumns;
			SAPbouiCOM.Column callaza_l_sboColumn;
			UserDataSource callaza_l_sboUserDataSource;

			try{
				callaza_l_sItemUID = pVal.ItemUID;
				
				switch (callaza_l_sItemUID) {
					case "CALLAZA_BFIND":
						CALLAZA_p_SboForm.Freeze(true);
						callaza_l_bFrozen = true;
						
						// Rows are cleared before each search, so an empty result leaves the
						// matrix empty.
						callaza_i_clsMatrix.CALLAZA_m_Clear();
						
						callaza_l_sCALLAZA_F1 = ((UserDataSource)((UserDataSources)((SAPbouiCOM.DataSource)CALLAZA_p_SboForm.DataSources).UserDataSources).Item("S_CALLAZA_F1")).ValueEx;
						callaza_l_sCALLAZA_F2 = ((UserDataSource)((UserDataSources)((SAPbouiCOM.DataSource)CALLAZA_p_SboForm.DataSources).UserDataSources).Item("S_CALLAZA_F2")).ValueEx;
						callaza_l_sCALLAZA_F3 = ((UserDataSource)((UserDataSources)((SAPbouiCOM.DataSource)CALLAZA_p_SboForm.DataSources).UserDataSources).Item("S_CALLAZA_F3")).ValueEx;
						callaza_l_sCALLAZA_F4 = ((UserDataSource)((UserDataSources)((SAPbouiCOM.DataSource)CALLAZA_p_SboForm.DataSources).UserDataSources).Item("S_CALLAZA_F4")).ValueEx;
						
						// The filters affect the query only through the placeholders
						// callaza_parameter1 to callaza_parameter4 inside the SELECT text.
						callaza_l_SQLText = callaza_i_htParams["SELECT"].ToString();
						
						// A leading * becomes the SQL wildcard %: "*" gives "%" and "*ab" gives
						// "%ab". Any other text, including a trailing *, is kept as typed.
						if(callaza_l_sCALLAZA_F1.StartsWith("*")) {
							if(callaza_l_sCALLAZA_F1.Length == 1){
								callaza_l_sCALLAZA_F1 = "%";
							}
							else {
								callaza_l_sCALLAZA_F1 = "%" + callaza_l_sCALLAZA_F1.Substring(1);
							}
						}
						if(callaza_l_sCALLAZA_F2.StartsWith("*")) {
							if(callaza_l_sCALLAZA_F2.Length == 1){
								callaza_l_sCALLAZA_F2 = "%";
							}
							else {
								callaza_l_sCALLAZA_F2 = "%" + callaza_l_sCALLAZA_F2.Substring(1);
							}
						}
						if(callaza_l_sCALLAZA_F3.StartsWith("*")) {
							if(callaza_l_sCALLAZA_F3.Length == 1){
								callaza_l_sCALLAZA_F3 = "%";
							}
							else {
								callaza_l_sCALLAZA_F3 = "%" + callaza_l_sCALLAZA_F3.Substring(1);
							}
						}
						if(callaza_l_sCALLAZA_F4.StartsWith("*")) {
							if(callaza_l_sCALLAZA_F4.Length == 1){
								callaza_l_sCALLAZA_F4 = "%";
							}
							else {
								callaza_l_sCALLAZA_F4 = "%" + callaza_l_sCALLAZA_F4.Substring(1);
							}
						}
						
						// Single quotes are doubled before substitution, so a'b enters the
						// template as a''b. Each placeholder is replaced wherever it occurs in the
						// text.
						callaza_l_SQLText = callaza_l_SQLText.Replace("callaza_parameter1",callaza_l_sCALLAZA_F1.Replace("'","''"));
						callaza_l_SQLText = callaza_l_SQLText.Replace("callaza_parameter2",callaza_l_sCALLAZA_F2.Replace("'","''"));
						callaza_l_SQLText = callaza_l_SQLText.Replace("callaza_parameter3",callaza_l_sCALLAZA_F3.Replace("'","''"));
						callaza_l_SQLText = callaza_l_SQLText.Replace("callaza_parameter4",callaza_l_sCALLAZA_F4.Replace("'","''"));
						
						callaza_l_oTable = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_SQLText);
						
						if(callaza_l_oTable != null && callaza_l_oTable.Rows.Count > 0) {
							// Columns are built from the first result only; the title and type
							// lists are read from row 0 of that result.
							if(!callaza_i_bMtxOK) {
								callaza_l_sColumnTitle = "";
								callaza_l_iColumn = -1;
								callaza_l_bColumnRightJustified = false;
								
								callaza_l_clsColumns = callaza_i_clsMatrix.CALLAZA_p_ColumnsMtx;
								callaza_l_sboColumns = callaza_i_sboMatrix.Columns;
								
								foreach(System.Data.DataColumn callaza_l_oColumn in callaza_l_oTable.Columns) {
									callaza_l_sColumnName = callaza_l_oColumn.ColumnName;
									
									// A column named ColumnTitle plus the add-on's message
									// language suffix holds one ';'-separated title list, and
									// ColumnType holds the type list the same way. Neither becomes
									// a matrix column.
									if(callaza_l_sColumnName.StartsWith("ColumnTitle")){
										if(callaza_l_sColumnName.EndsWith(CALLAZA_p_AddOn.CALLAZA_p_MessagesLng)){
											callaza_l_asColumnTitle = callaza_l_oTable.Rows[0][callaza_l_oColumn].ToString().Split(new char[1]{';'});
										}
									}
									else if(callaza_l_sColumnName == "ColumnType"){
										callaza_l_asColumnType = callaza_l_oTable.Rows[0][callaza_l_oColumn].ToString().Split(new char[1]{';'});
									}
									else {
										// Data columns are numbered from 0 in result order, which
										// gives data sources S_CALLAZA_0, S_CALLAZA_1 and so on.
										callaza_l_iColumn = callaza_l_iColumn + 1;
										
										callaza_l_sColumnDataName = "S_CALLAZA_" + callaza_l_iColumn.ToString();
										
										// The type list is matched by data column index and is
										// used only if the ColumnType column comes before the data
										// columns in the result. Example: dt_DATE;dt_SUM makes
										// column 0 a date of length 20 and column 1 a
										// right-justified sum of length 10.
										if(callaza_l_asColumnType != null && callaza_l_asColumnType.Length >= callaza_l_iColumn + 1){
											switch(callaza_l_asColumnType[callaza_l_iColumn].Trim()){
												case "dt_DATE":
													callaza_l_iDataType = SAPbouiCOM.BoDataType.dt_DATE;
													callaza_l_iColumnLength = 20;
													callaza_l_bColumnRightJustified = false;
													break;
												case "dt_PRICE":
													callaza_l_iDataType = SAPbouiCOM.BoDataType.dt_PRICE;
													callaza_l_iColumnLength = 10;
													callaza_l_bColumnRightJustified = true;
													break;
												case "dt_QUANTITY":
													callaza_l_iDataType = SAPbouiCOM.BoDataType.dt_QUANTITY;
													callaza_l_iColumnLength = 10;
													callaza_l_bColumnRightJustified = true;
													break;
												case "dt_SUM":
													callaza_l_iDataType = SAPbouiCOM.BoDataType.dt_SUM;
													callaza_l_iColumnLength = 10;
													callaza_l_bColumnRightJustified = true;
													break;
												case "dt_MEASURE":
													callaza_l_iDataType = SAPbouiCOM.BoDataType.dt_MEASURE;
													callaza_l_iColumnLength = 10;
													callaza_l_bColumnRightJustified = true;
													break;
												case "dt_PERCENT":
													callaza_l_iDataType = SAPbouiCOM.BoDataType.dt_PERCENT;
													callaza_l_iColumnLength = 10;
													callaza_l_bColumnRightJustified = true;
													break;
												case "dt_RATE":
													callaza_l_iDataType = SAPbouiCOM.BoDataType.dt_RATE;
													callaza_l_iColumnLength = 10;
													callaza_l_bColumnRightJustified = true;
													break;
												case "dt_SHORT_NUMBER":
													callaza_l_iDataType = SAPbouiCOM.BoDataType.dt_SHORT_NUMBER;
													callaza_l_iColumnLength = 6;
													callaza_l_bColumnRightJustified = false;
													break;
												case "dt_LONG_NUMBER":
													callaza_l_iDataType = SAPbouiCOM.BoDataType.dt_LONG_NUMBER;
													callaza_l_iColumnLength = 100;
													callaza_l_bColumnRightJustified = false;
													break;
												case "dt_LONG_TEXT":
													callaza_l_iDataType = SAPbouiCOM.BoDataType.dt_LONG_TEXT;
													callaza_l_iColumnLength = 254;
													callaza_l_bColumnRightJustified = false;
													break;
												// Unknown type names fall back to short text of
												// length 100, as do columns beyond the end of the
												// list.
												default:
													callaza_l_iDataType = SAPbouiCOM.BoDataType.dt_SHORT_TEXT;
													callaza_l_iColumnLength = 100;
													callaza_l_bColumnRightJustified = false;
													break;
											}
										}
										else {
											callaza_l_iDataType = SAPbouiCOM.BoDataType.dt_SHORT_TEXT;
											callaza_l_iColumnLength = 100;
											callaza_l_bColumnRightJustified = false;
										}
																		
										// A blank title entry falls back to the column name. With
										// titles Code;;Name and columns A, B, C, the captions are
										// Code, B, Name.
										if(callaza_l_asColumnTitle != null && callaza_l_asColumnTitle.Length >= callaza_l_iColumn + 1){
											if(callaza_l_asColumnTitle[callaza_l_iColumn].Trim() != ""){
												callaza_l_sColumnTitle = callaza_l_asColumnTitle[callaza_l_iColumn].Trim();
											}
											else {
												callaza_l_sColumnTitle = callaza_l_sColumnName;
											}
										}
										
										// Each data column gets a user data source of the chosen
										// type and length, and an edit column named after the
										// result column and bound to that source. It also gets a
										// wrapper registered in the matrix's column list.
										callaza_l_sboUserDataSource = ((UserDataSources)((SAPbouiCOM.DataSource)CALLAZA_p_SboForm.DataSources).UserDataSources).Add(callaza_l_sColumnDataName,callaza_l_iDataType,callaza_l_iColumnLength);
										callaza_l_sboColumns.Add(callaza_l_sColumnName,BoFormItemTypes.it_EDIT);
										callaza_l_sboColumn = callaza_l_sboColumns.Item(callaza_l_sColumnName);
										callaza_l_sboColumn.DataBind.SetBound(true,"",callaza_l_sColumnDataName);
										callaza_l_sboColumn.TitleObject.Caption = callaza_l_sColumnTitle;
										callaza_l_sboColumn.RightJustified = callaza_l_bColumnRightJustified;
										
										callaza_l_clsColumn = new CALLAZA_ColumnMtx(callaza_l_sColumnName,callaza_l_clsColumns);
										callaza_l_clsColumn.CALLAZA_p_SboColumn = callaza_l_sboColumns.Item(callaza_l_sColumnName);
										callaza_l_clsColumn.CALLAZA_p_SboUserDataSource = callaza_l_sboUserDataSource;
										callaza_l_clsColumns.CALLAZA_m_Add(callaza_l_clsColumn);
									}
								}
								
								// Marked as built, so later searches assume the same column
								// layout.
								callaza_i_bMtxOK = true;
								
								// Title and type columns with the SK, CZ and EN suffixes are
								// removed before the table fills the matrix.
								if(callaza_l_oTable.Columns.Contains("ColumnTitleSK")){
									callaza_l_oTable.Columns.Remove("ColumnTitleSK");
								}
								if(callaza_l_oTable.Columns.Contains("ColumnTitleCZ")){
									callaza_l_oTable.Columns.Remove("ColumnTitleCZ");
								}
								if(callaza_l_oTable.Columns.Contains("ColumnTitleEN")){
									callaza_l_oTable.Columns.Remove("ColumnTitleEN");
								}
								if(callaza_l_oTable.Columns.Contains("ColumnTypeSK")){
									callaza_l_oTable.Columns.Remove("ColumnTypeSK");
								}
								if(callaza_l_oTable.Columns.Contains("ColumnTypeCZ")){
									callaza_l_oTable.Columns.Remove("ColumnTypeCZ");
								}
								if(callaza_l_oTable.Columns.Contains("ColumnTypeEN")){
									callaza_l_oTable.Columns.Remove("ColumnTypeEN");
								}
							}
							
							callaza_i_clsMatrix.CALLAZA_m_SetMatrixFromDataTable(callaza_l_oTable,true);
							
							callaza_i_sboMatrix.AutoResizeColumns();
						}
						else {
							// When there is no table or no rows, a status bar message is shown,
							// taken from the language texts, with %par1% replaced by the parent
							// form's title.
							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
							callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%",callaza_i_sboParentForm.Title);
							CALLAZA_p_SboApplication.SetStatusBarMessage(callaza_i_sErrMsg,BoMessageTime.bmt_Short,true);
						}
						break;
					default:
						break;
				}
			}
			catch (System.Exception e){
				// Any failure is shown in a message box; the finally block still unfreezes the
				// form and the base handler still runs.
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message,1,"","","");
			}
			finally{
				if(callaza_l_bFrozen){
					CALLAZA_p_SboForm.Freeze(false);
				}
			}
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal,out BubbleEvent);
		}

		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal,out bool BubbleEvent) {
			if(CALLAZA_p_CallerForm != null){
				switch (CALLAZA_p_CallerForm.CALLAZA_p_FormName) {
					case "CALLAZA_FDFAKT":
						// Closing counts as a cancel: the caller's init and activated flags are
						// cleared, its stored form UID is emptied and the link to the caller is
						// dropped.
						callaza_i_clsFDFAKT.CALLAZA_p_FINDRInit = false;
						callaza_i_clsFDFAKT.CALLAZA_p_FINDRCanceled = true;
						callaza_i_clsFDFAKT.CALLAZA_p_FINDRActivated = false;
						callaza_i_clsFDFAKT.CALLAZA_p_FINDRFormUID = "";
						CALLAZA_p_CallerForm = null;
						break;
					default:
						break;
				}
			}

			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal,out BubbleEvent);
		}

		
		#region F_FORMA 

		private void CALLAZA_m_LoadForm() {


			try {
				// All six toolbar switches are turned off for this dialog.
				CALLAZA_m_SwitchToolBarIcons(false,false,false,false,false,false);

				// FORM, KEY and CLICK are read without checks. The parent's title is appended to
				// this form's title.
				callaza_i_sboParentForm = (SAPbouiCOM.Form)callaza_i_htParams["FORM"];
				callaza_i_sParentKey = callaza_i_htParams["KEY"].ToString();
				callaza_i_sParentClick = callaza_i_htParams["CLICK"].ToString();


				CALLAZA_p_SboForm.Title = CALLAZA_p_SboForm.Title + " " + callaza_i_sboParentForm.Title;

				if(callaza_i_clsFDFAKT != null){
					// The caller stores this dialog's unique ID, which is cleared again on close.
					callaza_i_clsFDFAKT.CALLAZA_p_FINDRFormUID = CALLAZA_p_SboForm.UniqueID;
				}
			
				// Each label and edit pair is shown only when its F1L to F4L parameter is given;
				// the label takes that text and the edit is emptied.
				if(callaza_i_htParams.ContainsKey("F1L")){
					((SAPbouiCOM.StaticText)CALLAZA_p_Items["CALLAZA_LF1"].CALLAZA_p_SboStaticText).Caption = callaza_i_htParams["F1L"].ToString();
					CALLAZA_p_Items["CALLAZA_LF1"].CALLAZA_p_SboItem.Visible = true;
					CALLAZA_p_Items["CALLAZA_EF1"].CALLAZA_p_SboItem.Visible = true;
					CALLAZA_p_Items["CALLAZA_EF1"].CALLAZA_p_ValueConverted = "";
				}
			
				if(callaza_i_htParams.ContainsKey("F2L")){
					((SAPbouiCOM.StaticText)CALLAZA_p_Items["CALLAZA_LF2"].CALLAZA_p_SboStaticText).Caption = callaza_i_htParams["F2L"].ToString();
					CALLAZA_p_Items["CALLAZA_LF2"].CALLAZA_p_SboItem.Visible = true;
					CALLAZA_p_Items["CALLAZA_EF2"].CALLAZA_p_SboItem.Visible = true;
					CALLAZA_p_Items["CALLAZA_EF2"].CALLAZA_p_ValueConverted = "";
				}
			
				if(callaza_i_htParams.ContainsKey("F3L")){
					((SAPbouiCOM.StaticText)CALLAZA_p_Items["CALLAZA_LF3"].CALLAZA_p_SboStaticText).Caption = callaza_i_htParams["F3L"].ToString();
					CALLAZA_p_Items["CALLAZA_LF3"].CALLAZA_p_SboItem.Visible = true;
					CALLAZA_p_Items["CALLAZA_EF3"].CALLAZA_p_SboItem.Visible = true;
					CALLAZA_p_Items["CALLAZA_EF3"].CALLAZA_p_ValueConverted = "";
				}
			
				if(callaza_i_htParams.ContainsKey("F4L")){
					((SAPbouiCOM.StaticText)CALLAZA_p_Items["CALLAZA_LF4"].CALLAZA_p_SboStaticText).Caption = callaza_i_htParams["F4L"].ToString();
					CALLAZA_p_Items["CALLAZA_LF4"].CALLAZA_p_SboItem.Visible = true;
					CALLAZA_p_Items["CALLAZA_EF4"].CALLAZA_p_SboItem.Visible = true;
					CALLAZA_p_Items["CALLAZA_EF4"].CALLAZA_p_ValueConverted = "";
				}

			
				// The form's first matrix holds the results, and its columns are marked as not yet
				// built.
				callaza_i_clsMatrix = CALLAZA_p_Matrixes[0];
				callaza_i_sboMatrix = callaza_i_clsMatrix.CALLAZA_p_SboMatrix;
				callaza_i_bMtxOK = false;
			
				// Focus goes to the first filter field, but only when that field is shown.
				if(callaza_i_htParams.ContainsKey("F1L")){
					CALLAZA_p_Items["CALLAZA_EF1"].CALLAZA_p_SboItem.Click(BoCellClickType.ct_Regular);
				}
			}
			catch(System.Exception e){
				throw e;
			}
		}
		#endregion

		
	}
}
