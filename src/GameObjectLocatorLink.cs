using UnityEngine;

/// <summary>
/// Ties a game object to the locator that owns it.
/// </summary>
public class GameObjectLocatorLink
{
    public GameObjectLocatorLink(GameObject gameObject, Locator locator)
    {
        GameObject = gameObject;
        Locator = locator;
    }

    public GameObject GameObject { get; private set; }

    public Locator Locator { get; private set; }

    public void SetLocator(Locator locator)
    {
        Locator = locator;
    }
}
