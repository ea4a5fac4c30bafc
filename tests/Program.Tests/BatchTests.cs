/*
 * Drives the bank forms of the add-on through UI actions on a seeded company, then checks the
 * database rows, the active form and the files written. The constructor starts an upgraded program
 * and creates the Bank output folder. It then inserts house banks, the payment method PP writing
 * to that folder, one supplier, three A/P invoices with their installments and two sent batches.
 * xUnit builds the class once per test, so every test starts from this state. Tests open a menu,
 * set items, queue message-box answers ahead of the clicks that raise them, and read matrices
 * through Matrix, Cells and Value. Dispose waits for the print threads before it stops the
 * program.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using SAPbouiCOM;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Batches of payment orders (FVPPLN → FZPPLN → FDPPLN), the manual payment order (FVPZP → FDPZP), the formats of the
    /// payment methods (FZCIS, FDCIS), a payment method's bank-file settings (SAP form 505 → FDSPPL) and the PPL payments
    /// (FVPPL → FDPPL), driven as a user does on an upgraded company: a house bank, the payment method PP of the KM format
    /// whose files go to a folder of its own, a supplier with three A/P invoices and two sent batches of them.
    /// </summary>
    [Collection("SAP client")]
    public class BatchTests : IDisposable
    {
        /// <summary>
        /// Owns the running program and its working folder; it is disposed only after the print
        /// threads end.
        /// </summary>
        readonly ProgramStart start = new ProgramStart();
        /// <summary>
        /// The add-on's main object, kept so the PPL test can reach the class of segment KB.
        /// </summary>
        readonly CALLAZA.AB1A.CALLAZA_MainAddOn main;
        /// <summary>
        /// The folder PP writes its bank files to; the tests expect it to hold no file until an
        /// export writes one.
        /// </summary>
        readonly string bank;

        public BatchTests()
        {
            main = start.StartUpgraded();
            bank = Path.Combine(start.Folder, "Bank");
            Directory.CreateDirectory(bank);
            // House banks 1100 and 0900; 1100 is PP's default bank, and FDSPPL shows its name.
            start.Exec("INSERT INTO ODSC (AbsEntry, BankCode, BankName, CountryCod, SwiftNum) VALUES (1, '1100', 'Tatra banka', 'SK', 'TATRSKBX')");
            start.Exec("INSERT INTO ODSC (AbsEntry, BankCode, BankName, CountryCod, SwiftNum) VALUES (2, '0900', 'Slovenska sporitelna', 'SK', 'GIBASKBX')");
            // Account 2000145399 of bank 1100 is the account PP pays from; it opens each exported
            // line asserted below.
            start.Exec("INSERT INTO DSC1 (AbsEntry, BankCode, Country, Account, GLAccount, IBAN) VALUES (1, '1100', 'SK', '2000145399', '221000', 'SK3111000000002000145399')");
            // PP is outgoing (Type 'O') with bank 1100 and account 2000145399, and writes to the
            // Bank folder with extension txt in format K01O. The form 505 test rewrites these last
            // three fields.
            start.Exec("INSERT INTO OPYM (PayMethCod, Descript, Type, BnkDflt, DflAccount, U_WELRILIO_BOut, U_WELRILIO_BExt, U_WELRILIO_BStr) VALUES ('PP', 'Prevod KM', 'O', '1100', '2000145399', '" + bank + "', 'txt', 'K01O')");
            start.Exec("INSERT INTO OCRD (CardCode, CardName, CardType, Country) VALUES ('S1', 'Beta a.s.', 'S', 'SK')");
            // invoice: DocEntry, total, amount in payment orders; batches: series, invoice, amount, VS, grouped, file
            foreach (int[] i in new[] { new[] { 1, 1000, 1000 }, new[] { 2, 500, 200 }, new[] { 3, 300, 300 } })
            {
                // DocNum is 100 + DocEntry (101..103) and DocTotal is i[1]. U_WELRILIO_BAmP is
                // what is already in payment orders, so invoice 2 has 200 of its 500 ordered.
                start.Exec("INSERT INTO OPCH (DocEntry, DocNum, DocStatus, ObjType, CardCode, CardName, DocCur, DocTotal, PaidToDate, PeyMethod, U_WELRILIO_BAmP) VALUES ("
                    + i[0] + ", " + (100 + i[0]) + ", 'O', '18', 'S1', 'Beta a.s.', 'EUR', " + i[1] + ", 0, 'PP', " + i[2] + ")");
                // One open, confirmed installment per invoice; cancelling a batch is expected to
                // turn Confirmed back to N.
                start.Exec("INSERT INTO PCH6 (DocEntry, InstlmntID, InsTotal, Status, Confirmed, ObjType) VALUES (" + i[0] + ", 1, " + i[1] + ", 'O', 'Y', '18')");
            }
            foreach (string[] r in new[] { new[] { "1", "1", "1000", "2024000101", "Y", "KM0001.txt" }, new[] { "1", "2", "200", "2024000102", "Y", "KM0001.txt" }, new[] { "2", "3", "300", "2024000103", "N", "KM0002.txt" } })
            {
                // Code and DocEntry are the invoice's, status is '1' and DocNum is '10' + invoice
                // (101..103), paid to account 0123456788 at '0900|SK'. Series 1 thus holds
                // invoices 1 and 2 grouped in KM0001.txt, and series 2 holds invoice 3 alone in
                // KM0002.txt.
                start.Exec("INSERT INTO [@WELRILIO_BABO1] (Code, Name, U_WELRILIO_Series, U_WELRILIO_Status, U_WELRILIO_CardCode, U_WELRILIO_CardName, U_WELRILIO_VarSym, U_WELRILIO_BankCode, "
                    + "U_WELRILIO_Account, U_WELRILIO_DocCur, U_WELRILIO_DocNum, U_WELRILIO_DocType, U_WELRILIO_DocEntry, U_WELRILIO_Amount, U_WELRILIO_Grouped, U_WELRILIO_DueDate, "
                    + "U_WELRILIO_Date, U_WELRILIO_PayMeth, U_WELRILIO_OutFile) VALUES ('" + r[1] + "', '" + r[1] + "', " + r[0] + ", '1', 'S1', 'Beta a.s.', '" + r[3] + "', '0900|SK', "
                    + "'0123456788', 'EUR', '10" + r[1] + "', 'FA', " + r[1] + ", " + r[2] + ", '" + r[4] + "', CONVERT(DATETIME, '20240315', 112), CONVERT(DATETIME, '20240310', 112), 'PP', '" + r[5] + "')");
            }
        }

        [Fact]
        public void BatchOverviewListsTheOpenBatchesPrintsOrderAndAdviceAndCancelsABatch()
        {
            // The payment method PP is the only condition; item 3 runs the selection.
            UserActions.Menu("CALLAZA_KB_FVPPLN");
            UserActions.Set("CALLAZA_CMET", "PP");
            UserActions.Click("3");

            var list = Matrix("CALLAZA_MPLN");
            // Both sent batches pass. Row 2 is series 1 and reads PP, 1, KM0001.txt, EUR, then
            // 1000 + 200 = 1200 summed over invoices 1 and 2, then 2, 1 and Y.
            Assert.Equal(2, list.RowCount);
            Assert.Equal("PP 1 KM0001.txt EUR 1200 2 1 Y", Cells(list, 2, "Col1", "Col3", "Col4", "Col5", "Col6", "Col7", "Col8", "Col9"));
            Assert.Equal("2 KM0002.txt 300 N", Cells(list, 1, "Col3", "Col4", "Col6", "Col9"));
            // The batch date 20240310 is shown in dd.MM.yyyy form.
            Assert.Equal("10.03.2024", ((EditText)list.Columns.Item("Col2").Cells.Item(1).Specific).String);

            // Selecting row 2 makes series 1 the batch that the order (CALLAZA_BT) and advice
            // (CALLAZA_BTA) buttons print; Report waits for each print thread and reads its
            // parameter record.
            UserActions.Click("CALLAZA_MPLN", 2, "Col0");
            UserActions.Click("CALLAZA_BT");
            Assert.Contains("parameter Series: 1", Report("PrikazT"));
            UserActions.Click("CALLAZA_BTA");
            Assert.Contains("parameter Series: 1", Report("PlatAvizo"));

            // Yes is queued before CALLAZA_BS asks to confirm the cancellation of series 1.
            UserActions.Answer(1);
            UserActions.Click("CALLAZA_BS");
            // Every row of series 1 gets status 9, because MAX and MIN are both 9, while series 2
            // keeps 1.
            Assert.Equal("9 9 1", start.Row("SELECT MAX(CASE WHEN U_WELRILIO_Series=1 THEN U_WELRILIO_Status END), MIN(CASE WHEN U_WELRILIO_Series=1 THEN U_WELRILIO_Status END), "
                + "MAX(CASE WHEN U_WELRILIO_Series=2 THEN U_WELRILIO_Status END) FROM [@WELRILIO_BABO1]"));
            // Cancelling takes each row's amount back off its invoice: 1000 - 1000 and 200 - 200
            // leave 0, and invoice 3 keeps its 300.
            Assert.Equal("0 0 300", start.Row("SELECT (SELECT U_WELRILIO_BAmP FROM OPCH WHERE DocEntry=1), (SELECT U_WELRILIO_BAmP FROM OPCH WHERE DocEntry=2), (SELECT U_WELRILIO_BAmP FROM OPCH WHERE DocEntry=3)"));
            // Only the installments of the cancelled invoices lose Confirmed.
            Assert.Equal("N N Y", start.Row("SELECT (SELECT Confirmed FROM PCH6 WHERE DocEntry=1), (SELECT Confirmed FROM PCH6 WHERE DocEntry=2), (SELECT Confirmed FROM PCH6 WHERE DocEntry=3)"));
            // The cancelled batch drops out of the refreshed list, so only series 2 remains.
            Assert.Equal(1, Matrix("CALLAZA_MPLN").RowCount);
        }

        [Fact]
        public void BatchOverviewRefusesASelectionWithoutACondition()
        {
            UserActions.Menu("CALLAZA_KB_FVPPLN");
            // Only log lines written after this point are checked.
            int log = UserActions.Log.Count;

            UserActions.Click("3");

            // With no condition set, the selection shows this message and its own form stays
            // active.
            Assert.Contains("[msgbox] Enter at least one condition: output file, batch, date or payment method.", UserActions.Log.Skip(log));
            Assert.Equal("CALLAZA_FVPPLN", start.App.Forms.ActiveForm.UniqueID);
        }

        [Fact]
        public void BatchDetailShowsTheRowsOfTheBatchAndItsLinkOpensTheInvoice()
        {
            UserActions.Menu("CALLAZA_KB_FVPPLN");
            // The batch series 1 is the only condition.
            UserActions.Set("CALLAZA_ESER", "1");
            UserActions.Click("3");
            // A double-click on the batch row opens its detail, which lists the batch's two
            // invoices.
            UserActions.DoubleClick("CALLAZA_MPLN", 1, "Col3");

            var rows = Matrix("CALLAZA_MPLN1");
            Assert.Equal(2, rows.RowCount);
            // Row 2 is invoice 2's order: supplier, VS, 200, currency, then document type FA in
            // Col6 and DocEntry 2 in Col6_1.
            Assert.Equal("S1 2024000102 200 EUR FA 2", Cells(rows, 2, "Col1", "Col3", "Col4", "Col5", "Col6", "Col6_1"));

            // The link on Col6 opens the row's document: form type 141 showing DocNum 102 (100 +
            // DocEntry 2) and supplier S1.
            UserActions.Link("CALLAZA_MPLN1", 2, "Col6");

            var invoice = start.App.Forms.ActiveForm;
            Assert.Equal("141", invoice.TypeEx);
            Assert.Equal("102 S1", ((EditText)invoice.Items.Item("8").Specific).Value + " " + ((EditText)invoice.Items.Item("4").Specific).Value);
        }

        [Fact]
        public void ManualPaymentOrderExportsThePayeesTypedByHandAndRecordsTheBatch()
        {
            // the first payee is deleted with Delete Row before Continue
            ManualPaymentOrder(true, 1, new[] { "Gamma a.s.", "0900|SK", "19", "2024000200", "40" },
                new[] { "Beta a.s.", "0900|SK", "0123456788", "2024000201", "150.25" }, new[] { "Delta s.r.o.", "1100|SK", "1234567899", "2024000202", "99.75" });

            // Single fails unless exactly one file was written.
            string file = Directory.GetFiles(bank).Single();
            Assert.EndsWith(".txt", file);
            string text = File.ReadAllText(file);
            // Each line holds the house account, the payee account, the amount in cents without a
            // separator (150.25 → 15025) and the VS.
            Assert.Contains("2000145399 0123456788 15025 2024000201 0009000000", text);
            Assert.Contains("2000145399 1234567899 9975 2024000202 0011000000", text);
            // The payee deleted before Continue never reaches the file.
            Assert.DoesNotContain("2024000200", text);
            // The export is recorded as series 3, after the seeded 1 and 2. It has two rows with
            // status 1, the file's name, and 150.25 + 99.75 = 250.
            Assert.Equal("2 1 " + Path.GetFileName(file) + " 250", start.Row("SELECT COUNT(*), MAX(U_WELRILIO_Status), MAX(U_WELRILIO_OutFile), SUM(U_WELRILIO_Amount) FROM [@WELRILIO_BABO1] WHERE U_WELRILIO_Series=3"));
        }

        [Fact]
        public void ManualPaymentOrderRefusesAnAccountThatFailsTheModulo11Check()
        {
            int log = UserActions.Log.Count;

            // No Yes is queued for an export here.
            ManualPaymentOrder(false, 0, new[] { "Delta s.r.o.", "1100|SK", "0123456789", "2024000202", "99.75" });

            // Account 0123456789 is refused with a message for row 1. No file is written, and the
            // table keeps its three seeded rows.
            Assert.Contains(UserActions.Log.Skip(log), l => l.Contains("#1: the bank account fails the modulo 11 check."));
            Assert.Empty(Directory.GetFiles(bank));
            Assert.Equal("3", start.Scalar("SELECT COUNT(*) FROM [@WELRILIO_BABO1]"));
        }

        [Fact]
        public void PaymentMethodFormatIsAddedChangedAndDeleted()
        {
            UserActions.Menu("CALLAZA_KB_PYM");
            // After item 6, format K01 for bank 1100 is entered and saved with item 1.
            UserActions.Click("6");
            UserActions.Set("CALLAZA_CFC1", "K01");
            UserActions.Set("CALLAZA_CBC1", "1100");
            UserActions.Click("1");

            // The new record is found by its bank, because the test does not know its Code in
            // advance.
            string code = start.Scalar("SELECT Code FROM [@WELRILIO_BPYM] WHERE U_WELRILIO_BC='1100'");
            // Direction O, type T and the description are stored, although only the code and the
            // bank were entered.
            Assert.Equal("O K01 T KM domestic payments", start.Row("SELECT U_WELRILIO_DIR, U_WELRILIO_FC, U_WELRILIO_CT, U_WELRILIO_FD FROM [@WELRILIO_BPYM] WHERE Code='" + code + "'"));
            var formats = Matrix("CALLAZA_MPYM");
            // The format's row is found by its Code, since its position in the list is not fixed.
            int row = Enumerable.Range(1, formats.RowCount).Single(r => Cells(formats, r, "Col1") == code);
            Assert.Equal("O K01 1100", Cells(formats, row, "Col2", "Col3", "Col5"));

            // A double-click opens the format for change; the new description and type G are saved
            // over the same Code.
            UserActions.DoubleClick("CALLAZA_MPYM", row, "Col0");
            UserActions.Set("CALLAZA_EFD1", "KM via Tatra banka");
            UserActions.Set("CALLAZA_CCT1", "G");
            UserActions.Click("1");
            Assert.Equal("K01 1100 G KM via Tatra banka", start.Row("SELECT U_WELRILIO_FC, U_WELRILIO_BC, U_WELRILIO_CT, U_WELRILIO_FD FROM [@WELRILIO_BPYM] WHERE Code='" + code + "'"));

            UserActions.Click("CALLAZA_MPYM", row, "Col0");
            UserActions.Click("CALLAZA_MPYM", row == 1 ? 2 : 1, "Col3");     // a cell of a code-list format: the selected row stays the one deleted
            UserActions.Answer(1);
            UserActions.Click("5");
            Assert.Null(start.Scalar("SELECT Code FROM [@WELRILIO_BPYM] WHERE Code='" + code + "'"));
            Assert.Equal(24, Matrix("CALLAZA_MPYM").RowCount);
        }

        [Fact]
        public void BankFileSettingsOfForm505AreWhereTheNextPaymentOrderOfTheMethodWritesItsFile()
        {
            string folder = Path.Combine(start.Folder, "Abo");
            Directory.CreateDirectory(folder);
            // Menu 1281 puts form 505 into find mode, and method PP is looked up with item 1.
            UserActions.Menu("505");
            UserActions.Menu("1281");
            UserActions.Set("5", "PP");
            UserActions.Click("1");
            UserActions.Wait();     // a record found on a SAP form takes the segments' menus away for a while (AB1A's SAPFORM)
            // Item 34 changes the default account; saving it leaves the default bank 1100
            // unchanged in OPYM.
            UserActions.Set("34", "1234567899");
            UserActions.Click("1");
            Assert.Equal("1100 1234567899", start.Row("SELECT BnkDflt, DflAccount FROM OPYM WHERE PayMethCod='PP'"));

            // CALLAZA_BABO opens FDSPPL with PP's stored format K01O and the name of its default
            // bank 1100.
            UserActions.Click("CALLAZA_BABO");
            Assert.Equal("CALLAZA_FDSPPL K01O Tatra banka", start.App.Forms.ActiveForm.UniqueID + " " + Value("CALLAZA_CFrmOu") + " " + Value("CALLAZA_EBank"));
            // The new folder, extension and format are saved with item 1 before item 2; OPYM then
            // holds all three.
            UserActions.Set("CALLAZA_EOut", folder);
            UserActions.Set("CALLAZA_EExt", "kpc");
            UserActions.Set("CALLAZA_CFrmOu", "A01O");
            UserActions.Click("1");
            UserActions.Click("2");
            Assert.Equal(folder + " kpc A01O", start.Row("SELECT U_WELRILIO_BOut, U_WELRILIO_BExt, U_WELRILIO_BStr FROM OPYM WHERE PayMethCod='PP'"));

            // The next manual order of PP follows the new settings: one .kpc file in Abo, and
            // nothing in the old Bank folder.
            ManualPaymentOrder(true, 0, new[] { "Beta a.s.", "0900|SK", "0123456788", "2024000201", "150.25" });

            string file = Directory.GetFiles(folder).Single();
            Assert.EndsWith(".kpc", file);
            Assert.Contains("0123456788 15025 2024000201", File.ReadAllText(file));
            Assert.Empty(Directory.GetFiles(bank));
        }

        [Fact]
        public void PplPaymentsAreExportedFromBehindTheLicenceCheck()
        {
            // Both PPL rows are dated today in yyyyMMdd, the form that CONVERT style 112 reads.
            string today = DateTime.Today.ToString("yyyyMMdd");
            foreach (string[] p in new[] { new[] { "1", "0123456788", "2024000301", "120.5" }, new[] { "2", "1234567899", "2024000302", "80" } })
            {
                // Two PPL payments of format K01O: 120.5 to account 0123456788 and 80 to account
                // 1234567899.
                start.Exec("INSERT INTO [@WELRILIO_BPPL] (Code, Name, U_WELRILIO_Str, U_WELRILIO_CardCode, U_WELRILIO_CardName, U_WELRILIO_BankCode, U_WELRILIO_Account, U_WELRILIO_VarSym, "
                    + "U_WELRILIO_ConsSym, U_WELRILIO_Amount, U_WELRILIO_DocCur, U_WELRILIO_Date) VALUES ('" + p[0] + "', '" + p[0] + "', 'K01O', 'S1', 'Beta a.s.', '0900|SK', '" + p[1] + "', '"
                    + p[2] + "', '0308', " + p[3] + ", 'EUR', CONVERT(DATETIME, '" + today + "', 112))");
            }
            // The bank module's add-on object is the class of the first entry of segment KB.
            var banka = (CALLAZA.BANKA.CALLAZA_AddOn)main.CALLAZA_p_Segments["KB"][0].CALLAZA_p_Class;
            // PRIPRPL has no demo use: without a licence its menu entry is not there and the selection refuses to continue
            Assert.False(start.App.Menus.Exists("CALLAZA_KB_FVPPL"));
            // The selection form is created directly, since its menu entry is absent.
            var selection = banka.CALLAZA_m_CreateForm("CALLAZA_FVPPL", banka.CALLAZA_p_Menu);
            UserActions.Set("CALLAZA_CMET", "PP");
            // Continue is refused, so the selection form stays active.
            UserActions.Click("3");
            Assert.Equal("CALLAZA_FVPPL", start.App.Forms.ActiveForm.TypeEx);

            // behind the check: what Continue does for a licensed module
            typeof(CALLAZA.BANKA.CALLAZA_FVPPL).GetMethod("CALLAZA_m_Continue", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(selection, null);
            // Once past the check, the detail form lists both PPL rows.
            Assert.Equal("CALLAZA_FDPPL", start.App.Forms.ActiveForm.TypeEx);
            Assert.Equal(2, Matrix("CALLAZA_MFAKT").RowCount);
            // Item 5, then a queued Yes, then item 3 export the two rows to the Bank folder.
            UserActions.Click("5");
            UserActions.Answer(1);
            UserActions.Click("3");

            string text = File.ReadAllText(Directory.GetFiles(bank).Single());
            // The amounts are written in cents: 120.5 → 12050 and 80 → 8000.
            Assert.Contains("2000145399 0123456788 12050 2024000301", text);
            Assert.Contains("2000145399 1234567899 8000 2024000302", text);
            // Each PPL row's U_WELRILIO_BAmP becomes its full amount. The export is recorded as
            // series 3 with two rows, status 1 and DocType YY.
            Assert.Equal("120.5 80", start.Row("SELECT (SELECT U_WELRILIO_BAmP FROM [@WELRILIO_BPPL] WHERE Code='1'), (SELECT U_WELRILIO_BAmP FROM [@WELRILIO_BPPL] WHERE Code='2')"));
            Assert.Equal("2 1 YY", start.Row("SELECT COUNT(*), MAX(U_WELRILIO_Status), MAX(U_WELRILIO_DocType) FROM [@WELRILIO_BABO1] WHERE U_WELRILIO_Series=3"));
        }

        /// <summary>FVPZP with the method PP, then FDPZP: one row per payee (name, bank, account, VS, amount), Delete Row on the row deleted (0: none), Continue (and Yes to the export).</summary>
        void ManualPaymentOrder(bool export, int deleted, params string[][] payees)
        {
            UserActions.Menu("CALLAZA_KB_FVPZP");
            UserActions.Set("CALLAZA_CMET", "PP");
            UserActions.Click("3");
            // Row i + 1 takes payee i's name, bank, account, VS and amount into Col3, Col10, Col4,
            // Col5 and Col8, in that order.
            for (int i = 0; i < payees.Length; i++)
            {
                int row = i + 1;
                foreach (var cell in new[] { "Col3", "Col10", "Col4", "Col5", "Col8" }.Select((c, k) => new { c, v = payees[i][k] }))
                    UserActions.Cell("CALLAZA_MFAKT", cell.c, row, cell.v);
            }
            // Delete Row: the row is selected, Yes is queued, then the context menu item
            // CALLAZA_1293 of that row is chosen.
            if (deleted > 0)
            {
                UserActions.Click("CALLAZA_MFAKT", deleted, "Col0");
                UserActions.Answer(1);
                UserActions.RightClick("CALLAZA_MFAKT", deleted, "Col0", "CALLAZA_1293");
            }
            // Yes for the export must be queued before item 3 raises the question; with export
            // false, no answer is queued.
            if (export) UserActions.Answer(1);
            UserActions.Click("3");
        }

        /// <summary>
        /// The cast throws if the item on the active form is not a matrix.
        /// </summary>
        Matrix Matrix(string uid) { return (Matrix)start.App.Forms.ActiveForm.Items.Item(uid).Specific; }

        string Value(string uid)
        {
            object item = start.App.Forms.ActiveForm.Items.Item(uid).Specific;
            // Reads Value from a combo box, otherwise from an edit text; any other item type
            // throws on the cast.
            return item is ComboBox ? ((ComboBox)item).Value : ((EditText)item).Value;
        }

        static string Cells(Matrix m, int row, params string[] cols)
        {
            // Reads the cells of the given columns on a 1-based row and joins them with single
            // spaces, so an empty cell leaves a double space.
            return string.Join(" ", cols.Select(c => m.Columns.Item(c).Cells.Item(row).Specific).Select(x => x is ComboBox ? ((ComboBox)x).Value : ((EditText)x).Value));
        }

        /// <summary>The record of the report the add-on exported on its print thread (the Crystal stand-in's text next to it).</summary>
        string Report(string name)
        {
            // Single requires exactly one record per report name, so the Wait comes first to let
            // the print thread write it.
            UserActions.Wait();
            return File.ReadAllText(Directory.GetFiles(Path.Combine(start.Folder, "BANKA", "Reports"), name + "_*.txt").Single());
        }

        public void Dispose()
        {
            UserActions.Wait();     // the print threads the jobs started end before the program does
            start.Dispose();
        }
    }
}
