/*
 * Turns its GameObject on or off using the inspector flag for a platform number: 0 uses bPC, 1
 * bPS4, 2 bXBOX, and any other value bSwitch.
 */
using UnityEngine;

public class PlatformDisp : MonoBehaviour
{
    public bool bPC = true;
    public bool bPS4 = true;
    public bool bXBOX = true;
    public bool bSwitch = true;

    public void updatePlatformDisplay(int platformID)
    {
        bool bActive;
        if (platformID == 0)
        {
            bActive = bPC;
        }
        else if (platformID == 1)
        {
            bActive = bPS4;
        }
        else if (platformID == 2)
        {
            bActive = bXBOX;
        }
        else
        {
            bActive = bSwitch;
        }

        gameObject.SetActive(bActive);
    }

    /// <summary>
    /// Passes platform 0, so bPC decides.
    /// </summary>
    public void updatePlatformDisplay()
    {
        updatePlatformDisplay(0);
    }
}
