/*
 * Maps each post effect type to its settings component, taken from this GameObject and, when set,
 * from the SharedConfiguration's GameObject. Settings components raise a dirty flag as they are
 * created or destroyed. GetSettings, GetPostEffectTypes and Clone rebuild the map first while that
 * flag is set. Blend2PostProcessConfigurations writes a blend of two other configurations into
 * this one's components, and Clone copies every component onto a new GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Renneren/PostProcess/PostProcessConfiguration")]
[ExecuteInEditMode]
public class PostProcessConfiguration : MonoBehaviour
{
    public PostProcessConfiguration SharedConfiguration;

    private Dictionary<Type, PostEffectSettings> _currentSettings = new Dictionary<Type, PostEffectSettings>();

    private bool _settingsChanged = true;
    internal bool SettingsChanged
    {
        get
        {
            // A change on the shared object also counts as a change here, so this configuration
            // rebuilds to pick up the shared settings.
            return _settingsChanged || (null != SharedConfiguration && SharedConfiguration._settingsChanged);
        }
    }

    internal void Init()
    {
        _currentSettings.Clear();
        AddSettingsFromComponents(gameObject);
        if (SharedConfiguration != null)
        {
            AddSettingsFromComponents(SharedConfiguration.gameObject);
            // Init clears the shared object's flag along with its own.
            SharedConfiguration._settingsChanged = false;
        }
        _settingsChanged = false;
    }

    private void AddSettingsFromComponents(GameObject go)
    {
        PostEffectSettings[] sett = go.GetComponents<PostEffectSettings>();
        for (int i = 0; i < sett.GetLength(0); i++)
        {
            // Dictionary.Add throws ArgumentException when two components report the same effect
            // type, including one on this object and one on the shared object.
            _currentSettings.Add(sett[i].GetPostEffectType(), sett[i]);
        }
    }

    internal void AddSettings(PostEffectSettings sett)
    {
        // Only the flag is raised; the map is not edited here but rebuilt from the components on
        // the next lookup.
        _settingsChanged = true;
    }

    internal void RemoveSettings(PostEffectSettings sett)
    {
        _settingsChanged = true;
    }

    internal PostEffectSettings GetSettings(Type type)
    {
        if (SettingsChanged)
        {
            Init();
        }
        PostEffectSettings result = null ;
        // A type with no settings leaves result at null.
        _currentSettings.TryGetValue(type, out result);
        return result;
    }

    internal List<Type> GetPostEffectTypes()
    {
        if (SettingsChanged)
        {
            Init();
        }

        return new List<Type>(_currentSettings.Keys);
    }

    internal void Blend2PostProcessConfigurations(PostProcessConfiguration confFrom, PostProcessConfiguration confTo,
                                                float lerpTime)
    {
        // Clamp01 turns a factor of 1.3 from an overshooting frame into 1.
        lerpTime = Mathf.Clamp01(lerpTime);
        foreach (KeyValuePair<Type, PostEffectSettings> settPair in _currentSettings)
        {
            // Every type in this map must exist in both confFrom and confTo, since the base Blend
            // reads enabled from both components.
            settPair.Value.Blend(confFrom.GetSettings(settPair.Key), confTo.GetSettings(settPair.Key), lerpTime);
        }
    }

    internal PostProcessConfiguration Clone()
    {
        // The new GameObject takes this configuration's name and starts with only a
        // PostProcessConfiguration.
        GameObject go = new GameObject(name, typeof(PostProcessConfiguration));

        PostProcessConfiguration conf = go.GetComponent<PostProcessConfiguration>();
        if (SettingsChanged)
        {
            Init();
        }
        foreach (KeyValuePair<Type, PostEffectSettings> settPair in _currentSettings)
        {
            // Settings from the shared configuration are copied onto the clone too, so the clone
            // needs no SharedConfiguration and a blend never writes into the shared settings.
            PostEffectSettings sett = (PostEffectSettings)conf.gameObject.AddComponent(settPair.Value.GetType().ToString());
            settPair.Value.Clone(sett);
        }
        return conf;
    }
}
