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


# Talribex.SideScroller.StageBaseData.read (ver 14, as StageBaseData.write writes it back: the map editor's Save
# rewrites every stage's base) + Night.StageBaseData.read (ver 2)
def stage_base(stage_id=STAGE, screens=1, world_x=0):
    io = Bin().byte(14).string(stage_id)
    io.point(world_x, 0)            # worldPos
    io.point(screens, 1)            # sizeScreen
    io.string("")                   # music
    io.float(0).float(0).float(0)   # backColor
    io.float(0).float(0)            # (not used)
    io.byte(3).float(3.5).float(1.31).float(0.12)   # BloomParam ver 3: intensities, threshold,
    io.string("").int(2).float(2.5).float(0)        # lut texture, blur iterations, sample distance, lut blend
    io.float(12)                    # cameraSize
    io.float(11.5).float(2.5)       # cameraXGapA, B
    io.float(0)                     # overlapMusicTime
    io.point(4, 1)                  # initPos: the hero's start, just above the floor
    io.int(0).string("").int(0)     # bit, stageInfo, envSoundGroup
    io.float(1).byte(0)             # musicExtVolume, musicMode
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
]


def item_text():
    rows = []
    for id, name, eng, info, *_ in ITEMS:
        rows.append((str(id) + "A", langs(name, eng, str(id) + "A")))
        rows.append((str(id) + "B", langs(info, info, str(id) + "B")))
    text_table("Config/item_text", rows)


# TextTrans.table (TextTrans.ReadTable): key is the traditional Chinese text, 8 languages
def string_table():
    rows = [("存檔完成", ["存檔完成", "Saved", "Saved", "Saved", "Saved", "Saved", "Saved", "存档完成"]),
            ("攻擊", ["攻擊", "Attack", "Attack", "Attack", "Attack", "Attack", "Attack", "攻击"])]
    text_table("Config/text_table", rows)


# ItemTable.read: byte ver, int count; BaseItem.read + ItemNight.read (ver 15)
def item_table():
    io = Bin().byte(0).int(len(ITEMS))
    for id, name, eng, info, sub, pos, weapon, stack, attr in ITEMS:
        io.byte(0).string(name).string(info).int(id).int(stack)
        io.byte(15).byte(sub).byte(pos).int(0)
        io.byte(5).byte(5).byte(5).byte(5)    # atkRate STR DEX INT FTH: NULL
        io.int(10)                            # price
        io.byte(weapon).byte(0).string("")    # weapon, act, meshA
        io.int(0).string("").int(1)           # DEF, actName, oriPrice
        io.int(0).byte(0).int(0).int(0)       # DamageGate, resistElement, elementValue, ShieldDmg
        io.byte(0).byte(0).float(0).float(0)  # useItem, helmType, blockDamageRate, maxCoolDown
        if attr:
            io.short(1).byte(0).byte(attr[0]).float(attr[1]).byte(1)   # AttrEffect, disp VALUE
        else:
            io.short(0)
        io.bool(False).float(0)               # bQuestSell, enchantRate
    io.save("Config/item_table")


# DialogTable.read(BinReader): short ver, short count; key, DialogInfo (short ver, short count, cells: short ver, name, text)
DIALOGS = [
    # key, traditional Chinese, English (one cell each)
    ("存檔點", "光芒守護著這裡。", "The light guards this place."),
    ("FT01reD第一次", "門後是一條長長的地道。", "Behind the door lies a long tunnel."),      # FT01reD's 進入場景, the first time
    ("FT01reD又來了", "又回到了地道。", "Back in the tunnel."),                          # and later
]


def dialog_tables():
    for lang in range(LANGUAGES):
        io = Bin().short(0).short(len(DIALOGS))
        for key, trad, eng in DIALOGS:
            io.string(key).short(0).short(1).short(0).string("").string(trad if lang in (0, 7) else eng)
        io.save("Config/dialog.tbl" + str(lang))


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
    for _ in range(7):
        io.int(0)                      # vElementResist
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
CMD_DIALOG, CMD_MONSTER_WAVE = 20, 30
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


def stage_obj(io, sid, x, y, name, guid, file_path, act_obj, events=None, gravity=1):
    io.int(sid)
    io.byte(0).point(x, y).point(0, 0).point(0, 0).float(gravity).float(-60).int(0)   # PhysicObj: pos, speed, extShift, gravityScale, minSpeedY, bit
    io.byte(4).int(0).point(x, y).string(name)                                  # StageObj: bit, defPos, name
    io.b += bytes([guid] * 16)                                                  # guid
    io.string("").int(3).bool(False)                                            # dialogName, bankMask (both banks), bInMemory
    io.byte(1 if events is None else 2).string(file_path).byte(0)               # Night.StageObj: filePathName, recordMode (ver 2: scripts)
    if events is not None:
        script_vm(io, events)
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
    stage_obj(io, SID_SHOP, 2, 0, "商人", g, "NPC/Shop", True, [("互動", CMD_SHOP, ["商人"])])
    io.byte(0).byte(0)                                     # NPC ver 0: sub TALK_FRONT
    io.byte(0).int(2).int(20).int(112)                     # Shop ver 0: its items (arrows, gloves)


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
AE_KEY, AE_FACE, AE_CONTROL, AE_NOTIFY, AE_OVERLAP = 0, 1, 2, 6, 8
ATTACK, MOVE_LEFT, MOVE_RIGHT, MOVE_X = 1, 8, 9, 12
KS_DOWN, KS_UP, KS_PRESS = 0, 1, 2
SUB_MOVE = 3


def ev_base(io, type_id, begin=-1, end=-1, sub=None):
    io.int(type_id)
    if sub is None:
        io.byte(1).int(begin).int(end)
    else:
        io.byte(2).int(begin).int(end).byte(sub)


def ae_key(io, cmd, state, act):
    ev_base(io, AE_KEY)
    io.byte(0).short(0).short(cmd).short(state)   # Talribex AE_Key ver 0: cmdA, cmdB, stateB
    io.byte(0).string(act)                        # Night AE_Key ver 0: actName


def ae_face(io):
    ev_base(io, AE_FACE, sub=SUB_MOVE)
    io.byte(0)


def ae_control(io, speed):
    ev_base(io, AE_CONTROL)
    io.byte(0).float(speed)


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
    if bKeys:
        walk += [lambda io: ae_key(io, ATTACK, KS_PRESS, "攻擊/第一段"),
                 lambda io: ae_key(io, MOVE_X, KS_UP, "站立")]
    acts = [("站立", 30, "", stand),
            ("走路", 30, "", walk),
            ("攻擊/第一段", 15, "站立", [lambda io: ae_overlap(io, 3, 8, box)]),
            ("受傷/正面", 10, "站立", []),
            ("死亡", 30, death_end, [])] + list(extra)
    io = Bin().byte(0).short(len(acts))
    for name, frames, end_act, events in acts:
        action(io, name, frames, end_act, events)
    io.save("Action/" + file_name)


if __name__ == "__main__":
    stage_table()
    stage_base()
    item_text()
    string_table()
    item_table()
    dialog_tables()
    unit_attr("hero", 100, 200, 200, [10, 10, 10, 10, 10, 10], 0, 0)
    unit_attr("BigRat", 30, 0, 0, [5, 5, 0, 0, 0, 5], 10, 5)
    stage_base(STAGE2, STAGE2_SCREENS, 1)
    for stage_id in STAGES:
        stage(stage_id, STAGE2_SCREENS if stage_id == STAGE2 else 1, STAGE_OBJS[stage_id])
    io = Bin()
    script_vm(io, STAGE2_SCRIPT)                           # the stage's own script (Stage.load: Stage/<id>/script)
    io.save("Stage/" + STAGE2 + "/script")
    # 物品/使用 (Hero.useItem): its notify at frame 3 makes the item work (Hero.doNotifyUseItem)
    actions("hero", "劍攻擊範圍", 6, [("物品/使用", 15, "站立", [lambda io: ae_notify(io, 3, "物品/使用")])])
    # 跑步: the act the chase AI (Night.AIGroundChase2) keeps while it runs to its target
    actions("BigRat", "攻擊範圍", 2, [("跑步", 30, "", [lambda io: ae_face(io), lambda io: ae_control(io, 4)])],
            bKeys=False, death_end="站立")
