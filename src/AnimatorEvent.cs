public class AnimatorEvent
{
	public AnimatorEventType type;
	public int value;

	public AnimatorEvent(AnimatorEventType type, int value)
	{
		this.type = type;
		this.value = value;
	}
}

public enum AnimatorEventType
{
	Shoot
}
