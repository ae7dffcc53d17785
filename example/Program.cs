// Does Unity's part for the scripts in src/: builds each scene's objects with the values a designer
// sets in the inspector, then runs frames and clicks read from standard input, one command a line.
using UnityEngine;

// Every simulated frame lasts 0.02 s, fifty to a second, and both wait and click step by it.
const float frame = 0.02f;
// A second argument of android makes Engine.Click send touches instead of mouse presses; the first
// argument is read as the game id in Splash.
if (args.Length > 1 && args[1] == "android") Application.platform = RuntimePlatform.Android;

// Reuses an object that already has the name, so successive calls stack components on one object;
// each call also moves that object to the given point.
T Add<T>(string name, float x, float y, float z) where T : Component
{
	var go = GameObject.Find(name) ?? new GameObject(name);
	go.transform.position = new Vector3(x, y, z);
	return go.AddComponent<T>();
}

T Button<T>(string name, float x, float y) where T : Component
{
	Add<MeshRenderer>(name, x, y, 0);
	// The collider box is 2 by 1 units. Under the Accueil camera at z -10 (orthographic size 5
	// over 480 pixels, so 1/48 unit a pixel), BtPromo at (0, 2) spans screen x 352 to 448 and y
	// 312 to 360.
	Add<Collider>(name, x, y, 0).transform.localScale = new Vector3(2, 1, 1);
	return Add<T>(name, x, y, 0);
}

Application.scenes["Splash"] = () =>
{
	var ad = Add<AdManager>("AdManager", 0, 0, 0);
	ad.GameID = args.Length > 0 ? int.Parse(args[0]) : 1;
	ad.defaultAdNetwork = "chart";
	ad.defaultMarketUrl = "market://details?id=com.example.boat";
	Add<MeshRenderer>("Logo", 0, 0, 0);
	var logo = Add<FadeToLogo>("Logo", 0, 0, 0);
	logo.delay = 3;
	logo.djingle = new AudioClip { name = "jingle" };
};
Application.scenes["Accueil"] = () =>
{
	Add<Camera>("UICamera", 0, 0, -10).gameObject.tag = "MainCamera";
	var promo = Button<BtPromo>("BtPromo", 0, 2);
	promo.mRend = (MeshRenderer)promo.renderer;
	Button<BtShowAd>("BtShowAd", -4, -2);
	Button<BtShowAppWall>("BtShowAppWall", 0, -2);
	Button<BtWebView>("BtWebView", 4, -2);
	Add<Rotate>("Wheel", -6, 2, 0).speed = new Vector3(0, 0, 90);
	Add<MeshRenderer>("Sea", 0, -4, 0);
	Add<SetScrollSpeed>("Sea", 0, -4, 0).speed = 0.5f;
};
Application.scenes["Loading"] = () =>
{
	var load = Add<DelayedLoad>("Loading", 0, 0, 0);
	load.delay = 2;
	load.scenename = "Parking";
};
Application.scenes["Parking"] = () =>
{
	var boat = Add<MeshRenderer>("Boat", 0, 0, 0).transform;
	Add<Camera>("Main Camera", 0, 3, -5).gameObject.tag = "MainCamera";
	Add<CarCamAround>("Main Camera", 0, 3, -5).target = boat;
	Add<FogLayer>("Main Camera", 0, 3, -5).fogOrNot = true;
	// Screen pixels 10 to 74 across and 406 to 470 up, so click 40 440 lands on it.
	Add<GUITexture>("BackHome", 0, 0, 0).pixelInset = new Rect(10, 406, 64, 64);
	Add<BackHomeBt>("BackHome", 0, 0, 0);
};

Application.LoadLevel("Splash");
for (string line; (line = Console.ReadLine()) != null;)
{
	var word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (word.Length == 0) continue;
	switch (word[0])
	{
		case "wait":
			// Runs round(S / 0.02) frames: the half-frame margin keeps float drift in t from
			// adding one, so wait 1 gives 50 frames. The sleep keeps real time in step so
			// downloads can finish.
			for (float t = 0; t < float.Parse(word[1]) - frame / 2; t += frame)
			{
				Engine.Frame(frame);
				Thread.Sleep((int)(frame * 1000));
			}
			break;
		case "click":
			Engine.Click(float.Parse(word[1]), float.Parse(word[2]), frame);
			break;
		case "load":
			Application.LoadLevel(word[1]);
			break;
		case "look":
			foreach (var go in GameObject.all)
			{
				var text = $"{go.name} pos {go.transform.position} rot {go.transform.eulerAngles} scale {go.transform.localScale}";
				if (go.renderer) text += $" alpha {go.renderer.material.color.a:0.##} texture {go.renderer.material.mainTexture?.name ?? "none"}" + string.Concat(go.renderer.material.floats.Select(f => $" {f.Key} {f.Value:0.##}"));
				if (go.guiTexture) text += $" alpha {go.guiTexture.color.a:0.##}";
				Console.WriteLine(text);
			}
			Console.WriteLine("fog " + RenderSettings.fog);
			break;
		default:
			Console.WriteLine("commands: wait S, click X Y, load SCENE, look");
			break;
	}
}
