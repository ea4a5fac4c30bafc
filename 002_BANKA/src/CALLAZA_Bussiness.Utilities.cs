/*
 * Helpers for the banking module's business class. They pick the next free export file name from a
 * database counter, prepare text for SQL literals and XML, copy data between SAP Business One UI
 * matrices and DataTables, and attach ChooseFromLists to edit fields. Several methods build SQL by
 * inserting escaped values into templates, read the first value or table back, and share inherited
 * state such as the error-message field, the add-on object and the form name. A small separate
 * class reports whether the Ctrl key is held.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Data;
using SAPbouiCOM;
using DataTable = System.Data.DataTable;
using CrystalDecisions.Windows.Forms;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;

using CALLAZA.Base.Bussiness;
using CALLAZA.Base.StoredProcs;

namespace CALLAZA.BANKA
{
    /// <summary>
    /// Module: Banka
    /// Class: CALLAZA_Bussiness
    /// </summary>
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        /// <summary>
        /// Returns the part of a bank code before the first "|". For example "1100|SK" gives
        /// "1100", "|SK" gives an empty string, and "1100" without a separator comes back
        /// unchanged. A null argument throws.
        /// </summary>
        private string CALLAZA_m_GetPureBankCode(string a_sBankCodeCC)
        {
            string sRetVal = "";
            string sPartEqual = "|";

            int iPos = a_sBankCodeCC.IndexOf(sPartEqual);
            if (iPos > -1)
            {
                if (iPos > 0)
                {
                    sRetVal = a_sBankCodeCC.Substring(0, iPos);
                }
                else
                {
                    sRetVal = "";
                }
            }
            else
            {
                sRetVal = a_sBankCodeCC;
            }

            return sRetVal;
        }

        /// <summary>
        /// Builds a file name from a base and a zero-padded number supplied by the add-on's
        /// GetNextFile stored procedure, and skips numbers whose file already exists on disk. It
        /// returns true and sets a_sFileName only on success. On a procedure error, a non-zero log
        /// code or a number too long to fit, it shows a message box and returns false with an empty
        /// name.
        /// </summary>
        private bool CALLAZA_m_GetNextFileNameDB(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sSeries, out string a_sFileName)
        {
            bool functionReturnValue = false;
            a_sFileName = "";

            CALLAZA_ResultSP resultSp = null;

            try
            {
                // The base is the template name without its last callaza_a_iLength characters.
                // With "BANK000012" and length 6 the base is "BANK". A template shorter than the
                // length makes Substring throw.
                string sBase = callaza_a_sFileName.Substring(0, callaza_a_sFileName.Length - callaza_a_iLength);

                // 1. Vyberove sa dotazom do DB
                System.Collections.ArrayList prms = new System.Collections.ArrayList();
                string sVal = "";
                string sNewVal;

                // The parameters are passed to the procedure in this order and are reused
                // unchanged on every pass of the loop.
                prms.Add(callaza_a_sStrOut);

                prms.Add("N");

                prms.Add("");
                // The loop repeats while no name has been accepted. Each pass calls the procedure
                // again and stops on success or on a break after an error.
                while (a_sFileName == "")
                {
                    // The procedure name is composed as "sp_" + namespace prefix + add-on code +
                    // "_GetNextFile".
                    resultSp = CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_GetNextFile", prms);
                    if (resultSp.CALLAZA_p_IsError)
                    {
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(resultSp.CALLAZA_p_ErrorMsg);
                        return functionReturnValue;
                    }
                    else if ((resultSp.CALLAZA_p_ResultTable.Rows.Count > 0))
                    {
                        // A CALLAZA_LogErrCode of "0" in the first row marks a successful call.
                        // Any other code leads to the localized _02 message and ends the loop.
                        if (resultSp.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrCode"].ToString() == "0")
                        {
                            sVal = resultSp.CALLAZA_p_ResultTable.Rows[0]["VAL"].ToString();
                            // A number with more digits than the padding width cannot fit the
                            // name. For example "1234567" with width 6 shows the _01 message and
                            // returns false.
                            if (sVal.Length > callaza_a_iLength)
                            {
                                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GetNextFileNameDB_01");
                                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                                break;
                            }
                            // With base "BANK", value "13" and width 6 this gives "BANK000013".
                            sNewVal = sBase + sVal.PadLeft(callaza_a_iLength, '0');

                            // The path and name are joined directly, so callaza_a_sPathOut must
                            // already end with a separator. If the file exists, the loop asks the
                            // procedure again.
                            if (CALLAZA_m_IsFileExisting(callaza_a_sPathOut + sNewVal, callaza_a_sExt))
                                continue;

                            a_sFileName = sNewVal;
                            functionReturnValue = true;
                            break;

                        }
                        else
                        {
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GetNextFileNameDB_02");
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                resultSp = null;
            }
            return functionReturnValue;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="callaza_a_sboForm">Form for ChooseFromList reSet</param>
        /// <param name="callaza_a_sItemUID">Item UniqueID</param>
        /// <param name="callaza_a_sCFLUID">ChooseFromList UniqueID</param>
        /// <param name="callaza_a_sObjectType">Object will be available, e.g."112"</param>
        /// <param name="callaza_a_sAlias">Field alias will be available, e.g."Status"</param>
        /// <param name="callaza_a_sboOperation">Operator between alias and condVal</param>
        /// <param name="callaza_a_sCondVal">Field value</param>
        /// <returns></returns>
        /// <remarks></remarks>
        public ChooseFromList CALLAZA_m_ReSetCFL_Item(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID, string callaza_a_sCFLUID, string callaza_a_sObjectType, string callaza_a_sAlias, SAPbouiCOM.BoConditionOperation callaza_a_sboOperation, string callaza_a_sCondVal)
        {
            // Finds the form's ChooseFromList with the given UniqueID, or creates a
            // single-selection one for the object type. It sets its condition and binds the
            // edit-text item to it, then returns the list.
            ChooseFromList _sboCFL = default(ChooseFromList);
            // The creation parameters are only used when no list with that UniqueID exists yet.
            ChooseFromListCreationParams _sboCFLParams = (ChooseFromListCreationParams)this.CALLAZA_p_SboApplication.CreateObject(BoCreatableObjectType.cot_ChooseFromListCreationParams);
            _sboCFLParams.MultiSelection = false;

            ChooseFromListCollection _sboCFLs = callaza_a_sboForm.ChooseFromLists;

            try
            {
                if (_sboCFLs.Count > 0)
                {
                    foreach (ChooseFromList _sboTmp in _sboCFLs)
                    {
                        // The scan continues after a match, so with duplicate IDs the last match
                        // is used.
                        if (_sboTmp.UniqueID == callaza_a_sCFLUID)
                        {
                            _sboCFL = _sboTmp;
                        }
                    }
                }

                Conditions _sboConditions;
                Condition _sboCondition;

                if ((_sboCFL != null))
                {
                    _sboConditions = _sboCFL.GetConditions();
                    // An existing list is reused with its own object type, so
                    // callaza_a_sObjectType is ignored then. Only its first condition is
                    // overwritten, so it must already hold at least one condition.
                    _sboCondition = _sboConditions.Item(0);
                }
                else
                {
                    _sboCFLParams.ObjectType = callaza_a_sObjectType;
                    _sboCFLParams.UniqueID = callaza_a_sCFLUID;
                    _sboCFL = _sboCFLs.Add(_sboCFLParams);

                    _sboConditions = _sboCFL.GetConditions();
                    _sboCondition = _sboConditions.Add();
                }

                _sboCondition.Alias = callaza_a_sAlias;
                // co_NOT_NULL takes no comparison value, so CondVal is set only for the other
                // operators.
                if (callaza_a_sboOperation != SAPbouiCOM.BoConditionOperation.co_NOT_NULL)
                {
                    _sboCondition.Operation = callaza_a_sboOperation;
                    _sboCondition.CondVal = callaza_a_sCondVal;
                }
                else
                {
                    _sboCondition.Operation = callaza_a_sboOperation;
                }
                // Changes to the conditions object take effect on the list only after
                // SetConditions.
                _sboCFL.SetConditions(_sboConditions);

                // The item must be an EditText, otherwise the cast throws.
                EditText _sboEditText = (EditText)callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Specific;
                _sboEditText.ChooseFromListUID = callaza_a_sCFLUID;
                _sboEditText.ChooseFromListAlias = callaza_a_sAlias;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return _sboCFL;
        }

        /// <summary>
        /// Vycisti nevhodne znaky pred vkladanim do xml
        /// </summary>
        /// <param name="a_sInput"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public string CALLAZA_m_OcistiRetazecPreXML(string a_sInput)
        {
            // Each of &, <, >, ' and " becomes one space, so the length is unchanged. For example
            // "A&B <x>" becomes "A B  x ". A null argument throws.
            string functionReturnValue = a_sInput;
            try
            {
                functionReturnValue = functionReturnValue.Replace("&", " ");
                functionReturnValue = functionReturnValue.Replace("<", " ");
                functionReturnValue = functionReturnValue.Replace(">", " ");
                functionReturnValue = functionReturnValue.Replace("'", " ");
                functionReturnValue = functionReturnValue.Replace("\"", " ");
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Vycisti nevhodne znaky pred vkladanim do SQL
        /// </summary>
        /// <param name="a_sInput"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public string CALLAZA_m_OcistiRetazecPreSQL(string a_sInput)
        {
            // Doubles every single quote so the text can sit inside a quoted SQL literal. For
            // example "O'Brien" becomes "O''Brien". The SQL built in this file relies on it.
            string functionReturnValue = a_sInput;
            try
            {
                functionReturnValue = functionReturnValue.Replace("'", "''");
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Naplni maticu sa. Predpoklada, ze prvy riadok v mriezke je prazdny a data sa pridavaju od druheho riadku
        /// Ak je a_bNumerate True, tak sa do matrixu prida aj #. V tom pripade v DataTable nesmie byt pole #
        /// </summary>
        /// <param name="callaza_a_sboForm"></param>
        /// <param name="callaza_a_sboMatrix"></param>
        /// <param name="callaza_a_dtData"></param>
        /// <remarks></remarks>
        public void CALLAZA_m_FillMatrixFromDataTable(SAPbouiCOM.Form callaza_a_sboForm, ref SAPbouiCOM.Matrix callaza_a_sboMatrix, ref DataTable callaza_a_dtData, bool a_bNumerate = false)
        {
            SAPbouiCOM.Columns _sboColumns = null;
            SAPbouiCOM.UserDataSources _sboUserDataSources = null;
            SAPbouiCOM.UserDataSource _sboUserDataSource = null;

            ArrayList _colAppColumns = new ArrayList();
            ArrayList _colAppDataSources = new ArrayList();
            ArrayList _colAppColumnsAlias = new ArrayList();
            int _iCounter;

            try
            {
                // Switches the add-on to US culture before any values are written to the matrix.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // The matrix is always cleared. With a null or empty table it stays empty, and
                // only the selection mode is set.
                callaza_a_sboMatrix.Clear();
                if ((callaza_a_dtData != null))
                {
                    if (callaza_a_dtData.Rows.Count > 0)
                    {
                        // Adds one matrix line per DataRow at the end, with -1 as the position.
                        // Matrix lines are numbered from 1.
                        callaza_a_sboMatrix.AddRow(callaza_a_dtData.Rows.Count, -1); // vlozi riadok na koniec

                        _sboUserDataSources = callaza_a_sboForm.DataSources.UserDataSources;

                        _sboColumns = callaza_a_sboMatrix.Columns;
                        string _sAlias = "";
                        // Only data-bound columns whose alias is also a DataTable column are
                        // mapped. The form must have a user data source with the same alias. The
                        // three lists stay parallel, so one index links column, alias and data
                        // source.
                        foreach (Column _sboColumn in _sboColumns)
                        {
                            if (_sboColumn.DataBind.DataBound)
                            {
                                _sAlias = _sboColumn.DataBind.Alias;
                                if (callaza_a_dtData.Columns.Contains(_sAlias))
                                {
                                    _sboUserDataSource = _sboUserDataSources.Item(_sAlias);
                                    _colAppColumns.Add(_sboColumn);
                                    _colAppColumnsAlias.Add(_sAlias);
                                    _colAppDataSources.Add(_sboUserDataSource);
                                }
                            }
                        }
                        _iCounter = 0;
                        foreach (DataRow _drResult in callaza_a_dtData.Rows)
                        {
                            _iCounter += 1;
                            // GetLineData loads the line into the bound user data sources, which
                            // are then overwritten. SetLineData writes them back to the same line.
                            callaza_a_sboMatrix.GetLineData(_iCounter);
                            foreach (Column _sboColumn in _colAppColumns)
                            {
                                // IndexOf finds the column's position in the parallel lists.
                                int _iIndex = _colAppColumns.IndexOf(_sboColumn);
                                _sboUserDataSource = (SAPbouiCOM.UserDataSource)(_colAppDataSources[_iIndex]);
                                // With numbering on, a mapped column titled "#" gets the 1-based
                                // row number instead of table data. This happens only when its
                                // alias also exists in the table.
                                if (a_bNumerate && (_sboColumn.Title == "#"))
                                {
                                    _sboUserDataSource.ValueEx = _iCounter.ToString();
                                }
                                else
                                {
                                    if (_drResult[_colAppColumnsAlias[_iIndex].ToString()].ToString() != "")
                                    {
                                        _sboUserDataSource.ValueEx = _drResult[_colAppColumnsAlias[_iIndex].ToString()].ToString();
                                    }
                                    else
                                    {
                                        // DBNull.Value.ToString() yields an empty string, so empty
                                        // cells stay empty.
                                        _sboUserDataSource.ValueEx = DBNull.Value.ToString();
                                    }
                                }
                            }
                            callaza_a_sboMatrix.SetLineData(_iCounter);
                        }
                    }
                }

                callaza_a_sboMatrix.SelectionMode = BoMatrixSelect.ms_Single;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Releases the Columns collection, the last user data source handled and the
                // UserDataSources collection, then forces a garbage collection.
                if ((_sboColumns != null))
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(_sboColumns);
                    _sboColumns = null;
                }
                if ((_sboUserDataSource != null))
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(_sboUserDataSource);
                    _sboUserDataSource = null;
                }
                if ((_sboUserDataSources != null))
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(_sboUserDataSources);
                    _sboUserDataSources = null;
                }
                _colAppColumns = null;
                _colAppDataSources = null;
                _colAppColumnsAlias = null;
                GC.Collect();
            }
        }

        /// <summary>
        /// Naplni dataTable sa. Ocakava naplnene pole, do ktoreho sa ulozi vysledok. 
        /// Pole musi byt predbezne inicializovane: callaza_a_dtData = CALLAZA_m_GetDataTable(...)
        /// </summary>
        /// <param name="callaza_a_sboForm"></param>
        /// <param name="callaza_a_sboMatrix"></param>
        /// <param name="callaza_a_dtData"></param>
        /// <remarks></remarks>
        public void CALLAZA_m_FillDataTableFromMatrix(SAPbouiCOM.Form callaza_a_sboForm, ref SAPbouiCOM.Matrix callaza_a_sboMatrix, ref DataTable callaza_a_dtData, bool a_bNumerate)
        {
            // The reverse of CALLAZA_m_FillMatrixFromDataTable. Each matrix line is read through
            // the bound user data sources into a new DataRow. The table must already have its
            // columns, because only matching aliases are copied.
            SAPbouiCOM.Columns _sboColumns = null;
            SAPbouiCOM.UserDataSources _sboUserDataSources = null;
            SAPbouiCOM.UserDataSource _sboUserDataSource = null;

            ArrayList _colAppColumns = new ArrayList();
            ArrayList _colAppDataSources = new ArrayList();
            ArrayList _colAppColumnsAlias = new ArrayList();

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // Clear removes the rows but keeps the columns, so the table's schema decides
                // which matrix columns are read.
                callaza_a_dtData.Clear();
                int _iMatrixRowCount = callaza_a_sboMatrix.RowCount;
                if (_iMatrixRowCount > 0)
                {
                    _sboUserDataSources = callaza_a_sboForm.DataSources.UserDataSources;

                    _sboColumns = callaza_a_sboMatrix.Columns;
                    string _sAlias = "";
                    foreach (Column _sboColumn in _sboColumns)
                    {
                        if (_sboColumn.DataBind.DataBound)
                        {
                            _sAlias = _sboColumn.DataBind.Alias;
                            if (callaza_a_dtData.Columns.Contains(_sAlias))
                            {
                                _sboUserDataSource = _sboUserDataSources.Item(_sAlias);
                                _colAppColumns.Add(_sboColumn);
                                _colAppColumnsAlias.Add(_sAlias);
                                _colAppDataSources.Add(_sboUserDataSource);
                            }
                        }
                    }

                    DataRow _drNewRow;
                    // Matrix lines run from 1 to RowCount inclusive.
                    for (int _iCounter = 1; _iCounter <= _iMatrixRowCount; _iCounter++)
                    {
                        callaza_a_sboMatrix.GetLineData(_iCounter);
                        _drNewRow = callaza_a_dtData.NewRow();

                        foreach (Column _sboColumn in _colAppColumns)
                        {
                            int _iIndex = _colAppColumns.IndexOf(_sboColumn);
                            _sboUserDataSource = (SAPbouiCOM.UserDataSource)(_colAppDataSources[_iIndex]);
                            // With numbering on, the "#" column is skipped, so that field keeps
                            // its default in the new row.
                            if (!a_bNumerate || !(_sboColumn.Title == "#"))
                            {
                                // Empty text is stored as DBNull. Other text is assigned as a
                                // string, and the DataTable converts it to the column's type.
                                if (_sboUserDataSource.ValueEx != "")
                                {
                                    _drNewRow[_colAppColumnsAlias[_iIndex].ToString()] = _sboUserDataSource.ValueEx;
                                }
                                else
                                {
                                    _drNewRow[_colAppColumnsAlias[_iIndex].ToString()] = DBNull.Value;
                                }
                            }
                        }
                        callaza_a_dtData.Rows.Add(_drNewRow);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if ((_sboColumns != null))
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(_sboColumns);
                    _sboColumns = null;
                }
                if ((_sboUserDataSource != null))
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(_sboUserDataSource);
                    _sboUserDataSource = null;
                }
                if ((_sboUserDataSources != null))
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(_sboUserDataSources);
                    _sboUserDataSources = null;
                }
                _colAppColumns = null;
                _colAppDataSources = null;
                _colAppColumnsAlias = null;
                GC.Collect();
            }
        }

        /// <summary>
        /// Looks up the ISO currency code for a key by filling "callaza_parameter1" in the select
        /// template with the escaped key. A null key becomes an empty string. Errors come back in
        /// a_sErrMsg, never as an exception. An empty result gives the localized _01 message, and
        /// an exception gives its message.
        /// </summary>
        public string CALLAZA_m_GetISOCurrCod(string a_sKey, out string a_sErrMsg)
        {
            string functionReturnValue = "";
            a_sErrMsg = "";
            try
            {
                string _sSql = callaza_i_sSelecISOCurrCod.Replace("callaza_parameter1", CALLAZA_m_OcistiRetazecPreSQL(a_sKey ?? ""));
                functionReturnValue = this.CALLAZA_m_GetFirstValueFromRecord(_sSql);
                if (functionReturnValue == "")
                {
                    a_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GetISOCurrCod_01");
                }
            }
            catch (Exception ex)
            {
                a_sErrMsg = ex.Message;
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Keeps the first settings row in _drNastavenia. If the call fails or returns no rows, the
        /// exception is swallowed and _drNastavenia keeps its previous value.
        /// </summary>
        public void m_GetAddOnSettings()
        {
            try
            {
                _drNastavenia = CALLAZA_m_GetNastavenia().Rows[0];
            }
            catch
            {
            }

        }

        /// <summary>
        /// Counts the user-defined fields in CUFD for one table whose AliasID is in a
        /// comma-separated list. For "A,B" where both fields exist it returns 2. Callers compare
        /// the count with the number of names they passed.
        /// </summary>
        public int m_ExistsUserColumns(string a_sTable, string a_sColumns)
        {
            int iRetVal = 0;
            try
            {
                string _sSQL = "SELECT COUNT(*) FROM \"CUFD\" WHERE \"TableID\"='callaza_parameter(table)' AND \"AliasID\" IN (callaza_parameter(column))";
                // Both values are escaped before insertion, and null becomes an empty string.
                _sSQL = _sSQL.Replace("callaza_parameter(table)", CALLAZA_m_OcistiRetazecPreSQL(a_sTable ?? ""));
                _sSQL = _sSQL.Replace("callaza_parameter(column)", m_FormatColumnList(a_sColumns ?? ""));
                iRetVal = CALLAZA_m_ParseInt(CALLAZA_m_GetFirstValueFromRecord(_sSQL));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return iRetVal;
        }

        /// <summary>
        /// Turns a comma-separated list into quoted SQL literals. Names may come bare or already
        /// quoted. For example " 'U_A' , U_B" becomes "'U_A','U_B'".
        /// </summary>
        private string m_FormatColumnList(string a_sColumns)
        {
            string[] parts = a_sColumns.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                string s = parts[i].Trim();
                // An already quoted name is unwrapped and its doubled quotes are undone, so it is
                // not escaped twice. For example "'O''X'" becomes O'X and then "'O''X'" again.
                if (s.Length >= 2 && s.StartsWith("'") && s.EndsWith("'"))
                {
                    s = s.Substring(1, s.Length - 2).Replace("''", "'");
                }
                // A name with a comma in it is split apart, and an empty input gives the single
                // literal ''.
                parts[i] = "'" + CALLAZA_m_OcistiRetazecPreSQL(s) + "'";
            }
            return string.Join(",", parts);
        }

        /// <summary>
        /// Reads four text lines for a payment row from the query keyed by its "id". The list has
        /// four entries, blank when the query returns no rows, and none at all when the row has no
        /// "id" column.
        /// </summary>
        private System.Collections.ArrayList m_GetZlozenka(DataRow a_drPlatby)
        {
            System.Collections.ArrayList alRetVal = new System.Collections.ArrayList();
            DataTable dtZlozena = null;
            try
            {
                if (a_drPlatby.Table.Columns.Contains("id"))
                {
                    // The id is escaped and placed into the select template.
                    string _sSQL = callaza_i_sSelectCiti_01.Replace("callaza_parameter(id)", CALLAZA_m_OcistiRetazecPreSQL(a_drPlatby["id"].ToString()));
                    dtZlozena = CALLAZA_m_GetDataTable(_sSQL, true);
                    if (dtZlozena != null && dtZlozena.Rows.Count > 0)
                    {
                        // Takes the first four columns of the first result row. Each is padded to
                        // 35 characters, cut to 35 and trimmed, so a 40-character value keeps only
                        // its first 35 characters. The query must return at least four columns.
                        for (int i = 0; i <= 3; i++)
                        {
                            alRetVal.Add(dtZlozena.Rows[0][i].ToString().PadRight(35, ' ').Substring(0, 35).Trim());
                        }
                    }
                    else
                    {
                        for (int i = 0; i <= 3; i++)
                        {
                            alRetVal.Add("");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The result table is handed to CALLAZA_m_ReleaseDataTable on every path, also
                // when it is null.
                CALLAZA_m_ReleaseDataTable(dtZlozena);
            }
            return alRetVal;
        }
    }

    /// <summary>
    /// A thin wrapper over the Visual Basic Computer object for reading keyboard state.
    /// </summary>
    public class CALLAZA_Computer
    {
        /// <summary>
        /// Created once in the constructor and reused by every call.
        /// </summary>
        private Microsoft.VisualBasic.Devices.Computer _computer;

        public CALLAZA_Computer()
        {
            _computer = new Microsoft.VisualBasic.Devices.Computer();
        }

        /// <summary>
        /// Funckia vrati true, ak je stlacena ctrl klavesa
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        public bool CALLAZA_m_Keyboard()
        {
            // The value reflects the key state at the moment of the call, with nothing cached
            // between calls.
            Microsoft.VisualBasic.Devices.Keyboard _sbokeyboard = _computer.Keyboard;
            bool _bNumLock = _sbokeyboard.NumLock;
            bool _bCtrlKeyDown = _sbokeyboard.CtrlKeyDown;

            return _bCtrlKeyDown;
        }
    }
}
