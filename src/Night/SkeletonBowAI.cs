/*
 * Builds the AI graph for the skeleton archer, which hides underground, crawls out into a ground
 * chase, shoots, and handles hurt, parry and death. Works refer to each other by name strings, so
 * renaming an act or work means changing every matching string.
 */
namespace Night {
    using UnityEngine;
    using Talribex;
    using Talribex.AI;
    using Talribex.Effect;
    using Talribex.ActSystem;
    using Talribex.Geometry;
    using Talribex.Physic;
    using Talribex.SideScroller;
    using Talribex.Time;
    using TMPro;

    //--------------------------------------------------
    /// <summary> 骨弓兵 AI
    /// </summary>
    //--------------------------------------------------
    internal class SkeletonBowAI : AIGraph {
        public SkeletonBowAI() : base(SID.SKELETON_BOW) {
            setTargetInfo(vTargetOfMonster, AIGraph.TARGET.FIRST, 3f);
            // When an external AI file is loaded, the graph keeps what base set up and the works
            // built below are skipped.
            if (_bReadFile) return;// 若使用外部 Al 檔, 則不需以下額外描述, 應當只呼叫 base()

            // Clears the default works and target id first, so only the works added below remain.
            clearAI(); // 全清: targetID 與 行為, 因為defaultAI 中有加入基本行為與targetID
            // 隱藏/爬出/追擊
            addAIWork(new AIHideGround("地面/隱藏", "地面/爬出", "地面追擊"));
            AIGroundPatrol aiGPatrol = new AIGroundPatrol("地面追擊");
            aiGPatrol.setRange(2, 2);
            addAIWork(aiGPatrol);
            addAIWork(new AIHurt("地面追擊"));
            addAIWork(new AIParry("地面追擊"));

            // The chase hands off to 射擊 or to 地面巡邏, and AIShoot is given 受傷 and 地面追擊 as its
            // follow-up names.
            AIGroundChase aiChase = new AIGroundChase("射擊", "地面巡邏");
            addAIWork(aiChase);

            AIShoot aiShoot = new AIShoot(true, "受傷", "地面追擊", new string[] { "射擊Mid" });
            addAIWork(aiShoot);
            addAIWork(new AIDeath(null)); // 死亡
        }
    }
}
