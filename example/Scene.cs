/*
 * Builds scene 0 in code, as Unity's loader builds it from the scene file: every object that the
 * scripts hold or look up, wired as their fields say, with blank placeholder art. Private
 * [SerializeField] fields are set by name, the way the loader sets them. The fields below let the
 * host and the tests find what the last build made.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// Counts the builds; Program reads it before its frame loop and stops once a frame has loaded
    /// the scene again.
    /// </summary>
    public static int loads;
    public static GameController gameController;
    public static UIController ui;
    public static GameObject menu;
    /// <summary>
    /// Every Text made through AddText, in creation order; ScreenPrinter walks this list and prints
    /// each one by its GameObject's name.
    /// </summary>
    public static List<Text> texts;
    public static DanceScreenController danceScreen;
    public static CrowdBee[] audience;
    public static MapScreenController mapScreen;
    public static MapGenerator generator;
    public static Tilemap features;
    public static MapPlayer[] mapPlayers;
    public static ParticleSystem flowerParticle;
    public static TakeScreenshots screenshots;

    /// <summary>
    /// LoadScene calls this while the host is loading, so no script gets Awake or OnEnable until
    /// the whole method returns; every field below is therefore wired before any script's Awake
    /// runs, and the order of steps here does not matter to them.
    /// </summary>
    public static void Build()
    {
        loads++;
        // A fresh list on each build keeps the texts of the previous, destroyed scene out of the
        // printout.
        texts = new List<Text>();
        AnimationCurve linear = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        // This curve rises to 0.4 at the midpoint and comes back to 0, so a value driven by it
        // ends where it started; the linear curve above maps 0 to 0 and 1 to 1.
        AnimationCurve outAndBack = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.4f), new Keyframe(1, 0));

        GameObject controller = new GameObject("GameController");
        // The host's FindWithTag matches this string, so
        // GameObject.FindGameObjectWithTag("GameController") returns this object.
        controller.tag = "GameController";
        gameController = controller.AddComponent<GameController>();
        screenshots = controller.AddComponent<TakeScreenshots>();
        // F12 is the key a script line names as F12 and Program passes to EngineHost.SetKey.
        Set(screenshots, "key", KeyCode.F12);

        // The UI: timer, result, instructions, countdown, scores and the menu.
        GameObject canvas = new GameObject("Canvas");
        ui = canvas.AddComponent<UIController>();
        ui.timerWindow = Add<Image>("TimerWindow", canvas);
        ui.timer = AddText("Timer", canvas, "");
        ui.timeBarFill = Add<Image>("TimeBarFill", canvas);
        ui.resultScreen = Add<Image>("ResultScreen", canvas);
        ui.result = AddText("Result", canvas, "");
        ui.instructionsScreen = Add<Image>("InstructionsScreen", canvas);
        ui.instructions = AddText("Instructions", canvas, "");
        ui.instructionTexts = new string[]
        {
            "Warm up! Dance your moves on the beat: P1 and P2 Horizontal and Vertical move, Attack and Defend fight.",
            "Each round you dance, then your bee replays the dance on the map.",
            "Bring nectar from the flower back to the hive to win the round!"
        };
        ui.countdownScreen = Add<Image>("CountdownScreen", canvas);
        // The countdown image and text start disabled; ScreenPrinter only prints a text while it
        // is enabled and its object is active.
        ui.countdownScreen.enabled = false;
        ui.countdown = AddText("Countdown", canvas, "");
        ui.countdown.enabled = false;
        ui.countdown.color = new Color(1, 1, 1, 1);
        FlashTextColor flash = ui.countdown.gameObject.AddComponent<FlashTextColor>();
        flash.target = ui.countdown;
        flash.flashColor = new Color(1, 0.8f, 0, 1);
        // Index 0 is the red player's score text and index 1 the yellow player's, the same order
        // as mapPlayers.
        ui.playerScores = new Text[] { AddText("Red", canvas, ""), AddText("Yellow", canvas, "") };
        // The menu is a Text, so ScreenPrinter rewrites and prints it, and Program hides it by
        // deactivating this object.
        menu = AddText("Menu", canvas, "").gameObject;

        // The dance screen: both dancing bees, their sword and shield icons and the crowd.
        GameObject dance = new GameObject("DanceScreen");
        danceScreen = dance.AddComponent<DanceScreenController>();
        danceScreen.player1Bee = Child("RedDancer", dance, new Vector3(-3, 0, 0)).transform;
        danceScreen.player2Bee = Child("YellowDancer", dance, new Vector3(3, 0, 0)).transform;
        danceScreen.player1Bee.gameObject.AddComponent<Animator>();
        danceScreen.player2Bee.gameObject.AddComponent<Animator>();
        danceScreen.p1Sword = Icon("RedSword", dance, linear, new Vector3(-4, 2, 0));
        danceScreen.p1Shield = Icon("RedShield", dance, linear, new Vector3(-2, 2, 0));
        danceScreen.p2Sword = Icon("YellowSword", dance, linear, new Vector3(2, 2, 0));
        danceScreen.p2Shield = Icon("YellowShield", dance, linear, new Vector3(4, 2, 0));
        audience = new CrowdBee[4];
        for (int i = 0; i < audience.Length; i++)
        {
            // Four crowd bees at x = -6, -2, 2 and 6, all at y = -4.
            audience[i] = Child("CrowdBee" + i, dance, new Vector3(-6 + 4 * i, -4, 0)).AddComponent<CrowdBee>();
        }
        danceScreen.audience = audience;
        // CrowdBee.Bounce multiplies this curve by bounceHeight, so with the default of 0.3 a bee
        // peaks 0.3 above rest halfway through and ends back at rest.
        danceScreen.crowdTween = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
        GameObject danceCover = Child("DanceCover", dance, Vector3.zero);
        // The cover starts fully transparent; the fade tweens below turn it black and back.
        danceCover.AddComponent<SpriteRenderer>().color = Color.clear;

        // The map screen: its view zooms and fades; the grid holds the tilemaps, bees and flower.
        GameObject map = new GameObject("MapScreen");
        mapScreen = map.AddComponent<MapScreenController>();
        // The grid and the map cover both sit under this view, so the zoom tweens added to it move
        // and scale the map together with its cover.
        GameObject view = Child("MapView", map, Vector3.zero);
        GameObject mapCover = Child("MapCover", view, Vector3.zero);
        mapCover.AddComponent<SpriteRenderer>().color = Color.clear;
        GameObject gridObject = Child("Grid", view, Vector3.zero);
        generator = gridObject.AddComponent<MapGenerator>();
        generator.grid = gridObject.AddComponent<Grid>();
        // The map spans x from -8 to 9 and y from -5 to 4, so MapText prints 10 rows of 18 cells.
        generator.botLeftCell = new Vector3Int(-8, -5, 0);
        generator.topRightCell = new Vector3Int(9, 4, 0);
        features = Add<Tilemap>("Features", gridObject);
        Set(generator, "ground", Add<Tilemap>("Ground", gridObject));
        Set(generator, "features", features);
        // The ground tiles are named Ground0 to Ground7 and go on a separate tilemap that MapText
        // never reads.
        Set(generator, "groundTiles", Tiles("Ground", 8));
        // MapText prints any named tile on the features tilemap that is not Slow, Hive or Flower
        // as #, which covers Obstacle and Border.
        Set(generator, "obstacles", new Tile[] { new Tile { name = "Obstacle" }, new Tile { name = "Border" } });
        Set(generator, "slows", new TileBase[] { new Tile { name = "Slow" } });
        Set(generator, "goals", new Tile[] { new Tile { name = "Flower" } });
        Set(generator, "starts", new Tile[] { new Tile { name = "Hive" } });
        // The order sets the printed marks: index 0 is drawn as 1 and index 1 as 2, and a second
        // bee landing on a 1 gives *.
        mapPlayers = new MapPlayer[] { Bee("RedBee", gridObject, linear, outAndBack), Bee("YellowBee", gridObject, linear, outAndBack) };
        flowerParticle = Add<ParticleSystem>("FlowerParticle", gridObject);
        // These fields are set through Set, the way the loader fills serialized fields, not by
        // direct assignment.
        Set(mapScreen, "gameController", gameController);
        Set(mapScreen, "generator", generator);
        Set(mapScreen, "mapPlayers", mapPlayers);
        Set(mapScreen, "flowerParticle", flowerParticle);
        danceScreen.mapPlayer1Bee = mapPlayers[0];

        gameController.mapScreen = mapScreen;
        gameController.danceScreen = danceScreen;
        gameController.ui = ui;

        // The transitions: zooms on the map's view, fades on the covers of both screens.
        SceneTransition transition = new GameObject("SceneTransition").AddComponent<SceneTransition>();
        // All four zoom tweens sit on the same view object; zooming in scales it from 1 to 4 and
        // zooming out from 4 back to 1.
        transition.zoomInPositionTween = Tween<TweenPosition>(view, linear);
        transition.zoomInScaleTween = Tween<TweenScale>(view, linear);
        transition.zoomInScaleTween.startScale = Vector3.one;
        transition.zoomInScaleTween.endScale = Vector3.one * 4;
        transition.zoomOutPositionTween = Tween<TweenPosition>(view, linear);
        transition.zoomOutScaleTween = Tween<TweenScale>(view, linear);
        transition.zoomOutScaleTween.startScale = Vector3.one * 4;
        transition.zoomOutScaleTween.endScale = Vector3.one;
        // A fade in takes a cover from clear to opaque black and a fade out goes back, each over
        // the 1.5 s that Tween sets.
        transition.fadeInMapTween = Fade(mapCover, linear, Color.clear, new Color(0, 0, 0, 1));
        transition.fadeOutMapTween = Fade(mapCover, linear, new Color(0, 0, 0, 1), Color.clear);
        transition.fadeInDanceTween = Fade(danceCover, linear, Color.clear, new Color(0, 0, 0, 1));
        transition.fadeOutDanceTween = Fade(danceCover, linear, new Color(0, 0, 0, 1), Color.clear);
    }

    /// <summary>
    /// GetField returns null for a name that does not exist, and for a private field declared only
    /// in a base class, so either case fails here with a NullReferenceException during the build.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static GameObject Child(string name, GameObject parent, Vector3 localPosition)
    {
        GameObject child = new GameObject(name);
        // The parent is set before localPosition, so the position given is relative to the parent.
        child.transform.parent = parent.transform;
        child.transform.localPosition = localPosition;
        return child;
    }

    static T Add<T>(string name, GameObject parent) where T : Component, new()
    {
        // Each component gets its own child object at the parent's origin, named by name;
        // ScreenPrinter prints texts under these names, and it shortens the one named Timer to
        // whole seconds.
        return Child(name, parent, Vector3.zero).AddComponent<T>();
    }

    static Text AddText(string name, GameObject parent, string text)
    {
        Text added = Add<Text>(name, parent);
        added.text = text;
        texts.Add(added);
        return added;
    }

    static Tile[] Tiles(string name, int count)
    {
        Tile[] tiles = new Tile[count];
        for (int i = 0; i < count; i++)
        {
            // Names run from name followed by 0 up to count minus 1, for example Ground0 to
            // Ground7 when count is 8.
            tiles[i] = new Tile { name = name + i };
        }
        return tiles;
    }

    // A hidden icon that grows when shown and hides itself again.
    static GameObject Icon(string name, GameObject parent, AnimationCurve curve, Vector3 localPosition)
    {
        GameObject icon = Child(name, parent, localPosition);
        icon.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        TweenScale grow = icon.AddComponent<TweenScale>();
        grow.animationCurve = curve;
        // The grow tween starts disabled and is set to take 0.2 s, scaling the icon from half size
        // to full size.
        grow.duration = 0.2f;
        grow.startScale = Vector3.one * 0.5f;
        grow.endScale = Vector3.one;
        grow.enabled = false;
        icon.AddComponent<DisableAfterTime>().disableTime = 0.4f;
        // Deactivated while loading, so the host sends no Awake to the icon's scripts at load;
        // they wake the first time the icon is activated.
        icon.SetActive(false);
        return icon;
    }

    static MapPlayer Bee(string name, GameObject grid, AnimationCurve moveTween, AnimationCurve failTween)
    {
        GameObject bee = Child(name, grid, Vector3.zero);
        MapPlayer player = bee.AddComponent<MapPlayer>();
        bee.AddComponent<Animator>();
        player.moveTween = moveTween;
        player.failTween = failTween;
        player.nectarEffect = Add<ParticleSystem>("Nectar", bee);
        player.effectSprite = Add<SpriteRenderer>("Effect", bee);
        player.effectSprite.enabled = false;
        // The effect sprites are named, in order, Attack, Defend and Dizzy.
        player.effectSprites = new Sprite[] { new Sprite { name = "Attack" }, new Sprite { name = "Defend" }, new Sprite { name = "Dizzy" } };
        return player;
    }

    static T Tween<T>(GameObject target, AnimationCurve curve) where T : MonoBehaviour, new()
    {
        T tween = target.AddComponent<T>();
        // T is only known to be a MonoBehaviour here, so the curve and duration are set by field
        // name through reflection.
        Set(tween, "animationCurve", curve);
        Set(tween, "duration", 1.5f);
        // Tweens start disabled and stay idle until a caller enables them.
        tween.enabled = false;
        return tween;
    }

    static TweenColor Fade(GameObject cover, AnimationCurve curve, Color from, Color to)
    {
        TweenColor fade = Tween<TweenColor>(cover, curve);
        fade.startColor = from;
        fade.endColor = to;
        return fade;
    }
}
