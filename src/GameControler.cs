/*
 * Runs a space-scene viewer as a single persistent MonoBehaviour. It swaps star, planet, ship and
 * skybox assets loaded from Resources, switches camera post effects, and drives an orbit camera
 * from touch positions. Most entry points take string arguments and parse them. Awake builds the
 * first star and planet and caches the effect components, then Start applies the default quality,
 * speed and look-at settings. SetQLevel sets FpsMultipier, which SetCamMove and SetAutoRotate
 * multiply in, so they must run after it for a new quality level to take effect.
 */
using UnityEngine;
using System.Globalization;

public class GameControler : MonoBehaviour 
{
	private static GameControler instance;
	/// <summary>
	/// Lazily creates a host GameObject with this component when no instance is registered yet.
	/// </summary>
	public static GameControler Instance
	{
		get 
		{
			if (instance == null)
			{
				instance = new GameObject("##GameControler").AddComponent<GameControler>();
			}
			return instance;
		}
	}	
	
	public Camera MyCamera;
	public Camera ProFlareCamera;
	Transform  _cacheCamera;
	Quaternion   targetRotation;
	
	public UltimateOrbitCamera UltimateOrbitCamera;
	public Transform[] CamTargets;
	
	//Ship Gameobject
	public GameObject CurentShip;
	int ShipId=0;
	
	//Planet Gameobject
	GameObject CurentPlanetobject;
	int PlanetId=0;
	
	//Nebula
	int NebulaId=0;
	
	//Stars
	public ParticleSystem PartStars;

	public Vector2 Touch_pos;
	Vector2 Old_Touch_pos;
	Vector2 Delta;
	bool moving=false;
	float AutorotateSpeed;
	float CamSpeed;
	
	public int minCAM=75;
	public int maxCAM=150;
	public int step=25;  
	
	//Flare
	public string Qlevel;
	
	static bool FlareRaycast=true;
	/// <summary>
	/// Static and set by ShowStar from the current star; FlareRaycast tracks the RaycastPhysics
	/// value last written to it.
	/// </summary>
	static ProFlare MyFlare;
	
	Aubergine.PP_SecurityCamera PP_SecurityCamera;
	Aubergine.PP_Desaturate PP_Desaturate;
	Aubergine.PP_LensCircle PP_LensCircle;
	Aubergine.PP_Vignette PP_Vignette;
	Aubergine.PP_SimpleBloom PP_SimpleBloom;
	
	float curRot;
	float curRotX;
	
	
	GameObject CurentStarGameobject;
	int StarId=1;
	
	//Skybox
	Skybox MySkyBox;
	Material OldSkyBox;
	Material NewSkyBox;
	
	//FPS
	float FpsMultipier=1;
	/// <summary>
	/// 0 shows a small, close planet and hides the ship; any other value shows a large planet and
	/// the ship.
	/// </summary>
	int LookAtId=0;
	
		
	void Awake () 
	{
		Application.targetFrameRate = 30;
		// A second copy destroys itself, so only the first controller survives scene loads.
		if (instance && instance.GetInstanceID() != GetInstanceID() ) 
		{
			DestroyImmediate (gameObject);
			return;
		}
		else {
			instance = this;
			DontDestroyOnLoad (gameObject);
		}
		
		//Start object
		ShowStar("06");
		ShowPlanets("01");
		SetCamTarget("0");
		
		MySkyBox=MyCamera.GetComponent<Skybox>();
		
		PP_SecurityCamera	=MyCamera.GetComponent<Aubergine.PP_SecurityCamera>();
		PP_Desaturate=MyCamera.GetComponent<Aubergine.PP_Desaturate>();
		PP_LensCircle=MyCamera.GetComponent<Aubergine.PP_LensCircle>();
		PP_Vignette=MyCamera.GetComponent<Aubergine.PP_Vignette>();
		PP_SimpleBloom=MyCamera.GetComponent<Aubergine.PP_SimpleBloom>();
		
		PP_SecurityCamera.enabled=false;
		PP_Desaturate.enabled=false;
		PP_LensCircle.enabled=false;
		PP_Vignette.enabled=false;
		PP_SimpleBloom.enabled=false;
		
		// With all effects off, "00" leaves them off. This needs the five components cached above,
		// since SetCamEffect writes to each one.
		SetCamEffect("00");

	}

	void Start () 
	{
		
		_cacheCamera = MyCamera.transform;
		UltimateOrbitCamera.autoRotateReverse = true;
		moving=false;
		Delta= new Vector2(0,0);
		
		PartStars.Play();
		
		SetRaycast(true);
		// Order matters here. Level "5" sets FpsMultipier to 0.7, so SetCamMove("4") gives xSpeed
		// 2.8 and zoomSpeed 0.007, and SetAutoRotate gives 0.035. CameraLookAt then moves LookAtId
		// from 0 to 1, showing the ship.
		SetQLevel("5");
		SetCamMove("4");
		SetAutoRotate("0.05");
		CameraLookAt("1");
	}
	
	void Update()
	{
		//Camera Swipe
		if (moving)
		{						
			_cacheCamera.rotation = MyCamera.transform.rotation;
			
			// The delta is the relative change since the last frame. For example, old x 200 and
			// new x 220 give 1-200/220 ≈ 0.09, a positive value.
			Delta.x = 1-Old_Touch_pos.x/Touch_pos.x;
			Delta.y = 1-Old_Touch_pos.y/Touch_pos.y;
			
			// The sign of the horizontal swipe sets the autorotate direction, so rotation keeps
			// going the way the user dragged.
			if (Delta.x > 0 && UltimateOrbitCamera.autoRotateReverseValue == -1){UltimateOrbitCamera.autoRotateReverseValue = 1;}
			if (Delta.x < 0 && UltimateOrbitCamera.autoRotateReverseValue == 1){UltimateOrbitCamera.autoRotateReverseValue = -1;}
			
			UltimateOrbitCamera.MdeltaPosition=Delta;
			Old_Touch_pos=Touch_pos;
			// Old_Touch_pos now equals Touch_pos, so if no new touch arrives the next delta is
			// zero and the drag ends.
			if (Delta.x == 0 && Delta.y == 0)
			{
				moving=false;
				UltimateOrbitCamera.MdeltaPosition.x=0;
				UltimateOrbitCamera.MdeltaPosition.y=0;
			}
		}
		else
		{
			UltimateOrbitCamera.MdeltaPosition.x=0;
			UltimateOrbitCamera.MdeltaPosition.y=0;
		}
		// These are quaternion components, not angles. Their absolute values are compared against
		// a fixed window.
		curRot = _cacheCamera.rotation.y;
		curRotX = _cacheCamera.rotation.x;
		if (curRot < 0)
			{
				curRot =  -1*curRot ;
			}
			if (curRotX < 0)
			{
				curRotX =  -1*curRotX ;
			}
			// The flare raycast is on only while the rotation is inside this window. Checking
			// FlareRaycast first keeps SetRaycast from being called every frame.
			if (curRot > 0.78f && curRot < 0.91f && curRotX > 0f && curRotX <1.1f)
			{
				if (!FlareRaycast && CurentStarGameobject)
				{
					SetRaycast(true);
				}
			}
			else
			{
				if (FlareRaycast && CurentStarGameobject)
				{
					SetRaycast(false);
				}
			}
	}
	
	/// <summary>
	/// Besides toggling the flare, this sets the physics step: 0.02 s while the raycast is on, and
	/// 10 s while it is off. With no flare, only the time settings change and FlareRaycast keeps
	/// its old value.
	/// </summary>
	public static void SetRaycast(bool opt)
	{
		if (opt)
		{
			Time.fixedDeltaTime=0.02f;
			Time.maximumDeltaTime=0.02f;
			if (MyFlare)
			{
				FlareRaycast=true;
				MyFlare.RaycastPhysics = true;
			}
		}
		else
		{
			Time.fixedDeltaTime=10;
			Time.maximumDeltaTime=10;
			if (MyFlare)
			{
				FlareRaycast=false;
				MyFlare.RaycastPhysics = false;
			}
		}
	}
	
	/// <summary>
	/// Both branches set the same limits; any value other than "0" selects CamTargets[1]. Equal min
	/// and max distance pin the camera at 75+25 = 100.
	/// </summary>
	public void SetCamTarget(string opt)
	{	
		
		if (opt == "0")
		{
			UltimateOrbitCamera.target = CamTargets[0];	
			minCAM=75;
			maxCAM=150;
			step=25;
		}
		else
		{
			UltimateOrbitCamera.target = CamTargets[1];
			minCAM=75;
			maxCAM=150;
			step=25;
		}
		UltimateOrbitCamera.minDistance =minCAM;
		UltimateOrbitCamera.minDistance +=step;
		UltimateOrbitCamera.maxDistance = UltimateOrbitCamera.minDistance;
	}
	
	/// <summary>
	/// Values "1", "3", "5", "6" and "7" set the frame rate. Any other value keeps the previous
	/// FpsMultipier. zoomSpeed is scaled from its current value, so repeated calls compound: two
	/// "5" calls give 0.49×.
	/// </summary>
	public void SetQLevel(string opt)
	{
	
		if (opt == "1")
		{
			QualitySettings.vSyncCount = 0;
			Application.targetFrameRate = 30;
			FpsMultipier=1.16f;
		}
		
		if (opt == "3")
		{
			QualitySettings.vSyncCount = 0;
			Application.targetFrameRate = 40;
			FpsMultipier=0.87f;
		}
		
		if (opt == "5")
		{
			QualitySettings.vSyncCount = 0;
			Application.targetFrameRate = 50;
			FpsMultipier=0.7f;
		}
		
		if (opt == "6")
		{
			QualitySettings.vSyncCount = 0;
			Application.targetFrameRate = 60;
			FpsMultipier=0.7f;
		}

		if (opt == "7")
		{
			QualitySettings.vSyncCount = 1;
			Application.targetFrameRate = 60;
			FpsMultipier=0.6f;
		}
		
		UltimateOrbitCamera.zoomSpeed=UltimateOrbitCamera.zoomSpeed*FpsMultipier;
	}
	
	public void MoveCamera(string swipe)
	{
		
		// Expects "reverse,zoom" with at least two parts. The zoom check uses the current
		// distance: from 100 with step 25, zooming in needs 75>75 and fails, while zooming out
		// reaches 125 and then stops, because 150<150 is false.
		string[] buttons = swipe.Split(',');		
		if ( buttons[0] == "0")
		{
			UltimateOrbitCamera.autoRotateReverse = false;
		}
		if ( buttons[0] == "1")
		{
			UltimateOrbitCamera.autoRotateReverse = true;
		}
		
		if ( buttons[1] == "0" && UltimateOrbitCamera.distance -step>minCAM)
		{
			UltimateOrbitCamera.minDistance -=step;
			UltimateOrbitCamera.maxDistance = UltimateOrbitCamera.minDistance;	
		}
		if ( buttons[1] == "1" && UltimateOrbitCamera.distance +step<maxCAM)
		{
			UltimateOrbitCamera.minDistance +=step;
			UltimateOrbitCamera.maxDistance = UltimateOrbitCamera.minDistance;	
		}
			
	}
	
	/// <summary>
	/// Everything is switched off first, so at most one effect is active. "00" or an unknown value
	/// leaves all effects off, and "05" to "07" set increasing desaturation.
	/// </summary>
	public void SetCamEffect(string opt)
	{	
	
		PP_SecurityCamera.enabled=false; 
		PP_LensCircle.enabled=false; 
		PP_Vignette.enabled=false; 
		PP_SimpleBloom.enabled=false; 
		PP_Desaturate.enabled=false; 
	
		if (opt=="00")
		{
			
		}
		if (opt=="01")
		{
			PP_SecurityCamera.enabled=true; 
		}
		if (opt=="02")
		{
			PP_LensCircle.enabled=true; 
		}
		if (opt=="03")
		{
			PP_Vignette.enabled=true; 
		}
		if (opt=="04")
		{
			PP_SimpleBloom.enabled=true; 
		}
		if (opt=="05")
		{
			PP_Desaturate.enabled=true; 
			PP_Desaturate.amount=0.25f;
		}
		if (opt=="06")
		{
			PP_Desaturate.enabled=true; 
			PP_Desaturate.amount=0.5f;
		}
		if (opt=="07")
		{
			PP_Desaturate.enabled=true; 
			PP_Desaturate.amount=1f;
		}
	}
	
	void SendTouchXY(string xy)
	{	
		string[] array = xy.Split (','); 
		
		// Parses with the invariant culture and measures y from the screen bottom. The first
		// sample of a drag also seeds Old_Touch_pos, so it yields a zero delta.
		Touch_pos = new Vector2(float.Parse(array[0], CultureInfo.InvariantCulture),Screen.height-float.Parse(array[1], CultureInfo.InvariantCulture));
		if (!moving)
		{	
			Old_Touch_pos=Touch_pos;
		}
		
		moving=true;
	
	}
	
	/// <summary>
	/// Any value other than "yes" disables both cameras and sets timeScale to 0, which freezes
	/// time-scaled updates.
	/// </summary>
	public void SetCamActive(string opt)
	{
		if (opt ==  "yes")
		{
			MyCamera.enabled = true;
			ProFlareCamera.enabled = true;
			Time.timeScale = 1;
		}
		else
		{
			MyCamera.enabled = false;
			ProFlareCamera.enabled = false;
			Time.timeScale = 0;
		}
	}
	
		
	public void CameraLookAt(string opt)
	{
		// Assets are unloaded even when the id is unchanged. int.Parse throws on non-numeric text.
		if (LookAtId !=int.Parse(opt))
		{
			LookAtId= int.Parse(opt);
			ArangeAll(LookAtId);
		}
		Resources.UnloadUnusedAssets();
	}
	
	void ArangeAll(int id)
	{
		// Places the planet small and near the ship's spawn area while the ship is hidden.
		if (id == 0)
		{
			CurentPlanetobject.transform.localScale = new Vector3(30, 30, 30);
			CurentPlanetobject.transform.position = new Vector3(100, 26, -300);
			SetActiveRecursively(CurentShip, false);
		}
		else
		{
			CurentPlanetobject.transform.localScale = new Vector3(80, 80, 80);
			CurentPlanetobject.transform.position = new Vector3(-25, 45, -450);
			SetActiveRecursively(CurentShip, true);
		}
	}
	
	public void ShowShip(string opt)
	{
		// The old ship is destroyed before its replacement loads. ArangeAll is not called, so the
		// new ship keeps its prefab's active state whatever LookAtId is.
		if (ShipId !=int.Parse(opt))
		{
			ShipId = int.Parse(opt);
			if (CurentShip != null){Destroy(CurentShip);}
			if (ShipId == 0)
			{	
				CurentShip = Instantiate(Resources.Load("Prefabs/X00-NoShip", typeof(GameObject))) as GameObject;
				CurentShip.transform.position = new Vector3(100, 20, -307);
			}
			if (ShipId == 1)
			{
				CurentShip = Instantiate(Resources.Load("Prefabs/X01-capsule_Static", typeof(GameObject))) as GameObject;
				CurentShip.transform.position = new Vector3(100, 20, -311);
			}
			if (ShipId == 2)
			{	
				CurentShip = Instantiate(Resources.Load("Prefabs/X02-capsule_Anim", typeof(GameObject))) as GameObject;
				CurentShip.transform.position = new Vector3(100, 20, -311);
			}
			if (ShipId == 3)
			{	
				CurentShip = Instantiate(Resources.Load("Prefabs/X03-GC1_prefab", typeof(GameObject))) as GameObject;
				CurentShip.transform.position = new Vector3(101, 26, -300);
			}
		}
		Resources.UnloadUnusedAssets();
	}
	
	public void ShowPlanets(string opt)
	{
		if (PlanetId !=int.Parse(opt))
		{
			PlanetId = int.Parse(opt);
			// Rebuilding the planet calls ArangeAll, so the new planet gets the scale and position
			// for the current view.
			if (CurentPlanetobject != null){Destroy(CurentPlanetobject);}
			if (PlanetId == 0)
			{
				CurentPlanetobject = Instantiate(Resources.Load("Prefabs/P00-NoPlanet", typeof(GameObject))) as GameObject;
			}
			if (PlanetId == 1)
			{
				CurentPlanetobject = Instantiate(Resources.Load("Prefabs/P01-Earth", typeof(GameObject))) as GameObject;
			}
			if (PlanetId == 2)
			{
				CurentPlanetobject = Instantiate(Resources.Load("Prefabs/P02-CrackPlanet_prefab", typeof(GameObject))) as GameObject;
			}
			if (PlanetId == 3)
			{
				CurentPlanetobject = Instantiate(Resources.Load("Prefabs/P03-RingPlanet", typeof(GameObject))) as GameObject;
			}
			
			ArangeAll(LookAtId);
		}
		Resources.UnloadUnusedAssets();
	}
	
	public void ShowNebula(string opt)
	{
		// NebulaId starts at 0, so "0" does nothing until another nebula has been chosen, and the
		// scene's skybox stays in place.
		if (NebulaId !=int.Parse(opt))
		{
			NebulaId =int.Parse(opt);
			OldSkyBox=NewSkyBox;
			
			if (NebulaId == 0)
			{	
				NewSkyBox = Instantiate(Resources.Load("SkyBox/Dark_Nebula")) as Material;
			}
			if (NebulaId == 1)
			{	
				NewSkyBox = Instantiate(Resources.Load("SkyBox/Green_nebula")) as Material;
			}
			if (NebulaId == 2)
			{
				NewSkyBox = Instantiate(Resources.Load("SkyBox/SkyboxBlueNebula_Material")) as Material;
			}
			if (NebulaId == 3)
			{	
				NewSkyBox = Instantiate(Resources.Load("SkyBox/SkyboxPurpleNebula_Material")) as Material;
			}
			if (NebulaId == 4)
			{	
				NewSkyBox = Instantiate(Resources.Load("SkyBox/SpaceBoxHD_Tinale")) as Material;
			}
			
			// The new material copy is assigned before the previous copy is destroyed.
			MySkyBox.material =NewSkyBox;
			Destroy(OldSkyBox);
			OldSkyBox=null;
			
		}
		Resources.UnloadUnusedAssets();
	}
	
	public void ShowStar(string opt)
	{
		if (StarId !=int.Parse(opt))
		{
			StarId = int.Parse(opt);
			if (CurentStarGameobject != null){Destroy(CurentStarGameobject);}
			// Ids 0 and 1 both load the same star.
			if (StarId == 0)
			{
				CurentStarGameobject = Instantiate(Resources.Load("Stars/01-AlienSun", typeof(GameObject))) as GameObject;
			}
			if (StarId == 1)
			{	
				CurentStarGameobject = Instantiate(Resources.Load("Stars/01-AlienSun", typeof(GameObject))) as GameObject;
			}
			if (StarId == 2)
			{	
				CurentStarGameobject = Instantiate(Resources.Load("Stars/02-DistantSun", typeof(GameObject))) as GameObject;
			}
			if (StarId == 3)
			{	
				CurentStarGameobject = Instantiate(Resources.Load("Stars/03-LastSunSet", typeof(GameObject))) as GameObject;
			}
			if (StarId == 4)
			{	
				CurentStarGameobject = Instantiate(Resources.Load("Stars/04-IceWorld", typeof(GameObject))) as GameObject;
			}
			if (StarId == 5)
			{	
				CurentStarGameobject = Instantiate(Resources.Load("Stars/05-SpaceSun", typeof(GameObject))) as GameObject;
			}
			if (StarId == 6)
			{	
				CurentStarGameobject = Instantiate(Resources.Load("Stars/06-TriSun", typeof(GameObject))) as GameObject;
			}
			if (StarId == 7)
			{	
				CurentStarGameobject = Instantiate(Resources.Load("Stars/07-CoboltFlare", typeof(GameObject))) as GameObject;
			}
			if (StarId == 8)
			{	
				CurentStarGameobject = Instantiate(Resources.Load("Stars/08-SharpGlow", typeof(GameObject))) as GameObject;
			}
			if (StarId == 9)
			{	
				CurentStarGameobject = Instantiate(Resources.Load("Stars/09-CreepyGreen", typeof(GameObject))) as GameObject;
			}
			
			CurentStarGameobject.transform.position = new Vector3(-160, 100, -440);
			// The flare reference follows the new star, and raycast is turned back on. Update can
			// switch it off again on the next frame if the camera is outside the window.
			MyFlare = CurentStarGameobject.GetComponent<ProFlare>();
			SetRaycast(true);
			
		}
		Resources.UnloadUnusedAssets();
	}
	
	public void ShowStars(string opt)
	{
		// Any value other than "no" plays the star particles.
		if (opt == "no")
		{
			PartStars.Stop();
		}
		else
		{
			PartStars.Play();
		}
		Resources.UnloadUnusedAssets();
	}
	
	public void SetAutoRotate(string opt)
	{
		AutorotateSpeed=float.Parse(opt, CultureInfo.InvariantCulture);
		// Always turns autorotate on, scaling the speed by the current FpsMultipier.
		UltimateOrbitCamera.autoRotateOn = true;
		UltimateOrbitCamera.autoRotateSpeed = AutorotateSpeed*FpsMultipier;	
	}
	
	public void SetCamMove(string opt)
	{
		float SensibleSpeed=float.Parse(opt, CultureInfo.InvariantCulture);
		UltimateOrbitCamera.xSpeed = SensibleSpeed*FpsMultipier;
		UltimateOrbitCamera.ySpeed = SensibleSpeed*FpsMultipier;
		// Overwrites zoomSpeed with 0.01 times the multiplier, replacing any value SetQLevel
		// scaled.
		UltimateOrbitCamera.zoomSpeed =0.01f*FpsMultipier;
	}
	/// <summary>
	/// Depth-first, this sets activeSelf on every descendant, not only on the root.
	/// </summary>
	public void SetActiveRecursively( GameObject rootObject,   bool active	)
	{
		rootObject.SetActive(active);

		foreach (Transform childTransform in rootObject.transform)
		{
			SetActiveRecursively(childTransform.gameObject, active);
		}
	}
	
}
