/*
 * Shows an image in a popup page and, when a SKU code is given, fetches product details from a web
 * API and lists them as label/value rows under the image. Both constructors set the image, hide
 * the bottom grid when the auto-close flag is true, and write a menu-click history entry; the
 * second also calls GetProductInfo first. GetProductInfo reads the API reply, parses it twice, and
 * calls SetString and reveals the info scroll view only for a product with a non-null gtin.
 * SetString builds SkuInfo rows in a fixed order and binds them to the list view.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using MemberShip.Util;
using System.Linq;
using MemberShip.Data;

namespace MemberShip.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FullScreen_Image : PopupPage
    {
        /// <summary>
        /// Set only by the constructors; when true the bottom grid is hidden, and nothing else in
        /// this class reads it afterwards.
        /// </summary>
        bool CloseAuto = false;
        /// <summary>
        /// Image-only variant: no product lookup, so the info scroll view keeps the visibility it
        /// is given at initialization.
        /// </summary>
        public FullScreen_Image(ImageSource imageSource, bool _CloseAuto)
        {
            // Must run before the field assignments below, since img_FullScreen and grid_Bottom
            // only exist once the XAML is loaded.
            InitializeComponent();
            img_FullScreen.Source = imageSource;

            CloseAuto = _CloseAuto;
            if (CloseAuto == true)
            {
                grid_Bottom.IsVisible = false;
            }
            // Every opening of this page is recorded, whichever constructor is used.
            Helper.Insert_MenuClick_History(new DTO_MenuClick_History { PageNM_Eng = "FullScreen_Image", PageNM_Kor = "이미지팝업" });
        }
        /// <summary>
        /// Same setup as the image-only constructor, plus a product lookup; if the lookup fails or
        /// finds nothing, the page still opens showing only the image.
        /// </summary>
        public FullScreen_Image(ImageSource imageSource, bool _CloseAuto, string SkuCode)
        {
            InitializeComponent();
            img_FullScreen.Source = imageSource;
            CloseAuto = _CloseAuto;
            if (CloseAuto == true)
            {
                grid_Bottom.IsVisible = false;
            }
            // The request's string reply is read before the constructor goes on, so a slow API
            // delays the popup's construction.
            GetProductInfo(SkuCode);
            Helper.Insert_MenuClick_History(new DTO_MenuClick_History { PageNM_Eng = "FullScreen_Image", PageNM_Kor = "이미지팝업" });
        }

        //닫기
        private void btn_Close_Clicked(object sender, EventArgs e)
        {
            // Animated pop of the top popup; the returned task is not awaited, so the handler
            // returns before the page is gone.
            PopupNavigation.Instance.PopAsync(true);
        }
        public void ClosePOP()
        {
            // Unanimated close for callers that dismiss the page from code rather than from the
            // button.
            PopupNavigation.Instance.PopAsync(false);
        }

        /// <summary>
        /// Any exception from the request or either parse is caught and ignored, leaving the info
        /// area hidden.
        /// </summary>
        private void GetProductInfo(string skucode)
        {
            try
            {
                var webApi = new WebAPI_URL();
                // The base URL comes from an environment variable when set, else a built-in
                // default; the method name and the SKU code are passed as separate parts of the
                // call.
                var strResponse = webApi.Get_GetMethod_OutSide(Environment.GetEnvironmentVariable("KORCHAM_API_URL") ?? "http://webedi.retail-net.example/RetailWF/api/Korcham", "GetGtinInfomationDetail",
                    new List<string>() { skucode });

                // The response arrives as a JSON string literal wrapping the real JSON, so it is
                // read as a string first; a reply that is no string literal throws, which the catch
                // below swallows.
                strResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(strResponse);

                var jsonSerializerSettings = new Newtonsoft.Json.JsonSerializerSettings();
                // With this set, text after the JSON object makes the parse throw instead of being
                // ignored, so such a reply shows no product info.
                jsonSerializerSettings.CheckAdditionalContent = true;

                var productInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<KorchamResponseParam>(strResponse, jsonSerializerSettings);
                // A parsed reply without a gtin is treated as product not found.
                if (productInfo != null && productInfo.gtin != null)
                {
                    SetString(productInfo);
                    scr_info.IsVisible = true;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Each row's Description is never null: every missing field becomes an empty string, so
        /// the list shows the label with a blank value.
        /// </summary>
        private void SetString(KorchamResponseParam result)
        {
            var skuInfo = new List<SkuInfo>();

            if (result != null && result.gtin != null)
            {
                string val = string.Empty;
                List<string> tempList = new List<string>();


                val = result.clsTotalNm == null ? "" : result.clsTotalNm;
                skuInfo.Add(new SkuInfo { Name = "상품분류", Description = val });
                // A null brands list joins a single empty string and gives ""; a list of "A" and
                // "B" gives "A,B".
                val = string.Join(",", result.brands == null ? new[] { "" } : result.brands.ToArray());
                skuInfo.Add(new SkuInfo { Name = "브랜드", Description = val });
                val = result.brandedCompanyName == null ? "" : result.brandedCompanyName;
                skuInfo.Add(new SkuInfo { Name = "브랜드소유회사", Description = val });
                val = result.importation == null ? "" : result.importation;
                skuInfo.Add(new SkuInfo { Name = "수입여부", Description = val });

                val = "";
                // val was just set to "", so a null countries list leaves the row empty.
                if (result.countries == null)
                {
                    val = val ?? "";
                }
                else
                {
                    // Each country is rendered as name(values joined by ","); a null values list
                    // gives name().
                    result.countries.ForEach(item =>
                        tempList.Add(item.name + "(" + string.Join(",", item.values == null ? new[] { "" } : item.values.ToArray()) + ")"));
                    val += string.Join(",", tempList.ToArray());
                    // tempList is reused by the standards and attributes sections, so it must be
                    // emptied here or the country entries would be repeated in those rows.
                    tempList.Clear();
                }
                skuInfo.Add(new SkuInfo { Name = "제조국", Description = val });

                val = "";
                if (result.standards == null)
                {
                    val = "";
                }
                else
                {
                    // Each standard becomes name(value); for example name "size" and value "500ml"
                    // give "size(500ml)", and several are joined with commas.
                    result.standards.ForEach(item =>
                        tempList.Add(item.name + "(" + item.value + ")"));
                    val += string.Join(",", tempList.ToArray());
                    tempList.Clear();
                }

                skuInfo.Add(new SkuInfo { Name = "규격정보", Description = val });

                val = result.prdUnit == null ? "" : result.prdUnit;
                skuInfo.Add(new SkuInfo { Name = "상품단위", Description = val });
                val = result.prdComp == null ? "" : result.prdComp;
                skuInfo.Add(new SkuInfo { Name = "구성정보", Description = val });
                val = result.pacUnitQty == null ? "" : result.pacUnitQty;
                skuInfo.Add(new SkuInfo { Name = "포장단위별 수량", Description = val });

                // Both labels are always written; with originVolume "1kg" and totalVolume "1.2kg"
                // the value reads " 순중량 1kg , 총중량 1.2kg", and with both null only the labels
                // remain.
                val = " 순중량 ";
                val += result.originVolume == null ? "" : result.originVolume;
                val += " , 총중량 ";
                val += result.totalVolume == null ? "" : result.totalVolume;
                skuInfo.Add(new SkuInfo { Name = "무게", Description = val });

                // Missing sides stay as gaps: width "10", height "20" and a null depth give "10 x
                // 20 x ".
                val = "";
                val += result.width == null ? "" : result.width;
                val += " x ";
                val += result.height == null ? "" : result.height;
                val += " x ";
                val += result.depth == null ? "" : result.depth;
                skuInfo.Add(new SkuInfo { Name = "너비 x 높이 x 깊이", Description = val });

                val = result.prdPacTyp == null ? "" : result.prdPacTyp;
                skuInfo.Add(new SkuInfo { Name = "상품형태", Description = val });
                val = result.prdPacMtrl == null ? "" : result.prdPacMtrl;
                skuInfo.Add(new SkuInfo { Name = "포장재질", Description = val });
                val = result.rcspMrk == null ? "" : string.Join(",", result.rcspMrk.ToArray());
                skuInfo.Add(new SkuInfo { Name = "분리배출표시", Description = val });

                // Only the exact string "Y" maps to the yes text; any other non-null value, "y"
                // included, maps to the no text, and null gives an empty value.
                val = result.childPrdYn == null ? "" : result.childPrdYn.Equals("Y") ? "예" : "아니요";
                skuInfo.Add(new SkuInfo { Name = "어린이용제품여부", Description = val });
                val = result.aduPrdYn == null ? "" : result.aduPrdYn.Equals("Y") ? "예" : "아니요";
                skuInfo.Add(new SkuInfo { Name = "성인용제품여부", Description = val });

                val = result.stgHanPcu == null ? "" : result.stgHanPcu;
                skuInfo.Add(new SkuInfo { Name = "보관취급주의사항", Description = val });
                val = result.mktPhrase == null ? "" : result.mktPhrase;
                skuInfo.Add(new SkuInfo { Name = "마케팅문구", Description = val });
                val = result.etcAtrribute == null ? "" : result.etcAtrribute;
                skuInfo.Add(new SkuInfo { Name = "기타", Description = val });

                val = "";
                if (result.attributes == null)
                {
                    val = "";
                }
                else
                {
                    result.attributes.ForEach(item =>
                        tempList.Add(item.name + "(" + item.value + ")"));
                    // Unlike the other lists, attributes are joined with newlines, one name(value)
                    // per line.
                    val += string.Join("\n", tempList.ToArray());
                    tempList.Clear();
                }

                skuInfo.Add(new SkuInfo { Name = "추가정보", Description = val });

                val = result.rawMaterialText == null ? "" : result.rawMaterialText;
                skuInfo.Add(new SkuInfo { Name = "원재료", Description = val });

                val = "";
                // When nutrient is null the row is still added, with an empty value.
                if (result.nutrient != null)
                {
                    if (result.nutrient.total != null)
                    {
                        // Total nutrition ends with a newline, so the first contents entry starts
                        // on its own line.
                        val += "중량 : " + (result.nutrient.total.weight == null ? "" : result.nutrient.total.weight) + "\n";
                        val += "열량 : " + (result.nutrient.total.calories == null ? "" : result.nutrient.total.calories) + "\n";
                        val += "수량 : " + (result.nutrient.total.quantity == null ? "" : result.nutrient.total.quantity) + "\n";
                        val += "단위 : " + (result.nutrient.total.unit == null ? "" : result.nutrient.total.unit) + "\n";
                    }
                    else
                    {
                        val = val ?? "";
                    }

                    if (result.nutrient.contents != null)
                    {
                        // Each content entry adds three lines, then an indented header and one
                        // line per ingredient; an ingredient named "sugar" with quantity "5g" and
                        // rate "10%" gives "    sugar(5g, 10%)".
                        foreach (var nutritionInfo in result.nutrient.contents)
                        {
                            val += "설명 : " + (nutritionInfo.description == null ? "" : nutritionInfo.description) + "\n";
                            val += "수량 : " + (nutritionInfo.quantity == null ? "" : nutritionInfo.quantity) + "\n";
                            val += "단위 : " + (nutritionInfo.unit == null ? "" : nutritionInfo.unit) + "\n";

                            if (nutritionInfo.ingredients != null)
                            {
                                val += "  영양재료 :\n";
                                foreach (var ingredient in nutritionInfo.ingredients)
                                {
                                    val += "    " + (ingredient.name == null ? "" : ingredient.name) + "(" + (ingredient.quantity == null ? "" : ingredient.quantity) + ", " +
                                        (ingredient.rate == null ? "" : ingredient.rate) + ")\n";
                                }
                            }
                        }
                    }
                    else
                    {
                        val = val ?? "";
                    }

                }
                skuInfo.Add(new SkuInfo { Name = "영양정보", Description = val });

                // The list is bound only here, so when result or its gtin is null, lst_info keeps
                // whatever source it had.
                lst_info.ItemsSource = skuInfo;
            }

        }


        /// <summary>
        /// One row of the product list: Name holds the label shown, Description the value built in
        /// SetString.
        /// </summary>
        private class SkuInfo
        {
            public string Name { get; set; }
            public string Description { get; set; }
        }
    }
}
