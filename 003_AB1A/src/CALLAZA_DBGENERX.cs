/*
 * Drives the upgrade, activation and module activation of a main add-on and its segments against
 * the company database, choosing one of three modes from the parent object: "U" generates database
 * content, "A" writes activation flags, and "M" writes module settings. At load, one hashtable per
 * add-on is built and appended to callaza_i_alWork: the main add-on at position 0, then each
 * segment in order. Each entry holds its datasets, item counts, version strings and status flags.
 * Pressing "1" in update mode hands that list to the routine for the current mode. In "U" mode a
 * worker thread runs a chained sequence of generation steps per entry, writes a version record on
 * success, and reports progress through events raised by the SQL helper objects. The cancel button
 * reaches the running step through the helper kept in the matching field, and every step writes to
 * the shared log writer.
 */
using System;
using System.Data;
using System.IO;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using SAPbouiCOM;
using SAPbobsCOM;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;
using CALLAZA.Base.DBGenerSql;
using CALLAZA.Base.CodeListSql;
using CALLAZA.Base.UdfProcessor;
using CALLAZA.Base.ProgressBar;
using CALLAZA.Base.StoredProcs;
using CALLAZA.Base.MainAddOn;
using CALLAZA.Base.UpgradeLog;
using CALLAZA.Base.DataSupply;
using DataTable = System.Data.DataTable;

namespace CALLAZA.AB1A
{
	/// <summary>
	/// Form that overrides the base form's load, resize, activate, item-press and close hooks. All
	/// database work goes through the base company object and the business object of each add-on
	/// held in the work list.
	/// </summary>
	public class CALLAZA_DBGENERX : CALLAZA.Base.Form.CALLAZA_Form
	{
		#region Member Fields

		// Formulár
		private string callaza_i_sFormName = "CALLAZA_DBGENERX";

		// Pomocné premenné
		private CALLAZA_MainAddOn callaza_i_clsMainAddOn = null;

		// Formulár
		private string callaza_i_sErrMsg = String.Empty;

		// Pomocné premenné
		private CALLAZA_AddOn callaza_i_clsAddOn = null;
		/// <summary>
		/// Holds sizes and offsets captured on the first resize event. Later resize events read
		/// them back by the same keys, so the keys must stay in step with the capture branch.
		/// </summary>
		private Hashtable callaza_i_htResize = new Hashtable();
		/// <summary>
		/// Starts false so the first resize captures the layout instead of applying it. It is set
		/// true only after every key has been added.
		/// </summary>
		private bool callaza_i_bResize = false;

		// Generovanie DB
		private string callaza_i_sMode = "";
		/// <summary>
		/// The structure, stored-procedure and object steps each keep their helper here only while
		/// they run, and clear it again in their finally block. The cancel button reads this field,
		/// so it stays null between steps.
		/// </summary>
		private CALLAZA.Base.DBGenerSql.CALLAZA_DBGenerSQL callaza_i_clsDBGenerSQL = null;
		/// <summary>
		/// Set by the delete and fill code-list steps, one after the other, so that cancel can
		/// reach whichever instance is running at the moment.
		/// </summary>
		private CALLAZA.Base.CodeListSql.CALLAZA_CodeListSQL callaza_i_clsCodeListSQL = null;
		/// <summary>
		/// Exists only while UDF combo processing runs inside the code-list fill step. The cancel
		/// button checks it for null before setting its cancel flag.
		/// </summary>
		private CALLAZA.Base.UdfProcessor.CALLAZA_UdfProcessor callaza_i_clsUdfProcessor = null;
		/// <summary>
		/// Bound to the form item "CALLAZA_EPB". The four progress event handlers copy maximum and
		/// current values into it.
		/// </summary>
		private CALLAZA.Base.ProgressBar.CALLAZA_ProgressBar callaza_i_clsProgressBar = null;
		/// <summary>
		/// Column width handed to the log alignment calls. It is reset to 50 at the start of every
		/// run.
		/// </summary>
		private int callaza_i_iProcessMessageWidth = 50;
		/// <summary>
		/// Status line "CALLAZA_EPS". It is assigned in CALLAZA_m_InitItems, so
		/// CALLAZA_m_ProgressMessage must not run before that method has been called.
		/// </summary>
		private EditText callaza_DBGENER_sboEPS;
		/// <summary>
		/// Background thread that runs CALLAZA_m_AktualizaciaFirmy. The form close handler aborts
		/// it when it has not already been aborted.
		/// </summary>
		private Thread callaza_i_WorkThread;
		/// <summary>
		/// One hashtable per add-on. The main add-on sits at position 0 with INDEX "0", and
		/// segments follow with INDEX "1" upward. This keeps the list position equal to INDEX,
		/// which CALLAZA_m_ModulActivator relies on when it indexes the list by number.
		/// </summary>
		private ArrayList callaza_i_alWork = new ArrayList();
		/// <summary>
		/// Cleared during initialisation when the main add-on's code-list file checks fail. While
		/// it is false, the "1" and module buttons only show an error, and every segment entry is
		/// stored with ENABLED false.
		/// </summary>
		private bool callaza_i_bEnabled;
		/// <summary>
		/// Set by the cancel button and reset before each run. The worker checks it after every
		/// entry and stops the loop when it is set.
		/// </summary>
		private bool callaza_i_bStorno;
		/// <summary>
		/// Set as soon as any generation step is attempted. When it is set, closing the form marks
		/// a restart as required and removes the menus of the main add-on and of every segment.
		/// </summary>
		private bool callaza_i_bAction;

		// Súbor pre LOG
		private string callaza_i_sLogFile = "";
		/// <summary>
		/// Opened by CALLAZA_m_CreateLog and passed by reference into every helper, so all steps of
		/// a run write into the same file.
		/// </summary>
		private StreamWriter callaza_i_swLog;
		/// <summary>
		/// Holds the add-on name followed by " :: ". It prefixes every status message written
		/// during that entry's steps.
		/// </summary>
		private string callaza_i_sMessageIdent = "";
		/// <summary>
		/// Separator placed between a log subject and its result text, and also passed to the
		/// alignment routine.
		/// </summary>
		private string callaza_i_sDistance = "\t..... ";
		/// <summary>
		/// These localized texts are loaded once in the constructor. Some are copied into each
		/// helper as its result labels, others are used for row captions and status cells.
		/// </summary>
		private string callaza_i_sExist = "";
		private string callaza_i_sGenOK = "";
		private string callaza_i_sGenChyba = "";
		private string callaza_i_sStorno = "";
		private string callaza_i_sModOK = "";
		private string callaza_i_sNotModOK = "";
		private string callaza_i_sAktivny = "";
		private string callaza_i_sNeaktivny = "";
		private string callaza_i_sAktualny = "";
		private string callaza_i_sNeaktualny = "";
		private string callaza_i_sAktivovat = "";
		private string callaza_i_sDeaktivovat = "";
		private string callaza_i_sAktualizovat = "";

		// Moduly
		private bool callaza_i_bActivatedDBGENERXM;
		/// <summary>
		/// Set through a write-only property from outside this class. Form activation reads it:
		/// when it is true and the module form is no longer flagged active, the form switches to
		/// update mode.
		/// </summary>
		private bool callaza_i_bSelectedDBGENERXM;
		/// <summary>
		/// Written from outside through a write-only property. Form activation only clears it and
		/// changes no mode.
		/// </summary>
		private bool callaza_i_bCanceledDBGENERXM;
		/// <summary>
		/// Points at the work-list entry picked for the module form, which reads it through
		/// CALLAZA_p_ParamsDBGENERXM.
		/// </summary>
		private Hashtable callaza_i_htParamsDBGENERXM;

		#endregion

		#region Constructors

		#region CALLAZA_DBGENERX(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)

		/// <summary>
		/// When the parent is the menu form, the main add-on and the mode code come from that form.
		/// Any other non-null parent is cast to the main add-on itself, and the mode is forced to
		/// "U". A null parent leaves the mode empty and the main add-on null, so none of the three
		/// mode branches will match.
		/// </summary>
		public CALLAZA_DBGENERX(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
			: base((CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			callaza_i_clsAddOn = callaza_a_clsAddOn;

			if (callaza_a_ParentObject != null)
			{
				// Compares the parent's full type name with the project namespace plus
				// "CALLAZA_SAPMENUX", so the check only holds when the namespace string ends in
				// the separator the type name needs.
				if (callaza_a_ParentObject.GetType().FullName == callaza_i_clsAddOn.CALLAZA_p_ProjectNamespace + "CALLAZA_SAPMENUX")
				{
					CALLAZA_SAPMENUX clsParentObject = (CALLAZA_SAPMENUX)callaza_a_ParentObject;
					callaza_i_clsMainAddOn = (CALLAZA_MainAddOn)clsParentObject.CALLAZA_p_AddOn.CALLAZA_p_MainAddOn;
					// The menu form's code property supplies the mode letter. "A" and "M" change
					// the title and buttons in CALLAZA_m_LoadForm.
					callaza_i_sMode = clsParentObject.CALLAZA_p_KodCiselnika;
				}
				else
				{
					// A parent that is not the menu form must be a CALLAZA_MainAddOn, otherwise
					// this cast throws and the form is not built.
					callaza_i_clsMainAddOn = (CALLAZA_MainAddOn)callaza_a_ParentObject;
					callaza_i_sMode = "U";
				}
			}

			// GenOK
			callaza_i_sExist = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_DBGENERX_01");
			callaza_i_sGenOK = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_DBGENERX_02");
			callaza_i_sModOK = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_DBGENERX_03");
			callaza_i_sNotModOK = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_DBGENERX_13");
			callaza_i_sGenChyba = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_DBGENERX_04");
			// The newline comes first so that the cancel text starts on its own line wherever the
			// helpers append it.
			callaza_i_sStorno = "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_DBGENERX_05");
			callaza_i_sAktivny = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_DBGENERX_06");
			callaza_i_sNeaktivny = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_DBGENERX_07");
			callaza_i_sAktualny = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_DBGENERX_08");
			callaza_i_sNeaktualny = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_DBGENERX_09");
			callaza_i_sAktivovat = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_DBGENERX_10");
			callaza_i_sDeaktivovat = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_DBGENERX_11");
			callaza_i_sAktualizovat = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_DBGENERX_12");

			// In "U" mode the activity column shows CALLAZA_p_AddOnWasActive rather than the
			// current state, and the parentheses mark that the value is a former state.
			if (callaza_i_sMode == "U")
			{
				callaza_i_sAktivny = "(" + callaza_i_sAktivny + ")";
				callaza_i_sNeaktivny = "(" + callaza_i_sNeaktivny + ")";
			}
		}

		#endregion

		#endregion

		#region Public Properties

		#region CALLAZA_p_MainAddOn

		public CALLAZA_MainAddOn CALLAZA_p_MainAddOn
		{
			get { return callaza_i_clsMainAddOn; }
		}

		#endregion

		#region CALLAZA_p_AddOn

		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get { return callaza_i_clsAddOn; }
		}

		#endregion

		#region CALLAZA_p_Bussiness

		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
		}

		#endregion

		#region CALLAZA_p_ActivatedDBGENERXM

		/// <summary>
		/// Set true by CALLAZA_m_ModulActivator when the module form opens. Form activation acts on
		/// the selection or cancel flags only once this is false again.
		/// </summary>
		public bool CALLAZA_p_ActivatedDBGENERXM
		{
			get { return callaza_i_bActivatedDBGENERXM; }
			set { callaza_i_bActivatedDBGENERXM = value; }
		}

		#endregion

		#region CALLAZA_p_SelectedDBGENERXM, CALLAZA_p_CanceledDBGENERXM

		public bool CALLAZA_p_SelectedDBGENERXM
		{
			set { callaza_i_bSelectedDBGENERXM = value; }
		}
		public bool CALLAZA_p_CanceledDBGENERXM
		{
			set { callaza_i_bCanceledDBGENERXM = value; }
		}

		#endregion

		#region CALLAZA_p_ParamsDBGENERXM

		/// <summary>
		/// Read-only view of the entry chosen in CALLAZA_m_ModulActivator. It is null until a
		/// module button has been pressed.
		/// </summary>
		public Hashtable CALLAZA_p_ParamsDBGENERXM
		{
			get { return callaza_i_htParamsDBGENERXM; }
		}

		#endregion

		#endregion

		#region CALLAZA_m_Form.CALLAZA_m_FormLoadEvent()
		/// <summary>
		/// The form's own items are set up before the base load handler runs.
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{
			CALLAZA_m_LoadForm();

			base.CALLAZA_m_FormLoadEvent();
		}
		#endregion

		#region private void CALLAZA_m_LoadForm()
		/// <summary>
		/// Prepares the form for the current mode. It must run before any button press, because it
		/// fills the work list through the two initialisation methods.
		/// </summary>
		private void CALLAZA_m_LoadForm()
		{
			try
			{
				// Turns off all six toolbar icons that the base form manages.
				base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

				callaza_i_clsProgressBar = new CALLAZA.Base.ProgressBar.CALLAZA_ProgressBar(base.CALLAZA_p_SboForm, "CALLAZA_EPB");

				// There are six segment rows. By default each shows its action checkbox "OS" and
				// hides its module button "BS".
				for (int i = 1; i <= 6; i++)
				{
					base.CALLAZA_p_Items["CALLAZA_OS" + i.ToString() + "A"].CALLAZA_p_SboItem.Visible = true;
					base.CALLAZA_p_Items["CALLAZA_BS" + i.ToString() + "A"].CALLAZA_p_SboItem.Visible = false;
				}

				// "A" only changes the title. "M" also swaps each row so that the module button is
				// shown instead of the checkbox.
				if (callaza_i_sMode == "A")
					base.CALLAZA_p_SboForm.Title = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_01");
				else if (callaza_i_sMode == "M")
				{
					base.CALLAZA_p_SboForm.Title = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_02");

					for (int i = 1; i <= 6; i++)
					{
						base.CALLAZA_p_Items["CALLAZA_OS" + i.ToString() + "A"].CALLAZA_p_SboItem.Visible = false;
						base.CALLAZA_p_Items["CALLAZA_BS" + i.ToString() + "A"].CALLAZA_p_SboItem.Visible = true;
					}
				}

				// Initialisation starts enabled. CALLAZA_m_InitializeResources may clear the flag
				// when the main add-on's code-list file is missing or does not match.
				callaza_i_bEnabled = true;

				// The main add-on is initialised first so that its entry takes list position 0,
				// ahead of the segments.
				CALLAZA_m_InitializeResources();
				CALLAZA_m_InitializeResourcesS();

				// The item-press handler runs an action only in update mode. A changed add-on
				// version therefore opens the form ready for "1", while otherwise it opens in OK
				// mode.
				if (CALLAZA_p_AddOn.CALLAZA_p_AddonVersionChanged)
				{
					base.CALLAZA_m_ModeUpdate();
				}
				else
				{
					base.CALLAZA_m_ModeOk();
				}
			}
			catch (Exception err)
			{
				throw err;
			}
		}
		#endregion

		/// <summary>
		/// The first resize stores the original heights and the distances from the bottom edge.
		/// Every later resize uses them to stretch items horizontally and to keep EPS and EPB
		/// pinned to the bottom. Any exception is swallowed so that the base handler is always
		/// reached.
		/// </summary>
		protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				if (callaza_i_bResize == true)
				{
					// Centres R02 horizontally. For example, a client width of 600 and an item
					// width of 200 give Left = 300 - 100 = 200. Its height then stretches down to
					// one pixel below the bottom of LS62.
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_R02").Left = (base.CALLAZA_p_SboForm.ClientWidth / 2) - (base.CALLAZA_p_SboForm.Items.Item("CALLAZA_R02").Width / 2);
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_R02").Height = (base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS62").Top + base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS62").Height + 1) - base.CALLAZA_p_SboForm.Items.Item("CALLAZA_R02").Top;
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_R01").Width = base.CALLAZA_p_SboForm.ClientWidth - 10;
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_R01").Height = (int)callaza_i_htResize["CALLAZA_R01_H"];
					// The stored value is ClientHeight minus the original Top, so subtracting it
					// from the new client height keeps the same gap to the bottom edge.
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Top = base.CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_EPS_T"];
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Width = base.CALLAZA_p_SboForm.ClientWidth - 10;
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPB").Top = base.CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_EPB_T"];
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPB").Width = base.CALLAZA_p_SboForm.ClientWidth - 10;
					// Rows 5 and 6 are reset to their captured tops. Row 6 reuses row 5's offsets,
					// so both rows share the same vertical positions.
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS5N").Top = (int)callaza_i_htResize["CALLAZA_LS5N_T"];
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES5N").Top = (int)callaza_i_htResize["CALLAZA_LS5N_T"];
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES5A").Top = (int)callaza_i_htResize["CALLAZA_LS5N_T"];
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS51").Top = (int)callaza_i_htResize["CALLAZA_LS51_T"];
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES5V1").Top = (int)callaza_i_htResize["CALLAZA_LS51_T"];
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES5O").Top = (int)callaza_i_htResize["CALLAZA_LS51_T"];
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS52").Top = (int)callaza_i_htResize["CALLAZA_LS52_T"];
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES5V2").Top = (int)callaza_i_htResize["CALLAZA_LS52_T"];
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_OS5A").Top = (int)callaza_i_htResize["CALLAZA_LS52_T"];
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_BS5A").Top = (int)callaza_i_htResize["CALLAZA_LS52_T"];
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS6N").Top = (int)callaza_i_htResize["CALLAZA_LS5N_T"];
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES6N").Top = (int)callaza_i_htResize["CALLAZA_LS5N_T"];
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES6A").Top = (int)callaza_i_htResize["CALLAZA_LS5N_T"];
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS61").Top = (int)callaza_i_htResize["CALLAZA_LS51_T"];
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES6V1").Top = (int)callaza_i_htResize["CALLAZA_LS51_T"];
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES6O").Top = (int)callaza_i_htResize["CALLAZA_LS51_T"];
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS62").Top = (int)callaza_i_htResize["CALLAZA_LS52_T"];
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES6V2").Top = (int)callaza_i_htResize["CALLAZA_LS52_T"];
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_OS6A").Top = (int)callaza_i_htResize["CALLAZA_LS52_T"];
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_BS6A").Top = (int)callaza_i_htResize["CALLAZA_LS52_T"];
				}
				else
				{
					// Captures the offsets from the current layout. The tops of LS5N, LS51 and
					// LS52 are absolute values, while the EPS and EPB values are distances from
					// the bottom.
					callaza_i_htResize.Add("CALLAZA_R01_H", base.CALLAZA_p_SboForm.Items.Item("CALLAZA_R01").Height);
					callaza_i_htResize.Add("CALLAZA_EPS_T", base.CALLAZA_p_SboForm.ClientHeight - base.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Top);
					callaza_i_htResize.Add("CALLAZA_EPB_T", base.CALLAZA_p_SboForm.ClientHeight - base.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPB").Top);
					callaza_i_htResize.Add("CALLAZA_LS5N_T", base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS5N").Top);
					callaza_i_htResize.Add("CALLAZA_LS51_T", base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS51").Top);
					callaza_i_htResize.Add("CALLAZA_LS52_T", base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS52").Top);
					callaza_i_bResize = true;
				}
			}
			catch
			{
			}

			base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// The base handler runs first. A module selection made while the module form was open
		/// turns this form into update mode, so that pressing "1" runs CALLAZA_m_DBModulActivator.
		/// A cancellation only clears its flag.
		/// </summary>
		protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);

			try
			{
				if (callaza_i_bSelectedDBGENERXM == true && callaza_i_bActivatedDBGENERXM == false)
				{
					callaza_i_bSelectedDBGENERXM = false;

					if (base.CALLAZA_p_SboForm.Mode != BoFormMode.fm_UPDATE_MODE)
					{
						base.CALLAZA_m_ModeUpdate();
					}
				}
				else if (callaza_i_bCanceledDBGENERXM == true && callaza_i_bActivatedDBGENERXM == false)
				{
					callaza_i_bCanceledDBGENERXM = false;
				}
			}
			catch { }
		}

		#region CALLAZA_m_Form.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE
		/// <summary>
		/// Dispatches "1" according to the mode, opens the module form for a row button, and passes
		/// cancel requests to the running helpers. A blocked action sets BubbleEvent false and
		/// returns before the base handler, while every other path reaches the base handler with
		/// BubbleEvent true.
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;

			try
			{
				switch (pVal.ItemUID)
				{
					case "1":
						// "1" triggers work only in update mode. In OK mode the press goes
						// straight to the base handler.
						if (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
						{
							if (callaza_i_bEnabled)
							{
								// "A" runs the activation transaction and "U" starts the
								// background generation. "M" writes the modules selected in the
								// module form. An empty mode runs nothing.
								if (callaza_i_sMode == "A")
								{
									CALLAZA_m_DBActivator();
								}
								else if (callaza_i_sMode == "U")
								{
									CALLAZA_m_DBGenerator();
								}
								else if (callaza_i_sMode == "M")
								{
									CALLAZA_m_DBModulActivator();
								}
							}
							else
							{
								BubbleEvent = false;

								callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
								CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");

								return;
							}
						}
						break;

					case "CALLAZA_BS1A":
					case "CALLAZA_BS2A":
					case "CALLAZA_BS3A":
					case "CALLAZA_BS4A":
					case "CALLAZA_BS5A":
					case "CALLAZA_BS6A":
						// Row buttons respond only in OK mode, so they are inactive while the form
						// is in update mode with a pending action.
						if (pVal.FormMode == (int)BoFormMode.fm_OK_MODE)
						{
							if (callaza_i_bEnabled)
							{
								// Takes the row digit from the item UID. For "CALLAZA_BS3A"
								// (length 12), Substring(10, 1) gives "3", which is then used as
								// the work-list position.
								string masDoic = pVal.ItemUID.Substring(10, pVal.ItemUID.Length-11);
								CALLAZA_m_ModulActivator(masDoic);
							}
							else
							{
								BubbleEvent = false;

								callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
								CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");

								return;
							}
						}
						break;

					// Sets the form's cancel flag and the flag of whichever helpers are alive at
					// this moment. Helpers created later start with their flag false, so
					// cancelling between steps takes effect only at the next per-entry check.
					case "CALLAZA_BST":
						callaza_i_bStorno = true;

						if (callaza_i_clsDBGenerSQL != null)
							callaza_i_clsDBGenerSQL.CALLAZA_p_Storno = true;

						if (callaza_i_clsCodeListSQL != null)
							callaza_i_clsCodeListSQL.CALLAZA_p_Storno = true;

						if (callaza_i_clsUdfProcessor != null)
							callaza_i_clsUdfProcessor.CALLAZA_p_Storno = true;

						break;
				}

				// Reached by every path that did not return early, so the base handler is always
				// called for those items.
				BubbleEvent = true;
			}
			catch { }

			if (BubbleEvent)
			{
				base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}
		#endregion

		#region CALLAZA_m_Form.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE
		/// <summary>
		/// Re-enables metadata auto-refresh, which the worker turned off, aborts a running worker
		/// and closes the log. Any exception is swallowed so that the base close always runs.
		/// </summary>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				((CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_i_clsAddOn).CALLAZA_p_SboApplication.MetadataAutoRefresh = true;

				if (callaza_i_WorkThread != null && callaza_i_WorkThread.ThreadState != ThreadState.Aborted)
					callaza_i_WorkThread.Abort();

				CALLAZA_m_CloseLog();

				// In "U" mode, once the main add-on reports that all segments are upgraded, the
				// listed menu entries under the main add-on's prefix are removed.
				if (callaza_i_sMode == "U" && CALLAZA_p_MainAddOn.CALLAZA_p_AllSegmentsUpgraded == true)
					CALLAZA_p_Bussiness.CALLAZA_m_DeleteMenuItem(callaza_i_clsAddOn.CALLAZA_p_PrefixNamespace + callaza_i_clsAddOn.CALLAZA_p_AddOnCode + "_", "3328;43523;AddOnA;Aktualizacia;UpgradeN");

				// When any step ran during this form's life, a restart is flagged and announced.
				// Every segment is then deactivated and its menu removed, followed by the main
				// add-on's menu.
				if (callaza_i_bAction == true)
				{
					callaza_i_clsMainAddOn.CALLAZA_p_RestartRequired = true;

					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FORM_CLOSE_BeforeActionFALSE_01");
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_i_clsAddOn.CALLAZA_p_AddOnName);
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");

					CALLAZA.Base.AddOn.CALLAZA_AddOn clsTemp;
					foreach (Hashtable htTemp in callaza_i_alWork)
					{
						clsTemp = (CALLAZA.Base.AddOn.CALLAZA_AddOn)htTemp["CLASS"];
						if ((bool)htTemp["MAIN"] == false)
						{
							clsTemp.CALLAZA_p_AddOnActive = false;
							clsTemp.CALLAZA_m_DeleteMenu();
						}
					}

					callaza_i_clsAddOn.CALLAZA_m_DeleteMenu();
				}
			}
			catch { }

			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion

		#region Generovanie DB

		/// <summary>
		/// Builds the work-list entry for the main add-on from its loaded definition datasets, the
		/// current version table row and the code-list files on disk. It fills the header items and
		/// appends the entry at position 0.
		/// </summary>
		private void CALLAZA_m_InitializeResources()
		{
			string sAD = "";
			string sAN = "";
			string sAV = "";

			DataSet dsAddOnDataSet = null;
			DataSet dsCompanyDataSet = null;
			DataSet dsSPDataSet = null;
			DataSet dsOBDataSet = null;

			string sCompanyVersion = "";
			string sSPVersion = "";
			string sOBVersion = "";
			string sCLCVersion = "";

			int iCompanyRows = 0;
			int iSPRows = 0;
			int iOBRows = 0;
			int iCLRows = 0;
			int iCLUdfRows = 0;

			#region Parse Old Company Tables

			// Name, code and file version come from the main add-on. The version is read from row
			// 0 of "MainAddon", so a dataset without that row throws here.
			if (callaza_i_clsAddOn.CALLAZA_p_AddOnDataset != null)
			{
				dsAddOnDataSet = callaza_i_clsAddOn.CALLAZA_p_AddOnDataset;

				sAN = callaza_i_clsAddOn.CALLAZA_p_AddOnName;
				sAD = callaza_i_clsAddOn.CALLAZA_p_AddOnCode;

				DataRow dtrwAddon = dsAddOnDataSet.Tables["MainAddon"].Rows[0];
				sAV = dtrwAddon["mainaddonversion"].ToString();
			}

			if (callaza_i_clsAddOn.CALLAZA_p_CompanyDataset != null)
			{
				dsCompanyDataSet = callaza_i_clsAddOn.CALLAZA_p_CompanyDataset;
				// The table count includes one unit per table plus one per column. It later feeds
				// the progress maximum when the structure step is pending.
				iCompanyRows = CALLAZA_m_GetPocetPoloziekDB(dsCompanyDataSet);

				sCompanyVersion = dsCompanyDataSet.Tables["Company"].Rows[0]["version"].ToString();
			}

			if (callaza_i_clsAddOn.CALLAZA_p_SPDataset != null)
			{
				dsSPDataSet = callaza_i_clsAddOn.CALLAZA_p_SPDataset;
				// Procedures, functions and indexes are added together, and each table counts only
				// when the dataset contains it. For example, 4 procedures, 2 functions and no
				// index table give 6.
				if (dsSPDataSet.Tables.Contains("procedure") == true)
					iSPRows = iSPRows + dsSPDataSet.Tables["procedure"].Rows.Count;
				if (dsSPDataSet.Tables.Contains("function") == true)
					iSPRows = iSPRows + dsSPDataSet.Tables["function"].Rows.Count;
				if (dsSPDataSet.Tables.Contains("index") == true)
					iSPRows = iSPRows + dsSPDataSet.Tables["index"].Rows.Count;

				sSPVersion = dsSPDataSet.Tables["SP"].Rows[0]["version"].ToString();
			}

			if (callaza_i_clsAddOn.CALLAZA_p_OBDataset != null)
			{
				dsOBDataSet = callaza_i_clsAddOn.CALLAZA_p_OBDataset;
				iOBRows = dsOBDataSet.Tables["Object"].Rows.Count;

				sOBVersion = dsOBDataSet.Tables["OB"].Rows[0]["version"].ToString();
			}

			#endregion

			#region Parse New Company Tables

			ArrayList alVersions = new ArrayList();

			Hashtable htVersions = new Hashtable();

			string sTabName = callaza_i_clsAddOn.CALLAZA_p_TableVERXX;
			// Reads the current version row for this add-on into htVersions. The keys read below
			// are used even when the check fails, so the called method must fill them in either
			// case.
			bool bOK = CALLAZA_p_Bussiness.CALLAZA_m_CheckVersionTable88(sTabName, sAD, true, ref htVersions);
			string sVAD = htVersions["ad"].ToString();
			string sDB = htVersions["db"].ToString();
			string sSP = htVersions["sp"].ToString();
			string sOB = htVersions["ob"].ToString();
			string sCL = htVersions["cl"].ToString();
			string sVCLC = htVersions["clc"].ToString();
			string sAKT = htVersions["akt"].ToString();

			#region Localization

			CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EAN", sAN);
			CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EAD2", sAV);
			CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_ECLC", callaza_i_clsAddOn.CALLAZA_p_CLCReq);

			#endregion

			#region Versions

			// The version list always has ten entries: first the five installed values (left empty
			// when the version row was not found), then the five versions taken from the
			// definition files in the same order.
			if (bOK == true)
			{
				alVersions.Add(sVAD);  // Verzia databazovych struktur
				alVersions.Add(sDB);   // Verzia tabuliek
				alVersions.Add(sSP);   // Verzia ulozenych procedur
				alVersions.Add(sOB);   // Verzia databazovych objektov
				alVersions.Add(sCL);   // Verzia ciselnikov

				CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EAD1", sVAD);   // Verzia databazovych struktur
			}
			else
			{
				alVersions.Add("");                     // Verzia databazovych struktur
				alVersions.Add("");                     // Verzia tabuliek
				alVersions.Add("");                     // Verzia ulozenych procedur
				alVersions.Add("");                     // Verzia databazovych objektov
				alVersions.Add("");                     // Verzia ciselnikov
			}

			alVersions.Add(sAV);                      // Verzia databazovych struktur-stare
			alVersions.Add(sCompanyVersion);          // Verzia tabuliek-stare
			alVersions.Add(sSPVersion);               // Verzia ulozenych procedur-stare
			alVersions.Add(sOBVersion);               // Verzia databazovych objektov-stare
			alVersions.Add(callaza_i_clsAddOn.CALLAZA_p_CompanyCLVersionReq);    // Verzia ciselnikov-stare

			#endregion

			#region Codelist Counting

			string sCLXML = "";
			string sCLXSD = "";
			DataSet dsCLSchema = null;

			string sCLUdfXML = "";
			string sCLUdfXSD = "";

			// Code-list files are examined only when the code-list test failed and a required
			// version exists. Otherwise CL_CNT and CL_UDFCNT stay 0 and the paths stay empty.
			if (callaza_i_clsAddOn.CALLAZA_p_CompanyCLTestOK == false && callaza_i_clsAddOn.CALLAZA_p_CompanyCLVersionReq != "")
			{
				// standardne codelisty

				sCLXML = CALLAZA_p_AddOn.CALLAZA_p_CodeListDirectoryPath + "CodeList_" + CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq + callaza_i_clsAddOn.CALLAZA_p_CodeListExtension;
				sCLXSD = CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CodeList_" + CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq + callaza_i_clsAddOn.CALLAZA_p_SchemaExtension;

				// A missing file disables the form. A file whose schema lacks the expected tables,
				// columns or rows is skipped silently, which leaves the count at 0 and the form
				// enabled.
				if (File.Exists(sCLXML) == true)
				{
					dsCLSchema = new DataSet();
					dsCLSchema.ReadXmlSchema(sCLXSD);
					dsCLSchema.ReadXml(sCLXML);
					if (dsCLSchema.Tables.Contains("CodeList") == true && dsCLSchema.Tables.Contains("SubCodeList") == true
						&& dsCLSchema.Tables["CodeList"].Columns.Contains("CLC") == true && dsCLSchema.Tables["CodeList"].Columns.Contains("Version") == true
						&& dsCLSchema.Tables["CodeList"].Rows.Count > 0)
					{
						string sCLC = dsCLSchema.Tables["CodeList"].Rows[0]["CLC"].ToString();
						sCLCVersion = dsCLSchema.Tables["CodeList"].Rows[0]["Version"].ToString();
						// The file must match both the main add-on's required localization code
						// and the required code-list version. Either mismatch disables the form
						// and names the file.
						if (sCLC == CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq)
						{
							if (sCLCVersion == callaza_i_clsAddOn.CALLAZA_p_CompanyCLVersionReq)
							{
								string sLKODEX;
								foreach (DataTable dtbTable in dsCLSchema.Tables)
								{
									if (dtbTable.TableName == "SubCodeList")
									{
										foreach (DataRow dtrTemp in dtbTable.Rows)
										{
											sLKODEX = dtrTemp["SboTable"].ToString();
											// Only sub-lists whose target table contains one of
											// the add-on's prefixes are counted, at Records + 1
											// each. For example, Records "120" adds 121.
											if (sLKODEX.IndexOf(callaza_i_clsAddOn.CALLAZA_p_PrefixNamespace) != -1 || (callaza_i_clsAddOn.CALLAZA_p_PrefixNamespace2 != "" && sLKODEX.IndexOf(callaza_i_clsAddOn.CALLAZA_p_PrefixNamespace2) != -1))
											{
												iCLRows = iCLRows + CALLAZA_m_ParseInt(dtrTemp["Records"].ToString()) + 1;
											}
										}
									}
								}
							}
							else
							{
								callaza_i_bEnabled = false;

								callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_InitializeResources_03");
								CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + sCLXML, 1, "", "", "");
							}
						}
						else
						{
							callaza_i_bEnabled = false;

							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_InitializeResources_02");
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + sCLXML, 1, "", "", "");
						}
					}
					// The same variable is reused for the UDF file below, so the first dataset is
					// disposed and cleared first.
					dsCLSchema.Dispose();
					dsCLSchema = null;
				}
				else
				{
					callaza_i_bEnabled = false;

					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_InitializeResources_01");
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + sCLXML, 1, "", "", "");
				}

				// automaticke codelisty pre combovalidy UDF

				sCLUdfXML = CALLAZA_p_AddOn.CALLAZA_p_CodeListUdfDirectoryPath + "ComboUdf_" + CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq + callaza_i_clsAddOn.CALLAZA_p_CodeListExtension;
				sCLUdfXSD = CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "ComboUdf_" + CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq + callaza_i_clsAddOn.CALLAZA_p_SchemaExtension;

				// A missing UDF file is not an error. The UDF count simply stays 0, and the fill
				// step then skips UDF processing.
				if (File.Exists(sCLUdfXML) == true)
				{
					dsCLSchema = new DataSet();
					dsCLSchema.ReadXmlSchema(sCLUdfXSD);
					dsCLSchema.ReadXml(sCLUdfXML);
					if (dsCLSchema.Tables.Contains("UDF") == true)
					{
						iCLUdfRows = iCLUdfRows + dsCLSchema.Tables["UDF"].Rows.Count;
					}
					dsCLSchema.Dispose();
					dsCLSchema = null;
				}
			}

			#endregion

			#region Init

			// The main entry uses INDEX "0" and MAIN true, action "N" and AKT "Y". The code paths,
			// counts, file versions and test flags stored here are what the worker loop reads.
			Hashtable htTemp = new Hashtable();
			htTemp.Add("INDEX", "0");
			htTemp.Add("MAIN", true);
			htTemp.Add("PK", htVersions["pk"].ToString());
			htTemp.Add("ACOD", sAD);
			htTemp.Add("ANAM", sAN);
			htTemp.Add("AVER", sAV);
			htTemp.Add("AVEREX", sVAD);
			htTemp.Add("TABLE", sTabName);
			htTemp.Add("BEFORESQL", "");
			htTemp.Add("COMPANY_DS", dsCompanyDataSet);
			htTemp.Add("COMPANY_CNT", iCompanyRows);
			htTemp.Add("COMPANY_OK", callaza_i_clsAddOn.CALLAZA_p_CompanyTestOK);
			htTemp.Add("COMPANY_FV", sCompanyVersion);
			htTemp.Add("SP_DS", dsSPDataSet);
			htTemp.Add("SP_CNT", iSPRows);
			htTemp.Add("SP_OK", callaza_i_clsAddOn.CALLAZA_p_CompanySPTestOK);
			htTemp.Add("SP_FV", sSPVersion);
			htTemp.Add("OB_DS", dsOBDataSet);
			htTemp.Add("OB_CNT", iOBRows);
			htTemp.Add("OB_OK", callaza_i_clsAddOn.CALLAZA_p_CompanyOBTestOK);
			htTemp.Add("OB_FV", sOBVersion);
			htTemp.Add("CL_XML", sCLXML);
			htTemp.Add("CL_XSD", sCLXSD);
			htTemp.Add("CL_CNT", iCLRows);
			htTemp.Add("CL_OK", callaza_i_clsAddOn.CALLAZA_p_CompanyCLTestOK);
			htTemp.Add("CL_FV", callaza_i_clsAddOn.CALLAZA_p_CompanyCLVersionReq);
			htTemp.Add("CL_VCLSDT", null);
			htTemp.Add("CL_VCLSAL", null);
			htTemp.Add("CL_UDFXML", sCLUdfXML);
			htTemp.Add("CL_UDFXSD", sCLUdfXSD);
			htTemp.Add("CL_UDFCNT", iCLUdfRows);
			htTemp.Add("ACTION", "N");
			htTemp.Add("AKT", "Y");
			htTemp.Add("OK", false);
			htTemp.Add("VERSIONS", alVersions);
			htTemp.Add("VER2007", null);
			htTemp.Add("CLASS", callaza_i_clsAddOn);
			htTemp.Add("START", false);
			htTemp.Add("ENABLED", callaza_i_bEnabled);
			htTemp.Add("MODULES", null);
			htTemp.Add("SPECIFIC", null);

			callaza_i_alWork.Add(htTemp);

			if (callaza_i_bEnabled == false)
			{
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_InitializeResources_04");
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
			}

			#endregion

			#endregion
		}

		/// <summary>
		/// Repeats the main add-on's initialisation for each segment. It uses the first definition
		/// of each segment, numbers the rows from 1, and decides each row's action, captions and
		/// enablement from the mode and the segment's flags before appending the entry to the work
		/// list.
		/// </summary>
		private void CALLAZA_m_InitializeResourcesS()
		{
			string sAD = "";
			string sAN = "";
			string sAV = "";

			DataSet dsAddOnDataSet = null;
			DataSet dsCompanyDataSet = null;
			DataSet dsSPDataSet = null;
			DataSet dsOBDataSet = null;

			string sCompanyVersion = "";
			string sSPVersion = "";
			string sOBVersion = "";
			string sCLCVersion = "";

			int iCompanyRows = 0;
			int iSPRows = 0;
			int iOBRows = 0;
			int iCLRows = 0;
			int iCLUdfRows = 0;

			bool bEnabled = true;

			CALLAZA_Segment clsSegment;
			CALLAZA.Base.AddOn.CALLAZA_AddOn clsAddSegm;
			int iIndex = 0;

			#region Parse Old Company Tables

			if (CALLAZA_p_MainAddOn.CALLAZA_p_Segments.Count > 0)
			{
				foreach (KeyValuePair<string, List<CALLAZA_Segment>> item in CALLAZA_p_MainAddOn.CALLAZA_p_Segments)
				{
					// The per-segment enabled flag and the dataset, version and count locals are
					// reset for each segment, so that one segment's code-list failure does not
					// carry over to the next.
					bEnabled = true;

					iIndex++;

					clsSegment = item.Value[0];
					clsAddSegm = clsSegment.CALLAZA_p_Class;

					dsCompanyDataSet = null;
					dsSPDataSet = null;
					dsOBDataSet = null;

					sCompanyVersion = "";
					sSPVersion = "";
					sOBVersion = "";
					sCLCVersion = "";

					iCompanyRows = 0;
					iSPRows = 0;
					iOBRows = 0;
					iCLRows = 0;
					iCLUdfRows = 0;

					if (clsAddSegm.CALLAZA_p_AddOnDataset != null)
					{
						dsAddOnDataSet = clsAddSegm.CALLAZA_p_AddOnDataset;

						sAN = clsAddSegm.CALLAZA_p_AddOnName;
						sAD = clsAddSegm.CALLAZA_p_AddOnCode;

						// Segments read their version from row 0 of the "Addon" table, column
						// "addonversion", while the main add-on uses "MainAddon".
						DataRow dtrwAddon = clsAddSegm.CALLAZA_p_AddOnDataset.Tables["Addon"].Rows[0];
						sAV = dtrwAddon["addonversion"].ToString();
					}

					if (clsAddSegm.CALLAZA_p_CompanyDataset != null)
					{
						dsCompanyDataSet = clsAddSegm.CALLAZA_p_CompanyDataset;
						iCompanyRows = CALLAZA_m_GetPocetPoloziekDB(dsCompanyDataSet);

						sCompanyVersion = dsCompanyDataSet.Tables["Company"].Rows[0]["version"].ToString();
					}

					if (clsAddSegm.CALLAZA_p_SPDataset != null)
					{
						dsSPDataSet = clsAddSegm.CALLAZA_p_SPDataset;
						if (dsSPDataSet.Tables.Contains("procedure") == true)
							iSPRows = iSPRows + dsSPDataSet.Tables["procedure"].Rows.Count;
						if (dsSPDataSet.Tables.Contains("function") == true)
							iSPRows = iSPRows + dsSPDataSet.Tables["function"].Rows.Count;
						if (dsSPDataSet.Tables.Contains("index") == true)
							iSPRows = iSPRows + dsSPDataSet.Tables["index"].Rows.Count;

						sSPVersion = dsSPDataSet.Tables["SP"].Rows[0]["version"].ToString();
					}

					if (clsAddSegm.CALLAZA_p_OBDataset != null)
					{
						dsOBDataSet = clsAddSegm.CALLAZA_p_OBDataset;
						iOBRows = dsOBDataSet.Tables["Object"].Rows.Count;

						sOBVersion = dsOBDataSet.Tables["OB"].Rows[0]["version"].ToString();
					}

					#endregion

					#region Parse New Company Tables

					ArrayList alVersions = new ArrayList();

					Hashtable htVersions = new Hashtable();

					string sTabName = callaza_i_clsAddOn.CALLAZA_p_TableSEGMXX;
					// Passes false where the main add-on passes true. The lookup goes to the
					// segment version table instead of the main version table.
					bool bOK = CALLAZA_p_Bussiness.CALLAZA_m_CheckVersionTable88(sTabName, sAD, false, ref htVersions);
					string sVSG = htVersions["ad"].ToString();
					string sDB = htVersions["db"].ToString();
					string sSP = htVersions["sp"].ToString();
					string sOB = htVersions["ob"].ToString();
					string sCL = htVersions["cl"].ToString();
					string sVCLC = htVersions["clc"].ToString();
					string sAKT = htVersions["akt"].ToString();

					string sActiveMode = "";
					string sActiveText = "";
					string sOkMode = "";
					string sOkText = "";
					string sSpecific = "";
					string sSpecificClickOK = "";

					bool bOkA = false;
					DataTable tblOK = null;

					#region !bOK

					// When no row exists in the segment version table, the older prefix + "VER"
					// table is tried. Rows found there are taken into tblOK, which
					// CALLAZA_m_WriteResultToCompany later copies into the segment table. The
					// table name is then set back to the segment table.
					if (bOK == false)
					{
						sTabName = callaza_i_clsAddOn.CALLAZA_p_PrefixNamespace + "VER";
						bOkA = CALLAZA_p_Bussiness.CALLAZA_m_CheckVersionTable2007(sTabName, sAD, ref htVersions);
						sVSG = htVersions["ad"].ToString();
						sDB = htVersions["db"].ToString();
						sSP = htVersions["sp"].ToString();
						sOB = htVersions["ob"].ToString();
						sCL = htVersions["cl"].ToString();
						sVCLC = htVersions["clc"].ToString();
						sAKT = htVersions["akt"].ToString();

						if (bOkA == true)
						{
							tblOK = CALLAZA_p_Bussiness.CALLAZA_m_MoveVersionTable2007(sTabName, sAD);
						}

						sTabName = callaza_i_clsAddOn.CALLAZA_p_TableSEGMXX;
					}

					#endregion

					#region Modes

					// In "A" mode the first matching case wins. A segment that was active before
					// but is outdated and has a version row is offered for deactivation and marked
					// SPECIFIC "Y". Any other outdated segment gets "-", meaning no action. An
					// up-to-date active segment is offered for deactivation (AKT "N"), and an
					// inactive one for activation (AKT "Y").
					if (callaza_i_sMode == "A")
					{
						sActiveText = clsAddSegm.CALLAZA_p_AddOnActive == true ? callaza_i_sAktivny : callaza_i_sNeaktivny;
						sOkText = clsAddSegm.CALLAZA_p_AddOnAllOK == true ? callaza_i_sAktualny : callaza_i_sNeaktualny;

						if (clsAddSegm.CALLAZA_p_AddOnWasActive == true && bOK != false && clsAddSegm.CALLAZA_p_AddOnAllOK == false)
						{
							// tak aby bolo vidiet neaktualnost

							sActiveMode = "D";
							sOkMode = callaza_i_sDeaktivovat;
							sSpecific = "N";
							sSpecificClickOK = "Y";
						}
						else if (clsAddSegm.CALLAZA_p_AddOnAllOK == false)
						{
							// nevykonat nic

							sActiveMode = "-";
							sOkMode = "-";
						}
						else if (clsAddSegm.CALLAZA_p_AddOnActive == true)
						{
							sActiveMode = "D";
							sOkMode = callaza_i_sDeaktivovat;
							sSpecific = "N";
						}
						else
						{
							sActiveMode = "A";
							sOkMode = callaza_i_sAktivovat;
							sSpecific = "Y";
						}
					}
					else if (callaza_i_sMode == "M")
					{
						sActiveText = clsAddSegm.CALLAZA_p_AddOnActive == true ? callaza_i_sAktivny : callaza_i_sNeaktivny;
						sOkText = clsAddSegm.CALLAZA_p_AddOnAllOK == true ? callaza_i_sAktualny : callaza_i_sNeaktualny;

						// In "M" mode the row's module button is enabled only for a segment that
						// is up to date, active and has at least one module. The action stays
						// empty, so no checkbox is used.
						if (clsAddSegm.CALLAZA_p_AddOnAllOK == true && clsAddSegm.CALLAZA_p_AddOnActive == true)
						{
							if (clsAddSegm.CALLAZA_p_Moduls.Count > 0)
							{
								base.CALLAZA_p_Items["CALLAZA_BS" + iIndex.ToString() + "A"].CALLAZA_p_SboItem.Enabled = true;
							}
							else
							{
								base.CALLAZA_p_Items["CALLAZA_BS" + iIndex.ToString() + "A"].CALLAZA_p_SboItem.Enabled = false;
							}
						}
						else
						{
							base.CALLAZA_p_Items["CALLAZA_BS" + iIndex.ToString() + "A"].CALLAZA_p_SboItem.Enabled = false;
						}
					}
					else if (callaza_i_sMode == "U")
					{
						sActiveText = clsAddSegm.CALLAZA_p_AddOnWasActive == true ? callaza_i_sAktivny : callaza_i_sNeaktivny;
						sOkText = clsAddSegm.CALLAZA_p_AddOnAllOK == true ? callaza_i_sAktualny : callaza_i_sNeaktualny;

						// In "U" mode up-to-date segments get "-". Outdated segments get "U", and
						// their AKT keeps "Y" only when the version table said "Y", so the version
						// record written after the upgrade keeps the prior activation.
						if (clsAddSegm.CALLAZA_p_AddOnAllOK == true)
						{
							sActiveMode = "-";
							sOkMode = "-";
						}
						else
						{
							sActiveMode = "U";
							sOkMode = callaza_i_sAktualizovat;
							sSpecific = sAKT == "Y" ? "Y" : "N";
						}
					}

					#endregion

					#region GUI

					CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_ES" + iIndex.ToString() + "N", sAN);
					CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_ES" + iIndex.ToString() + "V2", sAV);
					CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_ES" + iIndex.ToString() + "A", sActiveText);
					CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_ES" + iIndex.ToString() + "O", sOkText);

					// Outside "M" mode the checkbox caption shows the action text, and the box is
					// enabled only when there is an action. A "-" caption leaves the box in the
					// state the form defines.
					if (callaza_i_sMode != "M")
					{
						((CheckBox)base.CALLAZA_p_Items["CALLAZA_OS" + iIndex.ToString() + "A"].CALLAZA_p_SboCheckBox).Caption = sOkMode;
						if (sActiveMode != "-")
						{
							base.CALLAZA_p_Items["CALLAZA_OS" + iIndex.ToString() + "A"].CALLAZA_p_SboItem.Enabled = true;
						}
					}

					// The installed version column and the first five list entries use the values
					// found in either version table. When neither table has a row, they are empty.
					if (bOK != false || bOkA != false)
					{
						CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_ES" + iIndex.ToString() + "V1", sVSG);   // Verzia databazovych struktur
						alVersions.Add(sVSG);  // Verzia databazovych struktur
						alVersions.Add(sDB);   // Verzia tabuliek
						alVersions.Add(sSP);   // Verzia ulozenych procedur
						alVersions.Add(sOB);   // Verzia databazovych objektov
						alVersions.Add(sCL);   // Verzia ciselnikov
					}
					else
					{
						alVersions.Add("");                     // Verzia databazovych struktur
						alVersions.Add("");                     // Verzia tabuliek
						alVersions.Add("");                     // Verzia ulozenych procedur
						alVersions.Add("");                     // Verzia databazovych objektov
						alVersions.Add("");                     // Verzia ciselnikov
					}

					alVersions.Add(sAV);                      // Verzia databazovych struktur-stare
					alVersions.Add(sCompanyVersion);          // Verzia tabuliek-stare
					alVersions.Add(sSPVersion);               // Verzia ulozenych procedur-stare
					alVersions.Add(sOBVersion);               // Verzia databazovych objektov-stare
					alVersions.Add(clsAddSegm.CALLAZA_p_CompanyCLVersionReq);    // Verzia ciselnikov-stare

					#endregion

					#region Codelist Counting

					string sCLXML = "";
					string sCLXSD = "";
					DataSet dsCLSchema = null;

					string sCLUdfXML = "";
					string sCLUdfXSD = "";

					// The same code-list file checks as for the main add-on, using the segment's
					// own directories and prefixes and the main add-on's localization code. A
					// failure disables only this segment.
					if (clsAddSegm.CALLAZA_p_CompanyCLTestOK == false && clsAddSegm.CALLAZA_p_CompanyCLVersionReq != "")
					{
						// standardne codelisty

						sCLXML = clsAddSegm.CALLAZA_p_CodeListDirectoryPath + "CodeList_" + CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq + clsAddSegm.CALLAZA_p_CodeListExtension;
						sCLXSD = clsAddSegm.CALLAZA_p_SchemaDirectoryPath + "CodeList_" + CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq + clsAddSegm.CALLAZA_p_SchemaExtension;

						if (File.Exists(sCLXML) == true)
						{
							dsCLSchema = new DataSet();
							dsCLSchema.ReadXmlSchema(sCLXSD);
							dsCLSchema.ReadXml(sCLXML);
							if (dsCLSchema.Tables.Contains("CodeList") == true && dsCLSchema.Tables.Contains("SubCodeList") == true
								&& dsCLSchema.Tables["CodeList"].Columns.Contains("CLC") == true && dsCLSchema.Tables["CodeList"].Columns.Contains("Version") == true
								&& dsCLSchema.Tables["CodeList"].Rows.Count > 0)
							{
								string sCLC = dsCLSchema.Tables["CodeList"].Rows[0]["CLC"].ToString();
								sCLCVersion = dsCLSchema.Tables["CodeList"].Rows[0]["Version"].ToString();
								if (sCLC == CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq)
								{
									if (sCLCVersion == clsAddSegm.CALLAZA_p_CompanyCLVersionReq)
									{
										string sLKODEX;
										foreach (DataTable dtbTable in dsCLSchema.Tables)
										{
											if (dtbTable.TableName == "SubCodeList")
											{
												foreach (DataRow dtrTemp in dtbTable.Rows)
												{
													sLKODEX = dtrTemp["SboTable"].ToString();
													if (sLKODEX.IndexOf(clsAddSegm.CALLAZA_p_PrefixNamespace) != -1 || (clsAddSegm.CALLAZA_p_PrefixNamespace2 != "" && sLKODEX.IndexOf(clsAddSegm.CALLAZA_p_PrefixNamespace2) != -1))
													{
														iCLRows = iCLRows + CALLAZA_m_ParseInt(dtrTemp["Records"].ToString()) + 1;
													}
												}
											}
										}
									}
									else
									{
										bEnabled = false;

										callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_InitializeResourcesS_03");
										CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + sCLXML, 1, "", "", "");
									}
								}
								else
								{
									bEnabled = false;

									callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_InitializeResourcesS_02");
									CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + sCLXML, 1, "", "", "");
								}
							}
							dsCLSchema.Dispose();
							dsCLSchema = null;
						}
						else
						{
							bEnabled = false;

							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_InitializeResourcesS_01");
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + sCLXML, 1, "", "", "");
						}

						// automaticke codelisty pre combovalidy UDF

						sCLUdfXML = clsAddSegm.CALLAZA_p_CodeListUdfDirectoryPath + "ComboUdf_" + CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq + clsAddSegm.CALLAZA_p_CodeListExtension;
						sCLUdfXSD = clsAddSegm.CALLAZA_p_SchemaDirectoryPath + "ComboUdf_" + CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq + clsAddSegm.CALLAZA_p_SchemaExtension;

						if (File.Exists(sCLUdfXML) == true)
						{
							dsCLSchema = new DataSet();
							dsCLSchema.ReadXmlSchema(sCLUdfXSD);
							dsCLSchema.ReadXml(sCLUdfXML);
							if (dsCLSchema.Tables.Contains("UDF") == true)
							{
								iCLUdfRows = iCLUdfRows + dsCLSchema.Tables["UDF"].Rows.Count;
							}
							dsCLSchema.Dispose();
							dsCLSchema = null;
						}
					}

					#endregion

					#region SpecificSQL

					// An optional segment file supplies one select statement that runs before the
					// other steps. Read errors are ignored, which leaves BEFORESQL empty so the
					// worker skips that step.
					string sSpecificSQL = clsAddSegm.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_DBGENERX" + clsAddSegm.CALLAZA_p_SqlSourceExtension;
					string sSelectSQL = "";
					if (File.Exists(sSpecificSQL) == true)
					{
						try
						{
							sSelectSQL = clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(sSpecificSQL, 1);
						}
						catch { }
					}

					#endregion

					#region Init

					Hashtable htTemp = new Hashtable();
					htTemp.Add("INDEX", iIndex.ToString());
					htTemp.Add("MAIN", false);
					// When no row exists in the segment version table, PK is empty, so
					// CALLAZA_m_WriteResultToCompany always adds a record for this segment.
					htTemp.Add("PK", bOK == false ? "" : htVersions["pk"].ToString());
					htTemp.Add("ACOD", sAD);
					htTemp.Add("ANAM", sAN);
					htTemp.Add("AVER", sAV);
					htTemp.Add("AVEREX", sVSG);
					htTemp.Add("TABLE", sTabName);
					htTemp.Add("BEFORESQL", sSelectSQL);
					htTemp.Add("COMPANY_DS", dsCompanyDataSet);
					htTemp.Add("COMPANY_CNT", iCompanyRows);
					htTemp.Add("COMPANY_OK", clsAddSegm.CALLAZA_p_CompanyTestOK);
					htTemp.Add("COMPANY_FV", sCompanyVersion);
					htTemp.Add("SP_DS", dsSPDataSet);
					htTemp.Add("SP_CNT", iSPRows);
					htTemp.Add("SP_OK", clsAddSegm.CALLAZA_p_CompanySPTestOK);
					htTemp.Add("SP_FV", sSPVersion);
					htTemp.Add("OB_DS", dsOBDataSet);
					htTemp.Add("OB_CNT", iOBRows);
					htTemp.Add("OB_OK", clsAddSegm.CALLAZA_p_CompanyOBTestOK);
					htTemp.Add("OB_FV", sOBVersion);
					htTemp.Add("CL_XML", sCLXML);
					htTemp.Add("CL_XSD", sCLXSD);
					htTemp.Add("CL_CNT", iCLRows);
					htTemp.Add("CL_OK", clsAddSegm.CALLAZA_p_CompanyCLTestOK);
					htTemp.Add("CL_FV", clsAddSegm.CALLAZA_p_CompanyCLVersionReq);
					htTemp.Add("CL_VCLSDT", null);
					htTemp.Add("CL_VCLSAL", null);
					htTemp.Add("CL_UDFXML", sCLUdfXML);
					htTemp.Add("CL_UDFXSD", sCLUdfXSD);
					htTemp.Add("CL_UDFCNT", iCLUdfRows);
					htTemp.Add("ACTION", sActiveMode);
					htTemp.Add("AKT", sSpecific);
					htTemp.Add("OK", false);
					htTemp.Add("VERSIONS", alVersions);
					htTemp.Add("VER2007", tblOK);
					htTemp.Add("CLASS", clsAddSegm);
					htTemp.Add("START", false);
					// A segment counts as enabled only when both the form as a whole and this
					// segment passed their checks.
					htTemp.Add("ENABLED", callaza_i_bEnabled == false ? false : bEnabled);
					htTemp.Add("MODULES", null);
					htTemp.Add("SPECIFIC", sSpecificClickOK);

					callaza_i_alWork.Add(htTemp);

					// A disabled segment is announced by name. Outside "M" mode its checkbox is
					// disabled and captioned "-".
					if (bEnabled == false)
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_InitializeResourcesS_04");
						callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", clsAddSegm.CALLAZA_p_AddOnName);
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
						sOkMode = "-";
						if (callaza_i_sMode != "M")
						{
							base.CALLAZA_p_Items["CALLAZA_OS" + iIndex.ToString() + "A"].CALLAZA_p_SboItem.Enabled = false;
							((CheckBox)base.CALLAZA_p_Items["CALLAZA_OS" + iIndex.ToString() + "A"].CALLAZA_p_SboCheckBox).Caption = sOkMode;
						}
					}

					#endregion
				}
			}

			#endregion
		}

		/// <summary>
		/// Counts one unit for each row of "Table" plus one for each of its child rows through the
		/// "Table_Column" relation. For example, two tables with 5 and 3 columns give 2 + 8 = 10.
		/// The dataset must define that table and relation.
		/// </summary>
		private int CALLAZA_m_GetPocetPoloziekDB(DataSet callaza_a_dsCompanyDataSet)
		{
			int iReturn = 0;

			string sRelation = "Table_Column";
			DataRowCollection dtrcTables = callaza_a_dsCompanyDataSet.Tables["Table"].Rows;
			DataRow[] dtrParentTable;
			foreach (DataRow dtrowRow in dtrcTables)
			{
				dtrParentTable = dtrowRow.GetChildRows(sRelation);
				for (int i = 0; i < dtrParentTable.Length; i++)
				{
					iReturn++;
				}
				iReturn++;
			}

			return iReturn;
		}

		/// <summary>
		/// Clears the status and progress items, resets the cancel flag and starts the worker
		/// thread. It then switches the form to update mode, so the thread runs while this handler
		/// returns.
		/// </summary>
		private void CALLAZA_m_DBGenerator()
		{
			try
			{
				CALLAZA_m_InitItems();

				callaza_i_bStorno = false;

				callaza_i_WorkThread = new Thread(new ThreadStart(CALLAZA_m_AktualizaciaFirmy));
				callaza_i_WorkThread.Start();

				base.CALLAZA_m_ModeUpdate();
			}
			catch (Exception err)
			{
				throw err;
			}
		}

		/// <summary>
		/// Binds the status item, so it must run before any progress message. It also empties the
		/// progress items and returns the form to OK mode. It runs before a run and again when the
		/// run ends.
		/// </summary>
		private void CALLAZA_m_InitItems()
		{
			try
			{
				callaza_DBGENER_sboEPS = (EditText)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Specific;
				callaza_DBGENER_sboEPS.String = "";

				callaza_i_clsProgressBar.CALLAZA_m_Restore();
				CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EPB", "");

				base.CALLAZA_m_ModeOk();
			}
			catch (Exception err)
			{
				throw err;
			}
		}

		/// <summary>
		/// Runs on the worker thread. It adds up the work still pending across the selected
		/// entries, opens the log, and runs the step chain for each selected entry, writing a
		/// version record when an entry succeeds. It then updates rows and flags on overall
		/// success, or disables the remaining rows on failure. Nothing runs unless the add-on's
		/// code-list test passed.
		/// </summary>
		private void CALLAZA_m_AktualizaciaFirmy()
		{
			try
			{
				string sMessage = String.Empty;

				// The OK and cancel buttons are disabled for the whole run and re-enabled after
				// it.
				base.CALLAZA_m_SwitchItemEnable("1", false);
				base.CALLAZA_m_SwitchItemEnable("2", false);

				if (CALLAZA_p_AddOn.CALLAZA_p_CLCTestOK == true)
				{
					int iCounter;
					bool bEL;
					bool bStart;
					bool bBeforeSQLActions, bGenerateStructureDB, bGenerateStoredProcedures, bGenerateObjects, bBatchActions, bImportCodeList, bSetModuls, bSetRpts, bSetRptSAPMenus;
					int iMaxCounter = 0;
					int iIncrementCount = 0;

					callaza_i_iProcessMessageWidth = 50;

					// Metadata auto-refresh is turned off during generation. The form close
					// handler turns it back on.
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MetadataAutoRefresh = false;

					string sIndex = "";
					foreach (Hashtable htTemp in callaza_i_alWork)
					{
						sIndex = htTemp["INDEX"].ToString();
						// Because && binds tighter than ||, the main entry is always included, and
						// a segment is included only when its checkbox is checked and its action
						// is not "-".
						if ((bool)htTemp["MAIN"] == true || ((CheckBox)base.CALLAZA_p_Items["CALLAZA_OS" + sIndex + "A"].CALLAZA_p_SboCheckBox).Checked == true && htTemp["ACTION"].ToString() != "-")
						{
							bool bENABLED = (bool)htTemp["ENABLED"];
							bool bCOMPANY_OK = (bool)htTemp["COMPANY_OK"];
							bool bSP_OK = (bool)htTemp["SP_OK"];
							bool bOB_OK = (bool)htTemp["OB_OK"];
							bool bCL_OK = (bool)htTemp["CL_OK"];

							// Only enabled entries add to the maximum, and only for parts whose
							// test failed. For example, pending tables 40, procedures 10 and code
							// lists 100 + 5 UDF rows give 155 across the run.
							if (bENABLED == true)
							{
								if (bCOMPANY_OK == false)
								{
									iMaxCounter = iMaxCounter + (int)htTemp["COMPANY_CNT"];
								}

								if (bSP_OK == false)
								{
									iMaxCounter = iMaxCounter + (int)htTemp["SP_CNT"];
								}

								if (bOB_OK == false)
								{
									iMaxCounter = iMaxCounter + (int)htTemp["OB_CNT"];
								}

								if (bCL_OK == false)
								{
									iMaxCounter = iMaxCounter + (int)htTemp["CL_CNT"] + (int)htTemp["CL_UDFCNT"];
								}
							}
						}
					}


					// A fresh log is created when no file name is stored, and the existing file is
					// appended to otherwise. If the log cannot be opened, the whole run is
					// skipped.
					if (CALLAZA_m_CreateLog(callaza_i_sLogFile == "") == true)
					{
						bEL = true;

						foreach (Hashtable htTemp in callaza_i_alWork)
						{
							sIndex = htTemp["INDEX"].ToString();
							if ((bool)htTemp["MAIN"] == true || ((CheckBox)base.CALLAZA_p_Items["CALLAZA_OS" + sIndex + "A"].CALLAZA_p_SboCheckBox).Checked == true && htTemp["ACTION"].ToString() != "-")
							{
								if ((bool)htTemp["MAIN"] == false)
								{
									// The cancel button is enabled once the first segment begins,
									// and the main entry never enables it. It is disabled again
									// after the run.
									base.CALLAZA_m_SwitchItemEnable("CALLAZA_BST", true);
								}

								CALLAZA.Base.AddOn.CALLAZA_AddOn clsTemp = (CALLAZA.Base.AddOn.CALLAZA_AddOn)htTemp["CLASS"];

								string sANAM = htTemp["ANAM"].ToString();

								iCounter = 0;

								// Every step flag starts true, so a step that does not need to run
								// counts as passed. Each later step runs only while all earlier
								// flags are still true.
								bStart = true;
								bBeforeSQLActions = true;
								bGenerateStructureDB = true;
								bGenerateStoredProcedures = true;
								bGenerateObjects = true;
								bBatchActions = true;

								bImportCodeList = true;
								bSetModuls = true;
								bSetRpts = true;
								bSetRptSAPMenus = true;

								callaza_i_sMessageIdent = sANAM + " :: ";
								CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent);

								if (htTemp["BEFORESQL"].ToString() != "")
								{
									callaza_i_bAction = true;

									bBeforeSQLActions = false;

									// START is true only for the first step that actually runs for
									// this entry. For example, with empty BEFORESQL and the tables
									// already up to date, the stored-procedure step is the one
									// that gets START true.
									bStart = (iCounter == 0);
									iCounter++;
									htTemp["START"] = bStart;

									bBeforeSQLActions = CALLAZA_m_BeforeSQLActions(clsTemp, htTemp);
								}

								if (bBeforeSQLActions)
								{
									// Table structure is regenerated only when the company table
									// test failed. The stored-procedure and object steps further
									// on also need their file version to be non-empty.
									if ((bool)htTemp["COMPANY_OK"] == false)
									{
										callaza_i_bAction = true;

										bGenerateStructureDB = false;

										bStart = (iCounter == 0);
										iCounter++;
										htTemp["START"] = bStart;

										bGenerateStructureDB = CALLAZA_m_GenerateStructureDB(clsTemp, htTemp, iMaxCounter, ref iIncrementCount);
									}
								}

								if (bBeforeSQLActions)
								{
									if (bGenerateStructureDB && htTemp["SP_FV"].ToString() != string.Empty && (bool)htTemp["SP_OK"] == false)
									{
										callaza_i_bAction = true;

										bGenerateStoredProcedures = false;

										bStart = (iCounter == 0);
										iCounter++;
										htTemp["START"] = bStart;

										bGenerateStoredProcedures = CALLAZA_m_GenerateStoredProcedures(clsTemp, htTemp, iMaxCounter, ref iIncrementCount);
									}
								}

								if (bBeforeSQLActions)
								{
									if (bGenerateStructureDB)
									{
										if (bGenerateStoredProcedures && htTemp["OB_FV"].ToString() != string.Empty && (bool)htTemp["OB_OK"] == false)
										{
											callaza_i_bAction = true;

											bGenerateObjects = false;

											bStart = (iCounter == 0);
											iCounter++;
											htTemp["START"] = bStart;

											bGenerateObjects = CALLAZA_m_GenerateObjects(clsTemp, htTemp, iMaxCounter, ref iIncrementCount);
										}
									}
								}

								// Batch actions are attempted for every entry that has reached
								// this point. The step itself returns true when the entry's
								// procedure does not exist.
								if (bBeforeSQLActions)
								{
									if (bGenerateStructureDB)
									{
										if (bGenerateStoredProcedures)
										{
											if (bGenerateObjects)
											{
												callaza_i_bAction = true;

												bBatchActions = false;

												bStart = (iCounter == 0);
												iCounter++;
												htTemp["START"] = bStart;

												bBatchActions = CALLAZA_m_BatchActions(clsTemp, htTemp);
											}
										}
									}
								}

								if (bBeforeSQLActions)
								{
									if (bGenerateStructureDB)
									{
										if (bGenerateStoredProcedures)
										{
											if (bGenerateObjects)
											{
												// Code lists are imported only when a required
												// code-list version exists and the code-list test
												// failed, after the batch step has succeeded.
												if (bBatchActions && htTemp["CL_FV"].ToString() != string.Empty && (bool)htTemp["CL_OK"] == false)
												{
													callaza_i_bAction = true;

													bImportCodeList = false;

													bStart = (iCounter == 0);
													iCounter++;
													htTemp["START"] = bStart;

													bImportCodeList = CALLAZA_m_ImportCodeList(clsTemp, htTemp, iMaxCounter, ref iIncrementCount);
												}
											}
										}
									}
								}

								// Modules, reports and report menus run for every entry that has
								// come this far. Each of these methods decides internally whether
								// it has work to do.
								if (bBeforeSQLActions)
								{
									if (bGenerateStructureDB)
									{
										if (bGenerateStoredProcedures)
										{
											if (bGenerateObjects)
											{
												if (bBatchActions)
												{
													if (bImportCodeList)
													{
														callaza_i_bAction = true;

														bSetModuls = false;

														bStart = (iCounter == 0);
														iCounter++;
														htTemp["START"] = bStart;

														bSetModuls = CALLAZA_m_SetModuls(clsTemp, htTemp);
													}
												}
											}
										}
									}
								}

								if (bBeforeSQLActions)
								{
									if (bGenerateStructureDB)
									{
										if (bGenerateStoredProcedures)
										{
											if (bGenerateObjects)
											{
												if (bBatchActions)
												{
													if (bImportCodeList)
													{
														if (bSetModuls)
														{
															callaza_i_bAction = true;

															bSetRpts = false;

															bStart = (iCounter == 0);
															iCounter++;
															htTemp["START"] = bStart;

															bSetRpts = CALLAZA_m_SetRpts(clsTemp, htTemp);
														}
													}
												}
											}
										}
									}
								}

								if (bBeforeSQLActions)
								{
									if (bGenerateStructureDB)
									{
										if (bGenerateStoredProcedures)
										{
											if (bGenerateObjects)
											{
												if (bBatchActions)
												{
													if (bImportCodeList)
													{
														if (bSetModuls)
														{
															if (bSetRpts)
															{
																callaza_i_bAction = true;

																bSetRptSAPMenus = false;

																bStart = (iCounter == 0);
																iCounter++;
																htTemp["START"] = bStart;

																bSetRptSAPMenus = CALLAZA_m_SetRptSAPMenus(clsTemp, htTemp);
															}
														}
													}
												}
											}
										}
									}
								}

								// The version record is written only when every step passed. bEL
								// becomes false on any failure, but the loop still goes on to the
								// remaining entries unless cancel was requested.
								if ((bBeforeSQLActions && bGenerateStructureDB && bGenerateStoredProcedures && bGenerateObjects && bBatchActions && bImportCodeList && bSetModuls && bSetRpts && bSetRptSAPMenus) == true)
								{
									bEL &= CALLAZA_m_WriteResultToCompany(clsTemp, htTemp);
								}
								else
								{
									bEL = false;
								}
							}
							else if ((bool)htTemp["MAIN"] == false)
							{
								base.CALLAZA_p_Items["CALLAZA_OS" + sIndex + "A"].CALLAZA_p_SboItem.Enabled = false;
							}

							// The cancel flag is checked after each entry, whether or not it was
							// selected. The run counts as failed and the remaining entries are
							// skipped.
							if (callaza_i_bStorno)
							{
								bEL = false;
								break;
							}
						}

						if (bEL)
						{
							bool bALLOK = false;
							bool bFAIL = true;

							// On success every entry is marked tested and not started, including
							// unselected ones. The main entry sets the starting values of bALLOK
							// and bFAIL, and each segment then narrows bALLOK and can set bFAIL
							// when it was active before but is not up to date.
							foreach (Hashtable htTemp in callaza_i_alWork)
							{
								CALLAZA.Base.AddOn.CALLAZA_AddOn clsTemp = (CALLAZA.Base.AddOn.CALLAZA_AddOn)htTemp["CLASS"];

								htTemp["START"] = false;
								htTemp["COMPANY_OK"] = true;
								htTemp["SP_OK"] = true;
								htTemp["OB_OK"] = true;
								htTemp["CL_OK"] = true;

								if ((bool)htTemp["MAIN"] == true)
								{
									bALLOK = clsTemp.CALLAZA_p_AddOnAllOK;
									bFAIL = !clsTemp.CALLAZA_p_AddOnAllOK;

									base.CALLAZA_p_Items["CALLAZA_EAD1"].CALLAZA_p_ValueConverted = htTemp["AVER"].ToString();

									htTemp["AVEREX"] = htTemp["AVER"];
								}
								else
								{
									bALLOK = bALLOK && clsTemp.CALLAZA_p_AddOnAllOK;
									bFAIL = bFAIL || (clsTemp.CALLAZA_p_AddOnWasActive == true && clsTemp.CALLAZA_p_AddOnAllOK == false);

									if (htTemp["ACTION"].ToString() != "-")
									{
										sIndex = htTemp["INDEX"].ToString();

										// Checked rows show their new installed version and the
										// up-to-date text, and their box is unchecked, cleared and
										// disabled. Setting AVEREX to AVER stops a second run from
										// writing the version record again.
										if (((CheckBox)base.CALLAZA_p_Items["CALLAZA_OS" + sIndex + "A"].CALLAZA_p_SboCheckBox).Checked == true)
										{
											htTemp["AVEREX"] = htTemp["AVER"];

											base.CALLAZA_p_Items["CALLAZA_ES" + sIndex + "V1"].CALLAZA_p_ValueConverted = htTemp["AVER"].ToString();
											base.CALLAZA_p_Items["CALLAZA_OS" + sIndex + "A"].CALLAZA_p_ValueConverted = "N";
											((CheckBox)base.CALLAZA_p_Items["CALLAZA_OS" + sIndex + "A"].CALLAZA_p_SboCheckBox).Caption = "";
											base.CALLAZA_p_Items["CALLAZA_ES" + sIndex + "O"].CALLAZA_p_ValueConverted = callaza_i_sAktualny;
											base.CALLAZA_p_Items["CALLAZA_OS" + sIndex + "A"].CALLAZA_p_SboItem.Enabled = false;
										}
									}
								}
							}

							// Overall results are stored on the main add-on. The form close
							// handler reads CALLAZA_p_AllSegmentsUpgraded to decide whether to
							// remove the listed menu entries.
							CALLAZA_p_MainAddOn.CALLAZA_p_AllSegmentsUpgraded = bALLOK;
							CALLAZA_p_MainAddOn.CALLAZA_p_UpgradeNotCompleted = bFAIL;

							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_AktualizaciaFirmy_01");
							CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, (CALLAZA_AddOn)callaza_i_clsAddOn, "\r\n" + callaza_i_sErrMsg);

							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

							base.CALLAZA_m_ModeOk();
						}
						else
						{
							// On failure every segment box that is still enabled is unchecked,
							// cleared and disabled, so no further selection is possible until the
							// form is reopened.
							foreach (Hashtable htTemp in callaza_i_alWork)
							{
								if ((bool)htTemp["MAIN"] == false && htTemp["ACTION"].ToString() != "-")
								{
									sIndex = htTemp["INDEX"].ToString();

									if (base.CALLAZA_p_Items["CALLAZA_OS" + sIndex + "A"].CALLAZA_p_SboItem.Enabled)
									{
										base.CALLAZA_p_Items["CALLAZA_OS" + sIndex + "A"].CALLAZA_p_ValueConverted = "N";
										((CheckBox)base.CALLAZA_p_Items["CALLAZA_OS" + sIndex + "A"].CALLAZA_p_SboCheckBox).Caption = "";
										base.CALLAZA_p_Items["CALLAZA_OS" + sIndex + "A"].CALLAZA_p_SboItem.Enabled = false;
									}
								}
							}

							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_AktualizaciaFirmy_02");
							CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, (CALLAZA_AddOn)callaza_i_clsAddOn, "\r\n" + callaza_i_sErrMsg);

							callaza_i_sErrMsg = callaza_i_sErrMsg + "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_AktualizaciaFirmy_03");
							// The log path is appended before CALLAZA_m_CloseLog runs, because
							// closing the log clears the stored file name.
							callaza_i_sErrMsg += callaza_i_sLogFile;

							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
						}

						CALLAZA_m_CloseLog();
					}
				}

				// The buttons are released and the items reset only on a normal finish. An
				// exception skips these lines and goes to the message box.
				base.CALLAZA_m_SwitchItemEnable("1", true);
				base.CALLAZA_m_SwitchItemEnable("2", true);
				base.CALLAZA_m_SwitchItemEnable("CALLAZA_BST", false);

				CALLAZA_m_InitItems();
			}
			catch (Exception err)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(err.Message, 1, "", "", "");
			}
		}

		/// <summary>
		/// Opens a "PRIMARY UPDATE" log section and runs the entry's BEFORESQL text through the
		/// segment's business object. The result is logged, and the error is also shown. An
		/// exception is rethrown to the worker, which shows it and ends the run.
		/// </summary>
		private bool CALLAZA_m_BeforeSQLActions(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp)
		{
			bool bOk = false;

			try
			{
				CALLAZA_UpgradeLog.CALLAZA_m_StartLog(callaza_i_swLog, callaza_a_clsAddSegm, callaza_a_htTemp, "PRIMARY UPDATE");

				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BeforeSQLActions_01");
				CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent + callaza_i_sErrMsg);
				string sError = "";
				bOk = callaza_a_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_a_htTemp["BEFORESQL"].ToString(), out sError);
				if (bOk == true)
				{
					CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, (CALLAZA_AddOn)callaza_i_clsAddOn, callaza_i_iProcessMessageWidth, "BeforeSQLActions" + callaza_i_sDistance + callaza_i_sGenOK, callaza_i_sDistance);
				}
				else
				{
					CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, (CALLAZA_AddOn)callaza_i_clsAddOn, sError);
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sError, 1, "", "", "");
				}
			}
			catch (Exception err)
			{
				throw err;
			}

			return bOk;
		}

		/// <summary>
		/// Creates a fresh helper for this entry, gives it the shared log, the width and the
		/// localized result texts, and subscribes the progress handler. It then generates the table
		/// structure. The increment is passed by reference, so the progress bar continues across
		/// steps. The helper is unsubscribed and released in finally even when an exception
		/// escapes.
		/// </summary>
		private bool CALLAZA_m_GenerateStructureDB(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount)
		{
			bool bReturn = false;

			callaza_i_clsDBGenerSQL = null;

			try
			{
				try
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerateStructureDB_01");
					CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent + callaza_i_sErrMsg);

					callaza_i_clsDBGenerSQL = new CALLAZA_DBGenerSQL(callaza_a_clsAddSegm, base.CALLAZA_p_SboCompany, ref callaza_i_swLog);
					callaza_i_clsDBGenerSQL.CALLAZA_p_Storno = false;
					callaza_i_clsDBGenerSQL.CALLAZA_p_ProcessMessageWidth = callaza_i_iProcessMessageWidth;

					callaza_i_clsDBGenerSQL.CALLAZA_p_Exist = callaza_i_sExist;
					callaza_i_clsDBGenerSQL.CALLAZA_p_GenOK = callaza_i_sGenOK;
					callaza_i_clsDBGenerSQL.CALLAZA_p_ModOK = callaza_i_sModOK;
					callaza_i_clsDBGenerSQL.CALLAZA_p_NotModOK = callaza_i_sNotModOK;
					callaza_i_clsDBGenerSQL.CALLAZA_p_GenChyba = callaza_i_sGenChyba;
					callaza_i_clsDBGenerSQL.CALLAZA_p_GenStorno = callaza_i_sStorno;

					callaza_i_clsDBGenerSQL.callaza_Inserting += new CALLAZA.Base.DBGenerSql.callaza_InsertingEventHandler(CALLAZA_m_OnInsertingDB);
					bReturn = callaza_i_clsDBGenerSQL.CALLAZA_m_DBGenerCompany(callaza_a_htTemp, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount);
				}
				catch (Exception err)
				{
					bReturn = false;

					throw err;
				}
			}
			finally
			{
				if (callaza_i_clsDBGenerSQL != null)
				{
					// Removing a new delegate instance works because delegates compare equal when
					// their target and method match.
					callaza_i_clsDBGenerSQL.callaza_Inserting -= new CALLAZA.Base.DBGenerSql.callaza_InsertingEventHandler(CALLAZA_m_OnInsertingDB);

					callaza_i_clsDBGenerSQL = null;
				}

				GC.Collect();
			}

			return bReturn;
		}

		/// <summary>
		/// Same helper setup as the structure step, but it generates the procedures, functions and
		/// indexes counted in SP_CNT. The error text is returned in sError but not used here.
		/// </summary>
		private bool CALLAZA_m_GenerateStoredProcedures(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount)
		{
			bool bReturn = false;
			string sError = string.Empty;

			callaza_i_clsDBGenerSQL = null;

			try
			{
				try
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerateStoredProcedures_01");
					CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent + callaza_i_sErrMsg);

					callaza_i_clsDBGenerSQL = new CALLAZA_DBGenerSQL(callaza_a_clsAddSegm, base.CALLAZA_p_SboCompany, ref callaza_i_swLog);
					callaza_i_clsDBGenerSQL.CALLAZA_p_Storno = false;
					callaza_i_clsDBGenerSQL.CALLAZA_p_ProcessMessageWidth = callaza_i_iProcessMessageWidth;

					callaza_i_clsDBGenerSQL.CALLAZA_p_Exist = callaza_i_sExist;
					callaza_i_clsDBGenerSQL.CALLAZA_p_GenOK = callaza_i_sGenOK;
					callaza_i_clsDBGenerSQL.CALLAZA_p_ModOK = callaza_i_sModOK;
					callaza_i_clsDBGenerSQL.CALLAZA_p_NotModOK = callaza_i_sNotModOK;
					callaza_i_clsDBGenerSQL.CALLAZA_p_GenChyba = callaza_i_sGenChyba;
					callaza_i_clsDBGenerSQL.CALLAZA_p_GenStorno = callaza_i_sStorno;

					callaza_i_clsDBGenerSQL.callaza_Inserting += new CALLAZA.Base.DBGenerSql.callaza_InsertingEventHandler(CALLAZA_m_OnInsertingDB);
					bReturn = callaza_i_clsDBGenerSQL.CALLAZA_m_DBGenerStoredProcedures(callaza_a_htTemp, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount, out sError);
				}
				catch (Exception err)
				{
					bReturn = false;

					throw err;
				}
			}
			finally
			{
				if (callaza_i_clsDBGenerSQL != null)
				{
					callaza_i_clsDBGenerSQL.callaza_Inserting -= new CALLAZA.Base.DBGenerSql.callaza_InsertingEventHandler(CALLAZA_m_OnInsertingDB);

					callaza_i_clsDBGenerSQL = null;
				}

				GC.Collect();
			}

			return bReturn;
		}

		/// <summary>
		/// Same helper setup again, this time generating the objects counted in OB_CNT.
		/// </summary>
		private bool CALLAZA_m_GenerateObjects(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount)
		{
			bool bReturn = false;

			callaza_i_clsDBGenerSQL = null;

			try
			{
				try
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerateObjects_01");
					CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent + callaza_i_sErrMsg);

					callaza_i_clsDBGenerSQL = new CALLAZA_DBGenerSQL(callaza_a_clsAddSegm, base.CALLAZA_p_SboCompany, ref callaza_i_swLog);
					callaza_i_clsDBGenerSQL.CALLAZA_p_Storno = false;
					callaza_i_clsDBGenerSQL.CALLAZA_p_ProcessMessageWidth = callaza_i_iProcessMessageWidth;

					callaza_i_clsDBGenerSQL.CALLAZA_p_Exist = callaza_i_sExist;
					callaza_i_clsDBGenerSQL.CALLAZA_p_GenOK = callaza_i_sGenOK;
					callaza_i_clsDBGenerSQL.CALLAZA_p_ModOK = callaza_i_sModOK;
					callaza_i_clsDBGenerSQL.CALLAZA_p_NotModOK = callaza_i_sNotModOK;
					callaza_i_clsDBGenerSQL.CALLAZA_p_GenChyba = callaza_i_sGenChyba;
					callaza_i_clsDBGenerSQL.CALLAZA_p_GenStorno = callaza_i_sStorno;

					callaza_i_clsDBGenerSQL.callaza_Inserting += new CALLAZA.Base.DBGenerSql.callaza_InsertingEventHandler(CALLAZA_m_OnInsertingDB);
					bReturn = callaza_i_clsDBGenerSQL.CALLAZA_m_DBGenerObjects(callaza_a_htTemp, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount);
				}
				catch (Exception err)
				{
					bReturn = false;

					throw err;
				}
			}
			finally
			{
				if (callaza_i_clsDBGenerSQL != null)
				{
					callaza_i_clsDBGenerSQL.callaza_Inserting -= new CALLAZA.Base.DBGenerSql.callaza_InsertingEventHandler(CALLAZA_m_OnInsertingDB);

					callaza_i_clsDBGenerSQL = null;
				}

				GC.Collect();
			}

			return bReturn;
		}

		/// <summary>
		/// Builds a procedure name from "sp_", the form's add-on prefix, the entry's code and
		/// "_BatchActions", with "X" added for the main add-on. For example, prefix "P" and code
		/// "S1" give "sp_PS1_BatchActions". A procedure that does not exist counts as success
		/// without logging.
		/// </summary>
		private bool CALLAZA_m_BatchActions(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp)
		{
			bool bReturn = false;
			bool bMessage = false;
			string sSPName = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_a_htTemp["ACOD"].ToString() + "_BatchActions";
			if ((bool)callaza_a_htTemp["MAIN"] == true)
			{
				sSPName = sSPName + "X";
			}

			try
			{
				if (this.CALLAZA_m_VerifySP(sSPName))
				{
					CALLAZA_UpgradeLog.CALLAZA_m_StartLog(callaza_i_swLog, callaza_a_clsAddSegm, callaza_a_htTemp, "DATA UPDATE");

					bMessage = true;

					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BatchActions_01");
					CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent + callaza_i_sErrMsg);

					CALLAZA_StoredProc clsStoredProc = new CALLAZA_StoredProc((CALLAZA_AddOn)CALLAZA_p_AddOn, base.CALLAZA_p_SboCompany);
					CALLAZA_ResultSP clsResultSP = null;
					ArrayList alParam = new ArrayList();
					// The main add-on passes three parameters: prefix, code and global table
					// prefix. A segment passes four: its second prefix or else its first prefix,
					// its code, its add-on prefix, and either its code (when CALLAZA_p_TablePrefix
					// is 2) or its add-on prefix.
					if ((bool)callaza_a_htTemp["MAIN"] == true)
					{
						alParam.Add(callaza_a_clsAddSegm.CALLAZA_p_PrefixNamespace);
						alParam.Add(callaza_a_clsAddSegm.CALLAZA_p_AddOnCode);
						alParam.Add(callaza_a_clsAddSegm.CALLAZA_p_GlobalTablePrefix);
					}
					else
					{
						alParam.Add(callaza_a_clsAddSegm.CALLAZA_p_PrefixNamespace2 != "" ? callaza_a_clsAddSegm.CALLAZA_p_PrefixNamespace2 : callaza_a_clsAddSegm.CALLAZA_p_PrefixNamespace);
						alParam.Add(callaza_a_clsAddSegm.CALLAZA_p_AddOnCode);
						alParam.Add(callaza_a_clsAddSegm.CALLAZA_p_AddOnPrefix);
						alParam.Add(callaza_a_clsAddSegm.CALLAZA_p_TablePrefix == 2 ? callaza_a_clsAddSegm.CALLAZA_p_AddOnCode : callaza_a_clsAddSegm.CALLAZA_p_AddOnPrefix);
					}

					clsResultSP = clsStoredProc.CALLAZA_m_RunSP(sSPName, alParam);
					if (clsResultSP.CALLAZA_p_IsError == false)
					{
						CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, (CALLAZA_AddOn)callaza_i_clsAddOn, callaza_i_iProcessMessageWidth, sSPName + callaza_i_sDistance + callaza_i_sGenOK, callaza_i_sDistance);
						bReturn = true;
					}
					else
					{
						bReturn = false;

						string sStep = "";
						// When the result table has a CALLAZA_LogErrCode column, the first row's
						// value is shown as "Step=<value>" in front of the error description.
						if (clsResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
						{
							if (clsResultSP.CALLAZA_p_ResultTable.Columns.Contains("CALLAZA_LogErrCode") == true)
							{
								sStep = clsResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrCode"].ToString();
							}
							if (sStep != "")
							{
								sStep = "Step=" + sStep + "\r\n";
							}
						}

						CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, (CALLAZA_AddOn)callaza_i_clsAddOn, callaza_i_iProcessMessageWidth, sSPName + callaza_i_sDistance + callaza_i_sGenChyba, callaza_i_sDistance);
						CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, (CALLAZA_AddOn)callaza_i_clsAddOn, sStep + clsResultSP.CALLAZA_p_ErrorDescription);
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sStep + clsResultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
					}
				}
				else
				{
					bReturn = true;
				}
			}
			catch (Exception err)
			{
				bReturn = false;

				CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, (CALLAZA_AddOn)callaza_i_clsAddOn, err.Message);
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(err.Message, 1, "", "", "");
			}
			finally
			{
				// The batch execution runs only after the procedure existed and succeeded, because
				// an exception leaves bReturn false. Its failure turns the step's result into
				// false.
				if (bMessage == true)
				{
					if (bReturn == true)
					{
						string sLog;
						if (!CALLAZA_DBEXEC.CALLAZA_m_ExecBatch(CALLAZA_p_AddOn, this, callaza_a_htTemp, out sLog))
						{
							bReturn = false;
							CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, (CALLAZA_AddOn)callaza_i_clsAddOn, sLog);
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sLog, 1, "", "", "");
						}
					}
				}
			}

			return bReturn;
		}

		/// <summary>
		/// Returns true when the database has a stored procedure of the given name. Single quotes
		/// are doubled before substitution and a null name becomes empty. Any error is rethrown
		/// with a fixed prefix, and the supply object is always disposed.
		/// </summary>
		private bool CALLAZA_m_VerifySP(string callaza_a_sNameSP)
		{
			bool bReturn = false;

			CALLAZA_DataSupply clsDataSupply = null;
			string sSQL = "select * from dbo.sysobjects where id = object_id(N'[dbo].[callaza_parameter]') and OBJECTPROPERTY(id, N'IsProcedure') = 1";

			try
			{
				sSQL = sSQL.Replace("callaza_parameter", (callaza_a_sNameSP ?? "").Replace("'", "''"));
				clsDataSupply = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(sSQL);

				if (clsDataSupply.CALLAZA_p_Rows.Count > 0)
				{
					bReturn = true;
				}
			}
			catch (Exception err)
			{
				throw new Exception("CALLAZA_StroredProc :: VerifySP :: " + err.Message);
			}
			finally
			{
				if (clsDataSupply != null)
				{
					clsDataSupply.Dispose();
				}
			}

			return bReturn;
		}

		/// <summary>
		/// For a segment, the changed-version table is loaded into CL_VCLSDT first. The existing
		/// code lists are then deleted, and the new ones filled only if the delete succeeded.
		/// Exceptions are shown and return false, so they do not reach the worker's catch.
		/// </summary>
		private bool CALLAZA_m_ImportCodeList(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount)
		{
			bool bReturn = true;

			try
			{
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportCodeList_01");
				CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent + callaza_i_sErrMsg);

				if ((bool)callaza_a_htTemp["MAIN"] == false)
				{
					DataTable dtbVerChanged = callaza_a_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_m_GetVCLS(callaza_a_clsAddSegm.CALLAZA_p_AddOnCode);
					callaza_a_htTemp["CL_VCLSDT"] = dtbVerChanged;
				}

				bReturn &= CALLAZA_m_DeleteCodeList(callaza_a_clsAddSegm, callaza_a_htTemp, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount);

				if (bReturn == true)
				{
					bReturn &= CALLAZA_m_FillCodeList(callaza_a_clsAddSegm, callaza_a_htTemp, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount);
				}
			}
			catch (Exception err)
			{
				bReturn = false;

				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(err.Message, 1, "", "", "");
			}

			return bReturn;
		}

		private bool CALLAZA_m_DeleteCodeList(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount)
		{
			bool bReturn = false;

			callaza_i_clsCodeListSQL = null;

			try
			{
				callaza_i_clsCodeListSQL = new CALLAZA_CodeListSQL(callaza_a_clsAddSegm, base.CALLAZA_p_SboCompany, ref callaza_i_swLog);
				callaza_i_clsCodeListSQL.CALLAZA_p_Storno = false;
				callaza_i_clsCodeListSQL.CALLAZA_p_ProcessMessageWidth = callaza_i_iProcessMessageWidth;

				callaza_i_clsCodeListSQL.CALLAZA_p_GenOK = callaza_i_sGenOK;
				callaza_i_clsCodeListSQL.CALLAZA_p_GenChyba = callaza_i_sGenChyba;
				callaza_i_clsCodeListSQL.CALLAZA_p_GenStorno = callaza_i_sStorno;

				callaza_i_clsCodeListSQL.callaza_Deleting += new callaza_DeletingEventHandler(CALLAZA_m_OnDeletingCL);
				// The table name is "U_" plus the second prefix, or the first prefix when the
				// second is empty, plus "CALLAZA". For example, an empty second prefix and first
				// prefix "X" give "U_XCALLAZA".
				bReturn = callaza_i_clsCodeListSQL.CALLAZA_m_DeleteCodeListFromSQL(callaza_a_htTemp, "U_" + (callaza_a_clsAddSegm.CALLAZA_p_PrefixNamespace2 != "" ? callaza_a_clsAddSegm.CALLAZA_p_PrefixNamespace2 : callaza_a_clsAddSegm.CALLAZA_p_PrefixNamespace) + "CALLAZA", "CALLAZA", callaza_a_iMaxCounter, ref callaza_a_iIncrementCount);
			}
			catch (Exception err)
			{
				throw err;
			}
			finally
			{
				if (callaza_i_clsCodeListSQL != null)
				{
					callaza_i_clsCodeListSQL.callaza_Deleting -= new callaza_DeletingEventHandler(CALLAZA_m_OnDeletingCL);

					callaza_i_clsCodeListSQL = null;
				}

				GC.Collect();
			}

			return bReturn;
		}

		/// <summary>
		/// Inserts the code lists, then processes UDF combo lists only when the initialisation
		/// counted any, then runs the default setup. Each later part runs only after the earlier
		/// one succeeded, and both helpers are unsubscribed and released in finally.
		/// </summary>
		private bool CALLAZA_m_FillCodeList(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount)
		{
			bool bReturn = true;

			callaza_i_clsCodeListSQL = null;
			callaza_i_clsUdfProcessor = null;

			try
			{
				callaza_i_clsCodeListSQL = new CALLAZA_CodeListSQL(callaza_a_clsAddSegm, base.CALLAZA_p_SboCompany, ref callaza_i_swLog);
				callaza_i_clsCodeListSQL.CALLAZA_p_Storno = false;
				callaza_i_clsCodeListSQL.CALLAZA_p_ProcessMessageWidth = callaza_i_iProcessMessageWidth;

				callaza_i_clsCodeListSQL.CALLAZA_p_GenOK = callaza_i_sGenOK;
				callaza_i_clsCodeListSQL.CALLAZA_p_GenChyba = callaza_i_sGenChyba;
				callaza_i_clsCodeListSQL.CALLAZA_p_GenStorno = callaza_i_sStorno;

				callaza_i_clsCodeListSQL.callaza_Inserting += new CALLAZA.Base.CodeListSql.callaza_InsertingEventHandler(CALLAZA_m_OnInsertingCL);
				bReturn = callaza_i_clsCodeListSQL.CALLAZA_m_InsertCodeListToSQL(callaza_a_htTemp, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount);

				if (bReturn == true)
				{
					#region v2.6.0.405 UDF v automatickych codelistoch

					// INSERT - UDF IN COMPANY

					if ((int)callaza_a_htTemp["CL_UDFCNT"] > 0)
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FillCodeList_01");
						CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent + callaza_i_sErrMsg);

						callaza_i_clsUdfProcessor = new CALLAZA_UdfProcessor(callaza_a_clsAddSegm.CALLAZA_p_Bussiness, ref callaza_i_swLog);
						callaza_i_clsUdfProcessor.CALLAZA_p_Storno = false;
						callaza_i_clsUdfProcessor.CALLAZA_p_ProcessMessageWidth = callaza_i_iProcessMessageWidth;

						callaza_i_clsUdfProcessor.CALLAZA_p_GenOK = callaza_i_sGenOK;
						callaza_i_clsUdfProcessor.CALLAZA_p_GenChyba = callaza_i_sGenChyba;
						callaza_i_clsUdfProcessor.CALLAZA_p_GenStorno = callaza_i_sStorno;

						callaza_i_clsUdfProcessor.callaza_Inserting += new CALLAZA.Base.UdfProcessor.callaza_InsertingEventHandler(CALLAZA_m_OnInsertingUDF);
						bReturn = callaza_i_clsUdfProcessor.CALLAZA_m_StartUdfProcessing(callaza_a_htTemp, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount);
					}

					#endregion

					if (bReturn == true)
					{
						#region v2.6.0.405 DefaultSetup po uspesnom naplneni codelistov

						// DEFAULT SETUP - AFTER COMPANY

						bReturn = CALLAZA_m_DefaultSetup(callaza_a_clsAddSegm, callaza_a_htTemp);

						#endregion
					}
				}
			}
			catch (Exception err)
			{
				throw err;
			}
			finally
			{
				if (callaza_i_clsUdfProcessor != null)
				{
					callaza_i_clsUdfProcessor.callaza_Inserting -= new CALLAZA.Base.UdfProcessor.callaza_InsertingEventHandler(CALLAZA_m_OnInsertingUDF);

					callaza_i_clsUdfProcessor = null;
				}

				if (callaza_i_clsCodeListSQL != null)
				{
					callaza_i_clsCodeListSQL.callaza_Inserting -= new CALLAZA.Base.CodeListSql.callaza_InsertingEventHandler(CALLAZA_m_OnInsertingCL);

					callaza_i_clsCodeListSQL = null;
				}

				GC.Collect();
			}

			return bReturn;
		}

		/// <summary>
		/// Writes the activation flag of every checked segment row that has an action, all inside
		/// one company transaction. The loop stops at the first failure, which rolls back, while
		/// success commits and returns the form to OK mode. Exceptions also roll back when a
		/// transaction is open.
		/// </summary>
		private void CALLAZA_m_DBActivator()
		{
			try
			{
				bool bOK = true;
				string sIndex = "";

				base.CALLAZA_p_SboCompany.StartTransaction();

				foreach (Hashtable htTemp in callaza_i_alWork)
				{
					if ((bool)htTemp["MAIN"] == false && htTemp["ACTION"].ToString() != "-")
					{
						sIndex = htTemp["INDEX"].ToString();

						if (((CheckBox)base.CALLAZA_p_Items["CALLAZA_OS" + sIndex + "A"].CALLAZA_p_SboCheckBox).Checked == true)
						{
							// Because && short-circuits, no further writes are attempted once bOK
							// is false.
							bOK = bOK && CALLAZA_m_WriteActivationToCompany(htTemp);
						}
						if (bOK == false)
						{
							break;
						}
					}
				}

				if (bOK == true)
				{
					base.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_Commit);

					base.CALLAZA_m_ModeOk();
				}
				else if (base.CALLAZA_p_SboCompany.InTransaction == true)
				{
					base.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
				}
			}
			catch (Exception err)
			{
				if (base.CALLAZA_p_SboCompany.InTransaction == true)
				{
					base.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
				}

				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(err.Message, 1, "", "", "");
			}
		}

		/// <summary>
		/// Clears the form's extra values and sets U_CALLAZA_SGACT to the entry's AKT on the record
		/// with the entry's PK. When the update succeeds, the segment's active flag, menu and
		/// events are changed to match. A segment marked SPECIFIC that is being deactivated also
		/// gets its former-state flag cleared.
		/// </summary>
		private bool CALLAZA_m_WriteActivationToCompany(Hashtable callaza_a_htTemp)
		{
			bool bReturn = false;

			try
			{
				base.CALLAZA_p_AdditiveValues.Clear();
				base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_SGACT", callaza_a_htTemp["TABLE"].ToString(), "U_CALLAZA_SGACT", callaza_a_htTemp["AKT"].ToString());

				CALLAZA_RecordResult clsRecordResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_a_htTemp["TABLE"].ToString(), callaza_a_htTemp["PK"].ToString(), null, base.CALLAZA_p_AdditiveValues);

				bReturn = (clsRecordResult.CALLAZA_p_IsError == false);

				if (bReturn)
				{
					CALLAZA.Base.AddOn.CALLAZA_AddOn cAddSegm = (CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_htTemp["CLASS"];
					cAddSegm.CALLAZA_p_AddOnActive = callaza_a_htTemp["AKT"].ToString() == "Y";
					if (callaza_a_htTemp["SPECIFIC"].ToString() == "Y" && callaza_a_htTemp["AKT"].ToString() == "N")
					{
						cAddSegm.CALLAZA_p_AddOnWasActive = cAddSegm.CALLAZA_p_AddOnActive;
					}
					cAddSegm.CALLAZA_m_RefreshMenu();

					// An activated segment gets its form created and its events registered, while
					// a deactivated one has the same event sets unregistered.
					if (cAddSegm.CALLAZA_p_AddOnActive == true)
					{
						cAddSegm.CALLAZA_m_CreateForm("CALLAZA_SAPFORM", this);
						cAddSegm.CALLAZA_m_RegistryEvents(cAddSegm.CALLAZA_p_RegisteredAppEvent, cAddSegm.CALLAZA_p_RegisteredMenuEvent, cAddSegm.CALLAZA_p_RegisteredItemEvent, cAddSegm.CALLAZA_p_RegisteredFormDataEvent, cAddSegm.CALLAZA_p_RegisteredRightClickEvent);
					}
					else
					{
						cAddSegm.CALLAZA_m_UnRegistryEvents(cAddSegm.CALLAZA_p_RegisteredAppEvent, cAddSegm.CALLAZA_p_RegisteredMenuEvent, cAddSegm.CALLAZA_p_RegisteredItemEvent, cAddSegm.CALLAZA_p_RegisteredFormDataEvent, cAddSegm.CALLAZA_p_RegisteredRightClickEvent);
					}
				}
				else
				{
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
				}
			}
			catch (Exception err)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(err.Message, 1, "", "", "");
			}

			return bReturn;
		}

		/// <summary>
		/// Marks the module form as active, clears the previous selection and cancel flags, and
		/// hands the chosen entry to the module form. The row digit equals the list position
		/// because segments were appended after the main add-on. For example, "3" selects the third
		/// segment.
		/// </summary>
		private void CALLAZA_m_ModulActivator(string callaza_a_sIndex)
		{
			try
			{
				callaza_i_bActivatedDBGENERXM = true;
				callaza_i_bSelectedDBGENERXM = false;
				callaza_i_bCanceledDBGENERXM = false;

				callaza_i_htParamsDBGENERXM = (Hashtable)callaza_i_alWork[CALLAZA_m_ParseInt(callaza_a_sIndex)];

				this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_DBGENERXM", this, true);
			}
			catch (Exception err)
			{
				throw err;
			}
		}

		/// <summary>
		/// Writes modules for every segment entry whose MODULES list is not null, inside one
		/// transaction. It stops at the first failure and rolls back, or commits and returns to OK
		/// mode.
		/// </summary>
		private void CALLAZA_m_DBModulActivator()
		{
			try
			{
				bool bOK = true;

				base.CALLAZA_p_SboCompany.StartTransaction();

				foreach (Hashtable htTemp in callaza_i_alWork)
				{
					if ((bool)htTemp["MAIN"] == false && htTemp["MODULES"] != null)
					{
						bOK = bOK && CALLAZA_m_ModulActivationToCompany(htTemp);
						if (bOK == false)
						{
							break;
						}
					}
				}

				if (bOK == true)
				{
					base.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_Commit);

					base.CALLAZA_m_ModeOk();
				}
				else if (base.CALLAZA_p_SboCompany.InTransaction == true)
				{
					base.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
				}
			}
			catch (Exception err)
			{
				if (base.CALLAZA_p_SboCompany.InTransaction == true)
				{
					base.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
				}

				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(err.Message, 1, "", "", "");
			}
		}

		/// <summary>
		/// Each MODULES string is split on ';' into menu code, menu text and active flag, and the
		/// three parts are passed on. For example, "M1;Text;Y" gives "M1", "Text" and "Y". Fewer
		/// than three parts throw, and the error is shown with a false result.
		/// </summary>
		private bool CALLAZA_m_ModulActivationToCompany(Hashtable callaza_a_htTemp)
		{
			bool bReturn = false;

			try
			{
				CALLAZA.Base.AddOn.CALLAZA_AddOn cAddSegm = (CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_htTemp["CLASS"];
				ArrayList alPom = new ArrayList();
				ArrayList alParModuls = (ArrayList)callaza_a_htTemp["MODULES"];
				string[] arrParams;
				string sMenuCode;
				string sMenuItemText;
				string sActive;
				foreach (string sItem in alParModuls)
				{
					arrParams = sItem.Split(';');
					sMenuCode = arrParams[0];
					sMenuItemText = arrParams[1];
					sActive = arrParams[2];

					alPom.Clear();
					alPom.Add(sMenuCode);
					alPom.Add(sMenuItemText);
					alPom.Add(sActive);

					cAddSegm.CALLAZA_p_Bussiness.CALLAZA_m_ActiveModuls(alPom);
				}

				bReturn = true;
				// The menu is refreshed once, after all module strings have been written.
				cAddSegm.CALLAZA_m_RefreshMenu();
			}
			catch (Exception err)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(err.Message, 1, "", "", "");
			}

			return bReturn;
		}

		/// <summary>
		/// Adds a version record when the entry has no record yet or its file version differs from
		/// the installed one, and otherwise returns true without writing. On success it marks the
		/// add-on as fully tested and up to date, sets its activity, refreshes the menu and deletes
		/// user forms. Exceptions are swallowed and return false.
		/// </summary>
		private bool CALLAZA_m_WriteResultToCompany(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp)
		{
			bool bReturn = false;

			CALLAZA_Record clsRecord = null;

			try
			{
				if (callaza_a_htTemp["PK"].ToString() == "" || callaza_a_htTemp["AVER"].ToString() != callaza_a_htTemp["AVEREX"].ToString())
				{
					CALLAZA_RecordResult clsRecordResult = null;
					string sVersionTableNewPrimaryKey = "";

					// Rows moved from the older version table are copied first, each with a new
					// key and the active flag "Y", so their history ends up in the segment table
					// ahead of the new record.
					if (callaza_a_htTemp["VER2007"] != null)
					{
						DataTable dtbOK = (DataTable)callaza_a_htTemp["VER2007"];
						foreach (DataRow dtrOK in dtbOK.Rows)
						{
							clsRecord = new CALLAZA_Record(base.CALLAZA_p_SboCompany, callaza_a_htTemp["TABLE"].ToString());

							sVersionTableNewPrimaryKey = this.CALLAZA_m_GetVersionTableNewPrimaryKey(callaza_a_htTemp["TABLE"].ToString());
							this.CALLAZA_m_SetVersionTablePrimaryKey(callaza_a_htTemp["TABLE"].ToString(), sVersionTableNewPrimaryKey, clsRecord);
							// Code and Name are the new key padded with zeros to eight characters.
							// For example, key "8" becomes "00000008".
							clsRecord.CALLAZA_p_Code = this.CALLAZA_m_DoplnNaPocetZnakov(sVersionTableNewPrimaryKey, 8);
							clsRecord.CALLAZA_p_Name = clsRecord.CALLAZA_p_Code;

							clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_SGCODE", callaza_a_clsAddSegm.CALLAZA_p_AddOnCode);
							clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_SGACT", "Y");
							clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VSG", dtrOK["ad"].ToString());
							clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VDB", dtrOK["db"].ToString());
							clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VSP", dtrOK["sp"].ToString());
							clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VOB", dtrOK["ob"].ToString());
							clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VCL", dtrOK["cl"].ToString());
							clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_CLC", dtrOK["clc"].ToString());
							clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_DTIN", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSqlSeparated(dtrOK["dt"].ToString()));
							clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_ACODE", "");
							clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_AVER", dtrOK["ad"].ToString());

							clsRecordResult = clsRecord.CALLAZA_m_Add();
						}
					}

					clsRecord = new CALLAZA_Record(base.CALLAZA_p_SboCompany, callaza_a_htTemp["TABLE"].ToString());

					sVersionTableNewPrimaryKey = this.CALLAZA_m_GetVersionTableNewPrimaryKey(callaza_a_htTemp["TABLE"].ToString());
					this.CALLAZA_m_SetVersionTablePrimaryKey(callaza_a_htTemp["TABLE"].ToString(), sVersionTableNewPrimaryKey, clsRecord);
					clsRecord.CALLAZA_p_Code = this.CALLAZA_m_DoplnNaPocetZnakov(sVersionTableNewPrimaryKey, 8);
					clsRecord.CALLAZA_p_Name = clsRecord.CALLAZA_p_Code;

					if ((bool)callaza_a_htTemp["MAIN"] == true)
					{
						// For the main add-on the new key is stored back in PK, so later writes in
						// this session see that a record exists.
						callaza_a_htTemp["PK"] = sVersionTableNewPrimaryKey;

						clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_ACODE", callaza_a_htTemp["ACOD"].ToString());
						clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VAD", callaza_a_htTemp["AVER"].ToString());
						clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VDB", callaza_a_htTemp["COMPANY_FV"].ToString());
						clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VSP", callaza_a_htTemp["SP_FV"].ToString());
						clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VOB", callaza_a_htTemp["OB_FV"].ToString());
						clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VCL", callaza_a_htTemp["CL_FV"].ToString());
						clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_CLC", CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq);
						clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_DTIN", CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL("-"));
					}
					else
					{
						// A segment record also stores the main add-on's code and version next to
						// the segment's own versions and activation.
						clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_SGCODE", callaza_a_htTemp["ACOD"].ToString());
						clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_SGACT", callaza_a_htTemp["AKT"].ToString());
						clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VSG", callaza_a_htTemp["AVER"].ToString());
						clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VDB", callaza_a_htTemp["COMPANY_FV"].ToString());
						clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VSP", callaza_a_htTemp["SP_FV"].ToString());
						clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VOB", callaza_a_htTemp["OB_FV"].ToString());
						clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VCL", callaza_a_htTemp["CL_FV"].ToString());
						clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_CLC", CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq);
						clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_DTIN", CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL("-"));
						clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_ACODE", callaza_i_clsAddOn.CALLAZA_p_AddOnCode);
						clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_AVER", callaza_i_clsAddOn.CALLAZA_p_AddOnVersion);
					}

					clsRecordResult = clsRecord.CALLAZA_m_Add();

					if (clsRecordResult.CALLAZA_p_IsError == false)
					{
						bReturn = true;

						callaza_a_htTemp["OK"] = true;

						callaza_a_clsAddSegm.CALLAZA_p_CompanyTestOK = true;
						callaza_a_clsAddSegm.CALLAZA_p_CompanySPTestOK = true;
						callaza_a_clsAddSegm.CALLAZA_p_CompanyOBTestOK = true;
						callaza_a_clsAddSegm.CALLAZA_p_CompanyCLTestOK = true;
						callaza_a_clsAddSegm.CALLAZA_p_AddonVersionChanged = false;
						callaza_a_clsAddSegm.CALLAZA_p_AddOnAllOK = true;

						if ((bool)callaza_a_htTemp["MAIN"] == true)
						{
							callaza_a_clsAddSegm.CALLAZA_p_AddOnActive = true;
						}
						else
						{
							callaza_a_clsAddSegm.CALLAZA_p_AddOnActive = callaza_a_htTemp["AKT"].ToString() == "Y";
						}
						callaza_a_clsAddSegm.CALLAZA_m_RefreshMenu();

						callaza_a_clsAddSegm.CALLAZA_m_DeleteUserForms();
					}
				}
				else
				{
					bReturn = true;
				}
			}
			catch
			{
			}
			finally
			{
				if (clsRecord != null)
				{
					clsRecord.Dispose();
				}
			}

			return bReturn;
		}

		/// <summary>
		/// The key field is "U_CALLAZA_" plus the part of the table name after the last "_", minus
		/// its first two characters. For example, "AB_CDEF" gives "U_CALLAZA_EF". The next key is
		/// that field's MAX plus one, and "0" is returned when the query yields no rows.
		/// </summary>
		private string CALLAZA_m_GetVersionTableNewPrimaryKey(string callaza_a_sUserTableName)
		{
			int iReturn = 0;

			CALLAZA_DataSupply clsDataSupply = null;

			try
			{
				int iIndex = callaza_a_sUserTableName.LastIndexOf("_");
				string sPKFieldName = "U_CALLAZA_" + callaza_a_sUserTableName.Substring(iIndex + 1 + 2);
				string sSQL = "SELECT MAX(\"" + sPKFieldName.Replace("\"", "\"\"") + "\") FROM \"@" + callaza_a_sUserTableName.Replace("\"", "\"\"") + "\"";
				clsDataSupply = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(sSQL);

				if (clsDataSupply.CALLAZA_p_Rows.Count > 0)
				{
					iReturn = CALLAZA_m_ParseInt(clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value);
					iReturn++;
				}
			}
			catch (Exception err)
			{
				throw err;
			}
			finally
			{
				if (clsDataSupply != null)
				{
					clsDataSupply.Dispose();
				}
			}

			return iReturn.ToString();
		}

		/// <summary>
		/// Uses the same field-name derivation as CALLAZA_m_GetVersionTableNewPrimaryKey, so the
		/// two must stay identical for the stored key to land in the field that MAX reads.
		/// </summary>
		private void CALLAZA_m_SetVersionTablePrimaryKey(string callaza_a_sUserTableName, string callaza_a_sValuePrimaryKey, CALLAZA_Record callaza_a_clsRecord)
		{
			try
			{
				int iIndex = callaza_a_sUserTableName.LastIndexOf("_");
				string sPKFieldName = "U_CALLAZA_" + callaza_a_sUserTableName.Substring(iIndex + 1 + 2);
				callaza_a_clsRecord.CALLAZA_m_SetUserFieldAndValue(sPKFieldName, callaza_a_sValuePrimaryKey);
			}
			catch (Exception err)
			{
				throw err;
			}
		}

		/// <summary>
		/// Raised by the structure, procedure and object helpers while their step runs. It copies
		/// the helper's maximum and current values into the progress bar and redraws it.
		/// </summary>
		private void CALLAZA_m_OnInsertingDB(object sender, CALLAZA.Base.DBGenerSql.CALLAZA_InsertingEventArgs callaza_EventArgs)
		{
			try
			{
				callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
				callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
				callaza_i_clsProgressBar.CALLAZA_m_Refresh();
			}
			catch (Exception err)
			{
				throw err;
			}
			finally
			{
				callaza_EventArgs = null;
				sender = null;
				GC.Collect();
			}
		}

		/// <summary>
		/// Same as the structure handler, but driven by the code-list delete step's progress
		/// values.
		/// </summary>
		private void CALLAZA_m_OnDeletingCL(object sender, CALLAZA_DeletingEventArgs callaza_EventArgs)
		{
			try
			{
				callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_DeletingProgressMaxValue;
				callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_DeletingProgressCurrentValue;
				callaza_i_clsProgressBar.CALLAZA_m_Refresh();
			}
			catch (Exception err)
			{
				throw err;
			}
			finally
			{
				callaza_EventArgs = null;
				sender = null;
				GC.Collect();
			}
		}

		/// <summary>
		/// Driven by the code-list insert step. Because the increment is shared, the bar continues
		/// from where the delete step left it.
		/// </summary>
		private void CALLAZA_m_OnInsertingCL(object sender, CALLAZA.Base.CodeListSql.CALLAZA_InsertingEventArgs callaza_EventArgs)
		{
			try
			{
				callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
				callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
				callaza_i_clsProgressBar.CALLAZA_m_Refresh();
			}
			catch (Exception err)
			{
				throw err;
			}
			finally
			{
				callaza_EventArgs = null;
				sender = null;
				GC.Collect();
			}
		}

		/// <summary>
		/// Driven by the UDF combo processing within the code-list fill step.
		/// </summary>
		private void CALLAZA_m_OnInsertingUDF(object sender, CALLAZA.Base.UdfProcessor.CALLAZA_InsertingEventArgs callaza_EventArgs)
		{
			try
			{
				callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
				callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
				callaza_i_clsProgressBar.CALLAZA_m_Refresh();
			}
			catch (Exception err)
			{
				throw err;
			}
			finally
			{
				callaza_EventArgs = null;
				sender = null;
				GC.Collect();
			}
		}

		private void CALLAZA_m_ProgressMessage(string callaza_a_sMessage)
		{
			// Overwrites the status line. The status field is assigned only in
			// CALLAZA_m_InitItems, so that method must have run first.
			callaza_DBGENER_sboEPS.String = callaza_a_sMessage;
		}

		/// <summary>
		/// Formats the company's last error as "ErrorCode: &lt;code&gt;; Description:
		/// &lt;text&gt;".
		/// </summary>
		private string CALLAZA_m_CompanyGetLastErrorMessage()
		{
			string sReturn = "";

			int iLastErrCode;
			string sLastErrMsg;
			base.CALLAZA_p_SboCompany.GetLastError(out iLastErrCode, out sLastErrMsg);
			sReturn = "ErrorCode: " + iLastErrCode.ToString() + "; Description: " + sLastErrMsg;

			return sReturn;
		}

		/// <summary>
		/// Integer overload that converts the value to text and pads it with the same rule.
		/// </summary>
		private string CALLAZA_m_DoplnNaPocetZnakov(int callaza_a_iInputValue, int callaza_a_iPocetZnakov)
		{
			string sReturn = "";

			sReturn = this.CALLAZA_m_DoplnNaPocetZnakov(callaza_a_iInputValue.ToString(), callaza_a_iPocetZnakov);

			return sReturn;
		}

		/// <summary>
		/// Prepends zeros until the trimmed length reaches the requested width. For example, "42"
		/// with width 8 gives "00000042". Input that is already as long or longer is returned
		/// unchanged, so "123456789" stays nine characters.
		/// </summary>
		private string CALLAZA_m_DoplnNaPocetZnakov(string callaza_a_sInputString, int callaza_a_iPocetZnakov)
		{
			string sReturn = "";

			try
			{
				int iDlzkaVstupnejHodnoty = callaza_a_sInputString.Trim().Length;
				int iDorovnajDoPlus = callaza_a_iPocetZnakov - iDlzkaVstupnejHodnoty;
				string sDoplnenie = "";

				if (iDorovnajDoPlus > 0)
				{
					for (int i = 1; i <= iDorovnajDoPlus; i++)
					{
						sDoplnenie = sDoplnenie + "0";
					}

					sReturn = sDoplnenie + callaza_a_sInputString;
				}
				else
				{
					sReturn = callaza_a_sInputString;
				}
			}
			catch (Exception err)
			{
				throw err;
			}

			return sReturn;
		}

		/// <summary>
		/// With true, builds a new file name from the reports directory, "DBGENERX", the current
		/// date and time, and ".log", then writes a header describing the add-on and the company
		/// connection. With false, reopens the stored name for appending. On failure it shows the
		/// path, clears the name and writer, and returns false.
		/// </summary>
		private bool CALLAZA_m_CreateLog(bool callaza_a_bCreate)
		{
			bool bReturn = false;

			try
			{
				if (callaza_a_bCreate == true)
				{
					callaza_i_sLogFile = callaza_i_clsAddOn.CALLAZA_p_ReportsDirectoryPath;
					callaza_i_sLogFile += "DBGENERX";
					callaza_i_sLogFile = callaza_i_sLogFile + "_" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
					callaza_i_sLogFile = callaza_i_sLogFile + "_" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentTimeForSQL();
					callaza_i_sLogFile += ".log";

					callaza_i_swLog = new StreamWriter(callaza_i_sLogFile, false, System.Text.Encoding.UTF8);
					callaza_i_swLog.WriteLine("This Log File        = " + callaza_i_sLogFile);
					callaza_i_swLog.WriteLine("Add-on Name          = " + callaza_i_clsAddOn.CALLAZA_p_AddOnName);
					callaza_i_swLog.WriteLine("Localization         = " + CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq);
					callaza_i_swLog.WriteLine("Company Name         = " + base.CALLAZA_p_SboCompany.CompanyName);
					callaza_i_swLog.WriteLine("Server Type          = " + base.CALLAZA_p_SboCompany.DbServerType.ToString());
					callaza_i_swLog.WriteLine("Server Name          = " + base.CALLAZA_p_SboCompany.Server);
					callaza_i_swLog.WriteLine("User DB              = " + base.CALLAZA_p_SboCompany.DbUserName);
					callaza_i_swLog.WriteLine("UseTrusted           = " + base.CALLAZA_p_SboCompany.UseTrusted.ToString());
					callaza_i_swLog.WriteLine("Database             = " + base.CALLAZA_p_SboCompany.CompanyDB);
					callaza_i_swLog.WriteLine("Company Version      = " + base.CALLAZA_p_SboCompany.Version.ToString());
					callaza_i_swLog.WriteLine("User SAP             = " + base.CALLAZA_p_SboCompany.UserName);
				}
				else
				{
					callaza_i_swLog = new StreamWriter(callaza_i_sLogFile, true, System.Text.Encoding.UTF8);
				}

				callaza_i_swLog.Flush();
				bReturn = true;
			}
			catch (Exception err)
			{
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateLog_01");
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + callaza_i_sLogFile + "\r\n" + err.Message, 1, "", "", "");

				callaza_i_sLogFile = "";
				callaza_i_swLog = null;
			}

			return bReturn;
		}

		/// <summary>
		/// Flushes and closes the writer and clears the stored name, so the next run creates a new
		/// file instead of appending. If closing fails, the writer is dropped but the name is kept.
		/// </summary>
		private void CALLAZA_m_CloseLog()
		{
			try
			{
				if (callaza_i_swLog != null)
				{
					callaza_i_swLog.Flush();
					callaza_i_swLog.Close();
					callaza_i_swLog.Dispose();
					callaza_i_swLog = null;
					callaza_i_sLogFile = "";
				}
			}
			catch (Exception err)
			{
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sFormName, "CALLAZA_m_CloseLog_01");
				base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + err.Message, 1, "", "", "");

				callaza_i_swLog = null;
			}
		}

		/// <summary>
		/// Same pattern as the batch step, using a procedure ending in "_DefaultSetup", with "X"
		/// added for the main add-on. A segment passes its prefix, then its code or add-on prefix
		/// by the same TablePrefix rule, then the global table prefix. The error step is shown
		/// without the "Step=" label, and no batch execution follows.
		/// </summary>
		private bool CALLAZA_m_DefaultSetup(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp)
		{
			bool bReturn = false;
			string sSPName = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_a_htTemp["ACOD"].ToString() + "_DefaultSetup";
			if ((bool)callaza_a_htTemp["MAIN"] == true)
			{
				sSPName = sSPName + "X";
			}

			try
			{
				if (this.CALLAZA_m_VerifySP(sSPName))
				{
					CALLAZA_UpgradeLog.CALLAZA_m_StartLog(callaza_i_swLog, callaza_a_clsAddSegm, callaza_a_htTemp, "DEFAULT SETUP");

					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DefaultSetup_01");
					CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent + callaza_i_sErrMsg);

					CALLAZA_StoredProc clsStoredProc = new CALLAZA_StoredProc((CALLAZA_AddOn)CALLAZA_p_AddOn, base.CALLAZA_p_SboCompany);
					CALLAZA_ResultSP clsResultSP = null;
					ArrayList alParam = new ArrayList();
					if ((bool)callaza_a_htTemp["MAIN"] == true)
					{
						alParam.Add(callaza_a_clsAddSegm.CALLAZA_p_PrefixNamespace);
						alParam.Add(callaza_a_clsAddSegm.CALLAZA_p_AddOnCode);
						alParam.Add(callaza_a_clsAddSegm.CALLAZA_p_GlobalTablePrefix);
					}
					else
					{
						alParam.Add(callaza_a_clsAddSegm.CALLAZA_p_PrefixNamespace2 != "" ? callaza_a_clsAddSegm.CALLAZA_p_PrefixNamespace2 : callaza_a_clsAddSegm.CALLAZA_p_PrefixNamespace);
						alParam.Add(callaza_a_clsAddSegm.CALLAZA_p_TablePrefix == 2 ? callaza_a_clsAddSegm.CALLAZA_p_AddOnCode : callaza_a_clsAddSegm.CALLAZA_p_AddOnPrefix);
						alParam.Add(callaza_a_clsAddSegm.CALLAZA_p_GlobalTablePrefix);
					}

					clsResultSP = clsStoredProc.CALLAZA_m_RunSP(sSPName, alParam);
					if (clsResultSP.CALLAZA_p_IsError == false)
					{
						CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, (CALLAZA_AddOn)callaza_i_clsAddOn, callaza_i_iProcessMessageWidth, sSPName + callaza_i_sDistance + callaza_i_sGenOK, callaza_i_sDistance);
						bReturn = true;
					}
					else
					{
						bReturn = false;

						string sStep = "";
						if (clsResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
						{
							if (clsResultSP.CALLAZA_p_ResultTable.Columns.Contains("CALLAZA_LogErrCode") == true)
							{
								sStep = clsResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrCode"].ToString();
							}
							if (sStep != "")
							{
								sStep = sStep + "\r\n";
							}
						}

						CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, (CALLAZA_AddOn)callaza_i_clsAddOn, callaza_i_iProcessMessageWidth, sSPName + callaza_i_sDistance + callaza_i_sGenChyba, callaza_i_sDistance);
						CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, (CALLAZA_AddOn)callaza_i_clsAddOn, sStep + clsResultSP.CALLAZA_p_ErrorDescription);
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sStep + clsResultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
					}
				}
				else
				{
					bReturn = true;
				}
			}
			catch (Exception err)
			{
				bReturn = false;

				CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, (CALLAZA_AddOn)callaza_i_clsAddOn, err.Message);
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(err.Message, 1, "", "", "");
			}

			return bReturn;
		}

		/// <summary>
		/// Runs only for segments that have modules, and otherwise returns true without logging.
		/// Each sub-module key "form;table" is paired with the module entry for that form and with
		/// the sub-module value. The third part of each of those two is taken as menu code and menu
		/// text, and all four values are passed to the business object.
		/// </summary>
		private bool CALLAZA_m_SetModuls(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp)
		{
			bool bReturn = true;

			try
			{
				if ((bool)callaza_a_htTemp["MAIN"] == false && callaza_a_clsAddSegm.CALLAZA_p_Moduls.Count > 0)
				{
					CALLAZA_UpgradeLog.CALLAZA_m_StartLog(callaza_i_swLog, callaza_a_clsAddSegm, callaza_a_htTemp, "SET MODULS");

					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SetModuls_01");
					CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent + callaza_i_sErrMsg);

					// The result is set false before the loop, so an exception midway returns
					// false. Success is recorded only after every sub-module has been written.
					bReturn = false;

					ArrayList alPom = new ArrayList();
					string[] aFormCodeByTable;
					string[] aMenuCodeByForm;
					string[] aMenuItemTextByMenu;
					foreach (DictionaryEntry item in callaza_a_clsAddSegm.CALLAZA_p_SubModuls)
					{
						aFormCodeByTable = item.Key.ToString().Split(';');
						aMenuCodeByForm = callaza_a_clsAddSegm.CALLAZA_p_Moduls[aFormCodeByTable[0]].ToString().Split(';');
						aMenuItemTextByMenu = item.Value.ToString().Split(';');

						alPom.Clear();
						alPom.Add(aFormCodeByTable[0]);		// Modulova obrazovka
						alPom.Add(aFormCodeByTable[1]);		// Tabulka
						alPom.Add(aMenuCodeByForm[2]);		// Kod menuB1
						alPom.Add(aMenuItemTextByMenu[2]);	// Nazov MENU v B1
						callaza_a_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_m_SetModuls(alPom);
					}

					CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, (CALLAZA_AddOn)callaza_i_clsAddOn, callaza_i_iProcessMessageWidth, "SetModuls" + callaza_i_sDistance + callaza_i_sGenOK, callaza_i_sDistance);
					bReturn = true;
				}
			}
			catch (Exception err)
			{
				bReturn = false;

				CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, (CALLAZA_AddOn)callaza_i_clsAddOn, err.Message);
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(err.Message, 1, "", "", "");
			}

			return bReturn;
		}

		/// <summary>
		/// Runs only for segments with report entries when the main add-on's
		/// CALLAZA_p_Functionality88 is set. Each value is split on ';' into five parameters placed
		/// after the key. Every entry is processed even after a failure, and the combined result is
		/// returned.
		/// </summary>
		private bool CALLAZA_m_SetRpts(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp)
		{
			bool bReturn = true;

			try
			{
				if ((bool)callaza_a_htTemp["MAIN"] == false && callaza_a_clsAddSegm.CALLAZA_p_Rpts.Count > 0 && CALLAZA_p_MainAddOn.CALLAZA_p_Functionality88 == true)
				{
					CALLAZA_UpgradeLog.CALLAZA_m_StartLog(callaza_i_swLog, callaza_a_clsAddSegm, callaza_a_htTemp, "SET RPTS");

					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SetRpts_01");
					CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent + callaza_i_sErrMsg);

					bReturn = false;

					ArrayList alPom = new ArrayList();
					ArrayList alMessagesPom = new ArrayList();
					string sObjCode = "", sMessageLine;
					string[] aPar;
					bool bOK = true, bTemp;
					foreach (DictionaryEntry item in callaza_a_clsAddSegm.CALLAZA_p_Rpts)
					{
						sObjCode = item.Key.ToString();
						aPar = item.Value.ToString().Split(';');

						alPom.Clear();
						alPom.Add(sObjCode);
						alPom.Add(aPar[0]);
						alPom.Add(aPar[1]);
						alPom.Add(aPar[2]);
						alPom.Add(aPar[3]);
						alPom.Add(aPar[4]);

						bTemp = callaza_a_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_m_SetRpts(alPom, out alMessagesPom);

						bOK = bOK && bTemp;

						// Each message marked "...T" is logged as a success and any other as an
						// error, with the marker removed in both cases.
						foreach (string sMessage in alMessagesPom)
						{
							if (sMessage.IndexOf("...T") > -1)
							{
								sMessageLine = sMessage.Replace("...T", "");
								CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, (CALLAZA_AddOn)callaza_i_clsAddOn, callaza_i_iProcessMessageWidth, sMessageLine + callaza_i_sDistance + callaza_i_sGenOK, callaza_i_sDistance);
							}
							else
							{
								sMessageLine = sMessage.Replace("...F", "");
								CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, (CALLAZA_AddOn)callaza_i_clsAddOn, callaza_i_iProcessMessageWidth, sMessageLine + callaza_i_sDistance + callaza_i_sGenChyba, callaza_i_sDistance);
							}
						}
					}

					bReturn = bOK;
				}
			}
			catch (Exception err)
			{
				bReturn = false;

				CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, (CALLAZA_AddOn)callaza_i_clsAddOn, err.Message);
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(err.Message, 1, "", "", "");
			}

			return bReturn;
		}

		/// <summary>
		/// Same as the report step, but it requires the segment's report-menu flag and at least one
		/// menu entry. Each value is split on '|' into seven parameters, so a value with fewer
		/// parts throws and the step returns false.
		/// </summary>
		private bool CALLAZA_m_SetRptSAPMenus(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp)
		{
			bool bReturn = true;

			try
			{
				if ((bool)callaza_a_htTemp["MAIN"] == false && callaza_a_clsAddSegm.CALLAZA_p_RptSAPMenu == true && callaza_a_clsAddSegm.CALLAZA_p_RptSAPMenus.Count > 0)
				{
					CALLAZA_UpgradeLog.CALLAZA_m_StartLog(callaza_i_swLog, callaza_a_clsAddSegm, callaza_a_htTemp, "SET RPTSAPMENUS");

					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SetRptSAPMenus_01");
					CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent + callaza_i_sErrMsg);

					bReturn = false;

					ArrayList alPom = new ArrayList();
					ArrayList alMessagesPom = new ArrayList();
					string sObjCode = "", sMessageLine;
					string[] aPar;
					bool bOK = true, bTemp;
					foreach (DictionaryEntry item in callaza_a_clsAddSegm.CALLAZA_p_RptSAPMenus)
					{
						sObjCode = item.Key.ToString();
						aPar = item.Value.ToString().Split('|');

						alPom.Clear();
						alPom.Add(sObjCode);
						alPom.Add(aPar[0]);
						alPom.Add(aPar[1]);
						alPom.Add(aPar[2]);
						alPom.Add(aPar[3]);
						alPom.Add(aPar[4]);
						alPom.Add(aPar[5]);
						alPom.Add(aPar[6]);

						bTemp = callaza_a_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_m_SetRptSAPMenus(alPom, out alMessagesPom);

						bOK = bOK && bTemp;

						foreach (string sMessage in alMessagesPom)
						{
							if (sMessage.IndexOf("...T") > -1)
							{
								sMessageLine = sMessage.Replace("...T", "");
								CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, (CALLAZA_AddOn)callaza_i_clsAddOn, callaza_i_iProcessMessageWidth, sMessageLine + callaza_i_sDistance + callaza_i_sGenOK, callaza_i_sDistance);
							}
							else
							{
								sMessageLine = sMessage.Replace("...F", "");
								CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, (CALLAZA_AddOn)callaza_i_clsAddOn, callaza_i_iProcessMessageWidth, sMessageLine + callaza_i_sDistance + callaza_i_sGenChyba, callaza_i_sDistance);
							}
						}
					}

					bReturn = bOK;
				}
			}
			catch (Exception err)
			{
				bReturn = false;

				CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, (CALLAZA_AddOn)callaza_i_clsAddOn, err.Message);
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(err.Message, 1, "", "", "");
			}

			return bReturn;
		}

		#endregion
	}
}
