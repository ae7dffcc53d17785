/*
 * Loads the scene named by scenename once delay whole seconds have passed after start.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DelayedLoad : MonoBehaviour{
	public int delay;
	public string scenename;
	
	public virtual IEnumerator Start (){
		yield return new WaitForSeconds (delay);
		Application.LoadLevel(scenename);
	}
	
	public virtual void Main (){
	}
}
