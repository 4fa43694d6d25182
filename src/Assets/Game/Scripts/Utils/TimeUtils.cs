/*
 * Queries NTP servers for the current time and formats durations as text. GetNetworkTime sends a
 * 48-byte request to port 123 through SocketQuery and decodes the timestamp in the completion
 * callback. The Format methods are independent helpers.
 */
using System.Linq;
using System.Net.Sockets;
using System;
using LorvaTor.Web;
using UnityEngine;

namespace LorvaTor {
    public class TimeUtils {
        public static string[] ntpServers = new string[] {
            "nontp.google.com",
        };

        public static SocketQuery GetNetworkTime(Action<DateTime, bool> onComplete) {
            byte[] ntpData = new byte[48];
            ntpData[0] = 0x1B;
            // Start a socket query.
            var query = SocketQuery.Create(ntpServers, 123, ntpData, delegate (SocketQuery completed) {
                // Bytes 40 to 43 and 44 to 47 are read big-endian as the whole seconds and the
                // fraction of a second. Decoding runs even when the query failed; onComplete
                // passes the success flag so callers can ignore the time.
                ulong intPart = ((ulong)ntpData[40] << 24) | ((ulong)ntpData[41] << 16) | ((ulong)ntpData[42] << 8) | ((ulong)ntpData[43]);
                ulong fractPart = ((ulong)ntpData[44] << 24) | ((ulong)ntpData[45] << 16) | ((ulong)ntpData[46] << 8) | ((ulong)ntpData[47]);

                // The fraction counts units of 1/2^32 of a second, so 0x80000000 adds 500 ms. The
                // result is UTC although its DateTime Kind is Unspecified.
                ulong milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000L);
                var networkDateTime = (new DateTime(1900, 1, 1)).AddMilliseconds((long)milliseconds);
                onComplete.Invoke(networkDateTime, completed.success);
            });
            // With the one listed server, this gives 3 retries.
            query.retries = Mathf.Max(TimeUtils.ntpServers.Length, 3);
            return query;
        }

        public static string Format(int seconds, string hoursFormat = "{0:D1}h {1:D2}m", string minutesFormat = "{0:D1}:{1:D2}") {
            // Negative input clamps to zero. Example: 3725 gives "1h 02m" and 125 gives "2:05".
            seconds = Mathf.Max(seconds, 0);
            if(seconds >= 3600) {
                var minutes = seconds / 60;
                return string.Format(hoursFormat, Mathf.FloorToInt(minutes / 60), minutes % 60);
            }
            return string.Format(minutesFormat, Mathf.FloorToInt(seconds / 60), seconds % 60);
        }

        public static string FormatFromTimeSpan(TimeSpan span) {
            // Example: 1 day, 2 h, 3 min and 4 s give "01 : 02 : 03 : 04"; 100 days or more print
            // three digits.
            return span.Days.ToString("00") + " : " + span.Hours.ToString("00") + " : " + span.Minutes.ToString("00") + " : " + span.Seconds.ToString("00");
        }
    }
}
