/// <summary>
/// States of a GameAction, in the order it passes through them.
/// </summary>
public enum ActionState
{
	Created,
	Started,
	Finished,
	Terminated,
}
