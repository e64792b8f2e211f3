using UnityEngine;
using Zenmetor.SoundManager;

/// <summary>
/// The game's root object, kept for the whole run. Made by App.Create, it loads the game's data and
/// the player's save and starts the subsystems: the UI, bundles and their maps, the sound manager and
/// the plugins, which it updates every frame. A save asked for during a frame is written at its end.
/// </summary>
public class Main : MonoBehaviour
{
    public const string PluginConfigPath = "Config/Plugins.xml";

    private static Main sInstance;

    public static Main Instance
    {
        get { return sInstance; }
    }

    public static bool Exists
    {
        get { return sInstance != null; }
    }

    public string m_CountryCode;
    public bool TryShowEnergyCVA;
    public bool IsBankPopupShown;

    public NUIManager Nui { get; private set; }
    public Events Events { get; private set; }
    public AppGame AppGame { get; private set; }
    public PlayerInfo PlayerInfo { get; private set; }
    public GameData Data { get; private set; }
    public GameSettings Settings { get; private set; }
    public GameOptions RobocopSettings { get; private set; }
    public ShopData ShopData { get; private set; }
    public QualitySetter QualitySetter { get; private set; }
    public Visual Visual { get; private set; }

    public SceneData CurrentSceneData
    {
        get { return new SceneData(Application.loadedLevelName); }
    }

    private void Awake()
    {
        sInstance = this;
        DontDestroyOnLoad(gameObject);

        Events = new Events();
        Settings = GameSettings.Load();
        Data = GameData.Load();
        ShopData = ShopData.Load();
        PlayerInfo = PlayerInfo.Load();
        RobocopSettings = new GameOptions();
        QualitySetter = new QualitySetter();
        Visual = new Visual();
        Nui = NUIManager.Create(transform);
        AppGame = new AppGame();
        AppGame.Init(Events);

        BundleManager bundleManager = gameObject.AddComponent<BundleManager>();
        bundleManager.Initialize();
        bundleManager.SetSystemUpdateFinished();
        SoundManager.StartLoadingMainAudioBundles();

        Singleton<PluginManager>.Instance.AddInitialisedDelegate(OnPluginsInitialised);
        bundleManager.LoadTextAsync(PluginConfigPath, Singleton<PluginManager>.Instance.OnDataLoaded, BundleJob.AssetType.Config);
        HdDebug.Log("Main: started.");
    }

    private void OnPluginsInitialised()
    {
        PluginManager plugins = Singleton<PluginManager>.Instance;
        // Transactions that the receipt server has validated are finished here.
        plugins.Iap.onTransactionCompleted += (productId, quantity, transactionId, receipt) => plugins.Iap.FinalizeTransaction(productId);
        // Counts this launch for the interstitial rules.
        plugins.Mopub.SetTutorialState();
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            // No frame may run again before the app is closed, so a pending save is written now.
            LateUpdate();
            Singleton<PluginManager>.Instance.ApplicationEnteredBackground();
        }
        else
        {
            Singleton<PluginManager>.Instance.ApplicationEnteredForeground();
        }
    }

    private void Update()
    {
        Singleton<PluginManager>.Instance.Update(Time.deltaTime);
    }

    private void LateUpdate()
    {
        if (PlayerInfo.IsDirty)
        {
            PlayerInfo.SaveImmediate();
        }
    }

    public void LoadScene(string sceneName)
    {
        SceneLoader.Load(sceneName);
    }

    public void ShowNetworkPopup(string title, string text)
    {
        InfoPopup popup = InfoPopup.Open();
        popup.Init(title, text);
        popup.AddButton(Singleton<HdLocalizationManager>.Instance.Localize("generic_ok"));
    }

    private void OnDestroy()
    {
        if (sInstance == this)
        {
            sInstance = null;
        }
    }
}
