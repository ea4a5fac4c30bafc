using System.Data;

namespace CALLAZA.AB1A
{
    /// <summary>
    /// Menu of the main add-on: built from MainMenu\CALLAZA_SAPMENU_[CLC].xml (CALLAZA_Menu's menu file; an entry
    /// whose item is a SAP menu UID is that SAP menu); a click opens the upgrade, segment activation or module
    /// activation (CALLAZA_DBGENERX in mode U, A, M), the settings or the licences.
    /// </summary>
    public class CALLAZA_SAPMENUX : CALLAZA.Base.Menu.CALLAZA_MenuFile
    {
        #region --Constructor

        public CALLAZA_SAPMENUX(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sMenuName)
            : base(callaza_a_clsAddOn, callaza_a_sMenuName)
        {
        }

        #endregion --Constructor

        #region --Public Properties

        /// <summary>
        /// Hides the base property and casts to the AB1A add-on this menu was built with.
        /// </summary>
        public new CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return (CALLAZA_AddOn)base.CALLAZA_p_AddOn; }
        }

        public override object CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        #endregion --Public Properties

        #region --Overrides

        /// <summary>
        /// Licence (L, X) and module permission of one menu entry
        /// </summary>
        protected override bool CALLAZA_m_EntryPermitted(DataRow callaza_a_dtr, char callaza_a_cInfo)
        {
            // Licence entries (L, X) stay hidden while the licence is not valid, whatever their
            // module.
            if ((callaza_a_cInfo == (char)CALLAZA_e_MenuInfo.Licence || callaza_a_cInfo == (char)CALLAZA_e_MenuInfo.LicenceExtended) && !CALLAZA_p_AddOn.CALLAZA_p_LicenceValid)
            {
                return false;
            }
            string callaza_l_sModul = CALLAZA_m_MenuField(callaza_a_dtr, CALLAZA_e_MenuColumn.modul);
            // An entry with no module needs no module permission.
            if (callaza_l_sModul == "")
            {
                return true;
            }
            //module: "free;demo;description;atab;acod;apref"
            string callaza_l_sModulInfo = (string)CALLAZA_p_AddOn.CALLAZA_p_Moduls[callaza_l_sModul];
            // An unknown module hides the entry. A module whose first field is "Y" (free) is shown
            // without a licence; any other module needs a valid licence. For example, "Y;..." is
            // always shown and "N;..." only with a valid licence.
            return callaza_l_sModulInfo != null && (callaza_l_sModulInfo.StartsWith("Y;") || CALLAZA_p_AddOn.CALLAZA_p_LicenceValid);
        }

        /// <summary>
        /// CALLAZA_DBGENERX in mode "U" upgrade, "A" segments, "M" modules; other entries their form
        /// </summary>
        protected override string CALLAZA_m_GetEntryForm(string callaza_a_sItem, out string callaza_a_sKodCiselnika)
        {
            switch (callaza_a_sItem)
            {
                case "UpgradeN":
                    callaza_a_sKodCiselnika = "U";
                    return "CALLAZA_DBGENERX";
                case "Segmenty":
                    callaza_a_sKodCiselnika = "A";
                    return "CALLAZA_DBGENERX";
                case "Moduly":
                    callaza_a_sKodCiselnika = "M";
                    return "CALLAZA_DBGENERX";
            }
            // Items other than the three above take their form and code from the base menu file.
            return base.CALLAZA_m_GetEntryForm(callaza_a_sItem, out callaza_a_sKodCiselnika);
        }

        #endregion --Overrides
    }
}
