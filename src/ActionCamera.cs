/*
 * Plays a brief slow-motion shot. SetTarget switches off the main camera and the player controls
 * and slows time, and this camera aims at the target every frame until ResetTimer restores
 * everything and hides ActionObj.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActionCamera : MonoBehaviour
{

    public Transform Target;
    public GameObject MainCameraObj;
    public CanvasGroup PlayerControls;
    public GameObject ActionObj;

    void Update()
    {
        if (Target)
        {
            this.transform.LookAt(Target);
        }
    }

    public void SetTarget(Transform target)
    {
        Target = target;
        MainCameraObj.SetActive(false);
        ToggleControls(false);
        // At timeScale 0.2, the 0.8-second scaled wait in ResetTimer lasts about 4 real seconds.
        Time.timeScale = 0.2f;
        StartCoroutine(ResetTimer());
    }

    IEnumerator ResetTimer()
    {
        yield return new WaitForSeconds(0.8f);

        MainCameraObj.SetActive(true);
        ToggleControls(true);

        Time.timeScale = 1.0f;
        ActionObj.SetActive(false);

    }

    public void ToggleControls(bool State)
    {
        if (State)
        {
            PlayerControls.alpha = 1;
        }
        PlayerControls.interactable = State;
        PlayerControls.blocksRaycasts = State;
    }

}
