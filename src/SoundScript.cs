using UnityEngine;

public class SoundScript : MonoBehaviour
{
    public AudioClip music;
    public bool isLoop = true;
    // Start is called before the first frame update
    void Start()
    {

        transform.GetComponent<AudioSource>().loop = isLoop; 
    }

    // Update is called once per frame
    void Update()
    {
        // Playback restarts whenever it stops, so the music repeats even with isLoop off.
        transform.GetComponent<AudioSource>().clip = music;
        if (!transform.GetComponent<AudioSource>().isPlaying)
        {
            transform.GetComponent<AudioSource>().Play();
        }
    }
}
