// Stand-in for the social-posting (Facebook) plugin the game posted scores through; that SDK is
// not part of the project. No account is ever signed in here, so nothing is posted.
using System;

public static class SocialPoster
{
	public static bool IsSignedIn()
	{
		return false;
	}

	/// <summary>
	/// Posting needs a signed-in account, so this always reports failure at once.
	/// </summary>
	public static void Post(string message, Action<bool> onComplete)
	{
		onComplete(false);
	}
}
