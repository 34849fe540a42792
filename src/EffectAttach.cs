/*
 * Shows or hides an effect's GameObject, calling SetActive only when the state actually changes.
 */
using UnityEngine;

// 掛在動畫上的特效, 可以開關
public class EffectAttach : MonoBehaviour
{
    public void checkShow(bool bShow)
    {
        if (gameObject.activeSelf != bShow)
        {
            gameObject.SetActive(bShow);
        }
    }
}
