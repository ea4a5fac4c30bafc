using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Program.Tests
{
    /// <summary>The banking segment KB started as CALLAZA.AB1A.CALLAZA_MainAddOn starts it, on the segment's data files of the build.</summary>
    [Collection("SAP client")]
    public class BankaFormsTests
    {
        // Menu entry (CALLAZA_KB_<item>) of each form the menu opens; the other forms are opened by their caller.
        static readonly string[][] MenuForms =
        {
            new[] { "FVPLN", "CALLAZA_FVPLN" }, new[] { "FVPZP", "CALLAZA_FVPZP" }, new[] { "FVPPLN", "CALLAZA_FVPPLN" },
            new[] { "PYM", "CALLAZA_FZCIS" }, new[] { "FVPOKL", "CALLAZA_FVPOKL" }, new[] { "PoklKniha", "CALLAZA_FTLAC" },
            new[] { "FDZAP", "CALLAZA_FDZAP" }, new[] { "FDFAKT", "CALLAZA_FDFAKT" }, new[] { "PrecMan", "CALLAZA_FDPREC" },
            new[] { "FDNAS", "CALLAZA_FDNAS" },
        };
        /// <summary>
        /// Each pair is the form to create and the key in forms of its parent; an empty key gives
        /// the business object as parent. A parent must be opened earlier than its child, by the
        /// menu, by Press or by an earlier pair (CALLAZA_FDPLN before CALLAZA_FDSRTT). Hashtable
        /// gives null for a key that was never stored, so a child of a failed form is created with
        /// a null parent.
        /// </summary>
        static readonly string[][] CalledForms =
        {
            new[] { "CALLAZA_FDPLN", "CALLAZA_FVPLN" }, new[] { "CALLAZA_FZPP", "CALLAZA_FVPLN" }, new[] { "CALLAZA_FZCB", "CALLAZA_FVPLN" },
            new[] { "CALLAZA_FZPOB", "CALLAZA_FVPLN" }, new[] { "CALLAZA_FDSRTT", "CALLAZA_FDPLN" }, new[] { "CALLAZA_FDGET", "CALLAZA_SAPFORM" },
            new[] { "CALLAZA_FD996", "CALLAZA_FDPLN" }, new[] { "CALLAZA_FDPPLN", "CALLAZA_FZPPLN" }, new[] { "CALLAZA_FDPPL", "CALLAZA_FVPPL" },
            new[] { "CALLAZA_FDPZP", "CALLAZA_FVPZP" }, new[] { "CALLAZA_FDSPPL", "CALLAZA_SAPFORM" }, new[] { "CALLAZA_FDCIS", "CALLAZA_FZCIS" },
            new[] { "CALLAZA_FDPOKL", "CALLAZA_FVPOKL" }, new[] { "CALLAZA_FVFAKT", "CALLAZA_FDFAKT" },
            new[] { "CALLAZA_FDCENS", "CALLAZA_SAPFORM" }, new[] { "CALLAZA_FDBGND", "" },
        };

        /// <summary>Starts the segment KB as CALLAZA.AB1A.CALLAZA_MainAddOn does, on the segment's data files of the build.</summary>
        public static CALLAZA.BANKA.CALLAZA_AddOn StartBanka(TestAddOn main)
        {
            // The segment is given the add-on folder's BANKA copy of the build's data files
            // (passed again below), and files already there are overwritten.
            CopyFolder(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BANKA"), Path.Combine(main.Folder, "BANKA"));
            // The segment is upgraded and activated (its row in the segments version table, as the upgrade wizard writes it).
            main.CreateUserTable("CALLAZA_XXSEGM", "CALLAZA_SEGM", "CALLAZA_SGCODE", "CALLAZA_VSG", "CALLAZA_VDB", "CALLAZA_VSP", "CALLAZA_VOB", "CALLAZA_VCL", "CALLAZA_CLC", "CALLAZA_SGACT");
            var version = (SAPbobsCOM.Recordset)main.Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            // Every version column carries the same version and the segment is active; CALLAZA_VDB
            // and CALLAZA_CLC are created but left empty.
            version.DoQuery("INSERT INTO \"@CALLAZA_XXSEGM\" (\"Code\", \"Name\", \"U_CALLAZA_SEGM\", \"U_CALLAZA_SGCODE\", \"U_CALLAZA_VSG\", \"U_CALLAZA_VSP\", \"U_CALLAZA_VOB\", \"U_CALLAZA_VCL\", \"U_CALLAZA_SGACT\") "
                + "VALUES ('1', '1', '1', 'KB', '9.1.4.670', '9.1.4.670', '9.1.4.670', '9.1.4.670', 'Y')");
            // These are set before the segment add-on is constructed, since its constructor is
            // handed this main add-on object.
            var mainAddOn = main.AddOn.CALLAZA_p_MainAddOn;
            mainAddOn.CALLAZA_p_CLCReq = "SK";
            mainAddOn.CALLAZA_p_Action = "CONTINUE";
            return new CALLAZA.BANKA.CALLAZA_AddOn("A", mainAddOn, "BANKA", "B", "A", Path.Combine(main.Folder, "BANKA"), "Forms", "Menu",
                "CodeList", "Help", "Messages", "Reports", "Rpt", "Schema", "SqlSource", "Images", "Templates", "WELRILIO_", "KB", 1);
        }

        [Fact]
        public void MenuOffersModulesUnderDemoAndEveryFormOfTheLoaderOpens()
        {
            using (var main = new TestAddOn())
            {
                main.CreateUserTable("WELRILIO_BABO1", "WELRILIO_Series", "WELRILIO_Status", "WELRILIO_DocCur", "WELRILIO_PayMeth", "WELRILIO_Grouped");
                main.CreateUserTable("CALLAZA_XXSORT", "CALLAZA_ADNC", "CALLAZA_SGMC", "CALLAZA_USER", "CALLAZA_FORM", "CALLAZA_SNAM", "CALLAZA_COLC", "CALLAZA_COLT", "CALLAZA_DFLT");
                // The segment's settings row (read once by the business object when the segment starts).
                main.CreateUserTable("WELRILIO_BNAS", "WELRILIO_PD", "WELRILIO_DP", "WELRILIO_JE", "WELRILIO_JEX", "WELRILIO_PNAK", "WELRILIO_ZDS", "WELRILIO_PZD", "WELRILIO_FHIV", "WELRILIO_FDAT", "WELRILIO_FSO", "WELRILIO_FPPAC", "WELRILIO_FOPAC", "WELRILIO_FPPR", "WELRILIO_FOPR", "WELRILIO_JTZ", "WELRILIO_IMPDP", "KELAR_FPM", "KELAR_FOZD");
                // The row must exist before StartBanka below, as it is read only once when the
                // segment starts. The same recordset is reused later for the BABO1 rows.
                var settings = (SAPbobsCOM.Recordset)main.Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
                settings.DoQuery("INSERT INTO \"@WELRILIO_BNAS\" (\"Code\", \"Name\") VALUES ('1', '1')");
                main.CreateUserTable("WELRILIO_BPYM", "WELRILIO_DIR", "WELRILIO_CT", "WELRILIO_BC", "WELRILIO_FD", "WELRILIO_CALLAZA");
                main.CreateUserTable("WELRILIO_BVV", "CALLAZA_FORM", "CALLAZA_ITEM", "CALLAZA_COL", "CALLAZA_VAL", "CALLAZA_DSC");
                main.CreateUserTable("WELRILIO_BCISPOKL", "WELRILIO_UCT");
                var banka = StartBanka(main);
                var menus = ((SAPbouiCOM.Application)banka.CALLAZA_p_SboApplication).Menus;

                // No licence: the demo limits are in force; the menu offers the modules of the segment's module list that allow
                // demo use (payment orders, cash desk, ...), not the others (received and provided payments).
                Assert.True(CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo);
                Assert.True(menus.Exists("CALLAZA_KB_FDNAS") && menus.Exists("CALLAZA_KB_FVPLN") && menus.Exists("CALLAZA_KB_FVPOKL"));
                Assert.False(menus.Exists("CALLAZA_KB_FVPPL"));

                // Failures are collected and asserted once at the end, so a single run reports
                // every form that does not open or logs an error.
                var failures = new List<string>();
                var forms = new Hashtable();
                Action<string, Func<CALLAZA.Base.Form.CALLAZA_Form>> open = (name, create) =>
                {
                    // The counts taken before the form is created limit the inspected lines to
                    // those this opening produced.
                    int logFrom = SAPbouiCOM.UserActions.Log.Count, shownFrom = WinFormsMessageBoxes.Shown.Count;
                    var form = create();
                    // A form that is not stored here leaves its children in CalledForms with a
                    // null parent.
                    if (form == null || form.GetType().Name != name || form.CALLAZA_p_SboForm == null)
                    {
                        failures.Add(name + " does not open");
                        return;
                    }
                    // Stored under its class name, the key that CalledForms uses for a parent.
                    forms[name] = form;
                    // What the forms' data files must satisfy: the items and matrices the code looks up, the form files,
                    // their data sources, the SqlSource statements and the messages it reads.
                    failures.AddRange(WinFormsMessageBoxes.Shown.Skip(shownFrom).Concat(SAPbouiCOM.UserActions.Log.Skip(logFrom))
                        .Where(l => !l.Contains("CheckDemo ::"))
                        .Where(l => l.Contains("} !") || l.Contains("] !") || l.Contains("Could not find") || l.Contains("FormDSGenerator")
                            || l.Contains("Index was outside") || l.Contains("not found !") || l.Contains("is not valid")
                            || l.Contains("Invalid column") || l.Contains("Invalid item") || l.Contains("does not exist"))
                        .Select(l => name + ": " + l));
                };

                // The existing instance is reused when the segment already holds one; otherwise
                // one is created. It is the parent of several called forms.
                forms["CALLAZA_SAPFORM"] = banka.CALLAZA_p_FormsCollection.Values.OfType<CALLAZA.BANKA.CALLAZA_SAPFORM>().FirstOrDefault()
                    ?? banka.CALLAZA_m_CreateForm("CALLAZA_SAPFORM", banka);
                Assert.IsType<CALLAZA.BANKA.CALLAZA_SAPFORM>(forms["CALLAZA_SAPFORM"]);
                foreach (string[] entry in MenuForms)
                {
                    open(entry[1], () =>
                    {
                        // LastOrDefault takes the newest instance if the type was opened before.
                        SAPbouiCOM.UserActions.Menu("CALLAZA_KB_" + entry[0]);
                        return banka.CALLAZA_p_FormsCollection.Values.OfType<CALLAZA.Base.Form.CALLAZA_Form>().LastOrDefault(f => f.GetType().Name == entry[1]);
                    });
                }
                // Behind the menu's gate: the form of a module without demo use.
                open("CALLAZA_FVPPL", () => banka.CALLAZA_m_CreateForm("CALLAZA_FVPPL", banka.CALLAZA_p_Menu));
                // Forms opened by a button of their caller.
                open("CALLAZA_FZPPLN", () => Press(banka, (CALLAZA.Base.Form.CALLAZA_Form)forms["CALLAZA_FVPPLN"], "CALLAZA_ESER", "1", "3"));
                // No value is typed here; only the button is pressed.
                open("CALLAZA_FINDR", () => Press(banka, (CALLAZA.Base.Form.CALLAZA_Form)forms["CALLAZA_FDFAKT"], null, null, "CALLAZA_BFINDR"));
                // SAP form 505 hands its payment method to the bank file settings.
                var sapForm = (CALLAZA.BANKA.CALLAZA_SAPFORM)forms["CALLAZA_SAPFORM"];
                // The keys are set before the forms with CALLAZA_SAPFORM as parent are created
                // below.
                sapForm.CALLAZA_p_FormParamsPLPR["PayMethCod"] = "";
                sapForm.CALLAZA_p_FormParamsPLPR["BankCode"] = "";
                sapForm.CALLAZA_p_FormParamsPLPR["BankName"] = "";
                foreach (string[] called in CalledForms)
                {
                    // An empty parent key means the business object is the parent.
                    object parent = called[1] == "" ? (object)banka.CALLAZA_p_Bussiness : forms[called[1]];
                    open(called[0], () => banka.CALLAZA_m_CreateForm(called[0], parent));
                }

                Assert.True(failures.Count == 0, string.Join(Environment.NewLine, failures));
                // 1 CALLAZA_SAPFORM + 10 menu forms + 3 opened directly or by a button + 16 called
                // forms = 30. Keys are class names, so a form opened twice would count once.
                Assert.Equal(30, forms.Count);

                // A demo-limited job refuses once the company holds its limit of records: payment orders (batches of BABO1), 10.
                string demoMessage;
                // The check passes while 0 to 9 rows are held; after the tenth insert it must
                // refuse.
                for (int series = 1; series <= 10; series++)
                {
                    Assert.True(CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_m_CheckDemo(forms["CALLAZA_FDPLN"], banka.CALLAZA_p_Bussiness, out demoMessage));
                    // Series is inserted as a number, Code and Name as text.
                    settings.DoQuery("INSERT INTO \"@WELRILIO_BABO1\" (\"Code\", \"Name\", \"U_WELRILIO_Series\") VALUES ('" + series + "', '" + series + "', " + series + ")");
                }
                Assert.False(CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_m_CheckDemo(forms["CALLAZA_FDPLN"], banka.CALLAZA_p_Bussiness, out demoMessage));
                Assert.Equal("Demo version: the company may hold at most 10 payment orders.", demoMessage);
            }
        }

        /// <summary>Types a value into an item of the caller's form and presses its button; gives the form that opened.</summary>
        static CALLAZA.Base.Form.CALLAZA_Form Press(CALLAZA.BANKA.CALLAZA_AddOn banka, CALLAZA.Base.Form.CALLAZA_Form caller, string item, string value, string button)
        {
            // The count before the click lets the search below accept a form only if the
            // collection grew.
            int count = banka.CALLAZA_p_FormsCollection.Count;
            // The caller becomes the active form, so Set and Click act on its items.
            SAPbouiCOM.UserActions.Form(caller.CALLAZA_p_FormUID);
            if (item != null) SAPbouiCOM.UserActions.Set(item, value);
            SAPbouiCOM.UserActions.Click(button);
            // Returns null if no new form has the caller as parent; open then reports it as not
            // opening.
            return banka.CALLAZA_p_FormsCollection.Values.OfType<CALLAZA.Base.Form.CALLAZA_Form>().FirstOrDefault(f => !ReferenceEquals(f, caller)
                && banka.CALLAZA_p_FormsCollection.Count > count && ReferenceEquals(f.CALLAZA_p_ParentObject, caller));
        }

        static void CopyFolder(string from, string to)
        {
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                // Keeps the path relative to the source: "X\BANKA\Forms\a.srf" under from
                // "X\BANKA" gives "Forms\a.srf". This assumes from has no trailing separator.
                string target = Path.Combine(to, file.Substring(from.Length + 1));
                // Subfolders are created before copying, since File.Copy does not create them.
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }
    }
}
