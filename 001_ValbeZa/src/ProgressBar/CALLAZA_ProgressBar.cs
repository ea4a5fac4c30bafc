using System;

using SAPbouiCOM;

namespace CALLAZA.Base.ProgressBar
{
    /// <summary>
    /// 프로그레스 바를 구현해 주는 클래스입니다.
    /// 어레이에 10개의 합계가 있으며, 현재 값이 5일때 다음처럼 얼마나 채워 졌는지를 % 개념으로 표시해 줍니다. 
    /// Progress Bar = ########## 
    ///              #####     
    /// </summary>
    public class CALLAZA_ProgressBar
    {
        private EditText  callaza_i_sboEditText;                 // 프로그레스바 에디트 텍스트
        private long callaza_i_lProgressCurrentValue = 0;        // 작업 진행 현재 개수
        private long callaza_i_lProgressMaxValue = 0;            // 작업 진행 총 개수
        private long callaza_i_lCountOfLastDrawingSigns = 0;     // 바로 전 프로그레스바 그려진 표시 개수
        private long callaza_i_lCountOfDrawingSigns = 0;         // 현재 프로그레스바 에디트 텍스트에 그려진 표시 개수
        private long callaza_i_lCountOfSignsPerProgressBar = 0;  // 프로그레스바 에디트 텍스트당 그려진 최대 표시 개수

        // 프로그레스바 표시 문자
        private string callaza_i_sSignValue = "|";

        /// <summary>
        /// 프로그레스바 그리기 생성자
        /// </summary>
        /// <param name="callaza_a_sboForm">폼</param>
        /// <param name="callaza_a_sboEditTextUid">그려질 곳</param>
        public CALLAZA_ProgressBar(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sboEditTextUid)
        {
            long callaza_l_lQuotient = 0;                // 그려질 곳의 폭을 문자폭으로 나눈 몫
            long callaza_l_lremainder = 0;
            SAPbouiCOM.Item callaza_l_sboItem = null;
            long callaza_l_lEditTextWidht = 0;           // 그려질 곳의 폭

            callaza_l_sboItem = callaza_a_sboForm.Items.Item(callaza_a_sboEditTextUid);
            callaza_i_sboEditText = (SAPbouiCOM.EditText)(callaza_l_sboItem.Specific);

            // Width is read before the Item's COM reference is released. The EditText taken from
            // Specific is kept for drawing.
            callaza_l_lEditTextWidht = callaza_l_sboItem.Width;
            if (callaza_l_sboItem != null)
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_l_sboItem);
                callaza_l_sboItem = null;
            }

            // One sign per 4 units of width, with the remainder dropped: a width of 130 gives 32
            // signs.
            callaza_l_lQuotient = Math.DivRem(callaza_l_lEditTextWidht, 4, out callaza_l_lremainder);
            callaza_i_lCountOfSignsPerProgressBar = callaza_l_lQuotient;
        }

        /// <summary>
        /// 작업 진행 현재값 프로퍼티 입니다. 최초 사용시에는 값을 설정 해 두어야 합니다.
        /// </summary>
        public long CALLAZA_p_ProgressCurrentValue
        {
            set
            {
                callaza_i_lProgressCurrentValue = value;
            }
            get
            {
                return callaza_i_lProgressCurrentValue;
            }
        }

        /// <summary>
        /// 작업 진행 총값 프로퍼티 입니다. 최초 사용시에는 값을 설정 해 두어야 합니다.
        /// </summary>
        public long CALLAZA_p_ProgressMaxValue
        {
            set
            {
                callaza_i_lProgressMaxValue = value;
            }
            get
            {
                return callaza_i_lProgressMaxValue;
            }
        }

        /// <summary>
        /// 프로그레스바 에디트 텍스트에 그려진 표시 개수를 반환해 주는 프로퍼티 입니다.
        /// </summary>
        public long CALLAZA_p_CountOfDrawingSigns
        {
            get
            {
                return callaza_i_lCountOfDrawingSigns;
            }
        }

        /// <summary>
        /// 프로그레스바의 작업 진행율을 갱신 해 줍니다.
        /// </summary>
        public void CALLAZA_m_Refresh()
        {
            // The maximum must be set above zero first, because with 0 the float division gives
            // infinity or NaN instead of throwing. A current value above the maximum gives a rate
            // over 1 and more signs than the width holds, since nothing clamps it.
            float callaza_l_fOperationRate;

            //======================================================
            // 1. 현재 진행율과 프로그래스바 표시를 계산해 낸다.
            //======================================================
            callaza_l_fOperationRate = (float)callaza_i_lProgressCurrentValue / (float)callaza_i_lProgressMaxValue;
            float callaza_l_fCALLAZA_p_CountOfDrawingSigns = callaza_l_fOperationRate * callaza_i_lCountOfSignsPerProgressBar;
            // Floor means a sign appears only once its full share is reached. For example, 50 of
            // 200 with 32 signs gives 0.25 × 32 = 8 signs, and a result of 7.9 would draw 7.
            callaza_i_lCountOfDrawingSigns = (long)Math.Floor(callaza_l_fCALLAZA_p_CountOfDrawingSigns);

            //======================================================
            // 2. 프로그래스바 에디트 텍스트 표시 문자와 진행율을 표시함
            //======================================================
            if (callaza_i_lCountOfDrawingSigns > callaza_i_lCountOfLastDrawingSigns)    // 갱신의 필요성이 있으면
            {
                // The bar is redrawn only when it grows. A lower value leaves the longer bar on
                // screen until CALLAZA_m_Restore resets this count.
                callaza_i_lCountOfLastDrawingSigns = callaza_i_lCountOfDrawingSigns;
                
                string callaza_l_sDrawingSignString = "";
                for (Int64 i = 0; i < callaza_i_lCountOfDrawingSigns; i++)
                {
                    callaza_l_sDrawingSignString = callaza_l_sDrawingSignString + callaza_i_sSignValue;
                }
                callaza_i_sboEditText.String = callaza_l_sDrawingSignString;
            }
        }

        /// <summary>
        /// 프로그레스바의 값을 초기화 해 줍니다.
        /// </summary>
        public void CALLAZA_m_Restore()
        {
            callaza_i_lProgressCurrentValue = 0;
            callaza_i_lProgressMaxValue = 0;
            // Resetting the last count lets the next Refresh redraw from the start. The edit text
            // keeps its current string until then.
            callaza_i_lCountOfLastDrawingSigns = 0;
            callaza_i_lCountOfDrawingSigns = 0;
        }

    }
}
