using UnityEngine;

/// <summary>
/// Circles orbitTarget at distanceToTarget, rotating at rotationSpeed degrees per second while
/// tilted down by xAngle.
/// </summary>
public class Orbiter : MonoBehaviour {


	public Transform orbitTarget;
	public float rotationSpeed = 90.0f;

	public float xAngle = 30.0f;

	Transform transformThis;
	Quaternion targetRotation;
	

	public float distanceToTarget = 10.0f;

	//rotation around Y
	float rotY = 135;
	
	void Start () {
		targetRotation = Quaternion.identity;
		transformThis = transform;
		}
	

	/// <summary>
	/// orbitTarget must be assigned, or this throws every frame. With rotationSpeed 90, rotY grows
	/// by 90 each second.
	/// </summary>
	void Update () {
		//accumalate rotation based on time
		rotY += rotationSpeed * Time.deltaTime;
		//rotate around Y
		Quaternion yQuaternion = Quaternion.Euler(0, rotY, 0);
		//rotate around X
		targetRotation = yQuaternion * Quaternion.Euler(xAngle, 0, 0);
		
		//apply the rotation
		transformThis.rotation = targetRotation;
		//calculate the position
		transformThis.position = orbitTarget.position + transformThis.rotation * Vector3.forward* -distanceToTarget;
	}
}
