/*
 * Tests of the Facebook features drive Level1 through the Play base, so each test begins on empty
 * PlayerPrefs and a new fake graph, presses buttons by sending messages to the global object, and
 * checks the FacebookLib component, the requests and posts the graph records, and the printed
 * output. Many tests then reopen the scene with browser: true and check that the same action
 * prints a GameAPI call for the page instead.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class FacebookTests : Play
{
	/// <summary>
	/// Looked up on every use, so after Open reloads the scene it reaches the new component rather
	/// than the old one.
	/// </summary>
	static FacebookLib fblib => global.GetComponent<FacebookLib>();

	/// <summary>
	/// Single throws unless exactly one friend has this name; the requests addressed to that
	/// friend's id keep their order, so index 1 is the second one sent.
	/// </summary>
	static FB.Request[] To(string name) => FB.graph.Requests.Where(r => r.ToId == FB.graph.Friends.Single(f => f.Value == name).Key).ToArray();

	[Fact]
	public void TheConnectButtonShowsWhileLoggedOutOrAsThePageSays()
	{
		Assert.True(Shown("connect"));
		// With Slow set, the first press does not complete the login; connected() only turns true
		// after Pending() and a second press.
		FB.graph.Slow = true;
		// fresh: false keeps the Slow graph, which a normal Open would replace.
		Open(fresh: false);
		Send("btn_connect");
		Assert.False(fblib.connected());
		FB.graph.Pending();
		Send("btn_connect");
		Assert.True(fblib.connected());
		Open(browser: true);
		Assert.Contains("GameAPI({\"method\":\"fb.isConnected\"})", output.ToString());
		Send("ShowConnectButton", "x");
		Assert.True(Shown("connect"));
		Send("HideConnectButton", "x");
		Assert.False(Shown("connect"));
	}

	[Fact]
	public async Task LoggingInReadsTheUserAndLogsItToTheServer()
	{
		// Binding port 0 lets the system choose a free loopback port, which is then released so
		// the HttpListener can take it.
		var server = new TcpListener(IPAddress.Loopback, 0);
		server.Start();
		var port = ((IPEndPoint)server.LocalEndpoint).Port;
		server.Stop();
		var listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		// Runs on another thread, blocks until a single request arrives and returns its body.
		var posted = Task.Run(() => {
			var context = listener.GetContext();
			var body = new StreamReader(context.Request.InputStream).ReadToEnd();
			context.Response.Close();
			return body;
		});
		// The log URL must point at the listener before the login, since the login is what posts.
		fg.log.url = "http://127.0.0.1:" + port + "/";
		Send("btn_connect");
		listener.Stop();
		var user = JSON.Parse(fblib.user());
		Assert.Equal(new[] { "true", "Alex Player", "alex.player@example.com", "email,publish_actions" }, new[] { user["connected"].Value, user["name"].Value, user["email"].Value, user["permissions"].Value });
		Assert.Equal("http://graph.facebook.com/100/picture?type=large", user["picture"].Value);
		Assert.False(Shown("connect"));
		Assert.Contains("GA event Facebook/Login/Success 1", output.ToString());
		// The body is form-encoded, so the JSON object arrives percent-escaped.
		Assert.StartsWith("action=Facebook.Login&data=%7B%22connected%22%3Atrue", await posted);
	}

	[Fact]
	public void ADeclinedLoginIsCountedAsCancelled()
	{
		FB.graph.Declines = true;
		Send("btn_connect");
		Assert.Contains("GA event Facebook/Login/Cancel 1", output.ToString());
		Assert.True(Shown("connect"));
		Open(browser: true);
		Send("btn_connect");
		Assert.Contains("GameAPI({\"method\":\"fb.login\"})", output.ToString());
	}

	[Fact]
	public void RequestsReceivedAreDeletedAndAnswered()
	{
		// Three gifts and one ask are waiting before the login.
		FB.graph.Receive("Ann", "get-life", "Ann sent you a Life");
		FB.graph.Receive("Ann", "get-grenade", "Ann sent you a Grenade");
		FB.graph.Receive("Ben", "get-airstrike", "Ben sent you an Airstrike");
		FB.graph.Receive("Ann", "ask-grenade", "Please send me a Grenade");
		Send("btn_connect");
		// Worked counts: 3 starting lives plus Ann's life is 4, and 1 grenade and 1 airstrike plus
		// one gift each gives 2 and 2.
		Assert.Equal(new[] { "4", "2", "2" }, new[] { Text("lives"), Text("grenades"), Text("airstrikes") });
		Assert.Equal(4, PlayerPrefs.GetInt("lives"));
		Assert.Equal("Ann sent you a Life", Text("mailbox/messages/message life(Clone)/Label Title"));
		Assert.True(Shown("mailbox/messages/message airstrike(Clone)"));
		// Only the ask is answered, so exactly one outgoing request exists, carrying the grenade
		// to Ann.
		var sent = Assert.Single(FB.graph.Requests);
		Assert.Equal(("get-grenade", "Alex Player sent you a Grenade"), (sent.Data, sent.Message));
		Assert.Contains("GA event Facebook/Response/Grenade 1", output.ToString());
		// Handling the requests a second time leaves lives at 4, so gifts already applied are not
		// counted again.
		fg.handle_requests();
		Assert.Equal("4", Text("lives"));
	}

	[Fact]
	public void ARequestWhoseDeleteFailsSaysSo()
	{
		Send("btn_connect");
		string answer = null;
		// The graph holds no request with this id, so the callback gets a JSON answer whose
		// success is false.
		fblib.delete_request("42_100", r => answer = r);
		Assert.False(JSON.Parse(answer)["success"].AsBool);
	}

	[Fact]
	public void AskingFriendsClosesThePopupAndInvitesThemByName()
	{
		Send("btn_get_more_grenades");
		Assert.Equal("Popup Disappear", cc.RequestsPopup.GetComponent<Animator>().state);
		Assert.True(FB.IsLoggedIn);
		Assert.Equal("I'm out of Grenades, could you please send me one?", Assert.Single(To("Ann")).Message);
		Send("btn_get_more_grenades");
		Assert.Equal("Alex Player is out of Grenades, could you please send him one?", To("Ann")[1].Message);
		Assert.Equal("ask-grenade", To("Ben")[1].Data);
		Assert.Contains("GA event Facebook/Rquest/Grenade 1", output.ToString());
		Open(browser: true);
		Send("btn_ask_for_lives");
		Assert.Contains("GameAPI({\"method\":\"invite\",\"WindowTitle\":\"These friends can help get you an extra Life!\"", output.ToString());
	}

	[Fact]
	public void SharingPostsTheScore()
	{
		// The share message is built from this text, which produces the 7 in the expected message.
		cc.ui_gameover_TerroristsKilledValue.text = "7";
		Send("btn_share");
		Assert.False(fg.ShareButton.activeSelf);
		Assert.Equal("I just killed 7 terrorists, Wanna beat me?", FB.graph.Posts.Single()["message"].Value);
		Send("ShareHidden");
		var photo = FB.graph.Posts.Last();
		Assert.Equal("photo", photo["type"].Value);
		Assert.StartsWith("I just killed 7 terrorists, Wanna beat me? http", photo["message"].Value);
		Open(browser: true);
		Send("btn_share");
		Assert.Contains("GameAPI({\"method\":\"share\"", output.ToString());
	}

	[Fact]
	public void WithoutPublishActionsTheHiddenShareFallsBackToTheDialog()
	{
		// Leaving out publish_actions makes the hidden share post a link, as the dialog does,
		// instead of a photo.
		fblib.permissions("email");
		Send("ShareHidden");
		Assert.Equal("link", FB.graph.Posts.Single()["type"].Value);
		Assert.Contains("GA event Facebook/ShareDialog/GameOver 1", output.ToString());
	}

	[Fact]
	public void CreditsOpenThePage()
	{
		Send("btn_credit");
		Assert.Contains("OpenURL http://www.game-studio.example/credits/", output.ToString());
		Open(browser: true);
		Send("btn_credit");
		Assert.Contains("GameAPI({\"method\":\"open\",\"url\":\"http://www.game-studio.example/credits/\"})", output.ToString());
	}

	[Fact]
	public void PermissionsConnectedAndLogout()
	{
		fblib.permissions("email");
		Send("btn_connect");
		Assert.True(fblib.connected());
		Assert.Equal("email", JSON.Parse(fblib.user())["permissions"].Value);
		// A second connect while already connected keeps the narrower permission set.
		Send("btn_connect");
		Assert.Equal("email", JSON.Parse(fblib.user())["permissions"].Value);
		string answer = null;
		fblib.logout(r => answer = r);
		Assert.False(fblib.connected());
		Assert.Equal("0", JSON.Parse(answer)["id"].Value);
		// The connect button shows only after a frame has run.
		Frames(1);
		Assert.True(Shown("connect"));
	}
}
