// Stand-in for SAP Business One's client / UI API (SAPbouiCOM): the client's own connection to the company
// database (through the DI API stand-in), used by DB data sources, choose-from-lists and series.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace SAPbouiCOM
{
    internal static class Db
    {
        static SAPbobsCOM.Company company;
        static readonly Dictionary<string, Dictionary<string, BoFieldsType>> tables = new Dictionary<string, Dictionary<string, BoFieldsType>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The client's DI company, connected to the client's database file.</summary>
        internal static SAPbobsCOM.Company Company
        {
            get
            {
                if (company != null && company.Connected) return company;
                if (Client.DbPath == null) throw new COMException("Not connected to the SAP Business One client");
                var c = new SAPbobsCOM.Company();
                int code; string msg;
                if (c.SetSboLoginContext(Client.DbPath) != 0 || c.Connect() != 0)
                {
                    c.GetLastError(out code, out msg);
                    throw new COMException("Company database " + Client.DbPath + ": " + msg);
                }
                return company = c;
            }
        }

        internal static void Close()
        {
            if (company != null && company.Connected) company.Disconnect();
            company = null;
            tables.Clear();
        }

        static SAPbobsCOM.Recordset Run(string sql)
        {
            var rs = (SAPbobsCOM.Recordset)Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            rs.DoQuery(sql);
            return rs;
        }

        /// <summary>Runs a statement that returns no rows.</summary>
        internal static void Exec(string sql) { Run(sql); }

        /// <summary>The rows of a query, each value as the UI shows it (dates yyyyMMdd, numbers invariant, NULL blank).</summary>
        internal static List<Dictionary<string, string>> Select(string sql)
        {
            var rows = new List<Dictionary<string, string>>();
            var rs = Run(sql);
            rs.MoveFirst();
            for (int i = 0; i < rs.RecordCount; i++, rs.MoveNext())
            {
                var r = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (SAPbobsCOM.Field f in rs.Fields) r[f.Name] = f.IsNull ? "" : Text(f.Value);
                rows.Add(r);
            }
            return rows;
        }

        /// <summary>The rows of a query as a DataTable with the DI API's values (strings stay strings).</summary>
        internal static DataTable Table(string uid, string sql, bool firstOnly)
        {
            var rs = Run(sql);
            var cols = new List<string>();
            foreach (SAPbobsCOM.Field f in rs.Fields) cols.Add(f.Name);
            var rows = new List<object[]>();
            rs.MoveFirst();
            for (int i = 0; i < rs.RecordCount && !(firstOnly && i > 0); i++, rs.MoveNext())
                rows.Add(cols.Select((c, k) => rs.Fields.Item(k).Value).ToArray());
            return rows.Count == 0 ? null : new DataTable(uid, cols, rows);
        }

        internal static string Text(object v)
        {
            if (v == null || v is DBNull) return "";
            if (v is DateTime) { var d = (DateTime)v; return d.Year <= 1900 ? "" : d.ToString("yyyyMMdd", CultureInfo.InvariantCulture); }
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        static Dictionary<string, BoFieldsType> Columns(string table)
        {
            Dictionary<string, BoFieldsType> cols;
            if (tables.TryGetValue(table, out cols)) return cols;
            cols = new Dictionary<string, BoFieldsType>(StringComparer.OrdinalIgnoreCase);
            var rs = Run("SELECT * FROM \"" + table + "\" WHERE 1 = 0");
            foreach (SAPbobsCOM.Field f in rs.Fields) cols[f.Name] = Map(f.Type);
            return tables[table] = cols;
        }

        static BoFieldsType Map(SAPbobsCOM.BoFieldTypes t)
        {
            switch (t)
            {
                case SAPbobsCOM.BoFieldTypes.db_Alpha: return BoFieldsType.ft_AlphaNumeric;
                case SAPbobsCOM.BoFieldTypes.db_Memo: return BoFieldsType.ft_Text;
                case SAPbobsCOM.BoFieldTypes.db_Numeric: return BoFieldsType.ft_Integer;
                case SAPbobsCOM.BoFieldTypes.db_Date: return BoFieldsType.ft_Date;
                case SAPbobsCOM.BoFieldTypes.db_Float: return BoFieldsType.ft_Float;
                default: return BoFieldsType.ft_NotDefined;
            }
        }

        internal static List<string> TableColumns(string table) { return Columns(table).Keys.ToList(); }
        internal static BoFieldsType FieldType(string table, string column) { BoFieldsType t; return Columns(table).TryGetValue(column, out t) ? t : BoFieldsType.ft_NotDefined; }
    }
}
