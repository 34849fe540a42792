/*
 * Every frame, moves lightObject to the cursor's world position at z = -5.
 */
using UnityEngine;

public class MouseDrag : MonoBehaviour
{
    public GameObject lightObject;
    // Update is called once per frame
    void Update()
    {
        Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePosition.z = -5;
        lightObject.transform.position = mousePosition;
    }
}
