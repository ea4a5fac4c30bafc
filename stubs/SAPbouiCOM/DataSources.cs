// Stand-in for SAP Business One's client / UI API (SAPbouiCOM): a form's data sources (user and database),
// query conditions and the DataTable a choose-from-list hands back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace SAPbouiCOM
{
    public class DataSource
    {
        internal DataSource(Form form) { UserDataSources = new UserDataSources(); DBDataSources = new DBDataSources(form); }
        public UserDataSources UserDataSources { get; private set; }
        public DBDataSources DBDataSources { get; private set; }
    }

    public class UserDataSources : IEnumerable
    {
        readonly List<UserDataSource> list = new List<UserDataSource>();
        internal UserDataSources() { }
        public int Count { get { return list.Count; } }

        public UserDataSource Add(string UID, BoDataType DataType, int Length = 10)
        {
            if (Find(UID) != null) throw new COMException("Data source already exists: " + UID);
            var uds = new UserDataSource(UID, DataType, Length);
            list.Add(uds);
            return uds;
        }

        public UserDataSource Item(object Index)
        {
            var uds = Index is string ? Find((string)Index) : At(list, Convert.ToInt32(Index));
            if (uds == null) throw new COMException("Data source not found: " + Index);
            return uds;
        }

        internal UserDataSource Find(string uid) { return list.FirstOrDefault(u => u.UID == uid); }
        public IEnumerator GetEnumerator() { return list.ToList().GetEnumerator(); }
        internal static T At<T>(List<T> l, int i) where T : class { return i >= 0 && i < l.Count ? l[i] : null; }
    }

    /// <summary>A user data source: one string value the form's items and matrix columns bind to (a number is kept as a number).</summary>
    public class UserDataSource
    {
        string value = "";
        internal UserDataSource(string uid, BoDataType type, int length) { UID = uid; DataType = type; Length = length; }
        public string UID { get; private set; }
        public BoDataType DataType { get; private set; }
        public int Length { get; private set; }
        public string ValueEx { get { return value; } set { this.value = Number(value ?? ""); } }
        /// <summary>The value as the user sees it: a date in the company's format (ValueEx: yyyyMMdd).</summary>
        public string Value
        {
            get { return DataType == BoDataType.dt_DATE ? ShownDate.Show(value) : value; }
            set { string v = value ?? ""; this.value = Number(DataType == BoDataType.dt_DATE ? ShownDate.FromShown(v) : v); }
        }

        string Number(string v)
        {
            double d;
            if (DataType == BoDataType.dt_SHORT_TEXT || DataType == BoDataType.dt_LONG_TEXT || DataType == BoDataType.dt_DATE
                || !double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return v;
            return d.ToString("0.######", CultureInfo.InvariantCulture);
        }
    }

    public class DBDataSources : IEnumerable
    {
        readonly Form form;
        readonly List<DBDataSource> list = new List<DBDataSource>();
        internal DBDataSources(Form form) { this.form = form; }
        public int Count { get { return list.Count; } }

        public DBDataSource Add(string TableName)
        {
            var ds = Find(TableName);
            if (ds != null) return ds;
            ds = new DBDataSource(TableName);
            list.Add(ds);
            return ds;
        }

        public DBDataSource Item(object Index)
        {
            var ds = Index is string ? Find((string)Index) : UserDataSources.At(list, Convert.ToInt32(Index));
            if (ds == null) throw new COMException("Data source not found: " + Index);
            return ds;
        }

        internal DBDataSource Find(string table) { return list.FirstOrDefault(d => string.Equals(d.TableName, table, StringComparison.OrdinalIgnoreCase)); }
        public IEnumerator GetEnumerator() { return list.ToList().GetEnumerator(); }

        /// <summary>Shares another form's data source, in place of its own of that table (a user-defined-fields form shows its main form's header).</summary>
        internal void Attach(DBDataSource ds) { list.RemoveAll(d => string.Equals(d.TableName, ds.TableName, StringComparison.OrdinalIgnoreCase)); list.Add(ds); }
    }

    /// <summary>A database data source: the records of one table of the company database, read by Query.</summary>
    public class DBDataSource
    {
        List<string> columns;
        readonly List<Dictionary<string, string>> records = new List<Dictionary<string, string>>();
        int offset;

        internal DBDataSource(string table)
        {
            TableName = table;
            records.Add(NewRecord());
        }

        public string TableName { get; private set; }
        public int Size { get { return records.Count; } }
        public int Offset
        {
            get { return offset; }
            set { if (value < 0 || (value >= records.Count && records.Count > 0)) throw new COMException("Offset out of range: " + value); offset = value; }
        }

        internal List<string> Columns
        {
            get { return columns ?? (columns = Db.TableColumns(TableName)); }
        }

        public Fields Fields { get { return new Fields(Columns.Select(c => new Field(c, Db.FieldType(TableName, c))).ToList()); } }

        Dictionary<string, string> NewRecord() { return new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase); }

        string Alias(object index)
        {
            string alias = index is string ? (string)index : Columns.ElementAtOrDefault(Convert.ToInt32(index));
            if (alias == null || !Columns.Contains(alias, StringComparer.OrdinalIgnoreCase))
                throw new COMException("Field not found: " + index + " (" + TableName + ")");
            return alias;
        }

        Dictionary<string, string> Record(int i)
        {
            if (i < 0 || i >= records.Count) throw new COMException("Record out of range: " + i + " (" + TableName + ")");
            return records[i];
        }

        public string GetValue(object Index, int RecordNumber)
        {
            string alias = Alias(Index);
            string v;
            return Record(RecordNumber).TryGetValue(alias, out v) ? v : "";
        }

        public void SetValue(object Index, int RecordNumber, string NewVal)
        {
            Record(RecordNumber)[Alias(Index)] = NewVal ?? "";
        }

        public void Clear() { records.Clear(); offset = 0; }

        public void InsertRecord(int Index)
        {
            if (Index < 0 || Index > records.Count) Index = records.Count;
            records.Insert(Index, NewRecord());
        }

        public void RemoveRecord(int Index)
        {
            Record(Index);
            records.RemoveAt(Index);
            if (offset >= records.Count) offset = Math.Max(0, records.Count - 1);
        }

        /// <summary>Reads the table's rows that meet the conditions (all rows without conditions).</summary>
        public void Query(Conditions Conditions = null)
        {
            string where = Conditions == null ? "" : Conditions.ToSql();
            var rows = Db.Select("SELECT * FROM \"" + TableName + "\"" + (where.Length > 0 ? " WHERE " + where : ""));
            records.Clear();
            foreach (var r in rows)
            {
                var rec = NewRecord();
                foreach (var kv in r) rec[kv.Key] = kv.Value;
                records.Add(rec);
            }
            offset = 0;
        }
    }

    public class Fields : IEnumerable
    {
        readonly List<Field> list;
        internal Fields(List<Field> list) { this.list = list; }
        public int Count { get { return list.Count; } }
        public Field Item(object Index)
        {
            var f = Index is string ? list.FirstOrDefault(x => string.Equals(x.Name, (string)Index, StringComparison.OrdinalIgnoreCase))
                                    : UserDataSources.At(list, Convert.ToInt32(Index));
            if (f == null) throw new COMException("Field not found: " + Index);
            return f;
        }
        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }

    public class Field
    {
        internal Field(string name, BoFieldsType type) { Name = name; Type = type; }
        public string Name { get; private set; }
        public BoFieldsType Type { get; private set; }
    }

    public class Conditions : IEnumerable
    {
        internal readonly List<Condition> list = new List<Condition>();
        public Conditions() { }
        public int Count { get { return list.Count; } }
        public Condition Add() { var c = new Condition(); list.Add(c); return c; }
        public Condition Item(object Index)
        {
            var c = UserDataSources.At(list, Convert.ToInt32(Index));
            if (c == null) throw new COMException("Condition not found: " + Index);
            return c;
        }
        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }

        internal Conditions Copy()
        {
            var c = new Conditions();
            foreach (var x in list) c.list.Add(x.Copy());
            return c;
        }

        /// <summary>The conditions as an SQL WHERE expression (empty when there are none).</summary>
        internal string ToSql()
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < list.Count; i++)
            {
                var c = list[i];
                sb.Append(new string('(', Math.Max(0, c.BracketOpenNum))).Append(c.ToSql()).Append(new string(')', Math.Max(0, c.BracketCloseNum)));
                if (i < list.Count - 1) sb.Append(c.Relationship == BoConditionRelationship.cr_OR ? " OR " : " AND ");
            }
            return sb.ToString();
        }
    }

    public class ConditionsClass : Conditions
    {
        public ConditionsClass() { }
    }

    public class Condition
    {
        internal Condition() { CondVal = ""; CondEndVal = ""; Alias = ""; }
        public string Alias { get; set; }
        public BoConditionOperation Operation { get; set; }
        public string CondVal { get; set; }
        public string CondEndVal { get; set; }
        public BoConditionRelationship Relationship { get; set; }
        public int BracketOpenNum { get; set; }
        public int BracketCloseNum { get; set; }

        internal Condition Copy() { return (Condition)MemberwiseClone(); }

        static string Q(string s) { return "'" + (s ?? "").Replace("'", "''") + "'"; }

        internal string ToSql()
        {
            string a = "\"" + Alias + "\"";
            switch (Operation)
            {
                case BoConditionOperation.co_EQUAL: return a + " = " + Q(CondVal);
                case BoConditionOperation.co_NOT_EQUAL: return a + " <> " + Q(CondVal);
                case BoConditionOperation.co_GRATER_THAN: return a + " > " + Q(CondVal);
                case BoConditionOperation.co_LESS_THAN: return a + " < " + Q(CondVal);
                case BoConditionOperation.co_GRATER_EQUAL: return a + " >= " + Q(CondVal);
                case BoConditionOperation.co_LESS_EQUAL: return a + " <= " + Q(CondVal);
                case BoConditionOperation.co_CONTAIN: return a + " LIKE " + Q("%" + CondVal + "%");
                case BoConditionOperation.co_NOT_CONTAIN: return a + " NOT LIKE " + Q("%" + CondVal + "%");
                case BoConditionOperation.co_START: return a + " LIKE " + Q(CondVal + "%");
                case BoConditionOperation.co_END: return a + " LIKE " + Q("%" + CondVal);
                case BoConditionOperation.co_BETWEEN: return a + " BETWEEN " + Q(CondVal) + " AND " + Q(CondEndVal);
                case BoConditionOperation.co_NOT_BETWEEN: return a + " NOT BETWEEN " + Q(CondVal) + " AND " + Q(CondEndVal);
                case BoConditionOperation.co_IS_NULL: return a + " IS NULL";
                case BoConditionOperation.co_NOT_NULL: return a + " IS NOT NULL";
                default: return "1 = 1";
            }
        }
    }

    public interface IDataTable
    {
        string UniqueID { get; }
        bool IsEmpty { get; }
        DataRows Rows { get; }
        object GetValue(object Column, int rowIndex);
    }

    /// <summary>A table of values (the selected objects of a choose-from-list): string columns come back as strings.</summary>
    public class DataTable : IDataTable
    {
        readonly List<string> columns;
        readonly List<object[]> rows;

        /// <summary>
        /// This table is built only inside the client, with fixed columns and rows. SAP's DataTable
        /// also lets an add-on add columns, set values and run a query; this one offers only
        /// reading values.
        /// </summary>
        internal DataTable(string uid, List<string> columns, List<object[]> rows)
        {
            UniqueID = uid; this.columns = columns; this.rows = rows;
            Rows = new DataRows(this);
        }

        public string UniqueID { get; private set; }
        public bool IsEmpty { get { return rows.Count == 0; } }
        public DataRows Rows { get; private set; }
        internal int RowCount { get { return rows.Count; } }

        public object GetValue(object Column, int rowIndex)
        {
            int c = Column is string ? columns.FindIndex(x => string.Equals(x, (string)Column, StringComparison.OrdinalIgnoreCase)) : Convert.ToInt32(Column);
            if (c < 0 || c >= columns.Count) throw new COMException("Column not found: " + Column);
            if (rowIndex < 0 || rowIndex >= rows.Count) throw new COMException("Row out of range: " + rowIndex);
            return rows[rowIndex][c];
        }
    }

    /// <summary>
    /// SAP's DataRows also lets an add-on add, remove and clear rows; this one only reports the row
    /// count of its DataTable.
    /// </summary>
    public class DataRows
    {
        readonly DataTable table;
        internal DataRows(DataTable table) { this.table = table; }
        public int Count { get { return table.RowCount; } }
    }
}
