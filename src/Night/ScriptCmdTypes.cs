/*
 * Registers script command classes with ScriptCmd under consecutive numeric IDs. register walks
 * vType once. Entry i gets the ID FIRST_ID + i and its class name minus the first three
 * characters, e.g. CmdAddItem gets 6 and the name "AddItem". Later calls do nothing.
 */
namespace Night
{
    // 腳本指令的型別表: 編號 -> 類別, 腳本檔 (ScriptVM.read) 依此建立指令; 0~4 (if, set var, switch, case, add var) 由 ScriptCmd.RegisterCmd 先登錄
    public static class ScriptCmdTypes
    {
        /// <summary>
        /// IDs come from position: CmdAchievement is 5 and CmdExtSpineAni, the 64th entry, is 68.
        /// Inserting or removing an entry shifts the ID of every entry after it, while appending at
        /// the end keeps existing IDs.
        /// </summary>
        static readonly System.Type[] vType =
        {
            typeof(Night.CmdAchievement),
            typeof(Night.CmdAddItem),
            typeof(Night.CmdAddMoney),
            typeof(Night.CmdAddMonster),
            typeof(Night.CmdAttirbPlus),
            typeof(Night.CmdAutoDialog),
            typeof(Night.CmdAutoSave),
            typeof(Night.CmdBook),
            typeof(Night.CmdBossName),
            typeof(Night.CmdCameraMove),
            typeof(Night.CmdCameraRange),
            typeof(Night.CmdCameraSize),
            typeof(Night.CmdCameraTarget),
            typeof(Night.CmdClearTeleport),
            typeof(Night.CmdCollectItem),
            typeof(Night.CmdDialog),
            typeof(Night.CmdEquipCount),
            typeof(Night.CmdForgeEnchant),
            typeof(Night.CmdFullStatus),
            typeof(Night.CmdInBattle),
            typeof(Night.CmdItemCount),
            typeof(Night.CmdJumpStage),
            typeof(Night.CmdKillHero),
            typeof(Night.CmdMainTitle),
            typeof(Night.CmdMemory),
            typeof(Night.CmdMonsterWave),
            typeof(Night.CmdMovie),
            typeof(Night.CmdMovieText),
            typeof(Night.CmdMultiItemCount),
            typeof(Night.CmdMusic),
            typeof(Night.CmdNote),
            typeof(Night.CmdObjAct),
            typeof(Night.CmdObjEffect),
            typeof(Night.CmdObjFace),
            typeof(Night.CmdObjMove),
            typeof(Night.CmdObjPos),
            typeof(Night.CmdOpenUI),
            typeof(Night.CmdPlayAni),
            typeof(Night.CmdPlaySound),
            typeof(Night.CmdQuiz),
            typeof(Night.CmdRain),
            typeof(Night.CmdReborn),
            typeof(Night.CmdRectWall),
            typeof(Night.CmdResetSkill),
            typeof(Night.CmdScreenFade),
            typeof(Night.CmdSetBattle),
            typeof(Night.CmdSetLevel),
            typeof(Night.CmdSetNPCAni),
            typeof(Night.CmdShake),
            typeof(Night.CmdShop),
            typeof(Night.CmdShopItem),
            typeof(Night.CmdShowLayerObj),
            typeof(Night.CmdShowObj),
            typeof(Night.CmdShowSecretBlock),
            typeof(Night.CmdStageBank),
            typeof(Night.CmdStopMove),
            typeof(Night.CmdTalkMenu),
            typeof(Night.CmdTime),
            typeof(Night.CmdToggleSwtch),
            typeof(Night.CmdTradeItem),
            typeof(Night.CmdTradeMagic),
            typeof(Night.CmdTutorial),
            typeof(Night.CmdWareHouse),
            typeof(Night.CmdExtSpineAni),
        };

        /// <summary>
        /// The first ID given out here; entry 0 of vType receives it.
        /// </summary>
        public const int FIRST_ID = 5;
        static bool bRegistered;

        public static void register()
        {
            if (bRegistered)
                return;
            // The flag is set before the loop, so repeated calls register nothing twice.
            bRegistered = true;
            // Substring(3) needs a name of at least three characters; every type listed starts
            // with "Cmd", which is what gets cut.
            for (int i = 0; i < vType.Length; i++)
                Talribex.Script.ScriptCmd.RegisterCmd(vType[i], FIRST_ID + i, vType[i].Name.Substring(3));
        }
    }
}
