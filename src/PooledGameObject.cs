/*
 * Component for scene objects that pools recycle. A pool-owned object is deactivated on Release
 * and reactivated by the pool, which then calls Reset to run the callback and restore the values
 * captured in Start. An object with no pool is destroyed on Release instead.
 */
using UnityEngine;

public class PooledGameObject : MonoBehaviour
{
    public delegate void OnResetDelegate();

    public OnResetDelegate OnResetCallback;

    protected GameObject _cachedGameObject;
    protected Transform _cachedTransform;

    protected GameObjectSaveState _saveState = new GameObjectSaveState();
    
    protected bool _isAvailable;

    public GameObjectPool PoolObject 
    { 
        get; 
        set;
    }

    public bool IsPooled
    {
        get
        {
            return PoolObject != null;
        }
    }

    public bool IsAvailable
    {
        get
        {
            return _isAvailable;
        }
    }

    [HideInInspector]
    public bool ShouldSaveState;

    [HideInInspector]
    public bool SavePublicField = true;

    [HideInInspector]
    public bool SavePrivateField = false;
    protected bool _isSaved = false;

    /// <summary>
    /// Hides the base property with a cached lookup, so repeated access skips the engine call.
    /// </summary>
    public new GameObject gameObject
    {
        get
        {
            if(_cachedGameObject == null)
            {
                _cachedGameObject = base.gameObject;
            }

            return _cachedGameObject;
        }
    }

    public new Transform transform
    {
        get
        {
            if(_cachedTransform == null)
            {
                _cachedTransform = base.transform;
            }
            return _cachedTransform;
        }
    }

    protected virtual void Start()
    {
        // Start runs once the object is first active, so an instance parked inactive right after
        // creation records its state on its first use.
        if(ShouldSaveState && !_isSaved)
        {
            _isSaved = true;
            _saveState.AddEverything(gameObject, SavePublicField, SavePrivateField);
        }
    }

    public void Release()
    {
        if(IsPooled)
        {
            // The pool is told first, so it takes the object back before the release hook runs and
            // the object is deactivated.
            PoolObject.ReleaseObject(this);
            OnRelease();
            gameObject.SetActive(false);
        }
        else
        {
            Destroy(gameObject);
        }

        // Also set after Destroy, which Unity defers to the end of the frame.
        _isAvailable = true;
    }

    public void Reset()
    {        
        if(OnResetCallback != null)
        {
            OnResetCallback();
        }

        OnReset();
        _isAvailable = false;
    }

    protected virtual void OnRelease()
    {
    }

    protected virtual void OnReset()
    {
        _saveState.ResetData(gameObject);
    }
}
