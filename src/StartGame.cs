/*
 * Holds the static isStart and isRestart flags that other scripts read, and resets both when the
 * scene starts. Each frame it applies the skin and background chosen in PlayerPrefs and shows the
 * restart button after death. TapToStart begins play by setting isStart and hiding the start UI;
 * it does nothing once a death has set isRestart.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class StartGame : MonoBehaviour
{
    public GameObject birdStandart;
    public GameObject birdFlappy;
    public GameObject menuButton;
    public GameObject restartButton;
    public GameObject buttonCanvas;
    private GameObject background;
    public static bool isStart = false;
    public static bool isRestart = false;
    public Sprite standartTheme;
    public Sprite nightTheme;
    public Sprite desertTheme;
    void Start()
    {
        // Static fields outlive a scene reload, so without this reset a reloaded scene would start
        // already running or locked.
        isStart = false;
        isRestart = false;

        CheckSkins();
        CheckBackGrounds();
    }

    // Update is called once per frame
    void Update()
    {
        CheckSkins();
        CheckBackGrounds();
        if (isStart)
        {
            menuButton.SetActive(false);
        }
        if (!GameObject.FindWithTag("Player").GetComponent<FlyScript>()._alive)
        {
            restartButton.SetActive(true);
        }
    }
    
    public void TapToStart()
    {
        if (!isRestart)
        {
            isStart = true;
            buttonCanvas.SetActive(false);     
            restartButton.SetActive(false);    
        }
        
    }
    
    private void CheckSkins()
    {
        // If the Skin value matches neither name, both birds keep their current active state.
        if (PlayerPrefs.GetString("Skin") == "Standart")
        {
            birdStandart.SetActive(true);
            birdFlappy.SetActive(false);    
        }
        else if (PlayerPrefs.GetString("Skin") == "Flappy")
        {
            birdFlappy.SetActive(true);
            birdStandart.SetActive(false);    
        }
    }
    
    private void CheckBackGrounds() // Ф-ция, меняющая фон на выбранный в магазине вручную
    {
        // The background is found by tag on every call, and its sprite changes only for the three
        // known names.
        background = GameObject.FindGameObjectWithTag("BackGround");
        if (PlayerPrefs.GetString("BackGround") == "Standart")
        {
            background.GetComponent<SpriteRenderer>().sprite = standartTheme;   
        }
        else if(PlayerPrefs.GetString("BackGround") == "NightStandart")
        {
            background.GetComponent<SpriteRenderer>().sprite = nightTheme;
        }
        else if (PlayerPrefs.GetString("BackGround") == "Desert")
        {
            background.GetComponent<SpriteRenderer>().sprite = desertTheme;  
        }
    }

    
    
}
