#!/usr/bin/env python3
# Writes the binary files of Assets/Resources in the layout their readers expect (Talribex.IO.BinReader:
# little-endian, strings with a 7-bit length prefix as .NET's BinaryWriter). Run from the checkout's root.
import os
import struct

ROOT = os.path.join("Assets", "Resources")
STAGE = "FT00reD"          # GameConfig.initStage
LANGUAGES = 8              # Language.COUNT


class Bin:
    def __init__(self):
        self.b = bytearray()

    def byte(self, v): self.b += struct.pack("<B", v); return self
    def bool(self, v): return self.byte(1 if v else 0)
    def short(self, v): self.b += struct.pack("<h", v); return self
    def int(self, v): self.b += struct.pack("<i", v); return self
    def float(self, v): self.b += struct.pack("<f", v); return self
    def point(self, x, y): return self.float(x).float(y)

    def string(self, s):
        data = s.encode("utf-8")
        n = len(data)
        while n >= 0x80:
            self.b.append((n & 0x7F) | 0x80)
            n >>= 7
        self.b.append(n)
        self.b += data
        return self

    def save(self, path):
        full = os.path.join(ROOT, path + ".bytes")
        os.makedirs(os.path.dirname(full), exist_ok=True)
        with open(full, "wb") as f:
            f.write(self.b)


# StageDataMan.readTable: byte ver, int count, the stage folders
def stage_table():
    io = Bin().byte(0).int(len(STAGES))
    for stage_id in sorted(STAGES):
        io.string("./Assets/Resources/Stage/" + stage_id)  # as StageDataMan.scanDirectory writes it back
    io.save("Config/stage_table")


# Talribex.SideScroller.StageBaseData.read (ver 14: up to musicMode, as StageBaseData.write writes it back: the map
# editor's Save rewrites every stage's base) + Night.StageBaseData.read (ver 2)
def stage_base(stage_id=STAGE, screens=1, world_x=0):
    io = Bin().byte(14).string(stage_id)
    io.point(world_x, 0)            # worldPos
    io.point(screens, 1)            # sizeScreen
    io.string(STAGE_MUSIC if stage_id == STAGE else "")   # music
    io.float(0).float(0).float(0)   # backColor
    io.float(0).float(0)            # (not used)
    io.byte(3).float(3.5).float(1.31).float(0.12)   # BloomParam ver 3: intensities, threshold,
    io.string("").int(2).float(2.5).float(0)        # lut texture, blur iterations, sample distance, lut blend
    io.float(12)                    # cameraSize
    io.float(11.5).float(2.5)       # cameraXGapA, B
    io.float(0)                     # overlapMusicTime
    io.point(4, 1)                  # initPos: the hero's start, just above the floor
    stage_base_sound(io)            # bit .. musicMode
    io.byte(2).byte(0).byte(0)      # Night: ver, space NO_MAP, disp ABOVE
    io.save("Stage/" + stage_id + "/base")


# TextTable.read(string): byte ver, int count; key, TextInfo (short ver 1, byte n, n texts)
# the texts are the columns of the imported sheet: 8 languages, then the key (importAndRead(…, 9, 8, …))
def text_table(path, rows):
    io = Bin().byte(0).int(len(rows))
    for key, texts in rows:
        io.string(key).short(1).byte(len(texts))
        for t in texts:
            io.string(t)
    io.save(path)


def langs(trad, eng, key):
    return [trad, eng, eng, eng, eng, eng, eng, trad, key]


ITEMS = [
    # id, name, english, info, sub, equipPos, weapon, maxStack, attr (AttrEffect.SUB, value)
    (20, "箭", "Arrow", "普通的箭", 8, 0, 0, 99, None),
    (25, "子彈", "Bullet", "普通的子彈", 8, 0, 0, 99, None),
    (50, "天網", "Sky Net", "初始的劍", 6, 0, 1, 1, (1, 20)),
    (112, "可愛兔子的服飾", "Bunny Gloves", "手套", 6, 6, 0, 1, (2, 2)),
    (152, "梯子", "Ladder Boots", "靴子", 6, 7, 0, 1, (2, 2)),
    (162, "蕾拉的服飾", "Leila's Dress", "衣服", 6, 5, 0, 1, (2, 5)),
    # actName "": a potion plays the hero's 物品/使用 act, a spell is cast at once (Hero's use of the quick item)
    (200, "回復藥水", "Heal Potion", "回復 HP", 0, 0, 0, 99, None),      # Hero.ITEM_ID_HEAL_POTION, 7 at the start
    (402, "魅惑", "Charm", "魅惑前方的怪物", 7, 0, 0, 1, None),
    (9999, "金錢", "Money", "金錢", 5, 0, 0, 999999, None),          # StageActObj.MONEY_ITEM_ID: a money box
    (262, "裂嘴獸的牙", "Gaping Mouth's Fang", "打倒裂嘴獸的證明", 5, 0, 0, 1, None),   # GapingMouth.onDeadNow gives it
    (295, "水鬼的鬃毛", "Kelpie's Mane", "打倒水鬼的證明", 5, 0, 0, 1, None),         # Kelpie.onDeadNow gives it
]
ITEMS += [
    (500, "火焰寶石", "Fire Gem", "鑲嵌後帶有燃燒", 2, 0, 0, 99, None),   # a GEM: ItemSlot.getGemElement 500 = FIRE
]
# one weapon of each other kind (ItemNight.WEAPON AXE, DAGGER, BOW), sold in the first stage's shop
WEAPON_ITEMS = [
    (61, "斧", "Axe", "沉重的斧", 6, 0, 2, 1, (1, 24)),
    (71, "短刀", "Dagger", "輕快的短刀", 6, 0, 3, 1, (1, 14)),
    (131, "弓", "Bow", "射箭的弓", 6, 0, 4, 1, (1, 12)),
]
ITEMS += WEAPON_ITEMS


# the weapons' attack element (optional) as its AttrEffect (ATK_BURN 16, ATK_ICE, ATK_THUNDER, ATK_POISON, ATK_BLEED,
# ATK_CURSE 21; Hero.getCurWeaponElement); the critical rate is the hero's (unit_rule)
ATK_BURN, ATK_ICE, ATK_THUNDER, ATK_POISON, ATK_BLEED, ATK_CURSE = 16, 17, 18, 19, 20, 21
ITEM_ELEMENT = {
    50: ATK_BURN,
    61: ATK_BLEED,
    71: ATK_POISON,
}


def combat_attrs(id):
    return [(ITEM_ELEMENT[id], 0)] if id in ITEM_ELEMENT else []


def item_text():
    rows = []
    for id, name, eng, info, *_ in ITEMS:
        rows.append((str(id) + "A", langs(name, eng, str(id) + "A")))
        eng_info, simp_info = ITEM_INFO_LANG.get(id, (info, info))
        rows.append((str(id) + "B", lang8(info, eng_info, simp_info) + [str(id) + "B"]))
    rows.append((QUIZ_KEY, lang8(*QUIZ) + [QUIZ_KEY]))
    text_table("Config/item_text", rows + skill_texts())


# TextTrans.table (TextTrans.ReadTable): 8 languages: traditional, English (also for Japanese, Korean, Portuguese,
# German, Russian), simplified; the key is the traditional Chinese text, as the sheet's import (column 0) writes it
def string_table():
    rows = {}
    for trad, eng, simp in TEXTS + WND_TEXTS:
        assert trad not in rows, trad
        rows[trad] = lang8(trad, eng, simp)
    text_table("Config/text_table", list(rows.items()))


# ItemTable.read: byte ver, int count; BaseItem.read + ItemNight.read (ver 15)
def item_table():
    io = Bin().byte(0).int(len(ITEMS))
    for id, name, eng, info, sub, pos, weapon, stack, attr in ITEMS:
        io.byte(0).string(name).string(info).int(id).int(stack)
        io.byte(15).byte(sub).byte(pos).int(0)
        io.byte(5).byte(5).byte(5).byte(5)    # atkRate STR DEX INT FTH: NULL
        io.int(10)                            # price
        io.byte(weapon).byte(0).string(WEAPON_MESH.get(id, ""))    # weapon, act, meshA
        io.int(0).string("").int(1)           # DEF, actName, oriPrice
        io.int(0).byte(0).int(0).int(0)       # DamageGate, resistElement, elementValue, ShieldDmg
        io.byte(0).byte(0).float(0).float(0)  # useItem, helmType, blockDamageRate, maxCoolDown
        effects = ([attr] if attr else []) + combat_attrs(id)
        io.short(len(effects))
        for sub, value in effects:
            io.byte(0).byte(sub).float(value).byte(1)   # AttrEffect, disp VALUE
        io.bool(False).float(0)               # bQuestSell, enchantRate
    io.save("Config/item_table")


# DialogTable.read(BinReader): short ver, short count; key, DialogInfo (short ver, short count, cells: short ver, name, text)
# one cell each, with a speaker name: the sheet's import (TextTrans.cs DialogTable.importStr) keeps only such rows
DIALOGS = [
    # key, speaker, traditional Chinese, English, simplified Chinese
    ("存檔點", "蕾拉", "光芒守護著這裡。", "The light guards this place.", "光芒守护着这里。"),
    # FT01reD's 進入場景, the first time and later
    ("FT01reD第一次", "蕾拉", "門後是一條長長的地道。", "Behind the door lies a long tunnel.", "门后是一条长长的地道。"),
    ("FT01reD又來了", "蕾拉", "又回到了地道。", "Back in the tunnel.", "又回到了地道。"),
]


def dialog_tables():
    for lang in range(LANGUAGES):
        entries = [(key, name, lang8(trad, eng, simp)[lang]) for key, name, trad, eng, simp in DIALOGS + PROGRESS_DIALOGS]
        io = Bin().short(0).short(len(entries))
        for key, name, t in entries:
            io.string(key).short(0).short(1)
            io.short(0).string(name).string(t)
        io.save("Config/dialog.tbl" + str(lang))


# UnitAttrTable.Init → UnitAttrib.readRule (ver 2): CON→HP, INT→MP, STR→SP, DEX→SP, critical rate, DEX→critical rate,
# critical damage %, LUCK→critical damage, FAITH→resist; half the hero's hits are critical and do 150%
def unit_rule():
    io = Bin().byte(2)
    for v in (0, 0, 0, 0, 50, 0, 150, 0, 0):
        io.int(v)
    io.save("CharacterExt/unit_attr/rule")


# the units' resists (optional): element → % (vElementResist[element - 1]; fire 1, ice, thunder, poison, bleed, curse 6)
UNIT_RESIST = {
    "BigRat": {1: 50},
}


# UnitAttrTable.Init: Night UnitAttrib.read (BaseUnitAttrib ver 0, then ver 11)
def unit_attr(name, hp, mp, sp, points, exp, money):
    io = Bin().byte(0).byte(3)
    for v in (hp, mp, sp):
        io.int(v).int(v)               # cur, max
    io.byte(6)
    for v in points:                   # STR DEX INT FAITH LUCK CON: initial, point
        io.int(v).int(v)
    io.byte(11)
    for _ in range(8):                 # smash slash pierce fire ice thunder poison bleed DefRate
        io.int(0)
    io.int(exp).int(0).int(money)      # EXP, bit, money
    io.byte(0).int(0).byte(0)          # bodyType, defHurtRate, hurtGateType
    io.int(100)                        # maxDefHurtGate
    io.byte(0).int(0)                  # natureResist, value
    for e in range(1, 8):
        io.int(UNIT_RESIST.get(name, {}).get(e, 0))   # vElementResist
    io.int(40).bool(False)             # baseATKHurtGate, bUnDead
    io.byte(9)
    for _ in range(9):
        io.int(0)                      # vAttribPlus
    io.save("CharacterExt/unit_attr/" + name + "_attr")


# Stage.read: byte ver, PhysicMan (byte ver, float gravityY, LineGroup: byte ver, floors, walls), then the objects:
# int sid + the object's read (PhysicObj, Talribex.SideScroller.StageObj ver 4, Night.StageObj ver 1, StageActObj)
W, H = 24.0, 13.5           # one screen (StageDataMan.CELL_SIZE)
SID_BIG_RAT = 58
SID_SAVE_POINT = 121
SID_SHOP = 122
CMD_SHOP = 54               # the script command type of CmdShop (src/Night/ScriptCmdTypes.cs: FIRST_ID + its place)
CMD_IF, CMD_SET_VAR = 0, 1  # ScriptCmd.RegisterCmd
CMD_DIALOG = 20              # CmdDialog (MovieTextWnd)
CMD_MONSTER_WAVE = 30
STAGE2 = "FT01reD"          # the second stage, through the door 門A of FT00reD
STAGE2_SCREENS = 4
SID_BLOCK_GATE, SID_SWTICH_GROUND, SID_SWTICH_LEVER, SID_HURT_LINE, SID_EVENT_AREA, SID_DOOR = 10, 11, 13, 14, 20, 21
SID_BREAKABLE_A, SID_BREAKABLE_B, SID_CRATE_BOX, SID_BRICK_WALL, SID_FIRE_BLOCK = 45, 46, 80, 241, 262


# ScriptVM.read ver 0: short count, ScriptEvent (ver 2: short numCmd, the commands, name, short firstOffset);
# a command: int type id, ScriptCmd ver 2 (topCenter, short nextCmdOffset, byte count, basic-type params), its own byte
# (CmdIf: ver 1, short elseCmdOffset). An event is (name, type id, params) for one command, or (name, commands),
# a command (type id, params, next, else): next/else are offsets in the event's list, -1 for none
def script_vm(io, events):
    io.byte(0).short(len(events))
    for ev in events:
        cmds = ev[1] if len(ev) == 2 else [(ev[1], ev[2], -1)]
        io.byte(2).short(len(cmds))
        for type_id, params, nxt, *other in cmds:
            io.int(type_id).byte(2).point(0, 0).short(nxt).byte(len(params))
            for p in params:
                if isinstance(p, int):
                    io.byte(0).int(p)               # BASIC_INT
                else:
                    io.byte(2).string(p)            # BASIC_STRING
            if type_id == CMD_IF:
                io.byte(1).short(other[0])
            else:
                io.byte(0)                          # the command's reserve byte
        io.string(ev[0]).short(0)


FACE_RIGHT = 1 << 7         # StageObj.BIT_INIT_FACE_RIGHT


def stage_obj(io, sid, x, y, name, guid, file_path, act_obj, events=None, vm=script_vm, gravity=1, bit=0):
    io.int(sid)
    io.byte(0).point(x, y).point(0, 0).point(0, 0).float(gravity).float(-60).int(0)   # PhysicObj: pos, speed, extShift, gravityScale, minSpeedY, bit
    io.byte(4).int(bit).point(x, y).string(name)                                # StageObj: bit, defPos, name
    io.b += bytes([guid] * 16)                                                  # guid
    io.string("").int(3).bool(False)                                            # dialogName, bankMask (both banks), bInMemory
    io.byte(1 if events is None else 2).string(file_path).byte(0)               # Night.StageObj: filePathName, recordMode (ver 2: scripts)
    if events is not None:
        vm(io, events)
    if act_obj:
        io.byte(0).byte(0).int(0)                                               # StageActObj: initIdleType NORMAL, param
    return io


# A stage: byte ver, PhysicMan (a floor over the whole width, a wall at each end), then its objects.
# Each object of a stage's list (STAGE_OBJS) is a function (io, guid) that writes its SID and record: add one to place it.
def stage(stage_id, screens, objs):
    w = W * screens
    io = Bin().byte(0)
    io.byte(0).float(-65)
    io.byte(0).int(1)
    io.byte(0).point(0, 0).point(w, 0).byte(0).int(0)      # Floor ver 0: line, GROUND, bit
    io.int(2)
    io.point(0, 0).point(0, H)                             # walls: left, right
    io.point(w, 0).point(w, H)
    io.int(len(objs))
    for i, obj in enumerate(objs):
        obj(io, STAGES.index(stage_id) * 64 + i + 1)
    io.save("Stage/" + stage_id + "/stage")


def shop_npc(io, g):
    # a shop NPC: talking to it (up) runs 互動, which opens the shop of its list
    # faces right: the hero talks to him from his right (GameBase.doPrepareNPCDialog), not behind the wall
    stage_obj(io, SID_SHOP, 2, 0, "商人", g, "NPC/Shop", True, [("互動", CMD_SHOP, ["商人"])], bit=FACE_RIGHT)
    io.byte(0).byte(0)                                     # NPC ver 0: sub TALK_FRONT
    shop_items = [20, 112] + [item[0] for item in WEAPON_ITEMS]
    io.byte(0).int(len(shop_items))                        # Shop ver 0: its items (arrows, gloves, the weapons)
    for id in shop_items:
        io.int(id)


# Door ver 0: sub TALK (up in front of it), sound, the linked stage and door, bNoEnter, size
def door(x, name, link_stage, link_door):
    def write(io, g):
        stage_obj(io, SID_DOOR, x, 0, name, g, "", False, gravity=0)
        io.byte(0).byte(0).byte(0).string(link_stage).string(link_door).bool(False).point(2, 3)
    return write


# SwitchLever ver 0: maxRestoreTime (0: stays on); its art gives the box the hero's attack hits.
# Block ver 0: MoveControl (ver 0, from/to relative to its place, mode BACKWARD, index, speed), the name of the lever
# or floor switch that opens it
def lever(x, name):
    return lambda io, g: stage_obj(io, SID_SWTICH_LEVER, x, 0, name, g, "Obj/Lever", False, gravity=0).byte(0).float(0)


def gate(x, link):
    def write(io, g):
        stage_obj(io, SID_BLOCK_GATE, x, 0, "閘門", g, "", False, gravity=0)
        io.byte(0).byte(0).short(2).point(0, 0).point(0, 4).byte(0).byte(0).float(4).string(link)
    return write


# SwitchGround / EventArea ver 0: size; the area's 進入 / 離開 events run when the hero walks in / out
def floor_switch(x, name):
    return lambda io, g: stage_obj(io, SID_SWTICH_GROUND, x, 0, name, g, "", False, gravity=0).byte(0).point(2, 0.5)


def event_area(x, name, events):
    return lambda io, g: stage_obj(io, SID_EVENT_AREA, x, 0, name, g, "", False, events, gravity=0).byte(0).point(4, 4)


# the breakables (BreakableA: a wall only a bomb breaks; BreakableB: a pot that drops its item; BrickWall: broken only
# by the weapon of its item): ver 3, (A: sub), fall range minX maxX minY maxY, SoundClipR ver 1, (B, wall: ItemSlot)
def breakable(sid, x, name, file_path, item=None):
    def write(io, g):
        stage_obj(io, sid, x, 0, name, g, file_path, False, gravity=0)
        io.byte(3)
        if item is None:
            io.byte(0)
        io.float(-400).float(400).float(500).float(1400).byte(1).string("")
        if item is not None:
            io.byte(0).int(item).byte(0).short(0).int(1)   # ItemSlot ver 0: id, ItemExt ver 0 (count), stack
    return write


# CrateBox, FireBlock: a version byte; HurtLine: a version byte and its line (the spikes)
def plain(sid, x, name, file_path):
    return lambda io, g: stage_obj(io, sid, x, 0, name, g, file_path, False, gravity=0).byte(0)


def spikes(x0, x1):
    return lambda io, g: stage_obj(io, SID_HURT_LINE, x0, 0, "尖刺", g, "", False, gravity=0).byte(0).point(x0, 0.3).point(x1, 0.3)


# 進入場景 of FT01reD: the first time (the stage script's own variable 第一次) a dialog, then 第一次 = no; later another
STAGE2_SCRIPT = [("進入場景", [(CMD_IF, ["第一次", "=", "yes"], 1, 3),
                                (CMD_DIALOG, ["FT01reD第一次"], 2),
                                (CMD_SET_VAR, ["第一次", "no"], -1),
                                (CMD_DIALOG, ["FT01reD又來了"], -1)])]

STAGES = [STAGE, STAGE2]
STAGE_OBJS = {
    STAGE: [lambda io, g: stage_obj(io, SID_SAVE_POINT, 8, 0, "存檔點", g, "Obj/SavePoint", False),
            lambda io, g: stage_obj(io, SID_BIG_RAT, 16, 0, "BigRat", g, "Character/BigRat", True),
            shop_npc,
            door(22, "門A", STAGE2, "門B")],
    # four screens: left of the door (where the hero comes in) the spikes and a fire block (spell 408 breaks it);
    # right of it the breakables, the lever with its gate, the floor switch, the area at 40 that starts a wave of rats
    # (怪物配置.tsv row 2); 50-90 left free
    STAGE2: [breakable(SID_BREAKABLE_A, 1, "破牆", "Obj/test/BreakableWall"),     # only a bomb breaks it
             plain(SID_FIRE_BLOCK, 3, "火牆", "Obj/FIRE BLOCK"),
             spikes(4.5, 5.5),
             door(8, "門B", STAGE, "門A"),
             breakable(SID_BREAKABLE_B, 11, "壺", "GameScene/Cellar/BreakableItems/Pots/BrickWall", 200),
             plain(SID_CRATE_BOX, 14, "木桶", "Obj/Barrel"),
             breakable(SID_BRICK_WALL, 17, "磚牆", "GameScene/Cellar/BreakableItems/Pots/BrickWall", 50),
             lever(23.5, "拉桿"),
             gate(25, "拉桿"),
             floor_switch(28, "地板開關"),
             event_area(40, "戰鬥區", [("進入", CMD_MONSTER_WAVE, ["啟動", 2])])],
}


# ActionSys.read: byte ver, short count, Action.TYPE_MAN objects (int type id 0 = Night.Action)
# Action ver 4: name, aniName, frameBegin, frameEnd, endActName, events, height, bit; Night.Action ver 0
AE_KEY, AE_FACE, AE_CONTROL, AE_SHIFT, AE_NOTIFY, AE_OVERLAP = 0, 1, 2, 3, 6, 8
AE_FORCE, AE_MOVE_OBJ, AE_FIGHT_BACK = 4, 5, 14
UP, JUMP, ATTACK, ROLL, DOWN, MOVE_LEFT, MOVE_RIGHT, MOVE_X, PARRY = 1, 2, 3, 5, 7, 8, 9, 12, 17   # Night.KeyMan.CMD
KS_DOWN, KS_UP, KS_PRESS = 0, 1, 2
SUB_MOVE = 3


def ev_base(io, type_id, begin=-1, end=-1, sub=None):
    io.int(type_id)
    if sub is None:
        io.byte(1).int(begin).int(end)
    else:
        io.byte(2).int(begin).int(end).byte(sub)


def ae_key(io, cmd, state, act, begin=-1, end=-1):
    ev_base(io, AE_KEY, begin, end)
    io.byte(0).short(0).short(cmd).short(state)   # Talribex AE_Key ver 0: cmdA, cmdB, stateB
    io.byte(0).string(act)                        # Night AE_Key ver 0: actName


def ae_face(io):
    ev_base(io, AE_FACE, sub=SUB_MOVE)
    io.byte(0)


def ae_control(io, speed):
    ev_base(io, AE_CONTROL)
    io.byte(0).float(speed)


# the hurt acts' knockback: StageActObj.startActHurt sets its speeds; the hero's roll and walks on: speed forward
def ae_shift(io, speed=0):
    ev_base(io, AE_SHIFT)
    io.byte(2).float(speed).float(speed).float(0).float(0)   # AE_Shift ver 2: speed front X A, B, Y A, B


def ae_notify(io, frame, info):
    ev_base(io, AE_NOTIFY, frame, frame)
    io.byte(0).string(info)                       # Talribex AE_Notify ver 0: info
    io.byte(0)                                    # Night AE_Notify ver 0


def ae_overlap(io, begin, end, box):
    ev_base(io, AE_OVERLAP, begin, end)
    io.byte(2).string(box).int(0).point(3, 0)    # Talribex AE_Overlap ver 2: box, hurt NORMAL, force
    io.byte(0)                                    # Night AE_Overlap ver 0


def action(io, name, frames, end_act, events):
    io.int(0).byte(4).string(name).string(name).int(0).int(frames).string(end_act)
    io.short(len(events))
    for e in events:
        e(io)
    io.float(0).int(0)                            # height, bit
    io.byte(0)                                    # Night.Action ver 0


# bKeys False: a monster's 走路 without the hero's key events (with no keys KS_UP fires at once);
# its AI keeps the act and AE_Control moves it the way it faces (bAIControlMove)
# death_end: the act after 死亡; a monster's death (AIDeath) is over when its 死亡 act is left, then it leaves the stage
def actions(file_name, box, walk_speed, extra=(), bKeys=True, death_end=""):
    stand = [lambda io: ae_key(io, MOVE_X, KS_DOWN, "走路"),
             lambda io: ae_key(io, ATTACK, KS_PRESS, "攻擊/第一段")]
    walk = [lambda io: ae_face(io),
            lambda io: ae_control(io, walk_speed)]
    attack = [lambda io: ae_overlap(io, 3, 8, box)]
    if bKeys:
        walk += [lambda io: ae_key(io, ATTACK, KS_PRESS, "攻擊/第一段"),
                 lambda io: ae_key(io, MOVE_X, KS_UP, "站立")]
        walk += hero_steps()
        attack += hero_attack_effects()
    acts = [("站立", 30, "", stand),
            ("走路", 30, "", walk),
            ("攻擊/第一段", 15, "站立", attack),
            ("受傷/正面", 10, "站立", [lambda io: ae_shift(io)]),
            ("受傷/背面", 10, "站立", [lambda io: ae_shift(io)]),
            ("死亡", 30, death_end, [])] + list(extra)
    io = Bin().byte(0).short(len(acts))
    for name, frames, end_act, events in acts:
        action(io, name, frames, end_act, events)
    io.save("Action/" + file_name)


# 怪物與頭目: 檔名 (Action/<名>, unit_attr/<名>_attr), SID, AI 表的樣式 (None: AI 在程式裡建立),
# 其他動作 ("名稱" 或 "名稱:提示", 提示在第 5 frame 由 AE_Notify 發出, 給程式射擊、投擲; 沒有提示的 "攻擊/…" 如 攻擊/第一段 在
# 攻擊範圍 出手); 射擊的樣式以第一個其他動作攻擊
MONSTERS = [
    ("Villager03", 53, None, ""),
    ("Pikemen", 54, None, ""),
    ("CrossbowMan", 55, None, "射擊:射擊 投擲:投擲 攻擊/近身"),
    ("HeavyKnight", 56, None, ""),
    ("Princess", 57, "boss", ""),
    ("Bat", 59, None, ""),
    ("DeathBat", 60, None, ""),
    ("StingBug", 61, None, ""),
    ("Maggot", 62, "ground", ""),
    ("NailDog", 63, None, ""),
    ("Slime", 64, None, ""),
    ("BossA", 70, None, ""),
    ("TentacleMan", 71, "boss", ""),
    ("Bearwolf", 72, None, ""),
    ("GapingMouth", 74, None, ""),
    ("GroundTentacle", 100, None, ""),
    ("Miner", 130, None, ""),
    ("ZombieBall", 133, "ground", ""),
    ("Licer", 138, "ground", ""),
    ("CorpseSlave", 141, None, ""),
    ("TrapMan", 151, None, ""),
    ("Crow", 180, None, ""),
    ("MaggotEgg", 181, None, ""),
    ("SnowBall", 191, "ground", ""),
    ("CrawlingSkeleton", 193, "ground", ""),
    ("FreshwaterFishman", 194, "ground", ""),
    ("TheKeeper", 195, "boss", ""),
    ("TheTombA", 196, "boss", ""),
    ("TheTombB", 197, "boss", ""),
    ("Spider", 198, "ground", ""),
    ("CultMage", 201, "shoot", "彈指火花:彈指火花"),
    ("SnakeMan", 202, "ground", ""),
    ("SaltWaterFishman", 203, "ground", ""),
    ("Siren", 204, "air", ""),
    ("MudWomen", 205, "ground", ""),
    ("MudTentacle", 206, "ground", ""),
    ("Nest", 207, "shoot", "噴射:噴射"),
    ("Dummy", 208, "ground", ""),
    ("GreatGolem", 209, "boss", ""),
    ("MineTumor", 210, "boss", "火球:火球"),
    ("Kelpie", 211, "boss", ""),
    ("CrolingskullPlus", 212, "boss", ""),
    ("Dephil", 213, "boss", ""),
    ("Toad", 218, "boss", ""),
    ("YellowBeliever", 221, "ground", ""),
    ("MinerExplode", 224, None, ""),
    ("Iceman", 225, "ground", ""),
    ("YellowWitch", 227, "air", ""),
    ("PlagueDoctor", 229, "shoot", "飛刀:飛刀"),
    ("Lice_Big", 232, "ground", ""),
    ("Shadow", 236, "ground", ""),
    ("BabyFly", 237, None, ""),
    ("Militia_Spear", 238, "ground", ""),
    ("Mice", 242, "ground", ""),
    ("SmallToad", 243, "ground", ""),
    ("BatPlus", 244, None, ""),
    ("Assassin", 245, "ground", ""),
    ("Crutchman", 246, "ground", ""),
    ("ToadCannon", 247, "shoot", "發射A:發射A"),
    ("ToadBody", 248, "boss", ""),
    ("TwigMantis", 249, None, "待機/1 待機/2 待機/3 站立/警戒 戰鬥準備 攻擊 向上爬 向下爬 受傷"),
    ("MothPoison", 250, None, ""),
    ("ToadEggs", 251, None, ""),
    ("MouseNest", 252, "shoot", "生怪:生怪"),
    ("Crowking", 253, None, "飛行 羽毛噴射 光點爆炸 大風吹"),
    ("LightningKing", 254, "boss", ""),
    ("FinalBoss", 256, "boss", ""),
    ("HeavyKnightAxe", 265, None, ""),
    ("SpiderHard", 266, "ground", ""),
    ("ShadowLightening", 268, "ground", ""),
    ("SquidCrab", 269, "ground", ""),
    ("Ogre", 270, "ground", ""),
    ("Alien", 271, "ground", ""),
    ("BloodBag", 272, "ground", ""),
    ("IceSkeleton", 273, "ground", ""),
    ("SpiderCocoon", 274, "ground", ""),
    ("HangingCorpse", 275, "ground", ""),
    ("LightSpike", 276, "ground", ""),
    ("Nun_Leila", 278, "ground", ""),
    ("BlackDitch", 280, None, ""),
    ("GraveyardBird", 281, None, ""),
    ("WhitePawCat", 282, "ground", ""),
    ("BlueZombie", 283, "ground", ""),
    ("RedBat", 284, None, ""),
    ("TheForgotten", 285, "ground", ""),
    ("BlueSoldier", 286, "ground", ""),
    ("ArrowTower", 287, "ground", ""),
    ("TreeNodules", 288, "ground", ""),
    ("RedSkeletonBow", 289, None, ""),
    ("RedSkeletonSword", 290, None, ""),
    ("RedSkeletonShield", 291, None, ""),
    ("RedDeathBat", 292, None, ""),
    ("RedCrawlingSkeleton", 293, "ground", ""),
]

# 第二關 (FT01reD: 四個畫面, x 50~90 空著) 的飛行怪、射擊怪與頭目: SID, x, y, 名稱, 檔案路徑, 重力 (蝙蝠停在空中);
# 頭目前的區域 (EventArea: x, 名稱, 事件) 在主角進入時以 CmdSetBattle 開戰: 頭目的血條 (BossWnd) 出現, 打到頭目時血條減少
CMD_SET_BATTLE = 50         # src/Night/ScriptCmdTypes.cs: FIRST_ID + the place of CmdSetBattle
SECOND_STAGE_MONSTERS = [
    (59, 55, 4, "Bat", "Character/Bat", 0),
    (55, 65, 0, "CrossbowMan", "Character/CrossbowMan", 1),
    (210, 80, 0, "MineTumor", "Character/MineTumor", 1),
]
SECOND_STAGE_BOSS_AREA = (74, "頭目區", [("進入", CMD_SET_BATTLE, ["MineTumor", "yes"])])
STAGE_OBJS[STAGE2] += [lambda io, g, m=m: stage_obj(io, m[0], m[1], m[2], m[3], g, m[4], True, gravity=m[5])
                       for m in SECOND_STAGE_MONSTERS] + [event_area(*SECOND_STAGE_BOSS_AREA)]

# AI 表 (AIGraph.reloadFromTable) 的樣式, 都是第一次提交的 AI 工作; {shot}: 射擊的動作
AI_STYLES = {
    "ground": ["work\tAIGroundPatrol\t地面追擊", "work\tAIHurt\t地面追擊", "work\tAIGroundChase2\ttrue",
               "box\t攻擊\t攻擊/第一段\t-\t攻擊/第一段\t0\t1\t2.5\tSERIAL", "work\tAIDeath"],
    "shoot": ["work\tAIGroundPatrol\t地面追擊", "work\tAIHurt\t地面追擊", "work\tAIGroundChase2\ttrue",
              "box\t射擊\t攻擊/第一段\t-\t{shot}\t0\t1\t2.5\tSERIAL", "work\tAIDeath"],
    "air": ["work\tAIAirChase\t空中衝撞", "work\tAIAirRush\t攻擊/第一段\t空中追擊\t空中撤退", "work\tAIHurt\t空中追擊",
            "work\tAIAirRetreat\t空中追擊", "work\tAIDeath", "init\t空中追擊"],
    # 頭目: 埋伏後追擊 (TentacleMan 的第二種追擊與處決也在這)
    "boss": ["work\tAIHideGround\t站立\t走路\t地面追擊", "work\tAIHurt\t地面追擊", "work\tAIGroundChase2\ttrue",
             "box\t攻擊\t攻擊/第一段\t-\t攻擊/第一段\t0\t1\t2.5\tSERIAL", "box\t射擊\t攻擊/第一段\t-\t{shot}\t0\t1\t2.5\tSERIAL",
             "work\tAIGroundChase2\ttrue", "box\t攻擊\t攻擊/第一段\t-\t{shot}\t0\t1\t2.5\tSERIAL",
             "work\tAIExecution\t地面追擊", "work\tAIDeath", "init\t地面追擊"],
}


def ai_table(sid, style, shot):
    path = os.path.join(ROOT, "AI", str(sid) + ".txt")
    os.makedirs(os.path.dirname(path), exist_ok=True)
    with open(path, "w", encoding="utf-8", newline="\n") as f:
        f.write("\n".join(AI_STYLES[style]).replace("{shot}", shot) + "\n")


# 任務與其字串變數 (quest_table): 鐵匠讀的 第三章 與 BOSS, 頭目死時設的 BOSS 的變數與 裂嘴獸; 以數字讀的 (有套裝) 不設
QUESTS = [
    ("第三章", ["真結局"]),
    ("BOSS", ["TentacleMan", "Princess", "TheKeeper", "BoneKing", "CrowKing", "BlackDitch", "DaisyBoss"]),
    ("裂嘴獸", ["任務"]),
]


def monsters():
    for name, sid, style, extra in MONSTERS:
        acts = [("跑步", 30, "", [lambda io: ae_face(io), lambda io: ae_control(io, 4)])]
        extras = [e.partition(":") for e in extra.split()]
        shot = extras[0][0] if extras else "攻擊/第一段"
        for act, _, notify in extras:
            blow = [lambda io: ae_overlap(io, 3, 8, "攻擊範圍")] if act.startswith("攻擊/") else []   # as 攻擊/第一段
            acts.append((act, 15, "站立", [lambda io, n=notify: ae_notify(io, 5, n)] if notify else blow))
        actions(name, "攻擊範圍", 2, acts, bKeys=False, death_end="站立")
        boss = style == "boss" or name in ("BossA", "Crowking")
        unit_attr(name, 90 if boss else 30, 0, 0, [5, 5, 0, 0, 0, 5], 30 if boss else 10, 5)
        if style:
            ai_table(sid, style, shot)


# 進度: 鐵匠 (交易/強化/鑲嵌) 與加點的導師, 右邊 x 11, 14 (主角 4, 商人 2, 存檔點 8, 老鼠 16); 相隔三格, 對話時只找到一個
SID_NPC = 120
CMD_ATTRIB_PLUS = 9          # CmdAttirbPlus
CMD_BOOK = 12                # CmdBook
CMD_NOTE = 35                # CmdNote
CMD_QUIZ = 44                # CmdQuiz
CMD_TALK_MENU = 61           # CmdTalkMenu
PROGRESS_NPCS = [
    # sid, x, name, guid, its 互動 commands (type id, params), its items when a shop
    (SID_SHOP, 11, "鐵匠", 4, [(CMD_TALK_MENU, ["武器店", "鐵匠"])], [402, 500]),
    (SID_NPC, 14, "導師", 5, [(CMD_ATTRIB_PLUS, ["保留"])], None),
    # 學者 (x=16): 說話, 記下筆記, 給你看書, 再問一題; 門 (22) 前按上的地方 (x > 19.5) 都碰不到他 (主角往前 2 格)
    (SID_NPC, 16, "學者", 6, [(CMD_DIALOG, ["學者"]), (CMD_NOTE, ["學者筆記"]), (CMD_BOOK, ["學者之書"]),
                            (CMD_QUIZ, ["學者的問題"])], None),
]


# ScriptVM ver 0 as script_vm, but an event is a chain of commands: each one's nextCmdOffset is the next
def chain_vm(io, events):
    io.byte(0).short(len(events))
    for name, cmds in events:
        io.byte(2).short(len(cmds))
        for i, (type_id, params) in enumerate(cmds):
            io.int(type_id).byte(2).point(0, 0).short(i + 1 if i + 1 < len(cmds) else -1).byte(len(params))
            for p in params:
                io.byte(2).string(p)
            io.byte(0)
        io.string(name).short(0)


def progress_npc(io, npc):
    sid, x, name, guid, cmds, items = npc
    stage_obj(io, sid, x, 0, name, guid, "NPC/" + name, True, [("互動", cmds)], chain_vm)
    io.byte(0).byte(0)                                     # NPC ver 0: sub TALK_FRONT
    if items is not None:
        io.byte(0).int(len(items))                         # Shop ver 0: its items
        for id in items:
            io.int(id)


STAGE_OBJS[STAGE][3:3] = [lambda io, g, npc=npc: progress_npc(io, npc) for npc in PROGRESS_NPCS]   # after the shop


# 學者的對話 (MovieTextWnd), 筆記 (NoteWnd: 名字 "筆記:(編號)任務/(編號)步驟") 與書 (BookWnd): 鍵, 名字, 繁中, 英文, 簡中
PROGRESS_DIALOGS = [
    ("學者", "學者", "鐵匠在左邊, 導師在右邊。", "The smith is left, the teacher right.", "铁匠在左边, 导师在右边。"),
    ("學者筆記", "筆記:(1)學者/(1)鐵匠與導師", "鐵匠強化與鑲嵌, 導師分配升級的點數",
     "The smith forges and enchants, the teacher spends level points", "铁匠强化与镶嵌, 导师分配升级的点数"),
    ("學者之書", "學者之書", "夜裡的怪物怕光。", "The monsters of the night fear the light.", "夜里的怪物怕光。"),
    # 離開鐵匠的選單時 (TalkMenuWnd.onBlackSmithQuit) 隨機說一句
    ("武器店對話_離開1", "鐵匠", "慢走。", "Take care.", "慢走。"),
    ("武器店對話_離開2", "鐵匠", "再來啊。", "Come again.", "再来啊。"),
]


# ScriptVM.readResource → QuestTable.read: byte ver, short count; Quest ver 0: name, VarTable (byte ver, byte count,
# ParamPair: byte ver, name, default and current value as BASIC_STRING ""); the quests of QUESTS
def quest_table():
    io = Bin().byte(0).short(len(QUESTS))
    for name, names in QUESTS:
        io.byte(0).string(name).byte(0).byte(len(names))
        for v in names:
            io.byte(0).string(v).byte(2).string("").byte(2).string("")
    io.save("Quest/quest")


# 技能視窗的名字與說明 (Skill.getName: Game.itemInfoTable, 鍵 SW0_NAME...), 依 SkillTree 各組的技能數
SKILL_GROUPS = [("SW", "劍", "Sword", 12), ("AX", "斧", "Axe", 12), ("DG", "短刀", "Dagger", 12),
                ("BW", "弓", "Bow", 10), ("MS", "其他", "Misc", 19)]


def skill_texts():
    rows = []
    for prefix, trad, eng, count in SKILL_GROUPS:
        for i in range(count):
            key = prefix + str(i)
            rows.append((key + "_NAME", langs(trad + "技" + str(i + 1), eng + " skill " + str(i + 1), key + "_NAME")))
            rows.append((key + "_INFO", langs(trad + "的第 " + str(i + 1) + " 個技能", eng + " skill " + str(i + 1),
                                              key + "_INFO")))
    return rows


# 學者的視窗用 TextTrans.Find 查的字 (其他視窗的字在 TEXTS): 對話與書的名字, 筆記的步驟, 對話的名字;
# traditional Chinese (the key), English, simplified Chinese
WND_TEXTS = [
    ("學者", "Scholar", "学者"),
    ("學者之書", "The Scholar's Book", "学者之书"),
    ("鐵匠與導師", "The Smith and the Teacher", "铁匠与导师"),
    ("鐵匠", "Blacksmith", "铁匠"),
]
# 問題 (QuizWnd: Game.itemInfoTable 的鍵是 CmdQuiz 的變數名; 題目, 其後每行一個選項): traditional, English, simplified
QUIZ_KEY = "學者的問題"
QUIZ = ("鐵匠在哪裡?\\n左邊\\n右邊", "Where is the smith?\\nLeft\\nRight", "铁匠在哪里?\\n左边\\n右边")


def ae_force(io, speed):
    ev_base(io, AE_FORCE, 0, 0)                   # frame 0: when the act starts
    io.byte(0).float(speed)                       # AE_Force ver 0: speedY


def ae_move_obj(io, ground, fall):
    ev_base(io, AE_MOVE_OBJ)
    io.byte(0).string(ground).string(fall)        # AE_MoveObj ver 0: the act on the ground, the act when falling


def ae_fight_back(io, begin, end, act):
    ev_base(io, AE_FIGHT_BACK, begin, end)
    io.byte(0).string(act)                        # Talribex AE_FightBack ver 0: the act when hit in the range
    io.byte(0)                                    # Night AE_FightBack ver 0


def key(cmd, state, act, begin=-1, end=-1):
    return lambda io: ae_key(io, cmd, state, act, begin, end)


# the acts that the hero's code (the Hero partial files, AE_Key) starts, keeps or lists by name, without events:
# kept by the code until it starts another (loops), the rest play once and end in 站立, those in the air in 跳躍/往下
# (the hurt, knock-back and death acts are the hurt's part)
HERO_RUN_ACTS = ["對話/跑步", "劇情/跑步", "爬梯/靠近"]   # the code keeps them till the hero gets to the NPC or the ladder
HERO_LOOP_ACTS = ["發呆", "站立/警戒", "泥淖", "上坡跑步", "下坡跑步", "爬梯/停留", "爬梯/向上",
                  "爬梯/向下", "滑坡/循環", "滑壘/循環", "旋風斬/循環", "施法/循環", "風壓/循環", "攀爬"]
HERO_ACTS = ["站立接發呆", "跳躍", "點燈", "喘氣", "墊步", "後跳", "翻滾2", "閃避", "閃避/後跳閃避", "閃避/衝撞", "衝撞",
             "標靶衝撞", "標靶格擋", "格擋", "暫時無敵/放電", "暫時無敵/閃避/拉棍", "戰技/閃避攻擊", "攻擊/第一段2",
             "攻擊/第一段強", "攻擊/第二段強", "攻擊/第二段突進", "攻擊/第四段", "攻擊/第四段連技", "攻擊/第五段",
             "攻擊/第一段/循環", "攻擊/第二段/循環", "攻擊/第三段/循環", "攻擊/第一段/貫穿", "攻擊/第二段/貫穿",
             "攻擊/第三段/貫穿", "橫掃/第一段", "橫掃/第二段", "蓄力/左", "蓄力/右",
             "蓄力/上劈左", "蓄力/上劈右", "蓄力/下劈斬", "旋風斬/起始", "旋風斬/起始位移", "旋風斬/結束", "旋風斬/煞車",
             "連刺/起始", "連刺/循環1", "連刺/循環2", "連刺/循環3", "連刺/結束", "一閃預備", "一閃", "一閃2", "拉弓/起始",
             "拉弓/射出", "集中射擊/34前", "集中射擊/34後", "集中射擊/64", "集中射擊/射出/無集氣", "集中射擊/射出/一階",
             "集中射擊/射出/二階", "亂射", "亂射S/後", "瞬發低位射擊/後", "閃避射擊", "弓墊步/往前", "弓墊步/往後",
             "弓墊步2/往前", "弓墊步2/往後", "弓墊2步/往前", "施法", "施法/起始", "地面施法/起始", "地面施法/結束",
             "投擲/飛刀", "投擲/炸藥", "通知/物品", "通知/藥水", "滑壘/起始", "滑壘/結束", "滑坡/落下", "攀爬/平台",
             "攀爬中/抓住", "攀爬低/抓住", "爬梯結束", "爬梯結束/向上", "爬梯結束/向下",
             "格擋/處決"]
HERO_AIR_ACTS = ["跳躍/小跳", "跳躍/高點", "跳躍/落地重", "二段跳/高點", "衝跳", "衝跳/往上", "衝跳/高點", "衝跳/往下",
                 "空中閃避", "空中/閃避", "空中/散射", "空中迴避射擊", "空中施法", "空中攻擊/起始", "空中攻擊/循環",
                 "空中攻擊/結束", "翻滾慣性", "後跳慣性", "滑坡/掉落", "滑坡/掉落重", "滑坡/跳躍", "爬梯/跳躍", "爬梯/向上跳躍"]


SPECIAL_ATTACK = 4                  # Night.KeyMan.CMD: C, the heavy attack (重攻擊)
AE_STATE, AE_TRAIL = 11, 18
STATE_DODGE = 16                    # Night.AE_State.BIT_DODGE


def ae_state(io, begin, end, bit):
    ev_base(io, AE_STATE, begin, end)
    io.byte(1).int(0)                             # Talribex AE_State ver 1: bit
    io.byte(0).int(bit)                           # Night AE_State ver 0: bit


def ae_trail(io, begin, end):
    ev_base(io, AE_TRAIL, begin, end)             # WeaponTrail.begin for the range's time
    io.byte(0)                                    # Talribex AE_Trail ver 0
    io.byte(0)                                    # Night AE_Trail ver 0


# the hero's action set of one weapon kind (Hero.vActSys): the moves on their keys (Night.KeyMan.CMD); in the air the
# attack key (ATTACK = 3) plays the weapon's air attacks (Night.AE_Key); hit(begin, end) is the weapon's blow (a list
# of events); extra: more events of an act by name; attack: the act the attack key starts on the ground
def hero_actions(file_name, hit, extra={}, attack="攻擊/第一段"):
    ground = [key(ATTACK, KS_PRESS, attack), key(SPECIAL_ATTACK, KS_PRESS, "重攻擊/第一段"),
              key(JUMP, KS_PRESS, "跳躍/起跳"), key(ROLL, KS_PRESS, "翻滾"),
              key(DOWN, KS_DOWN, "蹲下"), key(PARRY, KS_PRESS, "格擋/起始"),
              lambda io: ae_move_obj(io, "", "跳躍/往下")]
    air = [lambda io: ae_face(io), lambda io: ae_control(io, 6), key(ATTACK, KS_PRESS, "空中/攻擊/第一段")]
    land = lambda io: ae_move_obj(io, "跳躍/落地", "")
    acts = [("站立", 30, "", [key(MOVE_X, KS_DOWN, "跑步")] + ground),
            ("跑步", 30, "", [lambda io: ae_face(io), lambda io: ae_control(io, 6)] + ground +
             [key(MOVE_X, KS_UP, "站立")] + hero_steps()),
            ("物品/使用", 15, "站立", [lambda io: ae_notify(io, 3, "物品/使用")]),   # Hero.doNotifyUseItem
            ("受傷/正面", 10, "站立", [lambda io: ae_shift(io)]),
            ("受傷/背面", 10, "站立", [lambda io: ae_shift(io)]),
            ("死亡", 30, "", []),
            # the jump: the lift, then falling when it goes down, landing on the ground; a second jump in the air
            ("跳躍/起跳", 3, "跳躍/往上", [lambda io: ae_force(io, 22)]),
            ("跳躍/往上", 30, "", air + [key(JUMP, KS_PRESS, "二段跳/往上"), lambda io: ae_move_obj(io, "", "跳躍/往下")]),
            ("跳躍/往下", 30, "", air + [key(JUMP, KS_PRESS, "二段跳/往上"), land]),
            ("跳躍/落地", 5, "站立", [key(MOVE_X, KS_DOWN, "跑步")] + ground),
            ("二段跳/往上", 30, "", [lambda io: ae_force(io, 18)] + air + [lambda io: ae_move_obj(io, "", "二段跳/往下")]),
            ("二段跳/往下", 30, "", air + [land]),
            # the combo: the attack key leads on to the next blow
            ("攻擊/第一段", 15, "站立", hit(3, 8) + [key(ATTACK, KS_PRESS, "攻擊/第二段", 5, 15)] + hero_attack_effects()),
            ("攻擊/第二段", 15, "站立", hit(3, 8) + [key(ATTACK, KS_PRESS, "攻擊/第三段", 5, 15)]),
            ("攻擊/第三段", 20, "站立", hit(4, 10)),
            # the heavy attack: C, again C leads on to the second blow
            ("重攻擊/第一段", 25, "站立", hit(6, 12) + [key(SPECIAL_ATTACK, KS_PRESS, "重攻擊/第二段", 8, 25)]),
            ("重攻擊/第二段", 25, "站立", hit(6, 12)),
            ("空中/攻擊/第一段", 12, "跳躍/往下", hit(2, 8) + [key(ATTACK, KS_PRESS, "空中/攻擊/第一段", 5, 12), land]),
            ("空中/攻擊/第二段", 12, "跳躍/往下", hit(2, 8) + [key(ATTACK, KS_PRESS, "空中/攻擊/第一段", 5, 12), land]),
            ("空中/攻擊/第三段/起始", 6, "空中/攻擊/第三段/循環", hit(0, 6)),
            ("空中/攻擊/第三段/循環", 30, "", hit(0, 30) + [lambda io: ae_move_obj(io, "空中/攻擊/第三段/落地", "")]),
            ("空中/攻擊/第三段/落地", 12, "站立", hit(0, 4)),
            ("空中/攻擊/第三段/落地攻擊", 12, "站立", hit(0, 4)),
            ("翻滾", 15, "站立", [lambda io: ae_shift(io, 12)]),
            ("蹲下", 3, "蹲下/待機", []),
            ("蹲下/待機", 30, "", [key(DOWN, KS_UP, "站立")]),
            # the guard: hit while its first frames run, the hero parries (格擋/攻擊, the fight-back range set by his skill)
            ("格擋/起始", 20, "站立", [lambda io: ae_fight_back(io, 0, 10, "格擋/攻擊")]),
            ("格擋/攻擊", 20, "站立", hit(3, 8) + [lambda io: ae_fight_back(io, 0, 0, "")])]
    acts += [(name, 30, "", [lambda io: ae_shift(io, 6)]) for name in HERO_RUN_ACTS]
    acts += [(name, 30, "", []) for name in HERO_LOOP_ACTS]
    if attack == "拉弓/起始":
        # the bow is drawn while the attack key is held (Hero.lateWork aims it: UP/DOWN a step) and shoots when let go
        acts += [("拉弓/起始", 30, "", [key(ATTACK, KS_UP, "拉弓/射出")]), ("拉弓/射出", 15, "站立", hit(3, 8))]
    acts += [(name, 20, "站立", []) for name in HERO_ACTS if attack != "拉弓/起始" or not name.startswith("拉弓")]
    acts += [(name, 20, "跳躍/往下", []) for name in HERO_AIR_ACTS]
    acts += [(name, 20, "爬梯/停留", []) for name in ("爬梯起始/向上", "爬梯起始/向下")]   # onto the ladder
    io = Bin().byte(0).short(len(acts))
    for name, frames, end_act, events in acts:
        action(io, name, frames, end_act, events + extra.get(name, []))
    io.save("Action/" + file_name)


# Hero.vActSys: the sword's set, the other weapon kinds' (Hero.updateActSys: the box each uses), bare hands;
# the bow's blow shoots an arrow (the notify 弓箭射出, Hero.doNotifyShoot) instead of a box; the sword's blow draws its
# trail (AE_Trail); the dagger stabs twice (Hero.onChangeAct sets the second AE_Overlap's rate) and dodges in its second
# heavy blow (the AE_State whose end Hero.onCheckChangeActDagger sets)
HERO_ACTION_SETS = [("hero", "劍攻擊範圍"), ("hero_axe", "斧攻擊範圍"), ("hero_dagger", "小刀攻擊範圍"),
                    ("hero_bow", None), ("hero_kung_fu", "拳頭攻擊範圍")]


def hero_action_sets():
    for file_name, box in HERO_ACTION_SETS:
        extra = {}
        if box is None:
            hit = lambda begin, end: [lambda io: ae_notify(io, begin, "弓箭射出")]
        elif file_name == "hero":
            hit = lambda begin, end, box=box: [lambda io: ae_overlap(io, begin, end, box), lambda io: ae_trail(io, begin, end)]
        elif file_name == "hero_dagger":
            hit = lambda begin, end, box=box: [lambda io: ae_overlap(io, begin, (begin + end) // 2, box),
                                               lambda io: ae_overlap(io, (begin + end) // 2, end, box)]
            extra = {"重攻擊/第二段": [lambda io: ae_state(io, 0, 10, STATE_DODGE)]}
        else:
            hit = lambda begin, end, box=box: [lambda io: ae_overlap(io, begin, end, box)]
        hero_actions(file_name, hit, extra, "拉弓/起始" if box is None else "攻擊/第一段")


# --- texts: the 8 languages of a text
def lang8(trad, eng, simp):
    return [trad] + [eng] * 6 + [simp]


# item_text's B cells (the item's info): English, simplified Chinese
ITEM_INFO_LANG = {
    20: ("Ordinary arrows", "普通的箭"),
    25: ("Ordinary bullets", "普通的子弹"),
    50: ("The first sword", "初始的剑"),
    112: ("Gloves", "手套"),
    152: ("Boots", "靴子"),
    162: ("Clothes", "衣服"),
    200: ("Restores HP", "回复 HP"),
    402: ("Charms the monster in front", "魅惑前方的怪物"),
    9999: ("Money", "金钱"),
    61: ("A heavy axe", "沉重的斧"),
    71: ("A light dagger", "轻快的短刀"),
    131: ("A bow that shoots arrows", "射箭的弓"),
    500: ("Gives burning when inlaid", "镶嵌后带有燃烧"),      # the blacksmith's gem
}

# the keys the code looks up through TextTrans.Find (directly, or through MenuCom, ConfirmWnd, DamageInfoMgr,
# MainTitleWnd, EnchantCategoryUI, ItemExt.getPreName, AttrEffect.getInfo): key, English, simplified Chinese
TEXTS = [
    ("存檔完成", "Saved", "存档完成"),
    ("攻擊", "Attack", "攻击"),
    ("重攻擊", "Heavy Attack", "重攻击"),
    ("前往", "Go to", "前往"),
    ("失去", "Lost", "失去"),
    ("金錢", "Money", "金钱"),
    ("筆記已更新", "Notes updated", "笔记已更新"),
    ("技能點", "Skill Points", "技能点"),
    ("閃避", "Dodge", "闪避"),
    ("蕾拉", "Leila", "蕾拉"),
    # the save point's and the blacksmith's menus, the save slots
    ("儲存", "Save", "储存"),
    ("讀取", "Load", "读取"),
    ("傳送", "Teleport", "传送"),
    ("倉庫", "Storage", "仓库"),
    ("關閉", "Close", "关闭"),
    ("交易", "Trade", "交易"),
    ("強化", "Upgrade", "强化"),
    ("鑲嵌", "Inlay", "镶嵌"),
    ("存檔", "Saved Game", "存档"),
    ("空白", "Empty", "空白"),
    # the difficulty (MainTitleWnd's names of Game.DIFFICULT)
    ("簡單", "Easy", "简单"),
    ("普通", "Normal", "普通"),
    ("困難", "Hard", "困难"),
    # the confirm texts
    ("確定回主選單嗎？", "Return to the main menu?", "确定回主菜单吗？"),
    ("確定儲存技能點配置嗎？", "Save the skill points?", "确定储存技能点配置吗？"),
    ("確定覆蓋存檔嗎？", "Overwrite this save?", "确定覆盖存档吗？"),
    ("確定離開遊戲嗎？", "Quit the game?", "确定离开游戏吗？"),
    ("確定讀取存檔嗎？", "Load this save?", "确定读取存档吗？"),
    # the enchant categories and the enchanted items' prefixes
    ("武器", "Weapons", "武器"),
    ("防具", "Armor", "防具"),
    ("炙熱", "Scorching", "炙热"), ("縱火", "Arson", "纵火"), ("隔熱", "Heatproof", "隔热"), ("熔岩", "Lava", "熔岩"),
    ("嗜血", "Bloodthirsty", "嗜血"), ("巨人", "Giant", "巨人"), ("止血", "Staunching", "止血"), ("長壽", "Longevity", "长寿"),
    ("麻痺", "Paralyzing", "麻痹"), ("突襲", "Raiding", "突袭"), ("絕緣", "Insulated", "绝缘"), ("昇華", "Sublime", "升华"),
    ("腐敗", "Rotting", "腐败"), ("侵蝕", "Eroding", "侵蚀"), ("不朽", "Undying", "不朽"), ("調節", "Balanced", "调节"),
    ("結霜", "Frosty", "结霜"), ("凝聚", "Gathering", "凝聚"), ("禦寒", "Warm", "御寒"), ("刺骨", "Biting", "刺骨"),
    ("不幸", "Unlucky", "不幸"), ("災禍", "Calamity", "灾祸"), ("狂信", "Fanatic", "狂信"), ("苦行", "Ascetic", "苦行"),
    # the attribute names (AttrEffect.vSubName; 攻擊 and 金錢 above)
    ("無", "None", "无"), ("防禦", "Defense", "防御"), ("韌性", "Poise", "韧性"), ("削韌", "Poise Damage", "削韧"),
    ("格擋減傷", "Block Reduction", "格挡减伤"), ("生命", "HP", "生命"), ("背刺傷害", "Backstab Damage", "背刺伤害"),
    ("藥水回復", "Potion Healing", "药水回复"), ("負面效果減少", "Debuff Reduction", "负面效果减少"),
    ("火抗", "Fire Resist", "火抗"), ("冰抗", "Ice Resist", "冰抗"), ("雷抗", "Thunder Resist", "雷抗"),
    ("毒抗", "Poison Resist", "毒抗"), ("出血抗", "Bleed Resist", "出血抗"), ("詛咒抗", "Curse Resist", "诅咒抗"),
    ("燃燒", "Burn", "燃烧"), ("冰凍", "Freeze", "冰冻"), ("雷擊", "Shock", "雷击"), ("猛毒", "Venom", "猛毒"),
    ("出血", "Bleed", "出血"), ("詛咒", "Curse", "诅咒"), ("道具攻擊力", "Item Attack", "道具攻击力"), ("魔力", "Magic", "魔力"),
    ("反彈傷害", "Reflect Damage", "反弹伤害"), ("最大生命攻擊", "Max HP Attack", "最大生命攻击"),
    ("空手攻擊", "Unarmed Attack", "空手攻击"), ("低血攻擊", "Low HP Attack", "低血攻击"),
    ("低體力攻擊", "Low Stamina Attack", "低体力攻击"), ("藥水掉落", "Potion Drops", "药水掉落"),
    ("法術時間", "Spell Duration", "法术时间"), ("法術冷卻", "Spell Cooldown", "法术冷却"),
    ("體力回復", "Stamina Regen", "体力回复"), ("體力消耗", "Stamina Cost", "体力消耗"),
    # the shop's and warehouse's tabs (ShopCategoryUI; 武器 and 防具 above), the skill window's groups (SkillWnd)
    ("全部", "All", "全部"), ("消耗品", "Consumables", "消耗品"), ("法術", "Spells", "法术"), ("鍛造", "Crafting", "锻造"),
    ("戒指", "Rings", "戒指"),
    ("劍", "Sword", "剑"), ("斧", "Axe", "斧"), ("短刀", "Dagger", "短刀"), ("弓", "Bow", "弓"), ("其他", "Misc", "其他"),
    # the languages' names (GameSetupWnd: GameConfig.vLanguageText)
    ("繁體中文", "Traditional Chinese", "繁体中文"), ("英文", "English", "英文"), ("日文", "Japanese", "日文"),
    ("韓文", "Korean", "韩文"), ("巴西葡萄牙文", "Brazilian Portuguese", "巴西葡萄牙文"), ("德文", "German", "德文"),
    ("俄文", "Russian", "俄文"), ("簡體中文", "Simplified Chinese", "简体中文"),
]


# --- sound and effects: the stage's music, Config/env_sound, damage_sound, line_sound,
# the hero's step, swing and shake events, the weapon's mesh
STAGE_MUSIC = "Music/FT00reD"
SOUND_ENV = "Sound/Env/Wind"
SOUND_STEP = "Sound/Step/Boot Wood"
SOUND_SWING = "Sound/Hero/Sword Swing"
SOUND_HIT = "Sound/Hit/Sword Flesh"
WEAPON_MESH = {50: "Sword"}     # item id: meshA, the prefab under Character/Hero/Weapon/ (WeaponGroup)
AE_SOUND, AE_SHAKE, AE_SOUND_LINE = 9, 17, 20
SHAKE_SMALL = 2


# StageBaseData ver 10-14 after initPos: bit, stageInfo, envSoundGroup 0, musicExtVolume, musicMode FULL_LOOP
def stage_base_sound(io):
    io.int(0).string("").int(0).float(1).byte(0)


# SoundClipR.read: byte ver 2, path, volume
def sound_clip(io, path):
    io.byte(2).string(path).float(1)


# SoundGroup.read: byte ver, byte count, the SoundClipRs
def sound_group(io, paths):
    io.byte(0).byte(len(paths))
    for path in paths:
        sound_clip(io, path)


# EnvSoundMan.read: byte ver, short count, EnvSoundGroup (byte ver, info, short count, EnvSound: byte ver 1,
# RangeClock (byte ver, min, max, cur), SoundClipR, bInitPlay): group 0, the stage's, sounds every 3-5 s
def env_sound():
    io = Bin().byte(0).short(1).byte(0).string("森林").short(1)
    io.byte(1).byte(0).float(3).float(5).float(3)
    sound_clip(io, SOUND_ENV)
    io.bool(False)
    io.save("Config/env_sound")


# DamageSound.read ver 0: int atk count, int def count, a SoundGroup for each (DamageSound.vAtkName x vDefName):
# 長劍/揮砍 (AE_Overlap.atkSound 0) on 人體 (DamageSound.DEF_HUMAN_BLODY)
def damage_sound():
    io = Bin().byte(0).int(20).int(15)
    for atk in range(20):
        for df in range(15):
            sound_group(io, [SOUND_HIT] if (atk, df) == (0, 1) else [])
    io.save("Config/damage_sound")


# SoundLine.READ ver 0: 10 ground colours, a SoundGroup for each foot x ground x touch (10 each):
# HUMAN_BOOT on WOOD (a floor with no sound line), RUN
def line_sound():
    io = Bin().byte(0)
    for _ in range(10):
        io.float(1).float(1).float(1).float(1)
    for i in range(1000):
        sound_group(io, [SOUND_STEP] if i == 0 else [])
    io.save("Config/line_sound")


def ae_sound(io, frame, path):
    ev_base(io, AE_SOUND, frame, frame)
    io.byte(2)
    sound_group(io, [path])
    io.bool(False)                                # Talribex AE_Sound ver 2: soundGroup, bNoUseRange
    io.byte(2)                                    # Night AE_Sound ver 2


def ae_sound_line(io, frame):
    ev_base(io, AE_SOUND_LINE, frame, frame)
    io.byte(1).byte(0).byte(0).float(1)           # Talribex AE_SoundLine ver 1: foot HUMAN_BOOT, touch RUN, volume
    io.byte(2)                                    # Night AE_SoundLine ver 2


def ae_shake(io, frame, shake, time):
    ev_base(io, AE_SHAKE, frame, frame)
    io.byte(0)                                    # Talribex AE_Shake ver 0
    io.byte(1).byte(shake).float(time)            # Night AE_Shake ver 1: shake, maxShakeTime


# the hero's two steps in a walk cycle
def hero_steps():
    return [lambda io: ae_sound_line(io, 8), lambda io: ae_sound_line(io, 23)]


# the swing's sound, and the camera's shake when the blade lands
def hero_attack_effects():
    return [lambda io: ae_sound(io, 2, SOUND_SWING), lambda io: ae_shake(io, 4, SHAKE_SMALL, 0.2)]


if __name__ == "__main__":
    stage_table()
    stage_base()
    item_text()
    string_table()
    item_table()
    dialog_tables()
    env_sound()
    damage_sound()
    line_sound()
    unit_rule()
    unit_attr("hero", 100, 200, 200, [10, 10, 10, 10, 10, 10], 0, 0)
    unit_attr("BigRat", 30, 0, 0, [5, 5, 0, 0, 0, 5], 350, 150)   # two levels (經驗值表 100 + 250), a forge (強化表 100)
    stage_base(STAGE2, STAGE2_SCREENS, 1)
    for stage_id in STAGES:
        stage(stage_id, STAGE2_SCREENS if stage_id == STAGE2 else 1, STAGE_OBJS[stage_id])
    io = Bin()
    script_vm(io, STAGE2_SCRIPT)                           # the stage's own script (Stage.load: Stage/<id>/script)
    io.save("Stage/" + STAGE2 + "/script")
    quest_table()
    hero_action_sets()
    # 跑步: the act the chase AI (Night.AIGroundChase2) keeps while it runs to its target
    actions("BigRat", "攻擊範圍", 2, [("跑步", 30, "", [lambda io: ae_face(io), lambda io: ae_control(io, 4)])],
            bKeys=False, death_end="站立")
    monsters()
