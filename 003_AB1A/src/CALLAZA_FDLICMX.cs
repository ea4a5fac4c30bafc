/*
 * Shows a selectable list of modules for one segment in the CALLAZA_MMOD matrix and hands the
 * user's choice back to the parent CALLAZA_FDLICRX form. The parent and this form share a
 * Hashtable that the parent stores in CALLAZA_p_ParamsForFDLICMX under "SGWORK". Its "CLASS" entry
 * gives the segment add-on, and its "MODULS" entry holds the module DataTable. On load the matrix
 * is filled from the database when "MODULS" is null or empty; otherwise it is filled from that
 * table, so an earlier selection is shown again. Row clicks and the two select-all buttons edit
 * the CALLAZA_REQ column using CALLAZA_FREE and CALLAZA_REG, and CALLAZA_BREG writes the matrix
 * records back to "MODULS" and closes the form.
 */
using System;
using System.Collections;
using System.Data;

using CALLAZA.Base.MainAddOn;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using MainAddOn = CALLAZA.AB1A;
using AddOn = CALLAZA.AB1A;

namespace CALLAZA.AB1A
{
    public class CALLAZA_FDLICMX : CALLAZA_Form
    {
        /// <summary>
        /// Set only when the parent form is recognised as a CALLAZA_FDLICRX; otherwise it stays
        /// null.
        /// </summary>
        private MainAddOn.CALLAZA_MainAddOn callaza_i_clsMainAddOn;
        private AddOn.CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// The CALLAZA_MMOD matrix is bound in CALLAZA_m_LoadForm, and the event handlers use it,
        /// so they rely on the form having loaded first.
        /// </summary>
        private CALLAZA.Base.Form.CALLAZA_Matrix callaza_i_clsMatrix;
        private string callaza_i_sErrMsg = string.Empty;

        /// <summary>
        /// Segment add-on read from the work table's "CLASS" entry; its module lists decide whether
        /// the matrix is filled and which rows get FREE and REQ values.
        /// </summary>
        private CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_i_clsSegment;
        /// <summary>
        /// This is the same Hashtable object the parent stores under "SGWORK", so writing "MODULS"
        /// here is seen by the parent after the form closes.
        /// </summary>
        private Hashtable callaza_i_htWork;
        /// <summary>
        /// SQL text read once in the constructor; before each query the placeholder
        /// "callaza_parameter" is replaced by the segment's module table name.
        /// </summary>
        private string callaza_i_sSelectModuls = "";
        private CALLAZA_FDLICRX callaza_i_clsFDLICRX;

        #region Constructor
        public CALLAZA_FDLICMX(AddOn.CALLAZA_AddOn callaza_a_clsAddOn,
            string callaza_a_sFormName,
            object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn,
            callaza_a_sFormName,
            callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The parent is recognised by comparing its full type name with the project namespace
            // prefix joined to "CALLAZA_FDLICRX". Only then are the parent and main add-on kept,
            // and CALLAZA_m_LoadForm reads the work table through that parent.
            if (callaza_a_ParentObject != null && callaza_a_ParentObject.GetType().FullName == callaza_i_clsAddOn.CALLAZA_p_ProjectNamespace + "CALLAZA_FDLICRX")
            {
                callaza_i_clsFDLICRX = (CALLAZA_FDLICRX)callaza_a_ParentObject;
                callaza_i_clsMainAddOn = (MainAddOn.CALLAZA_MainAddOn)callaza_i_clsFDLICRX.CALLAZA_p_AddOn.CALLAZA_p_MainAddOn;
            }
            this.callaza_i_sSelectModuls = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
        }
        #endregion Constructor

        public MainAddOn.CALLAZA_MainAddOn CALLAZA_p_MainAddOn
        {
            get { return callaza_i_clsMainAddOn; }
        }

        public AddOn.CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        #region Item Events

        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Errors while resizing columns are ignored, so the base resize handler still runs
                // and sets BubbleEvent.
                callaza_i_clsMatrix.CALLAZA_p_SboMatrix.AutoResizeColumns();
            }
            catch { }

            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Exceptions from any case are swallowed, so the base handler below runs and
                // assigns BubbleEvent in every case.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_MMOD":
                        // Only clicks on the CALLAZA_REQ column toggle a row, and the clicked row
                        // must not exceed the matrix row count.
                        if (pVal.Row <= callaza_i_clsMatrix.CALLAZA_m_RowsCount() && pVal.ColUID == "CALLAZA_REQ")
                        {
                            this.CALLAZA_m_SelectOne(pVal.Row);
                        }
                        break;
                    case "CALLAZA_BT":
                        this.CALLAZA_m_SelectAll("Y");
                        break;
                    case "CALLAZA_BF":
                        this.CALLAZA_m_SelectAll("N");
                        break;
                    case "CALLAZA_BREG":
                        // Stores the current matrix rows in the shared work table before closing.
                        // The parent then sees the edited selection, and the next load of this
                        // form shows it again through CALLAZA_m_ReviewModuls instead of querying.
                        callaza_i_htWork["MODULS"] = callaza_i_clsMatrix.CALLAZA_m_GetRecords();
                        this.CALLAZA_p_SboForm.Close();
                        break;
                }
            }
            catch { }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        #endregion Item Events

        #region Functions

        private void CALLAZA_m_LoadForm()
        {
            try
            {

                // All six toolbar switches are turned off while this selection form is open.
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                callaza_i_htWork = (Hashtable)callaza_i_clsFDLICRX.CALLAZA_p_ParamsForFDLICMX["SGWORK"];
                callaza_i_clsSegment = (CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_i_htWork["CLASS"];

                callaza_i_clsMatrix = base.CALLAZA_p_Matrixes["CALLAZA_MMOD"];


                // A null or zero-row "MODULS" table means nothing has been chosen yet, so rows
                // come from the database; otherwise the stored selection is shown again.
                if (callaza_i_htWork["MODULS"] == null || ((DataTable)callaza_i_htWork["MODULS"]).Rows.Count == 0)
                {
                    this.CALLAZA_m_GetModulsFromDB();
                }
                else
                {
                    this.CALLAZA_m_ReviewModuls();
                }
                callaza_i_clsMatrix.CALLAZA_p_SboMatrix.AutoResizeColumns();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void CALLAZA_m_GetModulsFromDB()
        {
            try
            {
                // When the segment has no modules, the query is skipped and the matrix is left
                // unfilled.
                if (callaza_i_clsSegment.CALLAZA_p_Moduls.Count > 0)
                {
                    string sSQL = this.callaza_i_sSelectModuls.Replace("callaza_parameter", callaza_i_clsSegment.CALLAZA_p_TableMODUL);
                    DataTable dataTable = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSQL);
                    foreach (DataRow item in dataTable.Rows)
                    {
                        string sCode = item["S_CALLAZA_CODE"].ToString(),
                                sSubCode = item["S_CALLAZA_SCOD"].ToString();
                        // Rows whose "code;subcode" key is missing from the segment's sub-modules
                        // keep the values the query returned.
                        if (callaza_i_clsSegment.CALLAZA_p_SubModuls.ContainsKey(sCode + ";" + sSubCode))
                        {
                            string[] splains = callaza_i_clsSegment.CALLAZA_p_SubModuls[sCode + ";" + sSubCode].ToString().Split(';');
                            // The first ';'-separated part of the sub-module entry becomes
                            // CALLAZA_FREE.
                            item["S_CALLAZA_FREE"] = splains[0];
                            // Both branches give the same result: CALLAZA_REQ becomes the opposite
                            // of CALLAZA_REG. For example, REG "N" gives REQ "Y", and any other
                            // REG value gives "N".
                            if (splains[0] == "Y")
                            {
                                if (item["S_CALLAZA_REG"].ToString() == "N")
                                {
                                    item["S_CALLAZA_REQ"] = "Y";
                                }
                                else
                                {
                                    item["S_CALLAZA_REQ"] = "N";
                                }
                            }
                            else
                            {
                                if (item["S_CALLAZA_REG"].ToString() == "N")
                                {
                                    item["S_CALLAZA_REQ"] = "Y";
                                }
                                else
                                {
                                    item["S_CALLAZA_REQ"] = "N";
                                }
                            }
                        }
                    }
                    callaza_i_clsMatrix.CALLAZA_m_SetMatrixFromDataTable(dataTable, true);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void CALLAZA_m_ReviewModuls()
        {
            try
            {
                if (callaza_i_clsSegment.CALLAZA_p_Moduls.Count > 0)
                {
                    // Shows the table already held in the work table, keeping the user's earlier
                    // REQ choices.
                    DataTable dataTable = (DataTable)callaza_i_htWork["MODULS"];
                    callaza_i_clsMatrix = base.CALLAZA_p_Matrixes["CALLAZA_MMOD"];
                    callaza_i_clsMatrix.CALLAZA_m_SetMatrixFromDataTable(dataTable, true);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void CALLAZA_m_SelectOne(int callaza_a_iRow)
        {
            // Freezing stops repainting during the cell updates, and the finally block unfreezes
            // the form even if a cell call throws.
            this.CALLAZA_p_SboForm.Freeze(true);
            try
            {
                string sReq;
                string sFree = this.callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_FREE", callaza_a_iRow);
                string sReg = this.callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_REG", callaza_a_iRow);
                sReq = this.callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_REQ", callaza_a_iRow);
                // Example: FREE "Y" with REQ "N" gives "Y". When FREE is not "Y", only REQ "Y"
                // with REG "Y" flips to "N". Every other case writes back the current REQ, so that
                // row stays unchanged.
                string sNewValue = sReq == "Y" ? "N" : "Y";
                if (sFree == "Y")
                {
                    callaza_i_clsMatrix.CALLAZA_m_SetCellValue("CALLAZA_REQ", callaza_a_iRow, sNewValue);
                }
                else if (sReq == sReg && sReg == "Y")
                {
                    callaza_i_clsMatrix.CALLAZA_m_SetCellValue("CALLAZA_REQ", callaza_a_iRow, sNewValue);
                }
                else
                {
                    callaza_i_clsMatrix.CALLAZA_m_SetCellValue("CALLAZA_REQ", callaza_a_iRow, sReq);
                }
            }
            finally
            {
                this.CALLAZA_p_SboForm.Freeze(false);
            }
        }

        private void CALLAZA_m_SelectAll(string callaza_a_sSelect)
        {
            this.CALLAZA_p_SboForm.Freeze(true);
            try
            {
                int iRecordCounts = callaza_i_clsMatrix.CALLAZA_m_RowsCount();
                string sFree;
                string sReg;
                string sReq;

                // Matrix rows are addressed from 1 up to the row count.
                for (int i = 1; i <= iRecordCounts; i++)
                {
                    sFree = this.callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_FREE", i);
                    sReg = this.callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_REG", i);
                    sReq = this.callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_REQ", i);
                    // Only rows with FREE "N" are changed; rows with any other FREE value keep
                    // their REQ.
                    if (sFree == "N")
                    {
                        // The row is skipped only when selecting "Y" and REG is "Y". So selecting
                        // "Y" leaves a registered row's REQ as it is, while selecting "N" sets REQ
                        // to "N" on every row with FREE "N".
                        if (callaza_a_sSelect != sReg || sReg != "Y")
                        {
                            callaza_i_clsMatrix.CALLAZA_m_SetCellValue("CALLAZA_REQ", i, callaza_a_sSelect);
                        }
                    }
                }
            }
            finally
            {
                this.CALLAZA_p_SboForm.Freeze(false);
            }
        }
        #endregion Functions
    }
}
