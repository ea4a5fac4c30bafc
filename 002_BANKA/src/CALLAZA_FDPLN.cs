using System;
using System.Data;
using System.Collections;
using SAPbouiCOM;
using SAPbobsCOM;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.StoredProcs;
using CALLAZA.Base.Form;


namespace CALLAZA.BANKA
{
	/// <summary>
	/// Form behind the payment-order selection screen. Each event override does its own work first
	/// (FORM_ACTIVATE does it after) and then passes the event to CALLAZA_Form. BubbleEvent is set
	/// false here in only two cases: the sort command on an empty matrix and a denied
	/// chart-of-accounts permission. In both cases the base handler is skipped.
	/// </summary>
	public class CALLAZA_FDPLN : CALLAZA_Form
	{
		#region Constructors, destructors

		/// <summary>
		/// Connects the form to its add-on and parent and caches all SQL text. Each template is
		/// fetched once, by its index in the form's SQL source file. Later methods only call
		/// string.Replace on a copy of a template, so the cached strings are never changed and
		/// serve every row and every call.
		/// </summary>
		public CALLAZA_FDPLN(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			// Must be assigned before the template loads below, because CALLAZA_p_Bussiness reads
			// the business object through this field.
			callaza_i_clsAddOn = callaza_a_clsAddOn;

			// The parent is recorded only when its runtime type is exactly CALLAZA_FVPLN. For any
			// other parent callaza_i_clsFVPLN stays null, and CALLAZA_m_LoadForm, which reads
			// every filter from it, then ends in its catch with a message box.
			if (callaza_a_ParentObject != null)
			{
				switch (CALLAZA_p_ParentObject.GetType().FullName)
				{
					case "CALLAZA.BANKA.CALLAZA_FVPLN":
						callaza_i_clsFVPLN = (CALLAZA_FVPLN)CALLAZA_p_ParentObject;
						break;
				}
			}

			// Index 1 is the header query. CALLAZA_m_LoadForm fills it with the payment method and
			// currency and hands it to the form data supply.
			callaza_i_sSelectForm = CALLAZA_p_Bussiness. CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
			// Indices 2 and 3 are the document lists for the non-draft path. Index 3 is used when
			// the parent's CALLAZA_HFltPM flag is Y, and it receives no payment-method parameter.
			callaza_i_sSelectMatrixPM = CALLAZA_p_Bussiness. CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
			callaza_i_sSelectMatrixBPM = CALLAZA_p_Bussiness. CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
			// Index 4 computes the AmountS value when a row still has a non-zero Col14. Index 5
			// looks up the partner bank data used for the SWIFT check. Index 6 returns the
			// document type used to derive a constant symbol.
			callaza_i_sSelectAmountS = CALLAZA_p_Bussiness. CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
			callaza_i_sSelectValidPartner = CALLAZA_p_Bussiness. CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
			callaza_i_sSelectDocType = CALLAZA_p_Bussiness. CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
			// Indices 7 and 71 list the rows of an existing draft series; 71 is used when the
			// parent's CALLAZA_HPNAK flag is not Y. Index 8 is the staging insert in draft mode,
			// and index 11 the insert otherwise.
			callaza_i_sSelectMatrixPD = CALLAZA_p_Bussiness. CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);
			callaza_i_sSelectMatrixPD_N = CALLAZA_p_Bussiness. CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 71);
			callaza_i_sSelectInsertBABO1_PD = CALLAZA_p_Bussiness. CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 8);
			// Indices 9 and 10 delete or reset the staging rows of a series. Both take the series
			// in callaza_parameter1 and a value in the later parameters, and they are used to
			// clean up after the file step, after a query error or after a refusal.
			callaza_i_sSelectDeleteBABO1 = CALLAZA_p_Bussiness. CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 9);
			callaza_i_sSelectUpdateBABO1 = CALLAZA_p_Bussiness. CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 10);
			callaza_i_sSelectInsertBABO1 = CALLAZA_p_Bussiness. CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 11);
			// Index 12 reduces a comma-separated list of series to one value. Index 14 wraps a
			// whole query for the stored-procedure path in CALLAZA_m_LoadForm. Index 16 returns
			// the currency type for an output format and bank code.
			callaza_i_sSelectZjednotSeries = CALLAZA_p_Bussiness. CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 12);
			callaza_i_sSelectPLPR = CALLAZA_p_Bussiness. CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 14);
			callaza_i_sSelectCurrType = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 16);
			// Indices 91 to 93 supply combo choices. Index 91 fills the Col11 charge column for
			// each output format, and index 93 fills the Col5 bank code column when journal rows
			// are present.
			callaza_i_sSelectVV_Charges = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 91);
			callaza_i_sSelectVV_Charges_Dflt = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 92);
			callaza_i_sSelectVV_ODSC = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 93);
		}
		#endregion


		#region Properties

		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get { return callaza_i_clsAddOn; }
		}

		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
		}

		/// <summary>
		/// Packed ';'-separated parameters for the CALLAZA_FDGET form. CALLAZA_m_SaveSortingBefore
		/// builds them and CALLAZA_m_SaveSortingAfter splits them; they are emptied when a cancel
		/// is reported.
		/// </summary>
		public string CALLAZA_p_ParamGET
		{
			get { return callaza_i_sParamGET; }
			set { callaza_i_sParamGET = value; }
		}

		/// <summary>
		/// Set true when CALLAZA_FDGET is opened from here. While it stays true, the activation
		/// handler ignores the Selected and Canceled results.
		/// </summary>
		public bool CALLAZA_p_ActivatedGET
		{
			get { return callaza_i_bActivatedGET; }
			set { callaza_i_bActivatedGET = value; }
		}

		/// <summary>
		/// Write-only results for the CALLAZA_FDGET handshake. Only FORM_ACTIVATE reads these
		/// fields, and it clears each one once it has acted on it.
		/// </summary>
		public bool CALLAZA_p_SelectedGET
		{
			set { callaza_i_bSelectedGET = value; }
		}

		public bool CALLAZA_p_CanceledGET
		{
			set { callaza_i_bCanceledGET = value; }
		}

		/// <summary>
		/// Same handshake for CALLAZA_FDSRTT, which the CALLAZA_BSrt button opens after setting
		/// Activated and clearing both results.
		/// </summary>
		public bool CALLAZA_p_ActivatedSRTT
		{
			get { return callaza_i_bActivatedSRTT; }
			set { callaza_i_bActivatedSRTT = value; }
		}

		public bool CALLAZA_p_SelectedSRTT
		{
			set { callaza_i_bSelectedSRTT = value; }
		}

		public bool CALLAZA_p_CanceledSRTT
		{
			set { callaza_i_bCanceledSRTT = value; }
		}

		#endregion


		#region Events' overrides

		#region CALLAZA_m_FormLoadEvent
		/// <summary>
		/// Loads all data and builds the matrix before the base load handler runs.
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{
			CALLAZA_m_LoadForm();

			base.CALLAZA_m_FormLoadEvent();
		}
		#endregion

		#region CALLAZA_m_SortTable_BeforeActionFALSE
		/// <summary>
		/// Opens the CALLAZA_FD996 sort form with this form as the caller, but only when the matrix
		/// has rows. With an empty matrix the sort menu is cancelled and the base handler is
		/// skipped.
		/// </summary>
		protected override void CALLAZA_m_SortTable_BeforeActionFALSE(ref Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;

			if (callaza_i_sboMatrixFakt.RowCount > 0)
			{
				base.CALLAZA_p_CallerForm = this;
				CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FD996", this, true);
			}
			else BubbleEvent = false;

			if (BubbleEvent) base.CALLAZA_m_SortTable_BeforeActionFALSE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
		}
		#endregion

		#region CALLAZA_m_FORM_RESIZE_BeforeActionFALSE
		/// <summary>
		/// Keeps CALLAZA_NMet at its original position when the form is resized. The first call
		/// records the position in callaza_i_htResize and later calls restore it.
		/// CALLAZA_m_LoadForm already records the position and sets callaza_i_bResize, so normally
		/// only the restore branch runs.
		/// </summary>
		protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				if (callaza_i_bResize)
				{
					CALLAZA_p_SboForm.Items.Item("CALLAZA_NMet").Top = (int)callaza_i_htResize["CALLAZA_NMet_T"];
					CALLAZA_p_SboForm.Items.Item("CALLAZA_NMet").Left = (int)callaza_i_htResize["CALLAZA_NMet_L"];
				}
				else
				{
					callaza_i_htResize.Add("CALLAZA_NMet_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_NMet").Top);
					callaza_i_htResize.Add("CALLAZA_NMet_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_NMet").Left);
					callaza_i_bResize = true;
				}
			}
			catch { }

			base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion

		#region CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE
		/// <summary>
		/// Only a right click on a data row of CALLAZA_MFakt (Row above 0, not the title row) adds
		/// the CALLAZA_1292 entry, whose text CALLAZA_m_LoadForm loaded. The row is remembered for
		/// CALLAZA_m_RowAdd_BeforeActionTRUE.
		/// </summary>
		protected override void CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE(ref ContextMenuInfo ContextMenuInfo, out bool BubbleEvent)
		{
			switch (ContextMenuInfo.ItemUID)
			{
				case "CALLAZA_MFakt":
					if (ContextMenuInfo.Row > 0)
					{
						CALLAZA_m_CreateContextMenu("CALLAZA_1292", callaza_i_sMenuCALLAZA_1292, true);
						callaza_i_iContextMenuInfoRow = ContextMenuInfo.Row;
					}
					break;
			}

			base.CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE(ref ContextMenuInfo, out BubbleEvent);
		}
		#endregion

		#region CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE
		/// <summary>
		/// After the menu has been handled, the remembered row is reset to 0 and the entry removed,
		/// so the next right click builds it again for its own row. A row of 0 also keeps the
		/// row-add handler from checking a row chosen earlier.
		/// </summary>
		protected override void CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE(ref ContextMenuInfo ContextMenuInfo, out bool BubbleEvent)
		{
			switch (ContextMenuInfo.ItemUID)
			{
				case "CALLAZA_MFakt":
					callaza_i_iContextMenuInfoRow = 0;
					CALLAZA_m_RemoveContextMenu("CALLAZA_1292");
					break;
			}

			base.CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE(ref ContextMenuInfo, out BubbleEvent);
		}
		#endregion

		#region CALLAZA_m_RowAdd_BeforeActionTRUE
		/// <summary>
		/// Checks the remembered row through CALLAZA_m_MarkEnabled with callaza_a_bAllRows false,
		/// so an invalid row shows its errors and has Col12 unticked. When the row passes and its
		/// variable symbol was written back to Col4, an extra notice is shown. The base handler
		/// runs in every case.
		/// </summary>
		protected override void CALLAZA_m_RowAdd_BeforeActionTRUE(ref Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent)
		{
			switch (callaza_a_sboForm.Settings.MatrixUID)
			{
				case "CALLAZA_MFakt":
					if (callaza_i_iContextMenuInfoRow > 0)
					{
						bool callaza_l_bModifiedRow;
						CALLAZA_m_MarkEnabled(callaza_i_iContextMenuInfoRow, false, out callaza_l_bModifiedRow);
						if (callaza_l_bModifiedRow)
						{
							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_RowAdd_BeforeActionTRUE_01");
							CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
						}
					}
					break;
			}

			base.CALLAZA_m_RowAdd_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
		}
		#endregion

		#region CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE
		/// <summary>
		/// Handles the return from the two sort forms, after the base handler. For CALLAZA_FDGET, a
		/// Selected result saves the new sorting and a Canceled result clears its parameters. For
		/// CALLAZA_FDSRTT, a Selected result reloads the sort combo and reapplies the default
		/// sorting. Nothing happens while the matching Activated flag is still true, and each
		/// result flag is cleared once used.
		/// </summary>
		protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);

			try
			{
				if (callaza_i_bSelectedGET && !callaza_i_bActivatedGET)
				{
					callaza_i_bSelectedGET = false;
					CALLAZA_m_SaveSortingAfter();
				}
				else if (callaza_i_bCanceledGET && !callaza_i_bActivatedGET)
				{
					callaza_i_bCanceledGET = false;
					callaza_i_sParamGET = "";
				}
				if (callaza_i_bSelectedSRTT && !callaza_i_bActivatedSRTT)
				{
					callaza_i_bSelectedSRTT = false;
					m_SortTableManage(false);
				}
				else if (callaza_i_bCanceledSRTT && !callaza_i_bActivatedSRTT)
				{
					callaza_i_bCanceledSRTT = false;
				}
			}
			catch { }
		}
		#endregion

		#region CALLAZA_m_LOST_FOCUS_BeforeActionFALSE
		/// <summary>
		/// Copies an edited CALLAZA_MFakt cell into the matching table row when the cell loses
		/// focus. Matrix rows are 1-based and table rows 0-based, hence Row - 1. The table feeds
		/// the total, select-all and every sort, and all of these rebuild the matrix from it, so an
		/// edit not copied here would be lost at the next rebuild.
		/// </summary>
		protected override void CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				if (pVal.Row > 0 && pVal.ItemUID == "CALLAZA_MFakt")
				{
					switch (pVal.ColUID)
					{
						case "Col10":
							// Col10 is the amount to pay. It is read in the UI number format,
							// converted to SQL form, parsed, and stored in S_CastUhr in the same
							// zero-padded text CALLAZA_m_LoadForm uses, so that text order matches
							// numeric order. For example, a formatted value of 11 characters gets
							// 9 leading zeros to reach the width of 20.
							decimal callaza_l_decAmount = CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue(pVal.ColUID, pVal.Row)));
							callaza_i_dtMatrixFakt.Rows[pVal.Row - 1]["S_CastUhr"] = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(callaza_l_decAmount, 6, false).PadLeft(20, '0');
							
							// The total is recomputed from the table, which already holds the new
							// amount, and written to CALLAZA_ESumar.
							decimal val = CALLAZA_m_GetSelectedInvoicesValue();
							CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESumar", CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(val.ToString()));
							break;
						case "Col17":
							callaza_i_dtMatrixFakt.Rows[pVal.Row - 1]["S_ICPD"] = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue(pVal.ColUID, pVal.Row);
							break;
						case "Col18":
							callaza_i_dtMatrixFakt.Rows[pVal.Row - 1]["S_KS"] = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue(pVal.ColUID, pVal.Row);
							break;
						case "Col19":
							callaza_i_dtMatrixFakt.Rows[pVal.Row - 1]["S_SS"] = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue(pVal.ColUID, pVal.Row);
							break;
						case "Col20":
							callaza_i_dtMatrixFakt.Rows[pVal.Row - 1]["S_Pozn"] = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue(pVal.ColUID, pVal.Row);
							break;
						// Col5, Col5_0 and Col5_1 become editable only in CALLAZA_m_LoadForm, when
						// a JE or JX row exists. Their edits go to the table's bank code, account
						// and IBAN columns.
						case "Col5":
							callaza_i_dtMatrixFakt.Rows[pVal.Row - 1]["S_BankCode"] = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue(pVal.ColUID, pVal.Row);
							break;
						case "Col5_0":
							callaza_i_dtMatrixFakt.Rows[pVal.Row - 1]["S_Ucet"] = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue(pVal.ColUID, pVal.Row);
							break;
						case "Col5_1":
							callaza_i_dtMatrixFakt.Rows[pVal.Row - 1]["S_IBAN"] = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue(pVal.ColUID, pVal.Row);
							break;
					}
				}				
			}
			catch { }

			base.CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion

		#region CALLAZA_m_COMBO_SELECT_BeforeActionFALSE
		/// <summary>
		/// Handles two combos. A Col11 cell of a row is copied to S_Popl, and a choice in the
		/// CALLAZA_CSrt sort combo applies a stored sorting by name.
		/// </summary>
		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				switch (pVal.ItemUID)
				{
					case "CALLAZA_MFakt":
						if (pVal.Row > 0 && pVal.ColUID == "Col11")
							callaza_i_dtMatrixFakt.Rows[pVal.Row - 1]["S_Popl"] = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col11", pVal.Row);
						break;
					case "CALLAZA_CSrt":
						SAPbouiCOM.ValidValue callaza_l_sboValidValue = _sboCSrt.Selected;
						string callaza_l_sValue = callaza_l_sboValidValue.Value;
						// _sNewSorting holds the value that m_SortTableGetVV returned through its
						// ref argument. Choosing that entry activates menu item 4869 under a
						// freeze instead of sorting; every other entry is applied as the name of a
						// stored sorting.
						if (callaza_l_sValue == _sNewSorting)
						{
							// Named like a field but declared locally; it records whether
							// Freeze(true) succeeded, so the finally block only unfreezes a form
							// it froze.
							bool callaza_i_bFreezed = false;
							try
							{
								CALLAZA_p_SboForm.Freeze(true); callaza_i_bFreezed = true;
								CALLAZA_p_SboApplication.ActivateMenuItem("4869");
							}
							finally
							{
								if (callaza_i_bFreezed) CALLAZA_p_SboForm.Freeze(false);
							}
						}
						else
						{
							// Sorting needs the loaded table. Before CALLAZA_m_LoadForm has filled
							// it, the choice is ignored.
							if (callaza_i_dtMatrixFakt != null)
								CALLAZA_m_SortTable996(callaza_l_sValue);
						}
						break;
				}
			}
			catch { }

			base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion

		#region CALLAZA_m_CLICK_BeforeActionFALSE
		/// <summary>
		/// A click in the Col12 tick column copies S_Spr from the matrix for every row, not only
		/// the clicked one, and then shows the new total of ticked rows. Any cell value other than
		/// Y is stored as N.
		/// </summary>
		protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				if (pVal.Row > 0 && pVal.ItemUID == "CALLAZA_MFakt" && pVal.ColUID == "Col12")
				{
					int Rows = callaza_i_sboMatrixFakt.RowCount;
					for (int i = 1; i <= Rows; i++)
					{
						callaza_i_dtMatrixFakt.Rows[i - 1]["S_Spr"] = (callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col12", i) == "Y") ? "Y" : "N";
					}
					
					decimal val = CALLAZA_m_GetSelectedInvoicesValue();
					CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESumar", CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(val.ToString()));
				}
			}
			catch { }

			base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion

		#region CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionTRUE
		/// <summary>
		/// Before the Col2 link opens, the target of the whole column is set from the first two
		/// characters of Col6 in the pressed row. JX rows open a G/L account and every other prefix
		/// opens a business partner.
		/// </summary>
		protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				switch (pVal.ItemUID)
				{
					case "CALLAZA_MFakt":	
						if (pVal.Row > 0 && pVal.ColUID == "Col2")
						{
							string callaza_l_sFakType = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col6", pVal.Row).Substring(0, 2);
							Column callaza_l_sboMatrixColumn = callaza_i_sboMatrixFakt.Columns.Item("Col2");
							LinkedButton callaza_l_objButton = (LinkedButton)callaza_l_sboMatrixColumn.ExtendedObject;
							switch (callaza_l_sFakType)
							{
								case "JX":
									callaza_l_objButton.LinkedObject = BoLinkedObject.lf_GLAccounts;
									break;
								default:
									callaza_l_objButton.LinkedObject = BoLinkedObject.lf_BusinessPartner;
									break;
							}
						}
						break;
				}
			}
			catch { }

			base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}
		#endregion

		#region CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE
		/// <summary>
		/// Col6 links are resolved by hand after the click. The two-letter prefix of Col6 selects
		/// the object type. The document key from Col6_1 is put into CALLAZA_EDEB, the CALLAZA_NDEB
		/// link button is pointed at that object and its type string, and a double click on the
		/// button opens the document. Unknown prefixes do nothing.
		/// </summary>
		protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				switch (pVal.ItemUID)
				{
					case "CALLAZA_MFakt":
						if (pVal.Row > 0 && pVal.ColUID == "Col6")
						{
							string callaza_l_sColVal = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col6", pVal.Row);
							string callaza_l_sFakType = callaza_l_sColVal.Substring(0, 2);
							string callaza_l_sFakEntry = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col6_1", pVal.Row);
							BoLinkedObject callaza_l_sObjType;
							switch (callaza_l_sFakType)
							{
								case "FA":
									callaza_l_sObjType = BoLinkedObject.lf_PurchaseInvoice;
									CALLAZA_p_Items["CALLAZA_EDEB"].CALLAZA_p_ValueConverted = callaza_l_sFakEntry;
									CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(CALLAZA_p_SboForm, "CALLAZA_NDEB", callaza_l_sObjType, "18");
									CALLAZA_p_Items["CALLAZA_NDEB"].CALLAZA_p_SboItem.Click(BoCellClickType.ct_Double);
									break;
								// ZP is the only prefix that bypasses CALLAZA_NDEB; it hands the
								// whole Col6 text to CALLAZA_m_LinkToDocumentsSpec.
								case "ZP":
									CALLAZA_p_Bussiness.CALLAZA_m_LinkToDocumentsSpec(callaza_l_sColVal);
									break;
								case "PF":
								case "PZ":
									callaza_l_sObjType = BoLinkedObject.lf_Drafts;
									CALLAZA_p_Items["CALLAZA_EDEB"].CALLAZA_p_ValueConverted = callaza_l_sFakEntry;
									CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(CALLAZA_p_SboForm, "CALLAZA_NDEB", callaza_l_sObjType, "112");
									CALLAZA_p_Items["CALLAZA_NDEB"].CALLAZA_p_SboItem.Click(BoCellClickType.ct_Double);
									break;
								case "JE":
								case "JX":
									callaza_l_sObjType = BoLinkedObject.lf_JournalPosting;
									CALLAZA_p_Items["CALLAZA_EDEB"].CALLAZA_p_ValueConverted = callaza_l_sFakEntry;
									CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(CALLAZA_p_SboForm, "CALLAZA_NDEB", callaza_l_sObjType, "30");
									CALLAZA_p_Items["CALLAZA_NDEB"].CALLAZA_p_SboItem.Click(BoCellClickType.ct_Double);
									break;
								case "OF":
									callaza_l_sObjType = BoLinkedObject.lf_Invoice;
									CALLAZA_p_Items["CALLAZA_EDEB"].CALLAZA_p_ValueConverted = callaza_l_sFakEntry;
									CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(CALLAZA_p_SboForm, "CALLAZA_NDEB", callaza_l_sObjType, "13");
									CALLAZA_p_Items["CALLAZA_NDEB"].CALLAZA_p_SboItem.Click(BoCellClickType.ct_Double);
									break;
								case "OD":
									callaza_l_sObjType = BoLinkedObject.lf_InvoiceCreditMemo;
									CALLAZA_p_Items["CALLAZA_EDEB"].CALLAZA_p_ValueConverted = callaza_l_sFakEntry;
									CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(CALLAZA_p_SboForm, "CALLAZA_NDEB", callaza_l_sObjType, "14");
									CALLAZA_p_Items["CALLAZA_NDEB"].CALLAZA_p_SboItem.Click(BoCellClickType.ct_Double);
									break;
								case "DP":
									callaza_l_sObjType = BoLinkedObject.lf_Receipt;
									CALLAZA_p_Items["CALLAZA_EDEB"].CALLAZA_p_ValueConverted = callaza_l_sFakEntry;
									CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(CALLAZA_p_SboForm, "CALLAZA_NDEB", callaza_l_sObjType, "24");
									CALLAZA_p_Items["CALLAZA_NDEB"].CALLAZA_p_SboItem.Click(BoCellClickType.ct_Double);
									break;
								case "PC":
									callaza_l_sObjType = BoLinkedObject.lf_PurchaseInvoiceCreditMemo;
									CALLAZA_p_Items["CALLAZA_EDEB"].CALLAZA_p_ValueConverted = callaza_l_sFakEntry;
									CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(CALLAZA_p_SboForm, "CALLAZA_NDEB", callaza_l_sObjType, "19");
									CALLAZA_p_Items["CALLAZA_NDEB"].CALLAZA_p_SboItem.Click(BoCellClickType.ct_Double);
									break;
								// CU and CS share lf_CorrectionInvoice and differ only in the
								// object type string passed with it.
								case "CU":
									callaza_l_sObjType = BoLinkedObject.lf_CorrectionInvoice;
									CALLAZA_p_Items["CALLAZA_EDEB"].CALLAZA_p_ValueConverted = callaza_l_sFakEntry;
									CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(CALLAZA_p_SboForm, "CALLAZA_NDEB", callaza_l_sObjType, "163");
									CALLAZA_p_Items["CALLAZA_NDEB"].CALLAZA_p_SboItem.Click(BoCellClickType.ct_Double);
									break;
								case "CS":
									callaza_l_sObjType = BoLinkedObject.lf_CorrectionInvoice;
									CALLAZA_p_Items["CALLAZA_EDEB"].CALLAZA_p_ValueConverted = callaza_l_sFakEntry;
									CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(CALLAZA_p_SboForm, "CALLAZA_NDEB", callaza_l_sObjType, "165");
									CALLAZA_p_Items["CALLAZA_NDEB"].CALLAZA_p_SboItem.Click(BoCellClickType.ct_Double);
									break;
							}
						}
						break;
				}
			}
			catch { }

			base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion

		#region CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE
		/// <summary>
		/// Pressing CALLAZA_NGLAc first checks the oChartOfAccounts permission. A denial cancels
		/// the press and skips the base handler; an exception thrown by the check leaves
		/// BubbleEvent at its initial true.
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;

			try
			{
				switch (pVal.ItemUID)
				{
					case "CALLAZA_NGLAc":
						BubbleEvent = CALLAZA_p_Bussiness.CALLAZA_m_ObjectPermission("oChartOfAccounts", true);
						break;
				}
			}
			catch { }

			if (BubbleEvent) base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}
		#endregion

		#region CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE
		/// <summary>
		/// Handles the form's buttons. The file and draft buttons follow one pattern: check the
		/// ticked rows, check the demo limits, write the rows to the staging table under a series,
		/// ask for confirmation, then either finish or undo the staging rows. An exception anywhere
		/// is shown in a message box, and the base handler still runs.
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				switch (pVal.ItemUID)
				{
					// Item 3 produces the bank file. CALLAZA_m_PrepareDataToBank runs in draft
					// mode when a draft series was passed in, and then reuses that series instead
					// of allocating a new one.
					case "3":
						if (CALLAZA_m_Test())
						{
							if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_i_sErrMsg))
							{
								if (CALLAZA_m_PrepareDataToBank(callaza_i_sSeriesPD != ""))
								{
									callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
									// Answer 1 is the Yes button. Any other answer undoes the
									// staging rows in the else branch below.
									if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
									{
										// Zjednotenie series
										if (callaza_i_sSeriesPD != "")
										{
											// The draft series is kept as received before it may
											// be replaced. A comma means several series; template
											// 12 reduces them to one value, which then serves both
											// as the draft series and as the series for the file.
											callaza_i_sSeriesPDold = callaza_i_sSeriesPD;
											if (callaza_i_sSeriesPD.IndexOf(",") > -1)
											{
												string callaza_l_sQuery = callaza_i_sSelectZjednotSeries.Replace("callaza_parameter1", callaza_i_sSeriesPD);
												callaza_i_sSeriesPD = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sQuery);
												callaza_i_sSeries = callaza_i_sSeriesPD;
											}
										}

										string callaza_l_sICO = "";
										// Formats C04O and C05O also need a 10-digit number taken
										// from the CALLAZA_EBanka text. It is the part before the
										// first slash, with anything up to a dash removed,
										// left-padded with zeros: 12-3456/7 gives 12-3456, then
										// 3456, then 0000003456. A text without a slash throws,
										// and the outer catch reports it.
										if (callaza_i_sStrOut == "C04O" || callaza_i_sStrOut == "C05O")
										{
											callaza_l_sICO = CALLAZA_p_Items["CALLAZA_EBanka"].CALLAZA_p_ValueConverted;
											callaza_l_sICO = callaza_l_sICO.Substring(0, callaza_l_sICO.IndexOf("/"));
											if (callaza_l_sICO.IndexOf("-") > -1)
												callaza_l_sICO = callaza_l_sICO.Substring(callaza_l_sICO.IndexOf("-") + 1);
											callaza_l_sICO = callaza_l_sICO.PadLeft(10, '0');
										}
										bool callaza_l_bQueryError = false;
										// The parent's grouped flag and the output format decide
										// the file layout. callaza_l_bQueryError reports a failed
										// database step separately from the file result, and it
										// alone decides below between undoing the staging rows and
										// closing the form.
										bool callaza_l_bFileCreated = CALLAZA_p_Bussiness.CALLAZA_m_CreateFileToBank(
											callaza_i_sMet, 
											callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_HGrp"].ToString() == "Y", 
											"PLN", 
											callaza_i_sStrOut, 
											callaza_i_sSeries, 
											callaza_l_sICO, 
											out callaza_l_bQueryError);

										// Only after the file exists are the draft series' staging
										// rows deleted, with 8 as the second parameter. The
										// payment order is printed when CALLAZA_HPrPap was Y, and
										// the payment advice only for grouped output with
										// CALLAZA_HPA set.
										if (callaza_l_bFileCreated)
										{
											// zmazanie dokladov z docasnej tabulky
											if (callaza_i_sSeriesPD != "")
											{
												string callaza_l_sQuery_del = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter1", callaza_i_sSeriesPD);
												callaza_l_sQuery_del = callaza_l_sQuery_del.Replace("callaza_parameter2", "8");
												CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sQuery_del);
											}
											if (callaza_i_bPrPap)
												CALLAZA_m_TlacPrikaz(callaza_i_sSeries);
											if (callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_HGrp"].ToString() == "Y" && callaza_i_bPA)
												CALLAZA_m_TlacPlatAviza(callaza_i_sSeries);
										}
										// After a database error, rows of a draft series are reset
										// through template 10 (empty second parameter, 8 as the
										// third). Rows of a newly allocated series are deleted
										// with 0 as the second parameter, the Finished value
										// CALLAZA_m_PrepareDataToBank writes into them.
										if (callaza_l_bQueryError)
										{
											// zrusenie dokladov v docasnej tabulke
											if (callaza_i_sSeriesPD != "")
											{
												string callaza_l_sQuery_UPD = callaza_i_sSelectUpdateBABO1.Replace("callaza_parameter1", callaza_i_sSeriesPD);
												callaza_l_sQuery_UPD = callaza_l_sQuery_UPD.Replace("callaza_parameter2", "");
												callaza_l_sQuery_UPD = callaza_l_sQuery_UPD.Replace("callaza_parameter3", "8");
												CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sQuery_UPD);
											}
											else if (callaza_i_sSeries != "")
											{
												string callaza_l_sQuery_DEL = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter1", callaza_i_sSeries);
												callaza_l_sQuery_DEL = callaza_l_sQuery_DEL.Replace("callaza_parameter2", "0");
												CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sQuery_DEL);
											}
										}
										else
										{
											// Reached whenever no query error was reported, even
											// when no file was created. The parent learns through
											// CALLAZA_p_ActiveFDPLN whether a draft series was
											// handled, and the form closes.
											callaza_i_clsFVPLN.CALLAZA_p_ActiveFDPLN = (callaza_i_sSeriesPD != "");
											CALLAZA_p_SboForm.Close();
										}
									}
									else
									{
										// zrusenie dokladov v docasnej tabulke
										if (callaza_i_sSeriesPD != "")
										{
											// Refusing the confirmation undoes the staging rows
											// the same way as a query error does.
											string callaza_l_sQuery_UPD = callaza_i_sSelectUpdateBABO1.Replace("callaza_parameter1", callaza_i_sSeriesPD);
											callaza_l_sQuery_UPD = callaza_l_sQuery_UPD.Replace("callaza_parameter2", "");
											callaza_l_sQuery_UPD = callaza_l_sQuery_UPD.Replace("callaza_parameter3", "8");
											CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sQuery_UPD);
										}
										else if (callaza_i_sSeries != "")
										{
											string callaza_l_sQuery_DEL = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter1", callaza_i_sSeries);
											callaza_l_sQuery_DEL = callaza_l_sQuery_DEL.Replace("callaza_parameter2", "0");
											CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sQuery_DEL);
										}
									}
								}
							}
							else CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
						}
						break;
					// CALLAZA_BPDS saves the ticked rows as a draft. They are staged under a newly
					// allocated series and passed to CALLAZA_m_CreateDraft. The order is printed
					// only when the draft was created and printing is on, but after Yes the form
					// closes either way.
					case "CALLAZA_BPDS":
						if (CALLAZA_m_Test())
						{
							if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_i_sErrMsg))
							{
								if (CALLAZA_m_PrepareDataToBank(false))
								{
									callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_04");
									if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
									{
										if (CALLAZA_p_Bussiness.CALLAZA_m_CreateDraft(callaza_i_sSeries) && callaza_i_bPrPap)
											CALLAZA_m_TlacPrikaz(callaza_i_sSeries);
										callaza_i_clsFVPLN.CALLAZA_p_ActiveFDPLN = true;
										CALLAZA_p_SboForm.Close();
									}
									else
									{
										// zrusenie dokladov v docasnej tabulke
										if (callaza_i_sSeries != "")
										{
											// On No, the rows just staged under the new series are
											// deleted again, with 0 as the second parameter.
											string callaza_l_sQuery_DEL = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter1", callaza_i_sSeries);
											callaza_l_sQuery_DEL = callaza_l_sQuery_DEL.Replace("callaza_parameter2", "0");
											CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sQuery_DEL);
										}
									}
								}
							}
							else CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
						}
						break;
					// CALLAZA_BPDC is enabled only when a draft series was passed in. After
					// confirmation it deletes that series' staging rows (8 as the second
					// parameter) and closes the form; the matrix ticks are not used.
					case "CALLAZA_BPDC":
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_05");
						if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
						{
							if (callaza_i_sSeriesPD != "")
							{
								string callaza_l_sQuery_DEL = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter1", callaza_i_sSeriesPD);
								callaza_l_sQuery_DEL = callaza_l_sQuery_DEL.Replace("callaza_parameter2", "8");
								CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sQuery_DEL);
							}
							callaza_i_clsFVPLN.CALLAZA_p_ActiveFDPLN = true;
							CALLAZA_p_SboForm.Close();
						}
						break;
					case "4":
						CALLAZA_p_SboForm.Close();
						break;
					// Ticks every table row, rebuilds the matrix from the table and shows the
					// total. Rows are not checked here; CALLAZA_m_Test checks them when a file or
					// draft is requested. As after every rebuild in this class, the matrix wrapper
					// is fetched again before its cell helpers are used.
					case "5":
						// Vybrat vsetky
						if (callaza_i_sboMatrixFakt.RowCount > 0)
						{
							CALLAZA_p_SboForm.Freeze(true);
							int Rows = callaza_i_sboMatrixFakt.RowCount;
							for (int i = 1; i <= Rows; i++)
							{
								callaza_i_dtMatrixFakt.Rows[i - 1]["S_Spr"] = "Y";
							}
							CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_p_SboForm, ref callaza_i_sboMatrixFakt, ref callaza_i_dtMatrixFakt, false);
							callaza_i_clsMatrixFakt = CALLAZA_p_Matrixes["CALLAZA_MFakt"];
							decimal val = CALLAZA_m_GetSelectedInvoicesValue();
							CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESumar", CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(val.ToString()));
							CALLAZA_p_SboForm.Freeze(false);
							CALLAZA_p_SboForm.Update();
						}
						break;
					// Unticks every row. The total is set to 0 directly instead of being summed.
					case "6":
						// Zrusit vybranie
						if (callaza_i_sboMatrixFakt.RowCount > 0)
						{
							CALLAZA_p_SboForm.Freeze(true);
							int Rows = callaza_i_sboMatrixFakt.RowCount;
							for (int i = 1; i <= Rows; i++)
							{
								callaza_i_dtMatrixFakt.Rows[i - 1]["S_Spr"] = "N";
							}
							CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_p_SboForm, ref callaza_i_sboMatrixFakt, ref callaza_i_dtMatrixFakt, false);
							callaza_i_clsMatrixFakt = CALLAZA_p_Matrixes["CALLAZA_MFakt"];
							CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESumar", "0");
							CALLAZA_p_SboForm.Freeze(false);
							CALLAZA_p_SboForm.Update();
						}
						break;
					// Opens CALLAZA_FDSRTT after preparing the activation handshake: Activated
					// becomes true and both results false, so FORM_ACTIVATE acts only after a
					// result is reported and Activated has been cleared.
					case "CALLAZA_BSrt":
						callaza_i_bActivatedSRTT = true;
						callaza_i_bSelectedSRTT = false;
						callaza_i_bCanceledSRTT = false;
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSRTT", this, true);
						break;
				}
			}
			catch (Exception err)
			{
				CALLAZA_p_SboApplication.MessageBox(err.Message);
			}

			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion

		#region CALLAZA_m_GRID_SORT_BeforeActionFALSE
		/// <summary>
		/// A sort by a column title whose UID was collected in _alSortMatrix reorders the matrix,
		/// so CALLAZA_m_SortMatrix reads it back into the table. Without this, table row i-1 would
		/// no longer describe matrix row i, and later cell edits would be written to the wrong
		/// document.
		/// </summary>
		protected override void CALLAZA_m_GRID_SORT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				if (_alSortMatrix.Contains(pVal.ColUID))
				{
					CALLAZA_m_SortMatrix();
				}
			}
			catch { }

			base.CALLAZA_m_GRID_SORT_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion

		#endregion


		#region Methods

		#region CALLAZA_m_LoadForm
		/// <summary>Naplni danymi pocetny stav formulara</summary>
		private void CALLAZA_m_LoadForm()
		{
			// Builds the initial state in a fixed order: parent parameters, header data, output
			// format, column choices driven by settings, the document query with its filters, the
			// table and matrix, and finally the editability of the bank columns. Any exception
			// stops the load at that point and is shown in a message box.
			try
			{
				// All six toolbar switches are turned off.
				CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

				CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_i_sSumDec);

				// Every filter comes as text from the parent CALLAZA_FVPLN's form parameters. Only
				// the partner code bounds get their single quotes doubled, because they are placed
				// inside N'...' literals further down.
				callaza_i_sMet = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_CMet"].ToString();
				string callaza_l_sDatOd = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_EDatOd"].ToString();
				string callaza_l_sDatDo = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_EDatDo"].ToString();
				string callaza_l_sDod = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_HDod"].ToString();
				string callaza_l_sOdbOd = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_EDodOd"].ToString().Replace("'", "''");
				string callaza_l_sOdbDo = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_EDodDo"].ToString().Replace("'", "''");
				string callaza_l_sSkupOd = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_CSkup"].ToString();
				string callaza_l_sOdb = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_HOdb"].ToString();
				string callaza_l_sCardCodeOd = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_EOdbOd"].ToString().Replace("'", "''");
				string callaza_l_sCardCodeDo = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_EOdbDo"].ToString().Replace("'", "''");
				string callaza_l_sSkupOdOdb = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_CSkupO"].ToString();
				bool callaza_l_bPob = (callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_HPob"].ToString() == "Y");
				string callaza_l_sPob = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_EPob"].ToString();
				string callaza_l_sCastOd = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_ECasOd"].ToString();
				string callaza_l_sCastDo = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_ECasDo"].ToString();
				string callaza_l_sMena = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_CMen"].ToString();
				bool callaza_l_bFltPM = (callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_HFltPM"].ToString() == "Y");
				string callaza_l_sUcetOd = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_CUcOd"].ToString();
				string callaza_l_sUcetDo = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_CUcDo"].ToString();
				string callaza_l_sProjektOd = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_CPrjOd"].ToString();
				string callaza_l_sProjektDo = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_CPrjDo"].ToString();
				callaza_i_bDle = (callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_HDle"].ToString() == "Y");
				callaza_i_sDSpl = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_EDSpl"].ToString();
				callaza_i_bPrPap = (callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_HPrPap"].ToString() == "Y");
				callaza_i_bPA = (callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_HPA"].ToString() == "Y");

				// A non-empty CALLAZA_CPD means an existing draft series is reopened: the
				// draft-save button is disabled, the draft-cancel button enabled, and
				// CALLAZA_HPNAK chooses between templates 7 and 71. Without a series the buttons
				// are reversed and callaza_i_bPNAK keeps its default of true.
				callaza_i_sSeriesPD = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_CPD"].ToString();
				if (callaza_i_sSeriesPD != "")
				{
					CALLAZA_p_Items["CALLAZA_BPDS"].CALLAZA_p_SboItem.Enabled = false;
					CALLAZA_p_Items["CALLAZA_BPDC"].CALLAZA_p_SboItem.Enabled = true;

					callaza_i_bPNAK = (callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_HPNAK"].ToString() == "Y");
				}
				else
				{
					CALLAZA_p_Items["CALLAZA_BPDS"].CALLAZA_p_SboItem.Enabled = true;
					CALLAZA_p_Items["CALLAZA_BPDC"].CALLAZA_p_SboItem.Enabled = false;
				}
				// The local currency fills callaza_parameter1 of the matrix templates, and the
				// chosen currency fills callaza_parameter2.
				string callaza_l_sMena_all = CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;
				string callaza_l_sPomSelect;
				callaza_l_sPomSelect = callaza_i_sSelectForm.Replace("callaza_parameter1", callaza_i_sMet);
				callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameter2", callaza_l_sMena);
				
				// The header record is loaded and positioned first, so CALLAZA_EStr and the other
				// items read below show its values.
				CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_l_sPomSelect);
				CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

				callaza_i_sStr = CALLAZA_p_Items["CALLAZA_EStr"].CALLAZA_p_ValueConverted;
				// CALLAZA_EStr holds a form code and a bank code separated by ';'. Fewer than two
				// parts throw and end the load. For example, C05;1234 gives FormCodeO C05 and
				// BankCode 1234, and the output format callaza_i_sStrOut becomes C05O.
				string[] callaza_l_sSplitStr = callaza_i_sStr.Split(';');
				callaza_i_htStr.Add("FormCodeO", callaza_l_sSplitStr[0]);
				callaza_i_htStr.Add("BankCode", callaza_l_sSplitStr[1]);
				callaza_i_htStr.Add("FormCodeI", "");

				// priprava strOut
				callaza_i_sStrOut = "";
				callaza_i_sStrOut += callaza_i_htStr["FormCodeO"].ToString();
				callaza_i_sStrOut += 'O';

				// priprava querry na ziskanie CurrType
				callaza_l_sPomSelect = callaza_i_sSelectCurrType.Replace("callaza_parameter1", callaza_i_sStrOut);
				callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameter2", callaza_i_htStr["BankCode"].ToString());

				// The currency type of this format and bank drives the whole form. Z sets
				// callaza_i_bZahrMet and G sets callaza_i_bVseobMet. Any other value, including
				// the T that CALLAZA_m_PrepareDataToBank checks for, leaves both false and selects
				// the account-number path instead of IBAN.
				string callaza_l_sCurrType = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sPomSelect);
				callaza_i_htStr.Add("CurrType", callaza_l_sCurrType);
				callaza_i_bZahrMet = (callaza_l_sCurrType == "Z");
				callaza_i_bVseobMet = (callaza_l_sCurrType == "G");

				callaza_i_sboMatrixFakt = (Matrix)CALLAZA_p_SboForm.Items.Item("CALLAZA_MFakt").Specific;
				if (callaza_i_bZahrMet) callaza_i_sboMatrixFakt.Columns.Item("Col18").TitleObject.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_02");
				// The note length limit depends on the output format: 35 characters for the listed
				// formats and 20 for D01O. Any other format gets 0, which also hides the Col11
				// charge column and later forces every note setting to '-'.
				switch (callaza_i_sStrOut)
				{
					case "K01O":
					case "G01O":
					case "G02O":
					case "G03O":
					case "V01O":
					case "V02O":
					case "M01O":
					case "M03O":
					case "M02O":
					case "M04O":
					case "A01O":
					case "C01O":
					case "C02O":
					case "D02O":
					case "C03O":
					case "S01O":
					case "C04O":
					case "C05O":
					case "S02O":
					case "G04O":
					case "C06O":
					case "C07O":
					case "S03O":
						callaza_i_iPoznMaxLength = 35;
						break;
					case "D01O":
						callaza_i_iPoznMaxLength = 20;
						break;
					default:
						callaza_i_iPoznMaxLength = 0;
						callaza_i_sboMatrixFakt.Columns.Item("Col11").Visible = false;
						break;
				}

				// These settings name optional columns to read symbols and notes from. An empty
				// setting becomes '-', the marker every later check tests for 'not configured'.
				// The configured names are placed into the SQL as T0.<name> or T01.<name>.
				callaza_i_sICPD = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_ICPD"].ToString();
				callaza_i_sICPD = (callaza_i_sICPD == "") ? "-" : callaza_i_sICPD;
				callaza_i_sKS = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_KS"].ToString();
				callaza_i_sKS = (callaza_i_sKS == "") ? "-" : callaza_i_sKS;
				callaza_i_sSS = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_SS"].ToString();
				callaza_i_sSS = (callaza_i_sSS == "") ? "-" : callaza_i_sSS;
				// With a limit of 0 notes are never read, so the note column stays hidden and
				// CALLAZA_m_MarkEnabled skips the length check.
				if (callaza_i_iPoznMaxLength > 0)
				{
					callaza_i_sPozn = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_POZN"].ToString();
					callaza_i_sPozn = (callaza_i_sPozn == "") ? "-" : callaza_i_sPozn;
				}
				else
				{
					callaza_i_sPozn = "-";
				}
				// The day shift is stored negated because it becomes a DATEADD offset: a setting
				// of 3 becomes -3, moving each due date three days earlier. Any value other than 0
				// also makes validation compare against Col8_1 instead of Col8.
				_sZDS = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_ZDS"].ToString();
				_sZDS = (CALLAZA_m_ParseInt(_sZDS) * -1).ToString();
				// Each of these flags is compared with Y. Together they decide which document
				// kinds the query includes and which further setting groups are read.
				string callaza_l_sDPSplU = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_PZD"].ToString();

				string callaza_l_sDPSplPD = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_PD"].ToString();
				string callaza_l_sDPSplDP = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_DP"].ToString();
				string callaza_l_sDPSplJE = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_JE"].ToString();
				string callaza_l_sDPSplJEX = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_JEX"].ToString();

				// The 30 group of settings is read only when JE or JEX documents are enabled;
				// otherwise every member is '-'.
				if (callaza_l_sDPSplJE == "Y" || callaza_l_sDPSplJEX == "Y")
				{
					callaza_i_sKS30 = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_KS30"].ToString();
					callaza_i_sKS30 = (callaza_i_sKS30 == "") ? "-" : callaza_i_sKS30;
					callaza_i_sSS30 = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_SS30"].ToString();
					callaza_i_sSS30 = (callaza_i_sSS30 == "") ? "-" : callaza_i_sSS30;
					if (callaza_i_iPoznMaxLength > 0)
					{
						callaza_i_sPozn30 = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_POZN30"].ToString();
						callaza_i_sPozn30 = (callaza_i_sPozn30 == "") ? "-" : callaza_i_sPozn30;
					}
					else
					{
						callaza_i_sPozn30 = "-";
					}
					callaza_i_sKB30 = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_KB30"].ToString();
					callaza_i_sKB30 = (callaza_i_sKB30 == "") ? "-" : callaza_i_sKB30;
					callaza_i_sAC30 = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_AC30"].ToString();
					callaza_i_sAC30 = (callaza_i_sAC30 == "") ? "-" : callaza_i_sAC30;
					callaza_i_sIB30 = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_IB30"].ToString();
					callaza_i_sIB30 = (callaza_i_sIB30 == "") ? "-" : callaza_i_sIB30;
					callaza_i_sBP30 = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_BP30"].ToString();
					callaza_i_sBP30 = (callaza_i_sBP30 == "") ? "-" : callaza_i_sBP30;
				}
				else
				{
					callaza_i_sKS30 = "-";
					callaza_i_sSS30 = "-";
					callaza_i_sPozn30 = "-";
					callaza_i_sKB30 = "-";
					callaza_i_sAC30 = "-";
					callaza_i_sIB30 = "-";
					callaza_i_sBP30 = "-";
				}
				// The 24 group is read only when DP is enabled.
				if (callaza_l_sDPSplDP == "Y") // zalohove faktury
				{
					callaza_i_sKS24 = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_KS24"].ToString();
					callaza_i_sKS24 = (callaza_i_sKS24 == "") ? "-" : callaza_i_sKS24;
					callaza_i_sSS24 = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_SS24"].ToString();
					callaza_i_sSS24 = (callaza_i_sSS24 == "") ? "-" : callaza_i_sSS24;
					if (callaza_i_iPoznMaxLength > 0)
					{
						callaza_i_sPozn24 = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_POZN24"].ToString();
						callaza_i_sPozn24 = (callaza_i_sPozn24 == "") ? "-" : callaza_i_sPozn24;
					}
					else
					{
						callaza_i_sPozn24 = "-";
					}
					callaza_i_sKB24 = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_KB24"].ToString();
					callaza_i_sKB24 = (callaza_i_sKB24 == "") ? "-" : callaza_i_sKB24;
					callaza_i_sAC24 = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_AC24"].ToString();
					callaza_i_sAC24 = (callaza_i_sAC24 == "") ? "-" : callaza_i_sAC24;
					callaza_i_sIB24 = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_IB24"].ToString();
					callaza_i_sIB24 = (callaza_i_sIB24 == "") ? "-" : callaza_i_sIB24;
					callaza_i_sBP24 = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_BP24"].ToString();
					callaza_i_sBP24 = (callaza_i_sBP24 == "") ? "-" : callaza_i_sBP24;
				}
				else
				{
					callaza_i_sKS24 = "-";
					callaza_i_sSS24 = "-";
					callaza_i_sPozn24 = "-";
					callaza_i_sKB24 = "-";
					callaza_i_sAC24 = "-";
					callaza_i_sIB24 = "-";
					callaza_i_sBP24 = "-";
				}
				// The PD group has only the bank, account and IBAN overrides.
				if (callaza_l_sDPSplPD == "Y")
				{
					callaza_i_sKBPD = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_KBPD"].ToString();
					callaza_i_sKBPD = (callaza_i_sKBPD == "") ? "-" : callaza_i_sKBPD;
					callaza_i_sACPD = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_ACPD"].ToString();
					callaza_i_sACPD = (callaza_i_sACPD == "") ? "-" : callaza_i_sACPD;
					callaza_i_sIBPD = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_IBPD"].ToString();
					callaza_i_sIBPD = (callaza_i_sIBPD == "") ? "-" : callaza_i_sIBPD;
				}
				else
				{
					callaza_i_sKBPD = "-";
					callaza_i_sACPD = "-";
					callaza_i_sIBPD = "-";
				}

				// Nahra validne hodnoty
				_sboCSrt = (ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CSrt").Specific;
				// The sort combo shows descriptions only. m_SortTableManage(true) fills it,
				// selects the stored default and returns the text that ends the query as its ORDER
				// BY clause.
				_sboCSrt.ExpandType = BoExpandType.et_DescriptionOnly;

				string callaza_l_sSortCol = m_SortTableManage(true);

				// Naplni maticu
				if (callaza_i_sSeriesPD != "")
				{
					// Draft path. The draft templates only receive the series, the local currency
					// and -1 for callaza_parameterA, and the settings just decide which of Col17
					// to Col20 are shown (non-zero width) and editable. The date, partner and
					// range filters below are skipped, because the series already defines the
					// rows.
					if (!callaza_i_bPNAK)
						callaza_l_sPomSelect = callaza_i_sSelectMatrixPD_N.Replace("callaza_parameter0", callaza_i_sSeriesPD);
					else
						callaza_l_sPomSelect = callaza_i_sSelectMatrixPD.Replace("callaza_parameter0", callaza_i_sSeriesPD);
					
					callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameter1", callaza_l_sMena_all);

					callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterA", "-1");

					if (callaza_i_sICPD == "-")
					{
						callaza_i_sboMatrixFakt.Columns.Item("Col17").Width = 0;
						callaza_i_sboMatrixFakt.Columns.Item("Col17").Editable = false;
					}
					else
					{
						callaza_i_sboMatrixFakt.Columns.Item("Col17").Width = 60;
						callaza_i_sboMatrixFakt.Columns.Item("Col17").Editable = true;
					}
					
					if ((callaza_i_sKS == "-") && (callaza_i_sKS30 == "-") && (callaza_i_sKS24 == "-"))
					{
						callaza_i_sboMatrixFakt.Columns.Item("Col18").Width = 0;
						callaza_i_sboMatrixFakt.Columns.Item("Col18").Editable = false;
					}
					else
					{
						callaza_i_sboMatrixFakt.Columns.Item("Col18").Width = 40;
						callaza_i_sboMatrixFakt.Columns.Item("Col18").Editable = true;
					}

					if ((callaza_i_sSS == "-") && (callaza_i_sSS30 == "-") && (callaza_i_sSS24 == "-"))
					{
						callaza_i_sboMatrixFakt.Columns.Item("Col19").Width = 0;
						callaza_i_sboMatrixFakt.Columns.Item("Col19").Editable = false;
					}
					else
					{
						callaza_i_sboMatrixFakt.Columns.Item("Col19").Width = 60;
						callaza_i_sboMatrixFakt.Columns.Item("Col19").Editable = true;
					}

					if ((callaza_i_sPozn == "-") && (callaza_i_sPozn30 == "-") && (callaza_i_sPozn24 == "-"))
					{
						callaza_i_sboMatrixFakt.Columns.Item("Col20").Width = 0;
						callaza_i_sboMatrixFakt.Columns.Item("Col20").Editable = false;
					}
					else
					{
						callaza_i_sboMatrixFakt.Columns.Item("Col20").Width = 80;
						callaza_i_sboMatrixFakt.Columns.Item("Col20").Editable = true;
					}
				}
				else
				{
					// Non-draft path. Each optional-column placeholder gets nothing, with the
					// matrix column hidden, when no source is configured, and otherwise a SQL
					// expression reading the configured column. callaza_parameter6 and B carry the
					// internal number, 7/C/R the constant symbol, 8/D/S the specific symbol and
					// G/H/T the note. Within each trio the sources are the document, T01 (the 30
					// group) and the 24 group.
					if (!callaza_l_bFltPM)
					{
						callaza_l_sPomSelect = callaza_i_sSelectMatrixPM.Replace("callaza_parameter1", callaza_l_sMena_all);
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameter3", callaza_i_sMet);
					}
					else callaza_l_sPomSelect = callaza_i_sSelectMatrixBPM.Replace("callaza_parameter1", callaza_l_sMena_all);
					
					if (callaza_i_sICPD == "-")
					{
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameter6", "");
						callaza_i_sboMatrixFakt.Columns.Item("Col17").Width = 0;
						callaza_i_sboMatrixFakt.Columns.Item("Col17").Editable = false;
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterB", "");
					}
					else
					{
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameter6", "CONVERT(VARCHAR,T0." + callaza_i_sICPD + ") AS S_ICPD,");
						callaza_i_sboMatrixFakt.Columns.Item("Col17").Width = 60;
						callaza_i_sboMatrixFakt.Columns.Item("Col17").Editable = true;
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterB", "'' AS \"S_ICPD\",");
					}

					if ((callaza_i_sKS == "-") && (callaza_i_sKS30 == "-") && (callaza_i_sKS24 == "-"))
					{
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameter7", "");
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterC", "");
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterR", "");
						callaza_i_sboMatrixFakt.Columns.Item("Col18").Width = 0;
						callaza_i_sboMatrixFakt.Columns.Item("Col18").Editable = false;
					}
					else
					{
						callaza_i_sboMatrixFakt.Columns.Item("Col18").Width = 40;
						callaza_i_sboMatrixFakt.Columns.Item("Col18").Editable = true;
						if (callaza_i_sKS != "-")
						{
							// When a constant-symbol source is configured and its value is empty,
							// a literal is used instead: 120 for the Z type, otherwise one of two
							// four-digit values chosen by DocType for documents, and the first of
							// them for the 30 and 24 sources. An unconfigured member of the trio
							// still produces an empty S_KS column.
							if (callaza_i_bZahrMet) callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameter7", "CASE WHEN T0." + callaza_i_sKS + " IS NULL OR CONVERT(VARCHAR,T0." + callaza_i_sKS + ")='' THEN '120' ELSE CONVERT(VARCHAR,T0." + callaza_i_sKS + ") END AS S_KS,");
							else callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameter7", "CASE WHEN T0." + callaza_i_sKS + " IS NULL OR CONVERT(VARCHAR,T0." + callaza_i_sKS + ")='' THEN CASE DocType WHEN 'S' THEN '0308' ELSE '0008' END ELSE CONVERT(VARCHAR,T0." + callaza_i_sKS + ") END AS S_KS,");
						}
						else callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameter7", "'' AS \"S_KS\",");
						if (callaza_i_sKS30 != "-")
						{
							if (callaza_i_bZahrMet) callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterC", "CASE WHEN T01." + callaza_i_sKS30 + " IS NULL OR CONVERT(VARCHAR,T01." + callaza_i_sKS30 + ")='' THEN '120' ELSE CONVERT(VARCHAR,T01." + callaza_i_sKS30 + ") END AS S_KS,");
							else callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterC", "CASE WHEN T01." + callaza_i_sKS30 + " IS NULL OR CONVERT(VARCHAR,T01." + callaza_i_sKS30 + ")='' THEN '0308' ELSE CONVERT(VARCHAR,T01." + callaza_i_sKS30 + ") END AS S_KS,");
						}
						else callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterC", "'' AS \"S_KS\",");
						if (callaza_i_sKS24 != "-")
						{
							if (callaza_i_bZahrMet) callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterR", "CASE WHEN T0." + callaza_i_sKS24 + " IS NULL OR CONVERT(VARCHAR,T0." + callaza_i_sKS24 + ")='' THEN '120' ELSE CONVERT(VARCHAR,T0." + callaza_i_sKS24 + ") END AS S_KS,");
							else callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterR", "CASE WHEN T0." + callaza_i_sKS24 + " IS NULL OR CONVERT(VARCHAR,T0." + callaza_i_sKS24 + ")='' THEN '0308' ELSE CONVERT(VARCHAR,T0." + callaza_i_sKS24 + ") END AS S_KS,");
						}
						else callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterR", "'' AS \"S_KS\",");
					}
					if ((callaza_i_sSS == "-") && (callaza_i_sSS30 == "-") && (callaza_i_sSS24 == "-"))
					{
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameter8", "");
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterD", "");
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterS", "");
						callaza_i_sboMatrixFakt.Columns.Item("Col19").Width = 0;
						callaza_i_sboMatrixFakt.Columns.Item("Col19").Editable = false;
					}
					else
					{
						callaza_i_sboMatrixFakt.Columns.Item("Col19").Width = 60;
						callaza_i_sboMatrixFakt.Columns.Item("Col19").Editable = true;
						// When the configured column is empty, specific symbols default to ten
						// zeros and notes to an empty string.
						if (callaza_i_sSS != "-")
							callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameter8", "CASE WHEN T0." + callaza_i_sSS + " IS NULL OR CONVERT(VARCHAR,T0." + callaza_i_sSS + ")='' THEN '0000000000' ELSE CONVERT(VARCHAR,T0." + callaza_i_sSS + ") END AS S_SS,");
						else callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameter8", "'' AS \"S_SS\",");
						if (callaza_i_sSS30 != "-")
							callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterD", "CASE WHEN T01." + callaza_i_sSS30 + " IS NULL OR CONVERT(VARCHAR,T01." + callaza_i_sSS30 + ")='' THEN '0000000000' ELSE CONVERT(VARCHAR,T01." + callaza_i_sSS30 + ") END AS S_SS,");
						else callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterD", "'' AS \"S_SS\",");
						if (callaza_i_sSS24 != "-")
							callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterS", "CASE WHEN T0." + callaza_i_sSS24 + " IS NULL OR CONVERT(VARCHAR,T0." + callaza_i_sSS24 + ")='' THEN '0000000000' ELSE CONVERT(VARCHAR,T0." + callaza_i_sSS24 + ") END AS S_SS,");
						else callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterS", "'' AS \"S_SS\",");
					}
					if ((callaza_i_sPozn == "-") && (callaza_i_sPozn30 == "-") && (callaza_i_sPozn24 == "-"))
					{
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterG", "");
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterH", "");
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterT", "");
						callaza_i_sboMatrixFakt.Columns.Item("Col20").Width = 0;
						callaza_i_sboMatrixFakt.Columns.Item("Col20").Editable = false;
					}
					else
					{
						callaza_i_sboMatrixFakt.Columns.Item("Col20").Width = 80;
						callaza_i_sboMatrixFakt.Columns.Item("Col20").Editable = true;
						if (callaza_i_sPozn != "-")
							callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterG", "CASE WHEN T0." + callaza_i_sPozn + " IS NULL OR CONVERT(VARCHAR,T0." + callaza_i_sPozn + ")='' THEN '' ELSE CONVERT(VARCHAR,T0." + callaza_i_sPozn + ") END AS S_Pozn,");
						else callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterG", "'' AS \"S_Pozn\",");
						if (callaza_i_sPozn30 != "-")
							callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterH", "CASE WHEN T01." + callaza_i_sPozn30 + " IS NULL OR CONVERT(VARCHAR,T01." + callaza_i_sPozn30 + ")='' THEN '' ELSE CONVERT(VARCHAR,T01." + callaza_i_sPozn30 + ") END AS S_Pozn,");
						else callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterH", "'' AS \"S_Pozn\",");
						if (callaza_i_sPozn24 != "-")
							callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterT", "CASE WHEN T0." + callaza_i_sPozn24 + " IS NULL OR CONVERT(VARCHAR,T0." + callaza_i_sPozn24 + ")='' THEN '' ELSE CONVERT(VARCHAR,T0." + callaza_i_sPozn24 + ") END AS S_Pozn,");
						else callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterT", "'' AS \"S_Pozn\",");
					}

					// Bank code, account, IBAN and payment block for the 30 rows. Without an
					// override, JE rows use the partner defaults from T1 and JX rows an empty
					// string, and both take PayBlock from T01. With an override, JE prefers it and
					// falls back to T1, while JX uses only the override. The bank code is built as
					// BankCode|BankCountr, which CALLAZA_m_MarkEnabled later requires to contain
					// '|'.
					if (callaza_i_sKB30 == "-")
					{
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterM_JE", "T1.BankCode+'|'+T1.BankCountr");
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterM_JX", "''");
					}
					else
					{
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterM_JE", "CASE WHEN ISNULL(T01." + callaza_i_sKB30 + ",'')!='' THEN ISNULL(T01." + callaza_i_sKB30 + ",'') ELSE T1.BankCode+'|'+T1.BankCountr END");
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterM_JX", "ISNULL(T01." + callaza_i_sKB30 + ",'')");
					}
					if (callaza_i_sAC30 == "-")
					{
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterN_JE", "T1.\"DflAccount\"");
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterN_JX", "''");
					}
					else
					{
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterN_JE", "CASE WHEN ISNULL(T01." + callaza_i_sAC30 + ",'')!='' THEN ISNULL(T01." + callaza_i_sAC30 + ",'') ELSE T1.DflAccount END");
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterN_JX", "ISNULL(T01." + callaza_i_sAC30 + ",'')");
					}
					if (callaza_i_sIB30 == "-")
					{
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterO_JE", "T1.\"DflIBAN\"");
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterO_JX", "''");
					}
					else
					{
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterO_JE", "CASE WHEN ISNULL(T01." + callaza_i_sIB30 + ",'')!='' THEN ISNULL(T01." + callaza_i_sIB30 + ",'') ELSE T1.DflIBAN END");
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterO_JX", "ISNULL(T01." + callaza_i_sIB30 + ",'')");
					}
					if (callaza_i_sBP30 == "-")
					{
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterP_JE", "T01.\"PayBlock\"");
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterP_JX", "T01.\"PayBlock\"");
					}
					else
					{
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterP_JE", "UPPER(ISNULL(T01." + callaza_i_sBP30 + ",'N'))");
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterP_JX", "UPPER(ISNULL(T01." + callaza_i_sBP30 + ",'N'))");
					}

					// DP and PD rows use the same pattern of override or partner default, reading
					// T0 columns. Without a payment-block override, DP rows report N.
					if (callaza_i_sKB24 == "-")
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterM_DP", "T1.BankCode+'|'+T1.BankCountr");
					else
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterM_DP", "CASE WHEN ISNULL(T0." + callaza_i_sKB24 + ",'')!='' THEN ISNULL(T0." + callaza_i_sKB24 + ",'') ELSE T1.BankCode+'|'+T1.BankCountr END");
					if (callaza_i_sAC24 == "-")
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterN_DP", "T1.\"DflAccount\"");
					else
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterN_DP", "CASE WHEN ISNULL(T0." + callaza_i_sAC24 + ",'')!='' THEN ISNULL(T0." + callaza_i_sAC24 + ",'') ELSE T1.DflAccount END");
					if (callaza_i_sIB24 == "-")
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterO_DP", "T1.\"DflIBAN\"");
					else
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterO_DP", "CASE WHEN ISNULL(T0." + callaza_i_sIB24 + ",'')!='' THEN ISNULL(T0." + callaza_i_sIB24 + ",'') ELSE T1.DflIBAN END");
					if (callaza_i_sBP24 == "-")
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterP_DP", "'N'");
					else
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterP_DP", "UPPER(ISNULL(T0." + callaza_i_sBP24 + ",'N'))");

					if (callaza_i_sKBPD == "-")
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterM_PD", "T1.BankCode+'|'+T1.BankCountr");
					else
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterM_PD", "CASE WHEN ISNULL(T0." + callaza_i_sKBPD + ",'')!='' THEN ISNULL(T0." + callaza_i_sKBPD + ",'') ELSE T1.BankCode+'|'+T1.BankCountr END");
					if (callaza_i_sACPD == "-")
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterN_PD", "T1.\"DflAccount\"");
					else
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterN_PD", "CASE WHEN ISNULL(T0." + callaza_i_sACPD + ",'')!='' THEN ISNULL(T0." + callaza_i_sACPD + ",'') ELSE T1.DflAccount END");
					if (callaza_i_sIBPD == "-")
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterO_PD", "T1.\"DflIBAN\"");
					else
						callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterO_PD", "CASE WHEN ISNULL(T0." + callaza_i_sIBPD + ",'')!='' THEN ISNULL(T0." + callaza_i_sIBPD + ",'') ELSE T1.DflIBAN END");

				}
				// These placeholders exist in both paths: the chosen currency and the output
				// format.
				callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameter2", callaza_l_sMena);
				callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameter4", callaza_i_sStrOut);
				// With callaza_i_bDle set, the payment date follows each document's due date
				// shifted by _sZDS days and is formatted as yyyymmdd (style 112). Otherwise one
				// fixed date from the parent is used for every row.
				if (callaza_i_bDle)
				{
					callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameter5", "CONVERT(VARCHAR(8),DATEADD(DAY," + _sZDS + ",T0.DocDueDate),112)");
					callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterW", "CONVERT(VARCHAR(8),DATEADD(DAY," + _sZDS + ",T06.DueDate),112)");
				}
				else
				{
					callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameter5", "'" + callaza_i_sDSpl + "'");
					callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterW", "'" + callaza_i_sDSpl + "'");
				}

				// Col11 charges. Formats in the first list hide the column; those in the second
				// show it and load its choices from template 91 with the format code. Any other
				// format keeps the earlier state, where unknown formats already hid it.
				Column callaza_l_sboMatrixColumnVYU = callaza_i_sboMatrixFakt.Columns.Item("Col11");
				switch (callaza_i_sStrOut)
				{
					case "K01O":
					case "G01O":
					case "V01O":
					case "M01O":
					case "M03O":
					case "A01O":
					case "C01O":
					case "D01O":
					case "C04O":
						callaza_l_sboMatrixColumnVYU.Visible = false;
						break;
					case "G02O":
					case "G03O":
					case "V02O":
					case "M02O":
					case "M04O":
					case "C02O":
					case "D02O":
					case "C03O":
					case "S01O":
					case "C05O":
					case "S02O":
					case "G04O":
					case "C06O":
					case "C07O":
					case "S03O":
						callaza_l_sboMatrixColumnVYU.Visible = true;
						string callaza_l_sQuery_VYU = callaza_i_sSelectVV_Charges.Replace("callaza_parameter", callaza_i_sStrOut);
						CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrixFakt, "Col11", callaza_l_sQuery_VYU, false);
						break;
				}
				// Exactly one of the account and IBAN columns is visible: the account column for
				// domestic formats, the IBAN column when the currency type is Z or G.
				callaza_i_sboMatrixFakt.Columns.Item("Col5_0").Visible = (!callaza_i_bZahrMet && !callaza_i_bVseobMet);
				callaza_i_sboMatrixFakt.Columns.Item("Col5_1").Visible = (!callaza_i_sboMatrixFakt.Columns.Item("Col5_0").Visible);

				// Filters are appended as a condition followed by ' AND', and the last trailing '
				// AND' is cut off before ORDER BY is added. In draft mode only this first ' AND'
				// is appended and then removed again.
				callaza_l_sPomSelect += " AND";
				if (callaza_i_sSeriesPD == "")
				{
					// Date bounds are inclusive. A missing bound drops that side, and with both
					// missing no date condition is added.
					if ((callaza_l_sDatOd != "") && (callaza_l_sDatDo != ""))
					{
						callaza_l_sPomSelect += " \"S_Spl\">='" + callaza_l_sDatOd + "' AND \"S_Spl\"<='" + callaza_l_sDatDo + "'";
						callaza_l_sPomSelect += " AND";
					}
					else if ((callaza_l_sDatOd != "") && (callaza_l_sDatDo == ""))
					{
						callaza_l_sPomSelect += " \"S_Spl\">='" + callaza_l_sDatOd + "'";
						callaza_l_sPomSelect += " AND";
					}
					else if ((callaza_l_sDatOd == "") && (callaza_l_sDatDo != ""))
					{
						callaza_l_sPomSelect += " \"S_Spl\"<='" + callaza_l_sDatDo + "'";
						callaza_l_sPomSelect += " AND";
					}

					string callaza_l_sPomS = "";
					// Supplier condition: card type S, optional inclusive code bounds and an
					// optional group list. When suppliers are not requested, the condition becomes
					// CardType='-'.
					if (callaza_l_sDod == "Y")
					{
						if ((callaza_l_sOdbOd != "") && (callaza_l_sOdbDo != ""))
						{
							callaza_l_sPomS = "T1.\"CardType\"='S' AND T1.\"CardCode\">=N'" + callaza_l_sOdbOd + "' AND T1.\"CardCode\"<=N'" + callaza_l_sOdbDo + "'";
						}
						else if ((callaza_l_sOdbOd != "") && (callaza_l_sOdbDo == ""))
						{
							callaza_l_sPomS = "T1.\"CardType\"='S' AND T1.\"CardCode\">=N'" + callaza_l_sOdbOd + "'";
						}
						else if ((callaza_l_sOdbOd == "") && (callaza_l_sOdbDo != ""))
						{
							callaza_l_sPomS = "T1.\"CardType\"='S' AND T1.\"CardCode\"<=N'" + callaza_l_sOdbDo + "'";
						}
						else callaza_l_sPomS = "T1.\"CardType\"='S'";
						if (callaza_l_sSkupOd != "")
						{
							if (callaza_l_sPomS != "") callaza_l_sPomS += " AND T1.\"GroupCode\" IN (" + callaza_l_sSkupOd + ")";
							else callaza_l_sPomS = "T1.\"GroupCode\" IN (" + callaza_l_sSkupOd + ")";
						}
					}
					else callaza_l_sPomS = "T1.\"CardType\"='-'";
					callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterI", (callaza_l_sPomS == "") ? "1=1" : callaza_l_sPomS);

					string callaza_l_sPomSO = "";
					// The customer condition is built only when customers are requested and PD, DP
					// or JE documents are enabled. Requesting customers without any of these
					// leaves it empty, so callaza_parameterJ becomes 1=1 and callaza_parameterK
					// holds the supplier condition alone.
					if (callaza_l_sOdb == "Y")
					{
						if (callaza_l_sDPSplPD == "Y" || callaza_l_sDPSplDP == "Y" || callaza_l_sDPSplJE == "Y") // predb. a zalohove
						{
							if ((callaza_l_sCardCodeOd != "") && (callaza_l_sCardCodeDo != ""))
							{
								callaza_l_sPomSO = "T1.\"CardType\"='C' AND T1.\"CardCode\">=N'" + callaza_l_sCardCodeOd + "' AND T1.\"CardCode\"<=N'" + callaza_l_sCardCodeDo + "'";
							}
							else if ((callaza_l_sCardCodeOd != "") && (callaza_l_sCardCodeDo == ""))
							{
								callaza_l_sPomSO = "T1.\"CardType\"='C' AND T1.\"CardCode\">=N'" + callaza_l_sCardCodeOd + "'";
							}
							else if ((callaza_l_sCardCodeOd == "") && (callaza_l_sCardCodeDo != ""))
							{
								callaza_l_sPomSO = "T1.\"CardType\"='C' AND T1.\"CardCode\"<=N'" + callaza_l_sCardCodeDo + "'";
							}
							else callaza_l_sPomSO = "T1.\"CardType\"='C'";
							if (callaza_l_sSkupOdOdb != "")
							{
								if (callaza_l_sPomSO != "") callaza_l_sPomSO += " AND T1.\"GroupCode\" IN (" + callaza_l_sSkupOdOdb + ")";
								else callaza_l_sPomSO = "T1.\"GroupCode\" IN (" + callaza_l_sSkupOdOdb + ")";
							}
						}
					}
					else callaza_l_sPomSO = "T1.\"CardType\"='-'";
					callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterJ", (callaza_l_sPomSO == "") ? "1=1" : callaza_l_sPomSO);

					// callaza_parameterK joins both partner conditions with OR. For example,
					// suppliers limited by a code range plus customers without bounds give
					// ((T1."CardType"='S' AND ...) OR (T1."CardType"='C')).
					string callaza_l_sBP_SOD = "";
					if ((callaza_l_sPomS != "") && (callaza_l_sPomSO != ""))
					{
						callaza_l_sBP_SOD = "((" + callaza_l_sPomS + ") OR (" + callaza_l_sPomSO + "))";
					}
					else if ((callaza_l_sPomS != "") && (callaza_l_sPomSO == ""))
					{
						callaza_l_sBP_SOD = callaza_l_sPomS;
					}
					else if ((callaza_l_sPomS == "") && (callaza_l_sPomSO != ""))
					{
						callaza_l_sBP_SOD = callaza_l_sPomSO;
					}
					callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterK", (callaza_l_sBP_SOD == "") ? "1=1" : callaza_l_sBP_SOD);

					// The branch filter uses the parent's list of branch ids as given;
					// callaza_parameterV tells the query whether it is active.
					string callaza_l_sPobTmp = "1=1";
					string callaza_l_sPobTypTmp = "N";
					if (callaza_l_bPob)
					{
						callaza_l_sPobTmp = "\"BPLId\" IN (" + callaza_l_sPob + ")";
						callaza_l_sPobTypTmp = "Y";
					}
					callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterU", callaza_l_sPobTmp);
					callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterV", callaza_l_sPobTypTmp);

					// The range for the amount to pay is always applied, with both bounds
					// inclusive.
					callaza_l_sPomSelect += " \"S_CastUhr\">=" + CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_sCastOd) + " AND \"S_CastUhr\"<=" + CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_sCastDo);
					callaza_l_sPomSelect += " AND";

					// Account bounds apply to DebPayAcct, but rows whose S_Inter starts with JX-
					// always pass.
					if ((callaza_l_sUcetOd != "") && (callaza_l_sUcetDo != ""))
					{
						callaza_l_sPomSelect += " ((\"DebPayAcct\">=N'" + callaza_l_sUcetOd + "' AND \"DebPayAcct\"<=N'" + callaza_l_sUcetDo + "') OR SUBSTRING(\"S_Inter\",1,3)='JX-')";
						callaza_l_sPomSelect += " AND";
					}
					else if ((callaza_l_sUcetOd != "") && (callaza_l_sUcetDo == ""))
					{
						callaza_l_sPomSelect += " ((\"DebPayAcct\">=N'" + callaza_l_sUcetOd + "') OR SUBSTRING(\"S_Inter\",1,3)='JX-')";
						callaza_l_sPomSelect += " AND";
					}
					else if ((callaza_l_sUcetOd == "") && (callaza_l_sUcetDo != ""))
					{
						callaza_l_sPomSelect += " ((\"DebPayAcct\"<=N'" + callaza_l_sUcetDo + "') OR SUBSTRING(\"S_Inter\",1,3)='JX-')";
						callaza_l_sPomSelect += " AND";
					}

					if ((callaza_l_sProjektOd != "") && (callaza_l_sProjektDo != ""))
					{
						callaza_l_sPomSelect += " \"Project\">=N'" + callaza_l_sProjektOd + "' AND \"Project\"<=N'" + callaza_l_sProjektDo + "'";
						callaza_l_sPomSelect += " AND";
					}
					else if ((callaza_l_sProjektOd != "") && (callaza_l_sProjektDo == ""))
					{
						callaza_l_sPomSelect += " \"Project\">=N'" + callaza_l_sProjektOd + "'";
						callaza_l_sPomSelect += " AND";
					}
					else if ((callaza_l_sProjektOd == "") && (callaza_l_sProjektDo != ""))
					{
						callaza_l_sPomSelect += " \"Project\"<=N'" + callaza_l_sProjektDo + "'";
						callaza_l_sPomSelect += " AND";
					}
				}

				// Each flag puts its first value into the query when it is Y and its second value
				// otherwise: O or X, 'C','S' or 'X', 30 or XX.
				callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameter9", (callaza_l_sDPSplU == "Y") ? "O" : "X");
				callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterL", (callaza_l_sDPSplPD == "Y") ? "O" : "X");
				callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterQ", (callaza_l_sDPSplDP == "Y") ? "'C','S'" : "'X'");
				callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterE", (callaza_l_sDPSplJE == "Y") ? "30" : "XX");
				callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterF", (callaza_l_sDPSplJEX == "Y") ? "30" : "XX");
				// callaza_parameterA is replaced again here so that both paths are covered, and
				// _sZDS goes into callaza_parameterX.
				callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterA", "-1");
				callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameterX", _sZDS);

				// The query must end with ' AND' at this point; the first append guarantees it in
				// both paths.
				callaza_l_sPomSelect = callaza_l_sPomSelect.Substring(0, callaza_l_sPomSelect.Length - 4);
				callaza_l_sPomSelect += " ORDER BY " + callaza_l_sSortCol;
				// Matrix columns with sortable titles are collected for the title-sort handler.
				// The list is filled only here.
				foreach (Column callaza_l_sboMatrixColumn in callaza_i_sboMatrixFakt.Columns)
				{
					if (callaza_l_sboMatrixColumn.TitleObject.Sortable) _alSortMatrix.Add(callaza_l_sboMatrixColumn.UniqueID);
				}

				// If the marker callaza_parameter## appears after the first character, the query
				// runs through template 14. Its quotes are doubled so it fits inside a string
				// literal, and the first value returned names a result table to read. An empty
				// name falls back to running the query text directly.
				if (callaza_l_sPomSelect.IndexOf("callaza_parameter##") > 0)
				{
					// pomocou sp-cky
					callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("'", "''");
					string callaza_l_sSelectPLPR = callaza_i_sSelectPLPR.Replace("callaza_parameter(select)", callaza_l_sPomSelect);
					string callaza_l_sResultTableName = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelectPLPR);
					if (callaza_l_sResultTableName != "")
						callaza_i_dtMatrixFakt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable("SELECT * FROM \"" + callaza_l_sResultTableName + "\"", true);
					else callaza_i_dtMatrixFakt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sPomSelect, true);
				}
				else callaza_i_dtMatrixFakt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sPomSelect, true);
				// Rows get a 1-based running number in MFakt. The numeric columns are rewritten as
				// zero-padded text of width 20, so sorting them as text orders them like numbers.
				int iAll = 0;

				foreach (DataRow r in callaza_i_dtMatrixFakt.Rows)
				{
					r["MFakt"] = ++iAll;

					r["S_Cast"] = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(r["S_Cast"].ToString()), 6, false).PadLeft(20, '0');
					r["S_CastUhr"] = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(r["S_CastUhr"].ToString()), 6, false).PadLeft(20, '0');
					r["S_SplZost"] = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(r["S_SplZost"].ToString()), 6, false).PadLeft(20, '0');
					r["S_DiscP"] = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(r["S_DiscP"].ToString()), 6, false).PadLeft(20, '0');
					// Day counts are padded the same way, without decimals.
					r["S_DPoSpl"] = CALLAZA_m_ParseInt(r["S_DPoSpl"].ToString()).ToString().PadLeft(20, '0');
				}
				CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_p_SboForm, ref callaza_i_sboMatrixFakt, ref callaza_i_dtMatrixFakt, false);
				callaza_i_clsMatrixFakt = CALLAZA_p_Matrixes["CALLAZA_MFakt"];

				callaza_i_sMenuCALLAZA_1292 = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_01");
				// The original position of CALLAZA_NMet is recorded here, so resize events only
				// restore it.
				callaza_i_htResize.Add("CALLAZA_NMet_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_NMet").Top);
				callaza_i_htResize.Add("CALLAZA_NMet_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_NMet").Left);
				callaza_i_bResize = true;
				CALLAZA_p_SboForm.State = BoFormStateEnum.fs_Minimized;
				// The first JE or JX row found makes the bank code column editable, together with
				// whichever of the IBAN and account columns is visible, and loads the bank code
				// choices from template 93. Editability applies to whole columns, so one such row
				// is enough and the scan stops.
				Cells callaza_l_sboCells = callaza_i_sboMatrixFakt.Columns.Item("Col6").Cells;
				for (int i = 0, Rows = callaza_i_sboMatrixFakt.RowCount; i < Rows; i++)
				{
					EditText v = ((EditText)callaza_l_sboCells.Item(i + 1).Specific);
					if (v.String.Substring(0, 2) == "JX" || v.String.Substring(0, 2) == "JE")
					{
						callaza_i_sboMatrixFakt.Columns.Item("Col5").Editable = true;
						if (callaza_i_sboMatrixFakt.Columns.Item("Col5_1").Visible)
							callaza_i_sboMatrixFakt.Columns.Item("Col5_1").Editable = true;
						else
							callaza_i_sboMatrixFakt.Columns.Item("Col5_0").Editable = true;

						CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrixFakt, "Col5", callaza_i_sSelectVV_ODSC, false);

						break;
					}
				}

				// Once loading has succeeded, the form is selected if it was not already and
				// switched to OK mode.
				if (!CALLAZA_p_SboForm.Selected) CALLAZA_p_SboForm.Select();
				CALLAZA_m_ModeOk();
			}
			catch (Exception callaza_l_objException)
			{
				CALLAZA_p_SboApplication.MessageBox(callaza_l_objException.Message, 1, "", "", "");
			}
		}
		#endregion

		#region CALLAZA_m_MarkEnabled
		/// <summary>Oznaci riadok ako aktivny</summary>
		private bool CALLAZA_m_MarkEnabled(int callaza_a_iRow, bool callaza_a_bAllRows, out bool callaza_a_bModifiedRow)
		{
			// Checks one matrix row before it may be sent. Each failed check appends a message
			// starting with a new line and clears callaza_l_bMarkEn, so all problems are reported
			// together. With callaza_a_bAllRows false the messages are shown at once and Col12 is
			// unticked; with true they are only stored in callaza_i_sErrMsg.
			// callaza_a_bModifiedRow is set for every valid row whose variable symbol is
			// non-empty.
			bool callaza_l_bReturn = false;
			callaza_a_bModifiedRow = false;
			
			try
			{
				bool callaza_l_bMarkEn = true;
				string callaza_l_sErrMsg = "";

				// check ci je variabilny symbol spravny
				string callaza_l_sVarSymb = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col4", callaza_a_iRow);
				// The variable symbol is checked with 10 as the length argument. The helper may
				// rewrite the value through ref, and the rewritten value is what a valid row gets
				// back in Col4.
				if (!CALLAZA_p_Bussiness.CALLAZA_m_IsVariableSymbolValid(ref callaza_l_sVarSymb, 10, true))
				{
					callaza_l_bMarkEn = false;
					callaza_l_sErrMsg += "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_02");
				}
				// check ci je konstantny symbol spravny
				if (callaza_i_sKS != "-" || callaza_i_sKS30 != "-" || callaza_i_sKS24 != "-")
				{
					string callaza_l_sConstSyb = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col18", callaza_a_iRow);
					// Checked only when some constant-symbol source is configured, with 3 as the
					// length for the Z type and 4 otherwise. CALLAZA_m_PrepareDataToBank pads to
					// the same widths.
					if (!CALLAZA_p_Bussiness.CALLAZA_m_IsVariableSymbolValid(ref callaza_l_sConstSyb, (callaza_i_bZahrMet)?3:4, false))
					{
						callaza_l_bMarkEn = false;
						if (callaza_i_bZahrMet)
							callaza_l_sErrMsg += "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_11");
						else
							callaza_l_sErrMsg += "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_09");
					}
				}
				// check ci je specificky symbol spravny
				if (callaza_i_sSS != "-" || callaza_i_sSS30 != "-" || callaza_i_sSS24 != "-")
				{
					string callaza_l_sSpecifSyb = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col19", callaza_a_iRow);
					if (!CALLAZA_p_Bussiness.CALLAZA_m_IsVariableSymbolValid(ref callaza_l_sSpecifSyb, 10, false))
					{
						callaza_l_bMarkEn = false;
						callaza_l_sErrMsg += "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_10");
					}
				}
				// check ci je textova poznámka spravne dlhá
				if (callaza_i_sPozn != "-" || callaza_i_sPozn30 != "-" || callaza_i_sPozn24 != "-")
				{
					string callaza_l_sPozn = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col20", callaza_a_iRow);
					// All note settings are '-' whenever the limit is 0, so this check runs only
					// with a limit of 35 or 20.
					if (callaza_l_sPozn.Length > callaza_i_iPoznMaxLength)
					{
						callaza_l_bMarkEn = false;
						callaza_l_sErrMsg += "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_12").Replace("%par1%", callaza_i_iPoznMaxLength.ToString());
					}
				}
				string callaza_l_sCompiteAccount = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col5", callaza_a_iRow);
                // Col5 must hold a value containing '|', the BankCode|BankCountr form the query
                // builds.
                if (callaza_l_sCompiteAccount == "" || callaza_l_sCompiteAccount.IndexOf("|") < 0)
				{
					callaza_l_bMarkEn = false;
                    callaza_l_sErrMsg += "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_13");
				}
				// Z and G types need an IBAN. Other types need an account number whose prefix and
				// account parts pass the modulo-11 check.
				if (callaza_i_bZahrMet || callaza_i_bVseobMet)
				{
					string callaza_l_sIBAN = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col5_1", callaza_a_iRow);
					if (callaza_l_sIBAN == "")
					{
						callaza_l_bMarkEn = false;
						callaza_l_sErrMsg += "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_07");
					}
				}
				else
				{
					string callaza_l_sBankAccount = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col5_0", callaza_a_iRow);
					if (callaza_l_sBankAccount == "")
					{
						callaza_l_bMarkEn = false;
						callaza_l_sErrMsg += "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_03");
					}
					else
					{
						if (!CALLAZA_p_Bussiness.CALLAZA_m_CheckModulo11(CALLAZA_p_Bussiness.CALLAZA_m_GetPrefixAndAccountFromComplex(callaza_l_sBankAccount)))
						{
							callaza_l_bMarkEn = false;
							callaza_l_sErrMsg += "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_04");
						}
					}
				}		
				if (callaza_i_bDle)
				{
					// When payment follows the documents, today must not be later than the row's
					// due date, shifted when _sZDS is not 0. Both dates are converted to SQL date
					// text and compared as integers.
					string callaza_l_sDatPodl = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue(((_sZDS != "0") ? "Col8_1" : "Col8"), callaza_a_iRow), false, CALLAZA_p_SboCompany);
					string callaza_l_sDatPlatby = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
					if (CALLAZA_m_ParseInt(callaza_l_sDatPlatby) > CALLAZA_m_ParseInt(callaza_l_sDatPodl))
					{
						callaza_l_bMarkEn = false;
						callaza_l_sErrMsg += "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, (_sZDS != "0") ? "CALLAZA_m_MarkEnabled_14" : "CALLAZA_m_MarkEnabled_05");
					}
				}
				// kod vyuctovania
				switch (callaza_i_sStrOut)
				{
					// Formats in the first list need no charge code. Those in the second require
					// one in Col11, matching the column visibility set in CALLAZA_m_LoadForm.
					case "K01O":
					case "G01O":
					case "V01O":
					case "M01O":
					case "M03O":
					case "A01O":
					case "C01O":
					case "D01O":
					case "C04O":
						// OK - nemusi byt
						break;
					case "G02O":
					case "G03O":
					case "V02O":
					case "M02O":
					case "M04O":
					case "C02O":
					case "D02O":
					case "C03O":
					case "S01O":
					case "C05O":
					case "S02O":
					case "G04O":
					case "C06O":
					case "C07O":
					case "S03O":
						string callaza_l_sVYU = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col11", callaza_a_iRow);
						if (callaza_l_sVYU == "")
						{
							callaza_l_bMarkEn = false;
							callaza_l_sErrMsg += "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_06");
						}
						break;
				}
				// kontrola uhr - aby sa neposlala nula do banky alebo aby sa neposlal dlhis ako ma vybrane
				decimal iUhr = CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col10", callaza_a_iRow)));
				decimal iSpl = CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col13", callaza_a_iRow)));
				if (iUhr <= 0 || iUhr > iSpl)
				{
					callaza_l_bMarkEn = false;
					callaza_l_sErrMsg += "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_08");
				}
				// specialne validacie
				string callaza_l_sSpecVal = CALLAZA_m_SpecificValidation(callaza_a_iRow);
				// Format-specific checks come last, and their messages are appended as returned.
				if (callaza_l_sSpecVal != "")
				{
					callaza_l_bMarkEn = false;
					callaza_l_sErrMsg += callaza_l_sSpecVal;
				}
				
				if (!callaza_l_bMarkEn)
				{
					callaza_i_sErrMsg = callaza_l_sErrMsg;
					if (!callaza_a_bAllRows)
					{
						CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
						callaza_i_clsMatrixFakt.CALLAZA_m_SetCellValue("Col12", callaza_a_iRow, "N");
					}
				}
				else if (callaza_l_sVarSymb != "")
				{
					callaza_i_clsMatrixFakt.CALLAZA_m_SetCellValue("Col4", callaza_a_iRow, callaza_l_sVarSymb);
					callaza_a_bModifiedRow = true; 
				}
				callaza_l_bReturn = callaza_l_bMarkEn;
			}
			catch (Exception callaza_l_objException)
			{
				throw callaza_l_objException;
			}

			return callaza_l_bReturn;
		}
		#endregion

		#region CALLAZA_m_GetSelectedInvoicesValue
		/// <summary>Ziska sumu vybranych faktur v matici</summary>
		private decimal CALLAZA_m_GetSelectedInvoicesValue()
		{
			// Sums S_CastUhr over the table rows whose S_Spr is Y, so the result is right only
			// while the event handlers keep both columns in step with the matrix. An error during
			// the sum returns what was added so far, or 0.
			decimal callaza_l_decReturn = 0;
			try
			{
				DataRow[] callaza_l_draResult = callaza_i_dtMatrixFakt.Select("S_Spr='Y'");
				foreach (DataRow r in callaza_l_draResult)
				{
					callaza_l_decReturn += CALLAZA_m_ParseDecimal(r["S_CastUhr"].ToString());
				}
				callaza_l_draResult = null;
			}
			catch { }

			return callaza_l_decReturn;
		}
		#endregion

		#region CALLAZA_m_GetInvoiceConstSymbol
		/// <summary>Ziska konstantny symbol v zavislosti od platobneho pokynu</summary>
		private string CALLAZA_m_GetInvoiceConstSymbol(string callaza_a_sInvoiceType, string callaza_a_sDocEntry)
		{
			string callaza_l_sReturn = "";
			try
			{
				if (callaza_i_bZahrMet)
				{
					callaza_l_sReturn = "120";
				}
				else if (callaza_a_sInvoiceType == "JE" || callaza_a_sInvoiceType == "JX" || callaza_a_sInvoiceType == "DP")
				{
					callaza_l_sReturn = "0000";
				}
				else
				{
					string callaza_l_sTableName = "";
					// Maps each row prefix to the table of its document kind. A prefix outside the
					// map leaves the table name empty.
					switch (callaza_a_sInvoiceType)
					{
						case "FA":
							callaza_l_sTableName = "OPCH";
							break;
						case "ZP":
							callaza_l_sTableName = "ODPO";
							break;
						case "PC":
							callaza_l_sTableName = "ORPC";
							break;
						case "CU":
							callaza_l_sTableName = "OCPI";
							break;
						case "PF":
						case "PZ":
							callaza_l_sTableName = "ODRF";
							break;
						case "OF":
							callaza_l_sTableName = "OINV";
							break;
						case "CS":
							callaza_l_sTableName = "OCSI";
							break;
						case "OD":
							callaza_l_sTableName = "ORIN";
							break;
					}
					string callaza_l_sPomSelect = callaza_i_sSelectDocType.Replace("callaza_parameter1", callaza_l_sTableName);
					callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameter2", callaza_a_sDocEntry);
					callaza_l_sReturn = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sPomSelect);
					switch (callaza_l_sReturn)
					{
						case "":
							callaza_l_sReturn = "0000";
							break;
						case "I":
							callaza_l_sReturn = "0008";
							break;
						case "S":
							callaza_l_sReturn = "0308";
							break;
					}
				}
			}
			catch (Exception callaza_l_objException)
			{
				CALLAZA_p_SboApplication.MessageBox(callaza_l_objException.Message, 1, "", "", "");
			}
			return callaza_l_sReturn;
		}
		#endregion

		#region CALLAZA_m_SortMatrix
		/// <summary>
		/// Reads the matrix, already reordered by the title sort, back into the table. It then
		/// restores the zero-padded form of the numeric columns, so the table matches the format
		/// used for sorting and summing.
		/// </summary>
		private void CALLAZA_m_SortMatrix()
		{
			try
			{
				CALLAZA_p_Bussiness.CALLAZA_m_FillDataTableFromMatrix(CALLAZA_p_SboForm, ref callaza_i_sboMatrixFakt, ref callaza_i_dtMatrixFakt, false);
				foreach (DataRow r in callaza_i_dtMatrixFakt.Rows)
				{
					r["S_Cast"] = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(r["S_Cast"].ToString()), 6, false).PadLeft(20, '0');
					r["S_CastUhr"] = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(r["S_CastUhr"].ToString()), 6, false).PadLeft(20, '0');
					r["S_SplZost"] = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(r["S_SplZost"].ToString()), 6, false).PadLeft(20, '0');
					r["S_DiscP"] = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(r["S_DiscP"].ToString()), 6, false).PadLeft(20, '0');
					r["S_DPoSpl"] = CALLAZA_m_ParseInt(r["S_DPoSpl"].ToString()).ToString().PadLeft(20, '0');
				}
			}
			catch (Exception callaza_l_objException)
			{
				CALLAZA_p_SboApplication.MessageBox(callaza_l_objException.Message, 1, "", "", "");
			}
		}
		#endregion

		#region CALLAZA_m_SortTable996
		/// <summary>
		/// Builds a DataTable sort expression from a sort-definition matrix and applies it. Each
		/// line gives a CALLAZA_MFakt column UID through the first data source and a direction
		/// through the second, where 2 means DESC and anything else ASC. Lines that are empty or
		/// set to the first valid value are skipped. For example, lines (A, 1) and (B, 2) give
		/// aliasA ASC,aliasB DESC, and the final comma is removed.
		/// </summary>
		public void CALLAZA_m_SortTable996(SAPbouiCOM.Matrix callaza_a_sboMatrix996, SAPbouiCOM.UserDataSource callaza_a_sboUDS1, SAPbouiCOM.UserDataSource callaza_a_sboUDS2)
		{
			try
			{
				CALLAZA_p_SboForm.Freeze(true);
				string callaza_l_sQry = "";
				SAPbouiCOM.ValidValues callaza_l_sboVVs = callaza_a_sboMatrix996.Columns.Item(1).ValidValues;
				for (int i = 1, Rows = callaza_a_sboMatrix996.RowCount; i <= Rows; i++)
				{
					// GetLineData copies that line's cells into the bound user data sources, which
					// is why the sources are read after it.
					callaza_a_sboMatrix996.GetLineData(i);

					if (callaza_a_sboUDS1.ValueEx != "" && callaza_a_sboUDS1.ValueEx != callaza_l_sboVVs.Item(0).Value)
					{
						string callaza_l_sColumn = callaza_i_sboMatrixFakt.Columns.Item(callaza_a_sboUDS1.ValueEx).DataBind.Alias;
						string callaza_l_sSort = (callaza_a_sboUDS2.ValueEx == "2") ? "DESC" : "ASC";
						callaza_l_sQry += callaza_l_sColumn + " " + callaza_l_sSort + ",";
					}
				}
				callaza_l_sQry = callaza_l_sQry.Substring(0, callaza_l_sQry.Length - 1);

				callaza_i_draMatrixFakt = callaza_i_dtMatrixFakt.Select("1=1", callaza_l_sQry);
				// CopyToDataTable produces a new table in the sorted order. The field is replaced
				// so that its row indexes match the rebuilt matrix.
				callaza_i_dtMatrixFakt = callaza_i_draMatrixFakt.CopyToDataTable();
				CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_p_SboForm, ref callaza_i_sboMatrixFakt, ref callaza_i_dtMatrixFakt, false);
				callaza_i_clsMatrixFakt = CALLAZA_p_Matrixes["CALLAZA_MFakt"];
			}
			catch (Exception callaza_l_objException)
			{
				CALLAZA_p_SboApplication.MessageBox(callaza_l_objException.Message, 1, "", "", "");
			}
			finally
			{
				CALLAZA_p_SboForm.Freeze(false);
				CALLAZA_p_SboForm.Update();
			}
		}
		#endregion

		#region CALLAZA_m_SortTable996
		/// <summary>
		/// Applies a stored sorting by name. m_SortTableTestName in sort mode returns its order
		/// clause, and the table and matrix are rebuilt in that order. When the lookup returns
		/// false, nothing changes.
		/// </summary>
		public void CALLAZA_m_SortTable996(string a_sSortName)
		{
			bool callaza_l_bFreezed = false;
			try
			{
                CALLAZA_p_SboForm.Freeze(true);
                callaza_l_bFreezed = true;
                string callaza_l_sFormName = callaza_i_sFormName;
                string callaza_l_sSortName = a_sSortName;
                string callaza_l_sSortDC = "sort";
                string callaza_l_sMessage = "";
                string callaza_l_sQry = "";
                bool callaza_l_bLoadOk = CALLAZA_p_Bussiness.m_SortTableTestName(callaza_l_sFormName, callaza_l_sSortName, callaza_l_sSortDC, ref callaza_l_sMessage, ref callaza_l_sQry);
                if (callaza_l_bLoadOk)
                {
                    // Stored clauses quote column names the SQL way, as
                    // CALLAZA_m_SaveSortingBefore builds them, so the quotes are removed before
                    // the clause is used as a DataTable sort.
                    callaza_l_sQry = callaza_l_sQry.Replace("\"", "");
                    callaza_i_draMatrixFakt = callaza_i_dtMatrixFakt.Select("1=1", callaza_l_sQry);
                    callaza_i_dtMatrixFakt = callaza_i_draMatrixFakt.CopyToDataTable();
                    CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_p_SboForm, ref callaza_i_sboMatrixFakt, ref callaza_i_dtMatrixFakt, false);
                    callaza_i_clsMatrixFakt = CALLAZA_p_Matrixes["CALLAZA_MFakt"];
                }

			}
			catch (Exception callaza_l_objException)
			{
				CALLAZA_p_SboApplication.MessageBox(callaza_l_objException.Message, 1, "", "", "");
			}
			finally
			{
				if (callaza_l_bFreezed) CALLAZA_p_SboForm.Freeze(false);
				CALLAZA_p_SboForm.Update();
			}
		}
		#endregion

		#region CALLAZA_m_SaveSortingBefore
		/// <summary>
		/// Turns a sort-definition matrix into a quoted SQL order clause and a display text built
		/// from column captions, then asks m_SortTableTestColsC about it. For results below 2 it
		/// opens CALLAZA_FDGET with seven ';'-separated values: message, clause, display text, N,
		/// sort name, that result and the calling form's UID. For example, one line naming a column
		/// descending gives "alias" DESC and Caption DESC.
		/// </summary>
		public void CALLAZA_m_SaveSortingBefore(string a_sFormUID996, SAPbouiCOM.Matrix a_sboMatrix996, SAPbouiCOM.UserDataSource a_sboUDS1, SAPbouiCOM.UserDataSource a_sboUDS2)
		{
			try
			{
				string callaza_l_sQry = "";
				string callaza_l_sQryView = "";
				SAPbouiCOM.ValidValues callaza_l_sboVVs = a_sboMatrix996.Columns.Item(1).ValidValues;
				for (int i = 1, Rows = a_sboMatrix996.RowCount; i <= Rows; i++)
				{
					a_sboMatrix996.GetLineData(i);

					if (a_sboUDS1.ValueEx != "" && a_sboUDS1.ValueEx != callaza_l_sboVVs.Item(0).Value)
					{
						string callaza_l_sColumn = '"' + callaza_i_sboMatrixFakt.Columns.Item(a_sboUDS1.ValueEx).DataBind.Alias + '"';
						string callaza_l_sSort = (a_sboUDS2.ValueEx == "2") ? "DESC" : "ASC";
						callaza_l_sQry += callaza_l_sColumn + " " + callaza_l_sSort + ",";
						callaza_l_sQryView += callaza_i_sboMatrixFakt.Columns.Item(a_sboUDS1.ValueEx).TitleObject.Caption + " " + callaza_l_sSort + ",";
					}
				}
				if (callaza_l_sQry.Length > 0) callaza_l_sQry = callaza_l_sQry.Substring(0, callaza_l_sQry.Length - 1);
				if (callaza_l_sQryView.Length > 0) callaza_l_sQryView = callaza_l_sQryView.Substring(0, callaza_l_sQryView.Length - 1);
				
				// Nothing is opened when no line named a column.
				if (callaza_l_sQry != "")
				{
					string callaza_l_sMessage = "";
					string callaza_l_sSortName = "";
					int callaza_l_iEditable = CALLAZA_p_Bussiness.m_SortTableTestColsC(callaza_i_sFormName, callaza_l_sQry, ref callaza_l_sSortName, ref callaza_l_sMessage);

					if (callaza_l_iEditable < 2)
					{
						callaza_i_bActivatedGET = true;
						callaza_i_bSelectedGET = false;
						callaza_i_bCanceledGET = false;
						callaza_i_sParamGET = callaza_l_sMessage + ";" + callaza_l_sQry + ";" + callaza_l_sQryView + ";N;" + callaza_l_sSortName + ";" + callaza_l_iEditable + ";" + a_sFormUID996;
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDGET", this, true);
					}
				}
			}
			catch (Exception callaza_l_objException)
			{
				CALLAZA_p_SboApplication.MessageBox(callaza_l_objException.Message, 1, "", "", "");
			}
		}
		#endregion

		#region CALLAZA_m_SaveSortingAfter
		/// <summary>
		/// Completes a save after CALLAZA_FDGET reported a selection. It splits callaza_i_sParamGET
		/// back into its fields (the seventh, the form UID, is not read) and checks the name in
		/// field 0 in add mode. It then stores the clause and display text under the returned name,
		/// passing field 3 == Y and field 5 == 1 as flags, and refreshes the sort combo.
		/// </summary>
		public void CALLAZA_m_SaveSortingAfter()
		{
			try
			{
				string[] callaza_l_sParam = callaza_i_sParamGET.Split(';');
				string callaza_l_sSortNameIn = callaza_l_sParam[0];
				string callaza_l_sDefaultSort = callaza_l_sParam[1];
				string callaza_l_sDefaultSortView = callaza_l_sParam[2];
				string callaza_l_sDefault = callaza_l_sParam[3];
				string callaza_l_sSortNameOld = callaza_l_sParam[4];
				string callaza_l_sDefaultSetting = callaza_l_sParam[5];

				string callaza_l_sSortName = "";
				string callaza_l_sMessage = "";
				bool callaza_l_bLoadOk = CALLAZA_p_Bussiness.m_SortTableTestName(callaza_i_sFormName, callaza_l_sSortNameIn, "add", ref callaza_l_sSortName, ref callaza_l_sMessage);
				if (callaza_l_bLoadOk)
				{
					callaza_l_bLoadOk = CALLAZA_p_Bussiness.m_SortTableUpSert(callaza_i_sFormName, callaza_l_sSortName, callaza_l_sDefaultSort, callaza_l_sDefaultSortView, callaza_l_sDefault == "Y", callaza_l_sDefaultSetting == "1", callaza_l_sSortNameOld, out callaza_i_sErrMsg);
					if (callaza_l_bLoadOk) m_SortTableManage(false);
					else CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
				}
			}
			catch (Exception callaza_l_objException)
			{
				CALLAZA_p_SboApplication.MessageBox(callaza_l_objException.Message, 1, "", "", "");
			}
		}
		#endregion

		#region CALLAZA_m_SpecificValidation
		/// <summary>Overi, ci je pre partnera riadku k dispozicii SWIFT, ak ho platobny prikaz vyzaduje</summary>
		private string CALLAZA_m_SpecificValidation(int callaza_a_iRow)
		{
			// Returns messages, each starting with a new line, for format-specific problems, or an
			// empty string when the row passes. Partner bank data is looked up only for the Z and
			// G types and for C06O, with the row's bank code, card code, account, IBAN and prefix
			// in template 5, and the swift column of the first row is taken. Every format listed
			// below requires a non-empty SWIFT.
			string callaza_l_sReturn = "";
			try
			{
				ArrayList callaza_l_alErrors = new ArrayList();
				string callaza_l_sSwift = "";

				if (callaza_i_bZahrMet || callaza_i_bVseobMet || callaza_i_sStrOut == "C06O")
				{
					string callaza_l_sBankCode = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col5", callaza_a_iRow);
					string callaza_l_sBankAccount = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col5_0", callaza_a_iRow);
					string callaza_l_sIBAN = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col5_1", callaza_a_iRow);
					string callaza_l_sCardCode = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col2", callaza_a_iRow);
					string callaza_l_sFakType = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col6", callaza_a_iRow).Substring(0, 2);

					string callaza_l_sQuery = callaza_i_sSelectValidPartner.Replace("callaza_parameter1", callaza_l_sBankCode);
					callaza_l_sQuery = callaza_l_sQuery.Replace("callaza_parameter2", callaza_l_sCardCode);
					callaza_l_sQuery = callaza_l_sQuery.Replace("callaza_parameter3", callaza_l_sBankAccount);
					callaza_l_sQuery = callaza_l_sQuery.Replace("callaza_parameter4", callaza_l_sIBAN);
					callaza_l_sQuery = callaza_l_sQuery.Replace("callaza_parameter5", callaza_l_sFakType);

					System.Data.DataTable callaza_l_dtPartner = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sQuery, true);
					if (callaza_l_dtPartner.Rows.Count > 0)
						callaza_l_sSwift = callaza_l_dtPartner.Rows[0]["swift"].ToString();
				}

				switch (callaza_i_sStrOut)
				{
					case "G02O":
					case "G03O":
					case "V02O":
					case "M02O":
					case "M04O":
					case "C02O":
					case "D02O":
					case "C03O":
					case "S01O":
					case "C05O":
					case "S02O":
					case "G04O":
					case "C06O":
					case "C07O":
					case "S03O":
						if (callaza_l_sSwift == "")
							callaza_l_alErrors.Add("CALLAZA_m_SpecificValidation_01");
						break;
				}

				if (callaza_l_alErrors.Count > 0)
				{
					foreach (string callaza_l_sError in callaza_l_alErrors)
					{
						callaza_l_sReturn += "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, callaza_l_sError);
					}
				}
			}
			catch (Exception callaza_l_objException)
			{
				throw callaza_l_objException;
			}
			return callaza_l_sReturn;
		}
		#endregion

		#region CALLAZA_m_PrepareDataToBank
		/// <summary>
		/// Turns every ticked matrix row into an insert for the staging table, obtains a series,
		/// and runs all inserts in one company transaction. Returns true only when every insert was
		/// committed. callaza_a_bFromDraft selects the draft insert template and reuses
		/// callaza_i_sSeriesPD instead of allocating a new series.
		/// </summary>
		private bool CALLAZA_m_PrepareDataToBank(bool callaza_a_bFromDraft)
		{
			bool callaza_l_bReturn = false;
			try
			{
				// kontrola meny platby voci typu platobneho prikazu
				bool callaza_l_bContinue = true;
				// The header currency counts as T when it is the local currency and as Z
				// otherwise. A T format with a foreign currency, or a Z format with the local
				// currency, asks whether to continue; G never asks, and No returns false.
				string callaza_l_sCurrType = callaza_i_htStr["CurrType"].ToString();
				string callaza_l_sCurrMena = (CALLAZA_p_Items["CALLAZA_EMena"].CALLAZA_p_ValueConverted == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency) ? "T" : "Z";
				
				if (callaza_l_sCurrMena != callaza_l_sCurrType && callaza_l_sCurrType == "T")
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_PrepareDataToBank_04");
					callaza_l_bContinue = (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1);
				}
				else if (callaza_l_sCurrMena != callaza_l_sCurrType && callaza_l_sCurrType == "Z")
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_PrepareDataToBank_03");
					callaza_l_bContinue = (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1);
				}

				if (!callaza_l_bContinue) return callaza_l_bReturn;

				int ixSporiadui = 0;
				// Grouped output is stored as 1 in every row, ungrouped output as 0.
				if (callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_HGrp"].ToString() == "Y") ixSporiadui = 1;
				string callaza_l_sCurr = CALLAZA_p_Items["CALLAZA_EMena"].CALLAZA_p_ValueConverted;
				// The ordering account is stored as account number/bank code.
				string callaza_l_sAccount = CALLAZA_p_Bussiness.CALLAZA_m_GetAccountNumber(callaza_i_sMet) + "/" + callaza_i_htStr["BankCode"].ToString();
				// priprava pre fixne hodnoty
				int callaza_l_iUserSignature = CALLAZA_p_SboCompany.UserSignature;
				string callaza_l_sDateAct = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);

				// DateReq becomes SQL NULL when the date follows each document; otherwise it is
				// the fixed date as a quoted literal.
				string callaza_l_sDateReq = (callaza_i_bDle)?"NULL":"'" + callaza_i_sDSpl + "'";

				string callaza_l_sTableName = "";
				callaza_l_bContinue = true;

				bool callaza_l_bDataToSave = false;
				ArrayList callaza_l_alInsertSql = new ArrayList();
				// Values are read straight from the matrix cells, not from the table, so they are
				// exactly what the user sees. Only rows with Col12 ticked are used.
				for (int i = 1, Rows = callaza_i_sboMatrixFakt.RowCount; i <= Rows; i++)
				{
					CheckBox Col12 = (CheckBox)callaza_i_sboMatrixFakt.Columns.Item("Col12").Cells.Item(i).Specific;
					if (Col12.Checked)
					{
						string Col5 = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col5", i);
						
						EditText Col5_0 = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col5_0").Cells.Item(i).Specific;
						string callaza_l_sBankAccount = Col5_0.String;
						EditText Col5_1 = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col5_1").Cells.Item(i).Specific;
						string callaza_l_sIBAN = CALLAZA_p_Bussiness.CALLAZA_m_GetPrefixAndAccountFromComplex(Col5_1.String);
						
						EditText Col4 = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col4").Cells.Item(i).Specific;
						string callaza_l_sVarSymb = Col4.String.PadLeft(10, '0');

						EditText Col6 = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col6").Cells.Item(i).Specific;
						string callaza_l_sDocCom = Col6.String.Substring(3);
						string callaza_l_sInvType = Col6.String.Substring(0, 2);
						string callaza_l_sLineNum = "-1";
						if (callaza_l_sInvType == "JE" || callaza_l_sInvType == "JX")
						{
							callaza_l_sLineNum = (CALLAZA_m_ParseInt(callaza_l_sDocCom.Split('|')[1]) - 1).ToString();
							callaza_l_sDocCom = callaza_l_sDocCom.Split('|')[0];
						}
						else if (callaza_l_sInvType == "FA" || callaza_l_sInvType == "PF" || callaza_l_sInvType == "CU")
						{
							callaza_l_sLineNum = CALLAZA_m_ParseInt(callaza_l_sDocCom.Split('|')[1]).ToString();
							callaza_l_sDocCom = callaza_l_sDocCom.Split('|')[0];
						}

						EditText Col6_1 = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col6_1").Cells.Item(i).Specific;
						string callaza_l_sDocEntry = Col6_1.String;
						
						EditText Col2 = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col2").Cells.Item(i).Specific;
						string callaza_l_sCardCode = Col2.String;

						EditText Col3 = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col3").Cells.Item(i).Specific;
						string callaza_l_sCardName = CALLAZA_p_Bussiness.CALLAZA_m_GetStringAsSqlString(Col3.String);

						// Charges are read only when Col11 is visible, and the internal number
						// only when its column is configured.
						string callaza_l_sCiPopl = "";
						if (callaza_i_sboMatrixFakt.Columns.Item("Col11").Visible)
						{
							ComboBox Col11 = (ComboBox)callaza_i_sboMatrixFakt.Columns.Item("Col11").Cells.Item(i).Specific;
							callaza_l_sCiPopl = Col11.Selected.Value;
						}

						string callaza_l_sICPD = "";
						if (callaza_i_sICPD != "-")
						{
							EditText Col17 = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col17").Cells.Item(i).Specific;
							callaza_l_sICPD = Col17.String.Trim();
						}

						// A typed constant symbol is zero-padded to 3 digits (Z type) or 4. An
						// empty or unconfigured one is derived by CALLAZA_m_GetInvoiceConstSymbol.
						string callaza_l_sConstSymb;
						if (callaza_i_sKS != "-" || callaza_i_sKS30 != "-" || callaza_i_sKS24 != "-")
						{
							EditText Col18 = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col18").Cells.Item(i).Specific;
							callaza_l_sConstSymb = Col18.String.Trim();
							if (callaza_l_sConstSymb.Length == 0)
								callaza_l_sConstSymb = CALLAZA_m_GetInvoiceConstSymbol(callaza_l_sInvType, callaza_l_sDocEntry);
							else callaza_l_sConstSymb = callaza_l_sConstSymb.PadLeft((callaza_i_bZahrMet) ? 3 : 4, '0');
						}
						else
						{
							callaza_l_sConstSymb = CALLAZA_m_GetInvoiceConstSymbol(callaza_l_sInvType, callaza_l_sDocEntry);
						}

						// Specific symbols are padded to 10 digits, and they are ten zeros when no
						// source is configured.
						string callaza_l_sSpecSym;
						if (callaza_i_sSS != "-" || callaza_i_sSS30 != "-" || callaza_i_sSS24 != "-")
						{
							EditText Col19 = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col19").Cells.Item(i).Specific;
							callaza_l_sSpecSym = Col19.String.Trim().PadLeft(10, '0');
						}
						else
						{
							callaza_l_sSpecSym = "0000000000";
						}
						
						EditText Col10 = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col10").Cells.Item(i).Specific;
						string callaza_l_sAmount = Col10.String;

						// The due date comes from Col8_1 when payment follows the documents;
						// otherwise the fixed date is used.
						string callaza_l_sDateDueDate;
						if (callaza_i_bDle)
						{
							EditText Col8 = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col8_1").Cells.Item(i).Specific;
							callaza_l_sDateDueDate = Col8.String;
							callaza_l_sDateDueDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_l_sDateDueDate, false, CALLAZA_p_SboCompany);
						}
						else callaza_l_sDateDueDate = callaza_i_sDSpl;

						// A non-zero Col14 makes template 4 compute AmountS from the Col15
						// currency, the document and line, the due date, the amount and the table
						// for FA, PF, PC or CU rows. Otherwise AmountS is the entered amount in
						// SQL form.
						EditText Col14 = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col14").Cells.Item(i).Specific;
						decimal callaza_l_decZostatok = CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(Col14.String));
						string callaza_l_sAmountS;
						if (callaza_l_decZostatok != 0)
						{
							EditText Col15 = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col15").Cells.Item(i).Specific;
							string callaza_l_sCurrInv = Col15.String;
							decimal callaza_l_decFakturaUhr = CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_l_sAmount));
							string callaza_l_sPomSelect = callaza_i_sSelectAmountS.Replace("callaza_parameter1", callaza_l_sCurrInv);
							callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameter2", callaza_l_sDocEntry);
							callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameter6", callaza_l_sLineNum);
							callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameter3", "'"+callaza_l_sDateDueDate+"'");
							callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameter4", callaza_l_decFakturaUhr.ToString());
							switch (callaza_l_sInvType)
							{
								case "FA":
									callaza_l_sTableName = "OPCH";
									break;
								case "PF":
									callaza_l_sTableName = "ODRF";
									break;
								case "PC":
									callaza_l_sTableName = "ORPC";
									break;
								case "CU":
									callaza_l_sTableName = "OCPI";
									break;
							}
							callaza_l_sPomSelect = callaza_l_sPomSelect.Replace("callaza_parameter5", callaza_l_sTableName);
							callaza_l_sAmountS = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sPomSelect);
						}
						else callaza_l_sAmountS = CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_l_sAmount);


						EditText Col20 = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col20").Cells.Item(i).Specific;
						string callaza_l_sPozn = Col20.String;

						EditText Col1 = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col1").Cells.Item(i).Specific;
						string callaza_l_sABO1 = Col1.String;

						// At least one row is staged, so the empty-selection message below is
						// skipped.
						callaza_l_bDataToSave = true;

						// vytvorenie querry pre insert
						string callaza_l_sInsert;
						// Placeholders are replaced by name. User text has its quotes doubled or
						// goes through CALLAZA_m_OcistiRetazecPreSQL, and Series and Finished are
						// left for the non-draft insert loop.
						if (callaza_a_bFromDraft) callaza_l_sInsert = callaza_i_sSelectInsertBABO1_PD;
						else callaza_l_sInsert = callaza_i_sSelectInsertBABO1;
						
						callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(CardCode)", CALLAZA_p_Bussiness.CALLAZA_m_OcistiRetazecPreSQL(callaza_l_sCardCode));
						callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(CardName)", CALLAZA_p_Bussiness.CALLAZA_m_OcistiRetazecPreSQL(callaza_l_sCardName));
						callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(VarSym)", callaza_l_sVarSymb.Replace("'", "''"));
						callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(ConsSym)", callaza_l_sConstSymb);
						callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(SpecSym)", callaza_l_sSpecSym);
						callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(BankCode)", Col5.Replace("'", "''"));
						callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(Account)", callaza_l_sBankAccount.Replace("'", "''"));
						callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(DocCur)", callaza_l_sCurr);
						callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(DocNum)", callaza_l_sDocCom);
						callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(Amount)", CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_l_sAmount));
						callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(AmountS)", callaza_l_sAmountS);
						callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(InvType)", callaza_l_sInvType);
						callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(Grouped)", ixSporiadui.ToString());
						callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(AccountF)", callaza_l_sAccount);
						callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(DueDate)", callaza_l_sDateDueDate);
						callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(Charges)", callaza_l_sCiPopl);	
						callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(DocEntry)", callaza_l_sDocEntry);																	
						callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(LineNum)", callaza_l_sLineNum);
						callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(UserSign)", callaza_l_iUserSignature.ToString());																						
						callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(Date)", callaza_l_sDateAct);																						
						callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(PayMethCod)", callaza_i_sMet);
						callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(IBAN)", callaza_l_sIBAN.Replace("'", "''"));
						callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(DateReq)", callaza_l_sDateReq);
						callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(IntCis)", callaza_l_sICPD);
						callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(Pozn)", CALLAZA_p_Bussiness.CALLAZA_m_OcistiRetazecPreSQL(callaza_l_sPozn));
						callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(ABO1)", callaza_l_sABO1.Replace("'", "''"));

						callaza_l_alInsertSql.Add(callaza_l_sInsert);
					}
				}
				// With no ticked row, a message is shown and false is returned before any series
				// is allocated.
				if (callaza_l_bContinue && !callaza_l_bDataToSave)
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_PrepareDataToBank_01");
					CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
					return callaza_l_bReturn;
				}

				// ZLOZENIE SERIES PRE SUBOR
				if (callaza_a_bFromDraft)
				{
					// A draft reuses its series. Otherwise the stored procedure sp_<prefix><add-on
					// code>_AllocateBABO1 receives the number of inserts, and its first result row
					// must have CALLAZA_LogErrCode 0 for the series to be taken; any other code
					// shows CALLAZA_ErrMsg. No result row or an empty series ends without inserts.
					callaza_i_sSeries = callaza_i_sSeriesPD;
				}
				else
				{
					callaza_i_sSeries = "";
					System.Collections.ArrayList callaza_l_alParams = new System.Collections.ArrayList();
					callaza_l_alParams.Add(callaza_l_alInsertSql.Count);
					CALLAZA_ResultSP callaza_l_resSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_AllocateBABO1", callaza_l_alParams);
					if (callaza_l_resSP.CALLAZA_p_IsError)
					{
						CALLAZA_p_SboApplication.MessageBox(callaza_l_resSP.CALLAZA_p_ErrorMsg, 1, "", "", "");
						return callaza_l_bReturn;
					}
					if (callaza_l_resSP.CALLAZA_p_ResultTable.Rows.Count > 0)
					{
						if (callaza_l_resSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrCode"].ToString() == "0")
						{
							callaza_i_sSeries = callaza_l_resSP.CALLAZA_p_ResultTable.Rows[0]["series"].ToString();
						}
						else
						{
							callaza_i_sErrMsg = callaza_l_resSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_ErrMsg"].ToString();
							CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
							return callaza_l_bReturn;
						}
					}
					if (callaza_i_sSeries == "") return callaza_l_bReturn;
				}
				// pridanie do tabulky @BABO1
				if (callaza_a_bFromDraft)
				{
					// All inserts run in one company transaction, so a failing row rolls back the
					// rows before it, clears the series and returns false. In the non-draft branch
					// each insert first receives the new series and 0 as Finished, the value the
					// cleanup deletes use.
					CALLAZA_p_SboCompany.StartTransaction();
					foreach (string callaza_l_sInsert in callaza_l_alInsertSql)
					{
						string callaza_l_sInsert2 = callaza_l_sInsert;
						if (!CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sInsert2, out callaza_i_sErrMsg))
						{
							callaza_i_sSeries = "";
							CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
							CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
							return callaza_l_bReturn;
						}
					}
					CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_Commit);
				}
				else
				{
					CALLAZA_p_SboCompany.StartTransaction();
					foreach (string callaza_l_sInsert in callaza_l_alInsertSql)
					{
						string callaza_l_sInsert2 = callaza_l_sInsert.Replace("callaza_parameter(Series)", callaza_i_sSeries);
						callaza_l_sInsert2 = callaza_l_sInsert2.Replace("callaza_parameter(Finished)", (callaza_a_bFromDraft) ? "8" : "0");
						if (!CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sInsert2,out callaza_i_sErrMsg))
						{
							callaza_i_sSeries = "";
							CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
							CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
							return callaza_l_bReturn;
						}
					}
					CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_Commit);
				}

				callaza_l_bReturn = true;
			}
			catch (Exception callaza_l_objException)
			{
				// An exception clears the series and rolls back the transaction if one is still
				// open.
				callaza_i_sSeries = "";
				if (CALLAZA_p_SboCompany.InTransaction) CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
				CALLAZA_p_SboApplication.MessageBox(callaza_l_objException.Message, 1, "", "", "");
			}

			return callaza_l_bReturn;
		}
		#endregion

		#region CALLAZA_m_Test
		/// <summary>
		/// Checks all ticked rows before output, under a freeze. Invalid rows are unticked in both
		/// matrix and table and their Col0 values collected; valid rows whose variable symbol was
		/// written back are collected separately. After the total is refreshed, the user confirms
		/// each non-empty list. When both lists exist, the second answer alone decides the result;
		/// with neither, the result is true.
		/// </summary>
		private bool CALLAZA_m_Test()
		{
			bool callaza_l_bReturn = true;

			try
			{
				CALLAZA_p_SboForm.Freeze(true);
				string callaza_l_sErrorRows = "";
				string callaza_l_sModifRows = "";
				bool callaza_l_bModifiedRow = false;
				for (int i = 1, Rows = callaza_i_sboMatrixFakt.RowCount; i <= Rows; i++)
				{
					if (callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col12", i) == "Y")
					{
						if (!CALLAZA_m_MarkEnabled(i, true, out callaza_l_bModifiedRow))
						{
							callaza_i_clsMatrixFakt.CALLAZA_m_SetCellValue("Col12", i, "N");
							callaza_i_dtMatrixFakt.Rows[i - 1]["S_Spr"] = "N";
							callaza_l_sErrorRows += " " + callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col0", i);
						}
						else if (callaza_l_bModifiedRow)
						{
							callaza_l_sModifRows += " " + callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col0", i);
						}
					}
				}
				decimal val = CALLAZA_m_GetSelectedInvoicesValue();
				CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESumar", CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(val.ToString()));
				CALLAZA_p_SboForm.Freeze(false);
				CALLAZA_p_SboForm.Update();

				if (callaza_l_sErrorRows != "")
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_Test_01");
					// Each list starts with a space, removed by Substring(1): ' 3 7' becomes '3
					// 7', which is inserted at %par1% between line breaks.
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n" + callaza_l_sErrorRows.Substring(1) + "\r\n");
					callaza_l_bReturn = (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1);
				}
				if (callaza_l_sModifRows != "")
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_Test_02");
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n" + callaza_l_sModifRows.Substring(1) + "\r\n");
					callaza_l_bReturn = (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1);
				}
			}
			catch (Exception callaza_l_objException)
			{
				throw callaza_l_objException;
			}
			return callaza_l_bReturn;
		}
		#endregion

		#region CALLAZA_m_TlacPrikaz
		/// <summary>
		/// Starts printing the payment order for a series on a new STA thread, so this call returns
		/// once the thread has started. The report name (PrikazZ for the Z and G types, PrikazT
		/// otherwise) and its Series and Lng parameters go through instance fields that
		/// CALLAZA_m_ThreadTlac reads, so they are set before Start.
		/// </summary>
		private void CALLAZA_m_TlacPrikaz(string callaza_a_sSeries)
		{
			try
			{
				callaza_i_sRptName = "";
				callaza_i_sRptLocation = "";
				callaza_i_htRptParams = new Hashtable();
				callaza_i_htRptParams.Add("Series", callaza_a_sSeries);
				callaza_i_htRptParams.Add("Lng", CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);
				if (callaza_i_bZahrMet || callaza_i_bVseobMet)
				{
					callaza_i_sRptName = "PrikazZ";
				}
				else
				{
					callaza_i_sRptName = "PrikazT";
				}
				callaza_i_tPrintThread = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadTlac));
				callaza_i_tPrintThread.SetApartmentState(System.Threading.ApartmentState.STA);
				callaza_i_tPrintThread.Start();
			}
			catch (Exception e)
			{
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + e.Message, 1, "", "", "");
			}
		}
		#endregion

		#region CALLAZA_m_TlacPlatAviza
		/// <summary>
		/// Prints the payment advice the same way, but first polls once a second until any earlier
		/// print thread has ended. Both threads use the same report fields, and overwriting them
		/// sooner could change what the earlier thread prints.
		/// </summary>
		private void CALLAZA_m_TlacPlatAviza(string callaza_a_sSeries)
		{
			try
			{
				if (callaza_i_tPrintThread != null)
				{
					while (callaza_i_tPrintThread.IsAlive)
					{
						System.Threading.Thread.Sleep(1000);
					}
				}

				callaza_i_sRptName = "PlatAvizo";
				callaza_i_sRptLocation = "";
				callaza_i_htRptParams = new Hashtable();
				callaza_i_htRptParams.Add("Series", callaza_a_sSeries);
				callaza_i_htRptParams.Add("Lng", CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);
				callaza_i_tPrintThread = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadTlac));
				callaza_i_tPrintThread.SetApartmentState(System.Threading.ApartmentState.STA);
				callaza_i_tPrintThread.Start();
			}
			catch (Exception e)
			{
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + e.Message, 1, "", "", "");
			}
		}
		#endregion

		#region CALLAZA_m_ThreadTlac
		/// <summary>
		/// Thread body: shows the report named in the shared fields through a new
		/// CALLAZA_ReportView. Errors go to a message box, and a failure of that message box itself
		/// is ignored, so no exception leaves the thread.
		/// </summary>
		private void CALLAZA_m_ThreadTlac()
		{
			try
			{
				CALLAZA_ReportView callaza_l_clsReportView = new CALLAZA_ReportView(CALLAZA_p_AddOn);
				callaza_l_clsReportView.CALLAZA_m_ShowReport(callaza_i_sRptName, callaza_i_sRptLocation, callaza_i_htRptParams);
			}
			catch (Exception e)
			{
				try
				{
					CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + e.Message, 1, "", "", "");
				}
				catch { }
			}
		}
		#endregion

		#region m_SortTableManage
		/// <summary>
		/// Loads this form's stored sortings into the CALLAZA_CSrt combo and selects the default
		/// returned by m_SortTableGetDflt, which receives S_Kod ascending and the Col2 caption as
		/// the main sorting. With a_bDefault true it only returns the default's display text, which
		/// CALLAZA_m_LoadForm uses for ORDER BY. With false it applies the default through
		/// CALLAZA_m_SortTable996 when it differs from the previous selection.
		/// </summary>
		public string m_SortTableManage(bool a_bDefault)
		{
			string callaza_l_sReturn = "";
			try
			{
                string callaza_l_sFormName = callaza_i_sFormName;

                // Hlavny stlpec a nove sortovanie
                string callaza_l_sMainColumn = callaza_i_sboMatrixFakt.Columns.Item("Col2").TitleObject.Caption;
                string callaza_l_sHlavneSortovanie = "\"S_Kod\" ASC";
                string callaza_l_sHlavneSortovanieView = callaza_i_sboMatrixFakt.Columns.Item("Col2").TitleObject.Caption + " ASC";
				string callaza_l_sNoveSortovanie = "";
                string callaza_l_sNoveSortovanieView = "";
                CALLAZA_p_Bussiness.m_SortTableGetDflt(callaza_l_sFormName, callaza_l_sMainColumn, callaza_l_sHlavneSortovanie, callaza_l_sHlavneSortovanieView, ref callaza_l_sNoveSortovanie, ref callaza_l_sNoveSortovanieView);

				// ziskam povodnu hodnotu
				string callaza_l_sPovodne = "";
				string callaza_l_sPovodneView = "";
				// The previous selection is read before the combo is refilled. In default mode, at
				// load time, the combo has no selection yet, so this step is skipped.
				if (!a_bDefault)
				{
					callaza_l_sPovodne = _sboCSrt.Selected.Value;
					callaza_l_sPovodneView = _sboCSrt.Selected.Description;
				}

				// zapisem do comba validne hodnoty
                string callaza_l_sComboQry = CALLAZA_p_Bussiness.m_SortTableGetVV(callaza_l_sFormName, ref _sNewSorting);
                
				// The combo choices come from the query that m_SortTableGetVV returns; the same
				// call sets _sNewSorting.
				CALLAZA_m_SetItemValidValuesDB(_sboCSrt, callaza_l_sComboQry, true);

				_sboCSrt.Select(callaza_l_sNoveSortovanie, BoSearchKey.psk_ByValue);

				if (a_bDefault) callaza_l_sReturn = callaza_l_sNoveSortovanieView;
				else if (callaza_l_sNoveSortovanie != callaza_l_sPovodne || callaza_l_sNoveSortovanieView != callaza_l_sPovodneView) CALLAZA_m_SortTable996(callaza_l_sNoveSortovanie);
			}
			catch (Exception e)
			{
				CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
			}

			return callaza_l_sReturn;
		}
		#endregion

		#endregion


		#region Attributes

		#region -----
		private CALLAZA_AddOn callaza_i_clsAddOn;
		/// <summary>
		/// Key scope for messages and the form name under which sortings are stored.
		/// </summary>
		private string callaza_i_sFormName = "CALLAZA_FDPLN";
		private string callaza_i_sErrMsg = "";
		private bool callaza_i_bResize;
		/// <summary>
		/// Keys CALLAZA_NMet_T and CALLAZA_NMet_L hold the item's original Top and Left.
		/// </summary>
		private Hashtable callaza_i_htResize = new Hashtable();

		/// <summary>
		/// UIDs of matrix columns with sortable titles; a title sort on one of them copies the
		/// matrix back into the table.
		/// </summary>
		private ArrayList _alSortMatrix = new ArrayList();
		/// <summary>
		/// Parent form supplying every filter; set only when the parent is a CALLAZA_FVPLN.
		/// </summary>
		private CALLAZA_FVPLN callaza_i_clsFVPLN;

		/// <summary>
		/// Wrapper for cell access to CALLAZA_MFakt, fetched again from CALLAZA_p_Matrixes after
		/// each rebuild of the matrix.
		/// </summary>
		private CALLAZA_Matrix callaza_i_clsMatrixFakt;
		private Matrix callaza_i_sboMatrixFakt;
		/// <summary>
		/// Backing table of the matrix. Row i-1 describes matrix row i, which the sorts, select-all
		/// and cell handlers rely on.
		/// </summary>
		private System.Data.DataTable callaza_i_dtMatrixFakt;

		/// <summary>
		/// Rows returned by the last DataTable.Select in the sort methods; they are copied into a
		/// new table right away.
		/// </summary>
		private DataRow[] callaza_i_draMatrixFakt;

		/// <summary>
		/// True when payment dates follow each document's due date instead of the fixed
		/// callaza_i_sDSpl.
		/// </summary>
		private bool callaza_i_bDle;
		private string callaza_i_sDSpl = "";
		private string callaza_i_sMet = "";
		private string callaza_i_sStr = "";
		/// <summary>
		/// Output format: the form code from CALLAZA_EStr with O appended. It selects the note
		/// length, charge handling, SWIFT checks and file layout.
		/// </summary>
		private string callaza_i_sStrOut = "";
		/// <summary>
		/// Series of the staging rows written by the current run; cleared when writing fails.
		/// </summary>
		private string callaza_i_sSeries = "";
		/// <summary>
		/// Draft series passed in by the parent. It may be a comma-separated list until the file
		/// step merges it, and it is empty when no draft is reopened.
		/// </summary>
		private string callaza_i_sSeriesPD = "";
		private string callaza_i_sSeriesPDold = "";
		/// <summary>
		/// Chooses template 7 over 71 for a reopened draft; stays true when no draft is given.
		/// </summary>
		private bool callaza_i_bPNAK = true;
		/// <summary>
		/// Holds FormCodeO, BankCode, FormCodeI and CurrType, all filled in CALLAZA_m_LoadForm.
		/// </summary>
		private Hashtable callaza_i_htStr = new Hashtable();
		/// <summary>
		/// Currency type Z and G of the output format. At most one is true, and when neither is,
		/// the account-number path is used.
		/// </summary>
		private bool callaza_i_bZahrMet;
		private bool callaza_i_bVseobMet;

		/// <summary>
		/// Whether to print the payment order (CALLAZA_HPrPap) and the payment advice (CALLAZA_HPA)
		/// after output.
		/// </summary>
		private bool callaza_i_bPrPap;
		private bool callaza_i_bPA;
		/// <summary>
		/// Last print thread started; CALLAZA_m_TlacPlatAviza waits for it to end.
		/// </summary>
		private System.Threading.Thread callaza_i_tPrintThread;
		/// <summary>
		/// Report name, location and parameters shared with the print thread.
		/// </summary>
		private string callaza_i_sRptName = "";
		private string callaza_i_sRptLocation = "";
		private Hashtable callaza_i_htRptParams = new Hashtable();
		/// <summary>
		/// Matrix row of the last right click on a data row, or 0 when none is pending.
		/// </summary>
		private int callaza_i_iContextMenuInfoRow;
		/// <summary>This text will be shown in right click menu for BP Matrix when user selects a row, and clicks right mouse!</summary>
		private string callaza_i_sMenuCALLAZA_1292 = "";
		
		/// <summary>
		/// Configured column names for the internal number, the constant and specific symbols, the
		/// note, and the PD, 30 and 24 override groups; '-' means not configured.
		/// </summary>
		private string callaza_i_sICPD = "";
		private string callaza_i_sKS = "";
		private string callaza_i_sSS = "";
		private string callaza_i_sPozn = "";
		private string callaza_i_sKBPD = "";
		private string callaza_i_sACPD = "";
		private string callaza_i_sIBPD = "";
		private string callaza_i_sKS30 = "";
		private string callaza_i_sSS30 = "";
		private string callaza_i_sPozn30 = "";
		private string callaza_i_sKB30 = "";
		private string callaza_i_sAC30 = "";
		private string callaza_i_sIB30 = "";
		private string callaza_i_sBP30 = "";
		private string callaza_i_sKS24 = "";
		private string callaza_i_sSS24 = "";
		private string callaza_i_sPozn24 = "";
		private string callaza_i_sKB24 = "";
		private string callaza_i_sAC24 = "";
		private string callaza_i_sIB24 = "";
		private string callaza_i_sBP24 = "";
		/// <summary>
		/// Maximum note length for the output format; 0 turns notes off.
		/// </summary>
		private int callaza_i_iPoznMaxLength;
		/// <summary>
		/// Negated day shift for due dates, kept as text such as -3.
		/// </summary>
		private string _sZDS = "";

		/// <summary>
		/// Combo value that activates menu item 4869 instead of applying a sort; set by
		/// m_SortTableGetVV.
		/// </summary>
		private string _sNewSorting = "";
		/// <summary>
		/// The CALLAZA_CSrt sort combo, assigned in CALLAZA_m_LoadForm.
		/// </summary>
		private ComboBox _sboCSrt;

		/// <summary>
		/// Handshake flags for the CALLAZA_FDSRTT and CALLAZA_FDGET forms, read in FORM_ACTIVATE.
		/// </summary>
		private bool callaza_i_bActivatedSRTT;
		private bool callaza_i_bSelectedSRTT;
		private bool callaza_i_bCanceledSRTT;
		private bool callaza_i_bActivatedGET;
		private bool callaza_i_bSelectedGET;
		private bool callaza_i_bCanceledGET;

		/// <summary>
		/// Seven ';'-separated values for CALLAZA_FDGET, in the order CALLAZA_m_SaveSortingBefore
		/// writes them.
		/// </summary>
		private string callaza_i_sParamGET = "";

        /// <summary>
        /// Totals accuracy read from the admin info at load.
        /// </summary>
        private string callaza_i_sSumDec = "";
		#endregion

		#region SQL statements

		/// <summary>
		/// SQL templates read in the constructor by index; the callaza_parameter placeholders in
		/// them are filled per call.
		/// </summary>
		private string callaza_i_sSelectForm = "";

		private string callaza_i_sSelectMatrixPM = "";
		private string callaza_i_sSelectMatrixBPM = "";
		private string callaza_i_sSelectAmountS = "";
		private string callaza_i_sSelectValidPartner = "";
		private string callaza_i_sSelectDocType = "";

		private string callaza_i_sSelectMatrixPD = "";
		private string callaza_i_sSelectMatrixPD_N = "";
		private string callaza_i_sSelectInsertBABO1_PD = "";

		private string callaza_i_sSelectDeleteBABO1 = "";
		private string callaza_i_sSelectUpdateBABO1 = "";
		private string callaza_i_sSelectInsertBABO1 = "";

		private string callaza_i_sSelectZjednotSeries = "";

		private string callaza_i_sSelectPLPR = "";
	

		private string callaza_i_sSelectCurrType = "";

		private string callaza_i_sSelectVV_Charges = "";
		private string callaza_i_sSelectVV_Charges_Dflt = "";

        private string callaza_i_sSelectVV_ODSC = "";

		#endregion

		#endregion
	}
}
