/*
 * Keeps the first instance alive across scene loads and destroys every later one, tracked by a
 * static flag.
 */
using UnityEngine;

public class SimpleDontDestroy : MonoBehaviour
{
    static bool inited;

    private void Start()
    {
        if (!inited)
        {
            inited = true;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            GameObject.Destroy(gameObject);
        }
    }
}
