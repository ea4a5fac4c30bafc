/*
 * Shows a dialog that lists the segment's modules from its module table, lets the user switch
 * unregistered modules on or off, and hands the choice back to the CALLAZA_DBGENERX form that
 * opened it. The parent supplies a shared parameter table holding the segment under "CLASS",
 * together with its activated, selected and canceled flags. Pressing OK in update mode stores one
 * "code;subcode;enable" string per row under "MODULES" and marks the choice as selected. Closing
 * the form any other way marks it as canceled and sets "MODULES" to null.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using SAPbouiCOM;
using SAPbobsCOM;

using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.Hash;

namespace CALLAZA.AB1A
{
    /// <summary>
    /// Handles the DBGENERXM Form.
    /// </summary>
    public class CALLAZA_DBGENERXM : CALLAZA_Form
    {
        #region "Atributes"
        /// <summary>
        /// AddOn
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;

        /// <summary>
        /// Module matrix, assigned only when the segment has modules.
        /// </summary>
        private CALLAZA_Matrix callaza_i_clsMatrix;

        /// <summary>
        /// Parameter table shared with the parent form; the result is written back into it.
        /// </summary>
        Hashtable callaza_i_htParams;

        /// <summary>
        /// Parent form, set only when the parent's full type name matches; otherwise it stays null.
        /// </summary>
        private CALLAZA_DBGENERX callaza_i_clsDBGENERX;

        /// <summary>
        /// Actual error message.
        /// </summary>
        private string callaza_i_sErrMsg = String.Empty;

        /// <summary>
        /// Template 1 of the form's SQL source, loaded once; its "callaza_parameter" placeholder is
        /// replaced with the module table name when the form loads.
        /// </summary>
        private string callaza_i_sSelectModuls = "";

        #endregion

        #region "Constructor"
        /// <summary>
        /// Create a new instance of the DBGENERXM Class.
        /// </summary>
        /// <param name="callaza_a_clsAddOn">The AddOn.</param>
        /// <param name="callaza_a_sFormName">The name of the Form.</param>
        /// <param name="callaza_a_ParentObject">The Parent Object.</param>
        public CALLAZA_DBGENERXM(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;

            // The check compares the type name built from the project namespace as a string before
            // casting.
            if (callaza_a_ParentObject != null && callaza_a_ParentObject.GetType().FullName == callaza_i_clsAddOn.CALLAZA_p_ProjectNamespace + "CALLAZA_DBGENERX")
            {
                this.callaza_i_clsDBGENERX = (CALLAZA_DBGENERX)callaza_a_ParentObject;
            }

            callaza_i_sSelectModuls = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 1);
        }
        #endregion

        #region "Properties"
        /// <summary>
        /// Gets the Reference to the AddOn Class.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Gets the Reference to the CALLAZA_Bussiness Class.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }

        }

        #endregion

        #region "Subruitines"

        #region "Events"

        /// <summary>
        /// Replaced Standard Method
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The layout and matrix are prepared before the base load handling runs.
            CALLAZA_m_LoadForm();

            // Call Standard Method
            base.CALLAZA_m_FormLoadEvent();

        }

        /// <summary>
        /// Replaced Standard Method
        /// </summary>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // A failed resize is ignored so that the base handler still runs.
                callaza_i_clsMatrix.CALLAZA_p_SboMatrix.AutoResizeColumns();
            }
            catch
            { }

            // Call Standard Method
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Replaced Standard Method. Handles the ITEM_PRESSED Event.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "1": // OK
                        // The result is handed back only in update mode, which the form is in
                        // after a change; in any other mode OK just passes to the base handler.
                        if (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
                        {
                            CALLAZA_m_SetActiveModuls();
                        }
                        break;
                    case "CALLAZA_MMOD": // Moduly
                        // Only a press in the enable column of an existing row toggles it; matrix
                        // rows are numbered from 1.
                        if (pVal.Row <= callaza_i_clsMatrix.CALLAZA_m_RowsCount() && pVal.ColUID == "CALLAZA_ENBL")
                        {
                            CALLAZA_m_SelectOne(pVal.Row);
                        }
                        break;
                    default:
                        break;
                }

            }
            catch
            { }

            // Call Standard Method
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Replaced Standard Method. Handles the FORM_CLOSE Event.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // If the flag is still set here, OK did not hand over a result, so the close
                // counts as a cancel.
                if (this.callaza_i_clsDBGENERX.CALLAZA_p_ActivatedDBGENERXM)
                {
                    this.callaza_i_clsDBGENERX.CALLAZA_p_ActivatedDBGENERXM = false;
                    this.callaza_i_clsDBGENERX.CALLAZA_p_CanceledDBGENERXM = true;
                    callaza_i_htParams["MODULES"] = null;
                }
            }
            catch
            { }

            // Call Standard Method
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region "Private"
        /// <summary>
        /// Prepares Form Layout 
        /// </summary> 
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                callaza_i_htParams = this.callaza_i_clsDBGENERX.CALLAZA_p_ParamsDBGENERXM;

                // "CLASS" must hold the segment add-on, and any exception while loading is
                // rethrown to the caller.
                CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_l_clsAddSegm = (CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_i_htParams["CLASS"];

                base.CALLAZA_p_Items["CALLAZA_ES"].CALLAZA_p_ValueConverted = callaza_l_clsAddSegm.CALLAZA_p_AddOnName;

                if (callaza_l_clsAddSegm.CALLAZA_p_Moduls.Count > 0)
                {
                    callaza_i_clsMatrix = base.CALLAZA_p_Matrixes["CALLAZA_MMOD"];

                    string callaza_l_sSqlQuery;
                    callaza_l_sSqlQuery = callaza_i_sSelectModuls.Replace("callaza_parameter", callaza_l_clsAddSegm.CALLAZA_p_TableMODUL);
                    CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(base.CALLAZA_p_SboForm, "CALLAZA_MMOD", callaza_l_sSqlQuery);
                    callaza_i_clsMatrix.CALLAZA_p_SboMatrix.AutoResizeColumns();
                }
            }
            catch (Exception callaza_l_exError)
            {
                throw callaza_l_exError;
            }
        }

        /// <summary>
        /// Toggles the enable cell between "Y" and "N" for an unregistered row; a row whose
        /// register cell is "Y" gets its current value written back, so registered modules cannot
        /// be switched off. Example: register "N" with enable "Y" becomes "N". The form is frozen
        /// during the change and unfrozen in finally even if a cell access throws.
        /// </summary>
        private void CALLAZA_m_SelectOne(int callaza_a_iRow)
        {
            base.CALLAZA_p_SboForm.Freeze(true);
            try
            {
                string callaza_l_sIsEnab;
                string callaza_l_sIsRegi = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_REG", callaza_a_iRow);
                callaza_l_sIsEnab = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_ENBL", callaza_a_iRow);
                string callaza_l_sEnab = (callaza_l_sIsEnab == "Y" ? "N" : "Y");
                if (callaza_l_sIsRegi == "Y")
                {
                    callaza_i_clsMatrix.CALLAZA_m_SetCellValue("CALLAZA_ENBL", callaza_a_iRow, callaza_l_sIsEnab);
                }
                else
                {
                    callaza_i_clsMatrix.CALLAZA_m_SetCellValue("CALLAZA_ENBL", callaza_a_iRow, callaza_l_sEnab);
                }
            }
            finally
            {
                base.CALLAZA_p_SboForm.Freeze(false);
            }
        }

        private void CALLAZA_m_SetActiveModuls()
        {
            try
            {
                ArrayList callaza_l_al = new ArrayList();
                {
                    string callaza_l_sCode;
                    string callaza_l_sSCode;
                    string callaza_l_sEnable;

                    int iRows = callaza_i_clsMatrix.CALLAZA_m_RowsCount();
                    // Every row is collected, enabled or not, as "code;subcode;enable" with the
                    // cell values taken as they stand.
                    for (int i = 1; i <= iRows; i++)
                    {
                        callaza_l_sCode = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_CODE", i);
                        callaza_l_sSCode = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_SCODE", i);
                        callaza_l_sEnable = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_ENBL", i);
                        callaza_l_al.Add(callaza_l_sCode +  ";" + callaza_l_sSCode + ";" + callaza_l_sEnable);
                    }
                }

                // The activated flag is cleared before Close so that the close handler, which
                // Close triggers, does not mark the result as canceled.
                if (this.callaza_i_clsDBGENERX.CALLAZA_p_ActivatedDBGENERXM)
                {
                    this.callaza_i_clsDBGENERX.CALLAZA_p_ActivatedDBGENERXM = false;
                    this.callaza_i_clsDBGENERX.CALLAZA_p_SelectedDBGENERXM = true;
                    callaza_i_htParams["MODULES"] = callaza_l_al;
                    base.CALLAZA_p_SboForm.Close();
                }
            }
            catch (Exception callaza_l_exError)
            {
                throw callaza_l_exError;
            }
        }

        #endregion
        #endregion
    }
}
