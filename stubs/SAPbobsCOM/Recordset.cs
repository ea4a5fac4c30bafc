// Stand-in for SAP Business One's DI API (SAPbobsCOM): Recordset, Fields and Field — query results read eagerly
// from the company database, values typed as SAP types them (NULL becomes "", 0 or 1899-12-30).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

// the client stand-in reads its data sources through these recordsets and tells NULL from 0 (Field.IsNull)
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SAPbouiCOM")]

namespace SAPbobsCOM
{
    public class Recordset
    {
        readonly Company company;
        QueryResult res = new QueryResult();
        int pos;
        Fields fields = new Fields();

        internal Recordset(Company c) { company = c; }

        public void DoQuery(string QueryStr)
        {
            company.ClearError();
            try { res = SqlDialect.Run(company.Database, QueryStr); }
            catch (Exception e)
            {
                string msg = "1). [SQLite] " + e.Message.Replace("\r", " ").Replace("\n", " ") + " '" + QueryStr + "'";
                company.SetError(-1, msg);
                throw new COMException(msg, unchecked((int)0x80004005));
            }
            pos = 0;
            fields = new Fields { Row = () => pos >= 0 && pos < res.Rows.Count ? res.Rows[pos] : null };
            for (int i = 0; i < res.Names.Length; i++)
                fields.Add(new Field(res.Names[i], FieldTypes.FromDecl(res.DeclTypes[i], res.Rows, i)));
        }

        public Fields Fields => fields;
        public int RecordCount => res.Rows.Count;
        public bool EoF => pos >= res.Rows.Count;
        public bool BoF => pos < 0 || res.Rows.Count == 0;
        public void MoveFirst() { pos = 0; }
        public void MoveLast() { pos = Math.Max(0, res.Rows.Count - 1); }
        public void MoveNext() { if (pos < res.Rows.Count) pos++; }
        public void MovePrevious() { if (pos >= 0) pos--; }

        public string GetAsXML()
        {
            if (!res.HasResultSet) throw new COMException("Recordset holds no result set", unchecked((int)0x80004005));
            var sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-16\"?><BOM><BO><AdmInfo><Object>oRecordset</Object></AdmInfo><OBJECT>");
            int keep = pos;
            for (pos = 0; pos < res.Rows.Count; pos++)
            {
                sb.Append("<row>");
                foreach (Field f in fields)
                {
                    object v = f.Value;
                    string s = v is DateTime d ? d.ToString("yyyyMMdd") : Convert.ToString(v, CultureInfo.InvariantCulture);
                    string n = System.Xml.XmlConvert.EncodeLocalName(f.Name);
                    sb.Append('<').Append(n).Append('>').Append(SecurityElement.Escape(s)).Append("</").Append(n).Append('>');
                }
                sb.Append("</row>");
            }
            pos = keep;
            return sb.Append("</OBJECT></BO></BOM>").ToString();
        }
    }

    public class Fields : IEnumerable
    {
        readonly List<Field> list = new List<Field>();
        internal Func<object[]> Row = () => null;
        internal Func<Bag> Backing;   // user fields of a business object: values kept in its row by column name

        internal void Add(Field f) { f.Owner = this; f.Index = list.Count; list.Add(f); }
        public int Count => list.Count;

        public Field Item(object Index)
        {
            if (Index is string name)
            {
                foreach (var f in list) if (string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)) return f;
                throw new COMException("Invalid field name '" + name + "'", unchecked((int)0x80004005));
            }
            int i = Convert.ToInt32(Index);
            if (i < 0 || i >= list.Count) throw new COMException("Invalid index", unchecked((int)0x80004005));
            return list[i];
        }

        public IEnumerator GetEnumerator() => list.GetEnumerator();
    }

    public class Field
    {
        internal Fields Owner;
        internal int Index;

        internal Field(string name, BoFieldTypes type) { Name = name; Type = type; }

        public string Name { get; }
        public BoFieldTypes Type { get; }
        public string Description => Name;

        /// <summary>The column holds NULL in the current row (what Value turns into "", 0 or 1899-12-30).</summary>
        internal bool IsNull
        {
            get { var r = Owner.Row(); return Owner.Backing == null && (r == null || r[Index] == null || r[Index] is DBNull); }
        }

        public object Value
        {
            get
            {
                if (Owner.Backing != null) return FieldTypes.ToSap(Owner.Backing().TryGetValue(Name, out var b) ? b : null, Type);
                var r = Owner.Row();
                return FieldTypes.ToSap(r == null ? null : r[Index], Type);
            }
            set
            {
                if (Owner.Backing != null) { Owner.Backing()[Name] = FieldTypes.FromUser(value, Type); return; }
                var r = Owner.Row();
                if (r == null) throw new COMException("No current record", unchecked((int)0x80004005));
                r[Index] = value;
            }
        }
    }

    internal static class FieldTypes
    {
        public static readonly DateTime NullDate = new DateTime(1899, 12, 30);
        static readonly System.Text.RegularExpressions.Regex IsoDate = new System.Text.RegularExpressions.Regex(@"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}$");

        public static BoFieldTypes FromDecl(string decl, List<object[]> rows, int col)
        {
            string d = (decl ?? "").ToLowerInvariant();
            if (d.Contains("date") || d.Contains("time")) return BoFieldTypes.db_Date;
            if (d.Contains("int") || d == "bit") return BoFieldTypes.db_Numeric;
            if (d.Contains("real") || d.Contains("floa") || d.Contains("doub") || d.Contains("dec") || d.Contains("num") || d.Contains("money")) return BoFieldTypes.db_Float;
            if (d == "ntext") return BoFieldTypes.db_Memo;
            if (d.Length > 0) return BoFieldTypes.db_Alpha;
            foreach (var r in rows)
            {
                var v = r[col];
                if (v == null) continue;
                if (v is int || v is long) return BoFieldTypes.db_Numeric;
                if (v is double) return BoFieldTypes.db_Float;
                if (v is DateTime || v is string s && IsoDate.IsMatch(s)) return BoFieldTypes.db_Date;
                return BoFieldTypes.db_Alpha;
            }
            return BoFieldTypes.db_Alpha;
        }

        static readonly string[] DateFormats = { "yyyyMMdd", "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm:ss.fff", "yyyy-MM-ddTHH:mm:ss", "yyyyMMdd HH:mm:ss" };

        /// <summary>A value the code assigns to a typed field, as the column stores it ("" is NULL for non-text fields).</summary>
        public static object FromUser(object v, BoFieldTypes t)
        {
            if (v == null || v is DBNull) return null;
            var inv = CultureInfo.InvariantCulture;
            string s = v as string;
            if (t == BoFieldTypes.db_Alpha || t == BoFieldTypes.db_Memo) return v is DateTime d0 ? d0.ToString("yyyyMMdd") : Convert.ToString(v, inv);
            if (s != null && s.Trim() == "") return null;
            try
            {
                switch (t)
                {
                    case BoFieldTypes.db_Numeric: return s != null ? (object)int.Parse(s.Trim(), NumberStyles.Integer, inv) : Convert.ToInt32(v, inv);
                    case BoFieldTypes.db_Float:
                        return s != null ? double.Parse(s.Trim().Replace(',', '.'), NumberStyles.Float, inv) : Convert.ToDouble(v, inv);
                    default:
                        if (v is DateTime) return v;
                        DateTime dt;
                        if (DateTime.TryParseExact(s.Trim(), DateFormats, inv, DateTimeStyles.None, out dt)) return dt;
                        return DateTime.Parse(s, CultureInfo.CurrentCulture);
                }
            }
            catch (Exception e) when (!(e is COMException))
            {
                throw new COMException("Invalid value '" + v + "' for a field of type " + t, unchecked((int)0x80004005));
            }
        }

        public static object ToSap(object v, BoFieldTypes t)
        {
            if (v == null || v is DBNull)
            {
                switch (t)
                {
                    case BoFieldTypes.db_Numeric: return 0;
                    case BoFieldTypes.db_Float: return 0.0;
                    case BoFieldTypes.db_Date: return NullDate;
                    default: return "";
                }
            }
            if (t == BoFieldTypes.db_Date && v is string s)
            {
                if (s.Trim() == "") return NullDate;
                DateTime dt;
                if (DateTime.TryParseExact(s.Trim(), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt)) return dt;
                return s;
            }
            if (t == BoFieldTypes.db_Float && (v is int || v is long)) return Convert.ToDouble(v);
            return v;
        }
    }
}
