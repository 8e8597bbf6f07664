// Replacement for the iTween tweening script, written from the game's calls alone: each tween is a
// component on its target that moves it a little every frame until its time is up.
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    static readonly List<iTween> running = new List<iTween>();
    static GameObject cameraFade;

    public float time, elapsed;
    /// <summary>On the fade overlay: how opaque it is, 0 to 1.</summary>
    public float alpha;
    System.Action<float> apply;
    System.Action end;

    static void Add(GameObject target, float time, System.Action<float> apply, System.Action end = null)
    {
        running.RemoveAll(t => t == null);
        var tween = target.AddComponent<iTween>();
        tween.time = time;
        tween.apply = apply;
        tween.end = end;
        running.Add(tween);
    }

    void Update()
    {
        if (apply == null) return;
        elapsed += Time.deltaTime;
        apply(Mathf.Clamp01(elapsed / time));
        if (elapsed >= time - 1e-4f)
        {
            if (end != null) end();
            Finish();
        }
    }

    void Finish()
    {
        running.Remove(this);
        Destroy(this);
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        Vector3 from = target.transform.position;
        Add(target, time, t => target.transform.position = Vector3.Lerp(from, position, t));
    }

    public static void RotateTo(GameObject target, Vector3 rotation, float time)
    {
        Quaternion from = target.transform.rotation, to = Quaternion.Euler(rotation);
        Add(target, time, t => target.transform.rotation = Quaternion.Slerp(from, to, t));
    }

    /// <summary>Turns the target to face the point.</summary>
    public static void LookTo(GameObject target, Vector3 looktarget, float time)
    {
        Quaternion from = target.transform.rotation;
        Add(target, time, t => target.transform.rotation = Quaternion.Slerp(from,
            Quaternion.LookRotation(looktarget - target.transform.position, Vector3.up), t));
    }

    /// <summary>Random offsets within the amount on each axis; the position is put back at the end.</summary>
    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        Vector3 from = target.transform.localPosition;
        Add(target, time, t => target.transform.localPosition = from + Shake(amount), () => target.transform.localPosition = from);
    }

    public static void ShakeRotation(GameObject target, Vector3 amount, float time)
    {
        Vector3 from = target.transform.localEulerAngles;
        Add(target, time, t => target.transform.localEulerAngles = from + Shake(amount), () => target.transform.localEulerAngles = from);
    }

    static Vector3 Shake(Vector3 amount)
    {
        return new Vector3(Random.Range(-amount.x, amount.x), Random.Range(-amount.y, amount.y), Random.Range(-amount.z, amount.z));
    }

    /// <summary>A clear overlay in front of the view, which CameraFadeTo darkens.</summary>
    public static void CameraFadeAdd()
    {
        cameraFade = new GameObject("iTween Camera Fade");
        cameraFade.AddComponent<iTween>();
    }

    public static void CameraFadeTo(float amount, float time)
    {
        var fade = cameraFade.GetComponent<iTween>();
        float from = fade.alpha;
        Add(cameraFade, time, t => fade.alpha = from + (amount - from) * t);
    }

    /// <summary>Ends every running tween where it is.</summary>
    public static void Stop()
    {
        foreach (var tween in running.ToArray()) tween.Finish();
    }
}
