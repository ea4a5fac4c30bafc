/*
 * Imports data lines from a semicolon-separated text file into an SAP Business One form, and adds
 * helper buttons and a document check to SAP forms. CALLAZA_m_ReadDataLinesFromFile turns the file
 * into unquoted lines. CALLAZA_m_ConvertDataLineToStruct splits each line into fields, checks
 * every field against the option at the same position in a CALLAZA_IMPDItems collection, and fills
 * a CALLAZA_IMPDValues record. CALLAZA_m_VerifyColumns first confirms that the matrix columns
 * those options point at are visible and editable. CALLAZA_m_StornoFakturaPlatbaEnabled runs a
 * chain of document checks, collects parameters in the shared callaza_i_htParamsHOTP table and
 * opens form CALLAZA_FDGET. Several methods overwrite the shared callaza_i_sErrMsg field with
 * localized text fetched by key through CALLAZA_Lang.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace CALLAZA.BANKA
{
    /// <summary>
    /// Form for SAP inteface
    /// </summary>
    public partial class CALLAZA_SAPFORM : CALLAZA.Base.Form.CALLAZA_Form
    {
        #region Private functions

        /// <summary>
        /// Overi ci v SAP je v tabulke vsetky polia
        /// </summary>
        /// <param name="callaza_a_sboMatrix">Prehlad</param>
        /// <param name="callaza_a_clsItems">Items</param>
        private bool CALLAZA_m_VerifyColumns(SAPbouiCOM.Matrix callaza_a_sboMatrix, ref CALLAZA_SAPFORM.CALLAZA_IMPDItems callaza_a_clsItems)
        {
            // Stays false unless the loop finds no failing column, so the caller gets true only
            // when every checked column is visible and editable; exceptions are rethrown rather
            // than turned into false.
            bool callaza_l_bOK = false;

            try
            {
                string callaza_l_sColsGone;
                string callaza_l_sForm = callaza_i_sFormName;
                CALLAZA_IMPDOptions callaza_l_clsOptions;
                SAPbouiCOM.Column callaza_l_sboColumn;
                SAPbouiCOM.Columns callaza_l_sboColumns;

                // Failing column captions are collected as "Caption, " pieces, and the column
                // collection is read once and reused for every lookup.
                callaza_l_sColsGone = "";
                callaza_l_sboColumns = callaza_a_sboMatrix.Columns;
                // Only options that name both an item and a column are checked. Item() looks the
                // column up by the option's column id, so an id the matrix lacks raises an
                // exception that reaches the caller.
                foreach (DictionaryEntry callaza_l_deOptionsItem in callaza_a_clsItems.OptionsItem)
                {
                    callaza_l_clsOptions = (CALLAZA_IMPDOptions)callaza_l_deOptionsItem.Value;
                    if (callaza_l_clsOptions.item != "" && callaza_l_clsOptions.column != "")
                    {
                        callaza_l_sboColumn = callaza_l_sboColumns.Item(callaza_l_clsOptions.column);
                        if (!callaza_l_sboColumn.Visible || !callaza_l_sboColumn.Editable)
                            callaza_l_sColsGone = callaza_l_sColsGone + callaza_l_sboColumn.TitleObject.Caption + ", ";
                    }
                }

                if (callaza_l_sColsGone != "")
                {
                    // Removes the trailing ", " left by the loop, so with failing columns A and B
                    // the text "A, B, " becomes "A, B". It is then put on a new line under the
                    // localized message and shown in a message box.
                    callaza_l_sColsGone = callaza_l_sColsGone.Substring(0, callaza_l_sColsGone.Length - 2);
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_l_sForm, "CALLAZA_m_VerifyColumns_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg + "\r\n" + callaza_l_sColsGone;
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
                else
                {
                    callaza_l_bOK = true;
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return callaza_l_bOK;
        }
        /// <summary>
        /// Cita zo suboru - vrati kolekciu textovych retazcov - riadkyh zo suboru na importovanie
        /// </summary>
        /// <param name="callaza_a_sPathFile">cesta k suboru</param>
        /// <param name="callaza_a_bHeadRow">ci je hlavicka v subore</param>
        private StringCollection CALLAZA_m_ReadDataLinesFromFile(string callaza_a_sPathFile, bool callaza_a_bHeadRow)
        {
            // Returns an empty collection for an empty file. Any failure while opening or reading
            // is rethrown as FileNotFoundException carrying the original message and the path,
            // whatever the real cause was.
            StringCollection callaza_l_scLines = new StringCollection();

            try
            {
                // Encoding.Default reads the file with the platform's default encoding instead of
                // detecting it from the file.
                using (StreamReader callaza_l_srReader = new StreamReader(callaza_a_sPathFile, Encoding.Default))
                {
                    // The counter starts at 0 when the file has a header row and at 1 otherwise,
                    // and only lines read while it is above 0 are kept, so with a header exactly
                    // the first line is dropped.
                    int callaza_l_iLine = callaza_a_bHeadRow ? 0 : 1;
                    string callaza_l_sRows;

                    while ((callaza_l_sRows = callaza_l_srReader.ReadLine()) != null)
                    {
                        if (callaza_l_iLine > 0)
                        {
                            // Every double quote is removed, not only enclosing ones, so
                            // "abc";"12" becomes abc;12. A semicolon inside a quoted value is not
                            // protected and will split the field later.
                            callaza_l_sRows = callaza_l_sRows.Replace("\"", "");
                            callaza_l_scLines.Add(callaza_l_sRows);
                        }

                        callaza_l_iLine++;
                    }
                }
            }
            catch (Exception e)
            {
                throw new System.IO.FileNotFoundException(e.Message + " " + callaza_a_sPathFile);
            }

            return callaza_l_scLines;
        }

        /// <summary>
        /// Konvertuje zo subora 1 riadok do zaznamu
        /// V pripade chyby v riadku da MessageBox a konvertuje dalej
        /// </summary>
        /// <param name="callaza_a_sLine">1 riadok zo suboru</param>
        /// <param name="callaza_a_iLine">cislo riadku v subore</param>
        /// <param name="callaza_a_bHeadRow">ci je hlavicka v subore</param>
        /// <param name="callaza_a_clsItems">Items</param>
        /// <param name="callaza_a_bCancel">ci zrusit cely proces konvertacie</param>
        private CALLAZA_IMPDValues CALLAZA_m_ConvertDataLineToStruct(string callaza_a_sLine, int callaza_a_iLine, bool callaza_a_bHeadRow, ref CALLAZA_SAPFORM.CALLAZA_IMPDItems callaza_a_clsItems, out bool callaza_a_bCancel)
        {
            // Returns a filled record, or null when the line has no separator or a field fails its
            // checks. callaza_a_bCancel becomes true only when the user picks the second button of
            // the error dialog, which tells the caller to stop converting further lines.
            CALLAZA_IMPDValues callaza_l_clsValues = new CALLAZA_IMPDValues();
            string[] callaza_l_arrRows;
            bool callaza_l_bIsValue;
            string callaza_l_sMsg = "";
            int callaza_l_iLen = 0;

            callaza_a_bCancel = false;
            try
            {
                // Fields are positional: the field at index i is checked with
                // callaza_a_clsItems.GetOptions(i), so the file's column order must follow the
                // option order.
                callaza_l_arrRows = callaza_a_sLine.Split(';');
                string[] callaza_l_arrLang;
                string callaza_l_sTitle1;
                string callaza_l_sTitle2;
                string callaza_l_sIterData;
                string callaza_l_sIterText;
                string callaza_l_sIterLine;
                string callaza_l_sIterFoot;
                string callaza_l_sForm = callaza_i_sFormName;
                CALLAZA_IMPDOptions callaza_l_clsOptions;
                string callaza_l_sVal;
                string callaza_l_sVerify;
                int callaza_l_iAdd;

                // One localized string holds six ';'-separated parts: two dialog button captions
                // with '#' turned into '&', then the line-number prefix and the suffixes for an
                // empty mandatory field, a failed lookup and a wrong field count. With fewer than
                // six parts an IndexOutOfRangeException is raised and rethrown.
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_l_sForm, "CALLAZA_m_ConvertDataLineToStruct_01");
                callaza_l_arrLang = callaza_i_sErrMsg.Split(';');
                callaza_l_sTitle1 = callaza_l_arrLang[0].Replace("#", "&");
                callaza_l_sTitle2 = callaza_l_arrLang[1].Replace("#", "&");
                callaza_l_sIterData = callaza_l_arrLang[2];
                callaza_l_sIterText = callaza_l_arrLang[3];
                callaza_l_sIterLine = callaza_l_arrLang[4];
                callaza_l_sIterFoot = callaza_l_arrLang[5];

                // Split always returns at least one element, so this branch catches a line with no
                // ';' at all, such as an empty line, and drops it as null without a message.
                if (callaza_l_arrRows.Length == 0 || callaza_l_arrRows.Length == 1)
                {
                    callaza_l_clsValues = null;
                }
                else if (callaza_l_arrRows.Length == callaza_l_clsValues.ItemCount ||
                    callaza_l_arrRows.Length == callaza_l_clsValues.ItemCount + 1)
                {
                    // A line is accepted with exactly ItemCount fields or one more, which allows a
                    // trailing ';'. With ItemCount 8, "a;...;h;" splits into 9 parts, and the
                    // empty ninth is ignored because the loop reads only the first ItemCount.
                    for (callaza_l_iAdd = 0; callaza_l_iAdd < callaza_l_clsValues.ItemCount; callaza_l_iAdd++)
                    {
                        // Each field starts as valid and becomes invalid only when it is mandatory
                        // and empty or when its lookup fails. An empty optional field stays valid
                        // and is still counted.
                        callaza_l_bIsValue = true;
                        callaza_l_sVal = callaza_l_arrRows[callaza_l_iAdd].Trim();
                        callaza_l_clsOptions = callaza_a_clsItems.GetOptions(callaza_l_iAdd);

                        //
                        // verify mandatory
                        //
                        if (callaza_l_clsOptions.mandatory)
                        {
                            callaza_l_bIsValue = callaza_l_sVal != "";
                            if (!callaza_l_bIsValue)
                            {
                                if (callaza_l_sMsg == "")
                                    callaza_l_sMsg = callaza_l_sMsg + callaza_l_sIterData + ":" + (callaza_a_iLine + (callaza_a_bHeadRow ? 2 : 1)) + "|" + callaza_a_sLine + "| ";
                                callaza_l_sMsg = callaza_l_sMsg + callaza_l_clsOptions.caption + " (" + callaza_l_sIterText + "), ";
                            }
                        }

                        //
                        // verify values with SELECT - only "string"
                        //
                        if (callaza_l_clsOptions.datatype == "string")
                        {
                            // The lookup runs only for string fields that are still valid, have a
                            // verify query and have a non-empty value. callaza_parameter is
                            // replaced by the value with single quotes doubled so the value stays
                            // inside a quoted SQL literal. The field passes when the query's first
                            // value is non-empty.
                            if (callaza_l_bIsValue && callaza_l_clsOptions.verify != "" && callaza_l_sVal != "")
                            {
                                callaza_l_sVerify = callaza_l_clsOptions.verify.Replace("callaza_parameter", callaza_l_sVal.Replace("'", "''"));
                                callaza_l_bIsValue = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sVerify) != "";
                                if (!callaza_l_bIsValue)
                                {
                                    // Partner                                    
                                    if (callaza_l_clsOptions.verify2 != "")
                                    {
                                        // When the first query finds nothing, verify2 is tried,
                                        // and a hit marks the DB or CR account as type BP. This
                                        // runs before the switch below, which sets HK only while
                                        // the type is still None, so the BP result is kept.
                                        callaza_l_sVerify = callaza_l_clsOptions.verify2.Replace("callaza_parameter", callaza_l_sVal.Replace("'", "''"));
                                        callaza_l_bIsValue = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sVerify) != "";
                                        if (callaza_l_bIsValue)
                                        {
                                            switch (callaza_l_clsOptions.item)
                                            {
                                                case "AccountDB":
                                                    callaza_l_clsValues.AccountTypeDB = CALLAZA_e_IMPDAccountType.BP;
                                                    break;
                                                case "AccountCR":
                                                    callaza_l_clsValues.AccountTypeCR = CALLAZA_e_IMPDAccountType.BP;
                                                    break;
                                            }
                                        }                                        
                                    }
                                }
                                // A field still invalid after both queries is reported with the
                                // lookup-failure suffix.
                                if (!callaza_l_bIsValue)
                                {
                                    if (callaza_l_sMsg == "")
                                        callaza_l_sMsg = callaza_l_sMsg + callaza_l_sIterData + ":" + (callaza_a_iLine + (callaza_a_bHeadRow ? 2 : 1)) + "|" + callaza_a_sLine + "| ";
                                    callaza_l_sMsg = callaza_l_sMsg + callaza_l_clsOptions.caption + " (" + callaza_l_sIterLine + "), ";
                                }
                            }
                        }
                        else if (callaza_l_clsOptions.datatype == "decimal")
                        {
                            // Decimal fields are never marked invalid here. Spaces are removed and
                            // ',' becomes '.', so "1 234,50" becomes "1234.50". A value that
                            // parses to 0 is stored as "0"; any other value goes through
                            // CALLAZA_m_ConvertNumberSqlToSap.
                            if (callaza_l_bIsValue)
                            {
                                callaza_l_sVal = callaza_l_sVal.Replace(" ", "");
                                callaza_l_sVal = callaza_l_sVal.Replace(",", ".");
                                if (CALLAZA_m_ParseDecimal(callaza_l_sVal) == 0)
                                {
                                    callaza_l_sVal = "0";
                                }
                                else
                                {
                                    callaza_l_sVal = CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_sVal);
                                }
                            }
                        }

                        //
                        // count filled and correct values
                        //
                        if (callaza_l_bIsValue)
                            callaza_l_iLen++;

                        // Stores the processed text in the record property chosen by the option's
                        // item name. An item name not listed here is still checked and counted but
                        // not stored. Invalid values are stored too, but the record is discarded
                        // below.
                        switch (callaza_l_clsOptions.item)
                        {
                            case "Date":
                                callaza_l_clsValues.Date = callaza_l_sVal;
                                break;
                            case "AccountDB":
                                callaza_l_clsValues.AccountDB = callaza_l_sVal;
                                // A valid account not already marked BP defaults to HK; an invalid
                                // account keeps type None.
                                if (callaza_l_bIsValue &&
                                    callaza_l_clsValues.AccountTypeDB == CALLAZA_e_IMPDAccountType.None)
                                    callaza_l_clsValues.AccountTypeDB = CALLAZA_e_IMPDAccountType.HK;
                                break;
                            case "AccountCR":
                                callaza_l_clsValues.AccountCR = callaza_l_sVal;
                                if (callaza_l_bIsValue &&
                                    callaza_l_clsValues.AccountTypeCR == CALLAZA_e_IMPDAccountType.None)
                                    callaza_l_clsValues.AccountTypeCR = CALLAZA_e_IMPDAccountType.HK;
                                break;
                            case "Debit":
                                callaza_l_clsValues.Debit = callaza_l_sVal;
                                break;
                            case "Credit":
                                callaza_l_clsValues.Credit = callaza_l_sVal;
                                break;
                            case "ProfitCode":
                                callaza_l_clsValues.ProfitCode = callaza_l_sVal;
                                break;
                            case "Project":
                                callaza_l_clsValues.Project = callaza_l_sVal;
                                break;
                            case "LineMemo":
                                callaza_l_clsValues.LineMemo = callaza_l_sVal;
                                break;
                        }
                    }

                    // The record survives only when all ItemCount fields are valid, otherwise it
                    // becomes null. The trailing ", " is cut before the text is shown with the two
                    // captions as buttons, and a return of 2, the second button, sets cancel.
                    if (callaza_l_iLen != callaza_l_clsValues.ItemCount)
                    {
                        if (callaza_l_sMsg != "")
                        {
                            callaza_l_sMsg = callaza_l_sMsg.Substring(0, callaza_l_sMsg.Length - 2);
                            callaza_a_bCancel = CALLAZA_p_SboApplication.MessageBox(callaza_l_sMsg, 1, callaza_l_sTitle1, callaza_l_sTitle2) == 2;
                        }

                        callaza_l_clsValues = null;
                    }
                }
                else
                {
                    // Any other field count above 1 is reported with the field-count suffix in a
                    // one-button message. Cancel stays false, and no property of the record is
                    // set.
                    callaza_l_sMsg = callaza_l_sMsg + callaza_l_sIterData + ":" + (callaza_a_iLine + (callaza_a_bHeadRow ? 2 : 1)) + "|" + callaza_a_sLine + "| ";
                    callaza_l_sMsg = callaza_l_sMsg + " (" + callaza_l_sIterFoot + ")";

                    CALLAZA_p_SboApplication.MessageBox(callaza_l_sMsg);
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return callaza_l_clsValues;
        }
        /// <summary>
        /// Konvertuje datum (DD.MM.YYYY) na datum v SAP
        /// </summary>
        /// <param name="callaza_s_sDate">datum vo formate DD.MM.YYYY</param>
        /// <param name="callaza_a_sErrMsg">Chybova sprava konverzie</param>
        /// <returns>datum v SAP</returns>
        private string CALLAZA_m_ConvertDateToSAP(string callaza_s_sDate, ref string callaza_a_sErrMsg)
        {
            // Returns "" with callaza_a_sErrMsg set on any failure, or the result of
            // CALLAZA_m_ConvertDateSqlToSap with an empty message, so callers must test the
            // message because nothing is thrown.
            string callaza_l_sSapDate = "";

            callaza_a_sErrMsg = "";
            try
            {
                if (string.IsNullOrEmpty(callaza_s_sDate))
                {
                    callaza_a_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ConvertDateToSAP_01");
                }
                else
                {
                    // Parts 0, 1 and 2 are read as day, month and year, and parts after the third
                    // are ignored. A missing part, non-numeric text or an impossible date such as
                    // day 31 of month 02 throws, and that exception's text becomes the error
                    // message. A valid date is passed on as yyyyMMdd text.
                    string[] callaza_l_arrDate = callaza_s_sDate.Split('.');
                    DateTime callaza_l_datDate = new DateTime(Convert.ToInt32(callaza_l_arrDate[2]),
                                                          Convert.ToInt32(callaza_l_arrDate[1]),
                                                          Convert.ToInt32(callaza_l_arrDate[0]));

                    callaza_l_sSapDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_l_datDate.ToString("yyyyMMdd"));
                }
            }
            catch (Exception e)
            {
                callaza_a_sErrMsg = e.Message;
            }

            return callaza_l_sSapDate;
        }
        /// <summary>
        /// Vytvori tlacidlo "Zapocitat"
        /// </summary>
        /// <param name="pVal"></param>
        private void CALLAZA_m_CreateZapButton(ref SAPbouiCOM.ItemEvent pVal)
        {
            // Adds a button with uid CALLAZA_BZAP in the row of item 120000002 and to its right,
            // repeating the gap between items 120000001 and 120000002. If 120000001 is at left 5
            // with width 65 and 120000002 is at left 75 with width 65, the gap is 5 and the new
            // left is 75 + 65 + 5 = 145. Width and height are copied from 120000002.
            SAPbouiCOM.Form callaza_l_sboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

            try
            {
                callaza_l_sboForm.Freeze(true);
                SAPbouiCOM.Item callaza_l_sboItemNew = callaza_l_sboForm.Items.Add("CALLAZA_BZAP",
                                                                           SAPbouiCOM.BoFormItemTypes.it_BUTTON);
                callaza_l_sboItemNew.Top = callaza_l_sboForm.Items.Item("120000002").Top;
                int callaza_l_iWidth = (callaza_l_sboForm.Items.Item("120000002").Left -
                                    callaza_l_sboForm.Items.Item("120000001").Left -
                                    callaza_l_sboForm.Items.Item("120000001").Width);
                callaza_l_sboItemNew.Left = (callaza_l_sboForm.Items.Item("120000002").Left +
                                         callaza_l_sboForm.Items.Item("120000002").Width +
                                         callaza_l_iWidth);
                callaza_l_sboItemNew.Width = callaza_l_sboForm.Items.Item("120000002").Width;
                callaza_l_sboItemNew.Height = callaza_l_sboForm.Items.Item("120000002").Height;
                SAPbouiCOM.Button callaza_l_sboBtnNew = ((SAPbouiCOM.Button)(callaza_l_sboItemNew.Specific));
                callaza_l_sboBtnNew.Caption = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateZapButton_01");
                callaza_l_sboForm.Freeze(false);

                // Row 0's ReconNum from the OITR data source is kept in callaza_i_sNumOsdh. Every
                // exception in this method is swallowed, so a failure before this line leaves that
                // field unchanged.
                callaza_i_sNumOsdh = callaza_l_sboForm.DataSources.DBDataSources.Item("OITR").GetValue("ReconNum", 0);
            }
            catch { }
        }
        /// <summary>
        /// Vytvori tlacidlo "Storno - Platba"
        /// </summary>
        /// <param name="pVal"></param>
        private void CALLAZA_m_CreateStornoButton(ref SAPbouiCOM.ItemEvent pVal)
        {
            // Does nothing unless CALLAZA_p_Functionality88 is set on the add-on.
            if (CALLAZA_p_AddOn.CALLAZA_p_Functionality88)
            {
                SAPbouiCOM.Form callaza_l_sboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                try
                {
                    callaza_l_sboForm.Freeze(true);
                    SAPbouiCOM.Item callaza_l_sboItemNew = callaza_l_sboForm.Items.Add("CALLAZA_BSTF",
                                                                               SAPbouiCOM.BoFormItemTypes.it_BUTTON);
                    callaza_l_sboItemNew.Top = callaza_l_sboForm.Items.Item("10000330").Top;
                    // The fixed width must be set before Left, because Left subtracts it. The
                    // button ends to the left of item 10000330, separated by the gap between
                    // 10000330 and 10000329. If 10000330 is at left 200 with width 80 and 10000329
                    // is at left 285, the gap is 5 and the new left is 200 - 160 - 5 = 35.
                    callaza_l_sboItemNew.Width = 160;
                    int callaza_l_iWidth = (callaza_l_sboForm.Items.Item("10000329").Left -
                                        callaza_l_sboForm.Items.Item("10000330").Left -
                                        callaza_l_sboForm.Items.Item("10000330").Width);
                    callaza_l_sboItemNew.Left = (callaza_l_sboForm.Items.Item("10000330").Left -
                                             callaza_l_sboItemNew.Width -
                                             callaza_l_iWidth);
                    callaza_l_sboItemNew.Height = callaza_l_sboForm.Items.Item("10000330").Height;
                    SAPbouiCOM.Button callaza_l_sboBtnNew = ((SAPbouiCOM.Button)(callaza_l_sboItemNew.Specific));
                    callaza_l_sboBtnNew.Caption = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateStornoButton_01");
                    callaza_l_sboForm.Freeze(false);
                }
                catch { }
            }
        }

        #endregion

        /// <summary>
        /// Storno - Platba - Povolenie
        /// </summary>
        /// <param name="pVal"></param>
        private void CALLAZA_m_StornoFakturaPlatbaEnabled(ref SAPbouiCOM.ItemEvent pVal)
        {
            // Clearing first is required because Hashtable.Add throws on an existing key, so
            // values left from an earlier call would make this call fail. It also means a failed
            // check leaves the table empty.
            callaza_i_htParamsHOTP.Clear();
            SAPbouiCOM.Form callaza_l_sboForm;
            SAPbouiCOM.DBDataSource callaza_l_sboDataSrc;

            // Reads row 0 of the OINV data source. callaza_i_sErrMsg is reset so that the message
            // shown at the end comes only from this call's checks.
            callaza_l_sboForm = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            callaza_l_sboDataSrc = callaza_l_sboForm.DataSources.DBDataSources.Item("OINV");
            callaza_i_sErrMsg = "";

            try
            {
                // The checks run in a fixed order: form mode, data present, not canceled, receipt,
                // payment type, total, settings. The first failure picks its own message key, _01
                // through _07, and callaza_l_bOpen is set only after all of them pass.
                bool callaza_l_bOpen = false;

                // porovnanie stavu musi byt len v tomto formulari
                if (pVal.FormMode == 1)
                {
                    if (callaza_l_sboDataSrc.Size > 0)
                    {
                        // A document whose CANCELED value is "Y" is refused with message _03.
                        string callaza_l_sCancel = callaza_l_sboDataSrc.GetValue("CANCELED", 0).Trim();
                        if (callaza_l_sCancel != "Y")
                        {
                            string callaza_l_sNumOsdh;

                            callaza_l_sNumOsdh = callaza_l_sboDataSrc.GetValue("ReceiptNum", 0);
                            // The document also needs a non-empty ReceiptNum (otherwise _04) and a
                            // LastPmnTyp of "R" (otherwise _05).
                            if (!string.IsNullOrEmpty(callaza_l_sNumOsdh))
                            {
                                string callaza_l_sDocPmnTyp;

                                callaza_l_sDocPmnTyp = callaza_l_sboDataSrc.GetValue("LastPmnTyp", 0).Trim();
                                if (callaza_l_sDocPmnTyp == "R")
                                {
                                    int callaza_l_iNumOsdh;
                                    decimal callaza_l_decPriceSql;

                                    callaza_l_iNumOsdh = CALLAZA_m_ParseInt(callaza_l_sNumOsdh);
                                    callaza_l_decPriceSql = CALLAZA_m_ParseDecimal(callaza_l_sboDataSrc.GetValue("DocTotal", 0));
                                    // A DocTotal that parses to 0 is refused with message _06.
                                    if (callaza_l_decPriceSql != 0)
                                    {
                                        string callaza_l_sSQLU;
                                        string callaza_l_sSQLP;
                                        string callaza_l_sSAPU;
                                        string callaza_l_sSAPP;

                                        // The SQLU, SQLP, SAPU and SAPP settings come from
                                        // p_Nastavenia, and the two ending in P pass through
                                        // CALLAZA_m_DecryptDataG first. If any of the four is
                                        // empty, message _07 is shown.
                                        callaza_l_sSQLU = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_SQLU"].ToString();
                                        callaza_l_sSQLP = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_SQLP"].ToString());
                                        callaza_l_sSAPU = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_SAPU"].ToString();
                                        callaza_l_sSAPP = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_SAPP"].ToString());
                                        if (callaza_l_sSQLU != "" &&
                                            callaza_l_sSQLP != "" &&
                                            callaza_l_sSAPU != "" &&
                                            callaza_l_sSAPP != "")
                                        {
                                            // naplni hashtable hodnotami
                                            callaza_i_htParamsHOTP.Add("FormUID", callaza_l_sboForm.UniqueID);
                                            // DocEntry, DocNum and ReceiptNum are stored as int
                                            // values and DocTotal as the parsed decimal, so
                                            // readers of the table must cast to those types.
                                            callaza_i_htParamsHOTP.Add("DocEntry", CALLAZA_m_ParseInt(callaza_l_sboDataSrc.GetValue("DocEntry", 0)));
                                            callaza_i_htParamsHOTP.Add("DocNum", CALLAZA_m_ParseInt(callaza_l_sboDataSrc.GetValue("DocNum", 0)));
                                            callaza_i_htParamsHOTP.Add("ReceiptNum", callaza_l_iNumOsdh);
                                            callaza_i_htParamsHOTP.Add("DocTotal", callaza_l_decPriceSql);
                                            callaza_i_htParamsHOTP.Add("SQLU", callaza_l_sSQLU);
                                            callaza_i_htParamsHOTP.Add("SQLP", callaza_l_sSQLP);
                                            callaza_i_htParamsHOTP.Add("SAPU", callaza_l_sSAPU);
                                            callaza_i_htParamsHOTP.Add("SAPP", callaza_l_sSAPP);

                                            callaza_l_bOpen = true;
                                        }
                                        else
                                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatbaEnabled_07");
                                    }
                                    else
                                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatbaEnabled_06");
                                }
                                else
                                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatbaEnabled_05");
                            }
                            else
                                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatbaEnabled_04");
                        }
                        else
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatbaEnabled_03");
                    }
                    else
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatbaEnabled_02");
                }
                else
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatbaEnabled_01");

                // On success the shared GET fields take this form, activated is set to true,
                // selected and canceled are reset to false, and the DocNum text goes into
                // callaza_i_sParamGET before CALLAZA_m_CreateForm opens CALLAZA_FDGET with this
                // instance.
                if (callaza_l_bOpen)
                {
                    callaza_i_sboFormSAPGET = callaza_l_sboForm;
                    callaza_i_bActivatedGET = true;
                    callaza_i_bSelectedGET = false;
                    callaza_i_bCanceledGET = false;
                    callaza_i_sParamGET = callaza_i_htParamsHOTP["DocNum"].ToString();
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDGET", this, true);
                }
                else
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
            }
            catch (Exception e)
            {
                // Any exception, including one from a message lookup or the form creation, is
                // shown in a message box instead of being thrown.
                CALLAZA_p_SboApplication.MessageBox(e.Message);
            }
            finally
            {
                //
                // clean ...
                //
                callaza_l_sboDataSrc = null;
                // Only the local references are cleared; callaza_i_sboFormSAPGET still holds the
                // form when the checks passed.
                callaza_l_sboForm = null;
            }
        }
    }
}
