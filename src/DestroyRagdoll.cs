/*
 * Winds down a ragdoll. After DestroyTimeForForce seconds its ConstantForce component is removed,
 * and after DestroyTime seconds the active colliders found on it and its children at Start are
 * disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyRagdoll : MonoBehaviour
{
    public float DestroyTime = 1.0f;
    public float DestroyTimeForForce = 0.5f;
    public ConstantForce force;
    List<Collider> coll;
    // Start is called before the first frame update
    void Start()
    {
        coll = new List<Collider>();
        StartCoroutine(DisableColliders(DestroyTime));
        StartCoroutine(RemoveForceOnObject(DestroyTimeForForce));
        // Filling the list after the coroutines start still works, because each coroutine reads it
        // only after its wait.
        GetComponentsInChildren<Collider>(coll);
    }

    IEnumerator RemoveForceOnObject(float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(force);
    }
    IEnumerator DisableColliders(float time)
    {
        yield return new WaitForSeconds(time);
        for (int i = 0; i < coll.Count; i++)
        {
            coll[i].enabled = false;
        }


    }
}
