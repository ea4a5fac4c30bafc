/*
 * Drives the cash-desk forms of the add-on through UI actions and checks the stored desks,
 * operations, payments and journal lines. The constructor starts an upgraded program and inserts
 * the GL accounts, VAT group V20 and project PRJ1 that desks and operations refer to. xUnit builds
 * the class once per test, so each test begins with these rows and no desk. Tests either create
 * desks through FDPOKL (AddDesk, Operation) or seed them into the tables (SeedDesk). They then
 * post payments with Pay and read the results through Row, Scalar, Journal, Value and Rows.
 */
using System;
using System.IO;
using System.Linq;
using SAPbouiCOM;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The cash desk (module POKL) on an upgraded company: the desks and their operations (FVPOKL/FDPOKL), cash receipts and
    /// expenses on SAP's payment forms, the cash book (FTLAC) and the account separator of SAP's General Settings.
    /// </summary>
    [Collection("SAP client")]
    public class CashDeskTests : IDisposable
    {
        private readonly ProgramStart start = new ProgramStart();

        public CashDeskTests()
        {
            start.StartUpgraded();
            // These are the cash accounts 211000 and 211100, the rounding accounts 648000 and
            // 548000, and the operation accounts 518000 and 602000.
            start.Exec("INSERT INTO OACT (AcctCode, AcctName, FormatCode) VALUES ('211000', 'Cash', '211000'), ('211100', 'Petty cash', '211100'), " +
                "('548000', 'Rounding', '548000'), ('648000', 'Rounding income', '648000'), ('518000', 'Postage', '518000'), ('602000', 'Sales', '602000')");
            start.Exec("INSERT INTO OVTG (Code, Name, Rate, Category) VALUES ('V20', 'Output VAT 20', 20, 'O')");
            start.Exec("INSERT INTO OPRJ (PrjCode, PrjName) VALUES ('PRJ1', 'Project 1')");
        }

        [Fact]
        public void DesksAreAddedListedChangedWithTheirOperationsAndDeleted()
        {
            UserActions.Menu("CALLAZA_KB_FVPOKL");
            // HP1 goes through AddDesk with every field set; HP2 only gets a code, a name and an
            // account.
            AddDesk("HP1", "Main cash", "211000");
            UserActions.Click("CALLAZA_BADD");
            UserActions.Set("CALLAZA_EKOD", "HP2");
            UserActions.Set("CALLAZA_ENAZ", "Petty cash");
            UserActions.Set("CALLAZA_EUCT", "211100");
            UserActions.Click("1");

            // Both desks show EUR in Col3, although no currency was entered.
            Assert.Equal(new[] { "HP1 Main cash EUR 211000", "HP2 Petty cash EUR 211100" }, Rows("CALLAZA_MPOKL", "CALLAZA_KOD", "Col2", "Col3", "Col4"));
            // HP1's stored fields, including the prefixes P1/V1 and rounding UP to 50, match what
            // AddDesk entered.
            Assert.Equal("HP1 Main cash 211000 648000 548000 P1 V1 UP 50",
                start.Row("SELECT Code, Name, U_WELRILIO_UCT, U_WELRILIO_UZP, U_WELRILIO_UZV, U_WELRILIO_PFP, U_WELRILIO_PFV, U_WELRILIO_ZAO, U_WELRILIO_ZAN FROM [@WELRILIO_BCISPOKL] WHERE Code = 'HP1'"));

            // The code link opens HP1's detail for change.
            UserActions.Link("CALLAZA_MPOKL", 1, "CALLAZA_KOD");
            Assert.Equal("Main cash", Value("CALLAZA_ENAZ"));
            UserActions.Set("CALLAZA_ENAZ", "Main cash desk");
            // A receipt PRI to 602000 with VAT V20 and an expense VYD to 518000 without VAT.
            Operation(1, "PRI", "Cash sales", "P", "602000");
            UserActions.Cell("CALLAZA_MOPER", "CALLAZA_KDPH", 1, "V20");
            Operation(2, "VYD", "Postage", "V", "518000");
            UserActions.Click("1");

            Assert.Equal("Main cash desk", start.Scalar("SELECT Name FROM [@WELRILIO_BCISPOKL] WHERE Code = 'HP1'"));
            // The saved rows come in Code order; VYD's empty VAT code leaves a trailing space.
            Assert.Equal(new[] { "HP1 P PRI Cash sales 602000 V20", "HP1 V VYD Postage 518000 " },
                Enumerable.Range(0, 2).Select(i => start.Row("SELECT U_KodPokl, U_TypPokl, U_KodPoklOper, U_NazPoklO, U_UcetPO, U_KodDPH FROM [@WELRILIO_BOPERPOKL] ORDER BY Code LIMIT 1 OFFSET " + i)).ToArray());
            UserActions.Link("CALLAZA_MPOKL", 1, "CALLAZA_KOD");
            // Reopened, the matrix shows both operations plus an empty row, whose three empty
            // cells join into two spaces.
            Assert.Equal(new[] { "PRI P 602000", "VYD V 518000", "  " }, Rows("CALLAZA_MOPER", "CALLAZA_KPO", "CALLAZA_TPO", "CALLAZA_UPO"));
            // Delete Row on PRI: the row is selected, Yes is queued, CALLAZA_1293 is chosen from
            // the context menu, and the desk is saved.
            UserActions.Click("CALLAZA_MOPER", 1, "Col0");
            UserActions.Answer(1);
            UserActions.RightClick("CALLAZA_MOPER", 1, "Col0", "CALLAZA_1293");
            UserActions.Click("1");
            Assert.Equal("VYD", start.Scalar("SELECT GROUP_CONCAT(U_KodPoklOper) FROM [@WELRILIO_BOPERPOKL]"));

            // Deleting desk HP2 from the list needs a Yes, and it removes the record.
            UserActions.Click("CALLAZA_MPOKL", 2, "Col0");
            UserActions.Answer(1);
            UserActions.Click("CALLAZA_BDEL");

            Assert.Equal(new[] { "HP1" }, Rows("CALLAZA_MPOKL", "CALLAZA_KOD"));
            Assert.Equal("0", start.Scalar("SELECT COUNT(*) FROM [@WELRILIO_BCISPOKL] WHERE Code = 'HP2'"));
        }

        [Fact]
        public void ADeskWithoutCodeOrWithTheCodeOfAnotherIsNotAdded()
        {
            UserActions.Menu("CALLAZA_KB_FVPOKL");
            AddDesk("HP1", "Main cash", "211000");
            // The second desk is entered without a code.
            UserActions.Click("CALLAZA_BADD");
            UserActions.Set("CALLAZA_ENAZ", "Petty cash");
            UserActions.Set("CALLAZA_EUCT", "211100");
            UserActions.Click("1");

            // Saving is refused: the form stays in add mode and the code label gets the asserted
            // back colour.
            Assert.Equal(BoFormMode.fm_ADD_MODE, start.App.Forms.ActiveForm.Mode);
            Assert.Equal(8421631, start.App.Forms.ActiveForm.Items.Item("CALLAZA_LKOD").BackColor);

            int log = UserActions.Log.Count;
            // HP1 is already taken, so saving shows the message and leaves HP1 as the only desk,
            // under its old name.
            UserActions.Set("CALLAZA_EKOD", "HP1");
            UserActions.Click("1");

            Assert.Contains("[msgbox] A cash desk with this code already exists.", UserActions.Log.Skip(log));
            Assert.Equal("HP1 Main cash", start.Row("SELECT Code, Name FROM [@WELRILIO_BCISPOKL]"));
            Assert.Equal("1", start.Scalar("SELECT COUNT(*) FROM [@WELRILIO_BCISPOKL]"));
        }

        [Fact]
        public void ACashExpenseAndACashReceiptArePostedOnTheDeskInItsSeriesAndMoveItsBalance()
        {
            SeedDesk();
            // A posting period covering the current year.
            start.Exec("INSERT INTO OFPR (AbsEntry, Code, Name, F_RefDate, T_RefDate) VALUES (1, 'Y', 'Year', '" + DateTime.Today.Year + "-01-01 00:00:00', '" + DateTime.Today.Year + "-12-31 00:00:00')");
            // Series 101 serves object 24 with prefix P1 from 1000, and series 102 serves object
            // 46 with prefix V1 from 5000, matching the desk's prefixes.
            start.Exec("INSERT INTO NNM1 (Series, ObjectCode, SeriesName, InitialNum, NextNumber, BeginStr) VALUES (101, '24', 'PD1', 1000, 1000, 'P1'), (102, '46', 'VD1', 5000, 5000, 'V1')");
            UserActions.Menu("CALLAZA_KB_FVPOKL");
            // CALLAZA_BOP opens a payment form for the selected desk, starting with form 426.
            UserActions.Click("CALLAZA_MPOKL", 1, "Col0");
            UserActions.Click("CALLAZA_BOP");

            Assert.Equal("426", start.App.Forms.ActiveForm.TypeEx);
            Pay("80.20");

            // The expense takes number 5000 from series 102 and carries desk HP1 and its cash
            // account 211000.
            Assert.Equal("5000 102 A HP1 211000 80.2", start.Row("SELECT DocNum, Series, DocType, U_WELRILIO_Pokl, CashAcct, CashSum FROM OVPM"));
            // The line takes the expense operation VYD's account, name and project PRJ1.
            Assert.Equal("518000 80.2 Postage PRJ1 VYD", start.Row("SELECT AcctCode, SumApplied, Descrip, Project, U_WELRILIO_PoklOp FROM VPM4"));
            // The cash account 211000 is credited 80.2 and 518000 is debited 80.2.
            Assert.Equal("211000 0 80.2 518000 80.2 0", Journal("OVPM"));
            // The desk's balance is 0 - 80.2 after the expense.
            Assert.Equal("-80.2", Value("edZusvPokl"));

            // KL_Prijem switches the desk to the incoming payment form 170.
            UserActions.Click("KL_Prijem");
            Assert.Equal("170", start.App.Forms.ActiveForm.TypeEx);
            Pay("120");

            // The receipt takes number 1000 from series 101, and its line takes operation PRI with
            // VAT V20.
            Assert.Equal("1000 101 A HP1 211000 120", start.Row("SELECT DocNum, Series, DocType, U_WELRILIO_Pokl, CashAcct, CashSum FROM ORCT"));
            Assert.Equal("602000 120 Cash sales V20 PRI", start.Row("SELECT AcctCode, SumApplied, Descrip, VatGroup, U_WELRILIO_PoklOp FROM RCT4"));
            // 211000 is debited 120 and 602000 is credited 120.
            Assert.Equal("211000 120 0 602000 0 120", Journal("ORCT"));
            // The balance is -80.2 + 120 = 39.8.
            Assert.Equal("39.8", Value("edZusvPokl"));
        }

        [Fact]
        public void RecordNavigationStepsThroughTheDesksCashDocuments()
        {
            SeedDesk();
            start.Exec("INSERT INTO OFPR (AbsEntry, Code, Name, F_RefDate, T_RefDate) VALUES (1, 'Y', 'Year', '" + DateTime.Today.Year + "-01-01 00:00:00', '" + DateTime.Today.Year + "-12-31 00:00:00')");
            start.Exec("INSERT INTO NNM1 (Series, ObjectCode, SeriesName, InitialNum, NextNumber, BeginStr) VALUES (102, '46', 'VD1', 5000, 5000, 'V1')");
            UserActions.Menu("CALLAZA_KB_FVPOKL");
            UserActions.Click("CALLAZA_MPOKL", 1, "Col0");
            UserActions.Click("CALLAZA_BOP");
            // Three expenses are posted, numbered 5000, 5001 and 5002.
            foreach (string amount in new[] { "100", "200", "300" }) Pay(amount);
            // This document of desk HP2 numbered 4999 is never reached: First lands on 5000.
            start.Exec("INSERT INTO OVPM (DocEntry, DocNum, U_WELRILIO_Pokl) VALUES (4, 4999, 'HP2')"); // another desk's
            // Runs a navigation menu, then returns the document number (item 3) and the amount on
            // the first line.
            Func<string, string> move = menu =>
            {
                UserActions.Menu(menu);
                return Value("3") + " " + ((EditText)((Matrix)start.App.Forms.ActiveForm.Items.Item("71").Specific).Columns.Item("5").Cells.Item(1).Specific).Value;
            };

            // First (1290) gives 5000, next (1288) 5001, last (1291) 5002 and previous (1289)
            // 5001. Two more nexts stay at 5002, and the second one logs end of records.
            Assert.Equal("5000 100", move("1290"));
            Assert.Equal("5001 200", move("1288"));
            Assert.Equal("5002 300", move("1291"));
            Assert.Equal("5001 200", move("1289"));
            Assert.Equal("5002 300", move("1288"));
            Assert.Equal("5002 300", move("1288"));
            Assert.Equal("[status] End of records.", UserActions.Log.Last());
        }

        [Fact]
        public void RoundAmountAddsTheDifferenceToTheNextHalfOnTheDesksRoundingAccount()
        {
            SeedDesk();
            // The desk rounds UP to 50, that is, to the next half unit.
            start.Exec("UPDATE [@WELRILIO_BCISPOKL] SET U_WELRILIO_ZAO = 'UP', U_WELRILIO_ZAN = '50'");
            start.Exec("UPDATE OACT SET ActCurr = '##'");
            UserActions.Menu("CALLAZA_KB_FVPOKL");
            UserActions.Click("CALLAZA_MPOKL", 1, "Col0");
            UserActions.Click("CALLAZA_BOP");
            // The steps of Pay, without Add.
            UserActions.Click("58");
            UserActions.Set("74", "EUR");
            UserActions.Click("71", 1, "8");
            UserActions.Cell("71", "5", 1, "100.1");

            // btZaokr raises 100.1 to 100.5 in item 77; saving adds the 0.4 difference as a line
            // on the desk's rounding account 548000.
            UserActions.Click("btZaokr");
            Assert.Equal("100.5", Value("77"));
            UserActions.Click("1");

            Assert.Equal("100.5", start.Scalar("SELECT CashSum FROM OVPM"));
            Assert.Equal(new[] { "518000 100.1 Postage", "548000 0.4 Rounding" }, Enumerable.Range(0, 2).Select(i => start.Row("SELECT AcctCode, SumApplied, Descrip FROM VPM4 ORDER BY LineId LIMIT 1 OFFSET " + i)).ToArray());
        }

        [Fact]
        public void TheCashBookListsTheDesksAccountsAndIsPrintedForTheRange()
        {
            SeedDesk();
            UserActions.Menu("CALLAZA_KB_PoklKniha");

            // The account combo offers only 211000, the cash account of the single seeded desk.
            Assert.Equal(new[] { "211000" }, ((ComboBox)start.App.Forms.ActiveForm.Items.Item("CALLAZA_CUC1").Specific).ValidValues.Cast<ValidValue>().Select(v => v.Value).ToArray());
            // The book for January 2026 on 211000; Wait lets its print thread write the record.
            UserActions.Set("CALLAZA_EDOD1", "20260101");
            UserActions.Set("CALLAZA_EDDO1", "20260131");
            UserActions.Set("CALLAZA_CUC1", "211000");
            UserActions.Click("3");
            UserActions.Wait();

            string reports = Path.Combine(start.Folder, "BANKA", "Reports");
            // Single requires exactly one record for this report.
            string record = File.ReadAllText(Directory.GetFiles(reports, "PokladniKniha88_*.txt").Single());
            Assert.Contains("PokladniKniha88.rpt", record);
            Assert.Contains("parameter DatumOd: 20260101", record);
            Assert.Contains("parameter DatumDo: 20260131", record);
            Assert.Contains("parameter Ucet: 211000", record);
        }

        [Fact]
        public void ANewSeparatorInTheGeneralSettingsRewritesTheStoredCashAccounts()
        {
            // Segmented accounts are on with separator '-', and the desk and operation accounts
            // are stored with it.
            start.Exec("UPDATE OADM SET EnbSgmnAct = 'Y', SegSep = '-'");
            start.Exec("INSERT INTO [@WELRILIO_BCISPOKL] (Code, Name, U_WELRILIO_UCT, U_WELRILIO_UZP, U_WELRILIO_UZV) VALUES ('HP1', 'Main cash', '211-000', '648-000', '548-000')");
            start.Exec("INSERT INTO [@WELRILIO_BOPERPOKL] (Code, Name, U_KodPokl, U_TypPokl, U_KodPoklOper, U_UcetPO) VALUES ('1', '1', 'HP1', 'V', 'VYD', '518-000')");
            // The program is restarted after these direct writes, before the settings form is
            // opened.
            start.Restart();

            // In General Settings (8194) the separator changes to '.' and is saved.
            UserActions.Menu("8194");
            UserActions.Set("SegSep", ".");
            UserActions.Click("1");

            Assert.Equal(".", start.Scalar("SELECT SegSep FROM OADM"));
            // Each stored account swaps its separator, so '211-000' becomes '211.000' on the desk
            // and on its operation alike.
            Assert.Equal("211.000 648.000 548.000", start.Row("SELECT U_WELRILIO_UCT, U_WELRILIO_UZP, U_WELRILIO_UZV FROM [@WELRILIO_BCISPOKL]"));
            Assert.Equal("518.000", start.Scalar("SELECT U_UcetPO FROM [@WELRILIO_BOPERPOKL]"));
        }

        private void AddDesk(string code, string name, string account)
        {
            // Fills every desk field of a new desk and saves it; the HP1 row assertion expects
            // these values.
            UserActions.Click("CALLAZA_BADD");
            UserActions.Set("CALLAZA_EKOD", code);
            UserActions.Set("CALLAZA_ENAZ", name);
            UserActions.Set("CALLAZA_EUCT", account);
            UserActions.Set("CALLAZA_EUZP", "648000");
            UserActions.Set("CALLAZA_EUZV", "548000");
            UserActions.Set("CALLAZA_EPFP", "P1");
            UserActions.Set("CALLAZA_EPFV", "V1");
            UserActions.Set("CALLAZA_CZAO", "UP");
            UserActions.Set("CALLAZA_CSPZ", "50");
            UserActions.Click("1");
        }

        private static void Operation(int row, string code, string name, string type, string account)
        {
            // Fills code, name, type and account on one 1-based row of the operations matrix; VAT
            // and project are left empty.
            UserActions.Cell("CALLAZA_MOPER", "CALLAZA_KPO", row, code);
            UserActions.Cell("CALLAZA_MOPER", "CALLAZA_NPO", row, name);
            UserActions.Cell("CALLAZA_MOPER", "CALLAZA_TPO", row, type);
            UserActions.Cell("CALLAZA_MOPER", "CALLAZA_UPO", row, account);
        }

        /// <summary>The desk HP1 (prefixes P1/V1, account 211000) with a receipt PRI and an expense VYD, as FDPOKL saves them.</summary>
        private void SeedDesk()
        {
            start.Exec("INSERT INTO [@WELRILIO_BCISPOKL] (Code, Name, U_WELRILIO_UCT, U_WELRILIO_UZP, U_WELRILIO_UZV, U_WELRILIO_PFP, U_WELRILIO_PFV) VALUES ('HP1', 'Main cash', '211000', '648000', '548000', 'P1', 'V1')");
            start.Exec("INSERT INTO [@WELRILIO_BOPERPOKL] (Code, Name, U_KodPokl, U_TypPokl, U_KodPoklOper, U_NazPoklO, U_UcetPO, U_KodDPH, U_Projekt) VALUES " +
                "('1', '1', 'HP1', 'P', 'PRI', 'Cash sales', '602000', 'V20', ''), ('2', '2', 'HP1', 'V', 'VYD', 'Postage', '518000', '', 'PRJ1')");
        }

        /// <summary>On the desk's payment form: account lines, the desk's currency (its operations), the default operation on the first line, the amount, Add.</summary>
        private static void Pay(string amount)
        {
            // Called several times in a row, it posts one document per call on the same form, as
            // the navigation test does.
            UserActions.Click("58");
            UserActions.Set("74", "EUR");
            UserActions.Click("71", 1, "8");
            UserActions.Cell("71", "5", 1, amount);
            UserActions.Click("1");
        }

        /// <summary>The account, debit and credit of the lines of the journal entry of the payment in the table.</summary>
        private string Journal(string table)
        {
            // Reads the first two journal lines of the payment, in Line_ID order, as 'account
            // debit credit' joined by spaces.
            return string.Join(" ", Enumerable.Range(0, 2).Select(i => start.Row("SELECT J.Account, J.Debit, J.Credit FROM JDT1 J INNER JOIN " + table +
                " P ON P.TransId = J.TransId ORDER BY J.Line_ID LIMIT 1 OFFSET " + i)));
        }

        private string Value(string itemUid)
        {
            // Works only for edit texts; a combo box throws on the cast.
            return ((EditText)start.App.Forms.ActiveForm.Items.Item(itemUid).Specific).Value;
        }

        private string[] Rows(string matrixUid, params string[] columns)
        {
            var m = (Matrix)start.App.Forms.ActiveForm.Items.Item(matrixUid).Specific;
            Func<object, string> value = cell => cell is EditText ? ((EditText)cell).Value : ((ComboBox)cell).Value;
            // One string per 1-based matrix row, made of the values of the given columns joined by
            // spaces.
            return Enumerable.Range(1, m.RowCount).Select(r => string.Join(" ", columns.Select(c => value(m.Columns.Item(c).Cells.Item(r).Specific)))).ToArray();
        }

        public void Dispose()
        {
            start.Dispose();
        }
    }
}
