/*
 * Lets an effect report a collision only after a delay: setClock fixes the start time, and
 * checkCollide then returns the first child BoxCollider2D that the rect overlaps.
 */
using UnityEngine;
using Rect = Talribex.Geometry.Rect;

// 特效上的碰撞框: 延遲時間過後才有作用
public class CollideCom : MonoBehaviour
{
    float beginTime;

    public void setClock(float delayTime)
    {
        beginTime = Time.time + delayTime;
    }

    // 傳回碰到的框, 沒碰到為 null
    public BoxCollider2D checkCollide(Rect rect)
    {
        // With no setClock call, beginTime stays 0, so checks work at once.
        if (Time.time < beginTime)
        {
            return null;
        }
        BoxCollider2D[] vBox2D = GetComponentsInChildren<BoxCollider2D>();
        for (int i = 0; i < vBox2D.Length; i++)
        {
            if (rect.isOverlap(vBox2D[i]))
            {
                return vBox2D[i];
            }
        }
        return null;
    }
}
