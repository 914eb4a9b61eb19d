/*
 * Wobbles the object's local rotation around its starting rotation with three Perlin noise angles.
 */
using UnityEngine;

public class WobbleRot : MonoBehaviour
{
    private Quaternion rot;
    private float t;

    public float speed = 1f;
    public float amount = 1f;
    public float axes = 1f;

    // Use this for initialization
    void Start()
    {
        rot = transform.localRotation;
    }

    // Update is called once per frame
    void Update()
    {
        t += Time.deltaTime * speed;
        Vector3 rotvec = new Vector3(
            Mathf.PerlinNoise(t, 0) - 0.5f,
            Mathf.PerlinNoise(t, 10) - 0.5f, 
            Mathf.PerlinNoise(t, 20) - 0.5f);
        // Noise minus 0.5 times amount gives Euler degrees, so with amount 10 each angle stays
        // within about ±5.
        Quaternion addrot = Quaternion.Euler(amount * rotvec);
        // Applied to the stored start rotation each frame, so the wobble never accumulates.
        transform.localRotation = addrot * rot;
    }
}
