using UnityEngine;

/// <summary>
/// A tooltip with a value range for the inspector, like the engine's Tooltip and Range together.
/// </summary>
public class RangedTooltipAttribute : PropertyAttribute
{
    public readonly string tooltip;
    public readonly float min;
    public readonly float max;

    public RangedTooltipAttribute(string tooltip, float min, float max)
    {
        this.tooltip = tooltip;
        this.min = min;
        this.max = max;
    }

    public RangedTooltipAttribute(string tooltip, int min, int max) : this(tooltip, (float)min, (float)max)
    {
    }
}
