/// <summary>
/// Where frame rate and memory samples are kept.
/// </summary>
public abstract class FPSMemStoreAbstract
{
	public abstract void Store(FPSMemRecord[] records);
}
