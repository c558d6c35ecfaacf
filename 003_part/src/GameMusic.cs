using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class GameMusic : MonoBehaviour
{
    [NonSerialized]
    private static GameMusic instance;
    [NonSerialized]
    private static Hashtable musicTracksHash;
    private int currentMusicTrack;
    public AudioClip menuMusic;
    public AudioClip ingameMusic;

    public static object GetInstance() { return instance; }

    public virtual void Start()
    {
        // Must differ from 1, or ChangeTrack(1) returns early and no music starts.
        currentMusicTrack = 0; //setup a fake current music track so the first ChangeTrack call works
        ChangeTrack(1); //start the music

        //update the volume to what's saved in preferences 
        AudioSource _source = this.GetComponent<AudioSource>();
        // The volume is only changed when the key exists; otherwise the AudioSource keeps its own
        // value.
        if (PlayerPrefs.HasKey(FirstVars.currentProfile + "MusicVolume"))
            _source.volume = PlayerPrefs.GetFloat(FirstVars.currentProfile + "MusicVolume");
    }

    public virtual void Update()
    {
    }

    public virtual void Awake()
    {
        if (instance != null && instance != this)
        {
            //if instance is already active, and that's not what we are, destroy it
            Destroy(gameObject);
        }
        else
        {
            //if instance is null, or is already us, set us as the current instance 
            instance = this;
            Debug.Log("New Game Music Instance");
            //and don't let me get destroyed on scene change
            DontDestroyOnLoad(gameObject);
        }
    }

    // other scripts can use this to queue a new music track, for a scene, etc
    public virtual void ChangeTrack(int trackNumber)
    {
        // Asking for the track already playing does nothing, so the music does not restart on each
        // scene.
        if (currentMusicTrack == trackNumber)
            return;
        currentMusicTrack = trackNumber; //mark this as the current track
                                         // track number is 0 to shut off music
        if (trackNumber == 0)
        {
            GetComponent<AudioSource>().Stop(); //make the audio source stop playing any music
        }
        else if (this != null) // if there is a new track, and gameMusic object exists
        {
            // start the music. For now this is hardcoded by track number, could be changed to refer to an array of music tracks at some point, or even the hashtable
            // something else worth noting, we are checking for 1 as a track number, because 0 is no music. so the first track is 1, no 0.
            if (trackNumber == 1)
            {
                GetComponent<AudioSource>().clip = menuMusic;
            }
            else if (trackNumber == 2)
            {
                GetComponent<AudioSource>().clip = ingameMusic;
            }
            // A track number other than 1 or 2 keeps the old clip and plays it again.
            if (GetComponent<AudioSource>().clip != null)
                GetComponent<AudioSource>().Play(); // start the clip	
        }
    }

    public virtual void SelectMusicByScene(int sceneNumber)
    {
        //based on the scene number, select the proper track
        if (sceneNumber == 4 || sceneNumber == 6 || sceneNumber == 7 || sceneNumber == 8)
        {
            ChangeTrack(2);
        }
        else
        {
            ChangeTrack(1);
        }
    }
}
