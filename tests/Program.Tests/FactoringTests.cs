/*
 * Exercises the add-on's factoring document and netting on a seeded company. Seed starts the
 * add-on, then inserts accounts, partners and open invoices whose journal entries come from
 * Document. It sets the factoring accounts and restarts after these direct inserts. AddFactoring
 * builds a factoring through the form's picking steps. The tests then check the stored lines and
 * their entries, navigation and Find Row, reconciliation and cancellation through SAP's forms,
 * bulk reconciliation, printing, netting from SAP's own reconciliation, and the refusals of
 * incomplete input.
 */
using System;
using System.IO;
using System.Linq;
using SAPbouiCOM;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Factoring (FDFAKT, invoices picked in FVFAKT) on an upgraded company with customers, a factor and their open
    /// invoices (each with its journal entry), and the reconciliations of its lines and the netting through SAP's own
    /// internal reconciliation forms.
    /// </summary>
    [Collection("SAP client")]
    public class FactoringTests : IDisposable
    {
        /// <summary>
        /// A fresh instance is made per test: Seed starts it, and Dispose ends it.
        /// </summary>
        private readonly ProgramStart start = new ProgramStart();

        /// <summary>Accounts, customers C1 and C2, factor F1, vendor V1, invoices 101/102 (C1), 103 (C2), A/P invoice 201 (V1); the factoring accounts set.</summary>
        private void Seed(bool bulk = false, string factorAccount = "311900")
        {
            start.StartUpgraded();
            foreach (string a in new[] { "311000", "311900", "378000", "325000", "321000", "604000", "501000" })
                start.Exec("INSERT INTO OACT (AcctCode, AcctName, FormatCode) VALUES ('" + a + "', 'Account " + a + "', '" + a + "')");
            start.Exec("INSERT INTO OCRD (CardCode, CardName, CardType, DebPayAcct) VALUES ('C1', 'Customer One', 'C', '311000'), ('C2', 'Customer Two', 'C', '311000'), "
                + "('F1', 'Factor One', 'C', '" + factorAccount + "'), ('V1', 'Vendor One', 'S', '321000')");
            // Invoices 101 and 102 of C1 are for 100 and 250, and invoice 103 of C2 is for 70. The
            // negative total of A/P invoice 201 puts its vendor line on the credit side.
            Document("OINV", "13", 1, 101, "C1", 100, "311000", "604000");
            Document("OINV", "13", 2, 102, "C1", 250, "311000", "604000");
            Document("OINV", "13", 3, 103, "C2", 70, "311000", "604000");
            Document("OPCH", "18", 1, 201, "V1", -70, "321000", "501000");
            // 378000 and 325000 are the factoring accounts that each line's entry posts to, as the
            // first test's journal check shows.
            start.Exec("UPDATE [@WELRILIO_BNAS] SET U_WELRILIO_FPPAC='378000', U_WELRILIO_FOPAC='325000', U_WELRILIO_FHIV='" + (bulk ? "Y" : "N") + "'");
            start.Restart();
        }

        /// <summary>An open document with its journal entry (TransId = 10 × type + entry): the partner's line and the counter line.</summary>
        private void Document(string table, string type, int entry, int number, string card, double total, string account, string counter)
        {
            // For example, invoice entry 2 of type 13 gets TransId 132, and A/P invoice entry 1 of
            // type 18 gets 181.
            int trans = 10 * int.Parse(type) + entry;
            double amount = Math.Abs(total);
            start.Exec("INSERT INTO " + table + " (DocEntry, DocNum, ObjType, DocDate, DocDueDate, CardCode, CardName, DocCur, DocTotal, PaidToDate, CtlAccount, TransId) "
                + "VALUES (" + entry + ", " + number + ", '" + type + "', '20260105', '20260205', '" + card + "', '" + card + "', 'EUR', " + amount + ", 0, '" + account + "', " + trans + ")");
            start.Exec("INSERT INTO OJDT (TransId, Number, TransType, BaseRef, CreatedBy, RefDate, Ref1) VALUES (" + trans + ", " + trans + ", '" + type + "', '" + number + "', " + entry + ", '20260105', '" + number + "')");
            // The four values fill Debit, Credit, BalDueDeb and BalDueCred. A positive total
            // debits the partner line and credits the counter line, so invoice 101 debits 311000
            // by 100, while a negative total swaps the two sides.
            string debit = total > 0 ? amount + ", 0, " + amount + ", 0" : "0, " + amount + ", 0, " + amount;
            string credit = total > 0 ? "0, " + amount + ", 0, " + amount : amount + ", 0, " + amount + ", 0";
            start.Exec("INSERT INTO JDT1 (TransId, Line_ID, Account, ShortName, Debit, Credit, BalDueDeb, BalDueCred, Ref1) VALUES "
                + "(" + trans + ", 0, '" + account + "', '" + card + "', " + debit + ", '" + number + "'), (" + trans + ", 1, '" + counter + "', '" + counter + "', " + credit + ", '" + number + "')");
        }

        /// <summary>A factoring for factor F1 of the first open invoices of a customer picked in FVFAKT (FDFAKT opened by its menu, or already open in add mode); OK saves it.</summary>
        private void AddFactoring(string customer, int picked, bool open = true)
        {
            // With open set to false, the form is expected to be in add mode already, as it is
            // after menu 1282.
            if (open) UserActions.Menu("CALLAZA_KB_FDFAKT");
            UserActions.Set("CALLAZA_ECC", "F1");
            UserActions.Click("CALLAZA_BADD");
            // Both ends of the customer range are the same customer, so only that customer's
            // invoices are listed. The first picked rows are then ticked in Col2.
            UserActions.Set("CALLAZA_EODB1", customer);
            UserActions.Set("CALLAZA_EODB2", customer);
            UserActions.Click("CALLAZA_BFIL");
            for (int row = 1; row <= picked; row++) UserActions.Cell("CALLAZA_MDOC", "Col2", row, "Y");
            UserActions.Click("CALLAZA_BNEXT");
            UserActions.Click("1");
        }

        private Matrix Grid(string item) { return (Matrix)start.App.Forms.ActiveForm.Items.Item(item).Specific; }

        private string Cell(string item, string col, int row) { return ((EditText)Grid(item).Columns.Item(col).Cells.Item(row).Specific).Value; }

        [Fact]
        public void FactoringOfTheInvoicesPickedByCustomerSavesItsLinesWithAJournalEntryEach()
        {
            Seed();
            UserActions.Menu("CALLAZA_KB_FDFAKT");
            UserActions.Set("CALLAZA_ECC", "F1");
            UserActions.Click("CALLAZA_BADD");
            UserActions.Set("CALLAZA_EODB1", "C1");
            UserActions.Set("CALLAZA_EODB2", "C1");
            UserActions.Click("CALLAZA_BFIL");
            // the other customer's invoice is not offered
            Assert.Equal(new[] { "101", "102" }, Enumerable.Range(1, Grid("CALLAZA_MDOC").RowCount).Select(r => Cell("CALLAZA_MDOC", "Col3", r)));
            UserActions.Cell("CALLAZA_MDOC", "Col2", 1, "Y");
            UserActions.Cell("CALLAZA_MDOC", "Col2", 2, "Y");
            UserActions.Click("CALLAZA_BNEXT");
            UserActions.Click("1");

            // The factoring is numbered 1 and stored for factor F1, with one line per picked
            // invoice.
            Assert.Equal("1 F1", start.Row("SELECT DocNum, U_CardCode FROM [@WELRILIO_BFAKT]"));
            Assert.Equal("2", start.Scalar("SELECT COUNT(*) FROM [@WELRILIO_BFAKT1]"));
            foreach (var line in new[] { new[] { "101", "100" }, new[] { "102", "250" } })
            {
                // Each line has its own journal entry, found through U_TransId, with the invoice
                // number in Ref1. For invoice 101 its four lines debit 311900 (F1) by 100, credit
                // 378000 by 100, debit 325000 by 100 and credit C1's 311000 by 100.
                string trans = start.Scalar("SELECT U_TransId FROM [@WELRILIO_BFAKT1] WHERE U_BaseRef='" + line[0] + "'");
                Assert.Equal(line[0], start.Scalar("SELECT Ref1 FROM OJDT WHERE TransId=" + trans));
                // the line's amount from the factor (311900) and the factoring accounts, off the customer's receivable
                Assert.Equal("311900 F1 " + line[1] + " 0|378000 378000 0 " + line[1] + "|325000 325000 " + line[1] + " 0|311000 C1 0 " + line[1],
                    string.Join("|", Enumerable.Range(0, 4).Select(i => start.Row("SELECT Account, ShortName, Debit, Credit FROM JDT1 WHERE TransId=" + trans + " AND Line_ID=" + i))));
            }
        }

        [Fact]
        public void ASavedFactoringIsFoundAndNavigatedAndFindRowFindsItsLine()
        {
            Seed();
            // Factoring 1 takes both of C1's invoices. After menu 1282, factoring 2 takes C2's
            // invoice 103 on the form that is already open.
            AddFactoring("C1", 2);
            UserActions.Menu("1282");
            AddFactoring("C2", 1, false);
            var form = start.App.Forms.Item("CALLAZA_FDFAKT");

            // Menu 1290 goes to factoring 1 with its two lines, and 1288 goes on to factoring 2.
            UserActions.Menu("1290");
            Assert.Equal("1", ((EditText)form.Items.Item("CALLAZA_EDN").Specific).Value);
            Assert.Equal(2, Grid("CALLAZA_MRIAD").RowCount);
            UserActions.Menu("1288");
            Assert.Equal("2", ((EditText)form.Items.Item("CALLAZA_EDN").Specific).Value);
            Assert.Equal("C2", Cell("CALLAZA_MRIAD", "Col1", 1));
            // Finding number 1 returns the form to OK mode, with invoice 102 on the second line.
            UserActions.Menu("1281");
            UserActions.Set("CALLAZA_EDN", "1");
            UserActions.Click("1");
            Assert.Equal(BoFormMode.fm_OK_MODE, form.Mode);
            Assert.Equal("102", Cell("CALLAZA_MRIAD", "U_BaseRef", 2));

            // Find Row: the factoring whose line has invoice 103
            UserActions.Click("CALLAZA_BFINDR");
            UserActions.Set("CALLAZA_EF3", "103");
            UserActions.Click("CALLAZA_BFIND");
            // Only factoring 2 has a line with invoice 103, so the result grid has one row, and a
            // double click on it loads that factoring.
            Assert.Equal(1, Grid("CALLAZA_MFIND").RowCount);
            UserActions.DoubleClick("CALLAZA_MFIND", 1, "DocNum");
            Assert.Equal("2", ((EditText)form.Items.Item("CALLAZA_EDN").Specific).Value);
            Assert.Equal("103", Cell("CALLAZA_MRIAD", "U_BaseRef", 1));
        }

        [Fact]
        public void ALineReconciledThroughSapKeepsTheReconciliationAndItsCancellationReversesTheEntry()
        {
            Seed();
            AddFactoring("C1", 2);
            string trans = start.Scalar("SELECT U_TransId FROM [@WELRILIO_BFAKT1] WHERE LineId=1");

            // The row is selected before its context menu is used, both for reconciling with
            // CALLAZA_1294 and for cancelling with CALLAZA_1293.
            UserActions.Click("CALLAZA_MRIAD", 1, "Col0");
            UserActions.RightClick("CALLAZA_MRIAD", 1, "Col0", "CALLAZA_1294");
            // SAP reconciled the invoice with the factoring entry's line of the customer
            Assert.Equal("1 N 100", start.Row("SELECT ReconNum, Canceled, Total FROM OITR"));
            // ITR1 pairs invoice entry 1 of object 13 with the factoring entry of object 30 on
            // C1's lines, and the reconciled invoice is then closed.
            Assert.Equal("C1 13 1|C1 30 " + trans, string.Join("|", Enumerable.Range(0, 2).Select(i => start.Row("SELECT ShortName, SrcObjTyp, SrcObjAbs FROM ITR1 WHERE LineSeq=" + i))));
            Assert.Equal("C", start.Scalar("SELECT DocStatus FROM OINV WHERE DocNum=101"));
            // The reconciliation number 1 is expected on the factoring line only after the click
            // on item 120000002.
            UserActions.Click("120000002");
            Assert.Equal("1", start.Scalar("SELECT U_ReconNum FROM [@WELRILIO_BFAKT1] WHERE LineId=1"));

            UserActions.Click("CALLAZA_MRIAD", 1, "Col0");
            UserActions.RightClick("CALLAZA_MRIAD", 1, "Col0", "CALLAZA_1293");
            // The cancellation takes a date and a comment. The date becomes the reversal's posting
            // date, and the comment is stored on the line.
            UserActions.Set("CALLAZA_EDVYR", "20261215");
            UserActions.Set("CALLAZA_EPOZN", "returned");
            UserActions.Click("CALLAZA_BDO");

            // Cancelling marks reconciliation 1 as cancelled, reopens invoice 101 and posts a
            // reversal whose StornoToTr points to the line's entry. Style 112 formats RefDate as
            // yyyymmdd for the comparison.
            Assert.Equal("Y", start.Scalar("SELECT Canceled FROM OITR WHERE ReconNum=1"));
            Assert.Equal("O", start.Scalar("SELECT DocStatus FROM OINV WHERE DocNum=101"));
            string reversal = start.Scalar("SELECT U_CTransId FROM [@WELRILIO_BFAKT1] WHERE LineId=1");
            Assert.Equal(trans + " 20261215", start.Row("SELECT StornoToTr, CONVERT(VARCHAR(8), RefDate, 112) FROM OJDT WHERE TransId=" + reversal));
            Assert.Equal("returned", start.Scalar("SELECT U_Comment FROM [@WELRILIO_BFAKT1] WHERE LineId=1"));
        }

        [Fact]
        public void BulkReconciliationReconcilesTheMarkedLines()
        {
            Seed(bulk: true);
            AddFactoring("C1", 2);
            // Seed(bulk: true) switched the bulk flag on. Col9 marks both lines, and BHIV
            // reconciles them.
            UserActions.Click("CALLAZA_MRIAD", 1, "Col9");
            UserActions.Click("CALLAZA_MRIAD", 2, "Col9");
            UserActions.Click("CALLAZA_BHIV");
            UserActions.Wait();

            // Each marked line gets its own reconciliation, numbered 1 and 2 in line order, and
            // the factoring's U_Blk reads N afterwards.
            Assert.Equal("2", start.Scalar("SELECT COUNT(*) FROM OITR WHERE Canceled='N'"));
            Assert.Equal("1 2", string.Join(" ", new[] { 1, 2 }.Select(l => start.Scalar("SELECT U_ReconNum FROM [@WELRILIO_BFAKT1] WHERE LineId=" + l))));
            Assert.Equal("N", start.Scalar("SELECT U_Blk FROM [@WELRILIO_BFAKT]"));
            Assert.Contains(UserActions.Log, l => l.StartsWith("[msgbox] The lines of the factoring were reconciled."));

            // the factoring opened again shows the reconciliations; Cancel Reconciliation asks for its date, then cancels the line's
            UserActions.Menu("1286");
            UserActions.Menu("CALLAZA_KB_FDFAKT");
            // Menu 1290 loads factoring 1, the only factoring in this test.
            UserActions.Menu("1290");
            Assert.Equal("2", Cell("CALLAZA_MRIAD", "U_ReconNum", 2));
            UserActions.Click("CALLAZA_MRIAD", 2, "Col0");
            UserActions.RightClick("CALLAZA_MRIAD", 2, "Col0", "CALLAZA_1293");
            // The first BDO, with no date entered, only shows the message. The line is then
            // selected again and the context menu reused, this time with a date.
            UserActions.Click("CALLAZA_BDO");
            Assert.Equal("[msgbox] Enter the date of the cancellation.", UserActions.Log.Last(l => l.StartsWith("[msgbox]")));
            UserActions.Click("CALLAZA_MRIAD", 2, "Col0");
            UserActions.RightClick("CALLAZA_MRIAD", 2, "Col0", "CALLAZA_1293");
            UserActions.Set("CALLAZA_EDVYR", "20261215");
            UserActions.Click("CALLAZA_BDO");
            // Only reconciliation 2, the one of the second line, is cancelled, and reconciliation
            // 1 stays.
            Assert.Equal("N Y", string.Join(" ", new[] { 1, 2 }.Select(r => start.Scalar("SELECT Canceled FROM OITR WHERE ReconNum=" + r))));
        }

        [Fact]
        public void TheFactoringReportAndPrintInvoicesRecordTheSavedDocument()
        {
            Seed();
            AddFactoring("C1", 2);
            var reports = Path.Combine(start.Folder, "BANKA", "Reports");
            // The log count is taken here so the print message is looked for only among later
            // lines.
            int log = UserActions.Log.Count;

            UserActions.Click("CALLAZA_BZOZ");
            UserActions.Wait();
            // The report must leave exactly one Faktor_ record file, and that file must hold the
            // saved DocNum 1.
            Assert.Contains("parameter DocNum: 1", File.ReadAllText(Directory.GetFiles(reports, "Faktor_*.txt").Single()));

            UserActions.Click("CALLAZA_BTL");
            UserActions.Click("1");
            // The print is logged with object type 13 and the two invoice numbers of the
            // factoring.
            Assert.Contains("[print] 13 101, 102", UserActions.Log.Skip(log));
        }

        [Fact]
        public void NettingFromTheReconciliationOfACustomerAndAVendorSavesTheAgreement()
        {
            Seed();
            // SAP's own reconciliation, opened by menu 9459, is filled with C2 and V1, whose open
            // documents of 70 each offset one another. Both document rows are picked between the
            // two 120000001 clicks.
            UserActions.Menu("9459");
            UserActions.Cell("10000085", "10000003", 1, "C2");
            UserActions.Cell("10000085", "10000003", 2, "V1");
            UserActions.Click("120000001");
            UserActions.Click("120000039", 1, "120000002");
            UserActions.Click("120000039", 2, "120000002");
            UserActions.Click("120000001");
            // CALLAZA_BZAP on SAP's reconciliation form saves the netting as agreement 1 for C2,
            // with reconciliation number 1 in U_NumOsdh.
            UserActions.Click("CALLAZA_BZAP");
            UserActions.Click("1");

            Assert.Equal("C2 V1", string.Join(" ", new[] { 0, 1 }.Select(i => start.Scalar("SELECT ShortName FROM ITR1 WHERE ReconNum=1 AND LineSeq=" + i))));
            Assert.Equal("1 C2 1", start.Row("SELECT DocNum, U_CardCode, U_NumOsdh FROM [@WELRILIO_BZAPOCTY]"));
        }

        [Fact]
        public void FactoringIsRefusedWithoutLinesPickedInvoicesOrTheFactorsAccount()
        {
            // The factor F1 has no receivable account, so the final save fails on the account
            // check.
            Seed(factorAccount: "");
            int log = UserActions.Log.Count;
            UserActions.Menu("CALLAZA_KB_FDFAKT");
            UserActions.Set("CALLAZA_ECC", "F1");
            // The attempts meet the three checks in order: OK with no lines, then Next with no
            // picked invoice, then OK with a picked invoice but no factor account.
            UserActions.Click("1");
            UserActions.Click("CALLAZA_BADD");
            UserActions.Click("CALLAZA_BFIL");
            UserActions.Click("CALLAZA_BNEXT");
            UserActions.Cell("CALLAZA_MDOC", "Col2", 1, "Y");
            UserActions.Click("CALLAZA_BNEXT");
            UserActions.Click("1");

            // Substring(9) drops the "[msgbox] " prefix, which is eight characters plus a space.
            Assert.Equal(new[] { "Add at least one document.", "Select at least one document with an amount.", "The factor has no account for the assignment of receivables." },
                UserActions.Log.Skip(log).Where(l => l.StartsWith("[msgbox]")).Select(l => l.Substring(9)));
            // Nothing was saved: there is no factoring header and no journal entry of type 30.
            Assert.Equal("0 0", start.Row("SELECT (SELECT COUNT(*) FROM [@WELRILIO_BFAKT]), (SELECT COUNT(*) FROM OJDT WHERE TransType='30')"));
        }

        public void Dispose()
        {
            start.Dispose();
        }
    }
}
