/*
 * Declares an empty class with no members or behaviour.
 */
using System.Linq;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.Assertions;
using NaughtyAttributes;

public class CloudPlatformsController : MonoBehaviour
{
	[SerializeField, Min(0)] private float appearTimeOffset;
	private System.Collections.Generic.List<CustomFallingPlatform> _platforms;

	private sbyte _direction;
	private int _minIndex, _maxIndex, _lastIndex;

	private void Awake()
	{
		_platforms = transform.Cast<Transform>()
			.Select(t => t.GetComponent<CustomFallingPlatform>())
			.Where(cfp => cfp)
			.ToList();
		
		// Three platforms are the minimum for two ends plus one inner platform.
		if (_platforms.Count < 3)
		{
			gameObject.SetActive(false);
		}
	}

	private void Start()
	{
		_minIndex = 1;
		// Only indices 1..Count-2 cycle, so five platforms give inner range 1..3.
		_maxIndex = _platforms.Count - 2;
		// -1 matches no index, so the first landing always registers.
		_lastIndex = -1;

		for (int i = 0; i < _platforms.Count; i++)
		{
			CustomFallingPlatform platform = _platforms[i];
			platform.Reappear = false;

			if (i >= _minIndex && i <= _maxIndex)
			{
				platform.DestroyingPlatform();
			}
			else
			{
				platform.Destroying = false;
			}
		}
	}

	private void Update()
	{
		if (KingVariables._Character.ConditionState.CurrentState == CharacterStates.CharacterConditions.Dead)
		{
			Start();
			return;
		}

		GameObject standingOn = KingVariables._corgiController.StandingOn;

		if (!standingOn)
		{
			return;
		}

		if (!standingOn.TryGetComponent(out CustomFallingPlatform platform))
		{
			Start();
			return;
		}

		int standingIndex = _platforms.IndexOf(platform);

		// Skipping a repeated index schedules each next platform once per landing.
		if (standingIndex < 0 || standingIndex == _lastIndex)
		{
			return;
		}

		_lastIndex = standingIndex;

		if (standingIndex < _minIndex)
		{
			InitToRight();
			return;
		}

		if (standingIndex > _maxIndex)
		{
			InitToLeft();
			return;
		}

		// With _direction 1, landing on index 2 schedules index 3 after appearTimeOffset seconds.
		int nextIndex = standingIndex + _direction;

		if (nextIndex >= _minIndex && nextIndex <= _maxIndex)
		{
			_platforms[nextIndex].Invoke(
				"ReappearPlatform",
				appearTimeOffset
			);
		}
	}

	private void InitToRight()
	{
		_direction = 1;

		_platforms[_minIndex].ReappearPlatform();

		for (int i = _minIndex + 1; i <= _maxIndex; i++)
		{
			_platforms[i].DestroyingPlatform();
		}
	}

	private void InitToLeft()
	{
		_direction = -1;

		_platforms[_maxIndex].ReappearPlatform();

		for (int i = _minIndex; i < _maxIndex; i++)
		{
			_platforms[i].DestroyingPlatform();
		}
	}
}
