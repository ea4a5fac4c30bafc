/// <summary>
/// Purpose:	User form Transactions for records sort
/// </summary>

using System;
using System.Data.SqlClient;
using System.Windows.Forms;

using CALLAZA.Base;
using CALLAZA.Base.Form;
using SAPbouiCOM;
using SAPbobsCOM;

namespace CALLAZA.BANKA
{
    /// <summary>
    /// Dialog that lists saved sort records for the form that opened it and lets the user set one
    /// as default, rename it or delete it. The records sit in the matrix CALLAZA_MSort, which the
    /// business layer fills for the source form type taken from an opening CALLAZA_FDPLN. Default
    /// and delete act on the selected row as soon as the button is pressed. Rename only opens the
    /// row's name cell for editing; the validate handlers then save the change and close the edit,
    /// using the pending row, old code and old name fields that the button handler sets. Each
    /// successful change raises a counter and reloads the matrix, and on close that counter tells
    /// the parent form whether anything changed or the dialog was just cancelled.
    /// </summary>
    public class CALLAZA_FDSRTT : CALLAZA_Form
    {
        private CALLAZA_AddOn _clsAddOn;
        private Matrix _sboMatrix;

        private string _sFormName = "CALLAZA_FDSRTT";
        private string _sErrMsg = string.Empty;

        /// <summary>
        /// Counts successful default, delete and rename operations; any value above zero on close
        /// is reported to the parent as a selection rather than a cancel.
        /// </summary>
        private int _iOper;

        /// <summary>
        /// Set only when the parent is a CALLAZA_FDPLN; otherwise it stays null and the source form
        /// type stays empty.
        /// </summary>
        private CALLAZA_FDPLN _clsFDPLN;
        private string _sSrcFormType = "";

        /// <summary>
        /// Code and name of the row being renamed, kept so the update can find the old record and a
        /// rejected name can be written back.
        /// </summary>
        private string _sCodeOld = "";
        private string _sNameOld = "";
        /// <summary>
        /// Matrix row whose name cell is open for editing; -1 means no rename is in progress, and
        /// the validate handlers act only while it is above zero.
        /// </summary>
        private int _iRow = -1;

        //**********************************************************************
        #region Interface properties
        //**********************************************************************

        public CALLAZA_FDSRTT(CALLAZA_AddOn callaza_a_clsAddOn, String callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            _clsAddOn = callaza_a_clsAddOn;
            // The parent is matched by its full type name, so only that exact class supplies the
            // form type used to read and write the sort table.
            if (CALLAZA_p_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_FDPLN")
            {
                _clsFDPLN = (CALLAZA_FDPLN)CALLAZA_p_ParentObject;
                _sSrcFormType = _clsFDPLN.CALLAZA_p_SboForm.TypeEx;
            }

        }


        // return the AddOn this form belongs to.
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return _clsAddOn; }
        }


        // return the business layer of the AddOn.
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }


        //**********************************************************************
        #endregion
        //**********************************************************************


        //**********************************************************************
        #region AddOn Event Handling methods
        //**********************************************************************


        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The matrix is bound and filled before the base load handling runs.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                bool bFromCancel, bRes;
                string sCode;
                int iSelectedRow;

                // All three buttons need a selected row, so nothing happens when the matrix is
                // empty or no row is selected.
                if (pVal.ItemUID == "CALLAZA_BDflt" || pVal.ItemUID == "CALLAZA_BRen" || pVal.ItemUID == "CALLAZA_BDel")
                {
                    bFromCancel = false;
                    bRes = false;
                    sCode = "";
                    if (_sboMatrix.RowCount > 0)
                    {
                        iSelectedRow = _sboMatrix.GetNextSelectedRow(0, BoOrderType.ot_RowOrder);
                        if (iSelectedRow > -1)
                        {
                            // Col1 holds the record code that the default and delete calls use.
                            sCode = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(_sboMatrix, "Col1", iSelectedRow);

                            switch (pVal.ItemUID)
                            {
                                case "CALLAZA_BDflt":
                                    // The flag marks that an operation ran and its result must be
                                    // handled below; rename leaves it false because its save
                                    // happens later, in validation.
                                    bFromCancel = true;
                                    bRes = CALLAZA_p_Bussiness.m_SortTableSetDflt(_sSrcFormType, sCode, out _sErrMsg);
                                    break;
                                case "CALLAZA_BRen":
                                    _iRow = iSelectedRow;
                                    _sCodeOld = sCode;
                                    _sNameOld = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(_sboMatrix, "Col2", iSelectedRow);
                                    // Only the selected row's name cell becomes editable. The
                                    // click puts the cursor there so leaving the cell raises the
                                    // validate events that finish the rename.
                                    _sboMatrix.CommonSetting.SetCellEditable(iSelectedRow, 2, true);
                                    _sboMatrix.Columns.Item(2).Cells.Item(iSelectedRow).Click();
                                    // The buttons stay disabled until the validate handlers either
                                    // save the name or reject it.
                                    CALLAZA_p_SboForm.Items.Item("CALLAZA_BDflt").Enabled = false;
                                    CALLAZA_p_SboForm.Items.Item("CALLAZA_BDel").Enabled = false;
                                    CALLAZA_p_SboForm.Items.Item("CALLAZA_BRen").Enabled = false;
                                    break;
                                case "CALLAZA_BDel":
                                    _sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(_clsAddOn.CALLAZA_p_AddOnCode, _sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
                                    // The delete runs only if the user picks the first button,
                                    // which is the Yes caption.
                                    if (CALLAZA_p_SboApplication.MessageBox(_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                                    {
                                        bFromCancel = true;
                                        bRes = CALLAZA_p_Bussiness.m_SortTableDelete(sCode, out _sErrMsg);
                                    }
                                    break;
                                default:

                                    break;
                            }


                            if (bFromCancel)
                            {
                                if (bRes)
                                {
                                    _iOper++;
                                    // The matrix is cleared and reloaded so it shows the table as
                                    // it is after the change.
                                    m_RefreshMatrix(true);
                                }
                                else
                                {
                                    CALLAZA_p_SboApplication.MessageBox(_sErrMsg);
                                }
                            }
                        }

                    }
                }

            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                // The base handler runs in every case, including after an exception, and it sets
                // BubbleEvent.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                string sItemUID = pVal.ItemUID;

                switch (sItemUID)
                {
                    case "CALLAZA_MSort":
                        // Only the name column of the row opened by the rename button is checked;
                        // changes to other cells pass straight through.
                        if (pVal.ColUID == "Col2" && _iRow > 0)
                        {
                            int iRow = _iRow;
                            string sCodeOld = _sCodeOld;
                            // The new value typed into the name cell is what gets tested and saved
                            // as the record code, and the old code is passed as well so the
                            // existing record is the one updated.
                            string sCode = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(_sboMatrix, "Col2", _iRow);
                            string sCodeLastTest = "", sErrMsg = "";
                            // The name is checked in rename mode for this form type before
                            // anything is written.
                            bool bRes = CALLAZA_p_Bussiness.m_SortTableTestName(_sSrcFormType, sCode, "rename", ref sCodeLastTest, ref sErrMsg);
                            if (bRes)
                            {
                                string sName = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(_sboMatrix, "Col3", iRow);
                                string sNameNat = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(_sboMatrix, "Col4", iRow);
                                // The check column is compared as lowercase text, so only a value
                                // reading true in any case counts as set.
                                string sCheck = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(_sboMatrix, "Col5", iRow).ToLower();
                                bRes = CALLAZA_p_Bussiness.m_SortTableUpSert(_sSrcFormType, sCode, sName, sNameNat, sCheck == "true", true, sCodeOld, out _sErrMsg);
                            }
                            else
                            {
                                //the old name put back is no rename
                                _iRow = -1;
                                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(_sboMatrix, "Col2", iRow, _sNameOld);
                                _iRow = iRow;
                            }
                            if (bRes)
                            {
                                _sCodeOld = "";
                                _sNameOld = "";
                                _iOper++;
                                m_RefreshMatrix(true);
                            }
                            else
                            {
                                // Cancelling the event keeps the user in the cell and skips the
                                // base handler and the after-action step, so the buttons are
                                // re-enabled here instead.
                                BubbleEvent = false;
                                CALLAZA_p_SboForm.Items.Item("CALLAZA_BDflt").Enabled = true;
                                CALLAZA_p_SboForm.Items.Item("CALLAZA_BDel").Enabled = true;
                                CALLAZA_p_SboForm.Items.Item("CALLAZA_BRen").Enabled = true;
                                CALLAZA_p_SboApplication.MessageBox(_sErrMsg);
                            }

                        }
                        break;
                    default:
                        break;
                }

            }
            catch (Exception exc)
            {
                BubbleEvent = false;
                throw exc;
            }
            finally
            {
                // The base handler runs only when the event was not cancelled, either by a
                // rejected rename or by an exception.
                if (BubbleEvent) { base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent); }
            }
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                string sItemUID = pVal.ItemUID;

                switch (sItemUID)
                {
                    case "CALLAZA_MSort":
                        // Runs after a name edit has been accepted, to close the edit mode that
                        // the rename button opened.
                        if (pVal.ColUID == "Col2" && _iRow > 0)
                        {
                            _iRow = -1;
                            // Focus moves to another item first, so the name column is made
                            // read-only only after the cursor has left it.
                            CALLAZA_p_SboForm.ActiveItem = "CALLAZA_ELink";
                            _sboMatrix.Columns.Item(2).Editable = false;

                            CALLAZA_p_SboForm.Items.Item("CALLAZA_BDflt").Enabled = true;
                            CALLAZA_p_SboForm.Items.Item("CALLAZA_BDel").Enabled = true;
                            CALLAZA_p_SboForm.Items.Item("CALLAZA_BRen").Enabled = true;
                        }
                        break;
                    default:
                        break;
                }

            }
            catch (Exception exc)
            {
                BubbleEvent = false;
                throw exc;
            }
            finally { base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent); }
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The base close handling runs first; the parent flags are then set on a best-effort
            // basis, and any error is ignored.
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);

            try
            {
                // The parent is updated only while it still marks this dialog as active, and that
                // mark is cleared so it is handled once.
                if (_clsFDPLN != null && _clsFDPLN.CALLAZA_p_ActivatedSRTT)
                {
                    _clsFDPLN.CALLAZA_p_ActivatedSRTT = false;
                    if (_iOper > 0)
                    {
                        _clsFDPLN.CALLAZA_p_SelectedSRTT = true;
                    }
                    else
                    {
                        _clsFDPLN.CALLAZA_p_CanceledSRTT = true;
                    }
                }
            }
            catch { }
        }




        #endregion
        //**********************************************************************


        //**********************************************************************
        #region Form Functions
        //**********************************************************************

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                //Disable form buttons
                //             Add     Find    Close   Print   Next   Previous
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);


                _sboMatrix = (Matrix)(CALLAZA_p_SboForm.Items.Item("CALLAZA_MSort").Specific);

                // The first fill does not clear the matrix, since it has not been filled yet.
                m_RefreshMatrix(false);

            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// When a_bClear is true, existing rows are removed before the business layer reloads the
        /// sort table for the source form type.
        /// </summary>
        private void m_RefreshMatrix(bool a_bClear)
        {
            bool bFreezed = false;
            try
            {
                CALLAZA_p_SboForm.Freeze(true);
                // The flag makes the finally block unfreeze the form only if the freeze itself
                // succeeded, so a failing call never leaves the form frozen.
                bFreezed = true;

                if (a_bClear) { _sboMatrix.Clear(); }

                CALLAZA_p_Bussiness.m_SortTableBrowse(CALLAZA_p_SboForm, _sSrcFormType);

            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally { if (bFreezed) { CALLAZA_p_SboForm.Freeze(false); } }
        }



        #endregion
        //**********************************************************************
    }


}
