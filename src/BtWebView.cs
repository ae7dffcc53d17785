/*
 * A 3D button that opens AdManager's fixed web page in a web view when its collider is tapped or
 * clicked, with rays cast from the main camera. ShowWebView shrinks the button, opens the page and
 * starts rescale, which waits 0.5 s, adds back the 0.08 taken from x and z, and re-enables
 * presses.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BtWebView : MonoBehaviour{
	private bool hasClicked;
	//BUTTON CODE


	public virtual void  Start (){
//png

	}
	
	public virtual void  Update (){
//BT Code
		if(Application.platform  ==  RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer){
			if (Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Began)){
				RaycastHit hit = new RaycastHit();
				Vector3 touchPosition = new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0);
				var ray = Camera.main.ScreenPointToRay(touchPosition);
				// Touch input reacts to the first touch's Began phase, while mouse input reacts on
				// button release.
				if(Physics.Raycast(ray, out hit, Mathf.Infinity) && hit.collider.gameObject.name==this.name){
					ShowWebView();
				}

			}
	}else{
		if (Input.GetMouseButtonUp(0)){
			RaycastHit hit = new RaycastHit();
			var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if(Physics.Raycast(ray, out hit,400) && hit.collider.gameObject.name==this.name){
				ShowWebView();
			}
		}
	}
//ENDBT Code
	}
	
	public virtual IEnumerator  rescale (){
		yield return new WaitForSeconds(0.5f);
		var newx = transform.localScale.x + 0.08f;
		Vector3 tempcale = transform.localScale;
		tempcale.x = newx;
		transform.localScale = tempcale;
		var newz = transform.localScale.z + 0.08f;
		Vector3 tempdz = transform.localScale;
		tempdz.z = newz;
		transform.localScale = tempdz;
		hasClicked = false;
	}
	
	public virtual void  ShowWebView (){
		// hasClicked stops a second press within the half second from opening another web view.
		if (!hasClicked) {
			Debug.Log("BOUTON Show Ads");
			var newx = transform.localScale.x - 0.08f;
		Vector3 tempcale = transform.localScale;
		tempcale.x = newx;
		transform.localScale = tempcale;
	var newz = transform.localScale.z - 0.08f;
		Vector3 tempdz = transform.localScale;
		tempdz.z = newz;
		transform.localScale = tempdz;
			AdManager.showWebView();
			StartCoroutine(rescale());
			hasClicked = true;
		}
	}
	
	public virtual void  Main (){
	}
}
