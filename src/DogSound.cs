/*
 * Plays dog sounds driven by animation events, through an AudioSource on a child object that Start
 * creates and that Update keeps at the dog's position. SoundEvent reads a "name-Layer" event and
 * marks the current AnimAction of that layer as playing a sound. It then looks for a clip in three
 * places: first the dog's own ownSounds, then DogSoundsManager's folder for the dog's animSpeed,
 * then its general folder. Numbered variants "name_1" to "name_N" are picked at random. Start must
 * run before SoundEvent, because audioSource and the child object are set there.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using manager;

public class DogSound : MonoBehaviour
{
		public DogAI dogAI {
				get;
				set;
		}

		public List<UnityEngine.Object> ownSounds;
		public AudioSource audioSource {
				get;
				set;
		}
		private GameObject dogSoundPrefab;
		
		// Use this for initialization
		void Start ()
		{
				dogAI = gameObject.GetComponent<DogAI> ();
				dogSoundPrefab = Instantiate (Resources.Load ("Prefabs/dogSound")) as GameObject;
				dogSoundPrefab.name = "dogSound";
				dogSoundPrefab.transform.parent = transform;
				audioSource = dogSoundPrefab.GetComponent<AudioSource> ();
				// A sound preference of 0 mutes the source, and SoundEvent then does nothing at
				// all.
				if (PreferenceManager.getInstance ().GetSound () == 0) {
						audioSource.mute = true;
				}
				DogSoundsManager.GetInstance ().LoadSounds (this);
		}
		
		// Update is called once per frame
		void Update ()
		{
				dogSoundPrefab.transform.position = gameObject.transform.position;	
		}

		/// <summary>
		/// param is "soundName-Layer", e.g. "bark-Tail" uses tail_layer, and any layer text other
		/// than Head or Tail uses body_layer. Text without a '-' throws on paramArray[1]; that
		/// exception and every other one is swallowed, so nothing plays.
		/// </summary>
		public void SoundEvent (string param)
		{
				try {	
						if (!audioSource.mute) {
								string[] paramArray = param.Split ('-');
								string soundName = paramArray [0];
								string layerName = paramArray [1];
								int layerID = 0;
								switch (layerName) {
								case "Head":
										layerID = dogAI.locomotion.head_layer;
										break;
								case "Tail":
										layerID = dogAI.locomotion.tail_layer;
										break;
								default:
										layerID = dogAI.locomotion.body_layer;
										break;
								}
						
								AnimAction curAction = dogAI.curAnimAction [layerID];
								if (curAction != null) {
										// Set as soon as an action exists, even if no clip is
										// found below.
										curAction.isSoundPlaying = true;
										AudioClip audioClip = null;
										// Counts every own clip whose name contains soundName.
										// With bark_1 to bark_3 the count is 3, and
										// Random.Range(1, 4) yields 1 to 3, e.g. "bark_2". A count
										// of 0 tries the bare name.
										int sCount = GetSoundNameCount (soundName);
										string sName = soundName;
										if (sCount > 0) {
												sName += "_" + UnityEngine.Random.Range (1, sCount + 1);
										}
										audioClip = GetClipByName (sName);
										if (audioClip == null) {
												string folderName = string.Empty;
												sCount = DogSoundsManager.GetInstance ().GetSoundNameCount (dogAI.dogData.animSpeed, soundName);
												folderName = dogAI.dogData.animSpeed;
										
												// The general folder is tried only when no name in
												// the animSpeed folder contains soundName.
												if (sCount == 0) {
														sCount = DogSoundsManager.GetInstance ().GetSoundNameCount (DogSoundsManager.SOUNDS_GENERAL, soundName);
														folderName = DogSoundsManager.SOUNDS_GENERAL;
												}
												sName = soundName;
												if (sCount > 0) {
														sName += "_" + UnityEngine.Random.Range (1, sCount + 1);
												}
										
												audioClip = DogSoundsManager.GetInstance ().GetClipByName (folderName, sName);
										}
										// Assigned even when null, which clears the previous clip.
										audioSource.clip = audioClip;
							
										// A clip that is still loading may play; unloaded or
										// failed clips are skipped.
										if (audioSource.clip != null && audioSource.clip.loadState != AudioDataLoadState.Unloaded && audioSource.clip.loadState != AudioDataLoadState.Failed) {
												audioSource.mute = false;
												audioSource.Play ();
										
										}
								}
						}
				} catch (Exception) {
						
				}
		}

		public void StopSound ()
		{
				if (audioSource != null) {
						audioSource.Stop ();
				}
		}

		/// <summary>
		/// A substring match, which the variant numbering in SoundEvent relies on.
		/// </summary>
		public int GetSoundNameCount (string name)
		{
				int result = 0;
				for (int i = 0; i < ownSounds.Count; i++) {
						if (ownSounds [i].name.Contains (name)) {
								result++;
						}
				}
				return result;
		}

		/// <summary>
		/// An exact name match where the first such object wins; an object that is not an AudioClip
		/// gives null.
		/// </summary>
		public AudioClip GetClipByName (string name)
		{
				AudioClip result = null;
				for (int i = 0; i < ownSounds.Count; i++) {
						if (ownSounds [i].name.Equals (name)) {
								result = ownSounds [i] as AudioClip;
								break;
						}
				}
				return result;
		}
}
