/*
 * Holds the current item category for a shop page and cycles it with the previous and next
 * category keys, wrapping between ALL and RING. Changing it sets bChangeCategory, which the owner
 * reads and clears, and refreshes the translated name label when one was found.
 */
using UnityEngine;
using TMPro;

namespace Night
{
    // 物品分類的頁籤: 切換鍵換上一類/下一類
    public class ShopCategoryUI
    {
        public enum CATEGORY
        {
            ALL = 0,
            CONSUME,
            SPELL,
            CRAFT,
            WEAPON,
            ARMOR,
            RING,
            COUNT,
        };

        /// <summary>
        /// Indexed by the CATEGORY value, so its order must follow the enum; COUNT has no entry.
        /// </summary>
        public string[] vName = { "全部", "消耗品", "法術", "鍛造", "武器", "防具", "戒指" };
        public CATEGORY category = CATEGORY.ALL;
        public bool bChangeCategory;
        TextMeshPro tmName;

        public ShopCategoryUI(GameObject goCategory)
        {
            GameObject goName = SubUI.FindChild(goCategory, "NAME");
            if (goName != null)
                tmName = goName.GetComponent<TextMeshPro>();
            update();
        }

        void update()
        {
            if (tmName != null)
                tmName.text = Talribex.Text.TextTrans.Find(vName[(int)category]);
        }

        void setCategory(CATEGORY c)
        {
            // Picking the category already shown leaves bChangeCategory untouched.
            if (category == c)
                return;
            category = c;
            bChangeCategory = true;
            update();
        }

        public void work(KeyMan keyMan, float timePass)
        {
            update();
            if (keyMan.isBufferPreCategory())
            {
                GameUI.PlaySound(GameUI.SOUND.PAGE_UP);
                // From ALL the previous key wraps to RING; the next key wraps RING back to ALL.
                setCategory(category == CATEGORY.ALL ? CATEGORY.RING : category - 1);
            }
            else if (keyMan.isBufferNextCategory())
            {
                GameUI.PlaySound(GameUI.SOUND.PAGE_DOWN);
                setCategory(category == CATEGORY.RING ? CATEGORY.ALL : category + 1);
            }
        }
    }
}
