/// <summary>
/// What a TransitionDataSO tween animates: LocalMove the transform's local position, Fade a CanvasGroup's alpha.
/// </summary>
public enum TransitionAnimationType
{
	LocalMove,
	Fade
}
