using System;
using Night;
using UnityEngine;

public class SwitchVar : MonoBehaviour {
    public String[] vSwitchVar;

    // Use this for initialization
    void Start() {
        // Creates a record only for names not yet recorded; existing records are left unchanged.
        if (vSwitchVar != null) {
            for (int i = 0; i < vSwitchVar.Length; i++) {
                if (Game.theOne.curStage.objRecordMan.getRecord(vSwitchVar[i]) == null) {
                    Game.theOne.curStage.objRecordMan.addRecord(vSwitchVar[i]);
                }
            }
        }
    }

    // Update is called once per frame
    void Update() {
    }
}
