/// <summary>
/// ログインプラットフォーム定義
/// </summary>
public enum SubPlatformType : int {
	/// <summary>
	/// Values are explicit, with 4 and 5 unused. Never renumber existing members.
	/// </summary>
	WebGL = 1,//WebGL
	Apple = 2,//Apple
	Google = 3,//Google
	Torvatra = 6,//Torvatra
	Mobage = 7,//Mobage
	Hangame = 8,//Hangame
	Nijiyome = 9,//Nijiyome
}
