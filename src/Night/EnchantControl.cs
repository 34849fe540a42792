/*
 * Keeps a first-in, first-out queue of blade spells. popOneSpell returns the oldest spell and
 * starts closing the blade light when that empties the queue. Check hasSpell first, because
 * dequeuing from an empty Queue throws InvalidOperationException.
 */
using System.Collections.Generic;

namespace Night
{
    // 刀上的附魔: 存著還沒用的附魔法術, 一次取出一個; 用完時收起刀光
    public class EnchantControl
    {
        /// <summary>
        /// The hand and hit tables share one order, entry for entry: fire, ice, light, lightning,
        /// time, magic.
        /// </summary>
        public static string[] vHandName =
        {
            "Effect/Hero/Blade/FIRE_HAND", "Effect/Hero/Blade/ICE_HAND", "Effect/Hero/Blade/LIGHT_HAND",
            "Effect/Hero/Blade/LIGHTNING_HAND", "Effect/Hero/Blade/TIME_HAND", "Effect/Hero/Blade/MAGIC_HAND"
        };
        public static string[] vHitName =
        {
            "Effect/Hero/Blade/FIRE_HIT", "Effect/Hero/Blade/ICE_HIT", "Effect/Hero/Blade/LIGHT_HIT",
            "Effect/Hero/Blade/LIGHTNING_HIT", "Effect/Hero/Blade/TIME_HIT", "Effect/Hero/Blade/MAGIC_HIT"
        };

        GrowLight bladeLight;
        Queue<BLADE_SPELL> vSpell = new Queue<BLADE_SPELL>();

        public EnchantControl(GrowLight _bladeLight)
        {
            bladeLight = _bladeLight;
        }

        public void addSpell(BLADE_SPELL spell)
        {
            vSpell.Enqueue(spell);
        }

        public bool hasSpell()
        {
            return vSpell.Count > 0;
        }

        public BLADE_SPELL popOneSpell()
        {
            BLADE_SPELL spell = vSpell.Dequeue();
            if (vSpell.Count == 0)
                bladeLight.beginClose();
            return spell;
        }
    }
}
