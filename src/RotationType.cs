using UnityEngine;

/// <summary>
/// Defines the direction objects can be rotated towards.
/// </summary>
public enum RotationType
{
    /// <summary>
    /// Saved as ints: ClockWise is 0 and CounterClockWise is 1. Keep this order.
    /// </summary>
    ClockWise,
    CounterClockWise
}
