using System;
using System.Collections;
using System.Data;
using SAPbouiCOM;

namespace CALLAZA.BANKA
{
    /// <summary>
    /// Menu of the segment BANKA: built under the SAP modules menu from Menu\CALLAZA_SAPMENU_[CLC].xml,
    /// one line per entry (fields of CALLAZA_e_MenuStruct); a click opens the entry's form.
    /// </summary>
    public class CALLAZA_SAPMENU : CALLAZA.Base.Menu.CALLAZA_Menu
    {
        #region --Constants and Variables

        private const string callaza_i_sFormMenu = "f";
        private System.Data.DataTable callaza_i_dtMenu = null;
        private ArrayList callaza_i_alMenuUIDs = new ArrayList();
        private ArrayList callaza_i_alExtendedMenuUIDs = new ArrayList();
        private Hashtable callaza_i_htFormMenus = new Hashtable();
        private string callaza_i_sKodCiselnika = "";

        #endregion --Constants and Variables

        #region --Constructor

        public CALLAZA_SAPMENU(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sMenuName)
            : base(callaza_a_clsAddOn, callaza_a_sMenuName)
        {
        }

        #endregion --Constructor

        #region --Public Properties

        public new CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return (CALLAZA_AddOn)base.CALLAZA_p_AddOn; }
        }

        public override object CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Code of the variant of the form opened by the last menu click ("PYM", "PoklKniha", "M", "P", "D")
        /// </summary>
        public string CALLAZA_p_KodCiselnika
        {
            get { return callaza_i_sKodCiselnika; }
        }

        #endregion --Public Properties

        #region --Overrides

        public override void CALLAZA_m_SetMenuInfoGroups()
        {
            DataSet callaza_l_dstMenu = new DataSet();
            callaza_l_dstMenu.ReadXmlSchema(CALLAZA_p_MenuSchema);
            callaza_l_dstMenu.ReadXml(CALLAZA_p_MenuFileName);
            callaza_i_dtMenu = callaza_l_dstMenu.Tables[0];
        }

        public override void CALLAZA_m_LoadCallazaMenu()
        {
            CALLAZA_m_UnLoadCallazaMenu();
            CALLAZA_m_AddEntries(false, callaza_i_alMenuUIDs);
        }

        public override void CALLAZA_m_LoadCallazaExtendedMenu()
        {
            CALLAZA_m_UnLoadCallazaExtendedMenu();
            CALLAZA_m_AddEntries(true, callaza_i_alExtendedMenuUIDs);
        }

        public override void CALLAZA_m_UnLoadCallazaMenu()
        {
            CALLAZA_m_RemoveEntries(callaza_i_alMenuUIDs);
        }

        public override void CALLAZA_m_UnLoadCallazaExtendedMenu()
        {
            CALLAZA_m_RemoveEntries(callaza_i_alExtendedMenuUIDs);
        }

        protected override void CALLAZA_m_MenuEvent_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            try
            {
                string callaza_l_sItem = (string)callaza_i_htFormMenus[pVal.MenuUID];
                if (callaza_l_sItem != null)
                {
                    string callaza_l_sFormName = "CALLAZA_" + callaza_l_sItem;
                    switch (callaza_l_sItem)
                    {
                        case "PYM":
                            callaza_i_sKodCiselnika = "PYM";
                            callaza_l_sFormName = "CALLAZA_FZCIS";
                            break;
                        case "PoklKniha":
                            callaza_i_sKodCiselnika = "PoklKniha";
                            callaza_l_sFormName = "CALLAZA_FTLAC";
                            break;
                        case "PrecMan":
                            callaza_i_sKodCiselnika = "M";
                            callaza_l_sFormName = "CALLAZA_FDPREC";
                            break;
                        case "PrecDok":
                            callaza_i_sKodCiselnika = "P";
                            callaza_l_sFormName = "CALLAZA_FDPREC";
                            break;
                        case "PrecDop":
                            callaza_i_sKodCiselnika = "D";
                            callaza_l_sFormName = "CALLAZA_FDPREC";
                            break;
                        default:
                            callaza_i_sKodCiselnika = "";
                            break;
                    }
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm(callaza_l_sFormName, this);
                }
            }
            catch (Exception callaza_l_exc)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_exc.Message, 1, "", "", "");
            }
            base.CALLAZA_m_MenuEvent_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion --Overrides

        #region --Private Methods

        /// <summary>
        /// Adds the permitted entries of the menu file: normal ones (N, L, U) or the extended ones (E, X); none while the segment is not active
        /// </summary>
        private void CALLAZA_m_AddEntries(bool callaza_a_bExtended, ArrayList callaza_a_alMenuUIDs)
        {
            if (!CALLAZA_p_AddOn.CALLAZA_p_AddOnActive)
            {
                return;
            }
            Hashtable callaza_l_htParents = new Hashtable();
            callaza_l_htParents[0] = CALLAZA_m_GetModuleMenu();

            foreach (DataRow callaza_l_dtr in callaza_i_dtMenu.Rows)
            {
                int callaza_l_iLevel = int.Parse(CALLAZA_m_Field(callaza_l_dtr, CALLAZA_e_MenuStruct.level));
                string callaza_l_sType = CALLAZA_m_Field(callaza_l_dtr, CALLAZA_e_MenuStruct.type);
                string callaza_l_sItem = CALLAZA_m_Field(callaza_l_dtr, CALLAZA_e_MenuStruct.item);
                char callaza_l_cInfo = (CALLAZA_m_Field(callaza_l_dtr, CALLAZA_e_MenuStruct.info) + "N")[0];
                bool callaza_l_bExtended = (callaza_l_cInfo == (char)CALLAZA_e_MenuInfo.Extended || callaza_l_cInfo == (char)CALLAZA_e_MenuInfo.LicenceExtended);

                if (callaza_l_bExtended != callaza_a_bExtended || !callaza_l_htParents.ContainsKey(callaza_l_iLevel) || !CALLAZA_m_EntryPermitted(callaza_l_dtr, callaza_l_cInfo))
                {
                    continue;
                }

                MenuItem callaza_l_sboParent = (MenuItem)callaza_l_htParents[callaza_l_iLevel];
                string callaza_l_sMenuUID = CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_l_sItem;
                if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Menus.Exists(callaza_l_sMenuUID))
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Menus.RemoveEx(callaza_l_sMenuUID);
                }

                MenuCreationParams callaza_l_sboParams = (MenuCreationParams)CALLAZA_p_AddOn.CALLAZA_p_SboApplication.CreateObject(BoCreatableObjectType.cot_MenuCreationParams);
                callaza_l_sboParams.UniqueID = callaza_l_sMenuUID;
                callaza_l_sboParams.String = CALLAZA_m_Field(callaza_l_dtr, CALLAZA_e_MenuStruct.txt);
                callaza_l_sboParams.Type = (callaza_l_sType == callaza_i_sFormMenu) ? BoMenuType.mt_STRING : BoMenuType.mt_POPUP;
                callaza_l_sboParams.Position = CALLAZA_m_GetPosition(callaza_l_sboParent, CALLAZA_m_Field(callaza_l_dtr, CALLAZA_e_MenuStruct.beforeitem));
                if (CALLAZA_m_Field(callaza_l_dtr, CALLAZA_e_MenuStruct.img) != "")
                {
                    callaza_l_sboParams.Image = CALLAZA_p_AddOn.CALLAZA_p_ImagesDirectoryPath + CALLAZA_m_Field(callaza_l_dtr, CALLAZA_e_MenuStruct.img);
                }

                MenuItem callaza_l_sboMenu = callaza_l_sboParent.SubMenus.AddEx(callaza_l_sboParams);
                callaza_a_alMenuUIDs.Add(callaza_l_sMenuUID);
                if (callaza_l_sType == callaza_i_sFormMenu)
                {
                    callaza_i_htFormMenus[callaza_l_sMenuUID] = callaza_l_sItem;
                }
                else
                {
                    callaza_l_htParents[callaza_l_iLevel + 1] = callaza_l_sboMenu;
                }
                //a deeper level hangs only under the popup just added
                for (int i = callaza_l_iLevel + 2; callaza_l_htParents.ContainsKey(i); i++)
                {
                    callaza_l_htParents.Remove(i);
                }
            }
        }

        /// <summary>
        /// Licence (L, X), upgrade (U), module permission and demo use of one menu entry
        /// </summary>
        private bool CALLAZA_m_EntryPermitted(DataRow callaza_a_dtr, char callaza_a_cInfo)
        {
            if ((callaza_a_cInfo == (char)CALLAZA_e_MenuInfo.Licence || callaza_a_cInfo == (char)CALLAZA_e_MenuInfo.LicenceExtended) && !CALLAZA_p_AddOn.CALLAZA_p_LicenceValid)
            {
                return false;
            }
            if (callaza_a_cInfo == (char)CALLAZA_e_MenuInfo.Upgrade && !CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_UpgradeNotCompleted)
            {
                return false;
            }
            bool callaza_l_bUseDemo = CALLAZA_DEMO.CALLAZA_p_UseDemo;
            if (callaza_l_bUseDemo && CALLAZA_m_Field(callaza_a_dtr, CALLAZA_e_MenuStruct.demo) != "Y")
            {
                return false;
            }
            string callaza_l_sModul = CALLAZA_m_Field(callaza_a_dtr, CALLAZA_e_MenuStruct.modul);
            string callaza_l_sSubModul = CALLAZA_m_Field(callaza_a_dtr, CALLAZA_e_MenuStruct.submodul);
            if (callaza_l_sModul == "")
            {
                return true;
            }
            return (callaza_l_sSubModul == "")
                ? CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul(callaza_l_sModul, callaza_l_bUseDemo, false)
                : CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul(callaza_l_sModul, callaza_l_sSubModul, callaza_l_bUseDemo, false);
        }

        private int CALLAZA_m_GetPosition(MenuItem callaza_a_sboParent, string callaza_a_sBeforeItem)
        {
            if (callaza_a_sBeforeItem != "")
            {
                int callaza_l_iPos = 0;
                foreach (MenuItem callaza_l_sboMenu in callaza_a_sboParent.SubMenus)
                {
                    if (callaza_l_sboMenu.UID == callaza_a_sBeforeItem || callaza_l_sboMenu.UID == CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sBeforeItem)
                    {
                        return callaza_l_iPos;
                    }
                    callaza_l_iPos++;
                }
            }
            return -1;
        }

        private void CALLAZA_m_RemoveEntries(ArrayList callaza_a_alMenuUIDs)
        {
            for (int i = callaza_a_alMenuUIDs.Count - 1; i >= 0; i--)
            {
                string callaza_l_sMenuUID = (string)callaza_a_alMenuUIDs[i];
                if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Menus.Exists(callaza_l_sMenuUID))
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Menus.RemoveEx(callaza_l_sMenuUID);
                }
                callaza_i_htFormMenus.Remove(callaza_l_sMenuUID);
            }
            callaza_a_alMenuUIDs.Clear();
        }

        private static string CALLAZA_m_Field(DataRow callaza_a_dtr, CALLAZA_e_MenuStruct callaza_a_eField)
        {
            return callaza_a_dtr[(int)callaza_a_eField].ToString().Trim();
        }

        #endregion --Private Methods
    }
}
