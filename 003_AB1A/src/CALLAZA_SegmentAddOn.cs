/*
 * Base for segments of AB1A that add no tables or other structures: each subclass passes its own
 * namespace prefix. The constructor stores that prefix, reads the segment version from the
 * embedded resource under it, runs the base user-form handling and then derives the segment's
 * state from its row in the segments version table. The namespace must be set first because the
 * resource name is built from it. All company tests are marked passed without any check.
 */
namespace CALLAZA.AB1A
{
    /// <summary>
    /// BusinessOne Add-on segment of the main add-on AB1A that has no structures of its own (INTRASTAT, LEGVYKAZY, MAJETOK)
    /// Inherits from 'CALLAZA_AddOn' class (BusinessOne Add-on Base Class)
    /// </summary>
    public class CALLAZA_SegmentAddOn : CALLAZA.Base.AddOn.CALLAZA_AddOn
    {
        #region --Constants and Variables

        /// <summary>
        /// Appended to the project namespace, so for example "CALLAZA.INTRASTAT." gives
        /// "CALLAZA.INTRASTAT.Resources.CALLAZA_Addon.xml".
        /// </summary>
        private string callaza_i_sResourceAddOn = "Resources.CALLAZA_Addon.xml";

        #endregion --Constants and Variables

        #region --Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public CALLAZA_SegmentAddOn(string callaza_a_sProjectNamespace, string callaza_a_sMainCode, CALLAZA.Base.MainAddOn.CALLAZA_MainAddOn callaza_a_clsMainAddOn, string callaza_a_sAddOnName,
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
            base.CALLAZA_p_ProjectNamespace = callaza_a_sProjectNamespace;
            CALLAZA_m_GetAddOnInfo();
            base.CALLAZA_m_HandleUserForms(true);
            CALLAZA_m_GetDBInfo();
        }

        #endregion --Constructor

        #region --Private Methods

        /// <summary>
        /// Version of the segment (resource table Addon, column addonversion)
        /// </summary>
        private void CALLAZA_m_GetAddOnInfo()
        {
            // GetExecutingAssembly is the assembly that holds this class, so each segment's
            // resource must be embedded there.
            System.IO.Stream callaza_l_srm = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(base.CALLAZA_p_ProjectNamespace + callaza_i_sResourceAddOn);
            // If no resource has that name, the dataset and the version are left unset and no
            // error is raised.
            if (callaza_l_srm != null)
            {
                System.Data.DataSet callaza_l_dstResource = new System.Data.DataSet();
                callaza_l_dstResource.ReadXml(callaza_l_srm);
                callaza_l_srm.Close();
                base.CALLAZA_p_AddOnDataset = callaza_l_dstResource;
                // Only the first row of table Addon is read.
                base.CALLAZA_p_AddOnVersion = callaza_l_dstResource.Tables["Addon"].Rows[0]["addonversion"].ToString();
            }
        }

        /// <summary>
        /// Upgrade and activation of the segment from its row in the segments version table
        /// </summary>
        private void CALLAZA_m_GetDBInfo()
        {
            System.Collections.Hashtable callaza_l_htVERXX = new System.Collections.Hashtable();
            // Fills the hashtable with the segment's row values; callaza_l_bExist tells whether
            // such a row was found.
            bool callaza_l_bExist = CALLAZA_p_Bussiness.CALLAZA_m_CheckVersionTable88(CALLAZA_p_TableSEGMXX, CALLAZA_p_AddOnCode, false, ref callaza_l_htVERXX);

            //The segment has no structures of its own
            base.CALLAZA_p_CompanyTestOK = true;
            base.CALLAZA_p_CompanySPTestOK = true;
            base.CALLAZA_p_CompanyOBTestOK = true;
            base.CALLAZA_p_CompanyCLTestOK = true;
            // Any difference, e.g. stored "1.0.3" against resource "1.0.4", marks the version as
            // changed. That in turn makes the segment not all OK and not active below.
            base.CALLAZA_p_AddonVersionChanged = (callaza_l_htVERXX["ad"].ToString() != base.CALLAZA_p_AddOnVersion);
            // Counts as active before only when a row exists and its akt value is "Y".
            base.CALLAZA_p_AddOnWasActive = (callaza_l_bExist && callaza_l_htVERXX["akt"].ToString() == "Y");
            base.CALLAZA_p_AddOnAllOK = !base.CALLAZA_p_AddonVersionChanged;
            // Kept equal to AllOK, since no structure check can change the result for these
            // segments.
            base.CALLAZA_p_AddOnWasAllOK = base.CALLAZA_p_AddOnAllOK;
            // Worked case: same version and akt "Y" gives active. A changed version gives
            // inactive, even when the row was active.
            base.CALLAZA_p_AddOnActive = (base.CALLAZA_p_AddOnAllOK && base.CALLAZA_p_AddOnWasActive);
        }

        #endregion --Private Methods
    }
}
