/*
 * Keeps one black mask texture per stage and clears transparent holes in it where the camera has
 * been. build sizes the texture at five texels per stage screen on each axis, fills it opaque,
 * binds it to a material and places a RectMesh over the stage's BoxCollider2D rectangle.
 * updateHeroMask clears a 5×5 block around the camera's cell. Those edits reach the GPU only
 * through Apply, which runs when forced or via applyHeroMask. write and read store one byte per
 * texel: 0 for transparent, 1 for opaque. The pointer methods map stage positions into the mask
 * rectangle's local space.
 */
using UnityEngine;

using Talribex.IO;
using Talribex.SideScroller;
using Talribex.GUI;
using Talribex.Geometry;

using Rect = Talribex.Geometry.Rect;

namespace Night
{
    class _StageMask
    {
        /// <summary>
        /// -99 serves as the start value for both X and Y, so the first updateHeroMask call never
        /// matches a previous cell and always clears.
        /// </summary>
        const int preHeroPixelX_Default = -99;
        int preHeroPixelX = preHeroPixelX_Default;
        int preHeroPixelY = preHeroPixelX_Default;

        /// <summary>
        /// Five texels per screen on each axis; the same value also sets the side of the square
        /// cleared around the camera.
        /// </summary>
        const float screenPixelH = 5;
        const float screenPixelW = 5;

        GameObject goGroup;

        RectMesh curMaskRect;
        /// <summary>
        /// Fully transparent; this color marks cleared texels in read and updateHeroMask.
        /// </summary>
        Color32 nullColor = new Color32(0, 0, 0, 0);

        Texture2D curTxrMask = null;
        Material curMtrMask = null;

        StageBaseData curSBD;

        Rect maskRect;

        float cellWidth = 1;
        float cellHeight = 1;

        float aspect = 1.2f;


        public string getStageID()
        {
            // curSBD is stored by build, so this and check depend on build having run.
            return curSBD.stageID;
        }

        //------------------------------------------------------------------------
        public void copyFrom(_StageMask sm)
        {
            // The whole pixel array is copied, so both masks must already be built with the same
            // dimensions.
            curTxrMask.SetPixels(sm.curTxrMask.GetPixels());
            curTxrMask.Apply();
        }

        //------------------------------------------------------------------------
        void fullMask()
        {
            if (curTxrMask == null)
                return;

            // A single bulk SetPixels32 call makes every texel opaque black.
            var colors = new Color32[curTxrMask.width * curTxrMask.height];
            for (int i = 0; i < colors.Length; i++)
                colors[i] = Color.black;
            curTxrMask.SetPixels32(colors);
            curTxrMask.Apply();
        }

        //------------------------------------------------------------------------
        public void fillMask(Color color)
        {
            if (curTxrMask == null)
                return;

            for (int y = 0; y < curTxrMask.height; ++y)
            {
                for (int x = 0; x < curTxrMask.width; ++x)
                {
                    // Each texel is written on its own, then uploaded once with Apply below.
                    curTxrMask.SetPixel(x, y, color);
                }
            }

            curTxrMask.Apply();
        }

        //------------------------------------------------------------------------
        public void toNewGame()
        {
            if (curTxrMask == null)
                return;

            for (int y = 0; y < curTxrMask.height; ++y)
            {
                for (int x = 0; x < curTxrMask.width; ++x)
                {
                    // No Apply follows, so the blackening appears only at the next upload, for
                    // example through applyHeroMask.
                    curTxrMask.SetPixel(x, y, Color.black);
                }
            }
        }

        //------------------------------------------------------------------------
        public void write(BinWriter io)
        {
            // read consumes this version byte without checking it.
            byte version = 0;
            io.write(version);

            // Without a texture, the header carries a size of zero and no pixel bytes follow.
            int textureWidth = 0;
            int textureHeight = 0;
            if (curTxrMask != null)
            {
                textureWidth = curTxrMask.width;
                textureHeight = curTxrMask.height;
            }
            io.write(textureWidth);
            io.write(textureHeight);

            if (curTxrMask != null)
            {
                for (int y = 0; y < textureHeight; y++)
                {
                    for (int x = 0; x < textureWidth; x++)
                    {
                        Color pixelColor = curTxrMask.GetPixel(x, y);
                        // Only alpha counts. A half-transparent texel is saved as 1 and comes back
                        // as opaque black.
                        if (pixelColor.a == 0)
                        {
                            // fade out
                            io.write((byte)0);
                        }
                        else
                        {
                            io.write((byte)1);
                        }
                    }
                }
            }
        }

        //------------------------------------------------------------------------
        public void read(BinReader io)
        {
            byte version = 0;
            io.read(out version);

            int textureWidth = 0;
            int textureHeight = 0;
            io.read(out textureWidth);
            io.read(out textureHeight);
            // Pixel bytes are only read into a texture that already exists, so build has to run
            // before read.
            if (curTxrMask != null)
            {
                for (int y = 0; y < textureHeight; y++)
                {
                    for (int x = 0; x < textureWidth; x++)
                    {
                        byte data = 0;
                        io.read(out data);
                        // The byte is read outside the try, so one byte is still consumed for
                        // every stored texel even if SetPixel throws.
                        try
                        {
                            if (data == 0)
                            {
                                // fade out
                                curTxrMask.SetPixel(x, y, nullColor);
                            }
                            else
                            {
                                curTxrMask.SetPixel(x, y, Color.black);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                curTxrMask.Apply();
            }
        }

        //------------------------------------------------------------------------
        public bool build(GameObject _goGroup, StageBaseData sbd)
        {
            curSBD = sbd;

            goGroup = _goGroup;

            // If no child named after stageID exists, the old mesh is released and false is
            // returned. The texture and material stay as they were.
            GameObject goStage = UnityUtility.findChildR(goGroup, sbd.stageID);
            if (goStage == null)
            {
                if (curMaskRect != null)
                    curMaskRect.release();

                return false;
            }
            BoxCollider2D bc = goStage.GetComponent<BoxCollider2D>();

            aspect = Game.theOne.curStage.camera.cameraCom.aspect;
            // One texel covers a fifth of the camera view. For example, a camera width of 20 gives
            // cellWidth 4.
            cellWidth = Game.theOne.curStage.camera.getSize().x / screenPixelW;
            cellHeight = Game.theOne.curStage.camera.getSize().y / screenPixelH;

            // The texture size is screens × 5, truncated by the casts. A 3×2-screen stage gives
            // 15×10 texels, and 2.5 screens gives 12.
            float inScreenY = sbd.sizeScreen.y * screenPixelH;

            int textureWidth = (int)(sbd.sizeScreen.x * screenPixelW);// 화면의 가로 픽셀의 수.
            int textureHeight = (int)(inScreenY);     // 화면의 세로 픽셀의 수.

            if (curTxrMask != null)
            {
                curTxrMask.Resize(textureWidth, textureHeight);
            }
            else
            {
                curTxrMask = new Texture2D(textureWidth, textureHeight, TextureFormat.ARGB32, false);

            }
            curTxrMask.name = "txr_" + sbd.stageID;
            // Refilling right after creation or Resize gives every texel a known opaque state.
            fullMask();

            curTxrMask.filterMode = FilterMode.Point;//필터모드 점으로.
            curTxrMask.wrapMode = TextureWrapMode.Clamp;

            // The material is created once and reused; each build only rebinds the current texture
            // to it.
            if (curMtrMask == null)
                curMtrMask = new Material(Resources.Load<Material>("GameSystem/Talribex/GUI/MtrMapMask"));
            curMtrMask.SetTexture("_MainTex", curTxrMask);

            if (curMaskRect != null)
                curMaskRect.release();
            curMaskRect = new RectMesh(goGroup, "mask rect", -2, curMtrMask);

            // The rectangle is built from the collider's offset and size. Offset (1,0) with size
            // (4,2) gives left -1, right 3, top 1 and bottom -1.
            maskRect = new Rect();
            maskRect.left = bc.offset.x - (bc.size.x / 2);
            maskRect.right = bc.offset.x + (bc.size.x / 2);
            maskRect.top = bc.offset.y + (bc.size.y / 2);
            maskRect.bottom = bc.offset.y - (bc.size.y / 2);
            curMaskRect.setPosSize(maskRect);
            curMaskRect.setLayer("UI");

            // The mesh starts hidden; build never shows it.
            curMaskRect.show(false);
            return true;
        }

        //------------------------------------------------------------------------
        public bool check(string stageID)
        {
            return curSBD.stageID == stageID;
        }

        //------------------------------------------------------------------------
        public bool isAbove()
        {
            // Which layer a mask belongs to is judged only by its group's name.
            return goGroup.name == "ABOVE";
        }

        //------------------------------------------------------------------------
        public void toggleTextureFilter()
        {
            // Any mode other than Point, Trilinear included, becomes Point.
            if (curTxrMask != null)
            {
                if (curTxrMask.filterMode == FilterMode.Point)
                    curTxrMask.filterMode = FilterMode.Bilinear;
                else
                    curTxrMask.filterMode = FilterMode.Point;
            }
        }
        /// <summary>
        /// Uploads texel edits left pending by updateHeroMask without force and by toNewGame.
        /// </summary>
        public void applyHeroMask()
        {
            if (curTxrMask != null)
                curTxrMask.Apply();
        }

        //------------------------------------------------------------------------
        public Point getHeroPosInMap(Hero hero)
        {
            // The hero position is normalized by the stage size and scaled into maskRect. With
            // sizeScreen (2,1) and unit size (20,10), w is 40. A hero at x 10 then gives 0.25, and
            // with left -1 and width 4 the pointer lands at x 0.
            Point p = Game.theOne.curStage.camera.getStageUnitSize(false);
            float w = curSBD.sizeScreen.x * p.x;
            float h = curSBD.sizeScreen.y * p.y;

            float px0 = hero.pos.x / w;
            float py0 = hero.pos.y / h;

            Point result = new Point();
            result.x = maskRect.left + (maskRect.width * px0);
            result.y = maskRect.bottom + (maskRect.height * py0);

            return result;
        }

        //------------------------------------------------------------------------
        public Point getTeleportPosInMap(TeleportCell tc)
        {
            // Uses the same mapping as getHeroPosInMap, applied to the teleport cell's position in
            // the stage.
            Point p = Game.theOne.curStage.camera.getStageUnitSize(false);
            float w = curSBD.sizeScreen.x * p.x;
            float h = curSBD.sizeScreen.y * p.y;

            float px0 = tc.posInStage.x / w;
            float py0 = tc.posInStage.y / h;

            Point result = new Point();
            result.x = maskRect.left + (maskRect.width * px0);
            result.y = maskRect.bottom + (maskRect.height * py0);

            return result;
        }

        //------------------------------------------------------------------------
        void getPixelXY(Hero hero, out int pixelX, out int pixelY)
        {
            // The cast truncates toward zero, so x -3 with cellWidth 4 gives column 0, the same as
            // x 3.
            pixelX = (int)(hero.pos.x / cellWidth);
            pixelY = (int)(hero.pos.y / cellHeight);
        }



        //------------------------------------------------------------------------
        public void updateHeroPointer(Hero hero, GameObject goHeroPointer)
        {
            Point p = getHeroPosInMap(hero);

            // The pointer is re-parented under the group so the local map coordinates apply.
            goHeroPointer.transform.parent = goGroup.transform;
            goHeroPointer.transform.localPosition = new Vector3(p.x, p.y, goHeroPointer.transform.localPosition.z);
        }
        
        //------------------------------------------------------------------------
        public void updateTeleportPointer(TeleportCell tc, GameObject goTeleportPointer)
        {
            Point p = getTeleportPosInMap(tc);

            goTeleportPointer.transform.parent = goGroup.transform;
            goTeleportPointer.transform.localPosition = new Vector3(p.x, p.y, goTeleportPointer.transform.localPosition.z);
        }

        //------------------------------------------------------------------------
        public void updateHeroMask(Hero hero, bool bForce)
        {
            if (curTxrMask == null)
                return;


            int pixelX, pixelY;
            getPixelXY(hero, out pixelX, out pixelY);

            Game.theOne.curStage.camera.getStageUnitSize(Game.theOne.curStage.baseData.bOldOversion);

            // The cell that gets cleared comes from camera.curPos. With camera x 30 and cellWidth
            // 4, the column is 7.
            pixelX = (int)(Game.theOne.curStage.camera.curPos.x / cellWidth);
            pixelY = (int)(Game.theOne.curStage.camera.curPos.y / cellHeight);

            // Revisiting the same cell clears nothing new, so the work is skipped unless forced.
            if (!bForce && preHeroPixelX == pixelX && preHeroPixelY == pixelY)
            {
                return;
            }

            int heroSizeW = (int)screenPixelW;
            int heroSizeH = (int)screenPixelH;

            for (int y = 0; y < heroSizeH; y++)
            {
                for (int x = 0; x < heroSizeW; x++)
                {
                    // 5/2 is 2, so the block spans offsets -2 to +2. Column 7 clears columns 5 to
                    // 9.
                    int curX = pixelX + x - heroSizeW / 2;
                    int curY = pixelY + y - heroSizeH / 2;

                    // Texels outside the texture are skipped, which clips the block at stage
                    // edges.
                    if (curX < 0 || curY < 0 || curX >= curTxrMask.width || curY >= curTxrMask.height)
                        continue;

                    curTxrMask.SetPixel(curX, curY, nullColor);
                }
            }
            // Without force, the change stays on the CPU copy until applyHeroMask uploads it.
            if (bForce)
                curTxrMask.Apply();

            // The cell is recorded even after a forced update, so the next unforced call at the
            // same cell is skipped.
            preHeroPixelX = pixelX;
            preHeroPixelY = pixelY;
        }

        //------------------------------------------------------------------------
        public void release()
        {
            // Each resource is nulled after it is destroyed. build then recreates it, and the null
            // checks turn the texture methods into no-ops in the meantime.
            if (curMaskRect != null)
            {
                curMaskRect.release();
                curMaskRect = null;
            }

            if (curTxrMask != null)
            {
                GameObject.Destroy(curTxrMask);
                curTxrMask = null;
            }
            if (curMtrMask != null)
            {
                GameObject.Destroy(curMtrMask);
                curMtrMask = null;
            }
        }

    }   // end of class _StageMask
}
