/*
 * When a trigger is entered, notifies any GridCell on the other object, passing this GameObject.
 */
using UnityEngine;

public class OverlapObject : MonoBehaviour
{

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.TryGetComponent(out GridCell gridCell))
        {
            gridCell.OnOverlap(gameObject);
        }
    }
}
