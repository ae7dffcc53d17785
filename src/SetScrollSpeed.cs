//=---- Scripts/SetScrollSpeed.cs-------------------------------------------=

using UnityEngine;

[System.Serializable]
public class SetScrollSpeed : MonoBehaviour{
	 public bool flipDirection;
	 public float speed;
    private float timer;

	//Below Screen
		
		public virtual void  Update (){
			
			// The timer grows by speed per second, or shrinks when flipDirection is set; for
			// example, speed 2 over 0.5 s adds 1.
			timer += (!flipDirection) ?  Time.deltaTime * speed : Time.deltaTime * -speed;
			 // The shader reads the accumulated time from its "_EnvTimer" property.
			 renderer.material.SetFloat("_EnvTimer", timer);
		}
	//End Below Screen
	
	public virtual void  Main (){
	}
}
