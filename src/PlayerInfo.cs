/*
 * Keeps the player's progress as one XML document. Load reads the stored bytes or, when none
 * exist, starts a fresh record stamped with the current UTC time. SaveImmediate serializes the
 * whole object back under the same name, while Save only raises IsDirty. The two static helpers
 * read the instance held by Main and return zero when Main does not exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// The player's progress, kept through StorageManager as XML. Save asks for a write at the end of the
/// frame; SaveImmediate writes now.
/// </summary>
public class PlayerInfo
{
    public const string SaveName = "player.sav";

    public StatsSave.Controller stats = new StatsSave.Controller();
    public PlayerMissions missions = new PlayerMissions();
    public PlayerStatistics statistics = new PlayerStatistics();
    public PlayerWeapons weapons = new PlayerWeapons();
    public PlayerUpgrades upgrades = new PlayerUpgrades();
    public List<string> costumes = new List<string>();
    public long firstLaunchTicks;

    /// <summary>
    /// XmlIgnore keeps the flag out of the saved XML, so a freshly loaded record starts with
    /// IsDirty false.
    /// </summary>
    [XmlIgnore]
    public bool IsDirty { get; private set; }

    public static PlayerInfo Load()
    {
        byte[] data = StorageManager.Load(SaveName);
        if (data == null)
        {
            PlayerInfo info = new PlayerInfo();
            info.firstLaunchTicks = DateTime.UtcNow.Ticks;
            return info;
        }
        return (PlayerInfo)new XmlSerializer(typeof(PlayerInfo)).Deserialize(new MemoryStream(data));
    }

    public void Save()
    {
        IsDirty = true;
    }

    public void SaveImmediate()
    {
        MemoryStream data = new MemoryStream();
        new XmlSerializer(typeof(PlayerInfo)).Serialize(data, this);
        StorageManager.Save(SaveName, data.ToArray());
        IsDirty = false;
    }

    public static int GetMinutesSinceFirstLaunchTime()
    {
        // The cast truncates to whole minutes: a first launch 90 seconds ago gives 1.
        return Main.Exists ? (int)(DateTime.UtcNow - new DateTime(Main.Instance.PlayerInfo.firstLaunchTicks, DateTimeKind.Utc)).TotalMinutes : 0;
    }

    public static int GetStoryMissionsCompletedCount()
    {
        int count = 0;
        if (Main.Exists)
        {
            foreach (string id in Main.Instance.PlayerInfo.missions.completed)
            {
                MissionData mission;
                // Completed ids with no mission in the game data are skipped rather than counted.
                if (Main.Instance.Data.missions.TryGetValue(id, out mission) && mission.IsStory())
                {
                    ++count;
                }
            }
        }
        return count;
    }
}
