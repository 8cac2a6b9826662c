/*
 * Tracks which objects tagged Block_Coll are currently touching this object, in a list of distinct
 * entries, and looks up the parent's Drag at Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollisionCtrl : MonoBehaviour
{
    List<GameObject> collisions = new List<GameObject>();
    Drag drag_script;

    void Start()
    {
        drag_script = transform.parent.GetComponent<Drag>();
    }

    void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.tag == "Block_Coll")
        {
            // Skipping duplicates keeps one entry per object, so the single Remove on exit clears
            // it.
            if (!collisions.Contains(collision.gameObject))
            {
                collisions.Add(collision.gameObject);
            }
        }
    }

    void OnCollisionExit(Collision collision)
    {
        if(collision.gameObject.tag=="Block_Coll")
        {
            collisions.Remove(collision.gameObject);
        }
    }
}
