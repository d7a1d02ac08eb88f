/*
 * A MonoBehaviour whose Start and Update methods do nothing.
 */
using UnityEngine;

public class RandomUnused : MonoBehaviour {

    void Start()
    {

    }

    void Update()
    {
    }
}
