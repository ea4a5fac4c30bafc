/*
 * Keeps the matrices of one form in two lists that must stay aligned by position: the base
 * collection holds the matrix objects and a parallel list holds their UIDs. Adding writes the UID
 * and the object at the same index. Lookup by UID finds the position in the name list and reads
 * the object at that position. Removal goes through the base list, and the completion hooks then
 * drop the matching name. The switch methods show one matrix and hide all the others.
 */
using System;
using System.Collections;

namespace CALLAZA.Base.Form	
{
	public class CALLAZA_Matrixes : CollectionBase
	{
		/// <summary>
		/// The UID at each index belongs to the matrix at the same index in List, and the string
		/// indexer and both Remove overloads depend on that alignment.
		/// </summary>
		private ArrayList	callaza_i_alNames;
		private CALLAZA_Form	callaza_i_clsForm;


		private string callaza_i_sBaseFormName="CALLAZA_Matrixes";

		public CALLAZA_Matrixes(CALLAZA_Form callaza_a_clsForm) 
		{
			callaza_i_clsForm	= callaza_a_clsForm;
			callaza_i_alNames	= new ArrayList();
		}


		public CALLAZA_Form CALLAZA_p_ParentForm
		{
			get 
			{
				return callaza_i_clsForm;
			}
		}

		// Item (read only)
		public CALLAZA.Base.Form.CALLAZA_Matrix this[string callaza_a_sMatrixUID]
		{
			get 
			{
				CALLAZA_Matrix	rtnValue	= null;

				// ArrayList.IndexOf compares UIDs with string equality, so the lookup is
				// case-sensitive, and an unknown UID throws instead of returning null.
				int			iIt			= callaza_i_alNames.IndexOf(callaza_a_sMatrixUID);
				string errMsg			= string.Empty;

				if (iIt != -1)
				{	
					rtnValue =(CALLAZA.Base.Form.CALLAZA_Matrix)List[iIt];
				}
				else
				{	
					errMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName,"CALLAZA_Matrix_01");
					throw new System.IndexOutOfRangeException(errMsg + " {" + callaza_a_sMatrixUID + "} !");
				}

				return rtnValue;
			}
		}


		// Item (read only)
		public CALLAZA.Base.Form.CALLAZA_Matrix this[int callaza_a_iIndex]
		{
			get 
			{
				CALLAZA_Matrix	rtnValue	= null;
				string		errMsg   = string.Empty;
				if (callaza_a_iIndex >= 0 && callaza_a_iIndex < List.Count)				
				{	
					rtnValue = (CALLAZA.Base.Form.CALLAZA_Matrix)List[callaza_a_iIndex];
				}
				else
				{				
					errMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName,"CALLAZA_Matrix_02");
					throw new System.IndexOutOfRangeException(errMsg + 
															" [" + 
															callaza_a_iIndex.ToString()  + 
															"] !");
				}

				return rtnValue;
			}
		}


		// Item (read only)
		public CALLAZA.Base.Form.CALLAZA_Matrix this[CALLAZA_Matrix callaza_a_clsMatrix]
		{
			get 
			{
				CALLAZA_Matrix rtnValue = null;

				// This search runs on List with the matrix's own Equals rather than through the
				// UID list; when it fails, the thrown message quotes the argument's UID.
				int iIt = List.IndexOf(callaza_a_clsMatrix);
				string errMsg=string.Empty;

				if (iIt != -1)
				{
					rtnValue = (CALLAZA.Base.Form.CALLAZA_Matrix)List[iIt];
				}
				else
				{	
					errMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName,"CALLAZA_Matrix_03");
					throw new System.IndexOutOfRangeException(errMsg + " {" + 
															callaza_a_clsMatrix.CALLAZA_p_MatrixUID + 
															"} !");
				}

				return rtnValue;
			}
		}


		// Add (just name)
		public CALLAZA_Matrix CALLAZA_m_Add(string callaza_a_sMatrixUID)
		{
			// A UID that is already present returns null and leaves both lists unchanged;
			// otherwise the new matrix is created with this collection as its owner.
			CALLAZA_Matrix rtnValue;

			// If already exists or not ...
			if (! callaza_i_alNames.Contains(callaza_a_sMatrixUID))
			{
				rtnValue = new CALLAZA_Matrix(callaza_a_sMatrixUID, this); 
				callaza_i_alNames.Add(callaza_a_sMatrixUID);
				List.Add(rtnValue);
			}
			else
			{
				rtnValue = null;
			}

			return rtnValue;
		}


		// Add
		public bool CALLAZA_m_Add(CALLAZA_Matrix callaza_a_clsMatrix)
		{
			// Uses the same duplicate rule but reports it as false, and the given matrix is stored
			// as passed.
			bool rtnValue = false;

			// If already exists or not ...
			if (! callaza_i_alNames.Contains(callaza_a_clsMatrix.CALLAZA_p_MatrixUID))
			{
				callaza_i_alNames.Add(callaza_a_clsMatrix.CALLAZA_p_MatrixUID);
				List.Add(callaza_a_clsMatrix);
				rtnValue = true;
			}

			return rtnValue;
		}

		// Remove
		public bool CALLAZA_m_Remove(string callaza_a_sMatrixUID)
		{
			// An unknown UID throws, so the method only ever returns true.
			bool rtnValue = false;

			int iIt = callaza_i_alNames.IndexOf(callaza_a_sMatrixUID);
			if (iIt != -1)
			{
				// RemoveAt on List triggers OnRemoveComplete with the same index, which removes
				// the UID. For example, with names [A,B,C], removing "B" finds index 1, drops the
				// matrix at 1, and the hook then drops "B".
				List.RemoveAt(iIt);
				rtnValue = true;
			}
			else
				throw new System.IndexOutOfRangeException(
					CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName,"CALLAZA_m_Remove_01"));

			return rtnValue;
		}


		// Remove 
		public bool CALLAZA_m_Remove(CALLAZA_Matrix callaza_a_clsMatrix)
		{
			bool rtnValue = false;

			int iIt = callaza_i_alNames.IndexOf(callaza_a_clsMatrix.CALLAZA_p_MatrixUID);
			if (iIt != -1)
			{
				List.RemoveAt(iIt);
				rtnValue = true;
			}
			else
				throw new System.IndexOutOfRangeException(
					CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName,"CALLAZA_m_Remove_02"));

			return rtnValue;
		}


		// Contains 
		public bool CALLAZA_m_Contains(string callaza_a_sMatrixUID)
		{
			return callaza_i_alNames.Contains(callaza_a_sMatrixUID);
		}


		public void CALLAZA_m_SwitchMatrixEnable(string callaza_a_sMatrixUID)
		{
			// Show only the given matrix, hide all others
			foreach (CALLAZA_Matrix clsMatrix in this)
			{
				// Each matrix whose UID matches is shown and all others are hidden; an unknown UID
				// hides every matrix.
				if (clsMatrix.CALLAZA_p_MatrixUID == callaza_a_sMatrixUID)
				{
					clsMatrix.CALLAZA_p_SboItem.Visible = true;
				}
				else
				{	
					clsMatrix.CALLAZA_p_SboItem.Visible = false;
				}
			}
		}


		public void CALLAZA_m_SwitchMatrixEnable(CALLAZA_Matrix callaza_a_clsMatrix)
		{
			// Show only the given matrix, hide all others
			foreach (CALLAZA_Matrix clsMatrix in this)
			{
				if (clsMatrix.Equals(callaza_a_clsMatrix))
				{
					clsMatrix.CALLAZA_p_SboItem.Visible = true;
				}
				else
				{	
					clsMatrix.CALLAZA_p_SboItem.Visible = false;
				}
			}
		}


		// Events

		protected override void OnRemoveComplete(int index, object value)
		{
			// Runs after any removal through List and drops the UID at the same index, which keeps
			// the two lists aligned.
			callaza_i_alNames.RemoveAt(index);
			base.OnRemoveComplete(index, value);
		}


		protected override void OnClearComplete()
		{
			// Clear empties List first, then this hook empties the names, so both lists end up
			// empty together.
			callaza_i_alNames.Clear();
			base.OnClearComplete();
		}
	}	// CALLAZA_Matrixes
}	// CALLAZA.Base.Form 
