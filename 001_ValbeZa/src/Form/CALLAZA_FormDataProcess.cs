using System;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Record;

namespace CALLAZA.Base.Form
{
    /// <summary>
    /// Saves the data of a form into a user table (through CALLAZA_Record): the values of the items mapped to
    /// the table (CALLAZA_p_Mapping, from the form's _ds.xml) and the additive values; and tests the mandatory
    /// items and columns before the form saves.
    /// The primary key of a record is its Code; a new record gets the next free number as its Code and Name, unless
    /// the form maps an item holding a value to Code or Name.
    /// </summary>
    public class CALLAZA_FormDataProcess
    {
        #region MEMBERS

        private CALLAZA_Form callaza_i_clsForm;
        private bool callaza_i_bRecordOnlyEstablished;

        #endregion

        #region CONSTRUCTORS

        public CALLAZA_FormDataProcess(CALLAZA_Form callaza_a_clsForm)
        {
            callaza_i_clsForm = callaza_a_clsForm;
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// True while the last record written by the form was only established (added empty, not yet updated):
        /// the form removes it when it closes without saving.
        /// </summary>
        public bool CALLAZA_p_RecordOnlyEstablished
        {
            get { return callaza_i_bRecordOnlyEstablished; }
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Adds a new empty record to the table and returns its primary key.
        /// </summary>
        public CALLAZA_RecordResult CALLAZA_m_RecordEstablish(string callaza_a_sTableName, out string callaza_a_sPrimaryKey)
        {
            return CALLAZA_m_RecordEstablish(callaza_a_sTableName, out callaza_a_sPrimaryKey, null, null);
        }

        /// <summary>
        /// Adds a new record to the table (with the given values) and returns its primary key; the record counts
        /// as only established until it is updated.
        /// </summary>
        public CALLAZA_RecordResult CALLAZA_m_RecordEstablish(string callaza_a_sTableName, out string callaza_a_sPrimaryKey,
            CALLAZA_Items callaza_a_clsItems, CALLAZA_AdditiveValues callaza_a_clsAdditiveValues)
        {
            return CALLAZA_m_RecordAdd(callaza_a_sTableName, out callaza_a_sPrimaryKey, callaza_a_clsItems, callaza_a_clsAdditiveValues, true);
        }

        public CALLAZA_RecordResult CALLAZA_m_RecordInsert(string callaza_a_sTableName, out string callaza_a_sPrimaryKey, CALLAZA_Items callaza_a_clsItems)
        {
            return CALLAZA_m_RecordInsert(callaza_a_sTableName, out callaza_a_sPrimaryKey, callaza_a_clsItems, null);
        }

        /// <summary>
        /// Adds a new record with the values of the items and the additive values; returns its primary key.
        /// </summary>
        public CALLAZA_RecordResult CALLAZA_m_RecordInsert(string callaza_a_sTableName, out string callaza_a_sPrimaryKey,
            CALLAZA_Items callaza_a_clsItems, CALLAZA_AdditiveValues callaza_a_clsAdditiveValues)
        {
            return CALLAZA_m_RecordAdd(callaza_a_sTableName, out callaza_a_sPrimaryKey, callaza_a_clsItems, callaza_a_clsAdditiveValues, false);
        }

        /// <summary>
        /// Writes the values of the items and the additive values into the record with the primary key.
        /// </summary>
        public CALLAZA_RecordResult CALLAZA_m_RecordUpdate(string callaza_a_sTableName, string callaza_a_sPrimaryKey,
            CALLAZA_Items callaza_a_clsItems, CALLAZA_AdditiveValues callaza_a_clsAdditiveValues)
        {
            return CALLAZA_m_RecordWrite("RecordUpdate", callaza_a_sTableName, false, callaza_l_clsRecord =>
            {
                CALLAZA_m_SetValues(callaza_l_clsRecord, callaza_a_sTableName, callaza_a_clsItems, callaza_a_clsAdditiveValues);
                callaza_l_clsRecord.CALLAZA_p_Code = callaza_a_sPrimaryKey;
                return callaza_l_clsRecord.CALLAZA_m_Update();
            });
        }

        /// <summary>
        /// Removes the record with the primary key from the table.
        /// </summary>
        public CALLAZA_RecordResult CALLAZA_m_RecordDelete(string callaza_a_sTableName, string callaza_a_sPrimaryKey)
        {
            return CALLAZA_m_RecordWrite("RecordDelete", callaza_a_sTableName, false, callaza_l_clsRecord =>
            {
                callaza_l_clsRecord.CALLAZA_p_Code = callaza_a_sPrimaryKey;
                return callaza_l_clsRecord.CALLAZA_m_Remove();
            });
        }

        /// <summary>
        /// Tests that every mandatory item of the form has a value.
        /// </summary>
        /// <param name="callaza_a_sErrMsg">(Out) Message of the first empty mandatory item, or "".</param>
        /// <returns>True when every mandatory item has a value.</returns>
        public bool CALLAZA_m_TestMandatoryItems(out string callaza_a_sErrMsg)
        {
            callaza_a_sErrMsg = "";

            foreach (CALLAZA_Item callaza_l_clsItem in callaza_i_clsForm.CALLAZA_p_Items.CALLAZA_p_MandatoryItems)
            {
                if (callaza_l_clsItem.CALLAZA_p_Value.Trim() == "")
                {
                    callaza_a_sErrMsg = callaza_l_clsItem.CALLAZA_p_MandatoryErrMsg;
                    try
                    {
                        callaza_i_clsForm.CALLAZA_p_SboForm.ActiveItem = callaza_l_clsItem.CALLAZA_p_ItemUID;
                    }
                    catch { }
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// CALLAZA_m_TestMandatoryItems for the forms that pass the message by reference.
        /// </summary>
        public bool CALLAZA_m_TestMandatoryItemsU(ref string callaza_a_sErrMsg)
        {
            string callaza_l_sErrMsg;
            bool callaza_l_bReturn = CALLAZA_m_TestMandatoryItems(out callaza_l_sErrMsg);
            if (!callaza_l_bReturn)
            {
                callaza_a_sErrMsg = callaza_l_sErrMsg;
            }
            return callaza_l_bReturn;
        }

        /// <summary>
        /// Tests that every mandatory column of the matrix has a value in every row.
        /// </summary>
        /// <param name="callaza_a_sErrMsg">(Ref) Message of the first empty mandatory column.</param>
        /// <param name="callaza_a_sMatrixUID">UID of the matrix.</param>
        /// <param name="callaza_a_bEmptyBottomRow">True: the last row (the empty row for new data) is not tested.</param>
        /// <returns>True when every mandatory cell has a value.</returns>
        public bool CALLAZA_m_TestMandatoryColumnsU(ref string callaza_a_sErrMsg, string callaza_a_sMatrixUID, bool callaza_a_bEmptyBottomRow)
        {
            CALLAZA_Matrix callaza_l_clsMatrix = callaza_i_clsForm.CALLAZA_p_Matrixes[callaza_a_sMatrixUID];
            int callaza_l_iRows = callaza_l_clsMatrix.CALLAZA_p_SboMatrix.RowCount;

            if (callaza_a_bEmptyBottomRow && callaza_l_iRows > 0)
            {
                callaza_l_iRows--;
            }

            foreach (CALLAZA_ColumnMtx callaza_l_clsColumn in callaza_l_clsMatrix.CALLAZA_p_ColumnsMtx.CALLAZA_p_MandatoryColumns)
            {
                for (int callaza_l_iRow = 1; callaza_l_iRow <= callaza_l_iRows; callaza_l_iRow++)
                {
                    string callaza_l_sValue = callaza_i_clsForm.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValueFromSAPForm(
                        callaza_l_clsMatrix.CALLAZA_p_SboMatrix, callaza_l_clsColumn.CALLAZA_p_ColumnUID, callaza_l_iRow);

                    if (callaza_l_sValue == null || callaza_l_sValue.Trim() == "")
                    {
                        callaza_a_sErrMsg = callaza_l_clsColumn.CALLAZA_p_MandatoryErrMsg;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Adds a record with the next free primary key as its Code and Name; the record counts as only established
        /// (callaza_a_bOnlyEstablished) or as saved.
        /// </summary>
        private CALLAZA_RecordResult CALLAZA_m_RecordAdd(string callaza_a_sTableName, out string callaza_a_sPrimaryKey,
            CALLAZA_Items callaza_a_clsItems, CALLAZA_AdditiveValues callaza_a_clsAdditiveValues, bool callaza_a_bOnlyEstablished)
        {
            string callaza_l_sPrimaryKey = "";

            CALLAZA_RecordResult callaza_l_clsResult = CALLAZA_m_RecordWrite("RecordAdd", callaza_a_sTableName, callaza_a_bOnlyEstablished, callaza_l_clsRecord =>
            {
                string callaza_l_sNewKey = CALLAZA_m_GetNewPrimaryKey(callaza_a_sTableName);
                callaza_l_clsRecord.CALLAZA_p_Code = callaza_l_sNewKey;
                callaza_l_clsRecord.CALLAZA_p_Name = callaza_l_sNewKey;
                CALLAZA_m_SetValues(callaza_l_clsRecord, callaza_a_sTableName, callaza_a_clsItems, callaza_a_clsAdditiveValues);
                callaza_l_sNewKey = callaza_l_clsRecord.CALLAZA_p_Code;
                CALLAZA_RecordResult callaza_l_clsAdded = callaza_l_clsRecord.CALLAZA_m_Add();
                if (!callaza_l_clsAdded.CALLAZA_p_IsError)
                {
                    callaza_l_sPrimaryKey = callaza_l_sNewKey;
                }
                return callaza_l_clsAdded;
            });

            callaza_a_sPrimaryKey = callaza_l_sPrimaryKey;
            return callaza_l_clsResult;
        }

        /// <summary>
        /// Runs one write of a record of the table; when it succeeds the record counts as only established or not.
        /// An error is thrown with the name of the action.
        /// </summary>
        private CALLAZA_RecordResult CALLAZA_m_RecordWrite(string callaza_a_sAction, string callaza_a_sTableName, bool callaza_a_bOnlyEstablished,
            Func<CALLAZA_Record, CALLAZA_RecordResult> callaza_a_Write)
        {
            try
            {
                using (CALLAZA_Record callaza_l_clsRecord = new CALLAZA_Record(callaza_i_clsForm.CALLAZA_p_SboCompany, CALLAZA_m_TableName(callaza_a_sTableName)))
                {
                    CALLAZA_RecordResult callaza_l_clsResult = callaza_a_Write(callaza_l_clsRecord);
                    if (!callaza_l_clsResult.CALLAZA_p_IsError)
                    {
                        callaza_i_bRecordOnlyEstablished = callaza_a_bOnlyEstablished;
                    }
                    return callaza_l_clsResult;
                }
            }
            catch (Exception exc)
            {
                throw new Exception("CALLAZA_FormDataProcess :: " + callaza_a_sAction + " :: " + exc.Message);
            }
        }

        /// <summary>
        /// Puts into the record the values of the items mapped to the table and the additive values of the table;
        /// an item mapped to Code or Name that holds a value gives the record its key (Code, when added) or its Name.
        /// </summary>
        private void CALLAZA_m_SetValues(CALLAZA_Record callaza_a_clsRecord, string callaza_a_sTableName,
            CALLAZA_Items callaza_a_clsItems, CALLAZA_AdditiveValues callaza_a_clsAdditiveValues)
        {
            if (callaza_a_clsItems != null)
            {
                foreach (CALLAZA_Item callaza_l_clsItem in callaza_a_clsItems)
                {
                    foreach (CALLAZA_MappingTable callaza_l_clsMapping in callaza_l_clsItem.CALLAZA_p_Mapping)
                    {
                        if (!CALLAZA_m_SameTable(callaza_l_clsMapping.CALLAZA_p_TableName, callaza_a_sTableName))
                        {
                            continue;
                        }
                        string callaza_l_sValue = callaza_l_clsItem.CALLAZA_p_ValueConverted;
                        if (callaza_l_clsMapping.CALLAZA_p_FieldName == "Code" || callaza_l_clsMapping.CALLAZA_p_FieldName == "Name")
                        {
                            if (callaza_l_sValue == "") continue;
                            if (callaza_l_clsMapping.CALLAZA_p_FieldName == "Code") callaza_a_clsRecord.CALLAZA_p_Code = callaza_l_sValue;
                            else callaza_a_clsRecord.CALLAZA_p_Name = callaza_l_sValue;
                        }
                        else
                        {
                            callaza_a_clsRecord.CALLAZA_m_SetUserFieldAndValue(callaza_l_clsMapping.CALLAZA_p_FieldName, callaza_l_sValue);
                        }
                    }
                }
            }

            if (callaza_a_clsAdditiveValues != null)
            {
                foreach (CALLAZA_AdditiveValue callaza_l_clsValue in callaza_a_clsAdditiveValues)
                {
                    if (CALLAZA_m_SameTable(callaza_l_clsValue.CALLAZA_p_TableName, callaza_a_sTableName))
                    {
                        callaza_a_clsRecord.CALLAZA_m_SetUserFieldAndValue(callaza_l_clsValue.CALLAZA_p_FieldName, callaza_l_clsValue.CALLAZA_p_Value);
                    }
                }
            }
        }

        /// <summary>
        /// The next free numeric Code of the table (1 for an empty table).
        /// </summary>
        private string CALLAZA_m_GetNewPrimaryKey(string callaza_a_sTableName)
        {
            int callaza_l_iMax = 0;
            int callaza_l_iCode;
            CALLAZA_DataSupply callaza_l_clsDataSupply = null;

            try
            {
                callaza_l_clsDataSupply = new CALLAZA_DataSupply(callaza_i_clsForm.CALLAZA_p_SboCompany,
                    "SELECT \"Code\" FROM \"@" + CALLAZA_m_TableName(callaza_a_sTableName) + "\"");

                foreach (CALLAZA_Row callaza_l_clsRow in callaza_l_clsDataSupply.CALLAZA_p_Rows)
                {
                    if (int.TryParse(callaza_l_clsRow.CALLAZA_p_Columns[0].CALLAZA_p_Value.Trim(), out callaza_l_iCode) && callaza_l_iCode > callaza_l_iMax)
                    {
                        callaza_l_iMax = callaza_l_iCode;
                    }
                }
            }
            finally
            {
                if (callaza_l_clsDataSupply != null)
                {
                    callaza_l_clsDataSupply.Dispose();
                }
            }

            return (callaza_l_iMax + 1).ToString();
        }

        private static string CALLAZA_m_TableName(string callaza_a_sTableName)
        {
            return callaza_a_sTableName.TrimStart('@');
        }

        private static bool CALLAZA_m_SameTable(string callaza_a_sTable1, string callaza_a_sTable2)
        {
            return string.Equals(CALLAZA_m_TableName(callaza_a_sTable1), CALLAZA_m_TableName(callaza_a_sTable2), StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }
}
