/*
 * Builds bank payment export files for one payment series: an ISO 20022 pain.001.001.03
 * credit-transfer XML file and a comma-separated ASCII text file. Both methods follow the same
 * order: load the series' payment lines through SQL templates whose placeholders are replaced with
 * the series and the grouping flag, stop with a localized message if the query answers with a
 * single ERR column, reserve the next file name with CALLAZA_m_GetNextFileNameDB, and then write
 * the file. The XML method nests the lines under one PmtInf block per header row, matched by due
 * date. The text method writes one record per line plus a trailer. On an exception, either method
 * closes and deletes the partial file, runs the series delete statement and shows the exception
 * text.
 */
using System;
using System.IO;
using System.Data;
using System.Collections;
using System.Xml;

using SAPbouiCOM;
using SAPbobsCOM;

using CALLAZA.Base;

using DataTable = System.Data.DataTable;


namespace CALLAZA.BANKA
{
	public partial class CALLAZA_Bussiness :  CALLAZA.Base.Bussiness.CALLAZA_Bussiness
	{
        /// <summary>
        /// Returns true only after the XML file has been written and closed. callaza_a_sFileName is
        /// overwritten by the reserved name, and callaza_a_sOutputFile gets path + name + extension
        /// once that name exists. The reserved name must be at least callaza_a_iLength characters
        /// long, because its last callaza_a_iLength characters are used as the file sequence
        /// number.
        /// </summary>
        public bool CALLAZA_m_CreateFile_SEPACB(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            bool        callaza_l_bRetVal = false;

            callaza_a_sOutputFile       = "";

            XmlTextWriter callaza_l_clsXmlTxtWriter     = null;

            string          callaza_l_sSQL;

            DataTable       callaza_l_dtHeader          = null;
            DataTable       callaza_l_dtLines           = null;           // PLPR

            try
            {
                int         callaza_l_iCntGlobal        = 0;

                string      callaza_l_sCompanyName      = "";
                string      callaza_l_sNewParName       = "";
                string      callaza_l_sADrLine_01       = "";
                string      callaza_l_sADrLine_02       = "";
                string      callaza_l_sADrLine_03       = "";
                string      callaza_l_sCountry          = "";

                Hashtable   callaza_l_oMyBankInfo;
                Hashtable   callaza_l_oBPBankInfo;

                string      callaza_l_sCstmrCdtTrfInitnHeads;

                string      callaza_l_sNew;

                XmlDocument xmlDoc;
                XmlElement  rootElement;
                XmlDocumentFragment callaza_l_oXmlDocFrag;
                XmlDocumentFragment xmlDocFragPart01;
                XmlDocumentFragment xmlDocFragPart02;


                // ********************
                string      callaza_l_sDueDate;
                decimal     callaza_l_SumAmount;
                string      callaza_l_sDocCur;
                int         callaza_l_iCntLocal;
                string      callaza_l_sBIC_Swift;
                string      callaza_l_sNodesDetls;
                string      callaza_l_sExtTansfrID;

                string      callaza_l_sPurpos;

                DataRow[]   callaza_l_dtRows;

                // The lines query gets the series and "1" or "0" for grouping by plain text
                // replacement. This one table supplies the group NbOfTxs and every CdtTrfTxInf.
                callaza_l_sSQL  = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                callaza_l_sSQL  = callaza_l_sSQL.Replace("callaza_parameter(Grouped)", (callaza_a_bGroupPayments ? "1" : "0"));
                callaza_l_dtLines = CALLAZA_m_GetDataTable(callaza_l_sSQL);

                // Each header row must provide DueDate and Amount columns. Its DueDate selects the
                // lines that form its PmtInf block, and its Amount becomes that block's CtrlSum.
                callaza_l_sSQL  = callaza_i_sSelectSepa_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                callaza_l_dtHeader   = CALLAZA_m_GetDataTable(callaza_l_sSQL);

                callaza_l_sSQL  = callaza_i_sSelectSepa_02.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                // The group CtrlSum comes from its own query and is not added up from the line
                // amounts. It matches the transactions only as far as the two queries agree.
                callaza_l_SumAmount     = CALLAZA_m_ParseDecimal(CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSQL));

                // The stored procedure reports an error as exactly one row and one column named
                // ERR. The value is an error code that is looked up for this add-on, with %par1%
                // turned into a line break. Nothing is written and false is returned. The header
                // and sum queries have already run by this point, and the finally block still
                // releases both tables.
                if (callaza_l_dtLines != null && callaza_l_dtLines.Rows.Count == 1 && callaza_l_dtLines.Columns.Count == 1 && callaza_l_dtLines.Columns[0].ColumnName == "ERR")
                {
                    string sErrCode = callaza_l_dtLines.Rows[0][0].ToString();

                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", sErrCode);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");

                    return callaza_l_bRetVal;
                }


                // If no file name can be reserved, the method returns false before any file or XML
                // is created.
                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
                {
                    return callaza_l_bRetVal;
                }

                string      callaza_l_sFileSeqNum;

                // For example, a reserved name "PAY000123" with length 6 gives "000123". This
                // suffix ends every MsgId, PmtInfId and InstrId, so ids from different files
                // differ.
                callaza_l_sFileSeqNum   = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);
                callaza_a_sOutputFile   = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;

                callaza_l_oMyBankInfo   = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod);

                // nacitanie udajov o mojej [Our company] banke


                string      callaza_l_sQuotes               = "\"";

                // maximalne velkosti 
                int         callaza_l_iEntityLen            = 35;                     // iPodla XSD         = 35
                // Limits of 70 characters for names and 35 for address lines. PadRight followed by
                // Substring(0, n) cuts longer text to n characters, and Trim then removes the
                // padding, so shorter text keeps its own length.
                int         callaza_l_iIdLen                = 70;

                string      callaza_l_sCRAB_CompanyName     = "";

                // NAZOV Firmy
                CALLAZA_m_GetAdminInfo("CompanyName",   ref     callaza_l_sNewParName);
                // The company name goes through CALLAZA_m_OcistiRetazecPreXML and then
                // CALLAZA_m_PrekodujRetazec before it is cut to 70. The cleaned text goes straight
                // into the XML strings below.
                callaza_l_sCompanyName  = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_l_sNewParName), "", false);
                callaza_l_sCompanyName  = callaza_l_sCompanyName.PadRight(callaza_l_iIdLen, ' ').Substring(0, callaza_l_iIdLen).Trim();

                // POSTAL Adresa
                CALLAZA_m_GetCompanyAddresses(out callaza_l_sADrLine_01, out callaza_l_sADrLine_02, out callaza_l_sADrLine_03, true); 

                // iba si vyberie z Company Adress. [ ... Postal a Str
                callaza_l_sADrLine_01       = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_l_sADrLine_01   ).PadRight(callaza_l_iEntityLen, ' ').Substring(0, callaza_l_iEntityLen).Trim(), "", false);
                callaza_l_sADrLine_02       = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_l_sADrLine_02   ).PadRight(callaza_l_iEntityLen, ' ').Substring(0, callaza_l_iEntityLen).Trim(), "", false);

                // callaza_l_sNewParName works as a scratch variable across the whole method. Here
                // it carries the country code, which is copied out at once before the variable is
                // reused.
                CALLAZA_m_GetAdminInfo("Country", ref callaza_l_sNewParName);
                callaza_l_sCountry      = callaza_l_sNewParName;

                DateTime    callaza_l_sNow;
                string      callaza_l_sNow_01;
                string      callaza_l_sIdBase;



                // ----------------

                callaza_l_sNow          = DateTime.Now;
                // CreDtTm uses local time with no zone offset, in the form yyyy-MM-ddTHH:mm:ss.
                callaza_l_sNow_01       = callaza_l_sNow.ToString("yyyy-MM-ddTHH:mm:ss");               // Current Time in the XmlFile

                callaza_l_sNow          = DateTime.Now;
                // The shared id base has the shape yyyyMMdd-HHmmss-<sequence>. It takes the prefix
                // MS- for the message, PM- for each payment block and IN- for each instruction.
                callaza_l_sIdBase       = callaza_l_sNow.ToString("yyyyMMdd-HHmmss") + "-" + callaza_l_sFileSeqNum;

                xmlDoc          = new XmlDocument();

                callaza_l_sNew      = "<?xml version=\'1.0\' encoding=\'UTF-8\'?>";
                // The root Document element with the pain.001.001.03 namespace and schema location
                // is loaded first. The whole CstmrCdtTrfInitn content is later placed inside it in
                // a single step.
                callaza_l_sNew     += "<Document xmlns=\'urn:iso:std:iso:20022:tech:xsd:pain.001.001.03\' xmlns:xsi=\'http://www.w3.org/2001/XMLSchema-instance\' xsi:schemaLocation=\'urn:iso:std:iso:20022:tech:xsd:pain.001.001.03 pain.001.001.03.xsd\'>";
                callaza_l_sNew     += "</Document>";

                xmlDoc.LoadXml(callaza_l_sNew);

                rootElement     = xmlDoc.DocumentElement;

                // Initialize Header Elements                                                                   
                callaza_l_oXmlDocFrag   = xmlDoc.CreateDocumentFragment();
                xmlDocFragPart01    = xmlDoc.CreateDocumentFragment();


                // HEADERS
                callaza_l_sNew          = "<GrpHdr>";
                callaza_l_sNewParName   = "MS-" + callaza_l_sIdBase;
                // MsgId is "MS-", the id base, a dash, the add-on version number and a trailing
                // "N".
                callaza_l_sNew         += "<MsgId>" + callaza_l_sNewParName + "-" + _sAddonVersionNum + "N</MsgId>";

                callaza_l_sNew         += "<CreDtTm>" + callaza_l_sNow_01 + "</CreDtTm>";
                // NbOfTxs counts every row of the lines table. It equals the sum of the per-block
                // counts only if each line's DueDate matches exactly one header row.
                callaza_l_sNewParName   = callaza_l_dtLines.Rows.Count.ToString();
                callaza_l_sNew         += "<NbOfTxs>" + callaza_l_sNewParName + "</NbOfTxs>";

                // Amounts are written with two decimals by CALLAZA_m_TransformNumberToString, both
                // here and in every block and transaction.
                callaza_l_sNewParName   = CALLAZA_m_TransformNumberToString(callaza_l_SumAmount, 2);

                callaza_l_sNew         += "<CtrlSum>" + callaza_l_sNewParName + "</CtrlSum>";
                callaza_l_sNew         += "<InitgPty>";
                callaza_l_sNew         += "<Nm>" + callaza_l_sCompanyName + "</Nm>";

                // PstlAdr is written only when at least one of the three address lines is
                // non-empty. Ctry is then written as read, even if it is empty.
                if (callaza_l_sADrLine_01 + callaza_l_sADrLine_02 + callaza_l_sADrLine_03 != "")
                {
                    callaza_l_sNew     += "<PstlAdr>";
                    callaza_l_sNew     += "<Ctry>" + callaza_l_sCountry + "</Ctry>";

                    if (callaza_l_sADrLine_01 != "")
                    {
                        callaza_l_sNew += "<AdrLine>" + callaza_l_sADrLine_01 + "</AdrLine>";
                    }

                    if (callaza_l_sADrLine_02 != "")
                    {
                        callaza_l_sNew += "<AdrLine>" + callaza_l_sADrLine_02 + "</AdrLine>";
                    }

                    callaza_l_sNew += "</PstlAdr>";
                }
                callaza_l_sNew        += "</InitgPty>";
                callaza_l_sNew        += "</GrpHdr>";

                // Assigning InnerXml parses the string. Text that is not well-formed throws here,
                // before any file exists, and ends in the catch block.
                xmlDocFragPart01.InnerXml = callaza_l_sNew;

                xmlDocFragPart02           = xmlDoc.CreateDocumentFragment();


                // Collects every PmtInf block, one for each header row, in the order the header
                // query returns them.
                callaza_l_sCstmrCdtTrfInitnHeads   = "";

                // Dokumenty
                foreach (DataRow drHead in callaza_l_dtHeader.Rows)
                {
                    // Header rows are numbered from 1. The number appears in that block's PmtInfId
                    // and in its InstrIds.
                    callaza_l_iCntGlobal++;

                    // BANKY ODBERATEL
                    callaza_l_sNodesDetls                   = "";

                    callaza_l_sDueDate                      = drHead["DueDate"].ToString();

                    // Reuses the variable that held the group total. That total has already been
                    // placed into the GrpHdr string, so overwriting it here does not change the
                    // header.
                    callaza_l_SumAmount                     = CALLAZA_m_ParseDecimal(drHead["Amount"].ToString());

                    callaza_l_iCntLocal                     = 0;

                    // DataTable.Select compares the DueDate text, so lines join a block only when
                    // both tables give the date as identical text. Lines that match no header row
                    // appear in no block.
                    callaza_l_dtRows                        = callaza_l_dtLines.Select("DueDate='" + callaza_l_sDueDate  + "'");

                    // Transakcie
                    foreach (DataRow drLine in callaza_l_dtRows)
                    {
                        callaza_l_iCntLocal++;

                        // Runs for each line's CardCode before the partner's bank data is read
                        // from the same row.
                        CALLAZA_m_GetBPInfo( drLine["CardCode"].ToString());
                        callaza_l_oBPBankInfo   = CALLAZA_m_GetBPBankInfo(drLine);

                        callaza_l_sNew          = "";

                        // LINIE Transakcie
                        callaza_l_sNew         += "<CdtTrfTxInf>";
                        callaza_l_sNew         += "<PmtId>";

                        // For example, the third line of the second block gets InstrId "IN-<id
                        // base>-2-3".
                        callaza_l_sNewParName   = "IN-" + callaza_l_sIdBase + "-" + callaza_l_iCntGlobal.ToString() + "-" + callaza_l_iCntLocal.ToString();
                        callaza_l_sNew         += "<InstrId>" + callaza_l_sNewParName + "</InstrId>";


                        callaza_l_sExtTansfrID      = "";

                        // The EndToEndId is built from symbols. VS uses Avizo when it is present
                        // and VarSym otherwise, padded with leading zeros to 10 and cut to its
                        // first 10 characters. SS uses 10 characters, KS uses 4, and either is
                        // left as a bare tag when its value is blank. For example, VarSym "4711",
                        // no SpecSym and ConsSym "308" give "/VS0000004711/SS/KS0308".
                        if (drLine["Avizo"].ToString() != "")
                        {
                            callaza_l_sExtTansfrID /* /VSXXXXXXXXXX/SSXXXXXXXXXX/KSXXXX */ += "/VS" + drLine["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        else
                        {
                            callaza_l_sExtTansfrID /* /VSXXXXXXXXXX/SSXXXXXXXXXX/KSXXXX */ += "/VS" + drLine["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }


                        if (drLine["SpecSym"].ToString().Trim() != "")
                        {
                            callaza_l_sExtTansfrID /* /VSXXXXXXXXXX/SSXXXXXXXXXX/KSXXXX */ += "/SS" + drLine["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        else
                        {
                            callaza_l_sExtTansfrID /* /VSXXXXXXXXXX/SSXXXXXXXXXX/KSXXXX */ += "/SS";
                        }

                        if (drLine["ConsSym"].ToString().Trim() != "")
                        {
                            callaza_l_sExtTansfrID /* /VSXXXXXXXXXX/SSXXXXXXXXXX/KSXXXX */ += "/KS" + drLine["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4);
                        }
                        else
                        {
                            callaza_l_sExtTansfrID /* /VSXXXXXXXXXX/SSXXXXXXXXXX/KSXXXX */ += "/KS";
                        }


                        callaza_l_sNew         += "<EndToEndId>" + callaza_l_sExtTansfrID + "</EndToEndId>";


                        callaza_l_sNew         += "</PmtId>";



                        callaza_l_sNew         += "<Amt>";
                        callaza_l_sDocCur       = drLine["DocCur"].ToString();
                        // The instructed amount carries the line's own DocCur as its Ccy
                        // attribute. The debtor account currency below is fixed to EUR.
                        callaza_l_sNew         += "<InstdAmt Ccy=" + callaza_l_sQuotes + callaza_l_sDocCur + callaza_l_sQuotes + ">";
                        callaza_l_sNewParName   = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(drLine["Amount"].ToString()), 2);
                        callaza_l_sNew         += callaza_l_sNewParName + "</InstdAmt>";
                        callaza_l_sNew         += "</Amt>";


                        callaza_l_sNew         += "<CdtrAgt>";
                        // The partner bank data is a Hashtable. A missing "swift" key returns
                        // null, ToString then throws, and the whole file is abandoned through the
                        // catch block.
                        callaza_l_sBIC_Swift    = callaza_l_oBPBankInfo["swift"].ToString();
                        callaza_l_sNew         += "<FinInstnId>";
                        callaza_l_sNew         += "<BIC>" + callaza_l_sBIC_Swift + "</BIC>";
                        callaza_l_sNew         += "</FinInstnId>";
                        callaza_l_sNew         += "</CdtrAgt>";


                        callaza_l_sNew         += "<Cdtr>";
                        // The creditor name is cleaned and cut to 70 characters, just like the
                        // company name.
                        callaza_l_sNewParName   = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(drLine["CardName"].ToString()).PadRight(callaza_l_iIdLen, ' ').Substring(0, callaza_l_iIdLen).Trim(), "", false);
                        callaza_l_sNew         += "<Nm>" + callaza_l_sNewParName + "</Nm>";
                        callaza_l_sNew         += "</Cdtr>";


                        callaza_l_sNew         += "<CdtrAcct>";
                        callaza_l_sNew         += "<Id>";
                        // Spaces are removed, so an IBAN stored in groups of four is written as
                        // one unbroken string.
                        callaza_l_sNewParName   = drLine["IBAN"].ToString().Replace(" ", "");

                        callaza_l_sNew         += "<IBAN>" + callaza_l_sNewParName + "</IBAN>";
                        callaza_l_sNew         += "</Id>";
                        callaza_l_sNew         += "</CdtrAcct>";

                        // The Pozn text is cleaned the same way as names but not cut. RmtInf/Ustrd
                        // is added only when the cleaned text is non-empty.
                        callaza_l_sPurpos       = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(drLine["Pozn"].ToString()), "", false);

                        if (callaza_l_sPurpos != "")
                        {
                            callaza_l_sNew     += "<RmtInf>";
                            callaza_l_sNew     += "<Ustrd>" + callaza_l_sPurpos + "</Ustrd>";
                            callaza_l_sNew     += "</RmtInf>";
                        }

                        callaza_l_sNew         += "</CdtTrfTxInf>";

                        // Transactions are collected separately because, in PmtInf, they have to
                        // come after the debtor, account, agent and charge elements that are built
                        // below.
                        callaza_l_sNodesDetls  += callaza_l_sNew;
                    }


                    // Create the "PmtInf" for every Batch (Due Date)

                    callaza_l_sNew          = "<PmtInf>";

                    // PmtInfId is "PM-", the id base and the block number, for example "PM-<id
                    // base>-2".
                    callaza_l_sNewParName   = "PM-" + callaza_l_sIdBase + "-" + callaza_l_iCntGlobal.ToString();

                    callaza_l_sNew         += "<PmtInfId>" + callaza_l_sNewParName + "</PmtInfId>";

                    callaza_l_sNew         += "<PmtMtd>TRF</PmtMtd>";
                    callaza_l_sNew         += "<BtchBookg>false</BtchBookg>";


                    // The block NbOfTxs is the number of lines matched for this DueDate. The
                    // CtrlSum below is the header row's Amount.
                    callaza_l_sNewParName   = callaza_l_dtRows.Length.ToString();

                    callaza_l_sNew         += "<NbOfTxs>" + callaza_l_sNewParName + "</NbOfTxs>";

                    callaza_l_sNewParName   = CALLAZA_m_TransformNumberToString(callaza_l_SumAmount, 2);

                    callaza_l_sNew         += "<CtrlSum>" + callaza_l_sNewParName + "</CtrlSum>";
                    callaza_l_sNew         += "<PmtTpInf>";
                    callaza_l_sNew         += "<SvcLvl>";
                    callaza_l_sNew         += "<Cd>SEPA</Cd>";
                    callaza_l_sNew         += "</SvcLvl>";
                    callaza_l_sNew         += "</PmtTpInf>";

                    // ReqdExctnDt is the block's DueDate, passed through CALLAZA_m_DateToSep with
                    // "-" as the separator.
                    callaza_l_sNewParName   = CALLAZA_m_DateToSep(callaza_l_sDueDate, "-");
                    callaza_l_sNew         += "<ReqdExctnDt>" + callaza_l_sNewParName + "</ReqdExctnDt>";

                    callaza_l_sNew         += "<Dbtr>";
                    callaza_l_sNew         += "<Nm>" + callaza_l_sCompanyName + "</Nm>";


                    if (callaza_l_sADrLine_01 + callaza_l_sADrLine_02 + callaza_l_sADrLine_03 != "")
                    {
                        callaza_l_sNew     += "<PstlAdr>";
                        callaza_l_sNew     += "<Ctry>" + callaza_l_sCountry + "</Ctry>";

                        if (callaza_l_sADrLine_01 != "")
                        {
                            callaza_l_sNew += "<AdrLine>" + callaza_l_sADrLine_01 + "</AdrLine>";
                        }

                        if (callaza_l_sADrLine_02 != "")
                        {
                            callaza_l_sNew += "<AdrLine>" + callaza_l_sADrLine_02 + "</AdrLine>";
                        }

                        callaza_l_sNew += "</PstlAdr>";
                    }

                    callaza_l_sNew         += "</Dbtr>";


                    callaza_l_sNew         += "<DbtrAcct>";
                    callaza_l_sNew         += "<Id>";

                    // The debtor IBAN comes from the bank data of the payment method passed in,
                    // with spaces removed. It is the same for every block.
                    callaza_l_sCRAB_CompanyName     = callaza_l_oMyBankInfo["iban"].ToString();
                    callaza_l_sCRAB_CompanyName     = callaza_l_sCRAB_CompanyName.Replace(" ", "");
                    callaza_l_sNew     += "<IBAN>" + callaza_l_sCRAB_CompanyName + "</IBAN>";

                    callaza_l_sNew         += "</Id>";

                    // The debtor account currency is always written as EUR, whatever DocCur the
                    // lines carry.
                    callaza_l_sNewParName       = "EUR";
                    callaza_l_sNew         += "<Ccy>" + callaza_l_sNewParName + "</Ccy>";
                    callaza_l_sNew         += "</DbtrAcct>";


                    callaza_l_sNew         += "<DbtrAgt>";
                    callaza_l_sNew         += "<FinInstnId>";

                    callaza_l_sNewParName       = callaza_l_oMyBankInfo["swift"].ToString();
                    callaza_l_sNew         += "<BIC>" + callaza_l_sNewParName + "</BIC>";

                    callaza_l_sNew         += "</FinInstnId>";
                    callaza_l_sNew         += "</DbtrAgt>";

                    // Each block carries fixed values: transfer method TRF, BtchBookg false,
                    // service level SEPA and charge bearer SLEV.
                    callaza_l_sNew         += "<ChrgBr>SLEV</ChrgBr>";


                    // Node DETAIL
                    callaza_l_sNew         += callaza_l_sNodesDetls;

                    callaza_l_sNew        += "</PmtInf>";
                    callaza_l_sCstmrCdtTrfInitnHeads  += callaza_l_sNew;
                }

                // All blocks are parsed together here. With no header rows the string is empty,
                // and the document holds only GrpHdr.
                xmlDocFragPart02.InnerXml     = callaza_l_sCstmrCdtTrfInitnHeads;

                callaza_l_sNew                    = "<CstmrCdtTrfInitn>";

                callaza_l_sNew                   += xmlDocFragPart01.InnerXml;


                callaza_l_sNew                   += xmlDocFragPart02.InnerXml;

                callaza_l_sNew                   += "</CstmrCdtTrfInitn>";

                callaza_l_oXmlDocFrag.InnerXml    = callaza_l_sNew;

                // The complete CstmrCdtTrfInitn string becomes the content of the root Document.
                // The file is opened only after this, so parsing errors never leave a file behind.
                rootElement.InnerXml          = callaza_l_oXmlDocFrag.InnerXml;


                // The file is opened on the reserved path with UTF-8 encoding and indented
                // formatting. WriteContentTo writes the document's child nodes, including the
                // declaration loaded at the start.
                callaza_l_clsXmlTxtWriter             = new XmlTextWriter(callaza_a_sOutputFile, System.Text.Encoding.UTF8);
                callaza_l_clsXmlTxtWriter.Formatting  = Formatting.Indented;

                xmlDoc.WriteContentTo(callaza_l_clsXmlTxtWriter);
                callaza_l_clsXmlTxtWriter.Flush();
                callaza_l_clsXmlTxtWriter.Close();

                callaza_l_bRetVal                     = true;
            }
            catch (Exception ex)
            {
                // The writer exists only if the failure happened while writing. It is then closed
                // and the partial file deleted, and errors from either step are ignored.
                if (callaza_l_clsXmlTxtWriter != null)
                {
                    try
                    {
                        callaza_l_clsXmlTxtWriter.Close();
                        System.IO.File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch {}
                }

                try
                {
                    // With a non-empty series, callaza_i_sSelectDeleteBABO1 is run with the series
                    // put in place of its "callaza_parameter" placeholder. Its errors are ignored,
                    // so the exception message is shown in every case.
                    if (callaza_a_sSeries != "")
                    {
                        callaza_l_sSQL    = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);
                    }
                }
                catch {}

                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                // Runs on every path, including the ERR and file-name early returns, so both query
                // tables are released.
                CALLAZA_m_ReleaseDataTable(callaza_l_dtLines);
                CALLAZA_m_ReleaseDataTable(callaza_l_dtHeader);
            }


            return callaza_l_bRetVal;
        }


        /// <summary>
        /// Writes a comma-separated ASCII text file for the series, with the extension forced to
        /// ".txt". It returns true only after the trailer has been written. a_bErrSoft is set to
        /// true only when there are more than 99 lines; every other failure leaves it false.
        /// </summary>
        private bool CALLAZA_m_CreateFile_CitiBank_T(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile, out bool a_bErrSoft)
        {
            bool        callaza_l_bRetVal               = false;

            callaza_a_sOutputFile   = "";
            a_bErrSoft          = false;

            StreamWriter    callaza_l_oStrWriter        = null;

	        // The extension is replaced before the name is reserved, so the reserved name and the
	        // output path both use ".txt".
	        callaza_a_sExt                              = ".txt";

            string          callaza_l_sSQL;
            int             callaza_l_iCntItems         = 0;

            string          callaza_l_sNewFile;

            string          callaza_l_sTmp;     // tmp Value

            string          callaza_a_quotes            = "\"";
            string          callaza_a_fieldKey          = ",";

            DataTable       callaza_l_dtItemsData       = new DataTable();

            Hashtable       callaza_l_oMyBankInfo;
            decimal         callaza_l_dTotalAmt         = 0;


            try
            {
                callaza_l_iCntItems         = 0;

                // The two branches differ only in the grouping flag, "1" or "0", put into the same
                // lines query.
                if (callaza_a_bGroupPayments)
                {
                    callaza_l_sSQL          = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_l_sSQL          = callaza_l_sSQL.Replace("callaza_parameter(Grouped)", "1");
                    callaza_l_dtItemsData   = CALLAZA_m_GetDataTable(callaza_l_sSQL);
                }
                else
                {
                    callaza_l_sSQL          = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_l_sSQL          = callaza_l_sSQL.Replace("callaza_parameter(Grouped)", "0");

                    callaza_l_dtItemsData   = CALLAZA_m_GetDataTable(callaza_l_sSQL);                    
                }

                // Uses the same ERR convention as the XML export. A single ERR cell holds an error
                // code that is shown as a localized message, and false is returned with no file
                // written.
                if (callaza_l_dtItemsData != null && callaza_l_dtItemsData.Rows.Count == 1 && callaza_l_dtItemsData.Columns.Count == 1 && callaza_l_dtItemsData.Columns[0].ColumnName == "ERR")
                {
                    string   sErrCode = callaza_l_dtItemsData.Rows[0][0].ToString();

                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", sErrCode);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");

                    return callaza_l_bRetVal;
                }


                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
                {
                    return callaza_l_bRetVal;
                }

                string      callaza_l_sFileSeqNum = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);

                // Total No. of Trans <= 99
                if (callaza_l_dtItemsData.Rows.Count > 99)
                {
                    // With the limit at 99, record numbers run from 001 to 099 and the trailer
                    // number reaches at most 100. The check runs after the file name has already
                    // been reserved.
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateFile_CitiBank_T_01");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");

                    a_bErrSoft          = true;

                    return callaza_l_bRetVal;
                }

                // The file is opened without append, so an existing file of the same name is
                // overwritten. ASCII encoding writes any character outside ASCII as '?'.
                callaza_l_oStrWriter        = new StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, false, System.Text.Encoding.ASCII);
                callaza_a_sOutputFile       = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;

                callaza_l_oMyBankInfo       = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod);


                // fill rows
                foreach (DataRow drItem in callaza_l_dtItemsData.Rows)
                {
                    callaza_l_iCntItems++;

                    // Running total of the parsed line amounts, written in the trailer.
                    callaza_l_dTotalAmt         = callaza_l_dTotalAmt + CALLAZA_m_ParseDecimal(drItem["Amount"].ToString());

                    callaza_l_sTmp              = callaza_l_iCntItems.ToString().PadLeft(3, '0');

                    // 1 member record  to Body of the CitiBank File
                    callaza_l_sNewFile          = "1" + callaza_a_fieldKey;
                    // Each record starts with "1" and then holds, comma-separated and in quotes:
                    // the number, our 10-digit account, a reference, the due date from
                    // CALLAZA_m_Date1To2, then the amount unquoted, then the partner's 6-character
                    // prefix, 10-digit account, 4-character bank code, ConsSym, a second
                    // reference, SpecSym and upper-cased Pozn.
                    callaza_l_sNewFile          = callaza_l_sNewFile + callaza_a_quotes + callaza_l_sTmp + callaza_a_quotes + callaza_a_fieldKey;
                    callaza_l_sNewFile          = callaza_l_sNewFile + callaza_a_quotes + CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_oMyBankInfo["account"].ToString()).PadLeft(10, '0').Substring(0, 10) + callaza_a_quotes + callaza_a_fieldKey;

                    // If Avizo is present, the first reference field holds VarSym and the later
                    // one holds Avizo. If Avizo is absent, the first is an empty quoted field and
                    // the later one holds VarSym.
                    if (drItem["Avizo"].ToString() != "")
                    {
                        callaza_l_sNewFile      = callaza_l_sNewFile + callaza_a_quotes + drItem["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10) + callaza_a_quotes + callaza_a_fieldKey;
                    }
                    else
                    {
                         callaza_l_sNewFile     = callaza_l_sNewFile + callaza_a_quotes + "" + callaza_a_quotes + callaza_a_fieldKey;
                    }


                    callaza_l_sNewFile          = callaza_l_sNewFile + callaza_a_quotes + CALLAZA_m_Date1To2(drItem["DueDate"].ToString(), "", true) + callaza_a_quotes + callaza_a_fieldKey;
                    // The amount is the only field in a record that is not in quotes.
                    callaza_l_sNewFile          = callaza_l_sNewFile + CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(drItem["Amount"].ToString()), 2) + callaza_a_fieldKey;
                    callaza_l_sNewFile          = callaza_l_sNewFile + callaza_a_quotes + CALLAZA_m_GetPrefixOnlyFromAccount(drItem["Account"].ToString()).PadLeft(6, '0').Substring(0, 6) + callaza_a_quotes + callaza_a_fieldKey;
                    callaza_l_sNewFile          = callaza_l_sNewFile + callaza_a_quotes + CALLAZA_m_GetAccountOnlyFromAccount(drItem["Account"].ToString()).PadLeft(10, '0').Substring(0, 10) + callaza_a_quotes + callaza_a_fieldKey;
                    callaza_l_sNewFile          = callaza_l_sNewFile + callaza_a_quotes + CALLAZA_m_GetPureBankCode(drItem["BankCode"].ToString()).PadLeft(4, '0').Substring(0, 4) + callaza_a_quotes + callaza_a_fieldKey;
                    callaza_l_sNewFile          = callaza_l_sNewFile + callaza_a_quotes + drItem["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4) + callaza_a_quotes + callaza_a_fieldKey;

                    if (drItem["Avizo"].ToString() != "")
                    {
                        callaza_l_sNewFile      = callaza_l_sNewFile + callaza_a_quotes + drItem["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10) + callaza_a_quotes + callaza_a_fieldKey;
                    }
                    else
                    {
                        callaza_l_sNewFile      = callaza_l_sNewFile + callaza_a_quotes + drItem["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10) + callaza_a_quotes + callaza_a_fieldKey;
                    }

                    callaza_l_sNewFile          = callaza_l_sNewFile + callaza_a_quotes + drItem["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10) + callaza_a_quotes + callaza_a_fieldKey;
                    // Pozn is the last field, so no comma follows it. It is upper-cased and not
                    // cut to any length.
                    callaza_l_sNewFile          = callaza_l_sNewFile + callaza_a_quotes + drItem["Pozn"].ToString().ToUpper() + callaza_a_quotes;

                    // The complete record goes through CALLAZA_m_PrekodujRetazec before it is
                    // written.
                    callaza_l_sNewFile          = CALLAZA_m_PrekodujRetazec(callaza_l_sNewFile, "", false);
                    callaza_l_oStrWriter.WriteLine(callaza_l_sNewFile);
                }


                // Footer
                callaza_l_iCntItems++;

                // The trailer number is the record count plus one. For example, 11 detail records
                // give "012", followed by the total with two decimals.
                callaza_l_sTmp              = callaza_l_iCntItems.ToString().PadLeft(3, '0');

                callaza_l_sNewFile          = "9" + callaza_a_fieldKey;
                callaza_l_sNewFile          = callaza_l_sNewFile + callaza_a_quotes + callaza_l_sTmp + callaza_a_quotes + callaza_a_fieldKey;
                callaza_l_sTmp              = CALLAZA_m_TransformNumberToString(callaza_l_dTotalAmt, 2);
                callaza_l_sNewFile          = callaza_l_sNewFile + callaza_l_sTmp;

                callaza_l_oStrWriter.WriteLine(callaza_l_sNewFile);
                /*
                 * 9,"012",50946.98
                 */


                callaza_l_oStrWriter.Flush();
	            // Both early returns come before the writer is created, so this is the only normal
	            // path that leaves a file behind.
	            callaza_l_oStrWriter.Close();
	
	            callaza_l_bRetVal           = true;
            }
            catch (Exception ex)
            {
                // As in the XML export, a partial file is closed and deleted and the series delete
                // statement is run. Errors in that cleanup are ignored before the exception
                // message is shown.
                if (callaza_l_oStrWriter != null)
                {
                    try
                    {
                        callaza_l_oStrWriter.Close();
                        System.IO.File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch {}
                }


                try
                {
                    if (callaza_a_sSeries != "")
                    {
                        callaza_l_sSQL          = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);
                    }
                }
                catch {}

                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            
            return callaza_l_bRetVal;
        }

	}
}
