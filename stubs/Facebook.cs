// Stand-in for the Facebook SDK and Facebook's servers (a sign-in service, not rebuilt; not Facebook's code):
// FB answers the game's calls from a small in-memory graph of the user, their friends, app requests, feed posts
// and photos, and writes each change it makes as one line to standard output.
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod { GET, POST, DELETE }

	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isGameShown);

	public delegate void FacebookDelegate(FBResult result);
}

public class FBResult
{
	public FBResult(string text) => Text = text;

	public string Text { get; }
}

public static class FB
{
	public class Request
	{
		internal string Id, FromId, FromName;
		public string ToId, Data, Message;
	}

	// The graph, for the host and the tests to fill and read. Declines: the user cancels the login dialog.
	public class Graph
	{
		public string UserId = "100", UserName = "Alex Player", UserEmail = "alex.player@example.com";
		public Dictionary<string, string> Friends = new Dictionary<string, string> { ["101"] = "Ann", ["102"] = "Ben" };
		public List<Request> Requests = new List<Request>();
		public List<JSONNode> Posts = new List<JSONNode>();
		public bool Declines;
		// Slow: FB.Init's answer waits in Pending until the host calls it, as while the SDK loads on a device.
		public bool Slow;
		public Facebook.InitDelegate Pending;
		internal bool loggedIn;
		internal string[] granted = new string[0];
		int lastId;

		internal string NewId() => (++lastId).ToString();

		internal Request Send(string fromId, string toId, string data, string message)
		{
			var r = new Request { Id = NewId() + "_" + toId, FromId = fromId, FromName = fromId == UserId ? UserName : Friends[fromId], ToId = toId, Data = data, Message = message };
			Requests.Add(r);
			Console.WriteLine("Facebook: request " + r.Id + " (" + data + ") from " + r.FromName + " to " + (toId == UserId ? UserName : Friends[toId]) + ": " + message);
			return r;
		}

		public Request Receive(string fromName, string data, string message)
		{
			var from = Friends.FirstOrDefault(f => f.Value == fromName).Key;
			if (from == null) Friends[from = NewId()] = fromName;
			return Send(from, UserId, data, message);
		}
	}

	public static Graph graph = new Graph();

	public static bool IsLoggedIn => graph.loggedIn;

	public static void Init(Facebook.InitDelegate onInitComplete, Facebook.HideUnityDelegate onHideUnity, string authResponse)
	{
		if (graph.Slow) graph.Pending = onInitComplete;
		else onInitComplete();
	}

	/// <summary>
	/// Does nothing here; the SDK's ActivateApp logs an app activation event.
	/// </summary>
	public static void ActivateApp() { }

	/// <summary>
	/// Grants the whole scope with no dialog; the SDK's login dialog lets the user decline single
	/// permissions.
	/// </summary>
	public static void Login(string scope, Facebook.FacebookDelegate callback)
	{
		var json = JSON.Parse("{}");
		if (graph.Declines) {
			json["cancelled"].AsBool = true;
		} else {
			graph.loggedIn = true;
			graph.granted = scope.Split(',');
			json["user_id"] = graph.UserId;
			json["granted_scopes"] = scope;
			Console.WriteLine("Facebook: " + graph.UserName + " logged in, granting " + scope);
		}
		callback(new FBResult(json.ToString()));
	}

	public static void Logout()
	{
		graph.loggedIn = false;
		graph.granted = new string[0];
	}

	/// <summary>
	/// The callback runs before API returns; the SDK calls it later, once Facebook answers.
	/// </summary>
	public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback, WWWForm formData = null)
	{
		callback(new FBResult(Answer(query.TrimStart('/'), method, formData)));
	}

	static string Answer(string query, Facebook.HttpMethod method, WWWForm form)
	{
		var json = JSON.Parse("{}");
		var mine = graph.Requests.Where(r => r.ToId == graph.UserId).ToList();
		if (!IsLoggedIn) return Error("An active access token must be used");
		if (query == "me" && method == Facebook.HttpMethod.GET) {
			json["id"] = graph.UserId;
			json["name"] = graph.UserName;
			json["email"] = graph.UserEmail;
		} else if (query == "me/permissions" && method == Facebook.HttpMethod.GET) {
			json["data"] = JSON.Parse("[" + string.Join(",", graph.granted.Select(p => "{\"permission\":\"" + p + "\",\"status\":\"granted\"}")) + "]");
		} else if (query == "me/apprequests" && method == Facebook.HttpMethod.GET) {
			json["data"] = JSON.Parse("[" + string.Join(",", mine.Select(r => {
				var n = JSON.Parse("{}");
				n["id"] = r.Id;
				n["from"]["id"] = r.FromId;
				n["from"]["name"] = r.FromName;
				n["data"] = r.Data;
				n["message"] = r.Message;
				return n;
			})) + "]");
		} else if (method == Facebook.HttpMethod.DELETE && mine.Any(r => r.Id == query)) {
			graph.Requests.RemoveAll(r => r.Id == query);
			Console.WriteLine("Facebook: request " + query + " deleted");
			json["success"].AsBool = true;
		} else if (query == "me/photos" && method == Facebook.HttpMethod.POST && form != null && form.files.Count > 0) {
			if (!graph.granted.Contains("publish_actions")) return Error("(#200) Requires extended permission: publish_actions");
			json["id"] = graph.NewId();
			json["post_id"] = Post("photo", form.fields.First(f => f.Key == "caption").Value, form.files.Values.First().Length + " bytes");
		} else {
			return Error("Unsupported " + method + " request: " + query);
		}
		return json.ToString();
	}

	static string Error(string message)
	{
		var json = JSON.Parse("{}");
		json["error"]["message"] = message;
		return json.ToString();
	}

	static string Post(string type, string text, string attachment)
	{
		var post = JSON.Parse("{}");
		post["id"] = graph.UserId + "_" + graph.NewId();
		post["type"] = type;
		post["message"] = text;
		post["attachment"] = attachment;
		graph.Posts.Add(post);
		Console.WriteLine("Facebook: " + type + " " + post["id"].Value + " on " + graph.UserName + "'s feed: " + text + " [" + attachment + "]");
		return post["id"].Value;
	}

	/// <summary>
	/// Posts at once with no dialog, keeping only linkName and link; the SDK opens a share dialog
	/// for the user.
	/// </summary>
	public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, Facebook.FacebookDelegate callback)
	{
		var json = JSON.Parse("{}");
		if (IsLoggedIn) json["id"] = Post("link", linkName, link);
		else json["cancelled"].AsBool = true;
		callback(new FBResult(json.ToString()));
	}

	// The request dialog: to the friends named in to, or the user picks every friend it offers; up to maxRecipients.
	public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients, string data, string title, Facebook.FacebookDelegate callback)
	{
		var json = JSON.Parse("{}");
		if (!IsLoggedIn) {
			json["cancelled"].AsBool = true;
		} else {
			var ids = (to ?? graph.Friends.Keys.ToArray()).Except(excludeIds ?? new string[0]).Take(maxRecipients ?? int.MaxValue).ToArray();
			json["request"] = string.Join(",", ids.Select(id => graph.Send(graph.UserId, id, data, message).Id));
			json["to"] = JSON.Parse("[" + string.Join(",", ids.Select(id => "\"" + id + "\"")) + "]");
		}
		callback(new FBResult(json.ToString()));
	}
}
