using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using SAPbouiCOM;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The upgrade wizard CALLAZA_DBGENERX, which the start opens on a company not yet upgraded: the user ticks the segments,
    /// presses OK and the wizard creates every add-on's structures, writes the versions and a log.
    /// </summary>
    [Collection("SAP client")]
    public class UpgradeTests : IDisposable
    {
        private readonly ProgramStart start = new ProgramStart();

        [Fact]
        public void TheWizardUpgradesAFreshCompanyAndTheNextStartOpensNoWizard()
        {
            var main = start.Start();
            int log = UserActions.Log.Count;

            // All four segments are ticked, so every add-on's structures are checked below.
            for (int i = 1; i <= 4; i++)
            {
                UserActions.Set("CALLAZA_OS" + i + "A", "Y");
            }
            UserActions.Click("1");
            ProgramStart.WaitForUpgrade(main);

            Assert.Contains("[msgbox] " + Message("CALLAZA_m_AktualizaciaFirmy_01"), UserActions.Log.Skip(log));
            // every user table and field of every add-on's structure data
            var addOns = new List<CALLAZA.Base.AddOn.CALLAZA_AddOn> { ProgramStart.MainAddOn(main) };
            addOns.AddRange(main.CALLAZA_p_Segments.Values.Select(s => s[0].CALLAZA_p_Class));
            var missing = new List<string>();
            // Add-ons without structure data are skipped.
            foreach (var addOn in addOns.Where(a => a.CALLAZA_p_CompanyDataset != null))
            {
                foreach (DataRow table in addOn.CALLAZA_p_CompanyDataset.Tables["Table"].Rows)
                {
                    string name = table["Name"].ToString();
                    // Only CALLAZA_ and WELRILIO_ tables are user tables (OUTB). Others, such as
                    // OQCN, are SAP tables that only receive fields.
                    bool udt = name.StartsWith("CALLAZA_") || name.StartsWith("WELRILIO_");
                    if (udt && start.Scalar("SELECT COUNT(*) FROM OUTB WHERE TableName='" + name + "'") != "1") missing.Add(name);
                    foreach (DataRow column in table.GetChildRows("Table_Column"))
                    {
                        // CUFD lists fields of user tables under "@" + name and fields of SAP
                        // tables under the plain name.
                        if (start.Scalar("SELECT COUNT(*) FROM CUFD WHERE TableID='" + (udt ? "@" : "") + name + "' AND AliasID='" + column["Name"] + "'") != "1")
                            missing.Add(name + ".U_" + column["Name"]);
                    }
                }
            }
            Assert.Empty(missing);
            Assert.Equal("AB 8.80.05.02 8.80.05.02 8.80.05.02 8.80.05.02 SK",
                start.Row("SELECT U_CALLAZA_ACODE, U_CALLAZA_VAD, U_CALLAZA_VDB, U_CALLAZA_VSP, U_CALLAZA_VOB, U_CALLAZA_CLC FROM [@CALLAZA_XXVER]"));
            foreach (var segment in main.CALLAZA_p_Segments.Values.Select(s => s[0].CALLAZA_p_Class))
            {
                Assert.Equal(segment.CALLAZA_p_AddOnVersion, start.Scalar("SELECT U_CALLAZA_VSG FROM [@CALLAZA_XXSEGM] WHERE U_CALLAZA_SGCODE='" + segment.CALLAZA_p_AddOnCode + "'"));
            }
            // Single: one upgrade makes exactly one log file.
            string text = File.ReadAllText(Directory.GetFiles(Path.Combine(start.Folder, "MainReports"), "DBGENERX_*.log").Single());
            string created = Message("CALLAZA_DBGENERX_02");
            foreach (string line in new[] { "CALLAZA_XXVER", "CALLAZA_ABNAS", "CALLAZA_XXVER.U_CALLAZA_VAD", "OQCN.U_CALLAZA_CODE", "sp_CALLAZA_AB_BatchActionsX" })
            {
                // Each entry is its name, blanks, dots, then the "created" text. "\r?" allows CRLF
                // line ends.
                Assert.Matches(new Regex("^" + Regex.Escape(line) + @"\s+\.+ " + Regex.Escape(created) + "\r?$", RegexOptions.Multiline), text);
            }
            Assert.Contains(Message("CALLAZA_m_AktualizaciaFirmy_01"), text);
            UserActions.Click("2");

            // the next start finds the company upgraded: no wizard, the upgrade wizard's menu entry is removed
            log = UserActions.Log.Count;
            main = start.Restart();

            Assert.False(main.CALLAZA_p_UpgradeNotCompleted);
            Assert.DoesNotContain(UserActions.Log.Skip(log), l => l.Contains("CALLAZA_DBGENERX"));
            Assert.True(start.App.Menus.Exists("CALLAZA_AB_AddOnA"));
            Assert.False(start.App.Menus.Exists("CALLAZA_AB_UpgradeN"));

            // BANKA activated in the segments form: every entry of its menu opens its form on the structures the wizard made
            UserActions.Menu("CALLAZA_AB_Segmenty");
            UserActions.Click("CALLAZA_OS4A");
            UserActions.Click("1");
            // Declared null first so the lambda can call itself for pop-up submenus.
            Func<Menus, IEnumerable<MenuItem>> entries = null;
            entries = menus => menus.Cast<MenuItem>().SelectMany(m => m.Type == BoMenuType.mt_POPUP ? entries(m.SubMenus) : new[] { m });
            string[] banka = entries(start.App.Menus.Item("CALLAZA_KB_BANKA").SubMenus).Select(m => m.UID).ToArray();
            log = UserActions.Log.Count;
            int shown = WinFormsMessageBoxes.Shown.Count;
            foreach (string entry in banka) UserActions.Menu(entry);
            // Twelve leaf entries, and each one opens its own form.
            Assert.Equal(12, banka.Length);
            Assert.Equal(12, UserActions.Log.Skip(log).Count(l => l.StartsWith("[form] opened CALLAZA_")));
            // Neither the client's log nor WinForms shows an error or a message box.
            Assert.Empty(UserActions.Log.Skip(log).Where(l => l.StartsWith("[error]") || l.StartsWith("[msgbox]")).Concat(WinFormsMessageBoxes.Shown.Skip(shown)));

            // BANKA's settings: the user sets the output folder and ticks a choice, OK saves them into the settings row
            // and the segment's business reads them back
            string output = Path.Combine(start.Folder, "Output");
            UserActions.Form("CALLAZA_FDNAS");
            UserActions.Set("CALLAZA_EOUT", output);
            UserActions.Click("CALLAZA_HJTZ");
            UserActions.Click("1");
            // The tick box is stored as "Y".
            Assert.Equal(output + " Y", start.Row("SELECT U_CALLAZA_OUT, U_WELRILIO_JTZ FROM [@WELRILIO_BNAS]"));
            var settings = ((CALLAZA.BANKA.CALLAZA_AddOn)main.CALLAZA_p_Segments["KB"][0].CALLAZA_p_Class).CALLAZA_p_Bussiness.p_Nastavenia;
            Assert.Equal(output + " Y", settings["U_CALLAZA_OUT"] + " " + settings["U_WELRILIO_JTZ"]);

            // a netting agreement of an internal reconciliation, entered and saved with OK, lands in its UDO's table
            // numbered by the document's series, and the form shows it
            var rs = (SAPbobsCOM.Recordset)main.CALLAZA_p_SboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            rs.DoQuery("INSERT INTO OCRD (CardCode, CardName) VALUES ('C1', 'Customer One')");
            rs.DoQuery("INSERT INTO OITR (ReconNum, ReconDate, Canceled) VALUES (1, '2026-01-10', 'N')");
            rs.DoQuery("INSERT INTO ITR1 (ReconNum, LineSeq, ShortName) VALUES (1, 0, 'C1')");
            UserActions.Form("CALLAZA_FDZAP");
            UserActions.Set("CALLAZA_ENUMO", "1");
            UserActions.Click("1");
            Assert.Equal("1 1 C1 Customer One 1", start.Row("SELECT DocEntry, DocNum, U_CardCode, U_CardName, U_NumOsdh FROM [@WELRILIO_BZAPOCTY]"));
            // After the first document of the series, NextNumber is 2.
            Assert.Equal("2", start.Scalar("SELECT NextNumber FROM NNM1 WHERE ObjectCode='WELRILIO_BZAPOCTY'"));
            Assert.Equal(BoFormMode.fm_OK_MODE, start.App.Forms.Item("CALLAZA_FDZAP").Mode);
        }

        [Fact]
        public void WhenATableCannotBeCreatedTheWizardReportsTheDIErrorAndWritesNoVersion()
        {
            // a table of that name is in the database already, but not as SAP's user table
            var company = new SAPbobsCOM.Company();
            company.SetSboLoginContext(start.DbPath);
            Assert.Equal(0, company.Connect());
            ((SAPbobsCOM.Recordset)company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset)).DoQuery("CREATE TABLE \"@CALLAZA_ABNAS\" (Code nvarchar(50))");
            company.Disconnect();
            var main = start.Start();
            int log = UserActions.Log.Count;

            // OK without ticking any segment.
            UserActions.Click("1");
            ProgramStart.WaitForUpgrade(main);

            Assert.Contains(UserActions.Log.Skip(log), l => l.StartsWith("[msgbox] " + Message("CALLAZA_m_AktualizaciaFirmy_02")) && l.Contains("DBGENERX_"));
            string text = File.ReadAllText(Directory.GetFiles(Path.Combine(start.Folder, "MainReports"), "DBGENERX_*.log").Single());
            Assert.Matches(@"CALLAZA_ABNAS\s+\.+ " + Regex.Escape(Message("CALLAZA_DBGENERX_04")), text);
            Assert.Contains("CreateUserTables :: ErrorCode=-2035 Description=This entry already exists", text);
            // After the failure, no version row is written, and the company stays not upgraded.
            Assert.Equal("0", start.Scalar("SELECT COUNT(*) FROM [@CALLAZA_XXVER]"));
            Assert.True(main.CALLAZA_p_UpgradeNotCompleted);
        }

        /// <summary>The wizard's message in the UI language (the start read the messages).</summary>
        private static string Message(string key)
        {
            return CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm("AB", "CALLAZA_DBGENERX", key);
        }

        public void Dispose()
        {
            start.Dispose();
        }
    }
}
