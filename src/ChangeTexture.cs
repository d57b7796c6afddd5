using UnityEngine;

public class ChangeTexture : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }
}
