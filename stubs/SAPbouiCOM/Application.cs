// Stand-in for SAP Business One's client / UI API (SAPbouiCOM): the connection to the client (SboGuiApi) and the
// Application object with its events, forms, menus, status bar, message box and company.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace SAPbouiCOM
{
    /// <summary>
    /// The connection to the SAP Business One client. There is one client per process: the first Connect creates it
    /// on the company database file named by the connection string (its path); a later Connect attaches to it.
    /// </summary>
    public class SboGuiApi
    {
        public void Connect(string ConnectionString) { Client.Connect(ConnectionString); }

        public Application GetApplication(int AddonIdentifier = -1)
        {
            if (Client.App == null) throw new COMException("Not connected to the SAP Business One client");
            return Client.App;
        }

        /// <summary>
        /// Stand-in only (for tests): shuts the client down (forms, menus, handlers, its DI connection, the printed log) so that the
        /// next Connect creates a new one.
        /// </summary>
        public static void Reset() { Client.Reset(); }
    }

    public class SboGuiApiClass : SboGuiApi
    {
    }

    /// <summary>The SAP Business One client as an add-on sees it.</summary>
    public class Application
    {
        internal int FormCounter;
        internal bool MenusReady;
        readonly Dictionary<string, MenuItem> menuIndex = new Dictionary<string, MenuItem>();
        string lastBatchResult = "<Result><errors/></Result>";

        internal Application(string dbPath)
        {
            Forms = new Forms(this);
            Menus = new Menus(this, null);
            StatusBar = new StatusBar(this);
            Desktop = new Desktop();
            Company = new Company(dbPath);
            Language = BoLanguages.ln_English;
        }

        public event _IApplicationEvents_AppEventEventHandler AppEvent;
        public event _IApplicationEvents_MenuEventEventHandler MenuEvent;
        public event _IApplicationEvents_ItemEventEventHandler ItemEvent;
        public event _IApplicationEvents_FormDataEventEventHandler FormDataEvent;
        public event _IApplicationEvents_RightClickEventEventHandler RightClickEvent;
        public event _IApplicationEvents_StatusBarEventEventHandler StatusBarEvent;

        public Forms Forms { get; private set; }
        public Menus Menus { get; private set; }
        public StatusBar StatusBar { get; private set; }
        public Desktop Desktop { get; private set; }
        public Company Company { get; private set; }
        public BoLanguages Language { get; internal set; }
        public bool MetadataAutoRefresh { get; set; }

        /// <summary>Shows a message; returns the pressed button (1-based): the user's queued answer, else the default.</summary>
        public int MessageBox(string Text, int DefaultBtn = 1, string Btn1Caption = "Ok", string Btn2Caption = "", string Btn3Caption = "")
        {
            var buttons = new[] { Btn1Caption, Btn2Caption, Btn3Caption }.Where(b => !string.IsNullOrEmpty(b)).ToList();
            Client.Print("[msgbox] " + Text + (buttons.Count > 1 ? " [" + string.Join(" ", buttons.Select((b, i) => (i + 1) + "=" + b)) + "]" : ""));
            int answer;
            return Client.NextAnswer(out answer) ? answer : DefaultBtn;
        }

        public void SetStatusBarMessage(string Text, BoMessageTime Seconds = BoMessageTime.bmt_Medium, bool IsError = true)
        {
            StatusBar.SetText(Text, Seconds, IsError ? BoStatusBarMessageType.smt_Error : BoStatusBarMessageType.smt_Warning);
        }

        /// <summary>
        /// Clicks a menu entry: MenuEvent before (the handlers may stop it), SAP's own action for a system menu
        /// (257 opens the About form), then MenuEvent after.
        /// </summary>
        public void ActivateMenuItem(string MenuUID) { lock (Client.Busy) UserActions.ActivateMenu(this, MenuUID); }

        /// <summary>Keys typed into the client's focused item or matrix cell.</summary>
        public void SendKeys(string Keys) { UserActions.SendKeys(this, Keys); }

        public object CreateObject(BoCreatableObjectType ObjectType)
        {
            switch (ObjectType)
            {
                case BoCreatableObjectType.cot_ChooseFromListCreationParams: return new ChooseFromListCreationParams();
                case BoCreatableObjectType.cot_MenuCreationParams: return new MenuCreationParams();
                case BoCreatableObjectType.cot_FormCreationParams: return new FormCreationParams();
                case BoCreatableObjectType.cot_Conditions: return new Conditions();
                default: throw new COMException("Cannot create object " + ObjectType);
            }
        }

        /// <summary>Runs a batch of form actions in SAP's form XML (.srf) format.</summary>
        public void LoadBatchActions(ref string XmlStr)
        {
            try
            {
                Batch.Load(this, XmlStr);
                lastBatchResult = "<Result><errors/></Result>";
            }
            catch (Exception e)
            {
                lastBatchResult = "<Result><errors><error code=\"-1\" descr=\"" + System.Security.SecurityElement.Escape(e.Message) + "\"/></errors></Result>";
                throw e is COMException ? e : new COMException(e.Message, e);
            }
        }

        public string GetLastBatchResults() { return lastBatchResult; }

        // ---- menus index -------------------------------------------------------------------------------------
        internal MenuItem MenuIndex(string uid) { MenuItem m; return uid != null && menuIndex.TryGetValue(uid, out m) ? m : null; }
        internal void MenuRegister(MenuItem m) { menuIndex[m.UID] = m; }
        internal void MenuUnregister(MenuItem m)
        {
            menuIndex.Remove(m.UID);
            foreach (MenuItem c in m.SubMenus.Children.ToList()) MenuUnregister(c);
        }

        // ---- raising events to the registered handlers (each in turn; a false BubbleEvent stops the rest) ------
        internal void FireAppEvent(BoAppEventTypes type)
        {
            var h = AppEvent;
            if (h == null) return;
            foreach (_IApplicationEvents_AppEventEventHandler d in h.GetInvocationList())
                try { d(type); } catch (Exception e) { Client.Error(e); }
        }

        internal bool FireMenuEvent(SAPbouiCOM.MenuEvent e)
        {
            var h = MenuEvent;
            if (h == null) return true;
            foreach (_IApplicationEvents_MenuEventEventHandler d in h.GetInvocationList())
            {
                bool bubble = true;
                try { d(ref e, out bubble); } catch (Exception ex) { Client.Error(ex); bubble = false; }
                if (!bubble) return false;
            }
            return true;
        }

        internal bool FireItemEvent(SAPbouiCOM.ItemEvent e)
        {
            var h = ItemEvent;
            if (h == null) return true;
            foreach (_IApplicationEvents_ItemEventEventHandler d in h.GetInvocationList())
            {
                bool bubble = true;
                try { d(e.FormUID, ref e, out bubble); } catch (Exception ex) { Client.Error(ex); bubble = false; }
                if (!bubble) return false;
            }
            return true;
        }

        internal bool FireFormDataEvent(BusinessObjectInfo e)
        {
            var h = FormDataEvent;
            if (h == null) return true;
            foreach (_IApplicationEvents_FormDataEventEventHandler d in h.GetInvocationList())
            {
                bool bubble = true;
                try { d(ref e, out bubble); } catch (Exception ex) { Client.Error(ex); bubble = false; }
                if (!bubble) return false;
            }
            return true;
        }

        internal bool FireRightClickEvent(ContextMenuInfo e)
        {
            var h = RightClickEvent;
            if (h == null) return true;
            foreach (_IApplicationEvents_RightClickEventEventHandler d in h.GetInvocationList())
            {
                bool bubble = true;
                try { d(ref e, out bubble); } catch (Exception ex) { Client.Error(ex); bubble = false; }
                if (!bubble) return false;
            }
            return true;
        }

        internal void FireStatusBarEvent(string text, BoStatusBarMessageType type)
        {
            var h = StatusBarEvent;
            if (h == null) return;
            foreach (_IApplicationEvents_StatusBarEventEventHandler d in h.GetInvocationList())
                try { d(text, type); } catch (Exception e) { Client.Error(e); }
        }

        internal void DropHandlers()
        {
            AppEvent = null; MenuEvent = null; ItemEvent = null; FormDataEvent = null; RightClickEvent = null; StatusBarEvent = null;
        }
    }

    public class StatusBar
    {
        readonly Application app;
        internal StatusBar(Application app) { this.app = app; }

        public void SetText(string Text, BoMessageTime Seconds = BoMessageTime.bmt_Medium, BoStatusBarMessageType Type = BoStatusBarMessageType.smt_Error)
        {
            Client.Print("[status] " + Text);
            app.FireStatusBarEvent(Text, Type);
        }
    }

    public class Desktop
    {
        internal Desktop() { Width = 1280; Height = 960; Title = "SAP Business One"; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public string Title { get; set; }
    }

    /// <summary>The company the client is logged on to: the company database file.</summary>
    public class Company
    {
        readonly string dbPath;
        internal Company(string dbPath) { this.dbPath = dbPath; }

        public string Name { get { try { return Db.Company.CompanyName; } catch { return DatabaseName; } } }
        public string DatabaseName { get { return Path.GetFileNameWithoutExtension(dbPath); } }
        public string ServerName { get { return Path.GetDirectoryName(Path.GetFullPath(dbPath)); } }
        public string UserName { get { return "manager"; } }
        public DateTime ServerDate { get { return DateTime.Today; } }

        /// <summary>The client's own DI API connection to the company.</summary>
        public object GetDICompany() { return Db.Company; }

        /// <summary>The context a DI Company logs on with (SetSboLoginContext): the company database file.</summary>
        public string GetConnectionContext(string sCookie) { return dbPath; }
    }
}
