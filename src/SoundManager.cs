/*
 * Plays layered sound-figure audio sources in sync. The first play starts every source at volume
 * zero, and each figure is then unmuted or muted by index so all layers stay at the same playback
 * position. Per-figure volumes are saved in PlayerPrefs. A mixer parameter works as a master
 * volume, which FadeoutSoundFigure ramps down over about one second before stopping all sources. A
 * single instance is kept across scenes.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour
{
    private static SoundManager instance = null;

    public static SoundManager Instance
    {
        get
        {
            return instance;
        }
    }

    [SerializeField]
    private AudioMixer _masterMixier;

    public AudioSource[] _soundFigureAudioSources;
    public AudioMixerGroup _soundFigureMixierGroup;

    /// <summary>
    /// Flags for unmuted indices. With 16 slots, _soundFigureAudioSources may hold at most 16
    /// entries, because StopAllSoundFigure indexes both arrays together.
    /// </summary>
    private bool[] _isSoundFigurePlaying = new bool[16]
                {
                    false, false, false, false, false, false, false, false,
                    false, false, false, false, false, false, false, false
                };
    /// <summary>
    /// Volume for an index when PlayerPrefs holds no saved value for it.
    /// </summary>
    private float[] _soundFigureDefaultVol = new float[]{
    1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f
    };
    private float _soundFigureMasterVolume = 1.0f;
    private bool _isSoundFigureFading = false;

    void Awake()
    {
        if( instance == null )
        {
            instance = this;
        }
        else
        {
            // A later instance removes only this component.
            Destroy(this);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        DontDestroyOnLoad(this);
    }

    // Update is called once per frame
    void Update()
    {
        if( _isSoundFigureFading )
        {
            // Falls by 1.0 per second, so a fade from full volume lasts about one second; at 60
            // fps each frame subtracts about 0.017.
            float newVol = _soundFigureMasterVolume - 1.0f*Time.deltaTime;
            if( 0.0f < newVol )
            {
                SetSoundFigureMasterVolume( newVol );
            }
            else
            {
                _isSoundFigureFading = false;
                StopAllSoundFigure();
            }
        }
    }

    public void PlaySoundFigure( int index )
    {
        // All sources are started together only when none is unmuted, so every layer shares one
        // playback position.
        if( ! IsSoundFigurePlaying() )
        {
            // Restores the master volume, which a finished fade leaves near zero.
            SetSoundFigureMasterVolume( 1.0f );
            for( int i = 0 ; i < _soundFigureAudioSources.Length ; ++i )
            {
                _soundFigureAudioSources[i].volume = 0.0f;
                _soundFigureAudioSources[i].Play();
            }
        }

        _soundFigureAudioSources[index].volume = this.SoundFigureVol(index);
        _isSoundFigurePlaying[index] = true;
    }

    public void StopSoundFigure( int index )
    {
        _soundFigureAudioSources[index].volume = 0.0f;
        _isSoundFigurePlaying[index] = false;

        // When the last figure is muted, every source is stopped so the next play restarts them
        // all in sync.
        if( ! IsSoundFigurePlaying() )
        {
            StopAllSoundFigure();
        }
    }

    public void ToggleSoundFigure( int index )
    {
        if( _isSoundFigurePlaying[index] )
        {
            StopSoundFigure( index );
        }
        else
        {
            PlaySoundFigure( index );
        }
    }

    public bool IsSoundFigurePlaying()
    {
        for( int i = 0 ; i < _isSoundFigurePlaying.Length ; ++i )
        {
            if( _isSoundFigurePlaying[i] == true )
            {
                return true;
            }
        }

        return false;
    }

    public bool IsPlaying( int index )
    {
        return _isSoundFigurePlaying[index];
    }

    public float SoundFigureVol( int index )
    {
        // The key is the prefix plus the index; index 3 uses PrefkeySoundFigureVol3.
        string prefkey = "PrefkeySoundFigureVol" + index;
        return PlayerPrefs.GetFloat( prefkey, _soundFigureDefaultVol[index] );
    }

    public void SetSoundFigureVol( int index, float newVol )
    {
        string prefkey = "PrefkeySoundFigureVol" + index;
        // This only saves the value; an already unmuted source keeps its current volume until
        // PlaySoundFigure runs for that index again.
        PlayerPrefs.SetFloat( prefkey, newVol );
    }

    public void SetSoundFigureMasterVolume( float newVol )
    {
        // The value is stored so the fade in Update can step down from it; for example, 0.5 maps
        // to -40 dB on the mixer.
        _soundFigureMasterVolume = newVol;

        // マスター音量(0~1) -> information DB(-80~0)
        _soundFigureMixierGroup.audioMixer.SetFloat("SoundFigure Volume", 80*newVol - 80);
    }

    public void FadeoutSoundFigure()
    {
        // Has no effect when no figure is unmuted.
        if( IsSoundFigurePlaying() )
        {
            _isSoundFigureFading = true;
        }
    }

    private void StopAllSoundFigure()
    {
        for( int i = 0 ; i < _soundFigureAudioSources.Length ; ++i )
        {
            if( _soundFigureAudioSources[i].isPlaying )
            {
                _soundFigureAudioSources[i].Stop();
            }

            // Clears the flag for every source index, so a later PlaySoundFigure restarts all the
            // sources.
            _isSoundFigurePlaying[i] = false;
        }
    }
}
