using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenmetor.ZenmetorAnalytic
{
    /// <summary>
    /// Client used inside the Unity editor. It logs each event with its fields instead of sending it.
    /// </summary>
    public class AnalyticsClientEditor : AnalyticsClientBase
    {
        public override void LogEvent(string name, string st1, string st2, string st3, int level, int val, Dictionary<string, System.Object> data)
        {
            string fields = data == null ? string.Empty : string.Join(", ", data.Select(pair => pair.Key + "=" + pair.Value).ToArray());
            Debug.Log(string.Format("Analytics: {0} {1} {2} {3} level={4} val={5} [{6}]", name, st1, st2, st3, level, val, fields));
        }
    }
}
