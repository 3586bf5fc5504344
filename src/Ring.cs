/*
 * A collectible ring that pays one unit of soft currency when the avatar touches it, then flies to
 * the HUD coin counter. The component starts disabled, so Update does no work until collection.
 * OnTriggerEnter grants the reward, advances goals and the achievement, and enables the component.
 * Update then runs a 1.5 second pickup that moves, spins and shrinks the ring, and finally
 * deactivates the object.
 */
using UnityEngine;

public class Ring : MonoBehaviour
{
    const float _TimeToPickup = 1.5f;

    private bool _isCollected;
    private float _collectedDeltaTime;
    private Transform _transform;
    private RotationComponent _rot;
    private float _eulerAnim = 0f;
    /// <summary>
    /// Shared by all rings: the coin icon's viewport position, computed once and reused. A value of
    /// zero means it has not been found yet.
    /// </summary>
    private static Vector3 _calculatedViewport = Vector3.zero;

    public bool IsCollected
    {
        get
        {
            return _isCollected;
        }
    }

    void Awake()
    {
        RingsManager.Instance.RegisterRing(this);
        enabled = false;
        _transform = transform;
        _rot = GetComponentInChildren<RotationComponent>();
    }

    void Update()
    {
        _collectedDeltaTime += Time.deltaTime;

        if (_collectedDeltaTime >= _TimeToPickup)
        {
            gameObject.SetActive(false);    // It's time to release it
        }
        else
        {

            Vector3 pickupViewportAdjusted = GetViewport();
            // ViewportToWorldPoint takes z as the distance from the camera; here it is the
            // negative of the camera manager's local z.
            pickupViewportAdjusted.z = -CameraManager.Instance.transform.localPosition.z;
            // lerpFactor rises from 0 to 1 over the pickup. Because it is used as the Lerp t
            // against the current position each frame, the ring closes in faster as time passes.
            float lerpFactor = _collectedDeltaTime / _TimeToPickup;

            _transform.position = Vector3.Lerp(_transform.position, CameraManager.Instance.MainCamera.ViewportToWorldPoint(pickupViewportAdjusted), lerpFactor);

            // Rot back QUICKLY to position
            Quaternion ringRot = Quaternion.identity;
            Vector3 ringRotEuler = Vector3.zero;
            // Spin speed falls from 1440 to 180 degrees per second across the pickup.
            float speedAnim = Mathf.Lerp(1440.0f, 180.0f, lerpFactor) * Time.deltaTime;
            _eulerAnim -= speedAnim;
            ringRotEuler.y = _eulerAnim;
            ringRot.eulerAngles = ringRotEuler;
            _transform.localRotation = ringRot;

            // Start scaling closing
            if (_collectedDeltaTime >= 0.82500005f)
            {
                // At 0.825 s the progress is (0.825 - 0.75) / 0.75 = 0.1, giving a scale of about
                // 0.925; at 1.5 s it reaches 1, giving 0.25.
                float scaleProgress = (_collectedDeltaTime - 0.75f) / 0.75f;
                _transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(0.25f, 0.25f, 0.25f), scaleProgress);
            }
        }
    }

    private void OnTriggerEnter(Collider hit)
    {
        if (!IsCollected && hit.gameObject.layer == Impact.AvatarLayer)
        {
            enabled = true;
            _isCollected = true;

            // Audio
            SellariaAudioManager.PlayEvent("AudioObjectEvent_Gameplay_Collect_Ring", null);

            // Reward
            InventoryManager.Instance.AdjustSoftCurrency(1, null, null, true, false);
            GameManager.Instance.UIManager.UpdateRingsCounter();

            // Remove rotator
            if (_rot != null)
            {
                Destroy(_rot);
                _rot = null;
            }

            SecondaryGoalManager goalMgr = SecondaryGoalManager.Instance;
            goalMgr.AdvanceGoalProgression(GoalID.CollectXRingInSameLevel1, 1f);
            goalMgr.AdvanceGoalProgression(GoalID.CollectXRingInSameLevel2, 1f);
            goalMgr.AdvanceGoalProgression(GoalID.CollectXRingInSameLevel3, 1f);

            AchievementManager.Instance.AdvanceAchievementGroup(AchievementGroupId.CoinCollecter, 1);
        }
    }

    void OnDestroy()
    {
        RingsManager.Instance.UnregisterRing(this);
    }

    private Vector3 GetViewport()
    {
        if (_calculatedViewport == Vector3.zero)
        {
            MonoBehaviour hook = HookManager.Instance.GetHook("CoinHook");
            MonoBehaviour camHook = HookManager.Instance.GetHook("HookUICam");

            if (hook != null & camHook != null)
            {
                UISprite sprite = hook.GetComponent<UISprite>();
                Camera camera = camHook.GetComponent<Camera>();

                if (sprite != null & camera != null)
                {
                    _calculatedViewport = camera.WorldToViewportPoint(sprite.transform.position);
                }
            }
        }
        // Until both hooks and their components are found, the fallback viewport point is returned
        // and the lookup is tried again on the next call.
        return _calculatedViewport == Vector3.zero ? new Vector3(0.675f, 0.93f, 0.0f) : _calculatedViewport;
    }
}
