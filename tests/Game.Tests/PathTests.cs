/*
 * Checks paths and the covers, pens and locators placed on or around them, built in code or from a
 * test prefab. A path orders its child points by name and curves through them, mapping a 0..1 time
 * to positions, directions and distances. Each point carries Prev and Next control handles.
 * Locators sit at path times or carry tags, stages, connectors and occupants, and covers report
 * whether each place around them is empty, covered or passable.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PathTests : EngineTest
{
    /// <summary>
    /// Builds a path of points along x named P00, P01 and so on, each with unit handles pointing
    /// right, so the curve stays on the x axis. Init and one frame set it up.
    /// </summary>
    static HdPath StraightPath(params float[] xs)
    {
        HdPath path = Add<HdPath>("Path");
        for (int i = 0; i < xs.Length; i++)
        {
            var point = new GameObject("P" + i.ToString("00"));
            point.transform.parent = path.transform;
            point.transform.position = new Vector3(xs[i], 0, 0);
            point.AddComponent<HdPathPoint>().SetControlPointsMagnitudeAndDirection(1f, Vector3.right);
        }
        path.Init();
        Player.Frame();
        return path;
    }

    [Fact]
    public void PathCurvesThroughItsPointsInNameOrder()
    {
        HdPath path = StraightPath(0, 10, 20);
        // Renaming the first point P03 and running Init again reorders the points by name, so the
        // path runs from 10 to 0. The old name is restored before the remaining checks.
        path.transform.Find("P00").name = "P03";
        path.Init();
        Assert.Equal(new Vector3(10, 0, 0), path.GetStartPosition());
        Assert.Equal(new Vector3(0, 0, 0), path.GetEndPosition());
        path.transform.Find("P03").name = "P00";
        path.Init();

        Assert.Equal(3, path.GetNumberOfPoints());
        // With straight handles and even spacing, time 0.5 is the middle point and time 0.25 is x
        // 5. Going the other way, distance 5 of the 20 total maps back to time 0.25.
        Assert.Equal(new Vector3(10, 0, 0), path.GetPointAt(0.5f));
        Assert.Equal(5f, path.GetPointAt(0.25f).x, 3);
        Assert.Equal(Vector3.right, path.GetDirectionAtTime(0.3f));
        Assert.Equal(Vector3.right, path.GetStartDirection());
        Assert.Equal(20f, path.GetDistanceToEndFromPoint(0f), 3);
        Assert.Equal(20f, path.TotalLength, 3);
        Assert.Equal(0.25f, path.GetTimeForDistance(5f), 2);
        // Stepping 10 units from the start at time 0 reaches x 10 and reports the new time 0.5.
        Vector3 next = path.GetNextPointByTimeAndDistance(path.GetStartPosition(), 0f, 10f, out float nextTime);
        Assert.Equal(10f, next.x, 1);
        Assert.Equal(0.5f, nextTime, 2);
        Assert.False(path.IsNearToAnyPointByDistance(new Vector3(10.5f, 0, 0), 1f));
        Assert.True(path.IsNearToAnyPointByDistance(new Vector3(15f, 0, 0), 1f));

        // An added point goes to the end when the last argument is true and to the start when it
        // is false. RemoveAddedPathPoints takes both away again, objects included, leaving three
        // points.
        path.AddPathPoint(new Vector3(30, 0, 0), Vector3.right, 1f, "P03", true);
        path.AddPathPoint(new Vector3(-10, 0, 0), Vector3.right, 1f, "P_", false);
        Assert.Equal(new Vector3(-10, 0, 0), path.GetStartPosition());
        Assert.Equal(new Vector3(30, 0, 0), path.GetEndPosition());
        path.RemoveAddedPathPoints();
        Assert.Equal(3, path.GetNumberOfPoints());
        Assert.Null(path.transform.Find("P03"));
        path.Reverse();
        Assert.Equal(new Vector3(20, 0, 0), path.GetEndPosition());
        // Asking for a locator type the path lacks gives null rather than an empty array.
        Assert.Null(path.getLocatorComponents<HdPathSpeedLocator>());

        // A path without child points initialises to zero points and finds no locator.
        HdPath empty = Add<HdPath>("Empty");
        empty.Init();
        Assert.Equal(0, empty.GetNumberOfPoints());
        Assert.Null(empty.FindLocator("Start"));
    }

    [Fact]
    public void ControlPointsKeepTheirMagnitudeAndMirrorEachOther()
    {
        HdPathPoint point = Add<HdPathPoint>("P00");
        point.transform.position = new Vector3(1, 0, 0);
        // Prev and Next are placed behind and in front of the point along the direction at the
        // given distance: (1,0,0) ∓ 2 along z.
        point.SetControlPointsMagnitudeAndDirection(2f, Vector3.forward);
        Transform prev = point.transform.Find("Prev");
        Transform next = point.transform.Find("Next");
        Assert.Equal(new Vector3(1, 0, -2), prev.position);
        Assert.Equal(new Vector3(1, 0, 2), next.position);
        Assert.NotNull(next.GetComponent<HdControlPoint>());

        point.SetPositionOfOther(prev.GetComponent<HdControlPoint>(), new Vector3(0, 0, 5));
        Assert.Equal(new Vector3(1, 0, 2), next.position);
        point.SetPositionOfOther(next.GetComponent<HdControlPoint>(), new Vector3(3, 0, 0));
        Assert.Equal(new Vector3(3, 0, 0), prev.position);

        HdPath path = StraightPath(0, 10);
        // A camera path wraps an existing path and a look-at target. After Init it reports that
        // path's point count and positions.
        HdCameraPath camera = Add<HdCameraPath>("Camera");
        camera.SetPath(path);
        camera.SetLookAt(path.transform);
        camera.Init();
        Assert.True(camera.Initialized);
        Assert.Equal(2, camera.NumPathPoints);
        Assert.Equal(new Vector3(10, 0, 0), camera.GetPointAt(1f));
        Assert.Same(path.transform, camera.GetLookAt());
    }

    [Fact]
    public void LocatorsSitAtTheirPathTimeAndEventsRunTheirActions()
    {
        // The started game supplies the mission data that InitByMission applies to the prefab's
        // path.
        Main main = StartGame();
        var scene = (GameObject)Object.Instantiate(Resources.Load("TestData/PathScene"));
        Player.Frame();
        var path = scene.transform.Find("Path").GetComponent<PlayerPath>();
        path.InitByMission(main.Data.missions["m01"]);

        // The speed locator sits at the path position for time 0.25.
        HdPathSpeedLocator slow = path.getLocatorComponents<HdPathSpeedLocator>()[0];
        Assert.Equal(1.5f, slow.speedAtPoint);
        Assert.Equal(path.GetPointAt(0.25f), slow.transform.position);
        var face = (HdPathRotationLocator)path.FindLocator("Face");
        // The rotation locator's Direction follows its transform: turned 90 degrees about y it
        // gives (2,0,0), a length of 2.
        face.transform.rotation = Quaternion.Euler(0, 90, 0);
        Near(new Vector3(2, 0, 0), face.Direction);
        face.OnDrawGizmos();
        Assert.Null(path.FindLocator("Missing"));
        Assert.Equal(3, path.PathLocators.Length);

        // After three frames the alarm event is executed twice, yet its message appears only once
        // in the log.
        Player.Run(3);
        var alarm = (PathEventLocator)path.FindLocator("Alarm");
        alarm.ExecuteEvent();
        alarm.ExecuteEvent();
        Player.Run(2);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(Log, "Alarm raised on the path"));
    }

    [Fact]
    public void PlayerPathJoinsItsCoversWhichReportTheirPlaces()
    {
        var scene = (GameObject)Object.Instantiate(Resources.Load("TestData/PathScene"));
        // The origin cover is rotated before the first frame; after it the path's first point is
        // near (1,0,0) and its last point is at (10,0,1).
        scene.transform.Find("Origin").rotation = Quaternion.Euler(0, 90, 0);
        Player.Frame();
        var path = scene.transform.Find("Path").GetComponent<PlayerPath>();
        var origin = (PlayerCover)path.OriginCover;
        var destination = (PlayerCover)path.DestinationCover;

        Near(new Vector3(1, 0, 0), path.transform.Find("P00").position);
        Assert.Equal(new Vector3(10, 0, 1), path.transform.Find("P02").position);
        // Only the origin cover lists the path; the destination cover lists none.
        Assert.Equal(new List<PlayerPath> { path }, origin.Paths);
        Assert.Empty(destination.Paths);

        Assert.False(origin.IsSittingIn());
        Assert.Equal(Cover.Presence.Covered, origin.PresenceOfPlace(Cover.Place.OutStand));
        Assert.Equal(Cover.Presence.Empty, origin.PresenceOfPlace(Cover.Place.OutRaise));
        Near(new Vector2(55, 145), origin.GetAngleYConstraints(true));
        Near(new Vector2(-45, 45), origin.GetAngleYConstraints(false));
        Near(new Vector3(0, 0, -1), origin.CameraForward());
        Near(origin.outside.position, origin.GetMeleePosition());
        Assert.True(origin.IsForPlayer() && origin.CanTakeMelee);
        Assert.Equal(160f, Quaternion.Angle(Quaternion.identity, origin.InsideCharacterRotation), 2);

        // Marking the cover broken and sending ReInit makes it sitting-in, turns OutStand from
        // Covered to Passable and changes the inside character rotation.
        origin.broken = true;
        origin.SendMessage("ReInit");
        Assert.True(origin.IsSittingIn());
        Assert.Equal(Cover.Presence.Passable, origin.PresenceOfPlace(Cover.Place.OutStand));
        Assert.Equal(130f, Quaternion.Angle(origin.inside.rotation, origin.InsideCharacterRotation), 2);
    }

    [Fact]
    public void HeavyCoversListThemselvesUntilDestroyed()
    {
        // A heavy cover is in EnemyCover.All as soon as it is added, and it is gone once destroyed
        // and a frame has passed.
        HeavyEnemyCover cover = Add<HeavyEnemyCover>("Heavy");
        Assert.Contains(cover, EnemyCover.All);
        Assert.Equal(Cover.Presence.Covered, cover.PresenceOfPlace(Cover.Place.In));
        Object.Destroy(cover.gameObject);
        Player.Frame();
        Assert.DoesNotContain(cover, EnemyCover.All);
    }

    /// <summary>
    /// Each pen is built inactive so that its connectors and flags, including the private
    /// m_canMoveAndShoot set by reflection, are in place before all pens are activated together.
    /// </summary>
    static HKAerialPen Pen(string name, bool patrol, bool moveAndShoot)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        HKAerialPen pen = go.AddComponent<HKAerialPen>();
        pen.connectors = new Locator[0];
        pen.m_isPatrol = patrol;
        typeof(HKAerialPen).GetField("m_canMoveAndShoot", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(pen, moveAndShoot);
        return pen;
    }

    /// <summary>
    /// Sets the private origin and destination pens by reflection to make a flight between two
    /// pens.
    /// </summary>
    static HKAerialPath Flight(HKAerialPen from, HKAerialPen to)
    {
        var go = new GameObject("Flight");
        HKAerialPath path = go.AddComponent<HKAerialPath>();
        typeof(HKAerialPath).GetField("m_originPen", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(path, from);
        typeof(HKAerialPath).GetField("m_destinationPen", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(path, to);
        return path;
    }

    [Fact]
    public void AerialPensFindPathsAndFreeConnectors()
    {
        HKAerialPen home = Pen("Home", false, true);
        HKAerialPen patrol = Pen("Patrol", true, true);
        HKAerialPen fight = Pen("Fight", false, true);
        HKAerialPen still = Pen("Still", false, false);
        home.connectors = new Locator[] { patrol, fight, still };
        HKAerialPath first = Flight(home, fight);
        HKAerialPath second = Flight(home, fight);
        Flight(patrol, fight);
        foreach (HKAerialPen pen in new[] { home, patrol, fight, still }) pen.gameObject.SetActive(true);

        // Given one flight to a pen, the other flight with the same ends is returned. There is no
        // flight from home to patrol, so none is found.
        Assert.Same(second, home.GetPathToTargetPen(first, fight));
        Assert.Same(first, home.GetPathToTargetPen(second, fight));
        Assert.Null(home.GetPathToTargetPen(null, patrol));

        // With war state off the patrol pen is picked, and with it on the fight pen is picked
        // until it has an occupant. With false as the last argument the still pen comes back, and
        // a pen without connectors gives null.
        Scene.WarStateEnabled = false;
        Assert.Same(patrol, home.GetRandomConnectorHkPen(null, true));
        Scene.WarStateEnabled = true;
        Assert.Same(fight, home.GetRandomConnectorHkPen(null, true));
        fight.occupant = new GameObject("Unit");
        Assert.Same(patrol, home.GetRandomConnectorHkPen(null, true));
        Assert.Same(still, home.GetRandomConnectorHkPen(null, false));
        Assert.Null(still.GetRandomConnectorHkPen(null, true));

        // A place with no place as its parent starts a route. loopPlace gives the child marked as
        // the loop point, both from the root and from that child.
        var route = new GameObject("Route").AddComponent<HelicopterPlace>();
        var loop = new GameObject("Loop").AddComponent<HelicopterPlace>();
        loop.transform.parent = route.transform;
        loop.loopPoint = true;
        Assert.True(route.isStartRoutePoint);
        Assert.False(loop.isStartRoutePoint);
        Assert.Same(loop, route.loopPlace);
        Assert.Same(loop, loop.loopPlace);
    }

    [Fact]
    public void LocatorsMatchTagsKnowTheirStageAndHandOverChildren()
    {
        var stage = Add<StageId>("Stage");
        stage.Stage = 2;
        var go = new GameObject("Pen");
        go.transform.parent = stage.transform;
        go.SetActive(false);
        HdPen pen = go.AddComponent<HdPen>();
        // Tags are a comma list matched without regard to case. SetTags replaces them, and Tags
        // gives them back as text.
        pen.tags = "Roof, Sniper";
        HdPen other = Add<HdPen>("Other");
        pen.connectors = new Locator[] { other };
        go.SetActive(true);

        Assert.True(pen.ContainsTag("sniper"));
        Assert.False(pen.ContainsTag("ground"));
        // Stage is read from the StageId above the pen, and a pen with no StageId above it reports
        // 0.
        Assert.Equal(2, pen.Stage);
        Assert.Equal(0, other.Stage);
        pen.SetTags(new[] { "ground" });
        Assert.True(pen.ContainsTag("GROUND"));
        Assert.Equal("ground", pen.Tags);

        // A connector counts as free until it has an occupant; after that GetRandomConnector gives
        // null.
        Assert.True(pen.HasFreeConnectors());
        Assert.Same(other, pen.GetRandomConnector());
        other.occupant = pen.gameObject;
        Assert.False(pen.HasFreeConnectors());
        Assert.Null(pen.GetRandomConnector());

        var unit = new GameObject("Unit");
        // The linked object is parented under its locator. OnGameObjectChanged moves the link and
        // the object to the new locator, and removing the link there logs no assertion message.
        var link = new GameObjectLocatorLink(unit, pen);
        pen.AddDynamicChild(link);
        Assert.Same(pen.transform, unit.transform.parent);
        pen.OnGameObjectChanged(other);
        Assert.Same(other, link.Locator);
        Assert.Same(other.transform, unit.transform.parent);
        other.RemoveDynamicChild(link);
        Assert.DoesNotContain("Assert", Log);
    }
}
