using System;
using System.Collections.Generic;
using System.IO;

using SAPbobsCOM;
using SAPbouiCOM;
using CALLAZA.Base.AddOn;
using System.Collections;

namespace CALLAZA.Base.UpgradeLog
{
    /// <summary>
    /// 로그 처리를 위한 여러가지 함수 모음
    /// </summary>
    public static class CALLAZA_UpgradeLog
    {
        #region 상수 정의
        /// <summary>
        /// Passed as the first argument of the language lookup in both catch blocks, so every error
        /// text in this class is resolved under this key.
        /// </summary>
        private static string callaza_i_sBaseFormName = "CALLAZA_UpgradeLog";
        #endregion

        #region Public 메소드

        /// <summary>
        /// 업그레이드 로그 헤더를 작성하여 로그 파일을 시작하고, 
        /// 이에 대한 헤더를 작성하는 메소드 입니다.
        /// </summary>
        /// <param name="callaza_a_swLog">쓰려는 로그파일의 StreamWriter</param>
        /// <param name="callaza_a_clsAddOn">AddOn 업그레이드 중인 AddOn 객체</param>
        /// <param name="callaza_a_htTemp">각 버전별 템프 변수들의 해쉬테이블
        ///    - VERSIONS, 버전들이 저장되는 배열로 sub버전의 구분은 N/2를 기준으로한다.
        ///    - START,    true일 경우는 로그 파일의 1번째 라인에서 작성관련된 정보가 입력된다.
        ///    - MAIN,     true일 경우는 로그 파일이 Add-on 업그레이드 용이라는 정보가 입력된다.</param>
        /// <param name="callaza_a_sMessage">로그에 작성될 메시지</param>
        public static void CALLAZA_m_StartLog(System.IO.StreamWriter callaza_a_swLog,
                                            CALLAZA_AddOn callaza_a_clsAddOn, 
                                            Hashtable callaza_a_htTemp,
                                            string callaza_a_sMessage)
        {
            // Writes a blank line, the version header only while START is true, then the message
            // line padded with '-' to 60 characters, and flushes. Any exception is shown in a
            // message box and not rethrown. That includes a START or MAIN value that is not a
            // boxed bool and a VERSIONS list that is too short.
            try
            {
                //======================================================
                // 버전관련 변수 선언
                //======================================================
                ArrayList callaza_l_alVersions = (ArrayList)callaza_a_htTemp["VERSIONS"];
                // 23 is the width of every label. "DB Structure" plus its spaces plus "= " is
                // exactly 23 characters, and the heading line starts with 23 spaces, so the old
                // and new version columns line up under their titles.
                int callaza_l_iMargin = 23;
                // VERSIONS holds the old versions in its first half and the new versions in its
                // second half. With 10 entries the half is 5, so the old DB Structure version is
                // [1] and the new one is [6]. Fewer than 10 entries puts one of the indexes below
                // out of range.
                int callaza_l_iTempInt = callaza_l_alVersions.Count / 2;

                //======================================================
                // 변경정보 출력 관련 변수 선언
                //======================================================
                string callaza_l_sTempString1 = "";     // Add-on Name : / Segment Name :
                string callaza_l_sTempString2 = "";     // Add-on =     / Segment =

                //======================================================
                // 1. 로그 시작 및 로그 타이틀 작성
                //======================================================
                callaza_a_swLog.WriteLine("");
                if ((bool)callaza_a_htTemp["START"])
                {
                    // START is cleared before anything is written. Later calls with the same hash
                    // table then print only the message line, even if writing this header fails.
                    callaza_a_htTemp["START"] = false;

                    // 1-1. 로그 및 버전정보 헤더부분 문자열 작성
                    // Add-on 의 Upgrade 중인지, Segment의 Upgrade 중인지에 따른 문자열 구성
                    if ((bool)callaza_a_htTemp["MAIN"])
                    {
                        // Add-on 의 Upgrade 중일 때
                        callaza_l_sTempString1 = "== Add-on Name: ";
                        // "Add-on" padded to 21 plus "= " gives the same 23-character label as the
                        // fixed labels below. The same holds for "Segment".
                        callaza_l_sTempString2 = "Add-on".PadRight(callaza_l_iMargin - 2) + "= ";
                    }
                    else
                    {
                        // Segment 의 Upgrade 중일 때
                        callaza_l_sTempString1 = "== Segment Name: ";
                        callaza_l_sTempString2 = "Segment".PadRight(callaza_l_iMargin - 2) + "= ";
                    }

                    // 1-2. 버전정보 출력

                    // 1-2-1. 앞줄의 1줄 Align 을 위한 공백 출력 - 버전 리스트의 Align 을 위해 사용
                    // 저장될 버전 정보가 callaza_l_alVersions 에 [Add-on버전, DB버전, .., segment버전, DB버전,..]
                    // [0]번째 배열인 변수의 정보가 서브 버전의 구분자가됨 배열개수 절반 / ex) Count = 10 / 2 = 5
                    callaza_a_swLog.WriteLine((callaza_l_sTempString1 + callaza_a_clsAddOn.CALLAZA_p_AddOnName + " ").PadRight(60, '='));
                
                    callaza_a_swLog.WriteLine("                       " + "Old Version".PadRight(callaza_l_iMargin, ' ') + "New Version");
                    callaza_a_swLog.WriteLine(callaza_l_sTempString2 + callaza_l_alVersions[0].ToString().PadRight(callaza_l_iMargin, ' ') + callaza_l_alVersions[callaza_l_iTempInt].ToString());
                    callaza_a_swLog.WriteLine("DB Structure         = " + callaza_l_alVersions[1].ToString().PadRight(callaza_l_iMargin, ' ') + callaza_l_alVersions[1 + callaza_l_iTempInt].ToString());
                    callaza_a_swLog.WriteLine("Stored Procedures    = " + callaza_l_alVersions[2].ToString().PadRight(callaza_l_iMargin, ' ') + callaza_l_alVersions[2 + callaza_l_iTempInt].ToString());
                    callaza_a_swLog.WriteLine("User-Defined Objects = " + callaza_l_alVersions[3].ToString().PadRight(callaza_l_iMargin, ' ') + callaza_l_alVersions[3 + callaza_l_iTempInt].ToString());
                    callaza_a_swLog.WriteLine("Code List            = " + callaza_l_alVersions[4].ToString().PadRight(callaza_l_iMargin, ' ') + callaza_l_alVersions[4 + callaza_l_iTempInt].ToString());
                    callaza_a_swLog.WriteLine("");
                }

                //======================================================
                // 2. 로그 메시지 작성
                //======================================================
                callaza_a_swLog.WriteLine((("-- " + callaza_a_sMessage) + " ").PadRight(60,'-'));

                //======================================================
                // 3. 로그 파일의 내용을 파일에 반영
                //======================================================
                callaza_a_swLog.Flush();
            }
            catch (Exception callaza_a_e)
            {
                // The error text is looked up by this class key plus a method-specific id, and the
                // exception message is appended on a new line.
                string callaza_l_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName,
                        "CALLAZA_m_StartLog_01");

                callaza_a_clsAddOn.CALLAZA_p_SboApplication.MessageBox(
                    callaza_l_sErrMsg + "\r\n" + callaza_a_e.Message, 1, "", "", "");
                callaza_a_swLog = null;
            }
        }

        /// <summary>
        /// 로그를 작성하는 메소드
        /// </summary>
        /// <param name="callaza_a_swLog">쓰려는 로그파일의 StreamWriter</param>
        /// <param name="callaza_a_clsAddOn">AddOn 업그레이드 중인 AddOn개체</param>
        /// <param name="callaza_a_sMessage">로그에 작성될 메시지</param>
        public static void CALLAZA_m_WriteLog(System.IO.StreamWriter callaza_a_swLog, 
                                            CALLAZA_AddOn callaza_a_clsAddOn,
                                            string callaza_a_sMessage)
        {
            // A null writer is skipped without any message. Nothing is flushed here, so these
            // lines reach the file only at the next StartLog flush or when the writer is closed.
            try
            {
                //======================================================
                // 1. 로그 파일이 유효하다면
                //======================================================
                if (callaza_a_swLog != null)
                {
                    //======================================================
                    // 1-1. 로그 메시지를 기록한다
                    //======================================================
                    callaza_a_swLog.WriteLine(callaza_a_sMessage);
                }
            }
            catch (Exception callaza_a_e)
            {
                string callaza_l_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName,
                        "CALLAZA_m_WriteLog_01");

                callaza_a_clsAddOn.CALLAZA_p_SboApplication.MessageBox(
                    callaza_l_sErrMsg + "\r\n" + callaza_a_e.Message, 1, "", "", "");
                callaza_a_swLog = null;
            }
        }

        /// <summary>
        /// 로그파일 처리중 DB 관련 에러가 발생했을 때, 로그를 작성하는 메소드
        /// </summary>
        /// <param name="callaza_a_swLog">쓰려는 로그파일의 StreamWriter</param>
        /// <param name="callaza_a_clsAddOn">AddOn 업그레이드 중인 AddOn개체</param>
        /// <param name="callaza_a_sSource">에러가 발생한 함수 정보</param>
        public static void CALLAZA_m_ErrorWriteLog(System.IO.StreamWriter callaza_a_swLog, 
                                                CALLAZA_AddOn callaza_a_clsAddOn,
                                                string callaza_a_sSource)
        {
            //======================================================
            // 1. 에러 정보 || 에러 로그 작성
            //======================================================
            string callaza_l_sErrMsg = "";
            int callaza_l_iErrCode = 0;
            // GetLastError returns the last error recorded on the company object. Call this
            // straight after the failing DI API call, before another call can replace that error.
            callaza_a_clsAddOn.CALLAZA_p_SboCompany.GetLastError(out callaza_l_iErrCode, out callaza_l_sErrMsg);
            // Produces e.g. "AddTable :: ErrorCode=<code> Description=<text>". It goes through
            // WriteLog, so a null writer drops it.
            CALLAZA_m_WriteLog(callaza_a_swLog, callaza_a_clsAddOn, callaza_a_sSource + " :: ErrorCode=" + callaza_l_iErrCode + " Description=" + callaza_l_sErrMsg);
        }

        /// <summary>
        /// 프로세스 메시지 중 정해진 문자열로 정렬하기 위한 메시지 입니다.
        /// </summary>
        /// <param name="callaza_a_swLog">쓰려는 로그파일의 StreamWriter</param>
        /// <param name="callaza_a_clsAddOn">AddOn 업그레이드 중인 AddOn개체</param>
        /// <param name="callaza_a_iProcessMessageWidth">
        /// 메시지 중에 정렬 문자열이 포함되었을 때, 앞부분의 메시지를 얼마나 떨어뜨려서 
        /// 정렬문자를 출력할 것인지 정하기 위한, 프로그래머가 정한 기준값 입니다.
        /// 메시지가 이 기준보다 적다면, 이값과 메시지의 원 길이의 차이만큼 공백을 더하여
        /// 정렬 문자에 맞출 수 있도록 조정하여 출력합니다.
        /// 메시지의 원 길이가 이 기준보다 길다면 그대로 출력합니다.
        /// </param>
        /// <param name="callaza_a_sMessage">로그파일에 쓰려는 메시지</param>
        /// <param name="callaza_a_sAlignString">정렬문자 이것을 기준으로 샌드위치 시험보듯이 맞춥니다.</param>
        /// <returns>정렬문자를 맞추어 기존 메시지에 별 문제가 없다면 리턴값을 확보한다. 정렬문자에 대한 결과를 출력함.</returns>
        public static string CALLAZA_m_AlignMessage(System.IO.StreamWriter callaza_a_swLog,
                                                 CALLAZA_AddOn callaza_a_clsAddOn,
                                                 int callaza_a_iProcessMessageWidth, 
                                                 string callaza_a_sMessage, 
                                                 string callaza_a_sAlignString)
        {
            string callaza_l_sMessage = "";
            // The message is padded only when it is shorter than the width. A null message throws
            // here, outside any catch.
            int callaza_l_iMessageLength = callaza_a_sMessage.Length;

            //======================================================
            // 1. 정합문자 처리
            //======================================================
            if (callaza_l_iMessageLength < callaza_a_iProcessMessageWidth)
            {
                // Only the first occurrence of the align string counts. An empty align string
                // matches at 0, which shifts the whole message right by the padding.
                int callaza_l_iFindNum = callaza_a_sMessage.IndexOf(callaza_a_sAlignString, 0);
                if (callaza_l_iFindNum > -1)
                {
                    callaza_l_sMessage = callaza_a_sMessage.Substring(0, callaza_l_iFindNum);
                    // Example: width 20, message "Tables:OK" (9 characters), align ":" found at 6.
                    // "Tables" is padded to 6 + 20 - 9 = 17, then ":OK" is appended, giving 20
                    // characters with ':' at column 17.
                    callaza_l_sMessage = callaza_l_sMessage.PadRight(callaza_l_iFindNum + callaza_a_iProcessMessageWidth - callaza_l_iMessageLength);
                    callaza_l_sMessage += callaza_a_sMessage.Substring(callaza_l_iFindNum);
                }
                else
                {
                    callaza_l_sMessage = callaza_a_sMessage;
                }
            }
            else
            {
                callaza_l_sMessage = callaza_a_sMessage;
            }

            //======================================================
            // 2. 정렬문제가 포함된 로그 작성
            //======================================================
            CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_a_swLog, callaza_a_clsAddOn, callaza_l_sMessage);

            // Returns the text that was meant to be written, even when the writer was null.
            return callaza_l_sMessage;
        }
        #endregion

    }
}
