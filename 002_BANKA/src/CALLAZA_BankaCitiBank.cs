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
            bool lbFuncRetVal = false;
            callaza_a_sOutputFile = "";
            XmlTextWriter callaza_lXmlOutFile = null;
            string callaza_lsQuery;
            DataTable callaza_loPaymentDataTable = null;
            DataTable callaza_i_oQueryReturnDataTable = null;
            int callaza_lCCounter;
            string callaza_lsFileNumber, callaza_sReturnValue;
            decimal callaza_lcCtrlSum;
            string TempRetString;
            bool lbTmpBool;
            ArrayList callaza_lArrTmpList;
            Hashtable callaza_lMyBankInfo, callaza_lBPRow;
            string callaza_lsCur;
            int callaza_lm35, callaza_lm70;
            string NazovFirmy, UlicaFirmy, MestoFSFirmy;
            string Krajina;
            string DatumTvorby, MsgID;
            XmlDocument lxmlXmlDoc;
            XmlElement lXmlNode;
            XmlDocumentFragment lXmlDocFrgPain, lXmlDocFrgGrpHdr, lXmlDocFrgPmtInfTemp;
            string lsTmp, PmtInfElem, UlozkyElem;
            string callaza_ldDueDate;
            int callaza_lCurrPayment;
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

                callaza_lsFileNumber = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;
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
                NazovFirmy = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_sReturnValue), "", false);
                NazovFirmy = NazovFirmy.PadRight(callaza_lm70, ' ').Substring(0, callaza_lm70).Trim();
                CALLAZA_m_GetCompanyAddresses(out UlicaFirmy, out MestoFSFirmy, out TempRetString, true);
                UlicaFirmy = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(UlicaFirmy).PadRight(callaza_lm35, ' ').Substring(0, callaza_lm35).Trim(), "", false);
                MestoFSFirmy = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(MestoFSFirmy).PadRight(callaza_lm35, ' ').Substring(0, callaza_lm35).Trim(), "", false);
                CALLAZA_m_GetAdminInfo("Country", ref callaza_sReturnValue);
                Krajina = callaza_sReturnValue;
                DatumTvorby = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
                MsgID = DateTime.Now.ToString("yyyyMMdd-HHmmss") + "-" + callaza_lsFileNumber;
                // MSG header
                lxmlXmlDoc = new XmlDocument();
                lsTmp = "<?xml version='1.0' encoding='UTF-8'?>" +
                    "<Document xmlns='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03' xmlns:xsi='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03'>"
                    + "</Document>";
                lxmlXmlDoc.LoadXml(lsTmp);
                lXmlNode = lxmlXmlDoc.DocumentElement;
                lXmlDocFrgPain = lxmlXmlDoc.CreateDocumentFragment();
                lXmlDocFrgGrpHdr = lxmlXmlDoc.CreateDocumentFragment();
                lsTmp = "<GrpHdr>";
                callaza_lsFileNumber = "MS-" + MsgID;
                lsTmp = lsTmp + "<MsgId>" + callaza_lsFileNumber + "-" + _sAddonVersionNum + "N</MsgId>";
                lsTmp = lsTmp + "<CreDtTm>" + DatumTvorby + "</CreDtTm>";
                callaza_lsFileNumber = (callaza_i_oQueryReturnDataTable.Rows.Count).ToString();
                lsTmp = lsTmp + "<NbOfTxs>" + callaza_lsFileNumber + "</NbOfTxs>";
                callaza_lsFileNumber = CALLAZA_m_TransformNumberToString(callaza_lcCtrlSum, 2);
                lsTmp = lsTmp + "<CtrlSum>" + callaza_lsFileNumber + "</CtrlSum>";
                lsTmp = lsTmp + "<InitgPty>";
                lsTmp = lsTmp + "<Nm>" + NazovFirmy + "</Nm>";
                lsTmp = lsTmp + "</InitgPty>";
                lsTmp = lsTmp + "</GrpHdr>";
                lXmlDocFrgGrpHdr.InnerXml = lsTmp;
                // MSG data
                lXmlDocFrgPmtInfTemp = lxmlXmlDoc.CreateDocumentFragment();
                PmtInfElem = "";
                foreach (DataRow callaza_loPaymentDataRow in callaza_loPaymentDataTable.Rows)	// cez vsetky DueDate
                {
                    callaza_lCCounter++;
                    UlozkyElem = "";
                    callaza_ldDueDate = callaza_loPaymentDataRow["DueDate"].ToString();
                    callaza_lCurrPayment = 0;
                    CALLAZA_lDR = callaza_i_oQueryReturnDataTable.Select("DueDate='" + callaza_ldDueDate + "'");	// filter
                    foreach (DataRow callaza_loTemprec in CALLAZA_lDR)
                    {
                        callaza_lCurrPayment++;
                        CALLAZA_m_GetBPInfo(callaza_loTemprec["CardCode"].ToString());
                        callaza_lBPRow = CALLAZA_m_GetBPBankInfo(callaza_loTemprec);
                        // naplnim "CdtTrfTxInf" pre jednotlive dokumenty
                        lsTmp = "<CdtTrfTxInf>";
                        lsTmp = lsTmp + "<PmtId>";
                        callaza_lsFileNumber = "IN-" + MsgID + "-" + callaza_lCCounter.ToString() + "-" + callaza_lCurrPayment.ToString();
                        lsTmp = lsTmp + "<InstrId>" + callaza_lsFileNumber + "</InstrId>";
                        callaza_lsFileNumber = "";
                        if (callaza_loTemprec["Avizo"].ToString() != "")
                        {
                            callaza_lsFileNumber = callaza_lsFileNumber + "/VS" + callaza_loTemprec["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        else
                        {
                            callaza_lsFileNumber = callaza_lsFileNumber + "/VS" + callaza_loTemprec["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        if (callaza_loTemprec["SpecSym"].ToString().Trim() != "")
                        {
                            callaza_lsFileNumber = callaza_lsFileNumber + "/SS" + callaza_loTemprec["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        else
                        {
                            callaza_lsFileNumber = callaza_lsFileNumber + "/SS";
                        }
                        if (callaza_loTemprec["ConsSym"].ToString().Trim() != "")
                        {
                            callaza_lsFileNumber = callaza_lsFileNumber + "/KS" + callaza_loTemprec["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4);
                        }
                        else
                        {
                            callaza_lsFileNumber = callaza_lsFileNumber + "/KS";
                        }
                        lsTmp = lsTmp + "<EndToEndId>" + callaza_lsFileNumber + "</EndToEndId>";
                        lsTmp = lsTmp + "</PmtId>";
                        lsTmp = lsTmp + "<Amt>";
                        callaza_lsFileNumber = callaza_loTemprec["DocCur"].ToString();
                        lsTmp = lsTmp + "<InstdAmt Ccy=" + callaza_lsCur + callaza_lsFileNumber + callaza_lsCur + ">";
                        callaza_lsFileNumber = CALLAZA_m_TransformNumberToString(
                            CALLAZA_m_ParseDecimal(callaza_loTemprec["Amount"].ToString()), 2);
                        lsTmp = lsTmp + callaza_lsFileNumber + "</InstdAmt>";
                        lsTmp = lsTmp + "</Amt>";
                        callaza_lsFileNumber = callaza_loTemprec["Charges"].ToString();    // "DEBT" alebo "SHAR"
                        lsTmp = lsTmp + "<ChrgBr>" + callaza_lsFileNumber + "</ChrgBr>";
                        // banka prijemcu
                        lsTmp = lsTmp + "<CdtrAgt>";
                        lsTmp = lsTmp + "<FinInstnId>";
                        callaza_lsFileNumber = callaza_lBPRow["swift"].ToString();
                        lsTmp = lsTmp + "<BIC>" + callaza_lsFileNumber + "</BIC>";
                        lsTmp = lsTmp + "</FinInstnId>";
                        lsTmp = lsTmp + "</CdtrAgt>";
                        // prijemca
                        lsTmp = lsTmp + "<Cdtr>";
                        callaza_lsFileNumber = CALLAZA_m_PrekodujRetazec(
                            CALLAZA_m_OcistiRetazecPreXML(callaza_loTemprec["CardName"].ToString()).PadRight(callaza_lm70, ' ').Substring(0, callaza_lm70).Trim(), "", false);
                        lsTmp = lsTmp + "<Nm>" + callaza_lsFileNumber + "</Nm>";
                        lsTmp = lsTmp + "</Cdtr>";
                        // id prijemcu
                        lsTmp = lsTmp + "<CdtrAcct>";
                        lsTmp = lsTmp + "<Id>";
                        lsTmp = lsTmp + "<Othr>";
                        callaza_lsFileNumber = callaza_loTemprec["IBAN"].ToString();
                        lsTmp = lsTmp + "<Id>" + callaza_lsFileNumber + "</Id>";
                        lsTmp = lsTmp + "</Othr>";
                        lsTmp = lsTmp + "</Id>";
                        lsTmp = lsTmp + "</CdtrAcct>";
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
                            lsTmp = lsTmp + "<RmtInf>";
                            for (ii = 0; ii < 4; ii++)
                            {
                                if (callaza_lArrTmpList[ii].ToString() != "")
                                {
                                    callaza_lsFileNumber = CALLAZA_m_PrekodujRetazec(
                                    CALLAZA_m_OcistiRetazecPreXML(callaza_lArrTmpList[ii].ToString()), "", false);
                                    lsTmp = lsTmp + "<Ustrd>" + callaza_lsFileNumber + "</Ustrd>";
                                }
                            }
                            lsTmp = lsTmp + "</RmtInf>";
                        }
                        else
                        {
                            // standardny zapis
                            lsTmp = lsTmp + "<RmtInf>";
                            callaza_lsFileNumber = CALLAZA_m_PrekodujRetazec(
                                CALLAZA_m_OcistiRetazecPreXML(callaza_loTemprec["Pozn"].ToString()), "", false);
                            if (callaza_lsFileNumber != "")
                            {
                                lsTmp = lsTmp + "<Ustrd>" + callaza_lsFileNumber + "</Ustrd>";
                            }
                            if (callaza_loTemprec["Avizo"].ToString() != "")
                            {
                                callaza_lsFileNumber = "/EMCV/" + callaza_loTemprec["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
                            }
                            else
                            {
                                callaza_lsFileNumber = "/EMCV/" + callaza_loTemprec["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                            }
                            lsTmp = lsTmp + "<Ustrd>" + callaza_lsFileNumber + "</Ustrd>";
                            if (callaza_loTemprec["SpecSym"].ToString().Trim() != "")
                            {
                                callaza_lsFileNumber = "/EMCS/" + callaza_loTemprec["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                            }
                            else
                            {
                                callaza_lsFileNumber = "/EMCS/";
                            }
                            lsTmp = lsTmp + "<Ustrd>" + callaza_lsFileNumber + "</Ustrd>";
                            lsTmp = lsTmp + "</RmtInf>";
                        }
                        lsTmp = lsTmp + "</CdtTrfTxInf>";
                        UlozkyElem = UlozkyElem + lsTmp;
                    } // DataRow
                    lsTmp = "<PmtInf>";
                    callaza_lsFileNumber = "PM-" + MsgID + "-" + callaza_lCCounter.ToString();
                    lsTmp = lsTmp + "<PmtInfId>" + callaza_lsFileNumber + "</PmtInfId>";
                    lsTmp = lsTmp + "<PmtMtd>TRF</PmtMtd>";
                    lsTmp = lsTmp + "<PmtTpInf>";
                    lsTmp = lsTmp + "<LclInstrm>";
                    lsTmp = lsTmp + "<Prtry>CITI574</Prtry>";
                    lsTmp = lsTmp + "</LclInstrm>";
                    lsTmp = lsTmp + "</PmtTpInf>";
                    callaza_lsFileNumber = CALLAZA_m_DateToSep(callaza_ldDueDate, "-");
                    lsTmp = lsTmp + "<ReqdExctnDt>" + callaza_lsFileNumber + "</ReqdExctnDt>";
                    lsTmp = lsTmp + "<Dbtr>";
                    lsTmp = lsTmp + "<Nm>" + NazovFirmy + "</Nm>";
                    if ((UlicaFirmy + MestoFSFirmy + TempRetString) != "")
                    {
                        lsTmp = lsTmp + "<PstlAdr>";
                        lsTmp = lsTmp + "<Ctry>" + Krajina + "</Ctry>";
                        if (UlicaFirmy != "")
                        {
                            lsTmp = lsTmp + "<AdrLine>" + UlicaFirmy + "</AdrLine>";
                        }
                        if (MestoFSFirmy != "")
                        {
                            lsTmp = lsTmp + "<AdrLine>" + MestoFSFirmy + "</AdrLine>";
                        }
                        lsTmp = lsTmp + "</PstlAdr>";
                    }
                    lsTmp = lsTmp + "</Dbtr>";
                    lsTmp = lsTmp + "<DbtrAcct>";
                    lsTmp = lsTmp + "<Id>";
                    callaza_lsFileNumber = (callaza_lMyBankInfo["iban"].ToString()).Replace(" ", "");
                    lsTmp = lsTmp + "<Othr>";
                    lsTmp = lsTmp + "<Id>" + callaza_lsFileNumber + "</Id>";
                    lsTmp = lsTmp + "</Othr>";
                    lsTmp = lsTmp + "</Id>";
                    lsTmp = lsTmp + "</DbtrAcct>";
                    lsTmp = lsTmp + "<DbtrAgt>";		// banka platitela
                    lsTmp = lsTmp + "<FinInstnId>";
                    callaza_lsFileNumber = callaza_lMyBankInfo["swift"].ToString();
                    lsTmp = lsTmp + "<BIC>" + callaza_lsFileNumber + "</BIC>";
                    lsTmp = lsTmp + "</FinInstnId>";
                    lsTmp = lsTmp + "</DbtrAgt>";
                    lsTmp = lsTmp + UlozkyElem;
                    lsTmp = lsTmp + "</PmtInf>";
                    PmtInfElem = PmtInfElem + lsTmp;
                } // DueDate
                lXmlDocFrgPmtInfTemp.InnerXml = PmtInfElem;
                lsTmp = "<CstmrCdtTrfInitn>";
                lsTmp = lsTmp + lXmlDocFrgGrpHdr.InnerXml + lXmlDocFrgPmtInfTemp.InnerXml;
                lsTmp = lsTmp + "</CstmrCdtTrfInitn>";
                lXmlDocFrgPain.InnerXml = lsTmp;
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
                CALLAZA_m_ReleaseDataTable(callaza_i_oQueryReturnDataTable);
                CALLAZA_m_ReleaseDataTable(callaza_loPaymentDataTable);
            }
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
            bool lbFuncRetVal = false;
            callaza_a_sOutputFile = "";
            XmlTextWriter callaza_lXmlOutFile = null;
            string callaza_lsQuery;
            DataTable callaza_loPaymentDataTable = null;
            DataTable callaza_i_oQueryReturnDataTable = null;
            int callaza_lCCounter;
            string callaza_lsFileNumber, callaza_sReturnValue;
            decimal callaza_lcCtrlSum;
            string TempRetString;
            bool lbTmpBool;
            ArrayList callaza_lArrTmpList;
            Hashtable callaza_lMyBankInfo, callaza_lBPRow, callaza_lBPSEPARow;
            string callaza_lsCur;
            int callaza_lm35, callaza_lm70;
            string NazovFirmy, UlicaFirmy, MestoFSFirmy;
            string Krajina;
            bool lbCurRead;
            string CurValue, ChargesValue;
            string DatumTvorby, MsgID;
            XmlDocument lxmlXmlDoc;
            XmlElement lXmlNode;
            XmlDocumentFragment lXmlDocFrgPain, lXmlDocFrgGrpHdr, lXmlDocFrgPmtInfTemp;
            string lsTmp, PmtInfElem, UlozkyElem;
            string callaza_ldDueDate;
            int callaza_lCurrPayment;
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
                callaza_lsFileNumber = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;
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
                NazovFirmy = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_sReturnValue), "", false);
                NazovFirmy = NazovFirmy.PadRight(callaza_lm70, ' ').Substring(0, callaza_lm70).Trim();
                CALLAZA_m_GetCompanyAddresses(out UlicaFirmy, out MestoFSFirmy, out TempRetString, true);
                UlicaFirmy = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(UlicaFirmy).PadRight(callaza_lm35, ' ').Substring(0, callaza_lm35).Trim(), "", false);
                MestoFSFirmy = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(MestoFSFirmy).PadRight(callaza_lm35, ' ').Substring(0, callaza_lm35).Trim(), "", false);
                CALLAZA_m_GetAdminInfo("Country", ref callaza_sReturnValue);
                Krajina = callaza_sReturnValue;
                lbCurRead = true;
                CurValue = "EUR";
                ChargesValue = "SHAR";
                DatumTvorby = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
                MsgID = DateTime.Now.ToString("yyyyMMdd-HHmmss") + "-" + callaza_lsFileNumber;
                // MSG header
                lxmlXmlDoc = new XmlDocument();
                lsTmp = "<?xml version='1.0' encoding='UTF-8'?>" +
                    "<Document xmlns='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'>"
                    + "</Document>";
                lxmlXmlDoc.LoadXml(lsTmp);
                lXmlNode = lxmlXmlDoc.DocumentElement;
                lXmlDocFrgPain = lxmlXmlDoc.CreateDocumentFragment();
                lXmlDocFrgGrpHdr = lxmlXmlDoc.CreateDocumentFragment();
                lsTmp = "<GrpHdr>";
                callaza_lsFileNumber = "MS-" + MsgID;
                lsTmp = lsTmp + "<MsgId>" + callaza_lsFileNumber + "-" + _sAddonVersionNum + "N</MsgId>";
                lsTmp = lsTmp + "<CreDtTm>" + DatumTvorby + "</CreDtTm>";
                callaza_lsFileNumber = (callaza_i_oQueryReturnDataTable.Rows.Count).ToString();
                lsTmp = lsTmp + "<NbOfTxs>" + callaza_lsFileNumber + "</NbOfTxs>";
                callaza_lsFileNumber = CALLAZA_m_TransformNumberToString(callaza_lcCtrlSum, 2);
                lsTmp = lsTmp + "<CtrlSum>" + callaza_lsFileNumber + "</CtrlSum>";
                lsTmp = lsTmp + "<InitgPty>";
                lsTmp = lsTmp + "<Nm>" + NazovFirmy + "</Nm>";
                lsTmp = lsTmp + "</InitgPty>";
                lsTmp = lsTmp + "</GrpHdr>";
                lXmlDocFrgGrpHdr.InnerXml = lsTmp;
                // MSG data
                lXmlDocFrgPmtInfTemp = lxmlXmlDoc.CreateDocumentFragment();
                PmtInfElem = "";
                foreach (DataRow callaza_loPaymentDataRow in callaza_loPaymentDataTable.Rows)	// cez vsetky DueDate
                {
                    callaza_lCCounter++;
                    UlozkyElem = "";
                    callaza_ldDueDate = callaza_loPaymentDataRow["DueDate"].ToString();
                    callaza_lcAmountInPayment = CALLAZA_m_ParseDecimal(callaza_loPaymentDataRow["Amount"].ToString());
                    callaza_lCurrPayment = 0;
                    CALLAZA_lDR = callaza_i_oQueryReturnDataTable.Select("DueDate='" + callaza_ldDueDate + "'");	// filter
                    foreach (DataRow callaza_loTemprec in CALLAZA_lDR)
                    {
                        callaza_lCurrPayment++;
                        callaza_lBPSEPARow = CALLAZA_m_GetBPInfo(callaza_loTemprec["CardCode"].ToString());
                        callaza_lBPRow = CALLAZA_m_GetBPBankInfo(callaza_loTemprec);
                        // naplnim "CdtTrfTxInf" pre jednotlive dokumenty
                        lsTmp = "<CdtTrfTxInf>";
                        lsTmp = lsTmp + "<PmtId>";
                        callaza_lsFileNumber = "IN-" + MsgID + "-" + callaza_lCCounter.ToString() + "-" + callaza_lCurrPayment.ToString();
                        lsTmp = lsTmp + "<InstrId>" + callaza_lsFileNumber + "</InstrId>";
                        callaza_lsFileNumber = "";
                        if (callaza_loTemprec["Avizo"].ToString() != "")
                        {
                            callaza_lsFileNumber = callaza_lsFileNumber + "/VS" + callaza_loTemprec["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        else
                        {
                            callaza_lsFileNumber = callaza_lsFileNumber + "/VS" + callaza_loTemprec["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        if (callaza_loTemprec["SpecSym"].ToString().Trim() != "")
                        {
                            callaza_lsFileNumber = callaza_lsFileNumber + "/SS" + callaza_loTemprec["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        else
                        {
                            callaza_lsFileNumber = callaza_lsFileNumber + "/SS";
                        }
                        if (callaza_loTemprec["ConsSym"].ToString().Trim() != "")
                        {
                            callaza_lsFileNumber = callaza_lsFileNumber + "/KS" + callaza_loTemprec["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4);
                        }
                        else
                        {
                            callaza_lsFileNumber = callaza_lsFileNumber + "/KS";
                        }
                        lsTmp = lsTmp + "<EndToEndId>" + callaza_lsFileNumber + "</EndToEndId>";
                        lsTmp = lsTmp + "</PmtId>";
                        lsTmp = lsTmp + "<Amt>";
                        if (lbCurRead)
                        {
                            ChargesValue = callaza_loTemprec["Charges"].ToString();
                            lbCurRead = false;
                        }
                        callaza_lsFileNumber = CurValue;
                        lsTmp = lsTmp + "<InstdAmt Ccy=" + callaza_lsCur + callaza_lsFileNumber + callaza_lsCur + ">";
                        callaza_lsFileNumber = CALLAZA_m_TransformNumberToString(
                            CALLAZA_m_ParseDecimal(callaza_loTemprec["Amount"].ToString()), 2);
                        lsTmp = lsTmp + callaza_lsFileNumber + "</InstdAmt>";
                        lsTmp = lsTmp + "</Amt>";
                        // banka prijemcu
                        lsTmp = lsTmp + "<CdtrAgt>";
                        lsTmp = lsTmp + "<FinInstnId>";
                        callaza_lsFileNumber = callaza_lBPRow["swift"].ToString();
                        lsTmp = lsTmp + "<BIC>" + callaza_lsFileNumber + "</BIC>";
                        lsTmp = lsTmp + "</FinInstnId>";
                        lsTmp = lsTmp + "</CdtrAgt>";
                        // prijemca
                        lsTmp = lsTmp + "<Cdtr>";
                        callaza_lsFileNumber = CALLAZA_m_PrekodujRetazec(
                            CALLAZA_m_OcistiRetazecPreXML(callaza_loTemprec["CardName"].ToString()).PadRight(callaza_lm70, ' ').Substring(0, callaza_lm70).Trim(), "", false);
                        lsTmp = lsTmp + "<Nm>" + callaza_lsFileNumber + "</Nm>";
                        lsTmp = lsTmp + "<PstlAdr>";
                        callaza_lsFileNumber = callaza_lBPSEPARow["countrycode"].ToString();
                        lsTmp = lsTmp + "<Ctry>" + callaza_lsFileNumber + "</Ctry>";
                        callaza_lsFileNumber = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_lBPSEPARow["street"].ToString()), "", false);
                        if (callaza_lsFileNumber != "")
                        {
                            lsTmp = lsTmp + "<AdrLine>" + callaza_lsFileNumber + "</AdrLine>";
                        }
                        callaza_lsFileNumber = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_lBPSEPARow["city"].ToString()), "", false);
                        if (callaza_lsFileNumber != "")
                        {
                            lsTmp = lsTmp + "<AdrLine>" + callaza_lsFileNumber + "</AdrLine>";
                        }
                        lsTmp = lsTmp + "</PstlAdr>";
                        lsTmp = lsTmp + "</Cdtr>";
                        // id prijemcu
                        lsTmp = lsTmp + "<CdtrAcct>";
                        lsTmp = lsTmp + "<Id>";
                        callaza_lsFileNumber = (callaza_loTemprec["IBAN"].ToString()).Replace(" ", "");
                        lsTmp = lsTmp + "<IBAN>" + callaza_lsFileNumber + "</IBAN>";

                        lsTmp = lsTmp + "</Id>";
                        lsTmp = lsTmp + "</CdtrAcct>";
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
                            lsTmp = lsTmp + "<RmtInf>";
                            for (ii = 0; ii < 4; ii++)
                            {
                                if (callaza_lArrTmpList[ii].ToString() != "")
                                {
                                    callaza_lsFileNumber = CALLAZA_m_PrekodujRetazec(
                                    CALLAZA_m_OcistiRetazecPreXML(callaza_lArrTmpList[ii].ToString()), "", false);
                                    lsTmp = lsTmp + "<Ustrd>" + callaza_lsFileNumber + "</Ustrd>";
                                }
                            }
                            lsTmp = lsTmp + "</RmtInf>";
                        }
                        else
                        {
                            // standardny zapis
                            lsTmp = lsTmp + "<RmtInf>";
                            callaza_lsFileNumber = CALLAZA_m_PrekodujRetazec(
                                CALLAZA_m_OcistiRetazecPreXML(callaza_loTemprec["Pozn"].ToString()), "", false);
                            if (callaza_lsFileNumber != "")
                            {
                                lsTmp = lsTmp + "<Ustrd>" + callaza_lsFileNumber + "</Ustrd>";
                            }
                            if (callaza_loTemprec["Avizo"].ToString() != "")
                            {
                                callaza_lsFileNumber = "/EMCV/" + callaza_loTemprec["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
                            }
                            else
                            {
                                callaza_lsFileNumber = "/EMCV/" + callaza_loTemprec["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                            }
                            lsTmp = lsTmp + "<Ustrd>" + callaza_lsFileNumber + "</Ustrd>";
                            if (callaza_loTemprec["SpecSym"].ToString().Trim() != "")
                            {
                                callaza_lsFileNumber = "/EMCS/" + callaza_loTemprec["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                            }
                            else
                            {
                                callaza_lsFileNumber = "/EMCS/";
                            }
                            lsTmp = lsTmp + "<Ustrd>" + callaza_lsFileNumber + "</Ustrd>";
                            lsTmp = lsTmp + "</RmtInf>";
                        }

                        lsTmp = lsTmp + "</CdtTrfTxInf>";
                        UlozkyElem = UlozkyElem + lsTmp;
                    } // DataRow
                    lsTmp = "<PmtInf>";
                    callaza_lsFileNumber = "PM-" + MsgID + "-" + callaza_lCCounter.ToString();
                    lsTmp = lsTmp + "<PmtInfId>" + callaza_lsFileNumber + "</PmtInfId>";
                    lsTmp = lsTmp + "<PmtMtd>TRF</PmtMtd>";

                    callaza_lsFileNumber = CALLAZA_lDR.Length.ToString();
                    lsTmp = lsTmp + "<NbOfTxs>" + callaza_lsFileNumber + "</NbOfTxs>";
                    callaza_lsFileNumber = CALLAZA_m_TransformNumberToString(callaza_lcAmountInPayment, 2);
                    lsTmp = lsTmp + "<CtrlSum>" + callaza_lsFileNumber + "</CtrlSum>";

                    lsTmp = lsTmp + "<PmtTpInf>";
                    lsTmp = lsTmp + "<SvcLvl>";
                    lsTmp = lsTmp + "<Cd>SEPA</Cd>";
                    lsTmp = lsTmp + "</SvcLvl>";
                    lsTmp = lsTmp + "</PmtTpInf>";
                    callaza_lsFileNumber = CALLAZA_m_DateToSep(callaza_ldDueDate, "-");
                    lsTmp = lsTmp + "<ReqdExctnDt>" + callaza_lsFileNumber + "</ReqdExctnDt>";
                    lsTmp = lsTmp + "<Dbtr>";
                    lsTmp = lsTmp + "<Nm>" + NazovFirmy + "</Nm>";
                    if ((UlicaFirmy + MestoFSFirmy + TempRetString) != "")
                    {
                        lsTmp = lsTmp + "<PstlAdr>";
                        lsTmp = lsTmp + "<Ctry>" + Krajina + "</Ctry>";
                        if (UlicaFirmy != "")
                        {
                            lsTmp = lsTmp + "<AdrLine>" + UlicaFirmy + "</AdrLine>";
                        }
                        if (MestoFSFirmy != "")
                        {
                            lsTmp = lsTmp + "<AdrLine>" + MestoFSFirmy + "</AdrLine>";
                        }
                        lsTmp = lsTmp + "</PstlAdr>";
                    }
                    lsTmp = lsTmp + "</Dbtr>";
                    lsTmp = lsTmp + "<DbtrAcct>";
                    lsTmp = lsTmp + "<Id>";
                    callaza_lsFileNumber = (callaza_lMyBankInfo["iban"].ToString()).Replace(" ", "");
                    lsTmp = lsTmp + "<IBAN>" + callaza_lsFileNumber + "</IBAN>";
                    lsTmp = lsTmp + "</Id>";
                    lsTmp = lsTmp + "<Ccy>" + CurValue + "</Ccy>";
                    lsTmp = lsTmp + "</DbtrAcct>";
                    lsTmp = lsTmp + "<DbtrAgt>";		// banka platitela
                    lsTmp = lsTmp + "<FinInstnId>";
                    callaza_lsFileNumber = callaza_lMyBankInfo["swift"].ToString();
                    lsTmp = lsTmp + "<BIC>" + callaza_lsFileNumber + "</BIC>";
                    lsTmp = lsTmp + "</FinInstnId>";
                    lsTmp = lsTmp + "</DbtrAgt>";
                    lsTmp = lsTmp + "<ChrgBr>" + ChargesValue + "</ChrgBr>";
                    lsTmp = lsTmp + UlozkyElem;
                    lsTmp = lsTmp + "</PmtInf>";
                    PmtInfElem = PmtInfElem + lsTmp;
                } // DueDate
                lXmlDocFrgPmtInfTemp.InnerXml = PmtInfElem;
                lsTmp = "<CstmrCdtTrfInitn>";
                lsTmp = lsTmp + lXmlDocFrgGrpHdr.InnerXml + lXmlDocFrgPmtInfTemp.InnerXml;
                lsTmp = lsTmp + "</CstmrCdtTrfInitn>";
                lXmlDocFrgPain.InnerXml = lsTmp;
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
                CALLAZA_m_ReleaseDataTable(callaza_i_oQueryReturnDataTable);
                CALLAZA_m_ReleaseDataTable(callaza_loPaymentDataTable);
            }
            return lbFuncRetVal;
        }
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

        private string CALLAZA_m_DateToSep(string callaza_a_sYYYYMMDD, string callaza_a_sSeparator)
        {
            string lsFuncRetVal = "";
            lsFuncRetVal = callaza_a_sYYYYMMDD.Substring(0, 4) + callaza_a_sSeparator + callaza_a_sYYYYMMDD.Substring(4, 2) + callaza_a_sSeparator + callaza_a_sYYYYMMDD.Substring(6, 2);
            return lsFuncRetVal;
        }
        #endregion Build pain.001
    }
}
