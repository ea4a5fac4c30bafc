// Stand-in for SAP Business One's DI API (SAPbobsCOM): the meta data objects — UserTablesMD, UserFieldsMD
// (with ValidValuesMD) and UserObjectsMD — which create real tables and columns and register them as SAP does
// in OUTB, CUFD/UFD1 and OUDO/UDO1-UDO4.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SAPbobsCOM
{
    internal static class Md
    {
        public static readonly Regex Name = new Regex("^[A-Za-z_][A-Za-z0-9_]*$");
        public static SboError Exists(string table, string code) =>
            new SboError(-2035, "This entry already exists in the following tables: " + table + " (" + code + ") (ODBC -2035)");
        public static SboError NotFound() => new SboError(-2028, "No matching records found (ODBC -2028)");
        public static string UdtName(string name) => (name ?? "").TrimStart('@');
        public static bool UdtExists(Db db, string name) =>
            Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM OUTB WHERE upper(TableName)=upper(@p0)", UdtName(name))) > 0;
    }

    public class UserTablesMD
    {
        readonly Company company;
        internal UserTablesMD(Company c) { company = c; }

        public string TableName { get; set; } = "";
        public string TableDescription { get; set; } = "";
        public BoUTBTableType TableType { get; set; } = BoUTBTableType.bott_NoObject;
        public BoYesNoEnum Archivable { get; set; } = BoYesNoEnum.tNO;

        public bool GetByKey(string TableName)
        {
            var b = Store.Load(company.Database, "SELECT * FROM OUTB WHERE upper(TableName)=upper(@p0)", Md.UdtName(TableName));
            if (b == null) return false;
            // Archivable is not read back here, so after GetByKey it keeps whatever value the
            // object held before. The DI API loads it along with the other properties.
            this.TableName = b.S("TableName"); TableDescription = b.S("Descr"); TableType = (BoUTBTableType)b.I("ObjectType");
            return true;
        }

        public int Add() => Store.Run(company, () =>
        {
            var db = company.Database;
            string name = Md.UdtName(TableName);
            if (name.Length == 0 || name.Length > 19 || !Md.Name.IsMatch(name)) throw new SboError(-5002, "Invalid table name '" + TableName + "'");
            if (Md.UdtExists(db, name) || db.TableExists("@" + name)) throw Md.Exists("User-Defined Tables", "OUTB");
            var cols = new List<string>();
            switch (TableType)
            {
                case BoUTBTableType.bott_Document:
                    cols.Add("DocEntry int NOT NULL PRIMARY KEY"); cols.Add("DocNum int"); cols.Add("Period int"); cols.Add("Instance smallint");
                    cols.Add("Series int"); cols.Add("Handwrtten nvarchar(1) DEFAULT 'N'"); cols.Add("Canceled nvarchar(1) DEFAULT 'N'");
                    cols.Add("Object nvarchar(20)"); cols.Add("LogInst int"); cols.Add("UserSign int"); cols.Add("Transfered nvarchar(1) DEFAULT 'N'");
                    cols.Add("Status nvarchar(1) DEFAULT 'O'"); cols.Add("CreateDate datetime"); cols.Add("CreateTime smallint"); cols.Add("UpdateDate datetime");
                    cols.Add("UpdateTime smallint"); cols.Add("DataSource nvarchar(1)"); cols.Add("RequestStatus nvarchar(1)"); cols.Add("Creator nvarchar(8)"); cols.Add("Remark ntext");
                    break;
                case BoUTBTableType.bott_DocumentLines:
                    cols.Add("DocEntry int NOT NULL"); cols.Add("LineId int NOT NULL"); cols.Add("VisOrder int"); cols.Add("Object nvarchar(20)");
                    cols.Add("LogInst int"); cols.Add("PRIMARY KEY (DocEntry, LineId)");
                    break;
                case BoUTBTableType.bott_MasterData:
                    cols.Add("Code nvarchar(50) NOT NULL PRIMARY KEY"); cols.Add("Name nvarchar(100)"); cols.Add("DocEntry int"); cols.Add("Canceled nvarchar(1) DEFAULT 'N'");
                    cols.Add("Object nvarchar(20)"); cols.Add("LogInst int"); cols.Add("UserSign int"); cols.Add("Transfered nvarchar(1) DEFAULT 'N'");
                    cols.Add("CreateDate datetime"); cols.Add("CreateTime smallint"); cols.Add("UpdateDate datetime"); cols.Add("UpdateTime smallint"); cols.Add("DataSource nvarchar(1)");
                    break;
                case BoUTBTableType.bott_MasterDataLines:
                    cols.Add("Code nvarchar(50) NOT NULL"); cols.Add("LineId int NOT NULL"); cols.Add("Object nvarchar(20)"); cols.Add("LogInst int");
                    cols.Add("PRIMARY KEY (Code, LineId)");
                    break;
                default:
                    cols.Add("Code nvarchar(50) NOT NULL PRIMARY KEY"); cols.Add("Name nvarchar(100)");
                    break;
            }
            db.Exec("CREATE TABLE " + Store.Q("@" + name) + " (" + string.Join(", ", cols.Select(c => Regex.Replace(c, @"(nvarchar\(\d+\)|ntext)", "$1 COLLATE NOCASE"))) + ")");
            db.Exec("INSERT INTO OUTB (TblNum, TableName, Descr, ObjectType, Archivable) VALUES ((SELECT COALESCE(MAX(TblNum),0)+1 FROM OUTB), @p0, @p1, @p2, @p3)",
                name, TableDescription, (int)TableType, Archivable == BoYesNoEnum.tYES ? "Y" : "N");
            return 0;
        });

        public int Update() => Store.Run(company, () =>
        {
            if (company.Database.Exec("UPDATE OUTB SET Descr=@p0 WHERE upper(TableName)=upper(@p1)", TableDescription, Md.UdtName(TableName)) == 0) throw Md.NotFound();
            return 0;
        });

        public int Remove() => Store.Run(company, () =>
        {
            var db = company.Database;
            string name = Md.UdtName(TableName);
            if (!Md.UdtExists(db, name)) throw Md.NotFound();
            db.Exec("DROP TABLE IF EXISTS " + Store.Q("@" + name));
            db.Exec("DELETE FROM UFD1 WHERE upper(TableID)=upper(@p0)", "@" + name);
            db.Exec("DELETE FROM CUFD WHERE upper(TableID)=upper(@p0)", "@" + name);
            db.Exec("DELETE FROM OUTB WHERE upper(TableName)=upper(@p0)", name);
            return 0;
        });
    }

    public class UserFieldsMD
    {
        readonly Company company;
        internal UserFieldsMD(Company c) { company = c; }

        public string TableName { get; set; } = "";
        public string Name { get; set; } = "";
        public int FieldID { get; private set; } = -1;
        public string Description { get; set; } = "";
        public BoFieldTypes Type { get; set; } = BoFieldTypes.db_Alpha;
        public BoFldSubTypes SubType { get; set; } = BoFldSubTypes.st_None;
        public int EditSize { get; set; }
        public int Size { get; set; }
        public string DefaultValue { get; set; } = "";
        public BoYesNoEnum Mandatory { get; set; } = BoYesNoEnum.tNO;
        public string LinkedTable { get; set; } = "";
        public ValidValuesMD ValidValues { get; private set; } = new ValidValuesMD();

        static readonly string TypeIds = "AMNDB"; // db_Alpha, db_Memo, db_Numeric, db_Date, db_Float

        string Table => (TableName ?? "").Trim();
        string Alias => (Name ?? "").StartsWith("U_") ? Name.Substring(2) : Name ?? "";

        public bool GetByKey(string TableName, int FieldID)
        {
            var db = company.Database;
            var b = Store.Load(db, "SELECT * FROM CUFD WHERE upper(TableID)=upper(@p0) AND FieldID=@p1", TableName, FieldID);
            if (b == null) return false;
            this.TableName = b.S("TableID"); this.FieldID = FieldID; Name = b.S("AliasID"); Description = b.S("Descr");
            Type = (BoFieldTypes)Math.Max(0, TypeIds.IndexOf(b.S("TypeID") == "" ? "A" : b.S("TypeID"), StringComparison.Ordinal));
            string et = b.S("EditType");
            SubType = et.Trim() == "" ? BoFldSubTypes.st_None : (BoFldSubTypes)et[0];
            EditSize = b.I("EditSize"); Size = b.I("SizeID"); DefaultValue = b.S("Dflt");
            Mandatory = b.Y("NotNull"); LinkedTable = b.S("RTable");
            ValidValues = new ValidValuesMD();
            ValidValues.Load(Store.LoadAll(db, "SELECT FldValue, Descr FROM UFD1 WHERE upper(TableID)=upper(@p0) AND FieldID=@p1 ORDER BY IndexID", TableName, FieldID)
                .Select(v => Tuple.Create(v.S("FldValue"), v.S("Descr"))));
            return true;
        }

        string SqlType()
        {
            switch (Type)
            {
                case BoFieldTypes.db_Memo: return "ntext COLLATE NOCASE";
                case BoFieldTypes.db_Numeric: return "int";
                case BoFieldTypes.db_Float: return "numeric(19,6)";
                case BoFieldTypes.db_Date: return SubType == BoFldSubTypes.st_Time ? "smallint" : "datetime";
                default: return "nvarchar(" + EffSize() + ") COLLATE NOCASE";
            }
        }

        int EffSize()
        {
            switch (Type)
            {
                case BoFieldTypes.db_Alpha: return EditSize > 0 ? Math.Min(EditSize, 254) : 10;
                case BoFieldTypes.db_Numeric: return EditSize > 0 ? Math.Min(EditSize, 11) : 11;
                case BoFieldTypes.db_Date: return 8;
                case BoFieldTypes.db_Float: return 20;
                default: return 64000;
            }
        }

        void SaveValidValues(Db db)
        {
            db.Exec("DELETE FROM UFD1 WHERE upper(TableID)=upper(@p0) AND FieldID=@p1", Table, FieldID);
            int i = 0;
            foreach (var v in ValidValues.Values())
                db.Exec("INSERT INTO UFD1 (TableID, FieldID, IndexID, FldValue, Descr) VALUES (@p0,@p1,@p2,@p3,@p4)", Table, FieldID, i++, v.Item1, v.Item2);
        }

        public int Add() => Store.Run(company, () =>
        {
            var db = company.Database;
            string table = Table, alias = Alias;
            bool isUdt = table.StartsWith("@");
            if (table == "" || (isUdt ? !Md.UdtExists(db, table) : !db.TableExists(table)))
                throw new SboError(-1029, "Invalid table name '" + TableName + "'");
            if (isUdt) table = "@" + db.Scalar("SELECT TableName FROM OUTB WHERE upper(TableName)=upper(@p0)", Md.UdtName(table));
            if (alias.Length == 0 || alias.Length > 18 || !Md.Name.IsMatch(alias)) throw new SboError(-5002, "Invalid field name '" + Name + "'");
            if (Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM CUFD WHERE upper(TableID)=upper(@p0) AND upper(AliasID)=upper(@p1)", table, alias)) > 0
                || db.Columns(table).Any(c => string.Equals(c, "U_" + alias, StringComparison.OrdinalIgnoreCase)))
                throw Md.Exists("User-Defined Fields", "CUFD");
            string dflt = string.IsNullOrEmpty(DefaultValue) ? "" : " DEFAULT '" + DefaultValue.Replace("'", "''") + "'";
            db.Exec("ALTER TABLE " + Store.Q(table) + " ADD COLUMN " + Store.Q("U_" + alias) + " " + SqlType() + dflt);
            TableName = table;
            FieldID = Convert.ToInt32(db.Scalar("SELECT COALESCE(MAX(FieldID),-1)+1 FROM CUFD WHERE upper(TableID)=upper(@p0)", table));
            db.Exec("INSERT INTO CUFD (TableID, FieldID, AliasID, Descr, TypeID, EditType, SizeID, EditSize, Dflt, \"NotNull\", RTable) " +
                    "VALUES (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10)",
                table, FieldID, alias, Description, TypeIds[(int)Type].ToString(), SubType == BoFldSubTypes.st_None ? "" : ((char)SubType).ToString(),
                EffSize(), EffSize(), DefaultValue ?? "", Mandatory == BoYesNoEnum.tYES ? "Y" : "N", LinkedTable ?? "");
            SaveValidValues(db);
            return 0;
        });

        public int Update() => Store.Run(company, () =>
        {
            var db = company.Database;
            if (FieldID < 0) throw Md.NotFound();
            // Only the CUFD row changes in this stub; the table column keeps the type and size it
            // was created with. The DI API enlarges the column when EditSize grows.
            if (db.Exec("UPDATE CUFD SET Descr=@p0, EditSize=@p1, SizeID=@p1, Dflt=@p2, \"NotNull\"=@p3, RTable=@p4 WHERE upper(TableID)=upper(@p5) AND FieldID=@p6",
                    Description, EffSize(), DefaultValue ?? "", Mandatory == BoYesNoEnum.tYES ? "Y" : "N", LinkedTable ?? "", Table, FieldID) == 0)
                throw Md.NotFound();
            SaveValidValues(db);
            return 0;
        });

        public int Remove() => Store.Run(company, () =>
        {
            var db = company.Database;
            if (FieldID < 0 || db.Exec("DELETE FROM CUFD WHERE upper(TableID)=upper(@p0) AND FieldID=@p1", Table, FieldID) == 0) throw Md.NotFound();
            db.Exec("DELETE FROM UFD1 WHERE upper(TableID)=upper(@p0) AND FieldID=@p1", Table, FieldID);
            if (db.Columns(Table).Contains("U_" + Alias)) db.Exec("ALTER TABLE " + Store.Q(Table) + " DROP COLUMN " + Store.Q("U_" + Alias));
            FieldID = -1;
            return 0;
        });
    }

    /// <summary>Valid values of a user field: Value/Description write the current line, Add() starts a new one.</summary>
    public class ValidValuesMD
    {
        readonly List<string[]> lines = new List<string[]> { new[] { "", "" } };
        int cur;

        internal void Load(IEnumerable<Tuple<string, string>> values)
        {
            lines.Clear();
            foreach (var v in values) lines.Add(new[] { v.Item1, v.Item2 });
            lines.Add(new[] { "", "" });
            cur = lines.Count - 1;
        }

        internal IEnumerable<Tuple<string, string>> Values()
        {
            var seen = new Dictionary<string, string>();
            var order = new List<string>();
            foreach (var l in lines.Where(l => l[0] != ""))
            {
                if (!seen.ContainsKey(l[0])) order.Add(l[0]);
                seen[l[0]] = l[1];
            }
            return order.Select(v => Tuple.Create(v, seen[v]));
        }

        public int Count => lines.Count(l => l[0] != "");
        public string Value { get => lines[cur][0]; set => lines[cur][0] = value ?? ""; }
        public string Description { get => lines[cur][1]; set => lines[cur][1] = value ?? ""; }
        public void SetCurrentLine(int LineNum) { if (LineNum < 0 || LineNum >= lines.Count) throw new System.Runtime.InteropServices.COMException("Row out of range"); cur = LineNum; }
        public void Add() { if (lines[lines.Count - 1][0] != "") lines.Add(new[] { "", "" }); cur = lines.Count - 1; }
        public void Delete()
        {
            lines.RemoveAt(cur);
            if (lines.Count == 0 || lines[lines.Count - 1][0] != "") lines.Add(new[] { "", "" });
            cur = Math.Min(cur, lines.Count - 1);
        }
    }
}
