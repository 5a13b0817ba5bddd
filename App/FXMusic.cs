using System;
using System.Collections;
using UnityEngine;


/// <summary>
/// Music container
/// </summary>
/// 
public class FXMusic : MonoBehaviour {

    public delegate void FXMusicCallback();

    private GameObject      container;                   // container to hold one music clip (used for single music) 
    private AudioSource     currentAudioSource;          // music clip source
    private String          currentMusicAssetName;       // for the case if single music settings was not installed at first (when Music is disabled)
    private bool            isPlaylistMode;              // playlist or single music?
    private bool            playlistShuffled;
    private bool            preloadAllClipsInPlaylist;
    private bool            isPlaylistLooped;
    private GameObject[]    playlistClipsContainers;     // container to hold all music clips in playlist (used if clips are preloaded altogether in playlist mode) 
    private String[]        playlistClipsNames;          // for the playlist mode (when Music is disabled)
    /// <summary>
    /// Index into playlistClipsNames and, when preloaded, into playlistClipsContainers; both arrays
    /// stay in the same order.
    /// </summary>
    private int             currentPlaylistItem;


    // tweens

    private GoTween _tweenVolume;

	// getters/setters
    /// <summary>
    /// Is music enabled?
    /// </summary>
    public bool isMusicEnabled { get; private set; }

    /// <summary>
    /// Is music initialized?
    /// </summary>
    public bool isLoaded { get; private set; }

    /// <summary>
    /// Is music paused?
    /// </summary>
    public bool isPaused { get; private set; }

    private float _volume = 1f;
    /// <summary>
    /// Music volume
    /// </summary>
    public float volume { get { return _volume; } set { _volume = value;  SetVolume(); } }


    // --------------------------------------------
    // INTERFACE
    // 
    
    /// <summary>
    /// Initialize music settings
    /// </summary>
    /// 
    internal void Initialize()
    {
        // Music starts enabled at full volume. The field is set directly, so no source is touched
        // here.
        isMusicEnabled = true;
        _volume = 1;
    }
    
    /// <summary>
    /// Checks if a single music is up, load or reload otherwise
    /// </summary>
    /// <param name="musicAssetName"> Short music name or path and name relative to "Resources" folder </param>
    /// <returns>Returns true if a music is playing now, false otherwise</returns>
    public bool MakeSureSingleIsUp(String musicAssetName)
    {
        bool isSameLoaded = false;
        if (isLoaded && !isPlaylistMode && currentMusicAssetName == musicAssetName)
        {
            isSameLoaded = true;
        }
        if (!isSameLoaded)
        {
            LoadSingle(musicAssetName);
        }

        // After a fresh load this is always false, because loading never starts playback; the
        // caller must call PlayLooped or PlayOnce.
        if (isSameLoaded)
        {
            return IsPlaying();
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Checks if a playlist is up, load or reload otherwise
    /// </summary>
    /// <param name="musicAssetNames"> Array with short music names or paths and names relative to "Resources" folder </param>
    /// <param name="shuffle"> 
    ///     Shuffle playlist items (useful when you use all available clips overall, so it's necessary 
    ///     not to load skipped clips)
    /// </param>
    /// <param name="preloadAll">
    ///     Preload all clips in the playlist (requires more memory, but good for playlists of not longer than 2-3 items) 
    /// </param>
    /// <returns>Returns true if a music is playing now, false otherwise</returns>
    public bool MakeSurePlaylistIsUp(String[] musicAssetNames, bool shuffle, bool preloadAll)
    {
        bool isSameLoaded = false;
        // Names are compared by membership, not order, because the stored copy may have been
        // shuffled. A name counts as included when the stored copy holds it as often as the
        // request does, so duplicate names must match in number too.
        if (isLoaded && isPlaylistMode && playlistShuffled == shuffle && preloadAllClipsInPlaylist == preloadAll && playlistClipsNames.Length == musicAssetNames.Length)
        {
            int inclusionsCount = 0;
            for (int i = 0; i < musicAssetNames.Length; i++)
            {
                int difference = 0;
                for (int j = 0; j < playlistClipsNames.Length; j++)
                {
                    if (playlistClipsNames[j] == musicAssetNames[i])
                    {
                        difference++;
                    }
                    if (musicAssetNames[j] == musicAssetNames[i])
                    {
                        difference--;
                    }
                }
                if (difference == 0)
                {
                    inclusionsCount++;
                }
            }

            if (inclusionsCount == musicAssetNames.Length)
            {
                isSameLoaded = true;
            }
        }
        // A one-item list is loaded as single music, so it is up when that music is.
        else if (isLoaded && !isPlaylistMode && musicAssetNames != null && musicAssetNames.Length == 1 && currentMusicAssetName == musicAssetNames[0])
        {
            isSameLoaded = true;
        }
        if (!isSameLoaded)
        {
            LoadPlaylist(musicAssetNames, shuffle, preloadAll);
        }

        if (isSameLoaded)
        {
            return IsPlaying();
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Load a single music clip
    /// </summary>
    /// <param name="musicAssetName"> Short music name or path and name relative to "Resources" folder </param>
    public void LoadSingle(String musicAssetName)
    {
        if (isLoaded)
        {
            Unload();
        }

        isPlaylistMode = false;
	    // The name is kept even while music is disabled, so SetEnabled(true) can rebuild the
	    // container later.
	    currentMusicAssetName = musicAssetName;

        if (isMusicEnabled)
        {
            container = new GameObject(musicAssetName);
            container.transform.parent = transform;

            currentAudioSource = container.AddComponent<AudioSource>();
            AudioClip clip = Resources.Load(musicAssetName, typeof(AudioClip)) as AudioClip;
            if (clip == null)
            {
                Debug.LogError("Cannot load music clip: " + musicAssetName);
            }
            currentAudioSource.playOnAwake = false;
            currentAudioSource.volume = volume;
            currentAudioSource.clip = clip;
            // Containers stay inactive until a play call activates them.
            container.SetActive(false);
        }

        // "Loaded" means the settings are stored. It is set even when music is disabled and no
        // GameObject exists.
        isLoaded = true;
        isPaused = false;
    }
    
    /// <summary>
    /// Initialize music playlist settings
    /// </summary>
    /// <param name="musicAssetNames"> Array with short music names or paths and names relative to "Resources" folder </param>
    /// <param name="shuffle"> 
    ///     Shuffle playlist items (useful when you use all available clips overall, so it's necessary 
    ///     not to load skipped clips)
    /// </param>
    /// <param name="preloadAll">
    ///     Preload all clips in the playlist (requires more memory, but good for playlists of not longer than 2-3 items) 
    /// </param>
    public void LoadPlaylist(String[] musicAssetNames, bool shuffle, bool preloadAll)
    {
        if (isLoaded)
        {
            Unload();
        }

        // After an empty or null list, the previous music has already been unloaded and nothing
        // new is loaded.
        if (musicAssetNames == null || musicAssetNames.Length == 0)
        {
            Debug.LogError("Playlist should not be empty");
            return;
        }
        else if (musicAssetNames.Length == 1)       // consider single music
        {
            LoadSingle(musicAssetNames[0]);
            return;
        }

        isPlaylistMode = true;
        playlistShuffled = shuffle;
        // This is a copy, so shuffling never reorders the caller's array.
        playlistClipsNames = new String[musicAssetNames.Length];
        for (int i = 0; i < musicAssetNames.Length; i++)
        {
            playlistClipsNames[i] = musicAssetNames[i];
        }
        if (playlistShuffled)
        {
            ShufflePlaylist();
        }
        currentPlaylistItem = 0;
        preloadAllClipsInPlaylist = preloadAll;

        // choose a mode: preload all clips or load clips as-needed
        if (isMusicEnabled) {
            if (preloadAllClipsInPlaylist) {

                // Preload mode keeps one inactive container per item and activates only the
                // current one while it plays.
                playlistClipsContainers = new GameObject[playlistClipsNames.Length];
                for (int i = 0; i < playlistClipsNames.Length; ++i) {
                    GameObject itemContainer = new GameObject(playlistClipsNames[i]);
                    itemContainer.transform.parent = transform;
                    AudioSource audioSource = itemContainer.AddComponent<AudioSource>();
                    AudioClip clip = Resources.Load(playlistClipsNames[i], typeof(AudioClip)) as AudioClip;
                    if (clip == null)
                    {
                        Debug.LogError("Cannot load music clip: " + playlistClipsNames[i]);
                    }
                    audioSource.playOnAwake = false;
                    audioSource.volume = volume;
                    audioSource.clip = clip;
                    itemContainer.SetActive(false);
                    playlistClipsContainers[i] = itemContainer;
                }
            }
            else {
                // In as-needed mode only the current item's clip is loaded, into the single shared
                // container.
                container = new GameObject(playlistClipsNames[currentPlaylistItem]);
                container.transform.parent = transform;
                currentAudioSource = container.AddComponent<AudioSource>();
                AudioClip clip = Resources.Load(playlistClipsNames[currentPlaylistItem], typeof(AudioClip)) as AudioClip;
                if (clip == null)
                {
                    Debug.LogError("Cannot load music clip: " + playlistClipsNames[currentPlaylistItem]);
                }
                currentAudioSource.playOnAwake = false;
                currentAudioSource.volume = volume;
                currentAudioSource.clip = clip;
                container.SetActive(false);
            }
        }

        isLoaded = true;
        isPaused = false;
    }

    private void ShufflePlaylist()
    {
        for (int i = 0; i < playlistClipsNames.Length; i++)
        {
            // Random.Range with int arguments excludes the upper bound, so the pick is always in
            // [i, Length - 1]. Swapping each slot with a random later-or-same slot gives every
            // order the same chance.
            int swapIndex = UnityEngine.Random.Range(i, playlistClipsNames.Length);
            String tmp    = playlistClipsNames[i];
            playlistClipsNames[i]         = playlistClipsNames[swapIndex];
            playlistClipsNames[swapIndex] = tmp;

            // Containers are swapped in step with their names, so index i in
            // playlistClipsContainers always holds the clip named at index i after a reshuffle.
            if (isPlaylistMode && preloadAllClipsInPlaylist && playlistClipsContainers != null)
            {
                GameObject tmpGo = playlistClipsContainers[i];
                playlistClipsContainers[i] = playlistClipsContainers[swapIndex];
                playlistClipsContainers[swapIndex] = tmpGo;
            }
        }
    }
    
    /// <summary>
    /// Unload current music (stop the music if needed and unload music clip)
    /// </summary>
    public void Unload() {
        if (isMusicEnabled)
        {
            if (isLoaded)
            {
                // Pending completion waits are cancelled so they never touch destroyed containers.
                StopAllCoroutines();
                if (!isPlaylistMode)
                {
                    Stop();
                    Destroy(container);
                    currentAudioSource = null;
                    currentMusicAssetName = null;
                    isLoaded = false;
                    isPaused = false;
                }
                else
                {
                    if (preloadAllClipsInPlaylist)
                    {
                        if (playlistClipsContainers != null)
                        {
                            foreach (GameObject itemContainer in playlistClipsContainers)
                            {
                                Destroy(itemContainer);
                            }
                        }
                        playlistClipsContainers     = null;
                        playlistClipsNames          = null;
                        isLoaded = false;
                        isPaused = false;
                    }
                    else
                    {
                        Stop();
                        Destroy(container);
                        currentAudioSource = null;
                        currentMusicAssetName = null;
                        isLoaded = false;
                        isPaused = false;
                    }
                }
            }
        }
        else        // just save data without unloading
        {
            isLoaded = false;
            isPaused = false;

            currentMusicAssetName = null;
            playlistClipsNames = null;
        }
    }
    
    /// <summary>
    /// Start looped music playing (a single clip loops itself, a playlist starts over after its last item).
    /// If music is not loaded then an error is logged.
    /// </summary>
    public void PlayLooped() {
        // While music is disabled, play calls return silently and log no error.
        if (!isMusicEnabled)
        {
            return;
        }
        if (isLoaded) {
            isPaused = false;
            // Any pending completion wait is cancelled first, so an earlier coroutine cannot
            // advance the playlist a second time.
            StopAllCoroutines();
            if (!isPlaylistMode)
            {
                container.SetActive(true);
                // A single clip loops on its own AudioSource. Playlist items use loop = false, and
                // the completion coroutine moves on to the next item.
                currentAudioSource.loop = true;
                currentAudioSource.volume = volume;
                currentAudioSource.Play();
            }
            else
            {
                isPlaylistLooped = true;
                if (preloadAllClipsInPlaylist)
                {
                    playlistClipsContainers[currentPlaylistItem].SetActive(true);
                    AudioSource audioSource = playlistClipsContainers[currentPlaylistItem].GetComponent<AudioSource>();
                    audioSource.loop = false;
                    audioSource.volume = volume;
                    audioSource.Play();
                    // The wait is the clip length minus the current playback position, so it
                    // covers only what is left of the clip; a 180 s clip at position 60 s gives a
                    // 120 s wait. WaitForSeconds counts scaled game time, so this wait follows
                    // Time.timeScale while the audio does not.
                    StartCoroutine(WaitForPlaylistItemCompletion(audioSource.clip.length - audioSource.time, null));
                }
                else
                {
                    container.SetActive(true);
                    currentAudioSource.loop = false;
                    currentAudioSource.volume = volume;
                    currentAudioSource.Play();
                    StartCoroutine(WaitForPlaylistItemCompletion(currentAudioSource.clip.length - currentAudioSource.time, null));
                }
            }
        } else {
            Debug.LogError("Cannot play. Music clip is not loaded");
        }
    }

    /// <summary>
    /// Start the music playing once, if no callback is provided. If it's a playlist item then callback is called only 
    /// after all the items in the playlist played once. If music is not loaded then an error is logged.
    /// </summary>
    public void PlayOnce()
    {
        PlayOnceWithCallback(null);
    }

    /// <summary>
    /// Start music playing once and then do a callback
    /// </summary>
    /// <param name="callback"> Callback to do after the music is over </param>
    public void PlayOnceWithCallback(FXMusicCallback callback)
    {
        if (!isMusicEnabled)
        {
            return;
        }
        
        if (isLoaded)
        {
            isPaused = false;
            StopAllCoroutines();
            if (!isPlaylistMode)
            {
                container.SetActive(true);
                currentAudioSource.loop = false;
                currentAudioSource.volume = volume;
                currentAudioSource.Play();
                StartCoroutine(WaitForCompletionWithCallback(currentAudioSource.clip.length - currentAudioSource.time, callback));
            }
            else
            {
                // With looping off, each finished item chains PlayOnceWithCallback and passes the
                // callback along, so it fires only after the last item.
                isPlaylistLooped = false;
                if (preloadAllClipsInPlaylist)
                {
                    playlistClipsContainers[currentPlaylistItem].SetActive(true);
                    AudioSource audioSource = playlistClipsContainers[currentPlaylistItem].GetComponent<AudioSource>();
                    audioSource.loop = false;
                    audioSource.volume = volume;
                    audioSource.Play();
                    StartCoroutine(WaitForPlaylistItemCompletion(audioSource.clip.length - audioSource.time, callback));
                }
                else
                {
                    container.SetActive(true);
                    currentAudioSource.loop = false;
                    currentAudioSource.volume = volume;
                    currentAudioSource.Play();
                    StartCoroutine(WaitForPlaylistItemCompletion(currentAudioSource.clip.length - currentAudioSource.time, callback));
                }
            }
        }
        else
        {
            Debug.LogError("Cannot play. Music clip is not loaded");
        }
    }

    IEnumerator WaitForCompletionWithCallback(float time, FXMusicCallback callback)
    {
        yield return new WaitForSeconds(time);
        // The single-music container is deactivated when the clip ends, before the callback runs.
        container.SetActive(false);
        if (callback != null)
        {
            callback();
        }
    }

    IEnumerator WaitForPlaylistItemCompletion(float time, FXMusicCallback callback)
    {
        yield return new WaitForSeconds(time);

        // In preload mode each item's container is deactivated once it finishes.
        if (preloadAllClipsInPlaylist)
        {
            playlistClipsContainers[currentPlaylistItem].SetActive(false);
        }

        currentPlaylistItem++;

        if (currentPlaylistItem >= playlistClipsNames.Length)
        {
            if (isPlaylistLooped)
            {
                currentPlaylistItem = 0;
                // shuffle playlist again
                if (playlistShuffled)
                {
                    // A looped shuffled playlist gets a new order on every pass.
                    ShufflePlaylist();
                }
                // In as-needed mode one container and AudioSource are reused: it is renamed and
                // given the next clip instead of being recreated.
                if (!preloadAllClipsInPlaylist)
                {
                    container.name = playlistClipsNames[currentPlaylistItem];
                    AudioClip clip = Resources.Load(playlistClipsNames[currentPlaylistItem], typeof(AudioClip)) as AudioClip;
                    if (clip == null)
                    {
                        Debug.LogError("Cannot load music clip: " + playlistClipsNames[currentPlaylistItem]);
                    }
                    currentAudioSource.clip = clip;
                }
                if (isPlaylistLooped)
                {
                    PlayLooped();
                }
                else
                {
                    PlayOnceWithCallback(callback);
                }
            }
            else
            {
                // At the end of a play-once run the index goes back to 0, and the as-needed container
                // gets the first clip again, so the next play starts at the first item.
                if (!preloadAllClipsInPlaylist)
                {
                    container.SetActive(false);
                    container.name = playlistClipsNames[0];
                    currentAudioSource.clip = Resources.Load(playlistClipsNames[0], typeof(AudioClip)) as AudioClip;
                }
                currentPlaylistItem = 0;
                // do a callback after all playlist actions are done
                if (callback != null)
                {
                    callback();
                }
            }
        }
        else    // else, continue playing actions in playlist
        {
            if (!preloadAllClipsInPlaylist)
            {
                container.name = playlistClipsNames[currentPlaylistItem];
                AudioClip clip = Resources.Load(playlistClipsNames[currentPlaylistItem], typeof(AudioClip)) as AudioClip;
                if (clip == null)
                {
                    Debug.LogError("Cannot load music clip: " + playlistClipsNames[currentPlaylistItem]);
                }
                currentAudioSource.clip = clip;
            }
            if (isPlaylistLooped)
            {
                PlayLooped();
            }
            else
            {
                PlayOnceWithCallback(callback);
            }
        }
    }

    /// <summary>
    /// Stop playing music without unloading clip
    /// </summary>
    public void Stop() {
        // The playlist index is kept, so the next play starts the same item again.
        if (isLoaded && isMusicEnabled)
        {
            isPaused = false;
            StopAllCoroutines();
            if (isPlaylistMode && preloadAllClipsInPlaylist)
            {
                AudioSource audioSource = playlistClipsContainers[currentPlaylistItem].GetComponent<AudioSource>();
                audioSource.Stop();
                playlistClipsContainers[currentPlaylistItem].SetActive(false);
            }
            else
            {
                currentAudioSource.Stop();
                container.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Pause playing music without unloading clip
    /// </summary>
    public void Pause()
    {
        if (isLoaded && isMusicEnabled)
        {
            isPaused = true;
            // Cancelling the completion wait keeps the playlist from advancing while paused.
            StopAllCoroutines();
            if (isPlaylistMode && preloadAllClipsInPlaylist)
            {
                AudioSource audioSource = playlistClipsContainers[currentPlaylistItem].GetComponent<AudioSource>();
                audioSource.Pause();
            }
            else
            {
                currentAudioSource.Pause();
            }
        }
    }

    /// <summary>
    /// Checks if music is playing now
    /// </summary>
    /// <returns>True if music is playing</returns>
    public bool IsPlaying()
    {
        // Reports false while music is disabled, even if a playlist is stored.
        if (!isLoaded || !isMusicEnabled)
        {
            return false;
        }
        if (isPlaylistMode && preloadAllClipsInPlaylist)
        {
            AudioSource audioSource = playlistClipsContainers[currentPlaylistItem].GetComponent<AudioSource>();
            return audioSource.isPlaying;
        }
        else
        {
            return currentAudioSource.isPlaying;
        }
    }
    
    
    /// <summary>
    /// Set music volume immediately
    /// </summary>
    /// <param name="vol">Music/sound volume level</param>
    public void SetVolume(float vol)
    {
        // Any running fade is cancelled first, so it cannot overwrite this value on its next
        // update.
        Go.removeTween(_tweenVolume);
        _tweenVolume = null;

        volume = vol;
    }

    /// <summary>
    /// Only a playing source gets the new volume at once. An idle source picks it up when
    /// PlayLooped or PlayOnceWithCallback copies volume before Play.
    /// </summary>
    private void SetVolume()
    {
        if (IsPlaying())
        {
            if (isPlaylistMode && preloadAllClipsInPlaylist)
            {
                AudioSource audioSource = playlistClipsContainers[currentPlaylistItem].GetComponent<AudioSource>();
                audioSource.volume = volume;
            } else
            {
                currentAudioSource.volume = volume;
            }
        }
    }

    /// <summary>
    /// Set music enabled/disabled after it was initialized
    /// </summary>
    /// <param name="isEnabled">True for enabling, false for disabling</param>
    public void SetEnabled(bool isEnabled)
    {
        // Coroutines are stopped only on the change from enabled to disabled.
        if (!isEnabled && isMusicEnabled)
        {
            StopAllCoroutines();
        }

        isMusicEnabled = isEnabled;

        // On disable, the containers are destroyed but isLoaded and the stored names stay, so
        // re-enabling can rebuild the same music.
        if (!isMusicEnabled && isLoaded)
        {
            Stop();
            if (container != null)
            {
                Destroy(container);
            }
            if (playlistClipsContainers != null)
            {
                for (int i = 0; i < playlistClipsContainers.Length; i++) 
                {
                    Destroy(playlistClipsContainers[i]);
                }
                playlistClipsContainers = null;
            }
            currentAudioSource = null;
        }
        else if (isLoaded)
        {
            if (!isPlaylistMode)            // single music
            {
	            if (container == null && currentMusicAssetName != null) {
		            container = new GameObject(currentMusicAssetName);
		            container.transform.parent = transform;

		            currentAudioSource = container.AddComponent<AudioSource>();
		            AudioClip clip = Resources.Load(currentMusicAssetName, typeof(AudioClip)) as AudioClip;
                    if (clip == null)
                    {
                        Debug.LogError("Cannot load music clip: " + currentMusicAssetName);
                    }
		            currentAudioSource.playOnAwake = false;
		            currentAudioSource.volume = volume;
		            currentAudioSource.clip = clip;
		            container.SetActive(false);
		            isPaused = false;
	            }
            }
            else                            // playlist mode
            {
                if (preloadAllClipsInPlaylist)
                {
                    if (playlistClipsContainers == null && playlistClipsNames != null)
                    {
                        playlistClipsContainers = new GameObject[playlistClipsNames.Length];
                        for (int i = 0; i < playlistClipsNames.Length; ++i)
                        {
                            GameObject itemContainer = new GameObject(playlistClipsNames[i]);
                            itemContainer.transform.parent = transform;
                            AudioSource audioSource = itemContainer.AddComponent<AudioSource>();
                            AudioClip clip = Resources.Load(playlistClipsNames[i], typeof(AudioClip)) as AudioClip;
                            if (clip == null)
                            {
                                Debug.LogError("Cannot load music clip: " + playlistClipsNames[i]);
                            }
                            audioSource.playOnAwake = false;
                            audioSource.volume = volume;
                            audioSource.clip = clip;
                            itemContainer.SetActive(false);
                            playlistClipsContainers[i] = itemContainer;
                        }
                    }
                }
                else
                {
                    if (container == null && playlistClipsNames != null)
                    {
                        container = new GameObject(playlistClipsNames[currentPlaylistItem]);
                        container.transform.parent = transform;
                        currentAudioSource = container.AddComponent<AudioSource>();
                        AudioClip clip = Resources.Load(playlistClipsNames[currentPlaylistItem], typeof(AudioClip)) as AudioClip;
                        if (clip == null)
                        {
                            Debug.LogError("Cannot load music clip: " + playlistClipsNames[currentPlaylistItem]);
                        }
                        currentAudioSource.playOnAwake = false;
                        currentAudioSource.volume = volume;
                        currentAudioSource.clip = clip;
                        container.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fade music volume
    /// </summary>
    /// <param name="toVolume"> Target volume </param>
    /// <param name="time"> Duration of the fade </param>
    public void FadeVolume(float toVolume, float time)
    {
        // The previous fade is removed so that two tweens never compete for the volume.
        Go.removeTween(_tweenVolume);
        // GoKit drives the "volume" property, so every tween step goes through the setter and
        // SetVolume. Time-scale-independent updates keep the fade running while Time.timeScale is
        // 0.
        _tweenVolume = new GoTween(this, time, new GoTweenConfig().floatProp("volume", toVolume)
                                                                 .setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
        Go.addTween(_tweenVolume);
    }
}
