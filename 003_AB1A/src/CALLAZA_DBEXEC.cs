/*
 * Runs a numbered sequence of one-time upgrade steps for an add-on segment and records in the
 * database how far the sequence has got, so that each step runs once and a failed step runs again
 * on the next call. CALLAZA_m_ExecBatch copies its arguments into static fields, reads the last
 * recorded step number through SQL template 100, and calls CALLAZA_m_Akcia1, CALLAZA_m_Akcia2 and
 * CALLAZA_m_Akcia3 in that order, writing the new step number through template 101 after each
 * success. The step methods read the same static fields, so they depend on ExecBatch having set
 * them first. The steps move licence data kept in an older layout into the current one: a
 * versioned settings row, the stored licence key, per-module registration keys and a hash derived
 * from the decoded licence key.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Data;
using System.Windows.Forms;

using SAPbouiCOM;
using SAPbobsCOM;

using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.Hash;
using DataTable = System.Data.DataTable;

namespace CALLAZA.AB1A
{
    /// <summary>
    /// Holds only static members; its whole state is the three static fields below, and each call
    /// to CALLAZA_m_ExecBatch replaces it.
    /// </summary>
    public class CALLAZA_DBEXEC
    {
        /// <summary>
        /// Add-on passed to CALLAZA_m_ExecBatch; its business object loads SQL templates by number
        /// from the parent form's XML source.
        /// </summary>
        private static CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Segment add-on taken from the "CLASS" entry of the parameter table; its business object
        /// runs the queries, and its prefixes, names, paths and company ICO fill the templates and
        /// file names.
        /// </summary>
        private static CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_i_clsAddSegm;
        /// <summary>
        /// Parent form that supplies the SQL source file name and parses the stored step number
        /// with CALLAZA_m_ParseInt.
        /// </summary>
        private static CALLAZA.Base.Form.CALLAZA_Form callaza_i_clsParentForm;
        static CALLAZA_DBEXEC()
        {
            callaza_i_clsParentForm = null;
        }
        /// <summary>
        /// Returns true when every due step either ran and was recorded or had already been
        /// recorded; otherwise returns false with the error text in callaza_a_sErrorMessage. The
        /// hashtable must hold "CLASS" (a CALLAZA_AddOn) and "MAIN" (a bool); a missing "MAIN"
        /// makes the unboxing cast throw, and nothing here catches it.
        /// </summary>
        public static bool CALLAZA_m_ExecBatch(CALLAZA_AddOn callaza_a_clsAddOn, CALLAZA.Base.Form.CALLAZA_Form callaza_a_ParentObject, Hashtable callaza_a_htObject, out string callaza_a_sErrorMessage)
        {
            bool callaza_l_bRetValue = true;
            callaza_a_sErrorMessage = "";

            callaza_i_clsAddOn = callaza_a_clsAddOn;
            callaza_i_clsParentForm = callaza_a_ParentObject;
            callaza_i_clsAddSegm = (CALLAZA.Base.AddOn.CALLAZA_AddOn)(callaza_a_htObject["CLASS"]);
            // MAIN selects the branch: true runs and records step 1 only, while false records step
            // 1 without running it and then runs steps 2 and 3.
            bool callaza_l_bBatch_Main = (bool)(callaza_a_htObject["MAIN"]);

            string callaza_l_sSqlQuery = "";
            string callaza_l_sFinalSqlQuery = "";

            #region "Povinne akcie"

            // Zistenie poslednej akcie
            callaza_l_sSqlQuery = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsParentForm.CALLAZA_p_SqlSourceFileName, 100);
            // Template 100 reads the last stored step number, and its placeholders are filled only
            // when the template was found.
            if (callaza_l_sSqlQuery != "")
            {
                // parameter0 is the second namespace prefix when set, otherwise the first;
                // parameter1 is the add-on code when CALLAZA_p_TablePrefix is 2, otherwise the
                // add-on prefix. Every write of the step number below repeats this substitution.
                callaza_l_sSqlQuery = callaza_l_sSqlQuery.Replace("callaza_parameter0", (callaza_i_clsAddSegm.CALLAZA_p_PrefixNamespace2 != "" ? callaza_i_clsAddSegm.CALLAZA_p_PrefixNamespace2 : callaza_i_clsAddSegm.CALLAZA_p_PrefixNamespace));
                callaza_l_sSqlQuery = callaza_l_sSqlQuery.Replace("callaza_parameter1", (callaza_i_clsAddSegm.CALLAZA_p_TablePrefix == 2 ? callaza_i_clsAddSegm.CALLAZA_p_AddOnCode : callaza_i_clsAddSegm.CALLAZA_p_AddOnPrefix));
            }
            string callaza_l_sLastActionNumber = callaza_i_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSqlQuery);
            // No stored value counts as step 0, meaning no step has been recorded yet.
            int callaza_l_iLastActionNumber = (callaza_l_sLastActionNumber == "" ? 0 : callaza_i_clsParentForm.CALLAZA_m_ParseInt(callaza_l_sLastActionNumber));

            // Old is the number that must already be stored for a step to run, and New is the
            // number recorded once that step succeeds; both advance by one after each step block.
            // Example: with 1 stored and MAIN false, step 1 is skipped, step 2 runs (old 1, new
            // 2), then step 3 runs (old 2, new 3), leaving 3 stored.
            int callaza_l_iLastActionNumberOld = 0;
            int callaza_l_iLastActionNumberNew = callaza_l_iLastActionNumberOld + 1;
            // Step 1 is due only when nothing is recorded; a failure leaves callaza_l_bRetValue
            // false, and that blocks every later step in this call.
            if (callaza_l_bRetValue && callaza_l_iLastActionNumber == callaza_l_iLastActionNumberOld)
            {
                if (callaza_l_bBatch_Main == true)
                {
                    // Akcia
                    CALLAZA_m_Akcia1(out callaza_a_sErrorMessage);

                    // A step reports failure only through a non-empty error message; its
                    // exceptions are caught inside the step.
                    callaza_l_bRetValue = (callaza_a_sErrorMessage == "");
                }
                else
                {
                    // Non-main segments mark step 1 as done without running it, so their stored
                    // number reaches the value that steps 2 and 3 require.
                    callaza_l_bRetValue = true;
                }

                if (callaza_l_bRetValue)
                {
                    // Ulozenie aktualnej akcie
                    callaza_l_sSqlQuery = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsParentForm.CALLAZA_p_SqlSourceFileName, 101);
                    callaza_l_sSqlQuery = callaza_l_sSqlQuery.Replace("callaza_parameter0", (callaza_i_clsAddSegm.CALLAZA_p_PrefixNamespace2 != "" ? callaza_i_clsAddSegm.CALLAZA_p_PrefixNamespace2 : callaza_i_clsAddSegm.CALLAZA_p_PrefixNamespace));
                    callaza_l_sSqlQuery = callaza_l_sSqlQuery.Replace("callaza_parameter1", (callaza_i_clsAddSegm.CALLAZA_p_TablePrefix == 2 ? callaza_i_clsAddSegm.CALLAZA_p_AddOnCode : callaza_i_clsAddSegm.CALLAZA_p_AddOnPrefix));
                    callaza_l_sSqlQuery = callaza_l_sSqlQuery.Replace("callaza_parameter2", (callaza_l_iLastActionNumberNew).ToString());

                    // If this write fails, the stored number does not change, so the same step is
                    // attempted again on the next call.
                    callaza_i_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSqlQuery, out callaza_a_sErrorMessage);

                    callaza_l_bRetValue = (callaza_a_sErrorMessage == "");
                    if (callaza_l_bRetValue)
                    {
                        // Updating the local number lets the next block find its precondition met
                        // within the same call.
                        callaza_l_iLastActionNumber = callaza_l_iLastActionNumberNew;
                    }
                }
            }
            // Advanced whether or not step 1 was due, so the next block always compares against
            // step 1.
            callaza_l_iLastActionNumberOld++;
            callaza_l_iLastActionNumberNew++;
            if (callaza_l_bBatch_Main == false)
            {
                // Step 2 runs only when step 1 is recorded, either by an earlier call or just
                // above.
                if (callaza_l_bRetValue && callaza_l_iLastActionNumber == callaza_l_iLastActionNumberOld)
                {
                    // Akcia
                    CALLAZA_m_Akcia2(out callaza_a_sErrorMessage);

                    callaza_l_bRetValue = (callaza_a_sErrorMessage == "");
                    if (callaza_l_bRetValue)
                    {
                        // Ulozenie aktualnej akcie
                        callaza_l_sSqlQuery = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsParentForm.CALLAZA_p_SqlSourceFileName, 101);
                        callaza_l_sSqlQuery = callaza_l_sSqlQuery.Replace("callaza_parameter0", (callaza_i_clsAddSegm.CALLAZA_p_PrefixNamespace2 != "" ? callaza_i_clsAddSegm.CALLAZA_p_PrefixNamespace2 : callaza_i_clsAddSegm.CALLAZA_p_PrefixNamespace));
                        callaza_l_sSqlQuery = callaza_l_sSqlQuery.Replace("callaza_parameter1", (callaza_i_clsAddSegm.CALLAZA_p_TablePrefix == 2 ? callaza_i_clsAddSegm.CALLAZA_p_AddOnCode : callaza_i_clsAddSegm.CALLAZA_p_AddOnPrefix));
                        callaza_l_sSqlQuery = callaza_l_sSqlQuery.Replace("callaza_parameter2", (callaza_l_iLastActionNumberNew).ToString());

                        callaza_i_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSqlQuery, out callaza_a_sErrorMessage);

                        callaza_l_bRetValue = (callaza_a_sErrorMessage == "");
                        if (callaza_l_bRetValue)
                        {
                            callaza_l_iLastActionNumber = callaza_l_iLastActionNumberNew;
                        }
                    }
                }
                // These increments sit inside the MAIN-false branch, so for a main segment the
                // counters stop after step 1.
                callaza_l_iLastActionNumberOld++;
                callaza_l_iLastActionNumberNew++;
            }
            if (callaza_l_bBatch_Main == false)
            {
                // Step 3 runs only when step 2 is recorded.
                if (callaza_l_bRetValue && callaza_l_iLastActionNumber == callaza_l_iLastActionNumberOld)
                {
                    // Akcia
                    CALLAZA_m_Akcia3(out callaza_a_sErrorMessage);

                    callaza_l_bRetValue = (callaza_a_sErrorMessage == "");
                    if (callaza_l_bRetValue)
                    {
                        // Ulozenie aktualnej akcie
                        callaza_l_sSqlQuery = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsParentForm.CALLAZA_p_SqlSourceFileName, 101);
                        callaza_l_sSqlQuery = callaza_l_sSqlQuery.Replace("callaza_parameter0", (callaza_i_clsAddSegm.CALLAZA_p_PrefixNamespace2 != "" ? callaza_i_clsAddSegm.CALLAZA_p_PrefixNamespace2 : callaza_i_clsAddSegm.CALLAZA_p_PrefixNamespace));
                        callaza_l_sSqlQuery = callaza_l_sSqlQuery.Replace("callaza_parameter1", (callaza_i_clsAddSegm.CALLAZA_p_TablePrefix == 2 ? callaza_i_clsAddSegm.CALLAZA_p_AddOnCode : callaza_i_clsAddSegm.CALLAZA_p_AddOnPrefix));
                        callaza_l_sSqlQuery = callaza_l_sSqlQuery.Replace("callaza_parameter2", (callaza_l_iLastActionNumberNew).ToString());

                        callaza_i_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSqlQuery, out callaza_a_sErrorMessage);

                        callaza_l_bRetValue = (callaza_a_sErrorMessage == "");
                        if (callaza_l_bRetValue)
                        {
                            callaza_l_iLastActionNumber = callaza_l_iLastActionNumberNew;
                        }
                    }
                }
                callaza_l_iLastActionNumberOld++;
                callaza_l_iLastActionNumberNew++;
            }
            #endregion

            return callaza_l_bRetValue;
        }






        private static void CALLAZA_m_Akcia1(out string callaza_a_sErrorMessage)
        {
            callaza_a_sErrorMessage = "";

            try
            {
                // Stays true, meaning no write, unless the version matches one of the cases below.
                bool callaza_l_bDELETE = true;

                string callaza_l_sNewLicKey = "";

                // Written as parameter2 of template 1102, so a converted row is never matched
                // again by the cases below.
                string callaza_l_sNewVersion = "8.80.01.03";

                string callaza_l_sSqlQuery;
                callaza_l_sSqlQuery = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsParentForm.CALLAZA_p_SqlSourceFileName, 1101);
                DataTable callaza_l_dt = callaza_i_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSqlQuery);
                if (callaza_l_dt.Rows.Count > 0)
                {
                    string callaza_l_sVER = callaza_l_dt.Rows[0]["ver"].ToString();
                    string callaza_l_sLicKey = callaza_l_dt.Rows[0]["rptp"].ToString();
                    string callaza_l_sDecLicKey = "";
                    switch (callaza_l_sVER)
                    {
                        case "":
                        case "8.80.01.01":
                            callaza_l_bDELETE = false;
                            // An empty key is not converted, but the row is still written, with an
                            // empty key and the new version.
                            if (callaza_l_sLicKey != "")
                            {
                                try
                                {
                                    callaza_l_sDecLicKey = callaza_i_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("G", callaza_l_sLicKey, callaza_l_sVER);
                                    callaza_l_sNewLicKey = callaza_i_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_EncryptDataG("G", callaza_l_sDecLicKey);
                                }
                                catch
                                {
                                    // A key that cannot be converted is replaced by an empty one
                                    // instead of failing the step.
                                    callaza_l_sNewLicKey = "";
                                }
                            }
                            break;
                    }
                }

                if (!callaza_l_bDELETE)
                {
                    callaza_l_sSqlQuery = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsParentForm.CALLAZA_p_SqlSourceFileName, 1102);
                    callaza_l_sSqlQuery = callaza_l_sSqlQuery.Replace("callaza_parameter1", callaza_l_sNewLicKey);
                    callaza_l_sSqlQuery = callaza_l_sSqlQuery.Replace("callaza_parameter2", callaza_l_sNewVersion);
                    // The error text from this command becomes the step's result.
                    callaza_i_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSqlQuery, out callaza_a_sErrorMessage);
                }
            }
            catch (Exception callaza_l_exError)
            {
                callaza_a_sErrorMessage = callaza_l_exError.Message;
            }
        }

        /// <summary>
        /// Looks for the folder of a differently named older add-on. When one is found, it
        /// re-encodes the stored licence key and every module registration key under "A", and it
        /// registers a hash built from the decoded licence key. All conversions happen before any
        /// write, and the database is written only if none of them failed, so a failure leaves the
        /// old data in place while the error message makes the step fail and run again later.
        /// </summary>
        private static void CALLAZA_m_Akcia2(out string callaza_a_sErrorMessage)
        {
            callaza_a_sErrorMessage = "";

            try
            {
                CALLAZA_Bussiness callaza_l_clsBusniess = callaza_i_clsAddOn.CALLAZA_p_Bussiness;

                bool callaza_l_bIsOldAddOn = false;

                // Removing "<old path>\<add-on name>\" from the main add-on's start-up path gives
                // the base folder that each candidate old path and name are appended to.
                string callaza_l_sModulPath =
                    callaza_i_clsAddSegm.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnStartUpPath.Replace(callaza_i_clsAddOn.CALLAZA_p_AddOnOldPath + "\\" + callaza_i_clsAddOn.CALLAZA_p_AddOnName + "\\", "");

                string callaza_l_sAddOnOldName = "";
                string callaza_l_sAddOnOldPath = "";
                string callaza_l_sFormsDirOldPath = "";
                // CALLAZA_p_AddOnOldName and CALLAZA_p_AddOnOldPath are ';'-separated lists read
                // pairwise by index, so the path list needs at least as many entries as the name
                // list. Example: names "X;Y" with paths "P;Q" test base+"P\X\" and then
                // base+"Q\Y\".
                string[] callaza_l_asFormsDirOldPath = callaza_i_clsAddSegm.CALLAZA_p_AddOnOldName.Split(';'); 
                string[] callaza_l_asAddOnOldPath = callaza_i_clsAddSegm.CALLAZA_p_AddOnOldPath.Split(';'); 
                if (callaza_l_asFormsDirOldPath.Length > 0)
                {
                    for (int i = 0; i < callaza_l_asFormsDirOldPath.Length; i++)
                    {
                        callaza_l_sAddOnOldName = callaza_l_asFormsDirOldPath[i];
                        callaza_l_sAddOnOldPath = callaza_l_asAddOnOldPath[i];

                        callaza_l_sFormsDirOldPath = callaza_l_sModulPath + callaza_l_sAddOnOldPath + "\\" + callaza_l_sAddOnOldName + "\\";

                        // The first existing folder whose name differs from the current add-on
                        // name is chosen; after the break, callaza_l_sAddOnOldName and
                        // callaza_l_sFormsDirOldPath keep that entry for the rest of the method.
                        if (Directory.Exists(callaza_l_sFormsDirOldPath) && callaza_l_asFormsDirOldPath[i] != callaza_i_clsAddSegm.CALLAZA_p_AddOnName)
                        {
                            callaza_l_bIsOldAddOn = true;
                            break;
                        }
                    }
                }


                // With no such folder the step writes nothing and reports success.
                if (callaza_l_bIsOldAddOn)
                {
                    bool callaza_l_bIsOldVersionLicence = false;

                    string callaza_l_sSqlQuery;
                    string callaza_l_sLicKey;

                    // Zalohovanie starej licencie
                    callaza_l_sLicKey = callaza_i_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_m_GetNastavenia("U_CALLAZA_LIC");
                    string callaza_l_sDecLicKey = "";
                    string callaza_l_sNewLicKey = "";
                    // The stored U_CALLAZA_LIC value is decoded with the old add-on name and
                    // encoded again with "A", and the decoded text is kept for building the hash
                    // below.
                    if (callaza_l_bIsOldAddOn && callaza_l_sLicKey != "")
                    {
                        try
                        {
                            callaza_l_sDecLicKey = callaza_i_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG(callaza_l_sAddOnOldName, callaza_l_sLicKey);
                            callaza_l_sNewLicKey = callaza_i_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_EncryptDataG("A", callaza_l_sDecLicKey);
                            callaza_l_bIsOldVersionLicence = true;
                        }
                        catch (Exception callaza_l_exError)
                        {
                            // Clearing this flag cancels every later write in this step, and the
                            // error message marks the step as failed.
                            callaza_l_bIsOldAddOn = false;
                            callaza_a_sErrorMessage = callaza_l_exError.Message;
                        }
                    }

                    // Registracia do konfigurackie
                    bool callaza_l_bIsOldNewRegFile = false;
                    string callaza_l_sNewRegHashFile = "";
                    string callaza_l_sNewRegHashFileMD5 = "";
                    if (callaza_l_bIsOldAddOn && callaza_i_clsAddSegm.CALLAZA_p_CompanyICO != "")
                    {
                        // The registration file is "<old name>_<company ICO>.lic" in the old
                        // folder; only the first match is opened, and here its first line is only
                        // checked for being non-empty.
                        string[] asFiles = Directory.GetFiles(callaza_l_sFormsDirOldPath, callaza_l_sAddOnOldName + "_" + callaza_i_clsAddSegm.CALLAZA_p_CompanyICO + ".lic");
                        if (asFiles.Length > 0)
                        {
                            StreamReader sr = new System.IO.StreamReader(asFiles[0]);
                            callaza_l_sNewRegHashFile = sr.ReadLine();
                            if (!String.IsNullOrEmpty(callaza_l_sNewRegHashFile))
                            {
                                try
                                {
                                    // The hash can only be built from a licence key that was
                                    // decoded above.
                                    if (callaza_l_sDecLicKey != "")
                                    {
                                        // The decoded key holds seven fields, each a three-digit
                                        // length followed by that many characters. Example:
                                        // "003abc002de…" gives "abc" and then "de". A non-numeric
                                        // length or a key that is too short throws, which lands in
                                        // the catch below.
                                        int iPosDelka = 3;
                                        int iDelka;
                                        string sDel1, sDel2, sDel3, sDel4, sDel5, sDel6, sDel7;

                                        iDelka = int.Parse(callaza_l_sDecLicKey.Substring(0, iPosDelka));
                                        sDel1 = callaza_l_sDecLicKey.Substring(iPosDelka, iDelka);
                                        callaza_l_sDecLicKey = callaza_l_sDecLicKey.Substring(iPosDelka + iDelka);
                                        iDelka = int.Parse(callaza_l_sDecLicKey.Substring(0, iPosDelka));
                                        sDel2 = callaza_l_sDecLicKey.Substring(iPosDelka, iDelka);
                                        callaza_l_sDecLicKey = callaza_l_sDecLicKey.Substring(iPosDelka + iDelka);
                                        iDelka = int.Parse(callaza_l_sDecLicKey.Substring(0, iPosDelka));
                                        sDel3 = callaza_l_sDecLicKey.Substring(iPosDelka, iDelka);
                                        callaza_l_sDecLicKey = callaza_l_sDecLicKey.Substring(iPosDelka + iDelka);
                                        iDelka = int.Parse(callaza_l_sDecLicKey.Substring(0, iPosDelka));
                                        sDel4 = callaza_l_sDecLicKey.Substring(iPosDelka, iDelka);
                                        callaza_l_sDecLicKey = callaza_l_sDecLicKey.Substring(iPosDelka + iDelka);
                                        iDelka = int.Parse(callaza_l_sDecLicKey.Substring(0, iPosDelka));
                                        sDel5 = callaza_l_sDecLicKey.Substring(iPosDelka, iDelka);
                                        callaza_l_sDecLicKey = callaza_l_sDecLicKey.Substring(iPosDelka + iDelka);
                                        iDelka = int.Parse(callaza_l_sDecLicKey.Substring(0, iPosDelka));
                                        sDel6 = callaza_l_sDecLicKey.Substring(iPosDelka, iDelka);
                                        callaza_l_sDecLicKey = callaza_l_sDecLicKey.Substring(iPosDelka + iDelka);
                                        iDelka = int.Parse(callaza_l_sDecLicKey.Substring(0, iPosDelka));
                                        sDel7 = callaza_l_sDecLicKey.Substring(iPosDelka, iDelka);
                                        callaza_l_sDecLicKey = callaza_l_sDecLicKey.Substring(iPosDelka + iDelka);

                                        // The mask is the first character of the add-on code, then
                                        // the add-on name, then the second character of the code,
                                        // as ASCII bytes, so the code needs at least two
                                        // characters.
                                        byte[] callaza_l_arbDefaultMask = System.Text.Encoding.ASCII.GetBytes(callaza_i_clsAddSegm.CALLAZA_p_AddOnCode.Substring(0, 1) + callaza_i_clsAddSegm.CALLAZA_p_AddOnName + callaza_i_clsAddSegm.CALLAZA_p_AddOnCode.Substring(1, 1));
                                        string callaza_l_sHardwareHash;
                                        // The seven fields are joined without their length
                                        // prefixes, and that string is hashed.
                                        callaza_l_sHardwareHash = sDel1 + sDel2 + sDel3 + sDel4 + sDel5 + sDel6 + sDel7;
                                        CALLAZA_Hashing callaza_l_clsHash = new CALLAZA_Hashing(callaza_l_arbDefaultMask, System.Text.Encoding.ASCII);
                                        callaza_l_sNewRegHashFileMD5 = callaza_l_clsHash.CALLAZA_m_ComputeHash(callaza_l_sHardwareHash);

                                        callaza_l_bIsOldNewRegFile = true;
                                    }
                                }
                                catch (Exception callaza_l_exError)
                                {
                                    callaza_l_bIsOldAddOn = false;
                                    callaza_a_sErrorMessage = callaza_l_exError.Message;
                                }
                            }
                        }
                    }

                    bool callaza_l_bIsOldUnderLicence = false;

                    // Moduly
                    ArrayList callaza_l_alUpdates = new ArrayList();
                    // Module keys are converted only when the segment defines modules and template
                    // 1201 returns rows from its module table.
                    if (callaza_i_clsAddSegm.CALLAZA_p_Moduls.Count > 0)
                    {
                        callaza_l_sSqlQuery = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsParentForm.CALLAZA_p_SqlSourceFileName, 1201);
                        callaza_l_sSqlQuery = callaza_l_sSqlQuery.Replace("callaza_parameter0", callaza_i_clsAddSegm.CALLAZA_p_TableMODUL);
                        DataTable callaza_l_dtModuls = callaza_i_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSqlQuery);
                        if (callaza_l_dtModuls.Rows.Count > 0)
                        {
                            // Set as soon as rows exist, even when every row has an empty
                            // U_CALLAZA_REG and so no update gets queued.
                            callaza_l_bIsOldUnderLicence = true;

                            string callaza_l_sModulRegister = "";
                            callaza_l_sSqlQuery = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsParentForm.CALLAZA_p_SqlSourceFileName, 1202);
                            callaza_l_sSqlQuery = callaza_l_sSqlQuery.Replace("callaza_parameter0", callaza_i_clsAddSegm.CALLAZA_p_TableMODUL);
                            string callaza_l_sSqlQuery2 = "";
                            // Each non-empty registration key is re-encoded like the licence key
                            // and turned into an update from template 1202: parameter1 is the new
                            // key, parameter2 the module code and parameter3 its sub-code. The
                            // updates are only queued here.
                            foreach (DataRow callaza_l_drModuls in callaza_l_dtModuls.Rows)
                            {
                                callaza_l_sModulRegister = callaza_l_drModuls["U_CALLAZA_REG"].ToString();
                                if (!String.IsNullOrEmpty(callaza_l_sModulRegister))
                                {
                                    try
                                    {
                                        string callaza_l_sDecKeyM = callaza_i_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG(callaza_l_sAddOnOldName, callaza_l_sModulRegister);
                                        string callaza_l_sNewKeyM = callaza_i_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_EncryptDataG("A", callaza_l_sDecKeyM);
                                        callaza_l_sSqlQuery2 = callaza_l_sSqlQuery.Replace("callaza_parameter1", callaza_l_sNewKeyM);
                                        callaza_l_sSqlQuery2 = callaza_l_sSqlQuery2.Replace("callaza_parameter2", callaza_l_drModuls["U_CALLAZA_CODE"].ToString());
                                        callaza_l_sSqlQuery2 = callaza_l_sSqlQuery2.Replace("callaza_parameter3", callaza_l_drModuls["U_CALLAZA_SCODE"].ToString());
                                        callaza_l_alUpdates.Add(callaza_l_sSqlQuery2);
                                    }
                                    catch (Exception callaza_l_exError)
                                    {
                                        // One failed module stops the loop and cancels all writes
                                        // of this step, the licence writes included, so no partial
                                        // conversion is stored.
                                        callaza_l_bIsOldUnderLicence = false;

                                        callaza_l_bIsOldAddOn = false;
                                        callaza_a_sErrorMessage = callaza_l_exError.Message;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // Writes run in a fixed order: licence setting, registration hash, then module
                    // keys. An exception stops the remaining writes, and the ones already made
                    // stay in place.
                    if (callaza_l_bIsOldAddOn)
                    {
                        try
                        {
                            // Zalohovanie stareho registra z DB
                            if (callaza_l_bIsOldVersionLicence)
                            {
                                callaza_i_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_m_UpdateLic(callaza_l_sNewLicKey, "U_CALLAZA_LIC");
                            }

                            // Zalohovanie stareho registra z kofiguracky
                            if (callaza_l_bIsOldNewRegFile)
                            {
                                // The hash is stored before CALLAZA_m_GetSboLicence and
                                // CALLAZA_m_UseDemoSetting are called.
                                callaza_i_clsAddSegm.CALLAZA_m_RegistryLicenceKeyDB2(callaza_l_sNewRegHashFileMD5);

                                callaza_i_clsAddSegm.CALLAZA_m_GetSboLicence(false, false);                                
                                callaza_i_clsAddSegm.CALLAZA_m_UseDemoSetting();
                            }

                            // Zalohovanie starych Modulov
                            if (callaza_l_bIsOldUnderLicence)
                            {
                                foreach(string s in  callaza_l_alUpdates)
                                {
                                    // This overload has no error out-parameter, so only an
                                    // exception from it reaches the catch below.
                                    callaza_i_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(s);
                                }
                            }
                        }
                        catch (Exception callaza_l_exError)
                        {
                            callaza_a_sErrorMessage = callaza_l_exError.Message;
                        }
                    }
                }
            }
            catch (Exception callaza_l_exError)
            {
                // Turns any other exception, for example from file access, into the step's error
                // message.
                callaza_a_sErrorMessage = callaza_l_exError.Message;
            }
        }

        /// <summary>
        /// Completes registration for an installation whose licence key is already in "A" form.
        /// When no U_CALLAZA_LICF value is stored, it finds the folder named like the current
        /// add-on and rebuilds the hash from the decoded licence key. It registers that hash only
        /// if it equals the first line of "&lt;add-on name&gt;_&lt;ICO&gt;.lic". With a stored
        /// value, no matching folder or file, or a hash that differs, nothing is written and the
        /// step succeeds.
        /// </summary>
        private static void CALLAZA_m_Akcia3(out string callaza_a_sErrorMessage)
        {
            callaza_a_sErrorMessage = "";

            try
            {
                // Starts true, and only a failure below clears it, which cancels the registration.
                bool callaza_l_bIsOldAddOn = true;

                string callaza_l_sAddOnNewName = callaza_i_clsAddSegm.CALLAZA_p_AddOnName;


                // Nacitanie platneho licencneho kodu
                string callaza_l_sLicKey = callaza_i_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_m_GetNastavenia("U_CALLAZA_LIC");
                string callaza_l_sDecLicKey = "";
                if (callaza_l_bIsOldAddOn && callaza_l_sLicKey != "")
                {
                    try
                    {
                        // Decoding with "A" expects the key in the form that step 2 writes.
                        callaza_l_sDecLicKey = callaza_i_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", callaza_l_sLicKey);
                    }
                    catch (Exception callaza_l_exError)
                    {
                        callaza_l_bIsOldAddOn = false;
                        callaza_a_sErrorMessage = callaza_l_exError.Message;
                    }
                }

                // Nacitanie platneho registraku
                bool callaza_l_bIsOldNewRegFile = false;
                string callaza_l_sNewRegHashFile = "";
                string callaza_l_sNewRegHashFileMD5 = "";
                string callaza_l_sRegHashFileMD5 = callaza_i_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_m_GetNastavenia("U_CALLAZA_LICF");
                // A non-empty stored value means registration is already done, so the folder
                // search is skipped.
                if (callaza_l_sRegHashFileMD5 == "")
                {
                    if (callaza_l_bIsOldAddOn && callaza_i_clsAddSegm.CALLAZA_p_CompanyICO != "")
                    {
                        string callaza_l_sModulPath =
                            callaza_i_clsAddSegm.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnStartUpPath.Replace(callaza_i_clsAddOn.CALLAZA_p_AddOnOldPath + "\\" + callaza_i_clsAddOn.CALLAZA_p_AddOnName + "\\", "");

                        string callaza_l_sAddOnOldName = "";
                        string callaza_l_sAddOnOldPath = "";
                        string callaza_l_sFormsDirOldPath = "";
                        string[] callaza_l_asFormsDirOldPath = callaza_i_clsAddSegm.CALLAZA_p_AddOnOldName.Split(';'); 
                        string[] callaza_l_asAddOnOldPath = callaza_i_clsAddSegm.CALLAZA_p_AddOnOldPath.Split(';');
                        string[] asFiles = null;

                        if (callaza_l_asFormsDirOldPath.Length > 0)
                        {
                            for (int i = 0; i < callaza_l_asFormsDirOldPath.Length; i++)
                            {
                                callaza_l_sAddOnOldName = callaza_l_asFormsDirOldPath[i];
                                callaza_l_sAddOnOldPath = callaza_l_asAddOnOldPath[i];

                                callaza_l_sFormsDirOldPath = callaza_l_sModulPath + callaza_l_sAddOnOldPath + "\\" + callaza_l_sAddOnOldName + "\\";

                                // This matches the folder whose name equals the current add-on
                                // name, the reverse of step 2; if none matches, asFiles stays null
                                // and nothing is registered.
                                if (Directory.Exists(callaza_l_sFormsDirOldPath) && callaza_l_asFormsDirOldPath[i] == callaza_i_clsAddSegm.CALLAZA_p_AddOnName)
                                {
                                    asFiles = Directory.GetFiles(callaza_l_sFormsDirOldPath, callaza_l_sAddOnNewName + "_" + callaza_i_clsAddSegm.CALLAZA_p_CompanyICO + ".lic");
                    
                                    break;
                                }
                            }
                        }




                        if (asFiles != null && asFiles.Length > 0)
                        {
                            StreamReader sr = new System.IO.StreamReader(asFiles[0]);
                            callaza_l_sNewRegHashFile = sr.ReadLine();
                            if (!String.IsNullOrEmpty(callaza_l_sNewRegHashFile))
                            {
                                try
                                {
                                    if (callaza_l_sDecLicKey != "")
                                    {
                                        int iPosDelka = 3;
                                        int iDelka;
                                        string sDel1, sDel2, sDel3, sDel4, sDel5, sDel6, sDel7;

                                        // Same seven length-prefixed fields as in step 2; for
                                        // example "003abc" yields "abc".
                                        iDelka = int.Parse(callaza_l_sDecLicKey.Substring(0, iPosDelka));
                                        sDel1 = callaza_l_sDecLicKey.Substring(iPosDelka, iDelka);
                                        callaza_l_sDecLicKey = callaza_l_sDecLicKey.Substring(iPosDelka + iDelka);
                                        iDelka = int.Parse(callaza_l_sDecLicKey.Substring(0, iPosDelka));
                                        sDel2 = callaza_l_sDecLicKey.Substring(iPosDelka, iDelka);
                                        callaza_l_sDecLicKey = callaza_l_sDecLicKey.Substring(iPosDelka + iDelka);
                                        iDelka = int.Parse(callaza_l_sDecLicKey.Substring(0, iPosDelka));
                                        sDel3 = callaza_l_sDecLicKey.Substring(iPosDelka, iDelka);
                                        callaza_l_sDecLicKey = callaza_l_sDecLicKey.Substring(iPosDelka + iDelka);
                                        iDelka = int.Parse(callaza_l_sDecLicKey.Substring(0, iPosDelka));
                                        sDel4 = callaza_l_sDecLicKey.Substring(iPosDelka, iDelka);
                                        callaza_l_sDecLicKey = callaza_l_sDecLicKey.Substring(iPosDelka + iDelka);
                                        iDelka = int.Parse(callaza_l_sDecLicKey.Substring(0, iPosDelka));
                                        sDel5 = callaza_l_sDecLicKey.Substring(iPosDelka, iDelka);
                                        callaza_l_sDecLicKey = callaza_l_sDecLicKey.Substring(iPosDelka + iDelka);
                                        iDelka = int.Parse(callaza_l_sDecLicKey.Substring(0, iPosDelka));
                                        sDel6 = callaza_l_sDecLicKey.Substring(iPosDelka, iDelka);
                                        callaza_l_sDecLicKey = callaza_l_sDecLicKey.Substring(iPosDelka + iDelka);
                                        iDelka = int.Parse(callaza_l_sDecLicKey.Substring(0, iPosDelka));
                                        sDel7 = callaza_l_sDecLicKey.Substring(iPosDelka, iDelka);
                                        callaza_l_sDecLicKey = callaza_l_sDecLicKey.Substring(iPosDelka + iDelka);

                                        byte[] callaza_l_arbDefaultMask = System.Text.Encoding.ASCII.GetBytes(callaza_i_clsAddSegm.CALLAZA_p_AddOnCode.Substring(0, 1) + callaza_i_clsAddSegm.CALLAZA_p_AddOnName + callaza_i_clsAddSegm.CALLAZA_p_AddOnCode.Substring(1, 1));
                                        string callaza_l_sHardwareHash;
                                        callaza_l_sHardwareHash = sDel1 + sDel2 + sDel3 + sDel4 + sDel5 + sDel6 + sDel7;
                                        CALLAZA_Hashing callaza_l_clsHash = new CALLAZA_Hashing(callaza_l_arbDefaultMask, System.Text.Encoding.ASCII);
                                        callaza_l_sNewRegHashFileMD5 = callaza_l_clsHash.CALLAZA_m_ComputeHash(callaza_l_sHardwareHash);

                                        // A mismatch is not an error; it only leaves the
                                        // registration unwritten.
                                        if (callaza_l_sNewRegHashFileMD5 == callaza_l_sNewRegHashFile)
                                        {
                                            callaza_l_bIsOldNewRegFile = true;
                                        }
                                    }
                                }
                                catch (Exception callaza_l_exError)
                                {
                                    callaza_l_bIsOldAddOn = false;
                                    callaza_a_sErrorMessage = callaza_l_exError.Message;
                                }
                            }
                        }
                    }
                }

                if (callaza_l_bIsOldAddOn)
                {
                    try
                    {
                        if (callaza_l_bIsOldNewRegFile)
                        {
                            callaza_i_clsAddSegm.CALLAZA_m_RegistryLicenceKeyDB2(callaza_l_sNewRegHashFileMD5);

                            callaza_i_clsAddSegm.CALLAZA_m_GetSboLicence(false, false);                              
                            callaza_i_clsAddSegm.CALLAZA_m_UseDemoSetting();
                        }
                    }
                    catch (Exception callaza_l_exError)
                    {
                        callaza_a_sErrorMessage = callaza_l_exError.Message;
                    }
                }
            }
            catch (Exception callaza_l_exError)
            {
                callaza_a_sErrorMessage = callaza_l_exError.Message;
            }
        }

    }
}
