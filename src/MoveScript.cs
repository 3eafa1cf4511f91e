/*
 * Moves an object left each frame; it is removed at once if the player is dead, otherwise
 * destruction is scheduled 15 seconds later.
 */
using UnityEngine;

public class MoveScript : MonoBehaviour
{
    public float speed = -3f;
    
    
    // Update is called once per frame
    void Update()
    {
        
        transform.Translate(speed * Time.deltaTime ,0, 0);
        if (!GameObject.FindWithTag("Player").GetComponent<FlyScript>()._alive)
        {
            Destroy(gameObject);
        }
        else
        {
            Destroy(gameObject, 15f);
        }
        
    }
}
