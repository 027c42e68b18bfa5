/*
 * Drops a random shape at this spawner's position every delayTime seconds while a game runs,
 * pairing the left and right spawners of each colour through shared GameManager timers. Update
 * checks the game flags and the spawnTime deadline. SpawnObject rolls the spawn under the
 * SpawnObjects parent, and NextLoadTime moves the deadline on.
 */
using UnityEngine;
public class Spawner : MonoBehaviour
{
    public SpawnerType spainerType;
    public GameObject[] objects;
    /// <summary>
    /// Starts at 0, so the first deadline check in Update passes at once.
    /// </summary>
    private float spawnTime;
    public float delayTime = 2f;        
    public float swapnRate = 1.0f;     
    void Start()
    {

    }
    private void Update()
    {
        if (GameManager.IsPlaying && GameManager.IsGameStart)
        {

            if (Time.time > spawnTime)
            {
                // A spawner fires only while its own side's timer is at or below zero, and firing
                // sets the partner side's timer to 1. While its timer is positive, spawnTime is
                // not advanced, so the check repeats every frame.
                if (spainerType == SpawnerType.GreenLeft)
                {
                    if (GameManager.GreenleftTimer <= 0f)
                    {
                        SpawnObject();
                        GameManager.GreenrightTimer = 1f;
                    }

                }
                if (spainerType == SpawnerType.GreenRight)
                {
                    if (GameManager.GreenrightTimer <= 0f)
                    {
                        SpawnObject();
                        GameManager.GreenleftTimer = 1f;
                    }
                }
                if (spainerType == SpawnerType.YellowLeft)
                {
                    if (GameManager.YellowleftTimer <= 0f)
                    {
                        SpawnObject();
                        GameManager.YellowrightTimer = 1f;
                    }
                }
                if (spainerType == SpawnerType.YellowRight)
                {
                    if (GameManager.YellowrightTimer <= 0f)
                    {
                        SpawnObject();
                        GameManager.YellowleftTimer = 1f;
                    }

                }

            }
        }
    }

    private void SpawnObject()
    {
        float val = swapnRate * Time.deltaTime;               
        // Spawns unless Random.value is at most the rate times the frame time. At rate 1 and 0.02
        // s per frame, val is 0.02, so about 98% of calls spawn.
        if (val < Random.value)
        {
            // The int overload excludes its upper bound, so only objects[0] or objects[1] is
            // picked, and the array needs at least two entries.
            int index = Random.Range(0, 2);
            var instance = Instantiate(objects[index]);
            instance.transform.position = transform.position;
            instance.transform.parent = GameObject.Find("SpawnObjects").transform;

        }
        // Runs whether or not the roll spawned, so a failed roll still waits delayTime.
        NextLoadTime();
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, 0.6f);          
    }
    private void NextLoadTime()
    {
        spawnTime = Time.time + delayTime;
    }

    public void destroySpanner()
    {
        for (int i = 0; i < GameObject.Find("SpawnObjects").transform.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount stays fixed while this
            // loop runs.
            Destroy(GameObject.Find("SpawnObjects").transform.GetChild(i).gameObject);
        }
    }
}
public enum SpawnerType
{
    GreenLeft,
    GreenRight,
    YellowLeft,
    YellowRight
}
