/*
 * Sends analytics events to native functions through P/Invoke. The constructor starts the native
 * session. LogEvent flattens each event's data dictionary into parallel key/value arrays, one set
 * for strings and one for numbers, before making a single native call. The four lists are scratch
 * buffers that are filled and cleared within each LogEvent call. GetUserID, SetHeartbeatPeriod and
 * TrackRevenue forward straight to their native counterparts.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Zenmetor.ZenmetorAnalytic
{
    public class AnalyticsClientCocoa : AnalyticsClientBase
    {
        /// <summary>
        /// "__Internal" makes the runtime resolve these functions within the app's own binary
        /// instead of a separate library.
        /// </summary>
        private const string DLLIMPORT_NAME = "__Internal";
        [DllImport(DLLIMPORT_NAME)]
        private static extern void ZenmetorAnalytic_startSession(
            int region,
            string accountId,
            string identityPoolId,
            string unauthRoleArn,
            string authRoleArn,
            bool enableDebugLog,
            string streamName,
            string appName,
            string environment);

        [DllImport(DLLIMPORT_NAME)]
        private static extern void ZenmetorAnalytic_trackRevenue(int val);

        /// <summary>
        /// Keys and values travel as parallel arrays with explicit counts: a key and its value
        /// share an index, and a null array goes with count 0.
        /// </summary>
        [DllImport(DLLIMPORT_NAME, CharSet = CharSet.Ansi)]
        private static extern void ZenmetorAnalytic_logEvent(
            string name,
            string st1,
            string st2,
            string st3,
            int level,
            int val,
            string[] stringKeys,
            string[] stringValues,
            uint stringPairsCount,
            string[] numKeys,
            double[] values,
            uint numPairsCount);

        [DllImport(DLLIMPORT_NAME)]
        private static extern IntPtr ZenmetorAnalytic_getUserID();

        [DllImport(DLLIMPORT_NAME)]
        private static extern void ZenmetorAnalytic_setHeartbeatPeriod(int seconds);

        /// <summary>
        /// Scratch buffers reused across calls; they hold data only during one LogEvent and are
        /// cleared after the native call.
        /// </summary>
        private readonly List<string> _stringKeys = new List<string>(10);
        private readonly List<string> _stringValues = new List<string>(10);
        private readonly List<string> _numKeys = new List<string>(10);
        private readonly List<double> _numValues = new List<double>(10);

        public AnalyticsClientCocoa(
            AWSRegion region,
            string accountId,
            string identityPoolId,
            string unauthRoleArn,
            string authRoleArn,
            string streamName,
            string appName,
            string environment,
            bool nativeVerboseLogging)
        {
            // The region enum is passed as its integer value, and the native session starts as
            // soon as the client is constructed.
            ZenmetorAnalytic_startSession((int)region, accountId, identityPoolId, unauthRoleArn, authRoleArn, nativeVerboseLogging, streamName, appName, environment);
        }

        public override void LogEvent(
            string name,
            string st1,
            string st2,
            string st3,
            int level,
            int val,
            Dictionary<string, System.Object> data)
        {
            if (data != null)
            {
                foreach (KeyValuePair<string, System.Object> entry in data)
                {
                    // A null value is dropped, so its key is not sent at all.
                    if (entry.Value == null)
                    {
                        continue;
                    }

                    Type tp = entry.Value.GetType();

                    // Numeric primitives go as doubles; bool and char, though primitive, and
                    // non-primitive types such as string or decimal go as their ToString text.
                    // Example: {hc=50, mid="m1", vip=true} gives numeric pair hc=50.0 and string
                    // pairs mid="m1", vip="True".
                    if (tp.IsPrimitive && tp != typeof(Boolean) && tp != typeof(Char))
                    {
                        _numKeys.Add(entry.Key);
                        _numValues.Add(Convert.ToDouble(entry.Value));
                    }
                    else
                    {
                        _stringKeys.Add(entry.Key);
                        _stringValues.Add(entry.Value.ToString());
                    }
                }

                // Empty lists go as null arrays with count 0, so a non-null but empty dictionary
                // is sent the same way as null data.
                ZenmetorAnalytic_logEvent(
                name,
                st1,
                st2,
                st3,
                level,
                val,
                _stringKeys.Count > 0 ? _stringKeys.ToArray() : null,
                _stringValues.Count > 0 ? _stringValues.ToArray() : null,
                (uint)_stringValues.Count,
                _numKeys.Count > 0 ? _numKeys.ToArray() : null,
                _numValues.Count > 0 ? _numValues.ToArray() : null,
                (uint)_numValues.Count);

                // Clearing after the call keeps this event's fields out of the next one.
                _numKeys.Clear();
                _numValues.Clear();
                _stringKeys.Clear();
                _stringValues.Clear();
            }
            else
            {
                ZenmetorAnalytic_logEvent(
                name,
                st1,
                st2,
                st3,
                level,
                val,
                null,
                null,
                0,
                null,
                null,
                0);
            }
        }

        public override string GetUserID()
        {
            // Copies the native ANSI string into a managed string; a null pointer gives null.
            return Marshal.PtrToStringAnsi(ZenmetorAnalytic_getUserID());
        }

        public override void SetHeartbeatPeriod(int seconds)
        {
            ZenmetorAnalytic_setHeartbeatPeriod(seconds);
        }

        protected override void TrackRevenue(int val)
        {
            ZenmetorAnalytic_trackRevenue(val);
        }
    }
}
