/*
 * Writes a payment batch to a bank file in one of several layouts: Gemini fixed-width lines, VUB
 * SDF semicolon records, or MultiCash tagged lines. Each format method passes a line-writing
 * lambda to CALLAZA_m_WriteFile. That method loads the batch's payment rows, gets the next file
 * name from the database, opens the file in the format's encoding and hands the lambda the writer,
 * the rows, the own-bank info and the file name, then flushes and closes. An exception there, or
 * in the CZ foreign rename step, goes to CALLAZA_m_CancelFile, which deletes the file, runs the
 * batch's delete statement and shows the message. Shared helpers pad, cut and clean each field.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using CALLAZA.Base;

namespace CALLAZA.BANKA
{
    /// <summary>
    /// Bank files of the formats Gemini foreign (G02O-G04O), VUB SDF (V01O/V02O) and MultiCash 3.2 CZ/SK
    /// (M01O-M03O), called by CALLAZA_m_CreateFileToBank. The payment rows come from CALLAZA_Bussiness #100/#103.
    /// </summary>
    public partial class CALLAZA_Bussiness
    {
        #region CREATING OF FILE

        /// <summary>GEMINI = zahranicny platobny prikaz; jeden riadok pevnej dlzky na platbu.</summary>
        private bool CALLAZA_m_CreateFile_Gemini_Z(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength,
            string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            // Gemini writes ASCII, one fixed-width line per payment row, with no header or trailer
            // line, so the file has exactly as many lines as the batch has rows.
            return CALLAZA_m_WriteFile(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries,
                Encoding.ASCII, out callaza_a_sOutputFile, (callaza_l_sStreamWriter, callaza_l_dtDoc, callaza_l_hBankInfo, callaza_l_sFileName) =>
            {
                // Keeps six characters starting at index 2 of the date string. A string shorter
                // than eight characters throws, and the whole file is then cancelled.
                string callaza_l_sToday = CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6);

                // The counter is raised before it is used, so the first line carries sequence
                // number 000001.
                int callaza_l_iCount = 0;
                foreach (DataRow callaza_l_drDoc in callaza_l_dtDoc.Rows)
                {
                    callaza_l_iCount++;
                    // Business partner data and partner bank data are looked up again for every
                    // row, because each payment may go to a different partner.
                    Hashtable callaza_l_hBPInfo = CALLAZA_m_GetBPInfo(callaza_l_drDoc["CardCode"].ToString());
                    Hashtable callaza_l_hBPBankInfo = CALLAZA_m_GetBPBankInfo(callaza_l_drDoc);

                    // The sequence number is zero-padded to six digits, e.g. 42 becomes "000042".
                    string callaza_l_sLine = CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iCount, 6);
                    callaza_l_sLine += "21";
                    callaza_l_sLine += callaza_l_sToday;
                    // PadLeft then Substring(0, 4) pads short codes with leading zeros and keeps
                    // only the first four characters of longer ones: "900" gives "0900", "12345"
                    // gives "1234".
                    callaza_l_sLine += callaza_l_hBankInfo["bankcode"].ToString().PadLeft(4, '0').Substring(0, 4);
                    // The own account is split into a prefix part of six digits and a number part
                    // of ten digits, each zero-padded in the same way.
                    callaza_l_sLine += CALLAZA_m_GetPrefixOnlyFromAccount(callaza_l_hBankInfo["account"].ToString()).PadLeft(6, '0').Substring(0, 6);
                    callaza_l_sLine += CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_hBankInfo["account"].ToString()).PadLeft(10, '0').Substring(0, 10);
                    // CALLAZA_m_Fix pads with spaces and cuts to the width, so every field keeps
                    // its column position whatever the data length.
                    callaza_l_sLine += CALLAZA_m_Fix(callaza_l_drDoc["DocCur"], 3);
                    // The amount is written in cents, padded to 15 digits: an amount formatted as
                    // "1234.50" becomes "123450", then "000000000123450".
                    callaza_l_sLine += CALLAZA_m_AmountInCents(callaza_l_drDoc).PadLeft(15, '0');
                    // The due date is cut the same way as today's date, so DueDate must be a
                    // string of at least eight characters.
                    callaza_l_sLine += callaza_l_drDoc["DueDate"].ToString().Substring(2, 6);
                    // Spaces are removed from the IBAN before it is fitted to 34 characters, so a
                    // grouped IBAN is not cut short.
                    callaza_l_sLine += CALLAZA_m_Fix(callaza_l_drDoc["IBAN"].ToString().Replace(" ", ""), 34);
                    callaza_l_sLine += CALLAZA_m_Fix(callaza_l_hBPBankInfo["swift"], 11);
                    callaza_l_sLine += CALLAZA_m_Fix(callaza_l_drDoc["CardName"], 35);
                    callaza_l_sLine += CALLAZA_m_Fix(callaza_l_hBPInfo["street"], 35);
                    callaza_l_sLine += CALLAZA_m_Fix(callaza_l_hBPInfo["city"], 35);
                    callaza_l_sLine += CALLAZA_m_Fix(callaza_l_hBPInfo["countrycode"], 2);
                    callaza_l_sLine += CALLAZA_m_Fix(callaza_l_hBPBankInfo["name"], 35);
                    callaza_l_sLine += CALLAZA_m_Fix(callaza_l_hBPBankInfo["countrycode"], 2);
                    callaza_l_sLine += CALLAZA_m_Fix(callaza_l_drDoc["Charges"], 3);
                    // The variable, specific and constant symbols are zero-padded on the left and
                    // cut to 10, 10 and 4 characters.
                    callaza_l_sLine += CALLAZA_m_VarSym(callaza_l_drDoc).PadLeft(10, '0').Substring(0, 10);
                    callaza_l_sLine += callaza_l_drDoc["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                    callaza_l_sLine += callaza_l_drDoc["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4);
                    callaza_l_sLine += CALLAZA_m_Fix(callaza_l_drDoc["Pozn"], 140);
                    // The finished line is upper-cased before it passes through
                    // CALLAZA_m_PrekodujRetazec, so names and notes are written in capitals.
                    callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine.ToUpper(), "", false));
                }
            });
        }

        /// <summary>SDF = VUB tuzemsky prikaz.</summary>
        private bool CALLAZA_m_CreateFile_VB_SDF_T(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength,
            string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            // Domestic and foreign SDF share one writer; this call passes false, which selects the
            // account, bank and symbol fields of the P record.
            return CALLAZA_m_CreateFile_VB_SDF(false, callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_a_sOutputFile);
        }

        /// <summary>SDF = VUB zahranicny prikaz.</summary>
        private bool CALLAZA_m_CreateFile_VB_SDF_Z(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength,
            string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            // Passing true selects the IBAN, BIC, address, bank and charges fields of the P record
            // instead.
            return CALLAZA_m_CreateFile_VB_SDF(true, callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_a_sOutputFile);
        }

        /// <summary>
        /// VUB SDF: polia oddelene ";" - veta H (subor, datum, moj ucet), veta P na platbu (tuzemska: ucet, banka, symboly;
        /// zahranicna: IBAN, BIC, adresa, banka, poplatky), veta T (pocet, suma).
        /// </summary>
        private bool CALLAZA_m_CreateFile_VB_SDF(bool callaza_a_bForeign, string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength,
            string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            // The lambda writes one H line, one P line per payment row and a closing T line that
            // holds the count and the sum.
            return CALLAZA_m_WriteFile(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries,
                Encoding.ASCII, out callaza_a_sOutputFile, (callaza_l_sStreamWriter, callaza_l_dtDoc, callaza_l_hBankInfo, callaza_l_sFileName) =>
            {
                // The company name is read once per file and used in the H record.
                string callaza_l_sCompany = "";
                CALLAZA_m_GetAdminInfo("CompanyName", ref callaza_l_sCompany);

                // hlavicka
                string callaza_l_sLine = "H;" + callaza_l_sFileName + ";" + CALLAZA_m_GetCurrentDateForSQL(false);
                // The own account is written as prefix-number, e.g. "000019-0123456789", with both
                // parts zero-padded.
                callaza_l_sLine += ";" + CALLAZA_m_GetPrefixOnlyFromAccount(callaza_l_hBankInfo["account"].ToString()).PadLeft(6, '0').Substring(0, 6);
                callaza_l_sLine += "-" + CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_hBankInfo["account"].ToString()).PadLeft(10, '0').Substring(0, 10);
                callaza_l_sLine += ";" + callaza_l_hBankInfo["bankcode"].ToString().PadLeft(4, '0').Substring(0, 4);
                // CALLAZA_m_Field trims the padding away, so delimited fields have variable length
                // up to the given maximum.
                callaza_l_sLine += ";" + CALLAZA_m_Field(callaza_l_sCompany, 35);
                callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

                int callaza_l_iCount = 0;
                decimal callaza_l_dTotal = 0;
                foreach (DataRow callaza_l_drDoc in callaza_l_dtDoc.Rows)
                {
                    callaza_l_iCount++;
                    // Each amount is parsed once and used both for the P line and for the running
                    // total, so the T line sum matches the P lines.
                    decimal callaza_l_dAmount = CALLAZA_m_ParseDecimal(callaza_l_drDoc["Amount"].ToString());
                    callaza_l_dTotal += callaza_l_dAmount;

                    // The P lines are numbered from 1. The due date is written as stored, unlike
                    // the six-character cut used by Gemini and MultiCash.
                    callaza_l_sLine = "P;" + callaza_l_iCount.ToString() + ";" + callaza_l_drDoc["DueDate"].ToString();
                    callaza_l_sLine += ";" + CALLAZA_m_TransformNumberToString(callaza_l_dAmount, 2, false);
                    callaza_l_sLine += ";" + CALLAZA_m_Field(callaza_l_drDoc["DocCur"], 3);
                    if (callaza_a_bForeign)
                    {
                        Hashtable callaza_l_hBPInfo = CALLAZA_m_GetBPInfo(callaza_l_drDoc["CardCode"].ToString());
                        Hashtable callaza_l_hBPBankInfo = CALLAZA_m_GetBPBankInfo(callaza_l_drDoc);
                        callaza_l_sLine += ";" + CALLAZA_m_Field(callaza_l_drDoc["IBAN"].ToString().Replace(" ", ""), 34);
                        callaza_l_sLine += ";" + CALLAZA_m_Field(callaza_l_hBPBankInfo["swift"], 11);
                        callaza_l_sLine += ";" + CALLAZA_m_Field(callaza_l_drDoc["CardName"], 35);
                        callaza_l_sLine += ";" + CALLAZA_m_Field(callaza_l_hBPInfo["street"], 35);
                        callaza_l_sLine += ";" + CALLAZA_m_Field(callaza_l_hBPInfo["city"], 35);
                        callaza_l_sLine += ";" + CALLAZA_m_Field(callaza_l_hBPInfo["countrycode"], 2);
                        callaza_l_sLine += ";" + CALLAZA_m_Field(callaza_l_hBPBankInfo["name"], 35);
                        callaza_l_sLine += ";" + CALLAZA_m_Field(callaza_l_drDoc["Charges"], 3);
                        // An empty note is replaced by "VS" followed by the variable symbol, so
                        // the foreign payment always carries some reference text.
                        callaza_l_sLine += ";" + CALLAZA_m_Field(callaza_l_drDoc["Pozn"].ToString() != "" ? callaza_l_drDoc["Pozn"].ToString() : "VS" + CALLAZA_m_VarSym(callaza_l_drDoc), 140);
                    }
                    else
                    {
                        // Domestic payments use the recipient's account and bank code from the
                        // payment row, not the partner bank lookup used for foreign ones.
                        callaza_l_sLine += ";" + CALLAZA_m_GetPrefixOnlyFromAccount(callaza_l_drDoc["Account"].ToString()).PadLeft(6, '0').Substring(0, 6);
                        callaza_l_sLine += ";" + CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_drDoc["Account"].ToString()).PadLeft(10, '0').Substring(0, 10);
                        // CALLAZA_m_GetPureBankCode reduces the row's bank code before it is
                        // zero-padded to four characters.
                        callaza_l_sLine += ";" + CALLAZA_m_GetPureBankCode(callaza_l_drDoc["BankCode"].ToString()).PadLeft(4, '0').Substring(0, 4);
                        callaza_l_sLine += ";" + CALLAZA_m_VarSym(callaza_l_drDoc).PadLeft(10, '0').Substring(0, 10);
                        callaza_l_sLine += ";" + callaza_l_drDoc["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                        callaza_l_sLine += ";" + callaza_l_drDoc["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4);
                        callaza_l_sLine += ";" + CALLAZA_m_Field(callaza_l_drDoc["CardName"], 35);
                        callaza_l_sLine += ";" + CALLAZA_m_Field(callaza_l_drDoc["Pozn"], 140);
                    }
                    // P lines are not upper-cased, unlike the Gemini and MultiCash lines.
                    callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));
                }

                // koncova veta
                callaza_l_sStreamWriter.WriteLine("T;" + callaza_l_iCount.ToString() + ";" + CALLAZA_m_TransformNumberToString(callaza_l_dTotal, 2, false));
            });
        }

        /// <summary>CFD = Multicash CZ tuzemsky prikaz.</summary>
        private bool CALLAZA_m_CreateFile_MC3_2CZ_T(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength,
            string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            // The CZ domestic variant always writes a ".CFD" file, whatever extension the caller
            // passed.
            return CALLAZA_m_CreateFile_MC3_2Domestic(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, ".CFD", callaza_a_iLength, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_a_sOutputFile);
        }

        /// <summary>Multicash SK tuzemsky prikaz (pripona z platobnej metody).</summary>
        private bool CALLAZA_m_CreateFile_MC3_2SK_T(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength,
            string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            // The SK domestic variant keeps the extension the caller passed, taken from the
            // payment method.
            return CALLAZA_m_CreateFile_MC3_2Domestic(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_a_sOutputFile);
        }

        /// <summary>
        /// CFA = Multicash CZ zahranicny prikaz: ma vety suboru SKA (hlavicka :01:-:07:, prikazy {1:}{2:}{4: oddelene $);
        /// inak sa vola len subor (a jeho meno v poli :07:).
        /// </summary>
        private bool CALLAZA_m_CreateFile_MC3_2CZ_Z(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength,
            string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            // The SK foreign file is built first. If that step fails, no CZ conversion is
            // attempted.
            if (!CALLAZA_m_CreateFile_MC3_2SK_Z(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_a_sOutputFile))
                return false;

            // The SK file's path is kept, because the out parameter is overwritten with the .CFA
            // path below.
            string callaza_l_sSKA = callaza_a_sOutputFile;
            try
            {
                // An existing .CFA file with the target name is never overwritten. The IOException
                // sends control to the catch, which removes the SK file and the batch rows.
                callaza_a_sOutputFile = Path.ChangeExtension(callaza_l_sSKA, ".CFA");
                if (File.Exists(callaza_a_sOutputFile))
                    throw new IOException(callaza_a_sOutputFile);
                // Reading and writing both use code page 852, so accented letters pass through the
                // copy byte for byte.
                string[] callaza_l_asLines = File.ReadAllLines(callaza_l_sSKA, Encoding.GetEncoding(852));
                for (int callaza_l_i = 0; callaza_l_i < callaza_l_asLines.Length; callaza_l_i++)
                {
                    // Only the first line that starts with ":07:" is changed. If there is none,
                    // the file is copied unchanged.
                    if (callaza_l_asLines[callaza_l_i].StartsWith(":07:"))
                    {
                        callaza_l_asLines[callaza_l_i] = ":07:" + Path.GetFileName(callaza_a_sOutputFile);
                        break;
                    }
                }
                File.WriteAllLines(callaza_a_sOutputFile, callaza_l_asLines, Encoding.GetEncoding(852));
                // The SK file is deleted only after the .CFA file has been written, so only one of
                // the two files remains.
                File.Delete(callaza_l_sSKA);
                return true;
            }
            catch (Exception callaza_l_oException)
            {
                // A null writer is passed because the SK file is already closed; CancelFile
                // deletes the SK path and runs the batch delete for the series.
                CALLAZA_m_CancelFile(null, callaza_l_sSKA, callaza_a_sSeries, callaza_l_oException);
                return false;
            }
        }

        /// <summary>
        /// Multicash tuzemsky prikaz: kazdy prikaz zacina polom HD:, polia KC: (suma, splatnost, mena), UD:/DI: (platitel),
        /// UK:/KI: (prijemca), EC: (VS), ZK: (KS), AK: (SS), AV: (sprava); velke pismena, kodova stranka 852.
        /// </summary>
        private bool CALLAZA_m_CreateFile_MC3_2Domestic(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength,
            string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            // MultiCash domestic files are written in code page 852, with no file header or
            // trailer; every payment is a block of tagged lines.
            return CALLAZA_m_WriteFile(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries,
                Encoding.GetEncoding(852), out callaza_a_sOutputFile, (callaza_l_sStreamWriter, callaza_l_dtDoc, callaza_l_hBankInfo, callaza_l_sFileName) =>
            {
                string callaza_l_sCompany = "";
                CALLAZA_m_GetAdminInfo("CompanyName", ref callaza_l_sCompany);
                // Today's date is cut to six characters in the same way as in the Gemini writer,
                // and used in every HD line.
                string callaza_l_sToday = CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6);

                // One list is reused for all rows. Clear at the top of the loop keeps lines of one
                // payment from appearing in the next block.
                ArrayList callaza_l_alLines = new ArrayList();
                foreach (DataRow callaza_l_drDoc in callaza_l_dtDoc.Rows)
                {
                    callaza_l_alLines.Clear();
                    // Each payment block repeats the own bank code and the generated file name in
                    // its HD line.
                    callaza_l_alLines.Add("HD:11 " + callaza_l_sToday + " " + callaza_l_hBankInfo["bankcode"].ToString().PadLeft(4, '0').Substring(0, 4) + " " + callaza_l_sFileName);
                    // The KC line holds the amount in cents padded to 15 digits, the six-character
                    // due date and the three-letter currency.
                    callaza_l_alLines.Add("KC:" + CALLAZA_m_AmountInCents(callaza_l_drDoc).PadLeft(15, '0') + " " + callaza_l_drDoc["DueDate"].ToString().Substring(2, 6) + " " + CALLAZA_m_Field(callaza_l_drDoc["DocCur"], 3));
                    // The payer's name is cut to 20 characters in UD and to 35 in DI.
                    callaza_l_alLines.Add("UD:" + CALLAZA_m_GetPrefixOnlyFromAccount(callaza_l_hBankInfo["account"].ToString()).PadLeft(6, '0').Substring(0, 6)
                        + " " + CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_hBankInfo["account"].ToString()).PadLeft(10, '0').Substring(0, 10) + " " + CALLAZA_m_Field(callaza_l_sCompany, 20));
                    callaza_l_alLines.Add("DI:" + CALLAZA_m_Field(callaza_l_sCompany, 35));
                    // The recipient's account prefix, number and bank code are zero-padded to 6,
                    // 10 and 4 characters.
                    callaza_l_alLines.Add("UK:" + CALLAZA_m_GetPrefixOnlyFromAccount(callaza_l_drDoc["Account"].ToString()).PadLeft(6, '0').Substring(0, 6)
                        + " " + CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_drDoc["Account"].ToString()).PadLeft(10, '0').Substring(0, 10)
                        + " " + CALLAZA_m_GetPureBankCode(callaza_l_drDoc["BankCode"].ToString()).PadLeft(4, '0').Substring(0, 4));
                    callaza_l_alLines.Add("KI:" + CALLAZA_m_Field(callaza_l_drDoc["CardName"], 35));
                    // Empty symbols are written as a single "0" rather than a run of zeros, e.g.
                    // EC:0, while "123" becomes "0000000123".
                    callaza_l_alLines.Add("EC:" + CALLAZA_m_SymbolOrZero(CALLAZA_m_VarSym(callaza_l_drDoc), 10));
                    callaza_l_alLines.Add("ZK:" + CALLAZA_m_SymbolOrZero(callaza_l_drDoc["ConsSym"].ToString(), 4));
                    callaza_l_alLines.Add("AK:" + CALLAZA_m_SymbolOrZero(callaza_l_drDoc["SpecSym"].ToString(), 10));
                    // The AV line is added only when the note holds more than whitespace, so the
                    // number of lines per block can vary by one.
                    if (callaza_l_drDoc["Pozn"].ToString().Trim() != "")
                    {
                        callaza_l_alLines.Add("AV:" + CALLAZA_m_Field(callaza_l_drDoc["Pozn"], 35));
                    }
                    foreach (string callaza_l_sLine in callaza_l_alLines)
                    {
                        // Every tagged line is upper-cased, including the file name inside the HD
                        // line.
                        callaza_l_sStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine.ToUpper(), "", false));
                    }
                }
            });
        }

        #endregion

        #region Helpers of the files

        /// <summary>
        /// Subor davky: platobne riadky, meno suboru z DB, zapis riadkov (callaza_a_dWriteLines: subor, riadky, moja banka, meno suboru);
        /// po chybe sa subor zrusi (CALLAZA_m_CancelFile).
        /// </summary>
        private bool CALLAZA_m_WriteFile(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength,
            string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, Encoding callaza_a_encFile, out string callaza_a_sOutputFile,
            Action<StreamWriter, DataTable, Hashtable, string> callaza_a_dWriteLines)
        {
            // The output path stays empty until the writer is opened, and the writer stays null so
            // CancelFile can skip closing it.
            bool callaza_l_bRetVal = false;
            callaza_a_sOutputFile = "";
            StreamWriter callaza_l_sStreamWriter = null;

            try
            {
                // A null table means the SQL error was already shown. The method returns without
                // creating a file or running CancelFile.
                DataTable callaza_l_dtDoc = CALLAZA_m_GetPaymentRows(callaza_a_sSeries, callaza_a_bGroupPayments);
                if (callaza_l_dtDoc == null)
                    return false;

                // generujem meno súboru
                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
                    return false;

                // The path is plain concatenation, so callaza_a_sPathOut must end with a directory
                // separator. Append false overwrites a file with the same name.
                callaza_l_sStreamWriter = new StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, false, callaza_a_encFile);
                // The caller gets the path only once the file is open.
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;

                // informaje o mojej banke
                callaza_a_dWriteLines(callaza_l_sStreamWriter, callaza_l_dtDoc, CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod), callaza_a_sFileName);

                // Flush and Close run only on success; on an exception CancelFile closes the
                // writer instead.
                callaza_l_sStreamWriter.Flush();
                callaza_l_sStreamWriter.Close();
                callaza_l_bRetVal = true;
            }
            catch (Exception callaza_l_oException)
            {
                // By this point callaza_a_sFileName holds the generated name if the database step
                // returned, so that is the file deleted.
                CALLAZA_m_CancelFile(callaza_l_sStreamWriter, callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, callaza_a_sSeries, callaza_l_oException);
            }
            // Every failure path returns false; only a completed write and close sets true.
            return callaza_l_bRetVal;
        }

        /// <summary>Platobne riadky davky (#100, s nastavenim ZPPD #103); null, ak SQL vratilo chybu (stlpec ERR) - ta je uz ohlasena.</summary>
        private DataTable CALLAZA_m_GetPaymentRows(string callaza_a_sSeries, bool callaza_a_bGroupPayments)
        {
            // The series is escaped by CALLAZA_m_SqlQuoteEscape before it is put into the
            // statement. Grouping is passed as 1 or 0.
            string callaza_l_sSQLCommand = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", CALLAZA_m_SqlQuoteEscape(callaza_a_sSeries));
            callaza_l_sSQLCommand = callaza_l_sSQLCommand.Replace("callaza_parameter(Grouped)", callaza_a_bGroupPayments ? "1" : "0");
            DataTable callaza_l_dtDoc = base.CALLAZA_m_GetDataTable(callaza_l_sSQLCommand);

            // An error is reported as exactly one row with one column named ERR; its value is used
            // as a message key, not as data.
            if (callaza_l_dtDoc != null && callaza_l_dtDoc.Rows.Count == 1 && callaza_l_dtDoc.Columns.Count == 1 && callaza_l_dtDoc.Columns[0].ColumnName == "ERR")
            {
                // The key is looked up in the "CALLAZA_SP" section, and %par1% in the text becomes
                // a line break.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_dtDoc.Rows[0][0].ToString());
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                return null;
            }
            return callaza_l_dtDoc;
        }

        /// <summary>Po chybe: zavrie a zmaze subor, odstrani BABO1 davky (aby ostal klúc volný) a ohlási chybu.</summary>
        private void CALLAZA_m_CancelFile(StreamWriter callaza_a_sStreamWriter, string callaza_a_sFile, string callaza_a_sSeries, Exception callaza_a_oException)
        {
            // File cleanup errors are swallowed, so the database cleanup and the message still
            // run.
            try
            {
                if (callaza_a_sStreamWriter != null)
                {
                    callaza_a_sStreamWriter.Close();
                }
                if (File.Exists(callaza_a_sFile))
                {
                    File.Delete(callaza_a_sFile);
                }
            }
            catch { }

            try
            {
                // An empty series skips the delete, so no statement runs without a series value.
                if (callaza_a_sSeries != "")
                {
                    // Replace substitutes every occurrence of "callaza_parameter" with the escaped
                    // series.
                    base.CALLAZA_m_ExecSQLCommand(callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", CALLAZA_m_SqlQuoteEscape(callaza_a_sSeries)));
                }
            }
            catch { }

            // The exception message is shown in every case, even when the cleanup steps above
            // failed.
            CALLAZA_p_SboApplication.MessageBox(callaza_a_oException.Message, 1, "", "", "");
        }

        /// <summary>Variabilny symbol platby: avizo, ak je zadane.</summary>
        private static string CALLAZA_m_VarSym(DataRow callaza_a_drDoc)
        {
            // A non-empty Avizo takes the place of VarSym as the variable symbol in every format.
            return callaza_a_drDoc["Avizo"].ToString() != "" ? callaza_a_drDoc["Avizo"].ToString() : callaza_a_drDoc["VarSym"].ToString();
        }

        /// <summary>Suma platby v centoch (bez desatinneho znaku).</summary>
        private string CALLAZA_m_AmountInCents(DataRow callaza_a_drDoc)
        {
            // The amount is formatted with two decimals and the dot is removed, e.g. 12.5 gives
            // "12.50", then "1250".
            return CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_a_drDoc["Amount"].ToString()), 2, false).Replace(".", "");
        }

        /// <summary>Text na pevnu dlzku (doplneny medzerami).</summary>
        private static string CALLAZA_m_Fix(object callaza_a_oValue, int callaza_a_iLength)
        {
            // A null value becomes spaces. "AB" at width 4 gives "AB  ", and "ABCDEF" gives
            // "ABCD".
            return (callaza_a_oValue ?? "").ToString().PadRight(callaza_a_iLength, ' ').Substring(0, callaza_a_iLength);
        }

        /// <summary>Text pola s oddelovacmi: najviac callaza_a_iLength znakov, bez ";".</summary>
        private static string CALLAZA_m_Field(object callaza_a_oValue, int callaza_a_iLength)
        {
            // Semicolons become commas so a value cannot split an SDF record, e.g. "A;B" gives
            // "A,B". Trim removes the padding added by Fix.
            return CALLAZA_m_Fix(callaza_a_oValue, callaza_a_iLength).Replace(";", ",").Trim();
        }

        /// <summary>Symbol, alebo "0", ked nie je zadany.</summary>
        private static string CALLAZA_m_SymbolOrZero(string callaza_a_sSymbol, int callaza_a_iLength)
        {
            // Surrounding spaces are trimmed first. A symbol longer than the width keeps its first
            // characters.
            string callaza_l_sSymbol = callaza_a_sSymbol.Trim();
            return callaza_l_sSymbol == "" ? "0" : callaza_l_sSymbol.PadLeft(callaza_a_iLength, '0').Substring(0, callaza_a_iLength);
        }

        /// <summary>Hodnota pola exportu dana preddefinovanou transformaciou.</summary>
        private class variableHelperClass
        {
            public string callaza_p_Value { get; set; }
        }

        /// <summary>
        /// Preddefinovana transformacia pola exportu (napr. 400 = blok banky prijemcu v CitiDirect): ziadna nie je definovana,
        /// takze pole sa zapise z udajov banky.
        /// </summary>
        private bool CALLAZA_m_sungePredefTransformations(int callaza_a_iField, DataRow callaza_a_drDoc, Hashtable callaza_a_hBPInfo, Hashtable callaza_a_hBPBankInfo, out variableHelperClass callaza_a_oValue)
        {
            callaza_a_oValue = null;
            return false;
        }

        /// <summary>Cislo doplnene zlava nulami na pocet znakov.</summary>
        private string CALLAZA_m_DoplnNaPocetZnakov(int callaza_a_iInputValue, int callaza_a_iPocetZnakov)
        {
            // PadLeft only adds zeros and never shortens the number: 42 at six characters gives
            // "000042", and 1234567 stays seven characters long.
            return callaza_a_iInputValue.ToString().PadLeft(callaza_a_iPocetZnakov, '0');
        }

        #endregion
    }
}
