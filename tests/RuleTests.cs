/*
 * Tests rules of single parts of the game: the A* search on an edited grid, the nearest-id
 * suggestion of BlockAtlas, and how a biome chooses layered blocks and props. The assembly
 * attribute turns off xunit's parallel test runs for both test classes, which share static state
 * such as WorldManager, Astar.nodes and the atlas instances.
 */
using System.Linq;
using Pathfinding;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RuleTests
{
    [Fact]
    public void PathGoesRoundAWallAndNoneLeadsIntoAWalledCell()
    {
        Play.Start(flat: false);
        // A wall from the bottom of the world up to y 88, in column 15.
        for (int y = 0; y <= 88; y++) WorldManager.SetBlock(15, y, "stone", true);
        Astar.CreateGrid();

        // The path has to end in the goal cell, use only walkable cells, pass above the wall's top
        // at y 88, and move one cell at a time, diagonals included.
        var path = Astar.FindPath(new Vector2(12.5f, 81.5f), new Vector2(18, 81));
        Assert.Equal((18, 81), (path[^1].gridX, path[^1].gridY));
        Assert.All(path, node => Assert.True(node.walkable));
        Assert.Contains(path, node => node.gridY > 88);
        Assert.All(path.Zip(path.Skip(1)), step => Assert.True(System.Math.Abs(step.First.gridX - step.Second.gridX) <= 1 && System.Math.Abs(step.First.gridY - step.Second.gridY) <= 1));

        // Stone fills the eight cells around 18, 81, so the goal is walled in and no path reaches
        // it.
        for (int x = 17; x <= 19; x++)
            for (int y = 80; y <= 82; y++)
                if (x != 18 || y != 81) WorldManager.SetBlock(x, y, "stone", true);
        Astar.CreateGrid();
        Assert.Empty(Astar.FindPath(new Vector2(12.5f, 81.5f), new Vector2(18, 81)));
    }

    [Fact]
    public void ClosestIdIsTheNearestByEditDistanceAndTheFirstOnTies()
    {
        Scene.Build();
        Assert.Equal("stone", BlockAtlas.GetClosestId("stne"));
        // "dust" is 2 edits from both "dirt" and "bush"; dirt comes first in the atlas.
        Assert.Equal("dirt", BlockAtlas.GetClosestId("dust"));
        BlockAtlas.Instance = null;
        Assert.Equal("", BlockAtlas.GetClosestId("stone"));
    }

    [Fact]
    public void BiomeLayersCountDownFromTheSurfaceAndPropsTakeTheFirstThresholdReached()
    {
        Scene.Build();
        Biome biome = BiomeAtlas.Instance.biomes[0];
        biome.middleHeight = 3;
        biome.bottomHeight = 2;
        string[] expected = { "bedrock", "bedrock", "bedrock", "stone", "stone", "dirt", "dirt", "dirt", "grass", "air" };
        // With a surface height of 20: y 19 is grass, the 3 rows below it (16 to 18) are dirt,
        // stone runs down to y 3, y 2 and below are bedrock, and y 20 is air.
        Assert.Equal(expected, new[] { 0, 1, 2, 3, 15, 16, 17, 18, 19, 20 }.Select(y => biome.GetBlock(y, 20).id));

        biome.props = new[] { new Prop { block = new BlockProposition { id = "bush" }, value = 0.3f }, new Prop { block = new BlockProposition { id = "stone" }, value = 0.6f } };
        // Each value takes the first prop whose threshold it has not passed, the threshold
        // included: 0.1 and 0.3 give bush, 0.5 gives stone, and 0.7 passes both and gives air.
        Assert.Equal(new[] { "bush", "bush", "stone", "air" }, new[] { 0.1f, 0.3f, 0.5f, 0.7f }.Select(v => biome.GetProp(v).id));
    }
}
