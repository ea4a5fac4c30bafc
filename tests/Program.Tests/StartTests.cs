using System;
using System.IO;
using System.Linq;
using System.Reflection;
using HarmonyLib;
using Xunit;

namespace Program.Tests
{
    /// <summary>The program's start as CALLAZA_StartForm does it (see ProgramStart).</summary>
    [Collection("SAP client")]
    public class StartTests : IDisposable
    {
        private readonly ProgramStart start = new ProgramStart();
        private readonly SAPbouiCOM.Application app;
        private CALLAZA.AB1A.CALLAZA_MainAddOn main;

        public StartTests()
        {
            // The client is already connected, because the ProgramStart constructor connects it.
            app = start.App;
        }

        [Fact]
        public void OnAFreshCompanyTheSegmentsStartTheMenusAreAddedAndTheUpgradeWizardOpens()
        {
            // Only boxes shown during Start count.
            int shown = WinFormsMessageBoxes.Shown.Count;

            main = start.Start();

            // On failure, the message lists the boxes that appeared.
            Assert.True(WinFormsMessageBoxes.Shown.Count == shown, string.Join(" | ", WinFormsMessageBoxes.Shown.Skip(shown)));
            Assert.Equal("CONTINUE", main.CALLAZA_p_Action);
            // The segments come in this order: IS, LV, MJ, KB.
            Assert.Equal(new[] { "IS", "LV", "MJ", "KB" }, main.CALLAZA_p_Segments.Keys.ToArray());
            Assert.Equal(new[] { "CALLAZA.INTRASTAT.CALLAZA_AddOn", "CALLAZA.LEGVYKAZY.CALLAZA_AddOn", "CALLAZA.MAJETOK.CALLAZA_AddOn", "CALLAZA.BANKA.CALLAZA_AddOn" },
                main.CALLAZA_p_Segments.Values.Select(s => s[0].CALLAZA_p_Class.GetType().FullName).ToArray());
            // A fresh company is not upgraded, so the start opens the wizard.
            Assert.True(main.CALLAZA_p_UpgradeNotCompleted);

            foreach (string menu in new[] { "CALLAZA_AB_AddOnA", "CALLAZA_AB_Segmenty", "CALLAZA_AB_Moduly", "CALLAZA_AB_FDLICX", "CALLAZA_AB_FDNASX", "CALLAZA_AB_UpgradeN" })
            {
                Assert.True(app.Menus.Exists(menu), menu);
            }

            SAPbouiCOM.Form wizard = app.Forms.Item("CALLAZA_DBGENERX");
            Assert.Equal("AB1A", Value(wizard, "CALLAZA_EAN"));
            Assert.Equal("SK", Value(wizard, "CALLAZA_ECLC"));
            Assert.Equal(new[] { "INTRASTAT", "LEGVYKAZY", "MAJETOK", "BANKA" }, new[] { 1, 2, 3, 4 }.Select(i => Value(wizard, "CALLAZA_ES" + i + "N")).ToArray());
            // The BANKA tick box (segment 4) can be ticked.
            Assert.True(wizard.Items.Item("CALLAZA_OS4A").Enabled);
        }

        [Fact]
        public void TheStartStopsWhenCheckSARIFindsAnAddOnRegisteredUnderASegmentsName()
        {
            // A separate DI connection writes the row into the company file before the program
            // starts, then disconnects.
            var company = new SAPbobsCOM.Company();
            company.SetSboLoginContext(start.DbPath);
            Assert.Equal(0, company.Connect());
            var rs = (SAPbobsCOM.Recordset)company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            // A user object whose ExtName is the segment name BANKA.
            rs.DoQuery("INSERT INTO OUDO (Code, Name, TableName, ExtName) VALUES ('XBNK', 'Bank statements', 'XBNK', 'BANKA')");
            company.Disconnect();
            int log = SAPbouiCOM.UserActions.Log.Count;

            main = start.Start();

            // The start ends with EXIT, keeps no segments and adds no menus.
            Assert.Equal("EXIT", main.CALLAZA_p_Action);
            Assert.Empty(main.CALLAZA_p_Segments);
            Assert.Contains(SAPbouiCOM.UserActions.Log.Skip(log), l => l.StartsWith("[msgbox]") && l.Contains("BANKA (XBNK)"));
            Assert.False(app.Menus.Exists("CALLAZA_AB_AddOnA"));
        }

        private static string Value(SAPbouiCOM.Form form, string itemUid)
        {
            return ((SAPbouiCOM.EditText)form.Items.Item(itemUid).Specific).Value;
        }

        public void Dispose()
        {
            start.Dispose();
        }
    }

    /// <summary>
    /// The program's start folder, as CALLAZA_StartForm starts the program: the stand-in client started on a fresh company of
    /// its own, then new CALLAZA.AB1A.CALLAZA_MainAddOn() on the data files of the build (copied to the start's folder).
    /// </summary>
    public sealed class ProgramStart : IDisposable
    {
        /// <summary>
        /// These folders are copied with their relative paths into the start folder.
        /// </summary>
        private static readonly string[] DataFolders = { "MainForms", "MainMenu", "MainMessages", "MainSchema", "MainSqlSource", "MainTemplates", "INTRASTAT", "LEGVYKAZY", "MAJETOK", "BANKA" };
        public readonly string Folder;
        public SAPbouiCOM.Application App { get; private set; }
        public CALLAZA.AB1A.CALLAZA_MainAddOn Main { get; private set; }
        public string DbPath { get { return Path.Combine(Folder, "company.db"); } }

        public ProgramStart()
        {
            WinFormsMessageBoxes.Install();
            // Unique per instance, so tests never share files.
            Folder = Path.Combine(Path.GetTempPath(), "callaza-start-" + Guid.NewGuid().ToString("N"));
            foreach (string dir in DataFolders)
            {
                foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dir), "*", SearchOption.AllDirectories))
                {
                    // TrimStart('/') keeps the relative part from starting with '/'. A rooted
                    // second argument would make Path.Combine drop Folder.
                    string to = Path.Combine(Folder, file.Substring(AppDomain.CurrentDomain.BaseDirectory.Length).TrimStart('/'));
                    Directory.CreateDirectory(Path.GetDirectoryName(to));
                    // File.Copy throws if the target exists; the folder is new, so none does.
                    File.Copy(file, to);
                }
            }
            // the reports folders of the runtime layout (AB1A's build makes them next to AB1A.exe)
            Directory.CreateDirectory(Path.Combine(Folder, "MainReports"));
            Directory.CreateDirectory(Path.Combine(Folder, "BANKA", "Reports"));
            // StartupPath must point here before the program starts.
            StartupFolder.Set(Folder);
            Connect();
        }

        /// <summary>SAP's client started on the company; the program is started by Start().</summary>
        private void Connect()
        {
            // Reset drops any client left over from an earlier start before a new one connects.
            SAPbouiCOM.SboGuiApi.Reset();
            var gui = new SAPbouiCOM.SboGuiApiClass();
            gui.Connect(DbPath);
            App = gui.GetApplication(-1);
        }

        public CALLAZA.AB1A.CALLAZA_MainAddOn Start()
        {
            Main = new CALLAZA.AB1A.CALLAZA_MainAddOn();
            return Main;
        }

        /// <summary>
        /// Static: the upgraded company file is made once per test run and shared by every
        /// ProgramStart.
        /// </summary>
        private static string upgraded;

        /// <summary>
        /// Starts the program on a company the wizard upgraded (every segment ticked) and with BANKA activated in the
        /// segments form, as a user leaves it; the upgrade runs once per test run and each test gets its own copy.
        /// </summary>
        public CALLAZA.AB1A.CALLAZA_MainAddOn StartUpgraded()
        {
            Upgraded();
            return Start();
        }

        /// <summary>The company of this start becomes a copy of the upgraded one (BANKA active); the program is not started.</summary>
        public void Upgraded()
        {
            if (upgraded == null)
            {
                using (var first = new ProgramStart())
                {
                    var main = first.Start();
                    // All four segments are ticked, so every segment's structures are created.
                    for (int i = 1; i <= 4; i++) SAPbouiCOM.UserActions.Set("CALLAZA_OS" + i + "A", "Y");
                    SAPbouiCOM.UserActions.Click("1");
                    // OK starts the upgrade on a work thread, so the test waits for it to end.
                    WaitForUpgrade(main);
                    SAPbouiCOM.UserActions.Click("2");
                    first.Restart();
                    SAPbouiCOM.UserActions.Menu("CALLAZA_AB_Segmenty");
                    // This activates BANKA in the segments form, as a user would.
                    SAPbouiCOM.UserActions.Click("CALLAZA_OS4A");
                    SAPbouiCOM.UserActions.Click("1");
                    // Disconnected before the copy, so nothing is connected to the file while it
                    // is copied.
                    first.Stop();
                    // The copy goes outside first's folder, because disposing first deletes that
                    // folder.
                    string copy = Path.Combine(Path.GetTempPath(), "callaza-upgraded-" + Guid.NewGuid().ToString("N") + ".db");
                    File.Copy(first.DbPath, copy);
                    upgraded = copy;
                }
                StartupFolder.Set(Folder);
            }
            // This start's company is disconnected before its file is overwritten; Connect then
            // opens the copy.
            Stop();
            File.Copy(upgraded, DbPath, true);
            Connect();
        }

        /// <summary>The user waits until the wizard's upgrade (the work thread its OK started) has finished.</summary>
        public static void WaitForUpgrade(CALLAZA.AB1A.CALLAZA_MainAddOn main)
        {
            object wizard = MainAddOn(main).CALLAZA_p_FormsCollection["CALLAZA_DBGENERX"];
            var work = (System.Threading.Thread)typeof(CALLAZA.AB1A.CALLAZA_DBGENERX).GetField("callaza_i_WorkThread", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(wizard);
            // After two minutes the assertion fails instead of the test hanging.
            Assert.True(work.Join(TimeSpan.FromMinutes(2)), "the upgrade did not finish");
        }

        public static CALLAZA.AB1A.CALLAZA_AddOn MainAddOn(CALLAZA.AB1A.CALLAZA_MainAddOn main)
        {
            return (CALLAZA.AB1A.CALLAZA_AddOn)typeof(CALLAZA.AB1A.CALLAZA_MainAddOn)
                .GetField("callaza_i_clsAddOn", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(main);
        }

        /// <summary>Runs SQL on the company (seeding data, reading results back): the program's once started, else the client's.</summary>
        public SAPbobsCOM.Recordset Exec(string sql)
        {
            // Before Start, Main is null, so the SQL runs on the client's DI company.
            var company = Main != null ? Main.CALLAZA_p_SboCompany : (SAPbobsCOM.Company)App.Company.GetDICompany();
            var rs = (SAPbobsCOM.Recordset)company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            rs.DoQuery(sql);
            return rs;
        }

        /// <summary>The first value of the first row (null: no row).</summary>
        public string Scalar(string sql)
        {
            var rs = Exec(sql);
            // Convert.ToString uses the current culture.
            return rs.RecordCount == 0 ? null : Convert.ToString(rs.Fields.Item(0).Value);
        }

        /// <summary>The values of the first row, blank-separated (null: no row).</summary>
        public string Row(string sql)
        {
            var rs = Exec(sql);
            return rs.RecordCount == 0 ? null : string.Join(" ", Enumerable.Range(0, rs.Fields.Count).Select(i => Convert.ToString(rs.Fields.Item(i).Value)));
        }

        /// <summary>The program ends (its company disconnected, SAP's client closed) and starts again on the same company.</summary>
        public CALLAZA.AB1A.CALLAZA_MainAddOn Restart()
        {
            Stop();
            Connect();
            return Start();
        }

        public void Stop()
        {
            // Main is null before Start.
            if (Main != null && Main.CALLAZA_p_SboCompany != null)
            {
                Main.CALLAZA_p_SboCompany.Disconnect();
            }
            SAPbouiCOM.SboGuiApi.Reset();
        }

        public void Dispose()
        {
            Stop();
            // An IOException on delete is ignored, and the folder is left behind.
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// The start reads its files under System.Windows.Forms.Application.StartupPath, the folder of the process's program.
    /// Under dotnet test that program is the SDK's test host, so the test points StartupPath at its own start folder.
    /// </summary>
    internal static class StartupFolder
    {
        private static string path;
        private static bool installed;

        public static void Set(string folder)
        {
            path = folder;
            // Harmony patches the getter only once per process; later calls only change the path
            // it returns.
            if (installed) return;
            installed = true;
            new Harmony("program.tests.startuppath").Patch(
                AccessTools.PropertyGetter(typeof(System.Windows.Forms.Application), "StartupPath"),
                prefix: new HarmonyMethod(typeof(StartupFolder).GetMethod(nameof(Prefix))));
        }

        /// <summary>
        /// Returning false skips the original getter, and __result becomes the value of
        /// StartupPath.
        /// </summary>
        public static bool Prefix(ref string __result)
        {
            __result = path;
            return false;
        }
    }
}
