/*
 * Runs the main menu scene: on Awake it ensures one persistent SDK bridge object exists and
 * rewrites or hides labelled Canvas elements by path, and on Start it resets per-run GameManager
 * state and loads saved progress once per session. Buttons either load the next scene directly or
 * start a coroutine that assigns the shared async operation, which Update polls every frame to
 * drive the loading bar. Two serializable data classes at the end hold per-player stats and the UI
 * references used by a selection screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GSF_MainMenu : MonoBehaviour

{
    [Header("Scene Selection")]
    public Scenes NextScene;

    [Header("UI Panels")]
    public GameObject HelpScreen;
    public GameObject ExitDialogue;
    public GameObject LoadingScreen;
    /// <summary>
    /// Written by the coroutines and by Update while a scene loads asynchronously.
    /// </summary>
    public Image FillBar;
    /// <summary>
    /// Shows the gem count and also serves as the template that DealMainMenu clones for an extra
    /// label.
    /// </summary>
    public Text Gems;

    [Header("Ad Sequence ID")]
    public int SequenceID;
    /// <summary>
    /// When true, each loading coroutine waits three seconds before starting the scene load.
    /// </summary>
    public bool LoadingSequence;
    public int LoadingSequenceID;



    /// <summary>
    /// Null until LevelStart or Epic begins a load; Update only drives the bar once this is set.
    /// </summary>
    AsyncOperation async;
    /// <summary>
    /// Assigned in Awake, so whichever menu instance woke last is the one referenced.
    /// </summary>
    public static GSF_MainMenu Instance;
    void Awake()
    {
        // Runs before DealMainMenu so the SDK manager has its bridge object before DealMainMenu
        // queries it for the shop button state.
        AddSdkComp();
        Instance = this;
        DealMainMenu();
    }

    private void Start()
    {
        GA_TestLogEvents.Instance.GameAnalyticeEventStart("Main Menu");
        

        // Clears the player choice and prefab left over from a previous run each time the menu
        // opens.
        GameManager.Instance.MetaOfPlayer = null;
        GameManager.Instance.Prefab_to_Instantiate = null;
        // Restores normal time and audio in case the previous scene left the game paused.
        Time.timeScale = 1;
        AudioListener.pause = false;

        // The flag lives on GameManager, so returning to the menu later skips reloading saved
        // progress.
        if (!GameManager.Instance.Initialized)
        {
            InitializeGame();
        }
        InitializeUI();
        UpdateGemsMainMenu();
    }

    private void InitializeGame()
    {
        // A fresh SaveData must exist before LoadProgress fills it.
        SaveData.Instance = new SaveData();

        GSF_SaveLoad.LoadProgress();
        GameManager.Instance.Initialized = true;
    }

    private void ShowAds(int id)
    {
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            WFSDKMgr.Instance.androidinitExit();
        }

        if (async != null)
        {
            // Unity reports async load progress up to about 0.9 while the scene is loaded but not
            // yet activated, so 0.9 or more is shown as a full bar; for example, 0.45 fills the
            // bar halfway and 0.9 fills it completely.
            FillBar.fillAmount = async.progress;
            if (async.progress >= 0.9f)
                FillBar.fillAmount = 1;
        }
    }

    private void InitializeUI()
    {
        HelpScreen.SetActive(false);
        ExitDialogue.SetActive(false);
    }


    #region MenuBtns
    public void PlayBtn()
    {
        GA_TestLogEvents.Instance.GameAnalyticeEventEnd("Main Menu");


        GameManager.Instance.Sandbox = false;
        // Loads synchronously by the enum member's name, so each Scenes value must match a scene
        // name in the build.
        SceneManager.LoadScene(NextScene.ToString());
    }


    public void RestorePurchases()
    {
        GSF_InAppController.Instance.RestorePurchases(); 
    }

    public void ShowRateUs()
    {
        NPBinding.Utility.RateMyApp.AskForReviewNow();
    }

    public void UpdateGemsMainMenu()
    {
        Gems.text = SaveData.Instance.Gems.ToString();
    }

    public void SandboxMode()
    {
        LoadingScreen.SetActive(true);
        StartCoroutine(LevelStart());
        // The flag is set in the same frame the coroutine starts, before the asynchronous load can
        // complete and activate the GamePlay scene.
        GameManager.Instance.Sandbox = true;
        GA_TestLogEvents.Instance.GameAnalyticeEventEnd("Main Menu");
    }

    public void EpicSelection()
    {
        Debug.Log("EpicSelection-------------------------------------");
        LoadingScreen.SetActive(true);
        StartCoroutine(Epic());
    }

    /// <summary>
    /// Same flow as LevelStart but targets the PlayerSelection scene and calls the two-argument
    /// ShowAds before the wait.
    /// </summary>
    IEnumerator Epic()
    {
        if (LoadingSequence)
        {
            ShowAds(LoadingSequenceID, "Loading Screen");
            yield return new WaitForSeconds(3f);
        }
        // Assigning the shared field lets Update take over the fill bar from the next frame.
        async = SceneManager.LoadSceneAsync(Scenes.PlayerSelection.ToString());
        FillBar.fillAmount = async.progress;
        yield return async;
    }

    public void Exit()
    {
        WFSDKMgr.Instance.androidinitExit();
    }

    /// <summary>
    /// Deletes stored progress first, then creates and loads a new SaveData, and only then
    /// refreshes the gem label so it reads the new instance.
    /// </summary>
    public void ResetSaveData()
    {
        SaveData.Instance = null;
        GSF_SaveLoad.DeleteProgress();
        SaveData.Instance = new SaveData();
        GSF_SaveLoad.LoadProgress();
        UpdateGemsMainMenu();
    }

    public void MoreFunBtn()
    {
    }
    #endregion


    #region Coroutines


    /// <summary>
    /// Sets the shared async field, so Update drives the fill bar while the load runs; yielding on
    /// the operation resumes the coroutine only once loading is done.
    /// </summary>
    IEnumerator LevelStart()
    {
        if (LoadingSequence)
        {
            yield return new WaitForSeconds(3f);
        }
        async = SceneManager.LoadSceneAsync(Scenes.GamePlay.ToString());
        FillBar.fillAmount=async.progress;
        yield return async;
    }
    #endregion
    #region AdsAndDebuguing
    private void ShowAds(int id, string SceneName)
    {
    }
    #endregion

    public void RemoveBanner()
    {
    }
    public void ShowBanner()
    {
    }

    /// <summary>
    /// Looks up the root object named Canvas and edits children by fixed hierarchy paths; each path
    /// is checked before use, so a missing element is skipped instead of stopping the remaining
    /// edits.
    /// </summary>
    public void DealMainMenu()
    {
        Debug.Log("DealMainMenu-----------------------------------");

        GameObject canvasObj = GameObject.Find("Canvas");
        if (canvasObj)
        {
            Transform titleObj = canvasObj.transform.Find("MainMenu/Title/Text");
            if (titleObj)
            {
                // Blanks the title text.
                titleObj.gameObject.GetComponent<Text>().text = "";
            }


            Transform playObj = canvasObj.transform.Find("MainMenu/Buttons/Play/Text");
            if (playObj)
            {
                // The following lookups overwrite button and dialog labels with fixed Chinese
                // text.
                playObj.gameObject.GetComponent<Text>().text = "开始";
            }

            Transform helpObj = canvasObj.transform.Find("MainMenu/Buttons/Help/Text");
            if (helpObj)
            {
                helpObj.gameObject.GetComponent<Text>().text = "帮助";
            }

            Transform ResetObj = canvasObj.transform.Find("MainMenu/Buttons/Reset/Text");
            if (ResetObj)
            {
                ResetObj.gameObject.GetComponent<Text>().text = "重置";
            }

            Transform SandboxObj = canvasObj.transform.Find("MainMenu/Buttons/Sandbox/Text");
            if (SandboxObj)
            {
                SandboxObj.gameObject.GetComponent<Text>().text = "沙盒";
            }


            Transform ShopObj = canvasObj.transform.Find("MainMenu/Buttons/Shop/Text");
            if (ShopObj)
            {
                ShopObj.gameObject.GetComponent<Text>().text = "商店";
            }

            Transform RateUs = canvasObj.transform.Find("MainMenu/Buttons/Buttons Grid/RateUs");
            if (RateUs)
            {
                // Hidden elements are both moved 1000 units away locally and deactivated.
                RateUs.transform.localPosition = Vector3.one * 1000;
                RateUs.transform.gameObject.SetActive(false);
            }

            Transform Shop__Obj = canvasObj.transform.Find("MainMenu/Buttons/Shopaaaa");
            if (Shop__Obj)
            {
                // Requires a Gems sibling with an Image under MainMenu/Buttons, because its result
                // is used without a check; its sprite is copied onto this button.
                Image icon1 = canvasObj.transform.Find("MainMenu/Buttons/Gems").gameObject.GetComponent<Image>();
                Image icon2 = Shop__Obj.gameObject.GetComponent<Image>();
                icon2.sprite = icon1.sprite;
                icon2.sprite.name= icon1.sprite.name;
                // Clones the gem counter text object as a white label parented under the button at
                // local (-100, -100), placed last among siblings so it draws above the button's
                // other children.
                GameObject addGoldTemp = GameObject.Instantiate(Gems.gameObject);
                addGoldTemp.SetActive(true);
                addGoldTemp.transform.SetParent(Shop__Obj.transform);
                addGoldTemp.transform.localScale = Vector3.one;
                addGoldTemp.transform.localPosition = new Vector3(-100f, -100f, 0);
                addGoldTemp.gameObject.GetComponent<Text>().text = "免费金币";
                addGoldTemp.gameObject.GetComponent<Text>().color = Color.white;
                addGoldTemp.gameObject.GetComponent<RectTransform>().SetAsLastSibling();
            }

            Transform addGoldObj = canvasObj.transform.Find("MainMenu/Buttons/Shop");
            if (addGoldObj)
            {
                // Shows or hides the shop button according to the SDK manager's hide state.
                if (WFSDKMgr.Instance.GetHideAddGoldState())
                {
                    addGoldObj.gameObject.SetActive(false);
                }
                else
                {
                    addGoldObj.gameObject.SetActive(true);
                }

                var addGoldBt = addGoldObj.GetComponent<Button>();
                if (addGoldBt)
                {
                    // Replacing the whole onClick event drops any listeners set in the Inspector,
                    // leaving ClickShop as the button's only handler.
                    Button.ButtonClickedEvent buttonClickedEvent = new Button.ButtonClickedEvent();
                    buttonClickedEvent.AddListener(ClickShop);
                    addGoldBt.onClick = buttonClickedEvent;
                }
            }

            Transform RemoveAds = canvasObj.transform.Find("MainMenu/Buttons/Buttons Grid/RemoveAds");
            if (RemoveAds)
            {
                RemoveAds.transform.localPosition = Vector3.one * 1000;
                RemoveAds.transform.gameObject.SetActive(false);
            }

            Transform Restore = canvasObj.transform.Find("MainMenu/Buttons/Buttons Grid/Restore");
            if (Restore)
            {
                Restore.transform.localPosition = Vector3.one * 1000;
                Restore.transform.gameObject.SetActive(false);
            }

            Transform MoreFun = canvasObj.transform.Find("MainMenu/Buttons/Buttons Grid (1)/MoreFun");
            if (MoreFun)
            {
                MoreFun.transform.localPosition = Vector3.one * 1000;
                MoreFun.transform.gameObject.SetActive(false);
            }

            Transform UpgradeObj = canvasObj.transform.Find("MainMenu/Buttons/Buttons Grid (1)/Upgrade/Text");
            if (UpgradeObj)
            {
                UpgradeObj.gameObject.GetComponent<Text>().text = "升级";
            }

            Transform EpicsObj = canvasObj.transform.Find("MainMenu/Buttons/Buttons Grid (1)/Epics/Text");
            if (EpicsObj)
            {
                EpicsObj.gameObject.GetComponent<Text>().text = "选择角色";
            }

            Transform UpgradeObj_Amazon = canvasObj.transform.Find("MainMenu/Buttons/Buttons Grid Amazon/Upgrade/Text");
            if (UpgradeObj_Amazon)
            {
                UpgradeObj_Amazon.gameObject.GetComponent<Text>().text = "升级";
            }

            Transform RateUsObj = canvasObj.transform.Find("MainMenu/Buttons/Buttons Grid Amazon/RateUs");
            if (RateUsObj)
            {
                RateUsObj.transform.localPosition = Vector3.one * 1000;
                RateUsObj.transform.gameObject.SetActive(false);
            }

            Transform CrossPromotionObj = canvasObj.transform.Find("CrossPromotion/Banner");
            if (CrossPromotionObj)
            {
                CrossPromotionObj.transform.localPosition = Vector3.one * 1000;
                CrossPromotionObj.transform.gameObject.SetActive(false);
            }

            Transform WatchAdObj = canvasObj.transform.Find("OfferWall/Wall/Title/Watch Ad");
            if (WatchAdObj)
            {
                WatchAdObj.transform.localPosition = Vector3.one * 1000;
                WatchAdObj.transform.gameObject.SetActive(false);
            }

            Transform OfferWallCloseObj = canvasObj.transform.Find("OfferWall/Wall/Title/Close/Text");
            if (OfferWallCloseObj)
            {
                OfferWallCloseObj.gameObject.GetComponent<Text>().text = "关闭";
            }

            Transform HelpObj = canvasObj.transform.Find("Help/Close/Text");
            if (HelpObj)
            {
                HelpObj.gameObject.GetComponent<Text>().text = "点击继续";
            }

            Transform YesObj = canvasObj.transform.Find("Exit/Title/Yes/Text");
            if (YesObj)
            {
                YesObj.gameObject.GetComponent<Text>().text = "是";
            }

            Transform NoObj = canvasObj.transform.Find("Exit/Title/No/Text");
            if (NoObj)
            {
                NoObj.gameObject.GetComponent<Text>().text = "否";
            }

            Transform ExitTitleObj = canvasObj.transform.Find("Exit/Title/Text");
            if (ExitTitleObj)
            {
                ExitTitleObj.gameObject.GetComponent<Text>().text = "是否退出？";
            }

            Transform NotEnoughGemsObj = canvasObj.transform.Find("Upgrade/NotEnoughGems/Dialog/Text");
            if (NotEnoughGemsObj)
            {
                NotEnoughGemsObj.gameObject.GetComponent<Text>().text = "金币不足";
            }

        }
    }

    public void ClickShop()
    {
        Debug.Log("ClickShop------------------");
        // Asks the SDK manager for a rewarded ad, passing 5 and a prompt string telling the player
        // to click the ad for free gold.
        WFSDKMgr.Instance.showRewardInteractionAD(5, "点击广告获取免费金币");
    }

    public void AddSdkComp()
    {
        // The bridge object survives scene loads, so on later visits the lookup finds it and
        // neither the AppInit component nor the SDK value query runs again.
        if (GameObject.Find("AndroidCallUnity") == null)
        {
            var callObj = new GameObject("AndroidCallUnity");
            callObj.AddComponent<AppInit>();
            DontDestroyOnLoad(callObj);
            WFSDKMgr.Instance.GetSDKOpenValue();
        }
    }


}


/// <summary>
/// Inspector-editable description of one selectable player: display text, its scene object, three
/// stats and the unlock conditions.
/// </summary>
[System.Serializable]
public class PlayerAttributes
{
    public string Name;
    [Tooltip("Text to display when this Player is locked.")]
    [Multiline]
    public string Info;
    public GameObject PlayerObject;

    /// <summary>
    /// The Range attributes give the three stats 0 to 100 sliders in the Inspector.
    /// </summary>
    [Range(0, 100)]
    public int Speed;
    [Range(0, 100)]
    public int Handling;
    [Range(0, 100)]
    public int Acceleration;

    public bool Locked;
    /// <summary>
    /// Per its tooltip, the level number that must be unlocked before this player becomes
    /// available.
    /// </summary>
    [Tooltip("Enter Level Number which must be unlocked to get this Player.")]
    public int LevelRequired;
    public int characterId;
}


/// <summary>
/// Groups the references a selection screen needs: its own loading screen and bar, stat bars, an
/// info text and the navigation buttons.
/// </summary>
[System.Serializable]
public class Selection_Elements
{
    public GameObject LoadingScreen;
    public Image FillBar;
    [Header("Player Attributes")]
    public Image Speed_Bar;
    public Image Handling_Bar;
    public Image Acceleration_Bar;
    public Text InfoText;

    [Header("UI Buttons")]
    public Button PlayBtn;
    public GameObject NextBtn;
    public GameObject PrevBtn;
}
