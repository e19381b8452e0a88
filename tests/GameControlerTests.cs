/*
 * Drives GameControler through the same Program.Scene and Program.Frame the example uses, then
 * checks the scene objects, the orbit camera and engine statics such as Time, Application and
 * QualitySettings. Each Frame call delivers its messages and then runs Update and LateUpdate,
 * while a direct SendMessage runs only the one method. The constructor destroys the controller
 * left by the previous test before building a new scene. Field reads the controller's private star
 * and planet objects.
 */
using System.Globalization;
using UnityEngine;
using Aubergine;
using Xunit;

// One class, so the tests run one at a time: the script keeps static state. Each starts from a fresh scene, in a locale with decimal commas.
public class GameControlerTests
{
	GameObject scene;
	GameControler game;
	UltimateOrbitCamera orbit;

	public GameControlerTests()
	{
		// With this culture float text would read "2.0" as twenty, so values such as the expected
		// 2 * 0.7 speed only hold if the script reads message numbers with a dot as the decimal
		// point.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		// The first test shows that Awake on a second controller destroys that newcomer while a
		// live Instance exists, so the old controller is destroyed before the new scene starts.
		Object.Destroy(GameControler.Instance.gameObject);
		scene = Program.Scene();
		game = scene.GetComponent<GameControler>();
		orbit = game.UltimateOrbitCamera;
	}

	GameObject Field(string name)
	{
		return Program.Field(game, name);
	}

	[Fact]
	public void SceneStartBuildsTheFirstViewAndKeepsOneController()
	{
		Assert.Equal("06-TriSun(Clone)", Field("CurentStarGameobject").name);
		Assert.Equal("P01-Earth(Clone)", Field("CurentPlanetobject").name);
		Assert.Equal(new Vector3(-25, 45, -450), Field("CurentPlanetobject").transform.position);
		Assert.True(game.CurentShip.activeSelf);
		Assert.Same(game.CamTargets[0], orbit.target);
		Assert.All(Program.Effects(game.MyCamera), effect => Assert.False(effect.enabled));
		Assert.Equal(50, Application.targetFrameRate);
		// Start leaves speed factor 0.7 and 50 frames per second, which matches the "5" row of the
		// SetQLevel theory: xSpeed 4 * 0.7 and autoRotateSpeed 0.05 * 0.7.
		Assert.Equal(4 * 0.7f, orbit.xSpeed);
		Assert.Equal(0.05f * 0.7f, orbit.autoRotateSpeed);
		Assert.True(game.PartStars.isPlaying);
		Assert.Same(game, GameControler.Instance);
		// Instantiate copies the whole controller object, components included, so the copy's Awake
		// sees the first controller as Instance.
		GameObject second = Object.Instantiate(scene);
		// The target is changed before the copy wakes, so the next assert shows that the copy's
		// Awake leaves the orbit camera as it was.
		game.SetCamTarget("1");
		second.SendMessage("Awake");
		Assert.Same(game.CamTargets[1], orbit.target);
		// The implicit bool conversion is false once the object is destroyed.
		Assert.False(second);
		Assert.Same(game, GameControler.Instance);
	}

	[Fact]
	public void TouchSwipeTurnsTheCameraWithTwoTouchesInAFrameAndSetsTheDirection()
	{
		// SetAutoRotate 0 makes the auto speed 0 * 0.7, so only touches turn the camera, and a
		// single touch in a frame turns nothing.
		Program.Frame(scene, "SetAutoRotate 0; SendTouchXY 100,200");
		Assert.Equal(0, orbit.transform.rotation.y);
		// Two touches in one frame, from x 150 to x 100, are expected as a delta of -0.5. That
		// turns yaw negative and sets the reverse value to -1, while a move the other way gives
		// +1.
		Program.Frame(scene, "SendTouchXY 150.0,200; SendTouchXY 100,200");
		Assert.Equal(new Vector2(-0.5f, 0), orbit.MdeltaPosition);
		Assert.True(orbit.transform.rotation.y < 0);
		Assert.Equal(-1, orbit.autoRotateReverseValue);
		Program.Frame(scene, "SendTouchXY 120,200; SendTouchXY 150,200");
		Assert.True(orbit.MdeltaPosition.x > 0);
		Assert.Equal(1, orbit.autoRotateReverseValue);
	}

	[Fact]
	public void FlareRaycastOffWhenTheCameraLooksAwayAndOnWhenItLooksBack()
	{
		ProFlare flare = Field("CurentStarGameobject").GetComponent<ProFlare>();
		// At the start rotation the frame turns the flare raycast off and both delta times become
		// 10.
		Program.Frame(scene, "");
		Assert.False(flare.RaycastPhysics);
		Assert.Equal(10, Time.fixedDeltaTime);
		Assert.Equal(10, Time.maximumDeltaTime);
		// This is set between frames, so the next frame's Update sees it before LateUpdate
		// rewrites the shared camera transform from the orbit camera's own yaw and pitch.
		game.MyCamera.transform.rotation = Quaternion.Euler(-10, -120, 0);
		Program.Frame(scene, "");
		Assert.True(flare.RaycastPhysics);
		Assert.Equal(0.02f, Time.fixedDeltaTime);
		Assert.Equal(0.02f, Time.maximumDeltaTime);
	}

	[Fact]
	public void SetCamTargetPicksTheTargetAndItsRange()
	{
		// MoveCamera comes first to show that SetCamTarget 1 sets both range ends to 100, whatever
		// range MoveCamera left.
		Program.Frame(scene, "MoveCamera 1,1; SetCamTarget 1");
		Assert.Same(game.CamTargets[1], orbit.target);
		Assert.Equal(100, orbit.minDistance);
		Assert.Equal(100, orbit.maxDistance);
	}

	[Theory]
	[InlineData("1", 0, 30, 1.16f)]
	[InlineData("3", 0, 40, 0.87f)]
	[InlineData("5", 0, 50, 0.7f)]
	[InlineData("6", 0, 60, 0.7f)]
	[InlineData("7", 1, 60, 0.6f)]
	public void SetQLevelSetsSyncFrameRateAndSpeedFactor(string level, int vSync, int frameRate, float factor)
	{
		// Both values are set to -1 first, so the asserts only pass if SetQLevel wrote them.
		QualitySettings.vSyncCount = -1;
		Application.targetFrameRate = -1;
		Program.Frame(scene, "SetQLevel " + level);
		Assert.Equal(vSync, QualitySettings.vSyncCount);
		Assert.Equal(frameRate, Application.targetFrameRate);
		// Level "3" gives 0.007 * 0.87 = 0.00609, compared to six decimals.
		Assert.Equal(0.007f * factor, orbit.zoomSpeed, 6);
	}

	[Fact]
	public void MoveCameraSetsTheDirectionAndZoomsOneStepWithinTheRange()
	{
		// After one plain frame, "0,1" gives distance and maxDistance 125 with no reverse, "1,1"
		// reverses and raises minDistance to 125, and "1,0" brings both ends to 100. A second
		// "1,0" leaves minDistance at 100.
		Program.Frame(scene, "");
		Program.Frame(scene, "MoveCamera 0,1");
		Assert.False(orbit.autoRotateReverse);
		Assert.Equal(125, orbit.distance);
		Assert.Equal(125, orbit.maxDistance);
		Program.Frame(scene, "MoveCamera 1,1");
		Assert.True(orbit.autoRotateReverse);
		Assert.Equal(125, orbit.minDistance);
		Program.Frame(scene, "MoveCamera 1,0");
		Assert.Equal(100, orbit.minDistance);
		Assert.Equal(100, orbit.maxDistance);
		Program.Frame(scene, "MoveCamera 1,0");
		Assert.Equal(100, orbit.minDistance);
	}

	[Theory]
	[InlineData("00", null, 0f)]
	[InlineData("01", typeof(PP_SecurityCamera), 0f)]
	[InlineData("02", typeof(PP_LensCircle), 0f)]
	[InlineData("03", typeof(PP_Vignette), 0f)]
	[InlineData("04", typeof(PP_SimpleBloom), 0f)]
	[InlineData("05", typeof(PP_Desaturate), 0.25f)]
	[InlineData("06", typeof(PP_Desaturate), 0.5f)]
	[InlineData("07", typeof(PP_Desaturate), 1f)]
	public void SetCamEffectTurnsOnOneEffectOrNone(string opt, System.Type on, float amount)
	{
		// All five effects start on, so the asserts show that the message also turns off every
		// effect it does not pick.
		foreach (Behaviour effect in Program.Effects(game.MyCamera))
		{
			effect.enabled = true;
		}
		Program.Frame(scene, "SetCamEffect " + opt);
		Assert.All(Program.Effects(game.MyCamera), effect => Assert.Equal(effect.GetType() == on, effect.enabled));
		// Options "01" to "04" leave the amount at its fresh value 0; "05" to "07" set it to 0.25,
		// 0.5 and 1.
		Assert.Equal(amount, game.MyCamera.GetComponent<PP_Desaturate>().amount);
	}

	[Fact]
	public void SetCamActiveSwitchesTheCamerasAndTime()
	{
		Program.Frame(scene, "SetCamActive no");
		Assert.False(game.MyCamera.enabled || game.ProFlareCamera.enabled);
		// Turning the cameras off also stops time, and turning them on gives a time scale of 1
		// again.
		Assert.Equal(0, Time.timeScale);
		Program.Frame(scene, "SetCamActive yes");
		Assert.True(game.MyCamera.enabled && game.ProFlareCamera.enabled);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void CameraLookAtPlacesThePlanetAndHidesOrShowsTheShipWithItsChildren()
	{
		GameObject part = new GameObject("Ship part");
		// The part is only a child of the ship, so its activeSelf can change only if the script
		// walks the ship's children.
		part.transform.SetParent(game.CurentShip.transform);
		Transform planet = Field("CurentPlanetobject").transform;
		// "0" scales the planet to 30, moves it to (100, 26, -300) and hides the ship with its
		// part; "1" shows both again.
		Program.Frame(scene, "CameraLookAt 0");
		Assert.Equal(new Vector3(30, 30, 30), planet.localScale);
		Assert.Equal(new Vector3(100, 26, -300), planet.position);
		Assert.False(game.CurentShip.activeSelf || part.activeSelf);
		Program.Frame(scene, "CameraLookAt 1");
		Assert.True(game.CurentShip.activeSelf && part.activeSelf);
	}

	[Theory]
	[InlineData("0", "X00-NoShip(Clone)", 100, 20, -307)]
	[InlineData("1", "X01-capsule_Static(Clone)", 100, 20, -311)]
	[InlineData("2", "X02-capsule_Anim(Clone)", 100, 20, -311)]
	[InlineData("3", "X03-GC1_prefab(Clone)", 101, 26, -300)]
	public void ShowShipSwapsAndPlacesTheShip(string id, string name, float x, float y, float z)
	{
		// First switches to a different ship, because the last test shows that repeating the
		// current id loads nothing, so the id under test is always a real swap.
		Program.Frame(scene, "ShowShip " + (id == "0" ? "1" : "0"));
		GameObject old = game.CurentShip;
		Program.Frame(scene, "ShowShip " + id);
		Assert.False(old);
		Assert.Equal(name, game.CurentShip.name);
		// The expected position depends on the ship: "3" stands at (101, 26, -300), and the others
		// share x 100 and y 20 with z -307 or -311.
		Assert.Equal(new Vector3(x, y, z), game.CurentShip.transform.position);
	}

	[Theory]
	[InlineData("0", "P00-NoPlanet(Clone)")]
	[InlineData("1", "P01-Earth(Clone)")]
	[InlineData("2", "P02-CrackPlanet_prefab(Clone)")]
	[InlineData("3", "P03-RingPlanet(Clone)")]
	public void ShowPlanetsSwapsAndArrangesThePlanet(string id, string name)
	{
		// Same pattern as the ship test; every planet ends at (-25, 45, -450).
		Program.Frame(scene, "ShowPlanets " + (id == "1" ? "2" : "1"));
		GameObject old = Field("CurentPlanetobject");
		Program.Frame(scene, "ShowPlanets " + id);
		Assert.False(old);
		Assert.Equal(name, Field("CurentPlanetobject").name);
		Assert.Equal(new Vector3(-25, 45, -450), Field("CurentPlanetobject").transform.position);
	}

	[Theory]
	[InlineData("0", "Dark_Nebula(Clone)")]
	[InlineData("1", "Green_nebula(Clone)")]
	[InlineData("2", "SkyboxBlueNebula_Material(Clone)")]
	[InlineData("3", "SkyboxPurpleNebula_Material(Clone)")]
	[InlineData("4", "SpaceBoxHD_Tinale(Clone)")]
	public void ShowNebulaSwapsTheSkyboxAndDestroysTheOldOne(string id, string name)
	{
		// The old material is checked through the bool conversion, so the swap must destroy it.
		Program.Frame(scene, "ShowNebula " + (id == "1" ? "2" : "1"));
		Material old = game.MyCamera.GetComponent<Skybox>().material;
		Program.Frame(scene, "ShowNebula " + id);
		Assert.False(old);
		Assert.Equal(name, game.MyCamera.GetComponent<Skybox>().material.name);
	}

	[Theory]
	[InlineData("0", "01-AlienSun(Clone)")]
	[InlineData("1", "01-AlienSun(Clone)")]
	[InlineData("2", "02-DistantSun(Clone)")]
	[InlineData("3", "03-LastSunSet(Clone)")]
	[InlineData("4", "04-IceWorld(Clone)")]
	[InlineData("5", "05-SpaceSun(Clone)")]
	[InlineData("6", "06-TriSun(Clone)")]
	[InlineData("7", "07-CoboltFlare(Clone)")]
	[InlineData("8", "08-SharpGlow(Clone)")]
	[InlineData("9", "09-CreepyGreen(Clone)")]
	public void ShowStarSwapsAndPlacesTheStarAndTakesUpItsFlare(string id, string name)
	{
		// Ids "0" and "1" both load the first sun, so the switch goes to star 6 or, when 6 is the
		// id under test, to star 1.
		Program.Frame(scene, "ShowStar " + (id == "6" ? "1" : "6"));
		GameObject old = Field("CurentStarGameobject");
		// Sent directly, with no Update, so the raycast being on is set by ShowStar itself, not by
		// the per-frame flare check, which turns it off at the start rotation.
		scene.SendMessage("ShowStar", id);
		GameObject star = Field("CurentStarGameobject");
		Assert.False(old);
		Assert.Equal(name, star.name);
		Assert.Equal(new Vector3(-160, 100, -440), star.transform.position);
		Assert.True(star.GetComponent<ProFlare>().RaycastPhysics);
	}

	[Fact]
	public void ShowStarsStopsOrPlaysTheParticles()
	{
		Program.Frame(scene, "ShowStars no");
		Assert.False(game.PartStars.isPlaying);
		Program.Frame(scene, "ShowStars yes");
		Assert.True(game.PartStars.isPlaying);
	}

	[Fact]
	public void SetAutoRotateTurnsAutoRotationOnAtTheSpeed()
	{
		// The flag is cleared first so the assert shows that the message turns it back on.
		orbit.autoRotateOn = false;
		Program.Frame(scene, "SetAutoRotate 0.5");
		Assert.True(orbit.autoRotateOn);
		Assert.Equal(0.5f * 0.7f, orbit.autoRotateSpeed);
	}

	[Fact]
	public void SetCamMoveSetsTheCameraSpeeds()
	{
		// zoomSpeed is cleared first; SetCamMove 2.0 gives x and y speeds of 2 * 0.7 and zoom 0.01
		// * 0.7.
		orbit.zoomSpeed = 0;
		Program.Frame(scene, "SetCamMove 2.0");
		Assert.Equal(2 * 0.7f, orbit.xSpeed);
		Assert.Equal(2 * 0.7f, orbit.ySpeed);
		Assert.Equal(0.01f * 0.7f, orbit.zoomSpeed);
	}

	[Fact]
	public void TheSameIdAgainReloadsNothing()
	{
		GameObject ship = game.CurentShip;
		GameObject planet = Field("CurentPlanetobject");
		GameObject star = Field("CurentStarGameobject");
		Material sky = game.MyCamera.GetComponent<Skybox>().material;
		// These are the ids that Start shows; the planet and star ids carry a leading zero here
		// while other tests send "1", and all four must keep the very same objects.
		Program.Frame(scene, "ShowShip 0; ShowPlanets 01; ShowStar 06; ShowNebula 0");
		Assert.Same(ship, game.CurentShip);
		Assert.Same(planet, Field("CurentPlanetobject"));
		Assert.Same(star, Field("CurentStarGameobject"));
		Assert.Same(sky, game.MyCamera.GetComponent<Skybox>().material);
	}
}
