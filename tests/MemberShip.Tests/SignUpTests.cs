/*
 * Drives member sign-up and password recovery through the app against the fake server state.
 * Verify runs the shared start of every sign-up: it resets the held sign-up, opens the form,
 * optionally picks another store, requests an SMS code and types back the code read from the
 * server's outbox. The tests then walk the password, birthday and terms steps, checking each
 * refusal message and the member or account records the server holds afterwards. Tests that plant
 * records in the shared state remove them again before the step they expect to succeed.
 */
using System.Linq;
using Phone;
using Xunit;

namespace MemberShip.Tests
{
    /// <summary>Sign-up (phone, password, birthday, terms) and finding a password.</summary>
    public class SignUpTests
    {
        /// <summary>Opens sign-up, types name and phone, then the code the SMS brought, and confirms it.</summary>
        static PhoneDevice Verify(string name, string phoneNumber, bool pickGangnam = false)
        {
            var phone = Harness.Launch();
            App.m_Regist_Customer = null; // as in a new process, no earlier sign-up is held
            phone.Tap(phone.Find("[회원가입]"));
            // Sign-up is ready once the default store name appears.
            Assert.True(phone.WaitFor(() => phone.Screen().Contains("숲속베이커리 마포점")), phone.Screen());
            if (pickGangnam)
            {
                phone.Tap(phone.Find("숲속베이커리 마포점"));
                Assert.IsType<Popups.Store_Si_Do_Gun_Gu>(phone.Top);
                // The first option of each picker is chosen, then the first listed store; the list
                // must then show the second store entry.
                phone.Pick(phone.Find("<시·도>"), "0");
                phone.Pick(phone.Find("<시·군·구>"), "0");
                phone.Tap(phone.Find("item 1:"));
                Assert.Contains("2. 달빛커피 강남역점", phone.Screen());
            }
            phone.Type(phone.Find("(이름)"), name);
            phone.Type(phone.Find("(휴대폰번호)"), phoneNumber);
            phone.Tap(phone.Find("[인증요청]"));
            Assert.Contains("*** 문자전송완료", phone.Screen());
            phone.Answer("ok");
            Assert.Contains("{} (인증번호)", phone.Screen());
            // Takes the newest message sent to this phone number and the six characters after its
            // first one as the verification code.
            var code = Harness.State.SmsOutbox.Last(m => m["PhoneNum"] == phoneNumber)["Msg"].Substring(1, 6);
            phone.Type(phone.Find("(인증번호)"), code);
            phone.Tap(phone.Find("[인증확인]"));
            Assert.Contains("*** 인증번호확인", phone.Screen());
            phone.Answer("ok");
            return phone;
        }

        static void TypePasswords(PhoneDevice phone, string password, string confirm)
        {
            // Both fields are filled before Continue, so the password and its confirmation are
            // checked together.
            phone.Type(phone.Find("(비밀번호(6글자~13글자))"), password);
            phone.Type(phone.Find("(비밀번호 확인(6글자~13글자))"), confirm);
            phone.Tap(phone.Find("[계속]"));
        }

        [Fact]
        public void NewPhoneSignsUpAtTheNearestStoreAndCanLogIn()
        {
            var phone = Verify("홍길동", "01077778888");
            Assert.True(phone.WaitFor(() => phone.Top is Views.Regist_Password), phone.Screen());
            // Going back to the first step and changing the name shows that the name typed last is
            // the one saved.
            phone.Back();
            phone.Type(phone.Find("(이름)"), "홍길순");
            phone.Tap(phone.Find("[계속]"));
            TypePasswords(phone, "Tea12!x", "Tea12!x");
            phone.Tap(phone.Find("(   )"));
            // The birthday is picked from the date dialog in dashed form and is expected stored
            // without dashes.
            phone.Pick(phone.Find("*** dialog"), "1991-05-06");
            phone.Tap(phone.Find("[계속]"));
            Assert.IsType<Views.Regist_Contract>(phone.Top);
            // The item just after the required consent label opens that consent's terms page.
            phone.Tap(phone.Find("(필수) 제3자 정보제공 동의") + 1);
            Assert.IsType<Views.Terms2Page>(phone.Top);
            phone.Back();
            phone.Tap(1);
            // An account already holding this id makes the first completion fail as a duplicate.
            var taken = new PointServer.Account { mem_id = "01077778888", Mem_pw = "Old12!ab", MOB_NO = "01077778888" };
            Harness.State.Accounts.Add(taken);
            phone.Tap(phone.Find("[완료]"));
            Assert.Contains("*** 확인필요: 이미 가입된 아이디입니다.", phone.Screen());
            phone.Answer("ok");
            Harness.State.Accounts.Remove(taken);
            // Removing the planted account and any member with this mobile lets the second
            // completion create exactly one member, which Single then relies on.
            Harness.State.Members.RemoveAll(m => m.MOB_NO == "01077778888");
            phone.Tap(phone.Find("[완료]"));
            Assert.Contains("*** 회원가입완료", phone.Screen());
            phone.Answer("ok");

            var member = Harness.State.Members.Single(m => m.MOB_NO == "01077778888");
            // The join store code is that of the store shown by default, since no other store was
            // picked.
            Assert.Equal(("홍길순", "0404", "19910506"), (member.MSHP_NM, member.JOIN_STR_ORG_CD, member.BIRTHDAY));
            Assert.IsType<Views.LoginPage>(phone.Top);
            phone.LogIn("01077778888", "Tea12!x");
            Assert.True(phone.WaitFor(() => phone.TopPage is Views.MainPage), phone.Screen());
            Assert.Equal("홍길순", Constants.LoginCustomer.MSHP_NM);
        }

        [Fact]
        public void EachStepRefusesWhatItsRulesDoNotAllow()
        {
            var phone = Verify("홍길동", "01077778888", pickGangnam: true);
            Assert.True(phone.WaitFor(() => phone.Top is Views.Regist_Password), phone.Screen());
            TypePasswords(phone, "Tea12!x", "Tea12!y");
            Assert.Contains("*** 비밀번호확인: 비밀번호가 일치하지 않습니다.", phone.Screen());
            phone.Answer("ok");
            // Letters only, with no special character, must be refused even when both fields
            // match.
            TypePasswords(phone, "teatime", "teatime");
            Assert.Contains("*** 비밀번호확인: 비밀번호는에는 영문자,특수문자가 각각1글자 이상은 포함 되어야 합니다.", phone.Screen());
            phone.Answer("ok");
            TypePasswords(phone, "Tea12!x", "Tea12!x");
            // Continue is tapped again on the birthday step without picking a date.
            phone.Tap(phone.Find("[계속]"));

            phone.Tap(phone.Find("[완료]"));
            Assert.Contains("*** 이용약관: 이용약관에 동의 해주세요.", phone.Screen());
            // Refusing the terms step must leave no member for this phone.
            Assert.DoesNotContain(Harness.State.Members, m => m.MOB_NO == "01077778888");
        }

        [Fact]
        public void PhoneKnownToThePosLinksTheChosenRecord()
        {
            var phone = Verify("정하늘", "01056789012");
            // A phone number already known to the point system raises an info alert and then a
            // list of existing records to choose from.
            Assert.True(phone.WaitFor(() => phone.Screen().Contains("*** 가입정보")), phone.Screen());
            phone.Answer("ok");
            Assert.True(phone.WaitFor(() => phone.Top is Popups.SelectUserPopup), phone.Screen());

            phone.Tap(phone.Find("row 1"));
            Assert.True(phone.WaitFor(() => phone.Screen().Contains("*** 가입완료: 이전 회원번호로 회원승인이 되었습니다.")), phone.Screen());
            phone.Answer("ok");

            Assert.IsType<Views.LoginPage>(phone.Top);
            // The new account takes the member number of the chosen first row instead of a fresh
            // one.
            Assert.Equal("2000000003", Harness.State.Accounts.Single(a => a.mem_id == "01056789012").MSHP_NO);
        }

        [Fact]
        public void FindPasswordChecksTheSentCode()
        {
            var phone = Harness.Launch();
            phone.Tap(phone.Find("[아이디/비번찾기]"));
            phone.Screen();
            // Collects the 1-based indexes of every Entry on the page in screen order: phone,
            // name, then code.
            var entries = phone.Items.Where(i => i.Element is Xamarin.Forms.Entry).Select(i => phone.Items.IndexOf(i) + 1).ToList();
            phone.Type(entries[0], "01012345678");
            phone.Type(entries[1], "김민준");
            phone.Tap(phone.Find("[인증번호]"));
            Assert.Contains("*** 인증번호확인: 인증번호를 발송되었습니다.", phone.Screen());
            phone.Answer("ok");

            phone.Type(entries[2], "999999x");
            phone.Tap(phone.Find("[비번찾기]"));
            // A wrong code is refused on the page itself, not in a dialog.
            Assert.Contains("{인증번호가 일치하지 않습니다.}", phone.Screen());

            // The correct code is read from the server's account record, where sending stored it.
            var code = Harness.State.Accounts.Single(a => a.mem_id == "01012345678").AuthCode;
            phone.Type(entries[2], code);
            phone.Tap(phone.Find("[비번찾기]"));
            // The matching code makes the page show the account's password in braces.
            Assert.Contains("{Coffee12!}", phone.Screen());
        }
    }
}
