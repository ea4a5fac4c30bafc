using System;
using System.Collections;
using SAPbouiCOM;

namespace CALLAZA.BANKA
{
    /// <summary>
    /// Module permission, user rights and small form helpers the BANKA forms call on their business object.
    /// </summary>
    public partial class CALLAZA_Bussiness
    {
        #region Moduls

        /// <summary>Without the message flag the check only decides (tabs, event branches); callers that refuse the user pass true.</summary>
        public bool CALLAZA_m_IsPermittedModul(string callaza_a_sModul, bool callaza_a_bUseDemo, bool callaza_a_bMessage = false)
        {
            return CALLAZA_m_IsPermittedModul(callaza_a_sModul, "", callaza_a_bUseDemo, callaza_a_bMessage);
        }

        /// <summary>
        /// A module (or its submodule) of the segment's module list may be used when it is free, when it is registered
        /// under a valid licence, or, while the demo limits are in force, when the module allows demo use.
        /// </summary>
        public bool CALLAZA_m_IsPermittedModul(string callaza_a_sModul, string callaza_a_sSubModul, bool callaza_a_bUseDemo, bool callaza_a_bMessage)
        {
            bool callaza_l_bPermitted = false;
            string callaza_l_sKey = (callaza_a_sSubModul == "") ? callaza_a_sModul : callaza_a_sModul + ";" + callaza_a_sSubModul;
            Hashtable callaza_l_htModuls = (callaza_a_sSubModul == "") ? callaza_i_clsAddOn.CALLAZA_p_Moduls : callaza_i_clsAddOn.CALLAZA_p_SubModuls;

            if (callaza_l_htModuls.ContainsKey(callaza_l_sKey))
            {
                // free;demo;description;...
                string[] callaza_l_asInfo = callaza_l_htModuls[callaza_l_sKey].ToString().Split(';');
                callaza_l_bPermitted = (callaza_l_asInfo[0] == "Y")
                    || (callaza_i_clsAddOn.CALLAZA_p_LicenceValid && CALLAZA_m_IsRegisteredModul(callaza_a_sModul, callaza_a_sSubModul))
                    || (callaza_a_bUseDemo && callaza_l_asInfo.Length > 1 && callaza_l_asInfo[1] == "Y");
            }

            if (!callaza_l_bPermitted && callaza_a_bMessage)
            {
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_IsPermittedModul_01");
                CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sKey), 1, "", "", "");
            }
            return callaza_l_bPermitted;
        }

        private bool CALLAZA_m_IsRegisteredModul(string callaza_a_sModul, string callaza_a_sSubModul)
        {
            try
            {
                string callaza_l_sSql = "SELECT COUNT(*) FROM \"@" + callaza_i_clsAddOn.CALLAZA_p_TableMODUL + "\" WHERE \"U_CALLAZA_CODE\"='" + CALLAZA_m_EscapeSqlValue(callaza_a_sModul)
                    + "' AND COALESCE(\"U_CALLAZA_SCODE\",'')='" + CALLAZA_m_EscapeSqlValue(callaza_a_sSubModul) + "' AND COALESCE(\"U_CALLAZA_REG\",'') NOT IN ('','N')";
                return CALLAZA_m_ParseInt(CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSql)) > 0;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region Rights

        /// <summary>
        /// Rights of the current user to work with a DI object (a superuser has them all, another user full authorization of the object)
        /// </summary>
        public bool CALLAZA_m_ObjectPermission(string callaza_a_sObject, bool callaza_a_bMessage)
        {
            bool callaza_l_bPermitted = CALLAZA_m_GetFirstValueFromRecord("SELECT \"SUPERUSER\" FROM \"OUSR\" WHERE \"USERID\"=" + CALLAZA_p_SboCompany.UserSignature.ToString()) == "Y"
                || CALLAZA_m_ParseInt(CALLAZA_m_GetFirstValueFromRecord("SELECT COUNT(*) FROM \"USR3\" WHERE \"UserLink\"=" + CALLAZA_p_SboCompany.UserSignature.ToString()
                    + " AND \"PermId\"='" + CALLAZA_m_EscapeSqlValue(callaza_a_sObject) + "' AND \"Permission\"='F'")) > 0;
            if (!callaza_l_bPermitted && callaza_a_bMessage)
            {
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ObjectPermission_01");
                CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_a_sObject), 1, "", "", "");
            }
            return callaza_l_bPermitted;
        }

        #endregion

        #region Form helpers

        /// <summary>
        /// Points the linked button of the form to the SAP object (and its object type for the link)
        /// </summary>
        public void CALLAZA_m_LinkToBObject(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID, BoLinkedObject callaza_a_sboLinkedObject, string callaza_a_sObjectType = "")
        {
            LinkedButton callaza_l_sboLink = (LinkedButton)callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Specific;
            callaza_l_sboLink.LinkedObject = callaza_a_sboLinkedObject;
            if (callaza_a_sObjectType != "")
            {
                callaza_l_sboLink.LinkedObjectType = callaza_a_sObjectType;
            }
        }

        public void CALLAZA_m_MatrixSelectionModeNone(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrixUID)
        {
            ((Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrixUID).Specific).SelectionMode = BoMatrixSelect.ms_None;
        }

        public void CALLAZA_m_MatrixSelectionModeSingle(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrixUID)
        {
            ((Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrixUID).Specific).SelectionMode = BoMatrixSelect.ms_Single;
        }

        /// <summary>
        /// Amount shown by SAP with its currency code ("EUR 1,234.50", "1,234.50 EUR") without the code
        /// </summary>
        public string CALLAZA_m_OdstranKodMeny(string callaza_a_sAmount)
        {
            System.Text.StringBuilder callaza_l_sb = new System.Text.StringBuilder();
            foreach (char callaza_l_c in callaza_a_sAmount ?? "")
            {
                if (char.IsDigit(callaza_l_c) || callaza_l_c == '-' || callaza_l_c == '.' || callaza_l_c == ',')
                {
                    callaza_l_sb.Append(callaza_l_c);
                }
            }
            return callaza_l_sb.ToString();
        }

        #endregion
    }
}
