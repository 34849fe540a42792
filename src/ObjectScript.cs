using UnityEngine;


public class ObjectScript : MonoBehaviour
{
    public float radius = 1.0f;             // 범위
    public float power = 1.0f;             // 위력
    public Vector3 position;                // 오브젝트의 발(?)위치
    // Start is called before the first frame update
    void Start()
    {
        // Whichever object starts first clears the shared lists before any object adds to them.
        if (!GrassManager.isSetup)
        {
            GrassManager.Setup();
        }
        GrassManager.objectList.Add(this);
    }

    void OnDrawGizmos()
    {

    }
}
