/*
 * Copies a Transform's direct children, in hierarchy order, into an array; grandchildren are left
 * out.
 */
using UnityEngine;
using System.Collections.Generic;

public static class TransformExtensions {
    public static Transform[] GetChildren(this Transform transform) {
        List<Transform> children = new List<Transform>();
        foreach (Transform t in transform) {
            children.Add(t);
        }
        return children.ToArray();
    }
}
