/*
 * Helpers for the add-on's business class, working over the SAP Business One DI API company
 * connection: reading admin and company settings, running SQL through Recordset objects, and
 * reading settings, licence, version and sort data through SQL templates held in fields of the
 * class. Most lookups take a template, replace placeholder tokens such as callaza_parameter1 with
 * table names, the add-on code or values escaped by CALLAZA_m_SqlLiteral, then hand the text to
 * CALLAZA_m_GetFirstValueFromRecord or CALLAZA_m_GetDataTable. The settings readers work in two
 * steps: the first query returns SQL text, and that text is then run to fill a DataTable. The
 * three ExecSQLCommand overloads each call CALLAZA_m_SetCultureInfoUS first and release their
 * Recordset COM object in finally. A few helpers do no SQL at all: they recode text, split a
 * decimal string or mask password keystrokes.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.Reflection;
using System.Security.Cryptography;

using SAPbobsCOM;

using CALLAZA.Base.Form;
using CALLAZA.Base.AddOn;

namespace CALLAZA.Base.Bussiness
{
    public partial class CALLAZA_Bussiness
    {
        #region Public Methods

        /// <summary>
        /// Maps a setting name to the matching AdminInfo property and writes it to callaza_a_sValue
        /// as text. Returns false with an empty value for any name not listed, for example
        /// "Currency". Enum and numeric properties are converted with ToString.
        /// </summary>
        public virtual bool CALLAZA_m_GetAdminInfo(string callaza_a_sCode, ref string callaza_a_sValue)
        {
            bool callaza_l_bResult = true;

            try
            {
                // A fresh CompanyService and AdminInfo are fetched on every call, so each lookup
                // is its own DI API round trip.
                CompanyService callaza_l_sboCompanyService = CALLAZA_p_SboCompany.GetCompanyService();
                AdminInfo callaza_l_sboAdminInfo = callaza_l_sboCompanyService.GetAdminInfo();

                switch (callaza_a_sCode)
                {
                    case "ThousandsSeparator":
                        callaza_a_sValue = callaza_l_sboAdminInfo.ThousandsSeparator;
                        break;
                    case "DecimalSeparator":
                        callaza_a_sValue = callaza_l_sboAdminInfo.DecimalSeparator;
                        break;
                    case "DateTemplate":
                        callaza_a_sValue = callaza_l_sboAdminInfo.DateTemplate.ToString();
                        break;
                    case "DateSeparator":
                        callaza_a_sValue = callaza_l_sboAdminInfo.DateSeparator;
                        break;
                    case "TimeTemplate":
                        callaza_a_sValue = callaza_l_sboAdminInfo.TimeTemplate.ToString();
                        break;
                    case "LocalCurrency":
                        callaza_a_sValue = callaza_l_sboAdminInfo.LocalCurrency;
                        break;
                    case "SystemCurrency":
                        callaza_a_sValue = callaza_l_sboAdminInfo.SystemCurrency;
                        break;
                    case "DirectIndirectRate":
                        callaza_a_sValue = callaza_l_sboAdminInfo.DirectIndirectRate.ToString();
                        break;
                    case "AccuracyofQuantities":
                        callaza_a_sValue = callaza_l_sboAdminInfo.AccuracyofQuantities.ToString();
                        break;
                    case "PriceAccuracy":
                        callaza_a_sValue = callaza_l_sboAdminInfo.PriceAccuracy.ToString();
                        break;
                    case "TotalsAccuracy":
                        callaza_a_sValue = callaza_l_sboAdminInfo.TotalsAccuracy.ToString();
                        break;
                    case "RateAccuracy":
                        callaza_a_sValue = callaza_l_sboAdminInfo.RateAccuracy.ToString();
                        break;
                    case "PercentageAccuracy":
                        callaza_a_sValue = callaza_l_sboAdminInfo.PercentageAccuracy.ToString();
                        break;
                    case "MeasuringAccuracy":
                        callaza_a_sValue = callaza_l_sboAdminInfo.MeasuringAccuracy.ToString();
                        break;
                    case "CompanyName":
                        callaza_a_sValue = callaza_l_sboAdminInfo.CompanyName;
                        break;
                    case "Country":
                        callaza_a_sValue = callaza_l_sboAdminInfo.Country;
                        break;
                    case "PrintingHeader":
                        callaza_a_sValue = callaza_l_sboAdminInfo.PrintingHeader;
                        break;
                    case "FederalTaxID":
                        callaza_a_sValue = callaza_l_sboAdminInfo.FederalTaxID;
                        break;
                    case "FederalTaxID2":
                        callaza_a_sValue = callaza_l_sboAdminInfo.FederalTaxID2;
                        break;
                    case "AdditionalIdNumber":
                        callaza_a_sValue = callaza_l_sboAdminInfo.AdditionalIdNumber;
                        break;
                    case "PhoneNumber1":
                        callaza_a_sValue = callaza_l_sboAdminInfo.PhoneNumber1;
                        break;
                    default:
                        callaza_a_sValue = "";
                        callaza_l_bResult = false;
                        break;
                }
            }
            catch (Exception callaza_e_ERROR)
            {
                // The ref value is cleared before rethrowing, and the caller sees that change, so
                // it reads "" after a failure.
                callaza_a_sValue = "";
                callaza_l_bResult = false;

                throw callaza_e_ERROR;
            }

            return callaza_l_bResult;
        }

        /// <summary>
        /// Only "EnableAccountSegmentation" is supported. It is returned as bool.TrueString
        /// ("True") when the flag is tYES and bool.FalseString ("False") for any other value. Every
        /// other code gives "" and false.
        /// </summary>
        public virtual bool CALLAZA_m_GetCompanyInfo(string callaza_a_sCode, ref string callaza_a_sValue)
        {
            bool callaza_l_bResult = true;

            try
            {
                CompanyService callaza_l_sboCompanyService = CALLAZA_p_SboCompany.GetCompanyService();
                CompanyInfo callaza_l_sboCompanyInfo = callaza_l_sboCompanyService.GetCompanyInfo();

                switch (callaza_a_sCode)
                {
                    case "EnableAccountSegmentation":
                        BoYesNoEnum callaza_l_sboBoYesNoEnumEnableAccountSegmentation = callaza_l_sboCompanyInfo.EnableAccountSegmentation;
                        if (callaza_l_sboBoYesNoEnumEnableAccountSegmentation == BoYesNoEnum.tYES)
                        {
                            callaza_a_sValue = (bool.TrueString);
                        }
                        else
                        {
                            callaza_a_sValue = (bool.FalseString);
                        }
                        break;
                    default:
                        callaza_a_sValue = "";
                        callaza_l_bResult = false;
                        break;
                }
            }
            catch (Exception callaza_e_ERROR)
            {
                callaza_a_sValue = "";
                callaza_l_bResult = false;

                throw callaza_e_ERROR;
            }

            return callaza_l_bResult;
        }

        public virtual bool CALLAZA_m_GetPeriodCategoryInfo(string callaza_a_sCode, int callaza_a_iYear, ref string callaza_a_sValue)
        {
            callaza_a_sValue = "";
            bool callaza_l_bResult = false;
            return callaza_l_bResult;
        }

        /// <summary>
        /// Runs one statement and discards any result set. Errors propagate to the caller, and the
        /// Recordset is still released in finally.
        /// </summary>
        public void CALLAZA_m_ExecSQLCommand(string callaza_a_sSQLCommand)
        {
            Recordset callaza_l_rs = null;

            try
            {
                // Each execution helper switches the culture through the add-on before the query
                // runs.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                callaza_l_rs = (Recordset)CALLAZA_p_SboCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                callaza_l_rs.DoQuery(callaza_a_sSQLCommand);
            }
            catch (Exception callaza_e_ERROR)
            {
                throw callaza_e_ERROR;
            }
            finally
            {
                if (callaza_l_rs != null)
                {
                    // The Recordset is a COM object, so it is released explicitly instead of being
                    // left to garbage collection.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_l_rs);
                    callaza_l_rs = null;
                }
            }
        }

        /// <summary>
        /// Non-throwing variant: it returns true only if DoQuery completed. On failure it returns
        /// false and puts the exception message in callaza_a_sErrMsg, which is "" on success.
        /// </summary>
        public bool CALLAZA_m_ExecSQLCommand(string callaza_a_sSQLCommand, out string callaza_a_sErrMsg)
        {
            bool callaza_l_bResult = false;
            callaza_a_sErrMsg = "";
            SAPbobsCOM.Recordset callaza_l_rs = null;

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                callaza_l_rs = (Recordset)CALLAZA_p_SboCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                callaza_l_rs.DoQuery(callaza_a_sSQLCommand);
                callaza_l_bResult = true;
            }
            catch (Exception callaza_e_ERROR)
            {
                callaza_a_sErrMsg = callaza_e_ERROR.Message;
            }
            finally
            {
                if (callaza_l_rs != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_l_rs);
                    callaza_l_rs = null;
                }
            }

            return callaza_l_bResult;
        }

        /// <summary>
        /// Splits the text on _sSelectDelim and runs each non-empty piece in one DI API
        /// transaction. If the caller already has a transaction open, the statements join it and
        /// commit or rollback is left to the caller. Otherwise this method starts the transaction,
        /// commits after the last statement and rolls back on the first failure. Empty input or a
        /// text made only of delimiters runs nothing and returns false.
        /// </summary>
        public bool CALLAZA_m_ExecSQLCommandH(string callaza_a_sSQLCommand, out string callaza_a_sErrMsg)
        {
            bool callaza_l_bResult = false;
            callaza_a_sErrMsg = "";
            SAPbobsCOM.Recordset callaza_l_rs = null;
            bool callaza_l_bTransactionRunning = false;

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                string[] callaza_l_sExecSQLList = callaza_a_sSQLCommand.Split(_sSelectDelim, StringSplitOptions.RemoveEmptyEntries);
                if (callaza_l_sExecSQLList.Length > 0)
                {
                    // Remembers whether the transaction belongs to an outer caller, so that only a
                    // transaction started here is committed or rolled back below.
                    if (CALLAZA_p_SboCompany.InTransaction)
                    {
                        callaza_l_bTransactionRunning = true;
                    }
                    else
                    {
                        CALLAZA_p_SboCompany.StartTransaction();
                    }

                    int callaza_l_iOK = 0;
                    for (int callaza_l_iI = 0; callaza_l_iI < callaza_l_sExecSQLList.Length; callaza_l_iI++)
                    {
                        // A new Recordset is taken for each statement. Only the last one is still
                        // held in callaza_l_rs when finally runs.
                        callaza_l_rs = (Recordset)CALLAZA_p_SboCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                        callaza_l_rs.DoQuery(callaza_l_sExecSQLList[callaza_l_iI]);
                        callaza_l_iOK++;
                    }

                    // The loop ends early only by an exception, which skips this line, so reaching
                    // it means every piece ran and the result is true.
                    callaza_l_bResult = callaza_l_iOK == callaza_l_sExecSQLList.Length;

                    if (!callaza_l_bTransactionRunning)
                    {
                        CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                    }
                }
            }
            catch (Exception callaza_e_ERROR)
            {
                callaza_a_sErrMsg = callaza_e_ERROR.Message;
                // Inside an outer transaction nothing is rolled back here. The caller gets false
                // plus the message and must undo its own transaction.
                if (!callaza_l_bTransactionRunning)
                {
                    // A failing rollback is swallowed so that callaza_a_sErrMsg keeps the original
                    // error instead of the rollback error.
                    try
                    {
                        CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                    }
                    catch { }
                }
            }
            finally
            {
                if (callaza_l_rs != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_l_rs);
                    callaza_l_rs = null;
                }
            }

            return callaza_l_bResult;
        }

        /// <summary>
        /// Recodes text by kodovanie. An empty input is returned as is. With EscSeqDoSuboru set and
        /// a non-empty code, the text is also returned unchanged. Code "852" turns each code page
        /// 852 byte into a char of the same numeric value. An empty code replaces accented letters
        /// with plain ones. Any other code matches no case and returns "".
        /// </summary>
        public string CALLAZA_m_PrekodujRetazec(string originString, string kodovanie, bool EscSeqDoSuboru)
        {
            string returnedString = "";
            if (originString == "")
            {
                return originString;
            }

            if (EscSeqDoSuboru && kodovanie != "")
            {
                return originString;
            }
            else
            {
                switch (kodovanie)
                {
                    case "852":
                        {
                            // Each byte becomes one char, so the result has exactly as many chars
                            // as the encoded byte array has bytes.
                            System.Text.Encoding myencoding = System.Text.Encoding.GetEncoding(852);
                            byte[] byteArray = myencoding.GetBytes(originString);
                            char[] cArray = new char[byteArray.Length];
                            for (int i=0; i<byteArray.Length; i++)
                            {
                                cArray[i] += (char)byteArray[i];  
                                returnedString += cArray[i];
                            }
                        }
                        break;
                    case "":
                        {
                            // The two strings are parallel: a char found at index n of
                            // hackedString is replaced by the char at index n of originalString,
                            // and chars not found are copied unchanged.
                            string hackedString = "ľščťžýáíéňäôúďĽŠČŤŽÝÁÍÉŇÄÔÚĎüÜâÂůŮćĆëËőŐîÎźŹĺĹśŚöÖóÓěĚăĂżŻńŃŕŔűŰřŘ";
                            string originalString = "lsctzyaienaoudLSCTZYAIENAOUDuUaAuUcCeEoOiIzZlLsSoOoOeEaAzZnNrRuUrR";
                            char[] charArray = originString.ToCharArray();
                            int position = -1;
                            for (int i = 0; i < charArray.Length; i++)
                            {
                                if ((position = hackedString.IndexOf(charArray[i])) > -1)
                                {
                                    // IndexOf gives the first match, so a char that appears twice
                                    // in hackedString always maps from its first position.
                                    charArray[i] = originalString.ToCharArray()[position];
                                }
                                returnedString += charArray[i];
                            }
                        }
                        break;
                }
            }
            return returnedString;
        }

        /// <summary>
        /// Splits a number string at the first '.' into whole and fractional text, without parsing.
        /// "123.45" gives "123" and "45". "123." gives "123" and "". ".5" gives "" and "5". "123"
        /// gives "123" and "". A comma is not treated as a separator, and null input throws.
        /// </summary>
        public void CALLAZA_m_RozdelCisloDecimal(string callaza_a_sCislo, out string callaza_a_sCelaCast, out string callaza_a_sDesatinnaCast)
        {
            callaza_a_sCelaCast = "";
            callaza_a_sDesatinnaCast = "";

            try
            {
                int callaza_l_iPosition = callaza_a_sCislo.IndexOf(".");
                if (callaza_l_iPosition > -1)
                {
                    callaza_a_sCelaCast = callaza_a_sCislo.Substring(0, callaza_l_iPosition);
                    // Guards the trailing-dot case so that the fractional part stays "" instead of
                    // taking an empty substring.
                    if (callaza_l_iPosition < callaza_a_sCislo.Length - 1)
                    {
                        callaza_a_sDesatinnaCast = callaza_a_sCislo.Substring(callaza_l_iPosition + 1);
                    }
                }
                else
                {
                    callaza_a_sCelaCast = callaza_a_sCislo;
                    callaza_a_sDesatinnaCast = "";
                }
            }
            catch (Exception callaza_e_ERROR)
            {
                throw callaza_e_ERROR;
            }
        }

        /// <summary>
        /// Returns the first value of the fixed user-reference select, with no placeholders
        /// replaced.
        /// </summary>
        public string CALLAZA_m_GetUserRef()
        {
            string callaza_l_sResult = "";
            try
            {
                callaza_l_sResult = CALLAZA_m_GetFirstValueFromRecord(this.callaza_i_sSelectUserRef);
            }
            catch (Exception callaza_e_ERROR)
            {
                throw callaza_e_ERROR;
            }

            return callaza_l_sResult;
        }

        /// <summary>
        /// Reads an attribute of the assembly that called this method, not of this one. "Company"
        /// returns the AssemblyCompanyAttribute value and "AssemblyName" the simple name. Any other
        /// key, or any exception, returns "".
        /// </summary>
        public string CALLAZA_m_GetAssemblyAttribute(string callaza_a_sKey)
        {
            string callaza_l_sResult = "";

            try
            {
                System.Reflection.Assembly callaza_l_sCallingAssembly = System.Reflection.Assembly.GetCallingAssembly();

                if (callaza_l_sCallingAssembly != null )
                {
                    switch (callaza_a_sKey)
                    {
                        case "Company":
                            object[] callaza_l_cuAssemblyCompanyAttributes = callaza_l_sCallingAssembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                            // GetCustomAttributes returns an empty array when the attribute is
                            // absent. Indexing [0] then throws, and the catch below turns that
                            // into "".
                            if (callaza_l_cuAssemblyCompanyAttributes != null)
                            {
                                callaza_l_sResult = ((AssemblyCompanyAttribute)callaza_l_cuAssemblyCompanyAttributes[0]).Company;
                            }
                            break;
                        case "AssemblyName":
                            System.Reflection.AssemblyName callaza_l_sAssemblyName = callaza_l_sCallingAssembly.GetName();
                            callaza_l_sResult = callaza_l_sAssemblyName.Name;
                            break;
                        default:
                            break;
                    }
                }
            }
            catch { }

            return callaza_l_sResult;
        }

        /// <summary>
        /// Picks the version select by mode ("2007" or "2004"). Any other mode leaves the select
        /// empty before it is passed on. The version table name and the add-on code are inserted as
        /// they are, and only the key is escaped.
        /// </summary>
        public string CALLAZA_m_GetVerAttribute(string callaza_a_sMode, string callaza_a_sVersionTable, string callaza_a_sKey)
        {
            string callaza_l_sResult = "";

            try
            {
                string callaza_l_sSelect = "";
                switch (callaza_a_sMode)
                {
                    case "2007":
                        callaza_l_sSelect = callaza_i_sSelectVER_2007;
                        break;
                    case "2004":
                        callaza_l_sSelect = callaza_i_sSelectVER_2004;
                        break;
                    default:
                        break;
                }

                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", callaza_a_sVersionTable);
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter3", CALLAZA_m_SqlLiteral(callaza_a_sKey));

                callaza_l_sResult = CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelect);
            }
            catch (Exception callaza_e_ERROR)
            {
                throw callaza_e_ERROR;
            }

            return callaza_l_sResult;
        }

        /// <summary>
        /// True when the count query for the add-on code returns a number greater than 0. The
        /// add-on code is inserted unescaped.
        /// </summary>
        public bool CALLAZA_m_ExistAddonSP()
        {
            bool callaza_l_bResult = false;

            try
            {
                string callaza_l_sSelect = callaza_i_sSelectExistAddonSP.Replace("callaza_parameter", CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);

                callaza_l_bResult = (this.CALLAZA_m_ParseInt(this.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelect)) > 0);
            }
            catch (Exception callaza_e_ERROR)
            {
                throw callaza_e_ERROR;
            }

            return callaza_l_bResult;
        }

        /// <summary>
        /// Reads one setting by column name from the first row of the settings table. Returns ""
        /// when the table has no rows or no such column.
        /// </summary>
        public string CALLAZA_m_GetNastavenia(string callaza_a_sCode)
        {
            string callaza_l_sResult = "";

            try
            {
                DataTable callaza_l_dtNastavenia = this.CALLAZA_m_GetNastavenia();

                if (callaza_l_dtNastavenia.Rows.Count > 0 && callaza_l_dtNastavenia.Columns.Contains(callaza_a_sCode))
                {
                    callaza_l_sResult = callaza_l_dtNastavenia.Rows[0][callaza_a_sCode].ToString();
                }
            }
            catch (Exception callaza_e_ERROR)
            {
                throw callaza_e_ERROR;
            }

            return callaza_l_sResult;
        }

        /// <summary>
        /// Two-step read: the template, with the NAS table name filled in, is a query whose first
        /// value is itself a SQL statement. That statement is then run to produce the returned
        /// table.
        /// </summary>
        public DataTable CALLAZA_m_GetNastavenia()
        {
            DataTable callaza_l_dtNastavenia = new DataTable();

            try
            {
                string callaza_l_sSelectNastavenia = callaza_i_sSelectNastavenia.Replace("callaza_parameter", CALLAZA_p_AddOn.CALLAZA_p_TableNAS);
                // The check applies to the template after substitution, so the lookup is skipped
                // only when the template itself is empty. An empty table is returned in that case.
                if (callaza_l_sSelectNastavenia != "")
                {
                    callaza_l_sSelectNastavenia = this.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelectNastavenia);
                    callaza_l_dtNastavenia = this.CALLAZA_m_GetDataTable(callaza_l_sSelectNastavenia);
                }
            }
            catch (Exception callaza_e_ERROR)
            {
                throw callaza_e_ERROR;
            }

            return callaza_l_dtNastavenia;
        }

        /// <summary>
        /// Same single-setting lookup as CALLAZA_m_GetNastavenia, but over the main settings table
        /// from CALLAZA_m_GetNastaveniaMain.
        /// </summary>
        public string CALLAZA_m_GetNastaveniaMain(string callaza_a_sCode)
        {
            string callaza_l_sResult = "";

            try
            {
                DataTable callaza_l_dtNastavenia = CALLAZA_m_GetNastaveniaMain();

                if (callaza_l_dtNastavenia.Rows.Count > 0 && callaza_l_dtNastavenia.Columns.Contains(callaza_a_sCode))
                {
                    callaza_l_sResult = callaza_l_dtNastavenia.Rows[0][callaza_a_sCode].ToString();
                }
            }
            catch (Exception callaza_e_ERROR)
            {
                throw callaza_e_ERROR;
            }

            return callaza_l_sResult;
        }

        /// <summary>
        /// Same two-step read as CALLAZA_m_GetNastavenia, with the template filled from
        /// CALLAZA_p_TableNASX instead.
        /// </summary>
        public DataTable CALLAZA_m_GetNastaveniaMain()
        {
            DataTable callaza_l_dtNastavenia = new DataTable();

            try
            {
                string callaza_l_sSelectNastavenia = callaza_i_sSelectNastaveniaMain.Replace("callaza_parameter", CALLAZA_p_AddOn.CALLAZA_p_TableNASX);
                if (callaza_l_sSelectNastavenia != "")
                {
                    callaza_l_sSelectNastavenia = this.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelectNastavenia);
                    callaza_l_dtNastavenia = this.CALLAZA_m_GetDataTable(callaza_l_sSelectNastavenia);
                }
            }
            catch (Exception callaza_e_ERROR)
            {
                throw callaza_e_ERROR;
            }

            return callaza_l_dtNastavenia;
        }

        /// <summary>
        /// Single-setting lookup over the table from CALLAZA_m_GetNastaveniaDF, with the same
        /// empty-string results.
        /// </summary>
        public string CALLAZA_m_GetNastaveniaDF(string callaza_a_sCode)
        {
            string callaza_l_sResult = "";

            try
            {
                DataTable callaza_l_dtNastavenia = CALLAZA_m_GetNastaveniaDF();

                if (callaza_l_dtNastavenia.Rows.Count > 0 && callaza_l_dtNastavenia.Columns.Contains(callaza_a_sCode))
                {
                    callaza_l_sResult = callaza_l_dtNastavenia.Rows[0][callaza_a_sCode].ToString();
                }
            }
            catch (Exception callaza_e_ERROR)
            {
                throw callaza_e_ERROR;
            }

            return callaza_l_sResult;
        }

        /// <summary>
        /// Two-step read as above, but the template is used without any placeholder replacement.
        /// </summary>
        public DataTable CALLAZA_m_GetNastaveniaDF()
        {
            DataTable callaza_l_dtNastavenia = new DataTable();

            try
            {
                string callaza_l_sSelectNastavenia = callaza_i_sSelectNastaveniaDF;
                if (callaza_l_sSelectNastavenia != "")
                {
                    callaza_l_sSelectNastavenia = this.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelectNastavenia);
                    callaza_l_dtNastavenia = this.CALLAZA_m_GetDataTable(callaza_l_sSelectNastavenia);
                }
            }
            catch (Exception callaza_e_ERROR)
            {
                throw callaza_e_ERROR;
            }

            return callaza_l_dtNastavenia;
        }

        /// <summary>
        /// Checks through a count query, which must return a value greater than 0, whether the
        /// given licence column exists in the NAS table. The column name is inserted unescaped, so
        /// it must be a plain identifier.
        /// </summary>
        public bool CALLAZA_m_ExistLic(string callaza_a_sColumn)
        {
            bool callaza_l_bResult = false;

            try
            {
                string callaza_l_sSelect = callaza_i_sSelectExistLic.Replace("callaza_parameter1", CALLAZA_p_AddOn.CALLAZA_p_TableNAS);
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", callaza_a_sColumn);

                callaza_l_bResult = (this.CALLAZA_m_ParseInt(this.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelect)) > 0);
            }
            catch (Exception callaza_e_ERROR)
            {
                throw callaza_e_ERROR;
            }

            return callaza_l_bResult;
        }

        /// <summary>
        /// Writes a licence value into the given column of the NAS table through the throwing
        /// ExecSQLCommand. The column name goes in as it is, and only the licence value is escaped.
        /// </summary>
        public void CALLAZA_m_UpdateLic(string callaza_a_sLicence, string callaza_a_sColumn)
        {
            try
            {
                string callaza_l_sSelect = callaza_i_sSelectUpdateLic.Replace("callaza_parameter1", CALLAZA_p_AddOn.CALLAZA_p_TableNAS);
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", callaza_a_sColumn);
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter3", CALLAZA_m_SqlLiteral(callaza_a_sLicence));
                this.CALLAZA_m_ExecSQLCommand(callaza_l_sSelect);
            }
            catch (Exception callaza_e_ERROR)
            {
                throw callaza_e_ERROR;
            }
        }

        /// <summary>
        /// Returns a file's whole text. The decrypting branch is taken only when the caller asks
        /// for it and the add-on's CALLAZA_p_Sec flag is also set. Otherwise the file is read as
        /// plain text.
        /// </summary>
        public string CALLAZA_m_GetTextFileContent(string callaza_a_sFilePath, bool callaza_a_bCrypted, string callaza_a_sMode)
        {
            string callaza_l_sResult = "";

            try
            {
                if (callaza_a_bCrypted && CALLAZA_p_AddOn.CALLAZA_p_Sec)
                {
                    FileStream callaza_l_fsFile = null;
                    callaza_l_fsFile = new FileStream(callaza_a_sFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    // The open stream is handed to the global crypting object, which returns the
                    // decrypted text for the given mode.
                    callaza_l_sResult = CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG(callaza_a_sMode, callaza_l_fsFile);
                    callaza_l_fsFile.Close();
                    callaza_l_fsFile.Dispose();
                }
                else
                {
                    // The true argument lets StreamReader pick the encoding from a byte order mark
                    // when one is present.
                    StreamReader callaza_l_srFile = new StreamReader(callaza_a_sFilePath, true);
                    callaza_l_sResult = callaza_l_srFile.ReadToEnd();
                    callaza_l_srFile.Close();
                    callaza_l_srFile.Dispose();
                }
            }
            catch (Exception callaza_e_ERROR)
            {
                throw callaza_e_ERROR;
            }

            return callaza_l_sResult;
        }

        /// <summary>
        /// Fills callaza_a_htInfo with eight fixed keys and returns true only when the version
        /// table exists and a row for the code is found. On false, every key is still present with
        /// "" as its value.
        /// </summary>
        public bool CALLAZA_m_CheckVersionTable88(string callaza_a_sVersionTable, string callaza_a_sCode, bool callaza_a_bMain, ref Hashtable callaza_a_htInfo)
        {
            bool callaza_l_bResult = false;

            try
            {
                // Clear comes before Add because Hashtable.Add throws on a key that already
                // exists. A null table throws here.
                callaza_a_htInfo.Clear();
                callaza_a_htInfo.Add("pk", "");
                callaza_a_htInfo.Add("ad", "");
                callaza_a_htInfo.Add("db", "");
                callaza_a_htInfo.Add("sp", "");
                callaza_a_htInfo.Add("ob", "");
                callaza_a_htInfo.Add("cl", "");
                callaza_a_htInfo.Add("clc", "");
                callaza_a_htInfo.Add("akt", "");

                string callaza_l_sSelect = callaza_i_sSelect88_1.Replace("callaza_parameter1", callaza_a_sVersionTable);
                DataTable callaza_l_dtTemp = this.CALLAZA_m_GetDataTable(callaza_l_sSelect);
                // The existence query must return exactly one row whose pocet column reads "1".
                // Otherwise the row lookup is skipped.
                if (callaza_l_dtTemp.Rows.Count == 1 && callaza_l_dtTemp.Rows[0]["pocet"].ToString() == "1")
                {
                    // callaza_a_bMain chooses between the two row templates. Both receive the same
                    // table name and escaped code.
                    if (callaza_a_bMain)
                    {
                        callaza_l_sSelect = callaza_i_sSelect88_2.Replace("callaza_parameter1", callaza_a_sVersionTable);
                    }
                    else
                    {
                        callaza_l_sSelect = callaza_i_sSelect88_3.Replace("callaza_parameter1", callaza_a_sVersionTable);
                    }
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", CALLAZA_m_SqlLiteral(callaza_a_sCode));
                    callaza_l_dtTemp = this.CALLAZA_m_GetDataTable(callaza_l_sSelect);
                    if (callaza_l_dtTemp.Rows.Count > 0)
                    {
                        // Values are copied from the first row as raw column objects, so a NULL
                        // column arrives as DBNull rather than "".
                        callaza_a_htInfo["pk"] = callaza_l_dtTemp.Rows[0]["pk"];
                        callaza_a_htInfo["ad"] = callaza_l_dtTemp.Rows[0]["ad"];
                        callaza_a_htInfo["db"] = callaza_l_dtTemp.Rows[0]["db"];
                        callaza_a_htInfo["sp"] = callaza_l_dtTemp.Rows[0]["sp"];
                        callaza_a_htInfo["ob"] = callaza_l_dtTemp.Rows[0]["ob"];
                        callaza_a_htInfo["cl"] = callaza_l_dtTemp.Rows[0]["cl"];
                        callaza_a_htInfo["clc"] = callaza_l_dtTemp.Rows[0]["clc"];
                        callaza_a_htInfo["akt"] = callaza_l_dtTemp.Rows[0]["akt"];
                        callaza_l_bResult = true;
                    }
                }
            }
            catch (Exception callaza_e_ERROR)
            {
                throw callaza_e_ERROR;
            }

            return callaza_l_bResult;
        }

        /// <summary>
        /// Same contract as CALLAZA_m_CheckVersionTable88, using the 2007 templates and a single
        /// row template with no main flag.
        /// </summary>
        public bool CALLAZA_m_CheckVersionTable2007(string callaza_a_sVersionTable, string callaza_a_sCode, ref Hashtable callaza_a_htInfo)
        {
            bool callaza_l_bResult = false;

            try
            {
                callaza_a_htInfo.Clear();
                callaza_a_htInfo.Add("pk", "");
                callaza_a_htInfo.Add("ad", "");
                callaza_a_htInfo.Add("db", "");
                callaza_a_htInfo.Add("sp", "");
                callaza_a_htInfo.Add("ob", "");
                callaza_a_htInfo.Add("cl", "");
                callaza_a_htInfo.Add("clc", "");
                callaza_a_htInfo.Add("akt", "");

                string callaza_l_sSelect = callaza_i_sSelect2007_1.Replace("callaza_parameter1", callaza_a_sVersionTable);
                DataTable callaza_l_dtTemp = this.CALLAZA_m_GetDataTable(callaza_l_sSelect);
                if (callaza_l_dtTemp.Rows.Count == 1 && callaza_l_dtTemp.Rows[0]["pocet"].ToString() == "1")
                {
                    callaza_l_sSelect = callaza_i_sSelect2007_2.Replace("callaza_parameter1", callaza_a_sVersionTable);
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", CALLAZA_m_SqlLiteral(callaza_a_sCode));
                    callaza_l_dtTemp = this.CALLAZA_m_GetDataTable(callaza_l_sSelect);
                    if (callaza_l_dtTemp.Rows.Count > 0)
                    {
                        callaza_a_htInfo["pk"] = callaza_l_dtTemp.Rows[0]["pk"];
                        callaza_a_htInfo["ad"] = callaza_l_dtTemp.Rows[0]["ad"];
                        callaza_a_htInfo["db"] = callaza_l_dtTemp.Rows[0]["db"];
                        callaza_a_htInfo["sp"] = callaza_l_dtTemp.Rows[0]["sp"];
                        callaza_a_htInfo["ob"] = callaza_l_dtTemp.Rows[0]["ob"];
                        callaza_a_htInfo["cl"] = callaza_l_dtTemp.Rows[0]["cl"];
                        callaza_a_htInfo["clc"] = callaza_l_dtTemp.Rows[0]["clc"];
                        callaza_a_htInfo["akt"] = callaza_l_dtTemp.Rows[0]["akt"];
                        callaza_l_bResult = true;
                    }
                }
            }
            catch (Exception callaza_e_ERROR)
            {
                throw callaza_e_ERROR;
            }

            return callaza_l_bResult;
        }

        /// <summary>
        /// Returns the full result of the third 2007 template for a table and escaped code. Errors
        /// are rethrown, so a null result is never returned normally.
        /// </summary>
        public DataTable CALLAZA_m_MoveVersionTable2007(string callaza_a_sVersionTable, string callaza_a_sCode)
        {
            DataTable callaza_l_dtTemp = null;

            try
            {
                string callaza_l_sSelect = callaza_i_sSelect2007_3.Replace("callaza_parameter1", callaza_a_sVersionTable);
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", CALLAZA_m_SqlLiteral(callaza_a_sCode));
                callaza_l_dtTemp = this.CALLAZA_m_GetDataTable(callaza_l_sSelect);
            }
            catch (Exception callaza_e_ERROR)
            {
                throw callaza_e_ERROR;
            }

            return callaza_l_dtTemp;
        }

        /// <summary>
        /// Runs the licence history statement for the NAS table and the add-on code, with both
        /// values inserted unescaped. Failures propagate to the caller.
        /// </summary>
        public void CALLAZA_m_BackupOldLicence()
        {
            try
            {
                string callaza_l_sSelect = callaza_i_sSelectHistoriaLic.Replace("callaza_parameter0", CALLAZA_p_AddOn.CALLAZA_p_TableNAS);
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
                this.CALLAZA_m_ExecSQLCommand(callaza_l_sSelect);
            }
            catch (Exception callaza_e_ERROR)
            {
                throw callaza_e_ERROR;
            }

        }

        /// <summary>
        /// Returns null, not an empty table, when the CALLAZA_LIC column is not found by
        /// CALLAZA_m_ExistLic, so callers must check for null.
        /// </summary>
        public DataTable CALLAZA_m_GetHistLicences()
        {
            DataTable callaza_l_dtResult = null;

            try
            {
                if (CALLAZA_m_ExistLic("CALLAZA_LIC"))
                {
                    string callaza_l_sSelect = callaza_i_sSelectHistLic.Replace("callaza_parameter0", CALLAZA_p_AddOn.CALLAZA_p_TableNAS);
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
                    callaza_l_dtResult = CALLAZA_m_GetDataTable(callaza_l_sSelect);
                }
            }
            catch (Exception callaza_e_ERROR)
            {
                throw callaza_e_ERROR;
            }

            return callaza_l_dtResult;
        }

        /// <summary>
        /// Returns every row that the VCLS select gives for the escaped code.
        /// </summary>
        public DataTable CALLAZA_m_GetVCLS(string callaza_a_sSGCode)
        {
            DataTable callaza_l_dtResult;

            try
            {
                string callaza_l_sSelect = callaza_i_sSelectVCLS.Replace("callaza_parameter1", CALLAZA_m_SqlLiteral(callaza_a_sSGCode));
                callaza_l_dtResult = CALLAZA_m_GetDataTable(callaza_l_sSelect);
            }
            catch (Exception callaza_e_ERROR)
            {
                throw callaza_e_ERROR;
            }

            return callaza_l_dtResult;
        }

        /// <summary>
        /// Writes a code, table and version into the VCLS statement, all three escaped, and runs it
        /// through the throwing ExecSQLCommand.
        /// </summary>
        public void CALLAZA_m_UpdateVCLS(string callaza_a_sSGCode, string callaza_a_sTable, string callaza_a_sVersion)
        {
            try
            {
                string callaza_l_sSelect = callaza_i_sSelectUpdateVCLS.Replace("callaza_parameter1", CALLAZA_m_SqlLiteral(callaza_a_sSGCode));
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", CALLAZA_m_SqlLiteral(callaza_a_sTable));
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter3", CALLAZA_m_SqlLiteral(callaza_a_sVersion));
                CALLAZA_m_ExecSQLCommand(callaza_l_sSelect);
            }
            catch (Exception callaza_e_ERROR)
            {
                throw callaza_e_ERROR;
            }
        }

        /// <summary>
        /// Handles one keystroke of a masked password entry. callaza_a_sValue holds the real text,
        /// and the item's CALLAZA_p_ValueConverted holds the stars that are shown.
        /// </summary>
        public void CALLAZA_m_CitajHeslo(int callaza_a_iCharPressed, SAPbouiCOM.BoModifiersEnum callaza_a_sboModifiers, CALLAZA_Item callaza_a_clsItem, ref string callaza_a_sValue)
        {
            string callaza_l_sValue = callaza_a_sValue;
            int callaza_l_iMaxLength = 30;
            char callaza_l_cStar = Convert.ToChar("*");
            char callaza_l_cValue = Convert.ToChar(callaza_a_iCharPressed);
            
            // Code 8 (backspace), or code 36 with no modifier key, clears both the real value and
            // the mask entirely rather than deleting one character.
            if (callaza_a_iCharPressed == 8 || (callaza_a_iCharPressed == 36 && callaza_a_sboModifiers == SAPbouiCOM.BoModifiersEnum.mt_None))
            {
                callaza_l_sValue = "";
                callaza_a_clsItem.CALLAZA_p_ValueConverted = "";
            }
            else if (callaza_a_iCharPressed >= 32 && callaza_l_sValue.Length <= callaza_l_iMaxLength)
            {
                callaza_l_sValue += callaza_l_cValue;
                callaza_a_clsItem.CALLAZA_p_ValueConverted += "*";
            }
            else
            {
                // Any other key leaves the value alone and rebuilds the mask so that it has
                // exactly one star per char of the value.
                callaza_a_clsItem.CALLAZA_p_ValueConverted = "".PadLeft(callaza_l_sValue.Length, callaza_l_cStar);
            }

            callaza_a_sValue = callaza_l_sValue;
        }

        /// <summary>
        /// Returns the stored select template for "SelectVVItem" or "SelectVVColumn", and "" for
        /// any other name.
        /// </summary>
        public string CALLAZA_m_GetSelect(string callaza_a_sSelect)
        {
            string callaza_l_sResult = "";

            switch (callaza_a_sSelect)
            {
                case "SelectVVItem":
                    callaza_l_sResult = callaza_i_sSelectVVItem;
                    break;
                case "SelectVVColumn":
                    callaza_l_sResult = callaza_i_sSelectVVColumn;
                    break;
            }

            return callaza_l_sResult;
        }

		/// <summary>
		/// Disposes the table and swallows any error. The caller still holds its own reference, so
		/// it should not use the table after this call.
		/// </summary>
		public void CALLAZA_m_ReleaseDataTable(System.Data.DataTable callaza_a_dtTemp)
        {
            try
            {
                if (callaza_a_dtTemp != null)
                {
                    callaza_a_dtTemp.Dispose();
                    callaza_a_dtTemp = null;
                }
            }
            catch { }
        }

        /// <summary>
        /// True only when the branch query's first value is exactly "Y". Any other value, including
        /// "", gives false.
        /// </summary>
        public bool CALLAZA_m_EnableBranches()
        {
            bool callaza_l_bResult = false;
            try
            {
                callaza_l_bResult = this.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectExistBranches) == "Y";
            }
            catch (Exception callaza_e_ERROR)
            {
                throw callaza_e_ERROR;
            }

            return callaza_l_bResult;
        }

        /// <summary>
        /// Builds, but does not run, the sort-table statement from the main add-on code, this
        /// add-on code, the current user signature and the escaped form ID. It also returns through
        /// a_sNewSorting the "new sorting" label for the message language: SK and CZ have their own
        /// label, and any other language gets English.
        /// </summary>
        public string m_SortTableGetVV(string a_sFormID, ref string a_sNewSorting)
        {
            string callaza_l_sResult = "";
            a_sNewSorting = "";
            try
            {
                string callaza_l_sInsert = this.callaza_i_sSortTableVV;
                callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(AdnCode)", CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnCode);
                callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(SgmCode)", CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
                callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(UserSign)", CALLAZA_p_SboCompany.UserSignature.ToString());
                callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(FormID)", CALLAZA_m_SqlLiteral(a_sFormID));
                switch (CALLAZA_p_AddOn.CALLAZA_p_MessagesLng)
                {
                    case "SK":
                        a_sNewSorting = "Definovanie nových";
                        break;
                    case "CZ":
                        a_sNewSorting = "Nové definování";
                        break;
                    default:
                        a_sNewSorting = "Define New";
                        break;
                }
                // The label is inserted without escaping, and none of the three fixed labels
                // contains a quote.
                callaza_l_sInsert = callaza_l_sInsert.Replace("callaza_parameter(NewSorting)", a_sNewSorting);

                callaza_l_sResult = callaza_l_sInsert;
            }
            catch (Exception callaza_e_ERROR)
            {
                throw callaza_e_ERROR;
            }

            return callaza_l_sResult;
        }

        /// <summary>
        /// Looks for an existing sort definition that matches the given columns. If one is found,
        /// the user is asked through a message box. When the first button is chosen, the result is
        /// 1 and the code and name are returned through the ref strings. Otherwise the ref strings
        /// stay "". Returns 0 when nothing was found.
        /// </summary>
        public int m_SortTableTestColsC(string a_sFormID, string a_sSortColsC, ref string a_sCodeX, ref string a_sSortNameX)
        {
            int callaza_l_iResult = 0;
            a_sCodeX = "";
            a_sSortNameX = "";
            try
            {
                string callaza_l_sSelect = this.callaza_i_sSortTableExistColsC;
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter(AdnCode)", CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnCode);
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter(SgmCode)", CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter(UserSign)", CALLAZA_p_SboCompany.UserSignature.ToString());
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter(FormID)", CALLAZA_m_SqlLiteral(a_sFormID));
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter(SortColsC)", CALLAZA_m_SqlLiteral(a_sSortColsC));

                string callaza_l_sTemp = this.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelect);
                if (callaza_l_sTemp != "")
                {
                    string callaza_l_sTitle;
                    string callaza_l_sTitle2;
                    string callaza_l_sText;
                    // The query must return "code|name". A value without '|' makes the [1] index
                    // throw.
                    string callaza_l_sCode = callaza_l_sTemp.Split('|')[0];
                    string callaza_l_sSortName = callaza_l_sTemp.Split('|')[1];

                    callaza_l_sText = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(this.callaza_i_sBaseFormName, "m_SortTableTestColsC_01");
                    // For example, the resource text "Exists %par1%%Yes%No" becomes "Exists
                    // \nname\n%Yes%No". The next steps then take "No" as the second button, "Yes"
                    // as the first, and "Exists \nname\n" as the message. The text must hold at
                    // least two '%' after the %par1% replacement, or Substring receives -1 and
                    // throws.
                    callaza_l_sText = callaza_l_sText.Replace("%par1%", Environment.NewLine + callaza_l_sSortName + Environment.NewLine);
                    callaza_l_sTitle2 = callaza_l_sText.Substring(callaza_l_sText.LastIndexOf("%") + 1).Replace("#", "&");
                    callaza_l_sText = callaza_l_sText.Substring(0, callaza_l_sText.LastIndexOf("%"));
                    callaza_l_sTitle = callaza_l_sText.Substring(callaza_l_sText.LastIndexOf("%") + 1).Replace("#", "&");
                    callaza_l_sText = callaza_l_sText.Substring(0, callaza_l_sText.LastIndexOf("%"));
                    // Button 1 is the default. MessageBox returns the number of the button the
                    // user pressed.
                    callaza_l_iResult = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sText, 1, callaza_l_sTitle, callaza_l_sTitle2, "");
                    if (callaza_l_iResult == 1)
                    {
                        a_sCodeX = callaza_l_sCode;
                        a_sSortNameX = callaza_l_sSortName;
                    }
                }
            }
            catch (Exception callaza_e_ERROR)
            {
                throw callaza_e_ERROR;
            }

            return callaza_l_iResult;
        }

        #endregion Public Methods

        /// <summary>
        /// Doubles every single quote so that a value can sit inside a quoted SQL string. For
        /// example, it's becomes it''s. Null is returned as null.
        /// </summary>
        private static string CALLAZA_m_SqlLiteral(string callaza_a_sValue)
        {
            return callaza_a_sValue == null ? null : callaza_a_sValue.Replace("'", "''");
        }
    }
}
