using System;
using System.Collections;
using System.Data;

using SAPbouiCOM;

namespace CALLAZA.Base.Menu
{
    /// <summary>
    /// Menu built from the menu file (CALLAZA_p_MenuFileName read with CALLAZA_p_MenuSchema) under the SAP modules menu:
    /// one line per entry; an entry whose item is a SAP menu UID is that SAP menu. The add-on's menu forwards its
    /// load/unload overrides and menu event here and decides by the hooks which entries it shows and which form a click opens.
    /// </summary>
    public partial class CALLAZA_Menu
    {
        #region --Constants and Variables

        /// <summary>
        /// Columns of a line of the menu file, in the file's order (as CALLAZA_e_MenuStruct of the add-ons).
        /// type: 'f' form, 'm' popup; info: CALLAZA_e_MenuInfo of the add-ons (N, L, E, X, U).
        /// </summary>
        protected enum CALLAZA_e_MenuColumn { level, type, item, txt, info, img, beforeitem, modul, submodul, demo }

        /// <summary>
        /// Only "f" marks a form entry. Any other type value, including an empty one, is treated as
        /// a popup.
        /// </summary>
        private const string callaza_i_sFormMenu = "f";
        /// <summary>
        /// This stays null until CALLAZA_m_ReadMenuFile runs, so loading entries before the file is
        /// read fails.
        /// </summary>
        private System.Data.DataTable callaza_i_dtMenu = null;
        /// <summary>
        /// UIDs are kept in creation order, parents before their children. SAP menus that are
        /// reused rather than created are never listed here, so they are never removed.
        /// </summary>
        private ArrayList callaza_i_alMenuUIDs = new ArrayList();
        private ArrayList callaza_i_alExtendedMenuUIDs = new ArrayList();
        /// <summary>
        /// Maps the menu UID of a form entry to its item. Popups are not in it, so clicking one
        /// opens nothing.
        /// </summary>
        private Hashtable callaza_i_htFormMenus = new Hashtable();
        private string callaza_i_sKodCiselnika = "";

        #endregion --Constants and Variables

        #region --Public Properties

        /// <summary>
        /// Code of the variant of the form opened by the last menu click (CALLAZA_m_GetEntryForm).
        /// </summary>
        public string CALLAZA_p_KodCiselnika
        {
            get { return callaza_i_sKodCiselnika; }
        }

        #endregion --Public Properties

        #region --Protected Methods

        /// <summary>
        /// Reads the menu file into the table of entries.
        /// </summary>
        protected void CALLAZA_m_ReadMenuFile()
        {
            DataSet callaza_l_dstMenu = new DataSet();
            // The schema is read before the data so the rows get its columns. CALLAZA_m_MenuField
            // reads them by position, so the schema's column order must match
            // CALLAZA_e_MenuColumn.
            callaza_l_dstMenu.ReadXmlSchema(CALLAZA_p_MenuSchema);
            callaza_l_dstMenu.ReadXml(CALLAZA_p_MenuFileName);
            callaza_i_dtMenu = callaza_l_dstMenu.Tables[0];
        }

        /// <summary>
        /// (Re)adds the permitted entries: normal ones (N, L, U) or the extended ones (E, X).
        /// </summary>
        protected void CALLAZA_m_LoadEntries(bool callaza_a_bExtended)
        {
            // Clears the previous set first, so a reload neither duplicates menus nor keeps stale
            // form mappings.
            CALLAZA_m_RemoveEntries(callaza_a_bExtended);
            ArrayList callaza_l_alMenuUIDs = callaza_a_bExtended ? callaza_i_alExtendedMenuUIDs : callaza_i_alMenuUIDs;
            Hashtable callaza_l_htParents = new Hashtable();
            // Level-0 entries hang under the module menu. A level with no key here has no parent,
            // and its entry is skipped.
            callaza_l_htParents[0] = CALLAZA_m_GetModuleMenu();

            foreach (DataRow callaza_l_dtr in callaza_i_dtMenu.Rows)
            {
                // An empty or non-numeric level throws FormatException, which ends the whole load.
                int callaza_l_iLevel = int.Parse(CALLAZA_m_MenuField(callaza_l_dtr, CALLAZA_e_MenuColumn.level));
                string callaza_l_sType = CALLAZA_m_MenuField(callaza_l_dtr, CALLAZA_e_MenuColumn.type);
                string callaza_l_sItem = CALLAZA_m_MenuField(callaza_l_dtr, CALLAZA_e_MenuColumn.item);
                // Only the first character counts. Appending "N" makes an empty info column read
                // as 'N': "" gives 'N', and "Ex" gives 'E'.
                char callaza_l_cInfo = (CALLAZA_m_MenuField(callaza_l_dtr, CALLAZA_e_MenuColumn.info) + "N")[0];
                bool callaza_l_bExtended = (callaza_l_cInfo == 'E' || callaza_l_cInfo == 'X');

                // The level's own key stays, so later siblings are still placed.
                if (callaza_l_bExtended != callaza_a_bExtended || !callaza_l_htParents.ContainsKey(callaza_l_iLevel) || !CALLAZA_m_EntryPermitted(callaza_l_dtr, callaza_l_cInfo))
                {
                    //the entries under a skipped entry are skipped too
                    for (int i = callaza_l_iLevel + 1; callaza_l_htParents.ContainsKey(i); i++)
                    {
                        callaza_l_htParents.Remove(i);
                    }
                    continue;
                }

                MenuItem callaza_l_sboParent = (MenuItem)callaza_l_htParents[callaza_l_iLevel];
                MenuItem callaza_l_sboMenu;
                // An existing SAP menu is reused only for popup lines. A form line always gets its
                // own menu, even when the item matches a SAP UID.
                if (callaza_l_sType != callaza_i_sFormMenu && callaza_l_sboParent.SubMenus.Exists(callaza_l_sItem))
                {
                    //SAP menu (Administration, Add-Ons ...) on the way to the add-on's entries
                    callaza_l_sboMenu = callaza_l_sboParent.SubMenus.Item(callaza_l_sItem);
                }
                else
                {
                    // For example, prefix "P_", code "AB" and item "Ord" give "P_AB_Ord". The same
                    // rule is used in CALLAZA_m_GetPosition.
                    string callaza_l_sMenuUID = CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_l_sItem;
                    // Removes any menu already holding this UID, so AddEx never meets an existing
                    // UID.
                    if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Menus.Exists(callaza_l_sMenuUID))
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Menus.RemoveEx(callaza_l_sMenuUID);
                    }

                    MenuCreationParams callaza_l_sboParams = (MenuCreationParams)CALLAZA_p_AddOn.CALLAZA_p_SboApplication.CreateObject(BoCreatableObjectType.cot_MenuCreationParams);
                    callaza_l_sboParams.UniqueID = callaza_l_sMenuUID;
                    callaza_l_sboParams.String = CALLAZA_m_MenuField(callaza_l_dtr, CALLAZA_e_MenuColumn.txt);
                    callaza_l_sboParams.Type = (callaza_l_sType == callaza_i_sFormMenu) ? BoMenuType.mt_STRING : BoMenuType.mt_POPUP;
                    // The position is taken from the parent's submenus as they are before this
                    // entry is added.
                    callaza_l_sboParams.Position = CALLAZA_m_GetPosition(callaza_l_sboParent, CALLAZA_m_MenuField(callaza_l_dtr, CALLAZA_e_MenuColumn.beforeitem));
                    if (CALLAZA_m_MenuField(callaza_l_dtr, CALLAZA_e_MenuColumn.img) != "")
                    {
                        // The directory path is joined without a separator, so it must end with
                        // one.
                        callaza_l_sboParams.Image = CALLAZA_p_AddOn.CALLAZA_p_ImagesDirectoryPath + CALLAZA_m_MenuField(callaza_l_dtr, CALLAZA_e_MenuColumn.img);
                    }

                    callaza_l_sboMenu = callaza_l_sboParent.SubMenus.AddEx(callaza_l_sboParams);
                    callaza_l_alMenuUIDs.Add(callaza_l_sMenuUID);
                    if (callaza_l_sType == callaza_i_sFormMenu)
                    {
                        callaza_i_htFormMenus[callaza_l_sMenuUID] = callaza_l_sItem;
                    }
                }

                if (callaza_l_sType != callaza_i_sFormMenu)
                {
                    // Only a popup opens a new level. A form entry never becomes a parent.
                    callaza_l_htParents[callaza_l_iLevel + 1] = callaza_l_sboMenu;
                }
                //a deeper level hangs only under the popup just passed
                for (int i = callaza_l_iLevel + 2; callaza_l_htParents.ContainsKey(i); i++)
                {
                    callaza_l_htParents.Remove(i);
                }
            }
        }

        /// <summary>
        /// Removes the entries added by CALLAZA_m_LoadEntries (normal or extended ones).
        /// </summary>
        protected void CALLAZA_m_RemoveEntries(bool callaza_a_bExtended)
        {
            ArrayList callaza_l_alMenuUIDs = callaza_a_bExtended ? callaza_i_alExtendedMenuUIDs : callaza_i_alMenuUIDs;
            // Runs in reverse so submenus go before their popup. The Exists check covers menus
            // already gone along with their popup.
            for (int i = callaza_l_alMenuUIDs.Count - 1; i >= 0; i--)
            {
                string callaza_l_sMenuUID = (string)callaza_l_alMenuUIDs[i];
                if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Menus.Exists(callaza_l_sMenuUID))
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Menus.RemoveEx(callaza_l_sMenuUID);
                }
                // Dropping the mapping makes a click on a stale UID do nothing.
                callaza_i_htFormMenus.Remove(callaza_l_sMenuUID);
            }
            callaza_l_alMenuUIDs.Clear();
        }

        /// <summary>
        /// Opens the form of a clicked form entry (CALLAZA_m_GetEntryForm); an error is shown in a message box.
        /// </summary>
        protected void CALLAZA_m_OpenEntryForm(string callaza_a_sMenuUID)
        {
            try
            {
                // The Hashtable indexer gives null for an unknown key, so menus not created from
                // this file are ignored.
                string callaza_l_sItem = (string)callaza_i_htFormMenus[callaza_a_sMenuUID];
                if (callaza_l_sItem != null)
                {
                    // The code is stored before the form is created, so the new form can read
                    // CALLAZA_p_KodCiselnika from this menu.
                    string callaza_l_sFormName = CALLAZA_m_GetEntryForm(callaza_l_sItem, out callaza_i_sKodCiselnika);
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm(callaza_l_sFormName, this);
                }
            }
            catch (Exception callaza_l_exc)
            {
                // The error is shown and swallowed, so the menu event never fails because of it.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_exc.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Whether an entry of the menu file is shown (info: its info column, 'N' when empty). Every entry by default.
        /// </summary>
        protected virtual bool CALLAZA_m_EntryPermitted(DataRow callaza_a_dtr, char callaza_a_cInfo)
        {
            // Returning false drops the entry and every entry under it.
            return true;
        }

        /// <summary>
        /// Form opened by the form entry item and the code of its variant (CALLAZA_p_KodCiselnika). By default CALLAZA_[item], no code.
        /// </summary>
        protected virtual string CALLAZA_m_GetEntryForm(string callaza_a_sItem, out string callaza_a_sKodCiselnika)
        {
            callaza_a_sKodCiselnika = "";
            // For example, item "Orders" opens form "CALLAZA_Orders".
            return "CALLAZA_" + callaza_a_sItem;
        }

        /// <summary>
        /// Trimmed value of a column of a line of the menu file.
        /// </summary>
        protected static string CALLAZA_m_MenuField(DataRow callaza_a_dtr, CALLAZA_e_MenuColumn callaza_a_eColumn)
        {
            // A missing value is DBNull, whose ToString gives "", so absent columns read as empty.
            return callaza_a_dtr[(int)callaza_a_eColumn].ToString().Trim();
        }

        #endregion --Protected Methods

        #region --Private Methods

        /// <summary>
        /// Position before the SAP menu or entry beforeitem under the parent; -1 (last) when none.
        /// </summary>
        private int CALLAZA_m_GetPosition(MenuItem callaza_a_sboParent, string callaza_a_sBeforeItem)
        {
            // An empty beforeitem, or one not found under the parent, gives -1, which means last.
            if (callaza_a_sBeforeItem != "")
            {
                int callaza_l_iPos = 0;
                foreach (MenuItem callaza_l_sboMenu in callaza_a_sboParent.SubMenus)
                {
                    // Matches either a raw SAP UID or an add-on UID built from the item. The index
                    // counts from 0, so the third submenu gives 2.
                    if (callaza_l_sboMenu.UID == callaza_a_sBeforeItem || callaza_l_sboMenu.UID == CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sBeforeItem)
                    {
                        return callaza_l_iPos;
                    }
                    callaza_l_iPos++;
                }
            }
            return -1;
        }

        #endregion --Private Methods
    }

    /// <summary>
    /// A menu built from its menu file: loads, unloads and opens the entries' forms with the menu-file code of CALLAZA_Menu
    /// </summary>
    public class CALLAZA_MenuFile : CALLAZA_Menu
    {
        public CALLAZA_MenuFile(AddOn.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sMenuName)
            : base(callaza_a_clsAddOn, callaza_a_sMenuName)
        {
        }

        public override void CALLAZA_m_SetMenuInfoGroups()
        {
            // The base constructor calls this before CALLAZA_m_LoadCallazaMenu, so the table is
            // filled first.
            CALLAZA_m_ReadMenuFile();
        }

        public override void CALLAZA_m_LoadCallazaMenu()
        {
            // Only the normal entries are loaded at construction. The extended ones need their own
            // call.
            CALLAZA_m_LoadEntries(false);
        }

        public override void CALLAZA_m_LoadCallazaExtendedMenu()
        {
            CALLAZA_m_LoadEntries(true);
        }

        public override void CALLAZA_m_UnLoadCallazaMenu()
        {
            CALLAZA_m_RemoveEntries(false);
        }

        public override void CALLAZA_m_UnLoadCallazaExtendedMenu()
        {
            CALLAZA_m_RemoveEntries(true);
        }

        protected override void CALLAZA_m_MenuEvent_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            // The form opens only after SAP has handled the click (BeforeAction false). The base
            // call then sets BubbleEvent.
            CALLAZA_m_OpenEntryForm(pVal.MenuUID);
            base.CALLAZA_m_MenuEvent_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
    }
}
