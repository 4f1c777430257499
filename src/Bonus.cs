/*
 * Serializable data holder pairing an array of names with points and an index.
 */
using UnityEngine;
[System.Serializable]
public class Bonus {
	public string[] names;
	public int points;
	public int index;
}
