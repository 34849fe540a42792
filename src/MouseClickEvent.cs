/*
 * On each left mouse press, spawns a bomb prefab copy at the cursor's world position, with z set
 * to 0.
 */
using UnityEngine;

public class MouseClickEvent : MonoBehaviour
{
    public GameObject bomb;
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Mouse0)) {
            GameObject bombInstance = Instantiate(bomb);
            Vector3 worldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            worldPosition.z = 0.0f;
            bombInstance.transform.position = worldPosition;
        }
    }
}
