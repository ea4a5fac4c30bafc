/*
 * Runs an SQL query through the SAP DI API, or takes a recordset that has already been run, and
 * copies the whole result into memory as text. The result has one column list holding the field
 * names and one row per record holding name/value pairs in field order. Lookup by name ignores
 * case and returns the first match, so values can be read by name, by position, or through a
 * column object taken from elsewhere.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SAPbobsCOM;

namespace CALLAZA.Base.DataSupply
{
    /// <summary>
    /// Výsledok jedného SQL dotazu načítaný do pamäte (riadky a stĺpce ako texty)
    /// </summary>
    public class CALLAZA_DataSupply : IDisposable
    {
        #region Premenné

        private List<CALLAZA_Row> callaza_i_lstRows = new List<CALLAZA_Row>();
        private CALLAZA_Columns callaza_i_clsColumns = new CALLAZA_Columns();

        #endregion

        #region Konštruktory

        /// <summary>
        /// This constructor owns the recordset it creates. The finally block releases it whether or
        /// not the query or the loading throws, so afterwards only the copied rows remain.
        /// </summary>
        public CALLAZA_DataSupply(Company callaza_a_sboCompany, string callaza_a_sSQLCommand)
        {
            Recordset callaza_l_sboRecordset = null;
            try
            {
                callaza_l_sboRecordset = (Recordset)callaza_a_sboCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                callaza_l_sboRecordset.DoQuery(callaza_a_sSQLCommand);
                CALLAZA_m_Load(callaza_l_sboRecordset);
            }
            finally
            {
                if (callaza_l_sboRecordset != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_l_sboRecordset);
                    callaza_l_sboRecordset = null;
                }
            }
        }

        /// <summary>
        /// The caller keeps ownership of this recordset, which is not released here. When it has
        /// records, it is read from the first one and left positioned at EoF.
        /// </summary>
        public CALLAZA_DataSupply(Recordset callaza_a_sboRecordset)
        {
            CALLAZA_m_Load(callaza_a_sboRecordset);
        }

        #endregion

        #region Vlastnosti

        public List<CALLAZA_Row> CALLAZA_p_Rows
        {
            get { return callaza_i_lstRows; }
        }

        /// <summary>
        /// Stĺpce výsledku (mená; hodnoty sú prázdne)
        /// </summary>
        public CALLAZA_Columns CALLAZA_p_Columns
        {
            get { return callaza_i_clsColumns; }
        }

        #endregion

        #region Metódy

        private void CALLAZA_m_Load(Recordset callaza_a_sboRecordset)
        {
            Fields callaza_l_sboFields = callaza_a_sboRecordset.Fields;

            // The column list is built even when the query returns no rows, so the field names are
            // still available on an empty result.
            foreach (Field callaza_l_sboField in callaza_l_sboFields)
            {
                callaza_i_clsColumns.CALLAZA_m_Add(new CALLAZA_Column(callaza_l_sboField.Name, ""));
            }

            // With no records, the loop is skipped and the row list stays empty. MoveFirst rewinds
            // a recordset that the caller has already moved through.
            if (callaza_a_sboRecordset.RecordCount > 0)
            {
                callaza_a_sboRecordset.MoveFirst();
                while (!callaza_a_sboRecordset.EoF)
                {
                    CALLAZA_Row callaza_l_clsRow = new CALLAZA_Row();
                    foreach (Field callaza_l_sboField in callaza_l_sboFields)
                    {
                        // Float fields pass through decimal before becoming text, and other types
                        // use their own ToString. The text follows the current culture, so 2.5
                        // reads as "2,5" under a culture that uses a decimal comma.
                        string callaza_l_sValue = callaza_l_sboField.Type == BoFieldTypes.db_Float
                            ? Convert.ToDecimal(callaza_l_sboField.Value).ToString()
                            : callaza_l_sboField.Value.ToString();
                        // Every row receives its values in the same order as the column list, so
                        // index i of a row and index i of CALLAZA_p_Columns name the same field.
                        callaza_l_clsRow.CALLAZA_p_Columns.CALLAZA_m_Add(new CALLAZA_Column(callaza_l_sboField.Name, callaza_l_sValue));
                    }
                    callaza_i_lstRows.Add(callaza_l_clsRow);
                    callaza_a_sboRecordset.MoveNext();
                }
            }
        }

        /// <summary>
        /// Dispose only empties the row list. The column names stay, and no COM object is held here
        /// to release.
        /// </summary>
        public void Dispose()
        {
            callaza_i_lstRows.Clear();
        }

        #endregion
    }

    /// <summary>
    /// Jeden riadok výsledku
    /// </summary>
    public class CALLAZA_Row
    {
        private CALLAZA_Columns callaza_i_clsColumns = new CALLAZA_Columns();

        public CALLAZA_Columns CALLAZA_p_Columns
        {
            get { return callaza_i_clsColumns; }
        }
    }

    /// <summary>
    /// Stĺpce riadku: podľa mena, poradia alebo stĺpca
    /// </summary>
    public class CALLAZA_Columns : IEnumerable
    {
        private List<CALLAZA_Column> callaza_i_lstColumns = new List<CALLAZA_Column>();

        public int Count
        {
            get { return callaza_i_lstColumns.Count; }
        }

        public CALLAZA_Column this[int callaza_a_iIndex]
        {
            get { return callaza_i_lstColumns[callaza_a_iIndex]; }
        }

        /// <summary>
        /// Finds a value by name, ignoring case. If both "ItemCode" and "itemcode" are present,
        /// either spelling returns the first one. A missing name throws, while CALLAZA_m_Contains
        /// checks without throwing.
        /// </summary>
        public CALLAZA_Column this[string callaza_a_sName]
        {
            get
            {
                CALLAZA_Column callaza_l_clsColumn = CALLAZA_m_Find(callaza_a_sName);
                if (callaza_l_clsColumn == null)
                {
                    throw new IndexOutOfRangeException("CALLAZA_DataSupply :: column {" + callaza_a_sName + "} not found !");
                }
                return callaza_l_clsColumn;
            }
        }

        /// <summary>
        /// Resolves through the other column's name, so a column taken from the result's column
        /// list reads the matching value of this row.
        /// </summary>
        public CALLAZA_Column this[CALLAZA_Column callaza_a_clsColumn]
        {
            get { return this[callaza_a_clsColumn.CALLAZA_p_Name]; }
        }

        public bool CALLAZA_m_Contains(string callaza_a_sName)
        {
            return CALLAZA_m_Find(callaza_a_sName) != null;
        }

        internal void CALLAZA_m_Add(CALLAZA_Column callaza_a_clsColumn)
        {
            callaza_i_lstColumns.Add(callaza_a_clsColumn);
        }

        private CALLAZA_Column CALLAZA_m_Find(string callaza_a_sName)
        {
            return callaza_i_lstColumns.Find(c => string.Equals(c.CALLAZA_p_Name, callaza_a_sName, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator GetEnumerator()
        {
            return callaza_i_lstColumns.GetEnumerator();
        }
    }

    /// <summary>
    /// Jedna hodnota riadku
    /// </summary>
    public class CALLAZA_Column
    {
        private string callaza_i_sName;
        private string callaza_i_sValue;

        public CALLAZA_Column(string callaza_a_sName, string callaza_a_sValue)
        {
            callaza_i_sName = callaza_a_sName;
            callaza_i_sValue = callaza_a_sValue;
        }

        public string CALLAZA_p_Name
        {
            get { return callaza_i_sName; }
        }

        public string CALLAZA_p_Value
        {
            get { return callaza_i_sValue; }
        }
    }
}
