/*
 * Declares enumerations for wrestler behavior, states and actions, match setup modes, hitbox zones
 * and win types.
 */
using UnityEngine;

public enum AggressionType
{
    Passive,
    SlightlyAggressive,
    Aggressive,
    HighlyAggressive
}

public enum CustomMode
{
    Default,
    Custom
}

public enum DifficultyMode
{
    /// <summary>
    /// Numbering starts at 1, so a zero value matches no difficulty.
    /// </summary>
    Easy = 1,
    Normal,
    Hard
}

public enum DirectionType
{
    /// <summary>
    /// Starts at 1, leaving zero as no direction.
    /// </summary>
    Left = 1,
    Right
}

public enum HitboxType
{
    None,
    High,
    Middle
}

public enum IntellectType
{
    Dumb,
    Average,
    Smart
}

public enum MoveDirection
{
    None,
    Forward,
    Backward
}

public enum NetworkMode
{
    Offline,
    Online
}

public enum PickMode
{
    FreePick,
    AutoPick
}

public enum PlayerMode
{
    AI,
    Player
}

/// <summary>
/// First starts at 9, so casts from player indexes 0 or 1 match neither fighter; None (0) is no one.
/// </summary>
public enum PlayerNumber
{
    None = 0,
    First = 9,
    Second
}

public enum RoffoMode
{
    Charge,
    Prepare,
    Smash
}

public enum WinType
{
    None = 0,
    /// <summary>
    /// Knockout is pinned to 1, so Knockdown and Timeout follow as 2 and 3.
    /// </summary>
    Knockout = 1,
    Knockdown,
    Timeout
}

public enum WrestlerAction
{
    Neutral,
    Attack,
    Dodge
}

public enum WrestlerState
{
    Idle,
    Lewato,
    Roffo,
    Extras,
    Standby
}
