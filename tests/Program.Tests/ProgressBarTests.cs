/*
 * Builds a one-item form from an XML batch action, wraps its edit text in the progress bar and
 * checks the text drawn after each refresh. The text is a run of '|' characters whose length
 * follows the current value against the maximum, and the three checks pin the scale: a full bar is
 * twenty characters.
 */
using CALLAZA.Base.ProgressBar;
using SAPbouiCOM;
using Xunit;

namespace Program.Tests
{
    public class ProgressBarTests
    {
        [Fact]
        public void BarGrowsInTheEditTextAsTheValueGrows()
        {
            using (var db = new TestCompany())
            {
                SboGuiApi.Reset();
                var api = new SboGuiApiClass();
                api.Connect(db.DbPath);
                Application app = api.GetApplication(-1);
                string srf = "<Application><forms><action type=\"add\"><form uid=\"CALLAZA_PBT\" FormType=\"CALLAZA_PBT\" type=\"0\" title=\"Progress\" visible=\"1\" left=\"0\" top=\"0\" width=\"200\" height=\"100\">"
                    + "<items><action type=\"add\"><item uid=\"CALLAZA_PB\" type=\"16\" left=\"5\" top=\"5\" width=\"80\" height=\"14\"><specific/></item></action></items>"
                    + "</form></action></forms></Application>";
                app.LoadBatchActions(ref srf);
                Form form = app.Forms.Item("CALLAZA_PBT");
                var edit = (EditText)form.Items.Item("CALLAZA_PB").Specific;

                var bar = new CALLAZA_ProgressBar(form, "CALLAZA_PB");
                bar.CALLAZA_p_ProgressMaxValue = 10;
                bar.CALLAZA_p_ProgressCurrentValue = 5;
                bar.CALLAZA_m_Refresh();
                // Five of ten draws ten characters, half of the twenty that a full bar has.
                Assert.Equal(new string('|', 10), edit.String);

                bar.CALLAZA_p_ProgressCurrentValue = 10;
                bar.CALLAZA_m_Refresh();
                Assert.Equal(new string('|', 20), edit.String);

                bar.CALLAZA_m_Restore();
                bar.CALLAZA_p_ProgressMaxValue = 10;
                bar.CALLAZA_p_ProgressCurrentValue = 1;
                bar.CALLAZA_m_Refresh();
                // After the restore, one of ten draws two characters, a tenth of the full twenty.
                Assert.Equal(new string('|', 2), edit.String);
                SboGuiApi.Reset();
            }
        }
    }
}
