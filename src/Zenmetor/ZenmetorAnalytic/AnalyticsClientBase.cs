/*
 * Builds the standard game analytics events (purchases, tutorial steps, mission outcomes, currency
 * spent and currency earned) into one shared key/value dictionary and hands each one to the
 * overridable seven-argument LogEvent. Each standard method first checks its required arguments.
 * Then, under _lock, it copies any caller data into _data, writes its fixed keys over it, calls
 * LogEvent and clears _data so the next event starts empty. The base LogEvent, TrackRevenue and
 * SetHeartbeatPeriod do nothing and GetUserID returns an empty string, so a subclass decides where
 * events go.
 */
using System;
using System.Collections.Generic;

namespace Zenmetor.ZenmetorAnalytic
{
    public class AnalyticsClientBase : IZenmetorAnalytic
    {
        // Locking for thread safety in the _data member
        private readonly Object _lock = new Object();

        /// <summary>
        /// Scratch dictionary reused by every standard event; it is filled and emptied inside one
        /// lock block, so LogEvent overrides see it filled only during their call, and a reference
        /// kept past that call will find it cleared.
        /// </summary>
        private readonly Dictionary<string, System.Object> _data = new Dictionary<string, System.Object>(9);

        public void LogEvent(string name, string st1, string st2, string st3, int level, int val)
        {
            // Forwards with null data, so overrides receive only the six fixed arguments and no
            // extra fields.
            LogEvent(name, st1, st2, st3, level, val, null);
        }

        /// <summary>
        /// Sink for every event: the standard events put a category such as "ECO" or "PROG" in st1,
        /// an event label in st2 and an amount in val; the base does nothing with them.
        /// </summary>
        public virtual void LogEvent(string name,
                                     string st1,
                                     string st2,
                                     string st3,
                                     int level,
                                     int val,
                                     Dictionary<string, System.Object> data)
        {
        }

        public virtual string GetUserID()
        {
            // Returns an empty string, not null, when no subclass supplies an ID.
            return String.Empty;
        }

        public virtual void SetHeartbeatPeriod(int seconds)
        {
        }

        #region Standard Events
        public void LogIAP(int PriceInUSCents,
                         string productId,
                         string missionId,
                         string missionType,
                         string tier,
                         int HCBalance,
                         int SCBalance,
                         int secondsInGame,
                         Dictionary<string, System.Object> userData)
        {
            // A null required string throws before the lock is taken, so _data is left untouched.
            if (productId == null || missionId == null || missionType == null)
            {
                throw new ArgumentNullException();
            }

            lock (_lock)
            {
                // Avoid a copy if there is no custom user data
                if (userData != null)
                {
                    foreach (KeyValuePair<string, System.Object> entry in userData)
                        _data.Add(entry.Key, entry.Value);
                }

                // The fixed keys are set with the indexer after the caller's entries were added,
                // so a caller key such as "hc" is replaced by the balance argument rather than
                // causing an error.
                _data["hc"] = HCBalance;
                _data["sc"] = SCBalance;
                _data["mid"] = missionId;
                _data["mt"] = missionType;
                _data["iap_pack"] = productId;

                // Zero means no time in game is reported: secondsInGame 0 sends no "tig" key,
                // while 1 sends tig=1.
                if (secondsInGame != 0)
                {
                    _data["tig"] = secondsInGame;
                }

                if (tier != null)
                {
                    _data["tier"] = tier;
                }

                // The price in US cents goes out as val and the product as "iap_pack", with name
                // and st3 null; TrackRevenue then gets the same cents, so a 499-cent purchase is
                // logged with val 499 and reported as revenue 499.
                LogEvent(null, "IAP", "IAP_SUCCESS", null, 0, PriceInUSCents, _data);
                TrackRevenue(PriceInUSCents);

                // Emptying the scratch dictionary before leaving the lock keeps this event's keys
                // out of the next event.
                _data.Clear();
            }
        }

        public void LogTutorialStepComplete(string stepName,
                                    int stepNumber,
                                    int secondsInGame,
                                    Dictionary<string, System.Object> userData)
        {
            if (stepName == null)
            {
                throw new ArgumentNullException("stepName");
            }

            lock (_lock)
            {
                // Avoid a copy if there is no custom user data
                if (userData != null)
                {
                    foreach (KeyValuePair<string, System.Object> entry in userData)
                        _data.Add(entry.Key, entry.Value);
                }

                // Step number zero-padded to three digits then joined to the name: step 7 named
                // "Intro" gives "007_Intro", while step 1234 keeps all four digits as
                // "1234_Intro".
                _data["tid"] = stepNumber.ToString("D3") + "_" + stepName;


                if (secondsInGame != 0)
                {
                    _data["tig"] = secondsInGame;
                }

                // Unlike the other events, the step name goes out as name and the step number as
                // level, with val 0.
                LogEvent(stepName, "PROG", "TUTORIAL_STEP_COMPLETED", null, stepNumber, 0, _data);

                _data.Clear();
            }
        }

        public void LogMissionResolution(MissionResolution resolution,
                                            string failureReason,
                                            string missionId,
                                            string missionType,
                                            string tier,
                                            int HCBalance,
                                            int SCBalance,
                                            int secondsInGame,
                                            Dictionary<string, System.Object> userData)
        {
            if (missionId == null || missionType == null)
            {
                throw new ArgumentNullException();
            }

            // A reason is demanded only for MISSION_FAILED; other resolutions may pass null, which
            // then reaches LogEvent as st3.
            if (resolution == MissionResolution.MISSION_FAILED && failureReason == null)
            {
                throw new ArgumentNullException("failureReason");
            }

            lock (_lock)
            {
                // Avoid a copy if there is no custom user data
                if (userData != null)
                {
                    foreach (KeyValuePair<string, System.Object> entry in userData)
                        _data.Add(entry.Key, entry.Value);
                }

                _data["hc"] = HCBalance;
                _data["sc"] = SCBalance;
                _data["mid"] = missionId;
                _data["mt"] = missionType;

                if (secondsInGame != 0)
                {
                    _data["tig"] = secondsInGame;
                }

                if (tier != null)
                {
                    _data["tier"] = tier;
                }

                // The "F" format yields the enum member's name, so a failed mission is sent with
                // st2 "MISSION_FAILED" and the reason in st3.
                LogEvent(null, "PROG", resolution.ToString("F"), failureReason, 0, 0, _data);

                _data.Clear();
            }
        }

        public void LogCurrencySink(int cost,
                                    CurrencySinkType currency,
                                    string thirdCurrencyName,
                                    string item,
                                    string itemCategory,
                                    string missionId,
                                    string missionType,
                                    string tier,
                                    int HCBalance,
                                    int SCBalance,
                                    int secondsInGame,
                                    Dictionary<string, System.Object> userData)
        {
            if (item == null || itemCategory == null || missionId == null || missionType == null)
            {
                throw new ArgumentNullException();
            }

            // A third-currency sink needs its currency name; for other sink types the name is
            // optional and is still sent as "cur" when given.
            if (currency == CurrencySinkType.TC_SINK && thirdCurrencyName == null)
            {
                throw new ArgumentNullException("thirdCurrencyName");
            }

            lock (_lock)
            {
                // Avoid a copy if there is no custom user data
                if (userData != null)
                {
                    foreach (KeyValuePair<string, System.Object> entry in userData)
                        _data.Add(entry.Key, entry.Value);
                }

                _data["hc"] = HCBalance;
                _data["sc"] = SCBalance;
                _data["mid"] = missionId;
                _data["mt"] = missionType;
                _data["item"] = item;
                _data["item_category"] = itemCategory;

                if (secondsInGame != 0)
                {
                    _data["tig"] = secondsInGame;
                }

                if (thirdCurrencyName != null)
                {
                    _data["cur"] = thirdCurrencyName;
                }

                if (tier != null)
                {
                    _data["tier"] = tier;
                }

                // The cost goes out as val, with st1 "ECO" and the sink type's name as st2.
                LogEvent(null, "ECO", currency.ToString("F"), null, 0, cost, _data);

                _data.Clear();
            }
        }

        public void LogCurrencySource(int cost,
                                        CurrencySourceType currency,
                                        string thirdCurrencyName,
                                        string source,
                                        string sourceType,
                                        string missionId,
                                        string missionType,
                                        string tier,
                                        int HCBalance,
                                        int SCBalance,
                                        int secondsInGame,
                                        Dictionary<string, System.Object> userData)
        {
            if (source == null || sourceType == null || missionId == null || missionType == null)
            {
                throw new ArgumentNullException();
            }

            // Same rule as for sinks: the third-currency source type needs its currency name.
            if (currency == CurrencySourceType.TC_SOURCE && thirdCurrencyName == null)
            {
                throw new ArgumentNullException("thirdCurrencyName");
            }

            lock (_lock)
            {
                // Avoid a copy if there is no custom user data
                if (userData != null)
                {
                    foreach (KeyValuePair<string, System.Object> entry in userData)
                        _data.Add(entry.Key, entry.Value);
                }

                _data["hc"] = HCBalance;
                _data["sc"] = SCBalance;
                _data["mid"] = missionId;
                _data["mt"] = missionType;
                _data["source"] = source;
                _data["source_type"] = sourceType;

                if (secondsInGame != 0)
                {
                    _data["tig"] = secondsInGame;
                }

                if (thirdCurrencyName != null)
                {
                    _data["cur"] = thirdCurrencyName;
                }

                if (tier != null)
                {
                    _data["tier"] = tier;
                }

                // Same event shape as a sink; only the enum name in st2 and the
                // "source"/"source_type" keys tell the two apart.
                LogEvent(null, "ECO", currency.ToString("F"), null, 0, cost, _data);

                _data.Clear();
            }
        }
        #endregion

        /// <summary>
        /// LogIAP calls this after logging the purchase event, still under _lock; the base ignores
        /// the value.
        /// </summary>
        virtual protected void TrackRevenue(int val)
        {
        }
    }
}
