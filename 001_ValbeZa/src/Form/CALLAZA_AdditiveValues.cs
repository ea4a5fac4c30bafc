using System;
using System.Collections;

namespace CALLAZA.Base.Form
{
    /// <summary>
    /// One value the form saves besides the values of its items: the field of a table and the value for it.
    /// </summary>
    public class CALLAZA_AdditiveValue
    {
        private string callaza_i_sUID = "";
        private string callaza_i_sTableName = "";
        private string callaza_i_sFieldName = "";
        private string callaza_i_sValue = "";

        public CALLAZA_AdditiveValue(string callaza_a_sUID, string callaza_a_sTableName, string callaza_a_sFieldName, string callaza_a_sValue)
        {
            callaza_i_sUID = callaza_a_sUID;
            callaza_i_sTableName = callaza_a_sTableName;
            callaza_i_sFieldName = callaza_a_sFieldName;
            callaza_i_sValue = callaza_a_sValue == null ? "" : callaza_a_sValue;
        }

        public string CALLAZA_p_UID
        {
            get { return callaza_i_sUID; }
        }

        public string CALLAZA_p_TableName
        {
            get { return callaza_i_sTableName; }
        }

        public string CALLAZA_p_FieldName
        {
            get { return callaza_i_sFieldName; }
        }

        public string CALLAZA_p_Value
        {
            get { return callaza_i_sValue; }
        }
    }

    /// <summary>
    /// Values the form saves besides the values of its items (CALLAZA_FormDataProcess.CALLAZA_m_RecordUpdate,
    /// CALLAZA_m_RecordInsert, CALLAZA_m_RecordEstablish write those whose table is the table of the record).
    /// </summary>
    public class CALLAZA_AdditiveValues : CollectionBase
    {
        /// <summary>
        /// Adds a value for the field of a table (a second value with the same UID and table replaces the first).
        /// </summary>
        /// <param name="callaza_a_sUID">Name of the value (usually the UserDataSource alias it stands for).</param>
        /// <param name="callaza_a_sTableName">User table the value is saved to.</param>
        /// <param name="callaza_a_sFieldName">Field of the table.</param>
        /// <param name="callaza_a_sValue">Value.</param>
        public void CALLAZA_m_Add(string callaza_a_sUID, string callaza_a_sTableName, string callaza_a_sFieldName, string callaza_a_sValue)
        {
            foreach (CALLAZA_AdditiveValue callaza_l_clsValue in this)
            {
                if (callaza_l_clsValue.CALLAZA_p_UID == callaza_a_sUID && callaza_l_clsValue.CALLAZA_p_TableName == callaza_a_sTableName)
                {
                    List.Remove(callaza_l_clsValue);
                    break;
                }
            }

            List.Add(new CALLAZA_AdditiveValue(callaza_a_sUID, callaza_a_sTableName, callaza_a_sFieldName, callaza_a_sValue));
        }
    }
}
