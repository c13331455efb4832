using UnityEngine;
using System.Collections.Generic;
using SaveManagerNamespace;

[RequireComponent(typeof(AudioNames))]
public class SoundManager : MonoBehaviour
{
    private static SoundManager instance = null;
    
    public AudioSource musicSource;                 // Drag a reference to the audio source which will play the music.
    public AudioSource birdsSource;                 // Drag a reference to the audio source which will play птиц
    public AudioSource[] gameSounds;                // Drag a reference to the audio source which will play the sound effects.
    public List<AudioClip> audioClipArray;
    private Dictionary<string, AudioClip> AudioClips = new Dictionary<string, AudioClip>();
    private bool _playSoundEfx;
    private bool _playSoundMusic;
    private bool _playSound;

    public static SoundManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.FindObjectOfType<SoundManager>();
            }
            return instance;
        }
    }

    AudioNames audioNames;
    const int ENABLED = 0;   // в префах храним 0!
    const int DISABLED = 1;   // в префах храним 1!

    public bool IsPlaySoundEfx
    {
        get { return _playSoundEfx; }
        set
        {
            if (birdsSource != null)
            {
                _playSoundEfx = value;
            
                foreach (AudioSource clip in gameSounds)
                {   
                    clip.mute = !_playSoundEfx;
                }
                birdsSource.mute = !_playSoundEfx; ;

                PrefsManager.SetObj(PrefsTypes.PlaySoundEfx, _playSoundEfx ? ENABLED : DISABLED);
            }
        }
    }
    public bool IsPlaySoundMusic
    {
        get { return _playSoundMusic; }
        set
        {
            if (musicSource != null)
            {
                _playSoundMusic = value;

                musicSource.enabled = _playSoundMusic;

                PrefsManager.SetObj(PrefsTypes.PlaySoundMusic, _playSoundMusic ? ENABLED : DISABLED);
            }
        }
    }
    public bool IsPlaySound {
        get { return _playSound; }
        set {
            _playSound = value;
            IsPlaySoundEfx = _playSound;
            IsPlaySoundMusic = _playSound;
        }
    }

    public void PlaySingle(string clip)
    {
        if (AudioClips.ContainsKey(clip))
        {
            PlaySingle(AudioClips[clip]);
        }
    }
        
    public void PlaySingle(AudioClip clip)
    {
        if (!_playSoundEfx)
            return;

        AudioSource tempClip = new AudioSource();

        foreach (AudioSource source in gameSounds)
        {
            if (!source.isPlaying)
            {
                tempClip = source;
                tempClip.clip = clip;
                tempClip.PlayOneShot(clip);
                return;                     // Ищем первый свободный слот для проигрывания песни.
            }
        }
        int samePriority = audioNames.GetAudioPriority(clip.name);
        int minPriority = samePriority;
        if(samePriority == 0)
            return;        //игнорируем низкоприоритетные звуки
        foreach (AudioSource source in gameSounds)              //если слотов нет - ищем одинаковый по приоритету слот - и заменяем его
        {
            if (samePriority == audioNames.GetAudioPriority(source.clip.name))
            {
                tempClip = source;
                tempClip.clip = clip;
                tempClip.PlayOneShot(clip);
                return;
            }
            else if (minPriority > audioNames.GetAudioPriority(source.clip.name))            // - прямой перебор
            {
                tempClip = source;                                                           // нахождение наименьшего приоритета в канале и заменаем его более высоким.
                minPriority = audioNames.GetAudioPriority(source.clip.name);
            }
        }
        if (minPriority < samePriority)
        {
            tempClip.clip = clip;
            tempClip.PlayOneShot(clip);
        }
        return;
    }

    void Awake()
    {
        Subscribe();
    }

    private void Subscribe()
    {
        UnitPool.OnAllUnitsLoad += Initialize;
    }

    private void Unscribe()
    {
        UnitPool.OnAllUnitsLoad -= Initialize;
    }

    private void Initialize()
    {
        Unscribe();

        if (this != null)
        {
            audioNames = GetComponent<AudioNames>();
        }

        int efx = (int)PrefsManager.GetObj(PrefsTypes.PlaySoundEfx);
        int music = (int)PrefsManager.GetObj(PrefsTypes.PlaySoundMusic);
        IsPlaySoundEfx = efx == ENABLED;
        IsPlaySoundMusic = music == ENABLED;
        _playSound = IsPlaySoundEfx || IsPlaySoundMusic;

        AudioClips = new Dictionary<string, AudioClip>();
        if (audioClipArray != null)
        {
            foreach (AudioClip clip in audioClipArray)
            {
                AudioClips.Add(clip.name, clip);
            }
        }
    }

//Для обновления списка звуков
#if UNITY_EDITOR
    [ContextMenu("Update Audio List")]
#endif
    public void LoadAudioClips()
    {
    }
}
