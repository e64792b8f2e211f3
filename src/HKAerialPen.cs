/*
 * Aerial pen that caches the HKAerialPath objects leading from it to its connectors and picks
 * random routes and neighbours from them. Awake scans every HKAerialPath in the scene once and
 * keeps those whose origin is this pen and whose destination is one of its connectors, and
 * GetPathToTargetPen chooses from that cache. GetRandomConnectorHkPen picks a free neighbouring
 * HKAerialPen whose move-and-shoot flag matches the request, avoids the previous pen when it can,
 * and prefers pens whose patrol flag fits the current war state.
 */
using UnityEngine;
using System.Collections.Generic;

public class HKAerialPen : HdPen {

    [SerializeField]
    bool m_canHoverAndShoot = false;
    [SerializeField]
    bool m_canMoveAndShoot = false;

    List<HKAerialPath> mPathsToConnectors;

    protected override void Awake()
    {
        base.Awake();

        // The path cache is only built when connectors exist, so GetPathToTargetPen relies on this
        // pen having connectors.
        if (connectors.Length > 0)
        {
            mPathsToConnectors = new List<HKAerialPath>();
            HKAerialPath[] allPaths = GameObject.FindObjectsOfType<HKAerialPath>();
            foreach (HKAerialPath path in allPaths)
            {
                if (path.OriginPen == this)
                {
                    foreach (Locator connector in connectors)
                    {
                        if (connector == path.DestinationPen)
                        {
                            mPathsToConnectors.Add(path);
                        }
                    }
                }
            }
        }
    }

    public HKAerialPath GetPathToTargetPen(HKAerialPath lastPath, HKAerialPen targetPen)
    {
        List<HKAerialPath> matchedPaths = new List<HKAerialPath>();
        foreach (HKAerialPath path in mPathsToConnectors)
        {
            if (path.DestinationPen == targetPen)
            {
                matchedPaths.Add(path);
            }
        }

        if (matchedPaths.Count == 0)
        {
            return null;
        }

        // With several matches, the path used last is dropped so the route varies: for example,
        // paths A and B with lastPath A leave only B.
        if (matchedPaths.Count > 1 && lastPath != null)
        {
            foreach (HKAerialPath path in matchedPaths)
            {
                if (path == lastPath)
                {
                    matchedPaths.Remove(lastPath);
                    break;
                }
            }
        }

        return matchedPaths[Random.Range(0, matchedPaths.Count)];
    }

    public HKAerialPen GetRandomConnectorHkPen(HKAerialPen lastPen, bool canShoot)
    {
        if (connectors.Length == 0)
        {
            return null;
        }

        List<HKAerialPen> validConnectors = new List<HKAerialPen>();
        foreach (Locator connector in connectors)
        {
            HKAerialPen hkPen = connector as HKAerialPen;

            if (hkPen != null && hkPen.IsFreeToOccupy() && hkPen.CanMoveAndShoot == canShoot)
            {
                validConnectors.Add(hkPen);
            }
        }

        if (validConnectors.Count == 0)
        {
            return null;
        }

        // Same exclusion of the previous choice, applied only while another candidate remains.
        if (validConnectors.Count > 1)
        {
            foreach (HKAerialPen pen in validConnectors)
            {
                if (pen == lastPen)
                {
                    validConnectors.Remove(lastPen);
                    break;
                }
            }
        }

        // Prefer patrol pens when war state is off and non-patrol pens when it is on, and fall
        // back to any valid pen if none fits.
        List<HKAerialPen> filteredPens = validConnectors.FindAll(a =>
            a is HdPen && a.m_isPatrol == !Scene.WarStateEnabled);
        if (filteredPens.Count > 0)
        {
            return Util.RandomFrom(filteredPens);
        }

        return Util.RandomFrom(validConnectors);
    }

    public bool CanHoverAndShoot
    {
        get { return m_canHoverAndShoot; }
    }

    public bool CanMoveAndShoot
    {
        get { return m_canMoveAndShoot; }
    }
}
