/*
 * Nests reorderable lists: each element of the outer list holds its own single-line reorderable
 * list. Each inner element pairs a bool with a GameObject.
 */
using UnityEngine;
using Malee;

public class NestedExample : MonoBehaviour
{
	[System.Serializable]
	public class ExampleChild
	{
		[Reorderable(singleLine = true)]
		public NestedChildList nested;
	}

	[System.Serializable]
	public class NestedChild
	{
		public float myValue;
	}

	[System.Serializable]
	public class NestedChildCustomDrawer
	{
		public bool myBool;
		public GameObject myGameObject;
	}

	[System.Serializable]
	public class ExampleChildList : ReorderableArray<ExampleChild> { }
	
	/// <summary>
	/// Despite its name, this list holds NestedChildCustomDrawer elements, not NestedChild.
	/// </summary>
	[System.Serializable]
	public class NestedChildList : ReorderableArray<NestedChildCustomDrawer> { }

	[Reorderable]
	public ExampleChildList list;
}
