/*
 * Holds the game's saved settings, scores, ad-scheduling values and unlock flags, and moves them
 * to and from PlayerPrefs. Init must run before the fields are read: it first reconciles the
 * stored version with _CurrentVersion, then loads each key with a default for missing values. Save
 * writes the same keys back in the same encodings, so a key renamed in one method must be renamed
 * in the other. Booleans are stored as 0/1 ints, dates as strings, and the nullable flag as the
 * presence or absence of its key.
 */
using UnityEngine;
using System;

public class CPersistentData : MonoBehaviour
{
	public int _CurrentVersion;
	public int _Version;
	public bool _SFX;
	public bool _Music;
	public int _BestScore;
	public bool? _AB_000_Advertising;
	public DateTime _LastConfigUpdate;
	public int _ConfigFirstAd;
	public int _ConfigNextAd;
	public int _ConfigSecondsBetweenAds;
	public bool _FirstAdShown;
	public int _AdAttempts;
	public DateTime _TimeForAdd;
    public bool _AllUnlocked;
	public bool _AdsRemoved;
	public int _Slices;
	public int _BestPerfectCombo;
	public bool _HallOfFamer;
    public bool _Weekly1st, _Weekly2nd, _Weekly3rd;

	/// <summary>
	/// Set by HandleVersionUpdate when the stored version differs from _CurrentVersion.
	/// _VersionUpdateFrom is -1 when no version key existed, and the shop checks for that value to
	/// announce items that are already available.
	/// </summary>
	[HideInInspector]
	public bool _VersionUpdate = false;
	[HideInInspector]
	public int _VersionUpdateFrom;

	public void Init()
	{
		HandleVersionUpdate();

		_SFX = PlayerPrefs.GetInt("SFX", 1) > 0;
		_Music = PlayerPrefs.GetInt("Music", 1) > 0;
		_BestScore = PlayerPrefs.GetInt("BestScore", 0);

		_AB_000_Advertising = GetNullableBool("AB_000_Advertising");
		// A missing key falls back to DateTime.MinValue written as a string, so parsing it gives
		// MinValue.
		_LastConfigUpdate = DateTime.Parse(PlayerPrefs.GetString("LastConfigUpdate", DateTime.MinValue.ToString()));
		_ConfigFirstAd = PlayerPrefs.GetInt("ConfigFirstAd", 6);
		_ConfigNextAd = PlayerPrefs.GetInt("ConfigNextAd", 4);
		_ConfigSecondsBetweenAds = PlayerPrefs.GetInt("ConfigSecondsBetweenAds", 300);
		_FirstAdShown = PlayerPrefs.GetInt("FirstAdShown", 0) > 0;
		_AdAttempts = PlayerPrefs.GetInt("AdAttempts", -1);
		_TimeForAdd = DateTime.Parse(PlayerPrefs.GetString("TimeForAdd", DateTime.MinValue.ToString()));
        _AllUnlocked = PlayerPrefs.GetInt("AllUnlocked", 0) > 0;
		_AdsRemoved = PlayerPrefs.GetInt("AdsRemoved", 0) > 0;
		_Slices = PlayerPrefs.GetInt("Slices", 0);
		_BestPerfectCombo = PlayerPrefs.GetInt("BestPerfectCombo", 0);
		_HallOfFamer = PlayerPrefs.GetInt("HallOfFamer", 0) > 0;
        _Weekly1st = PlayerPrefs.GetInt("Weekly1st", 0) > 0;
        _Weekly2nd = PlayerPrefs.GetInt("Weekly2nd", 0) > 0;
        _Weekly3rd = PlayerPrefs.GetInt("Weekly3rd", 0) > 0;
	}

	private void HandleVersionUpdate()
	{
		// Without a stored key, both _Version and _VersionUpdateFrom become -1. Unless
		// _CurrentVersion is -1, the check below then also fires, stores the current version and
		// leaves _VersionUpdateFrom at -1. Example: a stored 3 with a current 4 sets
		// _VersionUpdateFrom to 3.
		if (PlayerPrefs.HasKey("Version") == false)
		{
			_VersionUpdate = true;
			_Version = -1;
			_VersionUpdateFrom = -1;
			Debug.Log(string.Format("NoKEY!"));
		}
		else
		{
			_Version = PlayerPrefs.GetInt("Version", 0);
		}
		if (_Version != _CurrentVersion)
		{
			Debug.Log(string.Format("VERSION UPDATE {0} -> {1} !", _Version, _CurrentVersion));
			_VersionUpdate = true;
			_VersionUpdateFrom = _Version;
			_Version = _CurrentVersion;
			PlayerPrefs.SetInt("Version", _Version);
		}
	}

	public void Save()
	{
		PlayerPrefs.SetInt("SFX", _SFX ? 1 : 0);
		PlayerPrefs.SetInt("Music", _Music ? 1 : 0);
		PlayerPrefs.SetInt("BestScore", _BestScore);

		SetNullableBool("AB_000_Advertising", _AB_000_Advertising);
		PlayerPrefs.SetString("LastConfigUpdate", _LastConfigUpdate.ToString());
		PlayerPrefs.SetInt("ConfigFirstAd", _ConfigFirstAd);
		PlayerPrefs.SetInt("ConfigNextAd", _ConfigNextAd);	
		PlayerPrefs.SetInt("ConfigSecondsBetweenAds", _ConfigSecondsBetweenAds);
		PlayerPrefs.SetInt("FirstAdShown", _FirstAdShown ? 1 : 0);
		PlayerPrefs.SetInt("AdAttempts", _AdAttempts);
		PlayerPrefs.SetString("TimeForAdd", _TimeForAdd.ToString());
		PlayerPrefs.SetInt("AllUnlocked", _AllUnlocked ? 1 : 0);
		PlayerPrefs.SetInt("AdsRemoved", _AdsRemoved ? 1 : 0);
		PlayerPrefs.SetInt("Slices", _Slices);
		PlayerPrefs.SetInt("BestPerfectCombo", _BestPerfectCombo);
		PlayerPrefs.SetInt("HallOfFamer", _HallOfFamer ? 1 : 0);
		PlayerPrefs.SetInt("Weekly1st", _Weekly1st ? 1 : 0);
        PlayerPrefs.SetInt("Weekly2nd", _Weekly2nd ? 1 : 0);
        PlayerPrefs.SetInt("Weekly3rd", _Weekly3rd ? 1 : 0);
	}

	/// <summary>
	/// Returns null when the key was never written or was deleted by SetNullableBool, otherwise
	/// true for any stored value above zero.
	/// </summary>
	private bool? GetNullableBool(string key)
	{
		if (PlayerPrefs.HasKey(key))
		{
			return PlayerPrefs.GetInt(key, 0) > 0;
		}
		return null;
	}

	private void SetNullableBool(string key, bool? value)
	{
		if (value.HasValue)
		{
			PlayerPrefs.SetInt(key, value.Value ? 1 : 0);	
		}
		else
		{
			// Deleting the key for a null value makes the next GetNullableBool return null again,
			// keeping the three states apart.
			if (PlayerPrefs.HasKey(key))
			{
				PlayerPrefs.DeleteKey(key);
			}
		}
	}
}
