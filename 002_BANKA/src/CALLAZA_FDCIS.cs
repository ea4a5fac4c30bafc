/*
 * Runs the add/edit dialog for one entry of a code list, opened from a parent list form of type
 * CALLAZA_FZCIS, and writes the entry to a user table. The constructor links the parent and loads
 * SQL templates for the list's code. On form load the items are set up, and the form opens in
 * update mode filled from the stored record or in add mode, depending on the parent's pressed
 * flags. When the "1" button is pressed, ADD inserts a new row or updates the row already holding
 * the same key values. MODIFY updates the edited row. Both run count queries first to reject
 * duplicates, then refresh the parent, clear its flags and close this form.
 */
using System;
using System.Collections;
using CALLAZA.Base;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Form;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Menu;
using CALLAZA.Base.Record;

namespace CALLAZA.BANKA
{
    public class CALLAZA_FDCIS : CALLAZA.Base.Form.CALLAZA_Form
    {
        /// <summary>
        /// The base constructor runs first, then the parent link, then the templates. That order
        /// matters: CALLAZA_m_SettingFormSelects reads the list code from callaza_i_clsFZCIS, so it
        /// loads nothing unless CALLAZA_m_SettingParentObjects has already found the parent.
        /// </summary>
        public CALLAZA_FDCIS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            CALLAZA_m_SettingParentObjects();
            CALLAZA_m_SettingFormSelects();
        }

        private CALLAZA_AddOn callaza_i_clsAddOn;

        /// <summary>
        /// Set to true only for the "PYM" list in CALLAZA_m_LoadForm. When true, a matching key
        /// found by the count query does not block ADD if the second count query finds rows; an
        /// existing row is updated instead. MODIFY uses the same flag to pick which error message
        /// to show.
        /// </summary>
        private bool callaza_i_bPriznakCALLAZA;

        /// <summary>
        /// Parent list form. It stays null when the form is opened from any other type, and then
        /// ADD never sets bStatus, the ADD/MODIFY handlers are skipped, and no select templates are
        /// loaded.
        /// </summary>
        private CALLAZA_FZCIS callaza_i_clsFZCIS;

        private string callaza_i_sFormName = "CALLAZA_FDCIS";
        private string callaza_i_sErrMsg = string.Empty;

        /// <summary>
        /// Built in CALLAZA_m_LoadForm from callaza_i_sNameSpace, the add-on prefix and the list
        /// code. Every insert and update in this form targets it.
        /// </summary>
        private string callaza_i_sUserTableName = "";
        private string callaza_i_sNameSpace = "WELRILIO_";

        /// <summary>
        /// UIDs of the items that make up the duplicate-check key, assigned per list code in
        /// CALLAZA_m_LoadForm. When one stays empty, its query parameter is filled with an empty
        /// string.
        /// </summary>
        private string callaza_i_sKodUID = "";
        private string callaza_i_sKodUID2 = "";
        private string callaza_i_sKodUID3 = "";
        private string callaza_i_sKodUID4 = "";

        /// <summary>
        /// SQL templates read from the form's XML source. Their callaza_parameterN placeholders are
        /// replaced by text with CALLAZA_m_SqlValue before the query runs. They stay empty for any
        /// list code other than "PYM".
        /// </summary>
        private string callaza_i_sSelectPocet = "";
        private string callaza_i_sSelectPolozky = "";
        private string callaza_i_sSelectExistPolozka = "";
        private string callaza_i_sSelectPocetDFD = "";
        private string callaza_i_sSelectCurrType = "";
        private string callaza_i_sSelectVV_ODSC = "";

        private void CALLAZA_m_SettingParentObjects()
        {
            // Only a parent whose runtime type is exactly CALLAZA_FZCIS is kept. Any other parent,
            // or none, leaves callaza_i_clsFZCIS null.
            if (CALLAZA_p_ParentObject != null)
            {
                switch (CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.BANKA.CALLAZA_FZCIS":

                        callaza_i_clsFZCIS = (CALLAZA_FZCIS)CALLAZA_p_ParentObject;

                        break;


                }
            }
        }

        private void CALLAZA_m_SettingFormSelects()
        {
            if (callaza_i_clsFZCIS != null)
            {

                // The numbers passed to CALLAZA_m_GetSelectFromXml pick entries in the SQL source
                // file. Only the "PYM" list loads them.
                switch (callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika)
                {
                    case "PYM":

                        callaza_i_sSelectPocet = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
                        callaza_i_sSelectPolozky = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
                        callaza_i_sSelectExistPolozka = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
                        callaza_i_sSelectPocetDFD = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);

                        callaza_i_sSelectCurrType = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
                        callaza_i_sSelectVV_ODSC = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 91);
                        break;
                }

            }

        }

        /// <summary>
        /// Puts a value into a quoted SQL literal by doubling each single quote, so O'Neil becomes
        /// O''Neil. A null value becomes an empty string, so the placeholder is never left in the
        /// query.
        /// </summary>
        private static string CALLAZA_m_SqlValue(string sValue)
        {
            return sValue == null ? "" : sValue.Replace("'", "''");
        }

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Hides the base member and returns the business object of the add-on passed to this
        /// form's constructor.
        /// </summary>
        public new CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Items are set up and filled before the base load logic runs.
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Marks the item as changed so that update calls using CALLAZA_p_ItemsChanged
                // include it.
                if (pVal.ItemChanged)
                {
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                }

                string sSelect = "";
                switch (pVal.ItemUID)
                {
                    // After a currency is chosen, its description is copied to CALLAZA_EFD1.
                    // CALLAZA_CCT1 is then set from a lookup keyed by the item named in
                    // callaza_i_sKodUID and by the new currency. This relies on CALLAZA_m_LoadForm
                    // having assigned callaza_i_sKodUID.
                    case "CALLAZA_CFC1":
                        //nastaveni meny v dokladu
                        if (pVal.ItemChanged)
                        {
                            CALLAZA_p_Items["CALLAZA_EFD1"].CALLAZA_p_ValueConverted = ((SAPbouiCOM.ComboBox)CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboComboBox).Selected.Description;

                            sSelect = callaza_i_sSelectCurrType.Replace("callaza_parameter1", CALLAZA_m_SqlValue(CALLAZA_p_Items[callaza_i_sKodUID].CALLAZA_p_ValueConverted));
                            sSelect = sSelect.Replace("callaza_parameter2", CALLAZA_m_SqlValue(CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted));
                            // The first value of the first returned row becomes the item value.
                            CALLAZA_p_Items["CALLAZA_CCT1"].CALLAZA_p_ValueConverted = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);
                        }
                        break;
                    case "CALLAZA_CBC1":
                        if (pVal.ItemChanged)
                        {
                            // Copies the description of the selected CALLAZA_CBC1 entry into
                            // CALLAZA_EBN1.
                            CALLAZA_p_Items["CALLAZA_EBN1"].CALLAZA_p_ValueConverted = ((SAPbouiCOM.ComboBox)CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboComboBox).Selected.Description;
                        }
                        break;
                }
            }
            catch
            {
            }

            // Exceptions from the lookups above are discarded, so the base handler always runs and
            // sets BubbleEvent.
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Records the item that received focus. UIDs containing "CALLAZA_M" are skipped,
                // and nothing is recorded until the item collection is filled.
                if (CALLAZA_p_Items.Count > 0)
                {
                    if (pVal.ItemUID.IndexOf("CALLAZA_M") == -1)
                    {
                        CALLAZA_p_FocusedItem = CALLAZA_p_Items[pVal.ItemUID];
                    }
                }
            }
            catch
            {
            }

            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemChanged)
                {
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                }
            }
            catch
            {
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    // "1" is the standard OK/Add button UID in SAP Business One forms. The save
                    // runs here, before the form's own action.
                    case "1":

                        if (callaza_i_clsFZCIS != null)
                        {
                            // A save starts only when the parent's pressed flag matches the
                            // current form mode, so an add started as modify, or the reverse, does
                            // nothing here.
                            if (callaza_i_clsFZCIS.CALLAZA_p_PressedADD == true && pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_ADD_MODE)
                            {
                                CALLAZA_m_ADDCiselnik();
                            }

                            if (callaza_i_clsFZCIS.CALLAZA_p_PressedMODIFY == true && pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_UPDATE_MODE)
                            {
                                CALLAZA_m_MODIFYCiselnik();
                            }
                        }

                        break;
                }
            }
            catch
            {
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Clears the caller reference before the base close handling.
            CALLAZA_p_CallerForm = null;

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // Turns off all six toolbar icons the helper controls while this dialog is open.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                callaza_i_bPriznakCALLAZA = false;

                if (callaza_i_clsFZCIS != null)
                {
                    switch (callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika)
                    {
                        case "PYM":

                            // The first key item is made mandatory after the switch, for any list
                            // code. The other two key items are made mandatory here, for "PYM"
                            // only.
                            callaza_i_sKodUID = "CALLAZA_CDIR1";
                            CALLAZA_p_Items[callaza_i_sKodUID].CALLAZA_p_MandatoryErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_101");

                            callaza_i_sKodUID2 = "CALLAZA_CFC1";
                            CALLAZA_p_Items[callaza_i_sKodUID2].CALLAZA_p_MandatoryErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_102");
                            CALLAZA_p_Items[callaza_i_sKodUID2].CALLAZA_p_Mandatory = true;

                            callaza_i_sKodUID3 = "CALLAZA_CBC1";
                            CALLAZA_p_Items[callaza_i_sKodUID3].CALLAZA_p_MandatoryErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_103");
                            CALLAZA_p_Items[callaza_i_sKodUID3].CALLAZA_p_Mandatory = true;

                            // Shows the items placed on pane 1.
                            CALLAZA_p_SboForm.PaneLevel = 1;

                            callaza_i_bPriznakCALLAZA = true;

                            // CALLAZA_CDIR1 and CALLAZA_CCT1 get their valid values from the
                            // source defined for this form and item name. CALLAZA_CBC1 gets its
                            // values from the select template loaded at index 91.
                            CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CDIR1"].CALLAZA_p_SboComboBox, callaza_i_sFormName, "CALLAZA_CDIR1", false);
                            CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CCT1"].CALLAZA_p_SboComboBox, callaza_i_sFormName, "CALLAZA_CCT1", false);

                            CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CBC1"].CALLAZA_p_SboComboBox, callaza_i_sSelectVV_ODSC, false);
                            break;

                    }

                    // For example, add-on prefix "XY" and list code "PYM" give "WELRILIO_XYPYM".
                    callaza_i_sUserTableName = callaza_i_sNameSpace + CALLAZA_p_AddOn.CALLAZA_p_AddOnPrefix + callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika;

                    CALLAZA_p_Items[callaza_i_sKodUID].CALLAZA_p_Mandatory = true;

                    ArrayList callaza_arlistItemUID = new ArrayList();

                    // Edit mode locks the two extra key items so they cannot be changed. It then
                    // fills every item from the stored row, found by the parent's ID, and switches
                    // the form to update mode.
                    if (callaza_i_clsFZCIS.CALLAZA_p_PressedMODIFY == true)
                    {
                        if (callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika == "PYM")
                        {
                            callaza_arlistItemUID.Add(callaza_i_sKodUID2);
                            callaza_arlistItemUID.Add(callaza_i_sKodUID3);

                            CALLAZA_m_SwitchItemsEnable(callaza_arlistItemUID, false);
                        }

                        // Only the text "callaza_parameter" is replaced here, with the record ID,
                        // because this template has a single parameter.
                        string sSelect = callaza_i_sSelectPolozky.Replace("callaza_parameter", CALLAZA_m_SqlValue(callaza_i_clsFZCIS.CALLAZA_p_IDCiselnik));
                        CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(sSelect);
                        CALLAZA_m_ModeUpdate();
                    }
                    else if (callaza_i_clsFZCIS.CALLAZA_p_PressedADD == true)
                    {
                        // Add mode puts a fixed default in the first key item, enables the two
                        // extra key items and switches the form to add mode.
                        if (callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika == "PYM")
                        {
                            CALLAZA_p_Items[callaza_i_sKodUID].CALLAZA_p_ValueConverted = "O";
                            ((SAPbouiCOM.Item)CALLAZA_p_Items[callaza_i_sKodUID2].CALLAZA_p_SboItem).Enabled = true;
                            ((SAPbouiCOM.Item)CALLAZA_p_Items[callaza_i_sKodUID3].CALLAZA_p_SboItem).Enabled = true;
                        }

                        CALLAZA_m_ModeAdd();
                    }
                }


            }
            catch (Exception excp)
            {
                // Load errors are thrown again to the caller. This differs from the event
                // handlers, which discard them.
                throw excp;
            }
        }

        private void CALLAZA_m_ADDCiselnik()
        {
            string sErrMsg = "";

            // Mandatory items are checked first. A failed check only shows the collected message,
            // and the form stays open.
            if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out sErrMsg))
            {
                try
                {
                    string sKODCISELNIK = CALLAZA_p_Items[callaza_i_sKodUID].CALLAZA_p_ValueConverted;
                    string sParam2 = "";
                    string sParam3 = "";
                    string sParam4 = "";

                    // Reads the values of the key items that exist for this list. A missing item
                    // leaves its parameter empty.
                    if (callaza_i_sKodUID2 != "")
                    {
                        sParam2 = CALLAZA_p_Items[callaza_i_sKodUID2].CALLAZA_p_ValueConverted;
                    }
                    if (callaza_i_sKodUID3 != "")
                    {
                        sParam3 = CALLAZA_p_Items[callaza_i_sKodUID3].CALLAZA_p_ValueConverted;
                    }
                    if (callaza_i_sKodUID4 != "")
                    {
                        sParam4 = CALLAZA_p_Items[callaza_i_sKodUID4].CALLAZA_p_ValueConverted;
                    }

                    // With an empty code, nothing is saved and no message is shown.
                    if (sKODCISELNIK != "")
                    {
                        bool bStatus = false;
                        string sSelect;
                        string sReturnValue;
                        int iReturnValue = 0;

                        // The first count query returns how many rows already have this key
                        // combination. The result is parsed to iPocet.
                        sSelect = callaza_i_sSelectPocet.Replace("callaza_parameter1", CALLAZA_m_SqlValue(sKODCISELNIK));
                        sSelect = sSelect.Replace("callaza_parameter2", CALLAZA_m_SqlValue(sParam2));
                        sSelect = sSelect.Replace("callaza_parameter3", CALLAZA_m_SqlValue(sParam3));
                        sSelect = sSelect.Replace("callaza_parameter4", CALLAZA_m_SqlValue(sParam4));
                        sReturnValue = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);
                        int iPocet = CALLAZA_m_ParseInt(sReturnValue);

                        if (callaza_i_clsFZCIS != null)
                        {
                            // With the flag set: if no row matches, the add goes ahead as an
                            // insert. If rows match, the second count query must also return more
                            // than 0, and then iReturnValue is above 0, so the existing row is
                            // updated. Without the flag, only a count of 0 lets the add go ahead.
                            if (callaza_i_bPriznakCALLAZA == true)
                            {
                                if (iPocet > 0)
                                {
                                    sSelect = callaza_i_sSelectPocetDFD.Replace("callaza_parameter1", CALLAZA_m_SqlValue(sKODCISELNIK));
                                    sSelect = sSelect.Replace("callaza_parameter2", CALLAZA_m_SqlValue(sParam2));
                                    sSelect = sSelect.Replace("callaza_parameter3", CALLAZA_m_SqlValue(sParam3));
                                    sSelect = sSelect.Replace("callaza_parameter4", CALLAZA_m_SqlValue(sParam4));
                                    sReturnValue = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);
                                    iReturnValue = CALLAZA_m_ParseInt(sReturnValue);
                                    if (iReturnValue > 0)
                                    {
                                        bStatus = true;
                                    }
                                }
                                else
                                {
                                    bStatus = true;
                                }
                            }
                            else
                            {
                                if (iPocet == 0)
                                {
                                    bStatus = true;
                                }
                            }
                        }

                        // If no branch above allowed the add, the error message at the end of this
                        // method is shown and the form stays open.
                        if (bStatus)
                        {
                            #region ADD do Ciselnk
                            if (callaza_i_clsFZCIS != null)
                            {
                                switch (callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika)
                                {
                                    case "PYM":
                                        // For "PYM", the add also needs the module permission
                                        // check, done with the value of the second key item. When
                                        // it fails, nothing is saved and no message is shown here.
                                        bStatus = CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PLPR", sParam2, CALLAZA_DEMO.CALLAZA_p_UseDemo, true);
                                        break;
                                }

                            }
                            if (bStatus)
                            {
                                #region kod ciselnika je volny
                                // iReturnValue stays 0 unless the second count query ran and found
                                // rows, so 0 here means a new row is inserted.
                                if (iReturnValue == 0)
                                {
                                    string sPrimaryKey = "";
                                    // Inserts all form items into the user table and returns the
                                    // new key in sPrimaryKey.
                                    CALLAZA_RecordResult cleanTable = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordInsert(callaza_i_sUserTableName, out sPrimaryKey, CALLAZA_p_Items);

                                    if (cleanTable.CALLAZA_p_IsError)
                                    {
                                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(cleanTable.CALLAZA_p_ErrorDescription);
                                    }
                                    else
                                    {
                                        // Only after a successful insert is the new key stored and
                                        // the parent list refreshed and set to OK mode.
                                        CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = sPrimaryKey;
                                        if (callaza_i_clsFZCIS != null)
                                        {
                                            callaza_i_clsFZCIS.CALLAZA_m_Refresh();
                                            callaza_i_clsFZCIS.CALLAZA_m_ModeOk();
                                        }
                                    }

                                    // The parent's add flag and ID are cleared and the form is
                                    // closed whether the insert worked or not. After an error, the
                                    // message box is shown first.
                                    if (callaza_i_clsFZCIS != null)
                                    {
                                        callaza_i_clsFZCIS.CALLAZA_p_PressedADD = false;
                                        callaza_i_clsFZCIS.CALLAZA_p_IDCiselnik = "";
                                    }

                                    CALLAZA_p_SboForm.Close();
                                }
                                else
                                {
                                    #region kod existuje
                                    // The key combination already exists. The same template used
                                    // by MODIFY is run without the callaza_parameter0
                                    // substitution, and its first value is taken as the key of the
                                    // row to update.
                                    sSelect = callaza_i_sSelectExistPolozka.Replace("callaza_parameter1", CALLAZA_m_SqlValue(sKODCISELNIK));
                                    sSelect = sSelect.Replace("callaza_parameter2", CALLAZA_m_SqlValue(sParam2));
                                    sSelect = sSelect.Replace("callaza_parameter3", CALLAZA_m_SqlValue(sParam3));
                                    sSelect = sSelect.Replace("callaza_parameter4", CALLAZA_m_SqlValue(sParam4));
                                    sReturnValue = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);

                                    CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = sReturnValue;
                                    CALLAZA_p_AdditiveValues.Clear();
                                    // Replaces any earlier extra values with one fixed extra
                                    // column value, written together with the changed items.
                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_CALLAZA", callaza_i_sUserTableName, "U_" + callaza_i_sNameSpace + "CALLAZA", "CALLAZA");

                                    // Only items flagged through CALLAZA_p_ValueChanged are
                                    // written to the existing row.
                                    CALLAZA_RecordResult result = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);

                                    if (result.CALLAZA_p_IsError)
                                    {
                                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(result.CALLAZA_p_ErrorDescription);
                                    }
                                    else
                                    {
                                        if (callaza_i_clsFZCIS != null)
                                        {
                                            callaza_i_clsFZCIS.CALLAZA_m_Refresh();
                                            callaza_i_clsFZCIS.CALLAZA_m_ModeOk();
                                        }
                                    }

                                    // Here the parent's modify flag, not its add flag, is cleared
                                    // along with its ID, and the form is closed whatever the
                                    // result.
                                    if (callaza_i_clsFZCIS != null)
                                    {
                                        callaza_i_clsFZCIS.CALLAZA_p_PressedMODIFY = false;
                                        callaza_i_clsFZCIS.CALLAZA_p_IDCiselnik = "";
                                    }

                                    CALLAZA_p_SboForm.Close();
                                    #endregion
                                }
                                #endregion
                            }
                            #endregion
                        }
                        else
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ADDCiselnik_01");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                    }
                }
                catch (Exception excp)
                {
                    throw excp;
                }
            }
            else
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sErrMsg);
            }
        }

        private void CALLAZA_m_MODIFYCiselnik()
        {
            string sErrMsg = "";

            // The row being edited is identified by the parent's ID. It is set before the
            // mandatory check, so the duplicate query below can exclude or compare against it.
            CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = callaza_i_clsFZCIS.CALLAZA_p_IDCiselnik;

            if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out sErrMsg))
            {
                try
                {
                    bool bTest = true;

                    string sKODCISELNIK = CALLAZA_p_Items[callaza_i_sKodUID].CALLAZA_p_ValueConverted;
                    string sParam2 = "";
                    string sParam3 = "";
                    string sParam4 = "";

                    if (callaza_i_sKodUID2 != "")
                    {
                        sParam2 = CALLAZA_p_Items[callaza_i_sKodUID2].CALLAZA_p_ValueConverted;
                    }
                    if (callaza_i_sKodUID3 != "")
                    {
                        sParam3 = CALLAZA_p_Items[callaza_i_sKodUID3].CALLAZA_p_ValueConverted;
                    }
                    if (callaza_i_sKodUID4 != "")
                    {
                        sParam4 = CALLAZA_p_Items[callaza_i_sKodUID4].CALLAZA_p_ValueConverted;
                    }

                    if (sKODCISELNIK != "")
                    {
                        // Looks for a row with the same key values. callaza_parameter0 carries the
                        // edited row's key.
                        string sSelect = callaza_i_sSelectExistPolozka.Replace("callaza_parameter0", CALLAZA_m_SqlValue(CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted));
                        sSelect = sSelect.Replace("callaza_parameter1", CALLAZA_m_SqlValue(sKODCISELNIK));
                        sSelect = sSelect.Replace("callaza_parameter2", CALLAZA_m_SqlValue(sParam2));
                        sSelect = sSelect.Replace("callaza_parameter3", CALLAZA_m_SqlValue(sParam3));
                        sSelect = sSelect.Replace("callaza_parameter4", CALLAZA_m_SqlValue(sParam4));
                        CALLAZA_DataSupply tmpDataSupply = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(sSelect);
                        if (tmpDataSupply.CALLAZA_p_Rows.Count > 0)
                        {
                            // A returned key that differs from the edited row's key means another
                            // row already has this combination. The edit is then refused and the
                            // form stays open.
                            if (tmpDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value != CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted)
                            {
                                // kod ciselnika uz je kde jinde pouzity
                                bTest = false;

                                // The choice between the two messages depends on the second count
                                // query, which runs only when the flag is set. A non-"0" result
                                // selects message 02. Otherwise, or when the flag is not set,
                                // message 01 is used.
                                bool bStatus = false;
                                if (callaza_i_bPriznakCALLAZA)
                                {
                                    sSelect = callaza_i_sSelectPocetDFD.Replace("callaza_parameter1", CALLAZA_m_SqlValue(sKODCISELNIK));
                                    sSelect = sSelect.Replace("callaza_parameter2", CALLAZA_m_SqlValue(sParam2));
                                    sSelect = sSelect.Replace("callaza_parameter3", CALLAZA_m_SqlValue(sParam3));
                                    sSelect = sSelect.Replace("callaza_parameter4", CALLAZA_m_SqlValue(sParam4));
                                    tmpDataSupply = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(sSelect);
                                    if (tmpDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value != "0")
                                    {
                                        bStatus = true;
                                    }
                                }
                                if (!bStatus)
                                {
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MODIFYCiselnik_01");
                                }
                                else
                                {
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MODIFYCiselnik_02");
                                }

                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                            }
                        }

                        // bTest stays true when no row matched or the only match is the edited row
                        // itself.
                        if (bTest)
                        {
                            CALLAZA_p_AdditiveValues.Clear();
                            // Adds one extra column for this list: its name is built from the
                            // namespace and the list code, and its value is the edited row's key.
                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_" + callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika, callaza_i_sUserTableName, "U_" + callaza_i_sNameSpace + callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted);

                            // Unlike the update in ADD, this writes all form items, not only the
                            // changed ones.
                            CALLAZA_RecordResult result = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, CALLAZA_p_Items, CALLAZA_p_AdditiveValues);

                            if (result.CALLAZA_p_IsError)
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(result.CALLAZA_p_ErrorDescription);
                            }
                            else
                            {
                                callaza_i_clsFZCIS.CALLAZA_m_Refresh();
                                callaza_i_clsFZCIS.CALLAZA_m_ModeOk();
                            }

                            // After any update attempt, the parent's modify flag and ID are
                            // cleared and the form is closed. After a failed update, the error
                            // message is shown first.
                            callaza_i_clsFZCIS.CALLAZA_p_PressedMODIFY = false;
                            callaza_i_clsFZCIS.CALLAZA_p_IDCiselnik = "";

                            CALLAZA_p_SboForm.Close();
                        }
                    }
                }
                catch (Exception excp)
                {
                    throw excp;
                }
            }
            else
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sErrMsg);
            }
        }
    }
}
