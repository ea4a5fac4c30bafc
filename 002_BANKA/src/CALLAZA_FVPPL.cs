/*
 * Drives a selection form that collects a payment method, a currency, a pay date with a from/to
 * date range and several flags, checks them, and then opens the CALLAZA_FDPPL form. On load,
 * default values are filled in. Choosing a payment method recomputes a permission flag and fills
 * CALLAZA_EUCET from a query template that the constructor loads once. Pressing item "3" validates
 * the method, the date and the currency. Only when the permission flag from the last method
 * selection is set does it copy the eight item values into the shared parameter table and hand
 * control to the next form, with this form registered as its caller.
 */
namespace CALLAZA.BANKA
{
    using CALLAZA.Base;
    using CALLAZA.Base.AddOn;
    using CALLAZA.Base.Bussiness;
    using CALLAZA.Base.Form;
    using SAPbouiCOM;
    using System;
    using System.Collections;
    using System.Data;

    public class CALLAZA_FVPPL : CALLAZA.Base.Form.CALLAZA_Form
    {
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Set only by the CALLAZA_CMET combo handler. It stays false until a method with a
        /// non-empty submodule code passes both permission checks, and it gates the final step of
        /// the item-pressed handler.
        /// </summary>
        private bool callaza_i_bPermission;
        private string callaza_i_sFormName = "CALLAZA_FVPPL";
        /// <summary>
        /// Filled through the out parameter of the currency lookup and reused for localized
        /// messages; a non-empty value after the lookup means the currency was rejected.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Parameters for the follow-up form, exposed through CALLAZA_p_FormParams;
        /// CALLAZA_m_Continue adds the eight keys once and overwrites their values on later calls.
        /// </summary>
        private Hashtable callaza_i_htFormParams = new Hashtable();
        /// <summary>
        /// Query template containing the placeholder callaza_parameter, which is substituted on
        /// each payment-method selection.
        /// </summary>
        private string callaza_i_sSelectUcet = "";

        public CALLAZA_FVPPL(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // Read once per form instance from the form's SQL source file, taking the entry at
            // index 1.
            callaza_i_sSelectUcet = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 1);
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
        public Hashtable CALLAZA_p_FormParams
        {
            get
            {
                return this.callaza_i_htFormParams;
            }
        }

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Defaults are set before the base load logic runs.
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (((SAPbouiCOM.ItemEvent)pVal).ItemUID)
                {
                    case "CALLAZA_CMET":
                        // Reset first, so that a method without a submodule code, or a failed
                        // check, leaves the form unpermitted instead of keeping the previous
                        // method's result.
                        this.callaza_i_bPermission = false;
                        string callaza_lsModulCode = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSubModulFromPayMethCod(base.CALLAZA_p_Items[((SAPbouiCOM.ItemEvent)pVal).ItemUID].CALLAZA_p_ValueConverted);
                        if (callaza_lsModulCode != "")
                        {
                            CALLAZA_FVPPL callaza_FVPPL = this;
                            // Both module checks must pass; && skips the second check when the
                            // first one fails.
                            callaza_FVPPL.callaza_i_bPermission = this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PRIPRPL", CALLAZA_DEMO.CALLAZA_p_UseDemo, true) && this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PLPR", callaza_lsModulCode, CALLAZA_DEMO.CALLAZA_p_UseDemo, true);
                        }
                        // Single quotes are doubled so the value stays inside a quoted SQL
                        // literal, and a null value becomes an empty string; for example O'K
                        // becomes O''K before substitution.
                        string callaza_lsParam = (base.CALLAZA_p_Items[((SAPbouiCOM.ItemEvent)pVal).ItemUID].CALLAZA_p_ValueConverted ?? "").Replace("'", "''");
                        string callaza_lsSelect = this.callaza_i_sSelectUcet.Replace("callaza_parameter", callaza_lsParam);
                        // The first value of the query result is written to CALLAZA_EUCET, so each
                        // method change refreshes that field.
                        string callaza_lsValue = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_lsSelect);
                        this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EUCET", callaza_lsValue);
                        break;
                    case "CALLAZA_CMEN":
                        // Only the error output is used here: a non-empty message is shown at
                        // once, but the selection itself is not undone.
                        this.CALLAZA_p_Bussiness.CALLAZA_m_GetISOCurrCod(base.CALLAZA_p_Items[((SAPbouiCOM.ItemEvent)pVal).ItemUID].CALLAZA_p_ValueConverted, out this.callaza_i_sErrMsg);
                        if (this.callaza_i_sErrMsg != "")
                        {
                            base.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                            break;
                        }
                        break;
                }
            }
            catch
            {
            }
            // Any exception above is swallowed, so this base call is still reached and assigns
            // BubbleEvent.
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                string itemUID = ((SAPbouiCOM.ItemEvent)pVal).ItemUID;
                // Only item "3" triggers validation; any other pressed item goes straight to the
                // base handler.
                if (itemUID == "3")
                {
                    // An empty payment method shows a localized message and stops. When a method
                    // is chosen but permission is false, nothing happens and no message appears.
                    if (base.CALLAZA_p_Items["CALLAZA_CMET"].CALLAZA_p_ValueConverted == "")
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        base.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                    }
                    else if (this.callaza_i_bPermission)
                    {
                        bool lsOK = true;
                        if (lsOK)
                        {
                            string callaza_lsPayDate = base.CALLAZA_p_Items["CALLAZA_EDSPL"].CALLAZA_p_ValueConverted;
                            string callaza_lsCurrentDate = this.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                            // Both dates are compared as integers parsed from their SQL string
                            // form. The pay date is rejected only when the current-date value
                            // parses to a larger number; equal values pass.
                            if (base.CALLAZA_m_ParseInt(callaza_lsCurrentDate) > base.CALLAZA_m_ParseInt(callaza_lsPayDate))
                            {
                                lsOK = false;
                                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_02");
                                base.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                        if (lsOK)
                        {
                            // The currency is checked again here because the combo handler only
                            // reports a bad currency and does not stop it staying selected.
                            this.CALLAZA_p_Bussiness.CALLAZA_m_GetISOCurrCod(base.CALLAZA_p_Items["CALLAZA_CMEN"].CALLAZA_p_ValueConverted, out this.callaza_i_sErrMsg);
                            if (this.callaza_i_sErrMsg != "")
                            {
                                base.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                            }
                            else
                            {
                                this.CALLAZA_m_Continue();
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Sets the starting values: toolbar icons off, the local currency, both flags set to Y,
        /// and all three dates set to the current SQL date string.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                base.CALLAZA_p_Items["CALLAZA_CMEN"].CALLAZA_p_ValueConverted = CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;
                base.CALLAZA_p_Items["CALLAZA_HPRP"].CALLAZA_p_ValueConverted = "Y";
                base.CALLAZA_p_Items["CALLAZA_HPA"].CALLAZA_p_ValueConverted = "Y";
                base.CALLAZA_p_Items["CALLAZA_EDSPL"].CALLAZA_p_ValueConverted = this.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                // The range fields copy CALLAZA_EDSPL, so they must be assigned after it.
                base.CALLAZA_p_Items["CALLAZA_EDSOD"].CALLAZA_p_ValueConverted = base.CALLAZA_p_Items["CALLAZA_EDSPL"].CALLAZA_p_ValueConverted;
                base.CALLAZA_p_Items["CALLAZA_EDSDO"].CALLAZA_p_ValueConverted = base.CALLAZA_p_Items["CALLAZA_EDSPL"].CALLAZA_p_ValueConverted;
                this.CALLAZA_p_Bussiness.CALLAZA_m_CorrectNegativeValues_BAmP("PPL");
                // The form is selected first if needed, then put into OK mode.
                if (!base.CALLAZA_p_SboForm.Selected)
                {
                    base.CALLAZA_p_SboForm.Select();
                }
                base.CALLAZA_m_ModeOk();
            }
            catch (Exception ex)
            {
                base.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Copies the current item values into the parameter table and opens CALLAZA_FDPPL.
        /// </summary>
        private void CALLAZA_m_Continue()
        {
            try
            {
                // Keys are added only on the first call; Hashtable.Add would throw on a duplicate
                // key, so later calls just overwrite the values below.
                if (this.callaza_i_htFormParams.Count == 0)
                {
                    this.callaza_i_htFormParams.Add("CALLAZA_CMET", "");
                    this.callaza_i_htFormParams.Add("CALLAZA_CMEN", "");
                    this.callaza_i_htFormParams.Add("CALLAZA_EDSPL", "");
                    this.callaza_i_htFormParams.Add("CALLAZA_EDSOD", "");
                    this.callaza_i_htFormParams.Add("CALLAZA_EDSDO", "");
                    // CALLAZA_HGRP gets no default in CALLAZA_m_LoadForm, so it carries whatever
                    // the item holds at this point.
                    this.callaza_i_htFormParams.Add("CALLAZA_HGRP", "");
                    this.callaza_i_htFormParams.Add("CALLAZA_HPRP", "");
                    this.callaza_i_htFormParams.Add("CALLAZA_HPA", "");
                }
                this.callaza_i_htFormParams["CALLAZA_CMET"] = base.CALLAZA_p_Items["CALLAZA_CMET"].CALLAZA_p_ValueConverted;
                this.callaza_i_htFormParams["CALLAZA_CMEN"] = base.CALLAZA_p_Items["CALLAZA_CMEN"].CALLAZA_p_ValueConverted;
                this.callaza_i_htFormParams["CALLAZA_EDSPL"] = base.CALLAZA_p_Items["CALLAZA_EDSPL"].CALLAZA_p_ValueConverted;
                this.callaza_i_htFormParams["CALLAZA_EDSOD"] = base.CALLAZA_p_Items["CALLAZA_EDSOD"].CALLAZA_p_ValueConverted;
                this.callaza_i_htFormParams["CALLAZA_EDSDO"] = base.CALLAZA_p_Items["CALLAZA_EDSDO"].CALLAZA_p_ValueConverted;
                this.callaza_i_htFormParams["CALLAZA_HGRP"] = base.CALLAZA_p_Items["CALLAZA_HGRP"].CALLAZA_p_ValueConverted;
                this.callaza_i_htFormParams["CALLAZA_HPRP"] = base.CALLAZA_p_Items["CALLAZA_HPRP"].CALLAZA_p_ValueConverted;
                this.callaza_i_htFormParams["CALLAZA_HPA"] = base.CALLAZA_p_Items["CALLAZA_HPA"].CALLAZA_p_ValueConverted;
                // This form is registered as caller before the next form is created, so the
                // reference is already in place when that form starts.
                base.CALLAZA_p_CallerForm = this;
                this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPPL", this);
            }
            catch (Exception ex)
            {
                base.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }
    }
}
