/*
 * Passes every BoxCollider2D found on this object or its children to the current stage's physics
 * manager through addMudInfo, once, when the object starts.
 */
using UnityEngine;

public class MudArea : MonoBehaviour
{
    BoxCollider2D[] vBox2D;

    // Use this for initialization
    void Start()
    {
        vBox2D = GetComponentsInChildren<BoxCollider2D>();

        if(vBox2D != null)
        {
            for(int i=0; i<vBox2D.Length; i++)
            {
                Night.Game.theOne.curStage.physicMan.addMudInfo(vBox2D[i]);
            }
        }
    }
}
