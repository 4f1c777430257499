/*
 * Serializable wrapper around a single public string array named y.
 */
using UnityEngine;

[System.Serializable]
public class Strings {
	public string[] y;
}
