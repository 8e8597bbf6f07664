/*
 * Drives a first-person bathroom scene from the player's head. Each frame Update moves the
 * shower-tray water level and switches underwater blur and audio when the camera sinks below it.
 * It then reads mouse and axis input to pose the head, neck and crouch animation, spawns droppings
 * at full crouch, and either raycasts for something to grab or handles the object in hand. Grabbed
 * objects are parented to the camera, and right-clicking a bottle routes by GameObject name
 * through TryOpen to a Do* coroutine that changes shared state such as midasMode, global gravity
 * or body parts. The static busy flag, set by the cinematic coroutines, freezes player control
 * while the water simulation keeps running.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;

public class CameraScript : MonoBehaviour
{
	/// <summary>
	/// Object currently parented to the camera; null means the raycast path runs in Update instead
	/// of DoHeldObject.
	/// </summary>
	private GameObject heldObject;
	public GameObject signPerson;
	public GameObject targethighlight;
	public GameObject targetperm;
	public ParticleSystem poopParticles;
	public float neckRoll = 0;
	/// <summary>
	/// Head yaw (x) and neck pitch (y) in degrees, accumulated from mouse input and clamped in
	/// Update, then applied by SetPosition.
	/// </summary>
	private float x = 0, y = 0;
	public Animator animator;
	public float crouchiness = 0;
	public float turnAmount = 0;
	private Camera cam;
	public Texture2D condensationTex;
	public GameObject showerBaseWater;
	
	/// <summary>
	/// Pixel buffer for condensationTex, reused by Awake and SetShowerState to fill the whole
	/// texture at once; black is the wiped state, white the fogged state.
	/// </summary>
	private Color[] colors;
	public GameObject[] arms;
	public GameObject[] tips;
	/// <summary>
	/// Local pose of each arm captured in Awake so ArmReset can undo ArmTouch's rotation and
	/// offset.
	/// </summary>
	private Vector3[] initarmpos = new Vector3[2];
	private Vector3[] initarmrot = new Vector3[2];
	/// <summary>
	/// Set in Start, so it is not assigned yet while other objects run their Awake.
	/// </summary>
	public static CameraScript Instance;
	
	public float xMax = 60;
	public float yMax = 60, yMin = -30;
	public float maxRoll = 30;
	public float movMultiplier = 1.0f;
	public float turnSpeed = 1.0f;
	public float crouchSpeed = 1.0f;
	public float rollSpeed = 1.0f;
	public float turnCompensate = 1.0f;
	
	public bool handleActive;
	public GameObject faucet;
	public GameObject[] waterthings;
	public GameObject poopSpawn;
	public GameObject poopPrefab, poop_seededPrefab, brokenpoop, brokenpoop_seeded;
	bool pooped = false;
	
	bool oldShowerState = false;
	
	public AudioMixer amixer;
	
	bool showerActivated = false;
	
	public float waterYMin = -5.982f, waterYMax = -0.21f;
	public float waterFillSpeed = 1.0f;
	public float waterDrainSpeed = 1f;
	/// <summary>
	/// Water local heights that map to the bottom and top rows of condensationTex when the rising
	/// water clears the glass.
	/// </summary>
	float glassStartMin = -5.47f, glassStartMax = -0.23f;
	/// <summary>
	/// Highest texture row already wiped by the water; -1 means nothing yet, so the next wipe
	/// starts from row 0.
	/// </summary>
	int lastHeightwipe = -1;
	
	public bool plugged = false;
	public bool blocked = false;
	public UnityStandardAssets.ImageEffects.BlurOptimized blur;
	public ParticleSystem overflow;
	/// <summary>
	/// Static, so it outlives a scene reload; Awake resets it so a new hairball can spawn after
	/// reset_hair reloads MainScene.
	/// </summary>
	public static bool hairBallSpawned = false;
	public GameObject hairballPrefab;
	public GameObject plugHoleTarget;
	/// <summary>
	/// Counts every dropping spawned; each third one after the first batch is seeded (see Update).
	/// </summary>
	int poopCount = 0;
	public UnityStandardAssets.ImageEffects.Vortex vortex;
	public AudioLowPassFilter lpf;
	public AudioReverbZone reverbzone;
	public ParticleSystem waterSplashParticles;
	public AudioClip kingMusic;
	public AudioSource ambientMusic;
	public AudioClip poopClip, poopClip2, poopSplitClip;
	public AudioClip pickUpClip, soapPickUp, throwClip;
	public AudioClip showerActivate;
	public AudioClip unMidas;
	public AudioClip waterTransitionTo, waterTransitionFrom;
	public AudioSource waterDrops;
	public AudioSource asource;
	float mouseSensitivity = 0.25f;
	public float explosiveForce = 10;
	public float unlidspeed = 1;
	
	public Collider waterArea;
	public GameObject spiderBottle;
	public GameObject outsidecam_rt, outsidecam_live;
	public Transform showerTop;
	public GameObject risingGoo;
	public float outsidecam_moveBy = 10;
	public GameObject greenGlobPrefab;
	public float globForce = 10f;
	
	public GameObject exfoliateTarget;
	public Material exfoliateMaterial;

	/// <summary>
	/// Number of biggerer uses; the tenth explodes the held object.
	/// </summary>
	int scalecount = 0;
	
	public GameObject explosionPrefab;
	/// <summary>
	/// Incremented per nervous_energy use and fed to the animator's listlessness parameter while
	/// below 8.
	/// </summary>
	int listlessness = 0;
	public GameObject pineapplebottlebrokenprefab, pineapplePrefab, doorDongs;
	public GameObject splitPineapplePrefab;
	
	public GameObject sexyhair;
	public float scaleExplodeStrength = 100f;
	public Material goldMat, skinMat;
	public Renderer[] skinObjects;
	public bool midasMode = false;
	public PhysicMaterial metalPM;
	
	public Buoyancy buoyancy;
	public AudioClip gravityUp, gravityDown;
	bool gravityFlipped = false;
	public AudioClip pineappleCrush;
	
	public GameObject harpoon;
	public GameObject reflections;
	
	/// <summary>
	/// 1 shows femaleBits, -1 shows maleBits; DoHimOrHer toggles between the two and treats 0 like
	/// 1.
	/// </summary>
	public int sex;
	public GameObject[] maleBits;
	public GameObject[] femaleBits;
	public ParticleSystem skinParticles;
	
	public GameObject[] bodyParts;
	/// <summary>
	/// Index of the next bodyParts entry DoBodyBox reveals.
	/// </summary>
	int bodyCount = 0;
	public AudioClip[] kingsounds;
	
	public GameObject attentionParticles;
	public int attentionParticleCount;
	/// <summary>
	/// Static flag set by DoQuitBottle and DoSexyReflections; while true Update still simulates
	/// water but skips look, crouch and grab handling.
	/// </summary>
	public static bool busy = false;
	
	private void Start() 
	{
		Instance = this;
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
		cam = Camera.main;
	}
	
	private void Awake()
	{
		// Physics.gravity is a global setting that persists across scene loads, so a flip from
		// DoNoGravity would otherwise carry into a reloaded scene.
		Physics.gravity = new Vector3(0, -9.81f, 0);
		busy = false;
		hairBallSpawned = false;
		initarmpos[0] = arms[0].transform.localPosition;
		initarmpos[1] = arms[1].transform.localPosition;
		initarmrot[0] = arms[0].transform.localEulerAngles;
		initarmrot[1] = arms[1].transform.localEulerAngles;
		
		// Clears the condensation to black at load; SetShowerState then fogs it white if the
		// shower starts on.
		colors = condensationTex.GetPixels();
		for (int i = 0; i < colors.Length; i++)
		{
			colors[i] = Color.black;
		}
		condensationTex.SetPixels(colors);
		condensationTex.Apply();
		
		SetShowerState();
	}
	
	/// <summary>
	/// Applies handleActive to the faucet, water effects, tray water and condensation. It plays a
	/// sound only when the state differs from the last call, so calling it again with the same
	/// state is silent.
	/// </summary>
	private void SetShowerState()
	{
		if (midasMode)
		{
			SetGold(faucet);
		}
		
		
		Transform t = faucet.transform;
		if (handleActive)
		{
			t.localRotation = Quaternion.Euler(-30, 270, 90);
		}
		else
		{
			t.localRotation = Quaternion.Euler(0, 270, 90);
		}
		
		// Each water object is driven by whichever it has: a ParticleSystem, else a legacy
		// ParticleEmitter, else its active flag.
		foreach (GameObject go in waterthings)
		{
			var particles = go.GetComponent<ParticleSystem>();
			if (particles != null)
			{
				particles.enableEmission = handleActive;
			}
			else
			{
				var emitter = go.GetComponent<ParticleEmitter>();
				if (emitter != null)
				{
					emitter.emit = handleActive;
				}
				else
				{
					go.SetActive(handleActive);
				}
			}
		}	
		
		if (handleActive)
		{
			// With gravity flipped the tray water stays hidden; DoNoGravity re-shows it when
			// gravity returns.
			if (!gravityFlipped)
			{
				showerBaseWater.SetActive(true);
			}
			for (int i = 0; i < colors.Length; i++)
			{
				colors[i] = Color.white;
			}
			condensationTex.SetPixels(colors);
			condensationTex.Apply();
			
		}
		
		// oldShowerState starts false, so an Awake call with the handle off plays nothing, while
		// one with the handle on plays the activation clip.
		if (handleActive != oldShowerState)
		{
			oldShowerState = handleActive;
			if (!handleActive)
			{
				waterDrops.Play();
			}
			else
			{
				waterDrops.Stop();
				asource.PlayOneShot(showerActivate);
			}
		}
	}
	
	/// <summary>
	/// Points the arm's local right axis at desiredPoint, then slides the whole arm so its tip
	/// lands exactly on that point. Starting from ArmReset keeps the rotation from compounding
	/// across frames.
	/// </summary>
	private void ArmTouch(int armNum, Vector3 desiredPoint)
	{
		ArmReset(armNum);
		
		GameObject arm = arms[armNum];
		
		Vector3 shoulderPos = arms[armNum].transform.position;
		Vector3 shoulderToTarget = desiredPoint - shoulderPos;
		
		Quaternion rot = Quaternion.FromToRotation(arm.transform.right, shoulderToTarget);
		arm.transform.rotation = rot * arm.transform.rotation;
		
		Vector3 diff = tips[armNum].transform.position - desiredPoint;
		arm.transform.position -= diff;
	}
	
	private void ArmReset(int armNum)
	{
		arms[armNum].transform.localPosition = initarmpos[1];
		arms[armNum].transform.localEulerAngles = initarmrot[1];
	}
	
	
	public float holdDist = 1;
	/// <summary>
	/// Grabs target by making its Rigidbody kinematic and parenting it to the camera at holdDist
	/// ahead. Soap is the exception: it gets an upward-biased random impulse and is never held.
	/// </summary>
	private void PickUp(GameObject target)
	{
		var col = target.GetComponent<Collider>();
		var rb = target.GetComponent<Rigidbody>();
		if (target.name == "soap")
		{
			// special case! pick up the soap and it goes flying.
			if (midasMode)
				SetGold(target);
			
			Vector3 randVec = Random.onUnitSphere;
			// Forcing y positive keeps the soap's random launch direction in the upper hemisphere.
			randVec.y = Mathf.Abs(randVec.y);
			rb.AddForce( explosiveForce * randVec, ForceMode.Impulse);
			asource.PlayOneShot(soapPickUp);
			
			return;
		}
		asource.PlayOneShot(pickUpClip, 0.1f);
		
		bool wasKin = rb.isKinematic;
		rb.isKinematic = true;
		target.transform.parent = cam.transform;
		target.transform.localEulerAngles = new Vector3(-90, 0, 90);
		
		if (target.name == "sexy_reflections")
		{
			outsidecam_rt.GetComponent<Camera>().enabled = true;
		}
		else if (target.name == "plughole_stopper")
		{
			// Lifting the stopper unplugs the tray, so Update starts draining the water.
			plugged = false;
		}
		
		target.transform.position = cam.transform.position + holdDist * cam.transform.forward;
		
		// Shifts the object so its centre of mass, not its pivot, sits at the hold point; a centre
		// 0.1 above the pivot moves the object 0.1 down.
		Vector3 com = rb.worldCenterOfMass;
		Vector3 comDiff = com - target.transform.position;
		
		target.transform.position -= comDiff;
		Debug.DrawLine(rb.worldCenterOfMass, target.transform.position, Color.cyan, 5);
		heldObject = target;
		
		if (midasMode)
			SetGold(heldObject);
		
		// blocked clears only if the hairball's body was kinematic when grabbed; DropHeldObject
		// makes it non-kinematic, so grabbing it again after a drop does not reach this branch.
		if (target.name == "hairball" && wasKin)
		{
			blocked = false;
		}
	}
	/// <summary>
	/// Called by name through Invoke 30 seconds after the first use of the shower handle.
	/// </summary>
	public void EnablePerson()
	{
		signPerson.SetActive(true);
	}
	/// <summary>
	/// Casts from the camera centre against layers 12, 13, 14 and 19 and acts on what the left
	/// mouse button does this frame. A hit on layer 19 stops the ray but triggers nothing here.
	/// </summary>
	private void DoRaycast()
	{
		Vector3 origin = cam.transform.position;
		Vector3 direction = cam.transform.forward;
		// Returns the wiping arm to rest every frame, so it only stays on the glass while the
		// button is held over it.
		ArmReset(1);
		RaycastHit hit;
		if (Physics.Raycast(origin, direction, out hit, 100, 1<<19 | 1<<14 | 1<<13 | 1<<12))
		{
			var lay = hit.collider.gameObject.layer;
			
			// bottle!
			if (lay == 12)
			{
				if (Input.GetMouseButtonDown(0))
				{
					PickUp(hit.transform.gameObject);
				}
			}
			// shower glass
			else if (lay == 13)
			{
				if (Input.GetMouseButton(0))
				{
					// Texture coordinates scale to pixels; for a 256-pixel square texture, UV
					// (0.25, 0.5) clears pixel (64, 128). Apply runs per wiped pixel, uploading
					// the whole texture each frame of wiping.
					Vector2 pixelUV = hit.textureCoord;
					pixelUV.x *= condensationTex.width;
					pixelUV.y *= condensationTex.height;
					int x = (int)pixelUV.x;
					int y = (int)pixelUV.y;
					condensationTex.SetPixel(x, y, Color.black);
					condensationTex.Apply();
					
					ArmTouch(1, hit.point);
				}
			}
			// shower handle
			else if (lay == 14)
			{
				if (hit.collider.name == "showerHandle")
				{
					if (Input.GetMouseButtonDown(0))
					{
						handleActive = !handleActive;
						// Resetting the wipe row lets the water clear the glass again after
						// SetShowerState refogs it.
						lastHeightwipe = -1;
						// Only the first toggle schedules EnablePerson, because showerActivated is
						// set true below.
						if (!showerActivated)
						{
							this.Invoke("EnablePerson", 30f);
							overflow.enableEmission = false;
						}
						else 
						{
							// Overflow starts immediately only when turning the shower on with the
							// tray already full.
							if (handleActive && showerBaseWater.transform.localPosition.y >= waterYMax)
							{
								overflow.enableEmission = true;
							}
							else
							{
								overflow.enableEmission = false;
							}
						}
						
						if (!handleActive)
						{
							overflow.enableEmission = false;
						}
						
						showerActivated = true;
						SetShowerState();
					}
				}
				else if (hit.collider.name.Contains("poo") || hit.collider.name == "seed")
				{
					if (Input.GetMouseButtonDown(0))
					{
						PickUp(hit.transform.gameObject);
					}
				}
			}
		}
	}
	
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.LoadLevel("TitleScene");
		}
		
		
		waterSplashParticles.enableEmission = handleActive;
		
		// Water simulation by plug and handle state: plugged and running fills to waterYMax and
		// then overflows; unplugged and running drains and spawns the hairball once; with the
		// handle off and unplugged it drains, and hides the water at waterYMin unless blocked.
		// Plugged with the handle off leaves the level unchanged.
		if (showerBaseWater.activeSelf)
		{
			if (plugged && handleActive)
			{
				if (showerBaseWater.transform.localPosition.y < waterYMax)
				{
					showerBaseWater.SetActive(true);
					showerBaseWater.transform.localPosition += Vector3.up * Time.deltaTime * waterFillSpeed;
					overflow.enableEmission = false;
				}
				else
				{
					overflow.enableEmission = handleActive;
				}
			}
			else if (!plugged && handleActive)
			{
				showerBaseWater.SetActive(true);
				if (showerBaseWater.transform.localPosition.y > waterYMin)
				{
					showerBaseWater.SetActive(true);
					showerBaseWater.transform.localPosition -= (Time.deltaTime * waterDrainSpeed) * Vector3.up;
				}
				
				plugHoleTarget.SetActive(true);
				// Setting blocked with the hairball means the drain no longer empties the tray
				// when the shower is off, until the hairball is picked up.
				if (!hairBallSpawned && !plugged)
				{
					hairBallSpawned = true;
					blocked = true;
					var hb = Instantiate(hairballPrefab, plugHoleTarget.transform.position, Quaternion.identity);
					hb.name = "hairball";
				}
			}
			else if (!plugged)
			{
				if (blocked)
				{
					// While blocked, the level steps down when above waterYMin and up when at or
					// below it, so it hovers at waterYMin instead of being hidden.
					if (showerBaseWater.transform.localPosition.y > waterYMin)
					{
						showerBaseWater.SetActive(true);
						showerBaseWater.transform.localPosition -= Time.deltaTime * waterDrainSpeed * Vector3.up;
					}
					else
					{
						showerBaseWater.SetActive(true);
						showerBaseWater.transform.localPosition += Time.deltaTime * waterFillSpeed * Vector3.up;	
					}
				}
				else
				{
					overflow.enableEmission = false;
					if (showerBaseWater.transform.localPosition.y > waterYMin)
					{
						showerBaseWater.SetActive(true);
						showerBaseWater.transform.localPosition -= Time.deltaTime * waterDrainSpeed * Vector3.up;
					}
					else
					{
						showerBaseWater.SetActive(false);
					}
				}
			}
			
			
			bool oldBlur = blur.enabled;
			// Underwater means the camera is below the water surface's world height; blur, vortex,
			// low-pass and reverb all follow that one test.
			blur.enabled = cam.transform.position.y < showerBaseWater.transform.position.y;
			vortex.enabled = blur.enabled;
			// Going under the water ends midas mode and restores normal skin.
			if (blur.enabled && midasMode)
			{
				midasMode = false;
				asource.PlayOneShot(unMidas);
				SetSkinMat(skinMat);
			}
			amixer.SetFloat("lpf", blur.enabled ? 15 : 22000);
			reverbzone.reverbPreset = blur.enabled ? AudioReverbPreset.Underwater : AudioReverbPreset.Bathroom;
			// Comparing with last frame's blur state plays each transition clip once per crossing.
			if (!oldBlur && blur.enabled)
			{
				asource.PlayOneShot(waterTransitionTo);
			}
			else if (oldBlur && !blur.enabled)
			{
				asource.PlayOneShot(waterTransitionFrom);
			}
			
			if (showerBaseWater.activeSelf)
			{
				float ht = showerBaseWater.transform.localPosition.y;
				// Maps the water height to a texture row; with the default limits and a 256-row
				// texture, ht = -2.85 gives (2.62 / 5.24) * 256 = 128.
				float height01 = (ht - glassStartMin) / (glassStartMax - glassStartMin);
				height01 *= condensationTex.height;
				int heightInTexture = Mathf.RoundToInt(height01);
				// Only rows above lastHeightwipe are cleared, so each row is painted once per wipe
				// cycle and a falling level leaves the glass as it is.
				if (heightInTexture >= 0 && heightInTexture > lastHeightwipe)
				{
					for (int y = Mathf.Max(lastHeightwipe, 0); y <= heightInTexture; y++)
					{
						for (int x = 0; x < condensationTex.width; x++)
						{
							condensationTex.SetPixel(x, y, Color.black);
						}
					}
					lastHeightwipe = heightInTexture;
					condensationTex.Apply();
				}
			}
		}
		else
		{
			blur.enabled = false;
			vortex.enabled = blur.enabled;
			
			amixer.SetFloat("lpf", blur.enabled ? 15 : 22000);
			reverbzone.reverbPreset = blur.enabled ? AudioReverbPreset.Underwater : AudioReverbPreset.Bathroom;
		}
		
		if (busy)
			return;
		
		
		
		
		// Re-locked every frame so the cursor stays captured after focus changes.
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
		
		Vector2 mouseMove = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
		mouseMove *= movMultiplier;
		mouseMove *= mouseSensitivity;
		
		// Axis input is scaled by deltaTime, while mouse deltas are used per frame as given.
		Vector2 joyMove = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
		joyMove.x *= turnSpeed;
		joyMove.y *= crouchSpeed;		
		joyMove *= Time.deltaTime;
		
		x += mouseMove.x;
		// When the body turns the same way the head already looks, the head yaw is pulled back by
		// the body turn so the gaze stays put; x = 20 with joyMove.x = 2 and turnCompensate 1
		// gives 18.
		if (Mathf.Sign(joyMove.x) == Mathf.Sign(x))
		{
			x -= joyMove.x * turnCompensate;
		}
		x = Mathf.Clamp(x, -xMax, xMax);
		y += mouseMove.y;
		y = Mathf.Clamp(y, yMin, yMax);
		
		neckRoll += (mouseMove.x / turnSpeed) * rollSpeed;
		neckRoll = Mathf.Clamp(neckRoll, -maxRoll, maxRoll);
		
		turnAmount += joyMove.x;
		crouchiness += joyMove.y;
		crouchiness = Mathf.Clamp01(crouchiness);
		
		if (!pooped)
		{
			// Spawns one dropping on reaching full crouch; pooped blocks another until crouchiness
			// falls below 0.6. With poopCount starting at 0, the fourth, seventh, tenth and so on
			// are seeded.
			if (crouchiness == 1.0f)
			{
				pooped = true;
				GameObject poopyPrefab = poopPrefab;
				if (poopCount > 0 && poopCount % 3 == 0)
				{
					poopyPrefab = poop_seededPrefab;
				}
				var poop = Instantiate(poopyPrefab, poopSpawn.transform.position, poopSpawn.transform.rotation);
				poopCount++;
				if (poopyPrefab == poopPrefab)
				{
					poop.name = "poop" + poopCount;
					asource.PlayOneShot(poopClip);
				}
				else
				{
					poop.name = "poop_seeded";
					asource.PlayOneShot(poopClip2);	
				}
				if (midasMode)
					SetGold(poop);
			}
		}
		if (crouchiness < 0.6f)
		{
			pooped = false;
		}
		
		// Splits crouchiness into four animator layer weights across thirds; crouchiness 0.2 gives
		// stand 0.4 and hold 0.6, 0.5 gives hold 1 and crouch 0.5, and 0.8 gives hold 0.6, crouch
		// 1 and squat 0.4.
		float ho = Mathf.Clamp01(crouchiness * 3);
		float la = 1 - ho;
		float cr = Mathf.Clamp01(crouchiness * 3 - 1);
		float squ = Mathf.Clamp01(crouchiness * 3 - 2);
		ho -= squ;
		
		animator.SetLayerWeight(0, la);
		animator.SetLayerWeight(1, ho);
		animator.SetLayerWeight(2, cr);
		animator.SetLayerWeight(3, squ);
		
		bodyContainer.transform.rotation = Quaternion.Euler(0, turnAmount, 0); 

		SetPosition();
		
		if (heldObject == null)
		{
			DoRaycast();
		}
		else
		{
			DoHeldObject();
			
		}
		
		// Runs after the grab or drop handling, so it sees heldObject as already updated this
		// frame.
		RotateHeldObject();
		
		if (buoyancy.shower_surprise_fish.enableEmission ||
		    buoyancy.shower_surprise_spiders.enableEmission)
		{
			if (!showerBaseWater.activeSelf)
			{
				buoyancy.shower_surprise_fish.enableEmission = false;
				buoyancy.shower_surprise_spiders.enableEmission = true;
			}
			// While either surprise emitter runs, this check picks the one that emits: fish while
			// spiderBottle is inside the water area, spiders otherwise.
			if (waterArea.bounds.Contains(spiderBottle.transform.position))
			{
				//spider/fish switch over
				//spiders->fish
				buoyancy.shower_surprise_fish.enableEmission = true;
				buoyancy.shower_surprise_spiders.enableEmission = false;
			}
			else
			{
				//fish->spiders
				buoyancy.shower_surprise_fish.enableEmission = false;
				buoyancy.shower_surprise_spiders.enableEmission = true;
			}
		}
	}
	
	/// <summary>
	/// Ending sequence: freezes control, releases the bottle, flies the camera to the shower top as
	/// goo rises, then fades out and quits about 35 seconds later.
	/// </summary>
	IEnumerator DoQuitBottle()
	{
		risingGoo.SetActive(true);
		busy = true;
		heldObject.transform.parent = null;
		yield return new WaitForSeconds(0.5f);
		heldObject.GetComponent<BottleStuff>().particles.enableEmission = true;
		yield return new WaitForSeconds(0.5f);
		
		// Adds layer 8 to the camera's culling mask so objects on that layer start rendering for
		// the ending.
		cam.cullingMask |= 1<<8;
		iTween.MoveTo(cam.gameObject, showerTop.position, 4);
		iTween.LookTo(cam.gameObject, Vector3.down, 4);
		yield return new WaitForSeconds(4);
		iTween.ShakeRotation(cam.gameObject, Vector3.one * 5, 9);
		iTween.CameraFadeAdd();
		iTween.MoveTo(risingGoo, showerTop.transform.position - Vector3.up, 15f);
		yield return new WaitForSeconds(6);
		iTween.CameraFadeTo(1, 24);
		yield return new WaitForSeconds(24);
		
		Application.Quit();
	}
	
	/// <summary>
	/// Fires one glob out of the bottle's opening. With count zero it returns before clearing open,
	/// so the bottle stays open and the next right-click drops it.
	/// </summary>
	IEnumerator DoGreenGlob()
	{
		var bs = heldObject.GetComponent<BottleStuff>();
		if (bs.count == 0)
		{
			yield break;
		}
		bs.open = false;
		
		var gg = Instantiate(greenGlobPrefab, bs.opening.transform.position, bs.opening.transform.rotation);
		var rb = gg.GetComponent<Rigidbody>();
		
		rb.AddForce(gg.transform.forward * globForce, ForceMode.Acceleration);
		yield break;
	}
	
	IEnumerator DoExfoliate()
	{
		var bs = heldObject.GetComponent<BottleStuff>();
		bs.open = false;
		bs.particles.Emit(40);
		// Strips one piece of the player's own hierarchy per use, since StripSkin stops at the
		// first renderer it converts.
		StripSkin(gameObject);
		yield break;
	}
	
	/// <summary>
	/// Depth-first search that swaps the first eligible renderer to exfoliateMaterial, tags it
	/// EXFOLIATED and returns true. Objects tagged NOGOLD, GOLD or EXFOLIATED are skipped along
	/// with all their children, and particle renderers are never changed.
	/// </summary>
	public bool StripSkin(GameObject go)
	{
		if (go.tag == "NOGOLD" || go.tag == "GOLD" || go.tag == "EXFOLIATED")
		{
			return false;
		}
		
		Renderer rend = go.GetComponent<Renderer>();
		if (rend != null && rend.GetType() != typeof(ParticleSystemRenderer))
		{
			if (rend.sharedMaterial != exfoliateMaterial)
			{
				rend.sharedMaterial = exfoliateMaterial;
				go.tag = "EXFOLIATED";
				skinParticles.transform.position = go.transform.position;
				skinParticles.Emit(10);	
			
				return true;
			}
		}
	
		foreach (Transform child in go.transform)
		{
			if (StripSkin(child.gameObject))
			{
				return true;
			}
		}
		return false;
	}
	
	 IEnumerator DoBiggerer()
	{
		var bs = heldObject.GetComponent<BottleStuff>();
		bs.open = false;
		// Each use grows the object by 10 percent, so after nine uses it is about 2.36 times its
		// start size.
		heldObject.transform.localScale *= 1.1f;
		
		scalecount++;
		if (scalecount == 10)
		{
			Instantiate(explosionPrefab, heldObject.transform.position, heldObject.transform.rotation);
			heldObject.GetComponent<Rigidbody>().AddExplosionForce(scaleExplodeStrength, heldObject.transform.position, 10, 1);
			// After Destroy takes effect at the end of the frame, heldObject compares equal to
			// null, so Update returns to raycasting.
			Destroy(heldObject);
			iTween.ShakeRotation(cam.gameObject, 10 * Vector3.one, 1);
		}
		yield break;
	}
	
	IEnumerator DoNervousEnergy()
	{
		var bs = heldObject.GetComponent<BottleStuff>();
		listlessness++;
		// The first seven uses emit particles and step the animator; later uses do nothing. open
		// is not cleared here, and DoHeldObject's open branch keeps a nervous_energy bottle in
		// hand rather than dropping it.
		if (listlessness < 8)
		{
			bs.particles.Emit(20);
			animator.SetInteger("listlessness", listlessness);
		}
		yield break;
	}
	
	/// <summary>
	/// Cinematic: turns the bottle to face the camera, pushes the camera in to the bottle's
	/// targets, cross-fades to the outside camera, then glides that camera back to the player's
	/// saved pose and field of view before restoring normal play.
	/// </summary>
	IEnumerator DoSexyReflections()
	{
		var bs = heldObject.GetComponent<BottleStuff>();
		doorDongs.SetActive(true);
		
		busy = true;
		
		outsidecam_rt.GetComponent<Camera>().enabled = false;
		
		heldObject.transform.parent = null;
		iTween.RotateTo(heldObject, Quaternion.LookRotation(-cam.transform.forward, cam.transform.up).eulerAngles, 0.5f);
		
		yield return new WaitForSeconds(0.5f);
		
		// Saved here so the player's camera can be put back after the push-in moves it.
		Vector3 oldCamPos = cam.transform.position;
		Quaternion oldCamRot = cam.transform.rotation;
		
		// Stops the RotateTo tween and any other running tweens before starting the camera moves.
		iTween.Stop();
		
		iTween.MoveTo(cam.gameObject, bs.initTarget.transform.position, 0.3f);
		yield return new WaitForSeconds(0.3f);
		iTween.Stop();
		
		iTween.MoveTo(cam.gameObject, bs.initTarget_zoomed.transform.position, 0.4f);
		yield return new WaitForSeconds(0.4f);
		
		Camera outsidecam = outsidecam_live.GetComponent<Camera>();
		
		float fromfov = outsidecam.fieldOfView;
		float tofov = cam.fieldOfView;
		
		Vector3 fromPos = outsidecam_live.transform.position;
		Quaternion fromRot = outsidecam_live.transform.rotation;
		
		//transition shot
		
		ScreenWipe sw = GetComponent<ScreenWipe>();
		StartCoroutine(sw.CrossFadePro(cam, outsidecam, 0.1f));
		yield return new WaitForSeconds(0.1f);
		outsidecam_live.SetActive(true);
		cam.transform.position = oldCamPos;
		cam.transform.rotation = oldCamRot;

		Vector3 toPos = cam.transform.position;
		Quaternion toRot = cam.transform.rotation;
		
		float timer = 0;
		
		// Linear blend over about one second; timer is clamped so the last frame lands exactly on
		// the player's pose. With FOV 30 to 60, timer 0.5 gives 45.
		while (timer < 1)
		{
			timer += Time.deltaTime;
			timer = Mathf.Clamp01(timer);
			
			outsidecam.fieldOfView = fromfov + (timer * (tofov - fromfov));
			outsidecam.transform.position = Vector3.Lerp(fromPos, toPos, timer);
			outsidecam.transform.rotation = Quaternion.Slerp(fromRot, toRot, timer);
			yield return 0;
		}
		
		busy = false;
		heldObject.transform.parent = cam.transform;
		heldObject.GetComponent<BottleStuff>().open = false;
		
		
		outsidecam.gameObject.SetActive(false);
		// Returns the outside camera to its starting pose and FOV so the next use starts from the
		// same shot.
		outsidecam.transform.position = fromPos;
		outsidecam.transform.rotation = fromRot;
		outsidecam.fieldOfView = fromfov;
		cam.gameObject.SetActive(true);
		outsidecam_rt.GetComponent<Camera>().enabled = true;

		yield break;
	}
	public IEnumerator DoPineappleBottle()
	{
		var pb = Instantiate(pineapplebottlebrokenprefab, heldObject.transform.position, heldObject.transform.rotation);
		var pineapple = Instantiate(pineapplePrefab, pb.transform.position, pb.transform.rotation);
		// Named full_pineapple so that holding it and right-clicking routes through TryOpen to
		// DoFullPineapple.
		pineapple.name = "full_pineapple";
		pineapple.transform.GetComponent<Rigidbody>().AddExplosionForce(3f, pineapple.transform.position, 3f);
		Destroy(heldObject);
		
		if (midasMode)
		{
			SetGold(pineapple);
			SetGold(pb);
		}
		
		yield break;
	}
	
	public IEnumerator DoFullPineapple()
	{
		var newgo = Instantiate(splitPineapplePrefab, heldObject.transform.position, heldObject.transform.rotation);
		// Scaled to 0.13 of the split prefab's size.
		newgo.transform.localScale = newgo.transform.localScale  * 0.13f;
		Destroy(heldObject);
		
		asource.PlayOneShot(pineappleCrush);
		
		if (midasMode)
		{
			SetGold(newgo);
		}
		
		yield break;
	}
	
	IEnumerator DoSexyHair()
	{
		heldObject.GetComponent<BottleStuff>().open = false;
		sexyhair.SetActive(!sexyhair.activeSelf);
		heldObject.GetComponent<BottleStuff>().particles.enableEmission = sexyhair.activeSelf;
		yield break;
	}
	
	IEnumerator DoShowerSurprise()
	{
		// Emission is switched on before the drop, so the bottle keeps emitting after leaving the
		// hand.
		heldObject.GetComponent<BottleStuff>().particles.enableEmission = true;
		DropHeldObject();
		yield break;
	}
	
	/// <summary>
	/// Gives every listed skin renderer mat and clears its GameObject tag, which lets StripSkin act
	/// on the skin again after a gold or exfoliated state.
	/// </summary>
	void SetSkinMat(Material mat)
	{
		foreach (Renderer rend in skinObjects)
		{
			rend.sharedMaterial = mat;
			rend.tag = "Untagged";
		}
	}
	
	/// <summary>
	/// Recursively gives go and its children the gold material and metal physic material. A NOGOLD
	/// or GOLD tag stops the recursion at that object, so an already gold tree is not walked twice;
	/// particle renderers keep their material.
	/// </summary>
	public void SetGold(GameObject go)
	{
		if (go.tag == "NOGOLD" || go.tag == "GOLD")
		{
			return;
		}
		
		go.tag = "GOLD";
		Renderer rend = go.GetComponent<Renderer>();
		if (rend != null 
		    && rend.GetType() != typeof(ParticleSystemRenderer))
		{
			rend.sharedMaterial = goldMat;
		}
		Collider col = go.GetComponent<Collider>();
		if (col != null)
		{
			col.material = metalPM;
		}
		
		foreach (Transform child in go.transform)
		{
			SetGold(child.gameObject);
		}
	}
	
	IEnumerator DoMidas()
	{
		heldObject.GetComponent<BottleStuff>().open = false;
		midasMode = true;
		
		SetGold(heldObject);
		SetSkinMat(goldMat);
			
		yield break;	
	}
	
	IEnumerator DoNoGravity()
	{
		heldObject.GetComponent<BottleStuff>().particles.enableEmission = true;
		
		// Gravity is global, so the flip affects every rigidbody in the scene and lasts until the
		// next use or a scene load.
		Physics.gravity = -Physics.gravity;
		gravityFlipped = !gravityFlipped;
		
		AudioSource.PlayClipAtPoint(gravityFlipped ? gravityDown : gravityUp, transform.position);
		
		heldObject.GetComponent<BottleStuff>().open = false;
		
		// With gravity flipped the water is hidden and reset to its lowest level; it reappears
		// only if the shower is running when gravity returns.
		if (gravityFlipped)
		{
			showerBaseWater.SetActive(false);
			Vector3 pos = showerBaseWater.transform.localPosition;
			pos.y = waterYMin;
			showerBaseWater.transform.localPosition = pos;
		}
		else if (handleActive)
		{
			showerBaseWater.SetActive(true);
		}
		
		yield break;	
	}
	/// <summary>
	/// Clears the trail by setting time to -1 for one frame and then restoring it. If time is
	/// already negative, a clear is pending, and the early exit keeps -1 from being saved as the
	/// restore value.
	/// </summary>
	IEnumerator resetTrailRenderer(TrailRenderer tr)
	{
		float oldtime = tr.time;
		if (oldtime < 0)
		{
			yield break;
		}
		
		tr.time = -1;
	
		yield return new WaitForEndOfFrame();
		
		tr.time = oldtime;
	}
	public float harpoonForce = 1f;
	IEnumerator DoHarpoon()
	{
		var bs = heldObject.GetComponent<BottleStuff>();
		bs.open = false;
		harpoon.SetActive(true);
		harpoon.transform.position = bs.harpoonStartPos.transform.position;
		harpoon.transform.rotation = bs.harpoonStartPos.transform.rotation;
	
		Rigidbody rb = harpoon.GetComponent<Rigidbody>();
		// Zeroing both velocities makes every launch start from rest regardless of the harpoon's
		// last flight.
		rb.velocity = Vector3.zero;
		rb.angularVelocity = Vector3.zero;
		rb.AddForce(-harpoon.transform.forward * harpoonForce, ForceMode.Acceleration);
		
		harpoon.GetComponent<HarpoonRB>().ignore = false;
		
		TrailRenderer tr = harpoon.GetComponent<TrailRenderer>();
		tr.enabled = true;
		StartCoroutine("resetTrailRenderer", tr);
		yield break;
	}
	
	IEnumerator DoHairCubed()
	{
		heldObject.GetComponent<BottleStuff>().open = false;
		reflections.SetActive(!reflections.activeSelf);
		heldObject.GetComponent<BottleStuff>().particles.enableEmission = reflections.activeSelf;
		yield break;
	}
	
	
	IEnumerator DoHimOrHer()
	{
		heldObject.GetComponent<BottleStuff>().open = false;
		heldObject.GetComponent<BottleStuff>().particles.enableEmission = true;
		
		// Any value other than 0 or 1 becomes 1; 0 and 1 become -1. So -1 and 1 alternate on each
		// use.
		if (sex == 0 || 
		    sex == 1)
		{
			sex = -1;
		}
		else
		{
			sex = 1;
		}
		
		if (sex == 0 || sex == -1)
		{
			foreach (GameObject go in femaleBits)
			{
				go.SetActive(false);
			}
		}
		else
		{
			foreach (GameObject go in femaleBits)
			{
				go.SetActive(true);
			}
		}
		
		if (sex == 0 || sex == 1)
		{
			foreach (GameObject go in maleBits)
			{
				go.SetActive(false);
			}
		}
		else
		{
			foreach (GameObject go in maleBits)
			{
				go.SetActive(true);
			}
		}		
		
		yield break;
	}
	
	IEnumerator DoBodyBox()
	{
		// Once every body part is shown, the box is simply thrown.
		if (bodyCount >= bodyParts.Length) 
		{
			DropHeldObject();
			yield break;
		}
		Attention(bodyParts[bodyCount].transform.position);
		bodyParts[bodyCount].SetActive(true);
		Destroy(heldObject);
		ambientMusic.PlayOneShot(kingMusic);
		bodyCount++;
		// One king sound per four parts shown: bodyCount 1 to 3 use index 0, 4 to 7 use index 1.
		int kingSoundIndex = bodyCount / 4;
		AudioSource.PlayClipAtPoint(kingsounds[kingSoundIndex], cam.transform.position);
		
		yield break;
	}
	
	/// <summary>
	/// Marks the bottle open and dispatches on the GameObject name. Coroutines start by method
	/// name, so a renamed Do* method no longer matches its case. Unlisted names are thrown instead.
	/// </summary>
	void TryOpen(BottleStuff bs, GameObject go)
	{
		if (bs != null)
		{
			bs.open = true;
		}
		
		switch (go.name)
		{
		case "body_box":
			StartCoroutine("DoBodyBox");
			break;

		case "exfoliate":
			StartCoroutine("DoExfoliate");
			break;

		case "biggerer":
			StartCoroutine("DoBiggerer");
			break;
		case "nervous_energy":
			StartCoroutine("DoNervousEnergy");
			break;
		case "reset_hair":
			// Reloads the main scene; Awake then resets gravity and the static flags.
			Application.LoadLevel("MainScene");
			break;
		case "green_glob":
			StartCoroutine("DoGreenGlob");
			break;
		case "sexy_reflections":
			StartCoroutine("DoSexyReflections");
			break;
		case "quit_bottle":
			StartCoroutine("DoQuitBottle");
			break;
		case "pineapple_bottle":
			StartCoroutine("DoPineappleBottle");
			break;
		case "full_pineapple":
			StartCoroutine("DoFullPineapple");
			break;
		case "sexy_hair":
			StartCoroutine("DoSexyHair");
			break;
		case "no_gravity":
			StartCoroutine("DoNoGravity");
			break;
		case "shower_surprise":
			StartCoroutine("DoShowerSurprise");
			break;
		case "harpoon_bottle":
			StartCoroutine("DoHarpoon");
			break;
		case "hair_cubed":
			StartCoroutine("DoHairCubed");
			break;
		case "midas_bottle":
			StartCoroutine("DoMidas");
			break;
		case "him_or_her":
			StartCoroutine("DoHimOrHer");
			break;
		default:
			DropHeldObject();
		break;
		}
	}
	
	/// <summary>
	/// Releases the held object half a unit ahead of the camera with an impulse along the view.
	/// With randomForce the direction is already scaled, so the impulse is explosiveForce squared
	/// (100 for the default 10) instead of explosiveForce.
	/// </summary>
	private void DropHeldObject(bool randomForce = false)
	{
		heldObject.transform.parent = null;
		asource.PlayOneShot(throwClip, 0.1f);
		// Turns the reflection render camera off on every drop; PickUp turns it on only for
		// sexy_reflections.
		outsidecam_rt.GetComponent<Camera>().enabled = false;
		Rigidbody rb = heldObject.GetComponent<Rigidbody>();
		rb.isKinematic = false;
		rb.transform.position = cam.transform.position + (cam.transform.forward * 0.5f);
		Vector3 randomVec = (randomForce) ? Random.onUnitSphere * explosiveForce : cam.transform.forward;
		rb.AddForce(explosiveForce * randomVec, ForceMode.Impulse);
			
		if (heldObject.name == "harpoon")
		{
			harpoon.GetComponent<HarpoonRB>().ignore = false;
		}
		heldObject = null;
	}
	
	/// <summary>
	/// Left-click throws what is held. Right-click on a bottle opens it or throws it if already
	/// open, then detaches any cap and toggles lid visuals. On other objects it splits droppings,
	/// removes other poo objects, opens a full pineapple or throws the object.
	/// </summary>
	private void DoHeldObject()
	{
		if (Input.GetMouseButtonDown(0))
		{
			DropHeldObject();
		}
		else if (Input.GetMouseButtonDown(1))
		{
			//if it's a bottle with lids then open it
				BottleStuff bs = heldObject.GetComponent<BottleStuff>();
				if (bs != null)
				{
					if (bs.audio != null)
					{
						bs.audio.GetComponent<AudioSource>().Play();
					}
					if (!bs.open)
					{
						// TryOpen runs before the cap and lid handling below, so those steps still
						// use bs even if the coroutine has dropped or destroyed the bottle.
						TryOpen(bs, heldObject);
					}
					else
					{
						if (heldObject.name != "nervous_energy")
						{
							DropHeldObject();
						}
					}
					
					if (bs.cap != null)
					{
						// The cap gets its own Rigidbody and is pushed out along the opening's up
						// axis; clearing bs.cap makes this happen only once per bottle.
						var unlidrb = bs.cap.AddComponent<Rigidbody>();
						unlidrb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
						unlidrb.transform.parent = null;
						unlidrb.AddForce(unlidspeed * bs.opening.transform.up, ForceMode.Acceleration);
						bs.cap = null;
					}
					
					if (bs.lidOpen != null)
					{
						bs.lidOpen.SetActive(!bs.lidOpen.activeSelf);
						// The lid visuals override the open flag: hiding the open lid closes the
						// bottle, so the next right-click opens it again.
						if (!bs.lidOpen.activeSelf)
						{
							bs.open = false;
						}
					}
					if (bs.lidClosed != null)
					{
						bs.lidClosed.SetActive(!bs.lidClosed.activeSelf);
					}
				}
				else 
				{
					// Names containing poop split into broken halves; other names containing poo
					// only puff particles and vanish. A held harpoon without BottleStuff ignores
					// right-click.
					if (heldObject.name.Contains("poop"))
					{
						PoopSplode(heldObject);
						heldObject = null;
					}
					else if (heldObject.name != "harpoon")
					{
						if (heldObject.name.Contains("poo"))
						{
							poopParticles.transform.position = heldObject.transform.position;
							poopParticles.Emit(10);
							Destroy(heldObject);
							heldObject = null;
						}
						else if (heldObject.name == "full_pineapple")
						{
							TryOpen(null, heldObject);
						}
						else
						{
							DropHeldObject();
						}
					}
				}
		}
	}
	
	/// <summary>
	/// Moves the shared attention particle system to pos and emits one burst there.
	/// </summary>
	private void Attention(Vector3 pos)
	{
		attentionParticles.transform.position = pos;
		var ps = attentionParticles.GetComponent<ParticleSystem>();
		ps.Emit(attentionParticleCount);
	}
	
	private void PoopSplode(GameObject poop)
	{
		asource.PlayOneShot(poopSplitClip);
		poopParticles.transform.position = poop.transform.position;
		Vector3 pos = poop.transform.position;
		Quaternion rot = poop.transform.rotation;
		if (poop.name == "poop_seeded")
		{
			GameObject broken = Instantiate( brokenpoop_seeded,
				pos, 
				rot);
			if (midasMode)
				SetGold(broken);
		}
		else
		{
			GameObject broken = Instantiate( brokenpoop, 
				pos, 
				rot);
			if (midasMode)
				SetGold(broken);
		}
		Destroy(poop);
	}
	public float rotSpeed = 1f;
	/// <summary>
	/// Turns the held object around the hold point by the scroll direction only, so any wheel
	/// movement gives the same rotSpeed degrees per second.
	/// </summary>
	private void RotateHeldObject()
	{
		if (heldObject == null)
		{
			return;
		}
		int rotDir = 0;
		
		if (Input.GetAxis("Mouse ScrollWheel") > 0f )
		{
			rotDir = 1;
		}
		else if (Input.GetAxis("Mouse ScrollWheel") < 0f) 
		{
			rotDir = -1;
		}
		else
		{
			rotDir = 0;
		}
		
		float amt = rotDir * rotSpeed * Time.deltaTime;
		
		// The harpoon bottle spins about its own negative up axis; everything else spins about the
		// camera's up axis.
		if (heldObject.name == "harpoon_bottle")
		{
			heldObject.transform.RotateAround(cam.transform.position + holdDist * cam.transform.forward,
				-heldObject.transform.up, amt);	
		}
		else
		{
			heldObject.transform.RotateAround(cam.transform.position + holdDist * cam.transform.forward,
				cam.transform.up, amt);	
		}
		// mouse wheel
	}
	
	/// <summary>
	/// Applies the clamped pitch to the neck and the yaw to the head; the body's yaw is set
	/// separately from turnAmount, which has no clamp.
	/// </summary>
	private void SetPosition()
	{
		neck.localRotation = Quaternion.Euler(y, 0, 0);
		head.localRotation = Quaternion.Euler(0, x, 0);
	}
	public Transform bodyContainer, neck, head;
}
