/*
 * Drives the home menu and the tween scripts by stepping a simulated engine clock and checking
 * positions, colours, rotations, logs and GUI output at chosen moments. Each test builds its own
 * objects with the EngineTest helpers, adds the component under test, advances time with Run or
 * RunFor, then asserts the state at that point. Reaches polls a value until it comes within 0.01
 * of a target or a step budget runs out, so the timing tolerance lives in one place. Home builds
 * the hierarchy that UIMain is added onto.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class TweenTests : EngineTest
{
    /// <summary>True when the value comes to the target within the given time.</summary>
    static bool Reaches(Func<Vector3> value, Vector3 target, float seconds)
    {
        // The budget is the time divided by Engine.Step plus two spare steps, so a tween landing
        // on its last step still passes; if Step were 0.02, one second would allow 50 + 2 = 52
        // steps.
        return Engine.RunUntil(() => (value() - target).magnitude < 0.01f, (int)(seconds / Engine.Step) + 2);
    }

    static GameObject Home()
    {
        // The UIMain object sits under an object carrying UIManager, and the two poster images sit
        // under Recommend/Bkg1/Grid; each test builds this before adding UIMain.
        var home = Make(Make<UIManager>(null, "UI").gameObject, "UIMain");
        Make<RawImage>(home, "Recommend/Bkg1/Grid/movie1");
        Make<RawImage>(home, "Recommend/Bkg1/Grid/movie2");
        return home;
    }

    [Fact]
    public void CarouselSlidesLoopsSwapsPostersAndPauses()
    {
        Rig();
        var home = Home();
        var grid = home.transform.Find("Recommend/Bkg1/Grid");
        var main = home.AddComponent<UIMain>();
        // After three seconds the grid has started sliding and its x lies between 2 and 2.3; 3.1
        // seconds later it has moved further left and the posters sit on opposite sides at ±9.62.
        Engine.RunFor(3);
        float x = grid.position.x;
        Assert.InRange(x, 2f, 2.3f);
        Engine.RunFor(3.1f);
        Assert.True(grid.position.x < x);
        Near(new Vector3(9.62f, 0, 0), grid.Find("movie1").localPosition);
        Near(new Vector3(-9.62f, 0, 0), grid.Find("movie2").localPosition);

        // Passing false freezes the carousel, shown by the position holding for a second; passing
        // true resumes it, and within six seconds both posters are back at the origin.
        main.StopITweenMove(false);
        var held = grid.position;
        Engine.RunFor(1);
        Near(held, grid.position);
        main.StopITweenMove(true);
        Engine.RunFor(6);
        Near(Vector3.zero, grid.Find("movie1").localPosition);
        Near(Vector3.zero, grid.Find("movie2").localPosition);
    }

    [Theory]
    [InlineData("OnVRCinemaButtonClicked", "Jiqiren/yuanpanjiqiren_an", "VRCinema", 4f, "Scene_VRCinema")]
    [InlineData("OnGameButtonClicked", "Jijia/JIJIA_an", "Games/GamesInfo/GamesScrollView/Image", 3f, "Scene_Game")]
    [InlineData("On360ButtonClicked", "Feixingqi/weilaifeixingqi_an", "Video360", 3f, "Scene_360Video")]
    public void ButtonsFlyTheHeadBlackOutAndLoadTheirScene(string button, string robot, string pathHolder, float black, string scene)
    {
        var head = Rig().transform.Find("Head");
        // The animation is placed at the path under Scene_Main that the tested button uses, and
        // must be playing right after the click.
        var animation = Make<Animation>(null, "Scene_Main/" + robot);
        var home = Home();
        // A two-node path named fly, from the origin to z = 10, gives the head its flight route.
        var path = Make<iTweenPath>(home, pathHolder);
        path.pathName = "fly";
        path.nodes.AddRange(new[] { Vector3.zero, new Vector3(0, 0, 10) });
        Scene(scene, new Vector3(0, 0, 20));
        var main = home.AddComponent<UIMain>();
        Engine.Run(1);
        // Both eyes' black overlays are hidden first, so the test can see them switch back on.
        var eyes = new[] { "Left", "Right" }.Select(e => GameObject.Find("Main Camera " + e + "/Canvas/Black")).ToArray();
        foreach (var eye in eyes) eye.SetActive(false);

        // The handler is invoked by name through reflection, so one test covers all three buttons.
        typeof(UIMain).GetMethod(button).Invoke(main, null);
        Assert.True(animation.isPlaying);
        Engine.RunFor(0.5f);
        // Half a second in, the menu has shrunk to 0.6 on x and the head is about halfway along
        // the path, within 0.3.
        Near(new Vector3(0.6f, 0, 0), home.transform.localScale);
        Near(new Vector3(0, 0, 5), head.position, 0.3f);
        // The overlays are still off at black - 0.1 seconds after the click and on by black + 0.1;
        // for the cinema case, off at 3.9 and on at 4.1. The scene load is logged between black +
        // 0.9 and black + 1.1.
        Engine.RunFor(black - 0.6f);
        Assert.False(eyes[0].activeSelf);
        Engine.RunFor(0.2f);
        Assert.True(eyes.All(e => e.activeSelf));
        Engine.RunFor(0.8f);
        Assert.False(Engine.Logged("LoadNew SceneName:" + scene));
        Engine.RunFor(0.2f);
        Assert.True(Engine.Logged("LoadNew SceneName:" + scene));
    }

    [Fact]
    public void TweenScriptsReachTheirTargetsInTheirTime()
    {
        var colour = new GameObject("Colour");
        colour.AddComponent<MeshRenderer>().material = new Material();
        var fade = colour.AddComponent<ColorTransform>();
        fade.time = 1;
        fade.newColor = new Color(1, 0, 0);
        fade.alpha = 0.5f;
        var material = colour.GetComponent<Renderer>().material;
        // Red, green and alpha are packed into a Vector3 so Reaches can measure distance to 1, 0
        // and 0.5.
        Assert.True(Reaches(() => new Vector3(material.color.r, material.color.g, material.color.a), new Vector3(1, 0, 0.5f), 1));

        var move = new GameObject("Move").transform;
        move.gameObject.AddComponent<MoveSample>();
        Assert.True(Reaches(() => move.position, new Vector3(2, 0, 0), 1.1f));
        Assert.True(Reaches(() => move.position, Vector3.zero, 1));

        var spin = new GameObject("Spin").transform;
        spin.gameObject.AddComponent<RotateSample>();
        Assert.True(Reaches(() => spin.up, new Vector3(0, 0, 1), 1.4f));
        Assert.True(Reaches(() => spin.up, Vector3.up, 1));

        var grow = new GameObject("Grow").AddComponent<ScaleTransform>();
        grow.time = 1;
        grow.scale = new Vector3(2, 3, 4);
        Assert.True(Reaches(() => grow.transform.localScale, grow.scale, 1));

        var turn = new GameObject("Turn").AddComponent<RotateTransform>();
        turn.time = 1;
        // A 0.25 turn about y swings the right axis to -z. The loop type restarts the turn, so it
        // can be paused with false and resumed with true.
        turn.loopType = iTween.LoopType.loop;
        turn.rotation = new Vector3(0, 0.25f, 0);
        Assert.True(Reaches(() => turn.transform.right, new Vector3(0, 0, -1), 1));
        Engine.RunFor(0.5f);
        turn.StopRunning(false);
        var held = turn.transform.right;
        Engine.RunFor(1);
        Near(held, turn.transform.right);
        turn.StopRunning(true);
        Assert.True(Reaches(() => turn.transform.right, new Vector3(0, 0, -1), 0.5f));

        var walk = new GameObject("Walk");
        var path = walk.AddComponent<iTweenPath>();
        path.pathName = "walk";
        path.nodes.AddRange(new[] { Vector3.zero, new Vector3(10, 0, 0) });
        var along = walk.AddComponent<PathTransform>();
        along.time = 4;
        // The walker starts a quarter of the way along the four-second path, so after one step it
        // sits just past 2.5 of the ten units.
        along.pct = 0.25f;
        Engine.Run(1);
        Near(new Vector3(2.55f, 0, 0), walk.transform.position);
        Assert.True(Reaches(() => walk.transform.position, new Vector3(10, 0, 0), 3));
    }

    [Fact]
    public void AutoFadeHoldsTheBarsThenPartsThemUntilFaded()
    {
        var top = new GameObject("Top").transform;
        var bottom = new GameObject("Bottom").transform;
        top.position = new Vector3(0, 10, 0);
        var fade = new GameObject("Fade").AddComponent<AutoFade>();
        fade.Top = top.gameObject;
        fade.Bottom = bottom.gameObject;
        // The bars hold for the first 2.5 seconds, then part quickly, top upward and bottom
        // downward.
        Engine.RunFor(2.5f);
        Near(new Vector3(0, 10, 0), top.position);
        Engine.RunFor(1);
        Assert.InRange(top.position.y, 80f, 90f);
        Assert.InRange(bottom.position.y, -80f, -70f);

        // Holding Space for one step puts the bars back where they started and replays the hold
        // and part.
        Engine.Keys.Add(KeyCode.Space);
        Engine.Run(1);
        Engine.Keys.Clear();
        Near(new Vector3(0, 10, 0), top.position);
        Engine.RunFor(2.5f);
        Near(Vector3.zero, bottom.position);
        Engine.RunFor(2);
        // Once m_alpha has dropped below zero, the bars stop moving.
        Assert.True(fade.m_alpha < 0);
        var parted = top.position;
        Engine.RunFor(1);
        Near(parted, top.position);
    }

    [Fact]
    public void DragTurnsTheTargetAboutTheMainCameraAxes()
    {
        var camera = new GameObject("Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        // Rolling the camera 90° about z turns its up axis to -x and its right axis to +y. So with
        // speed 2, a horizontal delta of 45 turns the target 90° about -x, and a vertical delta of
        // 15 turns it -30° about +y, applied on the left of the earlier turn.
        camera.transform.rotation = Quaternion.Euler(0, 0, 90);
        var target = new GameObject("Target").transform;
        var drag = new GameObject("Drag").AddComponent<Drag>();
        drag.Target = target;
        drag.Speed = 2;
        drag.OnDrag(new PointerEventData { delta = new Vector2(45, 0) });
        Near(Quaternion.AngleAxis(90, new Vector3(-1, 0, 0)), target.rotation);
        drag.OnDrag(new PointerEventData { delta = new Vector2(0, 15) });
        Near(Quaternion.AngleAxis(-30, Vector3.up) * Quaternion.AngleAxis(90, new Vector3(-1, 0, 0)), target.rotation);
    }

    [Fact]
    public void SampleInfoShowsItsLabelsAndItsButtonOpensTheSite()
    {
        new GameObject("Info").AddComponent<SampleInfo>();
        Engine.Run(1);
        // Three GUI entries are drawn, the third being the button.
        Assert.Equal(3, Engine.Gui.Count);
        Assert.Equal("Button: http://itween.pixelplacement.com", Engine.Gui[2]);
        Assert.Empty(Engine.OpenedURLs);
        // Clicking the button by its label opens that address once, and nothing is opened before
        // the click.
        Engine.Click("http://itween.pixelplacement.com");
        Engine.Run(1);
        Assert.Equal(new[] { "http://itween.pixelplacement.com" }, Engine.OpenedURLs);
    }
}
