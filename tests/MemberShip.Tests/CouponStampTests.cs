/*
 * Checks the coupon box, the purchase-stamp event screen with its items, and the coffee-stamp card
 * against the server data in Harness.State. One member belongs to a coffee-stamp store, the other
 * to a purchase-stamp store. Open taps a button, then waits until expected text shows before any
 * assertion reads the screen. Assertions compare screen text, the page on top and the coupon
 * records the server keeps, including that a due coupon is issued only once.
 */
using System.Linq;
using Phone;
using Xamarin.Forms;
using Xunit;

namespace MemberShip.Tests
{
    /// <summary>Coupon list and barcode, purchase stamps, the event's items and product pictures, coffee stamps.</summary>
    public class CouponStampTests
    {
        // 01012345678 belongs to 강남역점 (coffee stamps), 01023456789 to 판교점 (purchase stamps).

        static void Open(PhoneDevice phone, string button, string shows)
        {
            // Taps a button, then waits until the expected text appears for screens that fill in
            // after the tap; on timeout the assertion fails with the whole screen as its message.
            phone.Tap(phone.Find(button));
            Assert.True(phone.WaitFor(() => phone.Screen().Contains(shows)), phone.Screen());
        }

        // The coffee card's frame around the stamp numbered n: filled stamps take the card's colour.
        static bool Stamped(PhoneDevice phone, string n)
        {
            // Screen is called before reading Items, as in DeliveryTests.CheckBoxOf, so the items
            // match what is shown now.
            phone.Screen();
            // First uses the first item whose text is exactly the number; two levels up from that
            // label must be a Frame, otherwise the cast throws.
            var label = (Label)phone.Items.First(x => x.Text == n).Element;
            return ((Frame)label.Parent.Parent).BackgroundColor == Color.FromHex("#D2B17B");
        }

        [Fact]
        public void CouponListShowsBothTabsAndTheStaffConfirmUsesTheCoupon()
        {
            var phone = Harness.Home("01012345678", "1000000001");
            // The available tab lists the stamp coupon and a free americano coupon, but not the
            // cake discount coupon.
            Open(phone, "[쿠폰함]", "커피스탬프 무료 음료");
            Assert.Contains("아메리카노 1잔 무료", phone.Screen());
            Assert.DoesNotContain("생일 축하 케이크 할인", phone.Screen());

            // The used/expired tab shows each coupon's amount with its state in brackets.
            Open(phone, "[사용완료/기간만료]", "5,000원 (사용완료)");
            Assert.Contains("4,500원 (기간만료)", phone.Screen());

            Open(phone, "[사용가능]", "커피스탬프 무료 음료");
            phone.Tap(phone.Find("커피스탬프 무료 음료"));
            Assert.IsType<Popups.CuponBarcodePopup>(phone.Top);
            // The barcode pop-up shows the coupon's barcode as its symbology and number in
            // brackets.
            Assert.Contains("[CODE_128 900000000004]", phone.Screen());

            // The staff confirm asks first; answering ok makes the server set the coupon's
            // UsedDate, after which the list reloads without it and the used tab gains its 5,500
            // amount.
            phone.Tap(phone.Find("[직원확인]"));
            Assert.Contains("사용 하시겠습니까?", phone.Screen());
            phone.Answer("ok");

            Assert.NotNull(Harness.State.Coupons.Single(c => c.BarCoode == "900000000004").UsedDate);
            Assert.True(phone.WaitFor(() => phone.Top is Views.CuponList && phone.Screen().Contains("아메리카노 1잔 무료") && !phone.Screen().Contains("커피스탬프 무료 음료")), phone.Screen());
            Open(phone, "[사용완료/기간만료]", "5,500원 (사용완료)");
        }

        [Fact]
        public void ACouponUsedSinceLoadingOrNotYetStartedIsRefused()
        {
            var phone = Harness.Home("01012345678", "1000000001");
            Open(phone, "[쿠폰함]", "아메리카노 1잔 무료");
            // The coupon is marked used on the server after the list has loaded, yet the tap is
            // still refused with an alert and the list stays on top.
            Harness.State.Coupons.Single(c => c.BarCoode == "900000000001").UsedDate = "2024-01-01 10:00:00";

            phone.Tap(phone.Find("아메리카노 1잔 무료"));
            Assert.Contains("사용 할 수 없는 쿠폰 입니다.", phone.Screen());
            Assert.IsType<Views.CuponList>(phone.Top);
            phone.Answer("ok");

            // A coupon whose start is still ahead is refused with a message naming when it becomes
            // usable.
            phone.Tap(phone.Find("주말 디저트 1+1"));
            Assert.Contains("부터 사용 할 수 있는 쿠폰 입니다.", phone.Screen());
            Assert.IsType<Views.CuponList>(phone.Top);
        }

        [Fact]
        public void PurchaseStampsGiveTheDueCouponOnceAndItJoinsTheCouponList()
        {
            var phone = Harness.Home("01023456789", "1000000002");
            // This member's purchase-stamp event opens with 3 stamps and no coupon.
            Open(phone, "[행사정복]", "●스템프: 3개");
            Assert.Contains("●쿠폰: 0개", phone.Screen());

            // Find matches the slot button by the start of its text; the same item is tapped
            // twice.
            var slot = phone.Find("[image button");
            phone.Tap(slot);
            Assert.Contains("쿠폰이 정상적으로 발급 되었습니다!.", phone.Screen());
            phone.Answer("ok");
            Assert.Contains("●쿠폰: 1개", phone.Screen());
            // A second tap on the slot whose coupon was issued raises no alert and adds nothing:
            // the server keeps exactly one C101 for the member.
            phone.Tap(slot);
            Assert.Empty(phone.Alerts);
            Assert.Single(Harness.State.Coupons, c => c.MSHP_NO == "1000000002" && c.CPON_NO == "C101");

            // The issued coupon then appears in the coupon box.
            Open(phone, "[쿠폰함]", "행사정복 1단계 쿠폰");
        }

        [Fact]
        public void TheNextDueCouponOfARowIsIssuedAfterTheFirst()
        {
            var phone = Harness.Home("01023456789", "1000000002");
            // With the event's ItemUnit changed to "1" before opening, the screen shows 2 stamps;
            // the first tap issues one coupon and the second the row's next, C102, bringing the
            // count to 2.
            Harness.State.SalesEvents.Single().ItemUnit = "1";
            Open(phone, "[행사정복]", "●스템프: 2개");

            var slot = phone.Find("[image button");
            phone.Tap(slot);
            phone.Answer("ok");
            phone.Tap(slot);

            Assert.Contains("쿠폰이 정상적으로 발급 되었습니다!.", phone.Screen());
            Assert.Contains("●쿠폰: 2개", phone.Screen());
            Assert.Single(Harness.State.Coupons, c => c.MSHP_NO == "1000000002" && c.CPON_NO == "C102");
        }

        [Fact]
        public void PurchaseStampsWithNoRunningEventSayWhy()
        {
            var phone = Harness.Home("01023456789", "1000000002");
            // Turning every sales event off before opening gives the no-event message and 0
            // stamps.
            Harness.State.SalesEvents.ForEach(e => e.UseYN = "N");

            Open(phone, "[행사정복]", "진행중인 이벤트가 없습니다!");
            Assert.Contains("●스템프: 0개", phone.Screen());
        }

        [Fact]
        public void EventItemsOpenTheirPictureWithTheProductDetailsWhenTheLookupKnowsThem()
        {
            var phone = Harness.Home("01023456789", "1000000002");
            Open(phone, "[행사정복]", "●스템프: 3개");
            // The event-items tab lists the event's products by name.
            Open(phone, "[행사상품]", "하우스 블렌드 원두 200g");
            Assert.Contains("콜드브루 원액 500ml", phone.Screen());

            // The item just before a product name opens its picture full screen; for this product
            // the lookup knows the category path and maker, and both are shown.
            phone.Tap(phone.Find("콜드브루 원액 500ml") - 1);
            Assert.IsType<Popups.FullScreen_Image>(phone.Top);
            Assert.Contains("가공식품>음료>커피>액상커피", phone.Screen());
            Assert.Contains("(주)달빛커피", phone.Screen());
            phone.Tap(phone.Find("[닫기]"));

            // For a product the lookup does not know, no category label appears, yet the picture
            // is still loaded from a URI under /img/.
            phone.Tap(phone.Find("캐모마일 티백 20입") - 1);
            Assert.IsType<Popups.FullScreen_Image>(phone.Top);
            Assert.DoesNotContain("상품분류", phone.Screen());
            var picture = (UriImageSource)phone.Top.FindByName<Image>("img_FullScreen").Source;
            Assert.EndsWith("/img/8801000000080.png", picture.Uri.ToString());
        }

        [Fact]
        public void CoffeeStampsExchangeAFullCardForACouponAndReload()
        {
            var phone = Harness.Home("01012345678", "1000000001");
            // Before the exchange the card offers one coupon and stamp 9 is filled.
            Open(phone, "[커피스탬프]", "받을 수 있는 쿠폰 : 1개");
            Assert.Contains("스탬프가 10개 모이면 커피쿠폰이 1개씩 생겨요!", phone.Screen());
            Assert.True(Stamped(phone, "9"));

            // The exchange takes two alerts, the confirm and then the issued message; the card
            // reloads to 0 coupons with stamp 1 filled and stamp 2 empty, so one stamp is left
            // over.
            phone.Tap(phone.Find("[쿠폰받기]"));
            phone.Answer("ok");
            Assert.True(phone.WaitFor(() => phone.Screen().Contains("커피 쿠폰이 발급되었습니다.")), phone.Screen());
            phone.Answer("ok");
            Assert.True(phone.WaitFor(() => phone.Screen().Contains("받을 수 있는 쿠폰 : 0개")), phone.Screen());
            Assert.True(Stamped(phone, "1"));
            Assert.False(Stamped(phone, "2"));
            // Exactly one coupon of event CF0101 now exists for the member.
            Assert.Single(Harness.State.Coupons, c => c.MSHP_NO == "1000000001" && c.EventNum == "CF0101");

            // A second exchange with that one stamp is refused, showing 1 of the 10 needed, and no
            // coupon is added.
            phone.Tap(phone.Find("[쿠폰받기]"));
            phone.Answer("ok");
            Assert.True(phone.WaitFor(() => phone.Screen().Contains("스탬프가 부족합니다. (1/10)")), phone.Screen());
            Assert.Single(Harness.State.Coupons, c => c.MSHP_NO == "1000000001" && c.EventNum == "CF0101");
        }
    }
}
