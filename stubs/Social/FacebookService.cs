// Stands in for the Facebook SDK's services: a sign-in session, photo and status posts and app requests, which the host can make refuse.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FacebookAppRequest
{
	public string id;
	public string from;
	public string message;
	public string data;
}

public static class FacebookService
{
	/// <summary>Host: the service refuses logins, posts and requests.</summary>
	public static bool Refuse;
	public static bool loggedIn { get; private set; }
	public static readonly List<SocialPost> Posts = new List<SocialPost>();
	/// <summary>Requests other players sent to this player; the host adds them with AddAppRequest.</summary>
	public static readonly List<FacebookAppRequest> AppRequests = new List<FacebookAppRequest>();
	public static readonly List<FacebookAppRequest> SentRequests = new List<FacebookAppRequest>();
	static int lastId;

	static FacebookService()
	{
		EngineHost.Resetting += Reset;
	}

	public static void Reset()
	{
		Refuse = false;
		loggedIn = false;
		Posts.Clear();
		AppRequests.Clear();
		SentRequests.Clear();
	}

	public static void Login(Action<bool> callback)
	{
		loggedIn = !Refuse;
		Debug.Log("Facebook: login " + (loggedIn ? "accepted" : "refused"));
		if (callback != null)
			callback(loggedIn);
	}

	public static void PostPhoto(byte[] photo, string message, Action<bool> callback)
	{
		bool ok = Usable && photo != null;
		if (ok)
			Posts.Add(new SocialPost(photo, message));
		Debug.Log("Facebook: photo post " + (ok ? "done" : "failed"));
		if (callback != null)
			callback(ok);
	}

	public static void PostStatus(string message, Action<bool> callback)
	{
		bool ok = Usable;
		if (ok)
			Posts.Add(new SocialPost(null, message));
		Debug.Log("Facebook: status post " + (ok ? "done: " + message : "failed"));
		if (callback != null)
			callback(ok);
	}

	/// <summary>The requests held for this player, or null when not logged in or refused.</summary>
	public static List<FacebookAppRequest> GetAppRequests()
	{
		return Usable ? new List<FacebookAppRequest>(AppRequests) : null;
	}

	public static bool DeleteAppRequest(string id)
	{
		return Usable && AppRequests.RemoveAll(r => r.id == id) > 0;
	}

	/// <summary>The request dialog: the player sends `message` with `data` to friends.</summary>
	public static void ShowAppRequestDialog(string message, string data, Action<bool> callback)
	{
		bool ok = Usable;
		if (ok)
			SentRequests.Add(NewRequest("me", message, data));
		Debug.Log("Facebook: app request " + (ok ? "sent: " + data : "failed"));
		if (callback != null)
			callback(ok);
	}

	/// <summary>Host: a friend's request (`data` carries the game's payload) reaches this player; returns its id.</summary>
	public static string AddAppRequest(string from, string message, string data)
	{
		FacebookAppRequest request = NewRequest(from, message, data);
		AppRequests.Add(request);
		return request.id;
	}

	static bool Usable
	{
		get { return loggedIn && !Refuse; }
	}

	static FacebookAppRequest NewRequest(string from, string message, string data)
	{
		FacebookAppRequest request = new FacebookAppRequest();
		request.id = "req" + (++lastId);
		request.from = from;
		request.message = message;
		request.data = data;
		return request;
	}
}

public class SocialPost
{
	public readonly byte[] photo;
	public readonly string message;

	public SocialPost(byte[] photo, string message)
	{
		this.photo = photo;
		this.message = message;
	}
}
