/// <summary>
/// Progress bar with a backing sprite that adds nothing to UIProgressBarWithBack.
/// </summary>
public class DiscreteProgressBar : UIProgressBarWithBack
{
}
