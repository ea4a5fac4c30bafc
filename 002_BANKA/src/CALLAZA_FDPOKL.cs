using System;
using System.Data;
using System.Windows.Forms;
using System.Collections;
using System.Security.Permissions;
using System.Drawing.Printing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;
using CALLAZA.Base.DataSupply;

namespace CALLAZA.BANKA
{
    /// <summary>
    /// SBOAddOn form class.
    /// </summary>
    public class CALLAZA_FDPOKL : CALLAZA.Base.Form.CALLAZA_Form
    {
        #region vlastnosti formulare

        /// <summary>
        /// Nazev matice v oknu.
        /// </summary>
        private const string callaza_i_sMatrix = "CALLAZA_MOPER";

        /// <summary>
        /// Reference na CALLAZA_AddOn.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;

        /// <summary>
        /// Obsahuje jmeno formulare.
        /// </summary>
        private string callaza_i_sFormName = "CALLAZA_FDPOKL";

        /// <summary>
        /// Obsahuje error message.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;

        /// <summary>
        /// Obsahuje jmeno uzivatelske tabulky s hlavickovymi daty.
        /// </summary>
        private string callaza_i_sUserTableName = "WELRILIO_BCISPOKL";

        /// <summary>
        /// Obsahuje jmeno uzivatelske tabulky s radkovymi daty.
        /// </summary>
        private string callaza_i_sUserTableNameLines = "WELRILIO_BOPERPOKL";

        /// <summary>
        /// Item na matici v okne.
        /// </summary>
        private SAPbouiCOM.Item callaza_i_sboItemMatrix;

        /// <summary>
        /// Matice v okne.
        /// </summary>
        private SAPbouiCOM.Matrix callaza_i_sboMatrix;

        /// <summary>
        /// Matice v okne. Vlastnik je CALLAZA_Matrix class.
        /// </summary>
        private CALLAZA.Base.Form.CALLAZA_Matrix callaza_i_clsMatrix;

        /// <summary>
        /// Hodnota je index radku matice aktualni pri right-click.
        /// </summary>
        private int callaza_i_iMatrixRow;
        
        /// <summary>
        /// Pole pro zvyrazneni chybejicich poli (ItemUID)
        /// </summary>
        private ArrayList callaza_i_alHighLight = new ArrayList();

        /// <summary>
        /// Pole pro zvyrazneni chybejicich poli na matici (ColumnUID)
        /// </summary>
        private ArrayList callaza_i_alHighLightCol = new ArrayList();

        /// <summary>
        /// CFL pro ucet v Ceske spolecnosti.
        /// </summary>
        private SAPbouiCOM.ChooseFromList callaza_i_sboCFL_UCT;

        /// <summary>
        /// CFL pro ucet v Slovenske spolecnosti.
        /// </summary>
        private SAPbouiCOM.ChooseFromList callaza_i_sboCFL_UZP;

        /// <summary>
        /// CFL pro ucet v Ceske spolecnosti.
        /// </summary>
        private SAPbouiCOM.ChooseFromList callaza_i_sboCFL_UZV;

        /// <summary>
        /// CFL pro ucet na matici v Ceske spolecnosti.
        /// </summary>
        private SAPbouiCOM.ChooseFromList callaza_i_sboCFL_MUPO;

        /// <summary>
        /// Ukazatel na formular CALLAZA_FVPOKL - Predpis pokladen.
        /// </summary>
        private CALLAZA_FVPOKL callaza_i_clsFVPOKL;

        #endregion

        #region vlastnosti matice formu

        /// <summary>
        /// Obsahuje ID 'zaznamu' na matici.
        /// </summary>
        private string callaza_i_sMatrixID = "";

        /// <summary>
        /// Obsahuje menu popis.
        /// </summary>
        private string callaza_i_sMenuCALLAZA_1292 = "";

        /// <summary>
        /// Obsahuje menu popis.
        /// </summary>
        private string callaza_i_sMenuCALLAZA_1293 = "";

        #endregion

        #region dotazy

        /// <summary>
        /// Select na naplneni polozek formu.
        /// </summary>
        private string callaza_i_sSelectPokl = "";

        /// <summary>
        /// Select na zjisteni poctu zaznamu v CALLAZA_CISPOKL.
        /// </summary>
        private string callaza_i_sSelectPocet = "";

        /// <summary>
        /// Select na vybrani kodu pokladny podle EID.
        /// </summary>
        private string callaza_i_sSelectExist = "";

        /// <summary>
        /// Select na naplneni matice formu.
        /// </summary>
        private string callaza_i_sSelectPoklOper = "";

        /// <summary>
        /// Select na delete ze zaznamu matice formu.
        /// </summary>
        private string callaza_i_sSelectDeletePoklOper = "";

        /// <summary>
        /// Select na vyber formatu kodu uctu.
        /// </summary>
        private string callaza_i_sSelectFormatAccount = "";

        /// <summary>
        /// Select z databaze pro nastaveni 'validFor' hodnot v matici.
        /// </summary>
        private string callaza_i_sSelectVV_KodPokl = "";

        /// <summary>
        /// Select z databaze pro nastaveni 'validFor' hodnot v matici.
        /// </summary>
        private string callaza_i_sSelectVV_OOCR = "";

        /// <summary>
        /// Select z databaze pro nastaveni 'validFor' hodnot v matici.
        /// </summary>
        private string callaza_i_sSelectVV_OPRJ = "";

        /// <summary>
        /// Select z databaze pro nastaveni 'validFor' hodnot v matici.
        /// </summary>
        private string callaza_i_sSelectVV_OVTG = "";

        #endregion
        
        
        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="callaza_a_clsAddOn">Reference na CALLAZA_AddOn.</param>
        /// <param name="callaza_a_sFormName">Jmeno 'klonovaneho' formulare jako vzor. Obsahuje SRF subor dialogoveho okna a priznaky SBO_SF_*.</param>
        /// <param name="callaza_a_ParentObject">Odkaz na formular, ktery otevrel vzor formulare.</param>
        public CALLAZA_FDPOKL(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Only a CALLAZA_FVPOKL parent is kept. With any other parent, or none,
            // callaza_i_clsFVPOKL stays null, and CALLAZA_m_LoadForm then sets up only the
            // toolbar.
            if (base.CALLAZA_p_ParentObject != null)
            {
                switch (base.CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.BANKA.CALLAZA_FVPOKL":
                        callaza_i_clsFVPOKL = (CALLAZA_FVPOKL)base.CALLAZA_p_ParentObject;
                        break;
                    default:
                        break;
                }
            }

            #region Select z databaze

            // With account segmentation, header query 2 and account-format query 7 are loaded;
            // without it, query 1 is loaded. callaza_i_sSelectFormatAccount then stays empty and
            // is only read on the segmentation branches.
            if (callaza_i_clsAddOn.CALLAZA_p_EnableAccountSegmentation)
            {
                callaza_i_sSelectPokl = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 2);
                callaza_i_sSelectFormatAccount = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 7);
            }
            else
            {
                callaza_i_sSelectPokl = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 1);
            }
            callaza_i_sSelectPocet = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectExist = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 4);
            callaza_i_sSelectPoklOper = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 5);
            callaza_i_sSelectDeletePoklOper = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 6);

            callaza_i_sSelectVV_KodPokl = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 91);
            callaza_i_sSelectVV_OOCR = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 92);
            callaza_i_sSelectVV_OPRJ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 93);
            callaza_i_sSelectVV_OVTG = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 94);
            #endregion
        }

        /// <summary>
        /// Objekt atributu CALLAZA_p_AddOn (takze je Read-Only).
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Objekt atributu CALLAZA_p_Bussiness (takze je Read-Only).
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        #region private metody

        /// <summary>
        /// Udalost form-load.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Udalost na PRAVY CLICK v matici pred udalosti.
        /// </summary>
        /// <param name="ContextMenuInfo">Objekt SBO udalosti.</param>
        /// <param name="BubbleEvent">Ucel je urcen v dedicnosti CALLAZA_Form.CALLAZA_m_RIGHT_CLICK_BeforeAction().</param>
        protected override void CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ContextMenuInfo ContextMenuInfo, out bool BubbleEvent)
        {
            // Context entries are built only outside find mode and only for a right-click on the
            // row number column Col0. A left click on the same column stores the row that the
            // remove entry deletes.
            if (base.CALLAZA_p_SboForm.Mode != SAPbouiCOM.BoFormMode.fm_FIND_MODE && ContextMenuInfo.ColUID == "Col0")
            {
                switch (ContextMenuInfo.ItemUID)
                {
                    case callaza_i_sMatrix:
                        // The remove entry is offered only for an existing row that has a
                        // CALLAZA_KPO. A click below the last row or on the empty placeholder gets
                        // no remove entry.
                        if (callaza_i_sboMatrix.RowCount > 0 && ContextMenuInfo.Row <= callaza_i_sboMatrix.RowCount)
                        {
                            if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "CALLAZA_KPO", ContextMenuInfo.Row) != "")
                            {
                                CALLAZA_m_CreateContextMenu("CALLAZA_1293", callaza_i_sMenuCALLAZA_1293, true);
                            }
                        }
                        // prazdny radek
                        if (callaza_i_sboMatrix.RowCount == 0 || CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "CALLAZA_KPO", callaza_i_sboMatrix.RowCount) != "")
                        {
                            // The add entry appears only when there is no empty placeholder, i.e.
                            // the matrix is empty or its last row already has a CALLAZA_KPO. This
                            // keeps the matrix to at most one empty row.
                            CALLAZA_m_CreateContextMenu("CALLAZA_1292", callaza_i_sMenuCALLAZA_1292, true);
                        }
                        break;
                    default: break;
                }
            }
            base.CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE(ref ContextMenuInfo, out BubbleEvent);
        }

        /// <summary>
        /// Udalost na PRAVY CLICK v matici po udalosti.
        /// </summary>
        /// <param name="ContextMenuInfo">Objekt SBO udalosti.</param>
        /// <param name="BubbleEvent">Ucel je urcen v dedicnosti CALLAZA_Form.CALLAZA_m_RIGHT_CLICK_BeforeAction().</param>
        protected override void CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ContextMenuInfo ContextMenuInfo, out bool BubbleEvent)
        {
            switch (ContextMenuInfo.ItemUID)
            {
                // Both entries are removed after every right-click on the matrix, so each
                // right-click starts without them and the before-action handler decides again.
                case callaza_i_sMatrix: CALLAZA_m_RemoveContextMenu("CALLAZA_1292"); CALLAZA_m_RemoveContextMenu("CALLAZA_1293"); break;
                default: break;
            }
            base.CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE(ref ContextMenuInfo, out BubbleEvent);
        }

        /// <summary>
        /// Udalost pred 'smazanim' radku.
        /// </summary>
        /// <param name="callaza_a_sboForm">Objekt SBO form.</param>
        /// <param name="pVal">Objekt SBO udalosti.</param>
        /// <param name="BubbleEvent">Ucel je urcen v dedicnosti CALLAZA_Form.CALLAZA_m_RowDelete_BeforeAction().</param>
        protected override void CALLAZA_m_RowDelete_BeforeActionTRUE(ref SAPbouiCOM.Form callaza_a_sboForm, ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            switch (callaza_a_sboForm.Settings.MatrixUID)
            {
                // The row is removed here, before the base handler runs.
                case callaza_i_sMatrix: CALLAZA_m_DeleteUserMatrixRow(); break;
                default: break;
            }
            
            base.CALLAZA_m_RowDelete_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Udalost pred 'pridanim' radku.
        /// </summary>
        /// <param name="callaza_a_sboForm">Objekt SBO form.</param>
        /// <param name="pVal">Objekt SBO udalosti.</param>
        /// <param name="BubbleEvent">Ucel je urcen v dedicnosti CALLAZA_Form.CALLAZA_m_RowAdd_BeforeAction().</param>
        protected override void CALLAZA_m_RowAdd_BeforeActionTRUE(ref SAPbouiCOM.Form callaza_a_sboForm, ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            // CALLAZA_m_AddEmptyUserMatrixRow does not change BubbleEvent, so the base handler
            // runs after the row is added.
            BubbleEvent = true;
            switch (callaza_a_sboForm.Settings.MatrixUID)
            {
                case callaza_i_sMatrix: CALLAZA_m_AddEmptyUserMatrixRow(); break;
                default: break;
            }

            if (BubbleEvent)
            {
                base.CALLAZA_m_RowAdd_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Event on COMBO_SELECT action.
        /// </summary>
        /// <param name="pVal">Object of base SBO form event.</param>
        /// <param name="BubbleEvent">Don't used in this method.</param>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Items whose UID starts with CALLAZA_M, such as the matrix CALLAZA_MOPER, are not
                // flagged as changed through CALLAZA_p_Items here.
                if (pVal.ItemChanged && !pVal.ItemUID.StartsWith("CALLAZA_M")) // nevalidovat matice !!!
                {
                    base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                }

                switch (pVal.ItemUID)
                {
                    case callaza_i_sMatrix:
                        // Choosing a CALLAZA_TPO reloads the allowed CALLAZA_KDPH values. P passes
                        // "O", V passes "I", and any other value passes an empty parameter. The
                        // same three-way choice is made when CALLAZA_KDPH is clicked, so both
                        // places must stay in step.
                        if (pVal.Row > 0 && pVal.ColUID == "CALLAZA_TPO") /* typ pohybu pokladny, validace vychozi hodnoty v CALLAZA_KDPH*/
                        {
                            // The form is frozen while the valid values are replaced. The finally
                            // block unfreezes it even when the query throws, so the form is not
                            // left frozen.
                            base.CALLAZA_p_SboForm.Freeze(true);
                            try
                            {
                                string s_TPO = callaza_i_clsMatrix.CALLAZA_m_GetCellValue(pVal.ColUID, pVal.Row);
                                if (s_TPO == PokladnaPohyb.P.ToString())
                                {
                                    // při Položce Pokladní pohyb 'Odvod' se z číselníku načtou pouze DPH, které mají Na vydání = True a Na příjem = False
                                    base.CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "CALLAZA_KDPH", callaza_i_sSelectVV_OVTG.Replace("callaza_parameter1", "O"), true);
                                }
                                else if (s_TPO == PokladnaPohyb.V.ToString())
                                {
                                    // při Položce Pokladní pohyb 'Příjem' se z číselníku načtou pouze DPH, které mají Na vydání = False a Na příjem = True
                                    base.CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "CALLAZA_KDPH", callaza_i_sSelectVV_OVTG.Replace("callaza_parameter1", "I"), true);
                                }
                                else
                                {
                                    base.CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "CALLAZA_KDPH", callaza_i_sSelectVV_OVTG.Replace("callaza_parameter1", ""), true);
                                }

                            }
                            finally
                            {
                                base.CALLAZA_p_SboForm.Freeze(false);
                            }

                        }
                        break;
                    default: break;
                }
            }
            catch
            {
            }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Udalost po vyberu z CFL.
        /// </summary>
        /// <param name="pVal">Object of base SBO form event.</param>
        /// <param name="BubbleEvent">Don't used in this method.</param>
        protected override void CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            IChooseFromListEvent oCFLEvento = (IChooseFromListEvent)pVal;
            string sCFL_ID = oCFLEvento.ChooseFromListUID;
            ChooseFromList oCFL = base.CALLAZA_p_SboForm.ChooseFromLists.Item(sCFL_ID);
            SAPbouiCOM.DataTable oDataTable = oCFLEvento.SelectedObjects; // vybrana data

            try
            {
                string s_PokladnaUD = "";
                string s_Dotaz = "";
                SAPbouiCOM.UserDataSource oUserDS = null;
                SAPbouiCOM.UserDataSource oUserDS_ = null;

                // ucet formatovany cely nebo ne
                switch (sCFL_ID)
                {
                    case "S_CALLAZA_EUCT":
                    case "S_CALLAZA_EUZP":
                    case "S_CALLAZA_EUZV":
                        {
                            base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                            // When the CFL is closed without a choice there are no selected
                            // objects. The item is still flagged as changed, but no value is
                            // written.
                            if (oDataTable != null)
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_EnableAccountSegmentation)
                                {
                                    // With account segmentation the CFL returns FormatCode, which
                                    // query 7 maps back to the stored account value (the first
                                    // value of its result). Without segmentation AcctCode is taken
                                    // directly. The alias set on the CFL in CALLAZA_m_LoadForm
                                    // must name the same column.
                                    s_PokladnaUD = oDataTable.GetValue("FormatCode", 0).ToString();
                                    s_Dotaz = callaza_i_sSelectFormatAccount.Replace("callaza_parameter1", CALLAZA_m_SqlValue(s_PokladnaUD));
                                    s_PokladnaUD = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(s_Dotaz);
                                }
                                else
                                {
                                    s_PokladnaUD = oDataTable.GetValue("AcctCode", 0).ToString();
                                }
                                try
                                {
                                    // UDS
                                    oUserDS = base.CALLAZA_p_SboForm.DataSources.UserDataSources.Item(sCFL_ID);
                                    // The user data source is looked up by the CFL ID, so each of
                                    // these CFLs needs a user data source with exactly that UID.
                                    oUserDS.ValueEx = s_PokladnaUD;
                                    // Only OK mode is changed; add and update modes are left as
                                    // they are.
                                    if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_OK_MODE)
                                    {
                                        base.CALLAZA_m_ModeUpdate(); // odemceni update tlacitka
                                    }
                                }
                                catch { }
                            }
                        }
                        break;
                    case "S_CALLAZA_UPO":
                        // Row 0 is not a matrix row, so a pick is written only for rows from 1 up.
                        if (pVal.Row > 0 && oDataTable != null)
                        {
                            if (CALLAZA_p_AddOn.CALLAZA_p_EnableAccountSegmentation)
                            {
                                s_PokladnaUD = oDataTable.GetValue("FormatCode", 0).ToString();
                                s_Dotaz = callaza_i_sSelectFormatAccount.Replace("callaza_parameter1", CALLAZA_m_SqlValue(s_PokladnaUD));
                                s_PokladnaUD = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(s_Dotaz);
                            }
                            else
                            {
                                s_PokladnaUD = oDataTable.GetValue("AcctCode", 0).ToString();
                            }
                            try
                            {
                                // The row is read into the data sources, the account is set, and
                                // the row is written back, so only row pVal.Row changes.
                                callaza_i_sboMatrix.GetLineData(pVal.Row);
                                oUserDS_ = base.CALLAZA_p_SboForm.DataSources.UserDataSources.Item(sCFL_ID);
                                oUserDS_.ValueEx = s_PokladnaUD;
                                callaza_i_sboMatrix.SetLineData(pVal.Row);

                                if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_OK_MODE)
                                {
                                    base.CALLAZA_m_ModeUpdate(); // odemceni update tlacitka
                                }
                            }
                            catch { }
                        }
                        break;
                    default: break;
                }
            }
            catch
            {
            }

            base.CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Udalost po ztrate focusu polozky ve formu.
        /// </summary>
        /// <param name="pVal">Object of base SBO form event.</param>
        /// <param name="BubbleEvent">Don't used in this method.</param>
        protected override void CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {

            try
            {
                if (pVal.Row > 0)
                {
                    switch (pVal.ItemUID)
                    {
                        case callaza_i_sMatrix:
                            // Filling CALLAZA_KPO on the last row keeps the rule that the matrix
                            // always ends with one empty row. A new placeholder with the cash desk
                            // code is appended, and focus moves to CALLAZA_NPO of the row just
                            // filled, which is now RowCount - 1.
                            if (pVal.ColUID == "CALLAZA_KPO" && pVal.Row == callaza_i_sboMatrix.RowCount && callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_KPO", pVal.Row) != "")
                            {
                                callaza_i_clsMatrix.CALLAZA_m_AddRow();
                                
                                callaza_i_sboMatrix.GetLineData(callaza_i_sboMatrix.RowCount);
                                // kod pokladny
                                callaza_i_clsMatrix.CALLAZA_p_ColumnsMtx["CALLAZA_KP"].CALLAZA_p_ValueConverted = callaza_i_clsFVPOKL.CALLAZA_p_KodPokladny;

                                callaza_i_sboMatrix.SetLineData(callaza_i_sboMatrix.RowCount);

                                callaza_i_sboMatrix.Columns.Item("CALLAZA_NPO").Cells.Item(callaza_i_sboMatrix.RowCount - 1).Click();
                            }
                            break;
                        default: break;
                    }
                }
            }
            catch
            {
            }

            base.CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Udalost pred udalosti kliknutim v matici formu.
        /// </summary>
        /// <param name="pVal">Object of base SBO form event.</param>
        /// <param name="BubbleEvent">Ucel je urcen v dedicnosti CALLAZA_Form.CALLAZA_m_CLICK_BeforeAction().</param>
        protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case callaza_i_sMatrix:
                        if (pVal.Row > 0)
                        {
                            if (pVal.ColUID == "Col0")
                            {
                                // This row number is what CALLAZA_m_DeleteUserMatrixRow removes,
                                // so a row must be clicked in Col0 before the remove entry acts on
                                // it. The delete resets it to 0.
                                callaza_i_iMatrixRow = pVal.Row; // pro Right-Click nabidku na matici
                            }
                            else if (pVal.ColUID == "CALLAZA_KDPH") /* DPH, validace */
                            {
                                // As in the combo handler, the freeze is always released in
                                // finally.
                                base.CALLAZA_p_SboForm.Freeze(true);
                                try
                                {
                                    // The filter follows the CALLAZA_TPO of the clicked row, so
                                    // each row is offered the CALLAZA_KDPH values that match its
                                    // own CALLAZA_TPO.
                                    string s_TPO = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_TPO", pVal.Row);
                                    if (s_TPO == PokladnaPohyb.P.ToString())
                                    {
                                        // při Položce Pokladní pohyb 'Odvod' se z číselníku načtou pouze DPH, které mají Na vydání = True a Na příjem = False
                                        base.CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "CALLAZA_KDPH", callaza_i_sSelectVV_OVTG.Replace("callaza_parameter1", "O"), true);
                                    }
                                    else if (s_TPO == PokladnaPohyb.V.ToString())
                                    {
                                        // při Položce Pokladní pohyb 'Příjem' se z číselníku načtou pouze DPH, které mají Na vydání = False a Na příjem = True
                                        base.CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "CALLAZA_KDPH", callaza_i_sSelectVV_OVTG.Replace("callaza_parameter1", "I"), true);
                                    }
                                    else
                                    {
                                        base.CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "CALLAZA_KDPH", callaza_i_sSelectVV_OVTG.Replace("callaza_parameter1", ""), true);
                                    }
                                }
                                finally
                                {
                                    base.CALLAZA_p_SboForm.Freeze(false);
                                }
                            }
                        }
                        break;
                    default: break;
                }
            }
            catch
            {
            }
            base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Udalost pred validaci.
        /// </summary>
        /// <param name="pVal">Object of base SBO form event.</param>
        /// <param name="BubbleEvent">Ucel je urcen v dedicnosti CALLAZA_Form.CALLAZA_m_VALIDATE_BeforeAction().</param>
        protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                switch (pVal.ItemUID)
                {
                    case callaza_i_sMatrix:
                        if (pVal.Row > 0)
                        {
                            if (pVal.ColUID == "CALLAZA_KPO" || pVal.ColUID == "CALLAZA_TPO")
                            {
                                string s_KPO = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_KPO", pVal.Row);
                                string s_TPO = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_TPO", pVal.Row);
                                if (s_TPO != "" && s_KPO != "")
                                {
                                    // A CALLAZA_KPO and CALLAZA_TPO pair already present on
                                    // another row fails validation and keeps the user in the cell.
                                    // Both values must be filled before the check runs.
                                    BubbleEvent = !CALLAZA_m_ExistKPO(s_KPO, s_TPO, pVal.Row);
                                }
                            }
                        }
                        break;
                    default: break;
                }
            }
            catch
            {
            }

            if (BubbleEvent)
            {
                base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Udalost pred validaci.
        /// </summary>
        /// <param name="pVal">Object of base SBO form event.</param>
        /// <param name="BubbleEvent">Ucel je urcen v dedicnosti CALLAZA_Form.CALLAZA_m_VALIDATE_BeforeAction().</param>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemChanged && !pVal.ItemUID.StartsWith("CALLAZA_M")) // nevalidovat matice !!!
                {
                    base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                }
            }
            catch
            {
            }
            
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Udalost pred oznacenim polozky ve formu.
        /// </summary>
        /// <param name="pVal">Object of base SBO form event.</param>
        /// <param name="BubbleEvent">Ucel je urcen v dedicnosti CALLAZA_Form.CALLAZA_m_ITEM_PRESSED_BeforeAction().</param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                switch (pVal.ItemUID)
                {
                    case "1":
                        
                        //! nutno zvyraznovat i ActionTRUE
                        CALLAZA_m_HighlightItems(ref callaza_i_alHighLight, "normal");
                        // Item and column highlights from the previous attempt are reset before
                        // the tests, so only fields that are still missing end up highlighted.
                        CALLAZA_m_HighlightColumns(callaza_i_sMatrix, ref callaza_i_alHighLightCol, "normal");

                        // Without a CALLAZA_FVPOKL parent the press is passed on unchanged.
                        if (callaza_i_clsFVPOKL != null)
                        {
                            // pridavani zaznamu
                            if (callaza_i_clsFVPOKL.CALLAZA_p_PressedADD && pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_ADD_MODE)
                            {
                                // Add and modify are handled only when the parent flag and the
                                // form mode agree. A false result stops the press, so the form
                                // stays open with the errors highlighted.
                                BubbleEvent = CALLAZA_m_ADD_Pokladna();
                            }
                            // modifikace zaznamu
                            else if (callaza_i_clsFVPOKL.CALLAZA_p_PressedMODIFY && pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_UPDATE_MODE)
                            {
                                BubbleEvent = CALLAZA_m_MODIFY_Pokladna();
                            }
                        }
                        break;
                    default: break;
                }
            }
            catch
            {
            }

            if (BubbleEvent)
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Udalost po zavreni formu.
        /// </summary>
        /// <param name="pVal">Object of base SBO form event.</param>
        /// <param name="BubbleEvent">Don't used in this method.</param>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // INFO: navratove hodnoty zavrenych Addon formularu, nutne pro 'nove' a 'zmena' zaznamu
                // 1) odstrani "znacku" Establish zaznamu pro primary key formu a tím z něj udělá normální záznam, aby se mohl zobrazovat v dalších formulářích
                if (base.CALLAZA_p_FormDataProcess.CALLAZA_p_RecordOnlyEstablished)
                {
                    base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableName, base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value);
                }
                // 2) vazba s rodicovskym oknem (nastaveni priznaku a mode)
                callaza_i_clsFVPOKL.CALLAZA_m_Refresh(); 
                // The parent is refreshed and put back into OK mode on every close of this form.
                callaza_i_clsFVPOKL.CALLAZA_m_ModeOk();
            }
            catch { }

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region vlastni metody

        /// <summary>
        /// Zdvojeni apostrofu v hodnote vkladane do SQL dotazu.
        /// </summary>
        /// <param name="callaza_a_sValue">Hodnota.</param>
        /// <returns>Hodnota s zdvojenymi apostrofy.</returns>
        private static string CALLAZA_m_SqlValue(string callaza_a_sValue)
        {
            // Apostrophes are doubled so the value can sit inside a quoted SQL literal, e.g.
            // O'Neil becomes O''Neil. null is returned unchanged.
            return callaza_a_sValue == null ? callaza_a_sValue : callaza_a_sValue.Replace("'", "''");
        }

        /// <summary>
        /// Metoda pro zavolani jednotlivych funkci pro naplneni formu.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {

                // tlacitka dole
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // vlastni plneni polozek a tlacitek
                if (callaza_i_clsFVPOKL != null)
                {
                    callaza_i_sMenuCALLAZA_1292 = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_01"); // Přidat prázdný řádek
                    callaza_i_sMenuCALLAZA_1293 = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_02"); // Odebrat vybraný řádek
                    
                    base.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_SboItem.Enabled = false;
                    base.CALLAZA_p_Items["CALLAZA_EMEU"].CALLAZA_p_SboItem.Enabled = false;

                    // plneni matice hodnotami, initinalizace <SBO_VU> dotazy
                    callaza_i_sboItemMatrix = base.CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrix);
                    callaza_i_sboMatrix = ((SAPbouiCOM.Matrix)(callaza_i_sboItemMatrix.Specific));
                    callaza_i_clsMatrix = base.CALLAZA_p_Matrixes[callaza_i_sMatrix];
                    callaza_i_iMatrixRow = 0;
                    
                    callaza_i_sMatrixID = "";
                    string s_myselect;
                    string s_Analyt1 = "";
                    string s_Analyt2 = "";
                    // The entries of hsh_debug are keyed by the dimension number as text, "1" to
                    // "5", and their values are used as column captions. s_Analyt1 == "Y" decides
                    // whether dimension 1 gets its caption.
                    Hashtable hsh_debug = CALLAZA_p_Bussiness.CALLAZA_m_GetMultiDimInfo(out s_Analyt1, out s_Analyt2);

                    // matice
                    s_myselect = callaza_i_sSelectVV_KodPokl.Replace("callaza_parameter1", CALLAZA_m_SqlValue(callaza_i_clsFVPOKL.CALLAZA_p_KodPokladny));
                    base.CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "CALLAZA_KP", s_myselect, false);
                    // střediska a zakázky ( 6.12.2012 - upraveno na predpokladu >maximalni pocet analytik je 5 a ve správném(numerickém) pořadí jdou za sebou<)

                    base.CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "CALLAZA_KPC", callaza_i_sSelectVV_OOCR.Replace("callaza_parameter(DimCode)", "1"), false);
                    if (s_Analyt1 == "Y")
                    {
                        callaza_i_sboMatrix.Columns.Item("CALLAZA_KPC").TitleObject.Caption = hsh_debug["1"].ToString();
                    }
                    // Dimension columns 2 to 5 are shown only when their key is present. Otherwise
                    // they are hidden and made read-only, so nothing can be entered for that
                    // dimension. The same number replaces callaza_parameter(DimCode) in the
                    // valid-values query.
                    if (hsh_debug.ContainsKey("2"))
                    {
                        callaza_i_sboMatrix.Columns.Item("CALLAZA_KPC2").TitleObject.Caption = hsh_debug["2"].ToString();
                        base.CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "CALLAZA_KPC2", callaza_i_sSelectVV_OOCR.Replace("callaza_parameter(DimCode)", "2"), false);
                    }
                    else
                    {
                        callaza_i_sboMatrix.Columns.Item("CALLAZA_KPC2").Editable = false;
                        callaza_i_sboMatrix.Columns.Item("CALLAZA_KPC2").Visible = false;
                    }

                    if (hsh_debug.ContainsKey("3"))
                    {
                        callaza_i_sboMatrix.Columns.Item("CALLAZA_KPC3").TitleObject.Caption = hsh_debug["3"].ToString();
                        base.CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "CALLAZA_KPC3", callaza_i_sSelectVV_OOCR.Replace("callaza_parameter(DimCode)", "3"), false);
                    }
                    else
                    {
                        callaza_i_sboMatrix.Columns.Item("CALLAZA_KPC3").Editable = false;
                        callaza_i_sboMatrix.Columns.Item("CALLAZA_KPC3").Visible = false;
                    }

                    if (hsh_debug.ContainsKey("4"))
                    {
                        callaza_i_sboMatrix.Columns.Item("CALLAZA_KPC4").TitleObject.Caption = hsh_debug["4"].ToString();
                        base.CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "CALLAZA_KPC4", callaza_i_sSelectVV_OOCR.Replace("callaza_parameter(DimCode)", "4"), false);
                    }
                    else
                    {
                        callaza_i_sboMatrix.Columns.Item("CALLAZA_KPC4").Editable = false;
                        callaza_i_sboMatrix.Columns.Item("CALLAZA_KPC4").Visible = false;
                    }

                    if (hsh_debug.ContainsKey("5"))
                    {
                        callaza_i_sboMatrix.Columns.Item("CALLAZA_KPC5").TitleObject.Caption = hsh_debug["5"].ToString();
                        base.CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "CALLAZA_KPC5", callaza_i_sSelectVV_OOCR.Replace("callaza_parameter(DimCode)", "5"), false);
                    }
                    else
                    {
                        callaza_i_sboMatrix.Columns.Item("CALLAZA_KPC5").Editable = false;
                        callaza_i_sboMatrix.Columns.Item("CALLAZA_KPC5").Visible = false;
                    }
                    // The matrix item is updated once, after all column captions, visibility and
                    // valid values have been changed.
                    callaza_i_sboItemMatrix.Update();

                    base.CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "CALLAZA_KPR", callaza_i_sSelectVV_OPRJ, false);

                    //combo boxy - vlastni metoda plneni
                    SAPbouiCOM.ComboBox oCombo = null;
                    try
                    {
                        // nastaveni druhu auto/hotovost
                        oCombo = ((SAPbouiCOM.ComboBox)base.CALLAZA_p_SboForm.Items.Item("CALLAZA_CSPZ").Specific);
                        base.CALLAZA_m_SetItemValidValuesDB(oCombo, callaza_i_sFormName, "CALLAZA_CSPZ", false);
                        // et_ValueDescription makes the combo show both the value and its
                        // description.
                        oCombo.ExpandType = SAPbouiCOM.BoExpandType.et_ValueDescription;

                        // zpusob auto/hotovost
                        oCombo = ((SAPbouiCOM.ComboBox)base.CALLAZA_p_SboForm.Items.Item("CALLAZA_CZAO").Specific);
                        base.CALLAZA_m_SetItemValidValuesDB(oCombo, callaza_i_sFormName, "CALLAZA_CZAO", false);
                        oCombo.ExpandType = SAPbouiCOM.BoExpandType.et_ValueDescription;

                        // dokladu druh auto/hotovost
                        oCombo = ((SAPbouiCOM.ComboBox)base.CALLAZA_p_SboForm.Items.Item("CALLAZA_CDD").Specific);
                        base.CALLAZA_m_SetItemValidValuesDB(oCombo, callaza_i_sFormName, "CALLAZA_CDD", false);
                        oCombo.ExpandType = SAPbouiCOM.BoExpandType.et_ValueDescription;

                        // typ pohybu pokladny auto/hotovost
                        base.CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "CALLAZA_TPO", callaza_i_sFormName, callaza_i_sMatrix, false);
                        callaza_i_sboMatrix.Columns.Item("CALLAZA_TPO").ExpandType = SAPbouiCOM.BoExpandType.et_ValueDescription;
                    }
                    catch { }
                    finally
                    {
                        if (oCombo != null)
                        {
                            Marshal.ReleaseComObject(oCombo);
                            oCombo = null;
                        }
                    }

                    // In modify mode the header is filled from query 1 or 2, with the cash desk
                    // code, local currency and segment separator as parameters. The matrix is then
                    // loaded and the form is put into OK mode, so it opens without pending
                    // changes.
                    if (callaza_i_clsFVPOKL.CALLAZA_p_PressedMODIFY)
                    {
                        // pri modifikaci se nacitaji udaje z CALLAZA_CISPOKL a CALLAZA_OPERPOKL
                        // vybrani pokladny podle kodu z matice
                        s_myselect = callaza_i_sSelectPokl.Replace("callaza_parameter1", CALLAZA_m_SqlValue(callaza_i_clsFVPOKL.CALLAZA_p_KodPokladny));
                        s_myselect = s_myselect.Replace("callaza_parameter2", CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                        s_myselect = s_myselect.Replace("callaza_parameter3", CALLAZA_p_AddOn.CALLAZA_p_AccountSegmentsSeparator);
                        base.CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(s_myselect);
                        CALLAZA_m_InitMatrix();
                        base.CALLAZA_p_Items["CALLAZA_ENAZ"].CALLAZA_p_SboItem.Click();
                        base.CALLAZA_m_ModeOk();
                    }
                    else if (callaza_i_clsFVPOKL.CALLAZA_p_PressedADD)
                    {
                        // pri pridani je umozneno menit kod pokladny (jeste pred nactenim matice)
                        base.CALLAZA_p_Items["CALLAZA_EKOD"].CALLAZA_p_SboItem.Enabled = true;
                        // In add mode only the header is entered. The matrix is disabled, and
                        // CALLAZA_m_ADD_Pokladna saves no lines.
                        callaza_i_sboItemMatrix.Enabled = false;
                        base.CALLAZA_p_Items["CALLAZA_EKOD"].CALLAZA_p_SboItem.Click();
                        base.CALLAZA_m_ModeAdd();
                    }

                    string s_String = "";
                    // The conditions are triples of alias, operator and value, joined with AND:
                    // Postable equals Y and LocManTran equals N.
                    ArrayList alSearch = new ArrayList();
                    alSearch.Add("Postable");
                    alSearch.Add(BoConditionOperation.co_EQUAL);
                    alSearch.Add("Y");
                    alSearch.Add("LocManTran");
                    alSearch.Add(BoConditionOperation.co_EQUAL);
                    alSearch.Add("N");
                    // The CFL alias must match the column read in the CHOOSE_FROM_LIST handler:
                    // FormatCode with segmentation, AcctCode without.
                    if (CALLAZA_p_AddOn.CALLAZA_p_EnableAccountSegmentation)
                    {
                        s_String = "FormatCode";
                    }
                    else
                    {
                        s_String = "AcctCode";
                    }
                    // CFL pro ucet CSK
                    callaza_i_sboCFL_UCT = CALLAZA_m_SetCFL_Item(base.CALLAZA_p_SboForm, "CALLAZA_EUCT", "S_CALLAZA_EUCT", "1", s_String, alSearch);
                    // CFL pro ucet SK (vlastni CFL)
                    callaza_i_sboCFL_UZP = CALLAZA_m_SetCFL_Item(base.CALLAZA_p_SboForm, "CALLAZA_EUZP", "S_CALLAZA_EUZP", "1", s_String, alSearch);
                    // CFL pro urcenou zalohu SK (vlastni CFL)
                    callaza_i_sboCFL_UZV = CALLAZA_m_SetCFL_Item(base.CALLAZA_p_SboForm, "CALLAZA_EUZV", "S_CALLAZA_EUZV", "1", s_String, alSearch);
                    // CFL pro ucet v matici CSK
                    callaza_i_sboCFL_MUPO = CALLAZA_m_SetCFL_Column(base.CALLAZA_p_SboForm, callaza_i_sMatrix, "CALLAZA_UPO", "S_CALLAZA_UPO", "1", s_String, alSearch);
                }
            }
            catch (Exception exc)
            {
                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "OK", "", "");
            }
        }

        /// <summary>
        /// Metoda pro pridani zaznamu.
        /// </summary>
        /// <returns>Ucel je urcen v dedicnosti CALLAZA_Form.CALLAZA_m_ITEM_PRESSED_BeforeAction().</returns>
        private bool CALLAZA_m_ADD_Pokladna()
        {
            bool bubbleEvent = true;
            if (CALLAZA_m_TestMandatoryItems(ref callaza_i_alHighLight))
            {
                try
                {
          

                    string s_KodPokl = base.CALLAZA_p_Items["CALLAZA_EKOD"].CALLAZA_p_ValueConverted;

                    // With an empty code nothing is saved and the method still returns true, so
                    // the press goes on to the base handler.
                    if (s_KodPokl != "")
                    {
                        // provest test existence uz v formu CALLAZA_FVPOKL
                        // test existence pokladny
                        string s_MySelect_ = callaza_i_sSelectPocet.Replace("callaza_parameter1", CALLAZA_m_SqlValue(s_KodPokl));
                        string c_Pocet = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(s_MySelect_);
                        // zpracovani dat - insert hlavicek
                        if (c_Pocet == "0")
                        {
                            // Obsah primary key fieldu, ktery se nachazi v CALLAZA_p_FormDataProcess.CALLAZA_p_RecordResult.CALLAZA_p_ErrorDescription
                            string s_Out = "";
                            CALLAZA_RecordResult oResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordInsert(callaza_i_sUserTableName, out s_Out, base.CALLAZA_p_ItemsChanged, null); 
                            if (oResult.CALLAZA_p_IsError)
                            {
                                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(oResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                            }
                            else
                            {
                                base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = s_Out; //! kvuli FVPOKL refreshi
                            }
                            // The add flag on the parent is cleared and the form is closed whether
                            // or not the insert reported an error.
                            callaza_i_clsFVPOKL.CALLAZA_p_PressedADD = false;
                            base.CALLAZA_p_SboForm.Close();
                        }
                        else
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ADD_Pokladna_01");
                            callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }
                }
                catch (Exception exc)
                {
                    throw exc;
                }
            }
            else
            {
                bubbleEvent = false;
                //zvyrazneni chybejicich poli
                CALLAZA_m_HighlightItems(ref callaza_i_alHighLight, "error");
            }
            return bubbleEvent;
        }

        /// <summary>
        /// Metoda pro editaci zaznamu.
        /// </summary>
        /// <returns>Ucel je urcen v dedicnosti CALLAZA_Form.CALLAZA_m_ITEM_PRESSED_BeforeAction().</returns>
        private bool CALLAZA_m_MODIFY_Pokladna()
        {
            bool bubbleEvent = true;
            // The primary key is taken from CALLAZA_EID@ first, because the duplicate check and
            // the header update below both use it.
            base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = base.CALLAZA_p_Items["CALLAZA_EID@"].CALLAZA_p_ValueConverted;

            // zvyrazneni poli
            if (CALLAZA_m_TestMandatoryItems(ref callaza_i_alHighLight))
            {
                // Kontrola povinnych poli v matici - Operace pokladen (uzivatelske)
                if (CALLAZA_m_TestMandatoryColumns(callaza_i_sMatrix, callaza_i_sboMatrix.RowCount == 0 || CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "CALLAZA_KPO", callaza_i_sboMatrix.RowCount) == "", ref callaza_i_alHighLightCol))
                {
                    try
                    {
                        bool b_Save = true;

                        // provest test existence v tabulce CALLAZA_CISPOKL
                        string s_KodPokl = base.CALLAZA_p_Items["CALLAZA_EKOD"].CALLAZA_p_ValueConverted;

                        if (s_KodPokl != "")
                        {
                            // test existence pokladny
                            string s_MySelect_ = callaza_i_sSelectExist.Replace("callaza_parameter1", CALLAZA_m_SqlValue(s_KodPokl));
                            CALLAZA_DataSupply oData = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(s_MySelect_);
                            // Another record that already uses this cash desk code blocks the
                            // save. A match whose first column equals the edited record's key is
                            // the record itself and is allowed. No rows means the code is free.
                            if (oData.CALLAZA_p_Rows.Count > 0 && oData.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value != base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted) // test zda se nejed o jiny nez editovany zaznam
                            {
                                b_Save = false;
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MODIFY_Pokladna_01");
                                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }

                            if (b_Save)
                            {
                                // radky matice nesmej byt prazdne
                                bool b_EmptyMatrix = callaza_i_sboMatrix.RowCount == 0 || CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "CALLAZA_KPO", callaza_i_sboMatrix.RowCount) == "";
                                // An empty trailing row does not count as data, so at least one
                                // filled row is required. If the last row is empty the matrix
                                // needs two or more rows, otherwise one or more. For example, one
                                // row with an empty CALLAZA_KPO fails and two rows with only the
                                // last one empty pass. Zero rows fail too, because b_EmptyMatrix
                                // is then true.
                                if ((b_EmptyMatrix && callaza_i_sboMatrix.RowCount < 2) || (!b_EmptyMatrix && callaza_i_sboMatrix.RowCount < 1))
                                {
                                    b_Save = false;
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MODIFY_Pokladna_02");
                                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }

                                // zpracovani dat - update 
                                if (b_Save)
                                {
                                    // The trailing empty row is removed from the grid before the
                                    // transaction starts, so CALLAZA_m_GetRecords below sees only
                                    // entered rows. Rows with an empty CALLAZA_KPO are still
                                    // skipped inside the loop.
                                    if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "CALLAZA_KPO", callaza_i_sboMatrix.RowCount) == "")
                                    {
                                        callaza_i_sboMatrix.DeleteRow(callaza_i_sboMatrix.RowCount);
                                    }
                                    // From here the old lines are deleted, the header is updated
                                    // and each line is recreated, all inside one company
                                    // transaction. It is committed only when every step succeeded
                                    // and rolled back otherwise.
                                    base.CALLAZA_p_SboCompany.StartTransaction();

                                    bool b_Save_ = true;

                                    // callaza_i_sMatrixID holds the comma-joined Col1 values read
                                    // at load time, e.g. "5,7,9". It is empty when the matrix was
                                    // loaded with no rows, and then no old lines are deleted.
                                    if (callaza_i_sMatrixID != "")
                                    {
                                        // vymaz z cross-reference tabulky
                                        s_MySelect_ = callaza_i_sSelectDeletePoklOper.Replace("callaza_parameter1", callaza_i_sMatrixID);
                                        if (!CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(s_MySelect_, out callaza_i_sErrMsg))
                                        {
                                            // If the old lines cannot be deleted, neither the
                                            // header nor any line is written.
                                            b_Save_ = false;
                                            callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                        }
                                    }
                                    
                                    if (b_Save_)
                                    {
                                        // update 'hlavicky'
                                        CALLAZA_RecordResult oResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, base.CALLAZA_p_ItemsChanged, null);
                                        if (oResult.CALLAZA_p_IsError)
                                        {
                                            // A failed header update also undoes the line deletion
                                            // above, through the rollback that follows.
                                            b_Save_ = false;
                                            callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(oResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                                        }
                                        else
                                        {
                                            //update nebo insert nove 'detail'
                                            System.Data.DataTable dtRows = base.CALLAZA_p_Matrixes[callaza_i_sMatrix].CALLAZA_m_GetRecords();
                                            if (dtRows.Rows.Count > 0)
                                            {
                                                string s_Out = "";
                                                foreach (DataRow oRowMtx in dtRows.Rows)
                                                {
                                                    // prazdne spodni radky neuklada
                                                    if (oRowMtx["CALLAZA_KPO"].ToString() != "")
                                                    {
                                                        // The additive values are cleared for every row so
                                                        // that fields of the previous row are not written
                                                        // into this one.
                                                        base.CALLAZA_p_AdditiveValues.Clear();
                                                        // zpracovani dat - vytvoreni noveho zaznamu 'detailu'
                                                        oResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_sUserTableNameLines, out s_Out, null, null);
                                                        if (oResult.CALLAZA_p_IsError)
                                                        {
                                                            b_Save_ = false;
                                                            callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(oResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                                                            break;
                                                        }
                                                        if (!oResult.CALLAZA_p_IsError)
                                                        {
                                                            base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_KP", callaza_i_sUserTableNameLines, "U_KodPokl", oRowMtx["CALLAZA_KP"].ToString());
                                                            base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_TPO", callaza_i_sUserTableNameLines, "U_TypPokl", oRowMtx["CALLAZA_TPO"].ToString());
                                                            base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_KPO", callaza_i_sUserTableNameLines, "U_KodPoklOper", oRowMtx["CALLAZA_KPO"].ToString());
                                                            base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_NPO", callaza_i_sUserTableNameLines, "U_NazPoklO", oRowMtx["CALLAZA_NPO"].ToString());
                                                            base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_UPO", callaza_i_sUserTableNameLines, "U_UcetPO", oRowMtx["CALLAZA_UPO"].ToString());
                                                            base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_KDPH", callaza_i_sUserTableNameLines, "U_KodDPH", oRowMtx["CALLAZA_KDPH"].ToString());
                                                            base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_KPC", callaza_i_sUserTableNameLines, "U_ProfitCntr", oRowMtx["CALLAZA_KPC"].ToString());
                                                            base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_KPC2", callaza_i_sUserTableNameLines, "U_ProfitCnt2", oRowMtx["CALLAZA_KPC2"].ToString());
                                                            base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_KPC3", callaza_i_sUserTableNameLines, "U_ProfitCnt3", oRowMtx["CALLAZA_KPC3"].ToString());
                                                            base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_KPC4", callaza_i_sUserTableNameLines, "U_ProfitCnt4", oRowMtx["CALLAZA_KPC4"].ToString());
                                                            base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_KPC5", callaza_i_sUserTableNameLines, "U_ProfitCnt5", oRowMtx["CALLAZA_KPC5"].ToString());
                                                            base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_KPR", callaza_i_sUserTableNameLines, "U_Projekt", oRowMtx["CALLAZA_KPR"].ToString());

                                                            oResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableNameLines, s_Out, null, base.CALLAZA_p_AdditiveValues);
                                                            // b_Save_ only ever goes from true to false here.
                                                            // The first failing row shows its error and stops
                                                            // the loop, which leads to the rollback below.
                                                            b_Save_ &= !oResult.CALLAZA_p_IsError;
                                                            if (!b_Save_)
                                                            {
                                                                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(oResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                                                                break;
                                                            }
                                                        }
                                                    }  //end prazdmy radek nesmi byt ulozen
                                                }
                                            }
                                        }
                                    }

                                    if (b_Save_)
                                    {
                                        base.CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
                                    }
                                    else if (base.CALLAZA_p_SboCompany.InTransaction)
                                    {
                                        base.CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
                                    }
                                    
                                    // The modify flag on the parent is cleared and the form is
                                    // closed whether the transaction was committed or rolled back.
                                    callaza_i_clsFVPOKL.CALLAZA_p_PressedMODIFY = false;
                                    base.CALLAZA_p_SboForm.Close();
                                }
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        // An exception thrown while the transaction is open rolls it back before
                        // the exception is passed on, so the company is not left inside a
                        // transaction.
                        if (base.CALLAZA_p_SboCompany.InTransaction)
                        {
                            base.CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
                        }
                        throw exc;
                    }
                }
                else
                {
                    bubbleEvent = false;
                    //zvyrazneni chybejicich poli matice
                    CALLAZA_m_HighlightColumns(callaza_i_sMatrix, ref callaza_i_alHighLightCol, "error");
                }
            }
            else
            {
                bubbleEvent = false;
                //zvyrazneni chybejicich poli
                CALLAZA_m_HighlightItems(ref callaza_i_alHighLight, "error");
            }
            return bubbleEvent;
        }

        /// <summary>
        /// Metoda pro naplneni matice zaznamy z CALLAZA_OPERPOKL.
        /// </summary>
        private void CALLAZA_m_InitMatrix()
        {
            try
            {
                string s_MySelect_ = callaza_i_sSelectPoklOper.Replace("callaza_parameter1", CALLAZA_m_SqlValue(callaza_i_clsFVPOKL.CALLAZA_p_KodPokladny));
                callaza_i_clsMatrix.CALLAZA_m_SetMatrixFromDataSupply(s_MySelect_);

                // matice out ID
                if (callaza_i_sboMatrix.RowCount > 0)
                {
                    for (int i = 1; i <= callaza_i_sboMatrix.RowCount; i++)
                    {
                        // The IDs are collected from Col1 of every loaded row and joined with
                        // commas; rows with 5, 7 and 9 give "5,7,9,", and the last comma is cut
                        // off below. The field is only appended to, so it relies on
                        // CALLAZA_m_LoadForm clearing it before this call.
                        callaza_i_sMatrixID += callaza_i_clsMatrix.CALLAZA_m_GetCellValue("Col1", i) + ",";
                    }
                    callaza_i_sMatrixID = callaza_i_sMatrixID.Substring(0, callaza_i_sMatrixID.Length - 1);
                }

                // pridani prazdneho radku
                callaza_i_clsMatrix.CALLAZA_m_AddRow();
                callaza_i_sboMatrix.GetLineData(callaza_i_sboMatrix.RowCount);
                // kod pokladny
                callaza_i_clsMatrix.CALLAZA_p_ColumnsMtx["CALLAZA_KP"].CALLAZA_p_ValueConverted = callaza_i_clsFVPOKL.CALLAZA_p_KodPokladny;

                // The row is read into the column data sources, the code is set there, and the row
                // is written back, so only the new last row changes.
                callaza_i_sboMatrix.SetLineData(callaza_i_sboMatrix.RowCount);
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Metoda pro pridani noveho radku.
        /// Volano z udalosti CALLAZA_m_RowAdd_BeforeActionTRUE().
        /// </summary>
        private void CALLAZA_m_AddEmptyUserMatrixRow()
        {
            try
            {
                callaza_i_clsMatrix.CALLAZA_m_AddRow();
                callaza_i_sboMatrix.GetLineData(callaza_i_sboMatrix.RowCount);
                callaza_i_clsMatrix.CALLAZA_p_ColumnsMtx["CALLAZA_KP"].CALLAZA_p_ValueConverted = callaza_i_clsFVPOKL.CALLAZA_p_KodPokladny;
                callaza_i_sboMatrix.SetLineData(callaza_i_sboMatrix.RowCount);
                // The click puts the cursor into the CALLAZA_KP cell of the new row.
                callaza_i_sboMatrix.Columns.Item("CALLAZA_KP").Cells.Item(callaza_i_sboMatrix.RowCount).Click();
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Metoda pro odebrani radku.
        /// Volano z udalosti CALLAZA_m_RowDelete_BeforeActionTRUE().
        /// </summary>
        private void CALLAZA_m_DeleteUserMatrixRow()
        {
            // Row 0 means no row has been chosen in Col0 since the last delete. The user then gets
            // the same message as for an empty row.
            int i_Row = callaza_i_iMatrixRow;
            if (i_Row > 0)
            {
                try
                {
                    if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "CALLAZA_KPO", i_Row) != "")
                    {
                        int iBtn;
                        bool i_OK = false;

                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeleteUserMatrixRow_01"); // Vybraný řádek bude odebrán, chcete pokračovat?
                        iBtn = callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "");
                        // MessageBox returns the 1-based index of the pressed button, so 1 is the
                        // first button, CALLAZA_p_MessageOK.
                        i_OK = iBtn == 1;

                        if (i_OK)
                        {
                            callaza_i_sboMatrix.DeleteRow(i_Row);
                            // Row numbers in Col0 are rewritten from the deleted position
                            // downward. For example, deleting row 2 of 4 leaves three rows, and
                            // rows 2 and 3 get "2" and "3".
                            for (int i = i_Row; i <= callaza_i_sboMatrix.RowCount; i++)
                            {
                                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_i_sboMatrix, "Col0", i, i.ToString());
                            }
                            // viditelny update poradi radku
                            callaza_i_sboItemMatrix.Update();
                            
                            // In add mode the form is not switched to update mode, so a new record
                            // keeps its add state.
                            if (base.CALLAZA_p_SboForm.Mode != BoFormMode.fm_ADD_MODE) {
                                base.CALLAZA_m_ModeUpdate();
                            }
                
                        }
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeleteUserMatrixRow_02"); // Nelze odebrat prázdný řádek !
                        callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
                catch (Exception exc)
                {
                    throw exc;
                }
            }
            else
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeleteUserMatrixRow_02"); // Nelze odebrat prázdný řádek !
                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
            callaza_i_sboMatrix.ClearSelections();
            // The stored row is reset, so a later delete without a new Col0 click removes nothing.
            callaza_i_iMatrixRow = 0;
        }

        /// <summary>
        /// Metoda zjisti zda je na matici zadany KPO s danym TPO.
        /// </summary>
        /// <param name="callaza_a_sKPO">KPO.</param>
        /// <param name="callaza_a_sTPO">TPO.</param>
        /// <param name="callaza_a_iRow">Radek validace.</param>
        /// <returns>True pokud existuje.</returns>
        private bool CALLAZA_m_ExistKPO(string callaza_a_sKPO, string callaza_a_sTPO, int callaza_a_iRow)
        {
            bool b_Exist = false;
            
            try 
	        {	        
		        // The validated row itself is skipped, so a row never matches itself. The first
		        // match ends the search and shows the message once.
		        for (int i = 1; i <= callaza_i_sboMatrix.RowCount; i++)
                {
                    if (i != callaza_a_iRow)
                    {
                        if (callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_KPO", i) == callaza_a_sKPO && callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_TPO", i) == callaza_a_sTPO)
                        {
                            b_Exist = true;
                            break;
                        }
                    }
                }
                if (b_Exist)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExistKPO_01"); // Kód pokladní operace již používán, zadejte jiný!
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
	        }
	        catch 
	        {
	        }
            return b_Exist;
        }

        /// <summary>
        /// Vytvoreni CFL k polozce formu.
        /// </summary>
        /// <param name="callaza_a_sboForm">Formular SBO.</param>
        /// <param name="callaza_a_sItemUID">UniqueID polozky formu.</param>
        /// <param name="callaza_a_sCFLUID">UniqueID CFL vytvoreneho v ChooseFromListCollection.</param>
        /// <param name="callaza_a_sObjectType">ObjectType vytvoreneho CFL v ChooseFromListCollection.</param>
        /// <param name="callaza_a_sAlias">Alias pro condition.</param>
        /// <param name="callaza_a_alConditions">Trojice ConditionAlias, ConditionOperator a hodnota podminky (pokud je null, pouzije se podminka NOT NULL na alias).</param>
        /// <returns>ChooseFromList objekt.</returns>
        public SAPbouiCOM.ChooseFromList CALLAZA_m_SetCFL_Item(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID, string callaza_a_sCFLUID, string callaza_a_sObjectType, string callaza_a_sAlias, ArrayList callaza_a_alConditions)
        {
            ChooseFromList oCFL = null;
            ChooseFromListCreationParams oCFLParams;
            oCFLParams = (ChooseFromListCreationParams)(callaza_i_clsAddOn.CALLAZA_p_SboApplication.CreateObject(BoCreatableObjectType.cot_ChooseFromListCreationParams));
            // One record per pick; both handlers read only row 0 of SelectedObjects.
            oCFLParams.MultiSelection = false; // multiselekce false vybira se na jeden radek;
            ChooseFromListCollection oCFLs = callaza_a_sboForm.ChooseFromLists;

            try
            {
                // pokud uz tento CFL existuje, vrati se
                if (oCFLs.Count > 0)
                {
                    foreach (ChooseFromList var in oCFLs)
                    {
                        if (var.UniqueID == callaza_a_sCFLUID)
                        {
                            // An existing CFL with this UID is returned as it is. Its conditions
                            // and its item binding are not set again, so the first call decides
                            // them.
                            return var;
                        }
                    }
                }
                oCFLParams.ObjectType = callaza_a_sObjectType;
                oCFLParams.UniqueID = callaza_a_sCFLUID;
                // pridani noveho CFL spolu s podminky pro doplneni hodnoty do CFL
                oCFL = oCFLs.Add(oCFLParams);
                   
                SAPbouiCOM.Conditions oConditions = oCFL.GetConditions();
                // nastaveni podminky pro CFL
                if (callaza_a_alConditions != null)
                {
                    // The list is read in steps of three, and a count that is not a multiple of
                    // three throws when the missing element is read. Every condition except the
                    // last gets cr_AND.
                    for (int i = 0; i < callaza_a_alConditions.Count; i += 3)
                    {
                        SAPbouiCOM.Condition oCondition = oConditions.Add();
                        oCondition.Alias = callaza_a_alConditions[i].ToString();
                        oCondition.Operation = (BoConditionOperation)callaza_a_alConditions[i + 1];
                        oCondition.CondVal = callaza_a_alConditions[i + 2].ToString();
                        if (i + 3 < callaza_a_alConditions.Count) oCondition.Relationship = BoConditionRelationship.cr_AND;
                    }
                    oCFL.SetConditions(oConditions); // nastaveni podminek CFL na polozky uvedene v poli pro query parametry CFL
                }
                else
                {
                    // Without a list, a single NOT NULL condition on the alias is used.
                    SAPbouiCOM.Condition oCondition = oConditions.Add();
                    oCondition.Alias = callaza_a_sAlias;
                    oCondition.Operation = SAPbouiCOM.BoConditionOperation.co_NOT_NULL;
                    oCFL.SetConditions(oConditions); // nastaveni podminek CFL na polozky uvedene v poli pro query parametry CFL
                }

                // priradi vytvoreny CFL polozce s konkretnim UniqueID
                SAPbouiCOM.EditText oEdit = (SAPbouiCOM.EditText)(callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Specific);
                oEdit.ChooseFromListUID = callaza_a_sCFLUID;
                oEdit.ChooseFromListAlias = callaza_a_sAlias;
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return oCFL;
        }

        /// <summary>
        /// Metoda vytvori CFL k prvku matici - promenne column a priradi jej samotnemu sloupci, uloz CFL do kolekce dodatecnych CFL.
        /// </summary>
        /// <param name="callaza_a_sboForm">Formular SBO.</param>
        /// <param name="callaza_a_sMatrix">UniqueID matice formu.</param>
        /// <param name="callaza_a_sColumnUID">UniqueID polozky matice formu.</param>
        /// <param name="callaza_a_sCFLUID">UniqueID CFL vytvoreneho v ChooseFromListCollection.</param>
        /// <param name="callaza_a_sObjectType">ObjectType vytvoreneho CFL v ChooseFromListCollection.</param>
        /// <param name="callaza_a_sAlias">Alias pro condition.</param>
        /// <param name="callaza_a_alConditions">Trojice ConditionAlias, ConditionOperator a hodnota podminky (pokud je null, pouzije se podminka NOT NULL na alias).</param>
        /// <returns>ChooseFromList objekt.</returns>
        public SAPbouiCOM.ChooseFromList CALLAZA_m_SetCFL_Column(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrix, string callaza_a_sColumnUID, string callaza_a_sCFLUID, string callaza_a_sObjectType, string callaza_a_sAlias, ArrayList callaza_a_alConditions)
        {
            ChooseFromList oCFL = null;
            ChooseFromListCreationParams oCFLParams;
            oCFLParams = (ChooseFromListCreationParams)(callaza_i_clsAddOn.CALLAZA_p_SboApplication.CreateObject(BoCreatableObjectType.cot_ChooseFromListCreationParams));
            oCFLParams.MultiSelection = false; // multiselekce false vybira se na jeden radek;
            ChooseFromListCollection oCFLs = callaza_a_sboForm.ChooseFromLists;

            try
            {
                // pokud uz tento CFL existuje, vrati se
                if (oCFLs.Count > 0)
                {
                    foreach (ChooseFromList var in oCFLs)
                    {
                        if (var.UniqueID == callaza_a_sCFLUID)
                        {
                            // As for items, an existing CFL is returned without rebinding the
                            // column or changing its conditions.
                            return var;
                        }
                    }
                }
                oCFLParams.ObjectType = callaza_a_sObjectType;
                oCFLParams.UniqueID = callaza_a_sCFLUID;
                // pridani noveho
                oCFL = oCFLs.Add(oCFLParams); 

                SAPbouiCOM.Conditions oConditions = oCFL.GetConditions();
                // nastaveni podminky pro CFL
                if (callaza_a_alConditions != null)
                {
                    // Conditions are read as triples joined by AND, the same way as in
                    // CALLAZA_m_SetCFL_Item.
                    for (int i = 0; i < callaza_a_alConditions.Count; i += 3)
                    {
                        SAPbouiCOM.Condition oCondition = oConditions.Add();
                        oCondition.Alias = callaza_a_alConditions[i].ToString();
                        oCondition.Operation = (BoConditionOperation)callaza_a_alConditions[i + 1];
                        oCondition.CondVal = callaza_a_alConditions[i + 2].ToString();
                        if (i + 3 < callaza_a_alConditions.Count) oCondition.Relationship = BoConditionRelationship.cr_AND;
                    }
                    oCFL.SetConditions(oConditions); // nastaveni podminek CFL na polozky uvedene v poli pro query parametry CFL
                }
                else
                {
                    SAPbouiCOM.Condition oCondition = oConditions.Add();
                    oCondition.Alias = callaza_a_sAlias;
                    oCondition.Operation = SAPbouiCOM.BoConditionOperation.co_NOT_NULL;
                    oCFL.SetConditions(oConditions); // nastaveni podminek CFL na polozky uvedene v poli pro query parametry CFL
                }
                // priradi vytvoreny CFL polozce v matici
                SAPbouiCOM.Matrix oMatrix = (SAPbouiCOM.Matrix)(callaza_a_sboForm.Items.Item(callaza_a_sMatrix).Specific);
                SAPbouiCOM.Column oColumn = oMatrix.Columns.Item(callaza_a_sColumnUID);
                oColumn.ChooseFromListUID = callaza_a_sCFLUID;
                oColumn.ChooseFromListAlias = callaza_a_sAlias;
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return oCFL;
        }

        /// <summary>
        /// Metoda pro testovani povinnych poli ve formu.
        /// </summary>
        /// <param name="callaza_a_alHighLight">Pole pro zvyrazneni chybejicich poli (ItemUID).</param>
        /// <returns>Ucel je urcen v metode CALLAZA_m_ADD_Pokladna(), CALLAZA_m_MODIFY_Pokladna().</returns>
        public bool CALLAZA_m_TestMandatoryItems(ref ArrayList callaza_a_alHighLight)
        {
            bool b_Save = true;
            try
            {
                callaza_a_alHighLight.Clear();
                // Mandatory items are checked only in add or update mode. In any other mode the
                // method returns true with an empty list.
                if (base.CALLAZA_p_SboForm.Mode == BoFormMode.fm_ADD_MODE || base.CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
                {
                    string sHighLight = "";
                    foreach (CALLAZA_Item poli in base.CALLAZA_p_Items.CALLAZA_p_MandatoryItems)
                    {
                        if (poli.CALLAZA_p_Value == "")
                        {
                            b_Save = false;
                            sHighLight = poli.CALLAZA_p_ItemUID;
                            // jmeno polozky je CALLAZA_E... zatimco label je CALLAZA_L.., proto se meni 5. pismeno
                            sHighLight = sHighLight.Substring(0, 8) + "L" + sHighLight.Substring(9);
                            callaza_a_alHighLight.Add(sHighLight);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return b_Save;
        }

        /// <summary>
        /// Metoda pro testovani povinnych sloupcu na matici.
        /// CALLAZA_p_MatrixColumns() nahrati sloupcu matice ulozenych v mem. do objektu mapovanych na CALLAZA_ColumnMtx.
        /// Objekty CALLAZA_ColumnMtx obsahuji i promennou 'povinnost' sloupce.
        /// </summary>
        /// <param name="callaza_a_sMatrixUID">UID matice ve formu.</param>
        /// <param name="callaza_a_bEmptyBottomRow">Posledni prazdny radek vynechat.</param>
        /// <param name="callaza_a_alHighLightCol">Pole pro zvyrazneni chybejicich poli na matici (ColumnUID).</param>
        /// <returns>Ucel je urcen v metode CALLAZA_m_ADD_Pokladna or CALLAZA_m_MODIFY_Pokladna.</returns>
        public bool CALLAZA_m_TestMandatoryColumns(string callaza_a_sMatrixUID, bool callaza_a_bEmptyBottomRow, ref ArrayList callaza_a_alHighLightCol)
        {
            bool b_Save = true;
            Hashtable ht_Col = new Hashtable();
            try
            {
                callaza_a_alHighLightCol.Clear();
                if (base.CALLAZA_p_SboForm.Mode == BoFormMode.fm_ADD_MODE || base.CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
                {
                    CALLAZA_Matrix oMtx = base.CALLAZA_p_Matrixes[callaza_a_sMatrixUID];
                    int i_numRows = oMtx.CALLAZA_m_RowsCount();
                    if (callaza_a_bEmptyBottomRow)
                    {
                        // When the last row is a placeholder, only the rows above it are checked.
                        // For example, 4 rows with an empty last row check rows 1 to 3.
                        i_numRows -= 1; // predposledni radek 
                    }
                    if (i_numRows > 0)
                    {
                        BoDataType boType;
                        string sValue = "";
                        for (int i = 1; i <= i_numRows; i++)
                        {
                            oMtx.CALLAZA_m_GetLineData(i);
                            foreach (CALLAZA_ColumnMtx col in oMtx.CALLAZA_p_ColumnsMtx.CALLAZA_p_MandatoryColumns) // vsechny povinne sloupce na matici
                            {
                                // testovani, hodnota DATE nebo text
                                boType = col.CALLAZA_p_SboUserDataSource.DataType;
                                sValue = col.CALLAZA_p_ValueConverted;
                                // Date and text columns fail when empty. Every other type is
                                // parsed as a decimal and fails at 0, so a numeric 0 counts as
                                // missing.
                                if (boType == BoDataType.dt_DATE || boType == BoDataType.dt_LONG_TEXT || boType == BoDataType.dt_SHORT_TEXT)
                                {
                                    if (sValue == "")
                                    {
                                        b_Save = false;
                                        // The hashtable keeps each failing column once, however
                                        // many rows miss it.
                                        if (!ht_Col.ContainsKey(col.CALLAZA_p_ColumnUID))
                                        {
                                            ht_Col.Add(col.CALLAZA_p_ColumnUID, "");
                                        }
                                    }
                                }
                                else
                                {
                                    // testovani, hodnota NUMERIC
                                    if (CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(sValue) == 0M)
                                    {
                                        b_Save = false;
                                        if (!ht_Col.ContainsKey(col.CALLAZA_p_ColumnUID))
                                        {
                                            ht_Col.Add(col.CALLAZA_p_ColumnUID, "");
                                        }
                                    }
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
            // The highlight list is filled only when the test failed; it was cleared at the start.
            if (!b_Save)
            {
                foreach (DictionaryEntry var in ht_Col)
                {
                    callaza_a_alHighLightCol.Add(var.Key);
                }
            }
            return b_Save;
        }

        /// <summary>
        /// Metoda pro zvyrazneni polozek ve formu.
        /// </summary>
        /// <param name="callaza_a_alItems">Pole jmen jednotlivych polozek ve formu urcenych pro zvyrazneni.</param>
        /// <param name="callaza_a_sMode">Oznacuje zda se jedna o zvyraznemi chyby(error) nebo jen odstraneni zvyrazneni (normal).</param>
        public void CALLAZA_m_HighlightItems(ref ArrayList callaza_a_alItems, string callaza_a_sMode)
        {
            try 
            {
                if (callaza_a_alItems.Count > 0)
                {
                    int i_BackColor = -9;
                    switch (callaza_a_sMode)
                    {
                        case "normal": i_BackColor = -1; break;
                        case "error": i_BackColor = 8421631; break;
                        default: break;
                    }
                    // -9 means no known mode was given, and then no colour is changed.
                    if (i_BackColor > -9)
                    {
                        foreach (string sUID in callaza_a_alItems)
                        {
                            base.CALLAZA_p_Items[sUID].CALLAZA_p_SboItem.BackColor = i_BackColor;
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Metoda pro zvýraznění sloupců v matici ve formu.
        /// </summary>
        /// <param name="callaza_a_sMatrixUID">UID matice formu.</param>
        /// <param name="callaza_a_alColumns">Pole s názvy jednotlivých sloupců matice určených pro zvýraznění.</param>
        /// <param name="callaza_a_sMode">Oznacuje zda se jedna o zvyraznemi chyby (error) nebo jen odstraneni zvyrazneni (normal).</param>
        public void CALLAZA_m_HighlightColumns(string callaza_a_sMatrixUID, ref ArrayList callaza_a_alColumns, string callaza_a_sMode)
        {
            try
            {
                if (callaza_a_alColumns.Count > 0)
                {
                    int i_BackColor = -9;
                    switch (callaza_a_sMode)
                    {
                        case "normal": i_BackColor = -1; break;
                        case "error": i_BackColor = 8421631; break;// INFO: numeric colour: 8421631 (0x8080FF)
                        default: break;
                    }
                    // An unknown mode leaves column colours unchanged as well.
                    if (i_BackColor > -9)
                    {
                        SAPbouiCOM.Columns oColumns = base.CALLAZA_p_Matrixes[callaza_a_sMatrixUID].CALLAZA_p_SboMatrix.Columns;
                        foreach (string sUID in callaza_a_alColumns)
                        {
                            oColumns.Item(sUID).BackColor = i_BackColor;
                        }
                    }
                }
            }
            catch { }
        }
        
        #endregion
    }
}
