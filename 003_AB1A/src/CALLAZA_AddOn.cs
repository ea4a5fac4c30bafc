/*
 * Sets up one add-on inside a shared main add-on object, and decides at start-up whether that
 * add-on may run. The constructor first copies its identity and start path into the main add-on
 * and reads version data from an embedded XML resource. It then sets the application mode and
 * debug log, creates the business helper and reads admin values such as currencies.
 * CALLAZA_m_GeneralCompanyInfo comes last: it checks the licence and client code, compares
 * database versions and builds the module table. It also sets the main add-on's action to CONTINUE
 * or EXIT, and only CONTINUE loads the form and registers events. The three stop overrides share
 * one shutdown path: disconnect, write a stop line to the debug log, close it and exit the message
 * loop.
 */
namespace CALLAZA.AB1A
{
    /// <summary>
    /// Each member's value is a char code, so casting a member to char gives back its single
    /// letter. For example, (char)CALLAZA_e_MenuInfo.Upgrade is 'U'.
    /// </summary>
    internal enum CALLAZA_e_MenuInfo
    {
        Normal = 'N',
        Licence = 'L',
        Extended = 'E',
        LicenceExtended = 'X',
        Upgrade = 'U'
    }

    /// <summary>
    /// Members level to demo number ten consecutive positions, from 0 to 9. The last member,
    /// length, equals 10, which is the count of those positions.
    /// </summary>
    internal enum CALLAZA_e_MenuStruct
    {
        level = 0,
        type = 1,
        item = 2,
        txt = 3,
        info = 4,
        img = 5,
        beforeitem = 6,
        modul = 7,
        submodul = 8,
        demo = 9,
        length = 10
    }

    /// <summary>
    /// BusinessOne Add-on
    /// Inherits from 'CALLAZA_AddOn' class (BusinessOne Add-on Base Class)
    /// </summary>
    public class CALLAZA_AddOn : CALLAZA.Base.AddOn.CALLAZA_AddOn
    {
        #region --Constants and Variables

        /// <summary>
        /// Shared main add-on object. The constructor and CALLAZA_m_GetDBInfo write its action,
        /// mode, log, code and upgrade flags, and CALLAZA_m_LanguageChanged walks its segments.
        /// </summary>
        private CALLAZA.Base.MainAddOn.CALLAZA_MainAddOn callaza_i_clsMainAddOn;
        /// <summary>
        /// Set by CALLAZA_m_GetDBInfo to whether the version table holds a row for this add-on's
        /// code.
        /// </summary>
        private bool callaza_i_bExist88MainAddOn = false;
        private bool callaza_i_bCompanyForceGen = false;
        private bool callaza_i_bDirectRate = false;
        private bool callaza_i_bFunctionality88 = false;
        /// <summary>
        /// Created in the constructor only after CALLAZA_m_GetAddOnInfo has run. Encrypted resource
        /// reads and all admin lookups need this helper, so it must exist before them.
        /// </summary>
        private CALLAZA_Bussiness callaza_i_clsBussiness;
        /// <summary>
        /// Prefix for embedded resource names. For example, "CALLAZA.AB1A." plus
        /// "Resources.CALLAZA_SP.xml" gives the manifest name
        /// "CALLAZA.AB1A.Resources.CALLAZA_SP.xml".
        /// </summary>
        private string callaza_i_sProjectNamespace = "CALLAZA.AB1A.";
        private string callaza_i_sFormName = "CALLAZA_AddOn";
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// The constructor replaces this empty table with the main add-on's segment information.
        /// CALLAZA_m_CheckSARI and CALLAZA_m_CheckCLC then read that table.
        /// </summary>
        private System.Collections.Hashtable callaza_i_htSegmentsInfo = new System.Collections.Hashtable();
        private string callaza_i_sResourceCompany = "Resources.CALLAZA_Company.xml";
        private string callaza_i_sResourceSP = "Resources.CALLAZA_SP.xml";
        private string callaza_i_sResourceOB = "Resources.CALLAZA_OB.xml";
        private string callaza_i_sResourceAddOn = "Resources.CALLAZA_MainAddon.xml";
        private string callaza_i_sResourceModul = "Resources.CALLAZA_MainModul.xml";
        private string callaza_i_sAddOnVersionTable = string.Empty;
        private string callaza_i_sLocalCurrency = "";
        private string callaza_i_sHomeCountry = "";
        private string callaza_i_sSystemCurrency = "";

        #endregion --Constants and Variables

        #region --Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public CALLAZA_AddOn(string callaza_a_sMainCode, CALLAZA.Base.MainAddOn.CALLAZA_MainAddOn callaza_a_clsMainAddOn, string callaza_a_sAddOnName,
                    string callaza_a_sAddOnPrefix, string callaza_a_sConnectMode, string callaza_a_sApplicationStartUpPath, string callaza_a_sFormsDirectory,
                    string callaza_a_sMenuDirectory, string callaza_a_sCodeListDirectory, string callaza_a_sHelpDirectory, string callaza_a_sMessagesDirectory,
                    string callaza_a_sReportsDirectory, string callaza_a_sRptDirectory, string callaza_a_sSchemaDirectory, string callaza_a_sSqlSourceDirectory,
                    string callaza_a_sImagesDirectory, string callaza_a_sTemplatesDirectory, string callaza_a_sPrefixNamespace2, string callaza_a_sAddOnCode,
                    int callaza_a_iTablePrefix)
            : base(callaza_a_sMainCode, callaza_a_clsMainAddOn, callaza_a_sAddOnName, callaza_a_sAddOnPrefix, callaza_a_sConnectMode, callaza_a_sApplicationStartUpPath, callaza_a_sFormsDirectory,
                    callaza_a_sMenuDirectory, callaza_a_sCodeListDirectory,callaza_a_sHelpDirectory, callaza_a_sMessagesDirectory, callaza_a_sReportsDirectory, callaza_a_sRptDirectory,
                    callaza_a_sSchemaDirectory, callaza_a_sSqlSourceDirectory, callaza_a_sImagesDirectory ,callaza_a_sTemplatesDirectory, callaza_a_sPrefixNamespace2,
                    callaza_a_sAddOnCode, callaza_a_iTablePrefix)
        {
            callaza_i_clsMainAddOn = callaza_a_clsMainAddOn;
            callaza_i_clsMainAddOn.CALLAZA_p_AddOnCode = callaza_a_sAddOnCode;
            callaza_i_clsMainAddOn.CALLAZA_p_AddOnName = callaza_a_sAddOnName;
            // START is only the initial action. CALLAZA_m_GeneralCompanyInfo changes it to
            // CONTINUE or EXIT, and the check below reads the result.
            callaza_i_clsMainAddOn.CALLAZA_p_Action = "START";
            callaza_i_clsMainAddOn.CALLAZA_p_AddOnStartUpPath = this.CALLAZA_p_AddOnStartUpPath;
            base.CALLAZA_p_ProjectNamespace = callaza_i_sProjectNamespace;
            // This must be taken before CALLAZA_m_GeneralCompanyInfo, which passes the table to
            // the licence checks.
            callaza_i_htSegmentsInfo = callaza_i_clsMainAddOn.CALLAZA_p_SegmentsInfo;

            // Loads the file-side versions from the embedded add-on XML. CALLAZA_m_GetDBInfo later
            // compares them with the database values.
            CALLAZA_m_GetAddOnInfo();
            // Always called with true, so base.CALLAZA_p_Sec ends up true. This lets later reads
            // flagged as encrypted decrypt their resources.
            CALLAZA_m_SetSecurity(true);
            base.CALLAZA_m_HandleUserForms(true);
            callaza_i_clsBussiness = new CALLAZA_Bussiness(this);
            // From this point on, CALLAZA_p_Bussiness is valid. Every admin lookup below depends
            // on the object created on the previous line.
            CALLAZA_p_Bussiness.CALLAZA_m_ReadStandardMessages();
            CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("LocalCurrency", ref callaza_i_sLocalCurrency);
            CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("Country", ref callaza_i_sHomeCountry);
            CALLAZA_m_DirectIndirectRate();
            // True only when the connected company's Version value is above 880000.
            callaza_i_bFunctionality88 = (this.CALLAZA_p_SboCompany.Version > 880000);
            CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("SystemCurrency", ref callaza_i_sSystemCurrency);
            // Runs last because it needs the currencies, the security flag and the business
            // helper. It decides the action that the next check reads.
            CALLAZA_m_GeneralCompanyInfo();

            // The SAP form and event registration happen only after a successful licence check.
            // After a START or EXIT outcome the constructor ends without them.
            if (callaza_i_clsMainAddOn.CALLAZA_p_Action == "CONTINUE")
            {
                //Load SAP forms
                base.CALLAZA_m_CreateForm("CALLAZA_SAPFORM", this);
                base.CALLAZA_m_RegistryEvents(true, true, true, false, false);
            }
        }

        #endregion --Constructor

        #region --Public Properties

        public CALLAZA.Base.MainAddOn.CALLAZA_MainAddOn CALLAZA_p_MainAddOn
        {
            get { return callaza_i_clsMainAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsBussiness; }
        }
        public string CALLAZA_p_LocalCurrency
        {
            get { return callaza_i_sLocalCurrency; }
        }
        public string CALLAZA_p_HomeCountry
        {
            get { return callaza_i_sHomeCountry; }
        }
        public bool CALLAZA_p_DirectRate
        {
            get { return callaza_i_bDirectRate; }
        }
        public bool CALLAZA_p_Functionality88
        {
            get { return callaza_i_bFunctionality88; }
        }

        public string CALLAZA_p_SystemCurrency
        {
            get { return callaza_i_sSystemCurrency; }
        }

        #endregion --Public Properties

        #region --Public Methods

        protected override Base.Menu.CALLAZA_Menu CALLAZA_m_LoaderCallazaMenu(string callaza_a_sMenuName)
        {
            // Stores the new menu in CALLAZA_p_Menu and returns that same instance.
            // CALLAZA_m_LanguageChanged reloads it later.
            CALLAZA_p_Menu = new CALLAZA_SAPMENUX(this, callaza_a_sMenuName);  
            return CALLAZA_p_Menu;
        }

        protected override void CALLAZA_m_CompanyChanged()
        {
            //At not presented another add-on bussiness
            CALLAZA_m_CompanyDisconnect();
            if (CALLAZA_p_LogDEBUGDF != null)
            {
                // The timestamp uses the invariant format, so the date and time separators stay
                // "." and ":" whatever the user's culture. The line is the timestamp, a tab, the
                // add-on code, "Stop Add-on" padded to 16 characters, a tab and 20 dashes.
                CALLAZA_p_LogDEBUGDF.WriteLine(System.DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo) + "\t" + CALLAZA_p_AddOnCode + "\t" + "Stop Add-on".PadRight(16) + "\t" + "".PadRight(20, '-'));
                // The writer was opened in CALLAZA_m_SetSecurity only in DEBUGDF mode, so the null
                // test skips logging in every other mode.
                CALLAZA_p_LogDEBUGDF.Close();
            }
            // Ends the Windows Forms message loop, so the process stops after a company change.
            System.Windows.Forms.Application.Exit();
        }

        protected override void CALLAZA_m_ServerTerminition()
        {
            //At not presented another add-on bussiness
            CALLAZA_m_CompanyDisconnect();
            if (CALLAZA_p_LogDEBUGDF != null)
            {
                CALLAZA_p_LogDEBUGDF.WriteLine(System.DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo) + "\t" + CALLAZA_p_AddOnCode + "\t" + "Stop Add-on".PadRight(16) + "\t" + "".PadRight(20, '-'));
                CALLAZA_p_LogDEBUGDF.Close();
            }
            System.Windows.Forms.Application.Exit();
        }

        protected override void CALLAZA_m_ShutDown()
        {
            // Same sequence as the other two stop handlers, so a normal shutdown also closes the
            // shared debug log before the exit.
            CALLAZA_m_CompanyDisconnect();
            if (CALLAZA_p_LogDEBUGDF != null)
            {
                CALLAZA_p_LogDEBUGDF.WriteLine(System.DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo) + "\t" + CALLAZA_p_AddOnCode + "\t" + "Stop Add-on".PadRight(16) + "\t" + "".PadRight(20, '-'));
                CALLAZA_p_LogDEBUGDF.Close();
            }
            System.Windows.Forms.Application.Exit();
        }

        /// <summary>
        /// Handle a changing of language
        /// </summary>
        protected override void CALLAZA_m_LanguageChanged()
        {
            // The base handler runs first, so the menu and messages below are reloaded under the
            // new language.
            base.CALLAZA_m_LanguageChanged();
            //Load menu
            CALLAZA_p_Menu.CALLAZA_m_LoadCallazaMenu();
            // When CALLAZA_m_GetDBInfo found every check passed, the listed upgrade-related menu
            // entries under this add-on's prefix are removed after the menu reload.
            if (callaza_i_clsMainAddOn.CALLAZA_p_AllSegmentsUpgraded)
            {
                CALLAZA_p_Bussiness.CALLAZA_m_DeleteMenuItem(CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOnCode + "_", "3328;43523;AddOnA;Aktualizacia;UpgradeN");
            }
            CALLAZA_p_Bussiness.CALLAZA_m_ReadStandardMessages();

            // Passes the language change on to other segment add-ons. Only the first segment in
            // each group is notified, so each list must hold at least one entry.
            if (callaza_i_clsMainAddOn.CALLAZA_p_Segments.Count > 0)
            {
                foreach (System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<CALLAZA.Base.MainAddOn.CALLAZA_Segment>> callaza_l_dic in  callaza_i_clsMainAddOn.CALLAZA_p_Segments)
                {
                    CALLAZA.Base.MainAddOn.CALLAZA_Segment callaza_l_clsSegment = callaza_l_dic.Value[0];
                    CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_l_clsAddOn = callaza_l_clsSegment.CALLAZA_p_Class;
                    callaza_l_clsAddOn.CALLAZA_m_LanguageChangedSegment();
                }
            }
        }

        #endregion --Public Methods

        #region --Private Methods

        private void CALLAZA_m_SetSecurity(bool callaza_a_bSecurity)
        {
            // A start path that contains "\DEBUG\" in any letter case, such as "...\bin\Debug\",
            // forces DEBUG mode. Other paths keep the mode set by the base class.
            if (this.CALLAZA_p_AddOnStartUpPath.ToUpper().IndexOf("\\DEBUG\\") > -1)
            {
                CALLAZA_p_ApplicationMode = "DEBUG";
            }
            // The mode is copied to the main add-on, so both objects report the same mode.
            callaza_i_clsMainAddOn.CALLAZA_p_ApplicationMode = CALLAZA_p_ApplicationMode;
            if (CALLAZA_p_ApplicationMode == "DEBUGDF")
            {
                // Opens DEBUGDF.LOG in the reports directory in append mode. The same writer is
                // shared with the main add-on and closed by the stop handlers.
                CALLAZA_p_LogDEBUGDF = new System.IO.StreamWriter(CALLAZA_p_ReportsDirectoryPath + "DEBUGDF.LOG", true);
                callaza_i_clsMainAddOn.CALLAZA_p_LogDEBUGDF = CALLAZA_p_LogDEBUGDF;
                CALLAZA_p_LogDEBUGDF.WriteLine(System.DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo) + "\t" + CALLAZA_p_AddOnCode + "\t" + "Start Add-on".PadRight(16) + "\t" + "".PadRight(20, '='));
                // Flushes right away, so the start line reaches the file even if the add-on ends
                // before the writer is closed.
                CALLAZA_p_LogDEBUGDF.Flush();
            }

            // The security flag is only ever set to true here, never cleared. A false argument
            // outside RELEASE mode leaves it as the base class had it.
            if (callaza_a_bSecurity || CALLAZA_p_ApplicationMode == "RELEASE")
            {
                base.CALLAZA_p_Sec = true;
            }
        }

        /// <summary>
        /// Loads an embedded XML resource into a DataSet. It returns null when no resource of that
        /// name exists. Decryption runs only when the caller asks for it and the security flag is
        /// set; otherwise the XML is read as plain text.
        /// </summary>
        private System.Data.DataSet CALLAZA_m_GetResourceDataset(string callaza_a_sResourceName, bool callaza_a_bCrypted)
        {
            string callaza_l_sResource = string.Empty;
            System.Data.DataSet callaza_l_dstResource = null;
            System.IO.Stream callaza_l_srm = null;
            System.Reflection.Assembly callaza_l_ass = null;

            try
            {
                callaza_l_ass = System.Reflection.Assembly.GetExecutingAssembly();
                callaza_l_sResource = callaza_i_sProjectNamespace + callaza_a_sResourceName;
                callaza_l_srm = callaza_l_ass.GetManifestResourceStream(callaza_l_sResource);
                if (callaza_l_srm != null)
                {
                    if (callaza_a_bCrypted && base.CALLAZA_p_Sec)
                    {
                        //Encoding of dataset schema
                        string callaza_l_sResourceDeCrypted = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", callaza_l_srm);
                        callaza_l_srm.Close();
                        System.IO.StringReader callaza_l_srd = new System.IO.StringReader(callaza_l_sResourceDeCrypted);
                        callaza_l_dstResource = new System.Data.DataSet();
                        callaza_l_dstResource.ReadXml(callaza_l_srd, System.Data.XmlReadMode.Auto);
                        callaza_l_srd.Close();
                    }
                    else
                    {
                        //Load non coded resource
                        callaza_l_dstResource = new System.Data.DataSet();
                        callaza_l_dstResource.ReadXml(callaza_l_srm);
                        callaza_l_srm.Close();
                    }
                }
            }
            catch(System.Exception callaza_a_excException)
            {
                throw callaza_a_excException;
            }
            finally
            {
                callaza_l_ass = null;
            }
            return callaza_l_dstResource;
        }

        /// <summary>
        /// Get xml files with DB's info
        /// </summary>
        private void CALLAZA_m_GetAddOnInfo()
        {
            try
            {
                // Read unencrypted, because the business helper, which holds the decryption, does
                // not exist yet when the constructor calls this.
                System.Data.DataSet callaza_l_dstResource = CALLAZA_m_GetResourceDataset(callaza_i_sResourceAddOn, false);
                if (callaza_l_dstResource != null)
                {
                    base.CALLAZA_p_AddOnDataset = callaza_l_dstResource;
                    // Only the first row of the MainAddon table is read. The resource must contain
                    // that table with at least one row, or indexing throws.
                    System.Data.DataRow callaza_l_dtrTable = callaza_l_dstResource.Tables["MainAddon"].Rows[0];
                    base.CALLAZA_p_AddOnOwner = callaza_l_dtrTable["mainowner"].ToString();
                    base.CALLAZA_p_AddOnOldPath = callaza_l_dtrTable["mainpath"].ToString();
                    base.CALLAZA_p_AddOnOldName = this.CALLAZA_p_AddOnName;
                    // Version strings stored here are what CALLAZA_m_GetDBInfo compares with the
                    // database's version table.
                    base.CALLAZA_p_AddOnVersion = callaza_l_dtrTable["mainaddonversion"].ToString();
                    base.CALLAZA_p_CompanyFileVersion = callaza_l_dtrTable["maincmpversion"].ToString();
                    base.CALLAZA_p_CompanySPFileVersion = callaza_l_dtrTable["mainspversion"].ToString();
                    base.CALLAZA_p_CompanyOBFileVersion = callaza_l_dtrTable["mainobversion"].ToString();
                    callaza_l_dstResource.Dispose();
                }
            }
            catch (System.Exception callaza_a_excException)
            {
                throw callaza_a_excException;
            }
        }

        private void CALLAZA_m_GetDBInfo()
        {
            //At default
            callaza_i_bExist88MainAddOn = false;
            base.CALLAZA_p_AddonVersionChanged = false;
            base.CALLAZA_p_CompanyTestOK = false;
            base.CALLAZA_p_CompanySPTestOK = false;
            base.CALLAZA_p_CompanyOBTestOK = false;
            base.CALLAZA_p_CompanyCLTestOK = false;
            base.CALLAZA_p_CompanyCLVersionEx = "";
            base.CALLAZA_p_CompanyCLVersionReq = "";
            base.CALLAZA_p_AddOnWasAllOK = false;
            base.CALLAZA_p_AddOnWasActive = false;
            base.CALLAZA_p_AddOnAllOK = false;
            base.CALLAZA_p_AddOnActive = false;
            callaza_i_clsMainAddOn.CALLAZA_p_AllSegmentsUpgraded = false;
            callaza_i_clsMainAddOn.CALLAZA_p_UpgradeNotCompleted = true;
            callaza_i_clsMainAddOn.CALLAZA_p_AddOnAllOK = base.CALLAZA_p_AddOnAllOK;

            try
            {
                string callaza_l_sAddOnVersion = "";
                string callaza_l_sSPVersion = "";
                string callaza_l_sOBVersion = "";
                System.Data.DataSet callaza_l_dstResource = null;
                System.Collections.Hashtable callaza_l_htVERXX = new System.Collections.Hashtable();

                //Get addon info from DB
                callaza_i_sAddOnVersionTable = CALLAZA_p_TableVERXX;
                // When a version-table row exists for this add-on code, the hashtable is filled
                // with the keys ad, sp, ob, cl and akt read below. Otherwise the stored versions
                // stay empty.
                callaza_i_bExist88MainAddOn = CALLAZA_p_Bussiness.CALLAZA_m_CheckVersionTable88(callaza_i_sAddOnVersionTable, base.CALLAZA_p_AddOnCode, true, ref callaza_l_htVERXX);
                //At presents Add-on
                if (callaza_i_bExist88MainAddOn)
                {
                    callaza_l_sAddOnVersion = callaza_l_htVERXX["ad"].ToString();
                    callaza_l_sSPVersion = callaza_l_htVERXX["sp"].ToString();
                    callaza_l_sOBVersion = callaza_l_htVERXX["ob"].ToString();
                    base.CALLAZA_p_CompanyCLVersionEx = callaza_l_htVERXX["cl"].ToString();
                    base.CALLAZA_p_AddOnWasActive = callaza_l_htVERXX["akt"].ToString() == "Y";
                }
                //Check AddOn version
                base.CALLAZA_p_AddonVersionChanged = (callaza_l_sAddOnVersion != base.CALLAZA_p_AddOnVersion);
                //Get view Company
                callaza_l_dstResource = CALLAZA_m_GetResourceDataset(callaza_i_sResourceCompany, false);

                if (callaza_l_dstResource != null)
                {
                    base.CALLAZA_p_CompanyDataset = callaza_l_dstResource;

                    // An unchanged version skips the company structure test and counts it as
                    // passed.
                    if (!base.CALLAZA_p_AddonVersionChanged)
                    {
                        base.CALLAZA_p_CompanyTestOK = true;
                    }
                    else
                    {
                        //Company test
                        base.CALLAZA_p_CompanyTestOK = base.CALLAZA_m_TestCompany(callaza_l_dstResource);
                    }
                }
                // An empty SP version in the file passes without any comparison. Otherwise the
                // database value must match exactly, for example "3" against "3".
                base.CALLAZA_p_CompanySPTestOK = (base.CALLAZA_p_CompanySPFileVersion == "" || callaza_l_sSPVersion == base.CALLAZA_p_CompanySPFileVersion);
                //Procedures test
                callaza_l_dstResource = CALLAZA_m_GetResourceDataset(callaza_i_sResourceSP, true);
                if (callaza_l_dstResource != null)
                {
                    base.CALLAZA_p_SPDataset = callaza_l_dstResource;
                }
                base.CALLAZA_p_CompanyOBTestOK = (base.CALLAZA_p_CompanyOBFileVersion == ""  || callaza_l_sOBVersion == base.CALLAZA_p_CompanyOBFileVersion);
                //Objects test
                callaza_l_dstResource = CALLAZA_m_GetResourceDataset(callaza_i_sResourceOB, true);
                if (callaza_l_dstResource != null)
                {
                    base.CALLAZA_p_OBDataset = callaza_l_dstResource;
                }
                // The add-on resource is read a second time here for its optional clversion table.
                // CALLAZA_p_CLCReq was set by CALLAZA_m_GeneralCompanyInfo before this method was
                // called.
                callaza_l_dstResource = CALLAZA_m_GetResourceDataset(callaza_i_sResourceAddOn, false);
                if (callaza_l_dstResource != null)
                {
                    //CLVersion
                    if (callaza_l_dstResource.Tables.Contains("clversion"))
                    {
                        // The first row whose client specification equals the required client code
                        // gives the required version. When no row matches, the requirement stays
                        // empty and the test passes.
                        foreach (System.Data.DataRow callaza_l_dtr in callaza_l_dstResource.Tables["clversion"].Rows)
                        {
                            if (callaza_l_dtr["mainclspec"].ToString() == base.CALLAZA_p_CLCReq)
                            {
                                base.CALLAZA_p_CompanyCLVersionReq = callaza_l_dtr["version"].ToString();
                                break;
                            }
                        }
                    }
                }
                base.CALLAZA_p_CompanyCLTestOK = (base.CALLAZA_p_CompanyCLVersionReq == "" || base.CALLAZA_p_CompanyCLVersionEx == base.CALLAZA_p_CompanyCLVersionReq);

                // Only the last dataset loaded is disposed here. The company, SP and OB datasets
                // stay assigned to base properties.
                if (callaza_l_dstResource != null)
                {
                    callaza_l_dstResource.Dispose();
                }
                // All tests must pass and the version must be unchanged. A first install or a
                // version change is therefore never all OK in the same run, even when every test
                // succeeds.
                base.CALLAZA_p_AddOnAllOK = (base.CALLAZA_p_CompanyTestOK && base.CALLAZA_p_CompanySPTestOK && base.CALLAZA_p_CompanyOBTestOK && base.CALLAZA_p_CompanyCLTestOK
                                            && base.CALLAZA_p_CLCTestOK && !base.CALLAZA_p_AddonVersionChanged);
                // When CALLAZA_i_bCompanyForceGen is set and the add-on is not fully OK, a passed
                // company test is marked failed again.
                if (!base.CALLAZA_p_AddOnAllOK && base.CALLAZA_p_CompanyTestOK && callaza_i_bCompanyForceGen)
                {
                    base.CALLAZA_p_CompanyTestOK = false;
                }
                base.CALLAZA_p_AddOnWasAllOK = base.CALLAZA_p_AddOnAllOK;
                base.CALLAZA_p_AddOnActive = true;
                // The outcome is mirrored into the main add-on. CALLAZA_m_LanguageChanged then
                // reads CALLAZA_p_AllSegmentsUpgraded from there.
                callaza_i_clsMainAddOn.CALLAZA_p_AllSegmentsUpgraded = base.CALLAZA_p_AddOnAllOK;
                callaza_i_clsMainAddOn.CALLAZA_p_UpgradeNotCompleted = (!base.CALLAZA_p_AddOnAllOK);
                callaza_i_clsMainAddOn.CALLAZA_p_AddOnAllOK = base.CALLAZA_p_AddOnAllOK;
            }
            catch (System.Exception callaza_a_excException)
            {
                throw callaza_a_excException;
            }
        }

        private void CALLAZA_m_DirectIndirectRate()
        {
            string callaza_l_sRateValue = "";
            CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("DirectIndirectRate", ref callaza_l_sRateValue);
            // BoYesNoEnum.tYES.ToString() gives "tYES", so only an admin value exactly equal to
            // "tYES" selects the direct rate.
            callaza_i_bDirectRate = (callaza_l_sRateValue == SAPbobsCOM.BoYesNoEnum.tYES.ToString());
        }

        private void CALLAZA_m_GeneralCompanyInfo()
        {
            //Find if is define the static text and owner of the program
            bool callaza_l_bCheckSARI = CALLAZA_p_Bussiness.CALLAZA_m_CheckSARI(callaza_i_htSegmentsInfo);
            bool callaza_l_bCheckSARI_NS = CALLAZA_p_Bussiness.CALLAZA_m_CheckSARI_NS(this.CALLAZA_p_AddOnOwner);
            // Outside RELEASE mode the test-mode check always passes. In RELEASE mode the
            // test-mode file decides.
            bool callaza_l_bCheckTestMode = (CALLAZA_p_ApplicationMode != "RELEASE" || CALLAZA_m_CheckTestMode());
            // The add-on goes on to the client-code check when both checks on segments and owner
            // pass, or when test mode applies. Otherwise an error message is shown and the action
            // becomes EXIT.
            if ((callaza_l_bCheckSARI && callaza_l_bCheckSARI_NS != false) || callaza_l_bCheckTestMode)
            {
                //CLC (client code)
                string callaza_l_sCLICENCE = "";
                string callaza_l_sCLCReq = ""; 
                bool callaza_l_bCheckCLC = CALLAZA_p_Bussiness.CALLAZA_m_CheckCLC(callaza_i_htSegmentsInfo, ref callaza_l_sCLICENCE, ref callaza_l_sCLCReq);
                if (callaza_l_bCheckCLC)
                {
                    callaza_i_clsMainAddOn.CALLAZA_p_Action = "CONTINUE";
                    // These must be set before CALLAZA_m_GetDBInfo, which looks up the required
                    // version by CALLAZA_p_CLCReq and includes CALLAZA_p_CLCTestOK in the overall
                    // result.
                    base.CALLAZA_p_CLCReq = callaza_l_sCLCReq;
                    base.CALLAZA_p_CLCEx = callaza_l_sCLICENCE;
                    base.CALLAZA_p_CLCTestOK = true;
                    //Check user data
                    CALLAZA_m_GetDBInfo();

                    System.Collections.Hashtable callaza_l_htModul = new System.Collections.Hashtable();
                    System.Data.DataSet callaza_l_dstResource = CALLAZA_m_GetResourceDataset(callaza_i_sResourceModul, true);
                    if (callaza_l_dstResource != null)
                    {
                        if (callaza_l_dstResource.Tables.Contains("modul"))
                        {
                            // Only module rows in the current message language are taken, ordered
                            // by id.
                            System.Data.DataRow[] callaza_l_dtrModuls = callaza_l_dstResource.Tables["modul"].Select("lng='" + base.CALLAZA_p_MessagesLng + "'", "id");
                            string callaza_l_sFree = "";
                            foreach (System.Data.DataRow callaza_l_dtrModul in callaza_l_dtrModuls)
                            {
                                // When the clfree column exists, a module is free ("Y") for the
                                // matching client code. It takes its own free value when clfree is
                                // empty and is not free ("N") for any other client code. Without
                                // that column, the free value is always used.
                                if (callaza_l_dstResource.Tables["modul"].Columns.Contains("clfree"))
                                {
                                    if (callaza_l_dtrModul["clfree"].ToString() == base.CALLAZA_p_CLCEx)
                                    {
                                        callaza_l_sFree = "Y";
                                    }
                                    else if (callaza_l_dtrModul["clfree"].ToString() == "")
                                    {
                                        callaza_l_sFree = callaza_l_dtrModul["free"].ToString();
                                    }
                                    else
                                    {
                                        callaza_l_sFree = "N";
                                    }
                                }
                                else
                                {
                                    callaza_l_sFree = callaza_l_dtrModul["free"].ToString();
                                }
                                // Each module code maps to six ";"-separated fields: free, demo,
                                // description, atab, acod and apref. For example, free "N" and
                                // demo "Y" give "N;Y;" followed by the other four. Hashtable.Add
                                // throws on a duplicate code, so codes must be unique within one
                                // language.
                                callaza_l_htModul.Add(callaza_l_dtrModul["code"].ToString(), callaza_l_sFree + ";" + callaza_l_dtrModul["demo"].ToString() + ";" + callaza_l_dtrModul["description"].ToString()
                                    + ";" + callaza_l_dtrModul["atab"].ToString() + ";" + callaza_l_dtrModul["acod"].ToString() + ";" + callaza_l_dtrModul["apref"].ToString());
                            }
                        }
                        callaza_l_dstResource.Dispose();
                    }
                    base.CALLAZA_p_Moduls = callaza_l_htModul;

                    // Runs after the module table is stored and before the menu refresh.
                    CALLAZA_m_AddOnSpecific();

                    base.CALLAZA_m_RefreshMenu();
                }
                else
                {
                    // Shown when the client-code check fails. The %par1% placeholder in the
                    // message is replaced with the add-on name.
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(base.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GeneralCompanyInfo_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", base.CALLAZA_p_AddOnName);

                    this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    // EXIT makes the constructor skip loading the form and registering events.
                    callaza_i_clsMainAddOn.CALLAZA_p_Action = "EXIT";
                }
            }
            else
            {
                //Static info
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(base.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GeneralCompanyInfo_01");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", base.CALLAZA_p_AddOnName);

                this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                callaza_i_clsMainAddOn.CALLAZA_p_Action = "EXIT";
            }
        }

        private bool CALLAZA_m_CheckTestMode()
        {
            bool callaza_l_bCheckTestMode = false;
            // The test-mode file is looked up in the add-on's start folder. A missing file means
            // no test mode.
            string callaza_l_sPath = this.CALLAZA_p_AddOnStartUpPath + "CALLAZA_TestMode.txt";
            //No of database
            if (System.IO.File.Exists(callaza_l_sPath))
            {
                try
                {
                    string callaza_l_sLine = "";
                    string[] callaza_l_asVals;
                    string[] callaza_l_asVars;
                    string[] callaza_l_asDBs = null;
                    string callaza_l_sFirst = "";
                    string callaza_l_sFirstVal = "";
                    string callaza_l_sSecond = "";
                    int i;

                    using (System.IO.StreamReader callaza_l_srd = new System.IO.StreamReader(callaza_l_sPath))
                    {
                        // Lines are trimmed and uppercased, and reading stops at the first empty
                        // line. Any exception ends the search and returns the result found so far,
                        // because the catch below is empty; this includes reaching the end of the
                        // file or a part without "=".
                        while ((callaza_l_sLine = callaza_l_srd.ReadLine().Trim().ToUpper()).Length > 0)
                        {
                            if (callaza_l_sLine != "")
                            {
                                // The expected form is "DEBUG=1;DB=" followed by comma-separated
                                // database names. For example, "debug=1;db=*" becomes
                                // "DEBUG=1;DB=*", which matches any company database.
                                callaza_l_asVals = callaza_l_sLine.Split(';');
                                if (callaza_l_asVals.Length == 2)
                                {
                                    callaza_l_asVars = callaza_l_asVals[0].Split('=');
                                    callaza_l_sFirst = callaza_l_asVars[0].Trim();
                                    callaza_l_sFirstVal = callaza_l_asVars[1].Trim();

                                    callaza_l_asVars = callaza_l_asVals[1].Split('=');
                                    callaza_l_sSecond = callaza_l_asVars[0].Trim();
                                    callaza_l_asDBs = callaza_l_asVars[1].Split(',');
                                }
                                switch (callaza_l_sFirst)
                                {
                                    case "DEBUG":
                                        switch (callaza_l_sFirstVal)
                                        {
                                            case "1":
                                                switch (callaza_l_sSecond)
                                                {
                                                    case "DB":
                                                        for (i = 0; i < callaza_l_asDBs.Length; i++)
                                                        {
                                                            // "*" or a listed name equal to the connected
                                                            // company database turns test mode on and stops the
                                                            // scan.
                                                            if (callaza_l_asDBs[i].Trim() == "*" || callaza_l_asDBs[i].Trim() == this.CALLAZA_p_SboCompany.CompanyDB)
                                                            {
                                                                callaza_l_bCheckTestMode = true;
                                                                break;
                                                            }
                                                        }
                                                        break;
                                                }
                                                break;
                                        }
                                        break;
                                }
                            }
                            if (callaza_l_bCheckTestMode)
                            {
                                break;
                            }
                        }
                    }
                }
                catch { }
            }

            return callaza_l_bCheckTestMode;
        }

        #endregion --Private Methods

        #region --Overrides

        protected override CALLAZA.Base.Form.CALLAZA_Form CALLAZA_m_LoaderCallazaForms(string callaza_a_sFormName, object callaza_a_ParentObject)
        {
            try
            {
                // The form name is matched in uppercase, so the caller may use any letter case.
                // The created form is stored in CALLAZA_p_Form before it is returned.
                switch (callaza_a_sFormName.ToUpper())
                {
                    case "CALLAZA_SAPFORM":
                        base.CALLAZA_p_Form = new CALLAZA_SAPFORM(this, callaza_a_sFormName, callaza_a_ParentObject);
                        break;
                    case "CALLAZA_FDNASX":
                        base.CALLAZA_p_Form = new CALLAZA_FDNASX(this, callaza_a_sFormName, callaza_a_ParentObject);
                        break;
                    case "CALLAZA_FDNASXX":
                        base.CALLAZA_p_Form = new CALLAZA_FDNASXX(this, callaza_a_sFormName, callaza_a_ParentObject);
                        break;
                    case "CALLAZA_FDLICX":
                        base.CALLAZA_p_Form = new CALLAZA_FDLICX(this, callaza_a_sFormName, callaza_a_ParentObject);
                        break;
                    case "CALLAZA_FDLICRX":
                        base.CALLAZA_p_Form = new CALLAZA_FDLICRX(this, callaza_a_sFormName, callaza_a_ParentObject);
                        break;
                    case "CALLAZA_FDLICPX":
                        base.CALLAZA_p_Form = new CALLAZA_FDLICPX(this, callaza_a_sFormName, callaza_a_ParentObject);
                        break;
                    case "CALLAZA_FDLICMX":
                        base.CALLAZA_p_Form = new CALLAZA_FDLICMX(this, callaza_a_sFormName, callaza_a_ParentObject);
                        break;
                    case "CALLAZA_DBGENERX":
                        base.CALLAZA_p_Form = new CALLAZA_DBGENERX(this, callaza_a_sFormName, callaza_a_ParentObject);
                        break;
                    case "CALLAZA_DBGENERXM":
                        base.CALLAZA_p_Form = new CALLAZA_DBGENERXM(this, callaza_a_sFormName, callaza_a_ParentObject);
                        break;
                }
            }
            catch(System.Exception callaza_a_excException)
            {
                throw callaza_a_excException;
            }
            // An unmatched name creates nothing and returns whatever form CALLAZA_p_Form already
            // held.
            return CALLAZA_p_Form;
        }

        protected override string CALLAZA_m_AssignSboFormEvent(string callaza_a_sFormSRF)
        {
            // Each occurrence of the three-character placeholder in the form definition is
            // replaced with the local currency read in the constructor.
            string callaza_l_sReturn = callaza_a_sFormSRF.Replace("€€€", callaza_i_sLocalCurrency);
            return callaza_l_sReturn;
        }

        #endregion --Overrides

        /// <summary>
        /// Called from CALLAZA_m_GeneralCompanyInfo only after a successful client-code check. It
        /// has no body, so that call changes nothing.
        /// </summary>
        private void CALLAZA_m_AddOnSpecific()
        {
        }
    }
}
