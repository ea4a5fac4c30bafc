/*
 * Reads and writes SAP Business One matrix cells for the partial CALLAZA_Bussiness class, and
 * loads query results into a matrix. Each cell access takes one of two routes. Columns whose
 * DataBind has a table name are read or written through the cell's UI control. Other columns go
 * through the form user data source named by the bind alias, moved to and from a row with
 * GetLineData and SetLineData. Overloads that take a matrix UID string look up the Matrix item and
 * delegate to the Matrix overloads, while the company-fill path clears and rebuilds the shared
 * CALLAZA_p_MatrixCompanyMapping before passing it on.
 */
using System;
using System.Windows.Forms;
using System.Collections;


using SAPbouiCOM;
using SAPbobsCOM;

using CALLAZA.Base.DataSupply;


namespace CALLAZA.Base.Bussiness
{
	/// <summary>
	/// Summary description for DF_Bussiness.
	/// </summary>
	public partial class CALLAZA_Bussiness
	{
		#region Matrix Operationss

		/// <summary>
		/// Returns every column's value for one row, in matrix column order. GetLineData copies the
		/// row into the user data sources bound to its columns, and each value is then read as
		/// ValueEx from the source named by the column's bind alias, so every column must be bound
		/// to a user data source on the form.
		/// </summary>
		public ArrayList CALLAZA_m_GetMatrixRecordValues(SAPbouiCOM.Form callaza_a_sboForm, SAPbouiCOM.Matrix callaza_a_sboMatrix, int callaza_a_iRow)
		{
	
			ArrayList callaza_l_alCellValues = new ArrayList();

			try
			{
				// Must run before the reads below, or the user data sources still hold whichever
				// row was loaded or set last.
				callaza_a_sboMatrix.GetLineData(callaza_a_iRow);

				foreach(SAPbouiCOM.Column callaza_l_sboColumn in callaza_a_sboMatrix.Columns)
				{
					string callaza_l_sUserDataSourceUID = callaza_a_sboMatrix.Columns.Item(callaza_l_sboColumn.UniqueID).DataBind.Alias;
					string callaza_l_sValue = callaza_a_sboForm.DataSources.UserDataSources.Item(callaza_l_sUserDataSourceUID).ValueEx;

					callaza_l_alCellValues.Add(callaza_l_sValue);
				}
			}
			catch(Exception callaza_a_excep)
			{
				throw (callaza_a_excep);
			}

			return callaza_l_alCellValues;
		}

		/// <summary>
		/// Resolves the matrix item by its UID on the form and delegates to the Matrix overload,
		/// which returns values only for the listed columns.
		/// </summary>
		public ArrayList CALLAZA_m_GetMatrixCellsValues(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrix, ArrayList callaza_a_alColumnIndexes, int callaza_a_iRow)
		{
	
			try
			{
				Matrix callaza_l_sboMatrix = (Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrix).Specific;

				return this.CALLAZA_m_GetMatrixCellsValues(callaza_a_sboForm, callaza_l_sboMatrix, callaza_a_alColumnIndexes, callaza_a_iRow);

			}
			catch(Exception callaza_a_excep)
			{
				throw (callaza_a_excep);
			}	
			
		}

		/// <summary>
		/// Like the whole-record read, but only for the given column indexes or UIDs. The result
		/// keeps the order of callaza_a_alColumnIndexes, so a list of 2, 0 yields column 2's value
		/// first, and a repeated entry gives a repeated value.
		/// </summary>
		public ArrayList CALLAZA_m_GetMatrixCellsValues(SAPbouiCOM.Form callaza_a_sboForm, SAPbouiCOM.Matrix callaza_a_sboMatrix, ArrayList callaza_a_alColumnIndexes, int callaza_a_iRow)
		{
			ArrayList callaza_l_alCellValues = new ArrayList();

			try
			{
				callaza_a_sboMatrix.GetLineData(callaza_a_iRow);

				foreach (object callaza_l_oColumnIndex in callaza_a_alColumnIndexes)
				{
					string callaza_l_sUserDataSourceUID = callaza_a_sboMatrix.Columns.Item(callaza_l_oColumnIndex).DataBind.Alias;
					string callaza_l_sValue = callaza_a_sboForm.DataSources.UserDataSources.Item(callaza_l_sUserDataSourceUID).ValueEx;

					callaza_l_alCellValues.Add(callaza_l_sValue);
				}
			}
			catch(Exception callaza_a_excep)
			{
				throw (callaza_a_excep);
			}

			return callaza_l_alCellValues;
		}


		/// <summary>
		/// Resolves the matrix by UID and delegates to the Form plus Matrix overload.
		/// </summary>
		public string CALLAZA_m_GetMatrixCellValue(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrix, object callaza_a_oColumnIndex, int callaza_a_iRow)
		{
			string callaza_l_sValue = "";
			
			try
			{
				SAPbouiCOM.Matrix callaza_l_sboMatrix = (Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrix).Specific;
				callaza_l_sValue = this.CALLAZA_m_GetMatrixCellValue(callaza_a_sboForm, callaza_l_sboMatrix, callaza_a_oColumnIndex, callaza_a_iRow);

				return callaza_l_sValue;
			}
			catch(Exception callaza_a_excep)
			{
				throw (callaza_a_excep);
			}
		}

		/// <summary>
		/// Picks the read route per column. A column bound to a table is read from its cell
		/// control, and any other column is read through GetLineData and its user data source, so a
		/// blank TableName means a user data source bind.
		/// </summary>
		public string CALLAZA_m_GetMatrixCellValue(SAPbouiCOM.Form callaza_a_sboForm, SAPbouiCOM.Matrix callaza_a_sboMatrix, object callaza_a_oColumnIndex, int callaza_a_iRow)
		{
	
			string callaza_l_sValue = "";
			
			try
			{
				string callaza_l_sTableName = callaza_a_sboMatrix.Columns.Item(callaza_a_oColumnIndex).DataBind.TableName;

				// A null table name and an empty one both send the read to the user data source
				// branch.
				if((callaza_l_sTableName != null)&&(callaza_l_sTableName != ""))
				{
					callaza_l_sValue = this.CALLAZA_m_GetMatrixCellValue(callaza_a_sboMatrix, callaza_a_oColumnIndex, callaza_a_iRow);
				}
				else
				{
					// Loads just this row into the bound user data sources, so the ValueEx read
					// that follows returns this row's value and not a stale one.
					callaza_a_sboMatrix.GetLineData(callaza_a_iRow);

					string callaza_l_sUserDataSourceUID = callaza_a_sboMatrix.Columns.Item(callaza_a_oColumnIndex).DataBind.Alias;
					callaza_l_sValue = callaza_a_sboForm.DataSources.UserDataSources.Item(callaza_l_sUserDataSourceUID).ValueEx;
				}

				return callaza_l_sValue;
			}
			catch (Exception callaza_a_excep)
			{
				throw (callaza_a_excep);
			}
		}

		/// <summary>
		/// Reads the cell's control directly, by column type. Edit, extended edit and linked button
		/// columns return the displayed String, and check box and option button columns return the
		/// bool's ToString, "True" or "False". Combo boxes return the selected value and static
		/// columns return the caption. Any other column type falls through the switch and returns
		/// an empty string.
		/// </summary>
		public string CALLAZA_m_GetMatrixCellValue(SAPbouiCOM.Matrix callaza_a_sboMatrix, object callaza_a_oColumnIndex, int callaza_a_iRow)
		{
	
			Column callaza_l_sboColumn = null;
			Cells callaza_l_sboCells = null;
			string callaza_l_sValue = "";
			
			try
			{
				// Called before any cell control is read, the same call the setter makes before
				// writing.
				CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

				callaza_l_sboColumn = callaza_a_sboMatrix.Columns.Item(callaza_a_oColumnIndex);
				callaza_l_sboCells = callaza_a_sboMatrix.Columns.Item(callaza_a_oColumnIndex).Cells;

				switch (callaza_l_sboColumn.Type)
				{
					case SAPbouiCOM.BoFormItemTypes.it_LINKED_BUTTON: 
						SAPbouiCOM.EditText callaza_l_sboEditTextDB = (SAPbouiCOM.EditText)callaza_l_sboCells.Item(callaza_a_iRow).Specific;		

						callaza_l_sValue = callaza_l_sboEditTextDB.String;
						break;

					case SAPbouiCOM.BoFormItemTypes.it_EDIT:
						SAPbouiCOM.EditText callaza_l_sboEditTextDB_Edit = (SAPbouiCOM.EditText)callaza_l_sboCells.Item(callaza_a_iRow).Specific;

						callaza_l_sValue = callaza_l_sboEditTextDB_Edit.String;
						break;

					case SAPbouiCOM.BoFormItemTypes.it_EXTEDIT:
						SAPbouiCOM.EditText callaza_l_sboEditTextDB_ExtEdit = (SAPbouiCOM.EditText)callaza_l_sboCells.Item(callaza_a_iRow).Specific;

						callaza_l_sValue = callaza_l_sboEditTextDB_ExtEdit.String;
						break;

					case SAPbouiCOM.BoFormItemTypes.it_CHECK_BOX:
						SAPbouiCOM.CheckBox callaza_l_sboCheckBox = (SAPbouiCOM.CheckBox)callaza_l_sboCells.Item(callaza_a_iRow).Specific;

						callaza_l_sValue = callaza_l_sboCheckBox.Checked.ToString();
						break;

					case SAPbouiCOM.BoFormItemTypes.it_COMBO_BOX:
						SAPbouiCOM.ComboBox callaza_l_sboComboBox = (SAPbouiCOM.ComboBox)callaza_l_sboCells.Item(callaza_a_iRow).Specific;
						
						try
						{
							// If reading the selection fails, the catch stores
							// DBNull.Value.ToString(), which is the empty string, so such a combo
							// reads as "".
							callaza_l_sValue = callaza_l_sboComboBox.Selected.Value;
						}
						catch
						{
							callaza_l_sValue = System.DBNull.Value.ToString();
						}
						break;

					case SAPbouiCOM.BoFormItemTypes.it_OPTION_BUTTON:
						SAPbouiCOM.OptionBtn callaza_l_sboOptionButton = (SAPbouiCOM.OptionBtn)callaza_l_sboCells.Item(callaza_a_iRow).Specific;

						callaza_l_sValue = callaza_l_sboOptionButton.Selected.ToString();
						break;

					case SAPbouiCOM.BoFormItemTypes.it_STATIC:				
						SAPbouiCOM.StaticText callaza_l_sboStaticText = (SAPbouiCOM.StaticText)callaza_l_sboCells.Item(callaza_a_iRow).Specific;//  static text;

						callaza_l_sValue = callaza_l_sboStaticText.Caption;
						break;
				}

			}
			catch (Exception callaza_a_excep)
			{
				throw (callaza_a_excep);
			}

			return callaza_l_sValue;
		}

		/// <summary>
		/// Reads the listed columns of one row, choosing the route per column: table-bound columns
		/// through their cell controls, others from their user data sources. GetLineData is called
		/// once up front, so every user data source branch sees this row.
		/// </summary>
		public ArrayList CALLAZA_m_GetMatrixCellsValueFromSAPForm(SAPbouiCOM.Form callaza_a_sboForm, SAPbouiCOM.Matrix callaza_a_sboMatrix, ArrayList callaza_a_alColumnIndexes, int callaza_a_iRow)
		{
			ArrayList callaza_l_alCellValues = new ArrayList();

			try
			{
				callaza_a_sboMatrix.GetLineData(callaza_a_iRow);

				foreach (object callaza_l_oColumnIndex in callaza_a_alColumnIndexes)
				{

					string callaza_l_sTableName = callaza_a_sboMatrix.Columns.Item(callaza_l_oColumnIndex).DataBind.TableName;

					// A non-empty table name chooses the cell control route, and an empty string
					// chooses the user data source route.
					if (callaza_l_sTableName != "")
					{
						SAPbouiCOM.Cells callaza_l_sboCells = callaza_a_sboMatrix.Columns.Item(callaza_l_oColumnIndex).Cells;
						string callaza_l_sValue = this.CALLAZA_m_GetMatrixCellValueFromSAPForm(callaza_a_sboMatrix, callaza_l_oColumnIndex, callaza_a_iRow);

						callaza_l_alCellValues.Add(callaza_l_sValue);
					}
					else
					{
						string callaza_l_sUserDataSourceUID = callaza_a_sboMatrix.Columns.Item(callaza_l_oColumnIndex).DataBind.Alias;
						// Reads Value, whereas the other user data source reads in this file use
						// ValueEx.
						string callaza_l_sValue = callaza_a_sboForm.DataSources.UserDataSources.Item(callaza_l_sUserDataSourceUID).Value;

						callaza_l_alCellValues.Add(callaza_l_sValue);
					}
				}
			}
			catch (Exception callaza_a_excep)
			{
				throw (callaza_a_excep);
			}

			return callaza_l_alCellValues;
		}

		/// <summary>
		/// Uses the same type switch as the Matrix-only GetMatrixCellValue, except that it calls
		/// CALLAZA_m_SetCultureInfoUS through callaza_i_clsAddOn and returns straight from the
		/// combo box catch. Both versions give an empty string for a combo whose selection cannot
		/// be read.
		/// </summary>
		public string CALLAZA_m_GetMatrixCellValueFromSAPForm(SAPbouiCOM.Matrix callaza_a_sboMatrix, object callaza_a_oColumnIndex, int callaza_a_iRow)
		{

			Column callaza_l_sboColumn = null;
			Cells callaza_l_sboCells = null;
			string callaza_l_sValue = "";

			try
			{
				callaza_i_clsAddOn.CALLAZA_m_SetCultureInfoUS();

				callaza_l_sboColumn = callaza_a_sboMatrix.Columns.Item(callaza_a_oColumnIndex);
				callaza_l_sboCells = callaza_a_sboMatrix.Columns.Item(callaza_a_oColumnIndex).Cells;

				switch (callaza_l_sboColumn.Type)
				{
					case SAPbouiCOM.BoFormItemTypes.it_LINKED_BUTTON:
						SAPbouiCOM.EditText callaza_l_sboEditTextDB = (SAPbouiCOM.EditText)callaza_l_sboCells.Item(callaza_a_iRow).Specific;

						callaza_l_sValue = callaza_l_sboEditTextDB.String;
						break;

					case SAPbouiCOM.BoFormItemTypes.it_EDIT:
						SAPbouiCOM.EditText callaza_l_sboEditTextDB_Edit = (SAPbouiCOM.EditText)callaza_l_sboCells.Item(callaza_a_iRow).Specific;

						callaza_l_sValue = callaza_l_sboEditTextDB_Edit.String;
						break;

					case SAPbouiCOM.BoFormItemTypes.it_EXTEDIT:
						SAPbouiCOM.EditText callaza_l_sboEditTextDB_ExtEdit = (SAPbouiCOM.EditText)callaza_l_sboCells.Item(callaza_a_iRow).Specific;

						callaza_l_sValue = callaza_l_sboEditTextDB_ExtEdit.String;
						break;

					case SAPbouiCOM.BoFormItemTypes.it_CHECK_BOX:
						SAPbouiCOM.CheckBox callaza_l_sboCheckBox = (SAPbouiCOM.CheckBox)callaza_l_sboCells.Item(callaza_a_iRow).Specific;

						callaza_l_sValue = callaza_l_sboCheckBox.Checked.ToString();
						break;

					case SAPbouiCOM.BoFormItemTypes.it_COMBO_BOX:
						SAPbouiCOM.ComboBox callaza_l_sboComboBox = (SAPbouiCOM.ComboBox)callaza_l_sboCells.Item(callaza_a_iRow).Specific;

						try
						{
							callaza_l_sValue = callaza_l_sboComboBox.Selected.Value;
						}
						catch
						{
							// DBNull.Value.ToString() is the empty string, and it is returned at
							// once without reaching the break.
							return System.DBNull.Value.ToString();
						}
						break;

					case SAPbouiCOM.BoFormItemTypes.it_OPTION_BUTTON:
						SAPbouiCOM.OptionBtn callaza_l_sboOptionButton = (SAPbouiCOM.OptionBtn)callaza_l_sboCells.Item(callaza_a_iRow).Specific;

						callaza_l_sValue = callaza_l_sboOptionButton.Selected.ToString();
						break;

					case SAPbouiCOM.BoFormItemTypes.it_STATIC:
						SAPbouiCOM.StaticText callaza_l_sboStaticText = (SAPbouiCOM.StaticText)callaza_l_sboCells.Item(callaza_a_iRow).Specific;//  static text;

						callaza_l_sValue = callaza_l_sboStaticText.Caption;
						break;
				}

			}
			catch (Exception callaza_a_excep)
			{
				throw (callaza_a_excep);
			}

			return callaza_l_sValue;
		}

		/// <summary>
		/// Resolves the matrix by UID and delegates to the Form plus Matrix setter.
		/// </summary>
		public void CALLAZA_m_SetMatrixCellValue(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrix, object callaza_a_oColumnIndex, int callaza_a_iRow, string callaza_a_sValue)
		{
	
			
			try
			{
				SAPbouiCOM.Matrix callaza_l_sboMatrix = (Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrix).Specific;

				this.CALLAZA_m_SetMatrixCellValue(callaza_a_sboForm, callaza_l_sboMatrix, callaza_a_oColumnIndex, callaza_a_iRow, callaza_a_sValue);
			}
			catch(Exception callaza_a_excep)
			{
				throw (callaza_a_excep);
			}		
		}


		/// <summary>
		/// Writes one cell by the same rule as the reader. A non-empty table name writes through
		/// the cell control. Otherwise the value goes into the column's user data source, and
		/// SetLineData copies the bound user data sources into row callaza_a_iRow.
		/// </summary>
		public void CALLAZA_m_SetMatrixCellValue(SAPbouiCOM.Form callaza_a_sboForm, SAPbouiCOM.Matrix callaza_a_sboMatrix, object callaza_a_oColumnIndex, int callaza_a_iRow, string callaza_a_sValue)
		{
			try
			{
	
				string callaza_l_sTableName = callaza_a_sboMatrix.Columns.Item(callaza_a_oColumnIndex).DataBind.TableName;
				if((callaza_l_sTableName != null)&&(callaza_l_sTableName != ""))
				{
					this.CALLAZA_m_SetMatrixCellValue(callaza_a_sboMatrix, callaza_a_oColumnIndex, callaza_a_iRow, callaza_a_sValue);
				}
				else
				{
					string callaza_l_sUserDataSourceUID = callaza_a_sboMatrix.Columns.Item(callaza_a_oColumnIndex).DataBind.Alias;
					// The user data source must hold the new value before SetLineData runs;
					// swapping these two steps would write the old value into the row.
					callaza_a_sboForm.DataSources.UserDataSources.Item(callaza_l_sUserDataSourceUID).ValueEx = callaza_a_sValue;
					callaza_a_sboMatrix.SetLineData(callaza_a_iRow);
				}
			}
			catch(Exception callaza_a_excep)
			{
				throw (callaza_a_excep);
			}		
		}


		/// <summary>
		/// Writes a value straight into the cell control, by column type. Text-like columns and
		/// static captions take the value's ToString. Check boxes and option buttons take a bool as
		/// it is; any other value counts as true only if its text equals the control's ValOn or
		/// "True". With ValOn "Y", both "Y" and "True" check it, while "N", "1" or "true" leave it
		/// unchecked, since the comparison is case sensitive.
		/// </summary>
		public void CALLAZA_m_SetMatrixCellValue(SAPbouiCOM.Matrix callaza_a_sboMatrix, object callaza_a_oColumnIndex, int callaza_a_iRow, object callaza_a_oValue)
		{
	
			Column callaza_l_sboColumn = null;
			Cells callaza_l_sboCells = null;

			try
			{
				// The same pre-call the reader makes, done before any control is touched.
				CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

				callaza_l_sboColumn = callaza_a_sboMatrix.Columns.Item(callaza_a_oColumnIndex);
				callaza_l_sboCells = callaza_a_sboMatrix.Columns.Item(callaza_a_oColumnIndex).Cells;

				switch (callaza_l_sboColumn.Type)
				{
					case SAPbouiCOM.BoFormItemTypes.it_LINKED_BUTTON: 
						SAPbouiCOM.EditText callaza_l_sboEditTextDB = (SAPbouiCOM.EditText)callaza_l_sboCells.Item(callaza_a_iRow).Specific;		
						callaza_l_sboEditTextDB.String = callaza_a_oValue.ToString();
						break;

					case SAPbouiCOM.BoFormItemTypes.it_EDIT:
						SAPbouiCOM.EditText callaza_l_sboEditTextDB_Edit = (SAPbouiCOM.EditText)callaza_l_sboCells.Item(callaza_a_iRow).Specific;
						callaza_l_sboEditTextDB_Edit.String = callaza_a_oValue.ToString();
						break;

					case SAPbouiCOM.BoFormItemTypes.it_EXTEDIT:
						SAPbouiCOM.EditText callaza_l_sboEditTextDB_ExtEdit = (SAPbouiCOM.EditText)callaza_l_sboCells.Item(callaza_a_iRow).Specific;
						callaza_l_sboEditTextDB_ExtEdit.String = callaza_a_oValue.ToString();
						break;

					case SAPbouiCOM.BoFormItemTypes.it_CHECK_BOX:
						SAPbouiCOM.CheckBox callaza_l_sboCheckBox = (SAPbouiCOM.CheckBox)callaza_l_sboCells.Item(callaza_a_iRow).Specific;
						callaza_l_sboCheckBox.Checked = callaza_a_oValue is bool ? (bool)callaza_a_oValue : (callaza_a_oValue.ToString() == callaza_l_sboCheckBox.ValOn || callaza_a_oValue.ToString() == bool.TrueString);
					
						break;

					case SAPbouiCOM.BoFormItemTypes.it_COMBO_BOX:

						SAPbouiCOM.ComboBox callaza_l_sboComboBox = null;
						try
						{
							callaza_l_sboComboBox = (SAPbouiCOM.ComboBox)callaza_l_sboCells.Item(callaza_a_iRow).Specific;						
							// First treats the value as an item index; if that throws, the catch
							// retries by matching it as an item value.
							callaza_l_sboComboBox.SelectExclusive(callaza_a_oValue, SAPbouiCOM.BoSearchKey.psk_Index);
						}
						catch
						{
							try
							{
								// If the value also matches no item by value, the empty catch
								// swallows the error, so no exception reaches the caller.
								callaza_l_sboComboBox.SelectExclusive(callaza_a_oValue, SAPbouiCOM.BoSearchKey.psk_ByValue);
							}
							catch{}
						}
						
						break;

					case SAPbouiCOM.BoFormItemTypes.it_OPTION_BUTTON:
						SAPbouiCOM.OptionBtn callaza_l_sboOptionButton = (SAPbouiCOM.OptionBtn)callaza_l_sboCells.Item(callaza_a_iRow).Specific;
					
						callaza_l_sboOptionButton.Selected = callaza_a_oValue is bool ? (bool)callaza_a_oValue : (callaza_a_oValue.ToString() == callaza_l_sboOptionButton.ValOn || callaza_a_oValue.ToString() == bool.TrueString);
						break;

					case SAPbouiCOM.BoFormItemTypes.it_STATIC:					
						SAPbouiCOM.StaticText callaza_l_sboStaticText = (SAPbouiCOM.StaticText)callaza_l_sboCells.Item(callaza_a_iRow).Specific;

						callaza_l_sboStaticText.Caption  = callaza_a_oValue.ToString();
						break;
				}
			}
			catch (Exception callaza_a_excep)
			{
				throw (callaza_a_excep);
			}
		}

		/// <summary>
		/// Resolves the matrix by UID and delegates. The column is named by its UID string because
		/// SetCellWithoutValidation takes a column UID.
		/// </summary>
		public void CALLAZA_m_SetMatrixCellValueWV(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrix, string callaza_a_sColumn, int callaza_a_iRow, string callaza_a_sValue)
		{
			try
			{
				SAPbouiCOM.Matrix callaza_l_sboMatrix = (Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrix).Specific;

				this.CALLAZA_m_SetMatrixCellValueWV(callaza_a_sboForm, callaza_l_sboMatrix, callaza_a_sColumn, callaza_a_iRow, callaza_a_sValue);
			}
			catch(Exception callaza_a_excep)
			{
				throw (callaza_a_excep);
			}		
		}

		/// <summary>
		/// Passes straight to the Matrix-only overload.
		/// </summary>
		public void CALLAZA_m_SetMatrixCellValueWV(SAPbouiCOM.Form callaza_a_sboForm, SAPbouiCOM.Matrix callaza_a_sboMatrix, string callaza_a_sColumn, int callaza_a_iRow, string callaza_a_sValue)
		{
			try
			{
				this.CALLAZA_m_SetMatrixCellValueWV(callaza_a_sboMatrix, callaza_a_sColumn, callaza_a_iRow, callaza_a_sValue);
			}
			catch (Exception callaza_a_excep)
			{
				throw (callaza_a_excep);
			}		
		}

		/// <summary>
		/// Sets the cell by row and column UID through SetCellWithoutValidation, so the cell's
		/// validation is not run.
		/// </summary>
		public void CALLAZA_m_SetMatrixCellValueWV(SAPbouiCOM.Matrix callaza_a_sboMatrix, string callaza_a_sColumn, int callaza_a_iRow, string callaza_a_sValue)
		{
			try
			{
				callaza_a_sboMatrix.SetCellWithoutValidation(callaza_a_iRow, callaza_a_sColumn, callaza_a_sValue);
			}
			catch (Exception callaza_a_excep)
			{
				throw (callaza_a_excep);
			}
		}

		/// <summary>
		/// Builds a data supply from the select statement and appends its records to the matrix.
		/// The data supply is disposed in finally, so it is released whether filling succeeds or
		/// throws.
		/// </summary>
		public void CALLAZA_m_SetMatrixFromDataSupply(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrixUID, string callaza_a_sSelect)
		{
			CALLAZA_DataSupply callaza_l_clsDataSupply = null;


			try
			{
				//  Fill DataSupply from query statement

				callaza_l_clsDataSupply = this.CALLAZA_m_GetDataSupply(callaza_a_sSelect);
				
				// Fill martix from DataSupply

				this.CALLAZA_m_SetMatrixFromDataSupply(callaza_a_sboForm, callaza_a_sMatrixUID, callaza_l_clsDataSupply);
				
			}
			catch (Exception callaza_a_excep)
			{
				throw (callaza_a_excep);
			}
			finally
			{
				//  Free memory

				if (callaza_l_clsDataSupply != null)
				{
					callaza_l_clsDataSupply.Dispose();
				}

			}
		}

		/// <summary>
		/// Appends one matrix row per data supply record; an empty data supply leaves the matrix
		/// untouched. Matrix column 0 is treated as the line number column, and every other column
		/// is filled through its bound user data source.
		/// </summary>
		public void CALLAZA_m_SetMatrixFromDataSupply(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrixUID, CALLAZA_DataSupply callaza_a_clsDataSupply)
		{
			SAPbouiCOM.UserDataSources callaza_l_sboUserDataSources = null;
			SAPbouiCOM.UserDataSource callaza_l_sboUserDataSource = null;
			SAPbouiCOM.UserDataSource callaza_l_sboLineNumberUserDataSource = null;

			SAPbouiCOM.Columns callaza_l_sboColumns = null;
			SAPbouiCOM.Matrix callaza_l_sboMatrix = null;

			
			ArrayList callaza_l_alUserDataSource = new ArrayList();
			ArrayList callaza_l_alColName = new ArrayList();
			
			string callaza_l_sUID = "";

			try
			{
			
				if (callaza_a_clsDataSupply.CALLAZA_p_Rows.Count > 0)
				{
					callaza_l_sboMatrix = (SAPbouiCOM.Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrixUID).Specific;
					callaza_l_sboColumns = callaza_l_sboMatrix.Columns;

					callaza_l_sboUserDataSources = callaza_a_sboForm.DataSources.UserDataSources;

			
					int callaza_l_iColumnCount = callaza_l_sboMatrix.Columns.Count;
				
					// Column 0's source gets the running line number. Each later column's source
					// is listed together with a fallback data supply column name, "Col" plus its
					// matrix index, so both lists stay aligned position by position.
					for (int callaza_l_i=0; callaza_l_i < callaza_l_iColumnCount; callaza_l_i++)
					{
						callaza_l_sUID = callaza_l_sboMatrix.Columns.Item(callaza_l_i).DataBind.Alias;
					
						if (callaza_l_i == 0)
						{
							callaza_l_sboLineNumberUserDataSource = callaza_l_sboUserDataSources.Item(callaza_l_sUID);
						}
						else
						{
							callaza_l_sboUserDataSource = callaza_l_sboUserDataSources.Item(callaza_l_sUID);
							callaza_l_alUserDataSource.Add(callaza_l_sboUserDataSource);
							callaza_l_alColName.Add("Col" + callaza_l_i.ToString());
						}
					}

					// Numbering continues from the rows already present: with 4 existing rows and
					// 2 records, the new rows get line numbers 5 and 6.
					int callaza_l_iRowNumber = callaza_l_sboMatrix.RowCount;
					CALLAZA_Row callaza_l_clsRow;
					int callaza_l_iEnum;

					foreach (CALLAZA_Row callaza_l_clsCurrentRow in callaza_a_clsDataSupply.CALLAZA_p_Rows)
					{
						callaza_l_clsRow = callaza_l_clsCurrentRow;
						callaza_l_iRowNumber = callaza_l_iRowNumber + 1;
						// Reset for each record, so callaza_l_iEnum indexes the source list and
						// the parallel Col name list from 0.
						callaza_l_iEnum = -1;
						
						foreach (SAPbouiCOM.UserDataSource callaza_l_sboColumnUserDataSource in callaza_l_alUserDataSource)
						{
							callaza_l_iEnum = callaza_l_iEnum + 1;
							// A data supply column named like the user data source UID is used
							// first; otherwise the value comes from the ColN name for that matrix
							// position. For example, with sources U_A at column 1 and U_B at
							// column 2, and a data supply holding U_A but not U_B, U_A is read by
							// name and U_B from Col2.
							if (callaza_a_clsDataSupply.CALLAZA_p_Columns.CALLAZA_m_Contains(callaza_l_sboColumnUserDataSource.UID))
							{
								callaza_l_sboColumnUserDataSource.ValueEx = callaza_l_clsRow.CALLAZA_p_Columns[callaza_l_sboColumnUserDataSource.UID].CALLAZA_p_Value;
							}
							else
							{
								callaza_l_sboColumnUserDataSource.ValueEx = callaza_l_clsRow.CALLAZA_p_Columns[callaza_l_alColName[callaza_l_iEnum].ToString()].CALLAZA_p_Value;
							}
						}

						callaza_l_sboLineNumberUserDataSource.ValueEx = callaza_l_iRowNumber.ToString();
					
						// Runs after all sources for this record are set. AddRow(1, -1) appends
						// one row that takes the values now held in the bound user data sources,
						// so setting the values must come before adding the row.
						callaza_l_sboMatrix.AddRow(1, -1);
					}
				}
			}
			catch (Exception callaza_a_excep)
			{
				throw (callaza_a_excep);
			}
			finally
			{
				// Drops the local references to the COM wrappers and lists; nothing is released
				// explicitly.
				callaza_l_alUserDataSource = null;
				callaza_l_alColName = null;

				callaza_l_sboLineNumberUserDataSource	= null;
				callaza_l_sboUserDataSource				= null;
				callaza_l_sboUserDataSources			= null;
				callaza_l_sboColumns					= null;
				callaza_l_sboMatrix						= null;
			}

		}

		/// <summary>
		/// Rebuilds the shared CALLAZA_p_MatrixCompanyMapping from the matrix columns, then passes
		/// it, with the changed records and the operation enum, to the overload that takes the
		/// mapping. The mapping is cleared first, so entries from an earlier call never carry over.
		/// </summary>
		public void CALLAZA_m_FillMatrixToCompany(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrix, string callaza_a_sCompanyUserTable, ArrayList callaza_a_alMatrixChangedRecords, callaza_enum_MatrixOperation callaza_a_Enum)
		{
			try
			{
				SAPbouiCOM.Matrix callaza_l_sboMatrix = (SAPbouiCOM.Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrix).Specific;
				SAPbouiCOM.Columns callaza_l_sboColumns = callaza_l_sboMatrix.Columns;

				SAPbouiCOM.UserDataSources callaza_l_sboUserDataSources = callaza_a_sboForm.DataSources.UserDataSources;
			
				CALLAZA_p_MatrixCompanyMapping.CALLAZA_m_ClearMapping();

				// Starts at -1 so the first increment numbers the first column 0. Column 0 gets no
				// mapping, column 1 is mapped as the primary key, and columns from 2 on are mapped
				// only when their bind alias contains "_CALLAZA_".
				int callaza_l_iColumnNbr = -1;
				string callaza_l_sColumnUID;
				string callaza_l_sMatrixUDSUID;
				string callaza_l_sCompanyRecordFieldName;

				foreach (Column callaza_l_sboColumn in callaza_l_sboColumns)
				{
					callaza_l_iColumnNbr++;

					callaza_l_sColumnUID = callaza_l_sboColumn.UniqueID;
					callaza_l_sMatrixUDSUID = callaza_l_sboColumns.Item(callaza_l_sboColumn.UniqueID).DataBind.Alias;

					// The field name is looked up for every column, including column 0 and columns
					// that end up unmapped.
					callaza_l_sCompanyRecordFieldName = CALLAZA_m_ConvertMatrixColumnUDS_ToFieldName(callaza_l_sMatrixUDSUID, callaza_a_sCompanyUserTable);

					if (callaza_l_iColumnNbr == 1)
					{
						CALLAZA_p_MatrixCompanyMapping.CALLAZA_m_AddMappingValuesPK(callaza_l_sColumnUID, callaza_l_sCompanyRecordFieldName);
					}
					else
					{
						if (callaza_l_iColumnNbr > 1)
						{
							if (callaza_l_sMatrixUDSUID.IndexOf("_CALLAZA_") != -1)
							{
								CALLAZA_p_MatrixCompanyMapping.CALLAZA_m_AddMappingValues(callaza_l_sColumnUID, callaza_l_sCompanyRecordFieldName);
							}
						}
					}
				}

				this.CALLAZA_m_FillMatrixToCompany(callaza_a_sboForm, callaza_a_sMatrix, callaza_a_sCompanyUserTable, callaza_a_alMatrixChangedRecords, this.CALLAZA_p_MatrixCompanyMapping, callaza_a_Enum);
			}
			catch (Exception callaza_a_excep)
			{
				throw (callaza_a_excep);
			}
		}

		#endregion Matrix Operations

	}
}
