/*
 * Debug commands that act on the live scene, the player's progress and the shop. Combat commands
 * read Scene.Player and Scene.Enemies and deliver a 1000000-damage HitInfo through OnDamage.
 * Progress commands complete missions and upgrade-tree nodes held under Main.Instance. The one
 * shared state is isOverheatDisabled, which ToggleOverheat flips and ApplyOverheatCheat reads to
 * add or remove OverheatDisabledModifier on each weapon in the player's inventory.
 */
using System.Linq;
using UnityEngine;

public static class Cheat
{
	/// <summary>
	/// Persists between calls, so ApplyOverheatCheat can be called alone to reapply the current
	/// state without flipping it.
	/// </summary>
	public static bool isOverheatDisabled;
	
	public static void InvulnerablePlayer()
	{
		// Flips the setting in place through the ref parameter.
		Util.Invert(ref Main.Instance.RobocopSettings.InvulnerablePlayer);
	}
	
	public static void DamagePlayer()
	{
		// Only acts when a scene exists, and then sets health to a fixed 100.
		if (Scene.Exists())
		{
			Scene.Player.health = 100f;
		}
	}
	
	public static void BreakLimb()
	{
		for (int i = 0; i < Scene.Enemies.Count; i++)
		{
			Character character = Scene.Enemies[i];
			if (character != null)
			{
				// Searches the whole child hierarchy by name; enemies without an "endo_legs" child
				// are skipped, and the limb drops with direction (0, 1, 0).
				GameObject gameObject = character.gameObject.FindChildRecursively("endo_legs");
				if (gameObject != null)
				{
					character.DropLimb(gameObject, new Vector3(0f, 1f, 0f), 1f);
				}
			}
		}
	}
	
	public static void KillEnemies()
	{
		foreach (Character character in Scene.Enemies)
		{
			// Casting Random.Range(0, 4) gives a damage type from 0 to 3, since the int overload
			// excludes the upper bound; the force is a random circle direction scaled by 20 to
			// 800.
			character.OnDamage(new HitInfo(1000000f, (DamageInfo.Type)UnityEngine.Random.Range(0, 4), WeaponData.AmmoType.Jacketed, Scene.Player, Util.Range(20f, 800f) * Util.RandomInCircle(), 0f, 0f, 100f, 1f, character.Center(), null, 80f, 10f, Scene.Player == null ? null : Scene.Player.inventory.weapon));
		}
	}
	
	public static void KillPlayer()
	{
		// The attacker is Scene.Enemies[0], so at least one enemy must be present.
		Scene.Player.OnDamage(new HitInfo(1000000f, (DamageInfo.Type)UnityEngine.Random.Range(0, 4), WeaponData.AmmoType.Jacketed, Scene.Enemies[0], Util.Range(20f, 800f) * Util.RandomInCircle(), 0f, 0f, 100f, 1f, Scene.Player.Center(), null, 80f, 10f, Scene.Player == null ? null : Scene.Player.inventory.weapon));
	}
	
	public static void KillSquad()
	{
		foreach (Character character in Scene.CharsAll)
		{
			// Only GenericFighter instances among all characters are hit, at the player's center,
			// with the first enemy as attacker.
			if (character is GenericFighter)
			{
				character.OnDamage(new HitInfo(1000000f, (DamageInfo.Type)UnityEngine.Random.Range(0, 4), WeaponData.AmmoType.Jacketed, Scene.Enemies[0], Util.Range(20f, 800f) * Util.RandomInCircle(), 0f, 0f, 100f, 1f, Scene.Player.Center(), null, 80f, 10f, Scene.Player == null ? null : Scene.Player.inventory.weapon));
			}
		}
	}
	
	public static void LaunchWave()
	{
		for (int i = 0; i < 3; i++)
		{
			// Three spawns, each a random id among enemies without the "hostage" mod, placed under
			// the object found or created at "/CheatsWave".
			Scene.Hive.Spawn(Main.Instance.Data.enemies.Values.Where(e => !e.HasMod("hostage")).Select(e => e.id).RandomFrom(), Util.FindOrCreate("/CheatsWave"), null, null);
		}
	}
	
	public static void SpawnEnemy()
	{
		CheatsPopup.Open().OpenEnemies(0);
	}
	
	public static void LoadLevel()
	{
		CheatsPopup.Open().OpenMissions(0);
	}
	
	public static void Resupply()
	{
		ResupplyAmmo.ResupplyAll(Scene.Player.inventory, 1f);
	}
	
	public static void CompleteMission()
	{
		// Only acts in the tutorial, where it re-enables both cover buttons and touch zones and
		// clears the center tip.
		if (Tutorial.IsRunning())
		{
			Main.Instance.Nui.hud.isChangeCoverLeftButtonVisible = true;
			Main.Instance.Nui.hud.isChangeCoverRightButtonVisible = true;
			Main.Instance.Nui.hud.hudTouch.isLeftZoneEnabled = true;
			Main.Instance.Nui.hud.hudTouch.isRightZoneEnabled = true;
			Main.Instance.Nui.hud.ShowCenterTip(string.Empty);
		}
	}
	
	public static void FailMission()
	{
	}
	
	public static void CompleteTask()
	{
	}
	
	public static void ToggleOverheat()
	{
		// Flipped first so ApplyOverheatCheat sees the new value.
		isOverheatDisabled = !isOverheatDisabled;
		ApplyOverheatCheat();
	}
	
	public static void ApplyOverheatCheat()
	{
		var inv = Scene.Player.inventory;
		if (isOverheatDisabled)
		{
			inv.weapons.ForEach((weapon) =>
			{
				// GetOrAdd keeps repeated applies from stacking modifiers.
				weapon.gameObject.GetOrAddComponent<OverheatDisabledModifier>();
			});
		}
		else
		{
			inv.weapons.ForEach((weapon) =>
			{
				weapon.gameObject.SafeDestroyComponent<OverheatDisabledModifier>(true);
			});
		}
	}
	
	public static void ShowLog()
	{
	}
	
	public static void UnlockStory()
	{
		// Except drops story missions already completed; ToList snapshots the rest before any
		// Complete call runs.
		Main.Instance.Data.missions.Values.Where(m => m.IsStory()).Except(Main.Instance.PlayerInfo.missions.CompletedOf("Story")).ToList().ForEach(delegate (MissionData mission)
		{
			mission.Complete();
		});
		// The Story count is set to 25 rather than counted.
		Main.Instance.PlayerInfo.statistics.globalStatistics.missionsCompletedByClass["Story"] = 25;
	}
	
	public static void UnlockStorySingle()
	{
		MissionData missionData = Main.Instance.PlayerInfo.missions.nextStory;
		if (missionData != null)
		{
			missionData.Complete();
			GlobalStatistics globalStatistics = Main.Instance.PlayerInfo.statistics.globalStatistics;
			globalStatistics.missionsCompleted++;
			// Increments the Story count, or creates it at 1 when absent.
			if (globalStatistics.missionsCompletedByClass.ContainsKey("Story"))
			{
				globalStatistics.missionsCompletedByClass["Story"]++;
			}
			else
			{
				globalStatistics.missionsCompletedByClass.Add("Story", 1);
			}
		}
	}
	
	public static void UnlockEventSingle()
	{
		// Uses the mission class of the first event mission in the data; First throws if there is
		// none.
		MissionData missionData = Main.Instance.PlayerInfo.missions.NextOf(Main.Instance.Data.missions.First((m) => m.Value.IsEvent()).Value.missionClass);
		if (missionData != null)
		{
			missionData.Complete();
			Main.Instance.PlayerInfo.statistics.globalStatistics.missionsCompleted++;
		}
	}
	
	public static void GetAndUpgradeAllWeaponsAndCostumes()
	{
		foreach (StoreConfigItem current in Main.Instance.ShopData.storeConfig.AllItemsList)
		{
			CommonShopItem commonShopItem = current as CommonShopItem;
			// Only weapons and costumes that CanBeBought are granted.
			if (commonShopItem != null && (commonShopItem is WeaponShopItem || commonShopItem is CostumeShopItem) && commonShopItem.CanBeBought())
			{
				string treeId = commonShopItem.GetUpgradeTreeId();
				string treeEntity = commonShopItem.GetUpgradeTreeEntity();
				commonShopItem.Give(true, 0);
				if (commonShopItem.CanBeUpgraded())
				{
					foreach (UpgradeTreeData.NodeData nodeData in Main.Instance.Data.upgradeTrees[treeId].GetAllNodes())
					{
						// Completed nodes are skipped, so each node is completed once and marked
						// completePlayed.
						if (!nodeData.IsCompleted(treeEntity))
						{
							nodeData.CompleteUpgrade(treeEntity, true);
							Main.Instance.PlayerInfo.upgrades.GetUpgrade(commonShopItem.id, nodeData).completePlayed = true;
						}
					}
				}
			}
		}
	}
	
	public static void UpgradeSuitMax()
	{
		// Completes every node of the "stats" tree for entity "player", with no check for nodes
		// already completed.
		foreach (UpgradeTreeData.NodeData nodeData in Main.Instance.Data.upgradeTrees["stats"].GetAllNodes())
		{
			nodeData.CompleteUpgrade("player", true);
			Main.Instance.PlayerInfo.upgrades.GetUpgrade("player", nodeData).completePlayed = true;
		}
	}
	
	public static void SwitchToNextWeapon(bool forward)
	{
		Scene.Player.SwitchToNextWeaponInInventory(forward);
	}
	
	public static void ToggleGodMode()
	{
		Scene.Player.godMode = !Scene.Player.godMode;
	}
}
