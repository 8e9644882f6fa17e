// The start. It plays Unity's part: builds the game's scene in code, with blank placeholder sprites,
// runs the frame loop at 60 frames a second of game time, and prints the performance overlay.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

public class Scene
{
    /// <summary>
    /// Roots of the scene, kept as fields so a host can reach each part after Build returns, as
    /// Main does with the overlay.
    /// </summary>
    public GameObject atlases, ground, world, player, cursor, tooltip, information, hotbar, creature, camera, overlay;

    static void Main(string[] args)
    {
        // The first argument is read with the invariant culture, so "2.5" parses the same in every
        // locale. Without an argument the run lasts 10 seconds of game time.
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10;
        Scene scene = Build();
        // Each frame hands exactly 1/60 s to Application.Frame whatever the real time, so game
        // time does not depend on the machine's speed. The count is the first whole number not
        // below seconds × 60: 10 gives 600 frames, and 2.51 gives 151 (0 to 150, since 150 <
        // 150.6).
        for (int frame = 0; frame < seconds * 60; frame++) Application.Frame(1 / 60f);
        // Runs once the loop is over and prints whatever FpsCounter last wrote into its text.
        Console.WriteLine(scene.overlay.GetComponent<FpsCounter>().fpsText.text);
    }

    /// <summary>A new scene. A seed makes the world and the creature's choices repeat.</summary>
    public static Scene Build(int? seed = null)
    {
        // Emptying the scene first drops every object, behaviour, collider and body from an
        // earlier Build and resets the clock and held keys, so Build can run more than once in one
        // process.
        Application.NewScene();
        // The seed is set before any object exists, so every later draw from UnityEngine.Random
        // follows from it. With no seed the draws differ from run to run.
        if (seed != null) UnityEngine.Random.InitState(seed.Value);
        // Only a setting here: Main still passes each frame's 1/60 s itself.
        Application.targetFrameRate = 60;
        Scene scene = new Scene();

        // Atlases
        Item dirt = Item("dirt"), stone = Item("stone"), stick = Item("stick");
        scene.atlases = new GameObject("Atlases");
        // Air is written out by hand and not through the Block helper, so its sprite, durability
        // and colour keep their defaults and it drops nothing.
        scene.atlases.AddComponent<BlockAtlas>().blocks = new[]
        {
            new Block { id = "air", collision = false, replaceable = true, itemsDropped = new Reward[0] },
            Block("grass", 0.6f, new Color(0.3f, 0.7f, 0.2f, 1), dirt),
            Block("dirt", 0.5f, new Color(0.5f, 0.3f, 0.1f, 1), dirt),
            Block("stone", 1.5f, new Color(0.5f, 0.5f, 0.5f, 1), stone),
            Block("bedrock", 100, new Color(0.1f, 0.1f, 0.1f, 1)),
            Block("bush", 0.2f, new Color(0.2f, 0.5f, 0.1f, 1), stick),
        };
        // These lookups go through BlockAtlas by id, so they must come after the blocks array is
        // assigned.
        BlockAtlas.GetBlock("grass").outlineSprite = Sprite("grass outline");
        // The Block helper never sets collision or replaceable, so the bush gets them here: no
        // collision, and replaceable like air.
        BlockAtlas.GetBlock("bush").collision = false;
        BlockAtlas.GetBlock("bush").replaceable = true;
        ItemAtlas itemAtlas = scene.atlases.AddComponent<ItemAtlas>();
        itemAtlas.noneSprite = Sprite("none");
        itemAtlas.selectedSprite = Sprite("selected");
        // These are the same Item instances used as block drops above, so a drop and its atlas
        // entry are one object.
        itemAtlas.items = new[] { dirt, stone, stick };
        scene.atlases.AddComponent<BiomeAtlas>().biomes = new[]
        {
            new Biome
            {
                middleHeight = 3, bottomHeight = 2,
                top = Proposition("grass"), middle = Proposition("dirt"), below = Proposition("stone"), bottom = Proposition("bedrock"),
                props = new[] { new Prop { block = Proposition("bush"), value = 0.4f } }
            }
        };

        // World
        scene.ground = new GameObject("Ground") { layer = LayerMask.NameToLayer("Ground") };
        // The Tilemap is left empty here. WorldManager receives it below as its collision tilemap.
        scene.ground.AddComponent<Tilemap>();
        scene.ground.AddComponent<TilemapCollider2D>();

        // The tile is a prefab. isAsset keeps it and its children out of the scene, so its own
        // behaviours get no Awake, Start or Update. Copies made by Instantiate do not carry
        // isAsset over, so they do join the scene.
        GameObject tile = new GameObject("tile") { isAsset = true, layer = LayerMask.NameToLayer("Block") };
        BlockObject blockObject = tile.AddComponent<BlockObject>();
        tile.AddComponent<BoxCollider2D>().isTrigger = true;
        blockObject.spriteRenderer = tile.AddComponent<SpriteRenderer>();
        blockObject.particleSystem = tile.AddComponent<ParticleSystem>();
        // Instantiate redirects references that point into the original to the copies, so a
        // clone's spriteRendererOutline points at that clone's own outline child.
        blockObject.spriteRendererOutline = Child(tile, "outline").AddComponent<SpriteRenderer>();

        scene.information = new GameObject("Information");
        scene.world = new GameObject("World");
        WorldGeneration generation = scene.world.AddComponent<WorldGeneration>();
        generation.worldSize = 100;
        generation.worldHeight = 100;
        generation.blocksScale = 20;
        generation.propsScale = 4;
        generation.worldHeightMultiplier = 10;
        generation.chunkSize = 10;
        generation.tile = tile;
        generation.information = scene.information;
        // The progress text and slider are children of Information, which WorldGeneration also
        // receives as a whole.
        generation.informationText = Child(scene.information, "Text").AddComponent<TMP_Text>();
        generation.informationSlider = Child(scene.information, "Slider").AddComponent<Image>();

        // Player
        scene.player = Body("Player", new Vector2(50.5f, 76), new Vector2(0.75f, 1.75f));
        PlayerController controller = scene.player.AddComponent<PlayerController>();
        controller.speed = 6;
        controller.speedLerping = 0.1f;
        controller.jumpForce = 8;
        controller.groundCheckSize = new Vector2(0.5f, 0.1f);
        // The mask names the same Ground layer given to the Ground object above.
        controller.groundLayer = LayerMask.GetMask("Ground");
        // -0.875 is half of the player's 1.75 collider height, so the check sits on the collider's
        // bottom edge.
        controller.groundCheckPoint = Child(scene.player, "GroundCheck", new Vector2(0, -0.875f)).transform;
        GameObject graphics = Child(scene.player, "Graphics");
        graphics.AddComponent<SpriteRenderer>().sprite = Sprite("player");
        graphics.AddComponent<Animator>();

        scene.cursor = new GameObject("Cursor");
        scene.tooltip = new GameObject("Tooltip");
        PlayerInteraction interaction = scene.player.AddComponent<PlayerInteraction>();
        interaction.cursorLerping = 15;
        interaction.cursors = new[] { Sprite("cursor 1"), Sprite("cursor 2"), Sprite("cursor 3") };
        interaction.cursor = scene.cursor.AddComponent<SpriteRenderer>();
        interaction.cursor.sprite = interaction.cursors[0];
        interaction.tooltip = scene.tooltip;
        interaction.spriteImage = Child(scene.tooltip, "Sprite").AddComponent<Image>();
        interaction.nameText = Child(scene.tooltip, "Name").AddComponent<TMP_Text>();
        interaction.durabilitySlider = Child(scene.tooltip, "Durability").AddComponent<Image>();

        scene.hotbar = new GameObject("Hotbar");
        // Nine slots, Slot 0 to Slot 8, each a child of Hotbar with a border, an item image and a
        // quantity text as its own children. The inventory holds them in that order.
        scene.player.AddComponent<PlayerInventory>().slots = Enumerable.Range(0, 9).Select(i =>
        {
            Slot slot = Child(scene.hotbar, $"Slot {i}").AddComponent<Slot>();
            slot.actualId = "nothing";
            slot.borderImage = Child(slot.gameObject, "Border").AddComponent<Image>();
            slot.itemImage = Child(slot.gameObject, "Item").AddComponent<Image>();
            slot.quantityText = Child(slot.gameObject, "Quantity").AddComponent<TMP_Text>();
            return slot;
        }).ToArray();

        WorldManager worldManager = scene.world.AddComponent<WorldManager>();
        worldManager.collisionTilemap = scene.ground.GetComponent<Tilemap>();
        worldManager.collisionTile = new TileBase { name = "collision" };
        worldManager.player = scene.player.transform;

        // Creature
        scene.creature = Body("Creature", new Vector2(60.5f, 76), new Vector2(0.75f, 0.75f));
        scene.creature.AddComponent<SpriteRenderer>().sprite = Sprite("creature");
        scene.creature.AddComponent<Animator>();
        AIController ai = scene.creature.AddComponent<AIController>();
        ai.speed = 3;
        ai.speedLerping = 0.1f;
        ai.jumpForce = 7;
        ai.groundCheckSize = new Vector2(0.5f, 0.1f);
        ai.wallCheckSize = new Vector2(0.2f, 0.5f);
        ai.groundLayer = LayerMask.GetMask("Ground");
        ai.searchRadius = 12;
        ai.actionCooldown = 2;
        // -0.375 is half of the creature's 0.75 height, which puts the check on its bottom edge.
        ai.groundCheckPoint = Child(scene.creature, "GroundCheck", new Vector2(0, -0.375f)).transform;
        // The collider's right edge is at 0.375, so the wall check sits 0.125 beyond it.
        ai.wallCheckPoint = Child(scene.creature, "WallCheck", new Vector2(0.5f, 0)).transform;

        // Camera and overlay
        scene.camera = new GameObject("Main Camera");
        scene.camera.AddComponent<Camera>().orthographicSize = 10;
        CameraController follow = scene.camera.AddComponent<CameraController>();
        follow.target = scene.player.transform;
        follow.offset = new Vector2(0, 2);
        // Sent by hand once target and offset are set, so CameraController's OnValidate sees them.
        // SendMessage calls the method on each camera component that has one.
        scene.camera.SendMessage("OnValidate");

        scene.overlay = new GameObject("Overlay");
        FpsCounter counter = scene.overlay.AddComponent<FpsCounter>();
        counter.updateTime = 1;
        // The text sits on the overlay object itself, where Main reads it at the end.
        counter.fpsText = scene.overlay.AddComponent<TMP_Text>();
        return scene;
    }

    /// <summary>
    /// Each call makes a new Sprite, so two calls with the same name give two different objects.
    /// </summary>
    static Sprite Sprite(string name) => new Sprite { name = name };

    static Item Item(string id)
    {
        // The name is set after construction so that it matches the id.
        Item item = new Item { id = id, sprite = Sprite(id) };
        item.name = id;
        return item;
    }

    /// <summary>
    /// Each item given drops one unit. With none, as for bedrock, params gives an empty array and
    /// the block drops nothing.
    /// </summary>
    static Block Block(string id, float durability, Color color, params Item[] drops) => new Block
    {
        id = id, durability = durability, color = color, sprite = Sprite(id),
        itemsDropped = drops.Select(item => new Reward { item = item, quantity = 1 }).ToArray()
    };

    static BlockProposition Proposition(string id) => new BlockProposition { id = id };

    /// <summary>
    /// SetParent keeps the world position, and the next line then replaces it, so localPosition
    /// always ends up relative to the parent: (0, -0.875) under the player at (50.5, 76) is world
    /// position (50.5, 75.125).
    /// </summary>
    static GameObject Child(GameObject parent, string name, Vector2 localPosition = default)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        child.transform.localPosition = localPosition;
        return child;
    }

    static GameObject Body(string layer, Vector2 position, Vector2 size)
    {
        // The name also picks the layer: Player for the player, and Entity for any other name,
        // such as the creature.
        GameObject body = new GameObject(layer) { layer = LayerMask.NameToLayer(layer == "Player" ? "Player" : "Entity") };
        body.transform.position = position;
        // Only the collider size is set, so the body keeps the Rigidbody2D defaults.
        body.AddComponent<Rigidbody2D>();
        body.AddComponent<BoxCollider2D>().size = size;
        return body;
    }
}
