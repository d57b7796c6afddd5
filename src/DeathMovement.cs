using UnityEngine;

public class DeathMovement : MonoBehaviour
{

    bool godown;

    // Start is called before the first frame update
    void Start()
    {
        // Destroyed after 8 seconds; sinking starts at 2, so it falls for about 6 seconds at one
        // unit per second.
        Destroy(this.gameObject, 8.0f);
        Invoke("godownchange", 2.0f);
    }

    // Update is called once per frame
    void Update()
    {
        if(godown)
        {
            transform.position += Vector3.down * Time.deltaTime;

        }
        
    }

    void godownchange ()
    {
        godown = true;
    }
    
}
