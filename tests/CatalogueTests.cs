/*
 * Drives the catalogue panels through the Engine and checks what their slots show. Each test
 * builds a GameObject tree by path with the inherited Make and Slot helpers, then adds the
 * component under test. It polls Engine.RunUntil until a slot's text and texture match, because
 * lists and posters arrive over later frames. Shared lists and the current selection live in
 * static INotifier fields, which tests fill or read directly. One test moves catalogue.json away
 * to see how the cinema panel behaves when list requests fail.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CatalogueTests : EngineTest
{
    /// <summary>
    /// Path from a cinema panel to one of its slot buttons; the slot number 1 to 12 is appended.
    /// </summary>
    const string Grid = "Background/Mask/PageMain/Grid1/Button_";

    /// <summary>The cinema panel under Scene_VRCinema/Canvas2, with a plain description panel beside it.</summary>
    static UISecondary Cinema()
    {
        var canvas = Make(null, "Scene_VRCinema/Canvas2");
        canvas.AddComponent<UIManager>();
        Description(canvas);
        var panel = Make(canvas, "UISecondary");
        for (int i = 1; i <= 12; i++) Slot(panel, Grid + i);
        Make(panel, "Background/Mask/PageMain/GridHide");
        // The two sub-button entries are named after the main types that ChangeMainType switches
        // between in a later test.
        Make(panel, "Background/SubButtonList/dianying");
        Make(panel, "Background/SubButtonList/quanjingshipin");
        var cinema = panel.AddComponent<UISecondary>();
        // Blocks until page one is drawn, so every caller starts from a loaded page;
        // i.ToString("00") makes slot 1 expect "Video 01" and slot 12 expect "Video 12".
        for (int i = 1; i <= 12; i++) Assert.True(Shows(panel, Grid + i, "Video " + i.ToString("00")));
        return cinema;
    }

    static bool Shows(GameObject panel, string slot, string name)
    {
        // Returns RunUntil's result rather than asserting, so callers can join two waits with &&
        // inside one Assert.True.
        return Engine.RunUntil(() => TextOf(panel, slot + "/Text") == name && TextureOf(panel, slot) != null);
    }

    static Resource Item(int id)
    {
        // Every field is derived from id: id 5 gives "Item 5", posters/5.png and videos/5.m3u8.
        // Tests compare slot text, poster and DataPath against these.
        return new Resource { id = id, filename = "Item " + id, poster_url = "posters/" + id + ".png", hls_url = "videos/" + id + ".m3u8", posters = new[] { new Posters { url = "posters/" + id + ".png" } } };
    }

    [Fact]
    public void CinemaListShowsTwelveAPageAndPages()
    {
        var panel = Cinema().gameObject;
        Assert.Equal("Video 01", TextOf(panel, Grid + "1/Text"));
        Assert.Equal(Poster(1), TextureOf(panel, Grid + "1").name);
        var data = panel.transform.Find(Grid + "1").GetComponent<UIData>().data;
        Assert.Equal(1, data.Id);
        // Slot data comes from the service's catalogue, so item 1's DataPath is the mp4 form, not
        // the m3u8 form that Item builds.
        Assert.Equal("videos/1.mp4", data.DataPath);

        var cinema = panel.GetComponent<UISecondary>();
        cinema.NextPage();
        // Page two holds Video 13 to Video 16 in slots 1 to 4; the slots after them are cleared,
        // with empty text and null data.
        Assert.True(Shows(panel, Grid + "4", "Video 16") && Shows(panel, Grid + "1", "Video 13"));
        Assert.Equal("", TextOf(panel, Grid + "5/Text"));
        Assert.Null(panel.transform.Find(Grid + "12").GetComponent<UIData>().data);

        // The service answers with an empty body while its catalogue is away.
        var catalogue = Path.Combine(System.AppContext.BaseDirectory, "data", "catalogue.json");
        File.Move(catalogue, catalogue + ".away");
        try
        {
            cinema.PrePage();
            cinema.NextPage();
            // PrePage and NextPage each send a request that comes back empty, so the log line
            // appears twice; the type click below makes the third.
            Assert.True(Engine.RunUntil(() => Engine.Log.Count(l => l == " videos is null ") == 2));
            cinema.OnTypeButtonClicked(string.Empty);
            Assert.True(Engine.RunUntil(() => Engine.Log.Count(l => l == " videos is null ") == 3));
            // Failed requests leave the shared list and the slots as they were: the four items of
            // page two, with Video 13 in slot 1.
            Assert.Equal(4, INotifier.resourceList.Count);
            Assert.Equal("Video 13", TextOf(panel, Grid + "1/Text"));
        }
        finally { File.Move(catalogue + ".away", catalogue); }
        // Runs after the catalogue is back and reuses the cinema's shared list and its RefreshUI.
        SlowPosterThenItem1(INotifier.resourceList, cinema.RefreshUI, panel.transform.Find(Grid + "1"));
    }

    /// <summary>Refreshes with a slow poster in the first slot, then at once with item 1's cached one: the later refresh keeps the slot.</summary>
    static void SlowPosterThenItem1(System.Collections.Generic.List<Resource> list, System.Action refresh, Transform slot)
    {
        // Item 99's poster names a file the service lacks, so its load ends in a log line naming
        // that path.
        list[0] = new Resource { id = 99, filename = "Old", poster_url = "posters/missing.png" };
        refresh();
        list[0] = Item(1);
        refresh();
        // Waiting for that log line means the first refresh's load has finished, so any late write
        // it made would show in the two checks that follow.
        Assert.True(Engine.RunUntil(() => Engine.Logged("posters/missing.png")));
        Assert.Equal("Item 1", slot.Find("Text").GetComponent<Text>().text);
        Assert.Equal(1, slot.GetComponent<UIData>().data.Id);
    }

    [Fact]
    public void TypesShowTheirGroupAndNarrowTheList()
    {
        var cinema = Cinema();
        var panel = cinema.gameObject;
        cinema.ChangeMainType("quanjingshipin");
        Assert.False(panel.transform.Find("Background/SubButtonList/dianying").gameObject.activeSelf);
        Assert.True(panel.transform.Find("Background/SubButtonList/quanjingshipin").gameObject.activeSelf);
        Assert.Equal("quanjingshipin", INotifier.mainType);
        // The panorama group's list starts at Video 17 in slot 1 and reaches Video 22 in slot 6.
        Assert.True(Shows(panel, Grid + "6", "Video 22") && Shows(panel, Grid + "1", "Video 17"));

        cinema.ChangeSubType("tiyu");
        // The sub type narrows the list further, so Video 22 moves up to slot 3.
        Assert.True(Shows(panel, Grid + "3", "Video 22") && Shows(panel, Grid + "1", "Video 18"));
    }

    [Fact]
    public void MovieClickOpensTheDescriptionAndPlayPicksTheScene()
    {
        var cinema = Cinema();
        // Cinema() built this description panel beside the cinema panel, and it starts hidden.
        var description = GameObject.Find("Scene_VRCinema/Canvas2").transform.Find("UIDescription").gameObject;
        Assert.False(description.activeSelf);

        // Clicking slot 2 fills the description from that slot's data and makes it the playing
        // item.
        cinema.OnMovieClick(cinema.transform.Find(Grid + "2").gameObject);
        Assert.True(description.activeSelf);
        Assert.True(Engine.RunUntil(() => TextureOf(description, "DescObj/Icon") != null));
        Assert.Equal("Video 02", TextOf(description, "DescObj/Name"));
        Assert.Equal("Sample video 2.", TextOf(description, "DescObj/Desc"));
        Assert.Equal(Poster(2), TextureOf(description, "DescObj/Icon").name);
        Assert.Equal(2, INotifier.playingData.Id);

        // The scene follows INotifier.mainType: the type Cinema() left in place loads
        // Scene_FYT_02, and quanjingshipin loads Scene_Play.
        cinema.OnPlayButtonClicked();
        Assert.True(Engine.Logged("LoadNew SceneName:Scene_FYT_02"));
        INotifier.mainType = "quanjingshipin";
        cinema.OnPlayButtonClicked();
        Assert.True(Engine.Logged("LoadNew SceneName:Scene_Play"));
        cinema.OnCloseButtonClicked();
        Assert.False(description.activeSelf);
    }

    [Fact]
    public void DescriptionShowsThePlayingItemAndPlaysByMainType()
    {
        Make<UIManager>(null, "UI");
        // playingData is set before the component is added, so the panel is filled without any
        // click.
        INotifier.playingData = new IData { Name = "Shown", Description = "About it", ImagePath = "posters/4.png" };
        var panel = Description(GameObject.Find("UI"));
        var description = panel.AddComponent<UIDescription>();
        Assert.True(Engine.RunUntil(() => TextureOf(panel, "DescObj/Icon") != null));
        Assert.Equal("Shown", TextOf(panel, "DescObj/Name"));
        Assert.Equal("About it", TextOf(panel, "DescObj/Desc"));
        Assert.Equal(Poster(4), TextureOf(panel, "DescObj/Icon").name);

        INotifier.mainType = "quanjingshipin";
        description.OnPlayButtonClick();
        Assert.True(Engine.Logged("LoadNew SceneName:Scene_Play"));
        INotifier.mainType = "dianying";
        description.OnPlayButtonClick();
        Assert.True(Engine.Logged("LoadNew SceneName:Scene_FYT_02"));
    }

    [Fact]
    public void HomePostersShowTheFirstTwoResourcesAndRedrawOnNotify()
    {
        Rig();
        var ui = Make<UIManager>(null, "UI");
        var home = Make(ui.gameObject, "UIMain");
        Make<RawImage>(home, "Recommend/Bkg1/Grid/movie1");
        Make<RawImage>(home, "Recommend/Bkg1/Grid/movie2");
        // Three resources are added, but there are only two poster slots, so Item 7 is never
        // shown.
        INotifier.resourceList.AddRange(new[] { Item(5), Item(6), Item(7) });
        home.AddComponent<UIMain>();
        Assert.True(Engine.RunUntil(() => TextureOf(home, "Recommend/Bkg1/Grid/movie2") != null));
        Assert.Equal(Poster(5), TextureOf(home, "Recommend/Bkg1/Grid/movie1").name);
        Assert.Equal("Item 6", home.transform.Find("Recommend/Bkg1/Grid/movie2").GetComponent<UIData>().data.Name);
        Assert.Equal(6, home.transform.Find("Recommend/Bkg1/Grid/movie2").GetComponent<UIData>().data.Id);

        // Replacing the first resource and calling Notify(null) redraws slot 1 with item 8,
        // including its data path.
        INotifier.resourceList[0] = Item(8);
        INotifier.Notify(null);
        Assert.True(Engine.RunUntil(() => TextureOf(home, "Recommend/Bkg1/Grid/movie1").name == Poster(8)));
        Assert.Equal("videos/8.m3u8", home.transform.Find("Recommend/Bkg1/Grid/movie1").GetComponent<UIData>().data.DataPath);
    }

    [Fact]
    public void LocalAndPlayListsShowNineAPage()
    {
        // Eleven items make two pages of nine; the second page holds only items 10 and 11.
        for (int id = 1; id <= 11; id++)
        {
            INotifier.localList.Add(Item(id));
            INotifier.playList.Add(Item(id));
        }
        Pages<UILocal>(list => list.NextPage(), list => list.PrePage());
        Engine.Reset();
        var playList = Pages<UIPlayList>(list => list.NextPage(), list => list.PrePage());
        SlowPosterThenItem1(INotifier.playList, playList.RefreshUI, playList.transform.Find("Background/Grid/Button_1"));
    }

    static T Pages<T>(System.Action<T> next, System.Action<T> previous) where T : IUIBase
    {
        var panel = Make(Make<UIManager>(null, "UI").gameObject, "List");
        for (int i = 1; i <= 9; i++) Slot(panel, "Background/Grid/Button_" + i);
        var list = panel.AddComponent<T>();
        // Blocks until page one shows Item 1 to Item 9 before any paging is tried.
        for (int i = 1; i <= 9; i++) Assert.True(Shows(panel, "Background/Grid/Button_" + i, "Item " + i));

        next(list);
        Assert.True(Shows(panel, "Background/Grid/Button_2", "Item 11") && Shows(panel, "Background/Grid/Button_1", "Item 10"));
        // Slot 3 still reads "Item 3" on page two, so this check shows that slots past the page's
        // last item keep their old text in these lists.
        Assert.Equal("Item 3", TextOf(panel, "Background/Grid/Button_3/Text"));

        next(list);
        // A second NextPage from the last page runs for five frames and leaves page two in place.
        Engine.Run(5);
        Assert.Equal("Item 10", TextOf(panel, "Background/Grid/Button_1/Text"));
        previous(list);
        previous(list);
        // Two PrePage calls from page two still end on page one, so stepping back past the start
        // stays on the first page.
        Assert.True(Shows(panel, "Background/Grid/Button_1", "Item 1"));
        return list;
    }

    [Fact]
    public void ImageChannelFillsThePanelPagesAndOpensTheDescription()
    {
        var panel = Cinema().gameObject;
        var canvas = GameObject.Find("Scene_VRCinema/Canvas2");
        var description = canvas.transform.Find("UIDescription").gameObject;
        description.AddComponent<UIDescription>();
        // UIMain starts inactive so that ShowUIMain can be seen turning it on at the end.
        Make(canvas, "UIMain").SetActive(false);
        description.SetActive(true);
        Assert.False(panel.activeSelf);

        // ShowUISceondary swaps the visible panels: the description is hidden and the cinema panel
        // is shown, filled from the image channel.
        new GameObject("Trigger").AddComponent<ImageChannelTrigger>().ShowUISceondary();
        Assert.False(description.activeSelf);
        Assert.True(panel.activeSelf);
        // Slots 1 to 8 get images, with Poster(1) in slot 1, while slot 9 keeps Video 09 from the
        // cinema page.
        Assert.True(Shows(panel, Grid + "8", "Image 8"));
        Assert.Equal(Poster(1), TextureOf(panel, Grid + "1").name);
        Assert.Equal("Video 09", TextOf(panel, Grid + "9/Text"));

        var control = new GameObject("Control").AddComponent<ControlTrigger>();
        control.GoNext();
        // Eight images a page puts Image 10 in slot 2 of page two; slot 3 is blank and slot 8
        // loses its texture.
        Assert.True(Shows(panel, Grid + "2", "Image 10"));
        Assert.Equal("", TextOf(panel, Grid + "3/Text"));
        Assert.True(TextureOf(panel, Grid + "8") == null);
        control.GoPre();
        Assert.True(Shows(panel, Grid + "1", "Image 1"));

        // A trigger on slot 1 opens the description for that slot's image item, whose id is 101.
        panel.transform.Find(Grid + "1").gameObject.AddComponent<ImageChannelTrigger>().ShowUIDescription();
        Assert.True(description.activeSelf);
        Assert.False(panel.activeSelf);
        Assert.Equal("Image 1", TextOf(description, "DescObj/Name"));
        Assert.Equal(101, INotifier.playingData.Id);

        GameObject.Find("Trigger").GetComponent<ImageChannelTrigger>().ShowUIMain();
        Assert.True(canvas.transform.Find("UIMain").gameObject.activeSelf);
    }
}
