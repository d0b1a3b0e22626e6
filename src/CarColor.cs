/*
 * Picks a random color on Awake and applies it to the renderer's first material every frame.
 */
using UnityEngine;
public class CarColor : MonoBehaviour
{
    public Color carColor;
    private Renderer carRenderer;

    void Awake()
    {
       carRenderer = gameObject.GetComponent<Renderer>();
        carColor = new Color(Random.value, Random.value, Random.value);
    }

    void Update()
    {
        carRenderer.materials[0].color = carColor;
    }
}
