/*
 * Returns to the "Accueil" scene when this GUITexture is pressed, setting Time.timeScale back to 1
 * first because a paused time scale carries over into the loaded scene.
 */
using UnityEngine;

[System.Serializable]
public class BackHomeBt : MonoBehaviour{
	public virtual void  Start (){

	}
	
	public virtual void  Update (){
			// On devices a touch over the texture counts in any phase; elsewhere the left mouse
			// button must be held over it.
			if(Application.platform  ==  RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			int i = 0;
			Touch[] myTouches = Input.touches;
			for(i = 0; (i < myTouches.Length); i++)
			{
				if(guiTexture.HitTest(myTouches[i].position))
				{
					var newalpha = 0.35f;
					Color tempColor = guiTexture.color;
					tempColor.a = newalpha;
					guiTexture.color = tempColor;
						Time.timeScale = 1;
					Application.LoadLevel("Accueil");

				}
	
			}
		}else{
		if (Input.GetMouseButton(0))
		{
			if(guiTexture.HitTest( Input.mousePosition ) )
			{
				Time.timeScale = 1;
				Application.LoadLevel("Accueil");
			}
		}
	}
	}
	
	public virtual void  Main (){
	}
}
