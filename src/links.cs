using UnityEngine;


/// <summary>
/// Holds the store, studio and social page addresses; each public method opens one of them through
/// the platform's default URL handler.
/// </summary>
public class links : MonoBehaviour
{

	internal string quavevan_games_site = "https://studio.example/";



	internal string quavevan_games_twitter = "https://twitter.com/ExampleStudio";

	internal string more_games_ios = "https://itunes.apple.com/us/developer/example-developer/id0000000000";

	internal string more_games_android =
		"https://play.google.com/store/apps/developer?id=Example+Studio";

	public string rate_android = "furyturn";

	public string rate_ios = "YOUR_IOS_APP_ID";

	public void open_more_games()
	{
		Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? more_games_ios : more_games_android);
	}

	public void open_rate_game()
	{
		// Builds a Play Store app link, so rate_android must be the package suffix after
		// "com.selrobex."; rate_ios is never read here.
		Application.OpenURL("market://details?id=com.selrobex." + this.rate_android);
	}

	public void open_quavevan_games_site()
	{
		Application.OpenURL(quavevan_games_site);
	}

	public void open_quavevan_games_twitter()
	{
		Application.OpenURL(quavevan_games_twitter);
	}

}
