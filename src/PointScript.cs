/*
 * Counts a point each time this object enters a pointZone trigger and plays a sound. It stores the
 * best score in PlayerPrefs. Before the game starts, the text shows the saved best; afterward it
 * shows the running count.
 */
using UnityEngine;
using UnityEngine.UI;

public class PointScript : MonoBehaviour
{
    public AudioClip pointSong;
    public Text pointText;
    private int pointCount;
    public static int pointRecord;
    // Start is called before the first frame update
    void Start()
    {
        pointRecord = PlayerPrefs.GetInt("Best Score");
        pointText.text = "Last best score " + pointRecord.ToString();
    }

    // Update is called once per frame
    void Update()
    {
        if (StartGame.isStart)
        {
            pointText.text = pointCount.ToString();
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "pointZone")
        {
            pointCount++;
            // PlayerPrefs.GetInt returns 0 for a missing key, so with no saved record the first
            // point already becomes the best.
            if (pointCount >= pointRecord)
            {
                pointRecord = pointCount;
                PlayerPrefs.SetInt("Best Score", pointRecord);
            }
            transform.GetComponent<AudioSource>().clip = pointSong;
            transform.GetComponent<AudioSource>().Play();
        }
    }
}
