/*
 * Serializable record of a map prefab, a float time, a collider count and a wide flag.
 */
using UnityEngine;

[System.Serializable]
public class Map {
	public GameObject mapPrefab;
	public float time;
	public int colliderAmount;
	public bool wide;
}
