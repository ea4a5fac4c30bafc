// Stand-in for SAP Business One's client / UI API (SAPbouiCOM): SAP's Selection Criteria form of a price list (608),
// which opens with all item groups (11) and the item properties ignored (13).
namespace SAPbouiCOM
{
    internal static class SelectionCriteriaForm
    {
        internal static void Load(Form f)
        {
            f.Items.Item("11").Value = "0";
            f.Items.Item("13").Value = "Ignore";
        }
    }
}
