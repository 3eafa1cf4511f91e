/*
 * Scrolls a ground segment left while the player lives. At x -1.7 it spawns one replacement at
 * xPosition under GameScene, and at -xPosition it destroys itself, so segments overlap into
 * endless ground.
 */
using UnityEngine;

public class GroundMove: MonoBehaviour
{
    public float speed = -0.25f;
    [SerializeField] private Transform Ground;
    private Transform _ground;
    public float xPosition = 8.3f;
    private bool isSpawn;
    
    void Update()
    {
        if (GameObject.FindWithTag("Player").GetComponent<FlyScript>()._alive)
        {
        transform.Translate(speed * Time.deltaTime ,0, 0);
            if (transform.position.x <= -1.7f && !isSpawn)
            {
                Spawn();
                // isSpawn limits each segment to a single replacement.
                isSpawn = true;
            }
            if (transform.position.x <= -xPosition)
            {
                Destroy(gameObject);
            }
        }
    }

    void Spawn()
    {
        _ground = Instantiate(Ground);

        _ground.transform.position = new Vector2(xPosition, 0);
        _ground.SetParent(GameObject.Find("GameScene").transform);

    }
}
