/*
 * Nested shape of an address search response: jusoResults wraps Results, which holds a Common
 * block of paging and error fields and a juso list of AddressCLS entries, each giving road and lot
 * addresses, an English form, postal number, region names and building and lot number parts, all
 * as strings.
 */
using System.Collections.Generic;

namespace MemberShip.Data
{
    public class Common
    {
        /// <summary>
        /// Counts and page numbers are strings, so paging math needs parsing first, e.g. totalCount
        /// "25" with countPerPage "10" means three pages.
        /// </summary>
        public string totalCount { get; set; }
        public string currentPage { get; set; }
        public string countPerPage { get; set; }
        public string errorCode { get; set; }
        public string errorMessage { get; set; }
    }

    public class AddressCLS
    {
        public string roadAddr { get; set; }
        public string roadAddrPart1 { get; set; }
        public string roadAddrPart2 { get; set; }
        public string jibunAddr { get; set; }
        public string engAddr { get; set; }
        public string zipNo { get; set; }
        public string admCd { get; set; }
        public string rdMgtSn { get; set; }
        public string bdMgtSn { get; set; }
        public string detBdNmList { get; set; }
        public string bdNm { get; set; }
        public string siNm { get; set; }
        public string sggNm { get; set; }
        public string emdNm { get; set; }
        public string liNm { get; set; }
        public string rn { get; set; }
        public string buldMnnm { get; set; }
        public string buldSlno { get; set; }
        public string lnbrMnnm { get; set; }
        public string lnbrSlno { get; set; }
        public string bdKdcd { get; set; }
        public string udrtYn { get; set; }
        public string mtYn { get; set; }
    }

    public class Results
    {
        public Common common { get; set; }
        public List<AddressCLS> juso { get; set; }
    }

    /// <summary>
    /// Property names here, such as results, common and juso, match the response keys literally, so
    /// renaming one breaks the mapping.
    /// </summary>
    public class jusoResults
    {
        public Results results { get; set; }
    }

}
