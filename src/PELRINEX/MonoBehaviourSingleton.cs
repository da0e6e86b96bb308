/*
 * GetSingleton lazily creates a GameObject named after T with a T component, kept across scene
 * loads during play.
 */
using UnityEngine;
using System;

namespace PELRINEX
{
	public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviourSingleton<T> {
		public static T instance;
	
		public static T GetSingleton()
		{
			// Unity's object test treats a destroyed instance as missing, so it is recreated.
			if (!instance) {
				GameObject go = new GameObject(typeof(T).Name);
				if (!go) {
					throw new NullReferenceException();
				}

				instance = go.AddComponent<T>();

				if (Application.isPlaying) {
					DontDestroyOnLoad(go);
				}
			}
		
			return instance;
		}
	}
}
