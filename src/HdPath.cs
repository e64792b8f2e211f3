/*
 * Builds a path of cubic Bezier segments from this object's children: each direct child is an
 * anchor, its children named "Prev" and "Next" are its handles, and anchors are ordered by name.
 * SetupPath rebuilds the anchors from the hierarchy, collects locators under a child named
 * "Locators" and measures totalLength; Init, Reverse and every OnDrawGizmos call it, so it must
 * run before any query. GetPointAt turns a normalized t into a segment and local time, and the
 * direction, length, distance and drawing code all sample it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HdPath : MonoBehaviour
{
    /// <summary>
    /// Wraps one anchor with its cached transform and its handle transforms; the handles stay null
    /// until SetupPath or AddPathPoint assigns them, and the position getters read them live.
    /// </summary>
    protected class PathPoint
    {
        internal GameObject mPoint;
        internal Transform mPointTransform;
        internal Transform nextPoint;
        internal Transform prevPoint;

        internal PathPoint(GameObject point)
        {
            mPoint = point;
            mPointTransform = point.transform;
        }

        internal Vector3 GetPosition()
        {
            return mPointTransform.position;
        }

        internal Vector3 GetPrevPointPosition()
        {
            return prevPoint.position;
        }
        internal Vector3 GetNextPointPosition()
        {
            return nextPoint.position;
        }
    }

    public Color mColor;
    public bool mDrawGizmos = true;
    public bool mDrawControlPoints = true;
    public bool mZTestEnabled = true;

    protected List<PathPoint> mPathPoints = new List<PathPoint>();
    protected List<PathPoint> mAddedPoints = new List<PathPoint>();

    /// <summary>
    /// When true, GetPointAt adds a closing segment from the last anchor back to the first.
    /// </summary>
    protected bool mIsLoop = false;
    /*
    * Locators
    */
    protected HdPathLocator[] locators;

    public void Init()
    {
        SetupPath();
    }

    public Vector3 GetStartPosition()
    {
        return mPathPoints[0].GetPosition();
    }

    public Vector3 GetEndPosition()
    {
        return mPathPoints[mPathPoints.Count - 1].GetPosition();
    }

    /// <summary>
    /// Points from the first anchor's Prev handle to its Next handle, flattened onto the XZ plane
    /// and normalized; a vertical handle pair leaves a zero vector.
    /// </summary>
    public Vector3 GetStartDirection()
    {
        Vector3 direction = mPathPoints[0].GetNextPointPosition() - mPathPoints[0].GetPrevPointPosition();
        direction.y = 0;
        direction.Normalize();
        return direction;
    }


    public Vector3 GetEndDirection()
    {
        Vector3 direction = mPathPoints[mPathPoints.Count - 1].GetNextPointPosition() - mPathPoints[mPathPoints.Count - 1].GetPrevPointPosition();
        direction.y = 0;
        direction.Normalize();
        return direction;
    }

    public int GetNumberOfPoints()
    {
        return mPathPoints.Count;
    }

    /// <summary>
    /// Only the upper bound is checked here; indices at or past the count assert and return
    /// Vector3.zero.
    /// </summary>
    public Vector3 GetPointPositionByIndex(int index)
    {
        if (index < mPathPoints.Count)
        {
            return mPathPoints[index].GetPosition();
        }
        HdDebug.Assert(false, "Index out of range ");
        return Vector3.zero;
    }

    protected GameObject GetFirstPoint()
    {
        return mPathPoints[0].mPoint;
    }

    protected GameObject GetLastPoint()
    {
        return mPathPoints[mPathPoints.Count - 1].mPoint;
    }
    /*
    * Calculates if pathPoints are near to eachother by distance
    */
    public bool IsNearToAnyPointByDistance(Vector3 pointPosition, float distance)
    {
        // Returns false as soon as any anchor lies strictly closer than distance, and true when
        // none does, including on an empty path.
        for (int i = 0; i < mPathPoints.Count; i++)
        {
            if (Vector3.Distance(pointPosition, mPathPoints[i].mPoint.transform.position) < distance)
            {
                return false;
            }
        }
        return true;
    }
    /**
     * Calculates path time value between given distances
     */
    public float GetTimeForDistance(float distance)
    {
        // Distance here is the straight-line gap to the start anchor, not the length along the
        // curve, and the first sampled t that reaches it wins.
        Vector3 startPos = GetStartPosition();
        float currTime = 0;

        // Steps t by ONE_OVER_NUM up to 1. Returns 0 if the distance is never reached.
        while (currTime < 1.0f)
        {
            currTime = Mathf.Min(currTime + ONE_OVER_NUM, 1.0f);
            if (Vector3.Distance(GetPointAt(currTime), startPos) >= distance)
            {
                return currTime;
            }
        }
        return 0;
    }
    /*
    * Adds new PathPoint at the end of the path with 4 controller points
    */
    public void AddPathPoint(Vector3 position, Vector3 direction, float step, string name, bool isEnd)
    {
        // The anchor is made a child of this path, so a later SetupPath also picks it up and sorts
        // it by name with the rest.
        GameObject added = new GameObject(name);
        added.AddComponent<HdPathPoint>();
        added.transform.position = position;
        added.transform.parent = this.gameObject.transform;

        // The handles sit at position minus and plus direction*step, so the curve passes through
        // the anchor along direction; with step 2 and direction (1,0,0) at the origin they land at
        // x=-2 and x=2.
        GameObject prev = new GameObject("Prev");
        prev.AddComponent<HdControlPoint>();
        prev.transform.position = position - (direction * step);
        prev.transform.parent = added.transform;

        GameObject next = new GameObject("Next");
        next.AddComponent<HdControlPoint>();
        next.transform.position = position + (direction * step);
        next.transform.parent = added.transform;

        HdPath.PathPoint newPathPoint = new HdPath.PathPoint(added);

        if (prev != null)
        {
            newPathPoint.prevPoint = prev.transform;
        }

        if (next != null)
        {
            newPathPoint.nextPoint = next.transform;
        }

        if (isEnd)
        {
            mPathPoints.Add(newPathPoint);
        }
        else 
        {
            mPathPoints.Insert(0 ,newPathPoint);
        }
        mAddedPoints.Add(newPathPoint);
    }

    public void RemoveAddedPathPoints()
    {
        for (int i = 0; i < mAddedPoints.Count; i++)
        {
            mPathPoints.Remove(mAddedPoints[i]);
            DestroyImmediate(mAddedPoints[i].mPoint);
        }
        mAddedPoints.Clear();
    }
    /*
    *   Calculates the direction of path normal vector where t = 0 to 1 on path
    *   returns normal vector
    */
    public Vector3 GetDirectionAtTime(float t)
    {
        // Takes the chord to a sample 0.001 further along and normalizes it; t must stay at or
        // below 0.999 so that the sample remains within GetPointAt's 0..1 range.
        Vector3 currentPointPosition = GetPointAt(t);
        Vector3 nextPointPosition = GetPointAt(t + ONE_OVER_NUM);
        Vector3 normal = nextPointPosition - currentPointPosition;
        normal.Normalize();

        return normal;
    }

    /// <summary>
    /// These are paired lookup tables: entry i of timeArray and distanceArray give a path time and
    /// its distance from the start, and the scans below assume both rise with i. MaxDistance is the
    /// wrap length for distance lookups.
    /// </summary>
    private const int NUMBER_OF_ARRAY = 1000;

    private float[] distanceArray = new float[NUMBER_OF_ARRAY];
    private float[] timeArray = new float[NUMBER_OF_ARRAY];

    private float MaxDistance;
    private const float ONE_OVER_NUM = 0.001f;

    /*
     * Return a position by normalized path time value ( t = 0 to 1 )
     */
    public Vector3 GetPointAt(float t)
    {
        HdDebug.Assert(mPathPoints.Count > 0, "no points on the path");
        HdDebug.Assert(t >= 0 && t <= 1, string.Format("t = {0}", t));

        // Gives the segment count: one fewer than the anchors on an open path, and one per anchor
        // on a loop.
        int size = mIsLoop == true ? mPathPoints.Count : mPathPoints.Count - 1;

        // With 4 anchors on an open path, size is 3, so t=0.5 gives 1.5, which is segment 1 at
        // local time 0.5; t=1 gives index 3 at time 0, where the Bezier returns the last anchor
        // exactly even though the next index wraps to 0.
        int posIdx = Mathf.FloorToInt(t * size);

        float time = t * size - posIdx;
        Vector3 point0 = mPathPoints[CheckWithinArray(posIdx, mPathPoints.Count)].GetPosition();
        Vector3 anchor1 = mPathPoints[CheckWithinArray(posIdx, mPathPoints.Count)].GetNextPointPosition();

        Vector3 anchor2 = mPathPoints[CheckWithinArray(posIdx + 1, mPathPoints.Count)].GetPrevPointPosition();
        Vector3 point3 = mPathPoints[CheckWithinArray(posIdx + 1, mPathPoints.Count)].GetPosition();


        return DoBezierFor4Points(time, point0, anchor1, anchor2, point3);

    }

    #region may be not used
    /*
    * path equasion for animating objects along path
    * 
    * returns position on 3D space
    */
    public Vector3 GetNextPointByTimeAndDistance(Vector3 currPoint, float startTime, float targetDistance, out float nextTime)
    {
        // Searches forward from startTime for the point at straight-line distance targetDistance
        // from currPoint. The first step in t is targetDistance/totalLength; each overshoot flips
        // direction and halves the step, and a sample worse than the best so far halves the step
        // without being accepted.
        Vector3 nextPoint = currPoint;

        float iter = targetDistance / totalLength;
        float sign = 1.0f;
        float currDistance = 0;
        float diff = 0;
        float minDiff = targetDistance;
        float tolerance = ONE_OVER_NUM;

        nextTime = startTime;

        int iterCount = 0;
        int maxIterCount = 10;

        // Stops after 10 tries, once within 0.001 of the target, or when the accepted t reaches
        // 0.995; nextTime holds the last accepted t.
        do
        {
            iterCount++;
            float val = Mathf.Clamp01(nextTime + (iter * sign));
            nextPoint = GetPointAt(val);
            currDistance = Vector3.Distance(currPoint, nextPoint);
            diff = Mathf.Abs(currDistance - targetDistance);
            if (minDiff < diff)
            {
                iter *= 0.5f;
            }
            else
            {
                if (sign > 0)
                {
                    if (currDistance > targetDistance)
                    {
                        sign *= -1;
                        iter *= 0.5f;
                    }
                }
                else
                {
                    if (currDistance < targetDistance)
                    {
                        sign *= -1;
                        iter *= 0.5f;
                    }
                }
                minDiff = diff;
                nextTime = val;
            }

        } while (iterCount < maxIterCount && (diff > tolerance && nextTime < 0.995f));

        return nextPoint;
    }

    public void Reverse()
    {
        if (!CanMove)
        {
            return;
        }

        SetupPath();
    }

    #endregion
    
    #region protected member functions

    /// <summary>
    /// Draws the curve as 1000 short lines through the DebugRenderer singleton, then flushes them
    /// with Render3d; stopping below 0.999 keeps each second sample near 1.
    /// </summary>
    protected virtual void ShowPath3d(Color color)
    {
        //lines
        for (float t = 0; t < 0.999f; t += ONE_OVER_NUM)
        {
            Singleton<DebugRenderer>.Instance.Line3d(
                GetPointAt(t), GetPointAt(t + ONE_OVER_NUM), color);
        }
        Singleton<DebugRenderer>.Instance.Render3d();
    }

    protected virtual void OnSetupDone() { }

    protected virtual void OnDestroy()
    {
        if (mPathPoints != null)
        {
            mPathPoints.Clear();
        }

        if (mAddedPoints != null)
        {
            mAddedPoints.Clear();
        }

        distanceArray = null;
        timeArray = null;
        mAddedPoints = null;
    }
    protected virtual void InternalUpdate(float deltaTime) { }
    #endregion

    #region private member functions
    /// <summary>
    /// Rebuilds the path on every gizmo pass so that editor changes to child objects show at once;
    /// the global and per-path flags gate the drawing.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (!Globals.sDrawGizmos || !mDrawGizmos)
        {
            return;
        }

        SetupPath();
        if (mPathPoints.Count == 0)
        {
            return;
        }

        if (mZTestEnabled)
        {
            ShowPath3d(mColor);
        }
        else
        {
            for (float t = 0; t < 0.999f; t += ONE_OVER_NUM)
            {
                Debug.DrawLine(GetPointAt(t), GetPointAt(t + ONE_OVER_NUM), mColor);
            }
        }
    }

    private void Update()
    {
        InternalUpdate(Time.deltaTime);
    }

    /// <summary>
    /// Wraps only indices at or past c: (4, 4) gives 0 and (5, 4) gives 1, while smaller indices
    /// pass through unchanged.
    /// </summary>
    private int CheckWithinArray(int x, int c)
    {
        if (x >= c)
        {
            return (x % c);
        }

        return x;
    }

    /// <summary>
    /// Evaluates the cubic Bezier in Bernstein form, (1-t)^3 p0 + 3t(1-t)^2 p1 + 3t^2(1-t) p2 + t^3
    /// p3. At t=0.5 the weights are 1/8, 3/8, 3/8 and 1/8, and t=0 or 1 returns p0 or p3 exactly.
    /// </summary>
    private Vector3 DoBezierFor4Points(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        Vector3 p = Vector3.zero;
        float ONE_MINUS_TIME = 1 - t;

        p += p0 * ONE_MINUS_TIME * ONE_MINUS_TIME * ONE_MINUS_TIME;
        p += p1 * t * 3 * ONE_MINUS_TIME * ONE_MINUS_TIME;
        p += p2 * 3 * t * t * ONE_MINUS_TIME;
        p += p3 * t * t * t;

        return p;
    }

    private float FindTimePointAlongeSplineAtDistance(float distance)
    {
        // Wraps distance into the table's length: with MaxDistance 10, 23 becomes 3 and -3 becomes
        // 7.
        distance %= MaxDistance;
        if (distance < 0)
        {
            distance = MaxDistance + distance;
        }
        float time = 0;

        // Returns the time of the first entry whose distance exceeds the target, or the last
        // entry's time when none does.
        for (int i = 0; i < NUMBER_OF_ARRAY; ++i)
        {
            time = timeArray[i];
            if (distance < distanceArray[i])
            {
                break;
            }
        }

        return time;
    }

    // Look up the distance from the start of the spline to a given time
    private float LookupDistanceOfExistingTime(float time)
    {
        // The remainder maps 1.0 to 0, so the end of the path is looked up as its start. The scan
        // returns the distance of the first entry with a greater time, or else the last entry's
        // distance.
        time = (time % 1.0f);

        float distance = 0;

        for (int i = 0; i < NUMBER_OF_ARRAY; i++)
        {
            distance = distanceArray[i];
            if (time < timeArray[i])
            {
                break;
            }
        }

        return distance;
    }
    #endregion

    #region properties
    public bool CanMove
    {
        get { return true; }
    }

    public HdPathLocator[] PathLocators
    {
        get { return locators; }
    }

    public float TotalLength
    {
        get
        {
            return totalLength;
        }
    }

    private float totalLength;
    #endregion

    #region private member functions
    private void SetupPath()
    {
        // The anchor list and locators are reset before rescanning, so repeated calls never
        // duplicate points.
        mPathPoints.Clear();
        locators = null;

        // The list holds this object's own transform and all its descendants; only direct children
        // become anchors, and the one named "Locators" supplies locators instead.
        List<Component> allTransforms = new List<Component>(GetComponentsInChildren(typeof(Transform)));

        //Convert the components into a list of transforms.
        List<Transform> transforms = allTransforms.ConvertAll<Transform>(delegate(Component c)
        {
            return c as Transform;
        });

        for (int i = 0; i < transforms.Count; i++)
        {
            if (transforms[i].name == "Locators")
            {
                locators = transforms[i].gameObject.GetComponentsInChildren<HdPathLocator>();
            }
            else if (transforms[i].parent != null && transforms[i].parent.gameObject == this.gameObject)
            {
                PathPoint nextPoint = new PathPoint(transforms[i].gameObject);
                mPathPoints.Add(nextPoint);
            }
        }

        string PREV = "Prev";
        string NEXT = "Next";

        // Matches each anchor to its direct children named "Prev" and "Next"; other children are
        // ignored, and an anchor missing one keeps a null handle.
        for (int i = 0; i < mPathPoints.Count; i++)
        {
            for (int j = 0; j < transforms.Count; j++)
            {
                if (transforms[j].parent != null && transforms[j].parent.gameObject == mPathPoints[i].mPoint)
                {
                    if (transforms[j].name == PREV)
                    {
                        mPathPoints[i].prevPoint = transforms[j];
                    }
                    else if (transforms[j].name == NEXT)
                    {
                        mPathPoints[i].nextPoint = transforms[j];
                    }
                }
            }
        }

        // Path order is the anchors' name order by string comparison, so "P10" sorts before "P2";
        // zero-padded names keep numeric order.
        mPathPoints.Sort(delegate(PathPoint a, PathPoint b) { return a.mPoint.name.CompareTo(b.mPoint.name); });

        if (locators != null)
        {
            for (int i = 0; i < locators.Length; i++)
            {
                locators[i].Init(this);
            }
        }

        //calculate total path length on each setup; a path without points keeps its length.
        if (mPathPoints.Count > 0)
        {
            // Measuring from time 0 makes totalLength the sampled length of the whole curve, which
            // GetNextPointByTimeAndDistance uses to size its first step.
            totalLength = GetDistanceToEndFromPoint(0);
        }

        OnSetupDone();
    }
    /**
     * ITEM.PORTAL.DISTANCE
     */
    public float GetDistanceToEndFromPoint(float time)
    {
        // Takes a path time, samples the curve every 0.05 in t and sums the chords, which slightly
        // undercounts curved lengths. From 0 that is 20 chords, and from 0.9 the samples are 0.95
        // and 1.0.
        float t = time;
        float distance = 0;

        Vector3 lastPos = GetPointAt(t);
        float step = 0.05f;
        while (t < 1)
        {
            t = Mathf.Min(t + step, 1);
            {
                Vector3 currPos = GetPointAt(t);
                distance += Vector3.Distance(lastPos, currPos);
                lastPos = currPos;
                if (t == 1)
                {
                    break;
                }
            }
        }

        return distance;
    }

    /// <summary>
    /// Returns null when no locator has the name, or when SetupPath found no "Locators" child.
    /// </summary>
    public HdPathLocator FindLocator(string name)
    {
        if (locators == null)
        {
            return null;
        }
        foreach (HdPathLocator it in locators)
        {
            if (it.gameObject.name == name)
            {
                return it;
            }
        }
        return null;
    }

    public List<T> getLocatorComponents<T>()
        where T : HdPathLocator
    {
        if (locators != null)
        {
            List<T> components = new List<T>();
            foreach (HdPathLocator locator in locators)
            {
                // Requires an exact type match, so locators of a subclass of T are left out.
                if (locator.GetType() == typeof(T))
                {
                    components.Add(locator as T);
                }
            }

            // An empty result comes back as null rather than as an empty list, as it does for a
            // path without locators.
            if (components.Count > 0)
            {
                return components;
            }
        }

        return null;
    }
    #endregion
}
