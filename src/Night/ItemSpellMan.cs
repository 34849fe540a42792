/*
 * Owns one instance of each item spell and drives them for the hero. The constructor sets the
 * static theOne and creates every spell in a fixed order, logging after each. beginItemSpell maps
 * a slot's item id to the first ready spell and calls its restart. Each frame, preWork recomputes
 * every spell's max cooldown, advances its cooldown by timePass and runs its preWork. afterWork
 * runs each spell's afterWork in a separate pass. reset and onChangeStage forward to every spell
 * in list order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Night
{
    public class ItemSpellMan
    {
        /// <summary>
        /// Points to the most recently constructed manager.
        /// </summary>
        public static ItemSpellMan theOne = null;

        Hero hero;
        List<ItemSpell> vItemSpell = new List<ItemSpell>();

        public ItemSpellMan(Hero _hero)
        {
            theOne = this;
            hero = _hero;

            TDebug.ResetTime();

            // List order matters: getSpell and getSpellReady return the first match, so an earlier
            // spell wins if two accept the same id.
            vItemSpell.Add(new ItemSpell429());
            TDebug.Log("ItemSpellMan.ItemSpellMan A");
            vItemSpell.Add(new ItemSpell427());
            TDebug.Log("ItemSpellMan.ItemSpellMan B");
            vItemSpell.Add(new ItemSpell428());
            TDebug.Log("ItemSpellMan.ItemSpellMan C");
            vItemSpell.Add(new ItemSpell424());
            TDebug.Log("ItemSpellMan.ItemSpellMan D");
            vItemSpell.Add(new ItemSpell420());
            TDebug.Log("ItemSpellMan.ItemSpellMan E");
            vItemSpell.Add(new ItemSpell414());
            TDebug.Log("ItemSpellMan.ItemSpellMan F");
            vItemSpell.Add(new ItemSpell426());
            TDebug.Log("ItemSpellMan.ItemSpellMan G");
            vItemSpell.Add(new ItemSpell415());
            TDebug.Log("ItemSpellMan.ItemSpellMan H");
            vItemSpell.Add(new ItemSpell410());
            TDebug.Log("ItemSpellMan.ItemSpellMan I");
            vItemSpell.Add(new ItemSpell407());
            TDebug.Log("ItemSpellMan.ItemSpellMan J");
            vItemSpell.Add(new ItemSpell408());
            TDebug.Log("ItemSpellMan.ItemSpellMan K");
            vItemSpell.Add(new ItemSpell416());
            TDebug.Log("ItemSpellMan.ItemSpellMan L");
            vItemSpell.Add(new ItemSpell417());
            TDebug.Log("ItemSpellMan.ItemSpellMan M");
            vItemSpell.Add(new ItemSpell421());
            TDebug.Log("ItemSpellMan.ItemSpellMan N");
            vItemSpell.Add(new ItemSpell419());
            TDebug.Log("ItemSpellMan.ItemSpellMan O");
            vItemSpell.Add(new ItemSpell409());
            TDebug.Log("ItemSpellMan.ItemSpellMan P");
            vItemSpell.Add(new ItemSpell401());
            TDebug.Log("ItemSpellMan.ItemSpellMan Q");
            vItemSpell.Add(new ItemSpell402());
            TDebug.Log("ItemSpellMan.ItemSpellMan R");
            vItemSpell.Add(new ItemSpell404());
            TDebug.Log("ItemSpellMan.ItemSpellMan S");
            vItemSpell.Add(new ItemSpell405());
            TDebug.Log("ItemSpellMan.ItemSpellMan T");
            vItemSpell.Add(new ItemSpell400());
            TDebug.Log("ItemSpellMan.ItemSpellMan U");
            vItemSpell.Add(new ItemSpell411());
            TDebug.Log("ItemSpellMan.ItemSpellMan V");
            vItemSpell.Add(new ItemSpell430());
            TDebug.Log("ItemSpellMan.ItemSpellMan W");
            vItemSpell.Add(new ItemSpell431());
            TDebug.Log("ItemSpellMan.ItemSpellMan X");
            vItemSpell.Add(new ItemSpell422());
            TDebug.Log("ItemSpellMan.ItemSpellMan Y");
            vItemSpell.Add(new ItemSpell423());
            TDebug.Log("ItemSpellMan.ItemSpellMan Z");
            vItemSpell.Add(new ItemSpell418());
            TDebug.Log("ItemSpellMan.ItemSpellMan _A");
            vItemSpell.Add(new ItemSpell425());
            TDebug.Log("ItemSpellMan.ItemSpellMan _B");
            vItemSpell.Add(new ItemSpell403());
            TDebug.Log("ItemSpellMan.ItemSpellMan _C");
            vItemSpell.Add(new ItemSpell406());
            TDebug.Log("ItemSpellMan.ItemSpellMan _D");
            vItemSpell.Add(new ItemSpell413());
            TDebug.Log("ItemSpellMan.ItemSpellMan _E");
            vItemSpell.Add(new ItemSpell412());
            TDebug.Log("ItemSpellMan.ItemSpellMan _F");
        }

        /// <summary>
        /// Calls each spell's own reset; for ItemSpell403 this also restores normal time scale.
        /// </summary>
        public void reset()
        {
            foreach (ItemSpell itemSpell in vItemSpell)
            {
                itemSpell.reset();
            }
        }

        public void onChangeStage(Hero hero)
        {
            foreach (ItemSpell itemSpell in vItemSpell)
            {
                itemSpell.onChangeStage();
            }
        }

        /// <summary>
        /// Returns the first spell whose checkItem accepts the id, or null if none does.
        /// </summary>
        public ItemSpell getSpell(int itemID)
        {
            foreach (ItemSpell itemSpell in vItemSpell)
            {
                if (itemSpell.checkItem(itemID))
                {
                    return itemSpell;
                }
            }

            return null;
        }

        /// <summary>
        /// Like getSpell but uses isReady, so a matching spell that is not ready is passed over in
        /// favor of a later one, or null.
        /// </summary>
        public ItemSpell getSpellReady(int itemID)
        {
            foreach (ItemSpell itemSpell in vItemSpell)
            {
                if (itemSpell.isReady(itemID))
                {
                    return itemSpell;
                }
            }

            return null;
        }

        public void beginItemSpell(Talribex.Item.ItemSlot slot, Hero hero)
        {
            // slot.baseItem must be an ItemNight; the cast throws otherwise.
            ItemNight itemNight = (ItemNight)slot.baseItem;
            ItemSpell itemspell = getSpellReady(itemNight.ID);

            if (itemspell == null)
            {
                return;
            }

            // Nothing happens when no spell is ready for this item.
            itemspell.restart(slot);
        }

        public void preWork(float timePass)
        {
            for (int i = 0; i < vItemSpell.Count; i++)
            {
                ItemSpell fItemSpell = vItemSpell[i];

                // The max is recomputed before ticking, so cooldown regen changes take effect in
                // the same frame.
                fItemSpell.updateMaxCooldown();
                fItemSpell.cooldown.work(timePass);
                fItemSpell.preWork();
            }
        }

        public void afterWork()
        {
            // Runs as a separate pass, so every spell's preWork has finished before any afterWork
            // runs.
            for (int i = 0; i < vItemSpell.Count; i++)
            {
                ItemSpell fItemSpell = vItemSpell[i];

                fItemSpell.afterWork();
            }
        }
    }
}
