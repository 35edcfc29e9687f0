/*
 * Reuses instances of one prefab. Get pops an inactive instance, or instantiates a new one when
 * the stack is empty, and then runs the get callback. Release runs the release callback and pushes
 * the instance back. The counters are derived from how many instances were created and how many
 * are on the stack.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PrefabPool
{
    /// <summary>
    /// Goes up only when Get instantiates, so reused instances are not counted again.
    /// </summary>
    public int countAll { get; private set; }
    /// <summary>
    /// Example: 3 created and 1 released gives countInactive 1 and countActive 2.
    /// </summary>
    public int countActive { get { return countAll - countInactive; } }
    public int countInactive { get { return m_Stack.Count; } }

    private readonly UnityAction<GameObject> m_ActionOnGet;
    private readonly UnityAction<GameObject> m_ActionOnRelease;

    private GameObject m_prefab;
    private readonly Stack<GameObject> m_Stack = new Stack<GameObject>();

    public PrefabPool(GameObject prefab, UnityAction<GameObject> actionOnGet, UnityAction<GameObject> actionOnRelease)
    {
        m_prefab = prefab;
        m_ActionOnGet = actionOnGet;
        m_ActionOnRelease = actionOnRelease;
    }

    public GameObject Get()
    {
        GameObject element;
        // An empty stack is the only case in which a new instance is created.
        if (m_Stack.Count == 0)
        {
            element = GameObject.Instantiate(m_prefab);
            countAll++;
        }
        else
        {
            element = m_Stack.Pop();
        }
        if (m_ActionOnGet != null)
            m_ActionOnGet(element);
        return element;
    }

    public void Release(GameObject element)
    {
        // This check only looks at the top of the stack, so an instance that was released earlier
        // and lies deeper is not reported.
        if (m_Stack.Count > 0 && ReferenceEquals(m_Stack.Peek(), element))
            UnityEngine.Debug.LogError("Internal error. Trying to destroy object that is already released to pool.");
        // The callback still runs for an instance that is already pooled; for that case only the
        // push below is skipped.
        if (m_ActionOnRelease != null)
            m_ActionOnRelease(element);

        if (!m_Stack.Contains(element))
            m_Stack.Push(element);
    }
}
