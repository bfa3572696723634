/*
 * Covers the login screen from a clean launch: an empty id is refused, the seeded member reaches
 * home with the id and membership number saved but no password, and a wrong password or an unknown
 * id is refused.
 */
using Xamarin.Essentials;
using Xunit;

namespace MemberShip.Tests
{
    public class LoginTests
    {
        [Fact]
        public void StartWithoutSavedLoginShowsLoginAndEmptyIdIsRefused()
        {
            var phone = Harness.Launch();
            Assert.IsType<Views.LoginPage>(phone.Top);
            Assert.Contains("[회원가입]", phone.Screen());

            phone.Tap(phone.Find("[로그인]"));

            // The refusal shows as text on screen.
            Assert.Contains("ID(핸드폰번호)를 입력하세요", phone.Screen());
        }

        [Fact]
        public void SeededMemberLogsInToTheHomeScreenAndTheLoginIsSaved()
        {
            var phone = Harness.Launch();

            phone.LogIn("01012345678", "Coffee12!");

            // A fresh login has read no pop-ups, so they appear before the home data can be
            // checked.
            Assert.True(phone.WaitFor(() => phone.Top is Popups.EventPopup), phone.Screen());
            MyPageTests.ClosePopups(phone);
            Assert.True(phone.WaitFor(() => phone.Screen().Contains("김민준님") && phone.Screen().Contains("3,250P")), phone.Screen());
            Assert.IsType<Views.MainPage>(phone.Top);
            Assert.Equal("1000000001", Preferences.Get("MshpNo", ""));
            Assert.Equal("01012345678", Preferences.Get("LoginId", ""));
            Assert.Equal("", Preferences.Get("Mem_pw", ""));
        }

        [Fact]
        public void WrongPasswordAndUnknownIdAreRefused()
        {
            var phone = Harness.Launch();

            phone.LogIn("01012345678", "Wrong12!");
            Assert.Contains("*** 로그인실패: 비밀번호가 일치하지 않습니다.", phone.Screen());
            // The alert must be dismissed before the next login attempt can type.
            phone.Answer("ok");

            phone.LogIn("01099999999", "Coffee12!");
            Assert.Contains("*** 로그인실패:", phone.Screen());
            Assert.IsType<Views.LoginPage>(phone.TopPage);
        }
    }
}
