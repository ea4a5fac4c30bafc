/*
 * Extends the business class with helpers that work on SAP Business One UI forms. They fill matrix
 * lines from hashtables or a DataTable, split and join an amount-with-currency text, and run the
 * bulk pass in CALLAZA_m_BulkInternalReconciliations. That pass blocks the record, shows a
 * progress form and starts a worker thread for each entry in turn. Most database calls substitute
 * values escaped by CALLAZA_m_EscapeSqlValue into query templates held in fields. Status and error
 * texts travel through the shared callaza_i_sErrMsg field, which several methods overwrite. The
 * remaining helpers read bank and partner details into hashtables with fixed keys and decide
 * output file names and overwrites.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using CALLAZA;
using CALLAZA.Base;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.Form;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        /// <summary>
        /// Fills one matrix line. DB values go into record callaza_a_iRow - 1 because DBDataSource
        /// records are zero-based while matrix lines are one-based, and the row-ID user data source
        /// gets callaza_a_iRow itself. For row 3, record 2 is written, the offset moves to 2 and
        /// the row-ID source becomes "3". Either hashtable may be null and is then skipped; a null
        /// value inside one throws on ToString, and that exception is rethrown.
        /// </summary>
        public void CALLAZA_m_SetMatrixRowFromDataSources(SAPbouiCOM.Form callaza_a_sboForm, SAPbouiCOM.Matrix callaza_a_sboMatrix, SAPbouiCOM.DBDataSource callaza_a_sboDBDataSource, int callaza_a_iRow, string callaza_a_sMtxRowID, Hashtable callaza_a_htNamesAndValuesDBDS, Hashtable callaza_a_htNamesAndValuesUDS)
        {
            try
            {
                if (callaza_a_htNamesAndValuesDBDS != null)
                {
                    foreach (DictionaryEntry de in callaza_a_htNamesAndValuesDBDS)
                    {
                        callaza_a_sboDBDataSource.SetValue(de.Key.ToString(), callaza_a_iRow - 1, de.Value.ToString());
                    }
                }
                // The offset must point at the written record before SetLineData, which copies the
                // data sources at the current offset into the line.
                callaza_a_sboDBDataSource.Offset = callaza_a_iRow - 1;

                SAPbouiCOM.UserDataSources sboUserDataSources = callaza_a_sboForm.DataSources.UserDataSources;
                SAPbouiCOM.UserDataSource sboUserDataSource = sboUserDataSources.Item(callaza_a_sMtxRowID);
                sboUserDataSource.ValueEx = callaza_a_iRow.ToString();

                SAPbouiCOM.UserDataSource sboUserDataSourceLoc;
                if (callaza_a_htNamesAndValuesUDS != null)
                {
                    foreach (DictionaryEntry de in callaza_a_htNamesAndValuesUDS)
                    {
                        sboUserDataSourceLoc = sboUserDataSources.Item(de.Key.ToString());
                        sboUserDataSourceLoc.ValueEx = de.Value.ToString();
                    }
                }

                // Runs last so the line receives the DB record and every user data source value
                // set above.
                callaza_a_sboMatrix.SetLineData(callaza_a_iRow);
            }
            catch (Exception callaza_ex)
            {
                throw callaza_ex;
            }
        }

        public void CALLAZA_m_SetMatrixDataSources(SAPbouiCOM.Form callaza_a_sboForm, SAPbouiCOM.Matrix callaza_a_sboMatrix, SAPbouiCOM.DBDataSource callaza_a_sboDBDataSource, string callaza_a_sMtxRowID, DataTable callaza_a_dtValues)
        {
            try
            {
                callaza_a_sboDBDataSource.Clear();
                callaza_a_sboMatrix.Clear();

                int callaza_loc_iRowsCount = callaza_a_dtValues.Rows.Count;
                if (callaza_loc_iRowsCount < 1)
                {
                    return;
                }

                // The row-ID source is left out of the candidate UIDs, so a table column with the
                // same name cannot overwrite the line number set below.
                ArrayList callaza_loc_alUDSs = new ArrayList();
                SAPbouiCOM.UserDataSources callaza_loc_sboUserDataSources = callaza_a_sboForm.DataSources.UserDataSources;
                foreach (SAPbouiCOM.UserDataSource callaza_loc_sboUDS in callaza_loc_sboUserDataSources)
                {
                    if (callaza_loc_sboUDS.UID != callaza_a_sMtxRowID)
                    {
                        callaza_loc_alUDSs.Add(callaza_loc_sboUDS.UID);
                    }
                }
                ArrayList callaza_loc_alDBDSFields = new ArrayList();
                foreach (SAPbouiCOM.Field callaza_loc_sboDBDSField in callaza_a_sboDBDataSource.Fields)
                {
                    callaza_loc_alDBDSFields.Add(callaza_loc_sboDBDSField.Name);
                }

                string callaza_loc_sColumnName;
                SAPbouiCOM.UserDataSource callaza_loc_sboMtxRowUDS = callaza_loc_sboUserDataSources.Item(callaza_a_sMtxRowID);
                SAPbouiCOM.UserDataSource callaza_loc_sboUDS2;
                DataRow callaza_loc_drRow;
                for (int callaza_loc_i = 0; callaza_loc_i < callaza_loc_iRowsCount; callaza_loc_i++)
                {
                    // Record i is inserted and made current before values are written, so SetValue
                    // at index i and SetLineData(i + 1) address the same row.
                    callaza_a_sboDBDataSource.InsertRecord(callaza_loc_i);
                    callaza_a_sboDBDataSource.Offset = callaza_loc_i;
                    // AddRow(1, -1) appends one empty line at the end, so its line number is i +
                    // 1.
                    callaza_a_sboMatrix.AddRow(1, -1);
                    callaza_loc_sboMtxRowUDS.ValueEx = (callaza_loc_i + 1).ToString();

                    callaza_loc_drRow = callaza_a_dtValues.Rows[callaza_loc_i];
                    foreach (DataColumn callaza_loc_dcColumn in callaza_a_dtValues.Columns)
                    {
                        callaza_loc_sColumnName = callaza_loc_dcColumn.ColumnName;
                        // User data sources take precedence. A column that matches both a UID and
                        // a DB field is written only to the user data source.
                        if (callaza_loc_alUDSs.Contains(callaza_loc_sColumnName))
                        {
                            callaza_loc_sboUDS2= callaza_loc_sboUserDataSources.Item(callaza_loc_sColumnName);
                            // A user data source holds one value for the whole form. It is
                            // refilled for each row and pushed into the line by SetLineData before
                            // the next row overwrites it.
                            callaza_loc_sboUDS2.ValueEx = callaza_loc_drRow[callaza_loc_sColumnName].ToString();
                        }
                        else if (callaza_loc_alDBDSFields.Contains(callaza_loc_sColumnName))
                        {
                            callaza_a_sboDBDataSource.SetValue(callaza_loc_sColumnName, callaza_loc_i, callaza_loc_drRow[callaza_loc_sColumnName].ToString());
                        }
                    }
                    callaza_a_sboMatrix.SetLineData(callaza_loc_i + 1);
                }
            }
            catch (Exception callaza_ex)
            {
                throw callaza_ex;
            }
        }

        /// <summary>
        /// Substitutes the escaped code into the callaza_i_sSelectDuplOSCN template and returns the
        /// first value of the result, converted by CALLAZA_m_ParseInt. Failures of the query or the
        /// conversion are rethrown.
        /// </summary>
        public int CALLAZA_m_GetBarCodeDupl(string callaza_loc_sCode)
        {
            int callaza_loc_iReturn = 0;
            try
            {
                string callaza_loc_sExec = callaza_i_sSelectDuplOSCN.Replace("callaza_parameter", CALLAZA_m_EscapeSqlValue(callaza_loc_sCode));
                callaza_loc_iReturn = CALLAZA_m_ParseInt(CALLAZA_m_GetFirstValueFromRecord(callaza_loc_sExec));
            }
            catch (Exception callaza_ex)
            {
                throw callaza_ex;
            }
            return callaza_loc_iReturn;
        }

        /// <summary>
        /// For each listed column UID, reads the column title from the live matrix and stores it
        /// with a trailing colon as the mandatory message of the matching column in the add-on's
        /// form wrapper. A column titled Amount yields "Amount:". A UID missing from either the
        /// matrix or the wrapper throws and is rethrown, and the columns processed before it keep
        /// their new messages.
        /// </summary>
        public void CALLAZA_m_SetMandatoryColumns(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrix, ArrayList callaza_a_alColumns)
        {
            try
            {
                CALLAZA_Form callaza_loc_clsForm = CALLAZA_m_ConvertSboFormCallazaForm(callaza_a_sboForm);
                SAPbouiCOM.Matrix callaza_loc_sboMatrix = (SAPbouiCOM.Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrix).Specific;
                
                SAPbouiCOM.Column callaza_loc_sboColumn;
                for (int callaza_loc_i = 0; callaza_loc_i < callaza_a_alColumns.Count; callaza_loc_i++)
                {
                    callaza_loc_sboColumn = callaza_loc_sboMatrix.Columns.Item(callaza_a_alColumns[callaza_loc_i].ToString());
                    callaza_loc_clsForm.CALLAZA_p_Matrixes[callaza_a_sMatrix].CALLAZA_p_ColumnsMtx[callaza_a_alColumns[callaza_loc_i].ToString()].CALLAZA_p_MandatoryErrMsg = callaza_loc_sboColumn.TitleObject.Caption + ":";
                }
            }
            catch (Exception callaza_ex)
            {
                throw callaza_ex;
            }
        }

        /// <summary>
        /// Parses free text such as "100 eur" into an amount and a currency code. It returns true
        /// with 0 and "" for blank input or a parsed zero amount. It returns true with both outputs
        /// set when the number parses and the currency is known. Otherwise it returns false with an
        /// error text, including when an exception occurs. The outputs are reset first, so a false
        /// result never carries values from an earlier call.
        /// </summary>
        public bool CALLAZA_m_SplitValues2(string callaza_a_sValues2, out decimal callaza_a_dNumber, out string callaza_a_sCurrency, out string callaza_a_sErrMsg)
        {
            bool callaza_loc_bReturn = false;

            callaza_a_dNumber = 0;
            callaza_a_sCurrency = "";
            callaza_a_sErrMsg = "";

            try
            {
                // Upper-casing means "100 eur" is looked up with the currency "EUR".
                string callaza_loc_sTrimUpper = callaza_a_sValues2.Trim().ToUpper();
                if (string.IsNullOrEmpty(callaza_loc_sTrimUpper))
                {
                    return true;
                }

                ArrayList callaza_loc_alNumChars = new ArrayList();
                for (int callaza_loc_i = 0; callaza_loc_i < 10; callaza_loc_i++)
                {
                    callaza_loc_alNumChars.Add(callaza_loc_i.ToString());
                }
                // The add-on's decimal and thousand separators count as number characters, so
                // grouped amounts stay together. If the thousand separator is a space, "1 000 EUR"
                // yields the number text "1 000 " and the currency "EUR".
                callaza_loc_alNumChars.Add(CALLAZA_p_AddOn.CALLAZA_p_DecimalSeparator);
                callaza_loc_alNumChars.Add(CALLAZA_p_AddOn.CALLAZA_p_ThousandSeparator);

                int callaza_loc_iCharPos = 0;
                int callaza_loc_iFirstNumPos = -1;
                int callaza_loc_iSecondNumPos = -1;
                string callaza_loc_sNumber = "";
                string callaza_loc_sCurrency = "";
                bool callaza_loc_bNum;
                char[] callaza_loc_aChars = callaza_loc_sTrimUpper.ToCharArray();
                foreach (char callaza_loc_cChar in callaza_loc_aChars)
                {
                    // Positions are one-based. Only the first unbroken run of number characters
                    // forms the number, and every later character, digit or not, goes to the
                    // currency text. For "EUR 10 5", the number is "10" and the currency text is
                    // "EUR  5" before trimming.
                    callaza_loc_iCharPos++;
                    callaza_loc_bNum = callaza_loc_alNumChars.Contains(callaza_loc_cChar.ToString());
                    if (callaza_loc_bNum && callaza_loc_iFirstNumPos < 0)
                    {
                        callaza_loc_iFirstNumPos = callaza_loc_iCharPos;
                        callaza_loc_iSecondNumPos = callaza_loc_iCharPos;
                        callaza_loc_sNumber += callaza_loc_cChar;
                    }
                    else if (callaza_loc_bNum && callaza_loc_iSecondNumPos == callaza_loc_iCharPos - 1)
                    {
                        callaza_loc_iSecondNumPos = callaza_loc_iCharPos;
                        callaza_loc_sNumber += callaza_loc_cChar;
                    }
                    else if (callaza_loc_bNum)
                    {
                        callaza_loc_sCurrency += callaza_loc_cChar;
                    }
                    else
                    {
                        callaza_loc_sCurrency += callaza_loc_cChar;
                    }
                }
                // The collected text is converted by CALLAZA_m_ConvertNumberSapToSql before
                // decimal.TryParse, which uses the current culture. If no number characters were
                // found, the text is empty at this point.
                callaza_loc_sNumber = CALLAZA_m_ConvertNumberSapToSql(callaza_loc_sNumber.Trim());
                callaza_loc_sCurrency = callaza_loc_sCurrency.Trim();
                decimal callaza_loc_dNumber = 0;
                bool callaza_loc_bNumberParsed = decimal.TryParse(callaza_loc_sNumber, out callaza_loc_dNumber);
                // The currency counts as known only when the query's first value is exactly "1".
                // The query also runs for an empty currency text, but its result is then replaced
                // just below by the local currency, which is taken as valid.
                bool callaza_loc_bCurrencyParsed = CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectExistOCRN.Replace("callaza_parameter", CALLAZA_m_EscapeSqlValue(callaza_loc_sCurrency))) == "1";
                if (callaza_loc_sCurrency == "")
                {
                    callaza_loc_sCurrency = CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;
                    callaza_loc_bCurrencyParsed = true;
                }
                // A zero amount with a valid currency returns true and leaves the outputs at 0 and
                // "", so "0 EUR" behaves like blank input. "0" with an unknown currency still
                // fails.
                if (callaza_loc_bNumberParsed && callaza_loc_bCurrencyParsed && callaza_loc_dNumber == 0)
                {
                    return true;
                }
                if (callaza_loc_bNumberParsed && callaza_loc_bCurrencyParsed)
                {
                    callaza_a_dNumber = callaza_loc_dNumber;
                    callaza_a_sCurrency = callaza_loc_sCurrency;
                    callaza_loc_bReturn = true;
                }
                else
                {
                    // The error text is looked up by key for the add-on and form; it is not built
                    // from the input.
                    callaza_a_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SplitValues2_01");
                }
            }
            catch (Exception callaza_ex)
            {
                // Exceptions are not rethrown; the caller gets false and the exception message.
                callaza_a_sErrMsg = callaza_ex.Message;
            }
            return callaza_loc_bReturn;
        }

        /// <summary>
        /// Formats an amount and a currency as one text, working in the opposite direction to
        /// CALLAZA_m_SplitValues2. A zero amount yields an empty string, which matches how blank
        /// input parses to zero there. Any other amount is formatted by
        /// CALLAZA_m_TransformNumberToString with callaza_a_iAccuracy. It is joined to the currency
        /// by one space, with the currency on the side chosen by the flag.
        /// </summary>
        public string CALLAZA_m_JoinValues2(decimal callaza_a_dNumber, string callaza_a_sCurrency, int callaza_a_iAccuracy, bool callaza_a_bDisplayCurrencyontheRight)
        {
            string callaza_loc_sReturn = "";

            try
            {
                if (callaza_a_dNumber == 0)
                {
                    callaza_loc_sReturn = "";
                }
                else if (callaza_a_bDisplayCurrencyontheRight)
                {
                    callaza_loc_sReturn = CALLAZA_m_TransformNumberToString(callaza_a_dNumber, callaza_a_iAccuracy, true) + " " + callaza_a_sCurrency;
                }
                else
                {
                    callaza_loc_sReturn = callaza_a_sCurrency + " " + CALLAZA_m_TransformNumberToString(callaza_a_dNumber, callaza_a_iAccuracy, true);
                }
            }
            catch (Exception callaza_ex)
            {
                throw callaza_ex;
            }
            return callaza_loc_sReturn;
        }

        /// <summary>
        /// Runs a bulk pass over callaza_a_dctHIV after the user confirms. The record
        /// callaza_a_sDocEntry is marked blocked, the calling form is closed and a progress form is
        /// opened. For each entry, the method loads the shared parameter table and starts a worker
        /// thread, waiting first for the previous thread to end. Whenever
        /// CALLAZA_Computer.CALLAZA_m_Keyboard returns true, the user is asked whether to stop
        /// early. Afterwards the block is lifted and a summary ending with callaza_a_sDocNum is
        /// shown. Exceptions are shown in a message box, not thrown.
        /// </summary>
        public void CALLAZA_m_BulkInternalReconciliations(string callaza_a_sDocEntry, string callaza_a_sDocNum, Dictionary<string, CALLAZA_s_FHIV> callaza_a_dctHIV, SAPbouiCOM.Form callaza_a_sboForm)
        {
            // These three fields are read by the worker thread method and the progress form
            // wrapper, so they are reset before use and again in finally.
            callaza_i_iFHIVCount = 0;
            callaza_i_clsFDBGND = null;
            callaza_i_bFHIVCanceled = false;

            try
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkInternalReconciliations_01");
                // MessageBox returns the one-based index of the pressed button. A result of 1
                // means the first button, CALLAZA_p_MessageYes; any other answer only shows
                // message _03.
                if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo) == 1)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkInternalReconciliations_02");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    // The block is set while the form is still open, so its CALLAZA_EBLK item also
                    // shows "Y". The local reference is then cleared, so the later
                    // CALLAZA_m_BlokujFaktor calls update only the database.
                    CALLAZA_m_BlokujFaktor(callaza_a_sboForm, callaza_a_sDocEntry, true);
                    callaza_a_sboForm.Close();
                    callaza_a_sboForm = null;
                    callaza_i_iFHIVCount = callaza_a_dctHIV.Count;
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDBGND", this, true);
                    // The progress form wrapper reaches this method only through
                    // callaza_i_clsFDBGND. The loop polls every 10 ms until that field is
                    // assigned, because every later step writes to that form, and the loop has no
                    // other exit.
                    while (callaza_i_clsFDBGND == null)
                    {
                        System.Threading.Thread.Sleep(10);
                    }
                    callaza_i_clsFDBGND.CALLAZA_p_Items["CALLAZA_EDN"].CALLAZA_p_ValueConverted = callaza_a_sDocNum;
                    CALLAZA_Computer callaza_loc_clsComputer = new CALLAZA_Computer();
                    
                    callaza_i_iFHIVCounter = 0;
                    CALLAZA_s_FHIV callaza_loc_sHIV;
                    foreach (KeyValuePair<string, CALLAZA_s_FHIV> callaza_loc_kvpHIV in callaza_a_dctHIV)
                    {
                        // Waiting here keeps at most one worker thread alive. As a result,
                        // callaza_i_htFHIVParams and callaza_i_iFHIVCounter are never changed
                        // while an earlier thread still reads them.
                        if (callaza_i_tFHIVThread != null)
                        {
                            while (callaza_i_tFHIVThread.IsAlive)
                            {
                                System.Threading.Thread.Sleep(100);
                            }
                            callaza_i_tFHIVThread = null;
                        }
                        // The flag is reassigned on every pass and read again after the loop to
                        // choose the closing message.
                        callaza_i_bFHIVCanceled = callaza_loc_clsComputer.CALLAZA_m_Keyboard();
                        if (callaza_i_bFHIVCanceled)
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkInternalReconciliations_06");
                            // The default button here is 2, so pressing Enter keeps the run going.
                            // Only an answer of 1 stops the loop, before the current entry is
                            // processed.
                            if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo) == 1)
                            {
                                break;
                            }
                        }
                        callaza_i_clsFDBGND.CALLAZA_p_SboForm.Select();
                        // The counter is incremented before the thread starts, so the thread shows
                        // one-based progress, such as "1/5" for the first of five entries.
                        callaza_i_iFHIVCounter++;
                        callaza_loc_sHIV = callaza_loc_kvpHIV.Value;
                        // The table is cleared and refilled for every entry. ReconNum always
                        // starts empty, and LineId is the dictionary key rather than a field of
                        // the entry.
                        callaza_i_htFHIVParams.Clear();
                        callaza_i_htFHIVParams.Add("OdberCC", callaza_loc_sHIV.OdberCC);
                        callaza_i_htFHIVParams.Add("BaseType", callaza_loc_sHIV.BaseType);
                        callaza_i_htFHIVParams.Add("Typ", callaza_loc_sHIV.Typ);
                        callaza_i_htFHIVParams.Add("BaseRef", callaza_loc_sHIV.BaseRef);
                        callaza_i_htFHIVParams.Add("BaseEntr", callaza_loc_sHIV.BaseEntr);
                        callaza_i_htFHIVParams.Add("Celkom", callaza_loc_sHIV.Celkom);
                        callaza_i_htFHIVParams.Add("Mena", callaza_loc_sHIV.Mena);
                        callaza_i_htFHIVParams.Add("TransId", callaza_loc_sHIV.TransId);
                        callaza_i_htFHIVParams.Add("Date", callaza_loc_sHIV.Date);
                        callaza_i_htFHIVParams.Add("ReconNum", "");
                        callaza_i_htFHIVParams.Add("DocEntry", callaza_a_sDocEntry);
                        callaza_i_htFHIVParams.Add("LineId", callaza_loc_kvpHIV.Key);
                        // Each entry gets a new thread running
                        // CALLAZA_m_Thread_BulkInternalReconciliations. The reference is kept so
                        // that the next pass, the Join below and the finally block can wait for it
                        // or end it.
                        callaza_i_tFHIVThread = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_Thread_BulkInternalReconciliations));
                        callaza_i_tFHIVThread.Start();
                    }
                    // The loop never waits for the last thread because no pass follows it, so Join
                    // does that here.
                    if (callaza_i_tFHIVThread != null) callaza_i_tFHIVThread.Join();
                    callaza_i_clsFDBGND.CALLAZA_p_SboForm.Close();
                    // callaza_a_sboForm is null at this point, so only the database flag is set
                    // back to "N".
                    CALLAZA_m_BlokujFaktor(callaza_a_sboForm, callaza_a_sDocEntry, false);
                    if (callaza_i_bFHIVCanceled)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkInternalReconciliations_05");
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkInternalReconciliations_04");
                    }
                    // "%par1%" in the text becomes a line break, and the document number is
                    // appended at the end.
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n") + callaza_a_sDocNum;
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkInternalReconciliations_03");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception callaza_ex)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_ex.Message, 1, "", "", "");
            }
            finally
            {
                // The finally block runs on every path. It clears the shared state, aborts a
                // worker that is still running after an exception, and clears the block again,
                // which also covers runs that ended in an exception. After a No at the first
                // prompt, callaza_a_sboForm is still set, so its CALLAZA_EBLK item is also set to
                // "N".
                callaza_i_iFHIVCount = 0;
                callaza_i_clsFDBGND = null;
                callaza_i_bFHIVCanceled = false;
                if (callaza_i_tFHIVThread != null)
                {
                    if (callaza_i_tFHIVThread.IsAlive)
                    {
                        callaza_i_tFHIVThread.Abort();
                        
                    }
                    callaza_i_tFHIVThread = null;
                }
                CALLAZA_m_BlokujFaktor(callaza_a_sboForm, callaza_a_sDocEntry, false);

                GC.Collect();
            }
        }

        /// <summary>
        /// Runs on the worker thread for one entry. It sets four flags on the progress form
        /// wrapper, makes that wrapper its own CallerForm, writes "counter/count" into item
        /// CALLAZA_EPB and activates menu item "9459". The two numbers it reads do not change while
        /// this thread is alive.
        /// </summary>
        private void CALLAZA_m_Thread_BulkInternalReconciliations()
        {
            try
            {
                callaza_i_clsFDBGND.CALLAZA_p_F120060803Activated = true;
                callaza_i_clsFDBGND.CALLAZA_p_F120060803Selected = false;
                callaza_i_clsFDBGND.CALLAZA_p_F120060805Activated = false;
                callaza_i_clsFDBGND.CALLAZA_p_F120060805Selected = false;
                callaza_i_clsFDBGND.CALLAZA_p_CallerForm = callaza_i_clsFDBGND;
                callaza_i_clsFDBGND.CALLAZA_p_Items["CALLAZA_EPB"].CALLAZA_p_ValueConverted = callaza_i_iFHIVCounter.ToString() + "/" + callaza_i_iFHIVCount.ToString();
                CALLAZA_p_SboApplication.ActivateMenuItem("9459");
            }
            catch (Exception callaza_ex)
            {
                // An exception leaving a thread's start method would not reach the catch in
                // CALLAZA_m_BulkInternalReconciliations, so it is reported here instead.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_ex.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Writes "Y" or "N" for the key to the database through the callaza_i_sSelectUpdateBLK
        /// template, then copies the same letter into the form's CALLAZA_EBLK item. The item is
        /// changed only when the command reports success and a form is given. A false result leaves
        /// the command's error text in callaza_i_sErrMsg and the form unchanged.
        /// </summary>
        public void CALLAZA_m_BlokujFaktor(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sKey, bool callaza_a_sBlokuj)
        {
            try
            {
                string callaza_loc_sExec = callaza_i_sSelectUpdateBLK.Replace("callaza_parameter1", CALLAZA_m_EscapeSqlValue(callaza_a_sKey));
                // Only the key needs escaping; the second placeholder always receives the literal
                // Y or N.
                callaza_loc_sExec = callaza_loc_sExec.Replace("callaza_parameter2", callaza_a_sBlokuj ? "Y" : "N");
                if (CALLAZA_m_ExecSQLCommand(callaza_loc_sExec, out callaza_i_sErrMsg))
                {
                    if (callaza_a_sboForm != null)
                    {
                        CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_EBLK", callaza_a_sBlokuj ? "Y" : "N");
                    }
                }
            }
            catch (Exception callaza_ex)
            {
                throw callaza_ex;
            }
        }

        /// <summary>
        /// Returns true only for exactly "Y", and then also shows the blocked message. "y", "N", ""
        /// or null return false without any message.
        /// </summary>
        public bool CALLAZA_m_BlokovanyFaktor(string callaza_a_sValue)
        {
            bool callaza_loc_bValue = true;
            if (callaza_a_sValue != "Y")
            {
                callaza_loc_bValue = false;
            }
            else
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BlokovanyFaktoring_01");
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
            return callaza_loc_bValue;
        }

        public bool CALLAZA_m_IsBlokovanyFaktor()
        {
            bool callaza_loc_bReturn = false;
            try
            {
                // Any first value other than "0" counts as blocked, so "2" or any non-numeric text
                // also gives true.
                callaza_loc_bReturn = CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectBLK) != "0";
            }
            catch (Exception callaza_ex)
            {
                throw callaza_ex;
            }
            return callaza_loc_bReturn;
        }

        /// <summary>
        /// Returns the trimmed text before the first hyphen: "19-123456" gives "19" and "1-2-3"
        /// gives "1". A hyphen at position 0, or no hyphen at all, gives "". A null argument is
        /// reported in a message box and also gives "".
        /// </summary>
        string CALLAZA_m_GetPrefixOnlyFromAccount(string callaza_a_sPrefixAndAccount)
        {
            string callaza_loc_sReturn = "";
            try
            {
                callaza_a_sPrefixAndAccount = callaza_a_sPrefixAndAccount.Trim();
                int callaza_loc_iPos = callaza_a_sPrefixAndAccount.IndexOf("-");
                if (callaza_loc_iPos > 0)
                {
                    callaza_loc_sReturn = callaza_a_sPrefixAndAccount.Substring(0, callaza_loc_iPos);
                }
                else
                {
                    callaza_loc_sReturn = "";
                }
                callaza_loc_sReturn = callaza_loc_sReturn.Trim();
            }
            catch (Exception callaza_ex)
            {
                CALLAZA_p_SboApplication.MessageBox(callaza_ex.Message, 1, "", "", "");
            }
            return callaza_loc_sReturn;
        }

        /// <summary>
        /// Returns the trimmed text after the first hyphen, or the whole trimmed text if there is
        /// no hyphen. "19-123456" gives "123456", "-123" gives "123", "1-2-3" gives "2-3" and
        /// "123456" stays "123456". Unlike the prefix helper, a leading hyphen still splits the
        /// text.
        /// </summary>
        string CALLAZA_m_GetAccountOnlyFromAccount(string callaza_a_sPrefixAndAccount)
        {
            string callaza_loc_sReturn = "";
            try
            {
                callaza_a_sPrefixAndAccount = callaza_a_sPrefixAndAccount.Trim();
                int callaza_loc_iPos = callaza_a_sPrefixAndAccount.IndexOf("-");
                if (callaza_loc_iPos > -1)
                {
                    callaza_loc_sReturn = callaza_a_sPrefixAndAccount.Substring(callaza_loc_iPos + 1);
                }
                else
                {
                    callaza_loc_sReturn = callaza_a_sPrefixAndAccount;
                }
                callaza_loc_sReturn = callaza_loc_sReturn.Trim();
            }
            catch (Exception callaza_ex)
            {
                CALLAZA_p_SboApplication.MessageBox(callaza_ex.Message, 1, "", "", "");
            }
            return callaza_loc_sReturn;
        }

        /// <summary>
        /// Every key is added with an empty string first, so callers can index all six keys even
        /// when the query returns no rows or fails. Only the first row is used, and its values are
        /// stored as raw column objects, so a database null arrives as DBNull rather than "".
        /// </summary>
        Hashtable CALLAZA_m_GetMyBankInfo(string callaza_a_sPayMethCod)
        {
            Hashtable callaza_loc_htReturn = new Hashtable();
            callaza_loc_htReturn.Add("countrycode", "");
            callaza_loc_htReturn.Add("bankcode", "");
            callaza_loc_htReturn.Add("account", "");
            callaza_loc_htReturn.Add("swift", "");
            callaza_loc_htReturn.Add("iban", "");
            callaza_loc_htReturn.Add("bankname", "");
            try
            {
                string callaza_loc_sExec = callaza_i_sSelectMyBankInfo.Replace("callaza_parameter", CALLAZA_m_EscapeSqlValue(callaza_a_sPayMethCod));
                DataTable callaza_loc_dtData = CALLAZA_m_GetDataTable(callaza_loc_sExec);
                if (callaza_loc_dtData.Rows.Count > 0)
                {
                    callaza_loc_htReturn["countrycode"] = callaza_loc_dtData.Rows[0]["countrycode"];
                    callaza_loc_htReturn["bankcode"] = callaza_loc_dtData.Rows[0]["bankcode"];
                    callaza_loc_htReturn["account"] = callaza_loc_dtData.Rows[0]["account"];
                    callaza_loc_htReturn["swift"] = callaza_loc_dtData.Rows[0]["swift"];
                    callaza_loc_htReturn["iban"] = callaza_loc_dtData.Rows[0]["iban"];
                    callaza_loc_htReturn["bankname"] = callaza_loc_dtData.Rows[0]["bankname"];
                }
            }
            catch (Exception callaza_ex)
            {
                CALLAZA_p_SboApplication.MessageBox(callaza_ex.Message, 1, "", "", "");
            }
            return callaza_loc_htReturn;
        }

        /// <summary>
        /// Looks up the partner's bank by four values taken from the BankCode, CardCode, Account
        /// and IBAN columns of a_drPlatby, each escaped into its own numbered placeholder. The
        /// seven keys default to empty strings and are overwritten from the first result row if
        /// there is one. A missing column in the row throws inside the try and is reported, and the
        /// defaults are kept.
        /// </summary>
        Hashtable CALLAZA_m_GetBPBankInfo(DataRow a_drPlatby)
        {
            Hashtable callaza_loc_htReturn = new Hashtable();
            callaza_loc_htReturn.Add("name", "");
            callaza_loc_htReturn.Add("branch", "");
            callaza_loc_htReturn.Add("street", "");
            callaza_loc_htReturn.Add("city", "");
            callaza_loc_htReturn.Add("country", "");
            callaza_loc_htReturn.Add("countrycode", "");
            callaza_loc_htReturn.Add("swift", "");
            DataTable callaza_loc_dtData = null;
            try
            {
                string callaza_loc_sExec = callaza_i_sSelectBPBankInfo.Replace("callaza_parameter1", CALLAZA_m_EscapeSqlValue(a_drPlatby["BankCode"].ToString()));
                callaza_loc_sExec = callaza_loc_sExec.Replace("callaza_parameter2", CALLAZA_m_EscapeSqlValue(a_drPlatby["CardCode"].ToString()));
                callaza_loc_sExec = callaza_loc_sExec.Replace("callaza_parameter3", CALLAZA_m_EscapeSqlValue(a_drPlatby["Account"].ToString()));
                callaza_loc_sExec = callaza_loc_sExec.Replace("callaza_parameter4", CALLAZA_m_EscapeSqlValue(a_drPlatby["IBAN"].ToString()));
                callaza_loc_dtData = CALLAZA_m_GetDataTable(callaza_loc_sExec);
                if (callaza_loc_dtData.Rows.Count > 0)
                {
                    callaza_loc_htReturn["name"] = callaza_loc_dtData.Rows[0]["name"];
                    callaza_loc_htReturn["branch"] = callaza_loc_dtData.Rows[0]["branch"];
                    callaza_loc_htReturn["street"] = callaza_loc_dtData.Rows[0]["street"];
                    callaza_loc_htReturn["city"] = callaza_loc_dtData.Rows[0]["city"];
                    callaza_loc_htReturn["country"] = callaza_loc_dtData.Rows[0]["country"];
                    callaza_loc_htReturn["countrycode"] = callaza_loc_dtData.Rows[0]["countrycode"];
                    callaza_loc_htReturn["swift"] = callaza_loc_dtData.Rows[0]["swift"];
                }
            }
            catch (Exception callaza_ex)
            {
                CALLAZA_p_SboApplication.MessageBox(callaza_ex.Message, 1, "", "", "");
            }
            finally
            {
                // Runs even when the query failed, in which case the table is still null.
                CALLAZA_m_ReleaseDataTable(callaza_loc_dtData);
            }
            return callaza_loc_htReturn;
        }

        /// <summary>
        /// Uses the same pattern for partner details by card code: seven keys default to "" and are
        /// overwritten only from the first row.
        /// </summary>
        Hashtable CALLAZA_m_GetBPInfo(string callaza_a_sCardCode)
        {
            Hashtable callaza_loc_htReturn = new Hashtable();
            callaza_loc_htReturn.Add("name", "");
            callaza_loc_htReturn.Add("street", "");
            callaza_loc_htReturn.Add("city", "");
            callaza_loc_htReturn.Add("country", "");
            callaza_loc_htReturn.Add("countrycode", "");
            callaza_loc_htReturn.Add("person", "");
            callaza_loc_htReturn.Add("id", "");
            try
            {
                string callaza_loc_sExec = callaza_i_sSelectBPInfo.Replace("callaza_parameter1", CALLAZA_m_EscapeSqlValue(callaza_a_sCardCode));
                DataTable callaza_loc_dtData = CALLAZA_m_GetDataTable(callaza_loc_sExec);
                if (callaza_loc_dtData.Rows.Count > 0)
                {
                    callaza_loc_htReturn["name"] = callaza_loc_dtData.Rows[0]["name"];
                    callaza_loc_htReturn["street"] = callaza_loc_dtData.Rows[0]["street"];
                    callaza_loc_htReturn["city"] = callaza_loc_dtData.Rows[0]["city"];
                    callaza_loc_htReturn["country"] = callaza_loc_dtData.Rows[0]["country"];
                    callaza_loc_htReturn["countrycode"] = callaza_loc_dtData.Rows[0]["countrycode"];
                    callaza_loc_htReturn["person"] = callaza_loc_dtData.Rows[0]["person"];
                    callaza_loc_htReturn["id"] = callaza_loc_dtData.Rows[0]["id"];
                }
            }
            catch (Exception callaza_ex)
            {
                CALLAZA_p_SboApplication.MessageBox(callaza_ex.Message, 1, "", "", "");
            }
            return callaza_loc_htReturn;
        }

        /// <summary>
        /// Both outputs are "" when the query returns no rows or fails. The file helpers below join
        /// directory, name and extension by plain concatenation, so the stored dir and ext must
        /// already contain any separator and dot they need.
        /// </summary>
        void CALLAZA_m_GetOutputDir(string callaza_a_sPayMethCod, out string callaza_a_sDir, out string callaza_a_sExt)
        {
            callaza_a_sDir = "";
            callaza_a_sExt = "";
            try
            {
                string callaza_loc_sExec = callaza_i_sSelectOutputDir.Replace("callaza_parameter", CALLAZA_m_EscapeSqlValue(callaza_a_sPayMethCod));
                DataTable callaza_loc_dtData = CALLAZA_m_GetDataTable(callaza_loc_sExec);
                if (callaza_loc_dtData.Rows.Count > 0)
                {
                    callaza_a_sDir = callaza_loc_dtData.Rows[0]["dir"].ToString();
                    callaza_a_sExt = callaza_loc_dtData.Rows[0]["ext"].ToString();
                }
            }
            catch (Exception callaza_ex)
            {
                CALLAZA_p_SboApplication.MessageBox(callaza_ex.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// The extension is appended directly to the path. File.Exists returns false rather than
        /// throwing for null, empty or invalid paths, and any other exception is swallowed. The
        /// result is therefore false whenever the file's existence cannot be confirmed.
        /// </summary>
        bool CALLAZA_m_IsFileExisting(string callaza_a_sFullPath, string callaza_a_sExt)
        {
            bool callaza_loc_bReturn = false;
            try
            {
                callaza_loc_bReturn = File.Exists(callaza_a_sFullPath + callaza_a_sExt);
            }
            catch
            {
            }
            return callaza_loc_bReturn;
        }

        /// <summary>
        /// Increments the fixed-width counter at the end of a name: "VYP0007" with length 4 gives
        /// "VYP0008". PadLeft never truncates, so "VYP9999" gives "VYP10000", which is one digit
        /// longer. A length greater than the name makes Substring throw, and the empty string is
        /// returned.
        /// </summary>
        string CALLAZA_m_GetNextFileName(string callaza_a_sFileName, int callaza_a_iLength)
        {
            string callaza_loc_sReturn = "";
            try
            {
                int callaza_loc_iFileNumber = CALLAZA_m_ParseInt(callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength)) + 1;
                callaza_loc_sReturn = callaza_a_sFileName.Substring(0, callaza_a_sFileName.Length - callaza_a_iLength) + callaza_loc_iFileNumber.ToString().PadLeft(callaza_a_iLength, '0');
            }
            catch
            {
            }
            return callaza_loc_sReturn;
        }

        /// <summary>
        /// Returns true when the file may be written: either no file with that path, name and
        /// extension exists, or the user agrees and the file is deleted. The prompt's default is
        /// button 2, so pressing Enter keeps the file and returns false.
        /// </summary>
        bool CALLAZA_m_OverWriteFile(string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, string callaza_a_sSeries)
        {
            bool callaza_loc_bReturn = false;
            try
            {
                if (CALLAZA_m_IsFileExisting(callaza_a_sPathOut + callaza_a_sFileName, callaza_a_sExt))
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_OverWriteFile_01");
                    // Only the bare file name, without path or extension, replaces %par1%.
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sFileName);
                    if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo) == 2)
                    {
                        // When the file is kept and a series is given, the delete statement from
                        // callaza_i_sSelectDeleteBABO1 runs for that series without its result
                        // being checked. The follow-up message is only stored in callaza_i_sErrMsg
                        // for the caller.
                        if (callaza_a_sSeries != "")
                        {
                            string callaza_loc_sExec = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", CALLAZA_m_EscapeSqlValue(callaza_a_sSeries));
                            CALLAZA_m_ExecSQLCommand(callaza_loc_sExec);
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sFormName, "CALLAZA_m_OverWriteFile_02");
                        }
                    }
                    else
                    {
                        // A failed delete throws into the catch, which shows the message and
                        // returns false.
                        File.Delete(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                        callaza_loc_bReturn = true;
                    }
                }
                else
                {
                    callaza_loc_bReturn = true;
                }
            }
            catch (Exception callaza_ex)
            {
                CALLAZA_p_SboApplication.MessageBox(callaza_ex.Message, 1, "", "", "");
            }
            return callaza_loc_bReturn;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal: it's becomes
        /// it''s. A null value returns null. string.Replace treats a null replacement as empty, so
        /// a null value simply removes the placeholder from a template.
        /// </summary>
        string CALLAZA_m_EscapeSqlValue(string callaza_a_sValue)
        {
            if (callaza_a_sValue == null)
            {
                return null;
            }
            return callaza_a_sValue.Replace("'", "''");
        }
    }
}
