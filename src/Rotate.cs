/*
 * Spins the object by speed degrees per second about each axis.
 */
using UnityEngine;

[System.Serializable]
public class Rotate : MonoBehaviour{
	public Vector3 speed;
	
	public virtual void  Update (){
		transform.Rotate(speed * Time.deltaTime);
	}
	
	public virtual void  Main (){
	}
}
