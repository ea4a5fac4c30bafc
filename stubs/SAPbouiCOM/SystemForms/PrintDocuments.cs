// Stand-in for SAP Business One's client (SAPbouiCOM): SAP's document printing — the selection criteria 184 (menu
// 2058: document type, number and posting date ranges) whose OK lists the documents in 191, where Print prints the
// rows selected (the client prints "[print] <type> <numbers>").
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAPbouiCOM
{
    internal static class PrintDocuments
    {
        /// <summary>The document tables by type, as item "3" of 184 offers them ("13 --" …).</summary>
        static readonly Dictionary<string, string> tables = new Dictionary<string, string> { { "13", "OINV" }, { "14", "ORIN" } };

        static readonly Dictionary<string, string> typeOf = new Dictionary<string, string>();

        /// <summary>184 "1": the documents of the criteria in the list 191.</summary>
        internal static bool SelectionPressed(Form f, string uid)
        {
            if (uid == "2") { UserActions.CloseForm(f); return true; }
            if (uid != "1") return true;
            Func<string, string> v = i => f.Items.Item(i).Value.Replace("'", "''");
            string criteria = string.Join("|", v("3").Split(' ')[0], v("11"), v("13"), ShownDate.FromShown(v("10000080")), ShownDate.FromShown(v("10000081")));
            SystemForms.Open(f.App, "191", criteria);
            return true;
        }

        /// <summary>191: document numbers (column 1) of the type within the number and posting date ranges.</summary>
        internal static void FillList(Form f, string criteria)
        {
            var c = (criteria ?? "").Split('|');
            string table;
            var m = (Matrix)f.Items.Item("3").Specific;
            if (c.Length < 5 || !tables.TryGetValue(c[0], out table)) return;
            typeOf[f.UniqueID] = c[0];
            string where = (c[1].Length > 0 ? " AND \"DocNum\">=" + int.Parse(c[1]) : "") + (c[2].Length > 0 ? " AND \"DocNum\"<=" + int.Parse(c[2]) : "")
                + (c[3].Length > 0 ? " AND \"DocDate\">='" + c[3] + "'" : "") + (c[4].Length > 0 ? " AND \"DocDate\"<='" + c[4] + "'" : "");
            foreach (var d in Db.Select("SELECT \"DocNum\" FROM \"" + table + "\" WHERE 1=1" + where + " ORDER BY \"DocNum\""))
            {
                m.AddRow();
                m.SetCell(m.Columns.Item("0"), m.RowCount, m.RowCount.ToString());
                m.SetCell(m.Columns.Item("1"), m.RowCount, d["DocNum"]);
            }
        }

        /// <summary>191 "1" (Print): the selected documents are printed and the list closes.</summary>
        internal static bool PrintPressed(Form f, string uid)
        {
            if (uid == "2") { UserActions.CloseForm(f); return true; }
            if (uid != "1") return true;
            var m = (Matrix)f.Items.Item("3").Specific;
            var printed = Enumerable.Range(1, m.RowCount).Where(m.IsRowSelected).Select(r => m.GetCell(m.Columns.Item("1"), r)).ToList();
            Client.Print("[print] " + typeOf[f.UniqueID] + " " + string.Join(", ", printed));
            UserActions.CloseForm(f);
            return true;
        }
    }
}
