using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Empty component: both Unity callbacks have no body.
/// </summary>
public class NewMonoBehaviourScript : MonoBehaviour
{
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
