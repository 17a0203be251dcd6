/*
 * Wraps a string in repeated UTF-8 Base64 layers and removes them again, with a leading marker
 * telling the decoder when to stop.
 */
using System;
using System.Text;
using DynamicSugar;

namespace WinSpeak;

// 鍵
public class KeyManager {

	// マーキング用
	static string Marker => "ok ";

	// 乱数を返す
	public static int RandomLoopCount() => new Random().Next(1, 16);


	// Base64エンコード
	public static string StringToBase64(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s));

	// Base64エンコード
	public static string EncodeStringToBase64X(string s, int minLoop=0) {
		// Applies one to fifteen random layers plus minLoop, so minLoop 2 gives 3 to 17.
		var loopCount = RandomLoopCount() + minLoop;
		var r = Marker + s;
		for(int i = 0; i < loopCount; i++) {
			r = StringToBase64(r);
		}
		return "`" + r;
	}


	// Base64デコード
	public static string Base64ToString(string s) => Encoding.UTF8.GetString(Convert.FromBase64String(s));
	// Base64デコード
	public static string DecodeStringToBase64X(string s) {
		// Input without the backtick tag is decoded as a single plain Base64 layer.
		if(!s.StartsWith("`")) return Base64ToString(s);
		s = s.Substring(1);
		var r = s;
		for(int i = 0; i < 256; i++) {
			r = Base64ToString(r);
			// Decoding ends at the first layer that starts with the marker, and throws after 256
			// layers without it.
			if(r.StartsWith(Marker)) {
				return r.Substring(Marker.Length);
			}
		}
		throw new Exception("Decoding failed: Marker not found.");
	}

}
