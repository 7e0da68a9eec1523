/// <summary>
/// Where a bullet stands with the player's zones and taps. A bullet just spawned is active.
/// </summary>
public enum BulletStates
{
    active,
    inNearMissZone,
    inPointZone,
    markForDeletion,
    reversed,
    inactive
}
