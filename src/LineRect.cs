/*
 * Adds a BoxCollider2D's top edge as a platform line to the current stage's physics while the
 * object is active. Enabling adds the line only when no handle is held. Disabling or destroying
 * removes the line and clears the handle, so repeated calls neither add nor remove a line twice.
 */
using UnityEngine;

public class LineRect : MonoBehaviour {
    Talribex.Physic.LineGroup lineGroup;
    private void OnEnable() {
        if (lineGroup == null) {
            BoxCollider2D box = GetComponent<BoxCollider2D>();
            if (box != null) {
                Talribex.Geometry.Rect rect = new Talribex.Geometry.Rect(box);

                lineGroup = Night.Game.theOne.curStage.physicMan.addExtLine(
                    Talribex.Physic.Floor.TYPE.PLATFORM,
                    rect.topLine
                );
            }
        }
    }
    private void OnDisable() {
        if (lineGroup != null) {
            // The line is removed only while a game exists, but the handle is cleared either way.
            if ( Night.Game.theOne != null ) {
                Night.Game.theOne.curStage.physicMan.delExtLine(lineGroup);
            }
            lineGroup = null;
        }
    }
    
    /// <summary>
    /// A box that has moved is re-added only after a disable has cleared the handle.
    /// </summary>
    public void updateLine() {
        if ( gameObject.activeInHierarchy ) {
            OnEnable();
        } else {
            OnDisable();
        }
    }

    void OnDestroy() {
        OnDisable();
    }
}
