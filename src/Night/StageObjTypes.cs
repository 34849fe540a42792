/*
 * Builds the table that maps stage object SIDs to C# classes in the side-scroller Stage's shared
 * type manager, so objects can later be created from an SID alone. register must run before any
 * SID-based creation. It fills the table on the first call, and every later call returns
 * immediately. Each entry passes the class, its SID and the class name.
 */
namespace Night
{
    // 關卡物件的型別表: SID -> 類別, Stage.createObj 與關卡檔依此建立物件
    public static class StageObjTypes
    {
        /// <summary>
        /// Set by the first register call and never cleared by this class, so the table is filled
        /// at most once.
        /// </summary>
        static bool bRegistered;

        /// <summary>
        /// Every entry passes type.Name as the third argument, so renaming a class changes the name
        /// registered with its SID.
        /// </summary>
        static void reg(System.Type type, int sid)
        {
            // typeMan is reached through the Stage type itself, so this one table is shared by
            // every stage.
            Talribex.SideScroller.Stage.typeMan.registerType(type, sid, type.Name);
        }

        public static void register()
        {
            // Repeat calls return here, so no SID is registered a second time.
            if (bRegistered)
                return;
            bRegistered = true;
            // Player and Hero are separate classes with separate SIDs; the drop and window code
            // cast the stage's main object to Hero.
            reg(typeof(Player), SID.PLAYER);
            reg(typeof(Hero), SID.HERO);
            // The Block class goes in under the BLOCK_GATE SID, so the name passed with it (Block)
            // differs from the SID's name.
            reg(typeof(Block), SID.BLOCK_GATE);
            reg(typeof(SwitchGround), SID.SWTICH_GROUND);
            reg(typeof(Hook), SID.HOOK);
            reg(typeof(SwitchLever), SID.SWTICH_LEVER);
            reg(typeof(HurtLine), SID.HURT_LINE);
            reg(typeof(Elevator), SID.ELEVATOR);
            reg(typeof(EventArea), SID.EVENT_AREA);
            reg(typeof(Door), SID.DOOR);
            reg(typeof(Sickle), SID.SICKLE);
            reg(typeof(MarkDagger), SID.MARK_DAGGER);
            reg(typeof(Dagger), SID.DAGGER);
            reg(typeof(OilBottle), SID.OIL_BOTTLE);
            // StageActObj.dropItemBox creates objects by SID.ITEM_BOX and casts the result to
            // ItemBox, so this entry must stay.
            reg(typeof(ItemBox), SID.ITEM_BOX);
            reg(typeof(Bomb), SID.BOMB);
            reg(typeof(BreakableA), SID.BREAKABLE_A);
            reg(typeof(BreakableB), SID.BREAKABLE_B);
            reg(typeof(FallArrow), SID.FALL_ARROW);
            reg(typeof(FlySting), SID.FLY_STING);
            reg(typeof(Villager03), SID.VILLAGER_03);
            reg(typeof(Pikemen), SID.PIKEMEN);
            reg(typeof(CrossbowMan), SID.CROSSBOW_MAN);
            reg(typeof(HeavyKnight), SID.HEAVY_KNIGHT);
            reg(typeof(Princess), SID.PRINCESS);
            reg(typeof(BigRat), SID.BIG_RAT);
            reg(typeof(Bat), SID.BAT);
            reg(typeof(DeathBat), SID.DEATH_BAT);
            reg(typeof(StingBug), SID.STING_BUG);
            reg(typeof(Maggot), SID.MAGGOT);
            reg(typeof(NailDog), SID.NAIL_DOG);
            reg(typeof(BossA), SID.BOSS_A);
            reg(typeof(TentacleMan), SID.TENTACLE_MAN);
            reg(typeof(Bearwolf), SID.BEAR_WOLF);
            reg(typeof(GapingMouth), SID.GAPING_MOUTH);
            reg(typeof(CrateBox), SID.CRATE_BOX);
            reg(typeof(GroundTentacle), SID.GROUND_TENTACLE);
            reg(typeof(NPC), SID.NPC);
            reg(typeof(SavePoint), SID.SAVE_POINT);
            reg(typeof(Shop), SID.SHOP);
            reg(typeof(ZombieBall), SID.ZOMBIE_BALL);
            reg(typeof(Licer), SID.LICER);
            reg(typeof(TrapMan), SID.TRAP_MAN);
            reg(typeof(BloodDart), SID.BLOOD_DART);
            reg(typeof(Crow), SID.CROW);
            reg(typeof(MaggotEgg), SID.MAGGOT_EGG);
            reg(typeof(SnowBall), SID.SNOW_BALL);
            reg(typeof(CrawlingSkeleton), SID.CRAWLING_SKELETON);
            reg(typeof(FreshwaterFishman), SID.FRESH_WATER_FISHMAN);
            // TheTombB creates this type at runtime through SID.THE_KEEPER and casts the result to
            // TheKeeper.
            reg(typeof(TheKeeper), SID.THE_KEEPER);
            reg(typeof(Spider), SID.SPIDER);
            reg(typeof(StdExplode), SID.STD_EXPLODE);
            reg(typeof(BeHitDummy), SID.BE_HIT_DUMMY);
            reg(typeof(CultMage), SID.CULT_MAGE);
            reg(typeof(SnakeMan), SID.SNAKE_MAN);
            reg(typeof(SaltWaterFishman), SID.SALT_WATER_FISHMAN);
            reg(typeof(Siren), SID.SIREN);
            reg(typeof(MudWomen), SID.MUD_WOMEN);
            reg(typeof(MudTentacle), SID.MUD_TENTACLE);
            reg(typeof(Nest), SID.NEST);
            reg(typeof(Dummy), SID.DUMMY);
            reg(typeof(GreatGolem), SID.GREAT_GOLEM);
            reg(typeof(Kelpie), SID.KELPIE);
            reg(typeof(CrolingskullPlus), SID.CROLING_SKULL_PLUS);
            reg(typeof(IceSparkle), SID.ICE_SPARKLE);
            reg(typeof(IcePillar), SID.ICE_PILLAR);
            reg(typeof(IceCube), SID.ICE_CUBE);
            reg(typeof(IceSpear), SID.ICE_SPEAR);
            reg(typeof(BloodSpit), SID.BLOOD_SPIT);
            reg(typeof(YellowBeliever), SID.YELLOW_BELIEVER);
            reg(typeof(LightStick), SID.LIGHT_STICK);
            reg(typeof(IceMan), SID.ICE_MAN);
            reg(typeof(YellowWitch), SID.YELLOW_WITCH);
            reg(typeof(MudBall), SID.MUD_BALL);
            reg(typeof(MudSeed), SID.MUD_SEED);
            reg(typeof(Shadow), SID.SHADOW);
            reg(typeof(BabyFly), SID.BABY_FLY);
            reg(typeof(BrickWall), SID.BRICK_WALL);
            reg(typeof(Mice), SID.MICE);
            reg(typeof(SmallToad), SID.SMALL_TOAD);
            reg(typeof(BatPlus), SID.BAT_PLUS);
            reg(typeof(Assassin), SID.ASSASIN);
            reg(typeof(Crutchman), SID.CRUTCH_MAN);
            reg(typeof(ToadCannon), SID.TOAD_CANNON);
            // ToadBodyAI builds its graph with SID.TOAD_BODY, the same SID registered here for
            // ToadBody.
            reg(typeof(ToadBody), SID.TOAD_BODY);
            reg(typeof(TwigMantis), SID.TWIG_MANTIS);
            reg(typeof(MothPoison), SID.MOTH_POISON);
            reg(typeof(ToadEggs), SID.TOAD_EGGS);
            reg(typeof(MouseNest), SID.MOUSE_NEST);
            reg(typeof(Crowking), SID.CROW_KING);
            reg(typeof(LightningKing), SID.LIGHTNING_KING);
            reg(typeof(CrowBottle), SID.CROW_BOTTLE);
            reg(typeof(FinalBoss), SID.FINAL_BOSS);
            reg(typeof(FlyBone), SID.FLY_BONE);
            reg(typeof(GroundSting), SID.GROUND_STING);
            reg(typeof(BloodBomb), SID.BLOOD_BOMB);
            reg(typeof(HealSeed), SID.HEAL_SEED);
            reg(typeof(FireBlock), SID.FIRE_BLOCK);
            reg(typeof(GroundTrap), SID.GROUND_TRAP);
            reg(typeof(HeavyKnightAxe), SID.HEAVY_KNIGHT_AXE);
            reg(typeof(SpiderHard), SID.SPIDER_HARD);
            // Class and SID spellings can differ, as here with ShadowLightening and
            // SHADOW_LIGHTNING, so search for each spelling separately.
            reg(typeof(ShadowLightening), SID.SHADOW_LIGHTNING);
            reg(typeof(SquidCrab), SID.SQUID_CRAB);
            reg(typeof(Ogre), SID.OGRE);
            reg(typeof(Alien), SID.ALIEN);
            reg(typeof(BloodBag), SID.BLOOD_BAG);
            reg(typeof(IceSkeleton), SID.ICE_SKELETON);
            reg(typeof(SpiderCocoon), SID.SPIDER_COCOON);
            reg(typeof(LightSpike), SID.LIGHT_SPIKE);
            reg(typeof(BlackDitch), SID.BLACK_DITCH);
            reg(typeof(GraveyardBird), SID.GRAVEYARD_BIRD);
            reg(typeof(WhitePawCat), SID.WHITE_PAW_CAT);
            reg(typeof(BlueZombie), SID.BLUE_ZOMBIE);
            reg(typeof(RedBat), SID.RED_BAT);
            reg(typeof(TheForgotten), SID.THE_FORGOTTEN);
            reg(typeof(BlueSoldier), SID.BLUE_SOLDIER);
            reg(typeof(ArrowTower), SID.ARROW_TOWER);
            reg(typeof(TreeNodules), SID.TREE_NODULES);
            reg(typeof(RedSkeletonBow), SID.RED_SKELETON_BOW);
            reg(typeof(RedSkeletonSword), SID.RED_SKELETON_SWORD);
            reg(typeof(RedSkeletonShield), SID.RED_SKELETON_SHIELD);
            reg(typeof(RedDeathBat), SID.RED_DEATH_BAT);
            reg(typeof(RedCrawlingSkeleton), SID.RED_CRAWLING_SKELETON);
            // ToadEgg, the falling egg projectile, and ToadEggs above are distinct classes under
            // distinct SIDs.
            reg(typeof(ToadEgg), SID.TOAD_EGG);
            reg(typeof(MultiDagger), SID.MULTI_DAGGER);
            reg(typeof(Slime), SID.SLIME);
            reg(typeof(Miner), SID.MINER);
            reg(typeof(CorpseSlave), SID.CORPSE_SLAVE);
            // TheTombA and TheTombB take separate SIDs.
            reg(typeof(TheTombA), SID.THE_TOMB_A);
            reg(typeof(TheTombB), SID.THE_TOMB_B);
            reg(typeof(MineTumor), SID.MINE_TUMOR);
            reg(typeof(Dephil), SID.DEPHIL);
            reg(typeof(Toad), SID.TOAD);
            reg(typeof(MinerExplode), SID.MINER_EXPLODE);
            reg(typeof(PlagueDoctor), SID.PLAGUE_DOCTOR);
            reg(typeof(Lice_Big), SID.LICE_BIG);
            reg(typeof(Militia_Spear), SID.MILITIA_SPEAR);
            reg(typeof(HangingCorpse), SID.HAING_CORPSE);
            reg(typeof(Nun_Leila), SID.NUN_LEILA);
        }
    }
}
