/*
 * Keeps items of any type in the order they are added, until Clear empties them all.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChatHistory<T>
{
    private List<T> m_list;
    
    public ChatHistory()
    {
        m_list = new List<T>();
    }

    public void Add(T t)
    {
        m_list.Add(t);
    }

    public void Clear()
    {
        m_list.Clear();
    }

    /// <summary>
    /// Returns the internal list itself, not a copy, so later Add and Clear calls show through it.
    /// </summary>
    public List<T> GetList()
    {
        return m_list;
    }
}
