/*
 * Keeps its GameObject alive across scene loads from Start on, until Destroiy removes it.
 */
using UnityEngine;

public class DontDestroyObj : MonoBehaviour
{
    void Start()
    {
        UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
    }
    public void Destroiy()
    {
        Destroy(this.gameObject);
    }
}
