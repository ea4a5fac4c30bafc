/*
 * Builds ISO 20022 pain.001.001.03 credit-transfer XML files for one payment series, in two
 * variants. The first marks each payment block with local instrument CITI574 and takes currency
 * and charge bearer from each document row. The second marks blocks with the SEPA service level,
 * labels amounts EUR and writes one charge bearer per block. Both run the same three queries
 * (document rows, one row per due date, a control sum), reserve a file name, build the XML as
 * strings and write it indented in UTF-8. On an exception they delete the partial file and run a
 * cleanup statement for the series. Two private helpers reorder YYYYMMDD-style date strings.
 */
using System;
using SAPbobsCOM;
using CALLAZA.Base;
using System.IO;
using System.Collections;
using System.Xml;
using System.Text;
using System.Data;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        // ===============================================================
        // = Citibank =
        // ===============================================================
        
        #region Build pain.001

        /// <summary>
        /// Creates Citibank pain.001 file with local instrument CITI574.
        /// </summary>
        public bool CALLAZA_m_CreateFile_CitiBank_ZX(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName,
            string callaza_a_sExt, int callaza_a_iLength,
            string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments,
             string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            // Stays false on every early return and on any exception, so the caller sees true only
            // after the file was written and closed.
            bool lbFuncRetVal = false;
            callaza_a_sOutputFile = "";
            // Declared outside the try so the catch block can tell whether the output file was
            // already opened and must be closed and deleted.
            XmlTextWriter callaza_lXmlOutFile = null;
            string callaza_lsQuery;
            DataTable callaza_loPaymentDataTable = null;
            DataTable callaza_i_oQueryReturnDataTable = null;
            int callaza_lCCounter;
            string callaza_lsField, callaza_sReturnValue;
            decimal callaza_lcCtrlSum;
            string TempRetString;
            bool lbTmpBool;
            ArrayList callaza_lArrTmpList;
            Hashtable callaza_lMyBankInfo, callaza_lBPRow;
            string callaza_lsCur;
            // Maximum lengths used for truncation: 70 characters for names, 35 for each company
            // address line.
            int callaza_lm35, callaza_lm70;
            string NazovFirmy, UlicaFirmy, MestoFSFirmy;
            string Krajina;
            string DatumTvorby, MsgID;
            XmlDocument lxmlXmlDoc;
            XmlElement lXmlNode;
            XmlDocumentFragment lXmlDocFrgPain, lXmlDocFrgGrpHdr, lXmlDocFrgPmtInfTemp;
            string lsXml, PmtInfElem, UlozkyElem;
            string callaza_ldDueDate;
            int callaza_lCurrPayment;
            DataRow[] CALLAZA_lDR;
            int callaza_i, ii;
            bool callaza_lbZlozenky;
            try
            {
                // Counts due-date groups from 1; it numbers each PmtInfId and forms the middle
                // part of each InstrId.
                callaza_lCCounter = 0;
                callaza_sReturnValue = "";
                // The query templates are filled by plain text substitution: the series replaces
                // its placeholder, and the grouping flag becomes 1 when payments are grouped and 0
                // otherwise.
                callaza_lsQuery = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                callaza_lsQuery = callaza_lsQuery.Replace("callaza_parameter(Grouped)", (callaza_a_bGroupPayments ? "1" : "0"));
                // One row per document to pay; its columns CardCode, DueDate, Avizo, VarSym,
                // SpecSym, ConsSym, DocCur, Amount, Charges, CardName, IBAN and Pozn are read
                // below.
                callaza_i_oQueryReturnDataTable = CALLAZA_m_GetDataTable(callaza_lsQuery);
                callaza_lsQuery = callaza_i_sSelectSepa_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                // One row per due date; each row becomes one PmtInf block.
                callaza_loPaymentDataTable = CALLAZA_m_GetDataTable(callaza_lsQuery);
                callaza_lsQuery = callaza_i_sSelectSepa_02.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                // Single value used as the file-level CtrlSum in the group header.
                callaza_lcCtrlSum = CALLAZA_m_ParseDecimal(CALLAZA_m_GetFirstValueFromRecord(callaza_lsQuery));
                // A result of exactly one row and one column named ERR is treated as an error code
                // returned by the query instead of payment data.
                if ((callaza_i_oQueryReturnDataTable != null) && (callaza_i_oQueryReturnDataTable.Rows.Count == 1)
                    && (callaza_i_oQueryReturnDataTable.Columns.Count == 1)
                    && (callaza_i_oQueryReturnDataTable.Columns[0].ColumnName == "ERR"))
                {
                    callaza_sReturnValue = callaza_i_oQueryReturnDataTable.Rows[0][0].ToString();
                    // The error code is turned into a message text, and %par1% placeholders become
                    // line breaks before display. Returning here still runs the finally block,
                    // which releases both tables.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_sReturnValue);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return lbFuncRetVal;
                }
                // On success callaza_a_sFileName is replaced by the name returned through the out
                // parameter; that name forms the output path and the suffix of every identifier.
                // On false the method returns without writing anything.
                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut,
                    callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries,
                    out callaza_a_sFileName))
                {
                    return lbFuncRetVal;
                }

                // Takes the last callaza_a_iLength characters of the file name, e.g. PAY00042 with
                // length 5 gives 00042; this suffix ends MsgID. A name shorter than the length
                // makes Substring throw, and the catch block handles it.
                callaza_lsField = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;
                // Per-document remittance lines are read only when payments are not grouped and
                // m_ExistsUserColumns reports 4 for the four JDT1 columns listed.
                lbTmpBool = (!callaza_a_bGroupPayments) && (m_ExistsUserColumns("JDT1",
                    (
                        "'CALLAZA_BZPP1','CALLAZA_BZPP2'," 
                        + "'CALLAZA_BZPP3','CALLAZA_BZPP4'"
                    )
                    ) == 4);
                // The remittance flag and the list are initialised here and set again for each
                // document in the loop below.
                callaza_lbZlozenky = false;
                callaza_lArrTmpList = new ArrayList();
                // Holds the debtor's iban and swift for the chosen payment method; both are
                // written in every PmtInf block.
                callaza_lMyBankInfo = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod);
                // Quote character used to wrap the Ccy attribute value of InstdAmt.
                callaza_lsCur = "\"";
                callaza_lm35 = 35;
                callaza_lm70 = 70;
                // callaza_sReturnValue is reused as the ref target for each admin value read here.
                CALLAZA_m_GetAdminInfo("CompanyName", ref callaza_sReturnValue);
                // The company name is cleaned and re-encoded first, then cut. PadRight to 70
                // guarantees Substring(0, 70) cannot throw, so a short name only loses trailing
                // spaces and a longer one keeps its first 70 characters.
                NazovFirmy = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_sReturnValue), "", false);
                NazovFirmy = NazovFirmy.PadRight(callaza_lm70, ' ').Substring(0, callaza_lm70).Trim();
                // The third out value is never written to the XML, but it counts in the test that
                // decides whether a debtor PstlAdr is written.
                CALLAZA_m_GetCompanyAddresses(out UlicaFirmy, out MestoFSFirmy, out TempRetString, true);
                // Street and city are cleaned and cut to 35 characters before re-encoding, the
                // reverse of the order used for the company name.
                UlicaFirmy = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(UlicaFirmy).PadRight(callaza_lm35, ' ').Substring(0, callaza_lm35).Trim(), "", false);
                MestoFSFirmy = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(MestoFSFirmy).PadRight(callaza_lm35, ' ').Substring(0, callaza_lm35).Trim(), "", false);
                CALLAZA_m_GetAdminInfo("Country", ref callaza_sReturnValue);
                Krajina = callaza_sReturnValue;
                DatumTvorby = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
                MsgID = DateTime.Now.ToString("yyyyMMdd-HHmmss") + "-" + callaza_lsField;
                // MSG header
                lxmlXmlDoc = new XmlDocument();
                // Root element with the pain.001.001.03 default namespace; in this variant the xsi
                // prefix is bound to that same namespace URI.
                lsXml = "<?xml version='1.0' encoding='UTF-8'?>" +
                    "<Document xmlns='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03' xmlns:xsi='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03'>"
                    + "</Document>";
                lxmlXmlDoc.LoadXml(lsXml);
                lXmlNode = lxmlXmlDoc.DocumentElement;
                // The header and the payment blocks are built as strings and parsed into
                // fragments, so any malformed piece throws XmlException before the output file is
                // opened.
                lXmlDocFrgPain = lxmlXmlDoc.CreateDocumentFragment();
                lXmlDocFrgGrpHdr = lxmlXmlDoc.CreateDocumentFragment();
                lsXml = "<GrpHdr>";
                callaza_lsField = "MS-" + MsgID;
                // MsgId has the form MS-<MsgID>-<_sAddonVersionNum>N.
                lsXml = lsXml + "<MsgId>" + callaza_lsField + "-" + _sAddonVersionNum + "N</MsgId>";
                lsXml = lsXml + "<CreDtTm>" + DatumTvorby + "</CreDtTm>";
                // NbOfTxs counts every row of the document query across all due dates.
                callaza_lsField = (callaza_i_oQueryReturnDataTable.Rows.Count).ToString();
                lsXml = lsXml + "<NbOfTxs>" + callaza_lsField + "</NbOfTxs>";
                // Formatted with two decimals by CALLAZA_m_TransformNumberToString.
                callaza_lsField = CALLAZA_m_TransformNumberToString(callaza_lcCtrlSum, 2);
                lsXml = lsXml + "<CtrlSum>" + callaza_lsField + "</CtrlSum>";
                lsXml = lsXml + "<InitgPty>";
                lsXml = lsXml + "<Nm>" + NazovFirmy + "</Nm>";
                lsXml = lsXml + "</InitgPty>";
                lsXml = lsXml + "</GrpHdr>";
                // Assigning InnerXml parses the header string at this point.
                lXmlDocFrgGrpHdr.InnerXml = lsXml;
                // MSG data
                lXmlDocFrgPmtInfTemp = lxmlXmlDoc.CreateDocumentFragment();
                PmtInfElem = "";
                // Each due-date row produces one PmtInf, appended to PmtInfElem in the order the
                // query returns the rows.
                foreach (DataRow callaza_loPaymentDataRow in callaza_loPaymentDataTable.Rows)	// cez vsetky DueDate
                {
                    callaza_lCCounter++;
                    // Collects this group's CdtTrfTxInf elements and is reset for each due date.
                    UlozkyElem = "";
                    // The due date is kept as text; it is used both for the filter below and for
                    // ReqdExctnDt.
                    callaza_ldDueDate = callaza_loPaymentDataRow["DueDate"].ToString();
                    callaza_lCurrPayment = 0;
                    // Selects the document rows whose DueDate equals this group's value as text. A
                    // due date with no matching rows still yields a PmtInf with no transaction.
                    CALLAZA_lDR = callaza_i_oQueryReturnDataTable.Select("DueDate='" + callaza_ldDueDate + "'");	// filter
                    foreach (DataRow callaza_loTemprec in CALLAZA_lDR)
                    {
                        // Position of the document within its due-date group, starting at 1.
                        callaza_lCurrPayment++;
                        // Only the result of CALLAZA_m_GetBPBankInfo is used in this method; its
                        // swift value fills the creditor BIC.
                        CALLAZA_m_GetBPInfo(callaza_loTemprec["CardCode"].ToString());
                        callaza_lBPRow = CALLAZA_m_GetBPBankInfo(callaza_loTemprec);
                        // naplnim "CdtTrfTxInf" pre jednotlive dokumenty
                        lsXml = "<CdtTrfTxInf>";
                        lsXml = lsXml + "<PmtId>";
                        // InstrId example: the second document of the third due-date group gets
                        // IN-<MsgID>-3-2, which is unique within the file.
                        callaza_lsField = "IN-" + MsgID + "-" + callaza_lCCounter.ToString() + "-" + callaza_lCurrPayment.ToString();
                        lsXml = lsXml + "<InstrId>" + callaza_lsField + "</InstrId>";
                        // EndToEndId is built from three symbol parts in the fixed order /VS, /SS,
                        // /KS.
                        callaza_lsField = "";
                        // Avizo takes precedence over VarSym. PadLeft followed by Substring(0, 10)
                        // always yields exactly 10 characters: 1234 becomes 0000001234, while a
                        // 12-character value keeps only its first 10.
                        if (callaza_loTemprec["Avizo"].ToString() != "")
                        {
                            callaza_lsField = callaza_lsField + "/VS" + callaza_loTemprec["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        else
                        {
                            callaza_lsField = callaza_lsField + "/VS" + callaza_loTemprec["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        // A blank SpecSym still leaves the bare /SS marker, so the field always
                        // carries all three markers.
                        if (callaza_loTemprec["SpecSym"].ToString().Trim() != "")
                        {
                            callaza_lsField = callaza_lsField + "/SS" + callaza_loTemprec["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        else
                        {
                            callaza_lsField = callaza_lsField + "/SS";
                        }
                        // ConsSym is fixed to 4 characters, e.g. 308 becomes 0308; a full example
                        // is /VS0000001234/SS/KS0308.
                        if (callaza_loTemprec["ConsSym"].ToString().Trim() != "")
                        {
                            callaza_lsField = callaza_lsField + "/KS" + callaza_loTemprec["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4);
                        }
                        else
                        {
                            callaza_lsField = callaza_lsField + "/KS";
                        }
                        lsXml = lsXml + "<EndToEndId>" + callaza_lsField + "</EndToEndId>";
                        lsXml = lsXml + "</PmtId>";
                        lsXml = lsXml + "<Amt>";
                        callaza_lsField = callaza_loTemprec["DocCur"].ToString();
                        // The currency comes from each document's DocCur, so a single PmtInf can
                        // mix currencies in this variant.
                        lsXml = lsXml + "<InstdAmt Ccy=" + callaza_lsCur + callaza_lsField + callaza_lsCur + ">";
                        // The amount is parsed from its text form and written with two decimals.
                        callaza_lsField = CALLAZA_m_TransformNumberToString(
                            CALLAZA_m_ParseDecimal(callaza_loTemprec["Amount"].ToString()), 2);
                        lsXml = lsXml + callaza_lsField + "</InstdAmt>";
                        lsXml = lsXml + "</Amt>";
                        callaza_lsField = callaza_loTemprec["Charges"].ToString();    // "DEBT" alebo "SHAR"
                        // In this variant the charge bearer is written per transaction, straight
                        // from the row.
                        lsXml = lsXml + "<ChrgBr>" + callaza_lsField + "</ChrgBr>";
                        // banka prijemcu
                        lsXml = lsXml + "<CdtrAgt>";
                        lsXml = lsXml + "<FinInstnId>";
                        // The BIC comes from the business partner bank data returned by
                        // CALLAZA_m_GetBPBankInfo.
                        callaza_lsField = callaza_lBPRow["swift"].ToString();
                        lsXml = lsXml + "<BIC>" + callaza_lsField + "</BIC>";
                        lsXml = lsXml + "</FinInstnId>";
                        lsXml = lsXml + "</CdtrAgt>";
                        // prijemca
                        lsXml = lsXml + "<Cdtr>";
                        // Creditor name: cleaned, cut to 70 characters, then re-encoded.
                        callaza_lsField = CALLAZA_m_PrekodujRetazec(
                            CALLAZA_m_OcistiRetazecPreXML(callaza_loTemprec["CardName"].ToString()).PadRight(callaza_lm70, ' ').Substring(0, callaza_lm70).Trim(), "", false);
                        lsXml = lsXml + "<Nm>" + callaza_lsField + "</Nm>";
                        lsXml = lsXml + "</Cdtr>";
                        // id prijemcu
                        lsXml = lsXml + "<CdtrAcct>";
                        lsXml = lsXml + "<Id>";
                        lsXml = lsXml + "<Othr>";
                        // The IBAN is written under Othr/Id as read, spaces included, unlike the
                        // debtor IBAN below, which has its spaces removed.
                        callaza_lsField = callaza_loTemprec["IBAN"].ToString();
                        lsXml = lsXml + "<Id>" + callaza_lsField + "</Id>";
                        lsXml = lsXml + "</Othr>";
                        lsXml = lsXml + "</Id>";
                        lsXml = lsXml + "</CdtrAcct>";
                        // Reset for every document so that one row's remittance layout never
                        // carries over; the list itself is refreshed only when lbTmpBool is true.
                        callaza_lbZlozenky = false;
                        if (lbTmpBool)
                        {
                            // The output loop reads indexes 0 to 3, so m_GetZlozenka must return
                            // at least four entries. Only entries 1 to 3 decide whether this
                            // layout is used; a non-empty entry 0 alone does not switch it on.
                            callaza_lArrTmpList = m_GetZlozenka(callaza_loTemprec);
                            for (callaza_i = 1; callaza_i < 4; callaza_i++)
                            {
                                if (callaza_lArrTmpList[callaza_i].ToString() != "")
                                {
                                    callaza_lbZlozenky = true;
                                    break;
                                }
                            }
                        }
                        // When the flag is set, every non-empty entry 0 to 3 becomes its own Ustrd
                        // line, and the note and symbol lines of the other branch are not written.
                        if (callaza_lbZlozenky)
                        {
                            // uzemky
                            lsXml = lsXml + "<RmtInf>";
                            for (ii = 0; ii < 4; ii++)
                            {
                                if (callaza_lArrTmpList[ii].ToString() != "")
                                {
                                    // Each entry is cleaned and re-encoded but not cut to a
                                    // length.
                                    callaza_lsField = CALLAZA_m_PrekodujRetazec(
                                    CALLAZA_m_OcistiRetazecPreXML(callaza_lArrTmpList[ii].ToString()), "", false);
                                    lsXml = lsXml + "<Ustrd>" + callaza_lsField + "</Ustrd>";
                                }
                            }
                            lsXml = lsXml + "</RmtInf>";
                        }
                        else
                        {
                            // standardny zapis
                            lsXml = lsXml + "<RmtInf>";
                            // Otherwise RmtInf holds the note Pozn when it is non-empty, then
                            // /EMCV/ with the 10-character variable symbol (Avizo preferred), then
                            // /EMCS/ with the specific symbol or nothing. The constant symbol
                            // appears only in EndToEndId.
                            callaza_lsField = CALLAZA_m_PrekodujRetazec(
                                CALLAZA_m_OcistiRetazecPreXML(callaza_loTemprec["Pozn"].ToString()), "", false);
                            if (callaza_lsField != "")
                            {
                                lsXml = lsXml + "<Ustrd>" + callaza_lsField + "</Ustrd>";
                            }
                            if (callaza_loTemprec["Avizo"].ToString() != "")
                            {
                                callaza_lsField = "/EMCV/" + callaza_loTemprec["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
                            }
                            else
                            {
                                callaza_lsField = "/EMCV/" + callaza_loTemprec["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                            }
                            // The /EMCV/ line is always written; with an empty Avizo and VarSym it
                            // becomes /EMCV/0000000000.
                            lsXml = lsXml + "<Ustrd>" + callaza_lsField + "</Ustrd>";
                            if (callaza_loTemprec["SpecSym"].ToString().Trim() != "")
                            {
                                callaza_lsField = "/EMCS/" + callaza_loTemprec["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                            }
                            else
                            {
                                callaza_lsField = "/EMCS/";
                            }
                            lsXml = lsXml + "<Ustrd>" + callaza_lsField + "</Ustrd>";
                            lsXml = lsXml + "</RmtInf>";
                        }
                        lsXml = lsXml + "</CdtTrfTxInf>";
                        // Transactions are appended in the order Select returns them.
                        UlozkyElem = UlozkyElem + lsXml;
                    } // DataRow
                    // The PmtInf header is built after its transactions, so that UlozkyElem can be
                    // appended at its end.
                    lsXml = "<PmtInf>";
                    // PmtInfId example: the third due-date group gets PM-<MsgID>-3.
                    callaza_lsField = "PM-" + MsgID + "-" + callaza_lCCounter.ToString();
                    lsXml = lsXml + "<PmtInfId>" + callaza_lsField + "</PmtInfId>";
                    lsXml = lsXml + "<PmtMtd>TRF</PmtMtd>";
                    lsXml = lsXml + "<PmtTpInf>";
                    lsXml = lsXml + "<LclInstrm>";
                    // Proprietary local instrument CITI574 marks every block of this file.
                    lsXml = lsXml + "<Prtry>CITI574</Prtry>";
                    lsXml = lsXml + "</LclInstrm>";
                    lsXml = lsXml + "</PmtTpInf>";
                    // CALLAZA_m_DateToSep expects DueDate text that starts with YYYYMMDD; a
                    // shorter value makes Substring throw.
                    callaza_lsField = CALLAZA_m_DateToSep(callaza_ldDueDate, "-");
                    lsXml = lsXml + "<ReqdExctnDt>" + callaza_lsField + "</ReqdExctnDt>";
                    lsXml = lsXml + "<Dbtr>";
                    lsXml = lsXml + "<Nm>" + NazovFirmy + "</Nm>";
                    // PstlAdr is written when any of street, city or the third address value is
                    // non-empty. Ctry is then always written, and each AdrLine only when its value
                    // is non-empty. For example, an empty street and city with a non-empty third
                    // value gives a PstlAdr containing only Ctry.
                    if ((UlicaFirmy + MestoFSFirmy + TempRetString) != "")
                    {
                        lsXml = lsXml + "<PstlAdr>";
                        lsXml = lsXml + "<Ctry>" + Krajina + "</Ctry>";
                        if (UlicaFirmy != "")
                        {
                            lsXml = lsXml + "<AdrLine>" + UlicaFirmy + "</AdrLine>";
                        }
                        if (MestoFSFirmy != "")
                        {
                            lsXml = lsXml + "<AdrLine>" + MestoFSFirmy + "</AdrLine>";
                        }
                        lsXml = lsXml + "</PstlAdr>";
                    }
                    lsXml = lsXml + "</Dbtr>";
                    lsXml = lsXml + "<DbtrAcct>";
                    lsXml = lsXml + "<Id>";
                    // Spaces are removed from the debtor IBAN before it is written.
                    callaza_lsField = (callaza_lMyBankInfo["iban"].ToString()).Replace(" ", "");
                    lsXml = lsXml + "<Othr>";
                    lsXml = lsXml + "<Id>" + callaza_lsField + "</Id>";
                    lsXml = lsXml + "</Othr>";
                    lsXml = lsXml + "</Id>";
                    lsXml = lsXml + "</DbtrAcct>";
                    lsXml = lsXml + "<DbtrAgt>";		// banka platitela
                    lsXml = lsXml + "<FinInstnId>";
                    callaza_lsField = callaza_lMyBankInfo["swift"].ToString();
                    lsXml = lsXml + "<BIC>" + callaza_lsField + "</BIC>";
                    lsXml = lsXml + "</FinInstnId>";
                    lsXml = lsXml + "</DbtrAgt>";
                    // The collected CdtTrfTxInf elements follow the debtor data inside the block.
                    lsXml = lsXml + UlozkyElem;
                    lsXml = lsXml + "</PmtInf>";
                    // Blocks accumulate as one string until all due dates are processed.
                    PmtInfElem = PmtInfElem + lsXml;
                } // DueDate
                // All blocks are parsed at once, so a malformed value anywhere throws here, before
                // any file exists.
                lXmlDocFrgPmtInfTemp.InnerXml = PmtInfElem;
                lsXml = "<CstmrCdtTrfInitn>";
                // Root content order: GrpHdr first, then all PmtInf blocks, both inside
                // CstmrCdtTrfInitn.
                lsXml = lsXml + lXmlDocFrgGrpHdr.InnerXml + lXmlDocFrgPmtInfTemp.InnerXml;
                lsXml = lsXml + "</CstmrCdtTrfInitn>";
                lXmlDocFrgPain.InnerXml = lsXml;
                // Replaces the content of the empty root element with the assembled message.
                lXmlNode.InnerXml = lXmlDocFrgPain.InnerXml;
                // save the output to a file
                callaza_lXmlOutFile = new XmlTextWriter(callaza_a_sOutputFile, System.Text.Encoding.UTF8);
                // The writer is opened only after the whole document has been built, so
                // callaza_lXmlOutFile is non-null in the catch block only for failures during or
                // after writing.
                callaza_lXmlOutFile.Formatting = Formatting.Indented;
                // WriteContentTo writes the XML declaration and the root element; Indented
                // formatting affects only the layout.
                lxmlXmlDoc.WriteContentTo(callaza_lXmlOutFile);
                callaza_lXmlOutFile.Flush();
                // Close releases the file handle, and success is flagged only after it.
                callaza_lXmlOutFile.Close();
                lbFuncRetVal = true;
            }
            catch (Exception exc)
            {
                // A file that was opened may be incomplete, so it is closed and deleted. Errors in
                // this cleanup are swallowed so that the message below is still shown.
                if (callaza_lXmlOutFile != null)
                {
                    try
                    {
                        callaza_lXmlOutFile.Close();
                        // The assignment inside the call rebuilds the out path from the same
                        // parts, so the caller still receives the path of the deleted file.
                        File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch
                    {
                    }
                }
                try
                {
                    // With a non-empty series, the statement in callaza_i_sSelectDeleteBABO1 is
                    // run after replacing callaza_parameter with the series; any failure of it is
                    // ignored.
                    if (callaza_a_sSeries != "")
                    {
                        callaza_lsQuery = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        CALLAZA_m_ExecSQLCommand(callaza_lsQuery);
                    }
                }
                catch
                {
                }
                // The exception text is shown to the user, and the method then returns false.
                CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
            }
            finally
            {
                // Runs on every exit path, including the early returns after the ERR check and
                // after the file name request.
                CALLAZA_m_ReleaseDataTable(callaza_i_oQueryReturnDataTable);
                CALLAZA_m_ReleaseDataTable(callaza_loPaymentDataTable);
            }
            // True only when the file was written and closed without an exception.
            return lbFuncRetVal;
        }

        /// <summary>
        /// Creates Citibank-SEPA file.
        /// </summary>
        public bool CALLAZA_m_CreateFile_CitiBank_SX(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName,
            string callaza_a_sExt, int callaza_a_iLength,
            string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments,
             string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            // Follows the same steps as the CITI574 builder above; the comments here describe
            // where the output differs.
            bool lbFuncRetVal = false;
            callaza_a_sOutputFile = "";
            XmlTextWriter callaza_lXmlOutFile = null;
            string callaza_lsQuery;
            DataTable callaza_loPaymentDataTable = null;
            DataTable callaza_i_oQueryReturnDataTable = null;
            int callaza_lCCounter;
            string callaza_lsField, callaza_sReturnValue;
            decimal callaza_lcCtrlSum;
            string TempRetString;
            bool lbTmpBool;
            ArrayList callaza_lArrTmpList;
            // callaza_lBPSEPARow keeps the CALLAZA_m_GetBPInfo result, which supplies the creditor
            // postal address.
            Hashtable callaza_lMyBankInfo, callaza_lBPRow, callaza_lBPSEPARow;
            string callaza_lsCur;
            int callaza_lm35, callaza_lm70;
            string NazovFirmy, UlicaFirmy, MestoFSFirmy;
            string Krajina;
            // lbCurRead, CurValue and ChargesValue hold file-wide values: the currency is fixed,
            // and the charge bearer is read once.
            bool lbCurRead;
            string CurValue, ChargesValue;
            string DatumTvorby, MsgID;
            XmlDocument lxmlXmlDoc;
            XmlElement lXmlNode;
            XmlDocumentFragment lXmlDocFrgPain, lXmlDocFrgGrpHdr, lXmlDocFrgPmtInfTemp;
            string lsXml, PmtInfElem, UlozkyElem;
            string callaza_ldDueDate;
            int callaza_lCurrPayment;
            // Amount of the current due-date row, written as that PmtInf's CtrlSum.
            decimal callaza_lcAmountInPayment;
            DataRow[] CALLAZA_lDR;
            int callaza_i, ii;
            bool callaza_lbZlozenky;
            try
            {
                callaza_lCCounter = 0;
                callaza_sReturnValue = "";
                callaza_lsQuery = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                callaza_lsQuery = callaza_lsQuery.Replace("callaza_parameter(Grouped)", (callaza_a_bGroupPayments ? "1" : "0"));
                callaza_i_oQueryReturnDataTable = CALLAZA_m_GetDataTable(callaza_lsQuery);
                callaza_lsQuery = callaza_i_sSelectSepa_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                callaza_loPaymentDataTable = CALLAZA_m_GetDataTable(callaza_lsQuery);
                callaza_lsQuery = callaza_i_sSelectSepa_02.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                callaza_lcCtrlSum = CALLAZA_m_ParseDecimal(CALLAZA_m_GetFirstValueFromRecord(callaza_lsQuery));
                // The same ERR-row check as above: a single ERR column aborts before a file name
                // is reserved, and finally still releases the tables.
                if ((callaza_i_oQueryReturnDataTable != null) && (callaza_i_oQueryReturnDataTable.Rows.Count == 1)
                    && (callaza_i_oQueryReturnDataTable.Columns.Count == 1)
                    && (callaza_i_oQueryReturnDataTable.Columns[0].ColumnName == "ERR"))
                {
                    callaza_sReturnValue = callaza_i_oQueryReturnDataTable.Rows[0][0].ToString();
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_sReturnValue);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return lbFuncRetVal;
                }
                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut,
                    callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries,
                    out callaza_a_sFileName))
                {
                    return lbFuncRetVal;
                }
                // The file suffix again ends MsgID, so this method also needs a name at least
                // callaza_a_iLength characters long.
                callaza_lsField = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;
                // Remittance lines from m_GetZlozenka again depend on ungrouped payments and all
                // four JDT1 columns.
                lbTmpBool = (!callaza_a_bGroupPayments) && (m_ExistsUserColumns("JDT1",
                    (
                        "'CALLAZA_BZPP1','CALLAZA_BZPP2'," 
                        + "'CALLAZA_BZPP3','CALLAZA_BZPP4'"
                    )
                    ) == 4);
                callaza_lbZlozenky = false;
                callaza_lArrTmpList = new ArrayList();
                callaza_lMyBankInfo = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod);
                callaza_lsCur = "\"";
                callaza_lm35 = 35;
                callaza_lm70 = 70;
                CALLAZA_m_GetAdminInfo("CompanyName", ref callaza_sReturnValue);
                // Company name and address are cleaned, cut and re-encoded exactly as in the
                // CITI574 builder.
                NazovFirmy = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_sReturnValue), "", false);
                NazovFirmy = NazovFirmy.PadRight(callaza_lm70, ' ').Substring(0, callaza_lm70).Trim();
                CALLAZA_m_GetCompanyAddresses(out UlicaFirmy, out MestoFSFirmy, out TempRetString, true);
                UlicaFirmy = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(UlicaFirmy).PadRight(callaza_lm35, ' ').Substring(0, callaza_lm35).Trim(), "", false);
                MestoFSFirmy = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(MestoFSFirmy).PadRight(callaza_lm35, ' ').Substring(0, callaza_lm35).Trim(), "", false);
                CALLAZA_m_GetAdminInfo("Country", ref callaza_sReturnValue);
                Krajina = callaza_sReturnValue;
                // CurValue fixes every amount and the debtor account currency to EUR. ChargesValue
                // starts as SHAR and keeps that value only if no transaction row is read at all.
                lbCurRead = true;
                CurValue = "EUR";
                ChargesValue = "SHAR";
                DatumTvorby = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
                MsgID = DateTime.Now.ToString("yyyyMMdd-HHmmss") + "-" + callaza_lsField;
                // MSG header
                lxmlXmlDoc = new XmlDocument();
                // Unlike the CITI574 file, xsi is bound to the standard XMLSchema-instance
                // namespace.
                lsXml = "<?xml version='1.0' encoding='UTF-8'?>" +
                    "<Document xmlns='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'>"
                    + "</Document>";
                lxmlXmlDoc.LoadXml(lsXml);
                lXmlNode = lxmlXmlDoc.DocumentElement;
                lXmlDocFrgPain = lxmlXmlDoc.CreateDocumentFragment();
                lXmlDocFrgGrpHdr = lxmlXmlDoc.CreateDocumentFragment();
                lsXml = "<GrpHdr>";
                callaza_lsField = "MS-" + MsgID;
                lsXml = lsXml + "<MsgId>" + callaza_lsField + "-" + _sAddonVersionNum + "N</MsgId>";
                lsXml = lsXml + "<CreDtTm>" + DatumTvorby + "</CreDtTm>";
                // File-level NbOfTxs and CtrlSum are computed as in the other variant, from the
                // document rows and the third query.
                callaza_lsField = (callaza_i_oQueryReturnDataTable.Rows.Count).ToString();
                lsXml = lsXml + "<NbOfTxs>" + callaza_lsField + "</NbOfTxs>";
                callaza_lsField = CALLAZA_m_TransformNumberToString(callaza_lcCtrlSum, 2);
                lsXml = lsXml + "<CtrlSum>" + callaza_lsField + "</CtrlSum>";
                lsXml = lsXml + "<InitgPty>";
                lsXml = lsXml + "<Nm>" + NazovFirmy + "</Nm>";
                lsXml = lsXml + "</InitgPty>";
                lsXml = lsXml + "</GrpHdr>";
                lXmlDocFrgGrpHdr.InnerXml = lsXml;
                // MSG data
                lXmlDocFrgPmtInfTemp = lxmlXmlDoc.CreateDocumentFragment();
                PmtInfElem = "";
                foreach (DataRow callaza_loPaymentDataRow in callaza_loPaymentDataTable.Rows)	// cez vsetky DueDate
                {
                    callaza_lCCounter++;
                    UlozkyElem = "";
                    callaza_ldDueDate = callaza_loPaymentDataRow["DueDate"].ToString();
                    // The per-group CtrlSum comes from the due-date row's Amount, not from a sum
                    // over the filtered documents.
                    callaza_lcAmountInPayment = CALLAZA_m_ParseDecimal(callaza_loPaymentDataRow["Amount"].ToString());
                    callaza_lCurrPayment = 0;
                    // The document rows of this due date; their count becomes the PmtInf NbOfTxs.
                    CALLAZA_lDR = callaza_i_oQueryReturnDataTable.Select("DueDate='" + callaza_ldDueDate + "'");	// filter
                    foreach (DataRow callaza_loTemprec in CALLAZA_lDR)
                    {
                        callaza_lCurrPayment++;
                        // Here the business partner data is kept for the creditor's country,
                        // street and city.
                        callaza_lBPSEPARow = CALLAZA_m_GetBPInfo(callaza_loTemprec["CardCode"].ToString());
                        callaza_lBPRow = CALLAZA_m_GetBPBankInfo(callaza_loTemprec);
                        // naplnim "CdtTrfTxInf" pre jednotlive dokumenty
                        lsXml = "<CdtTrfTxInf>";
                        lsXml = lsXml + "<PmtId>";
                        // Identifiers and the /VS, /SS, /KS EndToEndId follow the same padding
                        // rules as in the CITI574 builder.
                        callaza_lsField = "IN-" + MsgID + "-" + callaza_lCCounter.ToString() + "-" + callaza_lCurrPayment.ToString();
                        lsXml = lsXml + "<InstrId>" + callaza_lsField + "</InstrId>";
                        callaza_lsField = "";
                        if (callaza_loTemprec["Avizo"].ToString() != "")
                        {
                            callaza_lsField = callaza_lsField + "/VS" + callaza_loTemprec["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        else
                        {
                            callaza_lsField = callaza_lsField + "/VS" + callaza_loTemprec["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        if (callaza_loTemprec["SpecSym"].ToString().Trim() != "")
                        {
                            callaza_lsField = callaza_lsField + "/SS" + callaza_loTemprec["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        else
                        {
                            callaza_lsField = callaza_lsField + "/SS";
                        }
                        if (callaza_loTemprec["ConsSym"].ToString().Trim() != "")
                        {
                            callaza_lsField = callaza_lsField + "/KS" + callaza_loTemprec["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4);
                        }
                        else
                        {
                            callaza_lsField = callaza_lsField + "/KS";
                        }
                        lsXml = lsXml + "<EndToEndId>" + callaza_lsField + "</EndToEndId>";
                        lsXml = lsXml + "</PmtId>";
                        lsXml = lsXml + "<Amt>";
                        // Only the first transaction of the whole file sets ChargesValue. Later
                        // rows and groups reuse it, so every PmtInf carries that one charge
                        // bearer.
                        if (lbCurRead)
                        {
                            ChargesValue = callaza_loTemprec["Charges"].ToString();
                            lbCurRead = false;
                        }
                        // DocCur is not read in this variant; every InstdAmt is labelled with
                        // CurValue.
                        callaza_lsField = CurValue;
                        lsXml = lsXml + "<InstdAmt Ccy=" + callaza_lsCur + callaza_lsField + callaza_lsCur + ">";
                        callaza_lsField = CALLAZA_m_TransformNumberToString(
                            CALLAZA_m_ParseDecimal(callaza_loTemprec["Amount"].ToString()), 2);
                        lsXml = lsXml + callaza_lsField + "</InstdAmt>";
                        lsXml = lsXml + "</Amt>";
                        // banka prijemcu
                        lsXml = lsXml + "<CdtrAgt>";
                        lsXml = lsXml + "<FinInstnId>";
                        callaza_lsField = callaza_lBPRow["swift"].ToString();
                        lsXml = lsXml + "<BIC>" + callaza_lsField + "</BIC>";
                        lsXml = lsXml + "</FinInstnId>";
                        lsXml = lsXml + "</CdtrAgt>";
                        // prijemca
                        lsXml = lsXml + "<Cdtr>";
                        callaza_lsField = CALLAZA_m_PrekodujRetazec(
                            CALLAZA_m_OcistiRetazecPreXML(callaza_loTemprec["CardName"].ToString()).PadRight(callaza_lm70, ' ').Substring(0, callaza_lm70).Trim(), "", false);
                        lsXml = lsXml + "<Nm>" + callaza_lsField + "</Nm>";
                        // The creditor PstlAdr is always written, with Ctry from countrycode.
                        // Street and city lines appear only when non-empty after cleaning and
                        // re-encoding, and they are not cut to a length.
                        lsXml = lsXml + "<PstlAdr>";
                        callaza_lsField = callaza_lBPSEPARow["countrycode"].ToString();
                        lsXml = lsXml + "<Ctry>" + callaza_lsField + "</Ctry>";
                        callaza_lsField = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_lBPSEPARow["street"].ToString()), "", false);
                        if (callaza_lsField != "")
                        {
                            lsXml = lsXml + "<AdrLine>" + callaza_lsField + "</AdrLine>";
                        }
                        callaza_lsField = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_lBPSEPARow["city"].ToString()), "", false);
                        if (callaza_lsField != "")
                        {
                            lsXml = lsXml + "<AdrLine>" + callaza_lsField + "</AdrLine>";
                        }
                        lsXml = lsXml + "</PstlAdr>";
                        lsXml = lsXml + "</Cdtr>";
                        // id prijemcu
                        lsXml = lsXml + "<CdtrAcct>";
                        lsXml = lsXml + "<Id>";
                        // The creditor IBAN goes into the IBAN element with spaces removed.
                        callaza_lsField = (callaza_loTemprec["IBAN"].ToString()).Replace(" ", "");
                        lsXml = lsXml + "<IBAN>" + callaza_lsField + "</IBAN>";

                        lsXml = lsXml + "</Id>";
                        lsXml = lsXml + "</CdtrAcct>";
                        // The remittance layout is chosen exactly as in the CITI574 builder:
                        // entries 1 to 3 switch to the list layout, which needs at least four
                        // entries.
                        callaza_lbZlozenky = false;
                        if (lbTmpBool)
                        {
                            callaza_lArrTmpList = m_GetZlozenka(callaza_loTemprec);
                            for (callaza_i = 1; callaza_i < 4; callaza_i++)
                            {
                                if (callaza_lArrTmpList[callaza_i].ToString() != "")
                                {
                                    callaza_lbZlozenky = true;
                                    break;
                                }
                            }
                        }

                        if (callaza_lbZlozenky)
                        {
                            // uzemky
                            lsXml = lsXml + "<RmtInf>";
                            for (ii = 0; ii < 4; ii++)
                            {
                                if (callaza_lArrTmpList[ii].ToString() != "")
                                {
                                    callaza_lsField = CALLAZA_m_PrekodujRetazec(
                                    CALLAZA_m_OcistiRetazecPreXML(callaza_lArrTmpList[ii].ToString()), "", false);
                                    lsXml = lsXml + "<Ustrd>" + callaza_lsField + "</Ustrd>";
                                }
                            }
                            lsXml = lsXml + "</RmtInf>";
                        }
                        else
                        {
                            // standardny zapis
                            lsXml = lsXml + "<RmtInf>";
                            // Fallback remittance: an optional note, then /EMCV/ and /EMCS/ lines,
                            // both always present.
                            callaza_lsField = CALLAZA_m_PrekodujRetazec(
                                CALLAZA_m_OcistiRetazecPreXML(callaza_loTemprec["Pozn"].ToString()), "", false);
                            if (callaza_lsField != "")
                            {
                                lsXml = lsXml + "<Ustrd>" + callaza_lsField + "</Ustrd>";
                            }
                            if (callaza_loTemprec["Avizo"].ToString() != "")
                            {
                                callaza_lsField = "/EMCV/" + callaza_loTemprec["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
                            }
                            else
                            {
                                callaza_lsField = "/EMCV/" + callaza_loTemprec["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                            }
                            lsXml = lsXml + "<Ustrd>" + callaza_lsField + "</Ustrd>";
                            if (callaza_loTemprec["SpecSym"].ToString().Trim() != "")
                            {
                                callaza_lsField = "/EMCS/" + callaza_loTemprec["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                            }
                            else
                            {
                                callaza_lsField = "/EMCS/";
                            }
                            lsXml = lsXml + "<Ustrd>" + callaza_lsField + "</Ustrd>";
                            lsXml = lsXml + "</RmtInf>";
                        }

                        lsXml = lsXml + "</CdtTrfTxInf>";
                        // Transactions stay in Select order within the block.
                        UlozkyElem = UlozkyElem + lsXml;
                    } // DataRow
                    lsXml = "<PmtInf>";
                    callaza_lsField = "PM-" + MsgID + "-" + callaza_lCCounter.ToString();
                    lsXml = lsXml + "<PmtInfId>" + callaza_lsField + "</PmtInfId>";
                    lsXml = lsXml + "<PmtMtd>TRF</PmtMtd>";

                    // Block-level NbOfTxs and CtrlSum are written only in this variant. For
                    // example, a due date with three matching documents gives NbOfTxs 3, while
                    // CtrlSum is that due-date row's Amount.
                    callaza_lsField = CALLAZA_lDR.Length.ToString();
                    lsXml = lsXml + "<NbOfTxs>" + callaza_lsField + "</NbOfTxs>";
                    callaza_lsField = CALLAZA_m_TransformNumberToString(callaza_lcAmountInPayment, 2);
                    lsXml = lsXml + "<CtrlSum>" + callaza_lsField + "</CtrlSum>";

                    // The service level code SEPA takes the place of the CITI574 local instrument.
                    lsXml = lsXml + "<PmtTpInf>";
                    lsXml = lsXml + "<SvcLvl>";
                    lsXml = lsXml + "<Cd>SEPA</Cd>";
                    lsXml = lsXml + "</SvcLvl>";
                    lsXml = lsXml + "</PmtTpInf>";
                    // The same YYYYMMDD precondition applies to the due date here.
                    callaza_lsField = CALLAZA_m_DateToSep(callaza_ldDueDate, "-");
                    lsXml = lsXml + "<ReqdExctnDt>" + callaza_lsField + "</ReqdExctnDt>";
                    lsXml = lsXml + "<Dbtr>";
                    lsXml = lsXml + "<Nm>" + NazovFirmy + "</Nm>";
                    // The debtor address rules match the other builder.
                    if ((UlicaFirmy + MestoFSFirmy + TempRetString) != "")
                    {
                        lsXml = lsXml + "<PstlAdr>";
                        lsXml = lsXml + "<Ctry>" + Krajina + "</Ctry>";
                        if (UlicaFirmy != "")
                        {
                            lsXml = lsXml + "<AdrLine>" + UlicaFirmy + "</AdrLine>";
                        }
                        if (MestoFSFirmy != "")
                        {
                            lsXml = lsXml + "<AdrLine>" + MestoFSFirmy + "</AdrLine>";
                        }
                        lsXml = lsXml + "</PstlAdr>";
                    }
                    lsXml = lsXml + "</Dbtr>";
                    lsXml = lsXml + "<DbtrAcct>";
                    lsXml = lsXml + "<Id>";
                    // The debtor IBAN is written without spaces in the IBAN element, followed by
                    // the account currency CurValue.
                    callaza_lsField = (callaza_lMyBankInfo["iban"].ToString()).Replace(" ", "");
                    lsXml = lsXml + "<IBAN>" + callaza_lsField + "</IBAN>";
                    lsXml = lsXml + "</Id>";
                    lsXml = lsXml + "<Ccy>" + CurValue + "</Ccy>";
                    lsXml = lsXml + "</DbtrAcct>";
                    lsXml = lsXml + "<DbtrAgt>";		// banka platitela
                    lsXml = lsXml + "<FinInstnId>";
                    callaza_lsField = callaza_lMyBankInfo["swift"].ToString();
                    lsXml = lsXml + "<BIC>" + callaza_lsField + "</BIC>";
                    lsXml = lsXml + "</FinInstnId>";
                    lsXml = lsXml + "</DbtrAgt>";
                    // ChrgBr sits at block level after DbtrAgt and before the transactions,
                    // holding the file-wide value.
                    lsXml = lsXml + "<ChrgBr>" + ChargesValue + "</ChrgBr>";
                    lsXml = lsXml + UlozkyElem;
                    lsXml = lsXml + "</PmtInf>";
                    PmtInfElem = PmtInfElem + lsXml;
                } // DueDate
                // Parsing and writing proceed as in the CITI574 builder, so malformed content
                // fails before the file is opened.
                lXmlDocFrgPmtInfTemp.InnerXml = PmtInfElem;
                lsXml = "<CstmrCdtTrfInitn>";
                lsXml = lsXml + lXmlDocFrgGrpHdr.InnerXml + lXmlDocFrgPmtInfTemp.InnerXml;
                lsXml = lsXml + "</CstmrCdtTrfInitn>";
                lXmlDocFrgPain.InnerXml = lsXml;
                lXmlNode.InnerXml = lXmlDocFrgPain.InnerXml;
                // save the output to a file
                callaza_lXmlOutFile = new XmlTextWriter(callaza_a_sOutputFile, System.Text.Encoding.UTF8);
                callaza_lXmlOutFile.Formatting = Formatting.Indented;
                lxmlXmlDoc.WriteContentTo(callaza_lXmlOutFile);
                callaza_lXmlOutFile.Flush();
                callaza_lXmlOutFile.Close();
                lbFuncRetVal = true;
            }
            catch (Exception exc)
            {
                // Failure cleanup mirrors the other builder: close and delete an opened file, then
                // run the series cleanup statement, ignoring failures of both.
                if (callaza_lXmlOutFile != null)
                {
                    try
                    {
                        callaza_lXmlOutFile.Close();
                        File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch
                    {
                    }
                }
                try
                {
                    if (callaza_a_sSeries != "")
                    {
                        callaza_lsQuery = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        CALLAZA_m_ExecSQLCommand(callaza_lsQuery);
                    }
                }
                catch
                {
                }
                CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
            }
            finally
            {
                // Releases both tables on every exit path.
                CALLAZA_m_ReleaseDataTable(callaza_i_oQueryReturnDataTable);
                CALLAZA_m_ReleaseDataTable(callaza_loPaymentDataTable);
            }
            return lbFuncRetVal;
        }
        /// <summary>
        /// Reorders a YYYYMMDD-style string into day, month and year joined by the separator. The
        /// year is its last two digits (positions 2 to 3) unless a_bYear4 asks for all four, e.g.
        /// separator '.' gives DD.MM.YY or DD.MM.YYYY. The input needs at least 8 characters, or
        /// Substring throws.
        /// </summary>
        private string CALLAZA_m_Date1To2(string callaza_a_sYYYYMMDD, string callaza_a_sSeparator, bool a_bYear4 = false)
        {
            string lsFuncRetVal = "";
            if (a_bYear4)
            {
                lsFuncRetVal = callaza_a_sYYYYMMDD.Substring(6, 2) + callaza_a_sSeparator + callaza_a_sYYYYMMDD.Substring(4, 2) + callaza_a_sSeparator + callaza_a_sYYYYMMDD.Substring(0, 4);
            }
            else
            {
                lsFuncRetVal = callaza_a_sYYYYMMDD.Substring(6, 2) + callaza_a_sSeparator + callaza_a_sYYYYMMDD.Substring(4, 2) + callaza_a_sSeparator + callaza_a_sYYYYMMDD.Substring(2, 2);
            }
            return lsFuncRetVal;
        }

        /// <summary>
        /// Inserts the separator after the year and month of a YYYYMMDD-style string, e.g. '-'
        /// gives YYYY-MM-DD as used for ReqdExctnDt. Characters after the eighth are dropped, and
        /// fewer than eight make Substring throw.
        /// </summary>
        private string CALLAZA_m_DateToSep(string callaza_a_sYYYYMMDD, string callaza_a_sSeparator)
        {
            string lsFuncRetVal = "";
            lsFuncRetVal = callaza_a_sYYYYMMDD.Substring(0, 4) + callaza_a_sSeparator + callaza_a_sYYYYMMDD.Substring(4, 2) + callaza_a_sSeparator + callaza_a_sYYYYMMDD.Substring(6, 2);
            return lsFuncRetVal;
        }
        #endregion Build pain.001
    }
}
