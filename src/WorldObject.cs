/*
 * Maps every kind of spawnable game object to Resources paths and creates instances from them. A
 * static constructor fills one shared dictionary from enum value to AssetData before the class is
 * first used. Create loads the asset path, instantiates it, and stamps the new WorldObject
 * component with its type, which GetName and GetWorldObjectType read back later. UIAsset reads the
 * second path of the same entry without loading anything. InvItem.CreateItem also relies on the
 * enum's numeric values, casting its own item enum into this one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldObject : Damagable
{
    /// <summary>
    /// Values are implicit and count from 0 in declaration order, so inserting or reordering
    /// members renumbers everything after them and changes what InvItem.CreateItem maps to.
    /// OBJ_BOMB is 0, which is also the default of an unset field.
    /// </summary>
    public enum eWorldObj
    {
        OBJ_BOMB,
        OBJ_KEY,
        OBJ_REDBOOK,
        OBJ_GREENBOOK,
        OBJ_BLACKBOOK,
        OBJ_BLUEBOOK,

        OBJ_GUN_RAGIFIER,
        OBJ_GUN_ELECTRICBEAM,
        OBJ_GUN_ELECTRICSHOOTER,
        OBJ_GUN_FIREBLASTER,
        OBJ_GUN_FIREMEGAZOOKA,
        OBJ_GUN_MEATBALLSHOOTER,
        OBJ_GUN_MEGAZOOKA,
        OBJ_GUN_PLASMABEAM,
        OBJ_GUN_PLASMABLASTER,
        OBJ_GUN_WATERBEAM,
        OBJ_GUN_WATERBLASTER,
        OBJ_BLASTER,		  //The basic blaster used by all characters  (can be upgraded in energy)
        
        OBJ_PLACEHOLDER1_ENEMYBLASTER, // temp enemy ranged weapon before functionality exists for polymorphing enemies (can later be used for other retasking)
        OBJ_PLACEHOLDER2_ENEMYBLASTER,
        OBJ_PLACEHOLDER3_ENEMYBLASTER,
        OBJ_PLACEHOLDER4_ENEMYBLASTER,
        OBJ_PLACEHOLDER5_ENEMYBLASTER,
        
        OBJ_JUMBO,
        OBJ_NATE,
        OBJ_LILY,
        OBJ_BRAINLING,
        OBJ_FIRE_BRAINLING,
        OBJ_SEWER_BRAINLING,
        OBJ_ROBO_BRAINLING,
        OBJ_BRAINMANDO,
        OBJ_BARKING_CHEESE,
        OBJ_BRAINLING_BALL,
        OBJ_JARLESS_BRAINLING,
        OBJ_BOSS_POD,
        OBJ_FIRE_BRAINMANDO,
        OBJ_SEWER_BRAINMANDO,
        OBJ_ROBO_BRAINMANDO,
        OBJ_MEGALING,
        OBJ_BOSS_SANTA,
        OBJ_BRAIN_MINE,
        OBJ_CANNON,
        OBJ_ENEMYPLACEHOLDER5,
        
        OBJ_TREASURE_CHEST,

        OBJ_PICKUP_BOMB,
        OBJ_PICKUP_KEY,
        OBJ_PICKUP_HEALTH_SMALL,
        OBJ_PICKUP_HEALTH_LARGE,
        OBJ_PICKUP_HEALTH_CONTAINER,
        OBJ_PICKUP_ENERGY_SMALL,
        OBJ_PICKUP_ENERGY_LARGE,
        OBJ_PICKUP_ENERGY_CONTAINER,
        OBJ_PICKUP_TREASURE,
        OBJ_PICKUP_REDBOOK,
        OBJ_PICKUP_GREENBOOK,
        OBJ_PICKUP_BLACKBOOK,
        OBJ_PICKUP_BLUEBOOK,

        OBJ_PICKUP_RAGIFIER,
        OBJ_PICKUP_ELECTRICBEAM,
        OBJ_PICKUP_ELECTRICSHOOTER,
        OBJ_PICKUP_FIREBLASTER,
        OBJ_PICKUP_FIREMEGAZOOKA,
        OBJ_PICKUP_MEATBALLSHOOTER,
        OBJ_PICKUP_MEGAZOOKA,
        OBJ_PICKUP_PLASMABEAM,
        OBJ_PICKUP_PLASMABLASTER,
        OBJ_PICKUP_WATERBEAM,
        OBJ_PICKUP_WATERBLASTER,

        OBJ_OBSTACLE,

        /// <summary>
        /// No OBJ_ITEM_ member and not OBJ_NONE is added to the library, so Create and UIAsset
        /// throw KeyNotFoundException for them.
        /// </summary>
        OBJ_ITEM_HEALTH_SMALL,
        OBJ_ITEM_HEALTH_LARGE,
        OBJ_ITEM_HEALTH_CONTAINER,

        OBJ_ITEM_ENERGY_SMALL,
        OBJ_ITEM_ENERGY_LARGE,
        OBJ_ITEM_ENERGY_CONTAINER,

        OBJ_ITEM_TREASURE,

        OBJ_NONE,
    }

    /// <summary>
    /// Pairs a Resources path for the spawned prefab (asset) with a second path returned by UIAsset
    /// (uiAsset); both are given relative to a Resources folder, without extension.
    /// </summary>
    public struct AssetData
    {
        public string asset;
        public string uiAsset;

		public AssetData(string a, string uia)
        {
            asset = a;
            uiAsset = uia;
        }
    }

    /// <summary>
    /// Filled once by the static constructor and only read afterwards; any lookup by a type without
    /// an entry throws KeyNotFoundException.
    /// </summary>
    private static Dictionary<eWorldObj, AssetData> m_assetLib;

    // always called before any Awake or Start call
    static WorldObject()
    {
        // Dictionary.Add throws ArgumentException on a repeated key. An exception here makes every
        // later use of WorldObject fail with TypeInitializationException, so each enum value may
        // appear at most once.
        Dictionary<eWorldObj, AssetData> lib = new Dictionary<eWorldObj, AssetData>();
        lib.Add(eWorldObj.OBJ_BOMB, new AssetData("Prefabs/Weapons/Bomb", string.Empty));
        lib.Add(eWorldObj.OBJ_KEY, new AssetData(string.Empty, string.Empty));
        lib.Add(eWorldObj.OBJ_REDBOOK, new AssetData(string.Empty, "Prefabs/UI/RedBook"));
        lib.Add(eWorldObj.OBJ_GREENBOOK, new AssetData(string.Empty, "Prefabs/UI/GreenBook"));
        lib.Add(eWorldObj.OBJ_BLACKBOOK, new AssetData(string.Empty, "Prefabs/UI/BlackBook"));
        lib.Add(eWorldObj.OBJ_BLUEBOOK, new AssetData(string.Empty, "Prefabs/UI/BlueBook"));

        // Player characters are spawned through the same table as enemies and weapons, by calling
        // Create with OBJ_JUMBO, OBJ_NATE or OBJ_LILY.
        lib.Add(eWorldObj.OBJ_JUMBO, new AssetData("Prefabs/Characters/Players/Jumbo", string.Empty));
        lib.Add(eWorldObj.OBJ_NATE, new AssetData("Prefabs/Characters/Players/Nate", string.Empty));
        lib.Add(eWorldObj.OBJ_LILY, new AssetData("Prefabs/Characters/Players/Lily", string.Empty));

        //player weapons
        lib.Add(eWorldObj.OBJ_GUN_RAGIFIER,
		        new AssetData("Prefabs/Weapons/Ragifier", "Prefabs/UI/Ragifier"));
        // Each gun has both a prefab in its own folder and a UI prefab; the matching OBJ_PICKUP_
        // entry below points to a separate pickup prefab.
        lib.Add(eWorldObj.OBJ_GUN_ELECTRICBEAM,
		        new AssetData("Prefabs/Weapons/ElectricBeam/ElectricBeam", "Prefabs/UI/ElectricBeam"));
        lib.Add(eWorldObj.OBJ_GUN_ELECTRICSHOOTER,
		        new AssetData("Prefabs/Weapons/ElectricShooter/ElectricShooter", "Prefabs/UI/ElectricShooter"));
        lib.Add(eWorldObj.OBJ_GUN_FIREBLASTER,
		        new AssetData("Prefabs/Weapons/FireBlaster/FireBlaster", "Prefabs/UI/FireBlaster"));
        lib.Add(eWorldObj.OBJ_GUN_FIREMEGAZOOKA,
		        new AssetData("Prefabs/Weapons/FireMegazooka/FireMegazooka", "Prefabs/UI/FireMegazooka"));
        lib.Add(eWorldObj.OBJ_GUN_MEATBALLSHOOTER,
		        new AssetData("Prefabs/Weapons/MeatballShooter/MeatballShooter", "Prefabs/UI/MeatballShooter"));
        lib.Add(eWorldObj.OBJ_GUN_MEGAZOOKA,
		        new AssetData("Prefabs/Weapons/Megazooka/Megazooka", "Prefabs/UI/Megazooka"));
        lib.Add(eWorldObj.OBJ_GUN_PLASMABEAM,
		        new AssetData("Prefabs/Weapons/PlasmaBeam/PlasmaBeam", "Prefabs/UI/PlasmaBeam"));
        lib.Add(eWorldObj.OBJ_GUN_PLASMABLASTER,
		        new AssetData("Prefabs/Weapons/PlasmaBlaster/PlasmaBlaster", "Prefabs/UI/PlasmaBlaster"));
        lib.Add(eWorldObj.OBJ_GUN_WATERBEAM,
		        new AssetData("Prefabs/Weapons/WaterBeam/WaterBeam", "Prefabs/UI/WaterBeam"));
        lib.Add(eWorldObj.OBJ_GUN_WATERBLASTER,
		        new AssetData("Prefabs/Weapons/WaterBlaster/WaterBlaster", "Prefabs/UI/WaterBlaster"));
		        
        // The basic blaster and all five placeholder enemy blasters share this one prefab path.
        // Create therefore gives the same prefab for each, and only the worldObjType stamped
        // afterwards tells them apart.
        lib.Add(eWorldObj.OBJ_BLASTER, new AssetData("Prefabs/Weapons/Weapon", string.Empty));
        
        // temp enemy ranged weapon before functionality exists for polymorphing enemies
        lib.Add(eWorldObj.OBJ_PLACEHOLDER1_ENEMYBLASTER, new AssetData("Prefabs/Weapons/Weapon", string.Empty));
        lib.Add(eWorldObj.OBJ_PLACEHOLDER2_ENEMYBLASTER, new AssetData("Prefabs/Weapons/Weapon", string.Empty));
        lib.Add(eWorldObj.OBJ_PLACEHOLDER3_ENEMYBLASTER, new AssetData("Prefabs/Weapons/Weapon", string.Empty));
        lib.Add(eWorldObj.OBJ_PLACEHOLDER4_ENEMYBLASTER, new AssetData("Prefabs/Weapons/Weapon", string.Empty));
        lib.Add(eWorldObj.OBJ_PLACEHOLDER5_ENEMYBLASTER, new AssetData("Prefabs/Weapons/Weapon", string.Empty));

        //enemies
        lib.Add(eWorldObj.OBJ_BRAINLING, new AssetData("Prefabs/Characters/Enemies/Brainling", string.Empty));
        lib.Add(eWorldObj.OBJ_FIRE_BRAINLING, new AssetData("Prefabs/Characters/Enemies/FireBrainling", string.Empty));
        lib.Add(eWorldObj.OBJ_SEWER_BRAINLING, new AssetData("Prefabs/Characters/Enemies/SewerBrainling", string.Empty));
        lib.Add(eWorldObj.OBJ_ROBO_BRAINLING, new AssetData("Prefabs/Characters/Enemies/RoboBrainling", string.Empty));
        lib.Add(eWorldObj.OBJ_BRAINMANDO, new AssetData("Prefabs/Characters/Enemies/Brainmando", string.Empty));
        lib.Add(eWorldObj.OBJ_BARKING_CHEESE, new AssetData("Prefabs/Characters/Enemies/BarkingCheese", string.Empty));
        lib.Add(eWorldObj.OBJ_BRAINLING_BALL, new AssetData("Prefabs/Characters/Enemies/BrainlingBall", string.Empty));
        lib.Add(eWorldObj.OBJ_JARLESS_BRAINLING, new AssetData("Prefabs/Characters/Enemies/JarlessBrainling", string.Empty));
        lib.Add(eWorldObj.OBJ_BOSS_POD, new AssetData("Prefabs/Characters/Enemies/BossPod", string.Empty));
        lib.Add(eWorldObj.OBJ_FIRE_BRAINMANDO, new AssetData("Prefabs/Characters/Enemies/FireBrainmando", string.Empty));
        lib.Add(eWorldObj.OBJ_SEWER_BRAINMANDO, new AssetData("Prefabs/Characters/Enemies/SewerBrainmando", string.Empty));
        lib.Add(eWorldObj.OBJ_MEGALING, new AssetData("Prefabs/Characters/Enemies/Megaling", string.Empty));
        
        // The enum name and the prefab name differ here, so GetName reports OBJ_BOSS_SANTA for
        // this object.
        lib.Add(eWorldObj.OBJ_BOSS_SANTA, new AssetData("Prefabs/Characters/Enemies/SantaBrainlius", string.Empty));
        lib.Add(eWorldObj.OBJ_BRAIN_MINE, new AssetData("Prefabs/Characters/Enemies/BrainMine", string.Empty));
        lib.Add(eWorldObj.OBJ_CANNON, new AssetData("Prefabs/Characters/Enemies/Cannon", string.Empty));
        
        //props
        lib.Add(eWorldObj.OBJ_TREASURE_CHEST, new AssetData("Prefabs/Props/chest", string.Empty));

        //pickups
        lib.Add(eWorldObj.OBJ_PICKUP_BOMB, new AssetData("Prefabs/Pickups/BombPickup", string.Empty));
        lib.Add(eWorldObj.OBJ_PICKUP_KEY, new AssetData("Prefabs/Pickups/KeyPickup", string.Empty));
        lib.Add(eWorldObj.OBJ_PICKUP_HEALTH_SMALL, new AssetData("Prefabs/Pickups/HealthSmPickup", string.Empty));
        lib.Add(eWorldObj.OBJ_PICKUP_HEALTH_LARGE, new AssetData("Prefabs/Pickups/HealthLgPickup", string.Empty));
        lib.Add(eWorldObj.OBJ_PICKUP_HEALTH_CONTAINER, new AssetData("Prefabs/Pickups/HealthContainerPickup", string.Empty));
        lib.Add(eWorldObj.OBJ_PICKUP_ENERGY_SMALL, new AssetData("Prefabs/Pickups/EnergySmPickup", string.Empty));
        lib.Add(eWorldObj.OBJ_PICKUP_ENERGY_LARGE, new AssetData("Prefabs/Pickups/EnergyLgPickup", string.Empty));
        lib.Add(eWorldObj.OBJ_PICKUP_ENERGY_CONTAINER, new AssetData("Prefabs/Pickups/EnergyContainerPickup", string.Empty));
        lib.Add(eWorldObj.OBJ_PICKUP_TREASURE, new AssetData("Prefabs/Pickups/TreasurePickup", string.Empty));
        // Pickups are separate prefabs from what they grant: OBJ_PICKUP_REDBOOK loads
        // RedBookPickup, while OBJ_REDBOOK only has the UI path RedBook.
        lib.Add(eWorldObj.OBJ_PICKUP_REDBOOK, new AssetData("Prefabs/Pickups/RedBookPickup", string.Empty));
        lib.Add(eWorldObj.OBJ_PICKUP_GREENBOOK, new AssetData("Prefabs/Pickups/GreenBookPickup", string.Empty));
        lib.Add(eWorldObj.OBJ_PICKUP_BLACKBOOK, new AssetData("Prefabs/Pickups/BlackBookPickup", string.Empty));
        lib.Add(eWorldObj.OBJ_PICKUP_BLUEBOOK, new AssetData("Prefabs/Pickups/BlueBookPickup", string.Empty));
        
        lib.Add(eWorldObj.OBJ_PICKUP_RAGIFIER, new AssetData("Prefabs/Pickups/RagifierPickup", string.Empty));        	
        lib.Add(eWorldObj.OBJ_PICKUP_ELECTRICBEAM, new AssetData("Prefabs/Pickups/ElectricBeamPickup", string.Empty));
        lib.Add(eWorldObj.OBJ_PICKUP_ELECTRICSHOOTER, new AssetData("Prefabs/Pickups/ElectricShooterPickup", string.Empty));
        lib.Add(eWorldObj.OBJ_PICKUP_FIREBLASTER, new AssetData("Prefabs/Pickups/FireBlasterPickup", string.Empty));
        lib.Add(eWorldObj.OBJ_PICKUP_FIREMEGAZOOKA, new AssetData("Prefabs/Pickups/FireMegazookaPickup", string.Empty));
        lib.Add(eWorldObj.OBJ_PICKUP_MEATBALLSHOOTER, new AssetData("Prefabs/Pickups/MeatballShooterPickup", string.Empty));
        lib.Add(eWorldObj.OBJ_PICKUP_MEGAZOOKA, new AssetData("Prefabs/Pickups/MegazookaPickup", string.Empty));
        lib.Add(eWorldObj.OBJ_PICKUP_PLASMABEAM, new AssetData("Prefabs/Pickups/PlasmaBeamPickup", string.Empty));
        lib.Add(eWorldObj.OBJ_PICKUP_PLASMABLASTER, new AssetData("Prefabs/Pickups/PlasmaBlasterPickup", string.Empty));
        lib.Add(eWorldObj.OBJ_PICKUP_WATERBEAM, new AssetData("Prefabs/Pickups/WaterBeamPickup", string.Empty));
        lib.Add(eWorldObj.OBJ_PICKUP_WATERBLASTER, new AssetData("Prefabs/Pickups/WaterBlasterPickup", string.Empty));
        
        
        lib.Add(eWorldObj.OBJ_OBSTACLE, new AssetData("Prefabs/Environments/Obstacle", string.Empty));


        m_assetLib = lib;
    }

    /// <summary>
    /// Set in this class only by Create, right after instantiation. Objects placed in a scene or
    /// instantiated directly keep the default value 0, OBJ_BOMB.
    /// </summary>
    protected eWorldObj worldObjType;

    public static UnityEngine.Object Create(eWorldObj type)
    {
        // For a type with no entry, indexing throws KeyNotFoundException before anything loads.
        // Resources.Load with typeof(GameObject) returns null when nothing of that type is at the
        // path, which leads to the warning at the end.
        GameObject template = (GameObject)Resources.Load(m_assetLib[type].asset, typeof(GameObject));

        if (template != null)
        {
            // When the prefab is active, Instantiate runs Awake on the copy's scripts before
            // worldObjType is set below, so only Start and later see the real type.
            GameObject instance = (GameObject)GameObject.Instantiate(template);

            // The component found may be a subclass of WorldObject, since GetComponent matches
            // derived types.
            WorldObject worldObj = instance.GetComponent<WorldObject>();

            if (worldObj == null)
            {
                Debug.LogWarning("Asset missing a world object script: " + type + " = " +  m_assetLib[type]);
                return null;
            }

            worldObj.worldObjType = type;

            // Returns the component rather than the GameObject, typed as UnityEngine.Object, so
            // callers cast it to WorldObject or reach the object through its gameObject.
            return worldObj;
        }

        // Reached when the path yields no GameObject; the caller gets null and must handle it, as
        // in the missing-component case above.
        Debug.LogWarning("Asset missing from world object: " + type + " = " +  m_assetLib[type]);
        
        return null;
    }

    public string GetName()
    {
        // Returns the enum member's name, for example OBJ_CANNON for a cannon made by Create, or
        // OBJ_BOMB for an object whose type was never set.
        return Enum.GetName(typeof(eWorldObj), worldObjType);
    }
    
    public eWorldObj GetWorldObjectType ()
    {
        // Raw enum value, for comparisons; like GetName, it reads OBJ_BOMB for objects not made by
        // Create.
        return worldObjType;
    }

    public static string UIAsset(eWorldObj type)
    {
        // Reads the table without loading anything. It throws KeyNotFoundException for types with
        // no entry, and returns string.Empty for entries added without a UI path, such as the
        // enemies.
        return m_assetLib[type].uiAsset;
    }
}
