/*
 * Extends CharacterData with five GameObject references for body parts and an explosion sound
 * name.
 */
using UnityEngine;

public class SpiderTankData : CharacterData
{
    public GameObject m_neck;
    public GameObject m_head;
    public GameObject m_leftElbow;
    public GameObject m_rightElbow;
    public GameObject m_weakSpot;

    public string explosionSound;
}
