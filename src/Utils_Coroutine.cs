/*
 * Lets code without its own MonoBehaviour run coroutines on a lazily created empty GameObject, and
 * provides two helpers that call back after a delay in seconds or frames.
 */
using System.Collections;
using UnityEngine;

public class Utils_Coroutine
{
    private static CoroutineEntites NetWork_CoroutineEntites;

    public static void NetWork_RunCoroutine(IEnumerator action)
    {
        if (NetWork_CoroutineEntites == null)
        {
            // Unity's null check is also true for a destroyed object, so a new host is created if
            // the old one was destroyed, for example by a scene load.
            NetWork_CoroutineEntites = new GameObject().AddComponent<CoroutineEntites>();
            NetWork_CoroutineEntites.name = "NetWork_CoroutineGO";
        }
        NetWork_CoroutineEntites.StartCoroutine(action);
    }


    public static IEnumerator WaitTime(float time, UnityEngine.Events.UnityAction CallBack)
    {
        yield return new WaitForSeconds(time);
        CallBack();
    }
    /// <summary>
    /// A frameCount of 0 or below calls back immediately on the coroutine's first step, with no
    /// yield.
    /// </summary>
    public static IEnumerator WaitFrame(int frameCount, UnityEngine.Events.UnityAction CallBack)
    {
        while (frameCount > 0)
        {
            yield return new WaitForEndOfFrame();
            frameCount -= 1;
        }
        CallBack();
    }

    public static void Time_RunCoroutine()
    {
        
    }
    public static void Logic_RunCoroutine()
    {
       
    }

}
public class CoroutineEntites : MonoBehaviour
{ }
