/*
 * Each send posts its action and data as two form fields to url, through a coroutine that yields
 * on the WWW request.
 */
using System.Collections;
using UnityEngine;

public class ServerLogs : MonoBehaviour
{
	public string url = string.Empty;

	public void send(string action, string data)
	{
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("action", action);
		wwwForm.AddField("data", data);
		StartCoroutine(post(wwwForm));
	}

	private IEnumerator post(WWWForm wwwForm) {
		WWW www = new WWW(url, wwwForm);
		yield return www;
	}
}
