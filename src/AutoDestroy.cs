/*
 * Destroys its object once the longest particle system on it or its children, measured as duration
 * plus start lifetime, has run out; with none, life stays 0 and it is destroyed at once.
 */
using UnityEngine;

/// <summary>
/// 烟雾播放完后销毁
/// </summary>
public class AutoDestroy : MonoBehaviour
{
    void Start()
    {
        float life = 0;
        foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
        {
            life = Mathf.Max(life, p.duration + p.startLifetime);
        }
        Destroy(gameObject, life);
    }
}
