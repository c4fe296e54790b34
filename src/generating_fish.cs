/*
 * Spawns one fish every 2 to 4 seconds, with each coroutine starting the next. WaitForSeconds runs
 * on scaled time, so no fish appear while the game is paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class generating_fish : MonoBehaviour
{
    public GameObject fishPrefabs;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(createFish());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

   IEnumerator createFish()
    {
        yield return new WaitForSeconds(Random.Range(2f, 4f));
        GameObject obj = Instantiate(fishPrefabs);
        // Range(0, 2) yields 0 or 1, so both sides are equally likely. A fish entering at x 10
        // swims left; one entering at x -10 swims right and is turned 180 degrees to face that
        // way.
        bool left = Random.Range(0, 2) == 1;
        float r = Random.Range(-4.56f, -0.55f);
        float x = 0;
        if (left)
        {
            x = 10;
            obj.GetComponent<fish>().movment.x = -0.4f;
        }
        else
        {
            x = -10;
            obj.GetComponent<fish>().movment.x = 0.4f;
            obj.GetComponent<Transform>().Rotate(0, 180, 0);
        }
        obj.GetComponent<Transform>().position = new Vector3(x, r , 1);
        StartCoroutine(createFish());
    }
}
