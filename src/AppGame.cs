/*
 * Tracks the current mission session: which mission was started, at what difficulty and start
 * time, how it ended, and what it rewarded. TryGoToGameLevel and TryGoToGameLevelForPVE check and
 * spend the cost and save. They then build an action that opens the event screen or calls
 * GoToGameLevel, and run it after any unseen cutscenes, or at once. GoToGameLevel resets the
 * per-mission flags, records the mission, pauses downloads, raises onMissionStarted and loads the
 * scene. GoToHome reverses this. Init must subscribe OnMissionFinished, which fills
 * lastMissionReward and lastMissionResult.
 */
using UnityEngine;

/// <summary>
/// Containing information about the Game status.
/// If we are playing a mission, etc.
/// </summary>
public class AppGame
{
	/// <summary>
	/// Set by each GoToGameLevel overload and never cleared in this class, so it stays true once
	/// any mission has started.
	/// </summary>
	public bool playerWasInGame;
	/// <summary>
	/// Reset to false by each GoToGameLevel overload, so other code can track these
	/// once-per-mission steps afresh for every mission.
	/// </summary>
	public bool missionFailPopupWasShown;
	public bool missionEndCVAChecked;
	public bool missionStartCVAShown;
	public bool playHavenMissionEnd;
	
	public AppGame()
	{
		isGameScene = false;
		lastDifficulty = Mission.Difficulty.Normal;
		countMissionsPLayed = 0;
	}

	public MissionData lastMission { get; private set; }
	public MissionDataAndEventInfo currentMission { get; private set; }
	public Mission.Difficulty lastDifficulty { get; private set; }
	public MissionReward lastMissionReward { get; set; }
	public Mission.ExitReason lastMissionResult { get; private set; }
	public System.DateTime lastMissionStartTime { get; private set; }
	
	/// <summary>
	/// Blocks a second tap. It is set once the cost is paid and cleared only inside the deferred
	/// action, so if that action never runs, both Try methods stay blocked and UI touch stays off.
	/// </summary>
	private bool _runningGameLevel = false;

	public bool isGameScene { get; set; } //this is true if we are in a logical app mission

	public int countMissionsPLayed { get; private set; }

	/// <summary>
	/// Without this subscription, OnMissionFinished never runs and lastMissionReward and
	/// lastMissionResult keep stale values.
	/// </summary>
	public void Init(Events events)
	{
		events.onMissionFinished += OnMissionFinished;
	}

	/// <summary>
	/// Checks if we have enough energy for the mission and continues to
	/// either show the mission or a mission cutscene.
	/// </summary>
	/// <param name="mission">Linked mission's data</param>
	/// <param name="difficulty">Mission difficulty</param>
	public void TryGoToGameLevel(MissionData mission, Mission.Difficulty difficulty)
	{
		// Avoid doubletouch on start mission.
		if (_runningGameLevel)
		{
			return;
		}

		// Example: with energy 5 and a mission cost of 6, the popup opens and nothing is spent;
		// with energy 6, play proceeds and leaves 0.
		if (Main.Instance.PlayerInfo.stats.energy < mission.energy)
		{
			NotEnoughEnergyPopup.Open();
		}
		else
		{
			_runningGameLevel = true;

			Main.Instance.Nui.uiCamera.useTouch = false;
			Main.Instance.PlayerInfo.stats.energy -= mission.energy;

			if (mission.energy > 0)
			{
				Main.Instance.TryShowEnergyCVA = true;
			}

			// Saved before any cutscene plays, so the cost stays paid even if the mission is never
			// reached.
			Main.Instance.PlayerInfo.Save();

			System.Action action = delegate()
			{
				if (mission.IsEvent())
				{
					Main.Instance.Nui.OpenEventScreen(mission, true);
				}
				else
				{
					Main.Instance.AppGame.GoToGameLevel(mission, true, difficulty);
				}

				_runningGameLevel = false;
				Main.Instance.Nui.uiCamera.useTouch = true;
			};

			// Cutscenes already in the shown list are dropped: preBookend "a,b" with "a" shown
			// passes only "b". The screen is opened even if every entry was filtered out, and it
			// is handed action.
			if (!string.IsNullOrEmpty(mission.preBookend))
			{
				System.Collections.Generic.List<string> cutscenes = new System.Collections.Generic.List<string>();

				foreach (string cutscene in Util.Split(mission.preBookend, ","))
				{
					if (!Main.Instance.PlayerInfo.missions.GetCutscenesShown().Contains(cutscene))
					{
						cutscenes.Add(cutscene);
					}
				}

				Main.Instance.Nui.OpenCutsceneScreen(cutscenes, action);
			}
			else
			{
				action();
			}
		}
	}

	public void TryGoToGameLevelForPVE(MissionData mission, Mission.Difficulty difficulty)
	{
		// Avoid doubletouch on start mission.
		if (_runningGameLevel)
		{
			return;
		}

		// The cost is a float read from the fury_per_pve setting, and unlike the energy path no
		// CVA flag is set.
		float furyCostPerGame = Main.Instance.Settings.GetFloat("fury_per_pve").Value;
		
		if (Main.Instance.PlayerInfo.stats.furyEnergy < furyCostPerGame)
		{
			NotEnoughFuryEnergyPopup.Open();
		}
		else
		{
			_runningGameLevel = true;

			Main.Instance.Nui.uiCamera.useTouch = false;
			Main.Instance.PlayerInfo.stats.furyEnergy -= furyCostPerGame;

			Main.Instance.PlayerInfo.Save();

			System.Action action = delegate()
			{
				if (mission.IsEvent())
				{
					Main.Instance.Nui.OpenEventScreen(mission, true);
				}
				else
				{
					Main.Instance.AppGame.GoToGameLevel(mission, true, difficulty);
				}
				
				_runningGameLevel = false;
				Main.Instance.Nui.uiCamera.useTouch = true;
			};

			// The whole preBookend string is also checked as one entry, so a single already-shown
			// cutscene such as "a" runs action at once instead of opening the screen with an empty
			// list.
			if (mission.preBookend != null
			    && mission.preBookend != string.Empty
			    && !Main.Instance.PlayerInfo.missions.GetCutscenesShown().Contains(mission.preBookend))
			{
				System.Collections.Generic.List<string> cutscenes = new System.Collections.Generic.List<string>();
				
				foreach (string cutscene in Util.Split(mission.preBookend, ","))
				{
					if (!Main.Instance.PlayerInfo.missions.GetCutscenesShown().Contains(cutscene))
					{
						cutscenes.Add(cutscene);
					}
				}
				
				Main.Instance.Nui.OpenCutsceneScreen(cutscenes, action);
			}
			else
			{
				action();
			}
		}
	}

    /// <summary>
    /// Switch to the GameLevel scene.
    /// </summary>
    public void GoToGameLevel(MissionData mission)
    {
        GoToGameLevel(mission, true, Mission.Difficulty.Normal);
    }
    /// <summary>
    /// Switch to the GameLevel scene with selected difficulty
    /// </summary>
    public void GoToGameLevel(MissionData mission, bool withFade, Mission.Difficulty difficulty)
    {
		// The flags are reset before SetCurrentMission. The mission count rises before the start
		// event, HUD and scene load.
		isGameScene = true;
		playerWasInGame = true;
		playHavenMissionEnd = true;
		missionFailPopupWasShown = false;
		missionEndCVAChecked = false;
		missionStartCVAShown = false;
        SetCurrentMission(mission, difficulty);
		countMissionsPLayed++;
		CacheManager.Instance.PauseDownload();
		// The event receives MissionManager's current data, not the mission argument.
		Main.Instance.Events.onMissionStarted(MissionManager.Instance.CurrentMissionData);

		Main.Instance.Nui.OpenHudScreen();
		Main.Instance.LoadScene(mission.scene_name);
    }
	
	public void GoToGameLevel(MissionDataAndEventInfo mission)
	{
		GoToGameLevel(mission, true, Mission.Difficulty.Normal);
	}
	
	public void GoToGameLevel(MissionDataAndEventInfo mission, bool withFade, Mission.Difficulty difficulty)
	{
		// Stores the mission in currentMission rather than lastMission. It loads no scene, opens
		// no HUD and leaves playHavenMissionEnd unchanged.
		isGameScene = true;
		playerWasInGame = true;
		missionFailPopupWasShown = false;
		missionEndCVAChecked = false;
		missionStartCVAShown = false;
		SetCurrentMission(mission, difficulty);
		countMissionsPLayed++;
	}

    /// <summary>
    /// Switch back from the GameLevel to Home scene
    /// </summary>
    public void GoToHome()
    {
        GoToHome(true);
    }
    /// <summary>
    /// Switch back from the GameLevel to Home scene with fade setting
    /// </summary>
    public void GoToHome(bool withFade)
    {
		isGameScene = false;
		Main.Instance.Nui.CloseHudScreen();
		Main.Instance.PlayerInfo.Save();
		Main.Instance.LoadScene(Bootup_Root.StartScene);
    }

    public void SetCurrentMission(MissionDataAndEventInfo mission, Mission.Difficulty difficulty)
    {
        currentMission = mission;
        lastDifficulty = difficulty;
        lastMissionReward = null;
        // DateTime.MinValue marks an unknown start time, so readers must check for it before
        // computing durations.
        lastMissionStartTime = (Util.IsServerTimeAvailable() == false) ? System.DateTime.MinValue : Util.ReliableUtcNow;
    }

    public void SetCurrentMission(MissionData mission, Mission.Difficulty difficulty)
    {
        lastMission = mission;
        lastDifficulty = difficulty;
        lastMissionReward = null;
        lastMissionStartTime = (Util.IsServerTimeAvailable() == false) ? System.DateTime.MinValue : Util.ReliableUtcNow;
    }

    #region MissionFinishedCutscenes
	
	/// <summary>
	/// The reward is built from lastMission and lastDifficulty stored by SetCurrentMission, not
	/// from the arguments. Reasons that are neither success nor failure clear it.
	/// </summary>
	public void OnMissionFinished(Mission.ExitReason reason, MissionData mission, Mission.Difficulty difficulty)
	{
        if (Mission.IsSuccess(reason) || Mission.IsFailure(reason))
        {
            lastMissionReward = new MissionReward(reason, lastMission, lastDifficulty);
        }
        else
        {
            lastMissionReward = null;
        }

        lastMissionResult = reason;
	}
    #endregion
}
