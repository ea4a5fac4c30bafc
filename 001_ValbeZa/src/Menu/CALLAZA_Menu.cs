using System;
using System.Windows.Forms;

using SAPbouiCOM;

using CALLAZA.Base;

namespace CALLAZA.Base.Menu
{
    /// <summary>
    /// Class that is base for all user defined menus.
    /// </summary>
    public partial class CALLAZA_Menu
    {
        /// <summary>
        /// Backing field for CALLAZA_p_MenuUID.
        /// </summary>
        string callaza_i_sMenuUID;
        /// <summary>
        /// Backing field for CALLAZA_p_MenuFileName.
        /// </summary>
        string callaza_i_sMenuFileName = "";
        /// <summary>
        /// Backing field for CALLAZA_p_MenuSchema.
        /// </summary>
        string callaza_i_sMenuSchema = "";
        /// <summary>
        /// Backing field for CALLAZA_p_AddOn.
        /// </summary>
        AddOn.CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Main constructor of the Menu class.
        /// </summary>
        /// <param name="callaza_a_clsAddOn">AddOn object associated with this Menu.</param>
        /// <param name="callaza_a_sMenuName">Name of the Menu.</param>
        public CALLAZA_Menu(AddOn.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sMenuName)
        {
            // Both fields must be set before CALLAZA_m_Initialize, which builds the paths from
            // them.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            callaza_i_sMenuUID = callaza_a_sMenuName;

            // This calls virtual methods from the constructor, so overrides run before any derived
            // constructor body. Field initializers have already run, so the lists exist by then.
            CALLAZA_m_Initialize();
        }
        /// <summary>
        /// Method that builds the file and schema paths of the Menu and loads it.
        /// </summary>
        void CALLAZA_m_Initialize()
        {
            // Parts are joined without separators, so the directory must end with one. For
            // example, "M\" + "Main" + "_" + "2" + ".xml" gives "M\Main_2.xml".
            callaza_i_sMenuFileName = callaza_i_clsAddOn.CALLAZA_p_MenuDirectoryPath + callaza_i_sMenuUID + "_" + callaza_i_clsAddOn.CALLAZA_p_CLCReq + callaza_i_clsAddOn.CALLAZA_p_MenuExtension;
            // The schema name has no CALLAZA_p_CLCReq part, so one schema serves every file of
            // this menu name.
            callaza_i_sMenuSchema = callaza_i_clsAddOn.CALLAZA_p_SchemaDirectoryPath + callaza_i_sMenuUID + callaza_i_clsAddOn.CALLAZA_p_SchemaExtension;
            // The file must be read before the menu is loaded from it.
            CALLAZA_m_SetMenuInfoGroups();
            CALLAZA_m_LoadCallazaMenu();
        }
        /// <summary>
        /// Property that returns the name of the Menu.
        /// </summary>
        public string CALLAZA_p_MenuUID
        {
            get { return callaza_i_sMenuUID; }
        }
        /// <summary>
        /// Property that returns the File name of the Menu.
        /// </summary>
        public string CALLAZA_p_MenuFileName
        {
            get { return callaza_i_sMenuFileName; }
        }
        /// <summary>
        /// Property that returns the Schema of the Menu.
        /// </summary>
        public string CALLAZA_p_MenuSchema
        {
            get { return callaza_i_sMenuSchema; }
        }
        /// <summary>
        /// Property that returns the AddOn object associated with this Menu object.
        /// </summary>
        public virtual AddOn.CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }
        /// <summary>
        /// Property that indicates if this menu has a business object associated with it.
        /// </summary>
        public virtual Object CALLAZA_p_Bussiness
        {
            get { return null; }
        }
        /// <summary>
        /// Method that routes a menu event to the before or after action handler.
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        public void CALLAZA_m_HandleMenuEvent(ref MenuEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // True means SAP has not yet processed the event, and false means it already has.
                if (pVal.BeforeAction == true)
                {
                    CALLAZA_m_MenuEvent_BeforeActionTRUE(ref pVal, out BubbleEvent);
                }
                else
                {
                    CALLAZA_m_MenuEvent_BeforeActionFALSE(ref pVal, out BubbleEvent);
                }
            }
            catch (System.Exception ex)
            {
                // Callers get a plain Exception whose message carries this class and method as a
                // prefix.
                throw new System.Exception("CALLAZA_Menu :: HandleMenuEvent :: " + ex.Message);
            }
        }
        /// <summary>
        /// Method that sets the information for the menu groups.
        /// </summary>
        public virtual void CALLAZA_m_SetMenuInfoGroups()
        {

        }

        /// <summary>
        /// This is an empty hook that the constructor calls. Subclasses add their entries here.
        /// </summary>
        public virtual void CALLAZA_m_LoadCallazaMenu()
        {

        }

        public virtual void CALLAZA_m_LoadCallazaExtendedMenu()
        {

        }

        public virtual void CALLAZA_m_UnLoadCallazaMenu()
        {

        }

        public virtual void CALLAZA_m_UnLoadCallazaExtendedMenu()
        {

        }
        /// <summary>
        /// Method that is executed after the execution of MenuEvent and BeforeActionTRUE.
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected virtual void CALLAZA_m_MenuEvent_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            // By default the event continues to SAP.
            BubbleEvent = true;
        }
        /// <summary>
        /// Method that is executed after the execution of MenuEvent and BeforeActionFALSE.
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected virtual void CALLAZA_m_MenuEvent_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }
        /// <summary>
        /// Protected method that will freeze or activate the main menu.
        /// </summary>
        /// <param name="bFreeze"></param>
        protected void CALLAZA_m_FreezeMenu(bool bFreeze)
        {
            // Count 1 takes the first open instance of form type 169.
            SAPbouiCOM.Form sbo_frmMainMenu = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.GetFormByTypeAndCount(169, 1);
            if (bFreeze)
            {
                sbo_frmMainMenu.Freeze(bFreeze);
            }
            else
            {
                sbo_frmMainMenu.Freeze(bFreeze);
                // Update redraws whatever changed while the form was frozen.
                sbo_frmMainMenu.Update();
            }
        }
        /// <summary>
        /// Protected method that returns the SBO Module Menu from the main menu.
        /// </summary>
        /// <returns></returns>
        protected SAPbouiCOM.MenuItem CALLAZA_m_GetModuleMenu()
        {
            SAPbouiCOM.MenuItem sbo_clsModule;

            // This is the root for level-0 entries of the menu file.
            sbo_clsModule = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Menus.Item("43520");
            return sbo_clsModule;
        }
    }
}
