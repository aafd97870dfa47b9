/*
 * Runs one level. At start it shows the bus whose index is saved under "BusesValues" and takes
 * that index's door and shirt materials. Each frame it refreshes the score, shows only the level
 * panel matching lvl_number and, while the static stopTimer is 1, counts the timer down.
 * Lvl_Functionality switches level state: 1 plays with map and music, 2 pauses, 3 clears, 4 fails,
 * and any value other than 1 stops the timer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GamePlay : MonoBehaviour
{
    public GameObject[] lvl_items;
    public GameObject[] buses;
    public GameObject[] doors;
    public GameObject player1;
    public GameObject player2;
    public GameObject player3;
    public GameObject player4;
    public GameObject player5;
    public GameObject Mini_map;
    public float Timer;
    public float chancetimer;
    int minutes, seconds;
    int my_scene;

    public Text TimeTxt;
    public Text scoretxt;
    public static int stopTimer;
    public int lvl_number;

    public int clearCount;
    public int failcount;

    public Material[] door_color;
    public Material[] shirt_color1;
    public Material[] shirt_color2;
    public Material[] shirt_color3;
    public Material[] shirt_color4;
    public Material[] shirt_color5;

    public Material chossen;
    public AudioSource background;

    void Start()
    {
        my_scene = SceneManager.GetActiveScene().buildIndex;

        Mini_map.SetActive(false);

        for(int i = 0; i < buses.Length; i++)
        {
            // The saved index must be valid in door_color and every shirt array. If it matches no
            // bus, all buses hide and chossen keeps its inspector value.
            if(i == PlayerPrefs.GetInt("BusesValues"))
            {
                buses[i].SetActive(true);
                chossen = door_color[i];


                //Shirt Colors
                player1.GetComponent<Renderer>().material = shirt_color1[i];
                player2.GetComponent<Renderer>().material = shirt_color2[i];
                player3.GetComponent<Renderer>().material = shirt_color3[i];
                player4.GetComponent<Renderer>().material = shirt_color4[i];
                player5.GetComponent<Renderer>().material = shirt_color5[i];
            }
            else
            {
                buses[i].SetActive(false);
            }
        }
        // Lets Cleared award its reward once per scene load.
        clearCount = 1;
        failcount = 1;
    }
   
    void Update()
    {
        scoretxt.text = PlayerPrefs.GetInt("Score").ToString();

        for(int i = 0; i < doors.Length; i++)
        {
            // Reapplied every frame, so chossen always wins over any other door material.
            doors[i].GetComponent<Renderer>().material = chossen;
        }
        for(int i = 0; i < lvl_items.Length; i++)
        {
            // Shows exactly one panel when lvl_number is within range. An out-of-range value hides
            // them all.
            if(i == lvl_number)
            {
                lvl_items[i].SetActive(true);
            }
            else
            {
                lvl_items[i].SetActive(false);
            }
        }

        //Timer Section

        if(stopTimer==1)
        {
            Timer -= Time.deltaTime;
            // The cast truncates Timer before dividing, so 125.7 gives 2 minutes and 5 seconds,
            // shown as "02:05".
            minutes = (int)Timer / 60;
            seconds = (int)Timer % 60;
            TimeTxt.text = string.Format("{0:00}:{1:00}", minutes, seconds);

            if(Timer<=0)
            {
                Timer = 0;
                // Value 4 sets stopTimer to 0, so this branch runs once.
                Lvl_Functionality(4);//if time is out set level status to fail
            }
        }

        
    }
    public void Lvl_Functionality(int value)
    {
        lvl_number = value;
        if(lvl_number.Equals(1))
        {
            stopTimer = 1;//start timer
            Mini_map.SetActive(true);

            background.enabled = true;
        }
        else
        {
            background.enabled = false;
            stopTimer = 0;//Stop Timer
            Mini_map.SetActive(false);
        }
        // Value 3 has already stopped the timer in the else branch before Cleared runs.
        if(lvl_number.Equals(3))
        {
            Cleared();
        }
        if (lvl_number.Equals(2))
        {
            AdsCallerManager.Instance.PauseAdCall();
        }
        if(lvl_number.Equals(4))
        {
            AdsCallerManager.Instance.LevelFailedAdCall();
        }
    }
    public void Cleared()
    {

        if (clearCount == 1)
        {
            PlayerPrefs.SetInt("Score", PlayerPrefs.GetInt("Score") + 100);
            

            // Marks this scene's build index as cleared, storing 1.
            PlayerPrefs.SetInt("Lock" + SceneManager.GetActiveScene().buildIndex, 1);

            clearCount = 0;

            AdsCallerManager.Instance.LevelCompleteAdCall();
        }
    }

    public void Next()
    {
        // Uses the build index saved in Start. This fails if this is the last scene.
        SceneManager.LoadScene(my_scene + 1);
    }

    public void Restart()
    {
        SceneManager.LoadScene(my_scene);
    }
    public void ResumeToMeenu()
    {
        SceneManager.LoadScene("Menu");
    }
}
