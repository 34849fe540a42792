/*
 * Passes a language refresh straight through to TextTrans.UpdateLanguage.
 */
using Talribex.Text;

// 語言或字串表換了之後, 讓已建立的文字換成新表的譯文
public static class LanguageText
{
	public static void UpdateLanguage()
	{
		TextTrans.UpdateLanguage();
	}
}
