// Stand-in for SAP Business One's client / UI API (SAPbouiCOM): a form's items and the controls Item.Specific returns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace SAPbouiCOM
{
    public enum BoAutoManagedAttr { ama_Visible = 1, ama_Editable = 2 }
    public enum BoModeVisualBehavior { mvb_False = 0, mvb_True = 1, mvb_Default = 2 }

    public class Items : IEnumerable
    {
        readonly Form form;
        readonly List<Item> list = new List<Item>();
        internal Items(Form form) { this.form = form; }
        public int Count { get { return list.Count; } }

        public Item Add(string UniqueID, BoFormItemTypes Type)
        {
            if (Find(UniqueID) != null) throw new COMException("Item already exists: " + UniqueID);
            var item = new Item(form, UniqueID, Type);
            list.Add(item);
            return item;
        }

        /// <summary>By unique ID, or by 0-based index; throws when there is no such item.</summary>
        public Item Item(object Index)
        {
            var item = Index is string ? Find((string)Index) : UserDataSources.At(list, Convert.ToInt32(Index));
            if (item == null) throw new COMException("Item - The item does not exist: " + Index + " (form " + form.UniqueID + ")");
            return item;
        }

        internal Item Find(string uid) { return list.FirstOrDefault(i => i.UniqueID == uid); }
        internal List<Item> All { get { return list; } }
        public IEnumerator GetEnumerator() { return list.ToList().GetEnumerator(); }
    }

    /// <summary>
    /// Where a control keeps its value: an item's own value or its bound data source, or a matrix cell.
    /// </summary>
    internal sealed class Slot
    {
        public Func<string> Get;
        public Action<string> Set;
        public DataBind DataBind;
        public ValidValues ValidValues;
        public Item Item;       // the item (the matrix for a cell)
        public Column Column;   // for a cell
        public int Row;         // for a cell, 1-based
        public Func<string> ValOn, ValOff;
    }

    public class Item
    {
        string value = "";
        object specific;
        internal readonly DataBind Bind;
        internal readonly ValidValues ValidValues = new ValidValues();
        internal List<Item> Group;          // option buttons / folders grouped with GroupWith
        internal bool OwnSelected;          // option button / folder state when unbound
        internal string Caption = "";
        internal string ValOn = "Y", ValOff = "N";
        internal int Pane;
        internal string CflUid = "", CflAlias = "";

        internal Item(Form form, string uid, BoFormItemTypes type)
        {
            Form = form; UniqueID = uid; Type = type;
            Visible = true; Enabled = true; AffectsFormMode = true; Description = ""; LinkTo = "";
            Width = 80; Height = 14; BackColor = -1; ForeColor = -1;
            Bind = new DataBind(form);
            Group = new List<Item> { this };
            if (type == BoFormItemTypes.it_OPTION_BUTTON || type == BoFormItemTypes.it_FOLDER) { ValOn = "1"; ValOff = "0"; }
        }

        internal Form Form { get; private set; }
        public string UniqueID { get; private set; }
        public BoFormItemTypes Type { get; private set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public bool Visible { get; set; }
        public bool Enabled { get; set; }
        public bool AffectsFormMode { get; set; }
        public string Description { get; set; }
        public string LinkTo { get; set; }
        public int BackColor { get; set; }
        public int ForeColor { get; set; }
        public int FontSize { get; set; }
        public int TextStyle { get; set; }
        public bool RightJustified { get; set; }
        public bool DisplayDesc { get; set; }
        public int FromPane { get; set; }
        public int ToPane { get; set; }

        /// <summary>The control of the item's type; one object per item.</summary>
        public object Specific
        {
            get { return specific ?? (specific = Controls.Create(Type, ItemSlot(), this)); }
        }

        internal Slot ItemSlot()
        {
            return new Slot { Get = () => Value, Set = v => { if (v != Value) { Value = v; Touched(); } }, DataBind = Bind, ValidValues = ValidValues, Item = this, ValOn = () => ValOn, ValOff = () => ValOff };
        }

        /// <summary>The item's value: its bound data source's when it is bound.</summary>
        internal string Value
        {
            get { return Bind.DataBound ? Bind.Read() : value; }
            set { if (Bind.DataBound) Bind.Write(value ?? ""); else this.value = value ?? ""; }
        }

        /// <summary>A value changed on a form in OK mode (by the user or the code) puts it in UPDATE mode.</summary>
        internal void Touched()
        {
            if (AffectsFormMode && Form.Mode == BoFormMode.fm_OK_MODE) Form.Mode = BoFormMode.fm_UPDATE_MODE;
        }

        public void Click(BoCellClickType ClickType = BoCellClickType.ct_Regular) { UserActions.ClickItem(this, ClickType); }
        /// <summary>
        /// Update and Refresh do nothing in this stub, whereas SAP Business One redraws the item.
        /// </summary>
        public void Update() { }
        public void Refresh() { }
        /// <summary>
        /// Does nothing here, so an item keeps its own Visible and Enabled in every form mode,
        /// unlike SAP Business One, where this sets per form mode whether an item of an AutoManaged
        /// form is visible or editable.
        /// </summary>
        public void SetAutoManagedAttribute(BoAutoManagedAttr Attribute, int AutoManagedMode, BoModeVisualBehavior Value) { }
    }

    /// <summary>How an item or column is bound: to a user data source (TableName "") or to a DB data source field.</summary>
    public class DataBind
    {
        readonly Form form;
        internal DataBind(Form form) { this.form = form; TableName = ""; Alias = ""; }
        public bool DataBound { get; private set; }
        public string TableName { get; private set; }
        public string Alias { get; private set; }

        public void SetBound(bool Bound, string TableName = "", string Alias = "")
        {
            TableName = TableName ?? ""; Alias = Alias ?? "";
            if (Bound)
            {
                if (TableName.Length == 0) form.DataSources.UserDataSources.Item(Alias);
                else form.DataSources.DBDataSources.Item(TableName);
            }
            DataBound = Bound; this.TableName = TableName; this.Alias = Alias;
        }

        internal bool IsUser { get { return DataBound && TableName.Length == 0; } }
        internal bool IsDb { get { return DataBound && TableName.Length > 0; } }
        internal UserDataSource Uds { get { return form.DataSources.UserDataSources.Item(Alias); } }
        internal DBDataSource Dbds { get { return form.DataSources.DBDataSources.Item(TableName); } }

        internal string Read()
        {
            if (IsUser) return Uds.ValueEx;
            var ds = Dbds;
            return ds.Size == 0 ? "" : ds.GetValue(Alias, ds.Offset);
        }

        internal void Write(string v)
        {
            if (IsUser) { Uds.ValueEx = v; return; }
            var ds = Dbds;
            if (ds.Size == 0) ds.InsertRecord(0);
            ds.SetValue(Alias, ds.Offset, v);
        }
    }

    /// <summary>
    /// An item or a cell bound to a date (a DB date field or a dt_DATE user data source) holds yyyyMMdd and shows it
    /// (EditText.String, UserDataSource.Value) in the company's date template and separator.
    /// </summary>
    internal static class ShownDate
    {
        static bool IsDate(Slot s)
        {
            var b = s.DataBind;
            return b != null && (b.IsDb ? Db.FieldType(b.TableName, b.Alias) == BoFieldsType.ft_Date : b.IsUser && b.Uds.DataType == BoDataType.dt_DATE);
        }

        static string Pattern()
        {
            var r = Db.Select("SELECT \"DateFormat\", \"DateSep\" FROM \"OADM\"").FirstOrDefault();
            string sep = r == null ? "." : r["DateSep"];
            switch (r == null ? "1" : r["DateFormat"])
            {
                case "0": return "dd" + sep + "MM" + sep + "yy";
                case "2": return "MM" + sep + "dd" + sep + "yy";
                case "3": return "MM" + sep + "dd" + sep + "yyyy";
                case "4": return "yyyy" + sep + "MM" + sep + "dd";
                default: return "dd" + sep + "MM" + sep + "yyyy";
            }
        }

        internal static string Show(Slot s, string v) { return IsDate(s) ? Show(v) : v; }

        /// <summary>A yyyyMMdd date in the company's format (other text as it is).</summary>
        internal static string Show(string v)
        {
            DateTime d;
            return DateTime.TryParseExact(v ?? "", "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d.ToString(Pattern(), CultureInfo.InvariantCulture) : v;
        }

        /// <summary>A date typed in the company's format as yyyyMMdd (other text as it is).</summary>
        internal static string FromShown(string v)
        {
            DateTime d;
            return DateTime.TryParseExact(v ?? "", Pattern(), CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d.ToString("yyyyMMdd") : v;
        }

        internal static string Typed(Slot s, string v) { return IsDate(s) ? FromShown(v) : v; }
    }

    internal static class Controls
    {
        internal static object Create(BoFormItemTypes type, Slot s, Item item)
        {
            switch (type)
            {
                case BoFormItemTypes.it_EDIT:
                case BoFormItemTypes.it_EXTEDIT: return new EditText(s);
                case BoFormItemTypes.it_COMBO_BOX:
                case BoFormItemTypes.it_PANE_COMBO_BOX:
                case BoFormItemTypes.it_BUTTON_COMBO: return new ComboBox(s);
                case BoFormItemTypes.it_CHECK_BOX: return new CheckBox(s);
                case BoFormItemTypes.it_OPTION_BUTTON: return new OptionBtn(s);
                case BoFormItemTypes.it_BUTTON: return new Button(s);
                case BoFormItemTypes.it_STATIC: return new StaticText(s);
                case BoFormItemTypes.it_FOLDER: return new Folder(s);
                case BoFormItemTypes.it_LINKED_BUTTON: return new LinkedButton(s);
                case BoFormItemTypes.it_PICTURE: return new PictureBox(s);
                case BoFormItemTypes.it_MATRIX: return item != null ? item.Form.MatrixOf(item) : null;
                default: return new PlainItem();
            }
        }
    }

    public class EditText
    {
        internal readonly Slot S;
        internal EditText(Slot s) { S = s; }
        public string Value { get { return S.Get(); } set { Put(value); } }
        /// <summary>The value as SAP shows it: a date's yyyyMMdd in the company's date format (and typed back).</summary>
        public string String { get { return ShownDate.Show(S, S.Get()); } set { Put(ShownDate.Typed(S, value)); } }

        /// <summary>A value set from code raises VALIDATE (changed), as the user's does, when it changes the value.</summary>
        void Put(string v)
        {
            bool changed = (v ?? "") != S.Get();
            S.Set(v);
            var f = S.Item == null ? null : S.Item.Form;
            if (changed && f != null && f.App.Forms.All.Contains(f)) UserActions.Raise(f, BoEventTypes.et_VALIDATE, S.Item.UniqueID, S.Column == null ? "" : S.Column.UniqueID, S.Row, null, true);
        }
        public DataBind DataBind { get { return S.DataBind; } }
        public string ChooseFromListUID
        {
            get { return S.Column != null ? S.Column.ChooseFromListUID : S.Item.CflUid; }
            set { if (S.Column != null) S.Column.ChooseFromListUID = value; else S.Item.CflUid = value ?? ""; }
        }
        public string ChooseFromListAlias
        {
            get { return S.Column != null ? S.Column.ChooseFromListAlias : S.Item.CflAlias; }
            set { if (S.Column != null) S.Column.ChooseFromListAlias = value; else S.Item.CflAlias = value ?? ""; }
        }
        /// <summary>
        /// Reading Active always gives false here, whereas SAP Business One tells whether the edit
        /// text has the focus. Setting it to true only records the item as the form's ActiveItem,
        /// and for a matrix cell setting it does nothing.
        /// </summary>
        public bool Active { get { return false; } set { if (value && S.Column == null) S.Item.Form.ActiveItem = S.Item.UniqueID; } }
        public Item Item { get { return S.Item; } }
    }

    public class ComboBox
    {
        internal readonly Slot S;
        internal ComboBox(Slot s) { S = s; }
        public ValidValues ValidValues { get { return S.ValidValues; } }
        public string Value { get { return S.Get(); } }
        public ValidValue Selected { get { return S.ValidValues.Find(S.Get()); } }
        public BoExpandType ExpandType { get; set; }
        public DataBind DataBind { get { return S.DataBind; } }
        /// <summary>
        /// Always false, and setting it does nothing, unlike SAP Business One, where it reports
        /// whether the combo box has the focus and can move the focus to it.
        /// </summary>
        public bool Active { get { return false; } set { } }
        public Item Item { get { return S.Item; } }

        /// <summary>A selection from code raises COMBO_SELECT, as the user's does, when it changes the value.</summary>
        public void Select(object Index, BoSearchKey SearchKey = BoSearchKey.psk_Index)
        {
            string v = S.ValidValues.Lookup(Index, SearchKey).Value;
            if (v == S.Get()) return;
            var f = S.Item == null ? null : S.Item.Form;
            if (f == null || !f.App.Forms.All.Contains(f)) { S.Set(v); return; }
            UserActions.Raise(f, BoEventTypes.et_COMBO_SELECT, S.Item.UniqueID, S.Column == null ? "" : S.Column.UniqueID, S.Row, () => S.Set(v), true);
        }

        public void SelectExclusive(object Index, BoSearchKey SearchKey = BoSearchKey.psk_Index) { Select(Index, SearchKey); }
    }

    public class CheckBox
    {
        internal readonly Slot S;
        internal CheckBox(Slot s) { S = s; }
        public bool Checked { get { return S.Get() == S.ValOn(); } set { S.Set(value ? S.ValOn() : S.ValOff()); } }
        public string Caption { get { return S.Item.Caption; } set { S.Item.Caption = value ?? ""; } }
        public string ValOn { get { return S.ValOn(); } set { if (S.Column != null) S.Column.ValOn = value; else S.Item.ValOn = value; } }
        public string ValOff { get { return S.ValOff(); } set { if (S.Column != null) S.Column.ValOff = value; else S.Item.ValOff = value; } }
        public DataBind DataBind { get { return S.DataBind; } }
        public Item Item { get { return S.Item; } }
    }

    /// <summary>Option buttons (and folders) grouped with GroupWith: selecting one deselects the others.</summary>
    public class OptionBtn
    {
        internal readonly Slot S;
        internal OptionBtn(Slot s) { S = s; }
        public bool Selected { get { return Grouped.IsSelected(S.Item); } set { Grouped.SetSelected(S.Item, value); } }
        public string Caption { get { return S.Item.Caption; } set { S.Item.Caption = value ?? ""; } }
        public string ValOn { get { return S.Item.ValOn; } set { S.Item.ValOn = value; } }
        public string ValOff { get { return S.Item.ValOff; } set { S.Item.ValOff = value; } }
        public DataBind DataBind { get { return S.DataBind; } }
        public void GroupWith(string ItemUID) { Grouped.Join(S.Item, S.Item.Form.Items.Item(ItemUID)); }
        public Item Item { get { return S.Item; } }
    }

    public class Folder
    {
        internal readonly Slot S;
        internal Folder(Slot s) { S = s; }
        public string Caption { get { return S.Item.Caption; } set { S.Item.Caption = value ?? ""; } }
        public bool Selected { get { return Grouped.IsSelected(S.Item); } }
        public int Pane { get { return S.Item.Pane; } set { S.Item.Pane = value; } }
        public string ValOn { get { return S.Item.ValOn; } set { S.Item.ValOn = value; } }
        public string ValOff { get { return S.Item.ValOff; } set { S.Item.ValOff = value; } }
        public DataBind DataBind { get { return S.DataBind; } }
        public void GroupWith(string ItemUID) { Grouped.Join(S.Item, S.Item.Form.Items.Item(ItemUID)); }
        /// <summary>Selects the folder (by code: no events) and shows its pane.</summary>
        public void Select()
        {
            Grouped.SetSelected(S.Item, true);
            if (S.Item.Pane > 0) S.Item.Form.PaneLevel = S.Item.Pane;
        }
        public Item Item { get { return S.Item; } }
    }

    internal static class Grouped
    {
        internal static bool IsSelected(Item i)
        {
            return i.Bind.DataBound ? i.Value == i.ValOn : i.OwnSelected;
        }

        internal static void SetSelected(Item i, bool on)
        {
            if (i.Bind.DataBound) { if (on) i.Value = i.ValOn; else if (i.Value == i.ValOn) i.Value = i.ValOff; }
            if (on && !IsSelected(i)) i.Touched();
            if (on) foreach (var o in i.Group) o.OwnSelected = false;
            i.OwnSelected = on;
        }

        internal static void Join(Item a, Item b)
        {
            if (a.Group == b.Group) return;
            var g = a.Group.Union(b.Group).ToList();
            foreach (var x in g) x.Group = g;
        }
    }

    public class Button
    {
        internal readonly Slot S;
        internal Button(Slot s) { S = s; }
        public string Caption { get { return S.Item.Caption; } set { S.Item.Caption = value ?? ""; } }
        public Item Item { get { return S.Item; } }
    }

    public class StaticText
    {
        internal readonly Slot S;
        internal StaticText(Slot s) { S = s; }
        public string Caption { get { return S.Item.Caption; } set { S.Item.Caption = value ?? ""; } }
        public Item Item { get { return S.Item; } }
    }

    public class LinkedButton
    {
        internal LinkedButton(Slot s) { LinkedObject = BoLinkedObject.lf_None; LinkedObjectType = ""; }
        public BoLinkedObject LinkedObject { get; set; }
        public string LinkedObjectType { get; set; }
    }

    public class PictureBox
    {
        internal PictureBox(Slot s) { Picture = ""; }
        public string Picture { get; set; }
    }

    /// <summary>What Specific returns for items without a control of their own (rectangles and the like).</summary>
    internal sealed class PlainItem
    {
    }

    public class ValidValues : IEnumerable
    {
        readonly List<ValidValue> list = new List<ValidValue>();
        internal ValidValues() { }
        public int Count { get { return list.Count; } }

        public ValidValue Add(string Value, string Description)
        {
            if (Find(Value) != null) throw new COMException("Valid value already exists: " + Value);
            var v = new ValidValue(Value ?? "", Description ?? "");
            list.Add(v);
            return v;
        }

        public ValidValue Item(object Index) { return Lookup(Index, Index is string ? BoSearchKey.psk_ByValue : BoSearchKey.psk_Index); }
        public void Remove(object Index, BoSearchKey SearchKey = BoSearchKey.psk_Index) { list.Remove(Lookup(Index, SearchKey)); }

        /// <summary>Loads the document series of an object type (table NNM1) as value = series, description = name.</summary>
        public void LoadSeries(string ObjectType, BoSeriesMode Mode)
        {
            // Mode is ignored, so every series of the object type is loaded, whereas SAP Business
            // One loads the series that suit adding or viewing as Mode asks.
            foreach (var r in Db.Select("SELECT \"Series\", \"SeriesName\" FROM \"NNM1\" WHERE \"ObjectCode\" = '" + (ObjectType ?? "").Replace("'", "''") + "'"))
                if (Find(r["Series"]) == null) list.Add(new ValidValue(r["Series"], r["SeriesName"]));
        }

        internal ValidValue Find(string value) { return list.FirstOrDefault(v => v.Value == value); }

        internal ValidValue Lookup(object index, BoSearchKey key)
        {
            ValidValue v;
            if (key == BoSearchKey.psk_Index) v = UserDataSources.At(list, Convert.ToInt32(index));
            else if (key == BoSearchKey.psk_ByDescription) v = list.FirstOrDefault(x => x.Description == Convert.ToString(index));
            else v = Find(Convert.ToString(index));
            if (v == null) throw new COMException("Valid value not found: " + index);
            return v;
        }

        internal void Clear() { list.Clear(); }
        public IEnumerator GetEnumerator() { return list.ToList().GetEnumerator(); }
    }

    public class ValidValue
    {
        internal ValidValue(string value, string description) { Value = value; Description = description; }
        public string Value { get; private set; }
        public string Description { get; private set; }
    }
}
