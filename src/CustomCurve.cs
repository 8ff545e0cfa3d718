/*
 * Animates a value over time. A stored progress advances by time times Speed, either freely or
 * toward a target, and runs through Curve. The curve result is then mapped from CurveZeroValue to
 * CurveOneValue. StartTransition sets new endpoints and a starting progress, and the Update and
 * Get methods all read that same stored progress.
 */
using UnityEngine;

[System.Serializable]
public class CustomCurve
{
    public AnimationCurve Curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public float Speed = 1f;
    float storedProgress = 0f;
    public float CurveZeroValue;
    public float CurveOneValue;

    public CustomCurve(float curveZeroValue = 0, float curveOneValue = 1)
    {
        Curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        // Loop wrapping makes progress outside 0 to 1 repeat the curve, so the free-running
        // UpdateCurve cycles: a progress of 1.25 evaluates like 0.25.
        Curve.preWrapMode = WrapMode.Loop;
        Curve.postWrapMode = WrapMode.Loop;

        CurveZeroValue = curveZeroValue;
        CurveOneValue = curveOneValue;
    }

    public float UpdateCurve(float deltaTime)
    {
        storedProgress += deltaTime * Speed;
        float evaluatedValue = Curve.Evaluate(storedProgress);
        // The lerp is unclamped, so curve keys above 1 or below 0 overshoot the endpoints. With
        // endpoints 2 and 10 and a curve value of 0.5, this returns 6.
        return Mathf.LerpUnclamped(CurveZeroValue, CurveOneValue, evaluatedValue);
    }
    public float UpdateCurve(float deltaTime, float targetProgress)
    {
        // Progress steps toward targetProgress by at most deltaTime times Speed and stops there,
        // unlike the free-running overload.
        storedProgress = Mathf.MoveTowards(storedProgress, targetProgress, deltaTime * Speed);
        float evaluatedValue = Curve.Evaluate(storedProgress);
        return Mathf.LerpUnclamped(CurveZeroValue, CurveOneValue, evaluatedValue);
    }
    public float GetCurveValue()
    {
        float evaluatedValue = Curve.Evaluate(storedProgress);
        return Mathf.LerpUnclamped(CurveZeroValue, CurveOneValue, evaluatedValue);
    }
    public float GetCurveValue(float inProgress)
    {
        // Evaluates the given progress without reading or changing storedProgress.
        inProgress = Curve.Evaluate(inProgress);
        return Mathf.LerpUnclamped(CurveZeroValue, CurveOneValue, inProgress);
    }
    public void StartTransition(float curveZeroValue, float curveOneValue)
    {
        CurveZeroValue = curveZeroValue;
        CurveOneValue = curveOneValue;
        storedProgress = 0f;
    }
    public void StartTransition(float curveZeroValue, float curveOneValue, float startProgress)
    {
        CurveZeroValue = curveZeroValue;
        CurveOneValue = curveOneValue;
        storedProgress = startProgress;
    }

    public void Reset()
    {
        storedProgress = 0f;
    }

    public void SetProgress(float progress)
    {
        storedProgress = progress;
    }
    public float GetProgress()
    {
        return storedProgress;
    }
}
