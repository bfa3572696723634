/*
 * Flat data holder for one coupon held by a member: its use and display windows, kind codes, name,
 * detail, price and status, plus display settings and image links. Every date, count and price is
 * a string, so callers must parse them before comparing or adding. Only a few members carry
 * defaults: red text on a white background and ViewUse set to true. All other members start as
 * null or false.
 */
namespace MemberShip.Data
{
    public class CuponUser
    {

        public string mem_id { get; set; }
        public string MSHP_NO { get; set; }
        public string store_code { get; set; }
        public string BarCoode { get; set; }
        public string Use_ST_DT { get; set; }
        public string Use_ED_DT { get; set; }
        public string Display_ST_DT { get; set; }
        public string Display_ED_DT { get; set; }
        public string UseKBN { get; set; }
        public string CuponKBN { get; set; }
        public string CreateDate { get; set; }
        public string UpdateDate { get; set; }
        public string CuponNM { get; set; }
        public string CuponDetail { get; set; }
        public string CuponPrice { get; set; }

        public string CuponStatus { get; set; }

        public string GDS_CD { get; set; }

        public string GDS_NM { get; set; }

        public string ITEMCOUNT { get; set; }
        public string GDS_NM_CNT { get; set; }
        public Xamarin.Forms.Color TextColor { get; set; } = Xamarin.Forms.Color.Red;

        public Xamarin.Forms.Color BgColor { get; set; } = Xamarin.Forms.Color.White;

    

        public string Priority { get; set; }
        public string CustomCuponKBN { get; set; }
        public bool ViewNotUse { get; set; }
        public bool ViewUse { get; set; } = true;
        public bool CustomURL_YN { get; set; }
        /// <summary>
        /// Typed as object, so it holds whatever value a caller assigns; readers must check or cast
        /// its type before use, as with the two image URL members below.
        /// </summary>
        public object Image { get; set; }
        public object Image_left_URL { get; set; }
        public object Image_right_URL { get; set; }
        public string cupon_can_left_URL { get; set; }

        public string cupon_can_right_URL { get; set; }

        public string cupon_can_not_left_URL { get; set; }

        public string cupon_can_not_right_URL { get; set; }
        public string Cosmos_Sub_ST_DT { get; set; }
        public string Cosmos_Sub_ED_DT { get; set; }
    }
}
