/*
 * Collects the payment method, currency, pay date and flag values for a manually entered payment
 * order, then opens CALLAZA_FDPZP once they pass checks. On load it fills in defaults. Choosing a
 * payment method decides whether continuing is permitted, via the permission of the method's
 * submodule. It also fills the account field using an SQL select read in the constructor. Pressing
 * item "3" checks method, permission, pay date and currency in that order. CALLAZA_m_Continue then
 * copies six item values into CALLAZA_p_FormParams and opens the next form with this one as
 * parent.
 */
using System;
using System.Collections;
using CALLAZA.Base;
using SAPbouiCOM;

namespace CALLAZA.BANKA
{
    /// <summary>
    /// Selection of the payment method, currency and pay date of a manually entered payment order (PZP);
    /// "Continue" opens CALLAZA_FDPZP with the selection in CALLAZA_p_FormParams.
    /// </summary>
    public class CALLAZA_FVPZP : CALLAZA.Base.Form.CALLAZA_Form
    {
        #region variables
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Only a payment method selection sets this flag, and each new selection resets it to
        /// false first. Until a permitted method is chosen, item "3" stops after the empty-method
        /// check without any message.
        /// </summary>
        private bool callaza_i_bPermission;
        private string callaza_i_sFormName = "CALLAZA_FVPZP";
        private string callaza_i_sErrMsg = string.Empty;
        private Hashtable callaza_i_htFormParams = new Hashtable();
        /// <summary>
        /// Holds SQL text containing the placeholder callaza_parameter. It is read once from the
        /// form's SQL source file (select 1) and reused for every method selection.
        /// </summary>
        private string callaza_i_sSelectUcet = "";
        #endregion

        #region constructor
        public CALLAZA_FVPZP(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            callaza_i_sSelectUcet = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 1);
        }
        #endregion

        #region properties
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }
        public Hashtable CALLAZA_p_FormParams
        {
            get { return callaza_i_htFormParams; }
        }
        #endregion

        #region events
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_CMET":
                        // The flag is reset first, so a method without a submodule, or a lookup
                        // that throws, leaves continuing blocked.
                        callaza_i_bPermission = false;
                        string callaza_l_sSubModul = CALLAZA_p_Bussiness.CALLAZA_m_GetSubModulFromPayMethCod(CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted);
                        if (callaza_l_sSubModul != "")
                        {
                            // Permission is checked for module PLPR together with the method's
                            // submodule, taking demo mode into account.
                            callaza_i_bPermission = CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PLPR", callaza_l_sSubModul, CALLAZA_DEMO.CALLAZA_p_UseDemo, true);
                        }
                        // The method code is turned into an SQL string literal before it replaces
                        // the placeholder. The first value of the result is written to
                        // CALLAZA_EUCET.
                        string callaza_l_sSelect = callaza_i_sSelectUcet.Replace("callaza_parameter", CALLAZA_p_Bussiness.CALLAZA_m_GetStringAsSqlString(CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted));
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EUCET", CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelect));
                        break;
                    case "CALLAZA_CMEN":
                        // The returned ISO code is not kept. The call is made only for its error
                        // text, and any non-empty text is shown to the user.
                        CALLAZA_p_Bussiness.CALLAZA_m_GetISOCurrCod(CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted, out callaza_i_sErrMsg);
                        if (callaza_i_sErrMsg != "")
                        {
                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemUID == "3")
                {
                    // An empty payment method always gives error message 01, whatever the
                    // permission flag holds.
                    if (CALLAZA_p_Items["CALLAZA_CMET"].CALLAZA_p_ValueConverted == "")
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                    else if (callaza_i_bPermission)
                    {
                        // Today and the pay date are both parsed as integers from the same SQL
                        // date text that CALLAZA_m_LoadForm uses as the default. When today's
                        // number is the larger one, error 02 is shown. A pay date equal to today
                        // passes.
                        if (CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false)) > CALLAZA_m_ParseInt(CALLAZA_p_Items["CALLAZA_EDSPL"].CALLAZA_p_ValueConverted))
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_02");
                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                        else
                        {
                            // The currency is checked again here because the combo event never
                            // runs if the user keeps the local currency default set on load.
                            CALLAZA_p_Bussiness.CALLAZA_m_GetISOCurrCod(CALLAZA_p_Items["CALLAZA_CMEN"].CALLAZA_p_ValueConverted, out callaza_i_sErrMsg);
                            if (callaza_i_sErrMsg != "")
                            {
                                CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                            else
                            {
                                CALLAZA_m_Continue();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region private methods
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // Defaults are set here: local currency, Y for both CALLAZA_HPRP and CALLAZA_HPA,
                // and today as the pay date. CALLAZA_HGRP keeps the value the form itself gives
                // it.
                CALLAZA_p_Items["CALLAZA_CMEN"].CALLAZA_p_ValueConverted = CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;
                CALLAZA_p_Items["CALLAZA_HPRP"].CALLAZA_p_ValueConverted = "Y";
                CALLAZA_p_Items["CALLAZA_HPA"].CALLAZA_p_ValueConverted = "Y";
                CALLAZA_p_Items["CALLAZA_EDSPL"].CALLAZA_p_ValueConverted = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                CALLAZA_m_ModeOk();
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }

        private void CALLAZA_m_Continue()
        {
            // The item UIDs serve as the keys of CALLAZA_p_FormParams. A repeated Continue
            // overwrites the same six keys.
            foreach (string callaza_l_sItemUID in new string[] { "CALLAZA_CMET", "CALLAZA_CMEN", "CALLAZA_EDSPL", "CALLAZA_HGRP", "CALLAZA_HPRP", "CALLAZA_HPA" })
            {
                callaza_i_htFormParams[callaza_l_sItemUID] = CALLAZA_p_Items[callaza_l_sItemUID].CALLAZA_p_ValueConverted;
            }
            // This form is set as caller and passed as parent to CALLAZA_FDPZP. The new form
            // therefore receives this instance and its public CALLAZA_p_FormParams.
            CALLAZA_p_CallerForm = this;
            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPZP", this);
        }
        #endregion
    }
}
