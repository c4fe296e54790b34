using UnityEngine;

/// <summary>
/// Marks boundary objects; fish and sharks destroy themselves on touching one.
/// </summary>
public class Wall : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
