// Replacement for the ScreenWipe camera transition script, written from the game's call alone:
// there is no picture to blend, so the cross-fade is its wait and the switch of cameras.
using System.Collections;
using UnityEngine;

public class ScreenWipe : MonoBehaviour
{
    /// <summary>Waits the fade's time, then shows cam2 in place of cam1; the caller turns cam1 back on.</summary>
    public IEnumerator CrossFadePro(Camera cam1, Camera cam2, float time)
    {
        yield return new WaitForSeconds(time);
        cam1.gameObject.SetActive(false);
        cam2.gameObject.SetActive(true);
    }
}
