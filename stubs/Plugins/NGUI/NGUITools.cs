// Stand-in for the NGUI plug-in: NGUITools helpers, LookAtTarget and HUDText (floating text).
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    public static void DestroyChildren(Transform t)
    {
        if (t == null) return;
        // Destroy is deferred, so these children stay under t until the end of the frame. NGUI's
        // DestroyChildren unparents each child in play mode, so the parent is empty at once.
        foreach (Transform child in t) Object.Destroy(child.gameObject);
    }
}

public class LookAtTarget : MonoBehaviour
{
    public Transform target;

    void LateUpdate()
    {
        if (target == null) return;
        var dir = target.position - transform.position;
        if (dir.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(dir);
    }
}

// Each Add puts a label under this object that rises, stays, then fades out and goes.
public class HUDText : MonoBehaviour
{
    public float riseSpeed = 50f;
    public float fadeDuration = 0.5f;

    class Entry { public UILabel label; public float age, stay; }
    readonly List<Entry> entries = new List<Entry>();

    public UILabel Add(object text, Color color, float stayDuration)
    {
        var go = new GameObject("HUDText");
        go.transform.SetParent(transform, false);
        go.layer = gameObject.layer;
        var label = go.AddComponent<UILabel>();
        label.text = text == null ? "" : text.ToString();
        label.color = color;
        entries.Add(new Entry { label = label, stay = stayDuration });
        return label;
    }

    void Update()
    {
        float dt = Time.deltaTime;
        for (int i = entries.Count - 1; i >= 0; i--)
        {
            var e = entries[i];
            if (e.label == null) { entries.RemoveAt(i); continue; }
            e.age += dt;
            e.label.transform.localPosition += new Vector3(0f, riseSpeed * dt, 0f);
            float fade = e.age - e.stay;
            if (fade > 0f) e.label.alpha = Mathf.Clamp01(1f - fade / fadeDuration);
            if (fade >= fadeDuration)
            {
                Object.Destroy(e.label.gameObject);
                entries.RemoveAt(i);
            }
        }
    }
}
