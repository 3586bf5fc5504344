/*
 * Frames an avatar's wipeout from a perspective chosen by hit direction. Init picks a random
 * perspective matching the impact direction, falling back to the first in the list, and only keeps
 * updating when that perspective has a non-zero box offset. Each frame the position springs toward
 * a goal point that backs away along z and rises while the camera is low and near. Meanwhile the
 * view springs a look-at point and aims the camera at it. Once the avatar counts as wiped out, the
 * look-at point freezes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WipeoutCamera : CameraBase
{
    [Serializable]
    public class CameraPerspective
    {
        /// <summary>
        /// Hit direction this perspective serves; several entries may share one, and Init chooses
        /// between them at random.
        /// </summary>
        public ImpactInformation.HitDirection Direction;
        /// <summary>
        /// Offset from the avatar at impact; a zero vector leaves the camera where Init placed it.
        /// </summary>
        public Vector3 CameraBoxPosition = Vector3.zero;

        public Vector3 PositionDamping = Vector3.one;
        public Vector3 RotationDamping = Vector3.one;
        public float RotationSpeed = 1.0f;
        public float ZoomInSpeed = 1.0f;
    }

    public List<CameraPerspective> CameraPerspectives = new List<CameraPerspective>();

    private AvatarController _avatar;

    private bool _needToUpdate;

    private CameraPerspective _currentCameraPerspective;

    private Transform _cachedTransform;

    private Vector3 _lastLookAtPosition = Vector3.zero;
    
    #region callbacks

    public override void Init(object data, Vector3 currentCameraPosition, Quaternion currentCameraRotation)
    {
        base.Init(data, currentCameraPosition, currentCameraRotation);

        // data must be an ImpactInformation, because the next line dereferences it.
        ImpactInformation information = data as ImpactInformation;

        _avatar = information.Avatar;

        List<CameraPerspective> results = CameraPerspectives.FindAll(x => x.Direction == information.Direction);

        if (results == null || results.Count == 0)
        {
            _currentCameraPerspective = CameraPerspectives.Count > 0 ? CameraPerspectives[0] : null;
        }
        else
        {
            // The integer Range excludes its upper bound, so every match can be picked.
            int index = UnityEngine.Random.Range(0, results.Count);
            _currentCameraPerspective = results[index];
        }

        if (_currentCameraPerspective == null)
        {
            string logMessage = "There is no perspective defined! We cannot proceed with the wipeout camera!\n";
            logMessage += "Please check the data in the CameraManager!";
            Logger.LogError(logMessage);
            return;
        }

        Vector3 currentPosition = _avatar.CachedTransform.position;
        
        _needToUpdate = false;

        if (_currentCameraPerspective.CameraBoxPosition.magnitude > 0)
        {
            _needToUpdate = true;
            // Starting goal for the spring; MoveCamera keeps shifting it afterwards.
            _wantedCameraPosition = currentPosition + _currentCameraPerspective.CameraBoxPosition;
        }

        _cachedTransform = gameObject.transform;

        // prepare the smooth values
        if(_needToUpdate)
        {
            MoveCamera(0.0f);
            RotateCamera(0.0f);
        }
    }

    /// <summary>
    /// Shake requests are ignored by this camera.
    /// </summary>
    public override void StartShaking(float duration, float intensity, float frequency, float minimumIntensity, bool loopInfinitely)
    {
    }
    
    private void Update()
    {
        if(_avatar != null && _needToUpdate)
        {
            float deltaTime = Time.deltaTime;
            
            MoveCamera(deltaTime);
            RotateCamera(deltaTime);
        }
    }
    
    private void MoveCamera(float deltaTime)
    {
        float speed = _currentCameraPerspective.ZoomInSpeed * deltaTime;
        
        float distance = _avatar.TransformToFollow.position.z - _wantedCameraPosition.z;
        
        // Example: avatar z 20 and goal z 15 give a gap of 5, so the goal drops to 10; on the next
        // call the gap is 10 and the goal stays.
        if(distance < 8.0)
        {
            _wantedCameraPosition.z -= 5;
        }
        
        if(_realCameraPosition.z < 12 && _realCameraPosition.y < 8)
        {
            // Raises the goal by one unit per call while the camera is below z 12 and y 8, so it
            // climbs until it leaves that box.
            _wantedCameraPosition.y ++;
        }
        
        Vector3 position   = _realCameraPosition;
        Vector3 wanted     = _wantedCameraPosition;
        Vector3 damping    = _currentCameraPerspective.PositionDamping;
        MathUtils.CriticallyDampedSpring(out position, damping, position, wanted, speed);
        
        _realCameraPosition = position;
    }
    
    private void RotateCamera(float deltaTime)
    {
        if(!_avatar.IsWipedOut)
        {
            Vector3 position   = _avatar.TransformToFollow.position;
            
            Transform target = _avatar.TransformToFollow;
            if (_avatar.WaterSplashTransform != null)
            {
                target = _avatar.WaterSplashTransform;
            }

            Transform wanted   = _cachedTransform;
            
            float rotationSpeed = deltaTime * _currentCameraPerspective.RotationSpeed;
            Vector3 damping    = _currentCameraPerspective.RotationDamping;
            // Springs from the look target, which is the water splash when present, toward the
            // camera's own transform position, and keeps the result as the point to aim at.
            MathUtils.CriticallyDampedSpring(out position, damping, target.position, wanted.position, rotationSpeed);
            _lastLookAtPosition = position;
        }
        // Aims from the transform's current position, so after wipeout the frozen point stays
        // centred while the camera keeps moving.
        _realCameraRotation = Quaternion.LookRotation(_lastLookAtPosition - _cachedTransform.position);
    }
    #endregion
}
