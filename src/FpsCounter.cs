using System;
using TMPro;
using UnityEngine;

/// <summary>
/// Debug overlay listing performance figures in a text field.
/// </summary>
public class FpsCounter : MonoBehaviour
{
    [Space(10)]
    public float updateTime;
    public TMP_Text fpsText;
    
    /// <summary>
    /// Smoothed frame time. Each frame moves it 10% toward the latest delta, so 0.016 followed by a
    /// 0.1 s frame gives 0.0244.
    /// </summary>
    float deltaTime = 0.0f;

    /// <summary>
    /// The text refreshes while Time.time mod updateTime is under 0.02 s. A refresh can therefore
    /// repeat on consecutive short frames or be skipped after a long one.
    /// </summary>
    void Update()
    {
        // Update the deltaTime to calculate the FPS and frame time
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;

        // Only update the text every 'updateTime' seconds for better performance
        if (Time.time % updateTime < 0.02)
        {
            string performanceInfo = "";

            // Frame Rate and Frame Time
            float fps = 1.0f / deltaTime;
            // For example, a smoothed 0.0167 s reads as 59.9 fps and 16.7 ms.
            float msec = deltaTime * 1000.0f;
            performanceInfo += string.Format("Frame rate: {0:0.0} fps ({1:0.0} ms)", fps, msec);
            
            // Target Frame Rate
            performanceInfo += $"\nTarget frame rate: {Application.targetFrameRate}";
            
            // VSync
            performanceInfo += "\nVSync: " + (QualitySettings.vSyncCount > 0 ? "Enabled" : "Disabled");
            
            // Adding a line break
            performanceInfo += "\n";
            
            // Approximate Memory Usage
            long memoryUsage = System.GC.GetTotalMemory(false);
            // Integer division rounds down to whole MB, so 5,500,000 bytes shows 5.
            performanceInfo += string.Format("\nMemory Usage: {0} MB", memoryUsage / 1024 / 1024);
            
            // Adding a line break
            performanceInfo += "\n";

            // Objects in the scene
            int objectsCount = GameObject.FindObjectsOfType<GameObject>().Length;
            performanceInfo += $"\nActive Objects: {objectsCount}";

            // Triangle and vertex count
            int triangleCount = 0;
            int vertexCount = 0;
            // Both scene scans run only on refresh frames, because they walk every object.
            SpriteRenderer[] spriteRenderers = GameObject.FindObjectsOfType<SpriteRenderer>();
            foreach (SpriteRenderer spriteRenderer in spriteRenderers)
            {
                if (spriteRenderer.sprite != null)
                {
                    triangleCount += 2; // Each quad has 2 triangles
                    vertexCount += 4; // Each quad has 4 vertices

                    // If the sprite has custom geometry, add its triangle and vertex count
                    if (spriteRenderer.sprite.vertices.Length > 0)
                    {
                        // Sprite geometry is added on top of the base quad estimate.
                        vertexCount += spriteRenderer.sprite.vertices.Length;
                        triangleCount += spriteRenderer.sprite.triangles.Length / 3; // Each triangle has 3 vertices
                    }
                }
            }
            
            performanceInfo += $"\nTotal Triangles: {triangleCount}";
            performanceInfo += $"\nTotal Vertices: {vertexCount}";
            
            // Timing & Performance info
            performanceInfo += $"\nTime Since Start: {Time.timeSinceLevelLoad:0.0} s";
            
            // Adding a line break
            performanceInfo += "\n";
            
            // Display info on the screen
            performanceInfo += $"\nScreen Resolution: {Screen.width}x{Screen.height}";
            // Indexed by the active quality level's position in the names list.
            performanceInfo += "\nGraphics Quality: " + QualitySettings.names[QualitySettings.GetQualityLevel()];
            
            fpsText.text = performanceInfo;
        }
    }
}
