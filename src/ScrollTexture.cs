/*
 * Scrolls the renderer's main texture offset by scrollFactor units per second.
 */
using UnityEngine;

public class ScrollTexture : MonoBehaviour
{
    public Vector2 scrollFactor;
    public Renderer _renderer;

    void Update()
    {
        _renderer.material.mainTextureOffset += scrollFactor * Time.deltaTime;
    }

}
