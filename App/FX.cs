/*
 * Gives lazy, shared access to the sound, music and particle components. Whichever getter runs
 * first creates a root object "__FXManager" that is kept across scene loads. Each getter then
 * creates its own child object once, adds its component, parents it under the root and calls
 * Initialize, and later calls return that same instance.
 */
using UnityEngine;




public static class FX  {


	private static FXSound sfxInstance = null;
	private static FXMusic musicInstance = null;
	private static FXParticles particlesInstance = null;
	private static GameObject instance = null;

	public static FXSound Sound {

		get {

			// Unity's overloaded null test also treats a destroyed object as null, so a lost root
			// or child is rebuilt on the next access.
			if(instance == null) {
				instance = new GameObject("__FXManager");
				GameObject.DontDestroyOnLoad(instance);
			}

			if(sfxInstance == null) {
				sfxInstance = new GameObject("Sound").AddComponent<FXSound>();
				sfxInstance.transform.parent = instance.transform;
				sfxInstance.Initialize();
			}


			return sfxInstance;
		}
	}

	public static FXMusic Music {
		
		get {
			
			if(instance == null) {
				instance = new GameObject("__FXManager");
				GameObject.DontDestroyOnLoad(instance);
			}
			
			if(musicInstance == null) {
				musicInstance = new GameObject("Music").AddComponent<FXMusic>();
				musicInstance.transform.parent = instance.transform;
				musicInstance.Initialize();
			}
			
			
			return musicInstance;
		}

	}

	public static FXParticles Particles {

		get {
			
			if(instance == null) {
				instance = new GameObject("__FXManager");
				GameObject.DontDestroyOnLoad(instance);
			}
			
			if(particlesInstance == null) {
				particlesInstance = new GameObject("Particles").AddComponent<FXParticles>();
				particlesInstance.transform.parent = instance.transform;
				particlesInstance.Initialize();
			}
			
			
			return particlesInstance;
		}
		
	}


}
