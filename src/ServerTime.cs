using System;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// UTC time from the time server named in Config/HdConfig.xml, which answers an ISO 8601 time. The
/// time runs on from the answer with the real time clock; until an answer arrives it is
/// DateTime.MinValue.
/// </summary>
public class ServerTime
{
    private static Task<string> sRequest;
    private static DateTime sServerTime = DateTime.MinValue;
    private static float sReceivedAt;

    public static void Init(bool enabled)
    {
        sServerTime = DateTime.MinValue;
        sRequest = null;
        if (enabled && !string.IsNullOrEmpty(HdConfigData.TimeServerUrl))
        {
            sRequest = new HttpClient().GetStringAsync(HdConfigData.TimeServerUrl);
        }
    }

    public static DateTime GetCurrentUTCTime()
    {
        if (sRequest != null && sRequest.IsCompleted)
        {
            if (sRequest.IsCompletedSuccessfully)
            {
                sServerTime = DateTime.Parse(sRequest.Result.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
                sReceivedAt = Time.realtimeSinceStartup;
            }
            sRequest = null;
        }

        return sServerTime == DateTime.MinValue ? sServerTime : sServerTime.AddSeconds(Time.realtimeSinceStartup - sReceivedAt);
    }
}
