// Stand-in for SAP Business One's client (SAPbouiCOM): what Update on SAP's Payment Methods form (505) writes — the
// payment method's house bank and account, through the DI API's payment-methods object (OPYM).
using System.Runtime.InteropServices;

namespace SAPbouiCOM
{
    internal static class PaymentMethodsForm
    {
        internal static string Save(Form f)
        {
            var ds = f.DataSources.DBDataSources.Item("OPYM");
            string code = ds.GetValue("PayMethCod", ds.Offset).Trim();
            var pm = (SAPbobsCOM.WizardPaymentMethods)Db.Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oWizardPaymentMethods);
            if (!pm.GetByKey(code)) throw new COMException("Payment method " + code + " not found (ODBC -2028)");
            // Only the house bank and account are written; SAP's form saves all its fields.
            pm.DefaultBank = ds.GetValue("BnkDflt", ds.Offset).Trim();
            pm.DefaultAccount = ds.GetValue("DflAccount", ds.Offset).Trim();
            int err; string msg;
            if (pm.Update() != 0) { Db.Company.GetLastError(out err, out msg); throw new COMException(msg); }
            return code;
        }
    }
}
