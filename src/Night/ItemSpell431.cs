/*
 * Implements a return item: casting it sends the hero either to stage UGV00 or back to the save
 * point, and it refuses in the listed stages. In the isInStrageStage branch it jumps straight to
 * UGV00 at (272, 54) and returns without charging MP or showing the cast effect. Otherwise it
 * refuses when saveStageID is empty, when the boss window is shown, or when the stage is one of
 * UGV00-1 to UGV00-5. If none of these apply, it charges MP, refreshes non-boss monsters and
 * starts the return.
 */
using UnityEngine;
using Spine.Unity;
using Talribex.SideScroller;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.ActSystem;
using Talribex.Time;
using Talribex.Script;
using Talribex.Item;
using Talribex.Input;

namespace Night
{
    public class ItemSpell431 : ItemSpell
    {
        public EffectInfo       preloadCastEffectInfo;
        public ItemSpell431() :
            base(210)
        {
            preloadCastEffectInfo = new EffectInfo();
            preloadCastEffectInfo.effectPathName = "Character/Hero/role_vfx/Item_vfx/431A_vfx_use";
            preloadCastEffectInfo.maxEmitTime = 3.0f;
            preloadCastEffectInfo.maxLeftTime = 3.0f;
            preloadCastEffectInfo.preCreateFreeGameObject();
        }
        public override int getCostMP()
        {
            return getLevelTableInt(FormulaTable.theOne.vSpell431_LevelPower, FormulaTable.theOne.vSpell431_CostMP);
        }
        public override void updateMaxCooldown()
        {
            cooldown.setMax(FormulaTable.theOne.spell431_CoolDown / hero._getTotalSpellCooldownRegenRate());
        }
        public override bool restart(Talribex.Item.ItemSlot slot)
        {
            if (base.restart(slot) == false) return false;

            if (hero.isInStrageStage())
            {
                // In this branch, UGV00-5 always refuses, and UGV00-1 refuses until the BOSS
                // quest's BoneKing variable reads dead.
                if (Game.theOne.curStage.baseData.stageID == "UGV00-5")
                {
                    return false;
                }
                if (Game.theOne.curStage.baseData.stageID == "UGV00-1" &&
                    ScriptVM.questTable.getQuest("BOSS").varTable.getVarString("BoneKing") != "dead")
                {
                    return false;
                }

                Point initPos = new Point(272, 54);
                Game.theOne.beginJumpStage(initPos, "UGV00", true);
                return true;
            }
            else
            {
                if (hero.saveStageID == "") return false;

                if (Game.theOne.gameUI.bossWnd.bSelfShow)
                {
                    return false;
                }

                string[] strAry = { "UGV00-1", "UGV00-2", "UGV00-3", "UGV00-4", "UGV00-5" };
                for (int i = 0; i < strAry.Length; i++)
                {
                    if (Game.theOne.curStage.baseData.stageID == strAry[i])
                    {
                        return false;
                    }
                }
            }

            // MP is charged only after every refusal check has passed, so a refused cast costs no
            // MP here.
            hero.unitAttr.MP.add(-getCostMP());

            ((Stage)Game.theOne.curStage).refreshAllMonsterNotBoss();
            Game.theOne.beginReturnSavePoint(Game.RETURN_SAVE_POINT.USE_ITEM);
            showCastEffect(hero, preloadCastEffectInfo);
            return true;
        }
        public override void preWork()
        {
        }
        public override void afterWork()
        {
        }
        public override void onChangeStage()
        {
        }
    }
}
