/*
 * Keeps the wing clip playing on this object's AudioSource while the player lives, then switches
 * to the die clip and plays it once.
 */
using UnityEngine;

public class PlayerSoundScript : MonoBehaviour
{
    public AudioClip wing;
    public AudioClip die;
    private bool isDie; 
    // Update is called once per frame
    void Update()
    {
        if (GameObject.FindWithTag("Player").GetComponent<FlyScript>()._alive)
        {
            transform.GetComponent<AudioSource>().clip = wing;
            if (!transform.GetComponent<AudioSource>().isPlaying)
            {
                transform.GetComponent<AudioSource>().Play();
        }
        }
        else
        {
            transform.GetComponent<AudioSource>().clip = die;
            // isDie stops the death clip restarting, since Update keeps running every frame after
            // death.
            if (!isDie)
            {
                transform.GetComponent<AudioSource>().Play();
                isDie = true;
            }
        }
        
    }
}
