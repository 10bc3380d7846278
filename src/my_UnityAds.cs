/*
 * Runs Unity Ads rewarded videos whose outcomes are wired to UnityEvents on named entries in
 * rewardeds. show_rewarded copies the matching entry into cur_rewarded. start_rewarded invokes
 * if_pc, if_ready or if_not_ready, and end_rewarded invokes the result event once the video ends.
 * After each outcome cur_rewarded becomes an empty entry, whose empty name marks that no video is
 * in progress.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Advertisements;

public class my_UnityAds : MonoBehaviour
{



	[System.Serializable]
	public class _rewardeds
	{
		
		public 	UnityEvent if_pc;

		
		public 	UnityEvent if_ready;

		
		public 	UnityEvent if_not_ready;

		
		public 	UnityEvent if_finished;

		
		public 	UnityEvent if_skipped;

		
		public 	UnityEvent if_failed;

		public string name = string.Empty;
	}


	[SerializeField]
	public bool testMode;
	[SerializeField]

	private string iosGameId = "YOUR_IOS_GAME_ID";
	[SerializeField]
	private string androidGameId = "YOUR_ANDROID_GAME_ID";


	public _rewardeds[] rewardeds;

	public _rewardeds cur_rewarded;


	void Start()
	{

		// The Android id is used whatever the platform.
		string gameId = androidGameId;



		if (Advertisement.isSupported && !Advertisement.isInitialized)
		{
			Advertisement.Initialize(gameId, testMode);
		}
	}


	public bool adv_is_playing()
	{
		if (Advertisement.isInitialized && Advertisement.isShowing)
		{
			return true;
		}
		else
		{
			return false;
		}
	}



	public bool adv_ready()
	{

		// && binds tighter than ||, so on Windows this returns true whatever the ad state.
		if (Advertisement.isInitialized && Advertisement.IsReady() || Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.WindowsPlayer )
		{
			return true;
		}
		else
		{
			return false;
		}

	}


	public void show_rewarded(string name)
	{

		print(cur_rewarded);

		// A non-empty name means a video is in progress, so the request is ignored; an unknown
		// name also does nothing.
		if (cur_rewarded.name == string.Empty)
		{

			foreach (var r in rewardeds)
			{

				if (r.name == name)
				{

					cur_rewarded = r;
					start_rewarded();

					break;
				}

			}

		}

	}


	void start_rewarded()
	{
		if (Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.WindowsPlayer)
		{
			cur_rewarded.if_pc.Invoke();

			cur_rewarded = new _rewardeds();
		}
		else if (Advertisement.isInitialized && Advertisement.IsReady())
		{
			cur_rewarded.if_ready.Invoke();

			var options = new ShowOptions();
			options.resultCallback = end_rewarded;
			Advertisement.Show(null, options);

		}
		else
		{

			cur_rewarded.if_not_ready.Invoke();

			cur_rewarded = new _rewardeds();
		}
	}




	void end_rewarded(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				cur_rewarded.if_finished.Invoke();
				cur_rewarded = new _rewardeds();
				break;
			case ShowResult.Skipped:
				cur_rewarded.if_skipped.Invoke();
				cur_rewarded = new _rewardeds();
				break;
			case ShowResult.Failed:
				cur_rewarded.if_failed.Invoke();
				cur_rewarded = new _rewardeds();
				break;
		}
	}





}
