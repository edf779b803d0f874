// Stand-in for the UTime network clock (Assets.UTime); no time server is reached on this machine.
using System;

namespace Assets.UTime
{
    public static class UTime
    {
        public static DateTime? UtcNowOverride;

        public static void GetUtcTimeAsync(Action<bool, string, DateTime> callback) =>
            callback(true, null, UtcNowOverride ?? DateTime.UtcNow);
    }
}
