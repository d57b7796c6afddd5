// Stand-in for the ad SDK's start-up component (plain: does nothing).
using UnityEngine;

public class AppInit : MonoBehaviour
{
}
