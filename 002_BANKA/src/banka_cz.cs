/*
 * Builds bank payment-order files for a payment run: one method writes a comma-separated text file
 * with one quoted record per payment, the other writes an ISO 20022 pain.001.001.03 XML
 * credit-transfer document. Both put the series into SQL templates held by the class. Both stop
 * with a localized message when the query returns the single-column ERR row. Both take the file
 * name from CALLAZA_m_GetNextFileNameDB before anything is written. Each payment row is combined
 * with the business partner's data and that partner's bank data, and the company account comes
 * from CALLAZA_m_GetMyBankInfo for the payment method. On an exception they close and delete the
 * partial file, run the delete template for a non-empty series, show the exception text and return
 * false.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using CALLAZA.Base.Bussiness;
using SAPbobsCOM;
using CALLAZA.Base;
using System.Windows.Forms;
using System.Data;
using CrystalDecisions.CrystalReports.Engine;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        /// <summary>
        /// CDF_Z file
        /// </summary>
        /// <param name="callaza_a_sStrOut">Actual out string</param>
        /// <param name="callaza_a_sPathOut">Actual path for out file</param>
        /// <param name="callaza_a_sFileName">Actual file name</param>
        /// <param name="callaza_a_sExt">Actual file extension</param>
        /// <param name="callaza_a_iLength">Actual lengfth of number</param>
        /// <param name="callaza_a_sPayMethCod">Actual payment method kod</param>
        /// <param name="callaza_a_bGroupPayments">Actual group payments</param>
        /// <param name="callaza_a_sSeries">Actual series</param>
        /// <param name="callaza_a_sOutputFile">Vyplnanie do SP</param>
        /// <returns>if OK return value</returns>
        /// <remarks>
        /// Identification [CALLAZA-05-30062015]
        /// </remarks>
        private bool CALLAZA_m_CreateFile_CDF_Z(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, Int32 callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            // The result stays false on every path except the end of a completed write. The caller
            // gets the written path through the out parameter, which stays empty until the file is
            // opened.
            bool callaza_l_bReturn = false;
            callaza_a_sOutputFile = "";
            StreamWriter callaza_l_oFile = null;
            string callaza_l_sSQL;
            // Single quotes in the series are doubled because the value is placed into SQL text by
            // string replacement. A null series stays null.
            string callaza_l_sSeriesSql = callaza_a_sSeries != null ? callaza_a_sSeries.Replace("'", "''") : callaza_a_sSeries;
            try
            {
                Int32 callaza_l_iCounter = 0;
                DataTable callaza_l_dtRecordSet = new DataTable();
                string callaza_l_sPart1;
                string callaza_l_sPart2;
                string callaza_l_sQuot = "\"";
                string callaza_l_sChar = ",";
                // Character code 27, the ASCII escape character, separates the sub-lines inside
                // the multi-line Address, BankAddress and Details fields. Commas separate fields,
                // and double quotes enclose the text fields.
                string callaza_l_sCRLF = Convert.ToChar(27).ToString();

                // sync query from runtime
                if (callaza_a_bGroupPayments == true)
                {
                    // Both branches fill the same template and differ only in the Grouped
                    // placeholder: 1 when payments are grouped, 0 otherwise.
                    callaza_l_sSQL = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_l_sSeriesSql);
                    callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter(Grouped)", "1");
                    callaza_l_dtRecordSet = CALLAZA_m_GetDataTable(callaza_l_sSQL);
                }
                else
                {
                    callaza_l_sSQL = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_l_sSeriesSql);
                    callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter(Grouped)", "0");
                    callaza_l_dtRecordSet = CALLAZA_m_GetDataTable(callaza_l_sSQL);
                }
                // A result of exactly one row and one column named ERR is how the query reports a
                // failure. The number it holds selects the message text, and no file name is
                // requested.
                if (callaza_l_dtRecordSet != null && callaza_l_dtRecordSet.Rows.Count == 1 && callaza_l_dtRecordSet.Columns.Count == 1 && callaza_l_dtRecordSet.Columns[0].ColumnName == "ERR")
                {
                    string callaza_l_sErrorNum = callaza_l_dtRecordSet.Rows[0][0].ToString();
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness((callaza_i_clsAddOn.CALLAZA_p_AddOnCode), "CALLAZA_SP", callaza_l_sErrorNum);
                    // %par1% in the message text is turned into a line break before it is shown.
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return (callaza_l_bReturn);
                }

                // next file number
                if (CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName) == false)
                {
                    // When no next file name is available the method returns false. Otherwise the
                    // out parameter callaza_a_sFileName replaces the base name passed in, so every
                    // later step uses the numbered name.
                    return (callaza_l_bReturn);
                }
                // The last callaza_a_iLength characters of the numbered name are its counter: with
                // a length of 4 and a name ending in 0012, the counter is 0012. Substring throws
                // if the name is shorter than the length, and the catch block handles that.
                string callaza_l_sCounter = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);
                // open file
                callaza_l_oFile = new StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, false, System.Text.Encoding.ASCII);
                // The writer above opened the file for overwrite with ASCII encoding, so
                // characters outside ASCII are written as question marks. The path is recorded
                // here so the catch block can delete the file.
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;
                // The company's own bank data is read once per file; only its account entry goes
                // into each record.
                Hashtable callaza_l_htBankInfo = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod);
                Hashtable callaza_l_htBPInfo;
                Hashtable callaza_l_htBPBankInfo;
                // Each query row becomes one output record of 20 comma-separated fields. The last
                // field has no trailing comma.
                foreach (DataRow row in callaza_l_dtRecordSet.Rows)
                {
                    ++callaza_l_iCounter;
                    callaza_l_htBPInfo = CALLAZA_m_GetBPInfo(row["CardCode"].ToString());
                    callaza_l_htBPBankInfo = CALLAZA_m_GetBPBankInfo(row);
                    callaza_l_sPart1 = "";
                    // Padding to 20 and then taking the first 20 characters truncates long names
                    // without Substring throwing on short ones, and Trim removes the padding
                    // again. "ACME" stays "ACME", while a 25-character name keeps its first 20
                    // characters. The same pad-cut-trim pattern gives the 35-, 34- and
                    // 11-character limits below.
                    callaza_l_sPart2 = (row["CardName"].ToString()).PadRight(20, ' ');
                    callaza_l_sPart2 = (callaza_l_sPart2.Substring(0, 20)).Trim();
                    callaza_l_sPart1 = callaza_l_sPart1 + callaza_l_sQuot + callaza_l_sPart2 + callaza_l_sQuot + callaza_l_sChar; //"AccountName"
                    // The partner's name, street, city and country code form four sub-lines of at
                    // most 35 characters each. They are joined by the escape separator into one
                    // quoted field.
                    callaza_l_sPart2 = (callaza_l_htBPInfo["name"].ToString()).PadRight(35, ' '); callaza_l_sPart2 = (callaza_l_sPart2.Substring(0, 35)).Trim() + callaza_l_sCRLF;
                    callaza_l_sPart2 = callaza_l_sPart2 + (callaza_l_htBPInfo["street"].ToString()).PadRight(35, ' ').Substring(0, 35).Trim() + callaza_l_sCRLF;
                    callaza_l_sPart2 = callaza_l_sPart2 + (callaza_l_htBPInfo["city"].ToString()).PadRight(35, ' ').Substring(0, 35).Trim() + callaza_l_sCRLF;
                    callaza_l_sPart2 = callaza_l_sPart2 + (callaza_l_htBPInfo["countrycode"].ToString()).PadRight(35, ' ').Substring(0, 35).Trim();
                    callaza_l_sPart1 = callaza_l_sPart1 + callaza_l_sQuot + callaza_l_sPart2 + callaza_l_sQuot + callaza_l_sChar; //"Address"
                    // Spaces are removed from the IBAN before it is limited to 34 characters.
                    callaza_l_sPart2 = (row["IBAN"].ToString()).Replace(" ", ""); callaza_l_sPart2 = (callaza_l_sPart2.PadRight(34, ' ')).Substring(0, 34).Trim();
                    callaza_l_sPart1 = callaza_l_sPart1 + callaza_l_sQuot + callaza_l_sPart2 + callaza_l_sQuot + callaza_l_sChar; //"AccountNumber"
                    // The partner bank's name, street, city and country code are built the same
                    // way as the partner address.
                    callaza_l_sPart2 = (callaza_l_htBPBankInfo["name"].ToString()).PadRight(35, ' '); callaza_l_sPart2 = (callaza_l_sPart2.Substring(0, 35)).Trim() + callaza_l_sCRLF;
                    callaza_l_sPart2 = callaza_l_sPart2 + (callaza_l_htBPBankInfo["street"].ToString()).PadRight(35, ' ').Substring(0, 35).Trim() + callaza_l_sCRLF;
                    callaza_l_sPart2 = callaza_l_sPart2 + (callaza_l_htBPBankInfo["city"].ToString()).PadRight(35, ' ').Substring(0, 35).Trim() + callaza_l_sCRLF;
                    callaza_l_sPart2 = callaza_l_sPart2 + (callaza_l_htBPBankInfo["countrycode"].ToString()).PadRight(35, ' ').Substring(0, 35).Trim();
                    callaza_l_sPart1 = callaza_l_sPart1 + callaza_l_sQuot + callaza_l_sPart2 + callaza_l_sQuot + callaza_l_sChar; //"BankAddress"
                    callaza_l_sPart2 = (callaza_l_htBPBankInfo["swift"].ToString()).PadRight(11, ' ');
                    callaza_l_sPart2 = (callaza_l_sPart2.Substring(0, 11)).Trim();
                    callaza_l_sPart1 = callaza_l_sPart1 + callaza_l_sQuot + callaza_l_sPart2 + callaza_l_sQuot + callaza_l_sChar; //"BankSWIFT"
                    // Currency is padded but not trimmed, so it is always exactly three
                    // characters; "EU" would become "EU ".
                    callaza_l_sPart2 = (row["DocCur"].ToString()).PadRight(3, ' '); callaza_l_sPart2 = callaza_l_sPart2.Substring(0, 3);
                    callaza_l_sPart1 = callaza_l_sPart1 + callaza_l_sQuot + callaza_l_sPart2 + callaza_l_sQuot + callaza_l_sChar; //"Currency"
                    // The amount is parsed and formatted by CALLAZA_m_TransformNumberToString with
                    // 2 as its second argument, and any dot becomes a comma. The field is quoted,
                    // so that comma does not split the record.
                    callaza_l_sPart2 = (CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(row["Amount"].ToString()), 2)).Replace(".", ",");
                    callaza_l_sPart1 = callaza_l_sPart1 + callaza_l_sQuot + callaza_l_sPart2 + callaza_l_sQuot + callaza_l_sChar; //"Amount"
                    // ConsSym is left-padded to four characters, and characters two to four are
                    // kept: "308" becomes "0308" and then "308", and "8" becomes "008". An empty
                    // value falls back to "120". This field is written unquoted.
                    if (row["ConsSym"].ToString() != "")
                    {
                        callaza_l_sPart2 = (row["ConsSym"].ToString()).PadLeft(4, '0');
                        callaza_l_sPart2 = callaza_l_sPart2.Substring(1, 3);
                    }
                    else
                    {
                        callaza_l_sPart2 = "120";
                    }
                    callaza_l_sPart1 = callaza_l_sPart1 + callaza_l_sPart2 + callaza_l_sChar; //"ConstSym"
                    // The partner bank's country code appears again here as a separate unquoted
                    // field.
                    callaza_l_sPart2 = (callaza_l_htBPBankInfo["countrycode"].ToString()).PadRight(35, ' '); callaza_l_sPart2 = (callaza_l_sPart2.Substring(0, 35)).Trim();
                    callaza_l_sPart1 = callaza_l_sPart1 + callaza_l_sPart2 + callaza_l_sChar; //"CountryP"
                    // The Charges codes OUR, BEN and SHA map to 1, 2 and 3 for the fee code field.
                    switch ((row["Charges"]).ToString())
                    {
                        case "OUR":
                            callaza_l_sPart2 = "1";
                            break;
                        case "BEN":
                            callaza_l_sPart2 = "2";
                            break;
                        case "SHA":
                            callaza_l_sPart2 = "3";
                            break;
                    }
                    callaza_l_sPart1 = callaza_l_sPart1 + callaza_l_sPart2 + callaza_l_sChar; //"FeeCode"
                    // The fee type is the constant 1 on every record.
                    callaza_l_sPart2 = "1"; //fixne
                    callaza_l_sPart1 = callaza_l_sPart1 + callaza_l_sPart2 + callaza_l_sChar; //"FeeType"
                    // The company account from the bank data of the payment method is written
                    // unchanged.
                    callaza_l_sPart2 = callaza_l_htBankInfo["account"].ToString();
                    callaza_l_sPart1 = callaza_l_sPart1 + callaza_l_sQuot + callaza_l_sPart2 + callaza_l_sQuot + callaza_l_sChar; //"Account"
                    // Details holds three sub-lines: the partner id, the variable symbol and the
                    // specific symbol. Each is prefixed, cut to 35 characters and followed by the
                    // separator, so the field ends with a separator.
                    callaza_l_sPart2 = ("ID: " + callaza_l_htBPInfo["id"].ToString()).PadRight(35, ' '); callaza_l_sPart2 = callaza_l_sPart2.Substring(0, 35).Trim() + callaza_l_sCRLF;
                    // When Avizo is present, it replaces VarSym as the VS value.
                    if (row["Avizo"].ToString() != "")
                    {
                        callaza_l_sPart2 = callaza_l_sPart2 + ("VS: " + row["Avizo"].ToString()).PadRight(35, ' ').Substring(0, 35).Trim() + callaza_l_sCRLF;
                    }
                    else
                    {
                        callaza_l_sPart2 = callaza_l_sPart2 + ("VS: " + row["VarSym"].ToString()).PadRight(35, ' ').Substring(0, 35).Trim() + callaza_l_sCRLF;
                    }
                    callaza_l_sPart2 = callaza_l_sPart2 + ("SS: " + row["SpecSym"].ToString()).PadRight(35, ' ').Substring(0, 35).Trim() + callaza_l_sCRLF; callaza_l_sPart2 = callaza_l_sPart2 != null ? callaza_l_sPart2 : "";
                    callaza_l_sPart1 = callaza_l_sPart1 + callaza_l_sQuot + callaza_l_sPart2 + callaza_l_sQuot + callaza_l_sChar; //"Details"
                    // The due date text is converted by CALLAZA_m_Date1To2 with a dot separator
                    // and written unquoted.
                    callaza_l_sPart2 = CALLAZA_m_Date1To2(row["DueDate"].ToString(), ".");
                    callaza_l_sPart1 = callaza_l_sPart1 + callaza_l_sPart2 + callaza_l_sChar; //"Date"
                    // Four empty quoted fields follow as placeholders.
                    callaza_l_sPart2 = ""; //IBU
                    callaza_l_sPart1 = callaza_l_sPart1 + callaza_l_sQuot + callaza_l_sPart2 + callaza_l_sQuot + callaza_l_sChar;
                    callaza_l_sPart2 = ""; //IBU
                    callaza_l_sPart1 = callaza_l_sPart1 + callaza_l_sQuot + callaza_l_sPart2 + callaza_l_sQuot + callaza_l_sChar;
                    callaza_l_sPart2 = ""; //IBU
                    callaza_l_sPart1 = callaza_l_sPart1 + callaza_l_sQuot + callaza_l_sPart2 + callaza_l_sQuot + callaza_l_sChar;
                    callaza_l_sPart2 = ""; //IBU
                    callaza_l_sPart1 = callaza_l_sPart1 + callaza_l_sQuot + callaza_l_sPart2 + callaza_l_sQuot + callaza_l_sChar;
                    // Pozn is written unchanged inside quotes, with no length limit.
                    callaza_l_sPart2 = row["Pozn"].ToString();
                    callaza_l_sPart1 = callaza_l_sPart1 + callaza_l_sQuot + callaza_l_sPart2 + callaza_l_sQuot + callaza_l_sChar; //"Comment"
                    callaza_l_sPart2 = "";
                    // The last field is an empty quoted string with no comma after it, which
                    // closes the record.
                    callaza_l_sPart1 = callaza_l_sPart1 + callaza_l_sQuot + callaza_l_sPart2 + callaza_l_sQuot; //not used

                    // Each record ends with the writer's normal line terminator, which is separate
                    // from the escape separator used inside fields.
                    callaza_l_oFile.WriteLine(callaza_l_sPart1);
                }
                // Success is set only after the flush and close. A failure while writing rows goes
                // to the catch block, which discards the partial file.
                callaza_l_oFile.Flush();
                callaza_l_oFile.Close();
                callaza_l_bReturn = true;
            }
            catch (System.Exception e)
            {
                // Close and delete are tried only if the writer was created, and errors there are
                // ignored so the rest of the cleanup and the message still run. The delete call
                // also sets the out parameter to the numbered path.
                if (callaza_l_oFile != null)
                {
                    try
                    {
                        callaza_l_oFile.Close();
                        File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch { }
                }

                try
                {
                    // For a non-empty series, the delete template is filled with the quoted series
                    // and executed; its errors are ignored too.
                    if (callaza_a_sSeries != "")
                    {
                        callaza_l_sSQL = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_l_sSeriesSql);
                        CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);
                    }
                }
                catch { }
                // The exception message is shown, and the method returns false.
                CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
            return (callaza_l_bReturn);
        }
        /// <summary>
        /// SEPA 1
        /// </summary>
        /// <param name="callaza_a_sStrOut">Actual out string</param>
        /// <param name="callaza_a_sPathOut">Actual path for out file</param>
        /// <param name="callaza_a_sFileName">Actual file name</param>
        /// <param name="callaza_a_sExt">Actual file extension</param>
        /// <param name="callaza_a_iLength">Actual lengfth of number</param>
        /// <param name="callaza_a_sPayMethCod">Actual payment method kod</param>
        /// <param name="callaza_a_bGroupPayments">Actual group payments</param>
        /// <param name="callaza_a_sSeries">Actual series</param>
        /// <param name="callaza_a_sOutputFile">Vyplnanie do SP</param>
        /// <returns>if OK return true</returns>
        /// <remarks>
        /// Identification [CALLAZA-05-30062015]
        /// </remarks>
        public bool CALLAZA_m_CreateFile_SEPA01(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, Int32 callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            // The contract is the same as for the text variant: false except after the XML file is
            // fully written. The out path is set as soon as the file number is known.
            bool callaza_l_bReturn = false;
            callaza_a_sOutputFile = "";
            XmlTextWriter callaza_l_oFile = null;
            string callaza_l_sSQL;
            string callaza_l_sSeriesSql = callaza_a_sSeries != null ? callaza_a_sSeries.Replace("'", "''") : callaza_a_sSeries;
            // Both tables are declared outside the try block so the finally block can release them
            // on every exit, including the early returns.
            DataTable callaza_l_dtRecordSet = null;
            DataTable callaza_l_dtRecordSetSepa = null;
            try
            {
                Int32 callaza_l_iCounter = 0;
                string callaza_l_sCompanyCountry = "";
                string callaza_l_sNum15;
                decimal callaza_l_dSumAllAmount;
                string callaza_l_sErrorNum;
                Hashtable callaza_l_htBankInfo;
                // Creditor names and the debtor bank name are cut to 70 characters; company
                // address lines are cut to 35.
                Int32 callaza_l_iLenghtWholeName = 70;
                string callaza_l_sCompanyName;
                string callaza_l_sCompanyAddress1;
                string callaza_l_sCompanyAddress2;
                string callaza_l_sCompanyAddress3;
                string callaza_l_sCreDtTm;
                string callaza_l_sPart1;
                string callaza_l_sPart2;
                // sync query from runtimne
                callaza_l_sSQL = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_l_sSeriesSql);
                // Three queries run: the payment rows; the SEPA rows looped over below, one
                // payment-information block per row, matched by due date; and a single value used
                // as the control sum.
                callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter(Grouped)", callaza_a_bGroupPayments == true ? "1" : "0");
                callaza_l_dtRecordSet = CALLAZA_m_GetDataTable(callaza_l_sSQL);
                callaza_l_sSQL = callaza_i_sSelectSepa_01.Replace("callaza_parameter(Series)", callaza_l_sSeriesSql);
                callaza_l_dtRecordSetSepa = CALLAZA_m_GetDataTable(callaza_l_sSQL);
                callaza_l_sSQL = callaza_i_sSelectSepa_02.Replace("callaza_parameter(Series)", callaza_l_sSeriesSql);
                callaza_l_dSumAllAmount = CALLAZA_m_ParseDecimal(CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSQL));
                // The ERR check runs after all three queries, so the other two have already run
                // when it stops the method.
                if (callaza_l_dtRecordSet != null && callaza_l_dtRecordSet.Rows.Count == 1 && callaza_l_dtRecordSet.Columns.Count == 1 && callaza_l_dtRecordSet.Columns[0].ColumnName == "ERR")
                {
                    callaza_l_sErrorNum = callaza_l_dtRecordSet.Rows[0][0].ToString();
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness((callaza_i_clsAddOn.CALLAZA_p_AddOnCode), "CALLAZA_SP", callaza_l_sErrorNum);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return (callaza_l_bReturn);
                }

                // next file number
                if (CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName) == false)
                {
                    return (callaza_l_bReturn);
                }
                // The counter taken from the numbered file name becomes part of every message,
                // block and instruction id.
                string callaza_l_sCounter = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);
                // Here the output path is known before the file exists. The file itself is created
                // only after the whole document is built in memory, so a failure while building
                // leaves no file to delete.
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;
                callaza_l_htBankInfo = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod);
                //implementacia SEPA 1
                // header
                callaza_l_sPart2 = "";
                Int32 callaza_l_iLenghtAdress = 35;
                Int32 callaza_l_iLenghtName = 70;
                // callaza_l_sPart2 is the ref buffer for each CALLAZA_m_GetAdminInfo call. The
                // company name goes through CALLAZA_m_OcistiRetazecPreXML and
                // CALLAZA_m_PrekodujRetazec and is then cut to 70 characters.
                CALLAZA_m_GetAdminInfo("CompanyName", ref callaza_l_sPart2);
                callaza_l_sCompanyName = callaza_l_sPart2;
                callaza_l_sCompanyName = CALLAZA_m_OcistiRetazecPreXML(callaza_l_sCompanyName);
                callaza_l_sCompanyName = CALLAZA_m_PrekodujRetazec(callaza_l_sCompanyName, "", false);
                callaza_l_sCompanyName = (callaza_l_sCompanyName.PadRight(callaza_l_iLenghtName, ' ')).Substring(0, callaza_l_iLenghtName);
                callaza_l_sCompanyName = callaza_l_sCompanyName.Trim();
                CALLAZA_m_GetCompanyAddresses(out callaza_l_sCompanyAddress1, out callaza_l_sCompanyAddress2, out callaza_l_sCompanyAddress3, true);
                callaza_l_sCompanyAddress1 = CALLAZA_m_OcistiRetazecPreXML(callaza_l_sCompanyAddress1);
                callaza_l_sCompanyAddress1 = (callaza_l_sCompanyAddress1.PadRight(callaza_l_iLenghtAdress, ' ')).Substring(0, callaza_l_iLenghtAdress);
                callaza_l_sCompanyAddress1 = callaza_l_sCompanyAddress1.Trim();
                callaza_l_sCompanyAddress1 = CALLAZA_m_PrekodujRetazec(callaza_l_sCompanyAddress1, "", false);
                callaza_l_sCompanyAddress2 = CALLAZA_m_OcistiRetazecPreXML(callaza_l_sCompanyAddress2);
                callaza_l_sCompanyAddress2 = (callaza_l_sCompanyAddress2.PadRight(callaza_l_iLenghtAdress, ' ')).Substring(0, callaza_l_iLenghtAdress);
                callaza_l_sCompanyAddress2 = callaza_l_sCompanyAddress2.Trim();
                callaza_l_sCompanyAddress2 = CALLAZA_m_PrekodujRetazec(callaza_l_sCompanyAddress2, "", false);
                // Country is read into the same buffer and written unprocessed as Ctry.
                CALLAZA_m_GetAdminInfo("Country", ref callaza_l_sPart2);
                callaza_l_sCompanyCountry = callaza_l_sPart2;
                // The 3 BEAUTIES - Document, Sender, Payments 
                string callaza_l_sMsgId, callaza_l_sTagNum;

                //header Document
                XmlDocument callaza_l_oDoc = new XmlDocument();
                // The root Document element with the pain.001.001.03 namespace is parsed first.
                // Its content is set at the end from the assembled strings.
                callaza_l_sPart1 = "<?xml version='1.0' encoding='UTF-8'?>";
                callaza_l_sPart1 = callaza_l_sPart1 + "<Document xmlns='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03'";
                callaza_l_sPart1 = callaza_l_sPart1 + " xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'";
                callaza_l_sPart1 = callaza_l_sPart1 + " xsi:schemaLocation='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03 pain.001.001.03.xsd'>";
                callaza_l_sPart1 = callaza_l_sPart1 + "</Document>";
                callaza_l_oDoc.LoadXml(callaza_l_sPart1);
                XmlElement callaza_l_Data = callaza_l_oDoc.DocumentElement;
                // Fragments parse each assembled part. Setting InnerXml throws XmlException on
                // malformed markup, and the catch block below handles that.
                XmlDocumentFragment callaza_l_malyDataPart1 = callaza_l_oDoc.CreateDocumentFragment();
                XmlDocumentFragment callaza_l_malyDataPart2 = callaza_l_oDoc.CreateDocumentFragment();
                // document GrpHdr

                callaza_l_sTagNum = DateTime.Now.ToString("yyyyMMdd-HHmmss") + "-" + callaza_l_sCounter;
                // The tag is the current time formatted as yyyyMMdd-HHmmss, a hyphen and the file
                // counter. The message id adds "MS-" before the tag and the add-on version plus
                // "N" after it.
                callaza_l_sPart1 = "<GrpHdr>";
                callaza_l_sMsgId = "MS-" + callaza_l_sTagNum;
                callaza_l_sPart1 += "<MsgId>" + callaza_l_sMsgId + "-" + _sAddonVersionNum + "N</MsgId>";
                // The creation time is local time in ISO form with no offset.
                callaza_l_sCreDtTm = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
                callaza_l_sPart1 += "<CreDtTm>" + callaza_l_sCreDtTm + "</CreDtTm>";
                // NbOfTxs is the row count of the payment query, while CtrlSum comes from the
                // separate sum query.
                callaza_l_sNum15 = callaza_l_dtRecordSet.Rows.Count.ToString();
                callaza_l_sPart1 += "<NbOfTxs>" + callaza_l_sNum15 + "</NbOfTxs>";
                callaza_l_sNum15 = CALLAZA_m_TransformNumberToString(callaza_l_dSumAllAmount, 2);
                callaza_l_sPart1 += "<CtrlSum>" + callaza_l_sNum15 + "</CtrlSum>";
                callaza_l_sPart1 += "<InitgPty>";
                callaza_l_sPart1 += "<Nm>" + callaza_l_sCompanyName + "</Nm>";
                // The postal address is written only when at least one of the three address
                // strings is non-empty. Ctry is then always written, and each of the first two
                // lines only when it is non-empty.
                if ((callaza_l_sCompanyAddress1 + callaza_l_sCompanyAddress2 + callaza_l_sCompanyAddress3) != "")
                {
                    callaza_l_sPart1 += "<PstlAdr>" + "";
                    callaza_l_sPart1 += "<Ctry>" + callaza_l_sCompanyCountry + "</Ctry>";
                    if (callaza_l_sCompanyAddress1 != "")
                    {
                        callaza_l_sPart1 += "<AdrLine>" + callaza_l_sCompanyAddress1 + "</AdrLine>";
                    }
                    if (callaza_l_sCompanyAddress2 != "")
                    {
                        callaza_l_sPart1 += "<AdrLine>" + callaza_l_sCompanyAddress2 + "</AdrLine>";
                    }
                    callaza_l_sPart1 += "</PstlAdr>";
                }
                callaza_l_sPart1 += "<Id>" + "";
                callaza_l_sPart1 += "<OrgId>" + "";
                callaza_l_sPart1 += "<Othr>" + "";
                // Spaces are removed from the additional id, which is then zero-padded on the left
                // and cut to 10 characters. "123 456" becomes "0000123456", while a 12-character
                // value keeps its first 10.
                CALLAZA_m_GetAdminInfo("AdditionalIdNumber", ref callaza_l_sPart2);
                callaza_l_sPart2 = callaza_l_sPart2.Replace(" ", "").PadLeft(10, '0').Substring(0, 10);
                callaza_l_sPart1 += "<Id>" + callaza_l_sPart2 + "</Id>";
                callaza_l_sPart1 += "</Othr>" + "";
                callaza_l_sPart1 += "</OrgId>" + "";
                callaza_l_sPart1 += "</Id>" + "";
                callaza_l_sPart1 += "</InitgPty>" + "";
                callaza_l_sPart1 += "</GrpHdr>";

                // Parsing GrpHdr here rejects a malformed header before the payments are built.
                callaza_l_malyDataPart2.InnerXml = callaza_l_sPart1;

                // document data
                XmlDocumentFragment callaza_l_malyDataPart4 = callaza_l_oDoc.CreateDocumentFragment();
                string callaza_l_sInstrId;
                int callaza_l_iCounter2;
                string callaza_l_sPayInfo1;
                string callaza_l_allDataPart_02 = "";
                Hashtable callaza_l_htBPInfo;
                Hashtable callaza_l_htBPBankInfo;
                DataRow[] callaza_l_drTemp;
                string callaza_l_qqq;
                string callaza_l_sDate;
                string callaza_l_sPayment, callaza_l_qQuot = "\"";
                // Each SEPA row yields one PmtInf block. callaza_l_iCounter numbers the blocks,
                // and callaza_l_iCounter2 restarts at 0 for the payments inside each block.
                foreach (DataRow row in callaza_l_dtRecordSetSepa.Rows)
                {
                    ++callaza_l_iCounter;
                    callaza_l_sPayment = "";
                    callaza_l_sDate = row["DueDate"].ToString();

                    callaza_l_iCounter2 = 0;
                    // Payments are chosen by comparing DueDate as text with the SEPA row's
                    // DueDate, so both queries must render the date the same way. A payment whose
                    // date matches no SEPA row falls into no block.
                    callaza_l_drTemp = callaza_l_dtRecordSet.Select("DueDate='" + callaza_l_sDate + "'");
                    foreach (DataRow rowBABO in callaza_l_drTemp)
                    {

                        ++callaza_l_iCounter2;
                        callaza_l_htBPInfo = CALLAZA_m_GetBPInfo(rowBABO["CardCode"].ToString());
                        callaza_l_htBPBankInfo = CALLAZA_m_GetBPBankInfo(rowBABO);
                        callaza_l_sPart1 = "";
                        callaza_l_sPart1 += "<CdtTrfTxInf>";
                        callaza_l_sPart1 += "<PmtId>";
                        // For the third payment of the second block, the instruction id is
                        // IN-<tag>-2-3.
                        callaza_l_sInstrId = "IN-" + callaza_l_sTagNum + "-" + callaza_l_iCounter + "-" + callaza_l_iCounter2;
                        callaza_l_sPart1 += "<InstrId>" + callaza_l_sInstrId + "</InstrId>";
                        // EndToEndId joins /VS, /SS and /KS. VS and SS are zero-padded to 10 and
                        // KS to 4, and an empty SS or KS leaves only the marker. VarSym 12345 with
                        // no SpecSym and ConsSym 308 gives /VS0000012345/SS/KS0308. Avizo replaces
                        // VarSym as in the text file.
                        callaza_l_qqq = "";
                        if ((rowBABO["Avizo"].ToString()) != "")
                        {
                            callaza_l_qqq = callaza_l_qqq + "/VS" + (rowBABO["Avizo"].ToString()).PadLeft(10, '0').Substring(0, 10);
                        }
                        else
                        {
                            callaza_l_qqq = callaza_l_qqq + "/VS" + (rowBABO["VarSym"].ToString()).PadLeft(10, '0').Substring(0, 10);
                        }
                        if ((rowBABO["SpecSym"].ToString()).Trim() != "")
                        {
                            callaza_l_qqq = callaza_l_qqq + "/SS" + (rowBABO["SpecSym"].ToString()).PadLeft(10, '0').Substring(0, 10);
                        }
                        else
                        {
                            callaza_l_qqq = callaza_l_qqq + "/SS";
                        }
                        if ((rowBABO["ConsSym"].ToString()).Trim() != "")
                        {
                            callaza_l_qqq = callaza_l_qqq + "/KS" + (rowBABO["ConsSym"].ToString()).PadLeft(4, '0').Substring(0, 4);
                        }
                        else
                        {
                            callaza_l_qqq = callaza_l_qqq + "/KS";
                        }

                        callaza_l_sPart1 += "<EndToEndId>" + callaza_l_qqq + "</EndToEndId>";
                        callaza_l_sPart1 += "</PmtId>";
                        callaza_l_sPart1 += "<Amt>";
                        // The currency goes into the Ccy attribute in double quotes. The amount is
                        // parsed and formatted by CALLAZA_m_TransformNumberToString, and its dot
                        // is kept.
                        callaza_l_qqq = (rowBABO["DocCur"].ToString());
                        callaza_l_sPart1 += "<InstdAmt Ccy=" + callaza_l_qQuot + callaza_l_qqq + callaza_l_qQuot + ">";
                        callaza_l_qqq = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(rowBABO["Amount"].ToString()), 2);
                        callaza_l_sPart1 += callaza_l_qqq + "</InstdAmt>";
                        callaza_l_sPart1 += "</Amt>";
                        // Charges is copied unchanged into ChrgBr, not mapped to digits as in the
                        // text file.
                        callaza_l_qqq = (rowBABO["Charges"]).ToString();
                        callaza_l_sPart1 += "<ChrgBr>" + callaza_l_qqq + "</ChrgBr>";
                        callaza_l_sPart1 += "<CdtrAgt>";
                        callaza_l_sPart1 += "<FinInstnId>";
                        // The creditor agent BIC comes from the partner bank data with no
                        // truncation.
                        callaza_l_qqq = (callaza_l_htBPBankInfo["swift"]).ToString();
                        callaza_l_sPart1 += "<BIC>" + callaza_l_qqq + "</BIC>";
                        callaza_l_sPart1 += "</FinInstnId>";
                        callaza_l_sPart1 += "</CdtrAgt>";
                        callaza_l_sPart1 += "<Cdtr>";
                        // The creditor name is processed, cut to 70 characters and then recoded.
                        callaza_l_qqq = (rowBABO["CardName"].ToString());
                        callaza_l_qqq = CALLAZA_m_OcistiRetazecPreXML(callaza_l_qqq);
                        callaza_l_qqq = (callaza_l_qqq.PadRight(callaza_l_iLenghtWholeName, ' ')).Substring(0, callaza_l_iLenghtWholeName).Trim();
                        callaza_l_qqq = CALLAZA_m_PrekodujRetazec(callaza_l_qqq, "", false);
                        callaza_l_sPart1 += "<Nm>" + callaza_l_qqq + "</Nm>";
                        callaza_l_sPart1 += "</Cdtr>";
                        callaza_l_sPart1 += "<CdtrAcct>";
                        callaza_l_sPart1 += "<Id>";
                        // Only spaces are removed from the creditor IBAN.
                        callaza_l_qqq = (rowBABO["IBAN"].ToString()).Replace(" ", "");
                        callaza_l_sPart1 += "<IBAN>" + callaza_l_qqq + "</IBAN>";
                        callaza_l_sPart1 += "</Id>";
                        callaza_l_sPart1 += "</CdtrAcct>";
                        // RmtInf is written only when the processed Pozn text is non-empty.
                        callaza_l_qqq = (rowBABO["Pozn"].ToString());
                        callaza_l_qqq = CALLAZA_m_OcistiRetazecPreXML(callaza_l_qqq);
                        callaza_l_qqq = CALLAZA_m_PrekodujRetazec(callaza_l_qqq, "", false);
                        if (callaza_l_qqq != "")
                        {
                            callaza_l_sPart1 += "<RmtInf>";
                            callaza_l_sPart1 += "<Ustrd>" + callaza_l_qqq + "</Ustrd>";
                            callaza_l_sPart1 += "</RmtInf>";
                        }
                        callaza_l_sPart1 += "</CdtTrfTxInf>";
                        // Each finished transaction is added to the block's payment string, which
                        // is placed after the debtor data.
                        callaza_l_sPayment += callaza_l_sPart1;
                    }
                    //tvorba documenetu data 2,3 - header a telo
                    callaza_l_sPart1 = "<PmtInf>";
                    // The block header uses PM-<tag>-<block number>, payment method TRF, no batch
                    // booking, normal priority and the SEPA service level.
                    callaza_l_sPayInfo1 = "PM-" + callaza_l_sTagNum + "-" + callaza_l_iCounter;
                    callaza_l_sPart1 += "<PmtInfId>" + callaza_l_sPayInfo1 + "</PmtInfId>";
                    callaza_l_sPart1 += "<PmtMtd>TRF</PmtMtd>";
                    callaza_l_sPart1 += "<BtchBookg>false</BtchBookg>";
                    callaza_l_sPart1 += "<PmtTpInf>";
                    callaza_l_sPart1 += "<InstrPrty>NORM</InstrPrty>";
                    callaza_l_sPart1 += "<SvcLvl>";
                    callaza_l_sPart1 += "<Cd>SEPA</Cd>";
                    callaza_l_sPart1 += "</SvcLvl>";
                    callaza_l_sPart1 += "</PmtTpInf>";
                    // The requested execution date is the block's DueDate, converted by
                    // CALLAZA_m_DateToSep with a hyphen separator.
                    callaza_l_sPart2 = CALLAZA_m_DateToSep(callaza_l_sDate, "-");
                    callaza_l_sPart1 += "<ReqdExctnDt>" + callaza_l_sPart2 + "</ReqdExctnDt>";
                    // The debtor name and address repeat the company data prepared for the group
                    // header.
                    callaza_l_sPart1 += "<Dbtr>";
                    callaza_l_sPart1 += "<Nm>" + callaza_l_sCompanyName + "</Nm>";
                    if ((callaza_l_sCompanyAddress1 + callaza_l_sCompanyAddress2 + callaza_l_sCompanyAddress3) != "")
                    {
                        callaza_l_sPart1 += "<PstlAdr>" + "";
                        callaza_l_sPart1 += "<Ctry>" + callaza_l_sCompanyCountry + "</Ctry>";
                        if (callaza_l_sCompanyAddress1 != "")
                        {
                            callaza_l_sPart1 += "<AdrLine>" + callaza_l_sCompanyAddress1 + "</AdrLine>";
                        }
                        if (callaza_l_sCompanyAddress2 != "")
                        {
                            callaza_l_sPart1 += "<AdrLine>" + callaza_l_sCompanyAddress2 + "</AdrLine>";
                        }
                        callaza_l_sPart1 += "</PstlAdr>";
                    }
                    callaza_l_sPart1 += "</Dbtr>";
                    callaza_l_sPart1 += "<DbtrAcct>";
                    callaza_l_sPart1 += "<Id>";
                    // The debtor IBAN and BIC come from the company bank data for the payment
                    // method. The bank name is cut to 70 characters like the creditor name.
                    callaza_l_sPart2 = (callaza_l_htBankInfo["iban"]).ToString();
                    callaza_l_sPart2 = callaza_l_sPart2.Replace(" ", "");
                    callaza_l_sPart1 += "<IBAN>" + callaza_l_sPart2 + "</IBAN>";
                    callaza_l_sPart1 += "</Id>";
                    callaza_l_sPart1 += "</DbtrAcct>";
                    callaza_l_sPart1 += "<DbtrAgt>";
                    callaza_l_sPart1 += "<FinInstnId>";
                    callaza_l_sPart2 = (callaza_l_htBankInfo["swift"]).ToString();
                    callaza_l_sPart1 += "<BIC>" + callaza_l_sPart2 + "</BIC>";
                    callaza_l_sPart2 = (callaza_l_htBankInfo["bankname"]).ToString();
                    callaza_l_sPart2 = CALLAZA_m_OcistiRetazecPreXML(callaza_l_sPart2);
                    callaza_l_sPart2 = (callaza_l_sPart2.PadRight(callaza_l_iLenghtWholeName, ' ')).Substring(0, callaza_l_iLenghtWholeName).Trim();
                    callaza_l_sPart2 = CALLAZA_m_PrekodujRetazec(callaza_l_sPart2, "", false);
                    callaza_l_sPart1 += "<Nm>" + callaza_l_sPart2 + "</Nm>";
                    callaza_l_sPart1 += "</FinInstnId>";
                    callaza_l_sPart1 += "</DbtrAgt>";
                    // The block's transactions follow DbtrAgt inside the same PmtInf.
                    callaza_l_sPart1 += callaza_l_sPayment;
                    callaza_l_sPart1 += "</PmtInf>";
                    callaza_l_allDataPart_02 += callaza_l_sPart1;
                }

                // All blocks are parsed together as one fragment, which may hold several PmtInf
                // roots.
                callaza_l_malyDataPart4.InnerXml = callaza_l_allDataPart_02;

                // create document sepa from header and payments
                string callaza_l_documentDataAll = "";
                // The header and the blocks are wrapped in CstmrCdtTrfInitn and become the content
                // of the Document element.
                callaza_l_documentDataAll = "<CstmrCdtTrfInitn>";
                callaza_l_documentDataAll += callaza_l_malyDataPart2.InnerXml;
                callaza_l_documentDataAll += callaza_l_malyDataPart4.InnerXml;
                callaza_l_documentDataAll += "</CstmrCdtTrfInitn>";
                callaza_l_malyDataPart1.InnerXml = callaza_l_documentDataAll;
                callaza_l_Data.InnerXml = callaza_l_malyDataPart1.InnerXml;
                //create document
                callaza_l_oFile = new XmlTextWriter(callaza_a_sOutputFile, System.Text.Encoding.UTF8);
                // The writer emits indented UTF-8. WriteContentTo writes the parsed declaration
                // and then the root element.
                callaza_l_oFile.Formatting = Formatting.Indented;
                callaza_l_oDoc.WriteContentTo(callaza_l_oFile);
                callaza_l_oFile.Flush();
                callaza_l_oFile.Close();
                // The result becomes true only after the file is flushed and closed.
                callaza_l_bReturn = true;
            }
            catch (System.Exception e)
            {
                // Cleanup matches the text variant. The writer is non-null only if the failure
                // came after the document was fully built.
                if (callaza_l_oFile != null)
                {
                    try
                    {
                        callaza_l_oFile.Close();
                        File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch { }
                }

                try
                {
                    if (callaza_a_sSeries != "")
                    {
                        callaza_l_sSQL = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_l_sSeriesSql);
                        CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);
                    }
                }
                catch { }
                CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
            finally
            {
                // The finally block passes both tables to CALLAZA_m_ReleaseDataTable on success,
                // on error and on early return alike. Either may still be null if an earlier query
                // threw.
                CALLAZA_m_ReleaseDataTable(callaza_l_dtRecordSet);
                CALLAZA_m_ReleaseDataTable(callaza_l_dtRecordSetSepa);
            }
            return (callaza_l_bReturn);
        }
    }
}
