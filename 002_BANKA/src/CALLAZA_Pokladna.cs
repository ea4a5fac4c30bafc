/*
 * Static event handlers that turn SAP Business One payment forms into cash desk documents for one
 * cash desk code held in static fields. CALLAZA_m_PokladnaInit must run first: it stores the
 * add-on object, the cash desk and operation tables, the dimension settings and the SQL templates
 * that every later handler reads. The load handlers for forms "170" and "426" add the cash desk
 * items, fill currency and balance from the cash desk row and set the direction P or V in
 * POKLADNA_POHYB. The click, lost-focus, validate and press handlers pass that direction on when
 * they fill matrix rows from the operation table, choose the document series or add a rounding
 * row. The 146/196 handler fills a follow-up form from the cash desk and sets a flag that the
 * OK-button handlers read and clear. Because all state is static, the cash desk row, direction and
 * flags are shared by every open form, and the load handler that ran last decides them.
 */
using System;
using System.Data;
using System.Collections;
using System.Runtime.InteropServices;

namespace CALLAZA.BANKA
{
    using SAP = SAPbouiCOM;

    /// <summary>
    /// Handling of cash desk (pokladna) payment forms
    /// </summary>
    public class CALLAZA_Pokladna
    {
        #region Private constants, variables

        /// <summary>
        /// Name of default forms
        /// </summary>
        static private string callaza_i_sFormName = "CALLAZA_FVPOKL";

        /// <summary>
        /// Error message
        /// </summary>
        static private string callaza_i_sErrMsg = string.Empty;

        /// <summary>
        /// Add-on object set by CALLAZA_m_PokladnaInit; every handler reaches the SBO application,
        /// the business helpers and the language texts through it, so a handler called before Init
        /// stops on a null reference.
        /// </summary>
        static private CALLAZA_AddOn callaza_i_clsAddOn;


        /// <summary>
        /// Cash desk code given to Init. The load handlers look it up in
        /// callaza_i_dtCiselnikPokladen and write it into the new items, while ComboSelectF and
        /// RecordMove put it straight into their SQL instead of reading it back from the form.
        /// </summary>
        static private string callaza_i_sKodPokladny;
        /// <summary>
        /// Cash desk table from Init. GetPokladnu matches its rows on KodPOkladny ignoring case,
        /// and GetMenaAndZustatekPokladny writes MenaPokladny and ZustatekVPokladne back into those
        /// rows, so these two columns hold the values from the last balance query.
        /// </summary>
        static private DataTable callaza_i_dtCiselnikPokladen;
        /// <summary>
        /// Current cash desk row, shared by all forms. The load handlers set it, the 146/196
        /// handler replaces it through GetPokladnu, and CALLAZA_m_SetSeriesForm, ZaokrouhleniCastky
        /// and ItemPressedF read prefixes, rounding settings, accounts and currency from it rather
        /// than from the form.
        /// </summary>
        static private DataRow callaza_i_drCiselnikPokladen;
        /// <summary>
        /// Operation table from Init. GetPokladniOperace and ExistPokladniOperace scan it row by
        /// row on KodPOkladniOperace, KodPOkladny (a row with "*" serves any cash desk) and
        /// TypPokladniOperace, which has to hold the text P or V to match.
        /// </summary>
        static private DataTable callaza_i_dtPokladniOperace;
        /// <summary>
        /// Direction of the form loaded last: P from the "170" load handler, V from the "426"
        /// handler. It decides between ORCT with PrefixPrijem and OVPM with PrefixVydej in
        /// CALLAZA_m_SetSeriesForm, the rounding account in ZaokrouhleniCastky, and the operation
        /// type looked up for matrix rows.
        /// </summary>
        static private PokladnaPohyb POKLADNA_POHYB;
        /// <summary>
        /// Set to true at the end of the 146/196 handler once a cash desk code was found; while it
        /// is true, ItemPressedT skips its add-mode branch. ItemPressedF sets it back to false on
        /// items "1" and "2".
        /// </summary>
        static private Boolean callaza_i_bF146_196OK = false;

        /// <summary>
        /// Title prefixes read in Init. Each title is built as prefix plus cash desk code, with
        /// callaza_i_sTitlePrijem for form type "170" and callaza_i_sTitleVydaj for any other type.
        /// </summary>
        static private string callaza_i_sTitlePrijem = "";
        static private string callaza_i_sTitleVydaj = "";
        /// <summary>
        /// Column UID of the account in matrix "71": "1" when account segmentation is on, "8"
        /// otherwise. ClickT compares the clicked column with it, and the default, operation and
        /// rounding writers put their accounts into this column.
        /// </summary>
        static private string callaza_i_sColAccount = "";

        /// <summary>
        /// Value of item "121" captured by ItemPressedT just before the keystroke is sent, so the
        /// finally block there can write it back if the keystroke changed it.
        /// </summary>
        static private string _sDocDueDate = "";
        /// <summary>
        /// Matrix column that receives the profit center value in WritePoklOperaceToMatrixRow; Init
        /// chooses it from the dimension flag and style.
        /// </summary>
        static private string _sColOcrCode = "";

        /// <summary>
        /// Multiple-dimension flag and style from Init. The pair "Y" with "S" writes dimensions 2
        /// to 5 into their own columns, "Y" with "U" joins them with semicolons into one cell, and
        /// any other pair writes ProfitCntr alone.
        /// </summary>
        static private string _sUseMltDims = "";
        static private string _sMDStyle = "";
        /// <summary>
        /// Active dimensions from Init. Only ContainsKey is used on it, with the keys "2", "3", "4"
        /// and "5"; its values are not read here.
        /// </summary>
        static private Hashtable _htActiveDim = new Hashtable();

        /// <summary>
        /// Number of decimal places for totals, parsed in Init from the admin setting
        /// TotalsAccuracy; CALLAZA_m_ZaokruhliSpecial rounds its final result to this many places.
        /// </summary>
        static private int callaza_i_iSumDec = 0;

        /// <summary>
        /// Zjištění jestli aktuálně probíhá vymazání řádku ze stejnojmenné matice
        /// </summary>
        static private bool _bRowDelete = false;

        /// <summary>
        /// SQL templates loaded once in Init from the current form's SQL source file by numeric id.
        /// Their callaza_parameter placeholders are filled with string.Replace after the values
        /// pass through EscapeSqlValue; the balance, operation-list and rounding-account templates
        /// depend on account segmentation, the others do not.
        /// </summary>
        static private string callaza_i_sSelectMenaZost = "";
        static private string callaza_i_sSelectPoklOperVV = "";
        static private string callaza_i_sSelectIndicator = "";
        static private string callaza_i_sSelectSeries = "";
        static private string callaza_i_sSelectPoklUcetZaokr = "";
        static private string callaza_i_sSelectSetPrintOnAdd = "";
        /// <summary>
        /// Templates for the record moves F, P, N and L (ids 121 to 124); RecordMove reads columns
        /// dn and er from the one or two rows each returns.
        /// </summary>
        static private string callaza_i_sSelectDocNumF = "";
        static private string callaza_i_sSelectDocNumP = "";
        static private string callaza_i_sSelectDocNumN = "";
        static private string callaza_i_sSelectDocNumL = "";

        #endregion

        #region CALLAZA obsluha fomulare

        /// <summary>
        /// Inicialization Pokladna class method
        /// </summary>
        static public void CALLAZA_m_PokladnaInit(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sKodPokladny, DataTable callaza_a_dtCiselnikPokladen, DataTable callaza_a_dtPokladniOperace, string a_sUseMltDims, string a_sMDStyle, Hashtable a_htActiveDim)
        {
            // Every handler reads these statics, so Init has to finish before any form event is
            // handled; calling it again replaces the cash desk, the tables and the templates for
            // all open forms at once.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            callaza_i_sKodPokladny = callaza_a_sKodPokladny;
            callaza_i_dtCiselnikPokladen = callaza_a_dtCiselnikPokladen;
            callaza_i_dtPokladniOperace = callaza_a_dtPokladniOperace;
            _sUseMltDims = a_sUseMltDims;
            _sMDStyle = a_sMDStyle;
            _htActiveDim = a_htActiveDim;

            // Account segmentation switches both the account column UID and the template ids for
            // the balance, operation-list and rounding-account queries, so the queries and the
            // matrix column follow the same account format.
            if (callaza_i_clsAddOn.CALLAZA_p_EnableAccountSegmentation)
            {
                callaza_i_sColAccount = "1";
                callaza_i_sSelectMenaZost = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsAddOn.CALLAZA_p_CurrentForm.CALLAZA_p_SqlSourceFileName, 102);
                callaza_i_sSelectPoklOperVV = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsAddOn.CALLAZA_p_CurrentForm.CALLAZA_p_SqlSourceFileName, 104);
                callaza_i_sSelectPoklUcetZaokr = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsAddOn.CALLAZA_p_CurrentForm.CALLAZA_p_SqlSourceFileName, 108);
            }
            else
            {
                callaza_i_sColAccount = "8";
                callaza_i_sSelectMenaZost = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsAddOn.CALLAZA_p_CurrentForm.CALLAZA_p_SqlSourceFileName, 101);
                callaza_i_sSelectPoklOperVV = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsAddOn.CALLAZA_p_CurrentForm.CALLAZA_p_SqlSourceFileName, 103);
                callaza_i_sSelectPoklUcetZaokr = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsAddOn.CALLAZA_p_CurrentForm.CALLAZA_p_SqlSourceFileName, 107);
            }
            // The profit center column depends on both arguments together: only "Y" with "U" gives
            // "10000044"; for example "Y" with "S", or "N" with "U", gives "10000012".
            _sColOcrCode = (a_sUseMltDims == "Y" && a_sMDStyle == "U" ? "10000044" : "10000012");
            callaza_i_sSelectIndicator = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsAddOn.CALLAZA_p_CurrentForm.CALLAZA_p_SqlSourceFileName, 105);
            callaza_i_sSelectSeries = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsAddOn.CALLAZA_p_CurrentForm.CALLAZA_p_SqlSourceFileName, 106);
            callaza_i_sSelectSetPrintOnAdd = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsAddOn.CALLAZA_p_CurrentForm.CALLAZA_p_SqlSourceFileName, 109);
            callaza_i_sSelectDocNumF = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsAddOn.CALLAZA_p_CurrentForm.CALLAZA_p_SqlSourceFileName, 121);
            callaza_i_sSelectDocNumP = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsAddOn.CALLAZA_p_CurrentForm.CALLAZA_p_SqlSourceFileName, 122);
            callaza_i_sSelectDocNumN = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsAddOn.CALLAZA_p_CurrentForm.CALLAZA_p_SqlSourceFileName, 123);
            callaza_i_sSelectDocNumL = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsAddOn.CALLAZA_p_CurrentForm.CALLAZA_p_SqlSourceFileName, 124);

            // Titles are fetched with the language helper under this form name and fixed keys, the
            // same lookup the class uses for every message it shows.
            callaza_i_sTitlePrijem = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_PokladnaInit_01");
            callaza_i_sTitleVydaj = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_PokladnaInit_02");

            // TotalsAccuracy comes back as text; Int32.Parse throws FormatException when it is not
            // a whole number, and Init then ends without setting callaza_i_iSumDec.
            string sSaldoRound = "";
            callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref sSaldoRound);
            callaza_i_iSumDec = Int32.Parse(sSaldoRound);
        }

        /// <summary>
        /// Tracks the matrix row-delete menu event in add mode: the flag is true between the
        /// before-action and the after-action call, so ClickT can tell a click raised during the
        /// delete from a user click and writes no default values into a row being removed. In other
        /// modes the flag is left unchanged.
        /// </summary>
        static public void CALLAZA_m_HandleFormPokladna_RowDelete(ref SAP.Form callaza_a_sboForm, ref SAP.MenuEvent pVal)
        {
            if (callaza_a_sboForm.Mode == SAP.BoFormMode.fm_ADD_MODE)
            {
                if (pVal.BeforeAction)
                {
                    _bRowDelete = true; // začátek RowDelete
                }
                else
                {
                    _bRowDelete = false; // konec
                }
            }
        }

        /// <summary>
        /// Builds the cash desk items on a form of type "170" when the caller is CALLAZA_FVPOKL and
        /// its ActivatedP flag is set. ActivatedP is cleared and SelectedP set before anything
        /// else, so a later load event does not add the same items again. Exceptions are not caught
        /// here and reach the caller.
        /// </summary>
        static public void CALLAZA_m_HandleFormPokladna170_LoadF(SAP.ItemEvent pVal, CALLAZA.Base.Form.CALLAZA_Form callaza_a_clsCallerForm)
        {
            if (callaza_a_clsCallerForm != null)
            {
                switch (callaza_a_clsCallerForm.CALLAZA_p_FormName)
                {
                    case "CALLAZA_FVPOKL":
                        CALLAZA_FVPOKL callaza_loc_clsPokladnaControl = (CALLAZA_FVPOKL)callaza_a_clsCallerForm;
                        if (callaza_loc_clsPokladnaControl.CALLAZA_p_ActivatedP == true)
                        {
                            // The code comes from the Init field; the form itself holds no cash
                            // desk code yet at this point.
                            string sKodPokladny = callaza_i_sKodPokladny;
                            callaza_loc_clsPokladnaControl.CALLAZA_p_SelectedP = true;
                            callaza_loc_clsPokladnaControl.CALLAZA_p_ActivatedP = false;

                            try
                            {
                                // ActivatedP has already been cleared, so an empty cash desk table
                                // or a code with no matching row leaves the caller flagged as
                                // selected with no items added and the form unchanged.
                                if (callaza_i_dtCiselnikPokladen.Rows.Count > 0)
                                {
                                    // DataTable.Select takes a filter expression in which a quote
                                    // inside a string literal is also written twice, so the code
                                    // is escaped as for SQL; only the first matching row is used.
                                    DataRow[] findedRows = callaza_i_dtCiselnikPokladen.Select("KodPOkladny='" + EscapeSqlValue(sKodPokladny) + "'");
                                    if (findedRows.Length > 0)
                                    {
                                        callaza_i_drCiselnikPokladen = findedRows[0];
                                        SAP.Form callaza_loc_sboForm;
                                        callaza_loc_sboForm = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                                        SAP.Item oItem;
                                        SAP.StaticText oStatic;
                                        SAP.EditText oEdit;
                                        SAP.Button oButton;
                                        SAP.OptionBtn oOptBtn;
                                        SAP.UserDataSource oUDS;

                                        // Label "Pokladna"
                                        oItem = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(callaza_loc_sboForm, "sTextPokl", SAP.BoFormItemTypes.it_STATIC, 100, 376, 107, 14, "sTypPokl", true, false, 0, 0);
                                        oStatic = (SAP.StaticText)oItem.Specific;
                                        oStatic.Caption = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna170_LoadF_01"); ;

                                        // Pokladna
                                        oItem = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(callaza_loc_sboForm, "ePokl", SAP.BoFormItemTypes.it_EDIT, 118, 1503, 91, 14, "sPokl", true, true, 0, 0);
                                        oEdit = (SAP.EditText)oItem.Specific;
                                        // The edit is bound to the user field U_WELRILIO_Pokl of
                                        // ORCT, so the cash desk code is saved with the document;
                                        // the 146/196 handler later reads this field to find the
                                        // cash desk.
                                        oEdit.DataBind.SetBound(true, "ORCT", "U_WELRILIO_Pokl");
                                        oEdit.Value = sKodPokladny;

                                        // "Příjem" option button
                                        oItem = callaza_loc_sboForm.Items.Item("57");
                                        oOptBtn = (SAP.OptionBtn)oItem.Specific;
                                        oOptBtn.Caption = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna170_LoadF_02"); ;

                                        // Pokladna stat text
                                        oItem = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(callaza_loc_sboForm, "sTypPokl", SAP.BoFormItemTypes.it_STATIC, 100, 1503, 91, 14, "sPokl", true, true, 0, 0);
                                        // sTypPokl carries the cash desk code as its caption.
                                        // GetKodPokladnyOnForm, CALLAZA_m_SetSeriesForm,
                                        // SetValueOnOFormBeforeSave and the matrix writers read
                                        // the code from this item, so it has to exist before any
                                        // of them runs.
                                        oStatic = (SAP.StaticText)oItem.Specific;
                                        oStatic.Caption = sKodPokladny;

                                        // "Výdej" radio button
                                        oItem = callaza_loc_sboForm.Items.Item("58");
                                        // KL_Vydej is placed 30 pixels below item "58" with the
                                        // same left and width; ItemPressedF handles its press by
                                        // marking the P side completed, activating V and closing
                                        // the form.
                                        oItem = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(callaza_loc_sboForm, "KL_Vydej", SAP.BoFormItemTypes.it_BUTTON, oItem.Top + 30, oItem.Left, oItem.Width, 18, "", true, true, 0, 0);
                                        oButton = (SAP.Button)oItem.Specific;
                                        oButton.Caption = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna170_LoadF_03"); ;

                                        // Kód ppokl. operace label
                                        oItem = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(callaza_loc_sboForm, "stKPoklO", SAP.BoFormItemTypes.it_STATIC, 98, callaza_loc_sboForm.Items.Item("73").Left, callaza_loc_sboForm.Items.Item("73").Width, callaza_loc_sboForm.Items.Item("73").Height, "", true, true, 4, 5);
                                        oStatic = (SAP.StaticText)oItem.Specific;
                                        oStatic.Caption = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna170_LoadF_04"); ;

                                        // Kód ppokl. operace combobox
                                        oItem = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(callaza_loc_sboForm, "cmKPoklO", SAP.BoFormItemTypes.it_COMBO_BOX, 98, callaza_loc_sboForm.Items.Item("74").Left, callaza_loc_sboForm.Items.Item("74").Width, callaza_loc_sboForm.Items.Item("74").Height, "", true, true, 4, 5);

                                        // zaokrouhlení částky button
                                        oItem = callaza_loc_sboForm.Items.Item("1");
                                        // Placed at the top of item "1" and 105 pixels in from the
                                        // right edge of the client area, that is width 100 plus a
                                        // gap of 5; ItemPressedF moves it back to this spot after
                                        // item "58" is pressed.
                                        oItem = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(callaza_loc_sboForm, "btZaokr", SAP.BoFormItemTypes.it_BUTTON, oItem.Top, callaza_loc_sboForm.ClientWidth - 100 - 5, 100, oItem.Height, "", true, true, 4, 5);
                                        oButton = (SAP.Button)oItem.Specific;
                                        oButton.Caption = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna170_LoadF_05"); ;

                                        // Měna pokladny label
                                        oItem = callaza_loc_sboForm.Items.Item("73");
                                        oItem = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(callaza_loc_sboForm, "stMenPokl", SAP.BoFormItemTypes.it_STATIC, oItem.Top + 15, oItem.Left, oItem.Width, oItem.Height, "", true, true, 0, 0);
                                        oStatic = (SAP.StaticText)oItem.Specific;
                                        oStatic.Caption = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna170_LoadF_06"); ;

                                        // Looked up again from the caption of sTypPokl, set to the
                                        // code just above, so this row comes from GetPokladnu's
                                        // case-insensitive scan rather than from the Select
                                        // filter; an unknown code shows a message and gives null
                                        // here.
                                        callaza_i_drCiselnikPokladen = GetKodPokladnyOnForm(pVal.FormUID);

                                        // Měna pokladny edit text
                                        oItem = callaza_loc_sboForm.Items.Item("74");
                                        oItem = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(callaza_loc_sboForm, "edMena", SAP.BoFormItemTypes.it_EDIT, oItem.Top + 15, oItem.Left, oItem.Width, oItem.Height, "stMenPokl", false, true, 0, 0);
                                        oEdit = (SAP.EditText)oItem.Specific;
                                        oEdit.Value = callaza_i_drCiselnikPokladen["Mena"].ToString();

                                        // Zůstatek v pokladně label
                                        oItem = callaza_loc_sboForm.Items.Item("74");
                                        oItem = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(callaza_loc_sboForm, "stZusPokl", SAP.BoFormItemTypes.it_STATIC, oItem.Top + 30, 5, 120, oItem.Height, "", true, true, 0, 0);
                                        oStatic = (SAP.StaticText)oItem.Specific;
                                        oStatic.Caption = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna170_LoadF_07"); ;

                                        // Info o měně pokladny a jeho zůstatku
                                        ReloadMenaAndZustatekPokladny(ref callaza_i_drCiselnikPokladen);

                                        // ReloadMenaAndZustatekPokladny has just written
                                        // MenaPokladny and ZustatekVPokladne into the current row,
                                        // so the balance and cash desk currency shown below come
                                        // from that query.
                                        oItem = callaza_loc_sboForm.Items.Item("74");
                                        oItem = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(callaza_loc_sboForm, "edZusvPokl", SAP.BoFormItemTypes.it_EDIT, oItem.Top + 30, oItem.Left, oItem.Width, oItem.Height, "stZusPokl", false, true, 0, 0);
                                        oItem.RightJustified = true;
                                        oEdit = (SAP.EditText)oItem.Specific;
                                        // The balance is held in a user data source of type amount
                                        // named UDZusPkl; FormDataAdd and both SetFormModes
                                        // handlers refresh it by this name, so the name has to
                                        // stay the same in all of them.
                                        oUDS = callaza_loc_sboForm.DataSources.UserDataSources.Add("UDZusPkl", SAP.BoDataType.dt_AMOUNT, 16);
                                        oEdit.DataBind.SetBound(true, "", "UDZusPkl");
                                        oUDS.ValueEx = callaza_i_drCiselnikPokladen["ZustatekVPokladne"].ToString();

                                        // hlavní Měna pokladny edit text
                                        oItem = callaza_loc_sboForm.Items.Item("edZusvPokl");
                                        // Sits on the balance row, 5 pixels right of edZusvPokl
                                        // and as wide as edMena, so the balance and its currency
                                        // appear side by side.
                                        oItem = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(callaza_loc_sboForm, "edMenPokl", SAP.BoFormItemTypes.it_EDIT, oItem.Top, oItem.Left + oItem.Width + 5, callaza_loc_sboForm.Items.Item("edMena").Width, oItem.Height, "stMenPokl", false, true, 0, 0);
                                        oEdit = (SAP.EditText)oItem.Specific;
                                        oEdit.Value = callaza_i_drCiselnikPokladen["MenaPokladny"].ToString();

                                        callaza_loc_sboForm.Title = callaza_i_sTitlePrijem + sKodPokladny;

                                        // The direction goes into the shared static field before
                                        // the series is chosen, because CALLAZA_m_SetSeriesForm
                                        // reads it to pick ORCT and PrefixPrijem for P; the title
                                        // above uses the same code.
                                        POKLADNA_POHYB = PokladnaPohyb.P;
                                        CALLAZA_m_SetSeriesForm(ref callaza_loc_sboForm, POKLADNA_POHYB);
                                    }
                                }
                            }
                            finally
                            {
                                sKodPokladny = string.Empty;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Counterpart of the "170" load handler for the V direction on form "426": it runs on
        /// ActivatedV, binds the code to OVPM, adds KL_Prijem and uses the callaza_i_sTitleVydaj
        /// title. Unlike the "170" handler, any exception is shown in a message box and not passed
        /// on.
        /// </summary>
        static public void CALLAZA_m_HandleFormPokladna426_LoadF(SAP.ItemEvent pVal, CALLAZA.Base.Form.CALLAZA_Form callaza_a_clsCallerForm)
        {
            if (callaza_a_clsCallerForm != null)
            {
                try
                {
                    switch (callaza_a_clsCallerForm.CALLAZA_p_FormName)
                    {
                        case "CALLAZA_FVPOKL":
                            CALLAZA_FVPOKL callaza_loc_clsPokladnaControl = (CALLAZA_FVPOKL)callaza_a_clsCallerForm;
                            if (callaza_loc_clsPokladnaControl.CALLAZA_p_ActivatedV == true)
                            {
                                string sKodPokladny = callaza_i_sKodPokladny;
                                callaza_loc_clsPokladnaControl.CALLAZA_p_SelectedV = true;
                                callaza_loc_clsPokladnaControl.CALLAZA_p_ActivatedV = false;

                                try
                                {
                                    // Same checks as the "170" handler: with an empty table or no
                                    // row for the code no item is added, although ActivatedV has
                                    // already been cleared.
                                    if (callaza_i_dtCiselnikPokladen.Rows.Count > 0)
                                    {
                                        DataRow[] findedRows = callaza_i_dtCiselnikPokladen.Select("KodPOkladny='" + EscapeSqlValue(sKodPokladny) + "'");
                                        if (findedRows.Length > 0)
                                        {
                                            callaza_i_drCiselnikPokladen = findedRows[0];

                                            SAP.Form callaza_loc_sboForm;
                                            callaza_loc_sboForm = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                                            SAP.Item oItem;
                                            SAP.StaticText oStatic;
                                            SAP.EditText oEdit;
                                            SAP.Button oButton;
                                            SAP.OptionBtn oOptBtn;
                                            SAP.UserDataSource oUDS;

                                            // Label "Pokladna"
                                            oItem = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(callaza_loc_sboForm, "sTextPokl", SAP.BoFormItemTypes.it_STATIC, 100, 376, 107, 14, "sTypPokl", true, false, 0, 0);
                                            oStatic = (SAP.StaticText)oItem.Specific;
                                            oStatic.Caption = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna426_LoadF_01"); ;

                                            // Pokladna
                                            oItem = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(callaza_loc_sboForm, "ePokl", SAP.BoFormItemTypes.it_EDIT, 118, 1503, 91, 14, "sPokl", true, true, 0, 0);
                                            oEdit = (SAP.EditText)oItem.Specific;
                                            // The binding to OVPM.U_WELRILIO_Pokl stores the code
                                            // with the OVPM document; the 146/196 handler reads it
                                            // back from whichever of OVPM or ORCT the form
                                            // carries.
                                            oEdit.DataBind.SetBound(true, "OVPM", "U_WELRILIO_Pokl");
                                            oEdit.Value = sKodPokladny;

                                            // "Příjem" option button
                                            oItem = callaza_loc_sboForm.Items.Item("56");
                                            oOptBtn = (SAP.OptionBtn)oItem.Specific;
                                            oOptBtn.Caption = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna426_LoadF_02"); ;

                                            // Pokladna stat text
                                            oItem = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(callaza_loc_sboForm, "sTypPokl", SAP.BoFormItemTypes.it_STATIC, 100, 1503, 91, 14, "sPokl", true, true, 0, 0);
                                            oStatic = (SAP.StaticText)oItem.Specific;
                                            oStatic.Caption = sKodPokladny;

                                            // "Výdej" radio button
                                            oItem = callaza_loc_sboForm.Items.Item("58");
                                            // KL_Prijem is placed 30 pixels below item "58";
                                            // ItemPressedF handles its press by marking this V
                                            // form completed, activating the P side and closing
                                            // the form.
                                            oItem = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(callaza_loc_sboForm, "KL_Prijem", SAP.BoFormItemTypes.it_BUTTON, oItem.Top + 30, oItem.Left, oItem.Width, 18, "", true, true, 0, 0);
                                            oButton = (SAP.Button)oItem.Specific;
                                            oButton.Caption = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna426_LoadF_03"); ;

                                            // Kód ppokl. operace label
                                            oItem = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(callaza_loc_sboForm, "stKPoklO", SAP.BoFormItemTypes.it_STATIC, 98, callaza_loc_sboForm.Items.Item("73").Left, callaza_loc_sboForm.Items.Item("73").Width, callaza_loc_sboForm.Items.Item("73").Height, "", true, true, 4, 5);
                                            oStatic = (SAP.StaticText)oItem.Specific;
                                            oStatic.Caption = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna426_LoadF_04"); ;

                                            // Kód ppokl. operace combobox
                                            oItem = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(callaza_loc_sboForm, "cmKPoklO", SAP.BoFormItemTypes.it_COMBO_BOX, 98, callaza_loc_sboForm.Items.Item("74").Left, callaza_loc_sboForm.Items.Item("74").Width, callaza_loc_sboForm.Items.Item("74").Height, "", true, true, 4, 5);

                                            // zaokrouhlení částky button
                                            oItem = callaza_loc_sboForm.Items.Item("1");
                                            oItem = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(callaza_loc_sboForm, "btZaokr", SAP.BoFormItemTypes.it_BUTTON, oItem.Top, callaza_loc_sboForm.ClientWidth - 100 - 5, 100, oItem.Height, "", true, true, 4, 5);
                                            oButton = (SAP.Button)oItem.Specific;
                                            oButton.Caption = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna426_LoadF_05"); ;

                                            // Měna pokladny label
                                            oItem = callaza_loc_sboForm.Items.Item("73");
                                            oItem = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(callaza_loc_sboForm, "stMenPokl", SAP.BoFormItemTypes.it_STATIC, oItem.Top + 15, oItem.Left, oItem.Width, oItem.Height, "", true, true, 0, 0);
                                            oStatic = (SAP.StaticText)oItem.Specific;
                                            oStatic.Caption = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna426_LoadF_06"); ;

                                            // As in the "170" handler, the row is resolved again
                                            // from the caption of sTypPokl that was just set.
                                            callaza_i_drCiselnikPokladen = GetKodPokladnyOnForm(pVal.FormUID);

                                            // Měna pokladny edit text
                                            oItem = callaza_loc_sboForm.Items.Item("74");
                                            oItem = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(callaza_loc_sboForm, "edMena", SAP.BoFormItemTypes.it_EDIT, oItem.Top + 15, oItem.Left, oItem.Width, oItem.Height, "stMenPokl", false, true, 0, 0);
                                            oEdit = (SAP.EditText)oItem.Specific;
                                            oEdit.Value = callaza_i_drCiselnikPokladen["Mena"].ToString();

                                            // Zůstatek v pokladně label
                                            oItem = callaza_loc_sboForm.Items.Item("74");
                                            oItem = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(callaza_loc_sboForm, "stZusPokl", SAP.BoFormItemTypes.it_STATIC, oItem.Top + 30, 5, 120, oItem.Height, "", true, true, 0, 0);
                                            oStatic = (SAP.StaticText)oItem.Specific;
                                            oStatic.Caption = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna426_LoadF_07"); ;

                                            // Info o měně pokladny a jeho zůstatku
                                            ReloadMenaAndZustatekPokladny(ref callaza_i_drCiselnikPokladen);

                                            oItem = callaza_loc_sboForm.Items.Item("74");
                                            oItem = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(callaza_loc_sboForm, "edZusvPokl", SAP.BoFormItemTypes.it_EDIT, oItem.Top + 30, oItem.Left, oItem.Width, oItem.Height, "stZusPokl", false, true, 0, 0);
                                            oItem.RightJustified = true;
                                            oEdit = (SAP.EditText)oItem.Specific;
                                            oUDS = callaza_loc_sboForm.DataSources.UserDataSources.Add("UDZusPkl", SAP.BoDataType.dt_AMOUNT, 16);
                                            oEdit.DataBind.SetBound(true, "", "UDZusPkl");
                                            oUDS.ValueEx = callaza_i_drCiselnikPokladen["ZustatekVPokladne"].ToString();

                                            // hlavní Měna pokladny edit text
                                            oItem = callaza_loc_sboForm.Items.Item("edZusvPokl");
                                            oItem = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_FormItemAdd(callaza_loc_sboForm, "edMenPokl", SAP.BoFormItemTypes.it_EDIT, oItem.Top, oItem.Left + oItem.Width + 5, callaza_loc_sboForm.Items.Item("edMena").Width, oItem.Height, "stMenPokl", false, true, 0, 0);
                                            oEdit = (SAP.EditText)oItem.Specific;
                                            oEdit.Value = callaza_i_drCiselnikPokladen["MenaPokladny"].ToString();

                                            callaza_loc_sboForm.Title = callaza_i_sTitleVydaj + sKodPokladny;

                                            // Setting V here makes every handler that reads the
                                            // shared direction treat later events as V until
                                            // another load handler runs.
                                            POKLADNA_POHYB = PokladnaPohyb.V;
                                            CALLAZA_m_SetSeriesForm(ref callaza_loc_sboForm, POKLADNA_POHYB);
                                        }
                                    }
                                }
                                finally
                                {
                                    sKodPokladny = string.Empty;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while building the items ends here with only a message box, so
                    // the caller's flags keep the values set above.
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
                }
            }
        }
        /// <summary>
        /// Fills a form of type 146 or 196 from the cash desk whose code is stored in
        /// U_WELRILIO_Pokl of the form's first OVPM or ORCT data source. Nothing happens when no
        /// such data source exists or the field is empty. When the document currency differs from
        /// the cash desk currency and item "8" cannot be set to it, a message is shown and the form
        /// is closed.
        /// </summary>
        static public void CALLAZA_m_HandleFormPokladna146_LoadF(SAP.ItemEvent pVal, CALLAZA.Base.Form.CALLAZA_Form callaza_a_clsCallerForm)
        {
            // Plnění formulare 146 a 196

            try
            {
                string sKodPokladny = "";

                SAP.Form callaza_loc_sboForm;
                callaza_loc_sboForm = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                SAP.DBDataSource callaza_loc_dtDBDataSource = null;

                // The first data source named OVPM or ORCT is taken and the loop stops, so a form
                // with both uses whichever the collection lists first.
                foreach (SAP.DBDataSource callaza_loc_dsDBDataSource in callaza_loc_sboForm.DataSources.DBDataSources)
                {
                    if (callaza_loc_dsDBDataSource.TableName == "OVPM" || callaza_loc_dsDBDataSource.TableName == "ORCT")
                    {
                        callaza_loc_dtDBDataSource = callaza_loc_dsDBDataSource;
                        break;
                    }
                }

                if (callaza_loc_dtDBDataSource != null)
                {
                    // Row 0 is read and trimmed, so a code padded with spaces still matches the
                    // cash desk table.
                    sKodPokladny = callaza_loc_dtDBDataSource.GetValue("U_WELRILIO_Pokl", 0).Trim();
                }

                if (sKodPokladny != string.Empty)
                {
                    callaza_i_drCiselnikPokladen = GetPokladnu(sKodPokladny);

                    // The form is selected before the clicks and the keystroke below, since
                    // SendKeys goes to whatever window is active.
                    if (!callaza_loc_sboForm.Selected)
                    {
                        callaza_loc_sboForm.Select();
                    }

                    callaza_loc_sboForm.Items.Item("6").Click(SAP.BoCellClickType.ct_Regular);

                    bool bOK = true;
                    // When the document currency differs from Mena, bOK stays false unless item
                    // "8" is enabled and accepts Mena without an exception, so an error while
                    // setting it counts the same as a disabled item.
                    if (callaza_loc_dtDBDataSource.GetValue("DocCurr", 0).Trim() != callaza_i_drCiselnikPokladen["Mena"].ToString())
                    {
                        // Doklad v jiné měně
                        bOK = false;
                        if (callaza_loc_sboForm.Items.Item("8").Enabled)
                        {
                            try
                            {
                                callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_loc_sboForm, "8", callaza_i_drCiselnikPokladen["Mena"]);
                                bOK = true;
                            }
                            catch
                            {
                            }
                        }
                    }

                    if (bOK == true)
                    {
                        // With matching currency the cash desk account goes into item "32", which
                        // is then disabled; items "3" and "4" are hidden and item "5" takes the
                        // left position of item "3".
                        callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_loc_sboForm, "32", callaza_i_drCiselnikPokladen["UcetPokladny"]);
                        callaza_loc_sboForm.Items.Item("3").Visible = false;
                        callaza_loc_sboForm.Items.Item("4").Visible = false;
                        callaza_loc_sboForm.Items.Item("12").Click(SAP.BoCellClickType.ct_Regular);
                        callaza_loc_sboForm.Items.Item("32").Enabled = false;
                        callaza_loc_sboForm.Items.Item("5").Left = callaza_loc_sboForm.Items.Item("3").Left;
                        callaza_loc_sboForm.Items.Item("6").Click(SAP.BoCellClickType.ct_Regular);
                        // The value of item "12" is read before the keystroke and copied into item
                        // "38" afterwards only when "38" is empty, so a value already in "38" is
                        // kept.
                        string sDocDueDate = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_loc_sboForm, "12").ToString();
                        callaza_i_clsAddOn.CALLAZA_p_SboApplication.SendKeys("^B");
                        if (callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_loc_sboForm, "38").ToString() == "")
                        {
                            callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_loc_sboForm, "38", sDocDueDate);
                        }
                        callaza_loc_sboForm.Items.Item("1").Click(SAP.BoCellClickType.ct_Regular);
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna146_LoadF_01");
                        callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        callaza_loc_sboForm.Close();
                    }

                    // The flag is set whether the form was filled or closed; ItemPressedT skips
                    // its add-mode branch until ItemPressedF clears the flag on item "1" or "2".
                    callaza_i_bF146_196OK = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// In add mode, a combo select on item "74" rebuilds the list of cmKPoklO from the
        /// operation query and selects its first entry. The query gets the direction, the Init cash
        /// desk code, the value now chosen in "74" and the account segment separator. With no
        /// entries a message is shown and the combo is left empty.
        /// </summary>
        static public void CALLAZA_m_HandleFormPokladna_ComboSelectF(SAP.ItemEvent pVal)
        {
            try
            {
                if (pVal.FormMode == (int)SAP.BoFormMode.fm_ADD_MODE)
                {
                    switch (pVal.ItemUID)
                    {
                        case "74": // Měna
                            // HANDLE Kód ppokl. operace combobox

                            SAP.Form callaza_loc_sboForm;
                            callaza_loc_sboForm = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                            SAP.ComboBox callaza_loc_sboCombo = (SAP.ComboBox)callaza_loc_sboForm.Items.Item("cmKPoklO").Specific;
                            // The direction here comes from the form type, not from
                            // POKLADNA_POHYB: "170" gives P, any other type gives V.
                            string sqlsel = callaza_i_sSelectPoklOperVV.Replace("callaza_parameter1", (pVal.FormTypeEx == "170" ? PokladnaPohyb.P.ToString() : PokladnaPohyb.V.ToString()));
                            sqlsel = sqlsel.Replace("callaza_parameter2", EscapeSqlValue(callaza_i_sKodPokladny));
                            sqlsel = sqlsel.Replace("callaza_parameter3", EscapeSqlValue(callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_loc_sboForm, pVal.ItemUID).ToString()));
                            sqlsel = sqlsel.Replace("callaza_parameter4", EscapeSqlValue(callaza_i_clsAddOn.CALLAZA_p_AccountSegmentsSeparator));
                            callaza_i_clsAddOn.CALLAZA_p_Form.CALLAZA_m_SetItemValidValuesDB(callaza_loc_sboCombo, sqlsel, true);
                            if (callaza_loc_sboCombo.ValidValues.Count > 0)
                            {
                                // Index 0 is the first row the query returned, so the template's
                                // ordering decides the default operation that
                                // WriteDefaultValuePokladnaToMatrixRow later uses.
                                callaza_loc_sboCombo.Select(0, SAP.BoSearchKey.psk_Index);
                            }
                            else
                            {
                                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna_ComboSelectF_01");
                                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// In add mode, a click on the account column of a data row in matrix "71" fills a blank
        /// row with the default operation, using the shared direction. Clicks while _bRowDelete is
        /// set are ignored, so deleting a row does not write into it.
        /// </summary>
        static public void CALLAZA_m_HandleFormPokladna_ClickT(SAP.ItemEvent pVal)
        {
            try
            {
                // Add Mode
                if (pVal.FormMode == (int)SAP.BoFormMode.fm_ADD_MODE)
                {
                    switch (pVal.ItemUID)
                    {
                        case "71": //Polozky

                            if (!_bRowDelete) // není mazání řádku, tedy Click event (SBO)
                            {
                                if (pVal.Row > 0 // nesahám do Datasource
                                    && pVal.ColUID == callaza_i_sColAccount) // Gl.ucet
                                {
                                    // WriteDefaultValuePokladnaToMatrixRow writes only when the
                                    // account cell of that row is blank, so clicking a filled row
                                    // changes nothing.
                                    WriteDefaultValuePokladnaToMatrixRow(ref pVal, POKLADNA_POHYB);
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Handling of event "PRESSED" for generic pokladna form.
        /// </summary>
        /// <param name="pVal">Item event.</param>
        static public void CALLAZA_m_HandleFormPokladna_ItemPressedT(SAP.ItemEvent pVal)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "1": // OK button
                        // Runs only in add mode and only while callaza_i_bF146_196OK is false, so
                        // it is skipped after the 146/196 handler has run until ItemPressedF
                        // resets the flag.
                        if (pVal.FormMode == (int)SAP.BoFormMode.fm_ADD_MODE && callaza_i_bF146_196OK == false)
                        {
                            // "normální" pokladna 146/196
                            _sDocDueDate = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID), "121").ToString();
                            // A failing SendKeys is swallowed, and the finally block still
                            // compares item "121" with the value read before; for example, if it
                            // held A before and B after, A is written back.
                            try
                            {
                                callaza_i_clsAddOn.CALLAZA_p_SboApplication.SendKeys("^Y");
                            }
                            catch
                            {
                            }
                            finally
                            {
                                string sDocDueDate1 = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID), "121").ToString();
                                if (sDocDueDate1 != _sDocDueDate)
                                {
                                    callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID), "121", _sDocDueDate);
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Handling of event "PRESSED" for specific pokladna form.
        /// </summary>
        /// <param name="pVal">Item event.</param>
        static public void CALLAZA_m_HandleFormPokladna_ItemPressedF(SAP.ItemEvent pVal, CALLAZA.Base.Form.CALLAZA_Form callaza_a_clsCallerForm)
        {
            // bOK is true exactly while this method holds the form frozen, so the finally block
            // unfreezes it if an exception happens in between and then releases the form obtained
            // here.
            bool bOK = false;
            SAP.Form callaza_loc_sboForm = null;
            try
            {
                switch (pVal.ItemUID)
                {
                    case "57":
                    case "56":
                    case "58":
                        // For items "57", "56" and "58" in add mode the title is rebuilt from the
                        // code on the form, and ePokl and the series are set again for the shared
                        // direction.
                        if (pVal.FormMode == (int)SAP.BoFormMode.fm_ADD_MODE)
                        {
                            callaza_loc_sboForm = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                            callaza_loc_sboForm.Freeze(true);
                            bOK = true;

                            DataRow callaza_loc_drCiselnikPokladen = GetKodPokladnyOnForm(pVal.FormUID);
                            if (callaza_loc_sboForm.TypeEx == "170")
                            {
                                callaza_i_sErrMsg = callaza_i_sTitlePrijem;
                            }
                            else
                            {
                                callaza_i_sErrMsg = callaza_i_sTitleVydaj;
                            }
                            callaza_loc_sboForm.Title = callaza_i_sErrMsg + callaza_loc_drCiselnikPokladen["KodPOkladny"].ToString();
                            SetValueOnOFormBeforeSave(callaza_loc_sboForm, POKLADNA_POHYB);
                            // Only item "58" also moves btZaokr back beside item "1", selects the
                            // cash desk currency in combo "74" and checks that matrix "71" has the
                            // columns the rounding and operation writers need.
                            if (pVal.ItemUID == "58")
                            {
                                SAP.Item callaza_loc_sboItem = null;
                                callaza_loc_sboItem = callaza_loc_sboForm.Items.Item("btZaokr");
                                callaza_loc_sboItem.Top = callaza_loc_sboForm.Items.Item("1").Top;
                                callaza_loc_sboItem.Left = callaza_loc_sboForm.ClientWidth - 100 - 5;
                                SAP.ComboBox callaza_loc_sboCombo = null;
                                SAP.Matrix callaza_loc_sboMatrix = null;
                                try
                                {
                                    callaza_loc_sboCombo = (SAP.ComboBox)callaza_loc_sboForm.Items.Item("74").Specific; ;
                                    // The currency comes from the shared
                                    // callaza_i_drCiselnikPokladen, not from the row looked up
                                    // above; any exception in this block is reported with the
                                    // ItemPressedF_01 message instead of being passed on.
                                    callaza_loc_sboCombo.Select(callaza_i_drCiselnikPokladen["Mena"].ToString(), SAP.BoSearchKey.psk_ByValue);
                                    callaza_loc_sboMatrix = (SAP.Matrix)callaza_loc_sboForm.Items.Item("71").Specific;
                                    if (!m_IsColumnsEditable(ref callaza_loc_sboMatrix, out callaza_i_sErrMsg))
                                    {
                                        callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                    }
                                }
                                catch
                                {
                                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna_ItemPressedF_01");
                                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                                finally
                                {
                                    // The matrix, combo and item wrappers are released in the
                                    // finally block whether or not the block above failed, and set
                                    // to null so no later line uses them.
                                    if (callaza_loc_sboMatrix != null)
                                    {
                                        Marshal.ReleaseComObject(callaza_loc_sboMatrix);
                                        callaza_loc_sboMatrix = null;
                                    }
                                    if (callaza_loc_sboCombo != null)
                                    {
                                        Marshal.ReleaseComObject(callaza_loc_sboCombo);
                                        callaza_loc_sboCombo = null;
                                    }
                                    if (callaza_loc_sboItem != null)
                                    {
                                        Marshal.ReleaseComObject(callaza_loc_sboItem);
                                        callaza_loc_sboItem = null;
                                    }
                                }
                            }
                            callaza_loc_sboForm.Freeze(false);
                            bOK = false;
                            callaza_loc_sboForm.Update();
                        }
                        break;
                    // Zaokrouhlení přijmu/výdaje
                    case "btZaokr":
                        if (pVal.FormMode == (int)SAP.BoFormMode.fm_ADD_MODE)
                        {
                            ZaokrouhleniCastky(pVal, POKLADNA_POHYB);
                        }
                        break;
                    // KL_Prijem and KL_Vydej hand over from one direction to the other on the
                    // CALLAZA_FVPOKL caller: leaving a "170" form marks CompletedP, clears
                    // SelectedP and sets ActivatedV so the next "426" load builds the V items;
                    // leaving any other form does the reverse for P. With a null caller nothing
                    // happens.
                    case "KL_Prijem":
                    case "KL_Vydej":
                        if (callaza_a_clsCallerForm != null)
                        {
                            switch (callaza_a_clsCallerForm.CALLAZA_p_FormName)
                            {
                                case "CALLAZA_FVPOKL":
                                    CALLAZA_FVPOKL callaza_loc_clsPokladnaControl = (CALLAZA_FVPOKL)callaza_a_clsCallerForm;
                                    if (pVal.FormTypeEx == "170")
                                    {
                                        callaza_loc_clsPokladnaControl.CALLAZA_p_CompletedP = true;
                                        callaza_loc_clsPokladnaControl.CALLAZA_p_SelectedP = false;
                                        callaza_loc_clsPokladnaControl.CALLAZA_p_ActivatedV = true;
                                    }
                                    else
                                    {
                                        callaza_loc_clsPokladnaControl.CALLAZA_p_CompletedV = true;
                                        callaza_loc_clsPokladnaControl.CALLAZA_p_SelectedV = false;
                                        callaza_loc_clsPokladnaControl.CALLAZA_p_ActivatedP = true;
                                    }
                                    callaza_a_clsCallerForm = null;
                                    callaza_loc_clsPokladnaControl = null;
                                    break;
                                default:
                                    break;
                            }
                            // The form is closed for any non-null caller, also when its form name
                            // is not CALLAZA_FVPOKL and no flags were changed.
                            callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID).Close();
                        }
                        break;
                    case "1":
                        // Item "1" first clears the 146/196 flag. After a successful add, if the
                        // form reports add mode, the title, ePokl and the series are set again in
                        // the same way as for items "57", "56" and "58".
                        callaza_i_bF146_196OK = false;
                        if (pVal.FormMode == (int)SAP.BoFormMode.fm_ADD_MODE && pVal.ActionSuccess)
                        {
                            callaza_loc_sboForm = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                            callaza_loc_sboForm.Freeze(true);
                            bOK = true;

                            DataRow callaza_loc_drCiselnikPokladen = GetKodPokladnyOnForm(pVal.FormUID);
                            if (callaza_loc_sboForm.TypeEx == "170")
                            {
                                callaza_i_sErrMsg = callaza_i_sTitlePrijem;
                            }
                            else
                            {
                                callaza_i_sErrMsg = callaza_i_sTitleVydaj;
                            }
                            callaza_loc_sboForm.Title = callaza_i_sErrMsg + callaza_loc_drCiselnikPokladen["KodPOkladny"].ToString();
                            SetValueOnOFormBeforeSave(callaza_loc_sboForm, POKLADNA_POHYB);
                            callaza_loc_sboForm.Freeze(false);
                            bOK = false;
                            callaza_loc_sboForm.Update();
                        }
                        break;
                    case "2":
                        // Item "2" only clears the 146/196 flag, so the next OK press goes through
                        // ItemPressedT's add-mode branch again.
                        callaza_i_bF146_196OK = false;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (bOK)
                {
                    callaza_loc_sboForm.Freeze(false);
                }
                if (callaza_loc_sboForm != null)
                {
                    Marshal.ReleaseComObject(callaza_loc_sboForm);
                    callaza_loc_sboForm = null;
                }
            }
        }

        /// <summary>
        /// Handling event "LOSE_FOCUS" for specific pokladna form.
        /// </summary>
        /// <param name="pVal">Item event.</param>
        static public void CALLAZA_m_HandleFormPokladna_LostFocusF(SAP.ItemEvent pVal)
        {
            try
            {
                if (pVal.FormMode == (int)SAP.BoFormMode.fm_ADD_MODE)
                {
                    switch (pVal.ItemUID)
                    {
                        case "71":
                            // Leaving the U_WELRILIO_PoklOp cell of a data row in matrix "71"
                            // fills account, description, tax code, project and dimensions from
                            // the typed operation, or shows a message when the code exists neither
                            // for the form's cash desk nor for "*".
                            if (pVal.Row > 0 // nesahám do Datasource
                                && pVal.ColUID == "U_WELRILIO_PoklOp") // Pokladní operace
                            {
                                WritePoklOperaceToMatrixRow(pVal, POKLADNA_POHYB);
                            }
                            break;
                        // Leaving item "5" copies sTypPokl into ePokl and lets
                        // CALLAZA_m_SetSeriesForm choose the series again for the DocDate now in
                        // the data source.
                        case "5":
                            SetValueOnOFormBeforeSave(pVal, POKLADNA_POHYB);
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Handling event "VALIDATE" for generic pokladna form.
        /// </summary>
        /// <param name="pVal">Item event.</param>
        static public void CALLAZA_m_HandleFormPokladna_ValidateF(SAP.ItemEvent pVal)
        {
            try
            {
                if (pVal.FormMode == (int)SAP.BoFormMode.fm_ADD_MODE)
                {
                    switch (pVal.ItemUID)
                    {
                        // Item "10" reapplies ePokl and the series only when its value actually
                        // changed, so passing through it without editing runs no series queries.
                        case "10":
                            if (pVal.ItemChanged)
                            {
                                SetValueOnOFormBeforeSave(pVal, POKLADNA_POHYB);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Handling of SAP event FormDataAdd for pokladna form.
        /// </summary>
        /// <param name="BusinessObjectInfo">Item event.</param>
        static public void CALLAZA_m_HandleFormPokladna_FormDataAddF(SAP.BusinessObjectInfo BusinessObjectInfo)
        {
            // Same freeze pattern as ItemPressedF: bOK marks the frozen state so the finally block
            // unfreezes on error, and the form is released there.
            bool bOK = false;
            SAP.Form callaza_loc_sboForm = null;
            try
            {
                callaza_loc_sboForm = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(BusinessObjectInfo.FormUID);

                callaza_loc_sboForm.Freeze(true);
                bOK = true;


                DataRow callaza_loc_drCiselnikPokladen = GetKodPokladnyOnForm(BusinessObjectInfo.FormUID);
                // Only a successful add refreshes the display: the row for the code on the form is
                // re-queried and UDZusPkl, edMenPokl and edMena are filled from it with those
                // three fields disabled. A failed add only unfreezes and updates the form.
                if (BusinessObjectInfo.ActionSuccess)
                {
                    ReloadMenaAndZustatekPokladny(ref callaza_loc_drCiselnikPokladen);
                    callaza_loc_sboForm.Items.Item("edZusvPokl").Enabled = false;
                    callaza_loc_sboForm.Items.Item("edMenPokl").Enabled = false;
                    callaza_loc_sboForm.Items.Item("edMena").Enabled = false;
                    ((SAPbouiCOM.UserDataSource)callaza_loc_sboForm.DataSources.UserDataSources.Item("UDZusPkl")).ValueEx = callaza_loc_drCiselnikPokladen["ZustatekVPokladne"].ToString();
                    callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_loc_sboForm, "edMenPokl", callaza_loc_drCiselnikPokladen["MenaPokladny"].ToString());
                    callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_loc_sboForm, "edMena", callaza_loc_drCiselnikPokladen["Mena"].ToString());
                }
                callaza_loc_sboForm.Freeze(false);
                bOK = false;
                callaza_loc_sboForm.Update();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (bOK)
                {
                    callaza_loc_sboForm.Freeze(false);
                }
                if (callaza_loc_sboForm != null)
                {
                    Marshal.ReleaseComObject(callaza_loc_sboForm);
                    callaza_loc_sboForm = null;
                }
            }
        }
        /// <summary>
        /// Handling of SAP event SetFormModes for pokladna form.
        /// </summary>
        /// <param name="BusinessObjectInfo">Item event.</param>
        static public void CALLAZA_m_HandleFormPokladna_SetFormModes(SAP.BusinessObjectInfo BusinessObjectInfo)
        {
            // Runs on a mode change whatever the new mode is: rebuilds the title and refreshes
            // balance and currencies from a fresh query for the code on the form, leaving the
            // three display fields disabled.
            bool bOK = false;
            SAP.Form callaza_loc_sboForm = null;
            try
            {
                callaza_loc_sboForm = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(BusinessObjectInfo.FormUID);

                callaza_loc_sboForm.Freeze(true);
                bOK = true;

                DataRow callaza_loc_drCiselnikPokladen = GetKodPokladnyOnForm(BusinessObjectInfo.FormUID);

                if (callaza_loc_sboForm.TypeEx == "170")
                {
                    callaza_i_sErrMsg = callaza_i_sTitlePrijem;
                }
                else
                {
                    callaza_i_sErrMsg = callaza_i_sTitleVydaj;
                }
                callaza_loc_sboForm.Title = callaza_i_sErrMsg + callaza_loc_drCiselnikPokladen["KodPOkladny"].ToString();

                ReloadMenaAndZustatekPokladny(ref callaza_loc_drCiselnikPokladen);
                callaza_loc_sboForm.Items.Item("edZusvPokl").Enabled = false;
                callaza_loc_sboForm.Items.Item("edMenPokl").Enabled = false;
                callaza_loc_sboForm.Items.Item("edMena").Enabled = false;
                ((SAPbouiCOM.UserDataSource)callaza_loc_sboForm.DataSources.UserDataSources.Item("UDZusPkl")).ValueEx = callaza_loc_drCiselnikPokladen["ZustatekVPokladne"].ToString();
                callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_loc_sboForm, "edMenPokl", callaza_loc_drCiselnikPokladen["MenaPokladny"].ToString());
                callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_loc_sboForm, "edMena", callaza_loc_drCiselnikPokladen["Mena"].ToString());

                callaza_loc_sboForm.Freeze(false);
                bOK = false;
                callaza_loc_sboForm.Update();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (bOK)
                {
                    callaza_loc_sboForm.Freeze(false);
                }
                if (callaza_loc_sboForm != null)
                {
                    Marshal.ReleaseComObject(callaza_loc_sboForm);
                    callaza_loc_sboForm = null;
                }
            }
        }
        /// <summary>
        /// Handling of SAP event SetFormModes for pokladna form.
        /// </summary>
        /// <param name="callaza_a_sboForm">Pokladna form.</param>
        /// <param name="callaza_a_bAdd">Disable series combo.</param>
        static public void CALLAZA_m_HandleFormPokladna_SetFormModes(SAP.Form callaza_a_sboForm, Boolean callaza_a_bAdd)
        {
            // Unlike the BusinessObjectInfo overload, this one gets the form from the caller and
            // does not release it; it only unfreezes it in the finally block when an exception
            // left it frozen.
            bool bOK = false;
            try
            {
                DataRow callaza_loc_drCiselnikPokladen = GetKodPokladnyOnForm(callaza_a_sboForm.UniqueID);

                callaza_a_sboForm.Freeze(true);
                bOK = true;

                if (callaza_a_sboForm.TypeEx == "170")
                {
                    callaza_i_sErrMsg = callaza_i_sTitlePrijem;
                }
                else
                {
                    callaza_i_sErrMsg = callaza_i_sTitleVydaj;
                }
                callaza_a_sboForm.Title = callaza_i_sErrMsg + callaza_loc_drCiselnikPokladen["KodPOkladny"].ToString();

                // callaza_a_bAdd only disables item "87"; passing false does not enable it again.
                if (callaza_a_bAdd == true)
                {
                    callaza_a_sboForm.Items.Item("87").Enabled = false;
                }

                callaza_a_sboForm.Items.Item("edZusvPokl").Enabled = false;
                callaza_a_sboForm.Items.Item("edMenPokl").Enabled = false;
                callaza_a_sboForm.Items.Item("edMena").Enabled = false;
                // Only add mode shows a live balance from the query; in any other mode UDZusPkl is
                // set to "0" and both currency fields are cleared.
                if (callaza_a_sboForm.Mode == SAPbouiCOM.BoFormMode.fm_ADD_MODE)
                {
                    ReloadMenaAndZustatekPokladny(ref callaza_loc_drCiselnikPokladen);
                    ((SAPbouiCOM.UserDataSource)callaza_a_sboForm.DataSources.UserDataSources.Item("UDZusPkl")).ValueEx = callaza_loc_drCiselnikPokladen["ZustatekVPokladne"].ToString();
                    callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "edMenPokl", callaza_loc_drCiselnikPokladen["MenaPokladny"].ToString());
                    callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "edMena", callaza_loc_drCiselnikPokladen["Mena"].ToString());
                }
                else
                {
                    ((SAPbouiCOM.UserDataSource)callaza_a_sboForm.DataSources.UserDataSources.Item("UDZusPkl")).ValueEx = "0";
                    callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "edMenPokl", "");
                    callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "edMena", "");
                }

                callaza_a_sboForm.Freeze(false);
                bOK = false;
                callaza_a_sboForm.Update();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (bOK)
                {
                    callaza_a_sboForm.Freeze(false);
                }
            }
        }


        /// <summary>
        /// Handling of recort move for pokladna form.
        /// </summary>
        static public void CALLAZA_m_HandleFormPokladna_RecordMove(SAP.Form callaza_a_sboForm, string callaza_a_sMode, CALLAZA.Base.Form.CALLAZA_Form callaza_a_clsCallerForm)
        {
            // Moves the form to the first, previous, next or last document of the Init cash desk
            // for callaza_a_sMode "F", "P", "N" or "L". The current number is read from item "3",
            // the matching template is filled with table, code and number, and the returned entry
            // is opened either through the caller's FindKey and menu "1281" or, in find mode, by
            // typing it into item "3" and pressing item "1". With no usable entry a message naming
            // the cash desk is shown.
            try
            {
                Boolean callaza_loc_bDocEntry = false;


                string callaza_loc_sDocNum = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_a_sboForm, "3").ToString();
                string callaza_loc_sqlsel = "";
                // ORCT for form type "170" and OVPM for every other type, the same split as the
                // titles.
                string callaza_loc_sTable = (callaza_a_sboForm.TypeEx == "170" ? "ORCT" : "OVPM");
                string callaza_loc_sDocEntry = "";
                string callaza_loc_sErrNum = "";
                string callaza_loc_sReplMsg = "";

                // With no number there is nothing to step from: "P" becomes "L" with EOF as the
                // replacement message, and "N" becomes "F". Example: "P" on an empty form loads
                // the last document and, if the query reports er "1", shows the EOF message.
                if (callaza_loc_sDocNum == "")
                {
                    // pokladna je úplně prázdná
                    if (callaza_a_sMode == "P")
                    {
                        callaza_a_sMode = "L";
                        callaza_loc_sReplMsg = "EOF";
                    }
                    else if (callaza_a_sMode == "N")
                    {
                        callaza_a_sMode = "F";
                    }
                }

                // Only F, P, N and L build a query; F and L need no document number, while P and N
                // pass the current one as callaza_parameter2.
                switch (callaza_a_sMode)
                {
                    case "F":
                        callaza_loc_sqlsel = callaza_i_sSelectDocNumF.Replace("callaza_parameter0", callaza_loc_sTable);
                        callaza_loc_sqlsel = callaza_loc_sqlsel.Replace("callaza_parameter1", EscapeSqlValue(callaza_i_sKodPokladny));
                        break;
                    case "P":
                        callaza_loc_sqlsel = callaza_i_sSelectDocNumP.Replace("callaza_parameter0", callaza_loc_sTable);
                        callaza_loc_sqlsel = callaza_loc_sqlsel.Replace("callaza_parameter1", EscapeSqlValue(callaza_i_sKodPokladny));
                        callaza_loc_sqlsel = callaza_loc_sqlsel.Replace("callaza_parameter2", EscapeSqlValue(callaza_loc_sDocNum));
                        break;
                    case "N":
                        callaza_loc_sqlsel = callaza_i_sSelectDocNumN.Replace("callaza_parameter0", callaza_loc_sTable);
                        callaza_loc_sqlsel = callaza_loc_sqlsel.Replace("callaza_parameter1", EscapeSqlValue(callaza_i_sKodPokladny));
                        callaza_loc_sqlsel = callaza_loc_sqlsel.Replace("callaza_parameter2", EscapeSqlValue(callaza_loc_sDocNum));
                        break;
                    case "L":
                        callaza_loc_sqlsel = callaza_i_sSelectDocNumL.Replace("callaza_parameter0", callaza_loc_sTable);
                        callaza_loc_sqlsel = callaza_loc_sqlsel.Replace("callaza_parameter1", EscapeSqlValue(callaza_i_sKodPokladny));
                        break;
                    default:
                        break;
                }

                DataTable dt = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_loc_sqlsel);
                // With one row its dn and er are taken, and the entry counts only if dn is neither
                // empty nor "0". With two rows the first row is used if its dn qualifies,
                // otherwise the second. Zero or more than two rows give no entry.
                switch (dt.Rows.Count)
                {
                    case 1:
                        callaza_loc_sDocEntry = dt.Rows[0]["dn"].ToString();
                        callaza_loc_sErrNum = dt.Rows[0]["er"].ToString();
                        if (callaza_loc_sDocEntry != "" && callaza_loc_sDocEntry != "0")
                        {
                            callaza_loc_bDocEntry = true;
                        }
                        break;
                    case 2:
                        callaza_loc_sDocEntry = dt.Rows[0]["dn"].ToString();
                        if (callaza_loc_sDocEntry != "" && callaza_loc_sDocEntry != "0")
                        {
                            callaza_loc_bDocEntry = true;
                            callaza_loc_sErrNum = dt.Rows[0]["er"].ToString();
                        }
                        else
                        {
                            callaza_loc_sDocEntry = dt.Rows[1]["dn"].ToString();
                            if (callaza_loc_sDocEntry != "" && callaza_loc_sDocEntry != "0")
                            {
                                callaza_loc_bDocEntry = true;
                                callaza_loc_sErrNum = dt.Rows[1]["er"].ToString();
                            }
                        }

                        break;
                    default:
                        break;
                }

                if (callaza_loc_bDocEntry == true)
                {
                    // er "1" is replaced only when the mode was changed above for "P" on an empty
                    // form; in every other case er is used as it came back.
                    if (callaza_loc_sErrNum == "1" && callaza_loc_sReplMsg != "")
                    {
                        callaza_loc_sErrNum = callaza_loc_sReplMsg;
                    }
                    // Only the texts BOF and EOF produce a status bar warning with the add-on's
                    // matching message; any other er value shows nothing.
                    switch (callaza_loc_sErrNum)
                    {
                        case "BOF":
                            callaza_loc_sErrNum = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_p_MessageBOF;
                            break;
                        case "EOF":
                            callaza_loc_sErrNum = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_p_MessageEOF;
                            break;
                        default:
                            callaza_loc_sErrNum = "";
                            break;
                    }

                    if (callaza_loc_sErrNum != "")
                    {
                        callaza_i_clsAddOn.CALLAZA_p_SboApplication.StatusBar.SetText(callaza_loc_sErrNum, SAP.BoMessageTime.bmt_Short, SAP.BoStatusBarMessageType.smt_Warning);
                    }

                    // Outside find mode the entry is stored as FindKey on the caller, cast to
                    // CALLAZA_SAPFORM, before menu item "1281" is activated. In find mode it is
                    // typed into item "3" and item "1" is pressed.
                    if (callaza_a_sboForm.Mode != SAP.BoFormMode.fm_FIND_MODE)
                    {
                        CALLAZA_SAPFORM callaza_loc_sForm;
                        callaza_loc_sForm = ((CALLAZA_SAPFORM)callaza_a_clsCallerForm);
                        callaza_loc_sForm.CALLAZA_p_FindKey = callaza_loc_sDocEntry;

                        callaza_i_clsAddOn.CALLAZA_p_SboApplication.ActivateMenuItem("1281");
                    }
                    else
                    {
                        callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "3", callaza_loc_sDocEntry);
                        callaza_a_sboForm.Items.Item("1").Click(SAP.BoCellClickType.ct_Regular);
                    }
                }
                else
                {
                    // The RecordMove_01 text is followed directly by the Init cash desk code.
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormPokladna_RecordMove_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg + callaza_i_sKodPokladny;
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region Privátní metody

        /// <summary>
        /// Doubles single quotes so the value can be placed into a quoted SQL literal.
        /// </summary>
        private static string EscapeSqlValue(string a_sValue)
        {
            // Example: A'B becomes A''B. A null input returns null, and string.Replace with a null
            // replacement removes the placeholder from the template.
            return a_sValue == null ? null : a_sValue.Replace("'", "''");
        }

        /// <summary>
        /// Fills a matrix row from the default operation chosen in cmKPoklO, but only when the
        /// row's account cell is blank. It writes the operation's account and code into the row and
        /// then calls WritePoklOperaceToMatrixRow, which looks the operation up again and fills the
        /// other columns. The form is frozen only while writing; form and matrix are released in
        /// the finally block.
        /// </summary>
        private static void WriteDefaultValuePokladnaToMatrixRow(ref SAP.ItemEvent pVal, PokladnaPohyb PokladnaPohyb)
        {
            bool bOK = false;
            SAP.Form callaza_loc_sboForm = null;
            SAP.Matrix callaza_loc_sboMatrix = null;

            try
            {
                callaza_loc_sboMatrix = (SAP.Matrix)callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID).Items.Item(pVal.ItemUID).Specific;

                string sAccount = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_loc_sboMatrix, callaza_i_sColAccount, pVal.Row);
                if (sAccount.Trim() == String.Empty)
                {
                    // A null row means cmKPoklO is empty or no operation matched; the called
                    // methods have already shown their message, so nothing is written.
                    DataRow callaza_loc_drDefaultPoklOper = GetSelectedVychoziPokladniOperaceOnForm(pVal, PokladnaPohyb);

                    if (callaza_loc_drDefaultPoklOper != null)
                    {
                        callaza_loc_sboForm = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                        callaza_loc_sboForm.Freeze(true);
                        bOK = true;

                        callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_loc_sboMatrix, callaza_i_sColAccount, pVal.Row, callaza_loc_drDefaultPoklOper["UcetpokladniOperace"].ToString());
                        callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(callaza_loc_sboMatrix, "U_WELRILIO_PoklOp", pVal.Row, callaza_loc_drDefaultPoklOper["KodPOkladniOperace"].ToString());
                        // WritePoklOperaceToMatrixRow reads the operation code back from
                        // U_WELRILIO_PoklOp of this row, so the code must be written first; it
                        // also writes the account column again from the same operation row.
                        WritePoklOperaceToMatrixRow(pVal, POKLADNA_POHYB);

                        callaza_loc_sboForm.Freeze(false);
                        bOK = false;
                        callaza_loc_sboForm.Update();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (bOK)
                {
                    callaza_loc_sboForm.Freeze(false);
                }
                if (callaza_loc_sboForm != null)
                {
                    Marshal.ReleaseComObject(callaza_loc_sboForm);
                    callaza_loc_sboForm = null;
                }
                if (callaza_loc_sboMatrix != null)
                {
                    Marshal.ReleaseComObject(callaza_loc_sboMatrix);
                    callaza_loc_sboMatrix = null;
                }
            }
        }

        /// <summary>
        /// Resolves the form from the event's FormUID and hands it to the form overload.
        /// </summary>
        private static void SetValueOnOFormBeforeSave(SAP.ItemEvent pVal, PokladnaPohyb PokPohyb)
        {
            try
            {
                SAP.Form callaza_loc_sboForm;
                callaza_loc_sboForm = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                SetValueOnOFormBeforeSave(callaza_loc_sboForm, PokPohyb);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Copies the code shown in sTypPokl into the bound item ePokl, so the U_WELRILIO_Pokl
        /// field saved with the document holds the current cash desk, and then lets
        /// CALLAZA_m_SetSeriesForm choose the series for the given direction.
        /// </summary>
        private static void SetValueOnOFormBeforeSave(SAP.Form callaza_a_sboForm, PokladnaPohyb PokPohyb)
        {
            try
            {
                callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "ePokl", callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_a_sboForm, "sTypPokl"));
                CALLAZA_m_SetSeriesForm(ref callaza_a_sboForm, PokPohyb);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the operation row for the code selected in cmKPoklO and the cash desk in
        /// sTypPokl; an empty combo shows a message and returns null without searching.
        /// </summary>
        private static DataRow GetSelectedVychoziPokladniOperaceOnForm(SAP.ItemEvent pVal, PokladnaPohyb PokladnaPohyb)
        {
            string callaza_loc_sKodPoklOp = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(pVal.FormUID, "cmKPoklO").ToString();
            if (callaza_loc_sKodPoklOp == "")
            {
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "GetSelectedVychoziPokladniOperaceOnForm_01");
                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                return null;
            }
            else
            {
                return GetPokladniOperace(callaza_loc_sKodPoklOp, callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(pVal.FormUID, "sTypPokl").ToString(), PokladnaPohyb);
            }
        }
        /// <summary>
        /// Find Pokladni Operace for Pokladna
        /// </summary>
        /// <param name="KodPokladnIOperace">Kod Pokladni Operace</param>
        /// <param name="KodPokladny">Kod Pokladny</param>
        /// <param name="PokladnaPohyb">Pokladna Pohyb</param>
        /// <returns></returns>
        private static DataRow GetPokladniOperace(string KodPokladnIOperace, string KodPokladny, PokladnaPohyb PokladnaPohyb)
        {
            try
            {
                // Codes are compared ignoring case, the type exactly against the text P or V. An
                // empty or null operation code skips the scan and falls through to the "*" step.
                if (!string.IsNullOrEmpty(KodPokladnIOperace))
                {
                    foreach (DataRow callaza_loc_drPokladneOperace in callaza_i_dtPokladniOperace.Rows)
                    {
                        if (callaza_loc_drPokladneOperace["KodPOkladniOperace"].ToString().ToUpper() == KodPokladnIOperace.ToUpper() && callaza_loc_drPokladneOperace["KodPOkladny"].ToString().ToUpper() == KodPokladny.ToUpper() && callaza_loc_drPokladneOperace["TypPokladniOperace"].ToString() == PokladnaPohyb.ToString())
                        {
                            return callaza_loc_drPokladneOperace;
                        }
                    }
                }
                // Example: operation ABC, cash desk K1, type P. With no K1 row the search repeats
                // with "*"; a row ABC, "*", P is returned if present, otherwise the message shows
                // ABC and "*", because the second call reports the wildcard code.
                if (KodPokladny != "*")
                {
                    // Try to find for any Kod Pokladny.
                    return GetPokladniOperace(KodPokladnIOperace, "*", PokladnaPohyb);
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "GetPokladniOperace_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", KodPokladnIOperace);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", KodPokladny);
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return null;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Selects in combo "87" the series whose prefix comes from the shared cash desk row and
        /// whose indicator matches the DocDate in the ORCT or OVPM data source. The indicator query
        /// takes the date, the series query the prefix and indicator, and only the first series row
        /// is used. If it equals the current Series nothing changes; if the combo lacks it, or no
        /// row comes back, a message says so. Exceptions are shown and not passed on.
        /// </summary>
        private static void CALLAZA_m_SetSeriesForm(ref SAP.Form callaza_loc_sboForm, PokladnaPohyb callaza_a_oPokPohyb)
        {
            // bOK1 records that the wanted series is among the combo values; bOK2 marks that the
            // form is frozen, so the finally block can unfreeze it after a failed select.
            bool bOK1 = false;
            bool bOK2 = false;

            try
            {
                string sqlsel;
                string callaza_loc_sTable = "";
                string callaza_loc_sPrefix = "";

                string callaza_loc_sKodPokladny;
                callaza_loc_sKodPokladny = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_loc_sboForm, "sTypPokl").ToString();
                if (callaza_a_oPokPohyb == PokladnaPohyb.P)
                {
                    callaza_loc_sTable = "ORCT";
                    callaza_loc_sPrefix = callaza_i_drCiselnikPokladen["PrefixPrijem"].ToString();
                }
                else
                {
                    callaza_loc_sTable = "OVPM";
                    callaza_loc_sPrefix = callaza_i_drCiselnikPokladen["PrefixVydej"].ToString();
                }

                // DocDate is read from row 0 of the header data source in the form it is stored
                // there and passed as text into the indicator query.
                string callaza_loc_sValue = callaza_loc_sboForm.DataSources.DBDataSources.Item(callaza_loc_sTable).GetValue("DocDate", 0);
                sqlsel = callaza_i_sSelectIndicator.Replace("callaza_parameter", EscapeSqlValue(callaza_loc_sValue));
                string callaza_loc_sIndicator;
                callaza_loc_sIndicator = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sqlsel);
                sqlsel = callaza_i_sSelectSeries.Replace("callaza_parameter1", EscapeSqlValue(callaza_loc_sPrefix));
                sqlsel = sqlsel.Replace("callaza_parameter2", EscapeSqlValue(callaza_loc_sIndicator));
                DataTable dt = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sqlsel);

                // The first row of the series query decides; any further rows are ignored.
                if (dt.Rows.Count > 0)
                {
                    string callaza_loc_oSeries = callaza_loc_sboForm.DataSources.DBDataSources.Item(callaza_loc_sTable).GetValue("Series", 0);
                    string callaza_loc_sSeries = dt.Rows[0]["Series"].ToString();

                    // A series that already matches the data source is left alone, so repeated
                    // calls do not reselect the combo.
                    if (callaza_loc_sSeries != callaza_loc_oSeries)
                    {
                        SAP.Item oItem;
                        SAP.ComboBox oCmb;
                        oItem = callaza_loc_sboForm.Items.Item("87");
                        oCmb = (SAP.ComboBox)oItem.Specific;

                        // The values are scanned by value first, so a series missing from the
                        // combo leads to the message below instead of a failing Select.
                        foreach (SAP.ValidValue oVV in oCmb.ValidValues)
                        {
                            if (oVV.Value == callaza_loc_sSeries)
                            {
                                bOK1 = true;
                                break;
                            }
                        }

                        if (bOK1)
                        {
                            callaza_loc_sboForm.Freeze(true);
                            bOK2 = true;
                            oCmb.Select(callaza_loc_sSeries, SAP.BoSearchKey.psk_ByValue);
                            callaza_loc_sboForm.Freeze(false);
                            bOK2 = false;
                            callaza_loc_sboForm.Update();
                        }
                        else
                        {
                            // The message names the series by its SeriesName from the query, not
                            // by its number.
                            string callaza_loc_sValidValue = dt.Rows[0]["SeriesName"].ToString();
                            //Radu nelze automaticky nastavit, k datu %par1% je v rámci book. okruhu jiné obdobj
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SetSeriesForm_02");
                            callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_loc_sValidValue);
                            callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                        }
                    }
                }
                else
                {
                    //there is no Radu 'code %par1%' for given book.time 'code %par2%'
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SetSeriesForm_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_loc_sPrefix);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", callaza_loc_sIndicator);
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                }
            }
            catch (Exception ex)
            {
                // The error is shown and swallowed, so callers such as the load handlers go on
                // with the next step.
                bOK1 = false;
                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "OK", "", "");
            }
            finally
            {
                if (bOK2)
                {
                    callaza_loc_sboForm.Freeze(false);
                }
            }
        }

        /// <summary>
        /// Adds a rounding difference to the last row of matrix "71". The amount is taken from item
        /// "77" when item "74" holds the local currency and from item "82" otherwise, stripped of
        /// its currency code and parsed. It is rounded with the cash desk's ZpusobZaokrouhledni and
        /// ZaokrouhlitNa settings, and the difference goes into the row with the direction's
        /// rounding account and a fixed description.
        /// </summary>
        private static void ZaokrouhleniCastky(SAP.ItemEvent pVal, PokladnaPohyb PokladnaPohyb)
        {
            bool bOK = false;
            SAP.Form callaza_loc_sboForm = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            try
            {
                string callaza_loc_sKodMeny = "";
                string callaza_loc_sKodMenyP = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_loc_sboForm, "74").ToString();
                // The same test later picks amount column "5" or "10000024", so the difference is
                // written in the currency in which it was computed.
                if (callaza_loc_sKodMenyP == callaza_i_clsAddOn.CALLAZA_p_LocalCurrency)
                {
                    callaza_loc_sKodMeny = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_OdstranKodMeny(callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(pVal.FormUID, "77").ToString());
                }
                else
                {
                    callaza_loc_sKodMeny = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_OdstranKodMeny(callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(pVal.FormUID, "82").ToString());
                }
                decimal callaza_loc_fCastkaPokl;
                callaza_loc_fCastkaPokl = (callaza_i_clsAddOn.CALLAZA_p_Form.CALLAZA_m_ParseDecimal(callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_loc_sKodMeny)));
                decimal callaza_loc_fCastkaVysl = 0;

                ZaokruhlitAko ZaokruhlitJak;
                // UP and DOWN are matched after ToUpper, so any case works; every other value,
                // empty included, means Normal.
                switch (callaza_i_drCiselnikPokladen["ZpusobZaokrouhledni"].ToString().ToUpper())
                {
                    case "UP":
                        ZaokruhlitJak = ZaokruhlitAko.Hore;
                        break;
                    case "DOWN":
                        ZaokruhlitJak = ZaokruhlitAko.Dole;
                        break;
                    default:
                        ZaokruhlitJak = ZaokruhlitAko.Normal;
                        break;
                }
                // Example: 123.37 with "50" and Normal has integer part 123 and fraction 0.37,
                // between 0.25 and 0.75, so the result is 123.5 and the difference 0.13. Any value
                // other than "10", "50" or "00" rounds to the TotalsAccuracy places.
                switch (callaza_i_drCiselnikPokladen["ZaokrouhlitNa"].ToString())
                {
                    case "10":
                        callaza_loc_fCastkaVysl = CALLAZA_m_ZaokruhliSpecial(ZaokruhlitNa.Desiatniky, ZaokruhlitJak, callaza_loc_fCastkaPokl, callaza_i_iSumDec);
                        break;
                    case "50":
                        callaza_loc_fCastkaVysl = CALLAZA_m_ZaokruhliSpecial(ZaokruhlitNa.Patdesiatniky, ZaokruhlitJak, callaza_loc_fCastkaPokl, callaza_i_iSumDec);
                        break;
                    case "00":
                        callaza_loc_fCastkaVysl = CALLAZA_m_ZaokruhliSpecial(ZaokruhlitNa.Cele, ZaokruhlitJak, callaza_loc_fCastkaPokl, callaza_i_iSumDec);
                        break;
                    default:
                        callaza_loc_fCastkaVysl = CALLAZA_m_ZaokruhliSpecial(ZaokruhlitNa.Standard, ZaokruhlitJak, callaza_loc_fCastkaPokl, callaza_i_iSumDec);
                        break;
                }
                // A zero difference means the amount is already rounded; the warning is shown and
                // the method returns before the form is frozen, so nothing has to be unfrozen.
                decimal callaza_loc_fRozdil = decimal.Round(callaza_loc_fCastkaVysl - callaza_loc_fCastkaPokl, 4);
                if (callaza_loc_fRozdil == 0)
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "ZaokrouhleniCastky_01");
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, SAP.BoMessageTime.bmt_Short, SAP.BoStatusBarMessageType.smt_Warning);
                    return;
                }

                SAP.OptionBtn callaza_loc_sboOptBtn = (SAP.OptionBtn)callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID).Items.Item("58").Specific;
                SAP.Matrix callaza_loc_sboMatrix;

                // The row is written only when option "58" is selected; otherwise the method
                // returns quietly, also before freezing.
                if (callaza_loc_sboOptBtn.Selected)
                {
                    callaza_loc_sboMatrix = (SAP.Matrix)callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID).Items.Item("71").Specific;
                }
                else
                {
                    return;
                }

                // RowCount is used as the row index, so the difference goes into the last row of
                // the matrix, overwriting what that row holds.
                int callaza_loc_iMatrixCnt = callaza_loc_sboMatrix.RowCount;

                callaza_loc_sboForm.Freeze(true);
                bOK = true;

                string callaza_loc_sqlsel = "";
                string callaza_loc_sValidValue = "";
                bool callaza_loc_bMatrixOK = true;

                if (PokladnaPohyb == PokladnaPohyb.P)
                {
                    // The rounding account is used only if its query returns the form currency or
                    // the literal "##"; otherwise the form is unfrozen, callaza_loc_bMatrixOK is
                    // cleared and the message shows the account and the returned value.
                    callaza_loc_sqlsel = callaza_i_sSelectPoklUcetZaokr.Replace("callaza_parameter1", EscapeSqlValue(callaza_i_drCiselnikPokladen["UcetZaokrouhleniPrijem"].ToString()));
                    callaza_loc_sValidValue = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_loc_sqlsel);
                    if (callaza_loc_sValidValue == callaza_loc_sKodMenyP || callaza_loc_sValidValue == "##")
                    {
                        callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_loc_sboMatrix, callaza_i_sColAccount, callaza_loc_iMatrixCnt, callaza_i_drCiselnikPokladen["UcetZaokrouhleniPrijem"].ToString());
                    }
                    else
                    {
                        callaza_loc_sboForm.Freeze(false);
                        bOK = false;
                        callaza_loc_bMatrixOK = false;
                        //Je nutné vybrat zúčtovací účet
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "ZaokrouhleniCastky_03");
                        callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + " " + callaza_i_drCiselnikPokladen["UcetZaokrouhleniPrijem"].ToString() + " / " + callaza_loc_sValidValue, 1, "", "", "");
                    }
                }
                // P and V are tested separately; only the block for the current direction writes,
                // the other does nothing.
                if (PokladnaPohyb == PokladnaPohyb.V)
                {
                    callaza_loc_sqlsel = callaza_i_sSelectPoklUcetZaokr.Replace("callaza_parameter1", EscapeSqlValue(callaza_i_drCiselnikPokladen["UcetZaokrouhleniVydej"].ToString()));
                    callaza_loc_sValidValue = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_loc_sqlsel);
                    if (callaza_loc_sValidValue == callaza_loc_sKodMenyP || callaza_loc_sValidValue == "##")
                    {
                        callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_loc_sboMatrix, callaza_i_sColAccount, callaza_loc_iMatrixCnt, callaza_i_drCiselnikPokladen["UcetZaokrouhleniVydej"].ToString());
                    }
                    else
                    {
                        callaza_loc_sboForm.Freeze(false);
                        bOK = false;
                        callaza_loc_bMatrixOK = false;
                        //Je nutné vybrat zúčtovací účet
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "ZaokrouhleniCastky_03");
                        callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + " " + callaza_i_drCiselnikPokladen["UcetZaokrouhleniVydej"].ToString() + " / " + callaza_loc_sValidValue, 1, "", "", "");
                    }
                }

                if (callaza_loc_bMatrixOK)
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "ZaokrouhleniCastky_02");
                    // The description is the ZaokrouhleniCastky_02 text, and the difference is
                    // turned back into SAP number format before it is written.
                    callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_loc_sboMatrix, "3", callaza_loc_iMatrixCnt, callaza_i_sErrMsg);

                    if (callaza_loc_sKodMenyP == callaza_i_clsAddOn.CALLAZA_p_LocalCurrency)
                    {
                        callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_loc_sboMatrix, "5", callaza_loc_iMatrixCnt, callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_loc_fRozdil.ToString()));
                    }
                    else
                    {
                        callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_loc_sboMatrix, "10000024", callaza_loc_iMatrixCnt, callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_loc_fRozdil.ToString()));
                    }

                    callaza_loc_sboForm.Freeze(false);
                    bOK = false;
                    callaza_loc_sboForm.Update();
                }
            }
            catch (Exception ex)
            {
                // On an exception while frozen the form is unfrozen, updated and released before
                // the exception is passed on; if it was not frozen, the exception is passed on at
                // once.
                if (bOK == true)
                {
                    callaza_loc_sboForm.Freeze(false);
                    callaza_loc_sboForm.Update();
                    Marshal.ReleaseComObject(callaza_loc_sboForm);
                    callaza_loc_sboForm = null;
                }
                throw ex;
            }
        }

        /// <summary>
        /// Fills one row of matrix "71" from the operation whose code sits in that row's
        /// U_WELRILIO_PoklOp cell, for the cash desk in sTypPokl and the given direction.
        /// ExistPokladniOperace checks first, so an unknown code gives one message naming it.
        /// Account, description column "3" and tax column "4" are written directly, project and
        /// dimensions only into editable columns.
        /// </summary>
        private static void WritePoklOperaceToMatrixRow(SAP.ItemEvent pVal, PokladnaPohyb PokladnaPohyb)
        {
            bool bOK = false;
            SAP.Form callaza_loc_sboForm = null;
            SAP.Matrix callaza_loc_sboMatrix = null;

            try
            {
                callaza_loc_sboMatrix = (SAP.Matrix)callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID).Items.Item("71").Specific;
                string callaza_loc_sKodPokladny = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(pVal.FormUID, "sTypPokl").ToString();
                string callaza_loc_sKodPoklOper = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_loc_sboMatrix, "U_WELRILIO_PoklOp", pVal.Row);

                // Existence is checked without messages, so GetPokladniOperace below runs only
                // when a matching row is known to exist for the cash desk or for "*".
                if (ExistPokladniOperace(callaza_loc_sKodPoklOper, callaza_loc_sKodPokladny, PokladnaPohyb))
                {
                    DataRow callaza_loc_drDefaultPoklOper = GetPokladniOperace(callaza_loc_sKodPoklOper, callaza_loc_sKodPokladny, PokladnaPohyb);
                    if (callaza_loc_drDefaultPoklOper != null)
                    {
                        callaza_loc_sboForm = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                        callaza_loc_sboForm.Freeze(true);
                        bOK = true;
                        callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_loc_sboMatrix, callaza_i_sColAccount, pVal.Row, callaza_loc_drDefaultPoklOper["UcetpokladniOperace"].ToString());
                        callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_loc_sboMatrix, "3", pVal.Row, callaza_loc_drDefaultPoklOper["NazevPokladniOperace"].ToString());
                        callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_loc_sboMatrix, "4", pVal.Row, callaza_loc_drDefaultPoklOper["KodDPH"].ToString());

                        // Project and dimension columns can be read-only on the form, so each is
                        // checked for Editable before writing; columns "3" and "4" are written
                        // without this check.
                        if (callaza_loc_sboMatrix.Columns.Item("10000010").Editable)
                        {
                            callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_loc_sboMatrix, "10000010", pVal.Row, callaza_loc_drDefaultPoklOper["Projekt"].ToString());
                        }

                        string callaza_loc_sValString = callaza_loc_drDefaultPoklOper["ProfitCntr"].ToString();

                        // With style "S" each active dimension 2 to 5 goes into its own column,
                        // and the profit center cell still receives ProfitCntr alone.
                        if (_sUseMltDims == "Y" && _sMDStyle == "S")
                        {
                            if (_htActiveDim.ContainsKey("2") && callaza_loc_sboMatrix.Columns.Item("10000036").Editable)
                            {
                                callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_loc_sboMatrix, "10000036", pVal.Row, callaza_loc_drDefaultPoklOper["ProfitCnt2"].ToString());
                            }

                            if (_htActiveDim.ContainsKey("3") && callaza_loc_sboMatrix.Columns.Item("10000038").Editable)
                            {
                                callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_loc_sboMatrix, "10000038", pVal.Row, callaza_loc_drDefaultPoklOper["ProfitCnt3"].ToString());
                            }

                            if (_htActiveDim.ContainsKey("4") && callaza_loc_sboMatrix.Columns.Item("10000040").Editable)
                            {
                                callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_loc_sboMatrix, "10000040", pVal.Row, callaza_loc_drDefaultPoklOper["ProfitCnt4"].ToString());
                            }

                            if (_htActiveDim.ContainsKey("5") && callaza_loc_sboMatrix.Columns.Item("10000042").Editable)
                            {
                                callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_loc_sboMatrix, "10000042", pVal.Row, callaza_loc_drDefaultPoklOper["ProfitCnt5"].ToString());
                            }
                        }
                        else if (_sUseMltDims == "Y" && _sMDStyle == "U")
                        {
                            // With style "U" all five values go into one cell as
                            // ProfitCntr;d2;d3;d4;d5, leaving slots empty for inactive dimensions.
                            // Example: ProfitCntr C1 and active 2 and 4 holding C2 and C4 give
                            // C1;C2;;C4;, which the trim below turns into C1;C2;;C4.
                            callaza_loc_sValString += ";";

                            if (_htActiveDim.ContainsKey("2"))
                            {
                                callaza_loc_sValString += callaza_loc_drDefaultPoklOper["ProfitCnt2"].ToString();
                            }

                            callaza_loc_sValString += ";";

                            if (_htActiveDim.ContainsKey("3"))
                            {
                                callaza_loc_sValString += callaza_loc_drDefaultPoklOper["ProfitCnt3"].ToString();
                            }

                            callaza_loc_sValString += ";";

                            if (_htActiveDim.ContainsKey("4"))
                            {
                                callaza_loc_sValString += callaza_loc_drDefaultPoklOper["ProfitCnt4"].ToString();
                            }

                            callaza_loc_sValString += ";";

                            if (_htActiveDim.ContainsKey("5"))
                            {
                                callaza_loc_sValString += callaza_loc_drDefaultPoklOper["ProfitCnt5"].ToString();
                            }

                            // The loop removes every trailing semicolon; with no active
                            // dimensions, C1;;;; becomes C1, and an empty ProfitCntr gives an
                            // empty string.
                            while (callaza_loc_sValString.EndsWith(";"))
                            {
                                callaza_loc_sValString = callaza_loc_sValString.Substring(0, callaza_loc_sValString.Length - 1);
                            }
                        }

                        // _sColOcrCode was chosen in Init to match the style, so the single value
                        // or the packed string goes into the column for that style.
                        if (callaza_loc_sboMatrix.Columns.Item(_sColOcrCode).Editable)
                        {
                            callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_loc_sboMatrix, _sColOcrCode, pVal.Row, callaza_loc_sValString);
                        }

                        callaza_loc_sboForm.Freeze(false);
                        bOK = false;
                        callaza_loc_sboForm.Update();
                    }
                }
                else
                {
                    //There is no Pokladni operace '%par1%'.Enter existing Pokladni operace
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "WritePoklOperaceToMatrixRow_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_loc_sKodPoklOper);
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (bOK)
                {
                    callaza_loc_sboForm.Freeze(false);
                }
                if (callaza_loc_sboForm != null)
                {
                    Marshal.ReleaseComObject(callaza_loc_sboForm);
                    callaza_loc_sboForm = null;
                }
                if (callaza_loc_sboMatrix != null)
                {
                    Marshal.ReleaseComObject(callaza_loc_sboMatrix);
                    callaza_loc_sboMatrix = null;
                }
            }
        }

        /// <summary>
        /// Same matching as GetPokladniOperace, including the retry with "*", but without messages;
        /// it returns true at the first matching row. Example: code abc for cash desk k1 matches a
        /// row ABC, K1 when the direction equals its TypPokladniOperace.
        /// </summary>
        private static bool ExistPokladniOperace(string KodPokladniOperace, string Pokladna, PokladnaPohyb PokladnaPohyb)
        {
            foreach (DataRow callaza_loc_drPokladneOperace in callaza_i_dtPokladniOperace.Rows)
            {
                if (callaza_loc_drPokladneOperace["KodPOkladniOperace"].ToString().ToUpper() == KodPokladniOperace.ToUpper() && callaza_loc_drPokladneOperace["KodPOkladny"].ToString().ToUpper() == Pokladna.ToUpper() && callaza_loc_drPokladneOperace["TypPokladniOperace"].ToString() == PokladnaPohyb.ToString())
                {
                    return true;
                }
            }
            // The second call passes "*" as the cash desk, so the recursion ends after one retry.
            if (Pokladna != "*")
            {
                // Try to find for any Pokladna.
                return ExistPokladniOperace(KodPokladniOperace, "*", PokladnaPohyb);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Find Pokladna by its code
        /// </summary>
        /// <param name="KodPokladny">Kod Pokladny</param>
        /// <returns>DataRow from dtCiselnikPokladen</returns>
        private static DataRow GetPokladnu(string KodPokladny)
        {
            DataRow drDataRow = null;
            // Linear scan comparing KodPOkladny ignoring case; the first match is returned. With
            // no match the GetPokladnu_01 message is shown with the code and null is returned, so
            // callers that index the result rely on the code being in the table.
            foreach (DataRow callaza_loc_drCiselnikPokladen in callaza_i_dtCiselnikPokladen.Rows)
            {
                if (callaza_loc_drCiselnikPokladen["KodPOkladny"].ToString().ToUpper() == KodPokladny.ToUpper())
                { 
                    return callaza_loc_drCiselnikPokladen;
                }
            }
            //There is no Pokladna with o Kod %par1%
            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "GetPokladnu_01");
            callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", KodPokladny);
            callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
            return drDataRow;
        }

        /// <summary>
        /// Find Pokladna shown on the form
        /// </summary>
        /// <param name="callaza_a_sFormUID">Form UID</param>
        /// <returns>DataRow from dtCiselnikPokladen</returns>
        private static DataRow GetKodPokladnyOnForm(string callaza_a_sFormUID)
        {
            // The code comes from the trimmed caption of sTypPokl, which the load handlers set, so
            // this lookup needs a form built by them.
            return GetPokladnu(callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_a_sFormUID, "sTypPokl").ToString().Trim());
        }

        /// <summary>
        /// GetPokladnu is called only for its message when the code is unknown; its result is not
        /// used, and the row passed in is the one GetMenaAndZustatekPokladny refreshes.
        /// </summary>
        private static void ReloadMenaAndZustatekPokladny(ref DataRow CisPokl)
        {
            GetPokladnu(CisPokl["KodPOkladny"].ToString());
            GetMenaAndZustatekPokladny(ref CisPokl);
        }

        /// <summary>
        /// Inicialize Mena Pokladny and Zustatek v Pokladne
        /// </summary>
        /// <param name="CisPokl">DataRow from dtCiselnikPokladen</param>
        private static void GetMenaAndZustatekPokladny(ref DataRow CisPokl)
        {
            if (CisPokl["KodPOkladny"] != null)
            {
                // The balance query gets the cash desk account, the local currency and the account
                // segment separator, each quote-doubled.
                string callaza_loc_sqlsel = callaza_i_sSelectMenaZost.Replace("callaza_parameter1", EscapeSqlValue(CisPokl["UcetPokladny"].ToString()));
                callaza_loc_sqlsel = callaza_loc_sqlsel.Replace("callaza_parameter2", EscapeSqlValue(callaza_i_clsAddOn.CALLAZA_p_LocalCurrency));
                callaza_loc_sqlsel = callaza_loc_sqlsel.Replace("callaza_parameter3", EscapeSqlValue(callaza_i_clsAddOn.CALLAZA_p_AccountSegmentsSeparator));
                DataTable dt = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_loc_sqlsel);

                // With no result row MenaPokladny and ZustatekVPokladne keep their earlier values.
                // The writes change the row inside callaza_i_dtCiselnikPokladen, so later lookups
                // of the same cash desk see them.
                if (dt.Rows.Count > 0)
                {
                    CisPokl["MenaPokladny"] = dt.Rows[0]["MenaPokladny"];
                    CisPokl["ZustatekVPokladne"] = dt.Rows[0]["ZustatekVPokladne"];
                }
            }
        }

        /// <summary>
        /// Rounds a value in one of four ways and then rounds the result to callaza_a_iDecimals
        /// places with midpoints away from zero. Standard rounds straight to those places;
        /// Desiatniky rounds to one decimal and Cele to whole units, each after adding a correction
        /// upward for Hore or downward for Dole; Patdesiatniky snaps to whole or half units.
        /// </summary>
        private static decimal CALLAZA_m_ZaokruhliSpecial(ZaokruhlitNa callaza_a_ZaokruhlitNa, ZaokruhlitAko callaza_a_ZaokruhlitAko, decimal callaza_a_dValue, int callaza_a_iDecimals)
        {
            decimal callaza_loc_dv = 0;
            decimal callaza_loc_dvalue = callaza_a_dValue;
            decimal callaza_loc_dcorr = 0;
            int callaza_loc_iDecimals = callaza_a_iDecimals;
            ZaokruhlitNa callaza_loc_ZaokruhlitNa = callaza_a_ZaokruhlitNa;
            switch (callaza_loc_ZaokruhlitNa)
            {
                case ZaokruhlitNa.Standard:
                    callaza_loc_dvalue = decimal.Round(callaza_loc_dvalue, callaza_loc_iDecimals, MidpointRounding.AwayFromZero);
                    break;
                // Example with Hore: 12.31 plus 0.049 is 12.359, which rounds to 12.4; with Dole,
                // 12.39 minus 0.049 is 12.341, giving 12.3; with Normal, 12.35 gives 12.4 because
                // midpoints go away from zero.
                case ZaokruhlitNa.Desiatniky:
                    callaza_loc_iDecimals = 1;
                    switch (callaza_a_ZaokruhlitAko)
                    {
                        case ZaokruhlitAko.Hore:
                            callaza_loc_dcorr = 0.049m;
                            break;
                        case ZaokruhlitAko.Dole:
                            callaza_loc_dcorr = -0.049m;
                            break;
                        case ZaokruhlitAko.Normal:
                            break;
                        default:
                            break;
                    }
                    callaza_loc_dvalue += callaza_loc_dcorr;
                    callaza_loc_dvalue = decimal.Round(callaza_loc_dvalue, callaza_loc_iDecimals, MidpointRounding.AwayFromZero);
                    break;
                case ZaokruhlitNa.Patdesiatniky:
                    // Here callaza_loc_iDecimals holds the integer part, cut toward zero, not a
                    // decimal count. A fraction plus correction below 0.25 keeps the integer part,
                    // from 0.75 up adds one, and anything between gives the half. Example with
                    // Normal: 12.20 gives 12, 12.30 gives 12.5, 12.80 gives 13; with Hore, 12.01
                    // becomes 12.259, so 12.5.
                    callaza_loc_iDecimals = (int)callaza_loc_dvalue;
                    switch (callaza_a_ZaokruhlitAko)
                    {
                        case ZaokruhlitAko.Hore:
                            callaza_loc_dcorr = 0.249m;
                            break;
                        case ZaokruhlitAko.Dole:
                            callaza_loc_dcorr = -0.249m;
                            break;
                        case ZaokruhlitAko.Normal:
                            break;
                        default:
                            break;
                    }
                    callaza_loc_dv = (callaza_loc_dvalue + callaza_loc_dcorr) - callaza_loc_iDecimals;
                    if (callaza_loc_dv < 0.25m)
                    {
                        callaza_loc_dvalue = callaza_loc_iDecimals;
                    }
                    else
                    {
                        if (callaza_loc_dv >= 0.75m)
                        {
                            callaza_loc_dvalue = callaza_loc_iDecimals + 1m;
                        }
                        else
                        {
                            callaza_loc_dvalue = callaza_loc_iDecimals + 0.5m;
                        }
                    }
                    break;
                // Example with Hore: 12.01 plus 0.49 is 12.50, which rounds away from zero to 13,
                // while 12.00 becomes 12.49 and stays 12; with Dole, 12.98 minus 0.49 is 12.49,
                // giving 12.
                case ZaokruhlitNa.Cele:
                    callaza_loc_iDecimals = 0;
                    switch (callaza_a_ZaokruhlitAko)
                    {
                        case ZaokruhlitAko.Hore:
                            callaza_loc_dcorr = 0.49m;
                            break;
                        case ZaokruhlitAko.Dole:
                            callaza_loc_dcorr = -0.49m;
                            break;
                        case ZaokruhlitAko.Normal:
                            break;
                        default:
                            break;
                    }
                    callaza_loc_dvalue += callaza_loc_dcorr;
                    callaza_loc_dvalue = decimal.Round(callaza_loc_dvalue, callaza_loc_iDecimals, MidpointRounding.AwayFromZero);
                    break;
                default:
                    break;
            }
            // The last rounding uses the original place count, so a result with fewer places keeps
            // its value; 12.4 stays 12.4 when TotalsAccuracy is 2.
            callaza_loc_dv = decimal.Round(callaza_loc_dvalue, callaza_a_iDecimals, MidpointRounding.AwayFromZero);
            return callaza_loc_dv;
        }

        /// <summary>
        /// Collects the captions of matrix columns that cannot be edited: "3", "4", and the amount
        /// only when both "5" and "10000024" are read-only, since ZaokrouhleniCastky writes the
        /// difference into one of those two. It returns true only when nothing was collected;
        /// otherwise the message lists the captions.
        /// </summary>
        private static bool m_IsColumnsEditable(ref SAP.Matrix a_sboMatrix, out string a_sErrMsg)
        {
            bool bIsEditable = false;
            a_sErrMsg = "";

            try
            {
                System.Collections.ArrayList alNotEdit = new System.Collections.ArrayList();

                // Popis
                if (a_sboMatrix.Columns.Item("3").Editable == false)
                {
                    alNotEdit.Add(a_sboMatrix.Columns.Item("3").TitleObject.Caption);
                }

                // Kód daně
                if (a_sboMatrix.Columns.Item("4").Editable == false)
                {
                    alNotEdit.Add(a_sboMatrix.Columns.Item("4").TitleObject.Caption);
                }

                // Částka const. symbol 
                if (a_sboMatrix.Columns.Item("5").Editable == false
                    && a_sboMatrix.Columns.Item("10000024").Editable == false)
                {
                    alNotEdit.Add(a_sboMatrix.Columns.Item("5").TitleObject.Caption);
                }

                // An empty list is the only case that returns true; the message stays empty then.
                if (alNotEdit.Count == 0)
                {
                    bIsEditable = true;
                }
                else
                {
                    a_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_IsColumnsEditable_01") + "\n"; // Následující sloupce nelze v položkách u pokladní operace zapsat.
                    foreach (String sItem in alNotEdit)
                    {
                        a_sErrMsg = a_sErrMsg + sItem + "\n";
                    }
                    // Each caption is followed by a line break and the last one is cut off, so
                    // captions A and B give the header, A and B on three lines without a trailing
                    // break.
                    a_sErrMsg = a_sErrMsg.Substring(0, a_sErrMsg.Length - 1);
                }
            }
            catch (Exception ex)
            {
                // An exception is shown in a message box and the method returns false, which
                // ItemPressedF treats the same as columns that cannot be edited.
                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }

            return bIsEditable;
        }
        #endregion
    }
}
