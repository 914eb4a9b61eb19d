/*
 * Drifts a renderer's texture offset smoothly around its starting value with Perlin noise.
 */
using UnityEngine;

public class WobbleOffsets : MonoBehaviour
{
    private Vector2 offset;
    private Material mat;
    private float t;

    public float speed = 1f;
    public float amount = 1f;
    public Vector2 axes = Vector2.one;

    void Start()
    {
        Renderer rend = GetComponent<Renderer>();
        // Renderer.material hands back this renderer's own material instance, which is why
        // OnDestroy destroys it.
        mat = rend.material;
        offset = mat.mainTextureOffset;
    }

    void Update()
    {
        t += Time.deltaTime * speed;
        // Each term lies roughly in -0.5 to 0.5; the different second inputs, 0 and 10, keep the x
        // and y drift apart.
        Vector2 addOffset = new Vector2(
            axes.x * (Mathf.PerlinNoise(t, 0) - 0.5f),
            axes.y * (Mathf.PerlinNoise(t, 10) - 0.5f));
        mat.mainTextureOffset = offset + amount * addOffset;
    }

    void OnDestroy()
    {
        Destroy(mat);
    }
}
