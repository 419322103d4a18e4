/*
 * Moves the object's local position in a straight line toward a target over a set time. MoveTo
 * computes per-second x and y speeds and starts the animation. Update then advances the position
 * by those speeds each frame, until the elapsed time reaches the duration and the position snaps
 * to the target.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
	private float		_deltaX;
	private float		_deltaY;
	private float		_duration;
	private float		_endDuration;
	private bool		_isAnimating;
	private Vector3		_endPosition;
	
	//----------------------------------------
	// Public
	//----------------------------------------

	//
	// 特定の位置まで移動を指示する
	//
	public	void	MoveTo(Vector3 endPosition, float duration)
	{
		Vector3 position = gameObject.transform.localPosition;

		// Speeds are in units per second, and z is never changed by the animation.
		_deltaX = (endPosition.x - position.x) / duration;
		_deltaY = (endPosition.y - position.y) / duration;

		_duration = 0;
		_endDuration = duration;

		_endPosition = endPosition;
		_isAnimating = true;
	}


	//----------------------------------------
	// Callback from Unity
	//----------------------------------------
	
	void Update()
	{
		if (_isAnimating)
		{
			Vector3 position = gameObject.transform.localPosition;

			position.x += _deltaX * Time.deltaTime;
			position.y += _deltaY * Time.deltaTime;

			_duration += Time.deltaTime;
			if (_endDuration <= _duration)
			{
				position = _endPosition;
				_isAnimating = false;
			}

			gameObject.transform.localPosition = position;
		}
	}

}
