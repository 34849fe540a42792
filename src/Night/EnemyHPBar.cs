/*
 * Creates one instance of the UI/EnemyHPBar prefab, hidden at first, and lets callers show, hide
 * or destroy it. If the prefab cannot be loaded, every call does nothing.
 */
using UnityEngine;

namespace Night
{
    // 怪物頭上的血條
    public class EnemyHPBar
    {
        const string PREFAB_NAME = "UI/EnemyHPBar";
        GameObject goBar;

        public EnemyHPBar()
        {
            GameObject prefab = Resources.Load<GameObject>(PREFAB_NAME);
            if (prefab != null)
            {
                goBar = Object.Instantiate(prefab);
                goBar.SetActive(false);
            }
        }

        public void show(bool bShow)
        {
            if (goBar != null)
            {
                goBar.SetActive(bShow);
            }
        }

        public void release()
        {
            if (goBar != null)
            {
                Object.Destroy(goBar);
                // Cleared after Destroy so that a second release, or a later show, does nothing.
                goBar = null;
            }
        }
    }
}
