// Stand-in for SAP Business One's DI API (SAPbobsCOM): UserObjectsMD — user-defined object registration in
// OUDO with its child tables (UDO1), find columns (UDO2), form columns (UDO3) and enhanced form columns (UDO4).
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAPbobsCOM
{
    /// <summary>
    /// Keeps a user-defined object's header in a Bag keyed by OUDO column names, and its four line
    /// collections in Lines objects that Parts() pairs with the tables UDO1 to UDO4. GetByKey
    /// replaces the header and rebuilds every collection from its table in LineNum order. Add and
    /// Update validate through Check and write the header; SaveLines then deletes each table's rows
    /// for the code and reinserts the filled lines numbered from 1, giving that number to a missing
    /// SonNum or ColumnNum. Add also creates an ONNM entry and a 'Primary' NNM1 series when
    /// ManageSeries is yes and the code has none. Remove deletes the header and the rows of every
    /// line table.
    /// </summary>
    public class UserObjectsMD
    {
        readonly Company company;
        Bag h = new Bag();
        internal UserObjectsMD(Company c) { company = c; }

        public string Code { get => h.S("Code"); set => h["Code"] = value; }
        public string Name { get => h.S("Name"); set => h["Name"] = value; }
        public string TableName { get => h.S("TableName"); set => h["TableName"] = value; }
        public string LogTableName { get => h.S("LogTable"); set => h["LogTable"] = value; }
        public string ExtensionName { get => h.S("ExtName"); set => h["ExtName"] = value; }
        public BoUDOObjType ObjectType { get => h.I("TYPE") == 3 ? BoUDOObjType.boud_Document : BoUDOObjType.boud_MasterData; set => h["TYPE"] = (int)value; }
        public BoYesNoEnum CanCancel { get => h.Y("CanCancel"); set => h["CanCancel"] = value; }
        public BoYesNoEnum CanClose { get => h.Y("CanClose"); set => h["CanClose"] = value; }
        public BoYesNoEnum CanCreateDefaultForm { get => h.Y("CanDefForm"); set => h["CanDefForm"] = value; }
        public BoYesNoEnum CanDelete { get => h.Y("CanDelete"); set => h["CanDelete"] = value; }
        public BoYesNoEnum CanFind { get => h.Y("CanFind"); set => h["CanFind"] = value; }
        public BoYesNoEnum CanLog { get => h.Y("CanLog"); set => h["CanLog"] = value; }
        public BoYesNoEnum CanYearTransfer { get => h.Y("CanYrTrnsf"); set => h["CanYrTrnsf"] = value; }
        public BoYesNoEnum ManageSeries { get => h.Y("MngSeries"); set => h["MngSeries"] = value; }
        public BoYesNoEnum OverwriteDllfile { get => h.Y("OvrWrtDll"); set => h["OvrWrtDll"] = value; }
        public BoYesNoEnum CanArchive { get => h.Y("CanArchive"); set => h["CanArchive"] = value; }
        public BoYesNoEnum EnableEnhancedForm { get => h.Y("EnableEnha"); set => h["EnableEnha"] = value; }
        public BoYesNoEnum RebuildEnhancedForm { get => h.Y("RebuildEnh"); set => h["RebuildEnh"] = value; }
        public BoYesNoEnum UseUniqueFormType { get => h.Y("UseUniqueF"); set => h["UseUniqueF"] = value; }
        public BoYesNoEnum MenuItem { get => h.Y("MenuItem"); set => h["MenuItem"] = value; }
        public string MenuUID { get => h.S("MenuUID"); set => h["MenuUID"] = value; }
        public string MenuCaption { get => h.S("MenuCapt"); set => h["MenuCapt"] = value; }
        public int FatherMenuID { get => h.I("FatherMenu"); set => h["FatherMenu"] = value; }
        public int Position { get => h.I("Position"); set => h["Position"] = value; }

        public UserObjectMD_ChildTables ChildTables { get; private set; } = new UserObjectMD_ChildTables();
        public UserObjectMD_FindColumns FindColumns { get; private set; } = new UserObjectMD_FindColumns();
        public UserObjectMD_FormColumns FormColumns { get; private set; } = new UserObjectMD_FormColumns();
        public UserObjectMD_EnhancedFormColumns EnhancedFormColumns { get; private set; } = new UserObjectMD_EnhancedFormColumns();

        // line table, the line's number column, the collection's lines
        IEnumerable<Tuple<string, string, Lines>> Parts() => new[]
        {
            Tuple.Create("UDO1", "SonNum", ChildTables.L), Tuple.Create("UDO2", "ColumnNum", FindColumns.L),
            Tuple.Create("UDO3", "ColumnNum", FormColumns.L), Tuple.Create("UDO4", "ColumnNum", EnhancedFormColumns.L)
        };

        public bool GetByKey(string Code)
        {
            var db = company.Database;
            var b = Store.Load(db, "SELECT * FROM OUDO WHERE Code=@p0", Code);
            if (b == null) return false;
            h = b;
            ChildTables = new UserObjectMD_ChildTables(); FindColumns = new UserObjectMD_FindColumns();
            FormColumns = new UserObjectMD_FormColumns(); EnhancedFormColumns = new UserObjectMD_EnhancedFormColumns();
            foreach (var p in Parts())
            {
                var rows = Store.LoadAll(db, "SELECT * FROM " + p.Item1 + " WHERE Code=@p0 ORDER BY LineNum", Code);
                foreach (var r in rows) { r.Remove("Code"); r.Remove("LineNum"); }
                p.Item3.Load(rows);
            }
            return true;
        }

        void Check(Db db)
        {
            if (Code == "" || Code.Length > 20) throw new SboError(-5002, "Invalid code '" + Code + "'");
            if (!Md.UdtExists(db, TableName)) throw new SboError(-5002, "Table '" + TableName + "' is not a user-defined table");
            foreach (var t in ChildTables.L.Filled)
                if (!Md.UdtExists(db, t.S("TableName"))) throw new SboError(-5002, "Table '" + t.S("TableName") + "' is not a user-defined table");
        }

        void SaveLines(Db db)
        {
            foreach (var p in Parts())
            {
                db.Exec("DELETE FROM " + p.Item1 + " WHERE Code=@p0", Code);
                int n = 0;
                foreach (var line in p.Item3.Filled)
                {
                    var row = line.Copy();
                    n++;
                    row["Code"] = Code; row["LineNum"] = n;
                    if (!row.ContainsKey(p.Item2)) row[p.Item2] = n;
                    Store.Insert(db, p.Item1, row);
                }
            }
        }

        public int Add() => Store.Run(company, () =>
        {
            var db = company.Database;
            Check(db);
            if (Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM OUDO WHERE Code=@p0", Code)) > 0) throw Md.Exists("User-Defined Objects", "OUDO");
            if (!h.ContainsKey("TYPE")) h["TYPE"] = (int)BoUDOObjType.boud_MasterData;
            Store.Insert(db, "OUDO", h);
            SaveLines(db);
            if (ManageSeries == BoYesNoEnum.tYES && Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM ONNM WHERE ObjectCode=@p0", Code)) == 0)
            {
                int series = Store.NextKey(db, "NNM1", "Series");
                db.Exec("INSERT INTO ONNM (ObjectCode, AutoKey, DfltSeries) VALUES (@p0, 1, @p1)", Code, series);
                db.Exec("INSERT INTO NNM1 (Series, ObjectCode, SeriesName, InitialNum, NextNumber) VALUES (@p0, @p1, 'Primary', 1, 1)", series, Code);
            }
            return 0;
        });

        public int Update() => Store.Run(company, () =>
        {
            var db = company.Database;
            Check(db);
            if (Store.Update(db, "OUDO", h, "Code") == 0) throw Md.NotFound();
            SaveLines(db);
            return 0;
        });

        public int Remove() => Store.Run(company, () =>
        {
            var db = company.Database;
            if (db.Exec("DELETE FROM OUDO WHERE Code=@p0", Code) == 0) throw Md.NotFound();
            foreach (var p in Parts()) db.Exec("DELETE FROM " + p.Item1 + " WHERE Code=@p0", Code);
            return 0;
        });
    }

    public class UserObjectMD_ChildTables
    {
        internal readonly Lines L = new Lines();
        public int Count => L.Count;
        public void Add() => L.Add();
        public void SetCurrentLine(int LineNum) => L.SetCurrentLine(LineNum);
        public string TableName { get => L.Row.S("TableName"); set => L.Row["TableName"] = value; }
        public string LogTableName { get => L.Row.S("LogName"); set => L.Row["LogName"] = value; }
    }

    public class UserObjectMD_FindColumns
    {
        internal readonly Lines L = new Lines();
        public int Count => L.Count;
        public void Add() => L.Add();
        public void SetCurrentLine(int LineNum) => L.SetCurrentLine(LineNum);
        public string ColumnAlias { get => L.Row.S("ColAlias"); set => L.Row["ColAlias"] = value; }
        public string ColumnDescription { get => L.Row.S("ColumnDesc"); set => L.Row["ColumnDesc"] = value; }
    }

    public class UserObjectMD_FormColumns
    {
        internal readonly Lines L = new Lines();
        public int Count => L.Count;
        public void Add() => L.Add();
        public void SetCurrentLine(int LineNum) => L.SetCurrentLine(LineNum);
        public int SonNumber { get => L.Row.I("SonNum"); set => L.Row["SonNum"] = value; }
        public string FormColumnAlias { get => L.Row.S("ColAlias"); set => L.Row["ColAlias"] = value; }
        public string FormColumnDescription { get => L.Row.S("ColumnDesc"); set => L.Row["ColumnDesc"] = value; }
        public BoYesNoEnum Editable { get => L.Row.Y("Editable"); set => L.Row["Editable"] = value; }
    }

    public class UserObjectMD_EnhancedFormColumns
    {
        internal readonly Lines L = new Lines();
        public int Count => L.Count;
        public void Add() => L.Add();
        public void SetCurrentLine(int LineNum) => L.SetCurrentLine(LineNum);
        public int ChildNumber { get => L.Row.I("SonNum"); set => L.Row["SonNum"] = value; }
        public int ColumnNumber { get => L.Row.I("ColumnNum"); set => L.Row["ColumnNum"] = value; }
        public string ColumnAlias { get => L.Row.S("ColAlias"); set => L.Row["ColAlias"] = value; }
        public string ColumnDescription { get => L.Row.S("ColumnDesc"); set => L.Row["ColumnDesc"] = value; }
        public BoYesNoEnum Editable { get => L.Row.Y("Editable"); set => L.Row["Editable"] = value; }
        public BoYesNoEnum ColumnIsUsed { get => L.Row.Y("ColIsUsed"); set => L.Row["ColIsUsed"] = value; }
    }
}
