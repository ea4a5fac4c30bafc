/*
 * Adds the business checks an SAP Business One add-on runs against its company database, on top of
 * a base business class. The constructor reads three SQL procedure bodies from one XML source
 * file. Each check method first has CALLAZA_m_CreateDBObject create its stored procedure if the
 * procedure is not already there. It then calls the procedure with one semicolon-joined parameter
 * string and turns the result table into a boolean, showing message boxes along the way. Localized
 * texts come from CALLAZA_Lang, and the dialog-string properties stay empty until
 * CALLAZA_m_ReadStandardMessages has filled them.
 */
namespace CALLAZA.AB1A
{
    #region Using Directives

    using System;
    using System.Collections;
    using System.Data;
    using CALLAZA.Base;
    using CALLAZA.Base.StoredProcs;

    #endregion

    /// <summary>
    /// Predstavuje triedu vrstvy obchodnej logiky.
    /// </summary>
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        #region Class Variables

        /// <summary>
        /// Add-on instance passed to the constructor; the application, names, prefixes and SQL
        /// paths are all reached through it, so it must be set before anything else in the
        /// constructor.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Section name for this class's localized messages, and the base name of its SQL source
        /// file: the path is directory + this name + extension.
        /// </summary>
        private string callaza_i_sFormName = "CALLAZA_Bussiness";
        /// <summary>
        /// Shared holder for the last error text. CALLAZA_m_CreateDBObject writes it through its
        /// out parameter, and the check methods reuse it for the closing part of their messages, so
        /// its content means something only right after the call that set it.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;

        /// <summary>
        /// Standard table-boundary and dialog-button texts; they start empty and are filled by
        /// CALLAZA_m_ReadStandardMessages. CALLAZA_m_CheckCLC uses the Cancel text as its third
        /// button label, so that label is blank until the messages are read.
        /// </summary>
        private string callaza_i_sMessageBOF = "";
        private string callaza_i_sMessageEOF = "";
        private string callaza_i_sMessageYes = "";
        private string callaza_i_sMessageNo = "";
        private string callaza_i_sMessageOK = "";
        private string callaza_i_sMessageCancel = "";
        private string callaza_i_sMessageContinue = "";

        /// <summary>
        /// Bodies of the _CheckSARI, _CheckCLC and _CheckSARI_NS procedures, read once in the
        /// constructor as entries 1, 2 and 3 of the XML source. They are handed to
        /// CALLAZA_m_CreateDBObject whenever the procedure is not found in the database.
        /// </summary>
        private string callaza_i_sSelectSARI_SP = "";
        private string callaza_i_sSelectCLC_SP = "";
        private string callaza_i_sSelectSARI_NS_SP = "";
        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Inicializuje novú inštanciu triedy CALLAZA_Bussiness.
        /// </summary>
        public CALLAZA_Bussiness(CALLAZA_AddOn callaza_a_clsAddOn)
            : base(callaza_a_clsAddOn)
        {
            // Must come first: CALLAZA_p_AddOn, used below to build the SQL file path, returns
            // this field and would be null if it were read earlier.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // All three reads use the same file and differ only in the entry index; for example,
            // directory "Sql\" and extension ".xml" give "Sql\CALLAZA_Bussiness.xml".
            callaza_i_sSelectSARI_SP = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath +
                    callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 1);

            callaza_i_sSelectCLC_SP = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath +
                    callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 2);

            callaza_i_sSelectSARI_NS_SP = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath +
                    callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 3);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Vráti inštanciu doplnku.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Vráti štandardnú správu pre začiatok tabuľky.
        /// </summary>
        public string CALLAZA_p_MessageBOF
        {
            get
            {
                return callaza_i_sMessageBOF;
            }
        }

        /// <summary>
        /// Vráti štandardnú správu pre koniec tabuľky.
        /// </summary>
        public string CALLAZA_p_MessageEOF
        {
            get
            {
                return callaza_i_sMessageEOF;
            }
        }

        /// <summary>
        /// Vráti retazec Ano pre sprievodný dialóg.
        /// </summary>
        public string CALLAZA_p_MessageYes
        {
            get
            {
                return callaza_i_sMessageYes;
            }
        }

        /// <summary>
        /// Vráti retazec Nie pre sprievodný dialóg.
        /// </summary>
        public string CALLAZA_p_MessageNo
        {
            get
            {
                return callaza_i_sMessageNo;
            }
        }

        /// <summary>
        /// Vráti retazec OK pre sprievodný dialóg.
        /// </summary>
        public string CALLAZA_p_MessageOK
        {
            get
            {
                return callaza_i_sMessageOK;
            }
        }

        /// <summary>
        /// Vráti retazec Zrušiť pre sprievodný dialóg.
        /// </summary>
        public string CALLAZA_p_MessageCancel
        {
            get
            {
                return callaza_i_sMessageCancel;
            }
        }

        /// <summary>
        /// Vráti retazec Pokračovať pre sprievodný dialóg.
        /// </summary>
        public string CALLAZA_p_MessageContinue
        {
            get
            {
                return callaza_i_sMessageContinue;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// V zozname systémových informácií o účtovej jednotke vyhľadá informáciu s požadovaným kódom.
        /// </summary>
        /// <param name="callaza_a_sCode">Kód požadovanej informácie.</param>
        /// <param name="callaza_a_sValue">Refrencia na premennú, do ktorej bude funkcia priraďovať vrátenú informáciu.</param>
        /// <returns>
        /// true = v prípade, ak funkcia úspešne splnila požadovanú operáciu<br />
        /// false = v prípade, ak nastala chyba pri plnení požadovanej operácie
        /// </returns>
        public override bool CALLAZA_m_GetAdminInfo(string callaza_a_sCode, ref string callaza_a_sValue)
        {
            // Starts true so that a value the base implementation already answered is returned as
            // success without touching the SAP company service.
            bool callaza_l_bResult = true;

            // The company service is asked only when the base class cannot answer the code; just
            // three codes are handled here.
            if (!base.CALLAZA_m_GetAdminInfo(callaza_a_sCode, ref callaza_a_sValue))
            {
                try
                {
                    // The AdminInfo object is fetched anew on every call, so nothing is cached
                    // between calls.
                    SAPbobsCOM.CompanyService callaza_l_oCompanyService = CALLAZA_p_SboCompany.GetCompanyService();

                    SAPbobsCOM.AdminInfo callaza_l_oAdminInfo = callaza_l_oCompanyService.GetAdminInfo();

                    SAPbobsCOM.BoYesNoEnum callaza_l_iDisplayCurrOnRight;

                    switch (callaza_a_sCode)
                    {
                        case "Address":
                            callaza_a_sValue = callaza_l_oAdminInfo.Address;
                            break;

                        case "AccountSegmentsSeparator":
                            callaza_a_sValue = callaza_l_oAdminInfo.AccountSegmentsSeparator;
                            break;

                        // The SAP yes/no enum is turned into bool.TrueString or bool.FalseString
                        // ("True"/"False"), so callers can parse it with bool.Parse; any value
                        // other than tYES counts as false.
                        case "DisplayCurrencyontheRight":
                            callaza_l_iDisplayCurrOnRight = callaza_l_oAdminInfo.DisplayCurrencyontheRight;

                            switch (callaza_l_iDisplayCurrOnRight)
                            {
                                case SAPbobsCOM.BoYesNoEnum.tYES:
                                    callaza_a_sValue = bool.TrueString;
                                    break;

                                default:
                                    callaza_a_sValue = bool.FalseString;
                                    break;
                            }

                            break;

                        // An unknown code clears the value and returns false without throwing.
                        default:
                            callaza_a_sValue = "";
                            callaza_l_bResult = false;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // The ref value is cleared before the exception is rethrown, so the caller's
                    // variable does not keep the value it had before the call.
                    callaza_a_sValue = "";
                    callaza_l_bResult = false;
                    throw ex;
                }
            }

            return callaza_l_bResult;
        }

        /// <summary>
        /// Načíta štandardné správy zo súboru s prekladmi.
        /// </summary>
        public override void CALLAZA_m_ReadStandardMessages()
        {
            // Keys _01 to _07 in this class's section map in order to BOF, EOF, Yes, No, OK,
            // Cancel and Continue, all looked up under the add-on's code.
            callaza_i_sMessageBOF = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_01");
            callaza_i_sMessageEOF = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_02");
            callaza_i_sMessageYes = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_03");
            callaza_i_sMessageNo = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_04");
            callaza_i_sMessageOK = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_05");
            callaza_i_sMessageCancel = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_06");
            callaza_i_sMessageContinue = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_07");
        }

        /// <summary>
        /// Vytvorí novú databázovú používateľa.
        /// </summary>
        /// <param name="callaza_a_sUser">Meno používateľa.</param>
        /// <param name="callaza_a_sPassword">Heslo používateľa.</param>
        /// <param name="callaza_a_sErrorMessage">Ak nastala chyba pri vytváraní používateľa, táto premenná obsahuje popis chyby.</param>
        /// <returns>-1 - nastala chyba pri vytváraní používateľa
        /// 0 - používateľ bol úspešne vytvorený
        /// 1 - v databáze existuje tabuľka s uvedeným menom</returns>
        public int CALLAZA_m_CreateDbUser(string callaza_a_sUser, string callaza_a_sPassword, out string callaza_a_sErrorMessage)
        {
            // -1 stays the result on every failure path, and also when the procedure succeeds but
            // returns no rows.
            int callaza_l_iResult = -1;

            // Cleared first, so the message is empty whenever the procedure runs without a
            // reported error.
            callaza_a_sErrorMessage = "";
            try
            {
                // Positional parameters: the user name first, then the password.
                ArrayList callaza_l_htParameters = new ArrayList();
                callaza_l_htParameters.Add(callaza_a_sUser);
                callaza_l_htParameters.Add(callaza_a_sPassword);

                // The procedure name is "sp_" + namespace prefix + global table prefix + suffix;
                // for example, prefixes "AB" and "X" give "sp_ABX_VerifyDbUser". The check methods
                // below build their names the same way.
                CALLAZA_ResultSP callaza_l_oResultSP = CALLAZA_m_RunStoredProcedure(
                            "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_GlobalTablePrefix + "_VerifyDbUser", callaza_l_htParameters, false);

                // On a reported error, the first row's CALLAZA_LogErrMsg is used as a key into the
                // "CALLAZA_SP" message section; when there are no rows, the raw error description
                // is used instead.
                if (callaza_l_oResultSP.CALLAZA_p_IsError)
                {
                    if (callaza_l_oResultSP.CALLAZA_p_ResultTable != null && callaza_l_oResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                    {
                        callaza_a_sErrorMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_oResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrMsg"].ToString());
                    }
                    else
                    {
                        callaza_a_sErrorMessage = callaza_l_oResultSP.CALLAZA_p_ErrorDescription;
                    }
                }
                else
                {
                    if (callaza_l_oResultSP.CALLAZA_p_ResultTable != null &&
                                callaza_l_oResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                    {
                        // On success, the first row's CALLAZA_LogErrCode becomes the return value,
                        // so the procedure decides which non-negative code the caller sees.
                        callaza_l_iResult = CALLAZA_m_ParseInt(callaza_l_oResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrCode"].ToString());
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The exception is not rethrown here, unlike in the check methods; the caller gets
                // -1 and the exception text.
                callaza_a_sErrorMessage = ex.Message;
            }

            return callaza_l_iResult;
        }

        /// <summary>
        /// Skontroluje segmenty účtovej osnovy na prítomnosť všetkých požadovaných segmentov.
        /// </summary>
        /// <param name="callaza_a_htSegmentsInfo">HashTable obsahujúca informáciu o požadovaných segmentoch.</param>
        /// <returns>true - v prípade, ak operácia prebehla úspešne<br />false - v opačnom prípade</returns>
        public bool CALLAZA_m_CheckSARI(Hashtable callaza_a_htSegmentsInfo)
        {
            // Stays false unless the procedure returns an empty result table; the false paths show
            // a message box, except when the result table is null.
            bool callaza_l_bResult = false;
            string callaza_l_sMessage = "";

            try
            {
                // The procedure is created from the SQL loaded in the constructor only when it
                // does not exist yet; if creating it fails, the error is shown and no check runs.
                if (!CALLAZA_m_CreateDBObject(
                        "P", "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_GlobalTablePrefix + "_CheckSARI",
                        callaza_i_sSelectSARI_SP, "", out callaza_i_sErrMsg))
                {
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return callaza_l_bResult;
                }

                string[] callaza_l_aSegmentInfo;
                string callaza_l_sSegmentsList = "";
                string callaza_l_sValueList = "";

                // Keys must be the strings "1" to Count, and each value must have the form
                // "code;value". A missing key gives a null entry whose ToString throws, and an
                // entry without ';' fails when index 1 is read.
                for (int callaza_l_iIndex = 1; callaza_l_iIndex <= callaza_a_htSegmentsInfo.Count; callaza_l_iIndex++)
                {
                    string callaza_l_sSegmentInfo = callaza_a_htSegmentsInfo[callaza_l_iIndex.ToString()].ToString();
                    callaza_l_aSegmentInfo = callaza_l_sSegmentInfo.Split(';');

                    callaza_l_sSegmentsList = callaza_l_sSegmentsList + callaza_l_aSegmentInfo[0] + ";";
                    // Each value is padded to 20 characters, so the procedure gets fixed-width
                    // fields; PadRight never shortens a longer value. Example: "1"→"A01;Cost" and
                    // "2"→"A02;Dept" give "Cost" + 16 spaces + ";" + "Dept" + 16 spaces.
                    callaza_l_sValueList = callaza_l_sValueList + callaza_l_aSegmentInfo[1].PadRight(20) + ";";
                }

                // Drops the trailing ';'. An empty table leaves the lists empty, and Substring(0,
                // -1) then throws, so at least one entry is required.
                callaza_l_sSegmentsList = callaza_l_sSegmentsList.Substring(0, callaza_l_sSegmentsList.Length - 1);
                callaza_l_sValueList = callaza_l_sValueList.Substring(0, callaza_l_sValueList.Length - 1);

                ArrayList callaza_l_htParameters = new ArrayList();
                // Only the padded value list is passed to the procedure.
                callaza_l_htParameters.Add(callaza_l_sValueList);

                CALLAZA_ResultSP callaza_l_oResultSP = CALLAZA_m_RunStoredProcedure(
                                        "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_GlobalTablePrefix + "_CheckSARI", callaza_l_htParameters, false);

                if (callaza_l_oResultSP.CALLAZA_p_IsError)
                {
                    if (callaza_l_oResultSP.CALLAZA_p_ResultTable != null && callaza_l_oResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                    {
                        callaza_l_sMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_oResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrMsg"].ToString());

                        // CALLAZA_LogErrCode is read as a 1-based position in the value list. With
                        // the example above, code 2 picks "Dept" (trimmed) to replace %par1%;
                        // nothing checks that the code is in range.
                        int callaza_l_iItemNo = CALLAZA_m_ParseInt(callaza_l_oResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrCode"].ToString());

                        string[] callaza_a_sSegmentsList = callaza_l_sValueList.Split(';');
                        callaza_l_sMessage = callaza_l_sMessage.Replace("%par1%", callaza_a_sSegmentsList[callaza_l_iItemNo - 1].Trim());
                    }
                    else
                    {
                        callaza_l_sMessage = callaza_l_oResultSP.CALLAZA_p_ErrorDescription;
                    }
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sMessage, 1, "OK", "", "");
                }
                else
                {
                    // A null result table leaves the result false and shows no message.
                    if (callaza_l_oResultSP.CALLAZA_p_ResultTable != null)
                    {
                        // Each returned row is one conflict, listed as "AName (PName)" between the
                        // _01 header and the _02 footer, both of which get the add-on name for
                        // %par1%; zero rows means no conflict and yields true.
                        if (callaza_l_oResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                        {
                            callaza_l_sMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CheckSARI_01");
                            callaza_l_sMessage = callaza_l_sMessage.Replace("%par1%", callaza_i_clsAddOn.CALLAZA_p_AddOnName) + "\n\r";

                            foreach (DataRow callaza_l_oDevRow in callaza_l_oResultSP.CALLAZA_p_ResultTable.Rows)
                                callaza_l_sMessage += callaza_l_oDevRow["AName"].ToString() + " (" + callaza_l_oDevRow["PName"].ToString() + ")" + "\n\r";

                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CheckSARI_02");
                            callaza_l_sMessage += callaza_i_sErrMsg.Replace("%par1%", callaza_i_clsAddOn.CALLAZA_p_AddOnName);

                            callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sMessage, 1, "OK", "", "");
                        }
                        else
                        {
                            callaza_l_bResult = true;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions go to the caller without a message box.
                throw ex;
            }
            return callaza_l_bResult;
        }

        /// <summary>
        /// Skontroluje segmenty účtovej osnovy na duplicitnú prítomnosť námenného priestoru
        /// </summary>
        /// <param name="a_sAddOnOwner">NamenaPremenna priestor.</param>
        /// <returns>true - v prípade, ak operácia prebehla úspešne<br />false - v opačnom prípade</returns>
        public bool CALLAZA_m_CheckSARI_NS(string a_sAddOnOwner)
        {
            // Same flow as CALLAZA_m_CheckSARI, but the parameter is built from the add-on name
            // and the given owner instead of a segment table.
            bool callaza_l_bResult = false;
            string callaza_l_sMessage = "";

            try
            {
                if (!CALLAZA_m_CreateDBObject(
                        "P", "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_GlobalTablePrefix + "_CheckSARI_NS",
                        callaza_i_sSelectSARI_NS_SP, "", out callaza_i_sErrMsg))
                {
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return callaza_l_bResult;
                }


                string callaza_l_sValueList = "";

                // The parameter is exactly two fixed-width fields, the add-on name and the owner,
                // each padded to 20 characters; owner "XY" gives the padded name + ";" + "XY" + 18
                // spaces. A null owner throws at PadRight.
                callaza_l_sValueList = callaza_l_sValueList + callaza_i_clsAddOn.CALLAZA_p_AddOnName.PadRight(20) + ";";

                callaza_l_sValueList += a_sAddOnOwner.PadRight(20);

                ArrayList callaza_l_htParameters = new ArrayList();
                callaza_l_htParameters.Add(callaza_l_sValueList);

                CALLAZA_ResultSP callaza_l_oResultSP = CALLAZA_m_RunStoredProcedure(
                                        "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_GlobalTablePrefix + "_CheckSARI_NS", callaza_l_htParameters, false);

                if (callaza_l_oResultSP.CALLAZA_p_IsError)
                {
                    // Unlike CALLAZA_m_CheckSARI, no list item is put into the error message from
                    // the procedure.
                    if (callaza_l_oResultSP.CALLAZA_p_ResultTable != null && callaza_l_oResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                    {
                        callaza_l_sMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_oResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrMsg"].ToString());
                    }
                    else
                    {
                        callaza_l_sMessage = callaza_l_oResultSP.CALLAZA_p_ErrorDescription;
                    }
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sMessage, 1, "OK", "", "");
                }
                else
                {
                    if (callaza_l_oResultSP.CALLAZA_p_ResultTable != null)
                    {
                        // Any row means the name is already taken. Only the first row's PName
                        // fills %par2%, and further rows are ignored.
                        if (callaza_l_oResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                        {
                            callaza_l_sMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CheckSARI_NS_01");
                            callaza_l_sMessage = callaza_l_sMessage.Replace("%par1%", callaza_i_clsAddOn.CALLAZA_p_AddOnName);
                            callaza_l_sMessage = callaza_l_sMessage.Replace("%par2%", callaza_l_oResultSP.CALLAZA_p_ResultTable.Rows[0]["PName"].ToString()) + "\n\r";

                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CheckSARI_NS_02");

                            callaza_l_sMessage += callaza_i_sErrMsg.Replace("%par1%", callaza_i_clsAddOn.CALLAZA_p_AddOnName);

                            callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sMessage, 1, "OK", "", "");
                        }
                        else
                        {
                            callaza_l_bResult = true;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return callaza_l_bResult;
        }

        /// <summary>
        /// Skontroluje segmenty účtovej osnovy na prítomnosť všetkých požadovaných segmentov.
        /// </summary>
        /// <param name="callaza_a_htSegmentsInfo">HashTable obsahujúca informáciu o požadovaných segmentoch.</param>
        /// <param name="callaza_a_sCLCEx">Premenná do ktorej funkcia vráti informáciu o CLC formáte kódu účtovej osnovy.</param>
        /// <param name="callaza_a_sCLCReq">Premenná do ktorej funkcia vráti požadovaný CLC formát.</param>
        /// <returns>true - v prípade, ak operácia prebehla úspešne<br />false - v opačnom prípade</returns>
        public bool CALLAZA_m_CheckCLC(Hashtable callaza_a_htSegmentsInfo, ref string callaza_a_sCLCEx, ref string callaza_a_sCLCReq)
        {
            // Both outputs are reset here and written only when the result is true, so they are
            // empty on every false return.
            bool callaza_l_bResult = false;
            string callaza_l_sMessage = "";

            callaza_a_sCLCEx = "";
            callaza_a_sCLCReq = "";

            try
            {

                if (!CALLAZA_m_CreateDBObject(
                        "P", 
                        "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_GlobalTablePrefix + "_CheckCLC",
                        callaza_i_sSelectCLC_SP, "", out callaza_i_sErrMsg))
                {
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return callaza_l_bResult;
                }

                bool callaza_l_bAllOk = false; 
                string callaza_l_sAllOk = "";
                string callaza_l_sCLCOk = "";
                string callaza_l_sCLCOkLocal = "";
                string[] callaza_l_aSegmentInfo;
                // Unlike CALLAZA_m_CheckSARI, both lists start with the add-on's own code and
                // padded name, so position 0 belongs to the add-on and the segments start at
                // position 1.
                string callaza_l_sSegmentsList = callaza_i_clsAddOn.CALLAZA_p_AddOnCode + ";";
                string callaza_l_sValueList = callaza_i_clsAddOn.CALLAZA_p_AddOnName.PadRight(20) + ";";

                for (int callaza_l_iIndex = 1; callaza_l_iIndex <= callaza_a_htSegmentsInfo.Count; callaza_l_iIndex++)
                {
                    string callaza_l_sSegmentInfo = callaza_a_htSegmentsInfo[callaza_l_iIndex.ToString()].ToString();
                    callaza_l_aSegmentInfo = callaza_l_sSegmentInfo.Split(';');

                    callaza_l_sSegmentsList = callaza_l_sSegmentsList + callaza_l_aSegmentInfo[0] + ";";
                    callaza_l_sValueList = callaza_l_sValueList + callaza_l_aSegmentInfo[1].PadRight(20) + ";";
                }

                callaza_l_sSegmentsList = callaza_l_sSegmentsList.Substring(0, callaza_l_sSegmentsList.Length - 1);
                callaza_l_sValueList = callaza_l_sValueList.Substring(0, callaza_l_sValueList.Length - 1);

                ArrayList callaza_l_htParameters = new ArrayList();
                // Here the list of segment codes, not values, goes to the procedure; add-on code
                // "AB" with the entries above gives "AB;A01;A02".
                callaza_l_htParameters.Add(callaza_l_sSegmentsList);

                CALLAZA_ResultSP callaza_l_oResultSP = CALLAZA_m_RunStoredProcedure(
                                        "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_GlobalTablePrefix + "_CheckCLC", callaza_l_htParameters, false);

                if (callaza_l_oResultSP.CALLAZA_p_IsError)
                {
                    if (callaza_l_oResultSP.CALLAZA_p_ResultTable != null && callaza_l_oResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                    {
                        callaza_l_sMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_oResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrMsg"].ToString());
                        // Codes 1 to 6 index the value list directly, because position 0 holds the
                        // add-on name; code 1 with the example gives "Cost". Codes outside that
                        // range leave %par1% unreplaced.
                        int callaza_l_iItemNo = CALLAZA_m_ParseInt(callaza_l_oResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrCode"].ToString());
                        if (callaza_l_iItemNo >= 1 && callaza_l_iItemNo <= 6)
                        {
                            string[] callaza_a_sSegmentsList = callaza_l_sValueList.Split(';');
                            callaza_l_sMessage = callaza_l_sMessage.Replace("%par1%", callaza_a_sSegmentsList[callaza_l_iItemNo].Trim());
                        }
                    }
                    else
                    {
                        callaza_l_sMessage = callaza_l_oResultSP.CALLAZA_p_ErrorDescription;
                    }
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sMessage, 1, "OK", "", "");
                }
                else
                {
                    if (callaza_l_oResultSP.CALLAZA_p_ResultTable != null)
                    {
                       if (callaza_l_oResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                       {
                          // Code 10 marks a format mismatch whose details come back in
                          // CALLAZA_LogErrMsg; any other code is taken as accepted, with an
                          // optional CLCOK column giving the existing format.
                          int callaza_l_iItemNo = CALLAZA_m_ParseInt(callaza_l_oResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrCode"].ToString());
                          if (callaza_l_iItemNo == 10)
                          {
                              callaza_l_sMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CheckCLC_01");
                              callaza_l_sMessage = callaza_l_sMessage.Replace("%par1%", callaza_i_clsAddOn.CALLAZA_p_AddOnName) + "\n\r";
                              // The detail string is made of '|'-separated groups, each a
                              // 3-character name followed by ';'-separated values, and each value
                              // becomes its own line prefixed by the name. "ABC1;2|DEF3" lists
                              // "ABC1", "ABC2" and "DEF3"; a group shorter than 3 characters
                              // throws at Substring.
                              callaza_l_sCLCOk = callaza_l_oResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrMsg"].ToString();

                              string[] Segments = callaza_l_sCLCOk.Split('|');
                              foreach (string val in Segments)
                              {
                                  string segName = val.Substring(0, 3);
                                  string[] segVal = val.Substring(3).Split(';');
                                  foreach (string vval in segVal)
                                      callaza_l_sMessage = callaza_l_sMessage + segName + vval + "\r\n";
                              }

                              callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CheckCLC_02");
                              callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_i_clsAddOn.CALLAZA_p_AddOnName);

                              callaza_l_sMessage += callaza_i_sErrMsg;

                              // MessageBox returns the 1-based index of the pressed button: 1 =
                              // "SK", 2 = "CZ", 3 = Cancel. The default button is "CZ" when the
                              // home country is "CZ", and "SK" otherwise. Cancel leaves
                              // callaza_l_bAllOk false, so the method returns false.
                              int callaza_l_iOk = callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sMessage, (callaza_i_clsAddOn.CALLAZA_p_HomeCountry == "CZ") ? 2 : 1, "SK", "CZ", CALLAZA_p_MessageCancel);
                              switch (callaza_l_iOk)
                              {
                                      case 1:callaza_l_sCLCOkLocal = "SK";
                                         callaza_l_bAllOk = true;
                                         break;
                                      case 2:callaza_l_sCLCOkLocal = "CZ";
                                         callaza_l_bAllOk = true;
                                         break;
                              }

                          }
                          else
                          {
                              // For codes other than 10, the existing format comes from the CLCOK
                              // column when it exists (empty otherwise) and also serves as the
                              // required format.
                              callaza_l_bAllOk = true;

                              if(callaza_l_oResultSP.CALLAZA_p_ResultTable.Columns.Contains("CLCOK")) {
                                  callaza_l_sAllOk = callaza_l_oResultSP.CALLAZA_p_ResultTable.Rows[0]["CLCOK"].ToString();
                              }
                              else {
                                  callaza_l_sAllOk = "";
                              }
                              callaza_l_sCLCOkLocal = callaza_l_sAllOk;
                          }
                       }
                       else
                       {
                          // No rows means no existing format is known, so the user is asked below.
                          callaza_l_bAllOk = true;
                          callaza_l_sAllOk = "";
                          callaza_l_sCLCOkLocal = callaza_l_sAllOk;
                       }
                    }

                    // This is false when the result table is null or the user cancelled the first
                    // dialog.
                    if (callaza_l_bAllOk)
                    {
                        // A non-empty required format, taken from CLCOK or from the first dialog,
                        // is accepted as it is; an empty one leads to a second dialog showing only
                        // the _02 text.
                        if(callaza_l_sCLCOkLocal != "")
                        {
                            callaza_l_bResult = true;
                        }
                        else
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CheckCLC_02");

                            callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_i_clsAddOn.CALLAZA_p_AddOnName);

                            // Same button mapping as the first dialog; Cancel leaves the result
                            // false and the outputs empty.
                            int callaza_l_iOk = callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, (callaza_i_clsAddOn.CALLAZA_p_HomeCountry == "CZ") ? 2 : 1, "SK", "CZ", CALLAZA_p_MessageCancel);
                            switch (callaza_l_iOk)
                            {
                                    case 1:callaza_l_sCLCOkLocal = "SK";
                                        callaza_l_bResult = true;
                                        break;
                                    case 2:callaza_l_sCLCOkLocal = "CZ";
                                       callaza_l_bResult = true;
                                        break;
                            }
                        }

                        if (callaza_l_bResult)
                        {
                            // CLCEx gets the CLCOK value, which is empty on the code-10 and no-row
                            // paths; CLCReq gets the format that was reported or chosen.
                            callaza_a_sCLCEx = callaza_l_sAllOk;
                            callaza_a_sCLCReq = callaza_l_sCLCOkLocal;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return callaza_l_bResult;
        }

        /// <summary>
        /// Odstráni položku z hlavného menu aplikácie.
        /// </summary>
        /// <param name="callaza_a_sPrefix">Prefix identifikátorov menu položiek.</param>
        /// <param name="callaza_a_sMenuUIDs">Identifikátory menu položiek na ceste k položke, ktorá má byť odstránená z menu, oddelené bodkočiarkou.</param>
        public void CALLAZA_m_DeleteMenuItem(string callaza_a_sPrefix, string callaza_a_sMenuUIDs)
        {
            try
            {
                // Tracks whether every step of the path so far was found; once a step misses, the
                // later steps are skipped and nothing is removed.
                bool callaza_l_bExists = true;
                // The walk starts at the menu with UID 43520, and each UID in the path is looked
                // up among the submenus of the item found in the previous step.
                SAPbouiCOM.MenuItem callaza_l_oMenuItem = (SAPbouiCOM.MenuItem)callaza_i_clsAddOn.CALLAZA_p_SboApplication.Menus.Item("43520");
                SAPbouiCOM.Menus callaza_l_oMenus = null;

                string[] callaza_l_aMenus = callaza_a_sMenuUIDs.Split(';');
                if (callaza_l_aMenus.Length > 0)
                {
                    for (int callaza_l_iCounter = 0; callaza_l_iCounter < callaza_l_aMenus.Length; callaza_l_iCounter++)
                    {
                        if (callaza_l_bExists)
                        {
                            callaza_l_bExists = false;

                            string callaza_l_sUID = callaza_l_aMenus[callaza_l_iCounter];

                            // The UID is tried as given first and with the prefix only if that
                            // fails. With prefix "X_" and path "A;B", it looks for "A" or "X_A"
                            // under 43520, then "B" or "X_B" under that item.
                            bool callaza_l_bMenuExists = callaza_l_oMenuItem.SubMenus.Exists(callaza_l_sUID);

                            if (!callaza_l_bMenuExists)
                            {
                                callaza_l_sUID = callaza_a_sPrefix + callaza_l_aMenus[callaza_l_iCounter];
                                callaza_l_bMenuExists = callaza_l_oMenuItem.SubMenus.Exists(callaza_l_sUID);
                            }

                            if (callaza_l_bMenuExists)
                            {
                                // Keeps the parent's submenu collection, so that after the loop
                                // the last item found can be removed from its parent.
                                callaza_l_oMenus = callaza_l_oMenuItem.SubMenus;

                                foreach (SAPbouiCOM.MenuItem callaza_l_oMenu in callaza_l_oMenus)
                                {
                                    if (callaza_l_oMenu.UID == callaza_l_sUID)
                                    {
                                        callaza_l_oMenuItem = callaza_l_oMenu;
                                        callaza_l_bExists = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    callaza_l_bExists = false;
                }

                if (callaza_l_bExists)
                {
                    // Only the last item of the path is removed; the menus above it stay.
                    callaza_l_oMenus.Remove(callaza_l_oMenuItem);
                }

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Vytvorí v databáze stored procedure, ak neboli už predtým vytvorené.
        /// </summary>
        /// <param name="callaza_a_sType">Typ databázového objektu.</param>
        /// <param name="callaza_a_sName">Meno databázového objektu.</param>
        /// <param name="callaza_a_sContent">Obsah databázového objektu.</param>
        /// <param name="callaza_a_sTableName">Meno tabuľky, na ktorej je nadstavbová stored procedure alebo trigger závislá.</param>
        /// <param name="callaza_a_sErrMsg">Parameter, v ktorom funkcia vráti popis chyby.</param>
        /// <returns>true - ak objekt existuje alebo bol vytvorený<br />false - v opačnom prípade</returns>
        private bool CALLAZA_m_CreateDBObject(string callaza_a_sType, string callaza_a_sName, string callaza_a_sContent, string callaza_a_sTableName, out string callaza_a_sErrMsg)
        {
            // True when the object already exists or the creation commands run without an
            // exception; any exception becomes false plus its message.
            bool callaza_l_bResult = false;

            callaza_a_sErrMsg = "";

            try
            {
                string callaza_l_sName = callaza_a_sName.Trim();
                string callaza_l_sContent = callaza_a_sContent.Trim();
                string callaza_l_sSQL = "";

                // The base class checks existence by type code and trimmed name; the callers in
                // this class pass "P" for stored procedures.
                if (base.CALLAZA_m_VerifyDBObject(callaza_a_sType, callaza_l_sName))
                {
                    callaza_l_bResult = true;
                }
                else
                {
                    // ANSI_NULLS ON is run both before and after the creation command.
                    string callaza_l_sSQLExecution = "EXEC ('SET ANSI_NULLS ON')";
                    callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSQLExecution);
                    // Single quotes are doubled because the body becomes a string literal inside
                    // EXEC('...'); for example, a = 'x' turns into EXEC ('... a = ''x''').
                    callaza_l_sContent = callaza_l_sContent.Replace("'", "''");
                    callaza_l_sContent = "('" + callaza_l_sContent + "')";
                    callaza_l_sSQL = "EXEC " + callaza_l_sContent;
                    // The commands run through the add-on's CALLAZA_p_Bussiness object.
                    callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);  
                    callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSQLExecution);
                    callaza_l_bResult = true;
                }
            }
            catch (System.Exception ex)
            {
                callaza_a_sErrMsg = ex.Message;
            }

            return callaza_l_bResult;
        }
        #endregion
    }
}
