using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

namespace CALLAZA.Base.Form
{
    /// <summary>
    /// CALLAZA_ColumnMtx를 관리하는 컬렉션 클래스 입니다.
    /// 각각의 컬럼은 Name 과 Index 로 찾아 가져올 수 있습니다.
    /// </summary>
    public class CALLAZA_ColumnsMtx : System.Collections.CollectionBase
    {
        /// <summary>
        /// CALLAZA_ColumnsMtx 컬렉션 클래스의 지정된 컬럼 UID로
        /// CALLAZA_ColumnMtx 개체를 빠르게 찾아오기위해 UID값으로만
        /// 조거만들 저장하는 Private 멤버 입니다.    
        /// 
        /// 사용자는 arrayList에 CALLAZA_ColumnMtx 컬렉션의
        /// Name이 저장되어 있음을 염두하시기 바랍니다.
        /// </summary>
        private System.Collections.ArrayList callaza_i_alNames;

        /// <summary>
        /// CALLAZA_ColumnsMtx 컬렉션의 상위 Matrix 객체 저장
        /// </summary>
        private CALLAZA_Matrix callaza_i_clsMatrix;
        /// <summary>
        /// Key under which CALLAZA_Lang looks up this class's error messages; changing it changes
        /// which messages are found.
        /// </summary>
        private string callaza_i_sBaseFormName = "CALLAZA_ColumnsMtx";

        /// <summary>
        /// CALLAZA_ColumnsMtx 생성자 입니다.
        /// </summary>
        /// <param name="callaza_a_clsMatrix">상위 CALLAZA_Matrix</param>
        public CALLAZA_ColumnsMtx(CALLAZA_Matrix callaza_a_clsMatrix)
        {
            this.callaza_i_clsMatrix = callaza_a_clsMatrix;
            // UIDs are unique in this collection. CALLAZA_m_Add(string) returns null instead of
            // throwing when the UID already exists, and CALLAZA_m_Add with a column object returns
            // false in that case.
            callaza_i_alNames = new System.Collections.ArrayList();
        }

        /// <summary>
        /// 상위 CALLAZA_Matrix에 대한 클래스를 반환합니다.
        /// </summary>
        public CALLAZA_Matrix CALLAZA_p_ParentMatrix
        {
            get { return callaza_i_clsMatrix; }
        }

        /// <summary>
        /// 값이 변경된 컬럼만을 반환합니다.
        /// </summary>
        public CALLAZA_ColumnsMtx CALLAZA_p_ColumnsChanged
        {
            get
            {
                // A new collection is built on each get. It holds the same column objects but its
                // own name list, so adding to or removing from the result leaves this collection
                // unchanged.
                CALLAZA_ColumnsMtx callaza_l_cColumns = new CALLAZA_ColumnsMtx(callaza_i_clsMatrix);
                foreach (CALLAZA_ColumnMtx callaza_l_cColumn in this)
                {
                    if (callaza_l_cColumn.CALLAZA_p_ValueChanged == true)
                    {
                        // Never rejected, since the UIDs in this collection are already unique.
                        callaza_l_cColumns.CALLAZA_m_Add(callaza_l_cColumn);
                    }
                }
                return callaza_l_cColumns;
            }
        }

        /// <summary>
        /// 필수 입력 컬럼만을 반환합니다.
        /// </summary>
        public CALLAZA_ColumnsMtx CALLAZA_p_MandatoryColumns
        {
            get
            {
                // Like the changed-columns filter, this is a fresh collection sharing the same
                // column objects and rebuilt on every get.
                CALLAZA_ColumnsMtx callaza_l_cCloumns = new CALLAZA_ColumnsMtx(callaza_i_clsMatrix);
                foreach (CALLAZA_ColumnMtx callaza_l_cColumn in this)
                {
                    if (callaza_l_cColumn.CALLAZA_p_Mandatory == true)
                    {
                        callaza_l_cCloumns.CALLAZA_m_Add(callaza_l_cColumn);
                    }
                }
                return callaza_l_cCloumns;
            }
        }

        /// <summary>
        /// CALLAZA_ColumnsMtx 컬렉션 내에서 컬럼 UID가 일치하는 CALLAZA_ColumnMtx를 반환합니다.
        /// 이에 대한 ColumnMtx가 CALLAZA_ColumnsMtx에 없을 경우는 IndexOutOfRangeException를 발생시킵니다.
        /// </summary>
        /// <param name="callaza_a_sColumnUID">인덱스를 찾으려는 Column의 ColumnUID</param>
        /// <returns>CALLAZA_ColumnsMtx컬렉션의 지정된 컬럼UID의 Column입니다.</returns>
        public CALLAZA_ColumnMtx this[string callaza_a_sColumnUID]
        {
            // Matches the exact UID only; aliases are found through CALLAZA_m_Contains instead.
            get
            {
                // 반환될 붙일형식 변수 선언
                CALLAZA_ColumnMtx callaza_l_cColumnMtx = null;

                // 에러메시지 스트링 선언
                string callaza_l_sErrMsg = string.Empty;

                // 검색조건값으로 인덱스를 검색한다
                int callaza_l_iIndex = this.callaza_i_alNames.IndexOf(callaza_a_sColumnUID);

                // 인덱스가 존재 한다면
                if (callaza_l_iIndex != -1)
                {
                    // 인덱스의 컬럼 붙일형식 변수에 저장
                    callaza_l_cColumnMtx = (CALLAZA_ColumnMtx)List[callaza_l_iIndex];
                }
                else // 인덱스가 없다면
                {
                    // 에러메시지를 메시지 매치핑 함수에서 가져옴
                    callaza_l_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName,
                        "CALLAZA_ColumnMtx_01");

                    // 메시지에 전달받은 인자값을 넣는다
                    callaza_l_sErrMsg = callaza_l_sErrMsg.Replace("%par1%", callaza_a_sColumnUID);

                    // 인덱스 범위 초과 에러발생
                    throw new System.IndexOutOfRangeException(callaza_l_sErrMsg);
                }

                // 결과값 리턴
                return callaza_l_cColumnMtx;
            }
        }

        /// <summary>
        /// CALLAZA_ColumnsMtx 컬렉션 내에서 지정된 인덱스에 있는 CALLAZA_ColumnMtx 괴체를 반환합니다.
        /// 인덱스가 CALLAZA_ColumnsMtx 컬렉션 범위내의 유효한 값이 아닐 경우에는 IndexOutOfRangeException를 
        /// 발생시킵니다.
        /// </summary>
        /// <param name="callaza_a_iIndex">찾으려는 CALLAZA_ColumnMtx의 인덱스</param>
        /// <returns>CALLAZA_ColumnsMtx컬렉션의 지정된 인덱스에 있는 CALLAZA_ColumnMtx입니다.
        /// </returns>
        public CALLAZA_ColumnMtx this[int callaza_a_iIndex]
        {
            // The range is checked here so that an invalid index raises IndexOutOfRangeException
            // with the localized message, not the ArgumentOutOfRangeException the underlying list
            // would give.
            get
            {
                // 반환될 상자형식 변수 선언
                CALLAZA_ColumnMtx callaza_l_cColumnMtx = null;

                // 에러메시지 스트링 선언
                string callaza_l_sErrMsg = string.Empty;

                // 인덱스가 유효하다면
                if (callaza_a_iIndex >= 0 && callaza_a_iIndex < List.Count)
                {
                    // 컬럼 상자형식변수에 저장한다
                    callaza_l_cColumnMtx = (CALLAZA_ColumnMtx)List[callaza_a_iIndex];
                }
                else // 범위를 벗어났다면
                {
                    // 에러메시지를 메시지 매치핑 함수에서 가져옴
                    callaza_l_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName,
                        "CALLAZA_ColumnMtx_02");

                    // 메시지에 전달받은 인자값을 넣는다
                    callaza_l_sErrMsg = callaza_l_sErrMsg.Replace("%par1%", callaza_a_iIndex.ToString());
                    
                    // 인덱스 범위 초과 에러발생
                    throw new System.IndexOutOfRangeException(callaza_l_sErrMsg);
                }

                // 결과값 리턴
                return callaza_l_cColumnMtx;
            }
        }

        /// <summary>
        /// CALLAZA_ColumnsMtx 컬렉션 내에서 지정된 CALLAZA_ColumnMtx 객체를 찾아 반환합니다.
        /// 해당 컬럼이 없을 경우는 IndexOutOfRangeException을 발생시킵니다.
        /// </summary>
        /// <param name="callaza_a_clsColumnMtx">찾으려는 CALLAZA_ColumnMtx</param>
        /// <returns>CALLAZA_ColumnsMtx컬렉션의 지정된 CALLAZA_ColumnMtx입니다.</returns>
        public CALLAZA_ColumnMtx this[CALLAZA_ColumnMtx callaza_a_clsColumnMtx]
        {
            // List.IndexOf compares with Equals, so the stored element found that way is returned.
            // The error message uses the argument's UID.
            get
            {
                // 반환될 붙일형식 변수 선언
                CALLAZA_ColumnMtx callaza_l_cColumnMtx = null;

                // 에러메시지 스트링 선언
                string callaza_l_sErrMsg = string.Empty;

                // 검색조건값으로 인덱스를 검색한다
                int callaza_l_iIndex = this.List.IndexOf(callaza_a_clsColumnMtx);

                // 인덱스가 존재 한다면
                if (callaza_l_iIndex != -1)
                {
                    // 인덱스의 컬럼 붙일형식 변수에 저장
                    callaza_l_cColumnMtx = (CALLAZA_ColumnMtx)List[callaza_l_iIndex];
                }
                else // 인덱스가 없다면
                {
                    // 에러메시지를 메시지 매치핑 함수에서 가져옴
                    callaza_l_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName,
                        "CALLAZA_ColumnMtx_03");

                    // 메시지에 전달받은 인자값을 넣는다
                    callaza_l_sErrMsg = callaza_l_sErrMsg.Replace("%par1%", callaza_a_clsColumnMtx.CALLAZA_p_ColumnUID);
                    
                    // 인덱스 범위 초과 에러발생
                    throw new System.IndexOutOfRangeException(callaza_l_sErrMsg);
                }

                // 결과값 리턴
                return callaza_l_cColumnMtx;
            }
        }

        /// <summary>
        /// CALLAZA_ColumnsMtx 컬렉션에 새로운 컬럼을 추가합니다.
        /// </summary>
        /// <param name="callaza_a_sColumnUID">추가할 컬럼UID</param>
        /// <returns>추가한 CALLAZA_ColumnMtx 객체를 반환합니다.</returns>
        public CALLAZA_ColumnMtx CALLAZA_m_Add(string callaza_a_sColumnUID)
        {
            // 반환될 상자형식 변수 선언
            CALLAZA_ColumnMtx callaza_l_cColumnMtx = null;

            // 리스트에 컬럼UID가 없다면
            if (callaza_i_alNames.Contains(callaza_a_sColumnUID) == false)
            {
                // CALLAZA_Matrix 컬럼 객체형식을 생성
                callaza_l_cColumnMtx = new CALLAZA_ColumnMtx(callaza_a_sColumnUID, this);

                // 인자값을 callaza_i_alName 리스트에 저장
                callaza_i_alNames.Add(callaza_a_sColumnUID);

                // 컬렉션 클래스에 컬럼을 추가
                List.Add(callaza_l_cColumnMtx);
            }

            // 컬럼 붙일형식 변수 리턴
            return callaza_l_cColumnMtx;
        }

        /// <summary>
        /// CALLAZA_ColumnsMtx 컬렉션에 CALLAZA_ColumnMtx를 추가합니다.
        /// </summary>
        /// <param name="callaza_a_clsColumnMtx">추가할 CALLAZA_ColumnMtx입니다.</param>
        /// <returns>컬럼이 추가되었는지 여부를 반환합니다.</returns>
        public bool CALLAZA_m_Add(CALLAZA_ColumnMtx callaza_a_clsColumnMtx)
        {
            // 반환될 상자형식 변수 선언
            bool callaza_l_bReturn = false;

            // 리스트에 컬럼UID가 없다면
            if (callaza_i_alNames.Contains(callaza_a_clsColumnMtx.CALLAZA_p_ColumnUID) == false)
            {
                // 컬럼 UID를 arraylist에 저장
                callaza_i_alNames.Add(callaza_a_clsColumnMtx.CALLAZA_p_ColumnUID);

                // 컬렉션 클래스에 컬럼을 추가
                List.Add(callaza_a_clsColumnMtx);

                // 처리결과 True 대입
                callaza_l_bReturn = true;
            }

            // 결과값 리턴
            return callaza_l_bReturn;
        }

        /// <summary>
        /// CALLAZA_ColumnsMtx 컬렉션에서 지정된 컬럼 UID의 컬럼을 제거합니다.
        /// </summary>
        /// <param name="callaza_a_sColumnUID">제거할 컬럼UID입니다.</param>
        public bool CALLAZA_m_Remove(string callaza_a_sColumnUID)
        {
            // 처리 결과 반환값
            bool callaza_l_bReturn = false;

            // 리스트에서 전달 받은 인자값에 해당하는 인덱스를 검색한다
            int callaza_l_intIndex = callaza_i_alNames.IndexOf(callaza_a_sColumnUID);

            // 인덱스 검색결과 값이 -1이 아니라면 리스트에 존재한다는 뜻이니
            if (callaza_l_intIndex != -1)
            {
                // 컬렉션 클래스에서 해당 인덱스를 제거
                List.RemoveAt(callaza_l_intIndex);
                // The matching name is dropped by OnRemoveComplete, not here. The method either
                // returns true or throws, so false is never returned.
                callaza_l_bReturn = true;
            }
            else // 리스트에 없다면
            {
                // 전달 받은 UID가 잘못되었다는 오류를 발생시킴
                throw new System.IndexOutOfRangeException(
                    CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName,
                    "CALLAZA_m_Remove_01"));
            }

            // 처리결과 리턴
            return callaza_l_bReturn;
        }

        /// <summary>
        /// CALLAZA_ColumnsMtx 컬렉션에서 지정된 CALLAZA_ColumnMtx의 컬럼을 제거합니다.
        /// </summary>
        /// <param name="callaza_a_clsColumnMtx">제거할 CALLAZA_ColumnMtx</param>
        public bool CALLAZA_m_Remove(CALLAZA_ColumnMtx callaza_a_clsColumnMtx)
        {
            // 처리 결과 반환값
            bool callaza_l_bReturn = false;

            // 리스트에서 전달 받은 인자값에 해당하는 인덱스를 검색한다
            int callaza_l_intIndex = callaza_i_alNames.IndexOf(callaza_a_clsColumnMtx.CALLAZA_p_ColumnUID);

            // 인덱스 검색결과 값이 -1이 아니라면 리스트에 존재한다는 뜻이니
            if (callaza_l_intIndex != -1)
            {
                // 컬렉션 클래스에서 해당 인덱스를 제거
                List.RemoveAt(callaza_l_intIndex);
                // The match is by UID, not by reference, so a different object carrying the same
                // UID removes the stored column. The name entry is removed through
                // OnRemoveComplete.
                callaza_l_bReturn = true;
            }
            else // 리스트에 없다면
            {
                // 전달 받은 UID가 잘못되었다는 오류를 발생시킴
                throw new System.IndexOutOfRangeException(
                    CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName,
                    "CALLAZA_m_Remove_02"));
            }

            // 처리결과 리턴
            return callaza_l_bReturn;
        }

        /// <summary>
        /// CALLAZA_ColumnsMtx 컬렉션에 특정 컬럼 UID 또는 Alias가 포함되어 있는지를 판단하여 반환 합니다.
        /// </summary>
        /// <param name="callaza_a_sColumnUID_OR_ColumnAlias">확인하고자 하는 컬럼UID또는 컬럼 Alias</param>
        /// <returns>CALLAZA_ColumnsMtx 컬렉션에 특정 컬럼 ColumnUID가 포함되어 있는지를 나타내는값</returns>
        public bool CALLAZA_m_Contains(string callaza_a_sColumnUID_OR_ColumnAlias)
        {
            CALLAZA_ColumnMtx callaza_l_clsColumn;
            return this.CALLAZA_m_Contains(callaza_a_sColumnUID_OR_ColumnAlias, out callaza_l_clsColumn);
        }

        /// <summary>
        /// CALLAZA_ColumnsMtx 컬렉션에 특정 컬럼 UID 또는 Alias가 포함되어 있는지를 판단하여 반환 합니다.
        /// </summary>
        /// <param name="callaza_a_sColumnUID_OR_ColumnAlias">확인하고자 하는 컬럼UID또는 컬럼 Alias</param>
        /// <param name="callaza_a_clsColumnMtx">( Out ) 전달받은 UID 또는 Alias와 일치하는 첫번째 CALLAZA_ColumnMtx</param>
        /// <returns>CALLAZA_ColumnsMtx 컬렉션에 특정 컬럼UID가 포함되어 있는지를 나타내는값</returns>
        public bool CALLAZA_m_Contains(string callaza_a_sColumnUID_OR_ColumnAlias, 
                                    out CALLAZA_ColumnMtx callaza_a_clsColumnMtx)
        {
            bool callaza_l_bReturn = false;
            // The out value stays null whenever false is returned.
            callaza_a_clsColumnMtx = null;
            if (callaza_i_alNames.Contains(callaza_a_sColumnUID_OR_ColumnAlias))
            {
                // Cannot throw here, because the UID was just found in callaza_i_alNames.
                callaza_a_clsColumnMtx = this[callaza_a_sColumnUID_OR_ColumnAlias];
                callaza_l_bReturn = true;
            }
            else
            {
                foreach (CALLAZA_ColumnMtx callaza_l_cColumn in this)
                {
                    // Alias matching is reached only when no column has this exact UID, so a UID
                    // match always wins over an alias held by another column. Aliases are compared
                    // with ordinal, case-sensitive string equality, and the first match in
                    // insertion order is returned.
                    if (callaza_l_cColumn.CALLAZA_p_ColumnAlias == callaza_a_sColumnUID_OR_ColumnAlias)
                    {
                        callaza_a_clsColumnMtx = callaza_l_cColumn;
                        callaza_l_bReturn = true;
                        break;
                    }
                }
            }
            return callaza_l_bReturn;
        }

        /// <summary>
        /// 모든 컬럼의 CALLAZA_p_ValueChanged 속성을 초기화 합니다.
        /// </summary>
        public void CALLAZA_m_ResetColumnsChangedProperty()
        {
            // Because column objects are shared, this also resets columns held by filtered
            // collections taken from this one.
            foreach (CALLAZA_ColumnMtx callaza_l_cColumn in this)
            {
                callaza_l_cColumn.CALLAZA_p_ValueChanged = false;
            }
        }

        /// <summary>
        /// 컬렉션에서 항목이 제거된 후 callaza_i_alNames 리스트에서도 같은 인덱스의 항목을 제거합니다.
        /// </summary>
        /// <param name="index">제거할 값으로 리스트에서 가지는 인덱스</param>
        /// <param name="value">제거할 값</param>
        protected override void OnRemoveComplete(int index, object value)
        {
            // Keeps callaza_i_alNames parallel to List, so the name at index i is always the UID
            // of the column at index i, and every lookup by UID depends on that. This hook runs
            // for every removal through List, including the inherited public RemoveAt. The Remove
            // methods must therefore not delete the name themselves, or a second entry would go.
            // Inserts have no such hook, so any new way of adding must put the UID into
            // callaza_i_alNames at the same index as the column.
            callaza_i_alNames.RemoveAt(index);            

            base.OnRemoveComplete(index, value);
        }

        /// <summary>
        /// 컬렉션이 지워진 후 callaza_i_alNames 리스트도 함께 지웁니다.
        /// </summary>
        protected override void OnClearComplete()
        {
            // Runs after the inherited public Clear as well. Without it, stale names would stay
            // behind and make later CALLAZA_m_Add calls skip those UIDs.
            callaza_i_alNames.Clear();

            base.OnClearComplete();
        }

    }
}
