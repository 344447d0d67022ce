/*
 * Only named integer constants are declared here, with no logic.
 */
using UnityEngine;

public class SettleConstants
{
    public const int DRAW = 0;
    public const int GUN = 1;
    public const int CATCH_GUN = 2;
    public const int SELF_FEEL = 3;
    public const int PASSIVE_FEEL = 4;
    /// <summary>
    /// Each _1/_12 pair differs by 11, and each pair starts 20 above the previous one (11, 31, 51,
    /// 71, 91, 111). None of these values collide with 0–4 or with each other.
    /// </summary>
    public const int GANG_GUN_1 = 11;
    public const int GANG_GUN_12 = 22;
    public const int CATCH_GANG_GUN_1 = 31;
    public const int CATCH_GANG_GUN_12 = 42;
    public const int GANG_FLOWER_1 = 51;
    public const int GANG_FLOWER_12 = 62;
    public const int PASSIVE_GANG_FLOWER_1 = 71;
    public const int PASSIVE_GANG_FLOWER_12 = 82;

    public const int BA_GANG_GUN_1 = 91;
    public const int BA_GANG_GUN_12 = 102;
    public const int CATCH_BA_GANG_1 = 111;
    public const int CATCH_BA_GANG_12 = 122;

}
