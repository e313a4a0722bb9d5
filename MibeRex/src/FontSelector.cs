/*
 * Resolves the UI font lazily: the first read of CurrentUIFont takes the fontInfos entry whose
 * languageCode equals DataManager's current code, falls back to entry 0, and caches the result
 * until ClearCurrentUIFont resets it.
 */
using UnityEngine;
using System;

/// <summary>
/// 지연로딩식 폰트선택
/// 2016.03.18
/// </summary>
public class FontSelector : XCSingletonSeamless<FontSelector> {
	/// <summary>
	/// UI폰트
	/// </summary>
	public FontInfo[] fontInfos;
	private Font m_currentUIFont;
	[Serializable]
	public struct FontInfo{
		public string languageCode;
		public Font uiFont;
	}
	
	public Font CurrentUIFont{
		get{
			if (m_currentUIFont == null) {
				// The loop has no break, so if several entries share the code, the last one wins.
				for (int i = 0; i < fontInfos.Length; i++) {
					if (fontInfos [i].languageCode == DataManager.instance.LanguageCode) {
						m_currentUIFont = fontInfos [i].uiFont;
					}
				}
			}
			//null이면 0 번째 폰트 가져다 씀
			if (m_currentUIFont == null && fontInfos.Length > 0) {
				m_currentUIFont = fontInfos [0].uiFont;
			}
			return m_currentUIFont;
		}
		
	}
	public void ClearCurrentUIFont(){
		m_currentUIFont = null;
	}
	
}
