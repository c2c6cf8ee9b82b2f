using UnityEngine;

public static class URLController
{
	public static void OpenURL(string url)
	{
		//sanity check
		if (string.IsNullOrEmpty(url))
		{
			return;
		}

		//open URL
		Application.OpenURL(url);
	}
}
