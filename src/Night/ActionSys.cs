/*
 * Specializes the shared action system. Delegate hooks can rename, veto or observe action changes,
 * and the info for each step is built as a Night.ActInfo. work must be given the key state and
 * owner on every step, because initInfo reads the keyMan and owner it stores. curHurtGate is
 * cleared whenever a new frame begins, and helpers read the current action to answer dodge and
 * block queries.
 */
using Talribex.ActSystem;

namespace Night
{
    // 夜的動作系統: 以 Night.ActInfo 推進動作
    public class ActionSys : Talribex.ActSystem.ActionSys
    {
        // 有屬性表的單位 (檔名 Character/名稱)
        public static readonly string[] vUnitNameB = new string[]
        {
            "Alien", "ArrowTower", "Assassin", "BabyFly", "Bat", "BatPlus", "Bearwolf", "BigRat", "BlackDitch",
            "BloodBag", "BlueSoldier", "BlueZombie", "BossA", "CrawlingSkeleton", "CrolingskullPlus",
            "CrossbowMan", "Crow", "Crowking", "Crutchman", "CultMage", "DeathBat", "Dummy", "FinalBoss",
            "FreshwaterFishman", "GapingMouth", "GraveyardBird", "GreatGolem", "GroundTentacle", "GroundTrap",
            "HangingCorpse", "HeavyKnight", "HeavyKnightAxe", "HeroSpine", "IceSkeleton", "Iceman", "Kelpie",
            "Lice_Big", "Licer", "LightSpike", "LightningKing", "Maggot", "MaggotEgg", "Mice", "Militia_Spear",
            "MothPoison", "MouseNest", "MudTentacle", "MudWomen", "NailDog", "Nest", "Nun_Leila", "Ogre",
            "Pikemen", "Princess", "RedBat", "RedCrawlingSkeleton", "RedDeathBat", "RedSkeletonBow",
            "RedSkeletonShield", "RedSkeletonSword", "SaltWaterFishman", "Shadow", "ShadowLightening", "Siren",
            "SmallToad", "SnakeMan", "SnowBall", "Spider", "SpiderCocoon", "SpiderHard", "SquidCrab",
            "StingBug", "TentacleMan", "TheForgotten", "TheKeeper", "ToadBody", "ToadCannon", "ToadEggs",
            "TrapMan", "TreeNodules", "TwigMantis", "Villager03", "WhitePawCat", "YellowBeliever",
            "YellowWitch", "ZombieBall", "hero",
            "Slime", "Miner", "CorpseSlave", "TheTombA", "TheTombB", "MineTumor", "Dephil", "Toad", "MinerExplode",
            "PlagueDoctor"
        };
        /// <summary>
        /// vUnitNameA refers to the same array instance as vUnitNameB, so both names see one list.
        /// </summary>
        public static readonly string[] vUnitNameA = vUnitNameB;

        public delegate string FN_AlterChangeAct(string oriActName, string newActName);
        public delegate void FN_ChangeAct(Action newAct, Action curAct);
        public delegate bool FN_CheckChangeAct(Action newAct, Action oriAct);

        public FN_AlterChangeAct fnAlterChangeAct;
        public FN_ChangeAct fnChangeAct;
        public FN_CheckChangeAct fnCheckChangeAct;

        // 目前有效的免震檔事件
        public AE_HurtGate curHurtGate;

        KeyMan keyMan;

        public new Action curAct
        {
            // Reads the base slot with as, so the getter yields null when the stored action is not
            // a Night.Action.
            get { return base.curAct as Action; }
            set { base.curAct = value; }
        }

        protected override string alterActName(string name)
        {
            if (fnAlterChangeAct == null)
            {
                return name;
            }
            // The hook gets the current action's name, or an empty string when there is none, plus
            // the requested name. Its return value is the name actually used.
            return fnAlterChangeAct(curAct != null ? curAct.name : "", name);
        }

        protected override bool checkChangeAct(Talribex.ActSystem.Action newAct)
        {
            // With no hook every change is allowed. newAct is cast with as, so a non-Night action
            // reaches the hook as null.
            return fnCheckChangeAct == null || fnCheckChangeAct(newAct as Action, curAct as Action);
        }

        protected override void onChangeAct(Talribex.ActSystem.Action newAct)
        {
            if (fnChangeAct != null)
            {
                // Both arguments use the same as-cast, so either one may be null inside the hook.
                fnChangeAct(newAct as Action, curAct as Action);
            }
        }

        protected override void onNewFrame()
        {
            curHurtGate = null;
        }

        protected override Talribex.ActSystem.ActInfo newInfo()
        {
            return new ActInfo();
        }

        protected override void initInfo(float timePass)
        {
            ((ActInfo)info).init(keyMan, owner as StageObj, this, curAct as Action, timePass);
        }

        public void work(KeyMan _keyMan, StageObj stageObj, float timePass)
        {
            // Stored before step because initInfo reads keyMan and owner when it builds the
            // frame's ActInfo.
            keyMan = _keyMan;
            owner = stageObj;
            step(timePass);
        }

        // 開始動作並從 unitAttr 付出它的體力 (使用道具的動作)
        public Action startActSP(string name, Talribex.UnitAttrib.UnitAttrib unitAttr)
        {
            Action act = startAct(name) as Action;
            // SP is charged only when startAct returned a Night.Action with positive costSP; for
            // example, costSP 5 adds -5 to unitAttr.SP. A null result costs nothing.
            if (act != null && act.costSP > 0)
            {
                unitAttr.SP.add(-act.costSP);
            }
            return act;
        }

        public AE_Notify popNotify()
        {
            return popBaseNotify() as AE_Notify;
        }

        public bool isDodge()
        {
            // Any action whose name begins with Action.DODGE counts as a dodge, whereas isBlock
            // requires an exact name match.
            return curAct != null && curAct.name.StartsWith(Action.DODGE);
        }

        public bool isBlock()
        {
            return curAct != null && curAct.name == Action.BLOCK;
        }

        public void setDamageComTarget(DamageCom.TARGET target)
        {
            // Applied to every registered action that is a Night.Action; other entries are
            // skipped.
            for (int i = 0; i < vAction.Count; i++)
            {
                Action act = vAction[i] as Action;
                if (act != null)
                {
                    act.setDamageComTarget(target);
                }
            }
        }
    }
}
