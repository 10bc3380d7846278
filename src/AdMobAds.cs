/*
 * Loads a Google Mobile Ads interstitial and shows it between game screens, then hands control
 * back to GameController. show_ad records which group comes next. If an ad is loaded it is shown,
 * and HandleOnAdClosed later opens that group with delay_show_group; otherwise show_group opens it
 * at once.
 */
using UnityEngine;

using GoogleMobileAds.Api;

public class AdMobAds : MonoBehaviour
{
	InterstitialAd interstitial;

	public string interstitial_ios;
	public string interstitial_android;

	public int show_culldown = 2;
	public int max_culldown = 2;

	public string next_group = string.Empty;

	// Use this for initialization
	void Start()
	{
		RequestInterstitial();

	}


	public void RequestInterstitial()
	{

		// Builds a fresh ad only when none exists or the current one has not loaded, so a loaded
		// ad is kept for show_ad.
		if (interstitial == null || (interstitial != null && interstitial.IsLoaded() == false))
		{

			// Any platform other than iPhone uses the Android unit id.
			string adUnitId = Application.platform == RuntimePlatform.IPhonePlayer ? interstitial_ios : interstitial_android;

			// Initialize an InterstitialAd.
			interstitial = new InterstitialAd(adUnitId);

			// Create an ad request.
			AdRequest request = new AdRequest.Builder()
				.AddKeyword("game")
				.SetGender(Gender.Male)
				.SetBirthday(new System.DateTime(1985, 1, 1))
				.TagForChildDirectedTreatment(false)
				.Build();

			// Called when the interstitial is closed.
			interstitial.OnAdClosed += HandleOnAdClosed;

			interstitial.LoadAd(request);

		}
	}


	public void HandleOnAdClosed(object sender, System.EventArgs args)
	{
		GameController.Interface.delay_show_group(next_group);



	}

	public void show_ad( string _next_group )
	{
		// Stored before showing because the close handler reads next_group later.
		next_group = _next_group;

		show_culldown = max_culldown;

		print ("try_to_show_admob   >" + _next_group );

		if( Application.platform == RuntimePlatform.OSXEditor ||
			Application.platform == RuntimePlatform.OSXPlayer ||
			Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.WindowsPlayer )
		{
			GameController.Interface.delay_show_group( next_group );
		}

		// Show the interstitial ad.
		if (this.interstitial != null && this.interstitial.IsLoaded())
		{
			this.interstitial.Show();
		}
		else
		{
			GameController.Interface.show_group(next_group);
		}
	}
}
