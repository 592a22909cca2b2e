/*
 * Maps each key to a list of values and, when built with trackAll true, also keeps one flat list
 * of every value added. Add creates a key's list the first time that key is used. Remove takes the
 * first matching value out of both lists. GetAllItems logs an error and returns null when the flat
 * list is not kept.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class DictionaryList<T,U>
{
	private Dictionary<T, List<U>> dictionary;
	private List<U> allItems;

	public DictionaryList()
	{
		dictionary = new Dictionary<T, List<U>>();
	}

	public DictionaryList(bool trackAll)
	{
		dictionary = new Dictionary<T, List<U>>();
		if (trackAll) {
			allItems = new List<U>();
		}
	}

	public void Add(T key, U value)
	{
		List<U> list;
		if (!dictionary.TryGetValue(key, out list)) {
			list = new List<U>();
			dictionary[key] = list;
		}
		list.Add(value);
		if (allItems != null) {
			allItems.Add(value);
		}
	}

	public void Clear()
	{
		dictionary.Clear();
		if (allItems != null) {
			allItems.Clear();
		}
	}

	/// <summary>
	/// Empties only that key's list and leaves the flat list as it is, so the flat list still holds
	/// those values afterwards.
	/// </summary>
	public void Clear(T key)
	{
		List<U> list;
		if (dictionary.TryGetValue(key, out list)) {
			list.Clear();
		}
	}

	public void Remove(T key, U value)
	{
		List<U> list;
		if (dictionary.TryGetValue(key, out list)) {
			list.Remove(value);
		}
		if (allItems != null) {
			allItems.Remove(value);
		}
	}

	/// <summary>
	/// Returns null for an unknown key rather than an empty list, so callers must check for null.
	/// </summary>
	public List<U> GetList(T key)
	{
		List<U> list;
		if (dictionary.TryGetValue(key, out list)) {
			return list;
		}
		return null;
	}

	public List<U> GetAllItems()
	{
		if (allItems == null) {
			Debug.LogError("This DictionaryList was not flagged to store all items");
		}
		return allItems;
	}

	public override string ToString()
	{
		var sb = new StringBuilder();
		foreach (var entry in dictionary) {
			sb.Append("Key: " + entry.Key + " Values: " + entry.Value.Count + " ");
			foreach (U value in entry.Value) {
				sb.Append(value + " ,");
			}
		}
		return sb.ToString();
	}
}
