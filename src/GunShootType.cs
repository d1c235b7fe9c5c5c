/*
 * Enumerates five gun firing modes with explicit values from 0 to 4.
 */
using UnityEngine;

public enum GunShootType
{
    单点追踪 = 0,
    散弹 = 1,
    闪电链 = 2,
    曲线追踪 = 3,
    单点追踪爆炸 = 4,
}
