/*
 * Drives one SAP Business One form over a header/lines document, in one of three variants ("M",
 * "P" or "D") taken from the parent menu object; each variant has its own pane, title, editable
 * columns and way of filling the lines matrix. SQL text is loaded once from an XML source by
 * number and filled in by string replacement, using header values cached in callaza_i_htHeadItems
 * and the company's price and percent accuracy. In add mode the user completes the header, then
 * CALLAZA_m_Continue locks it and fills or unlocks the matrix. Pressing item "1" checks the rows
 * and runs per-item update statements inside a company transaction before the base handler goes on
 * with the add. After an add, a find or a record move, CALLAZA_m_FindReset puts the form into a
 * read-only view and reloads the header and matrix. Many boolean fields carry state between
 * before-action and after-action handlers and between menu events, so the order in which the
 * handlers fire matters.
 */
using System;
using System.Collections;
using System.Data;
using SAPbouiCOM;
using CALLAZA.Base.Form;
using CALLAZA.Base.AddOn;
using DataTable = System.Data.DataTable;

namespace CALLAZA.BANKA
{
    public class CALLAZA_FDPREC : CALLAZA_Form
    {
        #region Class Variables
        /// <summary>
        /// Object code of the user-defined object. It also names the data sources ("@" + code for
        /// the header, "@" + code + "1" for the lines), the series loaded into the series combo,
        /// and the object passed to GetNextSerialNumber and the series queries.
        /// </summary>
        private const string callaza_i_sUDO = "WELRILIO_BPREC";
        /// <summary>
        /// UID of the lines matrix. Several event switches use it as a case label, so it must stay
        /// a compile-time constant.
        /// </summary>
        private const string callaza_i_sMatrix = "CALLAZA_MRIAD";
        /// <summary>
        /// Form name passed to the language lookups for every message, title and caption key used
        /// in this class.
        /// </summary>
        private string callaza_i_sFormName = "CALLAZA_FDPREC";
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Scratch holder for the last message text fetched from the language table or returned by
        /// the demo check. Several methods overwrite it, so it is never read across events.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// The series combo and the DocNum edit are the controls CALLAZA_m_HandleSeries writes the
        /// next serial number into; the two Item references toggle between the combo and the series
        /// name text.
        /// </summary>
        private ComboBox callaza_i_sboComboBoxSeries;
        private EditText callaza_i_sboEditTextDocNum;
        private Item callaza_i_sboItemSeries;
        private Item callaza_i_sboItemSeriesName;
        /// <summary>
        /// Set while item "1" is pressed in update mode, so the after-action handler can tell an
        /// update apart from other OK-mode presses. The after-action handler clears it at the end
        /// of every item "1" press.
        /// </summary>
        private bool callaza_i_bUpdated;
        /// <summary>
        /// True while the form is in the find mode started by CALLAZA_m_FindReset(0). The activate
        /// handler only applies a pending select or cancel once this flag is false again.
        /// </summary>
        private bool callaza_i_bFindActivated;
        /// <summary>
        /// Select and cancel signals written from outside through the setter properties.
        /// FORM_ACTIVATE consumes them and calls CALLAZA_m_FindReset with code 2 or 3.
        /// </summary>
        private bool callaza_i_bFindSelected;
        private bool callaza_i_bFindCanceled;
        private bool callaza_i_bFormReload;
        /// <summary>
        /// Written through CALLAZA_p_EndCFL. On the next activation it triggers the per-variant
        /// focus change after a choose-from-list closes.
        /// </summary>
        private bool callaza_i_bEndCFL;
        /// <summary>
        /// DataAddStart arms change tracking. Only while it is true do change events set
        /// callaza_i_bDataAdded, and that flag makes the navigation handlers ask before leaving the
        /// record.
        /// </summary>
        private bool callaza_i_bDataAddStart;
        private bool callaza_i_bDataAdded;
        /// <summary>
        /// MoveActivated marks that CALLAZA_m_RecordMove has picked a target DocNum, so
        /// CALLAZA_m_FindReset(0) loads that record directly instead of opening an empty find. That
        /// path sets MoveSelected, which makes the after-find handler finish with
        /// CALLAZA_m_FindReset(2).
        /// </summary>
        private bool callaza_i_bMoveActivated;
        private bool callaza_i_bMoveSelected;
        /// <summary>
        /// True from CALLAZA_m_ResetVariables until a record is selected. CALLAZA_m_FindReset(3)
        /// uses it to choose which menu item to activate after a cancelled find.
        /// </summary>
        private bool callaza_i_bAddMode;
        /// <summary>
        /// Values offered by the series combo after LoadSeries. CALLAZA_m_ManageSeries only accepts
        /// a series code that appears in this list.
        /// </summary>
        private ArrayList callaza_i_alSeries = new ArrayList();
        /// <summary>
        /// Choose-from-list references cached per document type. A non-null reference tells
        /// CALLAZA_m_SetCFL_ItemX to reuse the existing list without touching its condition.
        /// CALLAZA_m_ResetVariables(false) sets these back to null.
        /// </summary>
        private ChooseFromList callaza_i_sboCFL_Doc18;
        private ChooseFromList callaza_i_sboCFL_Doc20;
        private ChooseFromList callaza_i_sboCFL_Doc23;
        /// <summary>
        /// List bound to the U_WELRILIO_EA column in variant "M"; created in CALLAZA_m_AddFormInit.
        /// </summary>
        private ChooseFromList callaza_i_sboCFL_EA;
        /// <summary>
        /// DocNum to load or return to. It is captured before a find or set by
        /// CALLAZA_m_RecordMove, and CALLAZA_m_FindReset consumes it.
        /// </summary>
        private string callaza_i_sDocNum = "";
        /// <summary>
        /// DocEntry found after a successful add. While it is non-empty, CALLAZA_m_SetMatrixOK
        /// loads the lines from the lines data source for that entry and then clears it.
        /// </summary>
        private string callaza_i_sLastDocEntry = "";
        /// <summary>
        /// Matrix row just filled by the EA choose-from-list. The activate handler clicks its
        /// U_WELRILIO_AC cell once and then resets it to 0.
        /// </summary>
        private int callaza_i_iCFLRow;
        private ArrayList al = new ArrayList();
        /// <summary>
        /// Header values in the form the SQL templates expect, with dates already converted to SQL
        /// text. The keys are created in CALLAZA_m_AddFormInit, and CALLAZA_m_Continue, the matrix
        /// fill methods and CALLAZA_m_CompleteITM1 read them, so those calls need AddFormInit to
        /// have run first.
        /// </summary>
        private Hashtable callaza_i_htHeadItems = new Hashtable();
        /// <summary>
        /// Matrix item and its Matrix object, cached in CALLAZA_m_LoadForm and used by nearly every
        /// method; they are null before the form loads.
        /// </summary>
        private Item callaza_i_sboItemMatrix;
        private Matrix callaza_i_sboMatrix;
        /// <summary>
        /// Row chosen by clicking the Col0 cell. CALLAZA_m_DeleteMatrixRow deletes this row and
        /// sets the field back to 0.
        /// </summary>
        private int callaza_i_iMatrixRow;
        /// <summary>
        /// Highest LineId given to a matrix row. CALLAZA_m_AddEmptyMatrixRow derives the next
        /// LineId from it, and the fill methods set it to the row count.
        /// </summary>
        private int callaza_i_iMatrixMaxId;
        /// <summary>
        /// Header and lines data sources. The lines source is kept row for row in step with the
        /// matrix, with data source offset = matrix row - 1.
        /// </summary>
        private DBDataSource callaza_i_sboDBDataSourcePREC;
        private DBDataSource callaza_i_sboDBDataSourcePREC1;
        /// <summary>
        /// Parent menu object. It is set only when the parent has the expected type, and it
        /// supplies the variant code.
        /// </summary>
        private CALLAZA_SAPMENU callaza_i_clsSAPMENU;
        /// <summary>
        /// Price and percent accuracy as read from the company admin settings. They are inserted as
        /// text into the SQL templates, and the percent value is parsed as the rounding precision
        /// in CALLAZA_m_ComputeRozdZisk.
        /// </summary>
        private string callaza_i_sPriceDec = "";
        private string callaza_i_sPercentDec = "";
        /// <summary>
        /// Variant code ("M", "P" or "D") taken from the parent menu object. It chooses titles,
        /// panes, editable items, the matrix fill logic and menu targets throughout the class. When
        /// the parent is not the expected type it stays empty, and none of the variant switches
        /// match.
        /// </summary>
        private string callaza_i_sKodCiselnika = "";
        /// <summary>
        /// SQL templates loaded in the constructor. Each one holds callaza_parameterN placeholders
        /// that callers replace by plain text substitution before they run it.
        /// </summary>
        private string callaza_i_sSelectHeadOK = "";
        private string callaza_i_sSelectLinesOK = "";
        private string callaza_i_sSelectLinesOKID = "";
        private string callaza_i_sSelectHeadAdd = "";
        private string callaza_i_sSelectLinesAdd = "";
        private string callaza_i_sSelectSeries = "";
        private string callaza_i_sSelectDefaultSeries = "";
        private string callaza_i_sSelectAnySeries = "";
        private string callaza_i_sSelectObjectName = "";
        private string callaza_i_sSelectLinesAddFromM_EA = "";
        private string callaza_i_sSelectLinesAddFromM_IC = "";
        private string callaza_i_sSelectLinesAddFromP = "";
        private string callaza_i_sSelectLinesAddFromD = "";
        private string callaza_i_sSelectDocNumF = "";
        private string callaza_i_sSelectDocNumP = "";
        private string callaza_i_sSelectDocNumN = "";
        private string callaza_i_sSelectDocNumL = "";
        private string callaza_i_sSelectUpdateITM1 = "";
        private string callaza_i_sSelectLastDoc = "";
        private string callaza_i_sSelectUpdateOSCN = "";
        private string callaza_i_sSelectLastDocEntry = "";
        private string callaza_i_sSelectVV_CC = "";
        private string callaza_i_sSelectVV_AM = "";
        #endregion

        #region Class Constructor
        public CALLAZA_FDPREC(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Stores the add-on, takes the variant code from the parent menu object and loads
            // every SQL template once; the templates are reused for the lifetime of the form.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            //Reference to Parent Object
            if (CALLAZA_p_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_SAPMENU")
            {
                // The parent is recognised by its full type name, so a renamed or moved
                // CALLAZA_SAPMENU leaves the variant code empty.
                callaza_i_clsSAPMENU = (CALLAZA_SAPMENU)CALLAZA_p_ParentObject;
                callaza_i_sKodCiselnika = callaza_i_clsSAPMENU.CALLAZA_p_KodCiselnika;
            }
            //Get SQL Sentences
            callaza_i_sSelectHeadOK = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            // Each template is fetched by its number in the XML source, and the field it is stored
            // in is how the rest of the class refers to it; changing a number changes which
            // statement every caller of that field runs. Numbers 10 and 15 to 20 are not read
            // here.
            callaza_i_sSelectLinesOK = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectLinesOKID = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectHeadAdd = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
            callaza_i_sSelectLinesAdd = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
            callaza_i_sSelectSeries = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
            callaza_i_sSelectDefaultSeries = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);
            callaza_i_sSelectAnySeries = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 8);
            callaza_i_sSelectObjectName = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 9);
            callaza_i_sSelectLinesAddFromM_EA = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 11);
            callaza_i_sSelectLinesAddFromM_IC = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 12);
            callaza_i_sSelectLinesAddFromP = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 13);
            callaza_i_sSelectLinesAddFromD = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 14);
            callaza_i_sSelectDocNumF = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 21);
            callaza_i_sSelectDocNumP = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 22);
            callaza_i_sSelectDocNumN = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 23);
            callaza_i_sSelectDocNumL = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 24);
            callaza_i_sSelectUpdateITM1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 31);
            callaza_i_sSelectLastDoc = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 32);
            callaza_i_sSelectUpdateOSCN = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 33);
            callaza_i_sSelectLastDocEntry = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 34);
            callaza_i_sSelectVV_CC = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 91);
            callaza_i_sSelectVV_AM = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 92);
        }
        #endregion

        #region Class Properties
        /// <summary>
        /// Reference to parent object
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }
        /// <summary>
        /// Reference to bussiness object.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                // Resolved through the add-on on each access, so the form always uses the business
                // object the add-on currently holds.
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }
        /// <summary>
        /// Find activated mode of the form.
        /// </summary>
        public bool CALLAZA_p_FindActivated
        {
            set
            {
                // Written from outside the class and read by the activate and item-press handlers;
                // this is the only one of the four flag properties with a getter.
                callaza_i_bFindActivated = value;
            }
            get
            {
                return callaza_i_bFindActivated;
            }
        }
        /// <summary>
        /// Find selected mode of the form.
        /// </summary>
        public bool CALLAZA_p_FindSelected
        {
            set
            {
                callaza_i_bFindSelected = value;
            }
        }
        /// <summary>
        /// Find canceled mode of the form.
        /// </summary>
        public bool CALLAZA_p_FindCanceled
        {
            set
            {
                callaza_i_bFindCanceled = value;
            }
        }
        /// <summary>
        /// End of CFL.
        /// </summary>
        public bool CALLAZA_p_EndCFL
        {
            set
            {
                callaza_i_bEndCFL = value;
            }
        }
        #endregion

        #region Form Event Handlers
        #region -> FormLoadEvent
        /// <summary>
        /// FormLoadEvent
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form's items, data sources and add mode are set up before the base load handler
            // runs.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        #endregion
        #region -> FormActivateEvent
        /// <summary>
        /// FormActivateEvent AfterAction False
        /// </summary>
        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The base handler runs first and sets BubbleEvent. The code below only adjusts the
            // form afterwards, and any error in it is ignored.
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
            #region FormActivateEvent
            try
            {
                //Find has been canceled or selected
                if (callaza_i_bFindSelected && !callaza_i_bFindActivated)
                {
                    // Each flag is cleared before the reset so a later activation does not repeat
                    // it. When both select and cancel are pending, select wins and the cancel flag
                    // stays set for a later activation.
                    callaza_i_bFindSelected = false;
                    CALLAZA_m_FindReset(2);
                }
                else if (callaza_i_bFindCanceled && !callaza_i_bFindActivated)
                {
                    callaza_i_bFindCanceled = false;
                    CALLAZA_m_FindReset(3);
                }

                if (callaza_i_bEndCFL)
                {
                    // After a choose-from-list closes, the variant decides where focus goes. The
                    // flag is cleared first so this step runs once per list.
                    callaza_i_bEndCFL = false;
                    switch (callaza_i_sKodCiselnika)
                    {
                        case "D":
                            break;
                        case "M":
                            // For "M", a row filled by the EA list gets its U_WELRILIO_AC cell
                            // clicked, item "6" is enabled again and made the default button, and
                            // the row marker is cleared. This mirrors the end of
                            // CALLAZA_m_FillMatrixRowM.
                            if (callaza_i_iCFLRow != 0)
                            {
                                ((SAPbouiCOM.Cell)((SAPbouiCOM.Cells)((SAPbouiCOM.Column)((SAPbouiCOM.Columns)
                                    callaza_i_sboMatrix.Columns).Item("U_WELRILIO_AC")).Cells).Item(callaza_i_iCFLRow)).Click(
                                    SAPbouiCOM.BoCellClickType.ct_Regular, 0);
                                CALLAZA_m_SwitchItemEnable("6", true);
                                CALLAZA_p_SboForm.DefButton = "6";
                                callaza_i_iCFLRow = 0;
                            }
                            break;
                        case "P":
                            // For "P", focus moves to the date item and the list entry field
                            // CALLAZA_ECDNX is hidden, leaving the CALLAZA_ECDN value to show the
                            // chosen document.
                            CALLAZA_p_SboForm.ActiveItem = "CALLAZA_EDAT";
                            CALLAZA_p_SboForm.Items.Item("CALLAZA_ECDNX").Visible = false;
                            break;
                    }
                }
            }
            catch { }
            #endregion
        }
        #endregion
        #region -> GotFocusEvent
        /// <summary>
        /// GotFocusEvent BeforeAction False
        /// </summary>
        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            //Set current focused item
            try
            {
                // Items whose UID contains "CALLAZA_M", such as the matrix, are not stored as the
                // focused item. A UID missing from CALLAZA_p_Items throws, and the empty catch
                // ignores it.
                if (CALLAZA_p_Items.Count > 0 && pVal.ItemUID.IndexOf("CALLAZA_M") < 0)
                {
                    CALLAZA_p_FocusedItem = CALLAZA_p_Items[pVal.ItemUID];
                }
            }
            catch { }
            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion
        #region -> ComboSelectEvent
        /// <summary>
        /// ComboSelectEvent BeforeAction False
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            #region ComboSelectEvent
            try
            {
                //Set value changed flag
                if (pVal.ItemUID.IndexOf("CALLAZA_M", 0) < 0)
                {
                    // Records whether this combo really changed; matrix UIDs are skipped.
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = pVal.ItemChanged;
                }
                //Check if data added
                if (!callaza_i_bDataAdded)
                {
                    // Once DataAdded is true it stays true until a reset clears it. It only
                    // becomes true from a change made while DataAddStart is set.
                    callaza_i_bDataAdded = callaza_i_bDataAddStart && pVal.ItemChanged;
                }
                //Handle Combo
                if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
                {
                    // The series, variant, CALLAZA_CCEN and document-type reactions only apply
                    // while adding.
                    CALLAZA_m_HandleCombo(pVal);
                } 
            }
            catch { }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
            #endregion
        }
        #endregion
        #region -> ChooseFromListEvent
        /// <summary>
        /// ChooseFromListEvent BeforeAction False
        /// </summary>
        protected override void CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            #region ChooseFromListEvent
            // BubbleEvent is set here and never cleared later in this method, so the base handler
            // below always runs.
            BubbleEvent = true;
            // The item event is cast to the choose-from-list interface to read the list UID and
            // the selected rows. When SelectedObjects is null, the fill below is skipped entirely.
            IChooseFromListEvent oCFLEvento = (IChooseFromListEvent)pVal;
            string sCFL_ID = oCFLEvento.ChooseFromListUID;
            ChooseFromList oCFL = CALLAZA_p_SboForm.ChooseFromLists.Item(sCFL_ID);
            SAPbouiCOM.DataTable oDataTable = oCFLEvento.SelectedObjects;
            int iContinue = 0;
            string sDocNum = "";
            // Cleared on every list event, so only an EA fill finished below leaves a row for the
            // activate handler to click.
            callaza_i_iCFLRow = 0;

            //Check if data added
            if (!callaza_i_bDataAdded)
            {
                callaza_i_bDataAdded = callaza_i_bDataAddStart && pVal.ItemChanged;
            }
            //continue procesing
            if (oDataTable != null)
            {
                try
                {
                    //EquipmentApplicableArticles
                    switch (sCFL_ID)
                    {
                        case "CALLAZA_CFL_EA":
                            if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
                            {
                                if (callaza_i_sboMatrix.RowCount == pVal.Row)
                                {
                                    iContinue = 1;
                                }
                                //Fill selected row
                                sDocNum = oDataTable.GetValue("Substitute", 0).ToString();
                                // Only row 0 of the selection is read. Its Substitute value goes
                                // into U_WELRILIO_EA and its ItemCode drives the price query.
                                string sItemCode = oDataTable.GetValue("ItemCode", 0).ToString();
                                // An empty Substitute leaves the row untouched, skips the fill,
                                // and does not link this form as the caller.
                                if (sDocNum != "")
                                {
                                    // The form stays frozen while one row is rewritten; the
                                    // finally block below always unfreezes it.
                                    CALLAZA_p_SboForm.Freeze(true);
                                    try
                                    {
                                        // Placeholders are filled by text replacement: 3 with the
                                        // cached CALLAZA_CCEN value, 6 with the escaped item code,
                                        // and 7 and 8 with the price and percent accuracy.
                                        string sSelect = callaza_i_sSelectLinesAddFromM_IC.Replace("callaza_parameter3",
                                            callaza_i_htHeadItems["CALLAZA_CCEN"].ToString());
                                        sSelect = sSelect.Replace("callaza_parameter6", CALLAZA_m_EscapeSql(sItemCode));
                                        sSelect = sSelect.Replace("callaza_parameter7", callaza_i_sPriceDec);
                                        sSelect = sSelect.Replace("callaza_parameter8", callaza_i_sPercentDec);
                                        DataTable oDT = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);
                                        // The lines data source offset is saved, moved to the
                                        // event row (row 3 becomes offset 2), and restored after
                                        // SetLineData, so the write-back touches only this row.
                                        int iOffSet = callaza_i_sboDBDataSourcePREC1.Offset;
                                        callaza_i_sboDBDataSourcePREC1.Offset = pVal.Row - 1; //Zero based indexing
                                        // GetLineData copies the matrix row into the data source
                                        // first, so values already typed elsewhere in the row
                                        // survive the SetValue calls below.
                                        callaza_i_sboMatrix.GetLineData(pVal.Row); //No Zero based indexing
                                        callaza_i_sboDBDataSourcePREC1.SetValue("U_WELRILIO_IC", pVal.Row - 1, sItemCode); //Zero based indexing
                                        // Only the first result row is used. If the query returns
                                        // none, Rows[0] throws, the inner catch ignores it, and
                                        // the finally block still unfreezes the form and records
                                        // the row.
                                        callaza_i_sboDBDataSourcePREC1.SetValue("U_WELRILIO_IN", pVal.Row - 1, oDT.Rows[0]["U_WELRILIO_IN"].ToString()); //Zero based indexing
                                        callaza_i_sboDBDataSourcePREC1.SetValue("U_WELRILIO_PC", pVal.Row - 1, oDT.Rows[0]["U_WELRILIO_PC"].ToString()); //Zero based indexing
                                        // Column DC is reset to 0 for every newly chosen item.
                                        callaza_i_sboDBDataSourcePREC1.SetValue("U_WELRILIO_DC", pVal.Row - 1, "0"); //Zero based indexing
                                        callaza_i_sboDBDataSourcePREC1.SetValue("U_WELRILIO_PM", pVal.Row - 1, oDT.Rows[0]["U_WELRILIO_PM"].ToString()); //Zero based indexing
                                        callaza_i_sboDBDataSourcePREC1.SetValue("U_WELRILIO_AC", pVal.Row - 1, oDT.Rows[0]["U_WELRILIO_AC"].ToString()); //Zero based indexing                                        
                                        // An empty U_WELRILIO_AM value from the query falls back
                                        // to the add-on's local currency.
                                        if (oDT.Rows[0]["U_WELRILIO_AM"].ToString() == "")
                                        {
                                            callaza_i_sboDBDataSourcePREC1.SetValue("U_WELRILIO_AM", pVal.Row - 1, CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency); //Zero based indexing                                      
                                        }
                                        else
                                        {
                                            callaza_i_sboDBDataSourcePREC1.SetValue("U_WELRILIO_AM", pVal.Row - 1, oDT.Rows[0]["U_WELRILIO_AM"].ToString()); //Zero based indexing
                                        }
                                        // TS and PS receive the same fixed values that
                                        // CALLAZA_m_FillMatrixRowM writes for a typed code.
                                        callaza_i_sboDBDataSourcePREC1.SetValue("U_WELRILIO_TS", pVal.Row - 1, "Y"); //Zero based indexing
                                        callaza_i_sboDBDataSourcePREC1.SetValue("U_WELRILIO_PS", pVal.Row - 1, "1"); //Zero based indexing
                                        callaza_i_sboDBDataSourcePREC1.SetValue("U_WELRILIO_EA", pVal.Row - 1, sDocNum); //Zero based indexing

                                        // Col1 to Col4 are bound to user data sources, so their
                                        // values are set through the source named by each column's
                                        // DataBind alias before SetLineData pushes them into the
                                        // row. Col1 gets "Y", Col2 and Col3 come from the query,
                                        // and Col4 gets 0.
                                        CALLAZA_p_SboForm.DataSources.UserDataSources.Item(callaza_i_sboMatrix.Columns.Item("Col1").DataBind.Alias).ValueEx = "Y";
                                        CALLAZA_p_SboForm.DataSources.UserDataSources.Item(callaza_i_sboMatrix.Columns.Item("Col2").DataBind.Alias).ValueEx = oDT.Rows[0]["S_CALLAZA_ROZD"].ToString();
                                        CALLAZA_p_SboForm.DataSources.UserDataSources.Item(callaza_i_sboMatrix.Columns.Item("Col3").DataBind.Alias).ValueEx = oDT.Rows[0]["S_CALLAZA_ZISK"].ToString();
                                        CALLAZA_p_SboForm.DataSources.UserDataSources.Item(callaza_i_sboMatrix.Columns.Item("Col4").DataBind.Alias).ValueEx = "0";
                                        // SetLineData copies the data source row back into the
                                        // one-based matrix row pVal.Row, so the offset must still
                                        // point at pVal.Row - 1 here.
                                        callaza_i_sboMatrix.SetLineData(pVal.Row);
                                        callaza_i_sboDBDataSourcePREC1.Offset = iOffSet;
                                    }
                                    catch { }
                                    finally
                                    {
                                        // Runs whether or not the fill failed: it unfreezes and
                                        // refreshes the form, records the row for the activate
                                        // handler, and links this form as the list caller.
                                        CALLAZA_p_SboForm.Freeze(false);
                                        CALLAZA_p_SboForm.Update();
                                        //Set active row
                                        callaza_i_iCFLRow = pVal.Row;
                                        //Link to CFL
                                        CALLAZA_p_CallerForm = this;
                                    }
                                }
                            }
                            break;
                        // The three document lists share one path. They only act in add mode, and
                        // they store both the DocNum and the DocEntry of the first selected
                        // document in the header cache and on the form.
                        case "CALLAZA_CFL_Doc18":
                        case "CALLAZA_CFL_Doc20":
                        case "CALLAZA_CFL_Doc23":
                            if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
                            {
                                // Value 2 makes CALLAZA_m_Continue run after the base handler, so
                                // the header is checked only once the base handler has seen the
                                // selection.
                                iContinue = 2;
                                sDocNum = oDataTable.GetValue("DocNum", 0).ToString();
                                callaza_i_htHeadItems["CALLAZA_ECDN"] = sDocNum;
                                callaza_i_htHeadItems["CALLAZA_ECDE"] = oDataTable.GetValue("DocEntry", 0);
                                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ECDE", callaza_i_htHeadItems["CALLAZA_ECDE"].ToString());
                                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ECDN", sDocNum);
                            }
                            break;
                    }
                }
                catch (Exception e)
                {
                    // Errors while filling are shown in a message box, and processing goes on to
                    // the base handler.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
                }
            }
            if (BubbleEvent)
            {
                base.CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref pVal, out BubbleEvent);
            }
            // Only value 2 leads to an action here. CALLAZA_m_Continue may then lock the header
            // and fill the matrix from the chosen document.
            switch (iContinue)
            {
                case 2:
                    CALLAZA_m_Continue();
                    break;
            }
            #endregion
        }
        #endregion
        #region -> ValidateEvent
        /// <summary>
        /// ValidateEvent BeforeAction False
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            #region ValidateEvent
            try
            {
                //Set value changed flag
                if (pVal.ItemUID.IndexOf("CALLAZA_M", 0) < 0)
                {
                    // Same changed-flag tracking as in the combo handler; matrix UIDs are skipped.
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = pVal.ItemChanged;
                }
                //Check if data added
                if (!callaza_i_bDataAdded)
                {
                    callaza_i_bDataAdded = callaza_i_bDataAddStart && pVal.ItemChanged;
                }
                //Handle form items
                switch (pVal.ItemUID)
                {
                    // Any of the three date items changed while adding is stored in SQL date form
                    // and checked again by CALLAZA_m_Continue, which unlocks the matrix once every
                    // required header value is present.
                    case "CALLAZA_EDAT":
                    case "CALLAZA_EDOD":
                    case "CALLAZA_EDDO":
                        //change of a date item in add mode set in hast table
                        if (pVal.ItemChanged && pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
                        {
                            // The cache holds the SQL form, because the range query in
                            // CALLAZA_m_SetMatrixFromD inserts these values as text.
                            callaza_i_htHeadItems[pVal.ItemUID] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(
                                CALLAZA_p_SboForm, pVal.ItemUID).ToString(), false, CALLAZA_p_SboCompany);
                            CALLAZA_m_Continue();
                        }
                        break;
                    // Editing U_WELRILIO_AC in a row while adding recomputes Col2 and Col3 for
                    // that row only.
                    case callaza_i_sMatrix:
                        if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE && pVal.Row > 0 && pVal.ColUID == "U_WELRILIO_AC")
                        {
                            decimal dOldPrice = 0;
                            // Variant "D" compares against the Col4 value; the other variants
                            // compare against U_WELRILIO_PC.
                            if (callaza_i_sKodCiselnika == "D")
                            {
                                dOldPrice = CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(
                                    CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "Col4", pVal.Row)));
                            }
                            else
                            {
                                dOldPrice = CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(
                                    CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "U_WELRILIO_PC", pVal.Row)));
                            }
                            // Matrix text is converted from SAP to SQL number form before parsing,
                            // and the results are converted back before they are written.
                            decimal dNewPrice = CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(
                                CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "U_WELRILIO_AC", pVal.Row)));
                            decimal dRozd = 0;
                            decimal dZisk = 0;
                            // Example: old 80 and new 100 give Col2 = 20 and Col3 = 20, the
                            // difference as a percent of the new value.
                            CALLAZA_m_ComputeRozdZisk(dOldPrice, dNewPrice, out dRozd, out dZisk);
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_i_sboMatrix,"Col2", pVal.Row, 
                                CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dRozd.ToString()));
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_i_sboMatrix,"Col3", pVal.Row, 
                                CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dZisk.ToString()));
                            // Refreshes the matrix item so the changed cells show at once.
                            callaza_i_sboItemMatrix.Update();
                        }
                        break;
                }
            }
            catch { }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
            #endregion
        }
        #endregion
        #region -> ClickEvent
        /// <summary>
        /// ClickEvent BeforeAction True
        /// </summary>
        protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            #region ClickEvent set active row
            try
            {
                switch (pVal.ItemUID)
                {
                    case callaza_i_sMatrix:
                        // Only clicks on the row-number column Col0 choose the row that item "5"
                        // deletes. Clicks elsewhere keep the previous choice.
                        if (pVal.Row > 0 && pVal.ColUID == "Col0")
                        {
                            callaza_i_iMatrixRow = pVal.Row;
                        }
                        break;
                }
            }
            catch { }
            base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
            #endregion
        }
        /// <summary>
        /// ClickEvent BeforeAction False
        /// </summary>
        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            //Tabulator press --> Send TAB
            try
            {
                switch (pVal.ItemUID)
                {
                    case callaza_i_sMatrix:
                        // When the click event carries character 9 in U_WELRILIO_EA, a TAB is sent
                        // on.
                        if (pVal.Row > 0 && pVal.ColUID == "U_WELRILIO_EA" && pVal.CharPressed == 9)
                        {
                            CALLAZA_p_SboApplication.SendKeys("{TAB}");
                        }
                        break;
                }
            }
            catch { }
            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion
        #region -> KeyDownEvent
        /// <summary>
        /// KeyDownEvent BeforeAction True
        /// </summary>
        protected override void CALLAZA_m_KEY_DOWN_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The event goes through by default. It is suppressed only after an Enter in
            // U_WELRILIO_EA has been handled.
            BubbleEvent = true;
            //EnterPress --> Fill matrix row
            try
            {
                switch (pVal.ItemUID)
                {
                    case callaza_i_sMatrix:
                        // Enter (character 13) in U_WELRILIO_EA fills the row from the typed code.
                        // If CALLAZA_m_FillMatrixRowM throws, BubbleEvent is still true, the catch
                        // ignores the error, and the base handler runs.
                        if (pVal.Row > 0 && pVal.ColUID == "U_WELRILIO_EA" && pVal.CharPressed == 13)
                        {
                            CALLAZA_m_FillMatrixRowM(ref pVal);
                            BubbleEvent = false;
                        }
                        break;
                }
            }
            catch { }
            if (BubbleEvent)
            {
                base.CALLAZA_m_KEY_DOWN_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        #endregion
        #region -> ItemPressedEvent
        /// <summary>
        /// ItemPressedEvent BeforeAction True
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    // Item "1" in add mode is checked here before the base handler may go on.
                    // Every failure sets BubbleEvent to false and returns early, which skips the
                    // base call at the end of this method.
                    case "1":
                        if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
                        {
                            // The last row counts as empty when its U_WELRILIO_IC cell is blank; a
                            // matrix with no rows counts as empty too.
                            bool bEmptyRow = true;
                            if (callaza_i_sboMatrix.RowCount != 0)
                            {
                                bEmptyRow = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, 
                                    "U_WELRILIO_IC",callaza_i_sboMatrix.RowCount) == "";
                            }                            
                            // At least one filled row is needed. For example, 0 rows or 1 empty
                            // row is rejected, 1 filled row passes, and 2 rows with a blank last
                            // row pass, with that blank row removed below.
                            if ((bEmptyRow && callaza_i_sboMatrix.RowCount < 2) || (!bEmptyRow && callaza_i_sboMatrix.RowCount < 1))
                            {
                                BubbleEvent = false;
                                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                    callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                return;
                            }
                            else
                            {
                                string sErrMessage = "";
                                // The header mandatory check runs first; the matrix is only
                                // touched when it succeeds.
                                BubbleEvent = CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItemsU(ref sErrMessage);
                                if (BubbleEvent)
                                {
                                    // Removes a trailing blank row. After DeleteRow the row count
                                    // is one less, so RemoveRecord(RowCount) hits the zero-based
                                    // index of the deleted row: with 3 rows, row 3 is deleted and
                                    // record 2 removed.
                                    if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix,
                                    "U_WELRILIO_IC", callaza_i_sboMatrix.RowCount) == "")
                                    {
                                        callaza_i_sboMatrix.DeleteRow(callaza_i_sboMatrix.RowCount);
                                        callaza_i_sboDBDataSourcePREC1.RemoveRecord(callaza_i_sboMatrix.RowCount);
                                    }
                                    // The column mandatory check runs after the blank row is gone,
                                    // so that row cannot fail it.
                                    BubbleEvent = CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryColumnsU(ref sErrMessage,
                                        callaza_i_sMatrix, false);
                                    if (BubbleEvent)
                                    {
                                        try
                                        {
                                            //Start transaction
                                            CALLAZA_p_SboCompany.StartTransaction();
                                            // CALLAZA_m_CompleteITM1 drops unchecked rows and runs
                                            // the per-item updates inside the transaction started
                                            // just before it. A successful run is committed here,
                                            // before the base handler goes on with the add.
                                            BubbleEvent = CALLAZA_m_CompleteITM1(out sErrMessage);
                                            if (BubbleEvent)
                                            {
                                                callaza_i_bUpdated = (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE);
                                                //Commit transaction
                                                if (CALLAZA_p_SboCompany.InTransaction)
                                                {
                                                    // The end call only runs while a transaction is
                                                    // still open.
                                                    CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
                                                }
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            // Any exception becomes a failed press. Its message is
                                            // shown below, and the open transaction is rolled
                                            // back.
                                            BubbleEvent = false;
                                            sErrMessage = e.Message;
                                        }
                                    }
                                }
                                // Single exit for every add-mode failure: roll back if a
                                // transaction is still open, show the message when one was set,
                                // and return without calling the base handler. Messages that
                                // CALLAZA_m_CompleteITM1 already showed leave sErrMessage empty,
                                // so they do not appear twice.
                                if (!BubbleEvent)
                                {
                                    if (CALLAZA_p_SboCompany.InTransaction)
                                    {
                                        CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
                                    }
                                    if (sErrMessage != "")
                                    {
                                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sErrMessage, 1, "", "", "");
                                    }
                                    return;
                                }
                            }
                        }
                        else if (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
                        {
                            // In update mode the form is frozen here and unfrozen by the
                            // after-action handler, which checks the same flag.
                            callaza_i_bUpdated = (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE);
                            if (callaza_i_bUpdated)
                            {
                                //Form freeze
                                CALLAZA_p_SboForm.Freeze(true);
                            }
                        }
                        else if (pVal.FormMode == (int)BoFormMode.fm_FIND_MODE && callaza_i_bFindActivated)
                        {
                            // A find-mode press started from CALLAZA_m_FindReset(0) freezes the
                            // form; the after-action handler unfreezes it when the find does not
                            // succeed.
                            CALLAZA_p_SboForm.Freeze(true);
                        }
                        break;
                    case "2":
                        //Rollback open transaction
                        if (CALLAZA_p_SboCompany.InTransaction)
                        {
                            // Item "2" ends any open transaction with a rollback before the base
                            // handler runs.
                            CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
                        }
                        break;
                    case "5":
                        // Item "5" deletes the row chosen in Col0, and item "6" appends an empty
                        // row and moves focus to its U_WELRILIO_EA cell.
                        CALLAZA_m_DeleteMatrixRow();
                        break;
                    case "6":
                        CALLAZA_m_AddEmptyMatrixRow(0);
                        break;
                    case "CALLAZA_NCDE":
                        // The link arrow opens the object type held in CALLAZA_CTD: 18, 20 and 23
                        // map to the purchase invoice, goods receipt PO and quotation link
                        // targets, and other values do nothing.
                        switch (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CTD").ToString())
                        {
                            case "18":
                                CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(CALLAZA_p_SboForm, pVal.ItemUID, BoLinkedObject.lf_PurchaseInvoice);
                                break;
                            case "20":
                                CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(CALLAZA_p_SboForm, pVal.ItemUID, BoLinkedObject.lf_GoodsReceiptPO);
                                break;
                            case "23":
                                CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(CALLAZA_p_SboForm, pVal.ItemUID, BoLinkedObject.lf_Quotation);
                                break;
                        }
                        break;
                }
            }
            catch { }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// ItemPressedEvent BeforeAction False
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            #region ItemPressedEvent
            //Set success & AddOn specific flags
            try
            {
                switch (pVal.ItemUID)
                {
                    case "1":
                        //After AddMode
                        if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
                        {
                            //Select LastDocEntry
                            if (pVal.ActionSuccess)
                            {
                                // After a successful add, the newest DocEntry for this variant and
                                // this user is looked up so the form can show it.
                                string sSelect = callaza_i_sSelectLastDoc.Replace("callaza_parameter1", callaza_i_sKodCiselnika);
                                sSelect = sSelect.Replace("callaza_parameter2", CALLAZA_p_SboCompany.UserSignature.ToString());
                                callaza_i_sLastDocEntry = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);
                                // A result of "0" is treated the same as empty, which sends the
                                // form back to a fresh add.
                                if (callaza_i_sLastDocEntry == "0")
                                {
                                    callaza_i_sLastDocEntry = "";
                                }
                                //No last document
                                if (callaza_i_sLastDocEntry == "")
                                {
                                    CALLAZA_m_AddFormInit();
                                }
                            }
                        }
                        //After OKMode
                        else if (pVal.FormMode == (int)BoFormMode.fm_OK_MODE && callaza_i_bUpdated)
                        {
                            // Update followed by OK mode: change tracking is armed again and the
                            // form returns to its read-only view.
                            if (pVal.ActionSuccess)
                            {
                                callaza_i_bDataAdded = false;
                                callaza_i_bDataAddStart = true;
                                CALLAZA_m_FindReset(2);
                            }
                        }
                        else if (pVal.FormMode == (int)BoFormMode.fm_OK_MODE && !callaza_i_bUpdated)
                        {
                            // Any other OK-mode press of item "1" also resets the view.
                            CALLAZA_m_FindReset(2);
                        }
                        else if (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE && callaza_i_bUpdated)
                        {
                            // Lifts the freeze applied before the update press.
                            CALLAZA_p_SboForm.Freeze(false);
                            CALLAZA_p_SboForm.Update();
                        }
                        else if (pVal.FormMode == (int)BoFormMode.fm_FIND_MODE && callaza_i_bFindActivated && !pVal.Action_Success)
                        {
                            // A find press that did not succeed lifts the freeze applied before
                            // it.
                            CALLAZA_p_SboForm.Freeze(false);
                            CALLAZA_p_SboForm.Update();
                        }
                        // Cleared on every press of item "1", so the next press never starts with
                        // a stale update flag.
                        callaza_i_bUpdated = false;
                        break;
                }
            }
            catch { }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
            //Update View of the form
            try
            {
                if (callaza_i_bFormReload)
                {
                    CALLAZA_p_SboForm.Freeze(true);
                    callaza_i_sboDBDataSourcePREC.Clear();
                    callaza_i_sboDBDataSourcePREC1.Clear();
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboForm.Update();
                    CALLAZA_p_SboForm.Items.Item("2").Click(BoCellClickType.ct_Regular);
                }
                // A DocEntry found after an add is queried into the header data source.
                // CALLAZA_m_FindReset(2) then refreshes the user items and, through
                // CALLAZA_m_SetMatrixOK, loads the lines for that entry and clears
                // callaza_i_sLastDocEntry.
                if (callaza_i_sLastDocEntry != "")
                {
                    callaza_i_bDataAdded = false;
                    callaza_i_bDataAddStart = true;
                    SAPbouiCOM.Conditions oCnds = new Conditions();
                    SAPbouiCOM.Condition oCnd = oCnds.Add();
                    oCnd.Alias = "DocEntry";
                    oCnd.Operation = BoConditionOperation.co_EQUAL;
                    oCnd.CondVal = callaza_i_sLastDocEntry;
                    callaza_i_sboDBDataSourcePREC.Query(oCnds);
                    CALLAZA_m_FindReset(2);
                }
            }
            catch (Exception e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "OK", "", "");
            }
            #endregion
        }
        #endregion
        #region -> FormCloseEvent
        /// <summary>
        /// FormCloseEvent BeforeAction False
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            #region FormCloseEvent
            // The base close handler runs first. The menu re-open below only happens when
            // callaza_i_bFormReload is set, and the flag is cleared before the menu call so it
            // runs once.
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
            //Reload SAPMENU form
            try
            {
                if (callaza_i_bFormReload)
                {
                    try
                    {
                        callaza_i_bFormReload = false;
                        string sMenuID = "";
                        switch (callaza_i_sKodCiselnika)
                        {
                            case "M":
                                sMenuID = "CALLAZA_KB_PrecMan";
                                break;
                            case "P":
                                sMenuID = "CALLAZA_KB_PrecDok";
                                break;
                            case "D":
                                sMenuID = "CALLAZA_KB_PrecDop";
                                break;
                        }
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem(sMenuID);
                    }
                    catch { }
                }

            }
            catch { }
            #endregion
        }
        #endregion
        #region -> MenuRecordAddEvent
        /// <summary>
        /// MenuRecordAddEvent BeforeAction True
        /// </summary>
        protected override void CALLAZA_m_RecordAdd_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            #region MenuRecordAddEvent
            BubbleEvent = true;
            // Leaving an unsaved update asks first. The first button (return value 1) switches to
            // OK mode and lets the add go on; any other choice cancels the menu action.
            if (CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
            {
                if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(
                    CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue,
                    1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "") == 1)
                {
                    CALLAZA_m_ModeOk();
                }
                else
                {
                    BubbleEvent = false;
                }
            }
            if (BubbleEvent)
            {
                base.CALLAZA_m_RecordAdd_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
            #endregion
        }
        /// <summary>
        /// MenuRecordAddEvent BeforeAction False
        /// </summary>
        protected override void CALLAZA_m_RecordAdd_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            //Init Add Form
            try
            {
                // The add form is rebuilt after the menu action, and then the series name field is
                // cleared.
                CALLAZA_m_AddFormInit();
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESERN", "");
            }
            catch
            { }
            base.CALLAZA_m_RecordAdd_BeforeActionFALSE(ref pVal, out BubbleEvent);
            //Update View of the form
            if (callaza_i_bFormReload)
            {
                CALLAZA_p_SboForm.Items.Item("2").Click(BoCellClickType.ct_Regular);
            }
        }
        #endregion
        #region -> RecordFindEvent
        /// <summary>
        /// MenuRecordFindEvent BeforeAction True
        /// </summary>
        protected override void CALLAZA_m_RecordFind_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            #region MenuRecordFindEvent
            BubbleEvent = true;
            // Leaving a record with tracked changes, or in update mode, asks first; cancelling
            // stops the find.
            if (callaza_i_bDataAdded || CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
            {
                BubbleEvent = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(
                    CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue,
                    1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "") == 1);
            }
            if (BubbleEvent)
            {
                // Unless a record move is pending, the DocNum of the current header row is kept so
                // a cancelled find can return to it.
                if (!callaza_i_bMoveActivated)
                {
                    callaza_i_sDocNum = callaza_i_sboDBDataSourcePREC.GetValue("DocNum", callaza_i_sboDBDataSourcePREC.Offset);
                    // A DocNum of "0" is stored as empty, so a cancelled find does not try to load
                    // it.
                    callaza_i_sDocNum = callaza_i_sDocNum == "0" ? "" : callaza_i_sDocNum;
                }
                // Switches the form into find mode, or loads the pending move target straight
                // away.
                CALLAZA_m_FindReset(0);
                base.CALLAZA_m_RecordFind_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
            #endregion
        }
        /// <summary>
        /// MenuRecordFindEvent BeforeAction False
        /// </summary>
        protected override void CALLAZA_m_RecordFind_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            //OK mode after q search
            if (callaza_i_bMoveSelected)
            {
                // After a move-driven find the form goes back to its read-only view.
                CALLAZA_m_FindReset(2);
            }
            base.CALLAZA_m_RecordFind_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion
        #region -> MenuRecordFirstEvent
        /// <summary>
        /// MenuRecordFirstEvent BeforeAction True
        /// </summary>
        protected override void CALLAZA_m_RecordFirst_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            #region MenuRecordFirstEvent
            BubbleEvent = true;
            // All four navigation handlers share this pattern: confirm before leaving changed
            // data, then cancel the standard action and let CALLAZA_m_RecordMove choose the target
            // with this variant's SQL.
            if (callaza_i_bDataAdded || CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
            {
                BubbleEvent = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(
                    CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue,
                    1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "") == 1);
            }
            if (BubbleEvent)
            {
                // The standard navigation is cancelled, and "F" picks the first-record template.
                BubbleEvent = false;
                CALLAZA_m_RecordMove("F");
            }            
            #endregion
        }
        #endregion
        #region -> MenuRecordPreviousEvent
        /// <summary>
        /// MenuRecordPreviousEvent BeforeAction True
        /// </summary>
        protected override void CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            #region MenuRecordPreviousEvent
            BubbleEvent = true;
            // Same confirmation as in the first-record handler.
            if (callaza_i_bDataAdded || CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
            {
                BubbleEvent = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(
                    CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue,
                    1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "") == 1);
            }
            if (BubbleEvent)
            {
                BubbleEvent = false;
                // "P" builds its query from the current DocNum.
                CALLAZA_m_RecordMove("P");
            }            
            #endregion
        }
        #endregion
        #region -> MenuRecordNextEvent
        /// <summary>
        /// MenuRecordNextEvent BeforeAction True
        /// </summary>
        protected override void CALLAZA_m_RecordNext_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            #region MenuRecordNextEvent
            BubbleEvent = true;
            // Same confirmation as in the first-record handler.
            if (callaza_i_bDataAdded || CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
            {
                BubbleEvent = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(
                    CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue,
                    1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "") == 1);
            }
            if (BubbleEvent)
            {
                BubbleEvent = false;
                // "N" also builds its query from the current DocNum.
                CALLAZA_m_RecordMove("N");
            }
            #endregion
        }
        #endregion
        #region -> MenuRecordLastEvent
        /// <summary>
        /// MenuRecordLastEvent BeforeAction True
        /// </summary>
        protected override void CALLAZA_m_RecordLast_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            #region MenuRecordLastEvent
            BubbleEvent = true;
            // Same confirmation as in the first-record handler.
            if (callaza_i_bDataAdded || CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
            {
                BubbleEvent = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(
                    CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue,
                    1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "") == 1);
            }
            if (BubbleEvent)
            {
                BubbleEvent = false;
                // "L", like "F", needs only the variant code in its query.
                CALLAZA_m_RecordMove("L");
            }
            #endregion
        }
        #endregion
        #endregion

        #region Class Methods
        #region Form Handlers

        #region -> CALLAZA_m_LoadForm
        /// <summary>
        /// CALLAZA_m_LoadForm
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            #region CALLAZA_m_LoadForm
            // Any exception during setup is shown in a message box, and the rest of the setup is
            // skipped.
            try
            {
                //Set form focus item
                CALLAZA_p_AddOn.CALLAZA_m_SetFormFocus(callaza_i_sFormName, CALLAZA_p_Items["CALLAZA_EFOCUS"]);

                // The title text comes from the language table with one key per variant; an
                // unknown code keeps the form's existing title.
                switch (callaza_i_sKodCiselnika)
                {
                    case "M":
                        CALLAZA_p_SboForm.Title = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                            callaza_i_sFormName, "CALLAZA_m_LoadForm_07");
                        break;
                    case "P":
                        CALLAZA_p_SboForm.Title = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                            callaza_i_sFormName, "CALLAZA_m_LoadForm_08");
                        break;
                    case "D":
                        CALLAZA_p_SboForm.Title = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                            callaza_i_sFormName, "CALLAZA_m_LoadForm_09");
                        break;
                }
                // Record browsing is tied to the CALLAZA_EDE item.
                CALLAZA_p_SboForm.DataBrowser.BrowseBy = "CALLAZA_EDE";
                //Matrix
                callaza_i_sboItemMatrix = CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrix);
                // The matrix references are cached here for every later method; they stay null
                // until this line runs.
                callaza_i_sboMatrix = (Matrix)(callaza_i_sboItemMatrix.Specific);
                //Set valid values
                CALLAZA_m_SetItemValidValuesDB((ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CCEN").Specific,
                    callaza_i_sSelectVV_CC, false);
                // Valid values for the CALLAZA_CCEN combo and the U_WELRILIO_AM column come from
                // the two VV templates. An empty pair is added to the column so a row can hold no
                // currency, which CALLAZA_m_CompleteITM1 writes when a price is 0.
                CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "U_WELRILIO_AM",
                    callaza_i_sSelectVV_AM, false);
                callaza_i_sboMatrix.Columns.Item("U_WELRILIO_AM").ValidValues.Add("", "");
                //Get SAP Price & Percent accuracy
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PriceAccuracy", ref callaza_i_sPriceDec);
                // Both accuracy values must be read before any template that uses placeholders 7
                // or 8 runs.
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PercentageAccuracy", ref callaza_i_sPercentDec);
                //Get DBDataSourcePREC
                callaza_i_sboDBDataSourcePREC = CALLAZA_p_SboForm.DataSources.DBDataSources.Item("@" + callaza_i_sUDO);
                // Header and lines data sources, named from the object code with and without the
                // "1" suffix.
                callaza_i_sboDBDataSourcePREC1 = CALLAZA_p_SboForm.DataSources.DBDataSources.Item("@" + callaza_i_sUDO + "1");
                //Series & DocNum items
                callaza_i_sboItemSeries = CALLAZA_p_SboForm.Items.Item("CALLAZA_CSER");
                callaza_i_sboItemSeriesName = CALLAZA_p_SboForm.Items.Item("CALLAZA_ESERN");
                callaza_i_sboEditTextDocNum = (EditText)CALLAZA_p_SboForm.Items.Item("CALLAZA_EDN").Specific;
                callaza_i_sboComboBoxSeries = (ComboBox)(callaza_i_sboItemSeries.Specific);
                //Fill Series Combo Box
                callaza_i_sboComboBoxSeries.ValidValues.LoadSeries(callaza_i_sUDO, BoSeriesMode.sf_Add);
                // The series combo is filled for add mode and its values are remembered, so series
                // codes returned by SQL can be checked against what the user could pick.
                ValidValues oValidValues = callaza_i_sboComboBoxSeries.ValidValues;
                if (oValidValues.Count > 0)
                {
                    foreach (ValidValue oValidValue in oValidValues)
                    {
                        callaza_i_alSeries.Add(oValidValue.Value);
                    }
                }
                //Update OSCN
                if (callaza_i_sKodCiselnika == "M")
                {
                    // Variant "M" runs the OSCN update statement and sets up the OSCN
                    // choose-from-list layout each time the form loads.
                    CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_i_sSelectUpdateOSCN);
                    CALLAZA_m_ArrangeCFL_OSCN();
                }
                //Standard add mode handling;
                if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_i_sErrMsg))
                {
                    // When the demo check passes, the form opens in add mode.
                    CALLAZA_m_AddFormInit();
                }
                else
                {
                    // Otherwise the message is shown and the newest document of this variant is
                    // opened read-only.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    // Placeholder 1 is the variant code.
                    string sSelect = callaza_i_sSelectLastDocEntry.Replace("callaza_parameter1", callaza_i_sKodCiselnika);
                    string sDocEntry = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);
                    // An empty result or "0" means there is no stored document.
                    if (sDocEntry != "" && sDocEntry != "0")
                    {
                        SAPbouiCOM.Conditions oCnds = new Conditions();
                        SAPbouiCOM.Condition oCnd = oCnds.Add();
                        oCnd.Alias = "DocEntry";
                        oCnd.Operation = BoConditionOperation.co_EQUAL;
                        oCnd.CondVal = sDocEntry;
                        // The header and lines data sources are queried separately by the same
                        // DocEntry, and then the matrix is loaded from the lines source.
                        callaza_i_sboDBDataSourcePREC.Query(oCnds);
                        //Query PREC1
                        oCnds = new Conditions();
                        oCnd = oCnds.Add();
                        oCnd.Alias = "DocEntry";
                        oCnd.Operation = BoConditionOperation.co_EQUAL;
                        oCnd.CondVal = sDocEntry;
                        callaza_i_sboDBDataSourcePREC1.Query(oCnds);
                        callaza_i_sboMatrix.LoadFromDataSource();
                        if (!CALLAZA_p_SboForm.Selected)
                        {
                            CALLAZA_p_SboForm.Select();
                        }
                        // Shows the loaded record in the read-only view.
                        CALLAZA_m_FindReset(2);
                     }
                    else
                    {
                        if (!CALLAZA_p_SboForm.Selected)
                        {
                            CALLAZA_p_SboForm.Select();
                        }
                        // With no stored document, the form is selected and menu item "1281" is
                        // activated.
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("1281");                    
                    }
                }
            }
            catch (Exception e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "OK", "", "");
            }
            #endregion
        }
        #endregion

        #region -> CALLAZA_m_ManageSeries
        /// <summary>
        /// CALLAZA_m_ManageSeries
        /// </summary>
        private string CALLAZA_m_ManageSeries(out string callaza_a_sErrorMessage)
        {
            #region CALLAZA_m_ManageSeries
            // Picks a series for the document: the user's default series if the combo offers it,
            // otherwise the first offered series from the any-series query. It returns the code,
            // or an empty string plus a message naming the object when neither matches.
            string sRetVal = "";
            callaza_a_sErrorMessage = "";
            DataTable oDT = null;
            try
            {
                //Get default series code
                string sSelect = callaza_i_sSelectDefaultSeries.Replace("callaza_parameter1", callaza_i_sUDO);
                // Placeholder 1 is the object code and placeholder 2 is the user signature.
                sSelect = sSelect.Replace("callaza_parameter2", CALLAZA_p_SboCompany.UserSignature.ToString());
                string sSeriesCode = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);
                // A default series the combo does not list is discarded, so the any-series
                // fallback runs.
                if (sSeriesCode != "" && !callaza_i_alSeries.Contains(sSeriesCode)) sSeriesCode = "";
                //Try any
                if (sSeriesCode == "")
                {
                    sSelect = callaza_i_sSelectAnySeries.Replace("callaza_parameter1", callaza_i_sUDO); 
                    oDT = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);
                    // Rows are scanned in query order, and the first code the combo lists wins.
                    if (oDT != null && oDT.Rows.Count > 0)
                    {
                        foreach (DataRow oRow in oDT.Rows)
                        {
                            if (callaza_i_alSeries.Contains(oRow[0].ToString()))
                            {
                                sSeriesCode = oRow[0].ToString();
                                break;
                            }
                        }
                        
                    }
                }
                // No usable series: the message gets the object's name appended in brackets on a
                // new line.
                if (sSeriesCode == "")
                {
                    sSelect = callaza_i_sSelectObjectName.Replace("callaza_parameter", callaza_i_sUDO);
                    string sObjectName = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);
                    callaza_a_sErrorMessage = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                        callaza_i_sFormName, "CALLAZA_m_ManageSeries_01");
                    callaza_a_sErrorMessage = callaza_a_sErrorMessage + "\n (" + sObjectName + ")";
                }
                if (sSeriesCode != "")
                {
                    // The chosen code is written into the series combo and returned.
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CSER", sSeriesCode);
                    sRetVal = sSeriesCode;
                }
            }
            catch (Exception e)
            {
                callaza_a_sErrorMessage = e.Message;
            }
            finally
            {
                // oDT stays null when the fallback query did not run; the release call receives it
                // either way.
                CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(oDT);
            }
            return sRetVal;
            #endregion
        }
        #endregion

        #region -> CALLAZA_m_HandleSeries
        /// <summary>
        /// CALLAZA_m_HandleSeries
        /// </summary>
        private void CALLAZA_m_HandleSeries(ItemEvent pVal)
        {
            #region CALLAZA_m_HandleSeries
            try
            {
                //Read selected valid value from combobox
                string sSelectedVV = callaza_i_sboComboBoxSeries.Selected.Value;
                // The next number for the selected series comes from the form's business object. A
                // combo with no selection throws and shows the series error message.
                int iCode = CALLAZA_p_SboForm.BusinessObject.GetNextSerialNumber(sSelectedVV, callaza_i_sUDO);
                callaza_i_sboEditTextDocNum.String = iCode.ToString();
                // The number is shown in CALLAZA_EDN and cached for the header.
                callaza_i_htHeadItems["CALLAZA_EDN"] = iCode.ToString();
            }
            catch (Exception e)
            {
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                    callaza_i_sFormName, "CALLAZA_m_HandleSeries_01");
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + e.Message, 1, "", "", "");
            }
            #endregion
        }
        #endregion

        #region -> CALLAZA_m_HandleCombo
        /// <summary>
        /// CALLAZA_m_HandleCombo
        /// </summary>
        private void CALLAZA_m_HandleCombo(ItemEvent pVal)
        {
            #region CALLAZA_m_HandleCombo
            try
            {
                // Only called from the combo handler in add mode.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_CSER":
                        if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
                        {
                            CALLAZA_m_HandleSeries(pVal);
                        }
                        break;
                    case "CALLAZA_CTYP":
                        // A change of CALLAZA_CTYP selects the series again; an empty result shows
                        // the message set by CALLAZA_m_ManageSeries.
                        if (CALLAZA_m_ManageSeries(out callaza_i_sErrMsg) == "")
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                        break;
                    case "CALLAZA_CCEN":
                        // CALLAZA_CCEN is cached, and CALLAZA_m_Continue is tried, which may lock
                        // the header and unlock the matrix.
                        if (pVal.ItemChanged && pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
                        {
                            callaza_i_htHeadItems[pVal.ItemUID] = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(
                                            CALLAZA_p_SboForm, pVal.ItemUID).ToString();
                            CALLAZA_m_Continue();
                        }
                        break;
                    case "CALLAZA_CTD":
                        // A new document type is cached and clears the chosen document fields, so
                        // a document of the old type cannot stay selected.
                        if (pVal.ItemChanged && pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
                        {
                            callaza_i_htHeadItems[pVal.ItemUID] = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(
                                            CALLAZA_p_SboForm, pVal.ItemUID).ToString();
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ECDNX", "");
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ECDN", "");
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ECDE", "");
                            switch (callaza_i_htHeadItems[pVal.ItemUID].ToString())
                            {
                                case "18":
                                    // Each type keeps its own cached list, and CALLAZA_ECDNX is
                                    // rebound to it. Passing the cached reference lets
                                    // CALLAZA_m_SetCFL_ItemX reuse an existing list instead of
                                    // rewriting its condition.
                                    callaza_i_sboCFL_Doc18 = CALLAZA_m_SetCFL_ItemX(CALLAZA_p_SboForm, "CALLAZA_ECDNX", "CALLAZA_CFL_Doc18",
                                        callaza_i_htHeadItems[pVal.ItemUID].ToString(),
                                        "DocNum", BoConditionOperation.co_NOT_NULL, "", callaza_i_sboCFL_Doc18);
                                    break;
                                case "20":
                                    callaza_i_sboCFL_Doc20 = CALLAZA_m_SetCFL_ItemX(CALLAZA_p_SboForm, "CALLAZA_ECDNX", "CALLAZA_CFL_Doc20",
                                        callaza_i_htHeadItems[pVal.ItemUID].ToString(),
                                        "DocNum", BoConditionOperation.co_NOT_NULL, "", callaza_i_sboCFL_Doc20);
                                    break;
                                case "23":
                                    callaza_i_sboCFL_Doc23 = CALLAZA_m_SetCFL_ItemX(CALLAZA_p_SboForm, "CALLAZA_ECDNX", "CALLAZA_CFL_Doc23",
                                        callaza_i_htHeadItems[pVal.ItemUID].ToString(),
                                        "DocNum", BoConditionOperation.co_NOT_NULL, "", callaza_i_sboCFL_Doc23);
                                    break;
                            }
                            // Focus moves to CALLAZA_ECDNX; other type values leave its previous
                            // binding in place.
                            CALLAZA_p_SboForm.ActiveItem = "CALLAZA_ECDNX";
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
            #endregion
        }
        #endregion
        #endregion

        #region Other Methods

        #region -> CALLAZA_m_AddFormInit
        /// <summary>
        /// CALLAZA_m_AddFormInit
        /// </summary>
        private void CALLAZA_m_AddFormInit()
        {
            #region CALLAZA_m_AddFormInit
            // Puts the form into a fresh add state, or into OK mode with a message when the demo
            // check fails.
            try
            {
                string sMessage = "";
                if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out sMessage))
                {
                    //Set AddMode
                    CALLAZA_p_SboForm.Freeze(true);
                    // Items, lists, columns and flags change while the form is frozen, and the
                    // freeze is lifted after focus is set.
                    CALLAZA_m_ModeAdd();
                    callaza_i_bUpdated = false;
                    CALLAZA_m_SetPane();
                    //Init all items in the collection
                    foreach (CALLAZA.Base.Form.CALLAZA_Item item in CALLAZA_p_Items)
                    {
                        // Every tracked item is emptied, changed flags are reset and additive
                        // values dropped before defaults are written.
                        item.CALLAZA_p_Value = "";
                    }
                    //Set items changed flag
                    CALLAZA_p_Items.CALLAZA_m_ResetItemsChangedProperty();
                    //Clear Additive Values Collection
                    CALLAZA_p_AdditiveValues.Clear();
                    //Disable write in sensitive user data sources and items
                    ArrayList alItemsDisabledWrite = new ArrayList();
                    // Four groups are built: items made read-only, items enabled for add, items
                    // enabled and mandatory, and mandatory matrix columns.
                    alItemsDisabledWrite.Add("CALLAZA_ESERN");
                    alItemsDisabledWrite.Add("CALLAZA_BTS");

                    ArrayList alItemsEnabledForAddSel = new ArrayList();
                    alItemsEnabledForAddSel.Add("CALLAZA_CSER");
                    alItemsEnabledForAddSel.Add("CALLAZA_EDAT");
                    alItemsEnabledForAddSel.Add("CALLAZA_CCEN");

                    ArrayList alItemsEnabledForAdd = new ArrayList();
                    alItemsEnabledForAdd.Add("CALLAZA_CTYP");
                    alItemsEnabledForAdd.Add("CALLAZA_EDAT");
                    alItemsEnabledForAdd.Add("CALLAZA_CCEN");

                    // This is the same list object, not a copy, so items the variant switch adds
                    // to alItemsEnabledForAdd also become mandatory.
                    ArrayList alItemsMandatoryForAdd = alItemsEnabledForAdd;
                    // U_WELRILIO_IC and U_WELRILIO_IN are the mandatory columns that
                    // CALLAZA_m_TestMandatoryColumnsU later checks.
                    ArrayList alColumnsMandatory = new ArrayList();
                    alColumnsMandatory.Add("U_WELRILIO_IC");
                    alColumnsMandatory.Add("U_WELRILIO_IN");

                    //Init variables
                    callaza_i_htHeadItems.Clear();
                    // Every header key used by the SQL templates is created here with an empty
                    // value. A read of a missing key would return null, and the ToString calls on
                    // it would throw.
                    callaza_i_htHeadItems.Add("CALLAZA_EDN", "");
                    callaza_i_htHeadItems.Add("CALLAZA_EDAT", "");
                    callaza_i_htHeadItems.Add("CALLAZA_CCEN", "");
                    callaza_i_htHeadItems.Add("CALLAZA_CTD", "");
                    callaza_i_htHeadItems.Add("CALLAZA_ECDN", "");
                    callaza_i_htHeadItems.Add("CALLAZA_ECDE", "");
                    callaza_i_htHeadItems.Add("CALLAZA_EDOD", "");
                    callaza_i_htHeadItems.Add("CALLAZA_EDDO", "");

                    ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("U_WELRILIO_AC")).Editable = true;
                    ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("U_WELRILIO_AM")).Editable = true;

                    //Based on the form type, enable and disable controls
                    switch (callaza_i_sKodCiselnika)
                    {
                        // Variant "M": item "6" starts disabled and item "5" enabled,
                        // U_WELRILIO_EA becomes editable and fills rows, Col1 cannot be changed,
                        // DC and Col4 are hidden, and the EA list is bound to its column.
                        case "M":
                            alItemsDisabledWrite.Add("6");
                            alItemsEnabledForAddSel.Add("5");
                            ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("U_WELRILIO_IC")).Editable = false;
                            ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("U_WELRILIO_EA")).Editable = true;
                            ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("Col1")).Editable = false;
                            ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("U_WELRILIO_DC")).Visible = false;
                            ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("Col4")).Visible = false;
                            ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("U_WELRILIO_PC")).TitleObject.Caption =
                                CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName,
                                "CALLAZA_m_LoadForm_01");
                            ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("U_WELRILIO_PC")).Description =
                                CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName,
                                "CALLAZA_m_LoadForm_04");
                            ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("U_WELRILIO_PM")).Description =
                                CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName,
                                "CALLAZA_m_LoadForm_10");
                            //CFLs
                            callaza_i_sboCFL_EA = CALLAZA_m_SetCFL_Column(CALLAZA_p_SboForm, callaza_i_sMatrix, "U_WELRILIO_EA",
                                "CALLAZA_CFL_EA", "73", "Substitute", BoConditionOperation.co_NOT_NULL, "");
                            // No default button in variant "M" while adding.
                            CALLAZA_p_SboForm.DefButton = "";
                            break;
                        // Variant "P": the document type and document fields become enabled and
                        // mandatory, CALLAZA_ECDNX takes the place of CALLAZA_ECDN, and all line
                        // columns except price and currency stay read-only.
                        case "P":
                            alItemsEnabledForAddSel.Add("CALLAZA_CTD");
                            alItemsEnabledForAddSel.Add("CALLAZA_ECDN");
                            alItemsEnabledForAddSel.Add("CALLAZA_ECDE");
                            alItemsEnabledForAddSel.Add("CALLAZA_ECDNX");
                            alItemsEnabledForAdd.Add("CALLAZA_CTD");
                            alItemsEnabledForAdd.Add("CALLAZA_ECDN");
                            alItemsEnabledForAdd.Add("CALLAZA_ECDE");
                            CALLAZA_p_SboForm.Items.Item("CALLAZA_ECDN").Visible = false;
                            CALLAZA_p_SboForm.Items.Item("CALLAZA_ECDNX").Visible = true;
                            ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("U_WELRILIO_IC")).Editable = false;
                            ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("U_WELRILIO_EA")).Editable = false;
                            ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("Col1")).Editable = false;
                            ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("U_WELRILIO_DC")).Visible = false;
                            ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("Col4")).Visible = false;
                            ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("U_WELRILIO_PC")).TitleObject.Caption =
                                CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName,
                                "CALLAZA_m_LoadForm_02");
                            ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("U_WELRILIO_PC")).Description =
                                CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName,
                                "CALLAZA_m_LoadForm_05");
                            ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("U_WELRILIO_PM")).Description =
                                CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName,
                                "CALLAZA_m_LoadForm_11");
                            // Item "1" is the default button for "P" and "D".
                            CALLAZA_p_SboForm.DefButton = "1";
                            break;
                        // Variant "D": the two extra date items and their labels appear and become
                        // mandatory, Col1 becomes editable as the row checkbox that
                        // CALLAZA_m_CompleteITM1 reads, and DC and Col4 are shown.
                        case "D":
                            alItemsEnabledForAddSel.Add("CALLAZA_EDOD");
                            alItemsEnabledForAddSel.Add("CALLAZA_EDDO");
                            alItemsEnabledForAdd.Add("CALLAZA_EDOD");
                            alItemsEnabledForAdd.Add("CALLAZA_EDDO");
                            ((SAPbouiCOM.Item)CALLAZA_p_Items["CALLAZA_EDOD"].CALLAZA_p_SboItem).Visible = true;
                            ((SAPbouiCOM.Item)CALLAZA_p_Items["CALLAZA_EDDO"].CALLAZA_p_SboItem).Visible = true;
                            ((SAPbouiCOM.Item)CALLAZA_p_Items["CALLAZA_LDOD"].CALLAZA_p_SboItem).Visible = true;
                            ((SAPbouiCOM.Item)CALLAZA_p_Items["CALLAZA_LDDO"].CALLAZA_p_SboItem).Visible = true;
                            ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("U_WELRILIO_IC")).Editable = false;
                            ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("U_WELRILIO_EA")).Editable = false;
                            ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("Col1")).Editable = true;
                            ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("U_WELRILIO_DC")).Visible = true;
                            ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("Col4")).Visible = true;
                            ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("U_WELRILIO_PC")).TitleObject.Caption =
                                CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName,
                                "CALLAZA_m_LoadForm_03");
                            ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("U_WELRILIO_PC")).Description =
                                CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName,
                                "CALLAZA_m_LoadForm_06");
                            ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("U_WELRILIO_PM")).Description =
                                CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName,
                                "CALLAZA_m_LoadForm_12");
                            CALLAZA_p_SboForm.DefButton = "1";
                            break;
                    }
                    // Mandatory marks are set from the lists built above; read-only items are
                    // disabled before the add items are enabled.
                    CALLAZA_p_Bussiness.CALLAZA_m_SetMandatoryItems(CALLAZA_p_SboForm, alItemsMandatoryForAdd);
                    CALLAZA_p_Bussiness.CALLAZA_m_SetMandatoryColumns(CALLAZA_p_SboForm, callaza_i_sMatrix, alColumnsMandatory);
                    CALLAZA_m_SwitchItemsEnable(alItemsDisabledWrite, false);
                    CALLAZA_m_SwitchItemsEnable(alItemsEnabledForAddSel, true);
                    //Set series visible
                    callaza_i_sboItemSeries.Visible = true;
                    // Add mode shows the series combo and hides the series name; the read-only
                    // view reverses this.
                    callaza_i_sboItemSeriesName.Visible = false;
                    // CALLAZA_CTYP receives the variant code and CALLAZA_EDAT today's date.
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CTYP", callaza_i_sKodCiselnika);
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDAT", CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSAP());
                    // The matrix is emptied and the LineId counter restarted at 0.
                    callaza_i_sboMatrix.Clear();
                    callaza_i_iMatrixMaxId = 0;
                    CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeSingle(CALLAZA_p_SboForm, callaza_i_sMatrix);
                    callaza_i_sboMatrix.AutoResizeColumns();
                    // The matrix stays disabled until CALLAZA_m_Continue finds the header
                    // complete.
                    CALLAZA_m_SwitchMatrixEnable(callaza_i_sMatrix, false);
                    if (!CALLAZA_p_SboForm.Selected)
                    {
                        CALLAZA_p_SboForm.Select();
                    }
                    // Focus starts on CALLAZA_CCEN, the first header value every variant needs.
                    CALLAZA_p_SboForm.ActiveItem = "CALLAZA_CCEN";
                    // Clears the header cache values and all find, move and list flags.
                    CALLAZA_m_ResetVariables(true);
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboForm.Update();
                    CALLAZA_m_SwitchToolBarIcons(true, false, true, true, true, true);
                }
                else
                {
                    // On a failed demo check the toolbar is set the same way, but the form goes to
                    // OK mode instead of add mode.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", "");
                    CALLAZA_m_SwitchToolBarIcons(true, false, true, true, true, true);
                    CALLAZA_m_ModeOk();
                }
                // Change tracking is armed again, and the lines data source is emptied, whether or
                // not add mode was set.
                callaza_i_bDataAdded = false;
                callaza_i_bDataAddStart = true;
                callaza_i_sboDBDataSourcePREC1.Clear();
            }
            catch (Exception e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.ToString(), 1, "", "", "");
            }
            #endregion
        }
        #endregion

        #region -> CALLAZA_m_ResetVariables
        /// <summary>
        /// CALLAZA_m_ResetVariables
        /// </summary>
        private void CALLAZA_m_ResetVariables(bool callaza_a_bAdd)
        {
            // With true, only the header cache is emptied. With false, all tracked items except
            // the series name are emptied, the cache is refilled from the form (dates as SQL
            // text), and the cached document lists are dropped; both paths then clear the shared
            // flags.
            if (callaza_a_bAdd)
            {
                callaza_i_htHeadItems["CALLAZA_EDN"] = "";
                callaza_i_htHeadItems["CALLAZA_EDAT"] = "";
                callaza_i_htHeadItems["CALLAZA_CCEN"] = "";
                callaza_i_htHeadItems["CALLAZA_CTD"] = "";
                callaza_i_htHeadItems["CALLAZA_ECDN"] = "";
                callaza_i_htHeadItems["CALLAZA_ECDE"] = "";
                callaza_i_htHeadItems["CALLAZA_EDOD"] = "";
                callaza_i_htHeadItems["CALLAZA_EDDO"] = "";
            }
            else
            {
                callaza_i_bUpdated = false;
                //Init all items in the collection
                foreach (CALLAZA.Base.Form.CALLAZA_Item item in CALLAZA_p_Items)
                {
                    // callaza_a_bAdd is false in this branch, so the test only keeps
                    // CALLAZA_ESERN.
                    if (item.CALLAZA_p_ItemUID != "CALLAZA_ESERN" || callaza_a_bAdd)
                    {
                        item.CALLAZA_p_Value = "";
                    }
                }
                //Set items changed flag
                CALLAZA_p_Items.CALLAZA_m_ResetItemsChangedProperty();
                //Clear Additive Values Collection
                CALLAZA_p_AdditiveValues.Clear();
                // The cache is refilled after the items are reset, so it holds the values just
                // loaded onto the form.
                callaza_i_htHeadItems["CALLAZA_EDN"] = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(
                    CALLAZA_p_SboForm, "CALLAZA_EDN").ToString();
                callaza_i_htHeadItems["CALLAZA_EDAT"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(
                    CALLAZA_p_SboForm, "CALLAZA_EDAT").ToString(), false, CALLAZA_p_SboCompany);
                callaza_i_htHeadItems["CALLAZA_CCEN"] = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(
                    CALLAZA_p_SboForm, "CALLAZA_CCEN").ToString();
                callaza_i_htHeadItems["CALLAZA_CTD"] = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(
                    CALLAZA_p_SboForm, "CALLAZA_CTD").ToString();
                callaza_i_htHeadItems["CALLAZA_ECDN"] = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(
                    CALLAZA_p_SboForm, "CALLAZA_ECDN").ToString();
                callaza_i_htHeadItems["CALLAZA_ECDE"] = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(
                    CALLAZA_p_SboForm, "CALLAZA_ECDE").ToString();
                callaza_i_htHeadItems["CALLAZA_EDOD"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(
                    CALLAZA_p_SboForm, "CALLAZA_EDOD").ToString(), false, CALLAZA_p_SboCompany);
                callaza_i_htHeadItems["CALLAZA_EDDO"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(
                    CALLAZA_p_SboForm, "CALLAZA_EDDO").ToString(), false, CALLAZA_p_SboCompany);
                // Dropping the references makes CALLAZA_m_SetCFL_ItemX rewrite the condition of an
                // existing list the next time a document type is chosen.
                callaza_i_sboCFL_Doc18 = null;
                callaza_i_sboCFL_Doc20 = null;
                callaza_i_sboCFL_Doc23 = null;
            }
            // Shared tail: this form is unlinked as list caller, and the find, move and list state
            // is cleared.
            CALLAZA_p_CallerForm = null;
            callaza_i_bFindActivated = false;
            callaza_i_bFindSelected = false;
            callaza_i_bFindCanceled = false;
            callaza_i_bEndCFL = false;
            callaza_i_bMoveActivated = false;
            callaza_i_bMoveSelected = false;
            // Set on both paths, so a cancelled find right after this reset takes the add-mode
            // branch of CALLAZA_m_FindReset(3).
            callaza_i_bAddMode = true;
            callaza_i_iCFLRow = 0;
            callaza_i_sLastDocEntry = "";
        }
        #endregion

        #region -> CALLAZA_m_SetPane
        /// <summary>
        /// CALLAZA_m_SetPane
        /// </summary>
        private void CALLAZA_m_SetPane()
        {
            #region CALLAZA_m_SetPane
            // Pane level per variant: "M" 1, "P" 2, "D" 3; other codes leave the pane unchanged.
            switch (callaza_i_sKodCiselnika)
            {
                case "D":
                    CALLAZA_p_SboForm.PaneLevel = 3;
                    break;
                case "M":
                    CALLAZA_p_SboForm.PaneLevel = 1;
                    break;
                case "P":
                    CALLAZA_p_SboForm.PaneLevel = 2;
                    break;
            }
            #endregion
        }
        #endregion

        #region -> CALLAZA_m_FindReset
        /// <summary>
        /// CALLAZA_m_FindReset
        /// </summary>
        private void CALLAZA_m_FindReset(int callaza_a_iCode)
        {
            #region CALLAZA_m_FindReset
            //Init Items
            CALLAZA_m_SetPane();
            // Puts the form into its read-only view, then acts on the code: 0 starts a find or
            // loads a pending move target, 2 finishes a selection or add, and 3 handles a
            // cancelled find.
            CALLAZA_p_SboForm.DefButton = "1";
            CALLAZA_p_SboForm.ActiveItem = "CALLAZA_EFOCUS";
            // These header items are disabled for every variant; "P" adds its document fields
            // below.
            ArrayList alHeadItemsEnabled = new ArrayList();
            alHeadItemsEnabled.Add("CALLAZA_EDN");
            alHeadItemsEnabled.Add("CALLAZA_CSER");
            alHeadItemsEnabled.Add("CALLAZA_ESERN");
            alHeadItemsEnabled.Add("CALLAZA_EDAT");
            alHeadItemsEnabled.Add("CALLAZA_CCEN");
            switch (callaza_i_sKodCiselnika)
            {
                case "M":
                    // Variant "M" disables adding and deleting rows in the read-only view.
                    CALLAZA_m_SwitchItemEnable("5", false);
                    CALLAZA_m_SwitchItemEnable("6", false);
                    break;
                case "P":
                    // Variant "P" shows the plain CALLAZA_ECDN value instead of the list entry
                    // field.
                    alHeadItemsEnabled.Add("CALLAZA_CTD");
                    alHeadItemsEnabled.Add("CALLAZA_ECDN");
                    alHeadItemsEnabled.Add("CALLAZA_ECDE");
                    alHeadItemsEnabled.Add("CALLAZA_ECDNX");
                    ((SAPbouiCOM.Item)CALLAZA_p_Items["CALLAZA_ECDN"].CALLAZA_p_SboItem).Visible = true;
                    ((SAPbouiCOM.Item)CALLAZA_p_Items["CALLAZA_ECDNX"].CALLAZA_p_SboItem).Visible = false;
                    break;
                // Variant "D" hides its date range and makes Col1 read-only.
                case "D":
                    ((SAPbouiCOM.Item)CALLAZA_p_Items["CALLAZA_EDOD"].CALLAZA_p_SboItem).Visible = false;
                    ((SAPbouiCOM.Item)CALLAZA_p_Items["CALLAZA_EDDO"].CALLAZA_p_SboItem).Visible = false;
                    ((SAPbouiCOM.Item)CALLAZA_p_Items["CALLAZA_LDOD"].CALLAZA_p_SboItem).Visible = false;
                    ((SAPbouiCOM.Item)CALLAZA_p_Items["CALLAZA_LDDO"].CALLAZA_p_SboItem).Visible = false;
                    ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("Col1")).Editable = false;
                    break;
            }
            CALLAZA_m_SwitchItemsEnable(alHeadItemsEnabled, false);
            ((SAPbouiCOM.Item)CALLAZA_p_Items["CALLAZA_BTS"].CALLAZA_p_SboItem).Enabled = true;
            // The matrix is enabled so rows can be read and chosen, but the code, price, currency
            // and Col1 columns are made read-only.
            CALLAZA_m_SwitchMatrixEnable(callaza_i_sMatrix, true);
            ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("U_WELRILIO_EA")).Editable = false;
            ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("U_WELRILIO_AC")).Editable = false;
            ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("U_WELRILIO_AM")).Editable = false;
            ((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("Col1")).Editable = false;
            // In the read-only view the series combo is hidden behind the series name text.
            callaza_i_sboItemSeries.Enabled = false;
            callaza_i_sboItemSeries.Visible = false;
            callaza_i_sboItemSeriesName.Visible = true;

            switch (callaza_a_iCode)
            {
                case 0: //Search
                    // Plain find: find mode with the series combo visible and the variant code
                    // preset in CALLAZA_CTYP; change tracking is off while searching.
                    if (!callaza_i_bMoveActivated)
                    {
                        CALLAZA_p_SboForm.Freeze(true);
                        CALLAZA_m_ModeFind();
                        //Link to CFL
                        CALLAZA_p_CallerForm = this;
                        callaza_i_bFindActivated = true;
                        callaza_i_bDataAdded = false;
                        callaza_i_bDataAddStart = false;
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESERN", "");
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CTYP", callaza_i_sKodCiselnika);
                        callaza_i_sboItemSeries.Visible = true;
                        callaza_i_sboItemSeriesName.Visible = false;
                        CALLAZA_p_SboForm.Freeze(false);
                        CALLAZA_p_SboForm.Update();
                    }
                    else
                    {
                        // Move target: the header is queried by DocNum, its DocEntry is read from
                        // row 0, and the lines are queried by that entry. callaza_i_bMoveSelected
                        // tells the after-find handler to call this method with code 2.
                        callaza_i_bMoveActivated = false;
                        callaza_i_bMoveSelected = true;
                        CALLAZA_p_SboForm.Freeze(true);
                        CALLAZA_m_ModeFind();
                        //Link to CFL
                        CALLAZA_p_CallerForm = this;
                        callaza_i_bFindActivated = true;
                        callaza_i_bDataAdded = false;
                        callaza_i_bDataAddStart = false;
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESERN", "");
                        callaza_i_sboItemSeries.Visible = true;
                        callaza_i_sboItemSeriesName.Visible = false;                        
                        // The target DocNum is also written into CALLAZA_EDN, so the form shows
                        // the number being loaded.
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDN", callaza_i_sDocNum);
                        SAPbouiCOM.Conditions oCnds = new Conditions();
                        SAPbouiCOM.Condition oCnd = oCnds.Add();
                        oCnd.Alias = "DocNum";
                        oCnd.Operation = BoConditionOperation.co_EQUAL;
                        oCnd.CondVal = callaza_i_sDocNum;
                        callaza_i_sboDBDataSourcePREC.Query(oCnds);
                        string sDocEntry = callaza_i_sboDBDataSourcePREC.GetValue("DocEntry", 0);
                        //Query PREC1
                        oCnds = new Conditions();
                        oCnd = oCnds.Add();
                        oCnd.Alias = "DocEntry";
                        oCnd.Operation = BoConditionOperation.co_EQUAL;
                        oCnd.CondVal = sDocEntry;
                        callaza_i_sboDBDataSourcePREC1.Query(oCnds);

                        // The matrix takes its rows from the lines data source just queried.
                        callaza_i_sboMatrix.LoadFromDataSource();
                        callaza_i_bFindActivated = false;
                        callaza_i_bAddMode = false;
                        // The pending DocNum is used up here, so a later find starts again from
                        // the current record.
                        callaza_i_sDocNum = "";
                        CALLAZA_p_SboForm.Freeze(false);
                        CALLAZA_p_SboForm.Update();
                    }
                    break;
                // Code 2 fills the user items and matrix for the current DocEntry, switches to OK
                // mode, and refreshes the header cache from the form.
                case 2://Selected or AddMode after NOK for Add
                    //Unlink from CFL
                    CALLAZA_p_CallerForm = null;
                    callaza_i_bFindActivated = false;
                    callaza_i_bFindSelected = false;
                    callaza_i_bFindCanceled = false;
                    callaza_i_bMoveSelected = false;
                    callaza_i_bAddMode = false;
                    // Runs before CALLAZA_m_ResetVariables(false), so the cache is refilled from
                    // the values this step loads.
                    CALLAZA_m_SetUserItems();
                    CALLAZA_m_ResetVariables(false);
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboForm.Update();
                    break;
                // Code 3 clears the find flags without reloading anything.
                case 3://Canceld
                    //Unlink from CFL
                    CALLAZA_p_CallerForm = null;
                    callaza_i_bFindActivated = false;
                    callaza_i_bFindSelected = false;
                    callaza_i_bFindCanceled = false;
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboForm.Update();
                    // A DocNum captured before the find makes the next find load that record
                    // again.
                    if (callaza_i_sDocNum != "")
                    {
                        callaza_i_bMoveActivated = true;
                    }
                    // Menu item "1281" is activated, or "1282" when callaza_i_bAddMode is still
                    // set, which is then cleared.
                    if (!callaza_i_bAddMode)
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("1281");
                    }
                    else
                    {
                        callaza_i_bAddMode = false;
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("1282");
                    }
                    break;
            }
            // Toolbar icons are set for every code; the second one depends on the demo check.
            CALLAZA_m_SwitchToolBarIcons(true, CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness), true, true, true, true);
            #endregion
        }
        #endregion

        #region -> CALLAZA_m_SetUserItems
        /// <summary>
        /// CALLAZA_m_SetUserItems
        /// </summary>
        private void CALLAZA_m_SetUserItems()
        {
            #region CALLAZA_m_SetUserItems
            try
            {
                // Reads CALLAZA_EDE. With a value, the head SQL fills the user data source items
                // and the matrix is built for that entry; OK mode is set even when nothing is
                // found.
                string sDocEntry = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm,"CALLAZA_EDE").ToString();
                if (sDocEntry != "")
                {
                    // Placeholder substitution puts the DocEntry text straight into the head
                    // query.
                    DataTable oDataTable = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(
                        callaza_i_sSelectHeadOK.Replace("callaza_parameter", sDocEntry));
                    if (oDataTable.Rows.Count > 0)
                    {
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemsUserDataSources(CALLAZA_p_SboForm, oDataTable);
                        CALLAZA_m_SetMatrixOK(sDocEntry);
                    }
                }
                CALLAZA_m_ModeOk();
            }
            catch (Exception e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.ToString(), 1, "", "", "");
            }
            #endregion

        }
        #endregion

        #region -> CALLAZA_m_SetMatrixOK
        /// <summary>
        /// CALLAZA_m_SetMatrixOK
        /// </summary>
        private void CALLAZA_m_SetMatrixOK(string callaza_a_sKey)
        {
            #region CALLAZA_m_SetMatrixOK
            try
            {
                // Builds the matrix for a stored document; the lines template gets the key and the
                // price accuracy.
                string sSelect = callaza_i_sSelectLinesOKID.Replace("callaza_parameter", callaza_a_sKey);
                // The maximum stored LineId seeds the counter used when rows are added later.
                callaza_i_iMatrixMaxId = CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect));
                sSelect = callaza_i_sSelectLinesOK.Replace("callaza_parameter1", callaza_a_sKey);
                sSelect = sSelect.Replace("callaza_parameter2", callaza_i_sPriceDec);
                DataTable oDataTable = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);
                //Set matrix from other document
                if (callaza_i_sLastDocEntry != "")
                {
                    // Right after an add, the lines come from the lines data source queried by
                    // that DocEntry; the one-time entry is cleared once used.
                    CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSources(CALLAZA_p_SboForm, callaza_i_sboMatrix, callaza_i_sboDBDataSourcePREC1,
                        "DocEntry", BoConditionOperation.co_EQUAL, callaza_i_sLastDocEntry, "#", oDataTable);
                    callaza_i_sLastDocEntry = "";
                }
                else
                {
                    // Otherwise the matrix is filled from the query result through user data
                    // sources only.
                    CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixUserDataSources(CALLAZA_p_SboForm, callaza_i_sboMatrix, "#", oDataTable);
                }
            }
            catch (Exception e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
            #endregion

        }
        #endregion

        #region -> CALLAZA_m_AddEmptyMatrixRow
        /// <summary>
        /// CALLAZA_m_AddEmptyMatrixRow
        /// </summary>
        private void CALLAZA_m_AddEmptyMatrixRow(int callaza_a_iActiveItem)
        {
            #region CALLAZA_m_AddEmptyMatrixRow
            // Adds one row at the end and inserts a matching record at its zero-based index, so
            // the matrix and the lines data source keep the same length.
            callaza_i_sboMatrix.AddRow(1, -1);
            int iCount = callaza_i_sboMatrix.RowCount;
            callaza_i_sboDBDataSourcePREC1.InsertRecord(iCount - 1);
            // Outside add mode the counter loaded by CALLAZA_m_SetMatrixOK is incremented. In add
            // mode it is derived from the previous last row: after AddRow gives 4 rows, the LineId
            // of row 3 (say 3) gives 4, and a first row gets 1.
            if (CALLAZA_p_SboForm.Mode != BoFormMode.fm_ADD_MODE)
                {
                    callaza_i_iMatrixMaxId++;
                }
                else
                {
                    if (iCount > 1)
                    {
                        callaza_i_iMatrixMaxId = CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix,
                            "LineId", iCount - 1));
                    }
                    else
                    {
                        callaza_i_iMatrixMaxId = 0;
                    }
                    callaza_i_iMatrixMaxId++;
                }
                //Clear cell contents
                CALLAZA_p_SboForm.Freeze(true);
                // LineId gets the new counter; S_CALLAZA_AKT is set to Y and S_CALLAZA_ROZD and
                // S_CALLAZA_ZISK to 0 for the new row.
                Hashtable htGeneric = new Hashtable();
                htGeneric.Add("LineId", callaza_i_iMatrixMaxId);
                Hashtable htSpecific = new Hashtable();
                htSpecific.Add("S_CALLAZA_AKT", "Y");
                htSpecific.Add("S_CALLAZA_ROZD", "0");
                htSpecific.Add("S_CALLAZA_ZISK", "0");
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixRowFromDataSources(CALLAZA_p_SboForm, callaza_i_sboMatrix, callaza_i_sboDBDataSourcePREC1,
                    iCount, "#", htGeneric, htSpecific);
                // The matrix item is refreshed while still frozen, and the form is unfrozen
                // afterwards.
                callaza_i_sboItemMatrix.Update();
                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_SboForm.Update();
                // With 0, item "6" is disabled until this row is filled, the new row's
                // U_WELRILIO_EA cell is clicked, and this form is linked as list caller.
                switch (callaza_a_iActiveItem)
                {
                    case 0:
                        CALLAZA_p_SboForm.DefButton = "";
                        CALLAZA_m_SwitchItemEnable("6", false);
                        ((SAPbouiCOM.Cell)((SAPbouiCOM.Cells)((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("U_WELRILIO_EA")).Cells).Item(iCount)).Click(
                            BoCellClickType.ct_Regular, 0);
                        CALLAZA_p_CallerForm = this;
                        break;
                }
            #endregion
        }
        #endregion

        #region -> CALLAZA_m_DeleteMatrixRow
        /// <summary>
        /// CALLAZA_m_DeleteMatrixRow
        /// </summary>
        private void CALLAZA_m_DeleteMatrixRow()
        {
            #region CALLAZA_m_DeleteMatrixRow
            // Needs a row chosen via Col0; with none, the "_02" message is shown.
            if (callaza_i_iMatrixRow > 0)
            {
                try
                {
                    // A row without an item code cannot be deleted either, and shows the same
                    // message.
                    if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "U_WELRILIO_IC", callaza_i_iMatrixRow) != "")
                    {
                        int iButtonPressed;
                        bool bYes = false;
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                            callaza_i_sFormName, "CALLAZA_m_DeleteMatrixRow_01");
                        iButtonPressed = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2,
                            CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "");
                        // The row is deleted only when the first of the two buttons is pressed.
                        bYes = (iButtonPressed == 1);

                        if (bYes)
                        {
                            // Matrix rows are one-based and data source records zero-based, so
                            // deleting row 2 removes record 1.
                            callaza_i_sboMatrix.DeleteRow(callaza_i_iMatrixRow);
                            callaza_i_sboDBDataSourcePREC1.RemoveRecord(callaza_i_iMatrixRow - 1);
                            // Col0 holds the row number and is rewritten from the deleted position
                            // on: deleting row 2 of 4 renumbers the new rows 2 and 3.
                            for (int iCounter = callaza_i_iMatrixRow; iCounter <= callaza_i_sboMatrix.RowCount; iCounter++)
                            {
                                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_i_sboMatrix, "Col0", iCounter, iCounter.ToString());
                            }
                            callaza_i_sboItemMatrix.Update();
                            // Outside add mode a deletion switches the form into update mode so
                            // the change can be saved.
                            if (CALLAZA_p_SboForm.Mode != BoFormMode.fm_ADD_MODE)
                            {
                                CALLAZA_m_ModeUpdate();
                            }
                        }
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                            callaza_i_sFormName, "CALLAZA_m_DeleteMatrixRow_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
                catch (Exception e)
                {
                    // Errors are passed on; the item-press handler's empty catch absorbs them, and
                    // the selection reset below is then skipped.
                    throw e;
                }
            }
            else
            {
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                            callaza_i_sFormName, "CALLAZA_m_DeleteMatrixRow_02");
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
            // Every normal exit leaves no row chosen, so the next delete needs a new Col0 click.
            callaza_i_iMatrixRow = 0;
            callaza_i_sboMatrix.ClearSelections();
            #endregion
        }
        #endregion

        #region -> CALLAZA_m_Continue
        /// <summary>
        /// CALLAZA_m_Continue
        /// </summary>
        private void CALLAZA_m_Continue()
        {
            #region CALLAZA_m_Continue
            // Checks whether the header is complete while the matrix is still empty and then, per
            // variant, locks the header and fills or unlocks the matrix.
            bool bMandatory = true;
            try
            {
                // Once rows exist nothing happens, so a header change cannot refill a matrix that
                // already has rows.
                if (callaza_i_sboMatrix.RowCount == 0)
                {
                    // Series, CALLAZA_CCEN and date are needed by every variant.
                    bMandatory = bMandatory && CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, 
                        "CALLAZA_CSER").ToString() != "";
                    bMandatory = bMandatory && CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, 
                        "CALLAZA_CCEN").ToString() != "";
                    bMandatory = bMandatory && CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, 
                        "CALLAZA_EDAT").ToString() != "";
                    switch (callaza_i_sKodCiselnika)
                    {
                        case "M":
                            // For "M", CALLAZA_CCEN must also equal the cached value, so this only
                            // passes after the combo handler has stored the new value.
                            if (bMandatory && CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, 
                                "CALLAZA_CCEN").ToString() == callaza_i_htHeadItems["CALLAZA_CCEN"].ToString())
                            {
                                // The matrix is enabled for typed rows, CALLAZA_CCEN is locked,
                                // and item "6" becomes enabled and default.
                                CALLAZA_m_SwitchMatrixEnable(callaza_i_sMatrix, true);
                                CALLAZA_m_SwitchItemEnable("CALLAZA_CCEN", false);
                                CALLAZA_m_SwitchItemEnable("6", true);
                                CALLAZA_p_SboForm.DefButton = "6";
                            }
                            break;
                        case "P":
                            // For "P", a document type and both chosen document values are also
                            // needed.
                            if (bMandatory)
                            {
                                bMandatory = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, 
                                    "CALLAZA_CTD").ToString() != "";
                                bMandatory = bMandatory && CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm,
                                    "CALLAZA_ECDN").ToString() != "";
                                bMandatory = bMandatory && CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm,
                                    "CALLAZA_ECDE").ToString() != "";
                                if (bMandatory)
                                {
                                    CALLAZA_m_SwitchItemEnable("CALLAZA_CCEN", false);
                                    CALLAZA_m_SwitchItemEnable("CALLAZA_CTD", false);
                                    CALLAZA_m_SwitchItemEnable("CALLAZA_ECDN", false);
                                    CALLAZA_m_SwitchItemEnable("CALLAZA_ECDE", false);
                                    CALLAZA_p_SboForm.Items.Item("CALLAZA_ECDN").Visible = true;
                                    // The header is locked and the matrix is filled from the
                                    // chosen document's lines before it is enabled.
                                    CALLAZA_m_SetMatrixFromP();
                                    CALLAZA_m_SwitchMatrixEnable(callaza_i_sMatrix, true);
                                    //Link to CFL
                                    CALLAZA_p_CallerForm = this;
                                }
                            }
                            break;
                        case "D":
                            // For "D", both range dates are also needed.
                            if (bMandatory)
                            {
                                bMandatory = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, 
                                    "CALLAZA_EDOD").ToString() != "";
                                bMandatory = bMandatory && CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm,
                                    "CALLAZA_EDDO").ToString() != "";
                                if (bMandatory)
                                {
                                    CALLAZA_p_SboForm.ActiveItem = "CALLAZA_EDAT";
                                    CALLAZA_m_SwitchItemEnable("CALLAZA_CCEN", false);
                                    CALLAZA_m_SwitchItemEnable("CALLAZA_EDOD", false);
                                    CALLAZA_m_SwitchItemEnable("CALLAZA_EDDO", false);
                                    // The header is locked and the matrix is filled by the range
                                    // query before it is enabled.
                                    CALLAZA_m_SetMatrixFromD();
                                    CALLAZA_m_SwitchMatrixEnable(callaza_i_sMatrix, true);
                                }
                            }
                            break;
                    }
                }
             }
            catch (Exception e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
            #endregion
        }
        #endregion

        #region -> CALLAZA_m_ComputeRozdZisk
        /// <summary>
        /// CALLAZA_m_ComputeRozdZisk
        /// </summary>
        private void CALLAZA_m_ComputeRozdZisk(decimal callaza_a_dOldPrice, decimal callaza_a_dNewPrice, 
            out decimal callaza_a_dRozd, out decimal callaza_a_dZisk)
        {
            #region CALLAZA_m_ComputeRozdZisk
            // Rozd is the new price minus the old price; Zisk is that difference as a percent of
            // the new price, rounded to the percent accuracy.
            callaza_a_dRozd = callaza_a_dNewPrice - callaza_a_dOldPrice;
            // Both zero gives 0; a new price of 0 with any old price gives -100 and avoids
            // dividing by zero.
            if (callaza_a_dNewPrice == 0 && callaza_a_dOldPrice == 0)
            {
                callaza_a_dZisk = 0;
            }
            else if (callaza_a_dNewPrice == 0)
            {
                callaza_a_dZisk = -100;
            }
            else
            {
                // Example: old 120 and new 100 give Rozd -20 and Zisk (-20 / 100) * 100 = -20.
                callaza_a_dZisk = ((callaza_a_dNewPrice - callaza_a_dOldPrice) / callaza_a_dNewPrice)* 100;
            }
            // The percent accuracy text is parsed as the number of decimals.
            callaza_a_dZisk = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(callaza_a_dZisk ,
                CALLAZA_m_ParseInt(callaza_i_sPercentDec));
            #endregion
        }
        #endregion

        #region -> CALLAZA_m_CompleteITM1
        /// <summary>
        /// CALLAZA_m_CompleteITM1
        /// </summary>
        private bool CALLAZA_m_CompleteITM1(out string callaza_a_sErrMessage)
        {
            #region CALLAZA_m_CompleteITM1
            // Drops unchecked rows, then runs the update template once per remaining row. It
            // returns true only when every row ran, and returns false with an empty message after
            // it has already shown its own message box.
            bool bRetVal = false;
            callaza_a_sErrMessage = "";
            //Returns false if an error happens, in this case callaza_a_sErrMessage is not empty.
            bool bResult = true;
            // Tracks whether this method holds the freeze, so it is released exactly once on every
            // path.
            bool bFreeze = false;
            try
            {
                CALLAZA_p_SboForm.Freeze(true);
                bFreeze = true;
                //Delete row not marked for execution - execution completed.
                SAPbouiCOM.CheckBox oCheckBox;
                // Rows are deleted from last to first, so the indexes still to be visited do not
                // shift.
                for (int iIdx = callaza_i_sboMatrix.RowCount; iIdx >= 1; iIdx--)
                {
                    oCheckBox = (SAPbouiCOM.CheckBox)((SAPbouiCOM.Cell)((SAPbouiCOM.Cells)((SAPbouiCOM.Column)
                        ((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("Col1")).Cells).Item(iIdx)).Specific;
                    // Col1 is read as a checkbox; an unchecked row is removed from both the matrix
                    // and the lines data source.
                    if (!oCheckBox.Checked)
                    {
                        bResult = CALLAZA_m_DeleteMatrixRow(iIdx, out callaza_a_sErrMessage);
                        if (!bResult) break;
                    }
                }
                if (bResult)
                {
                    // The counter becomes the remaining row count; with no rows left, a message is
                    // shown and false is returned.
                    callaza_i_iMatrixMaxId = callaza_i_sboMatrix.RowCount;
                    if (callaza_i_iMatrixMaxId > 0)
                    {
                        //Arlready effectuated sums.                   
                        string sSelect = callaza_i_sSelectUpdateITM1.Replace("callaza_parameter2",
                            callaza_i_htHeadItems["CALLAZA_CCEN"].ToString());
                        // Placeholder 2 (CALLAZA_CCEN) is set once; per row, 1 is the escaped item
                        // code, 3 the price in SQL number form, and 4 the escaped currency.
                        for (int iIdx = 1; iIdx <= callaza_i_sboMatrix.RowCount; iIdx++)
                        {
                            string sItemCode = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "U_WELRILIO_IC", iIdx);
                            string sAkcCena = CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(
                                callaza_i_sboMatrix, "U_WELRILIO_AC", iIdx));
                            decimal dAkcCena = CALLAZA_m_ParseDecimal(sAkcCena);
                            // A zero price clears the currency cell first, so the statement runs
                            // with an empty currency.
                            if (dAkcCena == 0)
                            {
                                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_i_sboMatrix, "U_WELRILIO_AM", iIdx, "");
                            }
                            string sMena = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "U_WELRILIO_AM", iIdx);
                            // A row runs when its price is 0 or it has a currency; a non-zero
                            // price without a currency stops the loop with a message.
                            if (dAkcCena == 0 || (dAkcCena != 0 && sMena != ""))
                            {
                                string sCommand = sSelect.Replace("callaza_parameter1", CALLAZA_m_EscapeSql(sItemCode));
                                sCommand = sCommand.Replace("callaza_parameter3", sAkcCena);
                                sCommand = sCommand.Replace("callaza_parameter4", CALLAZA_m_EscapeSql(sMena));
                                bResult = CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sCommand, out callaza_a_sErrMessage);
                                // The first failing statement stops the loop, and its message is
                                // returned so the caller can roll back.
                                if (!bResult) break;
                            }
                            else
                            {
                                bResult = false;
                                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                    callaza_i_sFormName, "CALLAZA_m_CompleteITM1_02");
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                break;
                            }
                        }
                        bRetVal = bResult;
                    }
                    else
                    {
                        // The freeze is lifted before the message box so the form is visible;
                        // clearing bFreeze stops the finally block from unfreezing again.
                        if (bFreeze)
                        {
                            CALLAZA_p_SboForm.Freeze(false);
                            CALLAZA_p_SboForm.Update();
                            bFreeze = false;
                        }
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                            callaza_i_sFormName, "CALLAZA_m_CompleteITM1_01");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
            }
            catch (Exception e)
            {
                callaza_a_sErrMessage = e.Message;
            }
            finally
            {
                // Any path that still holds the freeze releases it here.
                if (bFreeze)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboForm.Update();
                    bFreeze = false;
                }
            }
            return bRetVal;
            #endregion
        }
        #endregion

        #region -> CALLAZA_m_DeleteMatrixRow
        /// <summary>
        /// CALLAZA_m_DeleteMatrixRow
        /// </summary>
        private bool CALLAZA_m_DeleteMatrixRow(int callaza_a_iRow, out string callaza_a_sErrMessage)
        {
            #region CALLAZA_m_DeleteMatrixRow
            // Deletes matrix row callaza_a_iRow and record callaza_a_iRow - 1, renumbers Col0 from
            // there on, and reports an exception through the out message instead of throwing.
            bool bRetVal = true;
            callaza_a_sErrMessage = "";
            try
            {
                callaza_i_sboMatrix.DeleteRow(callaza_a_iRow);
                callaza_i_sboDBDataSourcePREC1.RemoveRecord(callaza_a_iRow - 1);
                for (int iCounter = callaza_a_iRow; iCounter <= callaza_i_sboMatrix.RowCount; iCounter++)
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_i_sboMatrix, 
                        "Col0", iCounter, iCounter.ToString());
                }
            }
            catch (Exception e)
            {
                bRetVal = false;
                callaza_a_sErrMessage = e.Message;
            }
            return bRetVal;
            #endregion
        }
        #endregion

        #region -> CALLAZA_m_RecordMove
        /// <summary>
        /// CALLAZA_m_RecordMove
        /// </summary>
        private void CALLAZA_m_RecordMove(string callaza_a_sMode)
        {
            #region CALLAZA_m_RecordMove
            try
            {
                // Looks up the target DocNum with this variant's navigation SQL. When one is found
                // it sets the move flag and activates menu item "1281", so
                // CALLAZA_m_RecordFind_BeforeActionTRUE and CALLAZA_m_FindReset(0) load that
                // DocNum directly.
                callaza_i_sDocNum = "";
                string sCurrentDocNum = callaza_i_sboDBDataSourcePREC.GetValue("DocNum", callaza_i_sboDBDataSourcePREC.Offset);
                // Nothing happens when the current header row has no DocNum.
                if (sCurrentDocNum != "")
                {
                    string sSelect = "";
                    // First and last use only the variant code; previous and next also take the
                    // current DocNum.
                    switch (callaza_a_sMode)
                    {
                        case "F":
                            sSelect = callaza_i_sSelectDocNumF.Replace("callaza_parameter1", callaza_i_sKodCiselnika);
                            break;
                        case "P":
                            sSelect = callaza_i_sSelectDocNumP.Replace("callaza_parameter1", callaza_i_sKodCiselnika);
                            sSelect = sSelect.Replace("callaza_parameter2", sCurrentDocNum);
                            break;
                        case "N":
                            sSelect = callaza_i_sSelectDocNumN.Replace("callaza_parameter1", callaza_i_sKodCiselnika);
                            sSelect = sSelect.Replace("callaza_parameter2", sCurrentDocNum);
                            break;
                        case "L":
                            sSelect = callaza_i_sSelectDocNumL.Replace("callaza_parameter1", callaza_i_sKodCiselnika);
                            break;
                    }
                    DataTable oDT = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);
                    string sMessage = "";
                    string sResult = "";
                    // The result has columns dn and er. With one row, its dn is used unless empty
                    // or "0"; with two rows, row 0 is preferred and row 1 is the fallback, keeping
                    // the er of the row used. Other row counts find nothing.
                    switch (oDT.Rows.Count)
                    {
                        case 1:
                            sMessage = oDT.Rows[0]["dn"].ToString();
                            sResult = oDT.Rows[0]["er"].ToString();
                            if (sMessage != "" && sMessage != "0")
                            {
                                callaza_i_sDocNum = sMessage;
                            }
                            break;
                        case 2:
                            sMessage = oDT.Rows[0]["dn"].ToString();
                            if (sMessage != "" && sMessage != "0")
                            {
                                callaza_i_sDocNum = sMessage;
                                sResult = oDT.Rows[0]["er"].ToString();
                            }
                            else
                            {
                                sMessage = oDT.Rows[1]["dn"].ToString();
                                if (sMessage != "" && sMessage != "0")
                                {
                                    callaza_i_sDocNum = sMessage;
                                    sResult = oDT.Rows[1]["er"].ToString();
                                }
                            }
                            break;
                    }
                    if (callaza_i_sDocNum != "")
                    {
                        callaza_i_bMoveActivated = true;
                        // An er value of "BOF" or "EOF" shows the business object's matching
                        // message as a warning; other values show nothing.
                        switch (sResult)
                        {
                            case "BOF":
                                sResult = CALLAZA_p_Bussiness.CALLAZA_p_MessageBOF;
                                break;
                            case "EOF":
                                sResult = CALLAZA_p_Bussiness.CALLAZA_p_MessageEOF;
                                break;
                            default:
                                sResult = "";
                                break;
                        }
                        if (sResult != "")
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(sResult,
                                BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                        }
                        // Change tracking is turned off before the find runs, so loading the
                        // record does not count as a change.
                        callaza_i_bDataAdded = false;
                        callaza_i_bDataAddStart = false;
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("1281");
                    }
                    else
                    {
                        // No target: an error text goes to the status bar, and the form stays on
                        // the current record.
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                            callaza_i_sFormName, "CALLAZA_m_RecordMove_01");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg,
                            BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Error);
                    }
                }
            }
            catch (Exception e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
            #endregion
        }
        #endregion

        #region -> CALLAZA_m_ArrangeCFL_OSCN
        /// <summary>
        /// CALLAZA_m_ArrangeCFL_OSCN
        /// </summary>
        private void CALLAZA_m_ArrangeCFL_OSCN()
        {
            #region CALLAZA_m_ArrangeCFL_OSCN
            // Creates or updates the DI API choose-from-list layout for the OSCN object with three
            // lines, reusing existing lines by index and adding a line only when it is missing.
            try
            {
                SAPbobsCOM.ChooseFromList oCFL = (SAPbobsCOM.ChooseFromList)
                    CALLAZA_p_SboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oChooseFromList);
                SAPbobsCOM.ChooseFromList_Lines oCFLL;
                //                "FieldNo" "DisplayedName" "ShowType" "VisualIndex"
                int iCode;
                int iIdx = 0;
                // iCode -1 marks a new layout to Add; 0 marks an existing one to Update.
                if (!oCFL.GetByKey("OSCN"))
                {
                    oCFL.ObjectName = "OSCN";
                    iCode = -1;
                }
                else
                {
                    iCode = 0;
                }
                oCFLL = oCFL.ChooseFromList_Lines;
                // A line is added only when the layout has fewer lines than the index, so later
                // runs overwrite the same three lines.
                if (oCFLL.Count <= iIdx)
                {
                    oCFLL.Add();
                }
                oCFLL.SetCurrentLine(iIdx);
                oCFLL.FieldNo = "2";
                oCFLL.DisplayedName = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                    callaza_i_sFormName, "CALLAZA_m_ArrangeCFL_OSCN_01");
                oCFLL.ShowType = SAPbobsCOM.BoYesNoEnum.tYES;
                oCFLL.VisualIndex = iIdx;
                iIdx++;
                if (oCFLL.Count <= iIdx)
                {
                    oCFLL.Add();
                }
                oCFLL.SetCurrentLine(iIdx);
                oCFLL.FieldNo = "U_WELRILIO_IC";
                oCFLL.DisplayedName = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                    callaza_i_sFormName, "CALLAZA_m_ArrangeCFL_OSCN_02");
                // The U_WELRILIO_IC field is listed but not shown; the other two fields are shown.
                oCFLL.ShowType = SAPbobsCOM.BoYesNoEnum.tNO;
                oCFLL.VisualIndex = iIdx;
                iIdx++;
                if (oCFLL.Count <= iIdx)
                {
                    oCFLL.Add();
                }
                oCFLL.SetCurrentLine(iIdx);
                oCFLL.FieldNo = "0";
                oCFLL.DisplayedName = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                    callaza_i_sFormName, "CALLAZA_m_ArrangeCFL_OSCN_03");
                oCFLL.ShowType = SAPbobsCOM.BoYesNoEnum.tYES;
                oCFLL.VisualIndex = iIdx;
                iIdx++;
                // Add or Update is chosen by the marker set when the layout was looked up.
                if (iCode < 0)
                {
                    iCode = oCFL.Add();
                }
                else
                {
                    iCode = oCFL.Update();
                }
                if (iCode != 0)
                {
                    // A non-zero return fetches the company's last error and shows its text.
                    CALLAZA_p_SboCompany.GetLastError(out iCode, out callaza_i_sErrMsg);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");

                }
            }
            catch (Exception e)
            {
                // Errors are passed on; CALLAZA_m_LoadForm catches them and shows them in a
                // message box.
                throw e;               
            }
            #endregion
        }
        #endregion

        #region -> CALLAZA_m_FillMatrixRowM
        /// <summary>
        /// CALLAZA_m_FillMatrixRowM
        /// </summary>
        private void CALLAZA_m_FillMatrixRowM(ref ItemEvent pVal)
        {
            #region CALLAZA_m_FillMatrixRowM
            // Fills a matrix row from the code typed in U_WELRILIO_EA. The code must match exactly
            // one entry; then the row is filled from the M_EA template the same way as the
            // choose-from-list path.
            bool bFrozen = false;
            try
            {
                bool bContinue = false;
                string sCode = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "U_WELRILIO_EA", pVal.Row);
                if (sCode != "")
                {
                    // CALLAZA_m_GetBarCodeDupl returns how many entries match: 1 continues, while
                    // 0 and more than 1 show different messages.
                    int iCount = CALLAZA_p_Bussiness.CALLAZA_m_GetBarCodeDupl(sCode);
                    switch (iCount)
                    {
                        case 1:
                            bContinue = true;
                            break;
                        case 0:
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                callaza_i_sFormName, "CALLAZA_m_FillMatrixRowM_01");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            break;
                        default:
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                callaza_i_sFormName, "CALLAZA_m_FillMatrixRowM_02");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            break;
                    }
                    if (bContinue)
                    {
                        CALLAZA_p_SboForm.Freeze(true);
                        bFrozen = true;
                        // Placeholders: 3 is the cached CALLAZA_CCEN, 7 and 8 the accuracies, 9
                        // the escaped code.
                        string sSelect = callaza_i_sSelectLinesAddFromM_EA.Replace("callaza_parameter3",
                            callaza_i_htHeadItems["CALLAZA_CCEN"].ToString());
                        sSelect = sSelect.Replace("callaza_parameter7", callaza_i_sPriceDec);
                        sSelect = sSelect.Replace("callaza_parameter8", callaza_i_sPercentDec);
                        sSelect = sSelect.Replace("callaza_parameter9", CALLAZA_m_EscapeSql(sCode));
                        DataTable oDT = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);
                        // Same save-offset, GetLineData, SetValue, SetLineData and restore
                        // sequence as the choose-from-list fill; row 2 is written at offset 1.
                        int iOffSet = callaza_i_sboDBDataSourcePREC1.Offset;
                        callaza_i_sboDBDataSourcePREC1.Offset = pVal.Row - 1; //Zero based indexing
                        callaza_i_sboMatrix.GetLineData(pVal.Row); //No Zero based indexing
                        // Here the item code comes from the query result instead of the selection,
                        // and a result with no rows throws into the catch below.
                        callaza_i_sboDBDataSourcePREC1.SetValue("U_WELRILIO_IC", pVal.Row - 1, oDT.Rows[0]["U_WELRILIO_IC"].ToString()); //Zero based indexing
                        callaza_i_sboDBDataSourcePREC1.SetValue("U_WELRILIO_IN", pVal.Row - 1, oDT.Rows[0]["U_WELRILIO_IN"].ToString()); //Zero based indexing
                        callaza_i_sboDBDataSourcePREC1.SetValue("U_WELRILIO_PC", pVal.Row - 1, oDT.Rows[0]["U_WELRILIO_PC"].ToString()); //Zero based indexing
                        callaza_i_sboDBDataSourcePREC1.SetValue("U_WELRILIO_DC", pVal.Row - 1, "0"); //Zero based indexing
                        callaza_i_sboDBDataSourcePREC1.SetValue("U_WELRILIO_PM", pVal.Row - 1, oDT.Rows[0]["U_WELRILIO_PM"].ToString()); //Zero based indexing
                        callaza_i_sboDBDataSourcePREC1.SetValue("U_WELRILIO_AC", pVal.Row - 1, oDT.Rows[0]["U_WELRILIO_AC"].ToString()); //Zero based indexing                                        
                        // An empty currency falls back to the local currency.
                        if (oDT.Rows[0]["U_WELRILIO_AM"].ToString() == "")
                        {
                            callaza_i_sboDBDataSourcePREC1.SetValue("U_WELRILIO_AM", pVal.Row - 1, CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency); //Zero based indexing                                      
                        }
                        else
                        {
                            callaza_i_sboDBDataSourcePREC1.SetValue("U_WELRILIO_AM", pVal.Row - 1, oDT.Rows[0]["U_WELRILIO_AM"].ToString()); //Zero based indexing
                        }
                        callaza_i_sboDBDataSourcePREC1.SetValue("U_WELRILIO_TS", pVal.Row - 1, "Y"); //Zero based indexing
                        callaza_i_sboDBDataSourcePREC1.SetValue("U_WELRILIO_PS", pVal.Row - 1, "1"); //Zero based indexing
                        callaza_i_sboDBDataSourcePREC1.SetValue("U_WELRILIO_EA", pVal.Row - 1, sCode); //Zero based indexing
                        // The user data source columns are set the same way as in the
                        // choose-from-list fill before SetLineData.
                        CALLAZA_p_SboForm.DataSources.UserDataSources.Item(callaza_i_sboMatrix.Columns.Item("Col1").DataBind.Alias).ValueEx = "Y";
                        CALLAZA_p_SboForm.DataSources.UserDataSources.Item(callaza_i_sboMatrix.Columns.Item("Col2").DataBind.Alias).ValueEx = oDT.Rows[0]["S_CALLAZA_ROZD"].ToString();
                        CALLAZA_p_SboForm.DataSources.UserDataSources.Item(callaza_i_sboMatrix.Columns.Item("Col3").DataBind.Alias).ValueEx = oDT.Rows[0]["S_CALLAZA_ZISK"].ToString();
                        CALLAZA_p_SboForm.DataSources.UserDataSources.Item(callaza_i_sboMatrix.Columns.Item("Col4").DataBind.Alias).ValueEx = "0";
                        callaza_i_sboMatrix.SetLineData(pVal.Row);
                        callaza_i_sboDBDataSourcePREC1.Offset = iOffSet;
                        //Move to U_WELRILIO_AC and enable the add row button.
                        ((SAPbouiCOM.Cell)((SAPbouiCOM.Cells)((SAPbouiCOM.Column)((SAPbouiCOM.Columns)callaza_i_sboMatrix.Columns).Item("U_WELRILIO_AC")).Cells).Item(pVal.Row)).Click(
                            BoCellClickType.ct_Regular, 0);
                        // Focus goes to the price cell, and item "6" becomes enabled and default
                        // so the next row can be added.
                        CALLAZA_m_SwitchItemEnable("6", true);
                        CALLAZA_p_SboForm.DefButton = "6";
                        CALLAZA_p_SboForm.Freeze(false);
                        bFrozen = false;
                        CALLAZA_p_SboForm.Update();
                    }
                    else
                    {
                        // An unusable code is cleared from the cell, and a TAB moves on.
                        CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_i_sboMatrix, "U_WELRILIO_EA", pVal.Row, "");
                        CALLAZA_p_SboApplication.SendKeys("{TAB}");
                    }
                }
            }
            catch (Exception e)
            {
                // The freeze is released before the message, and the exception is then raised
                // again to the key handler.
                if (bFrozen)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboForm.Update();
                }
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
                throw e;
            }
            #endregion
        }
        #endregion

        #region -> CALLAZA_m_SetMatrixFromP
        /// <summary>
        /// CALLAZA_m_SetMatrixFromP
        /// </summary>
        private void CALLAZA_m_SetMatrixFromP()
        {
            #region CALLAZA_m_SetMatrixFromP
            // Fills the matrix in variant "P" from the lines of the document chosen in the header.
            bool bLocked = false;
            try
            {
                string sTable = "";
                // Document type 18, 20 or 23 chooses PCH1, PDN1 or QUT1 as placeholder 1; any
                // other value leaves it empty.
                switch (callaza_i_htHeadItems["CALLAZA_CTD"].ToString())
                {
                    case "18":
                        sTable = "PCH1";
                        break;
                    case "20":
                        sTable = "PDN1";
                        break;
                    case "23":
                        sTable = "QUT1";
                        break;
                }
                // Placeholder 2 is the chosen DocEntry, 3 the cached CALLAZA_CCEN, and 8 the
                // percent accuracy.
                string sSelect = callaza_i_sSelectLinesAddFromP.Replace("callaza_parameter1", sTable);
                sSelect = sSelect.Replace("callaza_parameter2", callaza_i_htHeadItems["CALLAZA_ECDE"].ToString());
                sSelect = sSelect.Replace("callaza_parameter3", callaza_i_htHeadItems["CALLAZA_CCEN"].ToString());
                sSelect = sSelect.Replace("callaza_parameter8", callaza_i_sPercentDec);
                DataTable oDataTable = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);
                if (oDataTable.Rows.Count > 0)
                {
                    // Empty currencies in the result are replaced with the local currency before
                    // the rows reach the matrix.
                    foreach (DataRow oRow in oDataTable.Rows)
                    {
                        if (oRow["U_WELRILIO_AM"].ToString() == "")
                        {
                            oRow["U_WELRILIO_AM"] = CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;
                        }
                    }
                    // The form is frozen only once there are rows to load.
                    CALLAZA_p_SboForm.Freeze(true);
                    bLocked = true;
                    CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixDataSources(CALLAZA_p_SboForm, callaza_i_sboMatrix, callaza_i_sboDBDataSourcePREC1,
                        "#", oDataTable);
                    // After the bulk fill, each record's LineId is set to its one-based position
                    // by the same offset, GetLineData and SetLineData round trip: record 0 gets 1,
                    // record 1 gets 2.
                    for (int iIdx = 0; iIdx < callaza_i_sboDBDataSourcePREC1.Size; iIdx++)
                    {
                        callaza_i_sboDBDataSourcePREC1.Offset = iIdx;
                        callaza_i_sboMatrix.GetLineData(iIdx + 1);
                        callaza_i_sboDBDataSourcePREC1.SetValue("LineId", iIdx, (iIdx + 1).ToString());
                        callaza_i_sboMatrix.SetLineData(iIdx + 1);
                    }
                    // The LineId counter equals the row count, so a row added later continues the
                    // numbering.
                    callaza_i_iMatrixMaxId = callaza_i_sboMatrix.RowCount;
                }
                else
                {
                    // A document with no lines shows a message and leaves the matrix as it was.
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                        callaza_i_sFormName, "CALLAZA_m_SetMatrixFromP_01");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
            finally
            {
                // Unfreezes only when this method froze the form.
                if (bLocked)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                }
            }
            #endregion
        }
        #endregion

        #region -> CALLAZA_m_SetMatrixFromD
        /// <summary>
        /// CALLAZA_m_SetMatrixFromD
        /// </summary>
        private void CALLAZA_m_SetMatrixFromD()
        {
            #region CALLAZA_m_SetMatrixFromD
            // Same flow as CALLAZA_m_SetMatrixFromP, but the rows come from the range query.
            bool bLocked = false;
            try
            {
                string sSelect = callaza_i_sSelectLinesAddFromD.Replace("callaza_parameter3",
                    callaza_i_htHeadItems["CALLAZA_CCEN"].ToString());
                // Placeholders: 3 is CALLAZA_CCEN, 4 and 5 the two range dates in SQL form, 7 and
                // 8 the accuracies.
                sSelect = sSelect.Replace("callaza_parameter4", callaza_i_htHeadItems["CALLAZA_EDOD"].ToString());
                sSelect = sSelect.Replace("callaza_parameter5", callaza_i_htHeadItems["CALLAZA_EDDO"].ToString());
                sSelect = sSelect.Replace("callaza_parameter8", callaza_i_sPercentDec);
                sSelect = sSelect.Replace("callaza_parameter7", callaza_i_sPriceDec);
                DataTable oDataTable = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);
                // No rows shows the "_01" message for this method and leaves the matrix as it was.
                if (oDataTable.Rows.Count > 0)
                {
                    foreach (DataRow oRow in oDataTable.Rows)
                    {
                        if (oRow["U_WELRILIO_AM"].ToString() == "")
                        {
                            oRow["U_WELRILIO_AM"] = CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;
                        }
                    }
                    CALLAZA_p_SboForm.Freeze(true);
                    bLocked = true;
                    CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixDataSources(CALLAZA_p_SboForm, callaza_i_sboMatrix, callaza_i_sboDBDataSourcePREC1,
                        "#", oDataTable);
                    // LineIds are renumbered 1 to Size, as in CALLAZA_m_SetMatrixFromP.
                    for (int iIdx = 0; iIdx < callaza_i_sboDBDataSourcePREC1.Size; iIdx++)
                    {
                        callaza_i_sboDBDataSourcePREC1.Offset = iIdx;
                        callaza_i_sboMatrix.GetLineData(iIdx + 1);
                        callaza_i_sboDBDataSourcePREC1.SetValue("LineId", iIdx, (iIdx + 1).ToString());
                        callaza_i_sboMatrix.SetLineData(iIdx + 1);
                    }
                    // Counter set to the row count for later added rows.
                    callaza_i_iMatrixMaxId = callaza_i_sboMatrix.RowCount;
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                        callaza_i_sFormName, "CALLAZA_m_SetMatrixFromD_01");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
            finally
            {
                if (bLocked)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                }
            }
            #endregion
        }
        #endregion

        #region -> CALLAZA_m_EscapeSql
        /// <summary>
        /// CALLAZA_m_EscapeSql
        /// </summary>
        private string CALLAZA_m_EscapeSql(string callaza_a_sValue)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, and
            // turns null into an empty string: a'b becomes a''b.
            return callaza_a_sValue == null ? "" : callaza_a_sValue.Replace("'", "''");
        }
        #endregion

        #region SetCFL
        /// <summary>
        /// CALLAZA_m_SetCFL_ItemX
        /// </summary>
        public ChooseFromList CALLAZA_m_SetCFL_ItemX(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID, string callaza_a_sCFLUID,
            string callaza_a_sObjectType, string callaza_a_sAlias, BoConditionOperation callaza_a_sboOperation, string callaza_a_sCondVal,
            ChooseFromList callaza_a_sboCFL)
        {
            #region CALLAZA_m_SetCFL_ItemX
            // Binds an edit item to a single-selection choose-from-list with one condition,
            // reusing a list with the same UID when the form already has one.
            ChooseFromList oCFL = null;
            //Creation parameters.
            ChooseFromListCreationParams oCFLCreationParams = (ChooseFromListCreationParams)
                        CALLAZA_p_SboApplication.CreateObject(BoCreatableObjectType.cot_ChooseFromListCreationParams);
            // The creation parameters are only used when a new list has to be added.
            oCFLCreationParams.MultiSelection = false;
            //Item.
            SAPbouiCOM.Item oItem;
            //Edit.
            EditText oEdit;
            //ChooseFromListCollection.
            ChooseFromListCollection oCFLs = callaza_a_sboForm.ChooseFromLists;
            //Conditions.
            Conditions oCons;
            SAPbouiCOM.Condition oCon;
            try
            {
                //Return the last of the created CFLs.
                bool bFind = false;
                // When a list with this UID exists and the caller passes its cached list, the edit
                // is rebound and the existing list is returned unchanged.
                if (oCFLs.Count > 0)
                {
                    foreach (ChooseFromList oCFLX in oCFLs)
                    {
                        if (oCFLX.UniqueID == callaza_a_sCFLUID)
                        {
                            bFind = true;
                            if (callaza_a_sboCFL != null)
                            {
                                oEdit = (EditText)callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Specific;
                                oEdit.ChooseFromListUID = callaza_a_sCFLUID;
                                oEdit.ChooseFromListAlias = callaza_a_sAlias;
                                return oCFLX;
                            }
                            else
                            {
                                // When the cached reference is null, the existing list is kept and
                                // its first condition is rewritten below.
                                oCFL = oCFLX;
                            }
                        }
                    }
                }
                //Set type.
                oCFLCreationParams.ObjectType = callaza_a_sObjectType;
                //Set unique ID.
                oCFLCreationParams.UniqueID = callaza_a_sCFLUID;
                //Add if not found.
                if (!bFind)
                {
                    // A new list is added with the creation parameters; an existing one keeps its
                    // object type.
                    oCFL = oCFLs.Add(oCFLCreationParams);
                }
                //Get conditions object.
                oCons = oCFL.GetConditions();
                //Create a new condition or get the CFL condition.
                if (!bFind)
                {
                    // A new list gets its first condition; an existing list has condition 0
                    // overwritten.
                    oCon = oCons.Add();
                }
                else
                {
                    oCon = oCons.Item(0);
                }
                //Set properties.
                oCon.Alias = callaza_a_sAlias;
                // co_NOT_NULL takes no comparison value; any other operation uses
                // callaza_a_sCondVal.
                if (callaza_a_sboOperation != BoConditionOperation.co_NOT_NULL)
                {
                    oCon.Operation = callaza_a_sboOperation;
                    oCon.CondVal = callaza_a_sCondVal;
                }
                else
                {
                    oCon.Operation = BoConditionOperation.co_NOT_NULL;
                }
                //Set new list on CFL.
                oCFL.SetConditions(oCons);
                //Connecting item to CFL.
                oItem = callaza_a_sboForm.Items.Item(callaza_a_sItemUID);
                // The edit is bound last, so it points to the list whose conditions were just set.
                oEdit = (EditText)oItem.Specific;
                oEdit.ChooseFromListUID = callaza_a_sCFLUID;
                oEdit.ChooseFromListAlias = callaza_a_sAlias;
            }
            catch (Exception e)
            {
                // Errors reach the caller; CALLAZA_m_HandleCombo shows them in a message box.
                throw e;
            }
            //Return.
            return oCFL;
            #endregion
        }
        #endregion

        #endregion
        #endregion
    }
}
