/*
 * Sets up the BANKA segment on top of the base add-on, in an order its constructor must keep. The
 * constructor hands the namespace and code-list codes to the base and reads the segment's embedded
 * XML resources. It then compares the resource versions with the segment's row in the version
 * table to decide whether the segment is sound and active. After that it builds its module tables,
 * creates its business object, and reads the local currency, the account-segment settings and the
 * licence state. Only when the main add-on's action is "CONTINUE" does it load menus, the SAP-form
 * handler and event registrations. The overrides act as factories for the menu and forms, and they
 * put the local currency into form definitions.
 */
namespace CALLAZA.BANKA
{
    /// <summary>
    /// BusinessOne Add-on segment BANKA
    /// Inherits from 'CALLAZA_AddOn' class (BusinessOne Add-on Base Class)
    /// </summary>
    public class CALLAZA_AddOn : CALLAZA.Base.AddOn.CALLAZA_AddOn
    {
        #region --Constants and Variables

        /// <summary>
        /// Created in the constructor after the module tables are built; until then
        /// CALLAZA_p_Bussiness returns null.
        /// </summary>
        private CALLAZA_Bussiness callaza_i_clsBussiness;
        /// <summary>
        /// The prefix of every manifest resource name this segment reads, and the value given to
        /// the base as its project namespace.
        /// </summary>
        private string callaza_i_sProjectNamespace = "CALLAZA.BANKA.";
        /// <summary>
        /// Joined with the namespace, this gives "CALLAZA.BANKA.Resources.CALLAZA_AddOn.xml"; the
        /// name is case-sensitive.
        /// </summary>
        private string callaza_i_sResourceAddOn = "Resources.CALLAZA_AddOn.xml";
        private string callaza_i_sResourceModul = "Resources.CALLAZA_Modul.xml";
        /// <summary>
        /// Filled from the admin data in the constructor, and substituted for the currency
        /// placeholder in form definitions.
        /// </summary>
        private string callaza_i_sLocalCurrency = "";
        /// <summary>
        /// Falls back to a single space when the admin value is null or empty.
        /// </summary>
        private string callaza_i_sAccountSegmentsSeparator = "";
        /// <summary>
        /// Updated by CALLAZA_m_SetFormFocus whether or not a focus item is given.
        /// </summary>
        private string callaza_i_sCurrentFormName = "";
        private bool callaza_i_bEnableAccountSegmentation = false;
        private bool callaza_i_bFunctionality88 = false;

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
                    callaza_a_sMenuDirectory, callaza_a_sCodeListDirectory, callaza_a_sHelpDirectory, callaza_a_sMessagesDirectory, callaza_a_sReportsDirectory, callaza_a_sRptDirectory,
                    callaza_a_sSchemaDirectory, callaza_a_sSqlSourceDirectory, callaza_a_sImagesDirectory, callaza_a_sTemplatesDirectory, callaza_a_sPrefixNamespace2,
                    callaza_a_sAddOnCode, callaza_a_iTablePrefix)
        {
            // These three values must reach the base before the next steps. CALLAZA_m_GetDBInfo
            // filters the "clversion" rows by base.CALLAZA_p_CLCReq, so with this line moved after
            // it every lookup would match the empty default.
            base.CALLAZA_p_ProjectNamespace = callaza_i_sProjectNamespace;
            base.CALLAZA_p_CLCReq = base.CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq;
            base.CALLAZA_p_CLCEx = base.CALLAZA_p_MainAddOn.CALLAZA_p_CLCEx;

            // Must run before CALLAZA_m_GetDBInfo, which reads CALLAZA_p_AddOnDataset and
            // CALLAZA_p_AddOnVersion; without it that dataset is unset when the clversion rows are
            // read.
            CALLAZA_m_GetAddOnInfo();
            base.CALLAZA_m_HandleUserForms(true);
            CALLAZA_m_GetDBInfo();
            // Reads modules in the language of base.CALLAZA_p_MessagesLng as it stands at this
            // point.
            CALLAZA_m_GetModuls();
            // Created here because the next three steps call it through the CALLAZA_p_Bussiness
            // property, which returns this field.
            callaza_i_clsBussiness = new CALLAZA_Bussiness(this);
            CALLAZA_p_Bussiness.CALLAZA_m_ReadStandardMessages();
            CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("LocalCurrency", ref callaza_i_sLocalCurrency);
            CALLAZA_m_AccountSegmentation();
            // A strict comparison: a company version of 880000 gives false and 880001 gives true.
            callaza_i_bFunctionality88 = (this.CALLAZA_p_SboCompany.Version > 880000);
            // Runs last among the setup steps, so the licence check sees the module tables built
            // above.
            CALLAZA_m_UseDemoSetting();

            // Under any other action the segment has its data and state, but it adds no menu,
            // opens no SAP form handler and registers no events.
            if (base.CALLAZA_p_MainAddOn.CALLAZA_p_Action == "CONTINUE")
            {
                base.CALLAZA_m_RefreshMenu();
                //Load SAP forms
                base.CALLAZA_m_CreateForm("CALLAZA_SAPFORM", this);
                base.CALLAZA_m_RegistryEvents(true, true, true, true, true);
                base.CALLAZA_p_RegisteredToolBarEventForSAPFORM = true; // the record toolbar of SAP's payment forms is the cash desk's (SAPFORM)
            }
        }

        #endregion --Constructor

        #region --Public Properties

        /// <summary>
        /// Hides the base property with the BANKA business type. Code that reaches the object
        /// through a base-class reference, like the version check in CALLAZA_m_GetDBInfo, gets the
        /// base's own business object instead of this field.
        /// </summary>
        public new CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsBussiness; }
        }
        public string CALLAZA_p_LocalCurrency
        {
            get { return callaza_i_sLocalCurrency; }
        }
        public bool CALLAZA_p_EnableAccountSegmentation
        {
            get { return callaza_i_bEnableAccountSegmentation; }
        }
        public string CALLAZA_p_AccountSegmentsSeparator
        {
            get { return callaza_i_sAccountSegmentsSeparator; }
            set { callaza_i_sAccountSegmentsSeparator = value; }
        }
        public bool CALLAZA_p_Functionality88
        {
            get { return callaza_i_bFunctionality88; }
        }
        public string CALLAZA_p_CurrentFormName
        {
            get { return callaza_i_sCurrentFormName; }
            set { callaza_i_sCurrentFormName = value; }
        }

        #endregion --Public Properties

        #region --Public Methods

        /// <summary>
        /// Moves the focus of the form to the given item (an edit field)
        /// </summary>
        public void CALLAZA_m_SetFormFocus(string callaza_a_sFormName, CALLAZA.Base.Form.CALLAZA_Item callaza_a_clsFocusItem)
        {
            callaza_i_sCurrentFormName = callaza_a_sFormName;
            // Focus moves only for a non-null item of edit type; a null item or any other item
            // type changes just the stored form name.
            if (callaza_a_clsFocusItem != null && callaza_a_clsFocusItem.CALLAZA_p_SboItem.Type == SAPbouiCOM.BoFormItemTypes.it_EDIT)
            {
                ((SAPbouiCOM.EditText)callaza_a_clsFocusItem.CALLAZA_p_SboItem.Specific).Active = true;
            }
        }

        /// <summary>
        /// Demo limits are used while the segment has no valid licence
        /// </summary>
        public override void CALLAZA_m_UseDemoSetting()
        {
            // Demo mode is on exactly when the licence check returns false.
            CALLAZA_DEMO.CALLAZA_p_UseDemo = !base.CALLAZA_m_VerifyLicences();
        }

        /// <summary>
        /// Handle a changing of language (called by the main add-on for each segment)
        /// </summary>
        public override void CALLAZA_m_LanguageChangedSegment()
        {
            // The base handles the language change first, then the menu is rebuilt and the
            // standard messages are read again in the new language.
            base.CALLAZA_m_LanguageChanged();
            //Load menu
            base.CALLAZA_m_RefreshMenu();
            CALLAZA_p_Bussiness.CALLAZA_m_ReadStandardMessages();
        }

        #endregion --Public Methods

        #region --Private Methods

        /// <summary>
        /// Get xml file with the segment's info
        /// </summary>
        private void CALLAZA_m_GetAddOnInfo()
        {
            System.Data.DataSet callaza_l_dstResource = CALLAZA_m_GetResourceDataset(callaza_i_sResourceAddOn);
            if (callaza_l_dstResource != null)
            {
                base.CALLAZA_p_AddOnDataset = callaza_l_dstResource;
                // Expects an "Addon" table with at least one row. When the resource is missing,
                // the dataset and version keep whatever the base held before.
                base.CALLAZA_p_AddOnVersion = callaza_l_dstResource.Tables["Addon"].Rows[0]["addonversion"].ToString();
            }
            //Installed under its own name in its folder of the main add-on (the upgrade's data actions look there for licence files)
            base.CALLAZA_p_AddOnOldName = base.CALLAZA_p_AddOnName;
            base.CALLAZA_p_AddOnOldPath = "";
        }

        /// <summary>
        /// Upgrade and activation of the segment from its row in the segments version table
        /// </summary>
        private void CALLAZA_m_GetDBInfo()
        {
            System.Collections.Hashtable callaza_l_htVERXX = new System.Collections.Hashtable();
            // The last argument is false. The hashtable is filled with the keys read below ("cl",
            // "ad", "sp", "ob", "akt"), and the return value says whether the segment's row
            // exists.
            bool callaza_l_bExist = base.CALLAZA_p_Bussiness.CALLAZA_m_CheckVersionTable88(CALLAZA_p_TableSEGMXX, CALLAZA_p_AddOnCode, false, ref callaza_l_htVERXX);

            //Structures of the segment (embedded datasets) and the code list of its localization
            base.CALLAZA_p_CompanyDataset = CALLAZA_m_GetResourceDataset("Resources.CALLAZA_Company.xml");
            base.CALLAZA_p_SPDataset = CALLAZA_m_GetResourceDataset("Resources.CALLAZA_SP.xml");
            base.CALLAZA_p_OBDataset = CALLAZA_m_GetResourceDataset("Resources.CALLAZA_OB.xml");
            base.CALLAZA_p_CompanyCLVersionReq = "";
            // When several rows match, the last one wins; when none matches, the required version
            // stays empty, and the check below then counts as passed.
            foreach (System.Data.DataRow callaza_l_dtr in base.CALLAZA_p_AddOnDataset.Tables["clversion"].Select("mainclspec='" + base.CALLAZA_p_CLCReq + "'"))
            {
                base.CALLAZA_p_CompanyCLVersionReq = callaza_l_dtr["version"].ToString();
            }
            base.CALLAZA_p_CompanyCLVersionEx = callaza_l_htVERXX["cl"].ToString();

            // The segment counts as changed whenever the database's "ad" text differs from the
            // resource version; for example "1.4" against "1.5" gives true.
            base.CALLAZA_p_AddonVersionChanged = (callaza_l_htVERXX["ad"].ToString() != base.CALLAZA_p_AddOnVersion);
            // Thanks to the short-circuit, CALLAZA_m_TestCompany runs only when the version
            // changed; an unchanged version counts as OK without testing.
            base.CALLAZA_p_CompanyTestOK = !base.CALLAZA_p_AddonVersionChanged || base.CALLAZA_m_TestCompany(base.CALLAZA_p_CompanyDataset);
            // The stored procedure and object checks pass only on an exact text match with the
            // first row of the "SP" and "OB" resource tables.
            base.CALLAZA_p_CompanySPTestOK = (callaza_l_htVERXX["sp"].ToString() == base.CALLAZA_p_SPDataset.Tables["SP"].Rows[0]["version"].ToString());
            base.CALLAZA_p_CompanyOBTestOK = (callaza_l_htVERXX["ob"].ToString() == base.CALLAZA_p_OBDataset.Tables["OB"].Rows[0]["version"].ToString());
            base.CALLAZA_p_CompanyCLTestOK = (base.CALLAZA_p_CompanyCLVersionReq == "" || base.CALLAZA_p_CompanyCLVersionEx == base.CALLAZA_p_CompanyCLVersionReq);
            base.CALLAZA_p_AddOnWasActive = (callaza_l_bExist && callaza_l_htVERXX["akt"].ToString() == "Y");
            // A changed version alone makes this false, even when the company test passes. For
            // example, with "ad" at "1.4" and the resource at "1.5", AllOK and therefore
            // AddOnActive are both false.
            base.CALLAZA_p_AddOnAllOK = base.CALLAZA_p_CompanyTestOK && base.CALLAZA_p_CompanySPTestOK && base.CALLAZA_p_CompanyOBTestOK
                && base.CALLAZA_p_CompanyCLTestOK && !base.CALLAZA_p_AddonVersionChanged;
            base.CALLAZA_p_AddOnWasAllOK = base.CALLAZA_p_AddOnAllOK;
            // Active only when every check passes and the existing row had "akt" equal to "Y"; a
            // missing row means the segment was not active.
            base.CALLAZA_p_AddOnActive = (base.CALLAZA_p_AddOnAllOK && base.CALLAZA_p_AddOnWasActive);
        }

        /// <summary>
        /// An embedded dataset of the segment (CALLAZA.BANKA.Resources.*), or null
        /// </summary>
        private System.Data.DataSet CALLAZA_m_GetResourceDataset(string callaza_a_sResourceName)
        {
            System.Data.DataSet callaza_l_dstResource = null;
            // Returns null when no resource has exactly this name; callers then treat the dataset
            // as absent.
            System.IO.Stream callaza_l_srm = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(callaza_i_sProjectNamespace + callaza_a_sResourceName);
            if (callaza_l_srm != null)
            {
                callaza_l_dstResource = new System.Data.DataSet();
                callaza_l_dstResource.ReadXml(callaza_l_srm);
                // The stream is closed once its XML has been loaded into the dataset.
                callaza_l_srm.Close();
            }
            return callaza_l_dstResource;
        }

        /// <summary>
        /// Modules of the segment from its module resource, as the main add-on reads its own: "free;demo;description;atab;acod;apref"
        /// by code; a row with a submodule by "code;scode". Every row is a submodule too ("code;" for a module): the upgrade writes the
        /// submodules into the segment's modules table (CALLAZA_DBGENERX.CALLAZA_m_SetModuls), where a module is registered.
        /// </summary>
        private void CALLAZA_m_GetModuls()
        {
            System.Collections.Hashtable callaza_l_htModul = new System.Collections.Hashtable();
            System.Collections.Hashtable callaza_l_htSubModul = new System.Collections.Hashtable();
            System.Data.DataSet callaza_l_dstResource = CALLAZA_m_GetResourceDataset(callaza_i_sResourceModul);
            if (callaza_l_dstResource != null)
            {
                if (callaza_l_dstResource.Tables.Contains("modul"))
                {
                    // Only rows in the current messages language are taken, sorted by "id", so the
                    // modules of the other languages never enter the tables.
                    System.Data.DataRow[] callaza_l_dtrModuls = callaza_l_dstResource.Tables["modul"].Select("lng='" + base.CALLAZA_p_MessagesLng + "'", "id");
                    foreach (System.Data.DataRow callaza_l_dtrModul in callaza_l_dtrModuls)
                    {
                        // Six fields are joined with semicolons in a fixed order; for example free
                        // "Y", demo "N" and description "Import" start the text as "Y;N;Import;…".
                        string callaza_l_sModul = callaza_l_dtrModul["free"].ToString() + ";" + callaza_l_dtrModul["demo"].ToString() + ";" + callaza_l_dtrModul["description"].ToString()
                            + ";" + callaza_l_dtrModul["atab"].ToString() + ";" + callaza_l_dtrModul["acod"].ToString() + ";" + callaza_l_dtrModul["apref"].ToString();
                        if (callaza_l_dtrModul["scode"].ToString() == "")
                        {
                            // Only rows with an empty "scode" are modules. Hashtable.Add throws on
                            // a duplicate key, so two module rows with the same code in one
                            // language stop the constructor.
                            callaza_l_htModul.Add(callaza_l_dtrModul["code"].ToString(), callaza_l_sModul);
                        }
                        // The key for every row is "code;scode", so a module row gives "M1;" and a
                        // submodule row of it gives "M1;S1".
                        callaza_l_htSubModul.Add(callaza_l_dtrModul["code"].ToString() + ";" + callaza_l_dtrModul["scode"].ToString(), callaza_l_sModul);
                    }
                }
                callaza_l_dstResource.Dispose();
            }
            // When the resource or its "modul" table is missing, both properties get empty tables
            // rather than null.
            base.CALLAZA_p_Moduls = callaza_l_htModul;
            base.CALLAZA_p_SubModuls = callaza_l_htSubModul;
        }

        private void CALLAZA_m_AccountSegmentation()
        {
            string callaza_l_sValue = "";
            CALLAZA_p_Bussiness.CALLAZA_m_GetCompanyInfo("EnableAccountSegmentation", ref callaza_l_sValue);
            // bool.TrueString is "True" and the comparison is exact, so a stored "true" or "Y"
            // leaves segmentation off.
            callaza_i_bEnableAccountSegmentation = (callaza_l_sValue == bool.TrueString);
            CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("AccountSegmentsSeparator", ref callaza_i_sAccountSegmentsSeparator);
            callaza_i_sAccountSegmentsSeparator = string.IsNullOrEmpty(callaza_i_sAccountSegmentsSeparator) ? " " : callaza_i_sAccountSegmentsSeparator;
        }

        #endregion --Private Methods

        #region --Overrides

        protected override CALLAZA.Base.Menu.CALLAZA_Menu CALLAZA_m_LoaderCallazaMenu(string callaza_a_sMenuName)
        {
            // The new menu is also stored in CALLAZA_p_Menu, replacing any earlier one.
            CALLAZA_p_Menu = new CALLAZA_SAPMENU(this, callaza_a_sMenuName);
            return CALLAZA_p_Menu;
        }

        protected override CALLAZA.Base.Form.CALLAZA_Form CALLAZA_m_LoaderCallazaForms(string callaza_a_sFormName, object callaza_a_ParentObject)
        {
            // The name is upper-cased before matching, so "callaza_fzpp" and "CALLAZA_FZPP" create
            // the same form.
            switch (callaza_a_sFormName.ToUpper())
            {
                case "CALLAZA_SAPFORM": base.CALLAZA_p_Form = new CALLAZA_SAPFORM(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                case "CALLAZA_FVPLN": base.CALLAZA_p_Form = new CALLAZA_FVPLN(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                case "CALLAZA_FDPLN": base.CALLAZA_p_Form = new CALLAZA_FDPLN(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                case "CALLAZA_FZPP": base.CALLAZA_p_Form = new CALLAZA_FZPP(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                case "CALLAZA_FZCB": base.CALLAZA_p_Form = new CALLAZA_FZCB(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                case "CALLAZA_FZPOB": base.CALLAZA_p_Form = new CALLAZA_FZPOB(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                case "CALLAZA_FDSRTT": base.CALLAZA_p_Form = new CALLAZA_FDSRTT(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                case "CALLAZA_FDGET": base.CALLAZA_p_Form = new CALLAZA_FDGET(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                case "CALLAZA_FD996": base.CALLAZA_p_Form = new CALLAZA_FD996(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                case "CALLAZA_FVPPLN": base.CALLAZA_p_Form = new CALLAZA_FVPPLN(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                case "CALLAZA_FZPPLN": base.CALLAZA_p_Form = new CALLAZA_FZPPLN(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                case "CALLAZA_FDPPLN": base.CALLAZA_p_Form = new CALLAZA_FDPPLN(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                case "CALLAZA_FVPPL": base.CALLAZA_p_Form = new CALLAZA_FVPPL(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                case "CALLAZA_FDPPL": base.CALLAZA_p_Form = new CALLAZA_FDPPL(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                case "CALLAZA_FVPZP": base.CALLAZA_p_Form = new CALLAZA_FVPZP(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                case "CALLAZA_FDPZP": base.CALLAZA_p_Form = new CALLAZA_FDPZP(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                case "CALLAZA_FDSPPL": base.CALLAZA_p_Form = new CALLAZA_FDSPPL(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                case "CALLAZA_FZCIS": base.CALLAZA_p_Form = new CALLAZA_FZCIS(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                case "CALLAZA_FDCIS": base.CALLAZA_p_Form = new CALLAZA_FDCIS(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                case "CALLAZA_FVPOKL": base.CALLAZA_p_Form = new CALLAZA_FVPOKL(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                case "CALLAZA_FDPOKL": base.CALLAZA_p_Form = new CALLAZA_FDPOKL(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                case "CALLAZA_FTLAC": base.CALLAZA_p_Form = new CALLAZA_FTLAC(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                case "CALLAZA_FDZAP": base.CALLAZA_p_Form = new CALLAZA_FDZAP(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                case "CALLAZA_FDFAKT": base.CALLAZA_p_Form = new CALLAZA_FDFAKT(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                case "CALLAZA_FVFAKT": base.CALLAZA_p_Form = new CALLAZA_FVFAKT(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                case "CALLAZA_FINDR": base.CALLAZA_p_Form = new CALLAZA_FINDR(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                case "CALLAZA_FDBGND": base.CALLAZA_p_Form = new CALLAZA_FDBGND(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                case "CALLAZA_FDPREC": base.CALLAZA_p_Form = new CALLAZA_FDPREC(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                case "CALLAZA_FDCENS": base.CALLAZA_p_Form = new CALLAZA_FDCENS(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                case "CALLAZA_FDNAS": base.CALLAZA_p_Form = new CALLAZA_FDNAS(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                // An unknown name stores null in CALLAZA_p_Form, overwriting the previous form,
                // and returns null.
                default: base.CALLAZA_p_Form = null; break;
            }
            return base.CALLAZA_p_Form;
        }

        protected override string CALLAZA_m_AssignSboFormEvent(string callaza_a_sFormSRF)
        {
            // Every "€€€" in the form definition becomes the local currency code; for example with
            // "EUR" a caption "Sum €€€" reads "Sum EUR", and with an empty currency the
            // placeholder is simply removed.
            return callaza_a_sFormSRF.Replace("€€€", callaza_i_sLocalCurrency);
        }

        #endregion --Overrides
    }
}
