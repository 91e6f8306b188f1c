/*
 * Keeps its GameObject alive across scene loads.
 */
using UnityEngine;


    public class FOREVER : MonoBehaviour
    {
        void Start()
        {
            DontDestroyOnLoad(gameObject);
        }
    }
