/*
 * Sets the FlyScript _alive flag false when a Player-tagged collider enters this trigger.
 */
using UnityEngine;

public class DieScript : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            collision.GetComponent<FlyScript>()._alive = false;
        }
    }
}
