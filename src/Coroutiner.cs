/*
 * Runs a coroutine on a throwaway GameObject made for it, so a caller that is not a MonoBehaviour
 * can start one. The GameObject is destroyed once the routine finishes.
 */
using System.Collections;
using UnityEngine;

public class Coroutiner
{
    /// <summary>
    /// Each call creates its own "Coroutiner" GameObject. The returned Coroutine is the wrapper, so
    /// yielding on it waits for the routine to finish.
    /// </summary>
    public static Coroutine StartCoroutine(IEnumerator routine)
    {
        // Start a new thread control object
        GameObject controllerContainer = new GameObject("Coroutiner");
        CoroutinerInstance behavior = controllerContainer.AddComponent(typeof(CoroutinerInstance)) as CoroutinerInstance;

        // Call function and pass the iteration result
        return behavior.ProcessWork(routine);

    }
}

public class CoroutinerInstance : MonoBehaviour
{
    public Coroutine ProcessWork(IEnumerator routine)
    {
        return StartCoroutine(DestroyWhenComplete(routine));
    }

    /// <summary>
    /// Waits for the nested routine, then removes the host object.
    /// </summary>
    public IEnumerator DestroyWhenComplete(IEnumerator routine)
    {
        yield return StartCoroutine(routine);
        Destroy(gameObject);
    }
}
