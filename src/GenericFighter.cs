/// <summary>
/// A squad member who fights beside the player.
/// </summary>
public class GenericFighter : Character
{
}
