/*
 * Exercises the event system through the engine fixture, whose Log text collects reported
 * messages. An XML reader loads event files from a path or a text asset. An event manager builds
 * events under a root from that XML and runs them as frames advance. A property manager stores
 * typed values that the conditions compare and the actions change. The delay condition is checked
 * for parsing, writing under another culture, and waiting.
 */
using System.Xml;
using UnityEngine;
using Xunit;

public class EventTests : EngineTest
{
    [Fact]
    public void XmlReaderLoadsFromAPathOrATextAssetAndReportsBadFiles()
    {
        // A path is read from disk; IsOkay reports whether parsing succeeded, and GetDoc gives the
        // loaded document.
        var reader = new HdXmlReader("TestData/Events.xml");
        Assert.True(reader.IsOkay);
        Assert.Equal("events", reader.GetDoc().DocumentElement.Name);

        var fromAsset = new HdXmlReader((TextAsset)Resources.Load("TestData/Events"), "Events");
        Assert.True(fromAsset.IsOkay);

        // A missing file gives IsOkay false and a null document. A malformed file also gives
        // IsOkay false and writes a failure message naming its path.
        Assert.False(new HdXmlReader("TestData/Missing.xml").IsOkay);
        Assert.Null(new HdXmlReader("TestData/Missing.xml").GetDoc());
        Assert.False(new HdXmlReader("TestData/Broken.xml").IsOkay);
        Assert.Contains("Failed to load XML TestData/Broken.xml", Log);
    }

    [Fact]
    public void EventFileRunsConditionsThenActionsFrameByFrame()
    {
        var manager = new HdEventManager();
        // Loading logs one error for each data type it cannot create, here Teleport and Explode,
        // and the rest of the file still loads and runs below.
        manager.LoadFromXml(new HdXmlReader("TestData/Events.xml").GetDoc().DocumentElement);
        Assert.Contains("Cannot create data 'Teleport'", Log);
        Assert.Contains("Cannot create data 'Explode'", Log);

        // Reset comes before the first Update. The zero-time update runs the instant actions,
        // which set three properties and leave the root's last child event Done.
        manager.Reset();
        manager.Update(0f);
        PropertiesAre(manager, "score", "5", "speed", "1.5", "hero", "Rex");
        Assert.Equal(HdEvent.eState.Done, manager.RootEvent.LastChild.State);

        // Twelve frames do not satisfy the waiting condition, so the properties keep their first
        // values and no Reached line is logged.
        for (int i = 0; i < 12; i++)
        {
            Player.Frame();
            manager.Update(Time.deltaTime);
        }
        PropertiesAre(manager, "score", "5", "speed", "1.5");
        Assert.DoesNotContain("Reached:", Log);

        // After six more frames the wait is over: the actions raise score from 5 to 8, set speed
        // to 1 and log all three values.
        for (int i = 0; i < 6; i++)
        {
            Player.Frame();
            manager.Update(Time.deltaTime);
        }
        PropertiesAre(manager, "score", "8", "speed", "1");
        Assert.Contains("Reached: score=8, speed=1, hero=Rex", Log);

        // After Reset the properties are gone, so a comparison fails and logs that the property
        // does not exist.
        manager.Reset();
        Assert.False(manager.PropertyManager.CompareProperty("score", HdMaths.Comparison.EqualTo, "8"));
        Assert.Contains("Property 'score' compare: no such property.", Log);
    }

    /// <summary>
    /// Takes name and value pairs and checks that each property equals its value, using the name as
    /// the failure message.
    /// </summary>
    static void PropertiesAre(HdEventManager manager, params string[] pairs)
    {
        for (int i = 0; i < pairs.Length; i += 2)
        {
            Assert.True(manager.PropertyManager.CompareProperty(pairs[i], HdMaths.Comparison.EqualTo, pairs[i + 1]), pairs[i]);
        }
    }

    [Fact]
    public void PropertiesConvertByTypeAndReportWrongUse()
    {
        var properties = new HdEventPropertyManager();
        // An increment that cannot be converted is logged and leaves lives at 3. Incrementing a
        // String property is refused with a message. Decrementing the absent fuel by 0.25 leaves a
        // fuel property below zero.
        properties.SetProperty("lives", "3");
        properties.IncrementProperty("lives", "x");
        properties.SetProperty("name", "Rex");
        properties.IncrementProperty("name", "1");
        properties.DecrementProperty("fuel", "0.25");

        Assert.Contains("Property 'lives' increment: cannot convert 'x'", Log);
        Assert.Contains("Property name: Increment for type String is unsupported.", Log);
        Assert.True(properties.CompareProperty("lives", HdMaths.Comparison.EqualTo, "3"));
        Assert.True(properties.CompareProperty("fuel", HdMaths.Comparison.LessThan, "0"));
        Assert.True(properties.CompareProperty("name", HdMaths.Comparison.NotEqualTo, "Max"));
    }

    [Fact]
    public void DelayConditionReadsWritesAndWaitsInItsRange()
    {
        var doc = new XmlDocument();
        doc.LoadXml("<condition type=\"Delay\" time=\"0.25,0.75\"/>");
        var data = DelayConditionData.Creator();
        data.ParseNode(doc.DocumentElement);
        Assert.Equal(0.25f, data.MinDelay);
        Assert.Equal(0.75f, data.MaxDelay);
        Assert.Equal("<condition type=\"Delay\" time=\"0.25,0.75\" />", data.EmitXml(doc).OuterXml);
        // The time attribute separates min and max with a comma. Writing is repeated under German
        // culture, which uses a comma as its decimal separator, and must still give the same text
        // with dots.
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            Assert.Equal("<condition type=\"Delay\" time=\"0.25,0.75\" />", data.EmitXml(doc).OuterXml);
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }

        // Stepping the runtime condition 0.01 seconds at a time until IsMet gives a wait inside
        // the parsed range. The upper bound allows a little for float accumulation.
        HdEventCondition delay = data.CreateRunTimeEntity();
        delay.Start();
        float waited = 0f;
        while (!delay.IsMet())
        {
            delay.Update(0.01f);
            waited += 0.01f;
        }
        Assert.InRange(waited, 0.25f, 0.76f);
    }
}
