using UnityEngine;

/// <summary>
/// Shows a serialized field greyed out in the inspector.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{
}

/// <summary>
/// A slider between min and max for a number field in the inspector.
/// </summary>
public class MyRangeAttribute : PropertyAttribute
{
	public readonly float min;
	public readonly float max;

	public MyRangeAttribute(float min, float max)
	{
		this.min = min;
		this.max = max;
	}
}

/// <summary>
/// An inspector button, drawn in place of the field, that calls the named method.
/// </summary>
public class ButtonAttribute : PropertyAttribute
{
	public readonly string label;
	public readonly string methodName;

	public ButtonAttribute(string label, string methodName)
	{
		this.label = label;
		this.methodName = methodName;
	}
}

/// <summary>
/// A mask drawer for a [Flags] enum field.
/// </summary>
public class EnumFlagsAttribute : PropertyAttribute
{
}
