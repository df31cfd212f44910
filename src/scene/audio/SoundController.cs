/*
 * Plays sound effects, ambient loops and music through named AudioSources, and sets the mixer
 * group volumes from the sound and music settings. Awake builds the name lookups, sets the static
 * instance and starts the default ambient and music. The static Play methods go through that
 * instance and do nothing before Awake or while the matching setting is off. Listeners for user,
 * group and setting changes are attached only once the UI reports it is initialized.
 */
using System.Collections.Generic;
using drataVio.models;
using drataVio.models.types;
using scene.ui;
using UnityEngine;
using UnityEngine.Audio;

namespace scene.audio {
	public class SoundController : MonoBehaviour {
		public AudioSource soundSource;
		public AudioSource ambientSource;
		public AudioSource musicSource;
		public AudioMixer master;

		/// <summary>
		/// Looked up by GameObject name; a duplicate name makes Dictionary.Add throw in Awake.
		/// </summary>
		public AudioSource[] soundSources;
		public AudioSource[] ambientSources;
		public AudioSource[] musicSources;

		private static SoundController _instance;

		private Dictionary<string, AudioSource> _soundByName;
		private Dictionary<string, AudioSource> _ambientByName;
		private Dictionary<string, AudioSource> _musicByName;

		/// <summary>
		/// These start as the first entry of each list, so the first Play call has a source to
		/// stop; both arrays therefore need at least one element.
		/// </summary>
		private AudioSource _currentAmbient;
		private AudioSource _currentMusic;

		/// <summary>
		/// Mixer volumes are in decibels, and -80 effectively mutes a group.
		/// </summary>
		public const float VOLUME_OFF = -80f;

		private void Awake () {
			TranslateAudioSources(soundSources, out _soundByName);
			TranslateAudioSources(ambientSources, out _ambientByName);
			TranslateAudioSources(musicSources, out _musicByName);

			UiController.InitializedEvent += delegate {
				ChangeEventSource<Group>.Changed += OnGroupChanged;
				ChangeEventSource<User>.Changed += OnUserChanged;
				
				Settings.SOUND.Changed += OnSoundSettingChanged;
				Settings.MUSIC.Changed += OnMusicSettingChanged;

				SetChannelVolumes();
			};

			_currentAmbient = ambientSources[0];
			_currentMusic = musicSources[0];

			// Must come before the default plays below, because the static Play methods do nothing
			// while _instance is null.
			_instance = this;

			AmbientSound.DEFAULT.Play();
			MusicTrack.DEFAULT.Play();
		}

		private static void TranslateAudioSources (AudioSource[] origin, out Dictionary<string, AudioSource> target) {
			target = new Dictionary<string, AudioSource>(origin.Length);

			foreach (AudioSource source in origin) {
				target.Add(source.name, source);
			}
		}

		private void SetChannelVolumes () {
			if (Settings.SOUND.IsEnabled()) {
				master.SetFloat("soundVol", 0f);
				master.SetFloat("ambientVol", 0f);
			} else {
				master.SetFloat("soundVol", VOLUME_OFF);
				master.SetFloat("ambientVol", VOLUME_OFF);
			}

			if (Settings.MUSIC.IsEnabled()) {
				// When enabled, music runs 8 dB below the sound and ambient channels.
				master.SetFloat("musicVol", -8f);
			} else {
				master.SetFloat("musicVol", VOLUME_OFF);
			}
		}

		public static void PlaySound (Sound sound) {
			if (_instance != null && Settings.SOUND.IsEnabled()) {
				_instance.DoPlaySound(sound);
			}
		}

		private void DoPlaySound (Sound sound) {
			// An unknown name throws KeyNotFoundException.
			_soundByName[sound.name].Play();
		}

		public static void PlayAmbient (AmbientSound ambient) {
			if (_instance != null && Settings.SOUND.IsEnabled()) {
				_instance.DoPlayAmbient(ambient);
			}
		}

		private void DoPlayAmbient (AmbientSound ambient) {
			// Only one ambient source plays at a time: the current one is stopped before
			// switching.
			_currentAmbient.Stop();
			_currentAmbient = _ambientByName[ambient.name];
			_currentAmbient.Play();
		}

		public static void PlayMusic (MusicTrack track) {
			if (_instance != null && Settings.MUSIC.IsEnabled()) {
				_instance.DoPlayMusic(track);
			}
		}

		private void DoPlayMusic (MusicTrack track) {
			_currentMusic.Stop();
			_currentMusic = _instance._musicByName[track.name];
			_currentMusic.Play();
		}

		/**
		 * Listener
		 */
		public void OnUserChanged (object sender, ChangedArgs<User> args) {
			// The first change has no previous value, so the initial load plays no sound.
			if (args.Old == null) return;

			// Any coin change, up or down, plays the coins sound.
			if (args.Now.coin != args.Old.coin) {
				Sound.COINS_SPENT.Play();
			}

			if (args.Now.numUnreadMessages > args.Old.numUnreadMessages) {
				Sound.NEW_MESSAGE.Play();
			}
		}

		/**
		 * Listener
		 */
		public void OnGroupChanged (object sender, ChangedArgs<Group> args) {
			if (args.Old == null) return;

			if (args.Now.numUnreadMessages > args.Old.numUnreadMessages) {
				Sound.NEW_MESSAGE.Play();
			}
		}

		/**
		 * Listener
		 */
		public void OnSoundSettingChanged (bool isEnabled) {
			// Re-enabling restarts the default ambient rather than the last one played; disabling
			// stops soundSource and ambientSource, and the muted mixer volume silences any other
			// source.
			if (isEnabled) {
				AmbientSound.DEFAULT.Play();
			} else {
				ambientSource.Stop();
				soundSource.Stop();
			}

			SetChannelVolumes();
		}

		public void OnMusicSettingChanged (bool isEnabled) {
			if (isEnabled) {
				MusicTrack.DEFAULT.Play();
			} else {
				musicSource.Stop();
			}

			SetChannelVolumes();
		}

		public void PlayButtonClickSound () {
			Sound.BUTTON.Play();
		}
	}
}
