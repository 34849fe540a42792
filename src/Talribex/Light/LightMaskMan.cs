/*
 * Sets up two offscreen cameras that follow the main camera. One renders the LightMask layer into
 * a texture at one eighth of screen resolution; the other renders the LightArea and Breakable
 * layers into a half-resolution texture. Constructing it registers the instance as theOne and
 * needs Camera.main and LightMask.goGroup to already exist. It also tracks LightMask objects
 * handed out by queryLightMask. work, called each tick, resyncs camera size and position, updates
 * each mask and releases those that report bEnd.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Talribex.Light
{
    public class LightMaskMan
    {
        public static LightMaskMan theOne;
        public RenderTexture lightRenderTexture;
        GameObject goLightCamera;
        Camera lightCamera;

        public RenderTexture areaRenderTexture;
        GameObject goAreaCamera;
        Camera areaCamera;

        List<LightMask> vLightMask = new List<LightMask>();

        
        /// <summary>
        /// Cameras are created before the textures are assigned to them. Sizes use integer
        /// division, so a 1920 by 1080 screen gives a 240 by 135 light texture and a 960 by 540
        /// area texture. The light camera's background is reset to transparent black here,
        /// replacing the transparent white set in createCamera.
        /// </summary>
        public LightMaskMan()
        {
            theOne = this;

            createCamera();
            lightRenderTexture = new RenderTexture(Screen.width / 8, Screen.height / 8, 24);
            lightRenderTexture.name = "Light target texture";
            lightRenderTexture.filterMode = FilterMode.Bilinear;
            lightRenderTexture.Create();
            lightCamera.targetTexture = lightRenderTexture;
            lightCamera.backgroundColor = new Color(0f,0f,0f,0f);
            lightCamera.allowHDR = false;
            lightCamera.allowMSAA = false;

            areaRenderTexture = new RenderTexture(Screen.width / 2, Screen.height / 2, 8);
            areaRenderTexture.name = "Area target texture";
            areaRenderTexture.filterMode = FilterMode.Bilinear;
            areaRenderTexture.Create();
            areaCamera.targetTexture = areaRenderTexture;
            areaCamera.backgroundColor = new Color(1f,1f,1f,0);
            areaCamera.allowHDR = false;
            areaCamera.allowMSAA = false;
        }

        public void setBackColor(Color color)
        {
            lightCamera.backgroundColor = color;
        }

        public void updateCameraSize()
        {
            lightCamera.orthographicSize = Camera.main.orthographicSize;
            areaCamera.orthographicSize  = Camera.main.orthographicSize;
        }

        /// <summary>
        /// Both cameras are enabled or disabled together from the game config's light mask setting.
        /// </summary>
        public void applyQuality()
        {
            lightCamera.enabled = Talribex.SideScroller.Game.theOne.gameConfig.bLightMask;
            areaCamera.enabled = Talribex.SideScroller.Game.theOne.gameConfig.bLightMask;
        }

        /// <summary>
        /// Copies the main camera's projection and depth and parents both cameras under
        /// LightMask.goGroup. Each culling mask is a bit set built from layer indices, with two
        /// layers ORed together for the area camera.
        /// </summary>
        void createCamera()
        {

            goLightCamera = new GameObject("Light Camera");
            goLightCamera.transform.parent = LightMask.goGroup.transform;
            lightCamera = goLightCamera.AddComponent<Camera>();
            lightCamera.orthographic = Camera.main.orthographic;
            lightCamera.orthographicSize = Camera.main.orthographicSize;
            lightCamera.aspect = Camera.main.aspect;
            lightCamera.depth = Camera.main.depth;
            lightCamera.clearFlags = CameraClearFlags.SolidColor;
            lightCamera.backgroundColor = new Color(1f,1f,1f,0f);
            lightCamera.cullingMask = 1 << LayerMask.NameToLayer("LightMask");

            goAreaCamera = new GameObject("Area Camera");
            goAreaCamera.transform.parent = LightMask.goGroup.transform;
            areaCamera = goAreaCamera.AddComponent<Camera>();
            areaCamera.orthographic = Camera.main.orthographic;
            areaCamera.orthographicSize = Camera.main.orthographicSize;
            areaCamera.aspect = Camera.main.aspect;
            areaCamera.depth = Camera.main.depth;
            areaCamera.clearFlags = CameraClearFlags.SolidColor;
            areaCamera.backgroundColor = new Color(1f,1f,1f,0f);
            areaCamera.cullingMask = 1 << LayerMask.NameToLayer("LightArea") | 1 << LayerMask.NameToLayer("Breakable");
        }

        
        /// <summary>
        /// Every mask created here is tracked until releaseLightMask is called or work sees bEnd.
        /// </summary>
        public LightMask queryLightMask(string prefabName)
        {
            LightMask lm = new LightMask(prefabName);
            vLightMask.Add(lm);
            return lm;
        }

        public LightMask queryLightMask()
        {
            LightMask lm = new LightMask("Light/ObjLight_1X1");
            vLightMask.Add(lm);
            return lm;
        }

        public void releaseLightMask(LightMask lm)
        {
            lm.release();
            vLightMask.Remove(lm);
        }



        public void work(float timePass)
        {
            updateCameraSize();

            goLightCamera.transform.position = Camera.main.transform.position;
            goAreaCamera.transform.position = Camera.main.transform.position;

            // After RemoveAt the next mask moves into index i, so i is decremented to avoid
            // skipping it.
            for (int i = 0; i < vLightMask.Count; i++)
            {
                vLightMask[i].work(timePass);
                if( vLightMask[i].bEnd )
                {
                    vLightMask[i].release();
                    vLightMask.RemoveAt(i);
                    i--;
                }
            }
        }
    }
}
