/*
 * Holds the same element type twice: once as a plain serialized array, and once as a reorderable
 * list given GameObject as surrogate type through each element's gameObject field.
 */
using UnityEngine;
using Malee;

public class SurrogateTest : MonoBehaviour
{
    [System.Serializable]
    public class MyClass
    {
        public string name;
        public GameObject gameObject;
    }

    [System.Serializable]
    public class MyClassArray : ReorderableArray<MyClass> { }

    [SerializeField]
    private MyClass[] objects;

    [SerializeField, Reorderable(surrogateType = typeof(GameObject), surrogateProperty = "gameObject")]
    private MyClassArray myClassArray;
}
