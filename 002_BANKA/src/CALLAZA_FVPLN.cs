/*
 * Collects and checks the filter settings for a payment selection and then opens the CALLAZA_FDPLN
 * form with them. The settings cover payment method, currency, supplier and customer ranges and
 * groups, branches, amounts and dates. SQL texts are read once in the constructor, and their
 * placeholders are later replaced with quote-escaped values. Helper forms (CALLAZA_FZPP,
 * CALLAZA_FZCB, CALLAZA_FZPOB) are opened with this form as caller. Their results come back
 * through the public setters and through shared Hashtables, and the FORM_ACTIVATE handler picks
 * them up according to which flag is set. Continuing requires a payment method whose permission
 * was granted when it was picked in the method combo, followed by the date and bank-specific
 * validations.
 */
using System;
using System.Collections;
using System.Data;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.Bussiness;


namespace CALLAZA.BANKA
{
    public class CALLAZA_FVPLN : CALLAZA_Form
    {
        #region [ATRIBUTY]

        /// <summary>
        /// Add-on instance handed to the constructor; the CALLAZA_p_AddOn and CALLAZA_p_Bussiness
        /// properties both read through it, so it must be set before any SQL text is loaded.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn = null;
        /// <summary>
        /// Form name passed to CALLAZA_Lang.CALLAZA_m_GetErrMsgForm so that error message keys are
        /// looked up for this form.
        /// </summary>
        private string callaza_i_sFormName = "CALLAZA_FVPLN";
        /// <summary>
        /// Last error text; CALLAZA_m_GetISOCurrCod writes into it through its out parameter, and
        /// it is also reused for the localized validation messages.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// False until the first resize event has stored the reference positions in
        /// callaza_i_htResize; after that, every resize repositions the items.
        /// </summary>
        private bool callaza_i_bResize = false;
        /// <summary>
        /// When set through CALLAZA_p_ActiveFDPLN, the next activation resets the due-date and
        /// method/currency fields.
        /// </summary>
        private bool callaza_i_bActiveFDPLN = false;
        /// <summary>
        /// Reference positions captured on the first resize, keyed by item name plus an _L (left)
        /// or _T (top) suffix, and read back as int.
        /// </summary>
        private Hashtable callaza_i_htResize = new Hashtable();
        /// <summary>
        /// Collected filter values keyed by item id; CALLAZA_m_Continue fills it and other code can
        /// read it through CALLAZA_p_FormParams.
        /// </summary>
        private Hashtable callaza_i_htFormParams = new Hashtable();
        /// <summary>
        /// Set by the method combo handler; if it is false, pressing the continue button does
        /// nothing after the empty-method check.
        /// </summary>
        private bool callaza_i_bPermission = false;
        /// <summary>
        /// Set through CALLAZA_p_ActiveFZCB; when true, the next activation reads the group
        /// selection back from _htFParamsFZCB.
        /// </summary>
        private bool _bActiveFZCB = false;
        /// <summary>
        /// Set through CALLAZA_p_ActiveFZPOB; when true, the next activation reads the branch
        /// selection back from _htFParamsFZPOB.
        /// </summary>
        private bool _bActiveFZPOB = false;
        /// <summary>
        /// Parameters for the CALLAZA_FZCB form with keys ITEM, DATA, SELECT and TITLE, created on
        /// the first call of m_GetFZCB.
        /// </summary>
        private Hashtable _htFParamsFZCB = new Hashtable();
        /// <summary>
        /// Supplier groups chosen so far; only the keys are used, and they become the ESkup text
        /// and the CALLAZA_CSkup parameter.
        /// </summary>
        private Hashtable _htBSkup = new Hashtable();
        /// <summary>
        /// Customer groups chosen so far, used the same way as _htBSkup for the ESkupO text and the
        /// CALLAZA_CSkupO parameter.
        /// </summary>
        private Hashtable _htBSkupO = new Hashtable();
        /// <summary>
        /// Parameters for the CALLAZA_FZPOB form with keys DATA and SELECT, created on the first
        /// call of m_GetFZPOB.
        /// </summary>
        private Hashtable _htFParamsFZPOB = new Hashtable();
        /// <summary>
        /// Branches chosen so far; its keys become the EPob text and the CALLAZA_EPob parameter.
        /// </summary>
        private Hashtable _htPob = new Hashtable();
        /// <summary>
        /// Choose-from-list objects attached in CALLAZA_m_LoadForm; the two customer ones stay null
        /// unless one of the PD, DP or JE settings is "Y".
        /// </summary>
        private ChooseFromList callaza_i_sboCFL_DodOd = null;
        private ChooseFromList callaza_i_sboCFL_DodDo = null;
        private ChooseFromList callaza_i_sboCFL_OdbOd = null;
        private ChooseFromList callaza_i_sboCFL_OdbDo = null;
        // PREDBEŽNÉ PLATBY
        private bool _bActiveFZPP = false;
        /// <summary>
        /// Batch series handed in through CALLAZA_p_SeriesPP; the activate handler copies it and
        /// clears it before using it.
        /// </summary>
        private string _sSeriesPP = "";
        /// <summary>
        /// Grouping value handed in through CALLAZA_p_GroupedPP; it is the second parameter of the
        /// predb batch select.
        /// </summary>
        private string _sGroupedPP = "";
        /// <summary>
        /// SQL templates loaded in the constructor, each containing a callaza_parameter placeholder
        /// (the batch one has callaza_parameter1 and callaza_parameter2) that is replaced by text
        /// before execution.
        /// </summary>
        private string callaza_i_sSelectBanka = "";
        private string callaza_i_sSelectStrOut = "";
        private string callaza_i_sSelectValidMe = "";
        private string callaza_i_sSelectPredbDavka = "";
        private string callaza_i_sSelectValidMe2 = "";
        private string callaza_i_sSelectOBPL = "";
        private string callaza_i_sSelectVV_Ucet = "";
        private string callaza_i_sSelectVV_OCRG = "";

        #endregion

        #region [KONSTRUKTOR]

        /// <summary>
        /// Calls the base form constructor first, then keeps the add-on and reads eight SQL texts
        /// by number from the form's SQL source file through the business object.
        /// </summary>
        public CALLAZA_FVPLN(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // This must come before the reads below, because CALLAZA_p_Bussiness dereferences
            // callaza_i_clsAddOn.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            callaza_i_sSelectBanka = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectStrOut = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectValidMe = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectPredbDavka = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);
            callaza_i_sSelectValidMe2 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 5);
            callaza_i_sSelectOBPL = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 6);
            callaza_i_sSelectVV_Ucet = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 91);
            callaza_i_sSelectVV_OCRG = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 93);
        } // CALLAZA_FVPLN

        #endregion

        #region [VLASTNOSTI]

        /// <summary>
        /// Read-only access to the add-on that creates the helper forms and supplies the local
        /// currency.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        } // CALLAZA_p_AddOn
        /// <summary>
        /// Business helper reached through the add-on; it throws if the add-on field is null.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        } // CALLAZA_p_Bussiness
        /// <summary>
        /// Exposes the same Hashtable that CALLAZA_m_Continue fills before it opens CALLAZA_FDPLN.
        /// </summary>
        public Hashtable CALLAZA_p_FormParams
        {
            get { return callaza_i_htFormParams; }
        } // CALLAZA_p_FormParams
        /// <summary>
        /// Write-only flags and values; the FORM_ACTIVATE handler reads them on the next activation
        /// and then resets them.
        /// </summary>
        public bool CALLAZA_p_ActiveFDPLN
        {
            set { this.callaza_i_bActiveFDPLN = value; }
        } // CALLAZA_p_ActiveFDPLN
        public bool CALLAZA_p_ActiveFZPP
        {
            set { _bActiveFZPP = value; }
        } // CALLAZA_p_ActiveFZPP
        public string CALLAZA_p_SeriesPP
        {
            set { _sSeriesPP = value; }
        } // CALLAZA_p_SeriesPP
        public string CALLAZA_p_GroupedPP
        {
            set { _sGroupedPP = value; }
        } // CALLAZA_p_GroupedPP
        /// <summary>
        /// Shared parameter table read by the group selection form; its DATA entry is the live
        /// _htBSkup or _htBSkupO table.
        /// </summary>
        public Hashtable CALLAZA_p_FParamsFZCB
        {
            get { return _htFParamsFZCB; }
        } // CALLAZA_p_FParamsFZCB
        public bool CALLAZA_p_ActiveFZCB
        {
            set { _bActiveFZCB = value; }
        } // CALLAZA_p_ActiveFZCB
        /// <summary>
        /// Shared parameter table for the branch selection form; its DATA entry is the live _htPob
        /// table.
        /// </summary>
        public Hashtable CALLAZA_p_FParamsFZPOB
        {
            get { return _htFParamsFZPOB; }
        } // CALLAZA_p_FParamsFZPOB
        public bool CALLAZA_p_ActiveFZPOB
        {
            set { _bActiveFZPOB = value; }
        } // CALLAZA_p_ActiveFZPOB

        #endregion

        #region [FUNKCIE UDALOSTI APLIKACIE]

        /// <summary>
        /// Fills defaults and choose-from-lists before the base load handling runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        } // CALLAZA_m_FormLoadEvent

        #endregion

        #region [FUNKCIE UDALOSTI FORMULARA]

        //FORM_RESIZE
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The first resize only records reference positions; every later one moves the group
            // labels, the counter fields and the project row.
            try
            {
                if (callaza_i_bResize)
                {
                    // Both group labels go back to the left position of CALLAZA_LDat that was
                    // recorded on the first resize.
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LSkup").Left = (int)callaza_i_htResize["CALLAZA_LSkup_L"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LSkupO").Left = (int)callaza_i_htResize["CALLAZA_LSkupO_L"];
                    // Each counter field sits right after its text field, for example a left of
                    // 100 and a width of 80 put ESkupX at 180.
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ESkupX").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ESkup").Left + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ESkup").Width;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ESkuOX").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ESkupO").Left + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ESkupO").Width;
                    // The project label and both project combos keep their first recorded top and
                    // take their left edges from the date row above them.
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPrj").Top = (int)callaza_i_htResize["CALLAZA_LPrj_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPrjOd").Top = (int)callaza_i_htResize["CALLAZA_LPrj_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPrjDo").Top = (int)callaza_i_htResize["CALLAZA_LPrj_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPrjOd").Top = (int)callaza_i_htResize["CALLAZA_LPrj_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPrjDo").Top = (int)callaza_i_htResize["CALLAZA_LPrj_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPrj").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDat").Left;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPrjOd").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDatOd").Left;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPrjDo").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDatDo").Left;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPrjOd").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EDatOd").Left;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPrjDo").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EDatDo").Left;
                }
                else
                {
                    // Add would throw on a duplicate key, but it runs only once because the flag
                    // is set right after it; any exception here is swallowed by the empty catch,
                    // so the base handler always runs.
                    callaza_i_htResize.Add("CALLAZA_LSkup_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDat").Left);
                    callaza_i_htResize.Add("CALLAZA_LSkupO_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDat").Left);
                    callaza_i_htResize.Add("CALLAZA_LPrj_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPrj").Top);
                    callaza_i_bResize = true;
                }
            }
            catch { }
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        } // CALLAZA_m_FORM_RESIZE_BeforeActionFALSE

        //FORM_ACTIVATE
        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Only one branch runs per activation, in the order FDPLN, FZPP, FZCB, FZPOB; each
            // branch clears its flag first, so it is not repeated on the next activation.
            try
            {
                // Reset after returning from the detail step: the batch field is cleared, HDle is
                // unchecked, the due date is emptied and made editable, and the method and
                // currency combos are re-enabled.
                if (callaza_i_bActiveFDPLN)
                {
                    callaza_i_bActiveFDPLN = false;
                    // SPL. PLATBY
                    CALLAZA_p_Items["CALLAZA_EPD"].CALLAZA_p_ValueConverted = "";
                    ArrayList aZoZ = new ArrayList();
                    aZoZ.Add("CALLAZA_CMet");
                    aZoZ.Add("CALLAZA_CMen");
                    CALLAZA_p_Items["CALLAZA_HDle"].CALLAZA_p_ValueConverted = "N";
                    CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_ValueConverted = "";
                    CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_SboForm.ActiveItem = "CALLAZA_EDSpl";
                    CALLAZA_m_SwitchItemsEnable(aZoZ, true);
                }
                else if (_bActiveFZPP)
                {
                    // PREDBEZNE PLATBY
                    _bActiveFZPP = false;
                    // The series and grouping are copied to locals and the fields are cleared, so
                    // a later activation does not see the same batch again.
                    string sSeriesPP = _sSeriesPP;
                    string sGroupedPP = _sGroupedPP;
                    _sSeriesPP = "";
                    _sGroupedPP = "";
                    CALLAZA_p_Items["CALLAZA_EPD"].CALLAZA_p_ValueConverted = sSeriesPP;
                    ArrayList aList = new ArrayList();
                    aList.Add("CALLAZA_CMet");
                    aList.Add("CALLAZA_CMen");
                    // With a batch series, the first row of the batch select supplies the method,
                    // currency, due date and grouping; without one, HDle is unchecked and the date
                    // is emptied.
                    if (sSeriesPP != "")
                    {
                        string sSelect = callaza_i_sSelectPredbDavka.Replace("callaza_parameter1", m_SqlValue(sSeriesPP));
                        sSelect = sSelect.Replace("callaza_parameter2", m_SqlValue(sGroupedPP));
                        System.Data.DataTable aData = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);
                        // An empty result leaves method, currency, HDle and date unchanged; the
                        // table is released in both cases.
                        if (aData.Rows.Count > 0)
                        {
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CMet", aData.Rows[0]["U_WELRILIO_PayMethCod"].ToString());
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CMen", aData.Rows[0]["U_WELRILIO_DocCur"].ToString());
                            // An empty U_WELRILIO_DateReq checks HDle and clears the date;
                            // otherwise HDle is unchecked and the date is copied.
                            if (aData.Rows[0]["U_WELRILIO_DateReq"].ToString() == "")
                            {
                                CALLAZA_p_Items["CALLAZA_HDle"].CALLAZA_p_ValueConverted = "Y";
                                CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_ValueConverted = "";
                            }
                            else
                            {
                                CALLAZA_p_Items["CALLAZA_HDle"].CALLAZA_p_ValueConverted = "N";
                                CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_ValueConverted = aData.Rows[0]["U_WELRILIO_DateReq"].ToString();
                            }
                            // The grouping check box is checked only when U_WELRILIO_Grouped is
                            // exactly "1".
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_HGrp", aData.Rows[0]["U_WELRILIO_Grouped"].ToString() == "1");
                        }
                        CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(aData);
                    }
                    else
                    {
                        CALLAZA_p_Items["CALLAZA_HDle"].CALLAZA_p_ValueConverted = "N";
                        CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_ValueConverted = "";
                    }
                    CALLAZA_p_SboForm.ActiveItem = "CALLAZA_CMet";
                    // Dodávatelia
                    CALLAZA_p_Items["CALLAZA_HDod"].CALLAZA_p_ValueConverted = "Y";
                    CALLAZA_p_Items["CALLAZA_EDodOd"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_EDodDo"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_CSkup"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_EDodOd"].CALLAZA_p_ValueConverted = "";
                    CALLAZA_p_Items["CALLAZA_EDodDo"].CALLAZA_p_ValueConverted = "";
                    CALLAZA_p_Items["CALLAZA_CSkup"].CALLAZA_p_ValueConverted = "";
                    CALLAZA_p_Items["CALLAZA_BSkup"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_ESkup"].CALLAZA_p_ValueConverted = "";
                    CALLAZA_p_Items["CALLAZA_ESkupX"].CALLAZA_p_ValueConverted = "0x";
                    _htBSkup.Clear();
                    // Customer filters are reset only when HOdb is enabled, which
                    // CALLAZA_m_LoadForm does only if one of the PD, DP or JE settings is "Y".
                    if (CALLAZA_p_Items["CALLAZA_HOdb"].CALLAZA_p_SboItem.Enabled)
                    {
                        CALLAZA_p_Items["CALLAZA_HOdb"].CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items["CALLAZA_EOdbOd"].CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items["CALLAZA_EOdbDo"].CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items["CALLAZA_CSkupO"].CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items["CALLAZA_HOdb"].CALLAZA_p_ValueConverted = "Y";
                        CALLAZA_p_Items["CALLAZA_EOdbOd"].CALLAZA_p_ValueConverted = "";
                        CALLAZA_p_Items["CALLAZA_EOdbDo"].CALLAZA_p_ValueConverted = "";
                        CALLAZA_p_Items["CALLAZA_CSkupO"].CALLAZA_p_ValueConverted = "";
                        CALLAZA_p_Items["CALLAZA_BSkupO"].CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items["CALLAZA_ESkupO"].CALLAZA_p_ValueConverted = "";
                        CALLAZA_p_Items["CALLAZA_ESkuOX"].CALLAZA_p_ValueConverted = "0x";
                        _htBSkupO.Clear();
                    }
                    // The branch filter is cleared as well, both the visible fields and the chosen
                    // keys.
                    CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "N";
                    CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = "";
                    _htPob.Clear();
                    CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_SboForm.ActiveItem = "CALLAZA_EDSpl";
                    // When the values came from a batch, method and currency stay locked (false);
                    // without a series they are re-enabled.
                    CALLAZA_m_SwitchItemsEnable(aList, (sSeriesPP == "") ? true : false);
                }
                else if (_bActiveFZCB)
                {
                    // Dodavatelia - kombinacny box
                    _bActiveFZCB = false;
                    // ITEM holds the button that opened the group form; it decides whether the
                    // supplier or the customer group fields are refreshed.
                    if (_htFParamsFZCB["ITEM"].ToString() == "CALLAZA_BSkupO")
                    {
                        CALLAZA_p_Items["CALLAZA_ESkupO"].CALLAZA_p_ValueConverted = "";
                        CALLAZA_p_Items["CALLAZA_ESkuOX"].CALLAZA_p_ValueConverted = "0x";
                    }
                    else
                    {
                        CALLAZA_p_Items["CALLAZA_ESkup"].CALLAZA_p_ValueConverted = "";
                        CALLAZA_p_Items["CALLAZA_ESkupX"].CALLAZA_p_ValueConverted = "0x";
                    }
                    // DATA is the same Hashtable object as _htBSkup or _htBSkupO, so the selection
                    // made in the other form is already stored there.
                    Hashtable htTmpPar = ((Hashtable)_htFParamsFZCB["DATA"]);
                    // With no keys, the fields stay at "" and "0x" from the reset above.
                    if (htTmpPar.Count > 0)
                    {
                        // Zoradenie haš tabuľky podľa kľúča
                        ArrayList oKeys = new ArrayList(htTmpPar.Keys);
                        // ArrayList.Sort orders the keys as strings, so keys 10, 2 and 1 become
                        // "1|10|2" with counter "3x"; the foreach casts each key to string.
                        oKeys.Sort();
                        int iRowCount = 0;
                        string sZakVy = "";
                        foreach (string skey in oKeys)
                        {
                            iRowCount++;
                            sZakVy += skey + '|';
                        }
                        // Removes the trailing '|' from the joined text.
                        if (sZakVy != "")
                            sZakVy = sZakVy.Substring(0, sZakVy.Length - 1);
                        if (_htFParamsFZCB["ITEM"].ToString() == "CALLAZA_BSkupO")
                        {
                            CALLAZA_p_Items["CALLAZA_ESkupO"].CALLAZA_p_ValueConverted = sZakVy;
                            CALLAZA_p_Items["CALLAZA_ESkuOX"].CALLAZA_p_ValueConverted = iRowCount + "x";
                        }
                        else
                        {
                            CALLAZA_p_Items["CALLAZA_ESkup"].CALLAZA_p_ValueConverted = sZakVy;
                            CALLAZA_p_Items["CALLAZA_ESkupX"].CALLAZA_p_ValueConverted = iRowCount + "x";
                        }
                    }
                }
                else if (_bActiveFZPOB)
                {
                    // Pob
                    _bActiveFZPOB = false;
                    // The branch fields are cleared first; HPob is checked again only if at least
                    // one branch key was returned.
                    CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "N";
                    CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = "";
                    Hashtable htTmpPar = ((Hashtable)_htFParamsFZPOB["DATA"]);
                    if (htTmpPar.Count > 0)
                    {
                        // Zoradenie haš tabuľky podľa kľúča
                        ArrayList oKeys = new ArrayList(htTmpPar.Keys);
                        // Keys are sorted and joined with '|' in the same way as the group keys
                        // above; for example, keys B and A give "A|B".
                        oKeys.Sort();
                        int iRowCount = 0;
                        string sZakVy = "";
                        foreach (string skey in oKeys)
                        {
                            iRowCount++;
                            sZakVy += skey + '|';
                        }
                        if (sZakVy != "")
                            sZakVy = sZakVy.Substring(0, sZakVy.Length - 1);
                        CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = sZakVy;
                        CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "Y";
                    }
                }
            }
            catch { }
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        } // CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE

        //CHOOSE_FROM_LIST
        protected override void CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The event is read as a choose-from-list event, and the list that fired is looked
                // up by its id.
                IChooseFromListEvent oCFLEvento = (IChooseFromListEvent)pVal;
                string sCFL_ID = new string(oCFLEvento.ChooseFromListUID.ToCharArray());
                ChooseFromList oCFL = this.CALLAZA_p_SboForm.ChooseFromLists.Item(sCFL_ID);
                SAPbouiCOM.DataTable oDataTable = oCFLEvento.SelectedObjects;
                if (oDataTable != null)
                {
                    try
                    {
                        // The target edit field is derived from the list id, for example
                        // CALLAZA_CFL_DodOd becomes CALLAZA_EDodOd, and it receives the CardCode
                        // of the first selected row.
                        string sItem = oCFL.UniqueID.Replace("_CFL_", "_E");
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, sItem, (oDataTable.GetValue("CardCode", 0)).ToString());
                    }
                    catch { }
                }
            }
            catch { }
            base.CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref pVal, out BubbleEvent);
        } // CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE

        //COMBO_SELECT
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                string sSelect = "";
                string sSubModul = "";
                string sBank = "";
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_CMet":
                        // The permission is cleared before each new method is checked, so a method
                        // without a submodule, or one that fails the check, blocks the continue
                        // button.
                        callaza_i_bPermission = false;
                        // Zmeniť povolenie
                        sSubModul = CALLAZA_p_Bussiness.CALLAZA_m_GetSubModulFromPayMethCod(CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted);
                        if (sSubModul != "")
                        {
                            // The permission check uses module "PLPR" and the resolved submodule,
                            // together with the demo flag.
                            callaza_i_bPermission = CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PLPR", sSubModul, CALLAZA_DEMO.CALLAZA_p_UseDemo,true);
                        }
                        // The bank for the chosen method is looked up, and the first value of the
                        // record is written into CALLAZA_EBanka.
                        sSelect = callaza_i_sSelectBanka.Replace("callaza_parameter", m_SqlValue(CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted));
                        sBank = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EBanka", sBank);
                        break;
                    case "CALLAZA_CMen":
                        // Only the error text is used here; if the currency cannot be converted to
                        // an ISO code, the returned message is shown.
                        CALLAZA_p_Bussiness.CALLAZA_m_GetISOCurrCod(CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted, out callaza_i_sErrMsg);
                        if (callaza_i_sErrMsg != "")
                        {
                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                        break;
                }
            }
            catch { }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        } // CALLAZA_m_COMBO_SELECT_BeforeActionFALSE

        //ITEM_PRESSED
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    // BUTTON DODAVATEĽ - OD
                    case "CALLAZA_HDod":
                        // Checking the box enables the supplier range, group combo and group
                        // button; unchecking clears them, disables them and empties the chosen
                        // supplier groups.
                        if (CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboCheckBox.Checked)
                        {
                            CALLAZA_p_Items["CALLAZA_EDodOd"].CALLAZA_p_SboItem.Enabled = true;
                            CALLAZA_p_Items["CALLAZA_EDodDo"].CALLAZA_p_SboItem.Enabled = true;
                            CALLAZA_p_Items["CALLAZA_CSkup"].CALLAZA_p_SboItem.Enabled = true;
                            CALLAZA_p_Items["CALLAZA_BSkup"].CALLAZA_p_SboItem.Enabled = true;
                        }
                        else
                        {
                            // Focus is moved to the method combo first, because the focused item
                            // cannot be disabled.
                            CALLAZA_p_SboForm.ActiveItem = "CALLAZA_CMet";
                            CALLAZA_p_Items["CALLAZA_EDodOd"].CALLAZA_p_ValueConverted = "";
                            CALLAZA_p_Items["CALLAZA_EDodDo"].CALLAZA_p_ValueConverted = "";
                            CALLAZA_p_Items["CALLAZA_CSkup"].CALLAZA_p_ValueConverted = "";
                            CALLAZA_p_Items["CALLAZA_EDodOd"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_EDodDo"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_CSkup"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_ESkup"].CALLAZA_p_ValueConverted = "";
                            CALLAZA_p_Items["CALLAZA_ESkupX"].CALLAZA_p_ValueConverted = "0x";
                            CALLAZA_p_Items["CALLAZA_BSkup"].CALLAZA_p_SboItem.Enabled = false;
                            _htBSkup.Clear();
                        }
                        break;
                    // BUTTON ODBERATEĽ - OD
                    case "CALLAZA_HOdb":
                        // Handles the customer filters in the same way as the supplier filters,
                        // including clearing _htBSkupO.
                        if (CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboCheckBox.Checked)
                        {
                            CALLAZA_p_Items["CALLAZA_EOdbOd"].CALLAZA_p_SboItem.Enabled = true;
                            CALLAZA_p_Items["CALLAZA_EOdbDo"].CALLAZA_p_SboItem.Enabled = true;
                            CALLAZA_p_Items["CALLAZA_CSkupO"].CALLAZA_p_SboItem.Enabled = true;
                            CALLAZA_p_Items["CALLAZA_BSkupO"].CALLAZA_p_SboItem.Enabled = true;
                        }
                        else
                        {
                            CALLAZA_p_SboForm.ActiveItem = "CALLAZA_CMet";
                            CALLAZA_p_Items["CALLAZA_EOdbOd"].CALLAZA_p_ValueConverted = "";
                            CALLAZA_p_Items["CALLAZA_EOdbDo"].CALLAZA_p_ValueConverted = "";
                            CALLAZA_p_Items["CALLAZA_CSkupO"].CALLAZA_p_ValueConverted = "";
                            CALLAZA_p_Items["CALLAZA_EOdbOd"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_EOdbDo"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_CSkupO"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_ESkupO"].CALLAZA_p_ValueConverted = "";
                            CALLAZA_p_Items["CALLAZA_ESkuOX"].CALLAZA_p_ValueConverted = "0x";
                            CALLAZA_p_Items["CALLAZA_BSkupO"].CALLAZA_p_SboItem.Enabled = false;
                            _htBSkupO.Clear();
                        }
                        break;
                    // BUTTON PATRI DO DÁVKY
                    case "CALLAZA_HDle":
                        // Checking HDle clears and disables the due date; unchecking enables it
                        // and clicks it so that the cursor lands in it.
                        if (CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboCheckBox.Checked)
                        {
                            // aktivujem 
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDSpl", "");
                            CALLAZA_p_SboForm.ActiveItem = "CALLAZA_CMet";
                            CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_SboItem.Enabled = false;
                        }
                        else
                        {
                            CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_SboItem.Enabled = true;
                            CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_SboItem.Click();         // aktívny, zobrazím kurzor
                        } // if
                        break;
                    // BUTTON POKRAČOVAŤ
                    case "3":
                        // Continue requires a method, then the permission, then the due-date
                        // check, then the bank-specific validation, and only then calls
                        // CALLAZA_m_Continue.
                        if (CALLAZA_p_Items["CALLAZA_CMet"].CALLAZA_p_ValueConverted == "")
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                        else
                        {
                            if (callaza_i_bPermission)
                            {
                                // Validácia povinný dátum záloženia
                                bool bOk2 = true;
                                if (bOk2)
                                {
                                    // If HDle is unchecked, a due date is mandatory (message _02)
                                    // and must not lie before today (message _03).
                                    if (!CALLAZA_p_Items["CALLAZA_HDle"].CALLAZA_p_SboCheckBox.Checked && CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_ValueConverted == "")
                                    {
                                        bOk2 = false;
                                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_02");
                                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                                    }
                                    else if (!CALLAZA_p_Items["CALLAZA_HDle"].CALLAZA_p_SboCheckBox.Checked)
                                    {
                                        string sDatumLehoty = CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_ValueConverted;
                                        string sDnes = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                                        // Today's date, as returned for SQL, and the entered date
                                        // are both turned into integers by CALLAZA_m_ParseInt; if
                                        // today's number is larger, continuing is refused.
                                        if ((CALLAZA_m_ParseInt(sDnes)) > (CALLAZA_m_ParseInt(sDatumLehoty)))
                                        {
                                            bOk2 = false;
                                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_03");
                                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                                        }
                                    }
                                }
                                if (bOk2)
                                {
                                    // An exception rethrown by CALLAZA_m_SpecificValidation ends
                                    // in this method's empty catch, so nothing continues and no
                                    // message is shown.
                                    if (CALLAZA_m_SpecificValidation(CALLAZA_p_Items["CALLAZA_CMet"].CALLAZA_p_ValueConverted))
                                    {
                                        CALLAZA_m_Continue();
                                    }
                                }
                            }
                        }
                        break;

                    // BUTTON PREDBEŽNÉ PLATBY
                    case "CALLAZA_BPD":
                        // The batch flag and values are cleared before CALLAZA_FZPP opens, so only
                        // values set again during that form are applied on reactivation.
                        _bActiveFZPP = false;
                        _sSeriesPP = "";
                        _sGroupedPP = "";
                        this.CALLAZA_p_CallerForm = this;
                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZPP", this);
                        break;

                    // Both group buttons share one handler; the button id picks the target table
                    // and the partner type.
                    case "CALLAZA_BSkup":
                    case "CALLAZA_BSkupO":
                        m_GetFZCB(pVal.ItemUID);
                        break;

                    case "CALLAZA_BPob":
                        m_GetFZPOB();
                        break;
                    // Checking the branch box opens the branch selection; unchecking clears the
                    // chosen branches.
                    case "CALLAZA_HPob":
                        if (CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboCheckBox.Checked)
                        {
                            m_GetFZPOB();
                        }
                        else
                        {
                            // CALLAZA_m_Continue later overwrites CALLAZA_EPob from _htPob and
                            // blanks it whenever HPob is "N".
                            callaza_i_htFormParams["CALLAZA_EPob"] = "";
                            _htPob.Clear();
                        }
                        break;
                }
            }
            catch { }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        } // CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE

        #endregion

        #region [METODY - SPRACOVANIE ZOBRAZENIA FORMULARA]

        private void CALLAZA_m_LoadForm()
        {
            // Sets initial values and visibility; any exception is shown in a message box instead
            // of being propagated.
            try
            {
                // TOOLBAR
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // ITEMY - COMBO UCTY
                this.CALLAZA_m_SetItemValidValuesDB((ComboBox)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CUcOd").Specific, callaza_i_sSelectVV_Ucet, false);
                this.CALLAZA_m_SetItemValidValuesDB((ComboBox)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CUcDo").Specific, callaza_i_sSelectVV_Ucet, false);

                // CHOOSE FROM LIST
                callaza_i_sboCFL_DodOd = this.CALLAZA_m_SetCFL_Item(this.CALLAZA_p_SboForm, "CALLAZA_EDodOd", "CALLAZA_CFL_DodOd", "2", "CardCode", BoConditionOperation.co_EQUAL, "CardType", "S");
                callaza_i_sboCFL_DodDo = this.CALLAZA_m_SetCFL_Item(this.CALLAZA_p_SboForm, "CALLAZA_EDodDo", "CALLAZA_CFL_DodDo", "2", "CardCode", BoConditionOperation.co_EQUAL, "CardType", "S");
                // The PD, DP and JE settings decide whether the customer filter is enabled and
                // checked; otherwise HOdb stays "N" and the customer fields get no
                // choose-from-list.
                string sPD = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_PD"].ToString();
                string sDP = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_DP"].ToString();
                string sJE = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_JE"].ToString();
                CALLAZA_p_Items["CALLAZA_HDod"].CALLAZA_p_ValueConverted = "Y";
                CALLAZA_p_Items["CALLAZA_HOdb"].CALLAZA_p_ValueConverted = "N";
                if ((sPD == "Y") || (sDP == "Y") || (sJE == "Y"))
                {
                    CALLAZA_p_Items["CALLAZA_HOdb"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_HOdb"].CALLAZA_p_ValueConverted = "Y";
                    CALLAZA_p_Items["CALLAZA_EOdbOd"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_EOdbDo"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_CSkupO"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_BSkupO"].CALLAZA_p_SboItem.Enabled = true;
                    callaza_i_sboCFL_OdbOd = this.CALLAZA_m_SetCFL_Item(this.CALLAZA_p_SboForm, "CALLAZA_EOdbOd", "CALLAZA_CFL_OdbOd", "2", "CardCode", BoConditionOperation.co_EQUAL, "CardType", "C");
                    callaza_i_sboCFL_OdbDo = this.CALLAZA_m_SetCFL_Item(this.CALLAZA_p_SboForm, "CALLAZA_EOdbDo", "CALLAZA_CFL_OdbDo", "2", "CardCode", BoConditionOperation.co_EQUAL, "CardType", "C");
                }
                // Defaults: local currency, an amount range from 0 to 999999999.99, both check
                // boxes on, HPNAK taken from the settings, and the group counters at "0x".
                CALLAZA_p_Items["CALLAZA_CMen"].CALLAZA_p_ValueConverted = CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;
                CALLAZA_p_Items["CALLAZA_ECasOd"].CALLAZA_p_ValueConverted = "0";
                CALLAZA_p_Items["CALLAZA_ECasDo"].CALLAZA_p_ValueConverted = "999999999.99";
                CALLAZA_p_Items["CALLAZA_HPrPap"].CALLAZA_p_ValueConverted = "Y";
                CALLAZA_p_Items["CALLAZA_HPA"].CALLAZA_p_ValueConverted = "Y";
                CALLAZA_p_Items["CALLAZA_HPNAK"].CALLAZA_p_ValueConverted = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_PNAK"].ToString();
                CALLAZA_p_Items["CALLAZA_ESkupX"].CALLAZA_p_ValueConverted = "0x";
                CALLAZA_p_Items["CALLAZA_ESkuOX"].CALLAZA_p_ValueConverted = "0x";
                // The branch check box and button are shown only when the business layer reports
                // that branches are enabled.
                if (CALLAZA_p_Bussiness.CALLAZA_m_EnableBranches())
                {
                    CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items["CALLAZA_BPob"].CALLAZA_p_SboItem.Visible = true;
                }
                else
                {
                    CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items["CALLAZA_BPob"].CALLAZA_p_SboItem.Visible = false;
                }
                string sZDS = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_ZDS"].ToString();
                // The ZDS setting is negated for display, for example "5" is shown as "-5".
                sZDS = (CALLAZA_m_ParseInt(sZDS) * -1).ToString();
                StaticText oStatic = (StaticText)CALLAZA_p_Items["CALLAZA_LZDS"].CALLAZA_p_SboItem.Specific;
                oStatic.Caption = sZDS;
                // Ends by having the business layer run its negative-value correction for "PLN",
                // making sure the form is selected, and putting it into OK mode.
                CALLAZA_p_Bussiness.CALLAZA_m_CorrectNegativeValues_BAmP("PLN");
                if (!CALLAZA_p_SboForm.Selected)
                {
                    CALLAZA_p_SboForm.Select();
                }
                this.CALLAZA_m_ModeOk();
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox(e.Message);
            }
        } // CALLAZA_m_LoadForm

        /// <summary>
        /// Returns false and shows messages when the method's bank format needs data that is
        /// missing; for other formats it only checks the currency.
        /// </summary>
        private bool CALLAZA_m_SpecificValidation(string a_sMet)
        {
            bool bReturn = true;
            System.Data.DataTable oData = null;
            try
            {
                ArrayList aMsg = new ArrayList();
                // Validácie BÁNKA
                string sSelect2 = "";
                string sVysledok;
                string sFinalCode = "";
                // The code returned for the method selects the group of checks below; a code
                // outside every case gets no bank-specific check.
                sSelect2 = callaza_i_sSelectStrOut.Replace("callaza_parameter", m_SqlValue(a_sMet));
                sFinalCode = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect2);
                switch (sFinalCode)
                {
                    case "K01O":
                    case "G01O":
                    case "V01O":
                    case "M01O":
                    case "M03O":
                    case "A01O":
                    case "C01O":
                    case "D01O":
                    case "G02O":
                    case "G03O":
                    case "V02O":
                    case "C02O":
                    case "C04O":
                    case "C05O":
                    case "G04O":
                        break;
                    case "M02O":
                    case "M04O":
                    case "D02O":
                    case "C03O":
                    case "C06O":
                    case "C07O":
                        // For these codes, the method must return a non-empty value from the
                        // validation select; otherwise message _02 is collected.
                        sSelect2 = callaza_i_sSelectValidMe.Replace("callaza_parameter", m_SqlValue(a_sMet));
                        sVysledok = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect2);
                        if (sVysledok == "")
                        {
                            aMsg.Add("CALLAZA_m_SpecificValidation_02");
                        }
                        break;
                    case "S01O":
                    case "S02O":
                    case "S03O":
                        // For these codes, the method must return a row with swift and iban, and
                        // the currency must be "EUR".
                        sSelect2 = callaza_i_sSelectValidMe2.Replace("callaza_parameter", m_SqlValue(a_sMet));
                        oData = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect2);
                        if ((oData != null) && (oData.Rows.Count > 0))
                        {
                            // v DT je swift a iban ... platobna metoda v poriadku
                            if (oData.Rows[0]["swift"].ToString() == "") aMsg.Add("CALLAZA_m_SpecificValidation_02");
                            if (oData.Rows[0]["iban"].ToString() == "") aMsg.Add("CALLAZA_m_SpecificValidation_03");
                            if (CALLAZA_p_Items["CALLAZA_CMen"].CALLAZA_p_ValueConverted != "EUR")
                            {
                                aMsg.Add("CALLAZA_m_SpecificValidation_05");
                            }
                        }
                        else
                        {
                            // nenájdený riadok v DT ... platobná metoda nie je IBAN
                            bReturn = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SpecificValidation_04");
                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                        break;
                }
                // Collected keys are shown in one box: the _01 header followed by one line per
                // key, for example an empty swift with currency USD adds _02 and _05.
                if (aMsg.Count > 0)
                {
                    bReturn = false;
                    string sMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SpecificValidation_01");
                    foreach (string sMsg2 in aMsg)
                    {
                        sMsg += "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, sMsg2);
                    }
                    CALLAZA_p_SboApplication.MessageBox(sMsg);
                }
                else
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_GetISOCurrCod(CALLAZA_p_Items["CALLAZA_CMen"].CALLAZA_p_ValueConverted, out callaza_i_sErrMsg);
                    if (callaza_i_sErrMsg != "")
                    {
                        bReturn = false;
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                    }
                }
            } // try
            catch (Exception ex)
            {
                // Exceptions are passed to the caller; the finally block below releases oData,
                // which is still null unless the swift/iban query ran.
                throw ex;
            }
            finally
            {
                CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(oData);
            }
            return bReturn;
        } // CALLAZA_m_SpecificValidation

        // spracovanie dát
        private void CALLAZA_m_Continue()
        {
            try
            {
                // The keys are created only on the first call; later calls overwrite the values,
                // so the table always holds the same keys.
                if (callaza_i_htFormParams.Count == 0)
                {
                    callaza_i_htFormParams.Add("CALLAZA_EDatOd", "");                   // Dátum dozadu od
                    callaza_i_htFormParams.Add("CALLAZA_EDatDo", "");                   // Dátum dozadu do
                    callaza_i_htFormParams.Add("CALLAZA_HDod", "");                     // Checkbox - Dodávatelia
                    callaza_i_htFormParams.Add("CALLAZA_EDodOd", "");                   // Dodávatelia - Od
                    callaza_i_htFormParams.Add("CALLAZA_EDodDo", "");                   // Dodávatelia - Do
                    callaza_i_htFormParams.Add("CALLAZA_CSkup", "");
                    callaza_i_htFormParams.Add("CALLAZA_HOdb", "");                     // Checkbox - Odberatelia
                    callaza_i_htFormParams.Add("CALLAZA_EOdbOd", "");                   // Odberatelia - Od
                    callaza_i_htFormParams.Add("CALLAZA_EOdbDo", "");                   // Odberatelia - Do
                    callaza_i_htFormParams.Add("CALLAZA_CSkupO", "");
                    callaza_i_htFormParams.Add("CALLAZA_HPob", "");                     // Checkbox - Pobočka
                    callaza_i_htFormParams.Add("CALLAZA_EPob", "");                     // Pobočka
                    callaza_i_htFormParams.Add("CALLAZA_ECasOd", "");                   // Čas od
                    callaza_i_htFormParams.Add("CALLAZA_ECasDo", "");                   // Čas do
                    callaza_i_htFormParams.Add("CALLAZA_CMen", "");                     // Mena
                    callaza_i_htFormParams.Add("CALLAZA_HDle", "");                     // Checkbox - patrí do Splátky
                    callaza_i_htFormParams.Add("CALLAZA_EDSpl", "");                    // Splátka - Dátum záloženia
                    callaza_i_htFormParams.Add("CALLAZA_CMet", "");                     // Metódy
                    callaza_i_htFormParams.Add("CALLAZA_CUcOd", "");                    // Účty - Od
                    callaza_i_htFormParams.Add("CALLAZA_CUcDo", "");                    // Účty - Do
                    callaza_i_htFormParams.Add("CALLAZA_CPrjOd", "");                   // Projekty - od
                    callaza_i_htFormParams.Add("CALLAZA_CPrjDo", "");                   // Projekty - do
                    callaza_i_htFormParams.Add("CALLAZA_HGrp", "");                     // Zoskupenie
                    callaza_i_htFormParams.Add("CALLAZA_HPrPap", "");                   // Print do papiera
                    callaza_i_htFormParams.Add("CALLAZA_HPA", "");                      // Platnosť k
                    callaza_i_htFormParams.Add("CALLAZA_HFltPM", "");                   // FLT - PM
                    callaza_i_htFormParams.Add("CALLAZA_CPD", "");                      // Predbežná dávka
                    callaza_i_htFormParams.Add("CALLAZA_HPNAK", "");                    // Použiť partnerský názov ako konštantný symbol
                }
                callaza_i_htFormParams["CALLAZA_EDatOd"] = CALLAZA_p_Items["CALLAZA_EDatOd"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_EDatDo"] = CALLAZA_p_Items["CALLAZA_EDatDo"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_HDod"] = CALLAZA_p_Items["CALLAZA_HDod"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_EDodOd"] = CALLAZA_p_Items["CALLAZA_EDodOd"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_EDodDo"] = CALLAZA_p_Items["CALLAZA_EDodDo"].CALLAZA_p_ValueConverted;
                // Group parameters come from the chosen keys as comma-separated lists, not from
                // the text fields.
                callaza_i_htFormParams["CALLAZA_CSkup"] = m_SetValueFZCB(_htBSkup, "INT");
                callaza_i_htFormParams["CALLAZA_HOdb"] = CALLAZA_p_Items["CALLAZA_HOdb"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_EOdbOd"] = CALLAZA_p_Items["CALLAZA_EOdbOd"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_EOdbDo"] = CALLAZA_p_Items["CALLAZA_EOdbDo"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_CSkupO"] = m_SetValueFZCB(_htBSkupO, "INT");
                callaza_i_htFormParams["CALLAZA_HPob"] = CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_EPob"] = m_SetValueFZPOB(_htPob);
                // The branch list is sent only while HPob is checked.
                if (callaza_i_htFormParams["CALLAZA_HPob"].ToString() == "N")
                    callaza_i_htFormParams["CALLAZA_EPob"] = "";
                callaza_i_htFormParams["CALLAZA_ECasOd"] = CALLAZA_p_Items["CALLAZA_ECasOd"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_ECasDo"] = CALLAZA_p_Items["CALLAZA_ECasDo"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_CMen"] = CALLAZA_p_Items["CALLAZA_CMen"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_HDle"] = CALLAZA_p_Items["CALLAZA_HDle"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_EDSpl"] = CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_CMet"] = CALLAZA_p_Items["CALLAZA_CMet"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_CUcOd"] = CALLAZA_p_Items["CALLAZA_CUcOd"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_CUcDo"] = CALLAZA_p_Items["CALLAZA_CUcDo"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_CPrjOd"] = CALLAZA_p_Items["CALLAZA_CPrjOd"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_CPrjDo"] = CALLAZA_p_Items["CALLAZA_CPrjDo"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_HGrp"] = CALLAZA_p_Items["CALLAZA_HGrp"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_HPrPap"] = CALLAZA_p_Items["CALLAZA_HPrPap"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_HPA"] = CALLAZA_p_Items["CALLAZA_HPA"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_HFltPM"] = CALLAZA_p_Items["CALLAZA_HFltPM"].CALLAZA_p_ValueConverted;
                // The CALLAZA_CPD key is filled from the item CALLAZA_EPD.
                callaza_i_htFormParams["CALLAZA_CPD"] = CALLAZA_p_Items["CALLAZA_EPD"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_HPNAK"] = CALLAZA_p_Items["CALLAZA_HPNAK"].CALLAZA_p_ValueConverted;
                // The flag is cleared before CALLAZA_FDPLN opens; the reset on return depends on
                // it being set again through CALLAZA_p_ActiveFDPLN.
                callaza_i_bActiveFDPLN = false;
                this.CALLAZA_p_CallerForm = this;
                this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPLN", this);
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox(e.Message);
            }
        } // CALLAZA_m_Continue

        // hodnota vložená do SQL textu
        private static string m_SqlValue(string a_sValue)
        {
            // Doubles single quotes so that a value can sit inside a quoted SQL literal, for
            // example a'b becomes a''b; null is returned unchanged.
            return a_sValue == null ? a_sValue : a_sValue.Replace("'", "''");
        } // m_SqlValue

        #endregion

        #region [METODY - PRIDANE - UPRAVENA PLATBA]

        /// <summary>
        /// Fills the shared parameter table for the chosen group button and opens CALLAZA_FZCB; the
        /// choice comes back in the FORM_ACTIVATE handler.
        /// </summary>
        private void m_GetFZCB(string a_sItem)
        {
            try
            {
                // The keys are added only once so that the later indexer assignments just replace
                // values.
                if (_htFParamsFZCB.Count == 0)
                {
                    _htFParamsFZCB.Add("ITEM", "");                     // Button, Ktory bol stlaceny
                    _htFParamsFZCB.Add("DATA", "");                     // HasTable
                    _htFParamsFZCB.Add("SELECT", "");                   // SQL select
                    _htFParamsFZCB.Add("TITLE", "");                    // Title
                }
                _htFParamsFZCB["ITEM"] = a_sItem;
                switch (a_sItem)
                {
                    case "CALLAZA_BSkup":
                        // DATA holds a reference to the live table, so selections made in the
                        // other form change _htBSkup directly.
                        _htFParamsFZCB["DATA"] = _htBSkup;
                        // The group select is filled with "S" for suppliers and "C" for customers,
                        // the same CardType values used by the choose-from-lists.
                        _htFParamsFZCB["SELECT"] = callaza_i_sSelectVV_OCRG.Replace("callaza_parameter", "S");
                        _htFParamsFZCB["TITLE"] = CALLAZA_p_Items["CALLAZA_LSkup"].CALLAZA_p_SboStaticText.Caption;
                        break;
                    case "CALLAZA_BSkupO":
                        _htFParamsFZCB["DATA"] = _htBSkupO;
                        _htFParamsFZCB["SELECT"] = callaza_i_sSelectVV_OCRG.Replace("callaza_parameter", "C");
                        _htFParamsFZCB["TITLE"] = CALLAZA_p_Items["CALLAZA_LSkupO"].CALLAZA_p_SboStaticText.Caption;
                        break;
                }
                // Zavolam formular
                _bActiveFZCB = false;
                this.CALLAZA_p_CallerForm = this;
                this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCB", this);
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox(e.Message);
            }
        } // m_GetFZCB
        /// <summary>
        /// Joins the keys in Hashtable enumeration order, which need not be sorted: "INT" gives 3,1
        /// and any other type gives '3','1'. An empty table gives "".
        /// </summary>
        private string m_SetValueFZCB(Hashtable a_htTmp, string a_sType)
        {
            string sZakVy = "";
            try
            {
                if (a_htTmp.Count > 0)
                {
                    foreach (DictionaryEntry oku in a_htTmp)
                    {
                        string sH = oku.Key.ToString();
                        switch (a_sType)
                        {
                            case "INT":
                                sH += ",";
                                break;
                            default:
                                sH = "'" + sH + "',";
                                break;
                        }
                        sZakVy += sH;
                    }
                    // Removes the trailing comma.
                    if (sZakVy != "")
                        sZakVy = sZakVy.Substring(0, sZakVy.Length - 1);
                }
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox(e.Message);
            }
            return sZakVy;
        } // m_SetValueFZCB

        /// <summary>
        /// Points DATA at _htPob and builds the branch select for the current company user before
        /// opening CALLAZA_FZPOB.
        /// </summary>
        private void m_GetFZPOB()
        {
            try
            {
                if (_htFParamsFZPOB.Count == 0)
                {
                    _htFParamsFZPOB.Add("DATA", "");                     // HasTable
                    _htFParamsFZPOB.Add("SELECT", "");                   // SQL select
                }
                _htFParamsFZPOB["DATA"] = _htPob;
                // The user name is quote-escaped before it is placed into the SQL text.
                _htFParamsFZPOB["SELECT"] = callaza_i_sSelectOBPL.Replace("callaza_parameter", m_SqlValue(CALLAZA_p_SboCompany.UserName));
                _bActiveFZPOB = false;
                this.CALLAZA_p_CallerForm = this;
                this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZPOB", this);
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox(e.Message);
            }
        } // m_GetFZPOB
        /// <summary>
        /// Joins the branch keys, unquoted and unsorted, with commas, for example 2,5; an empty
        /// table gives "".
        /// </summary>
        private string m_SetValueFZPOB(Hashtable a_htTmp)
        {
            string sZakVy = "";
            try
            {
                if (a_htTmp.Count > 0)
                {
                    foreach (DictionaryEntry oku in a_htTmp)
                    {
                        string sH = oku.Key.ToString();
                        sH += ",";
                        sZakVy += sH;
                    }
                    if (sZakVy != "")
                        sZakVy = sZakVy.Substring(0, sZakVy.Length - 1);
                }
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox(e.Message);
            }
            return sZakVy;
        } // m_SetValueFZPOB

        #endregion

    } // CALLAZA_FVPLN
} // CALLAZA.BANKA
