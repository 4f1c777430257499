/*
 * Keeps this object at the player's X and tilts it with the player's Z rotation only beyond
 * tipAngle, otherwise holding it level.
 */
using UnityEngine;

[System.Serializable]
public class LegsPositioning : MonoBehaviour
{
    public Transform playerTransform;
    public float tipAngle = 20f;
    private float rotActual;

    public virtual void Reset()
    {
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0);
    }

    public virtual void Update()
    {
        transform.position = new Vector3(playerTransform.position.x, transform.position.y, transform.position.z);
        rotActual = playerTransform.eulerAngles.z;
        // Angles above 200 become negative, so 350 reads as -10. With tipAngle 20, a player at 30
        // tilts the legs to 10, and -10 leaves them at 0.
        if (!(rotActual <= 200))
        {
            rotActual -= 360;
        }
        if (!(Mathf.Abs(rotActual) <= tipAngle))
        {
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, playerTransform.eulerAngles.z - tipAngle * Mathf.Sign(rotActual));
        }
        else
        {
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0);
        }
    }

    public virtual void Main()
    {
    }
}
