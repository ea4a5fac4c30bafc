/*
 * Builds payment-order export files for one payment series in three text layouts: a tagged block
 * layout written to .SKA, a numbered-record layout written with the caller's extension, and a
 * field-number/value layout written to .IMP. Each builder loads the series' payment rows through
 * the callaza_i_sSelectPLPR_01 template with a grouped flag. If the result is the single ERR
 * column, it shows a localized message box and stops. Otherwise it reserves the next file name
 * through CALLAZA_m_GetNextFileNameDB and streams lines through a StreamWriter, drawing own-bank,
 * partner and company data from helper methods. When an exception is thrown inside a builder, it
 * deletes the partial file, removes the series' BABO data through callaza_i_sSelectDeleteBABO1 and
 * returns false. CALLAZA_m_SqlQuoteEscape doubles quotes in row values spliced into the follow-up
 * query of the tagged layout.
 */
using System;
using System.Data;
using CALLAZA.Base;
using SAPbouiCOM;
using DataTable = System.Data.DataTable;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_Bussiness
    {
        #region CREATING OF FILE
        /// <summary>SKA = Multical</summary>
        private bool CALLAZA_m_CreateFile_MC3_2SK_Z(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength,
            string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            // Builds the tagged-block file for series callaza_a_sSeries and returns true only
            // after the writer is flushed and closed. callaza_a_sOutputFile receives the full path
            // once the file is opened. The early returns for a query error or a failed file-name
            // reservation happen before any file exists, and they skip the BABO cleanup in the
            // catch block.
            bool callaza_l_bRetVal = false;
            callaza_a_sOutputFile = "";

            System.IO.StreamWriter callaza_l_sStreamWriter = null;
            // The extension argument is overwritten here, so this layout always writes .SKA
            // whatever the caller passes; the same value is also handed to
            // CALLAZA_m_GetNextFileNameDB for the name reservation.
            callaza_a_sExt = ".SKA";

            try
            {
                var callaza_l_iCount = 0;

                var callaza_l_dtParameters = new DataTable();
                var callaza_l_dtTemp = new DataTable();

                string callaza_l_sSQLCommand;

                // načítam informácie o záznamoch
                if (callaza_a_bGroupPayments)
                {
                    // The grouped flag is injected as the literal 1 or 0 into
                    // callaza_i_sSelectPLPR_01; the two branches differ only in that digit. Each
                    // row the query returns becomes one payment block below.
                    callaza_l_sSQLCommand = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_l_sSQLCommand = callaza_l_sSQLCommand.Replace("callaza_parameter(Grouped)", "1");
                    callaza_l_dtParameters = base.CALLAZA_m_GetDataTable(callaza_l_sSQLCommand);
                }
                else
                {
                    callaza_l_sSQLCommand = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_l_sSQLCommand = callaza_l_sSQLCommand.Replace("callaza_parameter(Grouped)", "0");
                    callaza_l_dtParameters = base.CALLAZA_m_GetDataTable(callaza_l_sSQLCommand);
                }

                // ak je error
                if (callaza_l_dtParameters != null && callaza_l_dtParameters.Rows.Count == 1 && callaza_l_dtParameters.Columns.Count == 1 && callaza_l_dtParameters.Columns[0].ColumnName == "ERR")
                {
                    // A result of exactly one row and one column named ERR is how the query
                    // reports a failure. The cell holds an error code that CALLAZA_Lang maps to a
                    // text under the CALLAZA_SP key, and the %par1% placeholder in that text
                    // becomes a line break before the message is shown.
                    string callaza_l_sError = callaza_l_dtParameters.Rows[0][0].ToString();
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_sError);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK");
                    return false;
                }

                // generujem meno súboru
                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
                    return false;

                string callaza_l_sCount = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);

                // vytvorím súbor - konvertujem popisy polí
                callaza_l_sStreamWriter = new System.IO.StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, false, System.Text.Encoding.GetEncoding(852));
                // The writer opened just above uses code page 852 with append set to false, so an
                // existing file with the reserved name is overwritten. The output path is
                // published only after the open succeeded.
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;

                // informaje o mojej banke
                var callaza_l_hBankInfo = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod);

                // Takes the first value of the currency query for this payment method. An empty
                // result or the marker ## leaves no such currency set, and the charge-currency
                // line of each block then falls back to the document currency.
                var callaza_l_sDflchg = CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectBankAccountCurr.Replace("callaza_parameter", callaza_a_sPayMethCod));

                // popis
                string callaza_l_sLine;
                string callaza_l_sAux;

                string callaza_l_sCompanyStreet = "";
                string callaza_l_sCompanyCity = "";
                string callaza_l_sCompanyZipCode = "";
                CALLAZA_m_GetCompanyAddresses(out callaza_l_sCompanyStreet, out callaza_l_sCompanyCity, out callaza_l_sCompanyZipCode);

                // Each address part is uppercased, cut to at most 35 characters and trimmed, so
                // 'Main street 5   ' becomes 'MAIN STREET 5'. An empty part stays empty, and its
                // line is then left out of the header and of every payer section.
                callaza_l_sCompanyStreet = callaza_l_sCompanyStreet.ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();
                callaza_l_sCompanyCity = callaza_l_sCompanyCity.ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();
                callaza_l_sCompanyZipCode = callaza_l_sCompanyZipCode.ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();

                callaza_l_sSQLCommand = callaza_i_sSelectMC3_2_03.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                // Single value from callaza_i_sSelectMC3_2_03 for the series. It is printed as the
                // total in the :02: header line and is not recomputed from the rows written below.
                string callaza_l_sDocTotal = CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSQLCommand);

                string callaza_l_sRemark = "";

                // The file starts with one empty line before the :01: tag.
                callaza_l_sStreamWriter.WriteLine("");

                callaza_l_sLine = ":01:";
                // Like every line of this layout, the tag passes through CALLAZA_m_PrekodujRetazec
                // with an empty second argument and false before being written.
                callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

                callaza_l_sLine = ":02:";
                // The total is formatted with two decimals, the dot is swapped for a comma, and
                // the result is padded to 17 characters. If the formatter yields 1234.50, the
                // field becomes '1234,50' followed by ten spaces; longer values are not cut.
                callaza_l_sAux = (CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_l_sDocTotal), 2, false)).Replace(".", ",").PadRight(17, ' ');
                callaza_l_sLine += callaza_l_sAux;
                callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

                callaza_l_sLine = ":03:";
                // Number of payment blocks, equal to the row count of the series query,
                // zero-padded to five digits: 12 rows give 00012. With grouping on, it counts the
                // grouped rows that the query returns.
                callaza_l_sAux = callaza_l_dtParameters.Rows.Count.ToString().PadLeft(5, '0');
                callaza_l_sLine += callaza_l_sAux;
                callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

                callaza_l_sLine = ":04:";
                // Own SWIFT code, uppercased. Up to eight characters it is space-padded to eight,
                // otherwise to eleven, so a six-character code gains two spaces and a
                // ten-character code one. Codes over eleven characters pass unchanged.
                callaza_l_sAux = callaza_l_hBankInfo["swift"].ToString().ToUpper();
                if (callaza_l_sAux.Length <= 8)
                    callaza_l_sAux = callaza_l_sAux.PadRight(8, ' ');
                else
                    callaza_l_sAux = callaza_l_sAux.PadRight(11, ' ');
                callaza_l_sLine += callaza_l_sAux;
                callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

                callaza_l_sLine = ":05:";
                // CALLAZA_m_GetAdminInfo fills callaza_l_sAux through ref with the company name,
                // which is then capped at 35 characters the same way as the address parts.
                CALLAZA_m_GetAdminInfo("CompanyName", ref callaza_l_sAux);
                callaza_l_sAux = callaza_l_sAux.ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();
                callaza_l_sLine += callaza_l_sAux;
                callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

                if (callaza_l_sCompanyStreet != "")
                {
                    // Address lines carry no tag; they follow the :05: line as continuation lines
                    // in street, city, zip order.
                    callaza_l_sLine = callaza_l_sCompanyStreet;
                    callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));
                }
                if (callaza_l_sCompanyCity != "")
                {
                    callaza_l_sLine = callaza_l_sCompanyCity;
                    callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));
                }
                if (callaza_l_sCompanyZipCode != "")
                {
                    callaza_l_sLine = callaza_l_sCompanyZipCode;
                    callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));
                }

                callaza_l_sLine = ":07:";
                // The :07: line repeats the reserved file name together with its .SKA extension.
                callaza_l_sAux = callaza_a_sFileName + callaza_a_sExt;
                callaza_l_sLine += callaza_l_sAux;
                callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

                // pre všetky doklady zišťujem potrebné údaje
                foreach (DataRow callaza_l_drDoc in callaza_l_dtParameters.Rows)
                {
                    // One-based index of the row. The first block opens without a separator, and
                    // the last block is detected by comparing this index with the row count.
                    // Partner data is looked up by the row's CardCode, and the partner bank data
                    // from the whole row.
                    callaza_l_iCount++;

                    // informaje o partnerovi
                    var callaza_l_hBPInfo = CALLAZA_m_GetBPInfo(callaza_l_drDoc["CardCode"].ToString());

                    // informácie o banke partnera
                    var callaza_l_hBPBankInfo = CALLAZA_m_GetBPBankInfo(callaza_l_drDoc);

                    // spustenie zaznamu
                    if (callaza_l_iCount == 1)
                        callaza_l_sLine = "";
                    else
                        callaza_l_sLine = "-}$";
                    // Every block after the first starts with -}$ on the same line, which closes
                    // the previous block. The final block is closed separately by the -} line
                    // after its last field.
                    callaza_l_sLine += "{1:F01";

                    // Own bank code, zero-padded on the left and cut to its first four characters:
                    // 75 becomes 0075 and 12345 becomes 1234. The literal parts around it are the
                    // same for every block.
                    callaza_l_sAux = callaza_l_hBankInfo["bankcode"].ToString().PadLeft(4, '0').Substring(0, 4);
                    callaza_l_sLine += callaza_l_sAux;
                    callaza_l_sLine += "XXXXAXXX";
                    callaza_l_sLine += "0001";
                    callaza_l_sLine += "000001}";

                    // The second header part identifies the partner bank through its SWIFT code.
                    callaza_l_sLine += "{2:I100";

                    // The partner SWIFT code is turned into twelve characters. Up to eight
                    // characters it is X-padded to eight and AXXX is appended; longer codes are
                    // X-padded to eleven, and A is inserted after the eighth character. ABCD
                    // becomes ABCDXXXXAXXX, and ABCDEFGH123 becomes ABCDEFGHA123. Anything past
                    // the eleventh character is dropped.
                    callaza_l_sAux = callaza_l_hBPBankInfo["swift"].ToString().ToUpper();
                    if (callaza_l_sAux.Length <= 8)
                        callaza_l_sAux = callaza_l_sAux.PadRight(8, 'X') + "AXXX";
                    else
                    {
                        callaza_l_sAux = callaza_l_sAux.PadRight(11, 'X');
                        callaza_l_sAux = callaza_l_sAux.Substring(0, 8) + "A" + callaza_l_sAux.Substring(8, 3);
                    }
                    callaza_l_sLine += callaza_l_sAux;

                    // The header closes and {4: opens the text block on the same written line; the
                    // tagged fields below then follow on separate lines.
                    callaza_l_sLine += "N";
                    callaza_l_sLine += "1}";
                    callaza_l_sLine += "{4:";
                    callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

                    callaza_l_sLine = ":20:";
                    // Avizo is fixed to exactly 16 characters, space-padded or cut.
                    callaza_l_sAux = callaza_l_drDoc["Avizo"].ToString().PadRight(16, ' ').Substring(0, 16);
                    callaza_l_sLine += callaza_l_sAux;
                    callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

                    callaza_l_sLine = ":32A:";
                    callaza_l_sAux = callaza_l_drDoc["DueDate"].ToString(); // yyyyMMdd
                    // Keeps characters 2 to 7 of the stored yyyyMMdd due date, giving yyMMdd. A
                    // value shorter than eight characters throws and ends in the catch block.
                    callaza_l_sAux = callaza_l_sAux.Substring(2, 2) + callaza_l_sAux.Substring(4, 2) + callaza_l_sAux.Substring(6, 2);
                    callaza_l_sLine += callaza_l_sAux;
                    // Currency is uppercased and fixed to three characters. It is directly
                    // followed by the amount with a comma decimal separator and no padding.
                    callaza_l_sAux = callaza_l_drDoc["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3).ToUpper();
                    callaza_l_sLine += callaza_l_sAux;
                    callaza_l_sAux = (CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_l_drDoc["Amount"].ToString()), 2, false)).Replace(".", ",");
                    callaza_l_sLine += callaza_l_sAux;
                    callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

                    // plátca
                    callaza_l_sLine = ":50:";
                    // The payer section repeats the company name and the same trimmed address
                    // lines as the file header, in every block.
                    CALLAZA_m_GetAdminInfo("CompanyName", ref callaza_l_sAux);
                    callaza_l_sAux = callaza_l_sAux.ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();
                    callaza_l_sLine += callaza_l_sAux;
                    callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

                    if (callaza_l_sCompanyStreet != "")
                    {
                        callaza_l_sLine = callaza_l_sCompanyStreet;
                        callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));
                    }
                    if (callaza_l_sCompanyCity != "")
                    {
                        callaza_l_sLine = callaza_l_sCompanyCity;
                        callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));
                    }
                    if (callaza_l_sCompanyZipCode != "")
                    {
                        callaza_l_sLine = callaza_l_sCompanyZipCode;
                        callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));
                    }

                    callaza_l_sLine = ":52D:";
                    // The own account is split into prefix and number. The prefix is zero-padded
                    // to six and the number to ten digits, each keeping its leftmost digits if
                    // longer, giving 16 digits: prefix 19 with number 123456 gives
                    // 0000190000123456.
                    callaza_l_sAux = CALLAZA_m_GetPrefixOnlyFromAccount(callaza_l_hBankInfo["account"].ToString()).PadLeft(6, '0').Substring(0, 6);
                    callaza_l_sLine += callaza_l_sAux;
                    callaza_l_sAux = CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_hBankInfo["account"].ToString()).PadLeft(10, '0').Substring(0, 10);
                    callaza_l_sLine += callaza_l_sAux;
                    callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

                    // provízie
                    if (callaza_l_drDoc["Charges"].ToString() == "BN2")
                        callaza_l_sLine = "0000000000000000";
                    else
                    {
                        // For charge code BN2 the charge-account line is sixteen zeros. Any other
                        // code repeats the own 16-digit account, built the same way as in :52D:.
                        callaza_l_sAux = CALLAZA_m_GetPrefixOnlyFromAccount(callaza_l_hBankInfo["account"].ToString()).PadLeft(6, '0').Substring(0, 6);
                        callaza_l_sLine = callaza_l_sAux;
                        callaza_l_sAux = CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_hBankInfo["account"].ToString()).PadLeft(10, '0').Substring(0, 10);
                        callaza_l_sLine += callaza_l_sAux;
                    }
                    callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

                    if (callaza_l_sDflchg != "" && callaza_l_sDflchg != "##")
                        callaza_l_sAux = callaza_l_sDflchg.PadRight(3, ' ').Substring(0, 3).ToUpper();
                    else
                        callaza_l_sAux = callaza_l_drDoc["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3).ToUpper();
                    // The line holds two three-character currency fields separated by a space. The
                    // first is the currency from callaza_l_sDflchg when set, else DocCur. The
                    // second is blank for BN2 and otherwise the same choice. With no default
                    // currency, DocCur usd and charges SHA, the line is 'USD USD'; with BN2 it is
                    // 'USD' followed by four spaces.
                    callaza_l_sLine = callaza_l_sAux + " ";

                    if (callaza_l_drDoc["Charges"].ToString() == "BN2")
                        callaza_l_sAux = "   ";
                    else if (callaza_l_sDflchg != "" && callaza_l_sDflchg != "##")
                        callaza_l_sAux = callaza_l_sDflchg.PadRight(3, ' ').Substring(0, 3).ToUpper();
                    else
                        callaza_l_sAux = callaza_l_drDoc["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3).ToUpper();
                    callaza_l_sLine += callaza_l_sAux;
                    callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

                    // beneficiary bank
                    if (callaza_l_drDoc["ConsSym"].ToString() != "")
                        callaza_l_sLine = callaza_l_drDoc["ConsSym"].ToString().PadLeft(4, '0').Substring(1, 3) + " ";
                    else
                        callaza_l_sLine = "120 ";
                    // The line begins with a three-digit code: ConsSym zero-padded to four digits
                    // with its first digit dropped, so 308 gives 308, 5 gives 005 and 1234 gives
                    // 234. An empty ConsSym gives the fixed 120. After it come the partner's
                    // country code and its bank's country code, each two uppercase characters,
                    // separated by spaces.
                    callaza_l_sAux = callaza_l_hBPInfo["countrycode"].ToString().PadRight(2, ' ').Substring(0, 2).ToUpper();
                    callaza_l_sLine = callaza_l_sLine + callaza_l_sAux + " ";
                    callaza_l_sAux = callaza_l_hBPBankInfo["countrycode"].ToString().PadRight(2, ' ').Substring(0, 2).ToUpper();
                    callaza_l_sLine += callaza_l_sAux;
                    callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

                    callaza_l_sLine = ":57A:";
                    // The :57A: form uses the partner SWIFT with space padding to eight or eleven
                    // characters, unlike the X padding of the header part.
                    callaza_l_sAux = callaza_l_hBPBankInfo["swift"].ToString().ToUpper();
                    if (callaza_l_sAux.Length <= 8)
                        callaza_l_sAux = callaza_l_sAux.PadRight(8, ' ');
                    else
                        callaza_l_sAux = callaza_l_sAux.PadRight(11, ' ');
                    callaza_l_sLine += callaza_l_sAux;
                    callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

                    callaza_l_sLine = ":57D:";
                    // A bank name longer than 35 characters is split after the 35th. The tagged
                    // line gets the first 35, and the rest goes uncut onto the next line, so a
                    // 50-character name gives lines of 35 and 15 characters. Shorter names stay on
                    // the tagged line.
                    callaza_l_sAux = callaza_l_hBPBankInfo["name"].ToString().ToUpper();
                    if (callaza_l_sAux.Length > 35)
                    {
                        callaza_l_sLine += callaza_l_sAux.Substring(0, 35);
                        callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

                        callaza_l_sLine = callaza_l_sAux.Substring(35);
                    }
                    else
                        callaza_l_sLine += callaza_l_sAux;
                    callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));
                    // Street and city of the partner bank are capped at 35 characters. Each is
                    // written as an untagged line only when it is non-empty after trimming.
                    callaza_l_sAux = callaza_l_hBPBankInfo["street"].ToString().PadRight(35, ' ').Substring(0, 35).Trim().ToUpper();
                    if (callaza_l_sAux.Length > 0)
                    {
                        callaza_l_sLine = callaza_l_sAux;
                        callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));
                    }
                    callaza_l_sAux = callaza_l_hBPBankInfo["city"].ToString().PadRight(35, ' ').Substring(0, 35).Trim().ToUpper();
                    if (callaza_l_sAux.Length > 0)
                    {
                        callaza_l_sLine = callaza_l_sAux;
                        callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));
                    }

                    callaza_l_sLine = ":59:";
                    callaza_l_sLine += "/";
                    // The IBAN is written after a slash, with all spaces removed and uppercased.
                    callaza_l_sAux = callaza_l_drDoc["IBAN"].ToString().Replace(" ", "").ToUpper();
                    callaza_l_sLine += callaza_l_sAux;
                    callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

                    // The partner name is split over two lines the same way as the bank name, but
                    // its first line carries no tag. Street and city follow under the same
                    // 35-character, skip-if-empty rule.
                    callaza_l_sAux = callaza_l_hBPInfo["name"].ToString().ToUpper();
                    if (callaza_l_sAux.Length > 35)
                    {
                        callaza_l_sLine = callaza_l_sAux.Substring(0, 35);
                        callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));
                        callaza_l_sLine = callaza_l_sAux.Substring(35);
                    }
                    else
                        callaza_l_sLine = callaza_l_sAux;
                    callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

                    callaza_l_sAux = callaza_l_hBPInfo["street"].ToString().PadRight(35, ' ').Substring(0, 35).Trim().ToUpper();
                    if (callaza_l_sAux.Length > 0)
                    {
                        callaza_l_sLine = callaza_l_sAux;
                        callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));
                    }
                    callaza_l_sAux = callaza_l_hBPInfo["city"].ToString().PadRight(35, ' ').Substring(0, 35).Trim().ToUpper();
                    if (callaza_l_sAux.Length > 0)
                    {
                        callaza_l_sLine = callaza_l_sAux;
                        callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));
                    }

                    // remittance information
                    callaza_l_sLine = ":70:";

                    // With grouping on, the :70: text lists the VarSym of every payment merged
                    // into this row. A second query reads them, keyed on the row's due date, IBAN,
                    // account, bank code, partner, currency and charges. With only one such
                    // payment, or with grouping off, the text is the row's own VarSym.
                    if (callaza_a_bGroupPayments)
                    {
                        var callaza_l_iCount1 = 0;
                        callaza_l_sAux = "";

                        callaza_l_sSQLCommand = callaza_i_sSelectMC3_2_04.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                        // Row values pass through CALLAZA_m_SqlQuoteEscape before being spliced
                        // into the quoted placeholders, so a partner name containing an apostrophe
                        // keeps the SQL literal intact.
                        callaza_l_sSQLCommand = callaza_l_sSQLCommand.Replace("callaza_parameter(DueDate)", CALLAZA_m_SqlQuoteEscape(callaza_l_drDoc["DueDate"].ToString()));
                        callaza_l_sSQLCommand = callaza_l_sSQLCommand.Replace("callaza_parameter(IBAN)", CALLAZA_m_SqlQuoteEscape(callaza_l_drDoc["IBAN"].ToString()));
                        callaza_l_sSQLCommand = callaza_l_sSQLCommand.Replace("callaza_parameter(Account)", CALLAZA_m_SqlQuoteEscape(callaza_l_drDoc["Account"].ToString()));
                        callaza_l_sSQLCommand = callaza_l_sSQLCommand.Replace("callaza_parameter(BankCode)", CALLAZA_m_SqlQuoteEscape(callaza_l_drDoc["BankCode"].ToString()));
                        callaza_l_sSQLCommand = callaza_l_sSQLCommand.Replace("callaza_parameter(CardName)", CALLAZA_m_SqlQuoteEscape(callaza_l_drDoc["CardName"].ToString()));
                        callaza_l_sSQLCommand = callaza_l_sSQLCommand.Replace("callaza_parameter(CardCode)", CALLAZA_m_SqlQuoteEscape(callaza_l_drDoc["CardCode"].ToString()));
                        callaza_l_sSQLCommand = callaza_l_sSQLCommand.Replace("callaza_parameter(DocCur)", CALLAZA_m_SqlQuoteEscape(callaza_l_drDoc["DocCur"].ToString()));
                        callaza_l_sSQLCommand = callaza_l_sSQLCommand.Replace("callaza_parameter(Charges)", CALLAZA_m_SqlQuoteEscape(callaza_l_drDoc["Charges"].ToString()));
                        callaza_l_dtTemp = base.CALLAZA_m_GetDataTable(callaza_l_sSQLCommand);

                        // Remarks are packed into segments of at most 35 characters, each VarSym
                        // followed by a semicolon, and at most four lines are written. The first
                        // line carries the :70: prefix; later lines carry none.
                        if (callaza_l_dtTemp.Rows.Count > 1)
                        {
                            foreach (DataRow callaza_l_drTemp in callaza_l_dtTemp.Rows)
                            {
                                // After four written lines the loop stops. The pending segment is
                                // then dropped as well, because the tail write below also requires
                                // fewer than four lines. With 10-character symbols each line holds
                                // three, so at most twelve symbols appear.
                                if (callaza_l_iCount1 >= 4)
                                    break;
                                callaza_l_sRemark = callaza_l_drTemp["VarSym"].ToString().Trim();

                                // A remark fits, with its semicolon, when the segment is shorter
                                // than 35 minus the remark's length. When the segment is exactly
                                // that long, the remark is appended without a semicolon, filling
                                // all 35 characters, and the next remark flushes the line. With
                                // 10-character symbols, segments of 0, 11 and 22 characters accept
                                // one more; at 33 the line is written and a new segment starts.
                                if (callaza_l_sAux.Length < 35 - callaza_l_sRemark.Length)
                                {
                                    callaza_l_sAux = callaza_l_sAux + callaza_l_sRemark + ";";
                                }
                                else if (callaza_l_sAux.Length == 35 - callaza_l_sRemark.Length)
                                    callaza_l_sAux = callaza_l_sAux + callaza_l_sRemark;
                                else
                                {
                                    // A flush writes the current segment, counts the line and
                                    // starts the next segment with the remark that did not fit.
                                    // Clearing callaza_l_sLine drops the tag for the following
                                    // lines.
                                    callaza_l_sLine += callaza_l_sAux;
                                    callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));
                                    callaza_l_iCount1++;
                                    callaza_l_sLine = "";
                                    callaza_l_sAux = callaza_l_sRemark + ";";
                                }
                            }

                            // The last partial segment is written only while the four-line limit
                            // has not been reached.
                            if (callaza_l_iCount1 < 4 && callaza_l_sAux != "")
                            {
                                callaza_l_sLine += callaza_l_sAux;
                                callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));
                            }
                        }
                        else
                        {
                            callaza_l_sRemark = callaza_l_drDoc["VarSym"].ToString().Trim();
                            callaza_l_sLine += callaza_l_sRemark;
                            callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));
                        }
                    }
                    else
                    {
                        callaza_l_sRemark = callaza_l_drDoc["VarSym"].ToString().Trim();
                        callaza_l_sLine += callaza_l_sRemark;
                        callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));
                    }

                    callaza_l_sLine = ":71A:";
                    // The charge code is repeated as three uppercase characters, space-padded or
                    // cut.
                    callaza_l_sAux = callaza_l_drDoc["Charges"].ToString().PadRight(3, ' ').Substring(0, 3).ToUpper();
                    callaza_l_sLine += callaza_l_sAux;
                    callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

                    callaza_l_sLine = ":72:";
                    // Fixed literal value for :72:, the same for every block.
                    callaza_l_sAux = "01 00 00 00";
                    callaza_l_sLine += callaza_l_sAux;
                    callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

                    // Writes a line of 35 spaces; padding an empty string leaves nothing for the
                    // cut and the uppercasing to change.
                    callaza_l_sAux = "".PadRight(35, ' ').Substring(0, 35).ToUpper();
                    callaza_l_sLine = callaza_l_sAux;
                    callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

                    if (callaza_l_drDoc["Pozn"].ToString() != "")
                        callaza_l_sAux = callaza_l_drDoc["Pozn"].ToString().PadRight(35, ' ');
                    else
                        callaza_l_sAux = callaza_l_drDoc["VarSym"].ToString().PadRight(35, ' ');
                    // The last text line is Pozn when present, else VarSym. It is padded to 35
                    // characters but not cut, so longer text is written whole.
                    callaza_l_sLine = callaza_l_sAux;
                    callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

                    // After the last row the final block is closed with -}. With no rows no block
                    // is opened, and the file ends after the header lines.
                    if (callaza_l_iCount == callaza_l_dtParameters.Rows.Count)
                    {
                        callaza_l_sLine = "-}";
                        callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));
                    }
                }

                // uzatvorim súbor
                callaza_l_sStreamWriter.Flush();
                // Reaching this point is the only way the result becomes true. The writer is
                // closed here on success and in the catch block on failure.
                callaza_l_sStreamWriter.Close();

                callaza_l_bRetVal = true;
            }
            catch (Exception callaza_l_oException)
            {
                // ak bol otvoreny subor - zavriem ho
                if (callaza_l_sStreamWriter != null)
                {
                    // On failure the partial file is closed and deleted, and errors during that
                    // step are ignored. callaza_a_sOutputFile is reassigned to the deleted path,
                    // so only the return value tells callers whether a file exists.
                    try { callaza_l_sStreamWriter.Close(); System.IO.File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt); }
                    catch { }
                }

                // odstránim BABO, aby ostal kláves voľný
                try
                {
                    // The BABO data for the series is deleted through
                    // callaza_i_sSelectDeleteBABO1, but only when a series is given. A failure
                    // here is swallowed, so the exception message below is still shown.
                    if (callaza_a_sSeries != "")
                    {
                        String callaza_l_sSql;
                        callaza_l_sSql = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        base.CALLAZA_m_ExecSQLCommand(callaza_l_sSql);
                    }
                }
                catch { }

                // Shows the exception text and returns false, because the result flag was never
                // set.
                CALLAZA_p_SboApplication.MessageBox(callaza_l_oException.Message, 1);
                return callaza_l_bRetVal;
            }

            return callaza_l_bRetVal;
        }

        /// <summary>ABO = ISP</summary>
        private bool CALLAZA_m_CreateFile_ABO_T(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength,
            string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            // Builds the numbered-record layout: a file header, a block header, and then, for each
            // row of callaza_i_sSelectABO_03, a debtor header, every matching payment line from
            // callaza_i_sSelectPLPR_01 and a closing line. Unlike the other two builders, it keeps
            // the extension passed in, writes with Encoding.Default and sends no line through
            // CALLAZA_m_PrekodujRetazec.
            bool callaza_l_bRetVal = false;
            callaza_a_sOutputFile = "";

            System.IO.StreamWriter callaza_l_sStreamWriter = null;

            try
            {
                var callaza_l_iCount = 0;

                var callaza_l_dtDoc = new DataTable();
                var callaza_l_dtParameters = new DataTable();

                string callaza_l_sSQLCommand;

                // Both branches load the same two queries and differ only in the grouped flag of
                // the payment query; the ABO_03 query has no grouped placeholder.
                if (callaza_a_bGroupPayments)
                {
                    // informácie o dokladoch
                    callaza_l_sSQLCommand = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_l_sSQLCommand = callaza_l_sSQLCommand.Replace("callaza_parameter(Grouped)", "1");
                    callaza_l_dtParameters = base.CALLAZA_m_GetDataTable(callaza_l_sSQLCommand);

                    callaza_l_sSQLCommand = callaza_i_sSelectABO_03.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_l_dtDoc = base.CALLAZA_m_GetDataTable(callaza_l_sSQLCommand);
                }
                else
                {
                    // informácie o dokladoch
                    callaza_l_sSQLCommand = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_l_sSQLCommand = callaza_l_sSQLCommand.Replace("callaza_parameter(Grouped)", "0");
                    callaza_l_dtParameters = base.CALLAZA_m_GetDataTable(callaza_l_sSQLCommand);

                    callaza_l_sSQLCommand = callaza_i_sSelectABO_03.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_l_dtDoc = base.CALLAZA_m_GetDataTable(callaza_l_sSQLCommand);
                }

                // ak je error
                if (callaza_l_dtParameters != null && callaza_l_dtParameters.Rows.Count == 1 && callaza_l_dtParameters.Columns.Count == 1 && callaza_l_dtParameters.Columns[0].ColumnName == "ERR")
                {
                    // Same ERR-column check as in the .SKA builder, applied to the payment query.
                    string callaza_l_sError = callaza_l_dtParameters.Rows[0][0].ToString();
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_sError);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK");
                    return false;
                }

                // generujem meno súboru
                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
                    return false;

                // The counter is the last callaza_a_iLength characters of the reserved name. With
                // name PAY0007 and length 4 it is 0007, which is later written as 0007000 in the
                // block header.
                string callaza_l_sCount = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);

                // vytvorím súbor
                callaza_l_sStreamWriter = new System.IO.StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, false, System.Text.Encoding.Default);
                // The path is published once the writer above has opened the file with
                // Encoding.Default, overwriting any existing file of that name.
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;

                // informaje o mojej banke
                var callaza_l_hBankInfo = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod);

                // popis
                string callaza_l_sLine;
                string callaza_l_sAux;

                // header bloku
                callaza_l_sLine = "UHL1";
                // Today's date from CALLAZA_m_GetCurrentDateForSQL is sliced at characters 6-7,
                // 4-5 and 2-3. This turns an eight-character yyyyMMdd value into ddMMyy.
                callaza_l_sAux = CALLAZA_m_GetCurrentDateForSQL();
                callaza_l_sAux = callaza_l_sAux.Substring(6, 2) + callaza_l_sAux.Substring(4, 2) + callaza_l_sAux.Substring(2, 2);
                callaza_l_sLine += callaza_l_sAux;
                CALLAZA_m_GetAdminInfo("CompanyName", ref callaza_l_sAux);
                // The company name is fixed to 20 characters and uppercased, and then every @ is
                // removed. A name containing @ therefore ends up shorter than 20 characters and
                // shifts the following fields left.
                callaza_l_sAux = callaza_l_sAux.PadRight(20, ' ').Substring(0, 20).ToUpper().Replace("@", "");
                callaza_l_sLine += callaza_l_sAux;
                CALLAZA_m_GetAdminInfo("AdditionalIdNumber", ref callaza_l_sAux);
                // AdditionalIdNumber is trimmed, zero-padded on the left to ten digits and cut to
                // its first ten: 12345678 becomes 0012345678.
                callaza_l_sAux = callaza_l_sAux.Trim().PadLeft(10, '0').Substring(0, 10);
                callaza_l_sLine += callaza_l_sAux;
                // Fixed literal fields close the header, and both six-character date slots stay
                // all zeros.
                callaza_l_sLine += "001";
                callaza_l_sLine += "999";
                callaza_l_sLine += "000000"; // datum splatnosti
                callaza_l_sLine += "000000";
                callaza_l_sLine = callaza_l_sLine ?? "";
                callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);
                callaza_l_iCount++;

                // header výplatnej pokladnice
                callaza_l_sLine = "1";
                // Block header of the form '1 1501 <counter>000 <bank code>', where the bank code
                // is the own bank code zero-padded and cut to four characters. Counter 0007 with
                // bank code 75 gives '1 1501 0007000 0075'.
                callaza_l_sLine += " ";
                callaza_l_sLine += "1501";
                callaza_l_sLine += " ";
                callaza_l_sAux = callaza_l_sCount + "000";
                callaza_l_sLine += callaza_l_sAux;
                callaza_l_sLine += " ";
                callaza_l_sAux = callaza_l_hBankInfo["bankcode"].ToString().PadLeft(4, '0').Substring(0, 4);
                callaza_l_sLine += callaza_l_sAux;
                callaza_l_sLine = callaza_l_sLine ?? "";
                callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);
                callaza_l_iCount++;

                // pre všetky doklady zišťujem potrebné údaje
                foreach (DataRow callaza_l_drDoc in callaza_l_dtDoc.Rows)
                {
                    // dátum splatnosti vo formáte ddMMyy
                    callaza_l_sAux = callaza_l_drDoc["DueDate"].ToString(); // je ulozeny vo formate yyyyMMdd
                    // The due date is reordered from the stored yyyyMMdd to ddMMyy for the debtor
                    // header.
                    string callaza_l_sDueDate = callaza_l_sAux.Substring(6, 2) + callaza_l_sAux.Substring(4, 2) + callaza_l_sAux.Substring(2, 2);

                    // čiastka bez des. znaku
                    string callaza_l_sAmount = (CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_l_drDoc["Amount"].ToString()), 2, false)).Replace(".", "");

                    // header jednotlivých rozpisov / header dlžníka
                    callaza_l_sLine = "2";
                    // Debtor header '2 <own account> <amount> <ddMMyy>'. The own account is
                    // written as stored, and the amount is the two-decimal string with its dot
                    // removed, so 1234.50 gives 123450.
                    callaza_l_sLine += " ";
                    callaza_l_sAux = callaza_l_hBankInfo["account"].ToString();
                    callaza_l_sLine += callaza_l_sAux;
                    callaza_l_sLine += " ";
                    callaza_l_sLine += callaza_l_sAmount;
                    callaza_l_sLine += " ";
                    callaza_l_sLine += callaza_l_sDueDate;
                    callaza_l_sLine = callaza_l_sLine ?? "";
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);
                    callaza_l_iCount++;

                    // Every payment row whose DueDate equals this row's DueDate is listed under
                    // it. Both branches of the flag test compare only the due date, so each ABO_03
                    // row collects all payments with that date.
                    foreach (DataRow callaza_l_drParam in callaza_l_dtParameters.Rows)
                    {
                        bool callaza_l_bCount = false;

                        if (callaza_a_bGroupPayments)
                            callaza_l_bCount = (callaza_l_drParam["DueDate"].ToString() == callaza_l_drDoc["DueDate"].ToString());
                        else
                            callaza_l_bCount = (callaza_l_drParam["DueDate"].ToString() == callaza_l_drDoc["DueDate"].ToString());

                        if (callaza_l_bCount)
                        {
                            // čiastka para na hlavičke doklady platby
                            callaza_l_sLine = "";
                            // Payment line '<account> <amount> <reference> <bank+constant>
                            // <specific> <text>', with single spaces between fields. The account
                            // is written as stored, and the amount without its decimal dot.
                            callaza_l_sAux = callaza_l_drParam["Account"].ToString();
                            callaza_l_sLine += callaza_l_sAux;
                            callaza_l_sLine += " ";
                            callaza_l_sAux = (CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_l_drParam["Amount"].ToString()), 2, false)).Replace(".", "");
                            callaza_l_sLine += callaza_l_sAux;
                            callaza_l_sLine += " ";
                            if (callaza_l_drParam["Avizo"].ToString() != "")
                                callaza_l_sAux = callaza_l_drParam["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
                            else
                                callaza_l_sAux = callaza_l_drParam["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                            // The reference is Avizo when present, else VarSym, zero-padded on the
                            // left to ten and cut to its first ten characters.
                            callaza_l_sLine += callaza_l_sAux;
                            callaza_l_sLine += " ";
                            callaza_l_sAux = "00";
                            // Ten-digit field: 00, then the bank code from
                            // CALLAZA_m_GetPureBankCode fixed to four digits, then ConsSym fixed
                            // to four. Bank code 1234 with ConsSym 308 gives 0012340308.
                            callaza_l_sAux += CALLAZA_m_GetPureBankCode(callaza_l_drParam["BankCode"].ToString()).PadLeft(4, '0').Substring(0, 4);
                            callaza_l_sAux += callaza_l_drParam["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4);
                            callaza_l_sLine += callaza_l_sAux;
                            callaza_l_sLine += " ";
                            // SpecSym is zero-padded to ten and cut to its first ten characters.
                            callaza_l_sAux = callaza_l_drParam["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                            callaza_l_sLine += callaza_l_sAux;
                            callaza_l_sLine += " ";
                            if (callaza_l_drParam["Pozn"].ToString() != "")
                                callaza_l_sAux = callaza_l_drParam["Pozn"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                            else
                                callaza_l_sAux = callaza_l_drParam["CardName"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                            // The text field is Pozn when present, else the partner name, capped
                            // at 35 characters and trimmed. It ends the payment line.
                            callaza_l_sLine += callaza_l_sAux;
                            callaza_l_sLine = callaza_l_sLine ?? "";
                            callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);
                            callaza_l_iCount++;
                        }
                    }

                    // hlavička ukončenia dlžníka
                    callaza_l_sLine = "3";
                    // Each debtor group ends with the line '3 +'; after all groups the block ends
                    // with '5 +'.
                    callaza_l_sLine += " ";
                    callaza_l_sLine += "+";
                    callaza_l_sLine = callaza_l_sLine ?? "";
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);
                    callaza_l_iCount++;
                }

                // uzavretie bloku
                callaza_l_sLine = "5";
                callaza_l_sLine += " ";
                callaza_l_sLine += "+";
                callaza_l_sLine = callaza_l_sLine ?? "";
                callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);
                callaza_l_iCount++;

                // uzatvorim súbor
                callaza_l_sStreamWriter.Flush();
                callaza_l_sStreamWriter.Close();

                // As in the .SKA builder, true is set only after the stream closes, and the catch
                // path below repeats that builder's cleanup of the file and the BABO data.
                callaza_l_bRetVal = true;
            }
            catch (Exception callaza_l_oException)
            {
                // ak bol otvoreny subor - zavriem ho
                if (callaza_l_sStreamWriter != null)
                {
                    try { callaza_l_sStreamWriter.Close(); System.IO.File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt); }
                    catch { }
                }

                // odstránim BABO, aby ostal kláves voľný
                try
                {
                    if (callaza_a_sSeries != "")
                    {
                        String callaza_l_sSql;
                        callaza_l_sSql = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        base.CALLAZA_m_ExecSQLCommand(callaza_l_sSql);
                    }
                }
                catch { }

                CALLAZA_p_SboApplication.MessageBox(callaza_l_oException.Message, 1);
                return callaza_l_bRetVal;
            }

            return callaza_l_bRetVal;
        }

        /// <summary>IMP = Citi</summary>
        private bool CALLAZA_m_CreateFile_CitiDirect_T(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength,
            string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            // Builds the field-number/value layout, with one record per row of the payment query.
            // Each field number line is followed by its value line, and each record ends with -1.
            // The file is written in ASCII, and the partner name and remark pass through
            // CALLAZA_m_PrekodujRetazec first.
            bool callaza_l_bRetVal = false;
            callaza_a_sOutputFile = "";

            System.IO.StreamWriter callaza_l_sStreamWriter = null;
            // The extension is forced to .IMP regardless of the argument.
            callaza_a_sExt = ".IMP";

            try
            {
                var callaza_l_iCount = 0;

                var callaza_l_dtDoc = new DataTable();

                string callaza_l_sSQLCommand;

                if (callaza_a_bGroupPayments)
                {
                    // informácie o dokladoch
                    callaza_l_sSQLCommand = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_l_sSQLCommand = callaza_l_sSQLCommand.Replace("callaza_parameter(Grouped)", "1");
                    callaza_l_dtDoc = base.CALLAZA_m_GetDataTable(callaza_l_sSQLCommand);
                }
                else
                {
                    // informácie o dokladoch
                    callaza_l_sSQLCommand = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_l_sSQLCommand = callaza_l_sSQLCommand.Replace("callaza_parameter(Grouped)", "0");
                    callaza_l_dtDoc = base.CALLAZA_m_GetDataTable(callaza_l_sSQLCommand);
                }

                // ak je error
                if (callaza_l_dtDoc != null && callaza_l_dtDoc.Rows.Count == 1 && callaza_l_dtDoc.Columns.Count == 1 && callaza_l_dtDoc.Columns[0].ColumnName == "ERR")
                {
                    // Same ERR-column check as the other builders, here on the only query this
                    // builder loads.
                    string callaza_l_sError = callaza_l_dtDoc.Rows[0][0].ToString();
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_sError);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK");
                    return false;
                }

                // generujem meno súboru
                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
                    return false;

                string callaza_l_sCount = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);

                // vytvorím súbor
                callaza_l_sStreamWriter = new System.IO.StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, false, System.Text.Encoding.ASCII);
                // Encoding.ASCII writes every character outside ASCII as a question mark. Only the
                // partner name and remark are passed through CALLAZA_m_PrekodujRetazec before
                // writing; all other values are written raw.
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;

                // informaje o mojej banke
                var callaza_l_hBankInfo = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod);

                // popis
                string callaza_l_sLine;
                string callaza_l_sAux;

                // pre všetky doklady zišťujem potrebné údaje
                foreach (DataRow callaza_l_drDoc in callaza_l_dtDoc.Rows)
                {
                    callaza_l_iCount++;

                    // začiatok jednotlivého rozpisu
                    callaza_l_sLine = "0";
                    // Field 0 opens the record; its value is the currency fixed to three
                    // characters, not uppercased.
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    // mena úhrady
                    callaza_l_sAux = callaza_l_drDoc["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3);
                    callaza_l_sLine = callaza_l_sAux;
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    callaza_l_sLine = "1";
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    // suma zlúpenia
                    callaza_l_sAux = (CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_l_drDoc["Amount"].ToString()), 2, false));
                    // Field 1 holds the amount with two decimals and its dot kept, unlike the
                    // comma in .SKA and the removed dot in the numbered-record layout.
                    callaza_l_sLine = callaza_l_sAux;
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    callaza_l_sLine = "2";
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    // dátum realizácie
                    string callaza_l_sDueDate = callaza_l_drDoc["DueDate"].ToString(); // yyyyMMdd
                    // Field 2 holds the due date as dd/MM/yy, cut from the stored yyyyMMdd value.
                    callaza_l_sAux = callaza_l_sDueDate.Substring(6, 2) + @"/" + callaza_l_sDueDate.Substring(4, 2) + @"/" + callaza_l_sDueDate.Substring(2, 2);
                    callaza_l_sLine = callaza_l_sAux;
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    callaza_l_sLine = "3";
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    // počet transakcií v platbe
                    callaza_l_sLine = "1";
                    // Field 3 is always 1, since each record carries exactly one payment.
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    callaza_l_sLine = "4";
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    // Field 4 is the own account number without prefix, zero-padded to ten and cut
                    // to its first ten digits. Fields 6 and 7 follow with empty values.
                    callaza_l_sAux = CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_hBankInfo["account"].ToString()).PadLeft(10, '0').Substring(0, 10);
                    callaza_l_sLine = callaza_l_sAux;
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    callaza_l_sLine = "6";
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    callaza_l_sLine = "";
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    callaza_l_sLine = "7";
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    callaza_l_sLine = "";
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    // začiatok zoznamu príkazov
                    callaza_l_sLine = "10";
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    // Field 10 is the partner bank code from CALLAZA_m_GetPureBankCode, fixed to
                    // four digits. Fields 11 and 12 split the partner account into number and
                    // prefix, trimmed but not padded.
                    callaza_l_sAux = CALLAZA_m_GetPureBankCode(callaza_l_drDoc["BankCode"].ToString()).PadLeft(4, '0').Substring(0, 4);
                    callaza_l_sLine = callaza_l_sAux;
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    callaza_l_sLine = "11";
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    callaza_l_sAux = CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_drDoc["Account"].ToString()).Trim();
                    callaza_l_sLine = callaza_l_sAux;
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    callaza_l_sLine = "12";
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    callaza_l_sAux = CALLAZA_m_GetPrefixOnlyFromAccount(callaza_l_drDoc["Account"].ToString()).Trim();
                    callaza_l_sLine = callaza_l_sAux;
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    callaza_l_sLine = "13";
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    // Field 13: every run of 0000000000 is replaced by spaces and the value is
                    // trimmed. An all-zero ten-digit SpecSym thus becomes empty, and 00000000001
                    // becomes 1.
                    callaza_l_sAux = callaza_l_drDoc["SpecSym"].ToString().Replace("0000000000", "          ").Trim();
                    callaza_l_sLine = callaza_l_sAux;
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    callaza_l_sLine = "14";
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    if (callaza_l_drDoc["Avizo"].ToString().Trim() != "")
                        callaza_l_sAux = callaza_l_drDoc["Avizo"].ToString().Trim();
                    else
                        callaza_l_sAux = callaza_l_drDoc["VarSym"].ToString().Trim();
                    // Field 14 is Avizo when it is not blank, else VarSym, both trimmed.
                    callaza_l_sLine = callaza_l_sAux;
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    callaza_l_sLine = "15";
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    // Field 15: the partner name, capped at 20 characters and trimmed before
                    // CALLAZA_m_PrekodujRetazec.
                    callaza_l_sAux = callaza_l_drDoc["CardName"].ToString().PadRight(20, ' ').Substring(0, 20).Trim();
                    callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sAux, "", false); // odstránim diakritiku
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    callaza_l_sLine = "16";
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    callaza_l_sLine = "11"; // len toto povoli v exporte
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    callaza_l_sLine = "17";
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    // Field 17: ConsSym, zero-padded to four and cut to its first four characters.
                    callaza_l_sAux = callaza_l_drDoc["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4);
                    callaza_l_sLine = callaza_l_sAux;
                    callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                    // ak je remark - zapisem ho
                    if (callaza_l_drDoc["Pozn"].ToString() != "")
                    {
                        // Field 20 appears only when Pozn is non-empty. Its value is the remark
                        // capped at 35 characters, followed by three empty lines.
                        callaza_l_sLine = "20";
                        callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                        callaza_l_sAux = callaza_l_drDoc["Pozn"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                        callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sAux, "", false); // odstránim diakritiku
                        callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);

                        callaza_l_sLine = "";
                        callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);
                        callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);
                        callaza_l_sStreamWriter.WriteLine(callaza_l_sLine);
                    }

                    // koniec jedného rozpisu na úhradu
                    callaza_l_sStreamWriter.WriteLine("-1");
                }

                // uzatvorim súbor
                callaza_l_sStreamWriter.Flush();
                // No trailer follows the records, so an empty row set produces an empty file.
                callaza_l_sStreamWriter.Close();

                callaza_l_bRetVal = true;
            }
            catch (Exception callaza_l_oException)
            {
                // ak bol otvoreny subor - zavriem ho
                if (callaza_l_sStreamWriter != null)
                {
                    // Same cleanup as the other builders: the partial .IMP file is deleted and the
                    // series' BABO data removed, with failures of either step ignored.
                    try { callaza_l_sStreamWriter.Close(); System.IO.File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt); }
                    catch { }
                }

                // odstránim BABO, aby ostal kláves voľný
                try
                {
                    if (callaza_a_sSeries != "")
                    {
                        String callaza_l_sSql;
                        callaza_l_sSql = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        base.CALLAZA_m_ExecSQLCommand(callaza_l_sSql);
                    }
                }
                catch { }

                CALLAZA_p_SboApplication.MessageBox(callaza_l_oException.Message, 1);
                return callaza_l_bRetVal;
            }

            return callaza_l_bRetVal;
        }

        /// <summary>Doubles single quotes so the value stays inside its SQL string literal.</summary>
        private static string CALLAZA_m_SqlQuoteEscape(string callaza_a_sValue)
        {
            // A null value becomes an empty string, and each single quote is doubled, so it's
            // becomes it''s.
            return (callaza_a_sValue ?? "").Replace("'", "''");
        }
        #endregion
    }
}
