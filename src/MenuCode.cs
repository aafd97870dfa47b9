/*
 * Drives a main menu. Start restores the music and sound toggles from PlayerPrefs, then Update
 * redraws every frame from three fields that the button handlers change: number picks the one
 * visible panel in menu_items, value_r picks the shown bus and team name and is written to
 * "BusesValues", and levelToLoad holds the scene index that loading_level opens. Buses cost 300
 * from the saved "Score" and are marked owned under "unlock_bus" plus the bus index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuCode : MonoBehaviour
{
    public GameObject[] menu_items;
    public GameObject[] busses;
    public GameObject[] team_name;
    public GameObject nextLevelButton;
    public GameObject not_enough_cash;
    public GameObject bus_left, bus_right;
    public GameObject lock_img1, price_box1, next_btn1, tick1, tick2;
    /// <summary>
    /// value_r is the index of the bus being viewed, and levelToLoad defaults to 1 in Start.
    /// </summary>
    public int number, levelToLoad, bus_value, value_r;
    public int value;
    public Text score1, score2, score3;
    public Button[] IntractableBtn;
    public AudioClip Sound;
    public AudioSource music, music_sound;

    void Start()
    {
        value = 1;
        number = 0;
        value_r = 0;
        levelToLoad = 1;
        // A missing key reads as 0, so music and sound start off until a toggle has saved 1.
        if (PlayerPrefs.GetInt("Music_pref") == 1)
        {
            music_on();
        }
        else
            music_off();

        if (PlayerPrefs.GetInt("Sound_pref") == 1)
        {
            Sound_on();
        }
        else
            Sound_off();
    }

    void Update()
    {
        score1.text = PlayerPrefs.GetInt("Score").ToString();
        score2.text = PlayerPrefs.GetInt("Score").ToString();
        score3.text = PlayerPrefs.GetInt("Score").ToString();
        for (int i = 0; i < menu_items.Length; i++)
        {
            if (i.Equals(number))
            {
                menu_items[i].SetActive(true);
            }
            else
                menu_items[i].SetActive(false);
        }
        // Written every frame, so the key holds the current bus selection as soon as an arrow
        // changes it.
        PlayerPrefs.SetInt("BusesValues", value_r);

        for (int k = 0; k < busses.Length; k++)
        {
            if (k.Equals(value_r))
            {
                busses[k].SetActive(true);
                team_name[k].SetActive(true);
            }
            else
            {
                busses[k].SetActive(false);
                team_name[k].SetActive(false);
            }
        }

        // Hiding the left arrow at index 0 and the right arrow at index 5 limits the arrow steps
        // to the range 0 to 5.
        if (value_r == 0)
        {
            bus_left.SetActive(false);
        }
        else
            bus_left.SetActive(true);

        if (value_r == 5)
        {
            bus_right.SetActive(false);
        }
        else
            bus_right.SetActive(true);

        // Bus 0 counts as owned without a saved key. Any other bus shows its lock and price and
        // disables the next button until it is bought.
        if (PlayerPrefs.GetInt("unlock_bus" + value_r) == 1)
        {
            lock_img1.SetActive(false);
            price_box1.SetActive(false);
            next_btn1.GetComponent<Button>().interactable = true;
        }
        else if (value_r == 0)
        {
            lock_img1.SetActive(false);
            price_box1.SetActive(false);
            next_btn1.GetComponent<Button>().interactable = true;
        }
        else
        {
            lock_img1.SetActive(true);
            price_box1.SetActive(true);
            next_btn1.GetComponent<Button>().interactable = false;
        }

        // Buttons are only enabled here, never disabled, so a level stays open once its key is 1.
        // Button k reads "Lock" plus k+1, so the first button reads "Lock1".
        for (int k = 0; k < IntractableBtn.Length; k++)
        {
            if (PlayerPrefs.GetInt("Lock" + (k + 1)).Equals(1))
            {
                IntractableBtn[k].interactable = true;
            }
        }
    }

    /// <summary>
    /// The panel switch shows on the next Update. Panel 4 loads levelToLoad 4 seconds later through
    /// Invoke.
    /// </summary>
    public void MenuFunctionality(int value)
    {
        music.PlayOneShot(Sound, 1f);
        number = value;
        if (number.Equals(4))
        {
            value = 0;
            Invoke("loading_level", 4f);
            AdsCallerManager.Instance.LoadAdCall();
        }
        if (number.Equals(2))
        {
            nextLevelButton.SetActive(false);
        }
        if (number.Equals(5))
        {
            AdsCallerManager.Instance.LevelCompleteAdCall();
        }
        if (number.Equals(1))
        {
            AdsCallerManager.Instance.LoadAdCall();
        }
    }

    public void loading_level()
    {
        SceneManager.LoadScene(levelToLoad);
    }

    public void Rate_us()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_APP_ID");
    }

    public void onclick_buy()
    {
        music.PlayOneShot(Sound, 1f);
        // With Score 450, the bus is bought and Score becomes 150. With 299, the not-enough-cash
        // panel shows for 2 seconds.
        if (PlayerPrefs.GetInt("Score") >= 300)
        {
            PlayerPrefs.SetInt("Score", PlayerPrefs.GetInt("Score") - 300);
            PlayerPrefs.Save();
            // Update reads this key on the next frame and drops the lock for the current bus.
            PlayerPrefs.SetInt("unlock_bus" + value_r, 1);
        }
        else
        {
            not_enough_cash.SetActive(true);
            Invoke("not_E_cash", 2f);
        }
    }

    public void not_E_cash()
    {
        not_enough_cash.SetActive(false);
    }

    /// <summary>
    /// Only stores the chosen scene index and reveals the next button; the load itself waits for
    /// MenuFunctionality(4).
    /// </summary>
    public void Levels(int level_value)
    {
        music.PlayOneShot(Sound, 1f);
        levelToLoad = level_value;

        nextLevelButton.SetActive(true);
    }

    public void Exit_yes()
    {
        music.PlayOneShot(Sound, 1f);
        Application.Quit();
    }

    public void leftButton()
    {
        music.PlayOneShot(Sound, 1f);
        value_r--;
    }
    public void rightButton()
    {
        music.PlayOneShot(Sound, 1f);
        value_r++;
    }

    /// <summary>
    /// Each toggle both applies and saves its setting, so Start reapplies it on the next launch.
    /// tick1 mirrors sound, and tick2 mirrors music.
    /// </summary>
    public void Sound_on()
    {
        tick1.SetActive(true);
        music_sound.enabled = true;
        PlayerPrefs.SetInt("Sound_pref", 1);
    }
    public void Sound_off()
    {
        tick1.SetActive(false);
        music_sound.enabled = false;
        PlayerPrefs.SetInt("Sound_pref", 0);
    }
    public void music_on()
    {
        tick2.SetActive(true);
        music.enabled = true;
        PlayerPrefs.SetInt("Music_pref", 1);
    }
    public void music_off()
    {
        tick2.SetActive(false);
        music.enabled = false;
        PlayerPrefs.SetInt("Music_pref", 0);
    }
}
