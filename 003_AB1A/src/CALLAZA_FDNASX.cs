/*
 * Shows and saves the single settings row of the add-on's TableNASX table. The constructor
 * prepares the select, and on load that select fills the form. When the select returns no row, a
 * new record is created at once and its key is kept in the primary-key item. Edits flag their
 * items in VALIDATE, and pressing item 1 in update mode writes those flagged items back. Closing
 * the form deletes the record while the data process still reports it as only established.
 */
using CALLAZA.Base.Record;
using UI = SAPbouiCOM;

namespace CALLAZA.AB1A
{
    /// <summary>
    /// Settings of the main add-on (its row in the table TableNASX): the support e-mail, the reports folder and the
    /// days of warning before a licence ends; CALLAZA_BRPT opens the report user settings (CALLAZA_FDNASXX).
    /// </summary>
    public class CALLAZA_FDNASX : CALLAZA.Base.Form.CALLAZA_Form
    {
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Select text built once in the constructor, with the table name put in place of
        /// callaza_parameter1; every load reuses it.
        /// </summary>
        private string callaza_i_sSelectNastavenia = "";

        public CALLAZA_FDNASX(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // CALLAZA_p_Bussiness reads through CALLAZA_p_AddOn, so callaza_i_clsAddOn must be
            // assigned before this line.
            callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1).Replace("callaza_parameter1", callaza_i_clsAddOn.CALLAZA_p_TableNASX);
        }

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The items are filled and the form is set to OK mode before the base load handler
            // runs.
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref UI.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_BRPT":
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDNASXX", this);
                        break;
                    case "1":
                        // In OK or add mode item 1 saves nothing here; only update mode writes the
                        // changed items.
                        if (pVal.FormMode != (int)UI.BoFormMode.fm_UPDATE_MODE) { break; }
                        CALLAZA_m_AktualizujNastavenie();
                        break;
                }
            }
            catch { }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref UI.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemChanged)
                {
                    // The flag is set only when the item's value actually changed, and nothing in
                    // this form clears it.
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                }
            }
            catch { }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref UI.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Covers a record created by CALLAZA_m_LoadForm on an empty table, so it is
                // removed on close.
                if (CALLAZA_p_FormDataProcess.CALLAZA_p_RecordOnlyEstablished)
                {
                    CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_clsAddOn.CALLAZA_p_TableNASX, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted);
                }
            }
            catch { }
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        private void CALLAZA_m_LoadForm()
        {
            // All six toolbar icons are switched off, because the form edits only one fixed row.
            CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

            CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia);
            // Empty table: the row is created now so that the form always has a key for the later
            // update.
            if (CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount == 0)
            {
                string sPrimaryKey = "";
                CALLAZA_RecordResult clsRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_clsAddOn.CALLAZA_p_TableNASX, out sPrimaryKey);
                if (!clsRecordResult.CALLAZA_p_IsError)
                {
                    CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = sPrimaryKey;
                }
                else
                {
                    // On failure the primary-key item stays empty, yet the form still goes to OK
                    // mode below.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            else
            {
                // Only row 0 fills the items; any further rows are ignored.
                CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);
            }
            CALLAZA_m_ModeOk();
        }

        private void CALLAZA_m_AktualizujNastavenie()
        {
            // Updates the row whose key is in the primary-key item, sending only the items in
            // CALLAZA_p_ItemsChanged.
            CALLAZA_RecordResult callaza_l_clsRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_clsAddOn.CALLAZA_p_TableNASX, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, CALLAZA_p_ItemsChanged, null);
            if (callaza_l_clsRecordResult.CALLAZA_p_IsError)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
            }
        }
    }
}
