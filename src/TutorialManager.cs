using UnityEngine;

/// <summary>
/// Neither method contains any code.
/// </summary>
public class TutorialManager : MonoBehaviour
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
