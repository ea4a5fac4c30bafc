// Stand-in for SAP Business One's client / UI API (SAPbouiCOM): the client's own menus and system forms (main
// menu 169, About 999999 opened by menu 257), what its system menus do, and its choose-from-list lookup.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAPbouiCOM
{
    internal static class SystemForms
    {
        /// <summary>The system menus: uid, caption, parent uid ("" = top level), popup or not.</summary>
        static readonly string[][] menus =
        {
            new[] { "512", "File", "", "P" }, new[] { "519", "Print Preview", "512", "" }, new[] { "520", "Print", "512", "" },
            new[] { "1280", "Data", "", "P" }, new[] { "1281", "Find", "1280", "" }, new[] { "1282", "Add", "1280", "" },
            new[] { "1288", "Next Record", "1280", "" }, new[] { "1289", "Previous Record", "1280", "" },
            new[] { "1290", "First Data Record", "1280", "" }, new[] { "1291", "Last Data Record", "1280", "" },
            new[] { "1283", "Remove", "1280", "" }, new[] { "1284", "Cancel", "1280", "" }, new[] { "1285", "Restore", "1280", "" },
            new[] { "1286", "Close", "1280", "" }, new[] { "1287", "Duplicate", "1280", "" }, new[] { "1292", "Add Row", "1280", "" },
            new[] { "1293", "Delete Row", "1280", "" }, new[] { "1294", "Duplicate Row", "1280", "" },
            new[] { "1295", "Copy from Cell Above", "1280", "" }, new[] { "1296", "Copy from Cell Below", "1280", "" },
            new[] { "1299", "Close Row", "1280", "" },
            new[] { "4864", "Tools", "", "P" }, new[] { "4869", "Sort Table", "4864", "" }, new[] { "4870", "Restore Table", "4864", "" },
            new[] { "43520", "Modules", "", "P" }, new[] { "3328", "Administration", "43520", "P" }, new[] { "43523", "Add-Ons", "3328", "P" },
            new[] { "1536", "Financials", "43520", "P" }, new[] { "2048", "Sales - A/R", "43520", "P" },
            new[] { "2304", "Purchasing - A/P", "43520", "P" }, new[] { "43537", "Banking", "43520", "P" },
            new[] { "3072", "Inventory", "43520", "P" }, new[] { "43524", "Help", "", "P" }, new[] { "257", "About SAP Business One", "43524", "" },
        };

        internal static void Install(Application app)
        {
            foreach (var m in menus)
            {
                var parent = m[2].Length == 0 ? app.Menus : app.MenuIndex(m[2]).SubMenus;
                parent.Add(m[0], m[1], m[3] == "P" ? BoMenuType.mt_POPUP : BoMenuType.mt_STRING, -1);
            }
            app.MenusReady = true;
            var main = app.Forms.Open(null, "169", "Main Menu", false);
            main.Left = 0; main.Top = 0; main.Width = 320; main.Height = 640;
            main.Visible = true;
        }

        /// <summary>SAP's own menus have numeric uids; activating one the stand-in does not list raises its events only.</summary>
        internal static bool IsSystemMenu(string uid)
        {
            int n;
            return int.TryParse(uid, out n);
        }

        /// <summary>What SAP does for a system menu once the MenuEvent before has bubbled.</summary>
        internal static void MenuAction(Application app, string uid)
        {
            Form active = app.Forms.Active;
            switch (uid)
            {
                case "257": About(app); break;
                case "1281": if (active != null && active.TypeEx != "169") active.Mode = BoFormMode.fm_FIND_MODE; break;
                case "1282": if (active != null && active.TypeEx != "169") active.Mode = BoFormMode.fm_ADD_MODE; break;
            }
        }

        /// <summary>The About form: installation number (69), system number (77) and hardware key (79).</summary>
        static void About(Application app)
        {
            var f = app.Forms.Open(null, "999999", "About SAP Business One", false);
            f.Width = 420; f.Height = 330;
            Add(f, "69", BoFormItemTypes.it_EDIT, "0020000000", 20);
            Add(f, "77", BoFormItemTypes.it_EDIT, "Z0000000000", 40);
            Add(f, "79", BoFormItemTypes.it_EDIT, "D0000000000", 60);
            Add(f, "1", BoFormItemTypes.it_BUTTON, "OK", 280);
            f.Visible = true;
            UserActions.Raise(f, BoEventTypes.et_FORM_LOAD, "", "", 0, null);
        }

        static void Add(Form f, string uid, BoFormItemTypes type, string value, int top)
        {
            var i = f.Items.Add(uid, type);
            i.Left = 150; i.Top = top; i.Enabled = type == BoFormItemTypes.it_BUTTON;
            if (type == BoFormItemTypes.it_BUTTON) i.Caption = value; else i.Value = value;
        }

        /// <summary>The table and key column behind a choose-from-list's object type (a UDO's from OUDO).</summary>
        static readonly Dictionary<string, string[]> objects = new Dictionary<string, string[]>
        {
            { "1", new[] { "OACT", "AcctCode" } }, { "2", new[] { "OCRD", "CardCode" } }, { "4", new[] { "OITM", "ItemCode" } },
            { "13", new[] { "OINV", "DocEntry" } }, { "14", new[] { "ORIN", "DocEntry" } }, { "18", new[] { "OPCH", "DocEntry" } },
            { "19", new[] { "ORPC", "DocEntry" } }, { "24", new[] { "ORCT", "DocEntry" } }, { "30", new[] { "OJDT", "TransId" } },
            { "37", new[] { "OCRN", "CurrCode" } }, { "46", new[] { "OVPM", "DocEntry" } }, { "64", new[] { "OWHS", "WhsCode" } },
            { "112", new[] { "ODRF", "DocEntry" } },
        };

        /// <summary>The objects of the list's type whose key (or alias) equals the value ("abc*": starts with); null if none.</summary>
        internal static DataTable ChooseFromListSelect(ChooseFromList cfl, string alias, string value)
        {
            string[] obj;
            if (!objects.TryGetValue(cfl.ObjectType, out obj))
            {
                var udo = Db.Select("SELECT \"TableName\", \"TYPE\" FROM \"OUDO\" WHERE \"Code\" = '" + cfl.ObjectType.Replace("'", "''") + "'");
                if (udo.Count == 0) return null;
                obj = new[] { "@" + udo[0]["TableName"].TrimStart('@'), udo[0]["TYPE"] == "1" ? "Code" : "DocEntry" };
            }
            string key = "\"" + (string.IsNullOrEmpty(alias) ? obj[1] : alias) + "\"";
            string v = value.Replace("'", "''");
            string where = v.EndsWith("*") ? key + " LIKE '" + v.TrimEnd('*') + "%'" : key + " = '" + v + "'";
            string extra = cfl.Current.ToSql();
            if (extra.Length > 0) where += " AND (" + extra + ")";
            return Db.Table(cfl.UniqueID, "SELECT * FROM \"" + obj[0] + "\" WHERE " + where, !cfl.MultiSelection);
        }
    }
}
