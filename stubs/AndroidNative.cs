// Stand-in for the Android Native plugin: AdMob ads, Google Play billing, Play Games sign-in and
// leaderboards, and Firebase analytics. None of these services can run here: each class prints
// what it does. A purchase answers unpaid; only a test's own call can make it answer paid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA.Common.Pattern
{
    // One instance a type, on an object kept across scene loads.
    public static class Singleton<T> where T : MonoBehaviour, new()
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject holder = new GameObject(typeof(T).Name);
                    UnityEngine.Object.DontDestroyOnLoad(holder);
                    instance = holder.AddComponent<T>();
                }
                return instance;
            }
        }
    }
}

namespace SA.AndroidNative.Firebase
{
    public static class Analytics
    {
        public static void Init()
        {
            Console.WriteLine("Analytics.Init");
        }

        public static void SetEnabled(bool enabled)
        {
            Console.WriteLine("Analytics.SetEnabled: " + enabled);
        }
    }
}

public enum GADBannerSize
{
    SMART_BANNER
}

public class GoogleMobileAdBanner
{
    public bool IsLoaded => true;

    public bool IsOnScreen { get; private set; }

    public bool ShowOnLoad { get; set; } = true;

    public void Show()
    {
        IsOnScreen = true;
        Console.WriteLine("AdMob: banner shown");
    }

    public void Hide()
    {
        IsOnScreen = false;
        Console.WriteLine("AdMob: banner hidden");
    }
}

// The editor's simulated ads: a rewarded video load reports here.
public static class SA_EditorAd
{
    public static event Action<bool> OnVideoLoadComplete;

    internal static void VideoLoadComplete(bool success)
    {
        OnVideoLoadComplete?.Invoke(success);
    }
}

public class AndroidAdMobController : MonoBehaviour
{
    private bool videoLoaded;

    public event Action<string, int> OnRewarded;

    public bool IsInited { get; private set; }

    public string InterstisialUnitId { get; private set; }

    public string BannersUunitId { get; private set; }

    public string RewardedVideoAdUnitId { get; private set; }

    public void Init(string id)
    {
        IsInited = true;
        InterstisialUnitId = BannersUunitId = RewardedVideoAdUnitId = id;
    }

    public void SetInterstisialsUnitID(string id)
    {
        InterstisialUnitId = id;
    }

    public void SetBannersUnitID(string id)
    {
        BannersUunitId = id;
    }

    public void SetRewardedVideoAdUnitID(string id)
    {
        RewardedVideoAdUnitId = id;
    }

    /// <summary>
    /// Anchor and size are ignored here, while the plugin places and sizes the banner by them;
    /// IsLoaded is always true.
    /// </summary>
    public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
    {
        return new GoogleMobileAdBanner();
    }

    /// <summary>
    /// Empty here: the plugin requests an interstitial from AdMob, which can fail;
    /// StartInterstitialAd prints one regardless.
    /// </summary>
    public void LoadInterstitialAd()
    {
    }

    public void StartInterstitialAd()
    {
        Console.WriteLine("AdMob: interstitial shown");
    }

    public void LoadRewardedVideo()
    {
        videoLoaded = true;
        Console.WriteLine("AdMob: rewarded video loaded");
        SA_EditorAd.VideoLoadComplete(true);
    }

    public void ShowRewardedVideo()
    {
        if (videoLoaded)
        {
            videoLoaded = false;
            Console.WriteLine("AdMob: rewarded video shown");
            OnRewarded?.Invoke("reward", 1);
        }
    }
}

public class GooglePlayResult
{
    public bool IsSucceeded;
    public string Message;
}

public class GP_LeaderboardResult : GooglePlayResult
{
}

public class GooglePlayConnectionResult
{
    public bool IsSuccess;
    public int code;
}

public enum GPBoardTimeSpan
{
    ALL_TIME
}

public enum GPCollectionType
{
    GLOBAL
}

public class GPScore
{
    public long LongScore;
}

public class GPLeaderBoard
{
    internal string id;
    internal long best;

    public GPScore GetCurrentPlayerScore(GPBoardTimeSpan timeSpan, GPCollectionType collection)
    {
        return new GPScore { LongScore = best };
    }
}

public class GooglePlayConnection : MonoBehaviour
{
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

    public bool IsConnected { get; private set; }

    /// <summary>
    /// Always succeeds at once here, with no Play Games sign-in, which in the plugin can fail.
    /// </summary>
    public void Connect()
    {
        IsConnected = true;
        Console.WriteLine("Play Games: signed in");
        ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult { IsSuccess = true });
    }
}

// Keeps the player's best score on each leaderboard that a score was sent to.
public class GooglePlayManager : MonoBehaviour
{
    private readonly Dictionary<string, GPLeaderBoard> boards = new Dictionary<string, GPLeaderBoard>();

    public static event Action<GP_LeaderboardResult> ActionScoreSubmited;
    public static event Action<GooglePlayResult> ActionLeaderboardsLoaded;

    public void SubmitScoreById(string leaderboardId, long score, string scoreTag)
    {
        if (!boards.TryGetValue(leaderboardId, out GPLeaderBoard board))
        {
            boards[leaderboardId] = board = new GPLeaderBoard { id = leaderboardId, best = score };
        }
        board.best = Math.Max(board.best, score);
        ActionScoreSubmited?.Invoke(new GP_LeaderboardResult { IsSucceeded = true, Message = score + " sent to " + leaderboardId });
    }

    public void LoadLeaderBoards()
    {
        ActionLeaderboardsLoaded?.Invoke(new GooglePlayResult { IsSucceeded = true, Message = boards.Count + " leaderboards loaded" });
    }

    public GPLeaderBoard GetLeaderBoard(string leaderboardId)
    {
        return boards.TryGetValue(leaderboardId, out GPLeaderBoard board) ? board : null;
    }

    public void ShowLeaderBoardsUI()
    {
        Console.WriteLine("Play Games: leaderboards shown (" + boards.Count + ")");
        foreach (GPLeaderBoard board in boards.Values)
        {
            Console.WriteLine("  " + board.id + ": best " + board.best);
        }
    }
}

public class BillingResult
{
    public bool IsSuccess;
    public int Response;
    public string Message;
    public GooglePurchaseTemplate Purchase;
}

public class GooglePurchaseTemplate
{
    public string SKU;
}

public class GoogleProductTemplate
{
    public string SKU;
    public string Title;
}

public class AndroidInventory
{
    public List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();
}

public class AndroidInAppPurchaseManager
{
    private readonly List<string> skus = new List<string>();

    // Set by the tests' own call alone: no start, setting or command makes a purchase paid.
    internal bool answersPaid;

    public static event Action<BillingResult> ActionProductPurchased;
    public static event Action<BillingResult> ActionProductConsumed;
    public static event Action<BillingResult> ActionBillingSetupFinished;
    public static event Action<BillingResult> ActionRetrieveProducsFinished;

    public static AndroidInAppPurchaseManager Client { get; } = new AndroidInAppPurchaseManager();

    public AndroidInventory Inventory { get; } = new AndroidInventory();

    public void AddProduct(string sku)
    {
        skus.Add(sku);
    }

    public void Connect()
    {
        ActionBillingSetupFinished?.Invoke(new BillingResult { IsSuccess = true, Message = "billing set up" });
    }

    public void RetrieveProducDetails()
    {
        Inventory.Products.Clear();
        foreach (string sku in skus)
        {
            Inventory.Products.Add(new GoogleProductTemplate { SKU = sku, Title = sku });
        }
        ActionRetrieveProducsFinished?.Invoke(new BillingResult { IsSuccess = true, Message = "products loaded" });
    }

    public void Purchase(string sku)
    {
        Console.WriteLine("Billing: purchase of " + sku + (answersPaid ? " paid" : " not paid"));
        ActionProductPurchased?.Invoke(new BillingResult
        {
            IsSuccess = answersPaid,
            Response = answersPaid ? 0 : 1,
            Message = answersPaid ? "paid" : "not paid",
            Purchase = new GooglePurchaseTemplate { SKU = sku }
        });
    }
}

public class AndroidNativeSettings
{
    public static AndroidNativeSettings Instance { get; } = new AndroidNativeSettings();

    public string base64EncodedPublicKey;
}

public static class AndroidMessage
{
    public static void Create(string title, string message)
    {
        Console.WriteLine("AndroidMessage: " + title + message);
    }
}
