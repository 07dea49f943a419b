/*
 * Wraps the FB SDK behind methods that report results as JSON strings through cbString callbacks.
 * connect initializes the SDK lazily and holds one callback until init completes. When logged in,
 * user data is filled by chained /me and /me/permissions requests before the callback fires, and
 * user() serializes that cached state. The action methods log in first when needed, retry
 * themselves only if that login succeeded, and map SDK responses to a success flag. login and
 * logout do nothing until init has finished.
 */
using System; 
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class FacebookLib : MonoBehaviour
{
	/// <summary>
	/// Set only inside the FB.Init completion callback, so it stays false while init is still
	/// running.
	/// </summary>
	private bool is_init;
	/// <summary>
	/// Callback from a connect made before init finished; a later early connect replaces it.
	/// </summary>
	private cbString ready_callback;
	
	/// <summary>
	/// Comma-separated permissions passed to FB.Login. photo needs publish_actions among the
	/// granted ones.
	/// </summary>
	public string scope = "email,publish_actions";
	private string	UserId = string.Empty;
	private string	UserName = string.Empty;
	private string	UserEmail = string.Empty;
	private string	UserPicture = string.Empty;
	/// <summary>
	/// Comma-joined list of granted permissions, built by user_permissions.
	/// </summary>
	private string	UserPermissions = string.Empty;
	
	void Start()
	{

	}

	void Update()
	{
	}

	public void permissions(string scopes)
	{
		this.scope = scopes;
	}

	/// <summary>
	/// The hide callback pauses the game while it is hidden by setting Time.timeScale to 0. When
	/// the game is shown again, the scale is set to 1 whatever it was before.
	/// </summary>
	private void init() {
		if (is_init) {
			return;
		}
		FB.Init(delegate() {
			is_init = true;
			FB.ActivateApp();
			enabled = true;
			// The queued connect callback gets the user data after init and is then cleared, so it
			// fires once.
			if (ready_callback != null) {
				user_init(ready_callback);
				ready_callback = null;
			}
		}, delegate(bool isGameShown) {
			if (!isGameShown) {
				Time.timeScale = 0f;
			} else {
				Time.timeScale = 1f;
			}
		}, null);
	}

	public bool connected()
	{
		if (FB.IsLoggedIn)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Never starts a login itself; it reports the current session's user, waiting for init when
	/// needed.
	/// </summary>
	public void connect(cbString callback) {
		if (is_init) {
			user_init(callback);
		} else {
			ready_callback = callback;
			init();
		}
	}
	
	/// <summary>
	/// Before init it returns without calling back. If already logged in, user data is refreshed.
	/// Otherwise the cached fields are cleared and FB.Login runs; its callback goes through
	/// user_init whatever the outcome, so a cancelled login yields connected:false.
	/// </summary>
	public void login(cbString callback) {
		if (!is_init) {
			return;
		}
		
		if (FB.IsLoggedIn) {
			user_init(callback);
		} else {
			reset();
			FB.Login(scope, delegate(FBResult response) {
				user_init(callback);
			});
		}
	}

	private void reset() {
		UserId = string.Empty;
		UserName = string.Empty;
		UserEmail = string.Empty;
		UserPicture = string.Empty;
		UserPermissions = string.Empty;
	}

	/// <summary>
	/// A logged-in session fetches /me and then /me/permissions before the callback runs; otherwise
	/// the callback gets the logged-out object at once.
	/// </summary>
	private void user_init(cbString callback) {
		if (FB.IsLoggedIn) {
			user_info (callback);
		} else {
			callback(user());
		}
	}

	/// <summary>
	/// Caches id, name and email from /me, derives the picture URL from the id, then continues to
	/// the permissions fetch.
	/// </summary>
	private void user_info(cbString callback) {
		FB.API("/me", Facebook.HttpMethod.GET, delegate(FBResult response) {
			JSONNode json = JSON.Parse(response.Text);
			UserId = json["id"].Value;
			UserName = json["name"].Value;
			UserEmail = json["email"].Value;
			UserPicture = "http://graph.facebook.com/" + UserId + "/picture?type=large";
			user_permissions(callback);
		});
	}

	/// <summary>
	/// Keeps only entries whose status is "granted", joined with commas. For example, email
	/// granted, publish_actions declined and public_profile granted give "email,public_profile".
	/// </summary>
	private void user_permissions(cbString callback) {
		FB.API("/me/permissions", Facebook.HttpMethod.GET, delegate(FBResult response) {
			JSONNode ps = JSON.Parse(response.Text);
			UserPermissions = string.Empty;
			for (int i = 0; i < ps["data"].Count; i++) {
				if (ps["data"][i]["status"].Value != "granted") {
					continue;
				}
				UserPermissions += (UserPermissions == string.Empty ? string.Empty : ",") + ps["data"][i]["permission"].Value;
			}
			user_final(callback);
		});
	}
	
	private void user_final(cbString callback) {
		callback(user());
	}

	/// <summary>
	/// When logged out, the cached fields are ignored: id is "0" and the other fields are empty
	/// strings, so callers branch on connected.
	/// </summary>
	public string user() {
		if (FB.IsLoggedIn) {
			JSONNode json = JSON.Parse("{}");
			json["connected"].AsBool = true;
			json["id"] = UserId;
			json["name"] = UserName;
			json["email"] = UserEmail;
			json["picture"] = UserPicture;
			json["permissions"] = UserPermissions;
			return json.ToString();
		} else {
			JSONNode json = JSON.Parse("{}");
			json["connected"].AsBool = false;
			json["id"] = "0";
			json["name"] = string.Empty;
			json["email"] = string.Empty;		
			json["picture"] = string.Empty;		
			json["permissions"] = string.Empty;
			return json.ToString();
		}
	}

	/// <summary>
	/// Clears the cached fields before FB.Logout, so the callback receives the logged-out object.
	/// </summary>
	public void logout(cbString callback) {
		if (!is_init) {
			return;
		}
		reset ();
		FB.Logout();
		callback(user());
	}

	/// <summary>
	/// If not logged in, share logs in and retries itself only if the login succeeded; otherwise it
	/// reports success:false. The dialog counts as successful only when it was not cancelled and
	/// its id field reads as true through AsBool.
	/// </summary>
	public void share(string link, string title, string text, string name, string picture, string button_name, string button_link, cbString callback) {
		if (!FB.IsLoggedIn) {
			login(delegate(string response) {
				if (FB.IsLoggedIn) {
					share(link, title, text, name, picture, button_name, button_link, callback);
				} else {
					JSONNode json = JSON.Parse("{}");
					json["success"].AsBool = false;
					callback(json.ToString());
				}
			});
			return;
		}
		FB.Feed (string.Empty, link, title, name, text, picture, string.Empty, button_name, button_link, string.Empty, null, delegate(FBResult response) {
			JSONNode result = JSON.Parse(response.Text);
			if (result ["cancelled"].AsBool || !result ["id"].AsBool) {
				JSONNode json = JSON.Parse("{}");
				json["success"].AsBool = false;
				callback(json.ToString());
			} else {
				JSONNode json = JSON.Parse("{}");
				json["success"].AsBool = true;
				callback(json.ToString());
			}
		});
	}

	public void photo(string text,  cbString callback) {
		if (!FB.IsLoggedIn) {
			login(delegate(string response) {
				if (FB.IsLoggedIn) {
					photo(text, callback);
				} else {
					JSONNode json = JSON.Parse("{}");
					json["success"].AsBool = false;
					callback(json.ToString());
				}
			});
			return;
		}
		// Fails at once when user_permissions did not record publish_actions as granted; no upload
		// is attempted.
		if (!UserPermissions.Contains("publish_actions")) {
			JSONNode json = JSON.Parse("{}");
			json["success"].AsBool = false;
			callback(json.ToString());
			return;
		}
		StartCoroutine (photo_proccess (text, callback));
	}

	/// <summary>
	/// Waits for the end of the frame so rendering is complete before ReadPixels copies the whole
	/// screen into an RGB24 texture. The texture is destroyed after PNG encoding because only the
	/// bytes are uploaded. Success requires both id and post_id in the response.
	/// </summary>
	private IEnumerator photo_proccess (string text,  cbString callback) {
		yield return new WaitForEndOfFrame();
		
		int width = Screen.width;
		int height = Screen.height;
		
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		
		byte[] screenshot = tex.EncodeToPNG();
		Destroy(tex);
		
		WWWForm photoData = new WWWForm();
		photoData.AddBinaryData("image", screenshot, "InteractiveConsole.png");
		photoData.AddField("caption", text);
		FB.API("me/photos", Facebook.HttpMethod.POST, delegate(FBResult response) {
			JSONNode result = JSON.Parse(response.Text);
			if (!result ["id"].AsBool || !result ["post_id"].AsBool) {
				JSONNode json = JSON.Parse("{}");
				json["success"].AsBool = false;
				callback(json.ToString());
				return;
			}
			JSONNode myobj = JSON.Parse("{}");
			myobj["success"].AsBool = true;
			callback(myobj.ToString());
		}, photoData);
	}

	/// <summary>
	/// Opens the request dialog with 1000 as the recipient limit and action passed as the request
	/// data, which get_requests later returns as action. total is the number of recipients. Success
	/// needs the dialog not cancelled, a request id and at least one recipient.
	/// </summary>
	public void invite(string WindowTitle, string text, string action, cbString callback) {
		if (!FB.IsLoggedIn) {
			login(delegate(string response) {
				if (FB.IsLoggedIn) {
					invite(WindowTitle, text, action, callback);
				} else {
					JSONNode json = JSON.Parse("{}");
					json["success"].AsBool = false;
					callback(json.ToString());
				}
			});
			return;
		}
		FB.AppRequest (
			text,
			null, null, null, 1000, action, WindowTitle,
			delegate(FBResult response) {
				JSONNode rtrn = JSON.Parse(response.Text);
				int total = rtrn["to"].Count;
				if (rtrn ["cancelled"].AsBool || !rtrn ["request"].AsBool || total < 1) {
					JSONNode json = JSON.Parse("{}");
					json["success"].AsBool = false;
					json["total"].AsInt = total;
					callback(json.ToString());
				} else {
					JSONNode json = JSON.Parse("{}");
					json["success"].AsBool = true;
					json["total"].AsInt = total;
					callback(json.ToString());
				}
			});
	}

	/// <summary>
	/// Coroutine that posts wwwForm to url and passes the raw response text; it runs only when
	/// started with StartCoroutine.
	/// </summary>
	private IEnumerator api(string url, WWWForm wwwForm, cbString callback) {
		WWW www = new WWW(url, wwwForm);
		yield return www;
		callback(www.text);
	}

	/// <summary>
	/// Same result mapping as invite, but the request goes to a single friend_id with an empty
	/// title. If the login attempt fails, the callback is never called.
	/// </summary>
	public void send_request(string friend_id, string message, string action, cbString callback) {
		if (!FB.IsLoggedIn) {
			login(delegate(string response) {
				if (FB.IsLoggedIn) {
					send_request(friend_id, message, action, callback);
				} else {
				}
			});
			return;
		}
		FB.AppRequest(message, new string[] { friend_id }, null, null, null, action, string.Empty, delegate(FBResult response) {
			JSONNode rtrn = JSON.Parse(response.Text);
			int total = rtrn["to"].Count;
			if (rtrn ["cancelled"].AsBool || !rtrn ["request"].AsBool || total < 1) {
				JSONNode json = JSON.Parse("{}");
				json["success"].AsBool = false;
				json["total"].AsInt = total;
				callback(json.ToString());
			} else {
				JSONNode json = JSON.Parse("{}");
				json["success"].AsBool = true;
				json["total"].AsInt = total;
				callback(json.ToString());
			}
		});
	}

	/// <summary>
	/// Calls back once for each pending request, so zero requests means no callback. Each call gets
	/// a flat object whose action is the request's data field. If login fails, nothing is called
	/// back.
	/// </summary>
	public void get_requests(cbString callback) {
		if (!FB.IsLoggedIn) {
			login(delegate(string response) {
				if (FB.IsLoggedIn) {
					get_requests(callback);
				} else {
				}
			});
			return;
		}
		FB.API(@"/me/apprequests", Facebook.HttpMethod.GET, delegate(FBResult response) {
			JSONNode json = JSON.Parse(response.Text);
			for (int i = 0; i < json["data"].Count; i++) {
				JSONNode json2 = JSON.Parse("{}");
				json2["action"] = json["data"][i]["data"].Value;
				json2["from_name"] = json["data"][i]["from"]["name"].Value;
				json2["from_id"] = json["data"][i]["from"]["id"].Value;
				json2["id"] = json["data"][i]["id"].Value;
				json2["message"] = json["data"][i]["message"].Value;
				callback(json2.ToString());
			}
		});
	}

	/// <summary>
	/// Uses the request id directly as the Graph path of the DELETE. It reports success only when
	/// the response's success field is true.
	/// </summary>
	public void delete_request(string req_id, cbString callback) {
		if (!FB.IsLoggedIn) {
			login(delegate(string response) {
				if (FB.IsLoggedIn) {
					delete_request(req_id, callback);
				} else {
				}
			});
			return;
		}
		FB.API(req_id, Facebook.HttpMethod.DELETE, delegate(FBResult response) {
			JSONNode json = JSON.Parse(response.Text);
			if (!json["success"].AsBool) {
				JSONNode json2 = JSON.Parse("{}");
				json2["success"].AsBool = false;
				callback(json2.ToString());
				return;
			}
			JSONNode json3 = JSON.Parse("{}");
			json3["success"].AsBool = true;
			callback(json3.ToString());
		});
	}

	/// <summary>
	/// Result type for every callback here. Each method passes a JSON string, except api, which
	/// passes the raw response text.
	/// </summary>
	public delegate void cbString(string response);
}
