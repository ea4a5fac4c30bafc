using System;
using System.IO;
using System.Runtime.InteropServices;
using CALLAZA.Base.AddOn;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// A Base add-on started as SAP starts the main one: a temp folder with a fresh company database, the stand-in
    /// client started on it first, the data files the Base reads, then the add-on's own 20-argument constructor ("M").
    /// </summary>
    public class TestAddOn : IDisposable
    {
        public string Folder { get; }
        public CALLAZA_AddOn AddOn { get; }
        public SAPbobsCOM.Company Company { get { return AddOn.CALLAZA_p_SboCompany; } }

        public TestAddOn()
        {
            WinFormsMessageBoxes.Install();
            Folder = Path.Combine(Path.GetTempPath(), "callaza-base-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            // Drops an earlier client before this company connects.
            SAPbouiCOM.SboGuiApi.Reset();
            new SAPbouiCOM.SboGuiApiClass().Connect(Path.Combine(Folder, "company.db"));

            // the main add-on's messages of the build: the Base keeps the first messages of an add-on code for the process
            foreach (string file in new[] { "MainSchema/CALLAZA_Messages.xsd", "MainMessages/CALLAZA_Messages.xml" })
                Write(file, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file)));

            // The main add-on carries the code "AB", whose messages the add-on reads.
            var main = new CALLAZA.Base.MainAddOn.CALLAZA_MainAddOn { CALLAZA_p_AddOnCode = "AB", CALLAZA_p_AddOnName = "AB1A" };
            // Folder is the add-on's root. The MainSchema and MainMessages folders named here are
            // the ones written above.
            AddOn = new CALLAZA_AddOn("M", main, "AB1A", "", "A", Folder, "MainForms", "MainMenu", "MainCodeList", "", "MainMessages",
                "MainReports", "", "MainSchema", "MainSqlSource", "MainImages", "MainTemplates", "", "AB", 2);
        }

        /// <summary>Writes a file under the add-on's folder and gives its full path.</summary>
        public string Write(string relativePath, string text)
        {
            string path = Path.Combine(Folder, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>Arranges a user table (no object) with text fields, as SAP's meta data objects create it.</summary>
        public void CreateUserTable(string name, params string[] fields)
        {
            var table = (SAPbobsCOM.UserTablesMD)Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserTables);
            table.TableName = name;
            table.TableDescription = name;
            // Add returns 0 on success; any other value fails the test.
            Assert.Equal(0, table.Add());
            foreach (string field in fields)
            {
                var udf = (SAPbobsCOM.UserFieldsMD)Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserFields);
                // Fields are added on "@" + name, the name SAP gives the user table.
                udf.TableName = "@" + name;
                udf.Name = field;
                udf.Description = field;
                udf.Type = SAPbobsCOM.BoFieldTypes.db_Alpha;
                udf.EditSize = 30;
                Assert.Equal(0, udf.Add());
            }
        }

        public void Dispose()
        {
            // A COMException from Disconnect is ignored, so cleanup still goes on.
            try { if (Company != null) Company.Disconnect(); } catch (COMException) { }
            SAPbouiCOM.SboGuiApi.Reset();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
