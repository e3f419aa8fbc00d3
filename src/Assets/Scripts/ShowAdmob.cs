using UnityEngine;

using GoogleMobileAds;
using GoogleMobileAds.Api;
/// <summary>
/// Ad wrapper that survives scene loads; other scripts reach it through Instance.
/// </summary>
public class ShowAdmob : MonoBehaviour {
	private static ShowAdmob mInstance = null;
	public static ShowAdmob Instance
	{
		get
		{
			// Falls back to searching the scene, and returns null if no copy exists.
			if (mInstance == null) {
				mInstance = FindObjectOfType(typeof(ShowAdmob)) as ShowAdmob;
			}
			
			return mInstance;
		}
	}
	
	private void Awake() 
	{
		// A later copy destroys itself, so the first instance keeps its banner and interstitial.
		if (mInstance) {
			DestroyObject(gameObject);
		} else {
			mInstance = this;
			DontDestroyOnLoad(gameObject);
		}
	}
	private BannerView bannerView;
	private InterstitialAd interstitial;
	
	public string adUnitID;
	public string interUnitID;
	
	// Use this for initialization
	void Start () {
		RequestBanner();
		RequestInterstitial();
		
		// Shown right after the load request, without waiting for AdLoaded.
		this.bannerView.Show();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void RequestBanner()
	{
		// Create a 320x50 banner at the top of the screen.
		this.bannerView = new BannerView(adUnitID, AdSize.Banner, AdPosition.Top);
		// Register for ad events.
		this.bannerView.AdLoaded += this.HandleAdLoaded;
		this.bannerView.AdFailedToLoad += this.HandleAdFailedToLoad;
		this.bannerView.AdOpened += this.HandleAdOpened;
		this.bannerView.AdClosing += this.HandleAdClosing;
		this.bannerView.AdClosed += this.HandleAdClosed;
		this.bannerView.AdLeftApplication += this.HandleAdLeftApplication;
		// Load a banner ad.
		AdRequest request = new AdRequest.Builder().Build();
		this.bannerView.LoadAd(request);
	}
	
	/// <summary>
	/// Khoi tao interstitial admod
	/// </summary>
	public void RequestInterstitial()
	{
		// Create an interstitial.
		this.interstitial = new InterstitialAd(interUnitID);
		// Register for ad events.
		this.interstitial.AdLoaded += this.HandleInterstitialLoaded;
		this.interstitial.AdFailedToLoad += this.HandleInterstitialFailedToLoad;
		this.interstitial.AdOpened += this.HandleInterstitialOpened;
		this.interstitial.AdClosing += this.HandleInterstitialClosing;
		this.interstitial.AdClosed += this.HandleInterstitialClosed;
		this.interstitial.AdLeftApplication += this.HandleInterstitialLeftApplication;
		// Load an interstitial ad
		this.interstitial.LoadAd(this.createAdRequest());
	}
	
	/// <summary>
	/// tao adquest
	/// </summary>
	/// <returns></returns>
	private AdRequest createAdRequest()
	{
		return new AdRequest.Builder().Build();
	}
	
	/// <summary>
	/// An banner
	/// </summary>
	public void hideBanner()
	{
		this.bannerView.Hide();
	}
	
	/// <summary>
	/// Cho banner hien len
	/// </summary>
	public void showBanner()
	{
		this.bannerView.Show();
	}
	
	
	/// <summary>
	/// Tao interstitial admob va hien len
	/// </summary>
	public void ShowInter()
	{
		// An interstitial object is shown once, so a new one is requested right away.
		this.interstitial.Show();
		RequestInterstitial();
	}
	
	/// <summary>
	/// Huy bo Interstital admod
	/// </summary>
	public void DestroyInter()
	{
		// No new interstitial is requested here.
		this.interstitial.Destroy();
	}
	
	/// <summary>
	/// Hiện interstitial ad một cách ngẫu nhiên. Có 2 tham số truyền vào.
	/// Lấy số ngẫu nhiên từ min đến max. Nếu kết quả bằng min thì hiện interstitial.
	/// </summary>
	/// <param name="min">Giá trị bắt đầu</param>
	/// <param name="max">Giá trị kết thúc</param>
	public void ShowInterstitial(int min, int max)
	{
		// Random.Range excludes max, so this shows an ad with odds 1/(max - min): (0, 4) gives 1
		// in 4, and (0, 1) shows every time.
		if (this.interstitial.IsLoaded())
		{
			int random = Random.Range(min, max);
			// Kiểm tra nếu kết quả bằng min thì hiển thị inter cho người dùng.
			if(random ==min){
				this.interstitial.Show();
				RequestInterstitial();
			}
		}
		else
		{
			print("Interstitial is not ready yet.");
		}
	}

	/// <summary>
	/// Shows an ad every time one is loaded.
	/// </summary>
	public void ShowInterstitial2()
	{
		if (this.interstitial.IsLoaded())
		{
			this.interstitial.Show();
			RequestInterstitial();
		}
		else
		{
			print("Interstitial is not ready yet.");
		}
	}
	#region Banner callback handlers
	
	public void HandleAdLoaded(object sender, System.EventArgs args)
	{
		print("HandleAdLoaded event received.");
	}
	
	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		print("HandleFailedToReceiveAd event received with message: " + args.Message);
	}
	
	public void HandleAdOpened(object sender, System.EventArgs args)
	{
		print("HandleAdOpened event received");
	}
	
	void HandleAdClosing(object sender, System.EventArgs args)
	{
		print("HandleAdClosing event received");
	}
	
	public void HandleAdClosed(object sender, System.EventArgs args)
	{
		print("HandleAdClosed event received");
	}
	
	public void HandleAdLeftApplication(object sender, System.EventArgs args)
	{
		print("HandleAdLeftApplication event received");
	}
	#endregion
	
	#region Interstitial callback handlers
	
	public void HandleInterstitialLoaded(object sender, System.EventArgs args)
	{
		print("HandleInterstitialLoaded event received.");
	}
	
	public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
	}
	
	public void HandleInterstitialOpened(object sender, System.EventArgs args)
	{
		print("HandleInterstitialOpened event received");
	}
	
	void HandleInterstitialClosing(object sender, System.EventArgs args)
	{
		print("HandleInterstitialClosing event received");
	}
	
	public void HandleInterstitialClosed(object sender, System.EventArgs args)
	{
		print("HandleInterstitialClosed event received");
	}
	
	public void HandleInterstitialLeftApplication(object sender, System.EventArgs args)
	{
		print("HandleInterstitialLeftApplication event received");
	}
	#endregion
}
