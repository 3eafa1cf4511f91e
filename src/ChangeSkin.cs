/*
 * Lets the player pick a skin. Choose saves Standart or Flappy under the PlayerPrefs key Skin and
 * moves the highlight to the passed container. Update keeps the saved skin's highlight switched on
 * every frame, using containers that Start looks up by name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ChangeSkin : MonoBehaviour
{
    public static bool isStandart = true;
    private GameObject standartContainer;
    private GameObject flappyContainer;
    public static bool isFlappy;
    // Start is called before the first frame update
    void Start()
    {
        standartContainer = GameObject.Find("StandartContainer").transform.Find("LightContainer").gameObject;
        flappyContainer = GameObject.Find("FlappyContainer").transform.Find("LightContainer").gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        if(PlayerPrefs.GetString("Skin") == "Standart")
        {
            standartContainer.SetActive(true);
        }
        else if (PlayerPrefs.GetString("Skin") == "Flappy")
        {
            flappyContainer.SetActive(true);
        }
    }

    public void Choose(GameObject lightContainer)
    {
        // The chosen skin comes from which named child this button has, not from the argument,
        // which only sets the highlight.
        if (transform.Find("Standart"))
        {
            PlayerPrefs.SetString("Skin", "Standart");
        }
        else if (transform.Find("Flappy"))
        {
            PlayerPrefs.SetString("Skin", "Flappy");
        }
        GameObject.FindGameObjectWithTag("LightContainers").SetActive(false);
        lightContainer.SetActive(true);
    }
}
