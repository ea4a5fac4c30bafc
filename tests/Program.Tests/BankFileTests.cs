/*
 * Sets up a company with the upgrade's user tables and fields, company details, banks, a house
 * bank account, two supplier partners and a file-counter procedure, then starts the banking
 * segment. Each test builds payment order rows with Series and a payment method with its own
 * output folder with Method. It then calls CALLAZA_m_CreateFileToBank and compares the one file
 * written with expected lines or XML element texts. xUnit shares one BankFiles across the whole
 * class, so the series and method counters keep rising and every test gets fresh rows and an empty
 * folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using SAPbobsCOM;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The banking segment started on a company that has the payment data of the bank files: the user tables and fields the
    /// upgrade creates (payment order rows @WELRILIO_BABO1, the settings, the payment-method code list, the OPYM bank-file
    /// fields), the house bank of the payment methods and two suppliers.
    /// </summary>
    public sealed class BankFiles : IDisposable
    {
        /// <summary>
        /// Harness whose Company runs every query and whose Folder holds the per-method output
        /// folders; it is disposed with the fixture.
        /// </summary>
        public readonly TestAddOn Main;
        /// <summary>
        /// Business object of the started banking segment; every export in the tests goes through
        /// its CALLAZA_m_CreateFileToBank.
        /// </summary>
        public readonly CALLAZA.BANKA.CALLAZA_Bussiness Bus;
        /// <summary>
        /// Counters behind Series and Method: each call pre-increments, so series numbers start at
        /// 1 and method codes at PM1, and they never reset because one fixture serves every test of
        /// the class.
        /// </summary>
        int series, methods;

        /// <summary>
        /// Written into OADM.CompnyName; fixed-width headers in the tests expect it cut or padded
        /// by L, e.g. L(Company, 20) is the 11 letters plus 9 spaces.
        /// </summary>
        public const string Company = "ALFA s.r.o.";

        /// <summary>
        /// The order matters: tables and fields must exist before the INSERTs name their U_
        /// columns, and the banking segment is started last, once all data is in place.
        /// </summary>
        public BankFiles()
        {
            Main = new TestAddOn();
            // Table adds only alpha fields, so the numeric, date and sum fields of the payment
            // rows follow as separate Field calls.
            Table("WELRILIO_BNAS", "KELAR_ZPPD", "PD", "DP", "JE", "PNAK", "ZDS");
            Table("WELRILIO_BPYM", "BC", "SM");
            Table("WELRILIO_BABO1", "CardCode", "CardName", "Account", "BankCode", "IBAN", "DocCur", "Charges", "VarSym", "ConsSym", "SpecSym",
                "ABO1", "Pozn", "DocNum", "DocType", "OutFile", "Status");
            Field("@WELRILIO_BABO1", "Series", BoFieldTypes.db_Numeric);
            Field("@WELRILIO_BABO1", "DocEntry", BoFieldTypes.db_Numeric);
            Field("@WELRILIO_BABO1", "LineId", BoFieldTypes.db_Numeric);
            Field("@WELRILIO_BABO1", "DueDate", BoFieldTypes.db_Date);
            Field("@WELRILIO_BABO1", "Amount", BoFieldTypes.db_Float, BoFldSubTypes.st_Sum);
            // Output folder, file extension and format code of a payment method; Method fills
            // these three columns.
            foreach (string f in new[] { "BOut", "BExt", "BStr" }) Field("OPYM", f, BoFieldTypes.db_Alpha);
            // The same sum field goes on each document table;
            // PaymentOrderOfInvoicesFlagsTheInvoicesAsSent reads it back from OPCH.
            foreach (string t in new[] { "OPCH", "ODPO", "ORPC", "OCPI", "ODRF", "JDT1", "OINV", "OCSI", "ORIN", "ORCT" }) Field(t, "BAmP", BoFieldTypes.db_Float, BoFldSubTypes.st_Sum);

            // The address lines are separated by \r; MC3_2SK_Z expects them as the separate lines
            // HLAVNA 1, BRATISLAVA and 81101, and Derby_Z expects Phone1 in tag 23.
            Exec("UPDATE OADM SET CompnyName='" + Company + "', CompnyAddr='Hlavna 1\rBratislava\r81101', AddIdNumber='12345678', PrintHeadr='ALFA', Phone1='0212345678'");
            // A single settings row with code '1'.
            Exec("INSERT INTO [@WELRILIO_BNAS] (Code, Name, U_KELAR_ZPPD) VALUES ('1', '1', 'N')");
            Exec("INSERT INTO OCRY (Code, Name) VALUES ('SK', 'Slovensko')");
            Exec("INSERT INTO OCRY (Code, Name) VALUES ('DE', 'Nemecko')");
            // Three banks: 1100 is the house bank of every payment method, 0900 is S1's bank and
            // DEUT is S2's; their SWIFT codes come back as BIC elements in the XML tests.
            Exec("INSERT INTO ODSC (AbsEntry, BankCode, BankName, CountryCod, SwiftNum) VALUES (1, '1100', 'Tatra banka', 'SK', 'TATRSKBX')");
            Exec("INSERT INTO ODSC (AbsEntry, BankCode, BankName, CountryCod, SwiftNum) VALUES (2, '0900', 'Slovenska sporitelna', 'SK', 'GIBASKBX')");
            Exec("INSERT INTO ODSC (AbsEntry, BankCode, BankName, CountryCod, SwiftNum) VALUES (3, 'DEUT', 'Deutsche Bank', 'DE', 'DEUTDEFF')");
            // The house bank account; Method sets BnkDflt '1100' and DflAccount '19-2000145399',
            // so each method pays from this IBAN unless a test changes DflAccount.
            Exec("INSERT INTO DSC1 (AbsEntry, BankCode, Country, Account, GLAccount, IBAN) VALUES (1, '1100', 'SK', '19-2000145399', '221000', 'SK3111000000192000145399')");
            // S1 is the domestic Slovak supplier and S2 the German one; S2's LicTradNum appears as
            // "ID: DE123456789" in the CDF and Derby files.
            Exec("INSERT INTO OCRD (CardCode, CardName, CardType, Address, City, Country, LicTradNum) VALUES ('S1', 'Beta a.s.', 'S', 'Mlynska 5', 'Kosice', 'SK', 'SK2020123456')");
            Exec("INSERT INTO OCRD (CardCode, CardName, CardType, Address, City, Country, LicTradNum) VALUES ('S2', 'Gamma GmbH', 'S', 'Hauptstr. 7', 'Berlin', 'DE', 'DE123456789')");
            Exec("INSERT INTO OCRB (CardCode, BankCode, Account, IBAN, SwiftNum, Country, Branch) VALUES ('S1', '0900', '19-0123456789', 'SK6809000000190123456789', 'GIBASKBX', 'SK', 'Kosice')");
            // S2 has no account number, only an IBAN.
            Exec("INSERT INTO OCRB (CardCode, BankCode, Account, IBAN, SwiftNum, Country, Branch) VALUES ('S2', 'DEUT', '', 'DE89370400440532013000', 'DEUTDEFF', 'DE', 'Frankfurt')");
            // the file counter of the bank formats (created by the upgrade): every file of these tests is the first of its folder
            Exec("CREATE PROCEDURE sp_CALLAZA_KB_GetNextFile @StrOut NVARCHAR(4), @Flag NVARCHAR(1), @Par NVARCHAR(20) AS SELECT 0 AS CALLAZA_LogErrCode, '' AS CALLAZA_LogErrMsg, 1 AS VAL");

            // Started after all the data exists; the tests use only the business object it
            // exposes.
            Bus = BankaFormsTests.StartBanka(Main).CALLAZA_p_Bussiness;
        }

        /// <summary>
        /// Runs a statement through a new Recordset and discards it; the tests see its effect only
        /// through later queries.
        /// </summary>
        public void Exec(string sql)
        {
            var rs = (Recordset)Main.Company.GetBusinessObject(BoObjectTypes.BoRecordset);
            rs.DoQuery(sql);
        }

        /// <summary>
        /// Gives the first column of the first row as text, or null when the query returns no rows.
        /// </summary>
        public string Scalar(string sql)
        {
            var rs = (Recordset)Main.Company.GetBusinessObject(BoObjectTypes.BoRecordset);
            rs.DoQuery(sql);
            return rs.RecordCount == 0 ? null : Convert.ToString(rs.Fields.Item(0).Value);
        }

        /// <summary>
        /// Creates the user table and then one alpha field per name on "@" + name, the table's
        /// database name; the Assert fails fixture construction when Add does not return 0.
        /// </summary>
        void Table(string name, params string[] fields)
        {
            var table = (UserTablesMD)Main.Company.GetBusinessObject(BoObjectTypes.oUserTables);
            table.TableName = name;
            table.TableDescription = name;
            Assert.Equal(0, table.Add());
            foreach (string field in fields) Field("@" + name, field, BoFieldTypes.db_Alpha);
        }

        /// <summary>
        /// Names starting with KELAR_ are kept; all others get the WELRILIO_ prefix. For example,
        /// "BOut" on OPYM becomes WELRILIO_BOut, which is queried as U_WELRILIO_BOut. Alpha fields
        /// are 254 long and all other fields 11.
        /// </summary>
        void Field(string table, string name, BoFieldTypes type, BoFldSubTypes sub = BoFldSubTypes.st_None)
        {
            var udf = (UserFieldsMD)Main.Company.GetBusinessObject(BoObjectTypes.oUserFields);
            udf.TableName = table;
            udf.Name = name.StartsWith("KELAR_") ? name : "WELRILIO_" + name;
            udf.Description = name;
            udf.Type = type;
            udf.SubType = sub;
            udf.EditSize = type == BoFieldTypes.db_Alpha ? 254 : 11;
            Assert.Equal(0, udf.Add());
        }

        /// <summary>A payment method of the format strOut whose files go to a folder of its own (none with folder = null).</summary>
        public string Method(string strOut, string ext = "txt", string folder = "")
        {
            // Code is PM plus the counter, e.g. the third call in a run gives PM3 and the folder
            // Main.Folder\PM3.
            string code = "PM" + (++methods);
            // The default empty string means "own folder under Main.Folder", which Export later
            // lists. With null, string concatenation writes an empty value into U_WELRILIO_BOut.
            if (folder == "") folder = Path.Combine(Main.Folder, code);
            // Any folder that isn't null is created, an explicit one too;
            // AMissingOutputFolderWritesNoFile deletes it again afterwards.
            if (folder != null) Directory.CreateDirectory(folder);
            // strOut goes into both Descript and U_WELRILIO_BStr; the method pays from house bank
            // 1100 and its account.
            Exec("INSERT INTO OPYM (PayMethCod, Descript, Type, BnkDflt, DflAccount, U_WELRILIO_BOut, U_WELRILIO_BExt, U_WELRILIO_BStr) VALUES ('"
                + code + "', '" + strOut + "', 'O', '1100', '19-2000145399', '" + folder + "', '" + ext + "', '" + strOut + "')");
            return code;
        }

        /// <summary>
        /// Payment order rows of a new series: each row is partner (S1 domestic, S2 foreign), amount, due date yyyyMMdd, VS, KS, SS,
        /// note, advice (replaces the VS), charges, currency.
        /// </summary>
        public int Series(params string[][] rows)
        {
            // All rows of one call share this series number, which the export receives as text.
            int s = ++series;
            for (int i = 0; i < rows.Length; i++)
            {
                string[] r = rows[i];
                // Only "S1" counts as domestic; any other partner code gets Gamma's name, DEUT
                // bank code and German IBAN.
                bool sk = r[0] == "S1";
                // Code is series-index, e.g. '3-1' for the second row of series 3, and that row's
                // DocNum is '101'. The amount r[1] goes in unquoted, so it must be a numeric
                // literal with a dot. The date is converted with style 112 (yyyyMMdd). IBANs are
                // stored with spaces every four characters. DocEntry equals the series number and
                // Status starts at '0'.
                Exec("INSERT INTO [@WELRILIO_BABO1] (Code, Name, U_WELRILIO_Series, U_WELRILIO_CardCode, U_WELRILIO_CardName, U_WELRILIO_Account, U_WELRILIO_BankCode, "
                    + "U_WELRILIO_IBAN, U_WELRILIO_Amount, U_WELRILIO_DueDate, U_WELRILIO_VarSym, U_WELRILIO_ConsSym, U_WELRILIO_SpecSym, U_WELRILIO_Pozn, U_WELRILIO_ABO1, "
                    + "U_WELRILIO_Charges, U_WELRILIO_DocCur, U_WELRILIO_DocNum, U_WELRILIO_DocType, U_WELRILIO_DocEntry, U_WELRILIO_LineId, U_WELRILIO_Status) VALUES ('"
                    + s + "-" + i + "', 'B', " + s + ", '" + r[0] + "', '" + (sk ? "Beta a.s." : "Gamma GmbH") + "', '" + (sk ? "19-0123456789" : "")
                    + "', '" + (sk ? "0900" : "DEUT") + "', '" + (sk ? "SK68 0900 0000 0019 0123 4567 89" : "DE89 3704 0044 0532 0130 00") + "', " + r[1]
                    + ", CONVERT(DATETIME, '" + r[2] + "', 112), '" + r[3] + "', '" + r[4] + "', '" + r[5] + "', '" + r[6] + "', '" + r[7] + "', '" + r[8] + "', '" + r[9]
                    + "', '" + (100 + i) + "', 'FA', " + s + ", 0, '0')");
            }
            return s;
        }

        /// <summary>
        /// Disposes the harness once the class's tests have finished.
        /// </summary>
        public void Dispose() { Main.Dispose(); }
    }

    /// <summary>
    /// Bank files: payment rows of a series in the company database, CALLAZA_m_CreateFileToBank run for the
    /// payment method of the format (a manual payment order "PZP", whose rows are only flagged as sent), the written file
    /// checked field by field against the layout the writer lays down. One test per writer method.
    /// </summary>
    [Collection("SAP client")]
    public class BankFileTests : IClassFixture<BankFiles>
    {
        /// <summary>
        /// Shared fixture; each test takes fresh method codes and series from it, so tests don't
        /// see each other's files.
        /// </summary>
        readonly BankFiles b;
        // rows: partner, amount, due date, VS, KS, SS, note, advice (replaces the VS), charges, currency
        static readonly string[] Domestic = { "S1", "1234.5", "20240315", "2024000123", "0308", "77", "Faktura 123", "", "SHA", "EUR" };
        static readonly string[] Foreign = { "S2", "250", "20240320", "5000111", "", "", "Invoice 9", "", "OUR", "EUR" };
        /// <summary>
        /// Computed once when the class is first used. For a run on 20240507, Yymmdd is 240507 and
        /// Ddmmyy is 070524.
        /// </summary>
        static readonly string Today = DateTime.Now.ToString("yyyyMMdd"), Yymmdd = Today.Substring(2), Ddmmyy = Today.Substring(6) + Today.Substring(4, 2) + Today.Substring(2, 2);
        /// <summary>
        /// ASCII escape character; the CDF format separates the lines of an address or note with
        /// it.
        /// </summary>
        const char Esc = (char)27;

        public BankFileTests(BankFiles fixture) { b = fixture; }

        /// <summary>Exports the series in the format strOut and gives the lines of the one file written (and the file).</summary>
        string[] Export(string strOut, int series, out string file, string ext = "txt", bool grouped = false)
        {
            // Each export creates a new method, so its folder starts empty and exactly one file is
            // expected.
            string method = b.Method(strOut, ext);
            bool soft;
            // The log position is taken before the call, so a failure message shows only what this
            // export logged.
            int log = SAPbouiCOM.UserActions.Log.Count;
            // "PZP" is the manual payment order whose rows are only flagged as sent; the series
            // goes as text, and "12345678" is the identifier the CitiBank tests find in the file
            // name.
            Assert.True(b.Bus.CALLAZA_m_CreateFileToBank(method, grouped, "PZP", strOut, series.ToString(), "12345678", out soft),
                strOut + ": " + string.Join(" | ", SAPbouiCOM.UserActions.Log.Skip(log)));
            // A successful export reports no soft error.
            Assert.False(soft);
            string[] files = Directory.GetFiles(Path.Combine(b.Main.Folder, method));
            Assert.Single(files);
            file = files[0];
            // Read as ASCII, so expected lines contain only ASCII; CDF's Esc characters come
            // through unchanged.
            return File.ReadAllLines(file, Encoding.ASCII);
        }

        /// <summary>
        /// Shorthand for tests that need only the lines: a new series of the given rows, default
        /// extension "txt", no grouping.
        /// </summary>
        string[] Export(string strOut, params string[][] rows)
        {
            string file;
            return Export(strOut, b.Series(rows), out file);
        }

        /// <summary>The texts of the elements of an XML bank file with that local name, joined by "|".</summary>
        static string X(XmlDocument xml, string name)
        {
            // local-name() matches the element whatever its namespace. Texts follow document
            // order, so e.g. NbOfTxs yields "1|1" for the group header and the payment block of
            // one payment. Without matches the result is "".
            return string.Join("|", xml.SelectNodes("//*[local-name()='" + name + "']").Cast<XmlNode>().Select(n => n.InnerText));
        }

        /// <summary>
        /// For a run on 20240320 exporting PAIN001, the expected name is "20240320PAIN001001.xml".
        /// </summary>
        XmlDocument ExportXml(string strOut, string fileName, params string[][] rows)
        {
            string file;
            Export(strOut, b.Series(rows), out file);
            Assert.Equal(Today + fileName + "001.xml", Path.GetFileName(file));
            var xml = new XmlDocument();
            xml.Load(file);
            return xml;
        }

        /// <summary>
        /// Pads on the right and then cuts to n: L("Beta a.s.", 35) is the 9 characters plus 26
        /// spaces, and a longer text is truncated to n.
        /// </summary>
        static string L(string s, int n) { return s.PadRight(n).Substring(0, n); }

        [Fact]
        public void KM_T_WritesTheUhlBlocksAndFlagsTheSeriesAsSent()
        {
            // The series is kept so the status and file name written back to the rows can be
            // checked afterwards.
            int s = b.Series(Domestic);
            string file;
            string[] lines = Export("K01O", s, out file, "KPC");

            // The extension passed in lands in the name after Yymmdd and a three-digit counter.
            Assert.Equal(Yymmdd + "001.KPC", Path.GetFileName(file));
            Assert.Equal(new[]
            {
                "UHL1" + Ddmmyy + L(BankFiles.Company, 20) + "0012345678" + "001999" + new string(' ', 12),
                "1 1501 001000 0100",
                "2 00000000000000000 123450 150324",
                "19-2000145399 19-0123456789 123450 2024000123 0009000308 0000000077 AV:" + L("Beta a.s.", 35) + "|Faktura 123",
                "3 +",
                "5 +",
            }, lines);
            // MAX over every row of the series; "1" shows the export flagged them as sent.
            Assert.Equal("1", b.Scalar("SELECT MAX(U_WELRILIO_Status) FROM [@WELRILIO_BABO1] WHERE U_WELRILIO_Series=" + s));
            // Each row records the name of the file it went into.
            Assert.Equal(Path.GetFileName(file), b.Scalar("SELECT MAX(U_WELRILIO_OutFile) FROM [@WELRILIO_BABO1] WHERE U_WELRILIO_Series=" + s));
        }

        [Fact]
        public void PaymentOrderOfInvoicesFlagsTheInvoicesAsSent()
        {
            // The invoice gets DocEntry equal to the series number because Series stores that
            // number as each row's U_WELRILIO_DocEntry.
            int s = b.Series(Domestic);
            b.Exec("INSERT INTO OPCH (DocEntry, DocNum, CardCode) VALUES (" + s + ", " + s + ", 'S1')");
            b.Exec("INSERT INTO PCH6 (DocEntry, InstlmntID) VALUES (" + s + ", 1)");
            string method = b.Method("K01O", "KPC");
            bool soft;
            // "PLN" instead of "PZP": an order built from invoices, which also updates the invoice
            // and its installment.
            Assert.True(b.Bus.CALLAZA_m_CreateFileToBank(method, false, "PLN", "K01O", s.ToString(), "12345678", out soft));

            // The paid amount of the row, 1234.5, is written into the invoice's BAmP field, and
            // the installment's Confirmed becomes "6".
            Assert.Equal("1234.5", b.Scalar("SELECT U_WELRILIO_BAmP FROM OPCH WHERE DocEntry=" + s));
            Assert.Equal("6", b.Scalar("SELECT Confirmed FROM PCH6 WHERE DocEntry=" + s));
            Assert.Equal("1", b.Scalar("SELECT MAX(U_WELRILIO_Status) FROM [@WELRILIO_BABO1] WHERE U_WELRILIO_Series=" + s));
        }

        [Fact]
        public void Gemini_T_WritesOneFixedRecordPerPayment()
        {
            // One fixed-width record per payment: dates as yyMMdd, the amount in 15 digits of
            // hundredths, accounts in 16 zero-padded digits, then padded name and note fields.
            Assert.Equal(new[]
            {
                "00000111" + Yymmdd + "1100   0900   000000000123450240315" + "0000000308" + "2024000123" + "0000000077" + "0000192000145399" + "0000190123456789"
                    + L("100", 140) + L("ALFA", 20) + L("Beta a.s.", 20) + new string('0', 20) + L("Faktura 123", 140) + new string(' ', 140),
            }, Export("G01O", Domestic));
        }

        [Fact]
        public void Gemini_Z_WritesTheForeignRecordWithIbanBicAndAddresses()
        {
            // The foreign record upper-cases the names and addresses; 250 becomes 000000000025000,
            // and the IBAN and BIC are padded to 34 and 11.
            Assert.Equal(new[]
            {
                "00000121" + Yymmdd + "1100" + "0000192000145399" + "EUR" + "000000000025000" + "240320" + L("DE89370400440532013000", 34) + L("DEUTDEFF", 11)
                    + L("GAMMA GMBH", 35) + L("HAUPTSTR. 7", 35) + L("BERLIN", 35) + "DE" + L("DEUTSCHE BANK", 35) + "DE" + "OUR" + "0005000111" + "0000000000" + "0000"
                    + L("INVOICE 9", 140),
            }, Export("G03O", Foreign));
        }

        [Fact]
        public void VB_SDF_T_WritesHeaderDomesticPaymentAndTrailer()
        {
            // Header, one payment and trailer separated by semicolons. The account is split into a
            // six-digit prefix and a number, e.g. 19-0123456789 becomes 000019 and 0123456789.
            Assert.Equal(new[]
            {
                "H;" + Yymmdd + "001;" + Today + ";000019-2000145399;1100;ALFA s.r.o.",
                "P;1;20240315;1234.50;EUR;000019;0123456789;0900;2024000123;0000000077;0308;Beta a.s.;Faktura 123",
                "T;1;1234.50",
            }, Export("V01O", Domestic));
        }

        [Fact]
        public void VB_SDF_Z_WritesTheForeignPaymentRecord()
        {
            // Two equal foreign rows give header, two P records and trailer; lines[2] is the
            // second payment, numbered 2, and the trailer counts 2 and sums 500.00.
            string[] lines = Export("V02O", Foreign, Foreign);
            Assert.Equal("P;2;20240320;250.00;EUR;DE89370400440532013000;DEUTDEFF;Gamma GmbH;Hauptstr. 7;Berlin;DE;Deutsche Bank;OUR;Invoice 9", lines[2]);
            Assert.Equal("T;2;500.00", lines[3]);
        }

        [Fact]
        public void MC3_2CZ_T_WritesTaggedDomesticOrdersToACfdFile()
        {
            string file;
            // This writer names the file itself with a two-digit counter and the CFD extension,
            // whatever extension the method has.
            string[] lines = Export("M01O", b.Series(Domestic), out file);
            Assert.Equal(Yymmdd + "01.CFD", Path.GetFileName(file));
            Assert.Equal(new[]
            {
                "HD:11 " + Yymmdd + " 1100 " + Yymmdd + "01", "KC:000000000123450 240315 EUR", "UD:000019 2000145399 ALFA S.R.O.", "DI:ALFA S.R.O.",
                "UK:000019 0123456789 0900", "KI:BETA A.S.", "EC:2024000123", "ZK:0308", "AK:0000000077", "AV:FAKTURA 123",
            }, lines);
        }

        [Fact]
        public void MC3_2SK_T_PutsTheAdviceForTheVsAndZeroForMissingSymbols()
        {
            // Cloned because the static row arrays are shared by every test. Here the SS and the
            // note are emptied and the advice is set to 555.
            string[] row = (string[])Domestic.Clone();
            row[5] = ""; row[6] = ""; row[7] = "555";
            string file;
            string[] lines = Export("M03O", b.Series(row), out file, "SKI");
            Assert.Equal(Yymmdd + "01.SKI", Path.GetFileName(file));
            // Lines from index 6 on: the advice takes the VS's place padded to 10 digits
            // (0000000555), and the empty SS is written as a bare 0.
            Assert.Equal(new[] { "EC:0000000555", "ZK:0308", "AK:0" }, lines.Skip(6).ToArray());
        }

        [Fact]
        public void MC3_2SK_Z_GroupsPaymentsOfAPartnerAndListsTheirVsInField70()
        {
            // A second payment to the same partner: 100, VS 5000222, another note.
            string[] second = (string[])Foreign.Clone();
            second[1] = "100"; second[3] = "5000222"; second[6] = "Invoice 10";
            string file;
            // grouped = true; the writer names the file .SKA itself, and the two payments merge
            // into one order for 350,00 with a comma decimal. Field 70 lists each VS followed by
            // ";".
            string[] lines = Export("M04O", b.Series(Foreign, second), out file, "txt", true);
            Assert.Equal(Yymmdd + "01.SKA", Path.GetFileName(file));
            Assert.Equal(new[]
            {
                "", ":01:", ":02:" + L("350,00", 17), ":03:00001", ":04:TATRSKBX", ":05:ALFA S.R.O.", "HLAVNA 1", "BRATISLAVA", "81101", ":07:" + Yymmdd + "01.SKA",
                "{1:F011100XXXXAXXX0001000001}{2:I100DEUTDEFFAXXXN1}{4:", ":20:" + new string(' ', 16), ":32A:240320EUR350,00",
                ":50:ALFA S.R.O.", "HLAVNA 1", "BRATISLAVA", "81101", ":52D:0000192000145399", "0000192000145399", "EUR EUR", "120 DE DE",
                ":57A:DEUTDEFF", ":57D:DEUTSCHE BANK", ":59:/DE89370400440532013000", "GAMMA GMBH", "HAUPTSTR. 7", "BERLIN",
                ":70:5000111;5000222;", ":71A:OUR", ":72:01 00 00 00", new string(' ', 35), L("Invoice 9", 35), "-}",
            }, lines);
        }

        [Fact]
        public void MC3_2CZ_Z_WritesTheForeignOrdersToACfaFileThatNamesItself()
        {
            string file;
            // A CFA file whose :07: line carries its own name; the indexes pick the name, the
            // amount line and the VS line of the one foreign order.
            string[] lines = Export("M02O", b.Series(Foreign), out file);
            Assert.Equal(Yymmdd + "01.CFA", Path.GetFileName(file));
            Assert.Equal(":07:" + Yymmdd + "01.CFA", lines[9]);
            Assert.Equal(":32A:240320EUR250,00", lines[12]);
            Assert.Equal(":70:5000111", lines[27]);
        }

        [Fact]
        public void ABO_T_WritesOneBlockPerDueDate()
        {
            // A second domestic payment due one day later (10.00 with VS 99) must open its own "2"
            // block; the VS is padded to 0000000099.
            string[] later = (string[])Domestic.Clone();
            later[1] = "10"; later[2] = "20240316"; later[3] = "99";
            Assert.Equal(new[]
            {
                "UHL1" + Ddmmyy + L("ALFA S.R.O.", 20) + "0012345678" + "001999" + "000000000000",
                "1 1501 001000 1100",
                "2 19-2000145399 123450 150324",
                "19-0123456789 123450 2024000123 0009000308 0000000077 Faktura 123",
                "3 +",
                "2 19-2000145399 1000 160324",
                "19-0123456789 1000 0000000099 0009000308 0000000077 Faktura 123",
                "3 +",
                "5 +",
            }, Export("A01O", Domestic, later));
        }

        [Fact]
        public void CitiDirect_T_WritesNumberedFieldsOfEachPayment()
        {
            // each payment is one transaction (field 3), the second as well
            string[] payment = new[]
            {
                "0", "EUR", "1", "1234.50", "2", "15/03/24", "3", "1", "4", "2000145399", "6", "", "7", "", "10", "0900", "11", "0123456789",
                "12", "19", "13", "77", "14", "2024000123", "15", "Beta a.s.", "16", "11", "17", "0308", "20", "Faktura 123", "", "", "", "-1",
            };
            Assert.Equal(payment.Concat(payment), Export("C01O", Domestic, Domestic));
        }

        [Fact]
        public void CitiDirect_Z_WritesTheBeneficiaryAndItsBankInFourLineBlocks()
        {
            // Each numbered field has its value lines after it: four address lines for the
            // beneficiary (9) and four for its bank (10), the last two of those empty.
            Assert.Equal(new[]
            {
                "0", "CITIBANK BRATISLAVA", "1", "TT", "3", "S2", "4", "EUR", "5", "250.00", "6", "20/03/24", "7", "2000145399", "8", "DE89370400440532013000",
                "9", "Gamma GmbH", "Hauptstr. 7", "Berlin", "DE", "10", "Deutsche Bank", "DE", "", "", "11", "N", "13", "OUR", "15", "4", "16", "100",
                "17", "5000111", "18", "Invoice 9", "19", "", "20", "120", "21", "IS", "22", "DEUTDEFF", "-1",
            }, Export("C02O", Foreign));
        }

        [Fact]
        public void CDF_Z_WritesOneQuotedRecordWithEscSeparatedAddressLines()
        {
            // One quoted record per payment: the amount has a comma decimal, the date is dd.MM.yy,
            // and multi-line values are joined with Esc.
            Assert.Equal(new[]
            {
                "\"Gamma GmbH\",\"Gamma GmbH" + Esc + "Hauptstr. 7" + Esc + "Berlin" + Esc + "DE\",\"DE89370400440532013000\",\"Deutsche Bank" + Esc + Esc + Esc
                    + "DE\",\"DEUTDEFF\",\"EUR\",\"250,00\",120,DE,1,1,\"19-2000145399\",\"ID: DE123456789" + Esc + "VS: 5000111" + Esc + "SS:" + Esc
                    + "\",20.03.24,\"\",\"\",\"\",\"\",\"Invoice 9\",\"\"",
            }, Export("C03O", Foreign));
        }

        [Fact]
        public void Derby_T_WritesHeaderPaymentRecordsAndTotal()
        {
            // Header with Ddmmyy and the padded company name, one record per payment, and a total
            // record whose sum 123450 is zero-padded to 20 digits.
            Assert.Equal(new[]
            {
                "00000001" + Ddmmyy + L(BankFiles.Company, 20),
                "11" + "150324" + "00000001" + "0000192000145399" + "0000190123456789" + "0000900" + "000000000123450" + "EUR" + "0000000077" + "0000000077"
                    + "2024000123" + "0000000308" + L("Faktura 123", 20),
                "5100001" + "123450".PadLeft(20, '0'),
            }, Export("D01O", Domestic));
        }

        [Fact]
        public void Derby_Z_WritesTheNumberedTagsOfEachPayment()
        {
            // The block runs from ### to $$$ with tags 01 to 47; tag 03 is Yymmdd plus a
            // four-digit counter, and the amount 250 appears in hundredths as 25000.
            Assert.Equal(new[]
            {
                "###", "01:356", "02:www", "03:" + Yymmdd + "0001", "04:000019", "05:2000145399", "06:25000", "07:EUR", "08:OUR", "09:", "10:1",
                "11:Deutsche Bank", "12:DEUTDEFF", "13:DE", "14:", "15:DE", "16:", "17:Gamma GmbH", "18:Hauptstr. 7", "19:Berlin", "20:DE",
                "21:DE89370400440532013000", "22:120", "23:0212345678", "24:", "25:ID/DE123456789", "26:VS/5000111", "27:SS/", "28:Invoice 9",
                "29:20.03.24", "30:0", "31:0", "32:", "33:0", "34:", "35:", "36:", "37:", "38:0", "39:4", "40:0", "41:Gamma GmbH", "42:Hauptstr. 7",
                "43:Berlin", "44:DE", "45:1", "46:0", "47:0", "$$$",
            }, Export("D02O", Foreign));
        }

        [Fact]
        public void CitiBank_T_WritesTheLcyRecordsAndTheTotal()
        {
            string file;
            // The file name holds the argument 12345678 and today's full date; records are
            // numbered "001", and the total record "9" takes the next number, "002".
            string[] lines = Export("C04O", b.Series(Domestic), out file);
            Assert.Equal("LCY-12345678-" + Today + "-01.txt", Path.GetFileName(file));
            Assert.Equal(new[]
            {
                "1,\"001\",\"2000145399\",\"\",\"15032024\",1234.50,\"000019\",\"0123456789\",\"0900\",\"0308\",\"2024000123\",\"0000000077\",\"FAKTURA 123\"",
                "9,\"002\",1234.50",
            }, lines);
        }

        [Fact]
        public void CitiBank_T_RefusesMoreThan99PaymentsAsASoftError()
        {
            // 100 payments, one more than this writer accepts.
            int s = b.Series(Enumerable.Repeat(Domestic, 100).ToArray());
            string method = b.Method("C04O");
            bool soft;
            // Refused as a soft error, and the method's folder stays empty.
            Assert.False(b.Bus.CALLAZA_m_CreateFileToBank(method, false, "PZP", "C04O", s.ToString(), "12345678", out soft));
            Assert.True(soft);
            Assert.Empty(Directory.GetFiles(Path.Combine(b.Main.Folder, method)));
        }

        [Fact]
        public void CitiBank_Z_WritesTheFcyRecordWithBankAddressAndSymbols()
        {
            string file;
            // FCY record: upper-cased names, the bank's branch city from OCRB, and VS, SS and KS
            // padded to 10, 10 and 4 digits.
            string[] lines = Export("C05O", b.Series(Foreign), out file);
            Assert.Equal("FCY-12345678-" + Today + "-01.txt", Path.GetFileName(file));
            Assert.Equal(new[]
            {
                "3,\"001\",\"2000145399\",\"\",\"20032024\",250.00,\"EUR\",\"DE89370400440532013000\",\"GAMMA GMBH\",\"HAUPTSTR. 7\",\"BERLIN\",\"DE\","
                    + "\"DEUTSCHE BANK\",\"\",\"FRANKFURT\",\"DE\",\"VS:0005000111\",\"SS:0000000000\",\"KS:0000\",\"INVOICE 9\",\"OUR\",\"1\",\"120NDE1\"",
                "9,\"002\",250.00",
            }, lines);
        }

        [Fact]
        public void CitiBank_TX_WritesDomesticPain001WithLocalInstrumentCiti555()
        {
            // C06O pays the domestic row as pain.001 with local instrument CITI555.
            XmlDocument x = ExportXml("C06O", "CBDOM", Domestic);
            // Both the group header and the one payment block count 1 transaction for 1234.50.
            Assert.Equal("1|1", X(x, "NbOfTxs"));
            Assert.Equal("1234.50|1234.50", X(x, "CtrlSum"));
            Assert.Equal("CITI555", X(x, "Prtry"));
            Assert.Equal("2024-03-15", X(x, "ReqdExctnDt"));
            // The end-to-end id strings VS, SS and KS together, while Ustrd repeats VS and SS
            // behind /EMCV/ and /EMCS/.
            Assert.Equal("/VS2024000123/SS0000000077/KS0308", X(x, "EndToEndId"));
            Assert.Equal("EUR", x.SelectSingleNode("//*[local-name()='InstdAmt']/@Ccy").Value);
            Assert.Equal("1234.50", X(x, "InstdAmt"));
            Assert.Equal("SK3111000000192000145399", X(x, "IBAN"));
            Assert.Equal("TATRSKBX|GIBASKBX", X(x, "BIC"));
            Assert.Equal("0900", X(x, "MmbId"));
            // In document order: initiating party, debtor, creditor's bank, creditor.
            Assert.Equal("ALFA s.r.o.|ALFA s.r.o.|Slovenska sporitelna|Beta a.s.", X(x, "Nm"));
            Assert.Equal("19-0123456789", X(x, "Othr"));
            Assert.Equal("Faktura 123|/EMCV/2024000123|/EMCS/0000000077", X(x, "Ustrd"));
            Assert.Equal("SHA", X(x, "ChrgBr"));
            // a foreign creditor's address is in its own country
            Assert.Equal("SK|DE|DE", X(ExportXml("C06O", "CBDOM", Foreign), "Ctry"));
        }

        [Fact]
        public void CitiBank_ZX_WritesForeignPain001WithLocalInstrumentCiti574()
        {
            XmlDocument x = ExportXml("C07O", "CBFOR", Foreign);
            Assert.Equal("CITI574", X(x, "Prtry"));
            Assert.Equal("2024-03-20", X(x, "ReqdExctnDt"));
            // Empty SS and KS leave bare /SS and /KS.
            Assert.Equal("/VS0005000111/SS/KS", X(x, "EndToEndId"));
            Assert.Equal("250.00", X(x, "InstdAmt"));
            Assert.Equal("OUR", X(x, "ChrgBr"));
            Assert.Equal("TATRSKBX|DEUTDEFF", X(x, "BIC"));
            // The creditor's IBAN is written as stored in the row, with its spaces.
            Assert.Equal("SK3111000000192000145399|DE89 3704 0044 0532 0130 00", X(x, "Othr"));
            Assert.Equal("Invoice 9|/EMCV/0005000111|/EMCS/", X(x, "Ustrd"));
        }

        [Fact]
        public void SEPA01_WritesPain001WithServiceLevelSepa()
        {
            // SEPA pain.001: service level code SEPA, no batch booking, and the organisation id
            // with leading zeros.
            XmlDocument x = ExportXml("S01O", "PAIN001", Foreign);
            Assert.Equal("SEPA", X(x, "Cd"));
            Assert.Equal("false", X(x, "BtchBookg"));
            Assert.Equal("0012345678", X(x, "OrgId"));
            Assert.Equal("2024-03-20", X(x, "ReqdExctnDt"));
            Assert.Equal("/VS0005000111/SS/KS", X(x, "EndToEndId"));
            Assert.Equal("250.00", X(x, "InstdAmt"));
            Assert.Equal("OUR", X(x, "ChrgBr"));
            Assert.Equal("SK3111000000192000145399|DE89370400440532013000", X(x, "IBAN"));
            Assert.Equal("ALFA s.r.o.|ALFA s.r.o.|Tatra banka|Gamma GmbH", X(x, "Nm"));
            Assert.Equal("Invoice 9", X(x, "Ustrd"));
        }

        [Fact]
        public void SEPACB_WritesPain001WithChargesSlevPerDueDate()
        {
            // The same payment due one day later forces a second payment block.
            string[] later = (string[])Foreign.Clone();
            later[2] = "20240321";
            XmlDocument x = ExportXml("S02O", "PAIN001", Foreign, later);
            // The group header counts 2 transactions and 500.00, followed by one block per due
            // date; charges are SLEV in each block whatever the row says.
            Assert.Equal("2|1|1", X(x, "NbOfTxs"));
            Assert.Equal("500.00|250.00|250.00", X(x, "CtrlSum"));
            Assert.Equal("2024-03-20|2024-03-21", X(x, "ReqdExctnDt"));
            Assert.Equal("SLEV|SLEV", X(x, "ChrgBr"));
            Assert.Equal("EUR|EUR", X(x, "Ccy"));
            Assert.Equal("Invoice 9|Invoice 9", X(x, "Ustrd"));
        }

        [Fact]
        public void CitiBank_SX_WritesSepaPain001WithTheCreditorAddress()
        {
            XmlDocument x = ExportXml("S03O", "PAIN001", Foreign);
            Assert.Equal("SEPA", X(x, "Cd"));
            // Debtor and creditor addresses are both written, each with its country and two
            // address lines.
            Assert.Equal("SK|DE", X(x, "Ctry"));
            Assert.Equal("EUR", X(x, "Ccy"));
            Assert.Equal("OUR", X(x, "ChrgBr"));
            Assert.Equal("Hlavna 1|Bratislava|Hauptstr. 7|Berlin", X(x, "AdrLine"));
            Assert.Equal("SK3111000000192000145399|DE89370400440532013000", X(x, "IBAN"));
            Assert.Equal("Invoice 9|/EMCV/0005000111|/EMCS/", X(x, "Ustrd"));
        }

        [Fact]
        public void SelectionRefusesASepaMethodWhoseHouseBankAccountHasNoIban()
        {
            // a SEPA method paying from a house bank account without IBAN
            string method = b.Method("S01O", "xml");
            b.Exec("INSERT INTO [@WELRILIO_BPYM] (Code, Name, U_WELRILIO_SM) VALUES ('S01O', 'S01O', 'S01')");
            b.Exec("INSERT INTO DSC1 (AbsEntry, BankCode, Country, Account, GLAccount, IBAN) VALUES (2, '1100', 'SK', '19-2000999999', '221000', '')");
            b.Exec("UPDATE OPYM SET DflAccount='19-2000999999' WHERE PayMethCod='" + method + "'");
            var banka = b.Bus.CALLAZA_p_AddOn;
            // Opens the selection form through its menu; the newest FVPLN form is the one just
            // opened.
            SAPbouiCOM.UserActions.Menu("CALLAZA_KB_FVPLN");
            var form = banka.CALLAZA_p_FormsCollection.Values.OfType<CALLAZA.BANKA.CALLAZA_FVPLN>().Last();
            // Activates the form, presses item "3" and returns only the messages logged during
            // that press.
            Func<string> press = () =>
            {
                int log = SAPbouiCOM.UserActions.Log.Count;
                SAPbouiCOM.UserActions.Form(form.CALLAZA_p_FormUID);
                SAPbouiCOM.UserActions.Click("3");
                return string.Join(" | ", SAPbouiCOM.UserActions.Log.Skip(log));
            };
            // EUR is set so that the IBAN check is the only reason to refuse.
            SAPbouiCOM.UserActions.Set("CALLAZA_CMet", method);
            SAPbouiCOM.UserActions.Set("CALLAZA_CMen", "EUR");
            SAPbouiCOM.UserActions.Click("CALLAZA_HDle");   // by due date: no batch date asked

            string shown = press();
            // Refused with the IBAN reason alone, and no FDPLN form is opened.
            Assert.Contains("The payment method cannot be used for SEPA payments:\nThe house bank account of the payment method has no IBAN.", shown);
            Assert.DoesNotContain("SEPA payments must be in EUR", shown);
            Assert.Empty(banka.CALLAZA_p_FormsCollection.Values.OfType<CALLAZA.BANKA.CALLAZA_FDPLN>());

            // Once the account has an IBAN, the same press passes the check and opens exactly one
            // FDPLN form.
            b.Exec("UPDATE DSC1 SET IBAN='SK4011000000192000999999' WHERE Account='19-2000999999'");
            shown = press();
            Assert.DoesNotContain("has no IBAN", shown);
            Assert.Single(banka.CALLAZA_p_FormsCollection.Values.OfType<CALLAZA.BANKA.CALLAZA_FDPLN>());
        }

        [Theory]
        [InlineData(null)]
        [InlineData("missing")]
        public void AMissingOutputFolderWritesNoFile(string folder)
        {
            int s = b.Series(Domestic);
            // null gives a method with no folder; "missing" gives a folder that is created and
            // then deleted before the export.
            string method = b.Method("K01O", "KPC", folder == null ? null : Path.Combine(b.Main.Folder, "missing"));
            if (folder != null) Directory.Delete(Path.Combine(b.Main.Folder, "missing"));
            bool soft;
            // Both cases fail the export.
            Assert.False(b.Bus.CALLAZA_m_CreateFileToBank(method, false, "PZP", "K01O", s.ToString(), "12345678", out soft));
            // without a folder nothing starts; a folder that is gone fails the writer, which frees the series' rows
            Assert.Equal(folder == null ? "1" : "0", b.Scalar("SELECT COUNT(*) FROM [@WELRILIO_BABO1] WHERE U_WELRILIO_Series=" + s));
        }
    }
}
