/*
 * Serializable record of an integer language, a float volume and an integer high score.
 */
using UnityEngine;

[System.Serializable]
public class Settings {
	public int language;
	public float volume;
	public int highScore;
}
