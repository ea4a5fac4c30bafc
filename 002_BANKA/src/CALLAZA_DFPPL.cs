/*
 * Shows a list of payable documents for one payment method and lets the user tick rows and edit
 * amounts. It then checks the ticked rows, writes them into BABO records under a newly allocated
 * series, and asks the business layer to build the bank file and optional report previews.
 * Parameters come from the parent CALLAZA_FVPPL form's CALLAZA_p_FormParams, and all SQL comes
 * from templates read once in the constructor and filled in by string replacement. The matrix
 * CALLAZA_MFAKT is mirrored by callaza_i_dtMatrixFakt: event handlers copy ticks into S_Spr,
 * amounts into S_CastUhr and charge codes into S_Popl, and the total of ticked S_CastUhr values
 * goes to CALLAZA_ESUM. Button "3" runs a fixed chain: method check, row check, demo check, data
 * preparation, confirmation, file creation, printing, and then either closing the form or deleting
 * the series rows.
 */
using System;
using System.Collections;
using System.Data;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using SAPbouiCOM;
using SAPbobsCOM;
using System.Threading;
using DataTable = System.Data.DataTable;
using Company = SAPbobsCOM.Company;

namespace CALLAZA.BANKA
{
    /// <summary>
    /// Every event override handles its own item or column first and then calls the base handler,
    /// which sets BubbleEvent. The sort-menu and row-add overrides call the base handler only while
    /// BubbleEvent is still true.
    /// </summary>
    public class CALLAZA_FDPPL : CALLAZA.Base.Form.CALLAZA_Form
    {
        //** Const
        private const string callaza_i_sMatrixFakt = "CALLAZA_MFAKT";

        //** Member variables
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Used as the form key in every CALLAZA_Lang message lookup.
        /// </summary>
        private string callaza_i_sFormName = "CALLAZA_FDPPL";
        /// <summary>
        /// Last error text, shared between methods: CALLAZA_m_MarkEnabled, CALLAZA_m_Test and
        /// CALLAZA_m_PrepareDataToBank write it, and the item-pressed handler shows the text
        /// CALLAZA_DEMO.CALLAZA_m_CheckDemo leaves in it.
        /// </summary>
        private string callaza_i_sErrMsg = String.Empty;
        /// <summary>
        /// Positions recorded on the first resize event, keyed by item UID plus _T or _L; later
        /// resize events read them back.
        /// </summary>
        private Hashtable callaza_i_htResize = new Hashtable();
        /// <summary>
        /// False until the positions above are recorded; it keeps the Hashtable.Add calls from
        /// running twice, which would throw on the duplicate keys.
        /// </summary>
        private bool callaza_i_bResize;
        
        /// <summary>
        /// Wrapper over the matrix, used for cell reads and writes; it is fetched again from
        /// CALLAZA_p_Matrixes after each refill of the matrix.
        /// </summary>
        private CALLAZA_Matrix callaza_i_clsMatrixFakt;
        private SAPbouiCOM.Matrix callaza_i_sboMatrixFakt;
        /// <summary>
        /// Matrix row n maps to table row n-1, which is why the handlers index it with Row - 1; its
        /// amount columns hold strings zero-padded to 20 characters.
        /// </summary>
        private DataTable callaza_i_dtMatrixFakt;
        /// <summary>
        /// Sorted rows from CALLAZA_m_SortTable996, copied into a new table right after the sort.
        /// </summary>
        private DataRow[] callaza_i_draMatrixFakt;
        /// <summary>
        /// UIDs of the matrix columns whose titles are sortable, gathered at load; only sorts on
        /// these columns copy the matrix back into the table.
        /// </summary>
        private ArrayList _alSortMatrix = new ArrayList();
        /// <summary>
        /// Caption of the CALLAZA_1292 context-menu entry, loaded from the language table at form
        /// load.
        /// </summary>
        private string callaza_i_sMenuCALLAZA_1292 = "";

        /// <summary>
        /// True when the currency type of the structure is "Z"; it selects the IBAN columns, a
        /// specific-symbol length of 3 and the PrikazZ report.
        /// </summary>
        private bool callaza_i_bZahrMet = false;
        /// <summary>
        /// True when that currency type is "G"; it shares the IBAN columns and the PrikazZ report
        /// with "Z" but keeps the specific-symbol length of 4.
        /// </summary>
        private bool callaza_i_bVseobMet = false;

        /// <summary>
        /// Parent parameter CALLAZA_EDSPL; it fills parameter3 of the form query and both DueDate
        /// and DateReq of every inserted row.
        /// </summary>
        private string callaza_i_sDSpl = "";
        /// <summary>
        /// Parent parameters CALLAZA_EDSOD and CALLAZA_EDSDO, substituted as DatOd and DatDo into
        /// the matrix query.
        /// </summary>
        private string callaza_i_sDSOd = "";
        private string callaza_i_sDSDo = "";
        /// <summary>
        /// Parent parameter CALLAZA_CMET; it goes into the form query, the account lookup, the
        /// PayMethCod of each row and CALLAZA_m_CreateFileToBank.
        /// </summary>
        private string callaza_i_sMet = "";

        /// <summary>
        /// Raw text of CALLAZA_ESTR, made of two parts separated by ';'.
        /// </summary>
        private string callaza_i_sStr = "";
        /// <summary>
        /// First part of CALLAZA_ESTR with 'O' appended, so "C04;x" gives "C04O"; every structure
        /// switch compares against this value.
        /// </summary>
        private string callaza_i_sStrOut = "";

        /// <summary>
        /// Holds FormCodeO, BankCode, an empty FormCodeI and CurrType, each added once in
        /// CALLAZA_m_LoadForm.
        /// </summary>
        private Hashtable callaza_i_htStr = new Hashtable();
        /// <summary>
        /// Series returned by the allocation stored procedure. Empty means no series is held, and
        /// every failure after allocation resets it to empty.
        /// </summary>
        private string callaza_i_sSeries = "";

        /// <summary>
        /// Set from parent CALLAZA_HPRP; when true, the payment order preview starts after the bank
        /// file is created.
        /// </summary>
        private bool callaza_i_bPrPap = false;
        /// <summary>
        /// Set from parent CALLAZA_HPA; the advice preview also needs CALLAZA_HGRP to be "Y".
        /// </summary>
        private bool callaza_i_bPA = false;
        /// <summary>
        /// Longest allowed note in Col13: 35 for most listed structures, 20 for D01O, and 0 for
        /// unlisted ones, where any non-empty note fails.
        /// </summary>
        private int _iPoznMaxLength = 0;

        /// <summary>
        /// Report name, location and parameters are written by the print-start methods and read by
        /// CALLAZA_m_ThreadTlac on its own thread.
        /// </summary>
        private string callaza_i_sRptName = "";
        private string callaza_i_sRptLocation = "";
        private Hashtable callaza_i_htRptParams = new Hashtable();
        /// <summary>
        /// Last started print thread, kept so the advice print can wait for the order print to
        /// finish.
        /// </summary>
        private Thread callaza_i_tPrintThread;

        /// <summary>
        /// Row of the last right click in the matrix, or 0 when none; the row-add menu handler
        /// validates that row.
        /// </summary>
        private int callaza_i_iContextMenuInfoRow = 0;

        /// <summary>
        /// SQL templates read once in the constructor; callers copy one and replace its
        /// callaza_parameter placeholders before running it.
        /// </summary>
        private string callaza_i_sSelectForm = "";
        private string callaza_i_sSelectValidMe2 = "";
        private string callaza_i_sSelectMatrix = "";
        private string callaza_i_sSelectValidPartner = "";
        private string callaza_i_sSelectDeleteBABO1 = "";
        private string callaza_i_sSelectInsertBABO1 = "";
        private string callaza_i_sSelectCurrType = "";
        private string callaza_i_sSelectVV_Charges = "";
        private string callaza_i_sSelectVV_Charges_Dflt = "";

        /// <summary>
        /// Choose-from-list returned by CALLAZA_m_ReSetCFL_Item when a partner link is pressed.
        /// </summary>
        private SAPbouiCOM.ChooseFromList _sboCFL_BPPL = null;

        //** Tyba forma
        private CALLAZA_FVPPL callaza_i_clsFVPPL = null;

        //** Constructor
        public CALLAZA_FDPPL(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            //** Presmerovavam privatnu premenu
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // The parent is matched by full type name, and only a CALLAZA_FVPPL parent sets
            // callaza_i_clsFVPPL. CALLAZA_m_LoadForm, CALLAZA_m_PrepareDataToBank and the confirm
            // button all read its parameters.
            if (callaza_a_ParentObject != null)
            {
                switch (this.CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.BANKA.CALLAZA_FVPPL":
                        callaza_i_clsFVPPL = (CALLAZA_FVPPL)this.CALLAZA_p_ParentObject;
                        break;
                }
            }

            // Each template is taken by its index from the add-on's SQL source file, so these
            // indexes must stay in step with that file.
            callaza_i_sSelectForm = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectValidMe2 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectValidPartner = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
            callaza_i_sSelectDeleteBABO1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 9);
            callaza_i_sSelectInsertBABO1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 11);
            callaza_i_sSelectCurrType = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 16);
            callaza_i_sSelectVV_Charges = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 91);
            callaza_i_sSelectVV_Charges_Dflt = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 92);
        }

        //** Properties
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }
        /// <summary>
        /// Passes through to the add-on's business object, which runs SQL, converts numbers and
        /// builds the bank file.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Fills the form before the base load handler runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            //** Metoda, ktora sa vykonava pri nahrani formy
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// For the sort menu entry, opens the CALLAZA_FD996 form only when the matrix has rows,
        /// setting CallerForm to this form first. An empty matrix cancels the event and skips the
        /// base handler.
        /// </summary>
        protected override void CALLAZA_m_SortTable_BeforeActionFALSE(ref SAPbouiCOM.Form callaza_a_sboForm, ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            if (callaza_i_sboMatrixFakt.RowCount > 0)
            {
                this.CALLAZA_p_CallerForm = this;
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FD996", this, true);
            }
            else
            {
                BubbleEvent = false;
            }

            if (BubbleEvent)
            {
                base.CALLAZA_m_SortTable_BeforeActionFALSE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Adds the CALLAZA_1292 menu entry and remembers the row only when the click lands on a
        /// row above 0 of the invoice matrix.
        /// </summary>
        protected override void CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE(ref ContextMenuInfo ContextMenuInfo, out bool BubbleEvent)
        {
            //** Metoda, ktora sa vykona 1. pri spusteni zalozky RIGHT_CLICK
            switch (ContextMenuInfo.ItemUID)
            {
                case callaza_i_sMatrixFakt:

                    if (ContextMenuInfo.Row > 0)
                    {
                        CALLAZA_m_CreateContextMenu("CALLAZA_1292", callaza_i_sMenuCALLAZA_1292, true);
                        callaza_i_iContextMenuInfoRow = ContextMenuInfo.Row;
                    }

                    break;
            }

            base.CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE(ref ContextMenuInfo, out BubbleEvent);
        }

        /// <summary>
        /// Once the menu has been handled, the entry is removed and the stored row is reset, so the
        /// next right click starts from 0.
        /// </summary>
        protected override void CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE(ref ContextMenuInfo ContextMenuInfo, out bool BubbleEvent)
        {
            //** Metoda, ktora sa vykona 2. po spusteni zalozky RIGHT_CLICK

            switch (ContextMenuInfo.ItemUID)
            {
                case callaza_i_sMatrixFakt:
                    callaza_i_iContextMenuInfoRow = 0;
                    CALLAZA_m_RemoveContextMenu("CALLAZA_1292");
                    break;
            }

            base.CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE(ref ContextMenuInfo, out BubbleEvent);
        }

        /// <summary>
        /// The row-add menu event validates the right-clicked row in single-row mode:
        /// CALLAZA_m_MarkEnabled shows any error list and unticks Col14 for that row. Its return
        /// value does not change BubbleEvent.
        /// </summary>
        protected override void CALLAZA_m_RowAdd_BeforeActionTRUE(ref SAPbouiCOM.Form callaza_a_sboForm, ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            switch (callaza_a_sboForm.Settings.MatrixUID)
            {
                case callaza_i_sMatrixFakt:
                    if (callaza_i_iContextMenuInfoRow > 0)
                    {
                        CALLAZA_m_MarkEnabled(callaza_i_iContextMenuInfoRow, false);
                    }
                    break;
            }

            if (BubbleEvent)
            {
                base.CALLAZA_m_RowAdd_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
            }

        }

        /// <summary>
        /// The first call records the start positions of CALLAZA_NMET and the top of CALLAZA_LSUM.
        /// Each later call puts those back, places CALLAZA_ESUM at the same top, and aligns both
        /// sum items with the left edges of CALLAZA_LDSPL and CALLAZA_EDSPL.
        /// </summary>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            //** abych se nezacyklil

            try
            {
                // The inner try swallows item errors so that column resizing below still runs; the
                // outer try swallows resize errors so that the base handler always runs.
                try
                {
                    if (callaza_i_bResize)
                    {
                        CALLAZA_p_SboForm.Items.Item("CALLAZA_NMET").Top = Convert.ToInt32(callaza_i_htResize["CALLAZA_NMET_T"]);
                        CALLAZA_p_SboForm.Items.Item("CALLAZA_NMET").Left = Convert.ToInt32(callaza_i_htResize["CALLAZA_NMET_L"]);
                        
                        CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUM").Top = Convert.ToInt32(callaza_i_htResize["CALLAZA_LSUM_T"]);

                        // CALLAZA_ESUM takes the stored top of the label, so the two stay on one
                        // line.
                        CALLAZA_p_SboForm.Items.Item("CALLAZA_ESUM").Top = Convert.ToInt32(callaza_i_htResize["CALLAZA_LSUM_T"]);
                        CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUM").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LDSPL").Left;
                        CALLAZA_p_SboForm.Items.Item("CALLAZA_ESUM").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_EDSPL").Left;
                    }
                    else
                    {
                        //Metoda, ktora sa vykonava pri spusteni udalosti FORM_RESIZE (po zmene rozmerov okna)
                        callaza_i_htResize.Add("CALLAZA_NMET_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_NMET").Top);
                        callaza_i_htResize.Add("CALLAZA_NMET_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_NMET").Left);
                        callaza_i_htResize.Add("CALLAZA_LSUM_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUM").Top);
                        
                        // The flag switches to restore mode only after all three positions are
                        // stored.
                        callaza_i_bResize = true;
                    }
                }
                catch
                {
                }

                // Columns are resized on every resize event, whichever branch ran.
                callaza_i_sboMatrixFakt.AutoResizeColumns();
            }
            catch
            {
            }

            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// After Col10 of a row is edited, the amount is normalised into S_CastUhr and the total in
        /// CALLAZA_ESUM is recomputed from the table.
        /// </summary>
        protected override void CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case callaza_i_sMatrixFakt:
                        // Row > 0 guards the Row - 1 table index below.
                        if (pVal.Row > 0)
                        {
                            switch (pVal.ColUID)
                            {
                                case "Col10":
                                    // The SAP-formatted cell text is converted to SQL number
                                    // format before parsing.
                                    decimal dcKUhr = CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue(pVal.ColUID, pVal.Row)));
                                    // Stored with six decimals and left-padded with zeros to 20
                                    // characters: if the formatter yields "150.500000", the stored
                                    // value is "0000000000150.500000". Equal width makes a text
                                    // comparison of non-negative values follow numeric order, and
                                    // CALLAZA_m_GetSelectedInvoicesValue parses the value back.
                                    callaza_i_dtMatrixFakt.Rows[pVal.Row - 1]["S_CastUhr"] = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(dcKUhr, 6, false).PadLeft(20, '0');

                                    decimal dcVysl = CALLAZA_m_GetSelectedInvoicesValue();
                                    // The decimal total is converted to SAP number format before
                                    // it is shown.
                                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESUM", CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dcVysl.ToString()));
                                    break;
                            }
                        }
                        break;
                }
            }
            catch { }

            base.CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);

        }

        /// <summary>
        /// Choosing a charge code in Col12 copies it into S_Popl of the matching table row; other
        /// items and errors are ignored.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case callaza_i_sMatrixFakt:
                        if (pVal.Row > 0)
                        {
                            switch (pVal.ColUID)
                            {
                                case "Col12":
                                    callaza_i_dtMatrixFakt.Rows[pVal.Row - 1]["S_Popl"] = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue(pVal.ColUID, pVal.Row);
                                    break;

                            }
                        }
                        break;
                }
            }
            catch { }


            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);

        }

        /// <summary>
        /// A click on the tick column Col14 copies the tick state of every row into S_Spr, not just
        /// the clicked row, and then recomputes the total. Any value other than "Y" is stored as
        /// "N".
        /// </summary>
        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            //** Metoda, ktora sa vykona pri kazdom kliknuti na formu
            try
            {
                switch (pVal.ItemUID)
                {
                    case callaza_i_sMatrixFakt:
                        if (pVal.Row > 0)
                        {
                            if (pVal.ColUID == "Col14")
                            {

                                int iRowCount = callaza_i_sboMatrixFakt.RowCount;
                                for (int iRow = 1; iRow <= iRowCount; iRow++)
                                {
                                    callaza_i_dtMatrixFakt.Rows[iRow - 1]["S_Spr"] = (callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue(pVal.ColUID, iRow) == "Y") ? "Y" : "N";
                                }

                                decimal dcVysl = CALLAZA_m_GetSelectedInvoicesValue();
                                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESUM", CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dcVysl.ToString()));

                            }
                        }
                        break;

                }
            }
            catch { }

            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Pressing the link in Col8 opens the partner lookup filtered to a single code.
        /// </summary>
        protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case callaza_i_sMatrixFakt:
                        if (pVal.Row > 0)
                        {
                            if (pVal.ColUID == "Col8")
                            {
                                string sPartner = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col8", pVal.Row);
                                // Drops the first three characters of the cell, so a 10-character
                                // value yields its last 7 characters. Shorter values throw, and
                                // the catch below ignores them.
                                string sCardCode = sPartner.Substring(3);

                                this.CALLAZA_p_CallerForm = this;
                                // Resets the choose-from-list on CALLAZA_ECFL so that it lists
                                // only WELRILIO_BPPL records whose Code equals the extracted
                                // value.
                                _sboCFL_BPPL = CALLAZA_p_Bussiness.CALLAZA_m_ReSetCFL_Item(CALLAZA_p_SboForm, "CALLAZA_ECFL", "CALLAZA_CFL_BPPL", "WELRILIO_BPPL", "Code", SAPbouiCOM.BoConditionOperation.co_EQUAL, sCardCode);

                                CALLAZA_p_SboForm.ActiveItem = "CALLAZA_ECFL";
                                // The TAB key is sent while CALLAZA_ECFL is the active item, so it
                                // acts on that field.
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.SendKeys("{TAB}");
                            }
                        }
                        break;
                }
            }
            catch { }


            base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);

        }

        /// <summary>
        /// Button "3" runs the whole payment chain, "4" closes the form, "5" ticks every row and
        /// "6" clears every tick. Errors from any branch are shown in a message box.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "3":
                        bool bVysl = true;

                        // An empty matrix is reported and stops the chain before any validation.
                        if (callaza_i_sboMatrixFakt.RowCount == 0)
                        {
                            bVysl = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_02");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }

                        // Method-level checks read the CALLAZA_EMET item and show their own
                        // message on failure.
                        if (bVysl && !CALLAZA_m_SpecificValidationM(base.CALLAZA_p_Items["CALLAZA_EMET"].CALLAZA_p_ValueConverted))
                        {
                            bVysl = false;
                        }

                        // CALLAZA_m_Test unticks failing rows and returns false only when some
                        // rows failed and the user declines to go on.
                        if (bVysl && CALLAZA_m_Test())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_i_sErrMsg))
                            {
                                // Returns true only after the ticked rows are inserted and
                                // committed under a new series held in callaza_i_sSeries.
                                if (CALLAZA_m_PrepareDataToBank())
                                {
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                                    // Answer 1 is the Yes button; No leads to the else branch,
                                    // which deletes the rows just inserted.
                                    if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                                    {
                                        //** platobni prikaz - zaciatok
                                        string callaza_l_UCET = "";

                                        // For C04O and C05O, the own account is cut from
                                        // CALLAZA_EUCET: first the part before "/", then the part
                                        // after the first "-", left-padded to 10 digits. For
                                        // "19-123456/0800" this gives "19-123456", then "123456",
                                        // then "0000123456". Other structures pass an empty
                                        // account.
                                        if (callaza_i_sStrOut == "C04O" || callaza_i_sStrOut == "C05O")
                                        {
                                            callaza_l_UCET = base.CALLAZA_p_Items["CALLAZA_EUCET"].CALLAZA_p_ValueConverted;
                                            callaza_l_UCET = callaza_l_UCET.Substring(0, callaza_l_UCET.IndexOf("/"));

                                            if (callaza_l_UCET.IndexOf("-") > -1)
                                            {
                                                callaza_l_UCET = callaza_l_UCET.Substring(callaza_l_UCET.IndexOf("-") + 1);
                                            }

                                            callaza_l_UCET = callaza_l_UCET.PadLeft(10, '0');
                                        }

                                        bool callaza_l_bMySub = false;
                                        // Builds the bank file for the series. The grouping flag
                                        // comes from parent CALLAZA_HGRP, and the out flag decides
                                        // below whether the stored rows are kept.
                                        bVysl = CALLAZA_p_Bussiness.CALLAZA_m_CreateFileToBank(callaza_i_sMet, (callaza_i_clsFVPPL.CALLAZA_p_FormParams["CALLAZA_HGRP"].ToString() == "Y"), "PPL", callaza_i_sStrOut, callaza_i_sSeries, callaza_l_UCET, out callaza_l_bMySub);

                                        // Previews start only when file creation succeeded.
                                        if (callaza_i_bPrPap && bVysl)
                                        {
                                            CALLAZA_m_TlacPrikaz(callaza_i_sSeries);
                                        }

                                        // The advice preview needs grouping, its own flag and
                                        // success; it waits for the order preview thread to finish
                                        // first.
                                        if ((callaza_i_clsFVPPL.CALLAZA_p_FormParams["CALLAZA_HGRP"].ToString() == "Y") && callaza_i_bPA && bVysl)
                                        {
                                            CALLAZA_m_TlacPlatAviza(callaza_i_sSeries);
                                        }
                                        //** platobni prikaz - koniec

                                        if (callaza_l_bMySub)
                                        {
                                            //** vymazat a uvolnit vygenerovane cislo zapisu v BABO
                                            if (callaza_i_sSeries != "")
                                            {
                                                // Reached when the out flag is set: the rows stored
                                                // under this series are deleted with parameter2 set
                                                // to "0", and the form stays open.
                                                string callaza_l_sQry = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter1", callaza_i_sSeries);
                                                callaza_l_sQry = callaza_l_sQry.Replace("callaza_parameter2", "0");
                                                CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sQry);
                                            }
                                        }
                                        else
                                        {
                                            // Without the out flag the rows stay stored and the
                                            // form closes.
                                            this.CALLAZA_p_SboForm.Close();
                                        }
                                    }
                                    else
                                    {
                                        // Declining the confirmation removes the rows written by
                                        // CALLAZA_m_PrepareDataToBank, using the same delete
                                        // template.
                                        if (callaza_i_sSeries != "")
                                        {
                                            //** vymazat a uvolnit vygenerovane cislo zapisu v BABO
                                            string callaza_l_sQry = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter1", callaza_i_sSeries);
                                            callaza_l_sQry = callaza_l_sQry.Replace("callaza_parameter2", "0");
                                            CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sQry);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Shows the message that CALLAZA_m_CheckDemo returned through its
                                // out parameter.
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                            }

                        }

                        break;
                    case "4":
                        this.CALLAZA_p_SboForm.Close();
                        break;
                    // Ticks every row in the table, refills the matrix from it and recomputes the
                    // total, with the form frozen so the refill is drawn once. No row validation
                    // runs here; CALLAZA_m_Test checks ticked rows when button "3" is pressed.
                    case "5":

                        #region 
                         if (callaza_i_sboMatrixFakt.RowCount > 0)
                         {
                             CALLAZA_p_SboForm.Freeze(true);
                             int iRowCount = callaza_i_sboMatrixFakt.RowCount;


                             for (int iRow = 1; iRow <= iRowCount; iRow++)
                             {
                                 callaza_i_dtMatrixFakt.Rows[iRow - 1]["S_Spr"] = "Y";
                             }

                             CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_p_SboForm, ref callaza_i_sboMatrixFakt, ref callaza_i_dtMatrixFakt);

                             // The wrapper is fetched again after the refill.
                             callaza_i_clsMatrixFakt = CALLAZA_p_Matrixes[callaza_i_sMatrixFakt];

                             decimal dcVysl = CALLAZA_m_GetSelectedInvoicesValue();
                             CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESUM", CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dcVysl.ToString()));

                             CALLAZA_p_SboForm.Freeze(false);
                             CALLAZA_p_SboForm.Update();
                         }
                         #endregion
                        break;
                    case "6":
                        // Clears every tick the same way; the total is set straight to "0" because
                        // no row remains ticked.
                        if (callaza_i_sboMatrixFakt.RowCount > 0)
                        {
                            CALLAZA_p_SboForm.Freeze(true);
                            int iRowCount = callaza_i_sboMatrixFakt.RowCount;
                            for (int iRow = 1; iRow <= iRowCount; iRow++)
                            {
                                callaza_i_dtMatrixFakt.Rows[iRow - 1]["S_Spr"] = "N";
                            }

                            CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_p_SboForm, ref callaza_i_sboMatrixFakt, ref callaza_i_dtMatrixFakt);

                            callaza_i_clsMatrixFakt = CALLAZA_p_Matrixes[callaza_i_sMatrixFakt];

                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESUM", "0");

                            CALLAZA_p_SboForm.Freeze(false);
                            CALLAZA_p_SboForm.Update();
                        }
                        break;

                }
            }
            catch (Exception err)
            {
                // The error text is shown, and the base handler still runs.
                CALLAZA_p_SboApplication.MessageBox(err.Message);
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Only sorts on columns collected as sortable at load copy the matrix back into the table.
        /// </summary>
        protected override void CALLAZA_m_GRID_SORT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                //** Sortovanie
                if (_alSortMatrix.Contains(pVal.ColUID))
                {
                    CALLAZA_m_SortMatrix();
                }
            }
            catch { }

            base.CALLAZA_m_GRID_SORT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #region Own methods

        /// <summary>
        /// Loads the form in a fixed order: parent parameters, the form record, the structure code
        /// and currency type, column visibility and limits, then the matrix rows. Any failure is
        /// shown in a message box, and the remaining steps are skipped.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // Passes false for every toolbar flag of the base method.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                string callaza_l_sLocalCurrency = CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;

                callaza_i_sMet = callaza_i_clsFVPPL.CALLAZA_p_FormParams["CALLAZA_CMET"].ToString();
                callaza_i_sDSpl = callaza_i_clsFVPPL.CALLAZA_p_FormParams["CALLAZA_EDSPL"].ToString();
                callaza_i_sDSOd = callaza_i_clsFVPPL.CALLAZA_p_FormParams["CALLAZA_EDSOD"].ToString();
                callaza_i_sDSDo = callaza_i_clsFVPPL.CALLAZA_p_FormParams["CALLAZA_EDSDO"].ToString();
                callaza_i_bPrPap = (callaza_i_clsFVPPL.CALLAZA_p_FormParams["CALLAZA_HPRP"].ToString() == "Y") ? true : false;
                callaza_i_bPA = (callaza_i_clsFVPPL.CALLAZA_p_FormParams["CALLAZA_HPA"].ToString() == "Y") ? true : false;

                // In the form query, the method code, currency CALLAZA_CMEN and the EDSPL value
                // replace parameters 1, 2 and 3.
                string sQry = callaza_i_sSelectForm.Replace("callaza_parameter1", callaza_i_sMet);
                sQry = sQry.Replace("callaza_parameter2", callaza_i_clsFVPPL.CALLAZA_p_FormParams["CALLAZA_CMEN"].ToString());

                sQry = sQry.Replace("callaza_parameter3", callaza_i_sDSpl);

                // The data supply is positioned on its first record before items such as
                // CALLAZA_ESTR are read.
                CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(sQry);
                CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

                callaza_i_sStr = base.CALLAZA_p_Items["CALLAZA_ESTR"].CALLAZA_p_ValueConverted;
                // CALLAZA_ESTR must hold at least two parts separated by ';'; with fewer, the
                // index throws and the load stops in the catch. For "C04;1234", FormCodeO is "C04"
                // and BankCode is "1234".
                string[] callaza_l_saStr = callaza_i_sStr.Split(';');
                // Hashtable.Add throws on an existing key, so these keys can be added only once
                // per form instance.
                callaza_i_htStr.Add("FormCodeO", callaza_l_saStr[0]);
                callaza_i_htStr.Add("BankCode", callaza_l_saStr[1]);
                callaza_i_htStr.Add("FormCodeI", "");

                callaza_i_sStrOut = "";
                callaza_i_sStrOut = callaza_i_sStrOut + callaza_i_htStr["FormCodeO"].ToString();
                // A char appended to the string, giving for example "C04O".
                callaza_i_sStrOut += 'O';

                // The currency type is looked up by structure code and bank code, and the first
                // value of the result is kept.
                sQry = callaza_i_sSelectCurrType.Replace("callaza_parameter1", callaza_i_sStrOut);
                sQry = sQry.Replace("callaza_parameter2", callaza_i_htStr["BankCode"].ToString());

                string callaza_l_sCurrType = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sQry);
                callaza_i_htStr.Add("CurrType", callaza_l_sCurrType);

                // Any other value leaves both flags false, so Col4 and Col5 stay visible and the
                // account checks use Col5.
                callaza_i_bZahrMet = callaza_l_sCurrType == "Z";
                callaza_i_bVseobMet = callaza_l_sCurrType == "G";
                
                

                callaza_i_clsMatrixFakt = CALLAZA_p_Matrixes[callaza_i_sMatrixFakt];

                callaza_i_sboMatrixFakt = callaza_i_clsMatrixFakt.CALLAZA_p_SboMatrix;
                // The wrapper is cleared before columns are set up and rows are loaded.
                callaza_i_clsMatrixFakt.CALLAZA_m_Clear();

                // Col12 is hidden for the first group of structures. For the second group it is
                // shown, and its combo values come from the charges query. A structure in neither
                // list leaves the column as it is.
                SAPbouiCOM.Column callaza_b_oCol = callaza_i_sboMatrixFakt.Columns.Item("Col12");
                switch(callaza_i_sStrOut)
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
                        callaza_b_oCol.Visible = false;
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
                        callaza_b_oCol.Visible = true;

                        // The charges template takes the structure code, and its rows become the
                        // Col12 combo values.
                        sQry = callaza_i_sSelectVV_Charges.Replace("callaza_parameter", callaza_i_sStrOut);
                        base.CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrixFakt, "Col12", sQry, false);

                        sQry = callaza_i_sSelectVV_Charges_Dflt.Replace("callaza_parameter", callaza_i_sStrOut);
                        break;
                }

                // Col4 and Col5 are shown unless the type is "Z" or "G"; Col4_1 and Col5_1 always
                // take the opposite visibility.
                callaza_i_sboMatrixFakt.Columns.Item("Col4").Visible = (callaza_i_bZahrMet || callaza_i_bVseobMet) ? false : true;
                callaza_i_sboMatrixFakt.Columns.Item("Col5").Visible = callaza_i_sboMatrixFakt.Columns.Item("Col4").Visible;

                callaza_i_sboMatrixFakt.Columns.Item("Col4_1").Visible = !(callaza_i_sboMatrixFakt.Columns.Item("Col4").Visible);
                callaza_i_sboMatrixFakt.Columns.Item("Col5_1").Visible = !(callaza_i_sboMatrixFakt.Columns.Item("Col4").Visible);

                // Sets the note limit; structures that are not listed hide the note column Col13
                // and get a limit of 0.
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
                        callaza_i_sboMatrixFakt.Columns.Item("Col13").Visible = false;
                        break;
                }

                // Named placeholders let the same template take the structure, the date range and
                // the currency.
                sQry = callaza_i_sSelectMatrix.Replace("callaza_parameter(StrOut)", callaza_i_sStrOut);
                sQry = sQry.Replace("callaza_parameter(DatOd)", callaza_i_sDSOd);
                sQry = sQry.Replace("callaza_parameter(DatDo)", callaza_i_sDSDo);
                sQry = sQry.Replace("callaza_parameter(Mena)", callaza_i_clsFVPPL.CALLAZA_p_FormParams["CALLAZA_CMEN"].ToString());

                // Sortable columns are read from the matrix title settings, so changing a column's
                // Sortable flag changes which sort events resync the table.
                foreach (SAPbouiCOM.Column callaza_l_col in callaza_i_sboMatrixFakt.Columns)
                {
                    if (callaza_l_col.TitleObject.Sortable)
                    {
                        _alSortMatrix.Add(callaza_l_col.UniqueID);
                    }
                }

                // Loads the rows, then rewrites the three amount columns in the padded
                // 20-character form used everywhere in the table.
                callaza_i_dtMatrixFakt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sQry);

                foreach (DataRow callaza_l_oRow in callaza_i_dtMatrixFakt.Rows)
                {
                    callaza_l_oRow["S_Cast"] = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(base.CALLAZA_m_ParseDecimal(callaza_l_oRow["S_Cast"].ToString()), 6, false).PadLeft(20, '0');
                    callaza_l_oRow["S_CastUhr"] = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(base.CALLAZA_m_ParseDecimal(callaza_l_oRow["S_CastUhr"].ToString()), 6, false).PadLeft(20, '0');
                    callaza_l_oRow["S_CastBank"] = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(base.CALLAZA_m_ParseDecimal(callaza_l_oRow["S_CastBank"].ToString()), 6, false).PadLeft(20, '0');
                }

                // The matrix is filled from the table, so matrix row n matches table row n-1 until
                // the next refill or sort.
                CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_p_SboForm, ref callaza_i_sboMatrixFakt, ref callaza_i_dtMatrixFakt);

                callaza_i_sboMatrixFakt.AutoResizeColumns();
                
                // The menu caption is loaded from the language table under the key
                // CALLAZA_m_LoadForm_01.
                callaza_i_sMenuCALLAZA_1292 = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_01");

                // Brings the form forward if it is not already selected, then sets OK mode.
                if (!CALLAZA_p_SboForm.Selected)
                {
                    CALLAZA_p_SboForm.Select();
                }

                CALLAZA_m_ModeOk();
            }
            catch (Exception callaza_l_err)
            {
                CALLAZA_p_SboApplication.MessageBox(callaza_l_err.Message);
            }

        }

        /// <summary>
        /// Returns the extra error lines for one row, each prefixed with a newline, or an empty
        /// string when none apply.
        /// </summary>
        private string CALLAZA_m_SpecificValidation(int callaza_a_iRow)
        {
            string callaza_l_sVysl = "";
            try
            {
                ArrayList callaza_l_alChyby = new ArrayList();
                string sSwift = "";

                // The partner lookup runs only for currency types "Z" and "G" or structure C06O,
                // and takes the swift value from the first row found. Cell values are escaped
                // before substitution, and "YY" is fixed as parameter5.
                if (callaza_i_bZahrMet || callaza_i_bVseobMet || callaza_i_sStrOut == "C06O")
                {
                    string sCislo = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col4", callaza_a_iRow);
                    string sKod = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col5", callaza_a_iRow);
                    string sNazKod = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col5_1", callaza_a_iRow);
                    string sDruh = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col2", callaza_a_iRow);
                    string callaza_l_sQry = callaza_i_sSelectValidPartner.Replace("callaza_parameter1", CALLAZA_m_GetSqlSafeValue(sCislo));
                    callaza_l_sQry = callaza_l_sQry.Replace("callaza_parameter2", CALLAZA_m_GetSqlSafeValue(sDruh));
                    callaza_l_sQry = callaza_l_sQry.Replace("callaza_parameter3", CALLAZA_m_GetSqlSafeValue(sKod));
                    callaza_l_sQry = callaza_l_sQry.Replace("callaza_parameter4", CALLAZA_m_GetSqlSafeValue(sNazKod));
                    callaza_l_sQry = callaza_l_sQry.Replace("callaza_parameter5", "YY");
                        
                    DataTable callaza_l_dtData = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sQry);

                    if (callaza_l_dtData.Rows.Count > 0)
                    {
                        sSwift = callaza_l_dtData.Rows[0]["swift"].ToString();
                    }
                }

                // For the listed structures an empty swift is an error. When the lookup above did
                // not run or found nothing, sSwift is still empty, so such a row always gets this
                // error.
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
                        if (sSwift == "")
                        {
                            callaza_l_alChyby.Add("CALLAZA_m_SpecificValidation_01");
                        }
                        break;
                }

                // Each collected key is turned into a message from the language table.
                if (callaza_l_alChyby.Count > 0)
                {
                    foreach (string callaza_l_sChyba in callaza_l_alChyby)
                    {
                        callaza_l_sVysl = callaza_l_sVysl + "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, callaza_l_sChyba);
                    }
                }


            }
            catch (Exception err)
            {
                // Rethrows so that the caller's catch handles the error.
                throw err;
            }
            return callaza_l_sVysl;
        }

        /// <summary>
        /// Checks the given payment method against the structure, returning false after showing one
        /// combined message when any check fails. Structures that are not listed pass without
        /// running a query.
        /// </summary>
        private bool CALLAZA_m_SpecificValidationM(string callaza_a_sMet)
        {
            bool callaza_l_bVysl = true;
            DataTable callaza_l_dtMER2 = null;

            try
            {
                ArrayList callaza_l_alChyby = new ArrayList();
                string callaza_l_sQry = "";
                string callaza_l_sVysl2 = "";

                switch (callaza_i_sStrOut)
                {
                    // For these structures, the ValidMe2 query for the method must return a
                    // non-empty first value.
                    case "M02O":
                    case "M04O":
                    case "D02O":
                    case "C03O":
                    case "C06O":
                    case "C07O":
                        // The ValidMe2 template has a single placeholder, filled with the method
                        // code.
                        callaza_l_sQry = callaza_i_sSelectValidMe2.Replace("callaza_parameter", callaza_a_sMet);
                        callaza_l_sVysl2 = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sQry);

                        if (callaza_l_sVysl2 == "")
                        {
                            callaza_l_alChyby.Add("CALLAZA_m_SpecificValidationM_02");
                        }
                        break;
                    // For S01O, S02O and S03O, the method record must exist and have both swift
                    // and iban, and CALLAZA_EMEN must be "EUR". A missing record fails at once
                    // with its own _04 message and no combined message.
                    case "S01O":
                    case "S02O":
                    case "S03O":
                        //** nacita sa zaznam a overi sa SWIFT, IBAN a mena
                        callaza_l_sQry = callaza_i_sSelectValidMe2.Replace("callaza_parameter", callaza_a_sMet);
                        callaza_l_dtMER2 = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sQry);

                        if (callaza_l_dtMER2 != null && callaza_l_dtMER2.Rows.Count > 0)
                        {
                            if (callaza_l_dtMER2.Rows[0]["swift"].ToString() == "")
                            {
                                callaza_l_alChyby.Add("CALLAZA_m_SpecificValidationM_02");
                            }

                            if (callaza_l_dtMER2.Rows[0]["iban"].ToString() == "")
                            {
                                callaza_l_alChyby.Add("CALLAZA_m_SpecificValidationM_03");
                            }

                            // The currency check reads CALLAZA_EMEN on this form, not a value from
                            // the method record.
                            if (CALLAZA_p_Items["CALLAZA_EMEN"].CALLAZA_p_ValueConverted != "EUR")
                            {
                                callaza_l_alChyby.Add("CALLAZA_m_SpecificValidationM_05");
                            }
                        }
                        else
                        {
                            callaza_l_bVysl = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SpecificValidationM_04");
                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }

                        break;



                }

                if (callaza_l_alChyby.Count > 0)
                {
                    callaza_l_bVysl = false;

                    // The combined message starts with the _01 header and adds one line per error
                    // key.
                    string callaza_l_sVysl = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SpecificValidationM_01");

                    foreach (string callaza_l_sChyba in callaza_l_alChyby)
                    {
                        callaza_l_sVysl = callaza_l_sVysl + "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, callaza_l_sChyba);
                    }
                    CALLAZA_p_SboApplication.MessageBox(callaza_l_sVysl);
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                // The table from the S-structure branch is handed back to the business layer here,
                // even when a check throws; in the other branches the variable is still null.
                CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(callaza_l_dtMER2);
            }

            return callaza_l_bVysl;
        }

        /// <summary>
        /// Validates one row and returns true when it passes every check. With callaza_a_bAllRows
        /// false, it also shows the collected message and unticks Col14 of that row; with true, it
        /// only leaves the message in callaza_i_sErrMsg. All checks run even after one fails, so
        /// the message lists every problem.
        /// </summary>
        private bool CALLAZA_m_MarkEnabled(int callaza_a_iRow, bool callaza_a_bAllRows)
        {
            //** specifika na fakturu

            bool callaza_l_bVysl = false;

            try
            {
                bool callaza_l_bControlsOk = true;
                string callaza_l_sMsg = "";

                //** Var.Symbol
                string callaza_l_sVS = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col6", callaza_a_iRow);
                // Col6 is checked with length 10 and flag true. The Col7 check below uses length 3
                // for type "Z" and 4 otherwise, with flag false, and each case has its own message
                // key.
                if (!(CALLAZA_p_Bussiness.CALLAZA_m_IsVariableSymbolValid(ref callaza_l_sVS, 10, true)))
                {
                    callaza_l_bControlsOk = false;
                    callaza_l_sMsg = callaza_l_sMsg + "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_02");
                }

                //** Specific Symbol
                string callaza_l_sSS = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col7", callaza_a_iRow);
                if (!(CALLAZA_p_Bussiness.CALLAZA_m_IsVariableSymbolValid(ref callaza_l_sSS, (callaza_i_bZahrMet)?3:4, false)))
                {
                    callaza_l_bControlsOk = false;
                    if (callaza_i_bZahrMet)
                    {
                        callaza_l_sMsg = callaza_l_sMsg + "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_11");
                    }
                    else
                    {
                        callaza_l_sMsg = callaza_l_sMsg + "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_09");
                    }
                    
                }
                 
                //** Vsobecna poznamka
                string callaza_l_sPozn = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col13", callaza_a_iRow);
                // With a limit of 0 any non-empty note fails; the limit fills the %par1% slot of
                // the message.
                if (callaza_l_sPozn.Length > _iPoznMaxLength)
                {
                    callaza_l_bControlsOk = false;
                    callaza_l_sMsg = callaza_l_sMsg + "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_12").Replace("%par1%", _iPoznMaxLength.ToString());

                }

                //** Kod banky
                string callaza_l_sKodBanky = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col4", callaza_a_iRow);
                // Col4 must be non-empty and contain a '|'.
                if (callaza_l_sKodBanky == "" || callaza_l_sKodBanky.IndexOf("|")<0)
                {
                    callaza_l_bControlsOk = false;
                    callaza_l_sMsg = callaza_l_sMsg + "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_13");

                }


                //** Cislo uctu
                if (callaza_i_bZahrMet || callaza_i_bVseobMet)
                {
                    // Types "Z" and "G" need a non-empty IBAN in Col5_1. Other types need an
                    // account in Col5 whose prefix and account, taken by
                    // CALLAZA_m_GetPrefixAndAccountFromComplex, pass the modulo-11 check.
                    string callaza_l_sIBAN = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col5_1", callaza_a_iRow);
                    if (callaza_l_sIBAN == "")
                    {
                        callaza_l_bControlsOk = false;
                        callaza_l_sMsg = callaza_l_sMsg + "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_07");
                    }
                }
                else
                {
                    string callaza_l_sCisloUctu = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col5", callaza_a_iRow);
                    if (callaza_l_sCisloUctu == "")
                    {
                        callaza_l_bControlsOk = false;
                        callaza_l_sMsg = callaza_l_sMsg + "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_03");
                    }
                    else
                    {
                        if (!CALLAZA_p_Bussiness.CALLAZA_m_CheckModulo11(CALLAZA_p_Bussiness.CALLAZA_m_GetPrefixAndAccountFromComplex(callaza_l_sCisloUctu)))
                        {
                            callaza_l_bControlsOk = false;
                            callaza_l_sMsg = callaza_l_sMsg + "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_04");
                        }
                    }
                }

                // For the structures that show Col12, a charge code must be chosen.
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
                        string callaza_l_sPC = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col12", callaza_a_iRow);
                        if (callaza_l_sPC == "")
                        {
                            callaza_l_bControlsOk = false;
                            callaza_l_sMsg = callaza_l_sMsg + "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_06");
                        }
                        break;
                }

                // The amount to pay in Col10 must be above 0 and no more than the Col9 amount
                // minus the Col11 amount. With Col9 at 1000 and Col11 at 400, a Col10 of 600
                // passes, while 700 fails (700 > 600) and so does 0.
                decimal callaza_l_dcKUhr = CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col10", callaza_a_iRow)));
                decimal callaza_l_dcCast = CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col9", callaza_a_iRow)));
                decimal callaza_l_dcUhraz = CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col11", callaza_a_iRow)));
                if (callaza_l_dcKUhr <= 0 || callaza_l_dcKUhr > callaza_l_dcCast - callaza_l_dcUhraz)
                {
                    callaza_l_bControlsOk = false;
                    callaza_l_sMsg = callaza_l_sMsg + "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_08");
                }

                // The extra checks append their own newline-prefixed lines.
                string callaza_l_sVys = CALLAZA_m_SpecificValidation(callaza_a_iRow);
                if(callaza_l_sVys != "")
                {
                    callaza_l_bControlsOk = false;
                    callaza_l_sMsg = callaza_l_sMsg + callaza_l_sVys;
                }


                if (!callaza_l_bControlsOk)
                {
                    callaza_i_sErrMsg = callaza_l_sMsg;
                    if (!callaza_a_bAllRows)
                    {
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        callaza_i_clsMatrixFakt.CALLAZA_m_SetCellValue("Col14", callaza_a_iRow, "N");
                    }
                }

                callaza_l_bVysl = callaza_l_bControlsOk;
            }
            catch (Exception err)
            {
                throw err;
            }
            
            return callaza_l_bVysl;
        }

        /// <summary>
        /// Checks every ticked row before the file is built. Failing rows are unticked in the
        /// matrix and in S_Spr, and their Col0 values are listed in one question. Returns true when
        /// no row failed or the user answers Yes.
        /// </summary>
        private bool CALLAZA_m_Test()
        {
            //** Metoda, ktora vrati true, ak je vsetko v poriadku
            //** Metoda overi, ci boli splnene vsetky podmienky, aby sa mohla generovat diskovetet

            bool callaza_l_bVysl = true;

            try
            {
                // The form is frozen while rows are unticked and unfrozen before the question is
                // asked.
                CALLAZA_p_SboForm.Freeze(true);

                int callaza_l_iRowCount = callaza_i_sboMatrixFakt.RowCount;
                string callaza_l_sErrRows = "";

                for (int callaza_l_iRow = 1; callaza_l_iRow <= callaza_l_iRowCount; callaza_l_iRow++)
                {
                    if (callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col14", callaza_l_iRow) == "Y")
                    {
                        if (!CALLAZA_m_MarkEnabled(callaza_l_iRow, true))
                        {
                            // Unticked in both places, because the total reads S_Spr while the
                            // inserts read the Col14 checkbox.
                            callaza_i_clsMatrixFakt.CALLAZA_m_SetCellValue("Col14", callaza_l_iRow, "N");
                            callaza_i_dtMatrixFakt.Rows[callaza_l_iRow - 1]["S_Spr"] = "N";
                            // Each Col0 value is added with a leading space, so rows "3" and "7"
                            // give " 3 7", which Substring(1) below turns into "3 7".
                            callaza_l_sErrRows = callaza_l_sErrRows + " " + callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col0", callaza_l_iRow);
                        }
                    }
                }

                // The total is recomputed because failing rows were just unticked.
                decimal dcVysl = CALLAZA_m_GetSelectedInvoicesValue();
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESUM", CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dcVysl.ToString()));

                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_SboForm.Update();

                if (callaza_l_sErrRows != "")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_Test_01");
                    // The row list fills %par1%, framed by line breaks.
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", ("\r\n" + callaza_l_sErrRows.Substring(1) + "\r\n"));
                    // Yes (1) lets the run continue with only the rows that are still ticked.
                    callaza_l_bVysl = (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1);
                }
            }
            catch (Exception err)
            {
                throw err;
            }

            return callaza_l_bVysl;
        }

        /// <summary>
        /// Sums S_CastUhr over table rows whose S_Spr is "Y"; the padded strings parse back to
        /// numbers, so "0000000000150.500000" adds 150.5. With no ticked rows it returns 0, and
        /// after an error it returns whatever was summed so far.
        /// </summary>
        private decimal CALLAZA_m_GetSelectedInvoicesValue()
        {
            decimal dcVysl = 0;

            try
            {
                DataRow[] callaza_l_draRows = callaza_i_dtMatrixFakt.Select("S_Spr='Y'");

                foreach (DataRow callaza_l_drRow in callaza_l_draRows)
                {
                    dcVysl = dcVysl + CALLAZA_m_ParseDecimal(callaza_l_drRow["S_CastUhr"].ToString());
                }

                callaza_l_draRows = null;
            }
            catch
            { }

            return dcVysl;
        }

        /// <summary>
        /// Stores the ticked rows under a new series inside one transaction. Returns true only
        /// after the commit. Every failure shows a message and returns false, and a failure after
        /// allocation also clears callaza_i_sSeries.
        /// </summary>
        private bool CALLAZA_m_PrepareDataToBank()
        {
            bool callaza_l_bVysl = false;

            try
            {
                //** Overit, ci sa mozu spracovat doklady ako v cudzej/ulrenj mene podla toho, aky sposob platby ma zvoleny

                bool callaza_l_bContinue = true;
                string callaza_l_sBankCurrType = callaza_i_htStr["CurrType"].ToString();
                // The document side is "T" when CALLAZA_EMEN equals the local currency, otherwise
                // "Z".
                string callaza_l_sDocCurrType =  (base.CALLAZA_p_Items["CALLAZA_EMEN"].CALLAZA_p_ValueConverted== CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency) ? "T" : "Z";

                // On a mismatch, the user is asked only when the bank side is "T" or "Z". For
                // example, bank type "T" with a document currency other than the local one gives
                // "Z" against "T" and the _04 question. Any other bank type, such as "G",
                // continues without asking.
                if (callaza_l_sDocCurrType != callaza_l_sBankCurrType && callaza_l_sBankCurrType == "T")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_PrepareDataToBank_04");
                    callaza_l_bContinue = (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1);
                }
                else if (callaza_l_sDocCurrType != callaza_l_sBankCurrType && callaza_l_sBankCurrType == "Z")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_PrepareDataToBank_03");
                    callaza_l_bContinue = (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1);
                }


                // Answering No to either question stops before anything is allocated or written.
                if (!callaza_l_bContinue)
                {
                    return callaza_l_bVysl;
                }

                // Grouping is written into each row as 1 or 0, taken from parent CALLAZA_HGRP.
                int callaza_l_iMyGrouping = (callaza_i_clsFVPPL.CALLAZA_p_FormParams["CALLAZA_HGRP"].ToString() == "Y") ? 1 : 0;
                string callaza_l_sDocCur = base.CALLAZA_p_Items["CALLAZA_EMEN"].CALLAZA_p_ValueConverted;
                // The sender account is the method's account number, then '/', then the bank code.
                string callaza_l_sAccF = CALLAZA_p_Bussiness.CALLAZA_m_GetAccountNumber(callaza_i_sMet) + "/" + callaza_i_htStr["BankCode"].ToString();
                string callaza_l_sInvType = "YY";
                string callaza_l_sDocNum;
                string callaza_l_sPartner;
                string callaza_l_sCardName;
                string callaza_l_sBank;
                string callaza_l_sAccount;
                string callaza_l_sIBAN;
                string callaza_l_sVarSymb;
                string callaza_l_sConsSymb;
                string callaza_l_sSpecSymb;
                string callaza_l_sNote;
                string callaza_l_sQry;
                string callaza_l_sQryAll;
                string callaza_l_sChargesCode;
                string callaza_l_sAmount;
                string callaza_l_sDueDate;
                string callaza_l_sDocEntry = "0";
                // The user signature and the current SQL date are read once and written into every
                // row.
                int callaza_l_iUserSign = ((Company)CALLAZA_p_SboCompany).UserSignature;
                string callaza_l_sSysDate = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                callaza_l_bContinue = true;
                CheckBox callaza_l_chkBox;
                EditText callaza_l_edBox;
                ComboBox callaza_l_cmbBox;
                bool callaza_l_bInvSelected = false;
                ArrayList callaza_l_alQuries = new ArrayList();

                // Reads the cell controls directly, not the table, for each row whose Col14
                // checkbox is checked. Each such row yields one INSERT text with every placeholder
                // except Series filled in.
                for (int callaza_l_iRow = 1; callaza_l_iRow <= callaza_i_sboMatrixFakt.RowCount; callaza_l_iRow++)
                {
                    callaza_l_chkBox = (CheckBox)callaza_i_sboMatrixFakt.Columns.Item("Col14").Cells.Item(callaza_l_iRow).Specific;
                    if (callaza_l_chkBox.Checked)
                    {
                        callaza_l_edBox = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col1").Cells.Item(callaza_l_iRow).Specific;
                        callaza_l_sDocNum = callaza_l_edBox.String;
                        callaza_l_edBox = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col2").Cells.Item(callaza_l_iRow).Specific;
                        callaza_l_sPartner = callaza_l_edBox.String;
                        callaza_l_edBox = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col3").Cells.Item(callaza_l_iRow).Specific;
                        // The partner name goes through CALLAZA_m_GetStringAsSqlString, and
                        // several other text values through CALLAZA_m_GetSqlSafeValue.
                        callaza_l_sCardName = CALLAZA_p_Bussiness.CALLAZA_m_GetStringAsSqlString(callaza_l_edBox.String);
                        callaza_l_edBox = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col4").Cells.Item(callaza_l_iRow).Specific;
                        callaza_l_sBank = callaza_l_edBox.String;
                        callaza_l_edBox = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col5").Cells.Item(callaza_l_iRow).Specific;
                        callaza_l_sAccount = callaza_l_edBox.String;
                        callaza_l_edBox = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col5_1").Cells.Item(callaza_l_iRow).Specific;
                        callaza_l_sIBAN = CALLAZA_p_Bussiness.CALLAZA_m_GetPrefixAndAccountFromComplex(callaza_l_edBox.String);
                        callaza_l_edBox = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col6").Cells.Item(callaza_l_iRow).Specific;
                        // The variable symbol is padded to 10 characters and the Col7 value to 4;
                        // the specific symbol is always ten zeros.
                        callaza_l_sVarSymb = callaza_l_edBox.String.PadLeft(10, '0');
                        callaza_l_edBox = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col7").Cells.Item(callaza_l_iRow).Specific;
                        callaza_l_sConsSymb = callaza_l_edBox.String.PadLeft(4, '0');
                        callaza_l_sSpecSymb = "".PadLeft(10, '0');
                        callaza_l_edBox = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col10").Cells.Item(callaza_l_iRow).Specific;
                        callaza_l_sAmount = callaza_l_edBox.String;
                        // The charge code comes from the combo only when Col12 is visible;
                        // otherwise it is empty.
                        if (callaza_i_sboMatrixFakt.Columns.Item("Col12").Visible)
                        {
                            callaza_l_cmbBox = (ComboBox)callaza_i_sboMatrixFakt.Columns.Item("Col12").Cells.Item(callaza_l_iRow).Specific;
                            callaza_l_sChargesCode = callaza_l_cmbBox.Selected.Value;
                        }
                        else
                        {
                            callaza_l_sChargesCode = "";
                        }

                        // Every row gets the EDSPL value from the parent as its due date.
                        callaza_l_sDueDate = callaza_i_sDSpl;

                        callaza_l_edBox = (EditText)callaza_i_sboMatrixFakt.Columns.Item("Col13").Cells.Item(callaza_l_iRow).Specific;
                        // The Col13 note is also passed through
                        // CALLAZA_m_GetPrefixAndAccountFromComplex before it is escaped.
                        callaza_l_sNote = CALLAZA_p_Bussiness.CALLAZA_m_GetPrefixAndAccountFromComplex(callaza_l_edBox.String);

                        callaza_l_sQry = callaza_i_sSelectInsertBABO1;
                        callaza_l_sQry = callaza_l_sQry.Replace("callaza_parameter(CardCode)", CALLAZA_m_GetSqlSafeValue(callaza_l_sPartner));
                        callaza_l_sQry = callaza_l_sQry.Replace("callaza_parameter(CardName)", callaza_l_sCardName);
                        callaza_l_sQry = callaza_l_sQry.Replace("callaza_parameter(VarSym)", CALLAZA_m_GetSqlSafeValue(callaza_l_sVarSymb));
                        callaza_l_sQry = callaza_l_sQry.Replace("callaza_parameter(ConsSym)", CALLAZA_m_GetSqlSafeValue(callaza_l_sConsSymb));
                        callaza_l_sQry = callaza_l_sQry.Replace("callaza_parameter(SpecSym)", callaza_l_sSpecSymb);
                        callaza_l_sQry = callaza_l_sQry.Replace("callaza_parameter(BankCode)", CALLAZA_m_GetSqlSafeValue(callaza_l_sBank));
                        callaza_l_sQry = callaza_l_sQry.Replace("callaza_parameter(Account)", CALLAZA_m_GetSqlSafeValue(callaza_l_sAccount));
                        callaza_l_sQry = callaza_l_sQry.Replace("callaza_parameter(DocCur)", callaza_l_sDocCur);
                        callaza_l_sQry = callaza_l_sQry.Replace("callaza_parameter(DocNum)", CALLAZA_m_GetSqlSafeValue(callaza_l_sDocNum));
                        // Amount and AmountS both receive the Col10 value in SQL number format.
                        callaza_l_sQry = callaza_l_sQry.Replace("callaza_parameter(Amount)", CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_l_sAmount));
                        callaza_l_sQry = callaza_l_sQry.Replace("callaza_parameter(AmountS)", CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_l_sAmount));
                        callaza_l_sQry = callaza_l_sQry.Replace("callaza_parameter(InvType)", callaza_l_sInvType);
                        callaza_l_sQry = callaza_l_sQry.Replace("callaza_parameter(Grouped)", callaza_l_iMyGrouping.ToString());
                        callaza_l_sQry = callaza_l_sQry.Replace("callaza_parameter(AccountF)", callaza_l_sAccF);
                        callaza_l_sQry = callaza_l_sQry.Replace("callaza_parameter(DueDate)", callaza_l_sDueDate);
                        callaza_l_sQry = callaza_l_sQry.Replace("callaza_parameter(Charges)", callaza_l_sChargesCode);
                        callaza_l_sQry = callaza_l_sQry.Replace("callaza_parameter(DocEntry)", callaza_l_sDocEntry);
                        callaza_l_sQry = callaza_l_sQry.Replace("callaza_parameter(UserSign)", callaza_l_iUserSign.ToString());
                        callaza_l_sQry = callaza_l_sQry.Replace("callaza_parameter(Date)", callaza_l_sSysDate);
                        callaza_l_sQry = callaza_l_sQry.Replace("callaza_parameter(PayMethCod)", callaza_i_sMet);
                        callaza_l_sQry = callaza_l_sQry.Replace("callaza_parameter(IBAN)", CALLAZA_m_GetSqlSafeValue(callaza_l_sIBAN));
                        callaza_l_sQry = callaza_l_sQry.Replace("callaza_parameter(DateReq)", callaza_i_sDSpl);
                        callaza_l_sQry = callaza_l_sQry.Replace("callaza_parameter(Pozn)", CALLAZA_m_GetSqlSafeValue(callaza_l_sNote));

                        // The Series placeholder stays in the text until a series has been
                        // allocated.
                        callaza_l_alQuries.Add(callaza_l_sQry);
                        callaza_l_bInvSelected = true;
                    }
                }

                // When no row is ticked, message _01 is shown and false is returned before any
                // series is allocated.
                if (callaza_l_bContinue && !callaza_l_bInvSelected)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_PrepareDataToBank_01");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                    return callaza_l_bVysl;
                }

                // Cleared before allocation, so the empty check below reflects only the result of
                // this call.
                callaza_i_sSeries = "";

                ArrayList callaza_l_alData = new ArrayList();
                // The stored procedure gets a single argument: the count of rows to store.
                callaza_l_alData.Add(callaza_l_alQuries.Count);

                // The procedure name is "sp_" followed by the add-on's namespace prefix, its code
                // and "_AllocateBABO1".
                CALLAZA.Base.StoredProcs.CALLAZA_ResultSP callaza_l_sp = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_AllocateBABO1", callaza_l_alData);
                if (callaza_l_sp.CALLAZA_p_IsError)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sp.CALLAZA_p_ErrorMsg);
                    return callaza_l_bVysl;
                }

                // A CALLAZA_LogErrCode of "0" yields the series, and any other code shows
                // CALLAZA_ErrMsg. An empty result leaves the series empty, and the check below
                // then returns false without a message.
                if (callaza_l_sp.CALLAZA_p_ResultTable.Rows.Count > 0)
                {
                    if (callaza_l_sp.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrCode"].ToString() == "0")
                    {
                        callaza_i_sSeries = callaza_l_sp.CALLAZA_p_ResultTable.Rows[0]["series"].ToString();
                    }
                    else
                    {
                        callaza_i_sErrMsg = callaza_l_sp.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_ErrMsg"].ToString();
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        return callaza_l_bVysl;
                    }
                }

                if (callaza_i_sSeries == "")
                {
                    return callaza_l_bVysl;
                }

                ((Company)CALLAZA_p_SboCompany).StartTransaction();

                // All inserts run in the one transaction started above; the first failing insert
                // rolls back the earlier ones, clears the series and returns false.
                foreach (String callaza_l_sQueryAll in callaza_l_alQuries)
                {
                    // The series is substituted into each stored INSERT text only at this point.
                    callaza_l_sQryAll = callaza_l_sQueryAll.Replace("callaza_parameter(Series)", callaza_i_sSeries);

                    if (!CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sQryAll, out callaza_i_sErrMsg))
                    {
                        callaza_i_sSeries = "";

                        ((Company)CALLAZA_p_SboCompany).EndTransaction(BoWfTransOpt.wf_RollBack);

                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        return callaza_l_bVysl;
                    }
                }

                ((Company)CALLAZA_p_SboCompany).EndTransaction(BoWfTransOpt.wf_Commit);

                // Reached only after the commit above.
                callaza_l_bVysl = true;
            }
            catch (Exception err)
            {
                // Any exception clears the series and rolls back the transaction if one is still
                // open.
                callaza_i_sSeries = "";
                if (((Company)CALLAZA_p_SboCompany).InTransaction)
                {
                    ((Company)CALLAZA_p_SboCompany).EndTransaction(BoWfTransOpt.wf_RollBack);
                }
                CALLAZA_p_SboApplication.MessageBox(err.Message);
            }

            return callaza_l_bVysl;
        }

        /// <summary>
        /// Doubles each apostrophe so the value can sit inside a quoted SQL literal, so "it's"
        /// becomes "it''s". Null is returned as null.
        /// </summary>
        private string CALLAZA_m_GetSqlSafeValue(string callaza_a_sValue)
        {
            //** zdvojenie apostrofov pred vlozenim hodnoty do SQL prikazu
            return (callaza_a_sValue == null) ? callaza_a_sValue : callaza_a_sValue.Replace("'", "''");
        }

        /// <summary>
        /// Starts a preview of the payment order for a series on a new thread. It uses PrikazZ for
        /// types "Z" and "G" and PrikazT otherwise, with parameters Series and Lng and an empty
        /// location.
        /// </summary>
        private void CALLAZA_m_TlacPrikaz(String callaza_a_sSeries)
        {
            try
            {
                //** generovanie Print Preview v samostatnom threade
                callaza_i_sRptName = "";
                callaza_i_sRptLocation = "";
                // A new Hashtable is assigned rather than the old one being cleared.
                callaza_i_htRptParams = new Hashtable();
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

                callaza_i_tPrintThread = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));
                // The apartment state must be set before Start; the thread runs in a
                // single-threaded apartment.
                callaza_i_tPrintThread.SetApartmentState(ApartmentState.STA);
                callaza_i_tPrintThread.Start();

            }
            catch (Exception err)
            {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + err.Message);
            }
        }

        /// <summary>
        /// Starts the PlatAvizo preview for a series once the order preview thread has finished.
        /// </summary>
        private void CALLAZA_m_TlacPlatAviza(String callaza_a_sSeries)
        {

            try
            {
                // Polls once a second while the previous print thread is alive, because both
                // threads read the same shared report fields, and filling them earlier would
                // change what the running thread shows. The calling thread is blocked meanwhile.
                if (callaza_i_tPrintThread != null)
                {
                    while (callaza_i_tPrintThread.IsAlive)
                    {
                        Thread.Sleep(1000);
                    }
                }

                //** generovanie Print Preview v samostatnom threade
                callaza_i_sRptName = "";
                callaza_i_sRptLocation = "";
                callaza_i_htRptParams = new Hashtable();
                callaza_i_htRptParams.Add("Series", callaza_a_sSeries);
                callaza_i_htRptParams.Add("Lng", CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);

                callaza_i_sRptName = "PlatAvizo";

                callaza_i_tPrintThread = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));
                callaza_i_tPrintThread.SetApartmentState(ApartmentState.STA);
                callaza_i_tPrintThread.Start();

            }
            catch (Exception err)
            {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + err.Message);
            }

        }

        /// <summary>
        /// Thread body: reads the shared report fields and shows the report through a new
        /// CALLAZA_ReportView; errors go to a message box from this thread.
        /// </summary>
        private void CALLAZA_m_ThreadTlac()
        {
            try
            {
                CALLAZA_ReportView callaza_l_oFrm = new CALLAZA_ReportView(CALLAZA_p_AddOn);
                callaza_l_oFrm.CALLAZA_m_ShowReport(callaza_i_sRptName, callaza_i_sRptLocation, callaza_i_htRptParams);
            }
            catch (Exception err)
            {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + err.Message);
            }
        }

        /// <summary>
        /// After a sort on a sortable column, copies the matrix back into the table and then
        /// restores the padded 20-character form of the three amount columns.
        /// </summary>
        private void CALLAZA_m_SortMatrix()
        {
            try
            {
                CALLAZA_p_Bussiness.CALLAZA_m_FillDataTableFromMatrix(CALLAZA_p_SboForm, ref callaza_i_sboMatrixFakt, ref callaza_i_dtMatrixFakt, false);
                foreach (DataRow callaza_l_oRow in callaza_i_dtMatrixFakt.Rows)
                {
                    callaza_l_oRow["S_Cast"] = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(base.CALLAZA_m_ParseDecimal(callaza_l_oRow["S_Cast"].ToString()), 6, false).PadLeft(20, '0');
                    callaza_l_oRow["S_CastUhr"] = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(base.CALLAZA_m_ParseDecimal(callaza_l_oRow["S_CastUhr"].ToString()), 6, false).PadLeft(20, '0');
                    callaza_l_oRow["S_CastBank"] = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(base.CALLAZA_m_ParseDecimal(callaza_l_oRow["S_CastBank"].ToString()), 6, false).PadLeft(20, '0');

                }
            }
            catch (Exception err)
            {
                CALLAZA_p_SboApplication.MessageBox(err.Message);
            }

        }

        /// <summary>
        /// Sorts the invoice rows by the criteria held in another matrix, where each row names a
        /// column through the first user data source and a direction through the second. Rows with
        /// an empty column, or with the first valid value of that matrix's column 1, are skipped.
        /// The sorted rows replace the table and refill the matrix.
        /// </summary>
        public void CALLAZA_m_SortTable996(SAPbouiCOM.Matrix callaza_a_sboMatrix996, SAPbouiCOM.UserDataSource callaza_a_sboUDS1, SAPbouiCOM.UserDataSource callaza_a_sboUDS2)
        {
            try
            {
                CALLAZA_p_SboForm.Freeze(true);

                //** pripravim retazec pre sortovanie
                string callaza_l_sSorter = "";
                string callaza_l_sColName;
                string callaza_l_sSort;
                // Values of column 1 in the sort matrix; rows holding its first entry are skipped
                // like empty ones.
                SAPbouiCOM.ValidValues callaza_l_sboValidValues = callaza_a_sboMatrix996.Columns.Item(1).ValidValues;

                // GetLineData loads row j into the bound user data sources, which are read next.
                for (int i = callaza_a_sboMatrix996.RowCount, j = 1; j <= i; j++)
                {
                    callaza_a_sboMatrix996.GetLineData(j);

                    if (callaza_a_sboUDS1.ValueEx != "" && callaza_a_sboUDS1.ValueEx != callaza_l_sboValidValues.Item(0).Value)
                    {
                        // The invoice-matrix column UID maps to the bound table column through
                        // DataBind.Alias; direction "2" gives DESC and anything else ASC. Rows
                        // (Col9, "2") and (Col1, "1") give "a9 DESC,a1 ASC,", where a9 and a1 are
                        // the aliases of those columns.
                        callaza_l_sColName = callaza_i_sboMatrixFakt.Columns.Item(callaza_a_sboUDS1.ValueEx).DataBind.Alias;
                        callaza_l_sSort = (callaza_a_sboUDS2.ValueEx == "2") ? "DESC" : "ASC";
                        callaza_l_sSorter = callaza_l_sSorter + callaza_l_sColName + " " + callaza_l_sSort + ",";
                    }
                }

                //** orezem posledny znak
                callaza_l_sSorter = callaza_l_sSorter.Substring(0, callaza_l_sSorter.Length - 1);


                // The trailing comma was trimmed above. With no usable row the sorter was empty
                // and the trim threw; the catch then shows the message, and the finally block
                // unfreezes the form.
                callaza_i_draMatrixFakt = callaza_i_dtMatrixFakt.Select("1=1", callaza_l_sSorter);

                // CopyToDataTable throws on an empty sequence, so an empty table also ends in the
                // catch.
                callaza_i_dtMatrixFakt = callaza_i_draMatrixFakt.CopyToDataTable();
                CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_p_SboForm, ref callaza_i_sboMatrixFakt, ref callaza_i_dtMatrixFakt);

                callaza_i_clsMatrixFakt = CALLAZA_p_Matrixes[callaza_i_sMatrixFakt];
            }
            catch (Exception err)
            {
                CALLAZA_p_SboApplication.MessageBox(err.Message);
            }
            finally
            {
                // The form is always unfrozen and redrawn, even after an error.
                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_SboForm.Update();
            }

        }
        #endregion
    }
}
