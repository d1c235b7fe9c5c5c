using UnityEngine;

/// <summary>
/// The label a field shows in the inspector.
/// </summary>
public class DortanorInspectorLabelAttribute : PropertyAttribute
{
	public string label;

	public DortanorInspectorLabelAttribute(string label)
	{
		this.label = label;
	}
}
