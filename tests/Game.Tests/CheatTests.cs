/*
 * Runs the cheat commands against a booted game and a small test scene. It checks their effects on
 * the player, the enemy pool, the HUD and the saved progress. The constructor boots the game
 * before each test, and StartScene adds the scene and runs one frame before returning
 * Scene.Player. Several effects only appear a frame later, such as a killed character being
 * deactivated. For that reason the tests step a frame between a cheat and the check that depends
 * on it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CheatTests : EngineTest
{
    readonly Main mMain;

    public CheatTests()
    {
        mMain = StartGame();
    }

    Character StartScene()
    {
        Object.Instantiate(Resources.Load("TestData/CheatScene"));
        // The scene gets one character material, named as the test data expects.
        Scene.inst.characterMaterials = new[] { new Material(Shader.Find("Hd/Character")) { name = "EnemyEndoLow" } };
        Player.Frame();
        return Scene.Player;
    }

    [Fact]
    public void PlayerCheatsActOnTheScenesPlayer()
    {
        Character player = StartScene();
        // An enemy is spawned before the player cheats, so the last checks can show that killing
        // the player leaves it alive.
        Character soldier = Scene.Hive.Spawn("soldier", Util.FindOrCreate("/Wave"), null, null);

        Cheat.InvulnerablePlayer();
        Cheat.KillPlayer();
        // Invulnerability keeps the player's health at 100 against KillPlayer.
        Assert.Equal(100f, player.health);
        Cheat.InvulnerablePlayer();
        player.health = 40f;
        Cheat.DamagePlayer();
        Assert.Equal(100f, player.health);
        Cheat.ToggleGodMode();
        Cheat.KillPlayer();
        Assert.Equal(100f, player.health);
        // Each protection is toggled twice, so the player ends unprotected, as the final
        // KillPlayer reaching 0 health shows.
        Cheat.ToggleGodMode();

        Cheat.Resupply();
        // Resupply refills the two weapons to 30 and 8 rounds.
        Assert.Equal(new[] { 30, 8 }, player.inventory.weapons.Select(w => w.ammo));

        Cheat.ToggleOverheat();
        Cheat.ApplyOverheatCheat();
        // Applying the overheat cheat adds exactly one modifier per weapon, and toggling it off
        // removes each one.
        Assert.All(player.inventory.weapons, w => Assert.Single(w.GetComponents<OverheatDisabledModifier>()));
        Cheat.ToggleOverheat();
        Assert.All(player.inventory.weapons, w => Assert.Null(w.GetComponent<OverheatDisabledModifier>()));

        Cheat.SwitchToNextWeapon(true);
        Assert.Equal("shotgun_mk1", player.inventory.weapon.weaponId);
        // Switching weapon also stores the new weapon as equipped in the player info, and the
        // rifle's object is deactivated.
        Assert.Equal("shotgun_mk1", mMain.PlayerInfo.weapons.equipped);
        Assert.False(player.inventory.weapons[0].gameObject.activeSelf);
        Cheat.SwitchToNextWeapon(false);
        Assert.Equal("rifle_mk1", player.inventory.weapon.weaponId);

        Cheat.KillPlayer();
        Assert.Equal(0f, player.health);
        Player.Frame();
        // Health drops at once, but the player is deactivated and removed from CharsAll only after
        // the next frame.
        Assert.False(player.gameObject.activeSelf);
        Assert.DoesNotContain(player, Scene.CharsAll);
        Assert.Contains(soldier, Scene.Enemies);
    }

    [Fact]
    public void EnemyCheatsBreakKillAndSpawnEnemies()
    {
        StartScene();
        Character squad = Scene.CharsAll.OfType<GenericFighter>().Single();
        // The pool is capped at two soldiers, so the third spawn returns null. The cap is raised
        // afterwards so that the waves below can spawn.
        Scene.Hive.maxInstancesPerEnemy = 2;
        Character first = Scene.Hive.Spawn("soldier", Util.FindOrCreate("/Wave"), null, null);
        Scene.Hive.Spawn("soldier", Util.FindOrCreate("/Wave"), null, null);
        Assert.Null(Scene.Hive.Spawn("soldier", Util.FindOrCreate("/Wave"), null, null));
        Scene.Hive.maxInstancesPerEnemy = 8;

        Cheat.BreakLimb();
        GameObject legs = first.transform.Find("endo_legs").gameObject;
        Assert.False(legs.activeSelf);
        Rigidbody part = Object.FindObjectsOfType<BreakableObjectTime>().Select(b => b.GetComponent<Rigidbody>()).First(b => b.gameObject.activeSelf);
        Assert.False(part.isKinematic);
        // Breaking a limb hides the soldier's legs, and the loose part becomes a non-kinematic
        // body moving straight up.
        Assert.Equal(Vector3.up, part.velocity);

        Cheat.KillSquad();
        Player.Frame();
        Assert.False(squad.gameObject.activeSelf);
        // Killing the squad deactivates the GenericFighter a frame later and leaves both soldiers
        // alive.
        Assert.Equal(2, Scene.Enemies.Count);

        Cheat.KillEnemies();
        // Killing enemies takes effect only after a frame, which is why two remain at this point.
        Assert.Equal(2, Scene.Enemies.Count);
        Player.Frame();
        Assert.Empty(Scene.Enemies);
        // A new spawn reuses the first soldier from the pool, with its legs restored and health
        // back at 100.
        Assert.Same(first, Scene.Hive.Spawn("soldier", Util.FindOrCreate("/Wave"), null, null));
        Assert.True(legs.activeSelf);
        Assert.Equal(100f, first.health);

        Cheat.LaunchWave();
        Cheat.LaunchWave();
        Cheat.LaunchWave();
        GameObject wave = GameObject.Find("/CheatsWave");
        // Each wave picks at random; the soldiers' pool of two is full, the others' are not.
        Assert.InRange(wave.transform.childCount, 3, 9);
        Assert.All(wave.GetComponentsInChildren<Character>(), c => Assert.Contains(c, Scene.Enemies));

        Cheat.SpawnEnemy();
        UIMainButton[] buttons = Object.FindObjectOfType<CheatsPopup>().GetComponentsInChildren<UIMainButton>();
        // The spawn popup shows one button per enemy type in this order, so index 2 is
        // spider_tank.
        Assert.Equal(new[] { "soldier", "hunter_killer", "spider_tank", "turret", "hostage" }, buttons.Select(b => b.textLabel.text));
        UICamera.Notify(buttons[2].gameObject, "OnClick", null);
        Assert.NotNull(GameObject.Find("/CheatsEnemies").GetComponentInChildren<SpiderTankData>());
        Player.Frame();

        Cheat.LoadLevel();
        buttons = Object.FindObjectOfType<CheatsPopup>().GetComponentsInChildren<UIMainButton>();
        Assert.Equal(mMain.Data.missions.Keys, buttons.Select(b => b.textLabel.text));
        UICamera.Notify(buttons[1].gameObject, "OnClick", null);
        // The level buttons follow the order of the mission keys, so the second button loads m02.
        Assert.Same(mMain.Data.missions["m02"], MissionManager.Instance.CurrentMissionData);
    }

    [Fact]
    public void ProgressCheatsCompleteMissionsAndGiveShopItemsWithTheirUpgrades()
    {
        mMain.Nui.OpenHudScreen();
        // A Tutorial object is present and the HUD's cover buttons and right zone are hidden.
        // CompleteMission turns all of them back on.
        Add<Tutorial>("Tutorial");
        HudScreen hud = mMain.Nui.hud;
        hud.isChangeCoverLeftButtonVisible = hud.hudTouch.isRightZoneEnabled = false;
        Cheat.CompleteMission();
        Assert.True(hud.isChangeCoverLeftButtonVisible && hud.isChangeCoverRightButtonVisible && hud.hudTouch.isLeftZoneEnabled && hud.hudTouch.isRightZoneEnabled);
        Cheat.FailMission();
        Cheat.CompleteTask();
        Cheat.ShowLog();

        GlobalStatistics statistics = mMain.PlayerInfo.statistics.globalStatistics;
        Cheat.UnlockStorySingle();
        Assert.Equal(new List<string> { "m01" }, mMain.PlayerInfo.missions.completed);
        Assert.Equal(1, statistics.missionsCompleted);
        // Completing the first story mission counts once in the total and once under the Story
        // class.
        Assert.Equal(1, statistics.missionsCompletedByClass["Story"]);
        Cheat.UnlockStory();
        Assert.Equal(new List<string> { "m01", "m02" }, mMain.PlayerInfo.missions.completed);
        Assert.Equal(25, statistics.missionsCompletedByClass["Story"]);
        // After the whole story is unlocked, no next story mission is left.
        Assert.Null(mMain.PlayerInfo.missions.nextStory);
        Cheat.UnlockEventSingle();
        Assert.Contains("e01", mMain.PlayerInfo.missions.completed);
        Assert.Equal(2, statistics.missionsCompleted);

        Cheat.GetAndUpgradeAllWeaponsAndCostumes();
        Assert.Equal(new List<string> { "rifle_mk1", "rifle_mk2", "shotgun_mk1" }, mMain.PlayerInfo.weapons.inventory);
        Assert.Equal(new List<string> { "suit_urban" }, mMain.PlayerInfo.costumes);
        // Every node of the rifle tree counts as complete for rifle_mk1, and every suit node as
        // complete for suit_urban.
        Assert.All(mMain.Data.upgradeTrees["rifle"].GetAllNodes(), n => Assert.True(mMain.PlayerInfo.upgrades.GetUpgrade("rifle_mk1", n).completePlayed));
        Assert.All(mMain.Data.upgradeTrees["suit"].GetAllNodes(), n => Assert.True(n.IsCompleted("suit_urban")));
        Cheat.UpgradeSuitMax();
        Assert.All(mMain.Data.upgradeTrees["stats"].GetAllNodes(), n => Assert.True(mMain.PlayerInfo.upgrades.GetUpgrade("player", n).completePlayed));
        Player.Frame();
        // After a frame, the saved player info reloads with seven completed upgrades.
        Assert.Equal(7, PlayerInfo.Load().upgrades.completed.Count);
    }
}
