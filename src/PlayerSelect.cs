/*
 * Runs the character select scene. It spawns a stand and model for each character prefab, arranges
 * the stands on a circle facing outward, and lets arrow keys, drags and buttons cycle the
 * selection. Changing selected wraps the index and updates the spotlight, the stat window and the
 * orbiting camera, and a short delayed voice clip follows each change. Clicking stores the chosen
 * player type and loads gameplay. The scene's ambient light is swapped on Start and restored on
 * destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerSelect : MonoBehaviour
{
    public GameObject[] characters;
    public GameObject characterStandPrefab;
    public PlayerSelectCamera cam;
    public Color ambientLight;
    public StatWindow statWindow;
   
    private List<GameObject> m_Characters = new List<GameObject>();
    private List<GameObject> m_Base= new List<GameObject>();
    private Vector3 m_Center = Vector3.zero;
    private Color m_BackupAmbientLight;
    private float m_Radius = 3;

    /// <summary>
    /// Static, so the last selection survives reloading this scene; -1 means none has been made
    /// yet.
    /// </summary>
    private static int m_Selected = -1;
    public int selected
    {
        get { return m_Selected; }
        set
        {
            // Wraps at both ends: with three characters, -1 becomes 2 and 3 becomes 0.
            if (value < 0)
            {
                m_Selected = m_Characters.Count - 1;
            }
            else if (value >= m_Characters.Count)
            {
                m_Selected = 0;
            }
            else
            {
                m_Selected = value;
            }
            PlayerSelectLight.selected = m_Selected;

            statWindow.ChangeCharacter(m_Selected);
            cam.RotateCamera(m_Selected);
        }
    }

    public GameObject GetSelected()
    {
        return m_Characters[selected];
    }

	// Use this for initialization
	void Awake () 
    {
        // Applies the stored mute settings for music and sound when the scene loads.
        Globals.MuteMusic(Globals.g_muteMusic);
        NUSingletonMonoBehaviour<SoundManager>.Instance.Pause(Globals.g_mute);
	}
	
    void Start()
    {
        SpawnCharacters();
        PositionCharacters();
        AmbientLighting();

        if (m_Selected == -1)
        {
            m_Selected = 0;
        }

        // These calls bypass the selected setter, and SnapCamera then jumps the camera to the
        // selected character instead of swinging to it.
        statWindow.ChangeCharacter(m_Selected);
        cam.RotateCamera(m_Selected);
        cam.SnapCamera();

        LoadScreen loadScreen = FindObjectOfType<LoadScreen>();
        if (loadScreen != null)
        {
            loadScreen.DestroyAndFadeOut(null);
        }
    }

    void OnDestroy()
    {
        RestoreAmbientLighting();
    }

    void Update()
    {
        // The left arrow advances to the next character and the right arrow goes back.
        if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            NextCharacter();
        }
        else if (Input.GetKeyUp(KeyCode.RightArrow))
        {
            PrevCharacter();
        }
        else if (Input.GetKeyUp(KeyCode.Space))
        {
            OnClick();
        }
    }

    public void OnDragOut()
    {
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxSwish");
        float dx = UICamera.currentTouch.totalDelta.x;

        // A drag with no horizontal movement changes nothing.
        if (dx < 0)
        {
            PrevCharacter();
        }
        else if (dx > 0)
        {
            NextCharacter();
        }
    }

    public void OnClick()
    {
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/CharacterSelect");
        // Indices 0 to 2 map to the three player types; any other index skips SetPlayer but still
        // loads gameplay.
        switch (m_Selected)
        {
            case 0:
                NUSingletonMonoBehaviour<GameManager>.Instance.SetPlayer(WorldObject.eWorldObj.OBJ_JUMBO);
                break;
            case 1:
                NUSingletonMonoBehaviour<GameManager>.Instance.SetPlayer(WorldObject.eWorldObj.OBJ_LILY);
                break;
            case 2:
                NUSingletonMonoBehaviour<GameManager>.Instance.SetPlayer(WorldObject.eWorldObj.OBJ_NATE);
                break;
            default:
                break;
        }
        NUSingletonMonoBehaviour<GameManager>.Instance.LoadLevel("Gameplay");
    }

    public void OnMainMenu()
    {
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/CharacterClick");
        NUSingletonMonoBehaviour<GameManager>.Instance.LoadLevel("MainMenu");
    }

    public void OnNext()
    {
        PrevCharacter();
    }

    public void OnPrevious()
    {
        NextCharacter();
    }

    void SpawnCharacters()
    {
        m_Base.Clear();
        m_Characters.Clear();

        for (int i = 0; i < characters.Length; ++i)
        {
            // Each stand is named Character plus its index, and that name is also the PlayerPrefs
            // key read below.
            GameObject stand = Instantiate(characterStandPrefab) as GameObject;
            stand.name = "Character" + i;
            m_Base.Add(stand);
            m_Characters.Add(Instantiate(characters[i]) as GameObject);
            m_Characters[i].transform.parent = m_Base[i].transform;
            // Placed at the world origin before its stand is positioned; PositionCharacters later
            // moves the stand and the model with it.
            m_Characters[i].transform.position = Vector3.zero;
            m_Characters[i].transform.rotation = Quaternion.identity;
            // A stored value above zero for this character turns on the medal on its model; an
            // absent key reads as 0.
            if (PlayerPrefs.GetInt(stand.name) > 0)
            {
                m_Characters[i].transform.FindChild("Character1_Reference/Character1_Hips/Character1_Spine/Character1_Spine1/Character1_Spine2/Medal").gameObject.SetActive(true);
            }
        }
    }

    void PositionCharacters()
    {
        //calculate positions
        float angle = (2.0f * Mathf.PI) / m_Characters.Count;

        // Stands are spread evenly on a circle of radius 3 in the XZ plane, one 2π/count step
        // apart: with three, stand 1 sits at about (2.6, 0, -1.5). The camera uses the same angle
        // step, so it lines up outside each stand.
        for (int i = 0; i < m_Base.Count; ++i)
        {
            Vector3 newPos = Vector3.zero;
            newPos.x = m_Radius * Mathf.Sin(i * angle);
            newPos.z = m_Radius * Mathf.Cos(i * angle);

            m_Base[i].transform.position = newPos + m_Center;

            Vector3 direction = m_Center - newPos;
            // Looking along the negative of the center-ward direction turns each stand to face
            // outward, toward where the camera orbits.
            Quaternion rotation = Quaternion.LookRotation(-direction);

            m_Base[i].transform.rotation = rotation;
        }
    }

    void AmbientLighting()
    {
        // The scene's original ambient colour is saved here and put back in OnDestroy.
        m_BackupAmbientLight = RenderSettings.ambientLight;
        RenderSettings.ambientLight = ambientLight;
    }

    void RestoreAmbientLighting()
    {
        RenderSettings.ambientLight = m_BackupAmbientLight;
    }

    void NextCharacter()
    {
        selected++;
        // Rescheduling cancels the pending clip, so fast cycling plays only the last character's
        // voice, 0.6 s after the final change.
        CancelInvoke("PlayCharacterAudio");
        Invoke("PlayCharacterAudio", 0.6f);
    }

    void PrevCharacter()
    {
        selected--;
        CancelInvoke("PlayCharacterAudio");
        Invoke("PlayCharacterAudio", 0.6f);
    }

    void PlayCharacterAudio()
    {
        switch (m_Selected)
        {
            case 0:
                NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxJumboNinja");
                break;
            case 1:
                NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxLily");
                break;
            case 2:
                NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxNate");
                break;
            default:
                break;
        }
    }

    public void PassClick()
    {
        // Forwards a click to the camera object as an OnClick message.
        cam.SendMessage("OnClick");
    }
}
