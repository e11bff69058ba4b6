/*
 * Base for one-per-game components: the first Awake stores itself in Instance and runs OnAwake,
 * and any later copy destroys its GameObject.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour
    where T : MonoBehaviour
{
    public static T Instance { get; private set; }
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this as T;
            OnAwake();
        }
        else
        {
            if (Instance != this)
            {
                Destroy(gameObject);
                return;
            }
        }
    }
    public virtual void OnAwake() { }
}
