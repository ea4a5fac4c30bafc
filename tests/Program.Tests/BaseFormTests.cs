/*
 * Tests of the Base form layer, each on a fresh TestAddOn. A test writes or copies a form's .srf,
 * and optionally its _ds.xml, into the add-on's MainForms/EN folder and has the add-on reload its
 * user forms. It then builds a CALLAZA_Form on that form name and opens it through Open. Finally
 * it drives the form with UserActions and checks the client form, the form's data sources and the
 * add-on's forms collection. The form files must be written and reloaded before the form is built,
 * because the form is loaded from them.
 */
using System;
using System.Data;
using System.IO;
using CALLAZA.Base.Form;
using SAPbouiCOM;
using Xunit;
using DataTable = System.Data.DataTable;

namespace Program.Tests
{
    /// <summary>The Base's form spine (CALLAZA_Form): forms loaded from their .srf and _ds.xml on a started Base add-on.</summary>
    [Collection("SAP client")]
    public class BaseFormTests
    {
        /// <summary>
        /// The two buttons take the uids "1" and "2", the client's OK and Cancel items, which
        /// RefusingForm and the bubble test rely on.
        /// </summary>
        const string Buttons =
            "<item uid=\"1\" type=\"4\" left=\"5\" top=\"60\" width=\"65\" height=\"19\"><specific caption=\"OK\"/></item>"
            + "<item uid=\"2\" type=\"4\" left=\"75\" top=\"60\" width=\"65\" height=\"19\"><specific caption=\"Cancel\"/></item>";

        /// <summary>Writes a form's .srf (and _ds.xml) into the add-on's forms folder.</summary>
        static void WriteForm(TestAddOn t, string name, string items, string ds)
        {
            // The form's uid, FormType and title all take the name, so a test can find the open
            // form in the forms collection by that name.
            t.Write("MainForms/EN/" + name + ".srf", "<Application><forms><action type=\"add\"><form uid=\"" + name + "\" FormType=\"" + name
                + "\" type=\"0\" title=\"" + name + "\" visible=\"0\" left=\"0\" top=\"0\" width=\"400\" height=\"200\"><items><action type=\"add\">"
                + items + "</action></items></form></action></forms></Application>");
            // With ds null no _ds.xml is written, and the form has no data sources; the bubble
            // test uses this.
            if (ds != null) t.Write("MainForms/EN/" + name + "_ds.xml", "<ds>" + ds + "</ds>");
            // The add-on reloads its user forms so that the files just written are used by the
            // next form built.
            t.AddOn.CALLAZA_m_HandleUserForms(true);
        }

        /// <summary>
        /// Creates the client form for the CALLAZA_Form and then ends its loading, in that order.
        /// It returns the same instance so a test can build and open a form in one expression.
        /// </summary>
        static T Open<T>(T form) where T : CALLAZA_Form
        {
            form.CALLAZA_m_AssignSboForm();
            form.CALLAZA_m_LoadingEnd();
            return form;
        }

        static string RepoFile(string relativePath)
        {
            // Walks up from the test binary's folder through each parent until the relative path
            // exists there, so the repository's own file is found at any build output depth;
            // FileNotFoundException once the root is passed.
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
                if (File.Exists(Path.Combine(dir.FullName, relativePath))) return Path.Combine(dir.FullName, relativePath);
            throw new FileNotFoundException(relativePath);
        }

        [Fact]
        public void LoadingForm_IsOpenInTheClientWithItsMessage()
        {
            using (var t = new TestAddOn())
            {
                // The repository's own loading form is used, so the test checks the .srf that
                // ships.
                t.Write("MainForms/EN/CALLAZA_LOAD.srf", File.ReadAllText(RepoFile("001_ValbeZa/Forms/CALLAZA_LOAD.srf")));
                t.AddOn.CALLAZA_m_HandleUserForms(true);
                // Message boxes counted before creation, to prove that creating the loading form
                // shows none.
                int shown = WinFormsMessageBoxes.Shown.Count;

                CALLAZA_LOAD load = t.AddOn.CALLAZA_m_CreateLoadingForm("Reading the bank statements ...", null);

                Assert.Equal(shown, WinFormsMessageBoxes.Shown.Count);
                // The client must show the form under its UID, and the forms collection must hold
                // the same CALLAZA_LOAD object under that UID.
                Form form = t.AddOn.CALLAZA_p_SboApplication.Forms.Item(load.CALLAZA_p_FormUID);
                Assert.True(form.Visible);
                Assert.Same(load, t.AddOn.CALLAZA_p_FormsCollection[form.UniqueID]);
                Assert.Equal("Reading the bank statements ...", ((StaticText)form.Items.Item("CALLAZA_SMSG").Specific).Caption);
            }
        }

        [Fact]
        public void Matrix_FilledFromDataTable_IsReadBackRowByRow()
        {
            using (var t = new TestAddOn())
            {
                WriteForm(t, "CALLAZA_TMTX",
                    "<item uid=\"CALLAZA_MTX\" type=\"127\" left=\"5\" top=\"5\" width=\"380\" height=\"100\"><specific><columns><action type=\"add\">"
                    + "<column uid=\"C_CODE\" type=\"16\" title=\"Code\" width=\"60\" editable=\"1\"/><column uid=\"C_NAME\" type=\"16\" title=\"Name\" width=\"200\" editable=\"1\"/>"
                    + "</action></columns></specific></item>",
                    "<item_mtx uid=\"CALLAZA_MTX\">"
                    + "<column uid=\"C_CODE\" alias=\"UDS_CODE\" datatype=\"dt_SHORT_TEXT\" size=\"10\" msgmandatory=\"\"/>"
                    + "<column uid=\"C_NAME\" alias=\"UDS_NAME\" datatype=\"dt_SHORT_TEXT\" size=\"50\" msgmandatory=\"\"/></item_mtx>");
                var form = Open(new CALLAZA_Form(t.AddOn, "CALLAZA_TMTX", null));
                // The table's columns are matched to matrix columns by UID or by data source
                // alias; both resolve, as the read-back shows.
                var data = new DataTable();
                data.Columns.Add("C_CODE");       // by column UID
                data.Columns.Add("UDS_NAME");     // by the column's data source alias
                data.Rows.Add("A", "Alpha");
                data.Rows.Add("B", "Bravo");

                CALLAZA_Matrix matrix = form.CALLAZA_p_Matrixes["CALLAZA_MTX"];
                matrix.CALLAZA_m_SetMatrixFromDataTable(data, false);
                // The read-back table names its columns by column UID, so the value written
                // through UDS_NAME comes back under C_NAME.
                DataTable back = matrix.CALLAZA_m_GetRecords();

                var sboMatrix = (Matrix)form.CALLAZA_p_SboForm.Items.Item("CALLAZA_MTX").Specific;
                Assert.Equal(2, sboMatrix.RowCount);
                // Matrix cells are numbered from 1, so client row 2 holds what DataTable row 1
                // holds.
                Assert.Equal("Bravo", ((EditText)sboMatrix.Columns.Item("C_NAME").Cells.Item(2).Specific).Value);
                Assert.Equal(2, back.Rows.Count);
                Assert.Equal("A", back.Rows[0]["C_CODE"]);
                Assert.Equal("Bravo", back.Rows[1]["C_NAME"]);
            }
        }

        [Fact]
        public void MandatoryItemLeftEmpty_FailsItsTest_FilledItIsSavedAndReadBack()
        {
            using (var t = new TestAddOn())
            {
                // The user table's field is the one the _ds.xml maps the item to,
                // @CALLAZA_TNAM.U_CALLAZA_NAME.
                t.CreateUserTable("CALLAZA_TNAM", "CALLAZA_NAME");
                WriteForm(t, "CALLAZA_TFRM", "<item uid=\"CALLAZA_ENAME\" type=\"16\" left=\"5\" top=\"5\" width=\"150\" height=\"14\"/>" + Buttons,
                    "<item uid=\"CALLAZA_ENAME\" alias=\"UDS_NAME\" datatype=\"dt_SHORT_TEXT\" size=\"30\" key=\"\" indexfk=\"\" msgmandatory=\"Enter the name.\">"
                    + "<mappitem table=\"@CALLAZA_TNAM\" field=\"U_CALLAZA_NAME\"/></item>");
                var form = Open(new CALLAZA_Form(t.AddOn, "CALLAZA_TFRM", null));
                CALLAZA_FormDataProcess process = form.CALLAZA_p_FormDataProcess;

                // With the item empty the test fails and the message is the item's msgmandatory
                // text.
                Assert.False(process.CALLAZA_m_TestMandatoryItems(out string message));
                Assert.Equal("Enter the name.", message);

                UserActions.Set("CALLAZA_ENAME", "Jana");
                Assert.True(process.CALLAZA_m_TestMandatoryItems(out message));
                // RecordEstablish gives the new record's code; RecordUpdate writes the items
                // mapped to that table under that code, which the direct query confirms.
                Assert.False(process.CALLAZA_m_RecordEstablish("CALLAZA_TNAM", out string code).CALLAZA_p_IsError);
                Assert.False(process.CALLAZA_m_RecordUpdate("CALLAZA_TNAM", code, form.CALLAZA_p_Items, null).CALLAZA_p_IsError);
                Assert.Equal("Jana", t.AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord("SELECT \"U_CALLAZA_NAME\" FROM \"@CALLAZA_TNAM\" WHERE \"Code\" = '" + code + "'"));

                // The item is cleared first, so the value read below can only come from the
                // record.
                form.CALLAZA_p_Items["CALLAZA_ENAME"].CALLAZA_p_ValueConverted = "";
                form.CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord("SELECT * FROM \"@CALLAZA_TNAM\"");
                Assert.Equal("Jana", form.CALLAZA_p_Items["CALLAZA_ENAME"].CALLAZA_p_Value);
            }
        }

        /// <summary>A form that refuses Cancel ("2") before SAP acts and counts the ITEM_PRESSED after-events.</summary>
        class RefusingForm : CALLAZA_Form
        {
            /// <summary>
            /// Counts the after-events of ITEM_PRESSED that reach the form.
            /// </summary>
            public int PressedAfter;

            public RefusingForm(CALLAZA.Base.AddOn.CALLAZA_AddOn addOn) : base(addOn, "CALLAZA_TFRM", null) { }

            protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
                // The base handler runs first; only Cancel is then refused, so OK still bubbles.
                if (pVal.ItemUID == "2") BubbleEvent = false;
            }

            protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
            {
                PressedAfter++;
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
            }
        }

        [Fact]
        public void BubbleEventFalseBeforeAction_StopsSapsActionAndTheAfterPass()
        {
            using (var t = new TestAddOn())
            {
                WriteForm(t, "CALLAZA_TFRM", Buttons, null);
                // Event handling is registered before the form opens, so the clicks below reach
                // it.
                t.AddOn.CALLAZA_m_RegistryEvents(false, false, true, false, false);
                var form = Open(new RefusingForm(t.AddOn));

                // The refused Cancel gets no after-event, and the form stays open.
                UserActions.Click("2");
                Assert.Equal(0, form.PressedAfter);
                Assert.True(t.AddOn.CALLAZA_p_FormsCollection.ContainsKey("CALLAZA_TFRM"));

                UserActions.Click("1");         // OK in OK mode: SAP closes the form after the after-event
                Assert.Equal(1, form.PressedAfter);
                Assert.False(t.AddOn.CALLAZA_p_FormsCollection.ContainsKey("CALLAZA_TFRM"));
                // No client error was recorded across both clicks.
                Assert.Null(UserActions.LastError);
            }
        }
    }
}
