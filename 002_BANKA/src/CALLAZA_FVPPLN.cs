using System;
using System.Collections;

using CALLAZA.Base;
using CALLAZA.Base.Form;

namespace CALLAZA.BANKA
{
    
    /// <summary>
    /// Filter form: pressing item "3" checks the entered filters, then opens CALLAZA_FZPPLN with
    /// this form as parent.
    /// </summary>
    public class CALLAZA_FVPPLN : CALLAZA_Form
    {

        #region VARIABLES

        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Set by the last CALLAZA_CMET selection and checked when "3" is pressed. It starts false,
        /// so "3" is blocked until a method is chosen or CALLAZA_CMET is empty.
        /// </summary>
        private bool callaza_i_bPermission;

        private string callaza_i_sFormName = "CALLAZA_FVPPLN";        
        private string callaza_i_sErrMsg = string.Empty;        
                
        private Hashtable callaza_i_htFormParams = new Hashtable();

        #endregion


        #region CONSTRUCTOR

        public CALLAZA_FVPPLN(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject): base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
        }

        #endregion


        #region PROPERTIES

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {

            get { return callaza_i_clsAddOn; }            
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {

            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        public Hashtable CALLAZA_p_FormParams
        {
            get { return callaza_i_htFormParams; }
        }

        #endregion


        #region EVENTS
           
        protected override void CALLAZA_m_FormLoadEvent()
        {
           CALLAZA_m_LoadForm();
           
           base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_CMET":
                                                
                        // Set to true before the lookup, so a payment method with no sub-module
                        // code stays permitted.
                        callaza_i_bPermission = true;

                        // This runs after the selection is applied, so the value read is the newly
                        // chosen method.
                        string sModCode = CALLAZA_p_Bussiness.CALLAZA_m_GetSubModulFromPayMethCod(CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted);
                        if (sModCode != "")
                        {
                            callaza_i_bPermission = CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PLPR", sModCode, CALLAZA_DEMO.CALLAZA_p_UseDemo, true);
                        }

                    break;
                }
            }
            catch
            { }

            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            try
            {
                switch (pVal.ItemUID)
                {
                    case "3":                        
                        
                        // At least one of the four filters must be filled in. If all are empty,
                        // the press is stopped and a message is shown.
                        if (CALLAZA_p_Items["CALLAZA_EOUTF"].CALLAZA_p_ValueConverted == "" && CALLAZA_p_Items["CALLAZA_ESER"].CALLAZA_p_ValueConverted == "" && CALLAZA_p_Items["CALLAZA_EDAT"].CALLAZA_p_ValueConverted == "" && CALLAZA_p_Items["CALLAZA_CMET"].CALLAZA_p_ValueConverted == "")
                        {
                            BubbleEvent = false;                            
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");                          
                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            
                        }
                        else if (CALLAZA_p_Items["CALLAZA_CMET"].CALLAZA_p_ValueConverted == "")
                        {
                            // With no payment method, the permission from an earlier selection no
                            // longer applies.
                            callaza_i_bPermission = true;
                        }
                        else if (!callaza_i_bPermission)
                        {
                            // The press is stopped without a message when the chosen method's
                            // sub-module is not permitted.
                            BubbleEvent = false;
                        }
                        
                    break;
                }
            }
            catch
            { }

            // The base handler runs only when the press was not stopped here.
            if (BubbleEvent)
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
          

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemUID == "3")
                {
                    CALLAZA_m_SetFormParams();                
                    // Parameters are rebuilt first, so CALLAZA_p_FormParams holds this press's
                    // values when CALLAZA_FZPPLN is created.
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZPPLN", this);
                }
            }
            catch
            { }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
                

        #endregion


        #region METHODS
                      
        private void CALLAZA_m_LoadForm()
        {            
            // All six toolbar icons are turned off for this form.
            CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
        }

        private void CALLAZA_m_SetFormParams()
        {
            try
            {
                // Hashtable.Add throws on a duplicate key, so without this the second press of "3"
                // would fail.
                callaza_i_htFormParams.Clear();

                callaza_i_htFormParams.Add("CALLAZA_EOUTF", CALLAZA_p_Items["CALLAZA_EOUTF"].CALLAZA_p_ValueConverted);
                callaza_i_htFormParams.Add("CALLAZA_ESER", CALLAZA_p_Items["CALLAZA_ESER"].CALLAZA_p_ValueConverted);
                callaza_i_htFormParams.Add("CALLAZA_EDAT", CALLAZA_p_Items["CALLAZA_EDAT"].CALLAZA_p_ValueConverted);
                callaza_i_htFormParams.Add("CALLAZA_CMET", CALLAZA_p_Items["CALLAZA_CMET"].CALLAZA_p_ValueConverted);
                // The flag is "Y" unless the value is exactly "N". An empty value gives "Y" here
                // but "N" for CALLAZA_OS and CALLAZA_OP.
                callaza_i_htFormParams.Add("CALLAZA_O", (CALLAZA_p_Items["CALLAZA_O"].CALLAZA_p_ValueConverted == "N" ? "N" : "Y"));
                callaza_i_htFormParams.Add("CALLAZA_OS", (CALLAZA_p_Items["CALLAZA_OS"].CALLAZA_p_ValueConverted == "Y" ? "Y" : "N"));
                callaza_i_htFormParams.Add("CALLAZA_OP", (CALLAZA_p_Items["CALLAZA_OP"].CALLAZA_p_ValueConverted == "Y" ? "Y" : "N"));
            }
            catch (Exception callaza_a_eErr)
            {
                throw callaza_a_eErr;
            }
        }

        #endregion
    }

}
