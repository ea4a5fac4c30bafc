/*
 * Extends the shared add-on form class with item-event handlers for SAP Business One forms that
 * the add-on adjusts or opens from its own forms. Two handlers end a lookup started by a caller
 * form held in CALLAZA_p_CallerForm: they set the selected or cancelled flag on that caller and
 * clear the reference. Another adds a find and sort panel beside item "2" of a form that has
 * matrix "3", then searches or sorts that matrix by the focused cell's column. The last two add a
 * button to a form and, when it is used, check the form's fields, fill callaza_i_htFormParamsPLPR
 * and open CALLAZA_FDSPPL with this form as caller. Most handlers first check module permission
 * through CALLAZA_m_IsPermittedModul, and COM objects obtained from the UI API are released in
 * finally blocks.
 */
using System;
using SAPbouiCOM;
using SAPbobsCOM;
using CALLAZA;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CrystalDecisions.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using System.Runtime.InteropServices;
using CALLAZA.BANKA;
using System.IO.Compression;

namespace CALLAZA.BANKA {
    public partial class CALLAZA_SAPFORM : CALLAZA.Base.Form.CALLAZA_Form {
        #region CALLAZAFind
        /// <summary>
        /// Handles item events for the caller form stored in CALLAZA_p_CallerForm, and does nothing
        /// when no caller is set. The caller's form name picks the branch. For CALLAZA_FDPREC and
        /// CALLAZA_FDFAKT callers, a press on item "1", or a double click on a row of item "7",
        /// ends an active find as a selection. For the two PPL callers, only the form-load event is
        /// used, to trim the loaded form's layout.
        /// </summary>
        private void CALLAZA_m_HandleForm9999(ItemEvent pVal)
        {
            if (CALLAZA_p_CallerForm != null)
            {
                // The name test and the module check must both pass; otherwise control falls
                // through to the next name test with the caller reference unchanged.
                if (CALLAZA_p_CallerForm.CALLAZA_p_FormName == "CALLAZA_FDPREC")
                    if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PREC", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                    {
                        CALLAZA_FDPREC oForm = (CALLAZA_FDPREC)CALLAZA_p_CallerForm;
                        switch (pVal.ItemUID)
                        {
                            case "1":
                                // Acts only while the caller has a find in progress. FindSelected
                                // is set and FindActivated cleared so the caller can pick up the
                                // result. The caller reference is then nulled, so later events are
                                // ignored until a new caller is set.
                                if (oForm.CALLAZA_p_FindActivated)
                                {
                                    oForm.CALLAZA_p_FindSelected = true;
                                    oForm.CALLAZA_p_FindActivated = false;
                                    CALLAZA_p_CallerForm = null;
                                    // The early return is required: the name tests below read
                                    // CALLAZA_p_CallerForm.CALLAZA_p_FormName, and the reference
                                    // was just set to null.
                                    return;
                                }
                                break;
                            case "7":
                                // Single clicks and events on row 0 are ignored. Only a double
                                // click on a row numbered 1 or higher counts as choosing that row.
                                if (oForm.CALLAZA_p_FindActivated && pVal.Row > 0 && pVal.EventType == BoEventTypes.et_DOUBLE_CLICK)
                                {
                                    oForm.CALLAZA_p_FindSelected = true;
                                    oForm.CALLAZA_p_FindActivated = false;
                                    CALLAZA_p_CallerForm = null;
                                    return;
                                }
                                break;
                        }
                    }
                // Same selection logic as the branch above, for the other caller form and under a
                // different module code.
                if (CALLAZA_p_CallerForm.CALLAZA_p_FormName == "CALLAZA_FDFAKT")
                    if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("FAKTOR", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                    {
                        CALLAZA_FDFAKT oForm = (CALLAZA_FDFAKT)CALLAZA_p_CallerForm;
                        switch (pVal.ItemUID)
                        {
                            case "1":
                                if (oForm.CALLAZA_p_FindActivated)
                                {
                                    oForm.CALLAZA_p_FindSelected = true;
                                    oForm.CALLAZA_p_FindActivated = false;
                                    CALLAZA_p_CallerForm = null;
                                    return;
                                }
                                break;
                            case "7":
                                if (oForm.CALLAZA_p_FindActivated && pVal.Row > 0 && pVal.EventType == BoEventTypes.et_DOUBLE_CLICK)
                                {
                                    oForm.CALLAZA_p_FindSelected = true;
                                    oForm.CALLAZA_p_FindActivated = false;
                                    CALLAZA_p_CallerForm = null;
                                    return;
                                }
                                break;
                        }
                    }
                // Either of the two PPL caller names leads here. Unlike the find branches, this
                // branch does not depend on the item UID.
                if (CALLAZA_p_CallerForm.CALLAZA_p_FormName == "CALLAZA_FDPPL" || CALLAZA_p_CallerForm.CALLAZA_p_FormName == "CALLAZA_FDPPLN")
                {
                    if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PRIPRPL", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                        if (pVal.EventType == BoEventTypes.et_FORM_LOAD)
                        {
                            Form oForm = null;
                            try
                            {
                                oForm = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                                // Hides items "5", "1", "6" and "8". Item "2" moves to the Left of
                                // item "1" so it takes the hidden button's place, and becomes the
                                // default button.
                                oForm.Items.Item("5").Visible = false;
                                oForm.Items.Item("1").Visible = false;
                                oForm.Items.Item("2").Left = oForm.Items.Item("1").Left;
                                oForm.DefButton = "2";
                                oForm.Items.Item("6").Visible = false;
                                oForm.Items.Item("8").Visible = false;
                            }
                            catch (Exception ex)
                            {
                                // Exceptions are swallowed and the message kept only in a local. A
                                // missing item therefore skips the remaining layout steps without
                                // any notice to the user.
                                string sex = ex.Message;
                            }
                            finally
                            {
                                if (oForm != null)
                                {
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oForm);
                                    oForm = null;
                                }
                                // The caller reference is cleared in finally, so the layout runs
                                // at most once per caller assignment, whether or not it succeeded.
                                CALLAZA_p_CallerForm = null;
                            }
                        }
                }
            }
        }
        /// <summary>
        /// Cancel counterpart of CALLAZA_m_HandleForm9999. For a CALLAZA_FDPREC or CALLAZA_FDFAKT
        /// caller with an active find, it sets FindCanceled instead of FindSelected. It does not
        /// look at the item or event type. PPL callers are not handled here, so their reference
        /// stays set.
        /// </summary>
        private void CALLAZA_m_HandleForm9999C(ItemEvent pVal)
        {
            if (CALLAZA_p_CallerForm != null)
            {
                if (CALLAZA_p_CallerForm.CALLAZA_p_FormName == "CALLAZA_FDPREC")
                    if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PREC", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                    {
                        CALLAZA_FDPREC oForm = (CALLAZA_FDPREC)CALLAZA_p_CallerForm;
                        if (oForm.CALLAZA_p_FindActivated)
                        {
                            oForm.CALLAZA_p_FindCanceled = true;
                            oForm.CALLAZA_p_FindActivated = false;
                            CALLAZA_p_CallerForm = null;
                            // The return again keeps the following name test from reading the
                            // nulled caller reference.
                            return;
                        }
                    }
                if (CALLAZA_p_CallerForm.CALLAZA_p_FormName == "CALLAZA_FDFAKT")
                    if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("FAKTOR", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                    {
                        CALLAZA_FDFAKT oForm = (CALLAZA_FDFAKT)CALLAZA_p_CallerForm;
                        if (oForm.CALLAZA_p_FindActivated)
                        {
                            oForm.CALLAZA_p_FindCanceled = true;
                            oForm.CALLAZA_p_FindActivated = false;
                            CALLAZA_p_CallerForm = null;
                            return;
                        }
                    }
            }
        }
        #endregion
        #region BPPL

        /// <summary>
        /// Under module "PLPR", the form-load event builds a find and sort panel, and item-pressed
        /// events on that panel's buttons act on matrix "3". Any exception that escapes the inner
        /// blocks is shown in a message box.
        /// </summary>
        private void m_HandleFormBPPL(ItemEvent pVal)
        {
            try
            {
                if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PLPR", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                {
                    if (pVal.EventType == BoEventTypes.et_FORM_LOAD)
                    {/****************** Load *********************/
                        Form oForm = null;
                        Item oItem = null;
                        Item oItemNew = null;
                        Item oItemNew2 = null;
                        StaticText oLabel = null;
                        Button oBtn = null;
                        try
                        {
                            oForm = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                            oItem = oForm.Items.Item("2");
                            // Cleared before the new entries are added, so the table holds only
                            // the offsets from this load. Each entry maps a new item's UID to its
                            // Left minus the Left of item "2".
                            _htResize.Clear();

                            /*********************** Find Panel ***********************/
                            //find label
                            oItemNew = oItem;
                            // Each panel item is placed at the same Top as the item before it and
                            // to its right. For example, if item "2" has Left 5 and Width 65, the
                            // label goes at 80 (offset 75), the edit box at 150, the find button
                            // at 355, the status label at 440, sort A at 475 and sort D at 560.
                            oItemNew2 = oForm.Items.Add("CALLAZA_LFind", BoFormItemTypes.it_STATIC);
                            oItemNew2.Top = oItemNew.Top;
                            oItemNew2.Left = oItemNew.Left + oItemNew.Width + 10;
                            _htResize.Add("CALLAZA_LFind", oItemNew2.Left - oItem.Left);
                            oItemNew2.Height = oItemNew.Height;
                            oItemNew2.Width = 70;
                            // AffectsFormMode is false on every panel item, so typing in or
                            // clicking them leaves the form mode unchanged. This matters because
                            // find and sort only run while the form is in OK mode.
                            oItemNew2.AffectsFormMode = false;
                            oLabel = (StaticText)oItemNew2.Specific;
                            oLabel.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_HandleFormBPPL_01");

                            //find text
                            oItemNew = oForm.Items.Item("CALLAZA_LFind");
                            oItemNew2 = oForm.Items.Add("CALLAZA_EFind", BoFormItemTypes.it_EDIT);
                            oItemNew2.Top = oItemNew.Top;
                            oItemNew2.Left = oItemNew.Left + oItemNew.Width;
                            _htResize.Add("CALLAZA_EFind", oItemNew2.Left - oItem.Left);
                            oItemNew2.Height = oItemNew.Height;
                            oItemNew2.Width = 200;
                            oItemNew2.AffectsFormMode = false;

                            //find find button
                            oItemNew = oForm.Items.Item("CALLAZA_EFind");
                            oItemNew2 = oForm.Items.Add("CALLAZA_BFind", BoFormItemTypes.it_BUTTON);
                            oItemNew2.Top = oItemNew.Top;
                            oItemNew2.Left = oItemNew.Left + oItemNew.Width + 5;
                            _htResize.Add("CALLAZA_BFind", oItemNew2.Left - oItem.Left);
                            oItemNew2.Height = oItemNew.Height;
                            oItemNew2.Width = 80;
                            oItemNew2.AffectsFormMode = false;
                            oBtn = (Button)oItemNew2.Specific;
                            oBtn.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_HandleFormBPPL_02");

                            //find status label
                            oItemNew = oForm.Items.Item("CALLAZA_BFind");
                            oItemNew2 = oForm.Items.Add("CALLAZA_LFindX", BoFormItemTypes.it_STATIC);
                            oItemNew2.Top = oItemNew.Top;
                            oItemNew2.Left = oItemNew.Left + oItemNew.Width + 5;
                            _htResize.Add("CALLAZA_LFindX", oItemNew2.Left - oItem.Left);
                            oItemNew2.Height = oItemNew.Height;
                            oItemNew2.Width = 30;
                            oItemNew2.AffectsFormMode = false;
                            // The status label's StaticText is kept in _sboFindCaption across
                            // events. The find handler sets it to "..." while searching and clears
                            // it afterwards.
                            _sboFindCaption = (StaticText)oItemNew2.Specific;
                            _sboFindCaption.Caption = "";

                            //link
                            oForm.Items.Item("CALLAZA_LFind").LinkTo = "CALLAZA_EFind";
                            oForm.Items.Item("CALLAZA_EFind").LinkTo = "CALLAZA_BFind";
                            oForm.Items.Item("CALLAZA_BFind").LinkTo = "CALLAZA_LFindX";

                            //bsort A
                            oItemNew = oForm.Items.Item("CALLAZA_LFindX");
                            oItemNew2 = oForm.Items.Add("CALLAZA_BSortA", BoFormItemTypes.it_BUTTON);
                            oItemNew2.Top = oItemNew.Top;
                            oItemNew2.Left = oItemNew.Left + oItemNew.Width + 5;
                            _htResize.Add("CALLAZA_BSortA", oItemNew2.Left - oItem.Left);
                            oItemNew2.Height = oItemNew.Height;
                            oItemNew2.Width = 80;
                            oItemNew2.AffectsFormMode = false;
                            oBtn = (Button)oItemNew2.Specific;
                            // Both sort buttons use the same text key and differ only in the
                            // arrow. The " ▼" button (CALLAZA_BSortA) sorts descending and the "▲"
                            // button (CALLAZA_BSortD) sorts ascending, as the sort branch below
                            // shows.
                            oBtn.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_HandleFormBPPL_05") + " ▼";

                            //bsort d
                            oItemNew = oForm.Items.Item("CALLAZA_BSortA");
                            oItemNew2 = oForm.Items.Add("CALLAZA_BSortD", BoFormItemTypes.it_BUTTON);
                            oItemNew2.Top = oItemNew.Top;
                            oItemNew2.Left = oItemNew.Left + oItemNew.Width + 5;
                            _htResize.Add("CALLAZA_BSortD", oItemNew2.Left - oItem.Left);
                            oItemNew2.Height = oItemNew.Height;
                            oItemNew2.Width = 80;
                            oItemNew2.AffectsFormMode = false;
                            oBtn = (Button)oItemNew2.Specific;
                            oBtn.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_HandleFormBPPL_05") + "▲";

                            //link
                            oForm.Items.Item("CALLAZA_LFindX").LinkTo = "CALLAZA_BSortA";
                            oForm.Items.Item("CALLAZA_BSortA").LinkTo = "CALLAZA_BSortD";
                        }
                        catch (Exception ex)
                        {
                            // A failure here leaves the items added so far on the form and shows
                            // the error text.
                            CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
                        }
                        finally
                        {
                            // Releases the COM wrappers in finally, on both success and failure,
                            // and nulls the locals.
                            if (oBtn != null)
                            {
                                Marshal.ReleaseComObject(oBtn);
                                oBtn = null;
                            }
                            if (oLabel != null)
                            {
                                Marshal.ReleaseComObject(oLabel);
                                oLabel = null;
                            }
                            if (oItemNew2 != null)
                            {
                                Marshal.ReleaseComObject(oItemNew2);
                                oItemNew2 = null;
                            }
                            if (oItemNew != null)
                            {
                                Marshal.ReleaseComObject(oItemNew);
                                oItemNew = null;
                            }
                            if (oItem != null)
                            {
                                Marshal.ReleaseComObject(oItem);
                                oItem = null;
                            }
                            if (oForm != null)
                            {
                                Marshal.ReleaseComObject(oForm);
                                oForm = null;
                            }
                        }
                    }
                    if (pVal.EventType == BoEventTypes.et_ITEM_PRESSED)
                    {
                        #region "Find"
                        if (pVal.ItemUID == "CALLAZA_BFind")
                        {
                            // Find runs only in OK mode, so it never starts while the form has
                            // unsaved changes.
                            if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_OK_MODE)
                            {
                                Form oForm = null;
                                Matrix oMtx = null;
                                Column oCol = null;
                                try
                                {
                                    oForm = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                                    oMtx = (Matrix)oForm.Items.Item("3").Specific;
                                    // An empty matrix or empty search text ends the handler with
                                    // no message.
                                    if (oMtx.RowCount > 0)
                                    {
                                        string sFind = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(oForm, "CALLAZA_EFind").ToString();
                                        if (sFind != "")
                                        {
                                            // The search uses the column of the focused cell and
                                            // starts at the row below it. With no focused cell,
                                            // the user gets message _03 instead.
                                            CellPosition oCellPos = oMtx.GetCellFocus();
                                            if (oCellPos != null)
                                            {
                                                _sboFindCaption.Caption = "...";
                                                int iColIndex = oCellPos.ColumnIndex;
                                                int iRowIndex = oCellPos.rowIndex;
                                                string sType = "ft_NotDefined";
                                                oCol = oMtx.Columns.Item(iColIndex);
                                                // Only a column bound to table @WELRILIO_BPPL gets
                                                // its field type looked up. Any other column keeps
                                                // "ft_NotDefined" and is compared by whole value.
                                                if (oCol.DataBind != null)
                                                {
                                                    if (oCol.DataBind.TableName == "@WELRILIO_BPPL")
                                                    {
                                                        sType = oForm.DataSources.DBDataSources.Item("@WELRILIO_BPPL").Fields.Item(oCol.DataBind.Alias).Type.ToString();
                                                    }
                                                }
                                                int iFindLength = sFind.Length;
                                                // Alphanumeric and text fields use prefix matching.
                                                // For example, searching "ab" cuts the cell "Abcd"
                                                // to "Ab", and the lower-cased values are equal.
                                                // Other types compare the whole value, so "12" does
                                                // not match "123".
                                                bool bfCase = false;
                                                switch (sType)
                                                {
                                                    case "ft_AlphaNumeric":
                                                    case "ft_Text":
                                                        bfCase = true;
                                                        break;
                                                }
                                                bool bWasHere = false;
                                                // Matrix rows are numbered from 1 to RowCount, and
                                                // the scan goes downward without wrapping. With
                                                // focus on row 3 of 10, rows 4 to 10 are checked.
                                                // With focus on the last row, nothing is checked and
                                                // the not-found message appears.
                                                for (int i = iRowIndex + 1; i <= oMtx.RowCount; i++)
                                                {
                                                    string sVal = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(oMtx, iColIndex, i);
                                                    string sVal2 = bfCase && sVal.Length > iFindLength ? sVal.Substring(0, iFindLength) : sVal;
                                                    if (sFind.ToLower() == sVal2.ToLower())
                                                    {
                                                        // Focus moves to the first match. Pressing find
                                                        // again therefore continues from that row to the
                                                        // next match.
                                                        oMtx.SetCellFocus(i, iColIndex);
                                                        bWasHere = true;
                                                        break;
                                                    }
                                                }
                                                if(!bWasHere)
                                                {
                                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                        callaza_i_sFormName, "m_HandleFormBPPL_04");
                                                    // Reached when no row below the focus matches.
                                                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                                }
                                            }
                                            else
                                            {
                                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                    callaza_i_sFormName, "m_HandleFormBPPL_03");
                                                CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
                                }
                                finally
                                {
                                    if (oCol != null)
                                    {
                                        Marshal.ReleaseComObject(oCol);
                                        oCol = null;
                                    }
                                    if (oMtx != null)
                                    {
                                        Marshal.ReleaseComObject(oMtx);
                                        oMtx = null;
                                    }
                                    if (oForm != null)
                                    {
                                        Marshal.ReleaseComObject(oForm);
                                        oForm = null;
                                    }

                                    // The status label is reset in finally, so "..." never stays
                                    // visible after a search, even one that failed.
                                    _sboFindCaption.Caption = "";
                                }
                            }
                        }
                        #endregion
                        #region"Sort"
                        else if (pVal.ItemUID == "CALLAZA_BSortA" || pVal.ItemUID == "CALLAZA_BSortD")
                        {
                            // Sorting, like find, runs only in OK mode, and only when the matrix
                            // has rows.
                            if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_OK_MODE)
                            {
                                Form oForm = null;
                                Matrix oMtx = null;
                                try
                                {
                                    oForm = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                                    oMtx = (Matrix)oForm.Items.Item("3").Specific;
                                    if (oMtx.RowCount > 0)
                                    {
                                        CellPosition oCellPos = oMtx.GetCellFocus();
                                        if (oCellPos != null)
                                        {
                                            int iColIndex = oCellPos.ColumnIndex;
                                            // Only a sortable column is sorted. A focused cell in
                                            // a non-sortable column does nothing, with no message.
                                            if (oMtx.Columns.Item(iColIndex).TitleObject.Sortable)
                                            {
                                                if (pVal.ItemUID == "CALLAZA_BSortD")
                                                { //ascending
                                                    oMtx.Columns.Item(iColIndex).TitleObject.Sort(BoGridSortType.gst_Ascending);
                                                }
                                                else
                                                {//descending
                                                    oMtx.Columns.Item(iColIndex).TitleObject.Sort(BoGridSortType.gst_Descending);
                                                }
                                                // After sorting, focus goes to row 1 of the same
                                                // column. A following find therefore starts scanning
                                                // at row 2.
                                                oMtx.SetCellFocus(1, iColIndex);
                                            }
                                        }
                                        else
                                        {
                                            // Reached when no cell has focus, since the sort
                                            // column comes from the focused cell.
                                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                callaza_i_sFormName, "m_HandleFormBPPL_06");
                                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
                                }
                                finally
                                {
                                    if (oMtx != null)
                                    {
                                        Marshal.ReleaseComObject(oMtx);
                                        oMtx = null;
                                    }
                                    if (oForm != null)
                                    {
                                        Marshal.ReleaseComObject(oForm);
                                        oForm = null;
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                // Outer catch for anything outside the inner try blocks, such as the permission
                // check itself.
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }

        #region PLACA
        /// <summary>
        /// Adds the button CALLAZA_BABO on the same line as item "1". It is placed to the right of
        /// item "2" by the same distance that separates "1" from "2": with "1" at Left 5 and "2" at
        /// Left 75, the new button goes at 145, 100 wide and as high as "1". The form is frozen
        /// while the button is added and items "9" and "12" are clicked. Any exception is
        /// swallowed.
        /// </summary>
        private void CALLAZA_m_CreateABODefButton(ref SAPbouiCOM.ItemEvent pVal)
        {
            Form oForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            try
            {
                oForm.Freeze(true);
                Item oItem = oForm.Items.Add("CALLAZA_BABO", BoFormItemTypes.it_BUTTON);
                oItem.Top = oForm.Items.Item("1").Top;
                oItem.Left = oForm.Items.Item("2").Left + (oForm.Items.Item("2").Left - oForm.Items.Item("1").Left);
                oItem.Width = 100;
                oItem.Height = oForm.Items.Item("1").Height;
                SAPbouiCOM.Button oBtn = (SAPbouiCOM.Button)oItem.Specific;
                oBtn.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(
                    callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                    this.callaza_i_sFormName,
                        "CALLAZA_m_CreateABODefButton_01");
                oForm.Items.Item("9").Click();
                oForm.Items.Item("12").Click();
                oForm.Freeze(false);
            }
            catch { }
        }
        /// <summary>
        /// Runs the checks in a fixed order, and each failure shows its own message and returns.
        /// Item "5" must not be empty. The form must be in OK mode, so unsaved changes are
        /// rejected. Items "31" and "34" must both have values. Only then are the parameters filled
        /// and form CALLAZA_FDSPPL opened with this form as caller.
        /// </summary>
        private void CALLAZA_m_HandleForm505_ABODef(ref SAPbouiCOM.ItemEvent pVal)
        {
            Form oForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            try
            {
                string sCustCode = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(oForm, "5").ToString();
                if (sCustCode == "")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(
                        callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                        this.callaza_i_sFormName,
                        "CALLAZA_m_HandleForm505_ABODef_01");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    return;
                }
                if (oForm.Mode != BoFormMode.fm_OK_MODE)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(
                        callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                        this.callaza_i_sFormName,
                        "CALLAZA_m_HandleForm505_ABODef_02");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    return;
                }
                string sBankCod1 = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(oForm, "31").ToString();
                string sBankCod2 = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(oForm, "34").ToString();
                if (sBankCod2 == "" || sBankCod1 == "")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(
                        callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                        this.callaza_i_sFormName,
                        "CALLAZA_m_HandleForm505_ABODef_03");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    return;
                }
                // The bank name comes from the description of the selected entry of combo "31",
                // while BankCode holds the values of "31" and "34".
                ComboBox oCombo = (ComboBox)oForm.Items.Item("31").Specific;
                string sBankName = oCombo.Selected.Description;
                // The table is cleared first, so it holds only these three entries. BankCode joins
                // the two codes with "|": for example, "A" and "B" become "A|B".
                callaza_i_htFormParamsPLPR.Clear();
                callaza_i_htFormParamsPLPR.Add("PayMethCod", sCustCode);
                callaza_i_htFormParamsPLPR.Add("BankCode", sBankCod1 + "|" + sBankCod2);
                callaza_i_htFormParamsPLPR.Add("BankName", sBankName);
                // The caller reference is set to this form before CALLAZA_m_CreateForm runs, so it
                // is already in place when the new form is created.
                CALLAZA_p_CallerForm = this;
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm(
                    "CALLAZA_FDSPPL",
                    this,
                    true);
            }
            catch { }
        }
        #endregion
        #endregion
    }
}
