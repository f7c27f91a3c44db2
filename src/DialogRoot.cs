using UnityEngine;

/// <summary>
/// Start and Update are both empty, so this component adds no behavior.
/// </summary>
public class DialogRoot : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
