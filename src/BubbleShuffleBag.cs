/*
 * Hands out items in shuffled order without repeats until every item of a pass has been drawn.
 * Items before and at _index are still undrawn and items after it are drawn. Add, Reset and
 * RemoveItem move _index back into range, and enumerating the bag draws Count items through
 * NextItem, so it changes the bag's state.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class BubbleShuffleBag<T> : IEnumerable,IEnumerable<T>  {
	int _index;
	public BubbleShuffleBag ()
	{
		m_items = new List<T>();
		
	}
	IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
	//safe to manual operate this list
	public List<T> m_items{get;private set;}
	public int Count{
		get{return m_items.Count;}
	}
	public void Add(T item, uint count =1)
	{
		for(uint i =0;i<count ;i++)
		{
			m_items.Add(item);	
		}		
		_index = m_items.Count -1;
	}
	/// <summary>
	/// Swaps a random undrawn item to _index and shrinks the window; Random.Range excludes its
	/// upper bound, hence _index+1. With three items it draws from 0..2, then 0..1, then at _index
	/// 0 returns m_items[0] and restarts the pass. An empty list throws here.
	/// </summary>
	public T NextItem()
	{
		if(_index < 1)
		{			
			_index = m_items.Count-1;
			return m_items[0];
		}
		int i = UnityEngine.Random.Range(0, _index+1);
		var current = m_items[i];
		m_items[i] = m_items[_index];
		m_items[_index] = current;
		_index-=1;
		return current;
	}
	
	public void Reset()
	{
		_index = m_items.Count-1;
	}
	public void Clear()
	{
		m_items.Clear();
		_index = 0;
	}
	public IEnumerator<T> GetEnumerator()
	{
        for (int i = 0, len = m_items.Count; i < len; i++)
		{
            yield return NextItem();
        }
    }
	public bool HasItem(T item)
	{
		foreach(T e in m_items)
		{
			if(e.Equals(item))
			return true;
		}
		return false;
	}
	public void RemoveItem(T item)
	{
		m_items.RemoveAll((e)=>{return e.Equals(item);});
		_index = Mathf.Min( m_items.Count-1, _index);
	}
	public void Update()
	{
		
	}
}
