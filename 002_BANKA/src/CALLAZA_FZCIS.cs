/*
 * A list form that shows one code list in a matrix and lets the user open, add or delete its
 * records. The constructor links the form to a CALLAZA_SAPMENU parent, takes the list code from it
 * and loads three SQL texts: the matrix query, a usage check and a follow-up update. On load, the
 * user table name and matrix UID are built from that code and the matrix is filled. A click on a
 * row's Col0 cell stores that row's values in fields. A double click and the Add and Delete
 * buttons read those fields, then clear them and reload the matrix.
 */
using System;
using System.Windows.Forms;
using System.Linq.Expressions;
using SAPbouiCOM;
using System.Drawing.Printing;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;


namespace CALLAZA.BANKA
{
    /// <summary>
    /// Uživatelský doplněk CALLAZA.
    /// </summary>
    public class CALLAZA_FZCIS : CALLAZA_Form
    {
        #region Globals and Parameters

        private CALLAZA_AddOn callaza_i_clsAddOn;

        private string callaza_i_sFormName = "CALLAZA_FZCIS";
        /// <summary>
        /// Taken from Col8 of the clicked row; null until a Col0 click, and reset to null after
        /// each delete attempt.
        /// </summary>
        private string callaza_i_sPriznakCALLAZA;

        private string callaza_i_sErrMsg = String.Empty;

        /// <summary>
        /// Built in CALLAZA_m_LoadForm; used as the table for record update and delete.
        /// </summary>
        private string callaza_i_sUserTableName = "";
        /// <summary>
        /// Also forms the user field name U_WELRILIO_CALLAZA that marks a record instead of
        /// deleting it.
        /// </summary>
        private string callaza_i_sNameSpace = "WELRILIO_";
        private string callaza_i_sKodCiselnika = "";
        /// <summary>
        /// Matrix UID built from the code list code, for example CALLAZA_MPYM for PYM.
        /// </summary>
        private string callaza_i_sMtxUID = "";

        /// <summary>
        /// Row values captured on a Col0 click, read later by modify and delete.
        /// </summary>
        private string callaza_i_sIDCiselnik = "";
        private string callaza_i_sKODCiselnik = "";
        private string callaza_i_sKODCiselnik2 = "";
        private string callaza_i_sKODCiselnik3 = "";
        /// <summary>
        /// Always set to an empty string on click, so its placeholder in the usage query is
        /// replaced by an empty value.
        /// </summary>
        private string callaza_i_sKODCiselnik4 = "";

        /// <summary>
        /// Exactly one of the two flags is set to true when the detail form is opened for add or
        /// modify.
        /// </summary>
        private bool callaza_i_bPressed_ADD = false;
        private bool callaza_i_bPressed_MODIFY = false;

        private CALLAZA_SAPMENU callaza_i_clsSAPMENU = null;

        /// <summary>
        /// SQL texts loaded from the XML source at indices 1, 2 and 3; they stay empty unless the
        /// code is PYM.
        /// </summary>
        private string callaza_i_sSelectMatrix = "";
        private string callaza_i_sSelectExistUdaje = "";
        private string callaza_i_sSelectUpdateOther = "";



        #endregion

        #region Public

        public CALLAZA_FZCIS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;

            // The parent must be resolved first, because the select setup reads the code from the
            // menu field set here.
            CALLAZA_m_SettingParentObjects();
            CALLAZA_m_SettingFormSelects();
        }

        #endregion

        #region Private

        private void CALLAZA_m_SettingParentObjects()
        {
            if (this.CALLAZA_p_ParentObject != null)
            {
                // The check compares the runtime full type name, so only an exact CALLAZA_SAPMENU
                // instance is accepted, not a derived type.
                if (this.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_SAPMENU")
                {
                    this.callaza_i_clsSAPMENU = (CALLAZA_SAPMENU)this.CALLAZA_p_ParentObject;
                }
            }
        }
        private void CALLAZA_m_SettingFormSelects()
        {
            if (this.callaza_i_clsSAPMENU != null)
            {
                this.callaza_i_sKodCiselnika = this.CALLAZA_p_ParentObjectSAPMENU.CALLAZA_p_KodCiselnika;

                // Only PYM has queries; any other code leaves all three SQL strings empty.
                switch (this.callaza_i_sKodCiselnika)
                {
                    case "PYM":
                        this.callaza_i_sSelectMatrix = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
                        this.callaza_i_sSelectExistUdaje = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
                        this.callaza_i_sSelectUpdateOther = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
                        break;
                }
            }
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal, for example a'b
        /// becomes a''b; null is passed through as null.
        /// </summary>
        private static string CALLAZA_m_SqlEscape(string callaza_a_sValue)
        {
            if (callaza_a_sValue == null)
                return null;

            return callaza_a_sValue.Replace("'", "''");
        }

        #endregion


        #region Properties

        /// <summary>
        /// Třída uživatelského doplňku CALLAZA.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return this.callaza_i_clsAddOn;
            }
        }
        /// <summary>
        /// Business objekt.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }
        public CALLAZA_SAPMENU CALLAZA_p_ParentObjectSAPMENU
        {
            get
            {
                return this.callaza_i_clsSAPMENU;
            }
        }

        public string CALLAZA_p_KodCiselnika
        {
            get
            {
                return this.callaza_i_sKodCiselnika;
            }
        }
        public string CALLAZA_p_IDCiselnik
        {
            get
            {
                return this.callaza_i_sIDCiselnik;
            }
            set
            {
                this.callaza_i_sIDCiselnik = value;
            }
        }
        public bool CALLAZA_p_PressedADD
        {
            get
            {
                return this.callaza_i_bPressed_ADD;
            }
            set
            {
                this.callaza_i_bPressed_ADD = value;
            }
        }
        public bool CALLAZA_p_PressedMODIFY
        {
            get
            {
                return this.callaza_i_bPressed_MODIFY;
            }
            set
            {
                this.callaza_i_bPressed_MODIFY = value;
            }
        }

        #endregion



        #region Events

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form content is prepared before the base load handling runs.
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Before the click is processed, captures the clicked row of the PYM matrix. Only row
        /// numbers above zero in column Col0 count. Any exception is swallowed, so the previously
        /// stored values stay in place.
        /// </summary>
        protected override void  CALLAZA_m_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
 	        BubbleEvent = true;

            try
            {
                if (pVal.ItemUID == "CALLAZA_MPYM")
                {
                    if (pVal.Row > 0)
                    {
                        if (pVal.ColUID == "Col0")
                        {
                            // Col1 holds the record key; Col2, Col3 and Col5 feed the usage-check
                            // placeholders and the follow-up update.
                            this.callaza_i_sIDCiselnik = this.CALLAZA_p_Matrixes[pVal.ItemUID].CALLAZA_m_GetCellValue("Col1", pVal.Row);
                            this.callaza_i_sKODCiselnik = this.CALLAZA_p_Matrixes[pVal.ItemUID].CALLAZA_m_GetCellValue("Col2", pVal.Row);
                            this.callaza_i_sKODCiselnik2 = this.CALLAZA_p_Matrixes[pVal.ItemUID].CALLAZA_m_GetCellValue("Col3", pVal.Row);
                            this.callaza_i_sKODCiselnik3 = this.CALLAZA_p_Matrixes[pVal.ItemUID].CALLAZA_m_GetCellValue("Col5", pVal.Row);
                            this.callaza_i_sKODCiselnik4 = "";
                            this.callaza_i_sPriznakCALLAZA = this.CALLAZA_p_Matrixes[pVal.ItemUID].CALLAZA_m_GetCellValue("Col8", pVal.Row);
                        }
                    }
                }
            }
            catch
            { }

            // BubbleEvent is passed on to the base, so its final value is the one the base
            // assigns.
            base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// After a double click on Col0 of a data row, opens the detail form for that row's key.
        /// </summary>
        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            try
            {
                if (pVal.ItemUID == "CALLAZA_MPYM")
                {
                    if (pVal.Row > 0 && pVal.ColUID == "Col0")
                    {
                        CALLAZA_Matrix callaza_loc_MATRIX = this.CALLAZA_p_Matrixes[pVal.ItemUID];
                        // Clears the matrix selection, then re-reads the key from Col1 so the key
                        // matches the double-clicked row, not the last single click.
                        callaza_loc_MATRIX.CALLAZA_p_SboMatrix.ClearSelections();
                        this.callaza_i_sIDCiselnik = callaza_loc_MATRIX.CALLAZA_m_GetCellValue("Col1", pVal.Row);
                        CALLAZA_m_MODIFYCiselnik();
                    }
                }
            }
            catch
            { }

            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Handles the standard toolbar buttons before the press is processed. Errors are swallowed
        /// and the base handler still runs.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            try
            {
                switch (pVal.ItemUID)
                {
                    // "6" - standardní tlačítko "Přidat"
                    case "6":
                        this.callaza_i_bPressed_ADD = true;
                        this.callaza_i_bPressed_MODIFY = false;
                        // Opens CALLAZA_FDCIS with this form as its parent object, while the
                        // primary key item is left unchanged.
                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDCIS", this);
                        break;
                    // "5" - standardní tlačítko "Odstranit"
                    case "5":
                        CALLAZA_m_DELETECiselnik();
                        break;
                }
            }
            catch
            { }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }


        #endregion


        #region Methods

        /// <summary>
        /// Disables the toolbar icons. With a menu parent, it prepares the PYM controls, derives
        /// the table and matrix names and fills the matrix. Without a parent, nothing is loaded.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            // Form Toolbar

            CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

            // Načtení dat

            if (this.CALLAZA_p_ParentObjectSAPMENU != null)
            {
                switch (this.callaza_i_sKodCiselnika)
                {
                    case "PYM":
                        // Shows a localized text, looked up by form name and key, in the
                        // CALLAZA_ECIS item.
                        this.CALLAZA_p_Items["CALLAZA_ECIS"].CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_LoadForm_01");

                        // Initialize
                        this.CALLAZA_p_SboForm.PaneLevel = 1;

                        // Init matrix data
                        this.CALLAZA_m_SetColumnValidValuesDB(this.CALLAZA_p_Matrixes["CALLAZA_MPYM"].CALLAZA_p_SboMatrix, "Col2", this.callaza_i_sFormName, "CALLAZA_MPYM", false);
                        // Col2 and Col7 get their valid values from the database, keyed by form
                        // name and matrix UID.
                        this.CALLAZA_m_SetColumnValidValuesDB(this.CALLAZA_p_Matrixes["CALLAZA_MPYM"].CALLAZA_p_SboMatrix, "Col7", this.callaza_i_sFormName, "CALLAZA_MPYM", false);
                        break;
                }
                // For code PYM and an add-on prefix AB, this yields WELRILIO_ABPYM.
                this.callaza_i_sUserTableName = this.callaza_i_sNameSpace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnPrefix + this.callaza_i_sKodCiselnika;
                this.callaza_i_sMtxUID = "CALLAZA_M" + this.callaza_i_sKodCiselnika;

                // The matrix is linked to form settings only when settings are enabled for the
                // form.
                if (this.CALLAZA_p_SboForm.Settings.Enabled)
                    this.CALLAZA_p_SboForm.Settings.MatrixUID = this.callaza_i_sMtxUID;

                CALLAZA_Matrix callaza_loc_matrix = this.CALLAZA_p_Matrixes[this.callaza_i_sMtxUID];

                CALLAZA_m_Refresh();
            }
        }

        /// <summary>
        /// Sets the modify state, then opens the detail form for the stored key. With no key, it
        /// shows a localized message and opens nothing.
        /// </summary>
        private void CALLAZA_m_MODIFYCiselnik()
        {
            this.callaza_i_bPressed_MODIFY = true;
            this.callaza_i_bPressed_ADD = false;

            // The key item is cleared first, so an empty selection cannot leave a previous key
            // behind.
            this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = "";

            if (this.callaza_i_sIDCiselnik != "")
            {
                this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = this.callaza_i_sIDCiselnik;
                this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDCIS", this);
            }
            else
            {
                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_MODIFYCiselnik_01");
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
            }
        }
        /// <summary>
        /// Deletes or marks the selected record after a yes/no confirmation. It then reloads the
        /// matrix and clears the captured row values.
        /// </summary>
        private void CALLAZA_m_DELETECiselnik()
        {
            this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = "";

            // The flag is non-null only after a Col0 click and is reset below, so each delete
            // needs a fresh row click.
            if (this.callaza_i_sIDCiselnik != "" && this.callaza_i_sKODCiselnik != "" && this.callaza_i_sPriznakCALLAZA != null)
            {
                try
                {
                    this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = this.callaza_i_sIDCiselnik;

                    Int32 callaza_loc_nMessage = 0;

                    bool callaza_loc_bDelete = false;

                    // Each numbered placeholder in the usage query is replaced by an escaped row
                    // value.
                    string callaza_loc_sSelect = this.callaza_i_sSelectExistUdaje.Replace("callaza_parameter1", CALLAZA_m_SqlEscape(this.callaza_i_sKODCiselnik));
                    callaza_loc_sSelect = callaza_loc_sSelect.Replace("callaza_parameter2", CALLAZA_m_SqlEscape(this.callaza_i_sKODCiselnik2));
                    callaza_loc_sSelect = callaza_loc_sSelect.Replace("callaza_parameter3", CALLAZA_m_SqlEscape(this.callaza_i_sKODCiselnik3));
                    callaza_loc_sSelect = callaza_loc_sSelect.Replace("callaza_parameter4", CALLAZA_m_SqlEscape(this.callaza_i_sKODCiselnik4));

                    CALLAZA_DataSupply callaza_loc_datasupply = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_loc_sSelect);

                    // A first column value other than "0" gets message 01. No rows or a value of
                    // "0" gets message 02. Both paths need confirmation.
                    if (callaza_loc_datasupply.CALLAZA_p_Rows.Count > 0 && callaza_loc_datasupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value != "0")
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_DELETECiselnik_01");
                        callaza_loc_nMessage = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
                        // MessageBox returns the number of the pressed button; 1 is the first
                        // button, the Yes text.
                        if (callaza_loc_nMessage == 1)
                            callaza_loc_bDelete = true;
                    }
                    else
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_DELETECiselnik_02");
                        callaza_loc_nMessage = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
                        if (callaza_loc_nMessage == 1)
                            callaza_loc_bDelete = true;
                    }

                    if (callaza_loc_bDelete)
                    {
                        CALLAZA_RecordResult callaza_loc_recordresult;

                        // Rows flagged CALLAZA are kept: only the field U_WELRILIO_CALLAZA is
                        // updated to DFD. All other rows are deleted from the user table.
                        if (this.callaza_i_sPriznakCALLAZA == "CALLAZA")
                        {
                            this.CALLAZA_p_AdditiveValues.Clear();
                            this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_CALLAZA", this.callaza_i_sUserTableName, "U_" + this.callaza_i_sNameSpace + "CALLAZA", "DFD");
                            callaza_loc_recordresult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(this.callaza_i_sUserTableName, this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value, null, this.CALLAZA_p_AdditiveValues);
                        }
                        else
                        {
                            callaza_loc_recordresult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(this.callaza_i_sUserTableName, this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value);
                        }

                        // On failure, only the error text is shown, and the follow-up update is
                        // skipped.
                        if (callaza_loc_recordresult.CALLAZA_p_IsError)
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_loc_recordresult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                        else
                        {
                            switch (this.callaza_i_sKodCiselnika)
                            {
                                case "PYM":
                                    // Joins Col5 and Col3 values with XXX, for example A1 and B2
                                    // give A1XXXB2, which then replaces the single placeholder of
                                    // the update query.
                                    string callaza_loc_sVal = this.callaza_i_sKODCiselnik3 + "XXX" + this.callaza_i_sKODCiselnik2;

                                    callaza_loc_sSelect = this.callaza_i_sSelectUpdateOther.Replace("callaza_parameter", CALLAZA_m_SqlEscape(callaza_loc_sVal));

                                    this.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_loc_sSelect);
                                    break;
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // Exceptions leave the method here, so the refresh and the state reset below
                    // do not run.
                    throw (ex);
                }
            }
            else
            {
                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_DELETECiselnik_03");
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
            }
            
            // Runs after a completed delete, a declined confirmation and a missing selection
            // alike.
            CALLAZA_m_Refresh();

            // Clearing the captured values forces a new row click before the next modify or
            // delete.
            this.callaza_i_sIDCiselnik = "";
            this.callaza_i_sKODCiselnik = "";
            this.callaza_i_sKODCiselnik2 = "";
            this.callaza_i_sKODCiselnik3 = "";
            this.callaza_i_sKODCiselnik4 = "";
            this.callaza_i_sPriznakCALLAZA = null;
        }

        /// <summary>
        /// Reloads the current matrix from the matrix query inside a form freeze. The form is
        /// unfrozen before the matrix update and column resize.
        /// </summary>
        public void CALLAZA_m_Refresh()
        {
            bool callaza_loc_bFreezed = false;
            CALLAZA_Matrix callaza_loc_matrix = null;

            try
            {
                // The matrix is looked up before freezing, so a failed lookup leaves the form
                // unfrozen and the flag false.
                callaza_loc_matrix = this.CALLAZA_p_Matrixes[this.callaza_i_sMtxUID];

                this.CALLAZA_p_SboForm.Freeze(true);
                callaza_loc_bFreezed = true;

                callaza_loc_matrix.CALLAZA_m_Clear();

                callaza_loc_matrix.CALLAZA_m_SetMatrixFromDataSupply(this.callaza_i_sSelectMatrix);

                this.CALLAZA_p_SboForm.Freeze(false);
                callaza_loc_matrix.CALLAZA_m_Update();
                callaza_loc_matrix.CALLAZA_p_SboMatrix.AutoResizeColumns();

                // The flag is cleared only after every step has succeeded; the catch block uses it
                // to know whether to unfreeze.
                callaza_loc_bFreezed = false;
            }
            catch (Exception ex)
            {
                // Undoes the freeze and redraws the partly filled matrix before the exception is
                // rethrown.
                if (callaza_loc_bFreezed)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                    callaza_loc_matrix.CALLAZA_m_Update();
                }

                throw (ex);
            }
        }


        #endregion
    }
}
