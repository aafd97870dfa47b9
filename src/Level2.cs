/*
 * Keeps the tagged team members from patrolling until the player comes within 5 units of this
 * object. On that first frame it switches on the environment camera, freezes the player, opens the
 * door, has GamePlay run step 5, starts the patrols and hides itself. GamePlay runs step 3 fifteen
 * seconds later.
 */
using UnityEngine;

public class Level2 : MonoBehaviour
{
    public GameObject env_cam, player, cube;
    public GameObject[] team_members;
    public int value;
    void Awake()
    {
        team_members = GameObject.FindGameObjectsWithTag("Members");
        foreach (GameObject i in team_members)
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
        // Setting value to 0 inside this block stops the sequence from running again on later
        // frames.
        if (value == 1)
        {
            if (Vector3.Distance(transform.position, player.transform.position) <= 5f)
            {
                env_cam.SetActive(true);
                player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
                FindObjectOfType<DoorAnimation>().Open();
                FindObjectOfType<GamePlay>().Lvl_Functionality(5);
                foreach (GameObject i in team_members)
                {
                    i.GetComponent<PatrolBehavior>().enabled = true;
                }
                gameObject.GetComponent<MeshRenderer>().enabled = false;
                gameObject.GetComponent<MeshCollider>().enabled = false;
                value = 0;
                Invoke("clear", 15f);
            }
        }
        
        // Each frame, any of the first five found members that comes within 2 units of the cube is
        // deactivated.
        for (int i = 0; i < 5; i++)
        {
            if (Vector3.Distance(cube.transform.position, team_members[i].transform.position) < 2f)
            {
                team_members[i].SetActive(false);
            }
        }
    }
    void clear()
    {
        FindObjectOfType<GamePlay>().Lvl_Functionality(3);
    }
}
