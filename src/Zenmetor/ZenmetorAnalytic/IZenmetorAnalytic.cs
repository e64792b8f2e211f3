/*
 * Declares an analytics client: a raw LogEvent taking an event name, three subtype strings, a
 * level and a value, with or without a dictionary of extra data, plus typed calls for purchases,
 * tutorial steps, mission outcomes and currency spent or earned. The mission and currency calls
 * take their outcome or currency as MissionResolution, CurrencySinkType or CurrencySourceType.
 * Most typed calls also carry the player's hard and soft currency balances, and all carry seconds
 * in game and a user data dictionary.
 */
using System;
using System.Collections.Generic;

namespace Zenmetor.ZenmetorAnalytic
{
    /// <summary>
    /// An analytics client: raw events, and the standard events shaped from the game's values.
    /// </summary>
    public interface IZenmetorAnalytic
    {
        void LogEvent(string name, string st1, string st2, string st3, int level, int val);

        void LogEvent(string name, string st1, string st2, string st3, int level, int val, Dictionary<string, Object> data);

        string GetUserID();

        void SetHeartbeatPeriod(int seconds);

        void LogIAP(int PriceInUSCents, string productId, string missionId, string missionType, string tier,
                    int HCBalance, int SCBalance, int secondsInGame, Dictionary<string, Object> userData);

        void LogTutorialStepComplete(string stepName, int stepNumber, int secondsInGame, Dictionary<string, Object> userData);

        void LogMissionResolution(MissionResolution resolution, string failureReason, string missionId, string missionType,
                                  string tier, int HCBalance, int SCBalance, int secondsInGame, Dictionary<string, Object> userData);

        /// <summary>
        /// thirdCurrencyName goes with TC_SINK, the named third currency; the hard and soft
        /// currencies carry no name of their own.
        /// </summary>
        void LogCurrencySink(int cost, CurrencySinkType currency, string thirdCurrencyName, string item, string itemCategory,
                             string missionId, string missionType, string tier, int HCBalance, int SCBalance,
                             int secondsInGame, Dictionary<string, Object> userData);

        void LogCurrencySource(int cost, CurrencySourceType currency, string thirdCurrencyName, string source, string sourceType,
                               string missionId, string missionType, string tier, int HCBalance, int SCBalance,
                               int secondsInGame, Dictionary<string, Object> userData);
    }
}
