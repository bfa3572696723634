/*
 * Drives my page and the screens it opens, then checks the server's member and account records
 * that each save changed. Helpers build on one another: At turns exact view text into the 1-based
 * number that Tap takes, Open taps an entry and waits for a page type, and SearchAddress runs the
 * address pop-up. OpenExtraInfo reaches the extra-info form only through the server pop-up that
 * carries a go button. Every test relaunches through Harness, so edits to server state do not leak
 * into the next test.
 */
using System;
using System.Linq;
using Phone;
using PointServer;
using Xamarin.Essentials;
using Xunit;

namespace MemberShip.Tests
{
    public class MyPageTests
    {
        const string Id = "01012345678", No = "1000000001";

        /// <summary>
        /// Single throws when the number has no row or has more than one.
        /// </summary>
        static Member Member(string no = No) => Harness.State.Members.Single(m => m.MSHP_NO == no);

        /// <summary>Closes the server's pop-ups as they come (the home screen may show one twice) until none comes for 2 s.</summary>
        internal static void ClosePopups(PhoneDevice phone)
        {
            // WaitFor returns false once no pop-up appears within 2000 ms, which ends the loop.
            // Each pop-up that does appear is closed by Back.
            while (phone.WaitFor(() => phone.Top is Popups.EventPopup, 2000))
                phone.Back();
        }

        /// <summary>Launches with a saved login and opens my page from the home screen.</summary>
        internal static PhoneDevice OpenMyPage(string id = Id, string no = No)
        {
            var phone = Harness.Home(id, no);
            phone.Tap(phone.Find("[마이페이지]"));
            Assert.True(phone.WaitFor(() => phone.Top is Views.MyPage), phone.Screen());
            return phone;
        }

        /// <summary>The number of the view whose text is exactly text.</summary>
        static int At(PhoneDevice phone, string text)
        {
            // The screen is rendered before Items is searched.
            phone.Screen();
            int i = phone.Items.FindIndex(x => x.Text == text);
            Assert.True(i >= 0, "'" + text + "' is not on screen:\n" + phone.Screen());
            // Converts the 0-based index to Tap's 1-based number, e.g. index 0 gives 1. The assert
            // above rules out a missing view, which would have given 0.
            return i + 1;
        }

        static void Open(PhoneDevice phone, string entry, Type page)
        {
            phone.Tap(At(phone, entry));
            // IsInstanceOfType also accepts subclasses of the expected page type.
            Assert.True(phone.WaitFor(() => page.IsInstanceOfType(phone.TopPage)), entry + ":\n" + phone.Screen());
        }

        static void SearchAddress(PhoneDevice phone, string search, string keyword, string row)
        {
            phone.Tap(phone.Find(search));
            Assert.IsType<Popups.AddrFindPopup>(phone.Top);
            phone.Type(phone.Find("(검색할 주소를 입력해주세요)"), keyword);
            phone.Tap(phone.Find("[검색]"));
            // Taps the view just before the result row's text, and that tap picks the row and
            // closes the pop-up.
            phone.Tap(phone.Find(row) - 1);
            Assert.False(phone.Top is Popups.AddrFindPopup, phone.Screen());
        }

        [Fact]
        public void MyPageShowsNameAndPointsAndEachEntryOpensItsScreen()
        {
            var phone = OpenMyPage();

            var screen = phone.Screen();
            Assert.Contains("김민준님", screen);
            Assert.Contains("3,250p", screen);
            Assert.Contains("300p", screen);
            var entries = new (string, Type)[]
            {
                ("내정보 수정하기", typeof(Views.ChangeMyInfoPage)), ("포인트내역", typeof(Views.PointPage)),
                ("비밀번호 변경하기", typeof(Views.ChangePasswordPage)), ("공지사항", typeof(Views.NoticePage)),
                ("이벤트", typeof(Views.EventListPage)), ("나의 질문", typeof(Views.QuestionPage)), ("자주하는 질문", typeof(Views.FaqPage))
            };
            foreach (var (entry, page) in entries)
            {
                Open(phone, entry, page);
                // Any alert a page raises while opening is answered so that Back lands on my page
                // again.
                while (phone.Alerts.Count > 0)
                    phone.Answer("ok");
                phone.Back();
                Assert.True(phone.WaitFor(() => phone.Top is Views.MyPage), entry + ": back\n" + phone.Screen());
            }
        }

        [Fact]
        public void EntriesFollowTheMembersFlags()
        {
            // 강남역점 takes no deliveries: no delivery entry.
            var phone = OpenMyPage();
            Assert.DoesNotContain("배달 접수내역", phone.Screen());
            Assert.Contains("이벤트", phone.Screen());

            // With no event for the store the event entry hides too.
            Harness.State.Events.Clear();
            Harness.Restart();
            ClosePopups(phone);
            phone.Tap(phone.Find("[마이페이지]"));
            Assert.DoesNotContain("이벤트", phone.Screen());

            // 마포점 delivers: the entry shows and opens the delivery list.
            phone = OpenMyPage("01034567890", "2000000001");
            Open(phone, "배달 접수내역", typeof(Views.DeliveryReceiptListPage));
        }

        [Fact]
        public void ChangeMyInfoSavesTheEditsAndShowsThemNextTime()
        {
            var phone = OpenMyPage();
            Open(phone, "내정보 수정하기", typeof(Views.ChangeMyInfoPage));

            phone.Type(phone.Find("(19950101)"), "19920101");
            SearchAddress(phone, "[주소검색]", "성암로", "서울특별시 마포구 성암로 15");
            Assert.Contains("{서울특별시 마포구 성암로 15 (상암동)} (주소)", phone.Screen());
            phone.Type(phone.Find("(나머지주소)"), "202동 303호");
            // The boxes sit just before their labels. These taps turn SMS off and select business
            // cash receipts, which are saved below as "0" and "1".
            phone.Tap(At(phone, "문자수신여부") - 1);
            phone.Tap(At(phone, "사업자") - 1);
            phone.Type(phone.Find("(현금영수증)"), "1234567890");

            phone.Tap(phone.Find("달빛커피 강남역점"));
            Assert.IsType<Popups.Store_Si_Do_Gun_Gu>(phone.Top);
            // Picker choices are given by index. The chosen store is saved as join store 0102.
            phone.Pick(phone.Find("<시·도>"), "1");
            phone.Pick(phone.Find("<시·군·구>"), "0");
            phone.Tap(phone.Find("item 1:"));
            Assert.Contains("달빛커피 판교점", phone.Screen());

            Open(phone, "[이용약관 보기]", typeof(Views.Terms1Page));
            Assert.Contains("달빛커피 멤버십 이용약관", phone.Screen());
            phone.Back();
            Open(phone, "[제3자 정보제공 약관보기]", typeof(Views.Terms2Page));
            Assert.Contains("개인정보 수집 및 이용 동의", phone.Screen());
            phone.Back();

            phone.Tap(phone.Find("[수정하기]"));
            Assert.Contains("수정이 완료되었습니다.", phone.Screen());
            phone.Answer("ok");
            Assert.True(phone.WaitFor(() => phone.Top is Views.MyPage), phone.Screen());

            var m = Member();
            // The searched road address is split into province, city and the remaining address,
            // plus a zip code. The detail address is stored separately.
            Assert.Equal(("19920101", "서울특별시", "마포구", "상암동1590", "03930", "202동 303호"), (m.BIRTHDAY, m.ADDR_1, m.ADDR_2, m.ADDR_3, m.ZIP_CD, m.DTL_ADDR));
            Assert.Equal(("0", "1", "1234567890", "0102"), (m.SMS_RCV_YN, m.CASH_BILL_USE_TP, m.CASH_BILL_SCPOS_NO, m.JOIN_STR_ORG_CD));

            Open(phone, "내정보 수정하기", typeof(Views.ChangeMyInfoPage));
            var screen = phone.Screen();
            foreach (var shown in new[] { "{19920101}", "{서울특별시 마포구 상암동1590}", "{202동 303호}", "{1234567890}", "달빛커피 판교점" })
                Assert.Contains(shown, screen);
            // At is 1-based while Items is 0-based, so At - 2 is the view before the label, the
            // SMS box, now unchecked.
            Assert.Equal("[ ]", phone.Items[At(phone, "문자수신여부") - 2].Text);
        }

        [Fact]
        public void ChangeMyInfoRefusesAnEmptyName()
        {
            var phone = OpenMyPage();
            Open(phone, "내정보 수정하기", typeof(Views.ChangeMyInfoPage));

            phone.Type(phone.Find("(이름)"), "");
            phone.Tap(phone.Find("[수정하기]"));

            Assert.Contains("이름을 입력 해주세요.", phone.Screen());
            Assert.IsType<Views.ChangeMyInfoPage>(phone.TopPage);
            Assert.Equal("김민준", Member().MSHP_NM);
        }

        [Fact]
        public void ChangeMyInfoOfAMemberWithNoJoinStoreSaves()
        {
            var phone = OpenMyPage();
            // Blanked before the edit page opens so that the page loads a member with no join
            // store. The save at 483 keeps it blank.
            Member().JOIN_STR_ORG_CD = "";
            Open(phone, "내정보 수정하기", typeof(Views.ChangeMyInfoPage));

            phone.Type(phone.Find("(19950101)"), "19920101");
            phone.Tap(phone.Find("[수정하기]"));

            Assert.Contains("수정이 완료되었습니다.", phone.Screen());
            Assert.Equal(("19920101", ""), (Member().BIRTHDAY, Member().JOIN_STR_ORG_CD));
        }

        [Fact]
        public void WithdrawalAfterConfirmMarksTheMemberAndShowsLogin()
        {
            var phone = OpenMyPage();
            Open(phone, "내정보 수정하기", typeof(Views.ChangeMyInfoPage));

            phone.Tap(phone.Find("[탈퇴하기]"));
            Assert.Contains("탈퇴 하시겠습니까?", phone.Screen());
            // Cancelling leaves the member untouched.
            phone.Answer("cancel");
            Assert.IsType<Views.ChangeMyInfoPage>(phone.TopPage);
            Assert.NotEqual("9", Member().Withdrawal);

            phone.Tap(phone.Find("[탈퇴하기]"));
            phone.Answer("ok");

            Assert.True(phone.WaitFor(() => phone.Top is Views.LoginPage), phone.Screen());
            // "9" is the withdrawn mark, and a later login with the old password is refused.
            Assert.Equal("9", Member().Withdrawal);
            Assert.Equal("", Preferences.Get("MshpNo", ""));
            phone.LogIn(Id, "Coffee12!");
            Assert.Contains("*** 로그인실패:", phone.Screen());
        }

        [Fact]
        public void NewPasswordIsStoredAndTheNextLoginNeedsIt()
        {
            var phone = OpenMyPage();
            Open(phone, "비밀번호 변경하기", typeof(Views.ChangePasswordPage));

            phone.Type(phone.Find("(새 비밀번호)"), "new12!pw");
            phone.Type(phone.Find("(새 비밀번호 확인)"), "new12!pw");
            // The new passwords pass the rules, so only the wrong current password is refused, and
            // the stored password stays the same.
            phone.Type(phone.Find("(현재 비밀번호)"), "Wrong12!");
            phone.Tap(phone.Find("[수정하기]"));
            Assert.Contains("*** 비밀번호확인: 비밀번호가 일치하지 않습니다.", phone.Screen());
            phone.Answer("ok");
            Assert.Equal("Coffee12!", Harness.State.Accounts.Single(a => a.mem_id == Id).Mem_pw);

            // The new-password fields keep their text, so only the current password is retyped.
            phone.Type(phone.Find("(현재 비밀번호)"), "Coffee12!");
            phone.Tap(phone.Find("[수정하기]"));
            Assert.Contains("패스워드변경완료", phone.Screen());
            phone.Answer("ok");
            Assert.IsType<Views.MyPage>(phone.Top);
            Assert.Equal("new12!pw", Harness.State.Accounts.Single(a => a.mem_id == Id).Mem_pw);

            // After logout the old password is refused and only the new one logs in.
            phone.Tap(phone.Find("로그아웃"));
            phone.LogIn(Id, "Coffee12!");
            Assert.Contains("비밀번호가 일치하지 않습니다.", phone.Screen());
            phone.Answer("ok");
            phone.LogIn(Id, "new12!pw");
            ClosePopups(phone);
            Assert.IsType<Views.MainPage>(phone.Top);
        }

        [Fact]
        public void PasswordRulesGiveTheirAlertsAndStoreNothing()
        {
            var phone = OpenMyPage();
            Open(phone, "비밀번호 변경하기", typeof(Views.ChangePasswordPage));

            // Each case breaks exactly one rule: "ab1!" has 4 characters, fewer than 6. The second
            // pair differs in its last character. "abcdef1" has no special character.
            foreach (var (pw, again, alert) in new[]
            {
                ("ab1!", "ab1!", "비밀번호는 6글자 이상이어야 합니다."),
                ("abc12!", "abc12?", "새 비밀번호와 비밀번호 확인이 동일 하지 않습니다."),
                ("abcdef1", "abcdef1", "영문자,특수문자가 각각1글자 이상은 포함 되어야 합니다.")
            })
            {
                phone.Type(phone.Find("(새 비밀번호)"), pw);
                phone.Type(phone.Find("(새 비밀번호 확인)"), again);
                phone.Tap(phone.Find("[수정하기]"));
                Assert.Contains(alert, phone.Screen());
                phone.Answer("ok");
                Assert.IsType<Views.ChangePasswordPage>(phone.TopPage);
            }
            Assert.Equal("Coffee12!", Harness.State.Accounts.Single(a => a.mem_id == Id).Mem_pw);
        }

        [Fact]
        public void LogoutClearsTheSavedLoginAndARestartShowsLogin()
        {
            var phone = OpenMyPage();

            phone.Tap(phone.Find("로그아웃"));

            Assert.IsType<Views.LoginPage>(phone.Top);
            Assert.Equal("", Preferences.Get("LoginId", ""));
            // Logout also clears the push token on the server.
            Assert.Equal("", Harness.State.Accounts.Single(a => a.mem_id == Id).push_token);
            Harness.Restart();
            Assert.IsType<Views.LoginPage>(phone.Top);
        }

        /// <summary>Opens Regist_ETC through the server's pop-up that names it.</summary>
        static PhoneDevice OpenExtraInfo()
        {
            var phone = Harness.Launch(Id, No);
            // A pop-up that already shows the go button is checked before waiting. Any other
            // pop-up is closed until the one with the button appears.
            while (!phone.Screen().Contains("[이동하기]"))
            {
                Assert.True(phone.WaitFor(() => phone.Top is Popups.EventPopup), phone.Screen());
                if (!phone.Screen().Contains("[이동하기]"))
                    phone.Back();
            }
            phone.Tap(phone.Find("[이동하기]"));
            // More pop-ups may arrive after the app moves to the extra-info form.
            ClosePopups(phone);
            Assert.True(phone.WaitFor(() => phone.Top is Views.Regist_ETC), phone.Screen());
            return phone;
        }

        /// <summary>
        /// The profile coupon is the C003 coupon issued to this member.
        /// </summary>
        static bool HasProfileCoupon() => Harness.State.Coupons.Any(c => c.MSHP_NO == No && c.CPON_NO == "C003");

        [Fact]
        public void ExtraInfoFromTheServerPopupSavesAndGivesTheProfileCoupon()
        {
            var phone = OpenExtraInfo();

            phone.Tap(At(phone, "여자") - 1);
            phone.Tap(phone.Find("1990-03-15"));
            // The date dialog opens on the current birthday, and the picked date is saved as
            // 19850720.
            phone.Pick(phone.Find("*** dialog: <1990-03-15>"), "1985-07-20");
            SearchAddress(phone, "[주소", "판교역로", "경기도 성남시 분당구 판교역로 235");
            phone.Type(phone.Find("(나머지주소)"), "8층");
            Assert.False(HasProfileCoupon());
            phone.Tap(phone.Find("[완료]"));
            Assert.Contains("회원정보가 저장 되었습니다.", phone.Screen());
            phone.Answer("ok");
            ClosePopups(phone);

            var m = Member();
            Assert.Equal(("1", "19850720", "0", "경기도", "성남시", "분당구 판교역로 235 (삼평동, 에이치스퀘어)", "13494", "8층"),
                (m.GEND_TP, m.BIRTHDAY, m.ADDR_TP, m.ADDR_1, m.ADDR_2, m.ADDR_3, m.ZIP_CD, m.DTL_ADDR));
            Assert.True(HasProfileCoupon());
        }

        [Fact]
        public void ExtraInfoWithoutGenderGivesNoCoupon()
        {
            var phone = OpenExtraInfo();

            // After this tap the saved gender is "99" and no coupon is issued.
            phone.Tap(At(phone, "남자") - 1);
            phone.Tap(phone.Find("[완료]"));
            phone.Answer("ok");
            ClosePopups(phone);

            Assert.Equal("99", Member().GEND_TP);
            Assert.False(HasProfileCoupon());
        }
    }
}
