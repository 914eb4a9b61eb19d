/*
 * Builds each named scene from code. Install makes Build the Engine's scene builder, and Build
 * creates the scene's objects through the Obj, Text, Clip and Source helpers, then fills their
 * fields and the references between components by hand. Positions are parent-relative, so most
 * layouts here follow from a loop index. The IntroBlack volume setter and the options menu share
 * the static Mixer. The name "quit" builds nothing and only raises Quit, which Program's input
 * loop checks before reading each command.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Builds each scene's objects with their inspector fields filled, as the engine does from a scene
/// file. Art is a blank placeholder: objects carry a Renderer or TextMesh and no picture.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The one mixer of the game, kept with VolumeSetter across scenes.
    /// </summary>
    public static readonly AudioMixer Mixer = new AudioMixer { name = "Master" };

    /// <summary>
    /// Set when the game loads "quit".
    /// </summary>
    public static bool Quit;

    public static void Install()
    {
        // Program calls this before Engine.LoadScene, so its first scene is built here too.
        Engine.SceneBuilder = Build;
    }

    public static void Build(string name)
    {
        // Every build is logged with its name, so the log shows the order in which scenes were
        // entered.
        Debug.Log("== scene " + name);
        switch (name)
        {
            case "IntroBlack":
                Obj("IntroBlack").AddComponent<IntroBlack>();
                // IntroBlack is the only scene here that adds a VolumeSetter, and it hands that
                // setter the shared Mixer.
                Obj("VolumeSetter").AddComponent<VolumeSetter>().mixer = Mixer;
                break;
            case "PresentsTextAnim":
                Obj("Presents").AddComponent<Presents>();
                break;
            case "TitleScreen":
                TitleScreen();
                break;
            case "ProfileSelect":
                ProfileSelect();
                break;
            case "OptionsMenu":
                OptionsMenu();
                break;
            case "CreditsScene":
                CreditsScene();
                break;
            case "WorldExplore":
                WorldExplore();
                break;
            case "EndGameScene":
                Obj("EndGameScene").AddComponent<EndGameScene>();
                break;
            case "TheEndScene":
                // This scene gets no objects from here.
                break;
            case "ProcGen":
                Obj("ProcGen").AddComponent<ProcGenLevel>();
                break;
            case "quit":
                // No objects are built. Once Quit is set, Program's loop stops before reading
                // another line.
                Quit = true;
                break;
            default:
                // An unknown name is only logged, and the scene gets no objects from here.
                Debug.Log("no scene " + name);
                break;
        }
    }

    /// <summary>
    /// The position is local: relative to the parent when there is one, otherwise the world
    /// position.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static TextMesh Text(string name, GameObject parent, string text, float y = 0)
    {
        // Text objects sit at x 0 and the given y inside their parent.
        var mesh = Obj(name, parent, 0, y).AddComponent<TextMesh>();
        mesh.text = text;
        return mesh;
    }

    static AudioClip Clip(string name, float length = 0.5f)
    {
        return AudioClip.Create(name, length);
    }

    static AudioSource Source(GameObject go)
    {
        var source = go.AddComponent<AudioSource>();
        // playOnAwake is cleared so these sources stay silent until a script plays them.
        source.playOnAwake = false;
        return source;
    }

    static Camera MainCamera(float z = -10)
    {
        return Obj("Camera", null, 0, 0, z).AddComponent<Camera>();
    }

    static void TitleScreen()
    {
        MainCamera();
        var root = Obj("TitleScreen");
        var title = root.AddComponent<TitleScreen>();
        Obj("Rumbler").AddComponent<Rumbler>();
        var setter = Obj("Environment").AddComponent<EnvironmentSetter>();
        setter.bbqsOn = true;
        title.setter = setter;
        string[] items = { "Play", "Options", "Credits", "Quit" };
        // There are four menu items, so four sausages and four texts, and two forks per item for
        // eight in all.
        title.sausages = new GameObject[4];
        title.forks = new GameObject[8];
        title.texts = new TextMesh[4];
        for (int i = 0; i < 4; i++)
        {
            // Items step 2 downward: sausage0 sits at y 0 and sausage3 at y -6.
            var sausage = Obj("sausage" + i, root, 0, -2 * i);
            sausage.AddComponent<Renderer>();
            Obj("glow", sausage);
            // The cooked look starts hidden.
            Obj("cooked", sausage).SetActive(false);
            title.sausages[i] = sausage;
            title.texts[i] = Text("text" + i, sausage, items[i]);
            for (int side = 0; side < 2; side++)
            {
                // Forks are indexed 2*i+side. Item 1 gets fork2 at x -2 and fork3 at x 2, both at
                // y -2 beside its sausage.
                var fork = Obj("fork" + (2 * i + side), root, side == 0 ? -2 : 2, -2 * i);
                fork.AddComponent<RotateAboutNonJankey>().amount = 30;
                title.forks[2 * i + side] = fork;
            }
        }
        // The version text starts empty, at y 4 above the items.
        title.versiontext = Text("version", root, string.Empty, 4);
        title.sigil = Obj("sigil", root).AddComponent<Renderer>();
        // The sigil starts hidden.
        title.sigil.gameObject.SetActive(false);
        title.barcodeAnim = Obj("barcode", root).AddComponent<Animator>();
        title.emitter = Obj("sparks", root).AddComponent<ParticleEmitter>();
        title.sfx_fire_crackles = new[] { Clip("crackle1"), Clip("crackle2") };
        title.cracklegroup = new AudioMixerGroup { name = "SFXGroup" };
        title.asource = Source(root);
        title.sfx_changeselection = Clip("changeselection");
        title.sfx_barcodescan = Clip("barcodescan");
        title.sfx_select = Clip("select");
        title.noMovePunchAmount = 0.3f;
        title.noMovePunchLength = 0.3f;

        // The lyrics sit 6 above the title root, with the song playing from this object's own
        // AudioSource.
        var lyricsObject = Obj("Lyrics", root, 0, 6);
        var song = lyricsObject.AddComponent<AudioSource>();
        var lyrics = lyricsObject.AddComponent<Lyrics>();
        song.clip = Clip("titlesong", 16.5f);
        lyrics.clip = song;
        // The reversed clip has the same 16.5 length as the song.
        lyrics.reversedTitle = Clip("titlesong_reversed", 16.5f);
        lyrics.syllables = new GameObject[6];
        lyrics.syllables_highlighted = new GameObject[6];
        // Each of the six syllables has a plain "la" and a lit "LA" text at the same spot.
        for (int i = 0; i < 6; i++)
        {
            lyrics.syllables[i] = Text("syllable" + i, lyricsObject, "la").gameObject;
            lyrics.syllables_highlighted[i] = Text("syllable" + i + "_lit", lyricsObject, "LA").gameObject;
        }
        lyrics.dots = Text("dots", lyricsObject, "...").gameObject;
        // Lyrics gets the same array object as the title rather than a copy, so both scripts work
        // on the same eight forks.
        lyrics.forks = title.forks;
        title.lyrics = lyrics;
    }

    static void ProfileSelect()
    {
        MainCamera();
        var root = Obj("ProfileSelect");
        var select = root.AddComponent<SlotSelect>();
        Obj("Rumbler").AddComponent<Rumbler>();
        var everythingelse = Obj("everythingelse", root);
        var confirm = Obj("confirm", root);
        // The confirm panel starts hidden, while everythingelse stays active.
        confirm.SetActive(false);
        select.everythingelsepanel = everythingelse;
        select.confirmpanel = confirm;
        // Yes and no are one-element arrays, placed at y 1 and y -1.
        select.confirmyes = new[] { Text("yes", confirm, "I'm Sure", 1) };
        select.confirmno = new[] { Text("no", confirm, "Nopers", -1) };
        // Each of these six arrays holds one entry per slot, three in all.
        select.UnselectedSlots = new GameObject[3];
        select.SelectedSlots = new GameObject[3];
        select.UnselectedCancels = new GameObject[3];
        select.SelectedCancels = new GameObject[3];
        select.animators = new Animator[3];
        select.residue = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // The x position 4*(i-1) puts Slot1, Slot2 and Slot3 at x -4, 0 and 4.
            var slot = Obj("Slot" + (i + 1), everythingelse, 4 * (i - 1));
            var unselected = Obj("unselected", slot);
            Obj("zCylinder2", unselected).AddComponent<Renderer>();
            Text("sausagecount", unselected, string.Empty);
            var selected = Obj("selected", slot);
            // The selected view's content sits in a child named Slot1_d, Slot2_d or Slot3_d.
            var detail = Obj("Slot" + (i + 1) + "_d", selected);
            Obj("zCylinder2", detail).AddComponent<Renderer>();
            Text("sausagecount", detail, string.Empty);
            select.UnselectedSlots[i] = unselected;
            select.SelectedSlots[i] = selected;
            // Both clear texts sit at y -3 under their slot.
            select.UnselectedCancels[i] = Text("clear", slot, "clear", -3).gameObject;
            select.SelectedCancels[i] = Text("clear_selected", slot, "[ clear ]", -3).gameObject;
            select.animators[i] = slot.AddComponent<Animator>();
            select.residue[i] = Obj("residue", slot);
        }
        select.asource = Source(root);
        select.sfx_changeselection = Clip("changeselection");
        select.sfx_action = Clip("action");
        select.sfx_clear = Clip("clear");
    }

    static void OptionsMenu()
    {
        MainCamera();
        var root = Obj("OptionsMenu");
        var options = root.AddComponent<OptionsMenu>();
        Obj("Rumbler").AddComponent<Rumbler>();
        // This is the same AudioMixer instance that IntroBlack gave to VolumeSetter.
        options.mixer = Mixer;
        options.asource = Source(root);
        options.blip = Clip("blip");
        options.leavesound = Clip("leave");
        options.colors = new[] { "ff0000", "ffff00", "00ff00", "00ffff", "0000ff", "ff00ff" };
        // The resolution text starts empty.
        options.resolutionText = Text("text", root, string.Empty);
    }

    static void CreditsScene()
    {
        // The camera is at z 0 and the credits block at z 10, two units below centre.
        MainCamera(0);
        var credits = Obj("Credits", null, 0, -2, 10);
        credits.transform.localScale = new Vector3(6, 10, 0.1f);
        credits.AddComponent<Renderer>();
        // The credits text comes from the Resources asset "credits", the same asset WorldExplore
        // gives the console as creditsfile.
        credits.AddComponent<TextMesh>().text = ((TextAsset)Resources.Load("credits")).text;
        credits.AddComponent<Velocity>().velocity = new Vector3(0, 2, 0);
    }

    static void WorldExplore()
    {
        var gameObject = Obj("Game");
        var game = gameObject.AddComponent<Game>();
        game.worldname = "overworld";
        // The levels and offsets are given in the same order: grange at 0,0,0 and crater at
        // 12,-3,0.
        game.levels = new List<string> { "grange", "crater" };
        game.offsets = new List<Coord> { new Coord(0, 0, 0), new Coord(12, -3, 0) };
        // Game.SetText looks up this level name in the islands to show its display name.
        gameObject.AddComponent<LoaderSaver>().levelname = "grange";
        gameObject.AddComponent<MapEditor>();
        var tweets = gameObject.AddComponent<BirdTweets>();
        tweets.asource = Source(gameObject);
        tweets.Tweets = new[] { Clip("tweet1"), Clip("tweet2"), Clip("tweet3") };
        gameObject.GetComponent<EnvironmentFader>().timeofday = 1;
        gameObject.AddComponent<SaveGame>();

        var textholder = Obj("textholder");
        game.leveltext = Text("leveltext", textholder, string.Empty, 5);
        // The briefing sits at y -5, and Game.CheckBriefingText shows it only while no level is
        // completed.
        game.briefing = Text("briefing", textholder, "Cook every sausage, then go back where you started.", -5).gameObject;

        var sceneContainer = Obj("SceneContainer");
        var escMenuObject = Obj("EscMenuGO", sceneContainer);
        var loadGameContainer = Obj("LoadGameContainer", sceneContainer);
        loadGameContainer.SetActive(false);
        // Game.Update treats SceneContainer.activeSelf as "menu open", so starting it inactive
        // begins play with the menu closed and lets Escape open it.
        sceneContainer.SetActive(false);
        var escmenu = escMenuObject.AddComponent<EscMenuContainer>();
        var saveSelect = loadGameContainer.AddComponent<SaveSelect>();
        game.escmenu = escmenu;
        escmenu.game = game;
        escmenu.SceneContainer = sceneContainer;
        escmenu.EscMenuGO = escMenuObject;
        escmenu.LoadGameContainer = loadGameContainer;
        escmenu.saveSelect = saveSelect;
        // Both fields hold the same SaveSelect.
        escmenu.saveselect = saveSelect;
        escmenu.selector = Text("selector", escMenuObject, ">").gameObject;
        // Continue, Load and Quit sit at y 14, 8 and 2, and Load's TextMesh becomes loadtext.
        escmenu.options = new[] { "Continue", "Load", "Quit" }.Select((o, i) => Text(o, escMenuObject, o, 14 - 6 * i).gameObject).ToArray();
        escmenu.loadtext = escmenu.options[1].GetComponent<TextMesh>();
        escmenu.disabledColor = new Color(0.5f, 0.5f, 0.5f);
        escmenu.textholder = textholder;

        saveSelect.game = game;
        saveSelect.escmenu = escmenu;
        saveSelect.loadgameplayer = Obj("loadgameplayer", loadGameContainer);
        saveSelect.loadgameplayermodel = Obj("model", saveSelect.loadgameplayer).AddComponent<Animation>();
        // There are six save panels, each with a count text and a date text.
        saveSelect.panels = new GameObject[6];
        saveSelect.sausagecounts = new TextMesh[6];
        saveSelect.dates = new TextMesh[6];
        for (int i = 0; i < 6; i++)
        {
            // The panels run from y 10 down in steps of 4: 10, 6, 2, -2, -6, -10.
            var panel = Obj("panel" + i, loadGameContainer, 0, 10 - 4 * i);
            saveSelect.panels[i] = panel;
            saveSelect.sausagecounts[i] = Text("sausagecount", panel, string.Empty);
            // The dates entries are TextMeshes named "island", placed at y -1 under each panel's
            // count.
            saveSelect.dates[i] = Text("island", panel, string.Empty, -1);
        }
        saveSelect.asource = Source(loadGameContainer);
        saveSelect.sfx_changeselect = Clip("changeselect");
        saveSelect.sfx_action = Clip("action");
        saveSelect.sfx_close = Clip("close");

        var consoleObject = Obj("Console");
        var console = consoleObject.AddComponent<Console>();
        console.textmesh = consoleObject.AddComponent<TextMesh>();
        console.asource = Source(consoleObject);
        console.aclip = Clip("type");
        console.creditsfile = (TextAsset)Resources.Load("credits");
        escmenu.console = consoleObject;

        // CameraTrack finds this object by the name "player". With the camera at 3,11,-8, its
        // Start keeps an offset of (0,10,-10).
        Obj("player", null, 3, 1, 2);
        var camera = Obj("Camera", null, 3, 11, -8);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraTrack>();
        var film = camera.AddComponent<RotateFilm>();
        film.game = game;
        film.offset = new Vector3(0, 6, -12);
        // The hint text is the only UI handed to RotateFilm to hide.
        film.UIToHide = new[] { Text("hud", null, "hint: ask the console").gameObject };
        film.env = Obj("Environment").AddComponent<EnvironmentManager>();
        film.env.dat = new EnvironmentDat { name = "day" };
        // The screenshot component is added but starts disabled.
        camera.AddComponent<CaptureScreenshots>().enabled = false;

        var sea = Obj("sea", null, 0, -2.4f, 0);
        sea.AddComponent<Renderer>();
        sea.AddComponent<SeaCenter>();
        var wobble = sea.AddComponent<WobbleOffsets>();
        // The sea wobbles on the x axis only, by 0.1.
        wobble.axes = new Vector2(1, 0);
        wobble.amount = 0.1f;
        Obj("palm", null, 5, 0, 5).AddComponent<WobbleRot>().amount = 10;
        // The tutorial sign's Suicide component gets the Game reference.
        Obj("tutorialsign", null, 2, 0, 0).AddComponent<Suicide>().game = game;
        // Like the title, profile and options scenes, this scene gets its own Rumbler object.
        Obj("Rumbler").AddComponent<Rumbler>();
    }
}
