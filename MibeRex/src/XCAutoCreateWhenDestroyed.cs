/*
 * When OnDeactive runs, spawns the prefab by name from the pool at this position.
 */
using UnityEngine;

public class XCAutoCreateWhenDestroyed : MonoBehaviour 
{
	public GameObject createPrefab;

	void OnDeactive()
	{
		GameObject go = XCSingleton<XCObjectPool>.instance.CreateObject(createPrefab.name,string.Empty);
		go.transform.position = transform.position;
	}
}
