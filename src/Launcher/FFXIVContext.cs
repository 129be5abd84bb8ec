/*
 * FINAL FANTASY XIV: started from its login window. ValidateUser signs in with the login service
 * in three steps (a stored token, the account check, the game version check) and gives the session
 * id the game is started with. Settings.ini FFXIV_General/LoginServer, when set, sends all three
 * steps to that server instead.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using Launcher.Properties;

namespace Launcher
{
	public class FFXIVContext : HookContext
	{
		public class LoginResult
		{
			public bool LoggedIn;
			public string SessionId;
			public string ErrorMessage;
		}

		public static int GameLanguage => NativeMethods.GetSetting("FFXIV_General", "Language", Program.SettingsFile, typeof(int), 1);

		public string GameVersion => File.ReadAllText(Path.Combine(ProcessDirectory, "ffxivgame.ver")).Trim();

		public FFXIVContext(string name, string title, string[] uninstallDisplay, string[] executables, string arguments, HookType hookMode, Form mainForm, int steamId = 0, FeatureFlags flags = FeatureFlags.None, bool hasTabPage = true) : base(name, title, uninstallDisplay, executables, arguments, hookMode, mainForm, steamId, flags, hasTabPage)
		{
			if (IsInstalled) MainForm = new FFXIVLoginForm(this);
		}

		public LoginResult ValidateUser(string user, string password, string oneTimePassword)
		{
			string server = NativeMethods.GetSetting("FFXIV_General", "LoginServer", Program.SettingsFile, typeof(string), "");
			try
			{
				string page = Request(server, Resources.URL_FFXIV_GetStoredId, null, out _);
				string stored = Regex.Match(page, "name=\"_STORED_\" value=\"([^\"]*)\"").Groups[1].Value;

				string data = string.Format(Resources.Authentication_FFXIV_Post_Data, HttpUtility.UrlEncode(stored), HttpUtility.UrlEncode(user), HttpUtility.UrlEncode(password), HttpUtility.UrlEncode(oneTimePassword));
				string answer = Request(server, Resources.URL_FFXIV_IsUserValid, data, out _);

				Match login = Regex.Match(answer, "login=auth,ok,sid,([^,]+),");
				if (!login.Success)
				{
					string refusal = Regex.Match(answer, "login=auth,ng,err,([^\"\\r\\n]*)").Groups[1].Value;
					return new LoginResult { ErrorMessage = string.Format(Resources.MessageBox_Authentication_FFXIV_Invalid_Details, refusal) };
				}

				Request(server, string.Format(Resources.URL_FFXIV_PatchGameVer, GameVersion, login.Groups[1].Value), "", out WebHeaderCollection headers);
				return new LoginResult { LoggedIn = true, SessionId = headers["X-Patch-Unique-Id"] };
			}
			catch (WebException exception) when ((exception.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.Conflict)
			{
				return new LoginResult { ErrorMessage = Resources.MessageBox_Authentication_Version_Error };
			}
			catch (WebException exception) when (exception.Status == WebExceptionStatus.Timeout)
			{
				return new LoginResult { ErrorMessage = Resources.MessageBox_Authentication_Timeout };
			}
			catch (Exception)
			{
				return new LoginResult { ErrorMessage = Resources.MessageBox_Authentication_General_Error };
			}
		}

		/// <summary>
		/// GETs the url, or POSTs the form data to it when there is any, and gives the answer's text
		/// and headers. A server, when given, replaces the url's scheme, host and port.
		/// </summary>
		private static string Request(string server, string url, string data, out WebHeaderCollection headers)
		{
			if (server != "")
			{
				var target = new Uri(server);
				url = new UriBuilder(url) { Scheme = target.Scheme, Host = target.Host, Port = target.Port }.Uri.AbsoluteUri;
			}

			var request = (HttpWebRequest)WebRequest.Create(url);
			request.Timeout = 15000;
			if (data != null)
			{
				byte[] body = Encoding.UTF8.GetBytes(data);
				request.Method = "POST";
				request.ContentType = "application/x-www-form-urlencoded";
				request.ContentLength = body.Length;
				using (var stream = request.GetRequestStream()) stream.Write(body, 0, body.Length);
			}

			using (var response = (HttpWebResponse)request.GetResponse())
			using (var reader = new StreamReader(response.GetResponseStream()))
			{
				headers = response.Headers;
				return reader.ReadToEnd();
			}
		}
	}
}
