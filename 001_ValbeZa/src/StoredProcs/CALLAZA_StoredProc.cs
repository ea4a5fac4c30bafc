/*
 * Runs stored procedures on the SAPbobsCOM company and returns each outcome as a CALLAZA_ResultSP.
 * Each public run method first confirms through a sysobjects lookup that the procedure exists in
 * dbo. It then turns the argument list into literal SQL text after EXEC, runs that on a fresh
 * Recordset, and copies the rows into a DataTable, either field by field or through the
 * recordset's XML. The first row's first two columns are read as a status code and a message. A
 * transaction is opened only when the company has none, and only then does the same method commit
 * or roll it back.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Windows.Forms;

using SAPbobsCOM;
using CALLAZA.Base.AddOn;

namespace CALLAZA.Base.StoredProcs
{
    public class CALLAZA_StoredProc
    {
        /// <summary>
        /// Used only to switch culture, before the EXEC text is built and before recordset values
        /// are turned into strings.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// When true, every run method uses the XML overload of
        /// CALLAZA_m_GetDataTableFromRecordSet; when false, the default, fields are copied one by
        /// one. It is set through the write-only property below and stays in effect for later
        /// calls.
        /// </summary>
        private bool	  callaza_i_bGetDataTableAsXML = false;

        /// <summary>
        /// Connection that every query goes through; its InTransaction flag decides which call owns
        /// the commit.
        /// </summary>
        private Company    callaza_i_sboCompany;
        /// <summary>
        /// Recordset of the call in progress. Each run method creates it after the procedure is
        /// verified, then releases and nulls it in finally, so it is null between calls and shared
        /// by every call on this instance.
        /// </summary>
        private Recordset callaza_i_sboRecordset;

        /// <summary>
        /// Key under which CALLAZA_Lang looks up this class's error texts, paired with message keys
        /// such as CALLAZA_m_RunSP_01.
        /// </summary>
        private string  callaza_i_sBaseFormName = "CALLAZA_StoredProc";

        #region " Constructors"

        /// <summary>
        /// Keeps both references; nothing is queried and no transaction is opened until a run
        /// method is called.
        /// </summary>
        public CALLAZA_StoredProc( CALLAZA_AddOn callaza_a_clsAddOn, Company callaza_a_sboCompany )
        {
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            this.callaza_i_sboCompany = callaza_a_sboCompany;
        }

        #endregion

        #region " Properties"

        public Company CALLAZA_p_SboCompany
        {
            get{ return this.callaza_i_sboCompany; }
        }
        public bool CALLAZA_p_GetDataTableAsXML
        {
            set{ this.callaza_i_bGetDataTableAsXML = value; }
        }

        #endregion

        #region " Public Methods"

        /// <summary>
        /// Runs the procedure inside a transaction and reports failures as a result instead of
        /// rethrowing. A missing procedure or any caught exception yields error code "CALLAZA_ERROR
        /// !!! " with an empty table. A null parameter list fails at Count and also ends in the
        /// catch.
        /// </summary>
        public CALLAZA_ResultSP CALLAZA_m_RunSP( string callaza_a_sNameSP, ArrayList callaza_a_alParams )
        {
            bool			 lo_bIsInTransaction = false;
            CALLAZA_ResultSP lo_clsResultSP      = null;
            Type					lo_typeParam 	      = null;
            // Starts with a space so the name and the first argument are separated. With name MySP
            // and arguments "O'Hara" and 7, the loop builds " 'O''Hara', 7", and the command
            // becomes EXEC MySP 'O''Hara', 7. With no arguments it stays " ".
            string				lo_sParams    		   = " ";
            string				lo_sComma     		   = "";
            string       lo_sScoreMsg             = string.Empty;

            try 
            {
               // - Start Transaction.
                if( this.callaza_i_sboCompany.InTransaction == true )
                {
                    // An outer transaction is joined, and this flag keeps the method from
                    // committing or rolling it back below.
                    lo_bIsInTransaction = true;                   
                }
                else
                {
                    // Otherwise this call owns the transaction and ends it on both the success
                    // path and the catch path.
                    callaza_i_sboCompany.StartTransaction();
                }

                // Existence is checked before any recordset is created, so a missing procedure
                // leaves the recordset field null for the finally block.
                if( this.CALLAZA_m_VerifySP( callaza_a_sNameSP ) == true )
                {
                    this.callaza_i_sboRecordset = (Recordset) this.callaza_i_sboCompany.GetBusinessObject( BoObjectTypes.BoRecordset );

                    int lo_iLoop  = 0;
                    int lo_iCount = callaza_a_alParams.Count;

                    // - Create parameters.
                    foreach( object lo_objectParam in callaza_a_alParams )
                    {
                        lo_iLoop++;
                        lo_typeParam = lo_objectParam.GetType();

                        // The separator is chosen by position in the whole list, not by how many
                        // items are actually emitted.
                        if( lo_iLoop == lo_iCount )
                        {
                            lo_sComma = "";
                        }
                        else
                        {
                            lo_sComma = ", ";
                        }

                        // Matches on the runtime type name, so only string and int values become
                        // arguments. Strings are quoted with each embedded quote doubled. Any
                        // other type, such as long or decimal, is skipped. A null element throws
                        // at GetType and ends in the catch.
                        switch( lo_typeParam.Name )
                        {
                            case "String":
                                lo_sParams = lo_sParams + "'" + lo_objectParam.ToString().Replace( "'", "''" ) + "'" + lo_sComma;
                                break;

                            case "Int32":
                                lo_sParams = lo_sParams + lo_objectParam.ToString() + lo_sComma;
                                break;

                            default:
                                continue;
                        }				
                    }

                    // - Set cultureInfo.
                    this.callaza_i_clsAddOn.CALLAZA_m_SetCultureInfoUS();

                    // - RunSP.
                    string lo_sSQLCommand = "EXEC " + callaza_a_sNameSP + lo_sParams;

                    // An SQL error raised here lands in the catch, which rolls back only a
                    // transaction this method started.
                    this.callaza_i_sboRecordset.DoQuery( lo_sSQLCommand );

                    DataTable lo_dtResult = null;

                    // Both conversion overloads wrap their own failures in a new Exception, which
                    // the catch below handles.
                    if( this.callaza_i_bGetDataTableAsXML == true )
                    {
                        lo_dtResult = this.CALLAZA_m_GetDataTableFromRecordSet( this.callaza_i_sboRecordset, true );
                    }
                    else
                    {
                        lo_dtResult = this.CALLAZA_m_GetDataTableFromRecordSet( this.callaza_i_sboRecordset );
                    }

                    // Always passes "0", so CALLAZA_m_GenerateResultSP always reads the status
                    // from the first row when there is one.
                    lo_clsResultSP = CALLAZA_m_GenerateResultSP( "0", lo_dtResult );
                }
                else
                {
                    // A missing procedure gives an error result, not an exception, so an owned
                    // transaction is still committed below.
                    lo_clsResultSP = new CALLAZA_ResultSP();
                    lo_clsResultSP.CALLAZA_p_ErrorCode = "CALLAZA_ERROR !!! ";
                    // The text is looked up by form name and key, and its %par1% placeholder is
                    // replaced with the procedure name.
                    lo_sScoreMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_RunSP_01");
                    lo_sScoreMsg = lo_sScoreMsg.Replace("%par1%", callaza_a_sNameSP);
                    lo_clsResultSP.CALLAZA_p_ErrorMsg = lo_sScoreMsg;
                    lo_clsResultSP.CALLAZA_p_ResultTable = new DataTable();
                }

                // Commits only a transaction this call started; an outer one is left to its owner.
                if( lo_bIsInTransaction == false )
                {
                    callaza_i_sboCompany.EndTransaction( BoWfTransOpt.wf_Commit );
                }
            }
            catch( Exception lo_clsException )
            {
                if( lo_bIsInTransaction == false )
                {
                    // Rolls back only an owned transaction; work done inside an outer transaction
                    // is not undone here.
                    callaza_i_sboCompany.EndTransaction( BoWfTransOpt.wf_RollBack );
                }

                lo_clsResultSP = new CALLAZA_ResultSP();
                lo_clsResultSP.CALLAZA_p_ErrorCode = "CALLAZA_ERROR !!! ";
                lo_sScoreMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_RunSP_02");
                // The message is the looked-up text, then the procedure name in braces, a line
                // break, and the exception message.
                lo_clsResultSP.CALLAZA_p_ErrorMsg = lo_sScoreMsg + " {" + callaza_a_sNameSP + "} : \r\n" + lo_clsException.Message;
                lo_clsResultSP.CALLAZA_p_ResultTable = new DataTable();
            }
            finally 
            {
                // Runs on every path, so the COM recordset is released even after an exception,
                // and the field is reset to null.
                if ((this.callaza_i_sboRecordset != null)) 
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.callaza_i_sboRecordset);
                    this.callaza_i_sboRecordset = null;
                }
            }

            return lo_clsResultSP;
        }

        /// <summary>
        /// Same steps and checks as the two-argument CALLAZA_m_RunSP, using its own message keys.
        /// The difference is that any exception, after rollback of an owned transaction, is
        /// rethrown as a new Exception whose message starts "CALLAZA_StroredProc :: RunSP :: ". A
        /// missing procedure still returns an error result.
        /// </summary>
        public CALLAZA_ResultSP CALLAZA_m_RunBatchSP(string callaza_a_sNameSP, ArrayList callaza_a_alParams, int callaza_a_iCurrentIteration, int callaza_a_iCountOfIterations)
        {
            bool lo_bIsInTransaction = false;
            CALLAZA_ResultSP lo_clsResultSP = null;
            Type lo_typeParam = null;
            string lo_sParams = " ";
            string lo_sComma = "";
            string lo_sScoreMsg = string.Empty;

            try
            {
                // - Start Transaction.
                if (this.callaza_i_sboCompany.InTransaction == true)
                {
                    // A transaction already open on the company is joined and left for its owner
                    // to commit or roll back.
                    lo_bIsInTransaction = true;
                }
                else
                {
                    callaza_i_sboCompany.StartTransaction();
                }

                if (this.CALLAZA_m_VerifySP(callaza_a_sNameSP) == true)
                {
                    this.callaza_i_sboRecordset = (Recordset)this.callaza_i_sboCompany.GetBusinessObject(BoObjectTypes.BoRecordset);

                    int lo_iLoop = 0;
                    int lo_iCount = callaza_a_alParams.Count;

                    // - Create parameters.
                    foreach (object lo_objectParam in callaza_a_alParams)
                    {
                        lo_iLoop++;
                        lo_typeParam = lo_objectParam.GetType();

                        if (lo_iLoop == lo_iCount)
                        {
                            lo_sComma = "";
                        }
                        else
                        {
                            lo_sComma = ", ";
                        }

                        switch (lo_typeParam.Name)
                        {
                            case "String":
                                lo_sParams = lo_sParams + "'" + lo_objectParam.ToString().Replace("'", "''") + "'" + lo_sComma;
                                break;

                            case "Int32":
                                lo_sParams = lo_sParams + lo_objectParam.ToString() + lo_sComma;
                                break;

                            default:
                                continue;
                        }
                    }

                    // - Set cultureInfo.
                    this.callaza_i_clsAddOn.CALLAZA_m_SetCultureInfoUS();

                    // - RunSP.
                    string lo_sSQLCommand = "EXEC " + callaza_a_sNameSP + lo_sParams;

                    this.callaza_i_sboRecordset.DoQuery(lo_sSQLCommand);

                    DataTable lo_dtResult = null;

                    if (this.callaza_i_bGetDataTableAsXML == true)
                    {
                        lo_dtResult = this.CALLAZA_m_GetDataTableFromRecordSet(this.callaza_i_sboRecordset, true);
                    }
                    else
                    {
                        lo_dtResult = this.CALLAZA_m_GetDataTableFromRecordSet(this.callaza_i_sboRecordset);
                    }

                    lo_clsResultSP = CALLAZA_m_GenerateResultSP("0", lo_dtResult);
                }
                else
                {
                    lo_clsResultSP = new CALLAZA_ResultSP();
                    lo_clsResultSP.CALLAZA_p_ErrorCode = "CALLAZA_ERROR !!! ";
                    // The batch message keys are used here, with the same %par1% substitution for
                    // the procedure name.
                    lo_sScoreMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_RunBatchSP_01");
                    lo_sScoreMsg = lo_sScoreMsg.Replace("%par1%", callaza_a_sNameSP);
                    lo_clsResultSP.CALLAZA_p_ErrorMsg = lo_sScoreMsg;
                    lo_clsResultSP.CALLAZA_p_ResultTable = new DataTable();
                }

                if (lo_bIsInTransaction == false)
                {
                    callaza_i_sboCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                }
            }
            catch (Exception lo_clsException)
            {
                if (lo_bIsInTransaction == false)
                {
                    callaza_i_sboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                }

                lo_clsResultSP = new CALLAZA_ResultSP();
                lo_clsResultSP.CALLAZA_p_ErrorCode = "CALLAZA_ERROR !!! ";
                lo_sScoreMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_RunBatchSP_02");
                lo_clsResultSP.CALLAZA_p_ErrorMsg = lo_sScoreMsg + " {" + callaza_a_sNameSP + "} : \r\n" + lo_clsException.Message;
                lo_clsResultSP.CALLAZA_p_ResultTable = new DataTable();

                // The rethrow carries only the original message text. The finally block below
                // still releases the recordset before the exception leaves the method.
                throw new Exception("CALLAZA_StroredProc :: RunSP :: " + lo_clsException.Message);
            }
            finally
            {
                if ((this.callaza_i_sboRecordset != null))
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.callaza_i_sboRecordset);
                    this.callaza_i_sboRecordset = null;
                }
            }

            return lo_clsResultSP;
        }

        /// <summary>
        /// When callaza_a_bInTransaction is false, no transaction is started, committed or rolled
        /// back, so the procedure runs under whatever transaction state the company already has.
        /// Error texts here are fixed strings rather than looked up through CALLAZA_Lang.
        /// </summary>
        public CALLAZA_ResultSP CALLAZA_m_RunSP( string callaza_a_sNameSP, ArrayList callaza_a_alParams, bool callaza_a_bInTransaction )
        {
            bool			 	lo_bIsInTransaction = false;
            CALLAZA_ResultSP lo_clsResultSP      = null;
            Type					lo_typeParam 	      = null;
            string				lo_sParams    		   = " ";
            string				lo_sComma     		   = "";

            try 
            {
                // Only when a transaction is requested does this call check for an outer one or
                // start its own.
                if( callaza_a_bInTransaction == true )
                {
                    // - Start Transaction.
                    if( this.callaza_i_sboCompany.InTransaction == true )
                    {
                        lo_bIsInTransaction = true;                   
                    }
                    else
                    {
                        callaza_i_sboCompany.StartTransaction();
                    }
                }

                if( this.CALLAZA_m_VerifySP( callaza_a_sNameSP ) == true )
                {
                    this.callaza_i_sboRecordset = (Recordset) this.callaza_i_sboCompany.GetBusinessObject( BoObjectTypes.BoRecordset );

                    int lo_iLoop  = 0;
                    int lo_iCount = callaza_a_alParams.Count;

                    // - Create parameters.
                    foreach( object lo_objectParam in callaza_a_alParams )
                    {
                        lo_iLoop++;
                        lo_typeParam = lo_objectParam.GetType();

                        if( lo_iLoop == lo_iCount )
                        {
                            lo_sComma = "";
                        }
                        else
                        {
                            lo_sComma = ", ";
                        }

                        switch( lo_typeParam.Name )
                        {
                            case "String":
                                lo_sParams = lo_sParams + "'" + lo_objectParam.ToString().Replace( "'", "''" ) + "'" + lo_sComma;
                                break;

                            case "Int32":
                                lo_sParams = lo_sParams + lo_objectParam.ToString() + lo_sComma;
                                break;

                            default:
                                continue;
                        }				
                    }

                    // - Set cultureInfo.
                    this.callaza_i_clsAddOn.CALLAZA_m_SetCultureInfoUS();

                    // - RunSP.
                    string lo_sSQLCommand = "EXEC " + callaza_a_sNameSP + lo_sParams;

                    this.callaza_i_sboRecordset.DoQuery( lo_sSQLCommand );

                    DataTable lo_dtResult = null;

                    if( this.callaza_i_bGetDataTableAsXML == true )
                    {
                        lo_dtResult = this.CALLAZA_m_GetDataTableFromRecordSet( this.callaza_i_sboRecordset, true );
                    }
                    else
                    {
                        lo_dtResult = this.CALLAZA_m_GetDataTableFromRecordSet( this.callaza_i_sboRecordset );
                    }

                    lo_clsResultSP = CALLAZA_m_GenerateResultSP( "0", lo_dtResult );
                }
                else
                {
                    lo_clsResultSP = new CALLAZA_ResultSP();
                    lo_clsResultSP.CALLAZA_p_ErrorCode = "CALLAZA_ERROR !!! ";
                    // Fixed text built from the procedure name; for example, MySP gives "Stored
                    // procedure {MySP} not exist !".
                    lo_clsResultSP.CALLAZA_p_ErrorMsg = "Stored procedure {" + callaza_a_sNameSP + "} not exist !";
                    lo_clsResultSP.CALLAZA_p_ResultTable = new DataTable();
                }

                if( lo_bIsInTransaction == false )
                {
                    // lo_bIsInTransaction is also false when no transaction was requested, so the
                    // flag is checked again to avoid ending a transaction this call never started.
                    if( callaza_a_bInTransaction == true )
                    {
                        callaza_i_sboCompany.EndTransaction( BoWfTransOpt.wf_Commit );
                    }
                }
            }
            catch( Exception lo_clsException )
            {
                if( lo_bIsInTransaction == false )
                {
                    if( callaza_a_bInTransaction == true )
                    {
                        callaza_i_sboCompany.EndTransaction( BoWfTransOpt.wf_RollBack );
                    }
                }

                lo_clsResultSP = new CALLAZA_ResultSP();
                lo_clsResultSP.CALLAZA_p_ErrorCode = "CALLAZA_ERROR !!! ";
                lo_clsResultSP.CALLAZA_p_ErrorMsg  = "Stored procedure {" + callaza_a_sNameSP + "} : \r\n" + lo_clsException.Message;
                lo_clsResultSP.CALLAZA_p_ResultTable = new DataTable();
            }
            finally 
            {
                if ((this.callaza_i_sboRecordset != null)) 
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.callaza_i_sboRecordset);
                    this.callaza_i_sboRecordset = null;
                }
            }

            return lo_clsResultSP;
        }

        public CALLAZA_ResultSP CALLAZA_m_RunSP( string callaza_a_sNameSP, ArrayList callaza_a_alParams, ArrayList callaza_a_alParamsType )
        {
            bool			 	lo_bIsInTransaction = false;
            CALLAZA_ResultSP lo_clsResultSP      = null;
            string				lo_sParamType 	      = "";
            string				lo_sParams    		   = " ";
            string				lo_sComma     		   = "";
            string       lo_sScoreMsg             = string.Empty;

            try 
            {
                // - Start Transaction.
                if( this.callaza_i_sboCompany.InTransaction == true )
                {
                    lo_bIsInTransaction = true;                   
                }
                else
                {
                    callaza_i_sboCompany.StartTransaction();
                }

                if( this.CALLAZA_m_VerifySP( callaza_a_sNameSP ) == true )
                {
                    // Lengths are checked before the recordset is created; a null type list throws
                    // here and ends in the catch.
                    if( callaza_a_alParamsType.Count == callaza_a_alParams.Count )
                    {
                        this.callaza_i_sboRecordset = (Recordset) this.callaza_i_sboCompany.GetBusinessObject( BoObjectTypes.BoRecordset );

                        int  lo_iCount = callaza_a_alParams.Count;

                        // - Create parameters.
                        for( int lo_iLoop = 0; lo_iLoop < lo_iCount; lo_iLoop++ )
                        {
                            // Upper-casing lets "nv" or "d" work; a null code throws at ToString
                            // and ends in the catch.
                            lo_sParamType = callaza_a_alParamsType[ lo_iLoop ].ToString().ToUpper();

                            // The loop is zero-based, so the last argument sits at index count
                            // minus one.
                            if( lo_iLoop == ( lo_iCount - 1 ) )
                            {
                                lo_sComma = "";
                            }
                            else
                            {
                                lo_sComma = ", ";
                            }

                            switch( lo_sParamType )
                            {
                                // - VARCHAR.
                                case "V":
                                    // A plain literal with every single quote doubled; for
                                    // example, it's becomes 'it''s'.
                                    lo_sParams = lo_sParams + "'" + callaza_a_alParams[ lo_iLoop ].ToString().Replace( "'", "''" ) + "'" + lo_sComma;
                                    break;

                                // - NVARCHAR.
                                case "NV":
                                    // The N prefix makes SQL Server read the literal as Unicode.
                                    // For example, Ærø gives N'Ærø', whereas code V would give the
                                    // non-Unicode 'Ærø'.
                                    lo_sParams = lo_sParams + "N'" + callaza_a_alParams[ lo_iLoop ].ToString().Replace( "'", "''" ) + "'" + lo_sComma;
                                    break;

                                // - INTEGER.
                                case "I":
                                    // Integers and decimals share one formatter that sends the
                                    // caller's value as invariant text. A value that is not a
                                    // finite number throws ArgumentException, which the catch
                                    // turns into an error result.
                                    lo_sParams = lo_sParams + CALLAZA_m_FormatNumericParam( callaza_a_alParams[ lo_iLoop ] ) + lo_sComma;
                                    break;

                                // - NUMERIC.
                                case "D":
                                    lo_sParams = lo_sParams + CALLAZA_m_FormatNumericParam( callaza_a_alParams[ lo_iLoop ] ) + lo_sComma;
                                    break;

                                // An unknown code leaves the value out of the EXEC text.
                                default:
                                    continue;
                            }				
                        }

                        // - Set cultureInfo.
                        this.callaza_i_clsAddOn.CALLAZA_m_SetCultureInfoUS();

                        // - RunSP.
                        string lo_sSQLCommand = "EXEC " + callaza_a_sNameSP + lo_sParams;

                        this.callaza_i_sboRecordset.DoQuery( lo_sSQLCommand );

                        DataTable lo_dtResult = null;

                        if( this.callaza_i_bGetDataTableAsXML == true )
                        {
                            lo_dtResult = this.CALLAZA_m_GetDataTableFromRecordSet( this.callaza_i_sboRecordset, true );
                        }
                        else
                        {
                            lo_dtResult = this.CALLAZA_m_GetDataTableFromRecordSet( this.callaza_i_sboRecordset );
                        }

                        lo_clsResultSP = CALLAZA_m_GenerateResultSP( "0", lo_dtResult );									
                    }
                    else
                    {
                        // Reached when the two lists differ in length. Nothing has been executed,
                        // and an owned transaction is still committed below.
                        lo_clsResultSP = new CALLAZA_ResultSP();
                        lo_clsResultSP.CALLAZA_p_ErrorCode = "CALLAZA_ERROR !!! ";
                        lo_sScoreMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_RunSP_03");
                        lo_sScoreMsg = lo_sScoreMsg.Replace("%par1%", callaza_a_sNameSP);
                        lo_clsResultSP.CALLAZA_p_ErrorMsg  = lo_sScoreMsg;
                        lo_clsResultSP.CALLAZA_p_ResultTable = new DataTable();
                    }
                }
                else
                {
                    lo_clsResultSP = new CALLAZA_ResultSP();
                    lo_clsResultSP.CALLAZA_p_ErrorCode = "CALLAZA_ERROR !!! ";
                    lo_sScoreMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_RunSP_01");
                    lo_sScoreMsg = lo_sScoreMsg.Replace("%par1%", callaza_a_sNameSP);
                    lo_clsResultSP.CALLAZA_p_ErrorMsg  = lo_sScoreMsg;
                    lo_clsResultSP.CALLAZA_p_ResultTable = new DataTable();
                }

                if( lo_bIsInTransaction == false )
                {
                    // - End Transaction.
                    callaza_i_sboCompany.EndTransaction( BoWfTransOpt.wf_Commit );
                }
            }
            catch( Exception lo_clsException )
            {
                if( lo_bIsInTransaction == false )
                {
                    // - Roll back Transaction.
                    callaza_i_sboCompany.EndTransaction( BoWfTransOpt.wf_RollBack );
                }

                lo_clsResultSP = new CALLAZA_ResultSP();
                lo_clsResultSP.CALLAZA_p_ErrorCode = "CALLAZA_ERROR !!! ";
                lo_sScoreMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_RunSP_02");
                lo_clsResultSP.CALLAZA_p_ErrorMsg  = lo_sScoreMsg + " {" + callaza_a_sNameSP + "} : \r\n" + lo_clsException.Message;
                lo_clsResultSP.CALLAZA_p_ResultTable = new DataTable();
            }
            finally 
            {
                if ((this.callaza_i_sboRecordset != null)) 
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.callaza_i_sboRecordset);
                    this.callaza_i_sboRecordset = null;
                }
            }

            return lo_clsResultSP;
        }

        #endregion

        #region " Private Methods"

        /// <summary>
        /// Checks that the value reads as a finite double under the invariant culture, then returns
        /// the trimmed invariant text itself rather than the parsed double, so no precision is
        /// lost. For example, 12.50m gives "12.50", and 1.5 gives "1.5" on any machine.
        /// NumberStyles.Float accepts a sign and an exponent but no thousands separator, so "1,000"
        /// throws. A null value converts to an empty string and also throws.
        /// </summary>
        private static string CALLAZA_m_FormatNumericParam( object callaza_a_objectParam )
        {
            string lo_sValue = Convert.ToString( callaza_a_objectParam, CultureInfo.InvariantCulture ).Trim();
            double lo_dValue;

            // Text such as NaN or Infinity parses successfully, so those values are rejected
            // separately.
            if( !double.TryParse( lo_sValue, NumberStyles.Float, CultureInfo.InvariantCulture, out lo_dValue )
                || double.IsNaN( lo_dValue ) || double.IsInfinity( lo_dValue ) )
            {
                throw new ArgumentException( "CALLAZA_StroredProc :: Invalid numeric parameter value: " + lo_sValue );
            }

            // Sent as written, so "1e3" passes the check and goes into the EXEC text as 1e3.
            return lo_sValue;
        }

        /// <summary>
        /// Builds the result from a return code and a table, and only code "0" is inspected. With
        /// at least one row, column 0 of the first row is the status: "0" means success, and
        /// anything else is an error whose message comes from column 1. For example, a first row
        /// (1, Out of stock) gives IsError true, ErrorCode 1 and that message. Zero rows count as
        /// success, with the null-rows flag left true. Any other code keeps the defaults, so
        /// IsError stays true.
        /// </summary>
        private CALLAZA_ResultSP CALLAZA_m_GenerateResultSP( string callaza_a_sSboReturnCode, DataTable callaza_a_dtResult )
        {
            CALLAZA_ResultSP lo_clsResultSP = new CALLAZA_ResultSP();

            lo_clsResultSP.CALLAZA_p_SboReturnCode = callaza_a_sSboReturnCode;

            if( callaza_a_sSboReturnCode == "0" )
            {
                // A null table, which the XML path can return, throws here; the run method's catch
                // turns that into an error result.
                if( callaza_a_dtResult.Rows.Count != 0 )
                {
                    // The status is compared as text, so it must read exactly 0; a padded value
                    // such as " 0" counts as an error.
                    lo_clsResultSP.CALLAZA_p_ErrorCode = callaza_a_dtResult.Rows[0][ 0 ].ToString();

                    if( lo_clsResultSP.CALLAZA_p_ErrorCode == "0" )
                    {
                        lo_clsResultSP.CALLAZA_p_IsError = false;
                    }
                    else
                    {
                        lo_clsResultSP.CALLAZA_p_IsError = true;
                        // With a one-column table this index throws, and the run method's catch
                        // turns that into an error result.
                        lo_clsResultSP.CALLAZA_p_ErrorMsg = callaza_a_dtResult.Rows[0][ 1 ].ToString();
                    }

                    // Set whenever a row exists, for success and error alike.
                    lo_clsResultSP.CALLAZA_p_IsResultTableNullRows = false;
                }
                else
                {
                    lo_clsResultSP.CALLAZA_p_IsError = false;
                }
            }

            lo_clsResultSP.CALLAZA_p_ResultTable = callaza_a_dtResult;

            return lo_clsResultSP;
        }

        /// <summary>
        /// Copies the recordset into a DataTable of string columns named after the fields, one row
        /// per record. Float fields go through decimal, which rounds to 15 significant digits, so a
        /// stored 0.30000000000000004 becomes "0.3"; other fields use their own ToString. Zero
        /// records give a table with columns but no rows.
        /// </summary>
        private DataTable CALLAZA_m_GetDataTableFromRecordSet( Recordset callaza_a_SboRecordSet )
        {
            DataTable    lo_dtResult       = new DataTable();
            SAPbobsCOM.Fields lo_clsFields      = null;

            try
            {
                // - Set cultureInfo.
                this.callaza_i_clsAddOn.CALLAZA_m_SetCultureInfoUS();

                // The Fields collection is kept in a local so the finally block can release it,
                // and each Field, even when copying fails.
                lo_clsFields      = callaza_a_SboRecordSet.Fields;

                foreach( SAPbobsCOM.Field lo_clsField in lo_clsFields )
                {
                    // Columns.Add with only a name creates a string column. Two fields with the
                    // same name throw DuplicateNameException, which the catch below wraps.
                    lo_dtResult.Columns.Add( lo_clsField.Name );					
                }

                if( callaza_a_SboRecordSet.RecordCount > 0 )
                {
                    int lo_iRecordCount = callaza_a_SboRecordSet.RecordCount;

                    // Rewinds before reading; the loop runs RecordCount times with a MoveNext
                    // after each row, so rows keep recordset order.
                    callaza_a_SboRecordSet.MoveFirst();

                    for( int lo_iIndex = 0; lo_iIndex < lo_iRecordCount; lo_iIndex++ )
                    {
                        DataRow lo_dtRow = lo_dtResult.NewRow();

                        string lo_sValue;
                        
                        foreach( SAPbobsCOM.Field lo_clsField in lo_clsFields )
                        {
                            if( lo_clsField.Type == BoFieldTypes.db_Float )
                            {
                                // decimal.ToString follows the thread's current culture, so the
                                // text depends on what the culture switch above leaves in place.
                                lo_sValue = Convert.ToDecimal( lo_clsField.Value ).ToString();
                            }
                            else
                            {
                                lo_sValue = lo_clsField.Value.ToString();
                            }
                            
                            lo_dtRow[ lo_clsField.Name ] = lo_sValue;
                        }

                        lo_dtResult.Rows.Add( lo_dtRow );

                        callaza_a_SboRecordSet.MoveNext();
                    }
                }
            }
            catch( Exception lo_clsException )
            {
                // Wrapping keeps only the message, so callers see a plain Exception with this
                // prefix; each run method catches it.
                throw new Exception("CALLAZA_StroredProc :: GetDataTableFromRecordSet :: " + lo_clsException.Message );
            }
            finally
            {
                // Releases each Field COM object and then the collection. lo_clsFields is assigned
                // only after the culture switch, so a failure in that switch skips this release.
                if( lo_clsFields != null )
                {
                    foreach( SAPbobsCOM.Field lo_clsField in lo_clsFields )
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject( lo_clsField );
                    }

                    System.Runtime.InteropServices.Marshal.ReleaseComObject( lo_clsFields );
                    lo_clsFields = null;
                }
            }

            return lo_dtResult;
        }

        /// <summary>
        /// Starts by calling GetAsXML once as a probe and discards its text. If the probe throws,
        /// the fields are copied by hand exactly as in the other overload. If the probe succeeds
        /// and records exist, GetAsXML is called again and the DataSet table named row becomes the
        /// result. With no records, only the columns are built from the fields.
        /// </summary>
        private DataTable CALLAZA_m_GetDataTableFromRecordSet( Recordset callaza_a_SboRecordSet, bool a_bGetAsXML )
        {
            DataTable    lo_dtResult       = new DataTable();
            SAPbobsCOM.Fields lo_clsFields      = null;

            try
            {
                // - Set cultureInfo.
                this.callaza_i_clsAddOn.CALLAZA_m_SetCultureInfoUS();

				string lo_sValueXML;
				// Becomes true when the probe threw, which selects the field-by-field copy below.
				bool lo_bResultOk = false;
				try
				{
					lo_sValueXML = callaza_a_SboRecordSet.GetAsXML();
				}
				catch
				{
					// Any exception from GetAsXML is swallowed here and only switches the path.
					lo_bResultOk = true;
				}

                if( lo_bResultOk)
                {
                    // - If stored procedure return empty.
                    lo_clsFields = callaza_a_SboRecordSet.Fields;

                    foreach( SAPbobsCOM.Field lo_clsField in lo_clsFields )
                    {
                        lo_dtResult.Columns.Add( lo_clsField.Name );					
                    }

                    if( callaza_a_SboRecordSet.RecordCount > 0 )
                    {
                        int lo_iRecordCount = callaza_a_SboRecordSet.RecordCount;

                        callaza_a_SboRecordSet.MoveFirst();

                        for( int lo_iIndex = 0; lo_iIndex < lo_iRecordCount; lo_iIndex++ )
                        {
                            DataRow lo_dtRow = lo_dtResult.NewRow();

                            string lo_sValue;
                            
                            foreach( SAPbobsCOM.Field lo_clsField in lo_clsFields )
                            {
                                if( lo_clsField.Type == BoFieldTypes.db_Float )
                                {
                                    lo_sValue = Convert.ToDecimal( lo_clsField.Value ).ToString();
                                }
                                else
                                {
                                    lo_sValue = lo_clsField.Value.ToString();
                                }
                                
                                lo_dtRow[ lo_clsField.Name ] = lo_sValue;
                            }

                            lo_dtResult.Rows.Add( lo_dtRow );

                            callaza_a_SboRecordSet.MoveNext();
                        }
                    }
                }
                else
                {
                    // XML is read only when there are records; otherwise the columns come from the
                    // fields, so callers still get column names.
                    if( callaza_a_SboRecordSet.RecordCount > 0 )
                    {
                        lo_sValueXML = callaza_a_SboRecordSet.GetAsXML();

                        System.IO.StringReader lo_clsStringReader = new System.IO.StringReader( lo_sValueXML );

                        DataSet lo_clsDataSet = null;
                        lo_clsDataSet = new DataSet();
                        // ReadXml infers the schema from the XML, so column names and types follow
                        // its elements rather than the Fields collection.
                        lo_clsDataSet.ReadXml( lo_clsStringReader );

                        // If the XML has no element named row, this indexer yields null.
                        // CALLAZA_m_GenerateResultSP then throws on it, and the run method's catch
                        // turns that into an error result.
                        lo_dtResult = lo_clsDataSet.Tables[ "row" ];
                    }
                    else
                    {
                        // - If stored procedure return empty.
                        lo_clsFields = callaza_a_SboRecordSet.Fields;

                        foreach( SAPbobsCOM.Field lo_clsField in lo_clsFields )
                        {
                            lo_dtResult.Columns.Add( lo_clsField.Name );					
                        }
                    }
                }
            }
            catch( Exception lo_clsException )
            {
                throw new Exception("CALLAZA_StroredProc :: GetDataTableFromRecordSet :: " + lo_clsException.Message );
            }
            finally
            {
                if( lo_clsFields != null )
                {
                    foreach( SAPbobsCOM.Field lo_clsField in lo_clsFields )
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject( lo_clsField );
                    }

                    System.Runtime.InteropServices.Marshal.ReleaseComObject( lo_clsFields );
                    lo_clsFields = null;
                }
            }

            return lo_dtResult;
        }

        /// <summary>
        /// Returns true when dbo holds a stored procedure with this name, using a sysobjects query
        /// run through CALLAZA_DataSupply. The name is placed inside [dbo].[...], so MySP is looked
        /// up as [dbo].[MySP]. A schema-qualified name such as dbo.MySP becomes [dbo].[dbo.MySP]
        /// and is not found.
        /// </summary>
        private bool CALLAZA_m_VerifySP( string callaza_a_sNameSP )
        {
            bool						 lo_bVerify 	= false;
            DataSupply.CALLAZA_DataSupply lo_clsDataSupply = null;
            string 				lo_sSQLCommand = "select * from dbo.sysobjects where id = object_id(N'[dbo].[callaza_parameter]') and OBJECTPROPERTY(id, N'IsProcedure') = 1";

            try
            {
                // Single quotes in the name are doubled before substitution, so it stays one
                // N'...' literal.
                lo_sSQLCommand = lo_sSQLCommand.Replace( "callaza_parameter", callaza_a_sNameSP.Replace( "'", "''" ) );
                lo_clsDataSupply = this.CALLAZA_m_GetDataSupply( lo_sSQLCommand );

                // Any row means the object exists and is a procedure, because the query filters on
                // IsProcedure = 1.
                if( lo_clsDataSupply.CALLAZA_p_Rows.Count > 0 )
                {
                    lo_bVerify = true;
                }
            }
            catch( Exception lo_clsException )
            {
                throw new Exception("CALLAZA_StroredProc :: VerifySP :: " + lo_clsException.Message );
            }
            finally
            {
                if( lo_clsDataSupply != null )
                {
                    // Disposed whenever it was created, including when the row check throws.
                    lo_clsDataSupply.Dispose();
                }
            }

            return lo_bVerify;
        }

        /// <summary>
        /// Creates a CALLAZA_DataSupply for the company and SQL text. The caller owns the returned
        /// object and disposes it, as CALLAZA_m_VerifySP does.
        /// </summary>
        private DataSupply.CALLAZA_DataSupply CALLAZA_m_GetDataSupply( string callaza_a_sSQLCommand )
        {
            DataSupply.CALLAZA_DataSupply lo_clsDataSupply = null;

            try
            {
                lo_clsDataSupply = new DataSupply.CALLAZA_DataSupply( this.callaza_i_sboCompany, callaza_a_sSQLCommand );
            }
            catch( Exception lo_clsException )
            {
                throw new Exception("CALLAZA_StroredProc :: GetDataSupply :: " + lo_clsException.Message );
            }

            return lo_clsDataSupply;
        }

        /// <summary>
        /// Wraps an existing recordset instead of running SQL, and uses the same failure prefix.
        /// </summary>
        private DataSupply.CALLAZA_DataSupply CALLAZA_m_GetDataSupply( Recordset callaza_a_sboRecordset )
        {
            DataSupply.CALLAZA_DataSupply lo_clsDataSupply = null;

            try
            {
                lo_clsDataSupply = new DataSupply.CALLAZA_DataSupply( callaza_a_sboRecordset );
            }
            catch( Exception lo_clsException )
            {
                throw new Exception("CALLAZA_StroredProc :: GetDataSupply :: " + lo_clsException.Message );
            }

            return lo_clsDataSupply;
        }

        #endregion

    }
}
