/*
 * Connects the game's menus to social features: login, gift requests between friends, score
 * sharing and analytics events. Each action branches on game.inBrowser(). When it is true, a JSON
 * object with a "method" field is built and handed to the page's GameAPI function through
 * Application.ExternalCall. Otherwise the FacebookLib in fblib does the work and answers through
 * string callbacks that carry JSON. After a connect or login, handle_requests fetches pending
 * requests and either credits a received gift (PlayerPrefs counter, label, mailbox row) or answers
 * a friend's ask by sending the matching gift back.
 */
using UnityEngine;
using SimpleJSON;
using UnityEngine.UI;

public class FacebookGame : MonoBehaviour
{
	public FacebookLib fblib;
	public GoogleAnalyticsV3 ga;
	public ServerLogs log;
	
	public GameObject RequestsPopup;
	public GameObject ConnectButton;
	public Text GrenadesLabel;
	public Text AirstrikesLabel;
	public Text LivesLabel;
	
	public GameObject ShareButton;
	public Text TerroristsKilled;
	
	public GameObject MailboxPopup;
	public Transform MessagesContainer;
	public Transform MessageAirstrike;
	public Transform MessageGrenades;
	public Transform MessageLive;

	/// <summary>
	/// Hides the connect button first. In the browser, the page is only asked about the connection
	/// state, and no reply is read here. Elsewhere, fblib.connect initializes the SDK and then
	/// pending requests are processed; handle_requests returns at once if nobody is logged in.
	/// </summary>
	void Start()
	{
		ConnectButton.SetActive(false);

		if (game.inBrowser()) {
			JSONNode user = JSONNode.Parse ("{}");
			user["method"] = "fb.isConnected";
			Application.ExternalCall ("GameAPI", user.ToString());
		} else {
			fblib.connect (delegate (string response) {
				handle_requests();
			});
		}
	}

	public void HideConnectButton(string stam) {
		ConnectButton.SetActive(false);
	}

	public void ShowConnectButton(string stam) {
		ConnectButton.SetActive(true);
	}

	/// <summary>
	/// Outside the browser, the button's visibility is recomputed every frame from
	/// fblib.connected(), so it overrides any SetActive call made in Start. In the browser, only
	/// HideConnectButton and ShowConnectButton change it.
	/// </summary>
	void Update()
	{
		if (game.inBrowser ()) {
			return;
		}
		if (fblib.connected())
		{
			ConnectButton.SetActive(false);
		} else {
			ConnectButton.SetActive(true);
		}
	}

	/// <summary>
	/// The native callback re-reads fblib.user() instead of trusting response, because login calls
	/// back whether or not the user accepted. connected:true counts as success: it is sent to the
	/// server log and analytics, and pending requests are then processed. If fblib has not finished
	/// initializing, login returns without calling back, so nothing is logged.
	/// </summary>
	public void btn_connect()
	{
		if (game.inBrowser ()) {
			JSONNode connect = JSONNode.Parse ("{}");
			connect["method"] = "fb.login";
			Application.ExternalCall ("GameAPI", connect.ToString());
		} else {
			fblib.login (delegate (string response) {
				JSONNode user = JSONNode.Parse (fblib.user ());
				if (user ["connected"].AsBool) {
					log.send ("Facebook.Login", response);
					gaLogEvent ("Facebook", "Login", "Success", 1);
					handle_requests ();
				} else {
					gaLogEvent ("Facebook", "Login", "Cancel", 1);
				}
			});
		}
	}

	/// <summary>
	/// Credits one life. GetInt returns 0 for a missing key, so the first gift stores 1. The value
	/// is saved immediately and then shown on the label. A MessageLive row holding the request's
	/// text is added to MessagesContainer and the mailbox opens; several gifts in one fetch each
	/// add their own row to the same popup.
	/// </summary>
	public void handle_requests_get_life(string title)
	{
		PlayerPrefs.SetInt ("lives", PlayerPrefs.GetInt ("lives") + 1);
		PlayerPrefs.Save ();
		LivesLabel.text = PlayerPrefs.GetInt ("lives").ToString();
		gaLogEvent ("Facebook", "Recive", "Life", 1);

		// The cast to RectTransform depends on the prefab root being a UI element. Scale is reset
		// after SetParent because reparenting keeps the world scale, which would resize the row
		// under a scaled canvas.
		RectTransform o = Instantiate (MessageLive, new Vector3 (0, 0, 0), Quaternion.identity) as RectTransform;
		o.SetParent(MessagesContainer);
		o.localScale = new Vector3 (1, 1, 1);
		o.FindChild("Label Title").GetComponent<Text>().text = title;

		MailboxPopup.SetActive (true);
	}

	/// <summary>
	/// Same flow as the life gift, using the special_airplane_total counter, its label and the
	/// MessageAirstrike row.
	/// </summary>
	public void handle_requests_get_airstrike(string title)
	{
		PlayerPrefs.SetInt ("special_airplane_total", PlayerPrefs.GetInt ("special_airplane_total") + 1);
		PlayerPrefs.Save ();
		AirstrikesLabel.text = PlayerPrefs.GetInt ("special_airplane_total").ToString();
		gaLogEvent ("Facebook", "Recive", "Airstrike", 1);

		RectTransform o = Instantiate (MessageAirstrike, new Vector3 (0, 0, 0), Quaternion.identity) as RectTransform;
		o.SetParent(MessagesContainer);
		o.localScale = new Vector3 (1, 1, 1);
		o.FindChild("Label Title").GetComponent<Text>().text = title;
		
		MailboxPopup.SetActive (true);
	}

	/// <summary>
	/// Same flow as the life gift, using the special_grenade_total counter, its label and the
	/// MessageGrenades row.
	/// </summary>
	public void handle_requests_get_grenade(string title)
	{
		PlayerPrefs.SetInt ("special_grenade_total", PlayerPrefs.GetInt ("special_grenade_total") + 1);
		PlayerPrefs.Save ();
		GrenadesLabel.text = PlayerPrefs.GetInt ("special_grenade_total").ToString();
		gaLogEvent ("Facebook", "Recive", "Grenade", 1);

		RectTransform o = Instantiate (MessageGrenades, new Vector3 (0, 0, 0), Quaternion.identity) as RectTransform;
		o.SetParent(MessagesContainer);
		o.localScale = new Vector3 (1, 1, 1);
		o.FindChild("Label Title").GetComponent<Text>().text = title;
		
		MailboxPopup.SetActive (true);
	}

	/// <summary>
	/// Runs only natively and only while logged in. fblib.user() is parsed once, before the fetch,
	/// so the user's name can go into reply messages. get_requests calls back once for each pending
	/// request, each time with a flat object holding action, from_name, from_id, id and message.
	/// </summary>
	public void handle_requests()
	{
		if (game.inBrowser ()) {
			return;
		}
		if (!fblib.connected ()) {
			return;
		}

		JSONNode user = JSONNode.Parse (fblib.user ());
		fblib.get_requests (delegate (string response) {
			JSONNode req = JSONNode.Parse(response);
	
			// Deletion is started before the action is handled and its result is ignored; the
			// switch below does not wait for it.
			fblib.delete_request (req["id"].Value, delegate (string delresponse) { 
				
			});

			// The get-* actions are gifts received and credit the item. The ask-* actions are a
			// friend asking, and a matching get-* request is sent back to from_id. For example,
			// "ask-grenade" produces a "get-grenade" request whose message is this user's name
			// plus " sent you a Grenade". Unknown actions are deleted and otherwise ignored.
			switch (req["action"].Value) {
			case "get-life":
				handle_requests_get_life(req["message"].Value);
				break;
				
			case "get-grenade":
				handle_requests_get_grenade(req["message"].Value);
				break;
				
			case "get-airstrike":
				handle_requests_get_airstrike(req["message"].Value);
				break;

			case "ask-life":
				fblib.send_request(req["from_id"].Value, user["name"].Value + " sent you Lives", "get-life", delegate (string sendresponse) {
					JSONNode sendJson = JSONNode.Parse (sendresponse);
					if (sendJson["success"].AsBool) {
						gaLogEvent ("Facebook", "Response", "Life", 1);
					} else {
						gaLogEvent ("Facebook", "CancelResponse", "Life", 1);
					}
				});
				break;
				
			case "ask-grenade":
				fblib.send_request(req["from_id"].Value, user["name"].Value + " sent you a Grenade", "get-grenade", delegate (string sendresponse) {
					JSONNode sendJson = JSONNode.Parse (sendresponse);
					if (sendJson["success"].AsBool) {
						gaLogEvent ("Facebook", "Response", "Grenade", 1);
					} else {
						gaLogEvent ("Facebook", "CancelResponse", "Grenade", 1);
					}
				});
				break;
				
			case "ask-airstrike":
				fblib.send_request(req["from_id"].Value, user["name"].Value + " sent you an Airstrike", "get-airstrike", delegate (string sendresponse) {
					JSONNode sendJson = JSONNode.Parse (sendresponse);
					if (sendJson["success"].AsBool) {
						gaLogEvent ("Facebook", "Response", "Airstrike", 1);
					} else {
						gaLogEvent ("Facebook", "CancelResponse", "Airstrike", 1);
					}
				});
				break;
			}
		});
	}

	/// <summary>
	/// Closes the requests popup and asks friends for a life with action "ask-life", which their
	/// handle_requests answers with "get-life". In the browser the page gets both texts and fills
	/// in __USER__ itself. Natively, the user's name goes into the text only when connected;
	/// otherwise the first-person text is used.
	/// </summary>
	public void btn_ask_for_lives()
	{
		RequestsPopup.GetComponent<Animator> ().Play ("Popup Disappear");
		if (game.inBrowser ()) {
			JSONNode connect = JSONNode.Parse ("{}");
			connect["method"] = "invite";
			connect["WindowTitle"] = "These friends can help get you an extra Life!";
			connect["text"] = "I'm out of Lives, could you please send me one?";
			connect["text_with_user"] = "__USER__ is out of Lives, could you please send him one?";
			connect["action"] = "ask-life";
			Application.ExternalCall ("GameAPI", connect.ToString());
		} else {	
			string gotext = "I'm out of Lives, could you please send me one?";
			JSONNode user = JSONNode.Parse (fblib.user ());
			if (user ["connected"].AsBool) {
				gotext = user ["name"].Value + " is out of Lives, could you please send him one?";
			}
			fblib.invite ("These friends can help get you an extra Life!", gotext, "ask-life", delegate (string response) {
				JSONNode inviteJson = JSONNode.Parse (response);
				if (inviteJson ["success"].AsBool) {
					gaLogEvent ("Facebook", "Rquest", "Life", 1);
				} else {
					gaLogEvent ("Facebook", "CancelRequest", "Life", 1);
				}
			});
		}
	}

	/// <summary>
	/// Same flow as btn_ask_for_lives, with grenade texts and the action "ask-grenade".
	/// </summary>
	public void btn_get_more_grenades()
	{
		RequestsPopup.GetComponent<Animator> ().Play ("Popup Disappear");
		if (game.inBrowser ()) {
			JSONNode connect = JSONNode.Parse ("{}");
			connect["method"] = "invite";
			connect["WindowTitle"] = "These friends can help get you an extra Grenade!";
			connect["text"] = "I'm out of Grenades, could you please send me one?";
			connect["text_with_user"] = "__USER__ is out of Grenades, could you please send him one?";
			connect["action"] = "ask-grenade";
			Application.ExternalCall ("GameAPI", connect.ToString());
		} else {	
			string gotext = "I'm out of Grenades, could you please send me one?";
			JSONNode user = JSONNode.Parse (fblib.user ());
			if (user ["connected"].AsBool) {
				gotext = user ["name"].Value + " is out of Grenades, could you please send him one?";
			}
			fblib.invite ("These friends can help get you an extra Grenade!", gotext, "ask-grenade", delegate (string response) {
				JSONNode inviteJson = JSONNode.Parse (response);
				if (inviteJson ["success"].AsBool) {
					gaLogEvent ("Facebook", "Rquest", "Grenade", 1);
				} else {
					gaLogEvent ("Facebook", "CancelRequest", "Grenade", 1);
				}
			});
		}
	}

	/// <summary>
	/// Same flow as btn_ask_for_lives, with airstrike texts and the action "ask-airstrike".
	/// </summary>
	public void btn_get_more_airstrikes()
	{
		RequestsPopup.GetComponent<Animator> ().Play ("Popup Disappear");
		if (game.inBrowser ()) {
			JSONNode connect = JSONNode.Parse ("{}");
			connect["method"] = "invite";
			connect["WindowTitle"] = "These friends can help get you an extra Airstrike!";
			connect["text"] = "I'm out of Airstrikes, could you please send me one?";
			connect["text_with_user"] = "__USER__ is out of Airstrikes, could you please send him one?";
			connect["action"] = "ask-airstrike";
			Application.ExternalCall ("GameAPI", connect.ToString());
		} else {	
			string gotext = "I'm out of Airstrikes, could you please send me one?";
			JSONNode user = JSONNode.Parse (fblib.user ());
			if (user ["connected"].AsBool) {
				gotext = user ["name"].Value + " is out of Airstrikes, could you please send him one?";
			}
			fblib.invite ("These friends can help get you an extra Airstrike!", gotext, "ask-airstrike", delegate (string response) {
				JSONNode inviteJson = JSONNode.Parse (response);
				if (inviteJson ["success"].AsBool) {
					gaLogEvent ("Facebook", "Rquest", "Airstrike", 1);
				} else {
					gaLogEvent ("Facebook", "CancelRequest", "Airstrike", 1);
				}
			});
		}
	}

	/// <summary>
	/// Posts a screenshot with the score caption and link, without any dialog. If fblib.photo
	/// reports failure (login failed, publish_actions not granted, or the upload response lacks
	/// ids), it falls back to the feed dialog in ShareDialog.
	/// </summary>
	void ShareHidden()
	{
		if (game.inBrowser ()) {
			return;
		}
		string text = "I just killed " + TerroristsKilled.text + " terrorists, Wanna beat me?";
		string link = "http://www.game-studio.example/operation-deimos/?ref=fbshare";
		fblib.photo (text + " " + link, delegate (string response) {
			JSONNode inviteJson = JSONNode.Parse (response);
			if (!inviteJson ["success"].AsBool) {
				 ShareDialog();
			} else {
				gaLogEvent ("Facebook", "ShareHidden", "GameOver", 1);
			}
		});
	}

	/// <summary>
	/// Opens the native feed dialog with the current kill count in the title and logs whether it
	/// was completed or cancelled.
	/// </summary>
	void ShareDialog()
	{
		if (game.inBrowser ()) {
			return;
		}
		string link = "http://www.game-studio.example/operation-deimos/?ref=fbshare";
		string title = "I just killed " + TerroristsKilled.text + " terrorists, Wanna beat me?";
		string text = "Have you ever wanted to kill terrorists and defend us from the axis of evil? Join Operation Deimos in order to protect and serve your nation!";
		string name = "Operation Demios";
		// Random.Range with int arguments excludes the maximum, so r runs from 11 to 98 and the
		// picture URL changes between shares.
		string picture = "http://www.game-studio.example/operation-deimos/facebook-random-image.php?r=" + Random.Range(11,99).ToString();
		string button_name = "Play";
		string button_link = "http://www.game-studio.example/operation-deimos/?ref=fbshare";
		fblib.share (link, title, text, name, picture, button_name, button_link, delegate (string response) {
			JSONNode shareJson = JSONNode.Parse (response);
			if (shareJson ["success"].AsBool) {
				gaLogEvent ("Facebook", "ShareDialog", "GameOver", 1);
			} else {
				gaLogEvent ("Facebook", "ShareCancel", "GameOver", 1);
			}
		});
	}

	/// <summary>
	/// In the browser, the page receives the same fields that ShareDialog uses. Natively, the share
	/// button is hidden before the dialog opens, whatever the dialog's outcome.
	/// </summary>
	public void btn_share()
	{
		if (game.inBrowser ()) {
			JSONNode share = JSONNode.Parse ("{}");
			share ["method"] = "share";
			share ["link"] = "http://www.game-studio.example/operation-deimos/?ref=fbshare";
			share ["title"] = ("I just killed " + TerroristsKilled.text + " terrorists, Wanna beat me?");
			share ["text"] = "Have you ever wanted to kill terrorists and defend us from the axis of evil? Join Operation Deimos in order to protect and serve your nation!";
			share ["name"] = "Operation Demios";
			share ["picture"] = ("http://www.game-studio.example/operation-deimos/facebook-random-image.php?r=" + Random.Range(11,99).ToString());
			share ["button_name"] = "Play";
			share ["button_link"] = "http://www.game-studio.example/operation-deimos/?ref=fbshare";
			Application.ExternalCall ("GameAPI", share.ToString());

		} else {
			ShareButton.SetActive(false);
			ShareDialog();
		}
	}

	/// <summary>
	/// Logs the click, then opens the credits page: through the page in the browser, or with
	/// Application.OpenURL elsewhere.
	/// </summary>
	public void btn_credit()
	{
		gaLogEvent ("UI", "Click", "Credit", 1);
		if (game.inBrowser ()) {
			JSONNode linkJson = JSONNode.Parse ("{}");
			linkJson ["method"] = "open";
			linkJson ["url"] = "http://www.game-studio.example/credits/";
			Application.ExternalCall ("GameAPI", linkJson.ToString());
		} else {
			Application.OpenURL("http://www.game-studio.example/credits/");
		}
	}

	/// <summary>
	/// Routes analytics events. In the browser the page receives them as JSON, with the value
	/// turned into a string. Elsewhere the GoogleAnalyticsV3 component in ga is called directly
	/// with the int.
	/// </summary>
	void gaLogEvent(string category, string action, string label, int val)
	{
		if (game.inBrowser ()) {
			JSONNode linkJson = JSONNode.Parse ("{}");
			linkJson ["method"] = "ga.LogEvent";
			linkJson ["category"] = category;
			linkJson ["action"] = action;
			linkJson ["label"] = label;
			linkJson ["value"] = val.ToString();
			Application.ExternalCall ("GameAPI", linkJson.ToString());
		} else {
			ga.LogEvent (category, action, label, val);
		}
	}

	/// <summary>
	/// Same routing as gaLogEvent, for screen views keyed by title.
	/// </summary>
	void gaLogScreen(string title)
	{
		if (game.inBrowser ()) {
			JSONNode linkJson = JSONNode.Parse ("{}");
			linkJson ["method"] = "ga.LogScreen";
			linkJson ["title"] = title;
			Application.ExternalCall ("GameAPI", linkJson.ToString());
		} else {
			ga.LogScreen (title);
		}
	}
}
