// Stand-in for SAP Business One's DI API (SAPbobsCOM): the business objects the project uses — journal entries,
// payments, marketing documents, items, payment methods, user queries and their categories, formatted searches and the DI
// choose-from-list layout — each kept as header and line rows in its SAP table (OJDT/JDT1, ORCT/RCT1-4,
// OVPM/VPM1-4, OINV/INV1…, OITM/ITM1, OPYM, OUQR, OQCN, CSHS, OCFL/CFL1). A payment is numbered by its series and posts
// its journal entry.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace SAPbobsCOM
{
    /// <summary>
    /// Business objects of the SAP Business One DI API kept as rows of its tables. Most objects
    /// hold their header fields in a Bag named h and their lines in a Lines list. GetByKey fills
    /// both from the tables. Add goes through Doc.Add, which takes the next key of the header
    /// table, stamps UserSign and CreateDate where the table has those columns and no value is set,
    /// inserts the header, rewrites the lines numbered from 0 and records the key as the company's
    /// NewObjectCode. Update and Remove work on the header row by its key. A payment's DocNum comes
    /// from its series' NextNumber, and a payment also posts a journal entry built from its means
    /// of payment.
    /// </summary>
    internal static class Doc
    {
        /// <summary>Inserts a header (new key in keyCol) and its lines (linked by linkCol, numbered in numCol); returns the key.</summary>
        public static int Add(Company c, string table, string keyCol, Bag h, params Tuple<string, string, string, Lines>[] lines)
        {
            var db = c.Database;
            int key = Store.NextKey(db, table, keyCol);
            h[keyCol] = key;
            var cols = db.Columns(table);
            if (cols.Contains("UserSign") && !h.ContainsKey("UserSign")) h["UserSign"] = c.UserSignature;
            if (cols.Contains("CreateDate") && !h.ContainsKey("CreateDate")) h["CreateDate"] = DateTime.Today;
            Store.Insert(db, table, h);
            foreach (var l in lines) SaveLines(db, l.Item1, l.Item2, l.Item3, key, l.Item4);
            c.NewObjectCode = key.ToString(CultureInfo.InvariantCulture);
            return key;
        }

        public static void SaveLines(Db db, string table, string linkCol, string numCol, object key, Lines lines)
        {
            db.Exec("DELETE FROM " + Store.Q(table) + " WHERE " + Store.Q(linkCol) + "=@p0", key);
            int n = 0;
            foreach (var line in lines.Filled)
            {
                var row = line.Copy();
                row[linkCol] = key; row[numCol] = n++;
                Store.Insert(db, table, row);
            }
        }

        public static void LoadLines(Db db, string table, string linkCol, string numCol, object key, Lines lines) =>
            lines.Load(Store.LoadAll(db, "SELECT * FROM " + Store.Q(table) + " WHERE " + Store.Q(linkCol) + "=@p0 ORDER BY " + Store.Q(numCol), key));

        public static UserFields Udf(Company c, string table, Func<Bag> bag) => new UserFields(c.Database, table, bag);
    }

    // ---------------------------------------------------------------- Journal entries (OJDT / JDT1)
    public class JournalEntries
    {
        readonly Company company;
        Bag h = new Bag();
        internal JournalEntries(Company c) { company = c; Lines = new JournalEntries_Lines(); }

        public int JdtNum => h.I("TransId");
        public int Number => h.I("Number");
        public string Reference { get => h.S("Ref1"); set => h["Ref1"] = value; }
        public string Reference2 { get => h.S("Ref2"); set => h["Ref2"] = value; }
        public string Reference3 { get => h.S("Ref3"); set => h["Ref3"] = value; }
        public string Memo { get => h.S("Memo"); set => h["Memo"] = value; }
        public DateTime ReferenceDate { get => h.T("RefDate"); set => h["RefDate"] = value; }
        public DateTime DueDate { get => h.T("DueDate"); set => h["DueDate"] = value; }
        public DateTime TaxDate { get => h.T("TaxDate"); set => h["TaxDate"] = value; }
        public DateTime VatDate { get => h.T("VatDate"); set => h["VatDate"] = value; }
        public JournalEntries_Lines Lines { get; private set; }

        public bool GetByKey(int JdtNum)
        {
            var b = Store.Load(company.Database, "SELECT * FROM OJDT WHERE TransId=@p0", JdtNum);
            if (b == null) return false;
            h = b;
            Lines = new JournalEntries_Lines();
            Doc.LoadLines(company.Database, "JDT1", "TransId", "Line_ID", JdtNum, Lines.L);
            return true;
        }

        public int Add() => Store.Run(company, () =>
        {
            var filled = Lines.L.Filled.ToList();
            if (filled.Count < 2) throw new SboError(-5002, "A journal entry needs at least two lines");
            double bal = filled.Sum(l => l.D("Debit") - l.D("Credit"));
            if (Math.Abs(bal) > 0.005) throw new SboError(-5011, "Unbalanced transaction");
            foreach (var l in filled)
            {
                if (l.S("ShortName") == "") l["ShortName"] = l.S("Account");
                if (l.S("Account") == "") l["Account"] = l.S("ShortName");
                l["BalDueDeb"] = l.D("Debit"); l["BalDueCred"] = l.D("Credit");
            }
            if (!h.ContainsKey("RefDate")) h["RefDate"] = DateTime.Today;
            h["TransType"] = 30;
            int key = Doc.Add(company, "OJDT", "TransId", h, Tuple.Create("JDT1", "TransId", "Line_ID", Lines.L));
            h["Number"] = key;
            Store.Update(company.Database, "OJDT", h, "TransId");
            return 0;
        });

        public int Update() => Store.Run(company, () =>
        {
            if (h.I("TransId") == 0 || Store.Update(company.Database, "OJDT", h, "TransId") == 0) throw Md.NotFound();
            return 0;
        });

        public int Cancel() => Store.Run(company, () =>
        {
            int orig = h.I("TransId");
            if (orig == 0) throw Md.NotFound();
            var rev = h.Copy();
            rev.Remove("TransId"); rev.Remove("Number"); rev.Remove("CreateDate");
            rev["StornoToTr"] = orig;
            var lines = new Lines();
            lines.Load(Lines.L.Filled.Select(l =>
            {
                var r = l.Copy();
                r.Remove("TransId"); r.Remove("Line_ID");
                r["Debit"] = l.D("Credit"); r["Credit"] = l.D("Debit"); r["FCDebit"] = l.D("FCCredit"); r["FCCredit"] = l.D("FCDebit");
                r["BalDueDeb"] = l.D("Credit"); r["BalDueCred"] = l.D("Debit");
                return r;
            }).ToList());
            int key = Doc.Add(company, "OJDT", "TransId", rev, Tuple.Create("JDT1", "TransId", "Line_ID", lines));
            rev["Number"] = key;
            Store.Update(company.Database, "OJDT", rev, "TransId");
            return 0;
        });
    }

    public class JournalEntries_Lines
    {
        internal readonly Lines L = new Lines();
        public int Count => L.Count;
        public void Add() => L.Add();
        public void SetCurrentLine(int LineNum) => L.SetCurrentLine(LineNum);
        public string AccountCode { get => L.Row.S("Account"); set => L.Row["Account"] = value; }
        public string ShortName { get => L.Row.S("ShortName"); set => L.Row["ShortName"] = value; }
        public double Debit { get => L.Row.D("Debit"); set => L.Row["Debit"] = value; }
        public double Credit { get => L.Row.D("Credit"); set => L.Row["Credit"] = value; }
        public double FCDebit { get => L.Row.D("FCDebit"); set => L.Row["FCDebit"] = value; }
        public double FCCredit { get => L.Row.D("FCCredit"); set => L.Row["FCCredit"] = value; }
        public string FCCurrency { get => L.Row.S("FCCurrency"); set => L.Row["FCCurrency"] = value; }
        public string Reference1 { get => L.Row.S("Ref1"); set => L.Row["Ref1"] = value; }
        public string Reference2 { get => L.Row.S("Ref2"); set => L.Row["Ref2"] = value; }
        public string LineMemo { get => L.Row.S("LineMemo"); set => L.Row["LineMemo"] = value; }
        public string CostingCode { get => L.Row.S("ProfitCode"); set => L.Row["ProfitCode"] = value; }
        public string ProjectCode { get => L.Row.S("Project"); set => L.Row["Project"] = value; }
    }

    // ---------------------------------------------------------------- Payments (ORCT / OVPM and lines 1-3)
    public class Payments
    {
        readonly Company company;
        readonly string table, prefix;
        readonly int objType;
        Bag h = new Bag();

        internal Payments(Company c, string table, int objType)
        {
            company = c; this.table = table; this.objType = objType; prefix = table.Substring(1);
            Checks = new Payments_Checks(); CreditCards = new Payments_CreditCards(); Invoices = new Payments_Invoices();
            AccountPayments = new Payments_AccountPayments(c, prefix + "4"); UserFields = Doc.Udf(c, table, () => h);
        }

        public int DocEntry => h.I("DocEntry");
        public int DocNum => h.I("DocNum");
        public BoRcptTypes DocType
        {
            get => h.S("DocType") == "A" ? BoRcptTypes.rAccount : h.S("DocType") == "S" ? BoRcptTypes.rSupplier : BoRcptTypes.rCustomer;
            set => h["DocType"] = value == BoRcptTypes.rAccount ? "A" : value == BoRcptTypes.rSupplier ? "S" : "C";
        }
        public string CardCode { get => h.S("CardCode"); set => h["CardCode"] = value; }
        public string CardName { get => h.S("CardName"); set => h["CardName"] = value; }
        public string DocCurrency { get => h.S("DocCurr"); set => h["DocCurr"] = value; }
        public double DocRate { get => h.D("DocRate"); set => h["DocRate"] = value; }
        public DateTime DocDate { get => h.T("DocDate"); set => h["DocDate"] = value; }
        public DateTime DueDate { get => h.T("DocDueDate"); set => h["DocDueDate"] = value; }
        public DateTime TaxDate { get => h.T("TaxDate"); set => h["TaxDate"] = value; }
        public DateTime VatDate { get => h.T("VatDate"); set => h["VatDate"] = value; }
        public int Series { get => h.I("Series"); set => h["Series"] = value; }
        public string JournalRemarks { get => h.S("JrnlMemo"); set => h["JrnlMemo"] = value; }
        public string Remarks { get => h.S("Comments"); set => h["Comments"] = value; }
        public string CashAccount { get => h.S("CashAcct"); set => h["CashAcct"] = value; }
        public double CashSum { get => h.D("CashSum"); set => h["CashSum"] = value; }
        public string TransferAccount { get => h.S("TrsfrAcct"); set => h["TrsfrAcct"] = value; }
        public double TransferSum { get => h.D("TrsfrSum"); set => h["TrsfrSum"] = value; }
        public string CheckAccount { get => h.S("CheckAcct"); set => h["CheckAcct"] = value; }
        public Payments_Checks Checks { get; private set; }
        public Payments_CreditCards CreditCards { get; private set; }
        public Payments_Invoices Invoices { get; private set; }
        public Payments_AccountPayments AccountPayments { get; private set; }
        public UserFields UserFields { get; }

        Tuple<string, string, string, Lines>[] Parts() => new[]
        {
            Tuple.Create(prefix + "1", "DocNum", "LineID", Checks.L), Tuple.Create(prefix + "2", "DocNum", "InvoiceId", Invoices.L),
            Tuple.Create(prefix + "3", "DocNum", "LineID", CreditCards.L), Tuple.Create(prefix + "4", "DocNum", "LineId", AccountPayments.L)
        };

        public bool GetByKey(int DocEntry)
        {
            var db = company.Database;
            var b = Store.Load(db, "SELECT * FROM " + table + " WHERE DocEntry=@p0", DocEntry);
            if (b == null) return false;
            h = b;
            Checks = new Payments_Checks(); CreditCards = new Payments_CreditCards(); Invoices = new Payments_Invoices();
            AccountPayments = new Payments_AccountPayments(company, prefix + "4");
            foreach (var p in Parts()) Doc.LoadLines(db, p.Item1, p.Item2, p.Item3, DocEntry, p.Item4);
            return true;
        }

        public int Add() => Store.Run(company, () =>
        {
            if (!h.ContainsKey("DocType")) DocType = BoRcptTypes.rCustomer;
            if (!h.ContainsKey("DocDate")) h["DocDate"] = DateTime.Today;
            h["ObjType"] = objType.ToString();
            h["DocTotal"] = CashSum + TransferSum + Checks.L.Filled.Sum(l => l.D("CheckSum")) + CreditCards.L.Filled.Sum(l => l.D("CreditSum"));
            var db = company.Database;
            if (Series == 0) Series = Convert.ToInt32(db.Scalar("SELECT COALESCE(DfltSeries, 0) FROM ONNM WHERE ObjectCode=@p0", objType.ToString()) ?? 0);
            var next = db.Scalar("SELECT NextNumber FROM NNM1 WHERE Series=@p0", Series);
            int key = Doc.Add(company, table, "DocEntry", UserFields.ForDb(h), Parts());
            h["DocEntry"] = key;
            h["DocNum"] = next == null ? key : Convert.ToInt32(next);
            if (next != null) db.Exec("UPDATE NNM1 SET NextNumber=NextNumber+1 WHERE Series=@p0", Series);
            // The invoice lines are saved but not applied to the invoices, so their paid amounts
            // and open status are left as they were. SAP Business One applies an incoming or
            // outgoing payment to the invoices it lists.
            h["TransId"] = Post();
            Store.Update(db, table, UserFields.ForDb(h), "DocEntry");
            company.NewObjectCode = key.ToString(CultureInfo.InvariantCulture);
            return 0;
        });

        /// <summary>
        /// The payment's journal entry: its means (cash, transfer, checks, cards) against the accounts paid, or the business
        /// partner's control account; an incoming payment debits the means, an outgoing one credits them. 0: nothing posted.
        /// </summary>
        int Post()
        {
            var lines = new List<Bag>();
            int sign = objType == 24 ? 1 : -1;
            Action<string, string, double> line = (account, shortName, amount) =>
            {
                if (account == "" || amount == 0) return;
                double d = amount * sign;
                double debit = d > 0 ? d : 0.0, credit = d < 0 ? -d : 0.0;
                lines.Add(new Bag { ["Account"] = account, ["ShortName"] = shortName == "" ? account : shortName, ["Debit"] = debit, ["Credit"] = credit,
                    ["BalDueDeb"] = debit, ["BalDueCred"] = credit, ["RefDate"] = DocDate, ["TransType"] = objType.ToString(), ["BaseRef"] = h.S("DocNum") });
            };
            line(CashAccount, "", CashSum);
            line(TransferAccount, "", TransferSum);
            line(CheckAccount, "", Checks.L.Filled.Sum(l => l.D("CheckSum")));
            foreach (var c in CreditCards.L.Filled) line(c.S("CreditAcct"), "", c.D("CreditSum"));
            // Every check is posted to the single header CheckAccount. Invoice lines play no part
            // in the entry: a customer or supplier payment is balanced only against the partner's
            // DebPayAcct for the whole DocTotal.
            if (DocType == BoRcptTypes.rAccount) foreach (var a in AccountPayments.L.Filled) line(a.S("AcctCode"), "", -a.D("SumApplied"));
            else line(Convert.ToString(company.Database.Scalar("SELECT DebPayAcct FROM OCRD WHERE CardCode=@p0", CardCode)) ?? "", CardCode, -h.D("DocTotal"));
            if (lines.Count == 0) return 0;
            if (Math.Abs(lines.Sum(b => b.D("Debit") - b.D("Credit"))) > 0.005) throw new SboError(-5011, "Unbalanced transaction");
            var je = new Bag { ["TransType"] = objType.ToString(), ["BaseRef"] = h.S("DocNum"), ["RefDate"] = DocDate, ["Memo"] = JournalRemarks };
            var posted = new Lines();
            posted.Load(lines);
            int id = Doc.Add(company, "OJDT", "TransId", je, Tuple.Create("JDT1", "TransId", "Line_ID", posted));
            company.Database.Exec("UPDATE OJDT SET Number=TransId WHERE TransId=@p0", id);
            return id;
        }
    }

    public class Payments_AccountPayments
    {
        internal readonly Lines L = new Lines();
        internal Payments_AccountPayments(Company c, string table) { UserFields = Doc.Udf(c, table, () => L.Row); }
        public int Count => L.Count;
        public void Add() => L.Add();
        public void SetCurrentLine(int LineNum) => L.SetCurrentLine(LineNum);
        public string AccountCode { get => L.Row.S("AcctCode"); set => L.Row["AcctCode"] = value; }
        public double SumPaid { get => L.Row.D("SumApplied"); set => L.Row["SumApplied"] = value; }
        public string Decription { get => L.Row.S("Descrip"); set => L.Row["Descrip"] = value; }
        public string VatGroup { get => L.Row.S("VatGroup"); set => L.Row["VatGroup"] = value; }
        public string ProfitCenter { get => L.Row.S("OcrCode"); set => L.Row["OcrCode"] = value; }
        public string ProjectCode { get => L.Row.S("Project"); set => L.Row["Project"] = value; }
        public UserFields UserFields { get; }
    }

    public class Payments_Checks
    {
        internal readonly Lines L = new Lines();
        public int Count => L.Count;
        public void Add() => L.Add();
        public void SetCurrentLine(int LineNum) => L.SetCurrentLine(LineNum);
        public string BankCode { get => L.Row.S("BankCode"); set => L.Row["BankCode"] = value; }
        public string CountryCode { get => L.Row.S("CountryCod"); set => L.Row["CountryCod"] = value; }
        public double CheckSum { get => L.Row.D("CheckSum"); set => L.Row["CheckSum"] = value; }
    }

    public class Payments_CreditCards
    {
        internal readonly Lines L = new Lines();
        public int Count => L.Count;
        public void Add() => L.Add();
        public void SetCurrentLine(int LineNum) => L.SetCurrentLine(LineNum);
        public int CreditCard { get => L.Row.I("CreditCard"); set => L.Row["CreditCard"] = value; }
        public string CreditCardNumber { get => L.Row.S("CrCardNum"); set => L.Row["CrCardNum"] = value; }
        public DateTime CardValidUntil { get => L.Row.T("CardValid"); set => L.Row["CardValid"] = value; }
        public double CreditSum { get => L.Row.D("CreditSum"); set => L.Row["CreditSum"] = value; }
    }

    public class Payments_Invoices
    {
        internal readonly Lines L = new Lines();
        public int Count => L.Count;
        public void Add() => L.Add();
        public void SetCurrentLine(int LineNum) => L.SetCurrentLine(LineNum);
        public int DocEntry { get => L.Row.I("DocEntry"); set => L.Row["DocEntry"] = value; }
        public BoRcptInvTypes InvoiceType { get => (BoRcptInvTypes)L.Row.I("InvType"); set => L.Row["InvType"] = (int)value; }
        public double SumApplied { get => L.Row.D("SumApplied"); set => L.Row["SumApplied"] = value; }
    }

    // ---------------------------------------------------------------- Marketing documents (OINV/INV1, ORIN/RIN1, …)
    public class Documents
    {
        static readonly Dictionary<int, string> Tables = new Dictionary<int, string>
        {
            { 13, "OINV" }, { 14, "ORIN" }, { 15, "ODLN" }, { 16, "ORDN" }, { 17, "ORDR" }, { 18, "OPCH" }, { 19, "ORPC" },
            { 20, "OPDN" }, { 21, "ORPD" }, { 22, "OPOR" }, { 23, "OQUT" }, { 112, "ODRF" }, { 203, "ODPI" }, { 204, "ODPO" }
        };

        readonly Company company;
        readonly int objType;
        readonly string table, lineTable;
        Bag h = new Bag();
        internal Lines Lines = new Lines();

        internal Documents(Company c, int objType)
        {
            company = c; this.objType = objType;
            table = Tables.TryGetValue(objType, out var t) ? t : "ODRF";
            lineTable = table.Substring(1) + "1";
        }

        public int DocEntry => h.I("DocEntry");
        public int DocNum => h.I("DocNum");
        public string CardCode { get => h.S("CardCode"); set => h["CardCode"] = value; }
        public string CardName { get => h.S("CardName"); set => h["CardName"] = value; }
        public double DocTotal { get => h.D("DocTotal"); set => h["DocTotal"] = value; }
        public DateTime DocDate { get => h.T("DocDate"); set => h["DocDate"] = value; }
        public DateTime DocDueDate { get => h.T("DocDueDate"); set => h["DocDueDate"] = value; }
        public DateTime TaxDate { get => h.T("TaxDate"); set => h["TaxDate"] = value; }
        public DateTime VatDate { get => h.T("VatDate"); set => h["VatDate"] = value; }
        public int Series { get => h.I("Series"); set => h["Series"] = value; }
        public string Comments { get => h.S("Comments"); set => h["Comments"] = value; }
        public string JournalMemo { get => h.S("JrnlMemo"); set => h["JrnlMemo"] = value; }

        public bool GetByKey(int DocEntry)
        {
            var b = Store.Load(company.Database, "SELECT * FROM " + table + " WHERE DocEntry=@p0", DocEntry);
            if (b == null) return false;
            h = b;
            Doc.LoadLines(company.Database, lineTable, "DocEntry", "LineNum", DocEntry, Lines);
            return true;
        }

        public int Add() => Store.Run(company, () =>
        {
            h.Remove("DocEntry");
            if (!h.ContainsKey("DocDate")) h["DocDate"] = DateTime.Today;
            h["ObjType"] = objType.ToString();
            // No journal entry is posted, and DocTotal and the line totals are stored as given
            // rather than computed. SAP Business One computes a document's totals from its lines
            // and posts a journal entry for documents such as invoices and credit notes.
            int key = Doc.Add(company, table, "DocEntry", h, Tuple.Create(lineTable, "DocEntry", "LineNum", Lines));
            // DocNum is always the new DocEntry, and the Series field is ignored. SAP Business One
            // takes a document's number from its numbering series, as this stub's Payments.Add
            // does.
            h["DocNum"] = key;
            Store.Update(company.Database, table, h, "DocEntry");
            return 0;
        });

        /// <summary>What the export-import mode leaves out: the fields SAP sets itself (keys, status, posting, payment).</summary>
        static readonly HashSet<string> ReadOnly = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "DocEntry", "DocNum", "CreateDate", "UserSign", "CANCELED", "DocStatus", "TransId", "PaidToDate", "PaidFC", "ReceiptNum", "LastPmnTyp"
        };

        /// <summary>Writes the document as SAP's XML (BOM/BO/AdmInfo, Documents/row, Document_Lines/row; dates yyyyMMdd).</summary>
        public void SaveXML(ref string FileName)
        {
            bool import = company.XmlExportType == BoXmlExportTypes.xet_ExportImportMode;
            var set = new XmlWriterSettings { Encoding = Encoding.Unicode, Indent = true };
            using (var w = XmlWriter.Create(FileName, set))
            {
                w.WriteStartElement("BOM"); w.WriteStartElement("BO");
                w.WriteStartElement("AdmInfo"); w.WriteElementString("Object", objType.ToString()); w.WriteElementString("Version", "2"); w.WriteEndElement();
                WriteRows(w, "Documents", new[] { h }, import);
                WriteRows(w, "Document_Lines", Lines.Filled, import);
                w.WriteEndElement(); w.WriteEndElement();
            }
        }

        static void WriteRows(XmlWriter w, string name, IEnumerable<Bag> rows, bool import)
        {
            w.WriteStartElement(name);
            foreach (var r in rows)
            {
                w.WriteStartElement("row");
                foreach (var kv in r)
                {
                    if (import && ReadOnly.Contains(kv.Key) || kv.Value == null) continue;
                    w.WriteElementString(kv.Key, kv.Value is DateTime d ? d.ToString("yyyyMMdd") : Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
                }
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }

        internal static Documents FromXml(Company c, string file, int index)
        {
            var x = new XmlDocument();
            x.Load(file);
            var bo = x.SelectNodes("//BO")[index] ?? throw new ArgumentException("No business object " + index + " in " + file);
            int type = int.Parse(bo.SelectSingleNode("AdmInfo/Object").InnerText.Trim().Replace("oInvoices", "13").Replace("oCreditNotes", "14"), CultureInfo.InvariantCulture);
            var d = new Documents(c, type);
            var head = bo.SelectSingleNode("Documents/row");
            if (head != null) foreach (XmlElement e in head.ChildNodes.OfType<XmlElement>()) d.h[e.Name] = e.InnerText;
            var lines = bo.SelectNodes("Document_Lines/row").OfType<XmlElement>()
                .Select(r => { var b = new Bag(); foreach (XmlElement e in r.ChildNodes.OfType<XmlElement>()) b[e.Name] = e.InnerText; return b; }).ToList();
            d.Lines.Load(lines);
            return d;
        }
    }

    // ---------------------------------------------------------------- Items (OITM / ITM1)
    public class Items
    {
        readonly Company company;
        Bag h = new Bag();
        internal Items(Company c) { company = c; PriceList = new Items_Prices(); }

        public string ItemCode { get => h.S("ItemCode"); set => h["ItemCode"] = value; }
        public string ItemName { get => h.S("ItemName"); set => h["ItemName"] = value; }
        public Items_Prices PriceList { get; private set; }

        public bool GetByKey(string ItemCode)
        {
            var b = Store.Load(company.Database, "SELECT * FROM OITM WHERE ItemCode=@p0", ItemCode);
            if (b == null) return false;
            h = b;
            PriceList = new Items_Prices();
            PriceList.L.Load(Store.LoadAll(company.Database, "SELECT * FROM ITM1 WHERE ItemCode=@p0 ORDER BY PriceList", ItemCode));
            return true;
        }

        public int Update() => Store.Run(company, () =>
        {
            var db = company.Database;
            if (Store.Update(db, "OITM", h, "ItemCode") == 0) throw Md.NotFound();
            foreach (var p in PriceList.L.Filled)
            {
                p["ItemCode"] = ItemCode;
                if (Store.Update(db, "ITM1", p, "ItemCode", "PriceList") == 0) Store.Insert(db, "ITM1", p);
            }
            return 0;
        });
    }

    // ---------------------------------------------------------------- Payment methods of the payment wizard (OPYM)
    public class WizardPaymentMethods
    {
        readonly Company company;
        Bag h = new Bag();
        internal WizardPaymentMethods(Company c) { company = c; }

        public string PaymentMethodCode { get => h.S("PayMethCod"); set => h["PayMethCod"] = value; }
        public string DefaultBank { get => h.S("BnkDflt"); set => h["BnkDflt"] = value; }
        public string DefaultAccount { get => h.S("DflAccount"); set => h["DflAccount"] = value; }

        public bool GetByKey(string PaymentMethodCode)
        {
            var b = Store.Load(company.Database, "SELECT * FROM OPYM WHERE PayMethCod=@p0", PaymentMethodCode);
            if (b == null) return false;
            h = b;
            return true;
        }

        public int Update() => Store.Run(company, () =>
        {
            if (Store.Update(company.Database, "OPYM", h, "PayMethCod") == 0) throw Md.NotFound();
            return 0;
        });
    }

    public class Items_Prices
    {
        internal readonly Lines L = new Lines();
        public int Count => L.Filled.Count();
        public void SetCurrentLine(int LineNum) => L.SetCurrentLine(LineNum);
        public int PriceList { get => L.Row.I("PriceList"); set => L.Row["PriceList"] = value; }
        public double Price { get => L.Row.D("Price"); set => L.Row["Price"] = value; }
        public string Currency { get => L.Row.S("Currency"); set => L.Row["Currency"] = value; }
    }

    // ---------------------------------------------------------------- Query categories (OQCN), user queries (OUQR), formatted searches (CSHS)
    public class QueryCategories
    {
        readonly Company company;
        Bag h = new Bag();
        internal QueryCategories(Company c) { company = c; UserFields = Doc.Udf(c, "OQCN", () => h); }

        public int Code => h.I("CategoryId");
        public string Name { get => h.S("CatName"); set => h["CatName"] = value; }
        public string Permissions { get => h.S("PermMask"); set => h["PermMask"] = value; }
        public UserFields UserFields { get; }

        public bool GetByKey(int Code)
        {
            var b = Store.Load(company.Database, "SELECT * FROM OQCN WHERE CategoryId=@p0", Code);
            if (b == null) return false;
            h.Clear(); foreach (var kv in b) h[kv.Key] = kv.Value;
            return true;
        }

        public int Add() => Store.Run(company, () =>
        {
            if (Name == "") throw new SboError(-5002, "Enter a category name");
            Doc.Add(company, "OQCN", "CategoryId", UserFields.ForDb(h));
            h["CategoryId"] = int.Parse(company.NewObjectCode);
            return 0;
        });

        public int Update() => Store.Run(company, () => Store.Update(company.Database, "OQCN", UserFields.ForDb(h), "CategoryId") == 0 ? throw Md.NotFound() : 0);

        public int Remove() => Store.Run(company, () => company.Database.Exec("DELETE FROM OQCN WHERE CategoryId=@p0", Code) == 0 ? throw Md.NotFound() : 0);
    }

    public class UserQueries
    {
        readonly Company company;
        Bag h = new Bag();
        internal UserQueries(Company c) { company = c; UserFields = Doc.Udf(c, "OUQR", () => h); }

        public int InternalKey => h.I("IntrnalKey");
        public int QueryCategory { get => h.I("QCategory"); set => h["QCategory"] = value; }
        public string QueryDescription { get => h.S("QName"); set => h["QName"] = value; }
        public string Query { get => h.S("QString"); set => h["QString"] = value; }
        public UserFields UserFields { get; }

        public bool GetByKey(int InternalKey, int QueryCategory)
        {
            var b = Store.Load(company.Database, "SELECT * FROM OUQR WHERE IntrnalKey=@p0 AND QCategory=@p1", InternalKey, QueryCategory);
            if (b == null) return false;
            h.Clear(); foreach (var kv in b) h[kv.Key] = kv.Value;
            return true;
        }

        public int Add() => Store.Run(company, () =>
        {
            var db = company.Database;
            if (QueryCategory != -1 && Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM OQCN WHERE CategoryId=@p0", QueryCategory)) == 0)
                throw new SboError(-5002, "Query category " + QueryCategory + " does not exist");
            if (Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM OUQR WHERE QCategory=@p0 AND QName=@p1", QueryCategory, QueryDescription)) > 0)
                throw Md.Exists("Queries", "OUQR");
            if (!h.ContainsKey("QType")) h["QType"] = "W";
            Doc.Add(company, "OUQR", "IntrnalKey", UserFields.ForDb(h));
            h["IntrnalKey"] = int.Parse(company.NewObjectCode);
            return 0;
        });

        public int Update() => Store.Run(company, () => Store.Update(company.Database, "OUQR", UserFields.ForDb(h), "IntrnalKey") == 0 ? throw Md.NotFound() : 0);

        public int Remove() => Store.Run(company, () => company.Database.Exec("DELETE FROM OUQR WHERE IntrnalKey=@p0", InternalKey) == 0 ? throw Md.NotFound() : 0);
    }

    public class FormattedSearches
    {
        readonly Company company;
        Bag h = new Bag();
        internal FormattedSearches(Company c) { company = c; }

        public int Index => h.I("IndexID");
        public string FormID { get => h.S("FormID"); set => h["FormID"] = value; }
        public string ItemID { get => h.S("ItemID"); set => h["ItemID"] = value; }
        public string ColumnID { get => h.S("ColID"); set => h["ColID"] = value; }
        public BoFormattedSearchActionEnum Action { get => (BoFormattedSearchActionEnum)h.I("ActionT"); set => h["ActionT"] = (int)value; }
        public int QueryID { get => h.I("QueryId"); set => h["QueryId"] = value; }
        public BoYesNoEnum Refresh { get => h.Y("Refresh"); set => h["Refresh"] = value; }
        public string FieldID { get => h.S("FieldID"); set => h["FieldID"] = value; }
        public BoYesNoEnum ForceRefresh { get => h.Y("FrceRfrsh"); set => h["FrceRfrsh"] = value; }
        public BoYesNoEnum ByField { get => h.Y("ByField"); set => h["ByField"] = value; }

        public bool GetByKey(int IndexID)
        {
            var b = Store.Load(company.Database, "SELECT * FROM CSHS WHERE IndexID=@p0", IndexID);
            if (b == null) return false;
            h = b;
            return true;
        }

        public int Add() => Store.Run(company, () =>
        {
            if (Convert.ToInt32(company.Database.Scalar("SELECT COUNT(*) FROM CSHS WHERE FormID=@p0 AND ItemID=@p1 AND ColID=@p2", FormID, ItemID, ColumnID == "" ? "-1" : ColumnID)) > 0)
                throw Md.Exists("Formatted Searches", "CSHS");
            if (ColumnID == "") ColumnID = "-1";
            Doc.Add(company, "CSHS", "IndexID", h);
            return 0;
        });

        public int Update() => Store.Run(company, () => Store.Update(company.Database, "CSHS", h, "IndexID") == 0 ? throw Md.NotFound() : 0);

        public int Remove() => Store.Run(company, () => company.Database.Exec("DELETE FROM CSHS WHERE IndexID=@p0", Index) == 0 ? throw Md.NotFound() : 0);
    }

    // ---------------------------------------------------------------- DI choose-from-list layout (OCFL / CFL1)
    public class ChooseFromList
    {
        readonly Company company;
        Bag h = new Bag();
        internal ChooseFromList(Company c) { company = c; ChooseFromList_Lines = new ChooseFromList_Lines(); }

        public string ObjectName { get => h.S("ObjectName"); set => h["ObjectName"] = value; }
        public ChooseFromList_Lines ChooseFromList_Lines { get; private set; }

        public bool GetByKey(string ObjectName)
        {
            var b = Store.Load(company.Database, "SELECT * FROM OCFL WHERE ObjectName=@p0", ObjectName);
            if (b == null) return false;
            h = b;
            ChooseFromList_Lines = new ChooseFromList_Lines();
            Doc.LoadLines(company.Database, "CFL1", "ObjectName", "LineNum", ObjectName, ChooseFromList_Lines.L);
            foreach (var l in ChooseFromList_Lines.L.All) { l.Remove("ObjectName"); l.Remove("LineNum"); }
            return true;
        }

        public int Add() => Store.Run(company, () =>
        {
            var db = company.Database;
            if (ObjectName == "") throw new SboError(-5002, "Object name is missing");
            if (Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM OCFL WHERE ObjectName=@p0", ObjectName)) > 0) throw Md.Exists("Choose From List", "OCFL");
            Store.Insert(db, "OCFL", h);
            Doc.SaveLines(db, "CFL1", "ObjectName", "LineNum", ObjectName, ChooseFromList_Lines.L);
            return 0;
        });

        public int Update() => Store.Run(company, () =>
        {
            var db = company.Database;
            if (Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM OCFL WHERE ObjectName=@p0", ObjectName)) == 0) throw Md.NotFound();
            Doc.SaveLines(db, "CFL1", "ObjectName", "LineNum", ObjectName, ChooseFromList_Lines.L);
            return 0;
        });
    }

    public class ChooseFromList_Lines
    {
        internal readonly Lines L = new Lines();
        public int Count => L.Count;
        public void Add() => L.Add();
        public void SetCurrentLine(int LineNum) => L.SetCurrentLine(LineNum);
        public string FieldNo { get => L.Row.S("FieldNo"); set => L.Row["FieldNo"] = value; }
        public string DisplayedName { get => L.Row.S("DispName"); set => L.Row["DispName"] = value; }
        public BoYesNoEnum ShowType { get => L.Row.Y("ShowType"); set => L.Row["ShowType"] = value; }
        public int VisualIndex { get => L.Row.I("VisIndex"); set => L.Row["VisIndex"] = value; }
    }
}
