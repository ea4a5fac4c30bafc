// Stand-in for SAP Business One's client / UI API (SAPbouiCOM): the client's menus.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace SAPbouiCOM
{
    /// <summary>
    /// A menu level: Application.Menus (the top level, whose Item/Exists/RemoveEx reach every menu by UID) or
    /// a MenuItem's SubMenus.
    /// </summary>
    public class Menus : IEnumerable
    {
        readonly Application app;
        readonly MenuItem owner;
        internal readonly List<MenuItem> Children = new List<MenuItem>();

        internal Menus(Application app, MenuItem owner) { this.app = app; this.owner = owner; }
        public int Count { get { return Children.Count; } }

        public MenuItem Item(object Index)
        {
            MenuItem m;
            if (Index is string) m = owner == null ? app.MenuIndex(Index as string) : Children.FirstOrDefault(x => x.UID == (string)Index);
            else m = UserDataSources.At(Children, Convert.ToInt32(Index));
            if (m == null) throw new COMException("Menu - Not found: " + Index);
            return m;
        }

        public bool Exists(string UniqueID)
        {
            return owner == null ? app.MenuIndex(UniqueID) != null : Children.Any(x => x.UID == UniqueID);
        }

        public MenuItem Add(string UniqueID, string String, BoMenuType Type, int Position)
        {
            if (app.MenuIndex(UniqueID) != null) throw new COMException("Menu - Already exists: " + UniqueID);
            var m = new MenuItem(app, owner, UniqueID, String, Type);
            // A Position below zero or past the last child appends the menu instead of failing.
            if (Position < 0 || Position > Children.Count) Children.Add(m); else Children.Insert(Position, m);
            app.MenuRegister(m);
            // After app.MenusReady is set, this stub also writes a trace line through
            // Client.Print, which the SDK's Menus.Add does not do.
            if (app.MenusReady) Client.Print("[menu] added " + UniqueID + " " + String);
            return m;
        }

        public MenuItem AddEx(MenuCreationParams oCreationPackage)
        {
            var m = Add(oCreationPackage.UniqueID, oCreationPackage.String, oCreationPackage.Type, oCreationPackage.Position);
            m.Enabled = oCreationPackage.Enabled; m.Checked = oCreationPackage.Checked; m.Image = oCreationPackage.Image;
            return m;
        }

        public void Remove(MenuItem MenuItem)
        {
            if (MenuItem == null) throw new COMException("Menu - Not found");
            var parent = MenuItem.Parent == null ? app.Menus : MenuItem.Parent.SubMenus;
            parent.Children.Remove(MenuItem);
            app.MenuUnregister(MenuItem);
            // This stub also writes a trace line through Client.Print on every removal, which the
            // SDK's Menus.Remove does not do.
            Client.Print("[menu] removed " + MenuItem.UID);
        }

        public void RemoveEx(string UniqueID) { Remove(app.MenuIndex(UniqueID)); }

        public IEnumerator GetEnumerator() { return Children.ToList().GetEnumerator(); }
    }

    public class MenuItem
    {
        internal MenuItem(Application app, MenuItem parent, string uid, string text, BoMenuType type)
        {
            Parent = parent; UID = uid; String = text ?? ""; Type = type; Enabled = true; Image = "";
            SubMenus = new Menus(app, this);
            App = app;
        }

        internal readonly Application App;
        internal MenuItem Parent { get; private set; }
        public string UID { get; private set; }
        public string String { get; set; }
        public BoMenuType Type { get; private set; }
        public bool Enabled { get; set; }
        public bool Checked { get; set; }
        public string Image { get; set; }
        public Menus SubMenus { get; private set; }
        public void Activate() { App.ActivateMenuItem(UID); }
    }

    public class MenuCreationParams
    {
        internal MenuCreationParams() { UniqueID = ""; String = ""; Image = ""; Position = -1; Type = BoMenuType.mt_STRING; Enabled = true; }
        public string UniqueID { get; set; }
        public string String { get; set; }
        public BoMenuType Type { get; set; }
        public int Position { get; set; }
        public bool Enabled { get; set; }
        public bool Checked { get; set; }
        public string Image { get; set; }
    }
}
