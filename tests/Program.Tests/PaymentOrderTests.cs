/*
 * Drives the payment-order screens end to end through user actions against a seeded company, then
 * checks the order grid, the bank file and the batch rows in the database. Each test starts the
 * program upgraded and seeds banks, vendors, branches, one payment method per format and A/P
 * invoices with SQL through the shared ProgramStart. It then walks the selection form into the
 * order form and its pickers and dialogs. Company must run after StartUpgraded and before Select,
 * because its payment methods and invoices are what the selection lists. UserActions.Answer is
 * always called before the click whose message box it answers.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using SAPbouiCOM;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Payment orders as a user makes them: the selection CALLAZA_FVPLN, the order CALLAZA_FDPLN and its
    /// bank file, preliminary batches (FZPP), the BP-group and branch pickers (FZCB, FZPOB), the sort dialog FD996 and the sort
    /// templates FDSRTT, on an upgraded company with the house bank, vendors, a payment method per format of @WELRILIO_BPYM and
    /// open A/P invoices with instalments.
    /// </summary>
    [Collection("SAP client")]
    public class PaymentOrderTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for every test, so each test gets its own
        /// ProgramStart, which Dispose releases.
        /// </summary>
        private readonly ProgramStart start = new ProgramStart();
        /// <summary>
        /// Invoices fall due after this date: at PayDate+10, and a second instalment at PayDate+40.
        /// </summary>
        private static readonly DateTime PayDate = DateTime.Today.AddDays(40);
        /// <summary>
        /// Style 112 is the yyyymmdd form, which SQL Server reads the same under any date language.
        /// </summary>
        private static string Sql(DateTime d) { return "CONVERT(DATETIME, '" + d.ToString("yyyyMMdd") + "', 112)"; }

        /// <summary>
        /// Banks, the house bank account, three vendors (groups 101-103) with their bank accounts, two branches, a payment method per
        /// format (output folder under the start's folder) and the default bank charges of the format. The method of the format gets
        /// an invoice of V1 (branch 1, 1250: a whole number before the fractions) and one of two instalments (789.12, 456.78, branch 2) of V3 for a domestic format,
        /// of V2 otherwise; an invoice of another method is not the order's.
        /// </summary>
        private string Company(string format)
        {
            start.Exec("UPDATE OADM SET CompnyName='ALFA s.r.o.', CompnyAddr='Hlavna 1\rBratislava\r81101', AddIdNumber='12345678', PrintHeadr='ALFA', Phone1='0212345678'");
            start.Exec("INSERT INTO OCRY (Code, Name) VALUES ('SK', 'Slovensko')");
            start.Exec("INSERT INTO OCRY (Code, Name) VALUES ('DE', 'Nemecko')");
            start.Exec("INSERT INTO ODSC (AbsEntry, BankCode, BankName, CountryCod, SwiftNum) VALUES (1, '1100', 'Tatra banka', 'SK', 'TATRSKBX')");
            start.Exec("INSERT INTO ODSC (AbsEntry, BankCode, BankName, CountryCod, SwiftNum) VALUES (2, '0900', 'Slovenska sporitelna', 'SK', 'GIBASKBX')");
            start.Exec("INSERT INTO ODSC (AbsEntry, BankCode, BankName, CountryCod, SwiftNum) VALUES (3, 'DEUT', 'Deutsche Bank', 'DE', 'DEUTDEFF')");
            start.Exec("INSERT INTO DSC1 (AbsEntry, BankCode, Country, Account, GLAccount, IBAN) VALUES (1, '1100', 'SK', '19-2000145399', '221000', 'SK3111000000192000145399')");
            start.Exec("INSERT INTO OBPL (BPLId, BPLName) VALUES (1, 'Bratislava')");
            start.Exec("INSERT INTO OBPL (BPLId, BPLName) VALUES (2, 'Kosice')");
            // Links the user 'manager' to every branch in OBPL, both 1 and 2.
            start.Exec("INSERT INTO USR6 (UserCode, BPLId) SELECT 'manager', BPLId FROM OBPL");
            // V1 and V3 have domestic account numbers. V2 has only an IBAN, and the refusal test
            // relies on that.
            Vendor("V1", "Beta a.s.", 101, "SK", "0900", "19-0123456788", "SK6809000000190123456788", "GIBASKBX");
            Vendor("V2", "Gamma GmbH", 102, "DE", "DEUT", "", "DE89370400440532013000", "DEUTDEFF");
            Vendor("V3", "Delta s.r.o.", 103, "SK", "0900", "2629873", "SK5709000000000002629873", "GIBASKBX");
            // Formats are read from the table, so each one gets a method "P"+format with its own
            // output folder and the format code in U_WELRILIO_BStr.
            foreach (string f in Formats())
            {
                // The tests list this folder with Directory.GetFiles, which throws when the folder
                // is missing.
                Directory.CreateDirectory(Out(f));
                start.Exec("INSERT INTO OPYM (PayMethCod, Descript, Type, BankTransf, BnkDflt, DflAccount, Currency, U_WELRILIO_BOut, U_WELRILIO_BExt, U_WELRILIO_BStr) "
                    + "VALUES ('P" + f + "', 'Transfer " + f + "', 'O', 'Y', '1100', '19-2000145399', 'EUR', '" + Out(f) + "', 'txt', '" + f + "')");
            }
            // The format's default charge gets code SLEV for format codes starting with S and SHA
            // for the others.
            start.Exec("INSERT INTO [@WELRILIO_BCHG] (Code, Name, U_WELRILIO_Str, U_WELRILIO_Dflt) VALUES ('" + (format.StartsWith("S") ? "SLEV" : "SHA") + "', 'Charges', '" + format + "', 'Y')");
            // Formats of type T are domestic and get V3, who has a domestic account, as the payee
            // of invoice 2.
            bool domestic = start.Scalar("SELECT U_WELRILIO_CT FROM [@WELRILIO_BPYM] WHERE Code='" + format + "'") == "T";
            Invoice(1, "V1", "P" + format, 1, new[] { 1250m });
            Invoice(2, domestic ? "V3" : "V2", "P" + format, 2, new[] { 789.12m, 456.78m });
            // Invoice 3's method is never the format's: it is PK01O for format G01O and PG01O for
            // every other format, so no order should list it.
            Invoice(3, "V1", format == "G01O" ? "PK01O" : "PG01O", 1, new[] { 77m });
            return "P" + format;
        }

        /// <summary>
        /// Each vendor gets its own group, so the group picker shows one row per vendor.
        /// </summary>
        private void Vendor(string code, string name, int group, string country, string bank, string account, string iban, string swift)
        {
            start.Exec("INSERT INTO OCRG (GroupCode, GroupName, GroupType) VALUES (" + group + ", 'Vendors " + group + "', 'S')");
            // The tax number is the country code followed by fixed digits, for example
            // SK2020123456.
            start.Exec("INSERT INTO OCRD (CardCode, CardName, CardType, GroupCode, Address, City, Country, LicTradNum, BankCode, BankCountr, DflAccount, DflIBAN, DflSwift) VALUES ('"
                + code + "', '" + name + "', 'S', " + group + ", 'Street 1', 'City', '" + country + "', '" + country + "2020123456', '" + bank + "', '" + country + "', '"
                + account + "', '" + iban + "', '" + swift + "')");
            start.Exec("INSERT INTO OCRB (CardCode, BankCode, Account, IBAN, SwiftNum, Country) VALUES ('" + code + "', '" + bank + "', '" + account + "', '" + iban + "', '"
                + swift + "', '" + country + "')");
        }

        private void Invoice(int entry, string vendor, string method, int branch, decimal[] instalments)
        {
            // Invoice entry 1 becomes DocNum 5001 with reference 2024000101, the number the bank
            // file lines carry. CardCode and CardName come from OCRD, so a missing vendor makes
            // this insert add no row. DocTotal is the sum of the instalments, for example 789.12 +
            // 456.78 = 1245.90.
            start.Exec("INSERT INTO OPCH (DocEntry, DocNum, ObjType, DocDate, DocDueDate, CardCode, CardName, NumAtCard, DocCur, DocTotal, PaidToDate, PeyMethod, BPLId) "
                + "SELECT " + entry + ", " + (5000 + entry) + ", '18', " + Sql(DateTime.Today) + ", " + Sql(PayDate.AddDays(10)) + ", CardCode, CardName, '"
                + (2024000100 + entry) + "', 'EUR', " + instalments.Sum() + ", 0, '" + method + "', " + branch + " FROM OCRD WHERE CardCode='" + vendor + "'");
            // Instalment i, counted from 0, falls due at PayDate+10+30·i: 789.12 at +10 and 456.78
            // at +40.
            for (int i = 0; i < instalments.Length; i++)
            {
                start.Exec("INSERT INTO PCH6 (DocEntry, InstlmntID, DueDate, InsTotal, PaidToDate, ObjType) VALUES (" + entry + ", " + (i + 1) + ", "
                    + Sql(PayDate.AddDays(10 + 30 * i)) + ", " + instalments[i] + ", 0, '18')");
            }
        }

        private string[] Formats()
        {
            // Reads the table the upgrade fills, so every caller runs StartUpgraded first.
            var rs = start.Exec("SELECT Code FROM [@WELRILIO_BPYM] ORDER BY Code");
            var codes = new System.Collections.Generic.List<string>();
            // Walks the recordset until EoF and copies the first field of each row.
            for (; !rs.EoF; rs.MoveNext()) codes.Add(rs.Fields.Item(0).Value.ToString());
            return codes.ToArray();
        }

        /// <summary>
        /// Each format writes into its own folder, so a test can expect exactly one file there.
        /// </summary>
        private string Out(string format) { return Path.Combine(start.Folder, "out", format); }

        /// <summary>
        /// Looks up the text of a message by form and key under "KB", to compare with the message
        /// boxes in UserActions.Log.
        /// </summary>
        private static string Msg(string form, string key) { return CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm("KB", form, key); }

        private string Cell(string form, string matrix, string column, int row)
        {
            // Rows are 1-based, as Documents' Range(1, …) assumes.
            object cell = ((Matrix)start.App.Forms.Item(form).Items.Item(matrix).Specific).Columns.Item(column).Cells.Item(row).Specific;
            // Check boxes read as "Y" or "N" and combo boxes as their Value. Any other cell is
            // cast to EditText, which throws for other item types.
            return cell is CheckBox ? (((CheckBox)cell).Checked ? "Y" : "N") : cell is ComboBox ? ((ComboBox)cell).Value : ((EditText)cell).Value;
        }

        /// <summary>
        /// Enumerates the open forms and compares UniqueID, so a form that is not open just yields
        /// false.
        /// </summary>
        private bool Open(string form) { return start.App.Forms.Cast<Form>().Any(f => f.UniqueID == form); }

        private int Rows(string form, string matrix) { return ((Matrix)start.App.Forms.Item(form).Items.Item(matrix).Specific).RowCount; }

        private string Value(string form, string item) { return ((EditText)start.App.Forms.Item(form).Items.Item(item).Specific).Value; }

        /// <summary>The order's documents, row by row ("FA-5001|1").</summary>
        private string[] Documents() { return Enumerable.Range(1, Rows("CALLAZA_FDPLN", "CALLAZA_MFakt")).Select(r => Cell("CALLAZA_FDPLN", "CALLAZA_MFakt", "Col6", r)).ToArray(); }

        /// <summary>FVPLN with the method and the payment date, Continue: FDPLN opens.</summary>
        private void Select(string method)
        {
            // Opens the selection form, where button "3" is Continue.
            UserActions.Menu("CALLAZA_KB_FVPLN");
            UserActions.Set("CALLAZA_CMet", method);
            UserActions.Set("CALLAZA_EDSpl", PayDate.ToString("yyyyMMdd"));
            UserActions.Click("3");
        }

        [Fact]
        public void APaymentOrderOfTheMethodsInvoicesWritesTheBankFileFlagsTheInvoicesAndRecordsTheBatch()
        {
            // The upgrade must come before Company, which writes into the upgraded tables.
            start.StartUpgraded();
            string method = Company("K01O");

            Select(method);

            // Invoice 1 gives one row and invoice 2 one row per instalment. Invoice 3 is absent
            // because its method differs.
            Assert.Equal(new[] { "FA-5001|1", "FA-5002|1", "FA-5002|2" }, Documents());
            // Checks that every column caption has been set, so none keeps a default name starting
            // with "Col".
            var columns = ((Matrix)start.App.Forms.Item("CALLAZA_FDPLN").Items.Item("CALLAZA_MFakt").Specific).Columns.Cast<Column>().Select(c => c.TitleObject.Caption).ToList();
            Assert.Contains("Amount to Pay", columns);
            Assert.DoesNotContain(columns, c => c.StartsWith("Col"));
            UserActions.Click("5");
            // 1250 + 789.12 + 456.78 = 2495.90. The field shows a decimal comma, and TrimEnd drops
            // the trailing zero.
            Assert.Equal("2495,9", Value("CALLAZA_FDPLN", "CALLAZA_ESumar").TrimEnd('0'));

            UserActions.Answer(1);
            UserActions.Click("3");

            // Single throws unless the send wrote exactly one file.
            string file = Directory.GetFiles(Out("K01O")).Single();
            string text = File.ReadAllText(file);
            // Amounts appear in cents without separators: 1250 becomes 125000 and 789.12 becomes
            // 78912. Each amount follows the account and precedes the invoice reference.
            Assert.Contains("19-0123456788 125000 2024000101", text);
            Assert.Contains("2629873 78912 2024000102", text);
            Assert.Contains("2629873 45678 2024000102", text);
            Assert.Contains(" " + PayDate.ToString("ddMMyy"), text);
            // U_WELRILIO_BAmP holds the amount ordered per invoice: 1250 for invoice 1 and 789.12
            // + 456.78 = 1245.9 for invoice 2.
            Assert.Equal("1250", start.Scalar("SELECT U_WELRILIO_BAmP FROM OPCH WHERE DocEntry=1"));
            Assert.Equal("1245.9", start.Scalar("SELECT U_WELRILIO_BAmP FROM OPCH WHERE DocEntry=2"));
            // MIN and MAX both 6 mean every instalment of invoices 1 and 2 is set to 6. The third
            // column checks the second instalment on its own.
            Assert.Equal("6 6 6", start.Row("SELECT MIN(Confirmed), MAX(Confirmed), (SELECT Confirmed FROM PCH6 WHERE DocEntry=2 AND InstlmntID=2) FROM PCH6 WHERE DocEntry IN (1, 2)"));
            // One batch row per paid line, 3 in all, with status 1, the written file's name and
            // the method.
            Assert.Equal("3 1 " + Path.GetFileName(file) + " " + method,
                start.Row("SELECT COUNT(*), MAX(U_WELRILIO_Status), MAX(U_WELRILIO_OutFile), MAX(U_WELRILIO_PayMeth) FROM [@WELRILIO_BABO1] WHERE U_WELRILIO_Series=1"));
            // The order form is closed once the file is sent.
            Assert.False(Open("CALLAZA_FDPLN"));
        }

        [Fact]
        public void ByDueDateTheOrderPaysEachInvoiceAndInstalmentOnItsOwnDueDate()
        {
            start.StartUpgraded();
            string method = Company("K01O");
            UserActions.Menu("CALLAZA_KB_FVPLN");
            UserActions.Set("CALLAZA_CMet", method);
            // CALLAZA_HDle replaces typing a payment date, so no date is set.
            UserActions.Click("CALLAZA_HDle");
            UserActions.Click("3");
            UserActions.Click("5");
            // a payment advice with a quote goes into the order and the file as typed
            UserActions.Cell("CALLAZA_MFakt", "Col1", 3, "O'Neil");
            UserActions.Answer(1);
            UserActions.Click("3");

            // Invoice 1 and instalment 1 are due at PayDate+10 and instalment 2 at PayDate+40, and
            // each date must appear in the file.
            DateTime due = PayDate.AddDays(10);
            string text = File.ReadAllText(Directory.GetFiles(Out("K01O")).Single());
            Assert.Contains(" " + due.ToString("ddMMyy"), text);
            Assert.Contains(" " + due.AddDays(30).ToString("ddMMyy"), text);
            // In the file the typed advice is preceded by four zeros and followed by a space.
            Assert.Contains(" 0000O'Neil ", text);
            Assert.Equal("O'Neil", start.Scalar("SELECT MAX(U_WELRILIO_ABO1) FROM [@WELRILIO_BABO1]"));
            // The stored due dates of the three sent rows span exactly these two dates.
            Assert.Equal("3 " + due.ToString("yyyyMMdd") + " " + due.AddDays(30).ToString("yyyyMMdd"), start.Row("SELECT COUNT(*), "
                + "MIN(CONVERT(VARCHAR(8), U_WELRILIO_DueDate, 112)), MAX(CONVERT(VARCHAR(8), U_WELRILIO_DueDate, 112)) FROM [@WELRILIO_BABO1] WHERE U_WELRILIO_Status='1'"));
        }

        [Fact]
        public void EveryFormatOfTheCodeListWritesItsBankFileWithEachPayeesAmountAccountAndTheDate()
        {
            // Failures are collected so that one run reports every format, not just the first that
            // fails.
            var failed = new System.Collections.Generic.List<string>();
            // Needed before Formats, which reads the upgraded code list.
            start.StartUpgraded();
            foreach (string format in Formats())
            {
                // Each format starts from a freshly upgraded company, because Company inserts the
                // same fixed codes every time.
                start.StartUpgraded();
                string method = Company(format);
                string type = start.Scalar("SELECT U_WELRILIO_CT FROM [@WELRILIO_BPYM] WHERE Code='" + format + "'");
                // Marks where this format's log lines start, so a failure reports only those.
                int log = UserActions.Log.Count;

                Select(method);
                UserActions.Click("5");
                if (type == "Z") UserActions.Answer(1);     // a foreign-payment method in the local currency
                UserActions.Answer(1);
                UserActions.Click("3");

                string[] files = Directory.GetFiles(Out(format));
                if (files.Length != 1) { failed.Add(format + ": " + string.Join(" | ", UserActions.Log.Skip(log))); continue; }
                // amounts, accounts and dates in any of the formats' notations: the digits without separators
                string text = new StringBuilder(File.ReadAllText(files[0])).Replace(".", "").Replace(",", "").Replace("/", "").Replace("-", "").ToString();
                // Non-domestic types must show the IBANs of V1 and V2. Domestic ones must show
                // V1's and V3's account numbers: once the separators are stripped, "19-0123456788"
                // becomes "190123456788", which still contains "0123456788".
                string[] accounts = type != "T" ? new[] { "SK6809000000190123456788", "DE89370400440532013000" } : new[] { "0123456788", "2629873" };
                // One of the four date notations is enough.
                string[] dates = { PayDate.ToString("ddMMyy"), PayDate.ToString("yyMMdd"), PayDate.ToString("ddMMyyyy"), PayDate.ToString("yyyyMMdd") };
                // "1250" matches both 125000 and 1250.00 once the separators are stripped.
                foreach (string part in new[] { "1250", "78912", "45678" }.Concat(accounts))
                {
                    if (!text.Contains(part)) failed.Add(format + ": no " + part);
                }
                if (!dates.Any(text.Contains)) failed.Add(format + ": no payment date");
                // Every format must leave all three rows recorded with status 1.
                if (start.Scalar("SELECT COUNT(*) FROM [@WELRILIO_BABO1] WHERE U_WELRILIO_Status='1'") != "3") failed.Add(format + ": batch not recorded as sent");
            }
            Assert.Empty(failed);
        }

        [Fact]
        public void APreliminaryBatchReopensInTheSelectionWithItsDateAndMethodAndListsItsRowsAgain()
        {
            start.StartUpgraded();
            string method = Company("K01O");
            Select(method);
            // Ticks Col12 on rows 1 and 3, which are FA-5001|1 and FA-5002|2.
            UserActions.Click("CALLAZA_MFakt", 1, "Col12");
            UserActions.Click("CALLAZA_MFakt", 3, "Col12");
            UserActions.Answer(1);
            // CALLAZA_BPDS stores the ticked rows as a preliminary batch: two rows with status 8.
            UserActions.Click("CALLAZA_BPDS");
            Assert.Equal("2 8", start.Row("SELECT COUNT(*), MAX(U_WELRILIO_Status) FROM [@WELRILIO_BABO1] WHERE U_WELRILIO_Series=1"));

            // The batch is read back after a restart, so it must come from the database.
            start.Restart();
            UserActions.Menu("CALLAZA_KB_FVPLN");
            UserActions.Click("CALLAZA_BPD");
            // Row 1 of the batch list shows batch number 1, the currency EUR and the method.
            Assert.Equal("1 EUR " + method, string.Join(" ", new[] { "Col1", "Col2", "Col3" }.Select(c => Cell("CALLAZA_FZPP", "CALLAZA_MPP", c, 1))));
            UserActions.Click("CALLAZA_MPP", 1, "Col5");
            UserActions.Click("1");

            Assert.Equal(method, ((ComboBox)start.App.Forms.Item("CALLAZA_FVPLN").Items.Item("CALLAZA_CMet").Specific).Value);
            Assert.Equal(PayDate.ToString("yyyyMMdd"), Value("CALLAZA_FVPLN", "CALLAZA_EDSpl"));
            // CALLAZA_EPD carries the reopened batch's number.
            Assert.Equal("1", Value("CALLAZA_FVPLN", "CALLAZA_EPD"));
            Assert.False(start.App.Forms.Item("CALLAZA_FVPLN").Items.Item("CALLAZA_CMet").Enabled);     // the batch's method stays
            UserActions.Click("3");
            // Only the batch's two rows are listed again, and both come back ticked.
            Assert.Equal(new[] { "FA-5001|1", "FA-5002|2" }, Documents());
            Assert.Equal("Y Y", Cell("CALLAZA_FDPLN", "CALLAZA_MFakt", "Col12", 1) + " " + Cell("CALLAZA_FDPLN", "CALLAZA_MFakt", "Col12", 2));

            // the batch sent without its first row: only the second is paid, the first leaves the batch unflagged
            UserActions.Click("CALLAZA_MFakt", 1, "Col12");
            UserActions.Answer(1);
            UserActions.Click("3");
            string text = File.ReadAllText(Directory.GetFiles(Out("K01O")).Single());
            Assert.Contains("2629873 45678 2024000102", text);
            Assert.DoesNotContain("2024000101", text);
            // One row remains, with status 1, type FA and LineId 2, the second instalment of
            // invoice 2.
            Assert.Equal("1 1 FA 2", start.Row("SELECT COUNT(*), MAX(U_WELRILIO_Status), MAX(U_WELRILIO_DocType), MAX(U_WELRILIO_LineId) FROM [@WELRILIO_BABO1]"));
            // COALESCE shows invoice 1's empty amount as 0, while invoice 2 holds only the
            // instalment of 456.78.
            Assert.Equal("0 456.78", start.Row("SELECT (SELECT COALESCE(U_WELRILIO_BAmP, 0) FROM OPCH WHERE DocEntry=1), U_WELRILIO_BAmP FROM OPCH WHERE DocEntry=2"));
        }

        [Fact]
        public void TheGroupAndBranchPickersNarrowTheOrderToTheTickedGroupsAndBranch()
        {
            start.StartUpgraded();
            string method = Company("S01O");
            // Invoice 4 has V3 (group 103) in branch 1, so it falls only to the group filter.
            Invoice(4, "V3", method, 1, new[] { 55m });
            UserActions.Menu("CALLAZA_KB_FVPLN");
            UserActions.Set("CALLAZA_CMet", method);
            UserActions.Set("CALLAZA_EDSpl", PayDate.ToString("yyyyMMdd"));

            UserActions.Click("CALLAZA_BSkup");
            // One row per vendor group: 101, 102 and 103.
            Assert.Equal(3, Rows("CALLAZA_FZCB", "CALLAZA_M"));
            Assert.Equal("101 Vendors 101", Cell("CALLAZA_FZCB", "CALLAZA_M", "Col1", 1) + " " + Cell("CALLAZA_FZCB", "CALLAZA_M", "Col2", 1));
            UserActions.Click("CALLAZA_M", 1, "Col3");
            UserActions.Click("CALLAZA_M", 2, "Col3");
            UserActions.Click("1");
            UserActions.Click("CALLAZA_BPob");
            Assert.Equal("1 Bratislava", Cell("CALLAZA_FZPOB", "CALLAZA_M", "Col1", 1) + " " + Cell("CALLAZA_FZPOB", "CALLAZA_M", "Col2", 1));
            // Ticks branch 1 in Col7, and CALLAZA_B1 confirms.
            UserActions.Click("CALLAZA_M", 1, "Col7");
            UserActions.Click("CALLAZA_B1");
            // The selection joins the group codes with "|", shows their count as "2x" and holds
            // branch 1.
            Assert.Equal("101|102 2x 1", Value("CALLAZA_FVPLN", "CALLAZA_ESkup") + " " + Value("CALLAZA_FVPLN", "CALLAZA_ESkupX") + " " + Value("CALLAZA_FVPLN", "CALLAZA_EPob"));

            UserActions.Click("3");
            // Invoice 2 is in branch 2 and invoice 4 is in group 103, so only invoice 1 remains.
            Assert.Equal(new[] { "FA-5001|1" }, Documents());
        }

        [Fact]
        public void TheSortDialogSortsTheOrderAndSavesATemplateThatTheTemplatesFormMakesTheDefault()
        {
            start.StartUpgraded();
            Select(Company("K01O"));
            // The order opens with the "BP Code" template selected.
            Assert.Equal("BP Code", ((ComboBox)start.App.Forms.Item("CALLAZA_FDPLN").Items.Item("CALLAZA_CSrt").Specific).Value);

            UserActions.Menu("4869");
            // Sorting by Col10 with sort code "1" turns the order around, as the next assertion
            // shows.
            UserActions.Cell("CALLAZA_M996", "C996C", 1, "Col10");
            UserActions.Cell("CALLAZA_M996", "C996S", 1, "1");
            UserActions.Click("1");
            Assert.Equal(new[] { "FA-5002|2", "FA-5002|1", "FA-5001|1" }, Documents());

            UserActions.Set("CALLAZA_CSrt", "Define New");
            UserActions.Cell("CALLAZA_M996", "C996C", 1, "Col3");
            UserActions.Cell("CALLAZA_M996", "C996S", 1, "2");
            UserActions.Click("CALLAZA_BSave");
            UserActions.Set("CALLAZA_ESort", "By name");
            UserActions.Click("CALLAZA_BDO");
            // A newly saved template is not the default.
            Assert.Equal("\"S_Nazov\" DESC N", start.Row("SELECT U_CALLAZA_COLC, U_CALLAZA_DFLT FROM [@CALLAZA_XXSORT] WHERE U_CALLAZA_SNAM='By name'"));

            UserActions.Click("CALLAZA_BSrt");
            // The templates form lists "BP Code" first and the new template second.
            Assert.Equal("BP Code|By name", Cell("CALLAZA_FDSRTT", "CALLAZA_MSort", "Col2", 1) + "|" + Cell("CALLAZA_FDSRTT", "CALLAZA_MSort", "Col2", 2));
            UserActions.Click("CALLAZA_MSort", 2, "Col0");
            UserActions.Click("CALLAZA_BRen");
            // a name that is taken is refused and put back, the template's columns stay
            UserActions.Cell("CALLAZA_MSort", "Col2", 2, "BP Code");
            // After the refused name, row 2 shows "By name" again and keeps its sort expression.
            Assert.Equal("By name|\"S_Nazov\" DESC", Cell("CALLAZA_FDSRTT", "CALLAZA_MSort", "Col2", 2) + "|" + Cell("CALLAZA_FDSRTT", "CALLAZA_MSort", "Col3", 2));
            UserActions.Cell("CALLAZA_MSort", "Col2", 2, "Names");
            UserActions.Click("CALLAZA_MSort", 2, "Col0");
            // Makes row 2, now "Names", the default. Row 1 ("BP Code") is then selected and
            // deleted after the confirmation.
            UserActions.Click("CALLAZA_BDflt");
            UserActions.Click("CALLAZA_MSort", 1, "Col0");
            UserActions.Answer(1);
            UserActions.Click("CALLAZA_BDel");
            Assert.Equal(1, Rows("CALLAZA_FDSRTT", "CALLAZA_MSort"));
            UserActions.Menu("1286");

            // One template is left in the table: "Names", sorted by S_Nazov descending, as the
            // default.
            Assert.Equal("Names \"S_Nazov\" DESC Y", start.Row("SELECT U_CALLAZA_SNAM, U_CALLAZA_COLC, U_CALLAZA_DFLT FROM [@CALLAZA_XXSORT]"));
            Assert.Equal("Names", ((ComboBox)start.App.Forms.Item("CALLAZA_FDPLN").Items.Item("CALLAZA_CSrt").Specific).Value);
            Assert.Equal(new[] { "FA-5002|2", "FA-5002|1", "FA-5001|1" }, Documents());

            // the order opened again is sorted by the default template
            UserActions.Menu("1286");
            UserActions.Click("3");
            // Col3 holds the vendor names. Descending by name puts V3's two rows before V1's.
            Assert.Equal("Delta s.r.o.|Delta s.r.o.|Beta a.s.", string.Join("|", Enumerable.Range(1, 3).Select(r => Cell("CALLAZA_FDPLN", "CALLAZA_MFakt", "Col3", r))));
        }

        [Fact]
        public void TheSelectionRefusesAMissingMethodOrDateAndTheOrderRefusesUnpayableAndUnmarkedRows()
        {
            start.StartUpgraded();
            string method = Company("K01O");
            Invoice(4, "V2", method, 1, new[] { 55m });        // V2 has no domestic account
            UserActions.Menu("CALLAZA_KB_FVPLN");
            // Only message boxes logged after this point are compared.
            int log = UserActions.Log.Count;

            // Continue is pressed three times: with no method, with no date, then with yesterday's
            // date.
            UserActions.Click("3");
            UserActions.Set("CALLAZA_CMet", method);
            UserActions.Click("3");
            UserActions.Set("CALLAZA_EDSpl", DateTime.Today.AddDays(-1).ToString("yyyyMMdd"));
            UserActions.Click("3");
            // Each of the three refusals raises its own message, in this order, and no other
            // message box appears.
            Assert.Equal(new[] { "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_02", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_03" }
                .Select(k => "[msgbox] " + Msg("CALLAZA_FVPLN", k)), UserActions.Log.Skip(log).Where(l => l.StartsWith("[msgbox]")));
            Assert.False(Open("CALLAZA_FDPLN"));

            UserActions.Set("CALLAZA_EDSpl", PayDate.ToString("yyyyMMdd"));
            UserActions.Click("3");
            log = UserActions.Log.Count;
            // Continue in the order with nothing marked is refused with PrepareDataToBank_01.
            UserActions.Click("3");
            Assert.Contains(UserActions.Log.Skip(log), l => l == "[msgbox] " + Msg("CALLAZA_FDPLN", "CALLAZA_m_PrepareDataToBank_01"));

            // Check Row names why a row cannot be paid, and says nothing of a payable one
            log = UserActions.Log.Count;
            // IndexOf is 0-based and matrix rows are 1-based, hence the +1. The right click runs
            // menu CALLAZA_1292 on the row.
            UserActions.RightClick("CALLAZA_MFakt", Array.IndexOf(Documents(), "FA-5004|1") + 1, "Col0", "CALLAZA_1292");
            UserActions.RightClick("CALLAZA_MFakt", Array.IndexOf(Documents(), "FA-5001|1") + 1, "Col0", "CALLAZA_1292");
            // Only FA-5004, whose vendor V2 lacks a domestic account, gets a message, and that
            // text starts with a newline.
            Assert.Equal(new[] { "[msgbox] \n" + Msg("CALLAZA_FDPLN", "CALLAZA_m_MarkEnabled_03") }, UserActions.Log.Skip(log).Where(l => l.StartsWith("[msgbox]")));

            UserActions.Click("5");
            // Answers the second button, and then Continue sends nothing: FA-5004 stays unticked,
            // no file is written and no batch row is stored.
            UserActions.Answer(2);
            UserActions.Click("3");
            Assert.Equal("N", Cell("CALLAZA_FDPLN", "CALLAZA_MFakt", "Col12", Array.IndexOf(Documents(), "FA-5004|1") + 1));
            Assert.Empty(Directory.GetFiles(Out("K01O")));
            Assert.Equal("0", start.Scalar("SELECT COUNT(*) FROM [@WELRILIO_BABO1]"));

            // a user who is no superuser works with the G/L account only with full authorization of the chart of accounts
            start.Exec("UPDATE OUSR SET SUPERUSER='N' WHERE USERID=1");
            log = UserActions.Log.Count;
            UserActions.Click("CALLAZA_NGLAc");
            start.Exec("INSERT INTO USR3 (UserLink, PermId, Permission) VALUES (1, 'oChartOfAccounts', 'F')");
            UserActions.Click("CALLAZA_NGLAc");
            // Only the first click, made without permission, raises a message.
            Assert.Equal(new[] { "[msgbox] You are not permitted to work with oChartOfAccounts." }, UserActions.Log.Skip(log).Where(l => l.StartsWith("[msgbox]")));
        }

        public void Dispose()
        {
            // xUnit calls Dispose after each test, which releases the test's ProgramStart.
            start.Dispose();
        }
    }
}
