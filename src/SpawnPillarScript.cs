/*
 * Spawns a pillar pair every timerCount seconds while the game runs and the player lives. Spawn
 * makes two pillars sharing one random offset: the first below, the second flipped above, with a
 * point zone copied onto it.
 */
using UnityEngine;

public class SpawnPillarScript : MonoBehaviour
{
    public float timerToSpawn = 2f;
    private float timerCount;
    public int valueX = 6;
    [SerializeField] private Transform Pillar;
    [SerializeField] private Transform PointZone;
    private Transform _pointZone;
    private Transform _pillar;
    public float minValueY = 1.75f;
    public float maxValueY = 5f;
    public int minValueRotationZ;
    public int maxValueRotationZ = 180;
    public int valueRotationY = 180;
    private int count;
    public float multiplier = 6f;
    private float _pos;
    // Start is called before the first frame update
    void Start()
    {
        // timerCount keeps the starting interval, because timerToSpawn itself is counted down and
        // refilled from it.
        timerCount = timerToSpawn;
    }

    // Update is called once per frame
    void Update()
    {
        if (StartGame.isStart && GameObject.FindWithTag("Player").GetComponent<FlyScript>()._alive)
        {
            timerToSpawn -= Time.deltaTime;
            if (timerToSpawn <= 0)
            {
                Spawn();
                timerToSpawn = timerCount;
            }
        }
    }

    
    void Spawn()
    {
        for (int i = 0; i < 2; i++)
        {
            _pillar = Instantiate(Pillar);
            // count is 0 at the start of each pair, so one _pos is drawn per pair; count returns
            // to 0 after the second pillar.
            if (count == 0)
            {
                _pos = Random.Range(minValueY, maxValueY);   
            }
            count++;
            if (count == 1)
            {
                _pillar.transform.Rotate(0f, 0, minValueRotationZ);
                _pillar.transform.position =
                    new Vector2(valueX, -_pos); // За каждый спавн создаются ровно 2 префаба. 1 префаб перевернут
            }
            else
            {
                _pointZone = Instantiate(PointZone);
                _pillar.transform.Rotate(0f, valueRotationY, maxValueRotationZ);
                // multiplier sets the spacing between the pair: with _pos 3 and multiplier 6, the
                // lower pillar sits at y -3 and the upper at y 3.
                _pillar.transform.position = new Vector2(valueX, -_pos + multiplier);
                _pointZone.transform.rotation = _pillar.transform.rotation;
                _pointZone.transform.position = _pillar.transform.position;
                count = 0;
            }
        }
        
    }
}
