/*
 * Builds the main add-on and the four segment add-ons it hosts. The constructor records segment
 * descriptors, creates the main CALLAZA_AddOn from "Main"-prefixed folder names, and copies its
 * currency, country and related settings into the base class. When CALLAZA_p_Action is "CONTINUE",
 * it creates the INTRASTAT, LEGVYKAZY, MAJETOK and BANKA add-ons, each rooted in its own subfolder
 * of the startup directory. Each one is registered under its code in the main add-on's
 * CALLAZA_p_Segments. The constructor then combines the segments' upgrade flags and either deletes
 * menu entries or reports an unfinished upgrade and opens CALLAZA_DBGENERX. The main add-on must
 * exist first, because each segment receives its CALLAZA_p_MainAddOn.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CALLAZA.AB1A
{
    public class CALLAZA_MainAddOn : CALLAZA.Base.MainAddOn.CALLAZA_MainAddOn
    {
        //-------------- triedne premenne ----------------

        //***** formulare ****
        private string callaza_i_sFormName = "CALLAZA_MainAddOn";

        //***** premenne ****
        private string callaza_i_sErrMsg = String.Empty;
        /// <summary>
        /// Passed unchanged to the main add-on and to every segment add-on.
        /// </summary>
        private string callaza_i_sConnectMode = "A"; //typ pripojenia do DB pri zaregistrovani DATA, "A"-automatic, "M"-manual
        private string callaza_i_sAddOnName = "AB1A";
        private string callaza_i_sAddOnCode = "AB";
        /// <summary>
        /// These names are static because the instance field initializers below can only refer to
        /// static members.
        /// </summary>
        private static string callaza_i_sMainDirectoryPrefix = "Main";
        private static string callaza_i_sMenu = "Menu";
        private static string callaza_i_sForms = "Forms";
        private static string callaza_i_sSqlSource = "SqlSource";
        private static string callaza_i_sImages = "Images";
        private static string callaza_i_sMessages = "Messages";
        private static string callaza_i_sSchema = "Schema";
        private static string callaza_i_sTemplates = "Templates";
        private static string callaza_i_sReports = "Reports";
        private static string callaza_i_sCodeList = "CodeList";
        /// <summary>
        /// The Rpt and Help folder names are passed only to segment add-ons; the main add-on gets
        /// "" in those argument positions.
        /// </summary>
        private static string callaza_i_sRpt = "Rpt";
        private static string callaza_i_sHelp = "Help";
        /// <summary>
        /// E.g. "MainMenu". The main add-on uses these prefixed folder names in the startup
        /// directory, while segments use the plain names inside their own subfolder.
        /// </summary>
        private string callaza_i_sMainMenu = callaza_i_sMainDirectoryPrefix + callaza_i_sMenu;
        private string callaza_i_sMainForms = callaza_i_sMainDirectoryPrefix + callaza_i_sForms;
        private string callaza_i_sMainSqlSource = callaza_i_sMainDirectoryPrefix + callaza_i_sSqlSource;
        private string callaza_i_sMainImages = callaza_i_sMainDirectoryPrefix + callaza_i_sImages;
        private string callaza_i_sMainMessages = callaza_i_sMainDirectoryPrefix + callaza_i_sMessages;
        private string callaza_i_sMainSchema = callaza_i_sMainDirectoryPrefix + callaza_i_sSchema;
        private string callaza_i_sMainTemplates = callaza_i_sMainDirectoryPrefix + callaza_i_sTemplates;
        private string callaza_i_sMainReports = callaza_i_sMainDirectoryPrefix + callaza_i_sReports;
        private string callaza_i_sMainCodeList = callaza_i_sMainDirectoryPrefix + callaza_i_sCodeList;
        /// <summary>
        /// Taken from the created main add-on; segments are built against it and registered in its
        /// CALLAZA_p_Segments.
        /// </summary>
        private CALLAZA.Base.MainAddOn.CALLAZA_MainAddOn callaza_i_clsMainAddOn;

        private CALLAZA_AddOn callaza_i_clsAddOn;

        /// <summary>
        /// One instance per segment code, set only when the action is "CONTINUE".
        /// </summary>
        private CALLAZA.INTRASTAT.CALLAZA_AddOn callaza_i_clsAddOn_IS;
        private CALLAZA.LEGVYKAZY.CALLAZA_AddOn callaza_i_clsAddOn_LV;
        private CALLAZA.MAJETOK.CALLAZA_AddOn callaza_i_clsAddOn_MJ;
        private CALLAZA.BANKA.CALLAZA_AddOn callaza_i_clsAddOn_KB;

        //-------------- konstruktor ---------------------
        public CALLAZA_MainAddOn()
        {
            // Mode and autocommit values passed to all four segments; the main add-on receives "M"
            // and 2 instead.
            const string C_PARAM_mode = "A";
            const int C_PARAM_autcommit = 1;

            // Root folder; each segment gets "<startup>\" plus its add-on name, e.g.
            // "<startup>\INTRASTAT".
            String callaza_l_sDirectory = Application.StartupPath; //adresar add-on-u
            String callaza_l_sDirectoryLongName = "";
            String callaza_l_sAddOnName = "";
            String callaza_l_sAddOnCode = "";
            string callaza_l_sAddOnLastChar = "";
            string callaza_l_sTableNamePrefix = "";

            //document ADD-ON
            //MJ - Majetok
            //KB - Banka
            //LV - Legvykazy
            //IS - Intrastat

            CALLAZA_p_SegmentsInfo.Add("1", "IS;INTRASTAT");
            // Each value is "code;name", numbered in the same order as the segments are created
            // below.
            CALLAZA_p_SegmentsInfo.Add("2", "LV;LEGVYKAZY");
            CALLAZA_p_SegmentsInfo.Add("3", "MJ;MAJETOK");
            CALLAZA_p_SegmentsInfo.Add("4", "KB;BANKA");

            // Set before the main add-on is created, because that constructor receives this
            // object.
            this.CALLAZA_p_AddOnCode = callaza_i_sAddOnCode;
            this.CALLAZA_p_AddOnName = callaza_i_sAddOnName;

            callaza_i_clsAddOn = new CALLAZA_AddOn(
                   "M", this, callaza_i_sAddOnName, "", callaza_i_sConnectMode, callaza_l_sDirectory,
                   callaza_i_sMainForms, callaza_i_sMainMenu, callaza_i_sMainCodeList, "",
                   callaza_i_sMainMessages, callaza_i_sMainReports, "", callaza_i_sMainSchema,
                   callaza_i_sMainSqlSource, callaza_i_sMainImages, callaza_i_sMainTemplates, "",
                   callaza_i_sAddOnCode, 2);

            // Copied after creation so these base-class settings match what the main add-on
            // resolved.
            callaza_i_clsMainAddOn = callaza_i_clsAddOn.CALLAZA_p_MainAddOn;
            this.CALLAZA_p_CLCEx = callaza_i_clsAddOn.CALLAZA_p_CLCEx;
            this.CALLAZA_p_CLCReq = callaza_i_clsAddOn.CALLAZA_p_CLCReq;
            this.CALLAZA_p_LocalCurrency = callaza_i_clsAddOn.CALLAZA_p_LocalCurrency;
            this.CALLAZA_p_HomeCountry = callaza_i_clsAddOn.CALLAZA_p_HomeCountry;
            this.CALLAZA_p_DirectRate = callaza_i_clsAddOn.CALLAZA_p_DirectRate;
            this.CALLAZA_p_Functionality88 = callaza_i_clsAddOn.CALLAZA_p_Functionality88;
            this.CALLAZA_p_SystemCurrency = callaza_i_clsAddOn.CALLAZA_p_SystemCurrency;
            // The action is read only after the main add-on has been created.
            if (CALLAZA_p_Action == "CONTINUE")
            {
                try
                {
                    // Freezes a form during segment creation; the finally block unfreezes it even
                    // if a segment constructor throws, and the exception still propagates.
                    CALLAZA_m_FreezeMenu(true);

                    callaza_l_sAddOnName = "INTRASTAT";
                    callaza_l_sAddOnCode = "IS";
                    callaza_l_sAddOnLastChar = "I";
                    callaza_l_sTableNamePrefix = "";
                    callaza_l_sDirectoryLongName = callaza_l_sDirectory + "\\" + callaza_l_sAddOnName;

                    // Arguments follow a fixed order: mode, main add-on, name, last character,
                    // connect mode, directory, folder names, table name prefix, code and
                    // autocommit.
                    callaza_i_clsAddOn_IS = new CALLAZA.INTRASTAT.CALLAZA_AddOn(
                        C_PARAM_mode, this.callaza_i_clsMainAddOn, callaza_l_sAddOnName, callaza_l_sAddOnLastChar, callaza_i_sConnectMode,
                        callaza_l_sDirectoryLongName, callaza_i_sForms, callaza_i_sMenu, callaza_i_sCodeList, callaza_i_sHelp, callaza_i_sMessages,
                        callaza_i_sReports, callaza_i_sRpt, callaza_i_sSchema, callaza_i_sSqlSource, callaza_i_sImages, callaza_i_sTemplates,
                        callaza_l_sTableNamePrefix, callaza_l_sAddOnCode, C_PARAM_autcommit);

                    // The list is created only once per code, so registering a code again appends
                    // to its list instead of throwing.
                    if (!callaza_i_clsMainAddOn.CALLAZA_p_Segments.ContainsKey(callaza_l_sAddOnCode))
                    {
                        callaza_i_clsMainAddOn.CALLAZA_p_Segments.Add(callaza_l_sAddOnCode, new List<CALLAZA.Base.MainAddOn.CALLAZA_Segment>());
                    }

                    // Links the segment code to its add-on instance; the upgrade check below reads
                    // the add-on through CALLAZA_p_Class.
                    CALLAZA.Base.MainAddOn.CALLAZA_Segment callaza_l_clsSegment = new CALLAZA.Base.MainAddOn.CALLAZA_Segment();
                    callaza_l_clsSegment.CALLAZA_p_Code = callaza_l_sAddOnCode;
                    callaza_l_clsSegment.CALLAZA_p_Class = callaza_i_clsAddOn_IS;
                    callaza_i_clsMainAddOn.CALLAZA_p_Segments[callaza_l_sAddOnCode].Add(callaza_l_clsSegment);


                    callaza_l_sAddOnName = "LEGVYKAZY";
                    callaza_l_sAddOnCode = "LV";
                    callaza_l_sAddOnLastChar = "V";
                    callaza_l_sTableNamePrefix = "";
                    callaza_l_sDirectoryLongName = callaza_l_sDirectory + "\\" + callaza_l_sAddOnName;

                    // Same create-and-register sequence as INTRASTAT, with the LEGVYKAZY name,
                    // code and folder.
                    callaza_i_clsAddOn_LV = new CALLAZA.LEGVYKAZY.CALLAZA_AddOn(
                        C_PARAM_mode, this.callaza_i_clsMainAddOn, callaza_l_sAddOnName, callaza_l_sAddOnLastChar, callaza_i_sConnectMode,
                        callaza_l_sDirectoryLongName, callaza_i_sForms, callaza_i_sMenu, callaza_i_sCodeList, callaza_i_sHelp, callaza_i_sMessages,
                        callaza_i_sReports, callaza_i_sRpt, callaza_i_sSchema, callaza_i_sSqlSource, callaza_i_sImages, callaza_i_sTemplates,
                        callaza_l_sTableNamePrefix, callaza_l_sAddOnCode, C_PARAM_autcommit);

                    if (!callaza_i_clsMainAddOn.CALLAZA_p_Segments.ContainsKey(callaza_l_sAddOnCode))
                    {
                        callaza_i_clsMainAddOn.CALLAZA_p_Segments.Add(callaza_l_sAddOnCode, new List<CALLAZA.Base.MainAddOn.CALLAZA_Segment>());
                    }

                    callaza_l_clsSegment = new CALLAZA.Base.MainAddOn.CALLAZA_Segment();
                    callaza_l_clsSegment.CALLAZA_p_Code = callaza_l_sAddOnCode;
                    callaza_l_clsSegment.CALLAZA_p_Class = callaza_i_clsAddOn_LV;
                    callaza_i_clsMainAddOn.CALLAZA_p_Segments[callaza_l_sAddOnCode].Add(callaza_l_clsSegment);

                    callaza_l_sAddOnName = "MAJETOK";
                    callaza_l_sAddOnCode = "MJ";
                    callaza_l_sAddOnLastChar = "M";
                    callaza_l_sTableNamePrefix = "";
                    callaza_l_sDirectoryLongName = callaza_l_sDirectory + "\\" + callaza_l_sAddOnName;

                    // Same sequence again for MAJETOK.
                    callaza_i_clsAddOn_MJ = new CALLAZA.MAJETOK.CALLAZA_AddOn(
                        C_PARAM_mode, this.callaza_i_clsMainAddOn, callaza_l_sAddOnName, callaza_l_sAddOnLastChar, callaza_i_sConnectMode,
                        callaza_l_sDirectoryLongName, callaza_i_sForms, callaza_i_sMenu, callaza_i_sCodeList, callaza_i_sHelp, callaza_i_sMessages,
                        callaza_i_sReports, callaza_i_sRpt, callaza_i_sSchema, callaza_i_sSqlSource, callaza_i_sImages, callaza_i_sTemplates,
                        callaza_l_sTableNamePrefix, callaza_l_sAddOnCode, C_PARAM_autcommit);

                    if (!callaza_i_clsMainAddOn.CALLAZA_p_Segments.ContainsKey(callaza_l_sAddOnCode))
                    {
                        callaza_i_clsMainAddOn.CALLAZA_p_Segments.Add(callaza_l_sAddOnCode, new List<CALLAZA.Base.MainAddOn.CALLAZA_Segment>());
                    }

                    callaza_l_clsSegment = new CALLAZA.Base.MainAddOn.CALLAZA_Segment();
                    callaza_l_clsSegment.CALLAZA_p_Code = callaza_l_sAddOnCode;
                    callaza_l_clsSegment.CALLAZA_p_Class = callaza_i_clsAddOn_MJ;
                    callaza_i_clsMainAddOn.CALLAZA_p_Segments[callaza_l_sAddOnCode].Add(callaza_l_clsSegment);

                    callaza_l_sAddOnName = "BANKA";
                    callaza_l_sAddOnCode = "KB";
                    callaza_l_sAddOnLastChar = "B";
                    // BANKA is the only segment given a non-empty table name prefix; the others
                    // pass "".
                    callaza_l_sTableNamePrefix = "WELRILIO_";
                    callaza_l_sDirectoryLongName = callaza_l_sDirectory + "\\" + callaza_l_sAddOnName;

                    callaza_i_clsAddOn_KB = new CALLAZA.BANKA.CALLAZA_AddOn(
                        C_PARAM_mode, this.callaza_i_clsMainAddOn, callaza_l_sAddOnName, callaza_l_sAddOnLastChar, callaza_i_sConnectMode,
                        callaza_l_sDirectoryLongName, callaza_i_sForms, callaza_i_sMenu, callaza_i_sCodeList, callaza_i_sHelp, callaza_i_sMessages,
                        callaza_i_sReports, callaza_i_sRpt, callaza_i_sSchema, callaza_i_sSqlSource, callaza_i_sImages, callaza_i_sTemplates,
                       callaza_l_sTableNamePrefix, callaza_l_sAddOnCode, C_PARAM_autcommit);

                    if (!callaza_i_clsMainAddOn.CALLAZA_p_Segments.ContainsKey(callaza_l_sAddOnCode))
                    {
                        callaza_i_clsMainAddOn.CALLAZA_p_Segments.Add(callaza_l_sAddOnCode, new List<CALLAZA.Base.MainAddOn.CALLAZA_Segment>());
                    }

                    callaza_l_clsSegment = new CALLAZA.Base.MainAddOn.CALLAZA_Segment();
                    callaza_l_clsSegment.CALLAZA_p_Code = callaza_l_sAddOnCode;
                    callaza_l_clsSegment.CALLAZA_p_Class = callaza_i_clsAddOn_KB;
                    callaza_i_clsMainAddOn.CALLAZA_p_Segments[callaza_l_sAddOnCode].Add(callaza_l_clsSegment);

                    // the segments' versions count as the upgrade wizard counts them
                    foreach (List<CALLAZA.Base.MainAddOn.CALLAZA_Segment> callaza_l_alSegment in callaza_i_clsMainAddOn.CALLAZA_p_Segments.Values)
                    {
                        // Both flags start from their current values. AllSegmentsUpgraded stays
                        // true only if every checked segment reports AllOK. UpgradeNotCompleted
                        // turns true if any segment was active but is not AllOK; e.g. IS OK and LV
                        // active but not OK gives false and true.
                        callaza_i_clsMainAddOn.CALLAZA_p_AllSegmentsUpgraded &= callaza_l_alSegment[0].CALLAZA_p_Class.CALLAZA_p_AddOnAllOK;
                        callaza_i_clsMainAddOn.CALLAZA_p_UpgradeNotCompleted |= callaza_l_alSegment[0].CALLAZA_p_Class.CALLAZA_p_AddOnWasActive && !callaza_l_alSegment[0].CALLAZA_p_Class.CALLAZA_p_AddOnAllOK;
                    }

                    if (callaza_i_clsMainAddOn.CALLAZA_p_AllSegmentsUpgraded)
                    {
                        // The menu prefix is built as prefix namespace + add-on code + "_", and
                        // the second argument is passed through as given.
                        callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_DeleteMenuItem(
                            callaza_i_clsAddOn.CALLAZA_p_PrefixNamespace + callaza_i_clsAddOn.CALLAZA_p_AddOnCode + "_",
                            "3328;43523;AddOnA;Aktualizacia;UpgradeN");
                    }
                    else if (callaza_i_clsMainAddOn.CALLAZA_p_UpgradeNotCompleted)
                    {
                        // Localized message with %par1% set to the add-on name; after the message
                        // box, CALLAZA_DBGENERX is opened with this object as parent. If neither
                        // flag is set, no action is taken.
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_sAddOnCode, callaza_i_sFormName, "CALLAZA_MainAddOn_01");
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_i_sAddOnName);
                        callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        callaza_i_clsAddOn.CALLAZA_m_CreateForm("CALLAZA_DBGENERX", this);
                    }
                }
                finally
                {
                    CALLAZA_m_FreezeMenu(false);
                }
            }
            else if (CALLAZA_p_Action == "EXIT")
            {
                // Ends the Windows Forms application; any other action value does nothing further
                // here.
                Application.Exit();
            }
        }
        /// <summary>
        /// Freezes or unfreezes the first form of type 169; unfreezing also calls Update so the
        /// form is redrawn.
        /// </summary>
        private void CALLAZA_m_FreezeMenu(bool bFreeze)
        {
            SAPbouiCOM.Form callaza_l_clsForm = this.callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.GetFormByTypeAndCount(169, 1);
            if (bFreeze)
            {
                callaza_l_clsForm.Freeze(bFreeze);
            }
            else
            {
                callaza_l_clsForm.Freeze(bFreeze);
                callaza_l_clsForm.Update();
            }

        }

    }
}
