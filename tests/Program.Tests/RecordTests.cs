/*
 * Creates a user table with one text field in a test company, then drives the record wrapper over
 * it. Code, name and user field values are set on the wrapper, then an add, update or remove is
 * run. The returned result's error flag, code and message are checked, and the table is read back
 * by SQL to confirm each write.
 */
using CALLAZA.Base.Record;
using SAPbobsCOM;
using Xunit;

namespace Program.Tests
{
    public class RecordTests
    {
        /// <summary>
        /// Creates user table CALLAZA_TREC with no object behind it and one alpha field of 50
        /// characters. Each Add must return 0, the DI API's success value, or the test stops here.
        /// </summary>
        private static void CreateUserTable(Company company)
        {
            var table = (UserTablesMD)company.GetBusinessObject(BoObjectTypes.oUserTables);
            table.TableName = "CALLAZA_TREC";
            table.TableDescription = "Record test";
            table.TableType = BoUTBTableType.bott_NoObject;
            Assert.Equal(0, table.Add());

            var field = (UserFieldsMD)company.GetBusinessObject(BoObjectTypes.oUserFields);
            // The field is added to the table under its stored name, which carries the @ prefix,
            // and the wrapper later addresses the field with the U_ prefix.
            field.TableName = "@CALLAZA_TREC";
            field.Name = "CALLAZA_TXT";
            field.Description = "Text";
            field.Type = BoFieldTypes.db_Alpha;
            field.EditSize = 50;
            Assert.Equal(0, field.Add());
        }

        [Fact]
        public void RecordIsAddedUpdatedAndRemoved()
        {
            using (var db = new TestCompany())
            {
                CreateUserTable(db.Company);
                var record = new CALLAZA_Record(db.Company, "CALLAZA_TREC");

                record.CALLAZA_p_Code = "001";
                record.CALLAZA_p_Name = "first";
                record.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_TXT", "added");
                Assert.False(record.CALLAZA_m_Add().CALLAZA_p_IsError);
                // Name and field are joined with '|' in one query, so a single string checks both
                // columns.
                Assert.Equal("first|added", db.Scalar("SELECT Name || '|' || U_CALLAZA_TXT FROM [@CALLAZA_TREC] WHERE Code = '001'"));

                record.CALLAZA_p_Code = "001";
                record.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_TXT", "updated");
                Assert.False(record.CALLAZA_m_Update().CALLAZA_p_IsError);
                Assert.Equal("first|updated", db.Scalar("SELECT Name || '|' || U_CALLAZA_TXT FROM [@CALLAZA_TREC] WHERE Code = '001'"));

                record.CALLAZA_p_Code = "001";
                Assert.False(record.CALLAZA_m_Remove().CALLAZA_p_IsError);
                Assert.Equal("0", db.Scalar("SELECT COUNT(*) FROM [@CALLAZA_TREC]"));
            }
        }

        [Fact]
        public void DuplicateCodeAndUnknownCodeAreReportedAsErrors()
        {
            using (var db = new TestCompany())
            {
                CreateUserTable(db.Company);
                var record = new CALLAZA_Record(db.Company, "CALLAZA_TREC");
                record.CALLAZA_p_Code = "001";
                record.CALLAZA_p_Name = "first";
                Assert.False(record.CALLAZA_m_Add().CALLAZA_p_IsError);

                record.CALLAZA_p_Code = "001";
                record.CALLAZA_p_Name = "again";
                CALLAZA_RecordResult duplicate = record.CALLAZA_m_Add();
                Assert.True(duplicate.CALLAZA_p_IsError);
                // A second add of code 001 is refused: the result carries a non-zero code and a
                // non-empty message.
                Assert.NotEqual("0", duplicate.CALLAZA_p_ErrorCode);
                Assert.NotEqual("", duplicate.CALLAZA_p_ErrorMsg);

                record.CALLAZA_p_Code = "999";
                record.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_TXT", "x");
                CALLAZA_RecordResult unknown = record.CALLAZA_m_Update();
                Assert.True(unknown.CALLAZA_p_IsError);
                // An update of a code the table lacks fails with the code "CALLAZA" rather than a
                // number, and its message names the missing code.
                Assert.Equal("CALLAZA", unknown.CALLAZA_p_ErrorCode);
                Assert.Contains("999", unknown.CALLAZA_p_ErrorMsg);
            }
        }
    }
}
