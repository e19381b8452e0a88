// Does the host's part for GameControler: builds the scene, then runs one frame for each line of
// standard input, delivering its messages ("ShowPlanets 02; SendTouchXY 100,200") as the app does.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Aubergine;

public static class Program
{
	public static void Main()
	{
		// State prints once before any input and once after each line.
		GameObject controller = Scene();
		Console.WriteLine(Describe(controller.GetComponent<GameControler>()));
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Frame(controller, line);
			Console.WriteLine(Describe(controller.GetComponent<GameControler>()));
		}
	}

	// The scene that Unity loads: its objects, the controller's public fields, then Awake and Start.
	public static GameObject Scene()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.AddComponent<Skybox>().material = Resources.Load("SkyBox/Dark_Nebula") as Material;
		camera.AddComponent<PP_SecurityCamera>();
		camera.AddComponent<PP_Desaturate>();
		camera.AddComponent<PP_LensCircle>();
		camera.AddComponent<PP_Vignette>();
		camera.AddComponent<PP_SimpleBloom>();
		GameObject controller = new GameObject("##GameControler");
		GameControler game = controller.AddComponent<GameControler>();
		game.MyCamera = camera.AddComponent<Camera>();
		game.UltimateOrbitCamera = camera.AddComponent<UltimateOrbitCamera>();
		game.ProFlareCamera = new GameObject("ProFlare Camera").AddComponent<Camera>();
		game.CamTargets = new[] { new GameObject("Target 0").transform, new GameObject("Target 1").transform };
		game.PartStars = new GameObject("Stars").AddComponent<ParticleSystem>();
		game.CurentShip = Resources.Load("Prefabs/X00-NoShip") as GameObject;
		// The fields are set first because Unity assigns them before Awake; then Awake and Start
		// run once, as on scene load.
		controller.SendMessage("Awake");
		controller.SendMessage("Start");
		return controller;
	}

	// One frame: the messages in order, then Update and the orbit camera's LateUpdate.
	public static void Frame(GameObject controller, string messages)
	{
		// Blank pieces are dropped, so an empty line still runs a frame with only Update and
		// LateUpdate.
		foreach (string message in messages.Split(';').Select(m => m.Trim()).Where(m => m != ""))
		{
			// Splits at the first space only: "SendTouchXY 100,200" gives SendTouchXY and
			// "100,200"; a bare name gets a null argument.
			string[] parts = message.Split(' ', 2);
			Send(controller, parts[0], parts.Length > 1 ? parts[1] : null);
		}
		// The messages come first, then Update, then the orbit camera's LateUpdate, in Unity's
		// frame order.
		Send(controller, "Update", null);
		Send(controller.GetComponent<GameControler>().UltimateOrbitCamera.gameObject, "LateUpdate", null);
	}

	static void Send(GameObject target, string method, string value)
	{
		// A failing or unreceived message is reported on standard error, and the frame goes on.
		try
		{
			target.SendMessage(method, value);
		}
		catch (Exception e)
		{
			Console.Error.WriteLine(method + ": " + e.Message);
		}
	}

	public static GameObject Field(GameControler game, string name)
	{
		// An unknown field name throws, since GetField then gives null.
		return (GameObject)typeof(GameControler).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
	}

	public static Behaviour[] Effects(Camera camera)
	{
		// The five effects always come in this order; a missing component gives null in its place.
		return new Behaviour[] { camera.GetComponent<PP_SecurityCamera>(), camera.GetComponent<PP_Desaturate>(),
			camera.GetComponent<PP_LensCircle>(), camera.GetComponent<PP_Vignette>(), camera.GetComponent<PP_SimpleBloom>() };
	}

	static string Describe(GameControler game)
	{
		// The star, planet, ship, skybox material and orbit target must all exist, or this throws.
		GameObject star = Field(game, "CurentStarGameobject");
		Transform planet = Field(game, "CurentPlanetobject").transform;
		UltimateOrbitCamera orbit = game.UltimateOrbitCamera;
		return "star " + star.name + " raycast " + star.GetComponent<ProFlare>().RaycastPhysics
			+ " | planet " + planet.gameObject.name + " at " + planet.position.x + "," + planet.position.y + "," + planet.position.z + " size " + planet.localScale.x
			+ " | ship " + game.CurentShip.name + " active " + game.CurentShip.activeSelf
			+ " | sky " + game.MyCamera.GetComponent<Skybox>().material.name
			+ " | effects " + string.Join(",", Effects(game.MyCamera).Where(e => e.enabled).Select(e => e is PP_Desaturate d ? "PP_Desaturate " + d.amount : e.GetType().Name))
			+ " | stars playing " + game.PartStars.isPlaying
			+ " | cameras " + game.MyCamera.enabled + " timeScale " + Time.timeScale + " fps " + Application.targetFrameRate + " vSync " + QualitySettings.vSyncCount
			+ " | orbit " + orbit.target.gameObject.name + " distance " + orbit.distance + " rotation " + orbit.transform.rotation.x.ToString("0.00") + "," + orbit.transform.rotation.y.ToString("0.00")
			+ " | auto " + orbit.autoRotateSpeed + " reverse " + orbit.autoRotateReverse + " " + orbit.autoRotateReverseValue
			+ " | speed " + orbit.xSpeed + " zoom " + orbit.zoomSpeed;
	}
}
