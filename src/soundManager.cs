/*
 * Plays the game's sounds and keeps the music on/off choice in PlayerPrefs, where 0 means on for
 * both the IsMusicOn and IsSoundOn keys; a key never set reads as 0, so both start on. Start shows
 * the stored music state on musicBtn and applies it. musicButton_click flips the stored value,
 * swaps the sprite and reapplies it through BackGroundMusic.
 */
using UnityEngine;
using UnityEngine.UI;
public class soundManager : MonoBehaviour
{

    public Button musicBtn;
	public AudioSource coinCollect_music;
    public AudioSource carcress_music;
    public AudioSource BackGround_Music;
    public AudioSource Button_Music;
    public AudioSource NotCollect_Music;


    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.GetInt("IsMusicOn") == 0)
        {
            musicBtn.GetComponent<Image>().sprite = Resources.Load<Sprite>("music-on"); 
        }
        else
        {
            musicBtn.GetComponent<Image>().sprite = Resources.Load<Sprite>("music-off");

        }
        BackGroundMusic();
    }
    public void coinCollectmusic()
    {
        // Each effect method plays its clip only while IsSoundOn is 0, and none of them writes
        // that key.
        if (PlayerPrefs.GetInt("IsSoundOn") == 0)
        {
            coinCollect_music.Play();
        }
    }
    public void notcoinCollectmusic()
    {
        if (PlayerPrefs.GetInt("IsSoundOn") == 0)
        {
            NotCollect_Music.Play();
        }
    }
    public void CarCressmusic()
    {
        if (PlayerPrefs.GetInt("IsSoundOn") == 0)
        {
            carcress_music.Play();
        }
    }
    public void ButtonPresssmusic()
    {
        if (PlayerPrefs.GetInt("IsSoundOn") == 0)
        {
            Button_Music.Play();
        }
    }

    public void BackGroundMusic()
    {
        // A stored value other than 0 or 1 leaves the music as it is.
        if (PlayerPrefs.GetInt("IsMusicOn") == 0)
        {
            BackGround_Music.Play();
        }
        else if(PlayerPrefs.GetInt("IsMusicOn") == 1)
        {
            BackGround_Music.Stop();
        }
    }

    public void musicButton_click()
    {
        ButtonPresssmusic();

        if (PlayerPrefs.GetInt("IsMusicOn") == 0)
        {
            musicBtn.GetComponent<Image>().sprite = Resources.Load<Sprite>("music-off");
            PlayerPrefs.SetInt("IsMusicOn", 1);
        }
        else
        {
            musicBtn.GetComponent<Image>().sprite = Resources.Load<Sprite>("music-on");
            PlayerPrefs.SetInt("IsMusicOn", 0);
        }
        BackGroundMusic();

    }


}
