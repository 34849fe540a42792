/*
 * Wraps one menu entry's group object: it collects every TextMesh and TextMeshPro under it, writes
 * text to the first of each, and colours all of them; fnItem is the entry's own action, run by
 * MenuCom on confirm.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuComItem {
    private TextMesh[]      vTextMesh;
    private TextMeshPro[] vTextMeshPro;
    public  MenuCom.FN_MENU_ITEM   fnItem;

    public MenuComItem(GameObject goGroup) {
        vTextMesh     = goGroup.GetComponentsInChildren<TextMesh>();
        vTextMeshPro = goGroup.GetComponentsInChildren<TextMeshPro>();
    }

    public void setText(string txt) {
        if (vTextMesh != null && vTextMesh.Length >= 1) {
            vTextMesh[0].text = txt;
        }
        
        if (vTextMeshPro != null && vTextMeshPro.Length >= 1) {
            vTextMeshPro[0].text = txt;
        }
    }

    public void update(bool bFocus, MenuCom menuCom) {
        if (vTextMesh != null) {
            // Only a focused entry with fnItem gets the normal colour; an entry without fnItem
            // stays gray even when selected.
            if (bFocus && fnItem != null) {
                for (int i = 0; i < vTextMesh.Length; i++) {
                    vTextMesh[i].color = menuCom.textColorNormal;
                }

                for (int i = 0; i < vTextMeshPro.Length; i++) {
                    vTextMeshPro[i].color = menuCom.textColorNormal;
                }
            } else {
                for (int i = 0; i < vTextMesh.Length; i++) {
                    vTextMesh[i].color = menuCom.textColorGray;
                }

                for (int i = 0; i < vTextMeshPro.Length; i++) {
                    vTextMeshPro[i].color = menuCom.textColorGray;
                }
            }
        }
    }
}
