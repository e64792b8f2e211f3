using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The mission scene's manager, present while a mission scene is loaded.
/// </summary>
public class Scene : MonoBehaviour
{
    public static Scene inst { get; private set; }

    public static Mission Mission { get; set; }

    // Whether the enemies are fighting rather than patrolling.
    public static bool WarStateEnabled { get; set; }

    public bool IsGameStarted { get; set; }

    public GameCamera gameCamera;
    public UnityEngine.Camera mainCamera;
    public Character player;
    public GamePostEffects postEffects;
    public Material[] characterMaterials = new Material[0];
    public Hive hive;

    private List<Character> _charsAll = new List<Character>();
    private List<Character> _enemies = new List<Character>();

    // The active characters of the scene, and the enemies among them.
    public static List<Character> CharsAll
    {
        get { return inst._charsAll; }
    }

    public static List<Character> Enemies
    {
        get { return inst._enemies; }
    }

    public static Hive Hive
    {
        get { return inst.hive; }
    }

    public static GamePostEffects PostEffects
    {
        get { return inst.postEffects; }
    }

    public static GameCamera Camera
    {
        get { return inst.gameCamera; }
    }

    public static UnityEngine.Camera MainCamera
    {
        get { return inst.mainCamera; }
    }

    public static Character Player
    {
        get { return inst.player; }
    }

    /// <summary>
    /// The scene's character material of that name, or null when it has none.
    /// </summary>
    public Material TryGetCharacterMaterial(string name)
    {
        foreach (Material material in characterMaterials)
        {
            if (material.name == name)
            {
                return material;
            }
        }
        return null;
    }

    public static bool Exists()
    {
        return inst != null;
    }

    private void Awake()
    {
        inst = this;
    }

    private void OnDestroy()
    {
        if (inst == this)
        {
            inst = null;
            Mission = null;
        }
    }
}
