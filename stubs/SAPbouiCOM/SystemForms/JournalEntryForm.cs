// Stand-in for SAP Business One's client / UI API (SAPbouiCOM): what Add on SAP's Journal Entry form (392) writes,
// the entry of the form's header (OJDT) and lines (JDT1) through the DI API's journal entries object.
using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace SAPbouiCOM
{
    internal static class JournalEntryForm
    {
        /// <summary>
        /// Adds the entry: the header's dates and remarks, a line per row with a G/L account or business partner code (a
        /// partner's line posts to its control account), its debit or credit, profit centre, project and remarks; returns its TransId.
        /// </summary>
        internal static string Save(Form f)
        {
            var head = f.DataSources.DBDataSources.Item("OJDT");
            var lines = f.DataSources.DBDataSources.Item("JDT1");
            var admin = Db.Company.GetCompanyService().GetAdminInfo();
            var je = (SAPbobsCOM.JournalEntries)Db.Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oJournalEntries);
            je.Memo = head.GetValue("Memo", 0);
            je.ReferenceDate = Date(head.GetValue("RefDate", 0), admin, DateTime.Today);
            je.DueDate = Date(head.GetValue("DueDate", 0), admin, je.ReferenceDate);
            je.TaxDate = Date(head.GetValue("TaxDate", 0), admin, je.ReferenceDate);
            je.VatDate = Date(head.GetValue("VatDate", 0), admin, je.ReferenceDate);
            int n = 0;
            for (int i = 0; i < lines.Size; i++)
            {
                string account = lines.GetValue("ShortName", i).Trim();
                if (account.Length == 0) continue;
                if (n++ > 0) je.Lines.Add();
                var bp = Db.Select("SELECT \"DebPayAcct\" FROM \"OCRD\" WHERE \"CardCode\" = '" + account.Replace("'", "''") + "'");
                je.Lines.ShortName = account;
                je.Lines.AccountCode = bp.Count > 0 ? bp[0]["DebPayAcct"] : account;
                // Foreign-currency amounts and the other line fields of SAP's form are not
                // written, unlike SAP's own Add.
                je.Lines.Debit = Number(lines.GetValue("Debit", i), admin);
                je.Lines.Credit = Number(lines.GetValue("Credit", i), admin);
                je.Lines.CostingCode = lines.GetValue("ProfitCode", i);
                je.Lines.ProjectCode = lines.GetValue("Project", i);
                je.Lines.LineMemo = lines.GetValue("LineMemo", i);
            }
            if (je.Add() != 0)
            {
                int code; string message;
                Db.Company.GetLastError(out code, out message);
                throw new COMException(message, code);
            }
            string key;
            Db.Company.GetNewObjectCode(out key);
            return key;
        }

        /// <summary>A date as the data source holds it (yyyyMMdd) or as the user typed it (the company's date format).</summary>
        static DateTime Date(string v, SAPbobsCOM.AdminInfo admin, DateTime none)
        {
            if (v.Trim().Length == 0) return none;
            string s = admin.DateSeparator;
            string[] formats = { "dd" + s + "MM" + s + "yy", "dd" + s + "MM" + s + "yyyy", "MM" + s + "dd" + s + "yy", "MM" + s + "dd" + s + "yyyy", "yyyy" + s + "MM" + s + "dd", "dd" + s + "MMMM" + s + "yyyy", "yy" + s + "MM" + s + "dd" };
            DateTime d;
            if (DateTime.TryParseExact(v.Trim(), new[] { "yyyyMMdd", formats[(int)admin.DateTemplate] }, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return d;
            throw new COMException("Invalid date: " + v);
        }

        /// <summary>An amount as the user typed it (the company's separators), or as the data source holds it.</summary>
        static double Number(string v, SAPbobsCOM.AdminInfo admin)
        {
            string s = v.Trim();
            if (admin.ThousandsSeparator.Length > 0) s = s.Replace(admin.ThousandsSeparator, "");
            s = s.Replace(admin.DecimalSeparator, ".");
            double d;
            return s.Length == 0 ? 0 : double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : throw new COMException("Invalid amount: " + v);
        }
    }
}
