// Stand-in for the Facebook SDK (FB, FBResult): no network; Init completes, Login reports logged in, Feed records its post.
using System.Collections.Generic;

namespace Facebook
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isGameShown);
	public delegate void FacebookDelegate(FBResult result);

	public class FBResult
	{
		public string Error { get; private set; }	// null = OK

		public FBResult(string text) { }
	}

	public static class FB
	{
		// What one Feed call was given.
		public class FeedPost { public string link; }

		public static bool IsInitialized { get; set; }
		public static bool IsLoggedIn { get; set; }
		public static bool LoginAccepted = true;	// a test sets false for a cancelled login
		public static readonly List<FeedPost> Feeds = new List<FeedPost>();

		// Host.Reset restores the defaults.
		static FB() { UnityEngine.Host.Resetting += () => { IsInitialized = IsLoggedIn = false; LoginAccepted = true; Feeds.Clear(); }; }

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
		{
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		public static void Login(string scope, FacebookDelegate callback)
		{
			IsLoggedIn = LoginAccepted;
			if (callback != null) callback(new FBResult(string.Empty));
		}

		public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string picture = "")
		{
			Feeds.Add(new FeedPost { link = link });
		}
	}
}
