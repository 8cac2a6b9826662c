/*
 * Holds an inspector-assigned canvas reference and defines no behavior.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleFileBrowser;
using Cysharp.Threading.Tasks;

public class AsyncDemo : MonoBehaviour
{

    public GameObject canvas;

}
