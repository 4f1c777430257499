/*
 * Each frame, moves its game object upward at a steady rate and destroys the object once the
 * elapsed time passes the lifetime.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class BonusTextRise : MonoBehaviour
{
    public float speed;

    float timer;

    public float lifetime;

    public BonusTextRise()
    {
        speed = 0.1f;
        lifetime = 1.2f;
    }

    public virtual void Update()
    {
        timer = timer + Time.deltaTime;
        Vector3 vector = transform.position;
        // Scaling by deltaTime makes the rise per second, so the defaults lift the object 0.12
        // units over 1.2 seconds.
        vector.y = transform.position.y + speed * Time.deltaTime;
        transform.position = vector;
        // The object is destroyed only when the timer is strictly greater than the lifetime.
        if (!(timer <= lifetime))
            UnityEngine.Object.Destroy(gameObject);
    }

    public virtual void Main()
    {
    }
}
