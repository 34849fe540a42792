/*
 * Makes a sprite sway in its own material and bend away from nearby ObjectScript instances. Start
 * clones a shared template material and records the sprite's world-bound corners. If canInterac is
 * true, it also registers the instance with GrassManager. After that, GrassManager calls
 * UpdateGrass every frame. For a visible sprite, UpdateGrass lets the first object in range set a
 * target push, eases the current speed toward it, and adds wind. It then sends the results to the
 * material as shader floats.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;

public class GrassScript : MonoBehaviour
{
    SpriteRenderer spriteREnderer;
    public Material material;
    public bool canInterac = true;
    static Material mtrStd;

    public float power = 1.0f;
    public float sensitive = 20.0f;
    public float restoration = 10.0f;

    float savePower;
    float saveSumX;
    float saveSumY;

    float targetSpeedX;
    float speedX;
    float speedY;

    Vector2 TLBound;
    Vector2 TRBound;
    Vector2 BLBound;
    Vector2 BRBound;
    // Start is called before the first frame update
    void Start()
    {

        // The template is static, so it is loaded from Resources only once for all instances.
        if (mtrStd == null)
        {
            mtrStd = Resources.Load<Material>("GrassMorph");
        }

        if (canInterac)
        {
            spriteREnderer = GetComponent<SpriteRenderer>();
            // The corners are taken once from world bounds at Start and serve only for the
            // proximity tests in CheckObject.
            TLBound = new Vector2(spriteREnderer.bounds.min.x, spriteREnderer.bounds.max.y);
            TRBound = new Vector2(spriteREnderer.bounds.max.x, spriteREnderer.bounds.max.y);
            BLBound = new Vector2(spriteREnderer.bounds.min.x, spriteREnderer.bounds.min.y);
            BRBound = new Vector2(spriteREnderer.bounds.max.x, spriteREnderer.bounds.min.y);

            if (!GrassManager.isSetup) {
                GrassManager.Setup();
            }

            GrassManager.grassList.Add(this);
            
        }
        GetMaterial();
    }

    void GetMaterial() 
    {
        // Each instance gets its own copy, so its per-instance floats do not change other grass.
        // Random.Range with int arguments gives 0 to 999.
        material = new Material(mtrStd);
        material.SetFloat("power", power);
        material.SetFloat("startTime", Random.Range(0, 1000));
        material.mainTexture = GetComponent<Renderer>().sharedMaterial.mainTexture;
        GetComponent<Renderer>().sharedMaterial = material;
    }

    // Update is called once per frame
    public void UpdateGrass(float windX, float windY, float time)
    {
        // spriteREnderer is assigned only when canInterac is true, which is also the only case in
        // which GrassManager calls this method.
        if(spriteREnderer.isVisible)
        {
            // 상호작용 할 수 있는 모든 오브젝트와의 거리 계산
            foreach (ObjectScript ins in GrassManager.objectList)
            {
                if (ins == null)
                {
                    GrassManager.objectList.Remove(ins);
                    // The break is needed because removing from a list during foreach would throw.
                    // The other objects are checked again next frame.
                    break;
                }
                if (CheckObject(ins))
                {
                    break;
                }
            }
            // Easing: with restoration 10, target 10 and speed 0 give speed 1 and target 9.8 after
            // one frame.
            speedX += (targetSpeedX - speedX) / restoration;
            targetSpeedX -= targetSpeedX / (restoration * 5f);
            speedY = speedX / 5.0f;

            // Truncates toward zero to two decimals, so 0.4567 becomes 0.45 and tiny values reach
            // exactly 0.
            speedX = (int)((speedX) * 100) / 100f;
            speedY = (int)((speedY) * 100) / 100f;
            targetSpeedX = (int)((targetSpeedX) * 100) / 100f;

            material.SetFloat("time", time);

            if (savePower != power)
            {
                material.SetFloat("power", power);
                savePower = power;
            }

            float sumX = speedX + (windX * power * transform.localScale.x);
            float sumY = speedY - (windY * power * transform.localScale.y);
            // The shader values are resent only when they change.
            if (saveSumX != sumX)
            {
                material.SetFloat("windX", sumX);
                saveSumX = sumX;
            }
            if (saveSumY != sumY)
            {
                material.SetFloat("windY", sumY);
                saveSumY = sumY;
            }
        }
    }

    /// <summary>
    /// The object's point is transform.position plus its position offset. It is in range when any
    /// corner is within 2×radius. The push is (4×radius − distance to pivot) / 3 × sensitive, so
    /// radius 1, distance 1 and sensitive 20 give 20.
    /// </summary>
    bool CheckObject(ObjectScript obj) {
        float distanceTL = Vector2.Distance((Vector2)(obj.transform.position + obj.position), TLBound);
        float distanceTR = Vector2.Distance((Vector2)(obj.transform.position + obj.position), TRBound);
        float distanceBL = Vector2.Distance((Vector2)(obj.transform.position + obj.position), BLBound);
        float distanceBR = Vector2.Distance((Vector2)(obj.transform.position + obj.position), BRBound);

        // 하나라도 탐색범위 이내에있으면
        if (distanceTL <= obj.radius * 2f || distanceTR <= obj.radius * 2f || distanceBL <= obj.radius * 2f || distanceBR <= obj.radius * 2f)
        {
            float distance = Vector2.Distance((Vector2)(obj.transform.position + obj.position), transform.position);
            distance = obj.radius * 4f - distance;
            distance /= 3f;
            distance *= sensitive;

            // An object to the right, or at the same x, gives a negative push, and the sign
            // follows localScale.x.
            if (obj.transform.position.x + obj.position.x - transform.position.x >= 0.0f)
            {
                targetSpeedX = -distance * transform.localScale.x;
            }
            else
            {
                targetSpeedX = distance * transform.localScale.x;
            }
            return true;
        }
        return false;
    }
}
