/*
 * Gives access to one ServicesManager component that survives scene loads. The first read of
 * Instance builds a GameObject, adds the component and marks it DontDestroyOnLoad.
 * OnApplicationQuit clears the static reference.
 */
using UnityEngine;

public class ServicesManager : MonoBehaviour
{
	//--------------------------------------------------------////--------------------------------------------------------
	//--------------------------------------------------------SINGLE--------------------------------------------------------
	//--------------------------------------------------------////--------------------------------------------------------
	private static ServicesManager _instance;
	public static ServicesManager Instance
	{
		get
		{
			// Unity's overloaded == also treats a destroyed component as null, so a destroyed
			// instance is replaced with a new one on the next read.
			if(_instance == null)
			{
				_instance = new GameObject("__ServicesManager").AddComponent<ServicesManager>();
				DontDestroyOnLoad(_instance.transform.gameObject);
			}
			return _instance;
		}
	}
	
	
	public void OnApplicationQuit() 
	{ 
		_instance = null; 
	}
	
	// ****************************************************************
	
	public void MakeSureManagerExist() {}

	// ****************************************************************

	void Start()
	{

	}
}
