/*
 * Implements cash-desk and document-date helpers for SAP Business One forms, plus an import that
 * fills a form's matrix from a CSV file. Every query is built from an instance template string by
 * replacing callaza_parameterN placeholders, and is then run through CALLAZA_p_Bussiness. The
 * import path runs from CALLAZA_m_CreateImportButton, which adds the button, to CALLAZA_m_GetFile,
 * which starts an STA thread running CALLAZA_m_ThreadGetFile; that method picks the file, checks
 * for earlier records with the same file name and then calls CALLAZA_m_ImportDavky on
 * callaza_i_sboFormIMPD. Most methods use the shared callaza_i_sErrMsg as a scratch buffer for
 * localized messages, so its content only holds until the next call.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Specialized;
using CALLAZA.Base;
using sbo = SAPbouiCOM;

namespace CALLAZA.BANKA {
	public partial class CALLAZA_SAPFORM : CALLAZA.Base.Form.CALLAZA_Form {

		/// <summary>
		/// Returns true when row 0 of the form's first DB data source has a non-empty DocEntry. If
		/// reading DocEntry throws, it tries TransId instead. A second exception, or an empty
		/// trimmed value, leaves false.
		/// </summary>
		private bool CALLAZA_m_IsValidPLPRForm(string callaza_a_sFormUID) {
			bool callaza_l_bResult = false;
			try {
				callaza_l_bResult = CALLAZA_p_SboApplication.Forms.Item(callaza_a_sFormUID).DataSources.DBDataSources.Item(0).GetValue("DocEntry",0).Trim() != "";
			} catch {
				try {
					callaza_l_bResult = CALLAZA_p_SboApplication.Forms.Item(callaza_a_sFormUID).DataSources.DBDataSources.Item(0).GetValue("TransId",0).Trim() != "";
				} catch {
				}
			}
			return callaza_l_bResult;
		}

		/// <summary>
		/// Shows one message box listing date, sum and type for each row that
		/// callaza_i_sSelectDatumPLPR returns for the record in the form. The first data source's
		/// table name chooses both the key field and the type code list. Any exception is shown as
		/// a message instead of propagating.
		/// </summary>
		private void CALLAZA_m_DisplayPLPRDate(ref SAPbouiCOM.Form callaza_a_sboForm, ref SAPbouiCOM.MenuEvent pVal) {
			try {
				string callaza_l_sTransType = callaza_a_sboForm.DataSources.DBDataSources.Item(0).TableName;
				string callaza_l_sKey = "";
				string callaza_l_sKeyP = "";
				// OJDT records are keyed by TransId; every other table is keyed by DocEntry.
				if (callaza_l_sTransType == "OJDT") {
					callaza_l_sKey = callaza_a_sboForm.DataSources.DBDataSources.Item(0).GetValue("TransId",0).Trim();
				} else {
					callaza_l_sKey = callaza_a_sboForm.DataSources.DBDataSources.Item(0).GetValue("DocEntry",0).Trim();
				}
				int iPLPRojdtRow = -1;
				string callaza_l_sTrans1 = "";
				// For OPCH, a draftKey of "-1" gives "PF" and anything else gives "FA". For ODPO,
				// a draftKey other than "-1" gives "ZP" and "-1" gives "PZ". Only OJDT changes
				// iPLPRojdtRow, setting it to _iPLPRojdtRow minus one. All other types still pass
				// -1 into callaza_parameter6. A table not listed leaves the code empty, so no
				// query runs.
				switch (callaza_l_sTransType) {
					case "OPCH":
						callaza_l_sKeyP = callaza_a_sboForm.DataSources.DBDataSources.Item(0).GetValue("draftKey",0).Trim();
						if(callaza_l_sKeyP=="-1"){
							callaza_l_sTrans1 = "PF";
						}
						else{
							callaza_l_sTrans1 = "FA";
						}
						break;
					case "ODPO":
						callaza_l_sKeyP = callaza_a_sboForm.DataSources.DBDataSources.Item(0).GetValue("draftKey",0).Trim();
						if(callaza_l_sKeyP != "-1"){
                            callaza_l_sTrans1 = "ZP";
                        }
						else{
							callaza_l_sTrans1 = "PZ";
						}
						break;
					case "OINV":
						callaza_l_sTrans1 = "OF";
						break;
					case "ORIN":
						callaza_l_sTrans1 = "OD";
						break;
					case "ORPC":
						callaza_l_sTrans1 = "PC";
						break;
					case "OCPI":
						callaza_l_sTrans1 = "CU";
						break;
					case "OCSI":
						callaza_l_sTrans1 = "CS";
						break;
					case "ORCT":
						callaza_l_sTrans1 = "DP";
						break;
					case "OJDT":
						callaza_l_sTrans1 = "JE','JX";
						iPLPRojdtRow = _iPLPRojdtRow - 1;
						break;
				}
				// Both parts are required. A form with no loaded record has an empty key and shows
				// nothing.
				if (callaza_l_sTrans1 != "" && callaza_l_sKey != "") {
					callaza_l_sTrans1 = "'" + callaza_l_sTrans1 + "'";
					string callaza_l_sSelecttep = callaza_i_sSelectDatumPLPR;
					callaza_l_sSelecttep = callaza_l_sSelecttep.Replace("callaza_parameter1", callaza_l_sTrans1);
					callaza_l_sSelecttep = callaza_l_sSelecttep.Replace("callaza_parameter2", callaza_l_sKey);
					callaza_l_sSelecttep = callaza_l_sSelecttep.Replace("callaza_parameter3", callaza_i_sPLPR1);
                    callaza_l_sSelecttep = callaza_l_sSelecttep.Replace("callaza_parameter4", callaza_i_sPLPR9);
					callaza_l_sSelecttep = callaza_l_sSelecttep.Replace("callaza_parameter5", callaza_i_sPLPR8);
					callaza_l_sSelecttep = callaza_l_sSelecttep.Replace("callaza_parameter6", iPLPRojdtRow.ToString());
					// The finally block releases the table even when formatting a row throws. A
					// null or empty result shows no message box.
					DataTable callaza_l_dtTableTEP = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelecttep);
					try {
						if (callaza_l_dtTableTEP != null && callaza_l_dtTableTEP.Rows.Count > 0) {
							string callaza_l_sMsgTEP = "";
							foreach (DataRow callaza_l_oRow in callaza_l_dtTableTEP.Rows) {
								// Each output line is the date converted by
								// CALLAZA_m_ConvertDateSqlToSap, a tab, the sum with two decimals
								// left-padded to 12 characters so amounts line up, a tab, the type
								// and CRLF. For example, a 9-character amount gets 3 leading
								// spaces.
								callaza_l_sMsgTEP = callaza_l_sMsgTEP + CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_l_oRow["dat"].ToString()) + "\t" +
								CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_l_oRow["sum"].ToString()),2,true).PadLeft(12) + "   \t" +
								callaza_l_oRow["typ"].ToString() + "\r\n";
							}
							CALLAZA_p_SboApplication.MessageBox(callaza_l_sMsgTEP);
						}
					} finally {
						CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(callaza_l_dtTableTEP);
					}
				}
			}catch(Exception ex){CALLAZA_p_SboApplication.MessageBox(ex.Message);}
		}

		/// <summary>
		/// Decides the form type by probing for an item with UID "sTypPokl". Items.Item throws when
		/// the item is missing, which leaves false. The item fetched here is never used; only
		/// whether the lookup succeeds matters.
		/// </summary>
		private bool CALLAZA_m_IsFormPokladna(string callaza_a_sFormUID) {
			bool callaza_l_sResult = false;
			try {
				sbo.Item callaza_l_sboItemTypPokl = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(callaza_a_sFormUID).Items.Item("sTypPokl");
				callaza_l_sResult = true;
			} catch {
			}
			return callaza_l_sResult;
		}

		/// <summary>
		/// callaza_a_sPokl is cleared first and then filled from item sTypPokl, so the caller
		/// receives it even if the query later fails. The result is true for any first query value
		/// except the exact string "0". Any exception returns false.
		/// </summary>
		private bool CALLAZA_m_IsMyPoklDocNum(string callaza_a_sFormUID, ref string callaza_a_sPokl) {
			bool callaza_l_bResult = false; 
			callaza_a_sPokl = "";
			try {
				sbo.Form callaza_l_sboForm = CALLAZA_p_SboApplication.Forms.Item(callaza_a_sFormUID);
				string callaza_l_sDocNum = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_l_sboForm, "3").ToString().Trim();
				callaza_a_sPokl = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_l_sboForm, "sTypPokl").ToString();
				// Form type "170" queries ORCT; every other form type queries OVPM.
				string callaza_l_sTable = callaza_l_sboForm.TypeEx == "170" ? "ORCT" : "OVPM";
				string callaza_l_sSql = "";
				// The empty check runs first, so Char.IsNumber never reads index 0 of an empty
				// string, which would throw. Only the first character is tested: "A12" uses the
				// Pokl0 template, while "12A" uses the other one.
				if (callaza_l_sDocNum == "" || Char.IsNumber(callaza_l_sDocNum, 0) == false) {
					callaza_l_sSql = callaza_i_sSelectDocNumPokl0;
				}
				else {
					callaza_l_sSql = callaza_i_sSelectDocNumPokl;
				}
				callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter0", callaza_l_sTable);
				// Single quotes are doubled so the values can sit inside SQL string literals.
				callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter1", callaza_a_sPokl.Replace("'", "''"));
				callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter2", callaza_l_sDocNum.Replace("'", "''"));
				callaza_l_bResult = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSql) != "0";
			} catch {
			}
			return callaza_l_bResult;
		}

		/// <summary>
		/// Compares the add-on's cached account segment separator with the one read through
		/// CALLAZA_m_GetAdminInfo. When they differ, it runs callaza_i_sSelectUpdateUcty1 with the
		/// cached value in parameter1 and the new value in parameter2. The cache is updated only
		/// after the command succeeds, so a failed update is attempted again on the next call.
		/// </summary>
		private void CALLAZA_m_HandleForm138_ActSep() {
			try {
				string callaza_l_s59ActSep = CALLAZA_p_AddOn.CALLAZA_p_AccountSegmentsSeparator;
				string callaza_l_sAdmin47ActSep = "";

				CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("AccountSegmentsSeparator", ref callaza_l_sAdmin47ActSep);
				// A null or empty admin value is treated as a single space. A cached " " therefore
				// matches an empty admin setting, and no update runs.
				callaza_l_sAdmin47ActSep = string.IsNullOrEmpty(callaza_l_sAdmin47ActSep) ? " " : callaza_l_sAdmin47ActSep;

				if (callaza_l_sAdmin47ActSep != callaza_l_s59ActSep) {
					string callaza_l_sSql = callaza_i_sSelectUpdateUcty1.Replace("callaza_parameter1", callaza_l_s59ActSep);
					callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter2", callaza_l_sAdmin47ActSep);
					if (CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSql, out callaza_i_sErrMsg) == true) {
						CALLAZA_p_AddOn.CALLAZA_p_AccountSegmentsSeparator = callaza_l_sAdmin47ActSep;
					} else {
						CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
					}
				}
			} catch (Exception ex) {
				CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
		}

		/// <summary>
		/// Form type "170" maps to report RCT1 with layout PrijmovyPD88, and any other form type to
		/// VPM1 with VydajovyPD88. The layout is looked up by name plus "|" plus the message
		/// language. If the layout is found, the user's default layout is read through
		/// ReportLayoutsService, and callaza_i_sSelectSetDefaultLayoutSAP runs only when that
		/// default differs. If no code is found, a localized message with the layout name in %par1%
		/// is shown.
		/// </summary>
		private void CALLAZA_m_HandlePrinting(string callaza_a_sFormType) {
			try {
				string callaza_l_sReportName, callaza_l_sLayoutName;
				if (callaza_a_sFormType == "170") {
					callaza_l_sReportName = "RCT1";
					callaza_l_sLayoutName = "PrijmovyPD88";
				} else {
					callaza_l_sReportName = "VPM1";
					callaza_l_sLayoutName = "VydajovyPD88";
				}
				string callaza_l_sSelect = callaza_i_sSelectLayoutSAP.Replace("callaza_parameter1", callaza_l_sReportName);
				callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", callaza_l_sLayoutName + "|" + CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);
				/*check if different layout name and report (form) need to change setting*/
				string callaza_l_sNewLayoutCode = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelect);
				if (callaza_l_sNewLayoutCode != "") {
					SAPbobsCOM.CompanyService callaza_l_oCompService = callaza_i_clsAddOn.CALLAZA_p_SboCompany.GetCompanyService();
					SAPbobsCOM.ReportLayoutsService callaza_l_oLayoutService = (SAPbobsCOM.ReportLayoutsService)callaza_l_oCompService.GetBusinessService(SAPbobsCOM.ServiceTypes.ReportLayoutsService);
					SAPbobsCOM.ReportLayoutParams callaza_l_oLayoutParams = (SAPbobsCOM.ReportLayoutParams)callaza_l_oLayoutService.GetDataInterface(SAPbobsCOM.ReportLayoutsServiceDataInterfaces.rlsdiReportLayoutParams);
					callaza_l_oLayoutParams.LayoutCode = callaza_l_sNewLayoutCode;
					SAPbobsCOM.ReportLayout callaza_l_oLayout = callaza_l_oLayoutService.GetReportLayout(callaza_l_oLayoutParams);
					bool callaza_l_bExistsSameLayout = false;
					SAPbobsCOM.ReportParams callaza_l_oReportParams = (SAPbobsCOM.ReportParams)callaza_l_oLayoutService.GetDataInterface(SAPbobsCOM.ReportLayoutsServiceDataInterfaces.rlsdiReportParams);
					callaza_l_oReportParams.ReportCode = callaza_l_sReportName;
					callaza_l_oReportParams.UserID = callaza_i_clsAddOn.CALLAZA_p_SboCompany.UserSignature;
					SAPbobsCOM.ReportLayout callaza_l_oUserLayout = callaza_l_oLayoutService.GetDefaultReportLayout(callaza_l_oReportParams);
					// A null default layout counts as different, so the new layout code is
					// written.
					if (callaza_l_oUserLayout != null && callaza_l_oUserLayout.LayoutCode == callaza_l_oLayout.LayoutCode) {
					   callaza_l_bExistsSameLayout = true;
					}
					if (!callaza_l_bExistsSameLayout) {
						callaza_l_sSelect = callaza_i_sSelectSetDefaultLayoutSAP.Replace("callaza_parameter1", callaza_l_sReportName);
						callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", CALLAZA_p_SboCompany.UserSignature.ToString());
						callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter3", callaza_l_sNewLayoutCode);
						CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSelect);
					}
				} else {
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandlePrinting_01");
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_l_sLayoutName);
					callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
				}
			}catch(Exception ex){callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message,1,"OK","","");}
		}

		/// <summary>
		/// Adds button CALLAZA_BIMPD to the event's form, aligned to the top and height of item "1"
		/// with a fixed width of 90. Any failure, including in Items.Add, is swallowed.
		/// </summary>
		private void CALLAZA_m_CreateImportButton(ref sbo.ItemEvent pVal) {
			sbo.Form callaza_l_sboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
			try {
				callaza_l_sboForm.Freeze(true);
				sbo.Item callaza_l_sboItemIMPD = callaza_l_sboForm.Items.Add("CALLAZA_BIMPD", sbo.BoFormItemTypes.it_BUTTON);
				sbo.Item callaza_l_sboItemIMP = null;
				try {
					callaza_l_sboItemIMP = callaza_l_sboForm.Items.Item("CALLAZA_BIMP");
				} catch {
				}
				if (callaza_l_sboItemIMP != null) {
					// Places the new button to the right of CALLAZA_BIMP with the same gap as
					// between item "2" and CALLAZA_BIMP. Example: "2" at Left 80 with Width 65 and
					// CALLAZA_BIMP at Left 200 with Width 80 give 400+80-80-65 = 335, which is
					// BIMP's right edge at 280 plus the 55 gap.
					callaza_l_sboItemIMPD.Left = (2 * callaza_l_sboItemIMP.Left) + callaza_l_sboItemIMP.Width - (callaza_l_sboForm.Items.Item("2").Left) - (callaza_l_sboForm.Items.Item("2").Width);
				} else {
					// Without CALLAZA_BIMP, the spacing from "1" to "2" is repeated. For example,
					// "1" at 5 and "2" at 75 give 75+75-5 = 145.
					callaza_l_sboItemIMPD.Left = (callaza_l_sboForm.Items.Item("2").Left) + (callaza_l_sboForm.Items.Item("2").Left) - (callaza_l_sboForm.Items.Item("1").Left);
				}
				callaza_l_sboItemIMPD.Top = callaza_l_sboForm.Items.Item("1").Top;
				callaza_l_sboItemIMPD.Width = 90;
				callaza_l_sboItemIMPD.Height = callaza_l_sboForm.Items.Item("1").Height;
				sbo.Button callaza_l_sboButtonIMPD = (sbo.Button)callaza_l_sboItemIMPD.Specific;
				callaza_l_sboButtonIMPD.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateImportButton_01");
				callaza_l_sboForm.Freeze(false);
			} catch {
			}
		}

		/// <summary>
		/// Runs the file import on a new thread whose apartment is set to STA before Start. .NET
		/// requires this order, and file dialogs need an STA thread. The method returns as soon as
		/// the thread starts. Only errors from creating or starting the thread reach the caller.
		/// </summary>
		private void CALLAZA_m_GetFile() {
            try {
				System.Threading.Thread callaza_l_tThread = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadGetFile));
				callaza_l_tThread.SetApartmentState(System.Threading.ApartmentState.STA);
				callaza_l_tThread.Start();
            }catch(Exception ex){
                throw ex;
            }
		}

		private void CALLAZA_m_ThreadGetFile() {
			try {
				// callaza_i_bThread stays true while this runs. The outer finally resets it on
				// every path, including the early returns.
				callaza_i_bThread = true;
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ThreadGetFile_01");
				string callaza_l_sInitialDirectory = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_IMPDP"].ToString();
				string callaza_l_sPathFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_sInitialDirectory, callaza_i_sErrMsg, "CSV");
				// An empty path from the dialog means no file was chosen, so nothing happens.
				if (callaza_l_sPathFile == "") {
					return;
				}
				if (callaza_l_sPathFile != "" && System.IO.File.Exists(callaza_l_sPathFile) == false) {
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ThreadGetFile_02");
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
					return;
				}
				bool callaza_l_bLoad = false;
				string callaza_l_sFile;
				// Keeps the text after the last backslash, uppercases it and removes ".CSV"
				// wherever it appears. For example, "C:\in\batch_07.csv" becomes "BATCH_07", which
				// serves as the lookup key in callaza_i_sSelectOJDT.
				if (callaza_l_sPathFile.LastIndexOf("\\") > -1) {
					try {
						callaza_l_sFile = callaza_l_sPathFile.Substring(callaza_l_sPathFile.LastIndexOf("\\") + 1);
					} catch {
						callaza_l_sFile = callaza_l_sPathFile;
					}
				} else {
					callaza_l_sFile = callaza_l_sPathFile;
				}
				callaza_l_sFile = callaza_l_sFile.ToUpper().Replace(".CSV", "");
				string callaza_l_sMemo = "";
				string callaza_l_sSelect = callaza_i_sSelectOJDT.Replace("callaza_parameter", callaza_l_sFile.Replace("'", "''"));
				DataTable callaza_l_tabRS = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect);
				try {
					// The localized text must hold at least four ';'-separated parts: the message
					// followed by three button captions, with '#' turned into '&'. Button 1 stores
					// the first row's TransId, sets callaza_i_bFindOJDT and activates menu 1540
					// without importing. Button 2 imports and carries that row's Memo forward for
					// numbering. Button 3 does nothing.
					if (callaza_l_tabRS.Rows.Count > 0) {
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ThreadGetFile_03");
						string[] callaza_l_sTokens = callaza_i_sErrMsg.Split(';');
						callaza_i_sErrMsg = callaza_l_sTokens[0].Replace("%par%", callaza_l_sFile);
						string callaza_l_sButton1 = callaza_l_sTokens[1].Replace("#", "&");
						string callaza_l_sButton2 = callaza_l_sTokens[2].Replace("#", "&");
						string callaza_l_sButton3 = callaza_l_sTokens[3].Replace("#", "&");
						int callaza_l_iButton = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 3, callaza_l_sButton1, callaza_l_sButton2, callaza_l_sButton3);
						if (callaza_l_iButton == 1) {
							callaza_i_sTransId = callaza_l_tabRS.Rows[0]["TransId"].ToString();
							callaza_i_bFindOJDT = true;
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("1540");
							return;
						} else if (callaza_l_iButton == 2) {
							callaza_l_sMemo = callaza_l_tabRS.Rows[0]["Memo"].ToString();
							callaza_l_bLoad = true;
						}
					} else {
						// With no earlier records, the import runs with an empty memo, so
						// numbering starts at 1.
						callaza_l_bLoad = true;
					}
					if (callaza_l_bLoad == true) {
						CALLAZA_m_ImportDavky(callaza_i_sboFormIMPD, callaza_l_sPathFile, callaza_l_sFile, callaza_l_sMemo);
					}
				} finally {
					CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(callaza_l_tabRS);
				}
			} catch (Exception ex) {
				CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadGetFile :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
			} finally {
				callaza_i_bThread = false;
			}
		}

		/// <summary>
		/// Fills the form from a file in stages gated by callaza_l_bContinue: read the lines,
		/// verify the matrix columns, convert every line, then set the header fields and write the
		/// matrix rows. A stage that fails shows its own message, and all later stages are skipped.
		/// Nothing is written to the form until every line has converted.
		/// </summary>
		private void CALLAZA_m_ImportDavky(sbo.Form callaza_a_sboForm, string callaza_a_sPathFile, string callaza_a_sFile, string callaza_a_sMemo) {
			bool callaza_l_bFrozen = false;
			try {
				bool callaza_l_bContinue = true;
				sbo.Matrix callaza_l_sboMatrix = (sbo.Matrix)((sbo.Form)callaza_a_sboForm).Items.Item("76").Specific;
				// This flag stays false and is passed to both the file reader and the line
				// converter.
				bool callaza_l_iCommaAs2Point = false;
				StringCollection callaza_l_tabDataLines = null;
				string callaza_l_sMsg = "";
				if (callaza_l_bContinue) {
					callaza_l_sMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportDavky_01");
					callaza_l_sMsg = callaza_l_sMsg + callaza_a_sFile + " ";
					CALLAZA_p_SboApplication.SetStatusBarMessage(callaza_l_sMsg, sbo.BoMessageTime.bmt_Medium, false);
					callaza_l_tabDataLines = CALLAZA_m_ReadDataLinesFromFile(callaza_a_sPathFile, callaza_l_iCommaAs2Point);
					if (callaza_l_tabDataLines.Count == 0) {
						callaza_l_bContinue = false;
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportDavky_02");
						CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
					}
				}
				ArrayList callaza_l_sSelectStrings = new ArrayList();
				callaza_l_sSelectStrings.Add(callaza_i_sSelectExistAccount);
				callaza_l_sSelectStrings.Add(callaza_i_sSelectExistBP);
				callaza_l_sSelectStrings.Add(callaza_i_sSelectExistProfitCode);
				callaza_l_sSelectStrings.Add(callaza_i_sSelectExistProject);
				string callaza_l_sMultiDimName1 = "";
				string callaza_l_sMultiDimName2 = "";
				CALLAZA_p_Bussiness.CALLAZA_m_GetMultiDimInfo(out callaza_l_sMultiDimName1, out callaza_l_sMultiDimName2);
				// The item set carries the four existence queries, in this order, and the two
				// multi-dimension names that the converter and column check use.
				CALLAZA_IMPDItems callaza_l_oItems = new CALLAZA_IMPDItems(callaza_a_sboForm, callaza_l_sSelectStrings, callaza_l_sMultiDimName1, callaza_l_sMultiDimName2);
				string callaza_l_s43Date = "";
				if (callaza_l_bContinue) {
					callaza_l_bContinue = CALLAZA_m_VerifyColumns(callaza_l_sboMatrix, ref callaza_l_oItems);
				}
				ArrayList callaza_l_tabLinesToPaste = new ArrayList();
				if (callaza_l_bContinue) {
					int iNoLine = 0;
					bool callaza_l_iShowMessage = false;
					// iNoLine counts every line, including those that convert to null. The header
					// date comes only from the item at index 0. The converter's
					// callaza_l_iShowMessage flag stops the loop after the current line.
					foreach (string callaza_l_sDataLine in callaza_l_tabDataLines) {
						CALLAZA_IMPDValues callaza_l_oItem = CALLAZA_m_ConvertDataLineToStruct(callaza_l_sDataLine, iNoLine, callaza_l_iCommaAs2Point, ref callaza_l_oItems, out callaza_l_iShowMessage);
						if (callaza_l_oItem != null) {
							callaza_l_tabLinesToPaste.Add(callaza_l_oItem);
							if (iNoLine == 0) {
								callaza_l_s43Date = CALLAZA_m_ConvertDateToSAP(callaza_l_oItem.Date, ref callaza_i_sErrMsg);
								if (callaza_i_sErrMsg != "") {
									callaza_l_bContinue = false;
									CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
									break;
								}
							}
						}
						iNoLine++;
						if (callaza_l_iShowMessage) {
							break;
						}
					}
					// This makes the import all-or-nothing. Any rejected line, or a break before
					// the end, makes the counts differ and stops the import before the form is
					// touched.
					if (callaza_l_tabLinesToPaste.Count != callaza_l_tabDataLines.Count) {
						callaza_l_bContinue = false;
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportDavky_05");
						CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
					}
				}
				if (callaza_l_bContinue) {
					int callaza_l_iNextNumber = 0;
					// Continues numbering from the memo's prefix before the first dot. For
					// example, "3.xyz" gives 3 and then 4. A missing memo, a dot at index 0 or no
					// dot at all gives 0 and then 1, as does a prefix that fails to parse.
					if (callaza_a_sMemo != "" && callaza_a_sMemo.IndexOf(".") > 0) {
						try {
							callaza_l_iNextNumber = CALLAZA_m_ParseInt(callaza_a_sMemo.Substring(0, callaza_a_sMemo.IndexOf(".")));
						} catch {
							callaza_l_iNextNumber = 0;
						}
					}
					callaza_l_iNextNumber++;
					string callaza_l_s43Memo = callaza_l_iNextNumber.ToString() + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportDavky_03") + callaza_a_sFile;
					// The memo must fit in 50 characters, and %par% reports the excess. For
					// example, a 53-character memo reports 3.
					if (callaza_l_s43Memo.Length > 50) {
						callaza_l_bContinue = false;
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportDavky_06");
						callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par%", (callaza_l_s43Memo.Length - 50).ToString());
						CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
					}
					if (callaza_l_bContinue) {
						// callaza_l_bFrozen records whether the form is frozen, so the catch block
						// can unfreeze only when needed. Items 6, 102, 97 and 1000 all receive the
						// first line's date, and item 10 receives the memo.
						callaza_a_sboForm.Freeze(true);
						callaza_l_bFrozen = true;
						CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "6", callaza_l_s43Date);
						CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "102", callaza_l_s43Date);
						CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "97", callaza_l_s43Date);
						CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "1000", callaza_l_s43Date);
						CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "10", callaza_l_s43Memo);
					}
				}
				if (callaza_l_bContinue) {
					callaza_l_sMsg = callaza_l_sMsg + "#/" + callaza_l_tabLinesToPaste.Count.ToString();
					// Each data line writes two matrix rows: the debit account and amount, then
					// the credit account and amount. Both rows copy ProfitCode, Project and
					// LineMemo when these are non-empty.
					for (int iPaste = 0; iPaste < callaza_l_tabLinesToPaste.Count; iPaste++) {
						CALLAZA_IMPDValues callaza_l_oItem = (CALLAZA_IMPDValues)callaza_l_tabLinesToPaste[iPaste];
						int callaza_l_iLine = callaza_l_sboMatrix.RowCount;
						CALLAZA_IMPDOptions callaza_l_oOptions = callaza_l_oItems.GetOptions("AccountDB");
						// BP accounts are entered through the UI instead of by setting the cell.
						// The form is unfrozen, the cell is clicked, the code is typed with
						// SendKeys and Ctrl+Tab is sent, then the form is frozen again. The click
						// and typed keys need an unfrozen form.
						if (callaza_l_oItem.AccountTypeDB == CALLAZA_e_IMPDAccountType.BP) {
							callaza_a_sboForm.Freeze(false);
							callaza_l_bFrozen = false;
							((sbo.Cell)((sbo.Column)((sbo.Matrix)callaza_l_sboMatrix).Columns.Item(callaza_l_oOptions.column)).Cells.Item(callaza_l_iLine)).Click();
							CALLAZA_p_SboApplication.SendKeys(callaza_l_oItem.AccountDB);
							CALLAZA_p_SboApplication.SendKeys("^{TAB}");
							callaza_a_sboForm.Freeze(true);
							callaza_l_bFrozen = true;
						} else {
							CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, callaza_l_oOptions.column, callaza_l_iLine, callaza_l_oItem.AccountDB);
						}
						callaza_l_oOptions = callaza_l_oItems.GetOptions("Debit");
						CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, callaza_l_oOptions.column, callaza_l_iLine, callaza_l_oItem.Debit);
						if (callaza_l_oItem.ProfitCode != "") {
							callaza_l_oOptions = callaza_l_oItems.GetOptions("ProfitCode");
							CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, callaza_l_oOptions.column, callaza_l_iLine, callaza_l_oItem.ProfitCode);
						}
						if (callaza_l_oItem.ProfitCode != "") {
							callaza_l_oOptions = callaza_l_oItems.GetOptions("ProfitCode");
							CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, callaza_l_oOptions.column, callaza_l_iLine, callaza_l_oItem.ProfitCode);
						}
						if (callaza_l_oItem.Project != "") {
							callaza_l_oOptions = callaza_l_oItems.GetOptions("Project");
							CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, callaza_l_oOptions.column, callaza_l_iLine, callaza_l_oItem.Project);
						}
						if (callaza_l_oItem.LineMemo != "") {
							callaza_l_oOptions = callaza_l_oItems.GetOptions("LineMemo");
							CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, callaza_l_oOptions.column, callaza_l_iLine, callaza_l_oItem.LineMemo);
						}
						// RowCount is read again so the credit half goes to whatever row is last
						// after the debit half was written.
						callaza_l_iLine = callaza_l_sboMatrix.RowCount;
						callaza_l_oOptions = callaza_l_oItems.GetOptions("AccountCR");
						if (callaza_l_oItem.AccountTypeCR == CALLAZA_e_IMPDAccountType.BP) {
							callaza_a_sboForm.Freeze(false);
							callaza_l_bFrozen = false;
							((sbo.Cell)((sbo.Column)((sbo.Matrix)callaza_l_sboMatrix).Columns.Item(callaza_l_oOptions.column)).Cells.Item(callaza_l_iLine)).Click();
							CALLAZA_p_SboApplication.SendKeys(callaza_l_oItem.AccountCR);
							CALLAZA_p_SboApplication.SendKeys("^{TAB}");
							callaza_a_sboForm.Freeze(true);
							callaza_l_bFrozen = true;
						} else {
							CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, callaza_l_oOptions.column, callaza_l_iLine, callaza_l_oItem.AccountCR);
						}
						callaza_l_oOptions = callaza_l_oItems.GetOptions("Credit");
						CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, callaza_l_oOptions.column, callaza_l_iLine, callaza_l_oItem.Credit);
						if (callaza_l_oItem.ProfitCode != "") {
							callaza_l_oOptions = callaza_l_oItems.GetOptions("ProfitCode");
							CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, callaza_l_oOptions.column, callaza_l_iLine, callaza_l_oItem.ProfitCode);
						}
						if (callaza_l_oItem.ProfitCode != "") {
							callaza_l_oOptions = callaza_l_oItems.GetOptions("ProfitCode");
							CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, callaza_l_oOptions.column, callaza_l_iLine, callaza_l_oItem.ProfitCode);
						}
						if (callaza_l_oItem.Project != "") {
							callaza_l_oOptions = callaza_l_oItems.GetOptions("Project");
							CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, callaza_l_oOptions.column, callaza_l_iLine, callaza_l_oItem.Project);
						}
						if (callaza_l_oItem.LineMemo != "") {
							callaza_l_oOptions = callaza_l_oItems.GetOptions("LineMemo");
							CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, callaza_l_oOptions.column, callaza_l_iLine, callaza_l_oItem.LineMemo);
						}
						// Replaces # with the 1-based line number, so the status bar reads, for
						// example, "...file 3/10".
						string callaza_l_sMsg2 = callaza_l_sMsg.Replace("#", (iPaste + 1).ToString());
						CALLAZA_p_SboApplication.SetStatusBarMessage(callaza_l_sMsg2, sbo.BoMessageTime.bmt_Medium, false);
					}
					// After the last line, item 10000152 is set to true, and the form is unfrozen
					// and refreshed before the completion message appears.
					CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "10000152", true);
					callaza_a_sboForm.Freeze(false);
					callaza_a_sboForm.Update();
					callaza_l_bFrozen = false;
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportDavky_04");
					CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
				}
			} catch (Exception ex) {
				// Unfreezes and refreshes only when the failure happened while the form was
				// frozen.
				if (callaza_l_bFrozen) {
					callaza_a_sboForm.Freeze(false);
					callaza_a_sboForm.Update();
				}
				CALLAZA_p_SboApplication.MessageBox(ex.Message);
			}
		}
	}
}
