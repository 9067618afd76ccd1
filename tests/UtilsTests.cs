/*
 * Tests the Utils library: a data holder that survives scene loads, a music handler with fades,
 * media and mail managers that call Android plugins, and a network check. It also covers a
 * navigation stack, an object pool, the singleton bases, the Tools helpers and a string-keyed
 * state machine. Plugin and URL calls are observed as lines in the captured logs. Several tests
 * set static values before acting, such as UtilsListener hooks, Application reachability or Screen
 * size. Those values must be in place before the call under test reads them.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Utils;
using Utils.Core;
using Utils.Media;
using Utils.Media.Internal;
using Utils.Social;
using Utils.Social.Internal;
using Xunit;

public class UtilsTests : EngineTest
{
    [Fact]
    public void KeepDataSurvivesSceneLoadsAndASecondCopyDestroysItself()
    {
        var data = Add<KeepDataBetweenScenes>("Data");
        var shot = new Texture2D(2, 2);
        data.SetLastScreenshot(shot);
        data.AddMemoryGamePlay();
        data.SetSelfiePanel(true);
        // A scene is loaded so the test can check that the first holder outlives the load.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Next");
        Frames(1);
        var copy = Add<KeepDataBetweenScenes>("Data");
        Frames(1);
        // The second copy destroys itself within a frame, and Unity's bool conversion is false for
        // a destroyed object.
        Assert.False(copy);
        Assert.Same(data, KeepDataBetweenScenes.Instance);
        Assert.Same(shot, data.GetLastScreenshot());
        Assert.Equal(1, data.GetMemoryGamePlays());
        Assert.True(data.GetSelfiePanel());
    }

    /// <summary>
    /// The handler names each audio source Music_ plus the clip name, so a source can be found by
    /// name.
    /// </summary>
    static AudioSource Source(string name) { return GameObject.Find("Music_" + name).GetComponent<AudioSource>(); }

    [Fact]
    public void MusicPlaysStopsAndFadesInNamedClipsWithGlobalVolumeAndMute()
    {
        // A one-byte file under Resources/Music lets the handler load the clip through the Music/
        // folder prefix, which then shows up in the clip's name.
        Directory.CreateDirectory(Path.Combine(Application.dataPath, "Resources", "Music"));
        File.WriteAllBytes(Path.Combine(Application.dataPath, "Resources", "Music", "theme.ogg"), new byte[1]);
        MusicHandler music = MusicHandler.instance;
        music.resourceFolder = "Music/";
        music.Play("theme", 0.5f, true);
        Assert.True(music.IsPlaying("theme"));
        Assert.Equal("Music/theme", Source("theme").clip.name);
        Assert.Equal(0.5f, Source("theme").volume);
        music.Stop("theme");
        Assert.False(music.IsPlaying("theme"));

        bool done = false;
        // The fade rises from silence toward 0.8 over one second; 30 frames in, the volume is only
        // partway, between 0.3 and 0.5.
        music.PlayFade("theme", 0.8f, 1f, false, () => done = true);
        Frames(30);
        Assert.InRange(Source("theme").volume, 0.3f, 0.5f);
        Frames(40);
        Assert.True(done);
        // After 70 frames in total the fade has reached 0.8 and its callback has run.
        Assert.Equal(0.8f, Source("theme").volume, 4);
        music.volume = 0.5f;
        // The global volume multiplies each clip's own level: 0.8 × 0.5 = 0.4.
        Assert.Equal(0.4f, Source("theme").volume, 4);
        music.mute = true;
        Assert.True(Source("theme").mute);
        music.Play("missing", 1f, false);
        // A clip name with no file still gets its own source, with a null clip.
        Assert.Null(Source("missing").clip);
    }

    [Fact]
    public void MusicFadeOutStartsFromThePlayingLevelAndStops()
    {
        MusicHandler music = MusicHandler.instance;
        music.Play("theme", 0.5f, true);
        bool done = false;
        music.StopFade("theme", 1f, () => done = true);
        // The fade-out starts from the level already playing, 0.5, not from 1.
        Assert.Equal(0.5f, Source("theme").volume, 3);
        Frames(30);
        // 30 frames into the one-second fade the volume is between 0.2 and 0.3, and once the fade
        // ends the clip is stopped.
        Assert.InRange(Source("theme").volume, 0.2f, 0.3f);
        Frames(40);
        Assert.True(done);
        Assert.False(music.IsPlaying("theme"));

        bool faded = false;
        music.PlayFade("theme", 0.5f, 1f, true, () => faded = true);
        music.StopFade("theme", 1f);
        // Stopping during a fade-in fires that fade-in's callback at once.
        Assert.True(faded);
        music.Play("theme", 0.5f, true);
        Frames(70);
        Assert.True(music.IsPlaying("theme"));
        // Seventy frames after a fresh Play, the clip is still playing at 0.5, so the cancelled
        // fades no longer act on it.
        Assert.Equal(0.5f, Source("theme").volume);
    }

    [Fact]
    public void GallerySavesAPngRefreshesOpensAndHandsTheAndroidAnswersOn()
    {
        // The singleton is reset so this test starts from a fresh manager.
        MediaManager.DestroyInstance();
        MediaManager.instance.SaveToGallery(new Texture2D(4, 4), "shot.png");
        string path = Path.Combine(Application.persistentDataPath, "Gallery", "shot.png");
        // The saved file starts with the PNG signature bytes.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(path).Take(4));
        // Plugin calls are logged as Android, then class and method, then the arguments.
        Assert.Contains("Android utils.media.MediaPlugin.RefreshMediaGallery(" + path + ", image/*)", logs);
        MediaManager.instance.PickImage();
        MediaManager.instance.PickAudio();
        Assert.Contains("Android utils.media.MediaPlugin.OpenMediaGallery(audio/*)", logs);

        var listener = Add<UtilsListener>("UtilsListener");
        string opened = null, saved = null, mailed = null;
        UtilsListener.onOpenGalleryCompleted = p => opened = p;
        UtilsListener.onSaveGalleryCompleted = p => saved = p;
        UtilsListener.onMailCompleted = p => mailed = p;
        // The listener receives plugin answers as SendMessage calls and passes each string on,
        // unchanged, to the matching static handler.
        listener.gameObject.SendMessage("OnLoadImageCompleted", "/photo.png");
        listener.gameObject.SendMessage("OnSaveImageCompleted", path);
        listener.gameObject.SendMessage("OnMailCompleted", "1");
        Assert.Equal(new[] { "/photo.png", path, "1" }, new[] { opened, saved, mailed });
    }

    [Fact]
    public void MailWritesTheTextureAsAttachmentAndSendsItsFileUri()
    {
        MailManager.DestroyInstance();
        MailManager.instance.Send("Hola", "Mira", new Texture2D(4, 4));
        string path = Path.Combine(Application.persistentDataPath, "attachment.jpg");
        // The attachment begins with the JPEG start-of-image bytes.
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(path).Take(2));
        Assert.Contains("Android utils.social.SocialPlugin.SendMail(Hola, Mira, null, null, null, [file://" + path + "])", logs);
    }

    [Fact]
    public void MailWithoutThePluginLogsAnErrorAndMailNullOpensMailto()
    {
        // On a non-Android platform the Android mail sender has no plugin and logs an error
        // instead of sending.
        Application.platform = RuntimePlatform.LinuxEditor;
        new MailAndroid().Send("Hola", "Mira", "");
        Assert.Contains("Plugin is null", logs);
        new MailNull().Send("Hola", "Mira", new Texture2D(1, 1));
        // The fallback sender opens a mailto URL with only the subject and body, so the texture is
        // not part of it.
        Assert.Contains("OpenURL: mailto:?subject=Hola&body=Mira", logs);
    }

    [Fact]
    public void VideoIsCopiedToPersistentStorageAndPlayedFullScreen()
    {
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "intro.mp4"), "movie");
        // Playback succeeds after the file has been copied from streaming assets to persistent
        // storage, and the copy's path is what gets played.
        Assert.True(new AndroidVideoPlayer().PlayFullScreen("intro.mp4"));
        string copy = Path.Combine(Application.persistentDataPath, "intro.mp4");
        Assert.Equal("movie", File.ReadAllText(copy));
        Assert.Contains("PlayFullScreenMovie: " + copy, logs);
    }

    [Fact]
    public void NetworkCheckPingsTheAddressAndAutoRefreshChecksAgain()
    {
        var results = new System.Collections.Generic.List<bool>();
        UtilsListener.onNetworkAvailability = results.Add;
        // The ping address is static and is set before the listener is added.
        UtilsListener.pingAddress = "127.0.0.1";
        var listener = Add<UtilsListener>("UtilsListener");
        listener.autoRefresh = true;
        listener.pingRefreshRate = 0.5f;
        UtilsListener.CheckNetwork();
        // The first result answers CheckNetwork, and the second comes from the auto-refresh every
        // 0.5 s; each has 120 frames to arrive.
        Assert.True(Host.FramesUntil(() => results.Count == 1, 120));
        Assert.True(Host.FramesUntil(() => results.Count == 2, 120));
        Assert.Equal(new[] { true, true }, results);
    }

    [Fact]
    public void NetworkCheckIsFalseAtOnceWhenUnreachableAndAfterTheTimeout()
    {
        var results = new System.Collections.Generic.List<bool>();
        UtilsListener.onNetworkAvailability = results.Add;
        Application.internetReachability = NetworkReachability.NotReachable;
        // With no reachability the check reports false at once, without pinging.
        UtilsListener.CheckNetwork();
        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        // Called with false, the check also reports false at once even on a carrier connection.
        UtilsListener.CheckNetwork(false);
        Assert.Equal(new[] { false, false }, results);

        UtilsListener.pingAddress = "no address";
        var listener = Add<UtilsListener>("UtilsListener");
        listener.pingTimeout = 1f;
        // An address that cannot be pinged gives no result after 30 frames, then false once the
        // one-second timeout passes within 40 more.
        UtilsListener.CheckNetwork();
        Frames(30);
        Assert.Equal(2, results.Count);
        Frames(40);
        Assert.Equal(new[] { false, false, false }, results);

        listener.autoRefresh = true;
        listener.pingRefreshRate = 0.5f;
        Application.internetReachability = NetworkReachability.NotReachable;
        Frames(40);
        // With auto-refresh on and no reachability, another false arrives within 40 frames.
        Assert.Equal(4, results.Count);
    }

    NavLayer Layer(string name, params NavLayer[] children)
    {
        var layer = Add<NavLayer>(name);
        Set(layer, "_childLayers", children);
        // Layers start inactive, so any active layer was switched on by the handler.
        layer.gameObject.SetActive(false);
        return layer;
    }

    [Fact]
    public void NavigationShowsOnlyTheTopLayer()
    {
        NavLayer child = Layer("Child"), first = Layer("First", child), second = Layer("Second");
        var nav = Add<NavHandler>("Nav");
        // The initial layer is shown once the handler's first frame has run.
        Set(nav, "_initialLayer", first);
        Frames(1);
        Assert.True(first.gameObject.activeSelf);
        nav.Push(second);
        Assert.Equal(new[] { false, true }, new[] { first.gameObject.activeSelf, second.gameObject.activeSelf });
        nav.Pop();
        Assert.Equal(new[] { true, false }, new[] { first.gameObject.activeSelf, second.gameObject.activeSelf });
        // The current layer's first child layer is pushed and becomes the only active layer.
        nav.PushCurrentChild();
        Assert.True(child.gameObject.activeSelf);
        Assert.False(first.gameObject.activeSelf);
        Assert.Same(child, nav.current);
    }

    [Fact]
    public void NavigationPopsToALayerOrNameAndPushesWhatIsNotOnTheStack()
    {
        NavLayer a = Layer("A"), b = Layer("B"), c = Layer("C");
        var nav = Add<NavHandler>("Nav");
        Frames(1);
        nav.Push(a);
        nav.Push(b);
        nav.Push(c);
        // Pushing b again while it is already on the stack leaves c current.
        nav.Push(b);
        Assert.Same(c, nav.current);
        // Popping to a hides every layer above it.
        nav.PopTo(a);
        Assert.Equal(new[] { true, false, false }, new[] { a, b, c }.Select(l => l.gameObject.activeSelf));
        // c is not on the stack, so it is pushed; a is on the stack, so the next call pops back to
        // it.
        nav.PopOrPushTo(c);
        nav.PopOrPushTo(a);
        Assert.Same(a, nav.current);
        // Push also accepts a GameObject, and PopTo also accepts a layer name.
        nav.Push(b.gameObject);
        nav.PopTo("A");
        // The bottom of the stack has index 0.
        Assert.Equal(0, nav.currentIndex);
        // With a at index 0, Pop(1) leaves a as the current layer.
        nav.Pop(1);
        Assert.Same(a, nav.current);
        nav.PopAll();
        // PopAll empties the stack, leaves no current layer and hides the last one.
        Assert.Null(nav.current);
        Assert.False(a.gameObject.activeSelf);
    }

    [Fact]
    public void PoolHandsOutInactiveObjectsUntilAllAreActiveAndClearReturnsThem()
    {
        GameObject prefab = Host.Prefab("Bullet");
        prefab.AddComponent<AudioSource>();
        GameObject parent = Node("Bullets");
        var pool = new Pool(prefab, 2, parent);
        // The pool creates two inactive copies under the parent straight away.
        Assert.Equal(2, parent.transform.childCount);
        Assert.False(parent.transform.GetChild(0).gameObject.activeSelf);
        GameObject first = pool.Get();
        Assert.True(first.activeSelf);
        AudioSource second = pool.Get<AudioSource>();
        Assert.NotSame(first, second.gameObject);
        // Once both copies are active, Get returns null instead of making more.
        Assert.Null(pool.Get());
        Assert.Null(pool.Get<AudioSource>());
        pool.Clear();
        Assert.False(first.activeSelf || second.gameObject.activeSelf);
        // Clear deactivates every object, so the first copy is handed out again.
        Assert.Same(first, pool.Get());
    }

    class Plain : Singleton<Plain> { }
    class Found : SingletonObject<Found> { }
    class Registered : SingletonComponent<Registered> { }

    [Fact]
    public void SingletonsHandOutTheirOneInstance()
    {
        Plain plain = Plain.instance;
        Assert.Same(plain, Plain.Get());
        Plain.DestroyInstance();
        // After DestroyInstance, the next access creates a new instance.
        Assert.NotSame(plain, Plain.instance);

        Assert.Same(MailManager.instance, MailManager.Get());

        Found.DestroyInstance();
        var placed = Add<Found>("Placed");
        // SingletonObject uses an instance already present in the scene.
        Assert.Same(placed, Found.instance);
        Found.DestroyInstance();
        UnityEngine.Object.Destroy(placed.gameObject);
        Frames(1);
        // With no instance in the scene, a new object is created and named after the nested type.
        Assert.Equal("UtilsTests+Found", Found.instance.name);

        var one = Add<Registered>("One");
        Assert.Same(one, Registered.instance);
        var two = Add<Registered>("Two");
        Assert.Same(two, Registered.Get());
        // A second SingletonComponent replaces the registered one and logs a warning.
        Assert.Contains("Object Already instantited, check if you have duplicated objects in the scene.", logs);
    }

    [Fact]
    public void ToolsEncodeHexAndDecodeHtmlChars()
    {
        // Each byte becomes two lowercase hex digits.
        Assert.Equal("486f6c610a", Tools.HexEncode("Hola\n"));
        Assert.Equal("Hola\n", Tools.HexDecode("486f6c610a"));
        // Hex character references are decoded, including characters outside ASCII.
        Assert.Equal("aAbα", Tools.DecodeHtmlChars("a&#x41;b&#x3b1;"));
    }

    [Fact]
    public void ToolsHandleChildrenActivityAndTheDevice()
    {
        GameObject parent = Node("Parent");
        parent.transform.position = new Vector3(5, 0, 0);
        GameObject child = Node("Child");
        child.transform.position = new Vector3(1, 2, 3);
        Tools.AddChild(parent, child);
        Assert.Same(parent.transform, child.transform.parent);
        // AddChild moves the child onto the parent's position.
        Assert.Equal(new Vector3(5, 0, 0), child.transform.position);
        var source = child.AddComponent<AudioSource>();
        // GetActive needs the component to be enabled and its object to be active in the
        // hierarchy.
        Assert.True(Tools.GetActive(source) && Tools.GetActive(child));
        source.enabled = false;
        Assert.False(Tools.GetActive(source));
        parent.SetActive(false);
        Assert.False(Tools.GetActive(child));
        Tools.ClearChilds(parent.transform);
        // ClearChilds destroys the children at the end of the frame, so the count only drops after
        // Frames(1).
        Assert.Equal(1, parent.transform.childCount);
        Frames(1);
        Assert.Equal(0, parent.transform.childCount);
        Assert.False(Tools.GetActive(source));

        Screen.width = 1200;
        Screen.height = 1920;
        Screen.dpi = 320;
        // The same 1200×1920 screen counts as a tablet at 320 dpi but not at 480 dpi.
        Assert.True(Tools.IsTablet());
        Screen.dpi = 480;
        Assert.False(Tools.IsTablet());
        SystemInfo.deviceModel = "iPhone10,3";
        // The Android check is decided from the device model string.
        Assert.False(Tools.IsAndroid());
        SystemInfo.deviceModel = "samsung SM-G960F";
        Assert.True(Tools.IsAndroid());
    }

    [Fact]
    public void StateMachineRunsFinishThenInitAndTheCurrentUpdate()
    {
        var calls = new System.Collections.Generic.List<string>();
        var machine = new StateMachine();
        foreach (string name in new[] { "idle", "run" })
            machine.CreateState(name, () => calls.Add(name + " init"), () => calls.Add(name + " update"), () => calls.Add(name + " finish"));
        Assert.Null(machine.currentState);
        machine.SetState("idle");
        machine.Update();
        machine.SetState("run");
        machine.Update();
        // SetState runs the old state's finish before the new state's init, and Update calls only
        // the current state's update.
        Assert.Equal(new[] { "idle init", "idle update", "idle finish", "run init", "run update" }, calls);
        // State codes follow creation order, so the second state gets 1.
        Assert.Equal(1, machine.currentState.code);
    }

    [Fact]
    public void StateMachineIgnoresUnknownAndCurrentStatesAndRefusesDuplicates()
    {
        var calls = new System.Collections.Generic.List<string>();
        var machine = new StateMachine();
        States first = machine.CreateState("idle");
        // The first state created becomes current without running any callback.
        Assert.Same(first, machine.currentState);
        Assert.Same(first, machine.CreateState("idle"));
        // Repeating a name returns the existing state from the one-argument overload, while the
        // full overload returns -1 and logs an error.
        Assert.Equal(-1, machine.CreateState("idle", null, null, null));
        Assert.Contains("State \"idle\" Already exist.", logs);
        machine.CreateState("run", () => calls.Add("run init"), null, null);
        machine.SetState("run");
        machine.SetState("run");
        machine.ChangeState("fly");
        // Setting the current state again does nothing, and an unknown name is ignored.
        Assert.Equal(new[] { "run init" }, calls);
        Assert.Same(machine.GetState(1), machine.GetState("run"));
        // A state can be looked up by code or by name, and an unknown code gives null.
        Assert.Null(machine.GetState(7));
    }
}
