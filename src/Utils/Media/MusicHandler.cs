/*
 * Plays named music tracks, each on its own child object that is loaded from Resources on first
 * use and kept in a map for reuse. Playing and stopping can be immediate or can go through a fade
 * coroutine, with one fade per track. Cancelling a fade, whether by a new fade or a plain play,
 * still fires its callback. A track's heard level is its maxVolume times the global volume, which
 * the setter reapplies to tracks not mid-fade; the global mute is copied onto every track.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Utils.Media
{

	public class MusicHandler : SingletonObject< MusicHandler >
	{
		public enum EEffect
		{
			NONE,
			FADE_IN,
			FADE_OUT
		}

		[SerializeField]
		private string _resourceFolder;		
		/// <summary>
		/// Keyed by the name passed to Play or Load. Entries are never removed, so each track's
		/// object lasts as long as the handler.
		/// </summary>
		private Dictionary< string, MediaSource > _musicResourceMap = new Dictionary< string, MediaSource >();
		private bool _mute;
		private GameObject _audioSourceContainer;
        private float _volume = 1.0f;

		public string resourceFolder {
			get {
				return _resourceFolder;
			}
			set {
				_resourceFolder = value;
			}
		}

		public float volume {
			get {
				return _volume;
			}
			set {
				_volume = Mathf.Clamp01( value );

				SetVolumen();
			}
		}

		public bool mute {
			get {
				return _mute;
			}
			set {
				_mute = value;

				SetMute();
			}
		}

		void Awake() {
			// Keeps the handler, and with it every track object under its container, alive across
			// scene loads.
			DontDestroyOnLoad( gameObject );

			_audioSourceContainer = new GameObject( "sourceContainer" );
			Tools.AddChild( gameObject, _audioSourceContainer );
		}

        public bool IsPlaying( string _name )
        {
            MediaSource musicAudio;
            if ( !_musicResourceMap.TryGetValue( _name, out musicAudio ) ) {
                return false;
            }

            return musicAudio.source.isPlaying;
        }

		public void Play( string _name, float _volume, bool _loop ) {
			_play( _name, _volume, 0f, EEffect.NONE, _loop, null );
		}

		public void PlayFade( string _name, float _volume, float _time, bool _loop, System.Action onComplete = null ) {
			_play( _name, _volume, _time, EEffect.FADE_IN, _loop, onComplete );
		}

		public void Stop( string _name ) {
			_stop( _name, 0f, EEffect.NONE, null );
		}

		public void Load( string name ) {
			_get( name );
		}

		public void StopFade( string _name, float _fadeTime, System.Action onComplete = null ) {
			_stop( _name, _fadeTime, EEffect.FADE_OUT, onComplete );
		}

		private MediaSource _get( string _name ) {
			MediaSource _music;
			// AddComponent runs MediaSource.Awake at once, so source is already set when the clip
			// is assigned, and RequireComponent supplies the AudioSource. The clip path is
			// resourceFolder and the name joined with no separator, and Resources.Load gives null
			// when nothing is found.
			if ( !_musicResourceMap.ContainsKey( _name ) ) {
				var audioObject = new GameObject( "Music_" + _name );

				_music = audioObject.AddComponent< MediaSource >();

				_music.source.clip = Resources.Load< AudioClip >( resourceFolder + _name );
				_music.source.playOnAwake = false;

				_musicResourceMap.Add( _name, _music );

				Tools.AddChild( _audioSourceContainer, audioObject );
			} else {
				_musicResourceMap.TryGetValue( _name, out _music );
			}

			return _music;
		}

		private void _play( string _name, float _volume, float _fadeTime, EEffect _effect, bool _loop, System.Action onComplete ) {
			var _music = _get( _name );

			_music.currentEffect = _effect;
			_music.maxVolume = _volume;
			_music.volume = 1f;

			if ( EEffect.FADE_IN == _effect ) {
				// A fade-in starts silent and lets the coroutine raise the level. Otherwise a
				// track at 0.8 under a global volume of 0.5 starts at 0.4.
				_volume = 0f;
			}

			_music.source.mute = _mute;
            _music.source.volume = volume * _volume;
            _music.source.loop = _loop;

			_music.source.Play();

			if ( EEffect.NONE != _effect ) {
				StartMusicCoroutine( _music, _effect, _fadeTime, onComplete );
			} else if ( _music.coroutine != null ) {
				// A plain play ends a running fade, so that a fade-out can't stop the new play.
				StopCoroutine( _music.coroutine );
				_music.coroutine = null;
				Dispatch( _music.onComplete );
			}
		}

		private void _stop( string _name, float _fadeTime, EEffect _effect, System.Action onComplete ) {
			MediaSource musicAudio;
			// An unknown name still fires onComplete at once, so a chained caller goes on.
			if ( !_musicResourceMap.TryGetValue( _name, out musicAudio ) ) {
				Dispatch( onComplete );
				return;
			}

			if ( EEffect.NONE != _effect ) {
				StartMusicCoroutine( musicAudio, _effect, _fadeTime, onComplete );
			} else {
				musicAudio.source.Stop();
			}
		}

		private void StartMusicCoroutine( MediaSource _music, EEffect _effect, float _effectTime, System.Action onComplete ) {
			// stopping existing, this is not normal scenario
			if ( _music.coroutine != null ) {
				// Starting a new fade cancels the running one, which still calls its onComplete.
				StopCoroutine( _music.coroutine );
				_music.coroutine = null;
				Dispatch( _music.onComplete );
			}

			// Stored on the track so that whatever cancels this fade later can fire its callback.
			_music.onComplete = onComplete;
			_music.coroutine = StartCoroutine( FadeEffect( _music, _effect, _effectTime, onComplete ) );
		}

		private IEnumerator FadeEffect( MediaSource _music, EEffect _effect, float _effectTime, System.Action onComplete ) {
			var _elapsed = 0f;
			// A fade-out starts from the level the track plays at; maxVolume and the global volume
			// are multiplied in below.
			var _from = ( _effect == EEffect.FADE_IN ) ? 0 : 1;
			var _to = ( _effect == EEffect.FADE_IN ) ? 1 : 0;

			do {				
				// Halfway through a fade-in with maxVolume 0.8 and global volume 0.5, the level is
				// 0.5 × 0.8 × 0.5 = 0.2. The do-while runs at least one frame even when the time
				// is zero.
				var _effectVolume = Mathf.Lerp( _from, _to, _elapsed / _effectTime );
				_music.volume = _effectVolume * _music.maxVolume * volume;

				_elapsed += Time.deltaTime;

				yield return null;
			} while ( _elapsed < _effectTime );

			// Sets the exact end level, since the last loop step stops short of t = 1.
			_music.volume = _to * _music.maxVolume * volume;

			if ( EEffect.FADE_OUT == _effect ) {
				_music.source.Stop();
			}

			// Clearing the effect lets SetVolumen reach this track again.
			_music.currentEffect = EEffect.NONE;
			_music.coroutine = null;

			Dispatch( onComplete );
		}

		private void Dispatch( System.Action callback ) {
			if ( callback != null ) {
				callback();
			}
		}

		private void SetVolumen() {

			foreach ( var pair in _musicResourceMap) {
				var _music = pair.Value;
				// Fading tracks are skipped because the coroutine multiplies in the global volume
				// itself on each frame.
				if ( _music.currentEffect == EEffect.NONE ) {
					_music.volume = _music.maxVolume * _volume;
				}
			}
		}

		public void SetMute() {
			foreach ( var pair in _musicResourceMap) {
				var _music = pair.Value;
				_music.mute = _mute;
			}
		}
	}

}
