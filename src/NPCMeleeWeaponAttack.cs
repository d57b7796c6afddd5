/*
 * Declares a MonoBehaviour type that adds no members of its own.
 */
using UnityEngine;

public class NPCMeleeWeaponAttack : MonoBehaviour
{
}
