/*
 * Turns scene fog on or off for this camera alone: the global setting is saved before the camera
 * renders and restored right after.
 */
using UnityEngine;

[System.Serializable]
[UnityEngine.RequireComponent(typeof(Camera))]
[UnityEngine.AddComponentMenu("Rendering/Fog Layer")]
public class FogLayer : MonoBehaviour{
	public bool fogOrNot;
	private bool revertFogState;
	
	public virtual void  OnPreRender (){
		revertFogState = RenderSettings.fog;
		RenderSettings.fog = fogOrNot;
	}
	
	public virtual void  OnPostRender (){
		RenderSettings.fog = revertFogState;
	}
	
	public virtual void  Main (){
	}
}
