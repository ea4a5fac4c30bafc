/*
 * Runs a selection dialog that lists rows in the CALLAZA_MPP matrix and hands the chosen series
 * back to a parent CALLAZA_FVPLN form. The constructor keeps the parent and loads three SQL
 * statements from the form's XML source, and form load fills and binds the matrix from the first
 * one. On the "1" button in update mode, all rows marked "Y" must share one Mena|Method|Grouped
 * key, and their series are joined and checked with the other two statements. If the check passes,
 * the series and grouping are written to the parent and the dialog closes. A double-click on a row
 * opens CALLAZA_FDPPLN with this form as its parent.
 */
using System;

using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;

namespace CALLAZA.BANKA
{
    public class CALLAZA_FZPP : CALLAZA_Form
    {
        /// <summary>
        /// Add-on passed to the constructor; the CALLAZA_p_AddOn and CALLAZA_p_Bussiness properties
        /// go through it.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;

        private string callaza_i_sFormName = "CALLAZA_FZPP";
        private string callaza_i_sErrMsg = string.Empty;

        /// <summary>
        /// Matrix and user data sources are bound in CALLAZA_m_LoadForm, so they are null until the
        /// form has loaded.
        /// </summary>
        private SAPbouiCOM.Matrix _sboMatrix;

        /// <summary>
        /// GetLineData copies one matrix row into these sources, so they hold the values of the row
        /// last read.
        /// </summary>
        private SAPbouiCOM.UserDataSource _usdSeries;
        private SAPbouiCOM.UserDataSource _usdMena;
        private SAPbouiCOM.UserDataSource _usdMethod;
        private SAPbouiCOM.UserDataSource _usdGrouped;
        private SAPbouiCOM.UserDataSource _usdYN;

        /// <summary>
        /// Column Col1 of the last double-clicked row, set just before the child form is created.
        /// </summary>
        private string _sSeries = "";

        /// <summary>
        /// Set only when the parent object is a CALLAZA_FVPLN; form load and both buttons use it
        /// without a null check.
        /// </summary>
        private CALLAZA_FVPLN _clsFVPLN;
        private System.Collections.Hashtable _htFZPPParams = new System.Collections.Hashtable();

        /// <summary>
        /// Statements 1, 2 and 3 from the form's SQL XML source; the duplicate checks replace the
        /// text callaza_parameter with the series list.
        /// </summary>
        private string callaza_i_sSelectMatrix = "";
        private string callaza_i_sSelectDuplDoklad1 = "";
        private string callaza_i_sSelectDuplDoklad2 = "";

        public CALLAZA_FZPP(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName,
            object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;

            if (callaza_a_ParentObject != null)
            {
                // Matches the parent by its full type name, so any other parent type leaves
                // _clsFVPLN unset.
                switch (this.CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.BANKA.CALLAZA_FVPLN":
                        this._clsFVPLN = (CALLAZA_FVPLN)this.CALLAZA_p_ParentObject;
                        break;
                }
            }

            this.callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            this.callaza_i_sSelectDuplDoklad1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
            this.callaza_i_sSelectDuplDoklad2 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
        }

        #region Public Properties

        /// <summary>
        /// Returns CALLAZA add-on object
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Returns bussiness layer object
        /// </summary>
        public BANKA.CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        public string CALLAZA_p_Series
        {
            get { return this._sSeries; }
        }

        #endregion

        #region Form event handling

        /// <summary>
        /// The matrix and data sources are bound before the base load handler runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal,
            out bool BubbleEvent)
        {
            try
            {
                // Row 0 is excluded, so only double-clicks on a data row of CALLAZA_MPP open the
                // detail form; errors are swallowed and the base handler still runs.
                if (pVal.Row > 0)
                {
                    switch (pVal.ItemUID)
                    {
                        case "CALLAZA_MPP":
                            this.CALLAZA_m_DetailDavky(ref pVal);
                            break;
                    }
                }
            }
            catch { }

            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal,
            out bool BubbleEvent)
        {
            // The loop only ever sets it to false, and it is read after the switch and before the
            // base call, so it needs a starting value.
            BubbleEvent = true; //necessary here !

            try
            {
                switch (pVal.ItemUID)
                {
                    case "1":
                        string tsSeries = "";
                        string tsGrouped = "";
                        string tsKey = "";

                        // Outside update mode or with an empty matrix, nothing is checked or sent
                        // to the parent and the press goes on to the base handler.
                        if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_UPDATE_MODE && this._sboMatrix.RowCount > 0)
                        {
                            for (int tiRow = 1; tiRow <= this._sboMatrix.RowCount; tiRow++)
                            {
                                this._sboMatrix.GetLineData(tiRow);

                                if (this._usdYN.ValueEx == "Y")
                                {
                                    // The first selected row fixes the key. For example, rows
                                    // "EUR|T|N" and "CZK|T|N" both marked Y stop the loop at the
                                    // second one.
                                    if (tsKey == "")
                                        tsKey = this._usdMena.ValueEx + "|" + this._usdMethod.ValueEx + "|" + this._usdGrouped.ValueEx;

                                    if (tsKey != this._usdMena.ValueEx + "|" + this._usdMethod.ValueEx + "|" + this._usdGrouped.ValueEx)
                                    {
                                        tsSeries = "";
                                        BubbleEvent = false;
                                        this.callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                            this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
                                        this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                                        // Leaves only the row loop; BubbleEvent is false, so the
                                        // checks and the hand-off below are skipped.
                                        break;
                                    }

                                    // Single quotes are doubled so the value can sit in SQL.
                                    // Series A1 and B'2 give "A1,B''2," and the trailing comma is
                                    // cut below.
                                    tsSeries += this._usdSeries.ValueEx.Replace("'", "''") + ",";

                                    // All selected rows share one key, so the last value stands
                                    // for the whole selection.
                                    tsGrouped = this._usdGrouped.ValueEx;
                                }
                            }
                        }
                        else
                            break;

                        if (BubbleEvent)
                        {
                            if (tsSeries != "")
                                tsSeries = tsSeries.Substring(0, tsSeries.Length - 1);

                            // With no selected rows the placeholder is replaced by an empty
                            // string.
                            string tsSelect = this.callaza_i_sSelectDuplDoklad1.Replace("callaza_parameter", tsSeries);
                            string tsFirstValue = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(tsSelect);

                            tsSelect = this.callaza_i_sSelectDuplDoklad2.Replace("callaza_parameter", tsSeries);
                            string tsSecondValue = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(tsSelect);

                            // If the first values of the two statements differ, the user must
                            // confirm with the first button (Yes, returns 1) or the press is
                            // cancelled.
                            if (tsSecondValue != tsFirstValue)
                            {
                                this.callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                    this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_02");
                                this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                                BubbleEvent = (this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes,
                                    this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1);
                            }
                        }

                        // Only a passing selection reaches the parent: series list and grouping
                        // are stored, then the dialog closes.
                        if (BubbleEvent)
                        {
                            this._clsFVPLN.CALLAZA_p_SeriesPP = tsSeries;
                            this._clsFVPLN.CALLAZA_p_GroupedPP = tsGrouped;
                            this.CALLAZA_p_SboForm.Close();
                        }
                        break;
                    // The cancel button clears the parent's series so no earlier selection is
                    // used.
                    case "2":
                        this._clsFVPLN.CALLAZA_p_SeriesPP = "";
                        break;
                }
            }
            catch (Exception ex) { string tsErr = ex.Message; }

            // A false value skips the base handler, so the form stays open after a rejected
            // selection.
            if (BubbleEvent)
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region Private methods

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // Turns off all six toolbar icons the base form offers.
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // The matrix is filled from statement 1 before its object and data sources are
                // looked up.
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(this.CALLAZA_p_SboForm, "CALLAZA_MPP", this.callaza_i_sSelectMatrix);
                this._sboMatrix = (SAPbouiCOM.Matrix)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MPP").Specific;
                this._usdSeries = this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_SER");
                this._usdMena = this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_MEN");
                this._usdMethod = this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_MET");
                this._usdGrouped = this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_GRP");
                this._usdYN = this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_YN");

                // Tells the parent form this dialog is open.
                this._clsFVPLN.CALLAZA_p_ActiveFZPP = true;
            }
            catch (Exception ex) { throw ex; }
        }

        private void CALLAZA_m_DetailDavky(ref SAPbouiCOM.ItemEvent pVal)
        {
            try
            {
                // Col1 of the clicked row is stored first because the new form is created with
                // this form as its parent object.
                this._sSeries = this.CALLAZA_p_Matrixes["CALLAZA_MPP"].CALLAZA_m_GetCellValue("Col1", pVal.Row);

                this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPPLN", this);
            }
            catch (Exception ex) { throw ex; }
        }
        #endregion
    }
}
