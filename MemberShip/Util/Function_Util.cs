/*
 * Provides stateless helpers: finding a type in the running assembly by its short name, converting
 * strings to numbers with 0 as the fallback, left-padding codes with zeros, and turning loosely
 * typed date text into yyyy-MM-dd. DaySet_NoMSG is the core of the date handling. It folds
 * full-width characters to ASCII, expands compact digit forms and checks each part with
 * ConvertInt, returning "" on any failure. CountAge builds on it, so text it rejects ends up as an
 * age of 0.
 */
using MemberShip.Popups;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Reflection;
using System.Security.Cryptography;
using Xamarin.Forms;

namespace MemberShip.Util
{
    public class Function_Util
    {
        /// <summary>
        /// 페이지 타입 체크
        /// </summary>
        /// <param name="PageName"></param>
        /// <returns></returns>
        public Type SearchPageType(string PageName)
        {
            Type TargetPage = null;

            // GetTypes lists every type in the assembly, not only pages, and the first match wins.
            // Two classes with the same name in different namespaces therefore resolve to
            // whichever GetTypes lists first, and null comes back when nothing matches.
            foreach (Type type in Assembly.GetExecutingAssembly().GetTypes())
            {
                string[] Page_Split = type.FullName.Split('.');
                string TargetPageName = Page_Split[Page_Split.Length - 1];
                if (PageName == TargetPageName)
                {
                    TargetPage = type;
                    break;
                }
            }

            return TargetPage;
        }



        /// <summary>
        /// 문자열 Integer로 변환
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Int32 ConvertInt(string value)
        {
            int result;

            // TryParse fails on null, empty, non-numeric or out-of-range text, and all of these
            // become 0. A result of 0 cannot be told apart from a parsed "0", which is why
            // DaySet_NoMSG treats anything below 1 as invalid.
            if (!int.TryParse(value, out result))
                result = 0;

            return result;
        }

        /// <summary>
        /// 문장열 double로 변환
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Double ConvertDouble(string value)
        {
            double result;

            if (!Double.TryParse(value, out result))
                result = 0;

            return result;
        }


        /// <summary>
        /// 코드 길이 조정
        /// </summary>
        /// <param name="value"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static String ConvertCode(string value, int length)
        {
            string result = value;

            // Prepends one "0" per missing character, e.g. ("42", 5) gives "00042". A value
            // already at or beyond length comes back unchanged, never truncated, and a null value
            // throws at value.Length.
            for (int i = value.Length; i < length; i++)
            {
                result = "0" + result;
            }

            return result;
        }

        /// <summary>
        /// "/" "-" 변형되서 들어온 날짜 체크 (알림메시지 없음)
        /// </summary>
        /// <param name="strDate">날짜</param>
        /// <returns></returns>
        public static string DaySet_NoMSG(string strDate)
        {
            #region Null Check

            if (String.IsNullOrEmpty(strDate))
                return "";

            #endregion

            string ChDate = String.Empty;
            string YearLine = "";

            #region Check Date
            // Folds full-width digits, the full-width slash and ー into ASCII. The length and split
            // checks below then count ASCII characters.
            string Replace_YearLine = strDate.Replace("０", "0").Replace("１", "1").Replace("２", "2").Replace("３", "3")
                .Replace("４", "4").Replace("５", "5").Replace("６", "6").Replace("７", "7").Replace("８", "8").Replace("９", "9")
                .Replace("／", "/").Replace("ー", "-");

            YearLine = Replace_YearLine.Replace("-", "/");

            // Only separator-free input is expanded, so "2023/4/5" is 8 characters but splits into
            // three parts and is left alone. Eight digits read as yyyyMMdd, e.g. "20230405"
            // becomes "2023/04/05", and the new length of 10 keeps the 4- and 6-digit checks below
            // from firing again.
            if (YearLine.Length == 8 && YearLine.Split('/').Length == 1)
                YearLine = Replace_YearLine.Substring(0, 4) + "/" + Replace_YearLine.Substring(4, 2) + "/" + Replace_YearLine.Substring(6, 2);


            if (YearLine.Length == 4 && YearLine.Split('/').Length == 1)
                YearLine = System.DateTime.Now.Year.ToString() + "/" + Replace_YearLine.Substring(0, 2) + "/" + Replace_YearLine.Substring(2, 2);

            // Six digits read as yyMMdd and always get the "20" century, e.g. "850102" becomes
            // "2085/01/02". The 80 pivot further down applies only to two-digit years written with
            // separators.
            if (YearLine.Length == 6 && YearLine.Split('/').Length == 1)
                YearLine = "20" + Replace_YearLine.Substring(0, 2) + "/" + Replace_YearLine.Substring(2, 2) + "/" + Replace_YearLine.Substring(4, 2);
            #endregion

            #region Check Var

            string[] Split_string = YearLine.Split('/');
            string YYYY = "";
            string MM = "";
            string DD = "";

            // Set_Check works as a failure flag: 3 means rejected and it is never reset. Any
            // single failing check below therefore makes the method return "".
            int Set_Check = 0;
            if (Split_string.Length == 3)
            {
                #region Check input number
                // Each part must parse to at least 1. Non-numeric parts become 0 through
                // ConvertInt and are rejected here, as are "0" and "00".
                if (Function_Util.ConvertInt(Split_string[0]) < 1)
                    Set_Check = 3;

                if (Function_Util.ConvertInt(Split_string[1]) < 1)
                    Set_Check = 3;

                if (Function_Util.ConvertInt(Split_string[2]) < 1)
                    Set_Check = 3;
                #endregion

                //Year Set
                if (Split_string[0].Length == 2)
                {
                    // Two-digit years pivot at 80: "79" becomes 2079 and "80" becomes 1980. One
                    // digit gets "200" and three digits get "2", e.g. "5" gives 2005 and "023"
                    // gives 2023.
                    if (Function_Util.ConvertInt(Split_string[0]) < 80)
                        YYYY = "20" + Split_string[0];
                    else
                        YYYY = "19" + Split_string[0];
                }
                else if (Split_string[0].Length == 1)
                {
                    YYYY = "200" + Split_string[0];
                }
                else if (Split_string[0].Length == 3)
                {
                    YYYY = "2" + Split_string[0];
                }
                else if (Split_string[0].Length == 4)
                {
                    YYYY = Split_string[0];
                }
                else
                {
                    Set_Check = 3;
                }

                //Month Set
                if (Split_string[1].Length == 2)
                {
                    if (Function_Util.ConvertInt(Split_string[1]) < 10)
                        MM = Split_string[1];
                    else if (Function_Util.ConvertInt(Split_string[1]) > 9 && Function_Util.ConvertInt(Split_string[1]) < 13)
                        MM = Split_string[1];
                    else
                        Set_Check = 3;
                }
                else if (Split_string[1].Length == 1)
                {
                    MM = "0" + Split_string[1];
                }
                else
                {
                    Set_Check = 3;
                }

                //Day Set
                if (Split_string[2].Length == 2)
                {
                    // Days are capped at 31 with no check against the month, the same way months
                    // are capped at 12. A date such as 04/31 passes here and is caught only by the
                    // final TryParse.
                    if (Function_Util.ConvertInt(Split_string[2]) < 10)
                        DD = Split_string[2];
                    else if (Function_Util.ConvertInt(Split_string[2]) > 9 && Function_Util.ConvertInt(Split_string[2]) < 32)
                        DD = Split_string[2];
                    else
                        Set_Check = 3;
                }
                else if (Split_string[2].Length == 1)
                {
                    DD = "0" + Split_string[2];
                }
                else
                {
                    Set_Check = 3;
                }
            }
            else if (Split_string.Length == 2)
            {
                //Year Set
                YYYY = System.DateTime.Now.Year.ToString();



                //Month Set
                if (Function_Util.ConvertInt(Split_string[0]) < 1)
                    Set_Check = 3;
                else if (Split_string[0] == "-")
                    Set_Check = 3;


                if (Function_Util.ConvertInt(Split_string[1]) < 1)
                    Set_Check = 3;
                else if (Split_string[1] == "-")
                    Set_Check = 3;

                // Two parts are read as month/day in the current year, e.g. "4/5" gives
                // yyyy-04-05, with the same month and day rules as the three-part branch.
                if (Split_string[0].Length == 2)
                {
                    if (Function_Util.ConvertInt(Split_string[0]) < 10)
                        MM = Split_string[0];
                    else if (Function_Util.ConvertInt(Split_string[0]) > 9 && Function_Util.ConvertInt(Split_string[0]) < 13)
                        MM = Split_string[0];
                    else
                        Set_Check = 3;
                }
                else if (Split_string[0].Length == 1)
                {
                    MM = "0" + Split_string[0];
                }
                else
                {
                    Set_Check = 3;
                }

                //Day Set
                if (Split_string[1].Length == 2)
                {
                    if (Function_Util.ConvertInt(Split_string[1]) < 10)
                        DD = Split_string[1];
                    else if (Function_Util.ConvertInt(Split_string[1]) > 9 && Function_Util.ConvertInt(Split_string[1]) < 32)
                        DD = Split_string[1];
                    else
                        Set_Check = 3;
                }
                else if (Split_string[1].Length == 1)
                {
                    DD = "0" + Split_string[1];
                }
                else
                {
                    Set_Check = 3;
                }
            }
            else
            {
                Set_Check = 3;
            }

            #endregion

            if (Set_Check != 3)
            {
                ChDate = YYYY + "-" + MM + "-" + DD;

                DateTime aDate;

                // TryParse rejects dates that pass the per-part ranges but do not exist, such as
                // the 30th of February, and the result becomes "".
                if (!System.DateTime.TryParse(ChDate, out aDate))
                    ChDate = "";
            }
            else
            {

            }

            return ChDate;
        }


        /// <summary>
        /// Returns completed years since the birth date. When birth cannot be normalized,
        /// DaySet_NoMSG returns "", DateTime.Parse throws and the catch leaves age at 0, so 0 also
        /// stands for invalid input.
        /// </summary>
        public static int CountAge(string birth)
        {
            int age = 0;

            try
            {
                DateTime birthday = DateTime.Parse(Function_Util.DaySet_NoMSG(birth));
                DateTime today = DateTime.Now;
                int birthMonth = birthday.Month;
                int birthDay = birthday.Day;

                int todayYear = today.Year;
                int todayMonth = today.Month;
                int todayDay = today.Day;


                // Subtracts one year until this year's birthday is reached. For example, born on
                // June 15 and checked on June 14 gives todayYear minus birth year minus 1, while
                // June 15 itself counts the full year.
                if (birthMonth < todayMonth)
                    age = todayYear - birthday.Year;
                else if (birthMonth == todayMonth && birthDay <= todayDay)
                    age = todayYear - birthday.Year;
                else
                    age = todayYear - birthday.Year - 1;
            }
            catch (Exception)
            {
            }
            return age;

        }

    }
}
