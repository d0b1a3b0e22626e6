/*
 * Cycles the camera's far clip plane through preset distances on each click and shows the current
 * value in a label.
 */
using UnityEngine;

public class SwitchCameraDepth : MonoBehaviour 
{
    public Camera camera;
    public UILabel label;
    public float[] distance;

    int index = 0;

    void Start()
    {
        camera.farClipPlane = distance[index];
        label.text = distance[index].ToString();
    }

    void OnClick()
    {
        index++;

        if (index >= distance.Length)
            index = 0;

        camera.farClipPlane = distance[index];
        label.text = distance[index].ToString();
    }
}
