/*
 * Routes item and business-object events from the hosting client's forms to this add-on's module
 * logic by overriding the base form's before-action and after-action hooks. Each handler first
 * asks CALLAZA_m_EnabledAction whether the add-on may act, then switches on the event's form type
 * and calls the matching handler only when CALLAZA_m_IsPermittedModul allows its module code. The
 * before-action handlers can veto an event through BubbleEvent, and they call the base hook only
 * while it is still true. Several fields act as one-shot hand-offs between events: flags and
 * values are read on one event and then cleared, for example on activation, focus or close.
 */
using System;
using System.Collections;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using SAPbouiCOM;
using SAPbobsCOM;
using System.Windows.Forms;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_SAPFORM : CALLAZA_Form
    {
        #region Form_ACTIVATE
        /// <summary>
        /// After a form is activated, runs pending one-shot work for a few form types and then
        /// passes the event to the base class. Errors inside the switch are swallowed by the empty
        /// catch, so the base call still runs when a handler fails. Every other form type falls
        /// through to the default case untouched.
        /// </summary>
        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (CALLAZA_m_EnabledAction(false))
                {
                    switch (pVal.FormTypeEx)
                    {
                        case "392":
                            //Posílání dat do formuláře účetních dokladů - Výpis ČS
                            if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("IMPD", CALLAZA_DEMO.CALLAZA_p_UseDemo, false) && callaza_i_bFindOJDT)
                            {
                                // The flag is cleared before any UI work. If a later step throws,
                                // the empty catch swallows it and the next activation does not run
                                // the search again.
                                callaza_i_bFindOJDT = false;
                                SAPbouiCOM.Form f = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                                // The order matters: the form goes into find mode first, then the
                                // stored transaction id is written into item "5", then item "1" is
                                // clicked. The id therefore acts as a search value, not as data
                                // for a new entry.
                                f.Mode = BoFormMode.fm_FIND_MODE;
                                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(f, "5", callaza_i_sTransId);
                                // The id is cleared right after use so a stale value cannot be
                                // searched for later.
                                callaza_i_sTransId = "";
                                f.Items.Item("1").Click(BoCellClickType.ct_Regular);
                            }
                            break;
                        // This case is driven by three flags. If a selection is pending and
                        // callaza_i_bActivatedGET is false, the selection is consumed and acted
                        // on. If a cancel is pending instead, the saved form and parameter are
                        // reset. When callaza_i_bActivatedGET is true, neither branch runs and
                        // both pending flags stay set.
                        case "60090":
                            //Datum v sestavě Storno a stornovaná faktura.
                            if (callaza_i_bSelectedGET && !callaza_i_bActivatedGET)
                            {
                                callaza_i_bSelectedGET = false;
                                // The selection flag is already cleared at this point, so a null
                                // saved form consumes the selection without any action.
                                if (callaza_i_sboFormSAPGET == null)
                                    break;
                                CALLAZA_m_StornoFakturaPlatba(ref pVal);
                            }
                            else if (callaza_i_bCanceledGET && !callaza_i_bActivatedGET)
                            {
                                //Zrušeno uživatelem v sestavě Příjmové pokladní doklady
                                callaza_i_bCanceledGET = false;
                                // Dropping the saved form and parameter keeps a later selection
                                // from working with values left over from the cancelled one.
                                callaza_i_sboFormSAPGET = null;
                                callaza_i_sParamGET = "";
                            }
                            break;
                        #region F120060803
                        // The "A" argument marks the call as coming from activation. The
                        // item-pressed handler calls CALLAZA_m_HandleF120060805 with "IP" instead,
                        // so the shared handlers can tell the two callers apart.
                        case "120060803":
                            //Převzetí z předcházejícího okna
                            CALLAZA_m_HandleF120060803(ref pVal, "A");
                            break;
                        #endregion
                        #region F120060805
                        case "120060805":
                            CALLAZA_m_HandleF120060805(ref pVal, "A");
                            break;
                        #endregion
                        #region F10000006
                        case "10000006":
                            CALLAZA_m_HandleF10000006(ref pVal, "A");
                            break;
                        #endregion
                        default:
                            break;
                    }

                }
            }
            catch { }
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region COMBO_SELECT
        /// <summary>
        /// For the two form types "170" and "426", forwards combo selections to the
        /// CALLAZA_Pokladna handler when module POKL is permitted. Unlike the click, validate and
        /// focus handlers, this one does not check CALLAZA_m_IsFormPokladna. Every form of those
        /// two types therefore reaches the handler.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (CALLAZA_m_EnabledAction(false))
                {
                    if (pVal.FormTypeEx == "170" || pVal.FormTypeEx == "426")
                    {
                        #region Form O300, O301 - Order Management
                        if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                        {
                            CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_ComboSelectF(pVal);
                        }
                        #endregion
                    }
                }
            }
            catch { }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region CHOOSE_FROM_LIST
        /// <summary>
        /// Handles the result of a choose-from-list dialog. This method has no outer try, so an
        /// exception in the lookups before the inner try skips the base call at the end. Errors
        /// inside the inner try are shown in a message box, and the base is called afterwards.
        /// </summary>
        protected override void CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            if (CALLAZA_m_EnabledAction(false))
            {
                SAPbouiCOM.IChooseFromListEvent oCFLEvento = ((SAPbouiCOM.IChooseFromListEvent)(pVal));
                String sCFL_ID = oCFLEvento.ChooseFromListUID;
                SAPbouiCOM.Form oForm = CALLAZA_p_SboApplication.Forms.Item(oCFLEvento.FormUID);
                // If any list on the form has the unique id "-1", all further handling is skipped.
                // Only the base call still runs.
                bool bExisteCFL = true;
                foreach (SAPbouiCOM.ChooseFromList cfl in oForm.ChooseFromLists)
                {
                    if (cfl.UniqueID == "-1")
                    {
                        bExisteCFL = false;
                        break;
                    }
                }
                if (bExisteCFL)
                {
                    oForm.ChooseFromLists.Item(sCFL_ID);
                    SAPbouiCOM.DataTable oDataTable = oCFLEvento.SelectedObjects;
                    // A null table means no rows came back from the list, and nothing is
                    // processed.
                    if (oDataTable != null)
                    {
                        try
                        {
                            switch (oForm.TypeEx)
                            {
                                #region F120060803
                                case "120060803":
                                    // This case acts only when all of the following hold: a
                                    // specific matrix cell is used, module ZAP is permitted, the
                                    // value of item "10000084" is true, and no write is pending
                                    // yet. The cast to bool throws if the item value is not a
                                    // boolean. The outer catch then reports that error in a
                                    // message box.
                                    if (pVal.ItemUID == "10000085" && pVal.ColUID == "10000003" && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("ZAP", CALLAZA_DEMO.CALLAZA_p_UseDemo, false) && (bool)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(oForm, "10000084") && !callaza_i_bWriteBPfromCFL)
                                    {
                                        try
                                        {
                                            // The shared list is emptied first, so it holds only
                                            // the connected partners found in this selection.
                                            callaza_i_alConnBP.Clear();
                                            // alVystup collects card codes already on the form
                                            // plus newly chosen ones. alVstup holds the
                                            // connected-partner codes already on the form. alPom
                                            // holds candidate connected codes from the chosen
                                            // rows.
                                            ArrayList alVystup = new ArrayList();
                                            ArrayList alVstup = new ArrayList();
                                            ArrayList alPom = new ArrayList();
                                            //Nejdříve kryji případ, kdy se načítají data z kolekce
                                            SAPbouiCOM.DBDataSource dbdstVyst = oForm.DataSources.DBDataSources.Item("OCRD");
                                            // Rows already present in the form's OCRD source are
                                            // read first. Their codes are trimmed so the later
                                            // Contains checks compare the bare codes.
                                            if (dbdstVyst.Size > 0)
                                            {
                                                for (int i = 0; i < dbdstVyst.Size; i++)
                                                {
                                                    alVystup.Add(dbdstVyst.GetValue("CardCode", i).Trim());
                                                    alVstup.Add(dbdstVyst.GetValue("ConnBP", i).Trim());
                                                }
                                            }
                                            // Each chosen row adds its card code if it is new. The
                                            // row also proposes its ConnBP when that value is
                                            // non-empty and not already a connected code on the
                                            // form. Example: the form holds C1 with ConnBP C9, and
                                            // the chosen rows are C2→C3 and C4→C9. Then alVystup
                                            // becomes C1, C2, C4, alVstup holds C9, and only C3
                                            // lands in alPom.
                                            for (int i = 0; i <= oDataTable.Rows.Count - 1; i++)
                                            {
                                                string sCode = oDataTable.GetValue("CardCode", i).ToString();
                                                if (!alVystup.Contains(sCode))
                                                {
                                                    alVystup.Add(sCode);
                                                }
                                                string sConn = oDataTable.GetValue("ConnBP", i).ToString();
                                                if (sConn != "" && !alVstup.Contains(sConn))
                                                {
                                                    alPom.Add(sConn);
                                                }
                                            }
                                            // A candidate is queued only if it is not itself one
                                            // of the listed card codes. In the example above, C3
                                            // is queued and the pending flag is set. That flag
                                            // blocks this branch until form 120060803 closes and
                                            // the close handler clears it.
                                            for (int i = 0; i <= alPom.Count - 1; i++)
                                            {
                                                if (!alVystup.Contains(alPom[i]) && !alVystup.Contains(alPom[i]))
                                                {
                                                    callaza_i_alConnBP.Add(alPom[i]);
                                                    callaza_i_bWriteBPfromCFL = true;
                                                }
                                            }
                                        }
                                        catch (System.Exception e)
                                        {
                                            // The error is shown but not rethrown, so processing
                                            // continues to the base call.
                                            CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
                                        }
                                    }
                                    break;
                                #endregion
                                default:
                                    break;
                            }
                        }
                        catch (System.Exception bye)
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(bye.Message, 1, "", "", "");
                        }
                    }
                }
            }
            base.CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region CLICK
        /// <summary>
        /// Before a click on a cash-desk form of type "170" or "426" takes effect, this handler can
        /// veto it. A failed check or any exception sets BubbleEvent to false. In that case the
        /// base hook is not called and the click does not proceed.
        /// </summary>
        protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                if (CALLAZA_m_EnabledAction(false))
                {
                    if (pVal.FormTypeEx == "170" || pVal.FormTypeEx == "426")
                    {
                        #region Form O300, F301 - Order Management
                        if (CALLAZA_m_IsFormPokladna(pVal.FormUID) && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                        {
                            // The number check applies only when pressing item "1" in find mode
                            // and no find key is stored.
                            if (callaza_i_sFindKey == "" && pVal.FormMode == (int)BoFormMode.fm_FIND_MODE && pVal.ItemUID == "1")
                            {
                                string sCislaPokladnich = "";
                                // CALLAZA_m_IsMyPoklDocNum fills sCislaPokladnich through the ref
                                // parameter. That text is appended to the localized error message
                                // when the check fails.
                                if (!CALLAZA_m_IsMyPoklDocNum(pVal.FormUID, ref sCislaPokladnich))
                                {
                                    BubbleEvent = false;
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CLICK_BeforeActionTRUE_01");
                                    callaza_i_sErrMsg += sCislaPokladnich;
                                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                            // The click is forwarded to the cash-desk handler only when it was not
                            // vetoed just above.
                            if (BubbleEvent)
                            {
                                CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_ClickT(pVal);
                            }
                        }
                        #endregion
                    }
                }
            }
            catch
            {
                // Any failure blocks the click rather than letting it through.
                BubbleEvent = false;
            }
            if (BubbleEvent)
            {
                base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        #endregion

        #region DOUBLE_CLICK
        /// <summary>
        /// Before a double-click, dispatches by form type with no surrounding try. An exception
        /// therefore propagates to the caller instead of vetoing. CALLAZA_m_EnabledAction is called
        /// with true here, so a user who is blocked sees a message box. BubbleEvent starts as true,
        /// and only the "10072" handler can change it through its out parameter.
        /// </summary>
        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            switch (pVal.FormTypeEx)
            {
                case "9999":
                    if (CALLAZA_m_EnabledAction(true))
                    {
                        CALLAZA_m_HandleForm9999(pVal);
                    }
                    break;
                case "10072":
                    //Detail přijatého zahraničního dokladu
                    if (CALLAZA_m_EnabledAction(true) && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PREC", CALLAZA_DEMO.CALLAZA_p_UseDemo, false) && (int)pVal.Row != 0)
                    {
                        CALLAZA_m_HandleFormCFL10072(ref pVal, out BubbleEvent);
                    }
                    break;
            }
            if (BubbleEvent)
            {
                base.CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// After a double-click on item "3" of form type "155", a data row opens the CENSPEC
        /// handling. The cheap item and row tests run first, before the add-on and permission
        /// checks. BubbleEvent is assigned only by the base call at the end.
        /// </summary>
        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.FormTypeEx)
            {
                case "155":
                    //Vzhled tisku/Filtr
                    if (pVal.ItemUID == "3" && (int)pVal.Row != 0 && CALLAZA_m_EnabledAction(false) && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("CENSPEC", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                    {
                        CALLAZA_m_HandleF155_DC_CenSpec(ref pVal);
                    }
                    break;
                default:
                    break;
            }
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region ITEM_PRESSED
        /// <summary>
        /// Before an item is pressed, decides per form type whether the press may proceed. On
        /// cash-desk forms in add mode, pressing "1" is vetoed when the demo check fails. For
        /// "608", the handler's return value becomes the veto. Unlike the click handler, the empty
        /// catch here does not set BubbleEvent to false. An exception therefore does not by itself
        /// block the press.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                if (CALLAZA_m_EnabledAction(false))
                {
                    switch (pVal.FormTypeEx)
                    {
                        case "170":
                        case "426":
                            if (CALLAZA_m_IsFormPokladna(pVal.FormUID) && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo, false) && pVal.FormMode == (int)BoFormMode.fm_ADD_MODE && pVal.ItemUID == "1")
                            {
                                #region Form O300, O301 - Order Management
                                // CheckDemo returns false when the module may not be used, and it
                                // writes the message to display into callaza_i_sErrMsg. The press
                                // is then stopped and that message is shown.
                                if (!CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_i_sErrMsg, false, "POKL"))
                                {
                                    BubbleEvent = false;
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                                else
                                {
                                    CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_ItemPressedT(pVal);
                                }
                                #endregion
                            }
                            break;
                        case "9999":
                            // This case runs after only the silent CALLAZA_m_EnabledAction(false)
                            // check. The double-click path uses the message-showing variant
                            // instead.
                            CALLAZA_m_HandleForm9999(pVal);
                            break;
                        #region F10072
                        case "10072":
                            if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PREC", CALLAZA_DEMO.CALLAZA_p_UseDemo, false) && (int)pVal.Row != 0)
                            {
                                CALLAZA_m_HandleFormCFL10072(ref pVal, out BubbleEvent);
                            }
                            break;
                        #endregion
                        case "608":
                            //Vzhled tisku/Filtr
                            if (CALLAZA_m_EnabledAction(false) && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("CENSPEC", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                            {
                                // The CENSPEC handler's return value decides directly whether the
                                // press continues.
                                BubbleEvent = CALLAZA_m_HandleF608_IP_CenSpec(ref pVal);
                            }
                            break;
                    }
                }
            }
            catch { }
            if (BubbleEvent)
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// After an item is pressed, runs each module's follow-up action for its own button or form
        /// type. Errors are swallowed, and the base hook is then called.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (CALLAZA_m_EnabledAction(false))
                {
                    switch (pVal.FormTypeEx)
                    {
                        case "505":
                            if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PLPR", CALLAZA_DEMO.CALLAZA_p_UseDemo, false) && pVal.ItemUID == "CALLAZA_BABO")
                            {
                                CALLAZA_m_HandleForm505_ABODef(ref pVal);
                            }
                            break;
                        case "170":
                        case "426":
                            if (CALLAZA_m_IsFormPokladna(pVal.FormUID) && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                            {
                                // The caller form kept by the base class is passed along, so the
                                // cash-desk handler can work with the form that opened this one.
                                CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_ItemPressedF(pVal, base.CALLAZA_p_CallerForm);
                            }
                            break;
                        case "138":
                            // Besides module POKL and item "1", this case also requires account
                            // segmentation to be enabled on the add-on.
                            if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo, false) && pVal.ItemUID == "1" && CALLAZA_p_AddOn.CALLAZA_p_EnableAccountSegmentation)
                            {
                                this.CALLAZA_m_HandleForm138_ActSep();
                            }
                            break;
                        case "392":
                            //Tlačítko Výpis ČS
                            if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("IMPD", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                            {
                                if (pVal.ItemUID == "CALLAZA_BIMPD" && pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
                                {
                                    if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_i_sErrMsg, true, "IMPD"))
                                    {
                                        // The form is stored in a field before the row check. The
                                        // reference therefore stays set even when the message
                                        // branch is taken.
                                        callaza_i_sboFormIMPD = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                                        SAPbouiCOM.DBDataSource dbdst = callaza_i_sboFormIMPD.DataSources.DBDataSources.Item("JDT1");
                                        // Import is allowed only while the journal lines source
                                        // has exactly one row with an empty Account. Example: a
                                        // fresh document with one blank line (Size 1, Account "")
                                        // opens the file picker. A single line with an entered
                                        // account, or any second line (Size 2), shows message _03
                                        // instead.
                                        if (dbdst.Size == 1 && dbdst.GetValue("Account", 0).Trim() == "")
                                        {
                                            //Do JE nebyla načtena žádná položka
                                            CALLAZA_m_GetFile();
                                        }
                                        else
                                        {
                                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_03");
                                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                                        }
                                    }
                                    else
                                    {
                                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                                    }
                                }
                                else
                                {
                                    // Outside add mode, pressing the import button only shows the
                                    // message that no more changes are possible.
                                    if (pVal.ItemUID == "CALLAZA_BIMPD")
                                    {
                                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01"); //ID = 1........Po načtení výpisu ze souboru již nemůžete provádět další změny!
                                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                                    }
                                }
                            }
                            break;
                        #region F60090
                        case "60090":
                            if (pVal.ItemUID == "CALLAZA_BSTF" && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("HOTP", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                            {
                                CALLAZA_m_StornoFakturaPlatbaEnabled(ref pVal);
                            }
                            break;
                        #endregion
                        case "608":
                            if (pVal.ItemUID == "CALLAZA_BOK" && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("CENSPEC", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                            {
                                //Vzhled tisku/Filtr
                                CALLAZA_m_HandleF608_IP_CenSpec(ref pVal);
                            }
                            break;
                        #region F120060805
                        case "120060805":
                            // The "IP" marker tells the shared handler that it was reached from an
                            // item press rather than from activation.
                            CALLAZA_m_HandleF120060805(ref pVal, "IP");
                            break;
                        #endregion
                        #region F PLATBY PŘIJATÉ/POSKYTNUTÉ
                        case "WELRILIO_BPPL":
                            // This form type is forwarded after only the add-on check, without any
                            // module permission check.
                            this.m_HandleFormBPPL(pVal);
                            break;
                        #endregion
                    }
                }
            }
            catch { }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region GOT_ FOCUS
        /// <summary>
        /// Completes a close of form 120060805 that was requested earlier. When the one-shot flag
        /// is set, the form receiving focus is closed. The close is deferred to the focus event, as
        /// the Czech comment notes, because closing it directly led to a black screen.
        /// </summary>
        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (CALLAZA_m_EnabledAction(false))
                {
                    string sFormType = pVal.FormTypeEx;
                    switch (sFormType)
                    {
                        #region F120060805
                        case "120060805":
                            //Černá obrazovka při otevřené F120060805 přes F120060803 při jejím zavřáním
                            if (callaza_i_bF120060805Close)
                            {
                                // The flag is cleared before closing, so a failed close is
                                // reported once rather than retried on every later focus.
                                callaza_i_bF120060805Close = false;
                                SAPbouiCOM.Form oForm120060805 = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                                try
                                {
                                    oForm120060805.Close();
                                }
                                catch (System.Exception ee)
                                {
                                    CALLAZA_p_SboApplication.MessageBox(ee.Message, 1, "", "", "");
                                }
                            }
                            break;

                        #endregion
                        default:
                            break;
                    }
                }
            }
            catch { }
            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region LOST_FOCUS
        /// <summary>
        /// After a field loses focus on a cash-desk form, the event is forwarded to the cash-desk
        /// handler. Errors are swallowed.
        /// </summary>
        protected override void CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (CALLAZA_m_EnabledAction(false))
                {
                    if (pVal.FormTypeEx == "170" || pVal.FormTypeEx == "426")
                    {
                        #region F300, F301 - Form Order Management
                        if (CALLAZA_m_IsFormPokladna(pVal.FormUID) && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                        {
                            CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_LostFocusF(pVal);
                        }
                        #endregion
                    }
                }
            }
            catch { }
            base.CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region VALIDATE
        /// <summary>
        /// After a field is validated on a cash-desk form, the event is forwarded to the cash-desk
        /// handler. Errors are swallowed.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (CALLAZA_m_EnabledAction(false))
                {
                    if (pVal.FormTypeEx == "170" || pVal.FormTypeEx == "426")
                    {
                        #region F300, F301 - Form Order Management
                        if (CALLAZA_m_IsFormPokladna(pVal.FormUID) && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                        {
                            CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_ValidateF(pVal);
                        }
                        #endregion
                    }
                }
            }
            catch { }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region FORM_DATA_ADD
        /// <summary>
        /// After a cash-desk document is added, the cash-desk handler runs first and printing for
        /// the form type follows. If the handler throws, the catch skips printing, but the base
        /// hook still runs.
        /// </summary>
        protected override void CALLAZA_m_FORM_DATA_ADD_BeforeActionFALSE(ref SAPbouiCOM.BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent)
        {
            try
            {
                if (CALLAZA_m_EnabledAction(false))
                {
                    if (BusinessObjectInfo.FormTypeEx == "170" || BusinessObjectInfo.FormTypeEx == "426")
                    {
                        #region F300, F301 - Form Order Management
                        if (CALLAZA_m_IsFormPokladna(BusinessObjectInfo.FormUID) && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                        {
                            CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_FormDataAddF(BusinessObjectInfo);
                            //Tisk formulářů
                            this.CALLAZA_m_HandlePrinting(BusinessObjectInfo.FormTypeEx);
                        }
                        #endregion
                    }
                }
            }
            catch { }
            base.CALLAZA_m_FORM_DATA_ADD_BeforeActionFALSE(ref BusinessObjectInfo, out BubbleEvent);
        }
        #endregion

        #region FORM_DATA_LOAD
        /// <summary>
        /// After a cash-desk document is loaded, the cash-desk handler sets the form modes for the
        /// loaded data.
        /// </summary>
        protected override void CALLAZA_m_FORM_DATA_LOAD_BeforeActionFALSE(ref SAPbouiCOM.BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent)
        {
            try
            {
                if (CALLAZA_m_EnabledAction(false))
                {
                    if (BusinessObjectInfo.FormTypeEx == "170" || BusinessObjectInfo.FormTypeEx == "426")
                    {
                        #region F300, F301 - Form Order Management
                        if (CALLAZA_m_IsFormPokladna(BusinessObjectInfo.FormUID) && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                        {
                            CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_SetFormModes(BusinessObjectInfo);
                        }
                        #endregion
                    }
                }
            }
            catch { }
            base.CALLAZA_m_FORM_DATA_LOAD_BeforeActionFALSE(ref BusinessObjectInfo, out BubbleEvent);
        }
        #endregion

        #region FORM_CLOSE
        #region TRUE
        /// <summary>
        /// Before a form closes, decides whether the close may go ahead, and clears
        /// callaza_i_sMenu1296 for certain form types. For "608", the CENSPEC handler's result
        /// decides. A veto skips the base hook.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                if (CALLAZA_m_EnabledAction(false))
                {
                    switch (pVal.FormTypeEx)
                    {
                        case "608":
                            //Vzhled tisku/Filtr
                            if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("CENSPEC", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                            {
                                BubbleEvent = CALLAZA_m_HandleF608_FC_CenSpec(ref pVal);
                            }
                            break;
                        case "392":
                            // While callaza_i_bThread is set, the close of form "392" is cancelled
                            // and callaza_i_sMenu1296 is left as it is. Per the Czech comment,
                            // this keeps the editing state after a file load and suppresses the
                            // close for the yes/no prompt.
                            if (callaza_i_bThread)
                            {
                                //musím zrušit deaktivaci editu po načtení souboru (kvůli zadání JCE) a zrušit close event kvůli Ano/Ne
                                BubbleEvent = false;
                            }
                            else
                            {
                                callaza_i_sMenu1296 = "";
                            }
                            break;
                        // For each of these form types, a close only clears the stored
                        // callaza_i_sMenu1296 value and is never vetoed.
                        case "-141":
                        case "-65309":
                        case "-133":
                        case "-179":
                        case "-181":
                        case "-70002":
                        case "-70008":
                        case "-170":
                            callaza_i_sMenu1296 = "";
                            break;
                    }
                }
            }
            catch { }
            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        #endregion

        #region FALSE
        /// <summary>
        /// After a form has closed, reports the end of a chooser list to the caller form. It also
        /// resets the pending connected-partner write and runs the close logic of form "9999".
        /// Which module must be permitted depends on the chooser's form type: PLPR for "10001",
        /// PREC for the other chooser types.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (CALLAZA_m_EnabledAction(false))
                {
                    switch (pVal.FormTypeEx)
                    {
                        #region CFL
                        case "10001":
                            if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PLPR", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                            {
                                CALLAZA_m_HandleFormCFL(pVal);
                            }
                            break;
                        case "10003":
                        case "10017":
                        case "10019":
                        case "10022":
                        case "10072":
                            if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PREC", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                            {
                                CALLAZA_m_HandleFormCFL(pVal);
                            }
                            break;
                        #endregion
                        #region F120060803 - View Prior to Payment
                        case "120060803":
                            //Odstranění kolekce do předcházejícího okna
                            callaza_i_bWriteBPfromCFL = false;
                            break;
                        #endregion
                        #region F9999
                        case "9999":
                            CALLAZA_m_HandleForm9999C(pVal);
                            break;
                        #endregion
                        default:
                            break;
                    }
                }
            }
            catch { }
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion
        #endregion

        #region Pomocné funkce
        /// <summary>
        /// Returns true only when the add-on is both active and reports that everything was OK. An
        /// active add-on that is not OK returns false and, if requested, shows a message naming the
        /// main add-on. An inactive add-on returns false silently. Exceptions are rethrown to the
        /// caller. Inside the handlers' try blocks they are swallowed, while the choose-from-list
        /// and double-click handlers call this method outside any try.
        /// </summary>
        private bool CALLAZA_m_EnabledAction(bool callaza_a_bMessageBox)
        {
            bool bEnabled = false;
            try
            {
                if (CALLAZA_p_AddOn.CALLAZA_p_AddOnActive && CALLAZA_p_AddOn.CALLAZA_p_AddOnWasAllOK)
                {
                    bEnabled = true;
                }
                else if (CALLAZA_p_AddOn.CALLAZA_p_AddOnActive && !CALLAZA_p_AddOn.CALLAZA_p_AddOnWasAllOK)
                {
                    if (callaza_a_bMessageBox)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_EnabledAction_01"); //ID = 1........Pro aktivaci funkcí musíte mít nainstalován %par1%.
                        // The %par1% placeholder in the localized text is replaced with the main
                        // add-on's name.
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnName);
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return bEnabled;
        }

        #region FORM CFL 
        /// <summary>
        /// Tells the form that opened a chooser list that the list has closed. The caller form is
        /// taken from base.CALLAZA_p_CallerForm and matched by its form name. With no caller form
        /// nothing happens, and caller names other than the two listed leave the reference
        /// unchanged.
        /// </summary>
        private void CALLAZA_m_HandleFormCFL(SAPbouiCOM.ItemEvent pVal)
        {
            try
            {
                if (base.CALLAZA_p_CallerForm != null)
                {
                    switch (base.CALLAZA_p_CallerForm.CALLAZA_p_FormName)
                    {
                        #region CALLAZA_FDPZP - přeposílání dat do F_FDPZP kvůli ztrátě oprávnění přistupovat k vypočteným částkám v Plánu příjmů.
                        case "CALLAZA_FDPZP":
                            CALLAZA_FDPZP oFormPZP = (CALLAZA_FDPZP)base.CALLAZA_p_CallerForm;
                            // CALLAZA_FDPZP receives the type string of the chooser form that
                            // closed, while CALLAZA_FDPREC receives only a true flag.
                            oFormPZP.CALLAZA_p_EndCFLs = pVal.FormTypeEx;
                            // Clearing the caller reference makes the notification one-shot. Later
                            // chooser closes are not reported until a caller form is set again.
                            base.CALLAZA_p_CallerForm = null;
                            break;
                        #endregion
                        #region CALLAZA_FDPREC - přeposílání dat do F_FDPREC kvůli ztrátě oprávnění přistupovat k vypočteným částkám v Plánu výdajů.
                        case "CALLAZA_FDPREC":
                            CALLAZA_FDPREC oFormPREC = (CALLAZA_FDPREC)base.CALLAZA_p_CallerForm;
                            oFormPREC.CALLAZA_p_EndCFL = true;
                            base.CALLAZA_p_CallerForm = null;
                            break;
                        #endregion
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        #endregion

    }

}
