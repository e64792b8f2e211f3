/*
 * Tests small scene helper components: timed showing and destroying, action reporting to a parent,
 * keeping objects across a level load, particle logging, and components that only hold data. Each
 * test gets components through EngineTest's Add, drives them by message, frame steps or a level
 * load, then checks activation, destruction or kept values. A destroyed Unity object compares
 * equal to null, so several asserts check removal by comparing with null.
 */
using UnityEngine;
using Xunit;

public class SceneHelperTests : EngineTest
{
    [Fact]
    public void ShowObjectShowsItsObjectOnActivateAndEndsItAfterItsLiveSpan()
    {
        var shown = new GameObject("Shown");
        // Starting inactive makes the activeSelf check after OnActivate show that the message, and
        // nothing earlier, turned the object on.
        shown.SetActive(false);
        ShowObject show = Add<ShowObject>();
        show.what = shown;
        show.liveSpan = 0.5f;

        show.SendMessage("OnActivate");
        Assert.True(shown.activeSelf);
        // The two frame batches straddle the half-second live span: the object must survive the
        // first batch and be gone after the second, so changing liveSpan or the step counts
        // changes which assert holds.
        Player.Run(10);
        Assert.False(shown == null);
        Player.Run(6);
        Assert.True(shown == null);
    }

    /// <summary>
    /// Receives OnTaskCompleted by message and counts it, so the test can see how many completions
    /// reached the parent object.
    /// </summary>
    class TaskOwner : MonoBehaviour
    {
        public int completed;
        void OnTaskCompleted() { completed++; }
    }

    [Fact]
    public void WaitForActionReportsCompletionUpwardsOnlyForItsTypeAndArgument()
    {
        TaskOwner owner = Add<TaskOwner>("Task");
        var child = new GameObject("Wait");
        child.transform.parent = owner.transform;
        WaitForAction wait = child.AddComponent<WaitForAction>();
        wait.type = WaitForAction.Type.ChangeWeapon;
        wait.argument = "Shotgun";

        // Neither a different type with the right argument nor the right type with a different
        // argument may complete the task.
        wait.ReportAction(WaitForAction.Type.CollectAmmo, "Shotgun");
        wait.ReportAction(WaitForAction.Type.ChangeWeapon, "Pistol");
        Assert.Equal(0, owner.completed);
        wait.ReportAction(WaitForAction.Type.ChangeWeapon, "Shotgun");
        // With an empty argument the action matches on type alone, so the Pistol report also
        // counts and the total reaches 2.
        wait.argument = string.Empty;
        wait.ReportAction(WaitForAction.Type.ChangeWeapon, "Pistol");
        Assert.Equal(2, owner.completed);
    }

    [Fact]
    public void DestroyAfterTimeEndsItsObjectAndDontDestroyKeepsItsOwnThroughALevelLoad()
    {
        DestroyAfterTime timed = Add<DestroyAfterTime>("Timed");
        timed.time = 1f;
        DontDestroy kept = Add<DontDestroy>("Kept");
        var plain = new GameObject("Plain");

        // The checks sit around the one-second delay by frame count: the object is alive after 29
        // frames and gone after 31.
        Player.Run(29);
        Assert.False(timed == null);
        Player.Run(2);
        Assert.True(timed.gameObject == null);

        // A level load destroys ordinary objects, so plain must vanish while the object with
        // DontDestroy survives.
        Application.LoadLevel("Next");
        Assert.False(kept.gameObject == null);
        Assert.True(plain == null);
    }

    [Fact]
    public void ParticleTestInstantiatesItsPrefabAndLogsLiveParticleSystems()
    {
        var prefab = new GameObject("Sparks");
        var burst = new GameObject("Burst");
        burst.transform.parent = prefab.transform;
        burst.AddComponent<ParticleSystem>();
        ParticleTest test = Add<ParticleTest>();
        test.shit = prefab;

        // One frame lets ParticleTest instantiate its prefab; the copy keeps the prefab name plus
        // Unity's "(Clone)" suffix.
        Player.Run(1);

        GameObject copy = GameObject.Find("Sparks(Clone)");
        Assert.Contains("Burst", Log);
        // Once its system is stopped, a further frame must add no log lines, so only playing
        // systems are logged.
        copy.GetComponentInChildren<ParticleSystem>().Stop();
        int logged = Log.Length;
        Player.Run(1);
        Assert.Equal(logged, Log.Length);
    }

    [Fact]
    public void DataOnlyComponentsKeepTheirValues()
    {
        var target = new GameObject("Target");
        Context context = Add<Context>();
        context.Reference = target;
        MissionConfig config = context.gameObject.AddComponent<MissionConfig>();
        context.gameObject.AddComponent<SendAnalytics>();
        context.gameObject.AddComponent<ShopOrExit>();
        context.gameObject.AddComponent<ShowPopup>();

        // OnActivate is sent before cloning, and Instantiate copies serialized fields, so the copy
        // shows the values survive both.
        context.SendMessage("OnActivate");
        GameObject copy = (GameObject)Object.Instantiate(context.gameObject);

        Assert.Same(target, copy.GetComponent<Context>().Reference);
        // Nothing in the test sets maxUnits, spawnStatics or PopupType, so these asserts pin their
        // defaults.
        Assert.Equal(-1, copy.GetComponent<MissionConfig>().maxUnits);
        Assert.True(config.spawnStatics);
        Assert.Equal(ShowPopup.MissionPopupType.SurvivalBetweenWaves, copy.GetComponent<ShowPopup>().PopupType);
    }
}
