// Stand-in for SAP Business One's client / UI API (SAPbouiCOM): SAP's Price Lists form (155). It lists the company's
// price lists (OPLN); a double-click on one makes it the form's record and, with "Selection Criteria" (9) ticked, opens
// the selection criteria of the price list (form 608).
namespace SAPbouiCOM
{
    internal static class PriceListsForm
    {
        internal static void Load(Form f)
        {
            f.DataSources.DBDataSources.Item("OPLN").Query();
            ((Matrix)f.Items.Item("3").Specific).LoadFromDataSource();
        }

        internal static void DoubleClick(Form f, string item, int row)
        {
            if (item != "3" || row < 1) return;
            var m = (Matrix)f.Items.Item("3").Specific;
            var conditions = new Conditions();
            var c = conditions.Add();
            c.Alias = "ListNum";
            c.Operation = BoConditionOperation.co_EQUAL;
            c.CondVal = m.GetCell(m.Columns.Item("0"), row);
            f.DataSources.DBDataSources.Item("OPLN").Query(conditions);
            if (((CheckBox)f.Items.Item("9").Specific).Checked) SystemForms.Open(f.App, "608");
        }
    }
}
