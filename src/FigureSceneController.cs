/*
 * Builds the 4 by 4 grid of prize figures for the current section and turns taps on them into
 * sound playback or a zoomed close-up. Start places the SoundFigure play/stop buttons over their
 * grid slots, then ResetFigures fills the grid from PrizeManager, using placeholder prefabs for
 * prizes the player owns none of. CollectionManager.SwitchSection calls ResetFigures again when
 * the section tab changes. FigureTappedAtIndex sets up the close-up controls for the section and
 * hands the slot's object to FigureAnimationController. The remaining handlers serve the buttons,
 * toggle and slider of that view, all acting on _targetFigureIndex.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FigureSceneController : MonoBehaviour {

    const int MAT_NUM_X = 4;
    const int MAT_NUM_Y = 4;

    PrizeSection _section;

    /// <summary>
    /// One slot per grid cell in row-major order; a null slot holds no prize for the current
    /// section.
    /// </summary>
    GameObject[] _figures = new GameObject[MAT_NUM_X * MAT_NUM_Y];    //figure objects
    int _targetFigureIndex;

    public BoxCollider[] _colliders;
    public GameObject[] _playStopButtonObjects;

    public FigureAnimationController _figureAnimationController;
    /// <summary>
    /// Placeholders for unowned prizes: element 1 for SoundFigure, 2 for Toy and 0 for every other
    /// section.
    /// </summary>
    public GameObject[] _notExistFigurePrefab;


    public SectionTabController _sectionTab;
    public Sprite _playButtonSprite;
    public Sprite _stopButtonSprite;
    public Toggle _SoundFigureToggle;
    public Canvas _canvasForSoundFigure;
    public Button _arButton;
    public Slider _soundVolSlider;
    public ImageChangeToggle _playStopToggle;
    public Button _toyPlayButton;

    // Use this for initialization
    void Start () {
        PrizeManager pm = PrizeManager.Instance;

        //--- init figures array ---
        for (int i = 0; i < MAT_NUM_X * MAT_NUM_Y; i++)
            _figures[i] = null;

        //--------------------
        //--- SoundFigure ---
        _canvasForSoundFigure.gameObject.SetActive(true);

        //--- search target section ---
        int num = pm.KindOfPrizeAtSection(PrizeSection.SoundFigure);
        
        //--- position play stop button ---
        for (int i = 0; i < _playStopButtonObjects.Length; i++)
        {
            // Converts the slot's world position to screen pixels with the main camera and moves
            // the button 40 px below it.
            Vector2 vPosition = RectTransformUtility.WorldToScreenPoint(Camera.main, FigurePositionAtIndex(i));
            vPosition.y -= 40.0f;   //position adjust

            _playStopButtonObjects[i].transform.position = vPosition;

            //--- set active / hidden ---
            if(i < num)
            {
                // A button shows only for sound figures the player owns at least one of; slots
                // beyond the section's prize count stay hidden.
                bool flag = (0 < pm.NumberOfPrize(PrizeSection.SoundFigure, i));
                _playStopButtonObjects[i].SetActive(flag);
            }
            else
            {
                _playStopButtonObjects[i].SetActive(false);
            }
        }

        // The sound canvas is switched off again here; ResetFigures then shows it only if the
        // current section is SoundFigure.
        _canvasForSoundFigure.gameObject.SetActive(false);
        ResetFigures(CollectionManager.Instance._currentSection);
    }
	
    //Update is called once per frame
    void Update ()
    {
		
	}


    Vector3 FigurePositionAtIndex(int figureIndex)
    {
        // Row-major mapping with 4 columns: index 6 gives x = 2, y = 1, and the position (-0.84 +
        // 1.12, 4.65 - 0.85, 0) = (0.28, 3.80, 0); rows run downward.
        int x = figureIndex % MAT_NUM_X;
        int y = (figureIndex - x) / MAT_NUM_X;

        return new Vector3(-0.84f + x * 0.56f, 4.65f - y * 0.85f, 0.0f);
    }

    Vector3 FigurePositionOnMatrix(int x, int y)
    {
        // Rebuilds the row-major index, so (x, y) and y * 4 + x address the same cell.
        return FigurePositionAtIndex(y * MAT_NUM_X + x);
    }

    //figureをfigures配列に配置する
    public void ResetFigures(PrizeSection section)
    {
        //--- save current section ---
        _section = section;

        //--- remove current all Figures ---
        for (int i = 0; i < MAT_NUM_X * MAT_NUM_Y; i++)
        {
            // Old grid objects are destroyed first, so switching sections never leaves figures
            // from the previous section behind.
            if (_figures[i] != null)
            {
                Destroy(_figures[i]);
                _figures[i] = null;
            }
        }

        //--- control playStop button in case of SoundFigure ---
        _SoundFigureToggle.gameObject.SetActive(_section == PrizeSection.SoundFigure);
        _canvasForSoundFigure.gameObject.SetActive(_section == PrizeSection.SoundFigure);
        

        //--------------------------

        int num = PrizeManager.Instance.KindOfPrizeAtSection(_section);

        for (int y = 0; y < MAT_NUM_Y; y++)
        {
            for (int x = 0; x < MAT_NUM_X; x++)
            {
                int index = y * MAT_NUM_X + x;
                
                // Only the first num cells are filled; any prizes past the 16 cells are never
                // placed, because the loops stop at the grid size.
                if (index < num)
                {
                    if(0 < PrizeManager.Instance.NumberOfPrize(_section, index))
                    {
                        // Owned prizes use the object that PrizeManager.FigurePrefab returns as it
                        // is, while unowned ones get a new Instantiate of a placeholder below.
                        _figures[index] = PrizeManager.Instance.FigurePrefab(_section, index);

                        //--- if soundFigure ---
                        if (_section == PrizeSection.SoundFigure)
                        {
                            // Owned sound figures get their button shown again, with its sprite
                            // matched to current playback.
                            _playStopButtonObjects[index].SetActive(true);
                            UpdatePlayStopButton(index);
                        }
                    }
                    else
                    {
                        GameObject prefab;

                        switch (_section)
                        {
                            case PrizeSection.SoundFigure:
                                prefab = _notExistFigurePrefab[1];
                                break;

                            case PrizeSection.Toy:
                                prefab = _notExistFigurePrefab[2];
                                break;

                            default:
                                prefab = _notExistFigurePrefab[0];                                
                                break;
                        }

                        _figures[index] = Instantiate(prefab);
                    }

                    _figures[index].transform.position = FigurePositionOnMatrix(x, y);

                    // Parenting to this controller groups the grid objects under it; the world
                    // position set just before is kept.
                    _figures[index].transform.parent = this.transform;
                }
                else
                {
                    _figures[index] = null;
                }
            }
        }
    }


    void UpdatePlayStopButton(int index)
    {
        Image image = _playStopButtonObjects[index].GetComponent<Image>();
        if(image != null)
        {
            // The stop sprite shows while the figure's sound is playing and the play sprite
            // otherwise; buttons without an Image are left alone.
            if (SoundManager.Instance.IsPlaying(index))
                image.sprite = _stopButtonSprite;
            else
                image.sprite = _playButtonSprite;
        }
    }

    public void FigureTappedAtIndex(int figureIndex)
    {
        int number = PrizeManager.Instance.NumberOfPrize(_section, figureIndex);
        // Taps on prizes the player owns none of do nothing.
        if (0 < number)
        {
            // With the sound toggle on, tapping a sound figure toggles its audio instead of
            // opening the close-up.
            if (_section == PrizeSection.SoundFigure && _SoundFigureToggle.isOn)
            {
                SoundManager.Instance.ToggleSoundFigure(figureIndex);
                UpdatePlayStopButton(figureIndex);
            }
            else
            {
                _targetFigureIndex = figureIndex;

                //--------
                _toyPlayButton.gameObject.SetActive(_section == PrizeSection.Toy);

                //---- adjust controller contents ----
                switch (_section)
                {
                    case PrizeSection.SoundFigure:                        
                        _playStopToggle.gameObject.SetActive(true);
                        _soundVolSlider.gameObject.SetActive(true);
                        _arButton.gameObject.SetActive(false);
                        // Syncs the toggle and slider with SoundManager before the view opens, so
                        // they show the figure's current playback and stored volume.
                        _playStopToggle.SetIsOn(SoundManager.Instance.IsPlaying(_targetFigureIndex));
                        _soundVolSlider.value = SoundManager.Instance.SoundFigureVol(_targetFigureIndex);
                        _figureAnimationController._descriptionLabel.gameObject.SetActive(false);
                        break;

                    case PrizeSection.Toy:                        
                        _playStopToggle.gameObject.SetActive(false);
                        _soundVolSlider.gameObject.SetActive(false);
                        _figureAnimationController._descriptionLabel.gameObject.SetActive(true);
                        _arButton.gameObject.SetActive(false);
                        break;

                    default:                        
                        _playStopToggle.gameObject.SetActive(false);
                        _soundVolSlider.gameObject.SetActive(false);
                        _figureAnimationController._descriptionLabel.gameObject.SetActive(true);
                        // Only the other figure sections offer the AR button; SoundFigure and Toy
                        // hide it.
                        _arButton.gameObject.SetActive(true);
                        break;
                }
                //----

                _figureAnimationController.StartAnimation(_section, figureIndex, _figures[_targetFigureIndex] );
            }
        }
    }


    //---- control events ----
    
    public void BackButtonTapped()
    {
        SoundManager sManager = SoundManager.Instance;

        // Sound figures are faded out before leaving when a SoundManager exists; without a
        // FadeManager the scene loads at once.
        if (SoundManager.Instance != null)
            sManager.FadeoutSoundFigure();

        FadeManager fManager = FadeManager.Instance;
        if (fManager != null)
            fManager.LoadScene("Main", 0.5f);
        else
            SceneManager.LoadScene("Main");
    }

    public void ARButtonTapped()
    {
        // Each section owns a block of 16 IDs: a section whose enum value is 1 with figure index 3
        // gives 1 * 16 + 3 = 19, which ARSceneController uses as an index into its prefab array.
        PrizeManager.Instance._targetPrizeID = (int)_section * (MAT_NUM_X * MAT_NUM_Y) + _targetFigureIndex;
        FadeManager fManager = FadeManager.Instance;
        if (fManager != null)
            fManager.LoadScene("ARScene", 0.5f);
        else
            SceneManager.LoadScene("ARScene");
    }

    public void SoundFigureToggleTapped()
    {
        CanvasFader fader = _canvasForSoundFigure.gameObject.GetComponent<CanvasFader>();
        if(fader != null)
        {
            if (_SoundFigureToggle.isOn)
            {
                // The canvas is activated before fading in so the fade is visible, and fading out
                // is left to the CanvasFader; without a CanvasFader the toggle changes nothing on
                // screen.
                _canvasForSoundFigure.gameObject.SetActive(true);
                fader.fadeIn(0.2f);
            }
            else
                fader.fadeOut(0.2f);            
        }

    }

    public void SoundVolSliderChanged()
    {
        SoundManager sManager = SoundManager.Instance;
        if (sManager != null)
        {
            sManager.SetSoundFigureVol(_targetFigureIndex, _soundVolSlider.value);
            // The stored volume is written to the live audio source only while it plays, so a
            // playing sound changes at once.
            if(sManager.IsPlaying(_targetFigureIndex))//update current playiong sound vol
                sManager._soundFigureAudioSources[_targetFigureIndex].volume = sManager.SoundFigureVol(_targetFigureIndex);
        }
    }

    public void PlayStopButtonTapped()
    {
        SoundManager.Instance.ToggleSoundFigure(_targetFigureIndex);
        UpdatePlayStopButton(_targetFigureIndex);
    }
    

    public void ToyPlayButtonTapped()
    {
        SoundManager sManager = SoundManager.Instance;
        if (SoundManager.Instance != null)
            sManager.FadeoutSoundFigure();

        // The toy's index picks a mini-game scene; indices above 3 load nothing after the sound
        // fade.
        switch(_targetFigureIndex)
        {
            case 0:
                FadeManager.Instance.LoadScene("CattleCatcherScene", 0.5f);
                break;

            case 1:
                FadeManager.Instance.LoadScene("BerryRacer", 0.5f);
                break;

            case 2:
                FadeManager.Instance.LoadScene("WhoopeeTimer", 0.5f);
                break;

            case 3:
                FadeManager.Instance.LoadScene("PocketBellScene", 0.5f);
                break;
        }
    }

}
