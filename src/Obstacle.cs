/*
 * Kills any Character that collides with this object or enters its trigger. Only a Character on
 * the touching collider's own GameObject counts.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    private void OnCollisionEnter(Collision collision)
    {
        HandleDeath(collision.gameObject);
    }

    private void OnTriggerEnter(Collider other)
    {
        HandleDeath(other.gameObject);
    }

    private void HandleDeath(GameObject obj)
    {
        Character character = obj.GetComponent<Character>();
        if (character != null)
        {
            character.Die();
        }
    }
}
