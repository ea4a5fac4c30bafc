// Stand-in for SAP Business One's client / UI API (SAPbouiCOM): the open forms and a form's parts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace SAPbouiCOM
{
    /// <summary>The forms open in the client, in the order they were opened.</summary>
    public class Forms : IEnumerable
    {
        readonly Application app;
        internal readonly List<Form> All = new List<Form>();
        internal Form Active;
        readonly List<Form> activated = new List<Form>();

        /// <summary>The form that was active last before, of those still open and shown (as SAP returns to the form below).</summary>
        internal Form Previous { get { return activated.LastOrDefault(x => x != Active && x.Visible) ?? All.LastOrDefault(x => x != Active && x.Visible); } }

        internal Forms(Application app) { this.app = app; }
        public int Count { get { return All.Count; } }

        /// <summary>By unique ID (or 0-based index); throws when no such form is open.</summary>
        public Form Item(object Index)
        {
            var f = Index is string ? Find((string)Index) : UserDataSources.At(All, Convert.ToInt32(Index));
            if (f == null) throw new COMException("Form - Invalid Form: " + Index);
            return f;
        }

        public Form ActiveForm
        {
            get { if (Active == null) throw new COMException("Form - No active form"); return Active; }
        }

        /// <summary>A form of a type; Count is the form's type count (1 = the first), 0 takes the first one.</summary>
        public Form GetFormByTypeAndCount(int Type, int Count) { return GetForm(Type.ToString(), Count); }

        public Form GetForm(object Type, int Count)
        {
            string type = Convert.ToString(Type);
            var f = All.FirstOrDefault(x => x.TypeEx == type && (Count <= 0 || x.TypeCount == Count));
            if (f == null) throw new COMException("Form - Not found: type " + type + ", count " + Count);
            return f;
        }

        /// <summary>Creates a form from its creation parameters (and their XmlData, in the batch format).</summary>
        public Form AddEx(FormCreationParams creationPackage)
        {
            if (!string.IsNullOrEmpty(creationPackage.XmlData))
            {
                var forms = Batch.Load(app, creationPackage.XmlData);
                if (forms.Count > 0) return forms[0];
            }
            // Only UniqueID, FormType, ObjectType and XmlData are used here; BorderStyle and
            // Modality are ignored, so a form added this way is never modal, unlike SAP Business
            // One, where the creation parameters' modality opens a modal form.
            var f = Open(creationPackage.UniqueID, creationPackage.FormType, "", false);
            f.BusinessObject.Type = creationPackage.ObjectType ?? "";
            return f;
        }

        internal Form Find(string uid) { return All.FirstOrDefault(f => f.UniqueID == uid); }

        /// <summary>Opens a form (uid null: a new system uid "F_n").</summary>
        internal Form Open(string uid, string type, string title, bool visible)
        {
            if (string.IsNullOrEmpty(uid)) uid = "F_" + (++app.FormCounter);
            if (Find(uid) != null) throw new COMException("Form - Already exists [66000-11]: " + uid);
            int count = 1;
            while (All.Any(x => x.TypeEx == type && x.TypeCount == count)) count++;
            var f = new Form(app, uid, type ?? "", count) { Title = title ?? "" };
            All.Add(f);
            Client.Print("[form] opened " + uid + " (" + f.TypeEx + ") " + f.Title);
            f.Visible = visible;
            return f;
        }

        internal void Remove(Form f)
        {
            All.Remove(f);
            activated.Remove(f);
            Client.Print("[form] closed " + f.UniqueID);
            if (Active == f) { Active = null; Activate(Previous); }
        }

        /// <summary>Makes a form the active one; a change of the active form raises et_FORM_ACTIVATE for it.</summary>
        internal void Activate(Form f)
        {
            if (f == Active) return;
            Active = f;
            if (f == null) return;
            activated.Remove(f);
            activated.Add(f);
            UserActions.RaiseAfter(f, BoEventTypes.et_FORM_ACTIVATE, "", "", 0);
        }

        public IEnumerator GetEnumerator() { return All.ToList().GetEnumerator(); }
    }

    public class FormCreationParams
    {
        internal FormCreationParams() { UniqueID = ""; FormType = ""; XmlData = ""; ObjectType = ""; }
        public string UniqueID { get; set; }
        public string FormType { get; set; }
        public string XmlData { get; set; }
        public string ObjectType { get; set; }
        public BoFormBorderStyle BorderStyle { get; set; }
        public bool Modality { get; set; }
    }

    public class Form
    {
        readonly Application app;
        readonly Dictionary<Item, Matrix> matrices = new Dictionary<Item, Matrix>();
        bool visible;
        int freeze;

        internal Form(Application app, string uid, string type, int typeCount)
        {
            this.app = app;
            UniqueID = uid; TypeEx = type; TypeCount = typeCount;
            Items = new Items(this);
            DataSources = new DataSource(this);
            ChooseFromLists = new ChooseFromListCollection();
            DataBrowser = new DataBrowser();
            Settings = new FormSettings();
            BusinessObject = new BusinessObject();
            Mode = BoFormMode.fm_OK_MODE;
            Width = 400; Height = 300; ClientWidth = 392; ClientHeight = 270;
            SupportedModes = 15; DefButton = ""; ActiveItem = "";
        }

        internal Application App { get { return app; } }
        public string UniqueID { get; private set; }
        public string TypeEx { get; private set; }
        public int Type { get { int t; return int.TryParse(TypeEx, out t) ? t : 0; } }
        public int TypeCount { get; private set; }
        public string Title { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int ClientWidth { get; set; }
        public int ClientHeight { get; set; }
        /// <summary>The form's mode: going into find mode clears the form of a record (a user-defined object's, a system form's object).</summary>
        public BoFormMode Mode
        {
            get { return mode; }
            set { if (value == BoFormMode.fm_FIND_MODE && mode != value && ObjectForms.Record(this) != null) ObjectForms.Clear(this); mode = value; }
        }
        BoFormMode mode;
        public int SupportedModes { get; set; }
        public bool AutoManaged { get; set; }
        public bool Modal { get; internal set; }
        public int PaneLevel { get; set; }
        public string DefButton { get; set; }
        public string ActiveItem { get; set; }
        public BoFormStateEnum State { get; set; }
        /// <summary>The user-defined-fields form of a system form with a header table (opened on first use), "" if none.</summary>
        public string UDFFormUID
        {
            get
            {
                if (Type <= 0 || DataSources.DBDataSources.Count == 0) return "";
                if (Udf == null || !app.Forms.All.Contains(Udf)) Udf = SystemForms.UdfForm(this);
                return Udf == null ? "" : Udf.UniqueID;
            }
        }

        internal Form Udf;
        public Items Items { get; private set; }
        public DataSource DataSources { get; private set; }
        public ChooseFromListCollection ChooseFromLists { get; private set; }
        public DataBrowser DataBrowser { get; private set; }
        public FormSettings Settings { get; private set; }
        public BusinessObject BusinessObject { get; private set; }
        public bool Frozen { get { return freeze > 0; } }

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (!app.Forms.All.Contains(this)) return;
                if (value) app.Forms.Activate(this);
                else if (app.Forms.Active == this) app.Forms.Activate(app.Forms.Previous);
            }
        }

        /// <summary>Whether the form is the active one.</summary>
        public bool Selected { get { return app.Forms.Active == this; } }

        public void Select() { visible = true; app.Forms.Activate(this); }
        /// <summary>
        /// Does nothing in this stub, whereas SAP Business One enables or disables the given menu
        /// entry for the form.
        /// </summary>
        public void EnableMenu(string MenuUID, bool EnableFlag) { }
        public void Freeze(bool newVal) { if (newVal) freeze++; else if (freeze > 0) freeze--; }
        /// <summary>
        /// Update and Refresh do nothing here; in SAP Business One they redraw the form on screen.
        /// </summary>
        public void Update() { }
        public void Refresh() { }
        public void Resize(int lWidth, int lHeight) { Width += lWidth; Height += lHeight; ClientWidth += lWidth; ClientHeight += lHeight; }

        /// <summary>Closes the form: et_FORM_CLOSE before (the handlers may refuse), then after, then the form is gone (once a menu another thread activated is done).</summary>
        public void Close() { lock (Client.Busy) UserActions.CloseForm(this); }

        internal Matrix MatrixOf(Item item)
        {
            Matrix m;
            if (!matrices.TryGetValue(item, out m)) matrices[item] = m = new Matrix(item);
            return m;
        }
    }

    public class FormSettings
    {
        internal FormSettings() { MatrixUID = ""; }
        public string MatrixUID { get; set; }
        public bool Enabled { get; set; }
        public bool EnableRowFormat { get; set; }
    }

    public class DataBrowser
    {
        internal DataBrowser() { BrowseBy = ""; }
        public string BrowseBy { get; set; }
    }

    /// <summary>The business object (UDO) behind a form.</summary>
    public class BusinessObject
    {
        internal BusinessObject() { Type = ""; Key = ""; }
        public string Type { get; internal set; }
        public string Key { get; internal set; }

        /// <summary>The next document number of a series: its NextNumber in NNM1 (1 when the series is unknown).</summary>
        public int GetNextSerialNumber(string Series, string UDOObjectType = "")
        {
            // UDOObjectType is ignored, so only the series chooses the NNM1 row, whereas SAP
            // Business One takes the object type into account when numbering a user-defined
            // object's documents.
            var rows = Db.Select("SELECT \"NextNumber\" FROM \"NNM1\" WHERE \"Series\" = '" + (Series ?? "").Replace("'", "''") + "'");
            int n;
            return rows.Count > 0 && int.TryParse(rows[0]["NextNumber"], out n) ? n : 1;
        }
    }

    public class ChooseFromListCollection : IEnumerable
    {
        readonly List<ChooseFromList> list = new List<ChooseFromList>();
        internal ChooseFromListCollection() { }
        public int Count { get { return list.Count; } }

        public ChooseFromList Add(ChooseFromListCreationParams CreationPackage)
        {
            if (list.Any(x => x.UniqueID == CreationPackage.UniqueID)) throw new COMException("Choose from list already exists: " + CreationPackage.UniqueID);
            var c = new ChooseFromList(CreationPackage.UniqueID, CreationPackage.ObjectType, CreationPackage.MultiSelection);
            list.Add(c);
            return c;
        }

        public ChooseFromList Item(object Index)
        {
            var c = Index is string ? list.FirstOrDefault(x => x.UniqueID == (string)Index) : UserDataSources.At(list, Convert.ToInt32(Index));
            if (c == null) throw new COMException("Choose from list not found: " + Index);
            return c;
        }

        public IEnumerator GetEnumerator() { return list.ToList().GetEnumerator(); }
    }

    public class ChooseFromList
    {
        Conditions conditions = new Conditions();
        internal ChooseFromList(string uid, string objectType, bool multi) { UniqueID = uid; ObjectType = objectType ?? ""; MultiSelection = multi; }
        public string UniqueID { get; private set; }
        public string ObjectType { get; private set; }
        public bool MultiSelection { get; private set; }
        public Conditions GetConditions() { return conditions.Copy(); }
        public void SetConditions(Conditions Conditions) { conditions = Conditions == null ? new Conditions() : Conditions.Copy(); }
        internal Conditions Current { get { return conditions; } }
    }

    public class ChooseFromListCreationParams
    {
        internal ChooseFromListCreationParams() { UniqueID = ""; ObjectType = ""; }
        public bool MultiSelection { get; set; }
        public string ObjectType { get; set; }
        public string UniqueID { get; set; }
    }
}
