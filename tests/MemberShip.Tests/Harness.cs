using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.AspNetCore.Builder;
using Phone;
using PointServer;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MemberShip.Tests
{
    /// <summary>
    /// One server stand-in and one phone stand-in for the run (the app reads its server address
    /// once); each launch gives the server its seed state again and starts the app anew.
    /// </summary>
    public static class Harness
    {
        static readonly string Prefs = Path.Combine(Path.GetTempPath(), "membership-tests-" + Environment.ProcessId + ".json");

        public static readonly ServerState State = ServerState.Load();

        static readonly WebApplication Server = StartServer();

        static PhoneDevice _phone;

        static WebApplication StartServer()
        {
            var app = PointServer.Server.Build(State, "http://127.0.0.1:0");
            app.StartAsync().Wait();
            var at = PointServer.Server.Address(app);
            Environment.SetEnvironmentVariable("POINTAPP_API_URL", at + "/CustomerAPI/api/PointApp/");
            Environment.SetEnvironmentVariable("JUSO_API_URL", at + "/addrlink/addrLinkApi.do");
            Environment.SetEnvironmentVariable("KORCHAM_API_URL", at + "/RetailWF/api/Korcham");
            Environment.SetEnvironmentVariable("PHONE_PREFS", Prefs);
            return app;
        }

        /// <summary>Launches the app with no saved login.</summary>
        public static PhoneDevice Launch()
        {
            // Lets the last app's home screen finish its loading and pop-up lookup before the app ends.
            var busy = typeof(ViewModel.MainViewModel).GetField("bPOP_UP", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (var home in _phone?.App.MainPage?.Navigation.NavigationStack.OfType<Views.MainPage>() ?? Enumerable.Empty<Views.MainPage>())
            {
                var model = (ViewModel.MainViewModel)home.BindingContext;
                _phone.WaitFor(() => model.PointScore != null && (!(bool)busy.GetValue(model) || PopupNavigation.Instance.PopupStack.Count > 0));
            }
            var seed = ServerState.Load();
            foreach (var field in typeof(ServerState).GetFields(BindingFlags.Public | BindingFlags.Instance))
                field.SetValue(State, field.GetValue(seed));
            File.Delete(Prefs);
            return Restart();
        }

        /// <summary>Launches the app with the login of a member saved, as after an earlier login.</summary>
        public static PhoneDevice Launch(string loginId, string membershipNo)
        {
            Launch();
            Preferences.Set("MshpNo", membershipNo);
            Preferences.Set("LoginId", loginId);
            return Restart();
        }

        /// <summary>
        /// Launches the app with a member's login saved and its server pop-ups marked never to show
        /// again, and waits for the home screen's data.
        /// </summary>
        public static PhoneDevice Home(string loginId, string membershipNo)
        {
            Launch();
            foreach (var popup in State.Popups)
                State.PopupReads.Add(new PopupRead { EventSeq = popup.EventSeq, MSHP_NO = membershipNo, NeverOpenYN = "Y" });
            Preferences.Set("MshpNo", membershipNo);
            Preferences.Set("LoginId", loginId);
            var phone = Restart();
            Assert.True(phone.WaitFor(() => (phone.Top?.BindingContext as ViewModel.MainViewModel)?.PointScore != null), phone.Screen());
            return phone;
        }

        /// <summary>Quits and starts the app again, keeping the server's state and the preferences.</summary>
        public static PhoneDevice Restart()
        {
            _phone = _phone ?? new PhoneDevice();
            _phone.Start();
            return _phone;
        }

        /// <summary>Types id and password on the login screen and taps login.</summary>
        public static void LogIn(this PhoneDevice phone, string id, string password)
        {
            phone.Type(phone.Find("(ID(핸드폰번호))"), id);
            phone.Type(phone.Find("(비밀번호)"), password);
            phone.Tap(phone.Find("[로그인]"));
            phone.WaitFor(() => phone.Alerts.Count > 0 || !(phone.Top is Views.LoginPage));
        }
    }
}
