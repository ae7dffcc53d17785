/*
 * A 3D promo button that opens the store link from AdManager when its collider is tapped or
 * clicked. Start picks the camera and copies the link and the picture once, so values AdManager
 * receives later are not picked up. Update raycasts from input, and OpenPromo opens the link,
 * shrinks the button and starts rescale, which restores the size and unlocks further presses.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BtPromo : MonoBehaviour{
	private bool hasClicked;
	//BUTTON CODE
	public string urlmarket;
	//
	public MeshRenderer mRend;
	public Camera TheCam;

	public virtual void  Start (){
		//png
		if(GameObject.Find("UICamera") != null)
		{
			// A "UICamera" object, when present, is used for raycasts instead of the main camera.
			TheCam = GameObject.Find("UICamera").camera;
		} else {
			TheCam = Camera.main;
		}
		
		urlmarket = AdManager.AutoPromoMarketUrl;
			
		
		
		// The downloaded texture is used only if it has finished and no failure was flagged;
		// otherwise the bundled "DefaultPromoPic" resource is used.
		if(AdManager.hasNetwork && AdManager.loadedtexture != null && AdManager.loadedtexture.isDone)
		{
			mRend.material.mainTexture=AdManager.loadedtexture.texture;
			Debug.Log ("Network Loading External promo pic");
		} else {
			mRend.material.mainTexture=(Texture)Resources.Load("DefaultPromoPic");
			Debug.Log ("No Network assignin default promo pic");
		}
	}
	
	public virtual void  Update (){
		//BT Code
		if(Application.platform  ==  RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer){
			if (Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Began)){
				RaycastHit hit = new RaycastHit();
				Vector3 touchPosition = new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0);
				var ray = TheCam.ScreenPointToRay(touchPosition);
				// Matching is by object name, so the collider must sit on an object with the same
				// name as this one.
				if(Physics.Raycast(ray, out hit, Mathf.Infinity) && hit.collider.gameObject.name==this.name){
					OpenPromo();
				}

			}
	}else{
		if (Input.GetMouseButtonUp(0)){
			Debug.Log("Click");
			RaycastHit hit = new RaycastHit();
			var ray = TheCam.ScreenPointToRay(Input.mousePosition);
			if(Physics.Raycast(ray, out hit,400) && hit.collider.gameObject.name==this.name){
				OpenPromo();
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
	
	/// <summary>
	/// hasClicked blocks repeat presses until rescale runs: a scale of 1 on x and z becomes 0.92,
	/// then returns to 1 half a second later.
	/// </summary>
	public virtual void  OpenPromo (){
		if (!hasClicked) {

				Application.OpenURL(urlmarket);
				var newx = transform.localScale.x - 0.08f;
		Vector3 tempcale = transform.localScale;
		tempcale.x = newx;
		transform.localScale = tempcale;
	var newz = transform.localScale.z - 0.08f;
		Vector3 tempdz = transform.localScale;
		tempdz.z = newz;
		transform.localScale = tempdz;
		StartCoroutine(rescale());
				hasClicked = true;
		}
	}
	
	public virtual void  Main (){
	}
}
