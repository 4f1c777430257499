/*
 * Serializable wrapper around a single public array of Unity TextAsset references named y.
 */
using UnityEngine;

[System.Serializable]
public class TextAssets {

	public TextAsset[] y;
}
