/*
 * Finds the NPCBehaviour on this object or a parent at Start and caches it.
 */
using UnityEngine;

public class NPCMaterial : MonoBehaviour
{
    NPCBehaviour NPC_Main;

    // Use this for initialization
    void Start()
    {
        Init();
    }

    public void Init()
    {
        NPC_Main = GetComponentInParent<NPCBehaviour>();
    }
}
