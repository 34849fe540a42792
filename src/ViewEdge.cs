/*
 * On Start, caches its SpriteRenderer's world bounds in the public bounds field and hides the
 * renderer. restore shows the renderer again, and doGUI can recompute the bounds from an editor
 * button.
 */
using UnityEngine;

using Talribex;
using Talribex.Geometry;
using Rect = Talribex.Geometry.Rect;

public class ViewEdge : MonoBehaviour
{
    SpriteRenderer spriteRender;

    public Bounds bounds;

    // Use this for initialization
    void Start()
    {
        makeRect();
    }

    public void restore()
    {
        if(spriteRender != null)
        {
            spriteRender.enabled = true;
        }
    }

    /// <summary>
    /// Without a SpriteRenderer, bounds keeps its previous value and nothing is hidden.
    /// </summary>
    void makeRect()
    {
        spriteRender = GetComponent<SpriteRenderer>();
        if(spriteRender != null)
        {
            bounds = spriteRender.bounds;
            spriteRender.enabled = false;
        }
    }

    void checkEnterLeave(Rect rect)
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void doGUI()
    {
        if (GUILayout.Button("make"))
        {
            makeRect();
        }
    }
}
