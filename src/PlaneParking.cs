/*
 * When the named plane enters this trigger, switches it to its idle animation. After
 * DelayBetweenNextFly seconds, it sets its state back to FlyUp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlaneParking : MonoBehaviour
{
    public Transform PlaneToPark;
    public NPCBehaviour PlaneToParkBehaviour;
    NPCAnimator NPCAnim;
    NPCStateManager NPCState;
    public float DelayBetweenNextFly = 2f;

    private WaitForSeconds Wait; 
    // Start is called before the first frame update
    void Start()
    {
        // The wait object is built once here, so later changes to DelayBetweenNextFly do not
        // affect it.
        Wait = new WaitForSeconds(DelayBetweenNextFly);
        NPCAnim = PlaneToParkBehaviour.GetComponent<NPCAnimator>();
        NPCState = PlaneToParkBehaviour.GetComponent<NPCStateManager>();
    }

    private void OnTriggerEnter(Collider Other)
    {
        // The match is by object name, so any collider whose object has the same name starts the
        // parking.
        if (Other.name == PlaneToPark.name)
        {
            NPCAnim.UpdateAnimator(NPCAnim.IdleState);
            StartCoroutine(AgainMovePlane());
        }
    }

    IEnumerator AgainMovePlane()
    {
        yield return Wait;
        NPCState.ChangeNPCState(NPCStates.FlyUp);
    }
}
