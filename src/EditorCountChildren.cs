/*
 * Unity component whose virtual Main method is empty, so it currently does nothing.
 */
using UnityEngine;

[System.Serializable]
public class EditorCountChildren : MonoBehaviour {
	public virtual void Main() {

	}
}
