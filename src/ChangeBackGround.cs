/*
 * Lets the player pick a background and keeps that pick highlighted. Start caches the
 * LightContainer child of three named containers, which must exist or Start throws. Choose swaps
 * the background sprite and saves the pick under the PlayerPrefs key BackGround. Update reads that
 * key each frame and switches on the matching highlight.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChangeBackGround : MonoBehaviour
{

    public GameObject backGround;
    private GameObject standartContainer;
    private GameObject nightStandartContainer;
    private GameObject desertContainer;
    public Sprite standart;
    public Sprite nightStandart;
    public Sprite desert;
    // Start is called before the first frame update
    void Start()
    {
        standartContainer = GameObject.Find("StandartContainer").transform.Find("LightContainer").gameObject;
        nightStandartContainer = GameObject.Find("NightStandartContainer").transform.Find("LightContainer").gameObject;
        desertContainer = GameObject.Find("DesertContainer").transform.Find("LightContainer").gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        // A missing key yields an empty string, so nothing lights up; this method only switches
        // highlights on, never off.
        if (PlayerPrefs.GetString("BackGround") == "Standart")
        {
            standartContainer.SetActive(true);
        }
        else if (PlayerPrefs.GetString("BackGround") == "NightStandart")
        {
            nightStandartContainer.SetActive(true);
        }
        else if (PlayerPrefs.GetString("BackGround") == "Desert")
        {
            desertContainer.SetActive(true);
        }
    }

    public void Choose(GameObject lightContainer)
    {
        // The first direct child whose name matches decides the pick; with no match nothing is
        // saved, yet highlights still change.
        if (transform.Find("Standart"))
        {
            backGround.GetComponent<SpriteRenderer>().sprite = standart;
            PlayerPrefs.SetString("BackGround", "Standart");
        }
        else if (transform.Find("NightStandart"))
        {
            backGround.GetComponent<SpriteRenderer>().sprite = nightStandart;
            PlayerPrefs.SetString("BackGround", "NightStandart");
        }
        else if (transform.Find("Desert"))
        {
            backGround.GetComponent<SpriteRenderer>().sprite = desert;
            PlayerPrefs.SetString("BackGround", "Desert");
        }
        GameObject.FindGameObjectWithTag("LightContainers").SetActive(false);
        lightContainer.SetActive(true);
    }
}
