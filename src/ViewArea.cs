/*
 * Fades out a covering area's sprites while the hero's rect overlaps any of its child box
 * colliders, and fades them back in when the hero leaves; child particle emission is stopped and
 * restarted to match. Update finds the hero from the current stage once the game exists, calls
 * work with the hero's rect each frame, and then steps the alpha toward its target. work acts only
 * when the inside state changes from the previous call, so a new target is set once per entry or
 * exit. preWrite and afterWrite enable every renderer around a write and then restore the visible
 * state.
 */
using UnityEngine;

using Talribex;
using Talribex.Geometry;
using Rect = Talribex.Geometry.Rect;

public class ViewArea : MonoBehaviour
{
    enum MODE
    {
        NORMAL,
        SHOW,
        HIDE,
    }

    MODE mode;

    float targetAlpha = 1;
    float curAlpha = 1;

    SpriteRenderer[] vSpriteRender;
    BoxCollider2D[] vBox2D;

    ParticleSystem[] vParticleSys;

    /// <summary>
    /// Inside state from the previous work call; comparing it with bCurInMask detects entry and
    /// exit.
    /// </summary>
    bool bPreInMask;
    bool bCurInMask;

    Night.Hero hero;

    /// <summary>
    /// Shared by every instance and looked up only once.
    /// </summary>
    static Shader spriteShader;

    public static Rect CameraRect;

    public string mapSecretArea = "";

    // Use this for initialization
    void Start()
    {
        make();

        targetAlpha = 1;
        curAlpha = 1;
        if (spriteShader == null)
        {
            spriteShader = Shader.Find("Sprites/Default");
        }
        foreach (SpriteRenderer render in vSpriteRender)
        {
            render.color = new Color(render.color.r, render.color.g, render.color.b, curAlpha);
            // Reading material gives each renderer its own material instance, so the shader and
            // _Color are set per renderer and kept in step with render.color.
            render.material.shader = spriteShader;
            render.material.SetColor("_Color", render.color);
            render.enabled = true;
        }
    }

    public void preWrite()
    {
        make();

        foreach (SpriteRenderer render in vSpriteRender)
        {
            render.enabled = true;
        }
    }

    public void afterWrite()
    {
        foreach (SpriteRenderer render in vSpriteRender)
        {
            render.enabled = !bCurInMask;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(hero == null)
        {
            if(Night.Game.theOne != null)
            {
                hero = (Night.Hero)Night.Game.theOne.curStage.getMainObj();
            }
        }
        else
        {
            work(hero.rect);
        }

        if (curAlpha != targetAlpha)
        {
            // stepNear is given a step of 2 * deltaTime; once curAlpha reaches 0 the renderers are
            // disabled.
            curAlpha = Talribex.Math.stepNear(targetAlpha, curAlpha, 2 * Time.deltaTime);
            foreach (SpriteRenderer render in vSpriteRender)
            {
                render.color = new Color(render.color.r, render.color.g, render.color.b, curAlpha);
                render.material.SetColor("_Color", render.color);
                render.enabled = (curAlpha != 0);
            }
        }
    }

    public void make()
    {
        // get box
        vBox2D = GetComponentsInChildren<BoxCollider2D>();

        // get sprite
        vSpriteRender = GetComponentsInChildren<SpriteRenderer>();

        // get particle
        vParticleSys = GetComponentsInChildren<ParticleSystem>();
    }

    public void work(Rect heroRect)
    {
        // Does nothing until make has filled vBox2D.
        if (vBox2D == null)
        {
            return;
        }

        bCurInMask = false;
        for (int i = 0; i < vBox2D.Length; i++)
        {
            Rect transfBox2Rect = new Rect(vBox2D[i]);

            if (heroRect.isOverlap(transfBox2Rect))
            {
                bCurInMask = true;
                break;
            }
        }

        // While ItemSpell404.bOn is set, bCurInMask ends up true whatever the overlaps.
        // bViewRectOverlap is true only if the hero was outside and no box touches CameraRect, and
        // in that case the map window call below is skipped.
        bool bViewRectOverlap = false;
        if(Night.ItemSpell404.bOn)
        {
            // 特殊，只顯示畫面內的
            if (!bCurInMask)
            {
                bViewRectOverlap = true;
                for (int i = 0; i < vBox2D.Length; i++)
                {
                    Rect transfBox2Rect = new Rect(vBox2D[i]);

                    if (CameraRect.isOverlap(transfBox2Rect))
                    {
                        bCurInMask = true;
                        bViewRectOverlap = false;
                        break;
                    }
                }
            }

            bCurInMask = true;
        }

        if (bCurInMask)
        {
            if (!bPreInMask)
            {
                targetAlpha = 0;
                foreach (ParticleSystem particleSys in vParticleSys)
                {
                    particleSys.enableEmission = false;
                }

                if(mapSecretArea != "" &&
                    !bViewRectOverlap)
                {
                    Night.GameUI.theOne.mapWnd.showSecretArea(mapSecretArea, false);
                }
            }
        }
        else
        {
            if (bPreInMask)
            {
                targetAlpha = 1;
                foreach (ParticleSystem particleSys in vParticleSys)
                {
                    particleSys.enableEmission = true;
                }
            }
        }

        // Stored last, so the next call compares against this call's result.
        bPreInMask = bCurInMask;
    }

    public void doGUI()
    {
        if (GUILayout.Button("make"))
        {
            make();
        }
    }
}
