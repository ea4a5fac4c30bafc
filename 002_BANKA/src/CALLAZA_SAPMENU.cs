/*
 * Supplies the BANKA segment's rules to the base menu-file class. They decide whether a row of the
 * menu table may be shown and which form, with which code, an entry opens.
 * CALLAZA_m_EntryPermitted filters each row by segment activity, licence, upgrade state, demo flag
 * and module permission. CALLAZA_m_GetEntryForm maps five item names to forms and leaves every
 * other name to the base class.
 */
using System.Data;

namespace CALLAZA.BANKA
{
    /// <summary>
    /// Menu of the segment BANKA: built under the SAP modules menu from Menu\CALLAZA_SAPMENU_[CLC].xml
    /// (CALLAZA_Menu's menu file); a click opens the entry's form.
    /// </summary>
    public class CALLAZA_SAPMENU : CALLAZA.Base.Menu.CALLAZA_MenuFile
    {
        #region --Constructor

        public CALLAZA_SAPMENU(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sMenuName)
            : base(callaza_a_clsAddOn, callaza_a_sMenuName)
        {
        }

        #endregion --Constructor

        #region --Public Properties

        /// <summary>
        /// Hides the base property with the segment's own add-on type. This lets the overrides
        /// reach its licence, activity and business members without casting each time.
        /// </summary>
        public new CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return (CALLAZA_AddOn)base.CALLAZA_p_AddOn; }
        }

        /// <summary>
        /// Returns an object because the base class declares it that way. Code that needs the typed
        /// business object goes through CALLAZA_p_AddOn.
        /// </summary>
        public override object CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        #endregion --Public Properties

        #region --Overrides

        /// <summary>
        /// None while the segment is not active; licence (L, X), upgrade (U), module permission and demo use of one menu entry
        /// </summary>
        protected override bool CALLAZA_m_EntryPermitted(DataRow callaza_a_dtr, char callaza_a_cInfo)
        {
            if (!CALLAZA_p_AddOn.CALLAZA_p_AddOnActive)
            {
                return false;
            }
            // The checks run in order, and the first one that fails hides the entry. Both licence
            // kinds need a valid licence. An upgrade entry is shown only while the main add-on's
            // upgrade is not completed.
            if ((callaza_a_cInfo == (char)CALLAZA_e_MenuInfo.Licence || callaza_a_cInfo == (char)CALLAZA_e_MenuInfo.LicenceExtended) && !CALLAZA_p_AddOn.CALLAZA_p_LicenceValid)
            {
                return false;
            }
            if (callaza_a_cInfo == (char)CALLAZA_e_MenuInfo.Upgrade && !CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_UpgradeNotCompleted)
            {
                return false;
            }
            // In demo mode, only rows whose demo column is Y may appear. Outside demo mode, the
            // demo column is not looked at.
            bool callaza_l_bUseDemo = CALLAZA_DEMO.CALLAZA_p_UseDemo;
            if (callaza_l_bUseDemo && CALLAZA_m_MenuField(callaza_a_dtr, CALLAZA_e_MenuColumn.demo) != "Y")
            {
                return false;
            }
            string callaza_l_sModul = CALLAZA_m_MenuField(callaza_a_dtr, CALLAZA_e_MenuColumn.modul);
            string callaza_l_sSubModul = CALLAZA_m_MenuField(callaza_a_dtr, CALLAZA_e_MenuColumn.submodul);
            // A row with no module needs no permission check. Otherwise the module is checked,
            // narrowed to the submodule when one is given, and that result decides the entry.
            if (callaza_l_sModul == "")
            {
                return true;
            }
            return (callaza_l_sSubModul == "")
                ? CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul(callaza_l_sModul, callaza_l_bUseDemo, false)
                : CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul(callaza_l_sModul, callaza_l_sSubModul, callaza_l_bUseDemo, false);
        }

        /// <summary>
        /// Form of the entry and the code of its variant ("PYM", "PoklKniha", "M", "P", "D")
        /// </summary>
        protected override string CALLAZA_m_GetEntryForm(string callaza_a_sItem, out string callaza_a_sKodCiselnika)
        {
            switch (callaza_a_sItem)
            {
                case "PYM":
                    callaza_a_sKodCiselnika = "PYM";
                    return "CALLAZA_FZCIS";
                case "PoklKniha":
                    callaza_a_sKodCiselnika = "PoklKniha";
                    return "CALLAZA_FTLAC";
                // Three items open the same form, CALLAZA_FDPREC. They differ only in the code
                // passed out with it: M, P or D.
                case "PrecMan":
                    callaza_a_sKodCiselnika = "M";
                    return "CALLAZA_FDPREC";
                case "PrecDok":
                    callaza_a_sKodCiselnika = "P";
                    return "CALLAZA_FDPREC";
                case "PrecDop":
                    callaza_a_sKodCiselnika = "D";
                    return "CALLAZA_FDPREC";
            }
            // Any other item name, and its code, is resolved by the base class.
            return base.CALLAZA_m_GetEntryForm(callaza_a_sItem, out callaza_a_sKodCiselnika);
        }

        #endregion --Overrides
    }
}
