/*
 * Edits one settings record in the WELRILIO_BNAS user table through an SAP Business One form. The
 * constructor loads seven query texts. The load event then reads the record, creates it if none
 * exists, shows one tab per permitted module and fills combo boxes from the queries. It also
 * decrypts the stored passwords into each field and its confirmation copy. Item events mark fields
 * as changed and switch panes. Pressing OK in update mode validates the fields, re-encrypts the
 * passwords and writes the record. Folder pickers run on separate STA threads, and a shared flag
 * blocks closing the form while one is open.
 */
using System;
using System.IO;
using System.Collections;
using System.Threading;

using SAPbouiCOM;

using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;
using CALLAZA.BANKA;

namespace CALLAZA.BANKA
{
    /// <summary>
    /// Overrides the event hooks of CALLAZA_Form for this form. Each override does its own work
    /// first and then passes the event to the base implementation, unless its own work has vetoed
    /// the event.
    /// </summary>
    public class CALLAZA_FDNAS : CALLAZA_Form
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Reads query texts 1 to 7 from the SQL source XML before any form event runs. Query 1
        /// drives the record read in CALLAZA_m_LoadForm, and queries 2 to 7 fill the combo boxes
        /// there, so the indexes must stay in step with the XML.
        /// </summary>
        public CALLAZA_FDNAS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Must be set before anything reads CALLAZA_p_AddOn or CALLAZA_p_Bussiness. Both
            // properties go through this field, and the query lookups on the following lines use
            // CALLAZA_p_Bussiness.
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            // Query 1 selects the settings record. CALLAZA_m_LoadForm passes it to
            // CALLAZA_m_GetDataSupply and judges by the record count whether a record must be
            // created.
            this.callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            // Queries 2 and 4 are the plain and the "C" variant used by CALLAZA_m_IsValidDocField.
            // Its bool argument chooses between them: false takes query 2 and true takes query 4.
            this.callaza_i_sSelectDocFieldName = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            // Queries 3 and 5 are the plain and "C" pair for CALLAZA_m_IsValidJDT1Field, chosen by
            // the same bool argument in the same way.
            this.callaza_i_sSelectJDT1FieldName = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            this.callaza_i_sSelectDocFieldNameC = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
            this.callaza_i_sSelectJDT1FieldNameC = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
            // Queries 6 and 7 are the plain and "C" pair for CALLAZA_m_IsValidPaymentField.
            this.callaza_i_sSelectPaymentFieldName = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
            this.callaza_i_sSelectPaymentFieldNameC = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);
        }

        #endregion CONSTRUCTORS

        #region FIELDS

        CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// This table name is passed to record creation on load, to the update on OK and to the
        /// delete on close. It is also used as the table of the encrypted password values added in
        /// CALLAZA_m_AktualizujNastavenie.
        /// </summary>
        string callaza_i_sUserTableName = "WELRILIO_BNAS";
        /// <summary>
        /// Passed to CALLAZA_Lang.CALLAZA_m_GetErrMsgForm together with a message key, so the error
        /// texts are looked up under this form name.
        /// </summary>
        string callaza_i_sFormName = "CALLAZA_FDNAS";
        /// <summary>
        /// Holds the last looked-up error text. It is overwritten just before each message box and
        /// is never read afterwards.
        /// </summary>
        string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Snapshot of item geometry, keyed by item id plus a suffix: _T for top, _L for left, _W
        /// for width, _H for height. For bottom- or right-anchored items it stores the distance
        /// from the client edge instead of the coordinate.
        /// </summary>
        Hashtable callaza_i_htResize = new Hashtable();
        /// <summary>
        /// Stays false until the first resize event has captured every entry of the snapshot. After
        /// that, each resize reapplies the stored layout instead of capturing it again.
        /// </summary>
        bool callaza_i_bResize;
        /// <summary>
        /// True until CALLAZA_m_LoadForm reaches its end. While it is true, the password checks in
        /// CALLAZA_m_VALIDATE_BeforeActionTRUE are skipped, so values set during loading cannot
        /// veto events. If loading throws before the end, it stays true.
        /// </summary>
        bool callaza_i_bLoad = true;
        /// <summary>
        /// Set by the folder-picker threads for as long as their dialog is open.
        /// CALLAZA_m_FORM_CLOSE_BeforeActionTRUE refuses to close the form while it is true.
        /// </summary>
        bool callaza_i_bThread;

        /// <summary>
        /// These four choose-from-list objects are assigned only when the FAKTOR module is
        /// permitted. Otherwise they stay null. In this class they are only assigned, never read.
        /// </summary>
        ChooseFromList callaza_i_sboCFL_FPPAC;
        ChooseFromList callaza_i_sboCFL_FOPAC;
        ChooseFromList callaza_i_sboCFL_FSO;
        ChooseFromList callaza_i_sboCFL_FPM;

        #endregion FIELDS

        #region PROPERTIES

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Each access goes through the add-on, so it reflects the add-on's current business
            // object.
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// The query texts loaded in the constructor, in the order 1 to 7 of the XML.
        /// </summary>
        private string callaza_i_sSelectNastavenia = "";
        private string callaza_i_sSelectDocFieldName = "";
        private string callaza_i_sSelectJDT1FieldName = "";
        private string callaza_i_sSelectDocFieldNameC = "";
        private string callaza_i_sSelectJDT1FieldNameC = "";
        private string callaza_i_sSelectPaymentFieldName = "";
        private string callaza_i_sSelectPaymentFieldNameC = "";

        #endregion PROPERTIES

        #region METHODS

        /// <summary>
        /// The form's own loading runs before the base load event. Any exception from
        /// CALLAZA_m_LoadForm is rethrown and therefore prevents the base call.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        #region FORM_RESIZE

        /// <summary>
        /// On the first resize this records the designed layout. On every later resize it re-lays
        /// out the items from that record, which keeps the bottom strip, the right-hand buttons and
        /// the stretching edit fields in place.
        /// </summary>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // When the flag is false, the else branch takes the snapshot. The snapshot must
                // come before any repositioning, because the stored distances come from the
                // designed coordinates.
                if (callaza_i_bResize)
                {
                    // The R0 item stretches to the client width minus 10 pixels and keeps its
                    // captured height.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_R0").Width = CALLAZA_p_SboForm.ClientWidth - 10;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_R0").Height = (int)callaza_i_htResize["CALLAZA_R0_H"];
                    // CALLAZA_LOUT is anchored to the bottom. For example, if ClientHeight was 400
                    // and Top was 370 at capture time, 30 was stored, so at ClientHeight 500 the
                    // new Top is 470.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Top = CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_LOUT_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Left = (int)callaza_i_htResize["CALLAZA_LOUT_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Width = (int)callaza_i_htResize["CALLAZA_LOUT_W"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_BOUT").Top = CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_BOUT_T"];
                    // CALLAZA_BOUT is anchored to the right. For example, with ClientWidth 600 and
                    // Left 520 at capture time, 80 was stored, so at ClientWidth 800 the new Left
                    // is 720.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_BOUT").Left = CALLAZA_p_SboForm.ClientWidth - (int)callaza_i_htResize["CALLAZA_BOUT_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_BOUT").Width = (int)callaza_i_htResize["CALLAZA_BOUT_W"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EOUT").Top = CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_EOUT_T"];
                    // CALLAZA_EOUT fills the gap between its label and the button. For example,
                    // with label Left 10 and Width 100 and button Left 400, the edit gets Left 110
                    // and Width 290. This depends on the label and the button having been placed
                    // first, on the lines above.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EOUT").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EOUT").Width = CALLAZA_p_SboForm.Items.Item("CALLAZA_BOUT").Left - CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Left - CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Width;
                    // The CALLAZA_LAVI row and the rows below it keep fixed positions. The edits
                    // of the LAVI row reuse the row's stored top.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LAVI").Top = (int)callaza_i_htResize["CALLAZA_LAVI_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LAVI").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EAVI1").Top = (int)callaza_i_htResize["CALLAZA_LAVI_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EAVI1").Left = (int)callaza_i_htResize["CALLAZA_EAVI1_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EAVI2").Top = (int)callaza_i_htResize["CALLAZA_LAVI_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EAVI2").Left = (int)callaza_i_htResize["CALLAZA_EAVI2_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EAVI").Top = (int)callaza_i_htResize["CALLAZA_LAVI_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EAVI").Left = (int)callaza_i_htResize["CALLAZA_EAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LZDS").Top = (int)callaza_i_htResize["CALLAZA_LZDS_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LZDS").Left = (int)callaza_i_htResize["CALLAZA_LZDS_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EZDS").Top = (int)callaza_i_htResize["CALLAZA_LZDS_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EZDS").Left = (int)callaza_i_htResize["CALLAZA_EZDS_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LUND").Top = (int)callaza_i_htResize["CALLAZA_LUND_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LUND").Left = (int)callaza_i_htResize["CALLAZA_LUND_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LICPD").Top = (int)callaza_i_htResize["CALLAZA_LICPD_T"];
                    // Each label in this group reuses the stored left of CALLAZA_LAVI. Each combo
                    // box is placed directly to the right of its label, at the label's left plus
                    // the label's width.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LICPD").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CICPD").Top = (int)callaza_i_htResize["CALLAZA_LICPD_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CICPD").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LICPD").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LICPD").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS").Top = (int)callaza_i_htResize["CALLAZA_LKS_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CKS").Top = (int)callaza_i_htResize["CALLAZA_LKS_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CKS").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS").Top = (int)callaza_i_htResize["CALLAZA_LSS_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CSS").Top = (int)callaza_i_htResize["CALLAZA_LSS_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CSS").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ").Top = (int)callaza_i_htResize["CALLAZA_LPOZ_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CPOZ").Top = (int)callaza_i_htResize["CALLAZA_LPOZ_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CPOZ").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LKBPD").Top = (int)callaza_i_htResize["CALLAZA_LKBPD_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LKBPD").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CKBPD").Top = (int)callaza_i_htResize["CALLAZA_LKBPD_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CKBPD").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LKBPD").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LKBPD").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LACPD").Top = (int)callaza_i_htResize["CALLAZA_LACPD_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LACPD").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CACPD").Top = (int)callaza_i_htResize["CALLAZA_LACPD_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CACPD").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LACPD").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LACPD").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LIBPD").Top = (int)callaza_i_htResize["CALLAZA_LIBPD_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LIBPD").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CIBPD").Top = (int)callaza_i_htResize["CALLAZA_LIBPD_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CIBPD").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LIBPD").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LIBPD").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LUDP").Top = (int)callaza_i_htResize["CALLAZA_LUDP_T"];
                    // The heading labels CALLAZA_LUDP and CALLAZA_LUUZ reuse the left of
                    // CALLAZA_LUND instead of their own captured left.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LUDP").Left = (int)callaza_i_htResize["CALLAZA_LUND_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS24").Top = (int)callaza_i_htResize["CALLAZA_LKS24_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS24").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CKS24").Top = (int)callaza_i_htResize["CALLAZA_LKS24_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CKS24").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS24").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS24").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS24").Top = (int)callaza_i_htResize["CALLAZA_LSS24_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS24").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CSS24").Top = (int)callaza_i_htResize["CALLAZA_LSS24_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CSS24").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS24").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS24").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ24").Top = (int)callaza_i_htResize["CALLAZA_LPOZ24_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ24").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CPOZ24").Top = (int)callaza_i_htResize["CALLAZA_LPOZ24_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CPOZ24").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ24").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ24").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LKB24").Top = (int)callaza_i_htResize["CALLAZA_LKB24_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LKB24").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CKB24").Top = (int)callaza_i_htResize["CALLAZA_LKB24_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CKB24").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LKB24").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LKB24").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LAC24").Top = (int)callaza_i_htResize["CALLAZA_LAC24_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LAC24").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CAC24").Top = (int)callaza_i_htResize["CALLAZA_LAC24_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CAC24").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LAC24").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LAC24").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LIB24").Top = (int)callaza_i_htResize["CALLAZA_LIB24_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LIB24").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CIB24").Top = (int)callaza_i_htResize["CALLAZA_LIB24_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CIB24").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LIB24").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LIB24").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LBP24").Top = (int)callaza_i_htResize["CALLAZA_LBP24_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LBP24").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CBP24").Top = (int)callaza_i_htResize["CALLAZA_LBP24_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CBP24").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LBP24").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LBP24").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LUUZ").Top = (int)callaza_i_htResize["CALLAZA_LUUZ_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LUUZ").Left = (int)callaza_i_htResize["CALLAZA_LUND_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS30").Top = (int)callaza_i_htResize["CALLAZA_LKS30_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS30").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CKS30").Top = (int)callaza_i_htResize["CALLAZA_LKS30_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CKS30").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS30").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS30").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS30").Top = (int)callaza_i_htResize["CALLAZA_LSS30_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS30").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CSS30").Top = (int)callaza_i_htResize["CALLAZA_LSS30_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CSS30").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS30").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS30").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ30").Top = (int)callaza_i_htResize["CALLAZA_LPOZ30_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ30").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CPOZ30").Top = (int)callaza_i_htResize["CALLAZA_LPOZ30_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CPOZ30").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ30").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ30").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LKB30").Top = (int)callaza_i_htResize["CALLAZA_LKB30_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LKB30").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CKB30").Top = (int)callaza_i_htResize["CALLAZA_LKB30_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CKB30").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LKB30").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LKB30").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LAC30").Top = (int)callaza_i_htResize["CALLAZA_LAC30_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LAC30").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CAC30").Top = (int)callaza_i_htResize["CALLAZA_LAC30_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CAC30").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LAC30").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LAC30").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LIB30").Top = (int)callaza_i_htResize["CALLAZA_LIB30_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LIB30").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CIB30").Top = (int)callaza_i_htResize["CALLAZA_LIB30_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CIB30").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LIB30").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LIB30").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LBP30").Top = (int)callaza_i_htResize["CALLAZA_LBP30_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LBP30").Left = (int)callaza_i_htResize["CALLAZA_LAVI_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CBP30").Top = (int)callaza_i_htResize["CALLAZA_LBP30_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CBP30").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LBP30").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LBP30").Width;
                    // In the CALLAZA_IMPDP row the label is fixed and the button is anchored to
                    // the right edge. The edit field stretches between them, by the same
                    // arithmetic as the CALLAZA_EOUT row above.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Top = (int)callaza_i_htResize["CALLAZA_LIMPDP_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Left = (int)callaza_i_htResize["CALLAZA_LIMPDP_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Width = (int)callaza_i_htResize["CALLAZA_LIMPDP_W"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_BIMPDP").Top = (int)callaza_i_htResize["CALLAZA_BIMPDP_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_BIMPDP").Left = CALLAZA_p_SboForm.ClientWidth - (int)callaza_i_htResize["CALLAZA_BIMPDP_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_BIMPDP").Width = (int)callaza_i_htResize["CALLAZA_BIMPDP_W"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EIMPDP").Top = (int)callaza_i_htResize["CALLAZA_EIMPDP_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EIMPDP").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EIMPDP").Width = CALLAZA_p_SboForm.Items.Item("CALLAZA_BIMPDP").Left - CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Left - CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Width;
                    // The CALLAZA_FPPAC items return to their captured positions without any
                    // anchoring.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LFPPAC").Top = (int)callaza_i_htResize["CALLAZA_LFPPAC_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LFPPAC").Left = (int)callaza_i_htResize["CALLAZA_LFPPAC_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_NFPPAC").Top = (int)callaza_i_htResize["CALLAZA_NFPPAC_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_NFPPAC").Left = (int)callaza_i_htResize["CALLAZA_NFPPAC_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EFPPAC").Top = (int)callaza_i_htResize["CALLAZA_EFPPAC_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EFPPAC").Left = (int)callaza_i_htResize["CALLAZA_EFPPAC_L"];
                }
                else
                {
                    // Hashtable.Add throws on a key that is already present, so this branch must
                    // run only once. The flag is set only after the last Add. If an item lookup
                    // throws part way through, the empty catch below swallows the exception and
                    // the flag stays false.
                    callaza_i_htResize.Add("CALLAZA_R0_H", CALLAZA_p_SboForm.Items.Item("CALLAZA_R0").Height);
                    // Keys for bottom-anchored items store ClientHeight minus Top, so the branch
                    // above can subtract the stored value from the new ClientHeight.
                    callaza_i_htResize.Add("CALLAZA_LOUT_T", CALLAZA_p_SboForm.ClientHeight - CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Top);
                    callaza_i_htResize.Add("CALLAZA_LOUT_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Left);
                    callaza_i_htResize.Add("CALLAZA_LOUT_W", CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Width);
                    callaza_i_htResize.Add("CALLAZA_EOUT_T", CALLAZA_p_SboForm.ClientHeight - CALLAZA_p_SboForm.Items.Item("CALLAZA_EOUT").Top);
                    callaza_i_htResize.Add("CALLAZA_BOUT_T", CALLAZA_p_SboForm.ClientHeight - CALLAZA_p_SboForm.Items.Item("CALLAZA_BOUT").Top);
                    // Keys for right-anchored items store ClientWidth minus Left, so the new Left
                    // is the new ClientWidth minus this value.
                    callaza_i_htResize.Add("CALLAZA_BOUT_L", CALLAZA_p_SboForm.ClientWidth - CALLAZA_p_SboForm.Items.Item("CALLAZA_BOUT").Left);
                    callaza_i_htResize.Add("CALLAZA_BOUT_W", CALLAZA_p_SboForm.Items.Item("CALLAZA_BOUT").Width);
                    callaza_i_htResize.Add("CALLAZA_LAVI_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LAVI").Top);
                    callaza_i_htResize.Add("CALLAZA_LAVI_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LAVI").Left);
                    callaza_i_htResize.Add("CALLAZA_EAVI1_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_EAVI1").Left);
                    callaza_i_htResize.Add("CALLAZA_EAVI2_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_EAVI2").Left);
                    callaza_i_htResize.Add("CALLAZA_EAVI_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_EAVI").Left);
                    callaza_i_htResize.Add("CALLAZA_LZDS_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LZDS").Top);
                    callaza_i_htResize.Add("CALLAZA_LZDS_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LZDS").Left);
                    callaza_i_htResize.Add("CALLAZA_EZDS_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_EZDS").Left);
                    callaza_i_htResize.Add("CALLAZA_LUND_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LUND").Top);
                    callaza_i_htResize.Add("CALLAZA_LUND_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LUND").Left);
                    callaza_i_htResize.Add("CALLAZA_LICPD_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LICPD").Top);
                    callaza_i_htResize.Add("CALLAZA_LKS_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS").Top);
                    callaza_i_htResize.Add("CALLAZA_LSS_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS").Top);
                    callaza_i_htResize.Add("CALLAZA_LPOZ_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ").Top);
                    callaza_i_htResize.Add("CALLAZA_LKBPD_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LKBPD").Top);
                    callaza_i_htResize.Add("CALLAZA_LACPD_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LACPD").Top);
                    callaza_i_htResize.Add("CALLAZA_LIBPD_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LIBPD").Top);
                    callaza_i_htResize.Add("CALLAZA_LUDP_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LUDP").Top);
                    callaza_i_htResize.Add("CALLAZA_LKS24_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS24").Top);
                    callaza_i_htResize.Add("CALLAZA_LSS24_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS24").Top);
                    callaza_i_htResize.Add("CALLAZA_LPOZ24_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ24").Top);
                    callaza_i_htResize.Add("CALLAZA_LKB24_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LKB24").Top);
                    callaza_i_htResize.Add("CALLAZA_LAC24_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LAC24").Top);
                    callaza_i_htResize.Add("CALLAZA_LIB24_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LIB24").Top);
                    callaza_i_htResize.Add("CALLAZA_LBP24_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LBP24").Top);
                    callaza_i_htResize.Add("CALLAZA_LUUZ_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LUUZ").Top);
                    callaza_i_htResize.Add("CALLAZA_LKS30_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS30").Top);
                    callaza_i_htResize.Add("CALLAZA_LSS30_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS30").Top);
                    callaza_i_htResize.Add("CALLAZA_LPOZ30_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ30").Top);
                    callaza_i_htResize.Add("CALLAZA_LKB30_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LKB30").Top);
                    callaza_i_htResize.Add("CALLAZA_LAC30_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LAC30").Top);
                    callaza_i_htResize.Add("CALLAZA_LIB30_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LIB30").Top);
                    callaza_i_htResize.Add("CALLAZA_LBP30_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LBP30").Top);
                    callaza_i_htResize.Add("CALLAZA_LIMPDP_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Top);
                    callaza_i_htResize.Add("CALLAZA_LIMPDP_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Left);
                    callaza_i_htResize.Add("CALLAZA_LIMPDP_W", CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Width);
                    callaza_i_htResize.Add("CALLAZA_EIMPDP_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_EIMPDP").Top);
                    callaza_i_htResize.Add("CALLAZA_BIMPDP_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_BIMPDP").Top);
                    callaza_i_htResize.Add("CALLAZA_BIMPDP_L", CALLAZA_p_SboForm.ClientWidth - CALLAZA_p_SboForm.Items.Item("CALLAZA_BIMPDP").Left);
                    callaza_i_htResize.Add("CALLAZA_BIMPDP_W", CALLAZA_p_SboForm.Items.Item("CALLAZA_BIMPDP").Width);
                    callaza_i_htResize.Add("CALLAZA_LFPPAC_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LFPPAC").Top);
                    callaza_i_htResize.Add("CALLAZA_LFPPAC_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LFPPAC").Left);
                    callaza_i_htResize.Add("CALLAZA_NFPPAC_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_NFPPAC").Top);
                    callaza_i_htResize.Add("CALLAZA_NFPPAC_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_NFPPAC").Left);
                    callaza_i_htResize.Add("CALLAZA_EFPPAC_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_EFPPAC").Top);
                    callaza_i_htResize.Add("CALLAZA_EFPPAC_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_EFPPAC").Left);

                    // Set last, so that a partly taken snapshot is never used for layout.
                    callaza_i_bResize = true;
                }
            }
            catch {}

            // The base handler runs even if the layout code threw, because the empty catch above
            // swallowed the exception.
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion FORM_RESIZE

        #region CHOOSE_FROM_LIST

        /// <summary>
        /// Copies the value the user picked in a choose-from-list into the user data source bound
        /// to the edit field. If the value differs from the old one, the item is marked changed and
        /// the form switches to update mode.
        /// </summary>
        protected override void CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                ChooseFromListEvent callaza_l_cflEvento = ((ChooseFromListEvent)(pVal));
                String callaza_l_sCFL_ID = callaza_l_cflEvento.ChooseFromListUID;
                SAPbouiCOM.ChooseFromList callaza_l_cfl = null;
                DataTable callaza_l_dtResult = null;

                callaza_l_cfl = CALLAZA_p_SboForm.ChooseFromLists.Item(callaza_l_sCFL_ID);
                // SelectedObjects is null when the list was closed without a selection. In that
                // case the null check below skips everything.
                callaza_l_dtResult = callaza_l_cflEvento.SelectedObjects;

                if (callaza_l_dtResult != null)
                {
                    try
                    {
                        String callaza_l_sItemUID = pVal.ItemUID;
                        String callaza_l_sUserDataSource = "";
                        String callaza_l_sOldValue = "";
                        String callaza_l_sNewValue = "";

                        // Maps the edit item to its user data source and to the column read from
                        // the selection. Only row 0 is used. For example, picking a value in
                        // CALLAZA_EFSO stores the GroupName of the first selected row in
                        // S_CALLAZA_FSO.
                        switch (callaza_l_sItemUID)
                        {
                            case "CALLAZA_EFPPAC":
                                callaza_l_sUserDataSource = "S_CALLAZA_FPPA";
                                callaza_l_sNewValue = callaza_l_dtResult.GetValue("AcctCode", 0).ToString();
                                break;
                            case "CALLAZA_EFOPAC":
                                callaza_l_sUserDataSource = "S_CALLAZA_FOPA";
                                callaza_l_sNewValue = callaza_l_dtResult.GetValue("AcctCode", 0).ToString();
                                break;
                            case "CALLAZA_EFSO":
                                callaza_l_sUserDataSource = "S_CALLAZA_FSO";
                                callaza_l_sNewValue = callaza_l_dtResult.GetValue("GroupName", 0).ToString();
                                break;
                            case "CALLAZA_EFPM":
                                callaza_l_sUserDataSource = "S_CALLAZA_FPM";
                                callaza_l_sNewValue = callaza_l_dtResult.GetValue("PayMethCod", 0).ToString();
                                break;
                        }

                        // Items that match no case leave the data-source name empty, so the write
                        // below is skipped for them.
                        if (callaza_l_sUserDataSource != "")
                        {
                            // The old value is read before the new one is written, so the
                            // comparison below can see whether the pick actually changed anything.
                            callaza_l_sOldValue = CALLAZA_p_SboForm.DataSources.UserDataSources.Item(callaza_l_sUserDataSource).ValueEx;
                            CALLAZA_p_SboForm.DataSources.UserDataSources.Item(callaza_l_sUserDataSource).ValueEx = callaza_l_sNewValue;

                            // Picking the value that is already there does not mark the item
                            // changed and does not switch the form to update mode.
                            if (callaza_l_sNewValue != callaza_l_sOldValue)
                            {
                                CALLAZA_p_Items[callaza_l_sItemUID].CALLAZA_p_ValueChanged = true;
                                CALLAZA_m_ModeUpdate();
                            }
                        }
                    }
                    catch (Exception callaza_l_err)
                    {
                        // The message is copied into a local and discarded, so an error here does
                        // not stop the base handler.
                        String callaza_l_sErrDsc = callaza_l_err.Message;
                    }
                }
            }
            catch { }

            base.CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion CHOOSE_FROM_LIST

        /// <summary>
        /// A combo selection that changed the value marks its item as changed. If the item id is
        /// not in CALLAZA_p_Items, the indexer's exception is swallowed by the empty catch.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemChanged)
                {
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                }
            }
            catch { }

            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// After validation, a changed item is marked as changed, the same as in the before-action
        /// handler below, so the flag is set whichever handler sees the change.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemChanged)
                {
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                }
            }
            catch { }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #region VALIDATE

        /// <summary>
        /// Vetoes leaving a password field when it holds an invalid value. The form then keeps the
        /// focus there and shows a message. The base handler runs only if no veto occurred.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            try
            {
                if (pVal.ItemChanged)
                {
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                }

                switch (pVal.ItemUID)
                {
                    case "CALLAZA_ESQLP":
                        // CALLAZA_ESQLP may not be left empty once loading is done. During
                        // loading, the flag suppresses this check.
                        if (callaza_i_bLoad == false
                            && CALLAZA_p_Items["CALLAZA_ESQLP"].CALLAZA_p_ValueConverted == "")
                        {
                            BubbleEvent = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_01");
                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                        break;
                    case "CALLAZA_ESAPP":
                        // The same rule as for CALLAZA_ESQLP, applied to CALLAZA_ESAPP, with the
                        // same message key _01.
                        if (callaza_i_bLoad == false
                            && CALLAZA_p_Items["CALLAZA_ESAPP"].CALLAZA_p_ValueConverted == "")
                        {
                            BubbleEvent = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_01");
                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                        break;
                    case "CALLAZA_ESQLP1":
                        // The confirmation field must equal its password field exactly. For
                        // example, "abc" against "abC" vetoes the event with message key _02.
                        if (callaza_i_bLoad == false
                            && CALLAZA_p_Items["CALLAZA_ESQLP1"].CALLAZA_p_ValueConverted != CALLAZA_p_Items["CALLAZA_ESQLP"].CALLAZA_p_ValueConverted)
                        {
                            BubbleEvent = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_02");
                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                        break;
                    case "CALLAZA_ESAPP1":
                        // The same confirmation rule for CALLAZA_ESAPP1 against CALLAZA_ESAPP.
                        if (callaza_i_bLoad == false
                            && CALLAZA_p_Items["CALLAZA_ESAPP1"].CALLAZA_p_ValueConverted != CALLAZA_p_Items["CALLAZA_ESAPP"].CALLAZA_p_ValueConverted)
                        {
                            BubbleEvent = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_02");
                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                        break;
                }
            }
            catch { }

            // An exception inside the switch is swallowed. BubbleEvent then keeps whatever value
            // it had at that moment, and the base handler runs only if it is still true.
            if (BubbleEvent)
            {
                base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        #endregion VALIDATE

        #region ITEM_PRESSED

        /// <summary>
        /// Item "1" is the form's standard OK button. In update mode the save runs before the press
        /// is processed. A false result cancels the press, so the form stays in update mode with
        /// the user's input intact.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            try
            {
                String callaza_l_sItemUID = pVal.ItemUID;

                switch (callaza_l_sItemUID)
                {
                    case "1":
                        // FormMode arrives as an int here, so it is compared with the BoFormMode
                        // value cast to Int32.
                        if (pVal.FormMode == ((Int32)BoFormMode.fm_UPDATE_MODE))
                        {
                            BubbleEvent = CALLAZA_m_AktualizujNastavenie();
                        }
                        break;
                }
            }
            catch { }

            if (BubbleEvent)
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        /// <summary>
        /// Items whose id starts with "CALLAZA_H" are marked changed on every press, whether or not
        /// ItemChanged is set. Other items are marked only when ItemChanged is set.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemUID.StartsWith("CALLAZA_H")
                    || pVal.ItemChanged)
                {
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                }

                switch (pVal.ItemUID)
                {
                    // Each tab selects its pane level from 1 to 8. Pane 7 is not set by any case
                    // here.
                    case "CALLAZA_FPLPR":
                        CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FPOKL":
                        CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_FIMPD":
                        CALLAZA_p_SboForm.PaneLevel = 3;
                        break;
                    case "CALLAZA_FHOTP":
                        CALLAZA_p_SboForm.PaneLevel = 4;
                        break;
                    case "CALLAZA_FZAP":
                        CALLAZA_p_SboForm.PaneLevel = 5;
                        break;
                    case "CALLAZA_FPREC":
                        CALLAZA_p_SboForm.PaneLevel = 6;
                        break;
                    case "CALLAZA_FFAKT":
                        CALLAZA_p_SboForm.PaneLevel = 8;
                        break;
                    // Records this form as the add-on's current form before the folder-picker
                    // thread starts.
                    case "CALLAZA_BIMPDP":
                        CALLAZA_p_AddOn.CALLAZA_p_CurrentForm = this;
                        CALLAZA_m_GetFolder();
                        break;
                    // The folder picker for the CALLAZA_EOUT field runs on its own thread, so this
                    // handler returns without waiting for the dialog.
                    case "CALLAZA_BOUT":
                        CALLAZA_m_SetFolder();
                        break;
                }
            }
            catch { }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion ITEM_PRESSED

        #region FORM_CLOSE

        /// <summary>
        /// Closing is refused while a folder-picker thread is running, because that thread still
        /// writes into this form's items when the dialog returns.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            try
            {
                if (callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
            }
            catch { }

            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        /// <summary>
        /// If the record was only established and never otherwise saved, as the record-process flag
        /// reports, it is deleted by the primary key value. This undoes the creation done in
        /// CALLAZA_m_LoadForm when the table held no row.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Any failure of the delete is swallowed, so the form still closes.
                if (CALLAZA_p_FormDataProcess.CALLAZA_p_RecordOnlyEstablished)
                {
                    CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value);
                }
            }
            catch { }

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion FORM_CLOSE

        #region ORIGINAL_METHODS

        /// <summary>
        /// Loads the record and builds the visible parts of the form. The order matters: the data
        /// comes first, then the module tabs and combo lists, then the password decryption, and
        /// finally CALLAZA_m_ModeOk. That last step leaves the form in OK mode after all the
        /// programmatic value changes.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                bool callaza_l_bVisible = false;
                string callaza_l_sFocusItemUID = "";

                // Passes false for all six toolbar icons.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                ///////////////////////////////////////////////////////////////////////
                // INICIALIZACIA DATASUPPLY                                               //

                CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(this.callaza_i_sSelectNastavenia);

                // If query 1 returns no row, a new record is created and its key is put into the
                // primary-key item. If creation fails, only a message is shown and loading
                // continues. Otherwise row 0 is copied into the form items.
                if (CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount == 0)
                {
                    string callaza_l_sPrimaryKeyValueLast = "";
                    CALLAZA_RecordResult callaza_l_rsRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_sUserTableName, out callaza_l_sPrimaryKeyValueLast);
                    if (!callaza_l_rsRecordResult.CALLAZA_p_IsError)
                    {
                        CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = callaza_l_sPrimaryKeyValueLast;
                    }
                    else
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rsRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                }
                else
                {
                    CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);
                }

                // The form is selected so that the tab click further below acts on this form.
                if (CALLAZA_p_SboForm.Selected == false)
                {
                    CALLAZA_p_SboForm.Select();
                }

                #region PLPR

                // Each permitted module shows its tab and sets the visible flag. The first
                // permitted module in the order PLPR, IMPD, HOTP, ZAP, PREC, FAKTOR becomes the
                // focus tab. For example, with only IMPD and ZAP permitted, CALLAZA_FIMPD gets the
                // focus.
                if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PLPR", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                {
                    CALLAZA_p_Items["CALLAZA_FPLPR"].CALLAZA_p_SboItem.Visible = true;
                    callaza_l_bVisible = true;
                    callaza_l_sFocusItemUID = callaza_l_sFocusItemUID == "" ? "CALLAZA_FPLPR" : callaza_l_sFocusItemUID;

             
                    // Fills the valid values of the combo boxes from the document field queries.
                    // The second argument is false for CALLAZA_CICPD, CALLAZA_CKS and CALLAZA_CSS
                    // and true for the rest, which picks query 2 or query 4.
                    CALLAZA_m_IsValidDocField((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CICPD").Specific, false);
                    CALLAZA_m_IsValidDocField((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CKS").Specific, false);
                    CALLAZA_m_IsValidDocField((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CSS").Specific, false);
                    CALLAZA_m_IsValidDocField((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CPOZ").Specific, true);
                    CALLAZA_m_IsValidDocField((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CKBPD").Specific, true);
                    CALLAZA_m_IsValidDocField((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CACPD").Specific, true);
                    CALLAZA_m_IsValidDocField((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CIBPD").Specific, true);
                    // The same fill for the "30" combo boxes from the JDT1 queries 3 and 5.
                    CALLAZA_m_IsValidJDT1Field((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CKS30").Specific, false);
                    CALLAZA_m_IsValidJDT1Field((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CSS30").Specific, false);
                    CALLAZA_m_IsValidJDT1Field((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CPOZ30").Specific, true);
                    CALLAZA_m_IsValidJDT1Field((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CKB30").Specific, true);
                    CALLAZA_m_IsValidJDT1Field((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CAC30").Specific, true);
                    CALLAZA_m_IsValidJDT1Field((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CIB30").Specific, true);
                    CALLAZA_m_IsValidJDT1Field((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CBP30").Specific, true);
                    // The same fill for the "24" combo boxes from the payment queries 6 and 7.
                    CALLAZA_m_IsValidPaymentField((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CKS24").Specific, false);
                    CALLAZA_m_IsValidPaymentField((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CSS24").Specific, false);
                    CALLAZA_m_IsValidPaymentField((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CPOZ24").Specific, true);
                    CALLAZA_m_IsValidPaymentField((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CKB24").Specific, true);
                    CALLAZA_m_IsValidPaymentField((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CAC24").Specific, true);
                    CALLAZA_m_IsValidPaymentField((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CIB24").Specific, true);
                    CALLAZA_m_IsValidPaymentField((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CBP24").Specific, true);
                }

                #endregion PLPR

                #region IMPD

                if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("IMPD", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                {
                    CALLAZA_p_Items["CALLAZA_FIMPD"].CALLAZA_p_SboItem.Visible = true;
                    callaza_l_bVisible = true;
                    callaza_l_sFocusItemUID = callaza_l_sFocusItemUID == "" ? "CALLAZA_FIMPD" : callaza_l_sFocusItemUID;
                }

                #endregion IMPD

                #region HOTP

                if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("HOTP", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                {
                    CALLAZA_p_Items["CALLAZA_FHOTP"].CALLAZA_p_SboItem.Visible = true;
                    callaza_l_bVisible = true;
                    callaza_l_sFocusItemUID = callaza_l_sFocusItemUID == "" ? "CALLAZA_FHOTP" : callaza_l_sFocusItemUID;
                }

                #endregion HOTP

                #region ZAP

                if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("ZAP", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                {
                    CALLAZA_p_Items["CALLAZA_FZAP"].CALLAZA_p_SboItem.Visible = true;
                    callaza_l_bVisible = true;
                    callaza_l_sFocusItemUID = callaza_l_sFocusItemUID == "" ? "CALLAZA_FZAP" : callaza_l_sFocusItemUID;

                    // Lists the report files whose names end in the add-on's report extension,
                    // taken from the report directory. If the directory does not exist,
                    // Directory.GetFiles throws, and the catch at the end of the method rethrows
                    // the exception.
                    string[] callaza_l_sReports = Directory.GetFiles(CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath, "*" + CALLAZA_p_AddOn.CALLAZA_p_RptExtension);

                    if (callaza_l_sReports.Length > 0)
                    {
                        string callaza_l_sItem;

                        SAPbouiCOM.ComboBox callaza_l_sboComboBox1 = CALLAZA_p_Items["CALLAZA_CRPTZ1"].CALLAZA_p_SboComboBox;
                        // Only the description of each entry is shown. Here the value and the
                        // description are the same text.
                        callaza_l_sboComboBox1.ExpandType = SAPbouiCOM.BoExpandType.et_DescriptionOnly;
                        foreach (string callaza_l_sFilePath in callaza_l_sReports)
                        {
                            // The entry name is the file path with the directory and the extension
                            // removed by Replace, which removes every occurrence. For example, the
                            // path directory + "Bank" + extension yields "Bank".
                            callaza_l_sItem = callaza_l_sFilePath.Replace(CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath, "").Replace(CALLAZA_p_AddOn.CALLAZA_p_RptExtension, "");
                            callaza_l_sboComboBox1.ValidValues.Add(callaza_l_sItem, callaza_l_sItem);
                        }

                        // The second combo box receives the same list of report names.
                        SAPbouiCOM.ComboBox callaza_l_sboComboBox2 = CALLAZA_p_Items["CALLAZA_CRPTZ2"].CALLAZA_p_SboComboBox;
                        callaza_l_sboComboBox2.ExpandType = SAPbouiCOM.BoExpandType.et_DescriptionOnly;
                        foreach (string callaza_l_sFilePath in callaza_l_sReports)
                        {
                            callaza_l_sItem = callaza_l_sFilePath.Replace(CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath, "").Replace(CALLAZA_p_AddOn.CALLAZA_p_RptExtension, "");
                            callaza_l_sboComboBox2.ValidValues.Add(callaza_l_sItem, callaza_l_sItem);
                        }
                    }
                }

                #endregion ZAP

                #region PREC

                if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PREC", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                {
                    CALLAZA_p_Items["CALLAZA_FPREC"].CALLAZA_p_SboItem.Visible = true;
                    callaza_l_bVisible = true;
                    callaza_l_sFocusItemUID = callaza_l_sFocusItemUID == "" ? "CALLAZA_FPREC" : callaza_l_sFocusItemUID;
                }

                #endregion PREC

                #region FAKTOR

                if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("FAKTOR", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                {
                    CALLAZA_p_Items["CALLAZA_FFAKT"].CALLAZA_p_SboItem.Visible = true;
                    callaza_l_bVisible = true;
                    callaza_l_sFocusItemUID = callaza_l_sFocusItemUID == "" ? "CALLAZA_FFAKT" : callaza_l_sFocusItemUID;

                    // Sets up four choose-from-list objects with fixed conditions: Postable equal
                    // to "Y" for the two account fields, GroupType equal to "C" for CALLAZA_EFSO,
                    // and PayMethCod not null for CALLAZA_EFPM.
                    callaza_i_sboCFL_FPPAC = CALLAZA_m_SetCFL_Item(CALLAZA_p_SboForm, "CALLAZA_EFPPAC", "CALLAZA_CFL_FPPAC", "1", "AcctCode", BoConditionOperation.co_EQUAL, "Postable", "Y");
                    callaza_i_sboCFL_FOPAC = CALLAZA_m_SetCFL_Item(CALLAZA_p_SboForm, "CALLAZA_EFOPAC", "CALLAZA_CFL_FOPAC", "1", "AcctCode", BoConditionOperation.co_EQUAL, "Postable", "Y");
                    callaza_i_sboCFL_FSO = CALLAZA_m_SetCFL_Item(CALLAZA_p_SboForm, "CALLAZA_EFSO", "CALLAZA_CFL_FSO", "10", "GroupName", BoConditionOperation.co_EQUAL, "GroupType", "C");
                    callaza_i_sboCFL_FPM = CALLAZA_m_SetCFL_Item(CALLAZA_p_SboForm, "CALLAZA_EFPM", "CALLAZA_CFL_FPM", "147", "PayMethCod", BoConditionOperation.co_NOT_NULL, "");
                }

                #endregion FAKTOR

                // The R0 item is shown only if at least one module tab became visible.
                CALLAZA_p_SboForm.Items.Item("CALLAZA_R0").Visible = callaza_l_bVisible;

                if (callaza_l_sFocusItemUID != "")
                {
                    // Clicking the focus tab goes through
                    // CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE, which sets the pane level that
                    // belongs to that tab.
                    CALLAZA_p_Items[callaza_l_sFocusItemUID].CALLAZA_p_SboItem.Click(SAPbouiCOM.BoCellClickType.ct_Regular);
                }

                #region PASSWORDS

                // The passwords are stored encrypted. Each one is decrypted into both its field
                // and its confirmation copy, so the equality checks pass until the user edits one
                // of the two.
                if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("HOTP", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                {
                    string callaza_l_sPassword;

                    callaza_l_sPassword = CALLAZA_p_Items["CALLAZA_ESQLP"].CALLAZA_p_ValueConverted;
                    callaza_l_sPassword = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", callaza_l_sPassword);
                    CALLAZA_p_Items["CALLAZA_ESQLP"].CALLAZA_p_ValueConverted = callaza_l_sPassword;
                    CALLAZA_p_Items["CALLAZA_ESQLP1"].CALLAZA_p_ValueConverted = callaza_l_sPassword;

                    callaza_l_sPassword = CALLAZA_p_Items["CALLAZA_ESAPP"].CALLAZA_p_ValueConverted;
                    callaza_l_sPassword = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", callaza_l_sPassword);
                    CALLAZA_p_Items["CALLAZA_ESAPP"].CALLAZA_p_ValueConverted = callaza_l_sPassword;
                    CALLAZA_p_Items["CALLAZA_ESAPP1"].CALLAZA_p_ValueConverted = callaza_l_sPassword;
                }

                #endregion PASSWORDS

                // OK mode is restored after all the values have been set programmatically. Only
                // then is the load flag cleared, which turns on the password checks in the
                // validate handler.
                CALLAZA_m_ModeOk();
                callaza_i_bLoad = false;
            }
            catch (Exception callaza_l_err)
            {
                // Rethrowing here means CALLAZA_m_FormLoadEvent does not reach the base load
                // event.
                throw callaza_l_err;
            }
        }

        /// <summary>
        /// Returns true only when the record update succeeded. It returns false when a mandatory
        /// item is missing, when CALLAZA_m_ValidateNastavenie fails, when the update reports an
        /// error, or when an exception occurs. Each case shows its own message.
        /// </summary>
        private bool CALLAZA_m_AktualizujNastavenie()
        {
            bool callaza_l_bReturn = false;

            try
            {
                string callaza_l_sError = "";

                if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_l_sError))
                {
                    if (this.CALLAZA_m_ValidateNastavenie())
                    {
                        if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("HOTP", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                        {
                            // The additive values are cleared first, so that values from an
                            // earlier save are not written again. The encrypted passwords are then
                            // added for the U_WELRILIO_SQLP and U_WELRILIO_SAPP columns, so the
                            // table receives ciphertext rather than the text shown in the form.
                            CALLAZA_p_AdditiveValues.Clear();
                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_SQLP", callaza_i_sUserTableName, "U_WELRILIO_SQLP", CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_EncryptDataG("A", CALLAZA_p_Items["CALLAZA_ESQLP"].CALLAZA_p_ValueConverted));
                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_SAPP", callaza_i_sUserTableName, "U_WELRILIO_SAPP", CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_EncryptDataG("A", CALLAZA_p_Items["CALLAZA_ESAPP"].CALLAZA_p_ValueConverted));
                        }

                        // Writes the changed items and the additive values to the record
                        // identified by the primary-key value.
                        CALLAZA_RecordResult callaza_l_rsRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);

                        callaza_l_bReturn = !callaza_l_rsRecordResult.CALLAZA_p_IsError;

                        if (callaza_l_bReturn == false)
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rsRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                        }
                        else if (CALLAZA_p_Items["CALLAZA_EOUT"].CALLAZA_p_ValueChanged)
                        {
                            CALLAZA_p_AddOn.CALLAZA_m_HandleUserReports();
                        }

                        // Reloads the record from the database into the items. This runs whether
                        // or not the update succeeded.
                        CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
                        CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);

                        // The refresh has just put the stored, encrypted password values back into
                        // the fields, so they are decrypted again into each field and its
                        // confirmation copy, the same as in CALLAZA_m_LoadForm.
                        if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("HOTP", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                        {
                            string callaza_l_sPassword = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", CALLAZA_p_Items["CALLAZA_ESQLP"].CALLAZA_p_ValueConverted);
                            CALLAZA_p_Items["CALLAZA_ESQLP"].CALLAZA_p_ValueConverted = callaza_l_sPassword;
                            CALLAZA_p_Items["CALLAZA_ESQLP1"].CALLAZA_p_ValueConverted = callaza_l_sPassword;

                            callaza_l_sPassword = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", CALLAZA_p_Items["CALLAZA_ESAPP"].CALLAZA_p_ValueConverted);
                            CALLAZA_p_Items["CALLAZA_ESAPP"].CALLAZA_p_ValueConverted = callaza_l_sPassword;
                            CALLAZA_p_Items["CALLAZA_ESAPP1"].CALLAZA_p_ValueConverted = callaza_l_sPassword;
                        }

                        // Reloads the add-on settings, so the rest of the add-on sees the saved
                        // values.
                        CALLAZA_p_Bussiness.m_GetAddOnSettings();
                    }
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sError, 1, "", "", "");
                }
            }
            catch (Exception callaza_l_err)
            {
                // Any exception becomes a message box, and the method returns false, which cancels
                // the OK press.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_err.Message, 1, "", "", "");
            }

            return callaza_l_bReturn;
        }
        /// <summary>
        /// Checks the settings of the PLPR and HOTP modules, but only for the modules that are
        /// permitted. Each failed check shows its own message, and the result is the AND of the
        /// module results.
        /// </summary>
        private bool CALLAZA_m_ValidateNastavenie()
        {
            bool callaza_l_bReturn = true;

            try
            {
                #region PLPR

                if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PLPR", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                {
                    bool callaza_l_bValidate = true;

                    string callaza_l_sYearFrom = CALLAZA_p_Items["CALLAZA_EAVI1"].CALLAZA_p_ValueConverted;
                    string callaza_l_sYearTo = CALLAZA_p_Items["CALLAZA_EAVI2"].CALLAZA_p_ValueConverted;
                    string callaza_l_sYearHnac = CALLAZA_p_Items["CALLAZA_EAVI"].CALLAZA_p_ValueConverted;

                    // The year order is checked only when at least one of the two years is filled
                    // in, and an empty year counts as 0. For example, From "2020" with an empty To
                    // gives 0 < 2020 and fails. An empty From with To "2020" passes.
                    if (callaza_l_sYearFrom != ""
                        || callaza_l_sYearTo != "")
                    {
                        ///////////////////////////////////////////////////////////////////////
                        // TEST ROKU OD - ROKU DO                                          //

                        int callaza_l_iYearFrom = 0;
                        int callaza_l_iYearTo = 0;

                        if (callaza_l_sYearFrom != "")
                        {
                            callaza_l_iYearFrom = CALLAZA_m_ParseInt(callaza_l_sYearFrom);
                        }

                        if (callaza_l_sYearTo != "")
                        {
                            callaza_l_iYearTo = CALLAZA_m_ParseInt(callaza_l_sYearTo);
                        }

                        if (callaza_l_sYearHnac != "")
                        {
                            int callaza_l_iYearHnac = CALLAZA_m_ParseInt(callaza_l_sYearHnac);
                        }

                        // An equal From and To passes. Only a To year below the From year fails,
                        // with message key _07.
                        if (callaza_l_iYearTo < callaza_l_iYearFrom)
                        {
                            callaza_l_bValidate = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ValidateNastavenie_07");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }

                    callaza_l_bReturn &= callaza_l_bValidate;
                }

                #endregion PLPR

                #region HOTP

                // The HOTP checks run as a chain: SQL user, SQL password and its confirmation,
                // then SAP user, SAP password and its confirmation. Each check runs only while all
                // earlier ones passed, so the user sees just the first failure message.
                if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("HOTP", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                {
                    bool callaza_l_bValidate = true;

                    // The SQL user field must not be empty. Otherwise message key _01 is shown.
                    callaza_l_bValidate &= CALLAZA_p_Items["CALLAZA_ESQLU"].CALLAZA_p_ValueConverted != "";

                    if (callaza_l_bValidate)
                    {
                        string callaza_l_sPassOld = CALLAZA_p_Items["CALLAZA_ESQLP"].CALLAZA_p_ValueConverted;
                        string callaza_l_sPass = CALLAZA_p_Items["CALLAZA_ESQLP1"].CALLAZA_p_ValueConverted;

                        // The SQL confirmation field must not be empty (message key _03) and must
                        // equal CALLAZA_ESQLP (message key _05).
                        callaza_l_bValidate &= callaza_l_sPass.Length > 0;
                        if (callaza_l_bValidate)
                        {
                            callaza_l_bValidate &= callaza_l_sPass == callaza_l_sPassOld;
                            if (!callaza_l_bValidate)
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ValidateNastavenie_05");
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                        else
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ValidateNastavenie_03");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ValidateNastavenie_01");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }

                    // The SAP checks are reached only if every SQL check passed.
                    if (callaza_l_bValidate)
                    {
                        callaza_l_bValidate &= CALLAZA_p_Items["CALLAZA_ESAPU"].CALLAZA_p_ValueConverted != "";

                        if (callaza_l_bValidate)
                        {
                            string callaza_l_sPassOld = CALLAZA_p_Items["CALLAZA_ESAPP"].CALLAZA_p_ValueConverted;
                            string callaza_l_sPass = CALLAZA_p_Items["CALLAZA_ESAPP1"].CALLAZA_p_ValueConverted;

                            // For SAP, CALLAZA_ESAPP must not be empty (message key _04) and
                            // CALLAZA_ESAPP1 must equal it (message key _06). A missing SAP user
                            // gives message key _02.
                            callaza_l_bValidate &= callaza_l_sPassOld.Length > 0;
                            if (callaza_l_bValidate)
                            {
                                callaza_l_bValidate &= callaza_l_sPass == callaza_l_sPassOld;
                                if (!callaza_l_bValidate)
                                {
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ValidateNastavenie_06");
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                            else
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ValidateNastavenie_04");
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                        else
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ValidateNastavenie_02");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }

                    if (!callaza_l_bValidate)
                    {
                        // The form is updated only when a HOTP check failed.
                        CALLAZA_p_SboForm.Update();
                    }

                    callaza_l_bReturn &= callaza_l_bValidate;
                }

                #endregion HOTP
            }
            catch (Exception callaza_l_err)
            {
                throw callaza_l_err;
            }

            return callaza_l_bReturn;
        }

        /// <summary>
        /// Starts the import-folder picker on a new STA thread and returns at once without waiting
        /// for the dialog. The STA apartment is what a Windows folder dialog needs.
        /// </summary>
        private void CALLAZA_m_GetFolder()
        {
            try
            {
                Thread oThread = new Thread(new ThreadStart(CALLAZA_m_ThreadGetFolder));
                oThread.SetApartmentState(ApartmentState.STA);
                oThread.Start();
            }
            catch (Exception callaza_l_err)
            {
                throw callaza_l_err;
            }
        }
        /// <summary>
        /// Runs on the picker thread. The busy flag is set first, so the form cannot close while
        /// the dialog is open. The flag is cleared in finally, even when an exception occurred.
        /// </summary>
        private void CALLAZA_m_ThreadGetFolder()
        {
            try
            {
                callaza_i_bThread = true;

                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ThreadGetFolder_01");
                string callaza_l_sFolderPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_m_FolderBrowserDialog(Environment.SpecialFolder.Desktop, callaza_i_sErrMsg);

                // An empty path means no folder was chosen, so the field and the form mode stay as
                // they are. Otherwise the path goes into CALLAZA_EIMPDP and the form switches to
                // update mode.
                if (callaza_l_sFolderPath != "")
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EIMPDP", callaza_l_sFolderPath);
                    CALLAZA_m_ModeUpdate();
                }
            }
            catch (Exception callaza_l_err)
            {
                // Errors on this thread cannot reach the event handler that started it, so they
                // are shown here with the form and method name in front.
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadGetFolder :: " + callaza_l_err.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }
        /// <summary>
        /// Starts the output-folder picker the same way: on a new STA thread, without waiting for
        /// the dialog.
        /// </summary>
        private void CALLAZA_m_SetFolder()
        {
            try
            {
                Thread oThread = new Thread(new ThreadStart(CALLAZA_m_ThreadSetFolder));
                oThread.SetApartmentState(ApartmentState.STA);
                oThread.Start();
            }
            catch (Exception callaza_l_err)
            {
                throw callaza_l_err;
            }
        }
        /// <summary>
        /// Uses the caption of the CALLAZA_LOUT label as the dialog text. The chosen path is
        /// written into CALLAZA_EOUT even when it is empty, and this method does not switch the
        /// form to update mode.
        /// </summary>
        private void CALLAZA_m_ThreadSetFolder()
        {
            try
            {
                callaza_i_bThread = true;

                string callaza_l_sFolderPath = CALLAZA_p_AddOn.CALLAZA_m_FolderBrowserDialog(Environment.SpecialFolder.Desktop, CALLAZA_p_Items["CALLAZA_LOUT"].CALLAZA_p_SboStaticText.Caption);
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOUT", callaza_l_sFolderPath);
            }
            catch (Exception callaza_l_err)
            {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFolder :: " + callaza_l_err.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }

        /// <summary>
        /// Loads the combo box's valid values from the document field query. When the flag is true
        /// the "C" variant (query 4) is used, otherwise query 2.
        /// </summary>
        private bool CALLAZA_m_IsValidDocField(SAPbouiCOM.ComboBox callaza_a_sboComboBox, bool a_bChar)
        {
            bool callaza_l_bReturn = false;

            try
            {
                CALLAZA_m_SetItemValidValuesDB(callaza_a_sboComboBox, a_bChar ? callaza_i_sSelectDocFieldNameC : callaza_i_sSelectDocFieldName);
            }
           catch (Exception callaza_l_err)
            {
                throw callaza_l_err;
            }

            return callaza_l_bReturn;
        }
        /// <summary>
        /// Works the same way as CALLAZA_m_IsValidDocField, using the JDT1 queries 3 and 5.
        /// </summary>
        private bool CALLAZA_m_IsValidJDT1Field(SAPbouiCOM.ComboBox callaza_a_sboComboBox, bool a_bChar)
        {
            bool callaza_l_bReturn = false;

            try
            {
                CALLAZA_m_SetItemValidValuesDB(callaza_a_sboComboBox, a_bChar ? callaza_i_sSelectJDT1FieldNameC : callaza_i_sSelectJDT1FieldName);
            }
            catch (Exception callaza_l_err)
            {
                throw callaza_l_err;
            }

            return callaza_l_bReturn;
        }
        /// <summary>
        /// Works the same way, using the payment queries 6 and 7.
        /// </summary>
        private bool CALLAZA_m_IsValidPaymentField(SAPbouiCOM.ComboBox callaza_a_sboComboBox, bool a_bChar)
        {
            bool callaza_l_bReturn = false;

            try
            {
                CALLAZA_m_SetItemValidValuesDB(callaza_a_sboComboBox, a_bChar ? callaza_i_sSelectPaymentFieldNameC : callaza_i_sSelectPaymentFieldName);
            }
            catch (Exception callaza_l_err)
            {
                throw callaza_l_err;
            }

            return callaza_l_bReturn;
        }

        #endregion ORIGINAL_METHODS

        #endregion METHODS
    }
}
