/*
 * Checks the analytics clients through one helper, LogEveryKind, that sends each kind of event.
 * The editor client writes each event as one line to the console log that the tests read, and the
 * dummy client writes nothing. The standard events throw ArgumentNullException when a required
 * field is null.
 */
using System;
using System.Collections.Generic;
using Xunit;
using Zenmetor.ZenmetorAnalytic;

public class AnalyticsTests : EngineTest
{
    static void LogEveryKind(IZenmetorAnalytic client)
    {
        client.LogEvent("boot", "APP", "START", null, 1, 2);
        client.LogIAP(499, "pack_small", "m1", "story", null, 10, 20, 0, new Dictionary<string, object> { { "hc", 99 }, { "promo", "x" } });
        client.LogTutorialStepComplete("intro", 7, 30, null);
        client.LogMissionResolution(MissionResolution.MISSION_FAILED, "killed", "m1", "story", "gold", 1, 2, 0, null);
        client.LogCurrencySink(50, CurrencySinkType.TC_SINK, "medals", "rifle", "weapon", "m1", "story", null, 1, 2, 0, null);
        client.LogCurrencySource(5, CurrencySourceType.SC_SOURCE, null, "reward", "mission", "m1", "story", null, 1, 2, 0, null);
    }

    [Fact]
    public void EditorClientLogsEachEventKindWithItsFields()
    {
        LogEveryKind(new AnalyticsClientEditor());

        // The null fourth argument becomes an empty field, which is why two spaces follow START.
        Assert.Contains("Analytics: boot APP START  level=1 val=2 []", Log);
        // The hc and sc arguments, 10 and 20, replace the dictionary's hc of 99, while the extra
        // promo key is kept. The price 499 becomes val.
        Assert.Contains("Analytics:  IAP IAP_SUCCESS  level=0 val=499 [hc=10, promo=x, sc=20, mid=m1, mt=story, iap_pack=pack_small]", Log);
        // The step number 7 is padded to three digits and joined to the step name as
        // tid=007_intro, and it also fills level.
        Assert.Contains("Analytics: intro PROG TUTORIAL_STEP_COMPLETED  level=7 val=0 [tid=007_intro, tig=30]", Log);
        Assert.Contains("Analytics:  PROG MISSION_FAILED killed level=0 val=0 [hc=1, sc=2, mid=m1, mt=story, tier=gold]", Log);
        Assert.Contains("Analytics:  ECO TC_SINK  level=0 val=50 [hc=1, sc=2, mid=m1, mt=story, item=rifle, item_category=weapon, cur=medals]", Log);
        // This source was given a null currency, so its line has no cur field, unlike the TC sink
        // above with cur=medals.
        Assert.Contains("Analytics:  ECO SC_SOURCE  level=0 val=5 [hc=1, sc=2, mid=m1, mt=story, source=reward, source_type=mission]", Log);
    }

    [Fact]
    public void DummyClientAcceptsEventsAndSendsNothing()
    {
        var dummy = new AnalyticsClientDummy();
        LogEveryKind(dummy);
        // All six events leave the log empty, and the dummy reports an empty user id.
        Assert.Equal(string.Empty, Log);
        Assert.Equal(string.Empty, dummy.GetUserID());
    }

    [Fact]
    public void StandardEventsRefuseMissingRequiredFields()
    {
        var client = new AnalyticsClientEditor();
        Assert.Throws<ArgumentNullException>(() => client.LogIAP(1, null, "m", "t", null, 0, 0, 0, null));
        Assert.Throws<ArgumentNullException>(() => client.LogTutorialStepComplete(null, 1, 0, null));
        Assert.Throws<ArgumentNullException>(() => client.LogMissionResolution(MissionResolution.MISSION_FAILED, null, "m", "t", null, 0, 0, 0, null));
        // A TC sink or source with a null currency throws, though the SC source in LogEveryKind
        // passes null there without error.
        Assert.Throws<ArgumentNullException>(() => client.LogCurrencySink(1, CurrencySinkType.TC_SINK, null, "i", "c", "m", "t", null, 0, 0, 0, null));
        Assert.Throws<ArgumentNullException>(() => client.LogCurrencySource(1, CurrencySourceType.TC_SOURCE, null, "s", "t", "m", "t", null, 0, 0, 0, null));
        // A completed mission needs no reason: the null that throws for MISSION_FAILED is accepted
        // here and still logged.
        client.LogMissionResolution(MissionResolution.MISSION_COMPLETED, null, "m", "t", null, 0, 0, 0, null);
        Assert.Contains("MISSION_COMPLETED", Log);
    }
}
