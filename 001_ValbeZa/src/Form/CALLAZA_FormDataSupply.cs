using System;
using CALLAZA.Base.DataSupply;

namespace CALLAZA.Base.Form
{
    /// <summary>
    /// Reads the result of a SELECT into the items of a form. A column of the result goes to the item whose UID,
    /// UserDataSource alias or mapped field (CALLAZA_p_Mapping) has the column's name.
    /// </summary>
    public class CALLAZA_FormDataSupply
    {
        #region MEMBERS

        private CALLAZA_Form callaza_i_clsForm;
        private CALLAZA_DataSupply callaza_i_clsDataSupply;
        private string callaza_i_sSelect = "";

        #endregion

        #region CONSTRUCTORS

        public CALLAZA_FormDataSupply(CALLAZA_Form callaza_a_clsForm)
        {
            callaza_i_clsForm = callaza_a_clsForm;
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Number of the rows the last SELECT returned.
        /// </summary>
        public int CALLAZA_p_RecordCount
        {
            get { return callaza_i_clsDataSupply == null ? 0 : callaza_i_clsDataSupply.CALLAZA_p_Rows.Count; }
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Runs the SELECT and keeps its result.
        /// </summary>
        public void CALLAZA_m_GetDataSupply(string callaza_a_sSelect)
        {
            try
            {
                if (callaza_i_clsDataSupply != null)
                {
                    callaza_i_clsDataSupply.Dispose();
                    callaza_i_clsDataSupply = null;
                }

                callaza_i_sSelect = callaza_a_sSelect;
                callaza_i_clsDataSupply = new CALLAZA_DataSupply(callaza_i_clsForm.CALLAZA_p_SboCompany, callaza_a_sSelect);
            }
            catch (Exception exc)
            {
                throw new Exception("CALLAZA_FormDataSupply :: " + exc.Message);
            }
        }

        /// <summary>
        /// Runs the last SELECT again.
        /// </summary>
        public void CALLAZA_m_RefreshDataSupply()
        {
            CALLAZA_m_GetDataSupply(callaza_i_sSelect);
        }

        /// <summary>
        /// Shows the first row of the result in the items (nothing happens when the result is empty).
        /// </summary>
        public void CALLAZA_m_MoveFirst()
        {
            if (CALLAZA_p_RecordCount > 0)
            {
                CALLAZA_m_RefreshItemsValues(0);
            }
        }

        /// <summary>
        /// Runs the SELECT and shows its first row in the items.
        /// </summary>
        public void CALLAZA_m_SetItemsValuesFromRecord(string callaza_a_sSelect)
        {
            CALLAZA_m_GetDataSupply(callaza_a_sSelect);
            CALLAZA_m_MoveFirst();
        }

        /// <summary>
        /// Shows the row (0-based) of the result in the items.
        /// </summary>
        public void CALLAZA_m_RefreshItemsValues(int callaza_a_iRow)
        {
            string callaza_l_sColumn = "";

            try
            {
                CALLAZA_Row callaza_l_clsRow = callaza_i_clsDataSupply.CALLAZA_p_Rows[callaza_a_iRow];

                foreach (CALLAZA_Column callaza_l_clsColumn in callaza_l_clsRow.CALLAZA_p_Columns)
                {
                    callaza_l_sColumn = callaza_l_clsColumn.CALLAZA_p_Name;

                    foreach (CALLAZA_Item callaza_l_clsItem in callaza_i_clsForm.CALLAZA_p_Items)
                    {
                        if (CALLAZA_m_IsItemOfColumn(callaza_l_clsItem, callaza_l_sColumn))
                        {
                            callaza_l_clsItem.CALLAZA_p_ValueConverted = callaza_l_clsColumn.CALLAZA_p_Value;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw new Exception("CALLAZA_FormDataSupply :: {" + callaza_l_sColumn + "} " + exc.Message);
            }
        }

        private bool CALLAZA_m_IsItemOfColumn(CALLAZA_Item callaza_a_clsItem, string callaza_a_sColumn)
        {
            if (callaza_a_clsItem.CALLAZA_p_ItemUID == callaza_a_sColumn)
            {
                return true;
            }
            if (callaza_a_clsItem.CALLAZA_p_SboUserDataSource == null)
            {
                return false;
            }
            if (callaza_a_clsItem.CALLAZA_p_SboUserDataSource.UID == callaza_a_sColumn)
            {
                return true;
            }
            foreach (CALLAZA_MappingTable callaza_l_clsMapping in callaza_a_clsItem.CALLAZA_p_Mapping)
            {
                if (callaza_l_clsMapping.CALLAZA_p_FieldName == callaza_a_sColumn)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
