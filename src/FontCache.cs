using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Ensures that all of the letters needed for the strings displayed in the Text component are pre-cached on script Awake.
// This is a work around for a bug with Unity 5.0 where, if the power of two texture size is set to large, and you have
// something animating the Text component's alpha from 0 keys to 1 keys (which implicitly enables the Text component until
// the alpha had hit 0) then the glyphs of the displayed strings are sometimes not updated. See also the Unity test framework
// test DontLeaveFontTextureEmpty which is the simplest case reproduction of this bug. One bug report states it is fixed for
// Unity 5.0, but not on all platforms.
//
// See: http://forum.unity3d.com/threads/fonts-with-large-character-size-are-not-always-drawn-truncated-in-unity-5.309508/
//
// This script should be used on all UI Text components that the text will change at run-time to ensure that fonts used
// in the text will be preloaded into the software cache. Note: If you have any more text that can possibly be displayed
// from this Text component then please update this script to contain those additional letters.
public class FontCache : MonoBehaviour {
	// LetterTester was originally in the References/Scripts/ folder of the project files added to the bug report, the
	// struct is put here for simplicity's sake in case it is accidentally removed.
	private struct CacheFont {
		public Font theFont;
		public int fontSize;
		public FontStyle fontStyle;
	}
	// Contains all of the letters that we need to precache.
	private static readonly string kPrecacheFontGlyphsString = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789,.?! ";

	/// <summary>
	/// Requests every glyph in the string at sizes 128 to 191, giving 64 entries, each filled by
	/// its own coroutine.
	/// </summary>
	private void Awake() {
		// Generate the LetterTester associated with this Text component.
		// Note: This code assumes that all of the different font sizes are available, if not then this
		// will still work, it just another of fonts will be setup but never actually used.
		const int FIRST_FONT_SIZE = 128;
		const int LAST_FONT_SIZE = 191;
		const int FONT_STYLE_COUNT = 1; // Adjust the array declaration below if you add more styles.
		// (191 - 128 + 1) * 1 = 64 entries.
		CacheFont[] cacheFontArr = new CacheFont[(LAST_FONT_SIZE - FIRST_FONT_SIZE + 1) * FONT_STYLE_COUNT];
		Text text = GetComponent<Text>();
		for(int i = 0; i < cacheFontArr.Length; i++)
        {
			// Normal Style
			cacheFontArr[i].theFont     = text.font;
			cacheFontArr[i].fontStyle   = text.fontStyle;
			// Entry i gets size 128 + i, so index 63 is size 191.
			cacheFontArr[i].fontSize    = i + FIRST_FONT_SIZE;
		}
		if(cacheFontArr != null) {
			for(int i = 0; i < cacheFontArr.Length; i++) {
                StartCoroutine(PrecacheFontGlyphs(cacheFontArr[i].theFont, cacheFontArr[i].fontSize, cacheFontArr[i].fontStyle, kPrecacheFontGlyphsString));
			}
		}
	}

	/// <summary>
	/// One glyph per frame, so the 66 characters take about 66 frames for each size; all 64 sizes
	/// run in parallel.
	/// </summary>
	private IEnumerator PrecacheFontGlyphs(Font theFont, int fontSize, FontStyle style, string glyphs) {
		for(int i = 0; i < glyphs.Length; i++) {
			// This causes the glyphs to be cached into the software version of the font texture (even though it's not ready to use yet)
			theFont.RequestCharactersInTexture(glyphs[i].ToString(), fontSize, style);
			// We must wait until the glyph is in the software cache and not just requested. So we wait a single frame blocking.
			yield return null;
		}
	}
}
