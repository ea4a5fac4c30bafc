// Stand-in for SAP Business One's client / UI API (SAPbouiCOM): what SAP does on the form of a user-defined object
// (OUDO: a document, TYPE 3, keyed by DocEntry, or master data, TYPE 1, keyed by Code): Add and Update save the
// form's records, Find loads the record whose bound values were typed, the record navigation and Remove. Find and the
// record navigation also serve the object a SAP system form shows (a document, a journal entry).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace SAPbouiCOM
{
    internal static class ObjectForms
    {
        /// <summary>The UDO (Code, TableName, TYPE) of the form's object type, or null.</summary>
        internal static Dictionary<string, string> Udo(Form f)
        {
            if (string.IsNullOrEmpty(f.BusinessObject.Type)) return null;
            return Db.Select("SELECT \"Code\", \"TableName\", \"TYPE\" FROM \"OUDO\" WHERE \"Code\" = " + Q(f.BusinessObject.Type)).FirstOrDefault();
        }

        /// <summary>
        /// What Find and the record navigation act on: the form's UDO, or the SAP object a system form shows (Code: its
        /// object type, TableName: its header data source, Key: SAP's key of the object; its other data sources are its lines).
        /// </summary>
        internal static Dictionary<string, string> Record(Form f)
        {
            var udo = Udo(f);
            string key = udo == null ? SystemForms.ObjectKey(f) : null;
            if (key == null) return udo;
            return new Dictionary<string, string> { { "Code", f.BusinessObject.Type }, { "TableName", f.DataSources.DBDataSources.Item(0).TableName }, { "TYPE", "3" }, { "Key", key }, { "LineKey", SystemForms.LineKey(f) } };
        }

        static string KeyColumn(Dictionary<string, string> udo) { string k; return udo.TryGetValue("Key", out k) ? k : udo["TYPE"] == "1" ? "Code" : "DocEntry"; }

        static DBDataSource Head(Form f, Dictionary<string, string> udo)
        {
            return f.DataSources.DBDataSources.Item(udo.ContainsKey("Key") ? udo["TableName"] : "@" + udo["TableName"].TrimStart('@'));
        }

        /// <summary>The form's child data sources of the UDO (UDO1), in their order (a system form: its line data sources).</summary>
        static IEnumerable<DBDataSource> Children(Form f, Dictionary<string, string> udo)
        {
            if (udo.ContainsKey("Key")) return f.DataSources.DBDataSources.Cast<DBDataSource>().Skip(1).Where(ds => ds.Columns.Contains(udo["LineKey"], StringComparer.OrdinalIgnoreCase));
            return Db.Select("SELECT \"TableName\" FROM \"UDO1\" WHERE \"Code\" = " + Q(udo["Code"]) + " ORDER BY \"SonNum\"")
                .Select(c => f.DataSources.DBDataSources.Find("@" + c["TableName"].TrimStart('@'))).Where(ds => ds != null);
        }

        static IEnumerable<Matrix> Matrices(Form f)
        {
            return f.Items.All.Where(i => i.Type == BoFormItemTypes.it_MATRIX).Select(i => (Matrix)i.Specific);
        }

        /// <summary>The key of the record the form shows ("" in add or find mode).</summary>
        static string CurrentKey(Form f, Dictionary<string, string> udo)
        {
            if (f.Mode == BoFormMode.fm_ADD_MODE || f.Mode == BoFormMode.fm_FIND_MODE) return "";
            var head = Head(f, udo);
            return head.Size == 0 ? "" : head.GetValue(KeyColumn(udo), head.Offset);
        }

        /// <summary>Writes the form's records of the UDO (a new record, or the record's update); returns its key.</summary>
        internal static string Save(Form f, Dictionary<string, string> udo, bool add)
        {
            string code = udo["Code"];
            bool document = udo["TYPE"] != "1";
            var head = Head(f, udo);
            var values = head.Columns.ToDictionary(c => c, c => head.GetValue(c, head.Offset), StringComparer.OrdinalIgnoreCase);
            string key = values[KeyColumn(udo)];
            if (!document && key.Length == 0) throw new COMException("Enter a value in the field Code");
            if (add && document)
            {
                key = Db.Select("SELECT COALESCE(MAX(\"DocEntry\"), 0) + 1 AS \"N\" FROM \"" + head.TableName + "\"")[0]["N"];
                if (values["Series"].Length == 0) values["Series"] = Db.Select("SELECT \"DfltSeries\" FROM \"ONNM\" WHERE \"ObjectCode\" = " + Q(code)).Select(r => r["DfltSeries"]).FirstOrDefault() ?? "";
                var next = Db.Select("SELECT \"NextNumber\" FROM \"NNM1\" WHERE \"Series\" = " + Q(values["Series"])).Select(r => r["NextNumber"]).FirstOrDefault();
                values["DocNum"] = next ?? key;
                if (next != null) Db.Exec("UPDATE \"NNM1\" SET \"NextNumber\" = " + (int.Parse(next) + 1) + " WHERE \"Series\" = " + Q(values["Series"]));
                values["DocEntry"] = key; values["Object"] = code;
                head.SetValue("DocEntry", head.Offset, key); head.SetValue("DocNum", head.Offset, values["DocNum"]);
            }
            if (add)
            {
                if (!document && Db.Select("SELECT 1 AS \"X\" FROM \"" + head.TableName + "\" WHERE \"Code\" = " + Q(key)).Count > 0)
                    throw new COMException("This entry already exists in the following tables: " + head.TableName + " (ODBC -2035)");
                if (!document && values["Name"].Length == 0) values["Name"] = key;
                if (!document) { values["DocEntry"] = Db.Select("SELECT COALESCE(MAX(\"DocEntry\"), 0) + 1 AS \"N\" FROM \"" + head.TableName + "\"")[0]["N"]; values["Object"] = code; }
                values["CreateDate"] = DateTime.Today.ToString("yyyyMMdd");
                values["UserSign"] = Db.Company.UserSignature.ToString(CultureInfo.InvariantCulture);
                Db.Exec(Insert(head, values));
            }
            else
            {
                values["UpdateDate"] = DateTime.Today.ToString("yyyyMMdd");
                Db.Exec("UPDATE \"" + head.TableName + "\" SET " + string.Join(", ", values.Where(v => v.Key != KeyColumn(udo)).Select(v => "\"" + v.Key + "\" = " + Value(head, v.Key, v.Value))) + " WHERE \"" + KeyColumn(udo) + "\" = " + Q(key));
            }
            foreach (var ds in Children(f, udo))
            {
                Db.Exec("DELETE FROM \"" + ds.TableName + "\" WHERE \"" + KeyColumn(udo) + "\" = " + Q(key));
                for (int i = 0; i < ds.Size; i++)
                {
                    var row = ds.Columns.ToDictionary(c => c, c => ds.GetValue(c, i), StringComparer.OrdinalIgnoreCase);
                    row[KeyColumn(udo)] = key; row["LineId"] = (i + 1).ToString(CultureInfo.InvariantCulture);
                    if (row.ContainsKey("VisOrder")) row["VisOrder"] = i.ToString(CultureInfo.InvariantCulture);
                    if (row.ContainsKey("Object")) row["Object"] = code;
                    Db.Exec(Insert(ds, row));
                    ds.SetValue(KeyColumn(udo), i, key); ds.SetValue("LineId", i, row["LineId"]);
                }
            }
            return key;
        }

        /// <summary>"1" in find mode: the first record (by key) whose values equal those typed into the items bound to the header.</summary>
        internal static void Find(Form f, Dictionary<string, string> udo)
        {
            var head = Head(f, udo);
            var typed = f.Items.All.Where(i => i.Bind.IsDb && string.Equals(i.Bind.TableName, head.TableName, StringComparison.OrdinalIgnoreCase) && i.Value.Length > 0)
                .Select(i => "\"" + i.Bind.Alias + "\" = " + Value(head, i.Bind.Alias, i.Value)).Distinct().ToList();
            string key = Db.Select("SELECT \"" + KeyColumn(udo) + "\" AS \"K\" FROM \"" + head.TableName + "\"" + (typed.Count > 0 ? " WHERE " + string.Join(" AND ", typed) : "") + Order(udo, ""))
                .Select(r => r["K"]).FirstOrDefault();
            if (key == null) f.App.StatusBar.SetText("No matching records found (ODBC -2028)");
            else Load(f, udo, key);
        }

        /// <summary>Record navigation 1288 (next), 1289 (previous), 1290 (first), 1291 (last), from the record the form shows.</summary>
        internal static void Navigate(Form f, Dictionary<string, string> udo, string menu)
        {
            var head = Head(f, udo);
            string current = CurrentKey(f, udo), k = "\"" + KeyColumn(udo) + "\"";
            string cur = udo["TYPE"] == "1" ? Q(current) : current;
            bool last = menu == "1291" || (menu == "1289" && current.Length == 0);
            string where = current.Length == 0 || menu == "1290" || menu == "1291" ? "" : " WHERE " + k + (menu == "1288" ? " > " : " < ") + cur;
            string key = Db.Select("SELECT " + k + " AS \"K\" FROM \"" + head.TableName + "\"" + where + Order(udo, last || menu == "1289" ? " DESC" : ""))
                .Select(r => r["K"]).FirstOrDefault();
            if (key != null) Load(f, udo, key);
        }

        static string Order(Dictionary<string, string> udo, string dir) { return " ORDER BY \"" + KeyColumn(udo) + "\"" + dir; }

        /// <summary>Loads a record into the form (header and child data sources, the matrices); FORM_DATA_LOAD before and after.</summary>
        internal static void Load(Form f, Dictionary<string, string> udo, string key)
        {
            if (!f.App.FireFormDataEvent(Info(f, BoEventTypes.et_FORM_DATA_LOAD, true, key))) return;
            var head = Head(f, udo);
            head.Query(KeyCondition(udo, key));
            foreach (var ds in Children(f, udo))
            {
                ds.Query(KeyCondition(udo, key, true));
            }
            foreach (var m in Matrices(f)) m.LoadFromDataSource();
            f.Mode = BoFormMode.fm_OK_MODE;
            f.App.FireFormDataEvent(Info(f, BoEventTypes.et_FORM_DATA_LOAD, false, key));
        }

        /// <summary>Remove (1283): SAP asks first, then deletes the record and its lines; the form goes to add mode.</summary>
        internal static void Remove(Form f, Dictionary<string, string> udo)
        {
            string key = CurrentKey(f, udo);
            if (key.Length == 0) return;
            if (f.App.MessageBox("Removal of data is irreversible. Continue?", 1, "Yes", "No") != 1) return;
            if (!f.App.FireFormDataEvent(Info(f, BoEventTypes.et_FORM_DATA_DELETE, true, key))) return;
            foreach (var ds in Children(f, udo)) Db.Exec("DELETE FROM \"" + ds.TableName + "\" WHERE \"" + KeyColumn(udo) + "\" = " + Q(key));
            Db.Exec("DELETE FROM \"" + Head(f, udo).TableName + "\" WHERE \"" + KeyColumn(udo) + "\" = " + Q(key));
            f.App.FireFormDataEvent(Info(f, BoEventTypes.et_FORM_DATA_DELETE, false, key));
            Clear(f);
            f.Mode = BoFormMode.fm_ADD_MODE;
        }

        /// <summary>A fresh form: one empty record in each database data source, the matrices empty.</summary>
        internal static void Clear(Form f)
        {
            foreach (DBDataSource ds in f.DataSources.DBDataSources) { ds.Clear(); ds.InsertRecord(0); }
            foreach (var m in Matrices(f)) m.Clear();
        }

        internal static BusinessObjectInfo Info(Form f, BoEventTypes type, bool before, string key)
        {
            return new BusinessObjectInfo
            {
                FormUID = f.UniqueID, FormTypeEx = f.TypeEx, Type = f.BusinessObject.Type, EventType = type,
                BeforeAction = before, ActionSuccess = !before, ObjectKey = key.Length == 0 ? "" : "<DocumentParams><DocEntry>" + key + "</DocEntry></DocumentParams>"
            };
        }

        static Conditions KeyCondition(Dictionary<string, string> udo, string key, bool lines = false)
        {
            var c = new Conditions();
            var k = c.Add();
            k.Alias = lines && udo.ContainsKey("LineKey") ? udo["LineKey"] : KeyColumn(udo); k.Operation = BoConditionOperation.co_EQUAL; k.CondVal = key;
            return c;
        }

        static string Insert(DBDataSource ds, Dictionary<string, string> values)
        {
            var cols = values.Keys.Where(k => values[k].Length > 0).ToList();
            return "INSERT INTO \"" + ds.TableName + "\" (" + string.Join(", ", cols.Select(c => "\"" + c + "\"")) + ") VALUES (" + string.Join(", ", cols.Select(c => Value(ds, c, values[c]))) + ")";
        }

        /// <summary>A value as the column takes it: blank is NULL, dates (yyyyMMdd) as the company database keeps them.</summary>
        static string Value(DBDataSource ds, string column, string v)
        {
            if (v.Length == 0) return "NULL";
            DateTime d;
            if (Db.FieldType(ds.TableName, column) == BoFieldsType.ft_Date && DateTime.TryParseExact(v, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                v = d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            return Q(v);
        }

        static string Q(string s) { return "'" + (s ?? "").Replace("'", "''") + "'"; }
    }
}
