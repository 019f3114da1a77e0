// Stands in for the Twitter sign-in, photo and status tweet service, which the host can make refuse.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class TwitterService
{
	/// <summary>Host: the service refuses logins and posts.</summary>
	public static bool Refuse;
	public static bool loggedIn { get; private set; }
	public static readonly List<SocialPost> Posts = new List<SocialPost>();

	static TwitterService()
	{
		EngineHost.Resetting += Reset;
	}

	public static void Reset()
	{
		Refuse = false;
		loggedIn = false;
		Posts.Clear();
	}

	public static void Login(Action<bool> callback)
	{
		loggedIn = !Refuse;
		Debug.Log("Twitter: login " + (loggedIn ? "accepted" : "refused"));
		if (callback != null)
			callback(loggedIn);
	}

	public static void PostPhoto(byte[] photo, string message, Action<bool> callback)
	{
		bool ok = loggedIn && !Refuse && photo != null;
		if (ok)
			Posts.Add(new SocialPost(photo, message));
		Debug.Log("Twitter: photo tweet " + (ok ? "done" : "failed"));
		if (callback != null)
			callback(ok);
	}

	public static void PostStatus(string message, Action<bool> callback)
	{
		bool ok = loggedIn && !Refuse;
		if (ok)
			Posts.Add(new SocialPost(null, message));
		Debug.Log("Twitter: status tweet " + (ok ? "done: " + message : "failed"));
		if (callback != null)
			callback(ok);
	}
}
