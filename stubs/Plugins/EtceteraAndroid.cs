// Stand-in for the Etcetera Android plugin's rating prompt (plugin not included in the project): no prompt is shown;
// each askForReviewNow request is recorded in EtceteraAndroid.ReviewRequests for tests to read.
using System.Collections.Generic;

public static class EtceteraAndroid
{
	public class ReviewRequest
	{
		public string title;
		public string message;
		public bool isAmazonAppStore;
	}

	public static List<ReviewRequest> ReviewRequests = new List<ReviewRequest>();

	public static void askForReviewNow(string title, string message, bool isAmazonAppStore)
	{
		ReviewRequests.Add(new ReviewRequest { title = title, message = message, isAmazonAppStore = isAmazonAppStore });
	}

	internal static void Reset() { ReviewRequests.Clear(); }
}
