/*
 * Starts a level when the player enters this object's trigger: it freezes the player, switches on
 * the environment camera, opens the door, hides this object and starts the members' patrols.
 * GamePlay runs step 3 fifteen seconds later. Until then the members are found in Awake and kept
 * from patrolling. Every frame it removes members that reach their cube.
 */
using UnityEngine;

public class level1 : MonoBehaviour
{
    
    public GameObject env_cam, player, cube1, cube2;
    public GameObject[] team_members;
    int value;
    void Awake()
    {
        team_members = GameObject.FindGameObjectsWithTag("Members");
        foreach(GameObject i in team_members)
        {
            i.GetComponent<PatrolBehavior>().enabled = false;
        }
        player = GameObject.FindGameObjectWithTag("Player");
    }
    void Start()
    {
       value = 1;
    }

    // Update is called once per frame
    void Update()
    {
        // Members 0 and 1 are deactivated at 2 units or less from cube2. For example, a member 1.5
        // units away disappears.
        for (int i = 0; i < 2; i++)
        {
            if (Vector3.Distance(cube2.transform.position, team_members[i].transform.position) <= 2f)
            {
                team_members[i].SetActive(false);
            }
        }
        // Members 2 to 4 are checked the same way against cube1.
        for(int i = 2; i < 5; i++)
        {
            if (Vector3.Distance(cube1.transform.position, team_members[i].transform.position) <= 2f)
            {
                team_members[i].SetActive(false);
            }
        }
        
    }

    private void OnTriggerEnter(Collider coll)
    {
        // The sequence runs for every entry by an object tagged Player. It has no flag like value
        // guarding it, so a second entry schedules another clear.
        if (coll.gameObject.tag.Equals("Player"))
        {
            coll.gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;

            env_cam.SetActive(true);

            FindObjectOfType<DoorAnimation>().Open();
            gameObject.GetComponent<MeshRenderer>().enabled = false;
            gameObject.GetComponent<MeshCollider>().enabled = false;
            Invoke("clear", 15f);
            foreach (GameObject i in team_members)
            {
                i.GetComponent<PatrolBehavior>().enabled = true;
            }
        }
    }
    void clear()
    {
        FindObjectOfType<GamePlay>().Lvl_Functionality(3);
    }
}
