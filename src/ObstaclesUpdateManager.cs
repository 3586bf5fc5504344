/*
 * Runs per-frame work for registered obstacles and a set of particle systems only when their
 * padded bounds fall inside the camera's view frustum. Obstacles add and remove themselves through
 * the singleton. A level hands over its particle systems once through SetParticleSystemList, which
 * pauses them all. Each frame the frustum planes are rebuilt from CameraManager's camera: in
 * LateUpdate for the wipeout camera and in Update for every other camera type. Update then culls
 * obstacles and plays or pauses particles against those shared planes, and nothing runs, particles
 * included, while no obstacle is registered.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObstaclesUpdateManager : MonoBehaviour
{
    /// <summary>
    /// Parallel arrays with one entry per particle system, so index i in all three refers to the
    /// same system.
    /// </summary>
    private ParticleSystem[] _particleList;
    private Renderer[] _particleListRenderer;
    /// <summary>
    /// Padded bounds used for the visibility test; they are refreshed only while the system is
    /// visible.
    /// </summary>
    private Bounds[] _particleBounds;
    //- Frustum Planes.
    private Plane[] planes;

    private List<ObstacleBase> _obstacleList = new List<ObstacleBase>();
    private Vector3 _extendsUpdater = Vector3.zero;
    /// <summary>
    /// Padding added to each particle bound's half-size, so extents of (2,3,2) become (7,28,7) and
    /// the test box grows 10 units on x and z and 50 units on y.
    /// </summary>
    private Vector3 extraExtends = new Vector3(5.0f, 25.0f, 5.0f);

    private static ObstaclesUpdateManager _instance = null;
    public static ObstaclesUpdateManager Instance
    {
        get
        {
            return _instance;
        }
    }

    private void Awake()
    {
        _instance = this;
        // The manager survives scene loads, so the obstacle list keeps every entry that its
        // obstacle has not unregistered.
        GameObject.DontDestroyOnLoad(this);
    }

    public void RegisterObstacle(ObstacleBase obstacleBase)
    {
        _obstacleList.Add(obstacleBase);
    }

    public void UnregisterObstacle(ObstacleBase obstacleBase)
    {
        _obstacleList.Remove(obstacleBase);
    }

    public void SetParticleSystemList(ParticleSystem[] particleList)
    {
        if (particleList != null)
        {
            int particleListCount = particleList.Length;
            // On devices reporting fewer than two cores, the particle objects are switched off and
            // not stored, and the particle arrays keep whatever they held before.
            if (SystemInfo.processorCount < 2)
            {
                for (int currentParticle = 0; currentParticle < particleListCount; ++currentParticle)
                {
                    particleList[currentParticle].gameObject.SetActive(false);
                }
            }
            else
            {
                _particleList = particleList;
                _particleListRenderer = new Renderer[particleListCount];
                _particleBounds = new Bounds[particleListCount];
                for (int currentParticle = 0; currentParticle < particleListCount; ++currentParticle)
                {
                    ParticleSystem particle = particleList[currentParticle];
                    // Every system starts paused, and UpdateParticles plays it once its bounds
                    // enter the frustum.
                    particle.Pause();

                    _particleListRenderer[currentParticle] = particle.renderer;

                    // The initial box comes from the renderer and is then widened by extraExtends.
                    _particleBounds[currentParticle] = _particleListRenderer[currentParticle].bounds;
                    _particleBounds[currentParticle].extents += extraExtends;
                }
            }
        }
        else
        {
            // A null list clears all three arrays, which stops the particle pass in Update.
            _particleList = null;
            _particleListRenderer = null;
            _particleBounds = null;
        }
    }

    private void LateUpdate()
    {
        if (_obstacleList.Count > 0)
        {
            if (CameraManager.Instance != null)
            {
                // For the wipeout camera the planes are taken at the end of the frame, so the next
                // Update culls against them; other camera types refresh the planes in Update just
                // before culling.
                if (CameraManager.Instance.CurrentCameraType == CameraManager.CameraType.WipeoutCamera)
                {
                    planes = GeometryUtility.CalculateFrustumPlanes(CameraManager.Instance.camera);
                }
            }
        }
    }

    private void Update()
    {
        if (_obstacleList.Count > 0)
        {
            if (CameraManager.Instance != null)
            {
                if (CameraManager.Instance.CurrentCameraType != CameraManager.CameraType.WipeoutCamera)
                {
                    planes = GeometryUtility.CalculateFrustumPlanes(CameraManager.Instance.camera);
                }
            }

            // Obstacles are processed before particles, and both passes use the same planes.
            UpdateObstacles();
            if (_particleList != null)
            {
                UpdateParticles();
            }
        }
    }

    private void UpdateObstacles()
    {
        int obstacleCount = _obstacleList.Count;
        for (int currentObstacle = 0; currentObstacle < obstacleCount; ++currentObstacle)
        {
            ObstacleBase obstacle = _obstacleList[currentObstacle];
            // Inactive obstacles and obstacles without a cached renderer never get DoUpdate.
            if (obstacle.gameObject.activeSelf)
            {
                if (obstacle.CachedRenderer != null)
                {
                    Bounds bounds = obstacle.CachedRenderer.bounds;
                    Vector3 extents = bounds.extents;
                    float multiplier = 5.0f;
                    // Each half-extent is widened by 5 units, so a renderer with extents (1,2,1)
                    // is tested as (6,7,6), and obstacles just outside the view still update.
                    _extendsUpdater.Set(extents.x + multiplier, extents.y + multiplier, extents.z + multiplier);
                    bounds.extents = _extendsUpdater;
                    if (GeometryUtility.TestPlanesAABB(planes, bounds))
                    {
                        obstacle.DoUpdate();
                    }
                }
            }
        }
    }

    private void UpdateParticles()
    {
        int particleListCount = _particleList.Length;
        for (int currentParticle = 0; currentParticle < particleListCount; ++currentParticle)
        {
            if (_particleList[currentParticle].gameObject.activeSelf)
            {
                // The test uses the stored box, because the live bounds are read again below only
                // while the system is visible.
                if (GeometryUtility.TestPlanesAABB(planes, _particleBounds[currentParticle]))
                {
                    if (_particleList[currentParticle].isPaused)
                    {
                        _particleList[currentParticle].Play();
                    }

                    // While visible the box follows the renderer, so a moving effect keeps an
                    // accurate box; once paused, the last box is kept until it comes back into
                    // view.
                    _particleBounds[currentParticle] = _particleListRenderer[currentParticle].bounds;
                    _particleBounds[currentParticle].extents += extraExtends;
                }
                else
                {
                    if (!_particleList[currentParticle].isPaused)
                    {
                        _particleList[currentParticle].Pause();
                    }
                }
            }
        }
    }
}
