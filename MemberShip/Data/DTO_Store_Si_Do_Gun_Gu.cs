/*
 * Store record holding company code, store code, store name and two region fields, all as strings.
 */
namespace MemberShip.Data
{
    public class DTO_Store_Si_Do_Gun_Gu
    {
        public string COM_CD { get; set; }
        public string StoreCode { get; set; }
        public string StoreNM { get; set; }
        public string Si_Do { get; set; }
        public string Si_Gun_Gu { get; set; }
    }
}
