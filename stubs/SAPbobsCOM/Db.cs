// Stand-in for SAP Business One's DI API (SAPbobsCOM): the company database — an SQLite file opened through
// Mono.Data.Sqlite; a new file gets SAP's system tables (see SystemTables.cs).
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace SAPbobsCOM
{
    internal sealed class QueryResult
    {
        public string[] Names = new string[0];
        public string[] DeclTypes = new string[0];
        public List<object[]> Rows = new List<object[]>();
        public bool HasResultSet;
    }

    internal sealed class Db : IDisposable
    {
        public readonly SqliteConnection Conn;
        public SqliteTransaction Tx;
        public readonly string Path;

        public Db(string path)
        {
            Path = path;
            Conn = new SqliteConnection("Data Source=" + path + ";Default Timeout=10;Journal Mode=Wal");
            Conn.Open();
            SystemTables.Ensure(this);
        }

        SqliteCommand Cmd(string sql, object[] args)
        {
            var c = Conn.CreateCommand();
            c.CommandText = sql;
            c.Transaction = Tx;
            for (int i = 0; i < args.Length; i++) c.Parameters.Add(new SqliteParameter("@p" + i, args[i] ?? DBNull.Value));
            return c;
        }

        public int Exec(string sql, params object[] args)
        {
            lock (Conn)
                using (var c = Cmd(sql, args)) return c.ExecuteNonQuery();
        }

        public object Scalar(string sql, params object[] args)
        {
            var r = Read(sql, args);
            return r.Rows.Count > 0 && r.Names.Length > 0 ? r.Rows[0][0] : null;
        }

        public QueryResult Read(string sql, params object[] args)
        {
            var res = new QueryResult();
            lock (Conn)
            using (var c = Cmd(sql, args))
            using (var rd = c.ExecuteReader())
            {
                int n = rd.FieldCount;
                res.HasResultSet = n > 0;
                res.Names = new string[n];
                res.DeclTypes = new string[n];
                for (int i = 0; i < n; i++)
                {
                    res.Names[i] = rd.GetName(i);
                    try { res.DeclTypes[i] = rd.GetDataTypeName(i) ?? ""; } catch { res.DeclTypes[i] = ""; }
                }
                while (rd.Read())
                {
                    var row = new object[n];
                    for (int i = 0; i < n; i++) row[i] = Raw(rd, i);
                    res.Rows.Add(row);
                }
            }
            return res;
        }

        static object Raw(SqliteDataReader rd, int i)
        {
            object v;
            try { v = rd.GetValue(i); }
            catch { try { v = rd.GetString(i); } catch { v = null; } }
            if (v is DBNull) return null;
            if (v is long l) return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
            if (v is decimal m) return (double)m;
            if (v is float f) return (double)f;
            if (v is short s) return (int)s;
            if (v is byte b) return (int)b;
            if (v is bool bo) return bo ? 1 : 0;
            return v;
        }

        public bool TableExists(string name) =>
            Convert.ToInt32(Scalar("SELECT COUNT(*) FROM sqlite_master WHERE type IN ('table','view') AND lower(name)=lower(@p0)", name)) > 0;

        public List<string> Columns(string table)
        {
            var r = Read("PRAGMA table_info(\"" + table.Replace("\"", "\"\"") + "\")");
            var list = new List<string>();
            foreach (var row in r.Rows) list.Add(Convert.ToString(row[1]));
            return list;
        }

        public void Dispose()
        {
            if (Tx != null) { try { Tx.Rollback(); } catch { } Tx = null; }
            Conn.Dispose();
        }
    }
}
