/*
 * When the player comes within 5 units, this fires a one-shot level event: it freezes the player,
 * shows the environment camera, opens the door, starts the tagged members patrolling, hides
 * itself, and calls level functionality 5, then 3 twelve seconds later. Every frame it also
 * deactivates any of the first five members within 2 units of the cube.
 */
using UnityEngine;

public class level3 : MonoBehaviour {

	public GameObject env_cam;
	public GameObject player;
	public GameObject cube;
     public GameObject[] team_members;

    public int value;
	// Use this for initialization
	void Awake () 
	{
        // Members start with patrolling off and only begin patrolling once the trigger fires.
        team_members = GameObject.FindGameObjectsWithTag("Members");
        
        foreach(GameObject g in team_members)
        {
            g.GetComponent<PatrolBehavior>().enabled = false;
        }

        player = GameObject.FindGameObjectWithTag("Player");

	}
	
	void Start()
	{
		value = 1;
	}

	// Update is called once per frame
	void Update () 
	{
		if( value == 1 && Vector3.Distance (this.transform.position, player.transform.position) <= 5)
		{
			env_cam.SetActive(true);
			player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
         
			FindObjectOfType<DoorAnimation>().Open();
			FindObjectOfType<GamePlay>().Lvl_Functionality(5);

         //initial to activate team b patrolling
              foreach(GameObject g in team_members)
              {
                  g.GetComponent<PatrolBehavior>().enabled = true;
              }

              this.gameObject.GetComponent<MeshRenderer>().enabled = false;
              this.gameObject.GetComponent<MeshCollider>().enabled = false;
              // Setting value to 0 stops the trigger from firing again; Start sets it to 1.
              value = 0;
              Invoke("clear", 12f);
		}

         // This indexes members 0 to 4, so at least five objects must carry the Members tag.
         for (int i = 0; i < 5; i++)
         {
             if (Vector3.Distance(cube.transform.position, team_members[i].transform.position) < 2) 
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
