// Stand-in for SAP Business One's client / UI API (SAPbouiCOM): the client's own menus and system forms (main
// menu 169, About 999999 opened by menu 257, each form file under SystemForms/ opened by its SAP menu, the default
// forms of user-defined objects under Tools > Default Forms), what its system menus do (find, add, record navigation,
// remove), and its choose-from-list lookup.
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
            new[] { "47616", "Default Forms", "4864", "P" },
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
            // an entry per user-defined object with a default form, its uid the object's code
            foreach (var udo in Db.Select("SELECT \"Code\", \"Name\" FROM \"OUDO\" WHERE \"CanDefForm\" = 'Y' ORDER BY \"Code\""))
                app.MenuIndex("47616").SubMenus.Add(udo["Code"], udo["Name"], BoMenuType.mt_STRING, -1);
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
            var udo = active == null ? null : ObjectForms.Udo(active);
            var record = active == null ? null : ObjectForms.Record(active);
            string type;
            switch (uid)
            {
                case "257": About(app); break;
                case "1281":
                case "1282":
                    if (active == null || active.TypeEx == "169") break;
                    if (record != null && uid == "1282") ObjectForms.Clear(active);
                    active.Mode = uid == "1281" ? BoFormMode.fm_FIND_MODE : BoFormMode.fm_ADD_MODE;
                    break;
                case "1288": case "1289": case "1290": case "1291": if (record != null) ObjectForms.Navigate(active, record, uid); break;
                case "1283": if (udo != null) ObjectForms.Remove(active, udo); break;
                case "1286": if (active != null && active.TypeEx != "169") active.Close(); break;
                default:
                    if (FormsByMenu.TryGetValue(uid, out type)) Open(app, type);
                    else if (app.MenuIndex(uid) != null && app.MenuIndex("47616").SubMenus.Exists(uid)) DefaultForm(app, uid);
                    break;
            }
        }

        // ---- SAP's system forms: one form file each (SystemForms/<FormType>.srf, an embedded resource) ----------
        /// <summary>What "1" in add or update mode writes on a system form, by form type: the saver returns the new key.</summary>
        static readonly Dictionary<string, Func<Form, string>> savers = new Dictionary<string, Func<Form, string>>
        {
            { "170", PaymentForm.Save }, { "426", PaymentForm.Save }, { "138", GeneralSettingsForm.Save }, { "392", JournalEntryForm.Save },
            { "505", PaymentMethodsForm.Save },
        };

        /// <summary>
        /// What SAP fills into a system form when it opens, before its FORM_LOAD (the key: the record it shows, or null; a
        /// new document's defaults, again after an add), and what it does on a double-click on an item or matrix row.
        /// </summary>
        static readonly Dictionary<string, Action<Form, string>> loads = new Dictionary<string, Action<Form, string>>
        {
            { "155", (f, key) => PriceListsForm.Load(f) }, { "608", (f, key) => SelectionCriteriaForm.Load(f) },
            { "120060803", Reconciliation.FillSelection }, { "120060805", Reconciliation.FillOpenItems }, { "10000006", Reconciliation.FillReconciliation },
            { "191", PrintDocuments.FillList },
            { "170", (f, key) => PaymentForm.New(f) }, { "426", (f, key) => PaymentForm.New(f) }, { "146", (f, key) => PaymentForm.Due(f) },
            { "196", (f, key) => PaymentForm.Due(f) }, { "138", (f, key) => GeneralSettingsForm.Load(f) },
        };

        internal static void Loaded(Form f, string key = null)
        {
            Action<Form, string> load;
            if (loads.TryGetValue(f.TypeEx, out load)) load(f, key);
        }

        static readonly Dictionary<string, Action<Form, string, int>> doubleClicks = new Dictionary<string, Action<Form, string, int>>
        {
            { "155", PriceListsForm.DoubleClick },
        };

        internal static void DoubleClicked(Form f, string item, int row)
        {
            Action<Form, string, int> a;
            if (doubleClicks.TryGetValue(f.TypeEx, out a)) a(f, item, row);
        }

        /// <summary>What SAP recomputes when a value of a system form's line matrix changes: a payment's totals.</summary>
        static readonly Dictionary<string, Action<Form>> lineEdits = new Dictionary<string, Action<Form>> { { "170", PaymentForm.Totals }, { "426", PaymentForm.Totals } };

        internal static void LineEdited(Form f)
        {
            Action<Form> a;
            if (lineEdits.TryGetValue(f.TypeEx, out a)) a(f);
        }

        /// <summary>SAP's keyboard shortcuts on its system forms (Application.SendKeys): Ctrl+Y on a payment opens its payment means.</summary>
        internal static bool Shortcut(Form f, string keys)
        {
            if (keys != "^Y" || (f.TypeEx != "170" && f.TypeEx != "426")) return false;
            PaymentForm.Means(f);
            return true;
        }

        internal static Func<Form, string> Saver(string formType)
        {
            Func<Form, string> s;
            return savers.TryGetValue(formType, out s) ? s : null;
        }

        /// <summary>SAP's own action for a button of a system form, by form type: false when it did not succeed (ActionSuccess).</summary>
        static readonly Dictionary<string, Func<Form, string, bool>> buttons = new Dictionary<string, Func<Form, string, bool>>
        {
            { "120060803", Reconciliation.SelectionPressed }, { "120060805", Reconciliation.ReconcilePressed }, { "10000006", Reconciliation.CancelPressed },
            { "0", Reconciliation.MessagePressed }, { "184", PrintDocuments.SelectionPressed }, { "191", PrintDocuments.PrintPressed },
        };

        internal static bool Press(Form f, string uid)
        {
            Func<Form, string, bool> b;
            return !buttons.TryGetValue(f.TypeEx, out b) || b(f, uid);
        }

        /// <summary>A system form whose buttons do what its action says (no standard close on "1" or "2").</summary>
        internal static bool OwnButtons(string formType) { return buttons.ContainsKey(formType); }

        static Dictionary<string, string> formsByMenu, formsByObject;

        /// <summary>The SAP menus that open a system form (the form file's stand-in attribute menu="uid[,uid]").</summary>
        static Dictionary<string, string> FormsByMenu { get { Scan(); return formsByMenu; } }

        static void Scan()
        {
            if (formsByMenu != null) return;
            formsByMenu = new Dictionary<string, string>(); formsByObject = new Dictionary<string, string>();
            foreach (string res in typeof(SystemForms).Assembly.GetManifestResourceNames().Where(n => n.StartsWith("SystemForms.") && n.EndsWith(".srf")))
            {
                string type = res.Substring(12, res.Length - 16);
                var form = System.Xml.Linq.XDocument.Parse(FormXml(type)).Descendants().First(e => e.Name.LocalName == "form");
                var menu = form.Attribute("menu");
                if (menu != null) foreach (string m in menu.Value.Split(',')) formsByMenu[m.Trim()] = type;
                var obj = form.Attribute("ObjectType");
                if (obj != null) formsByObject[obj.Value] = type;
            }
        }

        /// <summary>A link to an object (its type and key) opens the system form that shows that object, if the stand-in has one.</summary>
        internal static void OpenLinked(Application app, string objectType, string key)
        {
            Scan();
            string type;
            if (key.Length > 0 && formsByObject.TryGetValue(objectType ?? "", out type)) Open(app, type, key);
        }

        static string FormXml(string type)
        {
            using (var s = typeof(SystemForms).Assembly.GetManifestResourceStream("SystemForms." + type + ".srf"))
            {
                if (s == null) return null;
                using (var r = new System.IO.StreamReader(s)) return r.ReadToEnd();
            }
        }

        /// <summary>
        /// Opens a SAP system form from its form file (uid F_n), filled as SAP fills it, on the data sources of the form
        /// that opens it (parent) where it shares them: et_FORM_LOAD, then it is shown and active; a form of its own whose
        /// header table has user-defined fields opens its user-defined-fields form (type minus the form type) beside it.
        /// </summary>
        internal static Form Open(Application app, string type, string key = null, Form parent = null)
        {
            string xml = FormXml(type);
            if (xml == null) throw new System.Runtime.InteropServices.COMException("Form - Not found: system form " + type);
            var f = Batch.Load(app, xml)[0];
            // a combo's values from the company (the form file's stand-in attribute validvalues: value, description)
            foreach (var ix in System.Xml.Linq.XDocument.Parse(xml).Descendants().Where(e => e.Name.LocalName == "item" && e.Attribute("validvalues") != null))
                foreach (var r in Db.Select(ix.Attribute("validvalues").Value)) f.Items.Item(ix.Attribute("uid").Value).ValidValues.Add(r.Values.First(), r.Values.Last());
            if (parent != null) foreach (DBDataSource ds in parent.DataSources.DBDataSources) f.DataSources.DBDataSources.Attach(ds);
            Loaded(f, key);
            UserActions.Raise(f, BoEventTypes.et_FORM_LOAD, "", "", 0, null);
            f.Visible = true;
            if (parent == null && f.UDFFormUID.Length > 0) f.Select();
            // the record a link opens the form of its object on, where the form fills nothing itself
            var record = key != null && !loads.ContainsKey(type) ? ObjectForms.Record(f) : null;
            if (record != null) ObjectForms.Load(f, record, key);
            return f;
        }

        /// <summary>The user-defined-fields form of a system form: an edit item per U_ field of the header table, on the same data source.</summary>
        internal static Form UdfForm(Form main)
        {
            var head = (DBDataSource)main.DataSources.DBDataSources.Item(0);
            var fields = Db.Select("SELECT \"AliasID\" FROM \"CUFD\" WHERE \"TableID\" = '" + head.TableName.Replace("'", "''") + "' ORDER BY \"FieldID\"");
            if (fields.Count == 0) return null;
            var f = main.App.Forms.Open(null, "-" + main.TypeEx, main.Title + " - User-Defined Fields", false);
            f.DataSources.DBDataSources.Attach(head);
            int top = 5;
            foreach (var field in fields)
            {
                var i = f.Items.Add("U_" + field["AliasID"], BoFormItemTypes.it_EDIT);
                i.Left = 120; i.Top = top; top += 15;
                i.Bind.SetBound(true, head.TableName, "U_" + field["AliasID"]);
            }
            UserActions.Raise(f, BoEventTypes.et_FORM_LOAD, "", "", 0, null);
            f.Visible = true;
            return f;
        }

        /// <summary>
        /// SAP's default form of a user-defined object (Tools > Default Forms, matrix style): OK "1", Cancel "2" and matrix
        /// "3" listing the object's records in its form columns (UDO3) under sortable titles, in OK mode; its type is the
        /// object's code, as the object's unique form type (UseUniqueFormType) makes it.
        /// </summary>
        static void DefaultForm(Application app, string code)
        {
            var udo = Db.Select("SELECT \"Name\", \"TableName\" FROM \"OUDO\" WHERE \"Code\" = '" + code.Replace("'", "''") + "'")[0];
            string table = "@" + udo["TableName"].TrimStart('@');
            var f = app.Forms.Open(null, code, udo["Name"], false);
            f.Width = 640; f.Height = 400;
            var ds = f.DataSources.DBDataSources.Add(table);
            var mi = f.Items.Add("3", BoFormItemTypes.it_MATRIX);
            mi.Left = 5; mi.Top = 5; mi.Width = 620; mi.Height = 320;
            var m = (Matrix)mi.Specific;
            foreach (var c in Db.Select("SELECT \"ColAlias\", \"ColumnDesc\", \"Editable\" FROM \"UDO3\" WHERE \"Code\" = '" + code.Replace("'", "''") + "' AND \"SonNum\" = 0 ORDER BY \"ColumnNum\""))
            {
                var col = m.Columns.Add(c["ColAlias"], BoFormItemTypes.it_EDIT);
                col.TitleObject.Caption = c["ColumnDesc"]; col.TitleObject.Sortable = true; col.Editable = c["Editable"] == "Y";
                col.DataBind.SetBound(true, table, c["ColAlias"]);
            }
            Add(f, "1", BoFormItemTypes.it_BUTTON, "OK", 340);
            Add(f, "2", BoFormItemTypes.it_BUTTON, "Cancel", 340);
            f.Items.Item("1").Left = 5; f.Items.Item("2").Left = 75;
            ds.Query();
            m.LoadFromDataSource();
            f.Mode = BoFormMode.fm_OK_MODE;
            UserActions.Raise(f, BoEventTypes.et_FORM_LOAD, "", "", 0, null);
            f.Visible = true;
        }

        /// <summary>SAP's key column of the object a system form shows (its ObjectType and header table), or null for another form.</summary>
        internal static string ObjectKey(Form f)
        {
            string[] obj;
            if (!objects.TryGetValue(f.BusinessObject.Type ?? "", out obj) || f.DataSources.DBDataSources.Count == 0) return null;
            return string.Equals(f.DataSources.DBDataSources.Item(0).TableName, obj[0], StringComparison.OrdinalIgnoreCase) ? obj[1] : null;
        }

        /// <summary>The column of the object's line tables that holds its key (a payment's lines: DocNum), else its key column.</summary>
        internal static string LineKey(Form f)
        {
            string[] obj;
            return objects.TryGetValue(f.BusinessObject.Type ?? "", out obj) && obj.Length > 2 ? obj[2] : ObjectKey(f);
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

        /// <summary>The table and key column behind a choose-from-list's object type (a UDO's from OUDO); a payment's also its lines' key column.</summary>
        static readonly Dictionary<string, string[]> objects = new Dictionary<string, string[]>
        {
            { "1", new[] { "OACT", "AcctCode" } }, { "2", new[] { "OCRD", "CardCode" } }, { "4", new[] { "OITM", "ItemCode" } },
            { "10", new[] { "OCRG", "GroupCode" } }, { "13", new[] { "OINV", "DocEntry" } }, { "14", new[] { "ORIN", "DocEntry" } }, { "18", new[] { "OPCH", "DocEntry" } },
            { "19", new[] { "ORPC", "DocEntry" } }, { "24", new[] { "ORCT", "DocEntry", "DocNum" } }, { "30", new[] { "OJDT", "TransId" } },
            { "37", new[] { "OCRN", "CurrCode" } }, { "46", new[] { "OVPM", "DocEntry", "DocNum" } }, { "64", new[] { "OWHS", "WhsCode" } },
            { "20", new[] { "OPDN", "DocEntry" } }, { "73", new[] { "OSCN", "ItemCode" } }, { "112", new[] { "ODRF", "DocEntry" } },
            { "147", new[] { "OPYM", "PayMethCod" } }, { "215", new[] { "OPDT", "TextCode" } },
        };

        /// <summary>SAP's list form of a choose-from-list, by object type, where the add-ons hook it (73: catalogue numbers).</summary>
        static readonly Dictionary<string, string> listForms = new Dictionary<string, string> { { "73", "10072" } };

        /// <summary>Opens the list form of the choose-from-list's object (active while the user picks), or null.</summary>
        internal static Form ChooseFromListForm(Application app, ChooseFromList cfl)
        {
            string type;
            if (!listForms.TryGetValue(cfl.ObjectType, out type)) return null;
            var f = app.Forms.Open(null, type, "List of Objects", false);
            f.Visible = true;
            return f;
        }

        /// <summary>The table of a choose-from-list's objects, or null.</summary>
        internal static string ObjectTable(ChooseFromList cfl)
        {
            string[] obj;
            return objects.TryGetValue(cfl.ObjectType, out obj) ? obj[0] : null;
        }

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
