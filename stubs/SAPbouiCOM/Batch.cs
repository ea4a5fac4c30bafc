// Stand-in for SAP Business One's client / UI API (SAPbouiCOM): builds forms from SAP's batch form XML (.srf),
// as LoadBatchActions and FormCreationParams.XmlData hand it over.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace SAPbouiCOM
{
    /// <summary>
    /// The subset of the batch format the stand-in reads:
    /// <c>Application/forms/action[@type=add|update]/form</c> with the form's attributes (uid, FormType or
    /// appformnumber, title, left, top, width, height, client_width, client_height, visible, mode, pane,
    /// default_button, SupportedModes, AutoManaged, ObjectType), its <c>datasources</c> (dbdatasources /
    /// userdatasources, action add, datasource tablename | uid type size), <c>items/action[@type=add|update]/item</c>
    /// (uid, type, geometry, visible, enabled, from_pane, to_pane, description, linkto, AffectsFormMode, right_just,
    /// disp_desc, backcolor and <c>specific</c>: caption, ChooseFromListUID/Alias, val_on, val_off, pane,
    /// SelectionMode, LinkedObject; <c>databind</c>; <c>ValidValues/action/ValidValue</c>;
    /// <c>columns/action/column</c> with the same parts), <c>ChooseFromListCollection/action/ChooseFromList</c>
    /// (UniqueID, ObjectType, MultiSelection), <c>DataBrowser</c> (BrowseBy) and <c>Settings</c> (MatrixUID, Enabled);
    /// the stand-in's own entryrow on a system form's line matrix (Matrix.EntryRow).
    /// Anything else (Menus, AutoManagedAttribute, fonts …) is accepted and ignored.
    /// </summary>
    internal static class Batch
    {
        internal static List<Form> Load(Application app, string xml)
        {
            XDocument doc;
            try { doc = XDocument.Parse(xml); }
            catch (Exception e) { throw new COMException("Form XML is not valid: " + e.Message); }
            var result = new List<Form>();
            foreach (var action in Kids(Kid(doc.Root, "forms"), "action"))
            {
                string type = Attr(action, "type", "add").ToLowerInvariant();
                foreach (var fx in Kids(action, "form"))
                {
                    if (type == "add") result.Add(AddForm(app, fx));
                    else if (type == "update") result.Add(UpdateForm(app.Forms.Item(Attr(fx, "uid", "")), fx));
                    else if (type == "delete" || type == "remove") app.Forms.Item(Attr(fx, "uid", "")).Close();
                }
            }
            return result;
        }

        static Form AddForm(Application app, XElement fx)
        {
            string uid = Attr(fx, "uid", "");
            string type = Attr(fx, "FormType", Attr(fx, "appformnumber", uid));
            var f = app.Forms.Open(uid.Length == 0 ? null : uid, type, Attr(fx, "title", ""), false);
            try
            {
                UpdateForm(f, fx);
            }
            catch
            {
                if (app.Forms.All.Contains(f)) app.Forms.Remove(f);
                throw;
            }
            return f;
        }

        static Form UpdateForm(Form f, XElement fx)
        {
            bool visible = f.Visible;
            foreach (var a in fx.Attributes())
            {
                string v = a.Value;
                switch (a.Name.LocalName.ToLowerInvariant())
                {
                    case "title": f.Title = v; break;
                    case "left": f.Left = Int(v, f.Left); break;
                    case "top": f.Top = Int(v, f.Top); break;
                    case "width": f.Width = Int(v, f.Width); break;
                    case "height": f.Height = Int(v, f.Height); break;
                    case "client_width": f.ClientWidth = Int(v, f.ClientWidth); break;
                    case "client_height": f.ClientHeight = Int(v, f.ClientHeight); break;
                    case "visible": visible = Bool(v, visible); break;
                    case "mode": f.Mode = (BoFormMode)Int(v, (int)f.Mode); break;
                    case "pane": f.PaneLevel = Int(v, f.PaneLevel); break;
                    case "default_button": f.DefButton = v; break;
                    case "supportedmodes": f.SupportedModes = Int(v, f.SupportedModes); break;
                    case "automanaged": f.AutoManaged = Bool(v, false); break;
                    case "objecttype": f.BusinessObject.Type = v; break;
                }
            }

            foreach (var ds in Kids(fx, "datasources"))
            {
                foreach (var d in Kids(Kid(ds, "dbdatasources"), "action").SelectMany(x => Kids(x, "datasource")))
                    f.DataSources.DBDataSources.Add(Attr(d, "tablename", ""));
                foreach (var d in Kids(Kid(ds, "userdatasources"), "action").SelectMany(x => Kids(x, "datasource")))
                {
                    string duid = Attr(d, "uid", "");
                    if (f.DataSources.UserDataSources.Find(duid) == null)
                        f.DataSources.UserDataSources.Add(duid, DataType(Attr(d, "type", "9")), Int(Attr(d, "size", "10"), 10));
                }
            }

            foreach (var ia in Kids(Kid(fx, "items"), "action"))
            {
                bool add = Attr(ia, "type", "add").ToLowerInvariant() == "add";
                foreach (var ix in Kids(ia, "item"))
                {
                    string iuid = Attr(ix, "uid", "");
                    var item = add && f.Items.Find(iuid) == null ? f.Items.Add(iuid, ItemType(Attr(ix, "type", "8"))) : f.Items.Item(iuid);
                    ApplyItem(item, ix);
                }
            }

            foreach (var c in Kids(Kid(fx, "ChooseFromListCollection"), "action").SelectMany(x => Kids(x, "ChooseFromList")))
            {
                string cuid = Attr(c, "UniqueID", "");
                if (cuid.Length == 0 || cuid == "-1") continue;
                f.ChooseFromLists.Add(new ChooseFromListCreationParams { UniqueID = cuid, ObjectType = Attr(c, "ObjectType", ""), MultiSelection = Bool(Attr(c, "MultiSelection", "0"), false) });
            }

            var db = Kid(fx, "DataBrowser");
            if (db != null) f.DataBrowser.BrowseBy = Attr(db, "BrowseBy", "");
            var st = Kid(fx, "Settings");
            if (st != null) { f.Settings.MatrixUID = Attr(st, "MatrixUID", ""); f.Settings.Enabled = Bool(Attr(st, "Enabled", "0"), false); }

            f.Visible = visible;
            return f;
        }

        static void ApplyItem(Item item, XElement ix)
        {
            foreach (var a in ix.Attributes())
            {
                string v = a.Value;
                switch (a.Name.LocalName.ToLowerInvariant())
                {
                    case "left": item.Left = Int(v, item.Left); break;
                    case "top": item.Top = Int(v, item.Top); break;
                    case "width": item.Width = Int(v, item.Width); break;
                    case "height": item.Height = Int(v, item.Height); break;
                    case "visible": item.Visible = Bool(v, true); break;
                    case "enabled": item.Enabled = Bool(v, true); break;
                    case "from_pane": item.FromPane = Int(v, 0); break;
                    case "to_pane": item.ToPane = Int(v, 0); break;
                    case "description": item.Description = v; break;
                    case "linkto": item.LinkTo = v; break;
                    case "affectsformmode": item.AffectsFormMode = Bool(v, true); break;
                    case "right_just": item.RightJustified = Bool(v, false); break;
                    case "disp_desc": item.DisplayDesc = Bool(v, false); break;
                    case "backcolor": item.BackColor = Int(v, -1); break;
                    case "forecolor": item.ForeColor = Int(v, -1); break;
                    case "entryrow": if (item.Type == BoFormItemTypes.it_MATRIX) ((Matrix)item.Specific).EntryRow = Bool(v, false); break;
                }
            }

            var sp = Kid(ix, "specific");
            if (sp == null) return;
            item.Caption = Attr(sp, "caption", item.Caption);
            item.ValOn = Attr(sp, "val_on", item.ValOn);
            item.ValOff = Attr(sp, "val_off", item.ValOff);
            item.Pane = Int(Attr(sp, "pane", ""), item.Pane);
            item.CflUid = Attr(sp, "ChooseFromListUID", item.CflUid);
            item.CflAlias = Attr(sp, "ChooseFromListAlias", item.CflAlias);
            ValidValues(item.ValidValues, sp);
            Bind(item.Bind, sp);

            switch (item.Type)
            {
                case BoFormItemTypes.it_MATRIX:
                    var m = (Matrix)item.Specific;
                    m.SelectionMode = (BoMatrixSelect)Int(Attr(sp, "SelectionMode", ""), (int)m.SelectionMode);
                    foreach (var cx in Kids(Kid(sp, "columns"), "action").SelectMany(x => Kids(x, "column")))
                    {
                        string cuid = Attr(cx, "uid", "");
                        var col = m.Columns.All.FirstOrDefault(c => c.UniqueID == cuid) ?? m.Columns.Add(cuid, ItemType(Attr(cx, "type", "16")));
                        ApplyColumn(col, cx);
                    }
                    break;
                case BoFormItemTypes.it_LINKED_BUTTON:
                    var lb = (LinkedButton)item.Specific;
                    string lo = Attr(sp, "LinkedObject", Attr(sp, "linkedObject", ""));
                    if (lo.Length > 0) { lb.LinkedObjectType = lo; lb.LinkedObject = (BoLinkedObject)Int(lo, -1); }
                    break;
            }
        }

        static void ApplyColumn(Column c, XElement cx)
        {
            foreach (var a in cx.Attributes())
            {
                string v = a.Value;
                switch (a.Name.LocalName.ToLowerInvariant())
                {
                    case "title": c.TitleObject.Caption = v; break;
                    case "description": c.Description = v; break;
                    case "visible": c.Visible = Bool(v, true); break;
                    case "width": c.Width = Int(v, c.Width); break;
                    case "editable": c.Editable = Bool(v, true); break;
                    case "right_just": c.RightJustified = Bool(v, false); break;
                    case "disp_desc": c.DisplayDesc = Bool(v, false); break;
                    case "val_on": c.ValOn = v; break;
                    case "val_off": c.ValOff = v; break;
                    case "choosefromlistuid": c.ChooseFromListUID = v; break;
                    case "choosefromlistalias": c.ChooseFromListAlias = v; break;
                    case "backcolor": c.BackColor = Int(v, -1); break;
                }
            }
            ValidValues(c.ValidValues, cx);
            Bind(c.Bind, cx);
            var ext = Kid(cx, "ExtendedObject");
            if (ext != null && c.ExtendedObject is LinkedButton)
            {
                string lo = Attr(ext, "linkedObject", Attr(ext, "LinkedObject", ""));
                if (lo.Length > 0) { ((LinkedButton)c.ExtendedObject).LinkedObjectType = lo; ((LinkedButton)c.ExtendedObject).LinkedObject = (BoLinkedObject)Int(lo, -1); }
            }
        }

        static void ValidValues(ValidValues vv, XElement parent)
        {
            foreach (var v in Kids(Kid(parent, "ValidValues"), "action").SelectMany(x => Kids(x, "ValidValue")))
                if (vv.Find(Attr(v, "value", "")) == null) vv.Add(Attr(v, "value", ""), Attr(v, "description", ""));
        }

        static void Bind(DataBind bind, XElement parent)
        {
            var b = Kid(parent, "databind");
            if (b == null || !Bool(Attr(b, "databound", "0"), false)) return;
            bind.SetBound(true, Attr(b, "table", ""), Attr(b, "alias", ""));
        }

        // ---- XML helpers (names matched without regard to case) ---------------------------------------------
        static XElement Kid(XElement e, string name)
        {
            return e == null ? null : e.Elements().FirstOrDefault(x => string.Equals(x.Name.LocalName, name, StringComparison.OrdinalIgnoreCase));
        }

        static IEnumerable<XElement> Kids(XElement e, string name)
        {
            return e == null ? Enumerable.Empty<XElement>() : e.Elements().Where(x => string.Equals(x.Name.LocalName, name, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        static string Attr(XElement e, string name, string dflt)
        {
            var a = e.Attributes().FirstOrDefault(x => string.Equals(x.Name.LocalName, name, StringComparison.OrdinalIgnoreCase));
            return a == null ? dflt : a.Value;
        }

        static int Int(string s, int dflt)
        {
            int n;
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : dflt;
        }

        static bool Bool(string s, bool dflt)
        {
            switch ((s ?? "").Trim().ToLowerInvariant())
            {
                case "1": case "true": case "y": case "yes": return true;
                case "0": case "false": case "n": case "no": return false;
                default: return dflt;
            }
        }

        static BoFormItemTypes ItemType(string s)
        {
            BoFormItemTypes t;
            int n;
            if (int.TryParse(s, out n)) return (BoFormItemTypes)n;
            if (Enum.TryParse(s.StartsWith("it_", StringComparison.OrdinalIgnoreCase) ? s : "it_" + s, true, out t)) return t;
            throw new COMException("Unknown item type: " + s);
        }

        static BoDataType DataType(string s)
        {
            BoDataType t;
            int n;
            if (int.TryParse(s, out n)) return (BoDataType)n;
            if (Enum.TryParse(s, true, out t)) return t;
            return BoDataType.dt_SHORT_TEXT;
        }
    }
}
