/*
 * Defines the field layout for importing lines into matrix "76" of a form. Each of the eight
 * fields gets a position, a matrix column, a caption taken from the form, a mandatory flag, a data
 * type and up to two verification queries. CALLAZA_IMPDItems builds this layout and indexes it
 * both by field name and by position, so a caller can look a field up either way.
 * CALLAZA_IMPDValues holds one line's raw string values plus an account type for each side.
 */
namespace CALLAZA.BANKA
{
    using CALLAZA.Base;
    using CALLAZA.Base.AddOn;
    using CALLAZA.Base.Bussiness;
    using CALLAZA.Base.Form;
    using SAPbouiCOM;
    using System.Collections;

    public partial class CALLAZA_SAPFORM : CALLAZA.Base.Form.CALLAZA_Form
    {
        /// <summary>
        /// Describes one import field; datatype defaults to string and both verify queries default
        /// to empty unless set.
        /// </summary>
        private class CALLAZA_IMPDOptions
        {
            public int position;
            public string item;
            public string column;
            public string caption;
            public bool mandatory;
            public string datatype = "string";
            public string verify = "";
            public string verify2 = "";
        }
        private class CALLAZA_IMPDItems
        {
            public Hashtable OptionsItem = new Hashtable();
            public Hashtable OptionsPosition = new Hashtable();

            /// <summary>
            /// callaza_a_alSelects must hold at least four entries: indexes 0 and 1 feed both
            /// account fields, 2 feeds the profit code and 3 the project, so a shorter list throws
            /// while the layout is built.
            /// </summary>
            public CALLAZA_IMPDItems(SAPbouiCOM.Form callaza_a_sboForm, ArrayList callaza_a_alSelects, string a_sUseMltDims, string a_sMDStyle)
            {
                Matrix loMtx = (Matrix)callaza_a_sboForm.Items.Item("76").Specific;
                Columns loCols = loMtx.Columns;
                CALLAZA_IMPDOptions loOpt = new CALLAZA_IMPDOptions();
                string profitCode = "";
                // The two flags are joined and matched: Y with U selects column 10002014, Y with S
                // selects column 2006, and any other combination, such as N with S, falls back to
                // column 23.
                string dimsStyle = a_sUseMltDims + a_sMDStyle;
                if (dimsStyle == "YU")
                    profitCode = "10002014";
                else if (dimsStyle == "YS")
                    profitCode = "2006";
                else
                    profitCode = "23";

                loOpt.position = 0;
                loOpt.item = "Date";
                loOpt.column = "";
                // Date has no matrix column, so its caption comes from static text item 12 instead
                // of a column title.
                loOpt.caption = ((StaticText)callaza_a_sboForm.Items.Item("12").Specific).Caption;
                loOpt.mandatory = true;
                OptionsItem.Add(loOpt.item, loOpt);
                OptionsPosition.Add(loOpt.position, loOpt);

                // A new instance is needed for each field; reusing one object would leave every
                // entry in both tables pointing at the last field's settings.
                loOpt = new CALLAZA_IMPDOptions();
                loOpt.position = 1;
                loOpt.item = "AccountDB";
                // Both account fields share column 1 and the same verify queries; they differ only
                // in name and position.
                loOpt.column = "1";
                loOpt.caption = ((Column)loCols.Item(loOpt.column)).TitleObject.Caption;
                loOpt.mandatory = true;
                loOpt.verify = callaza_a_alSelects[0].ToString();
                loOpt.verify2 = callaza_a_alSelects[1].ToString();
                OptionsItem.Add(loOpt.item, loOpt);
                OptionsPosition.Add(loOpt.position, loOpt);

                loOpt = new CALLAZA_IMPDOptions();
                loOpt.position = 2;
                loOpt.item = "AccountCR";
                loOpt.column = "1";
                loOpt.caption = ((Column)loCols.Item(loOpt.column)).TitleObject.Caption;
                loOpt.mandatory = true;
                loOpt.verify = callaza_a_alSelects[0].ToString();
                loOpt.verify2 = callaza_a_alSelects[1].ToString();
                OptionsItem.Add(loOpt.item, loOpt);
                OptionsPosition.Add(loOpt.position, loOpt);

                loOpt = new CALLAZA_IMPDOptions();
                loOpt.position = 3;
                loOpt.item = "Debit";
                loOpt.column = "5";
                loOpt.caption = ((Column)loCols.Item(loOpt.column)).TitleObject.Caption;
                // Debit and Credit are the only decimal fields, and both are optional.
                loOpt.datatype = "decimal";
                OptionsItem.Add(loOpt.item, loOpt);
                OptionsPosition.Add(loOpt.position, loOpt);

                loOpt = new CALLAZA_IMPDOptions();
                loOpt.position = 4;
                loOpt.item = "Credit";
                loOpt.column = "6";
                loOpt.caption = ((Column)loCols.Item(loOpt.column)).TitleObject.Caption;
                loOpt.datatype = "decimal";
                OptionsItem.Add(loOpt.item, loOpt);
                OptionsPosition.Add(loOpt.position, loOpt);

                loOpt = new CALLAZA_IMPDOptions();
                loOpt.position = 5;
                loOpt.item = "ProfitCode";
                loOpt.column = profitCode;
                loOpt.caption = ((Column)loCols.Item(loOpt.column)).TitleObject.Caption;
                loOpt.verify = callaza_a_alSelects[2].ToString();
                OptionsItem.Add(loOpt.item, loOpt);
                OptionsPosition.Add(loOpt.position, loOpt);

                loOpt = new CALLAZA_IMPDOptions();
                loOpt.position = 6;
                loOpt.item = "Project";
                loOpt.column = "16";
                loOpt.caption = ((Column)loCols.Item(loOpt.column)).TitleObject.Caption;
                loOpt.verify = callaza_a_alSelects[3].ToString();
                OptionsItem.Add(loOpt.item, loOpt);
                OptionsPosition.Add(loOpt.position, loOpt);

                loOpt = new CALLAZA_IMPDOptions();
                loOpt.position = 7;
                loOpt.item = "LineMemo";
                loOpt.column = "9";
                loOpt.caption = ((Column)loCols.Item(loOpt.column)).TitleObject.Caption;
                OptionsItem.Add(loOpt.item, loOpt);
                OptionsPosition.Add(loOpt.position, loOpt);
            }

            /// <summary>
            /// Returns null for a name that was never added, since the Hashtable indexer yields
            /// null for a missing key.
            /// </summary>
            public CALLAZA_IMPDOptions GetOptions(string callaza_a_sItem)
            {
                return (CALLAZA_IMPDOptions)OptionsItem[callaza_a_sItem];
            }
            /// <summary>
            /// Valid positions run from 0 to 7; the int is boxed as the key in the same way it was
            /// when added.
            /// </summary>
            public CALLAZA_IMPDOptions GetOptions(int callaza_a_iPosition)
            {
                return (CALLAZA_IMPDOptions)OptionsPosition[callaza_a_iPosition];
            }
        }
        private class CALLAZA_IMPDValues
        {
            /// <summary>
            /// Matches the eight fields registered in CALLAZA_IMPDItems.
            /// </summary>
            public int ItemCount = 8;
            public string Date;
            public string AccountDB;
            public string AccountCR;
            public string Debit;
            public string Credit;
            public string ProfitCode;
            public string Project;
            public string LineMemo;
            /// <summary>
            /// Account type for each side, defaulting to None, the enum's first value.
            /// </summary>
            public CALLAZA_SAPFORM.CALLAZA_e_IMPDAccountType AccountTypeDB;
            public CALLAZA_SAPFORM.CALLAZA_e_IMPDAccountType AccountTypeCR;
        }
        private enum CALLAZA_e_IMPDAccountType
        {
            None,
            HK,
            BP
        }
    }
}
