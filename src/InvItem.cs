/*
 * Tracks an inventory entry's item, category and stack count, and spawns it as a world object.
 */
using System;
using UnityEngine;

public class InvItem
{
	protected int count;
	protected Inventory.eInvItem item;
	protected Inventory.eInvType type;
	protected int id;
	public Type cast;
	
	private static int idCounter = 0;
	
	public InvItem Init(Inventory.eInvItem i, Inventory.eInvType t)
	{
		item = i;
		type = t;
		return this;
	}
	
	public Inventory.eInvItem Item()
	{
		return item;
	}
	
	public Inventory.eInvType GetInvType()
	{
		return type;
	}
	
	public int GetCount()
	{
		return count;
	}
	
	public int GetId()
	{
		return id;
	}
	
	public void Reset()
	{
		count = 0;
	}
	
	public int Inc()
	{
		// A shared static counter hands out ids from 1 on the first Inc only, so an id of 0 means
		// the item was never incremented; Reset keeps the id.
		if (id == 0) {id = idCounter += 1;}
		count += 1;
		return count;
	}
	
	public int Dec()
	{
		if (count > 0)
			count -= 1;
		return count;
	}
	
	public UnityEngine.Object CreateItem()
	{
		// Casts by numeric value, so both enums must line up member for member.
		WorldObject.eWorldObj worldObj = (WorldObject.eWorldObj)item;
		
		return WorldObject.Create(worldObj);
	}
}
