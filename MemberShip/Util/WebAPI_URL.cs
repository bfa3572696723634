/*
 * Sends HTTP requests from the app to a JSON web service and returns their results as strings.
 * Get_GetMethod and Post_GetMethod first call Check_Domain, which probes a fixed path on the
 * primary base URL and falls back to the secondary one. They then add the route and method name to
 * that base. The OutSide variants take the whole base URL from the caller and do no probing. Every
 * public method returns "ConnectFail" when the device lacks internet access. On a WebException or
 * ProtocolViolationException, the four request helpers return the exception's Message and record
 * the failure through Helper.InsertErrorLog.
 */
using System;
using System.IO;
using System.Net;
using Xamarin.Forms;
using System.Net.Http;
using System.Text;
using System.Collections.Generic;
using Xamarin.Essentials;
using MemberShip.Data;
using Newtonsoft.Json;

namespace MemberShip.Util
{
    public class WebAPI_URL
    {
        /// <summary>
        /// Base URLs for Check_Domain and Check_EmptyValue. The secondary is used whenever the
        /// probe of the primary throws any exception.
        /// </summary>
        string m_URL_Primary = "https://www.api-host.example/CustomerAPI/api";
        string m_URL_Secondary = "https://www.api-host.example/CustomerAPI/api";
        /// <summary>
        /// WebAPI 사용서버 체크
        /// </summary>
        /// <returns></returns>
        string Check_Domain()
        {
            string strRtn = string.Empty;
            string strConnectUrl = string.Empty;

            string strPrimary = m_URL_Primary;
            string strSecondary = m_URL_Secondary;

            #region M1_URL_A
            // The probe only needs GetResponse to return without throwing, and the body it reads
            // is discarded. Because GetResponse throws a WebException on an error status, only a
            // successful response makes the primary the chosen base.
            string strProbeUrl = strPrimary + "/common/EmptyValue/aa";

            try
            {
                WebResponse response = WebRequest.Create(strProbeUrl).GetResponse();
                System.Text.Encoding enc = System.Text.Encoding.GetEncoding(1252);

                StreamReader loResponseStream = new StreamReader(response.GetResponseStream());
                string Response = loResponseStream.ReadToEnd();
                loResponseStream.Close();

                strRtn = strPrimary;
            }
            catch (Exception e)
            {
                // If the secondary probe also fails, the secondary URL is still returned, so the
                // caller's own request fails inside its try and returns the error message.
                try
                {
                    // This runs after any exception from the primary probe, not only a
                    // WebException. Only a WebException from this second probe is swallowed. Any
                    // other exception type leaves Check_Domain and reaches the calling helper,
                    // which makes that call outside its own try.
                    WebResponse response = WebRequest.Create(strSecondary + "/common/EmptyValue/aa").GetResponse();
                    System.Text.Encoding enc = System.Text.Encoding.GetEncoding(1252);

                    StreamReader loResponseStream = new StreamReader(response.GetResponseStream());
                    string Response = loResponseStream.ReadToEnd();
                    loResponseStream.Close();
                }
                catch (WebException)
                {
                }

                strRtn = strSecondary;
            }
            #endregion

            return strRtn;
        }

        /// <summary>
        /// GET 방식
        /// </summary>
        /// <param name="Route"></param>
        /// <param name="MethodNM"></param>
        /// <param name="Parameter"></param>
        /// <returns></returns>
        public string Get_GetMethod(string Route, string MethodNM, List<string> Parameter)
        {
            // This reads as (NetworkAccess == Internet) == false. Any state other than full
            // internet access, including Local or ConstrainedInternet, returns the "ConnectFail"
            // sentinel before any request is made.
            if (Connectivity.NetworkAccess == (NetworkAccess.Internet) == false)
            {
                return "ConnectFail";
            }

            string strRtn = string.Empty;
            // Check_Domain runs on every call, so each GET first costs one or two probe requests
            // before the real one. The result is the chosen base, then "/", Route, "/" and
            // MethodNM.
            string stdUrl = Check_Domain() + "/" + Route + "/" + MethodNM;

            try
            {
                // Each list entry becomes one more path segment, in list order. For example, Route
                // "member", MethodNM "Info" and Parameter {"a b", null} give
                // base/member/Info/a%20b/null. An empty list leaves just base/member/Info.
                for (int i = 0; i < Parameter.Count; i++)
                {
                    // Values are URL-escaped, so a value containing "/" stays one path segment.
                    if (!string.IsNullOrEmpty(Parameter[i]))
                    {
                        stdUrl = stdUrl + "/" + Uri.EscapeDataString(Parameter[i]);
                    }
                    else
                    {
                        // Null and empty values both become the literal segment "null". The server
                        // therefore cannot tell them apart, and the number of added segments
                        // always equals Parameter.Count.
                        stdUrl = stdUrl + "/" + "null";
                    }
                }

                WebResponse response = WebRequest.Create(stdUrl).GetResponse();
                System.Text.Encoding enc = System.Text.Encoding.GetEncoding(1252);

                StreamReader loResponseStream = new StreamReader(response.GetResponseStream());
                // The StreamReader is created without an encoding, so the body is decoded as UTF-8
                // unless it starts with a byte order mark.
                strRtn = loResponseStream.ReadToEnd();
                loResponseStream.Close();
            }
            catch (WebException wex)
            {
                // The caller receives the exception's Message in place of a response body. Both
                // outcomes arrive as a plain string.
                strRtn = wex.Message.ToString();

                string msg = String.Empty;
                try
                {
                    // When no response arrived, such as on a name lookup or connect failure,
                    // wex.Response is null. The resulting exception is swallowed by the empty
                    // catch and msg stays empty. An HTTP error status instead yields the server's
                    // error body here.
                    msg = new StreamReader(wex.Response.GetResponseStream()).ReadToEnd().ToString();
                    wex.Response.Close();
                }
                catch { }

                DTO_ErrorLog _DTO_ErrorLog = new DTO_ErrorLog();
                _DTO_ErrorLog.SystemNM = "MemberShip";
                _DTO_ErrorLog.MethodNM = "Get_GetMethod_we";
                // The logged text is the URL, " ::: ", the full exception text with every single
                // quote removed, "||", then the server's error body, which may be empty.
                _DTO_ErrorLog.ErrorMsg = stdUrl + " ::: " + (wex.ToString().Replace("'", "")) + "||" + msg;
                _DTO_ErrorLog.RuntimePlatform = Device.RuntimePlatform;
                _DTO_ErrorLog.UserID = "";
                Helper.InsertErrorLog(_DTO_ErrorLog);
            }
            catch (ProtocolViolationException pVEx)
            {
                strRtn = pVEx.Message.ToString();

                // A ProtocolViolationException carries no server response, so only the URL and the
                // exception text are logged.
                Helper.InsertErrorLog(new DTO_ErrorLog
                {
                    SystemNM = "MemberShip",
                    MethodNM = "Get_GetMethod_pve",
                    ErrorMsg = stdUrl + " ::: " + (pVEx.ToString().Replace("'", "")),
                    RuntimePlatform = Device.RuntimePlatform,
                    UserID = ""
                });
            }

            return strRtn;
        }

        /// <summary>
        /// POST 방식
        /// </summary>
        /// <param name="Route"></param>
        /// <param name="MethodNM"></param>
        /// <param name="Parameter"></param>
        /// <returns></returns>
        public string Post_GetMethod(string Route, string MethodNM, string Parameter)
        {
            if (Connectivity.NetworkAccess == (NetworkAccess.Internet) == false)
            {
                return "ConnectFail";
            }

            string strRtn = string.Empty;
            // Like the GET helper, this probes the service first; a double probe failure leaves
            // the request below to fail and report it.
            string strUrl = Check_Domain() + "/" + Route + "/" + MethodNM;

            // 웹서버에 보낼 POST 데이터   
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(Parameter);

            // 웹 요청 (WebRequest) 생성   
            HttpWebRequest wReq = (HttpWebRequest)WebRequest.CreateHttp(strUrl);

            // 요청 방식 선정   
            wReq.ContentType = "application/json";
            // The URL, JSON content type, method and byte length are all fixed on the request
            // before the try. Only the send and receive steps below are guarded.
            wReq.Method = HttpMethod.POST.ToString();

            // 보낼 데이터 크기 선정   
            wReq.ContentLength = bytes.Length;

            // ContentLength was set from the UTF-8 byte count, not from Parameter.Length, and it
            // must equal the number of bytes written here. For example, {"n":"é"} is 9 characters
            // but 10 bytes, because é takes two bytes in UTF-8.
            try
            {
                // 웹 서버에 Post 데이터 보냄   
                Stream sendStream = wReq.GetRequestStream();
                sendStream.Write(bytes, 0, bytes.Length);
                // Closing the request stream completes the body before GetResponse waits for the
                // reply.
                sendStream.Close();

                // 응답 받음 : 필수!   
                HttpWebResponse response = (HttpWebResponse)wReq.GetResponse();
                // Unlike the GET helper, this decodes the reply as UTF-8 explicitly instead of
                // relying on the reader's default.
                Encoding encode = System.Text.Encoding.GetEncoding("utf-8");

                // 응답 stream 읽기   
                StreamReader readStream = new StreamReader(response.GetResponseStream(), encode);
                strRtn = readStream.ReadToEnd();

                readStream.Close();
                response.Close();
            }
            catch (WebException wex)
            {
                strRtn = wex.Message.ToString();

                string msg = String.Empty;
                try
                {
                    msg = new StreamReader(wex.Response.GetResponseStream()).ReadToEnd().ToString();
                    wex.Response.Close();
                }
                catch { }

                DTO_ErrorLog _DTO_ErrorLog = new DTO_ErrorLog();
                _DTO_ErrorLog.SystemNM = "MemberShip";
                _DTO_ErrorLog.MethodNM = "Post_GetMethod_we";

                // A null or empty body is logged the same way as in the GET helper. A non-empty
                // body adds a size marker before the server message: a 42-byte body gives "::P::
                // 42 bytes||" followed by the message.
                if (string.IsNullOrEmpty(Parameter))
                {
                    _DTO_ErrorLog.ErrorMsg = strUrl + " ::: " + (wex.ToString().Replace("'", "")) + "||" + msg;
                }
                else
                {
                    // A non-empty body is logged by its size only, since it may hold passwords or
                    // personal data.
                    _DTO_ErrorLog.ErrorMsg = strUrl + " ::: " + (wex.ToString().Replace("'", "")) + "::P:: " + bytes.Length + " bytes||" + msg;
                }

                _DTO_ErrorLog.RuntimePlatform = Device.RuntimePlatform;
                _DTO_ErrorLog.UserID = "";
                Helper.InsertErrorLog(_DTO_ErrorLog);
            }
            catch (ProtocolViolationException pVEx)
            {
                strRtn = pVEx.Message.ToString();

                DTO_ErrorLog _DTO_ErrorLog = new DTO_ErrorLog();
                _DTO_ErrorLog.SystemNM = "MemberShip";
                _DTO_ErrorLog.MethodNM = "Post_GetMethod_pve";

                // The same split applies to the protocol case, except that no server message is
                // added, since none is read here.
                if (string.IsNullOrEmpty(Parameter))
                {
                    _DTO_ErrorLog.ErrorMsg = strUrl + " ::: " + (pVEx.ToString().Replace("'", ""));
                }
                else
                {
                    _DTO_ErrorLog.ErrorMsg = strUrl + " ::: " + (pVEx.ToString().Replace("'", "")) + "::P:: " + bytes.Length + " bytes";
                }

                _DTO_ErrorLog.RuntimePlatform = Device.RuntimePlatform;
                _DTO_ErrorLog.UserID = "";
                Helper.InsertErrorLog(_DTO_ErrorLog);
            }

            return strRtn;
        }

        /// <summary>
        /// WebSite 이상유무 체크 
        /// </summary>
        /// <returns></returns>
        public string Check_EmptyValue()
        {
            if (Connectivity.NetworkAccess == (NetworkAccess.Internet) == false)
            {
                return "ConnectFail";
            }

            string strRtn = string.Empty;
            string strConnectUrl = string.Empty;

            string strPrimary = m_URL_Primary;
            string strSecondary = m_URL_Secondary;

            #region M1_URL_A
            // This probes the same path as Check_Domain but reports the outcome instead of always
            // yielding a URL. The result is the primary base, the secondary base, or the
            // WebException message from the secondary probe.
            string strProbeUrl = strPrimary + "/common/EmptyValue/aa";

            try
            {
                WebResponse response = WebRequest.Create(strProbeUrl).GetResponse();
                System.Text.Encoding enc = System.Text.Encoding.GetEncoding(1252);

                StreamReader loResponseStream = new StreamReader(response.GetResponseStream());
                string Response = loResponseStream.ReadToEnd();
                loResponseStream.Close();

                // The reader and the response are closed and disposed here, so the probe's
                // connection is released before the method returns.
                response.Close();
                loResponseStream.Dispose();
                response.Dispose();

                strRtn = strPrimary;
            }
            catch (Exception e)
            {
                // A failure of both probes returns the exception message.
                try
                {
                    WebResponse response = WebRequest.Create(strSecondary + "/common/EmptyValue/aa").GetResponse();
                    System.Text.Encoding enc = System.Text.Encoding.GetEncoding(1252);

                    StreamReader loResponseStream = new StreamReader(response.GetResponseStream());
                    string Response = loResponseStream.ReadToEnd();
                    loResponseStream.Close();

                    response.Close();
                    loResponseStream.Dispose();
                    response.Dispose();

                    // strRtn is set only after the secondary read succeeds. If the read fails, the
                    // catch below supplies the value instead.
                    strRtn = strSecondary;
                }
                catch (WebException wex)
                {
                    // Only a WebException is caught here. Any other exception type from the
                    // secondary probe propagates out of Check_EmptyValue.
                    strRtn = wex.Message;
                }
            }
            #endregion

            return strRtn;
        }

        /// <summary>
        /// 외부연결 GET 메서드
        /// </summary>
        /// <param name="Route"></param>
        /// <param name="MethodNM"></param>
        /// <param name="Parameter"></param>
        /// <returns></returns>
        public string Get_GetMethod_OutSide(string Route, string MethodNM, List<string> Parameter)
        {
            if (Connectivity.NetworkAccess == (NetworkAccess.Internet) == false)
            {
                return "ConnectFail";
            }

            string strRtn = string.Empty;

            // Route is used as the whole base, so callers pass an absolute base URL. No probe and
            // no fallback takes place. For example, Route set to an absolute base and MethodNM "x"
            // give base/x, and parameters are then added as segments the same way as in
            // Get_GetMethod.
            string stdUrl = Route + "/" + MethodNM;

            try
            {
                for (int i = 0; i < Parameter.Count; i++)
                {
                    if (!string.IsNullOrEmpty(Parameter[i]))
                    {
                        stdUrl = stdUrl + "/" + Uri.EscapeDataString(Parameter[i]);
                    }
                    else
                    {
                        stdUrl = stdUrl + "/" + "null";
                    }
                }

                WebResponse response = WebRequest.Create(stdUrl).GetResponse();
                System.Text.Encoding enc = System.Text.Encoding.GetEncoding("utf-8");

                StreamReader loResponseStream = new StreamReader(response.GetResponseStream());
                strRtn = loResponseStream.ReadToEnd();
                loResponseStream.Close();
            }
            catch (WebException wex)
            {
                // Recovery and logging follow Get_GetMethod. The tag Get_GetMethod_OutSide_we
                // tells the two sources apart in the error log.
                strRtn = wex.Message.ToString();

                string msg = String.Empty;
                try
                {
                    msg = new StreamReader(wex.Response.GetResponseStream()).ReadToEnd().ToString();
                    wex.Response.Close();
                }
                catch { }

                DTO_ErrorLog _DTO_ErrorLog = new DTO_ErrorLog();
                _DTO_ErrorLog.SystemNM = "MemberShip";
                _DTO_ErrorLog.MethodNM = "Get_GetMethod_OutSide_we";
                _DTO_ErrorLog.ErrorMsg = stdUrl + " ::: " + (wex.ToString().Replace("'", "")) + "||" + msg;
                _DTO_ErrorLog.RuntimePlatform = Device.RuntimePlatform;
                _DTO_ErrorLog.UserID = "";
                Helper.InsertErrorLog(_DTO_ErrorLog);
            }
            catch (ProtocolViolationException pVEx)
            {
                strRtn = pVEx.Message.ToString();

                // Only the URL and the exception text are logged, as in the GET helper's protocol
                // case.
                Helper.InsertErrorLog(new DTO_ErrorLog
                {
                    SystemNM = "MemberShip",
                    MethodNM = "Get_GetMethod_OutSide_pve",
                    ErrorMsg = stdUrl + " ::: " + (pVEx.ToString().Replace("'", "")),
                    RuntimePlatform = Device.RuntimePlatform,
                    UserID = ""
                });
            }

            return strRtn;
        }

        /// <summary>
        /// 외부연결 POST 메서드
        /// </summary>
        /// <param name="Route"></param>
        /// <param name="MethodNM"></param>
        /// <param name="Parameter"></param>
        /// <returns></returns>
        public string Post_GetMethod_OutSide(string Route, string MethodNM, string Parameter)
        {
            if (Connectivity.NetworkAccess == (NetworkAccess.Internet) == false)
            {
                return "ConnectFail";
            }

            string strRtn = string.Empty;

            // As in the GET variant, Route must be an absolute base URL with no probing. Body
            // encoding, the byte-count ContentLength and the response decoding match
            // Post_GetMethod.
            string strUrl = Route + "/" + MethodNM;

            // 웹서버에 보낼 POST 데이터   
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(Parameter);

            // 웹 요청 (WebRequest) 생성   
            HttpWebRequest wReq = (HttpWebRequest)WebRequest.CreateHttp(strUrl);

            // 요청 방식 선정   
            wReq.ContentType = "application/json";
            wReq.Method = HttpMethod.POST.ToString();

            // 보낼 데이터 크기 선정   
            wReq.ContentLength = bytes.Length;

            // Sending and receiving are guarded as in Post_GetMethod. A successful reply's body is
            // returned as-is.
            try
            {
                // 웹 서버에 Post 데이터 보냄   
                Stream sendStream = wReq.GetRequestStream();
                sendStream.Write(bytes, 0, bytes.Length);
                sendStream.Close();

                // 응답 받음 : 필수!   
                HttpWebResponse response = (HttpWebResponse)wReq.GetResponse();
                Encoding encode = System.Text.Encoding.GetEncoding("utf-8");

                // 응답 stream 읽기   
                StreamReader readStream = new StreamReader(response.GetResponseStream(), encode);
                strRtn = readStream.ReadToEnd();

                readStream.Close();
                response.Close();
            }
            catch (WebException wex)
            {
                strRtn = wex.Message.ToString();

                string msg = String.Empty;
                try
                {
                    msg = new StreamReader(wex.Response.GetResponseStream()).ReadToEnd().ToString();
                    wex.Response.Close();
                }
                catch { }

                DTO_ErrorLog _DTO_ErrorLog = new DTO_ErrorLog();
                _DTO_ErrorLog.SystemNM = "MemberShip";
                _DTO_ErrorLog.MethodNM = "Post_GetMethod_OutSide_we";

                // Logging repeats Post_GetMethod's size-only rule for non-empty bodies. The tags
                // carry an _OutSide suffix so the log shows which helper failed.
                if (string.IsNullOrEmpty(Parameter))
                {
                    _DTO_ErrorLog.ErrorMsg = strUrl + " ::: " + (wex.ToString().Replace("'", "")) + "||" + msg;
                }
                else
                {
                    _DTO_ErrorLog.ErrorMsg = strUrl + " ::: " + (wex.ToString().Replace("'", "")) + "::P:: " + bytes.Length + " bytes||" + msg;
                }

                _DTO_ErrorLog.RuntimePlatform = Device.RuntimePlatform;
                _DTO_ErrorLog.UserID = "";
                Helper.InsertErrorLog(_DTO_ErrorLog);
            }
            catch (ProtocolViolationException pVEx)
            {
                strRtn = pVEx.Message.ToString();

                DTO_ErrorLog _DTO_ErrorLog = new DTO_ErrorLog();
                _DTO_ErrorLog.SystemNM = "MemberShip";
                _DTO_ErrorLog.MethodNM = "Post_GetMethod_OutSide_pve";

                // As above, a non-empty body appears only as "::P:: n bytes", and no server
                // message is included for a protocol failure.
                if (string.IsNullOrEmpty(Parameter))
                {
                    _DTO_ErrorLog.ErrorMsg = strUrl + " ::: " + (pVEx.ToString().Replace("'", ""));
                }
                else
                {
                    _DTO_ErrorLog.ErrorMsg = strUrl + " ::: " + (pVEx.ToString().Replace("'", "")) + "::P:: " + bytes.Length + " bytes";
                }

                _DTO_ErrorLog.RuntimePlatform = Device.RuntimePlatform;
                _DTO_ErrorLog.UserID = "";
                Helper.InsertErrorLog(_DTO_ErrorLog);
            }

            return strRtn;
        }

    }
}
