/*
 * Part of the business class that builds bank export files, checks account numbers and variable
 * symbols, runs small database lookups, and fills forms and matrices in the SAP Business One UI.
 * Each lookup takes an SQL template held in a field, replaces its placeholder text with values
 * escaped by CALLAZA_m_GetStringAsSqlString, and reads the first value through the base class.
 * CALLAZA_m_CreateFileToBank reads the output folder and extension, normalizes them, and rewrites
 * the shared template field callaza_i_sSelectPLPR_01. It then calls one file writer chosen by the
 * format code, records the result through CALLAZA_m_SaveFinished, and reports it in a message box.
 * Several business methods catch exceptions, show the text in a message box and return a default
 * value, while the generic UI helpers and CALLAZA_m_GetMultiDimInfo pass exceptions on to the
 * caller.
 */
using System;
using System.Collections;
using System.Data;
using SAPbouiCOM;
using DataTable = System.Data.DataTable;
using sapbo = SAPbobsCOM;
using CALLAZA.Base;

namespace CALLAZA.BANKA
{
    /// <summary>
    /// Business class for BANKA.
    /// </summary>
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        /// <summary>
        /// Looks up a column's description through a query template with two placeholders. It falls
        /// back to the table name, not the column name, when the query returns nothing or throws.
        /// </summary>
        public string CALLAZA_m_GetColumnDescr(string callaza_a_sTableName, string a_sColumnName)
        {
            string lc_sRetVal = "";
            try
            {
                // User-defined field names carry a "U_" prefix that the lookup does not use, so
                // "U_PayMeth" is queried as "PayMeth". Names without the prefix pass through
                // unchanged.
                string lc_sColumnName = a_sColumnName.StartsWith("U_") ? a_sColumnName.Substring(2) : a_sColumnName;

                // Both values are escaped before they are inserted, so a name such as O'Brien
                // becomes O''Brien and still forms a valid literal.
                string lc_sSQL = callaza_i_sSelectColumnDescr.Replace("callaza_parameter1", CALLAZA_m_GetStringAsSqlString(callaza_a_sTableName));
                lc_sSQL = lc_sSQL.Replace("callaza_parameter2", CALLAZA_m_GetStringAsSqlString(lc_sColumnName));
                lc_sRetVal = base.CALLAZA_m_GetFirstValueFromRecord(lc_sSQL);
                if (lc_sRetVal == "")
                {
                    lc_sRetVal = callaza_a_sTableName;
                }
                else
                {
                    // Removes the add-on's namespace marker from the description. The marker is
                    // built from the namespace prefix with every "_" replaced by the add-on prefix
                    // plus "_". For example, a namespace "NS_" and an add-on prefix "AB" give
                    // "NSAB_", and that text is removed wherever it occurs in the description.
                    lc_sRetVal = lc_sRetVal.Replace(this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace.Replace("_", this.CALLAZA_p_AddOn.CALLAZA_p_AddOnPrefix + "_"), "");
                }
            }
            catch
            {
                lc_sRetVal = callaza_a_sTableName;
            }
            return lc_sRetVal;
        }

        /// <summary>
        /// Runs two queries. The first row of the first result gives the two out flags, which stay
        /// "" when it returns no rows. Each row of the second result adds a DimCode to DimDesc pair
        /// to the returned table.
        /// </summary>
        public Hashtable CALLAZA_m_GetMultiDimInfo(out string a_sUseMltDims, out string a_sMDStyle)
        {
            Hashtable retVal = new Hashtable();
            a_sUseMltDims = "";
            a_sMDStyle = "";

			DataTable dt = null;

			try
			{
				string lc_sSql = this.callaza_i_sSelectMultiDim;
				dt = this.CALLAZA_m_GetDataTable(lc_sSql);
				if (dt != null && dt.Rows.Count > 0)
				{
                    a_sUseMltDims = dt.Rows[0]["UseMltDims"].ToString();
                    a_sMDStyle = dt.Rows[0]["MDStyle"].ToString();
				}

				lc_sSql = this.callaza_i_sSelectActiveDim;
				dt = this.CALLAZA_m_GetDataTable(lc_sSql);
				if (dt != null && dt.Rows.Count > 0)
				{
					foreach (DataRow row in dt.Rows)
					{
                        // Hashtable.Add throws ArgumentException when a DimCode repeats. That
                        // exception is rethrown to the caller with nothing returned.
                        retVal.Add(row["DimCode"], row["DimDesc"]);
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				// Runs even when a query or Add throws, so the table currently held in dt is
				// handed to CALLAZA_m_ReleaseDataTable.
				this.CALLAZA_m_ReleaseDataTable(dt);
			}

            return retVal;
        }

        /// <summary>
        /// Gets the Array List contains matrix cells values.
        /// </summary>
        /// <param name="callaza_a_sboForm">Form object.</param>
        /// <param name="callaza_a_sMatrix">Matrix UID.</param>
        /// <returns></returns>
        public ArrayList CALLAZA_m_GetMatrixCellsValues(Form callaza_a_sboForm, string callaza_a_sMatrix, object callaza_a_oColumnIndex)
        {
            // Holds one string per matrix row, in row order. The list is empty when the matrix has
            // no rows.
            ArrayList listRetVal = new ArrayList();
            try
            {
                Matrix lc_oMatrix = (Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrix).Specific;
                if (lc_oMatrix.RowCount > 0)
                {
                    string lc_oColumn_Value;

                    string lc_Matrix_Alias = "";
                    string lc_Matrix_Table = lc_oMatrix.Columns.Item(callaza_a_oColumnIndex).DataBind.TableName;
                    // A column bound to a database table is read cell by cell through the base
                    // helper. A column with no table name is bound to a user data source, which is
                    // read through its alias instead.
                    if (lc_Matrix_Table != "")
                    {
                        Cells cell = lc_oMatrix.Columns.Item(callaza_a_oColumnIndex).Cells;
                    }
                    else
                    {
                        lc_Matrix_Alias = lc_oMatrix.Columns.Item(callaza_a_oColumnIndex).DataBind.Alias;
                    }

                    // Matrix rows in the UI API are numbered from 1, so the loop runs from 1 to
                    // RowCount inclusive.
                    for (int i = 1; i <= lc_oMatrix.RowCount; i++)
                    {
                        if (lc_Matrix_Table != "")
                        {
                            lc_oColumn_Value = base.CALLAZA_m_GetMatrixCellValueFromSAPForm(lc_oMatrix, callaza_a_oColumnIndex, i);
                            listRetVal.Add(lc_oColumn_Value);
                        }
                        else
                        {
                            // GetLineData copies row i into the form's data sources. This step
                            // must come before the user data source is read, or the value from the
                            // previously loaded row would be returned.
                            lc_oMatrix.GetLineData(i);
                            lc_oColumn_Value = callaza_a_sboForm.DataSources.UserDataSources.Item(lc_Matrix_Alias).Value;
                            listRetVal.Add(lc_oColumn_Value);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return listRetVal;
        }

        /// <summary>
        /// Returns trimmed prefix value of account from compound account number value
        /// </summary>
        /// <param name="callaza_a_sUcet"></param>
        /// <returns></returns>
        public string CALLAZA_m_GetPrefixAndAccountFromComplex(string callaza_a_sUcet)
        {
            string lc_sRetVal = "";
            try
            {
                // Splits at the first "/" and keeps the part before it. For example, "
                // 19-123457/0800 " gives "19-123457", and a value without "/" is returned whole
                // after trimming. A null input throws inside the try, shows the error text and
                // returns "".
                callaza_a_sUcet = callaza_a_sUcet.Trim();
                int number = callaza_a_sUcet.IndexOf("/");
                if (number < 0)
                    lc_sRetVal = callaza_a_sUcet;
                else
                    lc_sRetVal = callaza_a_sUcet.Substring(0, number);
                lc_sRetVal = lc_sRetVal.Trim();
            }
            catch (Exception e)
            {
                this.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
            return lc_sRetVal;
        }

        /// <summary>
        /// Returns trimmed bank code from compound account number value
        /// </summary>
        /// <param name="callaza_a_sStr"></param>
        /// <returns></returns>
        public string CALLAZA_m_GetBankFromComplex(string callaza_a_sStr)
        {
            string lc_sRetVal = "";
            try
            {
                callaza_a_sStr = callaza_a_sStr.Trim();
                // Keeps everything after the first "/". For example, "123457/0800" gives "0800".
                // Without a "/", the result is "". The part after the slash is not trimmed again,
                // so "123 / 0800" gives " 0800".
                int number = callaza_a_sStr.IndexOf("/");
                if (number > -1)
                    lc_sRetVal = callaza_a_sStr.Substring(number + 1);
            }
            catch (Exception e)
            {
                this.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
            return lc_sRetVal;
        }

        /// <summary>
        /// Gets Account Number from CALLAZA_NEZO_BCV
        /// Parameter is value of U_PayMeth (CALLAZA_NEZO)
        /// </summary>
        /// <param name="callaza_a_sPayMethCod"></param>
        /// <returns></returns>
        public string CALLAZA_m_GetAccountNumber(string callaza_a_sPayMethCod)
        {
            string lc_sRetVal = "";
            try
            {
                // The payment method code is escaped and inserted into the template. An empty
                // query result or an exception both yield "".
                string lc_sSQL = callaza_i_sSelectAccountNumber.Replace("callaza_parameter", CALLAZA_m_GetStringAsSqlString(callaza_a_sPayMethCod));
                lc_sRetVal = base.CALLAZA_m_GetFirstValueFromRecord(lc_sSQL);
            }
            catch (Exception e)
            {
                this.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
            return lc_sRetVal;
        }

        /// <summary>
        /// Checks, if Variable Symbol is valid
        /// </summary>
        /// <param name="callaza_a_sVar">Variable Symbol</param>
        /// <param name="callaza_a_iLength">Number of characters</param>
        /// <param name="callaza_a_bSpecial">reformat from Special</param>
        /// <returns></returns>
        public bool CALLAZA_m_IsVariableSymbolValid(ref string callaza_a_sVar, int callaza_a_iLength, bool callaza_a_bSpecial)
        {
            // The trimmed value is always written back to the ref argument. In special mode that
            // argument may then be replaced again, as described below.
            bool lb_bRetVal = true;
            string lc_sVar = "";
            try
            {
                callaza_a_sVar = callaza_a_sVar.Trim();
                // Special mode reformats rather than rejects. The value is cut to the allowed
                // length and then to its leading digits, and it fails only if empty or if its
                // first character is not a digit.
                if (callaza_a_bSpecial)
                {
                    if (callaza_a_sVar == "")
                    {
                        lb_bRetVal = false;
                    }
                    else
                    {
                        lc_sVar = callaza_a_sVar;
                        // Truncation comes before the digit scan, so a non-digit beyond the length
                        // limit does not matter. For example, "1234567890X" with length 10 passes
                        // the scan unchanged as "1234567890".
                        if (lc_sVar.Length > callaza_a_iLength)
                        {
                            lc_sVar = lc_sVar.Substring(0, callaza_a_iLength);
                        }
                        for (int i = 0; i <= (lc_sVar.Length - 1); i++)
                        {
                            if (char.IsNumber(lc_sVar, i) == false)
                            {
                                if (i == 0)
                                {
                                    lb_bRetVal = false;
                                    break;
                                }
                                else
                                {
                                    // Keeps only the leading digits. For example, "12345/ABC"
                                    // becomes "12345", and the method still returns true.
                                    lc_sVar = lc_sVar.Substring(0, i);
                                    break;
                                }
                            }
                        }

                        if (lb_bRetVal)
                        {
                            // After success, the ref argument is cleared to "" when no
                            // reformatting was needed, for example "123" with length 10. Otherwise
                            // it receives the shortened digits, so a caller can treat a non-empty
                            // result as the value to replace the input with.
                            if (lc_sVar == callaza_a_sVar)
                            {
                                callaza_a_sVar = "";
                            }
                            else
                            {
                                callaza_a_sVar = lc_sVar;
                            }
                        }
                    }
                }
                else
                {
                    // Strict mode makes no changes. It requires a non-empty value no longer than
                    // the limit that is made only of characters char.IsNumber accepts. That method
                    // also accepts Unicode numeric characters outside 0 to 9.
                    if (callaza_a_sVar == "")
                    {
                        lb_bRetVal = false;
                    }
                    else if (callaza_a_sVar.Length > callaza_a_iLength)
                    {
                        lb_bRetVal = false;
                    }
                    else
                    {
                        for (int i = 0; i <= (callaza_a_sVar.Length - 1); i++)
                        {
                            if (char.IsNumber(callaza_a_sVar, i) == false)
                            {
                                lb_bRetVal = false;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                lb_bRetVal = false;
                this.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
            return lb_bRetVal;
        }

        /// <summary>
        /// Splits the value into prefix and account parts through two helper methods, pads each
        /// with leading zeros to 6 and 10 characters, and requires each weighted digit sum to be
        /// divisible by 11. It returns false as soon as the prefix fails, so the account part is
        /// then never checked.
        /// </summary>
        public bool CALLAZA_m_CheckModulo11(string callaza_a_sPrefixAndAccount)
        {
            bool retVal = true;
            try
            {
                int prefixlen = 6;
                int acclen = 10;

                ArrayList prefixweight = new ArrayList();
                ArrayList accountweight = new ArrayList();

                int checkval1 = 0;
                int checkval2 = 0;

                string lc_sPrefix = CALLAZA_m_GetPrefixOnlyFromAccount(callaza_a_sPrefixAndAccount);
                // PadLeft only lengthens the value, and the loop reads just the first six
                // characters. A prefix longer than six therefore has its extra characters ignored.
                lc_sPrefix = lc_sPrefix.PadLeft(prefixlen, '0');
                prefixweight.Add(10);
                prefixweight.Add(5);
                prefixweight.Add(8);
                prefixweight.Add(4);
                prefixweight.Add(2);
                prefixweight.Add(1);

                int i = 0;
                for (i = 0; i < prefixlen; i++)
                {
                    // For example, prefix "19" becomes "000019", and its weighted sum is 1*2 + 9*1
                    // = 11, which gives remainder 0 and passes.
                    checkval1 = (checkval1 + (CALLAZA_m_ParseInt(lc_sPrefix.Substring(i, 1)) * CALLAZA_m_ParseInt(prefixweight[i].ToString())));
                }
                if ((checkval1 % 11) != 0)
                {
                    return false;
                }

                // The account part gets the same treatment with ten weights. For example, "19"
                // becomes "0000000019", which sums to 1*2 + 9*1 = 11 and passes.
                string lc_sAccount = CALLAZA_m_GetAccountOnlyFromAccount(callaza_a_sPrefixAndAccount);
                lc_sAccount = lc_sAccount.PadLeft(acclen, '0');
                accountweight.Add(6);
                accountweight.Add(3);
                accountweight.Add(7);
                accountweight.Add(9);
                accountweight.Add(10);
                accountweight.Add(5);
                accountweight.Add(8);
                accountweight.Add(4);
                accountweight.Add(2);
                accountweight.Add(1);

                int j = 0;
                for (j = 0; j < acclen; j++)
                {
                    // int.Parse throws on a non-digit character. That exception is caught below,
                    // so the method shows the error text and returns false.
                    checkval2 = (checkval2 + (int.Parse(lc_sAccount.Substring(j, 1)) * int.Parse(accountweight[j].ToString())));
                }
                if ((checkval2 % 11) != 0)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                retVal = false;
                this.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
            return retVal;
        }

        /// <summary>
        /// Replaces ' by '' in Sql string
        /// </summary>
        /// <param name="callaza_a_sStr"></param>
        /// <returns></returns>
        public string CALLAZA_m_GetStringAsSqlString(string callaza_a_sStr)
        {
            string lc_sRetVal = "";
            try
            {
                // Every query builder in this class passes its values through here before
                // inserting them into SQL templates. A null input throws inside the try and is
                // silently turned into "".
                lc_sRetVal = callaza_a_sStr.Replace("'", "''");
            }
            catch
            {
            }
            return lc_sRetVal;
        }

        /// <summary>
        /// Gets the submodule assigned to the payment method.
        /// </summary>
        /// <param name="callaza_a_sPayMethCod">Payment Method Code.</param>
        /// <returns></returns>
        public string CALLAZA_m_GetSubModulFromPayMethCod(string callaza_a_sPayMethCod)
        {
            string lc_sRetValue = "";
            try
            {
                // A submodule code is returned only when the lookup gives a non-empty code and the
                // add-on's submodule table contains the key "PLPR;" followed by that code.
                string lc_sSQL = this.callaza_i_sSelectGetSubmodulPLPR.Replace("callaza_parameter", CALLAZA_m_GetStringAsSqlString(callaza_a_sPayMethCod));
                string lc_sModulPLPR = this.CALLAZA_m_GetFirstValueFromRecord(lc_sSQL);
                if (lc_sModulPLPR != "" && this.CALLAZA_p_AddOn.CALLAZA_p_SubModuls.ContainsKey("PLPR;" + lc_sModulPLPR))
                {
                    lc_sRetValue = lc_sModulPLPR;
                }
            }
            catch (Exception e)
            {
                this.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }

            // Any failure, whether an empty lookup, an unknown submodule or an exception, leaves
            // the result at "" and shows a localized error. After an exception, two message boxes
            // therefore appear.
            if (lc_sRetValue == "")
            {
                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_GetSubModulFromPayMethCod_01");
                this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "OK", "", "");
            }
            return lc_sRetValue;
        }

        /// <summary>
        /// Creates the file, which will be exported to the bank.
        /// </summary>
        /// <param name="callaza_a_sPayMethCod">PaymentMethod code (U_PayMeth).</param>
        /// <param name="callaza_a_bGroupPayments">True - Group transfers.</param>
        /// <param name="a_sTypPlatby">Outgoing or Incoming.</param>
        /// <param name="callaza_a_sStrOut">Bank.</param>
        /// <param name="callaza_a_sSeries">Series (bank predefined) of success export.</param>
        /// <param name="a_sSpecific">Specific symbol.</param>
        /// <param name="a_bErrSoft">out - True - some transaction doesnt have the proper completion</param>
        /// <returns></returns>
        public bool CALLAZA_m_CreateFileToBank(string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string a_sTypPlatby, string callaza_a_sStrOut, string callaza_a_sSeries, string a_sSpecific, out bool a_bErrSoft)
        {
            // Returns true only when the chosen writer succeeds and CALLAZA_m_SaveFinished
            // succeeds. The out flag is set only by the two writers that take it, and stays false
            // for all other formats.
            bool lb_bRetValue = false;
            a_bErrSoft = false;
            try
            {
                string lc_Idsbc, lc_sVystPodDir, lc_sCileExt;
                string lc_sLogFileName = "";
                bool lb_bContinue = true;

                this.CALLAZA_m_GetOutputDir(callaza_a_sPayMethCod, out lc_sVystPodDir, out lc_sCileExt);

                // These empty checks also protect the Substring calls below, which would throw on
                // an empty folder or extension. A bare "." is rejected because it leaves no
                // extension after the dot.
                if (lc_sVystPodDir == "" || lc_sCileExt == "" || lc_sCileExt == ".")
                {
                    lb_bContinue = false;
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_CreateFileToBank_05");
                    this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "OK", "", "");
                }

                if (lb_bContinue)
                {
                    // Normalizes the inputs so the writers can join folder, name and extension
                    // directly. For example, "C:\Out" becomes "C:\Out\", and "txt" becomes ".txt".
                    if (lc_sVystPodDir.Substring(lc_sVystPodDir.Length - 1, 1) != @"\")
                    {
                        lc_sVystPodDir = lc_sVystPodDir + @"\";
                    }
                    if (lc_sCileExt.Substring(0, 1) != ".")
                    {
                        lc_sCileExt = "." + lc_sCileExt;
                    }

                    // The setting row decides which template is used. The chosen template is
                    // stored back into the shared field before the "N" substitution.
                    if (this._drNastavenia["U_KELAR_ZPPD"].ToString() == "Y")
                    {
                        this.callaza_i_sSelectPLPR_01 = this.callaza_i_sSelectPLPR_01X;
                    }
                    // This overwrites the field itself. Once the placeholder has been replaced on
                    // an instance, later calls find nothing left to replace, and the "Y" setting
                    // can still swap in the other template.
                    this.callaza_i_sSelectPLPR_01 = this.callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Ext01)", "N");

                    // The format code picks the writer and the identifier pattern passed to it. In
                    // every branch, the integer argument equals the number of digits in the
                    // trailing counter of lc_Idsbc, which is 3 for "001" and 2 for "01".
                    switch (callaza_a_sStrOut)
                    {
                        case "K01O":
                            // Takes six characters starting at index 2 of the string returned by
                            // CALLAZA_m_GetCurrentDateForSQL and adds the counter "001".
                            lc_Idsbc = base.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "001";
                            lb_bContinue = this.CALLAZA_m_CreateFile_KM_T(callaza_a_sStrOut, lc_sVystPodDir, lc_Idsbc, lc_sCileExt, 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out lc_sLogFileName);
                            break;
                        case "G01O":
                            lc_Idsbc = base.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "001";
                            lb_bContinue = this.CALLAZA_m_CreateFile_Gemini_T(callaza_a_sStrOut, lc_sVystPodDir, lc_Idsbc, lc_sCileExt, 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out lc_sLogFileName);
                            break;
                        // Three codes share one writer. The code itself is passed along so the
                        // writer receives it unchanged.
                        case "G02O":
                        case "G03O":
                        case "G04O":
                            lc_Idsbc = base.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "001";
                            lb_bContinue = this.CALLAZA_m_CreateFile_Gemini_Z(callaza_a_sStrOut, lc_sVystPodDir, lc_Idsbc, lc_sCileExt, 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out lc_sLogFileName);
                            break;
                        case "V01O":
                            lc_Idsbc = base.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "001";
                            lb_bContinue = this.CALLAZA_m_CreateFile_VB_SDF_T(callaza_a_sStrOut, lc_sVystPodDir, lc_Idsbc, lc_sCileExt, 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out lc_sLogFileName);
                            break;
                        case "V02O":
                            lc_Idsbc = base.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "001";
                            lb_bContinue = this.CALLAZA_m_CreateFile_VB_SDF_Z(callaza_a_sStrOut, lc_sVystPodDir, lc_Idsbc, lc_sCileExt, 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out lc_sLogFileName);
                            break;
                        case "M01O":
                            lc_Idsbc = base.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "01";
                            lb_bContinue = this.CALLAZA_m_CreateFile_MC3_2CZ_T(callaza_a_sStrOut, lc_sVystPodDir, lc_Idsbc, lc_sCileExt, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out lc_sLogFileName);
                            break;
                        case "M03O":
                            lc_Idsbc = base.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "01";
                            lb_bContinue = this.CALLAZA_m_CreateFile_MC3_2SK_T(callaza_a_sStrOut, lc_sVystPodDir, lc_Idsbc, lc_sCileExt, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out lc_sLogFileName);
                            break;
                        case "M02O":
                            lc_Idsbc = base.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "01";
                            lb_bContinue = this.CALLAZA_m_CreateFile_MC3_2CZ_Z(callaza_a_sStrOut, lc_sVystPodDir, lc_Idsbc, lc_sCileExt, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out lc_sLogFileName);
                            break;
                        case "M04O":
                            lc_Idsbc = base.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "01";
                            lb_bContinue = this.CALLAZA_m_CreateFile_MC3_2SK_Z(callaza_a_sStrOut, lc_sVystPodDir, lc_Idsbc, lc_sCileExt, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out lc_sLogFileName);
                            break;
                        case "A01O":
                            lc_Idsbc = base.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "001";
                            lb_bContinue = this.CALLAZA_m_CreateFile_ABO_T(callaza_a_sStrOut, lc_sVystPodDir, lc_Idsbc, lc_sCileExt, 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out lc_sLogFileName);
                            break;
                        case "C01O":
                            lc_Idsbc = base.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "01";
                            lb_bContinue = this.CALLAZA_m_CreateFile_CitiDirect_T(callaza_a_sStrOut, lc_sVystPodDir, lc_Idsbc, lc_sCileExt, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out lc_sLogFileName);
                            break;
						case "C02O":
							lc_Idsbc = base.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "01";
							lb_bContinue = this.CALLAZA_m_CreateFile_CitiDirect_Z(callaza_a_sStrOut, lc_sVystPodDir, lc_Idsbc, lc_sCileExt, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out lc_sLogFileName);
							break;
						case "C03O":
                            lc_Idsbc = base.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "01";
                            lb_bContinue = this.CALLAZA_m_CreateFile_CDF_Z(callaza_a_sStrOut, lc_sVystPodDir, lc_Idsbc, lc_sCileExt, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out lc_sLogFileName);
                            break;
                        case "D01O":
                            lc_Idsbc = base.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "01";
                            lb_bContinue = this.CALLAZA_m_CreateFile_Derby_T(callaza_a_sStrOut, lc_sVystPodDir, lc_Idsbc, lc_sCileExt, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out lc_sLogFileName);
                            break;
                        case "D02O":
                            lc_Idsbc = base.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "01";
                            lb_bContinue = this.CALLAZA_m_CreateFile_Derby_Z(callaza_a_sStrOut, lc_sVystPodDir, lc_Idsbc, lc_sCileExt, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out lc_sLogFileName);
                            break;
                        case "C04O":
                            // This identifier uses the full date string and a prefix that includes
                            // the specific symbol. For example, a specific symbol "ABC" gives
                            // "LCY-ABC-", then the date string, then "-01".
                            lc_Idsbc = "LCY-" + a_sSpecific + "-" + base.CALLAZA_m_GetCurrentDateForSQL(false) + "-01";
                            lb_bContinue = this.CALLAZA_m_CreateFile_CitiBank_T(callaza_a_sStrOut, lc_sVystPodDir, lc_Idsbc, lc_sCileExt, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out lc_sLogFileName, out a_bErrSoft);
                            break;
                        case "C05O":
                            lc_Idsbc = "FCY-" + a_sSpecific + "-" + base.CALLAZA_m_GetCurrentDateForSQL(false) + "-01";
                            lb_bContinue = this.CALLAZA_m_CreateFile_CitiBank_Z(callaza_a_sStrOut, lc_sVystPodDir, lc_Idsbc, lc_sCileExt, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out lc_sLogFileName, out a_bErrSoft);
                            break;
                        case "C06O":
                            lc_Idsbc = base.CALLAZA_m_GetCurrentDateForSQL(false) + "CBDOM001";
                            // The XML branches ignore the configured extension and always pass
                            // ".xml".
                            lb_bContinue = this.CALLAZA_m_CreateFile_CitiBank_TX(callaza_a_sStrOut, lc_sVystPodDir, lc_Idsbc, ".xml", 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out lc_sLogFileName);
                            break;
                        case "C07O":
                            lc_Idsbc = base.CALLAZA_m_GetCurrentDateForSQL(false) + "CBFOR001";
                            lb_bContinue = this.CALLAZA_m_CreateFile_CitiBank_ZX(callaza_a_sStrOut, lc_sVystPodDir, lc_Idsbc, ".xml", 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out lc_sLogFileName);
                            break;
                        case "S01O":
                            lc_Idsbc = base.CALLAZA_m_GetCurrentDateForSQL(false) + "PAIN001001";
                            lb_bContinue = this.CALLAZA_m_CreateFile_SEPA01(callaza_a_sStrOut, lc_sVystPodDir, lc_Idsbc, ".xml", 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out lc_sLogFileName);
                            break;
                        case "S02O":
                            lc_Idsbc = base.CALLAZA_m_GetCurrentDateForSQL(false) + "PAIN001001";
                            lb_bContinue = this.CALLAZA_m_CreateFile_SEPACB(callaza_a_sStrOut, lc_sVystPodDir, lc_Idsbc, ".xml", 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out lc_sLogFileName);
                            break;
                        case "S03O":
                            lc_Idsbc = base.CALLAZA_m_GetCurrentDateForSQL(false) + "PAIN001001";
                            lb_bContinue = this.CALLAZA_m_CreateFile_CitiBank_SX(callaza_a_sStrOut, lc_sVystPodDir, lc_Idsbc, ".xml", 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out lc_sLogFileName);
                            break;
                        // An unknown code leaves lb_bContinue false, so nothing is saved and only
                        // this error is shown.
                        default:
                            lb_bContinue = false;
                            this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_CreateFileToBank_01");
                            this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "OK", "", "");
                            break;
                    }
                }

                if (lb_bContinue)
                {
                    string lc_sMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_CreateFileToBank_02");
                    // The success text has the log file path in %par1% and the series in %par2%,
                    // with a line break inserted after the path part.
                    lc_sMsg = lc_sMsg.Replace("%par1%", lc_sLogFileName) + "\n";
                    lc_sMsg = lc_sMsg.Replace("%par2%", callaza_a_sSeries);
                    // Removes the output folder from the path, so the saved identifier is the file
                    // name relative to that folder.
                    string lc_sIDF = lc_sLogFileName.Replace(lc_sVystPodDir, "");
                    if (this.CALLAZA_m_SaveFinished(a_sTypPlatby, callaza_a_sSeries, lc_sIDF))
                    {
                        lb_bRetValue = true;
                        // Only the PLN and PPL payment types add a save-status text. Any other
                        // type shows just the file message.
                        if (a_sTypPlatby == "PLN")
                        {
                            this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_CreateFileToBank_03");
                        }
                        else if (a_sTypPlatby == "PPL")
                        {
                            this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_CreateFileToBank_06");
                        }
                        else
                        {
                            this.callaza_i_sErrMsg = "";
                        }
                    }
                    else
                    {
                        if (a_sTypPlatby == "PLN")
                        {
                            this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_CreateFileToBank_04");
                        }
                        else if (a_sTypPlatby == "PPL")
                        {
                            this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_CreateFileToBank_07");
                        }
                        else
                        {
                            this.callaza_i_sErrMsg = "";
                        }
                    }
                    // The file message is shown whether or not saving succeeded. A failed save
                    // adds a failure text and leaves the return value false.
                    this.CALLAZA_p_SboApplication.MessageBox(lc_sMsg + this.callaza_i_sErrMsg, 1, "OK", "", "");
                }
            }
            catch (Exception e)
            {
                this.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
            return lb_bRetValue;
        }

		/// <summary>
		/// Creates the draft.
		/// </summary>
		/// <param name="callaza_a_sSeries">Series (bank predefined) of success export.</param>
		/// <returns></returns>
		public bool CALLAZA_m_CreateDraft(string callaza_a_sSeries)
		{
			bool lb_bRetValue = false;
			try
			{
				// When CALLAZA_m_SaveDraft returns false, no message is shown here and the method
				// returns false.
				if (this.CALLAZA_m_SaveDraft(callaza_a_sSeries))
				{
					lb_bRetValue = true;
					this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_CreateDraft_01");
					// The localized text carries the series in its %par1% placeholder.
					this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", callaza_a_sSeries);
					this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "OK", "", "");
				}
			}
			catch (Exception e)
			{
				this.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
			}
			return lb_bRetValue;
		}

		#region Generic methods

		#region CALLAZA_m_FormItemAdd

        /// <summary>
        /// Adds an item to the form.
        /// </summary>
        /// <param name="callaza_a_sboForm">Form object.</param>
        /// <param name="callaza_a_sName">Item UID (on form).</param>
        /// <param name="callaza_a_sboBoFormItemTypes">Type of new item.</param>
        /// <param name="callaza_a_iTop">Top coordinate (of parent Form).</param>
        /// <param name="callaza_a_iLeft">Left coordinate (of parent Form).</param>
        /// <param name="callaza_a_iWidth">Width of created item.</param>
        /// <param name="callaza_a_iHeight">Height of created item.</param>
        /// <param name="callaza_a_sLinkTo">LinkTo of this item (created item).</param>
        /// <param name="callaza_a_bEnabled">Enability of the item.</param>
        /// <param name="callaza_a_bVisible">Visibility of the item.</param>
        /// <param name="callaza_a_iFromPane">The pane number the item should be displayed in.</param>
        /// <param name="callaza_a_iToPane">The last pane the item should be displayed in.</param>
        /// <returns>Item object.</returns>
        public Item CALLAZA_m_FormItemAdd(Form callaza_a_sboForm, string callaza_a_sName, BoFormItemTypes callaza_a_sboBoFormItemTypes, int callaza_a_iTop, int callaza_a_iLeft, int callaza_a_iWidth, int callaza_a_iHeight, 
			string callaza_a_sLinkTo, bool callaza_a_bEnabled, bool callaza_a_bVisible, int callaza_a_iFromPane, int callaza_a_iToPane)
		{
			Item lc_sboRetValue = null;

			try
			{
                // The item is added to the form before its properties are set. If a setter throws,
                // the exception propagates and the item remains on the form.
                lc_sboRetValue = callaza_a_sboForm.Items.Add(callaza_a_sName, callaza_a_sboBoFormItemTypes);
                lc_sboRetValue.Top = callaza_a_iTop;
                lc_sboRetValue.Left = callaza_a_iLeft;
                lc_sboRetValue.Width = callaza_a_iWidth;
                lc_sboRetValue.Height = callaza_a_iHeight;
                lc_sboRetValue.Enabled = callaza_a_bEnabled;
                lc_sboRetValue.Visible = callaza_a_bVisible;
                lc_sboRetValue.LinkTo = callaza_a_sLinkTo;
                lc_sboRetValue.FromPane = callaza_a_iFromPane;
                lc_sboRetValue.ToPane = callaza_a_iToPane;
				// Changes to this item do not switch the form's mode, so editing it does not move
				// the form into update mode.
				lc_sboRetValue.AffectsFormMode = false;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return lc_sboRetValue;
		}

		#endregion

		#region CALLAZA_m_GetOption

		/// <summary>
		/// Gets the Option from persistant table.
		/// </summary>
		/// <param name="callaza_a_sModul">Module of DB context</param>
		/// <param name="callaza_a_sVariable">Variable of DB context</param>
		/// <returns></returns>
		public string CALLAZA_m_GetOption(string callaza_a_sModul, string callaza_a_sVariable)
		{
			string lc_sRetValue = "";
			try
			{
				// Only the variable name is upper-cased before the lookup. The module name is used
				// exactly as given. Both are escaped first.
				string lc_sSql = this.callaza_i_sSelectOption.Replace("callaza_parameter1", CALLAZA_m_GetStringAsSqlString(callaza_a_sModul));
				lc_sSql = lc_sSql.Replace("callaza_parameter2", CALLAZA_m_GetStringAsSqlString(callaza_a_sVariable.ToUpper()));

				lc_sRetValue = this.CALLAZA_m_GetFirstValueFromRecord(lc_sSql);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return lc_sRetValue;
		}

		#endregion

        #region CALLAZA_m_SetMatrixUserDataSources

        /// <summary>
        /// Set data to Matrix from UDatasource
        /// </summary>
        /// <param name="callaza_a_sboForm">Form with Matrix</param>
        /// <param name="callaza_a_sboMatrix">Matrix what will set with source data</param>
        /// <param name="callaza_a_sMtxRowID">{__MTRIX_TABLE_NAME}__RowID</param>
        /// <param name="callaza_a_dtValuesUDS">DataTable with data for UDataSource</param>
        public void CALLAZA_m_SetMatrixUserDataSources(Form callaza_a_sboForm, Matrix callaza_a_sboMatrix, string callaza_a_sMtxRowID, DataTable callaza_a_dtValuesUDS)
        {
            // For each matrix row, the method sets the row-ID user data source to the 1-based row
            // number. It then copies each column of the DataTable into the user data source with
            // the same name and writes the row back. The DataTable needs at least as many rows as
            // the matrix and one user data source per column name, or the exception propagates.
            int lc_iCount = 0;
            try
            {
                lc_iCount = callaza_a_sboMatrix.RowCount;
                if (lc_iCount > 0)
                {
                    SAPbouiCOM.UserDataSources lc_UDataSources = callaza_a_sboForm.DataSources.UserDataSources;

                    UserDataSource lc_UDS_RowID = lc_UDataSources.Item(callaza_a_sMtxRowID);
                    UserDataSource lc_UDS;

                    for (int i = 0; i < lc_iCount; i++)
                    {
                        // GetLineData loads matrix row i + 1 into the data sources first, so bound
                        // values are kept when SetLineData writes the row back.
                        callaza_a_sboMatrix.GetLineData(i + 1);
                        // DataTable rows start at 0 and matrix rows at 1. For example, with three
                        // matrix rows, DataTable rows 0, 1 and 2 go to matrix rows 1, 2 and 3 with
                        // row IDs "1", "2" and "3".
                        lc_UDS_RowID.ValueEx = (i + 1).ToString();

                        if (callaza_a_dtValuesUDS != null)
                        {
                            foreach (DataColumn col in callaza_a_dtValuesUDS.Columns)
                            {
                                lc_UDS = lc_UDataSources.Item(col.ColumnName);
                                lc_UDS.ValueEx = callaza_a_dtValuesUDS.Rows[i][col].ToString();
                            }
                        }

                        // Writes the loaded and updated data sources back into the same matrix
                        // row. Without this call, the values set above would not appear in the
                        // matrix.
                        callaza_a_sboMatrix.SetLineData(i + 1);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

		#region CALLAZA_m_SetMatrixFromDataSources

		/// <summary>
		/// Fills the matrix using the DBDatasource.
		/// </summary>
		/// <param name="callaza_a_sboForm">Form with Matrix.</param>
		/// <param name="callaza_a_sboMatrix">Matrix wchich will set with source data.</param>
		/// <param name="callaza_a_sboDBDataSource">Datasource of the matrix.</param>
		/// <param name="callaza_a_sConditionAlias">Alias name.</param>
		/// <param name="callaza_a_sboConditionOperation">Condition operation.</param>
		/// <param name="callaza_a_sConditionValue">Condition value.</param>
		/// <param name="callaza_a_sMtxRowID">{Matrix_DataBinded_Table}__RowID.</param>
		/// <param name="callaza_a_dtValuesUDS">DataTable with data for UDataSource.</param>
		public void CALLAZA_m_SetMatrixFromDataSources(Form callaza_a_sboForm, Matrix callaza_a_sboMatrix, SAPbouiCOM.DBDataSource callaza_a_sboDBDataSource, string callaza_a_sConditionAlias,
			BoConditionOperation callaza_a_sboConditionOperation, string callaza_a_sConditionValue, string callaza_a_sMtxRowID, DataTable callaza_a_dtValuesUDS)
		{
			try
			{
				// The matrix is cleared first, so when the query returns no records the matrix
				// stays empty.
				callaza_a_sboMatrix.Clear();

				// Filters the data source with a single condition on the given alias.
				SAPbouiCOM.Conditions cds = new SAPbouiCOM.ConditionsClass();
				SAPbouiCOM.Condition cd = cds.Add();
				cd.Alias = callaza_a_sConditionAlias;
				cd.Operation = callaza_a_sboConditionOperation;
				// The not-null operation takes no comparison value, so CondVal is set only for the
				// other operations.
				if (callaza_a_sboConditionOperation != BoConditionOperation.co_NOT_NULL)
				{
					cd.CondVal = callaza_a_sConditionValue;
				}

				callaza_a_sboDBDataSource.Query(cds);
				if (callaza_a_sboDBDataSource.Size > 0)
				{
					// Loads the queried records into the matrix. The loop below then uses the same
					// per-row steps as CALLAZA_m_SetMatrixUserDataSources to number rows and fill
					// the user data sources.
					callaza_a_sboMatrix.LoadFromDataSource();

					SAPbouiCOM.UserDataSources lc_UDataSources = callaza_a_sboForm.DataSources.UserDataSources;

					UserDataSource lc_UDS_RowID = lc_UDataSources.Item(callaza_a_sMtxRowID);
					UserDataSource lc_UDS;

					int iCount = callaza_a_sboMatrix.RowCount;
					for (int i = 0; i < iCount; i++)
					{
						callaza_a_sboMatrix.GetLineData(i + 1);
						lc_UDS_RowID.ValueEx = (i + 1).ToString();

						if (callaza_a_dtValuesUDS != null)
						{
							foreach (DataColumn col in callaza_a_dtValuesUDS.Columns)
							{
								lc_UDS = lc_UDataSources.Item(col.ColumnName);
								lc_UDS.ValueEx = callaza_a_dtValuesUDS.Rows[i][col].ToString();
							}
						}

						callaza_a_sboMatrix.SetLineData(i + 1);
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		#endregion

	    #endregion
	}
}
