/*
 * Adds behaviour to the base add-on form for a set of SAPbouiCOM form types, reacting to menu,
 * right-click, copy-from-cell-below, resize and form-load events. Each branch hands work to a
 * module helper only when the matching module code is permitted: "POKL", "PLPR", "IMPD", "HOTP",
 * "CENSPEC" or "FAKTOR". The constructor caches nineteen SQL statements, picked from indexes 1 to
 * 20 of the form's XML source file. Form load fills the PLPR context-menu texts, and those texts
 * then gate the right-click and copy-from-cell-below handlers. On forms "170" and "426" that pass
 * CALLAZA_m_IsFormPokladna, CALLAZA_Pokladna takes over record navigation and the platform's own
 * move is cancelled; every override except those four navigation handlers ends by calling the base
 * class.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Collections;
using CALLAZA.Base.Form;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_SAPFORM : CALLAZA.Base.Form.CALLAZA_Form
    {
        // Variable
        private string callaza_i_sFormName = "CALLAZA_SAPFORM";
        /// <summary>
        /// Error text slot for this form; the shown code only initialises it to empty.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;

        /// <summary>
        /// Assigned once in the constructor. CALLAZA_p_AddOn and CALLAZA_p_Bussiness both read
        /// through it, so it must be set before any SQL lookup or permission check.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;

        /// <summary>
        /// Shared parameter table exposed through CALLAZA_p_FormParamsPLPR. Callers receive this
        /// same instance, so entries they add are visible to this form.
        /// </summary>
        private Hashtable callaza_i_htFormParamsPLPR = new Hashtable();
        /// <summary>
        /// Caption for context menu "1296". Form load fills it, together with the three PLPR texts
        /// below, from one '|'-separated message. While it stays empty, the right-click and
        /// copy-from-cell-below handlers skip all PLPR work, so it also acts as the "PLPR loaded"
        /// flag.
        /// </summary>
        private string callaza_i_sMenu1296 = "";
        /// <summary>
        /// Takes part 1 of that message. Part 2 goes to callaza_i_sPLPR9 and part 3 to
        /// callaza_i_sPLPR8, so the parts are not in the numeric order of the field names.
        /// </summary>
        private string callaza_i_sPLPR1 = "";
        private string callaza_i_sPLPR8 = "";
        private string callaza_i_sPLPR9 = "";
        /// <summary>
        /// Matrix row under the cursor when the menu was opened on column "U_WELRILIO_BAmP" of item
        /// "76". -1 means no such row, and the value is reset to -1 once that right-click finishes.
        /// </summary>
        private int _iPLPRojdtRow = -1;
        private bool callaza_i_bThread;

        /// <summary>
        /// Horizontal offsets keyed by item id, added to the left edge of item "2" when a
        /// WELRILIO_BPPL form is resized. Each of the six keys used there must map to a boxed int,
        /// because the handler unboxes with an (int) cast.
        /// </summary>
        private Hashtable _htResize = new Hashtable();
        private SAPbouiCOM.StaticText _sboFindCaption = null;

        string kodPokladny = string.Empty;

        private DataTable callaza_i_dtCiselnikPokladen = new DataTable();
        private DataTable callaza_i_dtPokladniOperace = new DataTable();

        private bool callaza_i_bFindOJDT = false;

        private SAPbouiCOM.Form callaza_i_sboFormIMPD;
        private bool callaza_i_bWriteBPfromCFL = false;

        /// <summary>
        /// One-shot search key, written through CALLAZA_p_FindKey. The next find on a qualifying
        /// form consumes it and resets it to empty.
        /// </summary>
        private string callaza_i_sFindKey = "";

        private string callaza_i_sTransId = "";
        private System.Collections.ArrayList callaza_i_alConnBP = new System.Collections.ArrayList();

        private string callaza_i_sNumOsdh = "";

        private Hashtable callaza_i_htFormParamsZAP = new Hashtable();
        private Hashtable callaza_i_htParamsHOTP = new Hashtable();

        /// <summary>
        /// Together with the next two flags and callaza_i_sParamGET, this is exposed as a property
        /// so other code can report activation, selection or cancellation. The shown code only
        /// stores these values.
        /// </summary>
        private bool callaza_i_bActivatedGET = false;
        private bool callaza_i_bSelectedGET = false;
        private bool callaza_i_bCanceledGET = false;
        private SAPbouiCOM.Form callaza_i_sboFormSAPGET;
        private string callaza_i_sParamGET = "";
        /// <summary>
        /// When true, the next load of a form of type "0" clicks that form's item "1" and clears
        /// this flag, so only one such load is acted on.
        /// </summary>
        private bool callaza_i_bF0Clik;
        /// <summary>
        /// Set to true just before that automatic click; nothing shown here reads it or resets it.
        /// </summary>
        private bool callaza_i_bF120060805Close;

        private string callaza_i_sCennik = "";

        private Hashtable callaza_i_htFormParamsCENSPEC = new Hashtable();
        private string callaza_i_sFormCENSPEC = "";

        /// <summary>
        /// SQL text cached by the constructor. Each field holds one numbered statement from the
        /// form's SQL source file and stays fixed for the life of the object.
        /// </summary>
        private string callaza_i_sSelectDocNumPokl = "";
        private string callaza_i_sSelectUpdateUcty1 = "";
        private string callaza_i_sSelectExistAccount = "";
        private string callaza_i_sSelectExistBP = "";
        private string callaza_i_sSelectExistProfitCode = "";
        private string callaza_i_sSelectExistProject = "";
        private string callaza_i_sSelectOJDT = "";
        private string callaza_i_sSelectUpdateOINVdst = "";
        private string callaza_i_sSelectUpdateOVPMdst = "";
        private string callaza_i_sSelectUpdateOINVsrc = "";
        private string callaza_i_sSelectOINVdst = "";
        private string callaza_i_sSelectOITRid1 = "";
        private string callaza_i_sSelectOITRid2 = "";
        private string callaza_i_sSelectLayoutSAP = "";
        private string callaza_i_sSelectSetDefaultLayoutSAP = "";
        private string callaza_i_sSelectDocNumPokl0 = "";
        private string callaza_i_sSelectDatumPLPR = "";
        private string callaza_i_sSelectUpdateFHIV1 = "";
        private string callaza_i_sSelectUpdateFHIV2 = "";

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Goes through the add-on on every read, so it works only after the constructor has stored
        /// callaza_i_clsAddOn.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }

        public Hashtable CALLAZA_p_FormParamsPLPR
        {
            get
            {
                return callaza_i_htFormParamsPLPR;
            }
        }

        /// <summary>
        /// Write-only. The value is read, and then cleared, by
        /// CALLAZA_m_RecordFind_BeforeActionFALSE.
        /// </summary>
        public string CALLAZA_p_FindKey
        {
            set
            {
                callaza_i_sFindKey = value;
            }
        }

        public Hashtable CALLAZA_p_FormParamsZAP
        {
            get
            {
                return callaza_i_htFormParamsZAP;
            }
        }

        public string CALLAZA_p_ParamGET
        {
            get
            {
                return callaza_i_sParamGET;
            }
            set
            {
                callaza_i_sParamGET = value;
            }
        }

        public bool CALLAZA_p_ActivatedGET
        {
            get
            {
                return callaza_i_bActivatedGET;
            }
            set
            {
                callaza_i_bActivatedGET = value;
            }
        }

        /// <summary>
        /// Write-only, like CALLAZA_p_CanceledGET; the stored flags are not read anywhere in the
        /// shown code.
        /// </summary>
        public bool CALLAZA_p_SelectedGET
        {
            set
            {
                callaza_i_bSelectedGET = value;
            }
        }

        public bool CALLAZA_p_CanceledGET
        {
            set
            {
                callaza_i_bCanceledGET = value;
            }
        }

        /// <summary>
        /// The setter replaces the whole table instance; references callers obtained earlier keep
        /// pointing to the old table.
        /// </summary>
        public Hashtable CALLAZA_p_FormParamsCENSPEC
        {
            get
            {
                return callaza_i_htFormParamsCENSPEC;
            }
            set
            {
                callaza_i_htFormParamsCENSPEC = value;
            }
        }

        public string CALLAZA_p_FormCENSPEC
        {
            set
            {
                callaza_i_sFormCENSPEC = value;
            }
        }


        /// <summary>
        /// Passes its arguments to the base form, stores the add-on, then loads the SQL statements
        /// by index. For example, with account segmentation enabled callaza_i_sSelectExistAccount
        /// gets statement 4, otherwise statement 3. All other fields use fixed indexes 1, 2 and 5
        /// to 20.
        /// </summary>
        public CALLAZA_SAPFORM(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Must run first: CALLAZA_p_Bussiness reads through this field, and every lookup below
            // would throw while it is still null.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            callaza_i_sSelectDocNumPokl = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1); ;
            callaza_i_sSelectUpdateUcty1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2); ;
            // Only the account-existence query depends on segmentation. The choice is made once
            // here, so a change to that setting after construction does not affect this form.
            if (callaza_i_clsAddOn.CALLAZA_p_EnableAccountSegmentation)
            {
                callaza_i_sSelectExistAccount = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);
            }
            else
            {
                callaza_i_sSelectExistAccount = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
            }
            callaza_i_sSelectExistBP = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 5);
            callaza_i_sSelectExistProfitCode = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 6);
            callaza_i_sSelectExistProject = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 7);
            callaza_i_sSelectOJDT = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 8);
            callaza_i_sSelectUpdateOINVdst = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 9);
            callaza_i_sSelectUpdateOVPMdst = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 10);
            callaza_i_sSelectUpdateOINVsrc = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 11);
            callaza_i_sSelectOINVdst = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 12);
            callaza_i_sSelectOITRid1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 13);
            callaza_i_sSelectOITRid2 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 14);
            callaza_i_sSelectLayoutSAP = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 15);
            callaza_i_sSelectSetDefaultLayoutSAP = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 16);
            callaza_i_sSelectDocNumPokl0 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 17);
            callaza_i_sSelectDatumPLPR = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 18);
            callaza_i_sSelectUpdateFHIV1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 19);
            callaza_i_sSelectUpdateFHIV2 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 20);
        }

        // Methods
        protected override void CALLAZA_m_RowDelete_BeforeActionTRUE(ref SAPbouiCOM.Form callaza_a_sboForm, ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            // Form types "170" and "426" get identical handling. When CALLAZA_m_IsFormPokladna
            // accepts the form's UniqueID and the POKL module is permitted (with the demo flag
            // passed in), CALLAZA_Pokladna handles the row delete. Other form types fall straight
            // through to the base handler.
            switch (callaza_a_sboForm.TypeEx)
            {
                case "170":
                    if (CALLAZA_m_IsFormPokladna(callaza_a_sboForm.UniqueID))
                    {
                        if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                        {
                            CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_RowDelete(ref callaza_a_sboForm, ref pVal);
                        }
                    }
                    break;
                case "426":
                    if (CALLAZA_m_IsFormPokladna(callaza_a_sboForm.UniqueID))
                    {
                        if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                        {
                            CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_RowDelete(ref callaza_a_sboForm, ref pVal);
                        }
                    }
                    break;
            }
            // Only this base call assigns BubbleEvent, so it must stay last and run on every path.
            base.CALLAZA_m_RowDelete_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_RowDelete_BeforeActionFALSE(ref SAPbouiCOM.Form callaza_a_sboForm, ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            // Same routing as the TRUE phase. The same Pokladna row-delete handler runs in both
            // phases with identical arguments.
            switch (callaza_a_sboForm.TypeEx)
            {
                case "170":
                    if (CALLAZA_m_IsFormPokladna(callaza_a_sboForm.UniqueID))
                    {
                        if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                        {
                            CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_RowDelete(ref callaza_a_sboForm, ref pVal);
                        }
                    }
                    break;
                case "426":
                    if (CALLAZA_m_IsFormPokladna(callaza_a_sboForm.UniqueID))
                    {
                        if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                        {
                            CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_RowDelete(ref callaza_a_sboForm, ref pVal);
                        }
                    }
                    break;
            }
            base.CALLAZA_m_RowDelete_BeforeActionFALSE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_RecordFind_BeforeActionFALSE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Menu events carry no form, so the target is the currently active form. Nothing
                // happens unless CALLAZA_m_EnabledAction(false) allows it and that form is a
                // qualifying "170" or "426" form.
                if (CALLAZA_m_EnabledAction(false))
                {
                    SAPbouiCOM.Form l_sboActForm = null;
                    l_sboActForm = CALLAZA_p_SboApplication.Forms.ActiveForm;

                    if (l_sboActForm != null)
                    {
                        switch (l_sboActForm.TypeEx)
                        {
                            case "170":
                                if (CALLAZA_m_IsFormPokladna(l_sboActForm.UniqueID))
                                {
                                    if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                                    {
                                        // Passes false, as all four navigation handlers do; the
                                        // add-record handler passes true instead.
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_SetFormModes(l_sboActForm, false);
                                        // Three outcomes. If a find key is pending, it is typed
                                        // into item "3" and item "1" is clicked to run the search.
                                        // Otherwise, if the form has a user-field form, item
                                        // "sTypPokl"'s value is copied into that form's
                                        // "U_WELRILIO_Pokl" field and item "1" is clicked.
                                        // Otherwise focus only moves to item "3".
                                        if (callaza_i_sFindKey != "")
                                        {
                                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(l_sboActForm, "3", callaza_i_sFindKey);
                                            // Cleared before the click, so the key is used for
                                            // this one find only.
                                            callaza_i_sFindKey = "";

                                            l_sboActForm.Items.Item("1").Click(SAPbouiCOM.BoCellClickType.ct_Regular);
                                        }
                                        else if (l_sboActForm.UDFFormUID != "")
                                        {
                                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(l_sboActForm.UDFFormUID, "U_WELRILIO_Pokl", CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(l_sboActForm, "sTypPokl"));

                                            l_sboActForm.Items.Item("1").Click(SAPbouiCOM.BoCellClickType.ct_Regular);
                                        }
                                        else
                                        {
                                            l_sboActForm.ActiveItem = "3";
                                        }
                                    }
                                }
                                break;
                            case "426":
                                if (CALLAZA_m_IsFormPokladna(l_sboActForm.UniqueID))
                                {
                                    if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                                    {
                                        // Identical to the "170" branch above.
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_SetFormModes(l_sboActForm, false);
                                        if (callaza_i_sFindKey != "")
                                        {
                                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(l_sboActForm, "3", callaza_i_sFindKey);
                                            callaza_i_sFindKey = "";

                                            l_sboActForm.Items.Item("1").Click(SAPbouiCOM.BoCellClickType.ct_Regular);
                                        }
                                        else if (l_sboActForm.UDFFormUID != "")
                                        {
                                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(l_sboActForm.UDFFormUID, "U_WELRILIO_Pokl", CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(l_sboActForm, "sTypPokl"));

                                            l_sboActForm.Items.Item("1").Click(SAPbouiCOM.BoCellClickType.ct_Regular);
                                        }
                                        else
                                        {
                                            l_sboActForm.ActiveItem = "3";
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            catch
            {
            }

            // Reached even after an exception above, because the catch is empty. The base call
            // then assigns BubbleEvent.
            base.CALLAZA_m_RecordFind_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_RecordAdd_BeforeActionFALSE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // When a qualifying form enters add, CALLAZA_Pokladna sets its modes with true,
                // the counterpart of the false used for find and navigation. No other work is done
                // here.
                if (CALLAZA_m_EnabledAction(false))
                {
                    SAPbouiCOM.Form l_sboActForm = null;
                    l_sboActForm = CALLAZA_p_SboApplication.Forms.ActiveForm;

                    if (l_sboActForm != null)
                    {
                        switch (l_sboActForm.TypeEx)
                        {
                            case "170":
                                if (CALLAZA_m_IsFormPokladna(l_sboActForm.UniqueID))
                                {
                                    if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                                    {
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_SetFormModes(l_sboActForm, true);
                                    }
                                }
                                break;
                            case "426":
                                if (CALLAZA_m_IsFormPokladna(l_sboActForm.UniqueID))
                                {
                                    if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                                    {
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_SetFormModes(l_sboActForm, true);
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            catch
            {
            }

            base.CALLAZA_m_RecordAdd_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_RecordFirst_BeforeActionTRUE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            // Defaults to letting the platform perform the move. It is cleared only when
            // CALLAZA_Pokladna performs the move itself.
            BubbleEvent = true;

            try
            {
                if (CALLAZA_m_EnabledAction(false))
                {
                    SAPbouiCOM.Form l_sboActForm = null;
                    l_sboActForm = CALLAZA_p_SboApplication.Forms.ActiveForm;

                    if (l_sboActForm != null)
                    {
                        switch (l_sboActForm.TypeEx)
                        {
                            case "170":
                                if (CALLAZA_m_IsFormPokladna(l_sboActForm.UniqueID))
                                {
                                    if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                                    {
                                        // Cancels the platform's own move first. Then
                                        // CALLAZA_Pokladna resets the form modes and moves with
                                        // direction "F", receiving this object so it can reach
                                        // this form's state.
                                        BubbleEvent = false;
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_SetFormModes(l_sboActForm, false);
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_RecordMove(l_sboActForm, "F", this);
                                    }
                                }
                                break;
                            case "426":
                                if (CALLAZA_m_IsFormPokladna(l_sboActForm.UniqueID))
                                {
                                    if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                                    {
                                        BubbleEvent = false;
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_SetFormModes(l_sboActForm, false);
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_RecordMove(l_sboActForm, "F", this);
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same pattern as the first-record handler, with direction "P".
        /// </summary>
        protected override void CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            try
            {
                if (CALLAZA_m_EnabledAction(false))
                {
                    SAPbouiCOM.Form l_sboActForm = null;
                    l_sboActForm = CALLAZA_p_SboApplication.Forms.ActiveForm;

                    if (l_sboActForm != null)
                    {
                        switch (l_sboActForm.TypeEx)
                        {
                            case "170":
                                if (CALLAZA_m_IsFormPokladna(l_sboActForm.UniqueID))
                                {
                                    if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                                    {
                                        BubbleEvent = false;
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_SetFormModes(l_sboActForm, false);
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_RecordMove(l_sboActForm, "P", this);
                                    }
                                }
                                break;
                            case "426":
                                if (CALLAZA_m_IsFormPokladna(l_sboActForm.UniqueID))
                                {
                                    if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                                    {
                                        BubbleEvent = false;
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_SetFormModes(l_sboActForm, false);
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_RecordMove(l_sboActForm, "P", this);
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same pattern, with direction "N". The four navigation handlers differ only in the letter
        /// F, P, N or L.
        /// </summary>
        protected override void CALLAZA_m_RecordNext_BeforeActionTRUE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            try
            {
                if (CALLAZA_m_EnabledAction(false))
                {
                    SAPbouiCOM.Form l_sboActForm = null;
                    l_sboActForm = CALLAZA_p_SboApplication.Forms.ActiveForm;

                    if (l_sboActForm != null)
                    {
                        switch (l_sboActForm.TypeEx)
                        {
                            case "170":
                                if (CALLAZA_m_IsFormPokladna(l_sboActForm.UniqueID))
                                {
                                    if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                                    {
                                        BubbleEvent = false;
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_SetFormModes(l_sboActForm, false);
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_RecordMove(l_sboActForm, "N", this);
                                    }
                                }
                                break;
                            case "426":
                                if (CALLAZA_m_IsFormPokladna(l_sboActForm.UniqueID))
                                {
                                    if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                                    {
                                        BubbleEvent = false;
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_SetFormModes(l_sboActForm, false);
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_RecordMove(l_sboActForm, "N", this);
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same pattern, with direction "L".
        /// </summary>
        protected override void CALLAZA_m_RecordLast_BeforeActionTRUE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            try
            {
                if (CALLAZA_m_EnabledAction(false))
                {
                    SAPbouiCOM.Form l_sboActForm = null;
                    l_sboActForm = CALLAZA_p_SboApplication.Forms.ActiveForm;

                    if (l_sboActForm != null)
                    {
                        switch (l_sboActForm.TypeEx)
                        {
                            case "170":
                                if (CALLAZA_m_IsFormPokladna(l_sboActForm.UniqueID))
                                {
                                    if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                                    {
                                        BubbleEvent = false;
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_SetFormModes(l_sboActForm, false);
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_RecordMove(l_sboActForm, "L", this);
                                    }
                                }
                                break;
                            case "426":
                                if (CALLAZA_m_IsFormPokladna(l_sboActForm.UniqueID))
                                {
                                    if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                                    {
                                        BubbleEvent = false;
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_SetFormModes(l_sboActForm, false);
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_RecordMove(l_sboActForm, "L", this);
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        protected override void CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ContextMenuInfo ContextMenuInfo, out bool BubbleEvent)
        {
            // Runs only after form load has filled the PLPR caption and CALLAZA_m_IsValidPLPRForm
            // accepts the form the menu was opened on.
            if (callaza_i_sMenu1296 != "" &&
                CALLAZA_m_IsValidPLPRForm(ContextMenuInfo.FormUID))
            {
                // For item "U_WELRILIO_BAmP", menu "1296" is added as is. For matrix item "76",
                // only column "U_WELRILIO_BAmP" qualifies, and its row is stored. For example, a
                // right-click on row 3 of that column sets _iPLPRojdtRow to 3.
                switch (ContextMenuInfo.ItemUID)
                {
                    case "U_WELRILIO_BAmP":
                        CALLAZA_m_CreateContextMenu("1296", callaza_i_sMenu1296);
                        break;
                    case "76":
                        if (ContextMenuInfo.ColUID == "U_WELRILIO_BAmP")
                        {
                            _iPLPRojdtRow = ContextMenuInfo.Row;
                            CALLAZA_m_CreateContextMenu("1296", callaza_i_sMenu1296);
                        }
                        break;
                }
            }

            base.CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE(ref ContextMenuInfo, out BubbleEvent);
        }

        protected override void CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ContextMenuInfo ContextMenuInfo, out bool BubbleEvent)
        {
            // Removes menu "1296" for the same items and column that added it, so the menu does
            // not stay in place after the right-click.
            if (callaza_i_sMenu1296 != "" &&
                CALLAZA_m_IsValidPLPRForm(ContextMenuInfo.FormUID))
            {
                switch (ContextMenuInfo.ItemUID)
                {
                    case "U_WELRILIO_BAmP":
                        CALLAZA_m_RemoveContextMenu("1296");
                        break;
                    case "76":
                        if (ContextMenuInfo.ColUID == "U_WELRILIO_BAmP")
                        {
                            CALLAZA_m_RemoveContextMenu("1296");

                            // Only the matrix column sets a row, so only this case resets it to
                            // -1.
                            _iPLPRojdtRow = -1;
                        }
                        break;
                }
            }

            base.CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE(ref ContextMenuInfo, out BubbleEvent);
        }

        protected override void CALLAZA_m_CopyFromCellBelow_BeforeActionTRUE(ref SAPbouiCOM.Form callaza_a_sboForm, ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            // A non-empty caption shows the PLPR texts were loaded. Only then is
            // CALLAZA_m_DisplayPLPRDate called, and it runs before the base handler.
            if (callaza_i_sMenu1296 != "")
            {
                CALLAZA_m_DisplayPLPRDate(ref callaza_a_sboForm, ref pVal);
            }

            base.CALLAZA_m_CopyFromCellBelow_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Keeps six find and sort controls on the same line as item "2". Each control gets
            // item "2"'s Top, and its Left plus that control's stored offset. For example, item
            // "2" at Left 300 with an offset of 120 puts "CALLAZA_EFind" at 420.
            if (pVal.FormTypeEx == "WELRILIO_BPPL")
            {
                SAPbouiCOM.Form l_sboForm = null;

                try
                {
                    // Returns a COM wrapper, which the finally block releases on every resize.
                    l_sboForm = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                    int l_iIgnDupNameTop = l_sboForm.Items.Item("2").Top;
                    int l_iIgnDupNameLeft = l_sboForm.Items.Item("2").Left;

                    // If an item or an offset is missing, the exception stops repositioning at
                    // that point, and the controls after it keep their old position.
                    l_sboForm.Items.Item("CALLAZA_LFind").Top = l_iIgnDupNameTop;
                    l_sboForm.Items.Item("CALLAZA_LFind").Left = l_iIgnDupNameLeft + (int)_htResize["CALLAZA_LFind"];

                    l_sboForm.Items.Item("CALLAZA_EFind").Top = l_iIgnDupNameTop;
                    l_sboForm.Items.Item("CALLAZA_EFind").Left = l_iIgnDupNameLeft + (int)_htResize["CALLAZA_EFind"];

                    l_sboForm.Items.Item("CALLAZA_BFind").Top = l_iIgnDupNameTop;
                    l_sboForm.Items.Item("CALLAZA_BFind").Left = l_iIgnDupNameLeft + (int)_htResize["CALLAZA_BFind"];

                    l_sboForm.Items.Item("CALLAZA_LFindX").Top = l_iIgnDupNameTop;
                    l_sboForm.Items.Item("CALLAZA_LFindX").Left = l_iIgnDupNameLeft + (int)_htResize["CALLAZA_LFindX"];

                    l_sboForm.Items.Item("CALLAZA_BSortA").Top = l_iIgnDupNameTop;
                    l_sboForm.Items.Item("CALLAZA_BSortA").Left = l_iIgnDupNameLeft + (int)_htResize["CALLAZA_BSortA"];

                    l_sboForm.Items.Item("CALLAZA_BSortD").Top = l_iIgnDupNameTop;
                    l_sboForm.Items.Item("CALLAZA_BSortD").Left = l_iIgnDupNameLeft + (int)_htResize["CALLAZA_BSortD"];
                }
                catch
                {
                }
                finally
                {
                    // Runs even after a failure. The local is set to null so the wrapper is not
                    // released twice.
                    if (l_sboForm != null)
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(l_sboForm);
                        l_sboForm = null;
                    }
                }
            }

            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_LOAD_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Dispatches on the loaded form's type. All branches share one try with an empty
                // catch, so the base handler runs whatever fails.
                if (CALLAZA_m_EnabledAction(false))
                {
                    switch (pVal.FormTypeEx)
                    {
                        case "0":
                            // One-shot: the flag is cleared before the click, so the click's own
                            // outcome cannot trigger it again.
                            if (callaza_i_bF0Clik)
                            {
                                callaza_i_bF0Clik = false;
                                try
                                {
                                    // Set before the click so the flag is already true while the
                                    // click is processed. A failure is shown in a message box and
                                    // does not reach the outer catch.
                                    callaza_i_bF120060805Close = true;
                                    CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID).Items.Item("1").Click(SAPbouiCOM.BoCellClickType.ct_Regular);
                                }
                                catch (Exception l_e)
                                {
                                    CALLAZA_p_SboApplication.MessageBox(l_e.Message);
                                }
                            }
                            break;
                        case "505":
                            // Adds the button only when PLPR is permitted.
                            if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PLPR", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                            {
                                CALLAZA_m_CreateABODefButton(ref pVal);
                            }
                            break;
                        case "170":
                            if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                            {
                                // Each Pokladna load handler receives the event and this form's
                                // caller form.
                                CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna170_LoadF(pVal, this.CALLAZA_p_CallerForm);
                            }
                            break;
                        case "426":
                            if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                            {
                                CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna426_LoadF(pVal, this.CALLAZA_p_CallerForm);
                            }
                            break;
                        // Types "146" and "196" share the same Pokladna load handler.
                        case "146":
                        case "196":
                            if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                            {
                                CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna146_LoadF(pVal, this.CALLAZA_p_CallerForm);
                            }
                            break;
                        // Type "392" may get two separate additions, each with its own check: the
                        // import button when IMPD is permitted, and the PLPR texts when PLPR is
                        // permitted.
                        case "392":
                            if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("IMPD", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                            {
                                CALLAZA_m_CreateImportButton(ref pVal);
                            }

                            if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PLPR", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                            {
                                // The message is split on '|' and needs at least four parts: the
                                // menu caption, then the texts for callaza_i_sPLPR1,
                                // callaza_i_sPLPR9 and callaza_i_sPLPR8. With fewer parts,
                                // indexing throws after the earlier fields are set, and the outer
                                // catch swallows the error.
                                string[] strErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FORM_LOAD_BeforeActionFALSE_01").Split('|');
                                this.callaza_i_sMenu1296 = strErrMsg[0];
                                this.callaza_i_sPLPR1 = strErrMsg[1];
                                this.callaza_i_sPLPR9 = strErrMsg[2];
                                this.callaza_i_sPLPR8 = strErrMsg[3];
                            }
                            break;
                        // These two types are handled without any module permission check; both
                        // receive the argument "L".
                        case "120060803":
                            CALLAZA_m_HandleF120060803(ref pVal, "L");
                            break;
                        case "120060805":
                            CALLAZA_m_HandleF120060805(ref pVal, "L");
                            break;
                        case "60090":
                            // The button is added only when HOTP is permitted.
                            if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("HOTP", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                            {
                                CALLAZA_m_CreateStornoButton(ref pVal);
                            }
                            break;
                        case "608":
                            // Runs the CENSPEC form-load handling only when that module is
                            // permitted.
                            if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("CENSPEC", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                            {
                                this.CALLAZA_m_HandleF608_FL_CenSpec(ref pVal);
                            }
                            break;
                        // Types "184" and "191" each have their own handler, both gated by the
                        // FAKTOR permission.
                        case "184":
                            if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("FAKTOR", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                            {
                                CALLAZA_m_HandleF184(ref pVal);
                            }
                            break;
                        case "191":
                            if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("FAKTOR", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                            {
                                CALLAZA_m_HandleF191(ref pVal);
                            }
                            break;
                        // These types load the same PLPR texts as type "392", from the same
                        // message key, but never get the import button.
                        case "-141":
                        case "-65309":
                        case "-133":
                        case "-179":
                        case "-181":
                        case "-70002":
                        case "-70008":
                        case "-170":
                            if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PLPR", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                            {
                                string[] strErrMsgPLPR = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FORM_LOAD_BeforeActionFALSE_01").Split('|');
                                this.callaza_i_sMenu1296 = strErrMsgPLPR[0];
                                this.callaza_i_sPLPR1 = strErrMsgPLPR[1];
                                this.callaza_i_sPLPR9 = strErrMsgPLPR[2];
                                this.callaza_i_sPLPR8 = strErrMsgPLPR[3];
                            }
                            break;
                        // Types "9999" and "WELRILIO_BPPL" are handled without a module permission
                        // check.
                        case "9999":
                            CALLAZA_m_HandleForm9999(pVal);
                            break;
                        case "WELRILIO_BPPL":
                            m_HandleFormBPPL(pVal);
                            break;
                    }
                }
            }
            catch
            {
            }

            // Runs after any branch, including one that threw, and assigns BubbleEvent.
            base.CALLAZA_m_FORM_LOAD_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
    }
}
