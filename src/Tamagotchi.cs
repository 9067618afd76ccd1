using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vuforia;

/// <summary>
/// A basic script that allows the Tamagotchi to interact with the player.
/// </summary>
public class Tamagotchi : MonoBehaviour, ITrackableEventHandler
{
	#region Public Variables
	/// <summary>
	/// Read from the parent in Start; if the parent has no TrackableBehaviour, no tracking events
	/// arrive, isVisible stays false and Evaluate never changes anything.
	/// </summary>
	protected TrackableBehaviour mTrackableBehaviour;

	#region Perfect values
	[RangedTooltipAttribute("Fertilizer", 0, 100)]
	public int fertilizer;
	[RangedTooltipAttribute("Water", 0, 100)]
	public int water;
	[RangedTooltipAttribute("Sun", 0, 100)]
	public int sun;
	[RangedTooltipAttribute("Happiness", 0, 100)]
	public int happiness;

	[Space(20)]
	public PlantSlot plantVisuals;
	/// <summary>
	/// The slot picks the PlayerPrefs key prefix, so the two plants keep separate saved states.
	/// </summary>
	public enum PlantSlot { First, Second };
	public GameObject[] meshes;

	private int visualFirstMeshIndex = 0;
	private int visualSecondMeshIndex = 0;
	private GameObject FirstMesh;
	private GameObject SecondMesh;
	#endregion

	#region Tint
	[Space(20)]
	public float red = 0f;
	public float green = 0f;
	public float blue = 0f;
	#endregion

    #region Mesh rotation
	[Space(10)]
    public float firstMeshRot = 0f;
    public float secondMeshRot = 0f;
	#endregion 

	#region Emojis and UI
	[Space(20)]
	public GameObject emoji;
	public GameObject UI;
	public GameObject growthBar;
	public GameObject colorPanel;
	public GameObject smoke;
	public GameObject infoPanel;
	#endregion
	#region Growth
	/// <summary>
	/// 100 means fully grown: the growth bar is swapped for the colour panel and tinting is
	/// allowed.
	/// </summary>
	[RangedTooltipAttribute("Current Growth", 0f, 100f)]
	public float currentGrowth = 0f;
	private bool isVisible = false;
	#endregion

	#region Sounds
	[Space(20)]
	public AudioClip buttonSound;
	public AudioClip smokeSound;
	#endregion
	#endregion

	#region Private variables

	#region Status (low or high)
	private bool lowFertilizer;
	private bool lowWater;
	private bool highWater;
	private bool lowSun;
	private bool highSun;
	#endregion

	/// <summary>
	/// Cooldown to show the status on click
	/// </summary>
	private float statusCoolDown;
	#endregion

	#region Public variables
	#region Safe Values
	[Space(20)]
	[RangedTooltipAttribute("Minimum safe Fertilizer", 0, 100)]
	public uint minSafeFertilizer = 30;

	[Space(10)]
	[RangedTooltipAttribute("Minimum safe Water", 0, 100)]
	public uint minSafeWater = 60;
	[RangedTooltipAttribute("Maximum safe Water", 0, 100)]
	public uint maxSafeWater = 100;

	[Space(10)]
	[RangedTooltipAttribute("Minimum safe Sun", 0, 100)]
	public uint minSafeSun = 40;
	[RangedTooltipAttribute("Maximum safe Sun", 0, 100)]
	public uint maxSafeSun = 75;
	#endregion
	#region Growth
	[Space(20)]
	public float minutesToGrowth = 30;
	public float evalEveryNSeconds = 30;
	#endregion
	#endregion

	/// <summary>
	/// Prefix for every saved key. It is set in InitTamagotchi, so nothing should be read or
	/// written before that runs.
	/// </summary>
	private string curPlant = string.Empty;

	// We will track here all the materials we are going to change. Everytime we click on a valid button (tint), we will change this. And the mesh color changes.
	private List<Material> meshMaterials = new List<Material>();
	// Same as meshMaterials, place in the same each one has its original value.
	private List<Color> originalColor = new List<Color>();
	#region Public methods
	private void Start()
	{
		// Registering makes OnTrackableStateChanged drive isVisible and the UI.
		mTrackableBehaviour = transform.parent.GetComponent<TrackableBehaviour>();
		if (mTrackableBehaviour)
		{
			mTrackableBehaviour.RegisterTrackableEventHandler(this);
		}
        // We register this class to the "listeners" of changes to the trackers in the scene.
		
		// The plant is only initialized here if the info panel has already been shown before.
		if (KeepDataBetweenScenes.Instance.GetMHPlantInfoShown())
		{
			infoPanel.SetActive(false);
			// On a first run InitTamagotchi is not called here, so the plant has no meshes until
			// it is called from elsewhere.
			InitTamagotchi();
		}
	}
	public void ResetTamagotchi()
	{
		GetComponent<AudioSource>().PlayOneShot(smokeSound);

	
		Destroy(FirstMesh);
		FirstMesh = null;
		Destroy(SecondMesh);
		SecondMesh = null;

        // This key list must match every key written in InitTamagotchi, Tint and Evaluate, or
        // stale values come back on the next init.
        PlayerPrefs.DeleteKey(curPlant + "mst");
        PlayerPrefs.DeleteKey(curPlant + "mnd");
        PlayerPrefs.DeleteKey(curPlant + "hap");
        PlayerPrefs.DeleteKey(curPlant + "sun");
        PlayerPrefs.DeleteKey(curPlant + "wat");
        PlayerPrefs.DeleteKey(curPlant + "fer");
        PlayerPrefs.DeleteKey(curPlant + "gro");
        PlayerPrefs.DeleteKey(curPlant + "red");
        PlayerPrefs.DeleteKey(curPlant + "gre");
        PlayerPrefs.DeleteKey(curPlant + "blu");
        PlayerPrefs.DeleteKey(curPlant + "fmr");
        PlayerPrefs.DeleteKey(curPlant + "smr");
		PlayerPrefs.Save();

        // Destroy every child except the first one.
        int childCount = transform.childCount;
        List<GameObject> toBeRemoved = new List<GameObject>();
        // Starts at 1 so the first child is kept. Children are collected first and destroyed
        // afterwards, so the loop never walks a changing child list.
        for (int i = 1; i < childCount; i++)
            toBeRemoved.Add(transform.GetChild(i).gameObject);
        foreach (GameObject go in toBeRemoved)
            Destroy(go);

        // The smoke is spawned after the cleanup loop so that loop does not remove it.
        Instantiate(smoke, new Vector3(0, 0, 0), Quaternion.identity, transform).GetComponent<Smoke>().Launch();
        fertilizer = 50;
		water = 50;
		sun = 50;
		happiness = 50;

		lowFertilizer = false;
		lowWater = false;
		highWater = false;
		lowSun = false;
		highSun = false;
		statusCoolDown = 0f;

		currentGrowth = 0f;
        
		growthBar.GetComponent<UnityEngine.UI.Scrollbar>().size = 0;

		visualFirstMeshIndex = 0;
		visualSecondMeshIndex = 0;
		firstMeshRot = 0;
		secondMeshRot = 0;
		red = 0f;
		green = 0f;
		blue = 0f;

		growthBar.SetActive(true);
		colorPanel.SetActive(false);


		// InitTamagotchi starts a new InvokeRepeating; without this cancel, Evaluate would run
		// twice per interval.
		CancelInvoke("Evaluate");
		InitTamagotchi();
	}
	public void InitTamagotchi()
	{
		colorPanel.SetActive(false);

		switch (plantVisuals)
		{
			case PlantSlot.First:
				curPlant = "MHPlantOne";
				break;

			case PlantSlot.Second:
				curPlant = "MHPlantTwo";
				break;
		}

        // Setting mesh indices as the ones we already have stored or, in case that dont exist, the random initial values.
		visualFirstMeshIndex = PlayerPrefs.GetInt(curPlant + "mst", UnityEngine.Random.Range(0, meshes.Length));
		PlayerPrefs.SetInt(curPlant + "mst", visualFirstMeshIndex);
		visualSecondMeshIndex = PlayerPrefs.GetInt(curPlant + "mnd", UnityEngine.Random.Range(0, meshes.Length));
		PlayerPrefs.SetInt(curPlant + "mnd", visualSecondMeshIndex);
		
		happiness = PlayerPrefs.GetInt(curPlant + "hap", 50);
		sun = PlayerPrefs.GetInt(curPlant + "sun", 50);
		water = PlayerPrefs.GetInt(curPlant + "wat", 50);
		fertilizer = PlayerPrefs.GetInt(curPlant + "fer", 50);
		currentGrowth = PlayerPrefs.GetFloat(curPlant + "gro", 0f);

		red = PlayerPrefs.GetFloat(curPlant + "red", 0);
		green = PlayerPrefs.GetFloat(curPlant + "gre", 0);
		blue = PlayerPrefs.GetFloat(curPlant + "blu", 0);

		// Random rotation in degrees, saved right away so the plant faces the same way in later
		// sessions.
		firstMeshRot = PlayerPrefs.GetFloat(curPlant + "fmr", UnityEngine.Random.Range(0f, 360f));
		secondMeshRot = PlayerPrefs.GetFloat(curPlant + "smr", UnityEngine.Random.Range(0f, 360f));
		PlayerPrefs.SetFloat(curPlant + "fmr", firstMeshRot);
		PlayerPrefs.SetFloat(curPlant + "smr", secondMeshRot);

		infoPanel.SetActive(false);
		// Marks the panel as seen so that Start initializes the plant directly next time.
		KeepDataBetweenScenes.Instance.SetMHPlantInfoShown(true);        
		PlayerPrefs.Save();

        

        // We have different setup on the color panel if plant still has growing to grow.
		if (currentGrowth < 100)
		{
			growthBar.SetActive(true);
			colorPanel.SetActive(false);
		}
		else
		{
			growthBar.SetActive(false);
			colorPanel.SetActive(true);
		}

		// Init meshes and sets them the values as expected.
		FirstMesh = Instantiate(meshes[visualFirstMeshIndex], new Vector3(0, 0, 0), Quaternion.identity, transform);
		FirstMesh.transform.localScale = new Vector3(1, 1, 1);
		FirstMesh.transform.localPosition = new Vector3(0, 0, 0);
		FirstMesh.transform.localRotation = Quaternion.Euler(0, firstMeshRot, 0);
		// Every mesh prefab needs a SkinnedMeshRenderer. Blend shape 0 stays at full weight until
		// Evaluate sets "Small" and "Sad" by name.
		FirstMesh.GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, 100f);

		SecondMesh = Instantiate(meshes[visualSecondMeshIndex], new Vector3(0, 0, 0), Quaternion.identity, transform);
		SecondMesh.transform.localScale = new Vector3(1, 1, 1);
		SecondMesh.transform.localPosition = new Vector3(0, 0, 0);
		SecondMesh.transform.localRotation = Quaternion.Euler(0, secondMeshRot, 0);
		SecondMesh.GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, 100f);

		// Must run after both meshes exist and before Tint, because Tint pairs materials and
		// original colours by index.
		PopulateMaterials();
		// Initial tinting
		Tint(FertilizerType.None);

		// The first evaluation runs immediately, then one runs every evalEveryNSeconds.
		InvokeRepeating("Evaluate", 0f, evalEveryNSeconds);
	}

	private void PopulateMaterials()
	{
		meshMaterials = new List<Material>();
		originalColor = new List<Color>();

		// Renderer.materials gives this renderer its own material instances, so tinting does not
		// change the shared assets.
		foreach (Material m in FirstMesh.GetComponent<Renderer>().materials)
			meshMaterials.Add(m);
		foreach (Material m in SecondMesh.GetComponent<Renderer>().materials)
			meshMaterials.Add(m);

        // originalColor[i] belongs to meshMaterials[i]. Tint always starts from these, so offsets
        // never compound.
        foreach (Material mat in meshMaterials)
			originalColor.Add(mat.color);

	}
	
	/// <summary>
	/// Implementation of the ITrackableEventHandler function called when the
	/// tracking state changes.
	/// </summary>
	public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
	{
        // When tracker changes.
		if (newStatus == TrackableBehaviour.Status.DETECTED ||
			newStatus == TrackableBehaviour.Status.TRACKED ||
			newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
		{
			OnTrackingFound();
		}
        else if (previousStatus == TrackableBehaviour.Status.TRACKED && newStatus == TrackableBehaviour.Status.NOT_FOUND)
		{
			OnTrackingLost();
		}
		else
		{
			// Any status other than detected, tracked or extended tracked ends here or in the
			// branch above, and both hide the UI.
			OnTrackingLost();
		}
	}

	/// <summary>
	/// This method is called when tracking is found
	/// </summary>
	protected virtual void OnTrackingFound()
	{
		isVisible = true;
		UI.SetActive(true);
		if (!KeepDataBetweenScenes.Instance.GetMHPlantInfoShown())
			infoPanel.SetActive(true);
		if (currentGrowth < 100)
		{
			colorPanel.SetActive(false);
		}
		else
		{
			colorPanel.SetActive(true);
		}
	}
	/// <summary>
	/// This method is called when the tracking is lost
	/// </summary>
	protected virtual void OnTrackingLost()
	{
		isVisible = false;
		UI.SetActive(false);
		infoPanel.SetActive(false);
	}

	private void Update()
	{
		// Counts seconds since the last ShowStatus. It gates ShowStatus at 2 s and the coloured
		// fertilizers at 0.5 s.
		statusCoolDown += UnityEngine.Time.deltaTime;

        // La UI no se esconde con el bool que realmente guarda que se contrajo, sino con que si el sharepanel
        // esta en pantalla.
        if (KeepDataBetweenScenes.Instance.GetSharePanel())
			UI.SetActive(false);
		else if (isVisible)
			UI.SetActive(true);
	}

	/// <summary>
	/// This method is called when the plant is clicked (to show its status)
	/// </summary>
	private IEnumerator OnMouseDown()
	{

		ShowStatus();
		yield return null;
	}

	/// <summary>
	/// Show the plant status, through several emojis
	/// </summary>
	public void ShowStatus()
	{
		// Clicks within 2 s of the last display do nothing, including the happiness bump.
		if (statusCoolDown > 2)
		{
			// Not clamped here; Evaluate clamps happiness to 0..100 on its next run.
			happiness++;
			Instantiate(emoji, new Vector3(0, 0, 0), Quaternion.identity, transform).GetComponent<Emoji>().Launch(Emoji.EmojiType.Face, happiness);
			Instantiate(emoji, new Vector3(0, 0, 0), Quaternion.identity, transform).GetComponent<Emoji>().Launch(Emoji.EmojiType.Water, water);
			Instantiate(emoji, new Vector3(0, 0, 0), Quaternion.identity, transform).GetComponent<Emoji>().Launch(Emoji.EmojiType.Fertilizer, fertilizer);
			Instantiate(emoji, new Vector3(0, 0, 0), Quaternion.identity, transform).GetComponent<Emoji>().Launch(Emoji.EmojiType.Sun, sun);
			statusCoolDown = 0f;
		}
	}
	public void AddWater()
	{
		GetComponent<AudioSource>().PlayOneShot(buttonSound);
		water += 5;
		water = Mathf.Clamp(water, 0, 100);
		if (sun > maxSafeSun)
		{
			sun -= 1;
		}
		ShowStatus();
	}
	public void AddSun()
	{
		GetComponent<AudioSource>().PlayOneShot(buttonSound);
		sun += 5;
		sun = Mathf.Clamp(sun, 0, 100);
		if (water > maxSafeWater)
		{
			water -= 1;
		}
		ShowStatus();
	}

	public void AddFertilizer()
	{
		GetComponent<AudioSource>().PlayOneShot(buttonSound);
		AddFertilizer(FertilizerType.None);
		ShowStatus();
	}

	public void AddFertilizerRed()
	{
		// Only ShowStatus resets the cooldown. This therefore blocks taps within half a second of
		// a status display, not repeated taps.
		if (statusCoolDown > 0.5f)
		{
			AddFertilizer(FertilizerType.Red);
		}
	}

	public void AddFertilizerGreen()
	{
		if (statusCoolDown > 0.5f)
		{
			AddFertilizer(FertilizerType.Green);
		}
	}

	public void AddFertilizerBlue()
	{
		if (statusCoolDown > 0.5f)
		{
			AddFertilizer(FertilizerType.Blue);
		}
	}

	public void AddFertilizer(FertilizerType f)
	{
		// Not capped here; Evaluate caps fertilizer at 100. While fertilizer is at or above 100,
		// each dose costs one water.
		fertilizer += 5;
		if(fertilizer >= 100)
		{
			water--;
		}

		if (f != FertilizerType.None)
			Tint(f);
	}

	/// <summary>
	/// Tint the plant, it changes the status too.
	/// </summary>
	public void Tint(FertilizerType f)
	{
		switch (f)
		{
			case FertilizerType.None:
				break;
			case FertilizerType.Red:
				// Each tint adds 0.05 to one channel and takes 0.025 from the other two. From
				// zero, 10 red taps give red 0.5 and green and blue -0.25.
				red += 0.05f;
				green -= 0.025f;
				blue -= 0.025f;
				break;
			case FertilizerType.Green:
				red -= 0.025f;
				green += 0.05f;
				blue -= 0.025f;
				break;
			case FertilizerType.Blue:
				red -= 0.025f;
				green -= 0.025f;
				blue += 0.05f;
				break;
			case FertilizerType.Texture1:
				break;
			case FertilizerType.Texture2:
				break;
		}
		// Offsets stay within ±0.5 of the original colour.
		red = Mathf.Clamp(red, -0.5f, 0.5f);
		green = Mathf.Clamp(green, -0.5f, 0.5f);
		blue = Mathf.Clamp(blue, -0.5f, 0.5f);

        // Save the tint in the player prefs.
		PlayerPrefs.SetFloat(curPlant + "red", red);
		PlayerPrefs.SetFloat(curPlant + "gre", green);
		PlayerPrefs.SetFloat(curPlant + "blu", blue);
		PlayerPrefs.Save();

		// Goes trough all the materials that needs to be tinted, and also changes its value.
		for (int i = 0; i < meshMaterials.Count; i++)
		{
			float newR = originalColor[i].r;
			float newG = originalColor[i].g;
			float newB = originalColor[i].b;

			// Example: an original red of 0.8 plus an offset of 0.5 is clamped to 1. Color(r,g,b)
			// sets alpha to 1.
			newR = Mathf.Clamp01(newR + red);
			newG = Mathf.Clamp01(newG + green);
			newB = Mathf.Clamp01(newB + blue);
			meshMaterials[i].color = new Color(newR, newG, newB);

		}
	}

	#endregion
	#region Private Methods
	/// <summary>
	/// This method is instructed to be called each n seconds. Making the plant grow or shrink.
	/// </summary>
	private void Evaluate()
	{
		// Stats neither decay nor grow while the marker is not tracked.
		if (isVisible)
		{
			Debug.Log("Evaluate()");
			bool happy = false;
			// Decaying overtime
			fertilizer--;
			water--;
			sun--;
			lowFertilizer = false;
			lowWater = false;
			highWater = false;
			lowSun = false;
			highSun = false;
			// An int compared with a uint is widened to long, so a negative fertilizer still
			// counts as low.
			if (fertilizer < minSafeFertilizer) // Fertilizer
			{
				lowFertilizer = true;
				happiness--;
				Debug.Log("Low on fertilizer!");
				if (fertilizer <= 0)
				{
					// Malnutrition
					fertilizer = 0;
					happiness--;
					ShowStatus();
					Debug.Log("Malnutrition, lowering happiness");
				}
			}
			else
			{
				lowFertilizer = false;
				if (fertilizer > 100)
				{
					fertilizer = 100;
				}
				Debug.Log("Fertilizer OK");
			}
			// Both bounds are exclusive, so a value equal to either limit is out of range. With
			// the default maximum of 100, full water counts as too much.
			if (water > minSafeWater && water < maxSafeWater)
			{
				lowWater = false;
				highWater = false;
				happiness++;
				Debug.Log("Water OK");
			}
			else
			{
				if (water <= minSafeWater) // Water
				{
					lowWater = true;
					highWater = false;
					Debug.Log("Low on water");
					happiness--;
					if (water <= 0)
					{
						// Thirsty
						water = 0;
						happiness--;
						ShowStatus();
						Debug.Log("Thirsty, lowering happiness");
					}
				}
				if (water >= maxSafeWater)
				{
					lowWater = false;
					highWater = true;
					// Too much water
					fertilizer--;
					ShowStatus();
					Debug.Log("Too much water!");
					Debug.Log("Lowering fertilizer");
					if (water > 100)
					{
						water = 100;
					}
				}
			}
			if (sun > minSafeSun && sun < maxSafeSun)
			{
				lowSun = false;
				highSun = false;
				happiness++;
				Debug.Log("Sun OK");
			}
			else
			{
				if (sun <= minSafeSun) //Sun
				{
					lowSun = true;
					highSun = false;
					happiness--;
					Debug.Log("Low sun exposure, will stop growing");
					if (sun <= 0)
					{
						sun = 0;
						ShowStatus();
					}
				}
				// Too much sun costs one happiness and three water per tick.
				if (sun >= maxSafeSun)
				{
					lowSun = false;
					highSun = true;
					happiness--;
					Debug.Log("Too much sun! Lowering water x3");
					if (sun > 100)
					{
						sun = 100;
						ShowStatus();
					}
					water--;
					water--;
					water--;
					if (water < 0)
					{
						water = 0;
					}
				}

			}

			// highSun is not checked, so too much sun does not stop growth.
			if (!lowFertilizer && !lowWater && !highWater && !lowSun)
			{
				// Everything is right
				happy = true;
				Debug.Log("All is on normal levels --> healthy. Will grow.");
			}
			// Corrects happiness
			happiness = Mathf.Clamp(happiness, 0, 100);

			if (happy)
			{
				// Growing
				float growth = evalEveryNSeconds / 60 * 100 / minutesToGrowth;
				Debug.Log("Growing " + growth);
				currentGrowth += growth;
				Debug.Log("currentGrowth: " + currentGrowth);
			}

			if (currentGrowth >= 100)
			{
				currentGrowth = 100;
				Debug.Log("Grown!");

				// Cancel the bar slider and allow now to tint it
				growthBar.SetActive(false);
				colorPanel.SetActive(true);
			}

			// Update the UI
			growthBar.GetComponent<UnityEngine.UI.Scrollbar>().size = currentGrowth / 100;

			// We save these values, as the evaluate function is the one that last changes it before next client close.
			PlayerPrefs.SetInt(curPlant + "hap", happiness);
			PlayerPrefs.SetInt(curPlant + "sun", sun);
			PlayerPrefs.SetInt(curPlant + "wat", water);
			PlayerPrefs.SetInt(curPlant + "fer", fertilizer);
			PlayerPrefs.SetFloat(curPlant + "gro", currentGrowth);
			PlayerPrefs.Save();

			// Final growth and exhaustion states
			int iFirst = FirstMesh.GetComponent<SkinnedMeshRenderer>().sharedMesh.GetBlendShapeIndex("Small");
			int iSecond = SecondMesh.GetComponent<SkinnedMeshRenderer>().sharedMesh.GetBlendShapeIndex("Small");
			FirstMesh.GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(iFirst, 100 - currentGrowth);
			SecondMesh.GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(iSecond, 100 - currentGrowth);

			int iFirstSad = FirstMesh.GetComponent<SkinnedMeshRenderer>().sharedMesh.GetBlendShapeIndex("Sad");
			int iSecondSad = SecondMesh.GetComponent<SkinnedMeshRenderer>().sharedMesh.GetBlendShapeIndex("Sad");
			// happiness is already clamped, so the "Sad" weight stays within 0..100.
			FirstMesh.GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(iFirstSad, 100 - happiness);
			SecondMesh.GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(iSecondSad, 100 - happiness);
		}
		else
		{
			Debug.Log("Avoiding Evaluate on Tamagotchi because plant is not visible on AR");
		}

	}
	#endregion

	#region Enums
	/// <summary>
	/// Texture1 and Texture2 leave the tint unchanged.
	/// </summary>
	public enum FertilizerType { None, Red, Green, Blue, Texture1, Texture2 };
	#endregion
}
