// Stand-in for the UltimateOrbitCamera asset package: the camera that orbits a target, with the fields
// GameControler.cs sets and reads. LateUpdate keeps the distance in range and turns the camera.
using System;
using UnityEngine;

public class UltimateOrbitCamera : MonoBehaviour
{
	public Transform target;
	public float distance;
	public float minDistance;
	public float maxDistance;
	public float xSpeed;
	public float ySpeed;
	public float zoomSpeed;
	public bool autoRotateOn;
	public float autoRotateSpeed;
	public bool autoRotateReverse;
	public int autoRotateReverseValue = 1;
	public Vector2 MdeltaPosition;
	float yaw;
	float pitch;

	void LateUpdate()
	{
		distance = Math.Min(Math.Max(distance, minDistance), maxDistance);
		if (autoRotateOn)
		{
			yaw += autoRotateSpeed * autoRotateReverseValue * (autoRotateReverse ? -1 : 1);
		}
		yaw += MdeltaPosition.x * xSpeed;
		pitch += MdeltaPosition.y * ySpeed;
		transform.rotation = Quaternion.Euler(pitch, yaw, 0);
	}
}
