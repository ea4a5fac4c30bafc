/*
 * Holds the state that the main add-on shares with its segments, kept as plain fields behind
 * get/set properties, with no logic of its own. The BANKA segment's constructor reads it: it
 * copies CALLAZA_p_CLCReq and CALLAZA_p_CLCEx into itself and checks CALLAZA_p_Action before it
 * registers menus, forms and events. CALLAZA_Segment pairs a segment code with the add-on object
 * that serves it, and lists of these are kept by key in CALLAZA_p_Segments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace CALLAZA.Base.MainAddOn
{
    /// <summary>
    /// Spoločný stav hlavného add-onu a jeho segmentov
    /// </summary>
    public class CALLAZA_MainAddOn
    {
        #region Premenné

        /// <summary>
        /// The SAP UI and DI API objects stay null until a caller assigns them; nothing here
        /// connects them.
        /// </summary>
        private SAPbouiCOM.Application callaza_i_sboApplication;
        private SAPbobsCOM.Company callaza_i_sboCompany;
        private string callaza_i_sAddOnCode = "";
        private string callaza_i_sAddOnName = "";
        private string callaza_i_sAddOnStartUpPath = "";
        /// <summary>
        /// Compared by segments with "CONTINUE"; under any other value, including the empty
        /// default, the BANKA segment loads no menus, forms or event handlers.
        /// </summary>
        private string callaza_i_sAction = "";
        /// <summary>
        /// Created once here and exposed only through a getter, so callers can change its contents
        /// but can never replace the table itself.
        /// </summary>
        private Hashtable callaza_i_htSegmentsInfo = new Hashtable();
        /// <summary>
        /// Each key maps to a list of segments, so one key can hold several CALLAZA_Segment
        /// entries; like the hashtable, only its contents are writable from outside.
        /// </summary>
        private Dictionary<string, List<CALLAZA_Segment>> callaza_i_dicSegments = new Dictionary<string, List<CALLAZA_Segment>>();
        /// <summary>
        /// These four flags start as false and change only through their setters.
        /// </summary>
        private bool callaza_i_bAllSegmentsUpgraded;
        private bool callaza_i_bUpgradeNotCompleted;
        private bool callaza_i_bAddOnAllOK;
        private bool callaza_i_bRestartRequired;
        /// <summary>
        /// Segments copy this value into their own CALLAZA_p_CLCReq, and the BANKA segment picks
        /// its required code-list version from the "clversion" rows whose mainclspec equals it.
        /// </summary>
        private string callaza_i_sCLCReq = "";
        private string callaza_i_sCLCEx = "";
        private string callaza_i_sLocalCurrency = "";
        private string callaza_i_sHomeCountry = "";
        private string callaza_i_sSystemCurrency = "";
        private bool callaza_i_bDirectRate;
        private bool callaza_i_bFunctionality88;
        /// <summary>
        /// The only string field that starts as something other than empty.
        /// </summary>
        private string callaza_i_sApplicationMode = "RELEASE";
        /// <summary>
        /// Null until a caller assigns a writer; this class never opens, flushes or closes it.
        /// </summary>
        private StreamWriter callaza_i_swLogDEBUGDF;
        private string callaza_i_sSchemaDirectoryPath = "";
        private string callaza_i_sImagesDirectoryPath = "";
        private string callaza_i_sReportsDirectoryPath = "";
        /// <summary>
        /// These three identifiers start empty and are filled only through their setters.
        /// </summary>
        private string callaza_i_sSBOInstallationNumber = "";
        private string callaza_i_sSBOSystemNumber = "";
        private string callaza_i_sSBOHardwareKeyNumber = "";

        #endregion

        public CALLAZA_MainAddOn()
        {
        }

        #region Vlastnosti

        public SAPbouiCOM.Application CALLAZA_p_Application { get { return callaza_i_sboApplication; } set { callaza_i_sboApplication = value; } }
        public SAPbobsCOM.Company CALLAZA_p_SboCompany { get { return callaza_i_sboCompany; } set { callaza_i_sboCompany = value; } }
        public string CALLAZA_p_AddOnCode { get { return callaza_i_sAddOnCode; } set { callaza_i_sAddOnCode = value; } }
        public string CALLAZA_p_AddOnName { get { return callaza_i_sAddOnName; } set { callaza_i_sAddOnName = value; } }
        public string CALLAZA_p_AddOnStartUpPath { get { return callaza_i_sAddOnStartUpPath; } set { callaza_i_sAddOnStartUpPath = value; } }
        public string CALLAZA_p_Action { get { return callaza_i_sAction; } set { callaza_i_sAction = value; } }
        /// <summary>
        /// No setter: the table created with the instance is the one every reader shares.
        /// </summary>
        public Hashtable CALLAZA_p_SegmentsInfo { get { return callaza_i_htSegmentsInfo; } }
        /// <summary>
        /// Only the contents of the dictionary can change: callers add or remove keys and list
        /// items, but the dictionary itself can't be swapped.
        /// </summary>
        public Dictionary<string, List<CALLAZA_Segment>> CALLAZA_p_Segments { get { return callaza_i_dicSegments; } }
        public bool CALLAZA_p_AllSegmentsUpgraded { get { return callaza_i_bAllSegmentsUpgraded; } set { callaza_i_bAllSegmentsUpgraded = value; } }
        public bool CALLAZA_p_UpgradeNotCompleted { get { return callaza_i_bUpgradeNotCompleted; } set { callaza_i_bUpgradeNotCompleted = value; } }
        public bool CALLAZA_p_AddOnAllOK { get { return callaza_i_bAddOnAllOK; } set { callaza_i_bAddOnAllOK = value; } }
        public bool CALLAZA_p_RestartRequired { get { return callaza_i_bRestartRequired; } set { callaza_i_bRestartRequired = value; } }
        public string CALLAZA_p_CLCReq { get { return callaza_i_sCLCReq; } set { callaza_i_sCLCReq = value; } }
        public string CALLAZA_p_CLCEx { get { return callaza_i_sCLCEx; } set { callaza_i_sCLCEx = value; } }
        public string CALLAZA_p_LocalCurrency { get { return callaza_i_sLocalCurrency; } set { callaza_i_sLocalCurrency = value; } }
        public string CALLAZA_p_HomeCountry { get { return callaza_i_sHomeCountry; } set { callaza_i_sHomeCountry = value; } }
        public string CALLAZA_p_SystemCurrency { get { return callaza_i_sSystemCurrency; } set { callaza_i_sSystemCurrency = value; } }
        public bool CALLAZA_p_DirectRate { get { return callaza_i_bDirectRate; } set { callaza_i_bDirectRate = value; } }
        public bool CALLAZA_p_Functionality88 { get { return callaza_i_bFunctionality88; } set { callaza_i_bFunctionality88 = value; } }
        public string CALLAZA_p_ApplicationMode { get { return callaza_i_sApplicationMode; } set { callaza_i_sApplicationMode = value; } }
        public StreamWriter CALLAZA_p_LogDEBUGDF { get { return callaza_i_swLogDEBUGDF; } set { callaza_i_swLogDEBUGDF = value; } }
        public string CALLAZA_p_SchemaDirectoryPath { get { return callaza_i_sSchemaDirectoryPath; } set { callaza_i_sSchemaDirectoryPath = value; } }
        public string CALLAZA_p_ImagesDirectoryPath { get { return callaza_i_sImagesDirectoryPath; } set { callaza_i_sImagesDirectoryPath = value; } }
        public string CALLAZA_p_ReportsDirectoryPath { get { return callaza_i_sReportsDirectoryPath; } set { callaza_i_sReportsDirectoryPath = value; } }
        public string CALLAZA_p_SBOInstallationNumber { get { return callaza_i_sSBOInstallationNumber; } set { callaza_i_sSBOInstallationNumber = value; } }
        public string CALLAZA_p_SBOSystemNumber { get { return callaza_i_sSBOSystemNumber; } set { callaza_i_sSBOSystemNumber = value; } }
        public string CALLAZA_p_SBOHardwareKeyNumber { get { return callaza_i_sSBOHardwareKeyNumber; } set { callaza_i_sSBOHardwareKeyNumber = value; } }

        #endregion
    }

    /// <summary>
    /// Segment hlavného add-onu (kód a jeho add-on)
    /// </summary>
    public class CALLAZA_Segment
    {
        private string callaza_i_sCode = "";
        /// <summary>
        /// Null until set through CALLAZA_p_Class; the code starts as an empty string.
        /// </summary>
        private CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_i_clsClass;

        public CALLAZA_Segment()
        {
        }

        public string CALLAZA_p_Code { get { return callaza_i_sCode; } set { callaza_i_sCode = value; } }
        public CALLAZA.Base.AddOn.CALLAZA_AddOn CALLAZA_p_Class { get { return callaza_i_clsClass; } set { callaza_i_clsClass = value; } }
    }
}
