/*
 * Shows the cash desks from a user table in a matrix and lets the user open, add, edit or delete
 * one. The constructor loads every SQL text from the form's XML source by index, and placeholders
 * in it are filled in just before each query runs. A click or link press on a matrix row stores
 * that row's ID and code in fields, and the button handlers read them from there. Opening builds
 * two lookup tables, initialises CALLAZA_Pokladna with them and activates a menu item; the mode
 * flags let the form switch between V and P when it is activated again. Deleting asks for
 * confirmation and runs both deletes in one company transaction, then refreshes the matrix and
 * clears the stored selection.
 */
using System;
using System.Collections;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;
namespace CALLAZA.BANKA
{
    public class CALLAZA_FVPOKL : CALLAZA_Form
    {
        /// <summary>
        /// Add-on passed to the constructor; the business layer, the SBO application and the
        /// language messages are all reached through it.
        /// </summary>
        CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Matrix wrapper, assigned only in CALLAZA_m_LoadForm, so the click, delete and refresh
        /// handlers rely on the form having loaded first.
        /// </summary>
        CALLAZA_Matrix callaza_i_clsMatrix;
        string callaza_i_sFormName = "CALLAZA_FVPOKL";
        string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// User table whose record CALLAZA_m_DELETE_Pokladna removes by primary key once the linked
        /// operations are deleted.
        /// </summary>
        string callaza_i_sUserTableName = "WELRILIO_BCISPOKL";
        /// <summary>
        /// ID (from Col1) and code (from CALLAZA_KOD) of the last clicked row; open and delete both
        /// require both to be non-empty, and CALLAZA_m_Refresh resets them to "".
        /// </summary>
        string callaza_i_sIDPokl = "";
        string callaza_i_sKodPokladny = "";
        /// <summary>
        /// Lookup tables start empty and are replaced on each CALLAZA_m_Init call, then handed to
        /// CALLAZA_Pokladna; the read-only properties below return these same instances.
        /// </summary>
        public System.Data.DataTable callaza_i_dtCiselnikPokladen = new System.Data.DataTable();
        public System.Data.DataTable callaza_i_dtPokladniOperace = new System.Data.DataTable();

        // Připojení k tabulce
        string callaza_i_sSelectPokl = "";
        /// <summary>
        /// Filled once in the constructor; callaza_parameter1 and callaza_parameter2 inside them
        /// are replaced with Replace just before execution, so the stored texts keep their
        /// placeholders.
        /// </summary>
        string callaza_i_sSelectExistUdaje = "";
        string callaza_i_sSelectCisPokl = "";
        string callaza_i_sSelectPoklOper = "";
        string callaza_i_sSelectDeletePoklOper = "";


        #region " Konstruktory "

        //Konstruktor
        public CALLAZA_FVPOKL(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) :
            base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            // Index in the SQL source: 1 lists the matrix rows, 2 checks for existing data, 3 or 4
            // is the cash desk lookup, 5 the operations lookup and 6 deletes the desk's
            // operations.
            this.callaza_i_sSelectPokl = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            // With account segmentation on, query 4 is used instead of 3; CALLAZA_m_Init later
            // puts the segment separator into callaza_parameter2.
            if (callaza_i_clsAddOn.CALLAZA_p_EnableAccountSegmentation)
            {
                this.callaza_i_sSelectCisPokl = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);
            }
            else
            {
                this.callaza_i_sSelectCisPokl = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
            }
            this.callaza_i_sSelectExistUdaje = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
            this.callaza_i_sSelectPoklOper = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 5);
            this.callaza_i_sSelectDeletePoklOper = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 6);
        }

        #endregion

        #region " Public Properties "
        /// <summary>
        /// Returns AddOn. 
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Returns Bussiness. 
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }


        /// <summary>
        /// Returns Kod pokladny. 
        /// </summary>
        public string CALLAZA_p_KodPokladny
        {
            get
            {
                return callaza_i_sKodPokladny;
            }
        }
        /// <summary>
        /// Activated, Selected and Completed flags are kept separately for mode V and mode P;
        /// within this class the Selected flags are only ever reset to false, while Activated and
        /// Completed drive the hand-over in the activate handler.
        /// </summary>
        private bool callaza_i_bActivatedV = false;
        /// <summary>
        /// Return Is Activated formulář výdejů
        /// </summary>
        public bool CALLAZA_p_ActivatedV
        {
            get { return callaza_i_bActivatedV; }
            set { callaza_i_bActivatedV = value; }
        }
        private bool callaza_i_bActivatedP = false;
        /// <summary>
        /// Return Is Activated formulář příjmů 
        /// </summary>
        public bool CALLAZA_p_ActivatedP
        {
            get { return callaza_i_bActivatedP; }
            set { callaza_i_bActivatedP = value; }
        }
        private bool callaza_i_bSelectedV = false;
        /// <summary>
        /// Return Is Selected formulář výdejů
        /// </summary>
        public bool CALLAZA_p_SelectedV
        {
            get { return callaza_i_bSelectedV; }
            set { callaza_i_bSelectedV = value; }
        }
        private bool callaza_i_bSelectedP = false;
        /// <summary>
        /// Return Is Selected formulář PŘÍJMU
        /// </summary>
        public bool CALLAZA_p_SelectedP
        {
            get { return callaza_i_bSelectedP; }
            set { callaza_i_bSelectedP = value; }
        }
        private bool callaza_i_bCompletedV = false;
        /// <summary>
        /// Return Is Completed formulář VÝDEJE
        /// </summary>
        public bool CALLAZA_p_CompletedV
        {
            get { return callaza_i_bCompletedV; }
            set { callaza_i_bCompletedV = value; }
        }
        private bool callaza_i_bCompletedP = false;
        /// <summary>
        /// Return Is Completed formulář Příjmu
        /// </summary>
        public bool CALLAZA_p_CompletedP
        {
            get { return callaza_i_bCompletedP; }
            set { callaza_i_bCompletedP = value; }
        }

        /// <summary>
        /// Return callaza_i_dtCiselnikPokladen
        /// </summary>
        public System.Data.DataTable CALLAZA_p_CiselnikPokladen
        {
            get { return callaza_i_dtCiselnikPokladen; }
        }

        /// <summary>
        /// Return callaza_i_dtPokladniOperace
        /// </summary>
        public System.Data.DataTable CALLAZA_p_PokladniOperace
        {
            get { return callaza_i_dtPokladniOperace; }
        }
        #endregion
        /// <summary>
        /// ADD and MODIFY are always set to opposite values just before CALLAZA_FDPOKL is created
        /// with this form as parent, which can read them through the public properties.
        /// </summary>
        private bool callaza_i_bPressed_ADD = false;
        /// <summary>
        /// Return Is Pressed BUTTON Add
        /// </summary>
        public bool CALLAZA_p_PressedADD
        {
            get { return callaza_i_bPressed_ADD; }
            set { callaza_i_bPressed_ADD = value; }
        }
        private bool callaza_i_bPressed_MODIFY = false;
        /// <summary>
        /// Return Is Pressed BUTTON Modify
        /// </summary>
        public bool CALLAZA_p_PressedMODIFY
        {
            get { return callaza_i_bPressed_MODIFY; }
            set { callaza_i_bPressed_MODIFY = value; }
        }

        #region " public override sub "

        /// <summary>
        /// The matrix must be filled before the base load handler runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// When the form is activated after V has completed while P is active, the V completion
        /// flag is cleared and P is activated, and the reverse applies for P. Example:
        /// CompletedV=true and ActivatedP=true leads to CompletedV=false and mode "P". Exceptions
        /// are caught here, so the base handler is always reached.
        /// </summary>
        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // The form name is registered with the add-on before any mode switching.
            CALLAZA_p_AddOn.CALLAZA_p_CurrentFormName = this.callaza_i_sFormName;
            try
            {
                if (callaza_i_bCompletedV && callaza_i_bActivatedP)
                {
                    callaza_i_bCompletedV = false;
                    callaza_m_ActivatePrijemVydaj("P");
                }
                else if (callaza_i_bCompletedP && callaza_i_bActivatedV)
                {
                    callaza_i_bCompletedP = false;
                    callaza_m_ActivatePrijemVydaj("V");
                }
            }
            catch { }
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }


        protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Row 0 is excluded, so only clicks on a data row in column Col0 change the stored
                // selection.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_MPOKL":
                        if ((pVal.Row > 0) && (pVal.ColUID == "Col0"))
                        {
                            // Highlights are cleared so no earlier row stays marked next to the
                            // newly stored one.
                            this.callaza_i_clsMatrix.CALLAZA_p_SboMatrix.ClearSelections();
                            this.callaza_i_sIDPokl = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("Col1", pVal.Row);
                            this.callaza_i_sKodPokladny = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_KOD", pVal.Row);
                        }
                        break;
                }
            }
            catch { }
            base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Metoda Stisknutí LinkButton
        /// </summary>
        protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_MPOKL":
                        if (pVal.Row > 0 && pVal.ColUID == "CALLAZA_KOD")
                        {
                            this.callaza_i_sIDPokl = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("Col1", pVal.Row);
                            this.callaza_i_sKodPokladny = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_KOD", pVal.Row);
                            callaza_i_bPressed_ADD = false;
                            callaza_i_bPressed_MODIFY = true;
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPOKL",this);
                        }
                        break;
                }
            }
            catch { }
            base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }





        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Starts as true; each failure path sets it to false, which cancels the press and
            // skips the base handler at the end.
            BubbleEvent = true;

            switch (pVal.ItemUID)
            {
                case "CALLAZA_BOP":
                    // If the matrix is empty, nothing happens and the press goes through.
                    if (this.callaza_i_clsMatrix.CALLAZA_m_RowsCount() > 0)
                    {
                        if (this.callaza_i_sIDPokl != "" && this.callaza_i_sKodPokladny != "")
                        {
                            // Init loads the lookup tables for the stored code; only on success is
                            // this form set as caller and mode V reset and activated.
                            if (this.CALLAZA_m_Init(callaza_i_sKodPokladny))
                            {
                                base.CALLAZA_p_CallerForm = this;
                                callaza_i_bActivatedV = true;
                                callaza_i_bSelectedV = false;
                                callaza_i_bCompletedV = false;
                                base.CALLAZA_p_SboApplication.ActivateMenuItem("2818");

                            }
                            else
                            {
                                BubbleEvent = false;
                                // After a failed init the open button stays disabled until a load
                                // or refresh enables it again based on the row count.
                                this.CALLAZA_p_Items["CALLAZA_BOP"].CALLAZA_p_SboItem.Enabled = false;
                                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, 
                                    this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_02");
                                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "OK", "", "");
                            }
                        }
                        else
                        {
                            BubbleEvent = false;
                            this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, 
                                this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "OK", "", "");
                        }
                    }
                    break;
                case "CALLAZA_BADD":
                    callaza_i_bPressed_ADD = true;
                    callaza_i_bPressed_MODIFY = false;
                    // Add mode uses the same detail form as a link press, only with the flags
                    // reversed.
                    this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPOKL",this);
                    break;
                case "CALLAZA_BDEL":
                    // The delete routine ends with a refresh in every branch that does not throw.
                    this.CALLAZA_m_DELETE_Pokladna();
                    break;
            }
            // The base handler runs only for presses that were not cancelled.
            if (BubbleEvent) base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Metoda Načtení formuláře
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar icons are turned off for this list form.
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                this.callaza_i_clsMatrix = this.CALLAZA_p_Matrixes["CALLAZA_MPOKL"];
                this.callaza_i_clsMatrix.CALLAZA_m_SetMatrixFromDataSupply(callaza_i_sSelectPokl);
                // The open button is enabled only when the query returned at least one row.
                this.CALLAZA_p_Items["CALLAZA_BOP"].CALLAZA_p_SboItem.Enabled = this.callaza_i_clsMatrix.CALLAZA_m_RowsCount() > 0;
                this.CALLAZA_m_ModeOk();
            }
            catch (Exception exc)
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "OK", "", "");
            }
        }

        /// <summary>
        /// Metoda inicializace pokladny
        /// </summary>
        private Boolean CALLAZA_m_Init(string callaza_a_sKodPokladny)
        {
            bool l_bOK = false;
            try
            {
                string l_sDimensions = "";
                string l_sDimensionsNames = "";
                // The dimension strings and the hashtable come back as out values and are passed
                // on to the cash desk init unchanged.
                System.Collections.Hashtable l_htMultiDimInfo = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMultiDimInfo(out l_sDimensions, out l_sDimensionsNames);
                //Ciselnik pokladen
                string l_sSql = callaza_i_sSelectCisPokl.Replace("callaza_parameter1", callaza_i_clsAddOn.CALLAZA_p_LocalCurrency);
                l_sSql = l_sSql.Replace("callaza_parameter2", callaza_i_clsAddOn.CALLAZA_p_AccountSegmentsSeparator);
                this.callaza_i_dtCiselnikPokladen = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(l_sSql);

                //Ciselnik operaci
                l_sSql = this.callaza_i_sSelectPoklOper;
                this.callaza_i_dtPokladniOperace = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(l_sSql);

                //setting timer
                string l_sTimer = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOption("POKL", "MesecTimer");
                // An empty option value becomes "0".
                l_sTimer = l_sTimer == string.Empty ? "0" : l_sTimer;

                // Static init receives the cash desk code, both lookup tables and the dimension
                // data in one call.
                CALLAZA_Pokladna.CALLAZA_m_PokladnaInit(this.callaza_i_clsAddOn, callaza_a_sKodPokladny
                    , this.callaza_i_dtCiselnikPokladen, this.callaza_i_dtPokladniOperace
                    , l_sDimensions, l_sDimensionsNames, l_htMultiDimInfo);

                l_bOK = true;
            }
            catch (Exception)
            {
                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                    this.callaza_i_sFormName, "CALLAZA_m_Init_02");
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
            }
            return l_bOK;
        }

        /// <summary>
        /// Aktivuje formulář příjmů / výdejů
        /// </summary>
        private void callaza_m_ActivatePrijemVydaj(string callaza_a_sMode)
        {
            base.CALLAZA_p_CallerForm = this;
            switch (callaza_a_sMode)
            {
                case "P":
                    callaza_i_bActivatedP = true;
                    callaza_i_bSelectedP = false;
                    callaza_i_bCompletedP = false;
                    base.CALLAZA_p_SboApplication.ActivateMenuItem("2817");
                    break;
                case "V":
                    base.CALLAZA_p_CallerForm = this;
                    callaza_i_bActivatedV = true;
                    callaza_i_bSelectedV = false;
                    callaza_i_bCompletedV = false;
                    base.CALLAZA_p_SboApplication.ActivateMenuItem("2818");
                    break;
            }
        }

        private void CALLAZA_m_DELETE_Pokladna()
        {
            // The key is cleared first, so when the selection is incomplete no earlier key is left
            // behind.
            base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = "";

            if (callaza_i_sIDPokl != "" && callaza_i_sKodPokladny != "")
            {
                try
                {
                    base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = callaza_i_sIDPokl;
                    int l_iResult;
                    bool l_bYes = false;

                    //Kontroluje jestli existují statistiky pro smazání
                    string l_sSql = callaza_i_sSelectExistUdaje.Replace("callaza_parameter1", this.callaza_i_sKodPokladny.Replace("'", "''"));
                    CALLAZA_DataSupply l_dsExistStat = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(l_sSql);
                    // A first column of the first row other than "0" means related data exists,
                    // and message _01 is shown; otherwise message _02. Both are Yes/No boxes, and
                    // only a result of 1, the first button, counts as yes.
                    if ((l_dsExistStat.CALLAZA_p_Rows.Count > 0) && (l_dsExistStat.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value != "0"))
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                            this.callaza_i_sFormName, "CALLAZA_m_DELETE_Pokladna_01");
                        l_iResult = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2,
                            this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
                        l_bYes = l_iResult == 1;
                    }
                    else
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                            this.callaza_i_sFormName, "CALLAZA_m_DELETE_Pokladna_02");
                        l_iResult = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2,
                            this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
                        l_bYes = l_iResult == 1;
                    }


                    if (l_bYes)
                    {
                        //po Smazání záznamu pokladní operace tento záznam (ze všech statistik) je potřeba odstranit a přepočítat statistiky pro používání pokladen
                        //operace 1. zámek
                        this.CALLAZA_p_SboCompany.StartTransaction();
                        bool l_bOps = true;
                        l_sSql = this.callaza_i_sSelectDeletePoklOper.Replace("callaza_parameter1", this.callaza_i_sKodPokladny.Replace("'", "''"));
                        // The operations are deleted first, and the user table record only if that
                        // command succeeds; either failure sets l_bOps to false and shows the
                        // message.
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(l_sSql, out this.callaza_i_sErrMsg))
                        {
                            CALLAZA_RecordResult l_prsRecordDelete = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(this.callaza_i_sUserTableName,
                                                                            this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value);
                            if (l_prsRecordDelete.CALLAZA_p_IsError)
                            {
                                l_bOps = false;
                                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(l_prsRecordDelete.CALLAZA_p_ErrorDescription, 1, "", "", "");
                            }
                        }
                        else
                        {
                            l_bOps = false;
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                        }
                        if (l_bOps)
                        {
                            this.CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
                        }
                        else
                        {
                            // Rolls back only if a transaction is still open.
                            if (this.CALLAZA_p_SboCompany.InTransaction) this.CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
                        }
                    }
                }
                catch (Exception exd)
                {
                    // On an exception the transaction is rolled back and the exception is
                    // rethrown, so the refresh at the end of the method does not run.
                    if (this.CALLAZA_p_SboCompany.InTransaction) this.CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
                    throw exd;
                }
            }
            else
            {
                //Pokladna pro mazani byla chybne specifikovana!
                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                    this.callaza_i_sFormName, "CALLAZA_m_DELETE_Pokladna_03");
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
            }

            // The refresh also clears the stored ID and code, so the next delete needs a new row
            // selection.
            CALLAZA_m_Refresh();
        }

        /// <summary>Metoda pro obnovení formuláře
        /// </summary>
        public void CALLAZA_m_Refresh()
        {
            bool l_bFormIsFreeze = false;
            try
            {
                this.CALLAZA_p_SboForm.Freeze(true);
                // This flag tells the finally block whether the form is still frozen and must be
                // unfrozen there.
                l_bFormIsFreeze = true;
                this.callaza_i_clsMatrix.CALLAZA_m_Clear();
                this.callaza_i_clsMatrix.CALLAZA_m_SetMatrixFromDataSupply(callaza_i_sSelectPokl);
                this.CALLAZA_p_SboForm.Freeze(false);
                l_bFormIsFreeze = false;
                // The matrix is updated only after unfreezing so the reloaded rows are drawn.
                this.callaza_i_clsMatrix.CALLAZA_m_Update();
                this.CALLAZA_p_Items["CALLAZA_BOP"].CALLAZA_p_SboItem.Enabled = this.callaza_i_clsMatrix.CALLAZA_m_RowsCount() > 0;

            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (l_bFormIsFreeze)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                    this.callaza_i_clsMatrix.CALLAZA_m_Update();
                }
                this.callaza_i_sIDPokl = "";
                this.callaza_i_sKodPokladny = "";
                this.callaza_i_clsMatrix.CALLAZA_p_SboMatrix.ClearSelections();
            }
        }

        #endregion

    }
}
