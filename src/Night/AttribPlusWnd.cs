/*
 * Lets the player spend skill points on the hero's attribute bonuses, with an edit step and then a
 * confirm step. init binds the prefab's text fields to each AttribPlus index and keeps a reference
 * to the hero. open clears the pending allocation and reads the hero's remaining points. Each
 * frame, work routes KeyMan input by mode. In EDIT the arrow keys move the focus frame and shift
 * points between remainSkillPoint and vAttribPlusNew, and confirm hands off to a ConfirmWnd. In
 * CONFIRM its answer either adds the pending amounts onto hero.unitAttr.vAttribPlus or discards
 * them, and the window closes in both cases.
 */
using Talribex.Text;
using TMPro;
using UnityEngine;
using Talribex.SideScroller;

namespace Night {
    public class AttribPlusWnd : Talribex.GUI.PrefabWnd {
        /// <summary>
        /// Input phase read by work. EDIT is the enum's default value, so the window is already in
        /// editing mode before open sets it explicitly.
        /// </summary>
        enum MODE {
            EDIT,
            CONFIRM,
            CANCEL,
        }

        MODE mode;
        TextMeshPro tmLevelPoint;

        GameObject goConfirm;
        GameObject goCancel;

        /// <summary>
        /// Points still unspent in this session. It starts from hero.getRemainSkillPoint() in open
        /// and moves one point at a time to or from vAttribPlusNew, so remainSkillPoint plus the
        /// sum of vAttribPlusNew stays equal to that starting value.
        /// </summary>
        int remainSkillPoint;

        GameObject goSelect;
        /// <summary>
        /// Focus frame's y at row 0, captured once in init. updateSelect offsets every row from it.
        /// </summary>
        float oriSelectY;
        int curSelect;
        TextMeshPro[] vtmAttribNew = new TextMeshPro[(int)AttribPlus.COUNT];
        TextMeshPro[] vtmAttribCur = new TextMeshPro[(int)AttribPlus.COUNT];
        /// <summary>
        /// Pending increases per attribute, indexed by AttribPlus like the two text arrays above.
        /// Nothing here reaches the hero until the confirm dialog returns CONFIRM.
        /// </summary>
        int[] vAttribPlusNew = new int[(int)AttribPlus.COUNT];

        Stage stage;
        Hero hero;

        ConfirmWnd confirmWnd;


        public void init ( Talribex.GUI.WndMan wndMan , Stage stg ) {
            stage = stg;

            init (
                wndMan ,
                "AttribPlus" ,                  //name
                "UI/UI_FULL/UI_LEVEL_UP" ,      //prefab
                6f ,     //depth
                0f ,     //rotate
                4f ,     //vx
                8f       //vy
                );

            tmLevelPoint = getTextMeshPro ("Points");

            goSelect = getChild ("FOCUS_FRAME");
            oriSelectY = goSelect.transform.localPosition.y;


            // Each AttribPlus index is bound to the row child of the same attribute inside the
            // VALUE_CHANGE group, which displays the pending amount.
            vtmAttribNew[ (int)AttribPlus.MAX_HP ] = getTextMeshPro ("VALUE_CHANGE" , "MAX_HP");
            vtmAttribNew[ (int)AttribPlus.ATTACK ] = getTextMeshPro ("VALUE_CHANGE" , "ATK");
            vtmAttribNew[ (int)AttribPlus.STAMINA_COST ] = getTextMeshPro ("VALUE_CHANGE" , "SP_COST");
            vtmAttribNew[ (int)AttribPlus.BLOCK_COST ] = getTextMeshPro ("VALUE_CHANGE" , "BLOCK_DMG");
            vtmAttribNew[ (int)AttribPlus.BACKSTAB ] = getTextMeshPro ("VALUE_CHANGE" , "BACKSTAB");
            vtmAttribNew[ (int)AttribPlus.DMG_MAXHP ] = getTextMeshPro ("VALUE_CHANGE" , "DMG_MAX_HP");
            vtmAttribNew[ (int)AttribPlus.ITEM_POWER ] = getTextMeshPro ("VALUE_CHANGE" , "ITEM_POWER");
            vtmAttribNew[ (int)AttribPlus.MAGIC_POWER ] = getTextMeshPro ("VALUE_CHANGE" , "MAGIC_POWER");
            vtmAttribNew[ (int)AttribPlus.MAGIC_COOL ] = getTextMeshPro ("VALUE_CHANGE" , "MAGIC_COOLDOWN");

            // The same attribute rows inside the VALUE group display the hero's current bonus, so
            // each index ends up with two texts on one row.
            vtmAttribCur[ (int)AttribPlus.MAX_HP ] = getTextMeshPro ("VALUE" , "MAX_HP");
            vtmAttribCur[ (int)AttribPlus.ATTACK ] = getTextMeshPro ("VALUE" , "ATK");
            vtmAttribCur[ (int)AttribPlus.STAMINA_COST ] = getTextMeshPro ("VALUE" , "SP_COST");
            vtmAttribCur[ (int)AttribPlus.BLOCK_COST ] = getTextMeshPro ("VALUE" , "BLOCK_DMG");
            vtmAttribCur[ (int)AttribPlus.BACKSTAB ] = getTextMeshPro ("VALUE" , "BACKSTAB");
            vtmAttribCur[ (int)AttribPlus.DMG_MAXHP ] = getTextMeshPro ("VALUE" , "DMG_MAX_HP");
            vtmAttribCur[ (int)AttribPlus.ITEM_POWER ] = getTextMeshPro ("VALUE" , "ITEM_POWER");
            vtmAttribCur[ (int)AttribPlus.MAGIC_POWER ] = getTextMeshPro ("VALUE" , "MAGIC_POWER");
            vtmAttribCur[ (int)AttribPlus.MAGIC_COOL ] = getTextMeshPro ("VALUE" , "MAGIC_COOLDOWN");

            // goConfirm is toggled by update so it only appears when there is something to save.
            goConfirm = getChild ("InfoA");
            goCancel = getChild ("InfoB");

            confirmWnd = new ConfirmWnd (goUI , false);

            bBack = false;
            bFrame = false;

            bSelfShow = false;
            bBlockInput = true;

            // Stays hidden until open is called.
            show ( false );

            // The hero is taken once from the current stage here, and open, update and workConfirm
            // all go through this reference.
            hero = Game.theOne.curStage.getMainObj () as Hero;

            confirmWnd.hide ();
        }
        /// <summary>
        /// Starts an editing session: it hides any leftover confirm dialog, zeroes every pending
        /// value, loads the hero's remaining points and puts the cursor on the first attribute
        /// before the first redraw.
        /// </summary>
        public void open () {
            confirmWnd.hide ();
            mode = MODE.EDIT;
            show ( true );

            for ( int i = 0; i < vAttribPlusNew.Length;++i ) {
                vAttribPlusNew[ i ] = 0;
            }

            remainSkillPoint = hero.getRemainSkillPoint ();
            curSelect = 0;
            update ();
        }

        /// <summary>
        /// Rows are one local unit apart, so the frame's y is oriSelectY minus the row index. For
        /// example, curSelect 3 puts it 3 units below row 0.
        /// </summary>
        void updateSelect () {
            goSelect.transform.localPosition = new Vector3 (
            goSelect.transform.localPosition.x ,
            oriSelectY - curSelect ,
            goSelect.transform.localPosition.z
            );
        }

        void update () {
            updateSelect ();

            // The points line is the remaining count followed by the translated label from
            // TextTrans.
            tmLevelPoint.text = remainSkillPoint + " " + TextTrans.Find ("技能點");


            for ( int i = 0; i < vAttribPlusNew.Length; ++i ) {
                // The loop runs over vAttribPlusNew.Length and indexes hero.unitAttr.vAttribPlus
                // with the same i, so both arrays are expected to hold AttribPlus.COUNT entries.
                vtmAttribCur[ i ].text = hero.unitAttr.vAttribPlus[ i ].ToString();
                vtmAttribNew[ i ].text = vAttribPlusNew[ i ].ToString();
            }

            goConfirm.SetActive ( isAnyAttribPlus () );
        }
        public void close () {
            show ( false );
        }

        /// <summary>
        /// True as soon as any attribute has a positive pending value. All zero means there is
        /// nothing to commit.
        /// </summary>
        bool isAnyAttribPlus () {
            for ( int i = 0; i < vAttribPlusNew.Length; ++i ) {
                if ( vAttribPlusNew[ i ] > 0 ) {
                    return true;
                }
            }

            return false;
        }
        void workEdit ( KeyMan keyMan ) {
            // Cancel closes at once. Pending values are simply dropped, and open zeroes them again
            // next time.
            if ( keyMan.isPressCancel () ) {
                close ();
            } else if ( keyMan.isPressConfirm () ) {
                // Confirm does nothing when nothing is pending, so the confirm dialog only appears
                // for a real change.
                if ( isAnyAttribPlus () ) {
                    mode = MODE.CONFIRM;
                    confirmWnd.open ( "確定儲存技能點配置嗎？" );
                }
            } else if ( keyMan.isBufferMenuUp () ) {
                // Up from the first row wraps to the last, and down from the last row wraps back
                // to 0.
                --curSelect;
                if ( curSelect < 0 ) {
                    curSelect = vAttribPlusNew.Length - 1;
                }
                updateSelect ();
            } else if ( keyMan.isBufferMenuDown () ) {
                ++curSelect;
                if ( curSelect >= vAttribPlusNew.Length ) {
                    curSelect = 0;
                }

                updateSelect ();
            } else if ( keyMan.isBufferMenuLeft () ) {
                // A refund only happens while the selected attribute has a pending point, so no
                // value can go below zero.
                if ( vAttribPlusNew[ curSelect ] > 0 ) {
                    --vAttribPlusNew[ curSelect ];
                    ++remainSkillPoint;
                }
                update ();
            } else if ( keyMan.isBufferMenuRight () ) {
                // Spending needs a free point. For example, with 3 points, pressing right twice on
                // ATTACK leaves remain 1 and pending 2, and pressing left once gives remain 2 and
                // pending 1.
                if ( remainSkillPoint > 0 ) {
                    --remainSkillPoint;
                    ++vAttribPlusNew[ curSelect ];
                }
                update ();
            }
        }
        /// <summary>
        /// Feeds input to the confirm dialog each frame and reacts only once it reports a result.
        /// Until then the mode stays CONFIRM.
        /// </summary>
        void workConfirm ( KeyMan keyMan ) {
            confirmWnd.work ( keyMan );

            if ( confirmWnd.result == ConfirmWnd.RESULT.CONFIRM ) {
                //儲存為目前的
                for ( int i = 0; i < hero.unitAttr.vAttribPlus.Length; ++i ) {
                    // Pending amounts are added on top of the hero's existing bonuses, not written
                    // over them.
                    hero.unitAttr.vAttribPlus[ i ] += vAttribPlusNew[ i ];
                }

                hero.checkAchievement_AttribPoint ();
                close ();
            } else if ( confirmWnd.result == ConfirmWnd.RESULT.CANCEL ) {
                close ();
            }
        }

        void workCancel ( KeyMan keyMan ) {

        }

        /// <summary>
        /// Skips the whole frame when the stage has no main object or the input is not a KeyMan;
        /// the "as" cast yields null in that case.
        /// </summary>
        public override void work ( Talribex.GUI.WndInfo info ) {
            if ( stage.getMainObj () == null ) {
                return;
            }
            KeyMan keyMan = info.keyMan as KeyMan;
            if ( keyMan == null ) {
                return;
            }

            if ( mode == MODE.EDIT ) {
                workEdit ( keyMan );
            } else if ( mode == MODE.CONFIRM ) {
                workConfirm ( keyMan );
            } else {
                workCancel ( keyMan );
            }
        }
    }
}
