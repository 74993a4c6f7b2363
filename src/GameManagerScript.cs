using UnityEngine;

/// <summary>
/// Has no behaviour yet.
/// </summary>
public class GameManagerScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }
}
