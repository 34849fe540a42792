/*
 * Animates a wind-sway shader on a sprite and makes it react to objects passing through it. On
 * Start the sprite gets its own copy of a shared morph material and registers with LeavesMan. Each
 * frame LeavesMan first calls checkCamera, which caches the sprite bounds and sets visibility,
 * then calls checkWalkBy with touch rectangles. checkWalkBy picks a target sway power and wind
 * direction from the overlap and horizontal speed, moves the current values toward them, and
 * writes shader floats only when they change.
 */
using UnityEngine;

public class Leaves2D : MonoBehaviour {

    public float power = 0.1f;
    public bool bInCamera;

    private bool bChangeValue = true;
    private float targetPower = 0.1f;
    /// <summary>
    /// The cur values move toward the target values. The pre values remember what was last sent to
    /// the material, so SetFloat is skipped while nothing changes.
    /// </summary>
    private float curPower = 0.1f;
    private float prePower = 0.1f;
    private float targetWindX = 10f;
    private float curWindX = 10f;
    private float preWindX = 10f;

    private Color curSetColor = new Color( 1,1,1 );

    public float startTime;

    /// <summary>
    /// Shared template loaded once for all instances; each sprite gets its own copy of it.
    /// </summary>
    public static Material mtrStdMorph;
    private bool bPreOverlap=false;
    private const float MIN_WIND_X = 10f;
    private const float MAX_WIND_X = 60f;
    private Talribex.Geometry.Rect curRect;
    private SpriteRenderer spriteRender;
    /// <summary>
    /// The curRect cached here is the rect checkWalkBy tests against, so this must run first each
    /// frame.
    /// </summary>
    public void checkCamera(Talribex.Geometry.Rect rect) {
        if (spriteRender==null){
            bInCamera = false;
            return;
        }
        curRect = new Talribex.Geometry.Rect(spriteRender.bounds);
        bInCamera = curRect.isOverlap(rect);
    }
    public bool checkWalkBy( Talribex.Geometry.Rect objRect,float speedX ) {
        if (spriteRender==null){
            return false;
        }
        if ( objRect.isOverlap( curRect ) ) {
            // A moving object raises the target power to 20 and turns the wind to ±60 along its
            // direction, so speedX = -3 gives -60. A still object, or none overlapping, drops
            // power to 0.1 and the wind to ±10, keeping the current sign.
            if (speedX!=0) {
                targetPower = 20f;
                if ( speedX > 0) {
                    targetWindX = MAX_WIND_X;
                }
                if (speedX < 0) {
                    targetWindX = -MAX_WIND_X;
                }
            } else {
                targetPower = 0.1f;
                if ( targetWindX > 0) {
                    targetWindX = MIN_WIND_X;
                }
                if ( targetWindX < 0) {
                    targetWindX = -10;
                }
            }
            bPreOverlap = true;
        } else {
            targetPower = 0.1f;
            if (targetWindX > 0) {
                targetWindX = MIN_WIND_X;
            }
            if (targetWindX < 0) {
                targetWindX = -10;
            }
            bPreOverlap = false;
        }
        
        // The step given to stepNear is 40*deltaTime when power rises and 10*deltaTime when it
        // falls, for example 0.8 against 0.2 at a deltaTime of 0.02.
        if (targetPower > curPower) {
            curPower = Talribex.Math.stepNear(targetPower, curPower, 40*Time.deltaTime );
        }else 
        if (targetPower < curPower) {
            curPower = Talribex.Math.stepNear(targetPower, curPower, 10*Time.deltaTime );
        }
        if (curPower != prePower) {
            spriteRender.material.SetFloat("power", curPower );
            prePower = curPower;
        }

        curWindX = Talribex.Math.stepNear(targetWindX, curWindX, MAX_WIND_X*Time.deltaTime);
        if (preWindX != curWindX) {
            spriteRender.material.SetFloat("windX", curWindX );
            preWindX = curWindX;
        }
        // True while overlapping. LeavesMan uses this to stop passing further touches to this
        // sprite in the same frame.
        return bPreOverlap;
    }


    // Use this for initialization
    void Start() {
        
        updateSpriteRender();
        bChangeValue = false;

        startTime = Random.Range( 0f , 2f );
        // LeavesMan.theOne must already exist when Start runs.
        LeavesMan.theOne.add(this);
    }

    // Update is called once per frame
    void Update() {
    }
    private void updateSpriteRender() {
        if ( mtrStdMorph == null ) {
            mtrStdMorph = Resources.Load<Material>("GameSystem/Talribex/Leaves2D/LeavesMorph");
        }
        // Without a SpriteRenderer the field stays null, and checkCamera and checkWalkBy return
        // early.
        spriteRender = gameObject.GetComponent<SpriteRenderer>();
        if ( spriteRender != null ) {
            Texture mainTexture = spriteRender.material.mainTexture;
            curSetColor = spriteRender.color;
            // A separate material per sprite keeps each sprite's power and windX independent; the
            // texture and tint are copied over from the old material.
            Material m = new Material(mtrStdMorph);
            m = new Material(mtrStdMorph);
            m.mainTexture = mainTexture;
            m.SetFloat("power", power);
            m.SetFloat("startTime", startTime);
            m.SetColor("_Color", curSetColor);
            spriteRender.material = m;
        }
    }

    public void doGUI() {
    }
}
