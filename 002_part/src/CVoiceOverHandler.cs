/*
 * Plays voice-over objects one after another from a first-in, first-out queue through one lazily
 * created handler, which Initialize keeps across level loads. Callers enqueue objects built by
 * CSVFile.VoiceOvers and set startNextVO through PlayQueue. FixedUpdate then starts
 * StartNextVoiceOverCR, which dequeues the next object, routes its AudioSource to the VoiceOver
 * mixer group and plays it. It then waits for the clip's length plus up to half a second, destroys
 * the object and sets startNextVO again while entries remain. The ActualVoiceOver setter owns the
 * current object and resets the elapsed-time counters the timing properties read.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;

public class CVoiceOverHandler : MonoBehaviour
{
    private static CVoiceOverHandler instance;

    private GameObject m_gActualVoiceOver;
    private GameObject ActualVoiceOver
    {
        get { return m_gActualVoiceOver; }
        set
        {
            if (value == null && (m_gActualVoiceOver != null))
            {
                Destroy( m_gActualVoiceOver );
            }

            // Any assignment destroys the previous object, also when a new one replaces it.
            if (m_gActualVoiceOver != null)
            {
                Destroy(m_gActualVoiceOver);
            }
            m_gActualVoiceOver = value;
            playedTime = 0;
            // Computed from the new object. With null, both getters return -1, so playedSamples
            // becomes 0.
            playedSamples = ClipSamples - ClipCurrentSample;
        }
    }
    public float RunnedTime
    {
        get { return playedTime; }
    }
    public float LeftTimeOfActual
    {
        get {
            if (GetAudioSource() != null)
            {
                return (GetAudioSource().clip.length - playedTime);
            }
            return -1;
        }
    }
    public float LeftTimeOfQueue
    {
        get {
            float full = 0;
            // Sums only objects still waiting in the queue, not the current one, then subtracts
            // the current clip's elapsed time.
            foreach (GameObject obj in VoiceQueue)
            {
                full += obj.GetComponent<AudioSource>().clip.length;
            }
            return (full - playedTime);
        }
    }
    public float ClipTime
    {
        get {
            if (GetAudioSource() != null)
            {
                return (GetAudioSource().clip.length);
            }
            return -1;
        }
    }
    public float TimeOfAll
    {
        get {
            float full = 0;
            foreach (GameObject obj in VoiceQueue)
            {
                full += obj.GetComponent<AudioSource>().clip.length;
            }
            return full;
        }
    }

    private float playedTime;
    private int playedSamples;

    public int Count
    {
        get { return VoiceQueue.Count; }
    }
    public int ClipSamples
    {
        get
        {
            if (GetAudioSource() != null)
            {
                return (GetAudioSource().clip.samples);
            }
            return -1;
        }
    }
    public int ClipCurrentSample
    {
        get
        {
            if (GetAudioSource() != null)
            {
                return (GetAudioSource().timeSamples);
            }
            return -1;
        }
    }

    private GameObject atmoSounds;

    private Queue<GameObject> VoiceQueue = new Queue<GameObject>();

    public static CVoiceOverHandler Instance
    {
        get
        {
            if (instance == null)
            {
                // Built on first access on a new GameObject.
                instance = new GameObject("VoiceOverHandler").AddComponent<CVoiceOverHandler>();
            }
            return CVoiceOverHandler.instance;
        }
    }

    /// <summary>
    /// Keeps the VO Handler object alive across level loads.
    /// </summary>
    public static void Initialize()
    {
        CVoiceOverHandler voHandler = CVoiceOverHandler.Instance;
        DontDestroyOnLoad(voHandler);
    }
    public void OldFixedUpdate()
    {
        if (GetAudioSource() != null)
        {
            // The current clip counts as finished when no samples are left or its length has been
            // exceeded by more than 0.2 s. Otherwise a stopped source is restarted at the sample
            // it had reached.
            if ((playedSamples <= 0) || (LeftTimeOfActual < -0.2f))
            {
                Debug.Log("VO ended: " + ActualVoiceOver.name);
                ActualVoiceOver = null;
            }
            else
            {
                // For the VO to still play after reentering scene
                if (GetAudioSource() != null)
                {
                    if (!GetAudioSource().isPlaying)
                    {
                        GetAudioSource().timeSamples = (ClipSamples - playedSamples);
                        GetAudioSource().Play();
                    }
                }
            }
        }
        if ((VoiceQueue.Count > 0) && (ActualVoiceOver == null))
        {
            GameObject newVO = VoiceQueue.Dequeue();
            ActualVoiceOver = newVO;
            Debug.Log("New VO");

            if (GetAudioSource() != null)
            {
                GetAudioSource().timeSamples = 0;
                GetAudioSource().Play();
                GetAudioSource().velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
                playedSamples = ClipSamples - ClipCurrentSample;
                playedTime = 0;
            }
        }
        if (GetAudioSource() != null && GetAudioSource().isPlaying)
        {
            playedTime += Time.deltaTime;
            playedSamples = ClipSamples - ClipCurrentSample;
        }
    }
    
    private bool startNextVO = false;

    public void FixedUpdate()
    {
        // While the flag is set, a new coroutine starts on every fixed step. The flag is cleared
        // only when a clip actually starts or the queue is empty.
        if(startNextVO) {
            StartCoroutine(StartNextVoiceOverCR());
        }
        if (GetAudioSource() != null && GetAudioSource().isPlaying)
        {
            playedTime += Time.deltaTime;
        }
    }

    private IEnumerator StartNextVoiceOverCR()
    {
        GameObject objVO = null;
        Debug.Log("Queue Count: " + VoiceQueue.Count);
        // When entries are waiting but a clip is still assigned, nothing happens and startNextVO
        // stays set, so the start is retried on the next fixed step.
        if ((VoiceQueue.Count > 0)) {
            if((ActualVoiceOver == null)) {
                objVO = VoiceQueue.Dequeue();
                ActualVoiceOver = objVO;
    
                if (GetAudioSource() != null) {
                    startNextVO = false;
                    GetAudioSource().timeSamples = 0;
                    GetAudioSource().velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
                    GetAudioSource().dopplerLevel = 0;
                    AudioMixer mixer = Resources.Load("AudioMixer") as AudioMixer;
                    // Requires an AudioMixer asset loadable from Resources as "AudioMixer" with at
                    // least one group matching "VoiceOver"; otherwise this line throws.
                    GetAudioSource().outputAudioMixerGroup = mixer.FindMatchingGroups("VoiceOver")[0];
                    GetAudioSource().Play();
                    playedSamples = ClipSamples - ClipCurrentSample;

                    Debug.Log("Start VO: " + objVO.name);
                    // The wait uses scaled time. The loop below then polls a source that is still
                    // playing every 0.1 s and gives up after five polls.
                    yield return new WaitForSeconds(GetAudioSource().clip.length);

                    int delayedVO = 0;
                    while(GetAudioSource() != null && GetAudioSource().isPlaying)
                    {
                        delayedVO++;
                        // If another voice-over was set in the meantime, this coroutine leaves it
                        // alone.
                        if (ActualVoiceOver == null || ActualVoiceOver != objVO) {
                            break;
                        }
                        yield return new WaitForSeconds(.1f);
                        if(delayedVO >= 5) {
                            break;
                        }
                    }

                    // Only the coroutine that started the current object clears it, so an older
                    // coroutine cannot cut off a voice-over set later.
                    if (ActualVoiceOver != null && ActualVoiceOver == objVO) {
                        if(VoiceQueue.Count > 0) {
                            startNextVO = true;
                        }
                        Debug.Log( "Stop VO: " + ActualVoiceOver.name);
                        ActualVoiceOver = null;
                    }
                    else {
                        Debug.Log("VO not existing or changed. Can't stop it.");
                    }
                }
                else {
                    // A voice-over whose clip could not be loaded is dropped, so the queue goes
                    // on with the next one.
                    ActualVoiceOver = null;
                }
            }
        }
        else {
            startNextVO = false;
        }
    }

    public void OldSetVoiceOver(int ID, bool playOnAwake = true)
    {
        // Unlike SetVoiceOver, the first object becomes current at once without going through the
        // queue, and the rest are queued behind it.
        GameObject[] objs = CSVFile.VoiceOvers[ID](playOnAwake);
        ActualVoiceOver = objs[0];
        if (objs.Length > 1)
        {
            for (int i = 1; i < objs.Length; i++)
            {
                AddVoiceOver(objs[i]);
            }
        }
    }

    /// <summary>
    /// Sets a new voice over and throws away the queue
    /// </summary>
    /// <param name="ID">Index of CSVFile.VoiceOvers</param>
    /// <param name="playOnAwake">True to play immedeatly</param>
    public void SetVoiceOver(int ID, bool playOnAwake = true)
    {
        // Stopping destroys the playing object and clears the flag. Clearing destroys every
        // waiting object, so only the new ID's objects remain queued.
        StopQueue();
        ClearQueue();
        AddVoiceOver(ID);
        if (playOnAwake)
        {
            PlayQueue();
        }
    }

    public AudioSource GetAudioSource()
    {
        if (ActualVoiceOver != null)
            return ActualVoiceOver.GetComponent<AudioSource>();
        else
            return null;
    }

    public void AddVoiceOver(int ID)
    {
        // -1 means no voice-over. Any other ID indexes the CSVFile.VoiceOvers table, whose entry
        // is called with false and may return several objects, all queued in order.
        if (ID == -1)
        {
            return;
        }
        GameObject[] objs = CSVFile.VoiceOvers[ID](false);
        foreach (GameObject obj in objs)
        {
            VoiceQueue.Enqueue(obj);
        }
    }

    public void AddVoiceOver(GameObject obj)
    {
        VoiceQueue.Enqueue(obj);
    }

    public void Play()
    {
        PlayQueue();
    }

    public void Stop()
    {
        StopQueue();
    }

    public void StopQueue()
    {
        if (GetAudioSource() != null)
        {
            GetAudioSource().Stop();
            ActualVoiceOver = null;
        }
        startNextVO = false;
    }

    public void PlayQueue()
    {
        startNextVO = true;
    }

    public void ClearQueue()
    {
        // Takes the count once and dequeues and destroys that many waiting objects.
        for (int i = VoiceQueue.Count; i > 0; i--)
        {
            GameObject obj = VoiceQueue.Dequeue();
            Destroy(obj);
        }
    }
}
