/*
 * Collects pairs of matrix column name and company field name, each with an optional extra value,
 * in three ArrayLists kept parallel by index, plus one column marked as the primary key. Adding a
 * column that is already known overwrites its field and extra value in place rather than
 * appending. The lists therefore stay the same length and keep the order in which columns were
 * first added. The typed overload first converts the extra value through the business object's
 * date or number conversion.
 */
using System;
using System.Collections;

namespace CALLAZA.Base.Bussiness
{
    public class CALLAZA_MatrixCompanyMapping
    {
        /// <summary>
        /// Index i of this list, the company fields list and the additive values list describe one
        /// mapping; within this class all three are changed together only by CALLAZA_m_AddValues
        /// and CALLAZA_m_ClearMapping.
        /// </summary>
        private ArrayList callaza_i_alMatrixColumns;
        private ArrayList callaza_i_alCompanyFields;
        private ArrayList callaza_i_alAdditiveValues;
        private string callaza_i_sPrimaryKey = "";
        private CALLAZA_Bussiness callaza_i_clsBussiness;

        public CALLAZA_MatrixCompanyMapping(CALLAZA.Base.Bussiness.CALLAZA_Bussiness callaza_a_clsBussiness)
        {
            this.callaza_i_clsBussiness = callaza_a_clsBussiness;

            callaza_i_alMatrixColumns = new ArrayList();
            callaza_i_alCompanyFields = new ArrayList();
            callaza_i_alAdditiveValues = new ArrayList();
        }

        /// <summary>
        /// These return the live lists, not copies, so a caller that adds or removes items directly
        /// can break the index alignment.
        /// </summary>
        internal ArrayList CALLAZA_p_MatrixColumnNames { get { return callaza_i_alMatrixColumns; } }
        internal ArrayList CALLAZA_p_CompanyFieldsNames { get { return callaza_i_alCompanyFields; } }
        internal ArrayList CALLAZA_p_AdditiveValues { get { return callaza_i_alAdditiveValues; } }
        internal string CALLAZA_p_PrimaryKey { get { return callaza_i_sPrimaryKey; } }

        public void CALLAZA_m_AddMappingValues(string callaza_a_sMatrixColumnName, string callaza_a_sCompanyUserField)
        {
            this.CALLAZA_m_AddValues(callaza_a_sMatrixColumnName, callaza_a_sCompanyUserField, "");
        }

        public void CALLAZA_m_AddMappingValuesPK(string callaza_a_sMatrixColumnName, string callaza_a_sCompanyUserField)
        {
            this.CALLAZA_m_AddValues(callaza_a_sMatrixColumnName, callaza_a_sCompanyUserField, "");
            // The key is stored after the upsert, so calling this again with another column moves
            // the key but leaves the earlier column mapped.
            callaza_i_sPrimaryKey = callaza_a_sMatrixColumnName;
        }

        public void CALLAZA_m_AddMappingValues(string callaza_a_sMatrixColumnName, string callaza_a_sCompanyUserField, string callaza_a_sAdditiveValue, CALLAZA_Bussiness.callaza_enum_MatrixValueType callaza_a_Enum)
        {
            string callaza_l_sActualAdditiveValue = "";
            // A value type outside these three cases leaves the stored extra value empty.
            switch (callaza_a_Enum)
            {
                case CALLAZA_Bussiness.callaza_enum_MatrixValueType.Date:
                    callaza_l_sActualAdditiveValue = this.callaza_i_clsBussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sAdditiveValue, true, this.callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    break;
                case CALLAZA_Bussiness.callaza_enum_MatrixValueType.Numeric:
                    callaza_l_sActualAdditiveValue = this.callaza_i_clsBussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_a_sAdditiveValue);
                    break;
                case CALLAZA_Bussiness.callaza_enum_MatrixValueType.String:
                    callaza_l_sActualAdditiveValue = callaza_a_sAdditiveValue;
                    break;
            }
            this.CALLAZA_m_AddValues(callaza_a_sMatrixColumnName, callaza_a_sCompanyUserField, callaza_l_sActualAdditiveValue);
        }

        public void CALLAZA_m_ClearMapping()
        {
            callaza_i_alMatrixColumns.Clear();
            callaza_i_alCompanyFields.Clear();
            callaza_i_alAdditiveValues.Clear();
            callaza_i_sPrimaryKey = "";
        }

        private void CALLAZA_m_AddValues(string callaza_a_sMatrixColumnName, string callaza_a_sCompanyUserField, string callaza_a_sAdditiveValue)
        {
            // Contains and IndexOf use string equality, so "Code" and "code" become two separate
            // mappings.
            if (callaza_i_alMatrixColumns.Contains(callaza_a_sMatrixColumnName))
            {
                int callaza_l_iIndex = callaza_i_alMatrixColumns.IndexOf(callaza_a_sMatrixColumnName);
                callaza_i_alCompanyFields[callaza_l_iIndex] = callaza_a_sCompanyUserField;
                callaza_i_alAdditiveValues[callaza_l_iIndex] = callaza_a_sAdditiveValue;
            }
            else
            {
                callaza_i_alMatrixColumns.Add(callaza_a_sMatrixColumnName);
                callaza_i_alCompanyFields.Add(callaza_a_sCompanyUserField);
                callaza_i_alAdditiveValues.Add(callaza_a_sAdditiveValue);
            }
        }
    }
}
