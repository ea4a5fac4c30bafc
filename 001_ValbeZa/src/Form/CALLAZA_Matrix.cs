/*
 * Wraps one SAP Business One UI matrix so rows can be searched, selected, read into DataTables or
 * lists, written, filled from query results or DataTables, and deleted with renumbering. Most
 * reads and writes work row by row: GetLineData loads a row's cells into the matrix's bound data
 * sources, the column objects in the column collection are read or assigned, and SetLineData or
 * AddRow writes them back. The SBO item must be assigned through CALLAZA_p_SboItem before any
 * method runs, since that setter is the only place the underlying matrix reference is taken. Many
 * fill and delete methods treat column 0 as a row-number column, and any failure is rethrown as an
 * exception whose message starts with the matrix UID.
 */
using System;
using System.Collections;
using System.Data;
using SAPbouiCOM;
using DataTable = System.Data.DataTable;

namespace CALLAZA.Base.Form
{
    /// <summary>
    /// Class that allow to handle SBO:uiMatrix objects of the SBO:Forms.
    /// </summary>
    public class CALLAZA_Matrix
    {

        #region MEMBERS

        /// <summary>
        /// Owning collection; the DataSupply fill reaches the parent form and add-on through it for
        /// the company connection and culture setting.
        /// </summary>
        CALLAZA_Matrixes callaza_i_clsMatrixes;
        /// <summary>
        /// Column wrappers for this matrix; the search, read and write methods go through this
        /// collection rather than through the SBO columns directly.
        /// </summary>
        CALLAZA_ColumnsMtx callaza_i_clsColumnsMtx;
        string callaza_i_sMatrixUID = "";
        /// <summary>
        /// Taken from the item's Specific in the CALLAZA_p_SboItem setter and null until then, so
        /// every method that touches the matrix needs that setter to have run.
        /// </summary>
        SAPbouiCOM.Matrix callaza_i_sboMatrix;
        SAPbouiCOM.Item callaza_i_sboItem;
        SAPbouiCOM.BoFormItemTypes callaza_i_sboBoFormItemTypes;
        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Constructor that initialize the CALLAZA_Matrix object.
        /// </summary>
        /// <param name="callaza_a_sMatrixUID">String that identify the SBO:Matrix statically.</param>
        /// <param name="callaza_a_clsMatrixes">CALLAZA_Matrixes object that contains the current object.</param>
        public CALLAZA_Matrix(String callaza_a_sMatrixUID, CALLAZA_Matrixes callaza_a_clsMatrixes)
        {
            this.callaza_i_sMatrixUID = callaza_a_sMatrixUID;
            this.callaza_i_clsMatrixes = callaza_a_clsMatrixes;
            // The column collection receives this wrapper, so each column can reach the matrix it
            // belongs to.
            callaza_i_clsColumnsMtx = new CALLAZA_ColumnsMtx(this);
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Get the CALLAZA_Matrixes object that contains the current object.
        /// </summary>
        public CALLAZA_Matrixes CALLAZA_p_ParentCollection
        {
            get
            {
                return callaza_i_clsMatrixes;
            }
        }

        /// <summary>
        /// Get the CALLAZA_ColumnsMtx object that contains all the definition of every column of the SBO:Matrix.
        /// </summary>
        public CALLAZA_ColumnsMtx CALLAZA_p_ColumnsMtx
        {
            get
            {
                return callaza_i_clsColumnsMtx;
            }
        }

        /// <summary>
        /// Get the CALLAZA_ColumnsMtx object that contains the columns of the SBO:Matrix changed.
        /// </summary>
        public CALLAZA_ColumnsMtx CALLAZA_p_ColumnsChanged
        {
            get
            {
                // Delegates to the column collection, which keeps its own set of changed columns.
                return callaza_i_clsColumnsMtx.CALLAZA_p_ColumnsChanged;
            }
        }

        /// <summary>
        /// Get the string that identify the SBO:Matrix statically.
        /// </summary>
        public string CALLAZA_p_MatrixUID
        {
            get
            {
                return callaza_i_sMatrixUID;
            }
        }

        /// <summary>
        /// Get the reference to the SBO:Matrix object.
        /// </summary>
        public SAPbouiCOM.Matrix CALLAZA_p_SboMatrix
        {
            get
            {
                return callaza_i_sboMatrix;
            }
        }

        /// <summary>
        /// Must be assigned before any method is called; the setter caches the item type and casts
        /// Specific to a Matrix, which throws if the item is not a matrix.
        /// </summary>
        public SAPbouiCOM.Item CALLAZA_p_SboItem
        {
            get
            {
                return callaza_i_sboItem;
            }
            set
            {
                callaza_i_sboItem = value;
                this.callaza_i_sboBoFormItemTypes = callaza_i_sboItem.Type;
                // All row, selection and fill methods use this reference.
                this.callaza_i_sboMatrix = (SAPbouiCOM.Matrix)callaza_i_sboItem.Specific;
            }
        }

        /// <summary>
        /// Get the BoFormItemTypes dynamically.
        /// </summary>
        public SAPbouiCOM.BoFormItemTypes CALLAZA_p_SboBoFormItemTypes
        {
            get
            {
                return callaza_i_sboBoFormItemTypes;
            }
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Returns the 1-based indexes of every row whose cell in the given column equals the value
        /// exactly (ordinal, case-sensitive); an empty list means no match or no rows.
        /// </summary>
        public ArrayList CALLAZA_m_GetRowsEqualValue(object callaza_a_oColumnIndex, string callaza_a_sValue)
        {
            ArrayList alRows = new ArrayList();

            CALLAZA_ColumnMtx clsColumn = null;

            try
            {
                // The column may be given by position (Int32) or by UID (String); only those two
                // types are resolved.
                switch (callaza_a_oColumnIndex.GetType().FullName)
                {
                    case "System.Int32":
                        clsColumn = this.callaza_i_clsColumnsMtx[(int)callaza_a_oColumnIndex];
                        break;
                    case "System.String":
                        clsColumn = this.callaza_i_clsColumnsMtx[(string)callaza_a_oColumnIndex];
                        break;
                    default:
                        break;
                }
                // Matrix rows are 1-based, so the loop runs from 1 to RowCount inclusive.
                int iRows = callaza_i_sboMatrix.RowCount;
                for (int i = 1; i <= iRows; i++)
                {
                    // The column value is read without a row argument, so it reflects whichever
                    // row GetLineData loaded last; this call must come before the comparison.
                    callaza_i_sboMatrix.GetLineData(i);
                    if (callaza_a_sValue == clsColumn.CALLAZA_p_Value)
                    {
                        alRows.Add(i);
                    }
                }

            }
            catch (Exception exc)
            {
                // Wraps any error with the matrix UID in braces so the message names the matrix;
                // every method in this class uses the same prefix.
                throw new Exception("CALLAZA_Matrix :: {" + this.callaza_i_sMatrixUID + "} " + exc.Message);
            }
            return alRows;
        }

        /// <summary>
        /// Returns the index of the first row whose cell contains the value, ignoring case, or 0
        /// when no row matches, which callers test with iRow &gt; 0.
        /// </summary>
        public int CALLAZA_m_GetRowContainValue(object callaza_a_oColumnIndex, string callaza_a_sValue)
        {
            int iRow = 0;
            int iLength = 0;
            CALLAZA_ColumnMtx clsColumn = null;

            try
            {

                switch (callaza_a_oColumnIndex.GetType().FullName)
                {
                    case "System.Int32":
                        clsColumn = this.callaza_i_clsColumnsMtx[(int)callaza_a_oColumnIndex];
                        break;
                    case "System.String":
                        clsColumn = this.callaza_i_clsColumnsMtx[(string)callaza_a_oColumnIndex];
                        break;
                    default:
                        break;
                }
                int iRows = callaza_i_sboMatrix.RowCount;
                for (int i = 1; i <= iRows; i++)
                {
                    callaza_i_sboMatrix.GetLineData(i);
                    if (clsColumn.CALLAZA_p_Value.Length <= callaza_a_sValue.Length)
                    {
                        iLength = clsColumn.CALLAZA_p_Value.Length;
                    }
                    else
                    {
                        iLength = clsColumn.CALLAZA_p_Value.Length;
                    }

                    // Both sides are upper-cased and the search spans the whole cell; e.g. a cell
                    // "Barcelona" and value "cel" give "BARCELONA".IndexOf("CEL", 0, 9) = 3, so
                    // that row is returned and the loop stops.
                    if (clsColumn.CALLAZA_p_Value.ToUpper().IndexOf(callaza_a_sValue.ToUpper(), 0, iLength) != -1)
                    {
                        iRow = i;
                        break;
                    }
                }

            }
            catch (Exception exc)
            {
                throw new Exception("CALLAZA_Matrix :: {" + this.callaza_i_sMatrixUID + "} " + exc.Message);
            }
            return iRow;
        }

        /// <summary>
        /// Builds the full list of row indexes first, then selects each one so the whole matrix
        /// ends up selected.
        /// </summary>
        public void CALLAZA_m_SelectAllRows()
        {
            ArrayList alRows = new ArrayList();
            try
            {
                int iCount = callaza_i_sboMatrix.RowCount;

                for (int i = 1; i <= iCount; i++)
                {
                    alRows.Add(i);
                }

                foreach (int iRow in alRows)
                {
                    // SelectRow(row, true, true) selects the row and adds it to the current
                    // selection instead of replacing it.
                    callaza_i_sboMatrix.SelectRow(iRow, true, true);
                }

            }
            catch (Exception exc)
            {
                throw new Exception("CALLAZA_Matrix :: {" + this.callaza_i_sMatrixUID + "} " + exc.Message);
            }
        }

        /// <summary>
        /// Adds the listed rows to the existing selection without clearing it first; the list must
        /// hold boxed ints, since the foreach casts each item.
        /// </summary>
        public void CALLAZA_m_SelectRows(ArrayList callaza_a_alRowsToSelect)
        {
            try
            {

                foreach (int iRow in callaza_a_alRowsToSelect)
                {
                    callaza_i_sboMatrix.SelectRow(iRow, true, true);
                }
            }
            catch (Exception exc)
            {
                throw new Exception("CALLAZA_Matrix :: {" + this.callaza_i_sMatrixUID + "} " + exc.Message);
            }
        }

        /// <summary>
        /// Combines the exact-match search with multi-select, so every matching row is added to the
        /// current selection.
        /// </summary>
        public void CALLAZA_m_SelectRowsEqualValue(object callaza_a_oColumnIndex, string callaza_a_sValue)
        {
            try
            {
                ArrayList alRows = CALLAZA_m_GetRowsEqualValue(callaza_a_oColumnIndex, callaza_a_sValue);
                CALLAZA_m_SelectRows(alRows);
            }
            catch (Exception exc)
            {
                throw new Exception("CALLAZA_Matrix :: {" + this.callaza_i_sMatrixUID + "} " + exc.Message);
            }
        }

        public void CALLAZA_m_SelectRowContainValue(object callaza_a_oColumnIndex, string callaza_a_sValue)
        {
            try
            {
                // Clearing first leaves at most the one found row selected, because
                // CALLAZA_m_SelectRows only adds to the selection.
                this.callaza_i_sboMatrix.ClearSelections();
                int iRow = CALLAZA_m_GetRowContainValue(callaza_a_oColumnIndex, callaza_a_sValue);
                // Zero is the "not found" result of CALLAZA_m_GetRowContainValue, so nothing is
                // selected in that case.
                if (iRow > 0)
                {
                    ArrayList alRows = new ArrayList();
                    alRows.Add(iRow);
                    CALLAZA_m_SelectRows(alRows);
                }
            }
            catch (Exception exc)
            {
                throw new Exception("CALLAZA_Matrix :: {" + this.callaza_i_sMatrixUID + "} " + exc.Message);
            }
        }

        /// <summary>
        /// Walks the selection with GetNextSelectedRow, which returns the next selected row after
        /// position i or -1; e.g. with rows 2 and 5 of 6 selected, i goes 0 → 2 → 5, then -1 ends
        /// the loop with [2, 5].
        /// </summary>
        public ArrayList CALLAZA_m_GetSelectedRows()
        {
            ArrayList alRows = new ArrayList();
            try
            {
                int iCount = callaza_i_sboMatrix.RowCount;
                int i = 0;
                while (i < iCount)
                {
                    int iRow = callaza_i_sboMatrix.GetNextSelectedRow(i, BoOrderType.ot_RowOrder);
                    if (iRow == -1)
                    {
                        break;
                    }
                    else
                    {
                        // Continuing from the row just found keeps the same row from being
                        // returned twice; the loop also ends once the last row is reached.
                        i = iRow;
                        alRows.Add(iRow);
                    }

                }
            }
            catch (Exception exc)
            {
                throw new Exception("CALLAZA_Matrix :: {" + this.callaza_i_sMatrixUID + "} " + exc.Message);
            }
            return alRows;
        }

        /// <summary>
        /// Method that returns DataTable the object that contains all the records of the SBO:Matrix.
        /// </summary>
        /// <returns>DataTable object that contains all the records of the SBO:Matrix.</returns>
        public DataTable CALLAZA_m_GetRecords()
        {
            // With no rows this returns null, not an empty table, so callers must check for null.
            DataTable dtRecords = null;
            ArrayList alRows = new ArrayList();

            int iRows = callaza_i_sboMatrix.RowCount;
            if (iRows > 0)
            {
                for (int i = 1; i <= iRows; i++)
                {
                    alRows.Add(i);
                }
                dtRecords = CALLAZA_m_GetRecords(alRows);
            }
            return dtRecords;
        }

        /// <summary>
        /// Method that returns DataTable the object that contains the records of the SBO:Matrix defined by their indexes.
        /// </summary>
        /// <param name="callaza_a_alSelectedRows">Array that contains the indexes of the records that have to be returned.</param>
        /// <returns>DataTable object that contains the records of the SBO:Matrix defined by their indexes.</returns>
        public DataTable CALLAZA_m_GetRecords(ArrayList callaza_a_alSelectedRows)
        {
            // Builds one string column per matrix column, named by UID with the alias as caption,
            // then one DataRow per listed row in list order.
            DataTable dtRecords = new DataTable();
            try
            {
                DataRow drRecord;
                DataColumn dataColumn;
                foreach (CALLAZA_ColumnMtx clsColumn in callaza_i_clsColumnsMtx)
                {
                    dataColumn = dtRecords.Columns.Add(clsColumn.CALLAZA_p_ColumnUID);
                    dataColumn.Caption = clsColumn.CALLAZA_p_ColumnAlias;
                }

                foreach (int iRow in callaza_a_alSelectedRows)
                {
                    // Loads the row so the column values read below belong to it.
                    callaza_i_sboMatrix.GetLineData(iRow);
                    drRecord = dtRecords.NewRow();
                    // The DataRow is added to the table before its cells are filled; the cells are
                    // assigned by column UID afterwards.
                    dtRecords.Rows.Add(drRecord);

                    foreach (CALLAZA_ColumnMtx clsColumn in callaza_i_clsColumnsMtx)
                    {
                        drRecord[clsColumn.CALLAZA_p_ColumnUID] = callaza_i_clsColumnsMtx[clsColumn].CALLAZA_p_Value;
                    }
                }
            }
            catch (Exception exc)
            {
                throw new Exception("CALLAZA_Matrix :: {" + this.callaza_i_sMatrixUID + "} " + exc.Message);
            }
            return dtRecords;
        }

        /// <summary>
        /// Method that returns DataTable the object that contains all the records of the SBO:Matrix.
        /// </summary>
        /// <returns>DataTable object that contains all the records of the SBO:Matrix.</returns>
        public DataTable CALLAZA_m_GetRecordsConverted()
        {
            // Same as CALLAZA_m_GetRecords but fills the table with the columns' converted values,
            // and likewise returns null when the matrix has no rows.
            DataTable dtRecords = null;
            ArrayList alRows = new ArrayList();

            int iRows = callaza_i_sboMatrix.RowCount;
            if (iRows > 0)
            {
                for (int i = 1; i <= iRows; i++)
                {
                    alRows.Add(i);
                }
                dtRecords = CALLAZA_m_GetRecordsConverted(alRows);
            }
            return dtRecords;
        }

        /// <summary>
        /// Method that returns DataTable the object that contains the records of the SBO:Matrix defined by their indexes.
        /// </summary>
        /// <param name="callaza_a_alSelectedRows">Array that contains the indexes of the records that have to be returned.</param>
        /// <returns>DataTable object that contains the records of the SBO:Matrix defined by their indexes.</returns>
        public DataTable CALLAZA_m_GetRecordsConverted(ArrayList callaza_a_alSelectedRows)
        {
            DataTable dtRecords = new DataTable();
            try
            {
                DataRow drRecord;
                DataColumn dataColumn;
                foreach (CALLAZA_ColumnMtx clsColumn in callaza_i_clsColumnsMtx)
                {
                    dataColumn = dtRecords.Columns.Add(clsColumn.CALLAZA_p_ColumnUID);
                    dataColumn.Caption = clsColumn.CALLAZA_p_ColumnAlias;
                }

                foreach (int iRow in callaza_a_alSelectedRows)
                {
                    callaza_i_sboMatrix.GetLineData(iRow);
                    drRecord = dtRecords.NewRow();
                    dtRecords.Rows.Add(drRecord);

                    foreach (CALLAZA_ColumnMtx clsColumn in callaza_i_clsColumnsMtx)
                    {
                        // Uses the converted value instead of the raw value; the rest matches the
                        // unconverted overload.
                        drRecord[clsColumn.CALLAZA_p_ColumnUID] = callaza_i_clsColumnsMtx[clsColumn].CALLAZA_p_ValueConverted;
                    }
                }
            }
            catch (Exception exc)
            {
                throw new Exception("CALLAZA_Matrix :: {" + this.callaza_i_sMatrixUID + "} " + exc.Message);
            }
            return dtRecords;
        }

        /// <summary>
        /// Method that returns DataTable the object that contains the record of the SBO:Matrix defined by its index.
        /// </summary>
        /// <param name="callaza_a_iRow">Index of the record that has to be returned.</param>
        /// <returns>DataTable object that contains the record of the SBO:Matrix defined by its index.</returns>
        public DataTable CALLAZA_m_GetRecord(int callaza_a_iRow)
        {
            // Returns a one-row table for a single matrix row, with the same column layout as
            // CALLAZA_m_GetRecords.
            DataTable dtRecord = new DataTable();
            try
            {
                DataRow drRecord;
                DataColumn dataColumn;
                foreach (CALLAZA_ColumnMtx clsColumn in callaza_i_clsColumnsMtx)
                {
                    dataColumn = dtRecord.Columns.Add(clsColumn.CALLAZA_p_ColumnUID);
                    dataColumn.Caption = clsColumn.CALLAZA_p_ColumnAlias;
                }
                callaza_i_sboMatrix.GetLineData(callaza_a_iRow);
                drRecord = dtRecord.NewRow();
                dtRecord.Rows.Add(drRecord);

                foreach (CALLAZA_ColumnMtx clsColumn in callaza_i_clsColumnsMtx)
                {
                    drRecord[clsColumn.CALLAZA_p_ColumnUID] = callaza_i_clsColumnsMtx[clsColumn].CALLAZA_p_Value;
                }
            }
            catch (Exception exc)
            {
                throw new Exception("CALLAZA_Matrix :: {" + this.callaza_i_sMatrixUID + "} " + exc.Message);
            }
            return dtRecord;
        }

        /// <summary>
        /// Returns the raw cell values of one row as strings, in the order of the column
        /// collection.
        /// </summary>
        public ArrayList CALLAZA_m_GetRecordValues(int callaza_a_iRow)
        {
            ArrayList alRecordValues = new ArrayList();
            try
            {
                callaza_i_sboMatrix.GetLineData(callaza_a_iRow);
                string sValue;
                foreach (CALLAZA_ColumnMtx clsColumn in callaza_i_clsColumnsMtx)
                {
                    sValue = "";
                    sValue = callaza_i_clsColumnsMtx[clsColumn].CALLAZA_p_Value;
                    alRecordValues.Add(sValue);
                }
            }
            catch (Exception exc)
            {
                throw new Exception("CALLAZA_Matrix :: {" + this.callaza_i_sMatrixUID + "} " + exc.Message);
            }
            return alRecordValues;
        }

        /// <summary>
        /// Method that returns ArrayList the object that contains the cells values of the SBO:Matrix defined by their indexes.
        /// </summary>
        /// <param name="callaza_a_alColumnIndexes">Array that contains the indexes of the columns of the cells that have to be returned.</param>
        /// <param name="callaza_a_iRow">Index of the row of the cells that have to be returned.</param>
        /// <returns>ArrayList object that contains the values of the columns determinated.</returns>
        public ArrayList CALLAZA_m_GetCellsValues(ArrayList callaza_a_alColumnIndexes, int callaza_a_iRow)
        {
            ArrayList alRecordValues = new ArrayList();
            try
            {
                callaza_i_sboMatrix.GetLineData(callaza_a_iRow);
                string sValue;

                // Indexes may mix positions (Int32) and UIDs (String); any other type adds an
                // empty string, so the result keeps one entry per requested index.
                foreach (Object oColumnIndex in callaza_a_alColumnIndexes)
                {
                    sValue = "";
                    switch (oColumnIndex.GetType().FullName)
                    {
                        case "System.Int32":
                            sValue = callaza_i_clsColumnsMtx[(int)oColumnIndex].CALLAZA_p_Value;
                            break;
                        case "System.String":
                            sValue = callaza_i_clsColumnsMtx[(string)oColumnIndex].CALLAZA_p_Value;
                            break;
                        default:
                            break;
                    }
                    alRecordValues.Add(sValue);
                }
            }
            catch (Exception exc)
            {
                throw new Exception("CALLAZA_Matrix :: {" + this.callaza_i_sMatrixUID + "} " + exc.Message);
            }
            return alRecordValues;
        }

        /// <summary>
        /// Method that call to GetLineData to the SBO:Matrix object.
        /// </summary>
        /// <param name="callaza_a_iRow">Index of the row whose data has to be loaded.</param>
        public void CALLAZA_m_GetLineData(int callaza_a_iRow)
        {
            try
            {
                callaza_i_sboMatrix.GetLineData(callaza_a_iRow);
            }
            catch (Exception exc)
            {
                throw new Exception("CALLAZA_Matrix :: {" + this.callaza_i_sMatrixUID + "} " + exc.Message);
            }
        }

        /// <summary>
        /// Method that returns string the object that contains the cell value of the SBO:Matrix defined by its indexes.
        /// </summary>
        /// <param name="callaza_a_oColumnIndex">Index or UID of the column of the cell that has to be returned.</param>
        /// <param name="callaza_a_iRow">Index of the row of the cell that has to be returned.</param>
        /// <returns>string object that contains the value of the column determinated.</returns>
        public string CALLAZA_m_GetCellValue(object callaza_a_oColumnIndex, int callaza_a_iRow)
        {
            string sValue = "";
            try
            {
                // The row is loaded first because the column value has no row argument; an index
                // of another type returns the empty string.
                callaza_i_sboMatrix.GetLineData(callaza_a_iRow);
                switch (callaza_a_oColumnIndex.GetType().FullName)
                {
                    case "System.Int32":
                        sValue = callaza_i_clsColumnsMtx[(int)callaza_a_oColumnIndex].CALLAZA_p_Value;
                        break;
                    case "System.String":
                        sValue = callaza_i_clsColumnsMtx[(string)callaza_a_oColumnIndex].CALLAZA_p_Value;
                        break;
                    default:
                        break;
                }

            }
            catch (Exception exc)
            {
                throw new Exception("CALLAZA_Matrix :: {" + this.callaza_i_sMatrixUID + "} " + exc.Message);
            }
            return sValue;
        }

        /// <summary>
        /// Method that returns string the object that contains the converted cell value of the SBO:Matrix defined by its indexes.
        /// </summary>
        /// <param name="callaza_a_oColumnIndex">Index or UID of the column of the cell that has to be returned.</param>
        /// <param name="callaza_a_iRow">Index of the row of the cell that has to be returned.</param>
        /// <returns>string object that contains the value of the column determinated.</returns>
        public string CALLAZA_m_GetCellValueConverted(object callaza_a_oColumnIndex, int callaza_a_iRow)
        {
            string sValue = "";
            try
            {
                // Same lookup as CALLAZA_m_GetCellValue but returns the column's converted value.
                callaza_i_sboMatrix.GetLineData(callaza_a_iRow);
                switch (callaza_a_oColumnIndex.GetType().FullName)
                {
                    case "System.Int32":
                        sValue = callaza_i_clsColumnsMtx[(int)callaza_a_oColumnIndex].CALLAZA_p_ValueConverted;
                        break;
                    case "System.String":
                        sValue = callaza_i_clsColumnsMtx[(string)callaza_a_oColumnIndex].CALLAZA_p_ValueConverted;
                        break;
                    default:
                        break;
                }

            }
            catch (Exception exc)
            {
                throw new Exception("CALLAZA_Matrix :: {" + this.callaza_i_sMatrixUID + "} " + exc.Message);
            }
            return sValue;
        }

        /// <summary>
        /// Method that call to SetLineData to the SBO:Matrix object.
        /// </summary>
        /// <param name="callaza_a_iRow">Index of the row whose data has to be written.</param>
        public void CALLAZA_m_SetLineData(int callaza_a_iRow)
        {
            try
            {
                // Writes the current column values back into the given row; pairs with
                // CALLAZA_m_GetLineData for read-modify-write sequences.
                callaza_i_sboMatrix.SetLineData(callaza_a_iRow);
            }
            catch (Exception exc)
            {
                throw new Exception("CALLAZA_Matrix :: {" + this.callaza_i_sMatrixUID + "} " + exc.Message);
            }
        }

        /// <summary>
        /// Changes one cell by loading the whole row, replacing one column value and writing the
        /// row back.
        /// </summary>
        public void CALLAZA_m_SetCellValue(object callaza_a_oColumnIndex, int callaza_a_iRow, string callaza_a_sValue)
        {
            try
            {

                // Loading the row first keeps the other cells intact, since SetLineData writes
                // every column value back to the row.
                callaza_i_sboMatrix.GetLineData(callaza_a_iRow);
                switch (callaza_a_oColumnIndex.GetType().FullName)
                {
                    case "System.Int32":
                        this.callaza_i_clsColumnsMtx[(int)callaza_a_oColumnIndex].CALLAZA_p_Value = callaza_a_sValue;
                        break;
                    case "System.String":
                        this.callaza_i_clsColumnsMtx[(string)callaza_a_oColumnIndex].CALLAZA_p_Value = callaza_a_sValue;
                        break;
                    default:
                        break;
                }
                callaza_i_sboMatrix.SetLineData(callaza_a_iRow);
            }
            catch (Exception exc)
            {
                throw new Exception("CALLAZA_Matrix :: {" + this.callaza_i_sMatrixUID + "} " + exc.Message);
            }
        }

        /// <summary>
        /// Runs the given query text through a DataSupply built on the add-on's company connection,
        /// fills the matrix with the result, and disposes the DataSupply even when filling fails.
        /// </summary>
        public void CALLAZA_m_SetMatrixFromDataSupply(String callaza_a_sSelect)
        {
            DataSupply.CALLAZA_DataSupply clsDataSupply = null;

            try
            {
                // Switches the add-on to US culture before the query so values are read under that
                // culture.
                this.callaza_i_clsMatrixes.CALLAZA_p_ParentForm.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                clsDataSupply = new DataSupply.CALLAZA_DataSupply(callaza_i_clsMatrixes.CALLAZA_p_ParentForm.CALLAZA_p_AddOn.CALLAZA_p_SboCompany, callaza_a_sSelect);
                CALLAZA_m_SetMatrixFromDataSupply(clsDataSupply);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (clsDataSupply != null)
                {
                    clsDataSupply.Dispose();
                }
            }
        }

        /// <summary>
        /// Method fill up the SBO:Matrix whit a DataSupply object.
        /// </summary>
        /// <param name="callaza_a_clsDataSupply">DataSupply object that fill up the SBO:Matrix.</param>
        public void CALLAZA_m_SetMatrixFromDataSupply(DataSupply.CALLAZA_DataSupply callaza_a_clsDataSupply)
        {
            try
            {
                // An empty result adds no rows and leaves the matrix unchanged.
                if (callaza_a_clsDataSupply.CALLAZA_p_Rows.Count > 0)
                {
                    int iCounter = 0;
                    bool isMatchingColumn = false;
                    CALLAZA_ColumnMtx clsColumn = null;
                    foreach (DataSupply.CALLAZA_Row clsRow in callaza_a_clsDataSupply.CALLAZA_p_Rows)
                    {
                        // Counts rows from 1; the count is written into column 0 as the row
                        // number.
                        iCounter++;
                        foreach (DataSupply.CALLAZA_Column clsDSColumn in clsRow.CALLAZA_p_Columns)
                        {
                            // Only query columns whose name matches a matrix column are copied;
                            // others are ignored.
                            if (this.callaza_i_clsColumnsMtx.CALLAZA_m_Contains(clsDSColumn.CALLAZA_p_Name, out clsColumn))
                            {
                                string sValue = clsRow.CALLAZA_p_Columns[clsDSColumn].CALLAZA_p_Value;
                                this.callaza_i_clsColumnsMtx[clsColumn].CALLAZA_p_ValueConverted = sValue;
                                isMatchingColumn = true;
                            }
                        }

                        // If no column of the first row matches, the loop stops before any row is
                        // added; the flag is not reset, so once set it stays true for later rows.
                        if (!isMatchingColumn)
                        {
                            break;
                        }

                        // Column 0 receives the running row number, e.g. 1, 2, 3 for a three-row
                        // result.
                        this.callaza_i_clsColumnsMtx[0].CALLAZA_p_Value = iCounter.ToString();
                        // AddRow(1, -1) appends one row after the last, built from the column
                        // values just assigned.
                        this.callaza_i_sboMatrix.AddRow(1, -1);
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Appends one matrix row per DataTable row, copying cells whose column name matches a
        /// matrix column; a null or empty table, or one with no matching column, adds nothing.
        /// </summary>
        public void CALLAZA_m_SetMatrixFromDataTable(DataTable callaza_a_dtDataTable, bool callaza_a_bNumerate)
        {
            try
            {
                if (callaza_a_dtDataTable != null && callaza_a_dtDataTable.Rows.Count > 0)
                {
                    bool isMatchingColumn = false;
                    // Pre-check so that a table sharing no column with the matrix adds no rows at
                    // all.
                    foreach (DataColumn dcColumn in callaza_a_dtDataTable.Columns)
                    {
                        if (this.callaza_i_clsColumnsMtx.CALLAZA_m_Contains(dcColumn.ColumnName))
                        {
                            isMatchingColumn = true;
                            break;
                        }
                    }

                    if (isMatchingColumn)
                    {
                        int iCounter = 0;
                        CALLAZA_ColumnMtx clsColumn = null;
                        string sValue = "";
                        foreach (DataRow drRow in callaza_a_dtDataTable.Rows)
                        {
                            foreach (DataColumn dcColumn in callaza_a_dtDataTable.Columns)
                            {
                                if (this.callaza_i_clsColumnsMtx.CALLAZA_m_Contains(dcColumn.ColumnName, out clsColumn))
                                {
                                    // DBNull turns into an empty string through ToString; matrix
                                    // columns missing from the table keep whatever value they last
                                    // held.
                                    sValue = drRow[dcColumn.ColumnName].ToString();
                                    this.callaza_i_clsColumnsMtx[clsColumn].CALLAZA_p_ValueConverted = sValue;
                                }

                            }

                            // When numbering, column 0 gets 1, 2, 3… in table order; otherwise
                            // column 0 keeps the value from the table or from the previous row.
                            if (callaza_a_bNumerate)
                            {
                                this.callaza_i_clsColumnsMtx[0].CALLAZA_p_Value = (++iCounter).ToString();
                            }
                            this.callaza_i_sboMatrix.AddRow(1, -1);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Same fill as CALLAZA_m_SetMatrixFromDataTable but for an array of rows; the column
        /// layout is taken from the first row's table.
        /// </summary>
        public void CALLAZA_m_SetMatrixFromDataRows(DataRow[] callaza_a_drsDataRows, bool callaza_a_bNumerate)
        {
            try
            {
                if (callaza_a_drsDataRows.Length > 0)
                {
                    bool isMatchingColumn = false;
                    // All rows are assumed to share the first row's table columns for the matching
                    // check.
                    foreach (DataColumn dcColumn in callaza_a_drsDataRows[0].Table.Columns)
                    {
                        if (this.callaza_i_clsColumnsMtx.CALLAZA_m_Contains(dcColumn.ColumnName))
                        {
                            isMatchingColumn = true;
                            break;
                        }
                    }

                    if (isMatchingColumn){
                        int iCounter = 0;
                        CALLAZA_ColumnMtx clsColumn = null;
                        string sValue = "";
                        foreach (DataRow drRow in callaza_a_drsDataRows)
                        {
                            foreach (DataColumn dcColumn in drRow.Table.Columns)
                            {
                                if (this.callaza_i_clsColumnsMtx.CALLAZA_m_Contains(dcColumn.ColumnName, out clsColumn))
                                {
                                    sValue = drRow[dcColumn.ColumnName].ToString();
                                    this.callaza_i_clsColumnsMtx[clsColumn].CALLAZA_p_ValueConverted = sValue;
                                }

                            }

                            if (callaza_a_bNumerate)
                            {
                                // Here the row number goes through the converted value of column
                                // 0, unlike the DataTable overload, which sets the raw value.
                                this.callaza_i_clsColumnsMtx[0].CALLAZA_p_ValueConverted = (++iCounter).ToString();
                            }
                            this.callaza_i_sboMatrix.AddRow(1, -1);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Method that clear the SBO:Matrix.
        /// </summary>
        public void CALLAZA_m_Clear()
        {
            // Removes all rows from the SBO matrix; the column wrappers are left as they are.
            callaza_i_sboMatrix.Clear();
        }

        /// <summary>
        /// Method that update all the SBO:Matrix object.
        /// </summary>
        public void CALLAZA_m_Update()
        {
            callaza_i_sboItem.Update();
        }

        /// <summary>
        /// Method that refresh all the SBO:Matrix object.
        /// </summary>
        public void CALLAZA_m_Refresh()
        {
            callaza_i_sboItem.Refresh();
        }

        /// <summary>
        /// Method return the number of rows of the SBO:Matrix
        /// </summary>
        public int CALLAZA_m_RowsCount()
        {
            return callaza_i_sboMatrix.RowCount;
        }

        /// <summary>
        /// Method that add empty row to the SBO:Matrix.
        /// </summary>
        public void CALLAZA_m_AddRow()
        {
            // Numbers the new row one past the current count; e.g. with 3 rows the appended row
            // gets 4 in column 0.
            int iRowCount = callaza_i_sboMatrix.RowCount + 1;
            foreach (CALLAZA_ColumnMtx callazaColumn in CALLAZA_p_ColumnsMtx)
            {
                // Every column is blanked first so the appended row starts empty except for its
                // number.
                callazaColumn.CALLAZA_p_Value = "";
            }
            this.callaza_i_clsColumnsMtx[0].CALLAZA_p_Value = iRowCount.ToString();
            callaza_i_sboMatrix.AddRow(1, -1);
        }

        /// <summary>
        /// Deletes one row and renumbers column 0 of the remaining rows 1..n; if the only row is
        /// deleted, an empty row numbered 1 is added in its place.
        /// </summary>
        public void CALLAZA_m_DeleteRow(int callaza_a_iRow)
        {
            // The count is taken before deletion; the later branches decide from it how many rows
            // remain.
            int iCountRow = callaza_i_sboMatrix.RowCount;
            callaza_i_sboMatrix.DeleteRow(callaza_a_iRow);
            if (iCountRow > 1)
            {
                iCountRow--;
                // Each remaining row is loaded, given its new position as number, and written
                // back, so numbering stays continuous after the gap.
                for (int i = 1; i <= iCountRow; i++)
                {
                    this.CALLAZA_m_GetLineData(i);
                    this.callaza_i_clsColumnsMtx[0].CALLAZA_p_Value = i.ToString();
                    this.CALLAZA_m_SetLineData(i);
                }
            }
                else if (iCountRow == 1)
            {
                // The matrix is now empty, so CALLAZA_m_AddRow numbers the new empty row 1.
                this.CALLAZA_m_AddRow();
            }
        }

        /// <summary>
        /// Deletes several rows given as 1-based indexes taken in ascending order, then renumbers
        /// the rest, or adds one empty row if all were deleted.
        /// </summary>
        public void CALLAZA_m_DeleteRows(ArrayList callaza_a_alSelectedRows)
        {
            int iCountRow = callaza_i_sboMatrix.RowCount;
            int iCountRowsDelete = callaza_a_alSelectedRows.Count;
            int iCountRowWithoutDeletes = iCountRow - iCountRowsDelete;
            int iCounter = -1;
            foreach (int iRow in callaza_a_alSelectedRows)
            {
                iCounter++;
                // Each deletion shifts later rows up by one, so the index is reduced by the number
                // already deleted; e.g. [2, 5] deletes row 2, then row 4, which was row 5 before.
                callaza_i_sboMatrix.DeleteRow(iRow - iCounter);
            }

            // The count left after deletion is computed from the list size, so each listed index
            // should be distinct and present in the matrix.
            if (iCountRowWithoutDeletes > 0)
            {
                iCountRow = iCountRowWithoutDeletes;
                for (int i = 1; i <= iCountRow; i++)
                {
                    this.CALLAZA_m_GetLineData(i);
                    this.callaza_i_clsColumnsMtx[0].CALLAZA_p_Value = i.ToString();
                    this.CALLAZA_m_SetLineData(i);
                }
            }
            else if (iCountRowWithoutDeletes == 0)
            {
                this.CALLAZA_m_AddRow();
            }
        }

        /// <summary>
        /// Method that set the automatic selection of the SBO:Matrix
        /// </summary>
        public void CALLAZA_m_SelectionModeAuto()
        {
            callaza_i_sboMatrix.SelectionMode = BoMatrixSelect.ms_Auto;
        }

        /// <summary>
        /// Method that set the disable selection of the SBO:Matrix
        /// </summary>
        public void CALLAZA_m_SelectionModeNone()
        {
            callaza_i_sboMatrix.SelectionMode = BoMatrixSelect.ms_None;
        }

        /// <summary>
        /// Method that set the single selection of the rows of the SBO:Matrix
        /// </summary>
        public void CALLAZA_m_SelectionModeSingle()
        {
            callaza_i_sboMatrix.SelectionMode = BoMatrixSelect.ms_Single;
        }
 
        #endregion

    }
}
