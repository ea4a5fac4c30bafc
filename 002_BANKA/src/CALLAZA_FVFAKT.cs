/*
 * Builds a form that filters documents into a matrix, lets the user mark rows and see the sum of
 * the marked amounts, and hands the marked rows to a parent CALLAZA_FDFAKT form as a DataTable.
 * The constructor loads SQL templates from the form's XML source. CALLAZA_m_LoadForm then chooses
 * between combo-box and choose-from-list selection, based on the U_KELAR_FPM setting, and keeps
 * the matrix references that the later handlers use. CALLAZA_m_FillMatrix puts filter fragments
 * into a template and fills the matrix. The click and button handlers recompute the total in
 * CALLAZA_ESUM. CALLAZA_BNEXT copies the marked rows to the parent and closes the form, and the
 * close handler clears the parent's list unless that copy happened.
 */
using System;
using System.Collections;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using SAPbouiCOM;
using System.Data;
using DataTable = System.Data.DataTable;

namespace CALLAZA.BANKA
{
	/// <summary>
	/// Form class driven by the CALLAZA_Form event overrides. Most handlers swallow their
	/// exceptions and then always pass the event on to the base implementation.
	/// </summary>
	public class CALLAZA_FVFAKT : CALLAZA_Form
	{
		private CALLAZA_AddOn callaza_i_clsAddOn;
		private string callaza_i_sErrMsg = string.Empty;
		/// <summary>
		/// Used as the form key when the error message text is looked up in CALLAZA_Lang.
		/// </summary>
		private string callaza_i_sFormName = "CALLAZA_FVFAKT";
		/// <summary>
		/// Set in CALLAZA_m_LoadForm from the first matrix of the form, so every matrix handler
		/// needs the load event to have run first.
		/// </summary>
		private Matrix callaza_i_sboMatrix;
		private CALLAZA_Matrix callaza_i_clsMatrix;
		/// <summary>
		/// The two choose-from-list objects are created only when U_KELAR_FPM is empty, which is
		/// the edit-field mode.
		/// </summary>
		private ChooseFromList callaza_i_sboCFL_ODB1;
		private ChooseFromList callaza_i_sboCFL_ODB2;
		/// <summary>
		/// Parent form that receives the selection; it stays null unless the parent object is
		/// exactly CALLAZA_FDFAKT.
		/// </summary>
		private CALLAZA_FDFAKT callaza_i_clsFDFAKT;
		/// <summary>
		/// U_KELAR_FPM setting value; a non-empty value switches the partner filters to combo boxes
		/// and enables the "Pym" filter.
		/// </summary>
		private string callaza_i_sFPM = "";
		/// <summary>
		/// SQL templates containing callaza_parameterN placeholders, filled in by
		/// CALLAZA_m_LoadForm and CALLAZA_m_FillMatrix.
		/// </summary>
		private string callaza_i_sSelectMatrixFilt = "";
		private string callaza_i_sSelectMatrixFiltFOZD = "";
		private string callaza_i_sSelectFPM = "";
		private string callaza_i_sSelectOCRG = "";
		/// <summary>
		/// Reads templates 1 and 2 for the matrix (2 replaces 1 when U_KELAR_FOZD is "Y"), template
		/// 91 for the partner combos and template 92 for the group combo.
		/// </summary>
		public CALLAZA_FVFAKT(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
			: base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			this.callaza_i_clsAddOn = callaza_a_clsAddOn;
			// Compares the full type name as a string, so a class derived from CALLAZA_FDFAKT
			// would not be taken as the parent.
			if (callaza_a_ParentObject != null && base.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_FDFAKT")
			{
				this.callaza_i_clsFDFAKT = (CALLAZA_FDFAKT)base.CALLAZA_p_ParentObject;
			}
			this.callaza_i_sSelectMatrixFilt = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
			this.callaza_i_sSelectMatrixFiltFOZD = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
			this.callaza_i_sSelectFPM = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 91);
			this.callaza_i_sSelectOCRG = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 92);
		}
		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get
			{
				return this.callaza_i_clsAddOn;
			}
		}
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get
			{
				return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness;
			}
		}
		protected override void CALLAZA_m_FormLoadEvent()
		{
			// Items and matrices are configured before the base load logic runs.
			this.CALLAZA_m_LoadForm();
			base.CALLAZA_m_FormLoadEvent();
		}
		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				// Matrix items, whose UIDs start with CALLAZA_M, are left out of value-change
				// tracking.
				if (pVal.ItemChanged && !pVal.ItemUID.StartsWith("CALLAZA_M"))
				{
					this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
				}
				string text;
				// In combo mode the chosen value is copied to the hidden edit field, for example
				// CALLAZA_CODB1 to CALLAZA_EODB1, so CALLAZA_m_FillMatrix can read the E fields in
				// both modes.
				if ((text = pVal.ItemUID) != null && (text == "CALLAZA_CODB1" || text == "CALLAZA_CODB2"))
				{
					string valueEx = this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboUserDataSource.ValueEx;
					this.CALLAZA_p_Items[pVal.ItemUID.Replace("CALLAZA_C", "CALLAZA_E")].CALLAZA_p_SboUserDataSource.ValueEx = valueEx;
				}
			}
			catch
			{
			}
			base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		protected override void CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				IChooseFromListEvent clF_Event = (IChooseFromListEvent)pVal;
				string chooseFromListUID = clF_Event.ChooseFromListUID;
				ChooseFromList chooseFromList = base.CALLAZA_p_SboForm.ChooseFromLists.Item(chooseFromListUID);
				SAPbouiCOM.DataTable selectedObjects = clF_Event.SelectedObjects;
				if (selectedObjects != null)
				{
					try
					{
						// Maps the list UID to its user data source by prefix, so CALLAZA_CFL_ODB1
						// becomes S_CALLAZA_ODB1. Only the CardCode of the first selected row is
						// stored.
						string itemUID = chooseFromList.UniqueID.Replace("CALLAZA_CFL_", "S_CALLAZA_");
						string value = selectedObjects.GetValue("CardCode", 0).ToString();
						this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item(itemUID).ValueEx = value;
					}
					catch (System.Exception ex)
					{
						string message = ex.Message;
					}
				}
			}
			catch
			{
			}
			base.CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				string itemUID;
				// Acts only on the link column Col3 of a real row; Col4U holds the object type and
				// Col3U the key of the document to open.
				if ((itemUID = pVal.ItemUID) != null && itemUID == "CALLAZA_MDOC" && pVal.Row > 0 && pVal.ColUID == "Col3")
				{
					string text = this.callaza_i_clsMatrix.CALLAZA_m_GetCellValue("Col4U", pVal.Row);
					string value = this.callaza_i_clsMatrix.CALLAZA_m_GetCellValue("Col3U", pVal.Row);
					BoLinkedObject boObjectType;
					// Type "14" opens as a credit memo and "165" as a correction invoice; any
					// other value, an empty one included, opens as an invoice.
					switch (text)
					{
						case "14":
							boObjectType = BoLinkedObject.lf_InvoiceCreditMemo;
							break;
						case "165":
							boObjectType = BoLinkedObject.lf_CorrectionInvoice;
							break;
						default:
							boObjectType = BoLinkedObject.lf_Invoice;
							break;
					}
					// The document is opened by writing its key to CALLAZA_EDEB, setting the link
					// type for CALLAZA_NDEB and then double-clicking CALLAZA_NDEB.
					this.CALLAZA_p_Items["CALLAZA_EDEB"].CALLAZA_p_ValueConverted = value;
					this.CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(this.CALLAZA_p_SboForm, "CALLAZA_NDEB", boObjectType);
					this.CALLAZA_p_Items["CALLAZA_NDEB"].CALLAZA_p_SboItem.Click(BoCellClickType.ct_Double);
				}
			}
			catch
			{
			}
			base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				// Clicking a row's Col2 mark checkbox recomputes the marked total.
				if (pVal.Row > 0 && pVal.ItemUID == "CALLAZA_MDOC" && pVal.ColUID == "Col2")
				{
					decimal num = this.CALLAZA_m_GetSelectedDocTotals();
					this.CALLAZA_p_Items["CALLAZA_ESUM"].CALLAZA_p_ValueConverted = num.ToString();
				}
			}
			catch
			{
			}
			base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				string itemUID;
				if ((itemUID = pVal.ItemUID) != null)
				{
					switch (itemUID)
					{
						case "CALLAZA_BFIL":
							this.CALLAZA_m_FillMatrix();
							break;
						case "CALLAZA_BALL":
						case "CALLAZA_BNON":
							// CALLAZA_BALL marks every row and CALLAZA_BNON unmarks every row.
							// Only cells whose value differs are written, and the form stays
							// frozen until the loop ends so it redraws once.
							if (this.callaza_i_sboMatrix.RowCount > 0)
							{
								this.CALLAZA_p_SboForm.Freeze(true);
								int num = 1;
								while (num <= this.callaza_i_sboMatrix.RowCount)
								{
									bool flag = this.callaza_i_clsMatrix.CALLAZA_m_GetCellValue("Col2", num) == "Y";
									if (pVal.ItemUID == "CALLAZA_BALL")
									{
										if (!flag)
										{
											this.callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col2", num, "Y");
										}
									}
									else if (flag)
									{
										this.callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col2", num, "N");
									}
									num++;
								}
								decimal num2 = this.CALLAZA_m_GetSelectedDocTotals();
								this.CALLAZA_p_Items["CALLAZA_ESUM"].CALLAZA_p_ValueConverted = num2.ToString();
								this.CALLAZA_p_SboForm.Freeze(false);
								this.CALLAZA_p_SboForm.Update();
							}
							break;
						case "CALLAZA_BNEXT":
							// Going on needs at least one row and a non-zero marked total. Two
							// marked rows of 100 and -100 sum to zero, so they are refused just
							// like an empty selection.
							if (this.callaza_i_sboMatrix.RowCount > 0 && this.CALLAZA_m_GetSelectedDocTotals() != decimal.Zero)
							{
								this.CALLAZA_m_FillOutDocList();
							}
							else
							{
								this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
								this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
							}
							break;
					}
				}
			}
			catch
			{
			}
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Runs the base close logic first, then clears the parent's list when no selection was
			// confirmed, so the parent does not keep a stale list. A null parent only raises a
			// swallowed exception.
			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
			try
			{
				if (!this.callaza_i_clsFDFAKT.CALLAZA_p_FVFAKTSelected)
				{
					this.callaza_i_clsFDFAKT.CALLAZA_p_DocList = null;
				}
			}
			catch
			{
			}
		}
		private void CALLAZA_m_LoadForm()
		{
			try
			{
				// Turns off all six toolbar icons while this form is active.
				this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
				this.callaza_i_clsFDFAKT.CALLAZA_p_FVFAKTActivated = false;
				this.callaza_i_sFPM = this.CALLAZA_p_Bussiness.p_Nastavenia["U_KELAR_FPM"].ToString();
				// Combo mode: the partner edit fields are hidden, the labels are linked to the
				// combos, and the combos are filled from template 91 with the FPM value in place
				// of callaza_parameter1.
				if (this.callaza_i_sFPM != "")
				{
					this.CALLAZA_p_Items["CALLAZA_EODB1"].CALLAZA_p_SboItem.Visible = false;
					this.CALLAZA_p_Items["CALLAZA_EODB2"].CALLAZA_p_SboItem.Visible = false;
					this.CALLAZA_p_Items["CALLAZA_LODB1"].CALLAZA_p_SboItem.LinkTo = "CALLAZA_CODB1";
					this.CALLAZA_p_Items["CALLAZA_LODB2"].CALLAZA_p_SboItem.LinkTo = "CALLAZA_CODB2";
					string sSelect = this.callaza_i_sSelectFPM.Replace("callaza_parameter1", this.callaza_i_sFPM);
					base.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CODB1"].CALLAZA_p_SboComboBox, sSelect, false);
					base.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CODB2"].CALLAZA_p_SboComboBox, sSelect, false);
					this.CALLAZA_p_Items["CALLAZA_HFPM"].CALLAZA_p_SboCheckBox.Checked = true;
				}
				else
				{
					// Edit-field mode: the combos are hidden and both edit fields get
					// choose-from-lists limited to business partners with CardType "C".
					this.CALLAZA_p_Items["CALLAZA_CODB1"].CALLAZA_p_SboItem.Visible = false;
					this.CALLAZA_p_Items["CALLAZA_CODB2"].CALLAZA_p_SboItem.Visible = false;
					this.callaza_i_sboCFL_ODB1 = base.CALLAZA_m_SetCFL_Item(this.CALLAZA_p_SboForm, "CALLAZA_EODB1", "CALLAZA_CFL_ODB1", "2", "CardCode", BoConditionOperation.co_EQUAL, "CardType", "C");
					this.callaza_i_sboCFL_ODB2 = base.CALLAZA_m_SetCFL_Item(this.CALLAZA_p_SboForm, "CALLAZA_EODB2", "CALLAZA_CFL_ODB2", "2", "CardCode", BoConditionOperation.co_EQUAL, "CardType", "C");
					this.CALLAZA_p_Items["CALLAZA_HFPM"].CALLAZA_p_SboCheckBox.Checked = false;
				}
				base.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CSKUP"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectOCRG, false);
				this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ELC", this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
				// Later handlers depend on these two references; if loading fails before this
				// point they stay null.
				this.callaza_i_clsMatrix = this.CALLAZA_p_Matrixes[0];
				this.callaza_i_sboMatrix = this.callaza_i_clsMatrix.CALLAZA_p_SboMatrix;
				if (this.CALLAZA_p_AddOn.CALLAZA_p_Functionality88)
				{
					// The sortable columns Col3 to Col11 are enabled only when Functionality88 is
					// on.
					this.callaza_i_sboMatrix.Columns.Item("Col3").TitleObject.Sortable = true;
					this.callaza_i_sboMatrix.Columns.Item("Col4").TitleObject.Sortable = true;
					this.callaza_i_sboMatrix.Columns.Item("Col5").TitleObject.Sortable = true;
					this.callaza_i_sboMatrix.Columns.Item("Col6").TitleObject.Sortable = true;
					this.callaza_i_sboMatrix.Columns.Item("Col7").TitleObject.Sortable = true;
					this.callaza_i_sboMatrix.Columns.Item("Col8").TitleObject.Sortable = true;
					this.callaza_i_sboMatrix.Columns.Item("Col9").TitleObject.Sortable = true;
					this.callaza_i_sboMatrix.Columns.Item("Col10").TitleObject.Sortable = true;
					this.callaza_i_sboMatrix.Columns.Item("Col11").TitleObject.Sortable = true;
				}
			}
			catch (System.Exception ex)
			{
				this.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
		}
		/// <summary>
		/// Doubles single quotes so a value can sit inside a quoted SQL literal: O'Neil becomes
		/// O''Neil. Null is returned unchanged.
		/// </summary>
		private static string CALLAZA_m_SqlEscape(string callaza_a_sValue)
		{
			return callaza_a_sValue == null ? callaza_a_sValue : callaza_a_sValue.Replace("'", "''");
		}
		private void CALLAZA_m_FillMatrix()
		{
			try
			{
				// Every text filter is escaped before it is put into the SQL. The group code is
				// not escaped, because it is used only after it parses as an integer.
				string text = CALLAZA_m_SqlEscape(this.CALLAZA_p_Items["CALLAZA_EDUC1"].CALLAZA_p_ValueConverted);
				string text2 = CALLAZA_m_SqlEscape(this.CALLAZA_p_Items["CALLAZA_EDUC2"].CALLAZA_p_ValueConverted);
				string text3 = CALLAZA_m_SqlEscape(this.CALLAZA_p_Items["CALLAZA_EDSP1"].CALLAZA_p_ValueConverted);
				string text4 = CALLAZA_m_SqlEscape(this.CALLAZA_p_Items["CALLAZA_EDSP2"].CALLAZA_p_ValueConverted);
				string text5 = CALLAZA_m_SqlEscape(this.CALLAZA_p_Items["CALLAZA_EODB1"].CALLAZA_p_ValueConverted);
				string text6 = CALLAZA_m_SqlEscape(this.CALLAZA_p_Items["CALLAZA_EODB2"].CALLAZA_p_ValueConverted);
				string text7 = this.CALLAZA_p_Items["CALLAZA_CSKUP"].CALLAZA_p_ValueConverted;
				string text8 = this.callaza_i_sSelectMatrixFilt;
				// U_KELAR_FOZD set to "Y" replaces the base template with template 2.
				string text9 = this.CALLAZA_p_Bussiness.p_Nastavenia["U_KELAR_FOZD"].ToString();
				if (text9 == "Y")
				{
					text8 = this.callaza_i_sSelectMatrixFiltFOZD;
				}
				string text10;
				// Each range filter follows the same rule. Two bounds give an inclusive range, one
				// bound gives a one-sided comparison, and none gives the always-true "1=1", so the
				// placeholder is always replaced.
				if (text != "" && text2 != "")
				{
					text10 = string.Concat(new string[]
					{
						"\"S_DatUct\">='",
						text,
						"' AND \"S_DatUct\"<='",
						text2,
						"'"
					});
				}
				else if (text != "" && text2 == "")
				{
					text10 = "\"S_DatUct\">='" + text + "'";
				}
				else if (text == "" && text2 != "")
				{
					text10 = "\"S_DatUct\"<='" + text2 + "'";
				}
				else
				{
					text10 = "1=1";
				}
				// Posting-side dates ("S_DatUct") go into callaza_parameter5, while the "S_DatSpl"
				// range below goes into callaza_parameter1.
				text8 = text8.Replace("callaza_parameter5", text10);
				if (text3 != "" && text4 != "")
				{
					text10 = string.Concat(new string[]
					{
						"\"S_DatSpl\">='",
						text3,
						"' AND \"S_DatSpl\"<='",
						text4,
						"'"
					});
				}
				else if (text3 != "" && text4 == "")
				{
					text10 = "\"S_DatSpl\">='" + text3 + "'";
				}
				else if (text3 == "" && text4 != "")
				{
					text10 = "\"S_DatSpl\"<='" + text4 + "'";
				}
				else
				{
					text10 = "1=1";
				}
				text8 = text8.Replace("callaza_parameter1", text10);
				// The "Pym" filter applies only when an FPM value exists and CALLAZA_HFPM is still
				// checked; unchecking the box lifts it.
				if (this.callaza_i_sFPM != "" && this.CALLAZA_p_Items["CALLAZA_HFPM"].CALLAZA_p_SboCheckBox.Checked)
				{
					text10 = "\"Pym\"=N'" + CALLAZA_m_SqlEscape(this.callaza_i_sFPM) + "'";
				}
				else
				{
					text10 = "1=1";
				}
				text8 = text8.Replace("callaza_parameter6", text10);
				// Partner bounds use N'' Unicode literals. For example EODB1 "C001" with an empty
				// EODB2 gives "S_CC">=N'C001'.
				if (text5 != "" && text6 != "")
				{
					text10 = string.Concat(new string[]
					{
						"\"S_CC\">=N'",
						text5,
						"' AND \"S_CC\"<=N'",
						text6,
						"'"
					});
				}
				else if (text5 != "" && text6 == "")
				{
					text10 = "\"S_CC\">=N'" + text5 + "'";
				}
				else if (text5 == "" && text6 != "")
				{
					text10 = "\"S_CC\"<=N'" + text6 + "'";
				}
				else
				{
					text10 = "1=1";
				}
				text8 = text8.Replace("callaza_parameter2", text10);
				int groupCode;
				// A group value that is not an integer, such as "abc", is treated as no filter.
				if (text7 != "" && int.TryParse(text7, out groupCode))
				{
					text10 = "\"GroupCode\"=" + groupCode;
				}
				else
				{
					text10 = "1=1";
				}
				text8 = text8.Replace("callaza_parameter3", text10);
				// callaza_parameter4 receives the local currency directly, without quoting or
				// escaping.
				text8 = text8.Replace("callaza_parameter4", this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
				// The matrix and the total are reset before the query runs, so a failed fill
				// leaves an empty matrix and a zero sum.
				this.callaza_i_clsMatrix.CALLAZA_m_Clear();
				this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ESUM", 0);
				this.CALLAZA_p_SboForm.Freeze(true);
				this.callaza_i_clsMatrix.CALLAZA_m_SetMatrixFromDataSupply(text8);
			}
			catch (System.Exception ex)
			{
				this.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
			finally
			{
				// The form is always unfrozen, even when the fill throws.
				this.CALLAZA_p_SboForm.Freeze(false);
			}
		}
		/// <summary>
		/// Adds the Col7U amounts of the rows whose Col2 checkbox is checked. For example, marks on
		/// rows 1 and 3 with 10.50 and 4.50 give 15.00. Any failure returns the sum gathered up to
		/// that point.
		/// </summary>
		private decimal CALLAZA_m_GetSelectedDocTotals()
		{
			decimal num = decimal.Zero;
			try
			{
				Cells cells = ((Column)this.callaza_i_sboMatrix.Columns.Item("Col2")).Cells;
				Cells cells2 = ((Column)this.callaza_i_sboMatrix.Columns.Item("Col7U")).Cells;
				int num2 = 0;
				foreach (Cell cell in cells)
				{
					// A 1-based counter pairs each Col2 cell with the Col7U cell of the same row.
					num2++;
					CheckBox checkBox = (CheckBox)cell.Specific;
					if (checkBox.Checked)
					{
						EditText editText = (EditText)cells2.Item(num2).Specific;
						num += this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(editText.Value);
					}
				}
			}
			catch
			{
			}
			return num;
		}
		private void CALLAZA_m_FillOutDocList()
		{
			try
			{
				DataTable dataTable = this.CALLAZA_m_GetMarkedRecords(this.callaza_i_clsMatrix, "Col2", "Y");
				this.callaza_i_clsFDFAKT.CALLAZA_p_DocList = dataTable;
				// The flag is set before Close so that the close handler keeps the DocList it has
				// just been given.
				this.callaza_i_clsFDFAKT.CALLAZA_p_FVFAKTSelected = true;
				this.CALLAZA_p_SboForm.Close();
			}
			catch (System.Exception ex)
			{
				this.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
		}
		/// <summary>
		/// Collects the numbers of the rows whose mark column equals the mark value, then builds
		/// the table from them. With an empty matrix the table has no columns and no rows.
		/// </summary>
		private DataTable CALLAZA_m_GetMarkedRecords(CALLAZA_Matrix callaza_a_clsMatrix, string callaza_a_sMarkColumn, string callaza_a_sMarkValue)
		{
			DataTable result = new DataTable();
			try
			{
				Matrix sboMatrix = callaza_a_clsMatrix.CALLAZA_p_SboMatrix;
				int rowCount = sboMatrix.RowCount;
				if (rowCount > 0)
				{
					CALLAZA_ColumnMtx callaZa_ColumnMtx = callaza_a_clsMatrix.CALLAZA_p_ColumnsMtx[callaza_a_sMarkColumn];
					ArrayList arrayList = new ArrayList();
					for (int i = 1; i <= rowCount; i++)
					{
						// GetLineData loads row i into the column data sources, which is what
						// CALLAZA_p_ValueConverted then reads.
						sboMatrix.GetLineData(i);
						if (callaZa_ColumnMtx.CALLAZA_p_ValueConverted == callaza_a_sMarkValue)
						{
							arrayList.Add(i);
						}
					}
					result = this.CALLAZA_m_GetMarkedRecords(callaza_a_clsMatrix, arrayList);
				}
			}
			catch (System.Exception ex)
			{
				throw ex;
			}
			return result;
		}
		/// <summary>
		/// Makes one table column per matrix column (named by alias, captioned with the column UID)
		/// and one DataRow per listed row number, in list order.
		/// </summary>
		private DataTable CALLAZA_m_GetMarkedRecords(CALLAZA_Matrix callaza_a_clsMatrix, ArrayList callaza_a_alMarkedRows)
		{
			DataTable result = new DataTable();
			try
			{
				CALLAZA_ColumnsMtx callaza_p_ColumnsMtx = callaza_a_clsMatrix.CALLAZA_p_ColumnsMtx;
				foreach (CALLAZA_ColumnMtx current in callaza_p_ColumnsMtx)
				{
					result.Columns.Add(current.CALLAZA_p_ColumnAlias).Caption = current.CALLAZA_p_ColumnUID;
				}
				foreach (int num in callaza_a_alMarkedRows)
				{
					// Each listed row is loaded with GetLineData before its values are read into
					// the new DataRow.
					this.callaza_i_sboMatrix.GetLineData(num);
					DataRow dataRow = result.NewRow();
					result.Rows.Add(dataRow);
					foreach (CALLAZA_ColumnMtx current2 in callaza_p_ColumnsMtx)
					{
						dataRow[current2.CALLAZA_p_ColumnAlias] = callaza_p_ColumnsMtx[current2].CALLAZA_p_ValueConverted;
					}
				}
			}
			catch (System.Exception ex)
			{
				throw ex;
			}
			return result;
		}
	}
}
