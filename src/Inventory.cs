/*
 * Singleton inventory that keeps one counter object per item in a static table and lets callers
 * add, remove, clear, count and consume items. Every change path invokes one multicast delegate so
 * that HUD code such as the book button can refresh. Subscribing runs the new callback once
 * immediately. GetUIAsset casts an item straight to a world object kind, so the numeric values of
 * the two enums must match.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public delegate void OnInventoryChanged();

public class Inventory : NUSingleton<Inventory>
{
    public enum eInvItem
    {
        INV_BOMB = 0,
        INV_KEY,
        
        INV_RAGIFIER = 6,
        INV_ELECTRICBEAM,
        INV_ELECTRICSHOOTER,
        INV_FIREBLASTER,
        INV_FIREMEGAZOOKA,
        INV_MEATBALLSHOOTER,
        INV_MEGAZOOKA,
        INV_PLASMABEAM,
        INV_PLASMABLASTER,
        INV_WATERBEAM,
        INV_WATERBLASTER,

        /// <summary>
        /// Restarting at 2 places the four books in the gap between INV_KEY (1) and INV_RAGIFIER
        /// (6), so no two members share a value.
        /// </summary>
        INV_REDBOOK = 2,
        INV_GREENBOOK,
        INV_BLACKBOOK,
        INV_BLUEBOOK,
        INV_NONE = 76,
    }
    public enum eInvType
    {
        TYPE_KEY=0,
        TYPE_BOMB,
        TYPE_POWERUP,
        TYPE_WEAPON,
    }
    /// <summary>
    /// Static, so counts are shared by every Inventory instance and last until they are cleared;
    /// every eInvItem member has exactly one entry, so lookups by enum value always find one.
    /// </summary>
    static Dictionary<eInvItem, InvItem> m_items = new Dictionary<eInvItem, InvItem>
    {
        {eInvItem.INV_BOMB,             new InvItem().Init(eInvItem.INV_BOMB,           eInvType.TYPE_BOMB)},
        {eInvItem.INV_KEY,              new InvItem().Init(eInvItem.INV_KEY,            eInvType.TYPE_KEY) },
        
        {eInvItem.INV_RAGIFIER,         new InvItem().Init(eInvItem.INV_RAGIFIER,       eInvType.TYPE_WEAPON)},
        {eInvItem.INV_ELECTRICBEAM,     new InvItem().Init(eInvItem.INV_ELECTRICBEAM,   eInvType.TYPE_WEAPON)},
        {eInvItem.INV_ELECTRICSHOOTER,  new InvItem().Init(eInvItem.INV_ELECTRICSHOOTER,eInvType.TYPE_WEAPON)},
        {eInvItem.INV_FIREBLASTER,      new InvItem().Init(eInvItem.INV_FIREBLASTER,    eInvType.TYPE_WEAPON)},
        {eInvItem.INV_FIREMEGAZOOKA,    new InvItem().Init(eInvItem.INV_FIREMEGAZOOKA,  eInvType.TYPE_WEAPON)},
        {eInvItem.INV_PLASMABEAM,       new InvItem().Init(eInvItem.INV_PLASMABEAM,     eInvType.TYPE_WEAPON)},
        {eInvItem.INV_PLASMABLASTER,    new InvItem().Init(eInvItem.INV_PLASMABLASTER,  eInvType.TYPE_WEAPON)},
        {eInvItem.INV_MEATBALLSHOOTER,  new InvItem().Init(eInvItem.INV_MEATBALLSHOOTER,eInvType.TYPE_WEAPON)},
        {eInvItem.INV_MEGAZOOKA,        new InvItem().Init(eInvItem.INV_MEGAZOOKA,      eInvType.TYPE_WEAPON)},
        {eInvItem.INV_WATERBEAM,        new InvItem().Init(eInvItem.INV_WATERBEAM,      eInvType.TYPE_WEAPON)},
        {eInvItem.INV_WATERBLASTER,     new InvItem().Init(eInvItem.INV_WATERBLASTER,   eInvType.TYPE_WEAPON)},

        {eInvItem.INV_REDBOOK,          new InvItem().Init(eInvItem.INV_REDBOOK,        eInvType.TYPE_POWERUP)},
        {eInvItem.INV_GREENBOOK,        new InvItem().Init(eInvItem.INV_GREENBOOK,      eInvType.TYPE_POWERUP)},
        {eInvItem.INV_BLACKBOOK,        new InvItem().Init(eInvItem.INV_BLACKBOOK,      eInvType.TYPE_POWERUP)},
        {eInvItem.INV_BLUEBOOK,         new InvItem().Init(eInvItem.INV_BLUEBOOK,       eInvType.TYPE_POWERUP)},
        {eInvItem.INV_NONE,             new InvItem().Init(eInvItem.INV_NONE,           eInvType.TYPE_POWERUP)},
    };

    private OnInventoryChanged OnChangedCallback = null;

    public void AddOnChangedCallback(OnInventoryChanged callback)
    {
        // Calling first hands the subscriber the current state; a callback added twice is invoked
        // twice per change.
        callback();
        OnChangedCallback += callback;
    }

    public void RemoveOnChangedCallback(OnInventoryChanged callback)
    {
        OnChangedCallback -= callback;
    }

    public void ClearItems()
    {
        // Resets every counter but fires the change callback only once.
        foreach(KeyValuePair<eInvItem, InvItem> item in m_items)
        {
            item.Value.Reset();
        }
        if (OnChangedCallback != null)
        {
            OnChangedCallback();
        }
    }

    public void ClearItem(eInvItem item)
    {
        InvItem invItem = m_items[item];
        invItem.Reset();
        if(OnChangedCallback != null)
        {
            OnChangedCallback();
        }
    }
	public void AddItem(eInvItem item)
    {
        AddItem(item, 1);
    }
	
    public void AddItem(eInvItem item, int count)
    {
        InvItem invItem = m_items[item];
        // Increments one at a time, then notifies once; a count of zero or less changes nothing
        // but still notifies.
        for(int i = 0; i < count; ++i)
        {
            invItem.Inc();
        }
        if(OnChangedCallback != null)
        {
            OnChangedCallback();
        }
	}
	
	public void RemoveItem(eInvItem item)
    {
        RemoveItem(item, 1);
	}

    /// <summary>
    /// Does not check the current count; removing more than is held stops the count at zero.
    /// </summary>
    public void RemoveItem(eInvItem item, int count)
    {
        InvItem invItem = m_items[item];
        for (int i = 0; i < count; ++i)
        {
            invItem.Dec();
        }
        if (OnChangedCallback != null)
        {
            OnChangedCallback();
        }
	}

    public string Log()
    {
        string fullLog = "Inventory Dump\n";
        foreach(InvItem invItem in m_items.Values)
        {
            fullLog += invItem + " : " + invItem.GetCount() + " : " + invItem.GetInvType() + "\n";
        }
        return fullLog;
    }

    public bool HasItem(eInvItem item)
	{
        InvItem invItem = m_items[item];
        return (invItem.GetCount() > 0);
	}

    public int GetCount(eInvType type)
    {
        int totalCount = 0;
        // Sums every item of the given type; the four books and INV_NONE are all TYPE_POWERUP, so
        // they are counted together.
        foreach (InvItem invItem in m_items.Values)
        {
            if( invItem.GetInvType() == type)
                totalCount += invItem.GetCount();
        }
        return totalCount;
    }

    public int GetCount(eInvItem item)
    {
        InvItem invItem = m_items[item];
        return invItem.GetCount();
    }

    public UnityEngine.Object GetItem(eInvItem item)
	{
        InvItem invItem = m_items[item];
        // Consumes one unit and notifies subscribers before creating the world object; returns
        // null without notifying when none is held.
        if (invItem.GetCount() > 0)
        {
            invItem.Dec();
            if (OnChangedCallback != null)
            {
                OnChangedCallback();
            }
            return invItem.CreateItem();
        }
        return null;
	}

    public void UseItem(eInvItem item, PlayerPawn player)
    {
        InvItem invItem = m_items[item];
        // Subscribers see the lowered count before player.UseItem runs; nothing happens when the
        // count is zero.
        if (invItem.GetCount() > 0)
        {
            invItem.Dec();
            if (OnChangedCallback != null)
            {
                OnChangedCallback();
            }
            player.UseItem(item);
        }
    }

    public int GetItemId(eInvItem item)
    {
        InvItem invItem = m_items[item];
        if (invItem != null)
        {
            return invItem.GetId();
        }
        return -1;
    }

    public string GetUIAsset(eInvItem item)
    {
        return WorldObject.UIAsset((WorldObject.eWorldObj)item);
    }
}
