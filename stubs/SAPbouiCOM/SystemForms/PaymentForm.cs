// Stand-in for SAP Business One's client / UI API (SAPbouiCOM): what SAP does on its Incoming and Outgoing Payments
// (forms 170 and 426) and their Payment Means (146 and 196): a new payment's defaults, the means opened by Ctrl+Y with
// the balance due, and Add, which writes the payment through the DI API's Payments object (it posts the journal entry).
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace SAPbouiCOM
{
    internal static class PaymentForm
    {
        static bool Incoming(Form f) { return f.TypeEx == "170" || f.TypeEx == "146"; }

        static DBDataSource Head(Form f) { return f.DataSources.DBDataSources.Item(Incoming(f) ? "ORCT" : "OVPM"); }

        static DBDataSource Accounts(Form f) { return f.DataSources.DBDataSources.Item(Incoming(f) ? "RCT4" : "VPM4"); }

        static string Q(string v) { return "'" + v.Replace("'", "''") + "'"; }

        /// <summary>A new payment: today's dates, the local currency, the default series, customer (incoming) or vendor; one empty account line.</summary>
        internal static void New(Form f)
        {
            string obj = Incoming(f) ? "24" : "46";
            var series = (ComboBox)f.Items.Item("87").Specific;
            if (series.ValidValues.Count == 0)
            {
                foreach (var r in Db.Select("SELECT \"Series\", \"SeriesName\" FROM \"NNM1\" WHERE \"ObjectCode\" = " + Q(obj) + " ORDER BY \"Series\""))
                    series.ValidValues.Add(r["Series"], r["SeriesName"]);
                foreach (var r in Db.Select("SELECT \"CurrCode\", \"CurrName\" FROM \"OCRN\" ORDER BY \"CurrCode\""))
                    ((ComboBox)f.Items.Item("74").Specific).ValidValues.Add(r["CurrCode"], r["CurrName"]);
            }
            var head = Head(f);
            string today = DateTime.Today.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
            foreach (var c in new[] { "DocDate", "DocDueDate", "TaxDate" }) head.SetValue(c, 0, today);
            head.SetValue("DocCurr", 0, Db.Select("SELECT \"MainCurncy\" FROM \"OADM\"")[0]["MainCurncy"]);
            head.SetValue("Series", 0, Db.Select("SELECT \"DfltSeries\" FROM \"ONNM\" WHERE \"ObjectCode\" = " + Q(obj)).Select(r => r["DfltSeries"]).FirstOrDefault() ?? "");
            head.SetValue("DocType", 0, Incoming(f) ? "C" : "S");
            var lines = (Matrix)f.Items.Item("71").Specific;
            if (lines.RowCount == 0) lines.AddRow();
        }

        /// <summary>Ctrl+Y on a payment: its Payment Means on the payment's data sources, the balance due being the account lines' total.</summary>
        internal static void Means(Form payment)
        {
            ((Matrix)payment.Items.Item("71").Specific).FlushToDataSource();
            SystemForms.Open(payment.App, Incoming(payment) ? "146" : "196", parent: payment);
        }

        /// <summary>The balance due (12) of the payment means: the total of the payment's account lines.</summary>
        internal static void Due(Form means)
        {
            var lines = Accounts(means);
            double due = 0;
            for (int i = 0; i < lines.Size; i++) due += Number(lines.GetValue("SumApplied", i));
            means.Items.Item("12").Value = due.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>The payment's totals: 77 of its account lines' amounts, 82 of their amounts in the payment's currency.</summary>
        internal static void Totals(Form f)
        {
            var m = (Matrix)f.Items.Item("71").Specific;
            Func<string, string> sum = c => Enumerable.Range(1, m.RowCount).Sum(r => Number(m.GetCell(m.Columns.Item(c), r))).ToString(CultureInfo.InvariantCulture);
            Head(f).SetValue("DocTotal", Head(f).Offset, sum("5"));
            Head(f).SetValue("DocTotalFC", Head(f).Offset, sum("10000024"));
        }

        /// <summary>An amount as the client reads it: the company's decimal comma too (the add-ons write amounts in SAP's format).</summary>
        static double Number(string v)
        {
            double d;
            return double.TryParse(v.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        /// <summary>Add: the payment with its cash means and account lines (and their user-defined fields) through the DI API; returns its DocEntry.</summary>
        internal static string Save(Form f)
        {
            var head = Head(f);
            Func<string, string> h = c => head.GetValue(c, head.Offset).Trim();
            var p = (SAPbobsCOM.Payments)Db.Company.GetBusinessObject(Incoming(f) ? SAPbobsCOM.BoObjectTypes.oIncomingPayments : SAPbobsCOM.BoObjectTypes.oVendorPayments);
            p.DocType = h("DocType") == "A" ? SAPbobsCOM.BoRcptTypes.rAccount : h("DocType") == "S" ? SAPbobsCOM.BoRcptTypes.rSupplier : SAPbobsCOM.BoRcptTypes.rCustomer;
            p.CardCode = h("CardCode");
            p.DocCurrency = h("DocCurr");
            p.DocDate = DateTime.ParseExact(h("DocDate"), "yyyyMMdd", CultureInfo.InvariantCulture);
            int series;
            if (int.TryParse(h("Series"), out series)) p.Series = series;
            p.CashAccount = h("CashAcct");
            p.CashSum = Number(h("CashSum"));
            foreach (SAPbobsCOM.Field u in p.UserFields.Fields) u.Value = h(u.Name);
            var lines = Accounts(f);
            bool first = true;
            for (int i = 0; i < lines.Size; i++)
            {
                Func<string, string> l = c => lines.GetValue(c, i).Trim();
                if (l("AcctCode").Length == 0) continue;
                if (!first) p.AccountPayments.Add();
                first = false;
                p.AccountPayments.AccountCode = l("AcctCode");
                p.AccountPayments.SumPaid = Number(l("SumApplied"));
                p.AccountPayments.Decription = l("Descrip");
                p.AccountPayments.VatGroup = l("VatGroup");
                p.AccountPayments.ProfitCenter = l("OcrCode");
                p.AccountPayments.ProjectCode = l("Project");
                foreach (SAPbobsCOM.Field u in p.AccountPayments.UserFields.Fields) u.Value = l(u.Name);
            }
            int code; string msg, key;
            if (p.Add() != 0) { Db.Company.GetLastError(out code, out msg); throw new COMException(msg); }
            Db.Company.GetNewObjectCode(out key);
            return key;
        }
    }
}
