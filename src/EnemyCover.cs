using System.Collections.Generic;

/// <summary>
/// A cover for enemies; every live one is listed in All for the enemies to choose from.
/// </summary>
public class EnemyCover : Cover
{
    public static readonly List<EnemyCover> All = new List<EnemyCover>();

    protected override void Awake()
    {
        base.Awake();
        All.Add(this);
    }

    protected override void OnDestroy()
    {
        All.Remove(this);
        base.OnDestroy();
    }
}
