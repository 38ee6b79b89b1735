// Stand-in for Prime31's Etcetera plug-in (Android): no native UI. The mail composer prints what
// it would be filled with through Host.Print; text-to-speech has nothing to start.
using UnityEngine;

namespace Prime31
{
	public static class EtceteraAndroid
	{
		public static void initTTS() { }

		public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML, string attachmentFilePath)
		{
			Host.Print("mail composer: to=" + toAddress + " subject=" + subject + " body=" + text +
				(string.IsNullOrEmpty(attachmentFilePath) ? string.Empty : " attachment=" + attachmentFilePath));
		}
	}
}
