/*
 * Static audio manager. Init must run first, given a listener and a MonoBehaviour for coroutines.
 * It builds fifteen inactive effect sources and one looping BGM source, all instantiated from
 * "Prefab/AudioSource" under the listener, then initializes the sound loader. An effect source
 * counts as free only while its GameObject is inactive, and the pool grows when none is free.
 * Clips come from GMDBData's sound loader only while GMMapMaker.Instance exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MyUtil;

namespace Sound{
	public static class Manager{
		private static List<AudioSource> _effectAudioList = new List<AudioSource> ();
		private static AudioSource _bgmAudio = null;
		private static MonoBehaviour _mono = null;
		private static AudioListener Listener = null;

		/// <summary>
		/// Must run before any other member, since they all use _bgmAudio, the pool or _mono
		/// without null checks.
		/// </summary>
		public static void Init(AudioListener obj, MonoBehaviour mono){
			Listener = obj;
			_mono = mono;

			MakeAudioSource(15);

			GMDBData.instance._soundLoader.Init ();
		}

		private static void MakeAudioSource(int count){
			// Clear drops references to any earlier sources without destroying them, so each
			// further Init call creates sixteen more objects.
			_effectAudioList.Clear ();
			for (int i = 0; i < count; i++) {
				_effectAudioList.Add(NewAudioSource);		
			}
			_bgmAudio = NewAudioSource;
			_bgmAudio.loop = true;
		}


		private static AudioSource NewAudioSource{
			get{
				// Sources are parented to the listener and stay inactive until a play call
				// activates them.
				AudioSource obj = UnityResources.Instantiate<AudioSource> ("Prefab/AudioSource", Listener.transform);
				obj.gameObject.SetActive(false);
				return obj;
			}
		}

		private static AudioSource GetEffectSource{
			get{
				// Searches outward from the middle, trying the lower index first in each step.
				// With 15 sources the center is 7, and the pairs checked are (j 6, i 7), (5, 8)
				// and so on, down to (-1 clamped to 0, 14). After that, i reaches 15 and j reaches
				// -2, so every index has been checked. With an empty list the loop never runs.
				int center = _effectAudioList.Count / 2;
				for (int i = center, j = center - 1; i < _effectAudioList.Count || j > 0; i++, j--) {
					if (_effectAudioList[Mathf.Max(j, 0)].gameObject.activeSelf == false){
						return _effectAudioList[Mathf.Max(j, 0)];
					}else if (_effectAudioList[Mathf.Min(i, _effectAudioList.Count - 1)].gameObject.activeSelf == false){
						return _effectAudioList[Mathf.Min(i, _effectAudioList.Count - 1)];
					}
				}
				// Every source is active, so a new one is appended; the pool keeps that larger
				// size afterwards.
				AudioSource obj = NewAudioSource;
				_effectAudioList.Add (obj);
				return obj;
			}
		}

		private static AudioClip GetAudioClip(string fileName){
			// PlayBGM and ChangeBGM do nothing when this returns null.
			if(GMMapMaker.Instance != null){
				return GMDBData.instance._soundLoader.GetClip(fileName);
			}else{
				return null;
			}
		}

		#region BGM & Effect Mute
		public static void SetBGMMute(bool isMute){
			_bgmAudio.mute = isMute;
		}

		/// <summary>
		/// Only sources already in the pool are changed; sources that GetEffectSource adds later
		/// are not touched here.
		/// </summary>
		public static void SetEffectMute(bool isMute){
			for (int i = 0; i < _effectAudioList.Count; i++) {
				_effectAudioList[i].mute = isMute;
			}
		}
		#endregion


		#region BGM Control
		public static void PlayBGM(string fileName){
			AudioClip clip = GetAudioClip(fileName);
			if(clip != null){
				// Stops the current track before swapping clips. The source is activated because
				// it was created inactive.
				_bgmAudio.Stop();
				_bgmAudio.gameObject.SetActive(true);
				_bgmAudio.clip = clip;
				_bgmAudio.Play();
			}
		}

		public static void StopBGM(){
			// Only stops playback; the source's GameObject stays active.
			_bgmAudio.Stop();
		}

		public static void ChangeBGM(string fileName){
			AudioClip clip = GetAudioClip(fileName);
			if (Listener != null && clip != null) {
				_mono.StartCoroutine (ChangeBGMCoroutine(clip));
			}
		}

		private static IEnumerator ChangeBGMCoroutine(AudioClip clip){
			// Volume drops by deltaTime at each step, and each wait lasts about one frame, so a
			// fade from 1 to 0 takes about one second. If nothing is playing, the fade-out is
			// skipped.
			while (_bgmAudio.isPlaying && _bgmAudio.volume > 0) {
				_bgmAudio.volume -= Time.deltaTime;
				yield return new WaitForSeconds(Time.deltaTime);
			}

			_bgmAudio.Stop ();
			_bgmAudio.gameObject.SetActive(true);
			_bgmAudio.clip = clip;
			_bgmAudio.Play ();

			// Raises the volume back to 1 at the same rate; if the fade-out was skipped at full
			// volume, this loop does not run.
			while (_bgmAudio.volume < 1){
				_bgmAudio.volume += Time.deltaTime;
				yield return new WaitForSeconds(Time.deltaTime);
			}
		}
		#endregion

		#region Play Effects
		public static void PlayEffect(string fileName){
			// The early return depends on the BGM mute flag set by SetBGMMute. SetEffectMute alone
			// does not stop this call; it only mutes the pooled sources.
			if (_bgmAudio.mute == true){
				return;
			}

			AudioClip clip = GetAudioClip(fileName);

			AudioSource obj = GetEffectSource;
			obj.gameObject.SetActive(true);
			obj.clip = clip;
			obj.Play();
		}

		public static void AddPartyEffectSound(int ID){
			// FindDwarf's result is dereferenced directly, so ID must name a known dwarf. Jobs
			// outside the four cases play nothing, and SubPartyEffectSound follows the same
			// pattern with the "Out party" clips.
			GMData.DwarfStats dwarf = GMDBData.instance._dwarfStatsLoader.FindDwarf(ID);

			switch (dwarf.Job) {
				case GMData.JOB.WORKER: 	PlayEffect("Miner_In party");	break;
				case GMData.JOB.WARRIOR: 	PlayEffect("Warrior_In party");	break;
				case GMData.JOB.CHEF: 		PlayEffect("Chef_In party");	break;
				case GMData.JOB.THIEF: 		PlayEffect("Robber_In party"); 	break;
			}
		}
		public static void SubPartyEffectSound(int ID){
			GMData.DwarfStats dwarf = GMDBData.instance._dwarfStatsLoader.FindDwarf(ID);

			switch (dwarf.Job) {
				case GMData.JOB.WORKER: 	PlayEffect("Miner_Out party");	break;
				case GMData.JOB.WARRIOR: 	PlayEffect("Warrior_Out party");	break;
				case GMData.JOB.CHEF: 		PlayEffect("Chef_Out party");	break;
				case GMData.JOB.THIEF: 		PlayEffect("Robber_Out party"); 	break;
			}
		}
		#endregion
	}
}
