/*
 * Loads Scene01 three seconds after this object starts, calling StartGame by name through Invoke.
 */
using UnityEngine;

public class JoyIntroManager : MonoBehaviour
{
    void Start()
    {
        float timeToStart = 3;
        Invoke("StartGame", timeToStart);
    }

    void StartGame()
    {
        Application.LoadLevel("Scene01");
    }
}
