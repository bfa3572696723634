using System;
using System.IO;
using Phone;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MemberShip.Tests
{
    /// <summary>One phone stand-in for the run; each test starts the app anew on it.</summary>
    public static class Harness
    {
        static readonly string Prefs = Path.Combine(Path.GetTempPath(), "membership-tests-" + Environment.ProcessId + ".json");

        static PhoneDevice _phone;

        /// <summary>Launches the app with no saved login.</summary>
        public static PhoneDevice Launch()
        {
            Environment.SetEnvironmentVariable("PHONE_PREFS", Prefs);
            File.Delete(Prefs);
            _phone = _phone ?? new PhoneDevice();
            _phone.Start();
            return _phone;
        }
    }
}
