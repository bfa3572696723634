/*
 * Drives delivery requests for one member and the screens that server pop-ups open, checking the
 * Delivery, Member, Account and SMS records in Harness.State. DeliveryList reaches the request
 * list and, when asked, the request form. Tests fill the form by typing, picking from pickers and
 * scanning a receipt, then compare both the screen and the last stored record. PopupFor restarts
 * the app with a saved login and only one seeded pop-up in use, then follows that pop-up's link.
 */
using System;
using System.Linq;
using Phone;
using PointServer;
using Xamarin.Essentials;
using Xunit;

namespace MemberShip.Tests
{
    /// <summary>Delivery requests and their list; the screens that only a server pop-up opens.</summary>
    public class DeliveryTests
    {
        /// <summary>
        /// Login id and membership number of the member most tests use.
        /// </summary>
        const string Id = "01034567890", MshpNo = "2000000001";

        /// <summary>
        /// The server data shared with the app; tests change it before or during a run and read
        /// what the app stored.
        /// </summary>
        static ServerState State => Harness.State;

        /// <summary>
        /// Tomorrow in yyyyMMdd, the form in which the server stores DELI_DT.
        /// </summary>
        static string Tomorrow => DateTime.Today.AddDays(1).ToString("yyyyMMdd");

        /// <summary>
        /// Single throws unless exactly one receipt matches the store and transaction number.
        /// </summary>
        static string ReceiptNum(string store, string tranNo) => State.Receipts.Single(r => r.TRAN_STORE == store && r.TRAN_NO == tranNo).ReceiptNum;

        /// <summary>Home screen → my page → 배달 접수내역, then its apply button when apply.</summary>
        static void DeliveryList(PhoneDevice phone, bool apply = false)
        {
            phone.Tap(phone.Find("[마이페이지]"));
            phone.Tap(phone.Find("배달 접수내역"));
            // The list loads after the tap, so WaitFor is used before checking it; the failure
            // message is the screen.
            Assert.True(phone.WaitFor(() => phone.Top is Views.DeliveryReceiptListPage), phone.Screen());
            if (apply)
            {
                phone.Tap(phone.Find("[배달접수]"));
                Assert.IsType<Views.DeliveryRequestPage>(phone.Top);
            }
        }

        /// <summary>The number of the check box in front of the label.</summary>
        static int CheckBoxOf(PhoneDevice phone, string label)
        {
            // Screen is called so Items is current; FindIndex gives the label's own index, or -1
            // when no item's text equals the label exactly.
            phone.Screen();
            return phone.Items.FindIndex(i => i.Text == label);
        }

        [Fact]
        public void ScannedReceiptWithASearchedAddressIsRequestedAndListed()
        {
            var phone = Harness.Home(Id, MshpNo);
            // The receipt number is read from the server's receipts by store and transaction
            // number rather than written into the test.
            var receipt = ReceiptNum("0404", "0117");
            DeliveryList(phone, apply: true);

            phone.Tap(phone.Find("영수증스캔"));
            // Scanning brings the request form back with the number filled in, shown in braces.
            phone.Scan(receipt);
            Assert.True(phone.WaitFor(() => phone.Top is Views.DeliveryRequestPage), phone.Screen());
            Assert.Contains("{" + receipt + "}", phone.Screen());
            // The first search tap opens the address search and the second runs it; the item just
            // before the result line picks that address.
            phone.Tap(phone.Find("[검색]"));
            phone.Type(phone.Find("(검색할 주소를 입력해주세요)"), "성암로 15");
            phone.Tap(phone.Find("[검색]"));
            phone.Tap(phone.Find("성암로 15 (상암동)") - 1);
            phone.Type(phone.Find("(나머지주소를 입력해주세요)"), "2층");
            // The date picker is found by its first entry, today; picking index 1 chooses
            // tomorrow, which is stored as DELI_DT.
            phone.Pick(phone.Find("0:" + DateTime.Today.ToString("yyyy-MM-dd")), "1");
            // Index 3 of the time picker, shown at 15:00, gives slot 17, listed later as 5:00 PM.
            phone.Pick(phone.Find("15:00"), "3");
            // Only the bag count is typed, so the box count is stored as 0.
            phone.Type(phone.Find("(봉지 수)"), "2");
            phone.Tap(phone.Find("[배송요청]"));

            Assert.Contains("*** Menu: 배달 요청이 되었습니다.", phone.Screen());
            phone.Answer("ok");
            var d = State.Deliveries.Last();
            // The stored request: store, member, tomorrow, slot 17, 0 boxes and 2 bags; then the
            // searched address with its detail, zip code, address type 0 and the member's name.
            Assert.Equal((receipt, "0404", MshpNo, Tomorrow, "17", "0", "2"), (d.ReceiptNum, d.DELI_STORE, d.MSHP_NO, d.DELI_DT, d.TT, d.DELI_BOX_CNT, d.DELI_PACK_CNT));
            Assert.Equal(("서울특별시 마포구 성암로 15 (상암동)", "2층", "03930", "0", "박지훈"), (d.DELI_ADDR, d.DELI_ADDR_DTL, d.DELI_ZIP_CD, d.DELI_ADDR_TP, d.DELI_NM));
            // Back on the list, which reloads to show the new receipt with its booked time.
            Assert.True(phone.WaitFor(() => phone.Top is Views.DeliveryReceiptListPage && phone.Screen().Contains(receipt)), phone.Screen());
            Assert.Contains("5:00 PM예약", phone.Screen());
        }

        [Fact]
        public void ListShowsTheMembersRequestsWithTheServersState()
        {
            var phone = Harness.Home(Id, MshpNo);
            // Single asserts the member has exactly one seeded request; its state is set to
            // delivered for the list to show.
            var mine = State.Deliveries.Single();
            mine.FNSH_YN = "배송완료";
            // A request of another member at the same store, which this member's list must not
            // show.
            State.Deliveries.Add(new Delivery { DELI_SEQ = "2", ReceiptNum = ReceiptNum("0404", "0009"), DELI_STORE = "0404", MSHP_NO = "2000000003", DELI_DT = Tomorrow, TT = "11", FNSH_YN = "접수" });

            DeliveryList(phone);

            // The list shows DELI_DT as yyyy.MM.dd followed by the booked time.
            var date = DateTime.ParseExact(mine.DELI_DT, "yyyyMMdd", null).ToString("yyyy.MM.dd");
            Assert.Contains(mine.ReceiptNum, phone.Screen());
            Assert.Contains(date + " 3:00 PM예약", phone.Screen());
            Assert.Contains("박스 수1", phone.Screen());
            Assert.Contains("서울특별시 마포구 월드컵북로 400 상암아파트 302동 1104호", phone.Screen());
            Assert.Contains("배송완료", phone.Screen());
            Assert.DoesNotContain(State.Deliveries[1].ReceiptNum, phone.Screen());
        }

        [Fact]
        public void ClosedSlotsAreMarkedAndTheRequestChecksRefuseMissingOrClosedChoices()
        {
            var phone = Harness.Home(Id, MshpNo);
            // A slot at the current hour is added for the store with room for 9 orders, and three
            // requests of another member are added for tomorrow's 11 o'clock slot.
            var hour = DateTime.Now.Hour.ToString();
            State.DeliverySlots.Add(new DeliverySlot { STORE_CD = "0404", TT = hour, TT_NM = hour + "시", OrderLimit = 9 });
            for (int i = 0; i < 3; i++)
                State.Deliveries.Add(new Delivery { ReceiptNum = "x" + i, DELI_STORE = "0404", MSHP_NO = "2000000003", DELI_DT = Tomorrow, TT = "11" });
            DeliveryList(phone, apply: true);
            var request = phone.Find("[배송요청]");

            // Today's current-hour slot is shown closed.
            Assert.Contains(hour + "시 - 마감", phone.Screen());
            // The checks run in order: receipt number, then a chosen time, then an open time, then
            // the counts; each refusal is an alert answered before the next try.
            phone.Tap(request);
            Assert.Contains("*** 영수증확인: 영수증 번호를 확인해주세요", phone.Screen());
            phone.Answer("ok");

            phone.Type(phone.Find("(영수증번호입력)"), ReceiptNum("0404", "0009"));
            phone.Tap(request);
            Assert.Contains("*** 오류: 배송시간을 선택해주세요", phone.Screen());
            phone.Answer("ok");

            phone.Pick(phone.Find("0:" + DateTime.Today.ToString("yyyy-MM-dd")), "1");
            // With tomorrow picked, the 11 o'clock slot is listed as closed and the current-hour
            // slot is not.
            Assert.Contains("0:11:00 - 마감", phone.Screen());
            Assert.DoesNotContain(hour + "시 - 마감", phone.Screen());
            // Index 0 picks the closed 11 o'clock entry, which the request refuses; index 1 then
            // picks an open one.
            phone.Pick(phone.Find("0:11:00"), "0");
            phone.Tap(request);
            Assert.Contains("*** 오류: 마감된 배송 시간을 선택했습니다.", phone.Screen());
            phone.Answer("ok");

            phone.Pick(phone.Find("0:11:00"), "1");
            phone.Tap(request);
            Assert.Contains("*** 오류: 박스수량, 봉지수량 둘중하나는 입력하여야 합니다.", phone.Screen());
            phone.Answer("ok");
            // Typing both counts empty gives the same refusal as never typing them.
            phone.Type(phone.Find("(박스 수)"), "");
            phone.Type(phone.Find("(봉지 수)"), "");
            phone.Tap(request);
            Assert.Contains("*** 오류: 박스수량, 봉지수량 둘중하나는 입력하여야 합니다.", phone.Screen());
            // Nothing was stored: the one seeded request plus the three added make 4.
            Assert.Equal(4, State.Deliveries.Count);
        }

        [Fact]
        public void RequestTimesAreThoseOfTheMembersStore()
        {
            var phone = Harness.Home(Id, MshpNo);
            // The member is moved to store 0405, which gets a 12:30 slot; the form then offers
            // 12:30 and not store 0404's 15:00.
            State.Members.Single(m => m.MSHP_NO == MshpNo).JOIN_STR_ORG_CD = "0405";
            State.DeliverySlots.Add(new DeliverySlot { STORE_CD = "0405", TT = "12", TT_NM = "12:30", OrderLimit = 9 });
            DeliveryList(phone, apply: true);

            phone.Pick(phone.Find("0:" + DateTime.Today.ToString("yyyy-MM-dd")), "1");

            Assert.Contains("0:12:30", phone.Screen());
            Assert.DoesNotContain("15:00", phone.Screen());
        }

        /// <summary>The home screen of the 해운대점 member with only the seeded pop-up naming page left in use.</summary>
        static PhoneDevice PopupFor(string page)
        {
            // Launch comes first; the pop-ups and the saved login are set after it and before
            // Restart, so the restarted app opens logged in and shows the one pop-up left in use.
            Harness.Launch();
            State.Popups.ForEach(p => p.UseYN = p.PageNM_Eng == page ? "Y" : "N");
            Preferences.Set("MshpNo", "2000000004");
            Preferences.Set("LoginId", "01067890123");
            var phone = Harness.Restart();
            Assert.True(phone.WaitFor(() => phone.Top is Popups.EventPopup), phone.Screen());
            phone.Tap(phone.Find("[보러가기]"));
            return phone;
        }

        [Fact]
        public void PopupsOpenTheBasketAndTheOtherHomeScreenWithTheirData()
        {
            // The basket page opened by the pop-up shows its rows; tapping the item after a row's
            // label selects that row.
            var phone = PopupFor("ShoppingBasketPage");
            Assert.True(phone.WaitFor(() => phone.Top is Views.ShoppingBasketPage), phone.Screen());
            Assert.Contains("row 6:", phone.Screen());
            Assert.Contains("프랑코 페달 대용량 분리수거함", phone.Screen());
            phone.Tap(phone.Find("row 2:") + 1);
            Assert.Contains("*** Menu: 항목이 선택되었습니다.", phone.Screen());

            // A second restart reaches the other home screen; TopPage, not Top, is checked, and
            // after ClosePopups the member's points and name load.
            phone = PopupFor("MainPage_Temp");
            Assert.True(phone.WaitFor(() => phone.TopPage is Views.MainPage_Temp), phone.Screen());
            MyPageTests.ClosePopups(phone);
            Assert.True(phone.WaitFor(() => phone.Screen().Contains("500P")), phone.Screen());
            Assert.Contains("한도윤님", phone.Screen());
        }

        [Fact]
        public void JoinFormOfThePopupRegistersAMemberAfterTheSmsCode()
        {
            var phone = PopupFor("MemberJoinPage");
            Assert.True(phone.WaitFor(() => phone.Top is Views.MemberJoinPage), phone.Screen());
            // Picker index 3 chooses the store later stored as 0405.
            phone.Pick(phone.Find("3:숲속베이커리 해운대점"), "3");
            phone.Type(phone.Find("(이름)"), "윤서아");
            phone.Type(phone.Find("(휴대폰번호)"), "01078901234");
            phone.Tap(phone.Find("[인증번호]"));
            Assert.Contains("*** 문자전송완료", phone.Screen());
            phone.Answer("ok");
            // The last SMS sent goes to the typed number; the code is the six characters of its
            // message from position 1.
            var sms = State.SmsOutbox.Last();
            Assert.Equal("01078901234", sms["PhoneNum"]);
            var code = sms["Msg"].Substring(1, 6);

            // The wrong code always differs from the real one: 111111 if the code happens to be
            // 000000, else 000000.
            phone.Type(phone.Find("(인증번호)"), code == "000000" ? "111111" : "000000");
            phone.Tap(phone.Find("[인증확인]"));
            Assert.Contains("*** 인증번호에러: 인증번호를 확인해주세요", phone.Screen());
            phone.Answer("ok");
            // The right code with a different phone number is refused too, so it is checked
            // against the number it was sent to.
            phone.Type(phone.Find("(휴대폰번호)"), "01099990000");
            phone.Type(phone.Find("(인증번호)"), code);
            phone.Tap(phone.Find("[인증확인]"));
            Assert.Contains("*** 인증번호에러: 인증번호를 확인해주세요", phone.Screen());
            phone.Answer("ok");
            // With the number restored, the code still in the field passes.
            phone.Type(phone.Find("(휴대폰번호)"), "01078901234");
            phone.Tap(phone.Find("[인증확인]"));
            phone.Answer("ok");
            phone.Type(phone.Find("(비밀번호)"), "Join12!a");
            phone.Type(phone.Find("(비밀번호 확인)"), "Join12!a");
            phone.Tap(phone.Find("달력"));
            phone.Pick(phone.Find("*** dialog"), "1996-04-21");
            // CheckBoxOf gives the index of the label's item; tapping it ticks the gender box,
            // stored as GEND_TP "0".
            phone.Tap(CheckBoxOf(phone, "남"));
            phone.Tap(phone.Find("[주소검색]"));
            phone.Type(phone.Find("(검색할 주소를 입력해주세요)"), "해운대로 570");
            phone.Tap(phone.Find("[검색]"));
            phone.Tap(phone.Find("해운대로 570 (우동)") - 1);
            // Joining without agreeing to the terms is refused.
            phone.Tap(phone.Find("[가입하기]"));
            Assert.Contains("*** 약관확인: 이용약관에 동의하셔야 합니다.", phone.Screen());
            phone.Answer("ok");
            phone.Tap(CheckBoxOf(phone, "전체 동의"));
            // An account with the same login id is added to make the join fail as a duplicate; it
            // and any member with that phone number are removed before the final join.
            var taken = new Account { mem_id = "01078901234", Mem_pw = "Old12!ab", MOB_NO = "01078901234" };
            State.Accounts.Add(taken);
            phone.Tap(phone.Find("[가입하기]"));
            Assert.Contains("*** 확인필요: 이미 가입된 아이디입니다.", phone.Screen());
            phone.Answer("ok");
            Assert.IsType<Views.MemberJoinPage>(phone.TopPage);
            State.Accounts.Remove(taken);
            State.Members.RemoveAll(x => x.MOB_NO == "01078901234");
            phone.Tap(phone.Find("[가입하기]"));

            Assert.Contains("*** 회원가입완료", phone.Screen());
            var m = State.Members.Single(x => x.MOB_NO == "01078901234");
            // The new member keeps the name, store, the picked birthday as yyyyMMdd, gender, the
            // searched address's zip code and SMS consent 1; the account links to the new
            // membership number with the typed password.
            Assert.Equal(("윤서아", "0405", "19960421", "0", "48094", "1"), (m.MSHP_NM, m.JOIN_STR_ORG_CD, m.BIRTHDAY, m.GEND_TP, m.ZIP_CD, m.SMS_RCV_YN));
            var a = State.Accounts.Single(x => x.mem_id == "01078901234");
            Assert.Equal((m.MSHP_NO, "Join12!a"), (a.MSHP_NO, a.Mem_pw));
            phone.Answer("ok");
            // Answering the completion alert leads to the main page.
            Assert.True(phone.WaitFor(() => phone.TopPage is Views.MainPage), phone.Screen());
        }
    }
}
