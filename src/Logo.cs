/*
 * After a two-second delay, Invoke calls LoadMainScreen, which loads the scene at build index 1.
 */
using UnityEngine;

public class Logo : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
        Invoke("LoadMainScreen",2f);
	}

    void LoadMainScreen()
    {
        Application.LoadLevel(1);
    }
	
}
