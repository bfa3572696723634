using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Phone;
using Plugin.FirebasePushNotification;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xunit;

namespace MemberShip.Tests
{
    /// <summary>Start, resume, update check, home screen, its pop-ups, the membership card and pushes.</summary>
    public class HomeTests
    {
        /// <summary>
        /// A seeded member's login and membership number. Home, and every saved-login launch below,
        /// uses this pair.
        /// </summary>
        const string Id = "01012345678", MshpNo = "1000000001";

        /// <summary>
        /// Saves this member's login, marks every server pop-up as never shown, and returns once
        /// the home screen has its point score.
        /// </summary>
        static PhoneDevice Home() => Harness.Home(Id, MshpNo);

        /// <summary>
        /// Swaps Console.Out for a StringWriter while action runs and returns what was written. The
        /// finally puts the old writer back even when action throws, so later tests still print to
        /// the real console.
        /// </summary>
        static string Printed(Action action)
        {
            var console = Console.Out;
            var text = new StringWriter();
            Console.SetOut(text);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return text.ToString();
        }

        [Fact]
        public void SavedLoginStartsAtHomeAndAnUnknownMembershipFallsBackToLogin()
        {
            var phone = Harness.Launch(Id, MshpNo);
            // TopPage rather than Top, since this launch leaves the server pop-ups unread and one
            // may already cover the home page.
            Assert.IsType<Views.MainPage>(phone.TopPage);

            // A membership number the server doesn't know makes the app drop the saved number and
            // fall back to login.
            phone = Harness.Launch(Id, "1999999999");
            Assert.IsType<Views.LoginPage>(phone.Top);
            Assert.False(Preferences.ContainsKey("MshpNo"));
        }

        [Fact]
        public void ResumeRechecksTheLoginAndSendsThePushToken()
        {
            var phone = Home();
            // A token refresh makes the app post the token to the logged-in account on the server.
            CrossFirebasePushNotification.Current.SendTokenRefresh("token-1");
            var account = Harness.State.Accounts.Single(a => a.mem_id == Id);
            Assert.Equal("token-1", account.push_token);

            // The token is blanked so that the check after resume proves resume sends it again.
            account.push_token = "";
            phone.Sleep();
            phone.Resume();
            Assert.Equal("token-1", account.push_token);
            Assert.IsType<Views.MainPage>(phone.Top);

            // With the account gone, the login recheck on resume fails and the app returns to the
            // login screen.
            Harness.State.Accounts.Remove(account);
            phone.Sleep();
            phone.Resume();
            Assert.IsType<Views.LoginPage>(phone.Top);
        }

        [Fact]
        public void MustUpdateVersionAlertsAndOpensTheStore()
        {
            // Launch resets state first, and the version row is edited before Restart so the
            // start-up version check reads it.
            Harness.Launch();
            var android = Harness.State.AppVersions.Single(v => v.Platform_NM == "Android");
            android.Must_Update = "Y";
            android.Version = "2.0";
            Preferences.Set("MshpNo", MshpNo);
            Preferences.Set("LoginId", Id);
            var phone = Harness.Restart();

            // Alerts render on screen as "*** title: message" lines.
            Assert.True(phone.WaitFor(() => phone.Screen().Contains("*** 업데이트: 새로운 버전으로 업데이트 해주세요!")), phone.Screen());
            var printed = Printed(() => phone.Answer("ok"));
            Assert.Contains("[launcher] opened " + android.AppStore_URL, printed);
        }

        [Fact]
        public void HomeShowsTheMembersStoreAndItsEventCardsOpenTheirDetail()
        {
            var phone = Home();
            var screen = phone.Screen();
            Assert.Contains("김민준님", screen);
            Assert.Contains("[커피스탬프]", screen);
            Assert.Contains(Harness.State.Notices.First(n => n.store_code == "0101").title, screen);

            var page = (Views.MainPage)phone.Top;
            // Tap takes a 1-based item number, hence FindIndex + 1.
            var blog = phone.Items.FindIndex(i => i.Element == page.FindByName("img_blog")) + 1;
            Assert.Contains("[browser] opened https://blog.example.com/dalbit", Printed(() => phone.Tap(blog)));

            var cards = (PanCardView.CarouselView)page.FindByName("card_event");
            Assert.Equal(2, cards.Children.Count);
            // Taps the first cached image, which is an event card.
            phone.Tap(phone.Items.FindIndex(i => i.Element is FFImageLoading.Forms.CachedImage) + 1);
            Assert.IsType<Views.EventDetailPage>(phone.Top);
            Assert.Contains("멤버십 포인트 2배 적립 주간", phone.Screen());
        }

        [Fact]
        public void PopupChoicesAreRecordedAndNeverOrTodayPopupsStayHidden()
        {
            // This launch does not mark pop-ups as read, so the seeded pop-ups appear one after
            // another.
            var phone = Harness.Launch(Id, MshpNo);
            Assert.True(phone.WaitFor(() => phone.Top is Popups.EventPopup), phone.Screen());
            phone.Tap(phone.Find("[다시 안보기]"));
            Assert.True(phone.WaitFor(() => phone.Screen().Contains("[이동하기]")), phone.Screen());
            phone.Tap(phone.Find("[오늘하루 닫기]"));
            Assert.True(phone.WaitFor(() => phone.Top is Views.MainPage), phone.Screen());
            Assert.Contains(Harness.State.PopupReads, r => r.EventSeq == "1" && r.NeverOpenYN == "Y");
            Assert.Contains(Harness.State.PopupReads, r => r.EventSeq == "2" && r.DayOne_YN == "Y");

            // Restart keeps the server's records, so both pop-ups stay hidden. Settle gives the
            // home screen time to look them up.
            phone = Harness.Restart();
            phone.Settle(1000);
            Assert.Empty(PopupNavigation.Instance.PopupStack);
        }

        [Fact]
        public void PopupGoButtonOpensTheNamedPage()
        {
            var phone = Harness.Launch(Id, MshpNo);
            Assert.True(phone.WaitFor(() => phone.Top is Popups.EventPopup), phone.Screen());

            phone.Tap(phone.Find("[보러가기]"));

            Assert.True(phone.WaitFor(() => phone.Top is Views.EventListPage), phone.Screen());
            Assert.Contains(Harness.State.PopupReads, r => r.EventSeq == "1" && r.NeverOpenYN == "N" && r.DayOne_YN == "N");
        }

        [Fact]
        public void MembershipCardShowsTheMembersBarcodeAndQrCode()
        {
            var phone = Home();

            phone.Tap(phone.Find("[멤버십카드]"));

            Assert.True(phone.WaitFor(() => phone.Top is Popups.PointQrcodePopup), phone.Screen());
            var codes = phone.Items.Select(i => i.Element).OfType<ZXing.Net.Mobile.Forms.ZXingBarcodeImageView>().ToList();
            Assert.Contains(codes, c => c.BarcodeFormat == ZXing.BarcodeFormat.CODE_128);
            // Each code view's BGRA32 pixels are decoded back to text. A view that fails to decode
            // yields null and fails the check. Both codes read "9" followed by the membership
            // number 1000000001.
            var decoded = codes.Select(c => new ZXing.BarcodeReaderGeneric().Decode(new ZXing.RGBLuminanceSource(c.Pixels.Pixels, c.Pixels.Width, c.Pixels.Height, ZXing.RGBLuminanceSource.BitmapFormat.BGRA32))?.Text);
            Assert.All(decoded, text => Assert.Equal("91000000001", text));
        }

        [Fact]
        public void TappedCouponPushMarksTheAlarmReadAndOpensTheCouponList()
        {
            var phone = Home();

            // Simulates tapping a pushed coupon notification that carries alarm number 7.
            phone.Push(new Dictionary<string, object> { ["Seq"] = "7", ["click_action"] = "cupon" });

            Assert.True(phone.WaitFor(() => phone.Top is Views.CuponList), phone.Screen());
            Assert.Contains(Harness.State.AlarmReads, r => r.Values.Contains("7"));
        }
    }
}
