/*
 * Provides the base class that each add-on segment derives from: it resolves resource folders,
 * builds settings table names, and connects to the running SAP client and its company, or takes
 * both from the shared CALLAZA_MainAddOn when the main code is not "M". Forms and menus come from
 * virtual loader hooks that subclasses override. They are kept in hashtables keyed by form UID and
 * menu UID, and the application, menu, item, form-data and right-click handlers route each event
 * through those keys. Licence data moves as three-digit length-prefixed field strings that are
 * encrypted into, or decrypted out of, the settings table and checked against a keyed hash. File,
 * folder and print dialogs can run on a separate STA thread and pass their inputs and results
 * through instance fields.
 */
using System;
using System.IO;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Xml;
using SAPbouiCOM;
using SAPbobsCOM;
using CALLAZA.Base.MainAddOn;
using CALLAZA.Base.BaseForm;
using CALLAZA.Base.Form;
using CALLAZA.Base.Menu;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.Hash;

namespace CALLAZA.Base.AddOn
{
    /// <summary>
    /// Základná trieda pre konkrétny segment
    /// </summary>
    public partial class CALLAZA_AddOn
    {
        #region Premenné

        /// <summary>
        /// Shared host object. The instance built with main code "M" writes the SAP application,
        /// company, schema, image and report paths and the SBO numbers into it. Every other
        /// instance reads those values back, so the "M" instance has to be constructed first.
        /// </summary>
        private CALLAZA_MainAddOn callaza_i_clsMainAddOn;
        private DataSet callaza_i_dsAddOn;
        private DataSet callaza_i_dsCompany;
        private DataSet callaza_i_dsSP;
        private DataSet callaza_i_dsOB;
        /// <summary>
        /// Set to true only by CALLAZA_m_VerifyLicences when some licence passes, or by callers
        /// through the setter. Nothing shown here sets it back to false.
        /// </summary>
        private bool callaza_i_bLicenceValid;
        /// <summary>
        /// Fixed to en-US in the constructor and put on the current thread before every parse. A
        /// value such as "1,234.50" therefore always reads as one thousand two hundred thirty-four
        /// and a half, whatever the user's regional settings.
        /// </summary>
        private CultureInfo callaza_i_ciCultureInfo;
        private string callaza_i_sUserName;
        private string callaza_i_sAddOnName;
        private string callaza_i_sAddOnOwner;
        private string callaza_i_sAddOnOldPath;
        private string callaza_i_sAddOnOldName;
        private string callaza_i_sAddOnVersion;
        private string callaza_i_sAddOnStartUpPath;
        /// <summary>
        /// Holds the type reported by the most recent status bar event; the handler overwrites it
        /// together with the message text.
        /// </summary>
        private BoStatusBarMessageType callaza_i_sboStatusBarMessageType;
        /// <summary>
        /// Log target used by the menu event handler only when the application mode is "DEBUGDF".
        /// It has to be assigned through CALLAZA_p_LogDEBUGDF before that mode is active, or the
        /// first menu click throws.
        /// </summary>
        private StreamWriter callaza_i_swLogDEBUGDF;
        /// <summary>
        /// Incremented before each form creation attempt. It is decremented again when creation
        /// throws or when a "CALLAZA_SAPFORM" loader returns null, so it counts only the attempts
        /// that produced a form.
        /// </summary>
        private long callaza_i_lFormCounter;
        /// <summary>
        /// Incremented on every CALLAZA_m_CreateMenu call, including failed ones. No code shown
        /// here decrements it.
        /// </summary>
        private long callaza_i_lMenuCounter;
        private string callaza_i_sAddOnCode;
        private string callaza_i_sAddOnPrefix;
        private string callaza_i_sCLCEx;
        private string callaza_i_sCLCReq;
        private bool callaza_i_bSecurity;
        /// <summary>
        /// Open add-on forms keyed by form UID. The item, form-data and right-click handlers look
        /// up their target here, and the item handler removes an entry once its form has closed.
        /// </summary>
        private Hashtable callaza_i_htFormsCollection;
        /// <summary>
        /// Menus keyed by CALLAZA_p_MenuUID. CALLAZA_m_CreateMenu uses Hashtable.Add, so adding a
        /// second menu with the same UID throws, and that exception ends in the method's message
        /// box.
        /// </summary>
        private Hashtable callaza_i_htMenuCollection;
        /// <summary>
        /// Per-user working copy of the form files, assigned only by
        /// CALLAZA_m_HandleUserForms(true). It stays null until that call, and every .srf lookup
        /// and position rewrite uses this folder, not the source folder.
        /// </summary>
        private string callaza_i_sFormsDirectoryPath;
        /// <summary>
        /// Relative forms folder. The constructor appends a language subfolder to it, and
        /// CALLAZA_m_LanguageChanged swaps that last segment, so its final segment is always a
        /// language code.
        /// </summary>
        private string callaza_i_sFormsDirectorySrc;
        private string callaza_i_sFormsDirectorySrcPath;
        private string callaza_i_sMenuDirectory;
        private string callaza_i_sMenuDirectoryPath;
        private string callaza_i_sCodeListDirectory;
        private string callaza_i_sCodeListDirectoryPath;
        private string callaza_i_sHelpDirectory;
        private string callaza_i_sHelpDirectoryPath;
        private string callaza_i_sMessagesDirectory;
        private string callaza_i_sMessagesDirectoryPath;
        private string callaza_i_sMessagesFileXML;
        private string callaza_i_sMessagesFileXSD;
        /// <summary>
        /// Output folder for reports, chosen by CALLAZA_m_HandleUserReports from a setting, the
        /// user profile or the source folder, in that order.
        /// </summary>
        private string callaza_i_sReportsDirectoryPath;
        private string callaza_i_sReportsDirectorySrc;
        private string callaza_i_sReportsDirectorySrcPath;
        /// <summary>
        /// Relative report template folder; like the forms folder it ends with a language subfolder
        /// added in the constructor.
        /// </summary>
        private string callaza_i_sRptDirectory;
        private string callaza_i_sRptDirectoryPath;
        private bool callaza_i_bRptSAPMenu;
        private string callaza_i_sSchemaDirectory;
        private string callaza_i_sSchemaDirectoryPath;
        private string callaza_i_sSqlSourceDirectory;
        private string callaza_i_sSqlSourceDirectoryPath;
        private string callaza_i_sImagesDirectory;
        private string callaza_i_sImagesDirectoryPath;
        private string callaza_i_sTemplatesDirectory;
        private string callaza_i_sTemplatesDirectoryPath;
        private string callaza_i_sCompanyFileVersion;
        private bool callaza_i_bTransactional;
        private bool callaza_i_sAddonVersionChanged;
        private string callaza_i_sCompanySPFileVersion;
        private string callaza_i_sCompanyOBFileVersion;
        private bool callaza_i_bCompanyTestOK;
        private bool callaza_i_bCompanySPTestOK;
        private bool callaza_i_bCompanyOBTestOK;
        private bool callaza_i_bCompanyCLTestOK;
        private bool callaza_i_bAddOnAllOK;
        private bool callaza_i_bAddOnWasAllOK;
        private bool callaza_i_bAddOnActive;
        private bool callaza_i_bAddOnWasActive;
        private bool callaza_i_bCLCTestOK;
        /// <summary>
        /// Encoding for the save dialog's writer. A null value makes StreamWriter use its default,
        /// which is UTF-8 without a byte order mark.
        /// </summary>
        private Encoding callaza_i_Encoding;
        private Environment.SpecialFolder callaza_i_enumFolderBrowserDialogRootFolder;
        private bool callaza_i_bRegisteredAppEvent;
        private bool callaza_i_bRegisteredMenuEvent;
        private bool callaza_i_bRegisteredItemEvent;
        private bool callaza_i_bRegisteredFormDataEvent;
        private bool callaza_i_bRegisteredRightClickEvent;
        private bool callaza_i_bRegisteredToolBarEventForSAPFORM;
        /// <summary>
        /// Form produced by the most recent CALLAZA_m_CreateForm or CALLAZA_m_GetCallazaForm call.
        /// Both methods return this field, not a local variable, so a nested creation overwrites
        /// it.
        /// </summary>
        private CALLAZA_Form callaza_i_clsForm;
        /// <summary>
        /// Form that received the most recent routed menu or item event. The menu handler passes
        /// toolbar and system menu commands to it.
        /// </summary>
        private CALLAZA_Form callaza_i_clsCurrentForm;
        /// <summary>
        /// Latest add-on form, that is, one that is held in the forms collection, as opposed to the
        /// single wrapper for SAP system forms.
        /// </summary>
        private CALLAZA_Form callaza_i_clsCurrentFormCALLAZA;
        /// <summary>
        /// One wrapper created under the name "CALLAZA_SAPFORM". It receives events for every SAP
        /// system form whose UID contains "F_", and every right-click on a form not held in the
        /// collection.
        /// </summary>
        private CALLAZA_Form callaza_i_clsCurrentFormSAP;
        private CALLAZA_Form callaza_i_FormTemporary;
        private CALLAZA_Menu callaza_i_clsMenu;
        private CALLAZA_Menu callaza_i_clsCurrentMenu;
        private CALLAZA_Bussiness callaza_i_clsBussiness;
        private SAPbouiCOM.Application callaza_i_sboApplication;
        private SAPbobsCOM.Company callaza_i_sboCompany;
        private SAPbouiCOM.Form callaza_i_sboFormTemporary;
        /// <summary>
        /// Project namespace string, readable and writable only through CALLAZA_p_ProjectNamespace.
        /// </summary>
        private string callaza_i_sProjectNamespace = "";
        private string callaza_i_sMainCode = "";
        private string callaza_i_sMessagesLng = "";
        /// <summary>
        /// Shared middle part of the common table names. With the "CALLAZA_" prefix it gives
        /// "CALLAZA_XXVER", "CALLAZA_XXSEGM" and "CALLAZA_XXNAS".
        /// </summary>
        private string callaza_i_sGlobalTablePrefix = "XX";
        private string callaza_i_sTableVERXX = "";
        private string callaza_i_sTableNASXX = "";
        private string callaza_i_sTableSEGMXX = "";
        private string callaza_i_sTableNASX = "";
        private Hashtable callaza_i_htSegmentsInfo = new Hashtable();
        /// <summary>
        /// Starts true; callers can change it only through CALLAZA_p_VerifyLicence.
        /// </summary>
        private bool callaza_i_bVerifyLicence = true;
        /// <summary>
        /// Used as the form key when localized error texts are looked up, and as the leading tag of
        /// the method-specific error boxes.
        /// </summary>
        private string callaza_i_sBaseFormName = "CALLAZA_AddOn";
        /// <summary>
        /// Accumulator for status bar text. The CALLAZA_p_Message setter appends and null clears
        /// it; CALLAZA_m_SetStatusBarMessage and CALLAZA_m_WinMessage show the text and then reset
        /// it to null.
        /// </summary>
        private string callaza_i_sMessage = "";
        /// <summary>
        /// Any value other than "RELEASE" makes CALLAZA_m_HandleUserForms(true) delete and recopy
        /// the user's form folder. The value "DEBUGDF" (compared in upper case) also turns on menu
        /// event logging.
        /// </summary>
        private string callaza_i_sApplicationMode = "RELEASE";
        /// <summary>
        /// Prefix for table names and for the user-table filter in CALLAZA_m_TestCompany. With its
        /// underscores removed, "CALLAZA_" becomes "CALLAZA", the top folder under the user
        /// profile.
        /// </summary>
        private string callaza_i_sPrefixNamespace = "CALLAZA_";
        private string callaza_i_sPrefixNamespace2 = "";
        /// <summary>
        /// Selects the middle part of the segment's own table names: 2 uses the add-on code, and
        /// any other value uses the add-on prefix.
        /// </summary>
        private int callaza_i_iTablePrefix = 1;
        private string callaza_i_sTableNAS = "";
        private string callaza_i_sTableMODUL = "";
        private string callaza_i_sTableVV = "";
        private string callaza_i_sConnectMode = "";
        private Hashtable callaza_i_htModuls = new Hashtable();
        private Hashtable callaza_i_htSubModuls = new Hashtable();
        private Hashtable callaza_i_htRpts = new Hashtable();
        private Hashtable callaza_i_htRptSAPMenus = new Hashtable();
        /// <summary>
        /// USERPROFILE value captured in the constructor, or "" when it is unset. An empty value
        /// makes forms and reports read straight from the install folders, with nothing copied.
        /// </summary>
        private string callaza_i_sUserProfileTemp = "";
        /// <summary>
        /// The seven licence fields, from here through the licence ICO, are serialized in one fixed
        /// order for encryption and concatenated in the same order for hashing. Parsers and writers
        /// must keep that order.
        /// </summary>
        private string callaza_i_sDFLicenceFrom = "";
        private string callaza_i_sDFLicenceTo = "";
        private string callaza_i_sSBOInstallationNumber = "";
        private string callaza_i_sSBOSystemNumber = "";
        private string callaza_i_sSBOHardwareKeyNumber = "";
        private string callaza_i_sDFLicenceACOD = "";
        private string callaza_i_sDFLicenceICO = "";
        /// <summary>
        /// Company identifier read from the SAP admin data by CALLAZA_m_GetSboLicence. It is
        /// matched against licence ICO values and is part of the per-company .lic file name.
        /// </summary>
        private string callaza_i_sCompanyICO = "";
        private string callaza_i_sFormSrfExtension = ".srf";
        private string callaza_i_sFormDataSourceExtension = "_ds.xml";
        private string callaza_i_sMenuExtension = ".xml";
        private string callaza_i_sCodeListUdfDirectoryPath = "";
        private string callaza_i_sCodeListExtension = ".xml";
        private string callaza_i_sHelpExtension = ".xml";
        private string callaza_i_sMessagesExtension = ".xml";
        private string callaza_i_sMessagesFile = "CALLAZA_Messages";
        private string callaza_i_sRptExtension = ".rpt";
        private string callaza_i_sSchemaExtension = ".xsd";
        private string callaza_i_sSqlSourceExtension = ".xml";
        private string callaza_i_sCompanyName = "";
        private string callaza_i_sCompanyCLVersionReq = "";
        private string callaza_i_sCompanyCLVersionEx = "";
        /// <summary>
        /// The dialog fields from here down carry inputs to, and results back from, a dialog that
        /// may run on another thread. A second dialog started before the first one returns would
        /// overwrite them.
        /// </summary>
        private string callaza_i_sOpenFileName = "";
        private string callaza_i_sOpenFileDialogInitialDirectory = "";
        private string callaza_i_sOpenFileDialogFilter = "";
        private string callaza_i_sSaveFileName = "";
        private string callaza_i_sSaveFileDialogInitialDirectory = "";
        private string callaza_i_sSaveFileDialogFilter = "";
        private string callaza_i_sStringToSave = "";
        private string callaza_i_sSelectedPath = "";
        private string callaza_i_sDescription = "";
        private string callaza_i_sPrinterName = "";
        /// <summary>
        /// Regional formats filled once by CALLAZA_m_HandleVseobecneNastavenia at the end of the
        /// constructor; only getters are exposed.
        /// </summary>
        private string callaza_i_sDateFormat = "";
        private string callaza_i_sDateSeparator = "";
        private string callaza_i_sTimeFormat = "";
        private string callaza_i_sThousandSeparator = "";
        private string callaza_i_sDecimalSeparator = "";
        /// <summary>
        /// Step size and minimum spacing, in pixels, for cascading new forms. A candidate position
        /// closer than 32 pixels on both axes to an open form counts as occupied.
        /// </summary>
        private int callaza_i_iOffsetPosX = 32;
        private int callaza_i_iOffsetPosY = 32;

        #endregion

        //Konštruktor
        public CALLAZA_AddOn(string callaza_a_sMainCode, CALLAZA_MainAddOn callaza_a_clsMainAddOn, string callaza_a_sAddOnName, string callaza_a_sAddOnPrefix, string callaza_a_sConnectMode, string callaza_a_sApplicationStartUpPath, string callaza_a_sFormsDirectory,
                         string callaza_a_sMenuDirectory, string callaza_a_sCodeListDirectory, string callaza_a_sHelpDirectory, string callaza_a_sMessagesDirectory, string callaza_a_sReportsDirectory, string callaza_a_sRptDirectory,
                         string callaza_a_sSchemaDirectory, string callaza_a_sSqlSourceDirectory, string callaza_a_sImagesDirectory, string callaza_a_sTemplatesDirectory, string callaza_a_sPrefixNamespace2, string callaza_a_sAddOnCode, int callaza_a_iTablePrefix)
        {
            // Arguments are stored before anything else because every path and table name below is
            // built from them. Main code "M" marks the instance that connects to SAP itself; any
            // other code borrows the connection already published on the main add-on.
            callaza_i_sMainCode = callaza_a_sMainCode;
            callaza_i_clsMainAddOn = callaza_a_clsMainAddOn;
            callaza_i_sConnectMode = callaza_a_sConnectMode;

            // When the main code is "M" the prefix is assigned here and again just below, so both
            // branches end with the same value.
            if (callaza_i_sMainCode == "M")
            {
                callaza_i_sAddOnPrefix = callaza_a_sAddOnPrefix;
            }
            
            callaza_i_sAddOnName = callaza_a_sAddOnName;
            callaza_i_sAddOnCode = callaza_a_sAddOnCode;
            callaza_i_sAddOnPrefix = callaza_a_sAddOnPrefix;
            // A trailing backslash is added once, so each directory path below is the start-up
            // path, then the directory name, then a backslash: "C:\App" and "Menu" give
            // "C:\App\Menu\".
            callaza_i_sAddOnStartUpPath = callaza_a_sApplicationStartUpPath + "\\";
            callaza_i_sFormsDirectorySrc = callaza_a_sFormsDirectory;
            callaza_i_sMenuDirectory = callaza_a_sMenuDirectory;
            callaza_i_sCodeListDirectory = callaza_a_sCodeListDirectory;
            callaza_i_sHelpDirectory = callaza_a_sHelpDirectory;
            callaza_i_sMessagesDirectory = callaza_a_sMessagesDirectory;
            callaza_i_sReportsDirectorySrc = callaza_a_sReportsDirectory;
            callaza_i_sRptDirectory = callaza_a_sRptDirectory;
            callaza_i_sSchemaDirectory = callaza_a_sSchemaDirectory;
            callaza_i_sSqlSourceDirectory = callaza_a_sSqlSourceDirectory;
            callaza_i_sImagesDirectory = callaza_a_sImagesDirectory;
            callaza_i_sTemplatesDirectory = callaza_a_sTemplatesDirectory;
            callaza_i_sPrefixNamespace2 = callaza_a_sPrefixNamespace2;
            callaza_i_iTablePrefix = callaza_a_iTablePrefix;

            // An empty directory name leaves its path field null, because these fields have no
            // initializer. Only the Udf code list path starts as "".
            if (callaza_i_sMenuDirectory != "")
                callaza_i_sMenuDirectoryPath = callaza_i_sAddOnStartUpPath + callaza_i_sMenuDirectory + "\\";

            if (callaza_i_sCodeListDirectory != "")
            {
                callaza_i_sCodeListDirectoryPath = callaza_i_sAddOnStartUpPath + callaza_i_sCodeListDirectory + "\\";
                // The user-defined code lists live in a fixed "Udf" subfolder below the code list
                // folder.
                callaza_i_sCodeListUdfDirectoryPath = callaza_i_sCodeListDirectoryPath + "Udf\\";
            }

            if (callaza_i_sHelpDirectory != "")
                callaza_i_sHelpDirectoryPath = callaza_i_sAddOnStartUpPath + callaza_i_sHelpDirectory + "\\";

            if (callaza_i_sMessagesDirectory != "")
                callaza_i_sMessagesDirectoryPath = callaza_i_sAddOnStartUpPath + callaza_i_sMessagesDirectory + "\\";

            if (callaza_i_sRptDirectory != "")
                callaza_i_sRptDirectoryPath = callaza_i_sAddOnStartUpPath + callaza_i_sRptDirectory + "\\";

            if (callaza_i_sSchemaDirectory != "")
                callaza_i_sSchemaDirectoryPath = callaza_i_sAddOnStartUpPath + callaza_i_sSchemaDirectory + "\\";

            if (callaza_i_sSqlSourceDirectory != "")
                callaza_i_sSqlSourceDirectoryPath = callaza_i_sAddOnStartUpPath + callaza_i_sSqlSourceDirectory + "\\";

            if (callaza_i_sImagesDirectory != "")
                callaza_i_sImagesDirectoryPath = callaza_i_sAddOnStartUpPath + callaza_i_sImagesDirectory + "\\";

            if (callaza_i_sTemplatesDirectory != "")
                callaza_i_sTemplatesDirectoryPath = callaza_i_sAddOnStartUpPath + callaza_i_sTemplatesDirectory + "\\";


            // Any failure from here on releases the menu and the SAP application in the catch
            // below and is then rethrown, so a half-built instance is never returned to the
            // caller.
            try
            {
                //Nastavenie kultúry pre daný add-on
                callaza_i_ciCultureInfo = new CultureInfo("en-US");

                //Inicializácia kolekcie pre všetky formy add-onu
                callaza_i_htFormsCollection = new Hashtable();

                //Inicializácia kolekcie pre všetky menu add-onu
                callaza_i_htMenuCollection = new Hashtable();

                //Nastavenie defaultnou hodnoty počítadla pre formy
                callaza_i_lFormCounter = 0;

                //Nastavenie defaultnou hodnoty počítadla pre menu
                callaza_i_lMenuCounter = 0;

                // The common table names ignore the segment. For example "CALLAZA_" + "XX" + "VER"
                // gives "CALLAZA_XXVER" for every instance.
                callaza_i_sTableVERXX = callaza_i_sPrefixNamespace + callaza_i_sGlobalTablePrefix + "VER";
                callaza_i_sTableSEGMXX = callaza_i_sPrefixNamespace + callaza_i_sGlobalTablePrefix + "SEGM";
                callaza_i_sTableNASXX = callaza_i_sPrefixNamespace + callaza_i_sGlobalTablePrefix + "NAS";
                // Built from the main add-on's code, not this segment's, so all segments point at
                // the same settings table.
                callaza_i_sTableNASX = callaza_i_sPrefixNamespace + callaza_i_clsMainAddOn.CALLAZA_p_AddOnCode + "NAS";

                // A second namespace, when given, replaces "CALLAZA_" in the segment's own table
                // names. For example, second namespace "AB_", code "Q1", prefix "QQ" and table
                // prefix 2 give "AB_Q1NAS", while table prefix 1 gives "AB_QQNAS".
                if (callaza_i_sPrefixNamespace2 != "")
                {
                    callaza_i_sTableNAS = callaza_i_sPrefixNamespace2 + (callaza_i_iTablePrefix == 2 ? callaza_i_sAddOnCode : callaza_i_sAddOnPrefix) + "NAS";
                    callaza_i_sTableMODUL = callaza_i_sPrefixNamespace2 + (callaza_i_iTablePrefix == 2 ? callaza_i_sAddOnCode : callaza_i_sAddOnPrefix) + "MODUL";
                    callaza_i_sTableVV = callaza_i_sPrefixNamespace2 + (callaza_i_iTablePrefix == 2 ? callaza_i_sAddOnCode : callaza_i_sAddOnPrefix) + "VV";
                }
                else
                {
                    callaza_i_sTableNAS = callaza_i_sPrefixNamespace + (callaza_i_iTablePrefix == 2 ? callaza_i_sAddOnCode : callaza_i_sAddOnPrefix) + "NAS";
                    callaza_i_sTableMODUL = callaza_i_sPrefixNamespace + (callaza_i_iTablePrefix == 2 ? callaza_i_sAddOnCode : callaza_i_sAddOnPrefix) + "MODUL";
                    callaza_i_sTableVV = callaza_i_sPrefixNamespace + (callaza_i_iTablePrefix == 2 ? callaza_i_sAddOnCode : callaza_i_sAddOnPrefix) + "VV";
                }


                //Získanie aplikácie SAP
                if (callaza_i_sMainCode == "M")
                {
                    // Only the "M" instance connects to the running client; it then publishes the
                    // application so later segments can reuse it in the else branch.
                    CALLAZA_m_GetSapApplication(out callaza_i_sboApplication);
                    callaza_i_clsMainAddOn.CALLAZA_p_Application = callaza_i_sboApplication;
                }
                else
                {
                    // A segment built before the main instance has published the application finds
                    // null here, and the next line then throws into the catch.
                    callaza_i_sboApplication = callaza_i_clsMainAddOn.CALLAZA_p_Application;
                }

                // The company name comes from the UI application, before any company connection is
                // made below.
                callaza_i_sCompanyName = callaza_i_sboApplication.Company.Name;


                //Nastavenie jazyka správ
                CALLAZA_m_SetMessagesLng();


                //Pripojenie pomocnej triedy "Bussiness"
                callaza_i_clsBussiness = new CALLAZA_Bussiness(this);


                // Both message file paths are assigned before CALLAZA_Lang.CALLAZA_m_Initialize
                // receives this instance, which exposes them through CALLAZA_p_MessagesFileXML and
                // CALLAZA_p_MessagesFileXSD.
                callaza_i_sMessagesFileXML = callaza_i_sMessagesDirectoryPath + callaza_i_sMessagesFile + callaza_i_sMessagesExtension;
                callaza_i_sMessagesFileXSD = callaza_i_sSchemaDirectoryPath + callaza_i_sMessagesFile + callaza_i_sSchemaExtension;
                // The language code is set earlier in the constructor, before this initialization,
                // and CALLAZA_m_SetLanguageSpec runs right after it.
                CALLAZA_Lang.CALLAZA_m_Initialize(this);
                CALLAZA_Lang.CALLAZA_m_SetLanguageSpec();


                // The report template folder gets the language code from CALLAZA_Lang as a
                // subfolder, for example "Rpt" becomes "Rpt\" plus the code.
                // CALLAZA_m_LanguageChanged later replaces only that last segment.
                callaza_i_sRptDirectory = callaza_i_sRptDirectory + "\\" + CALLAZA_Lang.CALLAZA_p_MessagesLng;
                callaza_i_sRptDirectoryPath = callaza_i_sAddOnStartUpPath + callaza_i_sRptDirectory + "\\";

                // The "M" instance runs CALLAZA_m_CompanyTestConnectivity, which retries the
                // company connection several times before giving up.
                if (callaza_i_sMainCode == "M")
                {
                    //Otestovanie spojenia na pracovnú spolonosť
                    CALLAZA_m_CompanyTestConnectivity();
                    // Publishing the company and folder paths here lets segments built later read
                    // them instead of connecting again.
                    callaza_i_clsMainAddOn.CALLAZA_p_SboCompany = callaza_i_sboCompany;
                    callaza_i_clsMainAddOn.CALLAZA_p_SchemaDirectoryPath = callaza_i_sSchemaDirectoryPath;
                    callaza_i_clsMainAddOn.CALLAZA_p_ImagesDirectoryPath = callaza_i_sImagesDirectoryPath;
                }
                else
                {
                    // Segments reuse the main add-on's company object, so they share its session.
                    callaza_i_sboCompany = callaza_i_clsMainAddOn.CALLAZA_p_SboCompany;
                }


                // The profile path has to be known before CALLAZA_m_HandleUserReports below, and
                // before CALLAZA_m_HandleUserForms builds the per-user form folder.
                callaza_i_sUserProfileTemp = CALLAZA_m_GetTempVariable();

                // Forms are looked up in a language subfolder of the forms directory, the same way
                // as report templates.
                callaza_i_sFormsDirectorySrc = callaza_i_sFormsDirectorySrc + "\\" + CALLAZA_Lang.CALLAZA_p_MessagesLng;
                callaza_i_sFormsDirectorySrcPath = callaza_i_sAddOnStartUpPath + callaza_i_sFormsDirectorySrc + "\\";
                callaza_i_sReportsDirectorySrcPath = callaza_i_sAddOnStartUpPath + callaza_i_sReportsDirectorySrc + "\\";

                // Needs CALLAZA_p_Bussiness, to read the output folder setting, and the user
                // profile path, so it must stay after both are initialized.
                CALLAZA_m_HandleUserReports();

                if (callaza_i_sMainCode == "M")
                {
                    // Only the main instance publishes its report output folder; segments keep
                    // their own value.
                    callaza_i_clsMainAddOn.CALLAZA_p_ReportsDirectoryPath = callaza_i_sReportsDirectoryPath;
                }

                //Získanie a nastavenie literálov
                CALLAZA_m_GetSboLicence(callaza_i_sMainCode == "M", false);

                //Vseobecne nastavenia
                CALLAZA_m_HandleVseobecneNastavenia();

            }
            catch (System.Exception clsErr)
            {
                // Removes any menu already loaded and releases the COM application.
                // CALLAZA_m_DeleteMenu does nothing when no menu exists and shows its own errors
                // instead of throwing, so it cannot hide the original exception.
                CALLAZA_m_DeleteMenu();

                if (callaza_i_sboApplication != null)
                {
                    Marshal.ReleaseComObject(callaza_i_sboApplication);
                    callaza_i_sboApplication = null;
                }

                // The error is shown to the user and then rethrown, so the caller's construction
                // fails as well.
                System.Windows.Forms.MessageBox.Show(clsErr.Message);
                throw clsErr;
            }
        }

        #region pomocne

        /// <summary>
        /// Maps the SAP UI language to the short message code: Slovak gives "SK", Czech gives "CZ",
        /// and every other language falls back to "EN".
        /// </summary>
        private void CALLAZA_m_SetMessagesLng()
        {
            SAPbouiCOM.BoLanguages callaza_eLang = callaza_i_sboApplication.Language;

            switch (callaza_eLang)
            {
                case (SAPbouiCOM.BoLanguages.ln_Slovak_Sk):
                    callaza_i_sMessagesLng = "SK";
                    break;
                case (SAPbouiCOM.BoLanguages.ln_Czech_Cz):
                    callaza_i_sMessagesLng = "CZ";
                    break;
                default:
                    callaza_i_sMessagesLng = "EN";
                    break;
            }
        }

        #endregion


        #region Parametre


        //Metódy na čítanie/zapisovanie parametrov


        //Segment Info
        public Hashtable CALLAZA_p_SegmentsInfo
        {
            get { return callaza_i_htSegmentsInfo; }
            set { callaza_i_htSegmentsInfo = value; }
        }


        //Navrhovaný DataSet pre daný AddOn
        public DataSet CALLAZA_p_AddOnDataset
        {
            get { return callaza_i_dsAddOn; }
            set { callaza_i_dsAddOn = value; }
        }

        //Navrhovaný DataSet pre pracovnú spoločnosť
        public DataSet CALLAZA_p_CompanyDataset
        {
            get { return callaza_i_dsCompany; }
            set { callaza_i_dsCompany = value; }
        }


        //Navrhovaný DataSet pre pracovnú spoločnosť - databázové objekty
        public DataSet CALLAZA_p_SPDataset
        {
            get { return callaza_i_dsSP; }
            set { callaza_i_dsSP = value; }
        }


        //Navrhovaný DataSet pre pracovnú spoločnosť - používateľské polia
        public DataSet CALLAZA_p_OBDataset
        {
            get { return callaza_i_dsOB; }
            set { callaza_i_dsOB = value; }
        }


        //Literály správ
        public string CALLAZA_p_MessagesLng
        {
            get { return callaza_i_sMessagesLng; }
        }


        //Globálny kód databázovej tabuľky
        public string CALLAZA_p_GlobalTablePrefix
        {
            get { return callaza_i_sGlobalTablePrefix; }
        }


        //Tabuľka verzií add-onu pre pracovnú spoločnosť
        public string CALLAZA_p_TableVERXX
        {
            get { return callaza_i_sTableVERXX; }
        }


        //Tabuľka segmentov pre pracovnú spoločnosť
        public string CALLAZA_p_TableSEGMXX
        {
            get { return callaza_i_sTableSEGMXX; }
        }


        //Názov tabuľky všeobecných nasatvení add-onu pre pracovnú spoločnosť
        public string CALLAZA_p_TableNASXX
        {
            get { return callaza_i_sTableNASXX; }
        }


        //Názov tabuľky nasatvení add-onu pre pracovnú spoločnosť
        public string CALLAZA_p_TableNASX
        {
            get { return callaza_i_sTableNASX; }
        }


        //Namespace projektu
        public string CALLAZA_p_ProjectNamespace
        {
            get { return callaza_i_sProjectNamespace; }
            set { callaza_i_sProjectNamespace = value; }
        }


        //Trieda nadradeného add-onu
        public CALLAZA_MainAddOn CALLAZA_p_MainAddOn
        {
            get { return callaza_i_clsMainAddOn; }
        }


        /// <summary>
        /// Majiteľ - ten čo kúpil
        /// </summary>
        public string CALLAZA_p_AddOnOwner
        {
            get { return callaza_i_sAddOnOwner; }
            set { callaza_i_sAddOnOwner = value; }
        }

        /// <summary>
        /// Preklasifikácia - stará cesta
        /// </summary>
        public string CALLAZA_p_AddOnOldPath
        {
            get { return callaza_i_sAddOnOldPath; }
            set { callaza_i_sAddOnOldPath = value; }
        }

        /// <summary>
        /// Preklasifikácia - starý názov
        /// </summary>
        public string CALLAZA_p_AddOnOldName
        {
            get { return callaza_i_sAddOnOldName; }
            set { callaza_i_sAddOnOldName = value; }
        }

        /// <summary>
        /// Verzia
        /// </summary>
        public string CALLAZA_p_AddOnVersion
        {
            get { return callaza_i_sAddOnVersion; }
            set { callaza_i_sAddOnVersion = value; }
        }

        /// <summary>
        /// Používateľské meno
        /// </summary>
        public string CALLAZA_p_UserName
        {
            get { return callaza_i_sUserName; }
            set { callaza_i_sUserName = value; }
        }

        /// <summary>
        /// Názov add-onu
        /// </summary>
        public string CALLAZA_p_AddOnName
        {
            get { return callaza_i_sAddOnName; }
        }

        /// <summary>
        /// Aktuálny adresár
        /// </summary>
        public string CALLAZA_p_AddOnStartUpPath
        {
            get { return callaza_i_sAddOnStartUpPath; }
        }

        /// <summary>
        /// Kód add-onu
        /// </summary>
        public string CALLAZA_p_AddOnCode
        {
            get { return callaza_i_sAddOnCode; }
            set { callaza_i_sAddOnCode = value; }
        }

        /// <summary>
        /// Prefix add-onu
        /// </summary>
        public string CALLAZA_p_AddOnPrefix
        {
            get { return callaza_i_sAddOnPrefix; }
            set { callaza_i_sAddOnPrefix = value; }
        }

        /// <summary>
        /// Nekompatibilná verzia DLL so SAP
        /// </summary>
        public string CALLAZA_p_CLCEx
        {
            get { return callaza_i_sCLCEx; }
            set { callaza_i_sCLCEx = value; }
        }

        /// <summary>
        /// Požadovaná verzia DLL so SAP
        /// </summary>
        public string CALLAZA_p_CLCReq
        {
            get { return callaza_i_sCLCReq; }
            set { callaza_i_sCLCReq = value; }
        }

        /// <summary>
        /// Prefix pre objekty, čo sa týka add-onu
        /// </summary>
        public string CALLAZA_p_PrefixNamespace
        {
            get { return callaza_i_sPrefixNamespace; }
        }

        /// <summary>
        /// Prefix pre objekty, čo sa týka hlavnej a doplnkových aplikácií
        /// </summary>
        public string CALLAZA_p_PrefixNamespace2
        {
            get { return callaza_i_sPrefixNamespace2; }
        }

        /// <summary>
        /// Prefix pre tabuľky
        /// </summary>
        public int CALLAZA_p_TablePrefix
        {
            get { return callaza_i_iTablePrefix; }
        }

        /// <summary>
        /// Tabuľka nastavenie
        /// </summary>
        public string CALLAZA_p_TableNAS
        {
            get { return callaza_i_sTableNAS; }
        }

        /// <summary>
        /// Tabuľka moduly
        /// </summary>
        public string CALLAZA_p_TableMODUL
        {
            get { return callaza_i_sTableMODUL; }
        }

        /// <summary>
        /// Tabuľka verzií add-onu
        /// </summary>
        public string CALLAZA_p_TableVV
        {
            get { return callaza_i_sTableVV; }
        }

        /// <summary>
        /// Přehled použitých modulů XDF
        /// </summary>
        public Hashtable CALLAZA_p_Moduls
        {
            get { return callaza_i_htModuls; }
            set { callaza_i_htModuls = value; }
        }

        /// <summary>
        /// Přehled použitých submodulů XDF
        /// </summary>
        public Hashtable CALLAZA_p_SubModuls
        {
            get { return callaza_i_htSubModuls; }
            set { callaza_i_htSubModuls = value; }
        }

        /// <summary>
        /// Přehled použitých reportů
        /// </summary>
        public Hashtable CALLAZA_p_Rpts
        {
            get { return callaza_i_htRpts; }
            set { callaza_i_htRpts = value; }
        }

        /// <summary>
        /// Přehled použitých reportů v SAP menu
        /// </summary>
        public Hashtable CALLAZA_p_RptSAPMenus
        {
            get { return callaza_i_htRptSAPMenus; }
            set { callaza_i_htRptSAPMenus = value; }
        }
        /// <summary>
        /// Platnosť licencie add-onu - True | False
        /// </summary>
        public bool CALLAZA_p_LicenceValid
        {
            get { return callaza_i_bLicenceValid; }
            set { callaza_i_bLicenceValid = value; }
        }

        /// <summary>
        /// Platnost licenci Demo verze
        /// </summary>
        public bool CALLAZA_p_VerifyLicence
        {
            get { return callaza_i_bVerifyLicence; }
            set { callaza_i_bVerifyLicence = value; }
        }


        /// <summary>
        /// Správy - Property Set, Property Get
        /// </summary>
        public string CALLAZA_p_Message
        {
            // Reading returns the accumulated text, which is null right after it has been shown.
            get { return callaza_i_sMessage; }
            // Writing null clears the text; any other value is appended. Setting "A" and then "B"
            // leaves "AB" until a status bar or window message method shows it and resets it to
            // null.
            set
            {
                if (value == null)
                {
                    callaza_i_sMessage = value;
                }
                else
                {
                    callaza_i_sMessage += value;
                }
            }
        }

        /// <summary>
        /// Typ správy - klient alebo série
        /// </summary>
        public BoStatusBarMessageType CALLAZA_p_StatusBarMessageType
        {
            get { return callaza_i_sboStatusBarMessageType; }
        }

        /// <summary>
        /// Mód administrácie add-onu
        /// </summary>
        public string CALLAZA_p_ApplicationMode
        {
            get { return callaza_i_sApplicationMode; }
            set { callaza_i_sApplicationMode = value; }
        }

        /// <summary>
        /// Must hold an open writer whenever the application mode is "DEBUGDF", because the menu
        /// handler writes and flushes a line through it on every menu event.
        /// </summary>
        public StreamWriter CALLAZA_p_LogDEBUGDF
        {
            get { return callaza_i_swLogDEBUGDF; }
            set { callaza_i_swLogDEBUGDF = value; }
        }

        public bool CALLAZA_p_Sec
        {
            get { return callaza_i_bSecurity; }
            set { callaza_i_bSecurity = value; }
        }

        /// <summary>
        /// Adresár formulárov add-onu
        /// </summary>
        public string CALLAZA_p_FormsDirectoryPath
        {
            get { return callaza_i_sFormsDirectoryPath; }
        }

        /// <summary>
        /// Prípona SAP formulárov
        /// </summary>
        public string CALLAZA_p_FormSrfExtension
        {
            get { return callaza_i_sFormSrfExtension; }
        }

        /// <summary>
        /// Prípona XML formulárov
        /// </summary>
        public string CALLAZA_p_FormDataSourceExtension
        {
            get { return callaza_i_sFormDataSourceExtension; }

        }

        /// <summary>
        /// Nahromadďovacia kolekcia pre otvorené formuláre
        /// </summary>
        public Hashtable CALLAZA_p_FormsCollection
        {
            // Exposes the live collection. Callers that add forms must use the form UID as key,
            // because every event handler looks forms up by that UID.
            get { return callaza_i_htFormsCollection; }
        }

        /// <summary>
        /// Pocitadlo otvorených formulárov
        /// </summary>
        public long CALLAZA_p_FormCounter
        {
            // Read-only view of the creation counter, which CALLAZA_m_CreateForm raises before
            // each attempt and lowers when an attempt fails.
            get { return callaza_i_lFormCounter; }
        }

        /// <summary>
        /// Trieda formulára
        /// </summary>
        public CALLAZA_Form CALLAZA_p_Form
        {
            get { return callaza_i_clsForm; }
            set { callaza_i_clsForm = value; }
        }

        /// <summary>
        /// Trieda aktuálneho formulára
        /// </summary>
        public CALLAZA_Form CALLAZA_p_CurrentForm
        {
            get { return callaza_i_clsCurrentForm; }
            set { callaza_i_clsCurrentForm = value; }
        }

        /// <summary>
        ///  Trieda pomocného formulára
        /// </summary>
        public CALLAZA_Form CALLAZA_p_FormTemporary
        {
            get { return callaza_i_FormTemporary; }
            set { callaza_i_FormTemporary = value; }
        }

        /// <summary>
        /// Adresár menu definícií add-onu
        /// </summary>
        public string CALLAZA_p_MenuDirectory
        {
            get { return callaza_i_sMenuDirectory; }
        }

        /// <summary>
        /// Adresár menu definícií add-onu
        /// </summary>
        public string CALLAZA_p_MenuDirectoryPath
        {
            get { return callaza_i_sMenuDirectoryPath; }
        }

        /// <summary>
        /// Prípona menu
        /// </summary>
        public string CALLAZA_p_MenuExtension
        {
            get { return callaza_i_sMenuExtension; }
        }

        /// <summary>
        /// Nahromadďovacia kolekcia pre menu add-onu
        /// </summary>
        public Hashtable CALLAZA_p_MenuCollection
        {
            get { return callaza_i_htMenuCollection; }
        }

        /// <summary>
        /// Pocitadlo menu add-onu
        /// </summary>
        public long CALLAZA_p_MenuCounter
        {
            get { return callaza_i_lMenuCounter; }
        }

        /// <summary>
        /// Trieda menu
        /// </summary>
        public CALLAZA_Menu CALLAZA_p_Menu
        {
            get { return callaza_i_clsMenu; }
            set { callaza_i_clsMenu = value; }
        }

        /// <summary>
        /// Trieda aktuálneho menu
        /// </summary>
        public CALLAZA_Menu CALLAZA_p_CurrentMenu
        {
            get { return callaza_i_clsCurrentMenu; }
        }

        /// <summary>
        /// Pomocná trieda "Bussiness"
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsBussiness; }
        }

        /// <summary>
        /// Príznak či sa zmenila verzia add-onu
        /// </summary>
        public bool CALLAZA_p_AddonVersionChanged
        {
            get { return callaza_i_sAddonVersionChanged; }
            set { callaza_i_sAddonVersionChanged = value; }
        }

        /// <summary>
        /// Aktuálna verzia na pracovnej spoločnosti add-onu
        /// </summary>
        public string CALLAZA_p_CompanyFileVersion
        {
            get { return callaza_i_sCompanyFileVersion; }
            set { callaza_i_sCompanyFileVersion = value; }
        }

        /// <summary>
        /// Aktuálna verzia na pracovnej spoločnosti add-onu - databázové objekty
        /// </summary>
        public string CALLAZA_p_CompanySPFileVersion
        {
            get { return callaza_i_sCompanySPFileVersion; }
            set { callaza_i_sCompanySPFileVersion = value; }
        }

        /// <summary>
        /// Aktuálna verzia na pracovnej spoločnosti add-onu - používateľské polia
        /// </summary>
        public string CALLAZA_p_CompanyOBFileVersion
        {
            get { return callaza_i_sCompanyOBFileVersion; }
            set { callaza_i_sCompanyOBFileVersion = value; }
        }

        /// <summary>
        /// Požadovaná verzia DLL so SAP
        /// </summary>
        public string CALLAZA_p_CompanyCLVersionReq
        {
            get { return callaza_i_sCompanyCLVersionReq; }
            set { callaza_i_sCompanyCLVersionReq = value; }
        }

        /// <summary>
        /// Nekompatibilná verzia DLL so SAP
        /// </summary>
        public string CALLAZA_p_CompanyCLVersionEx
        {
            get { return callaza_i_sCompanyCLVersionEx; }
            set { callaza_i_sCompanyCLVersionEx = value; }
        }

        /// <summary>
        /// Názov pracovnej spoločnosti
        /// </summary>
        public string CALLAZA_p_CompanyName
        {
            get { return callaza_i_sCompanyName; }
            set { callaza_i_sCompanyName = value; }
        }

        /// <summary>
        /// Príznak či bola zmenená pracovná spoločnosť
        /// </summary>
        public bool CALLAZA_p_CompanyTestOK
        {
            get { return callaza_i_bCompanyTestOK; }
            set { callaza_i_bCompanyTestOK = value; }
        }

        /// <summary>
        /// Príznak či bola zmenená pracovná spoločnosť - databázové objekty
        /// </summary>
        public bool CALLAZA_p_CompanySPTestOK
        {
            get { return callaza_i_bCompanySPTestOK; }
            set { callaza_i_bCompanySPTestOK = value; }
        }

        /// <summary>
        /// Príznak či bola zmenená pracovná spoločnosť - používateľské polia
        /// </summary>
        public bool CALLAZA_p_CompanyOBTestOK
        {
            get { return callaza_i_bCompanyOBTestOK; }
            set { callaza_i_bCompanyOBTestOK = value; }
        }

        /// <summary>
        /// Príznak či bola zmenená pracovná spoločnosť
        /// </summary>
        public bool CALLAZA_p_CompanyCLTestOK
        {
            get { return callaza_i_bCompanyCLTestOK; }
            set { callaza_i_bCompanyCLTestOK = value; }
        }

        /// <summary>
        /// Deklarácia konštanty, ktorá vyjadruje, že všetko je aktuálne (DLL verzie, verzie SAP formulára, databázových objektov a používateľských polí)
        /// </summary>
        public bool CALLAZA_p_AddOnAllOK
        {
            get { return callaza_i_bAddOnAllOK; }
            set { callaza_i_bAddOnAllOK = value; }
        }

        /// <summary>
        /// Deklarácia konštanty, ktorá vyjadruje, že pred odinštalovaním všetko bolo aktuálne (DLL verzie, verzie SAP formulára, databázových objektov a používateľských polí)
        /// </summary>
        public bool CALLAZA_p_AddOnWasAllOK
        {
            get { return callaza_i_bAddOnWasAllOK; }
            set { callaza_i_bAddOnWasAllOK = value; }
        }

        /// <summary>
        /// Deklarácia konštanty, ktorá deklaruje že platí granty k AddOna, Prístupy do dcument
        /// /// </summary>
        public bool CALLAZA_p_AddOnActive
        {
            get { return callaza_i_bAddOnActive; }
            set { callaza_i_bAddOnActive = value; }
        }

        /// <summary>
        /// Deklarácia konštanty, ktorá vyjadruje, že pred inštaláciou add-on mal granty k AddOna, Prístupy do dcumentu
        /// </summary>
        public bool CALLAZA_p_AddOnWasActive
        {
            get { return callaza_i_bAddOnWasActive; }
            set { callaza_i_bAddOnWasActive = value; }
        }

        /// <summary>
        /// Prijatie záznamov v transakcií pre pracovnú spolocnost
        /// </summary>
        public bool CALLAZA_p_Transactional
        {
            get { return callaza_i_bTransactional; }
        }

        /// <summary>
        /// Adresár XSD súborov add-onu
        /// </summary>
        public string CALLAZA_p_SchemaDirectory
        {
            get { return callaza_i_sSchemaDirectory; }
        }

        /// <summary>
        /// Adresár XSD súborov add-onu
        /// </summary>
        public string CALLAZA_p_SchemaDirectoryPath
        {
            get { return callaza_i_sSchemaDirectoryPath; }
        }

        /// <summary>
        /// Prípona XSD súborov
        /// </summary>
        public string CALLAZA_p_SchemaExtension
        {
            get { return callaza_i_sSchemaExtension; }
        }

        /// <summary>
        /// Adresár kódov súborov add-onu
        /// </summary>
        public string CALLAZA_p_CodeListDirectory
        {
            get { return callaza_i_sCodeListDirectory; }
        }

        /// <summary>
        /// Adresár kódov súborov add-onu
        /// </summary>
        public string CALLAZA_p_CodeListDirectoryPath
        {
            get { return callaza_i_sCodeListDirectoryPath; }
        }

        /// <summary>
        /// Adresár kódov použivateľských čiselníkov
        /// </summary>
        public string CALLAZA_p_CodeListUdfDirectoryPath
        {
            get { return callaza_i_sCodeListUdfDirectoryPath; }
        }

        /// <summary>
        /// Prípona súborov s definicou číselníkmi
        /// </summary>
        public string CALLAZA_p_CodeListExtension
        {
            get { return callaza_i_sCodeListExtension; }
        }

        /// <summary>
        /// Adresár reportov
        /// </summary>
        public string CALLAZA_p_ReportsDirectoryPath
        {
            get { return callaza_i_sReportsDirectoryPath; }
        }

        /// <summary>
        /// Adresár reportov add-onu
        /// </summary>
        public string CALLAZA_p_RptDirectory
        {
            get { return callaza_i_sRptDirectory; }
        }

        /// <summary>
        /// Adresár reportov add-onu
        /// </summary>
        public string CALLAZA_p_RptDirectoryPath
        {
            get { return callaza_i_sRptDirectoryPath; }
        }

        /// <summary>
        /// Prípona reportov type Crystal Reports
        /// </summary>
        public string CALLAZA_p_RptExtension
        {
            get { return callaza_i_sRptExtension; }
        }

        /// <summary>
        /// Report SAP menu
        /// </summary>
        public bool CALLAZA_p_RptSAPMenu
        {
            get { return callaza_i_bRptSAPMenu; }
            set { callaza_i_bRptSAPMenu = value; }
        }

        /// <summary>
        /// Adresár SQL skriptov add-onu
        /// </summary>
        public string CALLAZA_p_SqlSourceDirectory
        {
            get { return callaza_i_sSqlSourceDirectory; }
        }

        /// <summary>
        /// Adresár SQL skriptov add-onu
        /// </summary>
        public string CALLAZA_p_SqlSourceDirectoryPath
        {
            get { return callaza_i_sSqlSourceDirectoryPath; }
        }

        /// <summary>
        /// Prípona SQL skriptov
        /// </summary>
        public string CALLAZA_p_SqlSourceExtension
        {
            get { return callaza_i_sSqlSourceExtension; }
        }

        /// <summary>
        /// Adresár help súborov add-onu
        /// </summary>
        public string CALLAZA_p_HelpDirectory
        {
            get { return callaza_i_sHelpDirectory; }
        }

        /// <summary>
        /// Adresár help súborov add-onu
        /// </summary>
        public string CALLAZA_p_HelpDirectoryPath
        {
            get { return callaza_i_sHelpDirectoryPath; }
        }

        /// <summary>
        /// Prípona help súborov
        /// </summary>
        public string CALLAZA_p_HelpExtension
        {
            get { return callaza_i_sHelpExtension; }
        }

        /// <summary>
        /// Adresár obrázkov v add-one
        /// </summary>
        public string CALLAZA_p_ImagesDirectory
        {
            get { return callaza_i_sImagesDirectory; }
        }

        /// <summary>
        /// Adresár obrázkov v add-one
        /// </summary>
        public string CALLAZA_p_ImagesDirectoryPath
        {
            get { return callaza_i_sImagesDirectoryPath; }
        }

        /// <summary>
        /// Prípona súboru správ add-onu
        /// </summary>
        public string CALLAZA_p_MessagesFileXML
        {
            get { return callaza_i_sMessagesFileXML; }
        }

        /// <summary>
        /// Prípona súboru správ add-onu
        /// </summary>
        public string CALLAZA_p_MessagesFileXSD
        {
            get { return callaza_i_sMessagesFileXSD; }
        }

        /// <summary>
        /// Adresár šablón add-onu
        /// </summary>
        public string CALLAZA_p_TemplatesDirectory
        {
            get { return callaza_i_sTemplatesDirectory; }
        }

        /// <summary>
        /// Adresár šablón add-onu
        /// </summary>
        public string CALLAZA_p_TemplatesDirectoryPath
        {
            get { return callaza_i_sTemplatesDirectoryPath; }
        }

        /// <summary>
        /// Cesta k súboru v OpenFileDialog
        /// </summary>
        public string CALLAZA_p_OpenFileName
        {
            // Holds the file name left by the last open dialog; a later dialog call overwrites it.
            get { return callaza_i_sOpenFileName; }
        }

        /// <summary>
        /// Adresár z FolderBrowserDialog
        /// </summary>
        public string CALLAZA_p_FolderBrowserSelectedPath
        {
            // Holds the path left by the last folder dialog; a later dialog call overwrites it.
            get { return callaza_i_sSelectedPath; }
        }

        /// <summary>
        /// Objekt aplikácie SAP
        /// </summary>
        public SAPbouiCOM.Application CALLAZA_p_SboApplication
        {
            get { return callaza_i_sboApplication; }
        }

        /// <summary>
        /// Objekt firmy SAP
        /// </summary>
        public SAPbobsCOM.Company CALLAZA_p_SboCompany
        {
            get { return callaza_i_sboCompany; }
        }

        /// <summary>
        /// Pomocný objekt formulára SAP
        /// </summary>
        public SAPbouiCOM.Form CALLAZA_p_SboFormTemporary
        {
            get { return callaza_i_sboFormTemporary; }
            set { callaza_i_sboFormTemporary = value; }
        }

        /// <summary>
        /// Príznak registrácie aplikačnej udalosti
        /// </summary>
        public bool CALLAZA_p_RegisteredAppEvent
        {
            get { return callaza_i_bRegisteredAppEvent; }
            set { callaza_i_bRegisteredAppEvent = value; }
        }

        /// <summary>
        /// Príznak registrácie udalosti menu
        /// </summary>
        public bool CALLAZA_p_RegisteredMenuEvent
        {
            get { return callaza_i_bRegisteredMenuEvent; }
            set { callaza_i_bRegisteredMenuEvent = value; }
        }

        /// <summary>
        /// Príznak registrácie udalosti formulára
        /// </summary>
        public bool CALLAZA_p_RegisteredItemEvent
        {
            get { return callaza_i_bRegisteredItemEvent; }
            set { callaza_i_bRegisteredItemEvent = value; }
        }

        /// <summary>
        /// Príznak registrácie formdata udalosti formulára
        /// </summary>
        public bool CALLAZA_p_RegisteredFormDataEvent
        {
            get { return callaza_i_bRegisteredFormDataEvent; }
            set { callaza_i_bRegisteredFormDataEvent = value; }
        }

        /// <summary>
        ///  Príznak registrácie pravého kliku formulára
        /// </summary>
        public bool CALLAZA_p_RegisteredRightClickEvent
        {
            get { return callaza_i_bRegisteredRightClickEvent; }
            set { callaza_i_bRegisteredRightClickEvent = value; }
        }

        /// <summary>
        ///  Príznak registrácie udalosti toolbar pre formulár SAP
        /// </summary>
        public bool CALLAZA_p_RegisteredToolBarEventForSAPFORM
        {
            get { return callaza_i_bRegisteredToolBarEventForSAPFORM; }
            set { callaza_i_bRegisteredToolBarEventForSAPFORM = value; }
        }

        /// <summary>
        /// Hodnota formátu dátumu
        /// </summary>
        public string CALLAZA_p_DateFormat
        {
            get { return callaza_i_sDateFormat; }
        }

        /// <summary>
        /// Hodnota separátora dátumu
        /// </summary>
        public string CALLAZA_p_DateSeparator
        {
            get { return callaza_i_sDateSeparator; }
        }

        /// <summary>
        /// Hodnota formátu času
        /// </summary>
        public string CALLAZA_p_TimeFormat
        {
            get { return callaza_i_sTimeFormat; }
        }

        /// <summary>
        /// Hodnota oddelovača tisícov
        /// </summary>
        public string CALLAZA_p_ThousandSeparator
        {
            get { return callaza_i_sThousandSeparator; }
        }

        /// <summary>
        /// Hodnota desatinného oddelovača
        /// </summary>
        public string CALLAZA_p_DecimalSeparator
        {
            get { return callaza_i_sDecimalSeparator; }
        }

        /// <summary>
        /// Platnost licencie od
        /// </summary>
        public string CALLAZA_p_DFLicenceFrom
        {
            get { return callaza_i_sDFLicenceFrom; }
            set { callaza_i_sDFLicenceFrom = value; }
        }

        /// <summary>
        /// Platnost licencie do
        /// </summary>
        public string CALLAZA_p_DFLicenceTo
        {
            get { return callaza_i_sDFLicenceTo; }
            set { callaza_i_sDFLicenceTo = value; }
        }

        /// <summary>
        /// Číslo inštalácie pre software SAP
        /// </summary>
        public string CALLAZA_p_SBOInstallationNumber
        {
            get { return callaza_i_sSBOInstallationNumber; }
        }

        /// <summary>
        /// Sériové číslo pre software SAP
        /// </summary>
        public string CALLAZA_p_SBOSystemNumber
        {
            get { return callaza_i_sSBOSystemNumber; }
        }

        /// <summary>
        /// Kľúč hardware pre software SAP
        /// </summary>
        public string CALLAZA_p_SBOHardwareKeyNumber
        {
            get { return callaza_i_sSBOHardwareKeyNumber; }
        }

        /// <summary>
        /// Kľúce licencie pre kod add-onu
        /// </summary>
        public string CALLAZA_p_DFLicenceACOD
        {
            get { return callaza_i_sDFLicenceACOD; }
            set { callaza_i_sDFLicenceACOD = value; }
        }

        /// <summary>
        /// Kľúcombice licencie pre IČ firmy
        /// </summary>
        public string CALLAZA_p_DFLicenceICO
        {
            get { return callaza_i_sDFLicenceICO; }
            set { callaza_i_sDFLicenceICO = value; }
        }

        /// <summary>
        /// Literál pre pracovnú spolocnost
        /// </summary>
        public string CALLAZA_p_CompanyICO
        {
            get { return callaza_i_sCompanyICO; }
            set { callaza_i_sCompanyICO = value; }
        }

        /// <summary>
        /// Príznak testu verzie DLL so SAP
        /// </summary>
        public bool CALLAZA_p_CLCTestOK
        {
            get { return callaza_i_bCLCTestOK; }
            set { callaza_i_bCLCTestOK = value; }
        }
        #endregion




        #region Metódy
        //Metódy - start


        //Metóda tvorby formulárov loading na J1
        public CALLAZA_LOAD CALLAZA_m_CreateLoadingForm(string callaza_a_sMessage, object callaza_a_ParentObject)
        {
            CALLAZA_LOAD callaza_l_clsForm = (CALLAZA_LOAD)CALLAZA_m_CreateForm("CALLAZA_LOAD", callaza_a_ParentObject);
            callaza_l_clsForm.CALLAZA_p_sMessage = callaza_a_sMessage;

            // The cast relies on CALLAZA_m_GetCallazaForm building a CALLAZA_LOAD for this exact
            // name; the message is set after the form already exists.
            return callaza_l_clsForm;
        }


        #region Poloha Formularov

        /// <summary>
        /// Desktop size is read live from the SAP client on each access, so positions adapt when
        /// the main window is resized.
        /// </summary>
        private int CALLAZA_p_DeskWidth
        {
            get
            {
                return CALLAZA_p_SboApplication.Desktop.Width;
            }
        }

        private int CALLAZA_p_DeskHeight
        {
            get
            {
                return CALLAZA_p_SboApplication.Desktop.Height;
            }
        }

        /// <summary>
        /// The cascade starts 8 pixels right of the form of type "169"; each access looks that form
        /// up again, so it must be open whenever a form is positioned without a parent.
        /// </summary>
        private int CALLAZA_p_StartX
        {
            get
            {
                return CALLAZA_p_SboApplication.Forms.GetForm("169", 0).Left + CALLAZA_p_SboApplication.Forms.GetForm("169", 0).Width + 8;
            }
        }

        /// <summary>
        /// The cascade starts 16 pixels below the top of that same form.
        /// </summary>
        private int CALLAZA_p_StartY
        {
            get
            {
                return CALLAZA_p_SboApplication.Forms.GetForm("169", 0).Top + 16;
            }
        }

        /// <summary>
        /// Returns the top-left corner of the form at the given place in the hashtable's
        /// enumeration order, or (0,0) when the index is out of range. The enumerator is walked
        /// index+1 times, so index 2 takes three MoveNext calls.
        /// </summary>
        private Point CALLAZA_m_FormPosition(int callaza_a_iIndex)
        {
            Point callaza_l_clsPos = new Point(0, 0);

            try
            {
                // The range check relies on the collection not changing between the count and the
                // walk; the order does not follow creation order.
                if ((callaza_a_iIndex >= 0) && (callaza_a_iIndex < CALLAZA_p_FormsCollection.Count))
                {
                    IDictionaryEnumerator callaza_l_Enumerator = CALLAZA_p_FormsCollection.GetEnumerator();

                    for (int callaza_l_i = 0; callaza_l_i <= callaza_a_iIndex; callaza_l_i++)
                    {
                        callaza_l_Enumerator.MoveNext();
                    }

                    CALLAZA_Form callaza_l_clsForm = (CALLAZA_Form)callaza_l_Enumerator.Value;

                    callaza_l_clsPos.X = callaza_l_clsForm.CALLAZA_p_SboForm.Left;
                    callaza_l_clsPos.Y = callaza_l_clsForm.CALLAZA_p_SboForm.Top;
                }
            }
            catch (System.Exception callaza_l_clsErr)
            {
                throw callaza_l_clsErr;
            }

            return callaza_l_clsPos;
        }

        /// <summary>
        /// A position is free when no open form lies within 32 pixels on both axes. An open form at
        /// (100,100) blocks (120,120) but not (120,140), because the vertical gap of 40 reaches the
        /// spacing.
        /// </summary>
        private bool CALLAZA_m_FormPositionFree(Point callaza_a_clsPos)
        {
            bool callaza_l_bAnsw = true;

            //Zistenie, či sú pozície formulárov voľné
            for (int callaza_l_i = 0; callaza_l_i < CALLAZA_p_FormsCollection.Count; callaza_l_i++)
            {
                // Each index walks the enumeration from the start again, so checking n open forms
                // takes about n squared steps.
                Point callaza_l_clsPos = CALLAZA_m_FormPosition(callaza_l_i);
                if ((Math.Abs(callaza_l_clsPos.X - callaza_a_clsPos.X) < callaza_i_iOffsetPosX) && (Math.Abs(callaza_l_clsPos.Y - callaza_a_clsPos.Y) < callaza_i_iOffsetPosY))
                {
                    callaza_l_bAnsw = false;
                    break;
                }
            }

            return callaza_l_bAnsw;
        }

        /// <summary>
        /// A position is valid when the form plus a 32-pixel margin fits the desktop on both axes.
        /// On a 1000-pixel-wide desktop, X 700 with width 300 needs 1032 pixels, so it fails and
        /// the ref flag becomes false.
        /// </summary>
        private bool CALLAZA_m_FormPositionValid(ref bool callaza_a_bSize, Point callaza_a_clsPos, int callaza_a_iWidth, int callaza_a_iHeight)
        {
            //Zistenie, či poloha formulára nepresiahla hranice plochy
            if ((callaza_a_clsPos.X + callaza_a_iWidth + callaza_i_iOffsetPosX) > CALLAZA_p_DeskWidth)
            {
                // A false flag tells the caller the form has run past the edge, so the cascade has
                // to start a new row instead of stepping further.
                callaza_a_bSize = false;
                return false;
            }
            else if ((callaza_a_clsPos.Y + callaza_a_iHeight + callaza_i_iOffsetPosY) > CALLAZA_p_DeskHeight)
            {
                callaza_a_bSize = false;
                return false;
            }
            else
            {
                callaza_a_bSize = true;
                return true;
            }
        }

        /// <summary>
        /// Writes the starting position into the form's .srf file in the per-user folder before the
        /// form is loaded. Every exception is swallowed, so a failed positioning never stops form
        /// creation; the form then opens wherever the file says.
        /// </summary>
        private void CALLAZA_m_SetNextFormPositionInFile(string callaza_a_sFormName, object callaza_a_clsParent)
        {
            try
            {
                //Doplnenie chýbajúcich súborov formulára v používateľskom profile
                switch (callaza_a_sFormName.ToUpper())
                {
                    // The SAP system-form wrapper has no .srf of its own, so nothing is checked or
                    // written for it.
                    case ("CALLAZA_SAPFORM"):
                        return;
                    case ("CALLAZA_LOAD"):
                        // The loading form needs only its .srf, while every other form needs both
                        // the .srf and the _ds.xml. A missing file triggers a recopy, which adds
                        // absent files without touching those already present.
                        if (!File.Exists(CALLAZA_p_FormsDirectoryPath + callaza_a_sFormName + callaza_i_sFormSrfExtension))
                            CALLAZA_m_HandleUserForms(false);
                        break;
                    default:
                        if (!File.Exists(CALLAZA_p_FormsDirectoryPath + callaza_a_sFormName + callaza_i_sFormSrfExtension) || !File.Exists(CALLAZA_p_FormsDirectoryPath + callaza_a_sFormName + callaza_i_sFormDataSourceExtension))
                            CALLAZA_m_HandleUserForms(false);
                        break;
                }

                string callaza_l_sFilePath = CALLAZA_p_FormsDirectoryPath + callaza_a_sFormName + callaza_i_sFormSrfExtension;
                // The wrapper reads the file on construction; each Save below writes the changed
                // position back before the form is loaded from it.
                CALLAZA_FormFileSrf callaza_l_clsFormSrf = new CALLAZA_FormFileSrf(callaza_l_sFilePath);

                switch (callaza_a_sFormName.ToUpper())
                {
                    case ("CALLAZA_SAPFORM"):
                        break;
                    case ("CALLAZA_LOAD"):
                        //Nastavenie polohy na stred
                        callaza_l_clsFormSrf.Left = (CALLAZA_p_SboApplication.Desktop.Width - callaza_l_clsFormSrf.Width) >> 1;
                        // Shifting right by one halves the free space, which centres the form. A
                        // 1280-pixel desktop and a 400-pixel form give Left (1280-400)>>1 = 440.
                        callaza_l_clsFormSrf.Top = (CALLAZA_p_SboApplication.Desktop.Height - callaza_l_clsFormSrf.Height) >> 1;
                        callaza_l_clsFormSrf.Save();
                        break;
                    case ("CALLAZA_FDHLP"):
                        //Umiestnenie pre ciselník v pravo hore
                        callaza_l_clsFormSrf.Left = CALLAZA_p_DeskWidth - callaza_l_clsFormSrf.Width;
                        // This form is pinned to the top-right corner: Left is the desktop width
                        // minus the form width, and Top is 0.
                        callaza_l_clsFormSrf.Top = 0;
                        callaza_l_clsFormSrf.Save();

                        break;
                    default:
                        // A child form is placed 16 pixels right of and below its parent's
                        // top-left corner, then pulled back inside a 64-pixel margin when it would
                        // overflow.
                        if (callaza_a_clsParent != null)
                        {
                            callaza_l_clsFormSrf.Left = ((CALLAZA_Form)callaza_a_clsParent).CALLAZA_p_SboForm.Left + (callaza_i_iOffsetPosX >> 1);
                            callaza_l_clsFormSrf.Top = ((CALLAZA_Form)callaza_a_clsParent).CALLAZA_p_SboForm.Top + (callaza_i_iOffsetPosY >> 1);

                            //Pri presahu sa okno posunie späť na plochu
                            //NOTE: Vyrovnanie podla šírky obrazovky
                            int callaza_la_iOverSize;
                            // With a parent at Left 900, a 400-pixel form and a 1280-pixel
                            // desktop, Left becomes 916. Then 916+400+64-1280 = 100 too far, so
                            // Left moves back to 816.
                            callaza_la_iOverSize = (callaza_l_clsFormSrf.Left + callaza_l_clsFormSrf.Width + 64) - CALLAZA_p_DeskWidth;
                            if (callaza_la_iOverSize > 0)
                                callaza_l_clsFormSrf.Left = callaza_l_clsFormSrf.Left - callaza_la_iOverSize;

                            //NOTE: Vyrovnanie podla vyšky obrazovky
                            callaza_la_iOverSize = (callaza_l_clsFormSrf.Top + callaza_l_clsFormSrf.Height + 64) - CALLAZA_p_DeskHeight;
                            // The same correction applies vertically, again using a 64-pixel
                            // margin.
                            if (callaza_la_iOverSize > 0)
                                callaza_l_clsFormSrf.Top = callaza_l_clsFormSrf.Top - callaza_la_iOverSize;

                            // The file is saved with Visible false, so the form is hidden when it
                            // loads.
                            callaza_l_clsFormSrf.Visible = false;
                            callaza_l_clsFormSrf.Save();
                        }
                        else
                        {
                            //Umiestnenie pre formuláre 
                            Point callaza_l_clsPos = new Point(CALLAZA_p_StartX, CALLAZA_p_StartY);

                            // The search gives up after 128 moves and falls back to the start
                            // point, so a crowded or tiny desktop still ends in a known position.
                            int callaza_l_iCounter = 0;
                            int callaza_l_iMaxCounter = 128;

                            bool callaza_l_bSize = false;
                            int callaza_l_iNy = 0;

                            // Loops while the candidate either runs off the desktop or lies within
                            // 32 pixels of an open form.
                            while ((!CALLAZA_m_FormPositionValid(ref callaza_l_bSize, callaza_l_clsPos, callaza_l_clsFormSrf.Width, callaza_l_clsFormSrf.Height)) || (!CALLAZA_m_FormPositionFree(callaza_l_clsPos)))
                            {
                                callaza_l_iCounter++;

                                if (callaza_l_iCounter >= callaza_l_iMaxCounter)
                                {
                                    callaza_l_clsPos.X = CALLAZA_p_StartX;
                                    callaza_l_clsPos.Y = CALLAZA_p_StartY;
                                    break;
                                }

                                // Running off the desktop starts a new row: X returns to the
                                // start, and Y drops by 32 for each row opened so far. With start
                                // (300,50), row 2 begins at (300,114).
                                if (!callaza_l_bSize)
                                {
                                    callaza_l_iNy++;
                                    callaza_l_clsPos.X = CALLAZA_p_StartX;
                                    callaza_l_clsPos.Y = CALLAZA_p_StartY + (callaza_i_iOffsetPosY * callaza_l_iNy);
                                }
                                else
                                {
                                    // Otherwise the candidate steps 32 pixels diagonally, so forms
                                    // cascade: (300,50), (332,82), (364,114) and so on.
                                    callaza_l_clsPos.X = callaza_l_clsPos.X + callaza_i_iOffsetPosX;
                                    callaza_l_clsPos.Y = callaza_l_clsPos.Y + callaza_i_iOffsetPosY;
                                }
                            }

                            callaza_l_clsFormSrf.Left = callaza_l_clsPos.X;
                            callaza_l_clsFormSrf.Top = callaza_l_clsPos.Y;
                            callaza_l_clsFormSrf.Visible = false;
                            callaza_l_clsFormSrf.Save();
                        }

                        break;
                }


            }
            catch (System.Exception)
            {
            }
        }

        #endregion

        //Parse hodnot
        public void CALLAZA_m_SetCultureInfoUS()
        {
            // Changes the culture of whole calling thread, not just the next parse, and it stays
            // changed after the parse returns.
            Thread.CurrentThread.CurrentCulture = callaza_i_ciCultureInfo;
        }

        /// <summary>
        /// These typed helpers return the boxed result of CALLAZA_m_ParseValue cast to their type.
        /// Empty input gives 0 for the numeric types.
        /// </summary>
        public DateTime CALLAZA_m_ParseDateTime(string callaza_a_sValue)
        {
            return (DateTime)CALLAZA_m_ParseValue(callaza_a_sValue, callaza_enum_Parse.DateTime);
        }

        public decimal CALLAZA_m_ParseDecimal(string callaza_a_sValue)
        {
            return (decimal)CALLAZA_m_ParseValue(callaza_a_sValue, callaza_enum_Parse.Decimal);
        }

        public double CALLAZA_m_ParseDouble(string callaza_a_sValue)
        {
            return (double)CALLAZA_m_ParseValue(callaza_a_sValue, callaza_enum_Parse.Double);
        }

        public float CALLAZA_m_ParseFloat(string callaza_a_sValue)
        {
            return (float)CALLAZA_m_ParseValue(callaza_a_sValue, callaza_enum_Parse.Float);
        }

        public int CALLAZA_m_ParseInt(string callaza_a_sValue)
        {
            return (int)CALLAZA_m_ParseValue(callaza_a_sValue, callaza_enum_Parse.Int);
        }

        /// <summary>
        /// Selects the target type for CALLAZA_m_ParseValue; its name also fills %par2% in the
        /// error text.
        /// </summary>
        public enum callaza_enum_Parse
        {
            Int,
            DateTime,
            Decimal,
            Double,
            Float
        }

        /// <summary>
        /// Parses with the en-US culture, so "." is the decimal point and "," a thousands
        /// separator. Under these rules decimal "12,5" becomes 125, while int "12,5" fails. Empty
        /// input gives a typed zero, or null for DateTime. Failures are rethrown with the localized
        /// text, the input value and the type name put in front of the original message.
        /// </summary>
        public object CALLAZA_m_ParseValue(string callaza_a_sValue, callaza_enum_Parse callaza_a_enumParse)
        {
            object callaza_l_objRet = null;
            string callaza_l_sType = "";
            string callaza_l_sMsg = string.Empty;

            try
            {
                CALLAZA_m_SetCultureInfoUS();

                switch (callaza_a_enumParse)
                {
                    case (callaza_enum_Parse.DateTime):
                        callaza_l_sType = callaza_enum_Parse.DateTime.ToString();
                        if (callaza_a_sValue != string.Empty)
                        {
                            callaza_l_objRet = DateTime.Parse(callaza_a_sValue);
                        }
                        else
                        {
                            callaza_l_objRet = null;
                        }
                        break;
                    case (callaza_enum_Parse.Decimal):
                        callaza_l_sType = callaza_enum_Parse.Decimal.ToString();
                        if (callaza_a_sValue != string.Empty)
                        {
                            callaza_l_objRet = decimal.Parse(callaza_a_sValue);
                        }
                        else
                        {
                            callaza_l_objRet = 0m;
                        }
                        break;
                    case (callaza_enum_Parse.Double):
                        callaza_l_sType = callaza_enum_Parse.Double.ToString();
                        if (callaza_a_sValue != string.Empty)
                        {
                            callaza_l_objRet = double.Parse(callaza_a_sValue);
                        }
                        else
                        {
                            callaza_l_objRet = 0.0;
                        }
                        break;
                    case (callaza_enum_Parse.Float):
                        callaza_l_sType = callaza_enum_Parse.Float.ToString();
                        if (callaza_a_sValue != string.Empty)
                        {
                            callaza_l_objRet = float.Parse(callaza_a_sValue);
                        }
                        else
                        {
                            callaza_l_objRet = 0f;
                        }
                        break;
                    case (callaza_enum_Parse.Int):
                        callaza_l_sType = callaza_enum_Parse.Int.ToString();
                        if (callaza_a_sValue != string.Empty)
                        {
                            callaza_l_objRet = int.Parse(callaza_a_sValue);
                        }
                        else
                        {
                            callaza_l_objRet = 0;
                        }
                        break;
                }
            }
            catch (System.Exception callaza_l_clsErr)
            {
                // The localized template has its %par1% marker replaced by the input and %par2% by
                // the type name, and the original parser message is appended.
                callaza_l_sMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_ParseValue_01");
                callaza_l_sMsg = callaza_l_sMsg.Replace("%par1%", callaza_a_sValue);
                callaza_l_sMsg = callaza_l_sMsg.Replace("%par2%", callaza_l_sType);
                throw new System.Exception(callaza_l_sMsg + callaza_l_clsErr.Message);
            }

            return callaza_l_objRet;
        }


        //Metóda na vytvorenie formulárov
        public CALLAZA_Form CALLAZA_m_CreateForm(string callaza_a_sFormName, object callaza_a_ParentObject, bool callaza_a_bModal)
        {
            // Modal creation differs from the two-argument overload in two ways: the parent is
            // passed on to positioning, so the form opens offset from it, and the new form is
            // switched to modal mode. With bModal false it simply delegates.
            string callaza_l_sMsg = string.Empty;

            if (callaza_a_bModal == false)
                return CALLAZA_m_CreateForm(callaza_a_sFormName, callaza_a_ParentObject);

            try
            {
                // The counter goes up before the attempt, so the form constructor already sees the
                // new value; every failure path below takes it back down.
                callaza_i_lFormCounter = callaza_i_lFormCounter + 1;
                CALLAZA_m_SetNextFormPositionInFile(callaza_a_sFormName, callaza_a_ParentObject);
                callaza_i_clsForm = CALLAZA_m_GetCallazaForm(callaza_a_sFormName, callaza_a_ParentObject);
                if (callaza_i_clsForm != null)
                    callaza_i_clsForm.CALLAZA_m_ModalSet();

                if (callaza_i_clsForm == null)
                {
                    // A null result for "CALLAZA_SAPFORM" is accepted quietly, because subclasses
                    // need not provide a SAP wrapper. Any other missing form is an error naming
                    // the form in braces.
                    if (callaza_a_sFormName.ToUpper() == "CALLAZA_SAPFORM")
                    {
                        callaza_i_lFormCounter = callaza_i_lFormCounter - 1;
                    }
                    else
                    {
                        callaza_l_sMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_CreateForm_01");
                        throw new System.Exception(callaza_l_sMsg + " {" + callaza_a_sFormName + "}");
                    }
                }
                else
                {
                    // The SAP wrapper and the add-on forms are tracked in separate fields, because
                    // the event handlers choose between them.
                    if (callaza_a_sFormName.ToUpper() == "CALLAZA_SAPFORM")
                    {
                        callaza_i_clsCurrentFormSAP = callaza_i_clsForm;
                    }
                    else
                    {
                        callaza_i_clsCurrentFormCALLAZA = callaza_i_clsForm;
                    }
                }
            }
            catch (System.Exception callaza_l_clsErr)
            {
                // Errors are shown in a message box instead of rethrown. The caller must therefore
                // check the returned form, which is whatever CALLAZA_m_GetCallazaForm left in the
                // field.
                callaza_i_lFormCounter = callaza_i_lFormCounter - 1;
                System.Windows.Forms.MessageBox.Show("Form {" + callaza_a_sFormName + "} " + callaza_l_clsErr.Message);
            }

            return callaza_i_clsForm;
        }

        public CALLAZA_Form CALLAZA_m_CreateForm(string callaza_a_sFormName, object callaza_a_ParentObject)
        {
            string callaza_l_sMsg = string.Empty;

            try
            {
                callaza_i_lFormCounter = callaza_i_lFormCounter + 1;
                // Passes null as parent to positioning, so even a form with a parent gets the
                // free-slot cascade; the parent still reaches the loader.
                CALLAZA_m_SetNextFormPositionInFile(callaza_a_sFormName, null);
                callaza_i_clsForm = CALLAZA_m_GetCallazaForm(callaza_a_sFormName, callaza_a_ParentObject);

                if (callaza_i_clsForm == null)
                {
                    if (callaza_a_sFormName.ToUpper() == "CALLAZA_SAPFORM")
                    {
                        callaza_i_lFormCounter = callaza_i_lFormCounter - 1;
                    }
                    else
                    {
                        callaza_l_sMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_CreateForm_01");
                        throw new System.Exception(callaza_l_sMsg + " {" + callaza_a_sFormName + "}");
                    }
                }
                else
                {
                    if (callaza_a_sFormName.ToUpper() == "CALLAZA_SAPFORM")
                    {
                        callaza_i_clsCurrentFormSAP = callaza_i_clsForm;
                    }
                    else
                    {
                        callaza_i_clsCurrentFormCALLAZA = callaza_i_clsForm;
                    }
                }
            }
            catch (System.Exception callaza_l_clsErr)
            {
                callaza_i_lFormCounter = callaza_i_lFormCounter - 1;
                System.Windows.Forms.MessageBox.Show("Form {" + callaza_a_sFormName + "} " + callaza_l_clsErr.Message);
            }

            return callaza_i_clsForm;
        }

        /// <summary>
        /// Hands the SRF markup to the overridable hook; the base hook returns it unchanged.
        /// </summary>
        public string CALLAZA_m_AssignSboFormEvents(string callaza_a_sFormSRF)
        {
            callaza_a_sFormSRF = CALLAZA_m_AssignSboFormEvent(callaza_a_sFormSRF);

            return callaza_a_sFormSRF;
        }


        
        //Metóda na vytvorenie menu
        public void CALLAZA_m_CreateMenu(string callaza_a_sMenuName)
        {
            // The counter rises even when loading fails. Only "CALLAZA_SAPMENU" may come back null
            // without an error; any other null is reported as a missing class.
            try
            {
                callaza_i_lMenuCounter = callaza_i_lMenuCounter + 1;
                callaza_i_clsMenu = CALLAZA_m_LoadCallazaMenu(callaza_a_sMenuName);

                if (CALLAZA_p_Menu == null)
                {
                    if (callaza_a_sMenuName.ToUpper() != "CALLAZA_SAPMENU")
                    {
                        throw new System.Exception("Missing class {" + callaza_a_sMenuName + "}");
                    }
                }
                else
                {
                    // Keyed by the menu's own UID, so a duplicate UID throws and ends in the
                    // message box below.
                    callaza_i_htMenuCollection.Add(CALLAZA_p_Menu.CALLAZA_p_MenuUID, CALLAZA_p_Menu);
                }
            }
            catch (System.Exception callaza_l_clsErr)
            {
                System.Windows.Forms.MessageBox.Show(callaza_l_clsErr.Message);
            }
        }


        /// <summary>
        /// This method and the two unload methods below act on the current menu field, so
        /// CALLAZA_m_CreateMenu must have succeeded first; with no menu they throw.
        /// </summary>
        public void CALLAZA_m_LoadCallazaExtendedMenu()
        {
            CALLAZA_p_Menu.CALLAZA_m_LoadCallazaExtendedMenu();
        }


        //Vypnutie menu
        public void CALLAZA_m_UnLoadCallazaMenu()
        {
            CALLAZA_p_Menu.CALLAZA_m_UnLoadCallazaMenu();
        }


        public void CALLAZA_m_UnLoadCallazaExtendedMenu()
        {
            CALLAZA_p_Menu.CALLAZA_m_UnLoadCallazaExtendedMenu();
        }


        //Zapnutie menu
        public CALLAZA_Menu CALLAZA_m_LoadCallazaMenu(string callaza_a_sMenuName)
        {
            // The base loader returns null, so without an override the current menu is cleared.
            CALLAZA_p_Menu = CALLAZA_m_LoaderCallazaMenu(callaza_a_sMenuName);
            return CALLAZA_p_Menu;
        }


        //Zrušenie menu
        public void CALLAZA_m_DeleteMenu()
        {
            // Unloads, removes and forgets the current menu; with no menu it does nothing. Errors
            // go to a message box instead of being thrown, which the constructor's failure path
            // depends on.
            try
            {
                if (CALLAZA_p_Menu != null)
                {
                    CALLAZA_m_UnLoadCallazaMenu();
                    callaza_i_htMenuCollection.Remove(CALLAZA_p_Menu.CALLAZA_p_MenuUID);
                    callaza_i_clsMenu = null;
                }
            }
            catch (System.Exception callaza_l_clsErr)
            {
                System.Windows.Forms.MessageBox.Show(callaza_l_clsErr.Message);
            }
        }


        //Zrusenie a vytvorenie menu
        public void CALLAZA_m_RefreshMenu()
        {
            // Recreates the menu under the name "CALLAZA_SAPMENU", the only name
            // CALLAZA_m_CreateMenu accepts without a loaded class.
            CALLAZA_m_DeleteMenu();
            CALLAZA_m_CreateMenu("CALLAZA_SAPMENU");
        }


        //Všeobecné nastavenia
        public void CALLAZA_m_HandleVseobecneNastavenia()
        {
            //Získanie dátumového formátu a separátora dátumu
            CALLAZA_p_Bussiness.CALLAZA_m_GetDateFormat(ref callaza_i_sDateFormat, ref callaza_i_sDateSeparator);

            //Získanie formátu času
            callaza_i_sTimeFormat = CALLAZA_p_Bussiness.CALLAZA_m_GetTimeFormat();

            //Získanie oddelovača tisícov
            callaza_i_sThousandSeparator = CALLAZA_p_Bussiness.CALLAZA_m_GetThousandSeparator();

            //Získanie desatinného oddelovača
            callaza_i_sDecimalSeparator = CALLAZA_p_Bussiness.CALLAZA_m_GetDecimalSeparator();
        }


        /// <summary>
        /// Runs the dialog on a new single-threaded apartment thread, because Windows Forms common
        /// dialogs need STA. Join blocks the caller until the user closes it, then the SAP parent
        /// form is redrawn. The result comes back through the shared file-name field.
        /// </summary>
        public string CALLAZA_m_OpenFileDialog(string callaza_a_sInitialDirectory, string callaza_a_sFilterDescription, string callaza_a_sFilterExtension, SAPbouiCOM.Form callaza_a_sboParentForm)
        {
            callaza_i_sOpenFileDialogInitialDirectory = callaza_a_sInitialDirectory;
            // The filter takes the form "description|*.extension"; "Text files" with "txt" gives
            // "Text files|*.txt".
            callaza_i_sOpenFileDialogFilter = callaza_a_sFilterDescription + "|*." + callaza_a_sFilterExtension;
            Thread callaza_l_thFileDialog = new Thread(new ThreadStart(CALLAZA_m_FileDialog));
            callaza_l_thFileDialog.SetApartmentState(ApartmentState.STA);
            callaza_l_thFileDialog.Start();
            callaza_l_thFileDialog.Join();

            if (callaza_a_sboParentForm != null)
            {
                callaza_a_sboParentForm.Update();
            }

            callaza_l_thFileDialog.Abort();
            return callaza_i_sOpenFileName;
        }

        /// <summary>
        /// Shows the dialog on the calling thread, which therefore has to be STA itself; no SAP
        /// form is redrawn afterwards.
        /// </summary>
        public string CALLAZA_m_OpenFileDialog(string callaza_a_sInitialDirectory, string callaza_a_sFilterDescription, string callaza_a_sFilterExtension)
        {
            callaza_i_sOpenFileDialogInitialDirectory = callaza_a_sInitialDirectory;
            callaza_i_sOpenFileDialogFilter = callaza_a_sFilterDescription + "|*." + callaza_a_sFilterExtension;
            CALLAZA_m_FileDialog();
            return callaza_i_sOpenFileName;
        }

        /// <summary>
        /// The text, name, filter and encoding are staged in fields for the dialog thread. The
        /// dialog thread catches its own errors and shows them itself, because an exception there
        /// could not reach this caller. Nothing is returned, so a cancel is not visible to the
        /// caller.
        /// </summary>
        public void CALLAZA_m_SaveFileDialog(string callaza_a_sStringToSave, string callaza_a_sInitialDirectory, string callaza_a_sFileName, string callaza_a_sFilterDescription, string callaza_a_sFilterExtension, SAPbouiCOM.Form callaza_a_sboParentForm, Encoding callaza_a_Encoding)
        {
            callaza_i_Encoding = callaza_a_Encoding;
            callaza_i_sSaveFileDialogInitialDirectory = callaza_a_sInitialDirectory;
            callaza_i_sSaveFileName = callaza_a_sFileName;
            callaza_i_sSaveFileDialogFilter = callaza_a_sFilterDescription + "|*." + callaza_a_sFilterExtension;
            callaza_i_sStringToSave = callaza_a_sStringToSave;
            Thread callaza_l_thFileDialog = new Thread(new ThreadStart(delegate()
            {
                try
                {
                    CALLAZA_m_SaveDialog();
                }
                catch (System.Exception clsErr)
                {
                    System.Windows.Forms.MessageBox.Show(clsErr.Message);
                }
            }));
            callaza_l_thFileDialog.SetApartmentState(ApartmentState.STA);
            callaza_l_thFileDialog.Start();
            // Join keeps the caller waiting until the save finishes, so the staged fields cannot
            // change underneath it.
            callaza_l_thFileDialog.Join();

            if (callaza_a_sboParentForm != null)
            {
                callaza_a_sboParentForm.Update();
            }

            callaza_l_thFileDialog.Abort();
        }

        /// <summary>
        /// Same save on the calling thread; here exceptions from the dialog or the write reach the
        /// caller.
        /// </summary>
        public void CALLAZA_m_SaveFileDialog(string callaza_a_sStringToSave, string callaza_a_sInitialDirectory, string callaza_a_sFileName, string callaza_a_sFilterDescription, string callaza_a_sFilterExtension, Encoding callaza_a_Encoding)
        {
            callaza_i_Encoding = callaza_a_Encoding;
            callaza_i_sSaveFileDialogInitialDirectory = callaza_a_sInitialDirectory;
            callaza_i_sSaveFileName = callaza_a_sFileName;
            callaza_i_sSaveFileDialogFilter = callaza_a_sFilterDescription + "|*." + callaza_a_sFilterExtension;
            callaza_i_sStringToSave = callaza_a_sStringToSave;
            CALLAZA_m_SaveDialog();
        }

        /// <summary>
        /// Only asks for a target path and returns it; nothing is written. A cancelled dialog
        /// returns "", and the passed file name is only the preset.
        /// </summary>
        public string CALLAZA_m_SetFileDialog(string callaza_a_sInitialDirectory, string callaza_a_sFileName, string callaza_a_sFilterDescription, string callaza_a_sFilterExtension, SAPbouiCOM.Form callaza_a_sboParentForm)
        {
            callaza_i_sSaveFileDialogInitialDirectory = callaza_a_sInitialDirectory;
            callaza_i_sSaveFileName = callaza_a_sFileName;
            callaza_i_sSaveFileDialogFilter = callaza_a_sFilterDescription + "|*." + callaza_a_sFilterExtension;
            Thread callaza_l_thFileDialog = new Thread(new ThreadStart(CALLAZA_m_SetFDialog));
            callaza_l_thFileDialog.SetApartmentState(ApartmentState.STA);
            callaza_l_thFileDialog.Start();
            callaza_l_thFileDialog.Join();

            if (callaza_a_sboParentForm != null)
            {
                callaza_a_sboParentForm.Update();
            }

            callaza_l_thFileDialog.Abort();

            return callaza_i_sSaveFileName;
        }

        /// <summary>
        /// Same path picker on the calling thread, which therefore has to be STA.
        /// </summary>
        public string CALLAZA_m_SetFileDialog(string callaza_a_sInitialDirectory, string callaza_a_sFileName, string callaza_a_sFilterDescription, string callaza_a_sFilterExtension)
        {
            callaza_i_sSaveFileDialogInitialDirectory = callaza_a_sInitialDirectory;
            callaza_i_sSaveFileName = callaza_a_sFileName;
            callaza_i_sSaveFileDialogFilter = callaza_a_sFilterDescription + "|*." + callaza_a_sFilterExtension;
            CALLAZA_m_SetFDialog();

            return callaza_i_sSaveFileName;
        }

        /// <summary>
        /// Folder picker on an STA thread. The root folder limits browsing to that special folder's
        /// tree, and the result comes back through the shared field.
        /// </summary>
        public string CALLAZA_m_FolderBrowserDialog(Environment.SpecialFolder callaza_a_eRootFolder, string callaza_a_sDescription, SAPbouiCOM.Form callaza_a_sboParentForm)
        {
            callaza_i_enumFolderBrowserDialogRootFolder = callaza_a_eRootFolder;
            callaza_i_sDescription = callaza_a_sDescription;
            Thread callaza_l_thFolderDialog = new Thread(new ThreadStart(CALLAZA_m_FolderDialog));
            callaza_l_thFolderDialog.SetApartmentState(ApartmentState.STA);
            callaza_l_thFolderDialog.Start();
            callaza_l_thFolderDialog.Join();

            if (callaza_a_sboParentForm != null)
            {
                callaza_a_sboParentForm.Update();
            }

            callaza_l_thFolderDialog.Abort();
            return callaza_i_sSelectedPath;
        }

        /// <summary>
        /// Folder picker on the calling thread, which therefore has to be STA.
        /// </summary>
        public string CALLAZA_m_FolderBrowserDialog(Environment.SpecialFolder callaza_a_eRootFolder, string callaza_a_sDescription)
        {
            callaza_i_enumFolderBrowserDialogRootFolder = callaza_a_eRootFolder;
            callaza_i_sDescription = callaza_a_sDescription;
            CALLAZA_m_FolderDialog();
            return callaza_i_sSelectedPath;
        }


        /// <summary>
        /// Printer picker on an STA thread; it returns the chosen printer's name, or "" when the
        /// dialog is cancelled.
        /// </summary>
        public string CALLAZA_m_PrintBrowserDialog(SAPbouiCOM.Form callaza_a_sboParentForm)
        {
            Thread callaza_l_thPrintDialog = new Thread(new ThreadStart(CALLAZA_m_PrintDialog));
            callaza_l_thPrintDialog.SetApartmentState(ApartmentState.STA);
            callaza_l_thPrintDialog.Start();
            callaza_l_thPrintDialog.Join();

            if (callaza_a_sboParentForm != null)
            {
                callaza_a_sboParentForm.Update();
            }

            callaza_l_thPrintDialog.Abort();
            return callaza_i_sPrinterName;
        }

        /// <summary>
        /// Printer picker on the calling thread, which therefore has to be STA.
        /// </summary>
        public string CALLAZA_m_PrintBrowserDialog()
        {
            CALLAZA_m_PrintDialog();
            return callaza_i_sPrinterName;
        }
       
        /// <summary>
        /// Shows the accumulated message as an error or a warning and then clears it, so the next
        /// CALLAZA_p_Message assignment starts a fresh text.
        /// </summary>
        public void CALLAZA_m_SetStatusBarMessage(BoMessageTime callaza_a_sboBoMessageTime, bool bIsError)
        {
            callaza_i_sboApplication.StatusBar.SetText(callaza_i_sMessage, callaza_a_sboBoMessageTime, bIsError ? BoStatusBarMessageType.smt_Error : BoStatusBarMessageType.smt_Warning);
            callaza_i_sMessage = null;
        }

        /// <summary>
        /// Shows the given text with any message type and leaves the accumulated message untouched.
        /// </summary>
        public void CALLAZA_m_SetStatusBarMessage(string callaza_a_sMessage, BoMessageTime callaza_a_sboMessageTime, BoStatusBarMessageType callaza_a_sboStatusBarMessageType)
        {
            callaza_i_sboApplication.StatusBar.SetText(callaza_a_sMessage, callaza_a_sboMessageTime, callaza_a_sboStatusBarMessageType);
        }


        /// <summary>
        /// Shows the accumulated message in a Windows message box and then clears it.
        /// </summary>
        public void CALLAZA_m_WinMessage()
        {
            System.Windows.Forms.MessageBox.Show(callaza_i_sMessage);
            callaza_i_sMessage = null;
        }

        //Získa licenčný kľúč z *.lic
        public string CALLAZA_m_GetLicenceKeyFile(out bool callaza_a_bExistLSB, out bool callaza_a_bExistLICold)
        {
            // Looks in the start-up folder. First, when the company ICO is known, it reads
            // "<AddOnName>_<ICO>.lic". Then it notes "<AddOnName>.lic" as the old file and reads
            // it only if the first one was missing. Finally it notes whether "<AddOnName>.lsb"
            // exists. It returns the first line read, or "", and shows errors instead of throwing.
            string callaza_l_sAn = "";
            callaza_a_bExistLSB = false;
            callaza_a_bExistLICold = false;

            StreamReader callaza_l_swLic = null;
            try
            {
                bool callaza_l_bExistLIC = false;
                string[] callaza_l_saExistFile;

                if (callaza_i_sCompanyICO != "")
                {
                    // For add-on "ABC" and ICO "123" the pattern is "ABC_123.lic"; matching uses
                    // Directory.GetFiles, so only the first hit is read.
                    callaza_l_saExistFile = Directory.GetFiles(callaza_i_sAddOnStartUpPath, callaza_i_sAddOnName + "_" + callaza_i_sCompanyICO + ".lic");
                    if (callaza_l_saExistFile.Length > 0)
                    {
                        callaza_l_bExistLIC = true;
                        callaza_l_swLic = new StreamReader(callaza_l_saExistFile[0]);
                        callaza_l_sAn = callaza_l_swLic.ReadLine();
                        // ReadLine returns null for an empty file, which is turned into "" so
                        // callers only ever see a string.
                        if (callaza_l_sAn == null)
                            callaza_l_sAn = "";
                    }
                }

                callaza_l_saExistFile = Directory.GetFiles(callaza_i_sAddOnStartUpPath, callaza_i_sAddOnName + ".lic");
                if (callaza_l_saExistFile.Length > 0)
                {
                    callaza_a_bExistLICold = true;
                    // The ICO-specific key wins; the old file only marks that it exists.
                    if (callaza_l_bExistLIC == false)
                    {
                        callaza_l_swLic = new StreamReader(callaza_l_saExistFile[0]);
                        callaza_l_sAn = callaza_l_swLic.ReadLine();
                        if (callaza_l_sAn == null)
                            callaza_l_sAn = "";
                    }
                }

                callaza_l_saExistFile = Directory.GetFiles(callaza_i_sAddOnStartUpPath, callaza_i_sAddOnName + ".lsb");
                if (callaza_l_saExistFile.Length > 0)
                {
                    callaza_a_bExistLSB = true;
                }
            }
            catch (System.Exception callaza_l_clsErr)
            {
                CALLAZA_p_SboApplication.MessageBox(callaza_i_sBaseFormName + " :: GetLicenceKeyFile :: " + callaza_l_clsErr.Message, 1, "OK", "", "");
            }
            finally
            {
                // Closes the reader that was opened last; the finally runs on both success and
                // error.
                if (callaza_l_swLic != null)
                {
                    callaza_l_swLic.Close();
                }
            }

            return callaza_l_sAn;
        }

        //Registrácia licenčného kľúča v *.lic
        public void CALLAZA_m_RegistryLicenceKeyFile(string callaza_a_sLicenceKey)
        {
            // Writes the key into "<AddOnName>_<ICO>.lic", replacing any earlier content, then
            // deletes the .lsb file and the old "<AddOnName>.lic". After a successful call
            // CALLAZA_m_GetLicenceKeyFile reports neither of them.
            StreamWriter callaza_l_swLic = null;

            //Zapisanie licenčného kľúča

            try
            {
                // With an empty ICO the name becomes "<AddOnName>_.lic", which
                // CALLAZA_m_GetLicenceKeyFile never reads, because it skips that lookup when the
                // ICO is empty.
                string[] callaza_l_saExistFile = Directory.GetFiles(callaza_i_sAddOnStartUpPath, callaza_i_sAddOnName + "_" + callaza_i_sCompanyICO + ".lic");

                if (callaza_l_saExistFile.Length > 0)
                {
                    callaza_l_swLic = new StreamWriter(callaza_l_saExistFile[0], false);
                }
                else
                {
                    callaza_l_swLic = new StreamWriter(callaza_i_sAddOnStartUpPath + callaza_i_sAddOnName + "_" + callaza_i_sCompanyICO + ".lic", false);
                }

                // Written without a line break; since ReadLine takes everything up to the first
                // break or the end, the whole key comes back as one line.
                callaza_l_swLic.Write(callaza_a_sLicenceKey);

                //Vymazanie sériového súboru
                callaza_l_saExistFile = Directory.GetFiles(callaza_i_sAddOnStartUpPath, callaza_i_sAddOnName + ".lsb");
                // The cleanup runs only after a successful write, so an exception while writing
                // leaves the .lsb and the old .lic in place.
                if (callaza_l_saExistFile.Length > 0)
                {
                    File.Delete(callaza_l_saExistFile[0]);
                }

                //Vymazanie starého licenčného súboru
                callaza_l_saExistFile = Directory.GetFiles(callaza_i_sAddOnStartUpPath, callaza_i_sAddOnName + ".lic");
                if (callaza_l_saExistFile.Length > 0)
                {
                    File.Delete(callaza_l_saExistFile[0]);
                }
            }
            catch (System.Exception callaza_l_clsErr)
            {
                CALLAZA_p_SboApplication.MessageBox(callaza_i_sBaseFormName + " :: RegistryLicenceKeyFile :: " + callaza_l_clsErr.Message, 1, "OK", "", "");
            }
            finally
            {
                if (callaza_l_swLic != null)
                {
                    callaza_l_swLic.Close();
                }
            }
        }

        //Získa licenčný kľúč z tabuľky nastavení
        private string CALLAZA_m_GetLicenceKeyDB()
        {
            // Reads the encrypted key from the "U_CALLAZA_LIC" setting, but only when that licence
            // field exists, and decrypts it with the same first argument that
            // CALLAZA_m_RegistryLicenceKeyDB encrypts with. A decryption failure is ignored and
            // gives "".
            string callaza_l_sAn = "";
            try
            {
                string callaza_l_sLIC = "";
                if (CALLAZA_p_Bussiness.CALLAZA_m_ExistLic("CALLAZA_LIC"))
                {
                    callaza_l_sLIC = CALLAZA_p_Bussiness.CALLAZA_m_GetNastavenia("U_CALLAZA_LIC");

                    try
                    {
                        if (callaza_l_sLIC != "")
                            callaza_l_sAn = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", callaza_l_sLIC);
                    }
                    catch
                    {
                    }
                }
            }
            catch (System.Exception callaza_l_clsErr)
            {
                CALLAZA_p_SboApplication.MessageBox(callaza_i_sBaseFormName + " :: GetLicenceKeyDB :: " + callaza_l_clsErr.Message, 1, "OK", "", "");
            }
            return callaza_l_sAn;
        }

        //Zapíše licenčný kľúč do tabuľky nastavení
        public void CALLAZA_m_RegistryLicenceKeyDB()
        {
            // Serializes the seven licence fields in a fixed order, each as its length padded to
            // three digits followed by the value, then encrypts the result and stores it in
            // "U_CALLAZA_LIC". "ABCDE" becomes "005ABCDE" and an empty field becomes "000", so
            // every field must stay under 1000 characters.
            try
            {
                int callaza_l_iCount = 3;

                string callaza_l_sCryptInput = "";
                string callaza_l_sCryptOutput = "";

                if (CALLAZA_p_Bussiness.CALLAZA_m_ExistLic("CALLAZA_LIC"))
                {
                    // The order From, To, installation, system, hardware key, ACOD, ICO must match
                    // the readers in CALLAZA_m_GetSboLicence and CALLAZA_m_VerifyLicences, which
                    // cut fields back out in that same sequence.
                    callaza_l_sCryptInput = callaza_l_sCryptInput + callaza_i_sDFLicenceFrom.Length.ToString().PadLeft(callaza_l_iCount, '0') + callaza_i_sDFLicenceFrom;
                    callaza_l_sCryptInput = callaza_l_sCryptInput + callaza_i_sDFLicenceTo.Length.ToString().PadLeft(callaza_l_iCount, '0') + callaza_i_sDFLicenceTo;
                    callaza_l_sCryptInput = callaza_l_sCryptInput + callaza_i_sSBOInstallationNumber.Length.ToString().PadLeft(callaza_l_iCount, '0') + callaza_i_sSBOInstallationNumber;
                    callaza_l_sCryptInput = callaza_l_sCryptInput + callaza_i_sSBOSystemNumber.Length.ToString().PadLeft(callaza_l_iCount, '0') + callaza_i_sSBOSystemNumber;
                    callaza_l_sCryptInput = callaza_l_sCryptInput + callaza_i_sSBOHardwareKeyNumber.Length.ToString().PadLeft(callaza_l_iCount, '0') + callaza_i_sSBOHardwareKeyNumber;
                    callaza_l_sCryptInput = callaza_l_sCryptInput + callaza_i_sDFLicenceACOD.Length.ToString().PadLeft(callaza_l_iCount, '0') + callaza_i_sDFLicenceACOD;
                    callaza_l_sCryptInput = callaza_l_sCryptInput + callaza_i_sDFLicenceICO.Length.ToString().PadLeft(callaza_l_iCount, '0') + callaza_i_sDFLicenceICO;

                    callaza_l_sCryptOutput = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_EncryptDataG("A", callaza_l_sCryptInput);

                    //Update registra
                    CALLAZA_p_Bussiness.CALLAZA_m_UpdateLic(callaza_l_sCryptOutput, "U_CALLAZA_LIC");
                }
            }
            catch (System.Exception callaza_l_clsErr)
            {
                CALLAZA_p_SboApplication.MessageBox(callaza_i_sBaseFormName + " :: RegistryLicenceKeyDB :: " + callaza_l_clsErr.Message, 1, "OK", "", "");
            }
        }


        //Získa hashovaný licenčný kľúč z tabuľky nastavení
        private string CALLAZA_m_GetLicenceKeyDB2()
        {
            // Returns the stored "U_CALLAZA_LICF" value as it is, without decrypting it, or ""
            // when the field is missing or empty.
            string callaza_l_sLicKeyHashed = "";
            try
            {
                string callaza_l_sLIC = "";
                if (CALLAZA_p_Bussiness.CALLAZA_m_ExistLic("CALLAZA_LICF"))
                {
                    callaza_l_sLIC = CALLAZA_p_Bussiness.CALLAZA_m_GetNastavenia("U_CALLAZA_LICF");

                    try
                    {
                        if (callaza_l_sLIC != "")
                            callaza_l_sLicKeyHashed = callaza_l_sLIC;
                    }
                    catch
                    {
                    }
                }
            }
            catch (System.Exception callaza_l_clsErr)
            {
                CALLAZA_p_SboApplication.MessageBox(callaza_i_sBaseFormName + " :: GetLicenceKeyDB :: " + callaza_l_clsErr.Message, 1, "OK", "", "");
            }
            return callaza_l_sLicKeyHashed;
        }

        //Zapíše hashovaný licenčný kľúč do tabuľky nastavení
        public void CALLAZA_m_RegistryLicenceKeyDB2(string callaza_a_sLicenceKeyHashed)
        {
            // Stores the given hash string as it is in "U_CALLAZA_LICF", but only when that field
            // exists.
            try
            {
                if (CALLAZA_p_Bussiness.CALLAZA_m_ExistLic("CALLAZA_LICF"))
                {
                    //Update registra
                    CALLAZA_p_Bussiness.CALLAZA_m_UpdateLic(callaza_a_sLicenceKeyHashed, "U_CALLAZA_LICF");
                }
            }
            catch (System.Exception callaza_l_clsErr)
            {
                CALLAZA_p_SboApplication.MessageBox(callaza_i_sBaseFormName + " :: RegistryLicenceKeyDB :: " + callaza_l_clsErr.Message, 1, "OK", "", "");
            }
        }


        /// <summary>
        /// Checks the current licence first and, if that does not pass without a hard error, the
        /// historical ones. A licence counts only when its keyed hash matches the stored one and
        /// CALLAZA_m_Verify1Licence accepts it. Success sets the valid flag and may warn about
        /// expiry. Failure shows the last message while the add-on is active. Without history rows
        /// the licence fields are cleared and false is returned.
        /// </summary>
        public bool CALLAZA_m_VerifyLicences()
        {
            bool callaza_l_bAnsw = false;
            System.Data.DataTable callaza_l_dtLicenceHist = null;
            try
            {
                int callaza_l_iCount = 3;
                // Despite its name this value is used as a number of days: a licence ending on day
                // D stays usable until D+15, and between those days only a warning is raised.
                int callaza_l_iHashLen = 15;



                //Zistenie či historia licencií je
                callaza_l_dtLicenceHist = CALLAZA_p_Bussiness.CALLAZA_m_GetHistLicences();
                // An empty or missing history means no licence; the else branch at the end clears
                // the licence fields.
                if ((callaza_l_dtLicenceHist != null) && (callaza_l_dtLicenceHist.Rows.Count > 0))
                {
                    string callaza_l_sMsg = "";
                    string callaza_l_sMsgLast = "";
                    bool callaza_l_bMessagePlus = false;
                    bool callaza_l_bHardError = false;

                    //vnajprv overenie ci platne je aktualna licencia
                    string callaza_l_sCurDate = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                    // The grace end date is filled in only for a licence whose hash matches; the
                    // expiry warning below reads the last value assigned.
                    string callaza_l_sDFLicenceToPlusSql = "";

                    //Overenie hashu
                    CALLAZA_Hashing callaza_l_clsHashing;
                    // The hash key is built from the add-on code's first character, the add-on
                    // name and the code's second character. A code shorter than two characters
                    // makes Substring throw, which ends in the outer catch with false.
                    byte[] callaza_l_baKey;
                    string callaza_l_sHashed;
                    string callaza_l_sHashedAct;

                    DataRow[] callaza_l_drow;
                    //verifikacia aktualnej licencie
                    callaza_l_drow = callaza_l_dtLicenceHist.Select("typ='N'");
                    // The row whose typ is 'N' holds the current licence; only the first such row
                    // is checked.
                    if (callaza_l_drow.Length > 0)
                    {
                        callaza_l_sHashed = callaza_l_drow[0]["U_CALLAZA_LICF"].ToString();

                        callaza_l_baKey = System.Text.Encoding.ASCII.GetBytes(callaza_i_sAddOnCode.Substring(0, 1) + callaza_i_sAddOnName + callaza_i_sAddOnCode.Substring(1, 1));

                        // The hash input joins the seven current fields directly, without the
                        // length prefixes used in the encrypted form, in the same order as the
                        // encrypted form.
                        callaza_l_sHashedAct = callaza_i_sDFLicenceFrom + callaza_i_sDFLicenceTo + callaza_i_sSBOInstallationNumber + callaza_i_sSBOSystemNumber + callaza_i_sSBOHardwareKeyNumber + callaza_i_sDFLicenceACOD + callaza_i_sDFLicenceICO;
                        callaza_l_clsHashing = new CALLAZA_Hashing(callaza_l_baKey, System.Text.Encoding.ASCII);
                        callaza_l_sHashedAct = callaza_l_clsHashing.CALLAZA_m_ComputeHash(callaza_l_sHashedAct);


                        // A stored hash that does not match means the current fields are not
                        // trusted; they are cleared, and the history may still supply a valid
                        // licence.
                        if (callaza_l_sHashed == callaza_l_sHashedAct)
                        {
                            callaza_l_sDFLicenceToPlusSql = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateTimeToSql(CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToDateTime(callaza_i_sDFLicenceTo).AddDays(callaza_l_iHashLen));
                            // The current message is saved separately, so a failure report can
                            // prefer it over messages from history rows.
                            callaza_l_bAnsw = CALLAZA_m_Verify1Licence(callaza_l_sCurDate, callaza_i_sDFLicenceACOD, callaza_i_sDFLicenceICO, callaza_i_sDFLicenceFrom, callaza_i_sDFLicenceTo, callaza_l_sDFLicenceToPlusSql, out callaza_l_bHardError, out callaza_l_bMessagePlus, out callaza_l_sMsg);
                            callaza_l_sMsgLast = callaza_l_sMsg;
                        }
                        else
                        {
                            //Nastavenie na neplatnú licenciu
                            callaza_i_sDFLicenceACOD = "";
                            // Clearing the fields also means the current values do not reappear in
                            // later hashes or in messages.
                            callaza_i_sDFLicenceICO = "";
                            callaza_i_sDFLicenceFrom = "";
                            callaza_i_sDFLicenceTo = "";
                        }
                    }

                    if (callaza_l_bAnsw == false)
                    {
                        // A wrong add-on code or ICO is final: the history is not searched, and
                        // the message is shown only while the add-on is active.
                        if (callaza_l_bHardError == true)
                        {
                            if (callaza_i_bAddOnActive)
                            {
                                CALLAZA_p_SboApplication.MessageBox(callaza_l_sMsg, 1, "OK", "", "");
                            }
                            return callaza_l_bAnsw;
                        }
                    }

                    if (callaza_l_bAnsw == false && callaza_l_bHardError == false)
                    {
                        //Odstupňovaná verifikácia licencii
                        callaza_l_drow = callaza_l_dtLicenceHist.Select("typ='L'");
                        // First pass: decrypts each historical key and caches its dates and full
                        // text in the LFROM, LTO and LIC columns, so the second pass can sort by
                        // end date.
                        if (callaza_l_drow.Length > 0)
                        {
                            foreach (DataRow callaza_l_dr in callaza_l_drow)
                            {
                                string callaza_l_tmpLicence;
                                string callaza_l_sLicStr = callaza_l_dr["U_CALLAZA_LIC"].ToString();
                                callaza_l_tmpLicence = "";
                                if (callaza_l_sLicStr != "")
                                {
                                    callaza_l_tmpLicence = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", callaza_l_sLicStr);
                                    // Assumes 8-character dates: From starts at index 3, and To
                                    // starts at 3+8+3 = 14, right after the From field and To's
                                    // own three-digit length.
                                    callaza_l_dr["LFROM"] = callaza_l_tmpLicence.Substring(callaza_l_iCount, 8);
                                    callaza_l_dr["LTO"] = callaza_l_tmpLicence.Substring(callaza_l_iCount + 8 + callaza_l_iCount, 8);
                                    callaza_l_dr["LIC"] = callaza_l_tmpLicence;
                                }
                            }
                        }

                        // Sorted by LTO ascending, so the historical licence with the earliest end
                        // date is tried first and the first one that passes wins.
                        callaza_l_drow = callaza_l_dtLicenceHist.Select("typ='L'", "LTO");
                        foreach (DataRow callaza_l_dr in callaza_l_drow)
                        {
                            bool callaza_l_bLoopAns = false;

                            int callaza_l_iTmpLen;
                            string callaza_l_tmpLicence;
                            string callaza_l_DFLicenceFrom;
                            string callaza_l_DFLicenceTo;
                            string callaza_l_SBOInstallationNumber;
                            string callaza_l_SBOSystemNumber;
                            string callaza_l_SBOHardwareKeyNumber;
                            string callaza_l_DFLicenceACOD;
                            string callaza_l_DFLicenceICO;
                            string callaza_l_sHashInput;

                            callaza_l_sHashed = callaza_l_dr["U_CALLAZA_LICF"].ToString();
                            callaza_l_sHashedAct = "";

                            callaza_l_tmpLicence = callaza_l_dr["LIC"].ToString();
                            // A row without decrypted text ends the whole search, not only that
                            // row.
                            if (callaza_l_tmpLicence == "")
                                break;


                            // Each block reads a three-digit length, takes that many characters,
                            // and drops both from the front. "005ABCDE003XYZ" gives "ABCDE",
                            // leaving "003XYZ".
                            callaza_l_iTmpLen = int.Parse(callaza_l_tmpLicence.Substring(0, callaza_l_iCount));
                            callaza_l_DFLicenceFrom = callaza_l_tmpLicence.Substring(callaza_l_iCount, callaza_l_iTmpLen);
                            callaza_l_tmpLicence = callaza_l_tmpLicence.Substring(callaza_l_iCount + callaza_l_iTmpLen);

                            callaza_l_iTmpLen = int.Parse(callaza_l_tmpLicence.Substring(0, callaza_l_iCount));
                            callaza_l_DFLicenceTo = callaza_l_tmpLicence.Substring(callaza_l_iCount, callaza_l_iTmpLen);
                            callaza_l_tmpLicence = callaza_l_tmpLicence.Substring(callaza_l_iCount + callaza_l_iTmpLen);

                            callaza_l_iTmpLen = int.Parse(callaza_l_tmpLicence.Substring(0, callaza_l_iCount));
                            callaza_l_SBOInstallationNumber = callaza_l_tmpLicence.Substring(callaza_l_iCount, callaza_l_iTmpLen);
                            callaza_l_tmpLicence = callaza_l_tmpLicence.Substring(callaza_l_iCount + callaza_l_iTmpLen);

                            callaza_l_iTmpLen = int.Parse(callaza_l_tmpLicence.Substring(0, callaza_l_iCount));
                            callaza_l_SBOSystemNumber = callaza_l_tmpLicence.Substring(callaza_l_iCount, callaza_l_iTmpLen);
                            callaza_l_tmpLicence = callaza_l_tmpLicence.Substring(callaza_l_iCount + callaza_l_iTmpLen);

                            callaza_l_iTmpLen = int.Parse(callaza_l_tmpLicence.Substring(0, callaza_l_iCount));
                            callaza_l_SBOHardwareKeyNumber = callaza_l_tmpLicence.Substring(callaza_l_iCount, callaza_l_iTmpLen);
                            callaza_l_tmpLicence = callaza_l_tmpLicence.Substring(callaza_l_iCount + callaza_l_iTmpLen);

                            callaza_l_iTmpLen = int.Parse(callaza_l_tmpLicence.Substring(0, callaza_l_iCount));
                            callaza_l_DFLicenceACOD = callaza_l_tmpLicence.Substring(callaza_l_iCount, callaza_l_iTmpLen);
                            callaza_l_tmpLicence = callaza_l_tmpLicence.Substring(callaza_l_iCount + callaza_l_iTmpLen);

                            callaza_l_iTmpLen = int.Parse(callaza_l_tmpLicence.Substring(0, callaza_l_iCount));
                            callaza_l_DFLicenceICO = callaza_l_tmpLicence.Substring(callaza_l_iCount, callaza_l_iTmpLen);
                            callaza_l_tmpLicence = callaza_l_tmpLicence.Substring(callaza_l_iCount + callaza_l_iTmpLen);



                            //Overenie hashu
                            callaza_l_baKey = System.Text.Encoding.ASCII.GetBytes(callaza_i_sAddOnCode.Substring(0, 1) + callaza_i_sAddOnName + callaza_i_sAddOnCode.Substring(1, 1));

                            // The historical hash uses the same key and the same field order as
                            // the current licence check above.
                            callaza_l_sHashInput = callaza_l_DFLicenceFrom + callaza_l_DFLicenceTo + callaza_l_SBOInstallationNumber + callaza_l_SBOSystemNumber + callaza_l_SBOHardwareKeyNumber + callaza_l_DFLicenceACOD + callaza_l_DFLicenceICO;
                            callaza_l_clsHashing = new CALLAZA_Hashing(callaza_l_baKey, System.Text.Encoding.ASCII);
                            callaza_l_sHashedAct = callaza_l_clsHashing.CALLAZA_m_ComputeHash(callaza_l_sHashInput);


                            // A historical row whose hash does not match is skipped without any
                            // message.
                            if (callaza_l_sHashed == callaza_l_sHashedAct)
                            {
                                callaza_l_sDFLicenceToPlusSql = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateTimeToSql(CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToDateTime(callaza_l_DFLicenceTo).AddDays(callaza_l_iHashLen));
                                callaza_l_bLoopAns = CALLAZA_m_Verify1Licence(callaza_l_sCurDate, callaza_l_DFLicenceACOD, callaza_l_DFLicenceICO, callaza_l_DFLicenceFrom, callaza_l_DFLicenceTo, callaza_l_sDFLicenceToPlusSql, out callaza_l_bHardError, out callaza_l_bMessagePlus, out callaza_l_sMsg);
                            }

                            //Ak bola licencia platná tak sa ďalej nevykonáva
                            if (callaza_l_bLoopAns == true)
                            {
                                callaza_l_bAnsw = true;
                                break;
                            }
                        }
                    }

                    //Odpamäťanie parametrov historických licencii

                    if (callaza_l_bAnsw == true)
                    {
                        // Only success touches the valid flag; a failure leaves the earlier value
                        // in place.
                        callaza_i_bLicenceValid = callaza_l_bAnsw;

                        if (callaza_i_bAddOnActive)
                        {
                            //Info o skončení platnosti licencie

                            //Konvertovanie dátumov
                            DateTime callaza_l_dtmActual = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToDateTime(callaza_l_sCurDate);
                            // Days left are counted to the end of the grace period, not to the
                            // licence end date itself.
                            DateTime callaza_l_dtmEnd = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToDateTime(callaza_l_sDFLicenceToPlusSql);

                            //Určenie počtu dní
                            TimeSpan callaza_l_tsWarrning = callaza_l_dtmEnd.Subtract(callaza_l_dtmActual);
                            int callaza_l_iDayNEnd = callaza_l_tsWarrning.Days;

                            //Určenie počtu dní oznamu
                            int callaza_l_iDayCount = int.Parse(CALLAZA_p_Bussiness.CALLAZA_m_GetNastaveniaMain("U_CALLAZA_WLIC"));

                            // Warns when fewer days remain than the "U_CALLAZA_WLIC" setting, or
                            // when the date already lies in the grace period. With 10 days left
                            // and a setting of 30 the warning appears. A non-numeric setting
                            // throws into the catch, but the method still returns true.
                            if ((callaza_l_iDayNEnd < callaza_l_iDayCount) || (callaza_l_bMessagePlus == true))
                            {
                                callaza_l_sMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_VerifyLicences_05");
                                callaza_l_sMsg = callaza_l_sMsg.Replace("%par1%", callaza_i_sAddOnName);
                                callaza_l_sMsg = callaza_l_sMsg.Replace("%par2%", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_l_sDFLicenceToPlusSql));

                                CALLAZA_p_SboApplication.MessageBox(callaza_l_sMsg, 1, "OK", "", "");
                            }
                        }
                    }
                    else
                    {
                        // On failure, the current licence's message is preferred over the one left
                        // by the last history row, and it is shown only while the add-on is
                        // active.
                        if ((callaza_l_sMsg != "") || (callaza_l_sMsgLast != ""))
                        {
                            if (callaza_i_bAddOnActive)
                            {
                                if (callaza_l_sMsgLast != "")
                                {
                                    callaza_l_sMsg = callaza_l_sMsgLast;
                                }

                                CALLAZA_p_SboApplication.MessageBox(callaza_l_sMsg, 1, "OK", "", "");
                            }
                        }
                    }
                }
                else
                {
                    // Without history every licence field is cleared, so no stale values reach
                    // later hashes or messages.
                    callaza_i_sDFLicenceACOD = "";
                    callaza_i_sDFLicenceICO = "";
                    callaza_i_sDFLicenceFrom = "";
                    callaza_i_sDFLicenceTo = "";
                }
            }
            catch (System.Exception callaza_l_clsErr)
            {
                CALLAZA_p_SboApplication.MessageBox(callaza_i_sBaseFormName + " :: VerifyLicences :: " + callaza_l_clsErr.Message, 1, "OK", "", "");
            }
            finally
            {
                //Uvočnenie zdrojov
                CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(callaza_l_dtLicenceHist);
            }

            return callaza_l_bAnsw;
        }

        /// <summary>
        /// Checks one licence. A wrong add-on code or ICO is a hard error. Today before the start
        /// date is an error. Today after the end but not after the grace end only sets the message
        /// flag; past the grace end it is an error. Dates are compared as integers, so they must be
        /// numeric strings whose numeric order follows date order.
        /// </summary>
        public bool CALLAZA_m_Verify1Licence(string a_sDate, string a_sDFLicenceACOD, string a_sDFLicenceICO, string a_sDFLicenceFrom,
                                         string a_sDFLicenceTo, string a_sDFLicenceToPlus, out bool a_bHardError, out bool a_bMessagePlus, out string a_sErrMsg)
        {
            bool callaza_l_bAnsw = false;
            a_bHardError = false;
            a_bMessagePlus = false;
            a_sErrMsg = "";

            try
            {
                int callaza_l_iErr = 0;

                if (a_sDFLicenceACOD != callaza_i_sAddOnCode)
                {
                    a_bHardError = true;
                    callaza_l_iErr++;
                    a_sErrMsg = a_sErrMsg + "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_Verify1Licence_01");
                }

                if (a_sDFLicenceICO != callaza_i_sCompanyICO)
                {
                    a_bHardError = true;
                    callaza_l_iErr++;
                    a_sErrMsg = a_sErrMsg + "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_Verify1Licence_02");
                }

                // With today 100, From 50, To 90 and grace end 105, neither date check is an
                // error; only the grace message flag is set, and the method returns true.
                if (CALLAZA_m_ParseInt(a_sDate) < CALLAZA_m_ParseInt(a_sDFLicenceFrom))
                {
                    callaza_l_iErr++;
                    a_sErrMsg = a_sErrMsg + "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_Verify1Licence_03");
                }
                if (CALLAZA_m_ParseInt(a_sDate) > CALLAZA_m_ParseInt(a_sDFLicenceTo))
                {
                    //Určenie či je treba text správy alebo error
                    if (CALLAZA_m_ParseInt(a_sDate) > CALLAZA_m_ParseInt(a_sDFLicenceToPlus))
                    {
                        callaza_l_iErr++;
                        a_sErrMsg = a_sErrMsg + "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_Verify1Licence_04");
                    }
                    else
                    {
                        a_bMessagePlus = true;
                    }
                }

                // Messages are joined with CR LF. A single error has its leading break removed,
                // giving "Name: text"; with two or more the break is kept, so each text starts on
                // its own line after the name.
                if (a_sErrMsg != "")
                {
                    if (callaza_l_iErr > 1)
                    {
                        a_sErrMsg = callaza_i_sAddOnName + ": " + a_sErrMsg;
                    }
                    else
                    {
                        a_sErrMsg = callaza_i_sAddOnName + ": " + a_sErrMsg.Substring(2);
                    }
                }
                else
                {
                    callaza_l_bAnsw = true;
                }
            }
            catch (System.Exception callaza_l_clsErr)
            {
                // Non-numeric dates make the integer parse throw; that ends here with a message
                // box, false and no hard error.
                CALLAZA_p_SboApplication.MessageBox(callaza_i_sBaseFormName + " :: Verify1Licence :: " + callaza_l_clsErr.Message, 1, "OK", "", "");
            }

            return callaza_l_bAnsw;
        }

        //Převzetí licenčních klíčů ze systému SAP
        public void CALLAZA_m_GetSboLicence(bool callaza_a_bMain, bool callaza_a_bRefreshSBO)
        {
            // Always reads the company ICO. The main instance, or any caller asking for a refresh,
            // reads the installation, system and hardware key numbers from a SAP system form.
            // Other instances copy those numbers from the main add-on and decode the key stored in
            // the database. Only that last path fills the licence fields.
            try
            {
                int callaza_l_iCount = 3;
                string callaza_l_sTmpLicence = "";

                //Získanie ičko pracovnej spoločnosti
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("AdditionalIdNumber", ref callaza_i_sCompanyICO);


                // The main instance leaves the temporary key empty here, so it never fills the
                // licence fields from the database in this method.
                if ((callaza_a_bMain == true) || (callaza_a_bRefreshSBO == true))
                {
                    //Kontrola či nie je otvorený modálny dialog o informáciach
                    bool callaza_l_bModal = false;

                    // A modal form of type "1320000702" being open only suppresses the error box
                    // when reading the numbers fails.
                    foreach (SAPbouiCOM.Form callaza_l_AFrm in CALLAZA_p_SboApplication.Forms)
                    {
                        if (callaza_l_AFrm.TypeEx == "1320000702" && callaza_l_AFrm.Modal)
                        {
                            callaza_l_bModal = true;
                            break;
                        }
                    }

                    SAPbouiCOM.Form callaza_l_sboForm;

                    try
                    {
                        // Opens the form behind menu item "257", takes the first form of type
                        // 999999, hides it and reads the three numbers from its items "69", "77"
                        // and "79".
                        CALLAZA_p_SboApplication.ActivateMenuItem("257");
                        callaza_l_sboForm = CALLAZA_p_SboApplication.Forms.GetFormByTypeAndCount(999999, 0);

                        callaza_l_sboForm.Visible = false;

                        callaza_i_sSBOInstallationNumber = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_l_sboForm, "69").ToString();
                        callaza_i_sSBOSystemNumber = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_l_sboForm, "77").ToString();
                        callaza_i_sSBOHardwareKeyNumber = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_l_sboForm, "79").ToString();

                        // The system form is closed right after reading, and the numbers are
                        // copied to the main add-on for segments created later.
                        callaza_l_sboForm.Close();

                        callaza_i_clsMainAddOn.CALLAZA_p_SBOInstallationNumber = callaza_i_sSBOInstallationNumber;
                        callaza_i_clsMainAddOn.CALLAZA_p_SBOSystemNumber = callaza_i_sSBOSystemNumber;
                        callaza_i_clsMainAddOn.CALLAZA_p_SBOHardwareKeyNumber = callaza_i_sSBOHardwareKeyNumber;
                    }
                    catch (System.Exception callaza_l_clsErr)
                    {
                        if (callaza_l_bModal == false)
                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sBaseFormName + " :: GetSboLicence :: " + callaza_l_clsErr.Message, 1, "OK", "", "");
                    }
                }
                else
                {
                    if (callaza_a_bMain == false)
                    {
                        // Segments reuse the numbers that the main instance read from the SAP
                        // form.
                        callaza_i_sSBOInstallationNumber = callaza_i_clsMainAddOn.CALLAZA_p_SBOInstallationNumber;
                        callaza_i_sSBOSystemNumber = callaza_i_clsMainAddOn.CALLAZA_p_SBOSystemNumber;
                        callaza_i_sSBOHardwareKeyNumber = callaza_i_clsMainAddOn.CALLAZA_p_SBOHardwareKeyNumber;

                        callaza_l_sTmpLicence = CALLAZA_m_GetLicenceKeyDB();
                    }
                }

                // Decodes the same three-digit length-prefixed layout that
                // CALLAZA_m_RegistryLicenceKeyDB writes. The installation, system and hardware
                // numbers stored in the key replace the values just copied from the main add-on.
                if (callaza_l_sTmpLicence != "")
                {
                    int callaza_l_iTmpLen;

                    try
                    {
                        callaza_l_iTmpLen = int.Parse(callaza_l_sTmpLicence.Substring(0, callaza_l_iCount));
                        callaza_i_sDFLicenceFrom = callaza_l_sTmpLicence.Substring(callaza_l_iCount, callaza_l_iTmpLen);
                        callaza_l_sTmpLicence = callaza_l_sTmpLicence.Substring(callaza_l_iCount + callaza_l_iTmpLen);

                        callaza_l_iTmpLen = int.Parse(callaza_l_sTmpLicence.Substring(0, callaza_l_iCount));
                        callaza_i_sDFLicenceTo = callaza_l_sTmpLicence.Substring(callaza_l_iCount, callaza_l_iTmpLen);
                        callaza_l_sTmpLicence = callaza_l_sTmpLicence.Substring(callaza_l_iCount + callaza_l_iTmpLen);


                        callaza_l_iTmpLen = int.Parse(callaza_l_sTmpLicence.Substring(0, callaza_l_iCount));
                        callaza_i_sSBOInstallationNumber = callaza_l_sTmpLicence.Substring(callaza_l_iCount, callaza_l_iTmpLen);
                        callaza_l_sTmpLicence = callaza_l_sTmpLicence.Substring(callaza_l_iCount + callaza_l_iTmpLen);

                        callaza_l_iTmpLen = int.Parse(callaza_l_sTmpLicence.Substring(0, callaza_l_iCount));
                        callaza_i_sSBOSystemNumber = callaza_l_sTmpLicence.Substring(callaza_l_iCount, callaza_l_iTmpLen);
                        callaza_l_sTmpLicence = callaza_l_sTmpLicence.Substring(callaza_l_iCount + callaza_l_iTmpLen);

                        callaza_l_iTmpLen = int.Parse(callaza_l_sTmpLicence.Substring(0, callaza_l_iCount));
                        callaza_i_sSBOHardwareKeyNumber = callaza_l_sTmpLicence.Substring(callaza_l_iCount, callaza_l_iTmpLen);
                        callaza_l_sTmpLicence = callaza_l_sTmpLicence.Substring(callaza_l_iCount + callaza_l_iTmpLen);


                        callaza_l_iTmpLen = int.Parse(callaza_l_sTmpLicence.Substring(0, callaza_l_iCount));
                        callaza_i_sDFLicenceACOD = callaza_l_sTmpLicence.Substring(callaza_l_iCount, callaza_l_iTmpLen);
                        callaza_l_sTmpLicence = callaza_l_sTmpLicence.Substring(callaza_l_iCount + callaza_l_iTmpLen);

                        callaza_l_iTmpLen = int.Parse(callaza_l_sTmpLicence.Substring(0, callaza_l_iCount));
                        callaza_i_sDFLicenceICO = callaza_l_sTmpLicence.Substring(callaza_l_iCount, callaza_l_iTmpLen);
                        callaza_l_sTmpLicence = callaza_l_sTmpLicence.Substring(callaza_l_iCount + callaza_l_iTmpLen);
                    }
                    catch
                    {
                        callaza_i_sDFLicenceFrom = "";
                        callaza_i_sDFLicenceTo = "";
                        callaza_i_sDFLicenceACOD = "";
                        callaza_i_sDFLicenceICO = "";
                    }
                }
            }
            catch (System.Exception callaza_l_clsErr)
            {
                CALLAZA_p_SboApplication.MessageBox(callaza_i_sBaseFormName + " :: GetSboLicence :: " + callaza_l_clsErr.Message, 1, "OK", "", "");
            }
        }

        public bool CALLAZA_m_ParseLicenceDFL(string callaza_a_sPathFile, SAPbouiCOM.Form callaza_a_sboParenForm, out string callaza_a_sDFLVer, ref ArrayList callaza_a_alWork)
        {
            bool callaza_l_bAnsw = false;
            callaza_a_sDFLVer = "8.80.05.01";

            DataSet callaza_l_dsLicence = new DataSet();

            try
            {
                string callaza_l_sMsg = "";

                XmlReaderSettings callaza_l_xrSettings = new XmlReaderSettings();
                // DTDs are prohibited and no resolver is set, so the reader never processes
                // document types or fetches external resources while loading the file.
                callaza_l_xrSettings.DtdProcessing = DtdProcessing.Prohibit;
                callaza_l_xrSettings.XmlResolver = null;
                using (XmlReader callaza_l_xrLicence = XmlReader.Create(callaza_a_sPathFile, callaza_l_xrSettings))
                {
                    callaza_l_dsLicence.ReadXml(callaza_l_xrLicence);
                }
                System.Data.DataTable callaza_l_dtRow = callaza_l_dsLicence.Tables["row"];
                // The first row of the "row" table holds the header fields; a file without it
                // throws into the catch below.
                DataRow callaza_l_drRow = callaza_l_dtRow.Rows[0];

                if (callaza_l_dtRow.Columns.Contains("FileVersion"))
                    callaza_a_sDFLVer = callaza_l_drRow["FileVersion"].ToString().Trim();

                if (callaza_l_dsLicence.Tables.Contains("segment"))
                {
                    string callaza_l_sMainName = callaza_l_drRow["AddOnName"].ToString();
                    string callaza_l_sClientID = callaza_l_drRow["ClientID"].ToString();
                    string callaza_l_sInstNr = callaza_l_drRow["InstNr"].ToString();
                    string callaza_l_sSystemNr = callaza_l_drRow["SystemNr"].ToString();
                    string callaza_l_sHWKey = callaza_l_drRow["HWKey"].ToString();

                    // The licence must name this add-on; otherwise a message is shown and false is
                    // returned before any segment is touched.
                    if (callaza_l_sMainName != callaza_i_sAddOnName)
                    {
                        callaza_l_sMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_ParseLicenceDFL_02");
                        CALLAZA_p_SboApplication.MessageBox(callaza_l_sMsg, 1, "OK", "", "");
                        return callaza_l_bAnsw;
                    }

                    //Prejdenie všetkých segmentov z licencie
                    bool callaza_l_bFoundSegment;
                    string callaza_l_sSegmentIndex = "";
                    string callaza_l_sSegmentName;

                    string callaza_l_sLStart;
                    string callaza_l_sLStop;
                    string callaza_l_sLKey;

                    CALLAZA_AddOn callaza_l_clsSegment = null;

                    System.Data.DataTable callaza_l_dtSegm = callaza_l_dsLicence.Tables["segment"];

                    foreach (DataRow callaza_l_drSegm in callaza_l_dtSegm.Rows)
                    {
                        callaza_l_bFoundSegment = false;
                        callaza_l_sMsg = "";


                        callaza_l_sSegmentName = callaza_l_drSegm["SegmentName"].ToString();

                        callaza_l_sLStart = callaza_l_drSegm["LStart"].ToString();
                        callaza_l_sLStop = callaza_l_drSegm["LStop"].ToString();
                        callaza_l_sLKey = callaza_l_drSegm["LKey"].ToString();

                        Hashtable callaza_l_hSegment = new Hashtable();


                        // All five header fields and the segment's name, start, stop and key must
                        // be non-empty; otherwise the segment gets the "incomplete" message.
                        if (callaza_l_sSegmentName != "" && callaza_l_sClientID != "" && callaza_l_sInstNr != "" && callaza_l_sSystemNr != "" && callaza_l_sHWKey != "" &&
                            callaza_l_sLStart != "" && callaza_l_sLStop != "" && callaza_l_sLKey != "")
                        {
                            // Each work-list entry is a hashtable whose "CLASS" value is a segment
                            // instance and whose "INDEX" value numbers it. The first instance
                            // whose add-on name equals the segment name is the match.
                            foreach (Hashtable callaza_l_hSeg in callaza_a_alWork)
                            {
                                callaza_l_clsSegment = (CALLAZA_AddOn)callaza_l_hSeg["CLASS"];

                                if (callaza_l_clsSegment.CALLAZA_p_AddOnName == callaza_l_sSegmentName)
                                {
                                    callaza_l_sSegmentIndex = callaza_l_hSeg["INDEX"].ToString();
                                    callaza_l_hSegment = callaza_l_hSeg;
                                    callaza_l_bFoundSegment = true;
                                    break;
                                }
                            }

                            if (callaza_l_bFoundSegment == true)
                            {
                                // The matched entry is marked as parsed and receives the licence
                                // values before validation, so the caller sees them even when
                                // validation fails.
                                callaza_l_hSegment["Parsed"] = true;
                                callaza_l_hSegment["ClientID"] = callaza_l_sClientID;
                                callaza_l_hSegment["LStart"] = callaza_l_sClientID;
                                callaza_l_hSegment["LStart"] = callaza_l_sLStart;
                                callaza_l_hSegment["LStop"] = callaza_l_sLStop;
                                callaza_l_hSegment["LKey"] = callaza_l_sLKey;


                                // Only the stop date is compared with today; the start date is
                                // stored and displayed but not checked.
                                string callaza_l_sCurDate = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);

                                if (callaza_l_sClientID != callaza_i_sCompanyICO)
                                {
                                    callaza_l_sMsg = callaza_l_sMsg + "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_ParseLicenceDFL_03");
                                }
                                if (callaza_l_sInstNr != callaza_i_sSBOInstallationNumber)
                                {
                                    callaza_l_sMsg = callaza_l_sMsg + "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_ParseLicenceDFL_04");
                                }
                                if (callaza_l_sSystemNr != callaza_i_sSBOSystemNumber)
                                {
                                    callaza_l_sMsg = callaza_l_sMsg + "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_ParseLicenceDFL_05");
                                }
                                if (callaza_l_sHWKey != callaza_i_sSBOHardwareKeyNumber)
                                {
                                    callaza_l_sMsg = callaza_l_sMsg + "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_ParseLicenceDFL_06");
                                }


                                //Vypršal LTO dátum
                                if (CALLAZA_m_ParseInt(callaza_l_sCurDate) > CALLAZA_m_ParseInt(callaza_l_sLStop))
                                {
                                    callaza_l_sMsg = callaza_l_sMsg + "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_ParseLicenceDFL_08");
                                }
                            }
                            else
                            {
                                callaza_l_sMsg = callaza_l_sMsg + "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_ParseLicenceDFL_09");
                            }
                        }
                        else
                        {
                            callaza_l_sMsg = callaza_l_sMsg + "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_ParseLicenceDFL_01");
                        }

                        // Invalid segments record their errors without the leading line break and
                        // get Valid false; valid ones get an empty error and Valid true.
                        if (callaza_l_sMsg != "")
                        {
                            callaza_l_bFoundSegment = false;

                            callaza_l_sMsg = callaza_l_sMsg.Substring(2);
                            callaza_l_hSegment["ErrMsg"] = callaza_l_sMsg;
                            callaza_l_hSegment["Valid"] = false;
                        }
                        else
                        {
                            // The dates are written into the parent form's items named
                            // "CALLAZA_ES" plus the index plus "L21" or "L22"; index 3 gives
                            // "CALLAZA_ES3L21" and "CALLAZA_ES3L22".
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboParenForm, "CALLAZA_ES" + callaza_l_sSegmentIndex + "L21", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_l_sLStart));
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboParenForm, "CALLAZA_ES" + callaza_l_sSegmentIndex + "L22", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_l_sLStop));

                            callaza_l_hSegment["ErrMsg"] = "";
                            callaza_l_hSegment["Valid"] = true;

                            //Uloženie modulov segmentu add-onu
                            if (callaza_l_dsLicence.Tables.Contains("modul"))
                            {
                                // Stores the licence's "modul" rows whose sgcode equals the
                                // matched segment's add-on code under the entry's "Modul" key.
                                System.Data.DataTable callaza_l_dtModul = callaza_l_dsLicence.Tables["modul"];
                                DataRow[] callaza_l_drows = callaza_l_dtModul.Select("sgcode='" + callaza_l_clsSegment.CALLAZA_p_AddOnCode + "'");

                                callaza_l_hSegment["Modul"] = callaza_l_drows;
                            }
                        }
                    }

                    callaza_l_bAnsw = true;
                }
                else
                {
                    // A file without a "segment" table is reported as incomplete and the method
                    // returns false.
                    callaza_l_sMsg = callaza_l_sMsg + CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_ParseLicenceDFL_01");
                    CALLAZA_p_SboApplication.MessageBox(callaza_l_sMsg, 1, "OK", "", "");
                }
            }
            catch (System.Exception clsErr)
            {
                CALLAZA_p_SboApplication.MessageBox(callaza_i_sBaseFormName + " :: ParseLicenceDFL :: " + clsErr.Message, 1, "OK", "", "");
            }
            finally
            {
                if (callaza_l_dsLicence != null)
                {
                    // Disposing the DataSet after return leaves the "Modul" row arrays pointing at
                    // rows of a disposed set; the rows remain readable, since DataSet.Dispose
                    // frees no row data.
                    callaza_l_dsLicence.Dispose();
                }
            }

            return callaza_l_bAnsw;
        }

        #endregion



        #region Eventy


        //Zmena aktualnej pracovnej spoločnosti
        protected virtual void CALLAZA_m_CompanyChanged()
        {
        }


        //Zmena jazyka rozhrania SAP
        protected virtual void CALLAZA_m_LanguageChanged()
        {
            // Updates the language in CALLAZA_Lang, then the local message code, then the language
            // folders. The form copy is rebuilt for the new language, and the report template
            // folder path is switched the same way.
            CALLAZA_Lang.CALLAZA_m_SetLanguageSpec();

            //Aktualizovanie jazyka správ
            CALLAZA_m_SetMessagesLng();

            //Preloadovanie formulárov
            int callaza_l_iLastIndex = callaza_i_sFormsDirectorySrc.LastIndexOf("\\");
            // Only the last path segment is replaced, so "Forms\SK" becomes "Forms\" plus the new
            // code. The constructor always appended a backslash and code, so a separator is always
            // found.
            callaza_i_sFormsDirectorySrc = callaza_i_sFormsDirectorySrc.Substring(0, callaza_l_iLastIndex + 1) + CALLAZA_Lang.CALLAZA_p_MessagesLng;
            callaza_i_sFormsDirectorySrcPath = callaza_i_sAddOnStartUpPath + callaza_i_sFormsDirectorySrc + "\\";
            // Reinitializing recomputes the per-user form folder for the new language and copies
            // any missing form files into it.
            CALLAZA_m_HandleUserForms(true);

            callaza_l_iLastIndex = callaza_i_sRptDirectory.LastIndexOf("\\");
            callaza_i_sRptDirectory = callaza_i_sRptDirectory.Substring(0, callaza_l_iLastIndex + 1) + CALLAZA_Lang.CALLAZA_p_MessagesLng;
            // Only the template folder moves; the report output folder chosen by
            // CALLAZA_m_HandleUserReports stays the same.
            callaza_i_sRptDirectoryPath = callaza_i_sAddOnStartUpPath + callaza_i_sRptDirectory + "\\";
        }


        //Zmena jazyka rozhrania SAP
        public virtual void CALLAZA_m_LanguageChangedSegment()
        {
        }


        //Prerušenie actual port servera
        protected virtual void CALLAZA_m_ServerTerminition()
        {
        }


        //Vypnutie SAP
        protected virtual void CALLAZA_m_ShutDown()
        {
        }


        //Použitie demo nastavení
        public virtual void CALLAZA_m_UseDemoSetting()
        {
        }

        /// <summary>
        /// Empty in the base class; subclasses override it, and CALLAZA_m_UseDemoSettingF, to react
        /// to the demo setting.
        /// </summary>
        public virtual void CALLAZA_m_UseDemoSettingT()
        {
        }

        public virtual void CALLAZA_m_UseDemoSettingF()
        {
        }

        #endregion


        #region Pripojenie k pracovnej spoločnosti


        //Vráti chybovú hlášku pri prístupu k databáze.
        public string CALLAZA_m_CompanyGetLastErrorMessage()
        {
            // Formats the company's last error as "ErrorCode: <code>; Description: <text>"; a
            // failure to read it is rethrown tagged with this class and method name.
            string callaza_l_sAnsw = "";

            try
            {
                int callaza_l_iErr;
                string callaza_l_sErrMsg;

                callaza_i_sboCompany.GetLastError(out callaza_l_iErr, out callaza_l_sErrMsg);

                callaza_l_sAnsw = "ErrorCode: " + callaza_l_iErr.ToString() + "; Description: " + callaza_l_sErrMsg;
            }
            catch (System.Exception callaza_l_clsErr)
            {
                throw new System.Exception(callaza_i_sBaseFormName + " :: CompanyGetLastErrorMessage :: " + callaza_l_clsErr.Message);
            }

            return callaza_l_sAnsw;
        }


        //Pripojenie na danú pracovnú spoločnosť
        public int CALLAZA_m_CompanyConnect(string callaza_a_sMode)
        {
            // Mode "B" reuses the company object that the running client exposes; any other mode
            // creates a new one. A company that is not yet connected logs in through the client's
            // session: a context cookie is exchanged for a connection context, which is set before
            // Connect. A non-zero result at either step throws the last error, prefixed with the
            // database name.
            int callaza_l_iAnsw;

            // The database name is read before the attempt, so that every error message can say
            // which database failed.
            string callaza_l_sDatabaseName = callaza_i_sboApplication.Company.DatabaseName;

            try
            {
                if (callaza_a_sMode == "B")
                {
                    callaza_i_sboCompany = (SAPbobsCOM.Company)callaza_i_sboApplication.Company.GetDICompany();
                }
                else
                {
                    callaza_i_sboCompany = new SAPbobsCOM.Company();
                }

                if (callaza_i_sboCompany.Connected == false)
                {
                    string callaza_l_sConnCookie = callaza_i_sboCompany.GetContextCookie();
                    string callaza_l_sConnContext = callaza_i_sboApplication.Company.GetConnectionContext(callaza_l_sConnCookie);

                    callaza_l_iAnsw = callaza_i_sboCompany.SetSboLoginContext(callaza_l_sConnContext);
                    if (callaza_l_iAnsw != 0)
                    {
                        throw new System.Exception(CALLAZA_m_CompanyGetLastErrorMessage());
                    }

                    callaza_l_iAnsw = callaza_i_sboCompany.Connect();
                    if (callaza_l_iAnsw != 0)
                    {
                        throw new System.Exception(CALLAZA_m_CompanyGetLastErrorMessage());
                    }
                }
                else
                {
                    // An already connected company counts as success without logging in again.
                    callaza_l_iAnsw = 0;
                }


            }
            catch (System.Exception callaza_a_clsErr)
            {
                throw new System.Exception("Database: " + callaza_l_sDatabaseName + "; " + callaza_a_clsErr.Message);
            }

            return callaza_l_iAnsw;
        }


        //Odpojenie od pracovnej spoločnosti
        public void CALLAZA_m_CompanyDisconnect()
        {
            // Disconnects when needed, releases the COM object and forces a collection with
            // finalizers, so the field is null afterwards. The main add-on received the same
            // object in the constructor.
            if (callaza_i_sboCompany.Connected == true)
            {
                callaza_i_sboCompany.Disconnect();
            }

            Marshal.ReleaseComObject(callaza_i_sboCompany);
            callaza_i_sboCompany = null;
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }



        //Test connectivity s target company, ktorá je otvorená na DI serveri
        protected bool CALLAZA_m_CompanyTestConnectivity()
        {
            // Tries to connect up to 10 times, one second apart, and gives up early once three
            // minutes have passed since the first try. The last error is rethrown.
            // CALLAZA_m_CompanyConnect throws on every non-zero result, so in practice this method
            // returns true or throws.
            int callaza_l_iRetries = 10;
            bool callaza_l_bAnsw = false;

            try
            {
                //10 pokusov počas najviac 3 minút, po každom sekunda čakania
                DateTime callaza_l_dtFirst = DateTime.Now;

                for (int callaza_l_i = 1; callaza_l_i <= callaza_l_iRetries; callaza_l_i++)
                {
                    try
                    {
                        if (CALLAZA_m_CompanyConnect(callaza_i_sConnectMode) == 0)
                        {
                            callaza_l_bAnsw = true;
                            break;
                        }
                    }
                    catch (System.Exception callaza_l_clsErr)
                    {
                        // Sleeps and retries only while attempts and time remain; after the tenth
                        // failure, or after three minutes, the error propagates.
                        if ((callaza_l_i < callaza_l_iRetries) && (DateTime.Now <= callaza_l_dtFirst.AddMinutes(3)))
                        {
                            Thread.Sleep(1000);
                        }
                        else
                        {
                            throw callaza_l_clsErr;
                        }
                    }
                }
            }
            catch (System.Exception callaza_l_clsErr)
            {
                throw callaza_l_clsErr;
            }

            return (callaza_l_bAnsw);
        }


        #endregion


        #region Testovanie pracovnej spoločnosti


        //Testovanie pracovnej spolocnosti
        public bool CALLAZA_m_TestCompany(DataSet callaza_a_dsCompanyDataSet)
        {
            // Checks the company database against a definition DataSet whose "Table" rows name
            // user tables and whose child rows name their fields. A user table that is missing, or
            // a defined field that is not present, turns the result false but does not stop the
            // check. The main instance also shows a status bar message. Errors outside the
            // per-table checks are rethrown.
            bool callaza_l_bAnsw = true;

            SAPbobsCOM.UserTable callaza_l_sboTable = null;
            SAPbobsCOM.Field callaza_l_sboField = null;

            ArrayList callaza_l_alFields = null;

            string callaza_l_sField = "";

            // With a required version of "2" the column checked is "CLCreate2"; a row holding "NO"
            // there is skipped, along with all its fields.
            string callaza_l_sCLCReq = "CLCreate" + CALLAZA_p_CLCReq;
            bool callaza_l_bUpdateOk = true;

            string callaza_l_sMsg = string.Empty;

            try
            {
                callaza_i_sCompanyName = callaza_i_sboApplication.Company.Name;
                if (callaza_i_sMainCode == "M")
                {
                    callaza_l_sMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_TestCompany_01");
                    callaza_l_sMsg = callaza_l_sMsg.Replace("%par1%", callaza_i_sAddOnName);
                    callaza_l_sMsg = callaza_l_sMsg.Replace("%par2%", callaza_i_sCompanyName);
                    CALLAZA_p_SboApplication.SetStatusBarMessage(callaza_l_sMsg, BoMessageTime.bmt_Short, false);
                }

                foreach (DataRow callaza_l_drFindTables in callaza_a_dsCompanyDataSet.Tables["Table"].Rows)
                {
                    try
                    {
                        string callaza_l_sName = callaza_l_drFindTables["Name"].ToString().ToUpper().Trim();

                        //Preskocenie oprávnení podla verzii
                        callaza_l_bUpdateOk = true;
                        if (callaza_l_drFindTables.Table.Columns.Contains(callaza_l_sCLCReq))
                        {
                            if (callaza_l_drFindTables[callaza_l_sCLCReq].ToString().ToUpper() == "NO")
                            {
                                callaza_l_bUpdateOk = false;
                            }
                        }

                        if (callaza_l_bUpdateOk == true)
                        {
                            // Only table names containing one of the add-on's prefixes are looked
                            // up as user tables; UserTables.Item throws for a missing table, which
                            // the inner catch counts as false.
                            if (callaza_l_sName.IndexOf(callaza_i_sPrefixNamespace) != -1 || (callaza_i_sPrefixNamespace2 != "" ? callaza_l_sName.IndexOf(callaza_i_sPrefixNamespace2) != -1 : false))
                            {
                                //Zistovanie existencie tabuliek
                                callaza_l_sboTable = (SAPbobsCOM.UserTable)callaza_i_sboCompany.UserTables.Item(callaza_l_sName);
                            }

                            // Fields are checked for every table that has child rows, whether its
                            // name carries the prefix or not.
                            DataRelationCollection callaza_l_drelParent = callaza_l_drFindTables.Table.ChildRelations;
                            if (callaza_l_drelParent.Count > 0)
                            {
                                DataRow[] callaza_l_drows = callaza_l_drFindTables.GetChildRows(callaza_l_drelParent[0]);

                                //Zistovanie existencie stlpcov v tabulke
                                callaza_l_alFields = CALLAZA_p_Bussiness.CALLAZA_m_GetUserFields(callaza_i_sboCompany, callaza_l_sName, callaza_i_sPrefixNamespace, callaza_i_sPrefixNamespace2);


                                // Each field is expected under its user-field name: "ABC" in the
                                // definition must appear as "U_ABC" in the list read from the
                                // company.
                                foreach (DataRow callaza_l_dr in callaza_l_drows)
                                {
                                    callaza_l_sField = "U_" + callaza_l_dr["Name"].ToString().Trim();

                                    //Preskocenie oprávnení podla verzii
                                    callaza_l_bUpdateOk = true;
                                    if (callaza_l_dr.Table.Columns.Contains(callaza_l_sCLCReq))
                                    {
                                        if (callaza_l_dr[callaza_l_sCLCReq].ToString().ToUpper() == "NO")
                                        {
                                            callaza_l_bUpdateOk = false;
                                        }
                                    }

                                    if (callaza_l_bUpdateOk == true)
                                    {
                                        //Zistovanie existencie stlpca
                                        if (!(callaza_l_alFields.Contains(callaza_l_sField)))
                                        {
                                            callaza_l_bAnsw = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Any per-table error marks the test failed and moves on to the next
                        // table, so a single run reports every table as one flag.
                        callaza_l_bAnsw = false;
                    }
                }
            }
            catch (System.Exception callaza_l_clsErr)
            {
                callaza_l_bAnsw = false;
                throw callaza_l_clsErr;
            }
            finally
            {
                // Releases the COM objects; only the last table looked up is still held here.
                if (callaza_l_sboField != null)
                {
                    Marshal.ReleaseComObject(callaza_l_sboField);
                    callaza_l_sboField = null;
                }

                if (callaza_l_sboTable != null)
                {
                    Marshal.ReleaseComObject(callaza_l_sboTable);
                    callaza_l_sboTable = null;
                }
            }

            return (callaza_l_bAnsw);
        }


        #endregion


        #region Implementácia metód pre nadradenú triedu


        /// <summary>
        /// Hook for subclasses to build their forms by name; the base returns null, so without an
        /// override only the loading form can be created.
        /// </summary>
        protected virtual CALLAZA_Form CALLAZA_m_LoaderCallazaForms(string callaza_a_sFormName, object callaza_a_ParentObject)
        {
            return null;
        }


        /// <summary>
        /// Hook for rewriting a form's SRF markup before it is loaded; the base returns it
        /// unchanged.
        /// </summary>
        protected virtual string CALLAZA_m_AssignSboFormEvent(string callaza_a_sFormSRF)
        {
            return callaza_a_sFormSRF;
        }


        /// <summary>
        /// Hook for subclasses to build their menu by name; the base returns null, which
        /// CALLAZA_m_CreateMenu accepts only for "CALLAZA_SAPMENU".
        /// </summary>
        protected virtual CALLAZA_Menu CALLAZA_m_LoaderCallazaMenu(string callaza_a_sMenuName)
        {
            return null;
        }


        #endregion


        #region Handlovanie udalostí

        //Zaregistrovanie aplikačných udalosti
        private void CALLAZA_m_Application_AppEvent(BoAppEventTypes pVal)
        {
            // Passes company change, language change, server termination and shutdown to the
            // matching virtual methods; other event types are ignored. Errors are shown with their
            // stack trace and rethrown.
            try
            {
                switch (pVal)
                {
                    case BoAppEventTypes.aet_CompanyChanged:
                        CALLAZA_m_CompanyChanged();
                        break;
                    case BoAppEventTypes.aet_LanguageChanged:
                        CALLAZA_m_LanguageChanged();
                        break;
                    case BoAppEventTypes.aet_ServerTerminition:
                        CALLAZA_m_ServerTerminition();
                        break;
                    case BoAppEventTypes.aet_ShutDown:
                        CALLAZA_m_ShutDown();
                        break;
                }
            }
            catch (System.Exception clsErr)
            {
                System.Windows.Forms.MessageBox.Show(clsErr.Message + " :: TRACE_CALLAZA :: " + clsErr.StackTrace);
                throw clsErr;
            }
        }

        //Zaregistrovanie udalosti menu
        private void CALLAZA_m_Application_MenuEvent(ref MenuEvent pVal, out bool BubbleEvent)
        {

            try
            {

                // Debug logging writes one tab-separated line per menu event with fixed-width
                // padded columns, and flushes each time so the file stays current if the process
                // ends.
                if (CALLAZA_p_ApplicationMode.ToUpper() == "DEBUGDF")
                {
                    CALLAZA_p_Message = "MenuUID {" + pVal.MenuUID + "}";
                    CALLAZA_m_SetStatusBarMessage(BoMessageTime.bmt_Short, false);

                    // Menu UID "523" also writes a start marker line before the event line.
                    if (pVal.MenuUID == "523")
                    {
                        CALLAZA_p_LogDEBUGDF.WriteLine(DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo) + "\t" + CALLAZA_p_AddOnCode + "\t" +
                           "Start Action".PadRight(16) + "\t" + "".PadRight(20, '.'));
                    }

                    string callaza_l_sLog = "";
                    callaza_l_sLog = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo) + "\t" + CALLAZA_p_AddOnCode + "\t";
                    callaza_l_sLog = callaza_l_sLog + "Menu Event".PadRight(16) + "\t";
                    callaza_l_sLog = callaza_l_sLog + ("<et_MENU_CLICK>".PadRight(20)) + "\t";
                    callaza_l_sLog = callaza_l_sLog + pVal.BeforeAction.ToString().PadRight(5) + "\t";
                    callaza_l_sLog = callaza_l_sLog + "".PadRight(5) + "\t";
                    callaza_l_sLog = callaza_l_sLog + "".PadRight(20) + "\t";
                    callaza_l_sLog = callaza_l_sLog + "".PadRight(2) + "\t";
                    callaza_l_sLog = callaza_l_sLog + "".PadRight(10) + "\t";
                    callaza_l_sLog = callaza_l_sLog + "".PadRight(10) + "\t";
                    callaza_l_sLog = callaza_l_sLog + "".PadRight(3) + "\t";
                    callaza_l_sLog = callaza_l_sLog + pVal.MenuUID;

                    CALLAZA_p_LogDEBUGDF.WriteLine(callaza_l_sLog);
                    CALLAZA_p_LogDEBUGDF.Flush();
                }

                // Toolbar UIDs go to the selected add-on form's toolbar handler. Extendable and
                // record UIDs, with or without the "CALLAZA_" prefix, go to its system menu
                // handler together with the selected SAP form. Every other UID goes to the menu
                // registered under "CALLAZA_SAPMENU". With no target the event bubbles on.
                switch (pVal.MenuUID)
                {
                    //OLAP
                    case ("1281"):
                    case ("1282"):
                    case ("1288"):
                    case ("1289"):
                    case ("1290"):
                    case ("1291"):
                        // The add-on form comes from the active form's UID, via the collection or
                        // the "F_" rule.
                        callaza_i_clsCurrentForm = CALLAZA_m_GetFormSelected();
                        if (callaza_i_clsCurrentForm != null)
                        {
                            callaza_i_clsCurrentForm.CALLAZA_m_HandleToolBarEvent(ref pVal, out BubbleEvent);
                        }
                        else
                        {
                            BubbleEvent = true;
                        }
                        break;
                    //OLAP - Rozšíriteľné Menu
                    case ("1287"):
                    case ("1292"):
                    case ("1293"):
                    case ("1294"):

                    case ("CALLAZA_1287"):
                    case ("CALLAZA_1292"):
                    case ("CALLAZA_1293"):
                    case ("CALLAZA_1294"):

                    //FOR
                    case ("1283"):
                    case ("1284"):
                    case ("1285"):
                    case ("1286"):
                    case ("1295"):
                    case ("1296"):
                    case ("1299"):
                    case ("4869"):
                    case ("4870"):
                    case ("CALLAZA_1283"):
                    case ("CALLAZA_1284"):
                    case ("CALLAZA_1285"):
                    case ("CALLAZA_1286"):
                    case ("CALLAZA_1295"):
                    case ("CALLAZA_1296"):
                    case ("CALLAZA_1299"):
                    case ("CALLAZA_4869"):
                    case ("CALLAZA_4870"):
                        callaza_i_clsCurrentForm = CALLAZA_m_GetFormSelected();
                        // Both the selected form's wrapper and the SAP form marked as selected
                        // must exist; if either is missing, the event passes to SAP unchanged.
                        SAPbouiCOM.Form callaza_l_sboForm = CALLAZA_m_GetSboFormSelected();
                        if ((callaza_i_clsCurrentForm != null) && (callaza_l_sboForm != null))
                        {
                            callaza_i_clsCurrentForm.CALLAZA_m_HandleSysMenuEvent(ref callaza_l_sboForm, ref pVal, out BubbleEvent);
                        }
                        else
                        {
                            BubbleEvent = true;
                        }
                        break;
                    default:
                        //Príducnosť k menu
                        if (callaza_i_htMenuCollection.ContainsKey("CALLAZA_SAPMENU"))
                        {
                            callaza_i_clsCurrentMenu = (CALLAZA_Menu)callaza_i_htMenuCollection["CALLAZA_SAPMENU"];
                            callaza_i_clsCurrentMenu.CALLAZA_m_HandleMenuEvent(ref pVal, out BubbleEvent);
                        }
                        else
                        {
                            BubbleEvent = true;
                        }
                        break;
                }
            }
            catch (System.Exception clsErr)
            {
                // An error stops SAP's own handling of the event, is shown with its stack trace,
                // and is rethrown to the caller.
                BubbleEvent = false;
                System.Windows.Forms.MessageBox.Show(clsErr.Message + " :: TRACE_CALLAZA :: " + clsErr.StackTrace);
                throw clsErr;
            }
        }


        //Zaregistrovanie udalosti formulara
        private void CALLAZA_m_Application_ItemEvent(string sFormUID, ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Routes each item event by form UID: add-on forms from the collection first, then SAP
            // system forms through the single SAP wrapper. Errors are shown and block the event
            // but are not rethrown.
            try
            {
                if (callaza_i_htFormsCollection.ContainsKey(pVal.FormUID))
                {
                    callaza_i_clsCurrentFormCALLAZA = (CALLAZA_Form)callaza_i_htFormsCollection[pVal.FormUID];
                    callaza_i_clsCurrentForm = callaza_i_clsCurrentFormCALLAZA;

                    // While a modal child is open the form's modal check consumes the event, so it
                    // is neither handled nor passed to SAP.
                    if (callaza_i_clsCurrentFormCALLAZA.CALLAZA_m_ModalEvent(ref pVal) == true)
                    {
                        BubbleEvent = false;
                        return;
                    }

                    //Uvoľnenie formulára z kolekcie formulárov
                    if ((pVal.EventType == BoEventTypes.et_FORM_CLOSE) && (pVal.Before_Action == false) && (sFormUID.ToUpper() != "CALLAZA_SAPFORM"))
                    {
                        // After a form has closed it is released from modal mode and removed from
                        // the collection, and the close event is still handed to the form's
                        // handler below.
                        callaza_i_clsCurrentFormCALLAZA.CALLAZA_m_ModalClose();
                        CALLAZA_p_FormsCollection.Remove(sFormUID);
                    }

                    callaza_i_clsCurrentFormCALLAZA.CALLAZA_m_HandleFormEvent(ref pVal, out BubbleEvent);
                }
                else
                {
                    // UIDs containing "F_" count as SAP system forms. This branch needs a wrapper
                    // created as "CALLAZA_SAPFORM"; without one the call lands in the catch and
                    // the event is blocked.
                    if (pVal.FormUID.ToUpper().IndexOf("F_") != -1)  //Poznavanie SAPBO formulárov
                    {
                        callaza_i_clsCurrentFormSAP.CALLAZA_m_HandleFormEvent(ref pVal, out BubbleEvent);
                        callaza_i_clsCurrentForm = callaza_i_clsCurrentFormSAP;
                    }
                    else
                    {
                        BubbleEvent = true;
                    }
                }
            }
            catch (System.Exception clsErr)
            {
                BubbleEvent = false;
                System.Windows.Forms.MessageBox.Show(clsErr.Message + " :: TRACE_CALLAZA :: " + clsErr.StackTrace);
            }
        }

        //Zaregistrovanie udalosti formulara - udalosti dátového objektu
        private void CALLAZA_m_Application_FormDataEvent(ref BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent)
        {
            try
            {
                // Same routing as item events: a form in the collection gets the event, then a UID
                // containing "F_" goes to the SAP wrapper, and anything else bubbles on.
                if (callaza_i_htFormsCollection.ContainsKey(BusinessObjectInfo.FormUID))
                {
                    callaza_i_clsCurrentFormCALLAZA = (CALLAZA_Form)callaza_i_htFormsCollection[BusinessObjectInfo.FormUID];
                    callaza_i_clsCurrentFormCALLAZA.CALLAZA_m_HandleFormDataEvent(ref BusinessObjectInfo, out BubbleEvent);
                }
                else
                {
                    if (BusinessObjectInfo.FormUID.ToUpper().IndexOf("F_") != -1)  //Poznavanie SAPBO formulárov
                    {
                        callaza_i_clsCurrentFormSAP.CALLAZA_m_HandleFormDataEvent(ref BusinessObjectInfo, out BubbleEvent);
                    }
                    else
                    {
                        BubbleEvent = true;
                    }
                }
            }
            catch (System.Exception clsErr)
            {
                BubbleEvent = false;
                System.Windows.Forms.MessageBox.Show(clsErr.Message + " :: TRACE_CALLAZA :: " + clsErr.StackTrace);
            }
        }


        //Zaregistrovanie udalosti formulara - udalosti pravého kliku
        private void CALLAZA_m_Application_RightClickEvent(ref ContextMenuInfo ContextMenuInfo, out bool BubbleEvent)
        {
            try
            {
                // Right-clicks on forms not held in the collection go to the SAP wrapper whenever
                // one exists, whatever the form's UID.
                if (callaza_i_htFormsCollection.ContainsKey(ContextMenuInfo.FormUID))
                {
                    callaza_i_clsCurrentFormCALLAZA = (CALLAZA_Form)callaza_i_htFormsCollection[ContextMenuInfo.FormUID];
                    callaza_i_clsCurrentFormCALLAZA.CALLAZA_m_HandleRightClickEvent(ref ContextMenuInfo, out BubbleEvent);
                }
                else
                {
                    if (callaza_i_clsCurrentFormSAP != null)  //Poznavanie SAPBO formulárov
                    {
                        callaza_i_clsCurrentFormSAP.CALLAZA_m_HandleRightClickEvent(ref ContextMenuInfo, out BubbleEvent);
                    }
                    else
                    {
                        BubbleEvent = true;
                    }
                }
            }
            catch (System.Exception clsErr)
            {
                BubbleEvent = false;
                System.Windows.Forms.MessageBox.Show(clsErr.Message + " :: TRACE_CALLAZA :: " + clsErr.StackTrace);
            }
        }


        //Status Bar Event
        private void CALLAZA_m_Application_StatusBarEvent(string callaza_a_sMessage, BoStatusBarMessageType callaza_a_sboStatusBarMessageType)
        {
            // Overwrites the stored message and its type with each event; it does not append,
            // unlike the CALLAZA_p_Message setter.
            try
            {
                callaza_i_sMessage = callaza_a_sMessage;
                callaza_i_sboStatusBarMessageType = callaza_a_sboStatusBarMessageType;
            }
            catch (System.Exception clsErr)
            {
                System.Windows.Forms.MessageBox.Show(clsErr.Message + " :: TRACE_CALLAZA :: " + clsErr.StackTrace);
                throw clsErr;
            }
        }


        //Handle File Dialog
        private void CALLAZA_m_FileDialog()
        {
            // A small host window is shown and selected first so the dialog has a visible owner in
            // the taskbar. The file name is read whether or not the user confirmed, then
            // everything is disposed.
            ValbeZaForm callaza_l_clsBaseForm = new ValbeZaForm();
            callaza_l_clsBaseForm.Show();

            callaza_l_clsBaseForm.CALLAZA_p_OpenFileDialog.InitialDirectory = callaza_i_sOpenFileDialogInitialDirectory;
            callaza_l_clsBaseForm.CALLAZA_p_OpenFileDialog.Filter = callaza_i_sOpenFileDialogFilter;

            callaza_l_clsBaseForm.ShowInTaskbar = true;
            callaza_l_clsBaseForm.Name = CALLAZA_p_AddOnName;
            callaza_l_clsBaseForm.Text = CALLAZA_p_AddOnName;
            callaza_l_clsBaseForm.Select();

            callaza_l_clsBaseForm.CALLAZA_p_OpenFileDialog.ShowDialog();
            callaza_i_sOpenFileName = callaza_l_clsBaseForm.CALLAZA_p_OpenFileDialog.FileName;

            callaza_l_clsBaseForm.CALLAZA_p_OpenFileDialog.Dispose();
            callaza_l_clsBaseForm.Close();
            callaza_l_clsBaseForm.Dispose();
            callaza_l_clsBaseForm = null;
            GC.Collect();
        }

        //Handlovanie Save File Dialog
        private void CALLAZA_m_SaveDialog()
        {
            // Writes the staged text into the chosen file. Overwrite prompting is off and
            // SaveFileDialog.OpenFile creates or truncates the file, so an existing file is
            // replaced without asking. A cancelled dialog writes nothing. Errors are rethrown; the
            // host form and stream are cleaned up in finally.
            ValbeZaForm callaza_l_clsBaseForm = null;
            Stream callaza_l_clsStream = null;
            try
            {
                callaza_l_clsBaseForm = new ValbeZaForm();

                callaza_l_clsBaseForm.CALLAZA_p_SaveFileDialog.InitialDirectory = callaza_i_sSaveFileDialogInitialDirectory;
                callaza_l_clsBaseForm.CALLAZA_p_SaveFileDialog.FileName = callaza_i_sSaveFileName;
                callaza_l_clsBaseForm.CALLAZA_p_SaveFileDialog.Filter = callaza_i_sSaveFileDialogFilter;
                callaza_l_clsBaseForm.CALLAZA_p_SaveFileDialog.RestoreDirectory = true;
                callaza_l_clsBaseForm.CALLAZA_p_SaveFileDialog.OverwritePrompt = false;
                callaza_l_clsBaseForm.CALLAZA_p_StringToSave = callaza_i_sStringToSave;

                callaza_l_clsBaseForm.Show();

                callaza_l_clsBaseForm.ShowInTaskbar = true;
                callaza_l_clsBaseForm.Name = CALLAZA_p_AddOnName;
                callaza_l_clsBaseForm.Text = CALLAZA_p_AddOnName;
                callaza_l_clsBaseForm.Select();

                if (callaza_l_clsBaseForm.CALLAZA_p_SaveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    if ((callaza_l_clsStream = callaza_l_clsBaseForm.CALLAZA_p_SaveFileDialog.OpenFile()) != null)
                    {
                        StreamWriter sw;
                        // A null encoding falls back to StreamWriter's default UTF-8 without a
                        // byte order mark.
                        if (callaza_i_Encoding != null)
                        {
                            sw = new StreamWriter(callaza_l_clsStream, callaza_i_Encoding);
                        }
                        else
                        {
                            sw = new StreamWriter(callaza_l_clsStream);
                        }

                        sw.Write(callaza_l_clsBaseForm.CALLAZA_p_StringToSave);
                        sw.Close();
                    }
                }
            }
            catch (System.Exception clsErr)
            {
                throw clsErr;
            }
            finally
            {
                if (callaza_l_clsStream != null)
                {
                    callaza_l_clsStream.Close();
                }

                if (callaza_l_clsBaseForm != null)
                {
                    callaza_l_clsBaseForm.CALLAZA_p_SaveFileDialog.Dispose();
                    callaza_l_clsBaseForm.Close();
                    callaza_l_clsBaseForm.Dispose();
                    callaza_l_clsBaseForm = null;
                }

                GC.Collect();
            }
        }

        //Handlovanie Set File Dialog
        private void CALLAZA_m_SetFDialog()
        {
            // Uses the save dialog only to pick a path: a confirmed choice replaces the staged
            // file name, and a cancel sets it to "". No file is opened or written.
            ValbeZaForm callaza_l_clsBaseForm = null;
            Stream callaza_l_clsStream = null;
            try
            {
                callaza_l_clsBaseForm = new ValbeZaForm();

                callaza_l_clsBaseForm.CALLAZA_p_SaveFileDialog.InitialDirectory = callaza_i_sSaveFileDialogInitialDirectory;
                callaza_l_clsBaseForm.CALLAZA_p_SaveFileDialog.FileName = callaza_i_sSaveFileName;
                callaza_l_clsBaseForm.CALLAZA_p_SaveFileDialog.Filter = callaza_i_sSaveFileDialogFilter;
                callaza_l_clsBaseForm.CALLAZA_p_SaveFileDialog.RestoreDirectory = true;
                callaza_l_clsBaseForm.CALLAZA_p_SaveFileDialog.OverwritePrompt = false;

                callaza_l_clsBaseForm.Show();

                callaza_l_clsBaseForm.ShowInTaskbar = true;
                callaza_l_clsBaseForm.Name = CALLAZA_p_AddOnName;
                callaza_l_clsBaseForm.Text = CALLAZA_p_AddOnName;
                callaza_l_clsBaseForm.Select();

                if (callaza_l_clsBaseForm.CALLAZA_p_SaveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    callaza_i_sSaveFileName = callaza_l_clsBaseForm.CALLAZA_p_SaveFileDialog.FileName;
                }
                else
                {
                    callaza_i_sSaveFileName = "";
                }
            }
            catch (System.Exception clsErr)
            {
                throw clsErr;
            }
            finally
            {
                if (callaza_l_clsStream != null)
                {
                    callaza_l_clsStream.Close();
                }

                if (callaza_l_clsBaseForm != null)
                {
                    callaza_l_clsBaseForm.CALLAZA_p_SaveFileDialog.Dispose();
                    callaza_l_clsBaseForm.Close();
                    callaza_l_clsBaseForm.Dispose();
                    callaza_l_clsBaseForm = null;
                }

                GC.Collect();
            }
        }


        //Handlovanie Folder Browser Dialogu
        private void CALLAZA_m_FolderDialog()
        {
            // The description and root folder come from the fields staged by the caller; the
            // selected path is read whether or not the user confirmed.
            ValbeZaForm callaza_l_clsBaseForm = new ValbeZaForm();
            callaza_l_clsBaseForm.Show();

            callaza_l_clsBaseForm.CALLAZA_p_FolderBrowserDialog.Description = callaza_i_sDescription;
            callaza_l_clsBaseForm.CALLAZA_p_FolderBrowserDialog.RootFolder = callaza_i_enumFolderBrowserDialogRootFolder;

            callaza_l_clsBaseForm.ShowInTaskbar = true;
            callaza_l_clsBaseForm.Name = CALLAZA_p_AddOnName;
            callaza_l_clsBaseForm.Text = CALLAZA_p_AddOnName;
            callaza_l_clsBaseForm.Select();

            callaza_l_clsBaseForm.CALLAZA_p_FolderBrowserDialog.ShowDialog();
            callaza_i_sSelectedPath = callaza_l_clsBaseForm.CALLAZA_p_FolderBrowserDialog.SelectedPath;

            callaza_l_clsBaseForm.CALLAZA_p_FolderBrowserDialog.Dispose();
            callaza_l_clsBaseForm.Close();
            callaza_l_clsBaseForm.Dispose();
            callaza_l_clsBaseForm = null;
            GC.Collect();
        }


        //Handlovanie dialogu vybera tlačiarne
        private void CALLAZA_m_PrintDialog()
        {
            // A new PrinterSettings starts the dialog on the system default printer; only a
            // confirmed choice stores a printer name, and a cancel stores "".
            ValbeZaForm callaza_l_clsBaseForm = new ValbeZaForm();
            callaza_l_clsBaseForm.Show();

            callaza_l_clsBaseForm.CALLAZA_p_PrintDialog.PrinterSettings = new System.Drawing.Printing.PrinterSettings();

            callaza_l_clsBaseForm.ShowInTaskbar = true;
            callaza_l_clsBaseForm.Name = CALLAZA_p_AddOnName;
            callaza_l_clsBaseForm.Text = CALLAZA_p_AddOnName;
            callaza_l_clsBaseForm.Select();

            if (callaza_l_clsBaseForm.CALLAZA_p_PrintDialog.ShowDialog() == DialogResult.OK)
            {
                callaza_i_sPrinterName = callaza_l_clsBaseForm.CALLAZA_p_PrintDialog.PrinterSettings.PrinterName;
            }
            else
            {
                callaza_i_sPrinterName = "";
            }

            callaza_l_clsBaseForm.CALLAZA_p_PrintDialog.Dispose();
            callaza_l_clsBaseForm.Close();
            callaza_l_clsBaseForm.Dispose();
            callaza_l_clsBaseForm = null;
            GC.Collect();
        }
        #endregion


        #region Globalne funkcie


        //Metóda na získanie aplikácie SAP
        private void CALLAZA_m_GetSapApplication(out SAPbouiCOM.Application callaza_a_sboApplication)
        {
            // Connects to the running SAP client with the connection string in the second
            // command-line argument; without it the index throws and the exception is rethrown.
            // The API helper object is released in finally either way.
            SboGuiApi callaza_l_clsSboGuiApi = new SboGuiApiClass();
            try
            {
                callaza_l_clsSboGuiApi.Connect(Environment.GetCommandLineArgs()[1]);
                callaza_a_sboApplication = callaza_l_clsSboGuiApi.GetApplication(-1);
            }
            catch (System.Exception callaza_l_clsErr)
            {
                callaza_a_sboApplication = null;
                throw callaza_l_clsErr;
            }
            finally
            {
                Marshal.ReleaseComObject(callaza_l_clsSboGuiApi);
                callaza_l_clsSboGuiApi = null;
            }
        }


        //Metóda tvorby formulárov
        private CALLAZA_Form CALLAZA_m_GetCallazaForm(string callaza_a_sFormName, object callaza_a_ParentObject)
        {
            // Clears the shared form field, then builds the loading form directly or asks the
            // subclass loader for any other name. Every form except the SAP wrapper is then loaded
            // into the SAP client. The form's loading-end step runs in finally even when that load
            // throws.
            try
            {
                callaza_i_clsForm = null;

                if (callaza_a_sFormName == "CALLAZA_LOAD")
                {
                    callaza_i_clsForm = new CALLAZA_LOAD(this, callaza_a_sFormName, callaza_a_ParentObject);
                }
                else
                {
                    callaza_i_clsForm = CALLAZA_m_LoaderCallazaForms(callaza_a_sFormName, callaza_a_ParentObject);
                }

                if (callaza_i_clsForm != null)
                {
                    // The check uses the form's UID, not the requested name, so a wrapper whose
                    // UID is "CALLAZA_SAPFORM" is never loaded as an SRF form.
                    if (callaza_i_clsForm.CALLAZA_p_FormUID != "CALLAZA_SAPFORM")
                    {
                        //Zobrazenie v SBO aplikácii
                        callaza_i_clsForm.CALLAZA_m_AssignSboForm();
                    }
                }
            }
            catch (System.Exception clsErr)
            {
                throw clsErr;
            }
            finally
            {
                if (callaza_i_clsForm != null)
                {
                    callaza_i_clsForm.CALLAZA_m_LoadingEnd();
                }
            }

            return callaza_i_clsForm;
        }


        //Metóda získania aktuálneho vybraného formulára
        public CALLAZA_Form CALLAZA_m_GetFormSelected()
        {
            // Finds the wrapper for the SAP client's active form. A UID held in the collection
            // returns that form and records it as current. A UID containing "F_" returns the SAP
            // wrapper, which may be null. No active form, or an error reading it, returns null.
            CALLAZA_Form callaza_l_clsCurrentForm = null;
            Forms callaza_l_sboForms = null;
            try
            {
                string callaza_l_sFormID = "";
                try
                {
                    callaza_l_sboForms = callaza_i_sboApplication.Forms;
                    callaza_l_sFormID = callaza_l_sboForms.ActiveForm.UniqueID;
                }
                catch
                {
                    // Reading the active form throws when none exists; that case is treated as no
                    // form instead of an error.
                    callaza_l_sFormID = "";
                }


                if ((callaza_l_sFormID != null) && (callaza_l_sFormID != ""))
                {
                    if (callaza_i_htFormsCollection.ContainsKey(callaza_l_sFormID))
                    {
                        //Actual CALLAZA form
                        callaza_i_clsCurrentFormCALLAZA = (CALLAZA_Form)callaza_i_htFormsCollection[callaza_l_sFormID];
                        callaza_l_clsCurrentForm = callaza_i_clsCurrentFormCALLAZA;
                    }
                    else
                    {
                        if (callaza_l_sFormID.IndexOf("F_", 0) != -1)  //Poznavanie SAPBO formulárov
                        {
                            callaza_l_clsCurrentForm = callaza_i_clsCurrentFormSAP;
                        }
                    }
                }
            }
            catch (System.Exception clsErr)
            {
                throw clsErr;
            }

            return callaza_l_clsCurrentForm;
        }


        //Metóda získania aktuálneho vybraného SBO formulára
        private SAPbouiCOM.Form CALLAZA_m_GetSboFormSelected()
        {
            // Returns the first form that the client reports as selected, or null when none is;
            // unlike the method above it does not go through ActiveForm.
            SAPbouiCOM.Form callaza_l_sboForm = null;
            Forms callaza_l_sboForms = null;
            try
            {
                callaza_l_sboForms = callaza_i_sboApplication.Forms;
                foreach (SAPbouiCOM.Form callaza_l_sboFormD in callaza_l_sboForms)
                {
                    if (callaza_l_sboFormD.Selected)
                    {
                        callaza_l_sboForm = callaza_l_sboFormD;
                        break;
                    }
                }
            }
            catch (System.Exception clsErr)
            {
                throw clsErr;
            }

            return callaza_l_sboForm;
        }

        /// <summary>
        /// Returns the user profile path, or "" when the variable is not set, so callers can use
        /// IsNullOrEmpty to decide whether to copy files into the profile.
        /// </summary>
        public string CALLAZA_m_GetTempVariable()
        {
            string callaza_l_sAnsw = "";
            try
            {
                callaza_l_sAnsw = Environment.GetEnvironmentVariable("USERPROFILE");

                if (callaza_l_sAnsw == null)
                {
                    callaza_l_sAnsw = "";
                }
            }
            catch (System.Exception clsErr)
            {
                throw clsErr;
            }

            return callaza_l_sAnsw;
        }


        /// <summary>
        /// With the init flag, builds the per-user form folder as
        /// profile\prefix-without-underscores\add-on name\version\forms source\. Version "1.2.3"
        /// becomes the folder "1_2_3". The version has to be set before this call, because Replace
        /// on a null version throws. Outside release mode the folder is deleted first.
        /// </summary>
        public void CALLAZA_m_HandleUserForms(bool callaza_a_bInit)
        {
            try
            {
                string callaza_l_sFilePath;
                string[] callaza_l_saFile;

                if (callaza_a_bInit)
                {
                    //Nastavenie cesty k user profile formom
                    if (!string.IsNullOrEmpty(callaza_i_sUserProfileTemp))
                    {
                        // For add-on "ABC", version "1.2.3" and source "Forms\EN", the folder is
                        // <profile>\CALLAZA\ABC\1_2_3\Forms\EN\.
                        callaza_i_sFormsDirectoryPath = callaza_i_sUserProfileTemp + "\\" + callaza_i_sPrefixNamespace.Replace("_", "") + "\\" + callaza_i_sAddOnName + "\\" + callaza_i_sAddOnVersion.Replace(".", "_") + "\\" + callaza_i_sFormsDirectorySrc + "\\";
                    }
                    else
                    {
                        // Without a profile, forms are read straight from the install folder and
                        // nothing is copied.
                        callaza_i_sFormsDirectoryPath = callaza_i_sFormsDirectorySrcPath;
                    }
                }


                //Vymazanie form v userskom profile
                if (!string.IsNullOrEmpty(callaza_i_sUserProfileTemp))
                {
                    // Deleting only when not in release mode forces fresh copies during
                    // development; in release mode existing copies are kept.
                    if ((callaza_a_bInit == true) && (callaza_i_sApplicationMode != "RELEASE"))
                    {
                        if (Directory.Exists(callaza_i_sFormsDirectoryPath))
                        {
                            Directory.Delete(callaza_i_sFormsDirectoryPath, true);
                        }
                    }

                    if (!Directory.Exists(callaza_i_sFormsDirectoryPath))
                    {
                        Directory.CreateDirectory(callaza_i_sFormsDirectoryPath);
                    }

                    //Všetky súbory v originálnom umiestnení
                    callaza_l_saFile = Directory.GetFiles(callaza_i_sFormsDirectorySrcPath);
                    foreach (string callaza_l_s in callaza_l_saFile)
                    {
                        callaza_l_sFilePath = callaza_i_sFormsDirectoryPath + callaza_l_s.Replace(callaza_i_sFormsDirectorySrcPath, "");
                        if (!File.Exists(callaza_l_sFilePath))
                        {
                            File.Copy(callaza_l_s, callaza_l_sFilePath);
                        }
                    }
                }
            }
            catch (System.Exception clsErr)
            {
                throw clsErr;
            }
        }


        /// <summary>
        /// Deletes every subfolder of profile\CALLAZA\add-on name except the report output folder
        /// and the current version's folder. With folders "1_0_0", "1_2_3" and "Reports" and
        /// version 1.2.3, only "1_0_0" goes. All errors are ignored, including a missing base
        /// folder.
        /// </summary>
        public void CALLAZA_m_DeleteUserForms()
        {
            try
            {
                //Vymazanie form v userskom profile
                if (!string.IsNullOrEmpty(callaza_i_sUserProfileTemp))
                {
                    string callaza_l_sPath = callaza_i_sUserProfileTemp + "\\" + callaza_i_sPrefixNamespace.Replace("_", "") + "\\" + callaza_i_sAddOnName;
                    ArrayList callaza_l_alFile = new ArrayList();
                    string[] callaza_l_sa = Directory.GetDirectories(callaza_l_sPath);
                    foreach (string callaza_l_s in callaza_l_sa)
                    {
                        if ((callaza_l_s != callaza_l_sPath + "\\" + callaza_i_sReportsDirectorySrc) && (callaza_l_s != callaza_l_sPath + "\\" + callaza_i_sAddOnVersion.Replace(".", "_")))
                        {
                            callaza_l_alFile.Add(callaza_l_s);
                        }
                    }

                    if (callaza_l_alFile.Count > 0)
                    {
                        foreach (string callaza_l_s in callaza_l_alFile)
                        {
                            Directory.Delete(callaza_l_s, true);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Chooses where reports are written. A non-empty "U_CALLAZA_OUT" setting wins, with a
        /// trailing backslash ensured; next comes a folder under the user profile, created when
        /// missing; last comes the install source path. A failure to read the setting counts as an
        /// empty setting.
        /// </summary>
        public void CALLAZA_m_HandleUserReports()
        {
            string callaza_l_sReportOutputFolder = "";
            try
            {
                callaza_l_sReportOutputFolder = CALLAZA_p_Bussiness.CALLAZA_m_GetNastavenia("U_CALLAZA_OUT");
            }
            catch 
            { }

            try
            {

                if (!string.IsNullOrEmpty(callaza_l_sReportOutputFolder))
                {
                    // The backslash is added only when missing, so "D:\Out" and "D:\Out\" both
                    // give "D:\Out\".
                    callaza_i_sReportsDirectoryPath = callaza_l_sReportOutputFolder + (callaza_l_sReportOutputFolder.Substring(callaza_l_sReportOutputFolder.Length - 1, 1) == @"\" ? "" : @"\");
                }
                else if (!string.IsNullOrEmpty(callaza_i_sUserProfileTemp))
                {
                    // The profile variant sits beside the version folders, under
                    // profile\CALLAZA\add-on name\reports source\, which is why
                    // CALLAZA_m_DeleteUserForms keeps it.
                    callaza_i_sReportsDirectoryPath = callaza_i_sUserProfileTemp + "\\" + callaza_i_sPrefixNamespace.Replace("_", "") + "\\" + callaza_i_sAddOnName + "\\" + callaza_i_sReportsDirectorySrc + "\\";

                    if (!Directory.Exists(callaza_i_sReportsDirectoryPath))
                    {
                        Directory.CreateDirectory(callaza_i_sReportsDirectoryPath);
                    }
                }
                else
                {
                    // The source path is built in the constructor just before this method runs, so
                    // it is already set here.
                    callaza_i_sReportsDirectoryPath = callaza_i_sReportsDirectorySrcPath;
                }
            }
            catch (System.Exception clsErr)
            {
                throw clsErr;
            }
        }


        #endregion
    }
}
