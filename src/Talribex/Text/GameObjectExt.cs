/*
 * Extension that lets any GameObject call UnityUtility.findChildR as go.findChildR(name).
 */
using UnityEngine;

namespace Talribex.Text
{
    public static class GameObjectExt
    {
        // 依名稱往下層遞迴找子物件
        public static GameObject findChildR(this GameObject go, string name)
        {
            return UnityUtility.findChildR(go, name);
        }
    }
}
