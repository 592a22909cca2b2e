/*
 * Pools copies of a prefab, using the active flag to mark which are in use. The constructor
 * creates defaultAmount inactive copies under the parent. PooledObject activates the first
 * inactive copy, or creates and stores a new one. ReturnToPool and Reset deactivate copies.
 */
using System.Collections.Generic;
using UnityEngine;

public class DynamicPool<T> where T : MonoBehaviour
{
	private GameObject sourcePrefab;
	public List<T> pooledObjects;
	public Transform parentTransform;

	public DynamicPool(GameObject prefab, int defaultAmount, Transform parent)
	{
		parentTransform = parent;
		sourcePrefab = prefab;
		pooledObjects = new List<T>();
		for (int i = 0; i < defaultAmount; i++) {
			T obj = NewObjectInstance();
			pooledObjects.Add(obj);
			obj.gameObject.SetActive(false);
		}
	}

	public void Reset()
	{
		for (int i = 0; i < pooledObjects.Count; i++) {
			T obj = pooledObjects[i];
			obj.gameObject.SetActive(false);
		}
	}

	public T NewObjectInstance()
	{
		GameObject go = MonoBehaviour.Instantiate(sourcePrefab, parentTransform);
		// GetComponent gives null if the prefab has no T component.
		T script = go.GetComponent<T>();
		return script;
	}

	// return an available pooled object, or create a new one
	public T PooledObject()
	{
		for (int i = 0; i < pooledObjects.Count; i++) {
			T obj = pooledObjects[i];
			// activeInHierarchy is false when a parent is inactive, so such an object also counts
			// as free.
			if (!obj.gameObject.activeInHierarchy) {
				obj.gameObject.SetActive(true);
				return obj;
			}
		}
		// A new instance is not activated here, so it keeps the prefab's own active state.
		T newObject = NewObjectInstance();
		pooledObjects.Add(newObject);
		return newObject;
	}

	public void ReturnToPool(int index)
	{
		if (index < pooledObjects.Count) {
			T obj = pooledObjects[index];
			obj.gameObject.SetActive(false);
		}
	}
}
