/*
 * Works like the CALLAZA_FZCB selection list for the CALLAZA_FVPLN parent, but uses that parent's
 * FZPOB parameter table. Loading fills matrix "CALLAZA_M" from the "SELECT" query, ticks the Col7
 * checkbox for each row whose Col1 code is a key of "DATA", and then resizes the columns.
 * "CALLAZA_B1" writes the ticked codes back into "DATA", sets the parent's CALLAZA_p_ActiveFZPOB
 * to true and closes the form. "CALLAZA_B2" sets that flag to false and closes the form without
 * changing "DATA". Neither button checks the form mode.
 */
using System;
using System.Collections;

using CALLAZA.Base;
using CALLAZA.Base.Form;

namespace CALLAZA.BANKA
{

    public class CALLAZA_FZPOB : CALLAZA_Form
    {

        #region VARIABLES

        private CALLAZA_AddOn callaza_i_clsAddOn;
        private string callaza_i_sErrMsg = string.Empty;

        private SAPbouiCOM.Matrix _sboMatrix;
        private SAPbouiCOM.CheckBox _sboCheckBox;
        private SAPbouiCOM.EditText _sboEditKod;

        /// <summary>
        /// Parameter table from the parent: "SELECT" holds the matrix query and "DATA" a Hashtable
        /// keyed by the selected codes; this form reads no title from it.
        /// </summary>
        private Hashtable _htFVPLN_FZPOB;
        /// <summary>
        /// The "DATA" Hashtable itself; m_GetMatrix clears and refills this object, so the parent's
        /// table sees the result.
        /// </summary>
        private Hashtable _htData;

        private CALLAZA_FVPLN _clsFVPLN;

        #endregion


        #region CONSTRUCTOR

        public CALLAZA_FZPOB(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject): base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {

            callaza_i_clsAddOn = callaza_a_clsAddOn;

            if (callaza_a_ParentObject != null)
            {
                // Only a CALLAZA_FVPLN parent is recognised; with any other parent or none the
                // fields stay null and loading ends in the message box.
                switch (CALLAZA_p_ParentObject.GetType().FullName) 
                {
                    case "CALLAZA.BANKA.CALLAZA_FVPLN":

                        _clsFVPLN = (CALLAZA_FVPLN)CALLAZA_p_ParentObject;
                        _htFVPLN_FZPOB = _clsFVPLN.CALLAZA_p_FParamsFZPOB;                       

                    break;

                }
            }
        }

        #endregion


        #region PROPERTIES

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {

            get { return callaza_i_clsAddOn; }            
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {

            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        #endregion


        #region EVENTS

        protected override void CALLAZA_m_FormLoadEvent()
        {

            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {

            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_B1":

                        // The matrix is read before Close while its cells still exist. If this
                        // throws, the flag is not set and the form stays open, because the empty
                        // catch skips the rest.
                        m_GetMatrix();

                        _clsFVPLN.CALLAZA_p_ActiveFZPOB = true;

                        CALLAZA_p_SboForm.Close();

                    break;

                    case "CALLAZA_B2":

                        // Cancelling still closes the form, and the parent's "DATA" keeps its
                        // earlier contents.
                        _clsFVPLN.CALLAZA_p_ActiveFZPOB = false;

                        CALLAZA_p_SboForm.Close();

                    break;
                }
            }
            catch
            { }

            // Always reached, since the catch above is empty; the base handler sets BubbleEvent.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        #endregion


        #region METHODS

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                string sSQl = _htFVPLN_FZPOB["SELECT"].ToString();

                _htData = (Hashtable)_htFVPLN_FZPOB["DATA"];

                _sboMatrix = (SAPbouiCOM.Matrix)CALLAZA_p_SboForm.Items.Item("CALLAZA_M").Specific;
                // Must run before m_SetMatrix, which matches the codes in the rows this call
                // loads.
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(CALLAZA_p_SboForm, "CALLAZA_M", sSQl);

                m_SetMatrix();

                // Resized after the ticks are set, once every row's content is in place.
                _sboMatrix.AutoResizeColumns();

                if (!CALLAZA_p_SboForm.Selected)
                {
                    CALLAZA_p_SboForm.Select();
                }

                CALLAZA_m_ModeOk();
            }
            catch (Exception callaza_a_eErr)
            {
                CALLAZA_p_SboApplication.MessageBox(callaza_a_eErr.Message, 1, "", "", "");
            }
        }


        private void m_SetMatrix()
        {
            try
            {
                if (_htData.Count > 0)
                {
                    string sCode = "";

                    // Rows run from 1 to RowCount. For example, with "DATA" keys "X" and "Z" and
                    // row codes X, Y and Z, the Col7 boxes of rows 1 and 3 are ticked.
                    for (int i = 1; i <= _sboMatrix.RowCount; i++)
                    {
                        _sboEditKod = (SAPbouiCOM.EditText)_sboMatrix.Columns.Item("Col1").Cells.Item(i).Specific;
                        sCode = _sboEditKod.Value;
                        if (_htData.ContainsKey(sCode))
                        {
                            _sboCheckBox = (SAPbouiCOM.CheckBox)_sboMatrix.Columns.Item("Col7").Cells.Item(i).Specific;
                            _sboCheckBox.Checked = true;
                        }
                    }
                }
            }
            catch (Exception callaza_a_eErr)
            {
                throw callaza_a_eErr;
            }
        }


        private void m_GetMatrix()
        {
            try
            {
                // Clearing first makes "DATA" reflect only the rows ticked at this moment.
                _htData.Clear();

                string sCode = "";

                for (int i = 1; i <= _sboMatrix.RowCount; i++)
                {
                    _sboCheckBox = (SAPbouiCOM.CheckBox)_sboMatrix.Columns.Item("Col7").Cells.Item(i).Specific;
                    if (_sboCheckBox.Checked)
                    {
                        _sboEditKod = (SAPbouiCOM.EditText)_sboMatrix.Columns.Item("Col1").Cells.Item(i).Specific;
                        sCode = _sboEditKod.Value;                        
                                                
                        // Only the key is used. A second ticked row with the same code makes Add
                        // throw, leaving "DATA" partly filled and the form open.
                        _htData.Add(sCode, "");                        
                    }
                }
            }
            catch (Exception callaza_a_eErr)
            {
                throw callaza_a_eErr;
            }
        }

        #endregion

    }
}
