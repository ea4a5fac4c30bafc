// Stand-in for SAP Business One's DI API (SAPbobsCOM): the internal reconciliations service — a reconciliation of
// open journal entry lines of business partners (OITR/ITR1), which closes the reconciled amounts of the lines
// (JDT1 balances) and of their source documents (PaidToDate, DocStatus); its cancellation reopens them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace SAPbobsCOM
{
    public enum InternalReconciliationsServiceDataInterfaces
    {
        irsInternalReconciliation = 0, irsInternalReconciliationParams = 1, irsInternalReconciliationOpenTransParams = 2, irsInternalReconciliationOpenTrans = 3
    }

    public class InternalReconciliationParams { public int ReconNum { get; set; } }

    public class InternalReconciliationOpenTrans
    {
        public DateTime ReconDate { get; set; }
        public InternalReconciliationOpenTransRows InternalReconciliationOpenTransRows { get; } = new InternalReconciliationOpenTransRows();
    }

    public class InternalReconciliationOpenTransRows
    {
        internal readonly List<InternalReconciliationOpenTransRow> List = new List<InternalReconciliationOpenTransRow>();
        public int Count => List.Count;
        public InternalReconciliationOpenTransRow Add() { var r = new InternalReconciliationOpenTransRow(); List.Add(r); return r; }
        public InternalReconciliationOpenTransRow Item(object Index) => List[Convert.ToInt32(Index)];
    }

    public class InternalReconciliationOpenTransRow
    {
        public BoYesNoEnum Selected { get; set; } = BoYesNoEnum.tYES;
        public int TransId { get; set; }
        public int TransRowId { get; set; }
        public double ReconcileAmount { get; set; }
    }

    public class InternalReconciliationsService
    {
        /// <summary>Source documents whose paid amount and status follow their reconciliation (by JE transaction type).</summary>
        static readonly Dictionary<string, string> documents = new Dictionary<string, string> { { "13", "OINV" }, { "14", "ORIN" }, { "18", "OPCH" }, { "19", "ORPC" } };

        readonly Company company;
        internal InternalReconciliationsService(Company c) { company = c; }
        Db Db => company.Database;

        /// <summary>
        /// Only irsInternalReconciliationParams gets its own type here. Every other value,
        /// including irsInternalReconciliation and irsInternalReconciliationOpenTransParams, gives
        /// an InternalReconciliationOpenTrans, whereas the DI API hands back the interface that was
        /// asked for.
        /// </summary>
        public object GetDataInterface(InternalReconciliationsServiceDataInterfaces enumMSDI) =>
            enumMSDI == InternalReconciliationsServiceDataInterfaces.irsInternalReconciliationParams ? (object)new InternalReconciliationParams() : new InternalReconciliationOpenTrans();

        /// <summary>Reconciles the selected lines (their debits equal their credits); returns the new reconciliation's number.</summary>
        public InternalReconciliationParams Add(InternalReconciliationOpenTrans pIInternalReconciliationOpenTrans)
        {
            var rows = pIInternalReconciliationOpenTrans.InternalReconciliationOpenTransRows.List.Where(r => r.Selected == BoYesNoEnum.tYES).ToList();
            var lines = rows.Select(r => Store.Load(Db, "SELECT T1.*, T0.TransType AS SrcType, T0.CreatedBy AS SrcAbs FROM JDT1 T1 INNER JOIN OJDT T0 ON T0.TransId=T1.TransId WHERE T1.TransId=@p0 AND T1.Line_ID=@p1", r.TransId, r.TransRowId)
                ?? throw new COMException("Journal entry line " + r.TransId + "/" + r.TransRowId + " not found", unchecked((int)0x80004005))).ToList();
            double debit = rows.Where((r, i) => lines[i].D("Debit") > 0).Sum(r => r.ReconcileAmount), credit = rows.Sum(r => r.ReconcileAmount) - debit;
            if (rows.Count < 2 || Math.Abs(debit - credit) > 0.005) throw new COMException("The selected transactions are not balanced; reconciliation is not possible", unchecked((int)0x80004005));
            int recon = Store.NextKey(Db, "OITR", "ReconNum");
            Store.Insert(Db, "OITR", new Bag { { "ReconNum", recon }, { "ReconDate", pIInternalReconciliationOpenTrans.ReconDate }, { "ReconType", 0 }, { "Total", debit },
                { "ReconCurr", Convert.ToString(Db.Scalar("SELECT MainCurncy FROM OADM")) }, { "Canceled", "N" }, { "IsCard", "C" }, { "CreateDate", DateTime.Today }, { "UserSign", company.UserSignature } });
            for (int i = 0; i < rows.Count; i++)
            {
                var l = lines[i];
                bool isCredit = l.D("Debit") == 0;
                string type = l.S("SrcType");
                Store.Insert(Db, "ITR1", new Bag { { "ReconNum", recon }, { "LineSeq", i }, { "ShortName", l.S("ShortName") }, { "TransId", l.I("TransId") }, { "TransRowId", l.I("Line_ID") },
                    { "SrcObjTyp", type }, { "SrcObjAbs", type == "30" || l.I("SrcAbs") == 0 ? l.I("TransId") : l.I("SrcAbs") }, { "ReconSum", rows[i].ReconcileAmount }, { "IsCredit", isCredit ? "C" : "D" }, { "Account", l.S("Account") } });
                Close(type, l.I("SrcAbs"), l.I("TransId"), l.I("Line_ID"), isCredit, rows[i].ReconcileAmount);
            }
            company.NewObjectCode = recon.ToString();
            return new InternalReconciliationParams { ReconNum = recon };
        }

        /// <summary>Cancels a reconciliation: the amounts it closed are open again.</summary>
        public void Cancel(InternalReconciliationParams pIInternalReconciliationParams)
        {
            int recon = pIInternalReconciliationParams.ReconNum;
            if (Convert.ToString(Db.Scalar("SELECT Canceled FROM OITR WHERE ReconNum=@p0", recon)) != "N")
                throw new COMException("Internal reconciliation " + recon + " cannot be cancelled", unchecked((int)0x80004005));
            foreach (var r in Store.LoadAll(Db, "SELECT * FROM ITR1 WHERE ReconNum=@p0", recon))
                Close(r.S("SrcObjTyp"), r.I("SrcObjAbs"), r.I("TransId"), r.I("TransRowId"), r.S("IsCredit") == "C", -r.D("ReconSum"));
            Db.Exec("UPDATE OITR SET Canceled='Y' WHERE ReconNum=@p0", recon);
        }

        /// <summary>Closes (a negative amount reopens) an amount of a journal entry line and of its source document.</summary>
        void Close(string srcType, int srcAbs, int transId, int line, bool isCredit, double amount)
        {
            Db.Exec("UPDATE JDT1 SET " + (isCredit ? "BalDueCred=COALESCE(BalDueCred,0)-@p0" : "BalDueDeb=COALESCE(BalDueDeb,0)-@p0") + " WHERE TransId=@p1 AND Line_ID=@p2", amount, transId, line);
            string table;
            // A line whose entry has no CreatedBy, or whose transaction type is not one of the
            // four in the map, changes only its JDT1 balance. The installment rows, in the tables
            // whose names end in 6, are never touched here, whereas SAP keeps their paid amounts
            // in step as well.
            if (srcAbs == 0 || !documents.TryGetValue(srcType, out table)) return;
            Db.Exec("UPDATE " + table + " SET PaidToDate=COALESCE(PaidToDate,0)+@p0 WHERE DocEntry=@p1", amount, srcAbs);
            Db.Exec("UPDATE " + table + " SET DocStatus=CASE WHEN PaidToDate>=DocTotal THEN 'C' ELSE 'O' END WHERE DocEntry=@p0", srcAbs);
        }
    }
}
