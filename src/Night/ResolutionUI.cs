/*
 * Shows a scrollable picker of the display modes reported by Screen.resolutions. ResolutionListUI
 * clones fourteen row objects from a template, drops duplicate modes, and maps the rows onto the
 * list through a scroll offset; each ResolutionUI row shows one mode as text. The caller calls
 * open, then calls work with the input state and watches end. Confirm writes the chosen mode into
 * the game config, cancel leaves the config unchanged, and both hide the picker.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

namespace Night
{
    /// <summary>
    /// Wraps one text row. The root TextMeshPro is an optional title, and a child found by the name
    /// VALUE_TEXT shows the mode.
    /// </summary>
    public class ResolutionUI
    {
        private GameObject goGroup;
        TextMeshPro tmTitle;
        TextMeshPro tmValue;
        public Resolution resolution;
        private bool bShowTitle = true;
        /// <summary>
        /// Clones the template under the parent, offset vertically by dy from the template's local
        /// position while keeping its x, z and scale.
        /// </summary>
        public ResolutionUI(GameObject goParent, GameObject goBaseGroup, float dy, bool _bShowTitle)
        {
            this.bShowTitle = _bShowTitle;
            goGroup = GameObject.Instantiate(goBaseGroup);
            goGroup.transform.parent = goParent.transform;
            goGroup.transform.localPosition = new Vector3(goBaseGroup.transform.localPosition.x, goBaseGroup.transform.localPosition.y + dy, goBaseGroup.transform.localPosition.z);
            goGroup.transform.localScale = goBaseGroup.transform.localScale;
            tmTitle = goGroup.GetComponent<TextMeshPro>();
            tmTitle.enabled = bShowTitle;
            tmValue = UnityUtility.findChildR(goGroup, "VALUE_TEXT").GetComponent<TextMeshPro>();

        }
        /// <summary>
        /// Wraps an existing object instead of cloning one.
        /// </summary>
        public ResolutionUI(GameObject goGroup, bool _bShowTitle)
        {
            this.goGroup = goGroup;
            this.bShowTitle = _bShowTitle;
            tmTitle = goGroup.GetComponent<TextMeshPro>();
            tmTitle.enabled = bShowTitle;
            tmValue = UnityUtility.findChildR(goGroup, "VALUE_TEXT").GetComponent<TextMeshPro>();

        }
        public void show(bool b)
        {
            goGroup.SetActive(b);
        }
        public void setInfo(Resolution res)
        {
            this.setInfo(res.width, res.height, res.refreshRate);
        }
        /// <summary>
        /// Stores the mode and formats it; for example, 1280, 720 and 60 give "1280 x 720 60Hz".
        /// </summary>
        public void setInfo(int resX, int resY, int hz)
        {            
            resolution.width = resX;
            resolution.height = resY;
            resolution.refreshRate = hz;            
            tmValue.text = resX.ToString() + " x " + resY.ToString() + " " + hz.ToString() + "Hz";            
        }
    }



    public class ResolutionListUI
    {
        private GameObject goGroup;
        private GameObject goSelect;
        /// <summary>
        /// Holds the focus frame's y for row 0; row n sits at oriSelectY - n * DIFF_Y.
        /// </summary>
        private float oriSelectY;
        /// <summary>
        /// Holds the row within the visible window; the selected list index is curSelInView +
        /// viewYOffset.
        /// </summary>
        private int curSelInView;
        private const int MAX_VIEW_COUNT= 14;
        /// <summary>
        /// Holds the list index shown in row 0.
        /// </summary>
        private int viewYOffset; 

        private ResolutionUI[] vResolutionUI;

        private GameObject goBaseGroup;
        /// <summary>
        /// Sets the vertical spacing between rows, used both to place the clones and to move the
        /// focus frame.
        /// </summary>
        private const float DIFF_Y = 0.7597040f;

        public END end;

        List<Resolution> vValidResolution = new List<Resolution>();

        public enum END
        {
            NOT_YET =0,  
            CONFIRM,
            CANCEL,
        }
        public ResolutionListUI(GameObject _goGroup)
        {
            goGroup = _goGroup;
            goGroup.SetActive(false);
            goSelect = UnityUtility.findChildR(goGroup, "FOCUS_RES_FRAME");
            oriSelectY = goSelect.transform.localPosition.y;
            goBaseGroup = UnityUtility.findChildR(goGroup, "RESOLUTION_BASE");

            vResolutionUI = new ResolutionUI[MAX_VIEW_COUNT];
            for (int i = 0; i < vResolutionUI.Length; i++)
            {
                vResolutionUI[i] = new ResolutionUI(goGroup, goBaseGroup, -(float)i * DIFF_Y, false);
            }

            for( int i = 0; i < Screen.resolutions.Length; i++ )
            {
                addValidResolution(Screen.resolutions[i]);
            }

            // Hides the template after cloning so only the clones show.
            goBaseGroup.SetActive(false);
        }

        /// <summary>
        /// Keeps only the first of any modes equal in width, height and refresh rate, comparing
        /// each new mode against every kept entry.
        /// </summary>
        void addValidResolution( Resolution res )
        {
            bool bValid = true;
            for( int i = 0; i < vValidResolution.Count; i++ )
            {
                if( vValidResolution[i].width == res.width &&
                    vValidResolution[i].height == res.height &&
                    vValidResolution[i].refreshRate == res.refreshRate )
                {
                    bValid = false;
                    break;
                }
            }

            if( bValid )
            {
                vValidResolution.Add(res);
            }
        }
        public void open()
        {
            this.end = END.NOT_YET;
            goGroup.SetActive(true);
            curSelInView = 0;
            viewYOffset = 0;
            this.update();
            
        }

        private void update()
        {
            goSelect.transform.localPosition = new Vector3(goSelect.transform.localPosition.x, oriSelectY - curSelInView * DIFF_Y, goSelect.transform.localPosition.z);

            for (int i = 0; i < vResolutionUI.Length; i++)
            {
                int iConvert = i + viewYOffset;

                // Rows past the end of the list are hidden; for example, with 5 modes, rows 5 to
                // 13 are hidden.
                if (iConvert < vValidResolution.Count)
                {
                    vResolutionUI[i].show(true);
                    vResolutionUI[i].setInfo(vValidResolution[iConvert]);
                }
                else
                {
                    vResolutionUI[i].show(false);
                }                
            }

        }
        /// <summary>
        /// Handles at most one input per call, checked in the order up, down, cancel, confirm.
        /// </summary>
        public void work(KeyMan keyMan)
        {
            if( keyMan.isBufferMenuUp() )
            {
                curSelInView--;
                // Moving above row 0 scrolls the view up by one if it is scrolled; otherwise the
                // selection stays at the top.
                if (curSelInView < 0)
                {
                    curSelInView = 0;

                    if (viewYOffset > 0)
                        viewYOffset--;
                }
                
                this.update();
                return;
            }
            else if( keyMan.isBufferMenuDown() )
            {
                // When every mode fits on screen, the selection simply clamps to the last mode.
                if (vValidResolution.Count <= vResolutionUI.Length)
                {
                    curSelInView++;
                    if (curSelInView >= vValidResolution.Count)
                    {
                        curSelInView = vValidResolution.Count - 1;
                    }
                }
                else
                {
                    // Otherwise the focus stops at the last row and the view scrolls instead. For
                    // example, with 20 modes, pressing down at row 13 raises viewYOffset until 13
                    // + 6 = 19, the last index.
                    int iMaxCount = vResolutionUI.Length;
                    curSelInView++;
                    if (curSelInView >= iMaxCount)
                    {
                        curSelInView--;

                        if (curSelInView + this.viewYOffset < vValidResolution.Count - 1)
                        {
                            this.viewYOffset++;
                        }
                    }
                }
                this.update();
                return;
            }
            else if( keyMan.isPressCancel() )
            {                
                this.end = END.CANCEL;
                goGroup.SetActive(false);
                return;
            }
            else if( keyMan.isPressConfirm() )
            {                
                this.end = END.CONFIRM;
                goGroup.SetActive(false);
                // Only stores the choice in the game config; nothing here changes the screen mode.
                var res = this.vValidResolution[curSelInView + viewYOffset];
                Game.theOne.gameConfig.resolutionX = res.width;
                Game.theOne.gameConfig.resolutionY = res.height;
                Game.theOne.gameConfig.resolutionHZ = res.refreshRate;
                return;
            }
        }
    }
}
