/*
 * Shows the item prices of one price list, callaza_i_sCennik, next to a price calculated from its
 * base list times a per-row multiple, lets the user edit, recalculate or clear them, and writes
 * the result to the items through SAPbobsCOM in one transaction. The parent CALLAZA_SAPFORM
 * supplies everything through its CALLAZA_p_FormParamsCENSPEC table: the price list data source,
 * the item, business partner and group filters, and the id of a companion form; this form
 * registers its own UniqueID there and clears it on close. CALLAZA_m_LoadForm reads settings and
 * calls CALLAZA_m_FillMatrix, which runs an SQL template and keeps the result in
 * callaza_i_dtMatrix beside the matrix. Each row edit loads one matrix line into the user data
 * sources with GetLineData, changes them and the matching DataTable row, and writes the line back
 * with SetLineData. Double-clicking a header sorts the matrix, and typing in CALLAZA_E5 searches
 * the DataTable and selects the matching line by Col1.
 */
using System;
using System.Data;
using SAPbouiCOM;
using SAPbobsCOM;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
//-------------------------------------------------------------
namespace CALLAZA.BANKA
{
	/// <summary>
	/// CALLAZA_FDCENS 180330
	/// </summary>
	public class CALLAZA_FDCENS : CALLAZA_Form
	{
		//constants for modal window and its items
		private const string callaza_i_sMatrix = "CALLAZA_M3";

		//system
		private CALLAZA_AddOn callaza_i_clsAddOn = null;

		//controls
		private SAPbouiCOM.Matrix callaza_i_sboMatrix = null;
		//UDS
		private SAPbouiCOM.UserDataSource callaza_i_sboUDSCol0 = null;
		/// <summary>
		/// Each user data source is bound to one matrix column; GetLineData copies a matrix line
		/// into them and SetLineData copies them back, so their values only belong to a row between
		/// those two calls. The "#" source (callaza_i_sboUDSCol0) holds the 1-based DataTable row
		/// number of the line.
		/// </summary>
		private SAPbouiCOM.UserDataSource callaza_i_sboUDSCol1 = null;
		/// <summary>
		/// Col3S and Col5S hold keys built by CALLAZA_m_Values2ForSort for the formatted amounts
		/// shown in Col3 and Col5; sorting and searching on Col3 or Col5 use these keys instead of
		/// the display text.
		/// </summary>
		private SAPbouiCOM.UserDataSource callaza_i_sboUDSCol3S = null;
		private SAPbouiCOM.UserDataSource callaza_i_sboUDSCol3 = null;
		/// <summary>
		/// Multiple applied to the base price; each recalculation in this form is BasePrice times
		/// this value, rounded to callaza_i_iPriceDec decimals.
		/// </summary>
		private SAPbouiCOM.UserDataSource callaza_i_sboUDSCol4 = null;
		private SAPbouiCOM.UserDataSource callaza_i_sboUDSCol5S = null;
		private SAPbouiCOM.UserDataSource callaza_i_sboUDSCol5 = null;
		/// <summary>
		/// Y/N flag. Y marks a row whose price is not the calculated one; switching a row to N
		/// restores the calculated price (CALLAZA_m_EditMan).
		/// </summary>
		private SAPbouiCOM.UserDataSource callaza_i_sboUDSCol6 = null;

		//UI API
		private CALLAZA.Base.Form.CALLAZA_Matrix callaza_i_clsMatrix = null;

		//variables

		private string callaza_i_sFormName = "CALLAZA_FDCENS";
		/// <summary>
		/// Receives the message from CALLAZA_m_SplitValues2; CALLAZA_m_EditPrice shows it in the
		/// status bar when parsing fails.
		/// </summary>
		private string callaza_i_sErrMsg = string.Empty;
		/// <summary>
		/// Maps a column UniqueID to the BoGridSortType last used for it. It is filled only for
		/// sortable columns and only when CALLAZA_p_Functionality88 is set; when it is empty,
		/// CALLAZA_m_SortMatrix ignores every header.
		/// </summary>
		private System.Collections.Hashtable callaza_i_htMtxSort = null;
		/// <summary>
		/// Column last sorted and its kind: "A" is searched by prefix, "N" by numeric comparison
		/// and "AN" through its S sort key. CALLAZA_m_FindRecord builds its filter from these two
		/// fields.
		/// </summary>
		private string callaza_i_sSortedCol = "";
		private string callaza_i_sSortedColType = "";
		/// <summary>
		/// Query result kept in memory. Row i-1 belongs to the matrix line whose "#" value is i;
		/// this still holds after the matrix is sorted, so rows are looked up by "#" and not by
		/// matrix position. Its column names match the matrix column ids, because
		/// CALLAZA_m_FindRecord filters on callaza_i_sSortedCol.
		/// </summary>
		private System.Data.DataTable callaza_i_dtMatrix = null;
		/// <summary>
		/// ListNum and BASE_NUM of the edited list. When they are equal, the list is its own base:
		/// Col4 and Col6 are hidden, and saved prices also become the new base prices.
		/// </summary>
		private string callaza_i_sCennik = "";
		private string callaza_i_sBaseCennik = "";
		private bool callaza_i_bForm608Refresh = false;
		/// <summary>
		/// UniqueID of the companion form, taken from the parent's "Form608" entry. Item "8" shows
		/// this form, and closing this form closes it.
		/// </summary>
		private string callaza_i_sForm608 = "";
		/// <summary>
		/// Decimals from the PriceAccuracy admin setting. They drive every decimal.Round here and
		/// the precision used when prices are compared.
		/// </summary>
		private int callaza_i_iPriceDec = 0;
		/// <summary>
		/// From the DisplayCurrencyontheRight admin setting. It is passed to the query as 1 or 0
		/// and to CALLAZA_m_JoinValues2, so edited cells get the same layout as loaded ones.
		/// </summary>
		private bool callaza_i_bDisplayCurrencyontheRight = true;

		/// <summary>
		/// SQL template read once in the constructor. CALLAZA_m_FillMatrix replaces its
		/// placeholders in a new string on each fill, so the template itself stays unchanged
		/// between refreshes.
		/// </summary>
		private string            callaza_i_sSelectList = "";

		/// <summary>
		/// Parent form, if it is a CALLAZA_SAPFORM. Most handlers read their parameters from it, so
		/// the form expects to be opened from one.
		/// </summary>
		private CALLAZA_SAPFORM callaza_i_clsSAPFORM = null;

		/// <summary>
		/// The parent is matched by exact full type name, so only an object of exactly
		/// CALLAZA.BANKA.CALLAZA_SAPFORM, not a subclass, is used as the parameter source. Entry 1
		/// of the SQL source file is loaded here once and reused by every refresh.
		/// </summary>
		public CALLAZA_FDCENS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			callaza_i_clsAddOn = callaza_a_clsAddOn;

			if (CALLAZA_p_ParentObject != null)
			{
				if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_SAPFORM")
				{
					callaza_i_clsSAPFORM = (CALLAZA_SAPFORM)CALLAZA_p_ParentObject;
				}
			}

            callaza_i_sSelectList   = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName                                 , 1);
		}

		/// <summary>
		/// system AddOn
		/// </summary>
		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get
			{
				return callaza_i_clsAddOn;
			}
		}
		/// <summary>
		/// business functionality
		/// </summary>
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			// Forwards to the add-on's shared business object. This form uses it for queries,
			// admin settings, and formatting or parsing price and currency text.
			get
			{
				return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
			}
		}

		#region SBO event functions
		/// <summary>
		/// Fills the form before the base load logic runs.
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{
			//base implementation
			CALLAZA_m_LoadForm();

			//base implementation
			base.CALLAZA_m_FormLoadEvent();
		}
		/// <summary>
		/// After each activation, refills the matrix once if the parent has raised its
		/// Form608Refresh flag. The flag is cleared first, so later activations do not reload. Any
		/// error, including a missing parent, is ignored, and the base handler still runs.
		/// </summary>
		protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				if ((bool)callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["Form608Refresh"] == true)
				{
					callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["Form608Refresh"] = false;
					CALLAZA_m_FillMatrix();
				}
			}
			catch
			{
			}
			//base implementation
			base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		/// <summary>
		/// Turns row selection off whenever the matrix is clicked, so clicking does not select
		/// rows; CALLAZA_m_FindRecord switches to single selection to mark its match.
		/// </summary>
		protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				switch (pVal.ItemUID)
				{
					case callaza_i_sMatrix:
						callaza_i_sboMatrix.SelectionMode = SAPbouiCOM.BoMatrixSelect.ms_None;
						break;
				}
			}
			catch
			{
			}

			//base implementation
			base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}
		/// <summary>
		/// Handles Col6 after the click is processed. The header (row 0) applies CALLAZA_m_Manually
		/// to all rows, and a cell click passes that row's new flag to CALLAZA_m_EditMan.
		/// </summary>
		protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				switch (pVal.ItemUID)
				{
					case callaza_i_sMatrix:
						if (pVal.ColUID == "Col6")
						{
							if (pVal.Row == 0)
							{
								//if vybratie posunuli o stlpec 21.7.2011
								CALLAZA_m_Manually();
							}
							else
							{
								//if vybratie posunuli o stlpec 21.7.2011
								CALLAZA_m_EditMan(ref pVal);
							}
						}
						break;
				}
			}
			catch
			{
			}

			//base implementation
			base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		/// <summary>
		/// Searches on every key in CALLAZA_E5 except Enter (character 13), so the selection
		/// follows the text as it is typed. Exceptions rethrown by CALLAZA_m_FindRecord are caught
		/// and dropped here.
		/// </summary>
		protected override void CALLAZA_m_KEY_DOWN_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				switch (pVal.ItemUID)
				{
					case "CALLAZA_E5":
						if (pVal.CharPressed != 13)
						{
							CALLAZA_m_FindRecord(pVal.ItemUID);
						}
						break;
				}
			}
			catch
			{
			}

			//base implementation
			base.CALLAZA_m_KEY_DOWN_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		/// <summary>
		/// A double-click on a column title (row 0) sorts; double-clicks on data rows only reach
		/// the base handler.
		/// </summary>
		protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			switch (pVal.ItemUID)
			{
				case callaza_i_sMatrix:
					if (pVal.Row == 0)
					{
						CALLAZA_m_SortMatrix(ref pVal);
					}
					break;
			}

			//base implementation
			base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		/// <summary>
		/// A changed Col5 cell on a data row is checked by CALLAZA_m_EditPrice. A false result sets
		/// BubbleEvent to false, which cancels the validation and skips the base handler; an
		/// exception leaves BubbleEvent true.
		/// </summary>
		protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			//default
			BubbleEvent = true;

			try
			{
                switch (pVal.ItemUID)
                {
                    case callaza_i_sMatrix:
                        if (pVal.Row > 0)
                        {
                            if (pVal.ItemChanged)
                            {
                                switch (pVal.ColUID)
                                {
                                    case "Col5":
                                        BubbleEvent = CALLAZA_m_EditPrice(ref pVal);
                                        break;
                                }
                            }
                        }
                        break;
                }
            }
            catch
            {
            }
			//base implementation
			if (BubbleEvent)
			{
				base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}
		/// <summary>
		/// Item "1" in form mode 2 (fm_UPDATE_MODE, which CALLAZA_m_Manually and
		/// CALLAZA_m_ClearPriceList set) saves through CALLAZA_m_UpdatePriceList. A false result
		/// cancels the press, so the form does not leave update mode.
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			//default
			BubbleEvent = true;
			try
			{

				switch (pVal.ItemUID)
				{
					case "1":
						if (pVal.FormMode == 2)
						{
							BubbleEvent = CALLAZA_m_UpdatePriceList();
						}
						break;
				}
			}
			catch (Exception ex)
			{
                string callaza_l_sErrMsg = ex.Message;
			}
			//base implementation
			if (BubbleEvent)
			{
				base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}
		/// <summary>
		/// Item "8" brings the companion form forward with its item "1" disabled; item "9" clears
		/// the shown prices. If the companion form cannot be found, Forms.Item throws and the error
		/// is ignored.
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				switch (pVal.ItemUID)
				{
					case "8":
                        SAPbouiCOM.Form callaza_l_sboForm608 = CALLAZA_p_SboApplication.Forms.Item(callaza_i_sForm608);
                        callaza_l_sboForm608.Items.Item("1").Enabled = false;
                        callaza_l_sboForm608.Visible = true;
                        callaza_l_sboForm608.Select();
                        break;
					case "9":
						CALLAZA_m_ClearPriceList();
						break;
				}
			}
			catch
			{
			}

			//base implementation
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		/// <summary>
		/// Clears this form's registration on the parent and closes the companion form. Both steps
		/// share one try, so an exception in the first one skips the close.
		/// </summary>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
                callaza_i_clsSAPFORM.CALLAZA_p_FormCENSPEC = "";
                SAPbouiCOM.Form callaza_l_sboForm608 = CALLAZA_p_SboApplication.Forms.Item(callaza_i_sForm608);
                callaza_l_sboForm608.Close();
            }
			//catch
			catch
			{
			}

			//base implementation
			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion
		/// <summary>
		/// zaplni formular datami
		/// </summary>
		private void CALLAZA_m_LoadForm()
		{
			// The order matters. The parent parameters and admin settings must be read before
			// CALLAZA_m_FillMatrix, which puts them into the query. callaza_i_htMtxSort must also
			// exist first, because the fill clears it. Any exception stops loading and is shown in
			// a message box.
			try
			{
                // Registers this form's UniqueID with the parent; the form-close handler resets it
                // to an empty string.
                callaza_i_clsSAPFORM.CALLAZA_p_FormCENSPEC = CALLAZA_p_SboForm.UniqueID;
                //DataSource
                SAPbouiCOM.DBDataSource callaza_l_sboDBDataSource = (SAPbouiCOM.DBDataSource)callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["DBDataSourceOPLN"];

                //Form 608
                callaza_i_sForm608 = callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["Form608"].ToString();

                callaza_i_bForm608Refresh = (bool)callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["Form608Refresh"];

                //title
				CALLAZA_p_SboForm.Title = callaza_l_sboDBDataSource.GetValue("ListName", 0);
				
				//price list
				callaza_i_sCennik = callaza_l_sboDBDataSource.GetValue("ListNum", 0);

				//base price list
				callaza_i_sBaseCennik = callaza_l_sboDBDataSource.GetValue("BASE_NUM", 0);

				//price accaracy
				string callaza_l_sPriceDec = "";
				CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PriceAccuracy", ref callaza_l_sPriceDec);
				callaza_i_iPriceDec = CALLAZA_m_ParseInt(callaza_l_sPriceDec);

				//DisplayCurrencyontheRight
				string callaza_l_sDisplayCurrencyontheRight = "";
				CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("DisplayCurrencyontheRight", ref callaza_l_sDisplayCurrencyontheRight);
				// bool.Parse accepts only true or false, in any letter case, so any other stored
				// value throws and ends the load.
				callaza_i_bDisplayCurrencyontheRight = bool.Parse(callaza_l_sDisplayCurrencyontheRight);

				callaza_i_sboMatrix = (SAPbouiCOM.Matrix)CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrix).Specific;
				// Base-class wrapper registered under the same matrix id; it loads the DataTable
				// into the matrix.
				callaza_i_clsMatrix = (CALLAZA.Base.Form.CALLAZA_Matrix)CALLAZA_p_Matrixes[callaza_i_sMatrix];
				//if cennik je baza column "New" a "Manually" not visible
				if (callaza_i_sBaseCennik == callaza_i_sCennik)
				{
					// A list that is its own base has no multiple or flag to show. Visibility is
					// set before AutoResizeColumns, so widths are computed for the visible columns
					// only.
					callaza_i_sboMatrix.Columns.Item("Col4").Visible = false;
					callaza_i_sboMatrix.Columns.Item("Col6").Visible = false;
				}
				callaza_i_sboMatrix.AutoResizeColumns();
				
				// Data sources are looked up by id; each must be the one bound to its matrix
				// column, or GetLineData and SetLineData move the wrong values.
				callaza_i_sboUDSCol0 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("#");
				callaza_i_sboUDSCol1 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col1");
				callaza_i_sboUDSCol3S = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col3S");
				callaza_i_sboUDSCol3 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col3");
				callaza_i_sboUDSCol4 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col4");
				callaza_i_sboUDSCol5S = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col5S");
				callaza_i_sboUDSCol5 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col5");
				callaza_i_sboUDSCol6 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col6");

                // Header sorting is switched on only when CALLAZA_p_Functionality88 is set;
                // CALLAZA_m_FillMatrix then registers these columns in callaza_i_htMtxSort.
                if (CALLAZA_p_AddOn.CALLAZA_p_Functionality88)
                {
                    callaza_i_sboMatrix.Columns.Item("Col1").TitleObject.Sortable = true;
                    callaza_i_sboMatrix.Columns.Item("Col2").TitleObject.Sortable = true;
                    callaza_i_sboMatrix.Columns.Item("Col2_1").TitleObject.Sortable = true;
                    callaza_i_sboMatrix.Columns.Item("Col3S").TitleObject.Sortable = true;
                    callaza_i_sboMatrix.Columns.Item("Col3").TitleObject.Sortable = true;
                    callaza_i_sboMatrix.Columns.Item("Col4").TitleObject.Sortable = true;
                    callaza_i_sboMatrix.Columns.Item("Col5S").TitleObject.Sortable = true;
                    callaza_i_sboMatrix.Columns.Item("Col5").TitleObject.Sortable = true;
                }

                // Created before the first fill; CALLAZA_m_FillMatrix rebuilds its contents on
                // every fill.
                callaza_i_htMtxSort = new System.Collections.Hashtable();
                //Fill Matrix 
                CALLAZA_m_FillMatrix();
			}
			//catch
			catch (Exception ex)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "OK", "", "");
			}
		}
		/// <summary>
		/// naplni matrix
		/// </summary>
		private void CALLAZA_m_FillMatrix()
		{
			// Freeze stops repainting during the reload. The finally block unfreezes and updates
			// the form even when the query fails and only a message box is shown.
			CALLAZA_p_SboForm.Freeze(true);
			try
			{
				//main process
				try
				{
					callaza_i_sboMatrix.Clear();

					// The placeholders are replaced in this order: price list, base list, 1 or 0
					// from callaza_i_bDisplayCurrencyontheRight, decimals, and decimal separator.
					// For example, ListNum 3, BASE_NUM 1, currency on the right, 2 decimals and
					// "," give 3, 1, 1, 2 and ",".
					string callaza_l_sSelect = callaza_i_sSelectList.Replace("callaza_parameter1", callaza_i_sCennik);
					callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", callaza_i_sBaseCennik);
					if (callaza_i_bDisplayCurrencyontheRight)
					{
						callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter3", "1");
					}
					else
					{
						callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter3", "0");
					}
					callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter4", callaza_i_iPriceDec.ToString());
					callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter5", CALLAZA_p_AddOn.CALLAZA_p_DecimalSeparator);
					//CardCode
                    if (callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["CardCode1"].ToString() != "")
					{
                        callaza_l_sSelect += " AND T0.\"CardCode\">=N'" + callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["CardCode1"].ToString().Replace("'", "''") + "'";
					}
                    if (callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["CardCode2"].ToString() != "")
					{
                        callaza_l_sSelect += " AND T0.\"CardCode\"<=N'" + callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["CardCode2"].ToString().Replace("'", "''") + "'";
					}
					//Item
                    if (callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["ItemCode1"].ToString() != "")
					{
                        callaza_l_sSelect += " AND T0.\"ItemCode\">=N'" + callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["ItemCode1"].ToString().Replace("'", "''") + "'";
					}
                    if (callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["ItemCode2"].ToString() != "")
					{
                        callaza_l_sSelect += " AND T0.\"ItemCode\"<=N'" + callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["ItemCode2"].ToString().Replace("'", "''") + "'";
					}
					//Item Group
                    if (callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["ItmsGrpCod"].ToString() != "")
					{
                        int callaza_l_iItmsGrpCod;
                        // The group filter is added only when the value parses as an integer; any
                        // other text is dropped without notice, and all groups are shown.
                        if (int.TryParse(callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["ItmsGrpCod"].ToString(), out callaza_l_iItmsGrpCod))
                        {
                            callaza_l_sSelect += " AND T0.\"ItmsGrpCod\"=" + callaza_l_iItmsGrpCod.ToString();
                        }
					}
					//Order By
					callaza_l_sSelect += " ORDER BY T0.FrgnName COLLATE Slovak_CI_AS";

					// Each fill resets sorting. Every sortable column starts as ascending, and
					// Col2_1 of kind "A" becomes the current sort, so the first double-click on
					// Col2_1 flips it to descending.
					callaza_i_htMtxSort.Clear();
					if (CALLAZA_p_AddOn.CALLAZA_p_Functionality88)
					{
                        foreach (SAPbouiCOM.Column callaza_l_sboColumn in callaza_i_sboMatrix.Columns)
						{
							if (callaza_i_sboMatrix.Columns.Item(callaza_l_sboColumn.UniqueID).TitleObject.Sortable)
							{
								callaza_i_htMtxSort.Add(callaza_l_sboColumn.UniqueID, SAPbouiCOM.BoGridSortType.gst_Ascending);
							}
						}
					}
					callaza_i_sSortedCol = "Col2_1";
					callaza_i_sSortedColType = "A";
					// The new DataTable replaces the old one before the matrix is loaded from it;
					// all later edits write into this instance.
					callaza_i_dtMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect);
					callaza_i_clsMatrix.CALLAZA_m_SetMatrixFromDataTable(callaza_i_dtMatrix, true);

					// A fresh load counts as unchanged, so the form leaves update mode and item
					// "1" no longer triggers a save.
					CALLAZA_p_SboForm.Mode = SAPbouiCOM.BoFormMode.fm_OK_MODE;
				}
				//catch
				catch (Exception ex)
				{
					CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
				}
			}
			finally
			{
				CALLAZA_p_SboForm.Freeze(false);
				CALLAZA_p_SboForm.Update();
			}
		}
		/// <summary>
		/// podla vybraneho stlpca zorad matrix
		/// </summary>
		/// <param name="pVal"></param>
		/// <returns></returns>
		private bool CALLAZA_m_SortMatrix(ref SAPbouiCOM.ItemEvent pVal)
		{
			// Only columns in callaza_i_htMtxSort react. The search box and selections are
			// cleared, so no earlier match stays highlighted after the rows move. A column that is
			// not the current sort starts descending; sorting the current column again flips its
			// stored direction, so Col1 twice gives descending, then ascending.
			bool callaza_l_bReturnValue = true;
			try
			{
				if (callaza_i_htMtxSort.ContainsKey(pVal.ColUID) == true)
				{
					CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_E5", "");
                    callaza_i_sboMatrix.ClearSelections();

					SAPbouiCOM.BoGridSortType callaza_l_sortType;
					if (pVal.ColUID == callaza_i_sSortedCol)
					{
						callaza_l_sortType = (SAPbouiCOM.BoGridSortType)callaza_i_htMtxSort[pVal.ColUID];
						if (callaza_l_sortType == SAPbouiCOM.BoGridSortType.gst_Descending)
						{
							callaza_l_sortType = SAPbouiCOM.BoGridSortType.gst_Ascending;
						}
						else
						{
							callaza_l_sortType = SAPbouiCOM.BoGridSortType.gst_Descending;
						}
					}
					else
					{
						callaza_l_sortType = SAPbouiCOM.BoGridSortType.gst_Descending;
					}

					switch (pVal.ColUID)
					{
						// Col3 and Col5 show formatted amounts with currency, so the sort runs on
						// their companion S columns, which hold the CALLAZA_m_Values2ForSort keys.
						// The direction is still stored under the visible column id.
						case "Col3":
						case "Col5":
							callaza_i_sboMatrix.Columns.Item(pVal.ColUID + "S").TitleObject.Sort(callaza_l_sortType);
							break;
						default:
                            callaza_i_sboMatrix.Columns.Item(pVal.ColUID).TitleObject.Sort(callaza_l_sortType);
                            break;
                    }

                    callaza_i_htMtxSort[pVal.ColUID] = callaza_l_sortType;
					callaza_i_sSortedCol = pVal.ColUID;

					// The kind tells CALLAZA_m_FindRecord how to compare: "AN" against the S sort
					// key, "N" numerically, and "A" by prefix.
					switch (pVal.ColUID)
					{
						case "Col3":
						case "Col5":
							callaza_i_sSortedColType = "AN";
							break;
						case "Col4":
							callaza_i_sSortedColType = "N";
							break;
						default:
							callaza_i_sSortedColType = "A";
							break;
					}
				}
			}
			//catch
			catch (Exception ex)
			{
				callaza_l_bReturnValue = false;
				CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
			return callaza_l_bReturnValue;
		}
		/// <summary>
		/// manualne nove ceny
		/// </summary>
		private void CALLAZA_m_Manually()
		{
			CALLAZA_p_SboForm.Freeze(true);
			try
			{
				//main process
				try
				{
                    // Switches Col6 for all rows at once. If every row reads FALSE, every row
                    // becomes Y and prices are kept. Otherwise every row becomes N, and rows that
                    // were Y are first recalculated back to the computed price.
                    if (callaza_i_sboMatrix.RowCount > 0)
					{
						//if vybratie posunuli o stlpec 21.7.2011
						bool callaza_l_bNoMan = true;
                        for (int callaza_l_iRow = 1; callaza_l_iRow <= callaza_i_sboMatrix.RowCount; callaza_l_iRow++)
						{
							// The &= keeps the result true only while each cell equals FALSE after
							// ToUpper; one checked row makes it false.
							callaza_l_bNoMan &= (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "Col6", callaza_l_iRow).ToUpper() == "FALSE");
						}

						decimal callaza_l_dMultiple = 0;
						decimal callaza_l_dPrice = 0;
						string callaza_l_sCurrency = "";
                        for (int callaza_l_iRow = 1; callaza_l_iRow <= callaza_i_sboMatrix.RowCount; callaza_l_iRow++)
						{
							//edituj riadok
                            callaza_i_sboMatrix.GetLineData(callaza_l_iRow);
							//najdi riadok v DataTable
							int callaza_l_iDataRow = CALLAZA_m_ParseInt(callaza_i_sboUDSCol0.ValueEx);
							//enable li manualne zmeny ?
							//if vybratie posunuli o stlpec 21.7.2011
							if (callaza_i_sboUDSCol6.ValueEx == "Y")
							{
								callaza_l_dMultiple = CALLAZA_m_ParseDecimal(callaza_i_sboUDSCol4.ValueEx);
								// Example: BasePrice 12.50 and multiple 1.1 give 13.750. With
								// PriceAccuracy 1, decimal.Round rounds a half to the even digit
								// and gives 13.8, while 2.25 would give 2.2.
								callaza_l_dPrice = decimal.Round(CALLAZA_m_ParseDecimal(callaza_i_dtMatrix.Rows[callaza_l_iDataRow - 1]["BasePrice"].ToString()) * callaza_l_dMultiple, callaza_i_iPriceDec);
								callaza_l_sCurrency = callaza_i_dtMatrix.Rows[callaza_l_iDataRow - 1]["BaseCur"].ToString();
								callaza_i_sboUDSCol5.ValueEx = CALLAZA_p_Bussiness.CALLAZA_m_JoinValues2(callaza_l_dPrice, callaza_l_sCurrency, callaza_i_iPriceDec, callaza_i_bDisplayCurrencyontheRight);
								callaza_i_sboUDSCol5S.ValueEx = CALLAZA_m_Values2ForSort(callaza_l_dPrice, callaza_l_sCurrency);
								// The DataTable copy gets the same values, so searching and later
								// recalculation see the new price.
								callaza_i_dtMatrix.Rows[callaza_l_iDataRow - 1]["Price"] = callaza_l_dPrice;
								callaza_i_dtMatrix.Rows[callaza_l_iDataRow - 1]["Cur"] = callaza_l_sCurrency;
								callaza_i_dtMatrix.Rows[callaza_l_iDataRow - 1]["Col5"] = callaza_i_sboUDSCol5.ValueEx;
								callaza_i_dtMatrix.Rows[callaza_l_iDataRow - 1]["Col5S"] = callaza_i_sboUDSCol5S.ValueEx;
							}
							//if vybratie posunuli o stlpec 21.7.2011
							callaza_i_sboUDSCol6.ValueEx = callaza_l_bNoMan == true ? "Y" : "N";
							// Col6 is written for every row, whether or not its price changed.
							callaza_i_dtMatrix.Rows[callaza_l_iDataRow - 1]["Col6"] = callaza_i_sboUDSCol6.ValueEx;
							//milinium
							callaza_i_sboMatrix.SetLineData(callaza_l_iRow);
						}
						//po matrix
						CALLAZA_p_SboForm.Items.Item("CALLAZA_E5").Click(SAPbouiCOM.BoCellClickType.ct_Regular);
						// Update mode is what lets item "1" call CALLAZA_m_UpdatePriceList for
						// these changes.
						CALLAZA_p_SboForm.Mode = SAPbouiCOM.BoFormMode.fm_UPDATE_MODE;
					}
				}
				//catch
				catch (Exception ex)
				{
					CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
				}
			}
			finally
			{
				CALLAZA_p_SboForm.Freeze(false);
				CALLAZA_p_SboForm.Update();
			}
		}
		/// <summary>
		/// EditPrice
		/// </summary>
		/// <param name="pVal"></param>
		/// <returns></returns>
		private bool CALLAZA_m_EditPrice(ref SAPbouiCOM.ItemEvent pVal)
		{
			// Parses the typed Col5 text, rewrites it in the standard layout, and stores price and
			// currency in the DataTable. Returns false when CALLAZA_m_SplitValues2 rejects the
			// text or an exception occurs; the caller then cancels the validation.
			bool callaza_l_bReturnValue = true;

			try
			{
				//edituj riadok
				int callaza_l_iRow = pVal.Row;
				callaza_i_sboMatrix.GetLineData(callaza_l_iRow);
				//ceka sa dalsia formatovana hodnota
				string callaza_l_sEnteredPrice = callaza_i_sboUDSCol5.ValueEx.ToUpper();
				//najdi riadok v DataTable
				int callaza_l_iDataRow = CALLAZA_m_ParseInt(callaza_i_sboUDSCol0.ValueEx);
				//pozri ci sa nemeni rounding, predtym
				decimal callaza_l_dMultiple = CALLAZA_m_ParseDecimal(callaza_i_sboUDSCol4.ValueEx);
				// The calculated price is worked out before parsing, so the typed value can be
				// compared with it below.
				decimal callaza_l_dPrice = decimal.Round(CALLAZA_m_ParseDecimal(callaza_i_dtMatrix.Rows[callaza_l_iDataRow - 1]["BasePrice"].ToString()) * callaza_l_dMultiple, callaza_i_iPriceDec);
				string callaza_l_sCur = callaza_i_dtMatrix.Rows[callaza_l_iDataRow - 1]["BaseCur"].ToString();
				//rozdel
				decimal callaza_l_dNumberValue;
				string callaza_l_sStringValue;
				// The typed text was upper-cased first, so a currency typed in lower case is
				// stored and compared in upper case.
				callaza_l_bReturnValue = CALLAZA_p_Bussiness.CALLAZA_m_SplitValues2(callaza_l_sEnteredPrice, out callaza_l_dNumberValue, out callaza_l_sStringValue, out callaza_i_sErrMsg);
				if (callaza_l_bReturnValue == true)
				{
					//nastav hodnotu
					callaza_i_sboUDSCol5.ValueEx = CALLAZA_p_Bussiness.CALLAZA_m_JoinValues2(callaza_l_dNumberValue, callaza_l_sStringValue, callaza_i_iPriceDec, callaza_i_bDisplayCurrencyontheRight);
					callaza_i_sboUDSCol5S.ValueEx = CALLAZA_m_Values2ForSort(callaza_l_dNumberValue, callaza_l_sStringValue);

					//update DataTable
					callaza_i_dtMatrix.Rows[callaza_l_iDataRow - 1]["Price"] = callaza_l_dNumberValue;
					callaza_i_dtMatrix.Rows[callaza_l_iDataRow - 1]["Cur"] = callaza_l_sStringValue;
					callaza_i_dtMatrix.Rows[callaza_l_iDataRow - 1]["Col5"] = callaza_i_sboUDSCol5.ValueEx;
					callaza_i_dtMatrix.Rows[callaza_l_iDataRow - 1]["Col5S"] = callaza_i_sboUDSCol5S.ValueEx;

					//pouzi pri pohlade na ine cennik ako Baze
                    if (callaza_i_sBaseCennik != callaza_i_sCennik)
					{
						//pozri ci sa nemeni rounding, potom
						if (CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(callaza_l_dPrice, callaza_i_iPriceDec) != CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(callaza_l_dNumberValue, callaza_i_iPriceDec) ||
							callaza_l_sCur != callaza_l_sStringValue)
						{
							// Y is set when the typed amount differs from the calculated one, with
							// both formatted to callaza_i_iPriceDec decimals, or when the currency
							// differs. Typing exactly the calculated value sets N. For a list that
							// is its own base, the flag is left as it was.
							callaza_i_sboUDSCol6.ValueEx = "Y";
						}
						else
						{
							callaza_i_sboUDSCol6.ValueEx = "N";
						}
						callaza_i_dtMatrix.Rows[callaza_l_iDataRow - 1]["Col6"] = callaza_i_sboUDSCol6.ValueEx;
					}
					//milinium
					callaza_i_sboMatrix.SetLineData(callaza_l_iRow);
				}
				else
				{
					//iba StatusBar
					CALLAZA_p_SboApplication.SetStatusBarMessage(callaza_i_sErrMsg, SAPbouiCOM.BoMessageTime.bmt_Short, true);
				}

			}
			//catch
			catch (Exception ex)
			{
				callaza_l_bReturnValue = false;
				CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}

			return callaza_l_bReturnValue;
		}
		/// <summary>
		/// EditMan
		/// </summary>
		/// <param name="pVal"></param>
		private void CALLAZA_m_EditMan(ref SAPbouiCOM.ItemEvent pVal)
		{
			try
			{
				//edituj riadok
				int callaza_l_iRow = pVal.Row;
				// Runs after a Col6 cell click, so the cell already holds its new value. N
				// restores the calculated price and currency in the cell and the DataTable; Y
				// leaves the price for the user to edit. The DataTable flag is synced in both
				// cases.
				callaza_i_sboMatrix.GetLineData(callaza_l_iRow);
				//najdi riadok v DataTable
				int callaza_l_iDataRow = CALLAZA_m_ParseInt(callaza_i_sboUDSCol0.ValueEx);
				//if vybrane "Nie"
				if (callaza_i_sboUDSCol6.ValueEx == "N")
				{
					decimal callaza_l_dMultiple = CALLAZA_m_ParseDecimal(callaza_i_sboUDSCol4.ValueEx);
					// Same formula as in CALLAZA_m_EditPrice, CALLAZA_m_Manually and
					// CALLAZA_m_UpdatePriceList; a change to it must be made in all four places.
					decimal callaza_l_dPrice = decimal.Round(CALLAZA_m_ParseDecimal(callaza_i_dtMatrix.Rows[callaza_l_iDataRow - 1]["BasePrice"].ToString()) * callaza_l_dMultiple, callaza_i_iPriceDec);
					string callaza_l_sCurrency = callaza_i_dtMatrix.Rows[callaza_l_iDataRow - 1]["BaseCur"].ToString();
					callaza_i_sboUDSCol5.ValueEx = CALLAZA_p_Bussiness.CALLAZA_m_JoinValues2(callaza_l_dPrice, callaza_l_sCurrency, callaza_i_iPriceDec, callaza_i_bDisplayCurrencyontheRight);
					callaza_i_sboUDSCol5S.ValueEx = CALLAZA_m_Values2ForSort(callaza_l_dPrice, callaza_l_sCurrency);

					//update DataTable
					callaza_i_dtMatrix.Rows[callaza_l_iDataRow - 1]["Price"] = callaza_l_dPrice;
					callaza_i_dtMatrix.Rows[callaza_l_iDataRow - 1]["Cur"] = callaza_l_sCurrency;
					callaza_i_dtMatrix.Rows[callaza_l_iDataRow - 1]["Col5"] = callaza_i_sboUDSCol5.ValueEx;
					callaza_i_dtMatrix.Rows[callaza_l_iDataRow - 1]["Col5S"] = callaza_i_sboUDSCol5S.ValueEx;
				}
				callaza_i_dtMatrix.Rows[callaza_l_iDataRow - 1]["Col6"] = callaza_i_sboUDSCol6.ValueEx;
				//milinium
				callaza_i_sboMatrix.SetLineData(callaza_l_iRow);

			}
			catch (Exception ex)
			{
				CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
		}
		/// <summary>
		/// vyprazdni hodnoty v cenniku
		/// </summary>
		private void CALLAZA_m_ClearPriceList()
		{
			CALLAZA_p_SboForm.Freeze(true);
			try
			{
				//main process
				try
				{
                    // Empties each price in the matrix and the DataTable (price 0, no currency)
                    // without touching the database; the change is written only when item "1" is
                    // pressed in update mode. For a list other than its base, a row is marked Y
                    // when Col3 shows a base price and N when Col3 is empty.
                    if (callaza_i_sboMatrix.RowCount > 0)
					{
                        for (int callaza_l_iRow = 1; callaza_l_iRow <= callaza_i_sboMatrix.RowCount; callaza_l_iRow++)
						{
							//edituj riadok
                            callaza_i_sboMatrix.GetLineData(callaza_l_iRow);
							//najdi riadok v DataTable
							int callaza_l_iDataRow = CALLAZA_m_ParseInt(callaza_i_sboUDSCol0.ValueEx);
							callaza_i_sboUDSCol5.ValueEx = "";
							// A cleared price still gets a sort key, built from 0 and no currency,
							// so sorting and searching on Col5 also work on cleared rows.
							callaza_i_sboUDSCol5S.ValueEx = CALLAZA_m_Values2ForSort(0, "");
							callaza_i_dtMatrix.Rows[callaza_l_iDataRow - 1]["Price"] = 0m;
							callaza_i_dtMatrix.Rows[callaza_l_iDataRow - 1]["Cur"] = "";
							callaza_i_dtMatrix.Rows[callaza_l_iDataRow - 1]["Col5"] = callaza_i_sboUDSCol5.ValueEx;
							callaza_i_dtMatrix.Rows[callaza_l_iDataRow - 1]["Col5S"] = callaza_i_sboUDSCol5S.ValueEx;
							//pouzi pri pohlade na ine cennik ako Baze
                            if (callaza_i_sBaseCennik != callaza_i_sCennik)
							{
								if (callaza_i_sboUDSCol3.ValueEx != "")
								{
									callaza_i_sboUDSCol6.ValueEx = "Y";
								}
								else
								{
									callaza_i_sboUDSCol6.ValueEx = "N";
								}
								callaza_i_dtMatrix.Rows[callaza_l_iDataRow - 1]["Col6"] = callaza_i_sboUDSCol6.ValueEx;
							}

							//milinium
							callaza_i_sboMatrix.SetLineData(callaza_l_iRow);
						}
						//po matrix
						CALLAZA_p_SboForm.Items.Item("CALLAZA_E5").Click(SAPbouiCOM.BoCellClickType.ct_Regular);
						CALLAZA_p_SboForm.Mode = SAPbouiCOM.BoFormMode.fm_UPDATE_MODE;
					}
				}
				//catch
				catch (Exception ex)
				{
					CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
				}
			}
			finally
			{
				CALLAZA_p_SboForm.Freeze(false);
				CALLAZA_p_SboForm.Update();
			}
		}
		/// <summary>
		/// aktualizuje cenu v cenniku
		/// </summary>
		/// <returns></returns>
		private bool CALLAZA_m_UpdatePriceList()
		{
			// Writes each matrix row's Col5 price into its item's line for callaza_i_sCennik
			// within one company transaction. The first row that fails to parse, whose item cannot
			// be loaded, or whose update fails stops the loop, and the whole transaction is rolled
			// back. The method then returns false, so the caller cancels the press of item "1".
			bool callaza_l_bReturnValue = true;
			CALLAZA_p_SboForm.Freeze(true);
			try
			{
				//main process
				try
				{
					//if aspon jedna polozka
                    if (callaza_i_sboMatrix.RowCount > 0)
					{
						//to avoid USERFIELDS cell
						CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_E5", "");
                        callaza_i_sboMatrix.ClearSelections();

						//update priceListu
						bool callaza_l_bErrSap = true;
						string callaza_l_sNewCur, callaza_l_sBaseCur;
						string callaza_l_sErrMsgSap = "";
						decimal callaza_l_sNewPrice, callaza_l_dBasePrice, callaza_l_dMultiple;
						int callaza_l_iRecNum, callaza_l_iErrCode;

						// One Items object is reused for all rows; GetByKey reloads it with each
						// row's Col1 item before it is changed.
						SAPbobsCOM.Items callaza_l_sboItems = (SAPbobsCOM.Items)CALLAZA_p_SboCompany.GetBusinessObject(BoObjectTypes.oItems);
						Items_Prices callaza_l_itemPrices = null;

						// StartTransaction makes the Items.Update calls of all rows commit or roll
						// back together.
						CALLAZA_p_SboCompany.StartTransaction();
                        for (int callaza_l_iRow = 1; callaza_l_iRow <= callaza_i_sboMatrix.RowCount; callaza_l_iRow++)
						{
							//otestuj ci sa dobre zadala nova cena, potom update
							//edituj riadok
							callaza_i_sboMatrix.GetLineData(callaza_l_iRow);
							// Each row is written whether or not its price changed. If
							// CALLAZA_m_SplitValues2 rejects the text, its message is left in
							// callaza_l_sErrMsgSap and shown after the rollback.
							if (CALLAZA_p_Bussiness.CALLAZA_m_SplitValues2(callaza_i_sboUDSCol5.ValueEx, out callaza_l_sNewPrice, out callaza_l_sNewCur, out callaza_l_sErrMsgSap) == true)
							{
								//ItemCode is primary key and not has composite key
								if (callaza_l_sboItems.GetByKey(callaza_i_sboUDSCol1.ValueEx) == true)
								{
									//najdi riadok v cennik
									callaza_l_itemPrices = callaza_l_sboItems.PriceList;
									// Scans the item's price lines for the one whose PriceList
									// number, as text, equals callaza_i_sCennik. If none matches,
									// the item is still updated with no price changed.
									for (int callaza_l_iItemPrices = 0; callaza_l_iItemPrices < callaza_l_itemPrices.Count; callaza_l_iItemPrices++)
									{
										callaza_l_itemPrices.SetCurrentLine(callaza_l_iItemPrices);
										if (callaza_l_itemPrices.PriceList.ToString() == callaza_i_sCennik)
										{
											callaza_l_itemPrices.Price = (double)callaza_l_sNewPrice;
											// An empty currency is passed as null, not as an empty
											// string.
											callaza_l_itemPrices.Currency = callaza_l_sNewCur == "" ? null : callaza_l_sNewCur;
											break;
										}
									}

									//update record
									callaza_l_iErrCode = callaza_l_sboItems.Update();
									//chyba ?
									if (callaza_l_iErrCode != 0)
									{
										callaza_l_bErrSap = false;
										CALLAZA_p_SboCompany.GetLastError(out callaza_l_iErrCode, out callaza_l_sErrMsgSap);
										break;
									}
									//END ItemCode is primary key and not has composite key
									//edituj riadok
									callaza_l_iRecNum = CALLAZA_m_ParseInt(callaza_i_sboUDSCol0.ValueEx);

									callaza_l_dMultiple = CALLAZA_m_ParseDecimal(callaza_i_sboUDSCol4.ValueEx);
									callaza_l_dBasePrice = decimal.Round(CALLAZA_m_ParseDecimal(callaza_i_dtMatrix.Rows[callaza_l_iRecNum - 1]["BasePrice"].ToString()) * callaza_l_dMultiple, callaza_i_iPriceDec);
									callaza_l_sBaseCur = callaza_i_dtMatrix.Rows[callaza_l_iRecNum - 1]["BaseCur"].ToString();

									//pouzi pri pohlade na ine cennik ako Baze
                                    if (callaza_i_sBaseCennik != callaza_i_sCennik)
									{
                                        //pozri ci default Cennik je rovnaky ako edit stlpec na predoslu hodnotu, predtym
                                        if (CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(callaza_l_dBasePrice, callaza_i_iPriceDec) != CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(callaza_l_sNewPrice, callaza_i_iPriceDec) ||
											callaza_l_sBaseCur != callaza_l_sNewCur)
										{
											// For a list other than its base, Col6 is set from the
											// saved value with the same comparison as in
											// CALLAZA_m_EditPrice.
											callaza_i_sboUDSCol6.ValueEx = "Y";
										}
										else
										{
											callaza_i_sboUDSCol6.ValueEx = "N";
										}
										callaza_i_dtMatrix.Rows[callaza_l_iRecNum - 1]["Col6"] = callaza_i_sboUDSCol6.ValueEx;
									}
									else
									{
										// When the list is its own base, the saved price also
										// becomes the row's base price and Col3 display, so later
										// calculations in this form use it.
										callaza_i_sboUDSCol3.ValueEx = callaza_i_sboUDSCol5.ValueEx;
										callaza_i_sboUDSCol3S.ValueEx = CALLAZA_m_Values2ForSort(callaza_l_sNewPrice, callaza_l_sNewCur);
										callaza_i_dtMatrix.Rows[callaza_l_iRecNum - 1]["BasePrice"] = callaza_l_sNewPrice;
										callaza_i_dtMatrix.Rows[callaza_l_iRecNum - 1]["BaseCur"] = callaza_l_sNewCur;
										callaza_i_dtMatrix.Rows[callaza_l_iRecNum - 1]["Col3"] = callaza_i_sboUDSCol3.ValueEx;
										callaza_i_dtMatrix.Rows[callaza_l_iRecNum - 1]["Col3S"] = callaza_i_sboUDSCol3S.ValueEx;
									}
									//milinium
									callaza_i_sboMatrix.SetLineData(callaza_l_iRow);
								}
								else
								{
                                    callaza_l_bErrSap = false;
                                    // An item that GetByKey cannot load ends the loop with a
                                    // localized message followed by the item code.
                                    callaza_l_sErrMsgSap = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_UpdatePriceList_01") + "\r\n" + callaza_i_sboUDSCol1.ValueEx;
									break;
								}
							}
							else
							{
								callaza_l_bErrSap = false;
								break;
							}
						}

						// Commit happens only when every row succeeded; a partial run commits
						// nothing.
						if (callaza_l_bErrSap == true)
						{
							//nie je v stave, preto ze sa moze uz commitovat a ak nie je this objekt COM sa nenajde :)
							if (CALLAZA_p_SboCompany.InTransaction == true)
                            {
								CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_Commit);
							}
						}
						else
						{
                            callaza_l_bReturnValue = false;
							//nie je v stave, preto ze sa moze uz commitovat a ak nie je this objekt COM sa nenajde :)
							if (CALLAZA_p_SboCompany.InTransaction == true)
                            {
                                CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
							}
							//iba StatusBar 
							if (callaza_l_sErrMsgSap != "")
							{
								CALLAZA_p_SboApplication.SetStatusBarMessage(callaza_l_sErrMsgSap, SAPbouiCOM.BoMessageTime.bmt_Short, true);
							}
						}
						//END update priceListu
					}
				}
				//catch
				catch (Exception ex)
				{
                    // An exception inside the loop also rolls back the open transaction and makes
                    // the method return false.
                    callaza_l_bReturnValue = false;
					//nie je v stave, preto ze sa moze uz commitovat a ak nie je this objekt COM sa nenajde :)
					if (CALLAZA_p_SboCompany.InTransaction == true)
                    {
                        CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
					}
					CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
				}
			}
			finally
			{
				CALLAZA_p_SboForm.Freeze(false);
				CALLAZA_p_SboForm.Update();
			}
			return callaza_l_bReturnValue;
		}
		/// <summary>
		/// najde zaznam podla zadania
		/// </summary>
		/// <param name="callaza_a_sItem"></param>
		public void CALLAZA_m_FindRecord(string callaza_a_sItem)
		{
			try
			{
				// Finds the first DataTable row that matches the text under the current sort
				// column and selects its matrix line. "A" takes the first value that starts with
				// the text, in ascending order; for example, ab on Col2_1 gives the filter Col2_1
				// LIKE 'AB%', and DataTable comparisons ignore case by default. "N" and "AN" take
				// the largest value that is not above the text, using descending order.
				string callaza_l_sFindText = CALLAZA_p_Items[callaza_a_sItem].CALLAZA_p_SboEditText.String.ToUpper();
				string callaza_l_sFilter = "";
				string callaza_l_sSort = "";
				switch (callaza_i_sSortedColType)
				{
					case "AN":
						decimal callaza_l_dNumberValue;
						string callaza_l_sStringValue;
						if (CALLAZA_p_Bussiness.CALLAZA_m_SplitValues2(callaza_l_sFindText, out callaza_l_dNumberValue, out callaza_l_sStringValue, out callaza_i_sErrMsg) == true)
						{
							callaza_l_sFindText = CALLAZA_m_Values2ForSort(callaza_l_dNumberValue, callaza_l_sStringValue);
						}
						// If the text parses as an amount and currency, it becomes a key of the
						// same shape as the S column; otherwise the upper-cased raw text is
						// compared. Quotes are doubled for the filter expression.
						callaza_l_sFilter = callaza_i_sSortedCol + "S <= '" + callaza_l_sFindText.Replace("'", "''") + "'";
						callaza_l_sSort = callaza_i_sSortedCol + "S DESC";
						break;
					case "N":
						// The typed text goes through CALLAZA_m_ConvertNumberSapToSql before it is
						// placed in the numeric comparison.
						callaza_l_sFilter = callaza_i_sSortedCol + " <= " + CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_l_sFindText);
						callaza_l_sSort = callaza_i_sSortedCol + " DESC";
						break;
					case "A":
						callaza_l_sFilter = callaza_i_sSortedCol + " LIKE '" + callaza_l_sFindText.Replace("'", "''") + "%'";
						callaza_l_sSort = callaza_i_sSortedCol + " ASC";
						break;
				}

				DataRow[] callaza_l_drFindRows;
				callaza_l_drFindRows = callaza_i_dtMatrix.Select(callaza_l_sFilter, callaza_l_sSort);
				// The matrix line is found by its Col1 value, not by position, because sorting
				// changes the line order. If several lines share that Col1, the first index
				// returned is selected; with no match, the selection is left unchanged.
				if (callaza_l_drFindRows.Length > 0)
				{
                    callaza_i_sboMatrix.SelectionMode = SAPbouiCOM.BoMatrixSelect.ms_Single;
					System.Collections.ArrayList callaza_l_alRows = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRowsIndexes(CALLAZA_p_SboForm, callaza_i_sboMatrix, "Col1", callaza_l_drFindRows[0]["Col1"].ToString());
					callaza_i_sboMatrix.SelectRow((int)callaza_l_alRows[0], true, false);
				}
			}
			catch (Exception ex)
			{
				// Rethrown to the caller; the key-down handler catches and drops it.
				throw ex;
			}
		}
		/// <summary>
		/// vrati joined hodnoty na usporiadanie
		/// </summary>
		/// <param name="callaza_a_dNumber"></param>
		/// <param name="callaza_a_sCurrency"></param>
		/// <returns></returns>
		public string CALLAZA_m_Values2ForSort(decimal callaza_a_dNumber, string callaza_a_sCurrency)
		{
			string result = "";

			try
			{
				// The key is the currency code followed by the amount, formatted by
				// CALLAZA_m_TransformNumberToString with precision argument 6 and left-padded with
				// 0 to 16 characters. Padding makes text order follow amount order within one
				// currency. If the amounts format as 5.000000 and 12.000000, EUR gives
				// EUR000000005.000000 and EUR000000012.000000, which compare in numeric order;
				// keys group by currency first.
				result = callaza_a_sCurrency + CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(callaza_a_dNumber, 6, true).PadLeft(16, '0');
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return result;
		}
	}
}
