/*
 * Slides a set of target objects in and out together and optionally fades a set of widgets,
 * toggling between shown and hidden on each click or StartTween call. Awake adds a disabled
 * TweenPosition to each target, running from initialPosition to where the target was placed, plus
 * a TweenAlpha from 0 to 1 on each fade widget, and disables their colliders. StartTween plays
 * every tween forward when hidden and backward when shown, then flips hidden.
 */
using UnityEngine;

public class TweenGroup : MonoBehaviour
{
    //Name = tweenGroup_MainLeftPanel
    //Transform로 location 잘 맞추면 initialPosition체크 할 필요 없다.
    //Transform 대신 벡터로 따로 위치 정해줄려면 정하고 useTransformAsInitialPosition 체크 풀어서 Evently. 해야 한다.
    public bool hidden = true;
    public bool tweenPosition = true;
    /// <summary>
    /// When set, Awake overwrites initialPosition with this object's own local position, so targets
    /// slide out from here; clear it to use the typed vector instead.
    /// </summary>
    public bool useTransformAsInitialPosition = true;
    public Vector3 initialPosition;
    public float tweenPositionDurationIn = 0.3f;
    public float tweenPositionDurationOut = 0.3f;
    public GameObject[] targets;
    public float tweenPositionDelayIn = 0;
    public float tweenPositionDelayOut = 0;
    TweenPosition[] tweenPositions;

    public bool fadeAlpha = true;
    public UIWidget[] fadeTargets;
    public float fadeDurationIn = 0.15f;
    public float fadeDurationOut = 0.15f;
    public float fadeDelayIn = 0;
    public float fadeDelayOut = 0.15f;
    TweenAlpha[] tweenAlphas;

    void Awake()
    {
        // TweenPosition
        if (useTransformAsInitialPosition)
        {
            initialPosition = transform.localPosition;
        }

        tweenPositions = new TweenPosition[targets.Length];
        for (int i = 0; i < targets.Length; i++)
        {
            if (targets[i] != null)
            {
                tweenPositions[i] = targets[i].AddComponent<TweenPosition>();
                tweenPositions[i].from = initialPosition;
                // Each target's placed position is the shown end of its tween.
                tweenPositions[i].to = targets[i].transform.localPosition;
                tweenPositions[i].enabled = false;

                // disable all colliders in the targets.
                if (targets[i].collider)
                {
                    targets[i].collider.enabled = false;
                }

            }
        }
        
        // TweenAlpha
        if (fadeAlpha)
        {
            tweenAlphas = new TweenAlpha[fadeTargets.Length];
            for (int i = 0; i < fadeTargets.Length; i++)
            {
                if (fadeTargets[i] != null)
                {
                    // Fade widgets start fully transparent whatever their authored alpha.
                    fadeTargets[i].alpha = 0;
                    tweenAlphas[i] = fadeTargets[i].gameObject.AddComponent<TweenAlpha>();
                    tweenAlphas[i].from = 0;
                    tweenAlphas[i].to = 1;
                    tweenAlphas[i].enabled = false;

                    // disable all colliders in the fadeTargets.
                    if (fadeTargets[i].collider)
                    {
                        fadeTargets[i].collider.enabled = false;
                    }
                }
            }
        }

        // Initial State
        if (!hidden)
        {
            // Setting hidden first makes StartTween play forward, so a group marked visible
            // animates in on load and ends with hidden false.
            hidden = true;
            StartTween();
        }
    }
	
	void OnClick()
    {
        StartTween();
    }

    public void StartTween()
    {
        // tween position tween
        for (int i = 0; i < targets.Length; i++)
        {
            if (tweenPositions[i] == null)
                continue;

            // hidden still holds the state before this call: the In values apply when showing, the
            // Out values when hiding.
            tweenPositions[i].duration = hidden ? tweenPositionDurationIn : tweenPositionDurationOut;
            tweenPositions[i].delay = hidden ? tweenPositionDelayIn : tweenPositionDelayOut;

            if (targets[i].collider)
            {
                // Colliders are enabled only while shown, so hidden panels take no clicks.
                targets[i].collider.enabled = hidden;
            }

            // Plays forward toward the placed position when showing and in reverse when hiding.
            tweenPositions[i].Play(hidden);

        }

        // tween alpha tween
        if (fadeAlpha)
        {
            for (int j = 0; j < tweenAlphas.Length; j++)
            {
                if (tweenAlphas[j] == null)
                    continue;

                tweenAlphas[j].duration = hidden ? fadeDurationIn : fadeDurationOut;
                tweenAlphas[j].delay = hidden ? fadeDelayIn : fadeDelayOut;

                if (tweenAlphas[j].collider)
                {
                    tweenAlphas[j].collider.enabled = hidden;
                }

                tweenAlphas[j].Play(hidden);
            }
        }

        // Flipped only after both loops have read the old value.
        hidden = !hidden;
    }

}
