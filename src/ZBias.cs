/*
 * Each ZBias registers in a static list on Start and leaves it on destroy. DoZBias returns the
 * zBias of the first listed object whose BoxCollider2D overlaps the given rect, or 0 when none
 * does. An entry whose box is still missing only fetches the box on that call, so it can match
 * only on a later call.
 */
using System.Collections.Generic;
using UnityEngine;

public class ZBias : MonoBehaviour {
    static List<ZBias> vZBias = new List<ZBias>();

    public float zBias;
    
    BoxCollider2D box;
    public static float DoZBias ( Talribex.Geometry.Rect heroRect) {
        foreach ( ZBias zBias in vZBias) {
            if ( zBias != null) {
                if (zBias.box == null) {
                    zBias.box = zBias.gameObject.GetComponent<BoxCollider2D>();
                } else {
                    if (heroRect.isOverlap(new Talribex.Geometry.Rect(zBias.box))) {
                        return zBias.zBias;
                    }
                }
            }
        }
        return 0;
    }
    // Use this for initialization
    void Start() {
        vZBias.Add(this);
        box = this.gameObject.GetComponent<BoxCollider2D>();
    }

    private void OnDestroy () {
        vZBias.Remove(this);
    }
}
