/*
 * Shows a selection list opened from a CALLAZA_FVPLN parent and writes the ticked codes back to
 * it. On load the matrix "CALLAZA_M" is filled from the query text in the parent's parameter
 * table, and the checkbox in Col3 is ticked for each row whose Col1 code is a key of the table's
 * "DATA" Hashtable. The "CALLAZA_BALL" and "CALLAZA_BNON" buttons tick or untick every row.
 * Pressing item "1" in update mode refills "DATA" with the ticked codes, sets the parent's
 * CALLAZA_p_ActiveFZCB to true and closes the form; item "2" in update mode sets that flag to
 * false.
 */
using System;
using System.Collections;

using CALLAZA.Base;
using CALLAZA.Base.Form;

namespace CALLAZA.BANKA
{

    public class CALLAZA_FZCB : CALLAZA_Form
    {

        #region VARIABLES

        private CALLAZA_AddOn callaza_i_clsAddOn;
        private string callaza_i_sErrMsg = string.Empty;

        private SAPbouiCOM.Matrix _sboMatrix;
        private SAPbouiCOM.CheckBox _sboCheckBox;
        private SAPbouiCOM.EditText _sboEditKod;

        /// <summary>
        /// Parameter table from the parent: "SELECT" holds the matrix query, "TITLE" the form
        /// caption and "DATA" a Hashtable keyed by the selected codes.
        /// </summary>
        private Hashtable _htFVPLN_FZCB;
        /// <summary>
        /// The "DATA" Hashtable taken from the parent's table; m_GetMatrix clears and refills this
        /// same object, so the new selection lands in the table the parent handed over.
        /// </summary>
        private Hashtable _htData;

        private CALLAZA_FVPLN _clsFVPLN;

        #endregion


        #region CONSTRUCTOR

        public CALLAZA_FZCB(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject): base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {

            callaza_i_clsAddOn = callaza_a_clsAddOn;

            if (callaza_a_ParentObject != null)
            {
                // Only a CALLAZA_FVPLN parent is recognised; with any other parent or none,
                // _clsFVPLN and _htFVPLN_FZCB stay null and the exception this causes in
                // CALLAZA_m_LoadForm is shown in a message box.
                switch (CALLAZA_p_ParentObject.GetType().FullName) 
                {
                    case "CALLAZA.BANKA.CALLAZA_FVPLN":

                        _clsFVPLN = (CALLAZA_FVPLN)CALLAZA_p_ParentObject;
                        _htFVPLN_FZCB = _clsFVPLN.CALLAZA_p_FParamsFZCB;                       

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
                    case "1":

                        // The selection is only taken over when the form is in update mode; in any
                        // other mode the press leaves "DATA" and the parent's flag unchanged.
                        if (CALLAZA_p_SboForm.Mode == SAPbouiCOM.BoFormMode.fm_UPDATE_MODE)
                        {
                            // The matrix must be read before Close, while the form's items still
                            // exist, and before the flag is set, so an exception here leaves the
                            // flag untouched.
                            m_GetMatrix();

                            _clsFVPLN.CALLAZA_p_ActiveFZCB = true;

                           CALLAZA_p_SboForm.Close();
                        }
                    break;

                    case "2":

                        if (CALLAZA_p_SboForm.Mode == SAPbouiCOM.BoFormMode.fm_UPDATE_MODE)
                        {
                            _clsFVPLN.CALLAZA_p_ActiveFZCB = false;
                        }

                    break;
                }
            }
            catch
            { }

            // Reached even after an exception, which the empty catch swallows; the base handler
            // also sets BubbleEvent.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }


        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            bool bFreezeSet = false;

            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_BALL":
                    case "CALLAZA_BNON":

                        // An empty matrix needs no work, and the form is then never frozen.
                        if (_sboMatrix.RowCount > 0)
                        {
                            // Freezing avoids a redraw for every checkbox change; bFreezeSet makes
                            // the finally block unfreeze only a form that this handler froze.
                            CALLAZA_p_SboForm.Freeze(true);
                            bFreezeSet = true;

                            SAPbouiCOM.Cells cells = _sboMatrix.Columns.Item("Col3").Cells;

                            // Only boxes whose state differs are changed. For example, with rows
                            // ticked, unticked and ticked, "CALLAZA_BALL" changes just the second
                            // row.
                            foreach (SAPbouiCOM.Cell cell in cells)
                            {
                                _sboCheckBox = (SAPbouiCOM.CheckBox)cell.Specific;
                                if (pVal.ItemUID == "CALLAZA_BALL")
                                {
                                    if (!_sboCheckBox.Checked)
                                    {
                                        _sboCheckBox.Checked = true;
                                    }
                                }
                                else
                                {
                                    if (_sboCheckBox.Checked)
                                    {
                                        _sboCheckBox.Checked = false;
                                    }
                                }
                            }
                        }

                    break;


                }
            }
            catch
            { }
            finally
            {
                if (bFreezeSet)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboForm.Update();
                }
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion


        #region METHODS

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // Each key is read before any control is touched, so a missing key fails before
                // the matrix is filled.
                string sSQl = _htFVPLN_FZCB["SELECT"].ToString();

                _htData = (Hashtable)_htFVPLN_FZCB["DATA"];

                CALLAZA_p_SboForm.Title = _htFVPLN_FZCB["TITLE"].ToString();

                _sboMatrix = (SAPbouiCOM.Matrix)CALLAZA_p_SboForm.Items.Item("CALLAZA_M").Specific;
                // The matrix has to be filled from the query before m_SetMatrix, which reads the
                // codes from the rows this call produces.
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(CALLAZA_p_SboForm, "CALLAZA_M", sSQl);

                m_SetMatrix();

                if (!CALLAZA_p_SboForm.Selected)
                {
                    CALLAZA_p_SboForm.Select();
                }

                // Runs after the programmatic ticks in m_SetMatrix.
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
                // With no stored codes nothing is ticked, and rows are never unticked here.
                if (_htData.Count > 0)
                {
                    string sCode = "";

                    // Matrix rows are numbered from 1 to RowCount. For example, with "DATA" keys
                    // "A" and "C" and row codes A, B and C, rows 1 and 3 are ticked.
                    for (int i = 1; i <= _sboMatrix.RowCount; i++)
                    {
                        _sboEditKod = (SAPbouiCOM.EditText)_sboMatrix.Columns.Item("Col1").Cells.Item(i).Specific;
                        sCode = _sboEditKod.Value;
                        if (_htData.ContainsKey(sCode))
                        {
                            _sboCheckBox = (SAPbouiCOM.CheckBox)_sboMatrix.Columns.Item("Col3").Cells.Item(i).Specific;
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
                // Cleared first, so the table ends up holding exactly the codes ticked now, with
                // earlier selections dropped.
                _htData.Clear();

                string sCode = "";

                for (int i = 1; i <= _sboMatrix.RowCount; i++)
                {
                    _sboCheckBox = (SAPbouiCOM.CheckBox)_sboMatrix.Columns.Item("Col3").Cells.Item(i).Specific;
                    if (_sboCheckBox.Checked)
                    {
                        _sboEditKod = (SAPbouiCOM.EditText)_sboMatrix.Columns.Item("Col1").Cells.Item(i).Specific;
                        sCode = _sboEditKod.Value;                        
                                                
                        // Only the key matters; the value is an empty string. Hashtable.Add throws
                        // on a key that is already present, so two ticked rows with the same code
                        // stop the loop, the caller swallows the exception and the form stays open
                        // with "DATA" only partly refilled.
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
