/*
 * Writes bank payment order files for one payment series in three export layouts. Each layout is a
 * private method of the partial CALLAZA_Bussiness class. Every method takes the same path: it puts
 * the series and a grouping flag into the query template callaza_i_sSelectPLPR_01, loads the rows,
 * and stops if the result is a single ERR column. Otherwise it asks CALLAZA_m_GetNextFileNameDB
 * for the file name and writes one ASCII record per row, using own-account data from
 * CALLAZA_m_GetMyBankInfo and, in two layouts, partner data from CALLAZA_m_GetBPInfo and
 * CALLAZA_m_GetBPBankInfo. On any exception the partly written file is deleted, a series-specific
 * delete statement runs and the exception text is shown.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using CALLAZA.Base;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        /// <summary>
        /// Builds a tag/value payment file. For each payment row it writes a tag number on one line
        /// and that tag's value on the next, and ends the record with "-1". It returns true once
        /// the file is flushed and closed. The out parameter receives the full path of the file.
        /// After the ERR-row or file-name early returns, that path is still empty and the result is
        /// false.
        /// </summary>
        private bool CALLAZA_m_CreateFile_CitiDirect_Z(string callaza_a_sStrOut, string callaza_a_sPathOut,
                                                       string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries,
                                                       out string callaza_a_sOutputFile)
        {
            // The result starts as false and becomes true only after the writer is closed at the
            // end of the try block, so every early return and the catch path report failure.
            bool _callaza_l_Out = false;
            // An out parameter must be assigned before any return, so the empty string is the
            // value callers see when no file was opened.
            callaza_a_sOutputFile = "";

            // Declared outside the try so the catch block can close it. If it is still null there,
            // the file was never opened and the delete step is skipped.
            StreamWriter _callaza_l_StreamWriter = null;

            // The caller's extension is replaced without condition, so both the file-name lookup
            // below and the created file use ".IMP" in this layout.
            callaza_a_sExt = ".IMP";
            // Declared outside the try because the catch block reuses it to build the series
            // delete statement.
            string _callaza_l_sSelect = "";

            try
            {
                int _callaza_l_iNumOfPayments = 0;
                DataTable _callaza_l_DataTable;

                string _callaza_l_sOneLine;
                string _callaza_l_sAux;
                string _callaza_l_sAuxData;

                DataTable _callaza_l_DataTableTmp = new DataTable();

                // The two branches differ only in the grouping flag, "1" or "0", put into the
                // template. The series text is inserted as it stands by plain string replacement.
                if (callaza_a_bGroupPayments)
                {
                    _callaza_l_sSelect = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    _callaza_l_sSelect = _callaza_l_sSelect.Replace("callaza_parameter(Grouped)", "1");
                    _callaza_l_DataTable = base.CALLAZA_m_GetDataTable(_callaza_l_sSelect);
                }
                else
                {
                    _callaza_l_sSelect = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    _callaza_l_sSelect = _callaza_l_sSelect.Replace("callaza_parameter(Grouped)", "0");
                    _callaza_l_DataTable = base.CALLAZA_m_GetDataTable(_callaza_l_sSelect);
                }

                // A result with exactly one row and one column named ERR is treated as an error
                // signal from the query, not as payment data. Any other shape, including an empty
                // table, goes on to file creation.
                if ((_callaza_l_DataTable != null) && (_callaza_l_DataTable.Rows.Count == 1)
                        && (_callaza_l_DataTable.Columns.Count == 1) && (_callaza_l_DataTable.Columns[0].ColumnName == "ERR"))
                {
                    string _callaza_l_sErrCode = _callaza_l_DataTable.Rows[0][0].ToString();
                    // The error code is looked up in the add-on's message texts under the
                    // "CALLAZA_SP" category. Each "%par1%" marker is turned into a CRLF so the
                    // message can span several lines in the box.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", _callaza_l_sErrCode);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");

                    // Returns false before any file is opened. The output path stays empty and the
                    // cleanup in the catch block does not run.
                    return _callaza_l_Out;
                }

                // The generated name is written back into callaza_a_sFileName through the out
                // argument, so the path built below uses it and not the caller's base name. A
                // false result aborts with no file created.
                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries,
                                            out callaza_a_sFileName))
                    return _callaza_l_Out;

                //check max length
                callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);
                //open file for writing
                _callaza_l_StreamWriter = new StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, false, Encoding.ASCII);
                // The writer on the line above opens with append set to false, so an existing file
                // of the same name is overwritten. With ASCII encoding, characters outside ASCII
                // are written as '?'. The out path is set only after the open succeeds.
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;
                // Looked up once per file from the payment method code. Every record reads the
                // debtor account from its "account" entry.
                System.Collections.Hashtable _callaza_l_HasBankAccount = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod);

                //file format: tag number, new line, value, new line

                System.Collections.Hashtable _callaza_l_HasBP;
                System.Collections.Hashtable _callaza_l_HasBPAddr;

                int _callaza_l_iNumberOfLines;

                // One record per row, in the table's row order. An empty table gives a created but
                // empty file and a true result.
                foreach (DataRow _callaza_l_DataRow in _callaza_l_DataTable.Rows)
                {
                    _callaza_l_iNumOfPayments++;
                    // Partner data comes from two lookups. The first is by CardCode and supplies
                    // street, city and countrycode for tag 9. The second takes the whole row and
                    // supplies name, street, city, countrycode and swift for tags 10 and 22.
                    _callaza_l_HasBP = CALLAZA_m_GetBPInfo(_callaza_l_DataRow["CardCode"].ToString());
                    _callaza_l_HasBPAddr = CALLAZA_m_GetBPBankInfo(_callaza_l_DataRow);

                    // Tags 0 and 1 carry fixed values, a bank name and "TT", that are the same in
                    // every record.
                    _callaza_l_sOneLine = "0";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "CITIBANK BRATISLAVA";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "1";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "TT";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "3";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    // Padding to 16 before Substring(0, 16) keeps Substring from throwing on short
                    // codes, and Trim removes the padding again. For example, "C001" stays "C001",
                    // while a 20-character code keeps only its first 16 characters.
                    _callaza_l_sOneLine = _callaza_l_DataRow["CardCode"].ToString().PadRight(16, ' ').Substring(0, 16).Trim();
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "4";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    // Unlike most fields, the currency is not trimmed, so it is always exactly
                    // three characters. For example, "EU" is written as "EU ".
                    _callaza_l_sOneLine = _callaza_l_DataRow["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3);
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "5";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    // The number of decimals is 0 when DocCur is exactly "JPY" and 2 for every
                    // other currency. The text comes from base.CALLAZA_m_TransformNumberToString
                    // applied to the parsed Amount.
                    _callaza_l_sOneLine = base.CALLAZA_m_TransformNumberToString(base.CALLAZA_m_ParseDecimal(_callaza_l_DataRow["Amount"].ToString()),
                                        (_callaza_l_DataRow["DocCur"].ToString() == "JPY") ? 0 : 2, false);
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "6";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    // Characters 6-7, 4-5 and 2-3 of DueDate are joined with "/". If DueDate holds
                    // a yyyyMMdd string, this gives dd/MM/yy. A value shorter than eight
                    // characters throws and ends in the catch block.
                    _callaza_l_sAuxData = _callaza_l_DataRow["DueDate"].ToString();
                    _callaza_l_sOneLine = _callaza_l_sAuxData.Substring(6, 2) + "/" + _callaza_l_sAuxData.Substring(4, 2) + "/" + _callaza_l_sAuxData.Substring(2, 2);
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "7";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    // Only the account part of the own bank account is used. It is left-padded
                    // with zeros to 10 digits and cut to the first 10 characters.
                    _callaza_l_sOneLine = CALLAZA_m_GetAccountOnlyFromAccount(_callaza_l_HasBankAccount["account"].ToString()).PadLeft(10, '0').Substring(0, 10);
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "8";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    // All spaces are removed from the IBAN before it is limited to 34 characters,
                    // so a grouped IBAN is written as one unbroken string.
                    _callaza_l_sOneLine = _callaza_l_DataRow["IBAN"].ToString().Replace(" ", "").PadRight(34, ' ').Substring(0, 34).Trim();
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "9";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    // The partner name is cut to 35 characters and then passed through
                    // base.CALLAZA_m_PrekodujRetazec before writing, like the other free-text
                    // fields of this layout.
                    _callaza_l_sAux = _callaza_l_DataRow["CardName"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    _callaza_l_sOneLine = base.CALLAZA_m_PrekodujRetazec(_callaza_l_sAux, "", false);
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    // Tag 9's value is a block of exactly four lines. The name line is always
                    // written, then street, city and country code each only if non-empty after
                    // trimming. The counter records how many lines were written so the block can
                    // be padded.
                    _callaza_l_iNumberOfLines = 1;
                    _callaza_l_sAux = _callaza_l_HasBP["street"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    if (_callaza_l_sAux != "")
                    {
                        _callaza_l_sOneLine = base.CALLAZA_m_PrekodujRetazec(_callaza_l_sAux, "", false);
                        _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                        _callaza_l_iNumberOfLines++;
                    }
                    _callaza_l_sAux = _callaza_l_HasBP["city"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    if (_callaza_l_sAux != "")
                    {
                        _callaza_l_sOneLine = base.CALLAZA_m_PrekodujRetazec(_callaza_l_sAux, "", false);
                        _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                        _callaza_l_iNumberOfLines++;
                    }
                    _callaza_l_sAux = _callaza_l_HasBP["countrycode"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    if (_callaza_l_sAux != "")
                    {
                        _callaza_l_sOneLine = base.CALLAZA_m_PrekodujRetazec(_callaza_l_sAux, "", false);
                        _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                        _callaza_l_iNumberOfLines++;
                    }
                    // Pads the tag 9 block to four lines with empty lines. For example, with
                    // street and country present and city empty the counter is 3, so the loop runs
                    // once for i = 4 and writes one empty line.
                    if (_callaza_l_iNumberOfLines < 4)
                    {
                        for (int _callaza_l_i = _callaza_l_iNumberOfLines + 1; _callaza_l_i <= 4; _callaza_l_i++)
                        {
                            _callaza_l_StreamWriter.WriteLine("");
                        }
                    }
                    // Tag 10's value comes either from predefined transformation 400 or, if that
                    // call returns false, from a four-line block built from the partner bank data.
                    _callaza_l_sOneLine = "10";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    variableHelperClass _callaza_l_auxVarOut;
                    // When the transformation returns true, only its callaza_p_Value is written as
                    // tag 10's content, and the four-line block below is not produced.
                    if (CALLAZA_m_sungePredefTransformations(400, _callaza_l_DataRow, _callaza_l_HasBP, _callaza_l_HasBPAddr, out _callaza_l_auxVarOut))
                    {
                        _callaza_l_sOneLine = _callaza_l_auxVarOut.callaza_p_Value;
                        _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    }
                    else
                    {
                        // The counter restarts at 0 because here even the name line is optional.
                        // If all four fields are empty, the padding below writes four empty lines.
                        _callaza_l_iNumberOfLines = 0;
                        _callaza_l_sAux = _callaza_l_HasBPAddr["name"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                        if (_callaza_l_sAux != "")
                        {
                            _callaza_l_sOneLine = base.CALLAZA_m_PrekodujRetazec(_callaza_l_sAux, "", false);
                            _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                            _callaza_l_iNumberOfLines++;
                        }
                        _callaza_l_sAux = _callaza_l_HasBPAddr["street"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                        if (_callaza_l_sAux != "")
                        {
                            _callaza_l_sOneLine = base.CALLAZA_m_PrekodujRetazec(_callaza_l_sAux, "", false);
                            _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                            _callaza_l_iNumberOfLines++;
                        }
                        _callaza_l_sAux = _callaza_l_HasBPAddr["city"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                        if (_callaza_l_sAux != "")
                        {
                            _callaza_l_sOneLine = base.CALLAZA_m_PrekodujRetazec(_callaza_l_sAux, "", false);
                            _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                            _callaza_l_iNumberOfLines++;
                        }
                        _callaza_l_sAux = _callaza_l_HasBPAddr["countrycode"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                        if (_callaza_l_sAux != "")
                        {
                            _callaza_l_sOneLine = base.CALLAZA_m_PrekodujRetazec(_callaza_l_sAux, "", false);
                            _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                            _callaza_l_iNumberOfLines++;
                        }
                        // Same padding rule as tag 9. It writes 4 minus the number of non-empty
                        // lines, so the next tag always starts after four value lines.
                        if (_callaza_l_iNumberOfLines < 4)
                        {
                            for (int _callaza_l_i = _callaza_l_iNumberOfLines + 1; _callaza_l_i <= 4; _callaza_l_i++)
                            {
                                _callaza_l_StreamWriter.WriteLine("");
                            }
                        }
                    }
                    // Tag 11 carries the fixed value "N" in every record.
                    _callaza_l_sOneLine = "11";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "N";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "13";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    // Charges are padded and cut to exactly three characters and not trimmed, like
                    // the currency at tag 4.
                    _callaza_l_sOneLine = _callaza_l_DataRow["Charges"].ToString().PadRight(3, ' ').Substring(0, 3);
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "15";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    // Tag 15 carries the fixed value "4" in every record.
                    _callaza_l_sOneLine = "4";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "16";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    // DocNum is limited to 35 characters.
                    _callaza_l_sOneLine = _callaza_l_DataRow["DocNum"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "17";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    // Avizo wins when it is non-empty. VarSym is used only when Avizo is the empty
                    // string.
                    if (_callaza_l_DataRow["Avizo"].ToString() != "")
                        _callaza_l_sOneLine = _callaza_l_DataRow["Avizo"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    else
                        _callaza_l_sOneLine = _callaza_l_DataRow["VarSym"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "18";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    // The note is cut to 35 characters and then passed through
                    // base.CALLAZA_m_PrekodujRetazec. It is written even when empty, so tag 18
                    // always has a value line.
                    _callaza_l_sAux = _callaza_l_DataRow["Pozn"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    _callaza_l_sOneLine = base.CALLAZA_m_PrekodujRetazec(_callaza_l_sAux, "", false);
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "19";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    // Tag 19 is written with an empty value line, which keeps the tag/value line
                    // pairing intact.
                    _callaza_l_sOneLine = "";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "20";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    // ConsSym is left-padded with zeros to four characters and characters 1-3 are
                    // taken. "308" becomes "0308" and then "308", "8" becomes "008", and "12345"
                    // becomes "234". An empty ConsSym gives the fixed "120".
                    if (_callaza_l_DataRow["ConsSym"].ToString() != "")
                        _callaza_l_sOneLine = _callaza_l_DataRow["ConsSym"].ToString().PadLeft(4, '0').Substring(1, 3);
                    else
                        _callaza_l_sOneLine = "120";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "21";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    // Tag 21 carries the fixed value "IS" in every record.
                    _callaza_l_sOneLine = "IS";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "22";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    // The partner bank SWIFT code is limited to 11 characters.
                    _callaza_l_sOneLine = _callaza_l_HasBPAddr["swift"].ToString().PadRight(11, ' ').Substring(0, 11).Trim();
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    // "-1" ends the record, so each payment's block of tag/value lines is closed
                    // before the next row starts.
                    _callaza_l_StreamWriter.WriteLine("-1");
                }

                // Flush and Close run only on the success path. The result becomes true only after
                // both succeed, so an exception while closing still lands in the catch block.
                _callaza_l_StreamWriter.Flush();
                _callaza_l_StreamWriter.Close();

                _callaza_l_Out = true;
            }
            catch (System.Exception _callaza_l_ex)
            {
                // The writer is non-null only if the file was opened. In that case it is closed so
                // the file is released, and the partial file is then deleted. Errors in either
                // step are swallowed.
                if (_callaza_l_StreamWriter != null)
                {
                    try
                    {
                        _callaza_l_StreamWriter.Close();
                        // The assignment inside the Delete call also stores the path in the out
                        // parameter, so after a failure the caller gets the path of the deleted
                        // file together with a false result.
                        System.IO.File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch
                    {
                    }
                }
                try
                {
                    // When a series was given, the statement in callaza_i_sSelectDeleteBABO1 runs
                    // with the series in place of its placeholder. Failures here are swallowed so
                    // the message box below is still shown.
                    if (callaza_a_sSeries != "")
                    {
                        _callaza_l_sSelect = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        base.CALLAZA_m_ExecSQLCommand(_callaza_l_sSelect);
                    }
                }
                catch
                {
                }

                // The raw exception message is shown with a single button, and the method then
                // returns false.
                CALLAZA_p_SboApplication.MessageBox(_callaza_l_ex.Message, 1, "", "", "");
            }

            return _callaza_l_Out;
        }

        /// <summary>
        /// Builds a fixed-width payment file. It writes one "00" header line, one "11" line per
        /// payment and one "51" trailer line with the payment count and the total in minor units.
        /// The caller's extension is used as given, and the out parameter receives the file path.
        /// </summary>
        private bool CALLAZA_m_CreateFile_Derby_T(string callaza_a_sStrOut, string callaza_a_sPathOut,
                                                       string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries,
                                                       out string callaza_a_sOutputFile)
        {
            // As in the other layouts, the result becomes true only after the writer is closed.
            bool _callaza_l_Out = false;
            callaza_a_sOutputFile = "";

            StreamWriter _callaza_l_StreamWriter = null;
            string _callaza_l_sSelect = "";

            try
            {
                int _callaza_l_iNumberOfPayments = 0;
                DataTable _callaza_l_DataTable;

                string _callaza_l_sOneLine;
                string _callaza_l_sAux;
                int _callaza_l_callaza_l_iAux;
                // Accumulates each payment's amount in hundredths, the same integer written in the
                // record. The trailer prints this total.
                int _callaza_TotalSum = 0;

                DataTable _callaza_l_DataTableTmp = new DataTable();

                // The query and the ERR-row check follow the same rules as the tag/value layout.
                // An error returns false before any file is opened.
                if (callaza_a_bGroupPayments)
                {
                    _callaza_l_sSelect = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    _callaza_l_sSelect = _callaza_l_sSelect.Replace("callaza_parameter(Grouped)", "1");
                    _callaza_l_DataTable = base.CALLAZA_m_GetDataTable(_callaza_l_sSelect);
                }
                else
                {
                    _callaza_l_sSelect = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    _callaza_l_sSelect = _callaza_l_sSelect.Replace("callaza_parameter(Grouped)", "0");
                    _callaza_l_DataTable = base.CALLAZA_m_GetDataTable(_callaza_l_sSelect);
                }

                if ((_callaza_l_DataTable != null) && (_callaza_l_DataTable.Rows.Count == 1)
                        && (_callaza_l_DataTable.Columns.Count == 1) && (_callaza_l_DataTable.Columns[0].ColumnName == "ERR"))
                {
                    string _callaza_l_sErrCode = _callaza_l_DataTable.Rows[0][0].ToString();
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", _callaza_l_sErrCode);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");

                    return _callaza_l_Out;
                }

                // The generated name replaces callaza_a_sFileName. Unlike the tag/value layout,
                // the extension passed by the caller is kept for both the lookup and the file.
                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries,
                                            out callaza_a_sFileName))
                    return _callaza_l_Out;
                
                //check max length
                callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);
                //open file for writing
                _callaza_l_StreamWriter = new StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, false, Encoding.ASCII);
                // Set only after the writer opened. The writer overwrites any existing file and
                // writes ASCII, so non-ASCII characters in the company name or notes become '?'.
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;
                // The own account from this lookup is split into prefix and number for every
                // transaction line.
                System.Collections.Hashtable _callaza_l_HasBankAccount = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod);

                _callaza_l_sAux = "00";               //constant, posting of payments (00 = posting, 05 = informational only)
                _callaza_l_sAux += "000001";          //numbering of file - always 1 (date of bank statement has precedence)
                // The creation date is today's date as returned by
                // base.CALLAZA_m_GetCurrentDateForSQL, converted by CALLAZA_m_Date1To2 with no
                // separator.
                _callaza_l_sAux += CALLAZA_m_Date1To2(base.CALLAZA_m_GetCurrentDateForSQL(false), "", false);      //date of creation        
                // The company name is padded and cut to exactly 20 characters, so the header's
                // length does not depend on the name.
                _callaza_l_sAux += (CALLAZA_p_SboCompany.CompanyName).PadRight(20, ' ').Substring(0, 20);           //company name         
                _callaza_l_StreamWriter.WriteLine(_callaza_l_sAux);
                // The header is written before the loop, so an empty table still gives a header
                // and a trailer with zero count and zero total.
                foreach (DataRow _callaza_l_DataRow in _callaza_l_DataTable.Rows)
                {
                    _callaza_l_iNumberOfPayments++;

                    // The amount is multiplied by 100, formatted with 0 decimals and parsed back
                    // to an int, which gives an integer in hundredths. For example, 12.34 gives
                    // 1234 and 5.5 gives 550.
                    _callaza_l_callaza_l_iAux=base.CALLAZA_m_ParseInt(base.CALLAZA_m_TransformNumberToString(base.CALLAZA_m_ParseDecimal(_callaza_l_DataRow["Amount"].ToString()) * 100, 0));
                    _callaza_TotalSum+=_callaza_l_callaza_l_iAux;

                    _callaza_l_sAux = "11";                       //constant for each transaction
                    // The running count below gives the first line number 1, so transaction
                    // numbers run 00000001, 00000002 and so on in row order.
                    _callaza_l_sAux += CALLAZA_m_Date1To2(_callaza_l_DataRow["DueDate"].ToString(), "", false);            //date for posting; 6
                    _callaza_l_sAux += _callaza_l_iNumberOfPayments.ToString().PadLeft(8, '0');                       //transaction num
                    // Own account prefix (6) and number (10) are written first, then the partner's
                    // from the row's Account column. Each part is zero-padded on the left and cut
                    // to its width.
                    _callaza_l_sAux += CALLAZA_m_GetPrefixOnlyFromAccount(_callaza_l_HasBankAccount["account"].ToString()).PadLeft(6, '0').Substring(0, 6);
                    _callaza_l_sAux += CALLAZA_m_GetAccountOnlyFromAccount(_callaza_l_HasBankAccount["account"].ToString()).PadLeft(10, '0').Substring(0, 10);                         //bank account only numbers 10;
                    _callaza_l_sAux += CALLAZA_m_GetPrefixOnlyFromAccount(_callaza_l_DataRow["Account"].ToString()).PadLeft(6, '0').Substring(0, 6);
                    _callaza_l_sAux += CALLAZA_m_GetAccountOnlyFromAccount(_callaza_l_DataRow["Account"].ToString()).PadLeft(10, '0').Substring(0, 10);
                    // "000" plus the four-character bank code makes the seven-character bank code
                    // field.
                    _callaza_l_sAux += "000" + CALLAZA_m_GetPureBankCode(_callaza_l_DataRow["BankCode"].ToString()).PadLeft(4, '0').Substring(0, 4);        //bank code 7
                    // The amount in hundredths is zero-padded to 15 digits. For example, 1234
                    // becomes "000000000001234".
                    _callaza_l_sAux += _callaza_l_callaza_l_iAux.ToString().PadLeft(15, '0');                   //amount 15
                    _callaza_l_sAux += _callaza_l_DataRow["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3);             //currency 3
                    // SpecSym is written into two consecutive 10-character fields with the same
                    // value.
                    _callaza_l_sAux += _callaza_l_DataRow["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);                     //Specificky symbol
                    _callaza_l_sAux += _callaza_l_DataRow["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);                     //Specificky symbol jedna sa o nelogicke duplicity
                    // Avizo takes priority over VarSym for the 10-character variable symbol, as in
                    // the other layouts.
                    if (_callaza_l_DataRow["Avizo"].ToString() != "")
                        _callaza_l_sAux += _callaza_l_DataRow["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);                      //Variabilny symbol
                    else
                        _callaza_l_sAux += _callaza_l_DataRow["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);                      //Variabilny symbol
                    _callaza_l_sAux += _callaza_l_DataRow["ConsSym"].ToString().PadLeft(10, '0').Substring(0, 10);                     //Konstantny symbol
                    // The final 20-character text field holds the note, or DocNum when the note is
                    // empty. It is padded with spaces on the right, not trimmed.
                    if (_callaza_l_DataRow["Pozn"].ToString() != "")
                        _callaza_l_sAux += _callaza_l_DataRow["Pozn"].ToString().PadRight(20, ' ').Substring(0, 20);          //pozn
                    else
                        _callaza_l_sAux += _callaza_l_DataRow["DocNum"].ToString().PadRight(20, ' ').Substring(0, 20);          //doc num

                    // With a six-character date, as the field comment states, every transaction
                    // line is 133 characters, because all fields are padded and cut to fixed
                    // widths.
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sAux);
                }
                
                // Trailer example: three payments of 10.00, 5.50 and 1.25 give "51", "00003" and
                // the total 1675 padded to "00000000000000001675".
                _callaza_l_sAux = "51";                                                 //constant
                _callaza_l_sAux += _callaza_l_iNumberOfPayments.ToString().PadLeft(5, '0');                             //number of payments
                // PadLeft only pads. A count over 99999 is written with more than five digits.
                _callaza_l_sAux += _callaza_TotalSum.ToString().PadLeft(20, '0');                         //total amount

                _callaza_l_StreamWriter.WriteLine(_callaza_l_sAux);

                // Closing before setting the result means a failed close is reported as a failure.
                _callaza_l_StreamWriter.Flush();
                _callaza_l_StreamWriter.Close();

                _callaza_l_Out = true;
            }
            catch (System.Exception _callaza_l_ex)
            {
                // Cleanup matches the tag/value layout: close and delete the partial file, then
                // run the series delete statement, swallowing errors in both steps.
                if (_callaza_l_StreamWriter != null)
                {
                    try
                    {
                        _callaza_l_StreamWriter.Close();
                        // The output path is assigned inside the Delete call, so a false result
                        // still comes with the path of the deleted file.
                        System.IO.File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch
                    {
                    }
                }
                try
                {
                    if (callaza_a_sSeries != "")
                    {
                        _callaza_l_sSelect = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        base.CALLAZA_m_ExecSQLCommand(_callaza_l_sSelect);
                    }
                }
                catch
                {
                }

                // The exception text is shown and the method returns false.
                CALLAZA_p_SboApplication.MessageBox(_callaza_l_ex.Message, 1, "", "", "");
            }

            return _callaza_l_Out;
        }

        /// <summary>
        /// Builds a block-per-payment text file. Each payment sits between "###" and "$$$" lines
        /// and has one "NN:value" line for each tag from 01 to 47. The caller's extension is used
        /// as given, and the out parameter receives the file path.
        /// </summary>
        private bool CALLAZA_m_CreateFile_Derby_Z(string callaza_a_sStrOut, string callaza_a_sPathOut,
                                                       string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries,
                                                       out string callaza_a_sOutputFile)
        {
            bool _callaza_l_Out = false;
            // The out path stays empty on the ERR-row and file-name early returns.
            callaza_a_sOutputFile = "";

            StreamWriter _callaza_l_StreamWriter = null;
            string _callaza_l_sSelect = "";

            try
            {
                int _callaza_l_iNumOfPayments = 0;
                DataTable _callaza_l_DataTable;

                string _callaza_l_sOneLine;
                string _callaza_l_sAux;

                DataTable _callaza_l_DataTableTmp = new DataTable();

                // Loads rows through the same template substitution and grouping flag as the other
                // layouts.
                if (callaza_a_bGroupPayments)
                {
                    _callaza_l_sSelect = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    _callaza_l_sSelect = _callaza_l_sSelect.Replace("callaza_parameter(Grouped)", "1");
                    _callaza_l_DataTable = base.CALLAZA_m_GetDataTable(_callaza_l_sSelect);
                }
                else
                {
                    _callaza_l_sSelect = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    _callaza_l_sSelect = _callaza_l_sSelect.Replace("callaza_parameter(Grouped)", "0");
                    _callaza_l_DataTable = base.CALLAZA_m_GetDataTable(_callaza_l_sSelect);
                }

                // A single ERR cell is shown as a localized message and the method returns false
                // before any file is opened.
                if ((_callaza_l_DataTable != null) && (_callaza_l_DataTable.Rows.Count == 1)
                        && (_callaza_l_DataTable.Columns.Count == 1) && (_callaza_l_DataTable.Columns[0].ColumnName == "ERR"))
                {
                    string _callaza_l_sErrCode = _callaza_l_DataTable.Rows[0][0].ToString();
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", _callaza_l_sErrCode);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");

                    return _callaza_l_Out;
                }

                // The generated name replaces callaza_a_sFileName and is combined with the
                // caller's extension.
                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries,
                                            out callaza_a_sFileName))
                    return _callaza_l_Out;

                //check max length
                callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);
                //open file for writing
                _callaza_l_StreamWriter = new StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, false, Encoding.ASCII);
                // Set only after the writer opened. The writer overwrites any existing file and
                // uses ASCII. Unlike the tag/value layout, free-text fields here are not passed
                // through base.CALLAZA_m_PrekodujRetazec.
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;
                // One lookup per file. Tags 04 and 05 take the own account prefix and number from
                // its "account" entry.
                System.Collections.Hashtable _callaza_l_HasBankAccount = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod);

                //file format: each payment between "###" and "$$$", one "tag:value" per line

                System.Collections.Hashtable _callaza_l_HasBP;
                System.Collections.Hashtable _callaza_l_HasBPAddr;

                // One block per row. An empty table gives an empty file and a true result.
                foreach (DataRow _callaza_l_DataRow in _callaza_l_DataTable.Rows)
                {
                    _callaza_l_iNumOfPayments++;
                    _callaza_l_HasBP = CALLAZA_m_GetBPInfo(_callaza_l_DataRow["CardCode"].ToString());
                    // Partner data lookups are the same as in the tag/value layout. Bank data
                    // feeds tags 11-15 and partner address data feeds tags 18-20 and 42-44.
                    _callaza_l_HasBPAddr = CALLAZA_m_GetBPBankInfo(_callaza_l_DataRow);

                    // "###" opens the block for this payment. The matching "$$$" is written after
                    // tag 47.
                    _callaza_l_sOneLine = "###";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    // Tags 01 and 02 carry fixed values in every block.
                    _callaza_l_sOneLine = "01:";
                    _callaza_l_sOneLine = _callaza_l_sOneLine + "356";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "02:";
                    _callaza_l_sOneLine = _callaza_l_sOneLine + "www";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "03:";
                    // The reference drops the first two characters of today's date string and
                    // appends the running payment count padded to four digits. The first row gets
                    // "0001" after the date part. Counts above 9999 make the value longer.
                    _callaza_l_sAux = base.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2) + _callaza_l_iNumOfPayments.ToString().PadLeft(4, '0');
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "04:";
                    // Own account prefix and number go in tags 04 and 05, zero-padded to 6 and 10
                    // characters like the fixed-width layout.
                    _callaza_l_sAux = CALLAZA_m_GetPrefixOnlyFromAccount(_callaza_l_HasBankAccount["account"].ToString()).PadLeft(6, '0').Substring(0, 6);
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "05:";
                    _callaza_l_sAux = CALLAZA_m_GetAccountOnlyFromAccount(_callaza_l_HasBankAccount["account"].ToString()).PadLeft(10, '0').Substring(0, 10);
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "06:";
                    // The amount is written in hundredths as a plain integer with no padding. For
                    // example, 12.34 becomes "1234".
                    _callaza_l_sAux = base.CALLAZA_m_ParseInt(base.CALLAZA_m_TransformNumberToString(base.CALLAZA_m_ParseDecimal(_callaza_l_DataRow["Amount"].ToString()) * 100, 0)).ToString();
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "07:";
                    // Currency and charges are written as they come from the row, with no padding
                    // or truncation.
                    _callaza_l_sAux = _callaza_l_DataRow["DocCur"].ToString();
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "08:";
                    _callaza_l_sAux = _callaza_l_DataRow["Charges"].ToString();
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    // Tags 09 and 16 are written with an empty value, so every block keeps the
                    // same tag sequence.
                    _callaza_l_sOneLine = "09:";
                    _callaza_l_sAux = "";
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "10:";
                    // Tag 10 carries the fixed value "1".
                    _callaza_l_sOneLine = _callaza_l_sOneLine + "1";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "11:";
                    // Partner bank name, SWIFT, country code and city are each cut to 35
                    // characters and trimmed.
                    _callaza_l_sAux = _callaza_l_HasBPAddr["name"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "12:";
                    _callaza_l_sAux = _callaza_l_HasBPAddr["swift"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "13:";
                    _callaza_l_sAux = _callaza_l_HasBPAddr["countrycode"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "14:";
                    _callaza_l_sAux = _callaza_l_HasBPAddr["city"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "15:";
                    // Tag 15 takes exactly two characters of the bank country code and is not
                    // trimmed, so an empty code is written as two spaces.
                    _callaza_l_sAux = _callaza_l_HasBPAddr["countrycode"].ToString().PadRight(2, ' ').Substring(0, 2);
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "16:";
                    _callaza_l_sAux = "";
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "17:";
                    // Partner name and address from the partner data are cut to 35 characters. The
                    // same four values appear again in tags 41-44.
                    _callaza_l_sAux = _callaza_l_DataRow["CardName"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "18:";
                    _callaza_l_sAux = _callaza_l_HasBP["street"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "19:";
                    _callaza_l_sAux = _callaza_l_HasBP["city"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "20:";
                    _callaza_l_sAux = _callaza_l_HasBP["countrycode"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "21:";
                    // Spaces are removed from the IBAN and it is limited to 34 characters, as in
                    // the tag/value layout.
                    _callaza_l_sAux = _callaza_l_DataRow["IBAN"].ToString().Replace(" ", "").PadRight(34, ' ').Substring(0, 34).Trim();
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "22:";
                    // Same ConsSym rule as the tag/value layout. Characters 1-3 of the value
                    // zero-padded to four are used, so "308" stays "308" and "8" becomes "008". An
                    // empty ConsSym gives "120".
                    if (_callaza_l_DataRow["ConsSym"].ToString() != "")
                        _callaza_l_sAux = _callaza_l_DataRow["ConsSym"].ToString().PadLeft(4, '0').Substring(1, 3);
                    else
                        _callaza_l_sAux = "120";
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "23:";
                    // The phone number is read into the shared auxiliary string through
                    // CALLAZA_m_GetAdminInfo with the key "PhoneNumber1" and then limited to 30
                    // characters.
                    CALLAZA_m_GetAdminInfo("PhoneNumber1", ref _callaza_l_sAux);
                    _callaza_l_sAux = _callaza_l_sAux.PadRight(30, ' ').Substring(0, 30).Trim();
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "24:";
                    _callaza_l_sAux = "";
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "25:";
                    // The 35-character limit includes the "ID/" prefix, so at most 32 characters
                    // of the partner id survive.
                    _callaza_l_sAux = ("ID/"+_callaza_l_HasBP["id"].ToString()).PadRight(35, ' ').Substring(0, 35).Trim();
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "26:";
                    // "VS/" is followed by Avizo, or by VarSym when Avizo is empty. The
                    // 35-character limit includes the prefix.
                    if (_callaza_l_DataRow["Avizo"].ToString() != "")                        
                        _callaza_l_sAux = ("VS/" + _callaza_l_DataRow["Avizo"].ToString()).PadRight(35, ' ').Substring(0, 35).Trim();
                    else
                        _callaza_l_sAux = ("VS/" + _callaza_l_DataRow["VarSym"].ToString()).PadRight(35, ' ').Substring(0, 35).Trim();
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "27:";
                    // "SS/" plus SpecSym, with the prefix counting toward the 35 characters.
                    _callaza_l_sAux = ("SS/"+_callaza_l_DataRow["SpecSym"].ToString()).PadRight(35, ' ').Substring(0, 35).Trim();
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "28:";
                    _callaza_l_sAux = _callaza_l_DataRow["Pozn"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "29:";
                    // The due date is converted by CALLAZA_m_Date1To2 with "." as separator,
                    // unlike the fixed-width layout, which uses no separator.
                    _callaza_l_sAux = CALLAZA_m_Date1To2(_callaza_l_DataRow["DueDate"].ToString(), ".", false);
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "30:";
                    // Tags 30-40 hold fixed values or empty strings that are the same for every
                    // payment, except for the constants "4" at tag 39 and "0" elsewhere.
                    _callaza_l_sAux = "0";
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "31:";
                    _callaza_l_sAux = "0";
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "32:";
                    _callaza_l_sAux = "";
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "33:";
                    _callaza_l_sOneLine = _callaza_l_sOneLine + "0";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "34:";
                    _callaza_l_sAux = "";
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "35:";
                    _callaza_l_sAux = "";
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "36:";
                    _callaza_l_sAux = "";
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "37:";
                    _callaza_l_sAux = "";
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "38:";
                    _callaza_l_sOneLine = _callaza_l_sOneLine + "0";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "39:";
                    _callaza_l_sOneLine = _callaza_l_sOneLine + "4";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "40:";
                    _callaza_l_sOneLine = _callaza_l_sOneLine + "0";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "41:";
                    // Tags 41-44 repeat the partner name, street, city and country code written in
                    // tags 17-20.
                    _callaza_l_sAux = _callaza_l_DataRow["CardName"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "42:";
                    _callaza_l_sAux = _callaza_l_HasBP["street"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "43:";
                    _callaza_l_sAux = _callaza_l_HasBP["city"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "44:";
                    _callaza_l_sAux = _callaza_l_HasBP["countrycode"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "45:";
                    // Tags 45-47 close the tag list with fixed values "1", "0" and "0".
                    _callaza_l_sOneLine = _callaza_l_sOneLine + "1";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "46:";
                    _callaza_l_sAux = "0";
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                    _callaza_l_sOneLine = "47:";
                    _callaza_l_sAux = "0";
                    _callaza_l_sOneLine = _callaza_l_sOneLine + _callaza_l_sAux;
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);

                    // "$$$" ends this payment's block before the next row's "###".
                    _callaza_l_sOneLine = "$$$";
                    _callaza_l_StreamWriter.WriteLine(_callaza_l_sOneLine);
                }

                // The file counts as written only after Flush and Close succeed.
                _callaza_l_StreamWriter.Flush();
                _callaza_l_StreamWriter.Close();

                _callaza_l_Out = true;
            }
            catch (System.Exception _callaza_l_ex)
            {
                // On any exception the writer, if opened, is closed and the partial file deleted.
                // Errors from these steps are swallowed.
                if (_callaza_l_StreamWriter != null)
                {
                    try
                    {
                        _callaza_l_StreamWriter.Close();
                        System.IO.File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch
                    {
                    }
                }
                try
                {
                    // With a non-empty series, the series delete statement runs. Its failure is
                    // swallowed so the exception text is still shown.
                    if (callaza_a_sSeries != "")
                    {
                        _callaza_l_sSelect = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        base.CALLAZA_m_ExecSQLCommand(_callaza_l_sSelect);
                    }
                }
                catch
                {
                }

                CALLAZA_p_SboApplication.MessageBox(_callaza_l_ex.Message, 1, "", "", "");
            }

            // Returns true only if the try block reached its end, and false on early returns and
            // after the catch block.
            return _callaza_l_Out;
        }
    }
}
