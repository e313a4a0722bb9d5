/*
 * MonoBehaviour whose Start and Update are empty, so attaching it has no effect.
 */
using UnityEngine;

public class SpriteController : MonoBehaviour
{
    private void Start()
    {
    }

    void Update()
    {
    }
}
