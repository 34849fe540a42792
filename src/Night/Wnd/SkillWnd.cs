/*
 * Shows the hero's skill tree one group at a time and spends skill points to raise the focused
 * skill by one level. open starts on SWORD at the first skill. Each key handled in work changes
 * the group, the focus or a skill level, and then update redraws the focus frame, points, name,
 * info and level. Closing returns to the side menu through beginWaitKeyNotPress and doClose.
 */
using UnityEngine;
using TMPro;
using Talribex.GUI;
using Talribex.SideScroller;

namespace Night
{
    // 技能樹: 切換鍵換技能組, 上下選技能, 確定花技能點升一級
    public class SkillWnd : PrefabWnd
    {
        Hero hero;
        SkillTree.GROUP curGroup;
        int curSelect;
        GameObject goSelect;
        float oriSelectY;
        TextMeshPro tmGroup;
        TextMeshPro tmPoint;
        TextMeshPro tmName;
        TextMeshPro tmInfo;
        TextMeshPro tmLevel;

        const float SELECT_DY = 0.6f;
        /// <summary>
        /// Indexed by the int value of curGroup, so its order must follow SkillTree.GROUP.
        /// </summary>
        static readonly string[] vGroupName = { "劍", "斧", "短刀", "弓", "其他" };

        GameObject child(string name)
        {
            return SubUI.FindChild(goUI, name);
        }

        public void init(WndMan wndMan, Stage stg)
        {
            init(wndMan, "Skill", "UI/UI_FULL/UI_SKILL", 6, 0, 4, 8);
            goSelect = child("FOCUS_FRAME");
            oriSelectY = goSelect.transform.localPosition.y;
            tmGroup = child("GROUP").GetComponent<TextMeshPro>();
            tmPoint = child("POINT").GetComponent<TextMeshPro>();
            tmName = child("NAME").GetComponent<TextMeshPro>();
            tmInfo = child("INFO").GetComponent<TextMeshPro>();
            tmLevel = child("LEVEL").GetComponent<TextMeshPro>();
            show(false);
        }

        public void open(Hero _hero)
        {
            hero = _hero;
            curGroup = SkillTree.GROUP.SWORD;
            curSelect = 0;
            show(true);
            update();
        }

        Skill[] curSkills
        {
            get
            {
                switch (curGroup)
                {
                    case SkillTree.GROUP.SWORD: return hero.skillTree.vSwordSkill;
                    case SkillTree.GROUP.AXE: return hero.skillTree.vAxeSkill;
                    case SkillTree.GROUP.DAGGER: return hero.skillTree.vDaggerSkill;
                    case SkillTree.GROUP.BOW: return hero.skillTree.vBowSkill;
                    // Any group other than the four named ones reads the misc skills.
                    default: return hero.skillTree.vMiscSkill;
                }
            }
        }

        // 技能點每兩級一點 (Hero.canUpgradeSkill), 與屬性點 (getRemainSkillPoint) 分開
        int remainPoint
        {
            // Example: level 7 gives 7 / 2 = 3 points, and with 1 already used, 2 remain.
            get { return hero.levelExp.curLevel / 2 - hero.skillTree.usedPoint; }
        }

        Skill curSkill
        {
            // curSelect must stay inside the current group's array; group changes reset it to 0.
            get { return curSkills[curSelect]; }
        }

        bool canUpgrade(Skill skill)
        {
            if (skill.isMax() || skill.bForceDisable)
                return false;
            // A skill with a prerequisite (preSkillID 0 or more) stays locked until that skill in
            // the same group has at least one level.
            if (skill.preSkillID >= 0 && hero.skillTree.getSkill(curGroup, skill.preSkillID).curLevel == 0)
                return false;
            // Both the hero's own check and enough remaining points for the next level are needed.
            return hero.canUpgradeSkill() && remainPoint >= skill.getNextLeveExpPoint();
        }

        void update()
        {
            Skill skill = curSkill;
            goSelect.transform.localPosition = new Vector3(goSelect.transform.localPosition.x,
                oriSelectY - curSelect * SELECT_DY, goSelect.transform.localPosition.z);
            tmGroup.text = Talribex.Text.TextTrans.Find(vGroupName[(int)curGroup]);
            tmPoint.text = remainPoint.ToString();
            tmName.text = skill.getName(curGroup);
            tmInfo.text = skill.getMainInfo(curGroup);
            // Shown as current over maximum, such as "2/5".
            tmLevel.text = skill.curLevel + "/" + skill.maxLevel;
        }

        void doClose()
        {
            show(false);
            GameUI.theOne.openSideMenuWnd();
            GameUI.theOne.showDefaultWnd(true);
        }

        public override void work(WndInfo info)
        {
            base.work(info);
            KeyMan keyMan = info.keyMan as KeyMan;
            // hero is set only by open, so work does nothing before the first open.
            if (keyMan == null || hero == null || bInWaitKeyNotePress)
                return;
            if (keyMan.isPress(KeyMan.CMD.MENU_START) || keyMan.isPressCancel())
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                hero.noJumpClock.restart();
                beginWaitKeyNotPress(this.doClose);
                return;
            }
            if (keyMan.isPressConfirm())
            {
                Skill skill = curSkill;
                if (canUpgrade(skill))
                {
                    skill.upgrade();
                    GameUI.PlaySound(skill.isMax() ? GameUI.SOUND.SKILL_UPGRADE_MAX : GameUI.SOUND.SKILL_UPGRADE_ONE);
                }
                else
                {
                    GameUI.PlaySound(GameUI.SOUND.ERROR);
                }
            }
            else if (keyMan.isBufferPreCategory())
            {
                GameUI.PlaySound(GameUI.SOUND.PAGE_UP);
                // Group switching wraps between SWORD and MISC and resets the focus to the first
                // skill so the index fits the new group's array.
                curGroup = curGroup == SkillTree.GROUP.SWORD ? SkillTree.GROUP.MISC : curGroup - 1;
                curSelect = 0;
            }
            else if (keyMan.isBufferNextCategory())
            {
                GameUI.PlaySound(GameUI.SOUND.PAGE_DOWN);
                curGroup = curGroup == SkillTree.GROUP.MISC ? SkillTree.GROUP.SWORD : curGroup + 1;
                curSelect = 0;
            }
            else if (keyMan.isBufferMenuUp())
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_UP);
                // Up from the first skill wraps to the last, and down from the last back to the
                // first.
                curSelect = curSelect == 0 ? curSkills.Length - 1 : curSelect - 1;
            }
            else if (keyMan.isBufferMenuDown())
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_DOWN);
                curSelect = curSelect == curSkills.Length - 1 ? 0 : curSelect + 1;
            }
            else
            {
                // Keys that change nothing skip the redraw; every handled case falls through to
                // update, including a refused upgrade.
                return;
            }
            update();
        }
    }
}
