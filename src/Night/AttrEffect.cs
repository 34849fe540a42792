/*
 * Describes one item or enchant stat as a triple of stat kind, amount and display style, plus
 * groups of such triples that are summed. vSubName and vBasicDispType are parallel tables indexed
 * by (int)SUB, each with 36 entries, one for every SUB value below COUNT. getAttrValue scales the
 * stored amount by the weapon upgrade table and a slot rate. getInfo turns an amount into a
 * translated "name +n" or "name +n%" line. read and write keep one fixed byte layout.
 * AttrEffectGroup walks its array and adds up every entry whose kind matches.
 */
using Talribex.IO;
using Talribex.Editor;

namespace Night
{
    // 道具與附魔的一條屬性效果: 哪種屬性(sub), 數值, 顯示方式
    public class AttrEffect
    {
        public enum SUB
        {
            NULL = 0,
            ATK,
            DEF,
            HURT_GATE,
            ATK_HURT_GATE,
            BLOCK_DMG_RATE,
            HP_RATE,
            BACKSTAB_EXTRA_ATK,
            POTION_HEAL_RATE,
            NEGATIVE_EFFECT_REDUCE,
            /// <summary>
            /// The six resist kinds must stay contiguous and in element order, because getElement
            /// turns them into element values by subtraction.
            /// </summary>
            FIRE_RESIST = 10,      // 10 + (ELEMENT - 1)
            ICE_RESIST,
            THUNDER_RESIST,
            POISON_RESIST,
            BLOOD_RESIST,
            CURSE_RESIST,
            ATK_BURN,
            ATK_ICE,
            ATK_THUNDER,
            ATK_POISON,
            ATK_BLEED,
            ATK_CURSE,
            ITEM_ATK_POWER,
            MAGIC_POWER,
            REFLECT_ATK,
            ATK_MAX_HP,
            NO_WEAPON_ATK,
            LOW_HP_ATK,
            LOW_SP_ATK,
            ATK_RATE,
            POTION_DROP_RATE,
            SPELL_EFFECT_TIME,
            SPELL_COOL_DOWN,
            REGEN_SP_RATE,
            MONEY_RATE,
            COST_SP_RATE,
            COUNT
        };
        public enum DISP { NO, VALUE, RATE };

        /// <summary>
        /// Display names are used as text keys for TextTrans.Find and as the editor popup list, so
        /// their order must follow SUB exactly.
        /// </summary>
        public static string[] vSubName =
        {
            "無", "攻擊", "防禦", "韌性", "削韌", "格擋減傷", "生命", "背刺傷害", "藥水回復", "負面效果減少",
            "火抗", "冰抗", "雷抗", "毒抗", "出血抗", "詛咒抗",
            "燃燒", "冰凍", "雷擊", "猛毒", "出血", "詛咒",
            "道具攻擊力", "魔力", "反彈傷害", "最大生命攻擊", "空手攻擊", "低血攻擊", "低體力攻擊", "攻擊",
            "藥水掉落", "法術時間", "法術冷卻", "體力回復", "金錢", "體力消耗"
        };

        /// <summary>
        /// This is the default display style for each SUB. getBaseAttrInfo and getEnchantInfo use
        /// it instead of the stored disp when asked to. DISP.NO entries show only the name.
        /// </summary>
        public static DISP[] vBasicDispType =
        {
            DISP.NO, DISP.VALUE, DISP.VALUE, DISP.VALUE, DISP.VALUE, DISP.RATE, DISP.RATE, DISP.RATE, DISP.RATE, DISP.VALUE,
            DISP.VALUE, DISP.VALUE, DISP.VALUE, DISP.VALUE, DISP.VALUE, DISP.VALUE,
            DISP.NO, DISP.NO, DISP.NO, DISP.NO, DISP.NO, DISP.NO,
            DISP.VALUE, DISP.VALUE, DISP.VALUE, DISP.RATE, DISP.VALUE, DISP.VALUE, DISP.VALUE, DISP.RATE,
            DISP.RATE, DISP.RATE, DISP.RATE, DISP.RATE, DISP.RATE, DISP.RATE
        };

        public SUB sub = SUB.NULL;
        public float value;
        public DISP disp;

        public AttrEffect()
        {
        }

        public AttrEffect(SUB _sub, float _value, DISP _disp)
        {
            sub = _sub;
            value = _value;
            disp = _disp;
        }

        public AttrEffect(BinReader io)
        {
            read(io);
        }

        // 強化等級與裝備位置的加成
        public float getAttrValue(int level, float equipRate)
        {
            float[] vRate = FormulaTable.theOne.vWeaponUpgradeRate;
            if (level >= vRate.Length)
                level = vRate.Length - 1;
            float upgrade = level > 0 ? vRate[level] : 0f;
            return value * (1f + upgrade) * equipRate;
        }

        public ItemNight.ELEMENT getElement()
        {
            // A resist kind maps to an element value: for example, ICE_RESIST (11) gives element
            // 2. Every other kind gives NULL.
            if (sub >= SUB.FIRE_RESIST && sub <= SUB.CURSE_RESIST)
                return (ItemNight.ELEMENT)(sub - SUB.FIRE_RESIST + 1);
            return ItemNight.ELEMENT.NULL;
        }

        public bool isElement(ItemNight.ELEMENT element)
        {
            // A NULL element never matches. Without this check, every non-resist effect would
            // match it through getElement.
            return element != ItemNight.ELEMENT.NULL && getElement() == element;
        }

        public string getInfo(float v, DISP dispType)
        {
            string name = Talribex.Text.TextTrans.Find(vSubName[(int)sub]);
            if (dispType == DISP.NO)
                return name;
            // For rates, a value below 1 is treated as a fraction and one of 1 or more as a
            // percent already. So 0.15 and 15 both print as "+15%".
            if (dispType == DISP.RATE)
                return name + " +" + (v < 1f ? v * 100f : v).ToString("0.#") + "%";
            return name + " +" + v.ToString("0.#");
        }

        public string getBaseAttrInfo(int level, float equipRate)
        {
            return getInfo(getAttrValue(level, equipRate), vBasicDispType[(int)sub]);
        }

        public void makeGUI()
        {
            // The editor edits only the kind and the amount. disp keeps whatever the constructor
            // or read set.
            sub = (SUB)ED_GUI.Popup((int)sub, vSubName, 100);
            value = ED_GUI.FloatField(value, 50);
        }

        public void write(BinWriter io)
        {
            // The version byte is written as 0 and read back but never checked. The field order
            // must match read: version, sub, value, disp.
            byte version = 0;
            io.write(version);
            // Writing sub and disp as single bytes works because SUB has 36 values and DISP has 3.
            io.write((byte)sub);
            io.write(value);
            io.write((byte)disp);
        }

        public void read(BinReader io)
        {
            byte version = io.readByte();
            sub = (SUB)io.readByte();
            io.read(out value);
            disp = (DISP)io.readByte();
        }
    }

    // 一組屬性效果, 例如一種附魔給的效果
    public class AttrEffectGroup
    {
        public AttrEffect[] vEffect;

        public AttrEffectGroup(params AttrEffect[] _vEffect)
        {
            vEffect = _vEffect;
        }

        /// <summary>
        /// Reports whether any effect in the group has this kind. An empty group gives false.
        /// </summary>
        public bool check(AttrEffect.SUB sub)
        {
            for (int i = 0; i < vEffect.Length; i++)
            {
                if (vEffect[i].sub == sub)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// All matching entries are added regardless of their disp, each times rate. Two ATK
        /// entries of 5 and 3 at a rate of 2 give 16.
        /// </summary>
        public float getValue(AttrEffect.SUB sub, float rate)
        {
            float v = 0f;
            for (int i = 0; i < vEffect.Length; i++)
            {
                if (vEffect[i].sub == sub)
                    v += vEffect[i].value * rate;
            }
            return v;
        }

        /// <summary>
        /// Unlike getValue, only entries whose stored disp is RATE count here.
        /// </summary>
        public float getRate(AttrEffect.SUB sub, float rate)
        {
            float v = 0f;
            for (int i = 0; i < vEffect.Length; i++)
            {
                if (vEffect[i].sub == sub && vEffect[i].disp == AttrEffect.DISP.RATE)
                    v += vEffect[i].value * rate;
            }
            return v;
        }

        public float getElementResistValue(ItemNight.ELEMENT element, float rate)
        {
            float v = 0f;
            for (int i = 0; i < vEffect.Length; i++)
            {
                if (vEffect[i].isElement(element))
                    v += vEffect[i].value * rate;
            }
            return v;
        }

        /// <summary>
        /// Each effect becomes one line, joined with "\n" and with no trailing newline. An empty
        /// group gives "". With bUseDispType false, the SUB's default style replaces the stored
        /// disp.
        /// </summary>
        public string getEnchantInfo(bool bUseDispType, float rate)
        {
            string s = "";
            for (int i = 0; i < vEffect.Length; i++)
            {
                AttrEffect e = vEffect[i];
                AttrEffect.DISP disp = bUseDispType ? e.disp : AttrEffect.vBasicDispType[(int)e.sub];
                if (s.Length > 0)
                    s += "\n";
                s += e.getInfo(e.value * rate, disp);
            }
            return s;
        }
    }
}
