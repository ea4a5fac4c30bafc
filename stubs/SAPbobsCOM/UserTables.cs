// Stand-in for SAP Business One's DI API (SAPbobsCOM): UserTables / UserTable (rows of a user-defined table
// "@NAME" by Code) and UserFields (the U_ columns of a user or system table, read and written by name).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace SAPbobsCOM
{
    public class UserTables
    {
        readonly Company company;
        internal UserTables(Company c) { company = c; }

        public int Count => Convert.ToInt32(company.Database.Scalar("SELECT COUNT(*) FROM OUTB WHERE ObjectType IN (0,5)"));

        public UserTable Item(object Index)
        {
            var db = company.Database;
            string name = Index is string s ? Md.UdtName(s)
                : Convert.ToString(db.Scalar("SELECT TableName FROM OUTB WHERE ObjectType IN (0,5) ORDER BY TableName LIMIT 1 OFFSET @p0", Convert.ToInt32(Index)));
            var real = db.Scalar("SELECT TableName FROM OUTB WHERE upper(TableName)=upper(@p0)", name) as string;
            if (string.IsNullOrEmpty(real) || !db.TableExists("@" + real))
                throw new COMException("Invalid user table name '" + Index + "'", unchecked((int)0x80004005));
            return new UserTable(company, real);
        }
    }

    public class UserTable
    {
        readonly Company company;
        readonly string table;
        Bag row = new Bag();
        string loadedCode;

        internal UserTable(Company c, string name)
        {
            company = c;
            TableName = name;
            table = "@" + name;
            UserFields = new UserFields(c.Database, table, () => row);
        }

        public string TableName { get; }
        public string Code { get => row.S("Code"); set => row["Code"] = value; }
        public string Name { get => row.S("Name"); set => row["Name"] = value; }
        public UserFields UserFields { get; }

        public bool GetByKey(string Code)
        {
            var b = Store.Load(company.Database, "SELECT * FROM " + Store.Q(table) + " WHERE Code=@p0", Code);
            if (b == null) return false;
            row.Clear();
            foreach (var kv in b) row[kv.Key] = kv.Value;
            loadedCode = Code;
            return true;
        }

        public int Add() => Store.Run(company, () =>
        {
            var db = company.Database;
            if (Code.Trim() == "") throw new SboError(-5002, "Code field is mandatory in table '" + table + "'");
            if (Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM " + Store.Q(table) + " WHERE Code=@p0", Code)) > 0)
                throw Md.Exists(TableName, table);
            Store.Insert(db, table, UserFields.ForDb(row));
            loadedCode = Code;
            return 0;
        });

        public int Update() => Store.Run(company, () =>
        {
            if (loadedCode == null) throw Md.NotFound();
            var b = UserFields.ForDb(row);
            b["__key"] = loadedCode;
            var db = company.Database;
            var keys = b.Keys.Where(k => k != "__key").ToList();
            int n = db.Exec("UPDATE " + Store.Q(table) + " SET " + string.Join(",", keys.Select((k, i) => Store.Q(k) + "=@p" + i)) +
                            " WHERE Code=@p" + keys.Count, keys.Select(k => Store.ToDb(b[k])).Concat(new object[] { loadedCode }).ToArray());
            if (n == 0) throw Md.NotFound();
            loadedCode = Code;
            return 0;
        });

        public int Remove() => Store.Run(company, () =>
        {
            string key = loadedCode ?? Code;
            if (company.Database.Exec("DELETE FROM " + Store.Q(table) + " WHERE Code=@p0", key) == 0) throw Md.NotFound();
            loadedCode = null;
            return 0;
        });
    }

    public class UserFields
    {
        readonly Dictionary<string, BoFieldTypes> types = new Dictionary<string, BoFieldTypes>(StringComparer.OrdinalIgnoreCase);

        internal UserFields(Db db, string table, Func<Bag> bag)
        {
            Fields = new Fields { Backing = bag };
            var decl = db.Read("PRAGMA table_info(" + Store.Q(table) + ")");
            foreach (var col in decl.Rows)
            {
                string name = Convert.ToString(col[1]);
                if (!name.StartsWith("U_", StringComparison.OrdinalIgnoreCase)) continue;
                var typeId = db.Scalar("SELECT TypeID FROM CUFD WHERE upper(TableID)=upper(@p0) AND upper(AliasID)=upper(@p1)", table, name.Substring(2)) as string;
                var t = typeId != null && "AMNDB".IndexOf(typeId, StringComparison.Ordinal) >= 0
                    ? (BoFieldTypes)"AMNDB".IndexOf(typeId, StringComparison.Ordinal)
                    : FieldTypes.FromDecl(Convert.ToString(col[2]), new List<object[]>(), 0);
                types[name] = t;
                Fields.Add(new Field(name, t));
            }
        }

        public Fields Fields { get; }

        /// <summary>The row with user field values converted to what the column stores ("" → NULL for non-text).</summary>
        internal Bag ForDb(Bag row)
        {
            var b = new Bag();
            foreach (var kv in row)
                b[kv.Key] = types.TryGetValue(kv.Key, out var t) ? FieldTypes.FromUser(kv.Value, t) : kv.Value;
            return b;
        }
    }
}
