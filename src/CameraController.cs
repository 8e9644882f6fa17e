/*
 * Keeps the camera at the target plus offset, with z fixed at -10. OnValidate snaps there at once
 * in the editor, while FixedUpdate closes a smoothing × deltaTime share of the gap each step.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraController : MonoBehaviour
{
    public Vector2 offset;
    
    [Header("References")]
    public Transform target;

    [Header("Settings")]
    public float smoothing = 5;

    private void OnValidate()
    {
        Vector3 newPosition = target.position + new Vector3(offset.x, offset.y, -10);
        transform.position = newPosition;
    }

    private void FixedUpdate()
    {
        Vector3 newPosition = target.position + new Vector3(offset.x, offset.y, -10);
        transform.position = Vector3.Lerp(transform.position, newPosition, smoothing * Time.deltaTime);
    }
}
