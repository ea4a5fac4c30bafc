// Stand-in for SAP Business One's client (SAPbouiCOM): what SAP does on its internal reconciliation forms —
// the selection criteria 120060803 (menu 9459), the open transactions of the chosen business partners 120060805 whose
// Reconcile asks in a message box (form 0) and reconciles through the DI internal reconciliations service, and the
// reconciliation 10000006 (linked object 321) whose Cancel Reconciliation cancels it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SAPbouiCOM
{
    internal static class Reconciliation
    {
        /// <summary>The origin SAP shows for a journal entry line, by the transaction type of its entry.</summary>
        static readonly Dictionary<string, string> origins = new Dictionary<string, string>
        {
            { "13", "IN" }, { "14", "CN" }, { "18", "PU" }, { "19", "PC" }, { "24", "RC" }, { "46", "PS" }, { "30", "JE" },
        };

        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>The partners whose open transactions a 120060805 shows, by its uid; the last message box's answer.</summary>
        static readonly Dictionary<string, string> partnersOf = new Dictionary<string, string>();
        static int answer;

        static Matrix MatrixOf(Form f, string uid) { return (Matrix)f.Items.Item(uid).Specific; }

        static SAPbobsCOM.InternalReconciliationsService Service()
        {
            return (SAPbobsCOM.InternalReconciliationsService)Db.Company.GetCompanyService().GetBusinessService(SAPbobsCOM.ServiceTypes.InternalReconciliationsService);
        }

        /// <summary>120060803: no business partner chosen yet; the list of several partners has its empty entry row.</summary>
        internal static void FillSelection(Form f, string key)
        {
            f.DataSources.DBDataSources.Item("OCRD").Clear();
            MatrixOf(f, "10000085").AddRow();
        }

        /// <summary>120060803 "Reconcile": the open transactions of the partner (or, with several partners, of those in the list).</summary>
        internal static bool SelectionPressed(Form f, string uid)
        {
            if (uid == "2") { UserActions.CloseForm(f); return true; }
            if (uid != "120000001") return true;
            var m = MatrixOf(f, "10000085");
            var partners = ((CheckBox)f.Items.Item("10000084").Specific).Checked
                ? Enumerable.Range(1, m.RowCount).Select(r => m.GetCell(m.Columns.Item("10000003"), r)).ToList()
                : new List<string> { f.Items.Item("120000008").Value };
            SystemForms.Open(f.App, "120060805", string.Join(",", partners.Where(p => p.Length > 0)));
            return true;
        }

        /// <summary>120060805: the open lines (not yet reconciled) of the partners' journal entries, the date today.</summary>
        internal static void FillOpenItems(Form f, string partners)
        {
            if (partners != null) partnersOf[f.UniqueID] = partners;
            f.DataSources.DBDataSources.Item("OITR").SetValue("ReconDate", 0, DateTime.Today.ToString("yyyyMMdd", Inv));
            var m = MatrixOf(f, "120000039");
            m.Clear();
            string list = string.Join(",", partnersOf[f.UniqueID].Split(',').Where(p => p.Length > 0).Select(p => "'" + p.Replace("'", "''") + "'"));
            if (list.Length == 0) return;
            string currency = Db.Select("SELECT \"MainCurncy\" FROM \"OADM\"")[0]["MainCurncy"];
            foreach (var l in Db.Select("SELECT T1.\"TransId\", T1.\"Line_ID\", T1.\"ShortName\", T1.\"Ref1\", T1.\"FCCurrency\", T0.\"TransType\", T0.\"BaseRef\", T0.\"Number\", " +
                "COALESCE(T1.\"BalDueDeb\",0)-COALESCE(T1.\"BalDueCred\",0) AS \"Balance\", COALESCE(T1.\"BalFcDeb\",0)-COALESCE(T1.\"BalFcCred\",0) AS \"BalanceFC\" " +
                "FROM \"JDT1\" T1 INNER JOIN \"OJDT\" T0 ON T0.\"TransId\"=T1.\"TransId\" WHERE T1.\"ShortName\" IN (" + list + ") " +
                "AND COALESCE(T1.\"BalDueDeb\",0)-COALESCE(T1.\"BalDueCred\",0)<>0 ORDER BY T1.\"ShortName\", T1.\"TransId\", T1.\"Line_ID\""))
            {
                string origin;
                if (!origins.TryGetValue(l["TransType"], out origin)) origin = l["TransType"];
                double balance = Math.Abs(double.Parse(l["Balance"], Inv)), fc = Math.Abs(double.Parse(l["BalanceFC"], Inv));
                m.AddRow();
                int r = m.RowCount;
                Action<string, string> cell = (col, v) => m.SetCell(m.Columns.Item(col), r, v);
                cell("120000002", "N"); cell("ShortName", l["ShortName"]); cell("120000005", origin);
                cell("10000045", origin == "JE" ? l["Number"] : l["BaseRef"]); cell("120000011", l["Ref1"]);
                cell("TransId", l["TransId"]); cell("Line_ID", l["Line_ID"]);
                cell("120000014", currency + " " + balance.ToString("0.00", Inv));
                cell("120000016", fc == 0 ? "" : l["FCCurrency"] + " " + fc.ToString("0.00", Inv));
                cell("Amount", balance.ToString("0.00", Inv));
            }
        }

        /// <summary>
        /// 120060805 "Reconcile": SAP asks in its message box (form 0), then reconciles the selected lines for the amounts
        /// to reconcile; the form shows the new reconciliation (OITR) and the lines still open. "120000002" (Cancel) closes.
        /// </summary>
        internal static bool ReconcilePressed(Form f, string uid)
        {
            if (uid == "120000002") { UserActions.CloseForm(f); return true; }
            if (uid != "120000001") return true;
            var m = MatrixOf(f, "120000039");
            Func<int, string, string> cell = (r, col) => m.GetCell(m.Columns.Item(col), r);
            var open = (SAPbobsCOM.InternalReconciliationOpenTrans)Service().GetDataInterface(SAPbobsCOM.InternalReconciliationsServiceDataInterfaces.irsInternalReconciliationOpenTrans);
            string date = f.DataSources.DBDataSources.Item("OITR").GetValue("ReconDate", 0);
            open.ReconDate = DateTime.ParseExact(date.Length == 8 ? date : DateTime.Today.ToString("yyyyMMdd", Inv), "yyyyMMdd", Inv);
            for (int r = 1; r <= m.RowCount; r++)
            {
                if (cell(r, "120000002") != "Y") continue;
                var row = open.InternalReconciliationOpenTransRows.Add();
                row.TransId = int.Parse(cell(r, "TransId"), Inv); row.TransRowId = int.Parse(cell(r, "Line_ID"), Inv);
                row.ReconcileAmount = double.Parse(cell(r, "Amount"), Inv);
            }
            if (Message(f.App, "The selected transactions will be reconciled. Continue?") != 1) return false;
            try
            {
                var recon = Service().Add(open);
                if (!f.App.Forms.All.Contains(f)) return true;
                var head = f.DataSources.DBDataSources.Item("OITR");
                var c = new Conditions();
                var k = c.Add();
                k.Alias = "ReconNum"; k.Operation = BoConditionOperation.co_EQUAL; k.CondVal = recon.ReconNum.ToString(Inv);
                head.Query(c);
                FillOpenItems(f, null);
                f.Mode = BoFormMode.fm_OK_MODE;
                return true;
            }
            catch (Exception e)
            {
                f.App.StatusBar.SetText(e.Message);
                return false;
            }
        }

        /// <summary>10000006: the reconciliation and its lines; Cancel Reconciliation is offered while it is not cancelled.</summary>
        internal static void FillReconciliation(Form f, string key)
        {
            foreach (DBDataSource ds in f.DataSources.DBDataSources)
            {
                var c = new Conditions();
                var k = c.Add();
                k.Alias = "ReconNum"; k.Operation = BoConditionOperation.co_EQUAL; k.CondVal = key;
                ds.Query(c);
            }
            f.Items.Item("10000011").Enabled = f.DataSources.DBDataSources.Item("OITR").GetValue("Canceled", 0) == "N";
        }

        /// <summary>10000006 "Cancel Reconciliation": after SAP's question, the reconciliation is cancelled through the DI service.</summary>
        internal static bool CancelPressed(Form f, string uid)
        {
            if (uid == "2") { UserActions.CloseForm(f); return true; }
            if (uid != "10000011") return true;
            var head = f.DataSources.DBDataSources.Item("OITR");
            string recon = head.GetValue("ReconNum", 0);
            if (Message(f.App, "Cancel the internal reconciliation?") != 1) return false;
            try
            {
                Service().Cancel(new SAPbobsCOM.InternalReconciliationParams { ReconNum = int.Parse(recon, Inv) });
                if (f.App.Forms.All.Contains(f)) FillReconciliation(f, recon);
                return true;
            }
            catch (Exception e)
            {
                f.App.StatusBar.SetText(e.Message);
                return false;
            }
        }

        /// <summary>
        /// SAP's own message box (form type 0, text in item "7"): FORM_LOAD, where an add-on may press a button itself;
        /// else the user's answer. Closing it gives the focus back to the form below (GOT_FOCUS of its active item).
        /// </summary>
        static int Message(Application app, string text)
        {
            var owner = app.Forms.Active;
            var box = SystemForms.Open(app, "0");
            box.Items.Item("7").Caption = text;
            Client.Print("[msgbox] " + text + " [1=OK 2=Cancel]");
            if (app.Forms.All.Contains(box))
            {
                if (!Client.NextAnswer(out answer)) answer = 1;
                UserActions.CloseForm(box);
            }
            if (owner != null && app.Forms.All.Contains(owner)) UserActions.RaiseAfter(owner, BoEventTypes.et_GOT_FOCUS, owner.ActiveItem ?? "", "", 0);
            return answer;
        }

        /// <summary>A button of the message box: its number is the answer, and the box closes.</summary>
        internal static bool MessagePressed(Form f, string uid)
        {
            answer = uid == "1" ? 1 : 2;
            UserActions.CloseForm(f);
            return true;
        }
    }
}
