/*
 * Plays background music and sound effects by spawning one audio item prefab per clip under the
 * game's audio panel, and keeps the live effect controllers in a list so they can be muted
 * together. A play request looks up a named audio reference through RefManager, gets the clip by
 * name, instantiates and initialises the item, and registers a delete callback that drops the item
 * from the list. Only one background controller is held at a time, and its starting mute state
 * comes from SettingManager. The constructor sets the static Instance, so Instance is null until
 * an AudioManager has been constructed and then points to the latest one.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager
{
	private static AudioManager self;

	public AudioController bmg;

	/// <summary>
	/// Effect controllers that are still alive; entries leave through the RemoveSound callback
	/// registered in InstantiateSFX.
	/// </summary>
	public List<AudioController> soundArray;

	public AudioManager()
	{
		self = this;
		soundArray = new List<AudioController> ();
	}

	public static AudioManager Instance
	{
		get
		{
			return self;
		}
	}

	/// <summary>
	/// 播放背景音乐
	/// </summary>
	/// <param name="audioName">Audio name.</param>
	public void PlayBMG( string audioName )
	{
		// 把之前背景音乐停止
		if ( bmg != null )
		{
			bmg.Stop ();
		}

		// Background music loops and always uses the "RefBMG" reference; RemoveSound is registered
		// for it as well, but it has no effect here because bmg is never added to soundArray.
		bmg = InstantiateSFX ( "RefBMG", audioName, true );
		if ( bmg != null )
		{
			bmg.Play ();
			// The setting is inverted because it means "audible": BMG true gives Mute(false).
			bmg.Mute ( !(SettingManager.Instance.BMG) );
		}
	}

	/// <summary>
	/// 播放音效
	/// </summary>
	/// <param name="ac">Ac.</param>
	public void PlaySFX(string refName, string audioName )
	{
		AudioController ac = InstantiateSFX ( refName, audioName );
		if ( ac != null )
		{
			ac.Play ();
			ac.Mute ( !(SettingManager.Instance.Sound) );
			// Only effects are tracked, so MuteSound reaches effects but never the background
			// controller.
			AddSound ( ac );
		}
	}

	public void MuteBMG( bool val )
	{
		if ( bmg != null )
		{
			bmg.Mute ( val );
		}
	}

	public void MuteSound ( bool val )
	{
		for (int i = 0; i < soundArray.Count; ++i )
		{
			soundArray[i].Mute ( val );
		}
	}

	// 播放棋盘音效
	public void PlayMahjongSexSFX( int sex, string audioName )
	{
		// Any sex value other than 1 picks the women's set: 1 gives "RefMahjongManSound", while 0
		// or 2 give "RefMahjongWomenSound".
		string sexName = sex == 1 ? "Man" : "Women";
		string refName = "RefMahjong" + sexName + "Sound";
		PlaySFX ( refName,audioName );
	}

	/// <summary>
	/// 播放UI音效.
	/// </summary>
	/// <param name="audioName">Audio name.</param>
	public void PlayUI_SFX ( string audioName )
	{
		string refName = "RefUISound";
		PlaySFX ( refName, audioName );
	}

	//------------------------------------
	private void AddSound( AudioController ac )
	{
		soundArray.Add ( ac );
	}

	private void RemoveSound( AudioController ac )
	{
		soundArray.Remove ( ac );
	}

	private AudioController InstantiateSFX( string refName, string audioName, bool isLoop = false )
	{
		AudioController ac = InstantiateAudio ( refName, audioName, isLoop );
		if ( ac != null )
		{
			ac.ReguisterDelCallback ( RemoveSound );
		}
		return ac;
	}

	private AudioController InstantiateAudio( string refName, string audioName, bool isLoop )
	{
		AudioController ac = null;

		RefAudio refAudio = RefManager.Instance.GetRefAudio ( refName );
		if ( refAudio != null )
		{
			AudioClip clip = refAudio.GetAudioClip ( audioName );
			if ( clip != null )
			{
				// When the reference or the clip is missing, nothing is instantiated, a message is
				// logged and null is returned, so every caller checks for null.
				GameObject go = ResourceManager.Instantiate ( "prefabs/sfx", "AuidoItem" );
				go.transform.SetParent ( GameManager.Instance.audioPanel, false );
				ac = go.GetComponent<AudioController>();
				ac.Init ( clip, isLoop );
			}
			else
			{
				TestLog.LogRed ( "not find AudioClip = " + audioName );
			}
		}
		else
		{
			TestLog.LogRed ( "not find RefAudioName = " + refName );
		}
		return ac;
	}
}
