/*
 * Translates message keys into text for the current UI language, using XML message tables loaded
 * into DataSets. Initialization must run first. It stores the add-on and loads a base message set
 * embedded in the assembly, once per process. It then reads the add-on's own XSD and XML files and
 * registers the result under the add-on code in a shared table. A language code taken from the
 * client language picks which rows match. Four lookups walk the same parent, relation, child shape
 * for form, menu and business sections, returning the text, the key itself, or an empty string.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Collections;

using SAPbouiCOM;
using SAPbobsCOM;

using CALLAZA.Base.AddOn;

namespace CALLAZA.Base
{
	/// <summary>
	/// All state is static, so every caller in the process shares one language code, one add-on
	/// reference and one registry of message sets.
	/// </summary>
	public class CALLAZA_Lang
	{	
        #region "Properties"

		/// <summary>
		/// Set by initialization. Every message box below is shown through its application object,
		/// so nothing here can report a problem before initialization has run.
		/// </summary>
		private static CALLAZA_AddOn callaza_i_AddOn = null;

		/// <summary>
		/// Only SK, CZ or EN are ever assigned, which is why every message-box switch below lists
		/// just those three cases.
		/// </summary>
		private static string callaza_i_sLng = "SK";        //defalut language is slovak

		/// <summary>
		/// Manifest resource names are namespace-qualified, so this must match the embedded file's
		/// full resource name or no base set is loaded.
		/// </summary>
		private static string callaza_i_sBaseMessagesFileXML = "CALLAZA.Base.ValbeZaMessages.xml";
		/// <summary>
		/// Loaded on the first initialization and reused by later ones. It stays null when the
		/// resource is absent, and the base business lookup then returns keys unchanged.
		/// </summary>
		private static System.Data.DataSet callaza_i_dsBaseDataset = null;

		private static string callaza_i_sMessagesFileXML = "";
		private static string callaza_i_sMessagesFileXSD = "";
		/// <summary>
		/// Recreated on every initialization. The set already registered for an add-on code is a
		/// separate object and is not replaced by this one.
		/// </summary>
		private static System.Data.DataSet callaza_i_dsDataSet = null;

		//messages resource stored in file .xml
		private static bool callaza_i_bIsLoaded = false;
		/// <summary>
		/// Maps add-on code to its DataSet. The first set registered for a code is kept. Codes
		/// never registered make the add-on lookups return the key as given.
		/// </summary>
		private static	Hashtable callaza_i_htMainModuleDatasets = new Hashtable();
		
		public static string CALLAZA_p_MessagesLng
		{
			get
			{
				return callaza_i_sLng;
			}
		}

		/// <summary>
		/// Requires initialization to have run, since it reads the client language through the
		/// stored add-on. Any language other than Slovak or Czech maps to EN.
		/// </summary>
		public static void CALLAZA_m_SetLanguageSpec()
		{
			#region "Variables"
			#endregion

			switch(callaza_i_AddOn.CALLAZA_p_SboApplication.Language)
			{
				case SAPbouiCOM.BoLanguages.ln_Slovak_Sk:
				{
					callaza_i_sLng = "SK";
					break;
				}
				case SAPbouiCOM.BoLanguages.ln_Czech_Cz:
				{
					callaza_i_sLng = "CZ";
					break;
				}
				default:
				{
					callaza_i_sLng = "EN";
					break;
				}
			}

			// Called only after the new code is stored.
			callaza_i_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ReadStandardMessages();
		}
		
		/// <summary>
		/// Prepares this class for one add-on and must precede the other methods. A missing XML
		/// file is not an error, and the add-on simply stays unregistered. A file that fails to
		/// read shows a message box in the current language instead of throwing, and again nothing
		/// is registered.
		/// </summary>
		public static void CALLAZA_m_Initialize(CALLAZA_AddOn callaza_a_AddOn)
        {
            #region "Variables"
            #endregion

            //current CALLAZA base myadd-on
            callaza_i_AddOn = callaza_a_AddOn;

            //set paths to resource
            callaza_i_sMessagesFileXML = callaza_i_AddOn.CALLAZA_p_MessagesFileXML;
            callaza_i_sMessagesFileXSD = callaza_i_AddOn.CALLAZA_p_MessagesFileXSD;

			//set default
			callaza_i_dsDataSet = new DataSet();
			// Cleared so that it reports only the outcome of this call.
			callaza_i_bIsLoaded = false;

			//read resource from assembly
			if(callaza_i_dsBaseDataset==null)
			{
				// This call sits outside the try below, so an exception from reading the embedded
				// resource escapes this method.
				callaza_i_dsBaseDataset = CALLAZA_m_GetBaseResourceDataset(callaza_i_sBaseMessagesFileXML);
			}
            
			//check exist resource xml file
			if( ! (System.IO.File.Exists(callaza_i_sMessagesFileXML)) )
			{
				// Leaves the add-on unregistered, so its lookups will hand back the message key
				// itself.
				return;
			}

			//read resource
			try
			{
				// The schema is read first so that the tables and named relations the lookups
				// depend on exist before the data is loaded into them.
				callaza_i_dsDataSet.ReadXmlSchema(callaza_i_sMessagesFileXSD);
				callaza_i_dsDataSet.ReadXml(callaza_i_sMessagesFileXML);
                
				//check duplicity
				if(!callaza_i_htMainModuleDatasets.ContainsKey(callaza_i_AddOn.CALLAZA_p_AddOnCode))
				{
					// Skipped when the code is already present, so re-initializing the same add-on
					// keeps the DataSet from its first successful load.
					callaza_i_htMainModuleDatasets.Add(callaza_i_AddOn.CALLAZA_p_AddOnCode,callaza_i_dsDataSet);
				}
				
				// Reached only when both the schema and the data were read without an exception.
				callaza_i_bIsLoaded = true;
            }
			catch(System.Exception callaza_a_err)
			{
				//incorect format of resource
				switch(callaza_i_sLng)
				{
					case "SK":
					{
						// The language is whatever was set before this call, which is SK until the
						// language is set from the client.
						callaza_i_AddOn.CALLAZA_p_SboApplication.MessageBox("Neplatný súbor " + callaza_i_sMessagesFileXML + " !",1,"","","");
						break;
					}
					case "CZ":
					{
						callaza_i_AddOn.CALLAZA_p_SboApplication.MessageBox("Neplatný soubor " + callaza_i_sMessagesFileXML + " !",1,"","","");
						break;
					}
					case "EN":
					{
						callaza_i_AddOn.CALLAZA_p_SboApplication.MessageBox("Invalid file " + callaza_i_sMessagesFileXML + " !",1,"","","");
						break;
					}
				}
			}
		}

		/// <summary>
		/// Returns null when the assembly has no resource of that name. Otherwise it returns the
		/// DataSet parsed from the resource.
		/// </summary>
		private static DataSet CALLAZA_m_GetBaseResourceDataset(string callaza_a_sResourceName)
		{
			#region "Variables"

			System.Data.DataSet callaza_l_ds = null;
			Stream callaza_l_streamMessagesFileXML = null;
			Assembly callaza_l_asmInformationsDatabasesWS = null;

			#endregion

			//main procedure
			try
			{
				callaza_l_asmInformationsDatabasesWS = Assembly.GetExecutingAssembly();

				// Yields null rather than throwing when no resource of that name exists, which the
				// null check below relies on.
				callaza_l_streamMessagesFileXML = callaza_l_asmInformationsDatabasesWS.GetManifestResourceStream(callaza_a_sResourceName);

				if(callaza_l_streamMessagesFileXML!=null)
				{
					callaza_l_ds = new DataSet();

					// Auto mode uses an inline schema if the document has one and otherwise infers
					// tables and nested relations from the elements.
					callaza_l_ds.ReadXml(callaza_l_streamMessagesFileXML,XmlReadMode.Auto);

					callaza_l_streamMessagesFileXML.Close();
				}
			}
			catch(System.Exception callaza_a_err)
			{
				// Passes the exception on to the caller. The finally block runs before it leaves.
				throw callaza_a_err;
			}
			finally
			{
				//clear safely
				callaza_l_asmInformationsDatabasesWS = null;
			}

			//function sucessful, return value
			return callaza_l_ds;
		}

		//return specific message for the form
		public static string CALLAZA_m_GetErrMsgForm(string callaza_a_sAddOnCode,string callaza_a_sForm,string callaza_a_sMsg)
		{
			#region "Variables"

			// Example: form F1, key M2, language CZ. The form row with uid F1 must exist and have
			// an fmessages child that itself has fmsg children. The text is then read from the
			// first fmsg row matching M2, F1 and CZ. If any stage finds nothing, a not-found box
			// is shown and an empty string is returned.
			string callaza_l_sRet = "";

			const string cs_form		= "form";
			const string cs_form_fmessages	= "form_fmessages";
			const string cs_fmessages_fmsg	= "fmessages_fmsg";
			const string cs_fmsg		= "fmsg";

			bool callaza_l_bFind = false;

			#endregion

			//find dataset to AddOn
			if(!callaza_i_htMainModuleDatasets.ContainsKey(callaza_a_sAddOnCode))
			{
				// An unregistered add-on gets its key back with no message box, unlike the
				// not-found path below.
				return callaza_a_sMsg;
			}

			//main procedure - use default xml resource
			try
			{
				System.Data.DataSet callaza_l_ds = (System.Data.DataSet)callaza_i_htMainModuleDatasets[callaza_a_sAddOnCode];

				// Only the first matching row is used. A missing table makes Tables return null,
				// and the resulting exception lands in the catch below.
				System.Data.DataRow[] callaza_l_dr_form = callaza_l_ds.Tables[cs_form].Select("uid='" + callaza_a_sForm + "'");
                
				//specific row
				if(callaza_l_dr_form.Length>0)
				{
					DataRow callaza_l_dr_form_find = callaza_l_dr_form[0];
		
					// The relation name must exist in the DataSet. An unknown name throws and is
					// reported as a file format error.
					System.Data.DataRow[] callaza_l_dr_form_fmessages = callaza_l_dr_form_find.GetChildRows(cs_form_fmessages);

					if(callaza_l_dr_form_fmessages.Length>0)
					{
						System.Data.DataRow callaza_l_dr_form_fmessages_find = callaza_l_dr_form_fmessages[0];

						// These child rows only gate the search. The text comes from the filtered
						// query over the whole fmsg table, not from these rows.
						System.Data.DataRow[] callaza_l_dr_fmessages_fmsg = callaza_l_dr_form_fmessages_find.GetChildRows(cs_fmessages_fmsg);

						if(callaza_l_dr_fmessages_fmsg.Length>0)
						{
							// Matches key, form uid and current language together, so a message
							// present only in another language counts as not found.
							System.Data.DataRow[] callaza_l_dr_fmsg = callaza_l_ds.Tables[cs_fmsg].Select("msguid='" + callaza_a_sMsg + "' AND formuid='" + callaza_a_sForm + "' AND lng='" + callaza_i_sLng + "'");
                
							//find message text
							if(callaza_l_dr_fmsg.Length>0)
							{
								System.Data.DataRow callaza_l_dr_fmsg_find = callaza_l_dr_fmsg[0];

								// ToString turns a DBNull text into an empty string, which looks
								// the same to the caller as a failed lookup.
								callaza_l_sRet = callaza_l_dr_fmsg_find["txt"].ToString();
							}
							else
							{
								callaza_l_bFind = true;
							}
						}
						else
						{
							callaza_l_bFind = true;
						}
					}
					else
					{
						callaza_l_bFind = true;
					}
				}
				else
				{
					callaza_l_bFind = true;
				}

				//not find
				if(callaza_l_bFind)
				{
					// Every failing stage sets the same flag, so this message does not say which
					// stage was missing.
					switch(callaza_i_sLng)
					{
						case "SK":
						{
							callaza_i_AddOn.CALLAZA_p_SboApplication.MessageBox("Správa: form/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " sa nenašla !",1,"","","");
							break;
						}
						case "CZ":
						{
							callaza_i_AddOn.CALLAZA_p_SboApplication.MessageBox("Zpráva: form/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " se nenašla !",1,"","","");
							break;
						}
						case "EN":
						{
							callaza_i_AddOn.CALLAZA_p_SboApplication.MessageBox("Message: form/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " not found !",1,"","","");
							break;
						}
					}
				}
			}
			catch
			{
				// Any exception during the walk, such as a missing table or relation, ends here.
				// The result stays empty.
				switch(callaza_i_sLng)
				{
					case "SK":
					{
						callaza_i_AddOn.CALLAZA_p_SboApplication.MessageBox("Nesprávny formát súboru správ",1,"","","");
						break;
					}
					case "CZ":
					{
						callaza_i_AddOn.CALLAZA_p_SboApplication.MessageBox("Nesprávný formát souboru zprav",1,"","","");
						break;
					}
					case "EN":
					{
						callaza_i_AddOn.CALLAZA_p_SboApplication.MessageBox("Messages file format invalid",1,"","","");
						break;
					}
				}
			}

            //function sucessful, return value
			return callaza_l_sRet;
		}

		/// <summary>
		/// Same walk as the form lookup, over the menu, mmessages and mmsg tables of the add-on's
		/// registered set. The uid argument is matched against menu rows and against formuid in
		/// mmsg.
		/// </summary>
		public static string CALLAZA_m_GetErrMsgMenu(string callaza_a_sAddOnCode,string callaza_a_sForm,string callaza_a_sMsg)
		{
			#region "Variables"

			string callaza_l_sRet = "";

			const string cs_menu		= "menu";
			const string cs_menu_mmessages	= "menu_mmessages";
			const string cs_mmessages_mmsg	= "mmessages_mmsg";
			const string cs_mmsg		= "mmsg";

			bool callaza_l_bFind = false;

			#endregion

			//find dataset to AddOn
			if(!callaza_i_htMainModuleDatasets.ContainsKey(callaza_a_sAddOnCode))
			{
				return callaza_a_sMsg;
			}

			//main procedure
			try
			{
				System.Data.DataSet callaza_l_ds = (System.Data.DataSet)callaza_i_htMainModuleDatasets[callaza_a_sAddOnCode];

				// Only the first menu row with this uid is used.
				System.Data.DataRow[] callaza_l_dr_form = callaza_l_ds.Tables[cs_menu].Select("uid='" + callaza_a_sForm + "'");
                
				//specific row
				if(callaza_l_dr_form.Length>0)
				{
					DataRow callaza_l_dr_form_find = callaza_l_dr_form[0];
		
					System.Data.DataRow[] callaza_l_dr_form_mmessages = callaza_l_dr_form_find.GetChildRows(cs_menu_mmessages);

					if(callaza_l_dr_form_mmessages.Length>0)
					{
						System.Data.DataRow callaza_l_dr_form_mmessages_find = callaza_l_dr_form_mmessages[0];

						System.Data.DataRow[] callaza_l_dr_mmessages_mmsg = callaza_l_dr_form_mmessages_find.GetChildRows(cs_mmessages_mmsg);

						if(callaza_l_dr_mmessages_mmsg.Length>0)
						{
							// Key, uid and current language must all match, or the not-found box
							// is shown.
							System.Data.DataRow[] callaza_l_dr_mmsg = callaza_l_ds.Tables[cs_mmsg].Select("msguid='" + callaza_a_sMsg + "' AND formuid='" + callaza_a_sForm + "' AND lng='" + callaza_i_sLng + "'");
                
							//find message text
							if(callaza_l_dr_mmsg.Length>0)
							{
								System.Data.DataRow callaza_l_dr_mmsg_find = callaza_l_dr_mmsg[0];

								callaza_l_sRet = callaza_l_dr_mmsg_find["txt"].ToString();
							}
							else
							{
								callaza_l_bFind = true;
							}
						}
						else
						{
							callaza_l_bFind = true;
						}
					}
					else
					{
						callaza_l_bFind = true;
					}
				}
				else
				{
					callaza_l_bFind = true;
				}

				//not find
				if(callaza_l_bFind)
				{
					switch(callaza_i_sLng)
					{
						case "SK":
						{
							callaza_i_AddOn.CALLAZA_p_SboApplication.MessageBox("Správa: menu/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " sa nenašla !",1,"","","");
							break;
						}
						case "CZ":
						{
							callaza_i_AddOn.CALLAZA_p_SboApplication.MessageBox("Zpráva: menu/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " se nenašla !",1,"","","");
							break;
						}
						case "EN":
						{
							callaza_i_AddOn.CALLAZA_p_SboApplication.MessageBox("Message: menu/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " not found !",1,"","","");
							break;
						}
					}
				}
			}
			catch
			{
				switch(callaza_i_sLng)
				{
					case "SK":
					{
						callaza_i_AddOn.CALLAZA_p_SboApplication.MessageBox("Nesprávny formát súboru správ",1,"","","");
						break;
					}
					case "CZ":
					{
						callaza_i_AddOn.CALLAZA_p_SboApplication.MessageBox("Nesprávný formát souboru zprav",1,"","","");
						break;
					}
					case "EN":
					{
						callaza_i_AddOn.CALLAZA_p_SboApplication.MessageBox("Messages file format invalid",1,"","","");
						break;
					}
				}
			}

            //function sucessful, return value
			return callaza_l_sRet;
		}

		/// <summary>
		/// Same walk as the form lookup, over the business, bmessages and bmsg tables of the
		/// add-on's registered set.
		/// </summary>
		public static string CALLAZA_m_GetErrMsgBusiness(string callaza_a_sAddOnCode,string callaza_a_sForm,string callaza_a_sMsg)
		{
			#region "Variables"

			string callaza_l_sRet = "";

			const string cs_business		= "business";
			const string cs_business_bmessages	= "business_bmessages";
			const string cs_bmessages_bmsg		= "bmessages_bmsg";
			const string cs_bmsg			= "bmsg";

			bool callaza_l_bFind = false;

			#endregion

			//find dataset to AddOn
			if(!callaza_i_htMainModuleDatasets.ContainsKey(callaza_a_sAddOnCode))
			{
				return callaza_a_sMsg;
			}

			//main procedure
			try
			{
				System.Data.DataSet callaza_l_ds = (System.Data.DataSet)callaza_i_htMainModuleDatasets[callaza_a_sAddOnCode];

				System.Data.DataRow[] callaza_l_dr_form = callaza_l_ds.Tables[cs_business].Select("uid='" + callaza_a_sForm + "'");
                
				//specific row
				if(callaza_l_dr_form.Length>0)
				{
					DataRow callaza_l_dr_form_find = callaza_l_dr_form[0];
		
					System.Data.DataRow[] callaza_l_dr_form_bmessages = callaza_l_dr_form_find.GetChildRows(cs_business_bmessages);

					if(callaza_l_dr_form_bmessages.Length>0)
					{
						System.Data.DataRow callaza_l_dr_form_bmessages_find = callaza_l_dr_form_bmessages[0];

						System.Data.DataRow[] callaza_l_dr_bmessages_bmsg = callaza_l_dr_form_bmessages_find.GetChildRows(cs_bmessages_bmsg);

						if(callaza_l_dr_bmessages_bmsg.Length>0)
						{
							// Key, uid and current language must all match one bmsg row.
							System.Data.DataRow[] callaza_l_dr_bmsg = callaza_l_ds.Tables[cs_bmsg].Select("msguid='" + callaza_a_sMsg + "' AND formuid='" + callaza_a_sForm + "' AND lng='" + callaza_i_sLng + "'");
                
							//find message text
							if(callaza_l_dr_bmsg.Length>0)
							{
								System.Data.DataRow callaza_l_dr_bmsg_find = callaza_l_dr_bmsg[0];

								callaza_l_sRet = callaza_l_dr_bmsg_find["txt"].ToString();
							}
							else
							{
								callaza_l_bFind = true;
							}
						}
						else
						{
							callaza_l_bFind = true;
						}
					}
					else
					{
						callaza_l_bFind = true;
					}
				}
				else
				{
					callaza_l_bFind = true;
				}

				//not find
				if(callaza_l_bFind)
				{
					switch(callaza_i_sLng)
					{
						case "SK":
						{
							callaza_i_AddOn.CALLAZA_p_SboApplication.MessageBox("Správa: business/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " sa nenašla !",1,"","","");
							break;
						}
						case "CZ":
						{
							callaza_i_AddOn.CALLAZA_p_SboApplication.MessageBox("Zpráva: business/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " se nenašla !",1,"","","");
							break;
						}
						case "EN":
						{
							callaza_i_AddOn.CALLAZA_p_SboApplication.MessageBox("Message: business/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " not found !",1,"","","");
							break;
						}
					}
				}
			}
			catch
			{
				switch(callaza_i_sLng)
				{
					case "SK":
					{
						callaza_i_AddOn.CALLAZA_p_SboApplication.MessageBox("Nesprávny formát súboru správ",1,"","","");
						break;
					}
					case "CZ":
					{
						callaza_i_AddOn.CALLAZA_p_SboApplication.MessageBox("Nesprávný formát souboru zprav",1,"","","");
						break;
					}
					case "EN":
					{
						callaza_i_AddOn.CALLAZA_p_SboApplication.MessageBox("Messages file format invalid",1,"","","");
						break;
					}
				}
			}

            //function sucessful, return value
			return callaza_l_sRet;
		}

		/// <summary>
		/// Searches the embedded base set instead of a registered one, so no add-on code is needed.
		/// Returns the key when that set was never loaded.
		/// </summary>
		public static string CALLAZA_m_GetErrMsgBaseBusiness(string callaza_a_sForm,string callaza_a_sMsg)
		{
			#region "Variables"

			string callaza_l_sRet = "";

			const string cs_business		= "business";
			const string cs_business_bmessages	= "business_bmessages";
			const string cs_bmessages_bmsg		= "bmessages_bmsg";
			const string cs_bmsg			= "bmsg";

			bool callaza_l_bFind = false;

			#endregion

			//is loaded dataset
			if(callaza_i_dsBaseDataset==null)
			{
				// Returned without a message box, as for an unregistered add-on.
				return callaza_a_sMsg;
			}

			//main procedure
			try
			{
				// A base resource without a business table makes this throw, which is reported as
				// a format error.
				System.Data.DataRow[] callaza_l_dr_form = callaza_i_dsBaseDataset.Tables[cs_business].Select("uid='" + callaza_a_sForm + "'");
                
				//specific row
				if(callaza_l_dr_form.Length>0)
				{
					DataRow callaza_l_dr_form_find = callaza_l_dr_form[0];
		
					System.Data.DataRow[] callaza_l_dr_form_bmessages = callaza_l_dr_form_find.GetChildRows(cs_business_bmessages);

					if(callaza_l_dr_form_bmessages.Length>0)
					{
						System.Data.DataRow callaza_l_dr_form_bmessages_find = callaza_l_dr_form_bmessages[0];

						System.Data.DataRow[] callaza_l_dr_bmessages_bmsg = callaza_l_dr_form_bmessages_find.GetChildRows(cs_bmessages_bmsg);

						if(callaza_l_dr_bmessages_bmsg.Length>0)
						{
							// The current language applies here too, so the base set needs a row
							// for each language that can be selected.
							System.Data.DataRow[] callaza_l_dr_bmsg = callaza_i_dsBaseDataset.Tables[cs_bmsg].Select("msguid='" + callaza_a_sMsg + "' AND formuid='" + callaza_a_sForm + "' AND lng='" + callaza_i_sLng + "'");
                
							//find message text
							if(callaza_l_dr_bmsg.Length>0)
							{
								System.Data.DataRow callaza_l_dr_bmsg_find = callaza_l_dr_bmsg[0];

								callaza_l_sRet = callaza_l_dr_bmsg_find["txt"].ToString();
							}
							else
							{
								callaza_l_bFind = true;
							}
						}
						else
						{
							callaza_l_bFind = true;
						}
					}
					else
					{
						callaza_l_bFind = true;
					}
				}
				else
				{
					callaza_l_bFind = true;
				}

				//not find
				if(callaza_l_bFind)
				{
					// Message boxes still go through the stored add-on, which initialization has
					// always set by the time the base set is non-null.
					switch(callaza_i_sLng)
					{
						case "SK":
						{
							callaza_i_AddOn.CALLAZA_p_SboApplication.MessageBox("Správa: business/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " sa nenašla !",1,"","","");
							break;
						}
						case "CZ":
						{
							callaza_i_AddOn.CALLAZA_p_SboApplication.MessageBox("Zpráva: business/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " se nenašla !",1,"","","");
							break;
						}
						case "EN":
						{
							callaza_i_AddOn.CALLAZA_p_SboApplication.MessageBox("Message: business/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " not found !",1,"","","");
							break;
						}
					}
				}
			}
			catch
			{
				switch(callaza_i_sLng)
				{
					case "SK":
					{
						callaza_i_AddOn.CALLAZA_p_SboApplication.MessageBox("Nesprávny formát súboru správ",1,"","","");
						break;
					}
					case "CZ":
					{
						callaza_i_AddOn.CALLAZA_p_SboApplication.MessageBox("Nesprávný formát souboru zprav",1,"","","");
						break;
					}
					case "EN":
					{
						callaza_i_AddOn.CALLAZA_p_SboApplication.MessageBox("Messages file format invalid",1,"","","");
						break;
					}
				}
			}

			//function sucessful, return value
			return callaza_l_sRet;
		}

		#endregion
	}
}
