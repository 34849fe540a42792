/*
 * Holds one item definition: its category, equipment slot, weapon and helmet types, prices,
 * cooldown and a list of attribute effects. An editor form changes these fields, and a binary
 * stream stores them. The effect list is the source for stat queries: each lookup scans it in
 * order, and most scale the result by the slot's entry in vEQUIP_RATE. write emits format version
 * 15, and read accepts earlier versions by reading only the fields each one had. For versions
 * below 13, read rebuilds the effect list from the older flat stat fields.
 */
using System.Collections.Generic;
using Talribex;
using Talribex.Item;
using Talribex.IO;
using UnitAttrib = Talribex.UnitAttrib;

namespace Night {
    public class ItemNight : BaseItem {
        public const int MAX_FORGE_LEVEL = 7;
        public enum SUB {
            COMSUME=0,
            _POTION=1,
            GEM=2,
            MATERIAL=3,
            KEY=4,
            QUEST=5,
            EQUIPMENT=6,
            SPELL=7,
            ARROW=8,
            ITEM_SETUP_ALL=100,			
        };
        public enum USE_ITEM { GROUND,BOTH };
        public enum ACT { NULL, USE_ITEM, THROW_BOMB, THROW_DAGGER };
        public enum ATK_TYPE { SMASH, SLASH, PIERCE, NULL };
        public enum ATTR_TYPE { NULL, STR, DEX, INT, FAITH, LUCK };
        public enum EXT_ATTR { NULL, EXT_DMG_RATE, EXT_DEF_RATE, CRITICAL }
        public enum ATK_RATE { A, B, C, D, E, NULL };
        public enum ELEMENT { NULL, FIRE, ICE, THUNDER, POISON, BLEED, CURSE, COUNT };
        public enum HELM_TYPE { ATTACH_HEAD, HIDE_HEAD,HEAD_NO_FRONT_HAIR,CLOAK_HEAD,NO_HEAD,
        };
        public enum WEAPON { NULL, SWORD, AXE, DAGGER,BOW };
        /// <summary>
        /// Per-slot multiplier indexed by (int)equipPos. equipPos must stay within these twelve
        /// entries or every scaled lookup throws IndexOutOfRangeException.
        /// </summary>
        public static float[] vEQUIP_RATE = {
            1.0f,1.0f,1.0f,0.2f,0.2f,1.0f,0.5f,
            0.5f,1.0f,1.0f,1.0f,1.0f
        };
        /// <summary>
        /// Popup labels indexed by (int)SUB, from 0 to 8. ITEM_SETUP_ALL has no entry here.
        /// </summary>
        public static string[] vSubName = { "消耗品", "?","寶石","鍛造","鑰匙","任務","裝備","法術","箭" };
        static string[] vHelmTypeStr = { "帽子不含瀏海", "斗篷+帽子", "帽子含瀏海","斗篷+頭",
            "不要頭" };
        static string[] vWeaponStr = { "無",  "劍", "斧","短刀","弓" };
        public static string[] vSubTypeName = { "打擊", "揮砍", "穿刺", "無" };
        public static string[] vAttrBonusName = { "無", "STR", "DEX", "INT", "FAITH", "LUCK" };
        public static string[] vLevelName = { "E x 0.1", "D x 0.2", "C x 0.3", "B x 0.4", "A x 0.5" };
        /// <summary>
        /// Runs parallel to vLevelName: the same index gives the label and its multiplier.
        /// </summary>
        public static float[] vLevelRate = { 0.1f, 0.2f, 0.3f, 0.4f, 0.5f };
        public static string[] vElementName = { "無", "燃燒", "冰凍", "雷擊", "猛毒","出血","咀咒" };
        public static string[] vExtAttrName = { "無", "額外傷害%", "減傷%", "爆擊%" };
        public SUB sub = SUB.QUEST;// 道具子分類
        public string actName = "";// 動作名稱
        public ACT _act;// 動作type
        public UnitAttrib.EQUIP_POS equipPos;
        public HELM_TYPE helmType;
        public WEAPON weapon= WEAPON.SWORD;// 武器類型
        public string meshA = ""; //release env 用換武器


        public int oriPrice = 1;// 售價
        private int _price;// 買價		

        float _maxCoolDown;// 技能道具的冷卻時間

        /// <summary>
        /// Together with _ATK, _DEF, _DamageGate, _ShieldDmg, _resistElement and _elementValue,
        /// this field is still saved. However, read turns these fields into effects only for data
        /// older than version 13, and the queries below look only at vAttrEffect.
        /// </summary>
        public float _blockDamageRate;

       

        public USE_ITEM useItem; // 使用方式

        public int _ATK;
        public int _DEF;
        public int _DamageGate = 0;
        public int _ShieldDmg = 0;
        public int HP;

        public ATK_RATE atkRateSTR;
        public ATK_RATE atkRateDEX;
        public ATK_RATE atkRateINT;
        public ATK_RATE atkRateFTH;
        
        public ELEMENT _resistElement = ELEMENT.NULL;
        public int _elementValue;

        public bool bQuestSell;

        /// <summary>
        /// Added to 1 in getPosEnchantRate, so a value of 0 leaves only the slot rate.
        /// </summary>
        public float enchantRate;

        /// <summary>
        /// Ordered effect list. getAttrValue, getAttrRate and getBasicElementValue return the first
        /// match, so later entries with the same sub are ignored by them, while getBlockDamageRate
        /// sums every matching entry.
        /// </summary>
        List<AttrEffect> vAttrEffect = new List<AttrEffect>();

        public ItemNight(int id) : base(id) {

        }
        public override ItemExt createItemExt() {
            return new ItemExt(this);
        }
        /// <summary>
        /// Counts all three weapon slots as weapons, while makeGUI shows the weapon-type popup only
        /// for WEAPON_1.
        /// </summary>
        public bool isWeapon() {
            return equipPos == UnitAttrib.EQUIP_POS.WEAPON_1 || equipPos == UnitAttrib.EQUIP_POS._WEAPON_2
                || equipPos == UnitAttrib.EQUIP_POS._WEAPON_3;
        }
        /// <summary>
        /// The enchant bonus is scaled by the slot rate. For example, enchantRate 0.5 in a slot
        /// whose rate is 0.2 gives (1 + 0.5) * 0.2 = 0.3.
        /// </summary>
        public float getPosEnchantRate() {
            float posRate = vEQUIP_RATE[(int)equipPos];
            return (1+enchantRate)*posRate;
        }
        /// <summary>
        /// AttrEffect applies the level and the slot rate to the first effect with this sub.
        /// Returns 0 when nothing matches.
        /// </summary>
        public float getAttrValue(AttrEffect.SUB sub, int level) {
            for(int i=0;i<vAttrEffect.Count;i++) {
                if (vAttrEffect[i].sub == sub)
                    return vAttrEffect[i].getAttrValue(level,vEQUIP_RATE[(int)equipPos]);
            }
            return 0;
        }
        /// <summary>
        /// Like getAttrValue, but an effect counts only when vBasicDispType marks its sub as RATE.
        /// If the matching sub is displayed another way, the loop moves on and usually ends at 0.
        /// </summary>
        public float getAttrRate(AttrEffect.SUB sub,int level) {
            for (int i = 0; i < vAttrEffect.Count; i++) {
                AttrEffect.SUB s = vAttrEffect[i].sub;
                if (s == sub &&
                    AttrEffect.vBasicDispType[(int)s] ==AttrEffect.DISP.RATE   )
                    return vAttrEffect[i].getAttrValue(level, vEQUIP_RATE[(int)equipPos]);
            }
            return 0;
        }
        /// <summary>
        /// Adds the raw values of every BLOCK_DMG_RATE effect and turns the percent into a
        /// fraction: values 20 and 15 give 35 / 100 = 0.35. Level and slot rate are not applied.
        /// </summary>
        public float getBlockDamageRate() {
            float rate = 0;
            for (int i = 0; i < vAttrEffect.Count; i++) {                
                if (vAttrEffect[i].sub== AttrEffect.SUB.BLOCK_DMG_RATE) {
                    rate += vAttrEffect[i].value;
                }
            }
            return rate/100.0f;
        }
        /// <summary>
        /// Returns the raw value of the first effect tied to this element, without level or slot
        /// scaling, or 0 if none is.
        /// </summary>
        public float getBasicElementValue(ELEMENT element) {
            for (int i = 0; i < vAttrEffect.Count; i++) {
                if (vAttrEffect[i].getElement() == element) 
                    return vAttrEffect[i].value;                
            }
            return 0;
        }
        /// <summary>
        /// Returns the first non-NULL element in list order, so an item with several element
        /// effects reports the earliest one.
        /// </summary>
        public ELEMENT getElement() {
             
            for (int i = 0; i < vAttrEffect.Count; i++) {
                ELEMENT el= vAttrEffect[i].getElement();
                if (el != ELEMENT.NULL)
                    return el;
            }
            return ELEMENT.NULL;
        }
        public bool hasElement(ELEMENT element) {
            for (int i = 0; i < vAttrEffect.Count; i++) {
                if (vAttrEffect[i].isElement(element))
                    return true;
            }
            return false;
        }
        public bool hasAttrib(AttrEffect.SUB sub) {
            for (int i = 0; i < vAttrEffect.Count; i++) {
                if (vAttrEffect[i].sub == sub)
                    return true;
            }
            return false;
        }
		/// <summary>
		/// Each effect's text is followed by a newline, so a non-empty result ends with one. An
		/// item with no effects gives an empty string.
		/// </summary>
		public string getAllAttrInfo(int level) {
			string s = "";
            for (int i = 0; i < vAttrEffect.Count; i++) {
				s += vAttrEffect[i].getBaseAttrInfo(level,vEQUIP_RATE[(int)equipPos]);
				s += "\n";
			}
			return s;
		}
        /// <summary>
        /// One entry per effect, in the same order as vAttrEffect.
        /// </summary>
        public string[] getAttrInfo(int level) {
            string[] info = new string[vAttrEffect.Count];
            for (int i = 0; i < info.Length; i++) {
                info[i] = vAttrEffect[i].getBaseAttrInfo(level, vEQUIP_RATE[(int)equipPos]);
            }
            return info;
        }
        /// <summary>
        /// Level 0 form of getAttrInfo(int).
        /// </summary>
        public string[] getAttrInfo() {
            string[] info = new string[vAttrEffect.Count];
            for (int i = 0; i < info.Length; i++) {
                info[i] = vAttrEffect[i].getBaseAttrInfo(0,vEQUIP_RATE[(int)equipPos]);
            }
            return info;
        }
        /// <summary>
        /// Writes edits straight into the fields on every GUI pass. The helmet and weapon popups
        /// appear only for their slots, so items in other slots keep whatever helmType or weapon
        /// they already had.
        /// </summary>
        public override void makeGUI() {
            base.makeGUI();
            Talribex.Editor.ED_GUI.BeginHorizontal();
            Talribex.Editor.ED_GUI.LabelField("分類 裝備位置 帽子類型", 100);
            sub = (SUB)Talribex.Editor.ED_GUI.Popup((int)sub, vSubName, 60);
            // Labels indexed by (int)EQUIP_POS. These twelve entries line up with vEQUIP_RATE.
            var pos = new string[]{"武器", "?1", "?2", "帽子", "面具", "衣服", "手套", "鞋子",
            "戒指", "?9", "?10", "?11"   };
            equipPos = (UnitAttrib.EQUIP_POS)Talribex.Editor.ED_GUI.Popup((int)equipPos, pos, 60);
            if (equipPos == UnitAttrib.EQUIP_POS.HELMET) {
                helmType = (HELM_TYPE)Talribex.Editor.ED_GUI.Popup((int)helmType, vHelmTypeStr, 80);
            }
            if (equipPos == UnitAttrib.EQUIP_POS.WEAPON_1) {
                weapon = (WEAPON)Talribex.Editor.ED_GUI.Popup((int)weapon, vWeaponStr, 80);
            }
            Talribex.Editor.ED_GUI.EndHorizontal();
            Talribex.Editor.ED_GUI.BeginHorizontal();
            Talribex.Editor.ED_GUI.LabelField("售價/可賣任務道具", 50);
            oriPrice = Talribex.Editor.ED_GUI.IntField(oriPrice, 50);
            bQuestSell = Talribex.Editor.ED_GUI.Toggle(bQuestSell,30);
            Talribex.Editor.ED_GUI.LabelField("冷卻時間", 50);
            _maxCoolDown = Talribex.Editor.ED_GUI.FloatField(_maxCoolDown, 50);
            Talribex.Editor.ED_GUI.EndHorizontal();


            var ss = new string[] { "地面", "地面+空中" };            
            useItem = (USE_ITEM)Talribex.Editor.ED_GUI.Popup("", (int)useItem,ss, 100);
            

            actName = Talribex.Editor.ED_GUI.TextField("動作", actName, 250);            
            Talribex.Editor.ED_GUI.BeginHorizontal();
            if (Talribex.Editor.ED_GUI.Button("新增屬性", 100)) {
                vAttrEffect.Add(new AttrEffect());
            }
            for (int i = 0; i < vAttrEffect.Count; i++) {
                vAttrEffect[i].makeGUI();
                // Setting an effect's sub back to its zero value in its own editor removes it. The
                // i-- keeps the loop from skipping the entry that shifts into slot i.
                if (vAttrEffect[i].sub == 0) {
                    vAttrEffect.RemoveAt(i);
                    i--;
                }
            }
            Talribex.Editor.ED_GUI.EndHorizontal();
            enchantRate = Talribex.Editor.ED_GUI.FloatField("鑲嵌加成", enchantRate, 200);

        }
        /// <summary>
        /// The field order here must match read exactly. Data read back from version 15 follows
        /// this sequence, with the effect list and then bQuestSell and enchantRate last.
        /// </summary>
        public override void write(BinWriter io) {
            base.write(io);
            byte ver = 15;
            io.write(ver);
            io.write((byte)sub);
            io.write((byte)equipPos);
            io.write(_ATK);
            io.write((byte)atkRateSTR);
            io.write((byte)atkRateDEX); 
            io.write((byte)atkRateINT); 
            io.write((byte)atkRateFTH);

            io.write(_price);  
            io.write((byte)weapon);
            io.write((byte)_act);
            io.write(meshA);
            io.write(_DEF);
            io.write(actName);                             
            io.write(oriPrice);
            io.write(_DamageGate);            
            io.write((byte)_resistElement);
            io.write(_elementValue);
            io.write(_ShieldDmg);
            io.write((byte)useItem);
            io.write((byte)helmType);
            io.write(_blockDamageRate);
            io.write(_maxCoolDown);
            // The count is stored as a short, so read's loop expects at most 32767 effects.
            io.write((short)vAttrEffect.Count);
            for(int i=0;i<vAttrEffect.Count;i++) {
                vAttrEffect[i].write(io);
            }            
            io.write(bQuestSell);
            io.write(enchantRate);
        }
        /// <summary>
        /// Reads the stored version first, then each field only if that version includes it. Fields
        /// absent from older data keep the values this object already held.
        /// </summary>
        public override void read(BinReader io) {
            base.read(io);
            byte ver = io.readByte();
            sub = (SUB)io.readByte();            
            equipPos = (UnitAttrib.EQUIP_POS)io.readByte();
            io.read(out _ATK);
            atkRateSTR = (ATK_RATE)io.readByte();
            atkRateDEX = (ATK_RATE)io.readByte();
            atkRateINT = (ATK_RATE)io.readByte();
            atkRateFTH = (ATK_RATE)io.readByte();
            io.read(out _price);
            if (ver >= 1)
                weapon = (WEAPON)io.readByte();
            if (ver >= 2)
                _act = (ACT)io.readByte();
            if (ver >= 3)
                io.read(out meshA);
            if (ver >= 4)
                io.read(out _DEF);
            if (ver >= 5)
                io.read(out actName);
            if (ver >= 6)
                io.read(out oriPrice);
            if (ver >= 7) {
                io.read(out _DamageGate);
                _resistElement = (ELEMENT)io.readByte();
                io.read(out _elementValue);
            }
            if (ver >= 8) {
                io.read(out _ShieldDmg);
            }
            if (ver >= 9) {
                useItem = (USE_ITEM)io.readByte();
            }
            if (ver >= 10) {
                helmType = (HELM_TYPE)io.readByte();
            }
            if (ver >= 11) {
                io.read(out _blockDamageRate);
            }
            if (ver >= 12) { 
                io.read(out _maxCoolDown);
            }
            // Cleared before refilling, so reading into an item that already has effects does not
            // append duplicates.
            vAttrEffect.Clear();
            if (ver >= 13) {
                short count = io.readShort();                
                for (int i = 0; i < count; i++) {
                    vAttrEffect.Add(new AttrEffect(io));
                }
            } else {//轉換
                if (_ATK > 0) {
                    AttrEffect a = new AttrEffect();
                    a.sub = AttrEffect.SUB.ATK;
                    a.value = _ATK;
                    vAttrEffect.Add(a);
                }
                if (_DEF > 0) {
                    AttrEffect a = new AttrEffect();
                    a.sub = AttrEffect.SUB.DEF;
                    a.value = _DEF;
                    vAttrEffect.Add(a);
                }
                if (_DamageGate > 0) {
                    AttrEffect a = new AttrEffect();
                    a.sub = AttrEffect.SUB.HURT_GATE;
                    a.value = _DamageGate;
                    vAttrEffect.Add(a);
                }

                if (_ShieldDmg > 0) {
                    AttrEffect a = new AttrEffect();
                    a.sub = AttrEffect.SUB.ATK_HURT_GATE;
                    a.value = _ShieldDmg;
                    vAttrEffect.Add(a);
                }
                if (_blockDamageRate > 0) {
                    AttrEffect a = new AttrEffect();
                    a.sub = AttrEffect.SUB.BLOCK_DMG_RATE;
                    // Converts to a whole percent: 0.25 becomes 25, and getBlockDamageRate divides
                    // by 100 to give 0.25 back. The int cast truncates, so 0.257 also becomes 25.
                    a.value = (int)(_blockDamageRate*100);
                    vAttrEffect.Add(a);
                }
                if (_resistElement != ELEMENT.NULL) {
                    AttrEffect a = new AttrEffect();
                    // Maps elements onto consecutive subs starting at 10: FIRE (1) becomes 10, ICE
                    // (2) becomes 11, and so on up to CURSE (6) at 15.
                    a.sub = (AttrEffect.SUB)(10+((int)_resistElement-1));
                    a.value = _elementValue;
                    vAttrEffect.Add(a);
                }
            }
            // These two fields come after the effect list, matching their position at the end of
            // write.
            if (ver >= 14) {
                io.read(out bQuestSell);
            }
            if (ver >= 15) {
                io.read(out enchantRate);
            }
            ver++;
        }
    };
}
