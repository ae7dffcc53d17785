using UnityEngine;

[System.Serializable]
public class CarCamAround : MonoBehaviour{
	public Transform target;
	private float distance = 5.0f;
	private float heightDamping = 2.0f;
	private float rotationDamping = 3.0f;
	private Vector3 lastPos = Vector3.zero;
	private Vector3 currentVelocity = Vector3.zero;
	
	private float wantedRotationAngle;
	public float rot;
	
	// Note: the target object (e.g. a car) should have a script that moves the object but does not change its localRotation.y
	// In other words, this script should determine the Y localRotation of the object it is attached to.
	
	public virtual void  LateUpdate (){
		if (!target)
		return;

		Vector3 newvelocity = (target.position - lastPos) / Time.deltaTime;
		newvelocity.y = 0;
		lastPos = target.position;

		rot += Time.deltaTime;
		// The angle depends only on elapsed time. It starts at -45° and turns 30° per second, so
		// after 2 s it is -105°.
		wantedRotationAngle = -45 - rot * 30;
	
		var currentRotationAngle = transform.eulerAngles.y;
		var currentHeight = transform.position.y;
		var wantedHeight = 1.25f;
		// The angle is set outright, so rotation follows the orbit with no lag. Only height is
		// eased.
		currentRotationAngle = wantedRotationAngle;
		currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);
		
		var currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);

		// Set the position of the camera on the x-z plane to:
		// distance meters behind the target
		
		
		Vector3 pos = target.position;
		// The camera is placed distance (5) units back along the rotated forward axis from the
		// target.
		pos-=currentRotation * Vector3.forward*distance;
		// Set the height of the camera
		pos.y = currentHeight;

		// The position is eased toward pos at a rate of 10 × deltaTime per frame.
		transform.position = Vector3.Lerp(transform.position,pos,Time.deltaTime*10);
		
		// Always look at the target
	
		Vector3 looktarget = target.position;
			// It aims at the target's ground point at y = 0, so the camera tilts down from its
			// 1.25 height.
			looktarget.y = 0;
		transform. LookAt (looktarget);
	}
	
	public virtual void  Main (){
	}
}
