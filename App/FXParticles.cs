/*
 * Pools particle-system instances for each registered effect and groups the effects into
 * categories that are loaded and unloaded together. Initialize gathers the effects through
 * RegisterPFX while a static flag is set, then builds one category item per PFXCategory value.
 * Loading a category creates a named container object under this component. Each of that
 * category's effects then fills a fixed-size slot array with inactive preloaded instances. The
 * Play methods reuse the first inactive instance or create new ones up to each effect's limit, and
 * coroutines poll until the particles die so they can deactivate the instance (freeing its slot)
 * or destroy a temporary copy. Initialize must run before any load, play or stop call, since all
 * of them iterate the arrays it builds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Manages the VFX using Shuriken (particle system) and plays the appropriate one for each event
/// 
/// notes:
/// - this script is the object to play VFX
/// - vfx can be grouped in PFXCategories to minimize load and unload
/// - Groups of VFX can be load/unloaded manually  (i.e: loading VFX for mobs in a cave in advance)
/// - Each VFX can have an required number of instances for preloading and a max number allowed in scene. They will be populated at Category Load.
/// </summary>


public class FXParticles : MonoBehaviour
{
	/// <summary>
	/// Holds the container object under which one category's effect instances are parented;
	/// isLoaded makes Load and Unload do nothing when repeated.
	/// </summary>
	class PFXCategoryItem
	{
		public PFXCategory categoryId{get; private set;}
		public bool isLoaded{get; private set;}
		public GameObject container{get; private set;}
		private Transform parent;

		public PFXCategoryItem(PFXCategory aCategoryId, GameObject aParent)
		{
			categoryId = aCategoryId;
			parent = aParent.transform;
			container = null;
			isLoaded = false;
		}

		public void Load()
		{
			if (!isLoaded)
			{
				// The name is found by indexing the enum's name list with the numeric value, which
				// matches only when PFXCategory values run 0, 1, 2… in declaration order, as
				// Initialize also requires.
				container = new GameObject(System.Enum.GetNames(typeof(PFXCategory))[(int)categoryId]);
				container.transform.parent = parent;
				isLoaded = true;
			}
		}

		public void Unload()
		{
			if (isLoaded)
			{
				// Destroying the container also destroys any instances still parented to it, which
				// is why the callers below unload the category's effects first so their slot
				// arrays are cleared.
				Destroy (container);
				container = null;

				isLoaded = false;
			}
		}
	}

	/// <summary>
	/// Pool for one effect: containers has maxLoadNumber slots, only the first currentlyLoaded are
	/// in use, and an instance counts as free while its GameObject is inactive.
	/// </summary>
	public class PFXItem
	{
		public PFX id {get; private set;}
		public PFXCategory categoryId {get; private set;}
		public Transform parent{get; private set;}
		private string particlesName;
		private GameObject[] containers;
		private int preloadNumber;
		private int maxLoadNumber;
		private int currentlyLoaded;

		public PFXItem(PFXCategory aCategoryId, PFX anId, string aParticlesName, int aPreloadNumber, int aMaxLoadNumber)
		{
			parent = null;
			id = anId;
			categoryId = aCategoryId;
			particlesName = aParticlesName;
			containers = null;
			preloadNumber = aPreloadNumber;
			maxLoadNumber = aMaxLoadNumber;
			currentlyLoaded = 0;
		}

		/// <summary>
		/// Loads the prefab from Resources again on every call and stores a new inactive instance
		/// in slot ix under the pool's parent.
		/// </summary>
		private void CreateNewContainer(int ix)
		{
			Transform prefab = Resources.Load(particlesName, typeof(Transform)) as Transform;
			Transform instance = (Transform)Instantiate (prefab);
			GameObject auxContainer = instance.gameObject;
			auxContainer.transform.parent = parent;

		    // With play on awake off, SetActive(true) in Play does not start the effect by itself;
		    // playback begins only with the explicit Play call after positioning.
		    setPlayOnAwake(auxContainer.particleSystem, false);

			auxContainer.SetActive (false);
			containers [ix] = auxContainer;
		}

	    //helps to disable play on awake in child particle systems
	    private void setPlayOnAwake(ParticleSystem s, bool v)
	    {
	        s.playOnAwake = v;
            // Enumerating a Transform visits direct children only; recursion reaches deeper
            // levels, but a child without a ParticleSystem is not descended into.
            foreach (Transform t in s.transform)
            {
                ParticleSystem c = t.GetComponent<ParticleSystem>();
                if (c != null)
                {
                    setPlayOnAwake(c, v);    
                }
            }
	    }


		/// <summary>
		/// Does nothing if already loaded, so existing instances and parent are kept. Example:
		/// preload 2, max 5 gives a 5-slot array with slots 0 and 1 holding inactive instances and
		/// currentlyLoaded 2; preloadNumber must not exceed maxLoadNumber.
		/// </summary>
		public void Load(GameObject aParent)
		{
			if (containers == null)
			{
				parent = aParent.transform;
				currentlyLoaded = 0;

				containers = new GameObject[maxLoadNumber];

				for (int i = 0; i < maxLoadNumber; i++)
				{
					containers[i] = null;
				}

				for (int i = 0; i < preloadNumber; i++)
				{
					CreateNewContainer(currentlyLoaded);
					currentlyLoaded++;
				}
			}
		}

		public void Unload()
		{
			if (containers != null)
			{
				// Only the first currentlyLoaded slots can hold instances.
				for (int i=0; i<currentlyLoaded; i++)
				{
					if (containers[i] != null)
					{
                        Destroy(containers[i]);
					
					}
					containers[i] = null;
				}

				containers = null;
				currentlyLoaded = 0;
				parent = null;
			}
		}

		/// <summary>
		/// Plays at a world position without changing the parent. Example: max 3, all 3 created and
		/// active, so no slot is free, nothing can grow, and null is returned with a log message.
		/// </summary>
		public GameObject Play(Vector3 position)
		{
			if (containers != null)
			{
				ParticleSystem active = null;

				for (int i=0; i<currentlyLoaded; i++)
				{
					// A GameObject destroyed elsewhere compares equal to null in Unity, so its
					// slot is refilled with a fresh inactive instance that is then picked as free.
					if (containers[i] == null)
					{
						CreateNewContainer(i);
					}

					if (!containers[i].activeSelf)
					{
						active = containers[i].particleSystem;
						break;
					}
				}

				// Grows the pool by one slot only when every used slot is busy and the limit is
				// not reached.
				if (active == null && currentlyLoaded < maxLoadNumber)
				{
					CreateNewContainer(currentlyLoaded);
					currentlyLoaded++;

					active = containers[currentlyLoaded - 1].particleSystem;
				}

				if (active != null)
				{
                    active.transform.position = position;
                    active.gameObject.SetActive(true);
					active.Play ();
					return active.gameObject;
				}
				else
				{
					Debug.Log("Can't play PFX " + id + ". No more instances allowed");
				}
			}
			else
			{
				Debug.LogError("Can't play PFX " + id + ". It's not loaded");
			}

            
			return null;
		}

		/// <summary>
		/// Same slot search as Play, but the instance is moved under the caller's transform with
		/// local position and identity rotation; PlayOwned puts it back under its former parent
		/// later.
		/// </summary>
		public GameObject Play(Transform parent, Vector3 position)
		{
			if (containers != null)
			{
				ParticleSystem active = null;

				for (int i=0; i<currentlyLoaded; i++)
				{
					if (containers[i] == null)
					{
						CreateNewContainer(i);
					}
					
					if (!containers[i].activeSelf)
					{
						active = containers[i].particleSystem;
						break;
					}
				}
				
				if (active == null && currentlyLoaded < maxLoadNumber)
				{
					CreateNewContainer(currentlyLoaded);
					currentlyLoaded++;
					
					active = containers[currentlyLoaded - 1].particleSystem;
				}
				
				if (active != null)
				{
					Transform tr = active.transform;
					// This is the parameter, which hides the parent property, so the instance goes
					// under the caller's transform rather than the pool's container.
					tr.parent = parent;
					tr.localPosition = position;
					tr.localRotation = Quaternion.identity;
					
					active.gameObject.SetActive(true);
					active.Play ();


					return active.gameObject;
				}
				else
				{
					Debug.Log("Can't play PFX " + id + ". No more instances allowed");
				}
			}
			else
			{
				Debug.LogError("Can't play PFX " + id + ". It's not loaded");
			}
			
			
			return null;
		}		

		/// <summary>
		/// Like Play, but when the effect is not loaded or the pool is full it instantiates an
		/// extra copy that is not stored in containers, so a known effect always returns an object.
		/// </summary>
		public GameObject PlayOneShot(Vector3 position)
		{
			if (containers != null)
			{
				ParticleSystem active = null;
				
				for (int i=0; i<currentlyLoaded; i++)
				{
					if (containers[i] == null)
					{
						CreateNewContainer(i);
					}
					
					if (!containers[i].activeSelf)
					{
						active = containers[i].particleSystem;
						break;
					}
				}
				
				if (active == null && currentlyLoaded < maxLoadNumber)
				{
					CreateNewContainer(currentlyLoaded);
					currentlyLoaded++;
					
					active = containers[currentlyLoaded - 1].particleSystem;
				}
				
				if (active != null)
				{
					active.transform.position = position;
					active.gameObject.SetActive(true);
					active.Play ();
					return active.gameObject;
				}
			}





            // If all were in use or if it isn't loaded,
            // instantiate a temporary particlesystem to play
            Transform prefab = Resources.Load(particlesName, typeof(Transform)) as Transform;
            Transform instance = (Transform)Instantiate(prefab);
            GameObject obj = instance.gameObject;
            obj.transform.parent = (FX.Particles.gameObject).transform;
            // Only the root system's play on awake is changed here, after instantiation, and the
            // copy is played immediately.
            ParticleSystem st = obj.particleSystem;
            st.playOnAwake = false;
            st.Play();
            return obj;
		}

		/// <summary>
		/// Stops, clears and deactivates every active instance, returning all slots to the free
		/// state; refilled slots stay inactive.
		/// </summary>
		public void Stop()
		{
			if (containers != null)
			{
				for (int i=0; i<currentlyLoaded; i++)
				{
					if (containers[i] == null)
					{
						CreateNewContainer(i);
					}

					if (containers[i].activeSelf)
					{
						containers[i].particleSystem.Stop();
						containers[i].particleSystem.Clear();
						containers[i].SetActive (false);
					}
				}
			}
		}

		/// <summary>
		/// True for any object not found in the used slots, including every object when the effect
		/// is not loaded.
		/// </summary>
		public bool IsTempObject(GameObject obj)
		{
			if (containers != null)
			{
				for (int i=0; i<currentlyLoaded; i++)
				{
					if (containers[i] == obj)
					{
						return false;
					}
				}
			}
			return true;
		}
	}

	/// <summary>
	/// Both stay null until Initialize builds them; pfxItems is in registration order.
	/// </summary>
	private PFXCategoryItem[] pfxCategories;
	private PFXItem[] pfxItems;


	//The new design provides a new way to register particles using code instead of hardcoded hand made tables.
	//The method RegisterPFX should is only free to be used from PFXData.RegisterParticleEffects.
	//Why like this? So intellisense works, used references to PFX are checked.
	static List<PFXItem> tempPfxItems;
	/// <summary>
	/// Opens the window in which RegisterPFX may append to tempPfxItems.
	/// </summary>
	private static bool registeringPFX = false;

	/// <summary>
	/// Lets PFXData.RegisterParticleEffects call RegisterPFX while the flag is set, then freezes
	/// the list into pfxItems. The null checks make a second call do nothing.
	/// </summary>
	internal void Initialize()
	{

		if ( pfxItems == null )
		{
			registeringPFX = true;
			tempPfxItems = new List<PFXItem>(10);

            //New way to register particles
		    PFXData.RegisterParticleEffects();

			registeringPFX = false;
			// Lookups scan pfxItems in order, so if an id is registered twice the first
			// registration is the one used.
			pfxItems = tempPfxItems.ToArray();
			tempPfxItems = null;
		}

		if ( pfxCategories == null )
		{
			int n = System.Enum.GetNames(typeof(PFXCategory)).Length;

			pfxCategories = new PFXCategoryItem[n];
			for (int i=0; i<n; i++)
			{
				pfxCategories[i] = new PFXCategoryItem((PFXCategory)i, gameObject);
			}
		}
	}

	//The new design provides a new way to register particles using code instead of hardcoded hand made tables.
	//The method RegisterPFX should is only free to be used from PFXData.RegisterParticleEffects.
	//Why like this? So intellisense works, used references to PFX are checked.
	public static void RegisterPFX(PFXCategory categoryId, PFX id, string assetName, int aPreloadNumber, int aMaxLoad)
	{
		// Calls outside the registration window are logged and dropped.
		if ( registeringPFX )
		{
			tempPfxItems.Add(new PFXItem(categoryId, id, assetName, aPreloadNumber, aMaxLoad));
		}
		else
		{
			Debug.LogError("RegisterPFX is only allowed to call in PFXData.RegisterParticleEffects");
		}
	}

	/// <summary>
	/// Loads the container first so each effect is parented under it; an effect already loaded
	/// keeps its earlier parent because PFXItem.Load does nothing then.
	/// </summary>
	public void LoadCategory(PFXCategory categoryId)
	{
		GameObject parent = null;
		foreach (PFXCategoryItem ct in pfxCategories)
		{
			if (ct.categoryId == categoryId)
			{
				if (!ct.isLoaded)
				{
					ct.Load();
				}
				parent = ct.container;
				break;
			}
		}

		foreach (PFXItem pfx in pfxItems)
		{
			if (pfx.categoryId == categoryId)
			{
				pfx.Load(parent);
			}
		}
	}

	/// <summary>
	/// Effects are unloaded before their container is destroyed so their slot arrays are cleared
	/// first.
	/// </summary>
	public void UnloadCategory(PFXCategory categoryId)
	{
		foreach (PFXItem pfx in pfxItems)
		{
			if (pfx.categoryId == categoryId)
			{
				pfx.Unload();
			}
		}

		foreach (PFXCategoryItem ct in pfxCategories)
		{
			if (ct.categoryId == categoryId)
			{
				if (ct.isLoaded)
				{
					ct.Unload();
				}
				break;
			}
		}
	}

	public void UnloadAllCategories()
	{
		foreach (PFXItem pfx in pfxItems)
		{
			pfx.Unload();
		}
		
		foreach (PFXCategoryItem ct in pfxCategories)
		{
			if (ct.isLoaded)
			{
				ct.Unload();
			}
		}
	}

	/// <summary>
	/// Makes the loaded set exactly the listed categories. Example: A and B loaded, called with [B,
	/// C]: A is unloaded, B kept, C loaded. An empty array unloads every loaded category. Effects
	/// of an unlisted category are unloaded only if that category itself is loaded.
	/// </summary>
	public void MakeSureCategoriesAreUp(PFXCategory[] categories)
	{
		GameObject parent = null;
		foreach (PFXCategoryItem ct in pfxCategories)
		{
			bool found = false;
			foreach (PFXCategory aCat in categories)
			{
				if (ct.categoryId == aCat)
				{
					found = true;
					if (!ct.isLoaded)
					{
						ct.Load();
					}
					parent = ct.container;

					foreach (PFXItem pfx in pfxItems)
					{
						if (pfx.categoryId == ct.categoryId)
						{
							pfx.Load(parent);
						}
					}
					break;
				}
			}

			if (!found)
			{
				if (ct.isLoaded)
				{
					foreach (PFXItem pfx in pfxItems)
					{
						if (pfx.categoryId == ct.categoryId)
						{
							pfx.Unload();
						}
					}

					ct.Unload();
				}
			}
		}
	}

	/// <summary>
	/// Returns null for NONE, for an unknown id (logged as an error) or when the pool is unloaded
	/// or full (logged by PFXItem). WaitForCompletion later deactivates the instance, freeing its
	/// slot.
	/// </summary>
	public GameObject Play(PFX pfxId, Vector3 position)
	{
		if (pfxId == PFX.NONE)
		{
			return null;
		}

		GameObject result = null;
		bool found = false;
		foreach (PFXItem pfx in pfxItems)
		{
			if (pfx.id == pfxId)
			{
				result = pfx.Play(position);
				found = true;
				break;
			}
		}
		if (result != null)
		{ 
			StartCoroutine(WaitForCompletion(result));
		}
		else if (!found)
		{
			Debug.LogError("PFX " + pfxId + " was not found on the dictionary");
		}

		return result;
	}

	/// <summary>
	/// pfxIds must not be empty: Range(0, 0) returns 0 and indexing then fails. The int overload
	/// excludes the upper bound, so each entry is equally likely.
	/// </summary>
	public void PlayRandom(PFX[] pfxIds, Vector3 position)
	{
		int random = UnityEngine.Random.Range (0, pfxIds.Length);
		Play (pfxIds[random], position);
	}

	/// <summary>
	/// PlayOneShot always yields an object for a known id; temporary copies are destroyed when
	/// finished, pooled ones only deactivated.
	/// </summary>
	public void PlayGuaranteed(PFX pfxId, Vector3 position)
	{
		if (pfxId == PFX.NONE)
		{
			return;
		}
		
		GameObject result = null;
		bool found = false;
		bool isTemp = false;
		foreach (PFXItem pfx in pfxItems)
		{
			if (pfx.id == pfxId)
			{
				result = pfx.PlayOneShot(position);
				isTemp = pfx.IsTempObject(result);
				found = true;
				break;
			}
		}
		if (result != null)
		{ 
			if (isTemp)
			{
				StartCoroutine(WaitForCompletionToDestroy(result));
			}
			else
			{
				StartCoroutine(WaitForCompletion(result));
			}
		}
		else if (!found)
		{
			Debug.LogError("PFX " + pfxId + " was not found on the dictionary");
		}
	}



	

	/// <summary>
	/// Records the pool parent before reparenting so the coroutine can move the instance back, and
	/// returns the ParticleSystem for the caller to control.
	/// </summary>
	public ParticleSystem PlayOwned(PFX pfxId, Transform parent, Vector3 localPosition)
	{
		if (pfxId == PFX.NONE)
		{
			return null;
		}
		
		GameObject result = null;
		Transform formerParent = null;
		bool found = false;
		foreach (PFXItem pfx in pfxItems)
		{
			if (pfx.id == pfxId)
			{
				formerParent = pfx.parent;
				result = pfx.Play(parent, localPosition);
				found = true;
				break;
			}
		}
		if (result != null)
		{ 
			StartCoroutine(WaitForCompletionOwned(result, formerParent));
			return result.particleSystem;
		}
		else if (!found)
		{
			Debug.LogError("PFX " + pfxId + " was not found on the dictionary");
		}
		return null;
	}

	
	/// <summary>
	/// Polls every half second; IsAlive(true) includes child systems. An instance stays active
	/// until the next poll, so an effect lasting 1.2 s is freed at 1.5 s.
	/// </summary>
	IEnumerator WaitForCompletionOwned(GameObject gameObjectThatPlays, Transform originalParent)
	{
        while (true)
        {
			yield return new WaitForSeconds(0.5f);
            
			if (gameObjectThatPlays == null)
			{
				// It was destroyed somewhere else
				break;
			}

			if (!gameObjectThatPlays.particleSystem.IsAlive(true))
            {
				// Reparent before deactivating so the pooled instance is back under its category
				// container for its next use.
				gameObjectThatPlays.transform.parent = originalParent;
				gameObjectThatPlays.SetActive(false);
                break;
            }
        }
    }
	
	IEnumerator WaitForCompletion(GameObject gameObjectThatPlays)
	{
        while (true)
        {
			yield return new WaitForSeconds(0.5f);
            
			if (gameObjectThatPlays == null)
			{
				// It was destroyed somewhere else
				break;
			}

			if (!gameObjectThatPlays.particleSystem.IsAlive(true))
            {
				gameObjectThatPlays.SetActive(false);
                break;
            }
        }
    }
	
	/// <summary>
	/// Used only for temporary copies from PlayOneShot, which are destroyed rather than returned to
	/// a pool.
	/// </summary>
	IEnumerator WaitForCompletionToDestroy(GameObject gameObjectThatPlays)
	{
        while (true)
        {
			yield return new WaitForSeconds(0.5f);

			if (!gameObjectThatPlays.particleSystem.IsAlive(true))
            {
                Destroy(gameObjectThatPlays);
                break;
            }
        }
    }

    /// <summary>
    /// Stops every instance of one effect; an unknown id is logged.
    /// </summary>
    public void Stop(PFX pfxId)
    {
		if (pfxId == PFX.NONE)
		{
			return;
		}

		bool found = false;
		foreach (PFXItem pfx in pfxItems)
		{
			if (pfx.id == pfxId)
			{
				pfx.Stop();
				found = true;
				break;
			}
		}
		if (!found)
		{
			Debug.LogError("PFX " + pfxId + " was not found on the dictionary");
		}
    }

	public void StopAll()
	{
		foreach (PFXItem pfx in pfxItems)
		{
			pfx.Stop();
		}
	}
}
