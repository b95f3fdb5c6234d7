// Stand-in for the DevTools extensions of the FluffyUnderware engine add-on: a plain stand-in, not the
// add-on, with the one Transform extension that the plugin calls.
using UnityEngine;

namespace FluffyUnderware.DevTools.Extensions
{
    public static class TransformExt
    {
        /// <summary>A new GameObject of that name, placed as a child at the transform's origin.</summary>
        public static GameObject AddChildGameObject(this Transform transform, string name)
        {
            var child = new GameObject(name);
            child.transform.parent = transform;
            child.transform.localPosition = Vector3.zero;
            return child;
        }
    }
}
