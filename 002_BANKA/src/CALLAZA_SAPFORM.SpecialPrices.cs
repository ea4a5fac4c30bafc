/*
 * Event handlers for SAP Business One forms, mostly centred on a special-prices flow. The
 * double-click handler stores the price-list number in callaza_i_sCennik and rebuilds
 * callaza_i_htFormParamsCENSPEC with blank defaults. The load, item-press and close handlers for
 * the filter form then act only while callaza_i_sCennik is non-empty: they fill that table from
 * the filter fields and either create the CALLAZA_FDCENS form or bring forward the one named in
 * callaza_i_sFormCENSPEC, hiding the filter form. Each handoff stores this instance in
 * CALLAZA_p_CallerForm. The list handler checks that shared field to react to a list opened for
 * CALLAZA_FDPREC and clears it afterwards. A mode-driven handler fills in or appends business
 * partners on another system form.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using SAPbouiCOM;
using SAPbobsCOM;
using Button = SAPbouiCOM.Button;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using Microsoft.VisualBasic;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_SAPFORM : CALLAZA.Base.Form.CALLAZA_Form
    {
        #region Private methods

        #region CALLAZA_m_HandleFormCFL10072

        /// <summary>
        /// Decides whether a selection on a list form may go through when the list was opened for a
        /// CALLAZA_FDPREC caller. A selection is either a press of item "1" or a double-click on a
        /// data row of matrix "7". The Substitute value of the chosen row is checked with
        /// CALLAZA_m_GetBarCodeDupl. A count of 1 lets the event pass. A count above 1 asks the
        /// user and passes only on OK. A count of 0, or no chosen row, keeps the event stopped.
        /// Events that are not selections pass unchanged.
        /// </summary>
        private void CALLAZA_m_HandleFormCFL10072(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            if (this.CALLAZA_p_CallerForm != null)
            {
                bool bFind;
                int iRow;
                Matrix clsMx;
                int i;
                string sSubstitute;
                int iCnt;
                int iRet;

                switch (this.CALLAZA_p_CallerForm.CALLAZA_p_FormName)
                {
                    case "CALLAZA_FDPREC":
                        {
                            CALLAZA_FDPREC clsCallerForm;

                            clsCallerForm = (CALLAZA_FDPREC)this.CALLAZA_p_CallerForm;

                            // iRow stays 0 for a press of button "1". In that case the row is
                            // taken from the matrix selection below instead of from the event.
                            bFind = false;
                            iRow = 0;
                            switch (pVal.ItemUID)
                            {
                                case "1":
                                    bFind = true;
                                
                                    break;
                                case "7":
                                    // Header clicks arrive with Row 0 or less and are ignored.
                                    // Only a double-click on a real row counts as a choice.
                                    if (pVal.Row > 0 && pVal.EventType == BoEventTypes.et_DOUBLE_CLICK)
                                    {
                                        iRow = pVal.Row;
                                        bFind = true;
                                    }

                                    break;
                            }
                            if (bFind)
                            {
                                // The event is stopped by default here, so every path that doesn't
                                // explicitly reset BubbleEvent blocks the selection. This covers
                                // an empty matrix, no selected row, or a duplicate count of 0.
                                BubbleEvent = false;
                                clsMx = (Matrix)this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID).Items.Item("7").Specific;
                                if (clsMx.RowCount > 0)
                                {
                                    if (iRow == 0)
                                    {
                                        // Matrix rows are 1-based. The first selected row wins, so
                                        // with rows 2 and 5 selected, iRow becomes 2.
                                        for (i = 1; i <= clsMx.RowCount; i++)
                                        {
                                            if (clsMx.IsRowSelected(i))
                                            {
                                                iRow = i;
                                                break;
                                            }
                                        }
                                    }

                                    if (iRow > 0)
                                    {
                                        sSubstitute = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(clsMx, "Substitute", iRow);
                                        iCnt = this.CALLAZA_p_Bussiness.CALLAZA_m_GetBarCodeDupl(sSubstitute);
                                        if (iCnt == 1)
                                        {
                                            BubbleEvent = true;
                                        }
                                        else if (iCnt > 1)
                                        {
                                            this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_HandleFormCFL10072_01");
                                            // The message box has two buttons: OK first, Cancel
                                            // second. Its return value is the 1-based index of the
                                            // pressed button, so only OK (1) lets the selection
                                            // through.
                                            iRet = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "");
                                            BubbleEvent = (iRet == 1);
                                        }
                                    }
                                }
                            }

                            // The caller reference is cleared after any event handled for this
                            // caller, whether or not a selection was made.
                            this.CALLAZA_p_CallerForm = null;
                        }

                        break;
                }
            }
        }

        #endregion

        #region CALLAZA_m_HandleF155_DC_CenSpec

        /// <summary>
        /// Captures the price list of the form when the value read from item "9" is true. The data
        /// source OPLN must then hold exactly one row with a non-empty ListNum. That number goes
        /// into callaza_i_sCennik, and the parameter table is reset to its default keys and values.
        /// When item "9" is false, callaza_i_sCennik is emptied, which turns the three later
        /// special-price handlers into no-ops. When item "9" is true but the row check fails, the
        /// previous state is left as it was.
        /// </summary>
        private void CALLAZA_m_HandleF155_DC_CenSpec(ref ItemEvent pVal)
        {
            SAPbouiCOM.Form clsForm;
            DBDataSource clsDBDS;

            try
            {
                clsForm = this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                if ((bool)this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(clsForm, "9"))
                {
                    clsDBDS = clsForm.DataSources.DBDataSources.Item("OPLN");
                    if (clsDBDS.Size == 1 && clsDBDS.GetValue("ListNum", 0) != "")
                    {
                        this.callaza_i_sCennik = clsDBDS.GetValue("ListNum", 0);
                        // Hashtable.Add throws on a key that already exists. Clearing first lets
                        // this block run again for each new price list.
                        this.callaza_i_htFormParamsCENSPEC.Clear();
                        this.callaza_i_htFormParamsCENSPEC.Add("CardCode1", "");
                        this.callaza_i_htFormParamsCENSPEC.Add("CardCode2", "");
                        this.callaza_i_htFormParamsCENSPEC.Add("ItemCode1", "");
                        this.callaza_i_htFormParamsCENSPEC.Add("ItemCode2", "");
                        this.callaza_i_htFormParamsCENSPEC.Add("ItmsGrpCod", "");
                        this.callaza_i_htFormParamsCENSPEC.Add("QueryGroups", "");
                        // The data source object itself is stored, not its values, so readers of
                        // the table see the form's live source.
                        this.callaza_i_htFormParamsCENSPEC.Add("DBDataSourceOPLN", clsDBDS);
                        this.callaza_i_htFormParamsCENSPEC.Add("Form608", "");
                        this.callaza_i_htFormParamsCENSPEC.Add("Form608Refresh", false);
                    }
                }
                else
                {
                    this.callaza_i_sCennik = "";
                }
            }
            catch (Exception ex)
            {
                this.CALLAZA_p_SboApplication.MessageBox(ex.Message);
            }
        }

        #endregion

        #region CALLAZA_m_HandleF608_FL_CenSpec

        /// <summary>
        /// Adds a button with UID CALLAZA_BOK to the newly loaded form, sized and aligned like item
        /// "1". It sits to the right of item "2" at the same spacing that separates "1" and "2".
        /// For example, "1" at Left 5 and "2" at Left 75 place the new button at Left 145. Its
        /// caption comes from the language table.
        /// </summary>
        private void CALLAZA_m_HandleF608_FL_CenSpec(ref ItemEvent pVal)
        {
            string sBtnUID;

            SAPbouiCOM.Form clsForm;
            SAPbouiCOM.Item clsItem;
            SAPbouiCOM.Button clsButton;

            clsForm = this.callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            try
            {
                // Freezing stops the form from redrawing while the item is added and positioned.
                // Both exits unfreeze it, because a frozen form would stop repainting.
                clsForm.Freeze(true);
                sBtnUID = "CALLAZA_BOK";
                clsItem = clsForm.Items.Add(sBtnUID, BoFormItemTypes.it_BUTTON);
                clsItem.Top = clsForm.Items.Item("1").Top;
                clsItem.Left = clsForm.Items.Item("2").Left + (clsForm.Items.Item("2").Left - clsForm.Items.Item("1").Left);
                clsItem.Width = clsForm.Items.Item("1").Width;
                clsItem.Height = clsForm.Items.Item("1").Height;
                clsButton = (Button)clsItem.Specific;
                clsButton.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_HandleF608_FL_CenSpec_01");
                clsForm.Freeze(false);
            }
            catch 
            {
                clsForm.Freeze(false);
            }
        }

        #endregion

        #region CALLAZA_m_HandleF608_IP_CenSpec

        /// <summary>
        /// Handles item presses on the filter form while a price list is captured, and returns
        /// false when the press should be stopped. Before the action, CALLAZA_BOK collects the
        /// filter values and button "2" is redirected to an already open CALLAZA_FDCENS form. After
        /// the action, the CALLAZA_FDCENS form is either created or refreshed. When
        /// callaza_i_sCennik is empty, nothing happens and true is returned.
        /// </summary>
        private bool CALLAZA_m_HandleF608_IP_CenSpec(ref ItemEvent pVal)
        {
            bool bContinue;

            SAPbouiCOM.Form clsForm;

            bContinue = true;
            if (this.callaza_i_sCennik != "")
            { 
                clsForm = this.callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                try
                {
                    if (pVal.BeforeAction)
                    {
                        if (pVal.ItemUID == "CALLAZA_BOK")
                        {
                            // Items 5 and 8 give the business-partner range, items 16 and 19 the
                            // item-code range, item 11 the item group and item 13 the properties
                            // choice. These are stored under the keys reserved by the double-click
                            // handler.
                            this.callaza_i_htFormParamsCENSPEC["CardCode1"] = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(clsForm, "5");
                            this.callaza_i_htFormParamsCENSPEC["CardCode2"] = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(clsForm, "8");
                            this.callaza_i_htFormParamsCENSPEC["ItemCode1"] = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(clsForm, "16");
                            this.callaza_i_htFormParamsCENSPEC["ItemCode2"] = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(clsForm, "19");
                            this.callaza_i_htFormParamsCENSPEC["ItmsGrpCod"] = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(clsForm, "11");
                            this.callaza_i_htFormParamsCENSPEC["QueryGroups"] = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(clsForm, "13");
                            // An item group of "0" is stored as an empty string, so "0" and no
                            // group are treated the same way.
                            if (this.callaza_i_htFormParamsCENSPEC["ItmsGrpCod"].ToString() == "0")
                            {
                                this.callaza_i_htFormParamsCENSPEC["ItmsGrpCod"] = "";
                            }
                            // The press is blocked unless the properties value starts with the
                            // text "Ignor". This is a plain case-sensitive prefix match on the
                            // stored value.
                            if (!this.callaza_i_htFormParamsCENSPEC["QueryGroups"].ToString().StartsWith("Ignor"))
                            {
                                bContinue = false;
                                this.CALLAZA_p_SboApplication.MessageBox("Vlastnosti materiálu musia byť ignorované!");
                            }
                        }
                        else if (pVal.ItemUID == "2" && this.callaza_i_sFormCENSPEC != "")
                        {
                            // When CALLAZA_FDCENS is already open, button "2" does not run its
                            // normal action. The filter form is hidden instead, the refresh flag
                            // is set to false and the existing form is brought to the front.
                            bContinue = false;
                            this.callaza_i_htFormParamsCENSPEC["Form608Refresh"] = false;
                            clsForm.Visible = false;
                            this.CALLAZA_p_CallerForm = this;
                            SAPbouiCOM.Form clsActiveForm = this.CALLAZA_p_SboApplication.Forms.Item(this.callaza_i_sFormCENSPEC);
                            clsActiveForm.Select();
                        }
                    }
                    else
                    {
                        // The after-action branch does not check ItemUID, so it runs for every
                        // item press that reaches it. With no CALLAZA_FDCENS form yet, it records
                        // this form's UID under Form608 and creates one.
                        if (this.callaza_i_sFormCENSPEC == "")
                        {
                            this.callaza_i_htFormParamsCENSPEC["Form608"] = pVal.FormUID;
                            this.callaza_i_htFormParamsCENSPEC["Form608Refresh"] = false;
                            clsForm.Visible = false;
                            this.CALLAZA_p_CallerForm = this;
                            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDCENS", this, false);
                        }
                        else
                        {
                            // With CALLAZA_FDCENS already open, the refresh flag is set to true.
                            // That is the only difference from the cancel path above.
                            this.callaza_i_htFormParamsCENSPEC["Form608Refresh"] = true;
                            clsForm.Visible = false;
                            this.CALLAZA_p_CallerForm = this;
                            SAPbouiCOM.Form clsActiveForm = this.CALLAZA_p_SboApplication.Forms.Item(this.callaza_i_sFormCENSPEC);
                            clsActiveForm.Select();
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.CALLAZA_p_SboApplication.MessageBox(ex.Message);
                }
            }
            return bContinue;
        }

        #endregion

        #region CALLAZA_m_HandleF608_FC_CenSpec

        /// <summary>
        /// Handles the close of the filter form while a price list is captured. If a CALLAZA_FDCENS
        /// form is open, the close is stopped, the filter form is hidden and the CALLAZA_FDCENS
        /// form is selected, with the refresh flag false. Otherwise true is returned and the close
        /// proceeds.
        /// </summary>
        private bool CALLAZA_m_HandleF608_FC_CenSpec(ref ItemEvent pVal)
        {
            bool bContinue;

            SAPbouiCOM.Form clsForm;

            bContinue = true;
            if (this.callaza_i_sCennik != "")
            {
                clsForm = this.callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                try
                {
                    if (this.callaza_i_sFormCENSPEC != "")
                    {
                        bContinue = false;
                        this.callaza_i_htFormParamsCENSPEC["Form608Refresh"] = false;
                        clsForm.Visible = false;
                        this.CALLAZA_p_CallerForm = this;
                        SAPbouiCOM.Form clsActiveForm = this.CALLAZA_p_SboApplication.Forms.Item(this.callaza_i_sFormCENSPEC);
                        clsActiveForm.Select();
                    }
                }
                catch (Exception ex)
                {
                    this.CALLAZA_p_SboApplication.MessageBox(ex.Message);
                }
            }
            return bContinue;
        }

        #endregion

        #region CALLAZA_m_HandleF120060803

        /// <summary>
        /// Works on a form in mode "L" or mode "A"; any other mode does nothing. In mode "L" with a
        /// CALLAZA_FDFAKT or CALLAZA_FDBGND caller, the FAKTOR module must be permitted. The
        /// handler then fills the form with the OdberCC value, presses item 120000001 and closes
        /// the form. In mode "L" without a caller, the ZAP module must be permitted, and item
        /// 10000084 is set to "Y" after clicking item 120000005. In mode "A", pending business
        /// partners are appended to a matrix.
        /// </summary>
        private void CALLAZA_m_HandleF120060803(ref ItemEvent pVal, string callaza_a_sMode)
        {
            try
            {
                switch (callaza_a_sMode)
                {
                    case "L":
                        if (this.CALLAZA_p_CallerForm != null)
                        {
                            switch (this.CALLAZA_p_CallerForm.CALLAZA_p_FormName)
                            {
                                case "CALLAZA_FDFAKT":
                                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("FAKTOR", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                    {
                                        CALLAZA_FDFAKT clsFDFAKT;
                                        Hashtable htParams;
                                        SAPbouiCOM.Form clsForm;

                                        clsFDFAKT = (CALLAZA_FDFAKT)this.CALLAZA_p_CallerForm;
                                        // The Activated flag is used up here: it is reset before
                                        // anything else and Selected is set. A second "L" event
                                        // for the same caller therefore does nothing until the
                                        // flag is set again.
                                        if (clsFDFAKT.CALLAZA_p_F120060803Activated)
                                        {
                                            clsFDFAKT.CALLAZA_p_F120060803Activated = false;
                                            clsFDFAKT.CALLAZA_p_F120060803Selected = true;
                                            // FDFAKT supplies its own parameter table, while the
                                            // CALLAZA_FDBGND branch below reads
                                            // CALLAZA_p_FHIVParams. A missing OdberCC key makes
                                            // ToString throw, and the outer catch rethrows that
                                            // exception.
                                            htParams = clsFDFAKT.CALLAZA_p_Params;

                                            clsForm = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                                            // The order matters: item 120000005 is clicked first,
                                            // then 10000084 is set to "N" and 120000008 is filled.
                                            // Item 120000001 is clicked last, and only then is the
                                            // form closed.
                                            clsForm.Items.Item("120000005").Click(BoCellClickType.ct_Regular);
                                            this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(clsForm, "10000084", "N");
                                            this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(clsForm, "120000008", htParams["OdberCC"].ToString());
                                            clsForm.Items.Item("120000001").Click(BoCellClickType.ct_Regular);
                                            clsForm.Close();
                                        }
                                    }
                                    break;
                                case "CALLAZA_FDBGND":
                                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("FAKTOR", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                    {
                                        CALLAZA_FDBGND clsFDBGND;
                                        Hashtable htParams;
                                        SAPbouiCOM.Form clsForm;

                                        clsFDBGND = (CALLAZA_FDBGND)this.CALLAZA_p_CallerForm;
                                        if (clsFDBGND.CALLAZA_p_F120060803Activated)
                                        {
                                            clsFDBGND.CALLAZA_p_F120060803Activated = false;
                                            clsFDBGND.CALLAZA_p_F120060803Selected = true;
                                            htParams = this.CALLAZA_p_Bussiness.CALLAZA_p_FHIVParams;
                                            clsForm = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                                            clsForm.Items.Item("120000005").Click(BoCellClickType.ct_Regular);
                                            this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(clsForm, "10000084", "N");
                                            this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(clsForm, "120000008", htParams["OdberCC"].ToString());
                                            clsForm.Items.Item("120000001").Click(BoCellClickType.ct_Regular);
                                            clsForm.Close();
                                        }
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("ZAP", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                            {
                                SAPbouiCOM.Form clsForm;

                                clsForm = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                                clsForm.Items.Item("120000005").Click(BoCellClickType.ct_Regular);
                                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(clsForm, "10000084", "Y");
                            }
                        }
                        break;
                    case "A":
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("ZAP", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                        {
                            // The append runs only while callaza_i_bWriteBPfromCFL is set. The
                            // finally block below always resets it, so each set of queued partners
                            // is written at most once, even when writing fails.
                            if (this.callaza_i_bWriteBPfromCFL)
                            {
                                SAPbouiCOM.Form clsForm;
                                Matrix clsMX;
                                int iRow;
                                int iSize;

                                clsForm = this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                                try
                                {
                                    clsForm.Freeze(true);
                                    clsMX = (Matrix)clsForm.Items.Item("10000085").Specific;
                                    iSize = clsForm.DataSources.DBDataSources.Item("OCRD").Size;
                                    // Writing starts in the row after the rows already held in
                                    // OCRD. Empty entries are skipped without using up a row. For
                                    // example, with a size of 3 and partners "A", "", "B", "A"
                                    // goes to row 4 and "B" to row 5.
                                    iRow = iSize + 1;
                                    foreach(string sBP in this.callaza_i_alConnBP)
                                    {
                                        if (sBP != "")
                                        {
                                            this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(clsMX, "10000003", iRow, sBP);
                                            iRow = iRow + 1;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    this.CALLAZA_p_SboApplication.MessageBox(ex.Message);
                                }
                                finally
                                {
                                    this.callaza_i_bWriteBPfromCFL = false;
                                    clsForm.Freeze(false);
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception from either mode goes back to the caller of this handler.
                throw ex;
            }
        }

        #endregion
        #endregion
    }
}
