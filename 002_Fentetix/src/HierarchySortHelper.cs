/*
 * Reorders its children every frame by world height, so the child with the highest y comes first
 * in the hierarchy.
 */
using System.Collections.Generic;
using UnityEngine;

public class HierarchySortHelper : MonoBehaviour {

    SortedList<float, Transform> sortedList = new SortedList<float, Transform>();

    void Update() {
        sortedList.Clear();
        foreach (Transform child in transform) {
            // A child at the same y as an earlier child is skipped and keeps its place.
            if (!sortedList.ContainsKey(child.position.y))
                sortedList.Add(child.position.y, child);
        }
        // The loop goes from lowest to highest y, and each child is moved to the front in turn, so
        // the highest one ends up first.
        foreach (KeyValuePair<float, Transform> kvp in sortedList) {
            kvp.Value.SetAsFirstSibling();
        }
    }
}
