/*
 * Wraps a remote membership web API as static, blocking calls. Each public method builds a string
 * dictionary of form fields, either by hand or by copying every public property of a data object
 * through reflection. It passes that dictionary to GetPostData, which posts it form-encoded to
 * API_URL plus an endpoint name and deserializes the JSON reply into the requested type. Many
 * calls read the logged-in customer from Constants.LoginCustomer, so they need a completed login
 * first. Several list calls unwrap a ResponseData envelope and give null when its status is not
 * "success". Address lookup calls a separate public address service through WebRequest, and two
 * small helpers read and write Application.Current.Properties.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using MemberShip.Data;
using System.Resources;
using Plugin.DeviceInfo;
using System.Reflection;
using Newtonsoft.Json.Linq;
using MemberShip.Extensions;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;

namespace MemberShip
{
    /// <summary>
    /// Holds no state apart from the two static URL fields. Each call through GetAsyncData or
    /// GetPostData creates and disposes its own HttpClient and blocks the calling thread until the
    /// reply has been read.
    /// </summary>
    public class Helper
    {
        /// <summary>
        /// Read once, when the type is first used, from the POINTAPP_API_URL environment variable,
        /// with a built-in fallback. Endpoint names are appended directly, so the value must end
        /// with a slash.
        /// </summary>
        static string API_URL = Environment.GetEnvironmentVariable("POINTAPP_API_URL") ?? "https://www.pointservice.example/CustomerAPI/api/PointApp/"; // API 주소
        /// <summary>
        /// Suffix appended after many endpoint names. No code in this class assigns it, so it stays
        /// empty and those URLs are just API_URL plus the name.
        /// </summary>
        static string API_EXE = "";
        /// <summary>
        /// 에러로그 삽입
        /// </summary>
        /// <param name="_ErrorLog"></param>
        /// <returns></returns>
        public static DTO_ErrorLog InsertErrorLog(DTO_ErrorLog _ErrorLog)
        {
            // Each public property of the log object becomes one form field named after the
            // property. A null value is stored as a null string rather than skipped.
            var ErrorInfo = _ErrorLog.GetType().GetProperties();
            Dictionary<string, string> Log = new Dictionary<string, string>();
            foreach (PropertyInfo fieldInfo in ErrorInfo)
            {
                Log.Add(fieldInfo.Name, fieldInfo.GetValue(_ErrorLog, null)?.ToString());
            }

          // Posted to the InsertErrorLog endpoint; the reply is deserialized back into a
          // DTO_ErrorLog.
          return  GetPostData<DTO_ErrorLog>(API_URL + "InsertErrorLog" + API_EXE, Log);
        }

        /// <summary>
        /// 고객정보Clone
        /// </summary>
        /// <returns></returns>
        public static Customer GetCustomerClone()
        {
            // Copies Constants.LoginCustomer field by field into a new object, so reassigning a
            // property on the copy leaves the logged-in record unchanged. Constants.LoginCustomer
            // must not be null. A property added to Customer is not copied unless it is listed
            // here.
            var customer = new Customer()
            {
                ADDR_1 = Constants.LoginCustomer.ADDR_1,
                ADDR_2 = Constants.LoginCustomer.ADDR_2,
                ADDR_3 = Constants.LoginCustomer.ADDR_3,
                ADDR_TP = Constants.LoginCustomer.ADDR_TP,
                AVB_PNT = Constants.LoginCustomer.AVB_PNT,
                BIRTHDAY = Constants.LoginCustomer.BIRTHDAY,
                CASH_BILL_SCPOS_NO = Constants.LoginCustomer.CASH_BILL_SCPOS_NO,
                CASH_BILL_USE_TP = Constants.LoginCustomer.CASH_BILL_USE_TP,
                CUST_STAT_TP = Constants.LoginCustomer.CUST_STAT_TP,
                DTL_ADDR = Constants.LoginCustomer.DTL_ADDR,
                EMP_ID = Constants.LoginCustomer.EMP_ID,
                ErrMsg = Constants.LoginCustomer.ErrMsg,
                GEND_TP = Constants.LoginCustomer.GEND_TP,
                JOIN_DT = Constants.LoginCustomer.JOIN_DT,
                JOIN_STR_ORG_CD = Constants.LoginCustomer.JOIN_STR_ORG_CD,
                mem_id = Constants.LoginCustomer.mem_id,
                Mem_pw = Constants.LoginCustomer.Mem_pw,
                MOB_NO = Constants.LoginCustomer.MOB_NO,
                msg = Constants.LoginCustomer.msg,
                MSHP_CARD_NO = Constants.LoginCustomer.MSHP_CARD_NO,
                MSHP_NM = Constants.LoginCustomer.MSHP_NM,
                MSHP_NO = Constants.LoginCustomer.MSHP_NO,
                push_token = Constants.LoginCustomer.push_token,
                SearchKeyword = Constants.LoginCustomer.SearchKeyword,
                SMS_RCV_YN = Constants.LoginCustomer.SMS_RCV_YN,
                status = Constants.LoginCustomer.status,
                Withdrawal = Constants.LoginCustomer.Withdrawal,
                ZIP_CD = Constants.LoginCustomer.ZIP_CD,
                Std_CompanyNM = Constants.LoginCustomer.Std_CompanyNM,
                Std_StoreNM = Constants.LoginCustomer.Std_StoreNM
            };
            return customer;
        }
        /// <summary>
        /// GET 방식으로 API을 Response , Deserialize 합니다.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="url"></param>
        /// <returns></returns>
        public static T GetAsyncData<T>(string url)
        {
            // Blocks on .Result for both the request and the body read, so a network failure
            // surfaces as an AggregateException. The body is deserialized whatever the HTTP status
            // code is.
            using (var client = new HttpClient())
            {
                var responseData = client.GetAsync(url).Result.Content.ReadAsStringAsync().Result;
                return JsonConvert.DeserializeObject<T>(responseData);
            }

        }

        /// <summary>
        /// POST 방식으로 API을 Response , Deserialize 합니다.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="url"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static T GetPostData<T>(string url, Dictionary<string, string> data)
        {
            // Same blocking pattern as GetAsyncData, but posts the dictionary as
            // application/x-www-form-urlencoded. A reply body that is not valid JSON makes
            // JsonConvert throw.
            using (var client = new HttpClient())
            {
                var response = client.PostAsync(url, new FormUrlEncodedContent(data)).Result.Content.ReadAsStringAsync().Result;
                return JsonConvert.DeserializeObject<T>(response);
            }
        }
        /// <summary>
        /// POST 방식으로 API을 Response , Deserialize 합니다.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="url"></param>
        /// <returns></returns>
        public static T GetPostData<T>(string url)
        {
            using (var client = new HttpClient())
            {
                // Posts with no body at all, for endpoints that need no fields.
                var response = client.PostAsync(url, null).Result.Content.ReadAsStringAsync().Result;
                return JsonConvert.DeserializeObject<T>(response);
            }
        }

        /// <summary>
        /// 팝업 URL 가져오기
        /// </summary>
        /// <param name="StoreCode"></param>
        /// <param name="POP_NM"></param>
        /// <returns></returns>
        public static DTO_EventPOP GetEventPOP_URL(string StoreCode,string POP_NM)
        {
            var param = new Dictionary<string, string>()
            {
                {"StoreCode",StoreCode},
                {"POP_NM",POP_NM }
            };
            return GetPostData<DTO_EventPOP>(API_URL + "GetEventPOP_URL", param);
             
        }



        /// <summary>
        /// 포인트 조회
        /// </summary>
        /// <returns></returns>
        public static PointScore GetPointScore()
        {
            // Reads MSHP_NO from the logged-in customer, so this throws NullReferenceException
            // when Constants.LoginCustomer is null.
            var param = new Dictionary<string, string>()
            {
                { "MSHP_NO", Constants.LoginCustomer.MSHP_NO }
            };
            return GetPostData<PointScore>(API_URL + "GetPointScore", param);
        }
        /// <summary>
        /// 영수증 조회 리스트
        /// </summary>
        /// <param name="fromDate"></param>
        /// <param name="toDate"></param>
        /// <returns></returns>
        public static List<Receipt> GetReceiptList(DateTime fromDate, DateTime toDate)
        {
            // Both dates become eight-digit year-month-day strings before the call goes to the
            // string overload, which posts them unchanged as StartDate and EndDate.
            return GetReceiptList(fromDate.ToString("yyyyMMdd"), toDate.ToString("yyyyMMdd"));
        }
        /// <summary>
        /// 영수증 조회 리스트
        /// </summary>
        /// <param name="fromDate"></param>
        /// <param name="toDate"></param>
        /// <returns></returns>
        public static List<Receipt> GetReceiptList(string fromDate, string toDate)
        {
            // Combines the logged-in member number with the caller's range. The date strings are
            // posted exactly as given, with no format check.
            var param = new Dictionary<string, string>()
            {
                {"MSHP_NO",Constants.LoginCustomer.MSHP_NO},
                { "StartDate", fromDate },
                { "EndDate", toDate }
            };
            return GetPostData<List<Receipt>>(API_URL + "GetReceiptList", param);
        }
        /// <summary>
        /// 영수증 상세  조회 
        /// </summary>
        /// <param name="tranDate"></param>
        /// <param name="tranStore"></param>
        /// <param name="tranPosNo"></param>
        /// <param name="tranNo"></param>
        /// <returns></returns>
        public static ReceiptJNL GetReceiptJNL(string tranDate, string tranStore, string tranPosNo, string tranNo)
        {
            // All four values are posted exactly as given with no validation; a null argument goes
            // out as a null field value.
            var param = new Dictionary<string, string>()
            {
                {"TRAN_DT",tranDate },
                {"TRAN_STORE",tranStore},
                {"TRAN_POS_NO",tranPosNo },
                {"TRAN_NO",tranNo }
            };
            return GetPostData<ReceiptJNL>(API_URL + "GetReceiptJNL", param);
        }
        /// <summary>
        /// 고객정보 조회
        /// </summary>
        /// <param name="searchText"></param>
        /// <returns></returns>
        public static List<Customer> GetCustomerSearch(string searchText)
        {
            // searchText goes out as the single SearchKeyword field, and the reply is deserialized
            // as a list of customers.
            var param = new Dictionary<string, string>()
            {
                { "SearchKeyword", searchText}
            };
            return GetPostData<List<Customer>>(API_URL + "GetCustomerSearch", param);
        }
        /// <summary>
        /// 고객정보 삭제 (2020-03-19 : 단순 회원 탈퇴) 
        /// </summary>
        /// <param name="customer"></param>
        /// <returns></returns>
        public static Customer SetCustomerUpdate(Customer customer)
        {
            // Both assignments change the caller's object, not a copy, so after the call the
            // customer passed in still holds EMP_ID "PointApp" and Withdrawal "1".
            customer.EMP_ID = "PointApp";
            customer.Withdrawal = "1";
            // Every property, including the two just set, is copied into the form, so the request
            // carries the full customer record.
            var info = customer.GetType().GetProperties();
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            foreach (PropertyInfo fieldInfo in info)
            {
                keyValuePairs.Add(fieldInfo.Name, fieldInfo.GetValue(customer, null)?.ToString());
            }
            return GetPostData<Customer>(API_URL + "SetCustomer_Update", keyValuePairs);
        }
        /// <summary>
        /// 고객정보 삭제 (2020-06-30 : 탈퇴시 로그 유지 등 컨펌 받기 때문에 9 로 넘김)
        /// </summary>
        /// <param name="customer"></param>
        /// <returns></returns>
        public static Customer Insert_Withdrawal(Customer customer)
        {
            // Makes the same in-place changes as SetCustomerUpdate, except that Withdrawal becomes
            // "9". The caller's object keeps both values afterward.
            customer.EMP_ID = "PointApp";
            customer.Withdrawal = "9";

            var info = customer.GetType().GetProperties();
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            foreach (PropertyInfo fieldInfo in info)
            {
                keyValuePairs.Add(fieldInfo.Name, fieldInfo.GetValue(customer, null)?.ToString());
            }
            return GetPostData<Customer>(API_URL + "Insert_Withdrawal", keyValuePairs);
        }

        /// <summary>
        /// EVENT POPUP List
        /// </summary>
        /// <param name="customer"></param>
        /// <returns></returns>
        public static List<DTO_EventPOP> GetEvent_POP_UP_List(Customer customer)
        {
            // Takes the store, member id and member number from the customer passed in, not from
            // Constants.LoginCustomer, so it works for any customer object the caller holds.
            var param = new Dictionary<string, string>()
            {
                { "StoreCode", customer.JOIN_STR_ORG_CD},
                { "mem_id", customer.mem_id},
                { "MSHP_NO",customer.MSHP_NO}
            };
            return GetPostData<List<DTO_EventPOP>>(API_URL + "GetEvent_POP_UP_List", param);
        }

        /// <summary>
        /// EVENT_POPUP 조회 하였는지 저장 EventSeq
        /// </summary>
        /// <param name="_EventPOP"></param>
        /// <returns></returns>
        public static DTO_EventPOP Insert_Event_POP_UP_ReadUser(DTO_EventPOP _EventPOP)
        {
            // Only these five properties of the event object are posted; no other field on it is
            // sent.
            var param = new Dictionary<string, string>()
            {
                { "EventSeq", _EventPOP.EventSeq},
                { "mem_id", _EventPOP.mem_id},
                { "MSHP_NO", _EventPOP.MSHP_NO },
                {"NeverOpenYN",_EventPOP.NeverOpenYN },
                {"DayOne_YN",_EventPOP.DayOne_YN }
            };
            return GetPostData<DTO_EventPOP>(API_URL + "Insert_Event_POP_UP_ReadUser", param);
        }


        /// <summary>
        /// 이벤트쿠폰 1회용 / 인쇄형
        /// </summary>
        /// <returns></returns>
        public static DTO_SalesEvent_GivingSingle CuponUserGivingSingle(DTO_SalesEvent_GivingSingle _SalesEvent_GivingSingle)
        {
            // The whole coupon object is posted as form fields, one per public property.
            var info = _SalesEvent_GivingSingle.GetType().GetProperties();
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            foreach (PropertyInfo fieldInfo in info)
            {
                keyValuePairs.Add(fieldInfo.Name, fieldInfo.GetValue(_SalesEvent_GivingSingle, null)?.ToString());
            }
            return GetPostData<DTO_SalesEvent_GivingSingle>(API_URL + "CuponUserGivingSingle", keyValuePairs);
        }

        /// <summary>
        /// 이벤트쿠폰 반복  / 재사용 가능
        /// </summary>
        /// <returns></returns>
        public static CuponUser CuponUserGivingLoop(CuponUser cuponUser)
        {
            // Same reflection copy as CuponUserGivingSingle; the reply is deserialized back into a
            // CuponUser.
            var info = cuponUser.GetType().GetProperties();
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            foreach (PropertyInfo fieldInfo in info)
            {
                keyValuePairs.Add(fieldInfo.Name, fieldInfo.GetValue(cuponUser, null)?.ToString());
            }
            return GetPostData<CuponUser>(API_URL + "CuponUserGivingLoop", keyValuePairs);
        }

        /// <summary>
        /// 포인트 적립
        /// </summary>
        /// <returns></returns>
        public static PointSaving SetPointSaving(string receiptNumber)
        {
            // Posts the given receipt number together with the logged-in member's card number, so
            // Constants.LoginCustomer must be set.
            var param = new Dictionary<string, string>()
            {
                { "ReceiptNum", receiptNumber},
                { "MSHP_CARD_NO", Constants.LoginCustomer.MSHP_CARD_NO }
            };
            return GetPostData<PointSaving>(API_URL + "SetPointSaving", param);
        }
        /// <summary>
        /// 배달 매장 조회
        /// </summary>
        /// <returns></returns>
        public static List<StoreDeliveryInfo> GetStoreDeliveryList(string MSHP_NO,string DELI_STORE)
        {
            // The member number and store come from the arguments, not from the logged-in
            // customer.
            var param = new Dictionary<string, string>()
            {
                { "MSHP_NO", MSHP_NO},
                { "DELI_STORE", DELI_STORE }
            };
            return GetPostData<List<StoreDeliveryInfo>>(API_URL + "GetStoreDeliveryLst", param);
        }
        /// <summary>
        /// 배달 신청 
        /// </summary>
        /// <returns></returns>
        public static string SetStoreDeliveryDetail(Model.DeliveryRequestModel delivery)
        {
            // Each delivery field is copied by hand under its server field name. A new property on
            // DeliveryRequestModel is not sent until a line is added here.
            var param = new Dictionary<string, string>()
            {
                { "ReceiptNum", delivery.ReceiptNum},
                { "DELI_STORE", delivery.DELI_STORE},
                { "MSHP_NO", delivery.MSHP_NO },
                { "DELI_DT", delivery.DELI_DT },
                { "TT", delivery.TT },
                { "DELI_NM", delivery.DELI_NM },
                { "DELI_MOB_NO",  delivery.DELI_MOB_NO},
                { "DELI_ADDR",  delivery.DELI_ADDR},
                { "DELI_ADDR_DTL",  delivery.DELI_ADDR_DTL},
                { "DELI_ZIP_CD", delivery.DELI_ZIP_CD },
                { "DELI_ADDR_TP", delivery.DELI_ADDR_TP },
                { "DELI_BOX_CNT", delivery.DELI_BOX_CNT },
                { "DELI_PACK_CNT", delivery.DELI_PACK_CNT },
                { "DELI_MEMO_DTL", delivery.DELI_MEMO_DTL },
                { "Regist_KBN", delivery.Regist_KBN }
            };
            // The reply is deserialized as string, so the body is expected to be a JSON string
            // value.
            return GetPostData<string>(API_URL + "SetStoreDeliveryDetail", param);
        }
        /// <summary>
        /// 고객 회원가입정보 등록
        /// </summary>
        /// <returns></returns>
        public static Customer SetCustomerInsert(Customer customer)
        {
            // Blanks the server-assigned fields and fixes the status and registering employee
            // before sending, replacing whatever the caller put in them. These changes stay on the
            // caller's object.
            customer.SearchKeyword = "";
            customer.MSHP_NO = "";
            customer.MSHP_CARD_NO = "";
            customer.JOIN_DT = "";
            customer.AVB_PNT = "";
            customer.Withdrawal = "";
            customer.CUST_STAT_TP = "1";
            customer.EMP_ID = "PointApp";

            // When any required field is null or empty, ErrMsg is filled in. The request below is
            // still sent, so the message travels to the server with the other fields, and the
            // server's reply is what gets returned.
            if (string.IsNullOrEmpty(customer.MSHP_NM) ||
                string.IsNullOrEmpty(customer.MOB_NO) ||
                string.IsNullOrEmpty(customer.SMS_RCV_YN) ||
                string.IsNullOrEmpty(customer.JOIN_STR_ORG_CD) ||
                string.IsNullOrEmpty(customer.EMP_ID))
            {
                customer.ErrMsg = "필수값을 입력해주세요.";
            }
            var info = customer.GetType().GetProperties();
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            foreach (PropertyInfo fieldInfo in info)
            {
                keyValuePairs.Add(fieldInfo.Name, fieldInfo.GetValue(customer, null)?.ToString());
            }
            return GetPostData<Customer>(API_URL + "SetCustomer_Insert", keyValuePairs);
        }
        /// <summary>
        /// SMS 전송 
        /// </summary>
        /// <param name="smsData"></param>
        /// <returns></returns>
        public static SendSMSData SendSMS(SendSMSData smsData)
        {
            // Every property of the SMS object is posted, and the reply is read back into the same
            // type.
            var info = smsData.GetType().GetProperties();
            Dictionary<string, string> smsDataDic = new Dictionary<string, string>();  
            foreach (PropertyInfo fieldInfo in info)
            {
                smsDataDic.Add(fieldInfo.Name, fieldInfo.GetValue(smsData, null)?.ToString());
            }
            return GetPostData<SendSMSData>(API_URL + "Send_SMS", smsDataDic);
        }
        /// <summary>
        /// SMS 전송 비밀번호찾기
        /// </summary>
        /// <param name="smsData"></param>
        /// <returns></returns>
        public static ResponseData SendFindPwSMS(SendSMSFindPwData smsData)
        {
            var info = smsData.GetType().GetProperties();
            Dictionary<string, string> smsDataDic = new Dictionary<string, string>();
            foreach (PropertyInfo fieldInfo in info)
            {
                smsDataDic.Add(fieldInfo.Name, fieldInfo.GetValue(smsData, null)?.ToString());
            }
            // API_EXE is empty as initialized, so this test is false and the request goes to
            // send_sms_other. The send_sms endpoint would be used only if a suffix were set.
            if (!string.IsNullOrEmpty(API_EXE))
            {
                return GetPostData<ResponseData>(API_URL + "send_sms"  + API_EXE, smsDataDic);
            }
            else
            {
                return GetPostData<ResponseData>(API_URL + "send_sms_other" + API_EXE, smsDataDic);
            }
            
        }
        /// <summary>
        /// When CUST_STAT_TP holds exactly the literal text compared here, it is replaced with code
        /// "1" before sending. Any other value is sent unchanged, and the change stays on the
        /// caller's object.
        /// </summary>
        public static ResponseData SetCustomerInsertByMobile(Customer customer)
        {
            if (customer.CUST_STAT_TP == "정상")
            {
                customer.CUST_STAT_TP = "1";
            }
            var info = customer.GetType().GetProperties();
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            foreach (PropertyInfo fieldInfo in info)
            {
                keyValuePairs.Add(fieldInfo.Name, fieldInfo.GetValue(customer, null)?.ToString());
            }
            return GetPostData<ResponseData>(API_URL + "customer_insert" + API_EXE, keyValuePairs);
        }
        public static ResponseData LoginCheckByMobile(string id, string password)
        {
            // An empty token is sent when no Firebase token is known, so the push_token field is
            // always present.
            var push_token = string.Empty;
            var keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add("mem_id", id);
            keyValuePairs.Add("mem_pw", password);
            if (Constants.FirebaseToken != null)
            {
                push_token = Constants.FirebaseToken;
            }
            keyValuePairs.Add("push_token", push_token);
            // The device platform name from the DeviceInfo plugin is sent along with the
            // credentials.
            keyValuePairs.Add("Platform", CrossDeviceInfo.Current.Platform.ToString());
            return GetPostData<ResponseData>(API_URL + "customer_login_check" + API_EXE, keyValuePairs);
        }
        /// <summary>
        /// Deserializes the reply directly into Customer, without a ResponseData envelope.
        /// </summary>
        public static Customer LoginIdSearchByMobile(string id)
        {
            var keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add("mem_id", id);
            return GetPostData<Customer>(API_URL + "customer_id_search" + API_EXE, keyValuePairs);
        }
        /// <summary>
        /// Posts every public property of the customer, so the server receives the full record, not
        /// only the changed fields.
        /// </summary>
        public static ResponseData CustomerEditByMobile(Customer customer)
        {
            var keyValuePairs = new Dictionary<string, string>();
            var customerInfo = customer.GetType().GetProperties();
            foreach (PropertyInfo fieldInfo in customerInfo)
            {
                keyValuePairs.Add(fieldInfo.Name, fieldInfo.GetValue(customer, null)?.ToString());
            }
            return GetPostData<ResponseData>(API_URL + "Customer_edit" + API_EXE, keyValuePairs);
        }
        /// <summary>
        /// Sends the id and the password value as plain form fields; the returned ResponseData
        /// reports the outcome.
        /// </summary>
        public static ResponseData PwEditByMobile(string id, string password)
        {
            var keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add("mem_id", id);
            keyValuePairs.Add("mem_pw", password);
            return GetPostData<ResponseData>(API_URL + "customer_pw_edit" + API_EXE, keyValuePairs);
        }
        /// <summary>
        /// Sends the given token as it is; unlike LoginCheckByMobile, it does not fall back to
        /// Constants.FirebaseToken.
        /// </summary>
        public static ResponseData Update_push_token(string id, string push_token)
        {
            var keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add("mem_id", id);
            keyValuePairs.Add("push_token", push_token);
            return GetPostData<ResponseData>(API_URL + "Update_push_token" + API_EXE, keyValuePairs);
        }
        public static ObservableCollection<FaqData> GetFaqData(string JOIN_STR_ORG_CD)
        {
            var keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add("JOIN_STR_ORG_CD", JOIN_STR_ORG_CD);
            var faqResponseData =  GetPostData<ResponseData<FaqData>>(API_URL + "faq_list" + API_EXE, keyValuePairs);
            // Only status "success" yields a collection. Any other status returns null, which
            // callers must handle.
            if(faqResponseData.status == "success")
            {
                return faqResponseData.data.ToObservableCollection();
            }
            else
            {
                return null;
            }
            
        }
        public static ResponseData<EventData> GetEventData(string JOIN_STR_ORG_CD)
        {
            var keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add("JOIN_STR_ORG_CD", JOIN_STR_ORG_CD);
            var eventResponseData = GetPostData<ResponseData<EventData>>(API_URL + "event_list" + API_EXE, keyValuePairs);
            // Checks for a null reply and treats every status except "false" as usable. The
            // envelope itself is returned even when it is null or failed.
            if(eventResponseData  !=null &&  eventResponseData.status != "false" )
            {
                // On each item whose main_img list is non-empty, sets main_img_first to that
                // list's first entry. Items with a null or empty list are left unchanged.
                foreach (var item in eventResponseData.data.ToObservableCollection())
                {
                    if (item.main_img != null)
                    {
                        if (item.main_img.Any())
                        {
                            item.main_img_first = item.main_img.First();
                        }   
                    }
                }
            }
         
            return eventResponseData;
        }
        public static TermsData GetTermsData(string store_code)
        {
            var keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add("store_code", store_code);
            // Looks terms up by store code and deserializes the reply straight into TermsData.
            return GetPostData<TermsData>(API_URL + "terms_list"  + API_EXE, keyValuePairs);
        }
        public static List<AddressCLS> GetAddrFind(string currentPage, string countPerPage, string keyword, string resultType ="json")
        {
            // Only the keyword is passed on. SearchAddr fixes the page number, page size and JSON
            // result type itself.
            return  SearchAddr(keyword);
        }

        /// <summary>
        /// Calls the public address search service directly with WebRequest instead of the
        /// membership API. Any network or parsing exception becomes an empty list, so callers see
        /// no exception.
        /// </summary>
        private static List<AddressCLS> SearchAddr(string keyword)
        {
            List<AddressCLS> results = null;
            try
            {
                // Always asks for page one with up to 1000 rows, so matches beyond the first 1000
                // are not fetched.
                string currentPage = "1";//현재 페이지 번호
                string countPerPage = "1000";//페이지당 출력될 개수
                string confmKey = "YOUR_JUSO_CONFIRM_KEY";

                // The keyword is URL-escaped, and a null keyword becomes an empty one. The base
                // address can be replaced through the JUSO_API_URL environment variable.
                string apiUrl = (Environment.GetEnvironmentVariable("JUSO_API_URL") ?? "http://www.juso.go.kr/addrlink/addrLinkApi.do") + "?currentPage=" + currentPage + "&resultType=json&countPerPage=" + countPerPage + "&keyword=" + Uri.EscapeDataString(keyword ?? string.Empty) + "&confmKey=" + confmKey;

                var request = WebRequest.Create(apiUrl);

                request.ContentType = "Content-Type: application/json; charset=utf-8";

                // Blocks until the response arrives. A failed request throws here and is caught by
                // the outer handler.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                Stream stream = response.GetResponseStream();

                StreamReader reader = new StreamReader(stream, Encoding.UTF8);

                // The whole body is read as UTF-8 text before the stream, reader and response are
                // closed.
                string json = reader.ReadToEnd();

                stream.Close();
                reader.Close();
                response.Close();

                try
                {
                    // The address list sits under results.juso in the reply. If either key is
                    // missing, the lookup throws and the inner handler returns an empty list.
                    var root = JObject.Parse(json);
                    var addressField = root["results"]["juso"];
                    results = JsonConvert.DeserializeObject<List<AddressCLS>>(addressField.ToString());
                }
                catch (Exception ex)
                {
                    results = new List<AddressCLS>();
                }
            }
            catch (Exception ex)
            {
                results = new List<AddressCLS>();
            }

            return results;
        }

        public static ObservableCollection<BoardData> GetQnaData(string member_id)
        {
            var keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add("mem_id", member_id);
            // Posts the member id and unwraps the envelope the same way as GetFaqData: null for
            // any status other than "success".
            var qnaDataResponseData =  GetPostData<ResponseData<BoardData>>(API_URL + "qna_list" + API_EXE, keyValuePairs);
            if(qnaDataResponseData.status == "success")
            {
                return qnaDataResponseData.data.ToObservableCollection();
            }
            else
            {
                return null;
            }
        }

        public static ResponseData RegterQnaData(string title, string content, string memId)
        {
            // The content goes out under the form field name cntt, not under the parameter's name.
            var keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add("title", title);
            keyValuePairs.Add("cntt", content);
            keyValuePairs.Add("mem_id", memId);
            return GetPostData<ResponseData>(API_URL + "qna_reg" + API_EXE, keyValuePairs);
        }

        public static ObservableCollection<MasterStoreModel> GetMasterStore()
        {
            var keyValuePairs = new Dictionary<string, string>();
            // The company code comes from App.COM_CD, so that value must be set before this runs.
            // A non-success status returns null.
            keyValuePairs.Add("COM_CD", App.COM_CD);
            var storeResponseData =  GetPostData<ResponseData<MasterStoreModel>>(API_URL + "storemaster_list" + API_EXE, keyValuePairs);
            if(storeResponseData.status == "success")
            {
                return storeResponseData.data.ToObservableCollection();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 매장 시도, 군구 정보 가져오기  (2020-03-20)
        /// </summary>
        /// <param name="Std_StoreCode"></param>
        /// <param name="Std_COM_CD"></param>
        /// <returns></returns>
        public static List<DTO_Store_Si_Do_Gun_Gu> Select_Store_Si_Do_Gun_Gu(string Std_StoreCode,string Std_COM_CD)
        {
            // The parameter names differ from the form field names: Std_StoreCode is sent as
            // StoreCode and Std_COM_CD as COM_CD.
            var keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add("StoreCode", Std_StoreCode);
            keyValuePairs.Add("COM_CD", Std_COM_CD);
            return GetPostData<List<DTO_Store_Si_Do_Gun_Gu>>(API_URL + "Select_Store_Si_Do_Gun_Gu" + API_EXE, keyValuePairs);
        }

        public static ObservableCollection<BoardData> GetNoticeData(string JOIN_STR_ORG_CD)
        {
            var keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add("JOIN_STR_ORG_CD", JOIN_STR_ORG_CD);

            // Same envelope handling as GetFaqData: null for any status other than "success".
            var noticeResponseData = GetPostData<ResponseData<BoardData>>(API_URL + "notice_list"  + API_EXE, keyValuePairs);
            if (noticeResponseData.status == "success")
            {
                return noticeResponseData.data.ToObservableCollection<BoardData>();
            }
            else
            {
                return null;
            }
        }
        public static string GetFindId(string mshpNm, string mshpNo)
        {
            var keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add("MSHP_NM", mshpNm);
            keyValuePairs.Add("MSHP_NO", mshpNo);
            // Returns find_id on success and the server's msg otherwise, both as plain strings.
            var findResponseData = GetPostData<ResponseFindData>(API_URL + "find_id" + API_EXE, keyValuePairs);
            if(findResponseData.status =="success")
            {
                return findResponseData.find_id;
            }
            else
            {
                return findResponseData.msg;
            }
        }
        /// <summary>
        /// Posts member id, member number and store_code, and deserializes the reply straight into
        /// a list with no envelope.
        /// </summary>
        public static List<CuponUser> CuponUser(string memId, string MSHP_NO, string store_code)
        {
            var keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add("mem_id", memId);
            keyValuePairs.Add("MSHP_NO", MSHP_NO);
            keyValuePairs.Add("store_code", store_code);
            return GetPostData<List<CuponUser>>(API_URL + "CuponUser"  + API_EXE, keyValuePairs);
        }
        /// <summary>
        /// Posts the whole coupon object and returns the server's version of it.
        /// </summary>
        public static CuponUser CuponCheck(CuponUser cuponUser)
        {
            var keyValuePairs = new Dictionary<string, string>();
            var responseInfo = cuponUser.GetType().GetProperties();
            foreach (PropertyInfo fieldInfo in responseInfo)
            {
                keyValuePairs.Add(fieldInfo.Name, fieldInfo.GetValue(cuponUser, null)?.ToString());
            }
            return GetPostData<CuponUser>(API_URL + "CuponCheck" + API_EXE, keyValuePairs);
        }
        /// <summary>
        /// Same reflection copy as CuponCheck, sent to the CuponUse_Custom endpoint instead.
        /// </summary>
        public static CuponUser CuponUse_Custom(CuponUser cuponUser)
        {
            var keyValuePairs = new Dictionary<string, string>();
            var responseInfo = cuponUser.GetType().GetProperties();
            foreach (PropertyInfo fieldInfo in responseInfo)
            {
                keyValuePairs.Add(fieldInfo.Name, fieldInfo.GetValue(cuponUser, null)?.ToString());
            }
            return GetPostData<CuponUser>(API_URL + "CuponUse_Custom" + API_EXE, keyValuePairs);
        }
        /// <summary>
        /// NowDate is posted exactly as the caller formats it; no conversion happens here.
        /// </summary>
        public static List<DeliveryTime> GetStoreDeliveryTime(string STORE_CD, string NowDate)
        {
            var keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add("STORE_CD", STORE_CD);
            keyValuePairs.Add("NowDate", NowDate);
            return GetPostData<List<DeliveryTime>>(API_URL + "GetStoreDeliveryTime" + API_EXE, keyValuePairs);
        }
        public static AppVersion GetAppVersion(string mem_id)
        {
            // Reads device name, app version, idiom, platform and OS version from the DeviceInfo
            // plugin and sends them with the member id. The platform goes out twice, as
            // Platform_NM and as User_Platform.
            var User_DeviceName = CrossDeviceInfo.Current.DeviceName.ToString();
            var User_AppVersion = CrossDeviceInfo.Current.AppVersion.ToString();
            var User_Idiom = CrossDeviceInfo.Current.Idiom.ToString();
            var User_Platform = CrossDeviceInfo.Current.Platform.ToString();
            var User_Version = CrossDeviceInfo.Current.Version.ToString();
            var keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add("Platform_NM", User_Platform);
            keyValuePairs.Add("User_mem_id", mem_id);
            keyValuePairs.Add("User_DeviceName", User_DeviceName);
            keyValuePairs.Add("User_AppVersion", User_AppVersion);
            keyValuePairs.Add("User_Idiom", User_Idiom);
            keyValuePairs.Add("User_Platform", User_Platform);
            keyValuePairs.Add("User_Version", User_Version);

            return GetPostData<AppVersion>(API_URL + "GetAppVersion" + API_EXE, keyValuePairs);
        }
        public static string GetFindPw(string memId, string mshpNm, string auth_code)
        {
            var keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add("mem_id", memId);
            keyValuePairs.Add("MSHP_NM", mshpNm);
            keyValuePairs.Add("auth_code", auth_code);
            var findResponseData = GetPostData<ResponseFindData>(API_URL + "find_pw" + API_EXE, keyValuePairs);
            // Same pattern as GetFindId: find_pw on success, otherwise the server's msg.
            if (findResponseData.status == "success")
            {
                return findResponseData.find_pw;
            }
            else
            {
                return findResponseData.msg;
            }
        }
        public static bool IsCheckStore(string receiptNo)
        {
            // Takes the four characters at indexes 9 to 12; for example, "0123456789ABCDEFGHIJ"
            // gives "9ABC". A string shorter than 13 characters throws
            // ArgumentOutOfRangeException, and null throws NullReferenceException.
            var StoreCode = receiptNo.Substring(9, 4);
            // Exact ordinal string equality with the logged-in customer's join store code decides
            // the result, so Constants.LoginCustomer must be set.
            if (Constants.LoginCustomer.JOIN_STR_ORG_CD == StoreCode)
                return true;
            else
                return false;
        }

        public static string GetReciptNoStoreCode(string receiptNo)
        {
            var StoreCode = string.Empty;
            try
            {
                // Counts three four-character blocks back from the end and takes the first of
                // them, which is the four characters before the last eight. A 20-character number
                // gives start index 8, and a 21-character number gives index 9, the same slice
                // IsCheckStore uses. Fewer than 12 characters give a negative start, which throws.
                StoreCode = receiptNo.Substring(receiptNo.Length - "xxxx".Length  - "xxxx".Length - "xxxx".Length, 4);
            }
            catch (Exception ex)
            {
                // Any failure, including a null or too-short receipt number, ends here and yields
                // an empty string instead of an exception.
                StoreCode = "";
            }

            return StoreCode;
        }
        /// <summary>
        /// 이벤트 상세보기 정보 가져오기
        /// </summary>
        /// <param name="StoreCode"></param>
        /// <param name="MSHP_NO"></param>
        /// <param name="DataKBN"></param>
        /// <returns></returns>
        public static DTO_SalesEvent_Head GetSalesEvent_Detail(string StoreCode, string MSHP_NO,string DataKBN)
        {
            // Store, member number and DataKBN are posted as given; the reply is read into
            // DTO_SalesEvent_Head.
            var keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add("StoreCode", StoreCode);
            keyValuePairs.Add("MSHP_NO", MSHP_NO);
            keyValuePairs.Add("DataKBN", DataKBN);

            return GetPostData<DTO_SalesEvent_Head>(API_URL + "GetSalesEvent_Detail" + API_EXE, keyValuePairs);
        }

        /// <summary>
        /// 매장 거리순 가져오기
        /// </summary>
        /// <param name="StoreCode"></param>
        /// <param name="Latitude_Y"></param>
        /// <param name="Longitude_X"></param>
        /// <returns></returns>
        public static List<DTO_StoreGps> Select_StoreGps(string StoreCode , string Latitude_Y,string Longitude_X)
        {
            // Coordinates are posted as strings exactly as the caller formats them. The list keeps
            // the order in which the server returns it.
            var keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add("StoreCode", StoreCode);
            keyValuePairs.Add("Latitude_Y", Latitude_Y);
            keyValuePairs.Add("Longitude_X", Longitude_X);

            return GetPostData<List<DTO_StoreGps>>(API_URL + "Select_StoreGps" + API_EXE, keyValuePairs);
        }

        /// <summary>
        /// 메뉴 클릭시 API 호출 
        /// </summary>
        /// <param name="click_History"></param>
        /// <returns></returns>
        public static string Insert_MenuClick_History(DTO_MenuClick_History click_History)
        {
            // Any exception, including a network failure, is caught and its text returned as the
            // result. The return value is therefore either the server's reply string or exception
            // text.
            try
            {

                // When someone is logged in, their member id and number overwrite whatever the
                // caller set on click_History. With nobody logged in, the caller's values are sent
                // as they are.
                if(Constants.LoginCustomer!=null)
                {
                    click_History.mem_id = Constants.LoginCustomer.mem_id;
                    click_History.MSHP_NO = Constants.LoginCustomer.MSHP_NO;
                }
                
                var info = click_History.GetType().GetProperties();
                Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
                foreach (PropertyInfo fieldInfo in info)
                {
                    keyValuePairs.Add(fieldInfo.Name, fieldInfo.GetValue(click_History, null)?.ToString());
                }
                return GetPostData<string>(API_URL + "Insert_MenuClick_History" + API_EXE, keyValuePairs);
            }
            catch (Exception ex)
            { return ex.ToString(); }

        }

        /// <summary>
        /// 푸시 알람 읽었을 경우 
        /// </summary>
        /// <param name="mem_id"></param>
        /// <param name="user_idx"></param>
        /// <param name="Seq"></param>
        /// <returns></returns>
        public static string Update_AlarmReadKBN(string mem_id,string user_idx, string Seq)
        {
            // Same error handling as Insert_MenuClick_History: exception text comes back in place
            // of the reply.
            try
            {
                var keyValuePairs = new Dictionary<string, string>();
                keyValuePairs.Add("mem_id", mem_id);
                keyValuePairs.Add("user_idx", user_idx);
                keyValuePairs.Add("Seq", Seq);
                return GetPostData<string>(API_URL + "Update_AlarmReadKBN" + API_EXE, keyValuePairs);
            }
            catch (Exception ex)
            { return ex.ToString(); }

        }


        /// <summary>
        /// 커피 수령이력 조회
        /// </summary>
        /// <param name="StoreCode"></param>
        /// <param name="mem_id"></param>
        /// <param name="MSHP_NO"></param>
        /// <returns></returns>
        public static DTO_CoffeeStamp Select_CoffeeStamp(string StoreCode, string mem_id, string MSHP_NO)
        {
            // Looks up by store, member id and member number; the reply is a single
            // DTO_CoffeeStamp.
            var keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add("StoreCode", StoreCode);
            keyValuePairs.Add("mem_id", mem_id);
            keyValuePairs.Add("MSHP_NO", MSHP_NO);
            return GetPostData<DTO_CoffeeStamp>(API_URL + "Select_CoffeeStamp" + API_EXE, keyValuePairs);

        }

        /// <summary>
        /// 커피 수령이력 입력
        /// </summary>
        /// <param name="StoreCode"></param>
        /// <param name="mem_id"></param>
        /// <param name="MSHP_NO"></param>
        /// <returns></returns>
        public static DTO_CoffeeStamp Insert_CoffeeStamp(string StoreCode, string mem_id, string MSHP_NO)
        {
            // Posts the same three fields as Select_CoffeeStamp, but to the insert endpoint, and
            // returns the server's DTO_CoffeeStamp.
            var keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add("StoreCode", StoreCode);
            keyValuePairs.Add("mem_id", mem_id);
            keyValuePairs.Add("MSHP_NO", MSHP_NO);
            return GetPostData<DTO_CoffeeStamp>(API_URL + "Insert_CoffeeStamp" + API_EXE, keyValuePairs);

        }


        /// <summary>
        /// 프로퍼티에 세팅
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void SetProperty(string key, string value)
        {
            // Overwrites an existing key or adds a new one, so calling twice with the same key
            // keeps only the last value. Values live in the Xamarin.Forms application property
            // dictionary.
            if (Application.Current.Properties.ContainsKey(key))
            {
                Application.Current.Properties[key] = value;
            }
            else
            {
                Application.Current.Properties.Add(key, value);
            }
        }

        /// <summary>
        /// 프로퍼티에 값 획득
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static string GetProperty(string key, string defaultValue = null)
        {
            if (Application.Current.Properties.ContainsKey(key))
            {
                // The stored object is cast to string, so a non-string value stored under the same
                // key elsewhere throws InvalidCastException. A missing key returns defaultValue,
                // which is null unless the caller gives one.
                return (string)Application.Current.Properties[key];
            }
            else
            {
                return defaultValue;
            }
        }
    }
}
