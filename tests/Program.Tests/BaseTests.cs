/*
 * Exercises the Base library's jobs (data supply, stored procedures, code-list import, user-table
 * generation, user-field valid values, upgrade logging and hashing) against one started add-on
 * that every test shares through an xUnit class fixture. Each test builds its own inputs: SQL run
 * through the add-on's business object, XSD and XML files written into the fixture's folder with
 * t.Write, or an in-memory DataSet. It then reads the results back with SQL or from a log file.
 * Jobs that take a Hashtable get it through Versions, which adds the version list and the START
 * and MAIN flags. Jobs that log get a fresh UTF-8 file from Log. The last three tests pin down the
 * error-reporting rules the jobs rely on.
 */
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using CALLAZA.Base.CodeListSql;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.DBGenerSql;
using CALLAZA.Base.Hash;
using CALLAZA.Base.StoredProcs;
using CALLAZA.Base.UdfProcessor;
using CALLAZA.Base.UpgradeLog;
using Xunit;

namespace Program.Tests
{
    /// <summary>The jobs the Base offers, each through the project's own code on a started Base add-on.</summary>
    public class BaseTests : IClassFixture<TestAddOn>
    {
        /// <summary>
        /// xUnit creates one TestAddOn for the whole class, so whatever it holds is shared by every
        /// test here.
        /// </summary>
        readonly TestAddOn t;

        public BaseTests(TestAddOn fixture) { t = fixture; }

        /// <summary>
        /// Adds the keys the Hashtable-driven jobs read: VERSIONS as a ten-entry list, and START
        /// and MAIN set true. Entries the caller put in stay, and the same table is returned so the
        /// call can wrap a new Hashtable inline.
        /// </summary>
        static Hashtable Versions(Hashtable ht)
        {
            ht["VERSIONS"] = new ArrayList { "1.0", "1", "1", "1", "1", "2.0", "2", "2", "2", "2" };
            ht["START"] = true;
            ht["MAIN"] = true;
            return ht;
        }

        /// <summary>
        /// Append is false, so a log of the same name from an earlier run is overwritten. Callers
        /// dispose the writer with using.
        /// </summary>
        StreamWriter Log(string name) { return new StreamWriter(Path.Combine(t.Folder, name), false, Encoding.UTF8); }

        [Fact]
        public void DataSupply_ReadsQueryRowsByColumnName()
        {
            // The query expects the fixture's OCRN to hold exactly one row, EUR and Euro. The
            // asserts read its columns both by position and by name.
            using (CALLAZA_DataSupply ds = t.AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply("SELECT CurrCode, CurrName FROM OCRN"))
            {
                Assert.True(ds.CALLAZA_p_Columns.CALLAZA_m_Contains("CurrName"));
                Assert.Single(ds.CALLAZA_p_Rows);
                Assert.Equal("EUR", ds.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value);
                Assert.Equal("Euro", ds.CALLAZA_p_Rows[0].CALLAZA_p_Columns["CurrName"].CALLAZA_p_Value);
            }
        }

        [Fact]
        public void StoredProc_InstalledProcedureRunsWithParameters_MissingOneIsReported()
        {
            var bussiness = t.AddOn.CALLAZA_p_Bussiness;
            // Wrapping the statement in EXEC runs CREATE PROCEDURE in a batch of its own, as SQL
            // Server requires. If it fails, the returned error text becomes the assertion message.
            Assert.True(bussiness.CALLAZA_m_ExecSQLCommand("EXEC ('CREATE PROCEDURE sp_CALLAZA_AB_Echo @p NVARCHAR(20) AS SELECT 0 AS code, @p AS msg')", out string err), err);
            // "P" is the object type looked up, the SQL Server code for a procedure. The procedure
            // must be found before it is run.
            Assert.True(bussiness.CALLAZA_m_VerifyDBObject("P", "sp_CALLAZA_AB_Echo"));

            var sp = new CALLAZA_StoredProc(t.AddOn, t.Company);
            // Arguments go in an ArrayList in parameter order. The procedure returns code 0 and
            // echoes @p as msg, which is read from the first row of the result table.
            CALLAZA_ResultSP result = sp.CALLAZA_m_RunSP("sp_CALLAZA_AB_Echo", new ArrayList { "hello" });
            Assert.False(result.CALLAZA_p_IsError, result.CALLAZA_p_ErrorMsg);
            Assert.Equal("hello", result.CALLAZA_p_ResultTable.Rows[0]["msg"]);

            // A procedure that does not exist raises no exception; it is reported through
            // CALLAZA_p_ErrorMsg with exactly this text.
            CALLAZA_ResultSP missing = sp.CALLAZA_m_RunSP("sp_CALLAZA_AB_None", new ArrayList());
            Assert.Equal("Stored procedure sp_CALLAZA_AB_None does not exist.", missing.CALLAZA_p_ErrorMsg);
        }

        [Fact]
        public void CodeList_ImportedIntoUserTable_AndDeletedAgain()
        {
            // The user field CALLAZA_TXT is what the XML rows fill under the name U_CALLAZA_TXT.
            t.CreateUserTable("CALLAZA_TCL", "CALLAZA_TXT");
            // The schema declares SubCodeList (target table, version, record count) and the
            // CALLAZA_TCL row element. The job finds it through the CL_XSD key.
            string xsd = t.Write("MainSchema/CodeList_EN.xsd",
@"<xs:schema id=""CodeList"" xmlns:xs=""http://www.w3.org/2001/XMLSchema"" xmlns:msdata=""urn:schemas-microsoft-com:xml-msdata"">
  <xs:element name=""CodeList"" msdata:IsDataSet=""true""><xs:complexType><xs:choice maxOccurs=""unbounded"">
    <xs:element name=""SubCodeList""><xs:complexType><xs:sequence><xs:element name=""SboTable"" type=""xs:string""/>
      <xs:element name=""Version"" type=""xs:string""/><xs:element name=""Records"" type=""xs:int""/></xs:sequence></xs:complexType></xs:element>
    <xs:element name=""CALLAZA_TCL""><xs:complexType><xs:sequence><xs:element name=""Code"" type=""xs:string""/>
      <xs:element name=""Name"" type=""xs:string""/><xs:element name=""U_CALLAZA_TXT"" type=""xs:string""/></xs:sequence></xs:complexType></xs:element>
  </xs:choice></xs:complexType></xs:element>
</xs:schema>");
            // The second row's text contains an apostrophe, which must reach the table unchanged
            // as Bravo's.
            string xml = t.Write("MainCodeList/CodeList_EN.xml",
@"<CodeList><SubCodeList><SboTable>CALLAZA_TCL</SboTable><Version>1</Version><Records>2</Records></SubCodeList>
  <CALLAZA_TCL><Code>A</Code><Name>A</Name><U_CALLAZA_TXT>Alpha</U_CALLAZA_TXT></CALLAZA_TCL>
  <CALLAZA_TCL><Code>B</Code><Name>B</Name><U_CALLAZA_TXT>Bravo's</U_CALLAZA_TXT></CALLAZA_TCL></CodeList>");

            using (StreamWriter w = Log("codelist.log"))
            {
                // The writer is copied into a local because the constructor takes it by ref, and a
                // using variable is read-only and cannot be passed by ref.
                StreamWriter log = w;
                var codeList = new CALLAZA_CodeListSQL(t.AddOn, t.Company, ref log);
                var inserted = new ArrayList();
                // Records each progress value the insert raises. For two rows the test expects 2
                // and 3.
                codeList.callaza_Inserting += (s, e) => inserted.Add(e.CALLAZA_p_InsertingProgressCurrentValue);
                var ht = Versions(new Hashtable { { "CL_XSD", xsd }, { "CL_XML", xml } });
                int inc = 0;
                // The table is cleared first, so reruns with the same codes A and B start from an
                // empty table. inc is carried by ref from the delete into the insert.
                Assert.True(codeList.CALLAZA_m_DeleteCodeListFromSQL(ht, "U_CALLAZA_CALLAZA", "DFD", 3, ref inc));
                Assert.True(codeList.CALLAZA_m_InsertCodeListToSQL(ht, 3, ref inc));

                DataTable rows = t.AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable("SELECT Code, U_CALLAZA_TXT FROM [@CALLAZA_TCL] ORDER BY Code");
                Assert.Equal(new[] { "Alpha", "Bravo's" }, rows.Rows.Cast<DataRow>().Select(r => r["U_CALLAZA_TXT"].ToString()));
                // The progress values arrive as boxed longs, so the expected list uses 2L and 3L.
                // Boxed ints would not compare equal to them.
                Assert.Equal(new ArrayList { 2L, 3L }, inserted);

                // inc is reset so the second delete counts from zero again.
                inc = 0;
                Assert.True(codeList.CALLAZA_m_DeleteCodeListFromSQL(ht, "U_CALLAZA_CALLAZA", "DFD", 1, ref inc));
                // COUNT(*) comes back as text. "0" shows the delete removed both imported rows.
                Assert.Equal("0", t.AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord("SELECT COUNT(*) FROM [@CALLAZA_TCL]"));
            }
        }

        [Fact]
        public void DBGenerSQL_CreatesUserTableWithFieldsFromCompanyDataset()
        {
            // Table and Column carry their settings as attributes. ReadXml infers a Table table
            // and a Column table, linked by nesting, from this shape.
            var company = new DataSet();
            company.ReadXml(new StringReader(
@"<r><Table Name=""CALLAZA_TDBG"" Description=""Generated"">
  <Column Name=""CALLAZA_TXT"" Description=""Text"" BoFieldType=""db_Alpha"" BoFldSubType=""st_None"" Size=""20""/>
  <Column Name=""CALLAZA_QTY"" Description=""Quantity"" BoFieldType=""db_Numeric"" BoFldSubType=""st_None"" Size=""10""/></Table></r>"));

            using (StreamWriter w = Log("dbgener.log"))
            {
                StreamWriter log = w;
                var gener = new CALLAZA_DBGenerSQL(t.AddOn, t.Company, ref log);
                int inc = 0;
                // The COMPANY_DS key hands the DataSet to the job. The job advances inc, and the
                // test expects it to reach exactly the step passed in, 3.
                Assert.True(gener.CALLAZA_m_DBGenerCompany(Versions(new Hashtable { { "COMPANY_DS", company } }), 3, ref inc));
                Assert.Equal(3, inc);
            }

            // Exactly one OUTB row with this TableName shows the user table was created once.
            Assert.Equal("1", t.AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord("SELECT COUNT(*) FROM OUTB WHERE TableName='CALLAZA_TDBG'"));
            // The fields come back with the U_ prefix and in the order the dataset declared its
            // columns.
            ArrayList fields = t.AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetUserFields(t.Company, "CALLAZA_TDBG", "CALLAZA_", "");
            Assert.Equal(new ArrayList { "U_CALLAZA_TXT", "U_CALLAZA_QTY" }, fields);
        }

        [Fact]
        public void UdfProcessor_GivesUserFieldItsValidValues()
        {
            // The field CALLAZA_KIND is the one that receives the valid values.
            t.CreateUserTable("CALLAZA_TUDF", "CALLAZA_KIND");
            string xsd = t.Write("MainSchema/ComboUdf_EN.xsd",
@"<xs:schema id=""ComboUdf"" xmlns:xs=""http://www.w3.org/2001/XMLSchema"" xmlns:msdata=""urn:schemas-microsoft-com:xml-msdata"">
  <xs:element name=""ComboUdf"" msdata:IsDataSet=""true""><xs:complexType><xs:choice maxOccurs=""unbounded"">
    <xs:element name=""UDF""><xs:complexType><xs:sequence>
      <xs:element name=""TableName"" type=""xs:string""/><xs:element name=""FieldName"" type=""xs:string""/><xs:element name=""QCode"" type=""xs:string""/>
      <xs:element name=""CatName"" type=""xs:string""/><xs:element name=""QName"" type=""xs:string""/><xs:element name=""QString"" type=""xs:string""/>
      <xs:element name=""Item"" type=""xs:string""/><xs:element name=""Action"" type=""xs:string""/><xs:element name=""Refresh"" type=""xs:string""/>
      <xs:element name=""ByField"" type=""xs:string""/><xs:element name=""FieldId"" type=""xs:string""/><xs:element name=""ForceRefresh"" type=""xs:string""/>
      <xs:element name=""QueryId"" type=""xs:string""/>
      <xs:element name=""ValidValues"" minOccurs=""0"" maxOccurs=""unbounded""><xs:complexType>
        <xs:attribute name=""value"" type=""xs:string""/><xs:attribute name=""dsc"" type=""xs:string""/></xs:complexType></xs:element>
      <xs:element name=""FormId"" type=""xs:string"" minOccurs=""0"" maxOccurs=""unbounded""/>
    </xs:sequence></xs:complexType></xs:element>
  </xs:choice></xs:complexType></xs:element>
</xs:schema>");
            // The single UDF entry targets CALLAZA_KIND of @CALLAZA_TUDF with Action ValidValues.
            // The other elements are present but empty, and each ValidValues element gives one
            // value and its description.
            string xml = t.Write("MainCodeList/Udf/ComboUdf_EN.xml",
@"<ComboUdf><UDF><TableName>@CALLAZA_TUDF</TableName><FieldName>CALLAZA_KIND</FieldName><QCode/><CatName/><QName/><QString/><Item/>
  <Action>ValidValues</Action><Refresh/><ByField/><FieldId/><ForceRefresh/><QueryId/>
  <ValidValues value=""I"" dsc=""Incoming""/><ValidValues value=""O"" dsc=""Outgoing""/></UDF></ComboUdf>");

            using (StreamWriter w = Log("udf.log"))
            {
                StreamWriter log = w;
                // This job is built from the business object, not from the add-on and company.
                var udf = new CALLAZA_UdfProcessor(t.AddOn.CALLAZA_p_Bussiness, ref log);
                int inc = 0;
                Assert.True(udf.CALLAZA_m_StartUdfProcessing(Versions(new Hashtable { { "CL_UDFXML", xml }, { "CL_UDFXSD", xsd } }), 1, ref inc));
            }

            // UFD1 holds the valid values of user fields, keyed by TableID. Ordering by IndexID
            // checks they were stored in XML order.
            DataTable values = t.AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable("SELECT FldValue, Descr FROM UFD1 WHERE TableID='@CALLAZA_TUDF' ORDER BY IndexID");
            Assert.Equal(new[] { "I=Incoming", "O=Outgoing" }, values.Rows.Cast<DataRow>().Select(r => r[0] + "=" + r[1]));
        }

        [Fact]
        public void UpgradeLog_WritesHeaderOnceThenLines()
        {
            var ht = Versions(new Hashtable());
            string path;
            using (StreamWriter log = Log("upgrade.log"))
            {
                // StartLog is called twice, and the header must appear only once. The second call
                // only adds a section line, asserted below for CODE LIST.
                CALLAZA_UpgradeLog.CALLAZA_m_StartLog(log, t.AddOn, ht, "DATABASE");
                // With width 30, the expected line pads CALLAZA_X (9 characters) to 9 + 30 - 18 =
                // 21 characters and then keeps the separator and OK.
                CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(log, t.AddOn, 30, "CALLAZA_X\t..... OK", "\t..... ");
                CALLAZA_UpgradeLog.CALLAZA_m_StartLog(log, t.AddOn, ht, "CODE LIST");
                // The file name is taken while the writer is still open. The file is read only
                // after the using block has flushed and closed it.
                path = ((FileStream)log.BaseStream).Name;
            }

            string[] lines = File.ReadAllLines(path);
            Assert.Single(lines, l => l.StartsWith("== Add-on Name: AB1A "));
            // The DB Structure line shows a "1" padded to 23 characters followed by a "2", both
            // taken from the VERSIONS list of Versions.
            Assert.Contains("DB Structure         = " + "1".PadRight(23) + "2", lines);
            Assert.Contains("CALLAZA_X".PadRight(9 + 30 - 18) + "\t..... OK", lines);
            Assert.Contains(lines, l => l.StartsWith("-- CODE LIST ---"));
        }

        [Fact]
        public void Hashing_DependsOnKeyAndText()
        {
            // The two hashers differ only in their ASCII key bytes.
            var a = new CALLAZA_Hashing(Encoding.ASCII.GetBytes("AAB1AB"), Encoding.ASCII);
            var b = new CALLAZA_Hashing(Encoding.ASCII.GetBytes("KBANKAB"), Encoding.ASCII);

            // The same key and text give the same digest, and a different key gives a different
            // digest for the same text.
            Assert.Equal(a.CALLAZA_m_ComputeHash("2024010120251231"), a.CALLAZA_m_ComputeHash("2024010120251231"));
            Assert.NotEqual(a.CALLAZA_m_ComputeHash("2024010120251231"), b.CALLAZA_m_ComputeHash("2024010120251231"));
            // The digest is 32 uppercase hex digits, which is 16 bytes.
            Assert.Matches("^[0-9A-F]{32}$", a.CALLAZA_m_ComputeHash("x"));
        }

        // ---- rules the jobs rest on ------------------------------------------------------------------------------

        [Fact]
        public void FailingSql_IsReportedWithTheDiErrorText()
        {
            var bussiness = t.AddOn.CALLAZA_p_Bussiness;
            // A query on a missing table returns false. Its error text names the table and is
            // contained in the company's last error message.
            Assert.False(bussiness.CALLAZA_m_ExecSQLCommand("SELECT * FROM CALLAZA_NoSuchTable", out string err));
            Assert.Contains("CALLAZA_NoSuchTable", err);
            Assert.Contains(err, bussiness.CALLAZA_m_CompanyGetLastErrorMessage());
        }

        [Fact]
        public void SqlSource_MissingUidGivesEmptyTextAndAMessage()
        {
            // In the query source each select element carries a uid and its SQL in content.
            string path = t.Write("MainSqlSource/CALLAZA_TEST.xml", @"<sql><select uid=""1"" content=""SELECT 1""/></sql>");
            var bussiness = t.AddOn.CALLAZA_p_Bussiness;

            Assert.Equal("SELECT 1", bussiness.CALLAZA_m_GetSelectFromXml(path, 1));
            // An unknown uid yields an empty string rather than an exception. The message that
            // names the index appears in UserActions.Log.
            Assert.Equal("", bussiness.CALLAZA_m_GetSelectFromXml(path, 99));
            Assert.Contains(SAPbouiCOM.UserActions.Log, l => l.Contains("Invalid Base SELECT index [99]"));
        }

        [Fact]
        public void VersionTable_MissingTableIsNotAnError()
        {
            var info = new Hashtable();
            // A missing version table makes the check return false without an error, and info
            // still gets its ad entry.
            Assert.False(t.AddOn.CALLAZA_p_Bussiness.CALLAZA_m_CheckVersionTable88(t.AddOn.CALLAZA_p_TableVERXX, "AB", true, ref info));
            Assert.Equal("", info["ad"]);
        }
    }
}
