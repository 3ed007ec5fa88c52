/*
 * Shows a reorderable GameObject list, paged two items per page, which gains this object on each
 * Space press.
 */
using UnityEngine;
using Malee;

public class GameObjectExample : MonoBehaviour
{
	[System.Serializable]
	public class GameObjectList : ReorderableArray<GameObject> { }

	[Reorderable(paginate = true, pageSize = 2)]
	public GameObjectList list;

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
			list.Add(gameObject);
		}
	}
}
