/*
 * Loads a texture for the current language from Resources when the component loads and assigns it
 * to a UITexture, falling back to the English folder when the current language's copy is missing.
 * GetPathParts strips the extension, because the resource path uses the bare name.
 */
using System;
using UnityEngine;


public class LocalizedTexture : MonoBehaviour
{
	/// <summary>
	/// Filled with the language code and then the asset name, so code xx and "logo.png" give
	/// Localization/xx/logo.
	/// </summary>
	private const string kAssetPathFormat = "Localization/{0}/{1}";

	[SerializeField] private UITexture m_texture;
	[SerializeField] private string m_textureFileName;

	private static void GetPathParts(string inPath, out string outPath, out string outExt)
	{
		if (inPath == null)
		{
			outPath = null;
			outExt = null;

			return;
		}

		// Splits at the last dot, so "a.b.png" gives "a.b" and ".png"; a name without a dot keeps
		// its full name and gets ".png".
		int dotIndex = inPath.LastIndexOf('.');
		if (dotIndex >= 0)
		{
			outPath = inPath.Substring(0, dotIndex);
			outExt = inPath.Substring(dotIndex);
		}
		else
		{
			outPath = inPath;
			outExt = ".png";
		}
	}

	//Called when the instance is being loaded
	private void Awake()
	{
		if (m_texture != null)
		{
			string langCode = LanguageManager.GetLanguageCode(LanguageManager.Instance.Language);
			string assetName;
			string pathExt;
			GetPathParts(m_textureFileName, out assetName, out pathExt);

			string assetPath = string.Format(kAssetPathFormat, langCode, assetName);
			Texture texture = Resources.Load<Texture>(assetPath);

			// English is retried only for other languages, which avoids repeating the same failed
			// load.
			if (texture == null && LanguageManager.Instance.Language != Language.English)
			{
				langCode = LanguageManager.GetLanguageCode(Language.English);
				assetPath = string.Format(kAssetPathFormat, langCode, assetName);
				texture = Resources.Load<Texture>(assetPath);
			}

			if (texture == null)
			{
				PortDebug.LogErrorFormat("LocalizedTexture: Texture({0}) not found.", m_textureFileName);
			}

			// Assigned even when null, so a missing texture clears the UITexture after the error
			// is logged.
			m_texture.mainTexture = texture;
		}
	}
}
