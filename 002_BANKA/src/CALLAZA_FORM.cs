/*
 * Handles a form event that takes an existing invoice and its incoming payment, both named in a
 * shared parameter table, and posts a new document plus a vendor-payment object of customer type
 * against that document. The invoice is exported to XML, passed through an XSLT file, stripped of
 * empty and zero elements and loaded back as a new object. The payment is rebuilt field by field
 * from the original. Each step runs only while bTryTypeCheck stays true. Both Adds and the
 * follow-up SQL commands share one transaction, which is committed only after the last query
 * returns a value.
 */
using System;
using System.Text;
using System.Xml;
using System.Collections;

using System.IO;

using System.Runtime.InteropServices;


// для работы с формой
using SAPbouiCOM;



namespace CALLAZA.BANKA
{
    /// <summary>
    /// Класс реализует пользовательскую форму
    /// </summary>
    public partial class CALLAZA_SAPFORM : CALLAZA.Base.Form.CALLAZA_Form
    {
        #region CALLAZA_CHILDFORM_ItemEvent

        /// <summary>
        /// Обработчик для формы с параметрами в качестве входных данных
        /// Действие : Сторно Фактуры+Платежа
        /// </summary>
        private void CALLAZA_m_StornoFakturaPlatba(ref ItemEvent pVal)
        {
            // Key of the newly added document, taken from GetNewObjectCode after oDoc2.Add; it
            // links the new payment's invoice line and fills the SQL placeholders.
            int iCountDocsDST = 0;

            // Key of the source invoice read from the parameter table; it drives GetByKey, the
            // temporary file names and the update of the source row.
            int iDocEntrySRC = 0;
            // путь к временному файлу источника данных
            string sTempFileSRC;
            // путь к временному файлу-1 назначения данных
            string sTempFileDST1;
            // путь к временному файлу-2 назначения данных
            string sTempFileDST2;

            // Номер Документов
            int iDocNumDST = 0;
            // Number of the source document, appended to the localized prefix in the remarks and
            // comments of both new objects.
            int iDocNumSRC = 0;
            // Номер Платежа
            int iDocNumRCT = 0;
            // Номер документа, полученный по итогам обработки
            int iDocNumResult = 0;
            // Серии новых документов
            int iSeriesDST = 0;
            // Filled by two CALLAZA_m_SeriesObjects lookups; zero means no default series was
            // found, which stops the run with one of three messages.
            int iSeriesRCT = 0;
            // итого по документу
            decimal iDocTotalSRC = 0;

            // код текущего пользователя в SAP
            int iUserSignature = CALLAZA_p_SboCompany.UserSignature;
            // параметр выполняемого действия
            string sTempAction = "";
            // Credentials from the parameter table, used only when a separate company connection
            // must be opened for the SAP user named there.
            string sSQLUser;
            string sSQLPswd;
            string sSAPUser;
            string sSAPPswd;

            // признак успешного выполнения очередного шага
            bool bTryTypeCheck = true;

            // признак того, что форма заморожена
            bool callaza_i_bFreeze = false;

            // получаем доступ к форме
            SAPbouiCOM.Form iSAPForm = null;

            // This first try only validates the event and copies the parameters; any exception,
            // such as a boxed value failing an (int) or (decimal) cast, shows its message and ends
            // the handler before any freeze or connection exists.
            try
            {
                // The event must come from the form stored in callaza_i_sboFormSAPGET, and the
                // parameter table must carry the same FormUID; otherwise message _01 is shown.
                if (pVal.FormUID == callaza_i_sboFormSAPGET.UniqueID)
                {
                    if (callaza_i_htParamsHOTP.ContainsKey("FormUID")
                    && callaza_i_htParamsHOTP["FormUID"].ToString() == pVal.FormUID)
                    {
                        // The stored action decides the dates later: with "AD" all dates of both
                        // new objects become the current time.
                        sTempAction = callaza_i_sParamGET;

                        iDocEntrySRC = (int)callaza_i_htParamsHOTP["DocEntry"];
                        iDocNumSRC = (int)callaza_i_htParamsHOTP["DocNum"];

                        // ReceiptNum is later passed to GetByKey of the incoming payment, so it
                        // must hold that payment's key.
                        iDocNumRCT = (int)callaza_i_htParamsHOTP["ReceiptNum"];
                        iDocTotalSRC = (decimal)callaza_i_htParamsHOTP["DocTotal"];

                        sSQLUser = callaza_i_htParamsHOTP["SQLU"].ToString();
                        sSQLPswd = callaza_i_htParamsHOTP["SQLP"].ToString();
                        sSAPUser = callaza_i_htParamsHOTP["SAPU"].ToString();
                        sSAPPswd = callaza_i_htParamsHOTP["SAPP"].ToString();

                        // Stored form, action and parameters are cleared right after reading, so
                        // one set of parameters serves a single run.
                        callaza_i_sboFormSAPGET = null;
                        callaza_i_sParamGET = "";
                        callaza_i_htParamsHOTP.Clear();

                        // The form is fetched here so it can be frozen during processing and
                        // unfrozen in the finally block.
                        iSAPForm = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                    }
                    else
                    {
                        callaza_i_sboFormSAPGET = null;
                        callaza_i_sParamGET = "";
                        callaza_i_htParamsHOTP.Clear();
                        // The same reset and message _01 are used whether the table's FormUID
                        // differs or is absent.
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.
                        CALLAZA_m_GetErrMsgForm(
                        callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName,
                        "CALLAZA_m_StornoFakturaPlatba_01");
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        return;
                    }
                }
                else
                {
                    // An event from another form also clears the pending parameters, so a later
                    // event cannot pick them up.
                    callaza_i_sboFormSAPGET = null;
                    callaza_i_sParamGET = "";
                    callaza_i_htParamsHOTP.Clear();
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.
                    CALLAZA_m_GetErrMsgForm(
                    callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName,
                    "CALLAZA_m_StornoFakturaPlatba_01");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    return;
                }
            }
            catch (System.Exception Exc)
            {
                CALLAZA_p_SboApplication.MessageBox(Exc.Message, 1, "", "", "");
                return;
            }

            // Cleared so the final branches can tell a recorded step error from no message at all.
            callaza_i_sErrMsg = "";
            SAPbobsCOM.Documents oDoc1 = null;
            SAPbobsCOM.Documents oDoc2 = null;
            SAPbobsCOM.Payments oRCT1 = null;
            SAPbobsCOM.Payments oRCT2 = null;

            // Empty paths give the finally block defined values even when a step fails before the
            // paths are built.
            sTempFileSRC = "";
            sTempFileDST1 = "";
            sTempFileDST2 = "";

            SAPbobsCOM.Company oCompany = null;
            // Set only when this method opens its own connection, so the shared add-on company is
            // never disconnected here.
            bool bDisconnectNeed = false;

            try
            {
                // Флаг, который разрешает(true)/запрещает(false) работу
                // под правами учетной записи с которой регистрируется AddOn,
                // если требуется работа под правами пользовательской учетной записи,
                // то необходима отдельная регистрация в СУБД
                bool bWorkWithCurrentUser;
                // First holds the localized prefix (_02) for remarks and comments. Failures
                // overwrite it with error text, and the SQL stage overwrites it with command text,
                // so the prefix is read only before that stage.
                string sTempStr;
                string sTempNewObject;
                string sFileXSLT;
                int xValue;
                int xError;

                SAPbobsCOM.Series oTempSeries;

                try
                {
                    // The default is a separate connection; it switches to the shared one only
                    // after the user or permission check below.
                    bWorkWithCurrentUser = false;

                    sTempStr =
                    CALLAZA.Base.CALLAZA_Lang.
                    CALLAZA_m_GetErrMsgForm(
                    callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName,
                    "CALLAZA_m_StornoFakturaPlatba_02");

                    // XSLT file applied to the exported invoice XML; its result becomes the XML
                    // for the new document.
                    sFileXSLT = CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "13-OINV.xslt";

                    xValue = 0;
                    xError = 0;

                    // Freezing stops the form from redrawing while the objects are created;
                    // callaza_i_bFreeze tells finally whether to unfreeze.
                    iSAPForm.Freeze(true);
                    callaza_i_bFreeze = true;

                    oTempSeries = null;

                    // Each following block resets bTryTypeCheck to false and sets it back to true
                    // only on success. The first failing step therefore skips all later ones, and
                    // its message stays in callaza_i_sErrMsg.
                    if (bTryTypeCheck)
                    {
                        bTryTypeCheck = false;

                        // The same one-element list is reused for both series lookups; only its
                        // first entry changes.
                        ArrayList oTempArray = new ArrayList();
                        oTempArray.Add("13");
                        oTempSeries = (SAPbobsCOM.Series)CALLAZA_p_Bussiness.
                        CALLAZA_m_SeriesObjects("GetDefaultSeries",
                        oTempArray, false);
                        if (oTempSeries != null)
                        {
                            iSeriesDST = oTempSeries.Series;
                        }

                        // This second lookup gives the series for the new payment; the first gave
                        // the series for the new document.
                        oTempArray[0] = "46";
                        oTempSeries = (SAPbobsCOM.Series)CALLAZA_p_Bussiness.
                        CALLAZA_m_SeriesObjects("GetDefaultSeries",
                        oTempArray, false);
                        if (oTempSeries != null)
                        {
                            iSeriesRCT = oTempSeries.Series;
                        }

                        // Both series must be nonzero. Messages _03, _04 and _05 tell which is
                        // missing; for example, iSeriesDST 0 with iSeriesRCT nonzero yields _04.
                        if (iSeriesDST != 0
                            && iSeriesRCT != 0)
                        {
                            bTryTypeCheck = true;
                        }
                        else
                            if (iSeriesDST == 0 && iSeriesRCT == 0)
                            {
                                callaza_i_sErrMsg =
                                CALLAZA.Base.CALLAZA_Lang.
                                CALLAZA_m_GetErrMsgForm(
                                callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName,
                                "CALLAZA_m_StornoFakturaPlatba_03");
                            }
                            else
                                if (iSeriesDST == 0)
                                {
                                    callaza_i_sErrMsg =
                                    CALLAZA.Base.CALLAZA_Lang.
                                    CALLAZA_m_GetErrMsgForm(
                                    callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName,
                                    "CALLAZA_m_StornoFakturaPlatba_04");
                                }
                                else
                                {
                                    callaza_i_sErrMsg =
                                    CALLAZA.Base.CALLAZA_Lang.
                                    CALLAZA_m_GetErrMsgForm(
                                    callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName,
                                    "CALLAZA_m_StornoFakturaPlatba_05");
                                }
                    }

                    if (bTryTypeCheck)
                    {
                        // If the parameter SAP user is the one already logged in, the shared
                        // company is used without a permission check.
                        if (sSAPUser == CALLAZA_p_SboCompany.UserName)
                        {
                            bWorkWithCurrentUser = true;
                        }
                        else
                        {
                            // Проверка прав только по объекту
                            bWorkWithCurrentUser = CALLAZA_p_Bussiness.
                            CALLAZA_m_ObjectPermission("oVendorPayments", false);
                            // Both permission results must be true. For example, true for vendor
                            // payments and false for incoming payments gives false, and a separate
                            // connection is opened.
                            bWorkWithCurrentUser &= CALLAZA_p_Bussiness.
                            CALLAZA_m_ObjectPermission("oIncomingPayments", false);
                        }
                    }

                    if (bTryTypeCheck)
                    {
                        bTryTypeCheck = false;
                        if (bWorkWithCurrentUser)
                        {
                            // The shared company object is reused, so bDisconnectNeed stays false
                            // for it.
                            oCompany = CALLAZA_p_SboCompany;
                            bTryTypeCheck = true;
                        }
                        else
                        {
                            // A second connection to the same server and database as the shared
                            // one, logged in with the credentials from the parameter table.
                            oCompany = new SAPbobsCOM.Company();

                            oCompany.DbServerType = CALLAZA_p_SboCompany.DbServerType;
                            oCompany.Server = CALLAZA_p_SboCompany.Server;
                            oCompany.CompanyDB = CALLAZA_p_SboCompany.CompanyDB;
                            oCompany.UseTrusted = CALLAZA_p_SboCompany.UseTrusted;

                            oCompany.DbUserName = sSQLUser;
                            oCompany.DbPassword = sSQLPswd;
                            oCompany.UserName = sSAPUser;
                            oCompany.Password = sSAPPswd;

                            // Connect returns 0 on success; any other value leads to GetLastError
                            // and message _06 with the driver's text appended.
                            xError = oCompany.Connect();

                            if (xError == 0)
                            {
                                bTryTypeCheck = true;
                                bDisconnectNeed = true;
                            }
                            else
                            {
                                // This overwrites the prefix in sTempStr, but the run stops here,
                                // so the prefix is never needed afterwards.
                                oCompany.GetLastError(out xError, out sTempStr);
                                callaza_i_sErrMsg =
                                CALLAZA.Base.CALLAZA_Lang.
                                CALLAZA_m_GetErrMsgForm(
                                callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName,
                                "CALLAZA_m_StornoFakturaPlatba_06") + "\r\n" + sTempStr;
                            }
                        }
                    }

                    if (bTryTypeCheck)
                    {
                        bTryTypeCheck = false;

                        // Export-import mode shapes the exported invoice XML so that it can be
                        // loaded back later through GetBusinessObjectFromXML.
                        oCompany.XmlExportType =
                        SAPbobsCOM.BoXmlExportTypes.xet_ExportImportMode;

                        oRCT1 = (SAPbobsCOM.Payments)(oCompany.
                        GetBusinessObject(
                        SAPbobsCOM.BoObjectTypes.oIncomingPayments));

                        // The original payment is looked up by ReceiptNum; its fields feed the new
                        // payment later, and a missing payment stops the run with _07.
                        if (oRCT1.GetByKey(iDocNumRCT))
                        {
                            bTryTypeCheck = true;
                        }
                        else
                        {
                            callaza_i_sErrMsg =
                            CALLAZA.Base.CALLAZA_Lang.
                            CALLAZA_m_GetErrMsgForm(
                            callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName,
                            "CALLAZA_m_StornoFakturaPlatba_07");
                        }
                    }

                    if (bTryTypeCheck)
                    {
                        bTryTypeCheck = false;

                        // Three temporary files in the reports folder share the source key, with
                        // suffixes A (export), B (XSLT output) and C (pruned XML). For key 125
                        // they are OINV125A.xml, OINV125B.xml and OINV125C.xml.
                        sTempFileSRC =
                        CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath +
                        "OINV" + iDocEntrySRC.ToString() + "A.xml";

                        sTempFileDST1 =
                        CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath +
                        "OINV" + iDocEntrySRC.ToString() + "B.xml";

                        sTempFileDST2 =
                        CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath +
                        "OINV" + iDocEntrySRC.ToString() + "C.xml";

                        // The invoice is read through the chosen connection, so a separate login
                        // also needs access to it.
                        oDoc1 = (SAPbobsCOM.Documents)(oCompany.
                        GetBusinessObject(
                        SAPbobsCOM.BoObjectTypes.oInvoices));

                        if (oDoc1.GetByKey(iDocEntrySRC))
                        {
                            try
                            {
                                // An older export is deleted first so SaveXML writes a fresh file;
                                // any exception here gives message _08 with the exception text.
                                if (File.Exists(sTempFileSRC))
                                {
                                    File.Delete(sTempFileSRC);
                                }
                                oDoc1.SaveXML(ref sTempFileSRC);
                                bTryTypeCheck = true;
                            }
                            catch (System.Exception Exc)
                            {
                                callaza_i_sErrMsg =
                                CALLAZA.Base.CALLAZA_Lang.
                                CALLAZA_m_GetErrMsgForm(
                                callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName,
                                "CALLAZA_m_StornoFakturaPlatba_08") + "\r\n" + Exc.Message;
                            }
                        }
                        else
                        {
                            callaza_i_sErrMsg =
                            CALLAZA.Base.CALLAZA_Lang.
                            CALLAZA_m_GetErrMsgForm(
                            callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName,
                            "CALLAZA_m_StornoFakturaPlatba_09");
                        }
                    }

                    // The transform reads file A and writes file B.
                    if (bTryTypeCheck)
                    {
                        bTryTypeCheck = false;

                        // The out argument is the field callaza_i_sErrMsg itself, so any message
                        // the transform writes to that field reaches this caller.
                        if (CALLAZA_m_Transform(
                        sTempFileSRC, sFileXSLT, ref sTempFileDST1, out callaza_i_sErrMsg))
                        {
                            bTryTypeCheck = true;
                        }
                    }

                    if (bTryTypeCheck)
                    {
                        bTryTypeCheck = false;

                        // Загружаем в DOM из файла результата
                        XmlDocument xmlDocumentDst = new XmlDocument();
                        // The XSLT result in file B is parsed into a DOM for pruning, then written
                        // out as file C.
                        xmlDocumentDst.Load(sTempFileDST1);

                        // в новом документе удаляем пустые значения и нулевые значения
                        foreach (XmlNode nodeTemp1 in xmlDocumentDst.ChildNodes)
                        {
                            // Only BOM, then BO, then the four sections listed below are visited;
                            // other elements stay as the transform produced them.
                            if (nodeTemp1.Name == "BOM")
                            {
                                foreach (XmlNode nodeTemp2 in nodeTemp1.ChildNodes)
                                {
                                    if (nodeTemp2.Name == "BO")
                                    {
                                        foreach (XmlNode nodeTemp3 in nodeTemp2.ChildNodes)
                                        {
                                            switch (nodeTemp3.Name)
                                            {
                                                case "Documents":
                                                case "Document_Lines":
                                                case "Document_LinesAdditionalExpenses":
                                                case "DocumentsAdditionalExpenses":
                                                    // The whole document is passed along with the
                                                    // section, but only the section's row children are
                                                    // changed.
                                                    CALLAZA_m_RemoveEmptyValuesFromObject(ref xmlDocumentDst, nodeTemp3);
                                                    break;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Пытаемся сохранить результат трансформации
                        try
                        {
                            // Если целевой файл для новой запаси существует, то перезаписываем его
                            if (File.Exists(sTempFileDST2))
                            {
                                // File C is replaced rather than appended to; a save error gives
                                // message _10.
                                File.Delete(sTempFileDST2);
                            }
                            xmlDocumentDst.Save(sTempFileDST2);
                            bTryTypeCheck = true;
                        }
                        catch (System.Exception Exc)
                        {
                            callaza_i_sErrMsg =
                            CALLAZA.Base.CALLAZA_Lang.
                            CALLAZA_m_GetErrMsgForm(
                            callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName,
                            "CALLAZA_m_StornoFakturaPlatba_10") + "\r\n" + Exc.Message;
                        }
                    }

                    if (bTryTypeCheck)
                    {
                        bTryTypeCheck = false;

                        // The pruned XML is loaded as a new unsaved business object; index 0
                        // selects the first object in the file.
                        oDoc2 = (SAPbobsCOM.Documents)(oCompany.
                        GetBusinessObjectFromXML(sTempFileDST2, 0));

                        // Both comment fields get the localized prefix plus the source number; for
                        // source DocNum 1042, that is the prefix text followed by 1042.
                        oDoc2.Comments = sTempStr + iDocNumSRC.ToString();
                        oDoc2.JournalMemo = sTempStr + iDocNumSRC.ToString();

                        // With action "AD" every date is set to now; for any other action the
                        // dates stay as they came out of the XML.
                        if (sTempAction == "AD")
                        {
                            oDoc2.DocDate = DateTime.Now;
                            oDoc2.DocDueDate = oDoc2.DocDate;
                            oDoc2.TaxDate = oDoc2.DocDate;
                            oDoc2.VatDate = oDoc2.DocDate;
                        }

                        // The series found earlier overrides whatever series the XML carried.
                        oDoc2.Series = iSeriesDST;

                        // The transaction opens before the first Add, so the document, the payment
                        // and the SQL updates are committed or rolled back together.
                        oCompany.StartTransaction();

                        // Add returns 0 on success; otherwise GetLastError supplies the text for
                        // message _11.
                        xValue = oDoc2.Add();
                        if (xValue == 0)
                        {
                            // The new object code is the key of the added document, later used for
                            // the payment link and the SQL placeholders.
                            oCompany.GetNewObjectCode(out sTempNewObject);
                            iCountDocsDST = CALLAZA_m_ParseInt(sTempNewObject);

                            bTryTypeCheck = true;
                        }
                        else
                        {
                            oCompany.GetLastError(out xValue, out sTempStr);
                            callaza_i_sErrMsg =
                            CALLAZA.Base.CALLAZA_Lang.
                            CALLAZA_m_GetErrMsgForm(
                            callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName,
                            "CALLAZA_m_StornoFakturaPlatba_11") + "\r\n" + sTempStr;
                        }
                    }

                    if (bTryTypeCheck)
                    {
                        bTryTypeCheck = false;

                        // A vendor-payment object with customer document type is filled from the
                        // original incoming payment oRCT1.
                        oRCT2 = (SAPbobsCOM.Payments)(oCompany.
                        GetBusinessObject(
                        SAPbobsCOM.BoObjectTypes.oVendorPayments));

                        oRCT2.DocType = SAPbobsCOM.BoRcptTypes.rCustomer;

                        oRCT2.CardCode = oRCT1.CardCode;
                        oRCT2.CardName = oRCT1.CardName;
                        oRCT2.DocCurrency = oRCT1.DocCurrency;
                        oRCT2.DocRate = oRCT1.DocRate;

                        // Dates are either all set to now (action "AD") or copied one by one from
                        // the original payment.
                        if (sTempAction == "AD")
                        {
                            oRCT2.DocDate = DateTime.Now;
                            oRCT2.DueDate = oRCT2.DocDate;
                            oRCT2.TaxDate = oRCT2.DocDate;
                            oRCT2.VatDate = oRCT2.DocDate;
                        }
                        else
                        {
                            oRCT2.DocDate = oRCT1.DocDate;
                            oRCT2.DueDate = oRCT1.DueDate;
                            oRCT2.TaxDate = oRCT1.TaxDate;
                            oRCT2.VatDate = oRCT1.VatDate;
                        }

                        oRCT2.Series = iSeriesRCT;
                        // sTempStr still holds the localized prefix here, because no failure path
                        // reaches this block.
                        oRCT2.JournalRemarks = sTempStr + iDocNumSRC.ToString();
                        oRCT2.Remarks = sTempStr + iDocNumSRC.ToString();

                        // Cash and transfer amounts and their accounts are copied exactly as they
                        // stand in the original payment.
                        oRCT2.CashAccount = oRCT1.CashAccount;
                        oRCT2.CashSum = oRCT1.CashSum;
                        oRCT2.TransferAccount = oRCT1.TransferAccount;
                        oRCT2.TransferSum = oRCT1.TransferSum;
                        oRCT2.CheckAccount = oRCT1.CheckAccount;

                        // Check lines are copied only when there is more than one, or a single one
                        // with a nonzero sum; one empty line counts as no checks.
                        if (oRCT1.Checks != null && oRCT1.Checks.Count > 0 && (oRCT1.Checks.Count > 1 || oRCT1.Checks.CheckSum != 0))
                        {
                            for (xValue = 0; xValue < oRCT1.Checks.Count; xValue++)
                            {
                                // Index 0 already exists in the new payment, so Add is called only
                                // before indexes 1 and beyond.
                                if (xValue > 0)
                                {
                                    oRCT2.Checks.Add();
                                }
                                // Both collections are positioned on the same index before the
                                // fields are copied.
                                oRCT1.Checks.SetCurrentLine(xValue);
                                oRCT2.Checks.SetCurrentLine(xValue);

                                oRCT2.Checks.BankCode = oRCT1.Checks.BankCode;
                                oRCT2.Checks.CountryCode = oRCT1.Checks.CountryCode;
                                oRCT2.Checks.CheckSum = oRCT1.Checks.CheckSum;
                            }
                        }

                        // Credit card lines follow the same condition and copying pattern as
                        // checks.
                        if (oRCT1.CreditCards != null && oRCT1.CreditCards.Count > 0 && (oRCT1.CreditCards.Count > 1 || oRCT1.CreditCards.CreditSum != 0))
                        {
                            for (xValue = 0; xValue < oRCT1.CreditCards.Count; xValue++)
                            {
                                if (xValue > 0)
                                {
                                    oRCT2.CreditCards.Add();
                                }
                                oRCT1.CreditCards.SetCurrentLine(xValue);
                                oRCT2.CreditCards.SetCurrentLine(xValue);

                                oRCT2.CreditCards.CreditCard = oRCT1.CreditCards.CreditCard;
                                oRCT2.CreditCards.CreditCardNumber = oRCT1.CreditCards.CreditCardNumber;
                                oRCT2.CreditCards.CardValidUntil = oRCT1.CreditCards.CardValidUntil;
                                oRCT2.CreditCards.CreditSum = oRCT1.CreditCards.CreditSum;
                            }
                        }

                        // The single invoice line of the new payment points at the newly added
                        // document by its key, not at the source invoice.
                        oRCT2.Invoices.SetCurrentLine(0);
                        oRCT2.Invoices.DocEntry = iCountDocsDST;
                        oRCT2.Invoices.InvoiceType =
                        SAPbobsCOM.BoRcptInvTypes.it_Invoice;

                        // A failed Add gives message _12 with the DI error text, and the
                        // transaction is rolled back below.
                        xValue = oRCT2.Add();
                        if (xValue == 0)
                        {
                            // The key of the new payment fills the placeholders of the second SQL
                            // update.
                            oCompany.GetNewObjectCode(out sTempNewObject);
                            iDocNumDST = CALLAZA_m_ParseInt(sTempNewObject);

                            bTryTypeCheck = true;
                        }
                        else
                        {
                            oCompany.GetLastError(out xValue, out sTempStr);
                            callaza_i_sErrMsg =
                            CALLAZA.Base.CALLAZA_Lang.
                            CALLAZA_m_GetErrMsgForm(
                            callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName,
                            "CALLAZA_m_StornoFakturaPlatba_12") + "\r\n" + sTempStr;
                        }
                    }

                    if (bTryTypeCheck)
                    {
                        bTryTypeCheck = false;

                        // SQL texts from class fields get their placeholders replaced with
                        // integers: callaza_parameter1 with a key, and callaza_parameter2 with the
                        // user signature read at the start.
                        sTempStr = callaza_i_sSelectUpdateOINVdst.
                        Replace("callaza_parameter1", iCountDocsDST.ToString());
                        sTempStr = sTempStr.Replace("callaza_parameter2", iUserSignature.ToString());

                        // The updates run in order on the same connection inside the open
                        // transaction; the first failure stops the chain with the message from
                        // CALLAZA_m_ExecSQLCommand.
                        if (CALLAZA_m_ExecSQLCommand(sTempStr, out callaza_i_sErrMsg, oCompany))
                        {
                            sTempStr = callaza_i_sSelectUpdateOVPMdst.
                            Replace("callaza_parameter1", iDocNumDST.ToString());
                            sTempStr = sTempStr.Replace("callaza_parameter2", iUserSignature.ToString());

                            if (CALLAZA_m_ExecSQLCommand(sTempStr, out callaza_i_sErrMsg, oCompany))
                            {
                                // The source update takes only the source key; it has no user
                                // placeholder.
                                sTempStr = callaza_i_sSelectUpdateOINVsrc.
                                Replace("callaza_parameter1", iDocEntrySRC.ToString());
                                if (CALLAZA_m_ExecSQLCommand(sTempStr, out callaza_i_sErrMsg, oCompany))
                                {
                                    // The last query reads a value for the new document by its
                                    // key.
                                    sTempStr = callaza_i_sSelectOINVdst.
                                    Replace("callaza_parameter1", iCountDocsDST.ToString());

                                    sTempStr = CALLAZA_m_GetFirstValueFromRecord(sTempStr, out callaza_i_sErrMsg, oCompany);
                                    // Empty text means no value came back or the query threw; the
                                    // transaction then stays open here and is rolled back below.
                                    if (sTempStr != "")
                                    {
                                        // The number shown to the user comes from this query, not
                                        // from GetNewObjectCode.
                                        iDocNumResult = CALLAZA_m_ParseInt(sTempStr);

                                        // Commit happens only here, after both Adds and all three
                                        // updates have succeeded.
                                        if (oCompany.InTransaction) { oCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit); }
                                        bTryTypeCheck = true;
                                    }
                                }
                            }
                        }

                    }

                    // Результат работы кода - копия счета-фактуры
                    if (bTryTypeCheck)
                    {
                        // Success message _13 ends with the resulting document number.
                        callaza_i_sErrMsg =
                        CALLAZA.Base.CALLAZA_Lang.
                        CALLAZA_m_GetErrMsgForm(
                        callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName,
                        "CALLAZA_m_StornoFakturaPlatba_13") + iDocNumResult.ToString();
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                    else
                    {
                        // A failed step rolls back the open transaction. No message is shown when
                        // the step left callaza_i_sErrMsg empty, as an empty query result does.
                        if ((oCompany != null) && oCompany.InTransaction) { oCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack); }
                        if (callaza_i_sErrMsg != "")
                        {
                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }
                }
                catch (System.Exception Exc)
                {
                    // If an exception comes without a recorded step message, the last DI error of
                    // the connection in use is tried; code 0 means none, and then the exception
                    // text is shown.
                    if (callaza_i_sErrMsg == "")
                    {
                        int erc = 0;
                        if (oCompany != null)
                        {
                            oCompany.GetLastError(out erc, out callaza_i_sErrMsg);
                        }
                        else
                        {
                            CALLAZA_p_SboCompany.GetLastError(out erc, out callaza_i_sErrMsg);
                        }
                        if (erc == 0)
                        {
                            callaza_i_sErrMsg = "";
                        }
                    }
                    if (callaza_i_sErrMsg == "") { callaza_i_sErrMsg = Exc.Message; }
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    // Rollback runs after the message, so changes made after StartTransaction are
                    // undone.
                    if ((oCompany != null) && oCompany.InTransaction) { oCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack); }
                }
            }
            finally
            {
                // Unfreeze runs only when the freeze above was reached.
                if (callaza_i_bFreeze)
                {
                    iSAPForm.Freeze(false);
                }

                // Temporary files are removed only after a successful run, so after a failure
                // files A, B and C stay in the reports folder.
                if (bTryTypeCheck)
                {
                    // после успешной работы удаляем временные файлы
                    if (File.Exists(sTempFileSRC))
                    {
                        File.Delete(sTempFileSRC);
                    }
                    if (File.Exists(sTempFileDST1))
                    {
                        File.Delete(sTempFileDST1);
                    }
                    if (File.Exists(sTempFileDST2))
                    {
                        File.Delete(sTempFileDST2);
                    }
                }

                // COM wrappers are released explicitly, so the DI objects are freed without
                // waiting for garbage collection.
                if (oDoc1 != null) { Marshal.ReleaseComObject(oDoc1); }
                if (oDoc2 != null) { Marshal.ReleaseComObject(oDoc2); }
                if (oRCT1 != null) { Marshal.ReleaseComObject(oRCT1); }
                if (oRCT2 != null) { Marshal.ReleaseComObject(oRCT2); }

                // Only a connection opened by this method is disconnected; the shared company
                // stays connected.
                if (oCompany != null)
                {
                    if (bDisconnectNeed)
                    {
                        oCompany.Disconnect();
                    }
                }

                oDoc1 = null;
                oDoc2 = null;
                oRCT1 = null;
                oRCT2 = null;
                oCompany = null;
            }
        }

        /// <summary>
        /// Процедура для удаления пустых атрибутов
        /// </summary>
        private void CALLAZA_m_RemoveEmptyValuesFromObject(
        ref XmlDocument callaza_a_xmlDocumentDst, XmlNode callaza_a_nodeTemp2)
        {
            // Removes every child of each row element in the given section whose text is empty or
            // exactly "0.000000"; text such as "0" or "0.00" is kept.
            try
            {
                foreach (XmlNode nodeTemp3 in callaza_a_nodeTemp2.ChildNodes)
                {
                    // обрабатываем только строки
                    if (nodeTemp3.Name == "row")
                    {
                        // Matches are collected first and removed afterwards, because removing
                        // children while enumerating ChildNodes would change the collection being
                        // enumerated.
                        ArrayList oList = new ArrayList();
                        // просматриваем все атрибуты , если найден пустой атрибут,
                        // то добавляем его в список для удаления
                        foreach (XmlNode nodeTemp4 in nodeTemp3.ChildNodes)
                        {
                            // InnerText covers nested text as well, so a child is removed only if
                            // all its text is empty or equals that exact string.
                            if (nodeTemp4.InnerText == "" ||
                            nodeTemp4.InnerText == "0.000000")
                            {
                                oList.Add(nodeTemp4);
                            }
                        }
                        // если есть удаляемые атрибуты, то просматриваем список для удаления
                        // и удаляем каждый найдемый в нем атрибут
                        if (oList.Count > 0)
                        {
                            foreach (XmlNode nodeTemp5 in oList)
                            {
                                nodeTemp3.RemoveChild(nodeTemp5);
                            }
                        }
                    }
                }
            }
            catch (System.Exception Exc)
            {
                throw Exc;
            }
        }

        /// <summary>
        /// Функция преобразует документ, используя схему XSLT
        /// </summary>
        private bool CALLAZA_m_Transform(
        string callaza_a_sFileInput, string callaza_a_sFileXSLT,
        ref string callaza_a_sFileOutput, out string callaza_a_sErrMsg)
        {
            // Returns true only when the transform output was written; both error paths and the
            // empty-XSLT path return false.
            bool callaza_l_bReturn = false;
            callaza_a_sErrMsg = "";

            // A null or empty XSLT path skips the transform and points the output path at the
            // input file.
            if (!String.IsNullOrEmpty(callaza_a_sFileXSLT))
            {
                // A missing XSLT file gives message _01 with the path appended.
                if (!File.Exists(callaza_a_sFileXSLT))
                {
                    callaza_i_sErrMsg =
                    CALLAZA.Base.CALLAZA_Lang.
                    CALLAZA_m_GetErrMsgForm(
                    callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName,
                    "CALLAZA_m_Transform_01") + callaza_a_sFileXSLT;
                }
                else
                {
                    try
                    {
                        // The transform goes to memory first and is then copied to the output
                        // file.
                        using (MemoryStream callaza_l_msOutput = new MemoryStream())
                        {
                            // Загружаем в трансформатор XSLT
                            System.Xml.Xsl.XslCompiledTransform callaza_l_xsltTransformer =
                            new System.Xml.Xsl.XslCompiledTransform();
                            // The stylesheet is compiled on every call.
                            callaza_l_xsltTransformer.Load(callaza_a_sFileXSLT);
                            // Загружаем в XPath документ
                            System.Xml.XPath.XPathDocument callaza_l_xpathDocument =
                            new System.Xml.XPath.XPathDocument(callaza_a_sFileInput);
                            // Резервируем для трансформатора объекты
                            System.Xml.Xsl.XsltArgumentList callaza_l_xsltArguments =
                            new System.Xml.Xsl.XsltArgumentList();
                            // Трансформируем XPath документ в поток
                            callaza_l_xsltTransformer.Transform(
                            callaza_l_xpathDocument, callaza_l_xsltArguments, callaza_l_msOutput);
                            // The stream must be rewound; otherwise the reader would start at the
                            // end and read nothing.
                            callaza_l_msOutput.Position = 0;
                            // Резервируем для чтения и записи данных потоки
                            using (StreamReader callaza_l_stmsrOutput =
                            new StreamReader(callaza_l_msOutput))
                            {
                                // The output file is overwritten, not appended to, and written as
                                // UTF-16 (Encoding.Unicode).
                                using (StreamWriter callaza_l_stmswOutput =
                                new StreamWriter(callaza_a_sFileOutput, false, Encoding.Unicode))
                                {
                                    callaza_l_stmswOutput.Write(callaza_l_stmsrOutput.ReadToEnd());
                                    callaza_l_stmswOutput.Flush();
                                }
                            }
                            // Укказываем об успешно выполнении задачи
                            callaza_l_bReturn = true;
                        }
                    }
                    catch
                    {
                        // Any failure in loading, transforming or writing becomes message _02; the
                        // exception text is dropped.
                        callaza_i_sErrMsg =
                        CALLAZA.Base.CALLAZA_Lang.
                        CALLAZA_m_GetErrMsgForm(
                        callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName,
                        "CALLAZA_m_Transform_02");
                    }
                }
            }
            else
            {
                // Если отсутствует XSLT, то правим XML напрямую
                callaza_a_sFileOutput = callaza_a_sFileInput;
            }

            return callaza_l_bReturn;
        }

        /// <summary>
        /// Процедура для выполнения SQL-команд
        /// </summary>
        private bool CALLAZA_m_ExecSQLCommand(
        string callaza_a_sSQLCommand, out string callaza_a_sErrMsg,
        SAPbobsCOM.Company callaza_a_sboCompany)
        {
            // Returns true when DoQuery ran without an exception; otherwise the exception message
            // is returned as error text.
            bool callaza_l_bReturn = false;
            callaza_a_sErrMsg = "";

            SAPbobsCOM.Recordset oRecordSet = null;
            try
            {
                try
                {
                    // Так как команды SQL в среде MS SQL Server используют в качестве 
                    // параметров даты в формате США, то устанавливаем этот формат
                    CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                    oRecordSet = (SAPbobsCOM.Recordset)(callaza_a_sboCompany.
                    GetBusinessObject(
                    SAPbobsCOM.BoObjectTypes.BoRecordset));

                    // The command text runs exactly as given, and its results are not read.
                    oRecordSet.DoQuery(callaza_a_sSQLCommand);

                    callaza_l_bReturn = true;
                }
                catch (System.Exception Exc)
                {
                    callaza_a_sErrMsg = Exc.Message;
                }
            }
            finally
            {
                // The recordset is released in every case, including failures.
                if (oRecordSet != null)
                {
                    Marshal.ReleaseComObject(oRecordSet);
                    oRecordSet = null;
                }
            }

            return callaza_l_bReturn;
        }

        /// <summary>
        /// Процедура для выполнения SQL-команд и получения результирующей строки из набора записей
        /// </summary>
        private string CALLAZA_m_GetFirstValueFromRecord(
        string callaza_a_sSQLCommand, out string callaza_a_sErrMsg,
        SAPbobsCOM.Company callaza_a_sboCompany)
        {
            // Returns the first field of the first record as text, or an empty string when there
            // are no fields or the query throws.
            string callaza_l_sReturn = "";
            callaza_a_sErrMsg = "";

            SAPbobsCOM.Recordset oRecordSet = null;
            try
            {
                try
                {
                    // Так как команды SQL в среде MS SQL Server используют в качестве 
                    // параметров даты в формате США, то устанавливаем этот формат
                    CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                    oRecordSet = (SAPbobsCOM.Recordset)(callaza_a_sboCompany.
                    GetBusinessObject(
                    SAPbobsCOM.BoObjectTypes.BoRecordset));

                    oRecordSet.DoQuery(callaza_a_sSQLCommand);

                    // Fields.Count counts columns, so any query with at least one column is read
                    // at its first record.
                    if (oRecordSet.Fields.Count > 0)
                    {
                        oRecordSet.MoveFirst();
                        // The value is returned as text; the caller turns it into a number with
                        // CALLAZA_m_ParseInt.
                        callaza_l_sReturn = oRecordSet.Fields.Item(0).Value.ToString();
                    }
                }
                catch (System.Exception Exc)
                {
                    // On an exception the return value stays empty, which the caller treats as
                    // failure.
                    callaza_a_sErrMsg = Exc.Message;
                }
            }
            finally
            {
                if (oRecordSet != null)
                {
                    Marshal.ReleaseComObject(oRecordSet);
                    oRecordSet = null;
                }
            }

            return callaza_l_sReturn;
        }

        #endregion
    }
}
