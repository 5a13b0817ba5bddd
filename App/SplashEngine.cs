/*
 * Sets the frame rate and time settings, waits a tenth of a second, then loads the main scene.
 */
using UnityEngine;
using System.Collections;

public class SplashEngine : MonoBehaviour 
{
    IEnumerator Start()
    {
		Application.targetFrameRate = 60;
		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.05f;

		yield return new WaitForSeconds(0.1f);
		
		// Start game
		Application.LoadLevel("sceneMain");
			
		yield return 0;
	}
}
