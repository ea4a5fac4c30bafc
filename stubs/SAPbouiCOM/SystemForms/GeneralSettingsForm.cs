// Stand-in for SAP Business One's client / UI API (SAPbouiCOM): SAP's General Settings (form 138) show the company's
// settings (OADM) and its OK writes the account segment separator changed there.
namespace SAPbouiCOM
{
    internal static class GeneralSettingsForm
    {
        /// <summary>The form shows the company's row.</summary>
        internal static void Load(Form f) { f.DataSources.DBDataSources.Item("OADM").Query(); }

        /// <summary>OK: the separator into the company's row.</summary>
        internal static string Save(Form f)
        {
            var oadm = f.DataSources.DBDataSources.Item("OADM");
            Db.Exec("UPDATE \"OADM\" SET \"SegSep\" = '" + oadm.GetValue("SegSep", oadm.Offset).Replace("'", "''") + "'");
            return "";
        }
    }
}
