// Stand-in for SAP Business One's client / UI API (SAPbouiCOM): what the user does in the client (menus, typing,
// clicking, closing, answering message boxes) and the events SAP raises for it. Stand-in only: the console and
// tests drive the client through this class.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace SAPbouiCOM
{
    /// <summary>
    /// Stand-in only: the user's actions on the client, as the console takes them (menu, form, set, cell, click,
    /// dblclick, rightclick, link, show, answer, dialog, language, company). Each raises the events SAP raises, to the handlers the add-on registered: BeforeAction true,
    /// then, if no handler cleared BubbleEvent, SAP's own action and BeforeAction false with ActionSuccess true.
    /// </summary>
    public static class UserActions
    {
        static Application App
        {
            get { if (Client.App == null) throw new COMException("The SAP Business One client is not running"); return Client.App; }
        }

        static Form Active { get { return App.Forms.ActiveForm; } }

        /// <summary>Every line the client printed ([msgbox], [status], [form], [menu], [error], [show]).</summary>
        public static List<string> Log { get { return Client.Log; } }

        /// <summary>The last exception an add-on's event handler threw (SAP swallows them), or null.</summary>
        public static string LastError { get { return Client.LastError; } }

        /// <summary>Clicks a menu entry.</summary>
        public static void Menu(string menuUid) { App.ActivateMenuItem(menuUid); }

        /// <summary>Brings an open form to the front (it becomes the active form).</summary>
        public static void Form(string formUid)
        {
            App.Forms.Item(formUid).Select();
        }

        /// <summary>Types a value into an item of the active form (a combo box: picks the value; check box / option: sets it).</summary>
        public static void Set(string itemUid, string value) { SetItem(Active.Items.Item(itemUid), value ?? ""); }

        /// <summary>Types a value into a matrix cell of the active form (row 1-based).</summary>
        public static void Cell(string matrixUid, string colUid, int row, string value)
        {
            var item = Active.Items.Item(matrixUid);
            var m = (Matrix)item.Specific;
            SetCell(m.Columns.Item(colUid), row, value ?? "");
        }

        /// <summary>Clicks an item of the active form.</summary>
        public static void Click(string itemUid) { ClickItem(Active.Items.Item(itemUid), BoCellClickType.ct_Regular); }

        /// <summary>Clicks a matrix cell of the active form (row 1-based).</summary>
        public static void Click(string itemUid, int row, string colUid)
        {
            var m = (Matrix)Active.Items.Item(itemUid).Specific;
            ClickCell(m.Columns.Item(colUid), row, BoCellClickType.ct_Regular, BoModifiersEnum.mt_None);
        }

        /// <summary>Double-clicks an item, or a matrix cell, of the active form.</summary>
        public static void DoubleClick(string itemUid, int row = 0, string colUid = null)
        {
            var item = Active.Items.Item(itemUid);
            if (row > 0 && colUid != null) ClickCell(((Matrix)item.Specific).Columns.Item(colUid), row, BoCellClickType.ct_Double, BoModifiersEnum.mt_None);
            else ClickItem(item, BoCellClickType.ct_Double);
        }

        /// <summary>
        /// Right-clicks an item, or a matrix cell, of the active form (SAP's RightClickEvent, before and after); menuUid:
        /// the entry the user picks from the context menu, between the two.
        /// </summary>
        public static void RightClick(string itemUid, int row = 0, string colUid = null, string menuUid = null)
        {
            var f = Active;
            var item = f.Items.Item(itemUid);
            if (row > 0 && colUid != null) ((Matrix)item.Specific).Row(row);
            Func<bool, ContextMenuInfo> info = before => new ContextMenuInfo
            {
                FormUID = f.UniqueID, ItemUID = item.UniqueID, ColUID = colUid ?? "", Row = row,
                EventType = BoEventTypes.et_RIGHT_CLICK, BeforeAction = before, ActionSuccess = !before
            };
            if (!f.App.FireRightClickEvent(info(true))) return;
            if (menuUid != null) f.App.ActivateMenuItem(menuUid);
            f.App.FireRightClickEvent(info(false));
        }

        /// <summary>Presses the link arrow of an item (its linked button), or of a matrix cell (MATRIX_LINK_PRESSED).</summary>
        public static void Link(string itemUid, int row = 0, string colUid = null)
        {
            var item = Active.Items.Item(itemUid);
            if (row > 0 && colUid != null) { ClickCell(((Matrix)item.Specific).Columns.Item(colUid), row, BoCellClickType.ct_Linked, BoModifiersEnum.mt_None); return; }
            var arrow = item.Type == BoFormItemTypes.it_LINKED_BUTTON ? item : Active.Items.All.FirstOrDefault(i => i.Type == BoFormItemTypes.it_LINKED_BUTTON && i.LinkTo == itemUid);
            if (arrow == null) throw new COMException("Item - No link arrow: " + itemUid);
            ClickItem(arrow, BoCellClickType.ct_Regular);
        }

        /// <summary>Waits until the work the user's actions set off on the add-on's own threads has finished (as each console line does).</summary>
        public static void Wait() { AddOnThreads.WaitAll(); }

        /// <summary>The answer (button number) the next message box gets.</summary>
        public static void Answer(int button) { lock (Client.Answers) Client.Answers.Enqueue(button); }

        /// <summary>The path the next file, folder or printer dialog of the add-on is answered with (OK).</summary>
        public static void Dialog(string path) { lock (Client.Dialogs) Client.Dialogs.Enqueue(path); }

        /// <summary>The user switches the client's language: the application's language-changed event.</summary>
        public static void Language(int language)
        {
            App.Language = (BoLanguages)language;
            App.FireAppEvent(BoAppEventTypes.aet_LanguageChanged);
        }

        /// <summary>The user changes the company: the application's company-changed event.</summary>
        public static void Company() { App.FireAppEvent(BoAppEventTypes.aet_CompanyChanged); }

        /// <summary>
        /// Keys the add-on sends to the client (Application.SendKeys): characters type into the focused item or matrix
        /// cell; {TAB} (also ^{TAB}) leaves it, as a user's Tab (choose-from-list, VALIDATE, LOST_FOCUS); a shortcut of SAP's system
        /// forms (SystemForms.Shortcut) does what SAP does; other keys do nothing.
        /// </summary>
        internal static void SendKeys(Application app, string keys)
        {
            var f = app.Forms.Active;
            if (f != null && SystemForms.Shortcut(f, keys)) return;
            var item = f == null ? null : f.Items.Find(f.ActiveItem);
            if (item == null) return;
            string text = System.Text.RegularExpressions.Regex.Replace(keys, @"[\^%+]*(\{[^}]*\}|[\^%+].)", "");
            bool tab = keys.IndexOf("{TAB}", StringComparison.OrdinalIgnoreCase) >= 0;
            if (item.Type == BoFormItemTypes.it_MATRIX)
            {
                var m = (Matrix)item.Specific;
                var at = m.GetCellFocus();
                if (at == null) return;
                var c = m.Columns.All[at.ColumnIndex];
                if (text.Length > 0) { m.SetCell(c, at.rowIndex, text); Changed(item); }
                if (tab) Leave(f, item.UniqueID, c.UniqueID, at.rowIndex, c.ChooseFromListUID, c.ChooseFromListAlias, m.GetCell(c, at.rowIndex));
            }
            else
            {
                if (text.Length > 0) { item.Value = text; Changed(item); }
                if (tab) Leave(f, item.UniqueID, "", 0, item.CflUid, item.CflAlias, item.Value);
            }
        }

        /// <summary>The user leaves an edited field: its choose-from-list for the typed value, VALIDATE, then LOST_FOCUS.</summary>
        static void Leave(Form f, string item, string col, int row, string cfl, string alias, string value)
        {
            if (cfl.Length > 0) ChooseFromList(f, item, col, row, cfl, alias, value);
            if (Raise(f, BoEventTypes.et_VALIDATE, item, col, row, null, true))
                RaiseAfter(f, BoEventTypes.et_LOST_FOCUS, item, col, row);
        }

        /// <summary>The active form: its uid, type, title and mode, then each item's uid, type and value (matrices: their rows and focused cell).</summary>
        public static string Show()
        {
            var f = Active;
            var lines = new List<string> { "form " + f.UniqueID + " (" + f.TypeEx + ") " + f.Title + " mode=" + f.Mode.ToString().Replace("fm_", "").Replace("_MODE", "") };
            foreach (var i in f.Items.All)
            {
                string flags = (i.Enabled ? "" : " disabled") + (i.Visible ? "" : " hidden");
                lines.Add("item " + i.UniqueID + " " + i.Type.ToString().Replace("it_", "") + " " + Quote(Shown(i)) + flags);
                if (i.Type == BoFormItemTypes.it_MATRIX)
                {
                    var m = (Matrix)i.Specific;
                    lines.Add("  columns " + string.Join(" | ", m.Columns.All.Select(c => c.UniqueID + (c.TitleObject.Caption.Length > 0 ? " (" + c.TitleObject.Caption + ")" : ""))));
                    for (int r = 1; r <= m.RowCount; r++)
                        lines.Add("  row " + r + (m.IsRowSelected(r) ? "*" : "") + ": " + string.Join(" | ", m.Columns.All.Select(c => ShownDate.Show(c.CellSlot(r), m.GetCell(c, r)))));
                    var at = m.GetCellFocus();
                    if (at != null && at.ColumnIndex < m.Columns.Count) lines.Add("  focus row " + at.rowIndex + " column " + m.Columns.All[at.ColumnIndex].UniqueID);
                }
            }
            foreach (var l in lines) Client.Print("[show] " + l);
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>Runs one console line: menu, form, set, cell, click, dblclick, rightclick, link, show, answer, dialog, language, company.</summary>
        public static void Run(string line)
        {
            var t = Split(line);
            if (t.Count == 0) return;
            string cmd = t[0].ToLowerInvariant();
            Func<int, string> arg = i => i < t.Count ? t[i] : null;
            Func<int, string> rest = i => string.Join(" ", t.Skip(i));
            switch (cmd)
            {
                case "menu": Need(t, 2, line); Menu(t[1]); break;
                case "form": Need(t, 2, line); Form(t[1]); break;
                case "set": Need(t, 2, line); Set(t[1], rest(2)); break;
                case "cell": Need(t, 4, line); Cell(t[1], t[2], Int(t[3]), rest(4)); break;
                case "click":
                    Need(t, 2, line);
                    if (t.Count >= 4) Click(t[1], Int(t[2]), t[3]); else Click(t[1]);
                    break;
                case "dblclick":
                    Need(t, 2, line);
                    if (t.Count >= 4) DoubleClick(t[1], Int(t[2]), t[3]); else DoubleClick(t[1]);
                    break;
                case "rightclick":
                    Need(t, 2, line);
                    if (t.Count >= 4) RightClick(t[1], Int(t[2]), t[3], arg(4)); else RightClick(t[1], 0, null, arg(2));
                    break;
                case "link":
                    Need(t, 2, line);
                    if (t.Count >= 4) Link(t[1], Int(t[2]), t[3]); else Link(t[1]);
                    break;
                case "show": Show(); break;
                case "answer": Need(t, 2, line); Answer(Int(t[1])); break;
                case "dialog": Need(t, 2, line); Dialog(rest(1)); break;
                case "language": Need(t, 2, line); Language(Int(t[1])); break;
                case "company": Company(); break;
                default: throw new ArgumentException("unknown command: " + line);
            }
        }

        // ---- the actions and their events ------------------------------------------------------------------

        internal static void ActivateMenu(Application app, string uid)
        {
            var m = app.MenuIndex(uid);
            if (m == null && !SystemForms.IsSystemMenu(uid)) throw new COMException("Menu - Not found: " + uid);
            if (!app.FireMenuEvent(new MenuEvent { MenuUID = uid, BeforeAction = true })) return;
            SystemForms.MenuAction(app, uid);
            app.FireMenuEvent(new MenuEvent { MenuUID = uid, BeforeAction = false });
        }

        internal static void CloseForm(Form f)
        {
            var app = f.App;
            if (!app.Forms.All.Contains(f)) throw new COMException("Form - Invalid Form: " + f.UniqueID);
            if (!Raise(f, BoEventTypes.et_FORM_CLOSE, "", "", 0, null)) return;
            if (app.Forms.All.Contains(f)) app.Forms.Remove(f);
            if (f.Udf != null && app.Forms.All.Contains(f.Udf)) CloseForm(f.Udf);
        }

        internal static void ClickItem(Item item, BoCellClickType type)
        {
            var f = item.Form;
            if (!item.Visible || !item.Enabled) throw new COMException("Item - Can't click a disabled or hidden item: " + item.UniqueID);
            if (type == BoCellClickType.ct_Double) { Raise(f, BoEventTypes.et_DOUBLE_CLICK, item.UniqueID, "", 0, null); if (item.Type != BoFormItemTypes.it_BUTTON && item.Type != BoFormItemTypes.it_LINKED_BUTTON) return; }
            if (!Raise(f, BoEventTypes.et_CLICK, item.UniqueID, "", 0, () => f.ActiveItem = item.UniqueID)) return;
            switch (item.Type)
            {
                case BoFormItemTypes.it_BUTTON:
                    var mode = f.Mode;
                    bool saved = true;
                    // "1" in update mode: the form is in OK mode again when the after-event comes
                    if (Raise(f, BoEventTypes.et_ITEM_PRESSED, item.UniqueID, "", 0, () =>
                        {
                            saved = SaveDocument(f, item.UniqueID) && SystemForms.Press(f, item.UniqueID);
                            if (saved && item.UniqueID == "1" && f.Mode == BoFormMode.fm_UPDATE_MODE && !SystemForms.OwnButtons(f.TypeEx)) f.Mode = BoFormMode.fm_OK_MODE;
                        }, false, BoModifiersEnum.mt_None, () => saved) && saved && !SystemForms.OwnButtons(f.TypeEx))
                        StandardButton(f, item.UniqueID, mode);
                    break;
                case BoFormItemTypes.it_CHECK_BOX:
                    var cb = (CheckBox)item.Specific;
                    Raise(f, BoEventTypes.et_ITEM_PRESSED, item.UniqueID, "", 0, () => { cb.Checked = !cb.Checked; Changed(item); }, true);
                    break;
                case BoFormItemTypes.it_OPTION_BUTTON:
                    Raise(f, BoEventTypes.et_ITEM_PRESSED, item.UniqueID, "", 0, () => { Grouped.SetSelected(item, true); Changed(item); }, true);
                    break;
                case BoFormItemTypes.it_FOLDER:
                    Raise(f, BoEventTypes.et_ITEM_PRESSED, item.UniqueID, "", 0, () => ((Folder)item.Specific).Select());
                    break;
                case BoFormItemTypes.it_LINKED_BUTTON:
                    if (Raise(f, BoEventTypes.et_ITEM_PRESSED, item.UniqueID, "", 0, null))
                        SystemForms.OpenLinked(f.App, ((LinkedButton)item.Specific).LinkedObjectType, item.LinkTo.Length > 0 ? f.Items.Item(item.LinkTo).Value : "");
                    break;
            }
        }

        /// <summary>SAP's own reaction to its standard buttons: "2" (Cancel) closes; "1" closes in OK mode, confirms an update (the mode it was pressed in).</summary>
        static void StandardButton(Form f, string uid, BoFormMode mode)
        {
            if (!f.App.Forms.All.Contains(f)) return;
            if (uid == "2") CloseForm(f);
            else if (uid == "1" && mode == BoFormMode.fm_OK_MODE) CloseForm(f);
            else if (uid == "1" && mode == BoFormMode.fm_UPDATE_MODE) f.Mode = BoFormMode.fm_OK_MODE;
        }

        /// <summary>
        /// "1" on the form of a user-defined object (its ObjectType) or of a SAP system form: in find mode it loads the
        /// record typed; on a UDO's form or a system form with a saver, in add or update mode et_FORM_DATA_ADD/UPDATE
        /// before, the bound matrices flushed and the records written, after with the key; an added record leaves a
        /// fresh form in add mode. False: not saved.
        /// </summary>
        static bool SaveDocument(Form f, string uid)
        {
            bool add = f.Mode == BoFormMode.fm_ADD_MODE;
            if (uid != "1" || !(add || f.Mode == BoFormMode.fm_UPDATE_MODE || f.Mode == BoFormMode.fm_FIND_MODE)) return true;
            if (f.Mode == BoFormMode.fm_FIND_MODE) { var record = ObjectForms.Record(f); if (record != null) ObjectForms.Find(f, record); return true; }
            var saver = SystemForms.Saver(f.TypeEx);
            var udo = saver == null ? ObjectForms.Udo(f) : null;
            if (saver == null && udo == null) return true;
            var type = add ? BoEventTypes.et_FORM_DATA_ADD : BoEventTypes.et_FORM_DATA_UPDATE;
            if (!f.App.FireFormDataEvent(ObjectForms.Info(f, type, true, ""))) return false;
            var matrices = f.Items.All.Where(i => i.Type == BoFormItemTypes.it_MATRIX).Select(i => (Matrix)i.Specific).ToList();
            string key;
            try
            {
                matrices.ForEach(m => m.FlushToDataSource());
                key = saver != null ? saver(f) : ObjectForms.Save(f, udo, add);
            }
            catch (Exception e)
            {
                f.App.StatusBar.SetText(e.Message);
                var failed = ObjectForms.Info(f, type, false, "");
                failed.ActionSuccess = false;
                f.App.FireFormDataEvent(failed);
                return false;
            }
            var info = ObjectForms.Info(f, type, false, key);
            f.BusinessObject.Key = info.ObjectKey;
            f.App.FireFormDataEvent(info);
            if (!add) { f.Mode = BoFormMode.fm_OK_MODE; return true; }
            ObjectForms.Clear(f);
            SystemForms.Loaded(f);
            f.Mode = BoFormMode.fm_ADD_MODE;
            return true;
        }

        internal static void ClickCell(Column c, int row, BoCellClickType type, BoModifiersEnum mod)
        {
            var m = c.Matrix;
            var f = m.ItemOf.Form;
            m.Row(row);
            var et = type == BoCellClickType.ct_Double ? BoEventTypes.et_DOUBLE_CLICK : type == BoCellClickType.ct_Linked ? BoEventTypes.et_MATRIX_LINK_PRESSED : BoEventTypes.et_CLICK;
            bool ok = Raise(f, et, m.ItemOf.UniqueID, c.UniqueID, row, () =>
            {
                m.Focus(c, row);
                if (type == BoCellClickType.ct_Double) SystemForms.DoubleClicked(f, m.ItemOf.UniqueID, row);
                if (m.SelectionMode != BoMatrixSelect.ms_None)
                {
                    bool multi = (mod & (BoModifiersEnum.mt_CTRL | BoModifiersEnum.mt_SHIFT)) != 0 && m.SelectionMode == BoMatrixSelect.ms_Auto;
                    m.SelectRow(row, !(multi && m.IsRowSelected(row)), multi);
                }
            }, false, mod);
            var lb = c.ExtendedObject as LinkedButton;
            if (ok && type == BoCellClickType.ct_Linked && lb != null) SystemForms.OpenLinked(f.App, lb.LinkedObjectType, m.GetCell(c, row));
            if (!ok || type != BoCellClickType.ct_Regular) return;
            f.ActiveItem = m.ItemOf.UniqueID;
            // SAP raises ITEM_PRESSED after the click on any cell; a check box the user may edit toggles
            bool toggle = c.Type == BoFormItemTypes.it_CHECK_BOX && Editable(c, row);
            var cb = toggle ? (CheckBox)c.Cells.Item(row).Specific : null;
            Raise(f, BoEventTypes.et_ITEM_PRESSED, m.ItemOf.UniqueID, c.UniqueID, row, toggle ? () => { cb.Checked = !cb.Checked; Changed(m.ItemOf); } : (Action)null, toggle, mod);
        }

        static void SetItem(Item item, string value)
        {
            var f = item.Form;
            if (!item.Visible || !item.Enabled) throw new COMException("Item - Can't edit a disabled or hidden item: " + item.UniqueID);
            switch (item.Type)
            {
                case BoFormItemTypes.it_EDIT:
                case BoFormItemTypes.it_EXTEDIT:
                    f.ActiveItem = item.UniqueID;
                    RaiseAfter(f, BoEventTypes.et_GOT_FOCUS, item.UniqueID, "", 0);
                    item.Value = ShownDate.Typed(item.ItemSlot(), value);
                    Changed(item);
                    Leave(f, item.UniqueID, "", 0, item.CflUid, item.CflAlias, value);
                    break;
                case BoFormItemTypes.it_COMBO_BOX:
                case BoFormItemTypes.it_PANE_COMBO_BOX:
                    var vv = Pick(item.ValidValues, value);
                    Raise(f, BoEventTypes.et_COMBO_SELECT, item.UniqueID, "", 0, () => { item.Value = vv.Value; Changed(item); }, true);
                    break;
                case BoFormItemTypes.it_CHECK_BOX:
                    if (((CheckBox)item.Specific).Checked != On(value, item.ValOn)) ClickItem(item, BoCellClickType.ct_Regular);
                    break;
                case BoFormItemTypes.it_OPTION_BUTTON:
                    if (On(value, item.ValOn) && !Grouped.IsSelected(item)) ClickItem(item, BoCellClickType.ct_Regular);
                    break;
                default:
                    throw new COMException("Item - Can't type into a " + item.Type + " item: " + item.UniqueID);
            }
        }

        static void SetCell(Column c, int row, string value)
        {
            var m = c.Matrix;
            var f = m.ItemOf.Form;
            m.Row(row);
            if (!m.ItemOf.Enabled || !c.Visible || !Editable(c, row)) throw new COMException("Cell - Can't edit column " + c.UniqueID + " row " + row);
            m.Focus(c, row);
            switch (c.Type)
            {
                case BoFormItemTypes.it_EDIT:
                case BoFormItemTypes.it_EXTEDIT:
                case BoFormItemTypes.it_LINKED_BUTTON:
                    f.ActiveItem = m.ItemOf.UniqueID;
                    RaiseAfter(f, BoEventTypes.et_GOT_FOCUS, m.ItemOf.UniqueID, c.UniqueID, row);
                    m.SetCell(c, row, ShownDate.Typed(c.CellSlot(row), value));
                    Changed(m.ItemOf);
                    Leave(f, m.ItemOf.UniqueID, c.UniqueID, row, c.ChooseFromListUID, c.ChooseFromListAlias, value);
                    if (f.Type > 0 && c.Bind.IsDb && c.ChooseFromListUID.Length > 0 && string.Equals(SystemForms.ObjectTable(f.ChooseFromLists.Item(c.ChooseFromListUID)), c.Bind.TableName, StringComparison.OrdinalIgnoreCase)) EntryRow(m, c);
                    break;
                case BoFormItemTypes.it_COMBO_BOX:
                    var vv = Pick(c.ValidValues, value);
                    Raise(f, BoEventTypes.et_COMBO_SELECT, m.ItemOf.UniqueID, c.UniqueID, row, () => { m.SetCell(c, row, vv.Value); Changed(m.ItemOf); }, true);
                    break;
                case BoFormItemTypes.it_CHECK_BOX:
                    if (On(value, c.ValOn) != (m.GetCell(c, row) == c.ValOn)) ClickCell(c, row, BoCellClickType.ct_Regular, BoModifiersEnum.mt_None);
                    break;
                default:
                    throw new COMException("Cell - Can't type into a " + c.Type + " column: " + c.UniqueID);
            }
        }

        /// <summary>
        /// The user picks from a choose-from-list: et_CHOOSE_FROM_LIST before, then after with the object(s) of the
        /// list's type whose key (the alias) is the typed value ("abc*" = starting with); none found = cancelled.
        /// Where SAP shows the list in a form the add-on hooks, that form is open for the pick and closes after it.
        /// </summary>
        static void ChooseFromList(Form f, string itemUid, string colUid, int row, string cflUid, string alias, string value)
        {
            var cfl = f.ChooseFromLists.Item(cflUid);
            var before = CflEvent(f, itemUid, colUid, row, cflUid, true, null);
            if (!f.App.FireItemEvent(before)) return;
            var selected = value.Length == 0 ? null : SystemForms.ChooseFromListSelect(cfl, alias, value);
            var list = value.Length == 0 ? null : SystemForms.ChooseFromListForm(f.App, cfl);
            f.App.FireItemEvent(CflEvent(f, itemUid, colUid, row, cflUid, false, selected));
            if (list != null) CloseForm(list);
        }

        static ChooseFromListEvent CflEvent(Form f, string item, string col, int row, string cfl, bool before, DataTable selected)
        {
            var e = new ChooseFromListEvent { ChooseFromListUID = cfl, SelectedObjects = selected };
            Fill(e, f, BoEventTypes.et_CHOOSE_FROM_LIST, item, col, row, before, false, BoModifiersEnum.mt_None);
            e.ActionSuccess = !before;
            return e;
        }

        /// <summary>
        /// A value chosen in a SAP form's list of objects (a matrix column bound to the table its choose-from-list picks from):
        /// the data source holds the records of the matrix's values, and the matrix keeps an empty last row for the next entry.
        /// </summary>
        static void EntryRow(Matrix m, Column c)
        {
            var values = Enumerable.Range(1, m.RowCount).Select(r => m.GetCell(c, r)).Where(v => v.Length > 0).ToList();
            var cond = new Conditions();
            foreach (string v in values)
            {
                var k = cond.Add();
                k.Alias = c.Bind.Alias; k.Operation = BoConditionOperation.co_EQUAL; k.CondVal = v; k.Relationship = BoConditionRelationship.cr_OR;
            }
            c.Bind.Dbds.Query(cond);
            if (values.Count == 0) c.Bind.Dbds.Clear();
            if (m.GetCell(c, m.RowCount).Length > 0) m.AddRow();
        }

        /// <summary>Raises an item event before and, if it bubbles, runs SAP's action and raises it after.</summary>
        internal static bool Raise(Form f, BoEventTypes type, string item, string col, int row, Action action, bool changed = false, BoModifiersEnum mod = BoModifiersEnum.mt_None, Func<bool> success = null)
        {
            var app = f.App;
            var before = new ItemEvent();
            Fill(before, f, type, item, col, row, true, changed, mod);
            if (!app.FireItemEvent(before)) return false;
            if (action != null) action();
            var after = new ItemEvent();
            Fill(after, f, type, item, col, row, false, changed, mod);
            after.ActionSuccess = success == null || success();
            app.FireItemEvent(after);
            return true;
        }

        /// <summary>Raises an item event SAP sends after the fact only (focus, activation).</summary>
        internal static void RaiseAfter(Form f, BoEventTypes type, string item, string col, int row)
        {
            var e = new ItemEvent();
            Fill(e, f, type, item, col, row, false, false, BoModifiersEnum.mt_None);
            e.ActionSuccess = true;
            f.App.FireItemEvent(e);
        }

        static void Fill(ItemEvent e, Form f, BoEventTypes type, string item, string col, int row, bool before, bool changed, BoModifiersEnum mod)
        {
            e.FormUID = f.UniqueID; e.FormTypeEx = f.TypeEx; e.FormType = f.Type; e.FormTypeCount = f.TypeCount;
            e.FormMode = (int)f.Mode; e.ItemUID = item ?? ""; e.ColUID = col ?? ""; e.Row = row; e.EventType = type;
            e.BeforeAction = before; e.ItemChanged = changed; e.Modifiers = mod;
        }

        /// <summary>A user's change on a form in OK mode puts it in UPDATE mode.</summary>
        static void Changed(Item item) { item.Touched(); }

        static bool Editable(Column c, int row)
        {
            return c.Editable && c.Matrix.CommonSetting.GetCellEditable(row, c.Matrix.Columns.All.IndexOf(c));
        }

        static ValidValue Pick(ValidValues vv, string value)
        {
            foreach (ValidValue v in vv) if (v.Value == value) return v;
            foreach (ValidValue v in vv) if (v.Description == value) return v;
            throw new COMException("ComboBox - No such value: " + value);
        }

        static bool On(string value, string valOn)
        {
            var v = (value ?? "").Trim().ToLowerInvariant();
            return v == (valOn ?? "").ToLowerInvariant() || v == "y" || v == "1" || v == "true" || v == "on" || v == "yes";
        }

        static string Shown(Item i)
        {
            switch (i.Type)
            {
                case BoFormItemTypes.it_EDIT:
                case BoFormItemTypes.it_EXTEDIT: return ShownDate.Show(i.ItemSlot(), i.Value);
                case BoFormItemTypes.it_COMBO_BOX:
                case BoFormItemTypes.it_PANE_COMBO_BOX:
                    var s = i.ValidValues.Find(i.Value);
                    return s == null ? i.Value : s.Value + " - " + s.Description;
                case BoFormItemTypes.it_CHECK_BOX: return (((CheckBox)i.Specific).Checked ? "[x] " : "[ ] ") + i.Caption;
                case BoFormItemTypes.it_OPTION_BUTTON: return (Grouped.IsSelected(i) ? "(o) " : "( ) ") + i.Caption;
                case BoFormItemTypes.it_FOLDER: return (Grouped.IsSelected(i) ? "[" + i.Caption + "]" : i.Caption);
                case BoFormItemTypes.it_MATRIX: return ((Matrix)i.Specific).RowCount + " rows";
                default: return i.Caption;
            }
        }

        static string Quote(string s) { return "\"" + (s ?? "") + "\""; }

        static void Need(List<string> t, int n, string line) { if (t.Count < n) throw new ArgumentException("missing arguments: " + line); }

        static int Int(string s)
        {
            int n;
            if (!int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) throw new ArgumentException("not a number: " + s);
            return n;
        }

        /// <summary>Splits a line on blanks; "double quotes" keep blanks in one word.</summary>
        static List<string> Split(string line)
        {
            var words = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char ch in line.Trim())
            {
                if (ch == '"') { quoted = !quoted; any = true; }
                else if (char.IsWhiteSpace(ch) && !quoted) { if (any) words.Add(sb.ToString()); sb.Clear(); any = false; }
                else { sb.Append(ch); any = true; }
            }
            if (any) words.Add(sb.ToString());
            return words;
        }
    }
}
