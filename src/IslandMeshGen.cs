/*
 * Exposes one shared, mutable static setting, RandomRotRange, set to 5.
 */
using UnityEngine;

public static class IslandMeshGen
{
    public static int RandomRotRange = 5;
}
