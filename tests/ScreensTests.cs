/*
 * Tests the app's screen controllers: splash, registration, menu, social links, theme models and
 * selfie masks. Each test builds its screen from components made with Add and Node. Set then fills
 * the controller's fields by name, and the test drives frames and clicks. Results are checked
 * through the active scene, PlayerPrefs and captured log lines. Register and Menu store the
 * widgets they create in fields, so a test must call its builder before touching those fields.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreensTests : EngineTest
{
    [Fact]
    public void SplashFadesOutThenLoadsSelectionScreenAndStartsAnalytics()
    {
        var splash = Add<Image>("Splash");
        var manager = Add<SplashManager>("SplashManager");
        manager.splash = splash;
        manager.googleAnalytics = Add<GoogleAnalyticsV4>("GA");

        // After 50 frames the splash is still fully opaque, and 30 frames later its alpha is only
        // partly reduced, so these checks require a delay followed by a gradual fade rather than
        // an instant switch.
        Frames(50);
        Assert.Equal(1f, splash.color.a);
        Frames(30);
        Assert.InRange(splash.color.a, 0.7f, 0.95f);
        // The scene change is polled for up to 200 frames rather than asserted at a fixed frame,
        // so the test does not depend on the exact fade length.
        Assert.True(Host.FramesUntil(() => ActiveScene == "SelectionScreen", 200));
        Assert.Equal("Splash", PlayerPrefs.GetString("LastScene"));
        Assert.Contains("Analytics: session started", logs);
    }

    /// <summary>
    /// These fields are filled by Register and read by the registration tests, so they are only
    /// valid after Register has run in the same test.
    /// </summary>
    InputField names, age, email;
    Button accept, skip;
    Toggle terms;
    GameObject alert;
    Text message;

    void Register(string url)
    {
        var register = Add<RegisterManager>("Register");
        names = Add<InputField>("Names");
        age = Add<InputField>("Age");
        email = Add<InputField>("Email");
        accept = Add<Button>("Aceptar");
        skip = Add<Button>("Saltar");
        terms = Add<Toggle>("Terms");
        alert = Node("Alert");
        message = Add<Text>("Message");
        // Set assigns fields by their exact names, so each string must match the RegisterManager
        // field spelling as written; BASE_URL points the form post at the url given to Register.
        Set(register, "_names", names, "_age", age, "_email", email, "_acetpar", accept, "_saltar", skip,
            "_terminos", Add<Button>("Terminos"), "_politica", Add<Button>("Politica"), "_terms", terms,
            "alert", alert, "message", message, "BASE_URL", url);
        // One frame runs before any input, so the state the manager sets up on its first frame is
        // in place, including the hidden skip button checked later.
        Frames(1);
    }

    [Fact]
    public void RegistrationStoresTheUserLoadsTheMenuAndPostsTheForm()
    {
        // Binding to port 0 lets the OS pick a free port; the listener is stopped at once so
        // HttpListener can claim that same port for the fake form endpoint.
        var port = new TcpListener(IPAddress.Loopback, 0);
        port.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
        port.Stop();
        var server = new HttpListener();
        server.Prefixes.Add(url);
        server.Start();
        // The request is awaited before the click, so the post sent on submit is not missed.
        Task<HttpListenerContext> request = server.GetContextAsync();
        Register(url);

        names.text = "Ana";
        age.text = "30";
        email.text = "ana@mail.com";
        Click(accept);
        Frames(1);

        Assert.Equal(1, PlayerPrefs.GetInt("Registrado"));
        Assert.Equal("ana@mail.com", PlayerPrefs.GetString("Email"));
        Assert.Equal("02 - Register", PlayerPrefs.GetString("LastScene"));
        Assert.Equal("03 - Menu", ActiveScene);
        // The 10000 ms wait bounds the test if the post never arrives.
        Assert.True(request.Wait(10000));
        string body = new StreamReader(request.Result.Request.InputStream).ReadToEnd();
        request.Result.Response.Close();
        server.Stop();
        // The body is form-url-encoded, so the at sign in the email arrives as %40, and the field
        // keys must match what RegisterManager posts.
        Assert.Equal("entry.1193010644=Ana&entry.1948054502=30&entry.1991848800=ana%40mail.com", body);
    }

    [Fact]
    public void RegistrationShowsTheFirstFailingRuleAndLinksAndSkipWork()
    {
        // No listener is started for this url because this test only checks validation, links and
        // skipping, not the post.
        Register("http://127.0.0.1:9/");
        names.text = "Ana";
        email.text = "ana@mail";
        terms.isOn = false;
        Click(accept);
        // Age is still empty while the email is also malformed and the terms are off, yet only the
        // missing-fields message shows, so rules are checked in a fixed order and only the first
        // failure is reported.
        Assert.Equal("Todos los campos son necesarios", message.text);
        Assert.True(alert.activeSelf);
        age.text = "30";
        Click(accept);
        // With every field filled, the unchecked terms toggle is the next rule that fails, ahead
        // of the email format.
        Assert.Equal("Debes aceptar los términos legales y la política de privacidad", message.text);
        terms.isOn = true;
        Click(accept);
        Assert.Equal("El formato del email es incorrecto", message.text);
        UnityEngine.Object.FindObjectOfType<RegisterManager>().CloseAlert();
        Assert.False(alert.activeSelf);

        Click(GameObject.Find("Terminos").transform);
        Click(GameObject.Find("Politica").transform);
        // Both legal buttons open the same page, so that URL must be logged exactly twice.
        Assert.Equal(2, logs.Count(l => l == "OpenURL: http://www.garriza.example/mitetec/mlp.html"));
        Assert.False(skip.gameObject.activeSelf);
        // Skip is hidden after setup, so the test activates it by hand before clicking it.
        skip.gameObject.SetActive(true);
        Click(skip);
        Frames(1);
        // Skipping leaves the registered flag at 0 but still moves on to the menu.
        Assert.Equal(0, PlayerPrefs.GetInt("Registrado"));
        Assert.Equal("03 - Menu", ActiveScene);
    }

    Button left, right, start;
    GameObject menuPanel, redesPanel, temaPanel, back;
    /// <summary>
    /// Two distinct sprites let Assert.Same tell which one the left button got: index 0 while the
    /// social panel is open, index 1 back on the menu.
    /// </summary>
    Sprite[] sprites = { new Sprite(), new Sprite() };

    MenuManager Menu()
    {
        var menu = Add<MenuManager>("Menu");
        left = Add<Button>("Left");
        // The left button gets an Image so the manager has a sprite to swap.
        left.gameObject.AddComponent<Image>();
        right = Add<Button>("Right");
        start = Add<Button>("Empezar");
        menuPanel = Node("MenuPanel");
        redesPanel = Node("RedesPanel", null, false);
        temaPanel = Node("TematicaPanel", null, false);
        back = Node("Back");
        Set(menu, "_leftButton", left, "_rightButton", right, "_empezar", start, "_menuPanel", menuPanel,
            "_redesPanel", redesPanel, "_temaPanel", temaPanel, "_backImagen", back, "_buttons", sprites,
            "googleAnalytics", Add<GoogleAnalyticsV4>("GA"));
        Frames(1);
        return menu;
    }

    [Fact]
    public void MenuButtonsSwapThePanelsAndRestyleTheButtons()
    {
        Menu();
        // The left button toggles between the menu and the social panel, and the right button is
        // hidden while the social panel is open.
        Click(left);
        Assert.True(redesPanel.activeSelf);
        Assert.False(menuPanel.activeSelf);
        Assert.Same(sprites[0], left.GetComponent<Image>().sprite);
        Assert.False(right.gameObject.activeSelf);
        Click(left);
        Assert.True(menuPanel.activeSelf);
        Assert.Same(sprites[1], left.GetComponent<Image>().sprite);
        Assert.True(right.gameObject.activeSelf);
        // Start opens the theme panel and hides the back image; the left button then returns to
        // the menu and shows the back image again.
        Click(start);
        Assert.True(temaPanel.activeSelf);
        Assert.False(back.activeSelf);
        Click(left);
        Assert.True(menuPanel.activeSelf);
        Assert.True(back.activeSelf);
    }

    [Fact]
    public void MenuThemePickStoresItLoadsMainAfterTheHoldAndLogsTheEmail()
    {
        // The stored email is expected to appear as the label of the analytics event.
        PlayerPrefs.SetString("Email", "ana@mail.com");
        MenuManager menu = Menu();
        menu.CheckEvent("Navidad");
        Assert.Equal("Navidad", PlayerPrefs.GetString("Tema"));
        Assert.Equal("03 - Menu", PlayerPrefs.GetString("LastScene"));
        Assert.Equal("Normal", PlayerPrefs.GetString("MODE"));
        Assert.Contains("Analytics: event Acceso contenido / Navidad / ana@mail.com / 0", logs);
        Frames(50);
        // After 50 frames no scene has been loaded yet, so the load to the main scene waits for a
        // hold period and then happens within the next 30 frames.
        Assert.Equal("", ActiveScene);
        Assert.True(Host.FramesUntil(() => ActiveScene == "04 - Main", 30));
    }

    [Fact]
    public void MenuOpensThemesWhenBackFromMainAndExploradorHasItsOwnScene()
    {
        // A last scene of 04 - Main makes the menu open straight on the theme panel.
        PlayerPrefs.SetString("LastScene", "04 - Main");
        MenuManager menu = Menu();
        Assert.True(temaPanel.activeSelf);
        Assert.False(menuPanel.activeSelf);
        // This theme loads its own scene instead of 04 - Main.
        menu.CheckEvent("Explorador");
        Assert.True(Host.FramesUntil(() => ActiveScene == "Explorador_Main", 120));
    }

    [Fact]
    public void SocialButtonsOpenTheirPages()
    {
        var redes = Add<RedesManager>("Redes");
        // The button names reuse the field names, so they can be passed to Set in the same order.
        var buttons = new[] { "_face", "_tweet", "_insta", "_muerde" }.Select(n => Add<Button>(n)).ToArray();
        Set(redes, "_face", buttons[0], "_tweet", buttons[1], "_insta", buttons[2], "_muerde", buttons[3]);
        Frames(1);
        foreach (Button b in buttons) Click(b);
        // The whole log is compared, so the check covers one URL per click in click order and
        // nothing else logged.
        Assert.Equal(new[] { "OpenURL: https://www.facebook.com/mitetec", "OpenURL: https://twitter.com/mitetec",
            "OpenURL: https://www.instagram.com/mitetec/", "OpenURL: http://www.mitetec.example/" }, logs);
    }

    GameObject[] Themes()
    {
        // One group per theme, in the same order as the Set pairs, so groups[i] belongs to the
        // i-th theme.
        var groups = new[] { "_navidad", "_halloween", "_actividades", "_artmania", "_minihuerto", "_explorador" }.Select(n => Node(n)).ToArray();
        // The animator is made the first child of the first group, which is where the test reads
        // it back with GetChild(0).
        Add<Animator>("Santa", groups[0].transform);
        Scene<ModelController>("Models", "_navidad", groups[0], "_halloween", groups[1], "_actividades", groups[2],
            "_artmania", groups[3], "_minihuerto", groups[4], "_explorador", groups[5]);
        return groups;
    }

    [Fact]
    public void ModelControllerShowsOnlyTheStoredTheme()
    {
        PlayerPrefs.SetString("Tema", "Navidad");
        GameObject[] groups = Themes();
        // Only the stored theme's group is active; the other five stay hidden.
        Assert.Equal(new[] { true, false, false, false, false, false }, groups.Select(g => g.activeSelf));
        var animator = groups[0].transform.GetChild(0).GetComponent<Animator>();
        // Showing that theme also sets three flags on the animator inside its group.
        Assert.True(animator.GetBool("Santa") && animator.GetBool("Reno") && animator.GetBool("Pinguino"));
    }

    [Fact]
    public void ModelControllerShowsNoneForAnUnknownTheme()
    {
        PlayerPrefs.SetString("Tema", "Verano");
        // A theme name that matches no group leaves every group inactive.
        Assert.All(Themes(), g => Assert.False(g.activeSelf));
    }

    [Fact]
    public void SelfieFillsTheThemesMasksWearsThePickedOneAndHidesOnDisable()
    {
        PlayerPrefs.SetString("Tema", "Navidad");
        var scroll = Add<ScrollRect>("Scroll");
        scroll.gameObject.AddComponent<Animator>();
        // The content gets a RectTransform so mask items can be parented under it.
        scroll.content = Node("Content", scroll.transform).AddComponent<RectTransform>();
        var mask = Add<Image>("Mask");
        // The prefab item carries a Button and an Icon image child, and one copy is made per mask.
        GameObject item = Host.Prefab("Item");
        item.AddComponent<Button>();
        Node("Icon", item.transform).AddComponent<Image>();
        var open = Add<Button>("Open");
        Node("Arrow", open.transform);
        var masks = new[] { new Sprite(), new Sprite() };
        SelfieController selfie = Scene<SelfieController>("Selfie", "_scrollMasks", scroll, "_mascaraContainer", mask,
            "_navidadMasks", masks, "_itemPrefab", item, "_openScroll", open);

        // Two masks give two items, and the first mask is worn by default.
        Assert.Equal(2, scroll.content.childCount);
        Assert.Same(masks[0], mask.sprite);
        // Clicking the second item wears masks[1] and sets Out on the scroll's animator while
        // clearing In.
        Click(scroll.content.GetChild(1));
        Assert.Same(masks[1], mask.sprite);
        var animator = scroll.GetComponent<Animator>();
        Assert.True(animator.GetBool("Out") && !animator.GetBool("In"));
        // The open button reverses the two flags.
        Click(open);
        Assert.True(animator.GetBool("In") && !animator.GetBool("Out"));
        selfie.enabled = false;
        // Disabling the controller hides the worn mask.
        Assert.False(mask.gameObject.activeSelf);
    }
}
