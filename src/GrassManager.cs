/*
 * Animates wind for every registered grass instance. Each frame it turns direction (degrees) and
 * windPower into x and y components, then passes them with the running time to each grass. The
 * static lists are shared with GrassScript and ObjectScript, which call Setup once before
 * registering themselves.
 */
using System.Collections.Generic;
using UnityEngine;

public class GrassManager : MonoBehaviour
{
    public float windPower;

    float windX;
    float windY;
    [Range(0, 360)]
    public float direction;
    float time;

    public static List<GrassScript> grassList = new List<GrassScript>();
    public static List<ObjectScript> objectList = new List<ObjectScript>();
    public static bool isSetup = false;

    public static void Setup() {
        isSetup = true;
        grassList.Clear();
        objectList.Clear();
    }
    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;
        // For example, direction 90 and windPower 2 give windX ≈ 0 and windY = 2.
        windX = Mathf.Cos(direction * Mathf.Deg2Rad) * windPower;
        windY = Mathf.Sin(direction * Mathf.Deg2Rad) * windPower;
        // The loop runs over a ToArray copy, so destroyed entries can be removed at 73 without
        // breaking the enumeration.
        foreach (GrassScript ins in grassList.ToArray())
        {
            if (ins != null)
            {
                ins.UpdateGrass(windX, windY, time);
            }
            else {
                grassList.Remove(ins);
            }
        }
    }

    void OnDrawGizmos()
    {

    }
}
