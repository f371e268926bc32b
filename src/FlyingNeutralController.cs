/*
 * Flies the Bird object in a horizontal circle around this object's position, placing it again
 * every physics step. The radius sweeps back and forth between the radii of the RangeMin and
 * RangeMax sphere colliders found among the children, while the angle moves by RotationSpeed
 * degrees per step. Start must run first, since it reads those children and picks a random
 * starting angle and radius.
 */
using UnityEngine;

public class FlyingNeutralController : MonoBehaviour
{
	public enum Direction
	{
		CounterClockwise, Clockwise
	}

	public static FlyingNeutralController instance;
	public Direction FlyingDirection;
	public float FlySpeed = 0.01f;

	public float RotationSpeed = 1f;

	public GameObject Bird;

	Vector3 TargetPoint;

	SphereCollider RangeMin;

	SphereCollider RangeMax;

	BoxCollider HeightLimits;

	float CurrentAngle;
	float CurrentDistanceFromCenter;
	Vector3 CurrentPosition;
	Vector2 CurrentPositionXY;
	Vector3 LastPosition;

	bool isLeft = true;

	private void Init()
	{
		// Singleton
		if (instance == null)
		{
			instance = this;
		}

		TargetPoint = transform.Find("TargetPoint").transform.position;
		RangeMin = transform.Find("RangeMin").GetComponent<SphereCollider>();
		RangeMax = transform.Find("RangeMax").GetComponent<SphereCollider>();
		HeightLimits = transform.Find("HeightLimits").GetComponent<BoxCollider>();

		float RangeDistance = RangeMax.radius - RangeMin.radius;

		// Integer overload: the start angle is a whole number from 0 to 358.
		CurrentAngle = Random.Range(0, 359);
		CurrentDistanceFromCenter = RangeMin.radius + Random.Range(0f, RangeDistance);

		MoveAndRotateBird(CurrentAngle, CurrentDistanceFromCenter);

		LastPosition = CurrentPosition;
	}

	Vector2 GetPointByAngleAndDistance(float angle, float dist)
	{
		return new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)) * dist;
	}


	void Start()
	{
		Init();
	}

	void FixedUpdate()
	{
		Flying();
	}

	void Flying()
	{
		// isLeft true shrinks the radius toward RangeMin, false grows it toward RangeMax; reaching
		// a bound flips it, so with radii 5 and 10 and FlySpeed 0.01 each leg takes 500 steps.
		// Moving value
		if (isLeft == false)
		{
			if (CurrentDistanceFromCenter < RangeMax.radius)
			{
				CurrentDistanceFromCenter += FlySpeed;
			}
			else
			{
				isLeft = true;
			}
		}
		else if (isLeft)
		{
			if (CurrentDistanceFromCenter > RangeMin.radius)
			{
				CurrentDistanceFromCenter -= FlySpeed;
			}
			else
			{
				isLeft = false;
			}
		}

		// Rotation value
		switch (FlyingDirection)
		{
			case Direction.Clockwise:
				CurrentAngle -= RotationSpeed;
				break;
			case Direction.CounterClockwise:
				CurrentAngle += RotationSpeed;
				break;
			default:
				break;
		}

		if (CurrentAngle < 0)
		{
			CurrentAngle += 360;
		}
		else if (CurrentAngle >= 360)
		{
			CurrentAngle -= 360;
		}

		MoveAndRotateBird(CurrentAngle, CurrentDistanceFromCenter);
	}

	void MoveAndRotateBird(float CurrentAngle, float CurrentDistanceFromCenter)
	{
		LastPosition = CurrentPosition;
		CurrentPositionXY = GetPointByAngleAndDistance(CurrentAngle, CurrentDistanceFromCenter);
		// Angle 0 lies on local +X and 90 on +Z; the bird stays at this object's height.
		CurrentPosition = new Vector3(CurrentPositionXY.x, 0, CurrentPositionXY.y);
		// Facing is set before moving, so the bird looks from its old spot to its new one, along
		// its flight path.
		Bird.transform.LookAt(transform.position + CurrentPosition);
		Bird.transform.position = transform.position + CurrentPosition;
	}
}
