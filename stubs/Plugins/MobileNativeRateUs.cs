// Stand-in for the mobile native rate-us / dialog plugin: shows nothing and answers with a set result ("later" unless a test sets it).
using System;

public enum MNDialogResult { RATED, DECLINED, LATER }

public class MobileNativeRateUs
{
	public static MNDialogResult Answer = MNDialogResult.LATER;	// a test sets RATED or DECLINED
	public static int Shown;	// how many times a dialog was started
	public event Action<MNDialogResult> OnComplete;

	// Host.Reset restores the defaults.
	static MobileNativeRateUs() { UnityEngine.Host.Resetting += () => { Answer = MNDialogResult.LATER; Shown = 0; }; }

	public MobileNativeRateUs(string title, string message, string yes, string later, string no)
	{
	}

	public void SetAppleId(string appleId) { }
	public void SetAndroidAppUrl(string androidAppUrl) { }

	public void Start()
	{
		Shown++;
		if (OnComplete != null) OnComplete(Answer);
	}
}

public class MobileNativeDialog { }
