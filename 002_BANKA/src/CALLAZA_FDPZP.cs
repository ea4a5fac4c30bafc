/*
 * Drives an SAP Business One form where the user keys payment rows into the CALLAZA_MFAKT matrix,
 * checks them and hands them to the bank export. The parent CALLAZA_FVPZP form supplies method,
 * currency, date, grouping and print settings through CALLAZA_p_FormParams. CALLAZA_m_LoadForm
 * turns the CALLAZA_ESTR value into a structure code that decides which columns show and which
 * checks apply, so it must run before any handler. Event overrides keep a blank last row, fill
 * partner data from a choose-from-list and place the CALLAZA_ESUM total. Item "3" validates rows,
 * inserts them under an allocated series in one transaction, calls CALLAZA_m_CreateFileToBank and
 * may start report threads.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using CALLAZA;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using SAPbouiCOM;
using SAPbobsCOM;
using ChooseFromList = SAPbouiCOM.ChooseFromList;

namespace CALLAZA.BANKA
{
    /// <summary>
    /// Form class built on CALLAZA_Form: it overrides the base event hooks and calls the base
    /// version at the end of each one. Most of its state is set once in CALLAZA_m_LoadForm, and
    /// that method reads callaza_i_clsFVPZP without a null check. When the parent is not a
    /// CALLAZA_FVPZP, the exception this raises is caught and shown in a message box.
    /// </summary>
    public class CALLAZA_FDPZP: CALLAZA_Form
    {
        #region constants
        /// <summary>
        /// Matrix item UID. It is a const because the event handlers use it as a switch case label,
        /// which C# only accepts for constants.
        /// </summary>
        private const string callaza_i_sMatrixFakt = "CALLAZA_MFAKT";
        #endregion
        #region variables
        /// <summary>
        /// Form name passed to CALLAZA_Lang together with a message key to look up each localized
        /// text this form shows.
        /// </summary>
        private string callaza_i_sFormName = "CALLAZA_FDPZP";
        /// <summary>
        /// Shared text buffer for the message being built. CALLAZA_DEMO.CALLAZA_m_CheckDemo and
        /// CALLAZA_m_ExecSQLCommand also write into it through out parameters, so its content
        /// changes between calls.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Wrapper of the payment matrix; set together with the raw SAP matrix below in
        /// CALLAZA_m_LoadForm. Handlers that run before the load touch null here, and their catch
        /// blocks absorb the error.
        /// </summary>
        private CALLAZA_Matrix callaza_i_clsMatrixFakt;
        private Matrix callaza_i_sboMatrixFakt;
        /// <summary>
        /// Row last clicked in the Col0 selector column. The CLICK handler sets it, and
        /// CALLAZA_m_DeleteUserMatrixRow reads it and puts it back to 0, so a delete needs a fresh
        /// click each time.
        /// </summary>
        private int callaza_i_iMatrixRowFakt = 0;
        /// <summary>
        /// Localized captions for the add-row (CALLAZA_1292) and delete-row (CALLAZA_1293) context
        /// menu entries, filled at the end of CALLAZA_m_LoadForm.
        /// </summary>
        private string callaza_i_sMenuCALLAZA_1292 = "";
        private string callaza_i_sMenuCALLAZA_1293 = "";
        /// <summary>
        /// Value of the parent's CALLAZA_EDSPL parameter. Every inserted row gets it in both the
        /// DueDate and the DateReq placeholders.
        /// </summary>
        private string callaza_i_sDSpl = "";
        /// <summary>
        /// Payment method code from the parent's CALLAZA_CMET parameter. It feeds the form query,
        /// the account lookup, the PayMethCod placeholder and the file creation call.
        /// </summary>
        private string callaza_i_sMet = "";
        private string callaza_i_sStr = "";
        /// <summary>
        /// Structure code: FormCodeO taken from CALLAZA_ESTR with the letter O appended, for
        /// example "K01" becomes "K01O". The switches over this value decide Col9 visibility, the
        /// Col11 length limit and which extra checks apply.
        /// </summary>
        private string callaza_i_sStrOut = "";
        /// <summary>
        /// Both flags come from the currency type query: "Z" sets the first and "G" the second.
        /// When either is set, rows carry Col4_1 instead of Col4, and the checks, the
        /// choose-from-list fill, the ESUM position and the report name all switch to match.
        /// </summary>
        private bool callaza_i_bZahrMet = false;
        private bool callaza_i_bVseobMet = false;
        /// <summary>
        /// Print switches taken from the parent's CALLAZA_HPRP and CALLAZA_HPA parameters, "Y"
        /// meaning on. The second one only acts when CALLAZA_HGRP is also "Y".
        /// </summary>
        private bool callaza_i_bPrPap = false;
        private bool callaza_i_bPA = false;
        /// <summary>
        /// Series returned by the allocation procedure. An empty value means that nothing was
        /// inserted or that the inserts were rolled back. A non-empty value is used to delete the
        /// rows again when the user declines or the file comes out empty.
        /// </summary>
        private string callaza_i_sSeries = "";
        /// <summary>
        /// Holds the keys FormCodeO, BankCode, FormCodeI (always empty) and CurrType. Hashtable.Add
        /// throws on a duplicate key, so CALLAZA_m_LoadForm can fill it only once per form
        /// instance.
        /// </summary>
        private Hashtable callaza_i_htStr = new Hashtable();
        /// <summary>
        /// Report name, location and parameters that the print thread reads when it starts. They
        /// are replaced before each new thread, which is why the second print waits for the first
        /// thread to end.
        /// </summary>
        private string callaza_i_sRptName = "";
        private string callaza_i_sRptLocation = "";
        private Hashtable callaza_i_htRptParams = new Hashtable();
        /// <summary>
        /// Last report thread started. CALLAZA_m_TlacPlatAviza polls it until it ends before it
        /// reuses the report fields.
        /// </summary>
        private System.Threading.Thread callaza_i_tPrintThread;
        /// <summary>
        /// Choose-from-list that CALLAZA_m_SetCFL_Column binds to Col2; its events arrive under the
        /// UID CALLAZA_CFL_KOD.
        /// </summary>
        private ChooseFromList callaza_i_sboCFL_KOD;
        /// <summary>
        /// Set from outside through CALLAZA_p_EndCFLs. When it holds "10001", the next
        /// FORM_ACTIVATE appends a row, moves focus and clears it again.
        /// </summary>
        private string callaza_i_sEndCFL = "";
        /// <summary>
        /// SQL templates read once in the constructor by numeric index from the form's SQL source
        /// file. Their placeholders are filled later by plain string Replace, so values go into the
        /// SQL text as they are.
        /// </summary>
        private string callaza_i_sSelectForm = "";
        private string callaza_i_sSelectValidMe2 = "";
        private string callaza_i_sSelectValidPartner = "";
        private string callaza_i_sSelectDeleteBABO1 = "";
        private string callaza_i_sSelectInsertBABO1 = "";
        private string callaza_i_sSelectCurrType = "";
        private string callaza_i_sSelectVV_Charges = "";
        private string callaza_i_sSelectVV_Charges_Dflt = "";
        private string callaza_i_sSelectVV_BankyT = "";
        private string callaza_i_sSelectVV_Banky = "";
        /// <summary>
        /// Maximum Col11 text length checked per row: 35 or 20 depending on the structure code, or
        /// 0 for codes not listed, in which case Col11 is also hidden.
        /// </summary>
        private int _iPoznMaxLength;
        /// <summary>
        /// Parent form that supplies the parameters; it stays null unless the parent object's
        /// runtime type is CALLAZA_FVPZP.
        /// </summary>
        private CALLAZA_FVPZP callaza_i_clsFVPZP;
        #endregion
        #region constructor
        /// <summary>
        /// Keeps the add-on reference, picks out the parent form by its runtime type name and loads
        /// every SQL template used later, so no template is read from the file during event
        /// handling.
        /// </summary>
        public CALLAZA_FDPZP(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) 
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            if (callaza_a_ParentObject != null)
            {
                // The switch reads the base property CALLAZA_p_ParentObject rather than the
                // argument, and compares the full type name as a string. Any other parent type
                // falls through and leaves callaza_i_clsFVPZP null.
                switch (CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.BANKA.CALLAZA_FVPZP":
                        callaza_i_clsFVPZP = (CALLAZA_FVPZP)CALLAZA_p_ParentObject;
                        break;
                }
            }


            callaza_i_sSelectForm = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectValidMe2 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectValidPartner = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
            callaza_i_sSelectDeleteBABO1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 9);
            callaza_i_sSelectInsertBABO1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 11);
            callaza_i_sSelectCurrType = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 16);
            callaza_i_sSelectVV_Charges = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 91);
            callaza_i_sSelectVV_Charges_Dflt = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 92);
            callaza_i_sSelectVV_BankyT = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 93);
            callaza_i_sSelectVV_Banky = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 94);
        }
        #endregion
        #region properties
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }
        /// <summary>
        /// Passes through to the add-on's business object on each access; nothing is cached in this
        /// form.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }
        /// <summary>
        /// Write-only. A caller sets it to "10001" so that the next activation of this form
        /// restores the last matrix row.
        /// </summary>
        public string CALLAZA_p_EndCFLs
        {
            set
            {
                callaza_i_sEndCFL = value;
            }

        }
        #endregion
        #region shared methods
        /// <summary>
        /// Builds the form content first and only then runs the base load handler.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        /// <summary>
        /// Offers row entries only outside find mode and only on Col0 of the payment matrix. Delete
        /// is offered when the clicked row exists and has Col3 text. Add is offered when the matrix
        /// is empty or its last row already has Col3 text, so at most one blank trailing row
        /// exists. With three rows and row 3 blank, add is not offered.
        /// </summary>
        protected override void CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE(ref ContextMenuInfo ContextMenuInfo, out bool BubbleEvent)
        {
            if (base.CALLAZA_p_SboForm.Mode != BoFormMode.fm_FIND_MODE && ContextMenuInfo.ColUID == "Col0")
            {
                switch (ContextMenuInfo.ItemUID)
                {
                    case callaza_i_sMatrixFakt:
                        if (callaza_i_sboMatrixFakt.RowCount > 0 && ContextMenuInfo.Row <= callaza_i_sboMatrixFakt.RowCount
                            && CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrixFakt, "Col3", ContextMenuInfo.Row) != "")
                        {
                            base.CALLAZA_m_CreateContextMenu("CALLAZA_1293", callaza_i_sMenuCALLAZA_1293, true);
                        }
                        if (callaza_i_sboMatrixFakt.RowCount == 0 || CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrixFakt, "Col3", callaza_i_sboMatrixFakt.RowCount) != "")
                        {
                            base.CALLAZA_m_CreateContextMenu("CALLAZA_1292", callaza_i_sMenuCALLAZA_1292, true);
                        }
                        break;
                }
            }
            base.CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE(ref ContextMenuInfo, out BubbleEvent);
        }
        /// <summary>
        /// Both row entries are removed after every right-click on the payment matrix, whether or
        /// not they were added, so they never stay in the menu for other items.
        /// </summary>
        protected override void CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE(ref ContextMenuInfo ContextMenuInfo, out bool BubbleEvent)
        {
            switch (ContextMenuInfo.ItemUID)
            {
                case callaza_i_sMatrixFakt:
                    base.CALLAZA_m_RemoveContextMenu("CALLAZA_1292");
                    base.CALLAZA_m_RemoveContextMenu("CALLAZA_1293");
                    break;
            }
            base.CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE(ref ContextMenuInfo, out BubbleEvent);
        }
        /// <summary>
        /// The custom delete, with its confirmation and renumbering, runs before the base handler,
        /// which then sets BubbleEvent.
        /// </summary>
        protected override void CALLAZA_m_RowDelete_BeforeActionTRUE(ref Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent)
        {
            switch (callaza_a_sboForm.Settings.MatrixUID)
            {
                case callaza_i_sMatrixFakt:
                    this.CALLAZA_m_DeleteUserMatrixRow();
                    break;
            }
            base.CALLAZA_m_RowDelete_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// BubbleEvent starts true and nothing between sets it to false, so the base handler is
        /// reached on every call here.
        /// </summary>
        protected override void CALLAZA_m_RowAdd_BeforeActionTRUE(ref Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            switch (callaza_a_sboForm.Settings.MatrixUID)
            {
                case callaza_i_sMatrixFakt:
                    this.CALLAZA_m_AddEmptyUserMatrixRow();
                    break;
            }
            if (BubbleEvent)
            {
                base.CALLAZA_m_RowAdd_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
            }
        }
        /// <summary>
        /// The base handler runs first. On the "10001" marker, a new row is appended and focus goes
        /// to Col5 when the previous last row already has a bank code in Col10, otherwise to Col10.
        /// The marker is cleared after the inner try, so it fires once even when adding the row
        /// fails.
        /// </summary>
        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
            try
            {
                //13.09.2013 Obnoveni posledniho radku po navratu z CFL
                switch (callaza_i_sEndCFL)
                {
                    case "10001":
                        try
                        {
                            string sUCET_KOD = "";
                            if (callaza_i_sboMatrixFakt.RowCount > 0)
                            {
                                sUCET_KOD = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col10", callaza_i_sboMatrixFakt.RowCount);
                            }
                            callaza_i_sboMatrixFakt.AutoResizeColumns();
                            callaza_i_clsMatrixFakt.CALLAZA_m_AddRow();
                            if (sUCET_KOD != "")
                            {
                                callaza_i_sboMatrixFakt.Columns.Item("Col5").Cells.Item(callaza_i_sboMatrixFakt.RowCount).Click();
                            }
                            else
                            {
                                callaza_i_sboMatrixFakt.Columns.Item("Col10").Cells.Item(callaza_i_sboMatrixFakt.RowCount).Click();
                            }
                        }
                        catch { }
                        callaza_i_sEndCFL = "";
                        break;
                }
            }
            catch { }
        }
        /// <summary>
        /// After a resize, columns are fitted first and the total field is placed afterwards,
        /// because its position is computed from the new column widths.
        /// </summary>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                callaza_i_sboMatrixFakt.AutoResizeColumns();
                this.CALLAZA_m_ArrangeESUM();
            }
            catch { }
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);

        }
        /// <summary>
        /// Handles the partner choose-from-list on Col2. Only the first selected record is used:
        /// its CardName goes to Col3, its CardCode to Col2, and its bank data fills Col10 and one
        /// account column. When the edited row is the last row, this form is set as the base caller
        /// form.
        /// </summary>
        protected override void CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            IChooseFromListEvent pCFLEvento = (IChooseFromListEvent)pVal;

            string sCFL_ID = pCFLEvento.ChooseFromListUID;
            ChooseFromList oCFL = base.CALLAZA_p_SboForm.ChooseFromLists.Item(sCFL_ID);
            SAPbouiCOM.DataTable oDataTable = pCFLEvento.SelectedObjects;

            try
            {
                switch (sCFL_ID)
                {
                    case "CALLAZA_CFL_KOD":
                        if (oDataTable != null)
                        {
                            // The record stays the same whether one or several partners were
                            // picked; index 0 is read in every case.
                            string sCardCode = ((string)oDataTable.GetValue("CardCode", 0)).ToString();
                            if (callaza_i_sboMatrixFakt.RowCount == pVal.Row)
                            {
                                base.CALLAZA_p_CallerForm = this;
                            }

                            try
                            {
                                callaza_i_clsMatrixFakt.CALLAZA_m_SetCellValue("Col3", pVal.Row, ((string)oDataTable.GetValue("CardName", 0)).ToString());
                                callaza_i_clsMatrixFakt.CALLAZA_m_SetCellValue("Col2", pVal.Row, sCardCode);
                                string sBankCode = ((string)oDataTable.GetValue("BankCode", 0)).ToString().Trim();
                                string sDflAccount = ((string)oDataTable.GetValue("DflAccount", 0)).ToString().Trim();
                                string sBankCountr = ((string)oDataTable.GetValue("BankCountr", 0)).ToString().Trim();
                                // The Col10 value is built as bank code, a pipe and bank country,
                                // for example BankCode 1234 and BankCountr AB give "1234|AB".
                                sBankCode = sBankCode + "|" + sBankCountr;
                                string sDflIBAN = ((string)oDataTable.GetValue("DflIBAN", 0)).ToString().Trim();
                                // In Z/G currency mode, Col10 and the IBAN column Col4_1 are
                                // filled only when the partner has a default IBAN. Otherwise Col10
                                // and Col4 are filled only when a default account exists, so a
                                // partner without one leaves both cells unchanged.
                                if (callaza_i_bZahrMet || callaza_i_bVseobMet)
                                {
                                    if (sDflIBAN != "")
                                    {
                                        callaza_i_clsMatrixFakt.CALLAZA_m_SetCellValue("Col10", pVal.Row, sBankCode);
                                        callaza_i_clsMatrixFakt.CALLAZA_m_SetCellValue("Col4_1", pVal.Row, sDflIBAN);
                                    }
                                }
                                else
                                {
                                    if (sDflAccount != "")
                                    {
                                        callaza_i_clsMatrixFakt.CALLAZA_m_SetCellValue("Col10", pVal.Row, sBankCode);
                                        callaza_i_clsMatrixFakt.CALLAZA_m_SetCellValue("Col4", pVal.Row, sDflAccount);
                                    }
                                }

                            }
                            catch
                            {
                            }
                            finally
                            {
                                // The matrix is refreshed in finally so that cells already written
                                // show even when a later value read fails.
                                base.CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrixFakt).Update();
                            }
                        }
                        break;
                }
            }
            catch { }
            base.CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Col8 leaving focus recomputes the CALLAZA_ESUM total. Col3 leaving focus on the last row
        /// with text appends a new row and focuses its Col10, which keeps a blank row at the end
        /// for the next entry.
        /// </summary>
        protected override void CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if(pVal.Row>0 && pVal.ItemUID == callaza_i_sMatrixFakt)
                {
                    switch(pVal.ColUID)
                    {
                        case "Col8":
                            decimal dSumInvoice = this.CALLAZA_m_GetSelectedInvoicesValue();
                            // The decimal total is turned into text, converted from SQL to SAP
                            // number format and written to the total field.
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_ESUM", CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dSumInvoice.ToString()));
                            break;
                        
                        case "Col3": // pridani noveho radku
                            if (pVal.Row == callaza_i_sboMatrixFakt.RowCount && callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col3", pVal.Row) != "")
                            {
                                callaza_i_sboMatrixFakt.AutoResizeColumns();
                                callaza_i_clsMatrixFakt.CALLAZA_m_AddRow();
                                callaza_i_sboMatrixFakt.Columns.Item("Col10").Cells.Item(callaza_i_sboMatrixFakt.RowCount).Click();

                            }
                            break;
                    }
                }
            }
            catch { }
            base.CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Only a click on Col0 of a real row is remembered; clicks on other columns leave the
        /// stored row unchanged.
        /// </summary>
        protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case callaza_i_sMatrixFakt:
                        if (pVal.Row > 0 && pVal.ColUID == "Col0")
                        {
                            this.callaza_i_iMatrixRowFakt = pVal.Row;
                        }
                        break;
                }
            }
            catch { }
            base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Item "3" runs the whole export: the total is refreshed, the row count is checked, the
        /// method is validated, every row is validated, a demo check runs, rows are inserted, and
        /// the file is created after confirmation. Item "4" closes the form. Any exception is shown
        /// in a message box and the base handler still runs.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "3":
                        decimal dSumInvoice = this.CALLAZA_m_GetSelectedInvoicesValue();
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_ESUM", CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dSumInvoice.ToString()));
                        bool bEnoughRows = true;
                        bool bLastRowEmpty = false;
                        // The last row counts as blank when it has no Col3 text or when the matrix
                        // has no rows at all.
                        if (callaza_i_sboMatrixFakt.RowCount == 0 || CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrixFakt, "Col3", callaza_i_sboMatrixFakt.RowCount) == "")
                        {
                            bLastRowEmpty = true;
                        }

                        // At least one filled row is required. One row that is blank fails the
                        // check, two rows whose last one is blank pass it, and one filled row
                        // passes it. Blank rows before the last are left to the per-row
                        // validation.
                        if (bLastRowEmpty && callaza_i_sboMatrixFakt.RowCount < 2 || !bLastRowEmpty && callaza_i_sboMatrixFakt.RowCount < 1)
                        {
                            bEnoughRows = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_02");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                        // The method check shows its own messages and only reports pass or fail
                        // here; it is passed the CALLAZA_EMET item value.
                        if (!this.CALLAZA_m_SpecificValidationM(base.CALLAZA_p_Items["CALLAZA_EMET"].CALLAZA_p_ValueConverted))
                        {
                            bEnoughRows = false;
                        }
                        if (bEnoughRows)
                        {
                            // The blank trailing row is deleted before the per-row checks so that
                            // it does not produce missing-value errors.
                            if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrixFakt, "Col3", callaza_i_sboMatrixFakt.RowCount) == "")
                            {
                                callaza_i_sboMatrixFakt.DeleteRow(callaza_i_sboMatrixFakt.RowCount);
                            }
                            // All row errors are collected first and then shown in one message,
                            // each entry already starting with a line break and the row number.
                            ArrayList arrErrors = new ArrayList();
                            for (int iRow = 1; iRow <= callaza_i_sboMatrixFakt.RowCount; iRow++)
                            {
                                this.CALLAZA_m_ProcessEnabled(iRow, ref arrErrors);
                            }
                            if (arrErrors.Count > 0)
                            {
                                bEnoughRows = false;
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_03");
                                foreach (string sErrMsg in arrErrors)
                                {
                                    callaza_i_sErrMsg = callaza_i_sErrMsg + sErrMsg;
                                }
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                        if (bEnoughRows)
                        {
                            //21.01.2015 Nova kontrola pro zapnutou DEMO verzi AddOnu
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_i_sErrMsg))
                            {
                            // PrepareDataToBank has already inserted the rows under a new series
                            // before the user is asked. Yes creates the file; No deletes the rows
                            // of that series again.
                            if (this.CALLAZA_m_PrepareDataToBank())
                            {
                                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                                if (base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                                {
                                    string sKonstanta = "";
                                    // For C04O and C05O a value is cut out of CALLAZA_EUCET: the
                                    // text before "/", then the text after the first "-",
                                    // left-padded with zeros to 10 characters. "19-123456/0800"
                                    // gives "0000123456". A value without "/" makes Substring
                                    // throw, and the outer catch shows the message.
                                    if (callaza_i_sStrOut == "C04O" || callaza_i_sStrOut == "C05O")
                                    {
                                        sKonstanta = base.CALLAZA_p_Items["CALLAZA_EUCET"].CALLAZA_p_ValueConverted;
                                        sKonstanta = sKonstanta.Substring(0, sKonstanta.IndexOf("/"));
                                        if (sKonstanta.IndexOf("-") > -1)
                                        {
                                            sKonstanta = sKonstanta.Substring(sKonstanta.IndexOf("-") + 1);
                                        }
                                        sKonstanta = sKonstanta.PadLeft(10, '0');
                                    }
                                        bool bFileEmpty = false;
                                        // The file call receives the method, the grouping flag,
                                        // the fixed kind "PZP", the structure code, the series and
                                        // the cut-out value. Its result overwrites bEnoughRows,
                                        // which then gates both prints, and bFileEmpty tells
                                        // whether anything was written.
                                        bEnoughRows = CALLAZA_p_Bussiness.CALLAZA_m_CreateFileToBank(callaza_i_sMet, callaza_i_clsFVPZP.CALLAZA_p_FormParams["CALLAZA_HGRP"].ToString() == "Y", "PZP", callaza_i_sStrOut, callaza_i_sSeries, sKonstanta, out bFileEmpty);
                                    // The prints start after the file call. The advice print
                                    // blocks until the order print thread has finished, because
                                    // both share the report fields.
                                    if (callaza_i_bPrPap)
                                    {
                                        if (bEnoughRows)
                                        {
                                            this.CALLAZA_m_TlacPrikaz(callaza_i_sSeries);
                                        }
                                    }
                                            if (callaza_i_clsFVPZP.CALLAZA_p_FormParams["CALLAZA_HGRP"].ToString() == "Y" && callaza_i_bPA)
                                    {
                                        if (bEnoughRows)
                                        {
                                            this.CALLAZA_m_TlacPlatAviza(callaza_i_sSeries);
                                        }
                                    }
                                    // An empty file deletes the series rows and keeps the form
                                    // open. Otherwise the form closes, whether or not the file
                                    // call returned true.
                                    if (bFileEmpty)
                                    {
                                        if (callaza_i_sSeries != "")
                                        {
                                            // The delete template takes the series as its first
                                            // parameter and a fixed "0" as its second.
                                            string sSqlDel = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter1", callaza_i_sSeries);
                                            sSqlDel = sSqlDel.Replace("callaza_parameter2", "0");
                                            CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSqlDel);
                                        }
                                    }
                                    else
                                    {
                                            base.CALLAZA_p_SboForm.Close();
                                    }
                                }
                                else
                                {
                                    if (callaza_i_sSeries != "")
                                    {
                                        string sSqlDel = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter1", callaza_i_sSeries);
                                        sSqlDel = sSqlDel.Replace("callaza_parameter2", "0");
                                        CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSqlDel);
                                    }
                                }
                            }
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                        break;

                    case "4": // Cancel Button
                        base.CALLAZA_p_SboForm.Close();
                        break;
                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion
        #region private methods
        /// <summary>
        /// Reads the parent's settings, loads the form record with the method and the CALLAZA_CMEN
        /// currency, and derives the structure code and currency type. It then clears and sets up
        /// the matrix columns, binds the choose-from-list, adds the first row and sets OK mode. Any
        /// failure is shown in a message box and leaves the form partly set up.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar icons are switched off for this form.
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                string sLocalCurrency = CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;
                callaza_i_sMet = callaza_i_clsFVPZP.CALLAZA_p_FormParams["CALLAZA_CMET"].ToString();
                callaza_i_sDSpl = callaza_i_clsFVPZP.CALLAZA_p_FormParams["CALLAZA_EDSPL"].ToString();
                callaza_i_bPrPap = callaza_i_clsFVPZP.CALLAZA_p_FormParams["CALLAZA_HPRP"].ToString() == "Y" ? true : false;
                callaza_i_bPA = callaza_i_clsFVPZP.CALLAZA_p_FormParams["CALLAZA_HPA"].ToString() == "Y" ? true : false;

                // The form query takes the method as its first parameter and the parent's
                // CALLAZA_CMEN value as its second. MoveFirst places the items on the first record
                // so that CALLAZA_ESTR and CALLAZA_EMEN can be read.
                string sSql = callaza_i_sSelectForm.Replace("callaza_parameter1", callaza_i_sMet);
                sSql = sSql.Replace("callaza_parameter2", callaza_i_clsFVPZP.CALLAZA_p_FormParams["CALLAZA_CMEN"].ToString());
                base.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(sSql);
                base.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

                callaza_i_sStr = base.CALLAZA_p_Items["CALLAZA_ESTR"].CALLAZA_p_ValueConverted;
                // CALLAZA_ESTR is split on ";" into a form code and a bank code; "K01;0100" gives
                // FormCodeO "K01" and BankCode "0100". A value with fewer than two parts makes the
                // index throw.
                string[] arrStr = callaza_i_sStr.Split(new char[] { ';' });
                callaza_i_htStr.Add("FormCodeO", arrStr[0]);
                callaza_i_htStr.Add("BankCode", arrStr[1]);
                callaza_i_htStr.Add("FormCodeI", "");

                callaza_i_sStrOut = "";
                callaza_i_sStrOut += callaza_i_htStr["FormCodeO"].ToString();
                // A char appended to a string adds that single letter, giving for example "K01O".
                callaza_i_sStrOut += 'O';


                // The currency type query is keyed by structure code and bank code. Its first
                // value is stored as CurrType, and besides "Z" and "G", the value "T" is what
                // PrepareDataToBank compares against.
                sSql = callaza_i_sSelectCurrType.Replace("callaza_parameter1", callaza_i_sStrOut);
                sSql = sSql.Replace("callaza_parameter2", callaza_i_htStr["BankCode"].ToString());
                string sCurrType = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSql);
                callaza_i_htStr.Add("CurrType", sCurrType);
                callaza_i_bZahrMet = sCurrType == "Z";
                callaza_i_bVseobMet = sCurrType == "G";
                // The matrix is cleared before any row is added, so no rows from the form
                // definition are left over.
                callaza_i_clsMatrixFakt = base.CALLAZA_p_Matrixes[callaza_i_sMatrixFakt];
                callaza_i_sboMatrixFakt = callaza_i_clsMatrixFakt.CALLAZA_p_SboMatrix;
                callaza_i_clsMatrixFakt.CALLAZA_m_Clear();


                // The bank code combo in Col10 gets its allowed values from the VV_Banky template.
                sSql = this.callaza_i_sSelectVV_Banky;
                base.CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrixFakt, "Col10", sSql, false);

                // The first group of codes hides Col9. The second shows it and loads its allowed
                // values from the charges template with the structure code filled in. Codes in
                // neither group keep Col9 as the form defines it.
                Column objColCHG = callaza_i_sboMatrixFakt.Columns.Item("Col9");
                // uprava viditelnosti sloupce s typem poplatku
                switch (callaza_i_sStrOut)
                {
                    case "K01O":
                    case "G01O":
                    case "V01O":
                    case "M01O":
                    case "M03O":
                    case "A01O":
                    case "C01O":
                    case "D01O":
                    case "C04O":
                        objColCHG.Visible = false;
                        break;
                    case "G02O":
                    case "G03O":
                    case "V02O":
                    case "M02O":
                    case "M04O":
                    case "C02O":
                    case "D02O":
                    case "C03O":
                    case "S01O":
                    case "C05O":
                    case "S02O":
                    case "G04O":
                    case "C06O":
                    case "C07O":
                    case "S03O":
                        objColCHG.Visible = true;
                        sSql = this.callaza_i_sSelectVV_Charges.Replace("callaza_parameter", callaza_i_sStrOut);
                        base.CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrixFakt, "Col9", sSql, false);
                        sSql = this.callaza_i_sSelectVV_Charges_Dflt.Replace("callaza_parameter", callaza_i_sStrOut);
                        break;
                }


                // Exactly one of Col4 and Col4_1 is visible: Col4_1 in Z/G mode, Col4 otherwise.
                callaza_i_sboMatrixFakt.Columns.Item("Col4").Visible = !(callaza_i_bZahrMet || callaza_i_bVseobMet);
                callaza_i_sboMatrixFakt.Columns.Item("Col4_1").Visible = !callaza_i_sboMatrixFakt.Columns.Item("Col4").Visible;

                // Omezeni delky poznamky
                switch (callaza_i_sStrOut)
                {
                    case "K01O":
                    case "G01O":
                    case "G02O":
                    case "G03O":
                    case "V01O":
                    case "V02O":
                    case "M01O":
                    case "M03O":
                    case "M02O":
                    case "M04O":
                    case "A01O":
                    case "C01O":
                    case "C02O":
                    case "D02O":
                    case "C03O":
                    case "S01O":
                    case "C04O":
                    case "C05O":
                    case "S02O":
                    case "G04O":
                    case "C06O":
                    case "C07O":
                    case "S03O":
                        _iPoznMaxLength = 35;
                        break;
                    case "D01O":
                        _iPoznMaxLength = 20;
                        break;
                    default:
                        _iPoznMaxLength = 0;
                        callaza_i_sboMatrixFakt.Columns.Item("Col11").Visible = false;
                        break;
                }

                // Columns are fitted before the choose-from-list is bound to Col2, with object
                // type "2" and the condition that CardCode is not null.
                callaza_i_sboMatrixFakt.AutoResizeColumns();
                callaza_i_sboCFL_KOD = base.CALLAZA_m_SetCFL_Column(base.CALLAZA_p_SboForm, callaza_i_sMatrixFakt, "Col2", "CALLAZA_CFL_KOD", "2", "CardCode",
                    BoConditionOperation.co_NOT_NULL, "CardCode");
                // One empty row is added and its Col3 is clicked so the user can start typing at
                // once.
                callaza_i_clsMatrixFakt.CALLAZA_m_AddRow();
                callaza_i_sboMatrixFakt.Columns.Item("Col3").Cells.Item(1).Click();


                callaza_i_sMenuCALLAZA_1292 = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_01");
                callaza_i_sMenuCALLAZA_1293 = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_02");
                // The form is selected only when it is not already selected, and then switched to
                // OK mode.
                if (!base.CALLAZA_p_SboForm.Selected)
                {
                    base.CALLAZA_p_SboForm.Select();
                }
                base.CALLAZA_m_ModeOk();
            }
            catch (Exception ex)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }
        /// <summary>
        /// Places the total field under Col8. Its width copies Col8, and its left edge is the
        /// matrix left plus the widths of Col0, Col1, Col2, Col3, Col10, the visible account
        /// column, Col5, Col6 and Col7.
        /// </summary>
        private void CALLAZA_m_ArrangeESUM()
        {
            try
            {
                CALLAZA_p_Items["CALLAZA_ESUM"].CALLAZA_p_SboItem.Width = callaza_i_sboMatrixFakt.Columns.Item("Col8").Width;
                int iPos = callaza_i_clsMatrixFakt.CALLAZA_p_SboItem.Left + callaza_i_sboMatrixFakt.Columns.Item("Col0").Width + callaza_i_sboMatrixFakt.Columns.Item("Col1").Width + 
                    callaza_i_sboMatrixFakt.Columns.Item("Col2").Width + callaza_i_sboMatrixFakt.Columns.Item("Col3").Width + callaza_i_sboMatrixFakt.Columns.Item("Col10").Width +
                    callaza_i_sboMatrixFakt.Columns.Item(callaza_i_bZahrMet || callaza_i_bVseobMet ? "Col4_1" : "Col4").Width + 
                    callaza_i_sboMatrixFakt.Columns.Item("Col5").Width + callaza_i_sboMatrixFakt.Columns.Item("Col6").Width + callaza_i_sboMatrixFakt.Columns.Item("Col7").Width; ;
                // Clamps the field inside the form with a 5-pixel margin. With left 610, width 80
                // and client width 650, 610+80+5 = 695 exceeds 650, so left becomes 650-80-5 =
                // 565.
                if(iPos + base.CALLAZA_p_Items["CALLAZA_ESUM"].CALLAZA_p_SboItem.Width + 5 > base.CALLAZA_p_SboForm.ClientWidth)
                {
                    iPos = base.CALLAZA_p_SboForm.ClientWidth - base.CALLAZA_p_Items["CALLAZA_ESUM"].CALLAZA_p_SboItem.Width - 5;
                }
                base.CALLAZA_p_Items["CALLAZA_ESUM"].CALLAZA_p_SboItem.Left = iPos;
            }
            catch { }
        }
        /// <summary>
        /// Runs every check for one row and appends each failure as "\n#" plus the row number plus
        /// the localized text, so one row can add several errors. Any exception is rethrown, and
        /// the export handler's catch shows it.
        /// </summary>
        private void CALLAZA_m_ProcessEnabled(int callaza_a_iRow, ref ArrayList callaza_a_alErrors)
        {
            try
            {
                //0- pokud na radku neni nazev banky/osoby, erorr message
                string sCompanyName = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col3", callaza_a_iRow).Trim();
                if (sCompanyName == "")
                {
                    callaza_a_alErrors.Add("\n#" + callaza_a_iRow.ToString() + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessEnabled_01"));
                }
                //1- pokud je prazdny kod banky erorr message
                string sAccountNumber = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col10", callaza_a_iRow).Trim();
                if (sAccountNumber == "")
                {
                    callaza_a_alErrors.Add("\n#" + callaza_a_iRow.ToString() + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessEnabled_10"));
                }


                //2- pokud je zahranicni platba a je prazdny IBAN erorr message
                //3- pokud je tuzemsky prevod a je prazdny cislo uctu erorr message
                if (callaza_i_bZahrMet || callaza_i_bVseobMet)
                {
                    sAccountNumber = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col4_1", callaza_a_iRow).Trim();
                    if (sAccountNumber == "")
                    {
                        callaza_a_alErrors.Add("\n#" + callaza_a_iRow.ToString() + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessEnabled_02"));
                    }
                }
                else
                {
                    sAccountNumber = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col4", callaza_a_iRow).Trim();
                    if (sAccountNumber == "")
                    {
                        callaza_a_alErrors.Add("\n#" + callaza_a_iRow.ToString() + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessEnabled_03"));
                    }
                    else if (!CALLAZA_p_Bussiness.CALLAZA_m_CheckModulo11(CALLAZA_p_Bussiness.CALLAZA_m_GetPrefixAndAccountFromComplex(sAccountNumber)))
                    {
                        callaza_a_alErrors.Add("\n#" + callaza_a_iRow.ToString() + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessEnabled_04"));
                    }
                }

                //4- overeni VS,KS,SS
                sAccountNumber = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col5", callaza_a_iRow).Trim();
                if (!CALLAZA_p_Bussiness.CALLAZA_m_IsVariableSymbolValid(ref sAccountNumber, 10, false))
                {
                    callaza_a_alErrors.Add("\n#" + callaza_a_iRow.ToString() + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessEnabled_05"));
                }
                sAccountNumber = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col6", callaza_a_iRow).Trim();
                if (!CALLAZA_p_Bussiness.CALLAZA_m_IsVariableSymbolValid(ref sAccountNumber, 4, false) && sAccountNumber.Trim() != "")
                {
                    callaza_a_alErrors.Add("\n#" + callaza_a_iRow.ToString() + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessEnabled_06"));
                }
                sAccountNumber = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col7", callaza_a_iRow).Trim();
                if (!CALLAZA_p_Bussiness.CALLAZA_m_IsVariableSymbolValid(ref sAccountNumber, 10, false) && sAccountNumber.Trim() != "")
                {
                    callaza_a_alErrors.Add("\n#" + callaza_a_iRow.ToString() + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessEnabled_07"));
                }


                //5- pokud je castka 0 erorr message
                decimal dSumInvoice = base.CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col8", callaza_a_iRow)));
                if (dSumInvoice <= 0)
                {
                    callaza_a_alErrors.Add("\n#" + callaza_a_iRow.ToString() + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessEnabled_08"));
                }
                //delka poznamky
                sAccountNumber = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col11", callaza_a_iRow).Trim();
                // The trimmed Col11 length is compared with the limit chosen at load; with limit
                // 20, a 21-character text fails and the message gets 20 in place of %par1%.
                if (sAccountNumber.Length > _iPoznMaxLength)
                {
                    callaza_a_alErrors.Add("\n#" + callaza_a_iRow.ToString() + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessEnabled_11").Replace("%par1%", _iPoznMaxLength.ToString()));
                }

                //6- pokud je prazdny typ poplatku u vybranych metod erorr message 
                switch (callaza_i_sStrOut)
                {
                    case "G02O":
                    case "G03O":
                    case "V02O":
                    case "M02O":
                    case "M04O":
                    case "C02O":
                    case "D02O":
                    case "C03O":
                    case "S01O":
                    case "C05O":
                    case "S02O":
                    case "G04O":
                    case "C06O":
                    case "C07O":
                    case "S03O":
                        if (callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col9", callaza_a_iRow).Trim() == "")
                        {
                            callaza_a_alErrors.Add("\n#" + callaza_a_iRow.ToString() + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessEnabled_09"));
                        }
                        break;



                }
                // The partner check runs last, so its errors follow the general ones for the same
                // row.
                this.CALLAZA_m_SpecificValidation(callaza_a_iRow, ref callaza_a_alErrors);
            }

            catch (Exception ex) { throw ex; }
        }

        /// <summary>
        /// For Z/G mode or C06O, the Col10 value is looked up with the partner template and the
        /// first value is kept. Only S01O, S02O, C06O and S03O turn an empty result into an error;
        /// for other codes the lookup result is not used.
        /// </summary>
        private void CALLAZA_m_SpecificValidation(int callaza_a_iRow, ref ArrayList callaza_a_alErrors)
        {
            try
            {

                ArrayList arrSpecErrors = new ArrayList();
                string sCompanyName = "";
                if (callaza_i_bZahrMet || callaza_i_bVseobMet || callaza_i_sStrOut == "C06O")
                {
                    //7- overit, ze ucet patri klientovi
                    string sAccountCode = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col10", callaza_a_iRow);
                    string sSql = callaza_i_sSelectValidPartner.Replace("callaza_parameter1", sAccountCode);
                    sCompanyName = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSql);
                }
                switch (callaza_i_sStrOut)
                {
                    case "S01O":
                    case "S02O":
                    case "C06O":
                    case "S03O":
                        if (sCompanyName == "")
                        {
                            arrSpecErrors.Add("CALLAZA_m_SpecificValidation_01");
                        }
                        break;
                }

                // The keys gathered above are turned into localized texts with the same row prefix
                // as the general checks.
                if (arrSpecErrors.Count > 0)
                {
                    foreach (string sErrMsg in arrSpecErrors)
                    {
                        callaza_a_alErrors.Add("\n#" + callaza_a_iRow.ToString() + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, sErrMsg));
                    }
                }
            }
            catch (Exception ex) { throw ex; }
        }
        /// <summary>
        /// Checks the method once for the whole export, by structure code. Six codes need a
        /// non-empty first value from the method query. S01O, S02O and S03O need a swift and an
        /// iban in the first row and EUR as the CALLAZA_EMEN currency, and no row at all gives its
        /// own message. Codes not listed pass without a query.
        /// </summary>
        private bool CALLAZA_m_SpecificValidationM(string callaza_a_sMet)
        {
            bool bIsValided = true;
            System.Data.DataTable oMET = null;
            try
            {
                ArrayList arrSpecErrors = new ArrayList();
                string sSql = "";
                string sSwift = "";
                switch (callaza_i_sStrOut)
                {
                    case "M02O":
                    case "M04O":
                    case "D02O":
                    case "C03O":
                    case "C06O":
                    case "C07O":
                        sSql = this.callaza_i_sSelectValidMe2.Replace("callaza_parameter", callaza_a_sMet);
                        sSwift = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSql);
                        if (sSwift == "")
                        {
                            arrSpecErrors.Add("CALLAZA_m_SpecificValidationM_02");
                        }
                        break;
                    case "S01O":
                    case "S02O":
                    case "S03O":
                        sSql = this.callaza_i_sSelectValidMe2.Replace("callaza_parameter", callaza_a_sMet);
                        oMET = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSql);
                        if (oMET !=null && oMET.Rows.Count > 0)
                        {
                            if (oMET.Rows[0]["swift"].ToString() == "")
                            {
                                arrSpecErrors.Add("CALLAZA_m_SpecificValidationM_02");
                            }
                            if (oMET.Rows[0]["iban"].ToString() == "")
                            {
                                arrSpecErrors.Add("CALLAZA_m_SpecificValidationM_03");
                            }
                            if (base.CALLAZA_p_Items["CALLAZA_EMEN"].CALLAZA_p_ValueConverted != "EUR")
                            {
                                arrSpecErrors.Add("CALLAZA_m_SpecificValidationM_05");
                            }
                        }
                        else
                        {
                            bIsValided = false;
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SpecificValidationM_04");
                            base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                        break;
                }
                // Collected problems are shown in one message, the header text followed by one
                // line each, and the method counts as invalid.
                if (arrSpecErrors.Count > 0)
                {
                    bIsValided = false;
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SpecificValidationM_01");
                    foreach (string sErrMsg in arrSpecErrors)
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg + "\n" + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, sErrMsg);
                    }
                    base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                // The table is released in finally, so this also runs when it was never loaded and
                // is still null.
                CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(oMET);
            }
            return bIsValided;
        }
        /// <summary>
        /// Adds up the Col8 edit values of all rows, for example 100 and 250.50 give 350.50. If
        /// reading a cell throws, the sum so far is returned without any message.
        /// </summary>
        private decimal CALLAZA_m_GetSelectedInvoicesValue()
        {
            decimal dInvoiceValue = 0;
            try
            {
                EditText objValueEdit;
                Cells objValueCells = callaza_i_sboMatrixFakt.Columns.Item("Col8").Cells;
                for (int iRow = 1; iRow <= callaza_i_sboMatrixFakt.RowCount; iRow++)
                {
                    objValueEdit = (EditText)objValueCells.Item(iRow).Specific;
                    dInvoiceValue = dInvoiceValue + CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(objValueEdit.Value);
                }
            }
            catch
            { }
            return dInvoiceValue;
        }
        /// <summary>
        /// Returns true only when every row was inserted and committed under a new series. Before
        /// that it may ask the user about a currency mismatch, and it returns false on a refusal, a
        /// procedure error or an empty series. Every failure after allocation clears
        /// callaza_i_sSeries.
        /// </summary>
        private bool CALLAZA_m_PrepareDataToBank()
        {
            bool bDataPrepared = false;
            try
            {
                bool bIsValid = true;
                string sCurrTypeD = callaza_i_htStr["CurrType"].ToString();
                // The form currency counts as "T" when it equals the add-on's local currency and
                // as "Z" otherwise. A mismatch with CurrType "T" or "Z" asks for confirmation with
                // a different text each; CurrType "G" never asks.
                string sAddOnCurrency = base.CALLAZA_p_Items["CALLAZA_EMEN"].CALLAZA_p_ValueConverted == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency ? "T" : "Z";
                if (sAddOnCurrency != sCurrTypeD && sCurrTypeD == "T")
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_PrepareDataToBank_04");
                    bIsValid = base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1;
                }
                else if (sAddOnCurrency != sCurrTypeD && sCurrTypeD == "Z")
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_PrepareDataToBank_03");
                    bIsValid = base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1;
                }
                if (!bIsValid)
                {
                    return bDataPrepared;
                }

                EditText objDataEdit;
                ComboBox objDataCombo;
                int iGrouped = 0;
                // The Grouped placeholder gets 1 when the parent's CALLAZA_HGRP is "Y" and 0
                // otherwise.
                if (callaza_i_clsFVPZP.CALLAZA_p_FormParams["CALLAZA_HGRP"].ToString() == "Y")
                {
                    iGrouped = 1;
                }
                else
                {
                    iGrouped = 0;
                }

                string sEmplCurr = base.CALLAZA_p_Items["CALLAZA_EMEN"].CALLAZA_p_ValueConverted;
                // The account for the AccountF placeholder is the method's account number, a slash
                // and the bank code from CALLAZA_ESTR.
                string sAccountF = CALLAZA_p_Bussiness.CALLAZA_m_GetAccountNumber(callaza_i_sMet) + "/" + callaza_i_htStr["BankCode"].ToString();
                string sVS, sUC, sSS, sCardCode, sBankCode,sAccount, sCardName, sDateReq, sCharges, sPozn, sSql, sAmount, sDatePayment;
                // These fixed values fill the InvType, DocNum and DocEntry placeholders in every
                // row.
                string sInvType = "XX", sDocNum = "0" , sDocEntry = "0";
                int iUserSign = ((SAPbobsCOM.Company)base.CALLAZA_p_SboCompany).UserSignature;
                string sDateProcess = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                bIsValid = true;
                ArrayList arrSQLCommands = new ArrayList();
                // Builds one insert statement per row from the cell texts. Apostrophes are doubled
                // in CardCode, account, IBAN and Col11, and CardName goes through
                // CALLAZA_m_GetStringAsSqlString. The Series placeholder is left for after
                // allocation.
                for (int iRow = 1; iRow <= callaza_i_sboMatrixFakt.RowCount; iRow++)
                {
                    objDataEdit = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col2").Cells.Item(iRow).Specific;
                    sCardCode = objDataEdit.String.Replace("'", "''");
                    objDataEdit = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col3").Cells.Item(iRow).Specific;
                    sCardName = CALLAZA_p_Bussiness.CALLAZA_m_GetStringAsSqlString(objDataEdit.String);
                    objDataCombo = (ComboBox)callaza_i_sboMatrixFakt.Columns.Item("Col10").Cells.Item(iRow).Specific;
                    // A combo with no selected value makes Selected.Value throw here, before any
                    // transaction has started, and the catch shows the message.
                    sBankCode = objDataCombo.Selected.Value;
                    objDataEdit = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col4").Cells.Item(iRow).Specific;
                    sAccount = objDataEdit.String.Replace("'", "''");
                    // The Col4_1 value read into sDateReq is what fills the IBAN placeholder,
                    // while the DateReq placeholder takes callaza_i_sDSpl.
                    objDataEdit = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col4_1").Cells.Item(iRow).Specific;
                    sDateReq = objDataEdit.String.Replace("'", "''");
                    objDataEdit = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col5").Cells.Item(iRow).Specific;
                    // Symbols are left-padded with zeros: "123" in Col5 becomes "0000000123", and
                    // an empty Col6 becomes "0000".
                    sVS = objDataEdit.String.PadLeft(10, '0');
                    objDataEdit = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col6").Cells.Item(iRow).Specific;
                    sUC = objDataEdit.String.PadLeft(4, '0');
                    objDataEdit = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col7").Cells.Item(iRow).Specific;
                    sSS = objDataEdit.String.PadLeft(10, '0');
                    objDataEdit = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col8").Cells.Item(iRow).Specific;
                    sAmount = objDataEdit.String;
                    // Col9 is only read while it is visible; otherwise the Charges placeholder
                    // gets an empty text.
                    if (callaza_i_sboMatrixFakt.Columns.Item("Col9").Visible)
                    {
                        objDataCombo = (ComboBox)callaza_i_sboMatrixFakt.Columns.Item("Col9").Cells.Item(iRow).Specific;
                        sCharges = objDataCombo.Selected.Value;
                    }
                    else
                    {
                        sCharges = "";
                    }
                    sDatePayment = callaza_i_sDSpl;
                    objDataEdit = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col11").Cells.Item(iRow).Specific;
                    sPozn = objDataEdit.String.Replace("'", "''");

                    sSql = this.callaza_i_sSelectInsertBABO1;
                    sSql = sSql.Replace("callaza_parameter(CardCode)", sCardCode);
                    sSql = sSql.Replace("callaza_parameter(CardName)", sCardName);
                    sSql = sSql.Replace("callaza_parameter(VarSym)", sVS);
                    sSql = sSql.Replace("callaza_parameter(ConsSym)", sUC);
                    sSql = sSql.Replace("callaza_parameter(SpecSym)", sSS);
                    sSql = sSql.Replace("callaza_parameter(BankCode)", sBankCode);
                    sSql = sSql.Replace("callaza_parameter(Account)", sAccount);
                    sSql = sSql.Replace("callaza_parameter(DocCur)", sEmplCurr);
                    sSql = sSql.Replace("callaza_parameter(DocNum)", sDocNum);
                    // Amount and AmountS both get the same amount converted to SQL number format.
                    sSql = sSql.Replace("callaza_parameter(Amount)", CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(sAmount));
                    sSql = sSql.Replace("callaza_parameter(AmountS)", CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(sAmount));
                    sSql = sSql.Replace("callaza_parameter(InvType)", sInvType);
                    sSql = sSql.Replace("callaza_parameter(Grouped)", iGrouped.ToString());
                    sSql = sSql.Replace("callaza_parameter(AccountF)", sAccountF);
                    sSql = sSql.Replace("callaza_parameter(DueDate)", sDatePayment);
                    sSql = sSql.Replace("callaza_parameter(Charges)", sCharges);
                    sSql = sSql.Replace("callaza_parameter(DocEntry)", sDocEntry);
                    sSql = sSql.Replace("callaza_parameter(UserSign)", iUserSign.ToString());
                    sSql = sSql.Replace("callaza_parameter(Date)", sDateProcess);
                    sSql = sSql.Replace("callaza_parameter(PayMethCod)", callaza_i_sMet);
                    sSql = sSql.Replace("callaza_parameter(IBAN)", sDateReq);
                    sSql = sSql.Replace("callaza_parameter(DateReq)", callaza_i_sDSpl);
                    sSql = sSql.Replace("callaza_parameter(Pozn)", sPozn);

                    arrSQLCommands.Add(sSql);
                }
                callaza_i_sSeries = "";
                
                // The allocation procedure name is "sp_" plus the add-on's namespace prefix and
                // code plus "_AllocateBABO1", and its one argument is the number of statements.
                ArrayList arrFce = new ArrayList();
                arrFce.Add(arrSQLCommands.Count);
                CALLAZA_ResultSP clsResultFce = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_AllocateBABO1", arrFce);
                if (clsResultFce.CALLAZA_p_IsError)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsResultFce.CALLAZA_p_ErrorMsg, 1, "", "", "");
                    return bDataPrepared;
                }
                // A result row with CALLAZA_LogErrCode "0" supplies the series; any other code
                // shows CALLAZA_ErrMsg and stops. An empty result table leaves the series empty,
                // and the next check returns false without a message.
                if (clsResultFce.CALLAZA_p_ResultTable.Rows.Count > 0)
                {
                    if (clsResultFce.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrCode"].ToString() == "0")
                    {
                        callaza_i_sSeries = clsResultFce.CALLAZA_p_ResultTable.Rows[0]["series"].ToString();
                    }
                    else
                    {
                        callaza_i_sErrMsg = clsResultFce.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_ErrMsg"].ToString();
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        return bDataPrepared;
                    }
                }

                if (callaza_i_sSeries == "")
                {
                    return bDataPrepared;
                }
                // All inserts share one company transaction. The first failed statement clears the
                // series, rolls back and shows its error, so either every row is stored or none
                // is.
                base.CALLAZA_p_SboCompany.StartTransaction();
                foreach (string sSqlCommand in arrSQLCommands)
                {
                    sSql = sSqlCommand.Replace("callaza_parameter(Series)", callaza_i_sSeries);

                    if (!CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSql, out callaza_i_sErrMsg))
                    {
                        callaza_i_sSeries = "";
                        base.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                        base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        return bDataPrepared;
                    }
                }
                base.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                bDataPrepared = true;
            }
            catch (System.Exception ex) 
            {
                // Any exception clears the series, and rolls back only when a transaction is open,
                // since it can be thrown before StartTransaction.
                callaza_i_sSeries = "";
                if (CALLAZA_p_SboCompany.InTransaction)
                {
                    base.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                }
                base.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            return bDataPrepared;
        }
        /// <summary>
        /// Adds a row through the wrapper and clicks Col3 of the new last row so typing continues
        /// there. Errors are rethrown to the row-add handler.
        /// </summary>
        private void CALLAZA_m_AddEmptyUserMatrixRow()
        {
            Matrix objMatrixFakt = callaza_i_sboMatrixFakt;
            CALLAZA_Matrix clsMatrixFakt = callaza_i_clsMatrixFakt;
            try
            {
                clsMatrixFakt.CALLAZA_m_AddRow();
                objMatrixFakt.Columns.Item("Col3").Cells.Item(callaza_i_sboMatrixFakt.RowCount).Click();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Deletes the row last clicked in Col0 after an OK/Cancel prompt. A row with no Col3 text
        /// or no remembered row gives the same message. After a delete, Col0 is renumbered from the
        /// deleted position: removing row 2 of 4 writes "2" and "3" into the two rows that follow.
        /// </summary>
        private void CALLAZA_m_DeleteUserMatrixRow()
        {
            Matrix objMatrixFakt = callaza_i_sboMatrixFakt;
            string sMatrixID = callaza_i_sMatrixFakt;
            int iRow = this.callaza_i_iMatrixRowFakt;
            if (iRow > 0)
            {
                try
                {
                    if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(objMatrixFakt, "Col3", iRow) != "")
                    {
                        int iResult;
                        bool bDelete = false;
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeleteMatrixRow_01");
                        iResult = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "");
                        bDelete = iResult == 1 ? true : false;
                        if (bDelete)
                        {
                            callaza_i_sboMatrixFakt.DeleteRow(iRow);
                            for (int iMrow = iRow; iMrow <= objMatrixFakt.RowCount; iMrow++)
                            {
                                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(objMatrixFakt, "Col0", iMrow, iMrow.ToString());
                            }
                            base.CALLAZA_p_SboForm.Items.Item(sMatrixID).Update();
                            // Outside add mode the form is switched to update mode after a delete.
                            if (base.CALLAZA_p_SboForm.Mode != BoFormMode.fm_ADD_MODE)
                            {
                                this.CALLAZA_m_ModeUpdate();
                            }
                        }
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeleteMatrixRow_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            else
            {
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeleteMatrixRow_02");
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
            // Selections and the remembered row are cleared on every normal exit, so the next
            // delete needs a new click; a rethrown error skips this.
            objMatrixFakt.ClearSelections();
            callaza_i_iMatrixRowFakt = 0;
        }
        /// <summary>
        /// Sets the report fields for the order print, PrikazZ in Z/G mode and PrikazT otherwise,
        /// with Series and Lng as parameters, and starts the report on a new thread. It returns
        /// without waiting for the report.
        /// </summary>
        private void CALLAZA_m_TlacPrikaz(string callaza_a_sSeries)
        {
            try
            {
                callaza_i_sRptName = "";
                callaza_i_sRptLocation = "";
                callaza_i_htRptParams = new Hashtable();
                // parametry pro process v Thread
                callaza_i_htRptParams.Add("Series", callaza_a_sSeries);
                callaza_i_htRptParams.Add("Lng", CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);
                if (callaza_i_bZahrMet || callaza_i_bVseobMet)
                {
                    callaza_i_sRptName = "PrikazZ";
                }
                else
                {
                    callaza_i_sRptName = "PrikazT";
                }

                callaza_i_tPrintThread = new System.Threading.Thread(this.CALLAZA_m_ThreadTlac);
                // The apartment state must be set before Start, because a thread that has started
                // can no longer change it.
                callaza_i_tPrintThread.SetApartmentState(System.Threading.ApartmentState.STA);
                callaza_i_tPrintThread.Start();
            }
            catch (Exception ex)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + ex.Message, 1, "", "", "");
            }
        }
        /// <summary>
        /// Waits, polling once a second, until the previous report thread has ended, then reuses
        /// the same fields for PlatAvizo. The wait runs on the caller's thread, so the export
        /// handler blocks until the first report is done.
        /// </summary>
        private void CALLAZA_m_TlacPlatAviza(string callaza_a_sSeries)
        {
            try
            {
                if (callaza_i_tPrintThread != null)
                {
                    while (callaza_i_tPrintThread.IsAlive)
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                }

                callaza_i_sRptName = "PlatAvizo";
                callaza_i_sRptLocation = "";
                callaza_i_htRptParams = new Hashtable();
                callaza_i_htRptParams.Add("Series", callaza_a_sSeries);
                callaza_i_htRptParams.Add("Lng", CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);
                callaza_i_tPrintThread = new System.Threading.Thread(this.CALLAZA_m_ThreadTlac);
                callaza_i_tPrintThread.SetApartmentState(System.Threading.ApartmentState.STA);
                callaza_i_tPrintThread.Start();
            }
            catch (Exception ex)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + ex.Message, 1, "", "", "");
            }
        }
        /// <summary>
        /// Thread body: shows the report named by the shared fields with their parameters. Its
        /// errors are shown in a message box raised from this thread.
        /// </summary>
        private void CALLAZA_m_ThreadTlac()
        {
            try
            {
                CALLAZA_ReportView reportsrv = new CALLAZA_ReportView(CALLAZA_p_AddOn);
                reportsrv.CALLAZA_m_ShowReport(callaza_i_sRptName, callaza_i_sRptLocation, callaza_i_htRptParams);

            }
            catch (Exception e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + e.Message, 1, "", "", "");
            }
        }
        #endregion
    }
}
