/*
 * Keeps this overlay object and the scene's EventSystem alive across scene loads.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OverlayHandler : MonoBehaviour
{
    void Awake()
    {
        // Persist across scenes.
        DontDestroyOnLoad(gameObject);
        // Expects an EventSystem in the first scene this overlay wakes in.
        DontDestroyOnLoad(FindObjectOfType<EventSystem>().gameObject);
    }
}
