using System;

using CALLAZA.Base;
using CALLAZA.Base.DataSupply;


namespace CALLAZA.BANKA
{
    /// <summary>Clase para la ejecucion por pasos de procesos sobre la base de datos</summary>
    public class CALLAZA_DBEXEC
    {
        private static CALLAZA_AddOn callaza_i_clsAddOn;
        private static CALLAZA.Base.Form.CALLAZA_Form callaza_i_clsParentForm;

        //Contructor estatico, constructor de la clase, solo seraes llamado una vez en toda la sesion
        static CALLAZA_DBEXEC()
        {
            callaza_i_clsParentForm = null;
        }

        /// <summary> Metodo de ejecucion de sentencias.</summary>
        public static bool CALLAZA_m_ExecBatch(CALLAZA_AddOn callaza_a_clsAddOn, CALLAZA.Base.Form.CALLAZA_Form callaza_a_ParentObject, out string callaza_a_sErrorMessage)
        {
            bool dl_bOk = true;
            callaza_a_sErrorMessage = "";
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            callaza_i_clsParentForm = callaza_a_ParentObject;

            //Se coge el primer valor numerico del recordset, que indica el ultimo paso ejecutado
            string dl_sValue = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsParentForm.CALLAZA_p_SqlSourceFileName,100);
            if(dl_sValue != "")
            {
                // callaza_parameter0 becomes PrefixNamespace2 when that is non-empty, otherwise
                // PrefixNamespace. callaza_parameter1 becomes the add-on code when TablePrefix is
                // 2, otherwise the add-on prefix.
                dl_sValue = dl_sValue.Replace("callaza_parameter0", ((callaza_a_clsAddOn.CALLAZA_p_PrefixNamespace2 != "") ? callaza_a_clsAddOn.CALLAZA_p_PrefixNamespace2 : callaza_a_clsAddOn.CALLAZA_p_PrefixNamespace));
                dl_sValue = dl_sValue.Replace("callaza_parameter1", ((callaza_a_clsAddOn.CALLAZA_p_TablePrefix == 2) ? callaza_a_clsAddOn.CALLAZA_p_AddOnCode : callaza_a_clsAddOn.CALLAZA_p_AddOnPrefix));
                string dl_sRet = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(dl_sValue);
                // An empty first value counts as step 0.
                int dl_iRows = (dl_sRet == "") ? 0 : callaza_i_clsParentForm.CALLAZA_m_ParseInt(dl_sRet);
                int dl_iI = 0;
                int dl_iJ = dl_iI + 1;
                // Each block moves the step on by one when it equals that block's index. So a
                // stored 0 ends as 2 and a stored 1 also ends as 2.
                if (dl_bOk && (dl_iRows == dl_iI)) {
                    dl_iRows = dl_iJ;
                }
                dl_iI++;
                dl_iJ++;
                if (dl_bOk && (dl_iRows == dl_iI)) {
                    dl_iRows = dl_iJ;
                }
                dl_iI++;
                dl_iJ++;
            }
            return dl_bOk;
        }

    }    
}
