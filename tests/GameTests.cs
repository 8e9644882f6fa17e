/*
 * Plays the example game through the Play helpers and checks what a player would see: terrain
 * generation, walking and jumping, the camera, the block cursor, breaking and placing blocks, the
 * hotbar, the creature's walks, inspector validation and the performance overlay. Each test calls
 * Start, which builds the scene from seed 1 and, unless flat is false, flattens the spawn area to
 * stone below y 70. Time passes only in whole frames of 1/60 s through Run, Hold and
 * Application.Frame. Keys are pressed through Input, and Mouse turns a world point into screen
 * pixels, so the figures asserted below follow from counts of frames.
 */
using System.Linq;
using Pathfinding;
using TMPro;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;
using static Play;

public class GameTests
{
    /// <summary>
    /// Shorthand for the block in a world cell; the block ids and collision flags asserted in these
    /// tests are read through it.
    /// </summary>
    static Block At(int x, int y) => WorldManager.GetBlock(x, y);

    [Fact]
    public void WorldIsGeneratedAndThePlayerAndTheCreatureLandOnIt()
    {
        Scene scene = Start(flat: false);
        Tilemap tiles = scene.ground.GetComponent<Tilemap>();
        for (int x = 0; x < 100; x++)
        {
            // The surface is the highest solid cell in the column. Last throws when no cell in the
            // column is solid, so this line also fails the test for a column without ground.
            int surface = Enumerable.Range(0, 100).Last(y => At(x, y).collision);
            Assert.Equal("grass", At(x, surface).id);
            Assert.Contains(At(x, surface + 1).id, new[] { "bush", "air" });
            // The range covers y from surface + 2 to 99: with a surface at 70 it starts at 72 and
            // takes 28 cells.
            Assert.All(Enumerable.Range(surface + 2, 98 - surface), y => Assert.Equal("air", At(x, y).id));
            for (int y = 0; y < 100; y++)
            {
                // Solid cells and tiles must match one for one, and the pathfinding grid must mark
                // exactly the non-solid cells walkable.
                Assert.Equal(At(x, y).collision, tiles.HasTile(new Vector3Int(x, y, 0)));
                Assert.Equal(!At(x, y).collision, Astar.nodes[x, y].walkable);
            }
        }
        Assert.False(scene.information.activeSelf);
        foreach (GameObject body in new[] { scene.player, scene.creature })
        {
            Assert.Equal(0, body.GetComponent<Rigidbody2D>().velocity.y);
            // A landed body rests with no vertical speed, and the cell just below the one holding
            // its position is solid.
            Assert.True(At(Mathf.FloorToInt(body.transform.position.x), Mathf.FloorToInt(body.transform.position.y) - 1).collision);
        }

        // Hills higher than the world are cut at its top.
        scene = Scene.Build(1);
        // The height is set after Build but before any frame runs, so generation uses 66 rows.
        scene.world.GetComponent<WorldGeneration>().worldHeight = 66;
        Run(0.5f);
        Assert.Equal(66, Astar.nodes.GetLength(1));
        // The information object stays inactive here too, although the terrain was cut at the top.
        Assert.False(scene.information.activeSelf);
    }

    [Fact]
    public void PlayerWalksBothWaysAndJumpsOnlyFromTheGround()
    {
        Scene scene = Start();
        Rigidbody2D body = scene.player.GetComponent<Rigidbody2D>();
        SpriteRenderer sprite = scene.player.transform.GetComponentInChildren<SpriteRenderer>();
        Animator animator = scene.player.transform.GetComponentInChildren<Animator>();
        Input.Press(KeyCode.D);
        Run(1);
        // After a second of holding D the speed has settled at 6, checked to two decimals, and the
        // animator's Velocity matches it.
        Assert.Equal(6, body.velocity.x, 2);
        Assert.True(scene.player.transform.position.x > 54);
        Assert.False(sprite.flipX);
        Assert.Equal(6, animator.GetFloat("Velocity"), 2);
        Input.Release(KeyCode.D);
        Hold(KeyCode.A, 1);
        Assert.True(scene.player.transform.position.x < 54);
        Assert.True(sprite.flipX);

        // A one-frame press of Space on the ground gives upward speed and clears IsGrounded at
        // once.
        Hold(KeyCode.Space, 1 / 60f);
        Assert.True(body.velocity.y > 0);
        Assert.False(animator.GetBool("IsGrounded"));
        Run(0.2f);
        float rising = body.velocity.y;
        // A second press in mid-air adds no lift: the upward speed only keeps falling from the
        // value read 0.2 s earlier.
        Hold(KeyCode.Space, 1 / 60f);
        Assert.True(body.velocity.y < rising);
        Run(2);
        Assert.True(animator.GetBool("IsGrounded"));
        // The body comes to rest flush on stone whose top is y 70, so this figure is 70 plus the
        // distance from the player's position down to the bottom of its collider.
        Assert.Equal(70.875f, scene.player.transform.position.y, 3);
    }

    [Fact]
    public void CameraEasesTowardThePlayerAndSnapsOnValidate()
    {
        Scene scene = Start();
        Transform camera = scene.camera.transform;
        // The camera's target is 2 above the player and 10 back on z; the OnValidate call in Start
        // has already put it there exactly.
        Vector3 target = scene.player.transform.position + new Vector3(0, 2, -10);
        Assert.Equal((target.x, target.y, target.z), (camera.position.x, camera.position.y, camera.position.z));
        camera.position = new Vector3(target.x + 10, target.y, -10);
        Run(1 / 60f);
        // A step of 5 / 60 of the gap.
        Assert.Equal(target.x + 10 * (1 - 5 / 60f), camera.position.x, 3);
        // OnValidate snaps the camera straight back to its target, with no easing.
        scene.camera.SendMessage("OnValidate");
        Assert.Equal(target.x, camera.position.x);
    }

    [Fact]
    public void CursorEasesToTheCellUnderTheMouseAndShiftCyclesItsSprites()
    {
        Scene scene = Start();
        PlayerInteraction interaction = scene.player.GetComponent<PlayerInteraction>();
        Mouse(53.2f, 71.9f);
        Run(1);
        // The mouse at 53.2, 71.9 is in cell 53, 71, so after a second of easing the cursor sits
        // at the cell's centre, 53.5, 71.5.
        Assert.Equal(53.5f, interaction.cursor.transform.position.x, 3);
        Assert.Equal(71.5f, interaction.cursor.transform.position.y, 3);
        Hold(KeyCode.LeftShift, 1 / 60f);
        Assert.Same(interaction.cursors[1], interaction.cursor.sprite);
        // Two more presses bring the first sprite back after three presses in all, so Shift cycles
        // through three sprites.
        Hold(KeyCode.LeftShift, 1 / 60f);
        Hold(KeyCode.LeftShift, 1 / 60f);
        Assert.Same(interaction.cursors[0], interaction.cursor.sprite);
    }

    [Fact]
    public void HoldingTheButtonForTheDurabilityBreaksTheBlockIntoTheHotbar()
    {
        Scene scene = Start();
        PlayerInteraction interaction = scene.player.GetComponent<PlayerInteraction>();
        // Cell 52, 71 is air above the flat ground, and the tooltip shows only over a block.
        Mouse(52.5f, 71.5f);
        Run(1 / 60f);
        Assert.False(interaction.tooltip.activeSelf);

        Mouse(52.5f, 69.5f);
        Run(1 / 60f);
        Assert.True(interaction.tooltip.activeSelf);
        Assert.Equal("stone", interaction.nameText.text);
        Assert.Same(BlockAtlas.GetBlock("stone").sprite, interaction.spriteImage.sprite);
        // Durability shows full, as 1, before any digging.
        Assert.Equal(1, interaction.durabilitySlider.fillAmount);

        // Stone takes 1.5 s: two holds of 1 s do not break it.
        Hold(KeyCode.Mouse0, 1);
        // Hold releases the button for a frame between the two holds, and the stone survives both,
        // so progress does not carry over a release.
        Hold(KeyCode.Mouse0, 1);
        Assert.Equal("stone", At(52, 69).id);
        // 1.6 s of holding passes the 1.5 s that stone takes, so the block breaks.
        Hold(KeyCode.Mouse0, 1.6f);
        Assert.Equal("air", At(52, 69).id);
        Assert.False(scene.ground.GetComponent<Tilemap>().HasTile(new Vector3Int(52, 69, 0)));
        // Breaking a block clears its tile and opens its cell on the path grid.
        Assert.True(Astar.nodes[52, 69].walkable);
        Slot slot = PlayerInventory.Instance.slots[0];
        // The broken block's item goes into the first slot, and its count is shown as text.
        Assert.Equal(("stone", 1, "1"), (slot.actualId, slot.actualQuantity, slot.quantityText.text));
        Assert.Same(ItemAtlas.GetItem("stone").sprite, slot.itemImage.sprite);
        // The cell's particle system is playing, in the broken block's colour.
        ParticleSystem particles = WorldManager.world[52, 69].particleSystem;
        Assert.True(particles.isPlaying);
        Assert.Equal(BlockAtlas.GetBlock("stone").color, particles.main.startColor);
        Assert.False(interaction.tooltip.activeSelf);
    }

    [Fact]
    public void RightClickPlacesTheHeldBlockInAReplaceableCellClearOfBodies()
    {
        Scene scene = Start();
        // With its AI off the creature stays where it landed, so its cell can be tested as
        // occupied.
        scene.creature.GetComponent<AIController>().enabled = false;
        PlayerInventory.Instance.AddItem("dirt", 3);
        void RightClick(int x, int y)
        {
            Mouse(x + 0.5f, y + 0.5f);
            Hold(KeyCode.Mouse1, 1 / 60f);
        }

        // Cell 53, 70 is air resting on stone; the dirt is placed there and the stack drops from 3
        // to 2.
        RightClick(53, 70);
        Assert.Equal("dirt", At(53, 70).id);
        Assert.True(scene.ground.GetComponent<Tilemap>().HasTile(new Vector3Int(53, 70, 0)));
        Assert.Equal(2, PlayerInventory.Instance.slots[0].actualQuantity);
        // A stone cell cannot be replaced, so nothing is placed and the count stays 2.
        RightClick(53, 69);
        Assert.Equal("stone", At(53, 69).id);
        Assert.Equal(2, PlayerInventory.Instance.slots[0].actualQuantity);
        RightClick(50, 70);
        // Neither cell 50, 70 nor the creature's own cell on row 70 takes a block.
        RightClick(Mathf.FloorToInt(scene.creature.transform.position.x), 70);
        Assert.Equal("air", At(50, 70).id);
        Assert.Equal("air", At(Mathf.FloorToInt(scene.creature.transform.position.x), 70).id);

        // Removing more dirt than is left empties the slot, and a stick then becomes the held
        // item.
        PlayerInventory.Instance.RemoveItem("dirt", 5);
        PlayerInventory.Instance.AddItem("stick", 1);
        // A stick is placed as no block: the cell stays air and the stick is not used up.
        RightClick(54, 70);
        Assert.Equal("air", At(54, 70).id);
        Assert.Equal(1, PlayerInventory.Instance.slots[0].actualQuantity);
    }

    [Fact]
    public void HotbarScrollsWrappingAndStacksAndTakesItemsInOrder()
    {
        Scene scene = Start();
        Slot[] slots = PlayerInventory.Instance.slots;
        void Scroll(float y)
        {
            Input.mouseScrollDelta = new Vector2(0, y);
            Run(1 / 60f);
        }
        Sprite selected = ItemAtlas.Instance.selectedSprite;
        // Scrolling down by one moves the selection from slot 0 to slot 1.
        Scroll(-1);
        Assert.Equal(new[] { false, true }, slots.Take(2).Select(s => s.borderImage.sprite == selected));
        Scroll(1);
        // Two scrolls up go from slot 1 to slot 0 and then wrap to the last slot, index 8, and
        // only one border shows as selected.
        Scroll(1);
        Assert.Same(selected, slots[8].borderImage.sprite);
        Assert.Equal(1, slots.Count(s => s.borderImage.sprite == selected));
        Scroll(-1);
        Assert.Same(selected, slots[0].borderImage.sprite);

        PlayerInventory inventory = PlayerInventory.Instance;
        inventory.AddItem("dirt", 2);
        inventory.AddItem("stone", 1);
        // The second batch of dirt stacks onto slot 0, 2 + 3 = 5, rather than taking a new slot,
        // and stone takes slot 1.
        inventory.AddItem("dirt", 3);
        // Slot 2 is filled directly, so that a removal can be seen to take from more than one
        // slot.
        slots[2].actualId = "dirt";
        slots[2].actualQuantity = 4;
        Assert.Equal(new[] { "dirt", "stone", "dirt", "nothing" }, slots.Take(4).Select(s => s.actualId));
        Assert.Equal(5, slots[0].actualQuantity);
        Assert.Same(ItemAtlas.GetItem("dirt"), inventory.GetHandingItem());

        // Removing 6 empties slot 0 (5) and takes the last 1 from slot 2, leaving 3: slots are
        // emptied in order from the first.
        inventory.RemoveItem("dirt", 6);
        Assert.Equal(("nothing", 0, ""), (slots[0].actualId, slots[0].actualQuantity, slots[0].quantityText.text));
        Assert.Same(ItemAtlas.Instance.noneSprite, slots[0].itemImage.sprite);
        Assert.Equal(("dirt", 3, "3"), (slots[2].actualId, slots[2].actualQuantity, slots[2].quantityText.text));
        // With the selected slot empty there is no held item.
        Assert.Null(inventory.GetHandingItem());
    }

    [Fact]
    public void CreatureWalksItsPathsOverStepsAndRestsBetweenThem()
    {
        Scene scene = Start();
        AIController ai = scene.creature.GetComponent<AIController>();
        Rigidbody2D body = scene.creature.GetComponent<Rigidbody2D>();
        SpriteRenderer sprite = scene.creature.GetComponent<SpriteRenderer>();
        // Steps one block high on either side.
        WorldManager.SetBlock(57, 70, "stone");
        WorldManager.SetBlock(64, 70, "stone");
        bool waited = false, climbed = false;
        // 30 seconds of frames, which leaves time for several walks and rests.
        for (int frame = 0; frame < 60 * 30; frame++)
        {
            Application.Frame(1 / 60f);
            // A cooldown more than 0.5 below its full value means the creature has been resting
            // between actions.
            waited |= ai.actualActionCooldown < ai.actionCooldown - 0.5f;
            // A climb counts only once a rest has been seen.
            climbed |= waited && scene.creature.transform.position.y > 71.3f;
            // The facing is checked only above a speed of 0.3, so frames in which the creature is
            // starting or stopping are skipped.
            if (System.Math.Abs(body.velocity.x) > 0.3f) Assert.Equal(body.velocity.x < 0, sprite.flipX);
        }
        Assert.True(waited && climbed);
        Assert.InRange(scene.creature.transform.position.x, 40, 80);
    }

    [Fact]
    public void InspectorEditsSuggestTheNearestIdAndFindPathSearchesOnce()
    {
        Scene scene = Start();
        Biome biome = BiomeAtlas.Instance.biomes[0];
        biome.below.id = "stne";
        scene.atlases.SendMessage("OnValidate");
        // A misspelt id is not valid, and the nearest known id is offered in its place.
        Assert.Equal(("stone", false), (biome.below.idProposition, biome.below.validId));
        Assert.Equal(("grass", true), (biome.top.idProposition, biome.top.validId));

        AIController ai = scene.creature.GetComponent<AIController>();
        ai.findPath = true;
        // Setting findPath and validating runs one search, clears the flag and sets a direction.
        scene.creature.SendMessage("OnValidate");
        Assert.False(ai.findPath);
        Assert.NotEqual(0, ai.direction);

        // No spot to stand on within the radius, in the air or on the bottom row: no path.
        ai.searchRadius = 0;
        WorldManager.SetBlock(50, 0, "air");
        foreach (float y in new[] { 95.5f, 0.5f })
        {
            scene.creature.transform.position = new Vector3(50.5f, y, 0);
            // The flag is set again before each search because each OnValidate clears it.
            ai.findPath = true;
            scene.creature.SendMessage("OnValidate");
            Assert.Equal(0, ai.direction);
        }
    }

    [Fact]
    public void OverlayShowsThePerformanceFiguresOnItsSchedule()
    {
        Scene scene = Start();
        // Nine indices make three triangles; with the five vertices they give the + 3 and + 5 in
        // the expected totals.
        scene.player.transform.GetComponentInChildren<SpriteRenderer>().sprite.vertices = new Vector2[5];
        scene.player.transform.GetComponentInChildren<SpriteRenderer>().sprite.triangles = new ushort[9];
        // The next refresh, on a whole second.
        do Application.Frame(1 / 60f); while (Time.time % 1 >= 0.02f);
        string seconds = $"Time Since Start: {Time.timeSinceLevelLoad:0.0} s";
        TMP_Text text = scene.overlay.GetComponent<FpsCounter>().fpsText;
        int sprites = Object.FindObjectsOfType<SpriteRenderer>().Count(r => r.sprite != null);
        string[] expected =
        {
            "Frame rate: 60.0 fps (16.7 ms)", "Target frame rate: 60", "VSync: Disabled", "", "",
            $"Active Objects: {Object.FindObjectsOfType<GameObject>().Length}",
            $"Total Triangles: {sprites * 2 + 3}", $"Total Vertices: {sprites * 4 + 5}", seconds, "",
            "Screen Resolution: 1920x1080", "Graphics Quality: Default"
        };
        // Lines that start with Memory are left out of the comparison; the rest must match line
        // for line.
        Assert.Equal(expected, text.text.Split('\n').Where(line => !line.StartsWith("Memory")));
        // Half a second later the overlay still shows the same time, as it has not refreshed
        // since.
        Run(0.5f);
        Assert.Contains(seconds, text.text);
    }
}
