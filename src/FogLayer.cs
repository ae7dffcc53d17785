using UnityEngine;

[System.Serializable]
[UnityEngine.RequireComponent(typeof(Camera))]
[UnityEngine.AddComponentMenu("Rendering/Fog Layer")]
public class FogLayer : MonoBehaviour{
	public bool fogOrNot;
	
	public virtual void  OnPreRender (){
		RenderSettings.fog = fogOrNot;
	}
	
	public virtual void  OnPostRender (){
		RenderSettings.fog = fogOrNot;
	}
	
	public virtual void  Main (){
	}
}
