/*
 * Scene-side wrapper that builds an Elevator object from inspector settings in Start, forwards top
 * and bottom commands to it, and saves or restores its state through the componentRWMan it
 * registers with. Saving and loading lead with a version byte, so data that lacks the later fields
 * still loads. The wrapped elevator is flagged for deletion when this component is destroyed, and
 * doGUI can tear it down and rebuild it.
 */
using Talribex.Geometry;
using Talribex.IO;
using Night;
using UnityEngine;

public class ElevatorCom : MonoBehaviour, ComponentRW {
    public Elevator.MODE initMode = Elevator.MODE.BOTTOM;
    public Elevator.MOVE move;
    public float extTotalRopeHeight;
    public float segRopeHeight;
    public  float          speed        = 5;
    public  float          waitTime     = 3.0f;
    public  string         uniqueName   = "";
    public  bool bBlock       = true;

    private Elevator       elevator;

    // Use this for initialization
    void Start() {
        Game.theOne.curStage.componentRWMan.add(this);

        // The elevator comes from the stage's factory; the fields below are value copies made once
        // here, so later inspector edits do not reach it.
        elevator = (Elevator)Game.theOne.curStage.createObj(SID.ELEVATOR);
        elevator.move = move;
        elevator.extTotalRopeHeight = extTotalRopeHeight;
        elevator.segRopeHeight = segRopeHeight;
        elevator.name = uniqueName;
        elevator.bBlock = bBlock;
        elevator.init(gameObject, this);
        // The mode is assigned only after init has run.
        elevator.mode = initMode;
        elevator.updateLineGroup(true);
        elevator.setNeedUpdateLineGroup();
    }

    public void toTop() {
        elevator.toTop();
    }

    public void toBottom() {
        elevator.toBottom();
    }

    public void preWrite() {
    }

    public void afterWrite() {
    }
    
    void OnDestroy() {
        // Unregistering is skipped when Game.theOne is null.
        if (Game.theOne != null) {
            Game.theOne.curStage.componentRWMan.del(this);
        }

        if (elevator != null) {
            // The elevator is only flagged here, leaving its removal to whatever processes
            // bNeedDelete.
            elevator.bNeedDelete = true;
        }
    }

    public string getUniqueName() {
        return uniqueName;
    }

    public void write(BinWriter io) {
        // Format version; read gates each field on it, so a new field needs a higher number here
        // and a matching check in read.
        byte t = 4;
        io.write(t);

        // Moving states are saved as their destination, so a load starts at rest; this also
        // changes the live elevator's mode.
        if (elevator.mode == Elevator.MODE.TO_TOP) {
            elevator.mode = Elevator.MODE.TOP;
        }

        if (elevator.mode == Elevator.MODE.TO_BOTTOM) {
            elevator.mode = Elevator.MODE.BOTTOM;
        }

        io.write((byte)elevator.mode);
        io.write((byte)move);
        io.write(extTotalRopeHeight);
        io.write(segRopeHeight);
        io.write(bBlock);
    }

    public void read(BinReader io) {
        byte t = 0;
        io.read(out t);
        elevator.mode = (Elevator.MODE)io.readByte();
        // Each later field is read only when the version is high enough, otherwise the current
        // value stays; e.g. version 1 restores mode and move but keeps the inspector's rope
        // heights and bBlock.
        if (t >= 1) {
            elevator.move = (Elevator.MOVE)io.readByte();
        }

        if (t >= 2) {
            // The rope heights and bBlock are read into this component's own fields.
            io.read(out extTotalRopeHeight);
        }

        if (t >= 3) {
            io.read(out segRopeHeight);
        }
        
        if (t >= 4) {
            io.read(out bBlock);
        }

        if (elevator.mode == Elevator.MODE.TO_TOP) {
            elevator.mode = Elevator.MODE.TOP;
        }

        if (elevator.mode == Elevator.MODE.TO_BOTTOM) {
            elevator.mode = Elevator.MODE.BOTTOM;
        }
        
        elevator.updateLineGroup(true);
    }

    void Update() {
        // Space toggles only while the elevator rests at TOP or BOTTOM; a press during TO_TOP or
        // TO_BOTTOM is ignored.
        if (elevator != null && Input.GetKeyDown(KeyCode.Space)) {
            if (elevator.mode == Elevator.MODE.TOP) {
                toBottom();
            } else if (elevator.mode == Elevator.MODE.BOTTOM) {
                toTop();
            }
        }
    }

    public void doGUI() {
        if (elevator != null) {
            // The first button destroys the elevator and clears the reference, which makes Update
            // and OnDestroy skip it until the second button creates a new one.
            if (GUILayout.Button("編輯")) {
                gameObject.SetActive(true);
                elevator.destroy();
                elevator = null;
            }
        } else {
            if (GUILayout.Button("啟動")) {
                // Only init is called here, so move, rope heights, name and bBlock copied in Start
                // are not applied to this elevator.
                elevator = (Elevator)Game.theOne.curStage.createObj(SID.ELEVATOR);
                elevator.init(gameObject, this);
            }
        }
    }
}
