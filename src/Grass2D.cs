/*
 * Animates a grass sprite through shader parameters. When MainCom.bUseUIRender is set, Start gives
 * the instance its own copy of a morph material, a random startTime and a hit box, and registers
 * it with GrassMan.theOne, which then calls checkCamera and checkWalkBy. Otherwise the sprite gets
 * a shared default sprite material and stays unregistered. checkWalkBy sets a target power and
 * wind from contact, eases the current values toward them, and writes them to the material only
 * when they change.
 */
using UnityEngine;
using System;
using Talribex.Geometry;
using Rect = Talribex.Geometry.Rect;

public class Grass2D : MonoBehaviour {
    public bool bInCamera;
    public bool bNoTouch;
    public float power = 0.05f;
    bool bChangeValue = true;
    bool bPreOverlap;
    SpriteRenderer spriteRender;
    public float startTime;

    const float MAX_TARGET_POWER = 1f;
    const float MIN_TARGET_POWER = 0.1f;
    const float MIN_WIND_X = 10f;
    const float MAX_WIND_X = 15f;
    /// <summary>
    /// Power targets 0.1 at rest and 1 while walked through. The windX magnitude targets 10 at rest
    /// and 15 while walked through, and its sign follows the last walking direction.
    /// </summary>
    float targetPower = MIN_TARGET_POWER;
    float curPower = MIN_TARGET_POWER;
    float prePower = MIN_TARGET_POWER;
    float targetWindX = MIN_WIND_X;
    float curWindX = MIN_WIND_X;
    float preWindX = MIN_WIND_X;
    Rect curRect;

    public void checkCamera(Rect rect) {
        bInCamera = curRect.isOverlap(rect);
    }

    public bool checkWalkBy(Rect objRect, float speedX) {
        if (bNoTouch)
            return false;
        if (spriteRender == null)
            return false;

        if (objRect.isOverlap(curRect)) {
            if (speedX != 0) {
                targetPower = MAX_TARGET_POWER;

                if (speedX > 0) {
                    targetWindX = MAX_WIND_X;
                } else if (speedX < 0) {
                    targetWindX = -(MAX_WIND_X);
                }
            } else {
                // Standing still, like leaving, keeps the wind's sign but drops its size to
                // MIN_WIND_X, so the last pushed direction is kept.
                targetPower = MIN_TARGET_POWER;
                if (targetWindX > 0) {
                    targetWindX = MIN_WIND_X;
                } else if (targetWindX < 0) {
                    targetWindX = -MIN_WIND_X;
                }
            }

            bPreOverlap = true;
        } else {
            targetPower = MIN_TARGET_POWER;
            if (targetWindX > 0) {
                targetWindX = MIN_WIND_X;
            } else if (targetWindX < 0) {
                targetWindX = -MIN_WIND_X;
            }

            bPreOverlap = false;
        }


        if (targetPower > curPower)
            curPower = Talribex.Math.stepNear(targetPower, curPower, 40f * Time.deltaTime);
        else if (targetPower < curPower)
            curPower = Talribex.Math.stepNear(targetPower, curPower, MIN_WIND_X * Time.deltaTime);

        // Material writes happen only when the value changed, so grass at rest costs no SetFloat
        // calls.
        if (curPower != prePower) {
            spriteRender.material.SetFloat("power", curPower);
            prePower = curPower;
        }

        curWindX = Talribex.Math.stepNear(targetWindX, curWindX, 60f * Time.deltaTime);
        if (preWindX != curWindX) {
            spriteRender.material.SetFloat("windX", curWindX);
            preWindX = curWindX;
        }

        return bPreOverlap;
    }
    public static Material mtrStdMorph;
    Color curSetColor = new Color(1f, 1f, 1f);
    static Material mtrDefSpriteRender;
    static Shader spriteShader;
    public void setDefaultMaterial() {
        // The default material and the Sprites/Default shader are static, loaded once and shared
        // by every Grass2D that takes this path.
        if (mtrDefSpriteRender == null) {
            mtrDefSpriteRender = Resources.Load<Material>("GameSystem/Talribex/Grass2D/SpriteDefault");
        }
        if (spriteShader == null) {
            spriteShader = Shader.Find("Sprites/Default");
            mtrDefSpriteRender.shader = spriteShader;
        }

        if (spriteRender == null)
            spriteRender = gameObject.GetComponent<SpriteRenderer>();
        if (mtrDefSpriteRender != null) {
            spriteRender = gameObject.GetComponent<SpriteRenderer>();
            if (spriteRender != null) {
                spriteRender.material = mtrDefSpriteRender;
            }
        }
    }

    // Use this for initialization
    void Start() {
        if (MainCom.bUseUIRender) {
            bChangeValue = false;
            startTime = UnityEngine.Random.Range(0, 2f);

            if (spriteRender == null)
                spriteRender = GetComponent<SpriteRenderer>();
            if (spriteRender != null) {
                curRect = new Rect(spriteRender.bounds);
            }

            GrassMan.theOne.add(this);
            updateSpriteRender();
        } else {
            setDefaultMaterial();
        }
    }

    void updateSpriteRender() {
        if (mtrStdMorph == null) {
            mtrStdMorph = Resources.Load<Material>("GameSystem/Talribex/Grass2D/GrassMorph");
        }
        if (MainCom.bUseUIRender) {
            spriteRender = gameObject.GetComponent<SpriteRenderer>();
            if (spriteRender != null) {
                Texture tex = spriteRender.material.mainTexture;
                curSetColor = spriteRender.color;
                // Each instance gets a new material built from the morph template, carrying over
                // the sprite's texture and tint, so its power and windX can change without
                // touching other grass.
                Material mtr = new Material(mtrStdMorph);
                mtr.mainTexture = tex;
                mtr.SetFloat("power", power);
                mtr.SetFloat("startTime", startTime);
                mtr.SetColor("_Color", curSetColor);
                spriteRender.material = mtr;
            }
        }
    }

    public void doGUI() {
    }

}
