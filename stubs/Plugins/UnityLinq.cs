// Stand-in for LINQ to GameObject (Unity.Linq): the descendants of an object, inactive ones too.
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Linq
{
    public static class GameObjectExtensions
    {
        /// <summary>Depth first, in sibling order, without the object itself.</summary>
        public static IEnumerable<GameObject> Descendants(this GameObject origin)
        {
            foreach (Transform child in origin.transform)
            {
                yield return child.gameObject;
                foreach (var descendant in child.gameObject.Descendants()) yield return descendant;
            }
        }
    }
}
