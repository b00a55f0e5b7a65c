/*
 * The popups' show and hide tween: NGUI's TweenScale overshooting a little before it settles,
 * played forward (from to to) or, with reverseTween, backward (to to from).
 */
using UnityEngine;

public class TweenScaleWithBounce : TweenScale {
    public bool reverseTween;
    public float overshoot = 1.70158f;

    protected override void OnUpdate(float factor) {
        float t = (reverseTween ? 1f - factor : factor) - 1f;
        float bounce = 1f + (overshoot + 1f) * t * t * t + overshoot * t * t;
        scale = from * (1f - bounce) + to * bounce;
    }
}
