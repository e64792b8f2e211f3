/// <summary>
/// Abstract base whose windows report the Screen depth-order priority.
/// </summary>
public abstract class NUIScreen : NUIWindow
{
	protected NUIScreen()
	{
	}

	public override NUIWindow.DepthOrderPriority GetDepthOrderPriority()
	{
		return NUIWindow.DepthOrderPriority.Screen;
	}
}
