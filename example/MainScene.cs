/*
 * Builds scene 1 in code: manager objects with their inspector values, the player, a walled street
 * with cars, lights and clouds, and the prefabs the managers instantiate. Obj, Prefab and Dress
 * give objects a tag, a placeholder sprite and a local position, while Solid and Trigger add box
 * colliders. Cut-scene and ending prefabs are derived from GameData.instance, so Build depends on
 * that instance already being loaded.
 */
using System.Linq;
using UnityEngine;

// Scene 1 as placed in the editor: the managers, the player, the street, and the prefabs the managers pool.
public static class MainScene
{
    public const string DeathEnding = "ENDING_DEATH", LastDayEnding = "ENDING_LAST_DAY";

    public static void Build()
    {
        var data = GameData.instance;
        Builder.Obj("NpcManager").AddComponent<NpcManager>().npcPrefab = NpcPrefab();
        var upgrade = Builder.Obj("SavePointUpgradeManager").AddComponent<SavePointUpgradeManager>();
        upgrade.npcSound = "sfx_upgrade_npc";
        // The save point gets a 0.8 x 0.5 solid box and a 0.9 trigger square; the upgrade NPC
        // below gets a 1 x 1 box and a 2.5 trigger square.
        upgrade.savePoint = Solid(Obj("savePoint", "SavePoint", "save_point_1"), 0.8f, 0.5f, 0.9f).AddComponent<SavePoint>();
        upgrade.savePointUpgradeNpc = Solid(Obj("savePointUpgradeNpc", "SavePointUpgradeNpc", "upgrade_npc"), 1, 1, 2.5f);
        Builder.Obj("NpcLikeItemADManager").AddComponent<NpcLikeItemADManager>();
        Builder.Obj("BackButtonManager").AddComponent<BackButtonManager>();
        // One prefab per cut scene in the data, in dictionary value order.
        Builder.Obj("CutSceneManager").AddComponent<CutSceneManager>().cutScenePrefabs = data.CutSceneDic.Values.Select(CutScenePrefab).ToArray();
        var ending = Builder.Obj("EndingManager").AddComponent<EndingManager>();
        // One prefab per distinct objectFileName, so endings naming the same file share a single
        // prefab.
        ending.endingPrefabs = data.EndingDic.Values.Select(e => e.objectFileName).Distinct().Select(n => Prefab(n, "Ending", "ending")).ToArray();
        ending.deathEndingId = DeathEnding;
        ending.lastDayEndingId = LastDayEnding;
        Builder.Obj("GPGSManager").AddComponent<GPGSManager>();

        var world = Builder.Obj("WorldManager").AddComponent<WorldManager>();
        world.backgroundFileName = "bgm_day";
        world.rainBackgroundFileName = "bgm_rain";
        world.nightSoundFileName = "bgm_night";
        world.player = PlayerObject();
        world.itemPrefab = ItemPrefab();
        world.specialItemPrefab = SpecialItemPrefab();
        world.itemSupplierPrefab = SupplierPrefab();
        world.gridTileMap = Builder.Obj("gridTileMap");
        // Four walls frame a 32 x 12 area: top and bottom bars at y ±5.5 and side bars at x ±15.5,
        // all parented under gridTileMap.
        foreach (var (x, y, w, h) in new[] { (0f, 5.5f, 32f, 1f), (0f, -5.5f, 32f, 1f), (-15.5f, 0f, 1f, 12f), (15.5f, 0f, 1f, 12f) })
            Solid(Obj("wall", "WallTile", "wall", world.gridTileMap, x, y), w, h);
        // With solid false the tree's only box is a trigger, and trigger 0 adds no second box.
        Solid(Obj("tree", "AlphaObject", "tree", null, 2, -2), 1, 1, 0, false);
        world.lightObjects = new[] { Obj("light", "Light", "light", null, -3, 2), Obj("light", "Light", "light", null, 3, 2) };
        foreach (var l in world.lightObjects) l.SetActive(false);
        // A second camera tagged MainCamera, placed at z -10 with the same orthographic size as
        // the game camera prefab.
        world.BackgroundCamera = Obj("BackgroundCamera", "MainCamera");
        world.BackgroundCamera.transform.position = new Vector3(0, 0, -10);
        world.BackgroundCamera.AddComponent<Camera>().orthographicSize = 5.4f;
        // Each car gets its own collider children and its looping drive animation.
        world.cars = new[] { CarObject(-12, -4), CarObject(13.5f, 0.5f) };
        var clouds = Obj("clouds", null, null, null, 0, 3).AddComponent<Scroller>();
        clouds.scrollSpeed = 0.5f;
        clouds.tileSizeZ = 1f;
        var touch = Builder.Obj("TouchEffectUI").AddComponent<TouchEffectUI>();
        touch.touchEffect = Builder.Obj("touchEffect", touch.transform);
        // The single "Play" state has no "idle" in its name, so Builder.Controller makes it
        // non-looping.
        touch.touchEffect.AddComponent<Animator>().runtimeAnimatorController = Builder.Controller("touch_effect", "Play");
    }

    // An object with a tag and a placeholder sprite, under parent at (x, y); Prefab: the same kept out of the scenes.
    static GameObject Obj(string name, string tag, string sprite = null, GameObject parent = null, float x = 0, float y = 0)
        => Dress(Builder.Obj(name, parent?.transform), tag, sprite, x, y);
    /// <summary>
    /// Unlike Obj, the prefab has no parent and always sits at the origin.
    /// </summary>
    static GameObject Prefab(string name, string tag, string sprite) => Dress(Host.NewPrefab(name), tag, sprite, 0, 0);

    static GameObject Dress(GameObject go, string tag, string sprite, float x, float y)
    {
        if (tag != null) go.tag = tag;
        if (sprite != null) go.AddComponent<SpriteRenderer>().sprite = Art.Sprite(sprite);
        // Uses localPosition, so x and y are relative to the parent when one is given.
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    // A solid box (w x h) and, when trigger > 0, a square trigger box of that size on the same object.
    static GameObject Solid(GameObject go, float w, float h, float trigger = 0, bool solid = true)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        // With solid false, this first box is also a trigger.
        box.isTrigger = !solid;
        if (trigger > 0) Trigger(go, trigger);
        return go;
    }

    static BoxCollider2D Trigger(GameObject go, float size)
    {
        var t = go.AddComponent<BoxCollider2D>();
        t.size = new Vector2(size, size);
        t.isTrigger = true;
        return t;
    }

    // The icon the player's approach fades in above NPCs and suppliers.
    static GameObject Icon(GameObject parent)
    {
        var o = Obj("interactionIcon", "InteractionIcon", null, parent);
        o.AddComponent<CircleCollider2D>().isTrigger = true;
        o.GetComponent<CircleCollider2D>().radius = 1.5f;
        // The icon child sits 1.5 above the interaction object and carries the icon sprite.
        o.AddComponent<InteractionIcon>().icon = Obj("icon", null, "icon", o, 0, 1.5f);
        return o;
    }

    static Player PlayerObject()
    {
        var go = Obj("Player", "Player", "player");
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<Animator>().runtimeAnimatorController = Art.Controller("player");
        var player = go.AddComponent<Player>();
        player.capsuleCollider2D = go.AddComponent<CapsuleCollider2D>();
        player.carCollisionSoundFileName = "sfx_car_hit";
        // The tooltip sits 1.8 above the player with a 0.5 box and starts hidden, as does the
        // target marker.
        var tip = Solid(Obj("itemToolTip", "PlayerItem", null, go, 0, 1.8f), 0.5f, 0.5f);
        player.itemToolTip = tip.AddComponent<ItemToolTip>();
        player.itemToolTip.spriteRenderer = tip.AddComponent<SpriteRenderer>();
        tip.SetActive(false);
        player.targetObject = Obj("targetObject", null, "target", go);
        player.targetObject.SetActive(false);
        go.SetActive(false);
        return player;
    }

    static GameObject NpcPrefab()
    {
        var p = Prefab("Npc", "Npc", "npc");
        // No controller is set here, unlike the player and the cars.
        p.AddComponent<Animator>();
        p.AddComponent<CapsuleCollider2D>().size = new Vector2(1, 2);
        p.AddComponent<PixelSnap>();
        var npc = p.AddComponent<Npc>();
        npc.punchSoundFileName = "sfx_punch";
        npc.toolTip = Obj("toolTip", null, "tooltip", p, 0, 1.3f);
        npc.interactionIcon = Icon(p);
        // Adds a 3 x 3 trigger square besides the 1 x 2 capsule.
        Trigger(p, 3);
        return p;
    }

    static GameObject ItemPrefab()
    {
        var p = Solid(Prefab("Item", "Item", "item"), 1, 1);
        var item = p.AddComponent<Item>();
        // Read before Trigger adds the second box, so at this point the object holds only the
        // solid 1 x 1 box.
        item.boxCollider2D = p.GetComponent<BoxCollider2D>();
        item.triggerBoxCollider2D = Trigger(p, 3);
        item.soundFileName = "sfx_pickup";
        return p;
    }

    static GameObject SpecialItemPrefab()
    {
        var p = Solid(Prefab("SpecialItem", "SpecialItem", "special_item"), 1, 1);
        p.AddComponent<Animator>();
        var item = p.AddComponent<SpecialItem>();
        // As in ItemPrefab, the solid box is taken before the 3 x 3 trigger is added.
        item.boxCollider2D = p.GetComponent<BoxCollider2D>();
        item.triggerBoxCollider2D = Trigger(p, 3);
        item.soundFileName = "sfx_pickup";
        return p;
    }

    static GameObject SupplierPrefab()
    {
        var p = Prefab("ItemSupplier", "ItemSupplier", "supplier");
        p.AddComponent<Animator>();
        // The supplier gets a circle collider of default size plus the 3 x 3 trigger square.
        p.AddComponent<CircleCollider2D>();
        Trigger(p, 3);
        var supplier = p.AddComponent<ItemSupplier>();
        supplier.itemSupplierSoundFileName = "sfx_supplier";
        supplier.interactionIcon = Icon(p);
        return p;
    }

    // A car on the street; its animation turns it around by the Update* events, each turn enabling one collider.
    static Car CarObject(float x, float y)
    {
        var go = Obj("car", null, "car_left_bottom", null, x, y);
        go.AddComponent<Rigidbody2D>();
        // The car controller's eight-second loop fires UpdateLeftBottom, UpdateRightBottom,
        // UpdateRightTop and UpdateLeftTop at 0, 2, 4 and 6 seconds.
        go.AddComponent<Animator>().runtimeAnimatorController = Art.Controller("car");
        var car = go.AddComponent<Car>();
        car.carSoundFileName = "sfx_car";
        car.leftBottomSprite = Art.Sprite("car_left_bottom");
        car.rightTopSprite = Art.Sprite("car_right_top");
        // Each side is a child tagged Car with a 2 x 1 trigger box. Only leftBottomCollider starts
        // active, matching the car_left_bottom starting sprite.
        GameObject Side(string name, bool on)
        {
            var c = Solid(Obj(name, "Car", null, go), 2, 1, 0, false);
            c.SetActive(on);
            return c;
        }
        car.leftBottomCollider = Side("leftBottomCollider", true);
        car.leftTopCollider = Side("leftTopCollider", false);
        car.rightBottomCollider = Side("rightBottomCollider", false);
        car.rightTopCollider = Side("rightTopCollider", false);
        return car;
    }

    // A cut scene named as its objectFileName: one animation step per line that advances the "index" parameter.
    static GameObject CutScenePrefab(CutSceneItem item)
    {
        var p = Prefab(item.objectFileName, "CutScene", "cutscene");
        // Only dialogue lines flagged isAnimationIndexInc count: five ids with three flagged give
        // steps = 3 and states step0 to step3. An id missing from CutSceneDialogueDic throws.
        int steps = item.cutSceneDialogueIdList.Count(id => GameData.instance.CutSceneDialogueDic[id].isAnimationIndexInc);
        p.AddComponent<Animator>().runtimeAnimatorController = Art.CutScene(item.objectFileName, steps, "bgm_cutscene");
        var cut = p.AddComponent<CutScene>();
        // One bgm and one sfx AudioSource, each on its own child object.
        cut.bgmSources = new[] { Obj("bgm", null, null, p).AddComponent<AudioSource>() };
        cut.sfxSources = new[] { Obj("sfx", null, null, p).AddComponent<AudioSource>() };
        return p;
    }
}
