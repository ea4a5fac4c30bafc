using System;
using System.Security.Cryptography;
using System.IO;

namespace CALLAZA.Base.GlobalCrypting
{
    /// <summary>
    /// 128bit RijndaelManaged 암호화 / 복호화 사용을 위한 함수 모음 클래스입니다.
    /// </summary>
    public class CALLAZA_GlobalCrypting
    {
        private string callaza_i_sAddOnName = "";
        private string callaza_i_sAddOnCode = "";

        /// <summary>
        /// The name is used only by mode "A". The code is used by mode "A" and by the default mode.
        /// </summary>
        public CALLAZA_GlobalCrypting(string callaza_a_sAddOnName, string callaza_a_sAddOnCode)
        {
            this.callaza_i_sAddOnName = callaza_a_sAddOnName;
            this.callaza_i_sAddOnCode = callaza_a_sAddOnCode;
        }


        /// <summary>
        /// 인자값으로 받은 모드에 정의된 KEY값으로 주어진 스트링 인자값을 암호화 하여 반환합니다.
        /// </summary>
        /// <param name="callaza_a_sMode">암호화 모드. 
        ///    <para>모드는 A, G, 알파벳으로 소문자와 대문자 구분하지 않습니다. </para>
        ///    <para>G와 알파벳은 동일한 방식으로 암호화 하며, G, g는 전체 AddOn 에서 사용가능하고,</para>
        ///    <para>A, a는 전체 AddOn 각 Add-on 별로 이용 가능한 방식입니다.</para></param>
        /// <param name="callaza_a_sString">암호화 대상 스트링</param>
        /// <returns>암호화 결과 Base64스트링</returns>
        public string CALLAZA_m_EncryptDataG(string callaza_a_sMode, string callaza_a_sString)
        {
            return this.CALLAZA_m_EncDataG(callaza_a_sMode, callaza_a_sString, "String");
        }

        /// <summary>
        /// 인자값으로 받은 모드에 정의된 KEY값으로 주어진 스트림 인자값을 암호화 하여 반환합니다.
        /// </summary>
        /// <param name="callaza_a_sMode">암호화 모드. 
        ///    <para>모드는 A, G, 알파벳으로 소문자와 대문자 구분하지 않습니다. </para>
        ///    <para>G와 알파벳은 동일한 방식으로 암호화 하며, G, g는 전체 AddOn 에서 사용가능하고,</para>
        ///    <para>A, a는 전체 AddOn 각 Add-on 별로 이용 가능한 방식입니다.</para></param>
        /// <param name="callaza_a_sStream">암호화 대상 Stream</param>
        /// <returns>암호화 결과 Base64스트링</returns>
        public string CALLAZA_m_EncryptDataG(string callaza_a_sMode, System.IO.Stream callaza_a_sStream)
        {
            return this.CALLAZA_m_EncDataG(callaza_a_sMode, callaza_a_sStream, "Stream");
        }

        /// <summary>
        /// 인자값으로 받은 모드에 정의된 KEY값으로 주어진 스트링 인자값을 복호화 하여 반환합니다.
        /// </summary>
        /// <param name="callaza_a_sMode">복호화 모드.
        ///    <para>모드는 A, G, 알파벳으로 소문자와 대문자 구분하지 않습니다. </para>
        ///    <para>G와 알파벳은 동일한 방식으로 복호화 하며, G, g는 전체 AddOn 에서 사용가능하고,</para>
        ///    <para>A, a는 전체 AddOn 각 Add-on 별로 이용 가능한 방식입니다.</para></param>
        /// <param name="callaza_a_sString">복호화 대상 Base64 스트링 값</param>
        /// <returns>복호화 결과 스트링값</returns>
        public string CALLAZA_m_DecryptDataG(string callaza_a_sMode, string callaza_a_sString)
        {
            return this.CALLAZA_m_DecDataG(callaza_a_sMode, callaza_a_sString, "String");
        }

        /// <summary>
        /// 인자값으로 받은 모드에 정의된 KEY값으로 주어진 스트림 인자값을 복호화 하여 반환합니다.
        /// </summary>
        /// <param name="callaza_a_sMode">복호화 모드.
        ///    <para>모드는 A, G, 알파벳으로 소문자와 대문자 구분하지 않습니다. </para>
        ///    <para> G와 알파벳은 동일한 방식으로 복호화 하며, G, g는 전체 AddOn 에서 사용가능하고,</para>
        ///    <para> A, a는 전체 AddOn 각 Add-on 별로 이용 가능한 방식입니다.</para></param>
        /// <param name="callaza_a_sStream">복호화 대상 Stream 값</param>
        /// <returns>복호화 결과 스트링값</returns>
        public string  CALLAZA_m_DecryptDataG(string callaza_a_sMode, System.IO.Stream callaza_a_sStream)
        {
            return this.CALLAZA_m_DecDataG(callaza_a_sMode, callaza_a_sStream, "Stream");
        }

        /// <summary>
        /// 파일을 암호화, 복호화 하는 함수입니다.
        /// </summary>
        /// <param name="callaza_a_sInName">암호화할 대상파일의 전체 경로</param>
        /// <param name="callaza_a_sOutName">암호화된 파일의 전체 경로</param>
        /// <param name="callaza_a_sEncDec">E는 암호화, 그외는 복호화</param>
        /// <param name="callaza_a_byKey">암/복호화 하기 위한 개인 Key</param>
        /// <param name="callaza_a_byIV">암/복호화 하기 위한 IV</param>
        public void CALLAZA_m_EncDecDataRG(string callaza_a_sInName, string callaza_a_sOutName,
            string callaza_a_sEncDec, byte[] callaza_a_byKey, byte[] callaza_a_byIV)
        {
            FileStream callaza_l_clsFin = null;
            FileStream callaza_l_clsFout = null;

            callaza_l_clsFin = new FileStream(callaza_a_sInName, FileMode.Open, FileAccess.Read);
            callaza_l_clsFout = new FileStream(callaza_a_sOutName, FileMode.OpenOrCreate, FileAccess.Write);

            // 출력파일의 길이 초기화
            callaza_l_clsFout.SetLength(0);
          
            // RijndaelManaged defaults to a 128-bit block, CBC mode and PKCS7 padding. Every
            // method in this class uses these defaults, so data written by one method can be read
            // by its counterpart with the same key and IV.
            RijndaelManaged callaza_l_clsCspRm = new RijndaelManaged();
            CryptoStream callaza_l_clsCsTransform = null;

            // 암/복호화를 위한 CryptoStream 초기화
            if (callaza_a_sEncDec == "E")
            {
                callaza_l_clsCsTransform = new CryptoStream(callaza_l_clsFout, callaza_l_clsCspRm.CreateEncryptor(callaza_a_byKey, callaza_a_byIV),
             CryptoStreamMode.Write);
            }
            else
            {
                callaza_l_clsCsTransform = new CryptoStream(callaza_l_clsFout, callaza_l_clsCspRm.CreateDecryptor(callaza_a_byKey, callaza_a_byIV),
                CryptoStreamMode.Write);
            }

            // 입력 스트림 읽기
            byte[] callaza_l_byBuffer = new byte[1000];
            long callaza_l_lngSrcLength = 0;
            int  callaza_l_intReadSize = 0;
            callaza_l_lngSrcLength = callaza_l_clsFin.Length;
            long callaza_l_lngPos = 0;

            // The loop counts against the input length read once up front, in reads of at most
            // 1000 bytes.
            while (callaza_l_lngPos < callaza_l_lngSrcLength)
            {
                callaza_l_intReadSize = callaza_l_clsFin.Read(callaza_l_byBuffer, 0, 1000);
                callaza_l_clsCsTransform.Write(callaza_l_byBuffer, 0, callaza_l_intReadSize);
                callaza_l_lngPos += callaza_l_intReadSize;
            }
          
            // 스트림 닫기
            callaza_l_clsCsTransform.Close();
            callaza_l_clsFout.Close();
            callaza_l_clsFin.Close();
        }

        /// <summary>
        /// 함수에 정의된 모드에 따른 SecretKey와 IV값을 반환합니다.
        /// </summary>
        /// <param name="callaza_a_sMode">모드에 정의된 KEY값이 반환됩니다.</param>
        /// <param name="callaza_a_byKey">( Out ) SecretKey값</param>
        /// <param name="callaza_a_byIV">( Out ) IV 값</param>
        public void CALLAZA_m_SetSecurityG(string callaza_a_sMode,
                                      out byte[] callaza_a_byKey,
                                      out byte[] callaza_a_byIV)
        {
            callaza_a_byKey = new byte[16];
            callaza_a_byIV = new byte[16];

            // 8.7.09.01 이후 버전은 동일한 값으로 암/복호화된다. 양식의 잘못된 정보가 전달되어
            // 잘못된 값이 기본 DB에 입력된 경우를 방어하기 위해 key규칙을 강제 변경한다
            string baseName = "";
            string baseCode = "";
            // The switch compares the mode exactly, so only uppercase "A" and "G" reach their own
            // cases. "a", "g" or any other text goes to default, where the mode string itself
            // becomes the name whose length sets the key. A null mode also reaches default and
            // then throws on baseName.Length.
            switch (callaza_a_sMode)
            {
                case "A":
                    baseName = this.callaza_i_sAddOnName;
                    baseCode = this.callaza_i_sAddOnCode;
                    break;
                case "G":
                    baseName = "CALLAZA_ADDON";
                    baseCode = "DF";
                    break;
                default:
                    baseName = callaza_a_sMode;
                    baseCode = this.callaza_i_sAddOnCode;
                    break;
            }

            int callaza_l_intLen = baseName.Length;
            char[] callaza_l_arrCode = baseCode.ToCharArray();
            // baseCode needs at least two characters or indexing throws IndexOutOfRangeException.
            // Modes "A" and default take it from the constructor's add-on code, so that code must
            // be two or more characters long.
            int callaza_l_intFirstCode = (int)callaza_l_arrCode[0];
            int callaza_l_intSecondCode = (int)callaza_l_arrCode[1];
            byte callaza_l_byIV;

            // The IV step depends only on the first two code characters. Mode "G" has 'D'=68 and
            // 'F'=70, which takes the second branch: 70 - 68 + 63 = 65. The byte cast truncates in
            // an unchecked context, so results above 255 wrap.
            if (callaza_l_intFirstCode > callaza_l_intSecondCode)
            {
                callaza_l_byIV = (byte)(callaza_l_intFirstCode - callaza_l_intSecondCode + 65);       // A(65), (a=86,b=67 => 19 + 65 = 84 <= A+19)
            }
            else if (callaza_l_intFirstCode < callaza_l_intSecondCode)
            {
                callaza_l_byIV = (byte)(callaza_l_intSecondCode - callaza_l_intFirstCode + 63);       // ?(63), (a=67,b=90 => 23 + 63 = 86 <= a+23)
            }
            else
            {
                callaza_l_byIV = (byte)(callaza_l_intFirstCode + 33);           // !(33), (a=b => 67 + 33 = 100 = a+33)
            }

            // This turns the byte into text and back, so the step is always 0..255.
            int callaza_l_intIV = int.Parse(callaza_l_byIV.ToString());

            // Key의 값은 대상 Add-on 의 이름의 길이에서 받은 길이값 만큼 key 값을 만든다
            callaza_a_byKey = this.CALLAZA_m_GetKeyG(callaza_l_intLen);
            callaza_a_byIV = this.CALLAZA_m_GetIVG(callaza_l_intIV);
        }

        /// <summary>
        /// 스트링 또는 스트림 인자값을 암호화 하여 스트링으로 반환합니다.
        /// </summary>
        /// <param name="callaza_a_sMode">암호화를 위한 모드</param>
        /// <param name="callaza_a_oInput">암호화 할 Object</param>
        /// <param name="callaza_a_sInput">입력될 Object의 입력 타입</param>
        /// <returns>암호화된 Base 64 string</returns>
        private string CALLAZA_m_EncDataG(string callaza_a_sMode,
                                       object callaza_a_oInput,
                                       string callaza_a_sInput)
        {
            string callaza_l_OutputData = "";
            // Null or empty input returns "" and nothing is encrypted. A Stream's ToString is its
            // type name, so a stream always passes this check. Even an empty stream yields one
            // 16-byte padding block, which is 24 Base64 characters.
            if (callaza_a_oInput != null && callaza_a_oInput.ToString().Length != 0)
            {
                string callaza_l_sData;
                System.IO.Stream callaza_l_stData;
                // 넘겨받은 타입에 대한 처리 처리 결과를 돌려 준다
                bool callaza_l_cIsString = callaza_a_sInput == "String" ? true : false;

                // Key와 이니셜 벡터값을 강제로 계산한다 
                byte[] callaza_l_byKey = new byte[16];
                byte[] callaza_l_byIV = new byte[16];
                // Key and IV are derived again on every call from the mode and the constructor
                // values; nothing is cached.
                CALLAZA_m_SetSecurityG(callaza_a_sMode, out callaza_l_byKey, out callaza_l_byIV);

                // 넘겨받은 타입 processing
                try
                {
                    if (callaza_l_cIsString)
                    {
                        // Data 를 넘겨 받은 타입으로 처리한다
                        callaza_l_sData = callaza_a_oInput.ToString();

                        // 암호화 객체를 생성한다
                        RijndaelManaged callaza_l_coRm = new RijndaelManaged();

                        // 메모리 스트림 생성
                        MemoryStream callaza_l_msOut = new MemoryStream();

                        // 암호화 스트림 생성
                        CryptoStream callaza_l_csOut = new CryptoStream(
                            callaza_l_msOut,
                            callaza_l_coRm.CreateEncryptor(callaza_l_byKey, callaza_l_byIV),
                            CryptoStreamMode.Write);

                        // CryptoStream으로 부터 데이터를 받을 스트림라이터를 생성한다
                        StreamWriter callaza_l_swOut = new StreamWriter(callaza_l_csOut);

                        // 입력 문자열을 암호화 스트림으로 내보낸다
                        callaza_l_swOut.Write(callaza_l_sData);
                        // This must run before FlushFinalBlock, or characters still buffered in
                        // the writer are left out of the ciphertext. StreamWriter(Stream) writes
                        // UTF-8 without a byte order mark, which the StreamReader used in
                        // decryption reads back.
                        callaza_l_swOut.Flush();

                        // 나머지 데이터를 기록하기위해 FlushFinalBlock을 호출
                        callaza_l_csOut.FlushFinalBlock();

                        // 메모리스트림 버퍼로 plainText를 기록한다
                        callaza_l_msOut.Flush();

                        // Base64 로 인코딩하여 반환한다
                        callaza_l_OutputData = Convert.ToBase64String(callaza_l_msOut.GetBuffer(), 0, (int)callaza_l_msOut.Length);

                        callaza_l_swOut.Close();
                        callaza_l_msOut.Close();
                        callaza_l_csOut.Close();
                    }
                    else
                    {
                        // Data 를 타입으로 처리한다
                        callaza_l_stData = (System.IO.Stream)callaza_a_oInput;

                        // 암호화 객체를 생성한다
                        RijndaelManaged callaza_l_coRm = new RijndaelManaged();

                        // 메모리 스트림 생성
                        MemoryStream callaza_l_msOut = new MemoryStream();

                        // 암호화 스트림 생성
                        CryptoStream callaza_l_csOut = new CryptoStream(
                            callaza_l_msOut,
                            callaza_l_coRm.CreateEncryptor(callaza_l_byKey, callaza_l_byIV),
                            CryptoStreamMode.Write);

                        // 스트림을 읽어들인다
                        StreamWriter callaza_l_swOut = new StreamWriter(callaza_l_csOut);

                        // 입력 스트림을 암호화 스트림으로 내보낸다
                        callaza_l_stData.CopyTo(callaza_l_csOut);
                        callaza_l_swOut.Flush();

                        // 나머지 데이터를 기록하기위해 FlushFinalBlock을 호출
                        callaza_l_csOut.FlushFinalBlock();

                        // 메모리스트림 버퍼로 plainText를 기록한다
                        callaza_l_msOut.Flush();

                        // 현재 position 을 0으로 이동
                        callaza_l_msOut.Position = 0;

                        // Base64 로 인코딩하여 반환한다
                        callaza_l_OutputData = Convert.ToBase64String(callaza_l_msOut.GetBuffer(), 0, (int)callaza_l_msOut.Length);


                        callaza_l_swOut.Close();
                        callaza_l_msOut.Close();
                        callaza_l_csOut.Close();
                    }
                }
                catch (CryptographicException ce)
                {
                    throw ce;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            return callaza_l_OutputData;
        }

        /// <summary>
        /// 인자값으로 받은 모드에 정의된 KEY값으로 string 또는 stream을 복호화 하여 반환합니다.
        /// </summary>
        /// <param name="callaza_a_sMode">데이터 복호화를 위한 모드</param>
        /// <param name="callaza_a_oInput">암호화 된 값이 저장된 오브젝트</param>
        /// <param name="callaza_a_sInput">데이터 타입</param>
        /// <returns>암호화된 데이터를 해독한 값</returns>
        private string CALLAZA_m_DecDataG(string callaza_a_sMode,
                                          object callaza_a_oInput,
                                          string callaza_a_sInput)
        {
            string callaza_l_OutputData = "";
            if (callaza_a_oInput != null && callaza_a_oInput.ToString().Length != 0)
            {
                // 넘겨받은 타입에 대한 처리 처리 결과를 돌려 준다
                string callaza_l_sData;
                System.IO.Stream callaza_l_stData;
                bool callaza_l_cIsString = callaza_a_sInput == "String" ? true : false;

                // Key와 이니셜 벡터값을 강제로 계산한다 
                byte[] callaza_l_byKey = new byte[16];
                byte[] callaza_l_byIV = new byte[16];
                CALLAZA_m_SetSecurityG(callaza_a_sMode, out callaza_l_byKey, out callaza_l_byIV);

                // 넘겨받은 타입 processing
                try
                {
                    if (callaza_l_cIsString)
                    {
                        // Data 를 넘겨 받은 타입으로 처리한다
                        callaza_l_sData = callaza_a_oInput.ToString();

                        // Base64 인코딩 문자열을 디코딩 하여 바이트 배열에 저장한다
                        byte[] callaza_l_byBuffer = Convert.FromBase64String(callaza_l_sData);

                        // 암호화 객체를 생성한다
                        RijndaelManaged callaza_l_coRm = new RijndaelManaged();

                        // 메모리 스트림 생성
                        MemoryStream callaza_l_msOut = new MemoryStream(callaza_l_byBuffer);

                        // 복호화 스트림 생성
                        CryptoStream callaza_l_csOut = new CryptoStream(
                            callaza_l_msOut,
                            callaza_l_coRm.CreateDecryptor(callaza_l_byKey, callaza_l_byIV),
                            CryptoStreamMode.Read);

                        // 스트림을 읽어들인다
                        StreamReader callaza_l_srOut = new StreamReader(callaza_l_csOut);

                        // 복호화된 스트림 결과를 문자열에 저장한다
                        callaza_l_OutputData = callaza_l_srOut.ReadToEnd();

                        callaza_l_srOut.Close();
                        callaza_l_msOut.Close();
                        callaza_l_csOut.Close();
                    }
                    else
                    {
                        // Data 를 타입으로 처리한다
                        callaza_l_stData = (System.IO.Stream)callaza_a_oInput;

                        // 암호화 객체를 생성한다
                        RijndaelManaged callaza_l_coRm = new RijndaelManaged();

                        // 복호화 스트림 생성
                        CryptoStream callaza_l_csOut = new CryptoStream(
                            callaza_l_stData,
                            callaza_l_coRm.CreateDecryptor(callaza_l_byKey, callaza_l_byIV),
                            CryptoStreamMode.Read);

                        // 스트림을 읽어들인다
                        StreamReader callaza_l_srOut = new StreamReader(callaza_l_csOut);

                        // 복호화된 스트림 결과를 문자열에 저장한다
                        callaza_l_OutputData = callaza_l_srOut.ReadToEnd();

                        callaza_l_srOut.Close();
                        callaza_l_csOut.Close();
                    }
                }
                catch (CryptographicException ce)
                {
                    throw ce;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            return callaza_l_OutputData;
        }

        /// <summary>
        /// 암/복호화를 위해 16바이트 개인키 배열을 반환합니다.
        /// </summary>
        /// <param name="callaza_a_iNum">개인화 할 단계값</param>
        /// <returns>개인키 배열</returns>
        private byte[] CALLAZA_m_GetKeyG(int callaza_a_iNum)
        {
            byte[] callaza_a_KeyArray = new byte[16];

            for (int i = 0; i < callaza_a_KeyArray.Length; i++)
            {
                // The byte cast keeps the low eight bits of i * num; for example 15 * 20 = 300 is
                // stored as 44.
                callaza_a_KeyArray[i] = (byte)(i * callaza_a_iNum);
            }

            return callaza_a_KeyArray;
        }

        /// <summary>
        /// 암/복호화를 위해 16바이트 InitialVector배열을 반환합니다.
        /// </summary>
        /// <param name="callaza_a_iNum">개인화 할 단계값</param>
        /// <returns>InitialVector배열</returns>
        private byte[] CALLAZA_m_GetIVG(int callaza_a_iNum)
        {
            byte[] callaza_a_IVArray = new byte[16];

            for (int i = 0; i < callaza_a_IVArray.Length; i++)
            {
                // This truncates the same way as the key. With step 65, i = 4 gives 260, which is
                // stored as 4.
                callaza_a_IVArray[i] = (byte)(i * callaza_a_iNum);
            }

            return callaza_a_IVArray;
        }

        #region 800과의 호환

        /// <summary>
        /// 특정 버전이 저장된 기본 데이터를 복호화 하는 함수입니다.
        /// </summary>
        /// <param name="callaza_a_sMode">복호화 모드.
        ///    <para>모드는 A, G, 알파벳으로 소문자와 대문자 구분하지 않습니다. </para>
        ///    <para>G와 알파벳은 동일한 방식으로 복호화 하며, G, g는 전체 AddOn 에서 사용가능하고,</para>
        ///    <para>A, a는 전체 AddOn 각 Add-on 별로 이용 가능한 방식입니다.</para></param>
        /// <param name="callaza_a_sString">암호화 대상 Base64 스트링 값</param>
        /// <param name="callaza_a_sVer">버전</param>
        /// <returns>복호화 결과 스트링값</returns>
        public string CALLAZA_m_DecryptDataG(string callaza_a_sMode, string callaza_a_sString, string callaza_a_sVer)
        {
            string callaza_l_sOutputData = callaza_a_sString;

            switch (callaza_a_sVer)
            {
                case "8.80.01.01":
                    callaza_l_sOutputData = this.CALLAZA_m_DecryptDataG_8800101(callaza_a_sString);
                    break;
                default:
                    break;
            }

            return callaza_l_sOutputData;
        }

        /// <summary>
        /// 버전 8.80.01.01 에 대한 암복호화 방식으로 문자열을 복호화 하여 반환합니다.
        /// </summary>
        /// <param name="callaza_a_sString">복호화 할 Base64 인코딩 문자열</param>
        /// <returns>복호화 된 문자열</returns>
        private string CALLAZA_m_DecryptDataG_8800101(string callaza_a_sString)
        {
            string callaza_l_sOutputData = "";

            // Only the empty string skips decryption. Null goes on to FromBase64String, which
            // throws ArgumentNullException.
            if (callaza_a_sString != string.Empty)
            {
                try
                {
                    // 암호화 객체를 생성한다
                    RijndaelManaged callaza_l_coRm = new RijndaelManaged();

                    // Key와 이니셜 벡터값을 강제로 계산한다 
                    byte[] callaza_l_byKey = new byte[16];
                    byte[] callaza_l_byIV = new byte[16];
                    this.CALLAZA_m_SetSecurityG_8800101(out callaza_l_byKey, out callaza_l_byIV);

                    // Base64 인코딩 문자열을 디코딩 하여 바이트 배열에 저장한다
                    byte[] callaza_l_byBuffer = Convert.FromBase64String(callaza_a_sString);

                    // 메모리 스트림 생성
                    MemoryStream callaza_l_msOut = new MemoryStream(callaza_l_byBuffer);

                    // 복호화 스트림 생성
                    CryptoStream callaza_l_csOut = new CryptoStream(
                        callaza_l_msOut,
                        callaza_l_coRm.CreateDecryptor(callaza_l_byKey, callaza_l_byIV),
                        CryptoStreamMode.Read);

                    // 스트림을 읽어들인다
                    StreamReader callaza_l_srOut = new StreamReader(callaza_l_csOut);

                    // 복호화된 스트림 결과를 문자열에 저장한다
                    callaza_l_sOutputData = callaza_l_srOut.ReadToEnd();
                }
                catch (CryptographicException ce)
                {
                    throw ce;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            return callaza_l_sOutputData;
        }

        /// <summary>
        /// 버전 8.80.01.01 에 대한 복호화를 위한 키와 초기화값을 생성하는 함수입니다.
        /// </summary>
        /// <param name="callaza_a_byKey">( Out ) SecretKey값</param>
        /// <param name="callaza_a_byIV">( Out ) IV 값</param>
        private void CALLAZA_m_SetSecurityG_8800101(out byte[] callaza_a_byKey, out byte[] callaza_a_byIV)
        {
            callaza_a_byKey = new byte[16];
            callaza_a_byIV = new byte[16];

            string callaza_l_sBaseName = "CALLAZA_ADDON";
            string callaza_l_sBaseCode = "DF";

            int callaza_l_intLen = callaza_l_sBaseName.Length;
            char[] callaza_l_arrCode = callaza_l_sBaseCode.ToCharArray();
            int callaza_l_intFirstCode = (int)callaza_l_arrCode[0];
            int callaza_l_intSecondCode = (int)callaza_l_arrCode[1];

            // This rule takes the plain absolute difference: |68 - 70| = 2, so the IV is 0, 2, 4
            // ... 30. The key matches mode "G" (length 13). These values must stay unchanged to
            // read data stored under that version.
            byte callaza_l_byIV = (byte)System.Math.Abs(callaza_l_intFirstCode - callaza_l_intSecondCode);
            int callaza_l_intIV = int.Parse(callaza_l_byIV.ToString());

            // Key의 값은 대상 Add-on 의 이름의 길이에서 받은 길이값 만큼 key 값을 만든다
            callaza_a_byKey = this.CALLAZA_m_GetKeyG(callaza_l_intLen);
            callaza_a_byIV = this.CALLAZA_m_GetIVG(callaza_l_intIV);
        }


        #endregion
    }
}
