using UnityEngine;
using System;

public class Mover : Swipe
{
	[Header("Mover")]
	// Перемещаемый объект. По умолчанию - сам объект.
	public GameObject movingObject;
	// Целевой объект для перемещения, основной объект будет перемещаться к
	// этому объекту.
	public GameObject target;
	// Флаг, указывающий, будет ли перемещение происходить только вперед,
	// без регресса.
	public bool onlyForward = true;
	// Звук перемещения, будет играть, пока движется объект.
	public AudioClip movingSound;
	// В случае, если в течение заданного времени объект неподвижен, 
	// считается что он не движется.
	public float delayToStop = 0.3f;
	Vector3 direction;
	Vector2 accuracy;
	Vector2 movingObjectStartPosition;
	Vector2 prevPosition;
	float timeToStop;
	bool isMoving;

	public override void onPlay()
	{
		if (null == movingObject)
		{
			movingObject = gameObject;
		}
		
		if (isFastForward)
		{
			movingObject.transform.position = target.transform.position;
			Complete();
		}
		else
		{
			prevPosition = movingObject.transform.position;
			isMoving = false;
			ArrowFrom = movingObject.transform.position;
			ArrowTo = target.transform.position;
		}
	}

	public override void onComplete()
    {
		if (isMoving)
		{
			StopMoving();
		}
	}

	/// <summary>
	/// Запускает перемещение объекта. Проигрывает указанный звук во время перемещения.
	/// </summary>
	public void StartMoving()
	{
		if (null != movingSound)
		{
			Sound.Instance.PlayLoop(movingSound);
		}
		isMoving = true;
	}

	/// <summary>
	/// Останавливает движение объекта, убирает звук перемещения.
	/// </summary>
	public void StopMoving()
	{
		if (null != movingSound)
		{
			Sound.Instance.StopLoop(movingSound);
		}
		isMoving = false;
		ArrowFrom = movingObject.transform.position;
		ArrowTo = target.transform.position;
	}

	public override bool SwipeStarted()
	{
		movingObjectStartPosition = movingObject.transform.position;
		direction = target.transform.position - movingObject.transform.position;
		direction.z = 0;
		direction.Normalize();
		accuracy = target.GetComponent<BoxCollider2D>().size;
		return true;
	}

	public override bool SwipeInProcess(Vector2 delta)
	{	
		if (delta.x != 0 || delta.y != 0)
		{
			Vector3 offsetVector = Vector3.Project(delta, direction);
			if (onlyForward && Vector2.Angle(offsetVector, direction) >= 90)
			{
				return true;
			}
			if (!isMoving)
			{
				StartMoving();
			}
			movingObject.transform.position += offsetVector;
			float distanceToTarget = Vector2.Distance(movingObject.transform.position, target.transform.position);
			float distanceFromStart = Vector2.Distance(movingObject.transform.position, movingObjectStartPosition);
			float startToTargetDistance = Vector2.Distance(movingObjectStartPosition, target.transform.position);
			if (distanceToTarget < accuracy.magnitude || startToTargetDistance * 1.1f < distanceToTarget + distanceFromStart)
			{
				movingObject.transform.position = target.transform.position;
				Complete();
			}
		}
        return true;
	}

	public override bool SwipeCanceled()
	{
		StopMoving();
		return base.SwipeCanceled();
	}

	public override bool SwipeCompleted()
	{
		StopMoving();
        return base.SwipeCompleted();
	}

	protected void Update() 
	{

		if (!isMoving)
		{
			return;
		}
		Vector2 currentPosition = movingObject.transform.position;
		if (currentPosition != prevPosition)
		{
			timeToStop = delayToStop;
			prevPosition = currentPosition;
		}
		else if (0 < timeToStop)
		{
			timeToStop -= Time.deltaTime;
			if (timeToStop <= 0)
			{
				StopMoving();
			}
		}

	}
}
