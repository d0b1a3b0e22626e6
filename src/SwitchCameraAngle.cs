/*
 * Cycles a SmoothFollow camera through preset distance, height and offset values, one step per
 * click.
 */
using UnityEngine;

public class SwitchCameraAngle : MonoBehaviour 
{
    public SmoothFollow smoothFollow;
    public float[] distance;
    public float[] height;
    public float[] offset;

    int index = 0;

    void Start()
    {
        smoothFollow.distance = distance[index];
        smoothFollow.height = height[index];
        smoothFollow.offset = offset[index];

    }

    void OnClick()
    {
        index++;

        // Wraps on the length of distance, so height and offset need at least as many entries.
        if (index >= distance.Length)
            index = 0;

        smoothFollow.distance = distance[index];
        smoothFollow.height = height[index];
        smoothFollow.offset = offset[index];
    }
}
