/*
 * Runs a modal dialog where the user picks up to three sort levels for the matrix of the form that
 * opened it. The constructor stores the caller as either CALLAZA_FDPLN or CALLAZA_FDPPL. On load,
 * the column combo is filled with the caller's visible, bound matrix columns and three empty
 * levels are added. Pressing item "1" passes the dialog matrix and its two user data sources to
 * the caller's CALLAZA_m_SortTable996 and closes the dialog. CALLAZA_BSave passes the same three
 * objects to the FDPLN caller's CALLAZA_m_SaveSortingBefore.
 */
using System;
using CALLAZA.Base.Form;
using SAPbouiCOM;

namespace CALLAZA.BANKA
{
    /// <summary>
    /// Modal sort dialog of the order matrix of CALLAZA_FDPLN / CALLAZA_FDPPL (menu "Sort table"):
    /// each row of CALLAZA_M996 names a column of the caller's matrix (UDS_996C) and its order (UDS_996S, 1 = ASC, 2 = DESC).
    /// </summary>
    public class CALLAZA_FD996 : CALLAZA_Form
    {
        #region constants
        private const string callaza_i_sMatrix996 = "CALLAZA_M996";
        /// <summary>
        /// This value means "no column" for a sort level. It is the first valid value of the column
        /// combo and the starting value of every new row.
        /// </summary>
        private const string callaza_i_sNoColumn = "-";
        /// <summary>
        /// This is the number of rows offered. CALLAZA_m_LoadForm adds exactly this many rows with
        /// one AddRow call.
        /// </summary>
        private const int callaza_i_iSortLevels = 3;
        #endregion

        #region variables
        /// <summary>
        /// The constructor's switch sets at most one of these two caller references and the other
        /// stays null. The event handler uses this to choose which caller receives the sort.
        /// </summary>
        private CALLAZA_FDPLN callaza_i_clsFDPLN = null;
        private CALLAZA_FDPPL callaza_i_clsFDPPL = null;
        private Matrix callaza_i_sboMatrix996;
        private UserDataSource callaza_i_sboUDSColumn;
        private UserDataSource callaza_i_sboUDSSort;
        #endregion

        #region constructor
        public CALLAZA_FD996(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            if (callaza_a_ParentObject != null)
            {
                // The match is on the exact full type name. A parent of any other type, including
                // a subclass, leaves both references null, and the OK button then only closes the
                // dialog.
                switch (CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.BANKA.CALLAZA_FDPLN":
                        callaza_i_clsFDPLN = (CALLAZA_FDPLN)CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.BANKA.CALLAZA_FDPPL":
                        callaza_i_clsFDPPL = (CALLAZA_FDPPL)CALLAZA_p_ParentObject;
                        break;
                }
            }
        }
        #endregion

        #region events
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "1":
                        // Only one of these two calls can run, because the constructor sets at
                        // most one reference. The caller gets the dialog matrix and both data
                        // sources and reads the chosen levels from them itself.
                        if (callaza_i_clsFDPLN != null) callaza_i_clsFDPLN.CALLAZA_m_SortTable996(callaza_i_sboMatrix996, callaza_i_sboUDSColumn, callaza_i_sboUDSSort);
                        if (callaza_i_clsFDPPL != null) callaza_i_clsFDPPL.CALLAZA_m_SortTable996(callaza_i_sboMatrix996, callaza_i_sboUDSColumn, callaza_i_sboUDSSort);
                        CALLAZA_p_SboForm.Close();
                        break;
                    case "CALLAZA_BSave":
                        // There is no null check on this call. CALLAZA_m_LoadForm makes this
                        // button visible only when the caller is CALLAZA_FDPLN.
                        callaza_i_clsFDPLN.CALLAZA_m_SaveSortingBefore(CALLAZA_p_FormUID, callaza_i_sboMatrix996, callaza_i_sboUDSColumn, callaza_i_sboUDSSort);
                        break;
                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            // The base handler runs after the try block, so it also runs after an error message
            // has been shown. It is the call that sets BubbleEvent.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region private methods
        /// <summary>
        /// Offers the bound columns of the caller's matrix and one empty row per sort level
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                callaza_i_sboMatrix996 = CALLAZA_p_Matrixes[callaza_i_sMatrix996].CALLAZA_p_SboMatrix;
                callaza_i_sboUDSColumn = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("UDS_996C");
                callaza_i_sboUDSSort = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("UDS_996S");
                CALLAZA_p_SboForm.Items.Item("CALLAZA_BSave").Visible = (callaza_i_clsFDPLN != null);

                // Column 1 of the dialog matrix is the column combo. "-" is added first with an
                // empty description, so "no column" heads the list.
                ValidValues callaza_l_sboVVs = callaza_i_sboMatrix996.Columns.Item(1).ValidValues;
                callaza_l_sboVVs.Add(callaza_i_sNoColumn, "");
                CALLAZA_Form callaza_l_clsCaller = (CALLAZA_Form)CALLAZA_p_ParentObject;
                // Only the first matrix item of the caller's form is read. The break after its
                // columns ends the item loop, so any further matrices are ignored.
                foreach (Item callaza_l_sboItem in callaza_l_clsCaller.CALLAZA_p_SboForm.Items)
                {
                    if (callaza_l_sboItem.Type != BoFormItemTypes.it_MATRIX) continue;
                    foreach (Column callaza_l_sboColumn in ((Matrix)callaza_l_sboItem.Specific).Columns)
                    {
                        // Hidden columns and columns with an empty data-bind alias are skipped.
                        // Each offered value is the column's UniqueID, with its title caption as
                        // the description.
                        if (callaza_l_sboColumn.Visible && callaza_l_sboColumn.DataBind.Alias != "")
                        {
                            callaza_l_sboVVs.Add(callaza_l_sboColumn.UniqueID, callaza_l_sboColumn.TitleObject.Caption);
                        }
                    }
                    break;
                }

                callaza_i_sboMatrix996.Clear();
                // The data sources are set before AddRow so that the three new rows start with no
                // column and sort order 1, which means ascending.
                callaza_i_sboUDSColumn.ValueEx = callaza_i_sNoColumn;
                callaza_i_sboUDSSort.ValueEx = "1";
                callaza_i_sboMatrix996.AddRow(callaza_i_iSortLevels, -1);
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }
        #endregion
    }
}
