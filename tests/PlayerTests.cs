/*
 * Drives the gaze pointer, both video control panels, the VR camera split, scale flipping, delayed
 * quit, the player scrollbar and Main's quit path. Most handlers are called directly while the
 * engine clock is advanced. Player builds the scene both control panels need and checks the state
 * they start in. Each timed behaviour is checked just before and just after its delay.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using talvirel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : EngineTest
{
    [Fact]
    public void GazeFillsTheRingsThenConfirmsOnce()
    {
        // Adding a VRPointer makes it the module's cardboardPointer. The single ring Image is the
        // progress indicator whose fill is read below.
        var pointer = new GameObject("Pointer").AddComponent<VRPointer>();
        Assert.Same(pointer, GazeInputModule.cardboardPointer);
        var ring = Make<Image>(pointer.gameObject, "Ring");
        pointer.progress = new[] { ring };
        var target = new GameObject("Target").AddComponent<EyeTrigger>();
        var heard = new List<string>();
        target.onEnter.AddListener(() => heard.Add("enter"));
        target.onConfirm.AddListener(() => heard.Add("confirm"));
        target.onExit.AddListener(() => heard.Add("exit"));
        target.onExitTwo.AddListener(() => heard.Add("exit two"));
        Engine.Run(1);
        pointer.Notify = o => heard.Add("notify " + o.name);

        // At 0.9 s of gaze the ring is still empty, and at 3 s it is about half full. By 6 s,
        // Notify and then confirm have each fired once. Exit and exit-two come only from the
        // explicit calls.
        GazeInputModule.cardboardPointer.OnGazeStart(null, target.gameObject, Vector3.zero);
        Assert.Equal(new[] { "enter" }, heard);
        Engine.RunFor(0.9f);
        Assert.Equal(0, ring.fillAmount);
        Engine.RunFor(2.1f);
        Assert.InRange(ring.fillAmount, 0.49f, 0.51f);
        Engine.RunFor(3);
        GazeInputModule.cardboardPointer.OnGazeExit(null, target.gameObject);
        target.OnExitTwo();
        Assert.Equal(new[] { "enter", "notify Target", "confirm", "exit", "exit two" }, heard);

        // With EnterTriggerClose set, a six-second gaze leaves the ring empty and adds no second
        // confirm.
        new GameObject("Tools").AddComponent<EyeTriggerTools>().EnterTriggerClose = true;
        Engine.Run(1);
        GazeInputModule.cardboardPointer.OnGazeStart(null, target.gameObject, Vector3.zero);
        Engine.RunFor(6);
        Assert.Equal(0, ring.fillAmount);
        Assert.Equal(1, heard.Count(h => h == "confirm"));
    }

    /// <summary>A player object with its MPMP and FunctionUI, the scrollbar and the rig's Main Camera.</summary>
    static GameObject Player<T>() where T : MonoBehaviour
    {
        // Builds the rig for its Main Camera, an MPMP with duration 120000, the FunctionUI buttons
        // and bar, and a root "Scrollbar" at 0.5 that handlers find by name. playingData is set
        // before T is added and the frame runs, and the asserts show T copied the video path into
        // MPMP.
        Rig();
        var player = new GameObject("Player");
        player.AddComponent<MPMP>().duration = 120000;
        Make(player, "FunctionUI/PlayButton");
        Make(player, "FunctionUI/PauseButton");
        Make<Image>(player, "FunctionUI/ScrollBar/Top");
        Make<Scrollbar>(null, "Scrollbar").value = 0.5f;
        INotifier.playingData = new IData { DataPath = "videos/1.mp4" };
        player.AddComponent<T>();
        Engine.Run(1);
        Assert.Equal("videos/1.mp4", player.GetComponent<MPMP>().path);
        Assert.False(player.transform.Find("FunctionUI").gameObject.activeSelf);
        Assert.False(player.transform.Find("FunctionUI/PlayButton").gameObject.activeSelf);
        Assert.True(player.transform.Find("FunctionUI/PauseButton").gameObject.activeSelf);
        return player;
    }

    /// <summary>
    /// Counts the engine log lines that record a load of the named scene.
    /// </summary>
    static int Loads(string scene) { return Engine.Log.Count(l => l == "LoadScene  Name:" + scene); }

    [Fact]
    public void UIPlayPlaysPausesSetsVolumeSeeksAndLeaves()
    {
        var player = Player<UIPlay>();
        var play = player.GetComponent<UIPlay>();
        var mp = player.GetComponent<MPMP>();
        var ui = player.transform.Find("FunctionUI").gameObject;
        // Pausing swaps the buttons. Play then resumes from the seek position, not from zero.
        play.OnPauseButtonClicked();
        Assert.True(mp.IsPaused());
        Assert.True(ui.transform.Find("PlayButton").gameObject.activeSelf);
        Assert.False(ui.transform.Find("PauseButton").gameObject.activeSelf);
        mp.SeekTo(500);
        play.Play();
        Assert.False(mp.IsPaused());
        Assert.Equal(500, mp.position);

        // One increase followed by three reductions leaves the bar top near 0.7. Ten more
        // reductions stop m_fVolume at 0 instead of going below it.
        play.OnVolumeIncreaseClicked();
        for (int i = 0; i < 3; i++) play.OnVolumeReductionClicked();
        play.SetScrollBarValue();
        Assert.InRange(ui.transform.Find("ScrollBar/Top").GetComponent<Image>().fillAmount, 0.69f, 0.71f);
        for (int i = 0; i < 10; i++) play.OnVolumeReductionClicked();
        Assert.Equal(0, play.m_fVolume);

        // The scrollbar value is mapped onto duration. At 0.5 × 120000 the position is 60000, and
        // after a drag to 0.25 it is 0.25 × 120000 = 30000. VRPointer.isDragging is true only
        // between OnDragOpen and OnDragClose.
        play.OnValueChanged();
        Assert.Equal(60000, mp.position);
        ui.SetActive(true);
        play.OnDragOpen();
        Assert.True(VRPointer.isDragging);
        GameObject.Find("Scrollbar").GetComponent<Scrollbar>().value = 0.25f;
        play.OnDragClose();
        Assert.False(VRPointer.isDragging);
        Assert.Equal(30000, mp.position);
        // The panel hides about three seconds after the drag ends: it is still shown at 2.9 s and
        // hidden at 3.1 s.
        Engine.RunFor(2.9f);
        Assert.True(ui.activeSelf);
        Engine.RunFor(0.2f);
        Assert.False(ui.activeSelf);

        // OnEnd loads preSceneName, and the Escape key loads it again, hence two loads. Return
        // goes to Scene_VRCinema.
        INotifier.preSceneName = "Scene_Last";
        play.OnEnd();
        Engine.Keys.Add(KeyCode.Escape);
        Engine.Run(1);
        Assert.Equal(2, Loads("Scene_Last"));
        play.OnReturnButtonClicked();
        Assert.True(Engine.Logged("LoadNew SceneName:Scene_VRCinema"));
    }

    [Fact]
    public void UIFYTPlaysShowsTheMenuForFiveSecondsSetsVolumeSeeksAndLeaves()
    {
        var player = Player<UIFYT>();
        var fyt = player.GetComponent<UIFYT>();
        var mp = player.GetComponent<MPMP>();
        var ui = player.transform.Find("FunctionUI").gameObject;
        // In UIFYT the play button resumes from the seek position and hides itself. Pressed again
        // while playing, it restarts at position 0.
        fyt.OnPauseButtonClicked();
        mp.SeekTo(500);
        fyt.OnPlayButtonClicked();
        Assert.False(mp.IsPaused());
        Assert.Equal(500, mp.position);
        Assert.False(ui.transform.Find("PlayButton").gameObject.activeSelf);
        fyt.OnPlayButtonClicked();
        Assert.Equal(0, mp.position);

        // The menu stays up about five seconds after DisableFunctionUI: shown at 4.9 s, hidden at
        // 5.1 s.
        fyt.OnMenuButtonClicked();
        Assert.True(ui.activeSelf);
        fyt.DisableFunctionUI();
        Engine.RunFor(4.9f);
        Assert.True(ui.activeSelf);
        Engine.RunFor(0.2f);
        Assert.False(ui.activeSelf);

        // One increase followed by one reduction leaves the bar top near 0.9.
        fyt.OnVolumeIncreaseClicked();
        fyt.OnVolumeReductionClicked();
        fyt.SetScrollBarValue();
        Assert.InRange(ui.transform.Find("ScrollBar/Top").GetComponent<Image>().fillAmount, 0.89f, 0.91f);
        fyt.OnValueChanged();
        Assert.Equal(60000, mp.position);
        // With m_data null, the play button leaves the position where OnValueChanged put it.
        fyt.m_data = null;
        fyt.OnPlayButtonClicked();
        Assert.Equal(60000, mp.position);

        // Unlike UIPlay, this sequence has no Escape press, so OnEnd alone accounts for a single
        // load of preSceneName.
        INotifier.preSceneName = "Scene_Last";
        fyt.OnEnd();
        Assert.Equal(1, Loads("Scene_Last"));
        fyt.OnReturnButtonClicked();
        Assert.True(Engine.Logged("LoadNew SceneName:Scene_VRCinema"));
    }

    [Fact]
    public void VRSetupSplitsTheCameraAndScaleFlipMirrors()
    {
        // The screen is on layer 9, so the eye camera must cull to that layer alone, mask 1 << 9 =
        // 512. TOP draws to the upper half of the viewport and RIGHT to the right half.
        var screen = new GameObject("Screen") { layer = 9 };
        var camera = new GameObject("Eye").AddComponent<Camera>();
        var setup = screen.AddComponent<MPMP_VR_Setup>();
        setup.vrMode = VRVideoMode.TOP;
        setup.vrCamera = camera;
        var flip = new GameObject("Flip").AddComponent<MPMPScaleFlip>();
        flip.transform.localScale = new Vector3(1, 2, 3);
        flip.axisMode = MPMPScaleFlip.Axis.Z;
        Engine.Run(1);
        // On start, the setup publishes the screen's MeshFilter and its mode through MPMP's static
        // fields.
        Assert.Same(screen.GetComponent<MeshFilter>(), MPMP.vrMesh);
        Assert.Equal(VRVideoMode.TOP, MPMP.vrMode);
        Assert.Equal(new Rect(0, 0.5f, 1, 0.5f), camera.rect);
        Assert.Equal(1 << 9, camera.cullingMask);
        setup.vrMode = VRVideoMode.RIGHT;
        setup.UpdateCamera();
        Assert.Equal(new Rect(0.5f, 0, 0.5f, 1), camera.rect);

        // On start the Z flip negates z once. Two further flips cancel each other, and a Y flip
        // then negates y.
        Near(new Vector3(1, 2, -3), flip.transform.localScale);
        flip.DoFlip();
        flip.DoFlip();
        Near(new Vector3(1, 2, -3), flip.transform.localScale);
        flip.axisMode = MPMPScaleFlip.Axis.Y;
        flip.DoFlip();
        Near(new Vector3(1, -2, -3), flip.transform.localScale);
    }

    [Fact]
    public void DelayQuitDestroysThePlayersAndQuitsAfterItsSleep()
    {
        // Application.Quit must block for at least threadSleep, 0.1 s = 100 ms. It must also
        // destroy both players, which then compare equal to null, and mark the engine quitted.
        var a = new GameObject("A").AddComponent<MPMP>();
        var b = new GameObject("B").AddComponent<MPMP>();
        new GameObject("Quit").AddComponent<MPMP_DelayQuit>().threadSleep = 0.1f;
        var clock = Stopwatch.StartNew();
        Application.Quit();
        Assert.True(clock.ElapsedMilliseconds >= 100);
        Assert.True(a == null && b == null);
        Assert.True(Engine.Quitted);
    }

    [Fact]
    public void PlayerScrollBarCallsItsDragCallbacks()
    {
        // Drag calls with no callbacks set must not throw. The begin callback sees dragging
        // already true, so the base Scrollbar handling runs before it.
        var bar = new GameObject("Bar").AddComponent<PlayerScrollBar>();
        bar.OnBeginDrag(new PointerEventData());
        bar.OnEndDrag(new PointerEventData());
        var calls = new List<string>();
        bar.onDragBegin = () => calls.Add(bar.dragging ? "begin after Scrollbar" : "begin");
        bar.onDragEnd = () => calls.Add("end");
        bar.dragging = false;
        bar.OnBeginDrag(new PointerEventData());
        bar.OnEndDrag(new PointerEventData());
        Assert.Equal(new[] { "begin after Scrollbar", "end" }, calls);
    }

    [Fact]
    public void CloseUnitySetsPortraitAndQuits()
    {
        // Starting from landscape shows that CloseUnity itself switches to portrait before
        // quitting.
        Screen.orientation = ScreenOrientation.Landscape;
        new GameObject("Main").AddComponent<Main>().CloseUnity();
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        Assert.True(Engine.Quitted);
    }
}
