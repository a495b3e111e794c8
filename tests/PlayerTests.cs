/*
 * Runs the built player end to end and checks what it prints. Play starts Player.dll as a child
 * process whose data folder, HTTP proxy and WeChat user come from environment variables, feeds it
 * the commands plus quit, and returns its output. Tests split that output at "==== scene" and read
 * it counted back from the last screen. One login test instead calls Player.Main in this process,
 * swapping Console and environment; tests run one at a time, so no other test sees that swap.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using BlankFramework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job as a person plays it: the player runs with its commands on standard input, against the
/// CDN stand-in on 127.0.0.1:8080 (or one started here on a changed catalogue), and its screens are read.
/// </summary>
public class PlayerTests
{
    /// <summary>
    /// Each script extends the last: log in, open the plant card list, then download a card and
    /// start it.
    /// </summary>
    const string ToMenu = "wait 1.5\nclick LoginBtn\nwait 0.5\n";
    const string ToCards = ToMenu + "click Btn_Plant\nwait 0.5\n";
    const string ToAR = ToCards + "click DownLoadBtn 1\nwait 1\nclick StartBtn 1\nwait 1\n";
    /// <summary>
    /// Four folders above the test binaries; as the player's working directory it resolves relative
    /// paths such as stubs/wechat-user.json.
    /// </summary>
    static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));

    static string NewData(string language = null)
    {
        // A new Guid gives every run its own folder, so state passes between runs only when a test
        // reuses the path.
        string data = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid())).FullName;
        if (language != null)
        {
            // A stored Language skips the first-run language panel, as the restart in the second
            // test shows.
            File.WriteAllText(Path.Combine(data, "PlayerPrefs.json"), "{\"Language\":\"" + language + "\"}");
        }
        return data;
    }

    static string Play(string data, string commands, int cdnPort = 8080, string user = "stubs/wechat-user.json")
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
        {
            WorkingDirectory = Root,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        start.Environment["PERSISTENT_DATA_PATH"] = data;
        // The player's HTTP requests go through this proxy, so the catalogue server on that port
        // answers them.
        start.Environment["HTTP_PROXY"] = "http://127.0.0.1:" + cdnPort;
        start.Environment["SHARESDK_WECHAT_USER"] = user;
        using Process player = Process.Start(start);
        player.StandardInput.Write(commands + "quit\n");
        player.StandardInput.Close();
        // Reading all output before WaitForExit keeps the child from blocking on a full output
        // pipe.
        string output = player.StandardOutput.ReadToEnd();
        player.WaitForExit();
        return output;
    }

    /// <summary>
    /// Output with no marker makes LastIndexOf give -1 and Substring throw.
    /// </summary>
    static string LastScreen(string output) => output.Substring(output.LastIndexOf("==== scene"));

    /// <summary>Serves a catalogue of the given files on its own port.</summary>
    static int Cdn(int port, params string[] pathsAndTexts)
    {
        string folder = NewData();
        // Arguments pair a relative path with its text; an odd count throws on the missing text.
        for (int i = 0; i < pathsAndTexts.Length; i += 2)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, pathsAndTexts[i])));
            File.WriteAllText(Path.Combine(folder, pathsAndTexts[i]), pathsAndTexts[i + 1]);
        }
        // The server is never stopped here, so each test that starts one takes its own port, 8091
        // to 8094.
        Task.Run(() => global::Cdn.Main(new[] { port.ToString(), folder }));
        return port;
    }

    [Fact]
    public void Launcher_FirstRun_ShowsLoginWithLanguageChoiceOnTop()
    {
        string output = Play(NewData(), "wait 2\n");
        Assert.Contains("UILauncherPanel", output.Substring(0, output.IndexOf("====\n")));
        string screen = LastScreen(output);
        // Panels later in the listing are on top, so login must come first; a missing language
        // panel gives -1 and fails.
        Assert.True(screen.IndexOf("UILoginPanel") < screen.IndexOf("UIMainSettingLanguagePanel"), screen);
        Assert.Contains("LoginBtn", screen);
    }

    [Fact]
    public void LanguageChoice_English_FollowsTextsStartsOverAndOutlivesRestart()
    {
        string data = NewData();
        // The last three screens follow wait 2, SetUpBtn and AboutBtn.
        string output = Play(data, "wait 2\nclick ZhBtn\nwait 2\n" + "click LoginBtn\nwait 0.5\nclick SetUpBtn\nclick LanguageBtn\nclick EnBtn\nwait 2\nclick SetUpBtn\nclick AboutBtn\n");
        string[] screens = output.Split("==== scene");
        // Main holds only the main panel after the switch, so the open settings did not survive.
        Assert.StartsWith(" Main\nCanvas\n  Normal\n    UIMainPanel", screens[^3]);
        Assert.Contains("titel \"About us\"", screens[^1]);
        // A second run on the same folder opens on login without the language panel, so the stored
        // choice outlived the restart.
        string screen = LastScreen(Play(data, "wait 2\n"));
        Assert.Contains("UILoginPanel", screen);
        Assert.DoesNotContain("UIMainSettingLanguagePanel", screen);
    }

    [Fact]
    public void AboutPage_ShowsTextsOpensShowcaseAndGivesBackWhatItHid()
    {
        string output = Play(NewData("zh"), ToMenu + "click SetUpBtn\nclick AboutBtn\nclick UrlBtn\nclick CloseBtn\n");
        Assert.Contains("titel \"关于我们\"", output);
        Assert.Contains("const \"植物卡片", output);
        Assert.Contains("(browser opens http://dev.cardshowcase.example/cardsShow)", output);
        string screen = LastScreen(output);
        Assert.Contains("UIMainPanel", screen);
        Assert.Contains("UISystemSettingPanel", screen);
    }

    [Fact]
    public void Login_WithWeChatAccount_FillsUserAndShowsMainMenu()
    {
        // These paths are absolute because this process's working directory is not Root, unlike
        // the player's in Play.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", NewData("zh"));
        Environment.SetEnvironmentVariable("SHARESDK_WECHAT_USER", Path.Combine(Root, "stubs/wechat-user.json"));
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Console.SetIn(new StringReader(ToMenu));
        Player.Main();
        Assert.Equal("Xiao Ming", DataCacheManager.userInfoname);
        Assert.Equal(1, DataCacheManager.sex);
        Assert.Equal("http://cdn.example/images/head.png", DataCacheManager.userHeadUrl);
        Assert.Contains("UIMainPanel", LastScreen(output.ToString()));
        // Exactly one output line may equal the success message.
        Assert.Single(output.ToString().Split('\n'), "登录成功。。。。");
    }

    [Fact]
    public void Login_Unanswered_ShowsMessageAfterSixSecondsAndStays()
    {
        // The screen 5.5 seconds after the click still shows the mask; by 7 seconds the six-second
        // timeout has shown the message and removed the mask.
        string output = Play(NewData("zh"), "wait 1.5\nclick LoginBtn\nwait 5.5\nwait 1.5\n", user: "stubs/no-such-user.json");
        string[] screens = output.Split("==== scene");
        Assert.Contains("mask", screens[^2]);
        string screen = LastScreen(output);
        Assert.Contains("UI_Message \"分享出错！\"", screen);
        Assert.DoesNotContain("mask", screen);
        Assert.Contains("UILoginPanel", screen);
    }

    [Fact]
    public void HashtableToJson_NestedTable_GivesValidJson()
    {
        // The empty table must come out as a JSON object.
        Hashtable table = new Hashtable { { "nickname", "Xiao Ming" }, { "city", new Hashtable { { "name", "Hangzhou" } } }, { "empty", new Hashtable() } };
        JsonElement json = JsonDocument.Parse(UILoginPanel.HashtableToJson(table)).RootElement;
        Assert.Equal("Xiao Ming", json.GetProperty("nickname").GetString());
        Assert.Equal("Hangzhou", json.GetProperty("city").GetProperty("name").GetString());
        Assert.Equal(JsonValueKind.Object, json.GetProperty("empty").ValueKind);
    }

    [Fact]
    public void VersionCheck_ShowsVersionPanelOnlyForAnotherVersion()
    {
        Assert.DoesNotContain("UIVersionPanel", LastScreen(Play(NewData("zh"), ToMenu + "wait 0.5\n")));
        int port = Cdn(8091, "VersionManagement/versionmanagement.txt", "1.04");
        Assert.Contains("UIVersionPanel", LastScreen(Play(NewData("zh"), ToMenu + "wait 0.5\n", port)));
    }

    [Fact]
    public void SceneLoad_ShowsLoadingPanelUntilSceneIsIn()
    {
        string output = Play(NewData("zh"), ToMenu + "click Btn_Play\nwait 1\n");
        string[] screens = output.Split("==== scene");
        Assert.Contains("UILoadingPanel", screens[^2]);
        // The header names Main + ARGame, so the game scene was added beside Main; one command
        // earlier the loading panel still shows.
        Assert.StartsWith(" Main + ARGame\nCanvas\n  Normal\n  PopUp\n", screens[^1]);
    }

    [Fact]
    public void ScanPanel_PlaysCameraUntilClosed_AndCloseQuits()
    {
        string output = Play(NewData("zh"), ToMenu + "click saomaBtn\nclick CloseBtn\nclick CloseBtn\nwait 1\n");
        string[] screens = output.Split("==== scene");
        Assert.Contains("UIScanCodeLoginPanel (camera playing)", screens[^2]);
        Assert.DoesNotContain("UIScanCodeLoginPanel", screens[^1]);
        Assert.EndsWith("(the application quits)\n", output);
    }

    [Fact]
    public void CardList_Online_InChineseAndEnglish()
    {
        string zh = LastScreen(Play(NewData("zh"), ToCards));
        Assert.Contains("titel \"玫瑰\"", zh);
        Assert.Contains("titel \"向日葵\"", zh);
        // An object line is its name, then what its components print: Button gives [button], Text
        // its quoted text.
        Assert.Contains("DownLoadBtn [button] \"下载\"", zh);
        string en = LastScreen(Play(NewData("en"), ToCards));
        Assert.Contains("titel \"Rose\"", en);
        Assert.Contains("DownLoadBtn [button] \"Download\"", en);
    }

    [Fact]
    public void Download_ReachesSliderUnzipsAndShowsStart()
    {
        string data = NewData("zh");
        string screen = LastScreen(Play(data, ToCards + "click DownLoadBtn 1\nwait 1\n"));
        // Image prints the sprite and material names, here rose and UI; DownLoadNumber's text has
        // reached 100.00%.
        Assert.Contains("CardsItemBG (image rose UI)\n            titel \"玫瑰\"\n            StartBtn [button] \"开始\"\n            DownLoadNumber \"100.00%\"", screen);
        Assert.True(File.Exists(Path.Combine(data, "files/packages/rose/trackers.json")));
    }

    [Fact]
    public void Download_WithoutWifi_AsksFirst()
    {
        string data = NewData("zh");
        string output = Play(data, ToCards + "net carrier\nclick DownLoadBtn 1\nclick noBtn\nwait 0.5\nclick DownLoadBtn 1\nclick yesBtn\nwait 1\n");
        string[] screens = output.Split("==== scene");
        // Counting back, ^6 follows the first DownLoadBtn click and asks about the non-WiFi
        // network, ^5 follows noBtn, and the last follows yesBtn's download.
        Assert.Contains("noWifiText \"当前不是WiFi网络", screens[^6]);
        Assert.DoesNotContain("noWifi", screens[^5]);
        Assert.Contains("StartBtn", screens[^1]);
    }

    [Fact]
    public void Download_CardIdLeavingPackagesFolder_DownloadsNothing()
    {
        // A card ID of ../x would put its package outside the packages folder; no files folder may
        // appear at all.
        string card = "[{\"MainCardID\":\"../x\",\"MainCardName\":\"x\",\"MainCardDownloadURL\":\"http://cdn.example/x.zip\",\"MainCardDownloadImageURL\":\"http://cdn.example/images/rose.png\"}]";
        string data = NewData("zh");
        int port = Cdn(8092, "android/android1.03/cards.txt", card, "x.zip", "zip");
        string screen = LastScreen(Play(data, ToCards + "click DownLoadBtn\nwait 1\n", port));
        Assert.Contains("DownLoadBtn", screen);
        Assert.False(Directory.Exists(Path.Combine(data, "files")));
    }

    [Fact]
    public void CardManager_MarkAndDelete()
    {
        string data = NewData("zh");
        string output = Play(data, ToCards + "click DownLoadBtn 1\nwait 1\nclick SetCard\nclick EditorBtn\nclick SelectBtn\nclick SelectBtn\nclick SelectBtn\nclick DeleteBtn\nclick CloseBtn\nwait 0.5\n");
        string[] screens = output.Split("==== scene");
        // Counting back from wait 0.5: ^5 follows the second SelectBtn click, ^4 the third, which
        // shows the mark, and ^3 the delete.
        Assert.Contains("CancelBtn", screens[^5]);
        Assert.Contains("SelectBtn [button] \"√\"", screens[^4]);
        Assert.DoesNotContain("CardManagerItem", screens[^3]);
        Assert.Contains("DownLoadBtn [button] \"下载\"\n            DownLoadNumber\n          CardsItem", screens[^1]);
        Assert.False(Directory.Exists(Path.Combine(data, "files/packages/rose")));
    }

    [Fact]
    public void CardManager_ReopenedAfterMoreDownloads_ListsEachPackage()
    {
        string cards = "[" + string.Join(",", "abc".Select(c => "{\"MainCardID\":\"" + c + "\",\"MainCardName\":\"" + c + "\",\"MainCardDownloadURL\":\"http://cdn.example/" + c + ".zip\",\"MainCardDownloadImageURL\":\"http://cdn.example/images/rose.png\"}")) + "]";
        int port = Cdn(8094, "android/android1.03/cards.txt", cards, "a.zip", "zip", "b.zip", "zip", "c.zip", "zip");
        string screen = LastScreen(Play(NewData("zh"), ToCards + "click DownLoadBtn 1\nwait 1\nclick SetCard\nclick CloseBtn\nclick DownLoadBtn 1\nclick DownLoadBtn 2\nwait 1\nclick SetCard\n", port));
        // Card b, downloaded after the manager was first closed, must be listed when it opens
        // again.
        Assert.Contains("titel \"b\"", screen);
    }

    [Fact]
    public void CardList_OfflineOrUnreadable_ShowsCachedList()
    {
        // Without network or cache the list is empty; after one online run on this folder, the
        // cached list shows both offline and when the catalogue's card list is empty.
        Assert.DoesNotContain("CardsItem", LastScreen(Play(NewData("zh"), "net none\n" + ToCards)));
        string data = NewData("zh");
        Play(data, ToCards);
        Assert.Contains("titel \"玫瑰\"", LastScreen(Play(data, "net none\n" + ToCards)));
        int port = Cdn(8093, "android/android1.03/cards.txt", "");
        Assert.Contains("titel \"玫瑰\"", LastScreen(Play(data, ToCards, port)));
    }

    [Fact]
    public void Tracking_FoundShowsModelAndComment_LostGoesOffCardAndBlocksObservation()
    {
        // track passes a card name to VuforiaManager.See; ^4 follows found, ^3 lost, ^2
        // GuanChaBtn's prompt, ^1 the click that removes it.
        string output = Play(NewData("zh"), ToAR + "track rose found\ntrack rose lost\nclick GuanChaBtn\nclick UIARMainPromptButton\n");
        string[] screens = output.Split("==== scene");
        Assert.Contains("ContentText \"A rose grows from a seed in spring.\"", screens[^4]);
        Assert.Contains("  rose\n    model\n", screens[^4]);
        Assert.Contains("OffCardObjectTag\n  rose model", screens[^3]);
        Assert.Contains("UIARMainPromptText", screens[^2]);
        Assert.DoesNotContain("UIARMainPrompt", screens[^1]);
    }

    [Fact]
    public void ObservationMode_KeepsLostCardFound_ExitPlaysIntroductionUntilClosed()
    {
        // ^4 follows the loss during observation, and the model stays on the card; the
        // introduction plays after CloseDoSomeBtn until CloseAudioBtn.
        string output = Play(NewData("zh"), ToAR + "track rose found\nclick GuanChaBtn\ntrack rose lost\ntrack rose found\nclick CloseDoSomeBtn\nclick CloseAudioBtn\n");
        string[] screens = output.Split("==== scene");
        Assert.Contains("UIARMain_DoSome", screens[^4]);
        Assert.Contains("  rose\n    model\n", screens[^4]);
        Assert.DoesNotContain("OffCardObjectTag", screens[^4]);
        Assert.Contains("(playing introduce)", screens[^2]);
        Assert.DoesNotContain("(playing introduce)", screens[^1]);
    }

    [Fact]
    public void GardenMode_ShowsTwoCards_ExitResetsToOne()
    {
        // Two models at once need VuforiaManager.Track to allow more than one tracked card; after
        // CloseDoSomeBtn rosebud has no model.
        string output = Play(NewData("zh"), ToAR + "click MMHuaYuanBtn\ntrack rose found\ntrack rosebud found\nclick CloseDoSomeBtn\n");
        string[] screens = output.Split("==== scene");
        Assert.Contains("  rose\n    model\n  rosebud\n    model\n", screens[^2]);
        Assert.Contains("  rose\n    model\n  rosebud\n====", screens[^1]);
    }

    [Fact]
    public void Photo_SavesPngAndShowsItsPath()
    {
        string data = NewData("zh");
        string screen = LastScreen(Play(data, ToAR + "click PaiZhaoBtn\nwait 0.2\n"));
        // The 10 skipped characters are PathText, a space and the opening quote.
        string path = screen.Substring(screen.IndexOf("PathText \"") + 10).Split('"')[0];
        Assert.StartsWith(Path.Combine(data, "album"), path);
        // 0x89 is the first byte of the PNG signature.
        Assert.Equal(0x89, File.ReadAllBytes(path)[0]);
        Assert.Contains("Photo (picture 800x480)", screen);
    }
}
