/*
 * Exercises add-on jobs that run through SAP's client: a module ticked in the modules dialog,
 * folders picked in folder dialogs, the localization question at start, menus reloaded on a
 * language change, and netting agreements found and browsed. Each test starts the add-on itself,
 * with StartUpgraded, or with Upgraded and Start when the start is what is being checked. Answers
 * and dialog results are queued in UserActions before the step that asks for them. Results are
 * read from the forms, from the UserActions log and from the stored rows.
 */
using System.IO;
using System.Linq;
using SAPbouiCOM;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The jobs that rest on what SAP's client does for the add-on: a module activated in the segment's modules dialog, a folder
    /// picked in the add-on's folder dialog, the localization question of the start, the language change, and a user-defined
    /// document found again and browsed.
    /// </summary>
    [Collection("SAP client")]
    public class ClientJobsTests : System.IDisposable
    {
        /// <summary>
        /// A new instance is made per test, so each test starts its own add-on and Dispose ends it.
        /// </summary>
        private readonly ProgramStart start = new ProgramStart();

        [Fact]
        public void AModuleTickedInTheModulesDialogIsStoredByTheWizardAndShownAtTheNextStart()
        {
            start.StartUpgraded();

            UserActions.Menu("CALLAZA_AB_Moduly");
            UserActions.Click("CALLAZA_BS4A");
            // Row 5 of the modules matrix is PLPR. Ticking its enable cell and pressing OK puts
            // the wizard form CALLAZA_DBGENERX into update mode, and the wizard's own OK then
            // stores the module.
            UserActions.Click("CALLAZA_MMOD", 5, "CALLAZA_ENBL");
            UserActions.Click("1");
            Assert.Equal(BoFormMode.fm_UPDATE_MODE, start.App.Forms.Item("CALLAZA_DBGENERX").Mode);
            UserActions.Click("1");

            Assert.Equal("PLPR  Y", start.Row("SELECT U_CALLAZA_CODE, COALESCE(U_CALLAZA_SCODE, ''), U_CALLAZA_ENBL FROM [@WELRILIO_BMODUL] WHERE U_CALLAZA_ENBL = 'Y'"));
            // After the restart the dialog is read back through Show. Its lines are prefixed and
            // stripped of '\r' here so they compare with the expected row.
            start.Restart();
            UserActions.Menu("CALLAZA_AB_Moduly");
            UserActions.Click("CALLAZA_BS4A");
            Assert.Contains("[show]   row 5: 5 | PLPR |  | N | Y", UserActions.Show().Split('\n').Select(l => "[show] " + l.TrimEnd('\r')));
        }

        [Fact]
        public void TheFoldersPickedInTheFolderDialogsAreSavedAndTheDemoShowsTheTabsOfItsModules()
        {
            start.StartUpgraded();
            string folder = Path.Combine(start.Folder, "Out"), imports = Path.Combine(start.Folder, "Statements");

            UserActions.Menu("CALLAZA_KB_FDNAS");
            // Dialog queues the folder before the button that opens the folder dialog. The second
            // BIMPDP click has nothing queued, so its dialog is cancelled and the first imports
            // folder stays.
            UserActions.Dialog(folder);
            UserActions.Click("CALLAZA_BOUT");
            UserActions.Wait();
            UserActions.Click("CALLAZA_FIMPD");
            UserActions.Dialog(imports);
            UserActions.Click("CALLAZA_BIMPDP");
            UserActions.Wait();
            UserActions.Click("CALLAZA_BIMPDP");
            UserActions.Wait();
            Assert.Equal("[dialog] FolderBrowserDialog cancelled", UserActions.Log.Last());
            UserActions.Click("1");

            Assert.Equal(folder + " " + imports, start.Row("SELECT U_CALLAZA_OUT, U_WELRILIO_IMPDP FROM [@WELRILIO_BNAS]"));
            UserActions.Menu("1286");
            UserActions.Menu("CALLAZA_KB_FDNAS");
            var form = start.App.Forms.ActiveForm;
            Assert.Equal(folder + " " + imports, ((EditText)form.Items.Item("CALLAZA_EOUT").Specific).Value + " " + ((EditText)form.Items.Item("CALLAZA_EIMPDP").Specific).Value);
            // the demo shows the tabs of its modules, not Cash Sale (HOTP)
            var tabs = new[] { "CALLAZA_FPLPR", "CALLAZA_FIMPD", "CALLAZA_FHOTP", "CALLAZA_FZAP", "CALLAZA_FPREC", "CALLAZA_FFAKT" };
            Assert.Equal("CALLAZA_FPLPR CALLAZA_FIMPD CALLAZA_FZAP CALLAZA_FPREC CALLAZA_FFAKT", string.Join(" ", tabs.Where(t => form.Items.Item(t).Visible)));
        }

        [Fact]
        public void TheStartAsksForTheLocalizationOfAForeignCompanyAndRefusesWhenTheUserCancels()
        {
            // Upgraded prepares the company without starting the add-on, so the foreign
            // localization DE and the queued third answer are already in place when Start runs.
            start.Upgraded();
            start.Exec("UPDATE OADM SET LawsSet = 'DE'");
            UserActions.Answer(3);

            var main = start.Start();

            // The start ends with EXIT, and none of the add-on's menus are added.
            Assert.Equal("EXIT", main.CALLAZA_p_Action);
            Assert.Contains(UserActions.Log, l => l.StartsWith("[msgbox] Choose the localization of the add-on AB1A"));
            Assert.Contains("[msgbox] The add-on AB1A cannot run in this company.", UserActions.Log);
            Assert.False(start.App.Menus.Exists("CALLAZA_KB_BANKA"));
        }

        [Fact]
        public void OnALanguageChangeTheAddOnsReloadTheirMenus()
        {
            start.StartUpgraded();
            // Only log lines after this count belong to the language change.
            int log = UserActions.Log.Count;

            UserActions.Language((int)BoLanguages.ln_English_Gb);

            var lines = UserActions.Log.Skip(log).ToList();
            Assert.Contains("[menu] removed CALLAZA_KB_FVPLN", lines);
            Assert.Contains(lines, l => l.StartsWith("[menu] added CALLAZA_KB_FVPLN"));
            // The menus are removed and added again without any error or message box, and the
            // reloaded menu still opens its form.
            Assert.DoesNotContain(lines, l => l.StartsWith("[error]") || l.StartsWith("[msgbox]"));
            UserActions.Menu("CALLAZA_KB_FVPLN");
            Assert.Equal("CALLAZA_FVPLN", start.App.Forms.ActiveForm.UniqueID);
        }

        [Fact]
        public void NettingAgreementsSavedWithOkAreFoundAgainAndBrowsed()
        {
            start.StartUpgraded();
            // These rows create two reconciliations, 1 for customer C1 and 2 for C2, each with one
            // line naming its partner.
            foreach (var p in new[] { new[] { "1", "C1" }, new[] { "2", "C2" } })
            {
                start.Exec("INSERT INTO OCRD (CardCode, CardName) VALUES ('" + p[1] + "', 'Customer " + p[1] + "')");
                start.Exec("INSERT INTO OITR (ReconNum, ReconDate, Canceled) VALUES (" + p[0] + ", '2026-01-10 00:00:00', 'N')");
                start.Exec("INSERT INTO ITR1 (ReconNum, LineSeq, ShortName) VALUES (" + p[0] + ", 0, '" + p[1] + "')");
            }
            UserActions.Menu("CALLAZA_KB_FDZAP");
            // Agreement 1 is saved on reconciliation 1. Menu 1282 then puts the form into add mode
            // for agreement 2 on reconciliation 2.
            UserActions.Set("CALLAZA_ENUMO", "1");
            UserActions.Click("1");
            UserActions.Menu("1282");
            UserActions.Set("CALLAZA_ENUMO", "2");
            UserActions.Click("1");
            var form = start.App.Forms.Item("CALLAZA_FDZAP");
            System.Func<string> partner = () => ((EditText)form.Items.Item("CALLAZA_ECC").Specific).Value;

            // Finding document 1 shows C1, the partner of its reconciliation's line. The moves
            // that follow stop at the last agreement and at the first one.
            UserActions.Menu("1281");
            UserActions.Set("CALLAZA_EDN", "1");
            UserActions.Click("1");
            Assert.Equal("C1", partner());
            Assert.Equal(BoFormMode.fm_OK_MODE, form.Mode);
            UserActions.Menu("1288");
            Assert.Equal("C2", partner());
            UserActions.Menu("1288");
            Assert.Equal("C2", partner());
            UserActions.Menu("1290");
            Assert.Equal("C1", partner());
            UserActions.Menu("1291");
            Assert.Equal("C2", partner());

            UserActions.Menu("1281");
            UserActions.Set("CALLAZA_EDN", "7");
            UserActions.Click("1");
            // A number with no agreement leaves the form in find mode and logs a status message.
            Assert.Equal("[status] No matching records found (ODBC -2028)", UserActions.Log.Last());
            Assert.Equal(BoFormMode.fm_FIND_MODE, form.Mode);
        }

        public void Dispose()
        {
            start.Dispose();
        }
    }
}
