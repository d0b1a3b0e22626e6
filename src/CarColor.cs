using UnityEngine;
/// <summary>
/// Picks a random RGB colour once per car and applies it to the first material every frame.
/// </summary>
public class CarColor : MonoBehaviour
{
    public Color carColor;
    private Renderer carRenderer;

    void Awake()
    {
       carRenderer = gameObject.GetComponent<Renderer>();
        float randomR = Random.value;
        float randomG = Random.value;
        float randomB = Random.value;
        carColor = new Color(randomR, randomG, randomB);
    }

    void Update()
    {
        carRenderer.transform.renderer.materials[0].color = carColor;
    }
}
