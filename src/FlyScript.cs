/*
 * Drives the player. The Rigidbody2D stays static until StartGame.isStart and turns dynamic after
 * it. While alive, each press applies an upward force and a short wing animation, and height is
 * clamped between minY and maxY. Once _alive turns false, for example from DieScript, Die plays
 * the death animation and sound once. It also sets StartGame.isRestart to block further presses
 * and shows an ad on every third death counted across scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.Advertisements;

public class FlyScript : MonoBehaviour
{
    public float force = 200;
    public float minY = -4.5f;
    public float maxY = 4.5f;
    public bool _alive = true;
    private bool _isSwing;
    public AudioClip wing;
    public AudioClip die;
    private bool isDie;
    /// <summary>
    /// Static so the count survives scene reloads; Die shows an ad only when it reaches 3, 6, 9 and
    /// so on.
    /// </summary>
    private static int advCount = 0;
    
    
    void Start()
    {
        if (Advertisement.isSupported) //Проверка поддерживает ли устройство рекламу
        {// Инициализация рекламы
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID",false);
        }
        Debug.Log("Advertisment is " + Advertisement.IsReady());
    }
    

    // Update is called once per frame
    void Update()
    {

        Advertisement.IsReady("true");
        if (!StartGame.isStart)
        {
            transform.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        }
        if (StartGame.isStart)
        {
            transform.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
            Die();
            OnTouch();
            
        }
        // At the floor the position is pinned at x 0; at the ceiling it is pinned and pushed down
        // by the same force a tap gives.
        if (transform.position.y <= minY)
        {
            transform.position = new Vector3(0, minY, 0);
        }
        else if (transform.position.y >= maxY)
        {
            transform.position = new Vector3(0, maxY, 0);
            transform.GetComponent<Rigidbody2D>().AddForce(transform.up * -force);
        }
        
        
    }

    void OnTouch()
    {
        // GetKeyDown is true only on the press frame, so holding the button does not add force
        // every frame.
        if (Input.GetKeyDown(KeyCode.Mouse0) && !StartGame.isRestart && _alive)
        {
            _isSwing = true;
            StartCoroutine(DoFly());
            transform.GetComponent<Rigidbody2D>().AddForce(transform.up* force);
            if (!transform.GetComponent<AudioSource>().isPlaying)
            {
                transform.GetComponent<AudioSource>().clip = wing;
                transform.GetComponent<AudioSource>().Play();

            }
        }
    }

    void Die()
    {
        
        if (!_alive)
        {
            transform.GetComponent<Animator>().SetBool("IsDie", true);      
            StartGame.isRestart = true; // При столкновении выключается TTS
            transform.GetComponent<AudioSource>().clip = die;
            // Update calls Die every frame after death, so without isDie the sound would restart
            // and advCount would rise each frame.
            if (!isDie)
            { 
                transform.GetComponent<AudioSource>().Play();
                advCount++;
                if (Advertisement.IsReady() && advCount %3 == 0) // Если реклама загружена, то она показывается, каждые 3 смерти
                {
                    
                    Advertisement.Show();
                }
                isDie = true;
            }
            
        }
    }

    IEnumerator DoFly()
    {
        if (_isSwing)
        {
            transform.GetComponent<Animator>().SetBool("IsSwing", true);
            // The swing flag stays on for 0.1 seconds, giving one flap per tap.
            yield return new WaitForSeconds(0.1f);
            transform.GetComponent<Animator>().SetBool("IsSwing", false);
        }
    }
}
