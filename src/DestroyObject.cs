/*
 * Exposes a public method that destroys the GameObject this component sits on.
 */
using UnityEngine;

public class DestroyObject : MonoBehaviour
{
    public void DestroyItself()
    {
        Destroy(this.gameObject);
    }
}
