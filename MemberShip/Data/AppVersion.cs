/*
 * Plain data holder for one platform's version entry; it has no logic of its own.
 */
using System;

namespace MemberShip.Data
{
    public class AppVersion
    {
        public string Platform_NM { get; set; }
        public string Version { get; set; }
        public string Must_Update { get; set; }
        public string AppStore_URL { get; set; }
    }
}
