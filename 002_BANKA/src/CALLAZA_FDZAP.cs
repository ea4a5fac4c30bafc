/*
 * Drives a document form whose header row lives in the @WELRILIO_BZAPOCTY data source and is tied
 * through U_NumOsdh to the OITR rows with a matching ReconNum. The constructor reads the caller's
 * parameters and six SQL texts. The form-load event wires the data sources and choose-from-lists,
 * then opens either a new document prefilled from the caller's number or the current user's last
 * document. The event overrides check and fill fields, re-query the saved record after an add, and
 * print on a separate thread. The flags callaza_i_bDataAddStart and callaza_i_bDataAdded are
 * shared by every handler to track unsaved edits, and CALLAZA_m_FindReset moves the form between
 * its find, browse and loaded states.
 */
using System;
using System.Collections;
using SAPbouiCOM;
using CALLAZA.Base.Form;

namespace CALLAZA.BANKA
{
    /// <summary>
    /// Header fields are held in row 0 of the ZAP data source. The OITR source holds the rows whose
    /// ReconNum equals U_NumOsdh, and its row 0 supplies the status text.
    /// </summary>
    public class CALLAZA_FDZAP : CALLAZA_Form
    {
        #region "Declarations"

        /// <summary>
        /// Used as the object key for the default series and for GetNextSerialNumber in
        /// CALLAZA_m_ManageSeries.
        /// </summary>
        private const string callaza_i_sUDO = "WELRILIO_BZAPOCTY";
        /// <summary>
        /// Separates the two address lines and the text entries that the text choose-from-lists
        /// append.
        /// </summary>
        private const string CRLF = "\r\n";
        
        /// <summary>
        /// Source of the business layer, the application object and the add-on code used to look up
        /// messages.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Key used with CALLAZA_m_GetErrMsgForm to look up this form's localized messages.
        /// </summary>
        private string callaza_i_sFormName = "CALLAZA_FDZAP";

        /// <summary>
        /// Holds the latest message text. Several methods overwrite it before showing it, so its
        /// value is only meaningful right after it is set.
        /// </summary>
        private string callaza_i_sErrMsg = String.Empty;
        /// <summary>
        /// Holds the first-resize baseline under five keys: ECN and TADR tops, LHRDT top and left,
        /// and the gap below TDSRC.
        /// </summary>
        private Hashtable callaza_i_htResize = new Hashtable();

        /// <summary>
        /// Stays false until the first resize has stored the baseline. After that, every resize
        /// lays the items out again from the stored values.
        /// </summary>
        private bool callaza_i_bResize;
        /// <summary>
        /// Set by the before-action handler of item "1" to whether the press started in update
        /// mode. The after-action handler reads it to decide how to reset the form.
        /// </summary>
        private bool callaza_i_bUpdated;
        /// <summary>
        /// Set true only when CALLAZA_m_FindReset enters find mode. It is cleared after an add-init
        /// and after a record loads.
        /// </summary>
        private bool callaza_i_bFindActivated;
        /// <summary>
        /// Cleared together with the other find flags. This class only writes it, through the
        /// setter.
        /// </summary>
        private bool callaza_i_bFindSelected;
        private bool callaza_i_bFindCanceled;
        /// <summary>
        /// Cleared in CALLAZA_m_AddFormInit. In this class it is written only through its setter.
        /// </summary>
        private bool callaza_i_bEndCFL;
        /// <summary>
        /// While true, any field change from validation or a choose-from-list sets
        /// callaza_i_bDataAdded. It is true after an add-init or a record load, and false in find
        /// mode and during navigation.
        /// </summary>
        private bool callaza_i_bDataAddStart;
        /// <summary>
        /// Marks unsaved edits. Once true it stays true until a reset clears it. Find and the
        /// record-navigation handlers ask for confirmation while it is true.
        /// </summary>
        private bool callaza_i_bDataAdded;
        private bool callaza_i_bPrintForm;
        private bool callaza_i_bPrintPreview;

        /// <summary>
        /// UID of the caller's SAP form. The close handler makes that form visible again and then
        /// clears this value.
        /// </summary>
        private string callaza_i_sFormSAPUID = "";
        /// <summary>
        /// Number passed by the caller. CALLAZA_m_AddFormInit(true) passes it to
        /// CALLAZA_m_LoadDataToForm to prefill the new document.
        /// </summary>
        private string callaza_i_sNumOsdh = "";
        /// <summary>
        /// Non-empty only between a successful add and the after-action of item "1", which
        /// re-queries the record by this DocNum and then empties it.
        /// </summary>
        private string callaza_i_sDocNum = "";
        /// <summary>
        /// Localized status texts loaded in CALLAZA_m_LoadForm. They are shown in CALLAZA_ESTAT
        /// according to the OITR Canceled flag.
        /// </summary>
        private string callaza_i_sDocOpen = "";
        private string callaza_i_sDocCancel = "";
        /// <summary>
        /// The print button sets the report name, location and parameters just before it starts the
        /// thread. CALLAZA_m_ThreadTlac reads them from there.
        /// </summary>
        private string callaza_i_sRptName = "";
        private string callaza_i_sRptLocation = "";
        Hashtable callaza_i_htRptParams = new Hashtable();

        /// <summary>
        /// Returned by CALLAZA_m_SetCFL_Item. The choose-from-list handler identifies a list by its
        /// UID, not through these fields.
        /// </summary>
        private ChooseFromList callaza_i_sboCFL_OCRD1;
        private ChooseFromList callaza_i_sboCFL_OCRD2;
        private ChooseFromList callaza_i_sboCFL_OPDT1;
        private ChooseFromList callaza_i_sboCFL_OPDT2;
        
        /// <summary>
        /// The ZAP source always works on row 0. The OITR source is re-queried by ReconNum whenever
        /// a record is loaded or prefilled.
        /// </summary>
        private DBDataSource callaza_i_sboDBDataSourceZAP;
        private DBDataSource callaza_i_sboDBDataSourceOITR;

        /// <summary>
        /// Set only when the parent is a CALLAZA_SAPFORM. It decides whether CALLAZA_m_LoadForm
        /// opens a prefilled new document.
        /// </summary>
        private CALLAZA_SAPFORM callaza_i_clsSPAFORM;

        /// <summary>
        /// SQL texts loaded by index in the constructor. Before each is run, its callaza_parameter1
        /// placeholder is replaced with a value.
        /// </summary>
        private string callaza_i_sSelectExistOCRD = "";
        private string callaza_i_sSelectExistOITR = "";
        private string callaza_i_sSelectExistBZAPOCTY = "";
        private string callaza_i_sSelectFirstITR1_BP = "";
        private string callaza_i_sSelectLastDoc = "";
        private string callaza_i_sSelectAddedDoc = "";

        #endregion

        #region "Constructor"
        
        /// <summary>
        /// The parent is read through the inherited CALLAZA_p_ParentObject after the base
        /// constructor has run.
        /// </summary>
        public CALLAZA_FDZAP(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
         
            if (callaza_a_ParentObject != null)
            {
                // Matches on the runtime type's full name, and only one name is recognized. Any
                // other parent leaves callaza_i_clsSPAFORM null, so loading falls back to the
                // user's last document.
                switch (CALLAZA_p_ParentObject.GetType().FullName)
                { 
                    case "CALLAZA.BANKA.CALLAZA_SAPFORM":
                        callaza_i_clsSPAFORM = (CALLAZA_SAPFORM)this.CALLAZA_p_ParentObject;
                        // The parent's CALLAZA_p_FormParamsZAP must contain both FormSAPUID and
                        // NumOsdh. A missing key yields null, and ToString then throws out of the
                        // constructor.
                        callaza_i_sFormSAPUID = callaza_i_clsSPAFORM.CALLAZA_p_FormParamsZAP["FormSAPUID"].ToString();
                        callaza_i_sNumOsdh = callaza_i_clsSPAFORM.CALLAZA_p_FormParamsZAP["NumOsdh"].ToString();
                        break;
                }
            }

            // Indices 2 to 7 of the SQL source file map to these six queries. The OCRD, OITR and
            // BZAPOCTY existence checks are used by CALLAZA_m_ValidateItem, and the other three by
            // loading.
            this.callaza_i_sSelectExistOCRD = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            this.callaza_i_sSelectExistOITR = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            this.callaza_i_sSelectExistBZAPOCTY = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
            this.callaza_i_sSelectFirstITR1_BP = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
            this.callaza_i_sSelectLastDoc = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
            this.callaza_i_sSelectAddedDoc = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);
        }
        
        #endregion

        #region "Properties"

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return this.callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Resolved through the add-on on every access, not cached.
            get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        public bool CALLAZA_p_FindActivated
        {
            get { return this.callaza_i_bFindActivated; }
            set { this.callaza_i_bFindActivated = value; }
        }

        public bool CALLAZA_p_FindSelected
        {
            set { this.callaza_i_bFindSelected = value; }
        }

        public bool CALLAZA_p_FindCanceled
        {
            set { this.callaza_i_bFindCanceled = value; }
        }

        public bool CALLAZA_p_EndCFL
        {
            set { this.callaza_i_bEndCFL = value; }
        }

        public bool CALLAZA_p_PrintForm
        {
            get { return this.callaza_i_bPrintForm; }
            set { this.callaza_i_bPrintForm = value; }
        }

        public bool CALLAZA_p_PrintPreview
        {
            get { return this.callaza_i_bPrintPreview; }
        }

        #endregion

        #region "Events"

        /// <summary>
        /// CALLAZA_m_LoadForm runs before the base load event, so the data sources,
        /// choose-from-lists and the initial record exist by the time the base handler runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        /// <summary>
        /// The first call after load only records the baseline. Later calls stretch the fields to
        /// the client width and split the free height between the two text areas.
        /// </summary>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Example layout pass: ClientHeight 500, stored bottom gap 20, THRDT top 200 and
                // LDSRC height 14 give each text area a height of (500-20-200-14-2)/2 = 132. LDSRC
                // then starts at 200+132+1 = 333, TDSRC starts at 333+14+1 = 348 and ends at 480,
                // which keeps the original 20-pixel gap at the bottom. The EHRDT and EDSRC buttons
                // sit 25 pixels left of their text area's right edge.
                if (callaza_i_bResize)
                {
                    ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_ECN")).Top = (int)callaza_i_htResize["CALLAZA_ECN_T"];
                    ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_ECN")).Width = CALLAZA_p_SboForm.ClientWidth - ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_LCN")).Width - 10;
                    ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_TADR")).Top = (int)callaza_i_htResize["CALLAZA_TADR_T"];
                    ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_TADR")).Width = CALLAZA_p_SboForm.ClientWidth - ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_LADR")).Width - 10;
                    ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_LHRDT")).Top = (int)callaza_i_htResize["CALLAZA_LHRDT_T"];
                    ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_LHRDT")).Left = (int)callaza_i_htResize["CALLAZA_LHRDT_L"];
                    ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_THRDT")).Top = ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_LHRDT")).Top + ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_LHRDT")).Height + 1;
                    ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_THRDT")).Height = (CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_TDSRC_B"] - ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_THRDT")).Top - ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_LDSRC")).Height - 2) / 2;
                    ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_THRDT")).Width = CALLAZA_p_SboForm.ClientWidth - 10;
                    ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_EHRDT")).Top = ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_LHRDT")).Top;
                    ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_EHRDT")).Left = ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_THRDT")).Left + ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_THRDT")).Width - 25;
                    ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_LDSRC")).Top = ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_THRDT")).Top + ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_THRDT")).Height + 1;
                    ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_LDSRC")).Left = (int)callaza_i_htResize["CALLAZA_LHRDT_L"];
                    ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_TDSRC")).Top = ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_LDSRC")).Top + ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_LDSRC")).Height + 1;
                    ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_TDSRC")).Height = ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_THRDT")).Height;
                    ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_TDSRC")).Width = CALLAZA_p_SboForm.ClientWidth - 10;
                    ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_EDSRC")).Top = ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_LDSRC")).Top;
                    ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_EDSRC")).Left = ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_TDSRC")).Left + ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_TDSRC")).Width - 25;
                }
                else
                { 
                    // Hashtable.Add rejects a key that already exists. For that reason
                    // callaza_i_bResize is set only after all five values have been stored.
                    callaza_i_htResize.Add("CALLAZA_ECN_T", ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_ECN")).Top);
                    callaza_i_htResize.Add("CALLAZA_TADR_T", ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_TADR")).Top);
                    callaza_i_htResize.Add("CALLAZA_LHRDT_T", ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_LHRDT")).Top);
                    callaza_i_htResize.Add("CALLAZA_LHRDT_L", ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_LHRDT")).Left);
                    // Distance from the bottom of TDSRC to the bottom of the client area. Later
                    // passes keep this as a fixed bottom margin.
                    callaza_i_htResize.Add("CALLAZA_TDSRC_B", CALLAZA_p_SboForm.ClientHeight - ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_TDSRC")).Top - ((SAPbouiCOM.Item)CALLAZA_p_SboForm.Items.Item("CALLAZA_TDSRC")).Height);
                    callaza_i_bResize = true;
                }
            }
            catch { }
 
            // Runs whether or not the layout code threw, because the empty catch swallows any
            // errors. The base handler assigns BubbleEvent.
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// After a record loads successfully, fetches its OITR rows by U_NumOsdh and moves the form
        /// into the loaded state. An empty U_NumOsdh shows a localized message and leaves the form
        /// as it is.
        /// </summary>
        protected override void CALLAZA_m_FORM_DATA_LOAD_BeforeActionFALSE(ref SAPbouiCOM.BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent)
        {
            try
            {
                if (BusinessObjectInfo.ActionSuccess)
                {
                    string sVal = this.callaza_i_sboDBDataSourceZAP.GetValue("U_NumOsdh", 0);
                    if (sVal.Length > 0)
                    {
                        SAPbouiCOM.Conditions Conditions = new SAPbouiCOM.Conditions();
                        Conditions.Add();
                        SAPbouiCOM.Condition Condition = Conditions.Item(0);
                        Condition.Alias = "ReconNum";
                        Condition.Operation = BoConditionOperation.co_EQUAL;
                        Condition.CondVal = sVal;
                        // Replaces the OITR source's contents with the matching rows.
                        // CALLAZA_m_SetUserItems (through FindReset(2)) reads row 0 of these rows
                        // for the status.
                        callaza_i_sboDBDataSourceOITR.Query(Conditions);
                        CALLAZA_m_FindReset(2);
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_FORM_DATA_LOAD_BeforeActionFALSE_01");
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                 }
            }
            catch (Exception ex)
            {
                // Load errors are only shown to the user. The base handler still runs afterwards.
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "OK", "", "");
            }

            base.CALLAZA_m_FORM_DATA_LOAD_BeforeActionFALSE(ref BusinessObjectInfo, out BubbleEvent);
        }
        /// <summary>
        /// Captures the new DocNum only when the add succeeded, and clears it otherwise. The
        /// after-action handler of item "1" treats an empty value as nothing to reload.
        /// </summary>
        protected override void CALLAZA_m_FORM_DATA_ADD_BeforeActionFALSE(ref SAPbouiCOM.BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent)
        {
            try
            {
                if (BusinessObjectInfo.ActionSuccess)
                {
                    callaza_i_sDocNum = this.callaza_i_sboDBDataSourceZAP.GetValue("DocNum", 0);
                }
                else
                {
                    callaza_i_sDocNum = "";
                }
            }
            catch { }

            base.CALLAZA_m_FORM_DATA_ADD_BeforeActionFALSE(ref BusinessObjectInfo, out BubbleEvent);
        }
        /// <summary>
        /// Fills header fields from the selected row of a choose-from-list. The form switches to
        /// update mode only when a value really changed and the form was in OK mode.
        /// </summary>
        protected override void CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // These lines sit outside the try, so a failure here leaves the method before the base
            // handler runs.
            SAPbouiCOM.IChooseFromListEvent oEvent = (SAPbouiCOM.IChooseFromListEvent)pVal;
            string sCFL_UID = oEvent.ChooseFromListUID;
            SAPbouiCOM.ChooseFromList objCFL = CALLAZA_p_SboForm.ChooseFromLists.Item(sCFL_UID);
            SAPbouiCOM.IDataTable oDataTable = oEvent.SelectedObjects;
            try
            {
                string newValue = "";
                string oldValue = "";
                switch (sCFL_UID)
                {
                    // Both business-partner lists fill the same code, name and address fields.
                    case "CALLAZA_CLF_OCRD1Zap":
                    case "CALLAZA_CLF_OCRD2Zap":
                            if ((oDataTable != null))
                            {
                                try
                                {
                                    bool bChanged = false;
                                    // Despite their names, oldValue holds the previous name and
                                    // newValue the previous code. Both are read before being
                                    // overwritten so the change test below can compare them.
                                    oldValue = callaza_i_sboDBDataSourceZAP.GetValue("U_CardName", 0).Trim();
                                    newValue = callaza_i_sboDBDataSourceZAP.GetValue("U_CardCode", 0).Trim();
                                    callaza_i_sboDBDataSourceZAP.SetValue("U_CardCode", 0, oDataTable.GetValue("CardCode", 0).ToString().Trim());
                                    callaza_i_sboDBDataSourceZAP.SetValue("U_CardName", 0, oDataTable.GetValue("CardName", 0).ToString().Trim());
                                    // The address is built as "Address Block" CRLF "ZipCode City".
                                    // For example, the parts A, B, Z and C give "A B" followed by
                                    // a line break and "Z C".
                                    callaza_i_sboDBDataSourceZAP.SetValue("U_Address", 0, oDataTable.GetValue("Address", 0).ToString().Trim() + " " + oDataTable.GetValue("Block", 0).ToString().Trim() + CRLF + oDataTable.GetValue("ZipCode", 0).ToString().Trim() + " " + oDataTable.GetValue("City", 0).ToString().Trim());
                                    // Counts as a change if either the code or the name differs
                                    // after trimming. A change in the address alone is not
                                    // detected.
                                    bChanged = !oldValue.Equals(callaza_i_sboDBDataSourceZAP.GetValue("U_CardName", 0).Trim()) || !newValue.Equals(callaza_i_sboDBDataSourceZAP.GetValue("U_CardCode", 0).Trim());
                                    // This is a sticky flag: it is set only while
                                    // callaza_i_bDataAddStart is true, and it is never cleared
                                    // here.
                                    if (!callaza_i_bDataAdded) callaza_i_bDataAdded = callaza_i_bDataAddStart ? bChanged : false;
                                    if (bChanged == true)
                                    {
                                        // A change made in add mode leaves the form in add mode.
                                        // Only OK mode is moved to update mode.
                                        if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_OK_MODE)
                                        {
                                            CALLAZA_m_ModeUpdate();
                                        }
                                    }
                                }
                                catch { };
                            }
                        break;
                    // Each text list appends the chosen text to its own header field instead of
                    // replacing the field's content.
                    case "CALLAZA_CLF_OPDT1":
                    case "CALLAZA_CLF_OPDT2":
                            if ((oDataTable != null))
                            {
                                try
                                {
                                    string sUserDataSourceUID = "";
                                    // OPDT1 targets the header-text field U_HrdTxt and OPDT2
                                    // targets the description field U_Dsrc.
                                    if (sCFL_UID == "CALLAZA_CLF_OPDT1")
                                    {
                                        sUserDataSourceUID = "U_HrdTxt";
                                    }
                                    else
                                    {
                                        sUserDataSourceUID = "U_Dsrc";
                                    }
                                    bool bChanged = false;
                                    string sOriginalValue = callaza_i_sboDBDataSourceZAP.GetValue(sUserDataSourceUID, 0).Trim();
                                    newValue = sOriginalValue;
                                    // Despite the name, oldValue holds the newly selected text.
                                    oldValue = oDataTable.GetValue("Text", 0).ToString().Trim();
                                    // The text is appended only if it is not already a substring
                                    // of the field. For example, "X" plus choice "Y" gives "X"
                                    // CRLF "Y", and choosing "X" again changes nothing. An empty
                                    // field gains a leading CRLF. An empty choice matches at index
                                    // 0, so nothing is appended.
                                    if (newValue.IndexOf(oldValue) < 0)
                                    {
                                        newValue += CRLF + oldValue;
                                    }
                                    callaza_i_sboDBDataSourceZAP.SetValue(sUserDataSourceUID, 0, newValue);
                                    // Compares against the value read before the append, so
                                    // bChanged is false exactly when the text was already present.
                                    bChanged = !sOriginalValue.Equals(callaza_i_sboDBDataSourceZAP.GetValue(sUserDataSourceUID, 0).Trim());
                                    if (!callaza_i_bDataAdded) callaza_i_bDataAdded = callaza_i_bDataAddStart ? bChanged : false;
                                    if (bChanged == true)
                                    {
                                        if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_OK_MODE)
                                        {
                                            CALLAZA_m_ModeUpdate();
                                        }
                                    }
                                }
                                catch { };
                            }
                        break;
                }
            }
            catch { }

            base.CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Before item "1" runs in add or update mode, three checks run in order: series assignment
        /// (add mode only), mandatory items, then field validation. Each stage runs only if the
        /// previous one passed. A false BubbleEvent cancels the press and skips the base handler.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            string sItemUID = pVal.ItemUID;
            switch (sItemUID)
            {
                case "1":
                    if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_ADD_MODE || pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_UPDATE_MODE)
                    {
                        string sErrMsg = "";
                        if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_ADD_MODE)
                        {
                            // With true, this also writes the next serial number into DocNum, so
                            // the document is saved with the current number of the default series.
                            BubbleEvent = this.CALLAZA_m_ManageSeries(true, out sErrMsg);
                        }
                        if (BubbleEvent == true)
                        {
                            // The mandatory-item test can fill sErrMsg through the ref parameter.
                            // CALLAZA_m_ValidateItems shows its own messages and leaves sErrMsg
                            // empty.
                            BubbleEvent = this.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItemsU(ref sErrMsg);
                        }  
                        if (BubbleEvent == true)
                        {
                            BubbleEvent = this.CALLAZA_m_ValidateItems();
                        }
                        // A message appears here only if a check failed and left a text. A failure
                        // in CALLAZA_m_ValidateItems has already shown its message.
                        if (BubbleEvent == false && sErrMsg != "")
                        {
                            callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(sErrMsg, 1, "", "", "");
                        }
                        // Recorded even when validation cancels the press. The after-action
                        // handler then uses it to distinguish a saved update from other OK-mode
                        // presses.
                        callaza_i_bUpdated = (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_UPDATE_MODE) ? true : false;
                    }
                    break;
            }
            if (BubbleEvent == true)
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        /// <summary>
        /// Handles the outcome of item "1" and of the two print buttons. Afterwards it resets the
        /// form according to the mode it ended in and to callaza_i_bUpdated.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "1":
                    if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_ADD_MODE)
                    {
                        // Needs both a successful press and the DocNum captured by the data-add
                        // handler. Without them the form is not re-queried here.
                        if (pVal.ActionSuccess == true &&
                            this.callaza_i_sDocNum != "")
                        {
                            Conditions oConditions = new SAPbouiCOM.Conditions();
                            oConditions.Add();
                            SAPbouiCOM.Condition oCondition = oConditions.Item(0);
                            oCondition.Alias = "DocNum";
                            oCondition.Operation = BoConditionOperation.co_EQUAL;
                            oCondition.CondVal = this.callaza_i_sDocNum;
                            // Loads the saved header by DocNum, then uses that header's U_NumOsdh
                            // to load its OITR rows. The second query therefore depends on the
                            // first.
                            callaza_i_sboDBDataSourceZAP.Query(oConditions);
                            oConditions = new SAPbouiCOM.Conditions();
                            oConditions.Add();
                            oCondition = oConditions.Item(0);
                            oCondition.Alias = "ReconNum";
                            oCondition.Operation = BoConditionOperation.co_EQUAL;
                            oCondition.CondVal = this.callaza_i_sboDBDataSourceZAP.GetValue("U_NumOsdh", 0);
                            callaza_i_sboDBDataSourceOITR.Query(oConditions);
                            // Cleared so that a later press cannot reload a stale number.
                            callaza_i_sDocNum = "";
                            CALLAZA_m_FindReset(2);
                        }
                    }
                    break;
                // CALLAZA_BTNAV prints the draft variant and CALLAZA_BTZAP prints the final one.
                // Each reads its report name from its own setting.
                case "CALLAZA_BTNAV":
                case "CALLAZA_BTZAP":
                    try
                    {
                        string sLng = CALLAZA_p_AddOn.CALLAZA_p_MessagesLng;
                        // When setting U_WELRILIO_JTZ is "Y", the user picks the report language
                        // in a three-button box. The button matching the current language is the
                        // default: SK is 1, CZ is 2, and anything else is 3.
                        if (CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_JTZ"].ToString() == "Y")
                        {
                            int iListBox = 0;
                            switch (CALLAZA_p_AddOn.CALLAZA_p_MessagesLng)
                            {
                                case "SK": iListBox = 1; break;
                                case "CZ": iListBox = 2; break;
                                default: iListBox = 3; break;
                            };
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_03");
                            int iResult = CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, iListBox, "SK", "CZ", "EN");
                            // Maps the clicked button back to SK, CZ or EN. Any other result keeps
                            // the add-on's message language.
                            switch (iResult)
                            {
                                case (1): sLng = "SK"; break;
                                case (2): sLng = "CZ"; break;
                                case (3): sLng = "EN"; break;
                            };
                        }
                        bool bDraft = pVal.ItemUID == "CALLAZA_BTNAV" ? true : false;
                        // Setting RPTZ1 supplies the draft report name and RPTZ2 the final one. An
                        // empty setting falls back to "Zapocet88".
                        callaza_i_sRptName = CALLAZA_p_Bussiness.p_Nastavenia[bDraft ? "U_WELRILIO_RPTZ1" : "U_WELRILIO_RPTZ2"].ToString();
                        callaza_i_sRptName = (callaza_i_sRptName == "" ? "Zapocet88" : callaza_i_sRptName);
                        callaza_i_sRptLocation = "";
                        // A fresh table is built for each press. The report receives the linked
                        // number as DocKey@, along with the draft flag and the language.
                        callaza_i_htRptParams = new System.Collections.Hashtable();
                        callaza_i_htRptParams.Add("DocKey@", this.callaza_i_sboDBDataSourceZAP.GetValue("U_NumOsdh", 0).Trim());
                        callaza_i_htRptParams.Add("Draft", bDraft);
                        callaza_i_htRptParams.Add("Lng", sLng);
                        // The report runs on a separate single-threaded-apartment thread, so this
                        // handler returns without waiting for the report view.
                        System.Threading.Thread t = new System.Threading.Thread(CALLAZA_m_ThreadTlac);
                        t.SetApartmentState(System.Threading.ApartmentState.STA);
                        t.Start();
                    }
                    catch (Exception ex)
                    {
                        // Catches only failures while preparing or starting the thread. Errors
                        // inside the report are reported by CALLAZA_m_ThreadTlac itself.
                        CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + ex.Message, 1, "", "", "");
                    }
                    break;
            }
            // This runs after the switch for every press of "1". A successful save from update
            // mode resets the edit flags and the loaded state. Any other press ending in OK mode,
            // with callaza_i_bUpdated false, refreshes the loaded state whether or not it
            // succeeded.
            if (pVal.ItemUID == "1")
            {
                if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_OK_MODE &&
                    callaza_i_bUpdated == true)
                {
                    if (pVal.ActionSuccess == true)
                    {
                        callaza_i_bDataAdded = false;
                        callaza_i_bDataAddStart = true;
                        CALLAZA_m_FindReset(2);
                    }
                }
                else
                {
                    if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_OK_MODE &&
                        callaza_i_bUpdated == false)
                    {
                        CALLAZA_m_FindReset(2);
                    }
                }
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Each validated item's changed flag is stored on its wrapper, the unsaved-edit flag is
        /// updated, and in add or update mode the number and partner code fields are checked right
        /// away.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Item UIDs that contain "CALLAZA_M" are skipped, so no changed flag is recorded
                // for them.
                if (pVal.ItemUID.IndexOf("CALLAZA_M", 0) < 0)
                {
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = pVal.ItemChanged;
                }
                // Same sticky rule as in the choose-from-list handler: the first change seen while
                // callaza_i_bDataAddStart is true sets the flag.
                if (!this.callaza_i_bDataAdded) this.callaza_i_bDataAdded = this.callaza_i_bDataAddStart ? pVal.ItemChanged : false;
                    if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_ADD_MODE || pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_UPDATE_MODE)
                    {
                        switch (pVal.ItemUID)
                        {
                            case "CALLAZA_ENUMO":
                            case "CALLAZA_ECC":
                                // The result is ignored here, and the check only shows messages.
                                // For a valid new number, CALLAZA_m_ValidateItem also prefills
                                // partner and OITR data.
                                this.CALLAZA_m_ValidateItem(pVal.ItemUID);
                                break;
                        }
                    }
            }
            catch { }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// The base close handling runs first. After it, the caller's SAP form is shown again, if
        /// there was one.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
            try
            {
                if (this.callaza_i_sFormSAPUID != "")
                {
                    // Forms.Item throws if the caller form is gone. The empty catch then leaves
                    // callaza_i_sFormSAPUID unchanged.
                    SAPbouiCOM.Form sboForm = (SAPbouiCOM.Form)CALLAZA_p_SboApplication.Forms.Item(this.callaza_i_sFormSAPUID);
                    if (sboForm != null)
                    {
                        sboForm.Visible = true;
                        callaza_i_sFormSAPUID = "";
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Before switching to a new record, the next serial number is written. In update mode the
        /// user must confirm that unsaved changes may be dropped. A missing default series cancels
        /// the menu action and shows the series message.
        /// </summary>
        protected override void CALLAZA_m_RecordAdd_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            this.callaza_i_sErrMsg = "";
            if (this.CALLAZA_m_ManageSeries(true, out this.callaza_i_sErrMsg))
            {
                if (CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
                {
                    if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "") == 1)
                    {
                        // Putting the form into OK mode before the base handler runs keeps the
                        // mode switch from proceeding from update mode.
                        CALLAZA_m_ModeOk();
                    }
                    else 
                    { 
                        BubbleEvent = false; 
                    }     
                }
            }
            else
            {
                BubbleEvent = false;
                CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
            }
            if (BubbleEvent == true) 
            {
                base.CALLAZA_m_RecordAdd_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        /// <summary>
        /// After the menu switch, the add form is rebuilt without caller data, so CALLAZA_ENUMO
        /// gets the non-caller enable flag and the number must be typed.
        /// </summary>
        protected override void CALLAZA_m_RecordAdd_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            try
            {
                this.CALLAZA_m_AddFormInit(false);
            }
            catch { }
            base.CALLAZA_m_RecordAdd_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Confirms first when there are unsaved edits or update mode is active. Cancelling keeps
        /// the record and skips the base handler.
        /// </summary>
        protected override void CALLAZA_m_RecordFind_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            if (this.callaza_i_bDataAdded || CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
            {
                BubbleEvent = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "") == 1);
            }
            if (BubbleEvent == true)
            {
                // Enters find mode before the base menu handling. This enables the number fields
                // and clears the status and OITR rows.
                this.CALLAZA_m_FindReset(0);
                base.CALLAZA_m_RecordFind_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        /// <summary>
        /// First, previous, next and last all use the same confirm-then-reset pattern as find, with
        /// FindReset(1).
        /// </summary>
        protected override void CALLAZA_m_RecordFirst_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            if (this.callaza_i_bDataAdded || CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
            {
                BubbleEvent = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "") == 1);
            }
            if (BubbleEvent == true)
            {
                // FindReset(1) leaves the form frozen and in OK mode. FindReset(2), called from
                // the data-load handler once the new record loads, unfreezes it.
                this.CALLAZA_m_FindReset(1);
                base.CALLAZA_m_RecordFirst_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        protected override void CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            if (this.callaza_i_bDataAdded || CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
            {
                BubbleEvent = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "") == 1);
            }
            if (BubbleEvent == true)
            {
                this.CALLAZA_m_FindReset(1);
                base.CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        protected override void CALLAZA_m_RecordNext_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            if (this.callaza_i_bDataAdded || CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
            {
                BubbleEvent = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "") == 1);
            }
            if (BubbleEvent == true)
            {
                this.CALLAZA_m_FindReset(1);
                base.CALLAZA_m_RecordNext_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        protected override void CALLAZA_m_RecordLast_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            if (this.callaza_i_bDataAdded || CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
            {
                BubbleEvent = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "") == 1);
            }
            if (BubbleEvent == true)
            {
                this.CALLAZA_m_FindReset(1);
                base.CALLAZA_m_RecordLast_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        #endregion
        
        #region "Private methods"

        /// <summary>
        /// Loads the status texts, makes CALLAZA_EDN the browse key, and binds the data sources and
        /// choose-from-lists. When opened by a CALLAZA_SAPFORM it starts a prefilled add. Otherwise
        /// it shows the user's last document, or an empty add if the user has none.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                this.callaza_i_sDocOpen = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_LoadForm_01");
                this.callaza_i_sDocCancel = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_LoadForm_02");

                // Record navigation browses by CALLAZA_EDN, which is also the first item made
                // mandatory in CALLAZA_m_AddFormInit.
                CALLAZA_p_SboForm.DataBrowser.BrowseBy = "CALLAZA_EDN";

                callaza_i_sboDBDataSourceZAP = CALLAZA_p_SboForm.DataSources.DBDataSources.Item("@WELRILIO_BZAPOCTY");
                callaza_i_sboDBDataSourceOITR = CALLAZA_p_SboForm.DataSources.DBDataSources.Item("OITR");

                // The UIDs registered here are the cases in the choose-from-list handler. ECC and
                // ECN fill the partner fields, while EHRDT and EDSRC append text.
                callaza_i_sboCFL_OCRD1 = CALLAZA_m_SetCFL_Item(CALLAZA_p_SboForm, "CALLAZA_ECC", "CALLAZA_CLF_OCRD1Zap", "2", "CardCode", BoConditionOperation.co_NOT_NULL, null);
                callaza_i_sboCFL_OCRD2 = CALLAZA_m_SetCFL_Item(CALLAZA_p_SboForm, "CALLAZA_ECN", "CALLAZA_CLF_OCRD2Zap", "2", "CardName", BoConditionOperation.co_NOT_NULL, null);
                callaza_i_sboCFL_OPDT1 = CALLAZA_m_SetCFL_Item(CALLAZA_p_SboForm, "CALLAZA_EHRDT", "CALLAZA_CLF_OPDT1", "215", "TextCode", BoConditionOperation.co_NOT_NULL, null);
                callaza_i_sboCFL_OPDT2 = CALLAZA_m_SetCFL_Item(CALLAZA_p_SboForm, "CALLAZA_EDSRC", "CALLAZA_CLF_OPDT2", "215", "TextCode", BoConditionOperation.co_NOT_NULL, null);

                if (callaza_i_clsSPAFORM != null)
                {
                    CALLAZA_m_AddFormInit(true);
                }
                else
                {
                    // The placeholder is replaced with the current user's signature. A result of
                    // "" or "0" means the user has no document yet.
                    string sSelect = this.callaza_i_sSelectLastDoc.Replace("callaza_parameter1", CALLAZA_p_SboCompany.UserSignature.ToString());
                    this.callaza_i_sDocNum = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);
                    if (this.callaza_i_sDocNum != "" && this.callaza_i_sDocNum != "0")
                    {
                        SAPbouiCOM.Conditions Conditions = new SAPbouiCOM.Conditions();
                        Conditions.Add();
                        SAPbouiCOM.Condition Condition = Conditions.Item(0);
                        Condition.Alias = "DocNum";
                        Condition.Operation = BoConditionOperation.co_EQUAL;
                        Condition.CondVal = this.callaza_i_sDocNum;
                        // Same two-step load as after an add: first the header by DocNum, then the
                        // OITR rows by that header's U_NumOsdh.
                        this.callaza_i_sboDBDataSourceZAP.Query(Conditions);
                        Conditions = new SAPbouiCOM.Conditions();
                        Conditions.Add();
                        Condition = Conditions.Item(0);
                        Condition.Alias = "ReconNum";
                        Condition.Operation = BoConditionOperation.co_EQUAL;
                        Condition.CondVal = this.callaza_i_sboDBDataSourceZAP.GetValue("U_NumOsdh", 0);
                        this.callaza_i_sboDBDataSourceOITR.Query(Conditions);
                        // Emptied after use, because the after-action of item "1" treats a
                        // non-empty value as a pending reload.
                        this.callaza_i_sDocNum = "";
                        CALLAZA_m_FindReset(2);
                    }
                    else
                    {
                        CALLAZA_m_AddFormInit(false);
                    }
                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "OK", "", "");
            }
        }
        /// <summary>
        /// Looks up the default series for the object key. If asked, it writes the series' next
        /// serial number into DocNum on row 0. It returns whether a default series was found. The
        /// out message holds the localized series error or an exception text.
        /// </summary>
        private bool CALLAZA_m_ManageSeries(bool callaza_a_bSetSeries, out string callaza_a_sErrorMessage)
        {
            bool bProcessSuccess = false;
            callaza_a_sErrorMessage = "";
            try
            {
                string sSeries = "";
                ArrayList alKeys = new ArrayList();
                alKeys.Add(callaza_i_sUDO);
                // A null result means no default series. The localized message is then returned
                // and the number is left untouched.
                SAPbobsCOM.Series oSeries = (SAPbobsCOM.Series)CALLAZA_p_Bussiness.CALLAZA_m_SeriesObjects("GetDefaultSeries", alKeys, false);
                if (oSeries != null)
                {
                    sSeries = oSeries.Series.ToString();
                    bProcessSuccess = true;
                }
                else
                {
                    callaza_a_sErrorMessage = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ManageSeries_01");
                }
                if (bProcessSuccess)
                {
                    if (callaza_a_bSetSeries)
                    {
                        // The next serial number depends on the series found above. Callers pass
                        // true whenever a DocNum must appear before saving.
                        int iDocNum = CALLAZA_p_SboForm.BusinessObject.GetNextSerialNumber(sSeries, callaza_i_sUDO);
                        callaza_i_sboDBDataSourceZAP.SetValue("DocNum", 0, iDocNum.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                callaza_a_sErrorMessage = ex.Message;
            }
            return bProcessSuccess;
        }
        /// <summary>
        /// Prepares an empty add form when the demo check passes. With true it also prefills
        /// partner and OITR data from the caller's number and keeps CALLAZA_ENUMO in the enable
        /// list. If the check fails it shows the check's message and switches to find mode. Both
        /// paths rearm the edit tracking afterwards.
        /// </summary>
        private void CALLAZA_m_AddFormInit(bool callaza_a_bSAPFORM)
        {
            bool bFreezed = false;
            try
            {
                string s = "";
                if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out s))
                {
                    // The form stays frozen while the mode, item states and data change. bFreezed
                    // lets the finally block unfreeze it if anything throws.
                    this.CALLAZA_p_SboForm.Freeze(true);
                    bFreezed = true;
                    this.CALLAZA_m_ModeAdd();
                    this.CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_ValueConverted = "";
                    // Resets the offset before clearing, so no OITR rows or status remain from the
                    // previously shown record.
                    callaza_i_sboDBDataSourceOITR.Offset = 0;
                    callaza_i_sboDBDataSourceOITR.Clear();
                    // The enable list always holds the number field and the print buttons.
                    // CALLAZA_ENUMO joins it only with a caller number and otherwise goes to the
                    // disable list, so the number is only typed when there is no caller.
                    ArrayList alItemUIDsEnable = new ArrayList();
                    alItemUIDsEnable.Add("CALLAZA_EDN");
                    alItemUIDsEnable.Add("CALLAZA_BTNAV");
                    alItemUIDsEnable.Add("CALLAZA_BTZAP");
                    if (callaza_a_bSAPFORM) alItemUIDsEnable.Add("CALLAZA_ENUMO");
                    ArrayList alItemUIDsDisable = new ArrayList();
                    if (!callaza_a_bSAPFORM) alItemUIDsDisable.Add("CALLAZA_ENUMO");
                    ArrayList alItemUIDsMandatory = new ArrayList();
                    alItemUIDsMandatory.Add("CALLAZA_EDN");
                    alItemUIDsMandatory.Add("CALLAZA_ENUMO");
                    alItemUIDsMandatory.Add("CALLAZA_EDTCR");
                    alItemUIDsMandatory.Add("CALLAZA_ECC");
                    CALLAZA_p_Bussiness.CALLAZA_m_SetMandatoryItems(this.CALLAZA_p_SboForm, alItemUIDsMandatory);
                    // The enable list is passed false and the disable list true. These are the
                    // same values FindReset passes for these items outside find mode and in find
                    // mode.
                    this.CALLAZA_m_SwitchItemsEnable(alItemUIDsEnable, false);
                    this.CALLAZA_m_SwitchItemsEnable(alItemUIDsDisable, true);
                    CALLAZA_p_SboForm.DefButton = "1";
                    if (callaza_a_bSAPFORM)
                    {
                        // Prefills partner and OITR data while the form is still frozen and in add
                        // mode.
                        this.CALLAZA_m_LoadDataToForm(callaza_i_sNumOsdh);
                    }
                    CALLAZA_p_SboForm.Update();;
                    if (!CALLAZA_p_SboForm.Selected) CALLAZA_p_SboForm.Select();
                    // With caller data already present, focus goes to the header text. Otherwise
                    // it goes to the number field that must be filled.
                    if (callaza_a_bSAPFORM)
                    {
                        CALLAZA_p_SboForm.ActiveItem = "CALLAZA_THRDT";
                    }
                    else
                    {
                        CALLAZA_p_SboForm.ActiveItem = "CALLAZA_ENUMO";
                    }                 
                    CALLAZA_p_CallerForm = null;
                    callaza_i_bFindActivated = false;
                    callaza_i_bFindSelected = false;
                    callaza_i_bFindCanceled = false;
                    callaza_i_bEndCFL = false;
                    // Unfreezes before the series number is written and shown. The series result
                    // is not checked here, and its message is discarded.
                    CALLAZA_p_SboForm.Freeze(false);
                    bFreezed = false;
                    CALLAZA_m_ManageSeries(true, out s);
                    CALLAZA_p_SboForm.Update();
                    CALLAZA_m_SwitchToolBarIcons(true, false, true, true, true, true);
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(s, 1, "", "", "");
                    CALLAZA_m_SwitchToolBarIcons(false, false, true, true, true, true);
                    CALLAZA_m_ModeFind();
                }
                // Runs after both branches, so typing in the fresh form counts as an unsaved edit.
                callaza_i_bDataAdded = false;
                callaza_i_bDataAddStart = true;
            }
            catch (Exception ex)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.ToString(), 1, "", "", "");
            }
            finally
            {
                // Only unfreezes if an exception left the form frozen.
                if (bFreezed == true)
                    CALLAZA_p_SboForm.Freeze(false);
            }
        }
        /// <summary>
        /// Switches the form state by code. 0 enters find mode, 1 prepares for record navigation, 2
        /// marks a record as loaded, and 3 unfreezes and activates menu 1281. The toolbar is then
        /// set from the resulting mode and the demo check.
        /// </summary>
        private void CALLAZA_m_FindReset(int callaza_a_iCode)
        {
            ArrayList alItemUIDs = new ArrayList();
            alItemUIDs.Add("CALLAZA_EDN");
            alItemUIDs.Add("CALLAZA_ENUMO");
            // The number fields get true only for code 0 (find). The print buttons get true only
            // for code 2, after a record has loaded.
            CALLAZA_m_SwitchItemsEnable(alItemUIDs, callaza_a_iCode == 0);
            alItemUIDs.Clear();
            alItemUIDs.Add("CALLAZA_BTNAV");
            alItemUIDs.Add("CALLAZA_BTZAP");
            CALLAZA_m_SwitchItemsEnable(alItemUIDs, callaza_a_iCode == 2);
            CALLAZA_p_SboForm.DefButton = "1";
            switch (callaza_a_iCode)
            {
                case 0:
                    CALLAZA_p_SboForm.Freeze(true);
                    this.CALLAZA_m_ModeFind();
                    // This form becomes the caller form only in find mode. The other codes set it
                    // back to null.
                    CALLAZA_p_CallerForm = this;
                    callaza_i_bFindActivated = true;
                    this.callaza_i_bDataAdded = false;
                    this.callaza_i_bDataAddStart = false;
                    this.CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_ValueConverted = "";
                    this.callaza_i_sboDBDataSourceOITR.Offset = 0;
                    this.callaza_i_sboDBDataSourceOITR.Clear();
                    if (!CALLAZA_p_SboForm.Selected) CALLAZA_p_SboForm.Select();
                    CALLAZA_p_SboForm.ActiveItem = "CALLAZA_EDN";
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboForm.Update();
                    break;
                case 1:
                    // Left frozen on purpose: code 2, reached through the data-load handler,
                    // unfreezes it once the new record arrives.
                    CALLAZA_p_SboForm.Freeze(true);
                    this.callaza_i_bDataAdded = false;
                    this.callaza_i_bDataAddStart = false;
                    this.CALLAZA_m_ModeOk();
                    break;
                case 2:
                    CALLAZA_p_CallerForm = null;
                    callaza_i_bFindActivated = false;
                    callaza_i_bFindSelected = false;
                    callaza_i_bFindCanceled = false;
                    // Sets the status from the OITR rows already queried by the caller, and puts
                    // the form into OK mode.
                    this.CALLAZA_m_SetUserItems();
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboForm.Update();
                    callaza_i_bDataAdded = false;
                    // A record has just loaded, so edits made from now on count as unsaved.
                    callaza_i_bDataAddStart = true;
                    break;
                case 3:
                    CALLAZA_p_CallerForm = null;
                    callaza_i_bFindActivated = false;
                    callaza_i_bFindSelected = false;
                    callaza_i_bFindCanceled = false;
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboForm.Update();
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("1281");
                    break;
            }
            // Runs after the switch, so the first toolbar flag reflects the mode that the chosen
            // case produced.
            CALLAZA_m_SwitchToolBarIcons(CALLAZA_p_SboForm.Mode != BoFormMode.fm_FIND_MODE, CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness), true, true, true, true);
        }
        /// <summary>
        /// Shows the cancelled text when OITR row 0 has Canceled "Y", in either letter case, and
        /// the open text otherwise. It then switches to OK mode. Errors are shown in full.
        /// </summary>
        private void CALLAZA_m_SetUserItems()
        {
            try
            {
                if (this.callaza_i_sboDBDataSourceOITR.GetValue("Canceled", 0).ToUpper() == "Y")
                {
                    CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_ValueConverted = this.callaza_i_sDocCancel;
                }
                else
                {
                    CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_ValueConverted = this.callaza_i_sDocOpen;
                }
                this.CALLAZA_m_ModeOk();
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(ex.ToString(), 1, "", "", "");
            }    
        }
        /// <summary>
        /// Fills partner and link fields for a given number. The first row of the BP query supplies
        /// code (ShortName), name and address. The OITR rows with that ReconNum supply U_NumOsdh,
        /// U_DtCrt and the status. If the BP query returns no rows, nothing changes, and the OITR
        /// source keeps its previous rows.
        /// </summary>
        private void CALLAZA_m_LoadDataToForm(string callaza_a_sNumOsdh)
        {
            // Single quotes are doubled before the value goes into the SQL text, so O'B becomes
            // O''B.
            string sSelect = this.callaza_i_sSelectFirstITR1_BP.Replace("callaza_parameter1", callaza_a_sNumOsdh.Replace("'", "''"));
            System.Data.DataTable dt = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);
            if (dt.Rows.Count > 0)
            {
                System.Data.DataRow dr = dt.Rows[0];
                this.callaza_i_sboDBDataSourceZAP.SetValue("U_CardCode", 0, dr["ShortName"].ToString());
                this.callaza_i_sboDBDataSourceZAP.SetValue("U_CardName", 0, dr["CardName"].ToString());
                this.callaza_i_sboDBDataSourceZAP.SetValue("U_Address", 0, dr["Address"].ToString() + " " + dr["Block"].ToString() + CRLF + dr["ZipCode"].ToString() + " " + dr["City"].ToString());
                SAPbouiCOM.Conditions Conditions = new SAPbouiCOM.Conditions();
                Conditions.Add();
                SAPbouiCOM.Condition Condition = Conditions.Item(0);
                Condition.Alias = "ReconNum";
                Condition.Operation = BoConditionOperation.co_EQUAL;
                Condition.CondVal = callaza_a_sNumOsdh;
                callaza_i_sboDBDataSourceOITR.Query(Conditions);
                if (callaza_i_sboDBDataSourceOITR.Size > 0)
                {
                    // U_NumOsdh is taken from the OITR row rather than the argument, so it is set
                    // only if a matching row exists.
                    this.callaza_i_sboDBDataSourceZAP.SetValue("U_NumOsdh", 0, callaza_i_sboDBDataSourceOITR.GetValue("ReconNum", 0));
                    this.callaza_i_sboDBDataSourceZAP.SetValue("U_DtCrt", 0, callaza_i_sboDBDataSourceOITR.GetValue("ReconDate", 0));
                    if (this.callaza_i_sboDBDataSourceOITR.GetValue("Canceled", 0).ToUpper() == "Y")
                    {
                        CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_ValueConverted = this.callaza_i_sDocCancel;
                    }
                    else
                    {
                        CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_ValueConverted = this.callaza_i_sDocOpen;
                    }
                }
            }
        }
        /// <summary>
        /// Uses &amp;= instead of &amp;&amp;, so both checks always run and both messages can
        /// appear. For example, an empty number and an unknown partner code show two messages and
        /// return false.
        /// </summary>
        private bool CALLAZA_m_ValidateItems()
        {
            bool bValid = true;
            bValid &= this.CALLAZA_m_ValidateItem("CALLAZA_ENUMO");
            bValid &= this.CALLAZA_m_ValidateItem("CALLAZA_ECC");
            return bValid;
        }
        /// <summary>
        /// CALLAZA_ENUMO must be non-empty and exist in OITR. In add mode it must not already be
        /// used by another BZAPOCTY document, and a valid unused number prefills the form.
        /// CALLAZA_ECC must be non-empty and exist in OCRD. Each failure shows its localized
        /// message, with %par1% replaced by the entered number where the text uses it.
        /// </summary>
        private bool CALLAZA_m_ValidateItem(string ItemUID)
        {
            bool bValid = true;
            string sSelect, sDocNum, sValue;
            switch (ItemUID)
            {
                case "CALLAZA_ENUMO":
                    sValue = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_ENUMO").ToString();
                    if (sValue == String.Empty)
                    {
                        bValid = false;
                        this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ValidateItem_01");
                        this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                    }
                    else
                    {
                        sSelect = this.callaza_i_sSelectExistOITR.Replace("callaza_parameter1", sValue.Replace("'", "''"));
                        // An empty first value means no OITR row has this number, which leads to
                        // message 03.
                        sDocNum = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);
                        if (sDocNum != "")
                        {
                            sSelect = this.callaza_i_sSelectExistBZAPOCTY.Replace("callaza_parameter1", sValue.Replace("'", "''"));
                            // An unused number prefills the form in any mode. An existing one is
                            // rejected only in add mode, and otherwise passes without reloading.
                            if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect) == "")
                            {
                                this.CALLAZA_m_LoadDataToForm(sValue);
                            }
                            else if (CALLAZA_p_SboForm.Mode == BoFormMode.fm_ADD_MODE)
                            {
                                bValid = false;
                                this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ValidateItem_02");
                                this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", sValue);
                                this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                        else
                        {
                            bValid = false;
                            this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ValidateItem_03");
                            this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", sValue);
                            this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }
                    break;
                case "CALLAZA_ECC":
                    sValue = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ECC").ToString();
                    // An empty partner code is rejected with message 05. A code that OCRD does not
                    // return is rejected with message 04.
                    if (sValue != String.Empty)
                    {
                        sSelect = this.callaza_i_sSelectExistOCRD.Replace("callaza_parameter1", sValue.Replace("'", "''"));
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect) == "")
                        {
                            bValid = false;
                            this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ValidateItem_04");
                            this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }
                    else
                    {
                        bValid = false;
                        this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ValidateItem_05");
                        this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                    }
                    break;
            }
            return bValid;
        }
        /// <summary>
        /// Runs on the STA thread started by the print handler. It reads the report name, location
        /// and parameters that the handler set just before starting it, and shows any error with
        /// the form name prefixed.
        /// </summary>
        private void CALLAZA_m_ThreadTlac()
        {
            try
            {
                CALLAZA_ReportView objCALLAZA_ReportView = new CALLAZA_ReportView(CALLAZA_p_AddOn);
                objCALLAZA_ReportView.CALLAZA_m_ShowReport(callaza_i_sRptName, callaza_i_sRptLocation, callaza_i_htRptParams);
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + ex.Message, 1, "", "", "");
            }
        }
        
        #endregion
    }
}
