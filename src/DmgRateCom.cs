/*
 * Holds a damage multiplier for an attack box; 1 leaves damage unchanged.
 */
using UnityEngine;

// 攻擊框上的傷害倍率
public class DmgRateCom : MonoBehaviour
{
    public float rate = 1;
}
