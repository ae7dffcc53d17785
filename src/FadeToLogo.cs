/*
 * Fades the logo's material from transparent to opaque, plays a jingle when the fade begins, and
 * loads "Accueil" a further delay seconds after the fade completes.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FadeToLogo : MonoBehaviour{
	public float delay=3;
	public Material shaderLogo;
	public  AudioClip djingle;
	private MeshRenderer LogoRenderer;

	public virtual IEnumerator  Start (){
		LogoRenderer = gameObject.GetComponent(typeof(MeshRenderer)) as MeshRenderer;
		var alpha = 0;
		Color tempFade = LogoRenderer.material.color;
		tempFade.a=alpha;
		LogoRenderer.material.color = tempFade;
		// fadeLogo adds 0.01 alpha per call, so starting from 0 it takes about 100 calls to reach
		// 1.
		InvokeRepeating("fadeLogo",delay,0.01f);
		yield return new WaitForSeconds(delay);
		AudioSource.PlayClipAtPoint(djingle,Vector3.zero) ;
	}
	
	public virtual void  fadeLogo (){
		if(LogoRenderer.material.color.a<1){
			var alpha = LogoRenderer.material.color.a+0.01f;
			Color tempFade = LogoRenderer.material.color;
			tempFade.a=alpha;
			LogoRenderer.material.color = tempFade;
		} else {
			// Stopping the repeat here keeps loadHome from being started more than once.
			CancelInvoke("fadeLogo");
			StartCoroutine (loadHome ());
		}
	}
	
	public virtual IEnumerator  loadHome (){
		yield return new WaitForSeconds(delay);
		Debug.Log("Load Home Page");
		Application.LoadLevel("Accueil");
	}
	
	public virtual void  Main (){
	}
}
