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

            Assert.Contains("ID(핸드폰번호)를 입력하세요", phone.Screen());
        }
    }
}
