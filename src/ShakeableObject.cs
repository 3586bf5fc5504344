/*
 * Jitters an IShakeableObject around the position it had at Start. The owner calls
 * Update(deltaTime) each frame, and once every _frequency seconds a random offset is added on each
 * axis. An axis that would leave the box of plus or minus maxIntensity around the start is pushed
 * the other way instead. When the duration runs out, the object goes back to its start position,
 * or the shake restarts if it loops.
 */
using UnityEngine;

public class ShakeableObject {

	bool _needToUpdate;
	bool _loopInfinitely;
	
	float _updatedTime;

	float _duration;
	float _frequency;
	float _maxIntensity;
	float _minimumIntensity;

	int _nbMovementApplied;

	Vector3 _startingPos;

	IShakeableObject _objectToShake;

	public bool IsShaking{ get {return _needToUpdate;}}

	public void Update(float deltaTime)
	{
		if(_needToUpdate)
		{
			_updatedTime += deltaTime;

			if(ShouldShake())
			{
				// The n-th move happens once elapsed time reaches n times the frequency. Example:
				// 0.05 gives moves at 0, 0.05, 0.1 s, with at most one move per Update even if
				// several intervals passed.
				if((_updatedTime) >= ((_nbMovementApplied) * _frequency))
				{
					_nbMovementApplied += 1;
	            	
		            // Each axis offset has a size between minIntensity and 1 times maxIntensity
		            // and a random sign, so minIntensity acts as a fraction of the maximum.
		            Vector3 change = new Vector3(   _maxIntensity * ((Random.Range(_minimumIntensity, 1.0f))*Mathf.Sign((Random.value - 0.5f)))   //x
		            								,_maxIntensity * ((Random.Range(_minimumIntensity, 1.0f))*Mathf.Sign((Random.value - 0.5f)))   //y
		            								,_maxIntensity * ((Random.Range(_minimumIntensity, 1.0f))*Mathf.Sign((Random.value - 0.5f))));  //z

					Vector3 positionToApply = _objectToShake.IGetPosition();
		            
					positionToApply += change;

					float leftBoundX = Mathf.Clamp(positionToApply.x, _startingPos.x - _maxIntensity, _startingPos.x + _maxIntensity);
					float leftBoundY = Mathf.Clamp(positionToApply.y, _startingPos.y - _maxIntensity, _startingPos.y + _maxIntensity);
					float leftBoundZ = Mathf.Clamp(positionToApply.z, _startingPos.z - _maxIntensity, _startingPos.z + _maxIntensity);

					// Subtracting twice the change mirrors this step's offset to the opposite side
					// for an axis that left the box.
					if(positionToApply.x != leftBoundX)
					positionToApply.x -= 2 * change.x;

					if(positionToApply.y != leftBoundY)
					positionToApply.y -= 2 * change.y;

					if(positionToApply.z != leftBoundZ)
					positionToApply.z -= 2 * change.z;

					_objectToShake.ISetPosition(positionToApply);
				}
			}
			else
			{
				Stop();

				// Stop first puts the object back at its start position; looping then re-arms the
				// same settings from time zero.
				if(_loopInfinitely)
				{
					_nbMovementApplied = 0;
					_updatedTime = 0;
					_needToUpdate = true;
				}
			}
		}
	}

	public void Start(float duration, float maxIntensity, float frequency, float minIntensity, bool loopInfinitely, IShakeableObject objectToShake)
	{
		// Calls made while a shake is running are ignored, so Stop must come first to change the
		// settings.
		if(!_needToUpdate)
		{
			_nbMovementApplied = 0;
			_updatedTime = 0;
			_duration = duration;
			_maxIntensity = maxIntensity;
			_frequency = frequency;
			_minimumIntensity = minIntensity;
			_startingPos	  = objectToShake.IGetPosition();
			_objectToShake	  = objectToShake;
			_loopInfinitely   = loopInfinitely;

			// A duration of zero or less never starts the shake, and the object is not moved.
			_needToUpdate = ShouldShake();
		}
	}

	bool ShouldShake()
	{
		return (_updatedTime < _duration && _duration > 0);
	}

	public void Stop()
	{
		if(_needToUpdate)
		{
			_objectToShake.ISetPosition(_startingPos);
			_needToUpdate = false;
		}
	}
}
