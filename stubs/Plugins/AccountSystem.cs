// Stand-in for the AS account system (MySQL sign-in service): accounts and their fields kept as files in a folder on this machine; no network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

public class AS_CustomInfo
{
	public string pname, gstate, alist, clist, msg;
}

public class AS_AccountInfo
{
	public Dictionary<string, string> fields = new Dictionary<string, string>();	// id, status, username, password
	public AS_CustomInfo customInfo = new AS_CustomInfo();
}

public static class AS_ErrorHandling
{
	// Every failure message of the stand-in starts with "Error".
	public static bool IsAnError(string message)
	{
		return string.IsNullOrEmpty(message) || message.IndexOf("error", StringComparison.OrdinalIgnoreCase) >= 0;
	}
}

// One account = folder <root>/<id>/ holding one file per field: id.txt, status.txt, username.txt, password.txt and
// pname.txt, gstate.txt, alist.txt, clist.txt, msg.txt. <root> = environment variable AS_PATH, else <persistentDataPath>/as_accounts.
// Every TryTo* calls back at once.
public static class AS_MySQLFieldMethods
{
	static readonly FieldInfo[] custom = typeof(AS_CustomInfo).GetFields();

	public static string Root
	{
		get
		{
			string dir = Environment.GetEnvironmentVariable("AS_PATH");
			if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Application.persistentDataPath, "as_accounts");
			Directory.CreateDirectory(dir);
			return dir;
		}
	}

	public static void TryToLogin(string username, string password, Action<string> callback, string host = null)
	{
		string dir = Find(username);
		if (dir == null) callback("Error: username " + username + " not found");
		else if (Read(dir, "password") != (password ?? "")) callback("Error: wrong password");
		else callback(Path.GetFileName(dir));
	}

	public static void TryToDownload(AS_AccountInfo accountInfo, int id, Action<string> callback, string host = null)
	{
		string dir = Path.Combine(Root, id.ToString());
		if (!Directory.Exists(dir)) { callback("Error: account " + id + " not found"); return; }
		foreach (string file in Directory.GetFiles(dir, "*.txt"))
		{
			string name = Path.GetFileNameWithoutExtension(file);
			FieldInfo f = Array.Find(custom, c => c.Name == name);
			if (f != null) f.SetValue(accountInfo.customInfo, Read(dir, name));
			else accountInfo.fields[name] = Read(dir, name);
		}
		callback("Account info downloaded");
	}

	public static void TryToUpload(AS_AccountInfo accountInfo, int id, Action<string> callback, string host = null)
	{
		string dir = Path.Combine(Root, id.ToString());
		if (!Directory.Exists(dir)) { callback("Error: account " + id + " not found"); return; }
		Write(dir, accountInfo, id);
		callback("Account info uploaded");
	}

	public static void TryToRegister(AS_AccountInfo accountInfo, Action<string> callback, string host = null)
	{
		string username = GetFieldValue(accountInfo, "username");
		if (string.IsNullOrEmpty(username)) { callback("Error: username missing"); return; }
		if (Find(username) != null) { callback("Error: username " + username + " already registered"); return; }
		int id = 1;
		foreach (string d in Directory.GetDirectories(Root))
		{
			int n;
			if (int.TryParse(Path.GetFileName(d), out n) && n >= id) id = n + 1;
		}
		string dir = Path.Combine(Root, id.ToString());
		Directory.CreateDirectory(dir);
		Write(dir, accountInfo, id);
		callback("Registration successful");
	}

	// The form is the list of account fields, blank.
	public static void TryToDownloadRegistrationForm(AS_AccountInfo accountInfo, Action<string> callback, string host = null)
	{
		foreach (string name in new[] { "id", "username", "password", "status" })
			if (!accountInfo.fields.ContainsKey(name)) accountInfo.fields[name] = string.Empty;
		callback("Registration form downloaded");
	}

	// null when the account has no such field.
	public static string GetFieldValue(AS_AccountInfo accountInfo, string field)
	{
		string value;
		return accountInfo.fields.TryGetValue(field, out value) ? value : null;
	}

	public static void SetFieldValue(AS_AccountInfo accountInfo, string field, string value)
	{
		accountInfo.fields[field] = value;
	}

	static string Find(string username)
	{
		if (string.IsNullOrEmpty(username)) return null;
		foreach (string d in Directory.GetDirectories(Root))
			if (string.Equals(Read(d, "username"), username, StringComparison.OrdinalIgnoreCase)) return d;
		return null;
	}

	static string Read(string dir, string name)
	{
		string path = Path.Combine(dir, name + ".txt");
		return File.Exists(path) ? File.ReadAllText(path) : "";
	}

	// Writes the account's fields and custom info; the id is the folder's.
	static void Write(string dir, AS_AccountInfo accountInfo, int id)
	{
		accountInfo.fields["id"] = id.ToString();
		foreach (KeyValuePair<string, string> kv in accountInfo.fields)
			File.WriteAllText(Path.Combine(dir, kv.Key + ".txt"), kv.Value ?? "");
		foreach (FieldInfo f in custom)
			File.WriteAllText(Path.Combine(dir, f.Name + ".txt"), (string)f.GetValue(accountInfo.customInfo) ?? "");
	}
}
