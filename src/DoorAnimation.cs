using UnityEngine;

public class DoorAnimation : MonoBehaviour
{

    /// <summary>
    /// Cached once in Start, so Open and Close must come after it.
    /// </summary>
    Animation anim;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponentInChildren<Animation>();
    }


    public void Open()
    {
        anim.CrossFade("DoorOpen");
    }


    public void Close()
    {
        anim.CrossFade("doorClose");
    }
}
