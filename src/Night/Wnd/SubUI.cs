/*
 * Base for sub-panels that live inside a parent window. The constructor loads a prefab from the
 * UI_FULL bank, parents it and hides it. The owning window then calls show, open and work on it.
 * Other panels also call FindChild directly to look up their named parts.
 */
using UnityEngine;

namespace Night
{
    // 視窗裡的子介面: 自己的 prefab 掛在父物件下, 由父視窗開關與驅動
    public class SubUI
    {
        protected GameObject goUI;
        public bool bShow;

        public SubUI(GameObject goParent, string prefabName)
        {
            Object prefab = AssetPrefabMan.loadPrefab(AssetPrefabMan.BANK.UI_FULL, prefabName);
            // A missing prefab yields an empty object with the same name, so goUI is never null
            // and show can always run.
            if (prefab != null)
                goUI = (GameObject)Object.Instantiate(prefab);
            else
                goUI = new GameObject(prefabName);
            if (goParent != null)
                goUI.transform.parent = goParent.transform;
            show(false);
        }

        // 找子物件; prefab 裡沒有時以 Transform.Find 取 (空白的 prefab 給空白的子物件), 再沒有就補一個空的
        public static GameObject FindChild(GameObject goParent, string childName)
        {
            GameObject go = UnityUtility.findChildR(goParent, childName);
            if (go != null)
                return go;
            Transform tf = goParent != null ? goParent.transform.Find(childName) : null;
            if (tf != null)
                return tf.gameObject;
            // As a last resort an empty child is created and parented, so FindChild never returns
            // null and callers can use its result directly.
            go = new GameObject(childName);
            if (goParent != null)
                go.transform.parent = goParent.transform;
            return go;
        }

        public GameObject getChild(string childName)
        {
            return FindChild(goUI, childName);
        }

        public void setChildIcon(string childName, string iconPathName)
        {
            GameObject child = getChild(childName);
            if (child != null)
                child.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(iconPathName);
        }

        public virtual void show(bool b)
        {
            bShow = b;
            goUI.SetActive(b);
        }

        public virtual void open()
        {
            show(true);
        }

        public virtual void work(KeyMan keyMan)
        {
        }
    }
}
