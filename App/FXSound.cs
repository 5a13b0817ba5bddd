using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// SoundFX Object
/// </summary>
public class FXSound : MonoBehaviour
{
	// Data
	// An array of SFX categories
	private SFXCategoryItem[]  sfxCategories = null;
	private SFXItem[]          sfxItems      = null;
	
	static private List<SFXItem> tempSfxItems = null;
	private float sfxMasterVolume = 1f;
	
	public bool isSfxEnabled { get; private set; }
	
	/// <summary>
	/// Initialize all data we need for the FXSound
	/// </summary>
	internal void Initialize()
	{
		isSfxEnabled = true;
		
		// Make sure we have all the SFXs registered
		if (sfxItems == null)
		{
			registeringSFX = true;
			
			// RegisterSFX only accepts entries while registeringSFX is true, so the list must
			// exist and the flag be raised before SFXData.RegisterSoundEffects runs.
			tempSfxItems = new List<SFXItem>(10);	// A good baseline of sounds
			SFXData.RegisterSoundEffects();			// Where data lives
			
			// Lowered again so any later RegisterSFX call is rejected with an error instead of
			// growing a list that is no longer read.
			registeringSFX = false;
			
			// The registered list becomes a fixed array for the lifetime of this object; lookups
			// are linear scans in registration order, so with duplicate ids only the first match
			// is used.
			sfxItems = tempSfxItems.ToArray();
			tempSfxItems = null;
		}
		
		
		if (sfxCategories == null)
		{
			// We need to setup the SFX Categories
			// Get all that categories
			int count = System.Enum.GetNames(typeof(SFXCategory)).Length;
			
			// Set a SFX container for each of them
			sfxCategories = new SFXCategoryItem[count];
			for (int i = 0; i < count; i++)
			{
				// Assumes SFXCategory values run 0..count-1 without gaps, since the loop index is
				// cast straight to the enum.
				sfxCategories[i] = new SFXCategoryItem((SFXCategory)i, gameObject);
			}
		}
	}
	
	/// <summary>
	/// Static so the static RegisterSFX can see it; it is only true inside Initialize while the
	/// registration call runs.
	/// </summary>
	static private bool registeringSFX = false;
	
	/// <summary>
	/// Stores the data to register the SFX Item
	/// </summary>
	/// <param name="categoryId">Parent category</param>
	/// <param name="id">Id of the sfx</param>
	/// <param name="assetName">Location on Resources folder</param>
	/// <param name="aPreloadNumber">Number of object that will be created from the beginning of the category (max)</param>
	/// <param name="aMaxLoad">Number of object that the category allow you to create (max)</param>
	public static void RegisterSFX(SFXCategory categoryId, SFX id, string assetName, int aPreloadNumber, int aMaxLoad)
	{
		if (registeringSFX)
		{
			tempSfxItems.Add(new SFXItem(categoryId, id, assetName, aPreloadNumber, aMaxLoad));
		}
		else
		{
			Debug.LogError("RegisterSFX is only allowed to call in SFXData.RegisterSoundEffects");
		}
	}
	
	#region Loading Assets
	
	/// <summary>
	/// Starts loads all the SFX in the category
	/// </summary>
	/// <param name="categoryId">Category to load</param>
	public void LoadCategory(SFXCategory categoryId)
	{
		// Get the Sfx Category
		GameObject categoryContainer = null;
		foreach (SFXCategoryItem category in sfxCategories)
		{
			if (category.categoryId == categoryId)
			{
				// Found it
				
				// Load it if it's not loaded yet
				if (!(category.isLoaded)) { category.Load(); }
				
				// Save the container to pass to the SFX
				categoryContainer = category.container;
				break;
			}
		}
		
		// With sound disabled only the category container is created; the items are loaded later
		// by SetEnabled(true), which walks loaded categories.
		if (isSfxEnabled)
		{
			// Now lets load the SFX
			foreach (SFXItem sfx in sfxItems)
			{
				if (sfx.categoryId == categoryId)
				{
					// It belongs to the category
					// Load it
					sfx.Load(categoryContainer);
				}
			}
		}
	}
	
	/// <summary>
	/// Unloads all sfx in the category
	/// </summary>
	/// <param name="categoryId">Category to unload</param>
	public void UnloadCategory(SFXCategory categoryId)
	{
		// Unload all the SFX
		foreach (SFXItem sfx in sfxItems)
		{
			// Is belongs to this category?
			if (sfx.categoryId == categoryId)
			{
				// Unload it
				sfx.Unload();
			}
		}
		
		
		// Unload the category itself
		foreach (SFXCategoryItem category in sfxCategories)
		{
			if (category.categoryId == categoryId)
			{
				// This is it
				if (category.isLoaded)
				{
					category.Unload();
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Unloads all SFX in all the categories
	/// </summary>
	public void UnloadAllCategories()
	{
		// Traverse all the sfxItems and unload them
		foreach (SFXItem sfx in sfxItems)
		{
			sfx.Unload();
		}
		
		
		// Unload the categories now
		foreach (SFXCategoryItem category in sfxCategories)
		{
			if (category.isLoaded)
			{
				category.Unload();
			}
		}
	}
	
	/// <summary>
	/// Checks that we have all the sound needed for this situation
	/// </summary>
	/// <param name="categories">List of categories that should be loaded</param>
	public void MakeSureCategoriesAreUp(SFXCategory[] categories)
	{
		// Reassigned for each category that should be loaded, so the items always receive their
		// own category's container.
		GameObject categoryContainer = null;
		// Check the categories
		foreach (SFXCategoryItem loadedCategory in sfxCategories)
		{
			bool shouldBeLoaded = false;
			foreach (SFXCategory catId in categories)
			{
				if (loadedCategory.categoryId == catId)
				{
					shouldBeLoaded = true;
					// It should be load, make sure it already is
					
					if (!loadedCategory.isLoaded) { loadedCategory.Load(); }
					categoryContainer = loadedCategory.container;
					
					if (isSfxEnabled)
					{
						// And make sure all the sfx in this category are loaded
						foreach (SFXItem sfx in sfxItems)
						{
							if (sfx.categoryId == loadedCategory.categoryId)
							{
								// This sfx belongs to the category
								sfx.Load(categoryContainer);
							}
						}
					}
					
					break;
				}
			}
			
			// Categories absent from the requested list are torn down: items first, then the
			// container that parents them.
			if (!shouldBeLoaded && loadedCategory.isLoaded)
			{
				foreach (SFXItem sfx in sfxItems)
				{
					if (sfx.categoryId == loadedCategory.categoryId)
					{
						sfx.Unload();
					}
				}
				
				loadedCategory.Unload();
			}
		}
	}
	
	/// <summary>
	/// An intance that knows and controls the sfx's category
	/// </summary>
	private class SFXCategoryItem
	{
		public SFXCategory categoryId { get; private set; }
		public bool isLoaded    { get; private set; }
		public GameObject container { get; private set; }
		private Transform parent;
		
		/// <summary>
		/// Constructor for the SFX FXSound Object
		/// </summary>
		/// <param name="aCategoryId">Identifier of the Category</param>
		/// <param name="aParent">Reference to the FX gameObject which contains all FXs</param>
		public SFXCategoryItem(SFXCategory aCategoryId, GameObject aParent)
		{
			categoryId = aCategoryId;
			parent = aParent.transform;
			
			container = null;
			isLoaded = false;
		}
		
		/// <summary>
		/// Load the category
		/// </summary>
		public void Load()
		{
			if (!isLoaded)
			{
				// The container is named after the enum member, found by indexing the name array
				// with the enum's integer value.
				container = new GameObject(System.Enum.GetNames(typeof(SFXCategory))[(int)categoryId]);
				container.transform.parent = parent;
				
				isLoaded = true;
			}
		}
		
		/// <summary>
		/// Unload this category
		/// </summary>
		public void Unload()
		{
			if (isLoaded)
			{
				// Item instances are children of this container, so destroying it also removes
				// them; callers unload the items first so they drop their references.
				Destroy(container);
				container = null;
				
				isLoaded = false;
			}
		}
		
	}
	
	/// <summary>
	/// Contains info for each of the SFX
	/// </summary>
	public class SFXItem : Object
	{
		// Category this SFX belongs to, and id
		public SFX id { get; private set; }
		public SFXCategory categoryId { get; private set; }
		public float volume;
		
		// Name of the sound
		private string soundName;
		
		// Location where the sound will be played
		private Transform         parent;
		// Container (GameObject) where all instances of this SFX will live
		private GameObject[]      containers;
		
		// Number of instances to start preload
		private int preloadNumber;
		
		/// <summary>
		/// Size of the instance pool; Play never creates more than this many, so at most
		/// maxLoadNumber copies of this SFX sound at once.
		/// </summary>
		private int maxLoadNumber;
		private int currentlyLoaded;
		
		/// <summary>
		/// Registers a SFX, but doesn't preload it.
		/// </summary>
		/// <param name="aCategoryId">What category this SFX belongs to</param>
		/// <param name="anId">SFX Id</param>
		/// <param name="aSoundName">Name of the sound in the Resources folder</param>
		/// <param name="aPreloadNumber">Number of instances to preload at the beginning</param>
		public SFXItem(SFXCategory aCategoryId, SFX anId, string aSoundName, int aPreloadNumber, int aMaxLoadNumber)
		{
			id              = anId;
			categoryId      = aCategoryId;
			volume          = 1f;
			soundName       = aSoundName;
			containers      = null;
			preloadNumber   = aPreloadNumber;
			maxLoadNumber   = aMaxLoadNumber;
			currentlyLoaded = 0;
		}
		
		private void CreateNewContainer()
		{
			GameObject container = new GameObject(soundName);
			container.transform.parent = parent;
			
			AudioSource audioContainer = container.AddComponent<AudioSource>();
			AudioClip   audioClip      = null;
			
			audioClip = Resources.Load(soundName, typeof(AudioClip)) as AudioClip;
			if (audioClip == null)
			{
				Debug.LogError("Cannot load sound clip: " + soundName);
			}
			
			audioContainer.playOnAwake = false;
			audioContainer.volume      = volume;
			audioContainer.clip        = audioClip;
			
			// Inactive means free: Play picks the first inactive instance, and WaitForCompletion
			// deactivates it once the clip ends.
			container.SetActive(false);
			
			// Fills the next free slot; callers must keep currentlyLoaded below maxLoadNumber or
			// this index runs past the array.
			containers[currentlyLoaded] = container;
			++currentlyLoaded;
		}
		
		/// <summary>
		/// Load the SFX, preparing the instances
		/// </summary>
		/// <param name="aParent">Container for all instances of this SFX</param>
		public void Load(GameObject aParent)
		{
			if (containers == null)
			{
				currentlyLoaded = 0;
				parent      = aParent.transform;
				// Slots are sized for the maximum, but only preloadNumber are filled now; the rest
				// are created on demand by Play. Example: preload 1, max 3 gives one instance now
				// and up to two more later.
				containers  = new GameObject[maxLoadNumber];
				for (int i = 0; i < maxLoadNumber; i++)
				{
					containers[i] = null;
				}
				
				for (int i = 0; i < preloadNumber; i++)
				{
					CreateNewContainer();
				}
			}
		}
		
		/// <summary>
		/// Unload the SFX, destroy the instances
		/// </summary>
		public void Unload()
		{
			if (containers != null)
			{
				// Remove all instances
				for (int i = 0; i < currentlyLoaded; i++)
				{
					Destroy(containers[i]);
					containers[i] = null;
				}
				
				containers   = null;
				
				currentlyLoaded = 0;
				
				parent       = null;
			}
		}
		
		/// <summary>
		/// Plays the SFX
		/// </summary>
		public GameObject Play(float masterVolume)
		{
			// A null pool means not loaded; this also happens whenever sound is disabled, since
			// SetEnabled(false) unloads every item.
			if (containers != null)
			{
				AudioSource audioSource = null;
				for (int i = 0; i < currentlyLoaded; i++)
				{
					if (!containers[i].activeSelf)
					{
						// Use this one
						audioSource = containers[i].GetComponent<AudioSource>();
						break;
					}
				}
				
				// Check if we can create a new one
				if (audioSource == null && currentlyLoaded < maxLoadNumber)
				{
					CreateNewContainer();
					audioSource = containers[currentlyLoaded - 1].GetComponent<AudioSource>();
				}
				
				
				if (audioSource != null)
				{
					// Play the sound
					audioSource.gameObject.SetActive(true);
					// Volume is applied at play time, so SetVolume, SetCategoryVolume and
					// SetMasterVolume affect the next play, not sounds already playing.
					audioSource.volume = volume * masterVolume;
					audioSource.Play();
					return audioSource.gameObject;
				}
				else
				{
					// With every pooled instance busy and the pool at its maximum, the sound is
					// dropped rather than interrupting one already playing.
					Debug.Log("SFX " + id + " skipped. No more instances allowed");
				}
			}
			else
			{
				Debug.LogError("Can't play SFX " + id + ". It's not loaded");
			}
			return null;
		}
		
		public bool IsLoaded()
		{
			if (containers != null)
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Plays the SFX trying to load more instances if needed.
		/// </summary>
		public GameObject PlayOneShot(float masterVolume)
		{
			if (containers != null)
			{
				AudioSource audioSource = null;
				// we can: either play the normal way or create a new one
				
				// First try to see if there is any Audio clip non in use
				for (int i = 0; i < currentlyLoaded; i++)
				{
					if (!containers[i].activeSelf)
					{
						// Use this one
						audioSource = containers[i].GetComponent<AudioSource>();
						break;
					}
				}
				
				// Check if we can create a new one
				if (audioSource == null && currentlyLoaded < maxLoadNumber)
				{
					CreateNewContainer();
					audioSource = containers[currentlyLoaded - 1].GetComponent<AudioSource>();
				}
				
				
				if (audioSource != null)
				{
					// Play the sound
					audioSource.gameObject.SetActive(true);
					audioSource.volume = volume * masterVolume;
					audioSource.Play();
					return audioSource.gameObject;
				}
			}
			
			// if that's not the case, we need to create a TEMPORARY new one
			
			GameObject container = new GameObject(soundName);
			// The temporary object is parented to the sound root, not the category container, so
			// unloading a category does not remove it.
			container.transform.parent = FX.Sound.gameObject.transform;	// Hotfix
			
			AudioSource audioContainer = container.AddComponent<AudioSource>();
			AudioClip   audioClip      = null;
			
			audioClip = Resources.Load(soundName, typeof(AudioClip)) as AudioClip;
			if (audioClip == null)
			{
				Debug.LogError("Cannot load sound clip: " + soundName);
			}
			
			audioContainer.playOnAwake = false;
			audioContainer.volume      = volume * masterVolume;
			audioContainer.clip        = audioClip;
			
			// Left active and outside the pool; the caller must destroy it when the clip ends,
			// which PlayGuaranteed does through IsTempObject.
			audioContainer.Play();
			return container;
		}
		
		public bool IsTempObject(GameObject obj)
		{
			if (containers != null)
			{
				for (int i = 0; i < currentlyLoaded; i++)
				{
					if (containers[i] == obj)
					return false;
				}
			}
			// Any object not found among the pooled instances counts as temporary, including every
			// object made while the pool is unloaded.
			return true;
		}
	}
	
	#endregion
	
	#region Control
	
	/// <summary>
	/// Plays the given SFX
	/// </summary>
	/// <param name="sfxId">Sfx.</param>
	public void Play(SFX sfxId)
	{
		if (!isSfxEnabled)
		{
			return;
		}
		
		// Skip none
		if (sfxId == SFX.None)
		{
			return;
		}
		
		GameObject go        = null;
		bool       wasFound  = false;
		
		// Search for the sfx
		foreach (SFXItem sfx in sfxItems)
		{
			if (sfx.id == sfxId)
			{
				go = sfx.Play(sfxMasterVolume);
				wasFound = true;
				break;
			}
		}
		
		// Start checking if the 'go' gameobject has a value and we can set it as inactive when the animation is ended
		if (go != null)
		{
			// Frees the pooled instance after the clip length so later Play calls can reuse it.
			StartCoroutine(WaitForCompletion(go));
		}
		
		// Check if the sfx was found or not
		if (!wasFound)
		{
			Debug.LogError("SFX " + sfxId + " was not found on the dictionary");
		}
	}
	
	/// <summary>
	/// Checks whether the given SFX is loaded
	/// </summary>
	/// <param name="sfxId">SFX Id.</param>
	public bool IsLoaded(SFX sfxId)
	{
		if (!isSfxEnabled)
		{
			return false;
		}
		
		if (sfxId == SFX.None)
		{
			return false;
		}
		
		bool wasFound = false;
		
		// Search for the sfx
		foreach (SFXItem sfx in sfxItems)
		{
			if (sfx.id == sfxId && sfx.IsLoaded())
			{
				wasFound = true;
				break;
			}
		}
		
		return wasFound;
	}
	
	/// <summary>
	/// Selects a random SFX from the given list and plays it (non guaranteed)
	/// </summary>
	/// <param name="sfxIds">Array of SFX to be selected from</param>
	public void PlayRandom(SFX[] sfxIds)
	{
		// Random.Range with int bounds excludes the max, so every index is valid; an empty array
		// would make it throw.
		int i = Random.Range(0, sfxIds.Length);
		Play(sfxIds[i]);
	}
	
	/// <summary>
	/// Plays the given SFX (guaranteed)
	/// </summary>
	/// <param name="sfxId">SFX Id.</param>
	public void PlayGuaranteed(SFX sfxId)
	{
		if (!isSfxEnabled) { return; }
		
		if (sfxId == SFX.None)
		{
			// Skip none
			return;
		}
		
		GameObject go        = null;
		bool       wasFound  = false;
		bool       isTemp    = false;
		
		// Search for the sfx
			foreach (SFXItem sfx in sfxItems)
		{
			if (sfx.id == sfxId)
			{
				go = sfx.PlayOneShot(sfxMasterVolume);
				
				// Decides cleanup: pooled instances are only deactivated, temporary ones must be
				// destroyed or they accumulate.
				isTemp = sfx.IsTempObject(go);
				wasFound = true;
				break;
			}
		}
		
		// Start checking if the gameobject has a value and we can set it as inactive when the animation is ended
		if (go != null)
		{
			if (isTemp)
			{
				StartCoroutine(WaitForCompletionToDestroy(go));
			}
			else
			{
				StartCoroutine(WaitForCompletion(go));
			}
		} // End if IF for if go has a value
		
		// Check if the sfx was found or not
		if (!wasFound)
		{
			Debug.LogError("SFX " + sfxId + " was not found on the dictionary");
		}
	}
	
	/// <summary>
	/// Sets the master volume (affects all sounds)
	/// </summary>
	/// <param name="newVolume">Volume percentage (0-1)</param>
	public void SetMasterVolume(float newVolume)
	{
		sfxMasterVolume = newVolume;
	}
	
	/// <summary>
	/// Waits for completion to make the gameObjectThatPlays be inactive
	/// </summary>
	/// <returns>The for completion.</returns>
	/// <param name="gameObjectThatPlays">Game object that plays.</param>
	IEnumerator WaitForCompletion(GameObject gameObjectThatPlays)
	{
		// The wait is taken from the clip length at start; a null clip (failed load) would throw
		// here.
		yield return new WaitForSeconds(gameObjectThatPlays.GetComponent<AudioSource>().clip.length);
		
		// Unity's overloaded null check catches an object destroyed during the wait, such as by a
		// category unload.
		if (gameObjectThatPlays != null)
		{
			gameObjectThatPlays.SetActive(false);
		}
	}
	
	/// <summary>
	/// Waits for completion to destroy the gameobject that plays
	/// </summary>
	/// <returns>The for completion to destroy.</returns>
	/// <param name="gameObjectThatPlays">Game object that plays.</param>
	IEnumerator WaitForCompletionToDestroy(GameObject gameObjectThatPlays)
	{
		yield return new WaitForSeconds(gameObjectThatPlays.GetComponent<AudioSource>().clip.length);
		
		if (gameObjectThatPlays != null)
		{
			Destroy(gameObjectThatPlays);
		}
	}
	
	/// <summary>
	/// Sets the volume for all SFX in a category
	/// </summary>
	/// <param name="categoryId">Category to set it to</param>
	/// <param name="newVolume">Volume percentage (0-1)</param>
	public void SetCategoryVolume(SFXCategory categoryId, float newVolume)
	{
		// Search for all sfx in this category and set their volume
		foreach (SFXItem sfx in sfxItems)
		{
			if (sfx.categoryId == categoryId)
			{
				sfx.volume = newVolume;
			}
		}
	}
	public void SetVolume(SFX sfxId, float newVolume)
	{
		if (sfxId == SFX.None)
		{
			return;
		}
		
		// Search for the sfx and set its volume
		foreach (SFXItem sfx in sfxItems)
		{
			if (sfx.id == sfxId)
			{
				sfx.volume = newVolume;
				break;
			}
		}
	}
	
	public void SetEnabled(bool isEnabled)
	{
		// Disabling unloads only the items, keeping category containers, so enabling again can
		// reload each item into its existing container.
		isSfxEnabled = isEnabled;
		
		if (isSfxEnabled)
		{
			foreach (SFXCategoryItem category in sfxCategories)
			{
				if (category.isLoaded)
				{
					foreach (SFXItem sfx in sfxItems)
					{
						if (sfx.categoryId == category.categoryId)
						{
							// This sfx belongs to the category
							sfx.Load(category.container);
						}
					}
				}
			}
		}
		else
		{
			foreach (SFXItem sfx in sfxItems)
			{
				sfx.Unload();
			}
		}
	}
	
	#endregion
}
