/*
 * Gives a test an empty company database file in its own temp folder, connected through the DI API
 * when it is constructed. Scalar runs SQL on it and returns the first value of the first row, or
 * null when no row comes back. Dispose disconnects, then removes the folder.
 */
using System;
using System.IO;

namespace Program.Tests
{
    /// <summary>A fresh company database file in its own temp folder, connected through the DI API.</summary>
    public sealed class TestCompany : IDisposable
    {
        public string Folder { get; }
        public string DbPath { get; }
        public SAPbobsCOM.Company Company { get; }

        public TestCompany()
        {
            WinFormsMessageBoxes.Install();
            Folder = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            DbPath = Path.Combine(Folder, "company.db");
            Company = new SAPbobsCOM.Company();
            Company.SetSboLoginContext(DbPath);
            // A non-zero Connect result stops the construction, and the message names the database
            // path.
            if (Company.Connect() != 0)
                throw new InvalidOperationException("company " + DbPath + " does not connect");
        }

        public string Scalar(string sql)
        {
            var rs = (SAPbobsCOM.Recordset)Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            rs.DoQuery(sql);
            return rs.RecordCount == 0 ? null : Convert.ToString(rs.Fields.Item(0).Value);
        }

        public void Dispose()
        {
            Company.Disconnect();
            // An IOException while deleting the folder is ignored.
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
