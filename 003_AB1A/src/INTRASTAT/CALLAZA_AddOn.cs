namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// BusinessOne Add-on segment INTRASTAT of the main add-on AB1A
    /// Inherits from 'CALLAZA_SegmentAddOn' class (segment of AB1A without structures of its own)
    /// </summary>
    public class CALLAZA_AddOn : CALLAZA.AB1A.CALLAZA_SegmentAddOn
    {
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
            : base("CALLAZA.INTRASTAT.", callaza_a_sMainCode, callaza_a_clsMainAddOn, callaza_a_sAddOnName, callaza_a_sAddOnPrefix, callaza_a_sConnectMode, callaza_a_sApplicationStartUpPath, callaza_a_sFormsDirectory,
                    callaza_a_sMenuDirectory, callaza_a_sCodeListDirectory, callaza_a_sHelpDirectory, callaza_a_sMessagesDirectory, callaza_a_sReportsDirectory, callaza_a_sRptDirectory,
                    callaza_a_sSchemaDirectory, callaza_a_sSqlSourceDirectory, callaza_a_sImagesDirectory, callaza_a_sTemplatesDirectory, callaza_a_sPrefixNamespace2,
                    callaza_a_sAddOnCode, callaza_a_iTablePrefix)
        {
        }

        #endregion --Constructor
    }
}
