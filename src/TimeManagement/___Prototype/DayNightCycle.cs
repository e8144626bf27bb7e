/*
 * Turns a sun light to a pitch read from a curve of normalized day time, keeping the yaw it had at
 * Awake. It also sets the light's shadows to soft or none from a stored mode.
 */
using UnityEngine;

public class DayNightCycle : MonoBehaviour
{
    [SerializeField, Range(0f, 1f)]
    private float _testDayTime = 0;

    [SerializeField]
    private Light _sun;

    [SerializeField]
    private AnimationCurve _sunRotationCurve;

    private float _savedSunY = 0;
    private float _currentSunCurveValue = 0;

    LightShadows _shadowsMode;

    void Awake()
    {
        _savedSunY = _sun.transform.rotation.eulerAngles.y;
    }

    void Update()
    {
    }

    private void UpdateLights(float dayTimeNormalized)
    {
        _currentSunCurveValue = _sunRotationCurve.Evaluate(dayTimeNormalized) * 360;

        // After midday, the pitch is mirrored about 90 degrees so it stays at or above 90. For
        // example, a curve value of 60 at time 0.75 becomes 90 + |90 − 60| = 120.
        float unexpectedADOT = dayTimeNormalized > 0.5f ? 90 + Mathf.Abs(90 - _currentSunCurveValue) : _currentSunCurveValue;

        _sun.transform.rotation = Quaternion.Euler(unexpectedADOT, _savedSunY, 0);
        CheckShadows();
    }

    private void OnTestDayTimeChanged()
    {
        UpdateLights(_testDayTime);
    }

    private void CheckShadows()
    {
        // Any mode other than None, Hard included, turns on soft shadows.
        _sun.shadows = _shadowsMode != LightShadows.None ? LightShadows.Soft : LightShadows.None;
    }

    public void ApplyShadows(LightShadows shadowsMode)
    {
        _shadowsMode = shadowsMode;
        CheckShadows();
    }
}
