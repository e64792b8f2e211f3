/*
 * Path between two player covers. At Start, its first and last points in name order are snapped to
 * the covers' inside positions, and the path is then registered on its origin cover. InitByMission
 * initialises the path and starts event loading on each PathEventLocator.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerPath : HdPath {

	[SerializeField]
	Cover m_originCover;
	
	[SerializeField]
	Cover m_destinationCover;

	void Awake ()
	{
		HdDebug.Assert(m_destinationCover != null, " No destination Cover for" + name);
		HdDebug.Assert(m_originCover != null, " No origin Cover for" + name);
	}
	void Start ()
	{
		List<HdPathPoint> points = new List<HdPathPoint>(GetComponentsInChildren<HdPathPoint>());
		// Points are ordered by name as strings, so Point10 sorts before Point2.
		points.Sort((a, b) => a.name.CompareTo(b.name));
		points[0].transform.position = m_originCover.inside.position;
		points[points.Count - 1].transform.position = m_destinationCover.inside.position;

		m_originCover.AddPath(this);
	}
	
	public void InitByMission(MissionData currentMissionData)
	{
		Init();
		
		if (locators != null && locators.Length > 0)
		{
			foreach (HdPathLocator locator in locators)
			{
				if (locator is PathEventLocator)
				{
					(locator as PathEventLocator).InitEventData(currentMissionData);
				}
			}
		}
	}
	
	public Cover OriginCover
	{
		get {
			return m_originCover;
		}
	}

	public Cover DestinationCover
	{
		get
		{
			return m_destinationCover;
		}
	}
}
