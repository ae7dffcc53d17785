/*
 * Runs the src scripts on the stub engine under xUnit: each test builds objects by hand, steps
 * Engine.Frame or Engine.Click, then checks object state and the lines captured from standard
 * output. GameObject.all, Engine's lists, Time, Input and AdManager's members are static, so the
 * constructor resets them before every test and the assembly attribute turns off parallel runs.
 * Requests from WWW go through HttpClient.DefaultProxy: a closed loopback port, so they fail, or
 * in the network tests a local listener acting as proxy and server.
 */
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Reads the fog that its camera renders with.
public class FogProbe : MonoBehaviour
{
	public bool fog;
	public void OnPreRender() => fog = RenderSettings.fog;
}

public class GameTests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so each test's Printed holds only its own output.
	/// </summary>
	readonly StringWriter output = new StringWriter();
	string Printed => output.ToString();

	public GameTests()
	{
		GameObject.all.Clear();
		Application.platform = RuntimePlatform.LinuxPlayer;
		// Loading Accueil then leaves a single object named Home, which the BackHome tests check
		// for.
		Application.scenes["Accueil"] = () => new GameObject("Home");
		Time.timeScale = 1;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		AdManager.hasNetwork = true;
		AdManager.loadedtexture = null;
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:1");
		Console.SetOut(output);
	}

	static void Run(float seconds)
	{
		// Rounds to a frame count: Run(2.9f) gives 145 frames, where truncating a float quotient
		// that lands just under a whole count would lose one.
		for (int i = 0; i < Math.Round(seconds / 0.02f); i++) Engine.Frame(0.02f);
	}

	static void Until(Func<bool> done)
	{
		// Up to 500 frames with 10 ms sleeps, roughly 5 s of real time for downloads, while game
		// time advances only 0.02 s a frame whatever the sleep.
		for (int i = 0; i < 500 && !done(); i++)
		{
			Engine.Frame(0.02f);
			Thread.Sleep(10);
		}
	}

	static T Add<T>(string name, float y = 0) where T : Component
	{
		var go = GameObject.Find(name) ?? new GameObject(name);
		go.transform.position = new Vector3(0, y, 0);
		return go.AddComponent<T>();
	}

	// The UI camera looks at a button at the origin: the screen's centre (400, 240) is on it.
	static Component Button(Type type)
	{
		var ui = Add<Camera>("UICamera").gameObject;
		(ui.tag, ui.transform.position) = ("MainCamera", new Vector3(0, 0, -10));
		Add<Collider>("Button");
		return GameObject.Find("Button").AddComponent(type);
	}

	static float Length(Vector3 v) => MathF.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);

	// Answers each request sent through the proxy: the config for _call.php, a picture for the rest.
	static List<string> ServeThroughProxy(string config)
	{
		var asked = new List<string>();
		// Port 0 lets the system pick a free port, which the proxy address then names.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		Task.Run(async () =>
		{
			while (true)
			{
				using var client = await listener.AcceptTcpClientAsync();
				var reader = new StreamReader(client.GetStream());
				// Through a proxy the request line carries the absolute URL, so the second word is
				// the whole http address that the tests compare.
				var url = reader.ReadLine().Split(' ')[1];
				while (reader.ReadLine() != "") { }
				lock (asked) asked.Add(url);
				var body = url.Contains("_call.php") ? Encoding.UTF8.GetBytes(config) : File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Resources/DefaultPromoPic.png"));
				client.GetStream().Write(Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n").Concat(body).ToArray());
			}
		});
		return asked;
	}

	[Fact]
	public void AdManagerFetchesItsConfigThenInitsTheNetworks()
	{
		// With a comma decimal separator and a dot group separator, a culture-dependent parse
		// reads 2.5 as 25, so Delayvar equal to 2.5 shows the reply is parsed independently of
		// culture.
		var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		(comma.NumberFormat.NumberDecimalSeparator, comma.NumberFormat.NumberGroupSeparator) = (",", ".");
		CultureInfo.CurrentCulture = comma;
		// Fields are split by ###; the assertion below expects the second to sixth to become
		// market URL, picture, network, mode and delay.
		var asked = ServeThroughProxy("7###market://details?id=boat###dorrara.example/promo.png###chart###1###2.5");
		Add<AdManager>("AdManager").GameID = 7;
		Until(() => Printed.Contains("texture Chargée"));
		Assert.Equal(new[] { "http://dorrara.example/adz/_call.php?game=7", "http://dorrara.example/promo.png" }, asked);
		Assert.Equal(("market://details?id=boat", "dorrara.example/promo.png", "chart", "1", 2.5f),
			(AdManager.AutoPromoMarketUrl, AdManager.AutoPromoPicture, AdManager.CurrentAdNetwork, AdManager.ModeAgressif, AdManager.Delayvar));
		Assert.Contains("ChartboostAndroid.init(YOUR_CHARTBOOST_APP_ID, YOUR_CHARTBOOST_APP_SIGNATURE, False)\nChartboostAndroid.cacheMoreApps()", Printed);
		Assert.Contains("AdMobAndroid.init(YOUR_ADMOB_INTERSTITIAL_ID)\nChartboostAndroid.cacheMoreApps()\nChartboostAndroid.cacheInterstitial(null)", Printed);

		var promo = Add<BtPromo>("BtPromo");
		promo.mRend = Add<MeshRenderer>("BtPromo");
		Run(0.02f);
		// The stub WWW names its texture after the URL, so the name shows the downloaded picture
		// reached the button.
		Assert.Equal("http://dorrara.example/promo.png", promo.mRend.material.mainTexture.name);
	}

	[Theory]
	[InlineData(null)]
	[InlineData("7###market://details?id=boat")]
	public void WithoutTheServerOrAFullReplyTheDefaultsAreUsed(string reply)
	{
		// Null leaves the proxy at the closed port so the request fails; the other reply stops
		// after two fields.
		if (reply != null) ServeThroughProxy(reply);
		var manager = Add<AdManager>("AdManager");
		(manager.defaultAdNetwork, manager.defaultMarketUrl) = ("ad", "market://default");
		Until(() => Printed.Contains("Init Admob"));
		Assert.False(AdManager.hasNetwork);
		Assert.Equal(("market://default", "ad", "0"), (AdManager.AutoPromoMarketUrl, AdManager.CurrentAdNetwork, AdManager.ModeAgressif));
		Assert.Contains("AdMobAndroid.requestInterstital(YOUR_ADMOB_INTERSTITIAL_ID)", Printed);
	}

	[Fact]
	public void AtStartAReplayNotificationIsScheduledIn25Seconds()
	{
		Add<AdManager>("AdManager");
		Run(0.02f);
		Assert.Contains("EtceteraAndroid.scheduleNotification(25, Time to park your Boat, Time to park your Boat, Time to park your Boat, Time to park your Boat)", Printed);
	}

	[Theory]
	[InlineData(typeof(BtShowAd), "AdMobAndroid.displayInterstital()")]
	[InlineData(typeof(BtShowAppWall), "ChartboostAndroid.showMoreApps()")]
	[InlineData(typeof(BtWebView), "EtceteraAndroid.showWebView(http://dorrara.example)")]
	public void AClickOnAButtonDoesItsJob(Type button, string shown)
	{
		AdManager.CurrentAdNetwork = "ad";
		Button(button);
		// The screen centre casts a ray from (0, 0, -10) along +z through the 1 by 1 box around
		// the origin.
		Engine.Click(400, 240, 0.02f);
		Assert.Contains(shown, Printed);
	}

	[Theory]
	[InlineData("chart", "ChartboostAndroid.showInterstitial(null)")]
	[InlineData("unknown", null)]
	public void TheFullScreenAdComesFromTheCurrentNetwork(string network, string shown)
	{
		AdManager.CurrentAdNetwork = network;
		AdManager.showFullScreenAd();
		// Null when no line mentions a plugin class, as for an unknown network.
		Assert.Equal(shown, Printed.Split('\n').FirstOrDefault(line => line.Contains("Android.")));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void BtPromoShowsTheDefaultPictureUntilItsOwnHasComeAndAClickOpensTheMarket(bool hasNetwork)
	{
		(AdManager.hasNetwork, AdManager.AutoPromoMarketUrl) = (hasNetwork, "market://details?id=boat");
		var promo = (BtPromo)Button(typeof(BtPromo));
		promo.mRend = Add<MeshRenderer>("Button");
		Engine.Click(400, 240, 0.02f);
		Assert.Equal("DefaultPromoPic", promo.mRend.material.mainTexture.name);
		Assert.Contains("OpenURL market://details?id=boat", Printed);
	}

	[Fact]
	public void AButtonIgnoresAMissAndASecondClickWhileItIsPressed()
	{
		var button = Button(typeof(BtShowAd));
		// Screen y 100 is (100 - 240) / 48 ≈ -2.92 units from the centre, outside the box's
		// half-height of 0.5, so the button doesn't fire.
		Engine.Click(400, 100, 0.02f);
		Assert.DoesNotContain("BOUTON", Printed);
		Engine.Click(400, 240, 0.02f);
		// Compared through ToString, which rounds to two decimals, so float error in the pressed
		// scale doesn't matter.
		Assert.Equal(new Vector3(0.92f, 1, 0.92f).ToString(), button.transform.localScale.ToString());
		Engine.Click(400, 240, 0.02f);
		Assert.Single(Printed.Split('\n'), line => line == "BOUTON Show Ads");
		// After half a second the scale is back and a new click counts again.
		Run(0.5f);
		Assert.Equal(new Vector3(1, 1, 1).ToString(), button.transform.localScale.ToString());
		Engine.Click(400, 240, 0.02f);
		Assert.Equal(2, Printed.Split('\n').Count(line => line == "BOUTON Show Ads"));
	}

	[Fact]
	public void AClickOnBackHomeLoadsAccueilAtNormalSpeed()
	{
		Add<GUITexture>("BackHome").pixelInset = new Rect(10, 406, 64, 64);
		Add<BackHomeBt>("BackHome");
		// With timeScale 0, deltaTime is 0, but every frame still calls Update.
		Time.timeScale = 0;
		// (40, 440) lies inside the inset, 10 to 74 across and 406 to 470 up.
		Engine.Click(40, 440, 0.02f);
		Assert.Equal(1, Time.timeScale);
		Assert.Contains("LoadLevel Accueil", Printed);
		Assert.Equal(new[] { "Home" }, GameObject.all.Select(g => g.name));
	}

	[Fact]
	public void OnAndroidATouchFiresAButtonAndDimsBackHome()
	{
		Application.platform = RuntimePlatform.Android;
		Button(typeof(BtShowAppWall));
		var back = Add<GUITexture>("BackHome");
		back.pixelInset = new Rect(0, 0, 64, 64);
		Add<BackHomeBt>("BackHome");
		// The centre (400, 240) is outside BackHome's 0 to 64 inset, so only the button fires.
		Engine.Click(400, 240, 0.02f);
		Assert.Contains("ChartboostAndroid.showMoreApps()", Printed);
		Assert.DoesNotContain("LoadLevel", Printed);
		Engine.Click(30, 30, 0.02f);
		Assert.Equal(0.35f, back.color.a);
		Assert.Contains("LoadLevel Accueil", Printed);
	}

	[Fact]
	public void TheLogoFadesInThenTheJinglePlaysAndHomeLoads()
	{
		var logo = Add<MeshRenderer>("Logo").material;
		Add<FadeToLogo>("Logo").djingle = new AudioClip { name = "jingle" };
		Run(2.9f);
		Assert.Equal(0, logo.color.a);
		Assert.DoesNotContain("PlayClipAtPoint", Printed);
		Run(0.6f);
		Assert.InRange(logo.color.a, 0.4f, 0.7f);
		Assert.Contains("PlayClipAtPoint jingle (0, 0, 0)", Printed);
		Run(0.6f);
		Assert.True(logo.color.a >= 1);
		Run(2.8f);
		Assert.DoesNotContain("LoadLevel", Printed);
		Run(0.4f);
		Assert.Contains("LoadLevel Accueil", Printed);
	}

	[Fact]
	public void DelayedLoadLoadsItsSceneAfterItsDelay()
	{
		Application.scenes["Parking"] = () => { };
		var load = Add<DelayedLoad>("Loading");
		(load.delay, load.scenename) = (2, "Parking");
		Run(1.9f);
		Assert.DoesNotContain("LoadLevel", Printed);
		Run(0.2f);
		Assert.Contains("LoadLevel Parking", Printed);
	}

	[Fact]
	public void TheCameraCirclesTheBoatAtFiveUnitsLookingAtItsFoot()
	{
		var boat = new GameObject("Boat").transform;
		boat.position = new Vector3(3, 0, 4);
		var cam = Add<CarCamAround>("Main Camera", 3);
		cam.target = boat;
		Run(20);
		var pos = cam.transform.position;
		// The expected spot is 5 units back from the boat along forward turned by yaw -45 - rot *
		// 30; at rot 0 that is (3, 0, 4) - (-3.54, 0, 3.54) = (6.54, 0, 0.46).
		var circle = boat.position - Quaternion.Euler(0, -45 - cam.rot * 30, 0) * Vector3.forward * 5;
		Assert.InRange(Length(new Vector3(pos.x - circle.x, 0, pos.z - circle.z)), 0, 0.3f);
		Assert.InRange(Length(new Vector3(pos.x - 3, 0, pos.z - 4)), 4.95f, 5.05f);
		Assert.Equal(1.25f, pos.y, 2);
		var look = cam.transform.rotation * Vector3.forward;
		// The camera's forward must match the unit vector towards the boat within 0.001.
		Assert.InRange(Length(look - (boat.position - pos) / Length(boat.position - pos)), 0, 0.001f);
	}

	[Fact]
	public void WithoutATargetTheCameraStaysStill()
	{
		var cam = Add<CarCamAround>("Main Camera", 3);
		Run(1);
		Assert.Equal(new Vector3(0, 3, 0), cam.transform.position);
		Assert.Equal(0, cam.rot);
	}

	[Fact]
	public void EachCameraRendersWithItsOwnFog()
	{
		foreach (var fog in new[] { false, true })
		{
			Add<Camera>("Camera " + fog);
			Add<FogLayer>("Camera " + fog).fogOrNot = fog;
			// Components run in the order added, so FogLayer's OnPreRender sets the fog before the
			// probe reads it.
			Add<FogProbe>("Camera " + fog);
		}
		Run(0.02f);
		Assert.True(GameObject.Find("Camera True").GetComponent<FogProbe>().fog);
		Assert.False(GameObject.Find("Camera False").GetComponent<FogProbe>().fog);
		Assert.False(RenderSettings.fog);
	}

	[Fact]
	public void RotateTurnsItsObjectBySpeedTimesTime()
	{
		var rotate = Add<Rotate>("Wheel");
		rotate.speed = new Vector3(0, 90, 0);
		Run(1);
		// 90 degrees a second over 50 frames of 0.02 s gives 90 to one decimal.
		Assert.Equal(90, rotate.transform.eulerAngles.y, 1);
	}

	[Fact]
	public void TheScrollTimerRisesBySpeedTimesTimeAndFallsWhenFlipped()
	{
		var material = Add<MeshRenderer>("Sea").material;
		var scroll = Add<SetScrollSpeed>("Sea");
		scroll.speed = 2;
		Run(1);
		Assert.Equal(2, material.floats["_EnvTimer"], 2);
		scroll.flipDirection = true;
		Run(1);
		// Flipped at speed 2 for one more second, the timer falls back from 2 to 0.
		Assert.Equal(0, material.floats["_EnvTimer"], 2);
	}
}
