/*
 * Drives the app's point screens end to end against the shared fake server state: the point
 * history list and its month and period filters, a receipt's detail page, and saving a receipt's
 * points by camera scan or by typed number. Each test starts on the logged-in home screen of one
 * member and reads the member and receipts back from the server state after acting, so point
 * totals are computed before a save changes them. TapRow and PickPeriod turn visible texts into
 * taps on the enclosing list rows.
 */
using System;
using System.Linq;
using Phone;
using PointServer;
using Xunit;

namespace MemberShip.Tests
{
    public class PointTests
    {
        const string MshpNo = "1000000001";

        static ServerState State => Harness.State;

        /// <summary>
        /// Looked up again on every use, so after a save it returns the member's updated Point;
        /// Single throws if the number matches no member or several.
        /// </summary>
        static Member Member => State.Members.Single(m => m.MSHP_NO == MshpNo);

        /// <summary>
        /// A receipt is identified by store code and transaction number together; Single throws
        /// when none or more than one match.
        /// </summary>
        static PosReceipt Receipt(string store, string tranNo) => State.Receipts.Single(r => r.TRAN_STORE == store && r.TRAN_NO == tranNo);

        /// <summary>The home screen of member 1000000001 (saved login), its event pop-ups closed.</summary>
        static PhoneDevice Home()
        {
            return Harness.Home("01012345678", MshpNo);
        }

        /// <summary>Taps the list row holding text.</summary>
        static void TapRow(PhoneDevice phone, string text)
        {
            // Find gives a 1-based item index, hence Items[n - 1]; the loop walks back from the
            // matched text to the nearest item starting with "row ", e.g. text at 7 under a row at
            // 5 taps 5.
            int n = phone.Find(text);
            while (!phone.Items[n - 1].Text.StartsWith("row "))
                n--;
            phone.Tap(n);
        }

        static void PickPeriod(PhoneDevice phone, int year, int month)
        {
            // The year and month rows are chosen by their visible text, then the choice is
            // confirmed, so the list reloads only after both are set.
            phone.Tap(phone.Find("[기간선택]"));
            TapRow(phone, year + " 년");
            TapRow(phone, month + " 월");
            phone.Tap(phone.Find("[확인]"));
        }

        [Fact]
        public void PointListShowsTheDefaultMonthThePeriodButtonsAndAPickedMonth()
        {
            var phone = Home();
            var old = Receipt("0101", "0012");
            var recent = Receipt("0101", "0031");
            var oldDay = DateTime.Parse(old.POINT_DT);

            phone.Tap(phone.Find("[포인트내역]"));

            // The list loads asynchronously, so the test waits until the page is on top and the
            // recent receipt is shown.
            Assert.True(phone.WaitFor(() => phone.Top is Views.PointPage && phone.Screen().Contains(recent.POINT_DT)), phone.Screen());
            // The list shows the total with a lowercase p and no thousands separator, unlike the
            // home screen.
            Assert.Contains(Member.Point + "p", phone.Screen());
            // Only the default month is listed at first, so the older receipt must be absent.
            Assert.DoesNotContain(old.POINT_DT, phone.Screen());

            // The month button text uses two digits, e.g. month 3 gives "[03월]".
            phone.Tap(phone.Find("[" + oldDay.ToString("MM") + "월]"));
            Assert.Contains(old.POINT_DT, phone.Screen());
            Assert.DoesNotContain(recent.POINT_DT, phone.Screen());

            // The same month one year back holds no receipts, which raises an alert first.
            PickPeriod(phone, DateTime.Today.Year - 1, DateTime.Today.Month);
            Assert.Contains("*** 알림: 데이터가 존재하지 않습니다.", phone.Screen());
            phone.Answer("ok");
            // After the alert is dismissed the empty-data message stays on the page and no rows
            // are listed.
            Assert.Contains("데이터가 존재하지 않습니다.", phone.Screen());
            Assert.DoesNotContain("row 1:", phone.Screen());

            PickPeriod(phone, oldDay.Year, oldDay.Month);
            Assert.Contains(old.POINT_DT, phone.Screen());
            Assert.DoesNotContain("데이터가 존재하지 않습니다.", phone.Screen());
        }

        [Fact]
        public void TappingAReceiptShowsItsJournalAndBarcode()
        {
            var phone = Home();
            var receipt = Receipt("0101", "0031");
            phone.Tap(phone.Find("[포인트내역]"));
            Assert.True(phone.WaitFor(() => phone.Screen().Contains(receipt.POINT_DT)), phone.Screen());

            TapRow(phone, receipt.POINT_DT);

            // The detail page is ready once the receipt number is rendered as a CODE_128 barcode.
            Assert.True(phone.WaitFor(() => phone.Screen().Contains("[CODE_128 " + receipt.ReceiptNum + "]")), phone.Screen());
            Assert.IsType<Views.PointDetailPage>(phone.Top);
            Assert.Contains("POS 0001  No.0031", phone.Screen());
            // Points on the detail page use a thousands separator, e.g. 1234 gives "1,234P".
            Assert.Contains("적립포인트  " + State.Points(receipt).ToString("#,0") + "P", phone.Screen());
            // The journal markers must not reach the displayed text.
            Assert.DoesNotContain("[NOR]", phone.Screen());
            Assert.DoesNotContain("[CUT]", phone.Screen());
        }

        [Fact]
        public void ScannedReceiptIsSavedAndTheNewTotalShowsOnHomeAndInTheList()
        {
            var phone = Home();
            var receipt = Receipt("0101", "0058");
            // Summed before saving, since Member.Point changes once the receipt is saved.
            var total = Member.Point + State.Points(receipt);

            phone.Tap(phone.Find("[포인트적립]"));
            // Tapping the menu entry must log a click with the page's English and Korean names.
            Assert.Equal("포인트적립", State.MenuClicks.Last(c => c["PageNM_Eng"] == "PointBarcodePage")["PageNM_Kor"]);
            phone.Tap(phone.Find("바코드 스캔하기"));
            Assert.IsType<Views.BarcodePageView>(phone.Top);
            // The camera reads the receipt twice while the app is still busy with the first reading.
            var camera = (Barcode.BarcodeView)phone.Items[phone.Find("[camera") - 1].Element;
            camera.SendBarcodeDetected(new ZXing.Result(receipt.ReceiptNum, null, null, ZXing.BarcodeFormat.CODE_128));
            System.Threading.Thread.Sleep(1100);
            phone.Scan(receipt.ReceiptNum);
            Assert.True(phone.WaitFor(() => phone.Top is Views.PointBarcodePage), phone.Screen());
            // Both readings must end on a single barcode page that holds the scanned number in
            // braces.
            Assert.Contains("{" + receipt.ReceiptNum + "}", phone.Screen());
            phone.Tap(phone.Find("[적립하기]"));

            Assert.Contains("*** Menu: 포인트가 적립되었습니다.", phone.Screen());
            phone.Answer("ok");
            // Saving attaches the receipt to the member and adds its points to the member's total.
            Assert.Equal(MshpNo, receipt.MSHP_NO);
            Assert.Equal(total, Member.Point);

            phone.Back();
            // The home screen shows the new total with a thousands separator and capital P.
            Assert.True(phone.WaitFor(() => phone.Screen().Contains(total.ToString("#,0") + "P")), phone.Screen());
            phone.Tap(phone.Find("[포인트내역]"));
            Assert.True(phone.WaitFor(() => phone.Screen().Contains(receipt.POINT_DT)), phone.Screen());
            Assert.Contains(total + "p", phone.Screen());
        }

        [Fact]
        public void ReceiptSavedTwiceOrOfAnotherStoreIsRefused()
        {
            var phone = Home();
            var receipt = Receipt("0101", "0015");
            var other = Receipt("0102", "0042");
            // The expected total counts the first receipt only, since the second save and the
            // other store's receipt must add nothing.
            var point = Member.Point + State.Points(receipt);
            phone.Tap(phone.Find("[포인트적립]"));
            // The entry stays on the same page between attempts, so its index is reused.
            var entry = phone.Find("(영수증 번호 입력)");

            phone.Type(entry, receipt.ReceiptNum);
            phone.Tap(phone.Find("[적립하기]"));
            phone.Answer("ok");
            phone.Tap(phone.Find("[적립하기]"));
            Assert.Contains("*** Menu: 포인트가 적립에 실패하였습니다.[이미 적립된 영수증입니다.]", phone.Screen());
            phone.Answer("ok");

            phone.Type(entry, other.ReceiptNum);
            phone.Tap(phone.Find("[적립하기]"));
            Assert.Contains("*** Menu: 적립가능한 상점 영수증이 아닙니다.", phone.Screen());
            // A refused receipt stays unattached, its member number left empty.
            Assert.Equal("", other.MSHP_NO);
            Assert.Equal(point, Member.Point);
        }
    }
}
