/*
 * Builds and runs SQL on top of SAPbobsCOM and SAPbouiCOM. SQL templates held in instance fields
 * get their callaza_parameter(...) tokens replaced by add-on codes, the user signature and caller
 * values, with caller strings passed through m_SqlEscape first. The sort-settings methods use this
 * to check, save, mark as default, delete, list and fetch named sorts keyed by the AdnCode,
 * SgmCode, UserSign and FormID values; a looked-up value holds a name and its columns joined by
 * '|'. m_CheckBeforeActions can recreate and run a stored procedure through m_ReCreateDBObject and
 * CALLAZA_m_VerifyDBObject. Two private helpers read an encrypted embedded resource into a DataSet
 * and pick a SELECT from it by uid.
 */
using System;
using System.ServiceModel;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Collections;
using System.Data;
using System.Reflection;
using System.IO;
using SAPbouiCOM;
using SAPbobsCOM;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;

namespace CALLAZA.Base.Bussiness
{
    public partial class CALLAZA_Bussiness
    {
        public enum callaza_enum_Parse
        {
            Int,
            DateTime,
            Decimal,
            Double,
            Float
        }

        public enum callaza_enum_MatrixOperation { Add = 0, Update, Remove }
        public enum callaza_enum_MatrixValueType { Date, Numeric, String }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, so it's
        /// becomes it''s. A null input stays null, and String.Replace with a null replacement
        /// removes the token, so a null argument blanks that placeholder.
        /// </summary>
        private static string m_SqlEscape(string a_sValue)
        {
            if (a_sValue == null) { return null; }
            return a_sValue.Replace("'", "''");
        }

        #region SORT SETTINGS

        // FLEXIBILITY - TYPING

        #region Name Type Validation
        public bool m_SortTableTestName(string a_sFormID, string a_sSortName, string a_sMode, ref string a_sSortNameX, ref string a_sSortColsCX)
        {
            // Returns whether the sort name is acceptable for a_sMode and always sets
            // a_sSortNameX, the name to use, and a_sSortColsCX, the stored column part or empty.
            // The lookup's first value is expected as name|columns; a found value without '|'
            // makes Split(...)[1] throw, and the exception is rethrown. "sort" needs the name to
            // exist, "rename" needs it absent, and "add" always succeeds; any other mode returns
            // false with no message.
            bool eRetValue = false;
            a_sSortNameX = a_sSortName;
            a_sSortColsCX = "";

            try
            {
                string sSQL = this.callaza_i_sSortTableExistName;

                sSQL = sSQL.Replace("callaza_parameter(AdnCode)", CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnCode);
                sSQL = sSQL.Replace("callaza_parameter(SgmCode)", CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
                sSQL = sSQL.Replace("callaza_parameter(UserSign)", CALLAZA_p_SboCompany.UserSignature.ToString());
                sSQL = sSQL.Replace("callaza_parameter(FormID)", m_SqlEscape(a_sFormID));
                sSQL = sSQL.Replace("callaza_parameter(SortName)", m_SqlEscape(a_sSortName));

                string sSortNameSchema = CALLAZA_m_GetFirstValueFromRecord(sSQL);
                if (sSortNameSchema != "")
                {
                    a_sSortColsCX = sSortNameSchema.Split('|')[1];
                }

                switch (a_sMode)
                {
                    case "sort":
                        {
                            if (sSortNameSchema != "")
                            {
                                eRetValue = true;
                            }
                            else
                            {
                                string sMsgErr = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(this.callaza_i_sBaseFormName, "m_SortTableTestName_02");
                                sMsgErr = sMsgErr + "\r\n" + a_sSortName;
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMsgErr, 1, "", "", "");
                            }
                            break;
                        }
                    case "rename":
                        {
                            if (sSortNameSchema == "")
                            {
                                eRetValue = true;
                            }
                            else
                            {
                                string sMsgErr = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(this.callaza_i_sBaseFormName, "m_SortTableTestName_01");
                                sMsgErr = sMsgErr.Replace("%par1%", "\r\n" + a_sSortName + "\r\n");
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMsgErr, 1, "", "", "");
                            }
                            break;
                        }
                    case "add":
                        {
                            if (sSortNameSchema != "")
                            {
                                string sMsgErr = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(this.callaza_i_sBaseFormName, "m_SortTableTestName_03");
                                sMsgErr = sMsgErr.Replace("%par1%", "\r\n" + a_sSortName + "\r\n");
                                // On a clash the name gets "_" plus a 15-character timestamp, then
                                // is cut to 50 characters. A 40-character name grows to 56 and is
                                // truncated to 50, losing part of the stamp, while "Sales" becomes
                                // a 21-character name. The user is shown the new name, but the
                                // result is still true.
                                a_sSortNameX = a_sSortNameX + "_" + DateTime.Now.ToString("yyyyMMdd HHmmss");
                                if (a_sSortNameX.Length > 50) { a_sSortNameX = a_sSortNameX.Substring(0, 50); }
                                sMsgErr = sMsgErr + "\r\n" + a_sSortNameX;
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMsgErr, 1, "", "", "");
                            }
                            eRetValue = true;
                            break;
                        }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return eRetValue;
        }
        #endregion

        #region Name Type Create
        public bool m_SortTableUpSert(string a_sFormID, string a_sSortName, string a_sSortColsC, string a_sSortColsT, bool a_bDflt, bool a_bReplace, string a_sCode, out string a_sErrMsg)
        {
            bool eRetValue = false;
            a_sErrMsg = "";

            try
            {
                string sSQL = "";
                // a_bReplace picks the update template over the insert one; both get the same
                // token replacements, and a token a template lacks is simply left unused.
                if (a_bReplace) { sSQL = this.callaza_i_sSortTableUpdate; }
                else { sSQL = this.callaza_i_sSortTableInsert; }

                sSQL = sSQL.Replace("callaza_parameter(AdnCode)", CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnCode);
                sSQL = sSQL.Replace("callaza_parameter(SgmCode)", CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
                sSQL = sSQL.Replace("callaza_parameter(UserSign)", CALLAZA_p_SboCompany.UserSignature.ToString());
                sSQL = sSQL.Replace("callaza_parameter(FormID)", m_SqlEscape(a_sFormID));
                sSQL = sSQL.Replace("callaza_parameter(SortName)", m_SqlEscape(a_sSortName));
                sSQL = sSQL.Replace("callaza_parameter(SortColsC)", m_SqlEscape(a_sSortColsC));
                sSQL = sSQL.Replace("callaza_parameter(SortColsT)", m_SqlEscape(a_sSortColsT));
                sSQL = sSQL.Replace("callaza_parameter(Dflt)", (a_bDflt ? "Y" : "N"));
                sSQL = sSQL.Replace("callaza_parameter(Code)", m_SqlEscape(a_sCode));

                // Failures come back as false plus a_sErrMsg rather than as exceptions, whether
                // they come from the command runner or from a caught exception.
                eRetValue = CALLAZA_m_ExecSQLCommand(sSQL, out a_sErrMsg);
            }
            catch (Exception exc)
            {
                a_sErrMsg = exc.Message;
            }

            return eRetValue;
        }
        #endregion

        #region Name Type Dflt
        public bool m_SortTableSetDflt(string a_sFormID, string a_sCode, out string a_sErrMsg)
        {
            bool eRetValue = false;
            a_sErrMsg = "";

            try
            {
                // Same token scheme as the upsert, but only FormID and Code are caller values;
                // errors are returned in a_sErrMsg, not thrown.
                string sSQL = this.callaza_i_sSortTableSetDflt;

                sSQL = sSQL.Replace("callaza_parameter(AdnCode)", CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnCode);
                sSQL = sSQL.Replace("callaza_parameter(SgmCode)", CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
                sSQL = sSQL.Replace("callaza_parameter(UserSign)", CALLAZA_p_SboCompany.UserSignature.ToString());
                sSQL = sSQL.Replace("callaza_parameter(FormID)", m_SqlEscape(a_sFormID));
                sSQL = sSQL.Replace("callaza_parameter(Code)", m_SqlEscape(a_sCode));

                eRetValue = CALLAZA_m_ExecSQLCommand(sSQL, out a_sErrMsg);
            }
            catch (Exception exc)
            {
                a_sErrMsg = exc.Message;
            }

            return eRetValue;
        }
        #endregion

        #region Name Type Delete
        public bool m_SortTableDelete(string a_sCode, out string a_sErrMsg)
        {
            bool eRetValue = false;
            a_sErrMsg = "";

            try
            {
                string sSQL = this.callaza_i_sSortTableDelete;

                // Only the Code token is replaced, so this template gets none of the add-on, user
                // or form values the other templates use.
                sSQL = sSQL.Replace("callaza_parameter(Code)", m_SqlEscape(a_sCode));

                eRetValue = CALLAZA_m_ExecSQLCommand(sSQL, out a_sErrMsg);
            }
            catch (Exception exc)
            {
                a_sErrMsg = exc.Message;
            }

            return eRetValue;
        }
        #endregion

        // FLEXIBILITY - BROWSING

        #region Name Type Browse
        public void m_SortTableBrowse(SAPbouiCOM.Form a_sboFormSrt, string a_sFormID)
        {
            // Fills the CALLAZA_MSort matrix on the given form with the rows the browse template
            // returns; unlike the save methods, any error is rethrown to the caller.
            try
            {
                string sSQL = this.callaza_i_sSortTableBrowse;

                sSQL = sSQL.Replace("callaza_parameter(AdnCode)", CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnCode);
                sSQL = sSQL.Replace("callaza_parameter(SgmCode)", CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
                sSQL = sSQL.Replace("callaza_parameter(UserSign)", CALLAZA_p_SboCompany.UserSignature.ToString());
                sSQL = sSQL.Replace("callaza_parameter(FormID)", m_SqlEscape(a_sFormID));

                CALLAZA_m_SetMatrixFromDataSupply(a_sboFormSrt, "CALLAZA_MSort", sSQL);
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }
        #endregion

        #region Name Type Search Dflt
        public void m_SortTableGetDflt(string a_sFormID, string a_sSortNameD, string a_sSortColsCD, string a_sSortColsTD, ref string a_sSortName, ref string a_sSortColsC)
        {
            // The fallback values are assigned before the lookup, so an empty result leaves the
            // caller with a_sSortNameD and a_sSortColsCD. A result such as "A|x,y" yields name "A"
            // and columns "x,y".
            a_sSortName = a_sSortNameD;
            a_sSortColsC = a_sSortColsCD;

            try
            {
                string sSQL = this.callaza_i_sSortTableGetDflt;

                sSQL = sSQL.Replace("callaza_parameter(AdnCode)", CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnCode);
                sSQL = sSQL.Replace("callaza_parameter(SgmCode)", CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
                sSQL = sSQL.Replace("callaza_parameter(UserSign)", CALLAZA_p_SboCompany.UserSignature.ToString());
                sSQL = sSQL.Replace("callaza_parameter(FormID)", m_SqlEscape(a_sFormID));
                sSQL = sSQL.Replace("callaza_parameter(SortName)", m_SqlEscape(a_sSortNameD));
                sSQL = sSQL.Replace("callaza_parameter(SortColsC)", m_SqlEscape(a_sSortColsCD));
                sSQL = sSQL.Replace("callaza_parameter(SortColsT)", m_SqlEscape(a_sSortColsTD));

                string sSortNameSchema = CALLAZA_m_GetFirstValueFromRecord(sSQL);
                if (sSortNameSchema != "")
                {
                    a_sSortName = sSortNameSchema.Split('|')[0];
                    a_sSortColsC = sSortNameSchema.Split('|')[1];
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }
        #endregion

        #endregion

        #region Check Before Actions
        public bool m_CheckBeforeActions(string a_SqlCommand, out string a_sErrMsg)
        {
            bool eRetValue = false;
            a_sErrMsg = "";

            try
            {
                // Only text that begins with the upper-case word CREATE, with no leading space,
                // takes the procedure path; anything else runs as a plain command and its result
                // is returned directly.
                if (a_SqlCommand.StartsWith("CREATE"))
                {
                    // The procedure name is built from the add-on's namespace prefix and code, and
                    // the procedure is dropped and recreated on every call.
                    string sProcName = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_SelectBeforeActions";

                    // A failed recreation is shown in a message box, also returned through
                    // a_sErrMsg, and ends the call with false.
                    if (!m_ReCreateDBObject("P", sProcName, a_SqlCommand, "", out a_sErrMsg))
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(a_sErrMsg, 1, "OK", "", "");
                        return eRetValue;
                    }

                    ArrayList alParams = new ArrayList();
                    CALLAZA.Base.StoredProcs.CALLAZA_ResultSP clsResult = CALLAZA_m_RunStoredProcedure(sProcName, alParams, false);

                    // An error flag takes the message from the first row's CALLAZA_ErrMsg when
                    // rows exist, else the error description. A normal run with rows succeeds only
                    // when CALLAZA_ErrCode parses to 0, else that row's message is returned. No
                    // rows gives the error description, and a null table returns false with an
                    // empty message.
                    if (clsResult.CALLAZA_p_IsError)
                    {
                        if (clsResult.CALLAZA_p_ResultTable != null && clsResult.CALLAZA_p_ResultTable.Rows.Count > 0)
                        {
                            a_sErrMsg = clsResult.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_ErrMsg"].ToString();
                        }
                        else
                        {
                            a_sErrMsg = clsResult.CALLAZA_p_ErrorDescription;
                        }
                    }
                    else if (clsResult.CALLAZA_p_ResultTable != null)
                    {
                        if (clsResult.CALLAZA_p_ResultTable.Rows.Count > 0)
                        {
                            int iErrCode = CALLAZA_m_ParseInt(clsResult.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_ErrCode"].ToString());
                            if (iErrCode == 0)
                            {
                                eRetValue = true;
                            }
                            else
                            {
                                a_sErrMsg = clsResult.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_ErrMsg"].ToString();
                            }
                        }
                        else
                        {
                            a_sErrMsg = clsResult.CALLAZA_p_ErrorDescription;
                        }
                    }
                }
                else
                {
                    eRetValue = CALLAZA_m_ExecSQLCommand(a_SqlCommand, out a_sErrMsg);
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return eRetValue;
        }
        #endregion

        #region SysConfig DBProcs Singleton
        private bool m_ReCreateDBObject(string callaza_a_sType, string callaza_a_sName, string callaza_a_sContent, string callaza_a_sTableName, out string callaza_a_sErrMsg)
        {
            bool callaza_eRetValue = false;
            callaza_a_sErrMsg = "";
            try
            {
                string callaza_l_sName = callaza_a_sName.Trim();
                string callaza_l_sContent = callaza_a_sContent.Trim();
                string callaza_l_sSQL = "";

                string callaza_l_sSQLDLLProc = "EXEC ('SET ANSI_NULLS ON')";

                string callaza_l_sSQLDropProc = "DROP PROCEDURE [dbo].[callaza_parameter]";
                string callaza_l_sSQLDropFunc = "DROP FUNCTION [dbo].[callaza_parameter]";
                string callaza_l_sSQLDropInde = "DROP INDEX " + callaza_a_sTableName.Trim() + ".callaza_parameter";
                string callaza_l_sSQLDropView = "DROP VIEW [dbo].[callaza_parameter]";

                string callaza_l_sSQLDropX = "";

                switch (callaza_a_sType)
                {
                    case "P":
                        callaza_l_sSQLDropX = callaza_l_sSQLDropProc;
                        break;
                    case "F":
                        callaza_l_sSQLDropX = callaza_l_sSQLDropFunc;
                        break;
                    case "I":
                        callaza_l_sSQLDropX = callaza_l_sSQLDropInde;
                        break;
                    case "V":
                        callaza_l_sSQLDropX = callaza_l_sSQLDropView;
                        break;
                }

                if (CALLAZA_m_VerifyDBObject(callaza_a_sType, callaza_l_sName))
                {
                    callaza_l_sSQLDropX = callaza_l_sSQLDropX.Replace("callaza_parameter", callaza_l_sName);
                    // The drop statement is wrapped as EXEC('...') so it runs as its own batch.
                    callaza_l_sSQLDropX = "('" + callaza_l_sSQLDropX + "')";
                    callaza_l_sSQL = "EXEC " + callaza_l_sSQLDropX;
                    callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);
                }

                callaza_l_sSQLDLLProc = "EXEC ('SET ANSI_NULLS ON')";
                callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSQLDLLProc);

                // Quotes in the script are doubled before it is wrapped in EXEC('...'), so a
                // literal 'A' becomes ''A'' inside the wrapper and is read back as 'A'. Running it
                // through EXEC gives the CREATE statement a batch of its own, which T-SQL requires
                // for CREATE PROCEDURE, FUNCTION and VIEW.
                callaza_l_sContent = callaza_l_sContent.Replace("'", "''");
                callaza_l_sContent = "('" + callaza_l_sContent + "')";
                callaza_l_sSQL = "EXEC " + callaza_l_sContent;
                callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);

                callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSQLDLLProc);

                callaza_eRetValue = true;
            }
            catch (Exception exc)
            {
                callaza_a_sErrMsg = exc.Message;
            }

            return callaza_eRetValue;
        }

        public bool CALLAZA_m_VerifyDBObject(string callaza_a_sType, string callaza_a_sName)
        {
            bool callaza_eRetValue = false;
            // Each query counts matches for the name. The function check only counts objects whose
            // IsScalarFunction property is 1, so a table-valued function reads as absent.
            string callaza_l_sSQLProc = "SELECT COUNT(*) AS cnt FROM dbo.sysobjects WHERE id=OBJECT_ID(N'[dbo].[callaza_parameter]') AND OBJECTPROPERTY(id, N'IsProcedure')=1";
            string callaza_l_sSQLFunc = "SELECT COUNT(*) AS cnt FROM dbo.sysobjects WHERE id=OBJECT_ID(N'[dbo].[callaza_parameter]') AND OBJECTPROPERTY(id, N'IsScalarFunction')=1";
            // The index check matches the name case-insensitively across every table, so an index
            // with that name on another table also counts as existing.
            string callaza_l_sSQLInde = "SELECT COUNT(*) AS cnt FROM dbo.sysindexes WHERE UPPER(name)=UPPER(N'callaza_parameter')";
            string callaza_l_sSQLView = "SELECT COUNT(*) AS cnt FROM dbo.sysobjects WHERE id=OBJECT_ID(N'[dbo].[callaza_parameter]') AND OBJECTPROPERTY(id, N'IsView')=1";
            try
            {
                string callaza_l_sSQL = "";

                switch (callaza_a_sType)
                {
                    case "P":
                        callaza_l_sSQL = callaza_l_sSQLProc;
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter", callaza_a_sName);
                        break;
                    case "F":
                        callaza_l_sSQL = callaza_l_sSQLFunc;
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter", callaza_a_sName);
                        break;
                    case "I":
                        callaza_l_sSQL = callaza_l_sSQLInde;
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter", callaza_a_sName);
                        break;
                    case "V":
                        callaza_l_sSQL = callaza_l_sSQLView;
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter", callaza_a_sName);
                        break;
                }

                string callaza_l_sCount = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSQL);
                // Any value other than the text "0", an empty result included, reports the object
                // as existing.
                if (callaza_l_sCount != "0")
                {
                    callaza_eRetValue = true;
                }

            }
            catch (Exception exc)
            {
                // Errors are rethrown with the type letter put in front, as "VerifyDBObject ::(P)
                // " followed by the original message.
                throw new Exception("VerifyDBObject ::(" + callaza_a_sType + ") " + exc.Message);
            }

            return callaza_eRetValue;
        }

        private DataSet CALLAZA_m_GetBaseResourceDataset(string callaza_a_sResourceName)
        {
            DataSet callaza_l_dsRetValue = null;
            Stream callaza_l_ioStream = null;
            Assembly assembly = null;
            try
            {
                assembly = Assembly.GetExecutingAssembly();
                // The name must be the full manifest resource name; an unknown name gives a null
                // stream, and the method then returns null instead of throwing.
                callaza_l_ioStream = assembly.GetManifestResourceStream(callaza_a_sResourceName);
                if (callaza_l_ioStream != null)
                {
                    // The resource is decrypted into text and the stream is closed right after.
                    // The text is then read as XML into a new DataSet, which uses a schema in the
                    // document if there is one and infers one otherwise.
                    string callaza_l_sSQLs = CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("G", callaza_l_ioStream);
                    callaza_l_ioStream.Close();
                    StringReader callaza_l_srReader = new StringReader(callaza_l_sSQLs);
                    callaza_l_dsRetValue = new DataSet();
                    callaza_l_dsRetValue.ReadXml(callaza_l_srReader, XmlReadMode.Auto);
                    callaza_l_srReader.Close();
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                assembly = null;
            }
            return callaza_l_dsRetValue;
        }

        private string CALLAZA_m_GetSelectFromXml(DataSet callaza_a_dsBaseSqlResource, int callaza_a_iIndex)
        {
            string callaza_l_sRetValue = "";
            try
            {
                // Rows of the select table are matched by their uid text, so index 3 builds the
                // filter uid='3'; the first match's content is returned.
                DataRow[] callaza_l_drSelect = callaza_a_dsBaseSqlResource.Tables["select"].Select("uid='" + callaza_a_iIndex + "'");
                if (callaza_l_drSelect.Length > 0)
                {
                    callaza_l_sRetValue = callaza_l_drSelect[0]["content"].ToString();
                }
                else
                {
                    // A missing uid shows a message box and returns an empty string, so callers
                    // get "" rather than an exception; a missing select table throws instead.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("Invalid Base SELECT index [" + callaza_a_iIndex + "] !", 1, "", "", "");
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return callaza_l_sRetValue;
        }
        #endregion

    }
}
