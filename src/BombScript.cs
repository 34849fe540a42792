using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unity calls this class's own Start, not ObjectScript's, so the bomb registers only once, here.
/// </summary>
public class BombScript : ObjectScript
{
    
    public float endSize = 8.0f;
    public float duration = 0.5f;
    public float startSize;

    float timeout;
    // Start is called before the first frame update
    void Start()
    {
        if (!GrassManager.isSetup) {
            GrassManager.Setup();
        }
        // 이 오브젝트를 등록한다.
        GrassManager.objectList.Add(this);
        radius = startSize;
    }

    // Update is called once per frame
    void Update()
    {
        timeout += Time.deltaTime;
        if (timeout <= duration) {
            // Linear growth: with startSize 0, endSize 8 and duration 0.5, radius rises 16 per
            // second.
            radius += (endSize - startSize) * (Time.deltaTime / duration);
        }
        else {
            // Unregister before destroying so the shared list holds no destroyed object.
            GrassManager.objectList.Remove(this);
            DestroyObject(transform.gameObject);
        }
    }
}
