/*
 * Checks the plant, its emoji, the no-AR switch, the device camera and the rotator. Plant builds
 * the plant under a TrackableBehaviour, whose SetStatus lets a test have the target seen or lost,
 * with mesh and emoji prefabs the tests read back. PlayerPrefs keys starting MHPlantOne are seeded
 * before building to set a starting state and read afterwards to see what was saved, often across
 * long 30 s frames.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

public class PlantAndDevicesTests : EngineTest
{
    TrackableBehaviour target;
    GameObject ui, info, growth, colors;
    /// <summary>
    /// Compared by reference to tell which face an Emoji chose.
    /// </summary>
    readonly Texture sad = new Texture(), heart = new Texture(), hungry = new Texture(), drown = new Texture(), hot = new Texture();

    /// <summary>
    /// The mesh holds three blend shapes, so weight index 0 is Base, 1 Small and 2 Sad, and one
    /// grey 0.5 material that the tint check starts from.
    /// </summary>
    static GameObject MeshPrefab(string name)
    {
        GameObject prefab = Host.Prefab(name);
        var renderer = prefab.AddComponent<SkinnedMeshRenderer>();
        renderer.sharedMesh = new Mesh();
        foreach (string shape in new[] { "Base", "Small", "Sad" }) renderer.sharedMesh.AddBlendShapeFrame(shape, 100, null, null, null);
        renderer.sharedMaterials = new[] { new Material((Shader)null) { color = new Color(0.5f, 0.5f, 0.5f) } };
        return prefab;
    }

    GameObject EmojiPrefab()
    {
        GameObject prefab = Host.Prefab("Emoji");
        prefab.AddComponent<MeshRenderer>();
        var emoji = prefab.AddComponent<Emoji>();
        emoji.faceSad = sad;
        emoji.faceHeart = heart;
        emoji.faceHungry = hungry;
        emoji.faceDrown = drown;
        emoji.faceHot = hot;
        return prefab;
    }

    /// <summary>
    /// UI and Info start inactive, Growth and Colors active, so tests see which panels the plant
    /// switches; the argument sets whether the info panel counts as already shown.
    /// </summary>
    Tamagotchi Plant(bool infoShown)
    {
        MainCamera();
        Add<KeepDataBetweenScenes>("Data").SetMHPlantInfoShown(infoShown);
        target = Add<TrackableBehaviour>("Target");
        GameObject go = Node("Plant", target.transform);
        go.AddComponent<AudioSource>();
        Node("Base", go.transform);
        var plant = go.AddComponent<Tamagotchi>();
        GameObject smoke = Host.Prefab("Smoke");
        smoke.AddComponent<Smoke>();
        ui = Node("UI", null, false);
        info = Node("Info", null, false);
        growth = Node("Growth");
        growth.AddComponent<Scrollbar>();
        colors = Node("Colors");
        plant.meshes = new[] { MeshPrefab("Leaf"), MeshPrefab("Flower") };
        plant.emoji = EmojiPrefab();
        plant.smoke = smoke;
        plant.UI = ui;
        plant.infoPanel = info;
        plant.growthBar = growth;
        plant.colorPanel = colors;
        Frames(1);
        return plant;
    }

    /// <summary>
    /// Reads the private FirstMesh or SecondMesh object: 0 picks the first, any other index the
    /// second.
    /// </summary>
    static SkinnedMeshRenderer Mesh(Tamagotchi plant, int index) { return Get<GameObject>(plant, index == 0 ? "FirstMesh" : "SecondMesh").GetComponent<SkinnedMeshRenderer>(); }

    [Fact]
    public void PlantShowsItsUiWhenTrackedInitsItsStateShowsStatusAndTakesCare()
    {
        Tamagotchi plant = Plant(false);
        Assert.Null(Get<GameObject>(plant, "FirstMesh"));
        target.SetStatus(TrackableBehaviour.Status.TRACKED);
        Assert.True(ui.activeSelf);
        // With the info not yet shown, tracking shows both the UI and the info panel.
        Assert.True(info.activeSelf);

        plant.InitTamagotchi();
        Assert.False(info.activeSelf);
        Assert.True(KeepDataBetweenScenes.Instance.GetMHPlantInfoShown());
        Assert.NotEqual(-1f, PlayerPrefs.GetFloat("MHPlantOnesmr", -1f));
        // Index 0 is the Base shape, at full weight on the second mesh.
        Assert.Equal(100f, Mesh(plant, 1).GetBlendShapeWeight(0));
        Frames(1);
        // An unseeded plant shows water 49 after this 1/60 s frame and also after a 30 s frame in
        // a later test, so frame length does not change this first step.
        Assert.Equal(49, PlayerPrefs.GetInt("MHPlantOnewat"));

        Frames(130);
        System.Func<int> emojis = () => Enumerable.Range(0, plant.transform.childCount).Count(i => plant.transform.GetChild(i).GetComponent<Emoji>() != null);
        plant.gameObject.SendMessage("OnMouseDown");
        plant.gameObject.SendMessage("OnMouseDown");
        // Two presses after 130 frames are expected to leave four Emoji children.
        Assert.Equal(4, emojis());
        plant.AddWater();
        plant.AddSun();
        plant.AddFertilizer();
        Assert.Equal(new[] { 54, 54, 54 }, new[] { plant.water, plant.sun, plant.fertilizer });
        Assert.Equal(4, emojis());
        Frames(40);
        plant.AddFertilizerRed();
        Assert.Equal(0.05f, plant.red, 4);
        Color tint = Mesh(plant, 0).material.color;
        // From the 0.5 grey, red rises by the 0.05 added while green and blue each fall by 0.025.
        Assert.Equal(new[] { 0.55f, 0.475f, 0.475f }, new[] { tint.r, tint.g, tint.b }.Select(c => (float)System.Math.Round(c, 3)));
        Assert.Equal(0.05f, PlayerPrefs.GetFloat("MHPlantOnered"), 4);

        target.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
        Assert.False(ui.activeSelf);
    }

    [Fact]
    public void EvaluateGrowsAHealthyPlantAndSwitchesToColoursWhenGrown()
    {
        PlayerPrefs.SetInt("MHPlantOnefer", 50);
        PlayerPrefs.SetInt("MHPlantOnewat", 70);
        PlayerPrefs.SetInt("MHPlantOnesun", 60);
        PlayerPrefs.SetFloat("MHPlantOnegro", 99f);
        Tamagotchi plant = Plant(true);
        Assert.True(growth.activeSelf);
        target.SetStatus(TrackableBehaviour.Status.DETECTED);
        Frames(1, 30f);
        // Growth is seeded at 99, so one 30 s frame with water 70, sun 60 and fertilizer 50 is
        // expected to bring it to 100.
        Assert.Equal(100f, PlayerPrefs.GetFloat("MHPlantOnegro"));
        Assert.Equal(52, PlayerPrefs.GetInt("MHPlantOnehap"));
        // Full growth swaps the growth bar for the colour panel.
        Assert.False(growth.activeSelf);
        Assert.True(colors.activeSelf);
        Assert.Equal(0f, Mesh(plant, 0).GetBlendShapeWeight(1));
        // The Sad weight is 100 minus the happiness of 52.
        Assert.Equal(48f, Mesh(plant, 1).GetBlendShapeWeight(2));
    }

    [Fact]
    public void EvaluateDoesNotGrowAThirstyPlantAndRestsWhileNotVisible()
    {
        PlayerPrefs.SetInt("MHPlantOnewat", 10);
        PlayerPrefs.SetInt("MHPlantOnesun", 30);
        Tamagotchi plant = Plant(true);
        target.SetStatus(TrackableBehaviour.Status.TRACKED);
        Frames(1, 30f);
        // Water 10 and sun 30 give no growth; the same frame takes water to 9 and happiness to 48.
        Assert.Equal(0f, plant.currentGrowth);
        Assert.Equal(9, PlayerPrefs.GetInt("MHPlantOnewat"));
        Assert.Equal(48, plant.happiness);
        target.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
        Frames(1, 30f);
        // Once the target is lost, a further 30 s frame leaves water at 9.
        Assert.Equal(9, plant.water);
    }

    [Fact]
    public void ResetClearsTheSavedStateWithASmokePuffAndAnyMeshCanBePicked()
    {
        Tamagotchi plant = Plant(true);
        target.SetStatus(TrackableBehaviour.Status.TRACKED);
        Frames(1, 30f);
        Assert.Equal(49, PlayerPrefs.GetInt("MHPlantOnewat", -1));
        plant.ResetTamagotchi();
        Assert.Equal(-1, PlayerPrefs.GetInt("MHPlantOnewat", -1));
        Frames(1);
        // The reset's puff shows a frame later as a child named from CLOUD and is expected gone
        // after 40 more frames.
        Transform cloud = Enumerable.Range(0, plant.transform.childCount).Select(plant.transform.GetChild).Single(t => t.name.StartsWith("CLOUD"));
        Frames(40);
        Assert.False(cloud);

        // A fixed seed makes the 20 picks repeatable; with two mesh prefabs both indices should
        // come up.
        Random.InitState(1);
        var picked = Enumerable.Range(0, 20).Select(i =>
        {
            plant.ResetTamagotchi();
            return PlayerPrefs.GetInt("MHPlantOnemst");
        }).Distinct().OrderBy(i => i);
        Assert.Equal(new[] { 0, 1 }, picked);
    }

    /// <summary>
    /// Each row is a kind, a value and the face expected, or null for none: Face gives sad at 30
    /// and heart at 80, while hungry, drown and hot show at 29, 75 and 90 but not at 30, 74 or 89.
    /// </summary>
    [Theory]
    [InlineData(Emoji.EmojiType.Face, 30, "sad")]
    [InlineData(Emoji.EmojiType.Face, 80, "heart")]
    [InlineData(Emoji.EmojiType.Fertilizer, 29, "hungry")]
    [InlineData(Emoji.EmojiType.Fertilizer, 30, null)]
    [InlineData(Emoji.EmojiType.Water, 75, "drown")]
    [InlineData(Emoji.EmojiType.Water, 74, null)]
    [InlineData(Emoji.EmojiType.Sun, 90, "hot")]
    [InlineData(Emoji.EmojiType.Sun, 89, null)]
    public void EmojiPicksItsFaceByThresholdAndFloatsAwayAfterThreeSeconds(Emoji.EmojiType type, float value, string face)
    {
        MainCamera().transform.position = new Vector3(0, 0, -10);
        var faces = new System.Collections.Generic.Dictionary<string, Texture> { { "sad", sad }, { "heart", heart }, { "hungry", hungry }, { "drown", drown }, { "hot", hot } };
        Transform plant = Node("Plant").transform;
        plant.position = new Vector3(10, 0, 0);
        Emoji emoji = Object.Instantiate(EmojiPrefab(), plant).GetComponent<Emoji>();
        emoji.Launch(type, value);
        Frames(1);
        if (face == null)
        {
            // With no face the emoji is expected destroyed within the first frame.
            Assert.False(emoji);
            return;
        }
        Assert.Same(faces[face], emoji.GetComponent<MeshRenderer>().material.mainTexture);
        float y = emoji.transform.position.y;
        Frames(2, 1f);
        Assert.True(emoji.transform.position.y > y);
        Vector3 away = (emoji.transform.position - Camera.main.transform.position).normalized;
        // Rotating (0, 0, 1) gives its forward axis, which should match the unit vector from
        // camera to emoji, so it faces away from the camera.
        Assert.Equal(0f, (emoji.transform.rotation * new Vector3(0, 0, 1) - away).magnitude, 3);
        Frames(1, 1f);
        Assert.False(emoji);
    }

    [Fact]
    public void NoArSwitchesOffTheVuforiaBehavioursOnTheMainCamera()
    {
        GameObject cam = MainCamera();
        Behaviour[] vuforia = { cam.AddComponent<VuforiaBehaviour>(), cam.AddComponent<VideoBackgroundBehaviour>(), cam.AddComponent<DefaultInitializationErrorHandler>() };
        Add<NoARPlease>("NoAR");
        Frames(1);
        Assert.All(vuforia, b => Assert.False(b.enabled));
    }

    [Fact]
    public void WebCameraPlaysTheWantedDeviceOnAQuadOfItsAspectAndFollowsOrientation()
    {
        WebCamTexture.devices = new[] { new WebCamDevice("back", false), new WebCamDevice("front", true) };
        var webcam = Add<WebCamera>("Webcam");
        webcam._camera = Add<Camera>("Camera");
        webcam._desiredCamera = WebCamera.ECameraSide.Front;
        Frames(3);
        var material = webcam.GetComponent<MeshRenderer>().material;
        var feed = (WebCamTexture)material.mainTexture;
        Assert.Equal("front", feed.deviceName);
        Assert.True(feed.isPlaying);
        // Vertex 3's x is expected at 1080 / 1920 = 0.5625 in the starting orientation, with
        // orthographic size 1 and a −90° rotation.
        Assert.Equal(1080f / 1920f, webcam.GetComponent<MeshFilter>().mesh.vertices[3].x, 4);
        Assert.Equal(1f, webcam._camera.orthographicSize);
        Assert.Equal(Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, -90), Vector3.one), material.GetMatrix("_Rotation"));

        Input.deviceOrientation = DeviceOrientation.LandscapeLeft;
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        Screen.width = 1920;
        Screen.height = 1080;
        Frames(1);
        // Turning landscape at 1920 × 1080 sets the orthographic size to 1920 / 1080 ≈ 1.778 and
        // the rotation to 0.
        Assert.Equal(1920f / 1080f, webcam._camera.orthographicSize, 4);
        Assert.Equal(Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, 0), Vector3.one), material.GetMatrix("_Rotation"));
        webcam.Stop();
        Assert.False(feed.isPlaying);
        webcam.Play();
        Assert.True(feed.isPlaying);

        var later = Add<WebCamera>("Later");
        later._camera = webcam._camera;
        // Auto-play is off, so Play is called by hand; the quad then takes the landscape ratio
        // 1920 / 1080.
        later._autoPlay = false;
        Frames(3);
        later.Play();
        Frames(1);
        Assert.Equal(1920f / 1080f, later.GetComponent<MeshFilter>().mesh.vertices[3].x, 4);

        var quad = webcam.GetComponent<MeshFilter>().mesh;
        // Destroying the object is expected to stop the feed and destroy its quad mesh.
        Object.Destroy(webcam.gameObject);
        Frames(1);
        Assert.False(feed.isPlaying);
        Assert.False(quad);
    }

    [Fact]
    public void WebCameraDestroysItselfWithNoDeviceAndStaysIdleWhenRefused()
    {
        var lonely = Add<WebCamera>("Lonely");
        Frames(1);
        // With no camera device it is gone after one frame.
        Assert.False(lonely);

        WebCamTexture.devices = new[] { new WebCamDevice("back", false) };
        // With authorization refused it stays, but its feed is not playing and it has no mesh.
        Application.refuseAuthorization = true;
        var refused = Add<WebCamera>("Refused");
        Frames(3);
        Assert.True(refused);
        Assert.False(((WebCamTexture)refused.GetComponent<MeshRenderer>().material.mainTexture).isPlaying);
        Assert.Null(refused.GetComponent<MeshFilter>().mesh);
    }

    [Fact]
    public void RotatorSpinsAboutZAtItsSpeed()
    {
        var rotator = Add<Rotator>("Rotator");
        rotator.speed = 90;
        Frames(1, 0.5f);
        // 90 degrees a second over 0.5 s gives 45 about z, with x left at 0.
        Assert.Equal(45f, rotator.transform.localEulerAngles.z, 3);
        Assert.Equal(0f, rotator.transform.localEulerAngles.x, 3);
    }
}
