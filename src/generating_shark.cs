/*
 * Spawns a shark every 6 to 12 seconds of scaled time, with each coroutine starting the next after
 * it places its shark.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class generating_shark : MonoBehaviour
{
    
    public GameObject sharkPrefabs;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(createShark());
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator createShark()
    {
        yield return new WaitForSeconds(Random.Range(6f, 12f));
        GameObject obj = Instantiate(sharkPrefabs);
        // Both sides are equally likely. Sharks start at x 11.16 or -11.16 with y between -4.44
        // and -1.38. Their x speed of 0.8 is twice a fish's 0.4.
        bool left = Random.Range(0, 2) == 1;
        float r = Random.Range(-4.44f, -1.38f);
        float x = 0;
        if (left)
        {
            x = 11.16f;
            obj.GetComponent<shark>().movment.x = -0.8f;
        }
        else
        {
            x = -11.16f;
            obj.GetComponent<shark>().movment.x = 0.8f;
            obj.GetComponent<Transform>().Rotate(0, 180, 0);
        }
        obj.GetComponent<Transform>().position = new Vector3(x, r, 1);
        StartCoroutine(createShark());
    }
}
