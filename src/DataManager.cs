/*
 * Component with an empty Start, so it adds no behaviour beyond being attached.
 */
using UnityEngine;

public class DataManager : MonoBehaviour
{
    void Start()
    {
        
    }
}
