/*
 * Runs an SAP Business One user form for the WELRILIO_BFAKT object, with a header bound to
 * @WELRILIO_BFAKT and a matrix bound to @WELRILIO_BFAKT1 that lists a customer's sales documents.
 * In add mode the user picks a business partner and pulls documents from the CALLAZA_FVFAKT form
 * into the matrix. Pressing the add button then posts every row inside one company transaction as
 * a four-line journal entry and writes that entry's TransId back to the row. In OK mode rows can
 * be linked to or released from internal reconciliations, printed, or searched, by opening other
 * forms or menus. The form acts when a Selected or Canceled flag, which can only become true
 * through a public property, is found set on a later FORM_ACTIVATE. CALLAZA_m_FindReset sets item
 * enablement, handshake flags and the form mode for each state the form passes through.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using SAPbobsCOM;
using SAPbouiCOM;
using DataTable = System.Data.DataTable;
using ChooseFromList = SAPbouiCOM.ChooseFromList;

namespace CALLAZA.BANKA
{
  /// <summary>
  /// Form controller derived from CALLAZA_Form, whose event handlers it overrides. Most overrides
  /// do their own work and then call the base handler. Several skip the base call, or return early,
  /// after setting BubbleEvent to false, which stops SAP from carrying out the action.
  /// </summary>
  public class CALLAZA_FDFAKT : CALLAZA.Base.Form.CALLAZA_Form
  {

    /// <summary>
    /// Add-on instance set in the constructor; CALLAZA_p_AddOn and CALLAZA_p_Bussiness both read
    /// through it.
    /// </summary>
    private         CALLAZA_AddOn         callaza_i_clsAddOn;

    /// <summary>
    /// Code of the user-defined object; used to load the series combo, to get the next document
    /// number and to fill the series queries.
    /// </summary>
    private const   string            callaza_i_sUDO = "WELRILIO_BFAKT";
    /// <summary>
    /// UID of the lines matrix; it is a const so it can serve as a case label in the event switches
    /// below.
    /// </summary>
    private const   string            callaza_i_sMatrix = "CALLAZA_MRIAD";

    /// <summary>
    /// Series combo and the series-name field replace each other: CALLAZA_m_FindReset hides the
    /// combo and shows the name while browsing, and the add and find states show the combo instead.
    /// </summary>
    private         ComboBox          callaza_i_sboComboBoxSeries;
    private         Item              callaza_i_sboItemSeries;
    private         Item              callaza_i_sboItemSeriesName;
    private         ComboBox          callaza_i_sboComboBoxStatus;

    /// <summary>
    /// Set when button 1 is pressed; the after-action handler reads it to choose its branch and
    /// then resets it, so it lives for a single press.
    /// </summary>
    private         bool              callaza_i_bUpdated;

    /// <summary>
    /// Plain find handshake: Activated is set by CALLAZA_m_FindReset(0) while the search runs;
    /// Selected and Canceled become true only through the public setters and are consumed on the
    /// next FORM_ACTIVATE.
    /// </summary>
    private         bool              callaza_i_bFindActivated;
    private         bool              callaza_i_bFindSelected;
    private         bool              callaza_i_bFindCanceled;
    /// <summary>
    /// Set only through CALLAZA_p_EndCFL and simply cleared on the next FORM_ACTIVATE.
    /// </summary>
    private         bool              callaza_i_bEndCFL;
    /// <summary>
    /// Dirty tracking: while DataAddStart is true, a changed combo, a validated field, a written
    /// choose-from-list value or a matrix fill sets DataAdded. DataAdded then makes find and record
    /// navigation ask for confirmation.
    /// </summary>
    private         bool              callaza_i_bDataAddStart;
    private         bool              callaza_i_bDataAdded;

    /// <summary>
    /// Choose-from-list objects for the customer code and name fields and for the two account
    /// columns, created in CALLAZA_m_LoadForm.
    /// </summary>
    private         ChooseFromList    callaza_i_sboCFL_CC;
    private         ChooseFromList    callaza_i_sboCFL_CN;
    private         ChooseFromList    callaza_i_sboCFL_FPPAcct;
    private         ChooseFromList    callaza_i_sboCFL_FOPAcct;

    private         Item              callaza_i_sboItemMatrix;
    private         Matrix            callaza_i_sboMatrix;

    /// <summary>
    /// 1-based row last clicked in the row-header column Col0; the reconciliation methods act on
    /// this row, and the return methods set it back to 0.
    /// </summary>
    private         int               callaza_i_iMatrixRow;
    /// <summary>
    /// Highest line id: the row count after a fill from CALLAZA_FVFAKT, the queried value when a
    /// saved document is shown, and 0 for a new document.
    /// </summary>
    private         int               callaza_i_iMatrixMaxId;

    /// <summary>
    /// True when setting U_WELRILIO_FHIV is "Y". It shows the checkbox column Col9, the message
    /// column and the bulk buttons, and it suppresses the single-row link context menu.
    /// </summary>
    private         bool              callaza_i_bFHIV;

    /// <summary>
    /// Header source (one record at offset 0) and lines source; lines records are 0-based, so
    /// matrix row r is record r - 1 throughout this class.
    /// </summary>
    private         DBDataSource      callaza_i_sboDBDataSourceFAKT;
    private         DBDataSource      callaza_i_sboDBDataSourceFAKT1;

    /// <summary>
    /// Document-picker handshake: BADD sets Activated, clears Selected and the list, and opens
    /// CALLAZA_FVFAKT; the picked documents arrive through CALLAZA_p_DocList.
    /// </summary>
    private         bool              callaza_i_bFVFAKTActivated;
    private         bool              callaza_i_bFVFAKTSelected;
    private         DataTable         callaza_i_dtDocList;

    /// <summary>
    /// Reconciliation handshakes: the link step sets F120060803Activated and the cancel step sets
    /// F10000006Activated. FORM_ACTIVATE acts once the matching Selected flag has been set through
    /// its property.
    /// </summary>
    private         bool              callaza_i_bF120060803Activated;
    private         bool              callaza_i_bF120060803Selected;
    private         bool              callaza_i_bF120060805Activated;
    private         bool              callaza_i_bF120060805Selected;
    private         bool              callaza_i_bF10000006Activated;
    private         bool              callaza_i_bF10000006Selected;

    /// <summary>
    /// State of the BTL chain, which handles base types 13, 14 and 165 in that order, one per
    /// button press. The current row and lines are exposed through CALLAZA_p_F184F and
    /// CALLAZA_p_F184D.
    /// </summary>
    private         bool              callaza_i_bF184Activated13;
    private         bool              callaza_i_bF184Activated14;
    private         bool              callaza_i_bF184Activated165;
    private         bool              callaza_i_bF184Selected13;
    private         bool              callaza_i_bF184Selected14;
    private         bool              callaza_i_bF184Selected165;
    private         DataRow           callaza_i_drF184F;

    /// <summary>
    /// Handshake with the CALLAZA_FDGET form opened by CALLAZA_m_GetRemovalDate.
    /// </summary>
    private         bool              callaza_i_bActivatedGET;
    private         bool              callaza_i_bSelectedGET;
    private         bool              callaza_i_bCanceledGET;

    /// <summary>
    /// Row-search handshake: Init is set when CALLAZA_FINDR is opened and keeps later find-mode
    /// entries routed to it until CALLAZA_m_AddFormInit clears it.
    /// </summary>
    private         bool              callaza_i_bFINDRInit;
    private         bool              callaza_i_bFINDRActivated;
    private         bool              callaza_i_bFINDRSelected;
    private         bool              callaza_i_bFINDRCanceled;

    /// <summary>
    /// Key used to look up this form's localized messages and to register its focus item.
    /// </summary>
    private         string            callaza_i_sFormName  = "CALLAZA_FDFAKT";
    private         string            callaza_i_sErrMsg    = string.Empty;

    /// <summary>
    /// Caption of the manual series; it is shown as combo value -1 and passed to the header query.
    /// </summary>
    private         string            callaza_i_sManualSeriesName = "";

    /// <summary>
    /// Values loaded into the series and status combos, kept so that membership can be tested
    /// without walking ValidValues.
    /// </summary>
    private         ArrayList         callaza_i_alSeries = new ArrayList();
    private         ArrayList         callaza_i_alStatus = new ArrayList();

    /// <summary>
    /// DocEntry to reload after an add or a close. When it is non-empty, CALLAZA_m_SetMatrixOK
    /// fills the matrix from the lines table and then clears it.
    /// </summary>
    private         string            callaza_i_sLastDocEntry = "";

    /// <summary>
    /// Captions for the two row context menus; the 1294 caption is loaded only when bulk
    /// reconciliation is off.
    /// </summary>
    private         string            callaza_i_sMenuCALLAZA_1294 = "";
    private         string            callaza_i_sMenuCALLAZA_1293 = "";

    /// <summary>
    /// Report name, location and parameters, written on the UI thread before the print thread
    /// starts and read by CALLAZA_m_ThreadTlac.
    /// </summary>
    private         string            callaza_i_sRptName = "";
    private         string            callaza_i_sRptLocation = "";
    private         Hashtable         callaza_i_htRptParams = new Hashtable();

    /// <summary>
    /// Default account codes read from settings U_WELRILIO_FPPAC and U_WELRILIO_FOPAC when BADD is
    /// pressed, then copied into every new row.
    /// </summary>
    private         string            callaza_i_sFPPAC = "";
    private         string            callaza_i_sFOPAC = "";

    /// <summary>
    /// Parameter table exposed through CALLAZA_p_Params: it is filled for the reconciliation link,
    /// where ReconNum is read back, and it holds ResetOK for the cancellation step.
    /// </summary>
    private         Hashtable         callaza_i_htParams = new Hashtable();

    /// <summary>
    /// Results of the F184 queries; they are kept between BTL presses and released when the form
    /// closes.
    /// </summary>
    private         DataTable         callaza_i_dtF184F = new DataTable();
    private         DataTable         callaza_i_dtF184D = new DataTable();

    /// <summary>
    /// The row's U_CDate and U_Comment joined by ';', exchanged with CALLAZA_FDGET through
    /// CALLAZA_p_ParamGET.
    /// </summary>
    private         string            callaza_i_sParamGET = "";

    /// <summary>
    /// Parameters for the CALLAZA_FINDR form, and that form's UID, which is used to close it
    /// together with this form.
    /// </summary>
    private         Hashtable         callaza_i_htParamsFINDR = new Hashtable();
    private         string            callaza_i_sFINDRFormUID = "";

    /// <summary>
    /// Set only when the parent object is a CALLAZA_SAPMENU.
    /// </summary>
    private         CALLAZA_SAPMENU       callaza_i_clsSAPMENU;

    /// <summary>
    /// SQL texts read once in the constructor. Each holds callaza_parameterN markers that the code
    /// replaces with plain text before running it; string values are quoted through
    /// CALLAZA_m_SqlValue where the code does so.
    /// </summary>
    private         string            callaza_i_sSelectHeadOK = "";
    private         string            callaza_i_sSelectLinesOK = "";
    private         string            callaza_i_sSelectLinesOKID = "";
    private         string            callaza_i_sSelectHeadAdd = "";
    private         string            callaza_i_sSelectLinesAdd = "";

    private         string            callaza_i_sSelectDefaultSeries = "";
    private         string            callaza_i_sSelectAnySeries = "";
    private         string            callaza_i_sSelectObjectName = "";

    private         string            callaza_i_sSelectLastDoc = "";
    private         string            callaza_i_sSelectLastDocEntry = "";

    private         string            callaza_i_sSelectDuplDocNum = "";

    private         string            callaza_i_sSelectFaktorAccount = "";
    private         string            callaza_i_sSelectOPAccount = "";
    private         string            callaza_i_sSelectFSO = "";
    private         string            callaza_i_sSelectInfoF184F = "";
    private         string            callaza_i_sSelectInfoF184D = "";
    private         string            callaza_i_sSelectDocDates = "";

    private         string            callaza_i_sSelectFindRows = "";
    private         string            callaza_i_sSelectFaktorLayout = "";

// Inicializacia
    public CALLAZA_FDFAKT(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
    {

      // Stored first, because CALLAZA_p_Bussiness, used just below, reads through this field.
      callaza_i_clsAddOn = callaza_a_clsAddOn;

      // The parent is recognised by its full type name; any other parent leaves
      // callaza_i_clsSAPMENU null.
      if ((this.CALLAZA_p_ParentObject != null) && (this.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_SAPMENU"))
      {
        callaza_i_clsSAPMENU = (CALLAZA_SAPMENU) this.CALLAZA_p_ParentObject;
      }

      // Each SQL text is fetched by number from the form's SQL source file, so these numbers must
      // match the entries in that file.
      callaza_i_sSelectHeadOK = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
      callaza_i_sSelectLinesOK = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
      callaza_i_sSelectLinesOKID = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
      callaza_i_sSelectHeadAdd = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);
      callaza_i_sSelectLinesAdd = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 5);

      callaza_i_sSelectDefaultSeries = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 7);
      callaza_i_sSelectAnySeries = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 8);
      callaza_i_sSelectObjectName = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 9);

      callaza_i_sSelectLastDoc = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 10);
      callaza_i_sSelectLastDocEntry = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 11);

      callaza_i_sSelectDuplDocNum = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 12);

      callaza_i_sSelectFaktorAccount = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 21);
      callaza_i_sSelectOPAccount = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 22);
      callaza_i_sSelectFSO = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 23);
      callaza_i_sSelectInfoF184F = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 24);
      callaza_i_sSelectInfoF184D = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 25);
      callaza_i_sSelectDocDates = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 26);

      callaza_i_sSelectFindRows = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 27);
      callaza_i_sSelectFaktorLayout = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 28);

    }

// Properties
    public CALLAZA_AddOn CALLAZA_p_AddOn
    {
      get { return callaza_i_clsAddOn; }
    }
    /// <summary>
    /// Shortcut to the add-on's business helper, which runs the queries and holds the settings
    /// table p_Nastavenia used throughout.
    /// </summary>
    public CALLAZA_Bussiness CALLAZA_p_Bussiness
    {
      get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
    }

    /// <summary>
    /// Inside this class every Selected or Canceled flag is only ever cleared; these public setters
    /// are the only way such a flag becomes true.
    /// </summary>
    public bool CALLAZA_p_FindActivated
    {
      set { callaza_i_bFindActivated = value; }
      get { return callaza_i_bFindActivated; }
    }

    public bool CALLAZA_p_FindSelected
    {
      set { callaza_i_bFindSelected = value; }
    }

    public bool CALLAZA_p_FindCanceled
    {
      set { callaza_i_bFindCanceled = value; }
    }

    public bool CALLAZA_p_EndCFL
    {
      set { callaza_i_bEndCFL = value; }
    }


    public bool CALLAZA_p_F120060803Activated
    {
      set { callaza_i_bF120060803Activated = value; }
      get { return callaza_i_bF120060803Activated; }
    }

    public bool CALLAZA_p_F120060803Selected
    {
      set { callaza_i_bF120060803Selected = value; }
      get { return callaza_i_bF120060803Selected; }
    }

    public bool CALLAZA_p_F120060805Activated
    {
      set { callaza_i_bF120060805Activated = value; }
      get { return callaza_i_bF120060805Activated; }
    }

    public bool CALLAZA_p_F120060805Selected
    {
      set { callaza_i_bF120060805Selected = value; }
    }

    public bool CALLAZA_p_F10000006Activated
    {
      set { callaza_i_bF10000006Activated = value; }
      get { return callaza_i_bF10000006Activated; }
    }

    public bool CALLAZA_p_F10000006Selected
    {
      set { callaza_i_bF10000006Selected = value; }
      get { return callaza_i_bF10000006Selected; }
    }

    /// <summary>
    /// Exposes the shared parameter table; ReconNum and ResetOK are read back from it after the
    /// other side has run.
    /// </summary>
    public Hashtable CALLAZA_p_Params
    {
      set { callaza_i_htParams = value;  }
      get { return callaza_i_htParams;}
    }

    /// <summary>
    /// Read-only views of the BTL chain position.
    /// </summary>
    public bool CALLAZA_p_F184Activated13
    {
      get { return callaza_i_bF184Activated13; }
    }

    public bool CALLAZA_p_F184Activated14
    {
      get { return callaza_i_bF184Activated14; }
    }

    public bool CALLAZA_p_F184Activated165
    {
      get { return callaza_i_bF184Activated165; }
    }

    public bool CALLAZA_p_F184Selected13
    {
      set { callaza_i_bF184Selected13 = value; }
      get { return callaza_i_bF184Selected13; }
    }

    public bool CALLAZA_p_F184Selected14
    {
      set { callaza_i_bF184Selected14 = value; }
      get { return callaza_i_bF184Selected14; }
    }

    public bool CALLAZA_p_F184Selected165
    {
      set { callaza_i_bF184Selected165 = value; }
      get { return callaza_i_bF184Selected165; }
    }

    /// <summary>
    /// Header row of the F184F result for the base type being shown, set just before menu 2058 is
    /// activated.
    /// </summary>
    public DataRow CALLAZA_p_F184F
    {
      get { return callaza_i_drF184F; }
    }

    public DataTable CALLAZA_p_F184D
    {
      get { return callaza_i_dtF184D; }
    }

    public bool CALLAZA_p_FVFAKTActivated
    {
      set { callaza_i_bFVFAKTActivated = value; }
    }

    public bool CALLAZA_p_FVFAKTSelected
    {
      set { callaza_i_bFVFAKTSelected = value; }
      get { return callaza_i_bFVFAKTSelected; }
    }

    /// <summary>
    /// Receives the documents picked in CALLAZA_FVFAKT; CALLAZA_m_FillMatrixFromFVFAKT reads them
    /// on the next activation.
    /// </summary>
    public DataTable CALLAZA_p_DocList
    {
      set { callaza_i_dtDocList = value; }
    }

    public string CALLAZA_p_ParamGET
    {
      set { callaza_i_sParamGET = value; }
      get { return callaza_i_sParamGET; }
    }

    public bool CALLAZA_p_ActivatedGET
    {
      set { callaza_i_bActivatedGET = value; }
      get { return callaza_i_bActivatedGET; }
    }

    public bool CALLAZA_p_SelectedGET
    {
      set { callaza_i_bSelectedGET = value; }
    }

    public bool CALLAZA_p_CanceledGET
    {
      set { callaza_i_bCanceledGET = value; }
    }

    public Hashtable CALLAZA_p_ParamsFINDR
    {
      set { callaza_i_htParamsFINDR = value; }
      get { return callaza_i_htParamsFINDR; }
    }

    public bool CALLAZA_p_FINDRInit
    {
      set { callaza_i_bFINDRInit = value; }
    }

    public bool CALLAZA_p_FINDRActivated
    {
      set { callaza_i_bFINDRActivated = value; }
      get { return callaza_i_bFINDRActivated; }
    }

    public bool CALLAZA_p_FINDRSelected
    {
      set { callaza_i_bFINDRSelected = value; }
    }

    public bool CALLAZA_p_FINDRCanceled
    {
      set { callaza_i_bFINDRCanceled = value; }
    }

    public string CALLAZA_p_FINDRFormUID
    {
      set { callaza_i_sFINDRFormUID = value; }
    }

// Metody
    protected override void CALLAZA_m_FormLoadEvent()
    {
      // Items, data sources and the first document are set up before the base load handling runs.
      this.CALLAZA_m_LoadForm();
      base.CALLAZA_m_FormLoadEvent();
    }

    /// <summary>
    /// Adds the row context menus before SAP shows the right-click menu.
    /// </summary>
    protected override void CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE(ref ContextMenuInfo ContextMenuInfo, out bool BubbleEvent)
    {
      // Menus are offered only in OK mode, only on the row-header column Col0, and only for a row
      // within 1..RowCount.
      if ((this.CALLAZA_p_SboForm.Mode == BoFormMode.fm_OK_MODE) && (ContextMenuInfo.ColUID == "Col0"))
      {
        switch (ContextMenuInfo.ItemUID)
        {
          case callaza_i_sMatrix:
            // The link entry appears when bulk reconciliation is off, the row has no U_ReconNum,
            // and its Col7 amount, converted from SAP to SQL number format, is not zero.
            if (!callaza_i_bFHIV && (callaza_i_sboMatrix.RowCount > 0) && (ContextMenuInfo.Row <= callaza_i_sboMatrix.RowCount) && (ContextMenuInfo.Row > 0) && (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "U_ReconNum", ContextMenuInfo.Row) == "") && (this.CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "Col7", ContextMenuInfo.Row))) != 0))
            {
              this.CALLAZA_m_CreateContextMenu("CALLAZA_1294", callaza_i_sMenuCALLAZA_1294, true);
            }
            // The release entry appears when the row already has a U_ReconNum but no U_CTransId,
            // that is, it is reconciled but not yet reversed.
            if ((callaza_i_sboMatrix.RowCount > 0) && (ContextMenuInfo.Row <= callaza_i_sboMatrix.RowCount) && (ContextMenuInfo.Row > 0) && (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "U_ReconNum", ContextMenuInfo.Row) != "") && (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "U_CTransId", ContextMenuInfo.Row) == ""))
            {
              this.CALLAZA_m_CreateContextMenu("CALLAZA_1293", callaza_i_sMenuCALLAZA_1293, true);
            }
            break;
          default:
            break;
        }
      }
      base.CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE(ref ContextMenuInfo, out BubbleEvent);
    }

    /// <summary>
    /// Removes the menus that the before-right-click handler may have added.
    /// </summary>
    protected override void CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE(ref ContextMenuInfo ContextMenuInfo, out bool BubbleEvent)
    {
      switch (ContextMenuInfo.ItemUID)
      {
        case callaza_i_sMatrix:
          // Entry 1294 is removed under the same condition under which it could have been added.
          if (!callaza_i_bFHIV) 
          {
            this.CALLAZA_m_RemoveContextMenu("CALLAZA_1294");
          }
          this.CALLAZA_m_RemoveContextMenu("CALLAZA_1293");
          break;
        default:
          break;
      }
      base.CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE(ref ContextMenuInfo, out BubbleEvent);
    }

    protected override void CALLAZA_m_RowDuplicate_BeforeActionTRUE(ref SAPbouiCOM.Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent)
    {
      // On the lines matrix this menu action starts linking the clicked row to an internal
      // reconciliation.
      switch (callaza_a_sboForm.Settings.MatrixUID)
      {
        case callaza_i_sMatrix:
          CALLAZA_m_LinkToInternalReconciliations();
          break;
        default:
          break;
      }
      base.CALLAZA_m_RowDuplicate_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
    }

    protected override void CALLAZA_m_RowDelete_BeforeActionTRUE(ref SAPbouiCOM.Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent)
    {
      // On the lines matrix this menu action opens the removal-date dialog for the clicked row.
      switch (callaza_a_sboForm.Settings.MatrixUID)
      {
        case callaza_i_sMatrix:
          CALLAZA_m_GetRemovalDate();
          break;
        default:
          break;
      }
      base.CALLAZA_m_RowDelete_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// Allows closing only for a saved, open document.
    /// </summary>
    protected override void CALLAZA_m_Close_BeforeActionTRUE(ref SAPbouiCOM.Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent)
    {
      // BubbleEvent starts false, so the action and the base handler proceed only in OK mode with
      // header status O.
      BubbleEvent = false;

      if ((callaza_a_sboForm.Mode == BoFormMode.fm_OK_MODE) && (callaza_i_sboDBDataSourceFAKT.GetValue("Status", 0).Trim() == "O"))
      {
        // The DocEntry is kept so that the after-action handler can reload the same record.
        callaza_i_sLastDocEntry = callaza_i_sboDBDataSourceFAKT.GetValue("DocEntry", 0).Trim();
        BubbleEvent = true;
      }

      if (BubbleEvent)
      {
        base.CALLAZA_m_Close_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
      }
    }

    /// <summary>
    /// After closing, the header is re-queried by the remembered DocEntry. CALLAZA_m_SetUserItems
    /// then refills the display fields and, because callaza_i_sLastDocEntry is set, the matrix from
    /// the lines table.
    /// </summary>
    protected override void CALLAZA_m_Close_BeforeActionFALSE(ref SAPbouiCOM.Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent)
    {
      Conditions oConditions = new ConditionsClass();
      Condition oCondition = oConditions.Add();
      oCondition.Alias = "DocEntry";
      oCondition.Operation = BoConditionOperation.co_EQUAL;
      oCondition.CondVal = callaza_i_sLastDocEntry;
      callaza_i_sboDBDataSourceFAKT.Query(oConditions);

      this.CALLAZA_m_SetUserItems();
      base.CALLAZA_m_Close_BeforeActionFALSE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// Consumes the handshake flags left by child forms and menus, in a fixed order, each time the
    /// form becomes active again.
    /// </summary>
    protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      // The base handler runs first. Each block clears its flag before acting, so the next
      // activation does not repeat the action, and exceptions are swallowed.
      base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
      try
      {
        // Najdy
        if (callaza_i_bFindSelected && !callaza_i_bFindActivated)
        {
          // A record was chosen in find and is displayed; a cancel instead re-enters find through
          // FindReset(3).
          callaza_i_bFindSelected = false;
          this.CALLAZA_m_FindReset(2);
        }
        else if (callaza_i_bFindCanceled && !callaza_i_bFindActivated)
        {
          callaza_i_bFindCanceled = false;
          this.CALLAZA_m_FindReset(3);
        }
        if (callaza_i_bEndCFL)
        {
          callaza_i_bEndCFL = false;
        }

        // FVFAKT
        if (callaza_i_bFVFAKTSelected && !callaza_i_bFVFAKTActivated)
        {
          callaza_i_bFVFAKTSelected = false;
          // Copies the documents picked in CALLAZA_FVFAKT into the matrix.
          this.CALLAZA_m_FillMatrixFromFVFAKT();
        }

        // Internal Reconciliation
        if (callaza_i_bF120060805Selected)
        {
          // All four reconciliation flags are cleared before the result is written back, whatever
          // that result is.
          callaza_i_bF120060805Selected = false;
          callaza_i_bF120060805Activated = false;
          callaza_i_bF120060803Selected = false;
          callaza_i_bF120060803Activated = false;
          this.CALLAZA_m_ReturnFromInternalReconciliations();
        }

        // While the BTL chain is part-way through, every activation presses BTL again to move on
        // to the next base type; the chain clears its flags after type 165.
        if (callaza_i_bF184Activated13 || callaza_i_bF184Activated14 || callaza_i_bF184Activated165)
        {
          this.CALLAZA_p_Items["CALLAZA_BTL"].CALLAZA_m_Click();
        }

        // A confirmed removal date goes on to open the reconciliation for cancelling; a cancel
        // discards the entered parameter.
        if (callaza_i_bSelectedGET && !callaza_i_bActivatedGET)
        {
          callaza_i_bSelectedGET = false;
          CALLAZA_m_CancelInternalReconciliations();
        }
        else if (callaza_i_bCanceledGET && !callaza_i_bActivatedGET)
        {
          callaza_i_bCanceledGET = false;
          callaza_i_sParamGET = "";
        }

        // Zrušiť interné anulácie
        if (callaza_i_bF10000006Selected)
        {
          // Back from the cancellation step: the row's journal entry is reversed if ResetOK was
          // confirmed.
          callaza_i_bF10000006Selected = false;
          callaza_i_bF10000006Activated = false;
          CALLAZA_m_ReturnFromCancelInternalReconciliations();
        }

        // A row-search selection shows the record like a normal find. A cancel uses FindReset(6),
        // which restores the OK-mode buttons without re-entering find mode.
        if (callaza_i_bFINDRSelected && !callaza_i_bFINDRActivated)
        {
          callaza_i_bFINDRSelected = false;
          CALLAZA_m_FindReset(2);
        }
        else if (callaza_i_bFINDRCanceled && !callaza_i_bFINDRActivated)
        {
          callaza_i_bFINDRCanceled = false;
          CALLAZA_m_FindReset(6);
        }
      }
      catch { }
    }

    /// <summary>
    /// Remembers the focused item for the base class.
    /// </summary>
    protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        // Matrix items, whose UID contains CALLAZA_M, are skipped; an unknown UID throws and is
        // ignored.
        if ((this.CALLAZA_p_Items.Count > 0) && (pVal.ItemUID.IndexOf("CALLAZA_M") < 0))
        {
          this.CALLAZA_p_FocusedItem = this.CALLAZA_p_Items[pVal.ItemUID];
        }
      }
      catch { }

      base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// Tracks changes and handles the series combo.
    /// </summary>
    protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        // Records whether the field changed; this is done for non-matrix items only.
        if (pVal.ItemUID.IndexOf("CALLAZA_M", 0) < 0)
        {
          this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = pVal.ItemChanged;
        }

        // DataAdded latches: once true it stays true until something resets it, and it can only
        // become true while DataAddStart is set.
        if (!callaza_i_bDataAdded)
        {
          callaza_i_bDataAdded = callaza_i_bDataAddStart && pVal.ItemChanged;
        }

        // In add mode a series selection recalculates DocNum.
        if (pVal.FormMode == (int) BoFormMode.fm_ADD_MODE)
        {
          this.CALLAZA_m_HandleCombo(pVal);
        }
      }
      catch { }

      base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// Writes the value chosen in a choose-from-list into the header or into a matrix row.
    /// </summary>
    protected override void CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      // Nothing below sets BubbleEvent to false, so the base handler always runs.
      BubbleEvent = true;

      ChooseFromList oCFL;

      // Only the first selected row, index 0, is used.
      IChooseFromListEvent oCflEvent = (IChooseFromListEvent) pVal;
      string i_sCFL = oCflEvent.ChooseFromListUID;
      oCFL = this.CALLAZA_p_SboForm.ChooseFromLists.Item(i_sCFL);

      SAPbouiCOM.DataTable dt = oCflEvent.SelectedObjects;
      string sCode = "";
      string sName = "";
      bool bChanged = false;
      if (dt != null)
      {
        try
        {
          switch (i_sCFL)
          {
            case "CALLAZA_CFL_CC":
            case "CALLAZA_CFL_CN":
              // The customer code and name lists are honoured only in add mode; both set header
              // U_CardCode and the name shown in S_CALLAZA_CN.
              if (pVal.FormMode == (int) BoFormMode.fm_ADD_MODE)
              {
                sCode = ((dt.GetValue("CardCode", 0))).ToString();
                sName = ((dt.GetValue("CardName", 0))).ToString();
                if (sCode != "")
                {
                  try
                  {
                    callaza_i_sboDBDataSourceFAKT.SetValue("U_CardCode", 0, sCode);
                    this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_CN").ValueEx = sName;
                    bChanged = true;
                  }
                  finally
                  {
                    // Form.Update runs even if setting a value throws, and the exception still
                    // reaches the outer catch.
                    this.CALLAZA_p_SboForm.Update();
                  }
                }
              }
              break;
            case "CALLAZA_CFL_FPPAC":
            case "CALLAZA_CFL_FOPAC":
              // The account lists apply only to a real matrix row in add mode.
              if ((pVal.FormMode == (int) BoFormMode.fm_ADD_MODE) && (pVal.Row > 0))
              {
                sCode = ((dt.GetValue("AcctCode", 0))).ToString();
                if (sCode != "")
                {
                  try
                  {
                    // To write one cell, the code loads the row into the data sources, points the
                    // offset at record Row - 1 and sets the field named by the column UID
                    // (U_FPPAcct or U_FOPAcct). It then writes the row back and restores the
                    // previous offset.
                    int iOffset = callaza_i_sboDBDataSourceFAKT1.Offset;
                    callaza_i_sboMatrix.GetLineData(pVal.Row);
                    callaza_i_sboDBDataSourceFAKT1.Offset = pVal.Row - 1;
                    callaza_i_sboDBDataSourceFAKT1.SetValue(pVal.ColUID, pVal.Row - 1, sCode);
                    callaza_i_sboMatrix.SetLineData(pVal.Row);
                    callaza_i_sboDBDataSourceFAKT1.Offset = iOffset;
                    bChanged = true;
                  }
                  finally
                  {
                    this.CALLAZA_p_SboForm.Update();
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
          // Any failure while writing is shown to the user instead of being swallowed.
          this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message);
        }
      }

      if (BubbleEvent)
      {
        base.CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref pVal, out BubbleEvent);
      }

      // The dirty flag follows whether a value was actually written.
      if (!callaza_i_bDataAdded)
      {
        callaza_i_bDataAdded = callaza_i_bDataAddStart && bChanged;
      }
    }

    /// <summary>
    /// Applies the same change tracking as the combo handler to validated fields.
    /// </summary>
    protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        if (pVal.ItemUID.IndexOf("CALLAZA_M", 0) < 0)
        {
          this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = pVal.ItemChanged;
        }

        if (!callaza_i_bDataAdded)
        {
          callaza_i_bDataAdded = callaza_i_bDataAddStart && pVal.ItemChanged;
        }
      }
      catch { }

      base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// Opens the base document behind a row's U_BaseRef link arrow.
    /// </summary>
    protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        BoLinkedObject boBaseType;
        string sBaseType, sBaseEntr;
        switch (pVal.ItemUID)
        {
          case callaza_i_sMatrix:
            // Only links in the U_BaseRef column are handled. The linked object follows the row's
            // U_BaseType: 14 opens a credit memo, 165 a correction invoice, and any other value an
            // invoice.
            if ((pVal.Row > 0) && (pVal.ColUID == "U_BaseRef"))
            {
              sBaseType = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "U_BaseType", pVal.Row);
              sBaseEntr = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "U_BaseEntr", pVal.Row);

              switch (sBaseType)
              {
                case "14":
                  boBaseType = BoLinkedObject.lf_InvoiceCreditMemo;
                  break;
                case "165":
                  boBaseType = BoLinkedObject.lf_CorrectionInvoice;
                  break;
                default:
                  boBaseType = BoLinkedObject.lf_Invoice;
                  break;
              }

              // CALLAZA_EDEB receives the base DocEntry, CALLAZA_m_LinkToBObject points
              // CALLAZA_NDEB at the chosen object type, and clicking CALLAZA_NDEB opens the
              // document.
              this.CALLAZA_p_Items["CALLAZA_EDEB"].CALLAZA_p_ValueConverted = sBaseEntr;
              CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(this.CALLAZA_p_SboForm, "CALLAZA_NDEB", boBaseType, sBaseType);
              this.CALLAZA_p_Items["CALLAZA_NDEB"].CALLAZA_p_SboItem.Click();
            }
            break;
          default:
            break;
        }
      }
      catch { }

      base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// Remembers the clicked row and guards the Col9 tick boxes.
    /// </summary>
    protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      BubbleEvent = true;
      try
      {
        CheckBox cbSpecific;
        EditText etReconNum;
        EditText etBaseRef;
        EditText etMessage;

        switch (pVal.ItemUID)
        {
          case callaza_i_sMatrix:
            if ((pVal.Row > 0) && (pVal.ColUID == "Col0"))
            {
              // A click in Col0 stores the row for the context-menu actions.
              callaza_i_iMatrixRow = pVal.Row;
            }
            else if (pVal.ColUID == "Col9")
            {
              // A tick is blocked when the box is unticked and the row is not eligible. Eligible
              // means empty U_ReconNum, a non-zero Col7 amount and an empty U_Message; a ticked
              // box can always be cleared.
              Cells cellsCheck = callaza_i_sboMatrix.Columns.Item("Col9").Cells;
              Cells cellsReconNum = callaza_i_sboMatrix.Columns.Item("U_ReconNum").Cells;
              Cells cellsAmount = callaza_i_sboMatrix.Columns.Item("Col7").Cells;
              Cells cellsMessage = callaza_i_sboMatrix.Columns.Item("U_Message").Cells;
              cbSpecific = (CheckBox) cellsCheck.Item(pVal.Row).Specific;
              etReconNum = (EditText) cellsReconNum.Item(pVal.Row).Specific;
              etBaseRef = (EditText) cellsAmount.Item(pVal.Row).Specific;
              etMessage = (EditText) cellsMessage.Item(pVal.Row).Specific;
              // Example: an unticked row with an empty U_ReconNum, a Col7 value of 0 and no
              // message fails the amount test, so BubbleEvent becomes false and the tick does not
              // happen.
              if (!cbSpecific.Checked && !((etReconNum.Value == "") && (this.CALLAZA_m_ParseDecimal(etBaseRef.Value) != 0) && (etMessage.Value == "")))
              {
                BubbleEvent = false;
              }
            }
            break;
          default:
            break;
        }
      }
      catch { }

      if (BubbleEvent)
      {
        base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
      }
    }

    /// <summary>
    /// Validates and posts journal entries before an add, and prepares freezes and rollbacks for
    /// other presses.
    /// </summary>
    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        switch(pVal.ItemUID)
        {
          case "CALLAZA_BADD":
            // BADD needs both default account settings. It then empties the matrix and total, arms
            // the FVFAKT handshake and opens the document picker with this form as caller.
            if (pVal.FormMode == (int) BoFormMode.fm_ADD_MODE)
            {
              callaza_i_sFPPAC = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_FPPAC"].ToString();
              callaza_i_sFOPAC = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_FOPAC"].ToString();
              if ((callaza_i_sFPPAC != "") && (callaza_i_sFOPAC != ""))
              {
                callaza_i_sboMatrix.Clear();
                this.CALLAZA_p_Items["CALLAZA_ESUM"].CALLAZA_p_ValueConverted = "0";
                callaza_i_bFVFAKTActivated = true;
                callaza_i_bFVFAKTSelected = false;
                callaza_i_dtDocList = null;
                this.CALLAZA_p_CallerForm = this;
                this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVFAKT", this, true);
              }
              else
              {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_02");
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
              }
            }
            break;
          case "1":
            if (pVal.FormMode == (int) BoFormMode.fm_ADD_MODE)
            {
              // The matrix may end in an empty row, one with no U_BaseRef. 0 rows or a single
              // empty row are rejected; 1 filled row, or 2 rows ending in an empty one, pass.
              bool bLastRowEmpty = (callaza_i_sboMatrix.RowCount == 0) || (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "U_BaseRef", callaza_i_sboMatrix.RowCount) == "");
              if ((bLastRowEmpty && (callaza_i_sboMatrix.RowCount < 2)) || (!bLastRowEmpty && (callaza_i_sboMatrix.RowCount < 1)))
              {
                BubbleEvent = false;
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                return;
              }
              string sErrMessage = "";
              // Mandatory header fields are checked first, then the trailing empty row is dropped,
              // then the mandatory columns are checked.
              if ((BubbleEvent = this.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItemsU(ref sErrMessage)))
              {
                if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "U_BaseRef", callaza_i_sboMatrix.RowCount) == "")
                {
                  // DeleteRow lowers RowCount first, so RemoveRecord(RowCount) hits the same
                  // record: with 3 rows, DeleteRow(3) leaves 2 and RemoveRecord(2) removes the
                  // third 0-based record.
                  callaza_i_sboMatrix.DeleteRow(callaza_i_sboMatrix.RowCount);
                  callaza_i_sboDBDataSourceFAKT1.RemoveRecord(callaza_i_sboMatrix.RowCount);
                }
                if ((BubbleEvent = this.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryColumnsU(ref sErrMessage, callaza_i_sMatrix, false)))
                {
                  // Series -1 is the manual series. The document is marked handwritten, and its
                  // typed DocNum must be non-empty, non-zero and unused.
                  if (callaza_i_sboDBDataSourceFAKT.GetValue("Series", 0).Trim() == "-1")
                  {
                    callaza_i_sboDBDataSourceFAKT.SetValue("Handwrtten", 0, "Y");
                    BubbleEvent = !this.CALLAZA_m_DuplDocNum(callaza_i_sboDBDataSourceFAKT.GetValue("DocNum", 0).Trim());
                  }
                  else
                  {
                    callaza_i_sboDBDataSourceFAKT.SetValue("Handwrtten", 0, "N");
                  }
                  if ((BubbleEvent))
                  {
                    try
                    {
                      // All rows are posted inside one company transaction, which is committed
                      // here, before the form's own add runs after this handler.
                      this.CALLAZA_p_SboCompany.StartTransaction();
                      if ((BubbleEvent = this.CALLAZA_m_ProcessJournalEntry(out sErrMessage)))
                      {
                        callaza_i_bUpdated = (pVal.FormMode == (int) BoFormMode.fm_UPDATE_MODE);
                        if (this.CALLAZA_p_SboCompany.InTransaction)
                        {
                          this.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                        }
                      }
                    }
                    catch (Exception ex)
                    {
                      // Any exception during posting cancels the add.
                      BubbleEvent = false;
                      sErrMessage = ex.Message;
                    }
                  }
                }
              }
              // On failure the open transaction is rolled back, the message is shown if there is
              // one, and returning skips the base handler so SAP does not add the document.
              if (!(BubbleEvent))
              {
                if (this.CALLAZA_p_SboCompany.InTransaction)
                {
                  this.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                }
                if (sErrMessage != "")
                {
                  this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sErrMessage);
                }
                return;
              }
            }
            else if (pVal.FormMode == (int) BoFormMode.fm_UPDATE_MODE)
            {
              // In update mode the form stays frozen until the after-action handler unfreezes it.
              callaza_i_bUpdated = (pVal.FormMode == (int) BoFormMode.fm_UPDATE_MODE);
              if (callaza_i_bUpdated)
              {
                this.CALLAZA_p_SboForm.Freeze(true);
              }
            }
            else if ((pVal.FormMode == (int) BoFormMode.fm_FIND_MODE) && (callaza_i_bFindActivated || callaza_i_bFINDRActivated))
            {
              // A find started while a find or row search is active is frozen until its result is
              // handled.
              this.CALLAZA_p_SboForm.Freeze(true);
            }
            break;
          case "2":
            // The cancel button rolls back any transaction left open.
            if (this.CALLAZA_p_SboCompany.InTransaction)
            {
              this.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
            }
            break;
          default:
            break;
        }
      }
      catch { }

      base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// Reacts to finished item presses and then reloads any pending document.
    /// </summary>
    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        switch (pVal.ItemUID)
        {
          case "1":
            if (pVal.FormMode == (int) BoFormMode.fm_ADD_MODE)
            {
              // After a successful add, the newest document of this user is looked up; a "0"
              // result counts as none.
              if (pVal.ActionSuccess)
              {
                string sQuery = callaza_i_sSelectLastDoc;
                sQuery = sQuery.Replace("callaza_parameter1", this.CALLAZA_p_SboCompany.UserSignature.ToString());
                callaza_i_sLastDocEntry = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sQuery);
                if (callaza_i_sLastDocEntry == "0")
                {
                  callaza_i_sLastDocEntry ="";
                }
                if (callaza_i_sLastDocEntry == "")
                {
                  // With no document found, the form is reset for a new entry; otherwise the block
                  // at the end of this method reloads the document.
                  this.CALLAZA_m_AddFormInit();
                }
              }
            }
            else if ((pVal.FormMode == (int) BoFormMode.fm_OK_MODE) && callaza_i_bUpdated)
            {
              if (pVal.ActionSuccess)
              {
                // After an update the dirty-tracking window is reopened and the record
                // redisplayed.
                callaza_i_bDataAdded = false;
                callaza_i_bDataAddStart = true;
                this.CALLAZA_m_FindReset(2);
              }
            }
            else if ((pVal.FormMode == (int) BoFormMode.fm_OK_MODE) && !callaza_i_bUpdated)
            {
              this.CALLAZA_m_FindReset(2);
            }
            else if ((pVal.FormMode == (int) BoFormMode.fm_UPDATE_MODE) && callaza_i_bUpdated)
            {
              // An update that stayed in update mode unfreezes the form frozen before the press.
              this.CALLAZA_p_SboForm.Freeze(false);
              this.CALLAZA_p_SboForm.Update();
            }
            else if (pVal.FormMode == (int) BoFormMode.fm_FIND_MODE)
            {
              // Vseobecny find - predpokladam ze aj od neho
              if (callaza_i_bFindActivated || callaza_i_bFINDRActivated)
              {
                if (!pVal.Action_Success)
                {
                  // A failed find unfreezes the form that the before-action handler froze.
                  this.CALLAZA_p_SboForm.Freeze(false);
                  this.CALLAZA_p_SboForm.Update();
                }
              }
            }
            callaza_i_bUpdated = false;
            break;
          case "CALLAZA_BFINDR":
            // Row search is started once per document. Init is set before menu 1281 so that
            // CALLAZA_m_FindReset(0), run when find mode is entered, marks FINDR as active instead
            // of the plain find.
            if ((pVal.FormMode == (int) BoFormMode.fm_OK_MODE) && !callaza_i_bFINDRInit)
            {
              callaza_i_bFINDRInit = true;
              this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("1281");
              this.CALLAZA_p_CallerForm = this;
              // The FINDR form receives this form, the key field to fill, the button to click, the
              // search query with the local currency, and four matrix column captions as labels.
              callaza_i_htParamsFINDR.Clear();
              callaza_i_htParamsFINDR.Add("FORM", this.CALLAZA_p_SboForm);
              callaza_i_htParamsFINDR.Add("KEY", "CALLAZA_EDN");
              callaza_i_htParamsFINDR.Add("CLICK", "1");
              callaza_i_htParamsFINDR.Add("SELECT", callaza_i_sSelectFindRows.Replace("callaza_parameter5", this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency));
              callaza_i_htParamsFINDR.Add("F1L", (callaza_i_sboMatrix.Columns.Item("Col1").TitleObject as IColumnTitle).Caption);
              callaza_i_htParamsFINDR.Add("F2L", (callaza_i_sboMatrix.Columns.Item("Col2").TitleObject as IColumnTitle).Caption);
              callaza_i_htParamsFINDR.Add("F3L", (callaza_i_sboMatrix.Columns.Item("U_BaseRef").TitleObject as IColumnTitle).Caption);
              callaza_i_htParamsFINDR.Add("F4L", (callaza_i_sboMatrix.Columns.Item("U_Comment").TitleObject as IColumnTitle).Caption);
              this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FINDR", this, false);
            }
            break;
          case "CALLAZA_BZOZ":
            if (pVal.FormMode == (int) BoFormMode.fm_OK_MODE)
            {
              try
              {
                // The report layout comes from a query on the customer code and defaults to
                // "Faktor". A trailing .rpt in any case is stripped, so "Layout.RPT" becomes
                // "Layout".
                string sQuery = callaza_i_sSelectFaktorLayout;
                sQuery = sQuery.Replace("callaza_parameter1", this.CALLAZA_m_SqlValue(callaza_i_sboDBDataSourceFAKT.GetValue("U_CardCode", 0).Trim()));
                callaza_i_sRptName = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sQuery);
                if (callaza_i_sRptName == "")
                {
                  callaza_i_sRptName = "Faktor";
                }
                if (callaza_i_sRptName.ToLower().EndsWith(".rpt"))
                {
                  callaza_i_sRptName = callaza_i_sRptName.Substring(0, callaza_i_sRptName.Length - 4);
                }
                callaza_i_sRptLocation = "";
                callaza_i_htRptParams = new Hashtable();
                callaza_i_htRptParams.Add("DocNum", callaza_i_sboDBDataSourceFAKT.GetValue("DocNum", 0).Trim());
                // Printing runs on its own single-threaded-apartment thread, which reads the
                // report fields set just above.
                Thread oThread = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));
                oThread.SetApartmentState(ApartmentState.STA);
                oThread.Start();
              }
              catch (Exception ex)
              {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + ex.Message);
              }
            }
            break;
          case "CALLAZA_BTL":
            if (pVal.FormMode == (int) BoFormMode.fm_OK_MODE)
            {
              try
              {
                // The F184F header rows are queried only at the start of a chain; later presses
                // reuse them.
                if (!callaza_i_bF184Activated13 && !callaza_i_bF184Activated14 && !callaza_i_bF184Activated165)
                {
                  string sQuery = callaza_i_sSelectInfoF184F.Replace("callaza_parameter1", callaza_i_sboDBDataSourceFAKT.GetValue("DocEntry", 0).Trim());
                  callaza_i_dtF184F = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sQuery);
                }
                if (callaza_i_dtF184F.Rows.Count > 0)
                {
                  string sBaseType = "";
                  // Next base type: with no flag set it is 13, with 13 set it is 14, and with 13
                  // and 14 set it is 165. The first press handles type 13; the press triggered by
                  // the following activation handles 14.
                  if (!callaza_i_bF184Activated13 && !callaza_i_bF184Activated14 && !callaza_i_bF184Activated165)
                  {
                    sBaseType = "13";
                    callaza_i_bF184Activated13 = true;
                  }
                  else if (callaza_i_bF184Activated13 && !callaza_i_bF184Activated14 && !callaza_i_bF184Activated165)
                  {
                    sBaseType = "14";
                    callaza_i_bF184Activated14 = true;
                  }
                  else if (callaza_i_bF184Activated13 && callaza_i_bF184Activated14 && !callaza_i_bF184Activated165)
                  {
                    sBaseType = "165";
                    callaza_i_bF184Activated165 = true;
                  }
                  // Menu 2058 is opened for the first header row of that type whose lines query
                  // returns rows; that row and its lines are exposed through the F184 properties.
                  foreach (DataRow dr in this.callaza_i_dtF184F.Rows)
                  {
                    if (dr["BaseType"].ToString() == sBaseType)
                    {
                      string sQueryLines = callaza_i_sSelectInfoF184D.Replace("callaza_parameter1", callaza_i_sboDBDataSourceFAKT.GetValue("DocEntry", 0).Trim());
                      sQueryLines = sQueryLines.Replace("callaza_parameter2", sBaseType);
                      callaza_i_dtF184D = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sQueryLines);
                      if (callaza_i_dtF184D.Rows.Count > 0)
                      {
                        callaza_i_drF184F = dr;
                        this.CALLAZA_p_CallerForm = this;
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("2058");
                        break;
                      }
                    }
                  }
                  // After type 165 all three flags are cleared, so the next press starts again
                  // from 13 with a fresh query.
                  if (callaza_i_bF184Activated165)
                  {
                    callaza_i_bF184Activated13 = false;
                    callaza_i_bF184Activated14 = false;
                    callaza_i_bF184Activated165 = false;
                  }
                }
              }
              catch (Exception ex)
              {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message);
              }
            }
            break;
          case "CALLAZA_BALL":
          case "CALLAZA_BNON":
            // BALL ticks every eligible unticked row, using the same test as the Col9 click
            // handler; BNON clears every tick. Cells are walked in row order, so i is the 1-based
            // row number.
            if (callaza_i_sboMatrix.RowCount > 0)
            {
              this.CALLAZA_p_SboForm.Freeze(true);
              Cells cellsCheck = callaza_i_sboMatrix.Columns.Item("Col9").Cells;
              Cells cellsReconNum = callaza_i_sboMatrix.Columns.Item("U_ReconNum").Cells;
              Cells cellsAmount = callaza_i_sboMatrix.Columns.Item("Col7").Cells;
              Cells cellsMessage = callaza_i_sboMatrix.Columns.Item("U_Message").Cells;
              int i = 0;
              foreach (Cell cell in cellsCheck)
              {
                i++;
                CheckBox cbSpecific = (CheckBox) cell.Specific;
                if (pVal.ItemUID == "CALLAZA_BALL")
                {
                  EditText etReconNum = (EditText) cellsReconNum.Item(i).Specific;
                  EditText etBaseRef = (EditText) cellsAmount.Item(i).Specific;
                  EditText etMessage = (EditText) cellsMessage.Item(i).Specific;
                  if (!cbSpecific.Checked && (etReconNum.Value == "") && (this.CALLAZA_m_ParseDecimal(etBaseRef.Value) != 0) && (etMessage.Value == ""))
                  {
                    cbSpecific.Checked = true;
                  }
                }
                else
                {
                  if (cbSpecific.Checked)
                  {
                    cbSpecific.Checked = false;
                  }
                }
              }
              this.CALLAZA_p_SboForm.Freeze(false);
              this.CALLAZA_p_SboForm.Update();
            }
            break;
          case "CALLAZA_BHIV":
            // Bulk reconciliation in OK mode, refused with a message when the document is blocked.
            if ((pVal.FormMode == (int) BoFormMode.fm_OK_MODE) && (callaza_i_sboMatrix.RowCount > 0))
            {
              try
              {
                if (!CALLAZA_p_Bussiness.CALLAZA_m_IsBlokovanyFaktor())
                {
                  int iCount = 0;
                  Dictionary<string, CALLAZA_s_FHIV> dHIV = new Dictionary<string, CALLAZA_s_FHIV>();
                  Cells cellsCheck = callaza_i_sboMatrix.Columns.Item("Col9").Cells;
                  string msDate = callaza_i_sboDBDataSourceFAKT.GetValue("U_Date", 0).Trim();
                  int iRow = 0;
                  // Each ticked row is loaded into the data sources and copied into a
                  // CALLAZA_s_FHIV keyed by its LineId; the header date is shared by all rows.
                  foreach (Cell cell in cellsCheck)
                  {
                    iRow++;
                    CheckBox cbSpecific = (CheckBox) cell.Specific;
                    if (cbSpecific.Checked)
                    {
                      callaza_i_sboDBDataSourceFAKT1.Offset = iRow - 1;
                      callaza_i_sboMatrix.GetLineData(iRow);
                      CALLAZA_s_FHIV stFHIV = new CALLAZA_s_FHIV();
                      stFHIV.OdberCC = this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CC").ValueEx;
                      stFHIV.BaseType =  callaza_i_sboDBDataSourceFAKT1.GetValue("U_BaseType", iRow - 1).Trim();
                      stFHIV.Typ = this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Typ").ValueEx;
                      stFHIV.BaseRef = callaza_i_sboDBDataSourceFAKT1.GetValue("U_BaseRef", iRow - 1).Trim();
                      stFHIV.BaseEntr = callaza_i_sboDBDataSourceFAKT1.GetValue("U_BaseEntr", iRow - 1).Trim();
                      stFHIV.Celkom = this.CALLAZA_m_ParseDecimal(this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Celkom").ValueEx);
                      stFHIV.Mena = this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Mena").ValueEx;
                      stFHIV.TransId = callaza_i_sboDBDataSourceFAKT1.GetValue("U_TransId", iRow - 1).Trim();
                      stFHIV.Date = msDate;
                      // Dictionary.Add throws on a repeated LineId, and the catch below shows that
                      // as a message.
                      dHIV.Add(callaza_i_sboDBDataSourceFAKT1.GetValue("LineId", iRow - 1).Trim(), stFHIV);
                      iCount++;
                    }
                  }
                  // Nothing is sent when no row is ticked.
                  if (iCount > 0)
                  {
                    this.CALLAZA_p_Bussiness.CALLAZA_m_BulkInternalReconciliations(callaza_i_sboDBDataSourceFAKT.GetValue("DocEntry", 0).Trim(), callaza_i_sboDBDataSourceFAKT.GetValue("DocNum", 0).Trim(), dHIV, this.CALLAZA_p_SboForm);
                  }
                }
                else
                {
                  callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                  this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
              }
              catch (Exception ex)
              {
                this.CALLAZA_p_SboApplication.MessageBox(ex.Message);
              }
            }
            break;
          default:
            break;
        }
      }
      catch { }

      base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);

      // Runs after every item press. A pending DocEntry reloads that header, reopens dirty
      // tracking and displays it through FindReset(2), which also fills the matrix and clears the
      // pending value.
      try
      {
        if (callaza_i_sLastDocEntry != "")
        {
          callaza_i_bDataAdded = false;
          callaza_i_bDataAddStart = true;
          Conditions oConditions = new ConditionsClass();
          Condition oCondition = oConditions.Add();
          oCondition.Alias = "DocEntry";
          oCondition.Operation = BoConditionOperation.co_EQUAL;
          oCondition.CondVal = callaza_i_sLastDocEntry;
          callaza_i_sboDBDataSourceFAKT.Query(oConditions);
          this.CALLAZA_m_FindReset(2);
        }
      }
      catch (Exception ex)
      {
        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "OK");
      }
    }

    /// <summary>
    /// Releases the caller link, closes the FINDR form if it is still open, and frees the cached
    /// tables; errors are ignored so the base close always runs.
    /// </summary>
    protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        this.CALLAZA_p_CallerForm = null;
        if (callaza_i_sFINDRFormUID != "")
        {
          if (!this.CALLAZA_m_IsClosedForm(callaza_i_sFINDRFormUID))
          {
            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(callaza_i_sFINDRFormUID).Close();
          }
        }
        CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(callaza_i_dtDocList);
        CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(callaza_i_dtF184F);
        CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(callaza_i_dtF184D);
      }
      catch {}

      base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// Confirms before leaving update mode for a new document.
    /// </summary>
    protected override void CALLAZA_m_RecordAdd_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
    {
      BubbleEvent = true;
      if (this.CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
      {
        // Choosing OK discards the edits by switching to OK mode; choosing cancel keeps the form
        // as it is.
        if (this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel) == 1)
        {
          this.CALLAZA_m_ModeOk();
        }
        else
        {
          BubbleEvent = false;
        }
      }

      if (BubbleEvent)
      {
        base.CALLAZA_m_RecordAdd_BeforeActionTRUE(ref pVal, out BubbleEvent);
      }
    }

    /// <summary>
    /// Reinitialises the form for a new document after the add-record menu action.
    /// </summary>
    protected override void CALLAZA_m_RecordAdd_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent)
    {
      this.CALLAZA_m_AddFormInit();
      base.CALLAZA_m_RecordAdd_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// Confirms unsaved changes, meaning the dirty flag or update mode, before entering find mode.
    /// </summary>
    protected override void CALLAZA_m_RecordFind_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
    {
      BubbleEvent = true;
      if (callaza_i_bDataAdded || (this.CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE))
      {
        BubbleEvent = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel) == 1;
      }

      if (BubbleEvent)
      {
        // Code 0 puts the form into find mode.
        this.CALLAZA_m_FindReset(0);
        base.CALLAZA_m_RecordFind_BeforeActionTRUE(ref pVal, out BubbleEvent);
      }
    }

    /// <summary>
    /// Before navigation: confirms unsaved changes, then FindReset(1) freezes the form and switches
    /// to OK mode.
    /// </summary>
    protected override void CALLAZA_m_RecordFirst_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
    {
      BubbleEvent = true;
      if (callaza_i_bDataAdded || (this.CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE))
      {
        BubbleEvent = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel) == 1;
      }

      if (BubbleEvent)
      {
        this.CALLAZA_m_FindReset(1);
        base.CALLAZA_m_RecordFirst_BeforeActionTRUE(ref pVal, out BubbleEvent);
      }
    }

    /// <summary>
    /// After navigation FindReset(2) displays the reached record and unfreezes the form.
    /// </summary>
    protected override void CALLAZA_m_RecordFirst_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent)
    {
      this.CALLAZA_m_FindReset(2);
      base.CALLAZA_m_RecordFirst_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// Uses the same confirmation and reset as first-record navigation.
    /// </summary>
    protected override void CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
    {
      BubbleEvent = true;
      if (callaza_i_bDataAdded || (this.CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE))
      {
        BubbleEvent = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel) == 1;
      }

      if (BubbleEvent)
      {
        this.CALLAZA_m_FindReset(1);
        base.CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref pVal, out BubbleEvent);
      }
    }

    protected override void CALLAZA_m_RecordPrevious_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent)
    {
      this.CALLAZA_m_FindReset(2);
      base.CALLAZA_m_RecordPrevious_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// Uses the same confirmation and reset as first-record navigation.
    /// </summary>
    protected override void CALLAZA_m_RecordNext_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
    {
      BubbleEvent = true;
      if (callaza_i_bDataAdded || (this.CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE))
      {
        BubbleEvent = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel) == 1;
      }

      if (BubbleEvent)
      {
        this.CALLAZA_m_FindReset(1);
        base.CALLAZA_m_RecordNext_BeforeActionTRUE(ref pVal, out BubbleEvent);
      }
    }

    protected override void CALLAZA_m_RecordNext_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent)
    {
      this.CALLAZA_m_FindReset(2);
      base.CALLAZA_m_RecordNext_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// Uses the same confirmation and reset as first-record navigation.
    /// </summary>
    protected override void CALLAZA_m_RecordLast_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
    {
      BubbleEvent = true;
      if (callaza_i_bDataAdded || (this.CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE))
      {
        BubbleEvent = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel) == 1;
      }

      if (BubbleEvent)
      {
        this.CALLAZA_m_FindReset(1);
        base.CALLAZA_m_RecordLast_BeforeActionTRUE(ref pVal, out BubbleEvent);
      }
    }

    protected override void CALLAZA_m_RecordLast_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent)
    {
      this.CALLAZA_m_FindReset(2);
      base.CALLAZA_m_RecordLast_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }


// Vnutorne metody
    private void CALLAZA_m_LoadForm()
    {
      try
      {
        // Focus goes to CALLAZA_EFOCUS, and record browsing is keyed on CALLAZA_EDN.
        this.CALLAZA_p_AddOn.CALLAZA_m_SetFormFocus(this.callaza_i_sFormName, this.CALLAZA_p_Items["CALLAZA_EFOCUS"]);

        this.CALLAZA_p_SboForm.DataBrowser.BrowseBy = "CALLAZA_EDN";
        callaza_i_sboItemMatrix = this.CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrix);
        callaza_i_sboMatrix = (Matrix) callaza_i_sboItemMatrix.Specific;
        callaza_i_sboDBDataSourceFAKT = this.CALLAZA_p_SboForm.DataSources.DBDataSources.Item("@WELRILIO_BFAKT");
        callaza_i_sboDBDataSourceFAKT1 = this.CALLAZA_p_SboForm.DataSources.DBDataSources.Item("@WELRILIO_BFAKT1");

        callaza_i_sManualSeriesName = CALLAZA_p_Bussiness.CALLAZA_m_ManualSeriesName();

        callaza_i_sboItemSeries = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CSER");
        callaza_i_sboItemSeriesName = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ESERN");
        callaza_i_sboComboBoxSeries = (ComboBox) callaza_i_sboItemSeries.Specific;
        // Series valid for adding this object are loaded, and the manual series -1 is appended
        // only if there is at least one. The loop runs after the append, so callaza_i_alSeries
        // also contains -1.
        callaza_i_sboComboBoxSeries.ValidValues.LoadSeries(callaza_i_sUDO, BoSeriesMode.sf_Add);
        ValidValues oValidValues = callaza_i_sboComboBoxSeries.ValidValues;
        if (oValidValues.Count > 0)
        {
          callaza_i_sboComboBoxSeries.ValidValues.Add("-1", callaza_i_sManualSeriesName);
          foreach (ValidValue oValidValue in oValidValues)
          {
            callaza_i_alSeries.Add(oValidValue.Value);
          }
        }

        callaza_i_sboComboBoxStatus = (ComboBox) this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CSTAT").Specific;
        oValidValues = callaza_i_sboComboBoxStatus.ValidValues;
        // Status values O and C are added with localized captions.
        oValidValues.Add("O", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_01"));
        oValidValues.Add("C", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_02"));
        foreach (ValidValue oValidValue in oValidValues)
        {
          callaza_i_alStatus.Add(oValidValue.Value);
        }

        // Setting U_WELRILIO_FSO is turned into a group code by query; an empty setting, or a
        // result of 0, means no group condition.
        string sFSO = this.CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_FSO"].ToString();
        int iGroupCode = 0;
        if (sFSO != "")
        {
          string sQuery = this.callaza_i_sSelectFSO.Replace("callaza_parameter1", sFSO);
          iGroupCode = base.CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sQuery));
        }
        // Conditions are flat groups of four: alias, operation, value, relationship. With a group
        // code this yields CardType = 'C' OR GroupCode = n; without one it is only CardType = 'C'.
        ArrayList alConditions = new ArrayList();
        alConditions.Add("CardType");
        alConditions.Add(BoConditionOperation.co_EQUAL);
        alConditions.Add("C");
        alConditions.Add(BoConditionRelationship.cr_NONE);
        if (iGroupCode != 0)
        {
          alConditions.Add("GroupCode");
          alConditions.Add(BoConditionOperation.co_EQUAL);
          alConditions.Add(iGroupCode.ToString());
          alConditions.Add(BoConditionRelationship.cr_OR);
        }
        // Object type 2 lists business partners and type 1 lists accounts; the account lists are
        // limited to Postable = Y.
        callaza_i_sboCFL_CC = this.CALLAZA_m_SetCFL_Item(this.CALLAZA_p_SboForm, "CALLAZA_ECC", "CALLAZA_CFL_CC", "2", "CardCode", alConditions);
        callaza_i_sboCFL_CN = this.CALLAZA_m_SetCFL_Item(this.CALLAZA_p_SboForm, "CALLAZA_ECN", "CALLAZA_CFL_CN", "2", "CardName", alConditions);
        callaza_i_sboCFL_FPPAcct = this.CALLAZA_m_SetCFL_Column(this.CALLAZA_p_SboForm, callaza_i_sMatrix, "U_FPPAcct", "CALLAZA_CFL_FPPAC", "1", "AcctCode", BoConditionOperation.co_EQUAL, "Postable", "Y");
        callaza_i_sboCFL_FOPAcct = this.CALLAZA_m_SetCFL_Column(this.CALLAZA_p_SboForm, callaza_i_sMatrix, "U_FOPAcct", "CALLAZA_CFL_FOPAC", "1", "AcctCode", BoConditionOperation.co_EQUAL, "Postable", "Y");

        callaza_i_bFHIV = (CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_FHIV"].ToString() == "Y");
        // Bulk reconciliation shows Col9, the message column and the three bulk buttons; otherwise
        // they are hidden.
        if (callaza_i_bFHIV)
        {
          callaza_i_sboMatrix.Columns.Item("Col9").Visible = true;
          callaza_i_sboMatrix.Columns.Item("U_Message").Visible = true;
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BALL").Visible = true;
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BNON").Visible = true;
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BHIV").Visible = true;
        }
        else
        {
          callaza_i_sboMatrix.Columns.Item("Col9").Visible = false;
          callaza_i_sboMatrix.Columns.Item("U_Message").Visible = false;
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BALL").Visible = false;
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BNON").Visible = false;
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BHIV").Visible = false;
        }

        if (! callaza_i_bFHIV)
        {
          callaza_i_sMenuCALLAZA_1294 = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_03");
        }
        callaza_i_sMenuCALLAZA_1293 = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_04");

        // When the CALLAZA_DEMO check passes, the form opens on a new document. Otherwise the
        // message is shown and the form opens on the latest document, or in find mode when there
        // is none.
        if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_i_sErrMsg))
        {
          CALLAZA_m_AddFormInit();
        }
        else
        {
          this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK");
          string sQuery = callaza_i_sSelectLastDocEntry;
          string sDocEntry = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sQuery);
          // An empty or "0" DocEntry means no document exists.
          if ((sDocEntry != "") && (sDocEntry != "0"))
          {
            // Header and lines are queried separately with the same DocEntry condition, and the
            // matrix is loaded from the lines source.
            Conditions oConditions = new ConditionsClass();
            Condition oCondition = oConditions.Add();
            oCondition.Alias = "DocEntry";
            oCondition.Operation = BoConditionOperation.co_EQUAL;
            oCondition.CondVal = sDocEntry;
            callaza_i_sboDBDataSourceFAKT.Query(oConditions);
            oConditions = new ConditionsClass();
            oCondition = oConditions.Add();
            oCondition.Alias = "DocEntry";
            oCondition.Operation = BoConditionOperation.co_EQUAL;
            oCondition.CondVal = sDocEntry;
            callaza_i_sboDBDataSourceFAKT1.Query(oConditions);
            callaza_i_sboMatrix.LoadFromDataSource();
            if (!this.CALLAZA_p_SboForm.Selected)
            {
              this.CALLAZA_p_SboForm.Select();
            }
            this.CALLAZA_m_FindReset(2);
          }
          else
          {
            if (!this.CALLAZA_p_SboForm.Selected)
            {
              this.CALLAZA_p_SboForm.Select();
            }
            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("1281");
          }
        }
      }
      catch (Exception ex)
      {
        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "OK");
      }
    }

    /// <summary>
    /// Chooses the series for a new document. It tries the user's default series first, then the
    /// first row of the any-series query, accepting either only if it is in the combo. If neither
    /// is found it builds an error naming the object; a found series is written to the header and
    /// DocNum is recalculated.
    /// </summary>
    private bool CALLAZA_m_ManageSeries(out string callaza_a_sErrorMessage)
    {
      bool bReturn = false;
      callaza_a_sErrorMessage = "";

      DataTable dtSeries = null;

      try
      {
        string sQuery = this.callaza_i_sSelectDefaultSeries.Replace("callaza_parameter1", callaza_i_sUDO);
        sQuery = sQuery.Replace("callaza_parameter2", this.CALLAZA_p_SboCompany.UserSignature.ToString());
        string sSeries = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sQuery);
        if (sSeries != "")
        {
          // An empty default counts as not found.
          bReturn = callaza_i_alSeries.Contains(sSeries);
        }
        if (!bReturn)
        {
          sQuery = callaza_i_sSelectAnySeries.Replace("callaza_parameter1", callaza_i_sUDO);
          dtSeries = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sQuery);
          if ((dtSeries != null) && (dtSeries.Rows.Count > 0))
          {
            foreach (DataRow dr in dtSeries.Rows)
            {
              if (callaza_i_alSeries.Contains(dr[0].ToString()))
              {
                sSeries = dr[0].ToString();
                bReturn = true;
                break;
              }
            }
          }
          if (!bReturn)
          {
            sQuery = callaza_i_sSelectObjectName.Replace("callaza_parameter1", callaza_i_sUDO);
            string sObjectName = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sQuery);
            callaza_a_sErrorMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ManageSeries_01");
            callaza_a_sErrorMessage = callaza_a_sErrorMessage + "\n (" + sObjectName + ")";
          }
        }
        if (bReturn)
        {
          callaza_i_sboDBDataSourceFAKT.SetValue("Series", 0, sSeries);
          this.CALLAZA_m_HandleSeries();
        }
      }
      catch (Exception ex)
      {
        callaza_a_sErrorMessage = ex.Message;
      }
      finally
      {
        // Vymaze vysledok
        this.CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(dtSeries);
      }
      return bReturn;
    }

    /// <summary>
    /// Sets DocNum from the series combo's current selection.
    /// </summary>
    private void CALLAZA_m_HandleSeries()
    {
      try
      {
        string sSeries = callaza_i_sboComboBoxSeries.Selected.Value;
        int iDocNum;
        // Manual series -1 unlocks CALLAZA_EDN, sets DocNum to 0 for the user to overwrite and
        // moves focus there. Any other series locks the field and fills DocNum with that series'
        // next number.
        if (sSeries == "-1")
        {
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EDN").Enabled = true;
          iDocNum = 0;
          this.CALLAZA_p_SboForm.ActiveItem = "CALLAZA_EDN";
        }
        else
        {
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EDN").Enabled = false;
          iDocNum = this.CALLAZA_p_SboForm.BusinessObject.GetNextSerialNumber(sSeries, callaza_i_sUDO);
        }
        callaza_i_sboDBDataSourceFAKT.SetValue("DocNum", 0, iDocNum.ToString());
      }
      catch (Exception ex)
      {
        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleSeries_01");
        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + ex.Message);
      }
    }

    /// <summary>
    /// Routes combo changes in add mode; only the series combo matters.
    /// </summary>
    private void CALLAZA_m_HandleCombo(ItemEvent pVal)
    {
      try
      {
        switch (pVal.ItemUID)
        {
          case "CALLAZA_CSER":
            if (pVal.FormMode == (int) BoFormMode.fm_ADD_MODE)
            {
              CALLAZA_m_HandleSeries();
            }
            break;
          default:
            break;
        }
      }
      catch (Exception ex)
      {
        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message);
      }
    }

    /// <summary>
    /// Resets the form for a new document when the CALLAZA_DEMO check passes; otherwise it leaves
    /// the form in OK mode with the message.
    /// </summary>
    private void CALLAZA_m_AddFormInit()
    {
      try
      {
        string sDemoMsg;
        if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out sDemoMsg))
        {
          // The form stays frozen while values are cleared and items switched, and it is unfrozen
          // on both outcomes of CALLAZA_m_ManageSeries.
          this.CALLAZA_p_SboForm.Freeze(true);

          this.CALLAZA_m_ModeAdd();
          callaza_i_bUpdated = false;
          // Every item value and change marker is cleared.
          foreach (CALLAZA_Item oItem in this.CALLAZA_p_Items)
          {
            oItem.CALLAZA_p_Value = "";
          }
          this.CALLAZA_p_Items.CALLAZA_m_ResetItemsChangedProperty();
          this.CALLAZA_p_AdditiveValues.Clear();

          // Buttons that need a saved document are disabled for a new one, including the bulk set
          // when it is on.
          ArrayList alDisable = new ArrayList();
          alDisable.Add("CALLAZA_ESERN");
          alDisable.Add("CALLAZA_CSTAT");
          alDisable.Add("CALLAZA_BTL");
          alDisable.Add("CALLAZA_BZOZ");
          alDisable.Add("CALLAZA_BFINDR");
          if (callaza_i_bFHIV)
          {
            callaza_i_sboMatrix.Columns.Item("Col9").Editable = false;
            alDisable.Add("CALLAZA_BALL");
            alDisable.Add("CALLAZA_BNON");
            alDisable.Add("CALLAZA_BHIV");
          }

          ArrayList alEnable = new ArrayList();
          alEnable.Add("CALLAZA_CSER");
          alEnable.Add("CALLAZA_EDATE");
          alEnable.Add("CALLAZA_ECC");
          alEnable.Add("CALLAZA_ECN");
          alEnable.Add("CALLAZA_BADD");

          ArrayList alMandatory = new ArrayList();
          alMandatory.Add("CALLAZA_EDATE");
          alMandatory.Add("CALLAZA_ECC");
          alMandatory.Add("CALLAZA_ECN");

          // No matrix column is mandatory.
          ArrayList alMandatoryColumns = new ArrayList();

          // Everything below depends on a usable series; without one, the form keeps its cleared
          // values and shows the error.
          if (this.CALLAZA_m_ManageSeries(out callaza_i_sErrMsg))
          {
            CALLAZA_p_Bussiness.CALLAZA_m_SetMandatoryItems(this.CALLAZA_p_SboForm, alMandatory);
            CALLAZA_p_Bussiness.CALLAZA_m_SetMandatoryColumns(this.CALLAZA_p_SboForm, callaza_i_sMatrix, alMandatoryColumns);
            this.CALLAZA_m_SwitchItemsEnable(alDisable, false);
            this.CALLAZA_m_SwitchItemsEnable(alEnable, true);
            callaza_i_sboItemSeries.Visible = true;
            callaza_i_sboItemSeriesName.Visible = false;
            // A new document starts with an empty matrix, max line id 0, no row selection, status
            // O, today's date and the local currency.
            callaza_i_sboMatrix.Clear();
            callaza_i_iMatrixMaxId = 0;
            CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeNone(this.CALLAZA_p_SboForm, callaza_i_sMatrix);
            if (!this.CALLAZA_p_SboForm.Selected)
            {
              this.CALLAZA_p_SboForm.Select();
            }
            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CSTAT", "O");
            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EDATE", CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSAP());
            this.CALLAZA_p_Items["CALLAZA_ELC"].CALLAZA_p_ValueConverted = this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;
            this.CALLAZA_p_SboForm.ActiveItem = "CALLAZA_ECC";
            this.CALLAZA_p_SboForm.DefButton = "CALLAZA_BADD";
            callaza_i_bUpdated = false;

            // Ine
            this.CALLAZA_p_CallerForm = null;
            // Every handshake and pending value is cleared, so nothing left from a previous record
            // can fire on the next activation.
            callaza_i_bFindActivated = false;
            callaza_i_bFindSelected = false;
            callaza_i_bFindCanceled = false;
            callaza_i_bEndCFL = false;
            callaza_i_sLastDocEntry = "";
            callaza_i_bFINDRInit = false;
            callaza_i_bFINDRActivated = false;
            callaza_i_bFINDRSelected = false;
            callaza_i_bFINDRCanceled = false;
            callaza_i_sFINDRFormUID = "";
            this.CALLAZA_p_SboForm.Freeze(false);
            this.CALLAZA_p_SboForm.Update();
            this.CALLAZA_m_SwitchToolBarIcons(true, false, true, true, true, true);
          }
          else
          {
            this.CALLAZA_p_SboForm.Freeze(false);
            this.CALLAZA_p_SboForm.Update();
            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
          }
        }
        else
        {
          this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sDemoMsg);
          this.CALLAZA_m_SwitchToolBarIcons(true,false,true,true,true,true);
          this.CALLAZA_m_ModeOk();
        }

        // Whatever the outcome, dirty tracking is reopened with DataAdded false and the lines
        // source is emptied.
        callaza_i_bDataAdded = false;
        callaza_i_bDataAddStart = true;
        callaza_i_sboDBDataSourceFAKT1.Clear();
      }
      catch (Exception ex)
      {
        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.ToString());
      }
    }

    /// <summary>
    /// Codes: 0 enters find, 1 runs before navigation, 2 shows a loaded record, 3 handles a
    /// cancelled find, 6 handles a cancelled row search; any other value does only the common part.
    /// </summary>
    private void CALLAZA_m_FindReset(int callaza_a_iCode)
    {
      // Common part: focus moves away, button 1 becomes the default, and BADD and the customer
      // name are locked. Header fields unlock only for code 0, document buttons only for code 2,
      // and the series name replaces the combo.
      this.CALLAZA_p_SboForm.ActiveItem = "CALLAZA_EFOCUS";
      this.CALLAZA_p_SboForm.DefButton = "1";
      this.CALLAZA_p_Items["CALLAZA_BADD"].CALLAZA_p_SboItem.Enabled = false;
      this.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_SboItem.Enabled = false;
      ArrayList alItems = new ArrayList();
      alItems.Add("CALLAZA_EDN");
      alItems.Add("CALLAZA_ESERN");
      alItems.Add("CALLAZA_CSTAT");
      alItems.Add("CALLAZA_EDATE");
      alItems.Add("CALLAZA_ECC");
      this.CALLAZA_m_SwitchItemsEnable(alItems, callaza_a_iCode == 0);
      alItems.Clear();
      alItems.Add("CALLAZA_BTL");
      alItems.Add("CALLAZA_BZOZ");
      alItems.Add("CALLAZA_BFINDR");
      if (callaza_i_bFHIV)
      {
        // The Col9 tick column is editable only for code 2.
        callaza_i_sboMatrix.Columns.Item("Col9").Editable = (callaza_a_iCode == 2);
        alItems.Add("CALLAZA_BALL");
        alItems.Add("CALLAZA_BNON");
        alItems.Add("CALLAZA_BHIV");
      }
      this.CALLAZA_m_SwitchItemsEnable(alItems, callaza_a_iCode == 2);
      callaza_i_sboItemSeries.Enabled = false;
      callaza_i_sboItemSeries.Visible = false;
      callaza_i_sboItemSeriesName.Visible = true;
      switch (callaza_a_iCode)
      {
        case 0:
          // Find mode: the form is frozen, the mode switched, and the find handshake armed, or
          // FINDR's when row search has been initialised; dirty tracking stops.
          this.CALLAZA_p_SboForm.Freeze(true);
          this.CALLAZA_m_ModeFind();

          this.CALLAZA_p_CallerForm = this;
          callaza_i_bFindActivated = true;
          if (callaza_i_bFINDRInit)
          {
            callaza_i_bFINDRActivated = true;
            callaza_i_bFindActivated = false;
          }

          callaza_i_bDataAdded = false;
          callaza_i_bDataAddStart = false;

          CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ECN", "");

          // Status is blanked by temporarily adding an empty valid value, selecting it and
          // removing it again, with alStatus kept in step.
          if (!callaza_i_alStatus.Contains(""))
          {
            callaza_i_sboComboBoxStatus.ValidValues.Add("", "");
            callaza_i_alStatus.Add("");
          }
          CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CSTAT", "");
          callaza_i_sboComboBoxStatus.ValidValues.Remove("", BoSearchKey.psk_ByValue);
          callaza_i_alStatus.Remove("");

          CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ESERN", "");
          this.CALLAZA_p_Items["CALLAZA_ESUM"].CALLAZA_p_ValueConverted = "0";

          // In find mode the series combo is shown and enabled, and focus goes to CALLAZA_EDN.
          callaza_i_sboItemSeries.Enabled = true;
          callaza_i_sboItemSeries.Visible = true;
          this.CALLAZA_p_SboForm.ActiveItem = "CALLAZA_EDN";
          callaza_i_sboItemSeriesName.Visible = false;

          this.CALLAZA_p_SboForm.Freeze(false);
          this.CALLAZA_p_SboForm.Update();
          break;
        case 1:
          // The form is frozen here and unfrozen by code 2 after the move.
          this.CALLAZA_p_SboForm.Freeze(true);
          callaza_i_bDataAdded = false;
          callaza_i_bDataAddStart = false;
          this.CALLAZA_m_ModeOk();
          break;
        case 2:
          // Ends a plain find. A row search that has been initialised stays active, with this form
          // kept as caller.
          this.CALLAZA_p_CallerForm = null;
          callaza_i_bFindActivated = false;
          callaza_i_bFindSelected = false;
          callaza_i_bFindCanceled = false;
          if (callaza_i_bFINDRInit)
          {
            this.CALLAZA_p_CallerForm = this;
            callaza_i_bFINDRActivated = true;
          }
          else
          {
            callaza_i_bFINDRActivated = false;
          }
          callaza_i_bFINDRSelected = false;
          callaza_i_bFINDRCanceled = false;
          // Display fields and the matrix are filled for the DocEntry now in CALLAZA_EDE.
          this.CALLAZA_m_SetUserItems();
          this.CALLAZA_p_SboForm.Freeze(false);
          this.CALLAZA_p_SboForm.Update();
          break;
        case 3:
          // A cancelled find clears its handshake and activates menu 1281 again.
          this.CALLAZA_p_CallerForm = null;
          callaza_i_bFindActivated = false;
          callaza_i_bFindSelected = false;
          callaza_i_bFindCanceled = false;
          this.CALLAZA_p_SboForm.Freeze(false);
          this.CALLAZA_p_SboForm.Update();
          this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("1281");
          break;
        case 6:
          // A cancelled row search clears its flags and, in OK mode, re-enables the document
          // buttons that the common part disabled.
          this.CALLAZA_p_CallerForm = null;
          callaza_i_bFINDRActivated = false;
          callaza_i_bFINDRSelected = false;
          callaza_i_bFINDRCanceled = false;
          this.CALLAZA_p_SboForm.Freeze(false);
          this.CALLAZA_p_SboForm.Update();
          if (this.CALLAZA_p_SboForm.Mode == BoFormMode.fm_OK_MODE)
          {
            this.CALLAZA_p_Items["CALLAZA_BTL"].CALLAZA_p_SboItem.Enabled = true;
            this.CALLAZA_p_Items["CALLAZA_BZOZ"].CALLAZA_p_SboItem.Enabled = true;
            this.CALLAZA_p_Items["CALLAZA_BFINDR"].CALLAZA_p_SboItem.Enabled = true;
            if (callaza_i_bFHIV)
            {
              callaza_i_sboMatrix.Columns.Item("Col9").Editable = true;
              this.CALLAZA_p_Items["CALLAZA_BALL"].CALLAZA_p_SboItem.Enabled = true;
              this.CALLAZA_p_Items["CALLAZA_BNON"].CALLAZA_p_SboItem.Enabled = true;
              this.CALLAZA_p_Items["CALLAZA_BHIV"].CALLAZA_p_SboItem.Enabled = true;
            }
          }
          break;
        default:
          break;
      }
      // Toolbar icons are set after every code; the second one follows the CALLAZA_DEMO check.
      this.CALLAZA_m_SwitchToolBarIcons(true, CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness), true, true, true, true);
    }

    /// <summary>
    /// Fills the display fields and matrix for the shown header, then sets OK mode.
    /// </summary>
    private void CALLAZA_m_SetUserItems()
    {
      DataTable dtHead = null;
      try
      {
        // CALLAZA_EDE holds the DocEntry of the shown header; when it is empty, only the mode
        // changes.
        string sDocEntry = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EDE").ToString();
        if (sDocEntry != "")
        {
          // The header query takes the DocEntry and the manual series caption; its row fills the
          // user data sources and then the matrix.
          string sQuery = this.callaza_i_sSelectHeadOK.Replace("callaza_parameter1", sDocEntry);
          sQuery = sQuery.Replace("callaza_parameter2", callaza_i_sManualSeriesName);
          dtHead = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sQuery);
          if (dtHead.Rows.Count > 0)
          {
            CALLAZA_p_Bussiness.CALLAZA_m_SetItemsUserDataSources(this.CALLAZA_p_SboForm, dtHead);
            this.CALLAZA_m_SetMatrixOK(sDocEntry);
          }
          
          // The header's U_Blk value is passed on even when the header query returns no row.
          CALLAZA_p_Bussiness.CALLAZA_m_BlokovanyFaktor(callaza_i_sboDBDataSourceFAKT.GetValue("U_Blk", 0).Trim());
        }
        // OK mode is set whether or not a document was found.
        this.CALLAZA_m_ModeOk();
      }
      catch (Exception ex)
      {
        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.ToString());
      }
      finally
      {
        CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(dtHead);
      }
    }

    /// <summary>
    /// Fills the matrix for a saved document and sets column and button editability.
    /// </summary>
    private void CALLAZA_m_SetMatrixOK(string callaza_a_sKey)
    {
      DataTable dtLines = null;
      try
      {
        // The max line id query and the lines query (with the local currency) use the same
        // DocEntry.
        string sQuery = this.callaza_i_sSelectLinesOKID.Replace("callaza_parameter1", callaza_a_sKey);
        callaza_i_iMatrixMaxId = base.CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sQuery));
        sQuery = callaza_i_sSelectLinesOK.Replace("callaza_parameter1", callaza_a_sKey);
        sQuery = sQuery.Replace("callaza_parameter2", this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
        dtLines = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sQuery);
        // A pending DocEntry means the record was just added or closed: the matrix is filled from
        // the lines table filtered on it, together with the query rows, and the pending value is
        // consumed. Otherwise only the user data sources are filled.
        if (callaza_i_sLastDocEntry != "")
        {
          CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSources(this.CALLAZA_p_SboForm, callaza_i_sboMatrix, callaza_i_sboDBDataSourceFAKT1, "DocEntry", BoConditionOperation.co_EQUAL, callaza_i_sLastDocEntry, "#", dtLines);
          callaza_i_sLastDocEntry = "";
        }
        else
        {
          CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixUserDataSources(this.CALLAZA_p_SboForm, callaza_i_sboMatrix, "#", dtLines);
        }
        decimal dTotal = this.CALLAZA_m_GetSelectedDocTotals();
        this.CALLAZA_p_Items["CALLAZA_ESUM"].CALLAZA_p_ValueConverted = dTotal.ToString();
        // Saved rows keep their accounts; Col9 and the select buttons depend on bulk
        // reconciliation.
        callaza_i_sboMatrix.Columns.Item("U_FPPAcct").Editable = false;
        callaza_i_sboMatrix.Columns.Item("U_FOPAcct").Editable = false;
        if (callaza_i_bFHIV)
        {
          callaza_i_sboMatrix.Columns.Item("Col9").Editable = true;
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BALL").Enabled = true;
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BNON").Enabled = true;
        }
        else
        {
          callaza_i_sboMatrix.Columns.Item("Col9").Editable = false;
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BALL").Enabled = false;
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BNON").Enabled = false;
        }
      }
      catch (Exception ex)
      {
        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message);
      }
      finally
      {
        CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(dtLines);
      }
    }

    /// <summary>
    /// Returns true when the DocNum must be rejected.
    /// </summary>
    private bool CALLAZA_m_DuplDocNum(string callaza_a_sKey)
    {
      // The result starts true, so an exception also rejects the number.
      bool bReturn = true;
      try
      {
        // "0" or an empty number is rejected without a query.
        if ((callaza_a_sKey == "0") || (callaza_a_sKey == ""))
        {
          callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DuplDocNum_01");
          this.CALLAZA_p_SboApplication.SetStatusBarMessage(callaza_i_sErrMsg, BoMessageTime.bmt_Short, true);
        }
        else
        {
          string sQuery = callaza_i_sSelectDuplDocNum.Replace("callaza_parameter1", this.CALLAZA_m_SqlValue(callaza_a_sKey));
          // The query result is compared with "0"; any other value, including an empty result, is
          // treated as a duplicate.
          bReturn = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sQuery) != "0";
          if (bReturn)
          {
            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DuplDocNum_02");
            this.CALLAZA_p_SboApplication.SetStatusBarMessage(callaza_i_sErrMsg, BoMessageTime.bmt_Short, true);
          }
        }
      }
      catch {}
      return bReturn;
    }

    /// <summary>
    /// Doubles single quotes for use inside a SQL string literal, so a'b becomes a''b; null is
    /// returned unchanged.
    /// </summary>
    private string CALLAZA_m_SqlValue(string callaza_a_sValue)
    {
      return (callaza_a_sValue == null) ? callaza_a_sValue : callaza_a_sValue.Replace("'", "''");
    }

    /// <summary>
    /// Loads the picked documents into the matrix as new rows.
    /// </summary>
    private void CALLAZA_m_FillMatrixFromFVFAKT() 
    {
      // blocked records whether this method froze the form, so finally only unfreezes what it
      // froze.
      bool blocked = false;
      try
      {
        // An empty list shows a message and leaves the matrix as it is.
        if (callaza_i_dtDocList.Rows.Count > 0)
        {
          this.CALLAZA_p_SboForm.Freeze(true);
          blocked = true;
          // The helper loads the list into the lines source and the matrix. The loop then numbers
          // LineId 1..n and sets both default accounts on each record: 3 documents give LineIds 1,
          // 2, 3 and a max id of 3.
          CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixDataSources(this.CALLAZA_p_SboForm, callaza_i_sboMatrix, callaza_i_sboDBDataSourceFAKT1, "#", callaza_i_dtDocList);
          int i;
          for (i = 0; i < callaza_i_sboDBDataSourceFAKT1.Size; i++)
          {
            callaza_i_sboDBDataSourceFAKT1.Offset = i;
            callaza_i_sboMatrix.GetLineData(i + 1);
            callaza_i_sboDBDataSourceFAKT1.SetValue("LineId", i, (i + 1).ToString());
            callaza_i_sboDBDataSourceFAKT1.SetValue("U_FPPAcct", i, callaza_i_sFPPAC);
            callaza_i_sboDBDataSourceFAKT1.SetValue("U_FOPAcct", i, callaza_i_sFOPAC);
            callaza_i_sboMatrix.SetLineData(i + 1);
          }
          callaza_i_iMatrixMaxId = callaza_i_sboMatrix.RowCount;

          decimal dTotal = CALLAZA_m_GetSelectedDocTotals();
          this.CALLAZA_p_Items["CALLAZA_ESUM"].CALLAZA_p_ValueConverted = dTotal.ToString();

          // The account columns can be edited only while the new rows are unsaved.
          callaza_i_sboMatrix.Columns.Item("U_FPPAcct").Editable = true;
          callaza_i_sboMatrix.Columns.Item("U_FOPAcct").Editable = true;

          this.CALLAZA_p_SboForm.DefButton = "1";

          // A fill counts as a change, so later navigation asks for confirmation.
          callaza_i_bDataAdded = true;
        }
        else
        {
          callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FillMatrixFromFVFAKT_01");
          this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
        }
      }
      catch (Exception ex)
      {
        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message);
      }
      finally
      {
        if (blocked)
        {
          this.CALLAZA_p_SboForm.Freeze(false);
        }
      }
    }

    /// <summary>
    /// Sums the Col6U cell of every row, ticked or not; on an exception it returns the sum reached
    /// so far.
    /// </summary>
    private decimal CALLAZA_m_GetSelectedDocTotals()
    {
      decimal d1Return = 0;
      try
      {
        EditText etBaseRef;
        Cells cellsTotal = callaza_i_sboMatrix.Columns.Item("Col6U").Cells;
        foreach (Cell cell in cellsTotal)
        {
          etBaseRef = (EditText) cell.Specific;
          d1Return += CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(etBaseRef.Value);
        }
      }
      catch {}
      return d1Return;
    }

    /// <summary>
    /// Starts linking the last row clicked in Col0 to an internal reconciliation; row 0 does
    /// nothing.
    /// </summary>
    private void CALLAZA_m_LinkToInternalReconciliations()
    {
      int iRow = callaza_i_iMatrixRow;
      if (iRow > 0)
      {
        try
        {
          // Offset and GetLineData put the row into the data sources, so the S_ user sources and
          // record iRow - 1 can be read.
          callaza_i_sboDBDataSourceFAKT1.Offset = iRow - 1;
          callaza_i_sboMatrix.GetLineData(iRow);

          // The parameter table is rebuilt. ReconNum starts empty and is read back by
          // CALLAZA_m_ReturnFromInternalReconciliations.
          callaza_i_htParams.Clear();
          callaza_i_htParams.Add("OdberCC", this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CC").ValueEx);
          callaza_i_htParams.Add("BaseType", callaza_i_sboDBDataSourceFAKT1.GetValue("U_BaseType", iRow - 1).Trim());
          callaza_i_htParams.Add("Typ", this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Typ").ValueEx);
          callaza_i_htParams.Add("BaseRef", callaza_i_sboDBDataSourceFAKT1.GetValue("U_BaseRef", iRow - 1).Trim());
          callaza_i_htParams.Add("BaseEntr", callaza_i_sboDBDataSourceFAKT1.GetValue("U_BaseEntr", iRow - 1).Trim());
          callaza_i_htParams.Add("Celkom", base.CALLAZA_m_ParseDecimal(this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Celkom").ValueEx));
          callaza_i_htParams.Add("Mena", this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Mena").ValueEx);
          callaza_i_htParams.Add("TransId", callaza_i_sboDBDataSourceFAKT1.GetValue("U_TransId", iRow - 1).Trim());
          callaza_i_htParams.Add("Date", callaza_i_sboDBDataSourceFAKT.GetValue("U_Date", 0).Trim());
          callaza_i_htParams.Add("ReconNum", "");
          // Arms the handshake and opens menu 9459 with this form as caller.
          callaza_i_bF120060803Activated = true;
          callaza_i_bF120060803Selected = false;
          callaza_i_bF120060805Activated = false;
          callaza_i_bF120060805Selected = false;
          this.CALLAZA_p_CallerForm = this;
          this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("9459");
        }
        catch (Exception ex)
        {
          throw ex;
        }
      }
    }

    /// <summary>
    /// Writes the returned ReconNum into the remembered row.
    /// </summary>
    private void CALLAZA_m_ReturnFromInternalReconciliations()
    {
      int iRow = callaza_i_iMatrixRow;
      if (iRow > 0)
      {
        callaza_i_sboMatrix.GetLineData(iRow);
        callaza_i_sboDBDataSourceFAKT1.Offset = iRow - 1;
        callaza_i_sboDBDataSourceFAKT1.SetValue("U_ReconNum", iRow - 1, callaza_i_htParams["ReconNum"].ToString());
        // After the write, the form switches to update mode and button 1 is double-clicked so the
        // change is saved at once.
        callaza_i_sboMatrix.SetLineData(iRow);
        this.CALLAZA_m_ModeUpdate();
        this.CALLAZA_p_SboForm.Items.Item("1").Click(BoCellClickType.ct_Double);
      }
      callaza_i_iMatrixRow = 0;
    }

    /// <summary>
    /// Opens CALLAZA_FDGET with the row's current U_CDate and U_Comment joined by ';' so they can
    /// be edited; the answer comes back through CALLAZA_p_ParamGET.
    /// </summary>
    private void CALLAZA_m_GetRemovalDate()
    {
      int iRow = callaza_i_iMatrixRow;
      if (iRow > 0)
      {
        try
        {
          callaza_i_sboMatrix.GetLineData(iRow);
          callaza_i_sboDBDataSourceFAKT1.Offset = iRow - 1;
          callaza_i_bActivatedGET = true;
          callaza_i_bSelectedGET = false;
          callaza_i_bCanceledGET = false;
          callaza_i_sParamGET = callaza_i_sboDBDataSourceFAKT1.GetValue("U_CDate", iRow - 1).Trim() + ";" + callaza_i_sboDBDataSourceFAKT1.GetValue("U_Comment", iRow - 1).Trim();
          this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDGET", this, true);
        }
        catch (Exception ex)
        {
          throw ex;
        }
      }
    }

    /// <summary>
    /// Opens the row's reconciliation for cancelling once a removal date is known.
    /// </summary>
    private void CALLAZA_m_CancelInternalReconciliations()
    {
      int iRow = callaza_i_iMatrixRow;
      if (iRow > 0)
      {
        try
        {
          // Proceeds only when the text before the first ';' is not empty. ResetOK starts false,
          // and clicking the row's U_ReconNum link opens the reconciliation.
          if ((callaza_i_sParamGET != "") && (callaza_i_sParamGET.Split(';')[0] != ""))
          {
            callaza_i_htParams.Clear();
            callaza_i_htParams.Add("ResetOK", false);
            callaza_i_bF10000006Activated = true;
            callaza_i_bF10000006Selected = false;
            this.CALLAZA_p_CallerForm = this;
            callaza_i_sboMatrix.Columns.Item("U_ReconNum").Cells.Item(iRow).Click(BoCellClickType.ct_Linked);
          }
          else
          {
            // Without a date the row is forgotten and an error is shown.
            callaza_i_iMatrixRow = 0;
            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CancelInternalReconciliations_01");
            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
          }
        }
        catch (Exception ex)
        {
          throw ex;
        }
      }
    }

    /// <summary>
    /// Reverses the row's journal entry after a confirmed cancellation.
    /// </summary>
    private void CALLAZA_m_ReturnFromCancelInternalReconciliations()
    {
      int iRow = callaza_i_iMatrixRow;
      // Acts only when a row is known and ResetOK, which must hold a bool, has been set true
      // through CALLAZA_p_Params.
      if ((iRow > 0) && ((bool) callaza_i_htParams["ResetOK"]))
      {
        callaza_i_sboMatrix.GetLineData(iRow);
        callaza_i_sboDBDataSourceFAKT1.Offset = iRow - 1;
        string sTransId = callaza_i_sboDBDataSourceFAKT1.GetValue("U_TransId", iRow - 1).Trim();

        JournalEntries oJournal = (JournalEntries) this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.GetBusinessObject(BoObjectTypes.oJournalEntries);

        // The row's original entry is loaded by U_TransId; if it cannot be loaded, an error is
        // shown.
        if (oJournal.GetByKey(base.CALLAZA_m_ParseInt(sTransId)))
        {
          string sParam = callaza_i_sParamGET;
          string[] asParams = sParam.Split(';');
          // Unless setting U_WELRILIO_FDAT is "Y", the removal date is set as the entry's
          // ReferenceDate before Cancel.
          string sFaxDatAsDueDate = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_FDAT"].ToString();
          if (sFaxDatAsDueDate != "Y")
          {
            oJournal.ReferenceDate = this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToDateTime(asParams[0]);
          }
          string sNewTransId = "";
          // Cancel returns 0 on success. The new object code is the reversing entry's TransId,
          // which is stored in the row with the date and comment, and the row is saved at once
          // through button 1.
          int iResult = oJournal.Cancel();
          if (iResult == 0)
          {
            this.CALLAZA_p_SboCompany.GetNewObjectCode(out sNewTransId);
            callaza_i_sboDBDataSourceFAKT1.SetValue("U_CDate", iRow - 1, asParams[0]);
            callaza_i_sboDBDataSourceFAKT1.SetValue("U_Comment", iRow - 1, asParams[1]);
            callaza_i_sboDBDataSourceFAKT1.SetValue("U_CTransId", iRow - 1, sNewTransId);
            callaza_i_sboMatrix.SetLineData(iRow);
            this.CALLAZA_m_ModeUpdate();
            this.CALLAZA_p_SboForm.Items.Item("1").Click(BoCellClickType.ct_Double);
            // The reversing entry is reloaded so its due and VAT dates also become the removal
            // date; a failed update only shows the error.
            if (sFaxDatAsDueDate != "Y")
            {
              if (oJournal.GetByKey(base.CALLAZA_m_ParseInt(sNewTransId)))
              {
                oJournal.DueDate = this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToDateTime(asParams[0]);
                oJournal.VatDate = this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToDateTime(asParams[0]);
                int iUpdateResult = oJournal.Update();
                if (iUpdateResult != 0)
                {
                  this.CALLAZA_p_SboCompany.GetLastError(out iUpdateResult, out callaza_i_sErrMsg);
                  this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
              }
            }
          }
          else
          {
            this.CALLAZA_p_SboCompany.GetLastError(out iResult, out callaza_i_sErrMsg);
            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
          }
        }
        else
        {
          callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReturnFromCancelInternalReconciliations_01");
          this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
        }
      }
      // The row is forgotten on every path.
      callaza_i_iMatrixRow = 0;
    }

    /// <summary>
    /// Runs on the print thread. Any error is reported, and a failure to report it is ignored so
    /// the thread ends quietly.
    /// </summary>
    private void CALLAZA_m_ThreadTlac()
    {
      try
      {
        CALLAZA_ReportView oReportView = new CALLAZA_ReportView(this.CALLAZA_p_AddOn);
        oReportView.CALLAZA_m_ShowReport(callaza_i_sRptName, callaza_i_sRptLocation, callaza_i_htRptParams);
      }
      catch (Exception ex)
      {
        try
        {
          this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + ex.Message);
        }
        catch { }
      }
    }

    /// <summary>
    /// Returns true unless a form with that UniqueID is found among the application's open forms.
    /// </summary>
    private bool CALLAZA_m_IsClosedForm(string callaza_a_sFormUID)
    {
      bool bReturn = true;
      try
      {
        foreach (SAPbouiCOM.Form oForm in this.CALLAZA_p_SboApplication.Forms)
        {
          if (oForm.UniqueID == callaza_a_sFormUID)
          {
            bReturn = false;
            break;
          }
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }
      return bReturn;
    }

    /// <summary>
    /// Posts one journal entry per lines record and stores its TransId. It returns true only if the
    /// factor account was found and every row posted; entries already added are undone only by the
    /// caller's rollback.
    /// </summary>
    private bool CALLAZA_m_ProcessJournalEntry(out string callaza_a_sErrMessage)
    {
      bool bReturn = false;
      callaza_a_sErrMessage = "";

      DataTable ds = null;

      try
      {
        bool bOK = true;
        bool bAccOK = true;
        string sQuery = "";
        string sFaktorCC = "";
        string sPostupAcct = "";
        string sOdpisAcct = "";
        string sOPAcct = "";
        string sFPPAcct = "";
        string sFOPAcct = "";
        string sBaseType = "";
        string sBaseEntr = "";
        string sBaseRef = "";
        string sTable = "";
        decimal dTotal = 0;
        string sCurrency = "";

        string sTransId = "";
        string[] asMemos;

        // Dictionary - Create a new hash table.
        Hashtable htParams = new Hashtable();
        htParams.Add("RefDate", "");
        htParams.Add("TaxDate", "");
        htParams.Add("DueDate", "");
        htParams.Add("VatDate", "");
        htParams.Add("FaktorCC", "");
        htParams.Add("OdberCC", "");
        htParams.Add("PostupAcctMD", "");
        htParams.Add("PostupAcctDAL", "");
        htParams.Add("OdpisAcctMD", "");
        htParams.Add("OdpisAcctDAL", "");
        htParams.Add("Celkom", (decimal) 0);
        htParams.Add("Mena", "");
        htParams.Add("RefDocNum", "");
        htParams.Add("RefPostup", "");
        htParams.Add("RefOdpis", "");
        htParams.Add("Memo", "");
        // Minus is the sign factor applied to every amount; the loop sets it to 1 for all base
        // types.
        htParams.Add("Minus", 1);

        // The header customer is the factor; its account comes from a query and is required.
        sFaktorCC = callaza_i_sboDBDataSourceFAKT.GetValue("U_CardCode", 0).Trim();
        sQuery = callaza_i_sSelectFaktorAccount.Replace("callaza_parameter1", this.CALLAZA_m_SqlValue(sFaktorCC));
        sPostupAcct = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sQuery);
        if (sPostupAcct == "")
        {
          bAccOK = false;
          callaza_a_sErrMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessJournalEntry_01");
        }

        if (bAccOK)
        {
          string sFaxDatAsDueDate = this.CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_FDAT"].ToString();
          htParams["FaktorCC"] = sFaktorCC;
          htParams["PostupAcctMD"] = sPostupAcct;
          htParams["RefPostup"] = this.CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_FPPR"].ToString();
          htParams["RefOdpis"] = this.CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_FOPR"].ToString();

          // The localized memo text holds three ';'-separated parts: index 0 for other types, 1
          // for type 14 and 2 for type 165.
          callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessJournalEntry_03");
          asMemos = callaza_i_sErrMsg.Split(';');

          int i;
          for (i = 0; i < callaza_i_sboDBDataSourceFAKT1.Size; i++)
          {
            // GetLineData copies row i + 1 into the data sources, so the user data sources read
            // below reflect this row.
            callaza_i_sboDBDataSourceFAKT1.Offset = i;
            callaza_i_sboMatrix.GetLineData(i + 1);

            sFPPAcct = callaza_i_sboDBDataSourceFAKT1.GetValue("U_FPPAcct", i).Trim();
            sFOPAcct = callaza_i_sboDBDataSourceFAKT1.GetValue("U_FOPAcct", i).Trim();
            sBaseType = callaza_i_sboDBDataSourceFAKT1.GetValue("U_BaseType", i).Trim();
            sBaseEntr = callaza_i_sboDBDataSourceFAKT1.GetValue("U_BaseEntr", i).Trim();
            sBaseRef = callaza_i_sboDBDataSourceFAKT1.GetValue("U_BaseRef", i).Trim();
            sOdpisAcct = this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CC").ValueEx;
            dTotal = this.CALLAZA_m_ParseDecimal(this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Celkom").ValueEx);
            // The base type picks the table for the account and date queries: 14 uses ORIN, 165
            // uses OCSI, anything else OINV.
            switch (sBaseType)
            {
              case "14":
                sTable = "ORIN";
                htParams["Memo"] = asMemos[1];
                htParams["Minus"] = 1;
                break;
              case "165":
                sTable = "OCSI";
                htParams["Memo"] = asMemos[2];
                htParams["Minus"] = 1;
                break;
              default:
                sTable = "OINV";
                htParams["Memo"] = asMemos[0];
                htParams["Minus"] = 1;
                break;
            }

            sQuery = callaza_i_sSelectOPAccount.Replace("callaza_parameter1", sTable);
            sQuery = sQuery.Replace("callaza_parameter2", sBaseEntr);
            ds = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sQuery);
            if (ds.Rows.Count > 0)
            {
              // The document's CtlAccount is preferred, with DebPayAcct as the fallback when it is
              // empty.
              sOPAcct = ds.Rows[0]["CtlAccount"].ToString();
              if (sOPAcct == "")
              {
                sOPAcct = ds.Rows[0]["DebPayAcct"].ToString();
              }
            }
            if (sOPAcct == "")
            {
              bAccOK = false;
              callaza_a_sErrMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessJournalEntry_02");
              break;
            }

            // With U_WELRILIO_FDAT = "Y" all four dates come from the base document, and a missing
            // row aborts; otherwise every date is the header's U_Date.
            if (sFaxDatAsDueDate == "Y")
            {
              sQuery = callaza_i_sSelectDocDates.Replace("callaza_parameter1", sTable);
              sQuery = sQuery.Replace("callaza_parameter2", sBaseEntr);
              ds = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sQuery);
              if (ds.Rows.Count > 0)
              {
                htParams["RefDate"] = ds.Rows[0]["RefDate"];
                htParams["TaxDate"] = ds.Rows[0]["TaxDate"];
                htParams["DueDate"] = ds.Rows[0]["DueDate"];
                htParams["VatDate"] = ds.Rows[0]["VatDate"];
              }
              else
              {
                bAccOK = false;
                callaza_a_sErrMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessJournalEntry_04");
                break;
              }
            }
            else
            {
              htParams["RefDate"] = callaza_i_sboDBDataSourceFAKT.GetValue("U_Date", 0).Trim();
              htParams["TaxDate"] = htParams["RefDate"];
              htParams["DueDate"] = htParams["RefDate"];
              htParams["VatDate"] = htParams["RefDate"];
            }
            sCurrency = this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Mena").ValueEx;
            // Mapping: OdberCC gets S_CC, PostupAcctDAL the row's U_FPPAcct, OdpisAcctMD the row's
            // U_FOPAcct, OdpisAcctDAL the control account, and Celkom the S_Celkom amount.
            htParams["OdberCC"] = sOdpisAcct;
            htParams["PostupAcctDAL"] = sFPPAcct;
            htParams["OdpisAcctMD"] = sFOPAcct;
            htParams["OdpisAcctDAL"] = sOPAcct;
            htParams["Celkom"] = dTotal;
            htParams["Mena"] = sCurrency;
            htParams["RefDocNum"] = sBaseRef;
            // bOK short-circuits, and the loop stops at the first failure, keeping its message.
            bOK = bOK && this.CALLAZA_m_CompleteJournalEntry(htParams, out sTransId, out callaza_a_sErrMessage);
            if (!bOK)
            {
              break;
            }
            // The new TransId is written into the record and back into the matrix row.
            callaza_i_sboDBDataSourceFAKT1.SetValue("U_TransId", i, sTransId);
            callaza_i_sboMatrix.SetLineData(i + 1);
          }
        }
        bReturn = (bOK && bAccOK);
        // On any failure every row's U_TransId is blanked, so no TransId from an entry the caller
        // rolls back stays on the form.
        if (!bReturn)
        {
          int j;
          for (j = 0; j < callaza_i_sboDBDataSourceFAKT1.Size; j++)
          {
            callaza_i_sboDBDataSourceFAKT1.Offset = j;
            callaza_i_sboMatrix.GetLineData(j + 1);
            callaza_i_sboDBDataSourceFAKT1.SetValue("U_TransId", j, "");
            callaza_i_sboMatrix.SetLineData(j + 1);
          }
        }
      }
      catch (Exception ex)
      {
        // An exception leaves the result false and carries its message.
        callaza_a_sErrMessage = ex.Message;
      }
      finally
      {
        // Vymaze vysledok
        this.CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(ds);
      }
      return bReturn;
    }

    /// <summary>
    /// Builds and adds one balanced four-line entry: debit PostupAcctMD/FaktorCC, credit
    /// PostupAcctDAL, debit OdpisAcctMD, credit OdpisAcctDAL/OdberCC. With Celkom 100 and sign 1,
    /// debits are 100 + 100 and credits 100 + 100.
    /// </summary>
    private bool CALLAZA_m_CompleteJournalEntry(Hashtable callaza_a_htParams, out string callaza_a_sTransId, out string callaza_a_sErrMessage)
    {
      bool bReturn = false;
      callaza_a_sTransId = "";
      callaza_a_sErrMessage = "";

      try
      {
        // In local currency amounts go to Debit and Credit; otherwise they go to FCDebit and
        // FCCredit, with FCCurrency set to Mena.
        bool bLocalCurrency = (callaza_a_htParams["Mena"].ToString() == this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
        int iSign = base.CALLAZA_m_ParseInt(callaza_a_htParams["Minus"].ToString());
        JournalEntries oJournal = (JournalEntries) this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.GetBusinessObject(BoObjectTypes.oJournalEntries);
        oJournal.ReferenceDate = this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToDateTime(callaza_a_htParams["RefDate"].ToString());
        oJournal.TaxDate = this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToDateTime(callaza_a_htParams["TaxDate"].ToString());
        oJournal.DueDate = this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToDateTime(callaza_a_htParams["DueDate"].ToString());
        oJournal.VatDate = this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToDateTime(callaza_a_htParams["VatDate"].ToString());
        oJournal.Reference = callaza_a_htParams["RefDocNum"].ToString();
        oJournal.Reference2 = "";
        // The memo is the type text plus " - " and the OdberCC value, and it is copied to every
        // line.
        oJournal.Memo = callaza_a_htParams["Memo"].ToString() + " - " + callaza_a_htParams["OdberCC"].ToString();
        int iLine = 0;

        oJournal.Lines.SetCurrentLine(iLine);

        oJournal.Lines.AccountCode = callaza_a_htParams["PostupAcctMD"].ToString();
        oJournal.Lines.ShortName = callaza_a_htParams["FaktorCC"].ToString();
        if (bLocalCurrency)
        {
          oJournal.Lines.Debit = base.CALLAZA_m_ParseDouble(callaza_a_htParams["Celkom"].ToString()) * iSign;
          oJournal.Lines.Credit = 0;
        }
        else
        {
          oJournal.Lines.FCDebit = base.CALLAZA_m_ParseDouble(callaza_a_htParams["Celkom"].ToString()) * iSign;
          oJournal.Lines.FCCredit = 0;
          oJournal.Lines.FCCurrency = callaza_a_htParams["Mena"].ToString();
        }
        oJournal.Lines.Reference1 = oJournal.Reference;
        oJournal.Lines.Reference2 = callaza_a_htParams["RefPostup"].ToString();
        oJournal.Lines.LineMemo = oJournal.Memo;

        iLine++;
        oJournal.Lines.Add();
        oJournal.Lines.SetCurrentLine(iLine);

        oJournal.Lines.ShortName = callaza_a_htParams["PostupAcctDAL"].ToString();
        if (bLocalCurrency)
        {
          oJournal.Lines.Debit = 0;
          oJournal.Lines.Credit = base.CALLAZA_m_ParseDouble(callaza_a_htParams["Celkom"].ToString()) * iSign;
        }
        else
        {
          oJournal.Lines.FCDebit = 0;
          oJournal.Lines.FCCredit = base.CALLAZA_m_ParseDouble(callaza_a_htParams["Celkom"].ToString()) * iSign;
          oJournal.Lines.FCCurrency = callaza_a_htParams["Mena"].ToString();
        }
        oJournal.Lines.Reference1 = oJournal.Reference;
        oJournal.Lines.Reference2 = callaza_a_htParams["RefPostup"].ToString();
        oJournal.Lines.LineMemo = oJournal.Memo;

        iLine++;
        oJournal.Lines.Add();
        oJournal.Lines.SetCurrentLine(iLine);

        oJournal.Lines.ShortName = callaza_a_htParams["OdpisAcctMD"].ToString();
        if (bLocalCurrency)
        {
          oJournal.Lines.Debit = base.CALLAZA_m_ParseDouble(callaza_a_htParams["Celkom"].ToString()) * iSign;
          oJournal.Lines.Credit = 0;
        }
        else
        {
          oJournal.Lines.FCDebit = base.CALLAZA_m_ParseDouble(callaza_a_htParams["Celkom"].ToString()) * iSign;
          oJournal.Lines.FCCredit = 0;
          oJournal.Lines.FCCurrency = callaza_a_htParams["Mena"].ToString();
        }
        oJournal.Lines.Reference1 = oJournal.Reference;
        oJournal.Lines.Reference2 = callaza_a_htParams["RefOdpis"].ToString();
        oJournal.Lines.LineMemo = oJournal.Memo;

        iLine++;
        oJournal.Lines.Add();
        oJournal.Lines.SetCurrentLine(iLine);

        oJournal.Lines.AccountCode = callaza_a_htParams["OdpisAcctDAL"].ToString();
        oJournal.Lines.ShortName = callaza_a_htParams["OdberCC"].ToString();
        if (bLocalCurrency)
        {
          oJournal.Lines.Debit = 0;
          oJournal.Lines.Credit = base.CALLAZA_m_ParseDouble(callaza_a_htParams["Celkom"].ToString()) * iSign;
        }
        else
        {
          oJournal.Lines.FCDebit = 0;
          oJournal.Lines.FCCredit = base.CALLAZA_m_ParseDouble(callaza_a_htParams["Celkom"].ToString()) * iSign;
          oJournal.Lines.FCCurrency = callaza_a_htParams["Mena"].ToString();
        }
        oJournal.Lines.Reference1 = oJournal.Reference;
        oJournal.Lines.Reference2 = callaza_a_htParams["RefOdpis"].ToString();
        oJournal.Lines.LineMemo = oJournal.Memo;

        // Add returns 0 on success, and the new TransId is read back; otherwise the company's last
        // error text is returned.
        int iResult = oJournal.Add();
        if (iResult == 0)
        {
          this.CALLAZA_p_SboCompany.GetNewObjectCode(out callaza_a_sTransId);
          bReturn = true;
        }
        else
        {
          this.CALLAZA_p_SboCompany.GetLastError(out iResult, out callaza_a_sErrMessage);
        }
      }
      catch (Exception ex)
      {
        callaza_a_sErrMessage = ex.Message;
      }
      return bReturn;
    }

    /// <summary>
    /// Creates a single-select choose-from-list bound to an edit text, or returns an existing list
    /// with the same UID unchanged, adding no conditions and doing no rebinding.
    /// </summary>
    public ChooseFromList CALLAZA_m_SetCFL_Item(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID, string callaza_a_sCFLUID, string callaza_a_sObjectType, string callaza_a_sAlias, ArrayList callaza_a_alConditions)
    {
      ChooseFromList cflReturn = null;

      ChooseFromListCreationParams ccpCreationParams = (ChooseFromListCreationParams) this.CALLAZA_p_SboApplication.CreateObject(BoCreatableObjectType.cot_ChooseFromListCreationParams);
      ccpCreationParams.MultiSelection = false;
      ChooseFromListCollection cflcCollection = callaza_a_sboForm.ChooseFromLists;
      try
      {
        if (cflcCollection.Count > 0)
        {
          foreach (ChooseFromList cfl in cflcCollection)
          {
            if (cfl.UniqueID == callaza_a_sCFLUID)
            {
              return cfl;
            }
          }
        }

        ccpCreationParams.ObjectType = callaza_a_sObjectType;
        ccpCreationParams.UniqueID = callaza_a_sCFLUID;
        cflReturn = cflcCollection.Add(ccpCreationParams);
        Conditions oConditions = cflReturn.GetConditions();

        // Conditions are read in groups of four: alias, operation, value, relationship. The list
        // length must be a multiple of four, or indexing past the end throws.
        if (callaza_a_alConditions.Count > 0)
        {
          int iStep = 4;
          for (int i = 0; i < callaza_a_alConditions.Count; i = i + iStep)
          {
            string sAlias = callaza_a_alConditions[i].ToString();
            BoConditionOperation boOperation = (BoConditionOperation) callaza_a_alConditions[i + 1];
            string sCondVal = callaza_a_alConditions[i + 2].ToString();
            BoConditionRelationship boRelationship = (BoConditionRelationship) callaza_a_alConditions[i + 3];

            // A group's relationship joins the previous condition to this one, so it is written
            // onto the last condition already added; cr_NONE is skipped.
            if ((oConditions.Count > 0) && (boRelationship != BoConditionRelationship.cr_NONE))
            {
              oConditions.Item(oConditions.Count - 1).Relationship = boRelationship;
            }

            Condition oCondition = oConditions.Add();
            oCondition.Alias = sAlias;
            // co_NOT_NULL needs no value, so CondVal is set only for the other operations.
            if (boOperation != BoConditionOperation.co_NOT_NULL)
            {
              oCondition.Operation = boOperation;
              oCondition.CondVal = sCondVal;
            }
            else
            {
              oCondition.Operation = BoConditionOperation.co_NOT_NULL;
            }
          }
        }
        // The conditions are applied, then the edit text is bound to the list and to the alias
        // whose value it receives.
        cflReturn.SetConditions(oConditions);
        SAPbouiCOM.EditText etEditText = (EditText) callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Specific;
        etEditText.ChooseFromListUID = callaza_a_sCFLUID;
        etEditText.ChooseFromListAlias = callaza_a_sAlias;
      }
      catch (Exception ex)
      {
        throw ex;
      }
      return cflReturn;
    }

  }

}
