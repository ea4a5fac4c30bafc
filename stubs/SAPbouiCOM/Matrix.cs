// Stand-in for SAP Business One's client / UI API (SAPbouiCOM): matrices, their columns, cells and row data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace SAPbouiCOM
{
    /// <summary>
    /// A matrix: rows 1..RowCount of cell values keyed by column; columns bound to user data sources exchange
    /// values with them through GetLineData/SetLineData/AddRow, columns bound to a DB data source through
    /// LoadFromDataSource/FlushToDataSource.
    /// </summary>
    public class Matrix
    {
        internal readonly Item ItemOf;
        internal readonly List<Dictionary<string, string>> Rows = new List<Dictionary<string, string>>();
        readonly List<int> selected = new List<int>();
        CellPosition focus;
        bool entryRow;

        internal Matrix(Item item)
        {
            ItemOf = item;
            Columns = new Columns(this);
            CommonSetting = new CommonSetting();
            SelectionMode = BoMatrixSelect.ms_None;
        }

        public Columns Columns { get; private set; }
        public CommonSetting CommonSetting { get; private set; }
        public BoMatrixSelect SelectionMode { get; set; }
        public int RowCount { get { return Rows.Count; } }
        public Item Item { get { return ItemOf; } }

        /// <summary>
        /// SAP's line matrix of a system form (the journal entry's lines, the form file's entryrow="1"): an empty row
        /// always stands at its end, and a value typed into that row adds the next.
        /// </summary>
        internal bool EntryRow
        {
            get { return entryRow; }
            set { entryRow = value; if (value && Rows.Count == 0) Rows.Add(NewRowFromSources()); }
        }

        internal Dictionary<string, string> Row(int row)
        {
            if (row < 1 || row > Rows.Count) throw new COMException("Row - Invalid row: " + row + " (matrix " + ItemOf.UniqueID + ")");
            return Rows[row - 1];
        }

        internal string GetCell(Column c, int row) { string v; return Row(row).TryGetValue(c.UniqueID, out v) ? v : ""; }
        internal void SetCell(Column c, int row, string v)
        {
            Row(row)[c.UniqueID] = v ?? "";
            if (entryRow && row == Rows.Count && !string.IsNullOrEmpty(v)) Rows.Add(NewRowFromSources());
            SystemForms.LineEdited(ItemOf.Form);
        }

        Dictionary<string, string> NewRowFromSources()
        {
            var r = new Dictionary<string, string>();
            foreach (var c in Columns.All) r[c.UniqueID] = c.Bind.IsUser ? c.Bind.Uds.ValueEx : "";
            return r;
        }

        /// <summary>Adds rows holding the bound user data sources' values; Position -1 appends, otherwise after that row.</summary>
        public void AddRow(int RowCount = 1, int Position = -1)
        {
            int at = Position < 0 || Position > Rows.Count ? Rows.Count : Position;
            for (int i = 0; i < RowCount; i++) Rows.Insert(at + i, NewRowFromSources());
            ShiftSelection(at + 1, RowCount);
        }

        public void DeleteRow(int RowNumber)
        {
            Row(RowNumber);
            Rows.RemoveAt(RowNumber - 1);
            selected.Remove(RowNumber);
            ShiftSelection(RowNumber + 1, -1);
        }

        void ShiftSelection(int fromRow, int by)
        {
            for (int i = 0; i < selected.Count; i++) if (selected[i] >= fromRow) selected[i] += by;
        }

        public void Clear()
        {
            Rows.Clear(); selected.Clear(); focus = null;
            if (entryRow) Rows.Add(NewRowFromSources());
        }

        public void GetLineData(int RowNumber)
        {
            var r = Row(RowNumber);
            foreach (var c in Columns.All.Where(x => x.Bind.DataBound))
            {
                string v; r.TryGetValue(c.UniqueID, out v);
                if (c.Bind.IsUser) c.Bind.Uds.ValueEx = v ?? "";
                else { var ds = c.Bind.Dbds; if (RowNumber - 1 < ds.Size) ds.SetValue(c.Bind.Alias, RowNumber - 1, v ?? ""); }
            }
        }

        /// <summary>The row from the data sources its columns are bound to; a changed value puts a form in OK mode into UPDATE mode.</summary>
        public void SetLineData(int RowNumber)
        {
            Row(RowNumber);
            foreach (var c in Columns.All.Where(x => x.Bind.DataBound))
            {
                if (c.Bind.IsUser) c.CellSlot(RowNumber).Set(c.Bind.Uds.ValueEx);
                else { var ds = c.Bind.Dbds; if (RowNumber - 1 < ds.Size) c.CellSlot(RowNumber).Set(ds.GetValue(c.Bind.Alias, RowNumber - 1)); }
            }
        }

        /// <summary>One row per record of the DB data source the columns are bound to.</summary>
        public void LoadFromDataSource()
        {
            var dbCols = Columns.All.Where(c => c.Bind.IsDb).ToList();
            if (dbCols.Count == 0) return;
            int size = dbCols.Max(c => c.Bind.Dbds.Size);
            Rows.Clear(); selected.Clear();
            for (int i = 0; i < size; i++)
            {
                var r = NewRowFromSources();
                foreach (var c in dbCols) { var ds = c.Bind.Dbds; if (i < ds.Size) r[c.UniqueID] = ds.GetValue(c.Bind.Alias, i); }
                Rows.Add(r);
            }
        }

        public void FlushToDataSource()
        {
            foreach (var g in Columns.All.Where(c => c.Bind.IsDb).GroupBy(c => c.Bind.Dbds))
            {
                var ds = g.Key;
                while (ds.Size < Rows.Count) ds.InsertRecord(ds.Size);
                while (ds.Size > Rows.Count) ds.RemoveRecord(ds.Size - 1);
                for (int i = 0; i < Rows.Count; i++)
                    foreach (var c in g) ds.SetValue(c.Bind.Alias, i, GetCell(c, i + 1));
            }
        }

        public void SetCellWithoutValidation(int RowNumber, object ColumnUID, string Value) { SetCell(Columns.Item(ColumnUID), RowNumber, Value); }

        /// <summary>
        /// Does nothing in this stub, whereas SAP Business One resizes the matrix's columns to fit
        /// their contents; Width keeps whatever value it was given.
        /// </summary>
        public void AutoResizeColumns() { }

        public void SelectRow(int Row, bool Select, bool MultiSelect)
        {
            this.Row(Row);
            if (!MultiSelect && Select) selected.Clear();
            selected.Remove(Row);
            if (Select) selected.Add(Row);
        }

        public bool IsRowSelected(int Row) { return selected.Contains(Row); }
        public void ClearSelections() { selected.Clear(); }

        /// <summary>The first selected row after StartingRow, or -1.</summary>
        public int GetNextSelectedRow(int StartingRow = 0, BoOrderType SortType = BoOrderType.ot_SelectionOrder)
        {
            if (SortType == BoOrderType.ot_RowOrder)
            {
                var next = selected.Where(r => r > StartingRow).OrderBy(r => r).ToList();
                return next.Count > 0 ? next[0] : -1;
            }
            int i = StartingRow <= 0 ? -1 : selected.IndexOf(StartingRow);
            return i + 1 < selected.Count ? selected[i + 1] : -1;
        }

        public CellPosition GetCellFocus() { return focus; }
        public void SetCellFocus(int Row, int ColumnIndex) { focus = new CellPosition(Row, ColumnIndex); }
        internal void Focus(Column c, int row) { focus = new CellPosition(row, Columns.All.IndexOf(c)); }

        internal void Sort(Column c, BoGridSortType type)
        {
            if (type == BoGridSortType.gst_None) return;
            bool numeric = Rows.All(r => { string v; double d; return !r.TryGetValue(c.UniqueID, out v) || v == "" || double.TryParse(v, NumberStyles.Any, CultureInfo.InvariantCulture, out d); });
            Func<Dictionary<string, string>, string> key = r => { string v; return r.TryGetValue(c.UniqueID, out v) ? v : ""; };
            IComparer<string> cmp = numeric ? (IComparer<string>)Comparer<string>.Create((a, b) => Num(a).CompareTo(Num(b))) : StringComparer.CurrentCulture;
            var sorted = type == BoGridSortType.gst_Ascending ? Rows.OrderBy(key, cmp).ToList() : Rows.OrderByDescending(key, cmp).ToList();
            Rows.Clear(); Rows.AddRange(sorted); selected.Clear();
        }

        static double Num(string s) { double d; return double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out d) ? d : double.MinValue; }
    }

    public class Columns : IEnumerable
    {
        readonly Matrix matrix;
        internal readonly List<Column> All = new List<Column>();
        internal Columns(Matrix matrix) { this.matrix = matrix; }
        public int Count { get { return All.Count; } }

        public Column Add(string UniqueID, BoFormItemTypes Type)
        {
            if (All.Any(x => x.UniqueID == UniqueID)) throw new COMException("Column already exists: " + UniqueID);
            var c = new Column(matrix, UniqueID, Type);
            All.Add(c);
            return c;
        }

        /// <summary>By unique ID, or by 0-based index.</summary>
        public Column Item(object Index)
        {
            var c = Index is string ? All.FirstOrDefault(x => x.UniqueID == (string)Index) : UserDataSources.At(All, Convert.ToInt32(Index));
            if (c == null) throw new COMException("Column - Invalid column: " + Index + " (matrix " + matrix.ItemOf.UniqueID + ")");
            return c;
        }

        public IEnumerator GetEnumerator() { return All.ToList().GetEnumerator(); }
    }

    public class Column
    {
        internal readonly Matrix Matrix;
        internal readonly DataBind Bind;
        internal string ValOn = "Y", ValOff = "N";
        object extended;

        internal Column(Matrix matrix, string uid, BoFormItemTypes type)
        {
            Matrix = matrix; UniqueID = uid; Type = type;
            Bind = new DataBind(matrix.ItemOf.Form);
            ValidValues = new ValidValues();
            TitleObject = new ColumnTitle(this);
            Cells = new Cells(this);
            Visible = true; Editable = true; Width = 40; Description = ""; BackColor = -1;
            ChooseFromListUID = ""; ChooseFromListAlias = "";
        }

        public string UniqueID { get; private set; }
        public BoFormItemTypes Type { get; private set; }
        public Cells Cells { get; private set; }
        public ColumnTitle TitleObject { get; private set; }
        public string Title { get { return TitleObject.Caption; } set { TitleObject.Caption = value; } }
        public bool Editable { get; set; }
        public bool Visible { get; set; }
        public int Width { get; set; }
        public string Description { get; set; }
        public int BackColor { get; set; }
        public bool RightJustified { get; set; }
        public bool DisplayDesc { get; set; }
        public BoExpandType ExpandType { get; set; }
        public string ChooseFromListUID { get; set; }
        public string ChooseFromListAlias { get; set; }
        public DataBind DataBind { get { return Bind; } }
        public ValidValues ValidValues { get; private set; }

        /// <summary>The column's own object: a LinkedButton for linked-button columns.</summary>
        public object ExtendedObject
        {
            get { return extended ?? (extended = Type == BoFormItemTypes.it_LINKED_BUTTON ? (object)new LinkedButton(null) : null); }
        }

        internal Slot CellSlot(int row)
        {
            return new Slot
            {
                Get = () => Matrix.GetCell(this, row),
                Set = v => { if (v != Matrix.GetCell(this, row)) { Matrix.SetCell(this, row, v); Matrix.ItemOf.Touched(); } },
                DataBind = Bind, ValidValues = ValidValues, Item = Matrix.ItemOf, Column = this, Row = row,
                ValOn = () => ValOn, ValOff = () => ValOff
            };
        }
    }

    public interface IColumnTitle
    {
        string Caption { get; set; }
        bool Sortable { get; set; }
        void Sort(BoGridSortType SortType);
    }

    public class ColumnTitle : IColumnTitle
    {
        readonly Column column;
        internal ColumnTitle(Column column) { this.column = column; Caption = ""; }
        public string Caption { get; set; }
        public bool Sortable { get; set; }
        public void Sort(BoGridSortType SortType) { column.Matrix.Sort(column, SortType); }
    }

    public class Cells : IEnumerable
    {
        readonly Column column;
        internal Cells(Column column) { this.column = column; }
        public int Count { get { return column.Matrix.RowCount; } }

        /// <summary>The cell of a row (1-based).</summary>
        public Cell Item(object Index)
        {
            int row = Convert.ToInt32(Index);
            column.Matrix.Row(row);
            return new Cell(column, row);
        }

        public IEnumerator GetEnumerator()
        {
            for (int r = 1; r <= column.Matrix.RowCount; r++) yield return new Cell(column, r);
        }
    }

    public class Cell
    {
        internal readonly Column Column;
        internal readonly int RowNumber;
        internal Cell(Column column, int row) { Column = column; RowNumber = row; }

        /// <summary>A control of the column's type over this cell's value (a linked-button column's cells are edit texts).</summary>
        public object Specific { get { return Controls.Create(Column.Type == BoFormItemTypes.it_LINKED_BUTTON ? BoFormItemTypes.it_EDIT : Column.Type, Column.CellSlot(RowNumber), null); } }

        public void Click(BoCellClickType ClickType = BoCellClickType.ct_Regular, int Modifiers = 0)
        {
            UserActions.ClickCell(Column, RowNumber, ClickType, (BoModifiersEnum)Modifiers);
        }
    }

    public class CellPosition
    {
        internal CellPosition(int row, int col) { rowIndex = row; ColumnIndex = col; }
        public int rowIndex { get; private set; }
        public int ColumnIndex { get; private set; }
    }

    public class CommonSetting
    {
        internal readonly HashSet<string> ReadOnlyCells = new HashSet<string>();
        internal CommonSetting() { }
        public void SetCellEditable(int Row, int Col, bool Editable)
        {
            string k = Row + ":" + Col;
            if (Editable) ReadOnlyCells.Remove(k); else ReadOnlyCells.Add(k);
        }
        public bool GetCellEditable(int Row, int Col) { return !ReadOnlyCells.Contains(Row + ":" + Col); }
    }
}
