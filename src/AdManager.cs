/*
 * Fetches a per-game ad configuration from a remote server, stores it in static fields that the
 * button scripts read, and sets up the interstitial, app-wall and notification plugins. Start
 * keeps the object across scene loads, schedules a notification and launches GetDistantConfig.
 * That coroutine fills the statics from the reply or from the Inspector defaults, may start the
 * promo picture download, and then calls InitRegie, which initialises both networks and caches the
 * first full-screen ad.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AdManager : MonoBehaviour{
	[System.NonSerialized] static public string admobId = "YOUR_ADMOB_INTERSTITIAL_ID";
	[System.NonSerialized] static public string ChartBoostId = "YOUR_CHARTBOOST_APP_ID";
	[System.NonSerialized] static public string ChartBoostKey = "YOUR_CHARTBOOST_APP_SIGNATURE";
	
	/// <summary>
	/// GameID is appended here as the query value, so a GameID of 7 makes the request end with
	/// game=7.
	/// </summary>
	private string ServerPath = "http://dorrara.example/adz/_call.php?game=";
	public int GameID; //Set this on Inspector for each game !!!
	public GameObject AutoPromoPrefab;
	[System.NonSerialized] static public string AutoPromoMarketUrl;
	[System.NonSerialized] static public string AutoPromoPicture;
	[System.NonSerialized] static public string CurrentAdNetwork;
	[System.NonSerialized] static public string ModeAgressif;
	/// <summary>
	/// Starts true and is cleared when the config request or the picture download fails; BtPromo
	/// then shows its bundled picture.
	/// </summary>
	[System.NonSerialized] static public bool hasNetwork=true;
	[System.NonSerialized] static public float Delayvar;
	public string defaultAdNetwork; //Defaut Ad network if cannot join dorrara's server
	public string defaultMarketUrl;//Defaut market URL if cannot join dorrara's server
	//FallBack 
	public Texture defaultTexture; //Boat for balls
	//
	[System.NonSerialized] static public WWW loadedtexture;
	private MeshRenderer BtMoreMeshRender;
	//Build & Main





	public virtual void Start (){//On start
		// Keeps this object, and so its running coroutines, alive when other scenes load.
		DontDestroyOnLoad(gameObject);
		StartCoroutine (GetDistantConfig ());
		PleaseReplay (); //conditional if you want
	}
	
	//END Build and Main
	//Functions
	public virtual IEnumerator  GetDistantConfig (){
		WWW www = new WWW (ServerPath+GameID);
		yield return www;
		// The reply must split on "###" into at least six parts, since indexes 1 to 5 are read;
		// index 0 is ignored.
		if(www.error == null && www.text.Split(new string[]{"###"},System.StringSplitOptions.None).Length > 5)
		{
			Debug.Log("J'air récupérer les data serveur");
			var ts= www.text;
			string[] delimiters = new string[1];
			delimiters[0]="###";
			
			string[] arr = ts.Split(delimiters,System.StringSplitOptions.None);
			AutoPromoMarketUrl=arr[1];
			AutoPromoPicture=arr[2];
			CurrentAdNetwork=arr[3];
			ModeAgressif=arr[4];
			// The invariant culture makes "2.5" read as 2.5 under any device locale; a non-numeric
			// value throws, which ends the coroutine before InitRegie runs.
			Delayvar = float.Parse(arr[5], System.Globalization.CultureInfo.InvariantCulture);
			Debug.Log("Je suis en mode agressif ?"+ModeAgressif);
			
			// This is started without waiting, so InitRegie below runs while the picture is still
			// downloading.
			StartCoroutine(loadDistantPromoPic());		
			
		} else {
			Debug.Log("Pas de réseau");
			Debug.Log("WWW Error: "+ www.error);
			hasNetwork=false;
			AutoPromoMarketUrl =defaultMarketUrl;
			CurrentAdNetwork=defaultAdNetwork;
			ModeAgressif="0";	
		}
		
		// Runs on both paths, so CurrentAdNetwork is set before the first cache request.
		InitRegie();
	}
	
	public virtual IEnumerator  loadDistantPromoPic (){
		
		loadedtexture=new WWW("http://"+AutoPromoPicture);
		Debug.Log("Loading assigné");
		yield return loadedtexture;
		if(loadedtexture.error == null){
			Debug.Log("texture Chargée");
	} else {
			Debug.Log("Erreur Chargement TEXTURE");
			hasNetwork=false;
	}
	}	
	
	public virtual void  InitRegie (){
		//Ad INIT
		Debug.Log ("Init Chartboost");
		ChartboostAndroid.init(ChartBoostId, ChartBoostKey, false);
		ChartboostAndroid.cacheMoreApps();
		
		Debug.Log ("Init Admob");
		AdMobAndroid.init (admobId);//ID ADMOB
		cacheFullScreenAd();

	}
	
	
	/// <summary>
	/// Any CurrentAdNetwork other than "ad" or "chart", including null before the config arrives,
	/// only caches the app wall.
	/// </summary>
	static public void  cacheFullScreenAd (){
		ChartboostAndroid.cacheMoreApps();
		switch (CurrentAdNetwork){
			case "ad":
				AdMobAndroid.requestInterstital(admobId);
				break;
				
			case "chart":
				ChartboostAndroid.cacheInterstitial(null);
				break;
				
			
		}
	}
	
	static public void  ShowAppWall (){
		ChartboostAndroid.showMoreApps();
	}
	
	static public void  showFullScreenAd (){
		
		Debug.Log("Affichage PUB demandée");
		
		// An unknown or null network shows nothing.
		switch (CurrentAdNetwork){
			case "ad":
				Debug.Log("Affichage ADMOB");
				AdMobAndroid.displayInterstital();
				
				break;
				
			case "chart":
				ChartboostAndroid.showInterstitial(null);
				Debug.Log("Affichage ChartBoost");
				break;
				
			default:
				
				break;
		}
	}
	
	static public void  showWebView (){
		EtceteraAndroid.showWebView("http://dorrara.example");
	}
	
	static public void  PleaseReplay (){
		EtceteraAndroid.scheduleNotification(25, "Time to park your Boat", "Time to park your Boat", "Time to park your Boat", "Time to park your Boat");
	}
	
	
	public virtual void  Update (){
	}
	
	public virtual void  Main (){
	}
}
