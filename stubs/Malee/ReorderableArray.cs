// Stand-in for Malee Reorderable List: ReorderableArray<T> is a serializable list wrapper; [Reorderable] is inspector-only.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Malee
{
    [Serializable]
    public class ReorderableArray<T>
    {
        [SerializeField] protected List<T> array = new List<T>();
        public void Add(T item) => array.Add(item);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ReorderableAttribute : Attribute
    {
        public bool paginate;
        public int pageSize;
        public bool singleLine;
        public Type surrogateType;
        public string surrogateProperty;
    }
}
