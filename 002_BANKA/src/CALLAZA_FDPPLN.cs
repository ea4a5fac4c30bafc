/*
 * Shows a matrix of rows for one series and opens the record behind a row when one of its link
 * cells is pressed. The constructor records which of two parent forms opened it and loads a query
 * template. On form load the parent's series is put into that template and the matrix is filled
 * from the result. Before a link press, the two-letter prefix of the Col6 cell picks the record
 * type behind Col2. After a press on Col6, the same prefix picks which document to open through
 * the form's own edit and link items. Errors in both link handlers are swallowed, and the base
 * handler still runs.
 */
using System;
using CALLAZA.Base.Form;
using SAPbouiCOM;

namespace CALLAZA.BANKA
{
    public class CALLAZA_FDPPLN : CALLAZA_Form
    {
        /// <summary>
        /// Kept so the properties below can reach the shared business helper through the add-on.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Holds the choose-from-list returned by the last reset in the "YY" branch of the link
        /// handler.
        /// </summary>
        private ChooseFromList _sboCFL_BPPL;
        /// <summary>
        /// At most one of this field and the next is set, matching the type of the parent form.
        /// CALLAZA_m_LoadForm reads the series from whichever one is set.
        /// </summary>
        private CALLAZA_FZPPLN callaza_i_clsFZPPLN;
        private CALLAZA_FZPP callaza_i_clsFZPP;

        private string callaza_i_sErrMsg = string.Empty;
        private string callaza_i_sSer = "";
        private string callaza_i_sSelectMatrix = "";

        /// <summary>
        /// ***********************CONSTRUCTORS (PUBLIC)***********************
        /// </summary>
        public CALLAZA_FDPPLN(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            if (callaza_a_ParentObject != null)
            {
                // Matches on the full type name, so a parent of any other type leaves both parent
                // fields null.
                switch (CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.BANKA.CALLAZA_FZPPLN":
                        callaza_i_clsFZPPLN = (CALLAZA_FZPPLN)CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.BANKA.CALLAZA_FZPP":
                        callaza_i_clsFZPP = (CALLAZA_FZPP)CALLAZA_p_ParentObject;
                        break;
                }
            }
            // Read once, at construction: the first select from the form's SQL source file. It
            // still holds the "callaza_parameter" placeholder, which CALLAZA_m_LoadForm replaces.
            callaza_i_sSelectMatrix = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
        }


        /// <summary>
        /// *************************PROPERTIES (PUBLIC)***********************
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }
        public string CALLAZA_p_Ser
        {
            get { return callaza_i_sSer; }
        }


        /// <summary>
        /// ****************EVENT HANDLER PROCEDURES (PROTECTED)***************
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        /// <summary>
        /// Runs before the link is followed, so it can change which record type the Col2 link
        /// button opens for the pressed row.
        /// </summary>
        protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_MPLN1":
                        if (pVal.Row > 0 && pVal.ColUID == "Col2")
                        {
                            // Col6 of the same row decides the target of Col2, because Col2 alone
                            // does not show the record type.
                            string s_Prefix = this.CALLAZA_p_Matrixes[pVal.ItemUID].CALLAZA_m_GetCellValue("Col6", pVal.Row);

                            if (!string.IsNullOrEmpty(s_Prefix))
                            {
                                // Keeps only the two-letter code, for example "JX123" gives "JX".
                                // A one-character value makes Substring throw, which the empty
                                // catch swallows, so the link target stays as it was.
                                s_Prefix = s_Prefix.Substring(0, 2);
                            }
                           
                            Column sboColumn = ((Matrix)this.CALLAZA_p_Matrixes[pVal.ItemUID].CALLAZA_p_SboMatrix).Columns.Item("Col2");
                            LinkedButton sboLinkedButton;
                            sboLinkedButton = (LinkedButton)sboColumn.ExtendedObject;

                            // An empty Col6 skips the trim and falls to the default, so Col2 opens
                            // a business partner.
                            switch (s_Prefix)
                            {
                                case "JX":                                   
                                    sboLinkedButton.LinkedObject = BoLinkedObject.lf_GLAccounts; 
                                    break;
                                default:
                                    sboLinkedButton.LinkedObject = BoLinkedObject.lf_BusinessPartner; 
                                    break;
                            }

                        }
                        break;
                }
            }
            catch
            {
            }

            // Runs outside the try, so BubbleEvent is set by the base handler even when the code
            // above failed.
            base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Runs after the press. For Col6 it opens the document named by the row rather than using
        /// the column's own link.
        /// </summary>
        protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BoLinkedObject sboDocType;
            
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_MPLN1":
                        if (pVal.Row > 0 && pVal.ColUID == "Col6")
                        {
                            string s_Temp = this.CALLAZA_p_Matrixes[pVal.ItemUID].CALLAZA_m_GetCellValue("Col6", pVal.Row);
                            // No empty check here, unlike the handler above. An empty or
                            // one-character cell throws, and the catch below ignores it.
                            string s_Prefix = s_Temp.Substring(0, 2);
                            // Col6_1 holds the number of the document to open. Col6 only supplies
                            // the type prefix.
                            string s_DebtNumber = this.CALLAZA_p_Matrixes[pVal.ItemUID].CALLAZA_m_GetCellValue("Col6_1", pVal.Row);

                            switch (s_Prefix)
                            {
                                case "FA":
                                    sboDocType = BoLinkedObject.lf_PurchaseInvoice;
                                    // Every document case follows one pattern. The form is frozen,
                                    // the number is written to CALLAZA_EDEB, the link button
                                    // CALLAZA_NDEB is set to the document type and its object code
                                    // string, and it is clicked to open the document. The form is
                                    // then unfrozen.
                                    this.CALLAZA_p_SboForm.Freeze(true);
                                    this.CALLAZA_p_Items["CALLAZA_EDEB"].CALLAZA_p_ValueConverted = s_DebtNumber;
                                    // The string argument goes with sboDocType. Each case pairs
                                    // its own BoLinkedObject value with its own code.
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(this.CALLAZA_p_SboForm, "CALLAZA_NDEB", sboDocType, "18");
                                    this.CALLAZA_p_Items["CALLAZA_NDEB"].CALLAZA_p_SboItem.Click();
                                    this.CALLAZA_p_SboForm.Freeze(false);
                                    break;
                                case "ZP":
                                    // "ZP" rows skip the edit and link button and pass the whole
                                    // Col6 value to a separate helper.
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_LinkToDocumentsSpec(s_Temp);
                                    break;
                                case "PC":
                                    sboDocType = BoLinkedObject.lf_PurchaseInvoiceCreditMemo;
                                    this.CALLAZA_p_SboForm.Freeze(true);
                                    this.CALLAZA_p_Items["CALLAZA_EDEB"].CALLAZA_p_ValueConverted = s_DebtNumber;
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(this.CALLAZA_p_SboForm, "CALLAZA_NDEB", sboDocType, "19");
                                    this.CALLAZA_p_Items["CALLAZA_NDEB"].CALLAZA_p_SboItem.Click();
                                    this.CALLAZA_p_SboForm.Freeze(false);
                                    break;
                                case "CU":
                                    sboDocType = BoLinkedObject.lf_CorrectionInvoice;
                                    this.CALLAZA_p_SboForm.Freeze(true);
                                    this.CALLAZA_p_Items["CALLAZA_EDEB"].CALLAZA_p_ValueConverted = s_DebtNumber;
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(this.CALLAZA_p_SboForm, "CALLAZA_NDEB", sboDocType, "163");
                                    this.CALLAZA_p_Items["CALLAZA_NDEB"].CALLAZA_p_SboItem.Click();
                                    this.CALLAZA_p_SboForm.Freeze(false);
                                    break;
                                // "PF" and "PZ" share one branch and open through the drafts link.
                                // "JE" and "JX" below share the journal posting link.
                                case "PF":
                                case "PZ":
                                    sboDocType = BoLinkedObject.lf_Drafts;
                                    this.CALLAZA_p_SboForm.Freeze(true);
                                    this.CALLAZA_p_Items["CALLAZA_EDEB"].CALLAZA_p_ValueConverted = s_DebtNumber;
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(this.CALLAZA_p_SboForm, "CALLAZA_NDEB", sboDocType, "112");
                                    this.CALLAZA_p_Items["CALLAZA_NDEB"].CALLAZA_p_SboItem.Click();
                                    this.CALLAZA_p_SboForm.Freeze(false);
                                    break;
                                case "JE":
                                case "JX":
                                    sboDocType = BoLinkedObject.lf_JournalPosting;
                                    this.CALLAZA_p_SboForm.Freeze(true);
                                    this.CALLAZA_p_Items["CALLAZA_EDEB"].CALLAZA_p_ValueConverted = s_DebtNumber;
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(this.CALLAZA_p_SboForm, "CALLAZA_NDEB", sboDocType, "30");
                                    this.CALLAZA_p_Items["CALLAZA_NDEB"].CALLAZA_p_SboItem.Click();
                                    this.CALLAZA_p_SboForm.Freeze(false);
                                    break;
                                case "OF":
                                    sboDocType = BoLinkedObject.lf_Invoice;
                                    this.CALLAZA_p_SboForm.Freeze(true);
                                    this.CALLAZA_p_Items["CALLAZA_EDEB"].CALLAZA_p_ValueConverted = s_DebtNumber;
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(this.CALLAZA_p_SboForm, "CALLAZA_NDEB", sboDocType, "13");
                                    this.CALLAZA_p_Items["CALLAZA_NDEB"].CALLAZA_p_SboItem.Click();
                                    this.CALLAZA_p_SboForm.Freeze(false);
                                    break;
                                case "CS":
                                    sboDocType = BoLinkedObject.lf_CorrectionInvoice;
                                    this.CALLAZA_p_SboForm.Freeze(true);
                                    this.CALLAZA_p_Items["CALLAZA_EDEB"].CALLAZA_p_ValueConverted = s_DebtNumber;
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(this.CALLAZA_p_SboForm, "CALLAZA_NDEB", sboDocType, "165");
                                    this.CALLAZA_p_Items["CALLAZA_NDEB"].CALLAZA_p_SboItem.Click();
                                    this.CALLAZA_p_SboForm.Freeze(false);
                                    break;
                                case "OD":
                                    sboDocType = BoLinkedObject.lf_InvoiceCreditMemo;
                                    this.CALLAZA_p_SboForm.Freeze(true);
                                    this.CALLAZA_p_Items["CALLAZA_EDEB"].CALLAZA_p_ValueConverted = s_DebtNumber;
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(this.CALLAZA_p_SboForm, "CALLAZA_NDEB", sboDocType, "14");
                                    this.CALLAZA_p_Items["CALLAZA_NDEB"].CALLAZA_p_SboItem.Click();
                                    this.CALLAZA_p_SboForm.Freeze(false);
                                    break;
                                case "DP":
                                    sboDocType = BoLinkedObject.lf_Receipt;
                                    this.CALLAZA_p_SboForm.Freeze(true);
                                    this.CALLAZA_p_Items["CALLAZA_EDEB"].CALLAZA_p_ValueConverted = s_DebtNumber;
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(this.CALLAZA_p_SboForm, "CALLAZA_NDEB", sboDocType, "24");
                                    this.CALLAZA_p_Items["CALLAZA_NDEB"].CALLAZA_p_SboItem.Click();
                                    this.CALLAZA_p_SboForm.Freeze(false);
                                    break;
                                // "YY" opens no document. It narrows a choose-from-list instead. A
                                // prefix matching no case does nothing.
                                case "YY":
                                    // Skips the two-letter prefix and one more character. For
                                    // example, "YY_ABC" gives "ABC", used as the Code to match.
                                    string s_Type = s_Temp.Substring(3);
                                    // Set before the list is reset, so the choose-from-list result
                                    // is handled by this form.
                                    this.CALLAZA_p_CallerForm = this;
                                    // Filters the list on CALLAZA_ECFL so that only rows whose
                                    // Code equals s_Type are offered.
                                    _sboCFL_BPPL = this.CALLAZA_p_Bussiness.CALLAZA_m_ReSetCFL_Item(this.CALLAZA_p_SboForm, "CALLAZA_ECFL", "CALLAZA_CFL_BPPL", "WELRILIO_BPPL", "Code", BoConditionOperation.co_EQUAL, s_Type);
                                    this.CALLAZA_p_SboForm.ActiveItem = "CALLAZA_ECFL";
                                    // Sends a Tab keystroke to the application while CALLAZA_ECFL
                                    // is the active item.
                                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.SendKeys("{TAB}");
                                    break;
                            }
                        }
                        break;
                }
            }
            catch
            {
            }

            // As in the other handler, the base call sits outside the try and always sets
            // BubbleEvent.
            base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }


        /// <summary>
        /// ****************PRIVATES PROCEDURES AND FUNCTIONS (PRIVATE)********
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // Turns off all six toolbar icons that this switch controls, while the form is
                // open.
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                string s_Series = "";
                // A CALLAZA_FZPP parent takes priority. Otherwise the series comes from the
                // CALLAZA_FZPPLN parent.
                if (callaza_i_clsFZPP != null)
                {
                    s_Series = callaza_i_clsFZPP.CALLAZA_p_Series;
                }
                else
                {
                    s_Series = callaza_i_clsFZPPLN.CALLAZA_p_Ser;
                }

                // String.Replace swaps every occurrence of the placeholder. For example, series
                // "PP01" puts "PP01" in each place the template has "callaza_parameter".
                string s_Query = callaza_i_sSelectMatrix.Replace("callaza_parameter", s_Series);

                // Fills CALLAZA_MPLN1 from the query. Resizing afterwards fits the columns to the
                // loaded data.
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(this.CALLAZA_p_SboForm, "CALLAZA_MPLN1", s_Query);
                this.CALLAZA_p_Matrixes["CALLAZA_MPLN1"].CALLAZA_p_SboMatrix.AutoResizeColumns();

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }

}
