using System.Collections.Generic;

/// <summary>
/// Save settings shared by the title, the loader and gC. Files are plain text: no key, no
/// encryption. saveme files are &lt;user&gt;_&lt;userPrefs&gt;&lt;myex&gt; and &lt;userList&gt;&lt;myex&gt; in the save
/// folder (&lt;companyFolderName&gt;/&lt;saveFolderName&gt; on desktops), and &lt;linkName&gt;&lt;bigfex&gt; beside
/// the build when surveyPellaRa is on.
/// </summary>
public static class saveopts {
	public static string chiave = "";
	public static string myex = ".sav";
	public static string bigfex = ".lnk";
	public static string linkName = "survey";
	public static string userList = "users";
	public static string userPrefs = "prefs";
	public static string companyFolderName = "company";
	public static string saveFolderName = "saves";
	public static bool isSavemeEncrypted = false;
	public static bool isResourceEncrypted = false;
	// acceso dall'inspector di mainTitle; il link si legge dal file linkName
	public static bool surveyPellaRa = false;
	public static string pellaRalink = "";
	public static string user;
	public static List<string> listaUtenti = new List<string>();
}
