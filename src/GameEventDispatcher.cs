using UnityEngine;

public static class GameEventDispatcher
{
	/// <summary>
	/// Hands evt to the behaviours on target's object.
	/// </summary>
	public static void dispatcherEvent(Component target, AnimatorEvent evt)
	{
		target.SendMessage("OnAnimatorEvent", evt);
	}
}
