using Pathfinding;
using UnityEngine;

/// <summary>The host's side in the tests: plays the example's scene and works its keyboard and mouse.</summary>
public static class Play
{
    public static Scene scene;

    /// <summary>
    /// Generates the world from one seed. Flat, the ground around the player and the creature is
    /// stone up to y 70 from x 30 to 70. Then both land, and the camera snaps to the player.
    /// </summary>
    public static Scene Start(bool flat = true)
    {
        scene = Scene.Build(1);
        // Outside play, the editor's gizmos drop the last scene's grid.
        scene.world.SendMessage("OnDrawGizmos");
        // Ten columns a frame: the world is whole within half a second, before anyone lands.
        Run(0.5f);
        if (flat)
        {
            for (int x = 30; x <= 70; x++)
                for (int y = 60; y < 80; y++) WorldManager.SetBlock(x, y, y < 70 ? "stone" : "air", true);
            Astar.CreateGrid();
        }
        Run(1.5f);
        scene.camera.SendMessage("OnValidate");
        return scene;
    }

    public static void Run(float seconds)
    {
        for (int frame = 0; frame < System.Math.Round(seconds * 60); frame++) Application.Frame(1 / 60f);
    }

    /// <summary>Puts the mouse over the world point x, y.</summary>
    public static void Mouse(float x, float y)
    {
        Camera camera = scene.camera.GetComponent<Camera>();
        float pixels = Screen.height / (2 * camera.orthographicSize);
        Input.mousePosition = new Vector3(Screen.width / 2f + (x - camera.transform.position.x) * pixels, Screen.height / 2f + (y - camera.transform.position.y) * pixels, 0);
    }

    /// <summary>Holds the key for that many seconds, then lets it go for a frame.</summary>
    public static void Hold(KeyCode key, float seconds)
    {
        Input.Press(key);
        Run(seconds);
        Input.Release(key);
        Run(1 / 60f);
    }
}
