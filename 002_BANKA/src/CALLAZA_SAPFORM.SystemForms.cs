/*
 * Handles item events raised by SAP Business One system forms that the add-on's own forms
 * (CALLAZA_FDFAKT, CALLAZA_FDBGND, CALLAZA_FDZAP) open and drive, and adds a ZAP button to one of
 * those SAP forms when no add-on form is involved. The add-on form is reached through
 * CALLAZA_p_CallerForm, and paired flags on it (…Selected / …Activated) pass control between event
 * phases. For example, the load phase of form 120060805 fills the SAP form, marks matrix rows and
 * presses its button. The item-pressed phase then reads the result back by SQL and hands it to the
 * caller. Each handler clears CALLAZA_p_CallerForm once its work is done, so later events on the
 * same form fall through to the no-caller case. Every branch first checks that the FAKTOR or ZAP
 * module is permitted and does nothing when it is not.
 */
using CALLAZA.Base;
using CALLAZA.Base.Form;
using SAPbouiCOM;
using System;
using System.Data;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_SAPFORM : CALLAZA_Form
    {
        /// <param name="pVal">ItemEvent</param>
        /// <param name="callaza_a_sMode">L - CALLAZA_FDFAKT / CALLAZA_FDBGND<br></br>A - SAP Form Activate<br></br>IP - SAP Form Item Pressed</param>
        private void CALLAZA_m_HandleF120060805(ref SAPbouiCOM.ItemEvent pVal, string callaza_a_sMode)
        {
            CALLAZA_FDFAKT verFDFAKT;
            CALLAZA_FDBGND verFDBGND;
            System.Collections.Hashtable verParamsTemp;
            SAPbouiCOM.Form verForm, verFormTemp;
            SAPbouiCOM.Matrix verMatrix;
            string verSelect, verOdber, verBank, verMena, verZobrazit = "", verStav, verDoklad, verTyp;
            decimal verSumaN;
            int verIndex;
            bool verMenaLocal;

            try
            {
                // The mode decides the phase: "L" fills the freshly loaded form, "A" records the
                // current ReconNum on activation, and "IP" reacts after an item was pressed.
                switch (callaza_a_sMode)
                {
                    case "L":
                        // A missing caller is mapped to "" so that the same switch also covers the
                        // SAP form opened directly by the user.
                        switch (this.CALLAZA_p_CallerForm == null ? "" : this.CALLAZA_p_CallerForm.CALLAZA_p_FormName)
                        {
                            case "CALLAZA_FDFAKT":
                                if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("FAKTOR", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                    break;

                                verFDFAKT = (CALLAZA_FDFAKT)this.CALLAZA_p_CallerForm;
                                // The caller sets F120060803Selected when it opens this form, so
                                // the automation runs once per request. Clearing it and setting
                                // F120060805Activated arms the "IP" branch, which only acts while
                                // that flag is true.
                                if (!verFDFAKT.CALLAZA_p_F120060803Selected)
                                    break;

                                verFDFAKT.CALLAZA_p_F120060803Selected = false;
                                verFDFAKT.CALLAZA_p_F120060805Activated = true;

                                // The caller's parameter table supplies the Date, Typ, BaseRef,
                                // Celkom and Mena keys read below; a missing key makes ToString
                                // throw, and the outer catch rethrows it.
                                verParamsTemp = verFDFAKT.CALLAZA_p_Params;
                                // The form is selected before values are set and cells clicked, so
                                // these UI actions go to the form that raised the event.
                                verForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                                if (!verForm.Selected)
                                    verForm.Select();
                                // Item 120000020 receives the Date parameter after it is converted
                                // from SQL date text to the SAP display format.
                                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(verForm, "120000020", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(verParamsTemp["Date"].ToString()));
                                verMatrix = (Matrix)verForm.Items.Item("120000039").Specific;
                                // With an empty matrix the branch ends before button 120000001 is
                                // pressed. F120060805Activated then stays true, but no "IP" event
                                // for that button follows from here.
                                if (verMatrix.RowCount <= 0)
                                    break;
                                verOdber = verParamsTemp["Typ"].ToString();
                                verBank = verParamsTemp["BaseRef"].ToString();
                                verSumaN = this.CALLAZA_m_ParseDecimal(verParamsTemp["Celkom"].ToString());
                                verMena = verParamsTemp["Mena"].ToString();
                                // Whether Mena equals the company's local currency decides which
                                // amount column is compared further down.
                                verMenaLocal = (verMena == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                                // SAP matrix rows are 1-based, so the loop runs from 1 to RowCount
                                // inclusive.
                                for (verIndex = 1; verIndex <= verMatrix.RowCount; verIndex++)
                                {
                                    verStav = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(verMatrix, "120000005", verIndex);
                                    verDoklad = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(verMatrix, "10000045", verIndex);
                                    verTyp = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(verMatrix, "120000011", verIndex);
                                    // First rule: a row whose column 10000045 equals BaseRef and
                                    // whose status column 120000005 equals the Typ parameter is
                                    // clicked in column 120000002 without any amount check.
                                    if ((verDoklad == verBank) && (verStav == verOdber))
                                    {
                                        verMatrix.Columns.Item("120000002").Cells.Item(verIndex).Click(SAPbouiCOM.BoCellClickType.ct_Regular, 0);
                                    }
                                    else
                                        if ((verTyp == verBank) && (verStav == "JE"))
                                    {
                                        // Column 120000014 is read for a local-currency request
                                        // and column 120000016 otherwise; the text must contain
                                        // the currency code from Mena.
                                        if (verMenaLocal)
                                            verZobrazit = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(verMatrix, "120000014", verIndex);
                                        else
                                            verZobrazit = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(verMatrix, "120000016", verIndex);
                                        // If Celkom parses to 1250.00, only rows whose amount
                                        // text, after the currency code is stripped and the number
                                        // is converted to SQL format, parses to exactly 1250.00
                                        // are clicked. A text without the currency code is
                                        // skipped.
                                        if (verZobrazit.IndexOf(verMena) > -1)
                                        {
                                            verSelect = CALLAZA_p_Bussiness.CALLAZA_m_OdstranKodMeny(verZobrazit);
                                            verSelect = CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(verSelect);
                                            if (this.CALLAZA_m_ParseDecimal(verSelect) == verSumaN)
                                                verMatrix.Columns.Item("120000002").Cells.Item(verIndex).Click(SAPbouiCOM.BoCellClickType.ct_Regular, 0);
                                        }
                                    }
                                }
                                // Pressing button 120000001 raises the item-pressed event that the
                                // "IP" branch below consumes through F120060805Activated.
                                verForm.Items.Item("120000001").Click();
                                break;

                            // Same steps as the CALLAZA_FDFAKT case, except that the parameters
                            // come from the shared CALLAZA_p_FHIVParams table and
                            // callaza_i_bF0Clik is set before the button is pressed.
                            case "CALLAZA_FDBGND":
                                if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("FAKTOR", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                    break;

                                verFDBGND = (CALLAZA_FDBGND)this.CALLAZA_p_CallerForm;
                                if (!verFDBGND.CALLAZA_p_F120060803Selected)
                                    break;

                                verFDBGND.CALLAZA_p_F120060803Selected = false;
                                verFDBGND.CALLAZA_p_F120060805Activated = true;

                                // Unlike the CALLAZA_FDFAKT case, the parameters are not taken
                                // from the caller but from the table held by CALLAZA_p_Bussiness.
                                // The Date, Typ, BaseRef, Celkom and Mena keys must be set there
                                // before this form loads.
                                verParamsTemp = CALLAZA_p_Bussiness.CALLAZA_p_FHIVParams;
                                verForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                                if (!verForm.Selected)
                                    verForm.Select();
                                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(verForm, "120000020", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(verParamsTemp["Date"].ToString()));
                                verMatrix = (Matrix)verForm.Items.Item("120000039").Specific;
                                if (verMatrix.RowCount <= 0)
                                    break;
                                verOdber = verParamsTemp["Typ"].ToString();
                                verBank = verParamsTemp["BaseRef"].ToString();
                                verSumaN = this.CALLAZA_m_ParseDecimal(verParamsTemp["Celkom"].ToString());
                                verMena = verParamsTemp["Mena"].ToString();
                                verMenaLocal = (verMena == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                                for (verIndex = 1; verIndex <= verMatrix.RowCount; verIndex++)
                                {
                                    verStav = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(verMatrix, "120000005", verIndex);
                                    verDoklad = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(verMatrix, "10000045", verIndex);
                                    verTyp = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(verMatrix, "120000011", verIndex);
                                    if ((verDoklad == verBank) && (verStav == verOdber))
                                    {
                                        verMatrix.Columns.Item("120000002").Cells.Item(verIndex).Click(SAPbouiCOM.BoCellClickType.ct_Regular, 0);
                                    }
                                    else
                                        if ((verTyp == verBank) && (verStav == "JE"))
                                    {
                                        if (verMenaLocal)
                                            verZobrazit = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(verMatrix, "120000014", verIndex);
                                        else
                                            verZobrazit = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(verMatrix, "120000016", verIndex);
                                        if (verZobrazit.IndexOf(verMena) > -1)
                                        {
                                            verSelect = CALLAZA_p_Bussiness.CALLAZA_m_OdstranKodMeny(verZobrazit);
                                            verSelect = CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(verSelect);
                                            if (this.CALLAZA_m_ParseDecimal(verSelect) == verSumaN)
                                                verMatrix.Columns.Item("120000002").Cells.Item(verIndex).Click(SAPbouiCOM.BoCellClickType.ct_Regular, 0);
                                        }
                                    }
                                }

                                // The flag is set only on this path, just before the button press
                                // that ends the load phase.
                                this.callaza_i_bF0Clik = true;
                                verForm.Items.Item("120000001").Click();
                                break;

                            // With no add-on caller, the plain SAP form only gets the ZAP button,
                            // and only if the ZAP module is permitted.
                            case "":
                                if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("ZAP", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                    break;

                                this.CALLAZA_m_CreateZapButton(ref pVal);
                                break;
                        }
                        break;

                    case "A":
                        if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("ZAP", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                            break;

                        // Stores the ReconNum shown on activation. The ZAP button handler compares
                        // against it to decide whether the displayed record has already been
                        // passed on.
                        callaza_i_sNumOsdh = this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID).DataSources.DBDataSources.Item("OITR").GetValue("ReconNum", 0);

                        break;

                    case "IP":
                        switch (this.CALLAZA_p_CallerForm == null ? "" : this.CALLAZA_p_CallerForm.CALLAZA_p_FormName)
                        {
                            case "CALLAZA_FDFAKT":
                                if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("FAKTOR", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                    break;

                                // Only a press of button 120000001 completes the request started
                                // in the "L" phase; presses of other items leave the flags and
                                // caller untouched.
                                if (pVal.ItemUID != "120000001")
                                    break;

                                verFDFAKT = (CALLAZA_FDFAKT)this.CALLAZA_p_CallerForm;
                                // F120060805Activated is true only after the "L" phase ran, and
                                // clearing it makes the result be read at most once per request.
                                if (!verFDFAKT.CALLAZA_p_F120060805Activated)
                                    break;

                                verFDFAKT.CALLAZA_p_F120060805Activated = false;
                                verParamsTemp = verFDFAKT.CALLAZA_p_Params;
                                // A failed press skips the lookup, so the caller gets no ReconNum
                                // and F120060805Selected stays as it was.
                                if (pVal.ActionSuccess)
                                {

                                    verMena = verParamsTemp["Mena"].ToString();
                                    verZobrazit = "";
                                    // A local-currency request uses callaza_i_sSelectOITRid1.
                                    // Other currencies use callaza_i_sSelectOITRid2, whose
                                    // callaza_parameter6 placeholder receives the currency code.
                                    if (verMena == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                        verSelect = callaza_i_sSelectOITRid1;
                                    else
                                        verSelect = callaza_i_sSelectOITRid2.Replace("callaza_parameter6", verParamsTemp["Mena"].ToString());

                                    // The placeholders are filled by plain text replacement with
                                    // OdberCC, BaseType, BaseEntr, TransId and Celkom, so the
                                    // values go into the SQL text as they are.
                                    verSelect = verSelect.Replace("callaza_parameter1", verParamsTemp["OdberCC"].ToString());
                                    verSelect = verSelect.Replace("callaza_parameter2", verParamsTemp["BaseType"].ToString());
                                    verSelect = verSelect.Replace("callaza_parameter3", verParamsTemp["BaseEntr"].ToString());
                                    verSelect = verSelect.Replace("callaza_parameter4", verParamsTemp["TransId"].ToString());
                                    verSelect = verSelect.Replace("callaza_parameter5", verParamsTemp["Celkom"].ToString());
                                    verZobrazit = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(verSelect);
                                    // The first value returned is the ReconNum. "0" or an empty
                                    // result counts as nothing found and leaves the caller
                                    // unchanged.
                                    if ((verZobrazit != "0") && (verZobrazit != ""))
                                    {
                                        verParamsTemp["ReconNum"] = verZobrazit;
                                        verFDFAKT.CALLAZA_p_F120060805Selected = true;
                                        // The table is assigned back through the property so that
                                        // the caller sees ReconNum together with
                                        // F120060805Selected.
                                        verFDFAKT.CALLAZA_p_Params = verParamsTemp;
                                    }
                                }

                                // The caller link is dropped only after a matching press; the
                                // early breaks above keep it for a later event.
                                this.CALLAZA_p_CallerForm = null;
                                break;

                            case "CALLAZA_FDBGND":
                                if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("FAKTOR", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                    break;

                                if (pVal.ItemUID != "120000001")
                                    break;

                                verFDBGND = (CALLAZA_FDBGND)this.CALLAZA_p_CallerForm;
                                if (!verFDBGND.CALLAZA_p_F120060805Activated)
                                    break;

                                verFDBGND.CALLAZA_p_F120060805Activated = false;
                                // Results for CALLAZA_FDBGND are not passed back in a table but
                                // written by SQL, keyed by the DocEntry and LineId entries of the
                                // shared parameter table.
                                verParamsTemp = CALLAZA_p_Bussiness.CALLAZA_p_FHIVParams;
                                if (pVal.ActionSuccess)
                                {
                                    verMena = verParamsTemp["Mena"].ToString();
                                    verZobrazit = "";
                                    if (verMena == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                        verSelect = callaza_i_sSelectOITRid1;
                                    else
                                        verSelect = callaza_i_sSelectOITRid2.Replace("callaza_parameter6", verParamsTemp["Mena"].ToString());

                                    verSelect = verSelect.Replace("callaza_parameter1", verParamsTemp["OdberCC"].ToString());
                                    verSelect = verSelect.Replace("callaza_parameter2", verParamsTemp["BaseType"].ToString());
                                    verSelect = verSelect.Replace("callaza_parameter3", verParamsTemp["BaseEntr"].ToString());
                                    verSelect = verSelect.Replace("callaza_parameter4", verParamsTemp["TransId"].ToString());
                                    verSelect = verSelect.Replace("callaza_parameter5", verParamsTemp["Celkom"].ToString());
                                    // As in the CALLAZA_FDFAKT case, "0" or an empty result means
                                    // nothing was found. In that case no update runs and
                                    // F120060805Selected is not set.
                                    verZobrazit = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(verSelect);
                                    if ((verZobrazit != "0") && (verZobrazit != ""))
                                    {
                                        try
                                        {
                                            verFDBGND.CALLAZA_p_F120060805Selected = true;
                                            // In callaza_i_sSelectUpdateFHIV1, callaza_parameter3
                                            // receives the found ReconNum before DocEntry and
                                            // LineId are inserted as callaza_parameter1 and
                                            // callaza_parameter2.
                                            verSelect = callaza_i_sSelectUpdateFHIV1.Replace("callaza_parameter3", verZobrazit);
                                            verSelect = verSelect.Replace("callaza_parameter1", verParamsTemp["DocEntry"].ToString());
                                            verSelect = verSelect.Replace("callaza_parameter2", verParamsTemp["LineId"].ToString());
                                            CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(verSelect);
                                        }
                                        catch (Exception e)
                                        {
                                            // A failed update is shown in a message box and not
                                            // rethrown, so the caller link below is still cleared.
                                            this.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
                                        }
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        verFDBGND.CALLAZA_p_F120060805Selected = true;
                                        // On a failed press the add-on's last message is recorded
                                        // instead: null becomes "", and a 300-character message is
                                        // cut to its first 254 characters.
                                        verZobrazit = ((CALLAZA_p_AddOn.CALLAZA_p_Message == null) ? "" : ((CALLAZA_p_AddOn.CALLAZA_p_Message.Length > 254) ? CALLAZA_p_AddOn.CALLAZA_p_Message.Substring(0, 254) : CALLAZA_p_AddOn.CALLAZA_p_Message));
                                        // Single quotes are doubled after the cut so that the text
                                        // fits inside a quoted SQL literal; doubling can make the
                                        // inserted text longer than 254 characters.
                                        verSelect = callaza_i_sSelectUpdateFHIV2.Replace("callaza_parameter3", verZobrazit.Replace("'", "''"));
                                        verSelect = verSelect.Replace("callaza_parameter1", verParamsTemp["DocEntry"].ToString());
                                        verSelect = verSelect.Replace("callaza_parameter2", verParamsTemp["LineId"].ToString());
                                        CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(verSelect);
                                    }
                                    catch (Exception e)
                                    {
                                        this.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
                                    }
                                }

                                this.CALLAZA_p_CallerForm = null;
                                break;

                            case "":
                                if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("ZAP", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                    break;

                                // The ZAP button was added by CALLAZA_m_CreateZapButton in the "L"
                                // phase when there was no caller.
                                if (pVal.ItemUID == "CALLAZA_BZAP")
                                {
                                    verForm = this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                                    verZobrazit = verForm.DataSources.DBDataSources.Item("OITR").GetValue("ReconNum", 0);
                                    // The add-on form opens only when ReconNum differs from the
                                    // last value stored and the form is in OK mode. Otherwise the
                                    // error message below is shown.
                                    if ((verZobrazit != callaza_i_sNumOsdh) && (verForm.Mode == BoFormMode.fm_OK_MODE))
                                    {
                                        // The new value is stored before the add-on form is
                                        // created, so after this point a second press on the same
                                        // record takes the error branch even if creation fails.
                                        callaza_i_sNumOsdh = verZobrazit;

                                        try
                                        {
                                            verFormTemp = verForm;
                                            verSelect = verFormTemp.UniqueID;

                                            // The form is frozen while the ZAP form is prepared,
                                            // and the finally block unfreezes it on both success
                                            // and failure.
                                            verFormTemp.Freeze(true);

                                            // The shared ZAP parameter table is cleared and
                                            // refilled with the SAP form's UID and the ReconNum
                                            // for CALLAZA_FDZAP to read.
                                            callaza_i_htFormParamsZAP.Clear();
                                            callaza_i_htFormParamsZAP.Add("FormSAPUID", verSelect);
                                            callaza_i_htFormParamsZAP.Add("NumOsdh", verZobrazit);
                                            // This add-on object becomes its own caller, which
                                            // links the new CALLAZA_FDZAP form back to it.
                                            this.CALLAZA_p_CallerForm = this;
                                            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDZAP", this, false);

                                            // The SAP form is hidden only after CALLAZA_FDZAP was
                                            // created; if creation throws, the catch makes it
                                            // visible again and shows the error.
                                            verForm.Visible = false;
                                        }
                                        catch (Exception e)
                                        {
                                            verForm.Visible = true;

                                            this.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
                                        }
                                        finally
                                        {
                                            verForm.Freeze(false);
                                        }
                                    }
                                    else
                                    {
                                        // The error text is looked up by add-on code, form name
                                        // and message key, then shown with a single OK button.
                                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CLICK_BeforeActionFALSE_01");
                                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                                    }
                                }

                                break;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        /// <param name="pVal">ItemEvent</param>
        /// <param name="callaza_a_sMode">A - SAP Form Activate</param>
        private void CALLAZA_m_HandleF10000006(ref SAPbouiCOM.ItemEvent pVal, string callaza_a_sMode)
        {
            CALLAZA_FDZAP verFDZAP;
            CALLAZA_FDFAKT verFDFAKT;
            System.Collections.Hashtable verParamsZapTemp;
            SAPbouiCOM.Form verForm;

            try
            {
                // Reacts only to the activate event and only while an add-on form is set as
                // caller; every other mode or a missing caller does nothing.
                if ((this.CALLAZA_p_CallerForm != null) && (callaza_a_sMode == "A"))
                    switch (this.CALLAZA_p_CallerForm.CALLAZA_p_FormName)
                    {
                        case "CALLAZA_FDZAP":
                            if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("ZAP", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                break;

                            verFDZAP = (CALLAZA_FDZAP)this.CALLAZA_p_CallerForm;
                            // PrintForm is a one-shot request from CALLAZA_FDZAP. It is cleared
                            // before the menu item is activated, and the menu item depends on
                            // CALLAZA_p_PrintPreview: 519 when it is true, 520 otherwise.
                            if (verFDZAP.CALLAZA_p_PrintForm)
                            {
                                verFDZAP.CALLAZA_p_PrintForm = false;
                                verForm = this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                                if (verFDZAP.CALLAZA_p_PrintPreview)
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("519");
                                else
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("520");
                                // The form is closed right after the menu item is activated, and
                                // the caller link is dropped whether or not a print was requested.
                                verForm.Close();
                            }
                            this.CALLAZA_p_CallerForm = null;
                            break;

                        case "CALLAZA_FDFAKT":
                            if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("FAKTOR", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                break;

                            verFDFAKT = (CALLAZA_FDFAKT)this.CALLAZA_p_CallerForm;
                            // F10000006Activated is set by CALLAZA_FDFAKT before this form opens.
                            // It is swapped for F10000006Selected so the caller can tell that the
                            // form was handled.
                            if (verFDFAKT.CALLAZA_p_F10000006Activated)
                            {
                                verFDFAKT.CALLAZA_p_F10000006Activated = false;
                                verFDFAKT.CALLAZA_p_F10000006Selected = true;

                                verParamsZapTemp = verFDFAKT.CALLAZA_p_Params;
                                verForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                                // Item 10000011 is clicked only when enabled; when it is disabled,
                                // a message keyed CALLAZA_m_HandleF10000006_01 is shown instead.
                                if (verForm.Items.Item("10000011").Enabled)
                                {
                                    verForm.Items.Item("10000011").Click();
                                    // ResetOK is set to true in the table returned by
                                    // CALLAZA_p_Params in both branches, so the caller cannot tell
                                    // from it whether the click happened.
                                    verParamsZapTemp["ResetOK"] = true;
                                }
                                else
                                {
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleF10000006_01");
                                    this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                    verParamsZapTemp["ResetOK"] = true;
                                }

                                // The form is closed in both branches, and the caller link is
                                // cleared after it, even when no Activated flag was set.
                                verForm.Close();
                            }
                            this.CALLAZA_p_CallerForm = null;
                            break;
                    }
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        /// <param name="pVal">ItemEvent</param>
        private void CALLAZA_m_HandleF184(ref SAPbouiCOM.ItemEvent pVal)
        {
            CALLAZA_FDFAKT verFDFAKT;
            DataRow verSupplier;
            SAPbouiCOM.Form verForm;

            try
            {
                if (this.CALLAZA_p_CallerForm != null)
                    switch (this.CALLAZA_p_CallerForm.CALLAZA_p_FormName)
                    {
                        case "CALLAZA_FDFAKT":
                            if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("FAKTOR", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                break;

                            verFDFAKT = (CALLAZA_FDFAKT)this.CALLAZA_p_CallerForm;
                            // The form is filled only while one of the three Activated flags for
                            // base types 13, 14 or 165 is set on CALLAZA_FDFAKT.
                            if (!verFDFAKT.CALLAZA_p_F184Activated13 && !verFDFAKT.CALLAZA_p_F184Activated14 && !verFDFAKT.CALLAZA_p_F184Activated165)
                                break;

                            // All field values come from the CALLAZA_p_F184F data row: its
                            // BaseType, DatUct1, DatUct2, BaseRef1 and BaseRef2 columns must be
                            // present.
                            verSupplier = verFDFAKT.CALLAZA_p_F184F;
                            verForm = this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                            // For BaseType "14", item 3 receives "14 --". The items set next get
                            // fixed literal values.
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(verForm, "3", verSupplier["BaseType"] + " --");
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(verForm, "25", "-2");
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(verForm, "10000078", "D");
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(verForm, "5", "N");
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(verForm, "6", "N");
                            // Both dates are converted from SQL text to the SAP display format
                            // before they are set.
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(verForm, "10000080", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(verSupplier["DatUct1"].ToString()));
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(verForm, "10000081", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(verSupplier["DatUct2"].ToString()));
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(verForm, "11", verSupplier["BaseRef1"].ToString());
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(verForm, "13", verSupplier["BaseRef2"].ToString());
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(verForm, "22", "1");

                            // The Selected flag that matches BaseType is set; any other BaseType
                            // sets none, and the follow-up in CALLAZA_m_HandleF191 then does
                            // nothing.
                            switch (verSupplier["BaseType"].ToString())
                            {
                                case "13": verFDFAKT.CALLAZA_p_F184Selected13 = true; break;
                                case "14": verFDFAKT.CALLAZA_p_F184Selected14 = true; break;
                                case "165": verFDFAKT.CALLAZA_p_F184Selected165 = true; break;
                            }

                            // Item 1 is pressed and the form closed without clearing the caller
                            // link, because CALLAZA_m_HandleF191 still needs the caller to find
                            // the Selected flags.
                            verForm.Items.Item("1").Click();
                            verForm.Close();
                            break;
                    }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        /// <param name="pVal">ItemEvent</param>
        private void CALLAZA_m_HandleF191(ref SAPbouiCOM.ItemEvent pVal)
        {
            CALLAZA_FDFAKT verFDFAKT;
            System.Data.DataTable verDetDokl;
            SAPbouiCOM.Form verForm;
            System.Collections.ArrayList verArrayPol;
            SAPbouiCOM.Matrix verMatrix;
            DataRow[] verRadTemp;
            int verIndex;


            try
            {
                if (this.CALLAZA_p_CallerForm != null)
                    switch (this.CALLAZA_p_CallerForm.CALLAZA_p_FormName)
                    {
                        case "CALLAZA_FDFAKT":
                            if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("FAKTOR", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                break;

                            verFDFAKT = (CALLAZA_FDFAKT)this.CALLAZA_p_CallerForm;
                            // Acts only after CALLAZA_m_HandleF184 set one of the three Selected
                            // flags; the flags themselves are not reset here.
                            if (verFDFAKT.CALLAZA_p_F184Selected13 || verFDFAKT.CALLAZA_p_F184Selected14 || verFDFAKT.CALLAZA_p_F184Selected165)
                            {
                                verDetDokl = verFDFAKT.CALLAZA_p_F184D;
                                verForm = this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                                if (!verForm.Selected)
                                    verForm.Select();
                                // The values of column 1 of matrix 3 are gathered into a list
                                // whose positions match the matrix rows in order. An empty list
                                // means no row is clicked.
                                verArrayPol = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellsValues(verForm, "3", "1");
                                if (verArrayPol.Count > 0)
                                {
                                    verMatrix = (Matrix)verForm.Items.Item("3").Specific;
                                    // select all doklad by document number 
                                    for (verIndex = 0; verIndex < verArrayPol.Count; verIndex++)
                                    {
                                        // Each value is looked up in the BaseRef column of
                                        // CALLAZA_p_F184D through a DataTable filter expression,
                                        // with the value placed between single quotes.
                                        verRadTemp = verDetDokl.Select("BaseRef='" + verArrayPol[verIndex].ToString() + "'");
                                        // List position i matches matrix row i + 1. If the list is
                                        // ["A1", "B2"] and only B2 is found, row 2 is clicked in
                                        // column 0 with modifier value 4096.
                                        if (verRadTemp.Length > 0)
                                            verMatrix.Columns.Item("0").Cells.Item((verIndex + 1)).Click(SAPbouiCOM.BoCellClickType.ct_Regular, 4096);
                                    }
                                }
                            }

                            // The caller link is cleared once the FAKTOR module is permitted, even
                            // when no Selected flag was set, which ends the chain started by
                            // CALLAZA_m_HandleF184.
                            this.CALLAZA_p_CallerForm = null;
                            break;
                    }
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
