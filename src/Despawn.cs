/*
 * Fades pooled projectile sprites. Each spawn restores full opacity, and then the object either
 * returns to the Projectiles pool after time seconds or waits delay seconds and fades before
 * returning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class Despawn : MonoBehaviour
{
    SpriteRenderer rend;

    public bool DespawnThis = false;
    public float time = 2f;
    public float delay = 2.5f;

    void Awake()
    {
        rend = GetComponentInChildren<SpriteRenderer>();
    }
    void OnSpawned()
    {
        Color temp = rend.color;
        temp.a = 1;
        rend.color = temp;
        if (DespawnThis)
        {
            PoolManager.Pools["Projectiles"].Despawn(this.transform, time);
        }
        else {
            StartCoroutine(BlendAlpha(delay));
        }
    }

    IEnumerator BlendAlpha(float delay)
    {
        yield return new WaitForSeconds(delay);

        // Alpha drops by deltaTime each frame, so from 1 it passes below 0.3 after about 0.7
        // seconds; RGB is reset to white.
        while (rend.color.a >= 0.3f)
        {
            float tempAlpha = rend.color.a;
            tempAlpha -= Time.deltaTime;
            rend.color = new Color(1f, 1f, 1f, tempAlpha);
            yield return null;
        }
        PoolManager.Pools["Projectiles"].Despawn(this.transform);
        yield return null;
    }

}
