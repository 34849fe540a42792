/*
 * Shows child B and hides child A once the BOSS quest's TentacleMan variable compares equal to
 * dead. Otherwise it does the reverse, including when the quest or the variable is missing.
 */
using UnityEngine;
using Talribex.Script;

/// <summary>
/// 特定剧情出现时的背景场景层
/// </summary>
public class LayerSwitch : MonoBehaviour {
    GameObject goA;
    GameObject goB;

	// Use this for initialization
	void Start () {
        updeteAB();
    }

    void updeteAB() {
        // The children are cached after the first recursive lookup; afterWrite clears the cache to
        // force a fresh search.
        if (goA == null)
            goA = UnityUtility.findChildR(gameObject, "A");
        if (goB == null)
            goB = UnityUtility.findChildR(gameObject, "B");

        Quest q = ScriptVM.questTable.getQuest("BOSS");
        bool bValue = false;
        if ( q != null )
        {
            bool bExist = false;
            bValue = q.varTable.compareVar("TentacleMan", "=", "dead", out bExist);
            if (!bExist)
                bValue = false;
        }


        if ( goA != null )
            goA.SetActive( !bValue );
        if ( goB != null )
            goB.SetActive( bValue );
    }

    // save true 模式編修
    public void preWrite() {
        // Both children stay active for the duration of the write, and afterWrite restores the
        // quest-based choice.
        if ( goA != null )
            goA.SetActive( true );
        if ( goB != null )
            goB.SetActive( true );
    }

    public void afterWrite() {
        goA = null;
        goB = null;
        updeteAB();
    }

    void OnDestroy() {
	}

	// Update is called once per frame
	void Update () {
	}
}
