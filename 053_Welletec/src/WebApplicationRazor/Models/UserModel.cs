/*
 * Holds per-user state: identity (Login, Domain), repository selection, navigation history, upload
 * tracking and an encrypted native handle. Under System.Text.Json only Login, Domain,
 * SelectedRepositoryID and SettingView are written, since the rest carry [JsonIgnore] or are
 * private. Identity is keyed and compared case-insensitively, while ToString keeps the original
 * casing.
 */
using Welletec.GARVANEX.RepoUtility.StaticClasses;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json.Serialization;
using System.Threading;

namespace WebApplicationRazor.Models
{
	[Serializable]
	public class UserModel
	{
		/// <summary>
		/// Stores the handle only as SimpleCryptRU.Encrypt output; write it through SetUserHandle
		/// and read it through GetUserHandle.
		/// </summary>
		private string _userHandle { get; set; } = string.Empty;

		public string Login { get; set; } = string.Empty;

		public string Domain { get; set; } = string.Empty;

		public int SelectedRepositoryID { get; set; }
		public string SettingView { get; set; } = string.Empty;
		[JsonIgnore]
		public string UserKey
		{
			get
			{
				// With Login "Bob" and Domain "Corp" the key is "bob@corp"; with an empty Domain
				// it is "bob".
				if (string.IsNullOrEmpty(Domain))
					return $"{Login.ToLower()}";
				else
					return $"{Login.ToLower()}@{Domain.ToLower()}";
			}
		}
		[JsonIgnore]
		public string LoginIP { get; set; } = string.Empty;
		[JsonIgnore]
		public string UploadFilePackageID { get; set; } = string.Empty;
		[JsonIgnore]
		public string ID { get; set; } = string.Empty;
		[JsonIgnore]
		public List<string> NavigationHistory { get; set; } = new();
		[JsonIgnore]
		public string NavigationPosition { get; set; } = string.Empty;
		[JsonIgnore]
		public CancellationTokenSource? UploadCancellationTokenSource { get; set; }

		[JsonIgnore]
		public bool IsOldSession { get; set; }

		[JsonIgnore]
		public string Name
		{
			get
			{
				var loginData = RUCommonFunc.SplitUserLogin(Login);
				// Joins both parts with an underscore, or returns the first part alone when the
				// second is empty.
				return string.IsNullOrEmpty(loginData.Item2) ? loginData.Item1 : $"{loginData.Item1}_{loginData.Item2}";
			}
		}
		[JsonIgnore]
		public List<int> RepositoryID { get; set; } = new();

		public UserModel()
		{ }

		public void SetUserHandle(nint handle)
		{
			_userHandle = SimpleCryptRU.Encrypt($"{handle}");
		}
		public nint GetUserHandle()
		{
			var handle = SimpleCryptRU.Decrypt(_userHandle);
			// IntPtr.Parse throws if the decrypted text is not a valid integer.
			return IntPtr.Parse(handle);
		}

		public UserModel Clone()
		{
			UserModel model = new()
			{
				Login = Login,
				Domain = Domain,
				SelectedRepositoryID = SelectedRepositoryID,
				SettingView = SettingView,
				_userHandle = _userHandle,
				LoginIP = LoginIP,
				UploadFilePackageID = UploadFilePackageID,
				ID = ID,
				NavigationHistory = new(NavigationHistory),
				NavigationPosition = NavigationPosition,
				IsOldSession = IsOldSession,
				RepositoryID = new(RepositoryID),
				UploadCancellationTokenSource = UploadCancellationTokenSource
			};
			return model;
		}

		public override string ToString()
		{
			var sb = new StringBuilder();
			if (string.IsNullOrEmpty(Domain))
				sb.Append(Login);
			else
				sb.Append($"{Login}@{Domain}");
			sb.Append('(');
			sb.Append(LoginIP);
			sb.Append(')');
			return sb.ToString();
		}

		public bool CompareTo(UserModel? other)
		{
			// Returns a bool for a case-insensitive Login and Domain match, false for null; it
			// gives no ordering.
			if (other == null)
				return false;
			else if (Login.Equals(other.Login, StringComparison.InvariantCultureIgnoreCase)
				&& Domain.Equals(other.Domain, StringComparison.InvariantCultureIgnoreCase))
				return true;
			else
				return false;
		}
	}
}
