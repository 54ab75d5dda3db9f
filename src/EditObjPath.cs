/*
 * Draws the path in the editor through this object's child transforms. Each time gizmos draw, it
 * rebuilds path_objs from the active children in hierarchy order, skipping the object itself. It
 * then joins each node to the one before it with a line and puts a small wire sphere on every node
 * after the first.
 */
using UnityEngine;
using System.Collections.Generic;

public class EditObjPath : MonoBehaviour {
    Transform[] theArray;
    public List<Transform> path_objs = new List<Transform>();
    public Color rayColor = Color.green;

    void OnDrawGizmos()
    {
        Gizmos.color = this.rayColor;
        this.theArray = GetComponentsInChildren<Transform>();
        // Clearing before refilling keeps nodes from piling up across repaints, so the list that
        // other scripts read always matches the current children.
        path_objs.Clear();
        foreach (Transform path_obj in theArray)
        {
            if (path_obj != this.transform)
                path_objs.Add(path_obj);
        }

        for (int i = 0; i < path_objs.Count; i++)
        {
            Vector3 position = path_objs[i].position;
            if (i > 0)
            {
                Vector3 previous = path_objs[i - 1].position;
                Gizmos.DrawLine(previous, position);
                Gizmos.DrawWireSphere(position, 0.1f);
            }
        }
    }
}
